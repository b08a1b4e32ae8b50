namespace Installer.InstallTools
{
    /// <summary>
    /// Operations that the installers perform on a service.
    /// </summary>
    public interface IServiceHandler
    {
        /// <summary>
        /// Information about the handled service.
        /// </summary>
        ServiceInformation Service { get; }

        /// <summary>
        /// Register the service and update its metadata.
        /// </summary>
        void Install();

        /// <summary>
        /// Unregister the service and remove its metadata.
        /// </summary>
        void Uninstall();

        /// <summary>
        /// Start the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        void Start(int timeoutSeconds);

        /// <summary>
        /// Stop the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        void Stop(int timeoutSeconds);

        /// <summary>
        /// Restart the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        void Restart(int timeoutSeconds);

        /// <summary>
        /// Check if the service is running.
        /// </summary>
        bool IsRunning();

        /// <summary>
        /// Set the service startup type to its initial startup value.
        /// </summary>
        void Enable();

        /// <summary>
        /// Disable the service.
        /// </summary>
        void Disable();

        /// <summary>
        /// Check if the service exists (is registered).
        /// </summary>
        bool Exists();

        /// <summary>
        /// Check if the service is set to start automatically.
        /// </summary>
        bool AutoStart();
    }
}
