/*
 * Runs archive work for the current operation through the shared ZipHelper instance. Before each
 * archive call, ZipHelper's ArchiveProgress callback is pointed at this job, so progress objects
 * are tagged with this job's name and relayed on the Messenger. The working path, operation and
 * cancellation source come by position from parameters 1 to 3.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.UpgradeHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    /// <summary>
    /// FreezeConfiguration archives the working folder, and Migrate extracts the loaded archive
    /// (ZipHelper's ArchiveFilePath) into the migration folder. Other operations do nothing.
    /// </summary>
    class ZipManager : GenericJobbase
    {
        public ZipManager(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public ZipManager(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override void Execute(params object[] parameters)
        {
            var componentCollection = parameters[0] as ComponentCollection<Component>;
            var currentWorkingPath = parameters[1].ToString();
            var operationType = (ConfigurationManagerOperation)parameters[2];
            var cts = parameters[3] as CancellationTokenSource;
            if (operationType == ConfigurationManagerOperation.FreezeConfiguration)
            {
                ExtractToZip(currentWorkingPath, cts);
            }
            else if (operationType == ConfigurationManagerOperation.Migrate)
            {
                ExtractFromZip(ZipHelper.Instance.ArchiveFilePath, cts);
            }
        }

        void ExtractToZip(string archivepath, CancellationTokenSource cts)
        {
            // An archive is made only when the folder exists and holds at least one file at any
            // depth, so a missing or empty folder produces no archive and no error. The archive is
            // named after the folder, so a folder "Work" gives "Work.zip".
            if (STIOHelper.DirectoryExists(archivepath)
                && new STDirectoryInfo(archivepath).GetFiles("*", System.IO.SearchOption.AllDirectories).Count() > 0)
            {
                    var dstdirectory = new STDirectoryInfo(archivepath);
                    ZipHelper.Instance.ArchiveProgress = UpdateArchiveProgressFromBusiness;
                    ZipHelper.Instance.CreateArchive(dstdirectory.FullName, string.Format("{0}{1}", dstdirectory.Name, ".zip"), cts);
            }
        }

        void ExtractFromZip(string archivepath, CancellationTokenSource cts)
        {
            ZipHelper.Instance.ArchiveProgress = UpdateArchiveProgressFromBusiness;
            // cts comes from an as-cast, so a null or differently typed parameters[3] makes
            // cts.Token throw NullReferenceException here.
            ZipHelper.Instance.ExtractArchive(archivepath, MigrationFilesHelper.MigrationFolderPath, cts.Token);
        }

        /// <summary>
        /// The Type property is set through dynamic, so the progress object's runtime type must
        /// have a writable Type accepting a string, or a RuntimeBinderException is thrown. A null
        /// object skips tagging but is still sent as the UpdateArchiveProgress message.
        /// </summary>
        public void UpdateArchiveProgressFromBusiness(object obj)
        {
            if (obj != null)
            {
                ((dynamic)obj).Type = Name;
            }
            Messenger.Default.Notify(SharedMessageTypes.UpdateArchiveProgress, obj);
        }
    }
}
