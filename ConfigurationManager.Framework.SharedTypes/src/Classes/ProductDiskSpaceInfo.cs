/*
 * Groups per-job disk usage under a named product and totals it on request. The job totals and
 * file totals sum stored sizes rather than calculating them, and matching is by exact,
 * case-sensitive name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    public class ProductDiskSpaceInfo
    {
        private List<JobDiskSpaceInfo> _jobDiskSpaceInfos = new List<JobDiskSpaceInfo>();
        public string Name { get; set; }
        public Int64 TotalSize { get; set; }
        public List<JobDiskSpaceInfo> JobDiskSpaceInfos
        {
            get { return _jobDiskSpaceInfos; }
            set { _jobDiskSpaceInfos = value; }
        }
        public Int64 GetDiskConsumptionForJob(string jobName)
        {
            return GetDiskConsumptionForJobs(new string[] { jobName });
        }
        /// <summary>
        /// Filters the jobs, not the names, so a repeated name counts once, but two jobs sharing a
        /// name both count; for jobs A=100 and B=50, ["A","A","B"] gives 150, and no match gives 0.
        /// </summary>
        public Int64 GetDiskConsumptionForJobs(string[] jobNames)
        {
            // Look for the given job in the job collection
            Int64 totalSize = 0;
            foreach (var job in JobDiskSpaceInfos.Where(j => jobNames.Contains(j.JobName)))
            {
                totalSize += job.DiskConsumptionInBytes;
            }
            return totalSize;
        }
        public Int64 GetSizeForFilesInJob(string jobName, string[] fileNames)
        {
            Int64 totalSize = 0;
            // Only the first job with that name is used; a job whose JobName is null makes Equals
            // throw.
            var job = _jobDiskSpaceInfos.Where(j => (j.JobName.Equals(jobName))).FirstOrDefault();
            if ( job != null )
            {
                // With no matching job or file, the total stays 0.
                foreach (var file in job.FileDiskSapceInfos.Where(f=> fileNames.Contains(f.FileName)))
                {
                    totalSize += file.SizeInBytes;                
                }                
            }
            return totalSize;
        }
    }
}
