using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;

namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// SQL Server management through SMO: backup, restore, detach, file locations and the SQL
    /// Agent job server. The connection string's initial catalog names the database that restore
    /// and owner changes act on. Backup and restore run synchronously: the complete handler has
    /// fired when they return, and failures are thrown (SmoException).
    /// </summary>
    public class SqlManager : IDisposable
    {
        private readonly Server _server;
        private readonly string _databaseName;

        public SqlManager(string connectionString)
        {
            _databaseName = new SqlConnectionStringBuilder(connectionString).InitialCatalog;
            _server = new Server(new ServerConnection { ConnectionString = connectionString });
        }

        /// <summary>
        /// Backs the database up to &lt;folder&gt;\&lt;database&gt;.bak, replacing an older backup there.
        /// </summary>
        public void BackupDatabase(string backupFolder, string databaseName, PercentCompleteEventHandler progress, ServerMessageEventHandler complete)
        {
            Backup backup = new Backup
            {
                Action = BackupActionType.Database,
                Database = databaseName,
                Initialize = true,
                PercentCompleteNotification = 10
            };
            backup.Devices.AddDevice(Path.Combine(backupFolder, databaseName + ".bak"), DeviceType.File);
            backup.PercentComplete += progress;
            backup.Complete += complete;
            backup.SqlBackup(_server);
        }

        /// <summary>
        /// Restores the backup over the connection's database, at the database's own file locations.
        /// </summary>
        public void RestoreDatabase(string backupFile, PercentCompleteEventHandler progress, ServerMessageEventHandler complete)
        {
            Restore restore = CreateRestore(backupFile, _databaseName, progress, complete);
            restore.SqlRestore(_server);
        }

        /// <summary>
        /// Restores the backup as the named database with its data and log files moved into the
        /// given folder (&lt;database&gt;.mdf, &lt;database&gt;_log.ldf).
        /// </summary>
        public void RestoreDataFiles(string backupFile, string databaseName, string dataFilesLocation, string mdfLogicalName, string ldfLogicalName, PercentCompleteEventHandler progress, ServerMessageEventHandler complete)
        {
            Restore restore = CreateRestore(backupFile, databaseName, progress, complete);
            restore.RelocateFiles.Add(new RelocateFile(mdfLogicalName, Path.Combine(dataFilesLocation, databaseName + ".mdf")));
            restore.RelocateFiles.Add(new RelocateFile(ldfLogicalName, Path.Combine(dataFilesLocation, databaseName + "_log.ldf")));
            restore.SqlRestore(_server);
        }

        /// <summary>
        /// Makes the login the owner of the connection's database.
        /// </summary>
        public void ChangeDatabaseOwner(string loginName)
        {
            Database database = GetDatabase(_databaseName);
            database.SetOwner(loginName, true);
        }

        public void DetachDatabase(string databaseName, bool updateStatistics)
        {
            _server.DetachDatabase(databaseName, updateStatistics);
        }

        /// <summary>
        /// Full path of the database's primary data file.
        /// </summary>
        public string GetDatabaseLocation(string databaseName)
        {
            return GetDatabase(databaseName).FileGroups["PRIMARY"].Files.Cast<DataFile>().First(f => f.IsPrimaryFile).FileName;
        }

        /// <summary>
        /// Full path of the database's (first) transaction log file.
        /// </summary>
        public string GetTransactionLogLocation(string databaseName)
        {
            return GetDatabase(databaseName).LogFiles[0].FileName;
        }

        /// <summary>
        /// Folder of the database's primary data file.
        /// </summary>
        public string GetPrimaryFilePath(string databaseName)
        {
            return GetDatabase(databaseName).PrimaryFilePath;
        }

        public JobServer GetJobServer()
        {
            return _server.JobServer;
        }

        public void Dispose()
        {
            if (_server.ConnectionContext.IsOpen)
            {
                _server.ConnectionContext.Disconnect();
            }
        }

        private Restore CreateRestore(string backupFile, string databaseName, PercentCompleteEventHandler progress, ServerMessageEventHandler complete)
        {
            Restore restore = new Restore
            {
                Action = RestoreActionType.Database,
                Database = databaseName,
                ReplaceDatabase = true,
                PercentCompleteNotification = 10
            };
            restore.Devices.AddDevice(backupFile, DeviceType.File);
            restore.PercentComplete += progress;
            restore.Complete += complete;
            return restore;
        }

        private Database GetDatabase(string databaseName)
        {
            Database database = _server.Databases[databaseName];
            if (database == null)
            {
                throw new SmoException(string.Format("Database '{0}' was not found on {1}.", databaseName, _server.Name));
            }

            return database;
        }
    }
}
