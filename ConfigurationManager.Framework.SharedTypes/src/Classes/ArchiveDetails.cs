using System;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    /// <summary>
    /// What an archive file tells about itself and the system it was saved from.
    /// </summary>
    public class ArchiveDetails
    {
        public string ArchiveName { get; set; }

        public long ArchiveSize { get; set; }

        public DateTime ArchiveDate { get; set; }

        public bool IsPasswordProtected { get; set; }

        public string SavedFromToolVersion { get; set; }

        public SystemInformation SourceSystemInformation { get; set; }
    }
}
