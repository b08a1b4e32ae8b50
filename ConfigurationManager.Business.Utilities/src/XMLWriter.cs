using System.Collections.Generic;
using System.Xml.Linq;

namespace ConfigurationManager.Business.Utilities
{
    public class XMLWriter
    {
        /// <summary>
        /// Add one element to another element's child elements
        /// </summary>
        public static XElement AddElement(XElement parentElement, XElement childElement)
        {
            // A child that already has a parent is added as a copy. The parent is returned so
            // calls can be chained.
            parentElement.Add(childElement);
            return parentElement;
        }

        /// <summary>
        /// Create XML element with a collection of an element's attributes in a dictionary
        /// </summary>
        public static XElement CreateElement(string elementName, IDictionary<string, string> attributeDictionary)
        {
            // An empty or null name yields null rather than an exception, so callers must check
            // the result before adding attributes or children.
            if (string.IsNullOrEmpty(elementName))
            {
                return null;
            }
            XElement xElement = new XElement(elementName);
            if (attributeDictionary != null)
            {
                foreach (KeyValuePair<string, string> keyValue in attributeDictionary)
                {
                    // A null value removes the attribute instead of writing an empty one.
                    xElement.SetAttributeValue(keyValue.Key, keyValue.Value);
                }
            }
            return xElement;
        }

        /// <summary>
        /// Create an XML element based on its name
        /// </summary>
        public static XElement CreateElement(string elementName)
        {
            return new XElement(elementName);
        }

        /// <summary>
        /// Add an attribute to an XML element
        /// </summary>
        public static void AddAttribute(XElement element, string attributeName, string attributeValue)
        {
            element.SetAttributeValue(attributeName, attributeValue);
        }

        /// <summary>
        /// Write XML to XML file
        /// </summary>
        public static void WriteXML(XElement xElement, string archiveFilePath)
        {
            // An existing file at this path is overwritten.
            xElement.Save(archiveFilePath);
        }
    }
}
