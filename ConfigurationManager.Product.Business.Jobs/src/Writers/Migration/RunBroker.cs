/*
 * Runs an external broker through the installer service for a migration job, using inputs from the
 * job arguments and the installed product directory. Commit reads the BrokerFile and
 * GlobalPropertyFile arguments and builds the global property path under the product root. If that
 * file is absent, it logs an error and stops early. Otherwise it subscribes to the installer
 * service's notifications, so error and status events raised during the run reach the job's
 * NotificationHelper, and then starts the broker.
 */
namespace ConfigurationManager.Product.Business.Jobs.Writers.Migration
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
    using ConfigurationManager.Business.Cymevia.Common.Events;
    using ConfigurationManager.Business.Cymevia.Common.Services;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using NotificationType = ConfigurationManager.Business.Cymevia.Common.Events.NotificationType;

    /// <summary>
    /// Runs broker
    /// </summary>
    internal class RunBroker : WriterJobBase
    {
        /// <summary>
        /// Assigned at the start of Commit so the status relay can pass the same cancellation
        /// source to NotificationHelper.
        /// </summary>
        private CancellationTokenSource _cts;

        public RunBroker(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
        {
        }

        public RunBroker(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
        {

        }

        public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            _cts = cts;

            // Single needs exactly one argument with each name, so a missing or repeated
            // BrokerFile or GlobalPropertyFile throws. A job built with the two-argument
            // constructor has null Arguments, so Commit depends on the constructor that takes the
            // argument list.
            var brokerResourcePath = Arguments.Single(p => p.Name.Equals("BrokerFile"));
            var globalPropertyFilePath = Arguments.Single(p => p.Name.Equals("GlobalPropertyFile"));

            string productRootDirectory;
            using (var dependencyMgr = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var productLocatorService = dependencyMgr.GetService<IProductInfoAccess>();
                productRootDirectory = productLocatorService.ProductDirectoryLocation;
            }

            // The property file argument is resolved against the product root, e.g. root C:\Prod
            // with value cfg\global.props gives C:\Prod\cfg\global.props. A rooted argument value
            // would be returned by Path.Combine unchanged.
            var globalPropertyLocation = Path.Combine(productRootDirectory, globalPropertyFilePath.Value);
            if (!File.Exists(globalPropertyLocation))
            {
                NotificationHelper.NotifyError($"No installation information found at {globalPropertyLocation}", string.Empty, string.Empty, string.Empty, Name);
                // A missing property file is reported, but the result is still Continue, so the
                // overall run goes on without the broker.
                return ErrorResponse.Continue;
            }

            // executing broker from CYMEVIA
            using (var dependencyMgr = new DependencyManager(ProductIdentifier.InstalledProductVersion))
            {
                var installerAccess = dependencyMgr.GetService<IInstallerAccess>();
                // The handler is attached before ExecuteBroker so notifications raised while the
                // broker runs are relayed.
                installerAccess.SendNotification += SendNotificationForCymeviaService;
                dependencyMgr.Sponsor(this);
                installerAccess.ExecuteBroker(Name, brokerResourcePath.Value, globalPropertyLocation);
            }

            return ErrorResponse.Continue;
        }

        /// <param name="sender">Notification sender.</param>
        /// <param name="args">Notification parameter.</param>
        private void SendNotificationForCymeviaService(object sender, NotificationArgs args)
        {
            // Only Error and Status notifications are forwarded; any other type is ignored.
            switch (args.Type)
            {
                case NotificationType.Error:
                    NotificationHelper.NotifyError(args.ErrorMsg, args.ComponentType, args.ItemName, args.ErrorCode, args.Sender);
                    break;
                case NotificationType.Status:
                    NotificationHelper.NotifyStatus(args.ComponentType, args.Action, args.ItemName, args.CurrentCount, args.TotalItems, _cts);
                    break;
            }
        }
    }
}
