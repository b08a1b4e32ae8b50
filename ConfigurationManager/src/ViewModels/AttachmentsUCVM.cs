/*
 * Keeps a list of file attachments that are either local files picked by the user or items stored
 * in a loaded archive. It also opens them, deletes them and copies them out, singly or all into
 * one zip. Archived items carry no file path: they are extracted to the temp folder when they need
 * to be opened or copied, and those temp copies are deleted afterwards. Slow steps run on a
 * BackgroundWorker while a modal busy dialog blocks the UI, and list changes made from the worker
 * go through the dispatcher. Initialize wires the commands and the messenger handlers, which let
 * other parts read the list, start an attach with their own dialog, and switch the labels to
 * archive mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Model;
using ConfigurationManager.UIBase;
using Microsoft.Win32;
using System.IO;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.ProductActivator;
using ConfigurationManager.Localization;
using System.Windows;
using ConfigurationManager.Utilities;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Helper;
using ConfigurationManager.Messages;
using System.ComponentModel;
using System.Diagnostics;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Controller;
using System.Globalization;
using ConfigurationManager.Languages;


namespace ConfigurationManager.ViewModels
{
    public class AttachmentsUCVM : DiskSpaceCheckViewModelBase
    {
        private ICommand _browseCommand;
        private ICommand _openCommand;
        private ICommand _deleteCommand;
        private ICommand _downloadCommand;
        private ICommand _downloadAllCommand;
        private AsyncObservableCollection<Attachment> _attachmentCollection;
        private string _title;
        private string _sourceName;
        /// <summary>
        /// Starting folder for the browse dialog. Attach sets it to the folder of the chosen files,
        /// and it goes back to the desktop whenever the list becomes empty.
        /// </summary>
        private string _attachmentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        /// <summary>
        /// Process started by the most recent Open. Its Exited event triggers the removal of
        /// extracted temp copies. A later Open overwrites this reference.
        /// </summary>
        private Process processHost;
        /// <summary>
        /// Builds the archive component from a list of attachments. Adding and removing archived
        /// items both use it.
        /// </summary>
        private IAttachmentsController _attachmentsController;
        private string _attachmentsGridDefaultText;

        /// <summary>
        /// Constructor of Attachment user control
        /// </summary>
        public AttachmentsUCVM(IAttachmentsController controller)
        {
            // Must be set before Initialize, because Initialize registers the messenger handlers
            // that may end up calling AddAttachmentsToArchive, which uses this controller.
            _attachmentsController = controller;
            Initialize();
        }

        #region Properties
        /// <summary>
        /// Attachment Popup Title Property.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                NotifyPropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Name of the source computer.
        /// </summary>
        public string SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                _sourceName = value;
                NotifyPropertyChanged(() => SourceName);
            }
        }

        /// <summary>
        /// Text for the grid. SetAttachmentView and UpdateOnReadFromSystemCompletion set the
        /// local-system wording, and OnArchiveDetailsNotification sets the archive wording.
        /// </summary>
        public string AttachmentsGridDefaultText
        {
            get { return _attachmentsGridDefaultText; }
            set
            {
                _attachmentsGridDefaultText = value;
                NotifyPropertyChanged(() => AttachmentsGridDefaultText);
            }
        }

        /// <summary>
        /// Command to bind between UI and ViewModel.
        /// This will collect AttachmentCollection.
        /// </summary>
        public ICommand BrowseCommand
        {
            get { return _browseCommand; }
        }

        /// <summary>
        /// Command to bind between UI and ViewModel.
        /// This will Open the Attachment.
        /// </summary>
        public ICommand OpenCommand
        {
            get { return _openCommand; }
        }
        /// <summary>
        /// Command to bind between UI and ViewModel
        /// This will delete the attachment.
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        /// <summary>
        /// Command to bind between UI and ViewModel.
        /// This will save the respective attachment.
        /// </summary>
        public ICommand DownloadCommand
        {
            get { return _downloadCommand; }
        }

        /// <summary>
        /// Command to bind between UI and ViewModel.
        /// This will save all the attachments in respective directory.
        /// </summary>
        public ICommand DownloadAllCommand
        {
            get { return _downloadAllCommand; }
        }

        /// <summary>
        /// List of Attachments.
        /// </summary>
        public AsyncObservableCollection<Attachment> AttachmentCollection
        {
            get
            {
                return _attachmentCollection;
            }
            set
            {
                // The commands and messenger handlers read the backing field, so a collection
                // assigned here is the one they work on from then on.
                _attachmentCollection = value;
                NotifyPropertyChanged(() => AttachmentCollection);
            }
        }

        #endregion

        /// <summary>
        /// Executable method to Browse button.
        /// </summary>
        private void ExecuteBrowse(Object obj)
        {
            // Several files can be picked at once, and the dialog opens in the folder used last.
            OpenFileDialog dlg = new OpenFileDialog
            {
                Multiselect = true,
                InitialDirectory = _attachmentDirectory
            };

            var attachmentMgr = ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA);
            var archiveFile = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.AA);

            // The real work is in Attach, which takes the dialog as an object because it is also
            // registered as the "Attach" messenger handler. A caller sending that message must
            // pass an OpenFileDialog.
            Attach(dlg);
        }

        private object Attach(object param)
        {
            var dlg = param as OpenFileDialog;
            // The file dialog runs modally on the UI thread. If the user cancels, nothing is
            // added.
            if (dlg.ShowDialog() == true)
            {
                // The busy dialog is created here but shown only at the end, after the worker
                // starts. Its modal ShowDialog call returns once the worker side closes it.
                var blockingDialog = DialogService.Resolve(DialogType.BusyIndicatorDialog, new BusyIndicatorDialogVM(ResXLocalization.GetString(ResXKeyConstants.BUSYINDICATORUC_MESSAGE), ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT)));

                // FileName is the first selected file, so its folder becomes the next starting
                // folder.
                _attachmentDirectory = Path.GetDirectoryName(dlg.FileName);
                BackgroundWorker worker = new BackgroundWorker();
                // New attachments are gathered in a local list on the worker thread and join the
                // bound collection only after the archive step.
                var attachmentCollection = new List<Attachment>();

                worker.DoWork += (x, y) =>
                {
                    try
                    {
                        List<string> duplicateFiles = new List<string>();
                        foreach (string fileName in dlg.FileNames)
                        {
                            var file = new FileInfo(fileName);
                            // Duplicates are matched on file name only, not on full path. For
                            // example, C:\a\x.txt is rejected when D:\b\x.txt is already listed.
                            if (_attachmentCollection.Any(item => item.FileName == Path.GetFileName(fileName)))
                            {
                                duplicateFiles.Add(Path.GetFileName(fileName));
                                continue;
                            }

                            Attachment attachment = new Attachment
                            {
                                FileName = Path.GetFileName(fileName),
                                FilePath = fileName,
                                Type = NativeMethods.GetRegisteredFileType(fileName),
                                DateAdded = DateTime.Now,
                                DateModified = file.LastWriteTime,
                                Size = byteToRespectiveKBMBGBConverter(file.Length, false)
                            };

                            attachmentCollection.Add(attachment);
                        }

                        try
                        {
                            // Either all or none: if any selected name is a duplicate, none of the
                            // picked files are added, including the new ones, and the error lists
                            // the duplicate names joined by commas.
                            if (!duplicateFiles.Any())
                            {
                                // Paired with UnregistryDiskSpaceMessage in the finally block, so
                                // the registration is undone even when adding to the archive
                                // throws.
                                RegistryDiskSpaceMessage();
                                // Only acts when an archive is loaded; its result is not checked.
                                // On success it marks these same objects as archived and clears
                                // their paths before they join the list. Otherwise they keep their
                                // local path and stay unsaved for HasAnyUnsavedAttachments.
                                AddAttachmentsToArchive(attachmentCollection);

                                foreach (Attachment item in attachmentCollection)
                                {
                                    // The bound collection is changed on the dispatcher thread.
                                    // Invoke waits for the add, so items appear in selection
                                    // order.
                                    Application.Current.Dispatcher.Invoke(new Action(() => _attachmentCollection.Add(item)));

                                    Logger.Instance.Write(new Log
                                    {
                                        Message = string.Format(ResXLocalization.GetString(ResXKeyConstants.LOG_ATTACHMENT_ADDED), item.FileName),
                                        ComponentType = "Attachments",
                                        Module = Module.StandAlone,
                                        DateTime = DateTime.Now,
                                        LogType = LogType.Information
                                    });
                                }
                            }
                            else
                            {
                                // The busy dialog is closed first so the error box is not stuck
                                // behind it. RunWorkerCompleted will still call Close afterwards.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    blockingDialog.Close();

                                    DialogService.Resolve(DialogType.GeneralMessageDialog, new GeneralMessageBoxVM(string.Format(ResXLocalization.GetString(ResXKeyConstants.ATTACHMENT_DUPLICATEFILE_ERROR),
                                        string.Join(",", duplicateFiles)), ResXLocalization.GetString(ResXKeyConstants.TITLE_TEXT_ATTACHMENT_ERROR))).ShowDialog(DialogService.GetMainWindow());
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures from the disk-space step and the archive step. The
                            // outer catch below covers errors while reading file details, such as
                            // FileInfo or the registered type lookup.
                            LogException(ex, ComponentType.AttachmentsView);
                            Application.Current.Dispatcher.Invoke(new Action(() => blockingDialog.Close()));
                            // Runs on the worker thread, unlike the dialog close just above it.
                            showMessageDialog(ex.Message,ResXLocalization.GetString("ATTACHMENT_ERROR"));
                        }
                        finally
                        {
                            UnregistryDiskSpaceMessage();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogException(ex, ComponentType.AttachmentsView);
                        Application.Current.Dispatcher.Invoke(new Action(() => blockingDialog.Close()));
                        showMessageDialog(ex.Message,ResXLocalization.GetString("ATTACHMENT_ERROR"));
                    }
                };

                // The worker was started from the UI thread, so this runs there. It closes the
                // busy dialog in every outcome.
                worker.RunWorkerCompleted += (x, y) =>
                {
                    blockingDialog.Close();
                };

                worker.RunWorkerAsync();

                blockingDialog.ShowDialog(DialogService.GetMainWindow());
            }

            // The messenger handler signature needs a return value. Nothing uses it.
            return null;
        }

        /// <summary>
        /// Executable method to Open button.
        /// </summary>
        private void ExecuteOpen(Object obj)
        {
            // The command parameter is the row's Attachment. Any other value makes Open do
            // nothing.
            Attachment attachement = obj as Attachment;

            if (attachement != null)
            {
                var isImageFile = false;

                // Archived items have no path until they are extracted to the temp folder here.
                // Local files keep their own path.
                UpdateFilePathForArchivedAttachments(attachement);

                try
                {
                    // Used as a test: loading succeeds only for formats GDI+ can read. The image
                    // is disposed at once so the file is not held open, and any failure leaves
                    // isImageFile false.
                    System.Drawing.Image.FromFile(attachement.FilePath).Dispose();
                    isImageFile = true;
                }
                catch (Exception)
                {
                   
                }
                if (!isImageFile)
                {
                    // Non-images start with the shell's default verb for their type. Images use
                    // the "edit" verb instead.
                    processHost = Process.Start(attachement.FilePath);
                }
                else
                {
                    processHost = Process.Start(new ProcessStartInfo
                    {
                        Verb = "edit",
                        FileName = attachement.FilePath
                    });
                }

                // Process.Start can return null when the shell starts no new process. Then no
                // Exited handler is hooked up, and the temp copy stays until another cleanup runs.
                if (processHost != null)
                {
                    // Exited is raised only when EnableRaisingEvents is true.
                    processHost.EnableRaisingEvents = true;
                    processHost.Exited += new EventHandler(processHost_Exited);
                }
            }
        }

        private void processHost_Exited(object sender, EventArgs e)
        {
            processHost.Exited -= new EventHandler(processHost_Exited);
            // Deletes every extracted temp copy in the list, not only the one for the process that
            // exited.
            CleanUpForArchivedAttachments();
        }

        private void UpdateFilePathForArchivedAttachments(Attachment attachement)
        {
            if (attachement.FilePath == null)
            {
                var attachmentCtrl = ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA);
                // ExtractAttachment writes the stored file under the temp folder and returns the
                // path it used, which the item then keeps.
                attachement.FilePath = attachmentCtrl.ExtractAttachment(attachement.FileName, Path.GetTempPath());
            }
        }

        private void CleanUpForArchivedAttachments()
        {
            try
            {
                foreach (Attachment attachment in _attachmentCollection)
                {
                    // Only archived items that were extracted are touched, so the user's own local
                    // files are never deleted.
                    if (attachment.IsArchived && attachment.FilePath != null)
                    {
                        if (File.Exists(attachment.FilePath))
                        {
                            File.Delete(attachment.FilePath);
                        }

                        // Clearing the path makes the next Open or Download extract a fresh copy.
                        attachment.FilePath = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Executable method to Delete Button.
        /// </summary>
        private void ExecuteDelete(Object obj)
        {
            Attachment attachement = obj as Attachment;
            if (attachement != null)
            {
                // When this static flag is true, the confirmation is skipped and the delete goes
                // ahead at once.
                if (!GeneralConfirmationDialogVM.ShowGenConfDialogForAttachments)
                {
                    var genVM = new GeneralConfirmationDialogVM(ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT_CNFRM_DELETE), string.Format(ResXLocalization.GetString(ResXKeyConstants.TEXT_CONFIRMATION_DELETE),
                        ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT)), ResXLocalization.GetString(ResXKeyConstants.TEXT_CANCEL),
                        ResXLocalization.GetString(ResXKeyConstants.ATTACHMENTUC_DELETE), Visibility.Visible,ResXLocalization.GetString("TEXT_ATTACHMENT"));
                    var dlg = DialogService.Resolve(DialogType.GeneralConfirmationDialog, genVM);
                    dlg.ShowDialog(DialogService.GetMainWindow());
                    // Button1 is the first button (labelled cancel) and stops the delete; any
                    // other result continues.
                    if (genVM.Result == ConfirmationDialogButtons.Button1) return;
                }

                // Only archived items in a loaded archive need the slow removal from the archive.
                // Unsaved or local items are simply dropped from the list.
                if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.AA).IsArchiveLoaded() && attachement.IsArchived)
                {
                    IDialogWindow blockingDialog = DialogService.Resolve(DialogType.BusyIndicatorDialog, new BusyIndicatorDialogVM(ResXLocalization.GetString(ResXKeyConstants.BUSYINDICATORUC_MESSAGE), ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT)));

                    var worker = new BackgroundWorker();
                    worker.DoWork += (x, y) =>
                    {
                        var attachmentController = ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA);
                        // The component is built from just this one attachment so the archive
                        // removes exactly that entry.
                        var attachmentComponent = _attachmentsController.BuildAttachmentComponent(new List<Attachment> { attachement });
                        // The stored size text is turned back into a byte count for the removal
                        // call.
                        attachmentController.RemoveAttachment(attachement.FileName, GenericHelper.ConvertToBytes(attachement.Size), attachmentComponent);
                    };

                    worker.RunWorkerCompleted += (_, workerCompletedEventArgs) =>
                    {
                        blockingDialog.Close();

                        // The item leaves the list only if removal from the archive did not throw.
                        // On error the list stays as it was.
                        if (workerCompletedEventArgs.Error == null)
                        {
                            // Sent with UpdateArchiveSize set, so OnArchiveDetailsNotification
                            // leaves the labels alone while other listeners get the new archive
                            // size.
                            Messenger.Default.Notify(new ArchiveDetailsMessage { UpdateArchiveSize = true, ArchiveSize = GetArchiveSize() });
                            DeleteAttachment(attachement);
                        }
                        else
                        {
                            showMessageDialog(ResXLocalization.GetString("ERROR_ATTACHMENT_REMOVE"), ResXLocalization.GetString("ATTACHMENT_ERROR"));
                        }
                    };

                    worker.RunWorkerAsync();

                    blockingDialog.ShowDialog(DialogService.GetMainWindow());
                }
                else
                {
                    DeleteAttachment(attachement);
                }
            }
        }

        private void DeleteAttachment(Attachment attachement)
        {
            // Always called on the UI thread, either from the command or from RunWorkerCompleted,
            // so the bound collection can be changed directly.
            _attachmentCollection.Remove(attachement);
            Logger.Instance.Write(new Log { Message = string.Format(ResXLocalization.GetString(ResXKeyConstants.LOG_ATTACHMENT_REMOVED), attachement.FileName), ComponentType = "Attachments", Module = Module.StandAlone, DateTime = DateTime.Now, LogType = LogType.Information });

            // Once the last item is gone, the browse dialog starts from the desktop again.
            if (!_attachmentCollection.Any())
            {
                _attachmentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        private long GetArchiveSize()
        {
            return ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA).GetArchiveSize();
        }

        /// <summary>
        /// Executable method to Download Button
        /// </summary>
        private void ExecuteDownload(Object attachment)
        {
            Attachment attachement = attachment as Attachment;

            if (attachement != null)
            {
                SaveFileDialog dlg = new SaveFileDialog
                {
                    FileName = attachement.FileName,
                    DefaultExt = Path.GetExtension(attachement.FilePath),
                    Filter = "All Files|*.*"
                };

                if (dlg.ShowDialog() == true)
                {
                    IDialogWindow blockingDialog = DialogService.Resolve(DialogType.BusyIndicatorDialog, new BusyIndicatorDialogVM(ResXLocalization.GetString(ResXKeyConstants.BUSYINDICATORUC_MESSAGE), ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT)));

                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (x, y) =>
                    {
                        // Same extraction as UpdateFilePathForArchivedAttachments, but done on the
                        // worker thread so a large extract does not block the UI.
                        if (attachement.FilePath == null)
                        {
                            var attachmentCtrl = ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA);
                            attachement.FilePath = attachmentCtrl.ExtractAttachment(attachement.FileName, Path.GetTempPath());
                        }
                        // Overwrites the target; the save dialog has already asked the user about
                        // replacing an existing file.
                        File.Copy(attachement.FilePath, dlg.FileName, true);
                    };

                    worker.RunWorkerCompleted += (x, y) =>
                    {
                        blockingDialog.Close();
                        // Removes the temp copy whether or not the copy succeeded. Errors are
                        // logged and shown afterwards, on the UI thread.
                        CleanUpForArchivedAttachments();
                        if (y.Error != null)
                        {
                            LogException(y.Error, ComponentType.AttachmentsView);
                            showMessageDialog(y.Error.Message, ResXLocalization.GetString("ATTACHMENT_ERROR"));
                        }
                    };

                    worker.RunWorkerAsync();

                    blockingDialog.ShowDialog(DialogService.GetMainWindow());
                }
            }
        }

        /// <summary>
        /// Can Execute Method to DownloadAll button.
        /// </summary>
        bool CanExecuteDownloadAll(object obj)
        {
            // Keeps Download All disabled while the list is empty.
            return _attachmentCollection.Any();
        }

        /// <summary>
        ///  Executable method to DownloadAll button.
        /// </summary>

        void ExecuteDownloadAll(object obj)
        {
            SaveFileDialog dlg = new SaveFileDialog
            {
                FileName = "Attachments",
                DefaultExt = ".zip",
                Filter = "Zip Files (*.zip)|*zip"
            };

            if (dlg.ShowDialog() == true)
            {
                IDialogWindow blockingDialog = DialogService.Resolve(DialogType.BusyIndicatorDialog, new BusyIndicatorDialogVM(ResXLocalization.GetString(ResXKeyConstants.BUSYINDICATORUC_MESSAGE), ResXLocalization.GetString(ResXKeyConstants.TEXT_ATTACHMENT)));
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (x, y) =>
                {
                    try
                    {
                        // Every archived item is extracted first, so each entry has a real path.
                        // Local items keep their own path.
                        foreach (Attachment attachment in _attachmentCollection)
                        {
                            UpdateFilePathForArchivedAttachments(attachment);
                        }

                        // Passes the full list of paths and the chosen zip file name. Archived
                        // items are included through their temp copies.
                        ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA).DownloadAllAttachments(_attachmentCollection.Select(attachment => attachment.FilePath).ToList(), dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex, ComponentType.AttachmentsView);
                        // Closes the busy dialog on the UI thread before showing the error.
                        // RunWorkerCompleted still runs afterwards and also cleans up the temp
                        // copies.
                        Application.Current.Dispatcher.Invoke(new Action(() => { blockingDialog.Close(); }));
                        showMessageDialog(ex.Message, ResXLocalization.GetString("ATTACHMENT_ERROR"));
                    }
                };

                worker.RunWorkerCompleted += (x, y) =>
                {
                    blockingDialog.Close();
                    CleanUpForArchivedAttachments();
                };

                worker.RunWorkerAsync();

                blockingDialog.ShowDialog(DialogService.GetMainWindow());
            }
        }
        #region Initialize
        /// <summary>
        /// Initialize all necessary fields to perform operations.
        /// </summary>
        private void Initialize()
        {
            // RelayCommand without a CanExecute, so Browse, Open, Delete and Download are always
            // enabled. Open, Delete and Download check their parameter instead.
            _browseCommand = new RelayCommand(ExecuteBrowse);
            _openCommand = new RelayCommand(ExecuteOpen);
            _deleteCommand = new RelayCommand(ExecuteDelete);
            _downloadCommand = new RelayCommand(ExecuteDownload);
            _downloadAllCommand = new RelayCommand(ExecuteDownloadAll, CanExecuteDownloadAll);
            // Created here and only emptied later, never set back to null, so the field
            // dereferences elsewhere do not see null unless the public setter is given null.
            _attachmentCollection = new AsyncObservableCollection<Attachment>();

            // Messenger registrations reference this instance's methods, so these handlers reach
            // this instance.
            Messenger.Default.Register<ArchiveDetailsMessage>(OnArchiveDetailsNotification);
            // Returns a copy of the list, so callers cannot change the bound collection through
            // it.
            Messenger.Default.Register(SharedMessageTypes.GetAttachments, GetAttachments);
            // Lets other code start the attach flow by sending its own OpenFileDialog under the
            // name "Attach".
            Messenger.Default.Register("Attach", Attach);
        }

        private List<Attachment> GetAttachments(object arg)
        {
            return _attachmentCollection.ToList();
        }

        public void SetAttachmentView()
        {
            // Local-system mode: the source is the name of this machine.
            Title = ResXLocalization.GetString(ResXKeyConstants.ATTACHMENTUC_SELECT);
            SourceName = Environment.MachineName;
            AttachmentsGridDefaultText = ConfigurationManagerResources.AttachmentsGridDefaultText;
        }

        public void UpdateOnReadFromSystemCompletion(object obj)
        {
            SaveToArchiveStateMessage message = obj as SaveToArchiveStateMessage;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Only a message with IsEnabled set switches the labels back to local-system mode;
                // otherwise nothing changes.
                if (message.IsEnabled)
                {
                    Title = ResXLocalization.GetString(ResXKeyConstants.ATTACHMENTUC_SELECT);
                    AttachmentsGridDefaultText = ResXLocalization.GetString("AttachmentsGridDefaultText");
                    SourceName = Environment.MachineName;
                }
            }));
        }

        private object OnArchiveDetailsNotification(object obj)
        {
            ArchiveDetailsMessage archiveDetails = obj as ArchiveDetailsMessage;
            // Size-update messages, such as the ones this class sends after adding or removing,
            // skip the label change. Only archive-open notices switch to archive mode.
            if (!archiveDetails.UpdateArchiveSize)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (archiveDetails != null)
                    {
                        Title = ResXLocalization.GetString(ResXKeyConstants.ATTACHMENTUC_ARCHIVE_SELECT);
                        AttachmentsGridDefaultText = ResXLocalization.GetString(ResXKeyConstants.ARCHIVE_GRID_DEFAULTTEXT_ATTACHMENTS);
                        // The source shows the archive file name without folder or extension; for
                        // example, C:\x\Backup.cfg gives "Backup".
                        SourceName = Path.GetFileNameWithoutExtension(archiveDetails.ArchiveName);
                    }
                }));
            }
            return null;
        }

        public void DisplayAttachmentsFromArchive(Framework.SharedTypes.Classes.ConfigurationModel.Component attachmentComponent)
        {
            // Clears the list before the try block, so even a failed load leaves no items from the
            // previous source.
            AttachmentCollection.Clear();
            try
            {
                if (attachmentComponent != null)
                {
                    foreach (var attachmentItem in attachmentComponent.ComponentItems)
                    {
                        // Each component item becomes one archived attachment with no path. It is
                        // extracted only when opened or downloaded.
                        Attachment eachAttachment = new Attachment
                        {
                            FileName = attachmentItem.DisplayName,
                            FilePath = null,
                            IsArchived = true
                        };
                        // Added before its attributes are read, so an attribute parse failure
                        // leaves this item in the list with partial details.
                        AttachmentCollection.Add(eachAttachment);
                        foreach (var attributeItem in attachmentItem.Attributes)
                        {
                            switch (attributeItem.Name)
                            {
                                case "Type":
                                    eachAttachment.Type = attributeItem.Value;
                                    break;
                                case "DateAdded":
                                    // The date must match MM/dd/yyyy exactly; a value with a time
                                    // part, for example, throws FormatException. The catch below
                                    // then stops loading the remaining items.
                                    eachAttachment.DateAdded = DateTime.ParseExact(attributeItem.Value, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                                    break;
                                case "DateModified":
                                    eachAttachment.DateModified = DateTime.ParseExact(attributeItem.Value, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                                    break;
                                // Attribute names not matched by a case are ignored.
                                case "Size":
                                    eachAttachment.Size = attributeItem.Value;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex, ComponentType.AttachmentsView);
                showMessageDialog(ex.Message,ResXLocalization.GetString(ResXKeyConstants.ATTACHMENT_ERROR));
            }
        }

        public bool HasAnyUnsavedAttachments()
        {
            // An item is unsaved when it is not yet in the archive, such as files attached while
            // no archive was loaded.
            return AttachmentCollection.Any(attachment => !attachment.IsArchived);
        }

        public bool AddAttachmentsToArchive(List<Attachment> attachmentCollection)
        {
            var result = false;
            // Returns false without doing anything when no archive is loaded. It also returns
            // false when AddAttachments reports failure, and then the items are left unchanged.
            if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.AA).IsArchiveLoaded())
            {
                var attachmentController = ProductActivator.ProductActivator.GetAttachmentImplementation(ConfigurationManagerUseCases.AA);
                var attachmentComponent = _attachmentsController.BuildAttachmentComponent(attachmentCollection);
                result = attachmentController.AddAttachments(attachmentComponent);
                if (result)
                {
                    foreach (Attachment attachment in attachmentCollection)
                    {
                        // Marking items archived and clearing the path means later opens and
                        // downloads extract from the archive instead of using the original file.
                        attachment.IsArchived = true;
                        attachment.FilePath = null;
                    }
                    // Announces the new archive size after a successful add, with
                    // UpdateArchiveSize set so the labels stay unchanged.
                    Messenger.Default.Notify(new ArchiveDetailsMessage { UpdateArchiveSize = true, ArchiveSize = GetArchiveSize() });
                }
            }           
            return result;
        }

        public void ClearAllAttachments()
        {
            // Resets the browse folder the same way DeleteAttachment does when the list becomes
            // empty.
            _attachmentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // clear the collection
            AttachmentCollection.Clear();
        }

        #endregion //Initialize
    }
}
