using System.Windows.Input;
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows;
using System.Reflection;
using System.Threading;
using System.Runtime.CompilerServices;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.UIBase;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Business.Utilities.VersionSupport;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using ConfigurationManager.Controller;
using ConfigurationManager.Messages;
using ConfigurationManager.Helper;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Configuration Manager ViewModel class
    /// </summary>
    public class ConfigurationManagerVM  : ViewModelBase, IConfigManagerUiController
    {
        #region Members


        /// <summary>
        /// The exit command
        /// </summary>
        private ICommand _exitCommand;

        /// <summary>
        /// Supported Version Manager
        /// </summary>
        private ISupportedVersionManager _supportedVersionManager;

        /// <summary>
        /// The distributed system manager instance.
        /// </summary>
        private IDistributedSystemManager _distributedSystemManager;

        /// <summary>
        /// The u iState manager
        /// </summary>
        private IUiStateManager _uiStateManager;
      
        /// <summary>
        /// The archive invariant components
        /// </summary>
        private ComponentCollection<Component> _archiveInvariantComponents;

        /// <summary>
        /// The system invariant components
        /// </summary>
        private ComponentCollection<Component> _systemInvariantComponents;

        private bool _isBusy;
        private int _selectedTabIndex;
        /// <summary>
        /// The view pane starts dimmed at 0.15 opacity while the welcome screen is shown.
        /// </summary>
        private double _viewPaneOpacity = 0.15;
        /// <summary>
        /// Child view models are keyed by their type, so there is at most one per type. Replacing
        /// the whole dictionary does not raise change notification.
        /// </summary>
        private IDictionary<Type, ViewModelBase> _viewPanelVMs = new Dictionary<Type, ViewModelBase>();
        private bool _welcomeScreenVisibility = true;

        #endregion

        #region Constructor

        /// <summary>
        /// All wiring happens in Initialize. If any step fails, the constructor still returns, so
        /// members assigned after the failing step stay null.
        /// </summary>
        public ConfigurationManagerVM()
        {
            Initialize();
        }

        #endregion

        #region Interface Members And Properties
        
        /// <summary>
        /// Visibility of the welcome screen
        /// </summary>
        public bool WelcomeScreenVisibility
        {
            get
            {
                return _welcomeScreenVisibility;
            }
            set
            {
                _welcomeScreenVisibility = value;
                NotifyPropertyChanged(() => WelcomeScreenVisibility);
            }
        }
        /// <summary>
        /// Hold Child ViewModels
        /// </summary>
        public IDictionary<Type, ViewModelBase> ViewPanelVMs
        {
            get
            {
                return _viewPanelVMs;
            }
            set
            {
                _viewPanelVMs = value;
            }
        }
        /// <summary>
        /// Rendering Opacity for the ViewPane - UserControl
        /// </summary>
        public double ViewPaneOpacity
        {
            get
            {
                return _viewPaneOpacity;
            }
            set
            {
                _viewPaneOpacity = value;
                NotifyPropertyChanged(() => ViewPaneOpacity);
            }
        }
        /// <summary>
        /// Index of the currently selected tab
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                _selectedTabIndex = value;
                NotifyPropertyChanged(() => SelectedTabIndex);
            }
        }
        /// <summary>
        /// Exit command member
        /// </summary>
        public ICommand ExitCommand
        {
            get { return _exitCommand; }
        }

        /// <summary>
        /// Read from system button command view model instance
        /// </summary>
        public ReadFromSystemButtonVM ReadFromSystemBtnVm { get; private set; }

        /// <summary>
        /// Save view model instance
        /// </summary>
        public SaveToArchiveButtonVM SaveToArchiveBtnVm { get; private set; }

        /// <summary>
        /// Load to archive view model instance
        /// </summary>
        public LoadFromArchiveButtonVM LoadFromArchiveBtnVm { get; private set; }

        /// <summary>
        /// Write to system view model instance
        /// </summary>
        public WriteToSystemButtonVM WriteToSystemBtnVm { get; private set; }

        /// <summary>
        /// Gets the archive invariant components.
        /// </summary>
        public ComponentCollection<Component> ArchiveInvariantComponents
        {
          get { return _archiveInvariantComponents; }
        }

        /// <summary>
        /// Gets the system invariant components.
        /// </summary>
        public ComponentCollection<Component> SystemInvariantComponents
        {
          get { return _systemInvariantComponents; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        public bool IsBusy
        {
            set
            {
                _isBusy = value;
                NotifyPropertyChanged(() => IsBusy);
            }
            get
            {
                return _isBusy;
            }
        }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        public SummaryUCVM Summary { get; set; }

        /// <summary>
        /// Gets or sets the log content.
        /// </summary>
        public LogUCVM Log { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public NotesUCVM Notes { get; set; }

        /// <summary>
        /// Gets or sets the attachments.
        /// </summary>
        public AttachmentsUCVM Attachments { get; set; }

        /// <summary>
        /// Gets or sets the upgrade advisor.
        /// </summary>
        public UpgradeAdvisorVM UpgradeAdvisor { get; set; }

        /// <summary>
        /// Gets or sets the system status.
        /// </summary>
        public SystemStatusUCVM SystemStatus { get; set; }

        /// <summary>
        /// Gets or sets the component progress.
        /// </summary>
        public ComponentProgressUCVM ComponentProgress { get; set; }

        /// <summary>
        /// Gets or sets the WriteToSystem wizard.
        /// </summary>
        public WriteToSystemWizardUCVM WriteToSystemWizard { get; set; }

        #endregion

        #region Public Methods And Properties

        #region Exposed Utilities

        public string WelcomeMessage
        {
            get
            {
                // The resource text must contain a {0} placeholder. It receives the product
                // version read from the executing assembly's file on every get.
                return String.Format(Localization.ResXLocalization.GetString("WELCOME_TEXT_MAIN_WINDOW_1"),
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);
            }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Attaches commands with their corrosponding handlers.
        /// </summary>
        private void AttachCommands()
        {
            _exitCommand = new RelayCommand(Exit);
        }
        
        /// <summary>
        /// Initializes the product processing modules.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Create Instances
                IConfigurationManager configurationManager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface);
                // These are shared singletons, so the managers and controllers below all use the
                // same zip helper and logger.
                ZipHelper zipHelper = ZipHelper.Instance;
                Logger logger = Logger.Instance;          

                // The order matters because the UI state manager takes both the version manager
                // and the distributed system manager, so they must exist first.
                _supportedVersionManager = new SupportedVersionManager();
                _distributedSystemManager = new DistributedSystemManager(zipHelper, logger);
                _uiStateManager = new UiStateManager(_supportedVersionManager, _distributedSystemManager, zipHelper, logger);

                // Each controller is a single instance handed both to the save controller and to
                // its tab view model. Saving therefore sees the same notes, attachments, status
                // and advisor state the tabs edit.
                AttachmentsController attachmentsController = new AttachmentsController();
                NotesController notesController = new NotesController();
                SystemStatusController systemStatusController = new SystemStatusController();
                UpgradeAdvisorController upgradeAdvisorController = new UpgradeAdvisorController();

                // Initializing command button viewmodel members
                ReadFromSystemController readFromSystemManager = new ReadFromSystemController(_distributedSystemManager);
                WriteToSystemController writeToSystemManager = new WriteToSystemController(_distributedSystemManager, configurationManager, logger);
                SaveToArchiveController saveToArchiveManager = new SaveToArchiveController(attachmentsController, notesController, systemStatusController, upgradeAdvisorController, _distributedSystemManager, logger);

                // Each button view model receives this instance as its UI controller, so they call
                // back into the methods of the IConfigManagerUiController region.
                LoadFromArchiveBtnVm = new LoadFromArchiveButtonVM(this, _uiStateManager);
                SaveToArchiveBtnVm = new SaveToArchiveButtonVM(this, saveToArchiveManager, _uiStateManager);
                ReadFromSystemBtnVm = new ReadFromSystemButtonVM(this, readFromSystemManager, _uiStateManager);
                WriteToSystemBtnVm = new WriteToSystemButtonVM(this, writeToSystemManager, configurationManager, _uiStateManager);

                // Attach Commands
                AttachCommands();
                // Message handlers are registered before the tab view models below exist, so a
                // message delivered during construction would run before Notes and Attachments are
                // set.
                RegisterForMessages();                

                // Initialize user control viewmodel members
                Summary = new SummaryUCVM();
                // Log gets this instance, unlike the other tab view models, which get their
                // controllers.
                Log = new LogUCVM(this);
                Notes = new NotesUCVM(notesController);
                Attachments = new AttachmentsUCVM(attachmentsController);
                UpgradeAdvisor = new UpgradeAdvisorVM(upgradeAdvisorController);
                SystemStatus = new SystemStatusUCVM(systemStatusController);
                SystemStatus.UpdateCommand = new RelayCommand(data => GetSystemStatusDetails());

                // Subscribe to events
                Application.Current.MainWindow.Closing += MainWindow_Closing;
            }
            catch (Exception exc)
            {
                // A failure anywhere in construction is logged under the ConfigurationManager
                // component before the user is told.
                LogException(exc, ComponentType.ConfigurationManager);

                // Show the error and shut down the application.
                showMessageDialog(ResXLocalization.GetString("ERROR_INITIALIZATION_DETAIL"),
                                  ResXLocalization.GetString("ERROR_INITIALIZATION_TITLE"));

                // This requests shutdown; the constructor continues and returns normally.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Handler for window closing event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The CancelEventArgs is passed on so the unsaved-changes check can set Cancel and
            // keep the window open.
            SaveChangesForNotesAndAttachments(e);
        }

        /// <summary>
        /// Exit the application
        /// </summary>
        private void Exit(object data)
        {
            // The tool stays open unless a branch below sets this flag. A dialog closed with
            // neither Button1 nor Button2 therefore keeps it open.
            bool closeTool = false;
            // With no monitored tasks, the tool closes without asking.
            if (TaskMonitor.Instance.Tasks.Count > 0)
            {
                TaskMonitor taskMonitor = TaskMonitor.Instance;
                // An unsaved loaded archive takes precedence; the unsaved-notes prompt is shown
                // only when that task is absent.
                if (taskMonitor.Tasks.ContainsKey("ArchiveLoadedAndUnSaved"))
                {
                    ConfirmationDialogVM confirmationDialogVM = new ConfirmationDialogVM(ResXLocalization.GetString("TEXT_ARCHIVE_CONFIG"),
                                                                ResXLocalization.GetString("WARNING_UCONFIG_NOT_ARCHIVED_TITLE"),
                                                                ResXLocalization.GetString("TEXT_ARCHIVE_CONFIG"),
                                                                ResXLocalization.GetString("TEXT_DISCARD_CONFIG"));
                    DialogService.Resolve(DialogType.ConfirmationDialog, confirmationDialogVM).ShowDialog(DialogService.GetMainWindow());
                    // Button1 keeps the tool open and Button2 closes it. The same mapping applies
                    // in the notes branch below.
                    if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button1)
                    {
                        closeTool = false;
                    }
                    else if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button2)
                    {
                        closeTool = true;
                    }
                }
                else if (taskMonitor.Tasks.ContainsKey("UnsavedNotePresent"))
                {
                    ConfirmationDialogVM confirmationDialogVM = new ConfirmationDialogVM(
                        string.Format("{0}\n{1}\n{2}", ResXLocalization.GetString("WARNING_UNSAVEDNOTES_MSG_LINE1"),
                                                       ResXLocalization.GetString("WARNING_UNSAVEDNOTES_MSG_LINE2"),
                                                       ResXLocalization.GetString("WARNING_UNSAVEDNOTES_MSG_LINE3")),
                                                       ResXLocalization.GetString("WARNING_UNSAVEDNOTES_TITLE"),
                                                       ResXLocalization.GetString("TEXT_OK"),
                                                       ResXLocalization.GetString("TEXT_CANCEL"));
                    DialogService.Resolve(DialogType.ConfirmationDialog, confirmationDialogVM).ShowDialog(DialogService.GetMainWindow());
                    if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button1)
                    {
                        closeTool = false;
                    }
                    else if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button2)
                    {
                        closeTool = true;
                    }
                }
                else
                {
                    // Other monitored tasks do not block closing.
                    closeTool = true;
                }
            }
            else
            {
                closeTool = true;
            }
            if (closeTool)
            {
                // Closing the window raises Closing, so SaveChangesForNotesAndAttachments still
                // runs and may cancel the close.
                DialogService.GetMainWindow().Close();
            }
        }

        /// <summary>
        /// Registers for messages.
        /// </summary>
        private void RegisterForMessages()
        {
            // The registered delegates must return an object, so both handlers return null.
            Messenger.Default.Register("ActionDone", (obj) =>
            {
                DoneAction();
                return null;
            });

            Messenger.Default.Register("CloseDialog", (obj) =>
            {
                CloseDialog(obj);
                return null;
            });
        }
        #endregion

        #region IConfigManagerUIController Members
        /// <summary>
        /// Called when OperationCompleteMessage operation is sent to refresh buttons
        /// </summary>
        public void OnWindowLoaded()
        {
            // A Refresh operation-complete message prompts listeners to refresh the button states
            // once the window has loaded.
            Messenger.Default.Notify(new OperationCompleteMessage { Operation = ConfigurationManagerOperation.Refresh });
        }

        /// <summary>
        /// Sets the ui in busy state
        /// </summary>
        /// <param name="state">True or False</param>
        public void SetApplicationBusyState(bool state)
        {
            IsBusy = state;
        }
        /// <summary>
        /// Checks whether there are any unsaved notes or attachmnets and saves notes 
        /// if we are trying to close the application
        /// </summary>
        /// <param name="cancelParam">CancelEventArgs of the closing window or a CloseDialogMessage</param>
        public void SaveChangesForNotesAndAttachments(object cancelParam)
        {
            // cancelParam is either the window's CancelEventArgs or a CloseDialogMessage. For the
            // former this cast yields null, and the two cases are told apart by that null.
            CloseDialogMessage message = cancelParam as CloseDialogMessage;

            // Create the dialog object.
            GeneralConfirmationDialogVM confirmationDialogVM = new GeneralConfirmationDialogVM
              (
                "",
                string.Format(ResXLocalization.GetString("TEXT_CONFIRMATION_TEXT_HEADER"), ResXLocalization.GetString("TITLE_UNSAVED_CHANGES")),
                ResXLocalization.GetString("TEXT_CANCEL"),
                ResXLocalization.GetString("TEXT_OK"),
                System.Windows.Visibility.Collapsed,
                string.Empty
              );

            // Check whether an archive is loaded
            if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface).IsArchiveLoaded())
            {
                // Save the notes if there are unsaved notes
                if (Notes.HasAnyUnsavedNotes())
                {
                    confirmationDialogVM.ConfirmationText = ResXLocalization.GetString("TEXT_CONFIRMATION_TEXT_GENERAL");
                    DialogService.Resolve(DialogType.GeneralConfirmationDialog, confirmationDialogVM).ShowDialog(DialogService.GetMainWindow());

                    // OK writes the notes into the archive file. For a CloseDialogMessage it also
                    // sets Result to true and returns.
                    if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button2)
                    {
                        Notes.UpdateNotesToArchiveFile();
                        if (!ReferenceEquals(message, null))
                        {
                            message.Result = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Check if there are unsaved notes/attachments and Close the application.
                if (Attachments.HasAnyUnsavedAttachments() || Notes.HasAnyUnsavedNotes())
                {
                    // The text depends on the caller: closing the window versus handling a
                    // CloseDialogMessage.
                    confirmationDialogVM.ConfirmationText = ReferenceEquals(message, null) ? ResXLocalization.GetString("TEXT_ARCHIVE_DOES_NOT_EXIST") : ResXLocalization.GetString("TEXT_DOES_NOT_EXIST_LOAD_ARCHIVE");
                    DialogService.Resolve(DialogType.GeneralConfirmationDialog, confirmationDialogVM).ShowDialog(DialogService.GetMainWindow());

                    // Cancel keeps the window open or, for a message, sets Result to true. OK lets
                    // the close go ahead.
                    if (confirmationDialogVM.Result == ConfirmationDialogButtons.Button1)
                    {
                        // If cancelParam is neither type, nothing is set.
                        if (cancelParam is CancelEventArgs) 
                        {
                            ((CancelEventArgs)cancelParam).Cancel = true;
                        }
                        else
                        {
                            if(!ReferenceEquals(message, null))
                            {
                                message.Result = true;
                            }
                        }
                    }
                }             
            }
        }

        /// <summary>
        /// Loads attachments
        /// </summary>
        /// <param name="component">Component</param>
        public void DisplayAttachments(Component component)
        {
            Attachments.DisplayAttachmentsFromArchive(component);
        }

        /// <summary>
        /// Sets the job type.
        /// </summary>
        /// <param name="jobType">Type of the job.</param>
        public void SetJobType(string jobType)
        {
            SaveToArchiveBtnVm.UpdateJobsType(jobType);
            Attachments.SetAttachmentView();
        }

        /// <summary>
        /// Shows the welcome screen.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public void ShowWelcomeScreen(bool state)
        {
            WelcomeScreenVisibility = state;
        }

        /// <summary>
        /// Trigger Default View Based On The Button Click
        /// </summary>
        public void SwitchToDefaultView()
        {
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Updates the notes header based on the data.
        /// </summary>
        /// <param name="data">Header data.</param>
        public void UpdateNotesHeader(object data)
        {
            Notes.UpdateNotesText(data);
        }

        /// <summary>
        /// Gets the product system information.
        /// </summary>
        public void GetSystemStatusDetails()
        {
            SystemStatus.GetProductSystemInformation();
        }

        /// <summary>
        /// Populates the targetversions.
        /// </summary>
        public void PopulateTargetversions()
        {
            UpgradeAdvisor.PopulateTargetversions();
            SystemStatus.SelectTargetversions();
        }

        /// <summary>
        /// Clears the notes and attachments.
        /// </summary>
        public void ClearNotesAndAttachments()
        {
            // Notes and attachments are cleared only when an archive is loaded. The tab is reset
            // either way.
            if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface).IsArchiveLoaded())
            {
                Attachments.ClearAllAttachments();
                Notes.ClearNotes();
            }
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Clears the analyzed upgrade data.
        /// </summary>
        public void ClearAnalyzedUpgradeData()
        {
            if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface).IsArchiveLoaded())
            {
                UpgradeAdvisor.ClearAnalyzedUpgradeData();
            }
        }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <returns>Collection of attachments.</returns>
        public AsyncObservableCollection<ConfigurationManager.Model.Attachment> GetAttachments()
        {
            return Attachments.AttachmentCollection;
        }

        /// <summary>
        /// Gets the component progress VM.
        /// </summary>
        /// <returns>ComponentProgressUCVM.</returns>
        public ViewModelBase GetComponentProgressVM(Framework.SharedTypes.Classes.ConfigurationModel.ComponentCollection<Framework.SharedTypes.Classes.ConfigurationModel.Component> componentList, CancellationTokenSource cts)
        {
            // Each call replaces the previous progress view model with one bound to the new
            // component list and cancellation source.
            ComponentProgress = new ComponentProgressUCVM(this, componentList, cts);
            return ComponentProgress;
        }

        /// <summary>
        /// Updates the save to archive operation status.
        /// </summary>
        /// <param name="message">State of SaveToArchive Operation</param>
        public void UpdateSaveToArchiveOperationStatus(SaveToArchiveStateMessage message)
        {
            // The tab is reset to the first one before the attachments react to the save state.
            SelectedTabIndex = 0;            
            Attachments.UpdateOnReadFromSystemCompletion(message);
        }

        /// <summary>
        /// Updates the Write To System Operation Status.
        /// </summary>
        /// <param name="message">State of WriteToSystem Operation</param>
        public void UpdateWriteToSystemOperationStatus(WriteToSystemStateMessage message)
        {

        }
        #endregion

    }
}
