/*
 * Shows the application log in a view: the constructor copies the Logger singleton's existing
 * entries into an observable collection, counts them by type, and then subscribes to
 * Logger.Instance.Logged so each later entry is appended and counted. LogUpdate does its work
 * through Application.Current.Dispatcher.Invoke, so the bound collection and counters change only
 * on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using ConfigurationManager.Controller;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// View Model for log user control
    /// </summary>
    public class LogUCVM : ViewModelBase
    {
        /// <summary>
        /// The counters start at zero and only ever increase, through IntializeLogs and LogUpdate.
        /// </summary>
        private int _infoCount;
        private int _warningCount;
        private int _errorCount;
        private bool _exportEnabled;
        private IConfigManagerUiController _configurationManagerController;
        /// <summary>
        /// Resolved once when the instance is created, and DisplayName raises no change
        /// notification.
        /// </summary>
        private string _displayName = ResXLocalization.GetString("TEXT_LOG");
        private bool _isEnabled = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configurationManagerController"></param>
        public LogUCVM(IConfigManagerUiController configurationManagerController)
        {
            _configurationManagerController = configurationManagerController;

            // Existing entries are copied before the handler is attached, so IntializeLogs counts
            // entries already present and LogUpdate counts later ones.
            IntializeLogs();

            // Through this handler the logger singleton holds a reference to this instance.
            Logger.Instance.Logged += LogUpdate;
        }

        /// <summary>
        /// Property which holds the display name
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Property which determines if the control is enabled or not
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        /// <summary>
        /// Collection of all logs
        /// </summary>
        public ObservableCollection<Log> Logs { get; private set; }


        //Below are 3 counters updated visivle on each Log such as Info, Warning and Error
        public int InfoCount
        {
            get { return _infoCount; }
            private set
            {
                _infoCount = value;
                NotifyPropertyChanged(() => InfoCount);
            }
        }
        public int WarningCount
        {
            get { return _warningCount; }
            private set
            {
                _warningCount = value;
                NotifyPropertyChanged(() => WarningCount);
            }
        }
        public int ErrorCount
        {
            get { return _errorCount; }
            private set
            {
                _errorCount = value;
                NotifyPropertyChanged(() => ErrorCount);
            }
        }

        public bool ExportEnabled
        {
            get { return _exportEnabled; }
            set
            {
                _exportEnabled = value;
                NotifyPropertyChanged(() => ExportEnabled);
            }
        }

        /// <summary>
        /// Method which update log count
        /// </summary>
        /// <param name="log"></param>
        public void LogUpdate(Log log)
        {
            // Dispatcher.Invoke blocks the calling thread until the UI thread has added the entry
            // and updated the counters.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Logs.Add(log);

                // Entries of any type other than Info, Warning or Error are added to Logs but
                // change no counter.
                switch (log.LogType)
                {
                    case Framework.SharedTypes.Enums.LogType.Info:
                        InfoCount++;
                        break;
                    case Framework.SharedTypes.Enums.LogType.Warning:
                        WarningCount += 1;
                        break;
                    case Framework.SharedTypes.Enums.LogType.Error:
                        ErrorCount += 1;
                        break;
                }
            }));
        }

        /// <summary>
        /// Method which initialize logs
        /// </summary>
        private void IntializeLogs()
        {
            // The collection is a copy of the logger's entries at this moment; later entries
            // arrive only through LogUpdate.
            Logs = new ObservableCollection<Log>(Logger.Instance.Logs);
            // The counters are still zero here, so += simply sets them, e.g. three Info entries
            // give InfoCount 3; each assignment raises its change notification.
            InfoCount += Logs.Where(l => l.LogType == Framework.SharedTypes.Enums.LogType.Info).Count();
            WarningCount += Logs.Where(l => l.LogType == Framework.SharedTypes.Enums.LogType.Warning).Count();
            ErrorCount += Logs.Where(l => l.LogType == Framework.SharedTypes.Enums.LogType.Error).Count();

        }
    }
}
