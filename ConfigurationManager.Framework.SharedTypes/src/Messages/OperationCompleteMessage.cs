using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Operation complete message class.
    /// </summary>
    public class OperationCompleteMessage
    {
        #region Public Properties

        /// <summary>
        /// Configuration management operation.
        /// </summary>
        public ConfigurationManagerOperation Operation { get; set; }

        /// <summary>
        /// Property for Component collection.
        /// </summary>
        public ComponentCollection<Component> ComponentCollection { get; set; }

        #endregion Public Properties
    }
}
