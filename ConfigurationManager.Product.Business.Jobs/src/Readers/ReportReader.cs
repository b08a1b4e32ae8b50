/*
 * Copies every file under the RdlcReportLocation folder of the installation into the archive,
 * keeping each file's folder path relative to InstallationPath. The same complete file set, with
 * no filtering, is measured for disk space. When Arguments is null, both methods do nothing, and
 * Commit still returns Continue.
 */
#region # using directives #

using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

#endregion

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    /// <summary>
    /// Class that copies the report files of the installation to the archive
    /// </summary>
    public class ReportReader : ReaderJobBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportReader(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null) { }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Job write method
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string archiveFilePath, CancellationTokenSource cts)
        {
            if (Arguments != null)
            {
                //initialize args
                var jobModuleArgs = Arguments.Single(p => p.Name.Equals("RdlcReportLocation"));
                // The location argument is taken as relative to InstallationPath, and Single
                // throws if it is missing or given more than once.
                var fullPath = new STDirectoryInfo(Path.Combine(InstallationPath, jobModuleArgs.Value));

                // Copy Files from package to temp directory.
                foreach (var file in fullPath.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    // Get source directory structure.
                    var directoryWithoutBasePath = file.DirectoryName.Substring(InstallationPath.Length + 1);
                    // The relative folder is rebuilt under the archive. E.g. InstallationPath
                    // "C:\App" and a file in "C:\App\Reports\Sub" give "Reports\Sub", so the file
                    // lands in "<archive>\Reports\Sub". This requires InstallationPath without a
                    // trailing separator and every file to lie in a subfolder of it; otherwise
                    // Substring cuts off a character or throws.
                    var targetDirectory = new STDirectoryInfo(Path.Combine(archiveFilePath, directoryWithoutBasePath));
                    if (!targetDirectory.Exists)
                    {
                        targetDirectory.Create();
                    }
                    file.CopyTo(Path.Combine(targetDirectory.FullName, file.Name), true);
                    // Cancellation is checked only after a copy finishes, so the file in progress
                    // is always written completely.
                    cts.Token.ThrowIfCancellationRequested();
                }
            }
            // Commit returns Continue even when Arguments is null and nothing was copied.
            return ErrorResponse.Continue;
        }

        /// <summary>
        /// Computes the disk space used by the report files.
        /// </summary>        
        protected override void PerformAdditionalDiskSpaceComputation(ComponentCollection<Component> rootElement)
        {
            if (Arguments != null)
            {
                var jobModuleArgs = Arguments.Single(p => p.Name.Equals("RdlcReportLocation"));
                var fullPath = new STDirectoryInfo(Path.Combine(InstallationPath, jobModuleArgs.Value));
                // All files count, with no extension filter, matching what Commit copies.
                foreach (var file in fullPath.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    ComputeAndStoreDiskSpaceConsumptionforFile(file.FullName);
                }
            }
        }
        #endregion
    }
}
