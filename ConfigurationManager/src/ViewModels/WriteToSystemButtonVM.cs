/*
 * Runs the main window's "Write to System" action and keeps the button's enabled state and tooltip
 * in step with the shared UI state. WriteToSystem registers this instance's message handlers,
 * validates the target through the write controller and shows a modal progress wizard. The wizard
 * then calls back into WriteConfiguration, which writes the archive on a background task and
 * reports success or failure. Messenger handlers for cancellation, service restarts and read-back
 * completion raise dialogs or summary content on the UI dispatcher. GetSourceSystemVersion and
 * GetTargetSystemVersion supply the version text the wizard shows.
 */
namespace ConfigurationManager.ViewModels
{
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Interfaces;
    using ConfigurationManager.UIBase;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ConfigurationManager.Helper;
    using ConfigurationManager.Localization;
    using ConfigurationManager.Messages;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Messages;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using System.Text;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.ProductActivator;
    using ConfigurationManager.Framework.SharedTypes.Log;
    using System.Threading;
    using ConfigurationManager.Framework.SharedTypes.FileHandles;
    using System.Linq;

    /// <summary>
    /// Manages logic for main window "Write to System" button
    /// </summary>
    public class WriteToSystemButtonVM : ProductOperationBase, IWriteToSystemViewModel
    {
        #region Fields

        private ICommand _writeToSystemCommand;
        /// <summary>
        /// Starts false and is overwritten by SetButtonState in the constructor from the shared UI
        /// state manager.
        /// </summary>
        private bool _isEnabled = false;
        private readonly IConfigManagerUiController _configurationManagerController;
        private readonly IWriteToSystemController _writeToSystemController;
        private readonly IConfigurationManager _configManager;
        private string _toolTipToDisplay = string.Empty;
        #endregion

        #region Public Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WriteToSystemButtonVM(
            IConfigManagerUiController configurationManagerController,
            IWriteToSystemController writeToSystemController,
            IConfigurationManager configManager,
            IUiStateManager uiStateManager)
            : base(uiStateManager)
        {
            _configurationManagerController = configurationManagerController;
            _writeToSystemController = writeToSystemController;
            _configManager = configManager;
            // The command runs WriteToSystem. The setter lets a binding or caller replace it.
            _writeToSystemCommand = new RelayCommand(WriteToSystem);
            // These two registrations last as long as the instance. The per-operation handlers are
            // added in RegisterMessages only while a write dialog is open.
            Messenger.Default.Register(SharedMessageTypes.UiStateChanged, UiStateChanged);
            Messenger.Default.Register(SharedMessageTypes.CancelWriteToSystem, ShowOperationCancelDialogueWithParam);
            SetButtonState();
        }

        public ICommand WriteToSystemCommand
        {
            get
            {
                return _writeToSystemCommand;
            }

            set
            {
                _writeToSystemCommand = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                // Raising the change lets the bound button refresh. WriteConfiguration sets this
                // from a background task after a completed, uncancelled write.
                NotifyPropertyChanged(() => IsEnabled);
            }
        }

        public string ToolTipToDisplay
        {
            get { return _toolTipToDisplay; }
            set
            {
                _toolTipToDisplay = value;
                NotifyPropertyChanged(() => ToolTipToDisplay);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Write active configuration to the system and displaying a dialog with progress
        /// </summary>
        private void WriteToSystem(object data)
        {
            // Records the operation kind in the base class before anything can throw, so handlers
            // keyed on the current operation see WriteToSystem.
            updateCurrentOperation(ConfigurationManagerOperation.WriteToSystem);
            try
            {
                _configurationManagerController.SetApplicationBusyState(true);
                //// Registering the messages
                RegisterMessages();
                // Handlers must be registered before the dialog opens because the wizard's work
                // raises those messages while ShowDialog is blocking.
                _configurationManagerController.SwitchToDefaultView();

                //// Invariant components are used once the write to a system is done for
                //// validating the components which were included in archive but it was not
                //// written to the system either by design or by mistake.
                _invariantComponents = _writeToSystemController.WriteToSystemComponents;

                // Runs before any dialog is built. A ConfigException thrown here skips the wizard
                // and goes straight to the error dialog below.
                _writeToSystemController.ValidateTargetSystem();
                WriteToSystemWizardUCVM nextUC = new WriteToSystemWizardUCVM(
                    _configurationManagerController, _writeToSystemController, this);

                ProgressDialogVM progressDialogVM = new ProgressDialogVM(nextUC);
                // The wizard view model is passed to the constructor and also assigned as the
                // current page, so the dialog opens on it.
                progressDialogVM.CurrentProgressDialog = nextUC;
                // The caption joins the localized title with the wizard's write type. For example,
                // a title "Writing to System" and a type "Restore" give "Writing to System -
                // Restore".
                Messenger.Default.Notify("CaptionTextMessage", string.Format("{0} - {1}",
                          ResXLocalization.GetString("TITLE_WRITING_TO_SYSTEM"), nextUC.WriteToSystemType));
                this.Dialog = DialogService.Resolve(DialogType.ProgressDialog, progressDialogVM);

                // ShowDialog is modal, so control stays here until the dialog closes. Only then
                // does the finally block clear the busy state and remove the operation's handlers.
                this.Dialog.ShowDialog(DialogService.GetMainWindow());
            }
            catch (ConfigException ce)
            {
                // ConfigException carries a list of messages, shown together under the localized
                // system-error caption for this operation.
                showMessageDialog(
                    ce.Messages,
                    string.Format(
                    ResXLocalization.GetString("TEXT_SYSTEM_ERROR"),
                    ResXLocalization.GetString("MAIN_OP_WRITE_TO_SYSTEM")));
            }
            catch (Exception e)
            {
                LogException(e, ComponentType.WriteToSystem);
                // Invoke marshals the dialog onto the UI thread, because this handler may run on a
                // thread other than the dispatcher's.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    showMessageDialog(e.Message);
                }));
            }
            finally
            {
                // The finally block runs on success, on error and after the dialog closes, so the
                // busy state is always released and the handlers are always removed.
                _configurationManagerController.SetApplicationBusyState(false);
                UnregisterMessages();
            }
        }

        /// <summary>
        /// Removes handlers by message type or key. Each registration made here is therefore undone
        /// by type, not by handler reference.
        /// </summary>
        protected void UnregisterMessages()
        {
            Messenger.Default.UnRegister<ServicesRestartedMessage>();
            Messenger.Default.UnRegister<PrerequisiteErorsWarningsMessage>(ConfigurationManagerOperation.WriteToSystem);
            Framework.SharedTypes.Classes.Messenger.Default.UnRegister<ReadFromSystemCompleteMessage>();
            Messenger.Default.UnRegister(SharedMessageTypes.GetSelectedArchiveDatabases);
            Messenger.Default.UnRegister(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved);
            UnregistryDiskSpaceMessage();
        }

        private void RegisterMessages()
        {
            Framework.SharedTypes.Classes.Messenger.Default.Register(SharedMessageTypes.UpdateArchiveProgress, updateArchiveProgress);
            Messenger.Default.Register<ServicesRestartedMessage>(ServicesRestarted);
            // The prerequisite handler is keyed by the WriteToSystem operation, so only messages
            // sent for this operation reach it.
            Messenger.Default.Register<PrerequisiteErorsWarningsMessage>(ConfigurationManagerOperation.WriteToSystem, PrerequisiteErrorsAndWarningsUpdate);
            Framework.SharedTypes.Classes.Messenger.Default.Register<ReadFromSystemCompleteMessage>(ReadFromUpdatedSystemComplete);
            RegistryDiskSpaceMessage();
        }

        /// <summary>
        /// Handles the CancelWriteToSystem message, whose payload must be a
        /// CancellationTokenSource. Another payload type makes the cast throw.
        /// </summary>
        public object ShowOperationCancelDialogueWithParam(object ct)
        {
            const string VERBOSE_LOG_FORMAT = "{0}.{1}";

            CancellationTokenSource cts = (CancellationTokenSource)ct;
            // The status is read from an extension on the token. It chooses which localized
            // header, subheader and caption the notice shows.
            CancellationStatus res = cts.Token.GetCancellationStatus();

            //// Notification message for UI
            string mainHeaderText = res == CancellationStatus.StopAtNextJob ? ResXLocalization.GetString("TEXT_JOB_CANCELLED_HEADER") :
                                    res == CancellationStatus.ContinueAllJobs ? ResXLocalization.GetString("TEXT_SERVICE_STOPPED_HEADER") :
                                    res == CancellationStatus.IgnoreJobAndContinue ? ResXLocalization.GetString("TEXT_WRITETOSYSTEM_CANCELLED_HEADER") :
                                    ResXLocalization.GetString("TEXT_WRITETOSYSTEM_STOPPED_HEADER");
            // Traced cases: StopAtNextJob gives the job-cancelled header with the
            // system-not-changed subheader and the stopped caption. IgnoreJobAndContinue gives the
            // write-cancelled header and the cancelled caption. NoCancellation and
            // IgnoreJobAndStop fall through to the write-stopped header with the job-cancelled
            // subheader.
            string subHeaderText = (res == CancellationStatus.IgnoreJobAndStop || res == CancellationStatus.NoCancellation) ? ResXLocalization.GetString("TEXT_JOB_CANCELLED_SUBHEADER") :
                                      ResXLocalization.GetString("TEXT_SYSTEM_NOT_CHANGE");
            string captionText = (res == CancellationStatus.IgnoreJobAndContinue) ? ResXLocalization.GetString("TEXT_SAVE_TO_SYSTEM_CANCELLED") :
                                      ResXLocalization.GetString("TEXT_SAVE_TO_SYSTEM_STOPPED");

            //// Notification message for Verbose
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The log line joins header and subheader with a dot. The dialog puts two empty
                // entries between them.
                Logger.Instance.Write(String.Format(VERBOSE_LOG_FORMAT, mainHeaderText, subHeaderText), LogType.FileAndConsole);
                showMessageDialog(new string[] { mainHeaderText, string.Empty, string.Empty, subHeaderText }, captionText);
            }));
            // Messenger handlers return object. None of these handlers return a value, so each
            // gives null.
            return null;
        }

        private object ServicesRestarted(object obj)
        {
            ServicesRestartedMessage message = obj as ServicesRestartedMessage;
            // A null or non-matching payload, or a successful restart, shows nothing. Only a
            // failed restart raises the manual-restart notice.
            if (message != null && !message.Restarted)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    showMessageDialog(
                        new string[]{ResXLocalization.GetString("TEXT_SERVICE_CANNOT_RESTART"),
                        ResXLocalization.GetString("TEXT_SERVICES_MANUALLY_RESTART")},
                        ResXLocalization.GetString("CAPTION_TEXT_SERVICE_CANNOT_RESTART"));
                }));
            }
            return null;
        }

        private object ReadFromUpdatedSystemComplete(object obj)
        {
            var msg = obj as ReadFromSystemCompleteMessage;
            if (msg == null)
            {
                return null;
            }

            // Uses only the content components read back from the updated system. It builds a
            // summary entry labelled with the installed product's name and version.
            var components = GetFilteredComponents(msg.ComponentCollection.Components, ComponentFilter.Content);
            SummaryContentMessage scm = new SummaryContentMessage();
            // With Replace false, the new view model is added to the summary rather than replacing
            // what is already shown.
            scm.Replace = false;
            ContentUCVM contentVM = new ContentUCVM(components, false, ProductIdentifier.InstalledProductFullName(),
                                                    ProductIdentifier.InstalledProductVersionString());
            scm.ViewModels.Add(contentVM);

            // Invoke is synchronous. Background priority makes it wait until higher-priority
            // dispatcher work, such as rendering, has run.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                Messenger.Default.Notify(scm);
            }));
            return null;
        }

        /// <summary>
        /// Must be called from a thread that has a synchronization context, such as the UI thread,
        /// because the fault continuation captures it with FromCurrentSynchronizationContext. The
        /// callback runs only after a write that neither failed nor was cancelled. Otherwise the
        /// dialog is closed.
        /// </summary>
        public void WriteConfiguration(CancellationTokenSource cts, Action callback)
        {
            string archiveTemp;
            var config_manager = ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.SystemRead);
            var waitHandle = cts.Token;
            bool exceptionOccured = false;
            // If the token is already cancelled before the task starts, the body never runs. In
            // that case neither the callback nor CloseDialog is reached, and the task ends
            // canceled, not faulted.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The archive path comes from the shared base class. InvariantComponents is
                    // the set captured in WriteToSystem when the dialog was opened.
                    config_manager.WriteToSystem(ViewModelBase.ArchivePath, InvariantComponents, cts);
                    UpdateOSInformation(InvariantComponents, SummaryContent.System);
                    this.NotifyOperationComplete();
                    // A write that returns normally but saw a cancellation request is treated like
                    // a failure. The button then stays enabled, and the finally block closes the
                    // dialog instead of calling back.
                    if (!cts.IsCancellationRequested)
                    {
                        IsEnabled = false;
                    }
                    else
                    {
                        exceptionOccured = true;
                    }
                }
                catch (ConfigException ce)
                {
                    exceptionOccured = true;
                    archiveTemp = cts.Token.GetArchiveTemp();
                    Logger.Instance.Write(new Log()
                    {
                        Message = ce.Message,
                        ComponentType = ComponentType.WriteToSystem,
                        SenderName = ce.Source,
                        Module = ce.ExceptionPath,
                        DateTime = DateTime.Now,
                        LogType = LogType.File
                    });

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        showMessageDialog(
                        ce.Messages,
                        string.Format(
                        ResXLocalization.GetString("TEXT_SYSTEM_ERROR"),
                        ResXLocalization.GetString("MAIN_OP_WRITE_TO_SYSTEM")));
                    }));
                }
                catch (OperationCanceledException)
                {
                    // A cancellation that surfaces as an exception is silent here. The cancel
                    // notice comes from the CancelWriteToSystem message handler instead.
                    archiveTemp = cts.Token.GetArchiveTemp();
                    exceptionOccured = true;
                }
                catch (Exception ex)
                {
                    exceptionOccured = true;
                    archiveTemp = cts.Token.GetArchiveTemp();
                    LogException(ex, ComponentType.WriteToSystem);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        showMessageDialog(ex.Message);
                    }));
                }
                finally
                {
                    // The temporary archive folder tied to the token is removed in every outcome.
                    // An empty or null path skips the deletion.
                    archiveTemp = cts.Token.GetArchiveTemp();
                    if (!string.IsNullOrEmpty(archiveTemp))
                    {
                        STIOHelper.DeleteDirectory(archiveTemp, true);
                    }

                    if (!exceptionOccured)
                    {
                        callback();
                    }
                    else
                    {
                        this.CloseDialog(true);
                    }
                }
            }, waitHandle).ContinueWith(t =>
            {
                // This runs only if the task faulted. The catch blocks handle the body's
                // exceptions, so only something thrown from the finally block, such as the
                // deletion, the callback or CloseDialog, ends up here.
                var ex = t.Exception;
                LogException(ex, ComponentType.WriteToSystem);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    StringBuilder sb = new StringBuilder();
                    // Each inner exception's message goes on its own line of a single dialog.
                    foreach (var e in ex.InnerExceptions)
                    {
                        sb.Append(e.Message);
                        sb.Append("\n");
                    }
                    showMessageDialog(sb.ToString());
                }));
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted,
            TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Determines software priase name and version
        /// </summary>
        /// <returns>Source System Version in a displayable format</returns>

        public string GetSourceSystemVersion()
        {
            // Reads the product info from the archive loaded by LoadFromArchiveBtnVm, not from the
            // installed system. First() throws if that component has no items. Examples: version
            // "6.0" with service pack "2" gives "<IONE name> 6.0.2". With service pack "0" it
            // gives the name and a trailing space. "8.2" gives "<CYMEVIA name> 8.2". Any other version
            // gives a single space. Without product info the result is an empty string.
            Component productInfo = _configurationManagerController.LoadFromArchiveBtnVm.InvariantComponents.Components.FirstOrDefault(c => c.Type.Equals(Constants.ProductInfoJobName));
            if (productInfo != null)
            {
                string productSoftwareName = string.Empty;
                string displayVersionToUser = string.Empty;
                String SystemVersion = productInfo.ComponentItems.First().GetAttributeValue(Constants.ProductInfoAttributeProdVersion);
                switch (SystemVersion)
                {
                    case "6.0":
                        productSoftwareName = Constants.IONE_SHORT_NAME;
                        string displaySPVersion = productInfo.ComponentItems.First().GetAttributeValue(Constants.ProductInfoAttributeSp);
                        if (displaySPVersion != "0")
                        {
                            displayVersionToUser = String.Format("{0}.{1}", SystemVersion, displaySPVersion);
                        }
                        break;
                    // Both "7.2.2" and "8.2" produce the CYMEVIA short name followed by the
                    // unchanged version string.
                    case "7.2.2":
                    case "8.2":
                        productSoftwareName = Constants.CYMEVIA_SHORT_NAME;
                        displayVersionToUser = SystemVersion;
                        break;
                    default:
                        productSoftwareName = string.Empty;
                        displayVersionToUser = string.Empty;
                        break;
                }
                return string.Format("{0} {1}", productSoftwareName, displayVersionToUser);
            }
            return string.Empty;
        }

        /// <summary>
        /// Determines software priase name and version
        /// </summary>
        /// <returns>Target System Version in a displayable format</returns>
        public string GetTargetSystemVersion()
        {
            // Unlike the source version, this always describes the installed product, whatever
            // archive is loaded.
            return string.Format("{0} {1}", ProductIdentifier.InstalledProductShortName(), ProductIdentifier.InstalledProductVersionString());
        }

        private void SetButtonState()
        {
            UiState state = UiStateManager.WriteToSystemState;
            IsEnabled = state.IsEnabled;
            // When disabled, the tooltip adds a second line with the state's description after the
            // base text, so the user sees the reason. When enabled, it shows only the base text.
            ToolTipToDisplay = IsEnabled ? string.Format("{0}", ResXLocalization.GetString("TOOLTIP_WRITETOSYSTEM")) :
                              string.Format("{0}{1}{2}", ResXLocalization.GetString("TOOLTIP_WRITETOSYSTEM"), Environment.NewLine, state.Description);
        }

        private void NotifyOperationComplete()
        {
            // Broadcasts completion together with the component set that was written, so
            // subscribers can act on exactly those components.
            Messenger.Default.Notify(new OperationCompleteMessage()
            {
                Operation = ConfigurationManagerOperation.WriteToSystem,
                ComponentCollection = InvariantComponents
            });
        }

        /// <summary>
        /// Re-reads the shared state on each UiStateChanged message, whatever the payload.
        /// </summary>
        private object UiStateChanged(object args)
        {
            SetButtonState();
            return null;
        }

        #endregion
    }
}
