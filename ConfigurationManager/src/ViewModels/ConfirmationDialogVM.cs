/*
 * Backs a two-button confirmation dialog. Callers pick a constructor to supply message lines, a
 * caption and optional button labels; a view binds to the text properties and the two commands. A
 * click records the chosen button in Result and then broadcasts a close request through the
 * messenger. Every constructor that takes a message pads the list to at least two entries, and
 * every caption passed in is prefixed with the localized confirmation text.
 */
namespace ConfigurationManager.ViewModels
{
    using Framework.SharedTypes.Classes;
    using Localization;
    using Messages;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using UIBase;

    public class ConfirmationDialogVM : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Holds the enum's default value until one of the two click handlers runs.
        /// </summary>
        private ConfirmationDialogButtons _result;

        /// <summary>
        /// Stays null when only the parameterless constructor is used; every other constructor
        /// leaves at least two entries here.
        /// </summary>
        private List<string> _message;

        private ICommand _button1Command = null;

        private ICommand _button2Command = null;

        private string _captionText = string.Empty;
        /// <summary>
        /// Defaults to the localized yes and no labels; only the two four-argument constructors
        /// replace them.
        /// </summary>
        private string _button1Text = ResXLocalization.GetString("TEXT_CONFIRMATION_YES");
        private string _button2Text = ResXLocalization.GetString("TEXT_CONFIRMATION_NO");
        #endregion Fields

        /// <summary>
        /// Creates both commands. Every other constructor chains here, directly or through another
        /// constructor, so the commands exist before any text is assigned.
        /// </summary>
        public ConfirmationDialogVM()
        {
            this._button1Command = new RelayCommand(this.Button1Clicked);

            this._button2Command = new RelayCommand(this.Button2Clicked);
        }

        public ConfirmationDialogVM(string[] message)
            : this()
        {
            this.assignMessages(message);
        }

        public ConfirmationDialogVM(string[] message, string captionText)
            : this(message)
        {
            this.assignTitle(captionText);
        }

        /// <summary>
        /// Runs the chain array, then caption, then commands first, and only then overrides the
        /// default labels; null labels are stored as given.
        /// </summary>
        public ConfirmationDialogVM(string[] message, string captionText, string button1Text, string button2Text)
            : this(message, captionText)
        {
            this._button1Text = button1Text;
            this._button2Text = button2Text;
        }

        /// <summary>
        /// Example: "Proceed?" becomes ["Proceed?", ""]. A null message becomes [null, ""], because
        /// only the count is padded.
        /// </summary>
        public ConfirmationDialogVM(string message, string captionText, string button1Text, string button2Text)
            : this()
        {
            // Normailzing the Message to use with GeneralDialog in Messaging.cs
            this._message = new List<string>();
            this._message.Add(message);
            this.compensateIndex();
            this.assignTitle(captionText);
            this._button1Text = button1Text;
            this._button2Text = button2Text;
        }

        #region properties

        // Result property is assinged only on button clicks. Value is used by external clients
        public ConfirmationDialogButtons Result
        {
            get { return this._result; }
            set
            {
                this._result = value;
                this.NotifyPropertyChanged(() => this.Result);
            }
        }

        public List<string> Message
        {
            get { return this._message; }
            set
            {
                this._message = value;
                this.NotifyPropertyChanged(() => this.Message);
            }
        }

        public string CaptionText
        {
            get { return this._captionText; }
            set
            {
                // Applies the same prefixing as assignTitle, so a caption set later gets the
                // prefix too. Reading CaptionText back and setting it again adds the prefix a
                // second time.
                this._captionText = ResXLocalization.GetString("TEXT_CONFIRMATION") + value;
                this.NotifyPropertyChanged(() => this.CaptionText);
            }
        }

        public string Button1Text
        {
            get { return this._button1Text; }
            set
            {
                this._button1Text = value;
                this.NotifyPropertyChanged(() => this.Button1Text);
            }
        }

        public string Button2Text
        {
            get { return this._button2Text; }
            set
            {
                this._button2Text = value;
                this.NotifyPropertyChanged(() => this.Button2Text);
            }
        }

        public ICommand Button2Command
        {
            get { return _button2Command; }
        }

        public ICommand Button1Command
        {
            get { return _button1Command; }
        }

        #endregion properties

        #region Methods

        /// <summary>
        /// Result is set before the close message is sent, so a listener reacting to the close, or
        /// code reading Result after the dialog returns, already sees the choice. Button1 maps to a
        /// true message result.
        /// </summary>
        private void Button1Clicked(object obj)
        {
            // Assign Result based on user selection of buttons
            this.Result = ConfirmationDialogButtons.Button1;

            // Send closedialog notification to all listeners
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage() { Result = true, Sender = this });
        }

        /// <summary>
        /// Mirrors Button1Clicked, with Button2 and a false message result.
        /// </summary>
        private void Button2Clicked(object obj)
        {
            // Assign Result based on user selection of buttons
            this.Result = ConfirmationDialogButtons.Button2;

            // Send closedialog notification to all listeners
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage() { Result = false, Sender = this });
        }

        /// <summary>
        /// A null array yields an empty list, which compensateIndex pads to ["", ""]. A non-null
        /// array is copied, so later changes to the caller's array do not reach Message.
        /// </summary>
        private void assignMessages(string[] message)
        {
            if (message != null)
            {
                this._message = new List<string>(message);
            }
            else
            {
                this._message = new List<string>();
            }

            this.compensateIndex();
        }

        /// <summary>
        /// Only ever adds entries; a list of two or more is left untouched, so three lines stay
        /// three.
        /// </summary>
        private void compensateIndex()
        {
            while (this._message.Count < 2)
            {
                // Append empty strings to message, to handle index out of bounds
                // whenever the caller sets null or invalid messages
                this._message.Add(string.Empty);
            }
        }

        /// <summary>
        /// No separator is inserted, so the caption follows the localized prefix directly; a null
        /// caption leaves just the prefix.
        /// </summary>
        private void assignTitle(string captionText)
        {
            this._captionText = ResXLocalization.GetString("TEXT_CONFIRMATION") + captionText;
        }

        #endregion Methods
    }
}
