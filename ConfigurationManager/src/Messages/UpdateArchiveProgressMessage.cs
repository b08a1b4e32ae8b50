using System.ComponentModel;

using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Messages
{
    /// <summary>
    /// UI messaage for updatimg archive loading and archiving progress.
    /// </summary>
    public class UpdateArchiveProgressMessage : MessageBase
    {
        /// <summary>
        /// Gets/sets the action being performed (for example Loading, Archiving, Unloading)
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets/sets the entries running count.
        /// </summary>
        [DefaultValue(0)]
        public int RunningEntryCount { get; set; }

        /// <summary>
        /// Gets/sets the total entries count.
        /// </summary>
        [DefaultValue(0)]
        public int TotalEntryCount { get; set; }

        /// <summary>
        /// Gets/sets the size of the running entry.
        /// </summary>
        [DefaultValue(0)]
        public long RunningSizeCount { get; set; }

        /// <summary>
        /// Gets/sets the total size of loading falcon.
        /// </summary>
        [DefaultValue(0)]
        public long TotalSizeCount { get; set; }
        
        /// <summary>
        /// Gets/sets to indicate if the archiving process is in process, completed, extracting or in error
        /// </summary>
        public ZipProgress State { get; set; }

        /// <summary>
        /// Gets/sets the file pah being added or removed.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Nothing here keeps running counts at or below totals. Progress as a share is running
        /// over total, for example 50 of 200 entries is 25%; a total of 0, the default, must be
        /// checked first.
        /// </summary>
        public string Type { get; set; }
        
    }
}
