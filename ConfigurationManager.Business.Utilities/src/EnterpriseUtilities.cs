/*
 * Static access point to the installed product: install paths, names, versions, database
 * connection strings, VIP service names, registry values and the current user's login state. Most
 * lookups create a DependencyManager for the installed product version, fetch one service from it
 * and dispose it before returning. ValidateCredentials is the only writer of the user fields, and
 * it writes them only after both the password check and the supervisor check pass. Registry reads
 * start at one of four root keys under HKEY_LOCAL_MACHINE and then pick a subkey whose name occurs
 * in the installed version string.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Business.Utilities
{
    public static class EnterpriseUtilities
    {
        /// <summary>
        /// One of the four root keys searched by GetProductRegValue. RegistryPathCYMEVIA is tried
        /// first, then this one, then the two declared after it.
        /// </summary>
        private const string RegistryPath = @"SOFTWARE\Zallanex Electric\ION Enterprise\";
        private const string RegistryPathSiemens = @"SOFTWARE\Siemens\WinPM.NET\";
        public static string RegistryPathCYMEVIA = @"SOFTWARE\" + "Zallanex Electric" + @"\Power Monitoring Expert\";
        private static string RegistryPathSiemensIndustry = @"SOFTWARE\" + "Siemens Industry" + @"\WinPM.NET\";

        #region Private Members (Variables that we want to know about while doing policy checks
        /// <summary>
        /// Session state for the signed-in user. Only a successful ValidateCredentials writes it;
        /// the read-only properties below expose it.
        /// </summary>
        private static string _userName = "";
        private static string _userId;
        private static string _password = "";
        private static bool _loggedIn = false;
        private static bool _servicesStopped = false;
        #endregion

        #region Properties
        /// <summary>
        /// Plain flag with no logic behind it; any caller may set it, and nothing in this class
        /// reads it.
        /// </summary>
        public static bool ServicesStopped
        {
            get { return _servicesStopped; }
            set { _servicesStopped = value; }
        }
        public static bool LoggedIn
        {
            get { return _loggedIn; }
        }

        public static string Password
        {
            get { return _password; }
        }

        public static string UserName
        {
            get { return _userName; }
        }

        public static string UserID
        {
            get { return _userId; }
        }

        public static string ArchiveProductRelease { get; set; }
        public static string ArchiveProductServicePack { get; set; }
        #endregion

        #region Get Information

        public static string GetInstallRoot()
        {
            // Each call creates and disposes its own DependencyManager, so repeated calls repeat
            // the service lookup.
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IProductInfoAccess>().ProductDirectoryLocation;
            }
        }

        /// <summary>
        /// Opens the key read-only and returns an empty string when the key under
        /// HKEY_LOCAL_MACHINE cannot be opened.
        /// </summary>
        public static string GetValueFromLocalMachine(string path, string valueName)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
            if (key != null)
                return key.GetValue(valueName).ToString();

            return string.Empty;
        }

        /// <summary>
        /// Compares only the first three characters of PROCESSOR_ARCHITECTURE, ignoring case.
        /// "AMD64" gives 64, "x86" gives 32, and a missing or empty variable also gives 32.
        /// </summary>
        public static int GetOsArchitecture()
        {
            string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            if (!string.IsNullOrEmpty(pa) && String.Compare(pa, 0, "x86", 0, 3, true) != 0)
            {
                return 64;
            }
            return 32;
        }

        public static bool IsCYMEVIAInstalled()
        {
            return (ProductIdentifier.IsProductInstalled);
        }

        /// <summary>
        /// Retrieves the installed product version string
        /// </summary>
        public static string GetInstalledCymeviaVersionString()
        {
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IProductInfoAccess>().InstalledCymeviaVersionString;
            }
        }

        public static string GetProductName()
        {
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IProductInfoAccess>().ProductName;
            }
        }

        /// <summary>
        /// Passes an empty path, so FormalName is read directly from the version subkey that
        /// GetProductRegValue selects.
        /// </summary>
        public static string GetFormalProductName()
        {
            return GetProductRegValue("", "FormalName");
        }
        /// <summary>
        /// Uses integrated security only while the current task is CreateArchive; otherwise it asks
        /// for a string with integrated security off. Requires a "CurrentOperation" entry in
        /// TaskMonitor.Instance.Tasks.
        /// </summary>
        public static string GetConnectionString(string databaseName)
        {
            // Returns null, not an empty string, when the product is not installed; the
            // two-argument overload does the same.
            if (!IsCYMEVIAInstalled())
                return null;

            bool useIntegratedSecurity = false;
            if (TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.CreateArchive.ToString())
            {
               useIntegratedSecurity = true;
            }
             
            return GetConnectionString(databaseName, useIntegratedSecurity);
        }

        public static string GetConnectionString(string databaseName, bool useIntegratedSecurity)
        {
            if (!IsCYMEVIAInstalled())
                return null;

            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IDatabaseAccess>().GetConnectionString(databaseName, useIntegratedSecurity);
            }

        }

        public static string GetMasterConnectionString()
        {
            // Starts from the integrated-security string for ION_Network and changes only the
            // catalog. Server, instance and authentication stay the same while the connection
            // targets master.
            SqlConnectionStringBuilder connStrBuilder = new SqlConnectionStringBuilder(GetConnectionString("ION_Network", true));
            connStrBuilder.InitialCatalog = "master";
            return connStrBuilder.ToString();
        }
        public static string GetDatabaseInstanceName(string databaseName)
        {
            if (!IsCYMEVIAInstalled())
                return null;
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IDatabaseAccess>().GetDatabaseInstanceName(databaseName);
            }
        }
        
        /// <summary>
        /// Returns AccessDenied when the product is missing or the password does not match. Returns
        /// NeedsSupervisorPriv when the password is correct but the account lacks supervisor
        /// rights. Any exception raised along the way is logged at high severity and replaced by a
        /// new exception with a fixed installation message, so callers never see the original
        /// message.
        /// </summary>
        public static LoginValidation ValidateCredentials(string username, string password)
        {
            if (!IsCYMEVIAInstalled())
            {
                return LoginValidation.AccessDenied;
            }
            try
            {
                using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                {
                    IUserAccess userAccess = manager.GetService<IUserAccess>();
                    // Points the user service at the ION network database before any check runs.
                    // The one-argument GetConnectionString chooses integrated security from the
                    // current task.
                    userAccess.SetConnectionString(GetConnectionString(Cymevia.Common.Constants.DatabaseName.IonNetwork));
                    
                    string sdau = "";
                    // The password check may return another account name in sdau. When sdau is
                    // non-empty, that name replaces username for both the supervisor check and the
                    // user id lookup.
                    if (!userAccess.PasswordIsValidForUsername(username, password, out sdau))
                    {
                        return LoginValidation.AccessDenied;
                    }

                    // determine if the user has what it takes to execute the ConfigurationManager procedures
                    if (!userAccess.IsIonUserSupervisor(string.IsNullOrEmpty(sdau) ? username : sdau))
                    {
                        return LoginValidation.NeedsSupervisorPriv;
                    }

                    // update the member variables if everything was ok
                    _userName = username;
                    // The four fields are assigned together and only on full success, so a failed
                    // attempt leaves an earlier login in place.
                    _userId = userAccess.FindUserId(string.IsNullOrEmpty(sdau) ? username : sdau);
                    _password = password;
                    _loggedIn = true;
                }
                return LoginValidation.Success;
            }
            catch (Exception ex)
            {
                Log log = new Log() 
                                {DateTime = DateTime.Now,
                                    LogType = LogType.Actionable,
                                    Message = ex.Message,
                                    Module = Module.ConfigurationManager,
                                    Severity = LogSeverity.High,
                                };
                Logger.Instance.Write(log);
                throw new Exception("A valid CYMEVIA installation was not detected on this computer. Verify that a valid version of CYMEVIA is correctly installed and try again.");

            }            
        }

        public static string GetServerName()
        {
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                return manager.GetService<IProductInfoAccess>().NomMachineName;
            }
        }

        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Builds names from Windows services whose name contains PMLVIP, in the order
        /// ServiceController.GetServices returns them. The service named exactly PMLVIP becomes
        /// "VIP." plus the installer's machine name, and only when includeDefaultVip is true. Every
        /// other match has "PMLVIP_" removed, so "PMLVIP_North" yields "North".
        /// </summary>
        public static IEnumerable<string> GetVIPInfo(bool includeDefaultVip)
        {
            var vipList = new List<string>();
            var machineName = string.Empty;
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                // The machine name comes from the installer service, not from
                // Environment.MachineName, and is fetched before the services are enumerated.
                machineName = manager.GetService<IInstallerAccess>().GetMachineName();
            }

            var vipServices = from s in ServiceController.GetServices() where s.ServiceName.Contains("PMLVIP") select s;        
            foreach (ServiceController controller in vipServices)
            {
                if (controller.ServiceName.Equals("PMLVIP"))
                {
                    if (includeDefaultVip)
                    {
                        vipList.Add(string.Format("VIP.{0}", machineName));
                    }
                }
                else
                {
                    var vip = controller.ServiceName.Replace("PMLVIP_", string.Empty);
                    vipList.Add(vip);
                }
            }

            return vipList;
        }
        
        #endregion


        #region Util Methods

        /// <summary>
        /// Token that stands in for the install directory inside stored values; the two methods
        /// below swap it in and out.
        /// </summary>
        private static readonly string CYMEVIA_PATH_PLACEHOLDER = "[PMELOCATION]";

        /// <summary>
        /// Regex.Escape makes the install path match literally despite its backslashes, and
        /// matching ignores case. With an install directory of C:\App, "c:\app\config\x.xml"
        /// becomes "[PMELOCATION]\config\x.xml", and ReplacePlaceHolderWithMEPath turns it back
        /// using the path on the current machine.
        /// </summary>
        public static string ReplaceCymeviaPathWithPlaceHolder(string value)
        {
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var productInfo = manager.GetService<IProductInfoAccess>();
                return Regex.Replace(value, Regex.Escape(productInfo.ProductDirectoryLocation), EnterpriseUtilities.CYMEVIA_PATH_PLACEHOLDER, RegexOptions.IgnoreCase);
            }
        }
        public static string ReplacePlaceHolderWithMEPath(string value)
        {
            using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var productInfo = manager.GetService<IProductInfoAccess>();
                return Regex.Replace(value, Regex.Escape(EnterpriseUtilities.CYMEVIA_PATH_PLACEHOLDER), productInfo.ProductDirectoryLocation, RegexOptions.IgnoreCase);
            }
        }
      

        #endregion
        #region Registry

        /// <summary>
        /// Opens the subkey for writing (second argument true), which needs write access to
        /// HKEY_LOCAL_MACHINE. Returns null when the subkey does not exist.
        /// </summary>
        public static RegistryKey GetKeyFromLocalMachine(string path)
        {
            return Registry.LocalMachine.OpenSubKey(path, true);
        }

        /// <summary>
        /// Uses the first root key that exists, in the order RegistryPathCYMEVIA, RegistryPath,
        /// RegistryPathSiemens, RegistryPathSiemensIndustry. It then looks among that key's subkeys
        /// for one whose name appears inside the installed version string, and reads valueName
        /// there, or under path beneath it when path is given. Returns an empty string when the
        /// root has no subkeys, no subkey matches, the value is absent or reading fails.
        /// </summary>
        public static string GetProductRegValue(string path, string valueName)
        {
            RegistryKey rkey = GetKeyFromLocalMachine(EnterpriseUtilities.RegistryPathCYMEVIA);
            if (rkey == null)
            {
                rkey = GetKeyFromLocalMachine(EnterpriseUtilities.RegistryPath);
            }
            
            if (rkey == null)
            {
                rkey = GetKeyFromLocalMachine(EnterpriseUtilities.RegistryPathSiemens);
                if (rkey == null)
                {
                    rkey = GetKeyFromLocalMachine(EnterpriseUtilities.RegistryPathSiemensIndustry);
                }
            }

            string[] subKeys = rkey.GetSubKeyNames();
            string prodString = EnterpriseUtilities.GetInstalledCymeviaVersionString();

            // Fail early if the key doesn't have deterministic subKeys
            if (subKeys.Length < 1)
                return "";

            // Find the subKey that we are looking for
            RegistryKey subKey = null;
            // Every subkey is tested, and a later match replaces an earlier one, so the last
            // matching name wins. With a version string of "8.1.0" and subkeys "8.0" and "8.1",
            // only "8.1" is contained and opened. Errors while opening are swallowed, leaving any
            // previous match in place.
            foreach (string subKeyPath in subKeys)
            {
                // if we have found the services we are looking for go ahead
                if (prodString.Contains(subKeyPath))
                {
                    try
                    {
                        string subKeyToOpen = subKeyPath;
                        if (!string.IsNullOrEmpty(path))
                        {
                            subKeyToOpen = subKeyToOpen + @"\" + path;
                        }

                        subKey = rkey.OpenSubKey(subKeyToOpen);
                    }
                    catch { }
                }
            }

            try
            {
                // A missing subkey and a missing value both yield an empty string rather than
                // null.
                return ((subKey == null) ? "" : (subKey.GetValue(valueName) == null) ? "" : subKey.GetValue(valueName).ToString());
            }
            catch
            {
                return "";
            }
        }

        #endregion
    }
}
