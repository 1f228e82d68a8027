using System;
using System.Windows.Input;

namespace UINotifier.Helper
{
    /// <summary>
    /// Command that runs an action with the command parameter while canExecute allows it.
    /// </summary>
    public class CommandHandler : ICommand
    {
        /// <summary>
        /// The action gets the command parameter; canExecute takes none.
        /// </summary>
        private readonly Action<object> _action;
        private readonly Func<bool> _canExecute;

        public CommandHandler(Action<object> action, Func<bool> canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        /// <summary>
        /// This only forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
        /// its own input events. Nothing here raises the event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// The parameter is ignored. canExecute must not be null, or the first query throws.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute.Invoke();

        public void Execute(object parameter) => _action(parameter);
    }
}
