/*
 * Backs a two-button confirmation dialog, typically for a deletion, with an optional "don't show
 * again" checkbox. The six-argument constructor sets the button texts, caption and checkbox label,
 * and it is the only constructor that creates the four commands; the shorter constructors just set
 * a message list and caption. Cancel and delete presses store a ConfirmationDialogButtons value in
 * Result before sending a CloseDialogMessage for this instance. The checkbox commands write static
 * flags, so a choice made in one dialog is seen by every later instance for the life of the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    public class GeneralConfirmationDialogVM : ViewModelBase
    {
        /// <summary>
        /// The message constructors fill this as a one-item list; the six-argument constructor
        /// leaves it null.
        /// </summary>
        private List<string> _message;
        private string _captionText;

        #region Constructors

        public GeneralConfirmationDialogVM()
        {

        }

        public GeneralConfirmationDialogVM(string message)
            : this()
        {
            // The single message is wrapped in a new list so that Message always exposes a List,
            // even for one line.
            _message = new List<string>() { message };
        }

        public GeneralConfirmationDialogVM(string message, string title)
            : this(message)
        {
            _captionText = title;
        }

        /// <summary>
        /// Only messages[0] is kept. An empty array throws IndexOutOfRangeException, and a null
        /// array throws NullReferenceException, before this body runs.
        /// </summary>
        public GeneralConfirmationDialogVM(string[] messages, string title)
            : this(messages[0])
        {
            _captionText = title;
        }

        /// <summary>
        /// With any other constructor, CancelCommand, DeleteCommand, CheckedCommand and
        /// UnCheckedCommand stay null. ChkDontShowVisible and CheckParameterText are set through
        /// their setters, so change notifications fire for them.
        /// </summary>
        public GeneralConfirmationDialogVM(string confirmationText, string captionText, string CancelBtnText, string DeleteBtnText, Visibility chkBoxVisible, string CheckCmdParam)
            : this()
        {
            _ConfirmationText = confirmationText;
            _cancelBtnText = CancelBtnText;
            _deleteBtnText = DeleteBtnText;
            _captionText = captionText;
            // The checkbox label always comes from the CHKDNTSHOWCONTENT resource; callers cannot
            // pass their own text.
            _chkDontShowContent = ResXLocalization.GetString("CHKDNTSHOWCONTENT");
            _cancelCommand = new RelayCommand(CancelClicked);
            _deleteCommand = new RelayCommand(DeleteClicked);
            _checkedCommand = new RelayCommand(CheckBoxCheckedEvent);
            _unCheckedCommand = new RelayCommand(CheckBoxUnCheckedEvent);
            ChkDontShowVisible = chkBoxVisible;
            CheckParameterText = CheckCmdParam;
        }

        #endregion

        #region Properties
        public ConfirmationDialogButtons Result
        {
            get { return _result; }
            set
            {
                _result = value;
                NotifyPropertyChanged(() => Result);
            }
        }

        #region Commands

        public ICommand CancelCommand => _cancelCommand;
        private ICommand _cancelCommand;

        public ICommand DeleteCommand => _deleteCommand;
        private ICommand _deleteCommand;

        #endregion

        #region Methods
        private void CancelClicked(object obj)
        {
            // Result is set before the close message so it already holds Button1 when the message
            // goes out. Here the close Result is true, the opposite of DeleteClicked.
            Result = ConfirmationDialogButtons.Button1;
            Messenger.Default.Notify(new CloseDialogMessage() { Result = true, Sender = this });
        }

        private void DeleteClicked(object obj)
        {
            // Delete stores Button2 and closes with Result false.
            Result = ConfirmationDialogButtons.Button2;
            Messenger.Default.Notify(new CloseDialogMessage() { Result = false, Sender = this });
        }
        private ConfirmationDialogButtons _result;
        #endregion

        #region Properties for string formatting
        private string _ConfirmationText;
        public string ConfirmationText
        {
            get { return _ConfirmationText; }
            set
            {
                _ConfirmationText = value;
                NotifyPropertyChanged(() => ConfirmationText);
            }
        }
        private string _chkDontShowContent;
        public string ChkDontShowContent
        {
            get { return _chkDontShowContent; }
            set
            {
                _chkDontShowContent = value;
                NotifyPropertyChanged(() => ChkDontShowContent);
            }
        }

        private string _checkParameterText;
        /// <summary>
        /// This property is used in the CommandParameter of the checkbok controls
        /// </summary>
        public string CheckParameterText
        {
            get { return _checkParameterText; }
            set
            {
                _checkParameterText = value;
                NotifyPropertyChanged(() => CheckParameterText);
            }
        }
        /// <summary>
        /// Starts collapsed, so the checkbox stays hidden unless the six-argument constructor
        /// passes another value.
        /// </summary>
        private Visibility _chkDontShowVisible = Visibility.Collapsed;

        public Visibility ChkDontShowVisible
        {
            get { return _chkDontShowVisible; }
            set
            {
                _chkDontShowVisible = value;
                NotifyPropertyChanged(() => ChkDontShowVisible);
            }
        }
        /// <summary>
        /// This property records the check box state for the Note Deletion confirmation dialog.
        /// </summary>
        public static bool ShowGenConfDialogForNotes { get; set; }

        /// <summary>
        /// This property records the check box state for the Attachments Deletion confirmation dialog.
        /// </summary>
        public static bool ShowGenConfDialogForAttachments { get; set; }

        public ICommand CheckedCommand => _checkedCommand;
        private ICommand _checkedCommand;

        public ICommand UnCheckedCommand => _unCheckedCommand;
        private ICommand _unCheckedCommand;

        private string _cancelBtnText;
        /// <summary>
        /// String to show on Cancel button
        /// </summary>
        public string CancelBtnText
        {
            get { return _cancelBtnText; }
            set
            {
                _cancelBtnText = value;
                NotifyPropertyChanged(() => CancelBtnText);
            }
        }

        private string _deleteBtnText;
        /// <summary>
        /// String to show on Delete button
        /// </summary>
        public string DeleteBtnText
        {
            get { return _deleteBtnText; }
            set
            {
                _deleteBtnText = value;
                NotifyPropertyChanged(() => DeleteBtnText);
            }
        }

        #endregion
        #endregion

        public List<string> Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged(() => Message);
            }
        }
        public string CaptionText
        {
            get { return _captionText; }
            set
            {
                _captionText = value;
                NotifyPropertyChanged(() => CaptionText);
            }
        }
        /// <summary>
        /// The parameter is compared with the TEXT_NOTE resource, ignoring letter case. A match
        /// sets the notes flag; anything else, including null, sets the attachments flag.
        /// </summary>
        private void CheckBoxCheckedEvent(object param)
        {
            // The null check comes first so that ToString is never called on a missing parameter.
            if (param != null && param.ToString().Equals(ResXLocalization.GetString("TEXT_NOTE"), StringComparison.OrdinalIgnoreCase))
                ShowGenConfDialogForNotes = true;
            else
                ShowGenConfDialogForAttachments = true;
        }

        /// <summary>
        /// Uses the same matching rule as CheckBoxCheckedEvent but clears the matching static flag
        /// instead of setting it.
        /// </summary>
        private void CheckBoxUnCheckedEvent(object param)
        {
            if (param != null && param.ToString().Equals(ResXLocalization.GetString("TEXT_NOTE"), StringComparison.OrdinalIgnoreCase))
                ShowGenConfDialogForNotes = false;
            else
                ShowGenConfDialogForAttachments = false;
        }
    }
}
