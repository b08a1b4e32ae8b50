/*
 * Runs a save-to-archive operation and prepares its component list. ExecuteSaveToArchive validates
 * the system, creates the archive directory, and has the attachments, notes and upgrade-advisor
 * controllers write into it. The configuration manager for the SaveToArchive use case then writes
 * the archive, after which attachment state and notes processing are updated. The directory is
 * handed to STIOHelper.DeleteDirectory in a finally block whether the steps succeed or throw.
 * CheckAndMarkOptionalComponent, called separately, ORs the Disable flag into historical and
 * archived historical read components according to options fetched through the messenger.
 */
using System;
using System.Linq;
using System.Threading;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Helper;
using ConfigurationManager.ProductActivator;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Controller
{
    public class SaveToArchiveController : ControllerBase, ISaveToArchiveController
    {
        private readonly IAttachmentsController _attachmentsController;
        private readonly INotesController _notesController;
        private readonly ISystemStatusController _systemStatusController;
        private readonly IUpgradeAdvisorController _upgradeAdvisorController;
        private readonly IDistributedSystemManager _distributedSystemManager;
        private readonly ILogger _logger;

        public IConfigurationManager ConfigManager { get; }
        /// <summary>
        /// Evaluated on every read rather than cached, so it always reflects ProductIdentifier's
        /// current answer.
        /// </summary>
        public bool IsDistributedSystem => ProductIdentifier.IsDistributedSystem();

        public SaveToArchiveController(IAttachmentsController attachmentsController, INotesController notesController, ISystemStatusController systemStatusController, IUpgradeAdvisorController upgradeAdvisorController, IDistributedSystemManager distributedSystemManager, ILogger logger)
        {
            _attachmentsController = attachmentsController;
            _notesController = notesController;
            _systemStatusController = systemStatusController;
            _upgradeAdvisorController = upgradeAdvisorController;
            _distributedSystemManager = distributedSystemManager;
            _logger = logger;
            // Fetched once for the SaveToArchive use case, so validation and the final archive
            // write in ExecuteSaveToArchive use the same instance.
            ConfigManager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.SaveToArchive);
        }

        /// <summary>
        /// The cancellation source reaches only the notes step and the configuration manager's
        /// archive write; the attachment and upgrade-advisor steps receive none.
        /// </summary>
        public void ExecuteSaveToArchive(string archivePath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            // Built before the try block so the finally block can use its FullName; if this
            // constructor throws, the cleanup never runs.
            STDirectoryInfo directoryInfo = new STDirectoryInfo(archivePath);
            try
            {
                // Validation comes first, so a failing system throws before any directory or
                // content is created, though the finally block still runs.
                ConfigManager.ValidateSystem();
                directoryInfo.Create();

                // Attachments, notes and upgrade-advisor details are added in this order, all
                // before the configuration manager's write.
                AddAttachmentstoArchive(archivePath, componentCollection);

                AddNotes(componentCollection, archivePath, cts);

                AddUpgradeAdvisorAndSystemDetails(archivePath);

                ConfigManager.SaveToArchive(archivePath, componentCollection, cts);

                // Runs only after every earlier step succeeded; a throw anywhere above leaves the
                // attachment and notes state unchanged.
                UpdateAttachmentState();
                _notesController.UpdateNotesProcessing();
            }
            finally
            {
                // Runs on success and on failure alike; an exception from any step still reaches
                // the caller after this cleanup.
                STIOHelper.DeleteDirectory(directoryInfo.FullName, true);
            }
        }

        private void AddAttachmentstoArchive(string archiveDirectory, ComponentCollection<Component> collection)
        {
            _attachmentsController.SaveAttachmentsToArchive(archiveDirectory, collection);
        }

        private void UpdateAttachmentState()
        {
            _attachmentsController.UpdateAttachmentState();
        }

        private void AddNotes(ComponentCollection<Component> collection, string archiveDirectory, CancellationTokenSource cts)
        {
            _notesController.AddNotes(collection, archiveDirectory, cts);
        }

        private void AddUpgradeAdvisorAndSystemDetails(string archiveDirectory)
        {
            _upgradeAdvisorController.AddAnalyzedDetailsToArchive(archiveDirectory);
        }

        /// <summary>
        /// Changes the given components in place: the distributed system manager disables
        /// irrelevant read components first, then the option checks below add their own Disable
        /// flags.
        /// </summary>
        public void CheckAndMarkOptionalComponent(ComponentCollection<Component> componentCollection)
        {
            SaveToArchiveOptions options = GetSaveToArchiveOptions();

            _distributedSystemManager.DisableIrrelevantReadComponents(componentCollection);

            if (!options.IncludeHistoricalData)
            {
                // ToList takes a snapshot before any flag is changed, and only UIComponent items
                // are considered; OR-ing keeps existing flags, so HistoricalRead|Disable stays a
                // historical read that is now also disabled.
                foreach (var component in componentCollection.Components.Where(item => item is UIComponent && (item as UIComponent).OperationType.HasFlag(OperationType.HistoricalRead)).ToList())
                {
                    (component as UIComponent).OperationType |= OperationType.Disable;
                    _logger.Write($"Disabling historical component job '{component.Type}': " + $"Include historical data: '{options.IncludeHistoricalData}'", LogType.FileAndEvent);
                }
            }

            if (!options.IncludeArchivedHistoricalData)
            {
                // A component flagged both HistoricalRead and ArchiveHistoricalRead can be matched
                // by both loops. Because OR-ing Disable again changes nothing, it is only logged
                // twice.
                foreach (var component in componentCollection.Components.Where(item => item is UIComponent && (item as UIComponent).OperationType.HasFlag(OperationType.ArchiveHistoricalRead)).ToList())
                {
                    (component as UIComponent).OperationType |= OperationType.Disable;
                    _logger.Write($"Disabling archived historical component job '{component.Type}': " + $"Include archived historical data: '{options.IncludeArchivedHistoricalData}'", LogType.FileAndEvent);
                }
            }
        }

        private SaveToArchiveOptions GetSaveToArchiveOptions()
        {
            // Whatever handler answers GetSaveToArchiveOptions on Messenger.Default supplies the
            // options; the result is cast directly, so that handler must return a
            // SaveToArchiveOptions.
            return (SaveToArchiveOptions)Messenger.Default.Notify(SharedMessageTypes.GetSaveToArchiveOptions, null);
        }
    }
}
