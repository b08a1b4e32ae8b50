using System;
using System.IO;
using System.Xml;

namespace ValreNex.Configuration
{
  /// <summary>
  /// Reads Manufacturer, Product and Version once, in the constructor. Any failure throws, so no
  /// partly filled instance exists.
  /// </summary>
  public class ProductInfo : IProductInfo
  {
    private const string PRODUCT_INFORMATION_FILE = "ProductInfo.xml";

    /// <summary>
    /// Gets the path to the product file.
    /// </summary>
    public string FilePath { get; private set; }

    /// <summary>
    /// Gets the product manufacturer name.
    /// </summary>
    public string Manufacturer { get; private set; }

    /// <summary>
    /// Gets the product name.
    /// </summary>
    public string Product { get; private set; }

    /// <summary>
    /// Gets the product version.
    /// </summary>
    public string Version { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductInfo"/> class.
    /// </summary>
    public ProductInfo()
    {
      // Set before the search so error messages show an empty path, not null, when the file cannot
      // be located.
      FilePath = string.Empty;

      XmlDocument doc = LoadProductInfoFile();
      ReadProductInformation(doc);
    }      

    /// <summary>
    /// Loads the product info file and returns it inside an XML document.
    /// </summary>
    /// <returns>Product information in an XML document.</returns>
    private XmlDocument LoadProductInfoFile()
    {
      XmlDocument doc = new XmlDocument();

      // FileNotFoundException passes through unchanged. XML errors and every other failure are
      // wrapped in ProductInformationException with the path in the message.
      try
      {
        // search for the file in the parent folders
        //
        var locator = new FileLocator { SearchParentFolders = true };
        FilePath = locator.FindFile(PRODUCT_INFORMATION_FILE);

        // create XML reader settings
        //
        var settings = new XmlReaderSettings
          {
            DtdProcessing = DtdProcessing.Ignore
          };

        // open XML reader and load the XML document
        //
        using (XmlReader reader = XmlReader.Create(FilePath, settings))
        {
          doc.Load(reader);
        }
      }
      catch (FileNotFoundException)
      {
        // keep this on the stack
        throw;
      }
      catch (XmlException exc)
      {
        // XML file decoding error
        throw new ProductInformationException(string.Format("The format of the file '{0}' is incorrect: {1}", FilePath, exc.Message), exc);
      }
      catch (Exception exc)
      {
        // regular exception
        throw new ProductInformationException(string.Format("Could not load product information from file '{0}': {1}", FilePath, exc.Message), exc);
      }

      return doc;
    }

    private void ReadProductInformation(XmlDocument doc)
    {
      // extract info from XML file
      //
      Manufacturer = ReadProductSetting(doc, "Manufacturer");
      Product = ReadProductSetting(doc, "Product");
      Version = ReadProductSetting(doc, "Version");
    }

    private string ReadProductSetting(XmlDocument doc, string setting)
    {
      string value;

      // Only direct children of a root RegKey element count: <RegKey><Product>X</Product></RegKey>
      // gives "X".
      string xpath = "/RegKey/" + setting;
      XmlNode node = doc.SelectSingleNode(xpath);
      if (node != null)
      {
        // InnerText joins all descendant text without trimming, so an empty element gives an empty
        // string rather than an error.
        value = node.InnerText;
      }
      else
      {
        // Only a missing element is fatal; an empty one is accepted.
        throw new ProductInformationException(string.Format("Setting '{0}' is missing from file: {1}.", setting, FilePath));
      }

      return value;
    }
  }
}
