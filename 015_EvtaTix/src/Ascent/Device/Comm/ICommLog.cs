using System.Collections.Generic;

namespace EvtaTix.Ascent.Device.Comm
{
    /// <summary>
    /// Log of the traffic through a comm channel: received, sent and flushed bytes, pin changes
    /// and free text.
    /// </summary>
    public interface ICommLog
    {
        bool IsLogEnabled { get; set; }

        void Open(string logPath, int? maxEntries);

        void Log(string entry);

        void LogPinChange(string pinName, bool enable);

        void LogFlushRx(List<byte> bytesFlushed);

        void LogFlushRx(byte[] bytesFlushed, int startIdx, int numBytesToLog);

        void LogRx(List<byte> bytesRxd);

        void LogRx(byte[] bytesRxd, int startIdx, int numBytesToLog);

        void LogTx(List<byte> bytesTxd);

        void LogTx(byte[] bytesTxd, int startIdx, int numBytesToLog);

        void Flush();

        void Close();
    }
}
