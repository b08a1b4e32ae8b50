/*
 * The root "items" document. Each Item becomes a direct "item" child. Attachments has no
 * XmlElement attribute, so its entries are serialized inside a wrapping element named after the
 * property.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ConfigurationManager.Model
{
    [XmlRoot("items")]
    public class Items
    {
        public Items()
        {
            // Both lists start empty, so neither a fresh instance nor a deserialized one begins
            // with a null list.
            ItemCollection = new List<Item>();
            Attachments = new List<Attachment>();
        }

        [XmlElement("item")]
        public List<Item> ItemCollection
        {
            get;
            set;
        }

        public List<Attachment> Attachments
        {
            get;
            set;
        }
    }
}
