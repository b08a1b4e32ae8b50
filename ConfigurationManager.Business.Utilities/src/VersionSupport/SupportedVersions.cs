/*
 * Gives XmlSerializer the shape of the file: a list of pairings, each made of a From descriptor
 * and a To descriptor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationManager.Business.Utilities.VersionSupport
{
    [Serializable]
    public class SupportedVersion
    {
        /// <summary>
        /// The XML uses the element names From and To, not the property names.
        /// </summary>
        [XmlElement("From")]
        public SystemDescriptor SourceSystem { get; set; }

        [XmlElement("To")]
        public SystemDescriptor DestinationSystem { get; set; }
    }

    [Serializable]
    public class SupportedVersionConfiguration
    {
        public List<SupportedVersion> SupportedVersions { get; set; }
    }
}
