namespace ValreNex.Configuration
{
    /// <summary>
    /// An interface for a product information provider.
    /// </summary>
    public interface IProductInfo
    {
      /// <summary>
      /// Gets the product manufacturer name.
      /// </summary>
      string Manufacturer { get; }

      /// <summary>
      /// Gets the product name.
      /// </summary>
      string Product { get; }

      /// <summary>
      /// Gets the product version.
      /// </summary>
      string Version { get; }
    }
}
