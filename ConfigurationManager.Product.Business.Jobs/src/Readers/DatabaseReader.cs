/*
 * Collects facts about one or more SQL Server databases into a configuration component and, when
 * committing, also backs each one up into an archive folder. Both Commit and Execute first load
 * the job arguments, then call ReadDatabaseInformation to add one item per database with its size,
 * estimated backup size and optional date range. Commit then backs up the same list one database
 * at a time with SMO, blocking on a reset event until the server's completion message arrives. On
 * a distributed system Commit copies a prepared backup file into the archive instead.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.CustomAttributes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    public class DatabaseReader : ReaderJobBase
    {
        #region arguments
        /// <summary>
        /// Names of the job arguments read in GetArguments.
        /// </summary>
        const string arg_Query = "Query";
        const string arg_Database = "Database";
        const string arg_ConditionQuery = "ConditionQuery";
        const string arg_archiveOutputFolder = "ArchiveOutputFolder";
        /// <summary>
        /// A value of the Database argument, not an argument name: when Database equals this exact
        /// string (case-sensitive), the job works on a list of archived databases instead of one
        /// named database.
        /// </summary>
        const string archivedDatabases = "ArchivedDatabases";

        #endregion       

        protected string DatabaseName { get; set; }
        protected string ArchiveOutputFolder { get; set; }
        protected string QueryToRun { get; set; }
        protected string ConditionQuery { get; set; }

        /// <summary>
        /// Reads DatabaseName, so it is only meaningful after GetArguments has filled and validated
        /// that property.
        /// </summary>
        protected bool IsArchivedDBs
        {
            get
            {
                return this.DatabaseName.Equals(archivedDatabases);
            }
        }

        /// <summary>
        /// Set before each backup so ProgressEventHandler can name the database in its status text.
        /// </summary>
        private string DatabaseBeingProcessed { get; set; }

        /// <summary>
        /// Blocks BackupLocalDatabaseToArchive until CompleteEventHandler signals the end of the
        /// current backup; reset before each backup so one instance can back up several databases
        /// in turn.
        /// </summary>
        private ManualResetEvent _backupCompleteEvent;

        public DatabaseReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
            this._backupCompleteEvent = new ManualResetEvent(false);
        }

        public DatabaseReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
            this._backupCompleteEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Kept so ProgressEventHandler, which only gets SMO event arguments, can pass the caller's
        /// cancellation source to status notifications.
        /// </summary>
        protected CancellationTokenSource cts { get; set; }

        /// <summary>
        /// GetArguments must run first because IsArchivedDBs and the backup folder depend on it. On
        /// a distributed system the method returns right after the file copy, without reading
        /// database information.
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            this.GetArguments();

            this.cts = cts;

            Component configItem = this.GetRequiredComponent(componentCollection);

            SaveToArchiveOptions saveToArchiveOptions = GetSaveToArchiveOptions();

            if (saveToArchiveOptions.IsDistributedSystem)
                return WriteDistributedBackupFileToArchive(archivePath, saveToArchiveOptions);

            string[] databasesToBackup;
            // For archived databases Commit uses the user's selection from the messenger, whereas
            // Execute asks DatabaseHelper for all archived historical databases.
            if (IsArchivedDBs)
                databasesToBackup = (string[])Messenger.Default.Notify(SharedMessageTypes.GetSelectedArchiveDatabases, null);
            else
                databasesToBackup = new string[] { this.DatabaseName };

            this.ReadDatabaseInformation(configItem, databasesToBackup, cts);

            return BackupDatabases(configItem, archivePath, databasesToBackup, cts);
        }

        /// <summary>
        /// Only reads and records database information; nothing is written to an archive, and it
        /// reports Handled unless an exception escapes.
        /// </summary>
        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            this.GetArguments();

            Component configItem = this.GetRequiredComponent(componentCollection);

            string[] databasesToAnalyze = this.GetDatabases();

            this.ReadDatabaseInformation(configItem, databasesToAnalyze, cts);

            return ErrorResponse.Handled;
        }

        /// <summary>
        /// Database is required: an empty or absent value is reported and thrown.
        /// ArchiveOutputFolder falls back to a default; Query and ConditionQuery may stay empty,
        /// which disables their steps in ReadDatabaseInformation.
        /// </summary>
        protected virtual void GetArguments()
        {
            this.DatabaseName = Extensions.Extensions.GetArgumentValue(Arguments, arg_Database);

            if (string.IsNullOrEmpty(DatabaseName))
            {
                ApplicationException exception = new ApplicationException("Database argument is missing or its value is empty");

                NotificationHelper.NotifyError(exception.Message, Name, string.Empty, string.Empty, this.GetType().ToString());

                throw exception;
            }

            this.ArchiveOutputFolder = Extensions.Extensions.GetArgumentValue(Arguments, arg_archiveOutputFolder, Constants.DEFAULT_DB_BACKUP_FOLDER_IN_ARCHIVE);
            this.QueryToRun = Extensions.Extensions.GetArgumentValue(Arguments, arg_Query);
            this.ConditionQuery = Extensions.Extensions.GetArgumentValue(Arguments, arg_ConditionQuery);
        }

        /// <summary>
        /// Builds a connection from the ION_Data connection string pointed at dbName and writes the
        /// backup under archivePath joined with ArchiveOutputFolder. Returns Failed for the
        /// permission case, otherwise whatever NotifyError returns on other exceptions, or Handled.
        /// </summary>
        protected ErrorResponse BackupLocalDatabaseToArchive(Component configItem, string archivePath, string dbName)
        {
            this.DatabaseBeingProcessed = dbName;

            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(EnterpriseUtilities.GetConnectionString("ION_Data"));

            connectionStringBuilder.Remove("Provider");
            // Overrides the catalog so the connection and the backup target dbName rather than the
            // database named in the stored connection string.
            connectionStringBuilder.InitialCatalog = dbName;

            try
            {
                this._backupCompleteEvent.Reset();
                SqlManager sqlManager = new SqlManager(connectionStringBuilder.ToString());
                sqlManager.BackupDatabase(Path.Combine(archivePath, ArchiveOutputFolder), dbName, new PercentCompleteEventHandler(this.ProgressEventHandler), 
                    new ServerMessageEventHandler(this.CompleteEventHandler));
                
                // Waits for CompleteEventHandler; the backup call returns before this method may
                // continue to the next database.
                this._backupCompleteEvent.WaitOne();
            }
            catch (SmoException smoException)
            {
                // SMO marks a failed backup step with this data entry; it is reported as a
                // write-permission problem on the archive's directory and returned as Failed,
                // which makes BackupDatabases cancel the job.
                if (smoException.Data != null && smoException.Data.Contains("HelpLink.EvtData1") && smoException.Data["HelpLink.EvtData1"].ToString() == "Backup")
                {
                    NotificationHelper.NotifyError(
                        string.Format("The archive cannot be saved due to insufficient SQL Server write permissions to {0}. Save to a different location or edit the SQL Server service account permissions, and try saving again.", Path.GetDirectoryName(archivePath)),
                        this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEREADER"));

                    return ErrorResponse.Failed;
                }
                else
                {
                    return NotificationHelper.NotifyError(
                        smoException.InnerException != null ? smoException.InnerException.Message : smoException.Message,
                        this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEREADER"));
                }
            }
            catch (Exception exception)
            {
                return NotificationHelper.NotifyError(
                    exception.InnerException != null ? exception.InnerException.Message : exception.Message,
                    this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEREADER"));
            }

            return ErrorResponse.Handled;
        }

        /// <summary>
        /// Finds the first property of the options object carrying a DatabaseJobAttribute whose
        /// JobName matches this job's Name and uses its value as the source file path. If no
        /// property matches or its value is null, nothing is copied and Handled is still returned.
        /// </summary>
        protected ErrorResponse WriteDistributedBackupFileToArchive(string archiveFilePath, SaveToArchiveOptions options)
        {
            try
            {
                // copy the file to the archive

                var collectionFilePath = options.GetType().GetProperties()
                    .Select(property => new
                    {
                        property = property,
                        attributes = (DatabaseJobAttribute[])property.GetCustomAttributes(typeof(DatabaseJobAttribute), true)
                    })
                    .Where(a => a.attributes.Any(attribute => attribute.JobName == this.Name))
                    .Select(a => a.property.GetValue(options, null)).FirstOrDefault();

                if (collectionFilePath != null)
                {
                    string attachmentPath = Path.GetDirectoryName(archiveFilePath);

                    // The archive file's directory may not exist yet; File.Copy would fail without
                    // it.
                    if (!Directory.Exists(attachmentPath))
                        Directory.CreateDirectory(attachmentPath);

                    // Overwrites any existing file at archiveFilePath.
                    File.Copy(collectionFilePath.ToString(), archiveFilePath, true);
                }

            }
            catch (Exception exception)
            {
                return NotificationHelper.NotifyError(
                    exception.InnerException != null ? exception.InnerException.Message : exception.Message,
                    this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEREADER"));
            }

            return ErrorResponse.Handled;
        }

        /// <summary>
        /// Reports SMO's percentage against a fixed total of 100.
        /// </summary>
        public void ProgressEventHandler(object sender, PercentCompleteEventArgs e)
        {
            NotificationHelper.NotifyStatus(this.Name, string.Format(ResXLocalization.GetString("BACKINGUPDATABASE"), this.DatabaseBeingProcessed), string.Empty, e.Percent, 100, this.cts);
        }

        /// <summary>
        /// Sets the event even when the server message carries an error, so the waiting backup is
        /// released; the error is only logged.
        /// </summary>
        public void CompleteEventHandler(object sender, ServerMessageEventArgs e)
        {
            if (e.Error != null)
            {
                NotificationHelper.WriteToLog(e.Error.Message, this.Name, string.Empty, string.Empty, this.Name, LogType.Standard);
            }

            _backupCompleteEvent.Set();
        }

        private SaveToArchiveOptions GetSaveToArchiveOptions()
        {
            return (SaveToArchiveOptions)Messenger.Default.Notify(SharedMessageTypes.GetSaveToArchiveOptions, null);
        }

        private string[] GetDatabases()
        {
            if (IsArchivedDBs)
                return DatabaseHelper.GetArchivedHistoricalDatabases();

            return new string[] { this.DatabaseName };
        }

        /// <summary>
        /// Does nothing when configItem is null. Each database gets its own connection; with
        /// ConditionQuery set, databases that fail the check are logged and skipped, and they do
        /// not advance the progress count.
        /// </summary>
        private void ReadDatabaseInformation(Component configItem, string[] dbList, CancellationTokenSource cts)
        {
            if (configItem != null)
            {
                int cnt = 0;

                foreach (string DBName in dbList)
                {
                    SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(EnterpriseUtilities.GetConnectionString("ION_Data"));

                    connectionStringBuilder.Remove("Provider");
                    connectionStringBuilder.InitialCatalog = DBName;

                    SqlHelper dbHelper = new SqlHelper(connectionStringBuilder.ToString());

                    if (!string.IsNullOrEmpty(this.ConditionQuery))
                    {
                        bool databaseIsWatchedDB = true;

                        // we need to check if the current DB is a watched DB
                        // Ignore the database from the collection if it's not a watched db

                        DataTable conditionQueryTable = dbHelper.ExecuteQuery(ConditionQuery, DBName);
                        // A database counts as watched only when the condition query returns
                        // exactly one row whose first cell parses as the integer 1; zero or
                        // several rows, a non-numeric value or any other number such as 0 or 2
                        // skips it.
                        if (conditionQueryTable?.Rows.Count != 1)
                        {
                            databaseIsWatchedDB = false;
                        }

                        int watchedDatabase = 0;
                        if (databaseIsWatchedDB)
                        {
                            if (!int.TryParse(conditionQueryTable.Rows[0][0]?.ToString(), out watchedDatabase))
                            {
                                databaseIsWatchedDB = false;
                            }
                        }

                        if (databaseIsWatchedDB && watchedDatabase != 1)
                        {
                            databaseIsWatchedDB = false;
                        }

                        if (!databaseIsWatchedDB)
                        {
                            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("IGNORING_DATABASE"), DBName), this.Name, string.Empty, string.Empty, this.Name, LogType.Warning);

                            continue;
                        }
                    }

                    ComponentItem componentItem = new ComponentItem() { Name = DBName, Processed = true };

                    componentItem.Attributes.Add(new ItemAttribute() { Name = "DatabaseName", Value = DBName });

                    //Database size is long, it's multiplied by 1024 * 1024. This multiplication div by overflows int value that's why long got used
                    long dbSize = dbHelper.GetDatabaseSize(DBName) * 1024L * 1024L;
                    // Invariant culture keeps the digits free of culture-specific group
                    // separators.
                    componentItem.Attributes.Add(new ItemAttribute() { Name = "Size", Value = dbSize.ToString(CultureInfo.InvariantCulture) });

                    //Backup size is long, it's multiplied by 1024 * 1024. This multiplication div by overflows int value that's why long got used
                    long backupSize = dbHelper.GetBackupSizeEstimate(DBName) * 1024L * 1024L;
                    componentItem.Attributes.Add(new ItemAttribute() { Name = "BackupSize", Value = backupSize.ToString(CultureInfo.InvariantCulture) });

                    // QueryToRun is expected to return columns named MinValue and MaxValue;
                    // SingleOrDefault throws if it returns more than one row.
                    if (!string.IsNullOrEmpty(this.QueryToRun))
                    {
                        var dateAttributes = dbHelper.ExecuteQuery(QueryToRun, DBName).AsEnumerable()
                             .Select(logEntry => new
                             {
                                 MinValue = logEntry.Field<DateTime?>("MinValue"),
                                 MaxValue = logEntry.Field<DateTime?>("MaxValue"),
                             })
                             .SingleOrDefault();

                        if (dateAttributes.MinValue.HasValue && !DBNull.Value.Equals(dateAttributes.MinValue))
                        {
                            // The "o" round-trip format keeps the full date, time and kind, so the
                            // value can be parsed back exactly.
                            componentItem.Attributes.Add(new ItemAttribute { Name = "StartDate", Value = dateAttributes.MinValue.Value.ToString("o") });
                        }

                        if (dateAttributes.MaxValue.HasValue && !DBNull.Value.Equals(dateAttributes.MaxValue))
                        {
                            componentItem.Attributes.Add(new ItemAttribute { Name = "EndDate", Value = dateAttributes.MaxValue.Value.ToString("o") });
                        }
                    }

                    configItem.ComponentItems.Add(componentItem);

                    cnt = cnt + 1;

                    // Progress is reported against the full list length, so skipped databases
                    // leave the count below the total.
                    NotificationHelper.NotifyStatus(this.Name, ResXLocalization.GetString("READING"), DBName, cnt, dbList.Count(), cts);
                }
            }
        }

        /// <summary>
        /// Backs up databases one after another in list order. On the first Failed result it marks
        /// the token as cancelled from a notification, cancels the shared source and returns, so
        /// later databases are not backed up.
        /// </summary>
        private ErrorResponse BackupDatabases(Component configItem, string archivePath, string[] databasesList, CancellationTokenSource cts)
        {
            int cnt = 0;
            foreach (string DBName in databasesList)
            {
                if (this.BackupLocalDatabaseToArchive(configItem, archivePath, DBName) == ErrorResponse.Failed)
                {
                    cts.Token.SetCancelStatus(CancellationStatus.CancelStatusFromNotification);
                    cts.Cancel();

                    return ErrorResponse.Failed;
                }
                cnt = cnt + 1;

                NotificationHelper.NotifyStatus(this.Name, ResXLocalization.GetString("DATABASE_COPIED"), DBName, cnt, databasesList.Count(), cts);
            }

            return ErrorResponse.Handled;
        }
    }
}
