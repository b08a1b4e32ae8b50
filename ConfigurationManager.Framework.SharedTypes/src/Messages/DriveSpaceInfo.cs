namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// DriveSpaceInfo class.
    /// </summary>
    public class DriveSpaceInfo
    {
        #region Public Properties

        /// <summary>
        /// TotalDiskSpace property.
        /// </summary>
        public long TotalDiskSpace { get; set; }

        /// <summary>
        /// AvailableFreeSpace Property.
        /// </summary>
        public long AvailableFreeSpace { get; set; }

        /// <summary>
        /// RequiredDiskSpace Property.
        /// </summary>
        public long RequiredDiskSpace { get; set; }

        /// <summary>
        /// ResultingFreeDiskSpace Property.
        /// </summary>
        public long ResultingFreeDiskSpace { get; set; }

        /// <summary>
        /// DriveName Property.
        /// </summary>
        public string DriveName { get; set; }

        /// <summary>
        /// Is Value Negative property.
        /// </summary>
        public bool IsValueNegative { get { return ResultingFreeDiskSpace < 0; } }

        #endregion Public Properties
    }
}
