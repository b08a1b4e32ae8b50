/*
 * Copies report pack zip files from an archive into the installation and installs the packs listed
 * in a JSON manifest. Commit reads the source and target locations from the job's arguments and
 * loads the manifest, a list of pack names without extension. It copies every .zip found under the
 * archived folder into the installed folder and marks each as processed. For packs named in the
 * manifest it then runs ReportPackUtil.exe with -root and -install. Per-pack install failures and
 * a missing manifest are reported as notifications, yet Commit still returns Success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Newtonsoft.Json;
using ErrorResponse = ConfigurationManager.Framework.SharedTypes.Enums.ErrorResponse;
using LogType = ConfigurationManager.Framework.SharedTypes.Enums.LogType;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    /// <summary>
    /// Writer job control for installing Report packs
    /// </summary>
    public class ReportPackWriter : WriterJobBase
    {
        #region Constructors
        public ReportPackWriter(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ReportPackWriter(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Uses ReportPackUtil to install ReportPacks specified in the ManifestReportPacks.json file within the archive
        /// </summary>
        /// <param name="archiveFilePath">location of archive which contains the ReportPacks</param>
        /// <param name="componentCollection"></param>
        /// <param name="cts"></param>
        /// <returns> error response </returns>
        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection,
                                             CancellationTokenSource cts)
        {
            NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_WRITING_REPORTSPACKS"), Name, string.Empty, string.Empty, Name, LogType.Information);
            var component = GetComponent(componentCollection);
            // Without a component or any arguments, nothing is copied or installed and the job
            // counts as successful.
            if (component == null || Arguments == null)
            {
                //nothing to do
                return ErrorResponse.Success;
            }

            // Single throws if either argument is absent or listed twice; there is no catch in
            // this method, so that exception leaves Commit.
            Argument productRoot = Arguments.Single(p => p.Name.Equals("ReportPackTargetLocation"));
            Argument productReportPack = Arguments.Single(p => p.Name.Equals("ReportPackSourceLocation"));

            // The same relative ReportPackSourceLocation value is used under both the archive and
            // the installation. For example, a value of "packs" gives archive\packs as the source
            // and install\packs as the destination.
            var archivedReportPacksPath = Path.Combine(archiveFilePath, productReportPack.Value);
            var targetInstallPath = Path.Combine(InstallationPath, productReportPack.Value);

            var executable = Path.Combine(InstallationPath, @"system\bin\ReportPackUtil.exe");
            // OutputFileName names the manifest file expected inside the archived report pack
            // folder.
            var reportPackFile = Path.Combine(archivedReportPacksPath, OutputFileName);

            if (File.Exists(reportPackFile))
            {
                var addedReportManifestPacks = JsonConvert.DeserializeObject<List<string>>(STIOHelper.ReadAllText(reportPackFile));
                var archivedReportPacksDirectory = new STDirectoryInfo(archivedReportPacksPath);
                var installedReportPacksDirectory = new STDirectoryInfo(targetInstallPath);
                // If either folder is missing, the job returns Success with no notification and
                // nothing is copied.
                if (!archivedReportPacksDirectory.Exists || !installedReportPacksDirectory.Exists)
                {
                    return ErrorResponse.Success;
                }
                // Searching all subdirectories copies zips from nested folders too, but each lands
                // flat in the target folder by file name. Because the copy overwrites, two packs
                // with the same name in different subfolders leave only the last one copied.
                var packs = archivedReportPacksDirectory.GetFiles("*.zip", SearchOption.AllDirectories).ToList();
                int counter = 1;
                foreach (var reportPack in packs)
                {
                    // The counter starts at 1 and is reported before the copy, so the first pack
                    // shows as 1 of N.
                    NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("WRITING"), reportPack.Name, counter, packs.Count(), cts);
                    var destination = Path.Combine(installedReportPacksDirectory.FullName, reportPack.Name);
                    // Every zip is copied and marked processed, whether or not the manifest lists
                    // it; only installation depends on the manifest.
                    reportPack.CopyTo(destination, true);
                    SetItemProcessed(component, reportPack.Name);
                    counter++;

                    var reportPackName = Path.GetFileNameWithoutExtension(reportPack.Name);
                    // Matching uses the name without extension, so "Energy.zip" must appear as
                    // "Energy". List.Contains compares case-sensitively.
                    if (reportPackName == null || addedReportManifestPacks.Contains(reportPackName))
                    {
                        bool succeeded;
                        using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
                        {
                            IInstallerAccess installerAccess = dependencyManager.GetService<IInstallerAccess>();

                            var productRootPath = Path.Combine(InstallationPath, productRoot.Value);
                            // The -root path is the installation path combined with
                            // ReportPackTargetLocation, not with the source location.
                            var arguments = string.Format("-root \"{0}\" -install \"{1}\"", productRootPath, reportPackName);
                            succeeded = installerAccess.RunExecutableWithExitCode(executable, arguments, 0);
                        }

                        // A non-zero exit code is reported for this pack, and the loop continues
                        // with the next one.
                        if (!succeeded)
                        {
                            NotificationHelper.NotifyError(
                               string.Format(ResXLocalization.GetString("FAILEDTOWRITEREPORTPACK"), reportPack.Name),
                                   component.Type,
                                   reportPack.Name,
                                   string.Empty,
                                   ResXLocalization.GetString("ReportPackWriter"));
                        }
                    }
                }
            }
            else
            {
                // A missing manifest is reported as an error, but execution still falls through to
                // return Success.
                NotificationHelper.NotifyError(string.Format("A required file {0} is missing from the archive", reportPackFile),
                    component.Type,
                    string.Empty,
                    string.Empty,
                    ResXLocalization.GetString("ReportPackWriter"));
            }
            return ErrorResponse.Success;
        }
        #endregion
    }
}
