using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A wait message shown while work runs in the background (BusyIndicatorDialogVM); the caller closes it.
    /// </summary>
    public partial class BusyIndicatorDialog : DialogWindowBase
    {
        public BusyIndicatorDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No Escape: the work's owner closes this window when the work is done.
        /// </summary>
        protected override bool ClosesOnEscape
        {
            get { return false; }
        }
    }
}
