/*
 * Wraps a pair of delegates as a WPF command: Execute forwards to the action, and CanExecute asks
 * the predicate. Change notification is routed through CommandManager.RequerySuggested, so WPF's
 * own requery timing decides when bound controls re-check CanExecute.
 */
using System;
using System.Windows.Input;

namespace BeldeVia.Training.UI
{
    class RelayCommand : ICommand
    {
        Action<object> execute;
        Func<object, bool> canExecute;
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled.
            return canExecute == null ? true : canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
