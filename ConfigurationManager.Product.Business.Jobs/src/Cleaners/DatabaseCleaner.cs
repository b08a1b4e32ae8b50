/*
 * A writer job that removes SQL Server databases named by its "Database" argument. Commit reads
 * that argument. If the value is "ArchivedDatabases" in any case, it deletes every database that
 * DatabaseHelper lists as archived; otherwise it deletes the one database named. Each deletion
 * connects with the ION_Data connection string, reads the data and log file paths, detaches the
 * database, then deletes both files and any parent folder left empty. Failures during deletion are
 * reported through NotificationHelper and returned as an ErrorResponse. A missing argument instead
 * throws out of Commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ConfigurationManager.Product.Business.Jobs.Writers;

namespace ConfigurationManager.Product.Business.Jobs.Cleaners
{
    public class DatabaseCleaner : WriterJobBase
    {
        #region Constants

        private const string ArgDatabase = "Database";
        /// <summary>
        /// A Database value equal to this, compared case-insensitively, switches to bulk mode. A
        /// single database with this name therefore cannot be targeted.
        /// </summary>
        private const string ArchivedDatabases = "ArchivedDatabases";

        #endregion

        #region Constructors

        public DatabaseCleaner(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public DatabaseCleaner(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        #endregion

        #region Overriden methods

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Throws ApplicationException when the argument is absent or empty, after that error
            // has been notified.
            string databaseName = GetDatabaseNameArgument();

            if (IsArchiveDatabase(databaseName))
                return DeleteArchiveDatabases(cts);

            return DeleteDatabase(databaseName, cts);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Progress is reported as 1 of 1 from the finally block, so a status message is sent
        /// whether or not the deletion failed.
        /// </summary>
        ErrorResponse DeleteDatabase(string databaseName, CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("LOG_DELETE_DB"), databaseName), Name, string.Empty, string.Empty, Name, LogType.Verbose);

            try
            {
                DeleteDatabase(databaseName);
            }
            catch (Exception ex)
            {
                return NotificationHelper.NotifyError(ex.Message, Name, string.Empty, ConfigurationManager.Framework.SharedTypes.Constants.Constants.UNHANDLED_EXCEPTION, GetType().ToString());
            }
            finally
            {
                NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("DELETING_DATABASE"), databaseName, 1, 1, cts);
            }

            return ErrorResponse.Success;
        }

        private ErrorResponse DeleteArchiveDatabases(CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_DELETE_ARCHIVED_DBS"), Name, string.Empty, string.Empty, Name, LogType.Verbose);

            string[] archivedDatabases = DatabaseHelper.GetArchivedHistoricalDatabases();

            // current is post-incremented, so three databases report 0, 1 and 2 of 3. An empty
            // list returns Success without any status messages.
            int current = 0;
            int total = archivedDatabases.Length;
            foreach (string databaseName in archivedDatabases)
            {
                try
                {
                    DeleteDatabase(databaseName);
                }
                catch (Exception ex)
                {
                    // The first failure ends the whole run. Databases later in the list are not
                    // attempted, but the finally block still reports status for the one that
                    // failed.
                    return NotificationHelper.NotifyError(ex.Message, Name, string.Empty, ConfigurationManager.Framework.SharedTypes.Constants.Constants.UNHANDLED_EXCEPTION, GetType().ToString());
                }
                finally
                {
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("DELETING_DATABASE"), databaseName, current++, total, cts);
                }
            }

            return ErrorResponse.Success;
        }

        private void DeleteDatabase(string databaseName)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(EnterpriseUtilities.GetConnectionString("ION_Data"));
            // Pointing the catalog at the target database makes the manager connect to the
            // database it is about to detach.
            builder.InitialCatalog = databaseName;
            using (SqlManager manager = new SqlManager(builder.ToString()))
            {
                //Get all nessary paths BEFORE we detach database.
                string databaseFilePath = manager.GetDatabaseLocation(databaseName);
                string transactionLogfilePath = manager.GetTransactionLogLocation(databaseName);

                manager.DetachDatabase(databaseName, true);
                // The files are deleted only after the detach, because SQL Server keeps the files
                // of an attached database open.
                DeleteDatabaseFile(databaseFilePath);
                DeleteDatabaseFile(transactionLogfilePath);
            }
        }

        private string GetDatabaseNameArgument()
        {
            string databaseName = Arguments.GetArgumentValue(ArgDatabase);

            if (string.IsNullOrEmpty(databaseName) == false)
                return databaseName;

            string message = string.Format("'{0}' argument is missing or its value is empty", ArgDatabase);

            NotificationHelper.NotifyError(message, Name, String.Empty, String.Empty, GetType().ToString());
            throw new ApplicationException(message);
        }

        private static bool IsArchiveDatabase(string databaseName)
        {
            // Invariant culture with case ignored, so "archiveddatabases" also matches.
            return databaseName.Equals(ArchivedDatabases, StringComparison.InvariantCultureIgnoreCase);
        }

        private static void DeleteDatabaseFile(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // A path that no longer exists is skipped silently, so a missing log file does not
            // stop the cleanup.
            if (fileInfo.Exists == false)
                return;

            fileInfo.Delete();

            var directory = Path.GetDirectoryName(filePath);
            if (directory == null) return;
            // GetFiles counts only files, not subfolders. Directory.Delete without recursion
            // throws IOException if a subfolder is still present.
            if (Directory.GetFiles(directory).Length == 0)
                Directory.Delete(directory);
        }

        #endregion
    }
}
