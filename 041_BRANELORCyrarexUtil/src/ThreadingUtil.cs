using System;
using System.Threading;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Util
{
    public static class ThreadingUtil
    {
        public static void QueueWorkItem(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => action());
        }

        public static void QueueWorkItem<T>(Action<T> action, T argument)
        {
            ThreadPool.QueueUserWorkItem(state => action(argument));
        }

        /// <summary>
        /// Runs the action later on the dispatcher's thread.
        /// </summary>
        public static void DelayRun(Dispatcher dispatcher, Action action)
        {
            dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        /// <summary>
        /// Runs the action later on the thread the object belongs to.
        /// </summary>
        public static void DelayRun(this DispatcherObject target, Action action)
        {
            DelayRun(target.Dispatcher, action);
        }

        public static void DelayRun(this DispatcherObject target, DispatcherPriority priority, Action action)
        {
            target.Dispatcher.BeginInvoke(priority, action);
        }
    }
}
