using System;
using System.Management;
using Microsoft.Win32;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    /// <summary>
    /// Helper class that simplifies acccess to system class similar to the WSH (Windows script host).
    /// </summary>
    public static class WindowsBase
    {
        private const string IE_KEY_PATH = @"SOFTWARE\Microsoft\Internet Explorer";

        /// <summary>
        /// Gets the 'Version' value from the following registry key:
        /// SOFTWARE\Microsoft\Internet Explorer.
        /// </summary>
        public static string GetIEVersion()
        {
            // OpenSubKey opens the key under HKEY_LOCAL_MACHINE read-only.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(IE_KEY_PATH);

            if (key == null)
            {
                return "Not Found";
            }

            // Because of "as string", a value that is not a string is treated the same as a
            // missing one, and both return "Not Found".
            string version = key.GetValue("Version") as string;

            if (version == null)
            {
                return "Not Found";
            }

            return version;
            
        }

        /// <summary>
        /// Returns the VersionString property of a System.OperatingSystem instance.
        /// </summary>
        public static string GetOSVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// Executes a simple select query.
        /// </summary>
        /// <param name="query">The select query to execute.</param>
        public static ManagementBaseObject[] ExecuteWMIQuery(string query)
        {
            // Without a scope, the searcher queries the local default namespace, root\cimv2.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery(query));
            ManagementObjectCollection results = searcher.Get();

            // The array is sized from results.Count before copying, so it holds every returned
            // object.
            ManagementBaseObject[] objects = new ManagementBaseObject[results.Count];
            results.CopyTo(objects, 0);

            return objects;
        }

        /// <summary>
        /// Executes a simple select query.
        /// </summary>
        /// <param name="query">The select query to execute.</param>
        /// <param name="scope">The scope.</param>
        public static ManagementObjectCollection ExecuteWMIQueryObjects(string query,string scope)
        {
            ConnectionOptions conOptions = new ConnectionOptions();
            // Impersonate lets the provider act as the caller, and EnablePrivileges turns on the
            // caller's privileges. The scope may be a path on a remote machine.
            conOptions.Impersonation = ImpersonationLevel.Impersonate;
            conOptions.EnablePrivileges = true;

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery(query));
            ManagementScope mgmtScope = new ManagementScope(scope, conOptions);
            searcher.Scope = mgmtScope;
            return searcher.Get();
        }

        public static ManagementObjectCollection GetObjects(string wmiNamespace, string wmiClass)
        {
            try
            {
                ManagementScope wmiScope = new ManagementScope(wmiNamespace);
                // Connecting here makes connection failures fall into the catch below instead of
                // surfacing during enumeration.
                wmiScope.Connect();

                ManagementClass wmiClassLocal = new ManagementClass(wmiClass);
                wmiClassLocal.Scope = wmiScope;

                return wmiClassLocal.GetInstances();
            }
            catch (Exception)
            {
                // Any failure returns null, so callers must check for null before enumerating.
                return null;
            }
        }
    }
}
