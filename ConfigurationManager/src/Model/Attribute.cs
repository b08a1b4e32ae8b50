/*
 * A name/value pair that is serialized with both values as XML attributes. Item lists each pair as
 * an "attribute" element, for example name="a" value="b".
 */
using System;
using System.Xml.Serialization;

namespace ConfigurationManager.Model
{
    [XmlType("attribute")]
    public class Attribute
    {
        private string _name;
        private string _value;

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute("value")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }       
    }
}
