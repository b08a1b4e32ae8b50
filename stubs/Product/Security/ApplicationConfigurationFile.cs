// Helper of the sign-in stand-ins (UserAuthentication, ServiceInventoryLoader), which stand in for
// pieces of the product's "Framework" library. Reads the application configuration file of the
// current application domain (App.config as <exe>.config) as plain XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Framework.Common.Security
{
    internal static class ApplicationConfigurationFile
    {
        /// <summary>The value of an appSettings entry, or null when the file or the key is absent.</summary>
        public static string GetAppSetting(string key)
        {
            XmlDocument document = Load();
            XmlElement entry = document?.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']") as XmlElement;
            return entry?.GetAttribute("value");
        }

        /// <summary>The names of the WCF client endpoints (system.serviceModel/client).</summary>
        public static IList<string> GetClientEndpointNames()
        {
            var names = new List<string>();
            XmlDocument document = Load();
            if (document != null)
            {
                foreach (XmlElement endpoint in document.SelectNodes("/configuration/system.serviceModel/client/endpoint"))
                {
                    names.Add(endpoint.GetAttribute("name"));
                }
            }
            return names;
        }

        private static XmlDocument Load()
        {
            string fileName = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }
            var document = new XmlDocument();
            document.Load(fileName);
            return document;
        }
    }
}
