/*
 * Drives the Read From System button: it tracks whether the button is enabled and what its tooltip
 * says, and runs the read workflow when the command fires. The command gathers the components for
 * the read operation and prepares the default view, summary and progress dialog. It then runs the
 * controller's read on a background task while a dialog from DialogService is shown. Success,
 * cancellation and errors each update the UI through Messenger messages, the UI controller and
 * dialogs. Prerequisite messages are subscribed for the length of one run and are unsubscribed in
 * a finally block.
 */
namespace ConfigurationManager.ViewModels
{
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.Interfaces;
    using ConfigurationManager.Framework.SharedTypes.Log;
    using ConfigurationManager.Framework.SharedTypes.Messages;
    using ConfigurationManager.Helper;
    using ConfigurationManager.Localization;
    using ConfigurationManager.Messages;
    using ConfigurationManager.ProductActivator;
    using ConfigurationManager.UIBase;
    using System;
    using static System.Environment;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// This View module used to present the Read From System button on the default UI
    /// </summary>
    public class ReadFromSystemButtonVM : ProductOperationBase
    {
        private ICommand _readFromSystemCommand;
        private readonly IConfigManagerUiController _configManagerUiController;
        private IReadFromSystemController _readFromSystemController;

        private string _toolTipToDisplay = string.Empty;
        private bool _isEnabled = true;

        /// <summary>
        /// Wires the command and subscribes to UI state changes, then takes the initial enabled
        /// state and tooltip from the state manager. The controllers are left unset here, and
        /// ReadFromSystem uses both, so only the three-argument constructor gives an instance that
        /// can run the command.
        /// </summary>
        public ReadFromSystemButtonVM(IUiStateManager uiStateManager) : base(uiStateManager)
        {
            _readFromSystemCommand = new RelayCommand(ReadFromSystem);

            Messenger.Default.Register(SharedMessageTypes.UiStateChanged, UiStateChanged);
            SetButtonState();
        }

        /// <summary>
        /// Chains to the single-argument constructor first, so the command, subscription and
        /// initial button state exist before the controllers are assigned.
        /// </summary>
        public ReadFromSystemButtonVM(
            IConfigManagerUiController configurationManagerController,
            IReadFromSystemController readFromSystemController,
            IUiStateManager uiStateManager)
            : this(uiStateManager)
        {
            _configManagerUiController = configurationManagerController;
            _readFromSystemController = readFromSystemController;
        }

        public ICommand ReadFromSystemCommand => _readFromSystemCommand;

        /// <summary>
        /// The setter raises change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(() => IsEnabled);
            }
        }

        public string ToolTipToDisplay
        {
            get
            {
                return _toolTipToDisplay;
            }

            set
            {
                _toolTipToDisplay = value;
                NotifyPropertyChanged(() => ToolTipToDisplay);
            }
        }

        /// <summary>
        /// Execute Read From System
        /// </summary>
        /// <param name="data">Context as data</param>
        private void ReadFromSystem(object data)
        {
            // Records the current operation before the try block, so it is set even if the setup
            // below throws.
            ViewModelBase.updateCurrentOperation(ConfigurationManagerOperation.ReadFromSystem);

            try
            {
                // Subscribes to prerequisite error and warning messages for this run; the finally
                // block removes the subscription once ShowDialog returns or setup fails.
                RegisterMessages();
                // The same source goes to the progress view model and to the controller's read, so
                // cancelling through it surfaces as the OperationCanceledException handled in the
                // task.
                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken token = cts.Token;
                token.SetCancelStatus(CancellationStatus.CancelStarted);
                _configManagerUiController.SwitchToDefaultView();
                _configManagerUiController.SetJobType(JobsType);
                IConfigurationManager configMgr = ConfigurationManager.ProductActivator.ProductActivator.GetConfigurationManager(
                    ConfigurationManagerUseCases.BackwardCompatibilityWorkflow);
                // Loads the read component collection, keeps only components matching the read
                // operation and lets the controller mark optional ones before the collection is
                // broadcast.
                _invariantComponents = configMgr.GetComponentCollection(ConfigurationManagerOperation.ReadFromSystem);
                _invariantComponents.Components = RemoveComponentsNotMatchingOperation(_invariantComponents.Components, OperationType.ReadFromSystem);
                _readFromSystemController.CheckAndMarkOptionalComponent(_invariantComponents);
                Messenger.Default.Notify(SharedMessageTypes.ComponentCollectionUpdate, _invariantComponents);
                _configManagerUiController.ShowWelcomeScreen(false);
                // Turns off save-to-archive while the read is set up and running.
                SaveToArchiveStateMessage saveSetArchiveStateMessage = new SaveToArchiveStateMessage() { IsEnabled = false };
                _configManagerUiController.UpdateSaveToArchiveOperationStatus(saveSetArchiveStateMessage);
                _configManagerUiController.ClearNotesAndAttachments();
                _configManagerUiController.PopulateTargetversions();
                _configManagerUiController.UpdateNotesHeader(ResXLocalization.GetString("TEXT_SYSTEM"));
                var filteredComponents = GetFilteredComponents(InvariantComponents.Components, ComponentFilter.Content);
                // This message instance is kept: with Replace set it swaps in the new content view
                // now, and the cancel path sends the same object again with Restore set.
                var summaryContentMessage = new SummaryContentMessage();
                summaryContentMessage.Replace = true;
                summaryContentMessage.ViewModels.Add(new ContentUCVM(filteredComponents, false,
                            ProductIdentifier.GetProductFormalName(), ProductIdentifier.InstalledProductVersionString()));
                Messenger.Default.Notify<SummaryContentMessage>(summaryContentMessage);

                // Direct cast, so a progress view model of another type throws
                // InvalidCastException, which the outer generic catch logs and reports.
                var componentProgressVm = (ComponentProgressUCVM)_configManagerUiController.GetComponentProgressVM(InvariantComponents, cts);
                componentProgressVm.Operation = ConfigurationManagerOperation.ReadFromSystem;
                componentProgressVm.ActionDesc = ResXLocalization.GetString("ACTION_LOAD");
                componentProgressVm.OperationDesc = ResXLocalization.GetString("MAIN_OP_READ_FROM_SYSTEM");
                var progressDialogVm = new ProgressDialogVM(componentProgressVm);
                progressDialogVm.CurrentProgressDialog = componentProgressVm;
                Messenger.Default.Notify("CaptionTextMessage", ResXLocalization.GetString("TITLE_READING_FROM_SYSTEM"));

                // Runs the read off the UI thread. Each path in the body closes the dialog itself,
                // so the modal dialog shown below ends on success only through the progress view
                // model.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _readFromSystemController.ExecuteReadFromSystem(InvariantComponents, cts);
                        UpdateOSInformation(InvariantComponents, SummaryContent.System);
                        // Sets the button to OK and marks completion before the completion message
                        // goes out.
                        componentProgressVm.ButtonText = ResXLocalization.GetString("TEXT_OK");
                        componentProgressVm.Completed = true;
                        NotifyOperationComplete();

                        // Registers a monitor item under the same key it is added with, recording
                        // when the read finished.
                        var archiveLoadedAndUnSaved = new TaskMonitorItem();
                        archiveLoadedAndUnSaved.TaskName = "ArchiveLoadedAndUnSaved";
                        archiveLoadedAndUnSaved.DisplayName = "ArchiveLoadedAndUnSaved";
                        archiveLoadedAndUnSaved.TimeAdded = DateTime.Now;

                        TaskMonitor.Instance.Add("ArchiveLoadedAndUnSaved", archiveLoadedAndUnSaved);
                    }
                    catch (ConfigException cfgEx)
                    {
                        // Logs the configuration error with its source and path, then reports its
                        // messages under the localized system-error caption.
                        Logger.Instance.Write(new Log
                        {
                            Message = cfgEx.Message,
                            ComponentType = ComponentType.ReadFromSystem,
                            SenderName = cfgEx.Source,
                            Module = cfgEx.ExceptionPath,
                            DateTime = DateTime.Now,
                            LogType = LogType.Error
                        });
                        showMessageDialog(cfgEx.Messages, String.Format(ResXLocalization.GetString("TEXT_SYSTEM_ERROR"),
                                ResXLocalization.GetString("MAIN_OP_READ_FROM_SYSTEM")));
                        CloseDialog(true);
                    }
                    catch (OperationCanceledException)
                    {
                        // The message box and summary restore touch the UI, so they are marshalled
                        // to the dispatcher.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            showMessageDialog(new[] {
                            String.Format(ResXLocalization.GetString("MSG_OPERATION_CANCELED"), ResXLocalization.GetString("OPERATION_LOAD_SYSTEM")),
                            String.Empty,
                            String.Empty
                        }, ResXLocalization.GetString("OPERATION_LOAD_SYSTEM_CANCELLED"));

                            summaryContentMessage.Restore = true;
                            // With no earlier content to restore, the welcome screen is shown
                            // again; otherwise the restore message brings back the previous views.
                            if (summaryContentMessage.PrevViewModels.Count == 0)
                            {
                                _configManagerUiController.ShowWelcomeScreen(true);
                                summaryContentMessage.PrevViewModels.Clear();
                                Messenger.Default.Notify(summaryContentMessage);
                            }
                            else
                            {
                                Messenger.Default.Notify(summaryContentMessage);
                            }
                        }));
                        // After the UI update, clears notes, attachments and the partly read
                        // components so none of the cancelled read remains.
                        _configManagerUiController.ClearNotesAndAttachments();
                        InvariantComponents.ClearAllItems();
                        CloseDialog(true);
                    }
                    catch (Exception ex)
                    {
                        // Catches any other failure, logs it, shows its message through the
                        // dispatcher and closes the dialog.
                        LogException(ex, ComponentType.ReadFromSystem);
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            showMessageDialog(ex.Message);
                        }));
                        CloseDialog(true);
                    }
                }, token).ContinueWith(t =>
                {
                    AggregateException ex = t.Exception;
                    LogException(ex, ComponentType.ReadFromSystem);
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        showMessageDialog(ex.Message);
                    }));

                }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

                    // Resolved after the task has started, so the task can already be running when
                    // the dialog opens; the main window is passed as owner.
                    Dialog = DialogService.Resolve(DialogType.ProgressDialog, progressDialogVm);
                Dialog.ShowDialog(DialogService.GetMainWindow());
            }
            catch (ConfigException cfgEx)
            {
                showMessageDialog(cfgEx.Messages, String.Format(ResXLocalization.GetString("TEXT_SYSTEM_ERROR"),
                       ResXLocalization.GetString("MAIN_OP_READ_FROM_SYSTEM")));
            }
            catch (Exception exception)
            {
                LogException(exception, ComponentType.LoadFromArchive);
                showMessageDialog(exception.Message);
            }
            finally
            {
                UnregisterMessages();
            }
        }

        /// <summary>
        /// Reads the read-from-system state from the state manager. When disabled, the state's
        /// description goes on a new line under the base tooltip: with base text "Read" and
        /// description "Busy", the tooltip becomes "Read", a line break, then "Busy".
        /// </summary>
        private void SetButtonState()
        {
            UiState readFromSysUiState = UiStateManager.ReadFromSystemState;

            IsEnabled = readFromSysUiState.IsEnabled;

            ToolTipToDisplay = IsEnabled ?
                 $"{ResXLocalization.GetString("TOOLTIP_READFROMSYSTEM")}" :
                 $"{ResXLocalization.GetString("TOOLTIP_READFROMSYSTEM")}{NewLine}{readFromSysUiState.Description}";
        }

        private void NotifyOperationComplete()
        {
            Messenger.Default.Notify<OperationCompleteMessage>
                (new OperationCompleteMessage { Operation = ConfigurationManagerOperation.ReadFromSystem, ComponentCollection = InvariantComponents });
        }

        /// <summary>
        /// Recomputes the button state on every UI state change; the handler signature needs an
        /// object result, so it returns null.
        /// </summary>
        private object UiStateChanged(object args)
        {
            SetButtonState();
            return null;
        }

        /// <summary>
        /// Removes the subscription that RegisterMessages makes, using the same operation key.
        /// </summary>
        private void UnregisterMessages()
        {
            Messenger.Default.UnRegister<PrerequisiteErorsWarningsMessage>(ConfigurationManagerOperation.ReadFromSystem);
        }

        /// <summary>
        /// Forwards each prerequisite message to PrerequisiteErrorsAndWarningsUpdate; the null
        /// return meets the handler signature.
        /// </summary>
        private void RegisterMessages()
        {
            Messenger.Default.Register<PrerequisiteErorsWarningsMessage>(
                ConfigurationManagerOperation.ReadFromSystem,
                delegate(object arg)
                {
                    PrerequisiteErrorsAndWarningsUpdate(arg);
                    return null;
                });
        }
    }
}
