/*
 * Runs one SQL statement, taken from the job's "Query" argument, against one database, or against
 * each archived historical database when the "Database" argument names the archives. For each
 * target it builds a SqlHelper and reads that database's schema version. If a non-zero
 * "TargetSchemaVersion" was given and differs, it logs a warning and skips that database. An error
 * from the statement itself is reported through NotificationHelper and the loop moves on to the
 * next database. Execute must set _dbName before IsRunningOnArchives is read.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    public class ComponentWriter : GenericJobbase
    {
        /// <summary>
        /// Set only by Execute. IsRunningOnArchives dereferences it, so reading that property
        /// before Execute has run would fail.
        /// </summary>
        private string _dbName;
        private bool IsRunningOnArchives
        {
            get
            {
                return _dbName.Equals("ArchivedDatabases", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Queries the list again on every read. Execute reads it once, when it builds the list of
        /// targets.
        /// </summary>
        private static string[] ArchivedDatabases
        {
            get { return DatabaseHelper.GetArchivedHistoricalDatabases(); }
        }

        public ComponentWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
            /* do nothing */
        }

        public ComponentWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
            /* do nothing */
        }
        public override void Execute(params object[] parameters)
        {
            _dbName = Arguments.GetArgumentValue("Database");
            var query = Arguments.GetArgumentValue("Query");
            var targetSchemaVersion = Arguments.GetArgumentDoubleValue("TargetSchemaVersion");

            // Example: Database "ArchivedDatabases" gives every archived database name, and any
            // other value, such as "ION", gives the one-element list {"ION"}.
            var dbList = IsRunningOnArchives ? ArchivedDatabases : new[] {_dbName};

            foreach (var db in dbList)
            {
                // In archive mode every database is reached through the "ION_Data" connection
                // string and named on each call. Otherwise the database name itself selects the
                // connection string.
                var sqlHelper = new SqlHelper(IsRunningOnArchives ? EnterpriseUtilities.GetConnectionString("ION_Data") : EnterpriseUtilities.GetConnectionString(db));

                var databaseSchemaVersion = sqlHelper.GetDatabaseSchemaVersion(db);

                // A target of 0.0 turns the check off. For example, target 9.0 against a database
                // at 8.5 logs the warning and skips that database.
                if (targetSchemaVersion != 0.0 && databaseSchemaVersion != targetSchemaVersion)
                    Logger.Instance.Write(
                        $"'{db}' database schema version {databaseSchemaVersion} does not match intended target {targetSchemaVersion}. " +
                        $"Skipping execution of scripts for job '{Name}'.", Name, Module.Jobs, LogType.Warning);

                else
                {
                    try
                    {
                        sqlHelper.ExecuteNonQuery(query, db);
                    }
                    catch (Exception ex)
                    {
                        NotificationHelper.NotifyError(
                           ex.Message, Name, string.Empty,
                           Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("COMPONENTWRITER"));
                    }
                }
            }
        }
    }
}
