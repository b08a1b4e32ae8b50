/*
 * Gathers per-drive projections of disk usage and derives one overall status from them against two
 * thresholds. Each AddDriveSpaceInfo call merges by drive name and then recomputes the status, so
 * DiskSpaceCheckStatus stays current only while entries go in through that method rather than
 * straight into DriveSpaceInfos.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// SpaceMessage class.
    /// </summary>
    public class DiskSpaceMessage
    {
        #region Public Properties

        /// <summary>
        /// BlockingThreshold Property.
        /// </summary>
        public long BlockingThreshold { get; set; }

        /// <summary>
        /// WarningThreshold Property.
        /// </summary>
        public long WarningThreshold { get; set; }

        /// <summary>
        /// DiskSpaceCheckStatus property.
        /// </summary>
        public DiskSpaceStatus DiskSpaceCheckStatus { get; set; }

        /// <summary>
        /// Drive space info property.
        /// </summary>
        public ObservableCollection<DriveSpaceInfo> DriveSpaceInfos { get { return _driveSpaceInfos; } }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Method for updating drive space status.
        /// </summary>
        public void UpdateDriveSpaceStatus()
        {
            DiskSpaceCheckStatus = DiskSpaceStatus.Ok;
            // Comparisons are strict, so a drive exactly at a threshold does not trigger it.
            // Blocking wins over Warning: with blocking 100 and warning 500, drives at 300 then 50
            // give Warning then BlockingThresholdReached, and the order 50 then 300 stays blocked
            // because Warning needs the status still Ok.
            foreach (var driveSpaceInfo in _driveSpaceInfos)
            {
                if (driveSpaceInfo.ResultingFreeDiskSpace < BlockingThreshold)
                {
                    DiskSpaceCheckStatus = DiskSpaceStatus.BlockingThresholdReached;
                }
                else if (driveSpaceInfo.ResultingFreeDiskSpace < WarningThreshold && DiskSpaceCheckStatus == DiskSpaceStatus.Ok)
                {
                    DiskSpaceCheckStatus = DiskSpaceStatus.Warning;
                }
            }
        }

        /// <summary>
        /// Method for adding drive space info.
        /// </summary>
        public void AddDriveSpaceInfo(DriveSpaceInfo val)
        {
            // Names match ignoring case, so "C:" and "c:" merge into one entry.
            var driveSpaceInfo = _driveSpaceInfos.FirstOrDefault(s => s.DriveName.Equals(val.DriveName, StringComparison.InvariantCultureIgnoreCase));
            if(driveSpaceInfo == null)
            {
                _driveSpaceInfos.Add(val);
            }
            else
            {
                // On a match only val.RequiredDiskSpace counts, e.g. a stored 200 required and 800
                // free plus 300 gives 500 and 500; the incoming object's other values are dropped.
                driveSpaceInfo.RequiredDiskSpace += val.RequiredDiskSpace;
                driveSpaceInfo.ResultingFreeDiskSpace -= val.RequiredDiskSpace;
            }
            UpdateDriveSpaceStatus();
        }

        #endregion Public Methods

        #region Private properties

        /// <summary>
        /// Drive space info collection.
        /// </summary>
        private ObservableCollection<DriveSpaceInfo> _driveSpaceInfos = new ObservableCollection<DriveSpaceInfo>();

        #endregion Private properties
    }
}
