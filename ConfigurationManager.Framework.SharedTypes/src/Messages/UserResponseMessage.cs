/*
 * Carries a user's answer to a prompt as an error response choice plus a callback status, each a
 * plain get/set property that stores whatever it is given without checks.
 */
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// User response class.
    /// </summary>
    public class UserResponseMessage
    {
        #region Private properties

        /// <summary>
        /// Neither field has an initializer, so an unset property reads as its enum's zero value.
        /// </summary>
        private CallbackStatus _callbackStutus;

        private ErrorResponse _errorResponse;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Property for response from user.
        /// </summary>
        public ErrorResponse ErrorResponse
        {
            get
            {
                return _errorResponse;
            }

            set
            {
                _errorResponse = value;
            }
        }

        /// <summary>
        /// Call back status.
        /// </summary>
        public CallbackStatus CallbackStutus
        {
            get
            {
                return _callbackStutus;
            }

            set
            {
                _callbackStutus = value;
            }
        }
        #endregion Public Properties
    }
}
