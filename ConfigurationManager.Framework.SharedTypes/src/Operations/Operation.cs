using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Operations
{
    /// <summary>
    /// The template components of one operation. They are UIComponents, so each carries its
    /// OperationType flags.
    /// </summary>
    public class Operation
    {
        public Operation()
        {
            ComponentCollection = new ComponentCollection<UIComponent>();
        }

        public ConfigurationManagerOperation Type { get; set; }

        public string SourceVersion { get; set; }

        public string TargetVersion { get; set; }

        public ComponentCollection<UIComponent> ComponentCollection { get; set; }
    }
}
