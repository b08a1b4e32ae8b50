/*
 * Carries one archive's name, date, size and password flag, and the product name, version and
 * service-pack version it came from. ContentModel.UpdateArchiveDetails reads every field except
 * UpdateArchiveSize.
 */
using System;

namespace ConfigurationManager.Messages
{
    public class ArchiveDetailsMessage
    {
        public string ArchiveName { get; set; }

        public DateTime ArchiveDate {get; set;}

        public long ArchiveSize { get; set; }
        

        public bool IsPasswordProtected { get; set; }

        public bool UpdateArchiveSize { get; set; }

        public string ArchiveFromProductName { get; set; }

        public string ArchiveFromProductVersion { get; set; }

        public string ArchiveFromProductSpVersion { get; set; }
    }
}
