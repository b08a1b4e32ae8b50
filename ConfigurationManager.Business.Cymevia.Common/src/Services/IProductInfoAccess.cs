/*
 * Read-only product and installation details plus registry reads, obtained through
 * DependencyManager like the other services, with one method that updates product info XML from a
 * name and version.
 */
namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    public interface IProductInfoAccess : ICymeviaService
    {
        #region Properties
        string InstalledCymeviaVersionString { get; }
        string ProductName { get; }
        string ProductVersionString { get; }
        string NomMachineName { get; }
        string ProductDirectoryLocation { get; }
        string SystemDirectoryLocation { get; }
        string DatabaseServerInstanceName { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// The empty subkey default comes from this interface's declaration whenever a call goes
        /// through an IProductInfoAccess reference.
        /// </summary>
        bool GetBooleanValueFromRegistry(string value, string subkey = "");

        string GetStringValueFromRegistry(string value, string subkey = "");

        void UpdateProductInfoXml(string productName, string productVersion);
        #endregion Methods
    }
}
