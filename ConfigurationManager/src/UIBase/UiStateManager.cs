using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Business.Utilities.VersionSupport;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Helper;
using ConfigurationManager.Localization;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Works out which operations are possible after each completed operation (and on Refresh when
    /// the main window has loaded), then tells the buttons through UiStateChanged.
    /// Read From System needs an installed product of a supported version; Save To Archive needs a
    /// configuration read from the system; Write To System needs a loaded archive from a supported
    /// source system; Load From Archive is always possible.
    /// </summary>
    public class UiStateManager : IUiStateManager
    {
        private readonly ISupportedVersionManager _supportedVersionManager;
        private readonly IDistributedSystemManager _distributedSystemManager;
        private readonly IZipHelper _zipHelper;
        private readonly ILogger _logger;

        /// <summary>
        /// True while the configuration read from the system is what the summary shows.
        /// </summary>
        private bool _systemConfigurationRead;

        /// <summary>
        /// Components of the loaded archive; null when no archive can be written.
        /// </summary>
        private ComponentCollection<Component> _archiveComponents;

        public UiState ReadFromSystemState { get; } = new UiState();

        public UiState SaveToArchiveState { get; } = new UiState();

        public UiState LoadFromArchiveState { get; } = new UiState();

        public UiState WriteToSystemState { get; } = new UiState();

        public UiStateManager(ISupportedVersionManager supportedVersionManager, IDistributedSystemManager distributedSystemManager, IZipHelper zipHelper, ILogger logger)
        {
            _supportedVersionManager = supportedVersionManager;
            _distributedSystemManager = distributedSystemManager;
            _zipHelper = zipHelper;
            _logger = logger;

            UpdateStates();
            Messenger.Default.Register<OperationCompleteMessage>(OnOperationComplete);
        }

        private object OnOperationComplete(object arg)
        {
            var message = arg as OperationCompleteMessage;
            if (message == null)
            {
                return null;
            }

            switch (message.Operation)
            {
                case ConfigurationManagerOperation.ReadFromSystem:
                    _systemConfigurationRead = true;
                    _archiveComponents = null;
                    break;
                case ConfigurationManagerOperation.SaveToArchive:
                    // The archive is written from a staging folder that is gone afterwards, so it
                    // must be loaded before it can be written to a system.
                    _archiveComponents = null;
                    _distributedSystemManager.OnArchiveSaved();
                    break;
                case ConfigurationManagerOperation.LoadFromArchive:
                    _systemConfigurationRead = false;
                    _archiveComponents = message.ComponentCollection;
                    if (_archiveComponents != null)
                    {
                        _distributedSystemManager.OnArchiveLoaded(_archiveComponents);
                    }
                    break;
                case ConfigurationManagerOperation.WriteToSystem:
                    _archiveComponents = null;
                    break;
            }

            UpdateStates();
            Messenger.Default.Notify(SharedMessageTypes.UiStateChanged, null);
            return null;
        }

        private void UpdateStates()
        {
            ReadFromSystemState.Initialize();
            SaveToArchiveState.Initialize();
            LoadFromArchiveState.Initialize();
            WriteToSystemState.Initialize();

            if (!IsProductInstalled())
            {
                Disable(ReadFromSystemState, "StateUnsupportedPowerMonitoringSystem");
                Disable(WriteToSystemState, "StateUnsupportedPowerMonitoringSystem");
            }
            else if (!IsInstalledVersionSupported())
            {
                Disable(ReadFromSystemState, "StateUnsupportedReadFromSystemVersion");
            }

            if (!_systemConfigurationRead)
            {
                Disable(SaveToArchiveState, "StateReadFromSystemFirst");
            }

            if (_archiveComponents == null)
            {
                Disable(WriteToSystemState, "StateLoadFromArchiveFirst");
            }
            else
            {
                var unsupportedValues = new List<string>();
                if (!IsArchiveSourceSupported(unsupportedValues))
                {
                    Disable(WriteToSystemState, "StateUnsupportedWriteToSystemVersion");
                    foreach (string value in unsupportedValues.Where(v => !string.IsNullOrEmpty(v)))
                    {
                        WriteToSystemState.AddDescription(value);
                    }
                }
            }
        }

        private static void Disable(UiState state, string reasonKey)
        {
            state.IsEnabled = false;
            state.AddDescription(ResXLocalization.GetString(reasonKey));
        }

        private bool IsProductInstalled()
        {
            try
            {
                return ProductIdentifier.IsProductInstalled;
            }
            catch (Exception e)
            {
                _logger.Write($"Installed product could not be identified: {e.Message}", LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// The installed version must be a supported source system. A failed check counts as not
        /// supported.
        /// </summary>
        private bool IsInstalledVersionSupported()
        {
            try
            {
                return _supportedVersionManager.GetSupportedSystemsForSourceVersion(ProductIdentifier.InstalledProductVersion).Any();
            }
            catch (Exception e)
            {
                _logger.Write($"Supported versions could not be checked: {e.Message}", LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// The system the archive was saved from must be a supported source system; the values that
        /// do not match are added to unsupportedValues.
        /// </summary>
        private bool IsArchiveSourceSupported(ICollection<string> unsupportedValues)
        {
            try
            {
                SystemInformation source = _zipHelper.GetSystemInformationFromArchiveComponents(_archiveComponents);
                return _supportedVersionManager.IsSourceSystemSupported(source, unsupportedValues);
            }
            catch (Exception e)
            {
                _logger.Write($"Archive source system could not be checked: {e.Message}", LogType.Error);
                return false;
            }
        }
    }
}
