using System;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// A class that writes its own debug log.
    /// </summary>
    public interface IDebugReporter
    {
        void DebugReport(string format, params object[] args);

        void ExceptionReport(string message, Exception e);
    }
}
