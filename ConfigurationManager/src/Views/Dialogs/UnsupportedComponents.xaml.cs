using ConfigurationManager.UIBase;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for UnsupportedComponents.xaml
    /// </summary>
    public partial class UnsupportedComponents : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the UnsupportedComponents class.
        /// </summary>
        public UnsupportedComponents()
        {
            // This dialog registers no close message and no Escape handler.
            InitializeComponent();
        }

        /// <summary>
        /// Set the data context of this window.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public void SetDataContext(ViewModelBase viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Show this modal dialog.
        /// </summary>
        public bool? ShowDialog(object owner)
        {
            // An owner that is not a Window leaves Owner null, so CenterOwner has no window to
            // center on.
            Owner = owner as System.Windows.Window;
            return this.ShowDialog();
        }

        /// <summary>
        /// Set the visibility for this view.
        /// </summary>
        /// <param name="visibity">True to set the visibility to visible, false to hide it.</param>
        public void SetVisibity(bool visibity)
        {
            bool visible = true;

            if (visibity == visible)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the window open instead of closing it.
                this.Visibility = Visibility.Hidden;
            }
        }
        
        #region Event Handlers

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
