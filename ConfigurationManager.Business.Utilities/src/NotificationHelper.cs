/*
 * Asks the UI layer through Messenger.Default for user credentials or an archive password and
 * casts the reply to the expected type; a reply of another type throws InvalidCastException.
 */
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Messages;
using System.Security;

namespace ConfigurationManager.Business.Utilities
{
    internal static class NotificationHelper
    {
        public static UserCredentialsMessage GetUserCredentials()
        {
            return ((UserCredentialsMessage)Messenger.Default.Notify(SharedMessageTypes.AuthenticateMessageType, null));
        }

        public static PasswordResponse GetArchivePassword()
        {
            return ((PasswordResponse)Messenger.Default.Notify(SharedMessageTypes.CompressionPassword, null));
        }
    }
}
