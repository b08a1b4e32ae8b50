using System.Windows;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views.Dialogs
{
    /// <summary>
    /// A message with an OK button (GeneralMessageBoxVM).
    /// </summary>
    public partial class GeneralMessageDialog : DialogWindowBase
    {
        public GeneralMessageDialog()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
