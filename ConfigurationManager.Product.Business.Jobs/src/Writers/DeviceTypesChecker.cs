using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    /// <summary>
    /// Defines the <see cref="DeviceTypesChecker" />.
    /// </summary>
    class DeviceTypesChecker : WriterJobBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypesChecker"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
        /// <param name="jobName">The jobName<see cref="string"/>.</param>
        /// <param name="arguments">The arguments<see cref="IList{Argument}"/>.</param>
        public DeviceTypesChecker(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypesChecker"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
        /// <param name="jobName">The jobName<see cref="string"/>.</param>
        public DeviceTypesChecker(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The Commit.
        /// </summary>
        /// <param name="archiveFilePath">The archiveFilePath<see cref="string"/>.</param>
        /// <param name="componentCollection">The componentCollection<see cref="ComponentCollection{Component}"/>.</param>
        /// <param name="cts">The cts<see cref="CancellationTokenSource"/>.</param>
        /// <returns>The <see cref="ErrorResponse"/>.</returns>
        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            // The checker only logs warnings, so the job reports success whatever it finds.
            CheckDeviceTypes();

            return ErrorResponse.COMPLETED_SUCCESS;
        }

        private void CheckDeviceTypes()
        {
            try
            {
                // Fetch the DeviceType table.
                // Loop through each item and collect file names for DeviceType's DisplayName, TreeFile and MapFile.
                // If TreeFile or MapFile is missing from both translator folders, then log warning saying files are missing.
                // If the files are present but not in the master file list,
                // then log a warning saying that the driver is not installed and prompt for re-installation.

                SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
                // The three columns are read by name below, so a query change must keep these
                // aliases.
                var results = sqlHelper.ExecuteQuery("SELECT DisplayName, TreeFile, MapFile from dbo.DeviceType", "ION_Network");

                STDirectoryInfo seDi = new STDirectoryInfo(Path.Combine(this.InstallationPath, @"system\translators"));
                // Only the top level of each translator folder is searched; subfolders are
                // ignored.
                var sourceFiles = seDi.GetFiles("*", SearchOption.TopDirectoryOnly).ToList();

                STDirectoryInfo csDi = new STDirectoryInfo(Path.Combine(this.InstallationPath, @"config\translators"));
                var configFiles = csDi.GetFiles("*", SearchOption.TopDirectoryOnly).ToList();

                var ProductName = EnterpriseUtilities.GetProductName();
                var CYMEVIAVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();
                var Culture = EnterpriseUtilities.GetProductRegValue("LangPack", "CultureInfoName");

                FolderHelper fh = new FolderHelper();
                // Both master lists are loaded into the same helper, so a file counts as
                // registered if either list has it.
                fh.LoadMasterFile(ProductName, CYMEVIAVersion, Culture, @"system_translators");
                fh.LoadMasterFile(ProductName, CYMEVIAVersion, Culture, @"config");

                foreach (DataRow row in results.Rows)
                {
                    var DisplayName = row["DisplayName"].ToString();
                    // A DBNull cell turns into an empty string, so rows with no tree or map file
                    // are skipped by the check below.
                    string treeFile = row["TreeFile"]?.ToString();
                    string mapFile = row["MapFile"]?.ToString();

                    // If displayname is empty, we are not dealing with actual driver types (most probably Pseudo devices, hence we skip it).
                    if (!string.IsNullOrEmpty(DisplayName) && !string.IsNullOrEmpty(treeFile) && !string.IsNullOrEmpty(mapFile))
                    {
                        // Names are compared case-insensitively. Both files must sit in the same
                        // folder; a tree file in one folder with its map file in the other counts
                        // as missing from both.
                        bool inSystem = sourceFiles.Any(file => file.Name.ToLowerInvariant() == treeFile.ToLowerInvariant()) && sourceFiles.Any(file => file.Name.ToLowerInvariant() == mapFile.ToLowerInvariant());
                        bool inCONFIG = configFiles.Any(file => file.Name.ToLowerInvariant() == treeFile.ToLowerInvariant()) && configFiles.Any(file => file.Name.ToLowerInvariant() == mapFile.ToLowerInvariant());
                        // A missing-files warning is logged for this DisplayName, and it is not
                        // checked against the master lists.
                        if (!inSystem && !inCONFIG)
                        {
                            // log warning saying translator files are missing.
                            NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("CHECKER_CRITICAL_FILES_MISSING"), DisplayName), this.Name, string.Empty, string.Empty, this.Name, LogType.WARNING);
                        }
                        else
                        {
                            // When both folders hold the files, the system copy is the one
                            // checked. The path keeps the leading ".\" form relative to the
                            // installation root for the master-list lookup.
                            var treeFilePath = inSystem ? Path.Combine(@".\system\translators", treeFile) : Path.Combine(@".\config\translators", treeFile);
                            var mapFilePath = inSystem ? Path.Combine(@".\system\translators", mapFile) : Path.Combine(@".\config\translators", mapFile);
                            if (!fh.IsFilePresentInMD5List(treeFilePath) || !fh.IsFilePresentInMD5List(mapFilePath))
                            {
                                // Inside this branch the condition is true exactly when inSystem
                                // is true. Files found only under config\translators never raise
                                // the reinstall warning.
                                if (!inCONFIG || inSystem)
                                {
                                    NotificationHelper.WriteToLog(string.Format(ResXLocalization.GetString("CHECKER_DRIVER_NEEDS_REINSTALL"), DisplayName), this.Name, string.Empty, string.Empty, this.Name, LogType.WARNING);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Print Exception and move on to next step in the checker.
                NotificationHelper.WriteToLog(ResXLocalization.GetString("CHECKER_EXCEPTION") + ex.Message, LogType.ERROR);
            }
        }

        #endregion Methods
    }
}
