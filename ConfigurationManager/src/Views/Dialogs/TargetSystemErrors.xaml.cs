using ConfigurationManager.UIBase;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TargetSystemErrors.xaml
    /// </summary>
    public partial class TargetSystemErrors : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the TargetSystemErrors class.
        /// </summary>
        public TargetSystemErrors()
        {
            // No close message or Escape handler is registered, so the OK button is the dialog's
            // own way to close it.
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
            Owner = owner as System.Windows.Window;
            // This calls Window.ShowDialog, which blocks until the window closes.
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
                this.Visibility = Visibility.Hidden;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
