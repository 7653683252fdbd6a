using System;
using System.Windows.Input;

namespace Licensing
{
    /// <summary>
    /// Command that runs the given method; it can always execute.
    /// </summary>
    internal class DelegateCommand : ICommand
    {
        private readonly Action<object> m_execute;

        internal DelegateCommand(Action<object> execute)
        {
            m_execute = execute;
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
            m_execute(parameter);
        }
    }
}
