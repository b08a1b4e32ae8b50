namespace Installer.InstallTools
{
    /// <summary>
    /// Determines the type of service registration being used for the corresponding service.
    /// </summary>
    public enum RegistrationType
    {
        /// <summary>
        /// The service registers itself. The RegisterCommand switch is used to request self-registartion.
        /// </summary>
        SelfRegister = 0,

        /// <summary>
        /// The CLR InstallUtil.exe is used to register a .NET service.
        /// </summary>
        DotNet = 1,

        /// <summary>
        /// Uses a different set of commands to register the service.
        /// </summary>
        Custom = 2
    }

    /// <summary>
    /// This class has all the infmration that the <see cref="ServiceInformationStore"/> reads
    /// from the registry.
    /// </summary>
    public class ServiceInformation
    {
        /// <summary>
        /// Initializes the service information.
        /// </summary>
        /// <param name="serviceName">The service registration name.</param>
        /// <param name="executable">The executable containing the service.</param>
        public ServiceInformation(string serviceName, string executable)
        {
            // Name and Executable are the only required values and cannot change afterwards; every
            // other property may stay null.
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                // Blank or whitespace-only values throw ArgumentNullException as well, not only
                // null.
                throw new System.ArgumentNullException(nameof(serviceName));
            }
            if (string.IsNullOrWhiteSpace(executable))
            {
                throw new System.ArgumentNullException(nameof(executable));
            }

            this.Name = serviceName;
            this.Executable = executable;
        }

        /// <summary>
        /// Service name.
        /// </summary>
        public string Name { get; }
        
        /// <summary>
        /// Executable containing the service.
        /// </summary>
        public string Executable { get; }

        /// <summary>
        /// Human-readable name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Descriptive information about the service.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// List of dependent services, if any.
        /// </summary>
        public string[] Dependencies { get; set; }

        /// <summary>
        /// Service startup type.
        /// </summary>
        public string StartupType { get; set; }

        /// <summary>
        /// Service registration command.
        /// </summary>
        public string RegisterCommand { get; set; }
        
        /// <summary>
        /// Service unregistration command.
        /// </summary>
        public string UnregisterCommand { get; set; }

        /// <summary>
        /// Service registration type.
        /// </summary>
        public RegistrationType RegistrationType { get; set; }

        /// <summary>
        /// Service registration options, if any.
        /// </summary>
        public string RegisterCommandOptions { get; set; }

        /// <summary>
        /// Returns the service name.
        /// </summary>
        public override string ToString()
        {
            // E.g. "[SERVICE Foo (DotNet) Startup:AUTO]"; a null StartupType prints as nothing
            // after "Startup:".
            return $"[SERVICE {Name} ({RegistrationType}) Startup:{StartupType}]";
        }
    }
}
