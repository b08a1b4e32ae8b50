/*
 * Hosts a progress dialog whose body is another view model held in CurrentProgressDialog. Its
 * caption is replaced by each "CaptionTextMessage" broadcast, such as the one OperationCompleteVM
 * sends when its caption is set.
 */
namespace ConfigurationManager.ViewModels
{
    using Framework.SharedTypes.Classes;
    using UIBase;

    public class ProgressDialogVM : ViewModelBase
    {
        private ViewModelBase _currentProgressDialog;

        private string _captionText = string.Empty;

        #region Constructor

        public ProgressDialogVM()
        {
            // Both constructors register, since the second chains here; each new instance adds its
            // own registration.
            Messenger.Default.Register("CaptionTextMessage", this.UpdateCaptionText);
        }

        public ProgressDialogVM(ViewModelBase progressVM)
            : this()
        {
            this._currentProgressDialog = progressVM;
        }

        #endregion ConstructorEnd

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

        #region Properties
        public ViewModelBase CurrentProgressDialog
        {
            get
            {
                return this._currentProgressDialog;
            }

            set
            {
                this._currentProgressDialog = value;
                this.NotifyPropertyChanged(() => this.CurrentProgressDialog);
            }
        }
    #endregion Properties

    #region Method

    /// <summary>
    /// Matches the messenger callback signature and returns null; a null payload throws on
    /// ToString.
    /// </summary>
    private object UpdateCaptionText(object data)
    {
        this.CaptionText = data.ToString();
        return null;
    }

    #endregion Method
}
}
