/*
 * Records serial traffic and pin changes as text entries on a LoggingQueue, written to Comm.log in
 * the folder given to Open, but only when device debugging is enabled in LogManager. Open creates
 * the queue and turns logging on. Every Log* call returns at once while IsLogEnabled is false, so
 * calls made before Open, after Close or with debugging off do nothing. Byte buffers, given either
 * as a List or as an array slice, are turned into hex dump lines by LogIoEntry before being
 * queued.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.IO;
using EvtaTix.Ascent.Common.Logging;

namespace EvtaTix.Ascent.Device.Comm
{
    public class CommLog : ICommLog
    {
        #region Internal Members
        /// <summary>
        /// Read through IsLogEnabled, whose setter keeps it false whenever there is no queue, so
        /// the Log* methods can use _commLogQueue without their own null checks.
        /// </summary>
        private bool _isLogEnabled;

        private LoggingQueue _commLogQueue = null;
        #endregion

        #region Properties

        // 'IsLogEnabled' can't be set true when '_commLogQueue' is null
        public bool IsLogEnabled
        {
            get { return _isLogEnabled; }
            set { _isLogEnabled = (_commLogQueue == null) ? false : value; }
        }
        #endregion Properties

        #region Methods

        #region ICommLog Implementations
        public void Open(string logPath, int? maxEntries)
        {
            if (!LogManager.AscentDeviceDebuggingEnabled)
            {
                _commLogQueue = null;
                return;
            }

            // Write the comm log file into the passed log folder
            _commLogQueue = new LoggingQueue();
            _commLogQueue.MaxEntries = maxEntries;
            _commLogQueue.Open(Path.Combine(logPath, "Comm.log"), 100);
            this.IsLogEnabled = true;
        }

        /// <summary>
        /// Logs a message to the log file
        /// </summary>
        /// <param name="entry">Message to be logged</param>
        public void Log(string entry)
        {
            if (!IsLogEnabled)
                return;

            _commLogQueue.Enqueue(entry);
        }
        public void LogPinChange(string pinName, bool enable)
        {
            if (!IsLogEnabled)
                return;

            _commLogQueue.Enqueue(pinName + (enable ? " Enabled" : " Disabled"));
        }

        public void LogFlushRx(List<byte> bytesFlushed)
        {
            LogIoEntry(IoOperation.FlushRx, bytesFlushed);
        }

        public void LogFlushRx(byte[] bytesFlushed, int startIdx, int numBytesToLog)
        {
            LogIoEntry(IoOperation.FlushRx, bytesFlushed, startIdx, numBytesToLog);
        }

        public void LogRx(List<byte> bytesRxd)
        {
            LogIoEntry(IoOperation.Rx, bytesRxd);
        }

        public void LogRx(byte[] bytesRxd, int startIdx, int numBytesToLog)
        {
            LogIoEntry(IoOperation.Rx, bytesRxd, startIdx, numBytesToLog);
        }

        public void LogTx(List<byte> bytesTxd)
        {
            LogIoEntry(IoOperation.Tx, bytesTxd);
        }

        public void LogTx(byte[] bytesTxd, int startIdx, int numBytesToLog)
        {
            LogIoEntry(IoOperation.Tx, bytesTxd, startIdx, numBytesToLog);
        }


        public void Flush()
        {
            if (_commLogQueue != null)
                _commLogQueue.Flush();
        }

        public void Close()
        {
            if (_commLogQueue != null)
                _commLogQueue.Close();

            // Clearing the queue and the flag together makes later Log* calls return early until
            // Open is called again.
            _commLogQueue = null;
            _isLogEnabled = false;
        }

        #endregion

        #region Internal Methods

        private void LogIoEntry(IoOperation operation, List<byte> bytesToLog)
        {
            if (!IsLogEnabled)
                return;
            // The list is copied to an array so both overloads share one formatter, and the whole
            // list is logged from index 0.
            var bytesToLogArray = new byte[bytesToLog.Count];
            bytesToLog.CopyTo(bytesToLogArray);
            LogIoEntry(operation, bytesToLogArray, 0, bytesToLog.Count);
        }

        /// <summary>
        /// Builds one text entry: a two-character direction marker, then rows of up to 16 bytes as
        /// " XX" hex, each row followed by an ASCII column where bytes 0x20 to 0x7E print as
        /// themselves and all others as '.'. Indexes startIdx through startIdx+numBytesToLog-1 are
        /// read with no bounds check, so they must lie inside the array.
        /// </summary>
        private void LogIoEntry(IoOperation operation, byte[] bytesToLog, int startIdx, int numBytesToLog)
        {
            if (!IsLogEnabled)
                return;
            StringBuilder line = new StringBuilder();
            switch (operation)
            {
                case IoOperation.Rx:
                    line.Append("<<");
                    break;
                case IoOperation.Tx:
                    line.Append(">>");
                    break;
                case IoOperation.FlushRx:
                    line.Append("*<");
                    break;
                default:
                    line.Append("??");
                    break;
            }
            StringBuilder ascii = new StringBuilder(10);
            int count = 0;
            int idx = startIdx;
            while (count < numBytesToLog)
            {
                // A full 16-character ASCII column closes the current row, and the new row opens
                // with two spaces so its hex lines up under the first row's, which follows the
                // two-character marker.
                if (ascii.Length >= 16)
                {
                    line.Append(' ', 2);
                    line.Append(ascii);
                    line.Append(Environment.NewLine);
                    line.Append(' ', 2);
                    ascii.Clear();
                }
                line.Append(" ");
                line.Append(bytesToLog[idx].ToString("X2"));

                if (bytesToLog[idx] >= 0x20 && bytesToLog[idx] < 0x7f)
                    ascii.Append((char)bytesToLog[idx]);
                else
                    ascii.Append(".");
                ++count;
                ++idx;
            }
            // Pads a short last row so the ASCII column stays aligned: each missing byte adds
            // three spaces to the hex part and one to the ASCII part. For example, a Tx of 41 42
            // 0D gives ">> 41 42 0D", then 13 runs of three spaces, two spaces, "AB." and 13 more
            // spaces. With zero bytes the entry is the marker followed only by padding.
            while (ascii.Length < 16)
            {
                ascii.Append(' ');
                line.Append("   ");
            }
            line.Append("  ");
            line.Append(ascii);
            _commLogQueue.Enqueue(line.ToString());
        }
        #endregion Internal Methods

        private enum IoOperation
        {
            FlushRx = 0,
            Rx = 1,
            Tx = 2
        }

        #endregion Methods
    }
}
