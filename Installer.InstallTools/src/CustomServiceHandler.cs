/*
 * Registers a service by running a caller-supplied command. The constructor rejects records that
 * lack a register or an unregister command. At registration time, the register command is split
 * into a program and its arguments, and both are passed to RunRegistrationCommand.
 */
using System;

namespace Installer.InstallTools
{
    public class CustomServiceHandler : ServiceHandlerBase
    {
        /// <summary>
        /// Both commands are checked here, so a handler is never built for a custom record that is
        /// missing either one. A blank command throws ArgumentException.
        /// </summary>
        public CustomServiceHandler(ServiceInformation information, ServiceInformationStore store, IServiceFormatter formatter)
            : base(information, store, formatter)
        {
            if (string.IsNullOrWhiteSpace(information.RegisterCommand))
            {
                throw new ArgumentException("Custom service registrations must provide a register command");
            }
            if (string.IsNullOrWhiteSpace(information.UnregisterCommand))
            {
                throw new ArgumentException("Custom service registrations must provide an unregister command");
            }
        }

        protected override void PerformRegistration()
        {
            // Service may have changed since construction, so the command is checked again before
            // it is parsed.
            if (string.IsNullOrWhiteSpace(Service.RegisterCommand))
            {
                throw new InvalidOperationException($"No registration command defined for service {Service.Name}.");
            }

            // Item1 is passed to RunRegistrationCommand as the command and Item2 as its arguments.
            Tuple<string, string> customCommand = ServiceController.ParseServiceCommand(Service.RegisterCommand);
            RunRegistrationCommand(customCommand.Item1, customCommand.Item2);
        }
    }
}
