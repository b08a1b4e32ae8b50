/*
 * Drives the load-from-archive button: its enabled state and tooltip come from the UI state
 * manager and are re-read whenever a UiStateChanged message arrives, while its command runs the
 * load. The command first lets the controller deal with unsaved notes and attachments, asks for an
 * archive path, resets the views and marks the application busy, then validates and loads the
 * archive on a background task. The loaded component collection is pushed to the summary, report,
 * attachment and notes views and announced through an OperationCompleteMessage. A password-prompt
 * handler is registered with the messenger only while that background work runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Helper;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// This class acts as ViewModel for LoadFromArchiveButtonUC user control
    /// </summary>
    public class LoadFromArchiveButtonVM : ProductOperationBase
    {
        /// <summary>
        /// Backing field for LoadFromArchiveCommand; the constructor sets it to a RelayCommand over
        /// LoadFromArchive, and the public setter can replace it.
        /// </summary>
        private ICommand _loadFromArchiveCommand;
        private bool _isEnabled = true;
        private string _toolTipToDisplay = string.Empty;
        /// <summary>
        /// Used for view switching, busy state and notes/attachments handling; only the
        /// two-argument constructor assigns it, so it stays null when just the single-argument
        /// constructor is used.
        /// </summary>
        private readonly IConfigManagerUiController _configurationManagerController;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiStateManager"></param>
        public LoadFromArchiveButtonVM(IUiStateManager uiStateManager)
            : base(uiStateManager)
        {
            _loadFromArchiveCommand = new RelayCommand(LoadFromArchive);
            // Subscribes for the lifetime of the instance, so the button re-evaluates its enabled
            // state and tooltip each time the shared UI state changes.
            Messenger.Default.Register(SharedMessageTypes.UiStateChanged, UiStateChanged);

            // Fills IsEnabled and ToolTipToDisplay right away instead of waiting for the first
            // UiStateChanged message.
            SetButtonState();
        }

        /// <summary>
        /// Normal Constructor.
        /// To create instance of this class from caller, this is the preferred constructor.
        /// </summary>        
        public LoadFromArchiveButtonVM(IConfigManagerUiController configurationManagerController, IUiStateManager uiStateManager)
            : this(uiStateManager)
        {
            _configurationManagerController = configurationManagerController;
        }

        /// <summary>
        /// Property for load from arhcive command
        /// </summary>
        public ICommand LoadFromArchiveCommand
        {
            get { return _loadFromArchiveCommand; }
            set { _loadFromArchiveCommand = value; }
        }

        /// <summary>
        /// Property which determines if the button is enabled or disabled
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; NotifyPropertyChanged(() => IsEnabled); }
        }

        /// <summary>
        /// Property which holds the tool tip message
        /// </summary>
        public string ToolTipToDisplay
        {
            get { return _toolTipToDisplay; }
            set { _toolTipToDisplay = value; NotifyPropertyChanged(() => ToolTipToDisplay); }
        }

        /// <summary>
        /// Method to load the contents of an already saved archive cmf file.
        /// </summary>
        /// <param name="data">Unused in this function</param>
        private void LoadFromArchive(object data)
        {
            // If the controller writes an explicit true into the CloseDialogMessage, the load
            // stops before any view or state is changed.
            if (CheckForUnsavedNotesAndAttachments())
                return;

            // The operation is recorded and the default view shown before the file dialog opens,
            // so both happen even when the user picks no file.
            updateCurrentOperation(ConfigurationManagerOperation.LoadFromArchive);
            _configurationManagerController.SwitchToDefaultView();

            bool exceptionOccured = false;
            bool completed = false;
            // A null, empty or whitespace result ends the method silently at the check below,
            // after the caption has already been set.
            string archivePath = DialogService.OpenBrowseZipFileDialog(null);
            Messenger.Default.Notify("CaptionTextMessage", ResXLocalization.GetString("TEXT_OPERATION_LFA"));

            if (string.IsNullOrWhiteSpace(archivePath)) return;
            
            if (string.IsNullOrEmpty(archivePath))
            {
                showMessageDialog(ResXLocalization.GetString("NOT_NULL_ARCHIVEPATH"));
                return;
            }
            
            // ArchivePath is shared state inherited from the base class; the background task, its
            // catch block and both continuations read it rather than the local archivePath.
            ArchivePath = archivePath;
            // Obtained on the calling thread and captured by the background task.
            IConfigurationManager config_manager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface);

            // The welcome screen is hidden and earlier notes, attachments and upgrade analysis are
            // cleared before loading, which is why an invalid archive has to re-show the welcome
            // screen inside the task.
            _configurationManagerController.ShowWelcomeScreen(false);
            _configurationManagerController.ClearNotesAndAttachments();
            _configurationManagerController.ClearAnalyzedUpgradeData();

            // Cleared again in the task's finally block and in the faulted continuation.
            _configurationManagerController.SetApplicationBusyState(true);

            var cts = new CancellationTokenSource();

            // The load runs on a thread-pool task and this method continues immediately after
            // scheduling it and its continuations, so results reach the user from inside the task
            // or the continuations.
            var task = Task.Factory.StartNew(() =>
            {
                // Added under the key LoadFromArchive and removed in finally, so the monitor lists
                // the task only while it runs.
                TaskMonitor.Instance.Add("LoadFromArchive", new TaskMonitorItem() { TaskName = "LoadFromArchive", DisplayName = "Load FromArchive", TimeAdded = DateTime.Now });

                try
                {
                    // Registered before loading, so a CompressionPassword message raised during
                    // config_manager.LoadFromArchive can reach PromptForPassword.
                    RegisterMessages();
                    // A fresh collection replaces components from any previous load;
                    // config_manager.LoadFromArchive fills it.
                    _invariantComponents = new ComponentCollection<Component>();

                    // IsArchiveValid has already shown the reason; the return still runs the
                    // finally block, which unregisters the password handler and clears the busy
                    // state.
                    if (!IsArchiveValid(config_manager, ArchivePath))
                    {
                        _configurationManagerController.ShowWelcomeScreen(true);
                        return;
                    }

                    config_manager.LoadFromArchive(ArchivePath, _invariantComponents, cts);

                    // The system information recovered from the loaded components supplies the
                    // product name and version shown in the content view.
                    var archiveSystem = ZipHelper.Instance.GetSystemInformationFromArchiveComponents(_invariantComponents);
                    var content = new ContentUCVM(GetFilteredComponents(_invariantComponents.Components, ComponentFilter.Content), true, archiveSystem.FormalProductName, archiveSystem.ProductVersionString);
                    var scm = new SummaryContentMessage() { Replace = true };
                    scm.ViewModels.Add(content);

                    //Display summary content
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            // Marshalled to the UI dispatcher at Background priority because the
                            // task runs off the UI thread and subscribers update bound views.
                            Messenger.Default.Notify(scm);
                        }));

                    //Display software details in Report page (for first load)
                    UpdateOSInformation(_invariantComponents, SummaryContent.Archive);

                    //Display Collected information
                    UpdateArchiveInformation(_invariantComponents, ArchivePath);

                    //Display Attachments
                    UpdateAttachmentInformation(_invariantComponents);

                    //Display Notes
                    UpdateNotesInformation(_invariantComponents);


                    // Only the file name is shown, e.g. C:\Data\site.cmf gives site.cmf.
                    _configurationManagerController.UpdateNotesHeader(Path.GetFileName(archivePath));

                    // Sent last, after every view has been updated.
                    NotifyOperationComplete();
                }
                catch (Exception ex)
                {
                    // If the path exists as a directory and completed is still false, it is
                    // deleted recursively; setting completed afterwards stops the second
                    // continuation from deleting it again.
                    var archiveInfo = new STDirectoryInfo(ArchivePath);
                    
                    if(!string.IsNullOrEmpty(ArchivePath) && !string.IsNullOrWhiteSpace(ArchivePath) && archiveInfo.Exists && !completed)
                    {
                            archiveInfo.Delete(true);
                            ArchivePath = archivePath;
                            completed = true;

                    }

                    // Because the exception is caught here, the task normally finishes without
                    // faulting, so the OnlyOnFaulted continuation runs only for exceptions that
                    // escape this handler or the finally block.
                    LogException(ex, ComponentType.LoadFromArchive);
                    showMessageDialog(ex.Message);
                }
                finally
                {
                    // Runs on every exit path, including the early return for an invalid archive.
                    UnregisterMessages();
                    TaskMonitor.Instance.Remove("LoadFromArchive");
                    _configurationManagerController.SetApplicationBusyState(false);
                    if (exceptionOccured) _configurationManagerController.ShowWelcomeScreen(true);
                }
            }).ContinueWith(t =>
            {
                // Scheduled with TaskScheduler.FromCurrentSynchronizationContext, so it runs on
                // the context that was current when LoadFromArchive started; each inner exception
                // of the AggregateException gets its own dialog.
                exceptionOccured = true;
                foreach (var ex in t.Exception.InnerExceptions)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        showMessageDialog(ex.Message);
                    }));
                }
                _configurationManagerController.SetApplicationBusyState(false);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t =>
                {
                    // Chained onto the faulted continuation without a condition, so it runs after
                    // every load, whether that continuation ran or was cancelled; it deletes the
                    // directory at ViewModelBase.ArchivePath and shows the completion dialog only
                    // if the directory exists and completed is still false.
                    STDirectoryInfo archiveInfo = new STDirectoryInfo(ViewModelBase.ArchivePath);
                    if (!string.IsNullOrEmpty(ArchivePath) && !string.IsNullOrWhiteSpace(ArchivePath) && archiveInfo.Exists && !completed)
                    {
                        archiveInfo.Delete(true);
                        ArchivePath = archivePath;
                        completed = true;
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            showMessageDialog(new string[3] { ResXLocalization.GetString("TEXT_OPERATION_LFA_COMPLETED"), string.Empty, string.Empty }, ResXLocalization.GetString("TEXT_OPERATION_LFA_COMPLETED_TITLE"));
                            _configurationManagerController.SetApplicationBusyState(false);
                        }));
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);

            // Checked on the calling thread right after scheduling, using the same captured locals
            // that the task and continuations set.
            if (exceptionOccured)
            {
                _configurationManagerController.SetApplicationBusyState(false);
                return;
            }

            if (completed)
            {
                // An empty path shows NOT_NULL_ARCHIVEPATH; a missing directory shows
                // DIR_NOT_EXIST formatted with the path.
                STDirectoryInfo archiveInfo = new STDirectoryInfo(ViewModelBase.ArchivePath);
                if (string.IsNullOrEmpty(ArchivePath) || string.IsNullOrWhiteSpace(ArchivePath))
                    showMessageDialog(ResXLocalization.GetString("NOT_NULL_ARCHIVEPATH"));
                else if (!archiveInfo.Exists)
                    showMessageDialog(string.Format(ResXLocalization.GetString("DIR_NOT_EXIST"), ViewModelBase.ArchivePath));

                _configurationManagerController.SetApplicationBusyState(false);
            }
        }

        /// <summary>
        /// Asks the configuration manager to classify the archive and shows a titled dialog for
        /// each failing case; returns true only for ArchiveValidity.Valid, and false for any value
        /// without a case.
        /// </summary>
        private bool IsArchiveValid(IConfigurationManager configMgr, string archivePath)
        {
            var toolVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);
            var toolMajorMinorBuild = string.Format("{0}.{1}.{2}", toolVersion.Major, toolVersion.Minor, toolVersion.Build);

            string archiveToolVersion;
            ArchiveValidity av = configMgr.ValidateArchive(archivePath, out archiveToolVersion);
            bool isValid = false;

            switch (av)
            {
                case ArchiveValidity.ArchiveInvalid:
                    showMessageDialog(string.Format(ResXLocalization.GetString("ARCHIVE_INVALID"), archivePath),
                        ResXLocalization.GetString("TXT_INVALID_ARCHIVE_FILE_TITLE"));
                    break;

                case ArchiveValidity.VersionNotSupported:
                    // Formatted with the archive path, the tool's major.minor.build and the tool
                    // version reported by the archive.
                    showMessageDialog(string.Format(ResXLocalization.GetString("ARCHIVE_NOT_SUPPORTED"), archivePath,
                        toolMajorMinorBuild, archiveToolVersion), ResXLocalization.GetString("TXT_INVALID_ARCHIVE_FILE_TITLE"));
                    break;

                case ArchiveValidity.VersionUnknown:
                    showMessageDialog(string.Format(ResXLocalization.GetString("ARCHIVE_TOOL_VERSION_UNKNOWN"), archivePath,
                        toolMajorMinorBuild), ResXLocalization.GetString("TXT_INVALID_ARCHIVE_FILE_TITLE"));
                    break;

                case ArchiveValidity.Valid:
                    isValid = true;
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Unregister to messenger messages
        /// </summary>
        private void UnregisterMessages()
        {
            // Removes the handler added by RegisterMessages; called from the load task's finally
            // block.
            Messenger.Default.UnRegister(SharedMessageTypes.CompressionPassword);
        }

        /// <summary>
        /// Register to messenger messages
        /// </summary>
        private void RegisterMessages()
        {
            Messenger.Default.Register(SharedMessageTypes.CompressionPassword, PromptForPassword);
        }

        /// <summary>
        /// Method which update the attachment information
        /// </summary>
        /// <param name="collection">Holds the Component/Component collection object</param>
        private void UpdateAttachmentInformation(ComponentCollection<Component> collection)
        {
            // Returns without touching the attachment view when no component's Type matches
            // AttachmentInformation, compared case-insensitively.
            if (!collection.Components.Any(c => c.Type != null && c.Type.Equals(SharedComponentIdentifiers.AttachmentInformation, StringComparison.OrdinalIgnoreCase)))
                return;

            // UIComponent instances are skipped, so if every match is a UIComponent,
            // DisplayAttachments receives null.
            var attachmentCollection = collection.Components.FirstOrDefault(c => c.Type != null && c.Type.Equals(SharedComponentIdentifiers.AttachmentInformation, StringComparison.OrdinalIgnoreCase) && c.GetType() != typeof(UIComponent));

            _configurationManagerController.DisplayAttachments(attachmentCollection);
        }

        /// <summary>
        /// Method which update the Notes tab
        /// </summary>
        /// <param name="collection">Holds the Component/Component collection object</param>
        private void UpdateNotesInformation(ComponentCollection<Component> collection)
        {
            // Unlike attachments, Notes is matched case-sensitively, and SingleOrDefault throws
            // when more than one Notes component exists; the load task's catch reports that.
            var notes = collection.Components.Where(type => (type.Type != null) && (type.Type == SharedComponentIdentifiers.Notes)).SingleOrDefault();
            if (notes != null)
            {
                //If not there, do not show the notes tab
                Messenger.Default.Notify(SharedMessageTypes.ImportNotesCollection, notes);
            }
        }

        /// <summary>
        /// Method which checks for unsaved notes and attachements
        /// </summary>
        /// <returns></returns>
        private bool CheckForUnsavedNotesAndAttachments()
        {
            // The controller may set Result; only an explicit true returns true, so null or false
            // lets the load continue.
            var message = new CloseDialogMessage { Sender = this };

            _configurationManagerController.SaveChangesForNotesAndAttachments(message);

            return message.Result.HasValue && message.Result.Value;
        }

        /// <summary>
        /// Prompts Zip password from user
        /// </summary>
        /// <returns>Zip password and prompt cancellation notice.</returns>
        private PasswordResponse PromptForPassword(object obj)
        {
            // Configured as a masked prompt that cannot be skipped.
            var promptDialogVM = new PromptDialogVM()
            {
                IsPassword = true,
                CanSkip = false,
                CaptionText = ResXLocalization.GetString("TITLE_ARCHIVE_PASSWORD"),
                QuestionText = ResXLocalization.GetString("MESSAGE_ARCHIVE_PASSWORD")
            };

            bool? res = OpenPromptDialog(promptDialogVM);

            // Any result other than true, including null, sets CancelOperation; the typed text is
            // returned in both cases.
            if ((res == true))
            {
                return new PasswordResponse { Password = promptDialogVM.AnswerText, SkipPasswordProtection = false, CancelOperation = false };
            }
            else
            {
                return new PasswordResponse { Password = promptDialogVM.AnswerText, SkipPasswordProtection = false, CancelOperation = true };
            }
        }

        /// <summary>
        /// Method which sets button state
        /// </summary>
        private void SetButtonState()
        {
            // When disabled, the tooltip is the standard text followed by a new line and the
            // state's Description explaining the restriction.
            UiState loadFromArchiveState = base.UiStateManager.LoadFromArchiveState;

            this.IsEnabled = loadFromArchiveState.IsEnabled;
            this.ToolTipToDisplay = IsEnabled
                                        ? string.Format("{0}", ResXLocalization.GetString("TOOLTIP_LOADFROMARCHIVE"))
                                        : string.Format("{0}{1}{2}", ResXLocalization.GetString("TOOLTIP_LOADFROMARCHIVE"), Environment.NewLine, loadFromArchiveState.Description);
        }

        /// <summary>
        /// Notify operatoion complete
        /// </summary>
        private void NotifyOperationComplete()
        {
            // The completion message carries the base class's InvariantComponents collection.
            Messenger.Default.Notify(new OperationCompleteMessage
            {
                Operation = ConfigurationManagerOperation.LoadFromArchive,
                ComponentCollection = InvariantComponents,
            });
        }

        /// <summary>
        /// Messenger callback for UiStateChanged; the argument is ignored and null is returned.
        /// </summary>
        private object UiStateChanged(object args)
        {
            SetButtonState();
            return null;
        }
    }
}
