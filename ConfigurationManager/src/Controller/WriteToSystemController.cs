/*
 * Prepares and checks a write-to-system operation driven by an archive's components.
 * CheckAndMarkOptionalComponent lets the distributed system manager disable write components that
 * don't apply to the archive, then flags historical and archived historical read components as
 * disabled according to the include options. IsEncryptionNeeded reads the ProductVersion recorded
 * on the archive's first encrypted component and compares it with
 * Constants.FirstVersionWithEncryption. ValidateTargetSystem validates through the configuration
 * manager, then probes three databases with SELECT 1 and throws a localized error if any probe
 * fails.
 */
using System;
using System.Globalization;
using System.Linq;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Helper;
using ConfigurationManager.Localization;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Controller
{
    public class WriteToSystemController : ControllerBase, IWriteToSystemController
    {
        private readonly Framework.SharedTypes.Interfaces.IConfigurationManager _configManager;
        private readonly IDistributedSystemManager _distributedSystemManager;
        private readonly ILogger _logger;
        /// <summary>
        /// Asks the configuration manager for the WriteToSystem collection on every read instead of
        /// storing it.
        /// </summary>
        public ComponentCollection<Component> WriteToSystemComponents => _configManager.GetComponentCollection(ConfigurationManagerOperation.WriteToSystem);


        public WriteToSystemController(Helper.IDistributedSystemManager distributedSystemManager, Framework.SharedTypes.Interfaces.IConfigurationManager configManager, ILogger logger)
        {
            _distributedSystemManager = distributedSystemManager;
            _configManager = configManager;
            _logger = logger;
        }

        public void CheckAndMarkOptionalComponent(ComponentCollection<Component> archiveComponentCollection, ComponentCollection<Component> writeComponentCollection, bool includeHistoricalData, bool includeArchivedData)
        {
            _distributedSystemManager.DisableIrrelevantWriteComponents(archiveComponentCollection, writeComponentCollection);
            DisableDatabaseComponents(writeComponentCollection, includeHistoricalData, includeArchivedData);
        }

        public bool IsDistributedSystemOrArchive(ComponentCollection<Component> archiveComponentCollection)
        {
            // The || short-circuits, so the archive is inspected only when the current system is
            // not itself distributed.
            return ProductIdentifier.IsDistributedSystem() || _distributedSystemManager.IsDistributedArchive(archiveComponentCollection);
        }

        public bool IsEncryptionNeeded(ComponentCollection<Component> archiveComponentCollection)
        {
            // Only the first UIComponent carrying the Encrypted flag is examined; with none, or
            // with no component items, the method returns false.
            var component = archiveComponentCollection.Components.Where(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.Encrypted)).FirstOrDefault();
            if (component != null)
            {
                var componentItem = component.ComponentItems.FirstOrDefault();
                if (componentItem != null)
                {
                    // Single throws if the item has no ProductVersion attribute or has more than
                    // one.
                    var version = componentItem.Attributes.Single(attr => attr.Name == "ProductVersion").Value;
                    var versionParts = version.Split('.');

                    // If there is a patch version number due to a hotfix,
                    // the minor version will be a concatenation of the minor and patch (i.e. 4.0.3 will return 4.03)
                    if (versionParts.Length > 2)
                    {
                        version = $"{versionParts[0]}.{versionParts[1]}{versionParts[2]}";
                    }

                    // InvariantCulture makes '.' the decimal separator on any machine; a
                    // non-numeric part makes Parse throw, and that exception leaves this method.
                    double archivedProductVersionNumber = Double.Parse(version, CultureInfo.InvariantCulture);
                    if (archivedProductVersionNumber >= Constants.FirstVersionWithEncryption)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void ValidateTargetSystem()
        {
            // An exception from the configuration manager's validation propagates before any
            // database is probed.
            _configManager.ValidateSystem();
            if (!IsDatabaseStateSane())
                throw new InvalidOperationException(ResXLocalization.GetString("ERROR_DATABASE_CONNECTION"));
        }

        private static bool IsDatabaseStateSane()
        {
            string[] databases = {"ION_Network", "ION_Data", "ApplicationModules"};
            // All stops at the first database whose probe fails, so later names are not queried.
            return databases.All(DatabaseExists);
        }

        private void DisableDatabaseComponents(ComponentCollection<Component> writeComponentCollection, bool includeHistoricalData, bool includeArchivedData)
        {
            // Both lists are snapshots taken before any flags change, and each holds only
            // UIComponent items with the matching read flag.
            var historicalReadComponents = writeComponentCollection.Components.Where(item => item is UIComponent && (item as UIComponent).OperationType.HasFlag(OperationType.HistoricalRead)).ToList();
            var archiveReadComponents = writeComponentCollection.Components.Where(item => item is UIComponent && (item as UIComponent).OperationType.HasFlag(OperationType.ArchiveHistoricalRead)).ToList();
            if (!includeHistoricalData || !historicalReadComponents.Any())
            {
                foreach (var component in historicalReadComponents)
                {
                    (component as UIComponent).OperationType |= OperationType.Disable;
                    _logger.Write($"Disabling historical component job '{component.Type}': " + $"Include historical data: '{includeHistoricalData}', " + $"Historical component count: {historicalReadComponents.Count} ", LogType.FileAndEvent);
                }
            }

            if (!includeArchivedData || !archiveReadComponents.Any())
            {
                foreach (var component in archiveReadComponents)
                {
                    (component as UIComponent).OperationType |= OperationType.Disable;
                    _logger.Write($"Disabling archived historical component job '{component.Type}': " + $"Include archived data: '{includeArchivedData}', " + $"Archived historical component count: {archiveReadComponents.Count} ", LogType.FileAndEvent);
                }
            }
        }

        /// <summary>
        /// Resolves the instance name and connection string for the database, then runs SELECT 1
        /// and reports true only when the scalar comes back as the string "1".
        /// </summary>
        private static bool DatabaseExists(string databaseName)
        {
            try
            {
                string instanceName = EnterpriseUtilities.GetDatabaseInstanceName(databaseName);
                var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(databaseName));
                const string sqlToRun = "SELECT 1";
                string result = sqlHelper.ExecuteScalar(sqlToRun, instanceName);
                return (result == "1");
            }
            catch (Exception e)
            {
                // Any failure, including an unreachable server, is logged and turned into false,
                // so ValidateTargetSystem reports it through its localized error rather than the
                // original exception.
                LogException(e, ComponentType.WriteToSystem);
            }
            return false;
        }

        /// <summary>
        /// Static so that the static DatabaseExists can call it; it therefore writes through
        /// Logger.Instance rather than the injected logger. The entry is file-only at Error
        /// severity, stamped with local time, and holds exception.ToString(), which includes the
        /// stack trace.
        /// </summary>
        protected static void LogException(Exception exception, string componentType)
        {
            var log = new Framework.SharedTypes.Log.Log
            {
                ComponentType = componentType,
                DateTime = DateTime.Now,
                LogType = LogType.File,
                Message = exception.ToString(),
                Module = Module.ConfigurationManager,
                Severity = LogSeverity.Error
            };
            Framework.SharedTypes.Log.Logger.Instance.Write(log);
        }
    }
}
