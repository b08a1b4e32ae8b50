/*
 * Holds the data for a dialog that lists unsupported components: an observable list whose item
 * changes bound views follow, and a title.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.ViewModels
{
    /// <summary>
    /// Unsupported Component Store
    /// </summary>
    public class UnsupportedComponentsDialogVM : ViewModelBase
    {
        #region Data_Members
        private ObservableCollection<UnsupportedComponent> _unsupportedComponents;

        private string _title;

        #endregion

        #region Constructor_Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedComponentsDialogVM"/> class.
        /// </summary>
        public UnsupportedComponentsDialogVM()
        {
            // Created here so callers can add items at once; the list stays non-null unless a
            // caller assigns null.
            _unsupportedComponents = new ObservableCollection<UnsupportedComponent>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unsupported components.
        /// </summary>
        public ObservableCollection<UnsupportedComponent> UnsupportedComponents
        {
            get 
            {
                return _unsupportedComponents; 
            }
            set
            {
                // Assigning a new collection raises no PropertyChanged, so an already bound view
                // keeps the old instance; adding to the existing one notifies through the
                // collection itself.
                _unsupportedComponents = value;
            }
        }
      
        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title 
        {
            get
            {
                return _title;
            }

            set
            {
                // No notification here either, so a title set after binding is not shown until the
                // view reads it again.
                _title = value;
            }
        }
        #endregion        
    }
}
