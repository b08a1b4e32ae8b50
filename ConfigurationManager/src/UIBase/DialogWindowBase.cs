using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Root of the dialog windows GeneralMessageDialog, ErrorDialog, GeneralConfirmationDialog,
    /// DiskSpaceMessageDialog and BusyIndicatorDialog: the window closes when its own view model
    /// sends CloseDialogMessage (with that message's result), and Escape closes it with false.
    /// </summary>
    public class DialogWindowBase : Window, IDialogWindow
    {
        public DialogWindowBase()
        {
            Messenger.Default.Register<CloseDialogMessage>(x =>
                {
                    var message = x as CloseDialogMessage;
                    if (message != null && message.Sender == DataContext)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            DialogResult = message.Result;
                            Close();
                        });
                    }
                    return null;
                });

            PreviewKeyDown += HandleEsc;
        }

        /// <summary>
        /// False for a dialog that only its caller closes.
        /// </summary>
        protected virtual bool ClosesOnEscape
        {
            get { return true; }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && ClosesOnEscape)
            {
                DialogResult = false;
                Close();
            }
        }

        public bool? ShowDialog(object owner)
        {
            Owner = owner as Window;
            return ShowDialog();
        }

        public void SetDataContext(ViewModelBase viewModel)
        {
            DataContext = viewModel;
        }

        public void SetVisibity(bool visibity)
        {
            Visibility = visibity ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
