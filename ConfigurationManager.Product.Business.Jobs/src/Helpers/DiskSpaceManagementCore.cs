/*
 * Estimates how much free disk space product operations need and reports, for each drive, the
 * space required against what is available. A lazily created singleton holds shared state: the
 * product's disk space info, whose TotalSize feeds the archive estimates, and the extracted
 * archive size read from or written to an archive's DSMInformation component. Calculate picks the
 * drive from the operation, skips network and removable drives, and routes to a per-operation
 * calculation. That calculation turns byte totals into DriveSpaceInfo entries through
 * GetDiskUtilization and wraps them in a DiskSpaceMessage that carries the warning and blocking
 * thresholds read once from settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;

using ConfigurationManager.Framework.SharedTypes;
using System.Data.SqlClient;
using ConfigurationManager.Business.Utilities;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System.Text;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    public class DiskSpaceManagementCore
    {
        /// <summary>
        /// Both thresholds are loaded by the static constructor and copied into every
        /// DiskSpaceMessage this class builds.
        /// </summary>
        public static Int64 BlockingThresholdInBytes;
        public static Int64 WarningThresholdInBytes;
        /// <summary>
        /// Marked volatile so that the double-checked lock in Instance sees a fully constructed
        /// object from other threads.
        /// </summary>
        private static volatile DiskSpaceManagementCore instance;
        private static object syncRoot = new Object();

        /// <summary>
        /// Runs once before the type is first used. A missing, non-numeric or negative setting
        /// throws here, and the runtime then raises TypeInitializationException on this and every
        /// later access to the class.
        /// </summary>
        static DiskSpaceManagementCore()
        {
            string settingValue = ConfigurationManagerSettings.GetValue("DiskSpaceThresholdsInBytes", "Warning");
            if (!Int64.TryParse(settingValue, out WarningThresholdInBytes))
                throw new ApplicationException(string.Format("Failed to parse Disk Space Threshold Warning value {0} to long", settingValue));

            settingValue = ConfigurationManagerSettings.GetValue("DiskSpaceThresholdsInBytes", "Blocking");
            if (!Int64.TryParse(settingValue, out BlockingThresholdInBytes))
                throw new ApplicationException(string.Format("Failed to parse Disk Space Threshold Blocking value {0} to long", settingValue));

            if (WarningThresholdInBytes < 0 || BlockingThresholdInBytes < 0)
                throw new Exception("Error retrieving Disk Space Threshold Values. Unsupported format supported");
        }

        private DiskSpaceManagementCore() { }

        public static DiskSpaceManagementCore Instance
        {
            get 
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DiskSpaceManagementCore();
                    }
                }

                return instance;
            }
        }

        #region properties

        public Int64 TotalAttachmentSizeToBeUpdatedOnAddAttachment { get; set; }
        public Int64 ExtractedArchiveSize { get; set; }
        /// <summary>
        /// Shared by every caller of the singleton; its TotalSize is added into the attachment and
        /// save-to-archive estimates, so it must be set before those calculations run.
        /// </summary>
        ProductDiskSpaceInfo _productDiskSpaceInfo = new ProductDiskSpaceInfo();
        public ProductDiskSpaceInfo ProductDiskSpaceInfo
        {
            get { return _productDiskSpaceInfo; }
            set { _productDiskSpaceInfo = value; }
        }

        #endregion
        #region private/public methods

        public Int64 GetTotalSize(ComponentCollection<Component> components)
        {
            // For example, a product TotalSize of 500 MB plus two attachment files of 10 MB each
            // gives 520 MB.
            return _productDiskSpaceInfo.TotalSize + GetAttachmentSize(components);
        }

        public Int64 GetAttachmentSize(ComponentCollection<Component> components)
        {
            // SingleOrDefault throws if more than one AttachmentInformation component is present.
            var fileComponent = components.Components.Where(x => x.Type == SharedComponentIdentifiers.AttachmentInformation).SingleOrDefault();
            Int64 attachmentSize = 0;
            foreach (ComponentItem componentItem in fileComponent.ComponentItems)
            {
                // Each item name is treated as a file path and measured on disk; FileInfo.Length
                // throws if that file does not exist.
                FileInfo fi = new FileInfo(componentItem.Name);
                attachmentSize += fi.Length;
            }

            return attachmentSize;
        }

        /// <summary>
        /// Returns a message for every input. When the drive is network or removable, the operation
        /// has no case, or a DSMException is caught, the finally block supplies a Good status with
        /// the configured thresholds. Other exceptions still propagate after finally runs.
        /// </summary>
        public DiskSpaceMessage Calculate(string archiveFilePath, IntendedOperation operationtoPerform, Int64 attachmentSize, Int64 databaseSize, string writeToSystemDiskPath = "", string sourceVersion="", string targetVersion = "")
        {
            DiskSpaceMessage diskSpaceInfo = null;
            try
            {
                // WriteToSystem checks the drive of the target system path, while save and
                // attachment operations check the drive of the archive file.
                DriveInfo destinationDrive = new DriveInfo(Path.GetPathRoot(operationtoPerform == IntendedOperation.WriteToSystem ? writeToSystemDiskPath : archiveFilePath));
                if (!(destinationDrive.DriveType.Equals(DriveType.Network) || destinationDrive.DriveType.Equals(DriveType.Removable)))
                {
                    switch (operationtoPerform)
                    {
                        case IntendedOperation.SaveArchive:
                            diskSpaceInfo = CalculateForSaveToArchive(archiveFilePath, attachmentSize, databaseSize);
                            break;
                        case IntendedOperation.AddAttachment:
                            diskSpaceInfo = CalculateForAttachmentInjectedToArchive(archiveFilePath, attachmentSize);
                            break;
                        case IntendedOperation.WriteToSystem:
                            diskSpaceInfo = CalculateForWriteToSystem(archiveFilePath, databaseSize, writeToSystemDiskPath, sourceVersion, targetVersion);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (DSMException ex)
            {
                // Only this exception type is logged; other DSMException types are absorbed
                // without a log entry and the default Good message is returned.
                if (ex.Type == DSMExceptionType.DriveIsNetWorkOrFlashDrive)
                {
                    Logger.Instance.Write(new Log()
                    {
                        Message = string.Format(Localization.ResXLocalization.GetString("DSM_LOG_DSMSKIP_PATHOUTSIDE"), ex.Message),
                        ComponentType = "DSM",
                        SenderName = ex.Source,
                        DateTime = DateTime.Now,
                        LogType = LogType.Information
                    });
                }
            }
            finally
            {
                if (diskSpaceInfo == null)
                    diskSpaceInfo = new DiskSpaceMessage { DiskSpaceCheckStatus = DiskSpaceStatus.Good, WarningThreshold = WarningThresholdInBytes, BlockingThreshold = BlockingThresholdInBytes };
            }
            
            return diskSpaceInfo;
        }

        private DiskSpaceMessage CalculateForAttachmentInjectedToArchive(string archiveFilePath, Int64 attachmentSize)
        {
            Int64 sizeRequiredOnInstallationdrive = attachmentSize;
            // Only the new attachment plus the product's current total is required; for example, a
            // TotalSize of 500 MB and a 20 MB attachment require 520 MB on the archive drive.
            Int64 totalDiskSpaceRequired = _productDiskSpaceInfo.TotalSize + sizeRequiredOnInstallationdrive;
           
            string drive = Path.GetPathRoot(archiveFilePath);
            DriveSpaceInfo archiveFileDriveSpaceInfo = GetDiskUtilization(drive, totalDiskSpaceRequired);

            List<DriveSpaceInfo> drivesList = new List<DriveSpaceInfo>();
            drivesList.Add(archiveFileDriveSpaceInfo);

            return GetDiskUtilizationMessage(drivesList);
        }

        private DiskSpaceMessage CalculateForAttachmentDeletedFromArchive(string archiveFilePath, ComponentCollection<Component> components)
        {
            return null;
        }

        private DiskSpaceMessage CalculateForSaveToArchive(string archiveFilePath, Int64 attachmentSize, Int64 databaseSize, string password = null)
        {
            // The combined product, attachment and database size is doubled; for example, (500 +
            // 20 + 300) MB becomes 1640 MB required on the archive drive.
            Int64 sizeRequiredOnInstallationdrive = (_productDiskSpaceInfo.TotalSize + attachmentSize + databaseSize) * 2;
            
            string drive = Path.GetPathRoot(archiveFilePath);
            DriveSpaceInfo archiveFileDriveSpaceInfo = GetDiskUtilization(drive, sizeRequiredOnInstallationdrive);

            List<DriveSpaceInfo> drivesList = new List<DriveSpaceInfo>();
            drivesList.Add(archiveFileDriveSpaceInfo);

            return GetDiskUtilizationMessage(drivesList);
        }

        private DiskSpaceMessage GetDiskUtilizationMessage(List<DriveSpaceInfo> driveSpaceInfos)
        {
            // The message starts as Good with both thresholds set, and the drives are added in
            // list order through AddDriveSpaceInfo.
            DiskSpaceMessage diskSpaceInfo = new DiskSpaceMessage { DiskSpaceCheckStatus = DiskSpaceStatus.Good, WarningThreshold = WarningThresholdInBytes, BlockingThreshold = BlockingThresholdInBytes };
            foreach (DriveSpaceInfo driveSpaceInfo in driveSpaceInfos)
            {
                diskSpaceInfo.AddDriveSpaceInfo(driveSpaceInfo);
            }

            return diskSpaceInfo;
        }

        /// <summary>
        /// Reads live drive figures at call time; ResultingFreeDiskSpace goes negative when the
        /// requirement exceeds free space, for example 5 GB free minus 8 GB required gives -3 GB.
        /// </summary>
        private DriveSpaceInfo GetDiskUtilization(string drive, Int64 sizeRequired)
        {
            DriveInfo destinationDrive = new DriveInfo(drive);
            return new DriveSpaceInfo
            {
                DriveName = destinationDrive.Name,
                TotalDiskSpace = destinationDrive.TotalSize,
                AvailableFreeSpace = destinationDrive.AvailableFreeSpace,
                RequiredDiskSpace = sizeRequired,
                ResultingFreeDiskSpace = destinationDrive.AvailableFreeSpace - sizeRequired
            };
        }

        /// <summary>
        /// Relies on ExtractedArchiveSize having been set earlier, for example by
        /// ReadArchiveExtractSize; if it was never set it is 0, and the install drive then needs
        /// only databaseSize.
        /// </summary>
        private DiskSpaceMessage CalculateForWriteToSystem(string archiveFilePath, Int64 databaseSize, string writeToSystemPath, string sourceVersion, string targetVersion)
        {

            //Requirements from the "C" Drive/install drive  
            Int64 totalSizeRequiredOnInstallationdrive = ExtractedArchiveSize * 2 + databaseSize;

            // Determining the calculation of the tempDB based on the source version
            Int64 totalSizeRequiredOntempDBdrive = databaseSize * 2;    //Requirements from the "tempDB" Drive. (DB Size is the size of the largest BAK ) 
            Int64 totalSizeRequiredOndatabasedrive = databaseSize;      //Requirements from the "ION_Data" Drive (DB Size is the size of the largest BAK)

            // The source version must match exactly, and the three known versions override the
            // defaults above. With a 10 GB database, 6.0.1 needs 20 GB on both the tempdb and
            // ION_Data drives, 7.2.2 needs 10 GB on each, and 8.2 needs nothing on tempdb and 10
            // GB on ION_Data.
            if (sourceVersion == "6.0.1")
            {
                totalSizeRequiredOntempDBdrive = databaseSize * 2;
                totalSizeRequiredOndatabasedrive = databaseSize * 2;
            }
            else if (sourceVersion == "7.2.2")
            {
                totalSizeRequiredOntempDBdrive = databaseSize;
                totalSizeRequiredOndatabasedrive = databaseSize;
            }
            else if (sourceVersion == "8.2")
            {
                totalSizeRequiredOntempDBdrive = 0;
                totalSizeRequiredOndatabasedrive = databaseSize;
            }
            else
            {
                // Any other version only raises a notification; the calculation carries on with
                // the defaults of twice the database size on tempdb and once on ION_Data.
                NotificationHelper.NotifyError("Unsupported version. Cannot calculate disk space requirements.",
                                        "Disk Space Management",
                                        "Disk Space Management",
                                        string.Empty,
                                        "Write To System");
            }

            // Install drive requirement example: an extracted archive of 4 GB and a 10 GB database
            // give 4 × 2 + 10 = 18 GB.
            string drive = Path.GetPathRoot(EnterpriseUtilities.GetInstallRoot());
            // Each database drive is found from where that database's primary file lives, so
            // tempdb and ION_Data can resolve to drives other than the install root.
            string tempDBDrive = GetDatabaseDrive("tempdb");
            string databaseDrive = GetDatabaseDrive("ION_Data");   

            // to determine the required disk space for "C" Drive
            DriveSpaceInfo archiveFileDriveSpaceInfo = GetDiskUtilization(drive, totalSizeRequiredOnInstallationdrive);

            // to determine the required disk space for "TempDB" Drive
            DriveSpaceInfo tempDBDriveSpaceInfo = GetDiskUtilization(tempDBDrive, totalSizeRequiredOntempDBdrive);

            // to determine the required disk space for "ION_Data" Drive
            DriveSpaceInfo databaseDriveSpaceInfo = GetDiskUtilization(databaseDrive, totalSizeRequiredOndatabasedrive); 

            // Order in the message is install drive, ION_Data drive, then tempdb drive.
            List<DriveSpaceInfo> drivesList = new List<DriveSpaceInfo>();
            drivesList.Add(archiveFileDriveSpaceInfo);
            drivesList.Add(databaseDriveSpaceInfo);
            drivesList.Add(tempDBDriveSpaceInfo);

            return GetDiskUtilizationMessage(drivesList);
        }

        private string GetDatabaseDrive(string dbName)
        {
            // The connection string is looked up by the database name itself and then pointed at
            // that database as its initial catalog before the primary data file's path is
            // requested.
            SqlConnectionStringBuilder sqlBuilder = new SqlConnectionStringBuilder(EnterpriseUtilities.GetConnectionString(dbName));
            sqlBuilder.Remove("Provider");
            sqlBuilder.InitialCatalog = dbName;
            SqlManager databseAccess = new SqlManager(sqlBuilder.ToString());
            // Only the root of the file path is kept; for example, a primary file under E:\Data
            // yields E:\.
            return Path.GetPathRoot(databseAccess.GetPrimaryFilePath(dbName));
        }
        #endregion

        /// <summary>
        /// Walks from the component of type DSMInformation to the item named DSMInformation and
        /// then to the attribute SizeOnDisk, matching each case-insensitively. If any level is
        /// absent, the property keeps its previous value and that value is returned. A present but
        /// non-numeric value is stored as 0, because TryParse sets its output to zero on failure.
        /// </summary>
        public Int64 ReadArchiveExtractSize(ComponentCollection<Component> componentCollection)
        {
            Component component = componentCollection.Components.SingleOrDefault(x => x.Type.Equals(SharedComponentIdentifiers.DSMInformation, StringComparison.InvariantCultureIgnoreCase));
            if (component != null)
            {
                ComponentItem componentItem = component.ComponentItems.SingleOrDefault(x => x.Name.Equals(SharedComponentIdentifiers.DSMInformation, StringComparison.InvariantCultureIgnoreCase));
                if (componentItem != null)
                {
                    ItemAttribute attrribute = componentItem.Attributes.SingleOrDefault(x => x.Name.Equals("SizeOnDisk", StringComparison.InvariantCultureIgnoreCase));
                    if (attrribute != null)
                    {
                        Int64 archiveSizeOnDisk = 0;
                        Int64.TryParse(attrribute.Value, out archiveSizeOnDisk);
                        ExtractedArchiveSize = archiveSizeOnDisk;
                    }
                }
            }

            return ExtractedArchiveSize;
        }

        /// <summary>
        /// Updates the archive extract size in archive zip.
        /// </summary>
        /// <param name="componentCollection"></param>
        /// <param name="updatedSize"></param>
        public void UpdateArchiveExtractSize(ComponentCollection<Component> componentCollection, Int64 updatedSize)
        {
            // Follows the same lookup path as ReadArchiveExtractSize and does nothing when any
            // level is missing; it changes only the attribute, not the ExtractedArchiveSize
            // property.
            Component component = componentCollection.Components.SingleOrDefault(x => x.Type.Equals(SharedComponentIdentifiers.DSMInformation, StringComparison.InvariantCultureIgnoreCase));
            if (component != null)
            {
                ComponentItem componentItem = component.ComponentItems.SingleOrDefault(x => x.Name.Equals(SharedComponentIdentifiers.DSMInformation, StringComparison.InvariantCultureIgnoreCase));
                if (componentItem != null)
                {
                    ItemAttribute attrribute = componentItem.Attributes.SingleOrDefault(x => x.Name.Equals("SizeOnDisk", StringComparison.InvariantCultureIgnoreCase));
                    if (attrribute != null)
                    {
                        // Written as a decimal string, the form that ReadArchiveExtractSize parses
                        // back.
                        attrribute.Value = updatedSize.ToString();
                    }
                }
            }
        }
    }
}
