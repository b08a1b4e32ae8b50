namespace Installer.InstallTools
{
    /// <summary>
    /// Formats service values shown to the user.
    /// </summary>
    public interface IServiceFormatter
    {
        /// <summary>
        /// Build the display name for a service.
        /// </summary>
        /// <param name="service">Service information.</param>
        /// <returns>The display name.</returns>
        string FormatDisplayName(ServiceInformation service);
    }
}
