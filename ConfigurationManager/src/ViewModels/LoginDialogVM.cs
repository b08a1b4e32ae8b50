using System;
using System.Linq.Expressions;
using System.Windows.Input;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// This class provides methods/functionality for log in validation
    /// </summary>
    public class LoginDialogVM : ViewModelBase
    {
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private bool _invalidCredentials;
        private bool _invalidAccessLevel;
        private ICommand _cancelCommand;
        private ICommand _okCommand;
        /// <summary>
        /// Null when built with the parameterless constructor. SubmitCredentials needs it, so that
        /// constructor only suits a dialog that is never submitted.
        /// </summary>
        private IConfigurationManager _product;

        /// <summary>
        /// Constructor
        /// </summary>
        public LoginDialogVM()
        {
            _cancelCommand = new RelayCommand(CloseDialog);
            _okCommand = new RelayCommand(SubmitCredentials);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="product"></param>
        public LoginDialogVM(IConfigurationManager product)
            : this()
        {
            _product = product;
        }

        /// <summary>
        /// Property which holds user name
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyPropertyChanged(() => UserName);
            }
        }

        /// <summary>
        /// Property which holds password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyPropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Property which indicates whether invalid credentials or not
        /// </summary>
        public bool InvalidCredentials
        {
            get { return _invalidCredentials; }
            set
            {
                _invalidCredentials = value;
                NotifyPropertyChanged(() => InvalidCredentials);
            }
        }

        /// <summary>
        /// Property which indicates whether invalid access level or not, basically whether has admin right to run the tool or not
        /// </summary>
        public bool InvalidAccessLevel
        {
            get { return _invalidAccessLevel; }
            set
            {
                _invalidAccessLevel = value;
                NotifyPropertyChanged(() => InvalidAccessLevel);
            }
        }

        /// <summary>
        /// Property which holds the command to perform cancel operation
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// Property which holds the command to perform Ok operation
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// Method which generate display message
        /// </summary>
        public string DisplayMessage
        {
            // Built on every read with no change notification. The format receives the product
            // name and version as {0} and the machine name as {1}.
            get
            {
                return
                    string.Format(ResXLocalization.GetString("LoginDialogMessageFormat"),
                                  ProductIdentifier.GetMarketingProductNameAndVersion(), Environment.MachineName);
            }
        }

        /// <summary>
        /// Method which submits the credentails the user provided for validation
        /// </summary>
        /// <param name="data">Unused in this function</param>
        public void SubmitCredentials(object data)
        {
            LoginValidation result = _product.ValidateUser(UserName, Password);
            Validate(result);
        }

        /// <summary>
        /// Overriden method to close the dailog
        /// </summary>
        /// <param name="expectedResult">this holds whether user selected Cancel or Ok</param>
        protected override void CloseDialog(object expectedResult)
        {
            // The parameter is unboxed to bool. A command bound without a bool parameter throws
            // here: null gives NullReferenceException, other types give InvalidCastException.
            Messenger.Default.Notify(new CloseDialogMessage { Result = (bool)expectedResult, Sender = this });
        }

        /// <summary>
        /// Method to validate
        /// </summary>
        /// <param name="lvResult"></param>
        private void Validate(LoginValidation lvResult)
        {
            // Valid closes the dialog with true. Each failure sets its own flag and clears the
            // other, so only one error shows at a time. Any other value leaves both flags and the
            // dialog as they are.
            switch (lvResult)
            {
                case LoginValidation.Valid:
                    CloseDialog(true);
                    break;
                case LoginValidation.InvalidCredentials:
                    InvalidCredentials = true;
                    InvalidAccessLevel = false;
                    break;
                case LoginValidation.InvalidAccessLevel:
                    InvalidAccessLevel = true;
                    InvalidCredentials = false;
                    break;
            }
        }


    }
}
