using System;
using Microsoft.Win32;

namespace ValreNex.Configuration
{
  /// <summary>
  /// Resolves the product key under HKEY_LOCAL_MACHINE as SOFTWARE\Manufacturer\Product\Version\,
  /// falling back to the Wow6432Node copy, and reads values below it.
  /// </summary>
  public class ProductRegistry : IProductRegistry
  {
    private readonly IProductInfo _productInfo;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductRegistry"/> class.
    /// </summary>
    /// <exception cref="ProductInformationException">Thrown in case of a configuration error.</exception>
    public ProductRegistry() : this(new ProductInfo())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductRegistry"/> class.
    /// </summary>
    /// <exception cref="ProductInformationException">Thrown in case of a configuration error.</exception>
    public ProductRegistry(IProductInfo productInfo)
    {
      if (productInfo == null)
      {
        throw new ArgumentNullException("productInfo");
      }

      _productInfo = productInfo;
    }

    /// <summary>
    /// Gets a registry value for the specified <paramref name="subKey"/>.
    /// </summary>
    /// <typeparam name="T">The type to convert to.</typeparam>
    /// <param name="subKey">The registry subkey to get the value from. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
    /// <param name="valueName">The name of the registry value to get.</param>
    /// <param name="defaultValue">A default value to return if the value is <see langword="null"/>.</param>
    /// <returns>The requested value.</returns>
    public T GetRegistryValue<T>(string subKey, string valueName, T defaultValue)
    {
      T result = defaultValue;

      object value = GetRegistryValue(subKey, valueName);
      if (value != null)
      {
        // Only a missing value yields defaultValue. A stored value that cannot convert throws; for
        // example, the string "abc" read as int throws FormatException.
        result = (T) Convert.ChangeType(value, typeof (T));
      }

      return result;
    }

    /// <summary>
    /// Gets the full registry key path to a registry key under the root key.
    /// </summary>
    /// <param name="subKey">The registry subkey to get the path to. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
    /// <returns>The registry key path, e.g. HKEY_LOCAL_MACHINE\SOFTWARE\..\..\PowerJ2\.</returns>
    /// <remarks>This function assumes that there's always a trailing slash.</remarks>
    public string GetKeyPath(string subKey)
    {
      return BuildRegistryPath(subKey);
    }

    /// <summary>
    /// Gets the root registry key name.
    /// </summary>
    /// <returns>Root registry key name, e.g. 'HKEY_LOCAL_MACHINE'.</returns>
    public string GetRoot()
    {
      return "HKEY_LOCAL_MACHINE";
    }


    /// <summary>
    /// Static, so the first resolved root is reused by every instance in the process, whatever
    /// IProductInfo each one was given.
    /// </summary>
    private static string _registryRootPath = null;

    /// <summary>
    /// Gets the root registry key name.
    /// </summary>
    /// <returns>Root registry key in <see cref="Registry.LocalMachine"/>, e.g. 'SOFTWARE\\Manufacturer\\Product\\Version'.</returns>
    /// <exception cref="ProductInformationException">Thrown in case there's a configuration error.</exception>
    private string GetRegistryRootPath()
    {
      // A failed lookup throws before anything is stored, so the next call searches again.
      if (_registryRootPath == null)
      {
        // try the native key first
        string rootPath = string.Format(@"SOFTWARE\{0}\{1}\{2}\", _productInfo.Manufacturer, _productInfo.Product, _productInfo.Version);
        // The native view is tried first. In a 64-bit process, the explicit Wow6432Node path
        // reaches keys written by 32-bit installers.
        if (!IsExistingRegistryPath(rootPath))
        {
          // fall back on 32-bit application key
          string rootPathWow6432 = string.Format(@"SOFTWARE\Wow6432Node\{0}\{1}\{2}\", _productInfo.Manufacturer, _productInfo.Product, _productInfo.Version);
          if (!IsExistingRegistryPath(rootPathWow6432))
          {
            throw new ProductInformationException(string.Format("Could not locate product registry key at '{0}' or '{1}'.", rootPath, rootPathWow6432));
          }

          rootPath = rootPathWow6432;
        }

        _registryRootPath = rootPath;
      }
      return _registryRootPath;
    }

    /// <summary>
    /// Check for existing registry keys.
    /// </summary>
    /// <param name="path">Registry path to an existing key under <see cref="Registry.LocalMachine"/>.</param>
    /// <returns>Returns <see langword="true"/> if the key exists, <see langword="false"/> if not.</returns>
    private static bool IsExistingRegistryPath(string path)
    {
      if (string.IsNullOrWhiteSpace(path))
      {
        return false;
      }

      // OpenSubKey returns null for a missing key. The key is disposed at once because only its
      // existence matters.
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
      {
        return key != null;
      }
    }

    /// <summary>
    /// Gets the full registry key path to a registry key under the root key.
    /// </summary>
    /// <param name="subKey">The registry subkey to get the path to. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
    /// <returns>The registry key path, e.g. HKEY_LOCAL_MACHINE\SOFTWARE\..\..\PowerJ2\.</returns>
    /// <remarks>This function assumes that there's always a trailing slash.</remarks>
    private string BuildRegistryPath(string subKey)
    {
      // With root SOFTWARE\M\P\V\ and subKey "Ports", this gives SOFTWARE\M\P\V\\Ports\. A null or
      // blank subKey gives SOFTWARE\M\P\V\\.
      string registryKey = string.IsNullOrWhiteSpace(subKey) ? string.Empty : subKey + "\\";

      // Throws ProductInformationException when neither product key exists, so every value read
      // depends on it.
      string registryRootPath = GetRegistryRootPath();

      return string.Format(@"{0}\{1}", registryRootPath, registryKey);
    }

    /// <summary>
    /// Gets a registry value for the specified <paramref name="subKey"/>.
    /// </summary>
    /// <param name="subKey">The registry subkey to get the value from. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
    /// <param name="valueName">The name of the registry value to get.</param>
    /// <returns>The requested value, or <see langword="null"/> if it doesn't exist.</returns>
    private object GetRegistryValue(string subKey, string valueName)
    {
      // Checked before the root is resolved, so a missing name fails even when no product key
      // exists.
      if (string.IsNullOrEmpty(valueName))
      {
        throw new ArgumentNullException("valueName");
      }

      object result = null;

      string registryPath = BuildRegistryPath(subKey);
      try
      {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath))
        {
          if (key != null)
          {
            // GetValue returns null for a missing value, which makes the caller fall back to its
            // default.
            result = key.GetValue(valueName);
          }
        }
      }
      catch (System.Security.SecurityException)
      {
        // no access to the registry key
      }
      
      return result;
    }
  }
}
