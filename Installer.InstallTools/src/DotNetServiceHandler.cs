/*
 * Registers a .NET service by running InstallUtil.exe from the .NET directory with an
 * instance-name switch. It also builds a matching uninstall command line and stores it on the
 * service record before the base metadata step runs. Custom commands and extra options are
 * rejected for this registration type.
 */
using System;
using System.IO;

namespace Installer.InstallTools
{
    public class DotNetServiceHandler : ServiceHandlerBase
    {
        public DotNetServiceHandler(ServiceInformation information, ServiceInformationStore store, IServiceFormatter formatter)
            : base(information, store, formatter)
        {}

        protected override void PerformRegistration()
        {
            // Any non-blank option or custom command throws before anything is run. Only the
            // generated InstallUtil command line is used.
            if (!string.IsNullOrWhiteSpace(Service.RegisterCommandOptions))
            {
                throw new InvalidOperationException(".NET service registrations do not support additional options.");
            }
            if (!string.IsNullOrWhiteSpace(Service.RegisterCommand))
            {
                throw new InvalidOperationException(".NET service registrations do not support custom registration command.");
            }

            var installUtilPath = GetInstallUtilCommand();
            // Options that are not blank were already rejected above, so this value is at most
            // blank text placed ahead of the service switches.
            var commandOptions = Service.RegisterCommandOptions ?? string.Empty;
            // For example, Name "Svc" and Executable C:\a.exe give /ServiceHostInstanceName=Svc /i
            // "C:\a.exe".
            var service = $"/ServiceHostInstanceName={Service.Name} /i \"{Service.Executable}\"";
            var registerCommandArgs = $"{commandOptions} {service}";
            RunRegistrationCommand(installUtilPath, registerCommandArgs);
        }

        protected override void SetServiceMetadata()
        {
            var installUtilPath = GetInstallUtilCommand();
            var service = $"/ServiceHostInstanceName={Service.Name} /u \"{Service.Executable}\"";
            // The tool path is quoted because the .NET directory may contain spaces. The command
            // is assigned before base.SetServiceMetadata is called, so the base step sees the
            // generated value.
            Service.UnregisterCommand = $"\"{installUtilPath}\" {service}";
            base.SetServiceMetadata();
        }

        private static string GetInstallUtilCommand()
        {
            return Path.Combine(Utilities.GetDotNetDirectory(), "InstallUtil.exe");
        }
    }
}
