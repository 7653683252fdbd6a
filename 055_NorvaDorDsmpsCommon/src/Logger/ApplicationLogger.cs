using System;
using System.Globalization;
using System.IO;

namespace NorvaDor.Dsmps.Common.Logger
{
    /// <summary>
    /// Writes one line per entry (time, level, text) to the given writer, the console by default.
    /// </summary>
    public class ApplicationLogger : IApplicationLogger
    {
        private readonly TextWriter _writer;

        public ApplicationLogger() : this(Console.Out)
        {
        }

        public ApplicationLogger(TextWriter writer)
        {
            _writer = writer;
        }

        public void Trace(string message, params object[] args)
        {
            Write("TRACE", message, args);
        }

        public void Debug(string message, params object[] args)
        {
            Write("DEBUG", message, args);
        }

        public void Info(string message, params object[] args)
        {
            Write("INFO", message, args);
        }

        public void Warn(string message, params object[] args)
        {
            Write("WARN", message, args);
        }

        public void Exception(Exception exception)
        {
            Write("ERROR", "{0}", new object[] { exception });
        }

        private void Write(string level, string message, object[] args)
        {
            var text = args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
            lock (_writer)
            {
                _writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} {2}", DateTime.Now, level, text);
            }
        }
    }
}
