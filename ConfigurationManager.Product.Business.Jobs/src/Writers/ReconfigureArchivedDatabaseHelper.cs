/*
 * Upgrades every archived historical database and then reapplies its security settings, reporting
 * percentage progress as it goes. Commit returns Success at once when the job has no component in
 * the collection. Otherwise it lists the archived databases and handles each one in turn. For each
 * it opens a fresh DependencyManager, points the database access service at the ION_Data
 * connection string, upgrades the database, then creates its ION data security settings. An
 * exception from any database stops the loop, and the error is reported with the inner exception's
 * message when there is one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class ReconfigureArchivedDatabaseHelper : WriterJobBase
    {
        #region Constructors
        public ReconfigureArchivedDatabaseHelper(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ReconfigureArchivedDatabaseHelper(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Triggers an update of HistoricalArchive* databases to account for Security Update changes
        /// </summary>
        /// <param name="archiveFilePath"></param>
        /// <param name="componentCollection"></param>
        /// <param name="cts"></param>
        /// <returns></returns>
        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection,
                                             CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_RECONFIGURE_ARCHIVED_DATABASES"), Name, string.Empty, string.Empty, Name, LogType.Information);
            // No matching component in the collection means there is nothing to reconfigure, so
            // the job succeeds without touching any database.
            if (GetComponent(componentCollection) == null)
            {
                //nothing to do
                return ErrorResponse.Success;
            }
            try
            {
                int count = 0;
                // Progress starts at 0 of 100 before the first database is processed.
                NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("RECONFIGURE"), string.Empty, 0, 100, cts);
                var databaseSecurity = new DatabaseSecurity();
                var archivedHuistoricalDbs = DatabaseHelper.GetArchivedHistoricalDatabases();
                foreach (var archivedHistoricalDatabase in archivedHuistoricalDbs)
                {
                    // A new DependencyManager is created and disposed for each database rather
                    // than shared across the loop.
                    using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                    {
                        IDatabaseAccess databaseAccess = dependencyManager.GetService<IDatabaseAccess>();
                        // Every archive is upgraded through the ION_Data connection, with the
                        // archive's own name passed to UpgradeDatabase.
                        databaseAccess.SetConnectionString(EnterpriseUtilities.GetConnectionString("ION_Data"));
                        databaseAccess.UpgradeDatabase(archivedHistoricalDatabase);
                    }
                    // Security settings are created only after the upgrade call returns; if the
                    // upgrade throws, this database and all later ones are skipped.
                    databaseSecurity.CreateIonDataSecuritySettings(archivedHistoricalDatabase);
                    // With 3 databases the ratio is 33.33, 66.67 and then 100, which Math.Floor
                    // turns into 33, 66 and 100. An empty list never enters the loop, so the
                    // division by zero length is never reached.
                    var ratio = (100.0 / archivedHuistoricalDbs.Length) * (++count);
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("RECONFIGURE"),
                      archivedHistoricalDatabase, (int)Math.Floor(ratio), 100, cts);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it is usually more specific
                // than the wrapper's; the outer message is used when there is no inner exception.
                return NotificationHelper.NotifyError(ex.InnerException?.Message ?? ex.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
            }
            return ErrorResponse.Success;
        }

        #endregion
    }
}
