using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using EvtaTix.Ascent.Device.Enums;

namespace EvtaTix.Ascent.Device.Comm.Serial
{
    /// <summary>
    ///     A base class responsible for common serial communication functionality
    /// </summary>
    public abstract class BaseSerialComm : ISerialComm, IDisposable
    {
        #region Instance Storage
        /// <summary>
        /// A single lock guards all port access and the traffic counters. C# locks are reentrant on
        /// the same thread, so public methods can call Read and ReadTo, which lock again, without
        /// deadlock.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// One stopwatch is reused for every paced byte. It is always stopped and reset before the
        /// next byte.
        /// </summary>
        private readonly Stopwatch _txByteStopwatch;

        private ICommLog _commLog;
        /// <summary>
        /// The totals are reset only by Open and are reported by Close.
        /// </summary>
        private ulong _totalRxBytes;
        private ulong _totalTxBytes;
        private int _totalCommErrors;
        private VWFAErrorId _lastCommError;

        private SerialSetup _serialSetup;
        #endregion

        #region Protected Interfaces
        /// <summary>
        ///     Retrieves whether the serial port is open for communication
        /// </summary>
        protected abstract bool IsPortOpen();
        /// <summary>
        ///     Retrieves a friendly, formatted port name of the serial port
        /// </summary>
        protected abstract string FormatPortName();
        /// <summary>
        ///     Retrieves the number of bytes currently in the receive buffer
        /// </summary>
        protected abstract int GetRxCount();
        /// <summary>
        ///     Gets the status of the DTR bit
        /// </summary>
        protected abstract bool GetDtrEnable();
        /// <summary>
        ///     Sets the status of the DTR bit
        /// </summary>
        protected abstract void SetDtrEnable(bool enable);
        /// <summary>
        ///     Gets the status of the RTS bit
        /// </summary>
        protected abstract bool GetRtsEnable();
        /// <summary>
        ///     Sets the status of the RTS bit
        /// </summary>
        protected abstract void SetRtsEnable(bool enable);
        /// <summary>
        ///     Opens the underlying serial port
        /// </summary>
        protected abstract VWFAErrorId OpenThePort();
        /// <summary>
        ///     Reads data from the serial port receive buffer
        /// </summary>
        protected abstract VWFAErrorId ReadThePort(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead);
        /// <summary>
        ///     Writes data to the serial port transmit buffer
        /// </summary>
        protected abstract VWFAErrorId WriteThePort(byte[] bytesToWrite, int bytesToWriteOffset, int numBytesToWrite);
        /// <summary>
        ///     Closes the underlying serial port
        /// </summary>
        protected abstract void CloseThePort();
        #endregion

        #region Constructors
        /// <summary>
        ///     Constructs a BaseSerialComm instance
        /// </summary>
        protected BaseSerialComm()
        {
            _txByteStopwatch = new Stopwatch();

            // Traffic goes to a CommLog until OpenCommLog opens a file or swaps in FakeCommLog.
            _commLog = new CommLog();
        }
        #endregion

        #region Public Interfaces

        /// <summary>
        ///     Gets or sets the serial settings
        /// </summary>
        public SerialSetup Setup
        {
            get
            {
                lock (_lockObj)
                {
                    // Each get returns a newly built SerialSetup, not the stored instance, so
                    // changing the result does not change the stored settings.
                    return new SerialSetup(_serialSetup);
                }
            }

            set
            {
                lock (_lockObj)
                {
                    // Each assignment is logged, so the log records every settings change in
                    // order.
                    _serialSetup = new SerialSetup(value);
                    _commLog.Log(_serialSetup.ToString());
                }
            }
        }

        /// <summary>
        ///     Gets whether the serial port is open for communication
        /// </summary>
        public bool IsOpen { get { return IsPortOpen(); } }
        /// <summary>
        ///     Gets a descriptive (string-formatted) serial port to which the instance is tied
        /// </summary>
        public string PortName { get { return FormatPortName(); } }
        /// <summary>
        ///     Gets the serial port number to which the instance is tied
        /// </summary>
        public int PortNum { get; protected set; }
        /// <summary>
        ///     Gets the number of bytes currently in the receive buffer
        /// </summary>
        public int RxCount { get { lock (_lockObj) { return GetRxCount(); } } }
        /// <summary>
        ///     Gets or sets the number of ticks to wait for between each TX byte
        /// </summary>
        public int TicksBetweenTxBytes { get; set; }

        /// <summary>
        ///     Gets or sets the status of the DTR bit
        /// </summary>
        public bool DtrEnable
        {
            get { lock (_lockObj) { return GetDtrEnable(); } }
            // The pin change is logged only after SetDtrEnable returns, so a throwing setter
            // leaves no log entry.
            set { lock (_lockObj) { SetDtrEnable(value); _commLog.LogPinChange("DTR", value); } }
        }

        /// <summary>
        ///     Gets or sets the status of the RTS bit
        /// </summary>
        public bool RtsEnable
        {
            get { lock (_lockObj) { return GetRtsEnable(); } }
            // The pin change is logged only after SetRtsEnable returns, so a throwing setter
            // leaves no log entry.
            set { lock (_lockObj) { SetRtsEnable(value); _commLog.LogPinChange("RTS", value); } }
        }

        public VWFAErrorId CommError
        {
            get { return _lastCommError; }
            set
            {
                lock (_lockObj)
                {
                    // don't count an abort as an error
                    if (value == VWFAErrorId.OperationCancelled)
                    {
                        // A cancellation leaves both the last error and the error count as they
                        // were. CommError keeps the earlier value even though the operation
                        // returned OperationCancelled.
                        return;
                    }

                    _lastCommError = value;
                    // Assigning NoError clears the last error but never lowers the count. Each
                    // other code adds one to the count and is written to the log.
                    if (_lastCommError != VWFAErrorId.NoError)
                    {
                        _totalCommErrors++;
                        // The null-conditional calls are needed because Dispose sets _commLog to
                        // null. Flush puts the error entry in the log right away.
                        _commLog?.Log($"ERROR {value}");
                        _commLog?.Flush();
                    }
                }
            }
        }

        /// <summary>
        ///     Opens a comm log for the command traffic into/out of the comm channel
        /// </summary>
        /// <param name="logFilePath">The file path for the primary log file to be opened</param>
        /// <param name="maxEntries">The maximum number of channel command traffic entries per log file</param>
        public void OpenCommLog(string logFilePath, int? maxEntries)
        {
            if (!string.IsNullOrEmpty(logFilePath))
            {
                _commLog.Open(logFilePath, maxEntries);
            }
            else
            {
                // A null or empty path switches logging to FakeCommLog for all later traffic.
                _commLog = new FakeCommLog();
            }
        }

        /// <summary>
        ///     Opens the underlying serial port
        /// </summary>
        public VWFAErrorId Open()
        {
            lock (_lockObj)
            {
                // The error state and counters are reset before opening, so the summary written by
                // Close covers only this open session. Assigning NoError does not count as an
                // error.
                CommError = VWFAErrorId.NoError;

                _totalRxBytes = 0;
                _totalTxBytes = 0;
                _totalCommErrors = 0;

                _commLog.Log($"Opening {PortName}");

                // The open result goes straight to the caller. It is not stored in CommError.
                return OpenThePort();
            }
        }

        /// <summary>
        ///     Clears the internal comm error counter
        /// </summary>
        public void ClearCommErrors()
        {
            _totalCommErrors = 0;
            _lastCommError = VWFAErrorId.NoError;
        }

        /// <summary>
        ///     Reads and discards all data from the receive buffer
        /// </summary>
        public VWFAErrorId FlushRxBuffer()
        {
            return FlushRxBuffer(out int unused);
        }

        /// <summary>
        ///     Reads and discards data from the receive buffer
        /// </summary>
        /// <param name="numBytesFlushed"></param>
        /// <returns>A VWFAErrorId code indicating the outcome of the operation</returns>
        public VWFAErrorId FlushRxBuffer(out int numBytesFlushed)
        {
            // By default this flushes everything pending, with a 500 ms timeout and no
            // cancellation.
            return FlushRxBuffer(0, 500, CancellationToken.None, out numBytesFlushed);
        }

        /// <summary>
        ///     Reads and discards data from the receive buffer
        /// </summary>
        /// <param name="numBytesToFlush">The number of bytes to flush; if 0, flush all</param>
        /// <param name="timeout">Maximum time in milliseconds in which to flush the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="numBytesFlushed">Output; the total number of bytes removed from the receive buffer</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the operation</returns>
        public VWFAErrorId FlushRxBuffer(int numBytesToFlush, int timeout, CancellationToken cancelToken, out int numBytesFlushed)
        {
            numBytesFlushed = 0;

            lock (_lockObj)
            {
                // This clears the previous error before the flush. The flush result is then stored
                // below.
                CommError = VWFAErrorId.NoError;

                // Zero or a negative value flushes only what is pending at this moment. Bytes that
                // arrive later stay in the buffer.
                if (numBytesToFlush <= 0)
                {
                    numBytesToFlush = GetRxCount();
                }

                // An empty receive buffer returns NoError without reading or logging anything.
                if (numBytesToFlush <= 0)
                {
                    return VWFAErrorId.NoError;
                }

                // The buffer is sized to the requested count, but Read may fill fewer bytes on a
                // timeout. That is why only numBytesFlushed bytes are logged.
                byte[] bytesRead = new byte[numBytesToFlush];
                VWFAErrorId result = Read(bytesRead, 0, numBytesToFlush, timeout, cancelToken, out numBytesFlushed);

                _commLog.LogFlushRx(bytesRead, 0, numBytesFlushed);

                CommError = result;

                return result;
            }
        }

        /// <summary>
        ///     Reads and discards data from the receive buffer until specified termination byte is encountered
        /// </summary>
        /// <returns>A VWFAErrorId code indicating the outcome of the operation</returns>
        public VWFAErrorId FlushRxBufferTo(byte termByte, int timeout, CancellationToken cancelToken, out bool termMatched)
        {
            byte[] term = { termByte };
            // A single termination byte is handled as a one-byte sequence at offset 0.
            return FlushRxBufferTo(term, 0, 1, timeout, cancelToken, out termMatched);
        }

        /// <summary>
        ///     Reads and discards data from the receive buffer until specified termination sequence is encountered
        /// </summary>
        /// <returns>A VWFAErrorId code indicating the outcome of the operation</returns>
        public VWFAErrorId FlushRxBufferTo(byte[] termBytes, int numTermBytes, int timeout, CancellationToken cancelToken, out bool termMatched)
        {
            return FlushRxBufferTo(termBytes, 0, numTermBytes, timeout, cancelToken, out termMatched);
        }

        /// <summary>
        ///     Reads and discards data from the receive buffer until specified termination sequence is encountered
        /// </summary>
        /// <returns>A VWFAErrorId code indicating the outcome of the operation</returns>
        public VWFAErrorId FlushRxBufferTo(byte[] termBytes, int termOffset, int numTermBytes, int timeout, CancellationToken cancelToken, out bool termMatched)
        {
            lock (_lockObj)
            {
                // The consumed bytes, including a matched termination sequence, are logged as
                // flushed rather than received.
                VWFAErrorId result = ReadTo(termBytes, termOffset, numTermBytes, timeout, cancelToken, out List<byte> bytesRead, out termMatched);

                _commLog.LogFlushRx(bytesRead);

                CommError = result;

                return result;
            }
        }

        /// <summary>
        ///     Reads data from the port
        /// </summary>
        /// <param name="bytesRead">A buffer to receive the read data</param>
        /// <param name="numBytesToRead">The number of bytes to attempt to read</param> 
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="totalBytesRead">The number of bytes read</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        public VWFAErrorId ReadData(byte[] bytesRead, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead)
        {
            return ReadData(bytesRead, 0, numBytesToRead, timeout, cancelToken, out totalBytesRead);
        }

        /// <summary>
        ///     Reads data from the port
        /// </summary>
        /// <param name="bytesRead">A buffer to receive the read data</param>
        /// <param name="bytesReadOffset">An offset in the buffer to begin the read</param>
        /// <param name="numBytesToRead">The number of bytes to attempt to read</param>
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="totalBytesRead">The number of bytes read</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        public VWFAErrorId ReadData(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead)
        {
            lock (_lockObj)
            {
                VWFAErrorId result = Read(bytesRead, bytesReadOffset, numBytesToRead, timeout, cancelToken, out totalBytesRead);

                _commLog.LogRx(bytesRead, bytesReadOffset, totalBytesRead);

                CommError = result;

                return result;
            }
        }

        /// <summary>
        ///     Reads data from the port until a termination byte is encountered
        /// </summary>
        /// <param name="termByte">The termination byte to encounter</param>     
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="bytesRead">The bytes read and processed during the read operation</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        public VWFAErrorId ReadDataTo(byte termByte, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched)
        {
            byte[] term = { termByte };
            // A single termination byte is handled as a one-byte sequence at offset 0.
            return ReadDataTo(term, 0, 1, timeout, cancelToken, out bytesRead, out termMatched);
        }

        /// <summary>
        ///     Reads data from the port until a termination sequence is encountered
        /// </summary>
        /// <param name="termBytes">The termination sequence to encounter</param> 
        /// <param name="numTermBytes">The number of bytes representing the termination sequence</param>
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="bytesRead">The bytes read and processed during the read operation</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        public VWFAErrorId ReadDataTo(byte[] termBytes, int numTermBytes, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched)
        {
            return ReadDataTo(termBytes, 0, numTermBytes, timeout, cancelToken, out bytesRead, out termMatched);
        }

        /// <summary>
        ///     Reads data from the port until a termination sequence is encountered
        /// </summary>
        /// <param name="termBytes">The termination sequence to encounter</param> 
        /// <param name="termOffset">An offset in the termination sequence to begin the match</param>
        /// <param name="numTermBytes">The number of bytes representing the termination sequence</param>
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="bytesRead">The bytes read and processed during the read operation</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        public VWFAErrorId ReadDataTo(byte[] termBytes, int termOffset, int numTermBytes, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched)
        {
            lock (_lockObj)
            {
                VWFAErrorId result = ReadTo(termBytes, termOffset, numTermBytes, timeout, cancelToken, out bytesRead, out termMatched);

                _commLog.LogRx(bytesRead);

                CommError = result;

                return result;
            }
        }

        /// <summary>
        ///     Writes data to the port
        /// </summary>
        /// <param name="bytesToWrite">A buffer with bytes to write to the port</param>
        /// <param name="numBytesToWrite">The number of bytes to write from the buffer</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the write</returns>
        public VWFAErrorId WriteData(byte[] bytesToWrite, int numBytesToWrite)
        {
            return WriteData(bytesToWrite, 0, numBytesToWrite);
        }

        /// <summary>
        ///     Writes data to the port
        /// </summary>
        /// <param name="bytesToWrite">A buffer with bytes to write to the port</param>
        /// <param name="bytesToWriteOffset">An offset in the buffer to begin the write</param>
        /// <param name="numBytesToWrite">The number of bytes to write from the buffer</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the write</returns>
        public VWFAErrorId WriteData(byte[] bytesToWrite, int bytesToWriteOffset, int numBytesToWrite)
        {
            lock (_lockObj)
            {
                CommError = VWFAErrorId.NoError;
                VWFAErrorId writeResult = VWFAErrorId.NoError;
                // With zero or negative pacing, the whole block goes to the port in one call.
                if (TicksBetweenTxBytes <= 0)
                {
                    // write the entire data buffer
                    writeResult = WriteThePort(bytesToWrite, bytesToWriteOffset, numBytesToWrite);
                }
                else
                {
                    // write each byte independently, with the assigned delay between bytes
                    for (int i = 0; i < numBytesToWrite && writeResult == VWFAErrorId.NoError; ++i)
                    {
                        // Pacing waits before every byte, the first one included. ElapsedTicks
                        // counts in Stopwatch.Frequency units, not 100 ns TimeSpan ticks, so the
                        // real delay depends on the machine's timer. For example, with a frequency
                        // of 10,000,000 per second, a TicksBetweenTxBytes of 1000 gives 100 µs per
                        // byte. The spin holds _lockObj and a CPU core for the whole write.
                        _txByteStopwatch.Start();

                        do
                        {
                            // spin...
                        }
                        while (_txByteStopwatch.ElapsedTicks < TicksBetweenTxBytes);

                        _txByteStopwatch.Stop();
                        // Reset is needed so each byte's wait starts from zero. With Stop alone
                        // the elapsed count would keep growing and only the first byte would wait.
                        _txByteStopwatch.Reset();

                        // write the single byte 
                        byte[] bytes = { bytesToWrite[i + bytesToWriteOffset] };
                        writeResult = WriteThePort(bytes, 0, 1);
                    }
                }

                CommError = writeResult;
                // The Tx total adds the requested count for every successful write.
                if (writeResult == VWFAErrorId.NoError)
                {
                    _totalTxBytes += (uint)numBytesToWrite;
                }

                _commLog.LogTx(bytesToWrite, bytesToWriteOffset, numBytesToWrite);
            }

            return CommError;
        }

        /// <summary>
        ///     Closes the port
        /// </summary>
        public void Close()
        {
            lock (_lockObj)
            {
                // The close summary is written only when the port was open, so repeated Close
                // calls log it once. The counters are reset by Open, not here.
                if (IsOpen)
                {
                    CloseThePort();

                    _commLog.Log($"Close {_totalRxBytes} Rx bytes, {_totalTxBytes} Tx bytes, {_totalCommErrors} Comm Errors");
                }
            }
        }
        #endregion

        #region IDisposable Interfaces

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so finalization is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing closes the port directly, so the Close summary line is not written.
            if (disposing)
            {
                // Close any open comm port
                if (IsPortOpen())
                {
                    CloseThePort();
                }

                // Close the comm log
                if (_commLog != null)
                {
                    _commLog.Close();
                    // After this, the CommError setter still runs because its log calls use the
                    // null-conditional operator.
                    _commLog = null;
                }
            }
        }
        #endregion

        #region Private Utility Functions

        /// <summary>
        ///     Reads data from the port
        /// </summary>
        /// <param name="bytesRead">The buffer to fill with inbound data</param>
        /// <param name="bytesReadOffset">An offset in the buffer to begin the read</param>
        /// <param name="numBytesToRead">The number of bytes to attempt to read</param>
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="totalBytesRead">The total number of bytes actually read</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        private VWFAErrorId Read(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead)
        {
            totalBytesRead = 0;

            lock (_lockObj)
            {
                VWFAErrorId readResult = VWFAErrorId.NoError;
                int currentTimeout = timeout;
                bool bytesRequestedAreRead = false;
                long currentTick = System.DateTime.Now.Ticks;
                while (!bytesRequestedAreRead)
                {
                    readResult = ReadThePort(bytesRead, bytesReadOffset + totalBytesRead, (numBytesToRead - totalBytesRead), currentTimeout, cancelToken,
                        out int numBytesRead);
                    // A port error returns at once. totalBytesRead still holds the bytes gathered
                    // in earlier passes, and _totalRxBytes has already counted them.
                    if (readResult != VWFAErrorId.NoError)
                    {
                        return readResult;
                    }

                    // DateTime ticks are 100 ns, so dividing by 10,000 gives milliseconds. For
                    // example, 25,000,000 ticks is 2500 ms. This measures the time since the
                    // read began.
                    int actualDuration = (int)((System.DateTime.Now.Ticks - currentTick) / 10000);

                    if (numBytesRead > 0)
                    {
                        totalBytesRead += numBytesRead;
                        _totalRxBytes += (uint)numBytesRead;
                    }

                    // The loop ends when the requested count is reached or when the total time
                    // has reached the full timeout. Otherwise it retries for the remaining bytes
                    // with the time left.
                    if (totalBytesRead >= numBytesToRead)
                    {
                        // We have read all the requested bytes, so get out
                        bytesRequestedAreRead = true;
                    }
                    else if (actualDuration < timeout)
                    {
                        // Update the timeout to be whatever time is left over
                        currentTimeout = timeout - actualDuration;
                    }
                    else
                    {
                        // We have timed out
                        currentTimeout = 0;
                        bytesRequestedAreRead = true;
                    }
                }
            }

            // A timeout with fewer bytes than requested still returns NoError, so callers must
            // compare totalBytesRead with the count they asked for.
            return VWFAErrorId.NoError;
        }

        /// <summary>
        ///     Reads data from the port until a termination byte is encountered
        /// </summary>
        /// <param name="termBytes">The termination sequence to encounter</param> 
        /// <param name="termOffset">An offset in the termination sequence to begin the match</param>
        /// <param name="numTermBytes">The number of bytes representing the termination sequence</param>
        /// <param name="timeout">Maximum time in milliseconds in which to read the requested data</param>
        /// <param name="cancelToken">Token used to cancel the operation (if null, not used)</param>
        /// <param name="bytesRead">The bytes read and processed during the read operation</param>
        /// <returns>A VWFAErrorId code indicating the outcome of the read</returns>
        private VWFAErrorId ReadTo(byte[] termBytes, int termOffset, int numTermBytes, int timeout, CancellationToken cancelToken, out List<byte> bytesRead, out bool termMatched)
        {
            bool termSeqEncountered = false;
            int numMatchedBytes = 0;
            int currentTimeout = timeout;
            termMatched = false;
            bytesRead = new List<byte>();

            lock (_lockObj)
            {
                long startTime = System.DateTime.Now.Ticks;
                do
                {
                    // With a timeout of zero or less, that value goes unchanged to every
                    // single-byte read and there is no overall time limit.
                    if (timeout > 0)
                    {
                        // account for any time elapsed
                        int elapsedTime = (int)((System.DateTime.Now.Ticks - startTime) / 10000);
                        // Each byte gets only the time left in the overall timeout. For example, a
                        // 1000 ms timeout with 300 ms already spent passes 700 ms to the next
                        // read.
                        if (elapsedTime < timeout)
                        {
                            currentTimeout = timeout - elapsedTime;
                        }
                        else
                        {
                            currentTimeout = 0;
                        }
                    }

                    // read a single character to determine the state of the receive buffer
                    byte[] testBytesRead = new byte[1];
                    // Reading one byte at a time means nothing past the termination sequence is
                    // taken from the receive buffer. Those bytes stay for the next read.
                    VWFAErrorId result = ReadThePort(testBytesRead, 0, 1, currentTimeout, cancelToken, out int numBytesRead);
                    if (result != VWFAErrorId.NoError)
                    {
                        return result;
                    }

                    // Zero bytes read means the timeout ran out or the buffer is empty. The method
                    // then returns NoError with termMatched still false, so callers must check
                    // termMatched.
                    if (numBytesRead <= 0)
                    {
                        // we timed out or have no more data to process
                        termSeqEncountered = true;
                    }
                    else
                    {
                        // track the full number of consecutive bytes in the termination sequence
                        // that is matched so that the entire sequence is consumed from the buffer
                        if (testBytesRead[0] == termBytes[numMatchedBytes + termOffset])
                        {
                            ++numMatchedBytes;

                            // The loop stops on a match only when all numTermBytes bytes have
                            // matched in a row. For a two-byte sequence, the first byte alone only
                            // advances numMatchedBytes to 1.
                            termMatched = (numMatchedBytes >= numTermBytes);
                            termSeqEncountered = termMatched;
                        }
                        else
                        {
                            numMatchedBytes = (testBytesRead[0] == termBytes[termOffset]) ? 1 : 0;
                        }

                        // copy the data into the read buffer from our temp storage
                        bytesRead.Add(testBytesRead[0]);
                    }
                } 
                while (!termSeqEncountered);
            }

            return VWFAErrorId.NoError;
        }
        #endregion
    }
}
