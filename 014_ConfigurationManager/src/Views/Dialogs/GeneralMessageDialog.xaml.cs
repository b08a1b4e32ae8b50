using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A message with an OK button (GeneralMessageBoxVM).
    /// </summary>
    public partial class GeneralMessageDialog : Window, IDialogWindow
    {
        public GeneralMessageDialog()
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

            PreviewKeyDown += HandleEsc;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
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

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
