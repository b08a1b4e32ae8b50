using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A confirmation with Cancel, an action button and a "don't show again" box (GeneralConfirmationDialogVM).
    /// </summary>
    public partial class GeneralConfirmationDialog : Window, IDialogWindow
    {
        public GeneralConfirmationDialog()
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

        private void DontShow_Checked(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ViewModels.GeneralConfirmationDialogVM;
            viewModel?.CheckedCommand?.Execute(viewModel.CheckParameterText);
        }

        private void DontShow_Unchecked(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ViewModels.GeneralConfirmationDialogVM;
            viewModel?.UnCheckedCommand?.Execute(viewModel.CheckParameterText);
        }
    }
}
