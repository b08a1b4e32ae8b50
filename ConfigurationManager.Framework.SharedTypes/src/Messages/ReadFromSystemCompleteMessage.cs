using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Read from system complete message class.
    /// </summary>
    public class ReadFromSystemCompleteMessage
    {
        #region Public Properties

        /// <summary>
        /// Property for Component collection.
        /// </summary>
        public ComponentCollection<Component> ComponentCollection { get; private set; }

        #endregion Public Properties

        #region Public Constructor

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="componentCollection">Component collection.</param>
        public ReadFromSystemCompleteMessage(ComponentCollection<Component> componentCollection)
        {
            // The reference is stored, not copied. The private setter stops receivers replacing
            // the collection, but its contents can still change.
            ComponentCollection = componentCollection;
        }

        #endregion Public Constructor
    }
}
