/*
 * Creates the SQL Server logins and role memberships that the ION_Data database needs by calling
 * into a security library loaded at run time from the product installation folder.
 * CreateIonDataSecuritySettings runs four steps in order: a server-level ION login with sysadmin
 * and SQL Agent roles in msdb, then Report, ionedsd and IONMaintenance logins mapped to roles in
 * the given database. Each step reads the install location from the registry, loads
 * Security.Configuration.dll from its system\bin folder, creates a ProductLoginHelper and invokes
 * a method by name, passing the ION_Data connection string first.
 */
using System;
using System.Reflection;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Cymevia.Common;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    public class DatabaseSecurity
    {
        #region members/properties

        /// <summary>
        /// Full type name looked up inside the loaded library; if it does not match, GetType
        /// returns null and Activator.CreateInstance throws.
        /// </summary>
        private const string _productLoginHelperType = "Security.Configuration.ProductLoginHelper";
        /// <summary>
        /// Key passed to IUserAccess.GetPassword to obtain the ION login's password.
        /// </summary>
        private const string defaultKey = "<DEFAULT_KEY>";

        #endregion

        public void CreateIonDataSecuritySettings(string databaseName)
        {
            this.CreateIonLogin();
            this.CreateProductLogin("Report", "<REPORT_PASSWORD>", "Sql", databaseName, "ION_Reader");
            this.CreateIonDsdLogin(databaseName, "ION_DSD_Reader");
            this.CreateIonMaintenanceLogin(databaseName);
        }

        #region Private methods

        private void CreateIonDsdLogin(string databaseName, string role)
        {
            this.CreateProductLogin("ionedsd", "<DSD_PASSWORD>", "Sql", databaseName, role);
        }

        private void CreateIonLogin()
        {
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IUserAccess userAccess = dependencyManager.GetService<IUserAccess>();
                // The msdb role list is comma-separated and sysadmin is the server role; this is
                // the only login here created with a server role.
                this.CreateProductLoginWithServerRoles("ION", userAccess.GetPassword(defaultKey), "Sql", "msdb", "SQLAgentOperatorRole,SQLAgentReaderRole,SQLAgentUserRole", "sysadmin");
            }
        }

        private void CreateIonMaintenanceLogin(string databaseName)
        {
            // Uses Windows authentication, unlike the other logins, and grants three
            // comma-separated roles in the target database.
            this.CreateProductLogin("IONMaintenance", "<MAINTENANCE_PASSWORD>", "Windows", databaseName, "Maintenance,db_backupoperator,db_ddladmin");
        }

        /// <summary>
        /// Argument order must match the helper's CreateProductLogin parameters because
        /// InvokeMember binds them by position; the databases and roles strings, including
        /// comma-separated lists, are passed through unchanged.
        /// </summary>
        private void CreateProductLogin(string loginName, string password, string authType, string databases, string roles)
        {
            Assembly securitySettingsLibrary = Assembly.LoadFrom(GetSecurityLibraryPath());
            Type forwardRunner = securitySettingsLibrary.GetType(_productLoginHelperType);
            object obj = Activator.CreateInstance(forwardRunner);
            object[] parameters = new object[] { GetConnectionString(), loginName, password, authType, databases, roles };
            forwardRunner.InvokeMember("CreateProductLogin", BindingFlags.InvokeMethod, null, obj, parameters);
        }

        private void CreateProductLoginWithServerRoles(string userName, string password, string authType, string database, string roleMemberships, string role)
        {
            Assembly securitySettingsLibrary = Assembly.LoadFrom(GetSecurityLibraryPath());
            Type forwardRunner = securitySettingsLibrary.GetType(_productLoginHelperType);
            object obj = Activator.CreateInstance(forwardRunner);
            object[] parameters = new object[] { GetConnectionString(), userName, password, authType, database, roleMemberships, role };
            forwardRunner.InvokeMember("CreateProductLoginWithServerRoles", BindingFlags.InvokeMethod, null, obj, parameters);
        }

        private static string GetSecurityLibraryPath()
        {
            string productInstallationPath = GetProductInstallationPath();
            // For example, a Location of D:\Product yields
            // D:\Product\system\bin\Security.Configuration.dll.
            return string.Format("{0}\\system\\bin\\{1}", productInstallationPath, "Security.Configuration.dll");
        }

        private static string GetProductInstallationPath()
        {
            string productLocation = null;
            using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IProductInfoAccess access = dependencyManager.GetService<IProductInfoAccess>();
                // Reads the Location registry value through the product's dependency manager,
                // which is disposed as soon as the value has been read.
                productLocation = access.GetStringValueFromRegistry("Location", null);
            }
            return productLocation;
        }

        private static string GetConnectionString()
        {
            return EnterpriseUtilities.GetConnectionString("ION_Data");
        }

        #endregion
    }
}
