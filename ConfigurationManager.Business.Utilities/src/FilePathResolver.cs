/*
 * Maps each JobFileType to a fixed XML file name and turns that name into a full path, either
 * beside this assembly or inside an archive directory. The static constructor fills the map once,
 * and every lookup afterwards only reads it, so all callers share one table.
 */
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ConfigurationManager.Business.Utilities
{
    public static class FilePathResolver
    {
        private static System.Lazy<Dictionary<JobFileType, string>> jobFileDictionary;

        /// <summary>
        /// Reading Value while adding forces the Lazy to create its dictionary here, during type
        /// initialization, so the table is complete before any public method runs.
        /// </summary>
        static FilePathResolver()
        {
            jobFileDictionary = new System.Lazy<Dictionary<JobFileType, string>>();
            jobFileDictionary.Value.Add(JobFileType.ReadFromSystem, "ConfigurationManager.Business.ReadFromSystem.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.SaveToArchive, "ConfigurationManager.Business.SaveToArchive.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.LoadFromArchive, "ConfigurationManager.Business.LoadFromArchive.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.WriteToSystem, "ConfigurationManager.Business.WriteToSystem.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.Common, "ConfigurationManager.Product.Common.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.Configuration, "ConfigurationManager.Product.ConfigurableItems.Template.xml");
            jobFileDictionary.Value.Add(JobFileType.Upgradeadvisor, "ConfigurationManager.Business.UpgradeAdvisor.Jobs.xml");
            jobFileDictionary.Value.Add(JobFileType.Systemstatus, "ConfigurationManager.Business.SystemStatus.Jobs.xml");
        }

        /// <summary>
        /// Uses the indexer rather than TryGetValue, so a JobFileType with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public static string GetFileName(JobFileType jobFileType)
        {
            return jobFileDictionary.Value[jobFileType];            
        }

        public static string GetFilePath(JobFileType jobFileType)
        {
            string jobFileName = GetFileName(jobFileType);    
            return Path.Combine(GetAssemblyPath(), jobFileName);
        }

        /// <summary>
        /// GetExecutingAssembly returns the assembly containing this class, so job files are
        /// expected beside this library rather than beside the host executable.
        /// </summary>
        public static string GetAssemblyPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Returns null when the archive directory does not exist. When it does exist, the path is
        /// built without checking that the file itself is present.
        /// </summary>
        public static string ResolvePathFromArchive(string archivePath, JobFileType jobFileType)
        {
            if (STIOHelper.DirectoryExists(archivePath))
            {
                STFileInfo fileInfo = new STFileInfo(archivePath);
                return Path.Combine(fileInfo.FullName, GetFileName(jobFileType));
            }
            return null;
        }
    }
}
