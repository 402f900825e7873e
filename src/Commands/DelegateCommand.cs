/*
 * Adapts a parameterless action to ICommand: the command parameter is ignored and CanExecute is
 * always true. CanExecuteChanged keeps no handlers, so bound controls are never told to query
 * again.
 */
using System;
using System.Windows.Input;

namespace GallaNix.Commands
{
    /// <summary>
    /// Command that runs an action; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
