/*
 * Records the disk use of one named job: its total in bytes, its calculation status and the files
 * that make up that total.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    public class JobDiskSpaceInfo
    {
        /// <summary>
        /// Starts as an empty list, so the getter returns null only if the setter is given null.
        /// </summary>
        private List<FileDiskSapceInfo> files = new List<FileDiskSapceInfo>();
        public JobDiskSpaceInfo()
        {

        }
        public List<FileDiskSapceInfo> FileDiskSapceInfos 
        {
            get { return files; } 
            set { files = value; }
        }
        public string JobName { get; set; }
        public Int64 DiskConsumptionInBytes { get; set; }
        public DiskSpaceCalculationStatus CalculationStatus {get; set;}
    }
}
