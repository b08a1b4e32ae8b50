/*
 * Loads a .resx file and merges in data entries from extension files kept in a sibling "Ext"
 * folder, then returns the merged result as a ResXResourceSet. The main file is read as XML, each
 * matching extension file contributes only entries whose names are missing so far, and the merged
 * document is serialized back through a memory stream. Extension files that fail to load or merge
 * are skipped; a failure on the main file propagates.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.XPath;

namespace ValreNex.Utilities
{
    /// <summary>
    /// Provides methods for locating and loading ".resx" resource files.
    /// </summary>

    public static class ResXLoader
    {
        #region [ Members ]

        // Fields
        private const string c_rootXPath = "/root";
        private const string c_dataXPath = c_rootXPath + "/data";

        #endregion

        #region [ Operators ]

        public static ResXResourceSet LoadWithExtensions(string mainFilePath, string resourceName)
        {
            if (mainFilePath == null)
                throw new ArgumentNullException("mainFilePath");

            ResXResourceSet result = null;

            string extensionFolderPath = null;

            string cultureExtension = string.Empty;
            if (resourceName != null && resourceName.Length > 0)
            {
                int pos = mainFilePath.LastIndexOf(resourceName, StringComparison.Ordinal) + resourceName.Length;
                // A missing name gives pos = length - 1, and a name at index 0 gives pos = length;
                // both fail this test, so no extensions are loaded in either case.
                if (pos > resourceName.Length)
                {
                    cultureExtension = mainFilePath.Substring(pos);
                    extensionFolderPath = mainFilePath.Substring(0, pos) + "Ext";
                }
            }
            XmlDocument xDoc = LoadXmlWithExtensions(mainFilePath, extensionFolderPath, cultureExtension);
            result = GetResxFromXml(xDoc);

            return result;
        }

        private static void ImportElement(XmlDocument recipient, XmlNode recipientNode, XmlNode child, XmlNamespaceManager nsmgr)
        {
            XmlElement childElement = child as XmlElement;
            string elementName = childElement.GetAttribute("name");
            string xpath = c_rootXPath + "/data[@name=\"" + elementName + "\"]";
            XmlNode xNode = recipient.DocumentElement.SelectSingleNode(xpath, nsmgr);
            // An entry is added only when its name is new, so the main file and extensions merged
            // earlier win over later ones.
            if (xNode == null)
            {
                XmlNode importChild = recipient.ImportNode(child, true);
                recipientNode.AppendChild(importChild);
            }
        }

        private static void ImportElements(XmlDocument recipient, XmlElement donor)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(recipient.NameTable);
            // Despite its name, this holds the recipient's own root element, which gets the
            // donor's data elements appended to it.
            XmlElement donorNode = (XmlElement)recipient.DocumentElement.SelectSingleNode(c_rootXPath, nsmgr); ;
            if (donorNode != null)
            {
                XmlNodeList children = donor.SelectNodes(c_dataXPath, nsmgr);
                foreach (XmlNode child in children)
                {
                    if (child is XmlElement)
                    {
                        ImportElement(recipient, donorNode, child, nsmgr);
                    }
                }
            }
        }

        private static string[] GetFileList(string path, string cultureSuffixWithExtension)
        {
            string[] fileNames = null;
            if (path != null)
            {
                string filter = "*" + cultureSuffixWithExtension;
                if (Directory.Exists(path))
                {
                    // Files are merged in the order Directory.GetFiles returns them, which decides
                    // which extension wins a name clash.
                    fileNames = Directory.GetFiles(path, filter);
                }
            }
            return fileNames;
        }

        private static XmlDocument LoadXmlWithExtensions(string mainFileName, string satelliteSubfolder, string cultureSuffixWithExtension)
        {
            XmlDocument returnDoc = GetXmlDoc(mainFileName);
            string[] fileNames = GetFileList(satelliteSubfolder, cultureSuffixWithExtension);
            if (fileNames != null && fileNames.Length > 0)
            {
                foreach (string fileName in fileNames)
                {
                    // A bad extension file is skipped so that it can't stop the main resources
                    // from loading.
                    try
                    {
                        XmlDocument extensionDoc = GetXmlDoc(fileName);
                        XmlElement donorDataDoc = extensionDoc.DocumentElement;
                        ImportElements(returnDoc, donorDataDoc);
                    }
                    catch (Exception)
                    {
                        // Skip extension files that cannot be loaded.
                    }
                }
            }
            return returnDoc;
        }

        private static ResXResourceSet GetResxFromXml(XmlDocument doc)
        {
            ResXResourceSet rrs = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // Rewinding to position 0 lets the resource set read the merged XML from the
                // start; the set is built before the stream is disposed.
                doc.Save(ms);
                ms.Flush();
                ms.Position = 0;
                rrs = new ResXResourceSet(ms);
            }

            return rrs;
        }

        private static XmlDocument GetXmlDoc(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings xrSettings = new XmlReaderSettings();
            // DTDs are ignored instead of processed, so a DOCTYPE in a file doesn't stop it from
            // loading.
            xrSettings.DtdProcessing = DtdProcessing.Ignore;
            XmlReader xr = XmlReader.Create (fileName, xrSettings);
            doc.Load(xr);
            xr.Close();
            return doc;
        }
        #endregion
        
    }
}
