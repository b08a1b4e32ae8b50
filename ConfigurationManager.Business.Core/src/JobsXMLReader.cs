/*
 * Reads the jobs XML file that sits beside this assembly, named by FilePathResolver for the given
 * JobFileType, and returns one product entry from it. The file is opened and fully deserialized on
 * every call, with no caching. Selection is by product name, by first entry, or by matching source
 * and target versions. A missing file yields null rather than an exception.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.Xml.Serialization;
using System;
using ConfigurationManager.Business.Utilities;

namespace ConfigurationManager.Business.Core
{
    static class JobsXMLReader
    {
        /// <summary>
        /// Method to return Products from the file
        /// </summary>
        /// <param name="fileType">Type of the job file to read.</param>
        /// <param name="productName">Name of the product; the first product when empty.</param>
        /// <returns>Product based on FileType</returns>
        public static Product GetProductFromJobsXml(JobFileType fileType, string productName = null)
        {
            // The file is resolved against the folder of the executing assembly, not the current
            // working directory.
            string xmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FilePathResolver.GetFileName(fileType));
            return GetProduct(xmlPath, productName);
        }

        private static Product GetProduct(string jobFilePath, string productName)
        {
            Product retObj = null;
            if (File.Exists(jobFilePath))
            {
                using (StreamReader reader = new StreamReader(jobFilePath))
                {
                    XmlSerializer desz = new XmlSerializer(typeof(Products));
                    var obj = (Products)desz.Deserialize(reader);

                    if ( string.IsNullOrEmpty(productName) )
                    {
                        // A null or empty name means the first product entry is used.
                        retObj = obj.products.FirstOrDefault();
                    }
                    else
                    {
                        // The name match is exact and case-sensitive. Two products with the same
                        // name make SingleOrDefault throw, and no match gives null.
                        retObj = obj.products.SingleOrDefault(p => p.Name == productName);
                    }
                }
            }

            return retObj;
        }

        public static Product GetProductFromJobsXml(JobFileType fileType, string sourceVersion, string targetVersion)
        {
            string xmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FilePathResolver.GetFileName(fileType));
            return GetProduct(xmlPath, sourceVersion, targetVersion);
        }

        private static Product GetProduct(string jobFilePath, string sourceVersion, string targetVersion)
        {
            Product retObj = null;
            if (File.Exists(jobFilePath))
            {
                using (StreamReader reader = new StreamReader(jobFilePath))
                {
                    XmlSerializer desz = new XmlSerializer(typeof(Products));
                    var obj = (Products)desz.Deserialize(reader);
                    // Every product in the file needs both version attributes, since a missing one
                    // leaves a null on which Equals is called.
                    retObj = obj.products.Where(p => p.SourceVersion.Equals(sourceVersion) && p.TargetVersion.Equals(targetVersion)).SingleOrDefault();
                }
            }
            return retObj;
        }

    }
}
