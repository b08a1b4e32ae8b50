using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the LoginDialog class.
        /// </summary>
        public LoginDialog()
        {
            InitializeComponent();

            // Every dialog instance registers for this message, so this window closes only when
            // the sender is its own view model.
            Messenger.Default.Register<CloseDialogMessage>(x =>
                {
                    var message = x as CloseDialogMessage;

                    if (message != null && message.Sender == DataContext)
                    {
                        // Setting this is allowed only while the window is shown through
                        // ShowDialog, and the value becomes that call's return value.
                        DialogResult = message.Result;
                        Close();
                    }

                    return null;
                });

            // PreviewKeyDown tunnels, so Escape arrives here before a focused text or password box
            // can handle it.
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
            // An owner that is not a Window leaves Owner null.
            return this.ShowDialog();
        }
        
        /// <summary>
        /// Set the visibility for this view.
        /// </summary>
        /// <param name="visibity">True to set the visibility to visible, false to set it to hidden.</param>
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

        /// <summary>
        /// Handle the PasswordChanged event to write PasswordBox's value to bound TextBox.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so each change is copied into TbPassword and
            // its binding source is updated explicitly.
            TbPassword.Text = Password.Password;
            TbPassword.GetBindingExpression(TextBlock.TextProperty).UpdateSource();
        }
    }
}
