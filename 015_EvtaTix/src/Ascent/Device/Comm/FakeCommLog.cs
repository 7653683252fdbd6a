using System.Collections.Generic;

namespace EvtaTix.Ascent.Device.Comm
{
    /// <summary>
    /// An ICommLog that discards everything. IsLogEnabled is only stored and changes nothing, so
    /// callers can log without checking for a real log.
    /// </summary>
    internal class FakeCommLog : ICommLog
    {
        #region ICommLog Implementations

        public bool IsLogEnabled { get; set; }

        /// <summary>
        /// Opens the specified log file
        /// </summary>
        /// <param name="logPath">Path to where the log files should be saved</param>
        public void Open(string logPath, int? maxEntries)
        { }

        /// <summary>
        /// Appends the specified message to the open comm log file
        /// </summary>
        /// <param name="entry">Message to be logged</param>
        public void Log(string entry)
        {
        }

        public void LogPinChange(string pinName, bool enable)
        {
        }

        public void LogFlushRx(List<byte> bytesFlushed)
        {
        }

        public void LogFlushRx(byte[] bytesFlushed, int startIdx, int numBytesToLog)
        {
        }

        public void LogRx(List<byte> bytesRxd)
        {
        }

        public void LogRx(byte[] bytesRxd, int startIdx, int numBytesToLog)
        {
        }

        public void LogTx(List<byte> bytesTxd)
        {
        }

        public void LogTx(byte[] bytesTxd, int startIdx, int numBytesToLog)
        {
        }


        public void Flush()
        {
        }
        
        public void Close()
        {
        }
        #endregion ICommLog Implementations
    }
}
