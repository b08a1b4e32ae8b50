/*
 * Runs the save-to-archive button. It turns the button on or off and sets its tooltip from the UI
 * state manager, again on every UiStateChanged message. When the command fires, it asks for a zip
 * path and shows an options dialog. It then registers messenger callbacks, publishes the component
 * collection and a summary, and starts a background task that runs the controller's
 * ExecuteSaveToArchive while a progress dialog is shown. The callbacks read the password and
 * database choices from the options view model stored by OpenSelectionDialog. The registrations
 * are removed in a finally block once ShowDialog returns.
 */
namespace ConfigurationManager.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
    using ConfigurationManager.Framework.SharedTypes.Constants;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Framework.SharedTypes.Interfaces;
    using ConfigurationManager.Framework.SharedTypes.Log;
    using ConfigurationManager.Framework.SharedTypes.Messages;

    using ConfigurationManager.Helper;
    using ConfigurationManager.Localization;
    using ConfigurationManager.Messages;
    using ConfigurationManager.Model;
    using ConfigurationManager.UIBase;

    /// <summary>
    /// Button view model for Save To Archive; the operation plumbing such as InvariantComponents,
    /// Dialog, CanProceedWithOperation and the message helpers comes from ProductOperationBase.
    /// </summary>
    public class SaveToArchiveButtonVM : ProductOperationBase
    {
        /// <summary>
        /// Starts empty until SetButtonState runs in the constructor.
        /// </summary>
        private string toolTipToDisplay = string.Empty;
        private ICommand saveToArchiveCommand;
        private bool isEnabled;
        private IConfigManagerUiController configManagerUiController;
        private ISaveToArchiveController saveToArchivecontroller;
        /// <summary>
        /// Stays null until the first SaveToArchive run opens the options dialog; PromptForPassword
        /// reads Password and IsPasswordProtected from it during the archive run.
        /// </summary>
        private SaveToArchiveOptionsUCVM saveToArchiveOptionsVM = null;

        /// <summary>
        /// Hooks UiStateChanged before the first SetButtonState, so both the starting state and
        /// later changes reach IsEnabled and ToolTipToDisplay.
        /// </summary>
        public SaveToArchiveButtonVM(IUiStateManager uiStateManager)
            : base(uiStateManager)
        {
            this.saveToArchiveCommand = new RelayCommand(this.SaveToArchive);
            Messenger.Default.Register(SharedMessageTypes.UiStateChanged, this.UiStateChanged);
            this.SetButtonState();
        }

        /// <summary>
        /// Only this constructor sets the two controllers that SaveToArchive and
        /// OpenSelectionDialog dereference; it chains to the state constructor first.
        /// </summary>
        public SaveToArchiveButtonVM(IConfigManagerUiController configurationManagerController, ISaveToArchiveController saveToArchiveController, IUiStateManager uiStateManager)
            : this(uiStateManager)
        {
            this.configManagerUiController = configurationManagerController;
            this.saveToArchivecontroller = saveToArchiveController;
        }

        /// <summary>
        /// Exposed under the name WriteToArchiveCommand, but backed by the RelayCommand that runs
        /// SaveToArchive.
        /// </summary>
        public ICommand WriteToArchiveCommand
        {
            get
            {
                return this.saveToArchiveCommand;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.isEnabled = value;
                // Raises change notification so bound controls refresh whenever SetButtonState
                // assigns a new value.
                this.NotifyPropertyChanged(() => this.IsEnabled);
            }
        }

        /// <summary>
        /// Gets or sets tool tip to display
        /// </summary>
        public string ToolTipToDisplay
        {
            get
            {
                return this.toolTipToDisplay;
            }

            set
            {
                this.toolTipToDisplay = value;
                this.NotifyPropertyChanged(() => this.ToolTipToDisplay);
            }
        }

        /// <summary>
        /// Fetches the latest json and xml files and write them onto the archive. 
        /// </summary>
        /// <param name="data">Generic argument passed through command and not being used
        /// here.</param>
        private void SaveToArchive(object data)
        {
            // Marks the current operation and returns the UI to the default view before any dialog
            // is shown.
            ViewModelBase.updateCurrentOperation(ConfigurationManagerOperation.SaveToArchive);
            this.configManagerUiController.SwitchToDefaultView();

            // Builds a suggested name such as "Configuration-PC1-<short name and
            // version>_yyyy-MM-dd_HH-mm-ss.zip", using the machine name and the local time.
            StringBuilder savedFileYear = this.GetDefaultArchiveNameForWriteToArchive();

            string outFilename = DialogService.OpenSaveFileDialog(savedFileYear.ToString(), "Zip Files (*.zip)|*zip");

            // An empty result means the user closed the save dialog; the method leaves before any
            // messages are registered, so nothing needs undoing.
            if (string.IsNullOrEmpty(outFilename))
            {
                return;
            }
            else
            {
                // The chosen name is passed through GetFileExtensionIncluded with "zip" before
                // anything is derived from it.
                outFilename = this.GetFileExtensionIncluded(outFilename, "zip");
            }

            FileInfo folderPath = new FileInfo(outFilename);
            // Stores the directory plus the file name without its extension in the static
            // ArchivePath, so "C:\Out\cfg.zip" becomes "C:\Out\cfg"; other view models can read
            // this shared value.
            ViewModelBase.ArchivePath = Path.Combine(folderPath.DirectoryName, Path.GetFileNameWithoutExtension(outFilename));

            this.saveToArchiveOptionsVM = this.OpenSelectionDialog();
           
            // Proceed holds the options dialog's result; false ends the run here, still before any
            // registration.
            if (!this.saveToArchiveOptionsVM.Proceed.Value)
            {
                return;
            }

            try
            {
              
                // Callbacks are registered before the task starts, so the controller can ask for
                // the password, progress updates and selected databases while the archive is
                // written.
                this.RegisterMessages();

                // The same source goes to the progress view model and to ExecuteSaveToArchive; the
                // token given to StartNew only stops the task from starting if it is already
                // cancelled.
                var cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;


                //Apply operation mode and filters on components based on operation mode
                this._invariantComponents = this.saveToArchivecontroller.ConfigManager.GetComponentCollection(ConfigurationManagerOperation.SaveToArchive);
                // The collection for this operation is fetched fresh, its optional components are
                // marked, and then it is broadcast so listeners see the marked set.
                this.saveToArchivecontroller.CheckAndMarkOptionalComponent(this._invariantComponents);

                Messenger.Default.Notify(SharedMessageTypes.ComponentCollectionUpdate, this._invariantComponents);
                SummaryContentMessage scm = new SummaryContentMessage();
                // Only content-filtered components go into the summary; Replace is false, and the
                // same scm object is sent again later with Restore set if the run does not finish.
                ObservableCollection<Component> components =
                        this.GetFilteredComponents(this.InvariantComponents.Components, ComponentFilter.Content);
                scm.Replace = false;
                scm.ViewModels.Add(new ContentUCVM(components, true, ProductIdentifier.InstalledProductFullName(), ProductIdentifier.InstalledProductVersionString()));
                Messenger.Default.Notify<SummaryContentMessage>(scm);


                // The progress view model is built over the same components and cancellation
                // source; its caption and texts are set before the dialog wrapping it is shown.
                ComponentProgressUCVM cpucvm = (ComponentProgressUCVM)this.configManagerUiController.GetComponentProgressVM(this.InvariantComponents, cts);
                cpucvm.Operation = ConfigurationManagerOperation.SaveToArchive;
                cpucvm.ActionDesc = "Save";
                cpucvm.OperationDesc = ResXLocalization.GetString("TEXT_OPERATION_STA");
                ProgressDialogVM pdvm = new ProgressDialogVM(cpucvm);
                pdvm.CurrentProgressDialog = cpucvm;
                Messenger.Default.Notify("CaptionTextMessage", ResXLocalization.GetString("TITLE_SAVING_TO_ARCHIVE"));

                DirectoryInfo path = new DirectoryInfo(ViewModelBase.ArchivePath);
                // DirectoryInfo.Name gives the last segment of ArchivePath, so the notes header
                // shows "cfg" for "C:\Out\cfg".
                this.configManagerUiController.UpdateNotesHeader(path.Name);

                // The archive is written on a worker thread while the modal progress dialog
                // further down keeps the UI responsive.
                Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                this.saveToArchivecontroller.ExecuteSaveToArchive(ViewModelBase.ArchivePath, this.InvariantComponents, cts);
                                cpucvm.ButtonText = ResXLocalization.GetString("TEXT_OK");
                                // On success the progress dialog is switched to an OK button and
                                // marked complete, and the unsaved-archive entry is removed from
                                // TaskMonitor.
                                cpucvm.Completed = true;                              
                                TaskMonitor.Instance.Remove("ArchiveLoadedAndUnSaved");

                                // The archive and OS summary details and the completion and
                                // encryption notices are only sent when the base class allows the
                                // operation to proceed; otherwise the earlier summary is restored.
                                if (this.CanProceedWithOperation)
                                {
                                    this.UpdateArchiveInformation(this.InvariantComponents, outFilename);
                                    this.UpdateOSInformation(this.InvariantComponents, SummaryContent.Archive);
                                   
                                    this.NotifyOperationComplete();

                                    // Confirm Creating a new Encryption key by version of Archive here 
                                    this.NotifyForEncryptionKey(this.InvariantComponents);
                                }
                                else
                                {
                                    scm.Restore = true;

                                    // This branch runs on the worker thread, so the restore
                                    // message is marshalled to the UI dispatcher.
                                    Application.Current.Dispatcher.Invoke(
                                        DispatcherPriority.Background, new Action(() =>
                                        {
                                            Messenger.Default.Notify<SummaryContentMessage>(scm);
                                        }));
                                }
                            }
                            catch (ConfigException cex)
                            {
                                // Configuration errors are logged with their source and path,
                                // shown with the controller's message lines, and the dialog is
                                // closed.
                                Logger.Instance.Write(new Log
                                {
                                    Message = cex.Message,
                                    ComponentType = ComponentType.SaveToArchive,
                                    SenderName = cex.Source,
                                    Module = cex.ExceptionPath,
                                    DateTime = DateTime.Now,
                                    LogType = LogType.Device
                                });

                                this.showMessageDialog(cex.Messages, String.Format(ResXLocalization.GetString("TEXT_SYSTEM_ERROR"), ResXLocalization.GetString("TEXT_OPERATION_STA")));
                                this.CloseDialog(true);
                            }
                            catch (OperationCanceledException)
                            {
                                // UI work for cancellation goes through the dispatcher: it shows
                                // the cancel message and restores the summary before the status
                                // bar and button state are reset.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            this.showMessageDialog(new string[] { String.Format(
                                                                ResXLocalization.GetString("MSG_OPERATION_CANCELED"), ResXLocalization.GetString("TEXT_OPERATION_STA")), string.Empty, string.Empty },
                                                                ResXLocalization.GetString("TEXT_OPERATION_STA_CANCELLED"));
                                            scm.Restore = true;
                                            Messenger.Default.Notify<SummaryContentMessage>(scm);
                                        }));

                                // Set back status on status bar
                                this.configManagerUiController.UpdateNotesHeader(ResXLocalization.GetString("TEXT_SYSTEM"));
                                this.configManagerUiController.UpdateSaveToArchiveOperationStatus(new SaveToArchiveStateMessage() { IsEnabled = true });

                                // Clears the component collection so a cancelled run leaves no
                                // partial selection behind.
                                this.InvariantComponents.ClearAllItems();

                                this.CloseDialog(true);
                            }
                            catch (Exception ex)
                            {
                                // Any other failure inside the task, including a missing or
                                // duplicated ProductVersion attribute in NotifyForEncryptionKey,
                                // is logged, shown, and the dialog is closed.
                                this.LogException(ex, ComponentType.SaveToArchive);

                                Application.Current.Dispatcher.Invoke(new Action(() => this.showMessageDialog(ex.Message)));
                                this.CloseDialog(true);
                            }
                        }, ct).ContinueWith(
                            t =>
                            {
                                var ex = t.Exception;

                                this.LogException(ex, ComponentType.SaveToArchive);

                                Application.Current.Dispatcher.Invoke(new Action(() => this.showMessageDialog(ex.Message)));
                            },
                            CancellationToken.None,
                            TaskContinuationOptions.OnlyOnFaulted,
                            TaskScheduler.FromCurrentSynchronizationContext());

                // Shows the progress dialog modally after the task has started; execution resumes
                // here when the dialog is closed.
                this.Dialog = DialogService.Resolve(DialogType.ProgressDialog, pdvm);
                this.Dialog.ShowDialog(DialogService.GetMainWindow());
            }
            catch (Exception ex)
            {
                this.LogException(ex, ComponentType.SaveToArchive);
                this.showMessageDialog(ex.Message);
            }
            finally
            {
                // Runs after ShowDialog returns or after an exception, removing each registration
                // made by RegisterMessages.
                this.UnregisterMessages();
            }
        }

        /// <summary>
        /// Shows the encryption-key notice only when a convert-database UI component exists and its
        /// first item's version reaches Constants.FirstVersionWithEncryption.
        /// </summary>
        private void NotifyForEncryptionKey(ComponentCollection<Component> invariantComponents)
        {
            Component convertComponent =
                invariantComponents.Components.Where(c =>
                c is UIComponent && (c as UIComponent).OperationType.HasFlag(OperationType.ConvertDatabase)).FirstOrDefault();

            if (convertComponent != null)
            {
                ComponentItem item = convertComponent.ComponentItems.FirstOrDefault();
                if (item != null)
                {
                    // Single throws if the attribute is missing or appears twice; here that
                    // exception is caught by the background task's general handler.
                    var version = item.Attributes.Single(attr => attr.Name == "ProductVersion")
                           .Value;

                    string[] parsedVersion = version.Split('.');

                    if (parsedVersion.Count() > 2)
                    {
                        version = String.Format("{0}.{1}{2}", parsedVersion[0], parsedVersion[1], parsedVersion[2]);
                    }

                    // Invariant culture makes the "." parse as a decimal point under any UI
                    // locale.
                    if (double.Parse(version, CultureInfo.InvariantCulture) >= Constants.FirstVersionWithEncryption)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => this.showMessageDialog(ResXLocalization.GetString("STA_ENCRYPTIONKEY_MESSAGE"), ComponentType.SaveToArchive)));
                    }
                }
            }
        }
        /// <summary>
        /// Opens Summary for Save To archive.
        /// </summary>
        /// <returns>Saves to archive selected options VM.</returns>
        private SaveToArchiveOptionsUCVM OpenSelectionDialog()
        {
            // The options view model is told whether the system is distributed, and the dialog's
            // result is stored in Proceed for SaveToArchive to check.
            SaveToArchiveOptionsUCVM ucvm = new SaveToArchiveOptionsUCVM(this.configManagerUiController, saveToArchivecontroller.IsDistributedSystem);
            ProgressDialogVM pdvm = new ProgressDialogVM(ucvm);
            Messenger.Default.Notify("CaptionTextMessage", ResXLocalization.GetString("TITLE_SAVING_TO_ARCHIVE"));
            pdvm.CurrentProgressDialog = ucvm;
            // Reuses the Dialog property, which SaveToArchive later replaces with the progress
            // dialog.
            this.Dialog = DialogService.Resolve(DialogType.ProgressDialog, pdvm);
            ucvm.Proceed = this.Dialog.ShowDialog(DialogService.GetMainWindow());
            return ucvm;
        }

        /// <summary>
        /// Mirrors RegisterMessages, including the disk-space message registration from the base
        /// class.
        /// </summary>
        private void UnregisterMessages()
        {
            Messenger.Default.UnRegister(SharedMessageTypes.CompressionPassword);
            Messenger.Default.UnRegister(SharedMessageTypes.UpdateArchiveProgress);
            Messenger.Default.UnRegister(SharedMessageTypes.GetSelectedArchiveDatabases);
            Messenger.Default.UnRegister<ControllerMessage>();
            this.UnregistryDiskSpaceMessage();
        }

        private void RegisterMessages()
        {
            Messenger.Default.Register<ControllerMessage>(this.ShowControllerMessage);
            Messenger.Default.Register(SharedMessageTypes.UpdateArchiveProgress, this.updateArchiveProgress);
            Messenger.Default.Register(SharedMessageTypes.CompressionPassword, this.PromptForPassword);
            Messenger.Default.Register(SharedMessageTypes.GetSelectedArchiveDatabases, this.GetSelectedArchiveDatabases);
            this.RegistryDiskSpaceMessage();
        }

        /// <summary>
        /// Returns the builder, not a string; the caller calls ToString when passing it to the save
        /// dialog.
        /// </summary>
        private StringBuilder GetDefaultArchiveNameForWriteToArchive()
        {
            StringBuilder saveAs = new StringBuilder();

            saveAs.Append("Configuration");
            saveAs.Append("-");
            saveAs.Append(Environment.MachineName);
            saveAs.Append(String.Format("-{0}", ProductIdentifier.InstalledProductShortNameAndVersion()));
            saveAs.Append("_");

            saveAs.Append(DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
            saveAs.Append(".zip");

            return saveAs;
        }

        public void UpdateJobsType(string obj)
        {
            // Stores the jobs type string in the JobsType property of the base class.
            this.JobsType = obj;
        }

        // This is a callback method to populate the password to the Archiver
        private PasswordResponse PromptForPassword(object obj)
        {
            return new PasswordResponse
            {
                Password = this.saveToArchiveOptionsVM.Password,
                SkipPasswordProtection = !this.saveToArchiveOptionsVM.IsPasswordProtected, // True if password is not protected
                CancelOperation = false
            };
        }

        // This is a callback method to inform the user interface layer as to what are the databases which should be shown for
        // a given archive.  
        private object GetSelectedArchiveDatabases(object arg)
        {

            // Reads the static collection on SaveToArchiveOptionsUCVM and returns the names of
            // entries marked IncludeInArchive, or an empty array if none are.
            var databasesInfo = SaveToArchiveOptionsUCVM.ArchivedHistoricalDataCollection.Where(a => a.IncludeInArchive);
            if (databasesInfo != null)
            {
                return databasesInfo.Select(x => x.DatabaseName).ToArray();
            }

            return new string[]{};
        }

        private void SetButtonState()
        {
            // The state comes from the shared UI state manager, so each UiStateChanged message
            // re-reads it.
            UiState uiState = this.UiStateManager.SaveToArchiveState;

            this.IsEnabled = uiState.IsEnabled;

            // When enabled, the tooltip is just the localized text; when disabled, the state's
            // Description is added on a new line to say why.
            this.ToolTipToDisplay = (this.IsEnabled) ?
                string.Format("{0}", ResXLocalization.GetString("TOOLTIP_SAVETOARCHIVE")) :
                string.Format("{0}{1}{2}", ResXLocalization.GetString("TOOLTIP_SAVETOARCHIVE"), Environment.NewLine, uiState.Description);
        }

        private void NotifyOperationComplete()
        {
            // Broadcasts the finished operation together with the component collection so
            // listeners can act on the saved set.
            Messenger.Default.Notify<OperationCompleteMessage>(
                new OperationCompleteMessage()
                    {
                        Operation = ConfigurationManagerOperation.SaveToArchive,
                        ComponentCollection = this.InvariantComponents
                    });
        }

        private object UiStateChanged(object args)
        {
            this.SetButtonState();
            // Returns null because the messenger callback signature needs a return value.
            return null;
        }

        // Designed for interacting with the user via message box
        protected object ShowControllerMessage(object arg)
        {
            // Any argument that is not a ControllerMessage is ignored, and nothing is shown.
            var msg = arg as ControllerMessage;
            if (msg == null)
            {
                return null;
            }

            this.showMessageDialog(msg.Message, msg.Title);
            return null;
        }
    }
}
