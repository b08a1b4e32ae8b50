using ValreNex.Data;
using ValreNex.Security.Cryptography.SymmetricEncryption;
using System;
using System.Linq;
using System.Security;

namespace ValreNex.Configuration.IONEnterprise
{
    /// <summary>
    /// Provides static helper methods related to managing ION's encrypted database password. 
    /// </summary>
    public static class IONPasswordConfiguration
    {
        /// <summary>
        /// Every decryption in this class uses this purpose value, so both global passwords share
        /// it.
        /// </summary>
        private static readonly string purpose = "{35F6812A-FC7C-4881-A070-10D633AD6814}";

        private const string SQL_SERVICE_ACCOUNTS_PASSWORD_KEY = "SQLServiceAccountsCipherTextPassword";
        private const string WIN_SERVICE_ACCOUNTS_PASSWORD_KEY = "WindowsUsersCipherTextPassword";

        /// <summary>
        /// Gets the value of the Global SQL password from the given product registry.
        /// </summary>
        /// <param name="registry">The registry containing the value of the Global SQL password.</param>
        /// <returns>Returns the value of the Global SQL password from the given product registry.</returns>
        public static string GetGlobalSqlPassword(IProductRegistry registry)
        {
            return GetPasswordFromRegistry(registry, null, SQL_SERVICE_ACCOUNTS_PASSWORD_KEY);
        }

        /// <summary>
        /// Gets the value of the Global Windows account password from the given product registry.
        /// </summary>
        /// <param name="registry">The registry containing the value of the Global Windows account password.</param>
        /// <returns>Returns the value of the Global Windows account password from the given product registry.</returns>
        public static string GetGlobalWindowsAccountPassword(IProductRegistry registry)
        {
            return GetPasswordFromRegistry(registry, null, WIN_SERVICE_ACCOUNTS_PASSWORD_KEY);
        }


        /// <summary>
        /// Decrypts the ciphertext bytes stored under the value name; returns an empty string,
        /// never null, when no bytes come back.
        /// </summary>
        public static string GetPasswordFromRegistry(IProductRegistry registry, string regKey, string value)
        {
            string result = String.Empty;

            byte[] bytes = null;

            // bytes is passed as the default, so a null result skips decryption below.
            bytes = registry.GetRegistryValue<byte[]>(regKey, value, bytes);

            if(bytes != null)
            {
                SecureString securedPassword = SymmetricEncryption.CryptoProvider.DecryptAsSecureString(bytes, purpose);

                // From here the password lives in managed memory as plain text.
                result = securedPassword.SecureStringToString();
            }

            return result;
        }
    }
}
