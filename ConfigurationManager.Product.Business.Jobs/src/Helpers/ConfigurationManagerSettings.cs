/*
 * Reads one attribute value from ConfigurationManager.Settings.xml, which sits beside the
 * executing assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    internal class ConfigurationManagerSettings
    {
        public static string GetValue(string nodeName, string attributeName)
        {
            try
            {
                // Returns the attribute of the first element with this name at any depth. First
                // throws when no such element exists, and a missing attribute makes .Value throw;
                // both errors are wrapped below.
                return
                    XDocument.Load(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "ConfigurationManager.Settings.xml")).Descendants(nodeName)
                        .Select(myConfig => myConfig.Attribute(attributeName).Value)
                        .First();
            }
            catch (Exception ex)
            {
                // Adds the original message to the inner exception's Data under "detail".
                throw new Exception("Error reading value from ConfigurationManager.Settings.xml", ex)
                {
                    InnerException = {Data = {{"detail", ex.Message}}}
                };
            }
        }
    }
}
