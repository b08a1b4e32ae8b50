/*
 * Reader job that collects this machine's VIP list into a DataTable and passes it to the base
 * class as configuration items. Execute only records the items. Commit records them and then
 * copies the VIP backup, config and system files from the configured location under the
 * installation path into the same relative place in the archive, reporting progress per file.
 * Commit and the disk-space hook both read the "Location_Config" argument. The hook measures only
 * the *vip.bak and *vip.cfg files, which are a subset of what Commit copies.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using ValreNex.Internationalization;
using ValreNex.Internationalization.ResourceManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    public class VipReader : ReaderJobBase
    {
        public VipReader(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
        }

        public VipReader(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {
        }

        public override ErrorResponse Commit(ComponentCollection<Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, string archivePath, CancellationTokenSource cts)
        {
            var syncObject = new object();
            // Single throws if no argument, or more than one, is named "Location_Config".
            var configurationLocation = Arguments.Single(p => p.Name.Equals("Location_Config"));

            // Items are added before any copying, so they are recorded even when the source folder
            // is absent.
            AddConfigurationItem(componentCollection, GetViPs(), true, cts);

            var sourcePath = Path.Combine(InstallationPath, configurationLocation.Value);
            var destinationPath = Path.Combine(archivePath, configurationLocation.Value);

            STDirectoryInfo sourceDir = new STDirectoryInfo(sourcePath);
            STDirectoryInfo targetDir = new STDirectoryInfo(destinationPath);
            // The target is created first, so in practice the Exists check below depends on the
            // source folder. If the source is missing, nothing is copied and Success is still
            // returned.
            targetDir.Create();
            
            if (sourceDir.Exists && targetDir.Exists)
            {
                // The recursive search also picks up files in subfolders, and their relative
                // layout is rebuilt under the target.
                var blockFileCollection = sourceDir.GetFiles("*vip.bak", SearchOption.AllDirectories);
                var configFileCollection = sourceDir.GetFiles("*vip.cfg", SearchOption.AllDirectories);                
                var databaseFileCollection = sourceDir.GetFiles("*vipsys.dat", SearchOption.AllDirectories);                
                var blockSysFileCollection = sourceDir.GetFiles("*vipsys.bak", SearchOption.AllDirectories);

                var files = new List<STFileInfo>();
                files.AddRange(blockFileCollection);
                files.AddRange(configFileCollection);
                files.AddRange(databaseFileCollection);                
                files.AddRange(blockSysFileCollection);

                // The token from cts is forwarded to each progress notification.
                var popts = new ParallelOptions { CancellationToken = cts.Token };

                int count = 0;
                Parallel.ForEach(files, fi =>
                {
                    var sourceFile = fi.FullName;
                    // Strips the source root plus its separator. For example, root C:\App\cfg and
                    // file C:\App\cfg\a\x.vip.cfg give a\x.vip.cfg, which is then joined under the
                    // target root.
                    var tailPath1 = sourceFile.Substring(sourceDir.FullName.Length + 1);
                    var destFile = Path.Combine(targetDir.FullName, tailPath1);
                    var destFileDir = new STDirectoryInfo(destFile).Parent;

                    // Directory creation and copying run one file at a time under the lock, so
                    // only path computation and progress notification overlap across iterations.
                    lock (syncObject)
                    {
                        if (!destFileDir.Exists)
                        {
                            STIOHelper.CreateDirectory(destFileDir.FullName);
                        }

                        STIOHelper.CopyFile(fi.FullName, destFile, true);
                    }

                    // Interlocked gives each file a distinct running number from 1 to files.Count
                    // for the progress message, though messages may arrive out of order.
                    var current = Interlocked.Increment(ref count);
                    NotificationHelper.NotifyStatus("VIP File Copy", ResXLocalization.GetString("SAVING"), fi.Name, current, files.Count(), popts.CancellationToken);
                });
            }

            return ErrorResponse.Success; 
        }

        public override ErrorResponse Execute(ComponentCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
        {
            // Without arguments no VIP items are added, and Success is returned anyway.
            if(Arguments != null)
            {
                var vips = GetViPs();
                
                // Using base class to reduce code duplication
                AddConfigurationItem(componentCollection, vips, false, cts);
            }

            return ErrorResponse.Success;
        }

        private static DataTable GetViPs() 
        {
            string machineName;

            // The dependency manager is disposed as soon as the machine name has been read.
            using (var dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                IInstallerAccess installerAccessService = dependencyManager.GetService<IInstallerAccess>();
                machineName = installerAccessService.GetMachineName();
            }

            var viPTable = new DataTable("VIP");

            viPTable.Columns.Add(Constants.NAME_COL);
            viPTable.Columns.Add(Constants.MACHINE_NAME_COL);
            viPTable.Columns.Add(Constants.DISPLAY_NAME_COL);
            viPTable.Columns.Add(Constants.SYSTEM_NAME_COL);
            

            var vips = EnterpriseUtilities.GetVIPInfo(true);
            foreach (string vip in vips)
            {
                // Each row keeps the raw VIP name and the machine name. The display and system
                // columns replace each occurrence of the machine name with the MACHINE_NAME_COL
                // constant; for example, with machine SRV1, the entry SRV1_A becomes that constant
                // followed by _A.
                viPTable.Rows.Add(new object[] { vip, machineName, vip.ToString().Replace(machineName, Constants.MACHINE_NAME_COL), vip.ToString().Replace(machineName, Constants.MACHINE_NAME_COL) });
            }

            return viPTable;
        }
        protected override void PerformAdditionalDiskSpaceComputation(ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> rootElement)
        {
            // Like Commit, this requires exactly one "Location_Config" argument.
            var configurationLocation = Arguments.Single(p => p.Name.Equals("Location_Config"));
            var sourcePath = Path.Combine(InstallationPath, configurationLocation.Value);

           

            STDirectoryInfo sourceDir = new STDirectoryInfo(sourcePath);
            // When the source folder is missing, no disk space is recorded for VIP files.
            if (sourceDir.Exists)
            {
                var blockFileCollection = sourceDir.GetFiles("*vip.bak", SearchOption.AllDirectories);
                var configFileCollection = sourceDir.GetFiles("*vip.cfg", SearchOption.AllDirectories);

                

                var files = new List<STFileInfo>();
                files.AddRange(blockFileCollection);
                files.AddRange(configFileCollection);

                foreach (var fi in files)
                {
                    ComputeAndStoreDiskSpaceConsumptionforFile(fi.FullName);
                }
            }
        }
    }
}
