using System.Windows;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A wait message shown while work runs in the background (BusyIndicatorDialogVM); the caller closes it.
    /// </summary>
    public partial class BusyIndicatorDialog : Window, IDialogWindow
    {
        public BusyIndicatorDialog()
        {
            InitializeComponent();

            // Closes when its own view model sends CloseDialogMessage, with that message's result.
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

            // No Escape handling: the work's owner closes this window when the work is done.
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
