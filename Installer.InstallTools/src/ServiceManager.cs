/*
 * Keeps a process-wide list of services to register and drives their install, removal, start,
 * stop, enable, disable and verification. Register* calls validate records and append them to the
 * static list. InstallRegisteredServices and VerifyRegisteredServices walk that list, while the
 * *Installed* methods read records back from a ServiceInformationStore under the registry root.
 * Each record becomes a handler chosen by its registration type. Each per-service action runs in a
 * try/catch that logs and continues, so one failing service makes the method return false without
 * stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Installer.InstallerUtil;
using GlobalLog = Installer.InstallerUtil.GlobalLog;

namespace Installer.InstallTools
{
    public sealed class ServiceManager
    {
        /// <summary>
        /// Static, so every ServiceManager instance shares the same registrations until
        /// ClearRegisteredServices is called.
        /// </summary>
        private static readonly List<ServiceInformation> RegisteredServices = new List<ServiceInformation>();

        /// <summary>
        /// Cleared on every add, so the next visit or sorted read sorts the list again.
        /// </summary>
        private static bool _isRegisteredServiceListSorted = false;

        private static string _registryRoot;

        private static string RegistryRoot
        {
            // Every method that opens a ServiceInformationStore goes through this getter. Calling
            // one of them before SetRegistryRoot or InitializeServiceManager throws
            // InvalidOperationException.
            get 
            {
                if (string.IsNullOrWhiteSpace(_registryRoot))
                {
                    throw new InvalidOperationException("The registry root has not been set. The SetRegistryRoot method must be called first.");
                }
                return _registryRoot; 
            }
            set { _registryRoot = value; }
        }

        /// <summary>
        /// Only InitializeServiceManager assigns this field. Until then, handlers are built with a
        /// null formatter.
        /// </summary>
        private static IServiceFormatter _formatter;

        /// <summary>
        /// Throws ArgumentNullException for a blank path, including whitespace-only text. Otherwise
        /// it always returns true.
        /// </summary>
        public bool SetRegistryRoot(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException(nameof(path));
            }
            RegistryRoot = path;
            return true;
        }

        /// <summary>
        /// Sets both pieces of shared state: the registry root and a formatter built from the
        /// manufacturer and product name.
        /// </summary>
        public bool InitializeServiceManager(string registryRoot, string manufacturer, string productName)
        {
            SetRegistryRoot(registryRoot);
            _formatter = new VendorSpecificServiceFormatter(manufacturer, productName);
            return true;
        }

        public bool RegisterService(string serviceName, string executable, string startupType, string dependencies,
            string registrationOptions)
        {
            // Dependencies arrive as one string and are split by
            // ServiceInformationStore.ParseDependencies before the record is stored.
            var service = new ServiceInformation(serviceName, executable)
            {
                RegistrationType = RegistrationType.SelfRegister,
                Dependencies = ServiceInformationStore.ParseDependencies(dependencies),
                RegisterCommandOptions = registrationOptions,
                StartupType = startupType
            };
            // Throws, rather than returning false, when validation fails, so the log line below is
            // only written for accepted records.
            AddServiceRegistration(service);
            LogAction($"Registered service: {serviceName}");
            return true;
        }

        public bool RegisterDotNetService(string serviceName, string executable, string startupType, string dependencies, 
            string registrationOptions, string displayName, string description)
        {
            var service = new ServiceInformation(serviceName, executable)
            {
                RegistrationType = RegistrationType.DotNet,
                Dependencies = ServiceInformationStore.ParseDependencies(dependencies),
                RegisterCommandOptions = registrationOptions,
                StartupType = startupType,
                DisplayName = displayName,
                Description = description
            };
            AddServiceRegistration(service);
            LogAction($"Registered .NET service: {serviceName}");
            return true;
        }

        public bool RegisterCustomService(string serviceName, string executable, string startupType, string dependencies,
            string registerCommand, string unregisterCommand, string displayName, string description)
        {
            var service = new ServiceInformation(serviceName, executable)
            {
                RegistrationType = RegistrationType.Custom,
                Dependencies = ServiceInformationStore.ParseDependencies(dependencies),
                RegisterCommand = registerCommand,
                UnregisterCommand = unregisterCommand,
                StartupType = startupType,
                DisplayName = displayName,
                Description = description
            };
            AddServiceRegistration(service);
            LogAction($"Registered custom service: {serviceName}");
            return true;
        }

        /// <summary>
        /// Works on the in-memory registration list in startup order, not on what the store already
        /// holds.
        /// </summary>
        public bool InstallRegisteredServices()
        {
            return VisitRegisteredServiceHandlers(handler =>
            {
                LogAction($"Installing service: {handler.Service.Name}");
                handler.Install();
            }, "Could not install service: {0}");
        }

        public bool RemoveInstalledServices()
        {
            // false asks for reverse startup order, so services are removed in the opposite order
            // from the one they start in.
            return VisitInstalledServiceHandlers(false,
                handler =>
                {
                    LogAction($"Removing service: {handler.Service.Name}");
                    handler.Uninstall();
                }, "Could not remove service: {0}");
        }

        /// <summary>
        /// Names are separated by '/'. For example, "A/B" handles A and then B. A blank list
        /// returns true without opening a store.
        /// </summary>
        public bool RemoveService(string serviceNameList, int stopTimeoutSeconds)
        {
            var result = true;

            if (string.IsNullOrWhiteSpace(serviceNameList))
            {
                return result;
            }

            var serviceNames = serviceNameList.Split('/');
            var store = new ServiceInformationStore(RegistryRoot);

            foreach (var serviceName in serviceNames)
            {
                // Each name gets its own wrapper, so a failure on A is logged and B is still
                // processed. &= keeps the result false once any name fails.
                result &= SafeActionWrapper(() =>
                {
                    LogAction($"Removing service: {serviceName}");
                    var serviceInformation = store.GetServiceInformation(serviceName);
                    // A name the store does not know is skipped and still counts as success.
                    if (serviceInformation == null)
                    {
                        return;
                    }
                    var handler = GetServiceHandler(serviceInformation);
                    // The service is stopped before it is uninstalled, using the caller's timeout.
                    handler.Stop(stopTimeoutSeconds);
                    handler.Uninstall();
                }, "Could not remove service: {0}", serviceName);
            }
            return result;
        }

        public bool StartService(string serviceNameList, int startTimeoutSeconds)
        {
            var result = true;

            if (string.IsNullOrWhiteSpace(serviceNameList))
            {
                return result;
            }

            var serviceNames = serviceNameList.Split('/');
            var store = new ServiceInformationStore(RegistryRoot);

            foreach (var serviceName in serviceNames)
            {
                result &= SafeActionWrapper(() =>
                {
                    LogAction($"Starting service: {serviceName}");
                    var serviceInformation = store.GetServiceInformation(serviceName);
                    if (serviceInformation == null)
                    {
                        return;
                    }
                    GetServiceHandler(serviceInformation).Start(startTimeoutSeconds);
                }, "Could not start service: {0}.", serviceName);
            }
            return result;
        }

        public bool StopService(string serviceNameList, int stopTimeoutSeconds)
        {
            var result = true;

            if (string.IsNullOrWhiteSpace(serviceNameList))
            {
                return result;
            }

            var serviceNames = serviceNameList.Split('/');
            var store = new ServiceInformationStore(RegistryRoot);

            foreach (var serviceName in serviceNames)
            {
                result &= SafeActionWrapper(() =>
                {
                    LogAction($"Stopping service: {serviceName}");
                    var serviceInformation = store.GetServiceInformation(serviceName);
                    if (serviceInformation == null)
                    {
                        return;
                    }
                    GetServiceHandler(serviceInformation).Stop(stopTimeoutSeconds);
                }, "Could not stop service: {0}", serviceName);
            }
            return result;
        }

        public bool StopInstalledServices(int timeoutSeconds)
        {
            // Stopping uses reverse startup order, the same order removal uses.
            return VisitInstalledServiceHandlers(false, handler =>
            {
                LogAction($"Stopping service: {handler.Service.Name}");
                handler.Stop(timeoutSeconds);
            }, "Could not stop service: {0}");
        }


        public bool StartInstalledServices(int timeoutSeconds)
        {
            return VisitInstalledServiceHandlers(true, handler =>
            {
                // Only services whose handler reports AutoStart are started. Others are skipped
                // without a log line.
                if (!handler.AutoStart())
                {
                    return;
                }
                LogAction($"Starting service: {handler.Service.Name}");
                handler.Start(timeoutSeconds);
            }, "Could not start service: {0}");
        }

        public bool DisableInstalledServices()
        {
            // Disabling runs in reverse startup order, while enabling below runs in startup order.
            return VisitInstalledServiceHandlers(false, handler =>
            {
                LogAction($"Disabling service: {handler.Service.Name}");
                handler.Disable();
            }, "Could not disable service: {0}");
        }

        public bool EnableInstalledServices()
        {
            return VisitInstalledServiceHandlers(true, handler =>
            {
                LogAction($"Enabling service: {handler.Service.Name}");
                handler.Enable();
            }, "Could not enable service: {0}");
        }

        public bool VerifyRegisteredServices()
        {
            var verified = true;
            // verified is captured by the lambda and set to false for any missing service. success
            // is false only when a visit threw.
            var success = VisitRegisteredServiceHandlers(handler =>
            {
                if (!handler.Exists())
                {
                    verified = false;
                    LogWarning($"Registered service {handler.Service.Name} was not found.");
                }
            }, "Could not verify registered service: {0}");
            return verified && success;
        }

        public bool VerifyInstalledServices(bool checkIfRunning)
        {
            var verified = true;
            var success = VisitInstalledServiceHandlers(true, handler =>
            {
                if (!handler.Exists())
                {
                    verified = false;
                    LogWarning($"Installed service {handler.Service.Name} was not found.");
                    return;
                }
                // The running check applies only when requested, and only to auto-start services.
                // A service that exists but is stopped passes when it is not auto-start.
                if (checkIfRunning && handler.AutoStart() && !handler.IsRunning())
                {
                    verified = false;
                    LogWarning($"Installed service {handler.Service.Name} is not running.");
                }
            }, "Could not verify installed service: {0}");
            return verified && success;
        }

        public bool LogServiceStatus()
        {
            // && short-circuits: if the registration log step returns false, the install status is
            // not logged at all.
            return LogServiceRegistrationStatus() && LogServiceInstallStatus();
        }

        public bool LogServiceRegistrationStatus()
        {
            var status = new List<string> { "Registered Service Status" };
            var result = VisitRegisteredServices(service =>
            {
                status.Add(service.ToString());
            });
            GlobalLog.Log(GlobalLog.LogLevel.Info, string.Join(Environment.NewLine, status));
            return result;
        }

        public bool LogServiceInstallStatus()
        {
            // Reading RegistryRoot here throws if no root has been set, before any status is
            // gathered.
            var status = new List<string> { $"Installed Service Status ({RegistryRoot})" };
            var result = VisitInstalledServices(true, service =>
            {
                status.Add(service.ToString());
            });
            GlobalLog.Log(GlobalLog.LogLevel.Info, string.Join(Environment.NewLine, status));
            return result;
        }

        public static IEnumerable<ServiceInformation> GetRegisteredServices(bool sorted)
        {
            if (sorted)
            {
                SortRegisteredServiceList();
            }

            // Returns a read-only snapshot of the current list. Services registered later do not
            // appear in it.
            var result = new List<ServiceInformation>();
            foreach (var service in RegisteredServices)
            {
                result.Add(service);
            }
            return result.AsReadOnly();
        }

        public static void ClearRegisteredServices()
        {
            RegisteredServices.Clear();
        }

        private void AddServiceRegistration(ServiceInformation information)
        {
            // Validation runs first, so a rejected record never reaches the list and leaves the
            // sorted flag unchanged.
            ValidateServiceInformation(information);
            RegisteredServices.Add(information);
            _isRegisteredServiceListSorted = false;
        }

        private void ValidateServiceInformation(ServiceInformation information)
        {
            if (information == null)
            {
                throw new ArgumentNullException(nameof(information));
            }
            if (string.IsNullOrWhiteSpace(information.StartupType))
            {
                throw new ArgumentException("Service must have a startup type.");
            }
            // A matching name raises this only when the executable differs.
            if (IsServiceRegistered(information))
            {
                throw new InvalidOperationException($"Service {information.Name} is already registered.");
            }
        }

        private static bool IsServiceRegistered(ServiceInformation serviceInformation)
        {
            // Names and executables are compared ignoring case. A second registration with the
            // same name and the same executable passes this check and is added again.
            return RegisteredServices.Any(s => s.Name.Equals(serviceInformation.Name, StringComparison.OrdinalIgnoreCase)
                           && !s.Executable.Equals(serviceInformation.Executable, StringComparison.OrdinalIgnoreCase));
        }

        private static void SortRegisteredServiceList()
        {
            // Skips the sort while the flag is still set from an earlier call.
            if (_isRegisteredServiceListSorted)
            {
                return;
            }

            RegisteredServices.SortForStartup();
            _isRegisteredServiceListSorted = true;
        }

        private static bool VisitRegisteredServices(Action<ServiceInformation> visitor, string errorFormat = null)
        {
            var result = true;
            // The shared list is sorted in place before every visit, so visitors always see
            // startup order.
            SortRegisteredServiceList();
            foreach (var service in RegisteredServices)
            {
                try
                {
                    visitor(service);
                }
                catch (Exception ex)
                {
                    // A caller-supplied format replaces the default message. Either way the
                    // service name fills {0}.
                    var format = errorFormat ?? "Processing registered service: {0}";
                    GlobalLog.Log(GlobalLog.LogLevel.Error, ex, format, service.Name);
                    result = false;
                }
            }
            return result;
        }

        private bool VisitRegisteredServiceHandlers(Action<IServiceHandler> visitor, string errorFormat = null)
        {
            return VisitRegisteredServices(service =>
            {
                var handler = GetServiceHandler(service);
                visitor(handler);
            }, errorFormat);
        }

        /// <summary>
        /// The store is read fresh on each call, copied, and sorted for startup. It is reversed
        /// when startupOrder is false.
        /// </summary>
        private bool VisitInstalledServices(bool startupOrder, Action<ServiceInformation> visitor, string errorFormat = null)
        {
            var result = true;
            var store = new ServiceInformationStore(RegistryRoot);
            var installedServices = new List<ServiceInformation>(store.GetServiceInformation());
            installedServices.SortForStartup();
            if (!startupOrder)
            {
                installedServices.Reverse();
            }
            foreach (var service in installedServices)
            {
                try
                {
                    visitor(service);
                }
                catch (Exception ex)
                {
                    var format = errorFormat ?? "Processing installed service: {0}";
                    GlobalLog.Log(GlobalLog.LogLevel.Error, ex, format, service.Name);
                    result = false;
                }
            }
            return result;
        }

        private bool VisitInstalledServiceHandlers(bool startupOrder, Action<IServiceHandler> visitor, string errorFormat = null)
        {
            return VisitInstalledServices(startupOrder, service =>
            {
                // Handler construction happens inside the visited action, so an unknown
                // registration type or a rejected custom record is logged per service instead of
                // aborting the loop.
                var handler = GetServiceHandler(service);
                visitor(handler);
            }, errorFormat);
        }

        private IServiceHandler GetServiceHandler(ServiceInformation serviceInformation)
        {
            // A new store is opened for each handler, using the current registry root.
            var store = new ServiceInformationStore(RegistryRoot);
            switch (serviceInformation.RegistrationType)
            {
                case RegistrationType.SelfRegister:
                    return new SelfRegisteringServiceHandler(serviceInformation, store, _formatter);
                case RegistrationType.DotNet:
                    return new DotNetServiceHandler(serviceInformation, store, _formatter);
                case RegistrationType.Custom:
                    return new CustomServiceHandler(serviceInformation, store, _formatter);
                default:
                    // Any registration type not listed above throws. Callers wrap this call in a
                    // try/catch that logs the error.
                    throw new ArgumentOutOfRangeException(nameof(serviceInformation),
                        $"Unknown registration type: {serviceInformation.RegistrationType}.");
            }
        }

        /// <summary>
        /// Turns any exception from action into a logged error, using errorFormat filled with
        /// errorArgs, and a false result.
        /// </summary>
        private static bool SafeActionWrapper(Action action, string errorFormat, params object[] errorArgs)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                GlobalLog.Log(GlobalLog.LogLevel.Error, ex, errorFormat, errorArgs);
                return false;
            }
        }

        private static void LogAction(string msg)
        {
            GlobalLog.Log("ServiceManager", GlobalLog.LogLevel.Info, msg, (XElement)null);
        }

        private static void LogWarning(string msg)
        {
            // Warnings are written at the Error log level.
            GlobalLog.Log("ServiceManager", GlobalLog.LogLevel.Error, msg, (XElement)null);
        }
    }
}
