/*
 * Holds the caption and message text for a busy indicator dialog and raises a property-change
 * notification on each set so bound views refresh. The two-argument constructor chains to the
 * empty one and assigns the backing fields directly, so it raises no notifications.
 */
using ConfigurationManager.UIBase;
namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// View model for Busy Indicator Dialog
    /// </summary>
    public class BusyIndicatorDialogVM : ViewModelBase
    {
        private string _captionText = string.Empty;
        private string _message = string.Empty;

        public BusyIndicatorDialogVM()
        {
        }

        public BusyIndicatorDialogVM(string message, string captionText)
            : this()
        {
            _message = message;
            _captionText = captionText;
        }

        public string CaptionText
        {
            get { return _captionText; }
            set
            {
                _captionText = value;
                NotifyPropertyChanged(() => CaptionText);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged(() => Message);
            }
        }
    }
}
