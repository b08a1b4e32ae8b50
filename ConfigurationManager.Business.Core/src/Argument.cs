/*
 * Maps an arg element of a jobs file to a name and value pair for a job.
 */
using System.Xml.Serialization;

namespace ConfigurationManager.Business.Core
{
    [XmlType("arg")]
    public class Argument
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
