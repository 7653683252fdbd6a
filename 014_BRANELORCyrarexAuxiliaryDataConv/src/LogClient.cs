using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.AuxiliaryDataConverter
{
    public enum LogSeverity
    {
        Success,
        Error
    }

    /// <summary>
    /// The window's log: entries are added on the dispatcher given to Init, so the list bound to
    /// Items can be written from any thread.
    /// </summary>
    public static class LogClient
    {
        private static Dispatcher _dispatcher;

        public static ObservableCollection<string> Items { get; } = new ObservableCollection<string>();

        public static void Init(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public static void Log(LogSeverity severity, string message)
        {
            string item = severity + ": " + message;
            if (_dispatcher == null || _dispatcher.CheckAccess())
                Items.Add(item);
            else
                _dispatcher.BeginInvoke(new Action(() => Items.Add(item)));
        }
    }
}
