// Stand-in for the installer's EncryptDecrypt (Installer.InstallerUtil), as 011's
// GlobalPropertyStore uses it: EncryptString and DecryptString for the passwords and connection
// strings of an encrypted global property element. This is the product's cryptography, which is
// not available: both throw NotSupportedException; no encryption is invented.
using System;

namespace Installer.InstallerUtil
{
    public static class EncryptDecrypt
    {
        public static string EncryptString(string value)
        {
            throw NotAvailable();
        }

        public static string DecryptString(string value)
        {
            throw NotAvailable();
        }

        private static NotSupportedException NotAvailable()
        {
            return new NotSupportedException("The installer's password cryptography is not part of this build.");
        }
    }
}
