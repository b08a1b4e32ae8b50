/*
 * XmlSerializer mappings for a jobs file: a products root holding product entries, each with typed
 * jobs groups of job entries and their arg children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationManager.Business.Core
{
    [XmlType("job")]
    public class Job
    {
        [XmlAttribute("name")]
        public string name;

        /// <summary>
        /// Type name passed to Type.GetType when the job is created, so it must resolve from this
        /// assembly, usually as an assembly-qualified name.
        /// </summary>
        [XmlAttribute("namespace")]
        public string name_space;

        [XmlAttribute("outputfilename")]
        public string outputfilename;

        [XmlAttribute(AttributeName = "isupdatable", DataType = "boolean")]
        public bool isUpdatable;

        [XmlElement("arg")]
        public List<Argument> arguments;
    }

    [XmlType("jobs")]
    public class Jobs
    {
        /// <summary>
        /// Compared exactly against the requested jobsType, such as "Migration"; the first matching
        /// group wins.
        /// </summary>
        [XmlAttribute("type")]
        public string type;

        [XmlElement("job")]
        public List<Job> jobs;
    }

    [XmlRoot("product")]
    public class Product
    {
        [XmlElement("jobs")]
        public List<Jobs> jobs;

        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("namespace")]
        public string NameSpace;

        [XmlAttribute("sourceversion")]
        public string SourceVersion;

        [XmlAttribute("targetversion")]
        public string TargetVersion;
    }

    [XmlRoot("products")]
    public class Products
    {
        [XmlElement("product")]
        public List<Product> products;
    }
}
