namespace Installer.InstallTools
{
    /// <summary>
    /// Handler for service executables that register themselves: the executable is run with the
    /// register switch ("-Service", or the service's RegisterCommand when set) and unregistered
    /// with "-UnregServer", each followed by the service's registration options.
    /// </summary>
    public class SelfRegisteringServiceHandler : ServiceHandlerBase
    {
        private const string RegisterSwitch = "-Service";
        private const string UnregisterSwitch = "-UnregServer";

        public SelfRegisteringServiceHandler(ServiceInformation information, ServiceInformationStore store, IServiceFormatter formatter)
            : base(information, store, formatter)
        {}

        protected override void PerformRegistration()
        {
            var registerSwitch = string.IsNullOrWhiteSpace(Service.RegisterCommand) ? RegisterSwitch : Service.RegisterCommand;
            RunRegistrationCommand(Service.Executable, $"{registerSwitch} {Service.RegisterCommandOptions}".Trim());
        }

        /// <summary>
        /// UnregisterCommand is assigned before the base call, so the stored metadata holds the
        /// command that removes the service.
        /// </summary>
        protected override void SetServiceMetadata()
        {
            Service.UnregisterCommand = $"\"{Service.Executable}\" {UnregisterSwitch} {Service.RegisterCommandOptions}".Trim();
            base.SetServiceMetadata();
        }
    }
}
