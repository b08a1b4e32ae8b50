/*
 * A named item holding a list of Attribute pairs. It is serialized as an "item" element with a
 * name XML attribute and one "attribute" child per pair, with no wrapping list element around the
 * children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Represents an item object
    /// </summary>
    [XmlType("item")]
    public class Item
    {
        private string _name;
        private List<Attribute> _attributes = null;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public Item()
        {
            // A new item starts with an empty, non-null list. The setter can still replace it with
            // null.
            _attributes = new List<Attribute>();
        }

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("attribute")]
        public List<Attribute> Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }       
    }
}
