/*
 * Backs an error dialog that shows details of a failed operation and records how the user wants
 * processing to go on. Each display property raises a change notification through
 * NotifyPropertyChanged so bound views refresh. The two commands turn button presses into an
 * ErrorResponse value. Cancel and Continue both set ErrorResponce first and only then send a
 * CloseDialogMessage with this instance as Sender, so the chosen response is already stored when
 * the close request goes out.
 */
using System.ComponentModel;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    public class ErrorDialogVM : ViewModelBase
    {
        private string _captionText = string.Empty;
        private string _operation = string.Empty;
        private string _itemNameAndType = string.Empty;
        private string _errorMessage = string.Empty;
        /// <summary>
        /// When true, Continue answers NextComponentType instead of Continue, unless
        /// CanUserContinue is false, which takes priority.
        /// </summary>
        private bool _skipRemainingComponents;
        private ErrorResponse errorResponce;
        private string _msgToUser = string.Empty;
        /// <summary>
        /// Starts true; once set false, the continue button gives the same Stop answer as cancel.
        /// </summary>
        private bool _canUserContinue = true;
        private ICommand _cancelCommand;
        private ICommand _continueCommand;
        private string _componentType = string.Empty;
        private string _skipMessage = string.Empty;

        /// <summary>
        /// The commands are created once here and exposed through read-only properties, so bindings
        /// always see the same two instances.
        /// </summary>
        public ErrorDialogVM()
        {
            _cancelCommand = new RelayCommand(Cancel);
            _continueCommand = new RelayCommand(Continue);
        }

        #region Properties
        public string CaptionText
        {
            get { return _captionText; }
            set
            {
                _captionText = value;
                NotifyPropertyChanged(() => CaptionText);
            }
        }

        public string Operation
        {
            get { return _operation; }
            set
            {
                _operation = value;
                NotifyPropertyChanged(() => Operation);
            }
        }

        public string ItemNameAndType
        {
            get { return _itemNameAndType; }
            set
            {
                _itemNameAndType = value;
                NotifyPropertyChanged(() => ItemNameAndType);
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                NotifyPropertyChanged(() => ErrorMessage);
            }
        }

        [DefaultValue(false)]
        public bool SkipRemainingComponents
        {
            get { return _skipRemainingComponents; }
            set
            {
                _skipRemainingComponents = value;
                NotifyPropertyChanged(() => SkipRemainingComponents);
            }
        }

        public ErrorResponse ErrorResponce
        {
            get { return errorResponce; }
            set
            {
                errorResponce = value;
                NotifyPropertyChanged(() => ErrorResponce);
            }
        }

        public string MsgToUser
        {
            get { return _msgToUser; }
            set
            {
                _msgToUser = value;
                NotifyPropertyChanged(() => MsgToUser);
            }
        }

        public bool CanUserContinue
        {
            get { return _canUserContinue; }
            set
            {
                _canUserContinue = value;
                NotifyPropertyChanged(() => CanUserContinue);
            }
        }

        public ICommand CancelCommand => _cancelCommand;

        public ICommand ContinueCommand => _continueCommand;

        public string ComponentType
        {
            get { return _componentType; }
            set
            {
                _componentType = value;
                NotifyPropertyChanged(() => ComponentType);
            }
        }

        public string SkipMessage
        {
            get { return _skipMessage; }
            set
            {
                _skipMessage = value;
                NotifyPropertyChanged(() => SkipMessage);
            }
        }

        #endregion
        private void Cancel(object data)
        {
            // Cancel always answers Stop, whatever the skip checkbox and CanUserContinue hold.
            ErrorResponce = ErrorResponse.Stop;
            Messenger.Default.Notify(new CloseDialogMessage() { Result = false, Sender = this });
        }

        private void Continue(object data)
        {
            // CanUserContinue is checked before the skip flag so it overrides it: with
            // CanUserContinue false and SkipRemainingComponents true, the result is still Stop.
            if (CanUserContinue == false)
            {
                ErrorResponce = ErrorResponse.Stop;
            }
            else if (SkipRemainingComponents)
            {
                // Continuing is allowed and the user chose to skip, so the answer is
                // NextComponentType rather than Continue.
                ErrorResponce = ErrorResponse.NextComponentType;
            }
            else
            {
                ErrorResponce = ErrorResponse.Continue;
            }

            // The message carries Result false on every path, so which of the three answers was
            // chosen can only be read from ErrorResponce.
            Messenger.Default.Notify(new CloseDialogMessage() { Result = false, Sender = this });
        }

        private bool CanCancel(object data)
        {
            return !SkipRemainingComponents;
        }

    }
}
