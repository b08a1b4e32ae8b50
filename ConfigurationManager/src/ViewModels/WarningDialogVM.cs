using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Class for Warning Message Dialog Box on the UI.
    /// </summary>
    public class WarningDialogVM : ViewModelBase
    {
        #region Data_Members
        private ICommand _cancelCommand;

        private ICommand _continueCommand;

        /// <summary>
        /// The texts default to empty so bound fields show blanks rather than null before they are
        /// set.
        /// </summary>
        private string _warningMessage = string.Empty;

        private string _captionText = string.Empty;

        private string _operation = string.Empty;

        private string _itemNameAndType = string.Empty;

        private string _detailedWarningMessage = string.Empty;

        private string _componentType = string.Empty;

        /// <summary>
        /// Holds the enum's default value until Cancel or Continue runs.
        /// </summary>
        private ErrorResponse userResponse;
        #endregion

        #region Constructor_Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningDialogVM" /> class.
        /// </summary>
        public WarningDialogVM()
        {
            // Both commands are fixed at construction and exposed through getters only, so
            // bindings never need to refresh them.
            _cancelCommand = new RelayCommand(Cancel);

            _continueCommand = new RelayCommand(Continue);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the warning message.
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return _warningMessage;
            }

            set
            {
                _warningMessage = value;
                this.NotifyPropertyChanged(() => WarningMessage);
            }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public string CaptionText
        {
            get
            {
                return _captionText;
            }

            set
            {
                _captionText = value;
                NotifyPropertyChanged(() => CaptionText);
            }
        }

        /// <summary>
        /// Gets or sets the operation.
        /// </summary>
        public string Operation
        {
            get
            {
                return _operation;
            }

            set
            {
                _operation = value;
                NotifyPropertyChanged(() => Operation);
            }
        }

        /// <summary>
        /// Gets or sets the item name and type.
        /// </summary>
        public string ItemNameAndType
        {
            get
            {
                return _itemNameAndType;
            }

            set
            {
                _itemNameAndType = value;
                NotifyPropertyChanged(() => ItemNameAndType);
            }
        }

        /// <summary>
        /// Gets or sets the detailed warning message.
        /// </summary>
        public string DetailedWarningMessage
        {
            get
            {
                return _detailedWarningMessage;
            }

            set
            {
                _detailedWarningMessage = value;
                NotifyPropertyChanged(() => DetailedWarningMessage);
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Gets the continue command.
        /// </summary>
        public ICommand ContinueCommand
        {
            get
            {
                return _continueCommand;
            }
        }

        /// <summary>
        /// Gets or sets the type of the component.
        /// </summary>
        /// <value>
        /// The type of the component.
        /// </value>
        public string ComponentType
        {
            get
            {
                return _componentType;
            }

            set
            {
                _componentType = value;
                NotifyPropertyChanged(() => ComponentType);
            }
        }

        /// <summary>
        /// Gets or sets the user response.
        /// </summary>
        /// <value>
        /// The user response.
        /// </value>
        public ErrorResponse UserResponce
        {
            get
            {
                return userResponse;
            }

            set
            {
                userResponse = value;
                NotifyPropertyChanged(() => UserResponce);
            }
        }
        #region WarningDialog

        /// <summary>
        ///     Closes the Warning Message Window.
        /// </summary>
        /// <param name="data">Not Used</param>
        private void Cancel(object data)
        {
            // The response is stored before the close message goes out, so a handler that closes
            // the dialog and reads UserResponce sees this choice.
            UserResponce = ErrorResponse.Cancel;
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage
            {
                Result = false,
                Sender = this
            });
        }

        /// <summary>
        /// Closes Continues.
        /// </summary>
        /// <param name="data">Not Used</param>
        private void Continue(object data)
        {
            UserResponce = ErrorResponse.Yes;
            // Result is false here just as in Cancel, so the close message alone does not tell the
            // choice; callers must read UserResponce.
            Messenger.Default.Notify<CloseDialogMessage>(new CloseDialogMessage
            {
                Result = false,
                Sender = this
            });
        }
        #endregion
        #endregion
    }
}
