using System;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Base class for status callback messages.
    /// </summary>
    public abstract class StatusCallbackMessageBase
    {
        #region Private Fields

        /// <summary>
        /// Call back status.
        /// </summary>
        private CallbackStatus _callbackStutus;
        /// <summary>
        /// Field for StatusMessage class property.
        /// </summary>
        private StatusMessage _statusMessage;
        /// <summary>
        /// Field for ErrorStatusMessage class property.
        /// </summary>
        private ErrorStatusMessage _errorStatusMessage;

        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="callbackStatus">CallbackStatus enum value.</param>
        protected StatusCallbackMessageBase(CallbackStatus callbackStatus)
        {
            // The parameterless constructor leaves the status at the enum's default value.
            _callbackStutus = callbackStatus;
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        protected StatusCallbackMessageBase()
        {
            
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Status call back.
        /// </summary>
        public virtual CallbackStatus CallbackStutus
        {
            // Virtual, so a derived message can compute or restrict the status.
            get
            {
                return _callbackStutus;
            }

            set
            {
                _callbackStutus = value;
            }
        }

        /// <summary>
        /// Property for accessing StatusMessage class.
        /// </summary>
        public StatusMessage StatusMessageObj
        {
            // Null until one of the SetStatusMessage overloads is called.
            get { return _statusMessage; }
        }

        /// <summary>
        /// Property for accessing ErrorStatusMessage class.
        /// </summary>
        public ErrorStatusMessage ErrorStatusMessageObj
        {
            // Null until SetErrorMessage is called.
            get { return _errorStatusMessage; }
        }

        /// <summary>
        /// Method for setting StatusMessage object.
        /// </summary>
        /// <param name="componentType">Component type value.</param>
        /// <param name="itemName">Item name value.</param>
        /// <param name="totalItems">Total items value.</param>
        public virtual void SetStatusMessage(string componentType, string itemName, int totalItems)
        {
            // Each overload builds a fresh StatusMessage and replaces the old one. Fields not
            // passed go back to their defaults rather than keeping earlier values.
            // CurrentItemCount is never set here, so it is always 0 afterwards.
            var statusMessage = new StatusMessage();
            statusMessage.ComponentType = componentType;
            statusMessage.ItemName = itemName;
            statusMessage.TotalItems = totalItems;

            // The object is published only after all its fields are filled.
            _statusMessage = statusMessage;
        }

        /// <summary>
        /// Method for setting StatusMessage object.
        /// </summary>
        /// <param name="componentType">Component type value.</param>
        /// <param name="state">State value.</param>
        public virtual void SetStatusMessage(string componentType, JobState state)
        {
            // This overload leaves ItemName and Action empty and TotalItems at 0, and sets only
            // the job state.
            var statusMessage = new StatusMessage();
            statusMessage.ComponentType = componentType;
            statusMessage.JobState = state;

            _statusMessage = statusMessage;
        }

        /// <summary>
        /// Method for setting StatusMessage object.
        /// </summary>
        /// <param name="componentType">Component type value.</param>
        /// <param name="action">Action value.</param>
        /// <param name="itemName">Item name value.</param>
        /// <param name="totalItems">Total items value.</param>
        public virtual void SetStatusMessage(string componentType, string action, string itemName, int totalItems)
        {
            // Same as the three-argument overload, except Action is also set.
            var statusMessage = new StatusMessage();
            statusMessage.ComponentType = componentType;
            statusMessage.ItemName = itemName;
            statusMessage.TotalItems = totalItems;
            statusMessage.Action = action;

            _statusMessage = statusMessage;
        }

        /// <summary>
        /// Method for setting ErrorMessage object.
        /// </summary>
        /// <param name="log">Log object.</param>
        public virtual void SetErrorMessage(Log.Log log)
        {
            // A fresh error message is built each time. MsgToUser and SkipMessage go back to empty
            // and CanUserContinue back to true, so set them after this call. The log is stored by
            // reference.
            var errorMessage = new ErrorStatusMessage();
            errorMessage.Log = log;

            _errorStatusMessage = errorMessage;
        }

        #endregion Public Properties

        #region Public Class

        /// <summary>
        /// Status message holding class.
        /// </summary>
        public class StatusMessage
        {
            #region Private Fields

            /// <summary>
            /// Component type string.
            /// </summary>
            private string _componentType = string.Empty;

            /// <summary>
            /// Item name string.
            /// </summary>
            private string _itemName = string.Empty;

            /// <summary>
            /// Total item count.
            /// </summary>
            private int _totalItems;

            /// <summary>
            /// Current item count.
            /// </summary>
            private int _currentItemCount;

            /// <summary>
            /// String specifying Action.
            /// </summary>
            private string _action = string.Empty;

            /// <summary>
            /// Job state.
            /// </summary>
            private JobState _jobState = JobState.None;

            #endregion Private Fields

            #region Public Properties

            /// <summary>
            /// Job state.
            /// </summary>
            public JobState JobState
            {
                // Defaults to JobState.None until one of the SetStatusMessage overloads sets it.
                get
                {
                    return _jobState;
                }

                set
                {
                    _jobState = value;
                }
            }

            /// <summary>
            /// Current item count.
            /// </summary>
            public int CurrentItemCount
            {
                // Starts at 0 and changes only through this setter. Nothing here keeps it at or
                // below TotalItems.
                get
                {
                    return _currentItemCount;
                }

                set
                {
                    _currentItemCount = value;
                }
            }

            /// <summary>
            /// Component type.
            /// </summary>
            public string ComponentType
            {
                get
                {
                    return _componentType;
                }

                // Setting null replaces the empty default, so readers may then see null.
                set
                {
                    _componentType = value;
                }
            }

            /// <summary>
            /// Component name.
            /// </summary>
            public string ItemName
            {
                get
                {
                    return _itemName;
                }

                // Setting null replaces the empty default, so readers may then see null.
                set
                {
                    _itemName = value;
                }
            }

            /// <summary>
            /// Action.
            /// </summary>
            public string Action
            {
                get
                {
                    return _action;
                }

                // Stays empty unless the four-argument SetStatusMessage overload or this setter
                // sets it.
                set
                {
                    _action = value;
                }
            }

            /// <summary>
            /// Total item count.
            /// </summary>
            public int TotalItems
            {
                get
                {
                    return _totalItems;
                }

                // A count of 0 is also what the job-state overload leaves behind.
                set
                {
                    _totalItems = value;
                }
            }

            #endregion Public Properties
        }

        /// <summary>
        /// Error status message holding class.
        /// </summary>
        public class ErrorStatusMessage
        {
            #region Private Fields

            /// <summary>
            /// Message string to be shown in user prompt.
            /// </summary>
            private string _msgToUser = string.Empty;

            /// <summary>
            /// Boolean flag indicating whether user can continue.
            /// </summary>
            private bool _canUserContinue = true;

            /// <summary>
            /// Starts empty, and SetErrorMessage resets it to empty.
            /// </summary>
            private string _skipMessage = string.Empty;

            /// <summary>
            /// Log class object.
            /// </summary>
            private Log.Log _log;

            #endregion Privaite Fields

            #region Public Properties

            /// <summary>
            /// Property for accessing _skipMessage.
            /// </summary>
            public string SkipMessage
            {
                get { return _skipMessage; }
                set { _skipMessage = value; }
            }

            /// <summary>
            /// Property for accessing _canUserContinue.
            /// </summary>
            public bool CanUserContinue
            {
                // Defaults to true, so an error counts as continuable unless the sender sets it to
                // false.
                get { return _canUserContinue; }
                set { _canUserContinue = value; }
            }

            /// <summary>
            /// Property for accessing _msgToUser.
            /// </summary>
            public string MsgToUser
            {
                get { return _msgToUser; }
                set { _msgToUser = value; }
            }

            /// <summary>
            /// Property for accessing _log.
            /// </summary>
            public Log.Log Log
            {
                // Null unless set here or through SetErrorMessage on the containing message.
                get { return _log; }
                set { _log = value; }
            }

            #endregion Public Properties
        }

        #endregion Public Class
    }
}
