using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

namespace Installer.InstallTools
{
    /// <summary>
    /// Common service handler functionality that is used by the installers.
    /// </summary>
    public abstract class ServiceHandlerBase : IServiceHandler
    {
        /// <summary>
        /// These are the values sc.exe takes after "start="; ConvertServiceStartupType maps the
        /// startup type strings kept in ServiceInformation onto them.
        /// </summary>
        private const string START_AUTO = "auto";
        private const string START_MANUAL = "demand";
        private const string START_DISABLED = "disabled";
        private const string START_DELAYED = "delayed-auto";

        /// <summary>
        /// Every configuration step below runs this utility as a separate process, and a step fails
        /// when its exit code fails the RunExecutable check.
        /// </summary>
        protected const string ServiceControlUtility = "%systemroot%\\system32\\sc.exe";

        protected static readonly NTServiceController ServiceController = new NTServiceController();
        protected static readonly WinUtilities Utilities = new WinUtilities();

        public ServiceInformation Service { get; }

        protected ServiceInformationStore Store { get; }

        protected IServiceFormatter Formatter { get; }
        
        /// <summary>
        /// Initializes the service handler members.
        /// </summary>
        /// <param name="information"><see cref="ServiceInformation"/> object.</param>
        /// <param name="store"><see cref="ServiceInformationStore"/> object.</param>
        /// <param name="formatter"><see cref="IServiceFormatter"/> implementation.</param>
        protected ServiceHandlerBase(ServiceInformation information,
                                    ServiceInformationStore store,
                                    IServiceFormatter formatter)
        {
            // Only information and store are required; a null formatter falls back to
            // DefaultServiceFormatter.
            if (information == null) throw new ArgumentNullException(nameof(information));
            if (store == null) throw new ArgumentNullException(nameof(store));

            Service = information;
            Store = store;
            Formatter = formatter ?? new DefaultServiceFormatter();
        }

        /// <summary>
        /// Register and update service metadata.
        /// </summary>
        /// <exception cref="Exception">If service could not be registered.</exception>
        public void Install()
        {
            // Validation runs before anything touches the system, so a missing executable fails
            // with no service created.
            ValidateServiceInformation(Service);

            // Registration is skipped when the service already exists, so rerunning Install
            // reapplies dependencies, display name, description and metadata to the existing
            // service.
            RegisterService();
            SetDependencies();
            SetDisplayName();
            SetDescription();
            // Metadata is written last, so a throw in any sc.exe step leaves no new registry
            // record for the service.
            SetServiceMetadata();
        }

        /// <summary>
        /// Unregister and update service metadata.
        /// </summary>
        /// <exception cref="Exception">If service could not be unregistered.</exception>
        public void Uninstall()
        {
            // Metadata is removed only after the unregister command succeeds; if it throws, the
            // stored UnregisterCommand is still there for a retry.
            UnregisterService();
            RemoveServiceMetadata();
        }

        /// <summary>
        /// Register a service.
        /// </summary>
        /// <exception cref="Exception">If service could not be registered.</exception>
        protected void RegisterService()
        {
            // An already registered service is left as it is, which makes registration safe to
            // repeat.
            if (Exists()) return;

            PerformRegistration();
        }

        /// <summary>
        /// Start the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        /// <exception cref="Exception">If service could not start.</exception>
        public void Start(int timeoutSeconds)
        {
            // The controller reports failure as a non-empty message rather than by throwing; null
            // or empty means success.
            var result = ServiceController.StartServiceWithTimeout(Service.Name, timeoutSeconds);
            if (!string.IsNullOrEmpty(result))
            {
                throw new InvalidOperationException($"Service {Service.Name}: {result}");
            }
        }

        /// <summary>
        /// Stop the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        /// <exception cref="Exception">If service could not stop.</exception>
        public void Stop(int timeoutSeconds)
        {
            var result = ServiceController.StopServiceWithTimeout(Service.Name, timeoutSeconds);
            if (!string.IsNullOrEmpty(result))
            {
                throw new InvalidOperationException($"Service {Service.Name}: {result}");
            }
        }

        /// <summary>
        /// Restart the service.
        /// </summary>
        /// <param name="timeoutSeconds">Timeout in seconds.</param>
        /// <exception cref="Exception">If service could not restart.</exception>
        public void Restart(int timeoutSeconds)
        {
            var result = ServiceController.RestartServiceWithTimeout(Service.Name, timeoutSeconds);
            if (!string.IsNullOrEmpty(result))
            {
                throw new InvalidOperationException($"Service {Service.Name}: {result}");
            }
        }

        /// <summary>
        /// Check if the service is running.
        /// </summary>
        public bool IsRunning()
        {
            return Utilities.IsServiceRunning(Service.Name);
        }

        /// <summary>
        /// Set the service startup type to its initial startup value.
        /// </summary>
        /// <exception cref="Exception">If service startup type couldn't be set.</exception>
        public void Enable()
        {
            // A null or unrecognised Service.StartupType makes SetStartupType throw here.
            SetStartupType(Service.StartupType);
        }

        /// <summary>
        /// Disable the service.
        /// </summary>
        /// <exception cref="Exception">If service startup type couldn't be set.</exception>
        public void Disable()
        {
            SetStartupType(START_DISABLED);
        }

        /// <summary>
        /// Set the startup type of a service.
        /// </summary>
        /// <param name="startupType">One of the startup types.</param>
        /// <exception cref="Exception">If service startup could not be set.</exception>
        protected void SetStartupType(string startupType)
        {
            // Unrecognised input yields null and is rejected before sc.exe runs.
            var standardStartType = ConvertServiceStartupType(startupType);
            if (standardStartType == null)
            {
                throw new InvalidOperationException($"Unrecognized startup type: {startupType}. ");
            }

            // sc.exe needs the space after "start="; e.g. service "Foo" with "Automatic" gives:
            // config Foo start= auto.
            var success = RunExecutable(ServiceControlUtility,
                                        string.Format("config {0} start= {1}",
                                                        Service.Name,
                                                        standardStartType));
            if (!success) throw new InvalidOperationException($"Could not set startup type for service {Service.Name}.");
        }

        /// <summary>
        /// Check if a service exists (is registered).
        /// </summary>
        /// <returns>True, if service exists; false otherwise.</returns>
        public bool Exists()
        {
            return ServiceController.ServiceExists(Service.Name);
        }

        /// <summary>
        /// Check if the service is set to auto-start (auto-start, delayed auto-start).
        /// </summary>
        /// <returns>True, if service is set to start automatically; false otherwise.</returns>
        public bool AutoStart()
        {
            // Values starting with AUTO or DELAY count; e.g. "Automatic" and "Delayed" return
            // true, "Manual" returns false.
            var startupType = ConvertServiceStartupType(Service.StartupType);
            return startupType == START_AUTO || startupType == START_DELAYED;
        }

        /// <summary>
        /// Set depdendent services.
        /// </summary>
        /// <exception cref="Exception">If dependencies could not be set.</exception>
        protected virtual void SetDependencies()
        {
            SetDependencies(Service.Dependencies);
        }
        
        /// <summary>
        /// Set depdendent services.
        /// </summary>
        /// <param name="dependencies">List of dependent services.</param>
        /// <exception cref="Exception">If dependencies could not be set.</exception>
        protected void SetDependencies(IEnumerable<string> dependencies)
        {
            // Null leaves the current dependencies untouched.
            if (dependencies == null) return;
            
            int notUsed;
            // Numeric entries are installer order values read by
            // ServiceInformationStartupComparer, not service names, so they are dropped; e.g.
            // {"A", "2"} becomes "A".
            dependencies = dependencies.Where(d => !int.TryParse(d, out notUsed));
            
            var depString = string.Join("/", dependencies);
            // If nothing is left (empty list, or only numeric entries), the current dependencies
            // are not changed.
            if (string.IsNullOrWhiteSpace(depString)) return;

            var success = RunExecutable(ServiceControlUtility,
                                        string.Format("config {0} depend= {1}",
                                                        Service.Name,
                                                        depString));
            if (!success) throw new InvalidOperationException($"Could not set dependencies for service {Service.Name}.");
        }

        /// <summary>
        /// Startup new process to a given command and arugments, wait for it to exit, and return its exit code.
        /// </summary>
        /// <param name="command">Executable to run.</param>
        /// <param name="args">Arguments to pass to the executable.</param>
        /// <param name="exitCodeLimit">Success exit code limit.</param>
        /// <returns>True, if executable ran sucessfully; false otherwise.</returns>
        protected static bool RunExecutable(string command, string args, int exitCodeLimit = 1)
        {
            // All callers in this class use the default limit of 1.
            return Utilities.RunExecutableWithExitCode(command, args, exitCodeLimit);
        }
        
        /// <summary>
        /// Set descrption for a service.
        /// </summary>
        /// <exception cref="Exception">If service description could not be set.</exception>
        protected virtual void SetDescription()
        {
            // A blank description is skipped, so an existing description is not overwritten.
            if (string.IsNullOrWhiteSpace(Service.Description)) return;

            // The quotes keep a description with spaces together as one argument.
            var success = RunExecutable(ServiceControlUtility,
                                        string.Format("description {0} \"{1}\"",
                                                        Service.Name,
                                                        Service.Description));
            if (!success) throw new InvalidOperationException($"Could not set description for service {Service.Name}.");
        }

        /// <summary>
        /// Set display name for a service.
        /// </summary>
        /// <exception cref="Exception">If service display name could not be set.</exception>
        protected virtual void SetDisplayName()
        {
            // The display name always comes from the formatter, never straight from
            // Service.DisplayName, so an IServiceFormatter decides what users see.
            var displayName = Formatter.FormatDisplayName(Service);
            var success = RunExecutable(ServiceControlUtility,
                                        string.Format("config {0} DisplayName= \"{1}\"",
                                                        Service.Name,
                                                        displayName));
            if (!success) throw new InvalidOperationException($"Could not set display name for service {Service.Name}.");
        }

        /// <summary>
        /// Register service.
        /// </summary>
        protected abstract void PerformRegistration();

        /// <summary>
        /// Register service using a command and arguments passed to it.
        /// </summary>
        /// <param name="command">Registration command.</param>
        /// <param name="args">Arguments to pass to registration command.</param>
        /// <exception cref="Exception">If service could not be registered.</exception>
        protected virtual void RunRegistrationCommand(string command, string args)
        {
            var success = RunExecutable(command, args);
            if (!success) throw new InvalidOperationException($"Could not register service {Service.Name}.");
        }
        
        /// <summary>
        /// Unregister service.
        /// </summary>
        /// <exception cref="Exception">If service could not be unregistered.</exception>
        protected void UnregisterService()
        {
            // Throwing here also stops Uninstall before it removes metadata, so metadata is never
            // dropped for a service that was not unregistered.
            if (string.IsNullOrWhiteSpace(Service.UnregisterCommand))
            {
                throw new InvalidOperationException($"Missing unregister command for service {Service.Name}.");
            }

            // The stored command is a single string; Item1 is the executable and Item2 its
            // arguments.
            var parts = ServiceController.ParseServiceCommand(Service.UnregisterCommand);
            var success = RunExecutable(parts.Item1, parts.Item2);
            if (!success) throw new InvalidOperationException($"Could not unregister service {Service.Name}.");
        }

        /// <summary>
        /// Validate the service information and throw exceptions in case of an issue.
        /// </summary>
        /// <param name="service">Service to evaluate.</param>
        /// <exception cref="Exception">If any issue was discovered.</exception>
        protected virtual void ValidateServiceInformation(ServiceInformation service)
        {
            // Only the file's presence is checked; a relative path resolves against the current
            // working directory.
            if (!System.IO.File.Exists(service.Executable))
            {
                throw new InvalidOperationException($"Service executable not found for service {service.Name}: \"{service.Executable}\".");
            }
        }

        /// <summary>
        /// Set service metadata.
        /// </summary>
        protected virtual void SetServiceMetadata() { Store.UpdateServiceInformation(Service); }

        /// <summary>
        /// Clear service metadata.
        /// </summary>
        protected virtual void RemoveServiceMetadata() { Store.RemoveServiceInformation(Service.Name); }

        /// <summary>
        /// Convert a parameter to standard start option.
        /// </summary>
        protected static string ConvertServiceStartupType(string input)
        {
            string standardStartType = null;

            // Null is handled like empty input and ends up unrecognised (null).
            input = input ?? string.Empty;
            // AUTO, DISABLE and DELAY are prefix matches, ignoring case; MANUAL must match
            // exactly. E.g. "auto", "disabled" and "delayed-auto" map to themselves, but "demand"
            // returns null.
            if (input.StartsWith("AUTO", StringComparison.OrdinalIgnoreCase))
            {
                standardStartType = START_AUTO;
            }
            else if (string.Compare(input, "MANUAL", StringComparison.OrdinalIgnoreCase) == 0)
            {
                standardStartType = START_MANUAL;
            }
            else if (input.StartsWith("DISABLE", StringComparison.OrdinalIgnoreCase))
            {
                standardStartType = START_DISABLED;
            }
            else if (input.StartsWith("DELAY", StringComparison.OrdinalIgnoreCase))
            {
                standardStartType = START_DELAYED;
            }

            return standardStartType;
        }

    }
}
