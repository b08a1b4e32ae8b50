/*
 * Backs a question-and-answer dialog. The view binds the question, answer, caption, button labels
 * and two flags, and the OK and Cancel commands broadcast a close request with a true or false
 * result. A true close is sent only while AnswerText contains non-whitespace text, so an empty or
 * blank answer keeps the dialog open.
 */
namespace ConfigurationManager.ViewModels
{
    using Framework.SharedTypes.Classes;
    using Localization;
    using Messages;
    using System.Windows.Input;
    using UIBase;

    public class PromptDialogVM : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Stored and announced for the view; no method in this class reads it.
        /// </summary>
        private bool _isPassword;

        private ICommand _okCommand = null;

        private ICommand _cancelCommand = null;

        private string _questionText = string.Empty;

        private string _answerText = string.Empty;

        private string _captionText = string.Empty;

        /// <summary>
        /// Localized defaults for the two labels; callers can replace them through the setters.
        /// </summary>
        private string _button1Text = ResXLocalization.GetString("TEXT_OK");

        private string _button2Text = ResXLocalization.GetString("TEXT_CANCEL");

        /// <summary>
        /// Like IsPassword, only stored and announced here; no command in this class consults it.
        /// </summary>
        private bool _canSkip = false;
        #endregion Fields

        public PromptDialogVM()
        {
            this._okCommand = new RelayCommand(this.SubmitAnswer);

            this._cancelCommand = new RelayCommand(this.Cancel);
        }

        #region Properties

        public string AnswerText
        {
            get
            {
                return this._answerText;
            }

            set
            {
                this._answerText = value;
                this.NotifyPropertyChanged(() => this.AnswerText);
            }
        }

        public string QuestionText
        {
            get
            {
                return this._questionText;
            }

            set
            {
                this._questionText = value;
                this.NotifyPropertyChanged(() => this.QuestionText);
            }
        }

        public string CaptionText
        {
            get
            {
                return this._captionText;
            }

            set
            {
                this._captionText = value;
                this.NotifyPropertyChanged(() => this.CaptionText);
            }
        }

        public bool IsPassword
        {
            get
            {
                return this._isPassword;
            }

            set
            {
                this._isPassword = value;
                this.NotifyPropertyChanged(() => this.IsPassword);
            }
        }

        public string Button2Text
        {
            get
            {
                return this._button2Text;
            }

            set
            {
                this._button2Text = value;
                this.NotifyPropertyChanged(() => this.Button2Text);
            }
        }

        public string Button1Text
        {
            get
            {
                return this._button1Text;
            }

            set
            {
                this._button1Text = value;
                this.NotifyPropertyChanged(() => this.Button1Text);
            }
        }

        public bool CanSkip
        {
            get { return this._canSkip; }
            set
            {
                this._canSkip = value;
                this.NotifyPropertyChanged(() => this.CanSkip);
            }
        }

        public ICommand CancelCommand
        {
            get { return this._cancelCommand; }
        }

        public ICommand OkCommand
        {
            get { return this._okCommand; }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// IsNullOrWhiteSpace already covers null and empty, so an answer such as "   " keeps the
        /// dialog open without any feedback.
        /// </summary>
        private void SubmitAnswer(object obj)
        {
            if (string.IsNullOrEmpty(this.AnswerText) || string.IsNullOrWhiteSpace(this.AnswerText))
            {
                return;
            }

            // Send closedialog notification to all listeners
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage { Result = true, Sender = this });
        }

        /// <summary>
        /// Closes whatever AnswerText holds; listeners tell it apart from OK by the false result.
        /// </summary>
        private void Cancel(object obj)
        {
            // Send closedialog notification to all listeners
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage { Result = false, Sender = this });
        }

        #endregion Methods
    }
}
