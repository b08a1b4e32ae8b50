namespace ConfigurationManager.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.Messages;
    using ConfigurationManager.Localization;
    using ConfigurationManager.Messages;
    using ConfigurationManager.UIBase;
    using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

    /// <summary>
    /// The Write To System wizard shown in the progress dialog: the archive's components and data
    /// options, then the confirmation, then the progress of the write. While the write runs it
    /// answers the business layer's questions about the databases to restore.
    /// </summary>
    public class WriteToSystemWizardUCVM : ViewModelBase
    {
        private readonly IConfigManagerUiController _configManagerUiController;
        private readonly IWriteToSystemController _writeToSystemController;
        private readonly IWriteToSystemViewModel _writeToSystemViewModel;
        private readonly ComponentCollection<Component> _archiveComponents;
        private readonly WriteToSystemComponentUCVM _componentPage;
        private readonly WriteToSystemConfirmationUCVM _confirmationPage;
        private ComponentProgressUCVM _progressPage;
        private ViewModelBase _currentPage;
        private bool _isWriting;
        private readonly ICommand _nextCommand;
        private readonly ICommand _previousCommand;
        private readonly ICommand _cancelCommand;

        public WriteToSystemWizardUCVM(IConfigManagerUiController configManagerUiController, IWriteToSystemController writeToSystemController, IWriteToSystemViewModel writeToSystemViewModel)
        {
            _configManagerUiController = configManagerUiController;
            _writeToSystemController = writeToSystemController;
            _writeToSystemViewModel = writeToSystemViewModel;
            _archiveComponents = configManagerUiController.LoadFromArchiveBtnVm.InvariantComponents;

            WriteToSystemType = ResXLocalization.GetString(IsUpgrade() ? "WTS_UPGRADE" : "WTS_MIGRATION");
            _componentPage = new WriteToSystemComponentUCVM(writeToSystemController, _archiveComponents) { WriteToSystemType = WriteToSystemType };
            _confirmationPage = new WriteToSystemConfirmationUCVM
            {
                SourceSystemAndVersion = writeToSystemViewModel.GetSourceSystemVersion(),
                TargetSystemAndVersion = writeToSystemViewModel.GetTargetSystemVersion(),
                WriteToSystemType = WriteToSystemType
            };

            _nextCommand = new RelayCommand(Next, o => !IsWriting);
            _previousCommand = new RelayCommand(Previous, o => !IsWriting && CurrentPage == _confirmationPage);
            _cancelCommand = new RelayCommand(Cancel, o => !IsWriting);

            // The progress page closes through CloseDialogMessage with itself as sender; the dialog
            // knows only this wizard, so the message is passed on in the wizard's name.
            Messenger.Default.Register<CloseDialogMessage>(ForwardProgressClose);

            CurrentPage = _componentPage;
        }

        /// <summary>
        /// WTS_UPGRADE when the archive comes from another product version than the installed one,
        /// else WTS_MIGRATION.
        /// </summary>
        public string WriteToSystemType { get; private set; }

        public ViewModelBase CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                _currentPage = value;
                NotifyPropertyChanged(() => CurrentPage);
            }
        }

        /// <summary>
        /// True from the start of the write; the wizard's own buttons are then replaced by those of
        /// the progress page.
        /// </summary>
        public bool IsWriting
        {
            get { return _isWriting; }
            private set
            {
                _isWriting = value;
                NotifyPropertyChanged(() => IsWriting);
            }
        }

        public ICommand NextCommand => _nextCommand;

        public ICommand PreviousCommand => _previousCommand;

        public ICommand CancelCommand => _cancelCommand;

        private bool IsUpgrade()
        {
            if (_archiveComponents == null)
            {
                return false;
            }

            string archiveVersion = ZipHelper.Instance.GetSystemInformationFromArchiveComponents(_archiveComponents).ProductVersionString;
            return !string.Equals(archiveVersion, ProductIdentifier.InstalledProductVersionString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A failure is logged and shown; the wizard stays where it is, or closes when the write had
        /// already begun.
        /// </summary>
        private void Next(object data)
        {
            try
            {
                if (CurrentPage == _componentPage)
                {
                    CurrentPage = _confirmationPage;
                }
                else if (CurrentPage == _confirmationPage)
                {
                    StartWrite();
                }
            }
            catch (Exception exception)
            {
                LogException(exception, Framework.SharedTypes.Constants.ComponentType.WriteToSystem);
                showMessageDialog(exception.Message);
                if (IsWriting)
                {
                    Cancel(null);
                }
            }
        }

        private void Previous(object data)
        {
            CurrentPage = _componentPage;
        }

        private void Cancel(object data)
        {
            Messenger.Default.Notify(new CloseDialogMessage { Result = false, Sender = this });
        }

        private void StartWrite()
        {
            ComponentCollection<Component> writeComponents = _writeToSystemViewModel.InvariantComponents;
            _writeToSystemController.CheckAndMarkOptionalComponent(_archiveComponents, writeComponents, _componentPage.IncludeHistoricalData, _componentPage.IncludeArchivedData);

            if (_writeToSystemController.IsEncryptionNeeded(_archiveComponents))
            {
                showMessageDialog(ResXLocalization.GetString("WTS_ENCRYPTIONKEY_EXPLANATION"), WriteToSystemType);
            }

            RegisterMessages();

            var cts = new CancellationTokenSource();
            _progressPage = (ComponentProgressUCVM)_configManagerUiController.GetComponentProgressVM(writeComponents, cts);
            _progressPage.Operation = ConfigurationManagerOperation.WriteToSystem;
            _progressPage.ActionDesc = ResXLocalization.GetString("TEXT_WRITE");
            _progressPage.OperationDesc = ResXLocalization.GetString("MAIN_OP_WRITE_TO_SYSTEM");
            IsWriting = true;
            CurrentPage = _progressPage;

            // Runs only when the write finished without error or cancel; the user then closes the
            // dialog with the progress page's OK button.
            _writeToSystemViewModel.WriteConfiguration(cts, () =>
            {
                _progressPage.ButtonText = ResXLocalization.GetString("TEXT_OK");
                _progressPage.Completed = true;
            });
        }

        private object ForwardProgressClose(object arg)
        {
            var message = arg as CloseDialogMessage;
            if (message != null && _progressPage != null && message.Sender == _progressPage)
            {
                Messenger.Default.Notify(new CloseDialogMessage { Result = message.Result, Sender = this });
            }
            return null;
        }

        /// <summary>
        /// Handlers left by an earlier Save To Archive are dropped first, so that only this write
        /// answers.
        /// </summary>
        private void RegisterMessages()
        {
            Messenger.Default.UnRegister(SharedMessageTypes.GetSelectedArchiveDatabases);
            Messenger.Default.UnRegister(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved);
            Messenger.Default.Register(SharedMessageTypes.GetSelectedArchiveDatabases, GetSelectedArchiveDatabases);
            Messenger.Default.Register(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved, GetDiskConsumptionInBytesForDatabasesToBeRestored);
        }

        /// <summary>
        /// Names of the archived databases chosen on the first page; none when archived data is not
        /// included.
        /// </summary>
        private object GetSelectedArchiveDatabases(object arg)
        {
            if (!_componentPage.IncludeArchivedData)
            {
                return new string[] { };
            }
            return _componentPage.ArchivedHistoryDataCollection.Where(a => a.IncludeInArchive).Select(a => a.DatabaseName).ToArray();
        }

        /// <summary>
        /// Bytes the database restore needs: twice the stored size of each included database, as
        /// the first page counts it.
        /// </summary>
        private object GetDiskConsumptionInBytesForDatabasesToBeRestored(object arg)
        {
            double total = 0;
            if (_archiveComponents != null)
            {
                if (_componentPage.IncludeHistoricalData)
                {
                    Component historyData = _archiveComponents.Components.FirstOrDefault(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.HistoryData));
                    ComponentItem item = historyData?.ComponentItems.FirstOrDefault();
                    if (item != null)
                    {
                        total += Convert.ToDouble(item.GetAttributeValue("Size", 0.0)) * 2;
                    }
                }

                if (_componentPage.IncludeArchivedData)
                {
                    string[] selected = (string[])GetSelectedArchiveDatabases(null);
                    Component archivedData = _archiveComponents.Components.FirstOrDefault(c => c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.ArchivedData));
                    if (archivedData != null)
                    {
                        foreach (ComponentItem item in archivedData.ComponentItems.Where(i => selected.Contains(i.GetAttributeValue("DatabaseName"))))
                        {
                            total += Convert.ToDouble(item.GetAttributeValue("Size", 0.0)) * 2;
                        }
                    }
                }
            }
            return (long)total;
        }
    }
}
