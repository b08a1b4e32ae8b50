using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// An error of a job, with Continue and Cancel (ErrorDialogVM); the caller reads ErrorResponce.
    /// </summary>
    public partial class ErrorDialog : DialogWindowBase
    {
        public ErrorDialog()
        {
            InitializeComponent();
        }
    }
}
