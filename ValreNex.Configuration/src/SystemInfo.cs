using System;

namespace ValreNex.Configuration
{
  /// <summary>
  /// Every property reads the product root key (null subKey) on each access; nothing is cached
  /// here. The parameterless constructor loads ProductInfo.xml and can also throw
  /// FileNotFoundException.
  /// </summary>
  public class SystemInfo
  {
    private const string PRIMARY_MACHINE_REGISTRY_KEY = "PrimaryMachine";
    private const string NETMAN_MACHINE_REGISTRY_KEY = "NetmanMachine";
    private const string SETUP_TYPE_REGISTRY_KEY = "SetupType";
    private const string DIAG_PORT_BASE_REGISTRY_KEY = "DiagnosticsPortBase";

    private readonly IProductRegistry _productRegistry;

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemInfo"/> class.
    /// </summary>
    /// <exception cref="ProductInformationException">Thrown if the product information is not correctly configured.</exception>
    public SystemInfo() : this(new ProductRegistry())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemInfo"/> class.
    /// </summary>
    /// <exception cref="ProductInformationException">Thrown if the product information is not correctly configured.</exception>
    public SystemInfo(IProductRegistry productRegistry)
    {
      if (productRegistry == null)
      {
        throw new ArgumentNullException("productRegistry");
      }

      _productRegistry = productRegistry;
    }

    /// <summary>
    /// Gets the primary machine name.
    /// </summary>
    public string PrimaryMachineName
    {
      get 
      {
        // The empty default combined with the fallback means a missing, empty or whitespace value
        // yields the local machine name.
        return FallbackToMachineName(_productRegistry.GetRegistryValue(null, PRIMARY_MACHINE_REGISTRY_KEY, string.Empty)); 
      }
    }
    
    /// <summary>
    /// Gets the NetMan machine name.
    /// </summary>
    public string NetmanMachineName 
    {
      get 
      {
        return FallbackToMachineName(_productRegistry.GetRegistryValue(null, NETMAN_MACHINE_REGISTRY_KEY, string.Empty)); 
      }
    }

    /// <summary>
    /// Gets the setup type, i.e. dual, double etc
    /// </summary>
    public string SetupType 
    {
      // No fallback here: a missing value gives an empty string.
      get { return _productRegistry.GetRegistryValue(null, SETUP_TYPE_REGISTRY_KEY, string.Empty); }
    }

    /// <summary>
    /// Gets the Diagnostics port base that it should use
    /// </summary>
    public int DiagnosticsPortBase
    {
      get
      {
        // -1 means not configured. With ProductRegistry, a stored value that is not numeric throws
        // instead of giving -1.
        return _productRegistry.GetRegistryValue(null, DIAG_PORT_BASE_REGISTRY_KEY, -1);
      }
    }

    /// <summary>
    /// In case the specified <paramref name="name"/> is <see langword="null"/> or consits of whitespaces, 
    /// then <see cref="Environment.MachineName"/> is returned instead
    /// </summary>
    /// <param name="name">The name to fall back on</param>
    /// <returns>Specified <paramref name="name"/> or <see cref="Environment.MachineName"/></returns>
    private static string FallbackToMachineName(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
      {
        name = Environment.MachineName;
      }
      return name;
    }
  }
}
