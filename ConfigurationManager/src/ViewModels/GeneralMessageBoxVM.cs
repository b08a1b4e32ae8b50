/*
 * Backs a simple message box that holds a title and a list of message lines. Every constructor
 * that takes messages pads the list to at least two entries.
 */
using System.Collections.Generic;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    public class GeneralMessageBoxVM : ViewModelBase
    {
        private List<string> _message;
        /// <summary>
        /// Field initializers run before any constructor body, so the constructors that take a
        /// title overwrite this default.
        /// </summary>
        private string _title = ResXLocalization.GetString("TEXT_MESSAGE_BOX_TITLE");

        #region Constructors

        public GeneralMessageBoxVM()
        {

        }

        public GeneralMessageBoxVM(string[] message)
            : this()
        {
            assignMessages(message);
        }

        public GeneralMessageBoxVM(string message)
            : this()
        {
            _message = new List<string>() { message };
            compensateIndex();
        }

        public GeneralMessageBoxVM(string message, string title)
            : this(message)
        {
            _title = title;
        }

        public GeneralMessageBoxVM(string[] messages, string title)
            : this(messages)
        {
            _title = title;
        }
        #endregion

        #region Properties
        public List<string> Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged(() => Message);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged(() => Title);
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// A null array becomes an empty list, which compensateIndex then pads to two empty
        /// strings.
        /// </summary>
        private void assignMessages(string[] message)
        {
            if (message != null)
                _message = new List<string>(message);
            else
                _message = new List<string>();

            compensateIndex();
        }

        /// <summary>
        /// Appends empty strings until there are two entries. For one message "A" the list becomes
        /// "A" plus an empty string; lists of two or more are left unchanged. _message must already
        /// be non-null.
        /// </summary>
        private void compensateIndex()
        {
            while (_message.Count < 2)
                _message.Add(string.Empty);
        }
        #endregion
    }
}
