using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Web;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using Microsoft.Win32;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    /// <summary>
    /// Reads and writes values under the installed product's key, and exports the whole vendor
    /// hive.
    /// </summary>
    class RegistryHelper
    {
        public const string ZallanexRootKey = @"SOFTWARE\Zallanex Electric";

        /// <summary>
        /// Gets the ION registry key from the local machine.
        /// </summary>
        public static RegistryKey GetIonRegKeyForLocalMachine()
        {
            RegistryKey cymeviaRootKey = GetKeyFromLocalMachine(GetRegPathRoot());
            if (cymeviaRootKey == null) return null;

            string[] names = cymeviaRootKey.GetSubKeyNames();
            if (names.Length < 1) return null;

            var cymeviaVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();

            // Takes the first subkey whose name appears inside the installed version string,
            // opened writable. A subkey "8.2" matches "8.2.0", and so does a subkey "8". Gives
            // null when nothing matches.
            var returnedRegeKey = (from name in names where cymeviaVersion.Contains(name) select cymeviaRootKey.OpenSubKey(name, true)).FirstOrDefault();

            return returnedRegeKey ?? null;
        }

        /// <summary>
        /// Gets the ION registry key for current user.
        /// </summary>
        public static RegistryKey GetIonRegKeyForCurrentUser()
        {
            RegistryKey cymeviaRootKey = GetKeyFromCurrentUser(GetRegPathRoot());
            if (cymeviaRootKey == null) return null;

            string[] names = cymeviaRootKey.GetSubKeyNames();
            if (names.Length < 1) return null;

            var cymeviaVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();

            // Same selection as for the local machine, but under the current user's hive.
            var returnedRegeKey = (from name in names where cymeviaVersion.Contains(name) select cymeviaRootKey.OpenSubKey(name, true)).FirstOrDefault();

            return returnedRegeKey ?? null;
        }
        /// <summary>
        /// Get the registry value for a key in local machine.
        /// </summary>
        public static string GetIONRegistryValueFromLocalMachine(string keyName)
        {
            return GetRegistryKeyValueFromLocalMachine(keyName);

        }

        /// <summary>
        /// Gets the regsitry key value from local machine.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        private static string GetRegistryKeyValueFromLocalMachine(string keyName)
        {
            var regKey = GetIonRegKeyForLocalMachine();
            // The product key must exist or this throws, and keyName must exist under that key.
            if (regKey == null) throw new Exception(string.Format("Registry Key {0} not found in local machine CYMEVIA path.",keyName));
            // Calling ToString here in case the value is not a string value.
            return regKey.GetValue(keyName).ToString();
        }
    
        /// <summary>
        /// Gets the product registry value.
        /// </summary>
        /// <param name="valueName">Name of the value.</param>
        public static string GetProductRegValue(string valueName)
        {
            // This opens the key read-only. When several subkeys match, the last one wins. Returns
            // "" when there are no subkeys or no match, but throws when the product root key is
            // missing.
            RegistryKey cymeviaRootKey = GetKeyFromLocalMachine(GetRegPathRoot());
            if (cymeviaRootKey == null) throw new Exception(string.Format("Failed to retrieve registry key value for {0}", valueName));
            string[] names = cymeviaRootKey.GetSubKeyNames();
            var cymeviaVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();
            if (names.Length < 1) return "";
            RegistryKey cymeviaKey = null;
            foreach (string name in names.Where(name => cymeviaVersion.Contains(name)))
            {
                cymeviaKey = cymeviaRootKey.OpenSubKey(name);
            }
            if (cymeviaKey == null) return "";
            return cymeviaKey.GetValue(valueName).ToString();
        }

        /// <summary>
        /// Gets the key from local machine.
        /// </summary>
        /// <param name="path">The path.</param>
        public static RegistryKey GetKeyFromLocalMachine(string path)
        {
            // The key is opened for writing. Returns null when the path does not exist.
            return Registry.LocalMachine.OpenSubKey(path, true);
        }

        /// <summary>
        /// Gets the key from current user.
        /// </summary>
        /// <param name="path">The path.</param>
        private static RegistryKey GetKeyFromCurrentUser(string path)
        {
            return Registry.CurrentUser.OpenSubKey(path, true);
        }

        /// <summary>
        /// Gets the reg path root for windows 32 or 64 bit services.
        /// </summary>
        private static string GetRegPathRoot()
        {
            // The version string needs at least major.minor; new Version("8") throws
            // ArgumentException.
            Version schemaVersion;
            using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var productInfoAccess = dependencyManager.GetService<IProductInfoAccess>();
                schemaVersion = new Version(productInfoAccess.ProductVersionString);
            }
            // Versions 8.0 and later live under "Power Monitoring Expert", earlier ones under "ION
            // Enterprise". For example 7.2 gives ION Enterprise.
            var productName = schemaVersion.CompareTo( new Version("8.0")) >= 0 ? "Power Monitoring Expert" : "ION Enterprise";

            return string.Format(@"SOFTWARE\Zallanex Electric\{0}", productName);
        }

        /// <summary>
        /// Gets the registry info for key.
        /// </summary>
        /// <param name="path">The path.</param>
        public static RegistryInfo GetRegistryInfo(string path)
        {
            // The path must contain HKLM_ROOT_DIR or HKCU_ROOT_DIR; any other path returns null.
            // The last segment is the value name and the rest is the subkey.
            // "HKLM_ROOT_DIR\Config\Port" reads value "Port" from subkey "Config".
            RegistryKey currentKey = null;
            string normalizedPath = string.Empty;
            if (path.Contains("HKLM_ROOT_DIR"))
            {
                currentKey = GetIonRegKeyForLocalMachine();
                normalizedPath = path.Replace("HKLM_ROOT_DIR" + "\\", string.Empty);
            }
            else if (path.Contains("HKCU_ROOT_DIR"))
            {
                currentKey = GetIonRegKeyForCurrentUser();
                normalizedPath = path.Replace("HKCU_ROOT_DIR" + "\\", string.Empty);
            }
            RegistryInfo registryInfo = null;
            if (currentKey != null)
            {
                if (normalizedPath.Contains(@"\"))
                {
                    var subKeyPath = Path.GetDirectoryName(normalizedPath);
                    currentKey = currentKey.OpenSubKey(subKeyPath);
                }
                if (currentKey == null) return null;
                var regValue = currentKey.GetValue(Path.GetFileName(normalizedPath));
                if (regValue != null)
                {
                    var valueKind = currentKey.GetValueKind(Path.GetFileName(normalizedPath));
                    // EntryName keeps the placeholder path so WriteRegistryInfo can resolve it
                    // again. The value has the install path swapped for a placeholder, and
                    // WriteRegistryInfo swaps it back. Binary data is held as Base64 and a
                    // multi-string as its strings joined by null characters.
                    registryInfo = new RegistryInfo
                        {
                            EntryName = path, 
                            Value = EnterpriseUtilities.ReplaceCymeviaPathWithPlaceHolder(regValue is byte[] ? Convert.ToBase64String((byte[])regValue) : regValue is string[] ? string.Join("\0", (string[])regValue) : regValue.ToString()),
                            ValueKind = valueKind
                        };
                }

            }
            return registryInfo;
        }

        /// <summary>
        /// Writes the registry info.
        /// </summary>
        /// <param name="registry">The registry.</param>
        public static void WriteRegistryInfo(RegistryInfo registry)
        {
            RegistryKey currentKey = null;
            string normalizedPath = string.Empty;
            if (registry.EntryName.Contains("HKLM_ROOT_DIR"))
            {
                currentKey = GetIonRegKeyForLocalMachine();
                normalizedPath = registry.EntryName.Replace("HKLM_ROOT_DIR" + "\\", string.Empty);
            }
            else if (registry.EntryName.Contains("HKCU_ROOT_DIR"))
            {
                currentKey = GetIonRegKeyForCurrentUser();
                normalizedPath = registry.EntryName.Replace("HKCU_ROOT_DIR" + "\\", string.Empty);
            }

            // Only entries with at least one subkey segment are written. "HKLM_ROOT_DIR\Port" is
            // passed over. CreateSubKey creates any missing subkeys on the way.
            if (currentKey != null && normalizedPath.Contains(@"\"))
            {
                var subKeyPath = Path.GetDirectoryName(normalizedPath);

                var subKey = currentKey.CreateSubKey(subKeyPath);
                if (subKey != null)
                {
                    var value = EnterpriseUtilities.ReplacePlaceHolderWithMEPath(registry.Value);
                    subKey.SetValue(Path.GetFileName(normalizedPath), registry.ValueKind == RegistryValueKind.Binary ? Convert.FromBase64String(value) : registry.ValueKind == RegistryValueKind.MultiString ? value.Split('\0') : (object)value, registry.ValueKind);
                }
            }
        }

        /// <summary>
        /// Exports the zallanex hive to XML file.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public static void ExportZallanexHiveToXmlFile(string fullPath)
        {
            var builder = new StringBuilder();
            
            // The hive is opened read-only. The whole document is built in memory before anything
            // is written.
            using (var root = Registry.LocalMachine.OpenSubKey(ZallanexRootKey, false))
            {
                BuildXmlRecursive(root, ref builder);
                SaveFile(builder, fullPath);
            }
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="path">The path.</param>
        private static void SaveFile(StringBuilder builder, string path)
        {
            // The target folder is created first. StreamWriter replaces an existing file.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            using (var file = new StreamWriter(path))
            {
                file.Write(builder.ToString());
                file.Flush();
            }
        }

        /// <summary>
        /// Builds the XML recursive for root key.
        /// </summary>
        /// <param name="currentKey">The current key.</param>
        /// <param name="builder">The builder.</param>
        private static void BuildXmlRecursive(RegistryKey currentKey, ref StringBuilder builder)
        {
            // Add Start tag for current Key
            builder.AppendLine("<Key name=\"" + currentKey.Name + "\">"); // Start Key

            // All values inside the key
            foreach (var valueName in currentKey.GetValueNames())
            {
                // A value of Unknown kind is written without a type attribute.
                var template = currentKey.GetValueKind(valueName) != RegistryValueKind.Unknown
                                   ? "<Value name=\"{0}\" value=\"{1}\" type=\"{2}\" />"
                                   : "<Value name=\"{0}\" value=\"{1}\" />";
                // Embedded null characters are removed and text is trimmed. Values are
                // HTML-encoded so quotes and ampersands stay inside the attribute.
                builder.AppendLine(string.Format(template, valueName.Replace("\0", string.Empty).Trim(),
                                                 HttpUtility.HtmlEncode(currentKey.GetValue(valueName).ToString().Replace("\0", string.Empty).Trim()),
                                                 currentKey.GetValueKind(valueName)));
            }

            // Every sub-key inside the key
            foreach (var subKey in currentKey.GetSubKeyNames())
            {
                // Depth-first: each child Key element is nested inside its parent, before the
                // parent's closing tag.
                BuildXmlRecursive(currentKey.OpenSubKey(subKey), ref builder);
            }
            builder.AppendLine("</Key>"); // End Key
        }
    }

  
    /// <summary>
    /// Holds one registry value as captured by GetRegistryInfo and replayed by WriteRegistryInfo.
    /// </summary>
    public class RegistryInfo
    {
        public string EntryName;
        public string Value;
        public RegistryValueKind ValueKind;
    }
}
