/*
 * Reads CYMEVIAProductVersionInfo.xml from the folder of the executing assembly. It collects, for
 * one product version and one component type, named lists of Data values filtered by a support
 * attribute.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    public class CYMEVIAProductVersionInfo
    {
        /// <summary>
        /// Matches version, component type and the Supported filter without regard to case. With no
        /// matching product or component, it returns an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<string>> GetProductInfo(string version, string componentName, string attributeName)
        {
            try
            {
                XDocument xdoc = XDocument.Load(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CYMEVIAProductVersionInfo.xml"));

                Dictionary<string, List<string>> product_Scalability = new Dictionary<string, List<string>>();
                string key = string.Empty;

                // Descendants also finds nested elements, not just direct children. An element
                // with no Version, Type, Name or Supported attribute makes .Value throw, and the
                // catch below wraps that.
                foreach (XElement x in xdoc.Descendants("Product"))
                {
                    if (x.Attribute("Version").Value.Equals(version, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (XElement z in x.Descendants("Component"))
                        {
                            if (z.Attribute("Type").Value.Equals(componentName, StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (XElement y in z.Descendants("SupportedInformation"))
                                {
                                    List<string> scalabilityItems = new List<string>();
                                    key = y.Attribute("Name").Value;

                                    foreach (XElement v in y.Descendants("Data"))
                                    {
                                        // A Data element is kept when its Supported attribute is
                                        // empty or equals attributeName. For example, with
                                        // attributeName "x", Supported="" and Supported="X" are
                                        // both kept, but Supported="Y" is dropped.
                                        if (string.IsNullOrEmpty(v.Attribute("Supported").Value) || v.Attribute("Supported").Value.Equals(attributeName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            scalabilityItems.Add(v.Value);
                                        }
                                    }

                                    // Add throws when two matched SupportedInformation elements
                                    // share a Name, even across different products or components.
                                    // That error is rewrapped by the catch.
                                    product_Scalability.Add(key, scalabilityItems);
                                }
                            }
                        }
                    }
                }

                return product_Scalability;
            }
            catch (Exception ex)
            {
                // The object initializer adds the caught exception's message to that same
                // exception's Data under "detail" before it becomes the InnerException.
                throw new Exception("Error retrieving Values' from CYMEVIAProductVersionInfo.xml", ex) { InnerException = { Data = { { "detail", ex.Message } } } };
            }

        }
    }
}
