using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Installer.InstallTools
{
    /// <summary>
    /// This class is used by the installers to manage registered services' metadata.
    /// </summary>
    public sealed class ServiceInformationStore
    {
        /// <summary>
        /// Each service has one sub-key, RegistryRoot\ServiceMetadata\&lt;service name&gt;.
        /// </summary>
        private const string SERVICE_METADATA_SUB_KEY = @"ServiceMetadata";
        /// <summary>
        /// A null value name addresses the key's default value. Its presence marks a record written
        /// by UpdateServiceInformation; without it a key is read as a legacy record.
        /// </summary>
        private const string SERVICE_NAME = null; // Default value.
        private const string EXECUTABLE = "Executable";
        private const string DISPLAY_NAME = "DisplayName";
        private const string DESCRIPTION = "Description";
        private const string STARTUP_TYPE = "StartupType";
        private const string UNREGISTER_COMMAND = "UnregisterCommand";
        private const string DEPENDENCIES = "Dependencies";
        private const string REGISTRATION_TYPE = "RegistrationType";
        private const string REGISTRATION_OPTIONS = "RegisterCommandOptions";

        /// <summary>
        /// Startup type to pass when creating a new service.
        /// </summary>
        public const string DefaultStartupType = "MANUAL";

        /// <summary>
        /// Used to separate values in a collection. E.g. service dependencies are separated by this character.
        /// </summary>
        public const char DependencyListSeparator = '/';

        /// <summary>
        /// Root registry location for MeterProcessServices.
        /// </summary>
        public string RegistryRoot { get; }

        /// <summary>
        /// Create a <see cref="ServiceInformationStore"/> mutator.
        /// </summary>
        /// <param name="registryRoot">Registry root for MeterProcessServices.</param>
        /// <exception cref="ArgumentNullException">If registryRoot is not valid.</exception>
        public ServiceInformationStore(string registryRoot)
        {
            // Whitespace-only roots throw ArgumentNullException as well.
            if (string.IsNullOrWhiteSpace(registryRoot)) throw new ArgumentNullException(nameof(registryRoot));

            RegistryRoot = registryRoot;
        }
        
        /// <summary>
        /// Get information for a particluar service.
        /// </summary>
        /// <param name="serviceName">Service to retrieve information for.</param>
        /// <returns><see cref="ServiceInformation"/> object with service's metadata.</returns>
        /// <exception cref="ArgumentNullException">If serviceName is not valid.</exception>
        public ServiceInformation GetServiceInformation(string serviceName)
        {
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                throw new ArgumentNullException(nameof(serviceName));
            }

                // Stays null when the service sub-key does not exist, because the callback then
                // receives a null key.
                ServiceInformation information = null;
            var subKeyPath = $@"{SERVICE_METADATA_SUB_KEY}\{serviceName}";
            RegistryKeyAction(subKeyPath, serviceKey =>
            {
                information = ReadServiceInformationFromRegistryKey(serviceKey);
            });

            return information;
        }

        /// <summary>
        /// Get a list of metadata from all services that have registered with the service
        /// metadata.
        /// </summary>
        public IEnumerable<ServiceInformation> GetServiceInformation()
        {
            // One unreadable sub-key aborts the whole listing instead of being skipped.
            var results = new List<ServiceInformation>();
            foreach (var name in GetRegisteredServiceNames())
            {
                var info = GetServiceInformation(name);
                if (info == null)
                {
                    throw new InvalidOperationException($"Could not read service information for {name}.");
                }
                results.Add(info);
            }

            return results;
        }

        /// <summary>
        /// Remove information for a service.
        /// </summary>
        /// <param name="serviceName">Service name to remove.</param>
        /// <exception cref="ArgumentNullException">If serviceName is not valid.</exception>
        public void RemoveServiceInformation(string serviceName)
        {
            if (string.IsNullOrWhiteSpace(serviceName)) throw new ArgumentNullException(nameof(serviceName));

            RegistryKeyAction(SERVICE_METADATA_SUB_KEY, serviceMetadataKey =>
            {
                // A missing metadata key means there is nothing to remove; unlike
                // UpdateServiceInformation this is not an error.
                if (serviceMetadataKey == null) return;

                // The name is checked first because DeleteSubKeyTree throws for a sub-key that
                // does not exist.
                if (serviceMetadataKey.GetSubKeyNames().Contains(serviceName))
                {
                    serviceMetadataKey.DeleteSubKeyTree(serviceName);
                }
            });
        }

        /// <summary>
        /// Update service information (sub-key).
        /// </summary>
        /// <param name="serviceInformation">Service information to update.</param>
        public void UpdateServiceInformation(ServiceInformation serviceInformation)
        {
            if (serviceInformation == null) throw new ArgumentNullException(nameof(serviceInformation));

            RegistryKeyAction(SERVICE_METADATA_SUB_KEY, serviceMetadataKey =>
            {
                // The ServiceMetadata key is never created here; only the per-service sub-key
                // beneath it is.
                if (serviceMetadataKey == null)
                {
                    throw new InvalidOperationException("Service metadata key does not exist.");
                }

                // CreateSubKey also opens an existing key, so reinstalling updates the same record
                // in place.
                using (var serviceKey = serviceMetadataKey.CreateSubKey(serviceInformation.Name, true))
                {
                    if (serviceKey == null)
                    {
                        throw new InvalidOperationException("Could not create or open service registry key.");
                    }

                    // Writing the default value marks the record as current format for
                    // ReadServiceInformationFromRegistryKey.
                    serviceKey.SetValue(SERVICE_NAME, serviceInformation.Name);
                    serviceKey.SetValue(EXECUTABLE, serviceInformation.Executable);
                    // Stored by enum name, e.g. "DotNet", and parsed back by name in
                    // RegistrationType.
                    serviceKey.SetValue(REGISTRATION_TYPE, serviceInformation.RegistrationType.ToString());
                    // A null startup type is stored as "MANUAL".
                    serviceKey.SetValue(STARTUP_TYPE, serviceInformation.StartupType ?? DefaultStartupType);

                    serviceKey.SetValueIfPresent(DISPLAY_NAME, serviceInformation.DisplayName);
                    serviceKey.SetValueIfPresent(DESCRIPTION, serviceInformation.Description);
                    // E.g. {"A", "B"} is stored as "A/B"; null dependencies become an empty
                    // string.
                    serviceKey.SetValueIfPresent(DEPENDENCIES, JoinDependencies(serviceInformation.Dependencies));
                    serviceKey.SetValueIfPresent(REGISTRATION_OPTIONS, serviceInformation.RegisterCommandOptions);
                    serviceKey.SetValueIfPresent(UNREGISTER_COMMAND, serviceInformation.UnregisterCommand);
                }
            });
        }

        /// <summary>
        /// Parse a list of dependencies using the separator.
        /// </summary>
        /// <param name="dependencies">1d array of dependencies.</param>
        public static string[] ParseDependencies(string dependencies)
        {
            // Blank input gives an empty array, never null, so Dependencies.Length is always
            // usable after a read. Empty entries are kept: "A//B" gives {"A", "", "B"}.
            if (string.IsNullOrWhiteSpace(dependencies)) return new string[0];

            return dependencies.Split(new[] { DependencyListSeparator });
        }

        /// <summary>
        /// Join a collection of dependencies using the separator.
        /// </summary>
        /// <param name="dependencies">Collection of service dependency names.</param>
        /// <returns>A non-null string of all the dependent services.</returns>
        public static string JoinDependencies(IEnumerable<string> dependencies)
        {
            if (dependencies == null) return string.Empty;

            return string.Join(DependencyListSeparator.ToString(), dependencies);
        }
        
        /// <summary>
        /// Read metadata from a service key.
        /// </summary>
        /// <param name="serviceKey">An open service key.</param>
        private static ServiceInformation ReadServiceInformationFromRegistryKey(RegistryKey serviceKey)
        {
            if (serviceKey == null) return null;
            // No default value means a legacy record.
            if (serviceKey.GetValue<string>(SERVICE_NAME, null) == null) return ReadSerivceInformationFromLegacyRegistryKey(serviceKey);
            
            // A missing Executable value makes the ServiceInformation constructor throw.
            var serviceName = serviceKey.GetValue<string>(SERVICE_NAME);
            var executable = serviceKey.GetValue<string>(EXECUTABLE);

            // Optional values fall back: display name to the service name, description to empty,
            // startup type to MANUAL.
            var information = new ServiceInformation(serviceName, executable)
            {
                DisplayName = serviceKey.GetValue<string>(DISPLAY_NAME, serviceName),
                Description = serviceKey.GetValue<string>(DESCRIPTION, string.Empty),
                StartupType = serviceKey.GetValue<string>(STARTUP_TYPE, DefaultStartupType),
                UnregisterCommand = serviceKey.GetValue<string>(UNREGISTER_COMMAND, null),
                RegisterCommandOptions = serviceKey.GetValue<string>(REGISTRATION_OPTIONS, null)
            };

            var dependencies = serviceKey.GetValue<string>(DEPENDENCIES, string.Empty);
            information.Dependencies = ParseDependencies(dependencies);

            // Parsed from the stored value, or inferred when there is none.
            var registrationType = RegistrationType(serviceKey, serviceName);
            information.RegistrationType = registrationType;

            return information;
        }

        /// <summary>
        /// Create service metadata from legacy keys.
        /// </summary>
        /// <param name="serviceKey">An open service key.</param>
        private static ServiceInformation ReadSerivceInformationFromLegacyRegistryKey(RegistryKey serviceKey)
        {
            if (serviceKey == null) return null;

            // Legacy records hold neither a default value nor Executable: the name comes from the
            // key name and the executable from the first part of the unregister command.
            var serviceName = serviceKey.GetLocalName();
            var unregisterCommand = serviceKey.GetValue<string>(UNREGISTER_COMMAND);

            var controller = new NTServiceController();
            var executable = controller.ParseServiceCommand(unregisterCommand).Item1;
            
            // Legacy records are always SelfRegister with no dependencies.
            var information = new ServiceInformation(serviceName, executable)
            {
                RegistrationType = Installer.InstallTools.RegistrationType.SelfRegister,
                StartupType = GetStandardServiceStartupType(serviceName),
                UnregisterCommand = unregisterCommand,
                Dependencies = new string[0]
            };

            return information;
        }

        /// <summary>
        /// Startup type for legacy records chosen by name: one listed name gets DELAYED, the other
        /// listed names MANUAL, and every other name AUTO.
        /// </summary>
        private static string GetStandardServiceStartupType(string serviceName)
        {
            var startupType = "AUTO";
            switch (serviceName)
            {
                case "IONRS":
                    startupType = "DELAYED";
                    break;
                case "PMLMK":
                case "LANVARIAAlertMonitor":
                case "PMLCM":
                case "PMLOPC":
                case "PQDIFExporter":
                case "SWMDBUS":
                    startupType = DefaultStartupType;
                    break;
            }

            return startupType;
        }
        
        /// <summary>
        /// Without a stored type, a service with an unregister command is SelfRegister and one
        /// without is DotNet.
        /// </summary>
        private static RegistrationType RegistrationType(RegistryKey serviceKey, string serviceName)
        {
            RegistrationType registrationType;
            var registrationTypeString = serviceKey.GetValue<string>(REGISTRATION_TYPE, null);
            if (registrationTypeString != null)
            {
                // Case-sensitive, and numeric strings are accepted too, e.g. "1" gives DotNet; any
                // other unknown text throws.
                if (!System.Enum.TryParse(registrationTypeString, out registrationType))
                {
                    throw new InvalidOperationException(
                        $"Unknown service registration type for {serviceName}: {registrationTypeString}.");
                }
            }
            else
            {
                var unregisterCommand = serviceKey.GetValue<string>(UNREGISTER_COMMAND, null);
                registrationType = string.IsNullOrWhiteSpace(unregisterCommand) ? Installer.InstallTools.RegistrationType.DotNet : Installer.InstallTools.RegistrationType.SelfRegister;
            }
            return registrationType;
        }
        
        /// <summary>
        /// Return all service names that have been registered.
        /// </summary>
        private IEnumerable<string> GetRegisteredServiceNames()
        {
            // Stays empty when the metadata key is missing, so listing all services then returns
            // an empty list.
            var serviceNames = new string[0];
            RegistryKeyAction(SERVICE_METADATA_SUB_KEY, serviceMetadataKey =>
            {
                if (serviceMetadataKey != null) serviceNames = serviceMetadataKey.GetSubKeyNames();
            });

            return serviceNames;
        }

        /// <summary>
        /// Open a registry sub-key.
        /// </summary>
        /// <param name="subKeyPath">Sub-key path or null, for root.</param>
        /// <returns>Open registry key.</returns>
        /// <exception cref="InvalidOperationException">If registry root does not exist.</exception>
        private RegistryKey GetRegistryKey(string subKeyPath = null)
        {
            // Keys are read under HKEY_LOCAL_MACHINE. The root handle is closed on return, while
            // the returned sub-key has its own handle and stays usable.
            using (var registryRoot = Registry.LocalMachine.OpenSubKey(RegistryRoot))
            {
                if (registryRoot == null)
                {
                    throw new InvalidOperationException($"Registry root key does not exist: {RegistryRoot}.");
                }

                // A null path opens the root itself. The sub-key is opened writable, and null is
                // returned when it does not exist.
                return registryRoot.OpenSubKey(subKeyPath ?? string.Empty, true);
            }
        }

        /// <summary>
        /// Open a registry key and perform actions.
        /// </summary>
        /// <param name="subKeyPath">Subkey path or null, for root.</param>
        /// <param name="keyAction">Action to perform on the opened key.</param>
        private void RegistryKeyAction(string subKeyPath, Action<RegistryKey> keyAction)
        {
            // The key is disposed once the action returns, so callbacks must not keep it; they
            // also receive null for a missing sub-key.
            using (var registryKey = GetRegistryKey(subKeyPath))
            {
                keyAction(registryKey);
            }
        }
    }
}
