/*
 * Declares the save-to-archive contract. It exposes the configuration manager and whether the
 * system is distributed, saves a component collection to an archive path with cancellation, and
 * marks optional components in that collection.
 */
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Messages;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using System.Threading;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;

namespace ConfigurationManager.Controller
{
    public interface ISaveToArchiveController
    {
        IConfigurationManager ConfigManager { get; }
        /// <summary>
        /// Read-only flag that callers can check to tell whether the system being archived is
        /// distributed.
        /// </summary>
        bool IsDistributedSystem { get; }
       

        /// <summary>
        /// Save the component collection to archive
        /// </summary>
        /// <param name="archivePath"></param>
        /// <param name="componentCollection"></param>
        /// <param name="cts"></param>
        void ExecuteSaveToArchive(string archivePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts);

        void CheckAndMarkOptionalComponent(ComponentCollection<Component> componentCollection);
    }
}
