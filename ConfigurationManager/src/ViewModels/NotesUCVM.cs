/*
 * Presents the notes list for the system or for a loaded archive. Notes arrive as a Component
 * through the ImportNotesCollection messenger handler and are edited in an observable collection,
 * where the selected note drives the details pane. They are written back through the notes
 * controller and the product activator's notes implementation. Deleted notes that were already
 * processed are kept in DeletedNotes, so HasAnyUnsavedNotes can report them until the next archive
 * save. Two collection-change handlers keep the export flag and a task-monitor marker in step with
 * whether any notes exist.
 */
namespace ConfigurationManager.ViewModels
{
    using Business.Utilities;
    using Controller;
    using Framework.SharedTypes.Classes;
    using Framework.SharedTypes.Classes.ConfigurationModel;
    using Framework.SharedTypes.Enums;
    using Framework.SharedTypes.Interfaces;
    using Framework.SharedTypes.Log;
    using Framework.SharedTypes.Messages;
    using Localization;
    using Model;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using UIBase;

    public class NotesUCVM : ViewModelBase
    {
        #region Fields

        private ICommand _deleteCommand = null;

        private ICommand _newCommand = null;

        private ICommand _previousNoteCommand = null;

        private ICommand _nextNoteCommand = null;

        private ICommand _lostFocusCommand = null;

        private Note _selectedNote;

        /// <summary>
        /// Mirrors whether a note is selected; the SelectedNote setter keeps it in step.
        /// </summary>
        private bool _enableDetails;

        private bool _exportEnabled;

        private string _notesHeaderMain = null;

        private Visibility _notesDetailsVisibility;

        /// <summary>
        /// Toggled rather than set, so each new note produces a change notification the view can
        /// react to.
        /// </summary>
        private bool _isSetFocus;

        private INotesController _notesController;

        private string _displayName = ResXLocalization.GetString("TEXT_NOTES");

        private bool _isEnabled = true;

        /// <summary>
        /// SelectDefaultNote finds the freshly created collection empty at this point, so no note
        /// is selected at construction.
        /// </summary>
        public NotesUCVM(INotesController controller)
        {
            this._notesController = controller;
            this.Notes = new AsyncObservableCollection<Note>();
            this.DeletedNotes = new ObservableCollection<Note>();
            this._deleteCommand = new RelayCommand(this.DeleteNotes, this.CanDeletedNotes);

            this._newCommand = new RelayCommand(this.NewNotes);

            this._previousNoteCommand = new RelayCommand(this.ShowPreviousNote, this.CanShowPreviousNote);

            this._nextNoteCommand = new RelayCommand(this.ShowNextNote, this.CanShowNextNote);

            this._lostFocusCommand = new RelayCommand(this.LostTextBoxFocus);

            // Lets other parts of the application push a notes component in, or pull the current
            // notes out, by message type without holding a reference to this view model.
            Messenger.Default.Register(SharedMessageTypes.ImportNotesCollection, this.ImportNotesCollection);

            Messenger.Default.Register(SharedMessageTypes.GetNotes, this.GetNotesCollection);

            this.Notes.CollectionChanged += this.Notes_CollectionChanged;

            // SetExportEnableSatate unhooks itself once export is enabled, and DeleteNotes
            // re-hooks it when the list empties. As a result, the flag is recomputed only on the
            // change from empty to non-empty.
            this.Notes.CollectionChanged += this.SetExportEnableSatate;

            this.SelectDefaultNote();
        }

        #endregion Fields

        #region Properties

        public string DisplayName
        {
            get { return this._displayName; }
        }

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }

            set
            {
                this._isEnabled = value;
            }
        }

        /// <summary>
        ///     This is the ObservableCollection that contains
        ///     collection of Notes that have to be displayed in Notes Tab
        /// </summary>
        public ObservableCollection<Note> Notes { get; private set; }

        /// <summary>
        /// Receives deleted notes that were already processed. It is cleared only after the notes
        /// are written to a loaded archive.
        /// </summary>
        public ObservableCollection<Note> DeletedNotes { get; set; }

        public ICommand DeleteCommand
        {
            get { return this._deleteCommand; }
        }

        public ICommand NewCommand
        {
            get { return this._newCommand; }
        }

        public ICommand PreviousNoteCommand
        {
            get
            {
                return this._previousNoteCommand;
            }
        }

        public ICommand NextNoteCommand
        {
            get
            {
                return this._nextNoteCommand;
            }
        }

        public bool IsSetFocus
        {
            get
            {
                return this._isSetFocus;
            }
            set
            {
                this._isSetFocus = value;
                this.NotifyPropertyChanged(() => this.IsSetFocus);
            }
        }

        public Note SelectedNote
        {
            get
            {
                return this._selectedNote;
            }

            set
            {
                this._selectedNote = value;
                // The details-pane flag is updated before SelectedNote is announced, so listeners
                // of SelectedNote see a matching EnableDetails.
                this.EnableDisalbeNoteDetialsPane();
                this.NotifyPropertyChanged(() => this.SelectedNote);
            }
        }

        public bool EnableDetails
        {
            get
            {
                return this._enableDetails;
            }

            set
            {
                this._enableDetails = value;
                this.NotifyPropertyChanged(() => this.EnableDetails);
            }
        }

        public string NotesHeaderMain
        {
            get
            {
                return this._notesHeaderMain;
            }

            set
            {
                this._notesHeaderMain = value;
                this.NotifyPropertyChanged(() => this.NotesHeaderMain);
            }
        }

        public string NotesHeaderValue
        {
            get
            {
                return this._notesHeaderValue;
            }

            set
            {
                this._notesHeaderValue = value;
                this.NotifyPropertyChanged(() => this.NotesHeaderValue);
            }
        }

        public Visibility NotesDetailsVisible
        {
            get
            {
                return this._notesDetailsVisibility;
            }

            set
            {
                this._notesDetailsVisibility = value;
                this.NotifyPropertyChanged(() => this.NotesDetailsVisible);
            }
        }

        public bool ExportEnabled
        {
            get
            {
                return this._exportEnabled;
            }

            set
            {
                this._exportEnabled = value;
                this.NotifyPropertyChanged(() => this.ExportEnabled);
            }
        }

        public string NotesGridDefaultText
        {
            get
            {
                return this._notesGridDefaultText;
            }

            set
            {
                this._notesGridDefaultText = value;
                this.NotifyPropertyChanged(() => this.NotesGridDefaultText);
            }
        }
        #endregion Properties

        private string _notesHeaderValue = null;
        private string _notesGridDefaultText;

        /// <summary>
        /// With notes present, the whole list is rebuilt into a component but written only when an
        /// archive is loaded; DeletedNotes is then emptied. With no notes, the archive notes file
        /// is removed without checking whether an archive is loaded.
        /// </summary>
        public void UpdateNotesToArchiveFile()
        {
            if (this.Notes != null && this.Notes.Count > 0)
            {
                var hlsManager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.ConfigurationUtility);
                var saveNotes = this._notesController.BuildNotesToComponent(this.Notes.ToList());

                if (hlsManager.IsArchiveLoaded())
                {
                    ProductActivator.ProductActivator.GetNotesImplementation(ConfigurationManagerUseCases.ConfigurationUtility).UpdateNotes(saveNotes);
                    this._notesController.UpdateNotesProcessing();

                    if (this.DeletedNotes != null)
                    {
                        this.DeletedNotes.Clear();
                    }
                }
            }
            else
            {
                ProductActivator.ProductActivator.GetNotesImplementation(ConfigurationManagerUseCases.ConfigurationUtility).RemoveNotesFile("ArchiveNotes.json", "Notes");
            }
        }

        /// <summary>
        /// The argument must be a Component or the cast throws; null leaves the list just cleared.
        /// Each item's attributes are read by position: 0 date, 1 subject, 2 content, 3 person.
        /// </summary>
        public object ImportNotesCollection(object notesComponent)
        {
            if (this.Notes != null)
            {
                this.Notes.Clear();
            }

            if (notesComponent != null)
            {
                var notesto = (Component)notesComponent;
                if (notesto != null)
                {
                    foreach (var item in notesto.ComponentItems)
                    {
                        Note note = new Note();
                        // The text must match the month/day/year, 24-hour time layout exactly and
                        // is parsed with the invariant culture; any other layout throws
                        // FormatException.
                        note.Date = DateTime.ParseExact(item.Attributes[0].Value.ToString(), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                        note.Subject = item.Attributes[1].Value.ToString();
                        note.Content = item.Attributes[2].Value.ToString();
                        note.Person = item.Attributes[3].Value.ToString();
                        this.Notes.Add(note);
                    }

                    this.NotesDetailsVisible = Visibility.Visible;
                    this.SelectDefaultNote();
                    this._notesController.UpdateNotesProcessing();
                }
            }

            // The messenger callback signature expects an object; nothing is returned.
            return null;
        }

        /// <summary>
        /// Returns a new list, so callers can iterate it while Notes changes, but the Note objects
        /// themselves are shared.
        /// </summary>
        public List<Note> GetNotesCollection(object arg)
        {
            return this.Notes.ToList();
        }

        /// <summary>
        /// On an empty list the previous selection is kept, so after ClearNotes a removed note can
        /// still be SelectedNote.
        /// </summary>
        public void SelectDefaultNote()
        {
            if (this.Notes.Count > 0)
            {
                this.SelectedNote = this.Notes[0];
            }
        }

        /// <summary>
        /// data is compared with the localized system label. Anything else is treated as an archive
        /// path, so "Backup.zip" shows "Backup" as the header value. A null data throws when
        /// ToString is called.
        /// </summary>
        public void UpdateNotesText(object data)
        {
            if (data.ToString().Equals(ResXLocalization.GetString("TEXT_SYSTEM")))
            {
                this.NotesHeaderMain = string.Format(ResXLocalization.GetString("NOTES_HEADERMAIN"), ResXLocalization.GetString("NOTES_FORSYSTEM"));
                this.NotesHeaderValue = System.Environment.MachineName;
                this.NotesGridDefaultText = ResXLocalization.GetString("NOTESNEW_HEADER");
            }
            else
            {
                this.NotesHeaderMain = string.Format(ResXLocalization.GetString("NOTES_HEADERMAIN"), ResXLocalization.GetString("NOTES_FORARCHIVE"));
                this.NotesHeaderValue = Path.GetFileNameWithoutExtension(data.ToString());
                this.NotesGridDefaultText = ResXLocalization.GetString("NotesGridDefaultText");
            }

            this.SelectDefaultNote();
        }

        public bool CanDeletedNotes(object data)
        {
            if (this._selectedNote != null && this.Notes.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Deletes the Notes
        /// </summary>
        /// <param name="data"></param>
        public void DeleteNotes(object data)
        {
            // The dialog is skipped when the static flag is set. Otherwise deletion goes ahead
            // only when the dialog returns Button2; any other result leaves everything untouched
            // and also skips the later save.
            if (!GeneralConfirmationDialogVM.ShowGenConfDialogForNotes)
            {
                GeneralConfirmationDialogVM generalConfirmation = new GeneralConfirmationDialogVM(ResXLocalization.GetString("TEXT_CONFIRMATION_TEXT"), string.Format(ResXLocalization.GetString("TEXT_CONFIRMATION_DELETE"), ResXLocalization.GetString("TEXT_NOTE")), ResXLocalization.GetString("TEXT_CANCEL"), ResXLocalization.GetString("NOTESUC_DELETE"), Visibility.Visible, ResXLocalization.GetString("TEXT_NOTE"));

                DialogService.Resolve(DialogType.GeneralConfirmationDialog, generalConfirmation).ShowDialog(DialogService.GetMainWindow());
                if (generalConfirmation.Result == ConfirmationDialogButtons.Button2)
                {
                    this.DeleteSelectedNotes(data);
                }
                else
                {
                    return;
                }
            }
            else
            {
                this.DeleteSelectedNotes(data);
            }

            // When the last note is gone, export is disabled and SetExportEnableSatate is attached
            // again. Removing it first avoids a second subscription if it was still attached.
            if (this.Notes.Count == 0)
            {
                this.NotesDetailsVisible = Visibility.Visible;
                this.ExportEnabled = false;
                this.Notes.CollectionChanged -= this.SetExportEnableSatate;
                this.Notes.CollectionChanged += this.SetExportEnableSatate;
            }

            // Without a loaded archive no save runs here, so deleted processed notes stay in
            // DeletedNotes.
            if (ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.ConfigurationUtility).IsArchiveLoaded())
            {
                this.UpdateNotesToArchiveFile();
            }
        }

        /// <summary>
        /// data must enumerate Note objects, or Cast throws. It is copied to a list first, so
        /// removing from Notes cannot disturb the enumeration when data is backed by Notes.
        /// </summary>
        private void DeleteSelectedNotes(object data)
        {
            var notes = ((System.Collections.IEnumerable)data).Cast<Note>().ToList();
            foreach (var note in notes)
            {
                Logger.Instance.Write(new Log { Message = string.Format(ResXLocalization.GetString("LOG_NOTE_TEXT_DELETED"), note.Subject), ComponentType = "Notes", SenderName = ResXLocalization.GetString("TEXT_NOTES"), Module = Module.ConfigAppLog, DateTime = DateTime.Now, LogType = LogType.Information });
                // Only processed notes are recorded. Unprocessed ones simply leave the list and
                // add nothing to HasAnyUnsavedNotes.
                if (note.IsProcessed)
                {
                    this.DeletedNotes.Add(note);
                }

                // Remove returns false when the note is not in Notes; the user is told, and the
                // loop continues with the next note.
                if (!this.Notes.Remove(note))
                {
                    DialogService.Resolve(DialogType.GeneralMessageDialog, new GeneralMessageBoxVM(string.Format(ResXLocalization.GetString("TEXT_CAN_NOT_DELETE_NOTE"), note.Subject))).ShowDialog(DialogService.GetMainWindow());
                }
            }
        }

        /// <summary>
        /// IsSetFocus is flipped first so a focus change is signalled. The new note is then
        /// appended at the end and selected, which enables the details pane.
        /// </summary>
        public void NewNotes(object data)
        {
            this.IsSetFocus = !this.IsSetFocus;
            Note note = new Note();
            this.Notes.Add(note);
            this.EnableDetails = true;
            this.SelectedNote = note;
            // The subject is whatever a new Note starts with; when empty, only the localized
            // suffix is logged.
            Logger.Instance.Write(new Log { Message = string.Format("{0}{1}", string.IsNullOrEmpty(note.Subject) ? string.Empty : note.Subject, ResXLocalization.GetString("LOG_NOTE_TEXT_ADDED")), ComponentType = "Notes", SenderName = ResXLocalization.GetString("TEXT_NOTES"), Module = Module.ConfigAppLog, DateTime = DateTime.Now, LogType = LogType.Information });
            this.NotesDetailsVisible = Visibility.Visible;
        }

        #region Command Event Handlers

        /// <summary>
        /// Moves to the next higher index: with three notes and index 1 selected, index 2 becomes
        /// selected, and at the last index nothing happens. If the selection is not in Notes,
        /// IndexOf gives -1 and index 0 is selected.
        /// </summary>
        public void ShowPreviousNote(object data)
        {
            if (this._selectedNote != null && this.Notes.Count > 0)
            {
                int currentNoteIndexPosition = Notes.IndexOf(this._selectedNote);
                if (currentNoteIndexPosition < (Notes.Count - 1))
                {
                    this.SelectedNote = Notes[currentNoteIndexPosition + 1];
                }
            }
        }

        /// <summary>
        /// Matches ShowPreviousNote: true unless the selection sits at the last index. A selection
        /// missing from the list (index -1) also returns true.
        /// </summary>
        public bool CanShowPreviousNote(object data)
        {
            if (this._selectedNote != null && this.Notes.Count > 0 && Notes.IndexOf(this._selectedNote) < (Notes.Count - 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves to the next lower index, for example from 1 to 0. At index 0, or with a selection
        /// not in Notes, nothing happens.
        /// </summary>
        public void ShowNextNote(object data)
        {
            if (this._selectedNote != null && this.Notes.Count > 0)
            {
                int currentNoteIndexPosition = Notes.IndexOf(this._selectedNote);
                if (currentNoteIndexPosition > 0)
                {
                    this.SelectedNote = Notes[currentNoteIndexPosition - 1];
                }
            }
        }

        /// <summary>
        /// True only when the selection sits at index 1 or above.
        /// </summary>
        public bool CanShowNextNote(object data)
        {
            if (this._selectedNote != null && this.Notes.Count > 0 && Notes.IndexOf(this._selectedNote) > 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Methods

        private void EnableDisalbeNoteDetialsPane()
        {
            if (this._selectedNote == null)
            {
                this.EnableDetails = false;
            }
            else
            {
                this.EnableDetails = true;
            }
        }

        /// <summary>
        /// Runs only while subscribed. After enabling export it detaches itself, so later changes
        /// leave ExportEnabled alone until DeleteNotes re-attaches it.
        /// </summary>
        private void SetExportEnableSatate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (this.Notes.Count > 0 && this.ExportEnabled == false)
            {
                this.ExportEnabled = true;
                this.Notes.CollectionChanged -= this.SetExportEnableSatate;
            }
        }

        private void Notes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // after all operations on collection done and collection is not empty only then we show symbol
            if (this.Notes.Count > 0)
            {
                // The marker is added on every change while notes exist, and removed once the list
                // is empty, including after Clear.
                TaskMonitor.Instance.Add("UnsavedNotePresent", new TaskMonitorItem { TaskName = "UnsavedNotePresent", DisplayName = "UnsavedNotePresent" });
            }
            else
                TaskMonitor.Instance.Remove("UnsavedNotePresent");
        }

        /// <summary>
        /// False only when both lists are empty, and any pending deletion makes it true. Otherwise
        /// it is true when some note is not yet processed.
        /// </summary>
        internal bool HasAnyUnsavedNotes()
        {
            if (!this.Notes.Any() && !this.DeletedNotes.Any())
            {
                return false;
            }
            else if (!this.DeletedNotes.Any())
            {
                return this.Notes.Any(item => !item.IsProcessed);
            }

            return true;
        }

        /// <summary>
        /// Clearing raises CollectionChanged, so the task-monitor marker is removed, but
        /// SelectedNote is not reset.
        /// </summary>
        public void ClearNotes()
        {
            if (this.Notes != null)
            {
                this.Notes.Clear();
            }
        }

        public ICommand LostFocusCommand => this._lostFocusCommand;

        /// <summary>
        /// Every focus loss triggers a full save attempt; with an empty list this removes the
        /// archive notes file.
        /// </summary>
        private void LostTextBoxFocus(object param)
        {
            this.UpdateNotesToArchiveFile();
        }
        #endregion Methods
    }
}
