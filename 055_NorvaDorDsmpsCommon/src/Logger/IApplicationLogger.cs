using System;

namespace NorvaDor.Dsmps.Common.Logger
{
    /// <summary>
    /// Application-wide logger; messages take string.Format arguments.
    /// </summary>
    public interface IApplicationLogger
    {
        void Trace(string message, params object[] args);

        void Debug(string message, params object[] args);

        void Info(string message, params object[] args);

        void Warn(string message, params object[] args);

        void Exception(Exception exception);
    }
}
