using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel
{
    /// <summary>
    /// A component of the configurable-items template: it also carries how it takes part in an
    /// operation (flags).
    /// </summary>
    public class UIComponent : Component
    {
        public OperationType OperationType { get; set; }
    }
}
