/*
 * Collects the report pack ZIP files under the installation's report pack folder, leaving out
 * those named in the '@'-separated DefaultReports argument, and records one component item per
 * kept file. Commit also writes a JSON list of the installed packs from the database that are not
 * defaults, then copies the kept ZIP files into the archive. Execute only lists the same files,
 * marked as processed, without copying. PerformAdditionalDiskSpaceComputation measures the disk
 * space of that same filtered file set. Missing Arguments and missing directories are turned into
 * error notifications, and their ErrorResponse is returned.
 */
#region # using directives #

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Microsoft.SqlServer.Management.Common;
using System.Data;
using ConfigurationManager.Business.Utilities;
using Newtonsoft.Json;

#endregion

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    /// <summary>
    /// Report pack Readers job class
    /// </summary>
    public class ReportPackReader : ReaderJobBase
    {
        #region Constructor

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="jobNameSpace">The job namespace</param>
        /// <param name="jobName">The job name</param>
        /// <param name="arguments">Arguments list</param>
        public ReportPackReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="jobNameSpace">The job namespace</param>
        /// <param name="jobName">The job name</param>
        public ReportPackReader(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        #endregion

        #region Public override methods

        /// <summary>
        /// Run job
        /// </summary>
        /// <param name="componentCollection">Configuration component collection</param>
        /// <param name="archiveFilePath">The directory where output is stored</param>
        /// <param name="cts">Cancellation token source</param>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            try
            {
                NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_SAVING_REPORT_PACKS"), Name, string.Empty, string.Empty, Name);

                // With no Arguments there is no report pack location to read, so the else branch
                // reports CME11300 and returns that notification's response.
                if (Arguments != null)
                {
                    var rootElement = GetRequiredComponent(componentCollection);

                    // Initialize args.                    
                    var jobModuleArgs = Arguments.Single(p => p.Name.Equals("ReportPackLocation"));
                    // Both Single lookups throw InvalidOperationException when an argument is
                    // missing or duplicated. Only DirectoryNotFoundException is caught below, so
                    // that exception leaves Commit.
                    var defaultReports = Arguments.Single(p => p.Name.Equals("DefaultReports"));
                    var inputPath = Path.Combine(InstallationPath, jobModuleArgs.Value);
                    // The archive keeps the same relative location as the installation, e.g.
                    // archive "D:\Arc" plus "Reports\Packs" gives "D:\Arc\Reports\Packs".
                    var outputPath = Path.Combine(archiveFilePath, jobModuleArgs.Value);
                    var defaultReportsList = defaultReports.Value.Split('@').Select(item => item.ToLower()).ToList();

                    var reportPackTable = GetInstalledReportPackTable();
                    var customReportPacks = new List<string>();

                    // Each row's ReportPackName is matched against the defaults with ".zip"
                    // appended, because DefaultReports lists file names while the table holds bare
                    // pack names.
                    foreach (var item in reportPackTable.Rows)
                    {
                        var fileName = ((DataRow)item)["ReportPackName"].ToString();
                        var zipFile = $"{fileName}.zip".ToLower();
                        if (!defaultReportsList.Contains(zipFile))
                        {
                            // The name is stored as read from the database, without the ".zip"
                            // suffix and not lower-cased.
                            customReportPacks.Add(fileName);
                        }
                    }

                    if (!STIOHelper.DirectoryExists(outputPath))
                    {
                        STIOHelper.CreateDirectory(outputPath);
                    }

                    // The JSON list comes from the database rows, not from the files on disk, so
                    // it can name packs that have no ZIP file and miss ZIP files that have no row.
                    var json = JsonConvert.SerializeObject(customReportPacks, Formatting.Indented);
                    STIOHelper.WriteAllText(Path.Combine(outputPath, OutputFileName), json);

                    STDirectoryInfo fullPath = new STDirectoryInfo(inputPath);
                    STDirectoryInfo targetPath = new STDirectoryInfo(outputPath);
                    // Create is called even though the directory was made just above, and the copy
                    // step runs only if both folders exist afterwards.
                    targetPath.Create();
                    if (fullPath.Exists && targetPath.Exists)
                    {
                        // The search includes subfolders, but each file is copied by its bare name
                        // into the single target folder with overwrite enabled.
                        var files = fullPath.GetFiles("*.ZIP", SearchOption.AllDirectories).ToList();
                        // A file named "Power.ZIP" is skipped when "power.zip" is in the defaults,
                        // because its name is lower-cased before the lookup.
                        var zipFiles = files.Where(item => !defaultReportsList.Contains(item.Name.ToLower())).ToList();
                        var fileCount = 1;
                        foreach (var file in zipFiles)
                        {
                            // fileCount is 1-based, so the status reads "1 of N" for the first
                            // file.
                            NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("SAVING"), file.Name, fileCount, zipFiles.Count(), cts);
                            var destination = Path.Combine(targetPath.FullName, file.Name);
                            STIOHelper.CopyFile(file.FullName, destination, true);
                            // The component item carries only the file name; Execute adds the same
                            // kind of item with Processed set.
                            rootElement.ComponentItems.Add(new ComponentItem { Name = file.Name });
                            fileCount++;
                        }
                    }
                }
                else
                {
                    return NotificationHelper.NotifyError(
                        ResXLocalization.GetString("CME11300"),
                        Name,
                        string.Empty,
                        ResXLocalization.GetString("CME11300"),
                        ResXLocalization.GetString("ReportPackReader"));
                }
            }
            catch (DirectoryNotFoundException e)
            {
                // A missing directory is reported through NotificationHelper, and its
                // ErrorResponse is returned instead of the exception propagating.
                return NotificationHelper.NotifyError(
                    e.Message,
                    Name,
                    string.Empty,
                    Constants.OPERATION_CANCELED_EXCEPTION,
                    ResXLocalization.GetString("ReportPackReader"));
            }
            return ErrorResponse.Continue;
        }

        /// <summary>
        /// Retrieve the list of report packs that have been processed by this reader/writer.
        /// </summary>
        /// <param name="componentCollection">Configuration component collection</param>
        /// <param name="cts">Cancellation token source</param>
        /// <returns>Error response</returns>
        public override ErrorResponse Execute(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            try
            {
                NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_READING_REPORT_PACKS"), Name, string.Empty, string.Empty, Name);
                if (Arguments != null)
                {
                    var rootElement = GetRequiredComponent(componentCollection);

                    // Initialize args.                    
                    var jobModuleArgs = Arguments.Single(p => p.Name.Equals("ReportPackLocation"));
                    var defaultReports = Arguments.Single(p => p.Name.Equals("DefaultReports"));
                    // Unlike Commit, this list is a deferred query, so the split and lower-casing
                    // run again on each Contains call.
                    var defaultReportsList = defaultReports.Value.Split('@').Select(item => item.ToLower());
                    var fullPath = new DirectoryInfo(Path.Combine(InstallationPath, jobModuleArgs.Value));

                    if (fullPath.Exists)
                    {
                        // EnumerateFileSystemInfos returns directories as well as files, so a
                        // folder whose name ends in ".zip" is also listed.
                        var files = fullPath.EnumerateFileSystemInfos("*.ZIP", SearchOption.AllDirectories).ToList();
                        var zipFiles = files.Where(item => !defaultReportsList.Contains(item.Name.ToLower())).ToList();
                        var fileCount = 1;
                        foreach (var file in zipFiles)
                        {
                            NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("SAVING"), file.Name, fileCount, zipFiles.Count(), cts);
                            // The check runs after each status notification; an
                            // OperationCanceledException is not caught here and propagates to the
                            // caller.
                            cts.Token.ThrowIfCancellationRequested();
                            // Processed = true marks these items as read from disk, in contrast to
                            // the items Commit adds.
                            rootElement.ComponentItems.Add(new ComponentItem { Name = file.Name, Processed = true });
                            fileCount++;
                        }
                    }
                }
                else
                {
                    return NotificationHelper.NotifyError(
                        ResXLocalization.GetString("CME11300"),
                        Name,
                        string.Empty,
                        ResXLocalization.GetString("CME11300"),
                        ResXLocalization.GetString("ReportPackReader"));
                }
            }
            catch (DirectoryNotFoundException e)
            {
                return NotificationHelper.NotifyError(
                    e.Message,
                    Name,
                    string.Empty,
                    Constants.OPERATION_CANCELED_EXCEPTION,
                    ResXLocalization.GetString("ReportPackReader"));
            }
            
            return ErrorResponse.Continue;
        }

        /// <summary>
        /// Reads the installed report packs from the database.
        /// </summary>
        /// <returns>Table of installed report packs</returns>
        private static DataTable GetInstalledReportPackTable()
        {
            // The connection string is looked up by the "ION_Network" name on each call, and a new
            // SqlHelper is created each time.
            var sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            try
            {
                return sqlHelper.ExecuteStoredProc("dbo.spRPT_ReportPack_SelectAll");
            }
            catch (Exception e)
            {
                // Any failure of the stored procedure is wrapped with a readable message, keeping
                // the original as the inner exception.
                throw new Exception("Could not read installed report packs from that database", e);
            }
        }

        /// <summary>
        /// Computes the disk space used by the report pack files that are not default report packs.
        /// </summary>        
        protected override void PerformAdditionalDiskSpaceComputation(ComponentCollection<Component> rootElement)
        {
            // Get report directory.
            var reportPackLocationarg = Arguments.Single(p => p.Name.Equals("ReportPackLocation"));
            var defaultReportsArg = Arguments.Single(p => p.Name.Equals("DefaultReports"));
            
            // Build path to reports folder.            
            var fullPath = new STDirectoryInfo(Path.Combine(InstallationPath, reportPackLocationarg.Value));
            // Same case-insensitive default filter as Commit, so the space measured matches the
            // set of files Commit copies.
            var default_reports_list = defaultReportsArg.Value.Split('@').Select(item => item.ToLower()).ToList();
            if (fullPath.Exists)
            {
                var files = fullPath.GetFiles("*.ZIP", SearchOption.AllDirectories).ToList();
                var zipFiles = files.Where(item => !default_reports_list.Contains(item.Name.ToLower())).ToList();
                foreach (var file in zipFiles)
                {
                    // Each kept file's size is recorded through the base class helper, including
                    // files found in subfolders.
                    ComputeAndStoreDiskSpaceConsumptionforFile(file.FullName);
                }
            }
        }
        #endregion       
    }
}
