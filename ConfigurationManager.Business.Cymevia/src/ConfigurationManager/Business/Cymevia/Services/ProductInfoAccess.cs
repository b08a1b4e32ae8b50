using ConfigurationManager.Business.Cymevia.Common.Services;
using Interop.PMLProductInfo;
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ConfigurationManager.Business.Cymevia.Services
{
    /// <summary>
    /// Every property access creates a new COM object, so each read reflects the installed product
    /// at that moment.
    /// </summary>
    public class ProductInfoAccess : CymeviaService, IProductInfoAccess
    {
        private const string ServerInstanceValueKey = "Server";
        private const string ServerInstanceSubKey = "Databases\\ION_Network";

        /// <summary>
        /// Determines whether or not CYMEVIA is installed.
        /// </summary>
        public bool IsCymeviaInstalled
        {
            get
            {
                var retVal = false;
                try
                {
                    // If the version COM object cannot be created, any exception means the product
                    // counts as not installed.
                    new VersionInfoClass();
                    retVal = true;
                }
                catch { }

                return retVal;
            }
        }

        /// <summary>
        /// Get the installed CYMEVIA version.
        /// </summary>
        public string InstalledCymeviaVersionString
        {
            // Unlike IsCymeviaInstalled, this throws ApplicationException when the COM object cannot
            // be created.
            get { return VersionInfo.ProductVersion; }
        }

        /// <summary>
        /// Get the installed CYMEVIA product name.
        /// </summary>
        public string ProductName
        {
            get { return VersionInfo.ProductName; }
        }

        /// <summary>
        /// Gets the product version string.
        /// </summary>
        /// <value>The product version string.</value>
        public string ProductVersionString
        {
            get { return ProductInfo.ProductVersion; }
        }

        /// <summary>
        /// Gets the machine name that CYMEVIA is installed to.
        /// </summary>
        /// <value>The machine name.</value>
        public string NomMachineName
        {
            get { return ProductInfo.NOMMachineName; }
        }

        /// <summary>
        /// Gets the product directory location.
        /// </summary>
        /// <value>The product directory location.</value>
        public string ProductDirectoryLocation
        {
            get { return ProductDirectories.Location; }
        }

        /// <summary>
        /// Gets the system directory location.
        /// </summary>
        /// <value>The system directory location.</value>
        public string SystemDirectoryLocation
        {
            get { return ProductDirectories.System; }
        }

        /// <summary>
        /// Read from the Server value under the Databases\ION_Network subkey.
        /// </summary>
        public string DatabaseServerInstanceName
        {
            get { return GetStringValueFromRegistry(ServerInstanceValueKey, ServerInstanceSubKey); }
        }

        /// <summary>
        /// Gets the boolean value from registry.
        /// </summary>
        /// <param name="value">The value to look for.</param>
        /// <param name="subkey">The subkey to look in.</param>
        public bool GetBooleanValueFromRegistry(string value, string subkey="")
        {
            return ProductRegInfo.get_BooleanValue(value, subkey);
        }

        /// <summary>
        /// Gets the string value from registry.
        /// </summary>
        /// <param name="value">The value to look for.</param>
        /// <param name="subkey">The subkey to look in.</param>
        public string GetStringValueFromRegistry(string value, string subkey="")
        {
            return ProductRegInfo.get_StringValue(value, subkey);
        }

        /// <summary>
        /// Updates the product info XML.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        public void UpdateProductInfoXml(string productName, string productVersion)
        {
            // ProductInfo.xml is read from the executing assembly's folder, not from the product
            // directory.
            var dXmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Nothing is written when the product is not installed or the assembly folder cannot
            // be determined.
            if (!IsCymeviaInstalled || string.IsNullOrEmpty(dXmlPath))
                return;

            var sFullXmlPath = Path.Combine(dXmlPath, "ProductInfo.xml");

            var doc = new XmlDocument();
            doc.Load(sFullXmlPath);
            // A missing Product or Version node is left alone, and the file is still saved. Load
            // throws if the file is absent.
            XmlNode prod = doc.SelectSingleNode("RegKey//Product");
            if (prod != null)
            {
                prod.InnerText = productName;
            }

            XmlNode ver = doc.SelectSingleNode("RegKey//Version");
            if (ver != null)
            {
                ver.InnerText = productVersion;
            }

            doc.Save(sFullXmlPath);
        }

        #region Private Members

        /// <summary>
        /// Gets the product info.
        /// CYMEVIA
        /// </summary>
        /// <value>The product info.</value>
        private ProductInfo ProductInfo
        {
            get
            {
                // Creation failures in the private properties become ApplicationException, which
                // carries only the original message.
                try
                {
                    return new ProductInfoClass();
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Failed to read installed CYMEVIA version.  Error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Get VersionInfo
        /// </summary>
        private VersionInfo VersionInfo
        {
            get
            {
                try
                {
                    return new VersionInfoClass();
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Failed to read installed CYMEVIA version.  Error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Get Product Directories
        /// </summary>
        private ProductDirectoriesClass ProductDirectories
        {
            get
            {
                try
                {
                    return new ProductDirectoriesClass();
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Failed to read installed CYMEVIA version.  Error: " + e.Message);
                }
            }
        }

        private ProductRegInfoClass ProductRegInfo
        {
            get
            {
                try
                {
                    return new ProductRegInfoClass();
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Failed to read installed CYMEVIA version.  Error: " + e.Message);
                }

            }
        }

        #endregion
    }
}
