/*
 * Wraps delegates as WPF commands for views to bind. The plain command runs a parameterless action
 * and is enabled when it has no condition or its condition returns true. The generic command casts
 * the command parameter to T, passes it to its action, and is always enabled. Both pass their
 * change handlers straight to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Almevo.DiabetesCare.Shell.Commands
{
    /// <summary>
    /// A command that runs an action; WPF asks again whether it can run whenever CommandManager suggests
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            // An action is required, but the condition may be null, which leaves the command
            // always enabled.
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }

    /// <summary>
    /// A command that runs an action on its parameter
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter that is not a T throws InvalidCastException, and null throws when T is a
            // value type.
            _execute((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
