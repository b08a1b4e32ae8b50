/*
 * Restores SQL Server databases from .bak backups stored in the archive. Commit first reads the
 * arguments. It restores the single Database argument, or, when that value is "ArchivedDatabases",
 * the list returned by a messenger notification. For each database, SqlManager runs the restore
 * and reports through ProgressEventHandler and CompleteEventHandler. Commit blocks on a
 * ManualResetEvent that the completion handler sets, so the databases are restored one at a time.
 * Archive databases are restored into data files under the install root and then get a server-name
 * update script. Each database then has its owner changed. Exceptions in the loop are reported and
 * returned as the error response.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ConfigurationManager.Product.Business.Jobs.Helpers;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class DatabaseWriter : WriterJobBase
    {
        #region Constants

        private const string arg_Database = "Database";

        private const string archivedDatabases = "ArchivedDatabases";

        private const string arg_archiveOutputFolder = "ArchiveOutputFolder";

        private const string arg_archiveDataFolder = "ArchiveDataFolder";

        private const string arg_mdfLogicalName = "MdfLogicalName";

        private const string arg_ldfLogicalName = "LdfLogicalName";
        #endregion

        #region Properties
        private string DatabaseName { get; set; }

        /// <summary>
        /// The comparison ignores case, so "archiveddatabases" also selects archive mode. It
        /// depends on GetArguments having set DatabaseName.
        /// </summary>
        private bool IsArchive { get { return DatabaseName.Equals(archivedDatabases, StringComparison.InvariantCultureIgnoreCase);  } }

        private string ArchiveOutputFolder { get; set; }

        private string ArchiveDataFolder { get; set; }

        /// <summary>
        /// Holds the database currently being restored, so the progress handler can name it in its
        /// status text.
        /// </summary>
        private string DatabaseInProgress { get; set; }
        #endregion

        #region Constructors

        public DatabaseWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
            // The event starts unsignaled; each restore resets it and waits for the completion
            // callback.
            _restoreCompleteEvent = new ManualResetEvent(false);
        }

        public DatabaseWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
            _restoreCompleteEvent = new ManualResetEvent(false);
        }
        #endregion

        #region Public Methods
        public override ErrorResponse Commit(string archiveFilePath, Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            GetArguments();

             NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_RESTORING_DATABASE"), Name, string.Empty, string.Empty, this.Name);
          
            string[] databasesToRestore = { DatabaseName };
            if (IsArchive)
            {
                // The notification result is cast to string[], so whatever answers it must return
                // that type.
                databasesToRestore = (string[])Messenger.Default.Notify(SharedMessageTypes.GetSelectedArchiveDatabases);
            }
            // Stored in a field because the progress callback has no other route to the token
            // source.
            _cts = cts;
            try
            {
                Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<Component> sourceComponentCollection = ComponentCollectionHelper.GetComponentCollectionFromFile(archiveFilePath, "ComponentCollection.json");
                // The source server name is read once from the archived OS component's first item
                // and is used only for archive databases.
                ItemAttribute sourceServerAttribute = GetComponent(sourceComponentCollection, Constants.OsJobName).ComponentItems.First().Attributes.SingleOrDefault(p => p.Name.Equals(Constants.OsAttributeServerName));

                foreach (string database in databasesToRestore)
                {
                    DatabaseInProgress = database;
                    // Example: archive "C:\arc", output folder "Backups" and database "Sales" give
                    // "C:\arc\Backups\Sales.bak".
                    string backupFileName = Path.Combine(archiveFilePath, ArchiveOutputFolder, string.Format("{0}.bak", database));
                    var sqlConnStringBuilder = new SqlConnectionStringBuilder(EnterpriseUtilities.GetConnectionString(database));
                    // Any Provider key is removed, and the catalog is pointed at the database
                    // being restored.
                    sqlConnStringBuilder.Remove("Provider");
                    sqlConnStringBuilder.InitialCatalog = database;

                     NotificationHelper.WriteToLog("Restoring database {0}.".FormatWith(database), Name, database, string.Empty, this.Name);
                    
                    var sqlManager = new SqlManager(sqlConnStringBuilder.ToString());
                    // The event is reset before the restore starts, so the WaitOne below waits for
                    // this database's completion, not an earlier one.
                    _restoreCompleteEvent.Reset();
                    if (IsArchive)
                    {
                        string dataFilesLocation = Path.Combine(EnterpriseUtilities.GetInstallRoot(), ArchiveDataFolder);
                        // When no logical-name argument exists, the database name itself is used
                        // as the default.
                        string mdfLogicalName = Extensions.Extensions.GetArgumentValue(Arguments, arg_mdfLogicalName, database);
                        string ldfLogicalName = Extensions.Extensions.GetArgumentValue(Arguments, arg_ldfLogicalName, database);

                        sqlManager.RestoreDataFiles(backupFileName, database, dataFilesLocation, mdfLogicalName, ldfLogicalName, ProgressEventHandler, CompleteEventHandler);
                    }
                    else
                    {
                        sqlManager.RestoreDatabase(backupFileName, ProgressEventHandler, CompleteEventHandler);
                    }

                    // Blocks with no timeout until CompleteEventHandler sets the event.
                    _restoreCompleteEvent.WaitOne();

                    if (IsArchive)
                    {
                        UpdateServerName(database, sqlConnStringBuilder.ToString(), sourceServerAttribute.Value);
                    }

                    // The owner change runs only after the restore has completed and, for
                    // archives, after the server-name script.
                    sqlManager.ChangeDatabaseOwner("ION");
                }
            }
            catch (SmoException sqlEx)
            {
                // The inner exception's message is preferred. Returning here also stops the loop,
                // so later databases are not restored.
                return NotificationHelper.NotifyError(sqlEx.InnerException != null ? sqlEx.InnerException.Message : sqlEx.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, this.GetType().ToString());
            }
            catch (Exception ex)
            {
                return NotificationHelper.NotifyError(ex.InnerException != null ? ex.InnerException.Message : ex.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, this.GetType().ToString());
            }

            return ErrorResponse.NoError;
        }

        private void UpdateServerName(string db, string connectionString, string sourceServerName)
        {
            // The script is loaded from Scripts\Migration beside the executing assembly. The
            // tokens pair each placeholder in it with the old server, the current computer name
            // and the database.
            string sqlFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Scripts\\Migration\\update_server_name_in_archive_databases.sql");
            var sqlHelper = new SqlHelper(connectionString);
            List<Tuple<string, string>> tokens = new List<Tuple<string, string>>();
            tokens.Add(new Tuple<string, string>("<OLD_CYMEVIA_SERVERNAME>", sourceServerName));
            tokens.Add(new Tuple<string, string>("<NEW_CYMEVIA_SERVERNAME>", EnterpriseUtilities.GetComputerName()));
            tokens.Add(new Tuple<string, string>("<ArchiveDatabaseName>", db));
            sqlHelper.ExecuteSQLScript(sqlFile, tokens, db);
        }

        #endregion

        #region Private Methods
        public void ProgressEventHandler(object sender, PercentCompleteEventArgs e)
        {
             // The SMO percentage is reported against a total of 100.
             NotificationHelper.NotifyStatus(Name, string.Format(ResXLocalization.GetString("RESTORINGDATABASE"), DatabaseInProgress), string.Empty, e.Percent, 100, _cts);
            
        }

        public void CompleteEventHandler(object sender, ServerMessageEventArgs e)
        {
            _restoreCompleteEvent.Set();
        }



        /// <summary>
        /// Runs before Commit's try block, so the exception thrown for a missing Database argument
        /// leaves Commit instead of becoming an error response.
        /// </summary>
        protected virtual void GetArguments()
        {
            DatabaseName = Extensions.Extensions.GetArgumentValue(Arguments, arg_Database);
            if (string.IsNullOrEmpty(DatabaseName))
            {
                var ex = new ApplicationException("Database argument is missing or its value is empty");

                NotificationHelper.NotifyError(ex.Message, Name, string.Empty, string.Empty, this.GetType().ToString());
                throw ex;
            }

            // The output and data folders fall back to shared default constants when their
            // arguments are absent.
            ArchiveOutputFolder = Extensions.Extensions.GetArgumentValue(Arguments, arg_archiveOutputFolder, ConfigurationManager.Framework.SharedTypes.Constants.Constants.DEFAULT_DB_BACKUP_FOLDER_IN_ARCHIVE);
            ArchiveDataFolder = Extensions.Extensions.GetArgumentValue(Arguments, arg_archiveDataFolder, ConfigurationManager.Framework.SharedTypes.Constants.Constants.DEFAULT_ARCHIVE_DATA_FOLDER);
        }

        #endregion

        #region Variables
        private ManualResetEvent _restoreCompleteEvent;
        private CancellationTokenSource _cts;
        #endregion
    }
}
