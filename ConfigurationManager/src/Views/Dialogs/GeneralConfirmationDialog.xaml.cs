using System.Windows;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A confirmation with Cancel, an action button and a "don't show again" box (GeneralConfirmationDialogVM).
    /// </summary>
    public partial class GeneralConfirmationDialog : DialogWindowBase
    {
        public GeneralConfirmationDialog()
        {
            InitializeComponent();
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
