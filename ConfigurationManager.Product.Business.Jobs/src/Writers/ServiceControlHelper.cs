/*
 * Stops or starts Windows services, as chosen by the job arguments. Commit reads the Stop flag and
 * a semicolon-separated Services list, then routes to StopServices or StartServices. Services are
 * matched by substring of their service name against a single ServiceController.GetServices
 * snapshot. Each stop or start is waited on up to a timeout read once in the constructor from
 * ConfigurationManagerSettings. Stopping sets the shared EnterpriseUtilities.ServicesStopped flag.
 * Starting sends a ServicesRestartedMessage through Messenger.Default when the Final argument is
 * true.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using Constants = ConfigurationManager.Framework.SharedTypes.Constants.Constants;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
    public class ServiceControlHelper : WriterJobBase
    {
        /// <summary>
        /// Fallback of 360 seconds (six minutes), used for either timeout whose setting is missing
        /// or empty.
        /// </summary>
        private static int DefaultServiceTimeoutInSec = 360;
        private int ServiceStartTimeoutInSec { get; set; }
        private int ServiceStopTimeoutInSec { get; set; }

        /// <summary>
        /// Timeouts are read at construction, so later setting changes do not affect this instance.
        /// The two-argument constructor chains here, so it loads them too.
        /// </summary>
        public ServiceControlHelper(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
            GetServiceTimeouts();
        }

        public ServiceControlHelper(string jobNameSpace, string jobName) : this(jobNameSpace, jobName, null) { }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Extract the arguments from the collection
            if (Arguments != null)
            {
                // With no arguments, the job does nothing and returns None. Single throws if Stop
                // or Services is missing or appears twice (names compared ignoring case), and
                // Convert.ToBoolean throws unless the text parses as a Boolean.
                var stopServices = System.Convert.ToBoolean(Arguments.Single(p => p.Name.Equals("Stop", StringComparison.OrdinalIgnoreCase)).Value);
                // Empty entries are dropped, so SvcA;;SvcB; gives SvcA and SvcB.
                var services = Arguments.Single(svc => svc.Name.Equals("Services", StringComparison.OrdinalIgnoreCase)).Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

               if (stopServices)
               {
                   StopServices(services, cts);
               }
               else
               {
                   var notifyClient = false;
                   // Final is optional; only an explicit true makes this run notify the client
                   // after starting.
                   var lastServiceInCollection = Arguments.SingleOrDefault(svc => svc.Name.Equals("Final", StringComparison.OrdinalIgnoreCase));
                   if (lastServiceInCollection != null)
                   {
                       var isLastService = Convert.ToBoolean(lastServiceInCollection.Value);
                       if (isLastService)
                       {
                           notifyClient = true;
                       }
                   }
                   StartServices(services, notifyClient, cts);
               }
            }

            // Commit returns None whenever it returns normally; individual service failures are
            // reported through NotificationHelper instead.
            return ErrorResponse.None;
        }

        private void StopServices(IEnumerable<string> services, CancellationTokenSource cts)
        {
            // The shared flag is set before any service is touched, even if nothing matches or
            // stopping fails.
            EnterpriseUtilities.ServicesStopped = true;

            NotificationHelper.WriteToLog(Localization.ResXLocalization.GetString("LOG_STOPPING_SERVICES"), Name, string.Empty, string.Empty, Name, LogType.Information);
           
            // One snapshot is used for the whole run; Refresh below updates each controller's
            // status before it is checked.
            var serviceControllers = ServiceController.GetServices();

            var serviceIndexCounter = 0;
            foreach (var service in services)
            {
                // The counter advances per list entry, not per matched service, and is reported
                // against services.Count() as progress.
                serviceIndexCounter++;
                // Substring matching means one entry can match several services, and a service
                // matched by more than one entry is visited again. The Running check then skips it
                // once it has stopped.
                foreach (var serviceController in serviceControllers.Where(item => item.ServiceName.Contains(service)))
                {
                    serviceController.Refresh();
                    // If service status is running then stop it
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        try
                        {
                            NotificationHelper.NotifyStatus(Name, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, serviceIndexCounter, services.Count(), cts);
                            // Stop the service
                            serviceController.Stop();
                            var timeOutSpan = TimeSpan.FromSeconds(ServiceStopTimeoutInSec);

                            // WaitForStatus throws System.ServiceProcess.TimeoutException if the
                            // service is not Stopped within ServiceStopTimeoutInSec. The catch
                            // logs and notifies, and the loop moves on.
                            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeOutSpan);

                        }
                        catch (System.ServiceProcess.TimeoutException e)
                        {
                            NotificationHelper.WriteToLog(e.Message, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, Constants.UNHANDLED_EXCEPTION, Localization.ResXLocalization.GetString("ServiceStopper"), LogType.Error);                     
                            NotificationHelper.NotifyError(e.Message, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, string.Empty, string.Empty);
                        }
                        catch (OperationCanceledException e)
                        {
                            // NOTIFY USER AND TERMINATE THIS CURRENT JOB / THREAD
                            NotificationHelper.WriteToLog(e.Message, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, Constants.UNHANDLED_EXCEPTION, Localization.ResXLocalization.GetString("ServiceStopper"), LogType.Error);
                            // Cancellation is the only failure that ends the stop loop: the token
                            // is marked Fail and the exception is rethrown to the caller.
                            cts.Token.SetCancelStatus(CancellationStatus.Fail);
                            throw;
                        }
                        catch (Exception e)
                        {
                            NotificationHelper.WriteToLog(e.Message, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, Constants.UNHANDLED_EXCEPTION, Localization.ResXLocalization.GetString("ServiceStopper"), LogType.Error);
                            NotificationHelper.NotifyError(e.Message, Localization.ResXLocalization.GetString("ServiceStopper"), serviceController.DisplayName, string.Empty, string.Empty);
                        }
                    }
                }
            }
        }

        private void StartServices(IEnumerable<string> services, bool notifyClient, CancellationTokenSource cts)
        {
            // Starts true and becomes false after a service reaches Running. Restarted = !success
            // below is therefore true when at least one service started within its timeout.
            var success = true;
            NotificationHelper.WriteToLog(Localization.ResXLocalization.GetString("LOG_STARTING_SERVICES"), Name, string.Empty, string.Empty, Name, LogType.Information);

            var serviceControllers = ServiceController.GetServices();

            var serviceIndexCounter = 0;
            foreach (var service in services)
            {
                serviceIndexCounter++;
                var serviceControllerCollection = serviceControllers.Where(item => item.ServiceName.Contains(service));
                if (serviceControllerCollection != null)
                {
                    foreach (var serviceController in serviceControllerCollection)
                    {
                        serviceController.Refresh();
                        // CanServiceStart returns true for a Disabled start mode, so
                        // serviceDisabled is true exactly for disabled services, and those are
                        // never started.
                        var serviceDisabled = CanServiceStart(serviceController.ServiceName);
                        // Only Stopped services are started; running, paused or pending ones are
                        // left as they are.
                        if (serviceController.Status == ServiceControllerStatus.Stopped && !serviceDisabled)
                        {
                            try
                            {
                                NotificationHelper.NotifyStatus(Name, Localization.ResXLocalization.GetString("ServiceStarter"), serviceController.DisplayName, serviceIndexCounter, services.Count(), cts);
                                var timeOutSpan = TimeSpan.FromSeconds(ServiceStartTimeoutInSec);
                                serviceController.Start();
                                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeOutSpan);
                                success = false;
                            }
                            catch (System.ServiceProcess.TimeoutException e)
                            {
                                NotificationHelper.WriteToLog(e.Message, Localization.ResXLocalization.GetString("ServiceStarter"), serviceController.DisplayName, Constants.UNHANDLED_EXCEPTION, Localization.ResXLocalization.GetString("ServiceStarter"), LogType.Error);
                                NotificationHelper.NotifyError(e.Message, Localization.ResXLocalization.GetString("ServiceStarter"), serviceController.DisplayName, string.Empty, string.Empty);
                                // After a failure the loop continues unless cancellation has been
                                // requested. In that case OperationCanceledException ends the run
                                // and the client message is not sent.
                                cts.Token.ThrowIfCancellationRequested();
                            }
                            catch (Exception e)
                            {
                                NotificationHelper.WriteToLog(e.Message, Localization.ResXLocalization.GetString("ServiceStarter"), serviceController.DisplayName, Constants.UNHANDLED_EXCEPTION, Localization.ResXLocalization.GetString("ServiceStarter"), LogType.Error);
                                NotificationHelper.NotifyError(e.Message, Localization.ResXLocalization.GetString("ServiceStarter"), serviceController.DisplayName, string.Empty, string.Empty);
                                cts.Token.ThrowIfCancellationRequested();
                            }
                        }
                    }
                }
            }

            if (notifyClient)
            {
                Messenger.Default.Notify<ServicesRestartedMessage>(new ServicesRestartedMessage
                {
                    Restarted = !success
                });
            }
        }

        private static bool CanServiceStart(string serviceName)
        {
            // Queries WMI in the local computer's root\cimv2 namespace for the Win32_Service with
            // this name. StartMode is compared ignoring case: Auto or Manual give false, Disabled
            // gives true.
            var wmiService = new ManagementObject($"\\\\{EnterpriseUtilities.GetComputerName()}\\root\\cimv2", $"Win32_Service.Name='{serviceName}'", null);
            if (wmiService.Properties["StartMode"].Value.ToString().Equals("Disabled", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private void GetServiceTimeouts()
        {
            var serviceStartWaitTimeString = ConfigurationManagerSettings.GetValue("ServiceControllerTimeout", "OnStartInSec");

            var serviceStopWaitTimeString = ConfigurationManagerSettings.GetValue("ServiceControllerTimeout", "OnStopInSec");

            // A missing or empty setting falls back to 360 seconds. A non-numeric one makes
            // Convert.ToInt32 throw FormatException out of the constructor.
            ServiceStartTimeoutInSec = string.IsNullOrEmpty(serviceStartWaitTimeString) ? DefaultServiceTimeoutInSec : System.Convert.ToInt32(serviceStartWaitTimeString);
            ServiceStopTimeoutInSec = string.IsNullOrEmpty(serviceStopWaitTimeString) ? DefaultServiceTimeoutInSec : System.Convert.ToInt32(serviceStopWaitTimeString);
        }

    } // Class
} // Namespace
