using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;
using ConfigurationManager.Messages;
using System.Text;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Holds the view model for the Summary User Control
    /// </summary>
    public class SummaryUCVM : ViewModelBase
    {
        private string _displayName = ResXLocalization.GetString("TEXT_CONTENT");
        private readonly AsyncObservableCollection<ContentUCVM> _contentViewModels = new AsyncObservableCollection<ContentUCVM>();
        
        /// <summary>
        /// Initializes a new instance of the SummaryUCVM class.
        /// </summary>
        public SummaryUCVM()
        {
            Messenger.Default.Register<OSInformationMessage>(UpdateOSInfo);
            Messenger.Default.Register<SummaryContentMessage>(UpdateSummaryContent);
        }

        /// <summary>
        /// The content panels shown, one per system or archive.
        /// </summary>
        public AsyncObservableCollection<ContentUCVM> ContentViewModels
        {
            get { return _contentViewModels; }
        }

        /// <summary>
        /// Restore shows the panels kept in the message again. Otherwise the panels shown are kept
        /// in the message (for a later Restore), then replaced by or joined with the new ones.
        /// </summary>
        private object UpdateSummaryContent(object obj)
        {
            var message = obj as SummaryContentMessage;
            if (message == null)
            {
                return null;
            }

            if (message.Restore)
            {
                _contentViewModels.Clear();
                message.PrevViewModels.ForEach(_contentViewModels.Add);
            }
            else
            {
                message.PrevViewModels.Clear();
                message.PrevViewModels.AddRange(_contentViewModels);
                if (message.Replace)
                {
                    _contentViewModels.Clear();
                }
                message.ViewModels?.ForEach(_contentViewModels.Add);
            }
            return null;
        }

        /// <summary>
        /// Gets the display name
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        private object UpdateOSInfo(object obj)
        {
            // The summary view is chosen from the name of the current operation task. Archive
            // start or connect goes to the Archive summary, and system start or connect goes to
            // the System summary. For any other operation the message is dropped.
            if (TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.ArchiveStart.ToString()
                || TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.ArchiveConnect.ToString())
            {
                Messenger.Default.Notify(obj as OSInformationMessage, SummaryContent.Archive);
            }
            else if (TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.SystemStart.ToString()
                || TaskMonitor.Instance.Tasks["CurrentOperation"].TaskName == ConfigurationManagerOperation.SystemConnect.ToString())
            {
                Messenger.Default.Notify(obj as OSInformationMessage, SummaryContent.System);
            }
            // The handler returns null because it sends no reply.
            return null;
        }
    }
}
