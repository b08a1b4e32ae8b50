using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Helper;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Reads the configuration of the installed system into a component collection. Also used by
    /// the business layer's ReadFromSystemReader, which reads the system back after a write.
    /// </summary>
    public class ReadFromSystemController : ControllerBase, IReadFromSystemController
    {
        private readonly IDistributedSystemManager _distributedSystemManager;

        public IConfigurationManager ConfigManager { get; }

        public ReadFromSystemController(IDistributedSystemManager distributedSystemManager)
        {
            _distributedSystemManager = distributedSystemManager;
            ConfigManager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.SystemRead);
        }

        /// <summary>
        /// The system is validated first, so a missing product stops the read before any job runs.
        /// </summary>
        public void ExecuteReadFromSystem(ComponentCollection<Component> componentCollection, CancellationTokenSource cancellationToken)
        {
            ConfigManager.ValidateSystem();
            ConfigManager.ReadFromSystem(componentCollection, cancellationToken);
        }

        /// <summary>
        /// On a distributed system the database backup components are disabled.
        /// </summary>
        public void CheckAndMarkOptionalComponent(ComponentCollection<Component> componentCollection)
        {
            _distributedSystemManager.DisableIrrelevantReadComponents(componentCollection);
        }
    }
}
