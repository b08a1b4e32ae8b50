// Stand-in for the installed product's COM product-information API (Interop.PMLProductInfo:
// ProductInfo/ProductInfoClass, IProductInfo, VersionInfo/VersionInfoClass,
// ProductDirectories/ProductDirectoriesClass, ProductRegInfo/ProductRegInfoClass). Only the
// members the program calls. Everything is read from the installed product's registry key;
// creating any of these objects fails with the COM "class not registered" error when the product
// is not installed, as creating the COM object does.
//
// Product key: HKLM\SOFTWARE\<vendor>\<product>\<version>, the vendor/product keys searched in the
// order 004 EnterpriseUtilities uses ("Zallanex Electric\Power Monitoring Expert", then
// "Zallanex Electric\ION Enterprise", "Siemens\WinPM.NET", "Siemens Industry\WinPM.NET"), each in
// the native view first and then under Wow6432Node (as 001 ProductRegistry). <version> is the
// product key's highest subkey named like a version ("8.2"). Values read:
//   Location                                       ProductDirectories.Location (system folder: Location\system,
//                                                  the layout 003 DatabaseSecurity uses)
//   Databases\ION_Data|ION_Network|ION_SystemLog   Server (ION/NOM machine name), InitialCatalog,
//                                                  UserId (ION_Data), as 011 ProductInfoAccess and
//                                                  016 ConnectionStringProvider read them.
// GetPassword is the product's password decryption: not available (NotSupportedException).
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Interop.PMLProductInfo
{
    /// <summary>
    /// Locates the installed product's version key.
    /// </summary>
    internal static class InstalledProductKey
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        private static readonly string[] ProductKeys =
        {
            @"Zallanex Electric\Power Monitoring Expert",
            @"Zallanex Electric\ION Enterprise",
            @"Siemens\WinPM.NET",
            @"Siemens Industry\WinPM.NET"
        };

        /// <summary>
        /// Path under HKLM of the installed product's version key, with the product and version
        /// names; throws a COMException when no product is installed.
        /// </summary>
        public static string Find(out string productName, out string version)
        {
            foreach (string productKey in ProductKeys)
            {
                foreach (string root in new[] { @"SOFTWARE\", @"SOFTWARE\Wow6432Node\" })
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(root + productKey))
                    {
                        if (key == null) continue;

                        Version parsed;
                        string highest = key.GetSubKeyNames()
                                            .Where(name => Version.TryParse(name, out parsed))
                                            .OrderByDescending(name => Version.Parse(name))
                                            .FirstOrDefault();
                        if (highest == null) continue;

                        productName = productKey.Substring(productKey.LastIndexOf('\\') + 1);
                        version = highest;
                        return root + productKey + @"\" + highest;
                    }
                }
            }

            throw new COMException("The product information component is not registered: the product is not installed.", REGDB_E_CLASSNOTREG);
        }

        /// <summary>
        /// The raw value under the key path (and subkey, when given); null when missing.
        /// </summary>
        public static object ReadValue(string keyPath, string subKey, string valueName)
        {
            string path = string.IsNullOrEmpty(subKey) ? keyPath : keyPath + @"\" + subKey;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }

        public static string ReadString(string keyPath, string subKey, string valueName)
        {
            object value = ReadValue(keyPath, subKey, valueName);
            return value == null ? string.Empty : value.ToString();
        }
    }

    /// <summary>
    /// Base of the product-information objects: finds the product key on creation.
    /// </summary>
    public abstract class InstalledProductObject
    {
        protected InstalledProductObject()
        {
            string productName, version;
            KeyPath = InstalledProductKey.Find(out productName, out version);
            ProductKeyName = productName;
            VersionKeyName = version;
        }

        internal string KeyPath { get; }

        internal string ProductKeyName { get; }

        internal string VersionKeyName { get; }

        internal string Read(string subKey, string valueName)
        {
            return InstalledProductKey.ReadString(KeyPath, subKey, valueName);
        }
    }

    public interface IProductInfo
    {
        string IONMachineName { get; }
        string NOMMachineName { get; }
        string IONInitialCatalog { get; }
        string NOMInitialCatalog { get; }
        string SYSLOGInitialCatalog { get; }
        string UserId { get; }
        string ProductVersion { get; }
        string GetPassword(string key);
    }

    public class ProductInfo : InstalledProductObject, IProductInfo
    {
        private const string ION_DATA = @"Databases\ION_Data";
        private const string ION_NETWORK = @"Databases\ION_Network";
        private const string ION_SYSTEMLOG = @"Databases\ION_SystemLog";

        public string IONMachineName => Read(ION_DATA, "Server");

        public string NOMMachineName => Read(ION_NETWORK, "Server");

        public string IONInitialCatalog => Read(ION_DATA, "InitialCatalog");

        public string NOMInitialCatalog => Read(ION_NETWORK, "InitialCatalog");

        public string SYSLOGInitialCatalog => Read(ION_SYSTEMLOG, "InitialCatalog");

        public string UserId => Read(ION_DATA, "UserId");

        public string ProductVersion => VersionKeyName;

        /// <summary>
        /// The product decrypts its stored database password here; its cryptography is not
        /// available outside the product.
        /// </summary>
        public string GetPassword(string key)
        {
            throw new NotSupportedException("The product's password store is not available: the product's cryptography is not part of this build.");
        }
    }

    public class ProductInfoClass : ProductInfo
    {
    }

    public class VersionInfo : InstalledProductObject
    {
        /// <summary>
        /// Name of the product key, e.g. "Power Monitoring Expert".
        /// </summary>
        public string ProductName => ProductKeyName;

        /// <summary>
        /// Name of the version key, e.g. "8.2".
        /// </summary>
        public string ProductVersion => VersionKeyName;
    }

    public class VersionInfoClass : VersionInfo
    {
    }

    public class ProductDirectories : InstalledProductObject
    {
        public string Location => Read(null, "Location");

        public string System => Path.Combine(Location, "system");
    }

    public class ProductDirectoriesClass : ProductDirectories
    {
    }

    /// <summary>
    /// Values under the product key; subkey null or empty means the product key itself.
    /// </summary>
    public class ProductRegInfo : InstalledProductObject
    {
        public string get_StringValue(string value, string subkey)
        {
            return Read(subkey, value);
        }

        /// <summary>
        /// False when the value is missing; a number is true when not 0, text as "True"/"False".
        /// </summary>
        public bool get_BooleanValue(string value, string subkey)
        {
            object stored = InstalledProductKey.ReadValue(KeyPath, subkey, value);
            return stored != null && Convert.ToBoolean(stored);
        }
    }

    public class ProductRegInfoClass : ProductRegInfo
    {
    }
}
