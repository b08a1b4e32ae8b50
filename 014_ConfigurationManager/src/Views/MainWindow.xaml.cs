using System.Windows;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.Views
{
    /// <summary>
    /// The main window; its data context is the ConfigurationManagerVM, set at start-up.
    /// </summary>
    public partial class MainWindow : Window, IWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
