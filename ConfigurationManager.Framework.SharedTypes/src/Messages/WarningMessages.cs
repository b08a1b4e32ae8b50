using System.Collections.ObjectModel;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Operation cancel message.
    /// </summary>
    public class OperationCancelMessage
    {
    }

    /// <summary>
    /// OS Information message class.
    /// </summary>
    public class OSInformationMessage
    {
        #region Private properties

        /// <summary>
        /// Null until set. Unlike PrerequisiteErorsWarningsMessage, no empty collection is created.
        /// </summary>
        private ObservableCollection<ItemAttribute> _itemAttributes;

        #endregion Private properties

        #region Public properties

        /// <summary>
        /// Item attribute property.
        /// </summary>
        public ObservableCollection<ItemAttribute> ItemAttributes
        {
            get
            {
                return _itemAttributes;
            }

            // Replaces the whole collection. No change notification is raised, so holders of the
            // old collection keep seeing it.
            set
            {
                _itemAttributes = value;
            }
        }

        #endregion Public Properties
    }

    /// <summary>
    /// PrerequisiteErorsWarningsMessage class.
    /// </summary>
    public class PrerequisiteErorsWarningsMessage
    {
        #region Private Fields

        /// <summary>
        /// Messages collection.
        /// </summary>
        private ObservableCollection<TargetError> messages = new ObservableCollection<TargetError>();

        #endregion Private Fields

        #region Public Properties

        #region Methods

        /// <summary>
        /// Get Messages.
        /// </summary>
        public ObservableCollection<TargetError> Messages
        {
            // Created with the object and never replaced, so it is never null. Callers fill it in
            // place.
            get { return messages; }
        }

        #endregion Methods

        #endregion Public Properties
    }

    /// <summary>
    /// Services restarted message.
    /// </summary>
    public class ServicesRestartedMessage
    {
        #region Public Properties

        /// <summary>
        /// True if the services have been successfully restarted.
        /// </summary>
        public bool Restarted { get; set; }

        #endregion
    }

    /// <summary>
    /// Services stop information message class.
    /// </summary>
    public class StopServicesMessage
    {
    }

    /// <summary>
    /// Stop services user response class.
    /// </summary>
    public class StopServicesUserResponseMessage
    {
        #region Private properties

        /// <summary>
        /// Defaults to false, so a response that never sets Stop means "do not stop".
        /// </summary>
        private bool _stop;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Stop property.
        /// </summary>
        public bool Stop
        {
            get
            {
                return _stop;
            }

            set
            {
                _stop = value;
            }
        }

        #endregion Public Properties
    }
}
