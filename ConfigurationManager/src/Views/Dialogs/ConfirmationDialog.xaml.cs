using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmationDialog.xaml
    /// </summary>
    public partial class ConfirmationDialog : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the ConfirmationDialog class.
        /// </summary>
        public ConfirmationDialog()
        {
            InitializeComponent();

            // Each open dialog registers for this message, so only one whose sender is this
            // window's view model closes it.
            Messenger.Default.Register<CloseDialogMessage>(x =>
                {
                    CloseDialogMessage message = x as CloseDialogMessage;

                    if (message != null && message.Sender == DataContext)
                    {
                        // This becomes the return value of ShowDialog, and setting it requires the
                        // window to be shown modally.
                        DialogResult = message.Result;
                        Close();
                    }

                    return null;
                });

            // The tunneling PreviewKeyDown sees Escape first, which gives false, the same result
            // as No.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
        }

        /// <summary>
        /// Handle the escape key to close the window.
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                this.Close();
            }
        }

        /// <summary>
        /// Show this modal dialog.
        /// </summary>
        public bool? ShowDialog(object owner)
        {
            Owner = owner as Window;
            // This resolves to the parameterless Window.ShowDialog, which blocks until the window
            // closes.
            return this.ShowDialog();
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
                // Hidden keeps the window open rather than closing it.
                this.Visibility = Visibility.Hidden;
            }
        }
    }
}
