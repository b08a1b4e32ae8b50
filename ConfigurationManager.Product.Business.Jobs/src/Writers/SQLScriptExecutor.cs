using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System.Configuration;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    /// <summary>
    /// Runs the ScriptFile list in order against one database. If Database is "ArchivedDatabases",
    /// it runs the list against every archived historical database. It can optionally show an
    /// estimated completion time.
    /// </summary>
    public class SQLScriptExecutor : WriterJobBase
    {
        #region Member variables
        protected DateTime _completionTime;
        /// <summary>
        /// Ticks every 60,000 ms, one minute. It is started only when DisplayCompletionEta decides
        /// to show the estimate.
        /// </summary>
        protected Timer _runningTimer = new Timer(60000);
        protected TimeSpan _estCompletionTime;
        protected TimeSpan _elapsedTime;
        protected DateTime _startTime;
        protected System.Threading.CancellationTokenSource _cancellationTokenSource;
        protected string _dbName;
        protected string[] _scripts;
        protected string _scriptsLocation;
        protected double _speedGbHr;
        protected bool _showCompletionEst;
        /// <summary>
        /// A value of 0.0 disables the schema version check in RunScriptsOnDatabase.
        /// </summary>
        private double _targetSchemaVersion;
        /// <summary>
        /// Set when a script throws or the helper reports it failed; Commit then returns Failed.
        /// </summary>
        private bool _scriptFailed;
        #endregion

        #region Constructors
        public SQLScriptExecutor(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public SQLScriptExecutor(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Executes all .sql scripts specified in the 'ScriptFile' argument against the database specified in the argument 'Database'
        /// </summary>
        /// <param name="archiveFilePath">not used, but required by the writer interface</param>
        /// <param name="componentCollection">not used, but required by the writer interface</param>
        /// <param name="cts">passed along to the notification display for cancellation check</param>
        /// <returns>error response</returns>
        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, System.Threading.CancellationTokenSource cts)
        {
            _cancellationTokenSource = cts;
            _scriptFailed = false;
            // Get input arguments
            GetArguments();

            bool showTimeEst = false;

            // determine if we are > 10 minutes and need to display time estimate for completion
            if (_showCompletionEst)
            {
                showTimeEst = DisplayCompletionEta();
            }

            string[] dbsToExecute = IsRunningOnArchives
                ? ArchivedDatabases
                : new[] { _dbName };

            // The timer may already be running, but its first tick comes a minute after it starts,
            // and by then the start time is set. Elapsed time covers all databases, not each one.
            _startTime = DateTime.Now;
            foreach (var dbName in dbsToExecute)
            {
                RunScriptsOnDatabase(dbName, showTimeEst, IsRunningOnArchives);
            }
            // stop timer
            _runningTimer.Enabled = false;
            return _scriptFailed ? ErrorResponse.Failed : ErrorResponse.Success;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Get the job's arguments and populate the class member variables
        /// </summary>
        private void GetArguments()
        {
            _dbName = Arguments.GetArgumentValue("Database");
            // Entries are separated by semicolons: "a.sql;b.sql" gives two scripts, run in that
            // order. A trailing ";" adds an empty entry, which is still passed to ExecuteScript.
            _scripts = Arguments.GetArgumentValue("ScriptFile").Split(';');
            _scriptsLocation = Arguments.GetArgumentValue("ScriptLocation");
            _speedGbHr = Arguments.GetArgumentDoubleValue("SpeedGbPerHr");
            _showCompletionEst = Arguments.GetArgumentBooleanValue("ShowCompletionTimeEst", false);
            _targetSchemaVersion = Arguments.GetArgumentDoubleValue("TargetSchemaVersion");
        }

        /// <summary>
        /// Calculate the Estimate Completion time based on the numper of GB in the database and set a timer to display the elapsed time dynamically
        /// </summary>
        /// <returns>true if estimated completion time is greater then 'CompletionEstThresholdMins' app config setting</returns>
        private bool DisplayCompletionEta()
        {
            double sizeGb = GetDbSizeGb();

            bool showTimeEst = false;

            string estimateThreshold = System.Configuration.ConfigurationManager.AppSettings["CompletionEstThresholdMins"];

            // Estimated hours are size divided by speed. For example, 50 GB at 20 GB/hr is 2.5 h,
            // or 150 minutes. SpeedGbPerHr must be greater than zero for a usable estimate.
            _estCompletionTime = DateTime.Now.AddHours(sizeGb / _speedGbHr).Subtract(DateTime.Now);

            // The threshold is read from app config in whole minutes. A missing or non-integer
            // value falls back to 10 minutes.
            if (int.TryParse(estimateThreshold, out var threshold))
            {
                showTimeEst = _estCompletionTime.TotalMinutes > threshold;
            }
            else
            {
                showTimeEst = _estCompletionTime.TotalMinutes > 10;
            }

            // start a timer to update the running time 
            if (showTimeEst)
            {
                // AutoReset keeps the timer firing every minute until Commit disables it after the
                // last database.
                _runningTimer.Elapsed += UpdateElapsedTime;
                _runningTimer.AutoReset = true;
                _runningTimer.Enabled = true;
            }
            return showTimeEst;
        }

        /// <summary>
        /// Retrieves the size of the database, or the total size of all archived databases, that the scripts run on
        /// </summary>
        /// <returns>The database size in Gigabytes</returns>
        private double GetDbSizeGb()
        {
            double dbSize = 0;
            if (IsRunningOnArchives)
            {
                foreach (string archiveDb in ArchivedDatabases)
                {
                    SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(archiveDb));
                    // GetDatabaseSize is divided by 1024, so 51,200 gives 50 GB. Archive sizes are
                    // summed because one estimate covers the whole run.
                    dbSize += (sqlHelper.GetDatabaseSize(archiveDb) / 1024d);
                }
            }
            else
            {
                SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(_dbName));
                dbSize = (sqlHelper.GetDatabaseSize(_dbName) / 1024d);
            }
            return dbSize;
        }

        /// <summary>
        /// Executes all scripts sequentially against the specified database
        /// </summary>
        /// <param name="dbName">Database name</param>
        /// <param name="showTimeEst">Boolean to indicate whether to display the estimate completion and elapsed time or not</param>
        /// <param name="isArchive">indicates whether script is being run on a historical archive or not</param>
        private void RunScriptsOnDatabase(string dbName, bool showTimeEst, bool isArchive)
        {
            int counter = 0;
            DateTime startTimeDB = DateTime.Now;
            // Archives are reached through the ION_Data connection and addressed by name. A single
            // database uses its own connection string.
            SqlHelper sqlHelper = new SqlHelper(isArchive ? EnterpriseUtilities.GetConnectionString("ION_Data") : EnterpriseUtilities.GetConnectionString(dbName));
            double dbVersion = sqlHelper.GetDatabaseSchemaVersion(dbName);
            // A database at any other schema version is logged and skipped, not reported as an
            // error. The comparison is exact on doubles.
            if (_targetSchemaVersion != 0.0 && dbVersion != _targetSchemaVersion)
            {
                Logger.Instance.Write($"'{dbName}' database schema version {dbVersion} does not match intended target {_targetSchemaVersion}. " +
                                      $"Skipping execution of scripts for job '{Name}'.",
                    Name,
                    Module.ConfigurationManager,
                    LogType.Information);

                return;
            }

            // Draws the estimate at 0% before the first script, so it shows without waiting a
            // minute for the timer.
            if (_scripts.Length != 0 & showTimeEst) UpdateTimeEstimateDisplay(_estCompletionTime, _elapsedTime, _cancellationTokenSource);
            foreach (string script in _scripts)
            {
                // A failing script is reported and the loop moves on to the next one. counter
                // counts attempts, not successes.
                try
                {
                    counter++;
                    // While the estimate is shown, per-script status is suppressed so it doesn't
                    // replace the timer-driven display.
                    if (!showTimeEst) NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("EXECUTING"), script, counter, _scripts.Count(), _cancellationTokenSource);

                    ExecuteScript(sqlHelper, dbName, script);
                }
                catch (Microsoft.SqlServer.Management.Smo.SmoException ex)
                {
                    _scriptFailed = true;
                    NotificationHelper.NotifyError(ex.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEWRITER"));
                }
                catch (Exception ex)
                {
                    _scriptFailed = true;
                    NotificationHelper.NotifyError(ex.Message, Name, string.Empty, Constants.UNHANDLED_EXCEPTION, ResXLocalization.GetString("DATABASEWRITER"));
                }
            }
            if (showTimeEst)
            {
                // Passing elapsed time as the estimate shows 100% once the timer has ticked.
                // Before the first tick elapsed is still zero, so this shows 0%.
                UpdateTimeEstimateDisplay(_elapsedTime, _elapsedTime, _cancellationTokenSource);
            }
            NotificationHelper.WriteToLog($"{counter} scripts executed on {dbName} in {DateTime.Now.Subtract(startTimeDB)}", Name, string.Empty, string.Empty, Name, LogType.Information);
        }

        /// <summary>
        /// Get script file extract and execute and error handle any failures
        /// </summary>
        /// <param name="sqlHelper">sql helper help to execute scripts</param>
        /// <param name="dbName">database name</param>
        /// <param name="scriptFile">script file name (.sql)</param>
        private void ExecuteScript(SqlHelper sqlHelper, string dbName, string scriptFile)
        {
            var scriptLocation = GetScriptLocation(_scriptsLocation);

            if (!sqlHelper.ExecuteSQLScript(scriptLocation, scriptFile, dbName))
            {
                _scriptFailed = true;
                NotificationHelper.NotifyError(
                   $"Failed to execute script {scriptFile}.",
                       Name,
                       string.Empty,
                       string.Empty,
                       ResXLocalization.GetString("DATABASEWRITER"));
            }
        }

        /// <summary>
        /// Call back for the running 1 minute timer to update the Elapsed Estimated time and the Elapsed time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateElapsedTime(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool timer thread, alongside the script loop. Elapsed time is
            // measured from the start of the whole run.
            _elapsedTime = e.SignalTime.Subtract(_startTime);
            UpdateTimeEstimateDisplay(_estCompletionTime, _elapsedTime, _cancellationTokenSource);
        }

        /// <summary>
        /// Formats the display for the elapsed or est completion time
        /// </summary>
        /// <param name="ts">timespan to format</param>
        /// <returns>formatted time estimate display</returns>
        private string GetTimeSpanDisplay(TimeSpan ts)
        {
            if (ts.TotalHours >= 1)
            {
                // Days are folded into hours, so 1 day, 2 h, 5 min shows as 26 h 5 min. Under one
                // hour only minutes are shown, and seconds are dropped.
                return String.Format(ResXLocalization.GetString("EXECUTING_TIME_SPAN_DISPLAY_H_M_2"), (ts.Days * 24) + ts.Hours, ts.Minutes);
            }
            return String.Format(ResXLocalization.GetString("EXECUTING_TIME_SPAN_DISPLAY_M_1"), ts.Minutes);
        }

        /// <summary>
        /// Logic to handle the display of the dynamically updating progress bar and the estimated and elapsed times
        /// </summary>
        /// <param name="completionTime">estimated completion time</param>
        /// <param name="elapsedTime">elapsed time</param>
        /// <param name="cts">used by the notification handler to persist data</param>
        private void UpdateTimeEstimateDisplay(TimeSpan completionTime, TimeSpan elapsedTime, System.Threading.CancellationTokenSource cts)
        {
            // For example, 30 elapsed minutes of a 150-minute estimate gives 20%. A zero estimate
            // falls back to 100 × elapsed minutes, which reaches the cap after one minute.
            int progressPercent = completionTime.TotalMinutes > 0 ? (int)(100 * elapsedTime.TotalMinutes / completionTime.TotalMinutes) : (int)(100 * elapsedTime.TotalMinutes);
            // Capped at 100 when the run outlasts the estimate.
            if (progressPercent > 100) progressPercent = 100;

            NotificationHelper.NotifyStatus(Name, 
                $"{string.Format(ResXLocalization.GetString("EXECUTING_EST_AND_ELAPSED_2"), GetTimeSpanDisplay(completionTime), GetTimeSpanDisplay(elapsedTime))}",
              "", progressPercent, 100, cts);
        }

        /// <summary>
        /// Determines if this job is running on all archived historical SQL databases
        /// </summary>
        /// <remarks>By definition if the Database parameter is 'ArchivedDatabases' that means we are running the script against all HistoricalArchive* SQL databases</remarks>
        private bool IsRunningOnArchives
        {
            // The match is case-insensitive. A null Database argument throws here.
            get { return _dbName.Equals("ArchivedDatabases", StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// Retrieves all Archived Databases that need to be updated
        /// </summary>
        private static string[] ArchivedDatabases
        {
            get
            {
                // Queried again on every access, so the size estimate and the script run each
                // fetch their own list.
                return DatabaseHelper.GetArchivedHistoricalDatabases();
            }
        }
        #endregion
    }
}
