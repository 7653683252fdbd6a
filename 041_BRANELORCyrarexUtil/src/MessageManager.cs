using System;
using System.Windows;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Util
{
    public enum MessageLevel
    {
        Info,
        Error,
    }

    /// <summary>
    /// Messages of a tool to its user: each goes to the log (LogManager); an error is also shown
    /// in a message box on the window's thread (Dispatcher).
    /// </summary>
    public static class MessageManager
    {
        public static Dispatcher Dispatcher { get; set; }

        public static void Add(MessageLevel level, string message)
        {
            LogManager.Write(string.Format("{0}: {1}", level, message));
            if (level == MessageLevel.Error && Dispatcher != null)
                Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error)));
        }

        /// <summary>
        /// Starts a new set of messages: the next message opens a new log.
        /// </summary>
        public static void Clear()
        {
            LogManager.Close();
        }
    }
}
