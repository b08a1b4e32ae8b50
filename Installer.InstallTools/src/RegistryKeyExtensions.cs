using Microsoft.Win32;

namespace Installer.InstallTools
{
    /// <summary>
    /// Typed reads and conditional writes of registry values.
    /// </summary>
    public static class RegistryKeyExtensions
    {
        /// <summary>
        /// The value converted to T, or default(T) when it is missing.
        /// </summary>
        public static T GetValue<T>(this RegistryKey key, string name)
        {
            return key.GetValue<T>(name, default(T));
        }

        /// <summary>
        /// The value converted to T, or defaultValue when it is missing.
        /// </summary>
        public static T GetValue<T>(this RegistryKey key, string name, T defaultValue)
        {
            object value = key.GetValue(name);
            if (value == null) return defaultValue;
            if (value is T) return (T)value;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Writes the value only when it is not null; a null value leaves the key unchanged.
        /// </summary>
        public static void SetValueIfPresent(this RegistryKey key, string name, string value)
        {
            if (value != null) key.SetValue(name, value);
        }

        /// <summary>
        /// The key's own name, the last part of its full path: "HKEY_LOCAL_MACHINE\A\B" gives "B".
        /// </summary>
        public static string GetLocalName(this RegistryKey key)
        {
            return key.Name.Substring(key.Name.LastIndexOf('\\') + 1);
        }
    }
}
