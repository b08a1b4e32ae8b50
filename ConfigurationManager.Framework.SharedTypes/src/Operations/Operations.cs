using System.Collections.Generic;

namespace ConfigurationManager.Framework.SharedTypes.Operations
{
    /// <summary>
    /// Root of the configurable-items template (ConfigurationManager.Product.ConfigurableItems.Template.xml):
    /// the components offered for each operation and product version.
    /// </summary>
    public class Operations
    {
        public Operations()
        {
            OperationCollection = new List<Operation>();
        }

        public List<Operation> OperationCollection { get; set; }
    }
}
