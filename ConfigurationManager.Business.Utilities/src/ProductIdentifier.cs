using System;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Classes;
using Microsoft.Win32;

namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// Identifies the installed product from its registry key, HKLM\SOFTWARE\&lt;vendor&gt;\&lt;product&gt;\&lt;version&gt;:
    /// the product keys are searched in the order EnterpriseUtilities uses, each in the native view
    /// and then under Wow6432Node, and the highest subkey named like a version ("8.2") is the
    /// installed release. The service pack is that key's "ServicePack" value, the formal name its
    /// "FormalName" value and the database server its Databases\ION_Network "Server" value.
    /// Everything is read on each call; nothing here goes through DependencyManager, whose bin
    /// folder is chosen from InstalledProductVersion.
    /// </summary>
    public static class ProductIdentifier
    {
        private static readonly string[] ProductKeys =
        {
            @"Zallanex Electric\Power Monitoring Expert",
            @"Zallanex Electric\ION Enterprise",
            @"Siemens\WinPM.NET",
            @"Siemens Industry\WinPM.NET"
        };

        /// <summary>
        /// The installed version with its service pack (e.g. 7.2.2); null when no product is installed.
        /// </summary>
        public static Version InstalledProductVersion
        {
            get
            {
                string version = InstalledProductVersionString();
                return string.IsNullOrEmpty(version) ? null : new Version(version);
            }
        }

        /// <summary>
        /// Sub-path, below the installed version's key, of the key holding the current version's
        /// values (EnterpriseUtilities.GetProductRegValue); they lie on the version key itself.
        /// </summary>
        public static string CurrentProductVersion
        {
            get { return string.Empty; }
        }

        public static bool IsProductInstalled
        {
            get { return FindProductKey() != null; }
        }

        /// <summary>
        /// Release and service pack, e.g. "8.2" or "7.2.2"; empty when no product is installed.
        /// </summary>
        public static string InstalledProductVersionString()
        {
            InstalledProduct product = FindProductKey();
            return product == null ? string.Empty : GetVersionString(product.Release, product.ReadValue(null, "ServicePack"));
        }

        /// <summary>
        /// The release alone, which is also the name of the product's version key.
        /// </summary>
        public static string InstalledProductVersionWithoutServicePack()
        {
            InstalledProduct product = FindProductKey();
            return product == null ? string.Empty : product.Release;
        }

        public static string GetVersionString(string release, string servicePack)
        {
            return SystemInformation.GetVersionString(release, servicePack);
        }

        /// <summary>
        /// Name of the product key, e.g. "Power Monitoring Expert".
        /// </summary>
        public static string GetProductName()
        {
            InstalledProduct product = FindProductKey();
            return product == null ? string.Empty : product.ProductName;
        }

        /// <summary>
        /// The version key's "FormalName"; the product name when it has none.
        /// </summary>
        public static string GetProductFormalName()
        {
            InstalledProduct product = FindProductKey();
            if (product == null)
            {
                return string.Empty;
            }

            string formalName = product.ReadValue(null, "FormalName");
            return string.IsNullOrEmpty(formalName) ? product.ProductName : formalName;
        }

        /// <summary>
        /// Vendor and formal name, e.g. "Zallanex Electric Power Monitoring Expert".
        /// </summary>
        public static string InstalledProductFullName()
        {
            InstalledProduct product = FindProductKey();
            return product == null ? string.Empty : string.Format("{0} {1}", product.Vendor, GetProductFormalName());
        }

        /// <summary>
        /// The initials of the product name, e.g. "PME" for Power Monitoring Expert.
        /// </summary>
        public static string InstalledProductShortName()
        {
            return new string(GetProductName().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                              .Select(word => char.ToUpperInvariant(word[0])).ToArray());
        }

        /// <summary>
        /// Short name and version without a space (e.g. "PME8.2"), as used in file names.
        /// </summary>
        public static string InstalledProductShortNameAndVersion()
        {
            return InstalledProductShortName() + InstalledProductVersionString();
        }

        /// <summary>
        /// Formal name and version, e.g. "Power Monitoring Expert 8.2".
        /// </summary>
        public static string GetMarketingProductNameAndVersion()
        {
            return string.Format("{0} {1}", GetProductFormalName(), InstalledProductVersionString()).Trim();
        }

        /// <summary>
        /// True when the product's network database lies on another computer than this one.
        /// </summary>
        public static bool IsDistributedSystem()
        {
            InstalledProduct product = FindProductKey();
            if (product == null)
            {
                return false;
            }

            string server = product.ReadValue(@"Databases\ION_Network", "Server");
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }

            // "HOST\INSTANCE" or "HOST,port": the machine is the part before the instance or port.
            string machine = server.Split('\\', ',')[0].Trim();
            string[] localNames = { ".", "(local)", "localhost", "127.0.0.1", Environment.MachineName };
            return !localNames.Any(name => string.Equals(name, machine, StringComparison.OrdinalIgnoreCase));
        }

        private static InstalledProduct FindProductKey()
        {
            foreach (string productKey in ProductKeys)
            {
                foreach (string root in new[] { @"SOFTWARE\", @"SOFTWARE\Wow6432Node\" })
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(root + productKey))
                    {
                        if (key == null)
                        {
                            continue;
                        }

                        Version parsed;
                        string release = key.GetSubKeyNames()
                                            .Where(name => Version.TryParse(name, out parsed))
                                            .OrderByDescending(name => Version.Parse(name))
                                            .FirstOrDefault();
                        if (release != null)
                        {
                            return new InstalledProduct(root + productKey + @"\" + release, productKey, release);
                        }
                    }
                }
            }

            return null;
        }

        private class InstalledProduct
        {
            private readonly string _keyPath;

            public InstalledProduct(string keyPath, string productKey, string release)
            {
                _keyPath = keyPath;
                Vendor = productKey.Substring(0, productKey.IndexOf('\\'));
                ProductName = productKey.Substring(productKey.IndexOf('\\') + 1);
                Release = release;
            }

            public string Vendor { get; private set; }

            public string ProductName { get; private set; }

            public string Release { get; private set; }

            public string ReadValue(string subKey, string valueName)
            {
                string path = string.IsNullOrEmpty(subKey) ? _keyPath : _keyPath + @"\" + subKey;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    return value == null ? string.Empty : value.ToString();
                }
            }
        }
    }
}
