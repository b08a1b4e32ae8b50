using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window, IDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        public ProgressDialog()
        {
            // Unlike the other prompts, this dialog has no Escape handler, so Escape leaves it
            // open. It closes when the content it shows sends CloseDialogMessage.
            InitializeComponent();

            Messenger.Default.Register<CloseDialogMessage>(x =>
                {
                    var message = x as CloseDialogMessage;
                    var progressDialogVM = DataContext as ProgressDialogVM;

                    if (message != null && progressDialogVM != null && message.Sender == progressDialogVM.CurrentProgressDialog)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            DialogResult = message.Result;
                            Close();
                        });
                    }

                    return null;
                });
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
                // This hides the window without closing it.
                this.Visibility = Visibility.Hidden;
            }
        }
    }
}
