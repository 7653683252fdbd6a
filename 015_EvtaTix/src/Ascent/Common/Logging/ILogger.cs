using System;

namespace EvtaTix.Ascent.Common.Logging
{
    /// <summary>
    /// A logger named after the type that asked for it (see LogManager.GetLogger).
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Error(string message, Exception exception);
    }
}
