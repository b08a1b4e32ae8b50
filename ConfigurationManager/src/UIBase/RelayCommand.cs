/*
 * Adapts an execute action and an optional predicate to WPF's ICommand so view models can bind
 * behaviour to controls.
 */
using System;
using System.Windows.Input;

namespace ConfigurationManager.UIBase
{

    public class RelayCommand : ICommand
    {
        #region Fields

        private Action<object> _execute;
        private Predicate<object> _canExecute;
        #endregion


        #region Constructors

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // With no predicate supplied, the command is always executable.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event System.EventHandler CanExecuteChanged
        {
            // CommandManager holds a weak reference to the event handler.
            add
            {
                // Handlers go to CommandManager.RequerySuggested, so bound controls re-query
                // CanExecute whenever WPF suggests it; this class never raises the event itself.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // CanExecute is not checked here, so calling Execute directly bypasses the predicate.
            _execute(parameter);
        }
        #endregion
    }
}
