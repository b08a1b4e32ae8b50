using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for WarningDialog.xaml
    /// </summary>
    public partial class WarningDialog : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the WarningDialog class.
        /// </summary>
        public WarningDialog()
        {
            InitializeComponent();

            // Every dialog instance registers for this message, so only a message sent by this
            // window's own view model closes it.
            Messenger.Default.Register<CloseDialogMessage>(x =>
                {
                    var message = x as CloseDialogMessage;

                    if (message != null && message.Sender == DataContext)
                    {
                        // This becomes the return value of ShowDialog, and setting it requires a
                        // modal window.
                        DialogResult = message.Result;
                        Close();
                    }

                    return null;
                });

            // The tunneling PreviewKeyDown sees Escape first, which gives false, the same result
            // as Cancel.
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
            Owner = owner as Window;
            // This resolves to the parameterless Window.ShowDialog, which blocks until the window
            // closes.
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
                // Hidden keeps the window open rather than closing it.
                this.Visibility = Visibility.Hidden;
            }
        }
    }
}
