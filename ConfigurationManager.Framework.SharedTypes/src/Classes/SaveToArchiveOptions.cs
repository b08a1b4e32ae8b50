/*
 * Carries the choices for saving an archive: whether the system is distributed, which historical
 * data to include, the backup file path for each database job and a password.
 */
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.CustomAttributes;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
	public class SaveToArchiveOptions
	{
        public bool IsDistributedSystem { get; set; }
        
		public bool IncludeHistoricalData { get; set; }
        
        /// <summary>
        /// True only when the array is non-null and holds at least one entry.
        /// </summary>
        public bool IncludeArchivedHistoricalData { get { return ArchivedHistoricalDataToInclude != null && ArchivedHistoricalDataToInclude.Any(); } }

        public string[] ArchivedHistoricalDataToInclude { get; set; }

        /// <summary>
        /// The attribute tags each backup path with the database job it belongs to.
        /// </summary>
        [DatabaseJob(JobName = "Network Database")]
		public string IonNetworkBackupFilePath { get; set; }

		[DatabaseJob(JobName = "Application Modules Database")]
		public string AppModsBackupFilePath { get; set; }

		[DatabaseJob(JobName = "Historical Database")]
		public string IonDataBackupFilePath { get; set; }

		public string Password { get; set; }
	}
}
