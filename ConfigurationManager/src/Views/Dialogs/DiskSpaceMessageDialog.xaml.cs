using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Low disk space, drive by drive, with Continue and Cancel (DiskSpaceMessageDialogVM).
    /// </summary>
    public partial class DiskSpaceMessageDialog : DialogWindowBase
    {
        public DiskSpaceMessageDialog()
        {
            InitializeComponent();
        }
    }
}
