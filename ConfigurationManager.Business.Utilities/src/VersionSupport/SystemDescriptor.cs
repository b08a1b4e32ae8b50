/*
 * Describes one side of a supported pairing: an exact version plus the installation types,
 * languages and editions accepted with it. XmlSerializer reads and writes only the string
 * attributes, which parse into and join from the typed properties it ignores. SupportsSystem
 * checks the version first, then reports each other attribute missing from the lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Business.Utilities.VersionSupport
{
    [Serializable]
    public class SystemDescriptor
    {
        /// <summary>
        /// Lists start empty so that an attribute absent from the XML, whose setter is then never
        /// called, leaves an empty list rather than null.
        /// </summary>
        public SystemDescriptor()
        {
            Editions = new List<string>();
            Languages = new List<string>();
            InstallationTypes = new List<string>();
        }

        [XmlIgnore]
        public string ProductFormalName
        {
            get { return Version <= new Version("6.0.1") ? "ION Enterprise" : "Power Monitoring Expert"; }
        }

        [XmlIgnore]
        public Version Version { get; set; }

        [XmlIgnore]
        public List<string> Editions { get; set; }

        [XmlIgnore]
        public List<string> Languages { get; set; }

        [XmlIgnore]
        public List<string> LanguageDisplayNames
        {
            get
            {
                // Builds a CultureInfo for each entry on every read, so a language code the
                // runtime does not recognise throws CultureNotFoundException.
                return
                    Languages.Select(language => new CultureInfo(language).DisplayName).ToList();
            }
        }

        [XmlIgnore]
        public List<string> InstallationTypes { get; set; }

        [XmlAttribute("Version")]
        public string VersionString
        {
            get { return Version.ToString(); }
            set { Version = Version.Parse(value); }
        }

        [XmlAttribute("InstallationTypes")]
        public string InstallationTypeString
        {
            get { return string.Join(",", InstallationTypes); }
            // Split does not trim, so the text a, b stores b with a leading space that fails the
            // later Contains check; an empty attribute gives a one-element list holding an empty
            // string.
            set { InstallationTypes = value.Split(',').ToList(); }
        }

        [XmlAttribute("Languages")]
        public string LanguagesString
        {
            get { return string.Join(",", Languages); }
            set { Languages = value.Split(',').ToList(); }
        }

        [XmlAttribute("Editions")]
        public string EditionsString
        {
            get { return string.Join(",", Editions); }
            set { Editions = value.Split(',').ToList(); }
        }

        public bool SupportsSystem(SystemInformation system, ICollection<string> unsupportedAttributeValues)
        {
            if(system == null)
                throw new ArgumentNullException("system");

            if(unsupportedAttributeValues == null)
                throw new ArgumentNullException("unsupportedAttributeValues");

            var systemSupported = true;

            // A version mismatch returns at once and records nothing, while the later checks all
            // run so every rejected attribute is reported.
            if (!IsVersionSupported(system.ProductVersion))
                return false;

            if (!IsInstallTypeSupported(system.InstallationType))
            {
                systemSupported = false;
                // The collection is only appended to here, so values from earlier calls stay in
                // it.
                unsupportedAttributeValues.Add(system.InstallationType);
            }

            if (!IsLanguageSupported(system.ProductLanguage))
            {
                systemSupported = false;
                // The check uses the language code, but the recorded value is its display name.
                unsupportedAttributeValues.Add(system.ProductLanguageDisplayName);
            }

            if (!IsEditionSupported(system.ProductSegmentEdition))
            {
                systemSupported = false;
                unsupportedAttributeValues.Add(system.ProductSegmentEdition);
            }

            return systemSupported;
        }
        
        bool IsVersionSupported(Version version)
        {
            // Exact equality, so component count matters: 6.0 does not match 6.0.0, because an
            // unset build compares below 0. Installation type, language and edition checks use
            // List.Contains, which is ordinal and case-sensitive.
            return Version.CompareTo(version) == 0;
        }

        bool IsInstallTypeSupported(string installType)
        {
            return InstallationTypes.Contains(installType);
        }

        bool IsLanguageSupported(string language)
        {
            return Languages.Contains(language);
        }

        bool IsEditionSupported(string edition)
        {
            return Editions.Contains(edition);
        }

        public override string ToString()
        {
            var properties = new List<string>();
            // A first element that is empty, as from an empty XML attribute, counts as no values
            // for that property.
            if (InstallationTypes.Count > 0 && !String.IsNullOrEmpty(InstallationTypes[0]))
            {
                properties.Add(string.Join("/", InstallationTypes));
            }
            if (Languages.Count > 0 && !String.IsNullOrEmpty(Languages[0]))
            {
                properties.Add(string.Join("/", LanguageDisplayNames));
            }
            if (Editions.Count > 0 && !String.IsNullOrEmpty(Editions[0]))
            {
                properties.Add(string.Join("/", Editions));
            }
            // Example: version 7.0 with types A and B and edition E gives the name, then 7.0 (A/B,
            // E); with no values the parentheses stay empty.
            return string.Format("{0} {1} ({2})", ProductFormalName, Version,
                string.Join(", ", properties));
        }

    }
}
