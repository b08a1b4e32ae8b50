namespace ValreNex.Configuration
{
    /// <summary>
    /// An interface for a product registry provider.
    /// </summary>
    public interface IProductRegistry
    {
      /// <summary>
      /// Gets a registry value for the specified <paramref name="subKey"/>.
      /// </summary>
      /// <typeparam name="T">The type to convert to.</typeparam>
      /// <param name="subKey">The registry subkey to get the value from. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
      /// <param name="valueName">The name of the registry value to get.</param>
      /// <param name="defaultValue">A default value to return if the value is <see langword="null"/>.</param>
      /// <returns>The requested value.</returns>
      T GetRegistryValue<T>(string subKey, string valueName, T defaultValue);

      /// <summary>
      /// Gets the root registry key name.
      /// </summary>
      /// <returns>Root registry key name, e.g. 'HKEY_LOCAL_MACHINE'.</returns>
      string GetRoot();

      /// <summary>
      /// Gets the full registry key path to a registry key under the root key.
      /// </summary>
      /// <param name="subKey">The registry subkey to get the path to. Can be a <see langword="null"/> or empty string, which will point to the root registry key.</param>
      /// <returns>The registry key path, e.g. HKEY_LOCAL_MACHINE\SOFTWARE\..\..\PowerJ2\.</returns>
      /// <remarks>This function assumes that there's always a trailing slash.</remarks>
      string GetKeyPath(string subKey);
    }
}
