using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// TargetSystemErrorsDialogVM
    /// </summary>
    public class TargetSystemErrorsDialogVM : ViewModelBase
    {
        #region Data_Members
        private ObservableCollection<TargetError> _targetErrors;
        private string _title;
        /// <summary>
        /// The lines default to empty so the parameterless constructor shows blank lines rather
        /// than null.
        /// </summary>
        private string _line1 = string.Empty;
        private string _line2 = string.Empty;
        private string _line3 = string.Empty;
        #endregion

        #region Constructor_Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetSystemErrorsDialogVM"/> class.
        /// </summary>
        public TargetSystemErrorsDialogVM()
        {
            _targetErrors = new ObservableCollection<TargetError>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetSystemErrorsDialogVM"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="lines">The lines.</param>
        public TargetSystemErrorsDialogVM(string title, string[] lines)
            : this()
        {
            // Fields are set directly, so no change notifications are raised; this runs before any
            // view binds.
            _title = title;
            // lines must hold at least three entries; extra entries are ignored, and a shorter
            // array throws IndexOutOfRangeException.
            _line1 = lines[0];
            _line2 = lines[1];
            _line3 = lines[2];
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title 
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                NotifyPropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Gets or sets the line1.
        /// </summary>
        /// <value>
        /// The line1.
        /// </value>
        public string Line1
        {
            get
            {
                return _line1;
            }

            set
            {
                _line1 = value;
                NotifyPropertyChanged(() => Line1);
            }
        }

        /// <summary>
        /// Gets or sets the line2.
        /// </summary>
        /// <value>
        /// The line2.
        /// </value>
        public string Line2
        {
            get
            {
                return _line2;
            }

            set
            {
                _line2 = value;
                NotifyPropertyChanged(() => Line2);
            }
        }

        /// <summary>
        /// Gets or sets the line3.
        /// </summary>
        /// <value>
        /// The line3.
        /// </value>
        public string Line3
        {
            get
            {
                return _line3;
            }

            set
            {
                _line3 = value;
                NotifyPropertyChanged(() => Line3);
            }
        }

        /// <summary>
        /// Gets the target errors.
        /// </summary>
        public ObservableCollection<TargetError> TargetErrors
        {
            // Getter only, so the same collection lives for the whole dialog; fill it in place and
            // the bound list follows.
            get 
            {
                return _targetErrors; 
            }
        }
        #endregion
    }
}
