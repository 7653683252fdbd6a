/*
 * Wraps a caller-supplied action and optional predicate as a WPF ICommand; listeners re-query
 * availability only when RaiseCanExecuteChanged is called.
 */
using System;
using System.Threading;
using System.Windows.Input;

namespace Arction.Wpf.SemibindableCharting.SeriesXY
{
    public class DelegateCommand : ICommand
    {
        #region Fields

        private readonly Predicate<Object> canExecute;
        private readonly Action<Object> execute;

        #endregion Fields

        #region Constructors

        public DelegateCommand(Action<Object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// The predicate may be null, which leaves the command permanently enabled.
        /// </summary>
        public DelegateCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        #endregion Constructors
        
        #region Overrides

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(Object parameter)
        {
            // With no predicate, every parameter is accepted.
            if (this.canExecute == null)
            {
                return true;
            }

            return this.canExecute(parameter);
        }

        public void Execute(Object parameter)
        {
            this.execute(parameter);
        }

        /// <summary>
        /// Call this method if you would like to manually RaiseCanExecuteChanged for all subscribers.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
                // Reading the delegate once into a local means a subscriber removed on another
                // thread between the null check and the call cannot cause a null invocation.
                var tempEvent = Volatile.Read(ref CanExecuteChanged);
                tempEvent?.Invoke(this, EventArgs.Empty);
        }

        #endregion Overrides
    }
}
