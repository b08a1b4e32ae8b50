/*
 * Decides whether a source system, or a source and destination pair, matches an entry in the
 * SupportedVersions.xml list stored beside the executing assembly, and lists the descriptors of
 * matching entries. The list is deserialized on first use of Configuration and kept for the life
 * of the instance. Source and pair checks take the first entry whose source descriptor accepts the
 * system. For a pair, they then test only that entry's destination descriptor. Attribute
 * mismatches found along the way are appended to the collections the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Business.Utilities.VersionSupport
{
    public class SupportedVersionManager : ISupportedVersionManager
    {
        private SupportedVersionConfiguration _configuration;
        /// <summary>
        /// If loading throws, the field stays null and the next access tries to read the file
        /// again.
        /// </summary>
        protected SupportedVersionConfiguration Configuration { get { return _configuration ?? (_configuration = LoadSupportedVersionConfiguration()); } }

        public bool IsSourceSystemSupported(SystemInformation system, ICollection<string> unsupportedAttributeValues)
        {
            if(system == null)
                throw new ArgumentNullException("system");

            if(unsupportedAttributeValues == null)
                throw new ArgumentNullException("unsupportedAttributeValues");

            return GetSupportedSourceVersionForSystem(system, unsupportedAttributeValues) != null;
        }        

        public bool IsSourceDestinationCombinationSupported(SystemInformation sourceSystemInformation, SystemInformation destinationSystemInformation,
            ICollection<string> unsupportedSourceAttributeValues, ICollection<string> unsupportedDestinationAttributeValues)
        {
            if(sourceSystemInformation == null)
                throw new ArgumentNullException("sourceSystemInformation");
            if(destinationSystemInformation == null)
                throw new ArgumentNullException("destinationSystemInformation");
            if(unsupportedSourceAttributeValues == null)
                throw new ArgumentNullException("unsupportedSourceAttributeValues");
            if(unsupportedDestinationAttributeValues == null)
                throw new ArgumentNullException("unsupportedDestinationAttributeValues");

            var supportedVersion = GetSupportedSourceVersionForSystem(sourceSystemInformation, unsupportedSourceAttributeValues);

            if(supportedVersion == null)
                return false;

            // Other entries with the same source are not tried, so false here means the first
            // matching entry's destination rejected the system; its mismatches go into
            // unsupportedDestinationAttributeValues.
            return supportedVersion.DestinationSystem.SupportsSystem(destinationSystemInformation, unsupportedDestinationAttributeValues);
        }

        public IEnumerable<SystemDescriptor> GetSupportedSystemsForSourceVersion(Version sourceVersion)
        {
            // Matches on version alone, ignoring installation type, language and edition; a null
            // sourceVersion yields nothing because Version.CompareTo(null) returns 1.
            return
                Configuration.SupportedVersions.Where(supportedVersion => supportedVersion.SourceSystem.Version.CompareTo(sourceVersion) == 0).Select(
                    supportedVersion => supportedVersion.SourceSystem);
        }

        public IEnumerable<SystemDescriptor> GetSupportedCombinationsForDestinationSystem(SystemInformation destinationSystem)
        {
            // Mismatches go into this throwaway list; the query is lazy, so SupportsSystem runs
            // only when the caller enumerates the result.
            var unsupportedAttributeValues = new List<string>();

            return Configuration.SupportedVersions.Where(
                supportedVersion => supportedVersion.DestinationSystem.SupportsSystem(destinationSystem, unsupportedAttributeValues)).Select(
                    supportedVersion => supportedVersion.SourceSystem);
        }

        SupportedVersionConfiguration LoadSupportedVersionConfiguration()
        {
            var configFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SupportedVersions.xml");
            // A missing file raises ApplicationException on the first access to Configuration, not
            // at construction.
            if(!File.Exists(configFileName))
                throw new ApplicationException(string.Format("{0} is not found", configFileName));

            using (var reader = new StreamReader(configFileName))
            {
                var s = new XmlSerializer(typeof(SupportedVersionConfiguration));
                return (SupportedVersionConfiguration) s.Deserialize(reader);
            }
        }

        SupportedVersion GetSupportedSourceVersionForSystem(SystemInformation system, ICollection<string> unsupportedAttributeValues)
        {
            // SupportsSystem runs on each entry in order until one accepts. Every earlier entry
            // with the same version but other mismatches therefore appends its rejected values,
            // and the same value can appear more than once.
            return Configuration.SupportedVersions.Where(supportedVersion => supportedVersion.SourceSystem.SupportsSystem(system, unsupportedAttributeValues)).FirstOrDefault();
        }
    }
}
