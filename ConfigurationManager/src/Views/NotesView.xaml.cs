using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.ViewModels;

namespace ConfigurationManager.Views
{
    /// <summary>
    /// Notes tab. A note editor losing focus runs the view model's LostFocusCommand (the notes are
    /// then written to a loaded archive); a toggled IsSetFocus puts the focus on the subject.
    /// </summary>
    public partial class NotesView : UserControl
    {
        public NotesView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged oldVm)
                {
                    oldVm.PropertyChanged -= ViewModel_PropertyChanged;
                }
                if (e.NewValue is INotifyPropertyChanged newVm)
                {
                    newVm.PropertyChanged += ViewModel_PropertyChanged;
                }
            };
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NotesUCVM.IsSetFocus))
            {
                Dispatcher.BeginInvoke(new System.Action(() => SubjectBox.Focus()));
            }
        }

        private void Editor_LostFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as NotesUCVM;
            if (viewModel != null && viewModel.LostFocusCommand.CanExecute(null))
            {
                viewModel.LostFocusCommand.Execute(null);
            }
        }
    }
}
