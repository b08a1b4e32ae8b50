using System;
using System.Linq;
using System.ServiceProcess;

namespace Installer.InstallTools
{
    /// <summary>
    /// Starts, stops and looks up Windows services. The Start/Stop/Restart methods report failure
    /// as text instead of throwing: an empty string means success.
    /// </summary>
    public class NTServiceController
    {
        public string StartServiceWithTimeout(string serviceName, int timeoutSeconds)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        if (controller.Status != ServiceControllerStatus.StartPending)
                        {
                            controller.Start();
                        }
                        controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeoutSeconds));
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return string.Format("Could not start service {0}: {1}", serviceName, ex.Message);
            }
        }

        public string StopServiceWithTimeout(string serviceName, int timeoutSeconds)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        if (controller.Status != ServiceControllerStatus.StopPending)
                        {
                            controller.Stop();
                        }
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(timeoutSeconds));
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return string.Format("Could not stop service {0}: {1}", serviceName, ex.Message);
            }
        }

        /// <summary>
        /// Stops, then starts the service, each step with the full timeout. A failed stop skips
        /// the start.
        /// </summary>
        public string RestartServiceWithTimeout(string serviceName, int timeoutSeconds)
        {
            string result = StopServiceWithTimeout(serviceName, timeoutSeconds);
            if (!string.IsNullOrEmpty(result)) return result;
            return StartServiceWithTimeout(serviceName, timeoutSeconds);
        }

        /// <summary>
        /// Whether a service of that name (any case) is installed.
        /// </summary>
        public bool ServiceExists(string serviceName)
        {
            return ServiceController.GetServices().Any(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Splits a command line into the program and its arguments: "\"C:\a b\x.exe\" -u" gives
        /// (C:\a b\x.exe, -u); without quotes the program ends at the first space.
        /// </summary>
        public Tuple<string, string> ParseServiceCommand(string command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));

            command = command.Trim();
            int end;
            string program;
            if (command.StartsWith("\""))
            {
                end = command.IndexOf('"', 1);
                if (end < 0) end = command.Length;
                program = command.Substring(1, end - 1);
                end = Math.Min(end + 1, command.Length);
            }
            else
            {
                end = command.IndexOf(' ');
                if (end < 0) end = command.Length;
                program = command.Substring(0, end);
            }
            return Tuple.Create(program, command.Substring(end).Trim());
        }
    }
}
