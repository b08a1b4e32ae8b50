using System;
using System.Security;
using ConfigurationManager.Business.Cymevia.Common.Services;
using Framework.Interfaces.Security;
using Interop.PMLProductInfo;
using ValreNex.Security.Cryptography;
using ValreNex.Security.UserManager.Data;
using ValreNex.Security.UserManager.Data.Contracts;

namespace ConfigurationManager.Business.Cymevia.Services
{
    /// <summary>
    /// Used to access User information stored in the system (ion and OS).
    /// </summary>
    public class UserAccess : CymeviaService, IUserAccess
    {
        /// <summary>
        /// Must be set before any user lookup; whitespace-only counts as unset.
        /// </summary>
        private string _connectionString;
        private readonly ProductInfoClass _productInfo;

        public UserAccess()
        {
            _productInfo = new ProductInfoClass();
        }

        /// <summary>
        /// Sets the connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public void SetConnectionString(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Passwords the is valid for username.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="canonicalUsername">The canonical username.</param>
        /// <returns><c>True</c> if its valid, otherwise<c>false</c></returns>
        public bool PasswordIsValidForUsername(string userName, string password, out string canonicalUsername)
        {
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                throw new ApplicationException(string.Format("Connection string must be set before '{0}' is called ", "PasswordIsValidForUsername"));
            }

            // A new user-data accessor is built for each call from the connection string current
            // at that moment.
            IUserData dbAccess = new IoneUserData(_connectionString);

            // A null password throws ArgumentNullException here, before any lookup is made.
            SecureString securePassword = ConvertToSecureString(password);

            canonicalUsername = dbAccess.GetCanonicalUserIdentifierUsingAuthentication(userName, securePassword);
            // canonicalUsername always receives the lookup result. The password counts as valid
            // only when that result is non-empty.
            return (!string.IsNullOrEmpty(canonicalUsername));
        }

        /// <summary>
        /// Converts to securestring.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>The password as a read-only secure string.</returns>
        private SecureString ConvertToSecureString(string password)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            var securePassword = new SecureString();
            foreach (char c in password)
                securePassword.AppendChar(c);
            // Made read-only so the receiving code cannot change the secret after it is handed
            // over.
            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>
        /// Determines whether [is ion user supervisor] [the specified user name].
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns><c>true</c> if the user has supervisor access; otherwise <c>false</c>.</returns>
        public bool IsIonUserSupervisor(string userName)
        {
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                throw new ApplicationException(string.Format("Connection string must be set before '{0}' is called ", "IsIonUserSupervisor"));
            }

            IUserData dbAccess = new IoneUserData(_connectionString);
            // Only SupervisorNetwork counts; every other access level returns false.
            return (dbAccess.FindUserAccessLevel(userName) == AuthorizationLevel.SupervisorNetwork);
        }

        public string FindUserId(string userName)
        {
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                throw new ApplicationException(string.Format("Connection string must be set before '{0}' is called ", "FindUserId"));
            }

            IUserData dbAccess = new IoneUserData(_connectionString);
            var username = new UserIdentity(userName);
            return dbAccess.FindUserId(username);
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <param name="decryptKey">The decrypt key.</param>
        /// <returns>The decrypted password.</returns>
        public string GetPassword(string decryptKey)
        {
            // Decryption with the given key is done by the product info COM object.
            return _productInfo.GetPassword(decryptKey);
        }

        /// <summary>
        /// Exports the encryption key to file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public bool ExportEncryptionKeyToFile(string fileName)
        {
            try
            {
                CymeviaKeyManager.ExportCymeviaSystemKeyToFile(fileName);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
       }
}
