/*
 * Declares the read-from-system contract. It exposes the configuration manager in use, reads
 * system data into a component collection with cancellation through a token source, and marks
 * optional components in that collection.
 */
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Messages;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.Threading;

namespace ConfigurationManager.Controller
{
    public interface IReadFromSystemController
    {
        IConfigurationManager ConfigManager { get; }

        /// <summary>
        /// load the System data from media.
        /// </summary>
        /// <param name="componentCollection"></param>
        /// <param name="cancellationToken"></param>
        void ExecuteReadFromSystem(ComponentCollection<Component> componentCollection, CancellationTokenSource cancellationToken);

        void CheckAndMarkOptionalComponent(ComponentCollection<Component> componentCollection);
    }
}
