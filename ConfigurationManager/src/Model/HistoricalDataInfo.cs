using System;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// An historical data item contains information about what bundles are available in the repository.
    /// </summary>
    public class HistoricalDataInfo
    {
        public bool IncludeInArchive { get; set; }
        public string DatabaseName { get; set; }
        /// <summary>
        /// Size is kept as text, so sorting or totals need parsing first.
        /// </summary>
        public string Size { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

    }
}
