/*
 * Gives callers connection strings, database names, server facts and query execution for the
 * product's SQL Server databases. Connection strings come from a ConnectionStringProvider keyed by
 * a recognized name. The provider pair is then stripped and, for a few databases, the string is
 * switched to integrated security. Methods that talk to the server share one ConfigureSQL
 * instance, and the string given to SetConnectionString is pushed into it before every such call,
 * so SetConnectionString must come first or those methods throw. Names such as ION_Data are first
 * mapped to catalog names read from the installed product info.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using ConfigurationManager.Business.Cymevia.Common.Services;
using Installer.InstallTools;
using ValreNex.Configuration.IONEnterprise;
using Interop.PMLProductInfo;
using SqlPackageWrapper;

namespace ConfigurationManager.Business.Cymevia.Services
{
    public class DatabaseAccess : CymeviaService, IDatabaseAccess
    {
        /// <summary>
        /// Source of the raw connection strings. It is only ever asked for a name in
        /// _recognizedDatabaseNames or for ION_Data.
        /// </summary>
        private readonly ConnectionStringProvider _connectionStringProvider;
        /// <summary>
        /// Shared by every server call; its connection string is overwritten from
        /// _providedConnectionString each time before use.
        /// </summary>
        private readonly ConfigureSQL _configureSql;
        /// <summary>
        /// Null until SetConnectionString is called. A null, empty or whitespace value makes every
        /// server call throw ApplicationException.
        /// </summary>
        private string _providedConnectionString;
        private readonly List<string> _recognizedDatabaseNames;

        public DatabaseAccess()
        {
            _connectionStringProvider = new ConnectionStringProvider();
            _configureSql = new ConfigureSQL();
            // Names the provider is asked for directly. Any other name is looked up as ION_Data,
            // and List.Contains compares case-sensitively. ION_IncidentLog and
            // NotificationDatabase are not in this list, so they fall back as well.
            _recognizedDatabaseNames = new List<string>()
                                       {
                                            "ApplicationModules",
                                            "ION_Data",
                                            "ION_Network",
                                            "IONNetwork",
                                            "ION_SystemLog",
                                            "SystemLog",
                                            "ION_Database",
                                            "IONDatabase",
                                            "EEM_Database",
                                            "Internationalization",
                                            "Configuration",
                                            "Diagnostic",
                                            "ApplicationFramework",
                                            "AlarmConfigurationStore",
                                            "SourceStore",
                                            "Metadata",
                                            "SystemConfiguration",
                                            "Inventory",
                                            "DataStore",
                                            "AddressStore",
                                            "DataSourceBus",
                                            "IONRegisterMap",
                                            "MeasurementStore"
                                         };
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>The database name for the provided name</returns>
        public string GetDatabaseName(string databaseName)
        {
            // ION_Data becomes ION_Database and ION_SystemLog becomes SystemLog, while the six
            // other listed names map to themselves. Any other name, including null, gives an empty
            // string.
            switch (databaseName)
            {
                case "ION_Network":
                    return "ION_Network";
                case "ION_Data":
                    return "ION_Database";
                case "ION_SystemLog":
                    return "SystemLog";
                case "EEM_Database":
                    return "EEM_Database";
                case "ION_Database":
                    return "ION_Database";
                case "ION_IncidentLog":
                    return "ION_IncidentLog";
                case "MeasurementStore":
                    return "MeasurementStore";
                case "NotificationDatabase":
                    return "NotificationDatabase";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="useIntegratedSecurity">if set to <c>true</c> [use integrated security].</param>
        /// <returns>The connection string for the database.</returns>
        public string GetConnectionString(string databaseName, bool useIntegratedSecurity)
        {
            // The lookup may substitute ION_Data, but ModifyConnectionString still receives the
            // caller's name. An unrecognized name therefore gets ION_Data's string but keeps its
            // SQL credentials.
            string conn = GetConnectionStringForDatabase(databaseName);
            return ModifyConnectionString(databaseName, useIntegratedSecurity, conn);
        }

        /// <summary>
        /// Must be called before the other DatabaseAccess methods that actually use a
        /// connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public void SetConnectionString(string connectionString)
        {
            _providedConnectionString = connectionString;
        }

        /// <summary>
        /// Gets the name of the database instance.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>the database instance name</returns>
        public string GetDatabaseInstanceName(string databaseName)
        {
            string retVal;
            // A new product info object is created on each call. Only the three names below read a
            // catalog name from it; every other name is returned unchanged.
            IProductInfo productInfo = new ProductInfoClass();
            switch (databaseName)
            {
                case "ION_Data":
                    retVal = productInfo.IONInitialCatalog;
                    break;
                case "ION_Network":
                    retVal = productInfo.NOMInitialCatalog;
                    break;
                case "ION_SystemLog":
                    retVal = productInfo.SYSLOGInitialCatalog;
                    break;
                default:
                    retVal = databaseName;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Upgrades the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        public void UpgradeDatabase(string databaseName)
        {
            // Every name is published with the ION_Network database type. The dacpac, profile and
            // default variables always come from that type, while the target database is the given
            // name.
            UpgradeDatabase(databaseName, DatabaseType.ION_Network);
        }

        /// <summary>
        /// Gets the local server list.
        /// </summary>
        /// <returns>string array</returns>
        public string[] GetLocalServerList()
        {
            // Needs no connection string, unlike the other server methods.
            return _configureSql.GetLocalServerList();
        }

        /// <summary>
        /// Gets the SQL edition.
        /// </summary>
        /// <returns>string</returns>
        public string GetSqlEdition()
        {
            // Throws ApplicationException unless SetConnectionString has supplied a non-blank
            // string.
            SetConfigureSqlConnectionString();
            return _configureSql.GetSQLEdition();
        }

        /// <summary>
        /// Gets the SQL prod level.
        /// </summary>
        /// <returns>string</returns>
        public string GetSqlProdLevel()
        {
            SetConfigureSqlConnectionString();
            return _configureSql.GetSQLProdLevel();
        }

        /// <summary>
        /// Gets the SQL version.
        /// </summary>
        /// <returns>string</returns>
        public string GetSqlVersion()
        {
            SetConfigureSqlConnectionString();
            return _configureSql.GetSQLVersion();
        }

        /// <summary>
        /// Gets the size of the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>database size in kb</returns>
        public long GetDatabaseSize(string databaseName)
        {
            // The name is resolved to its catalog before the connection string is pushed; for
            // example, ION_Network becomes the product's NOMInitialCatalog.
            string databaseInstanceName = GetDatabaseInstanceName(databaseName);
            SetConfigureSqlConnectionString();
            return _configureSql.GetDatabaseSize(databaseInstanceName);
        }

        public long GetBackupSpaceEstimate(string databaseName)
        {
            // Same order as GetDatabaseSize: resolve the catalog name, push the connection string,
            // then ask ConfigureSQL for the estimate.
            string dbInstance = GetDatabaseInstanceName(databaseName);
            SetConfigureSqlConnectionString();
            return _configureSql.GetBackupSpaceEstimate(dbInstance);
        }

        public string ExecuteNonQuery(string query, string databaseName)
        {
            // The query text is passed through unchanged; only the database name is mapped to its
            // catalog.
            string dbinstance = GetDatabaseInstanceName(databaseName);
            SetConfigureSqlConnectionString();
            return _configureSql.ExecuteNonQuery(query, dbinstance);
        }

        public bool RunQuery(string sqlQuery, string databaseName)
        {
            // Same order as ExecuteNonQuery, but the boolean result of ConfigureSQL.RunQuery is
            // returned.
            string dbInstance = GetDatabaseInstanceName(databaseName);
            SetConfigureSqlConnectionString();
            return _configureSql.RunQuery(sqlQuery, dbInstance);
        }

        /// <summary>
        /// Guard shared by every server call. It rejects a missing string and re-applies the stored
        /// one to _configureSql each time, so a later SetConnectionString takes effect on the next
        /// call.
        /// </summary>
        private void SetConfigureSqlConnectionString()
        {
            if (string.IsNullOrWhiteSpace(_providedConnectionString))
            {
                throw new System.ApplicationException("Connection sting not set");
            }

            _configureSql.SetConnectionString(_providedConnectionString);
        }

        private string GetConnectionStringForDatabase(string databaseName)
        {
            // Database names are handled differently...
            if (!_recognizedDatabaseNames.Contains(databaseName))
            {
                // Reassigns only the local parameter; the name the caller passed to
                // GetConnectionString is unchanged.
                databaseName = "ION_Data";
            }

            return _connectionStringProvider.GetConnectionString(databaseName);
        }

        private static string ModifyConnectionString(string databaseName, bool useIntegratedSecurity, string conn)
        {
            var sb = new StringBuilder();
            // The key=value pairs are walked from last to first, so the output lists them in
            // reverse order with a semicolon after each. For example, Provider=X;Data
            // Source=S;Initial Catalog=C becomes Initial Catalog=C;Data Source=S;.
            string[] keyValuePairs = conn.Split(';');
            for (int i = keyValuePairs.Length - 1; i >= 0; i--)
            {
                // skip the Provider
                if (!keyValuePairs[i].ToLowerInvariant().Contains("provider="))
                {
                    // Any pair containing provider= in any letter case is dropped, since
                    // SqlConnectionStringBuilder, used below, rejects a Provider keyword.
                    sb.Append(string.Format("{0};", keyValuePairs[i]));
                }
            }

            // update with or without integrated security
            if (useIntegratedSecurity)
            {
                // Only these databases are switched to integrated security; the others keep
                // their SQL credentials.
                var builder = new SqlConnectionStringBuilder(sb.ToString());
                // Compared case-sensitively against the caller's original name. ION_Data gains
                // Integrated Security=True and loses User ID and Password. MeasurementStore keeps
                // its credentials but is still rewritten in the builder's normalized form.
                if (databaseName == "ION_Data" || 
                    databaseName == "ION_Network" || 
                    databaseName == "ION_SystemLog" ||
                    databaseName == "ApplicationModules" || 
                    databaseName == "ION_Database")
                {
                    builder.IntegratedSecurity = true;
                    builder.Remove("User ID");
                    builder.Remove("Password");
                }
                return builder.ToString();
            }
            // Without integrated security, the reversed, provider-free string is returned as is,
            // without passing through the builder.
            return sb.ToString();
        }

        private void UpgradeDatabase(string dbName, DatabaseType databaseType)
        {
            ProductInfoClass productInfo = new ProductInfoClass();
            ProductDirectories productDirectories = new ProductDirectoriesClass();
            // The System folder supplies the dacpac and publish profile; the product Location
            // folder is used for the database files.
            string productSystemFolder = productDirectories.System;

            string dacPacFilePath = Utilities.GetDefaultDacPacFilePath(databaseType, productSystemFolder);

            string profileFilePath = Utilities.GetDefaultProfileFilePath(databaseType, productSystemFolder);

            string databaseFilePath = Utilities.GetDefaultDatabaseFilesPath(databaseType, productDirectories.Location);

            var defaultVariables = Utilities.GetDefaultVariables(databaseType, dbName, databaseFilePath, productSystemFolder);
            // Publishes with Windows authentication to the product's IONMachineName. The default
            // variables are built from the type, the name, the database file path and the system
            // folder.
            SqlPackageWrapper.SqlPackageWrapper.PublishDatabaseWithWindowsAuth(dacPacFilePath, productInfo.IONMachineName,
                                                                               profileFilePath, dbName, defaultVariables);
        }
    }
}
