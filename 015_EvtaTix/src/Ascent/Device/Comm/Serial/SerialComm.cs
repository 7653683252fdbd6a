using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using EvtaTix.Ascent.Device.Enums;
using Microsoft.Win32.SafeHandles;

namespace EvtaTix.Ascent.Device.Comm.Serial
{
    /// <summary>
    /// This class encapsulates the Windows Serial communication API or any other
    /// communication methods that may used to connect to Vital Wear Flash Type II deviceS
    /// (ie Bluetooth)
    /// </summary>
    public class SerialComm : BaseSerialComm
    {
        private readonly SerialPort _serialPort;
        private SafeFileHandle _portHandle;
        private long _lastPortExceptionTicksUtc;

        /// <summary>
        /// Constructor builds a VWCommunication instance given the port number.
        /// </summary>
        public SerialComm(int portNumber)
        {
            PortNum = portNumber;
            _serialPort = new SerialPort
            {
                PortName = $"COM{portNumber}",
            };
            _lastPortExceptionTicksUtc = 0;
        }

        protected override bool IsPortOpen()
        {
            return _serialPort != null && _serialPort.IsOpen;
        }

        protected override string FormatPortName()
        {
            return _serialPort == null ? string.Empty : _serialPort.PortName;
        }

        protected override int GetRxCount()
        {
            // Every accessor checks the back-off first and returns a neutral value (0 or false)
            // instead of touching a port that was closed after a failure.
            if (IsPortException())
                return 0;

            try
            {
                return _serialPort.BytesToRead;
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "Rx count", VWFAErrorId.InvalidComPort);
                return 0;
            }
        }

        protected override bool GetDtrEnable()
        {
            if (IsPortException())
                return false;

            try
            {
                return _serialPort.DtrEnable;
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "Get DTR", VWFAErrorId.InvalidComPort);
                return false;
            }
        }

        protected override void SetDtrEnable(bool enable)
        {
            if (IsPortException())
                return;

            try
            {
                _serialPort.DtrEnable = enable;
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "Set DTR", VWFAErrorId.InvalidComPort);
            }
        }

        protected override bool GetRtsEnable()
        {
            if (IsPortException())
                return false;

            try
            {
                return _serialPort.RtsEnable;
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "Get RTS", VWFAErrorId.InvalidComPort);
                return false;
            }
        }

        protected override void SetRtsEnable(bool enable)
        {
            if (IsPortException())
                return;

            try
            {
                _serialPort.RtsEnable = enable;
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "Set RTS", VWFAErrorId.InvalidComPort);
            }
        }

        /// <summary>
        /// This function uses the current port settings, via the #setup, to open the port.
        /// For more information on the settings see #VW_SETUP.
        /// </summary>
        protected override VWFAErrorId OpenThePort()
        {
            try
            {


                SetupAndOpenPort();

                // initialize the error variable
                CommError = VWFAErrorId.NoError;
            }
            catch (Exception)
            {
                CommError = VWFAErrorId.CannotOpenComPort;
            }

            return CommError;
        }

        protected override VWFAErrorId ReadThePort(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead)
        {
            totalBytesRead = 0;

            // put the comm object in the error state
            if (IsPortException())
            {
                // During back-off the read still waits the full timeout, or until cancelled, so
                // polling callers do not spin. It then reports the stored failure. WaitOne returns
                // true only when cancellation was signalled.
                return !cancelToken.WaitHandle.WaitOne(timeout)
                    ? CommError
                    : VWFAErrorId.OperationCancelled;
            }

            var tmpTimeout = timeout;

            // We cannot rely on windows sending data to the COM port quickly so we
            // need to give time for the windows driver to set its internal buffers.
            // This is a legacy issue. On some computers FTDI driver sends blocks of
            // data in 10 to 30 ms, but on newer computers and Windows versions they
            // now recognize you need to send data to the COM port in some short
            // amount of time, otherwise the com port driver will time-out with the
            // FTDI driver chip and send packets of 4 bytes. If we exceed the total
            // elapsed timeout then we will return what we aquired from the device
            // so far and return.
            do
            {
                // if we have issued a cancellation, stop this read
                if (cancelToken.IsCancellationRequested)
                    return VWFAErrorId.OperationCancelled;

                try
                {
                    // Reads are cut into slices of at most 100 ms so cancellation is checked
                    // between slices. Each timed-out slice takes 100 off the budget, so 350 runs
                    // as 100, 100, 100, then 50. A slice that returns data does not reduce the
                    // budget. With -1 the read blocks until data arrives, and the loop ends after
                    // that one read.
                    _serialPort.ReadTimeout =
                        tmpTimeout > 100 ? 100 : tmpTimeout; // reset read timeout so we don't have long block

                    //read until we have some data
                    totalBytesRead += _serialPort.BaseStream.Read(
                        bytesRead,
                        bytesReadOffset + totalBytesRead,
                        numBytesToRead - totalBytesRead);
                }
                catch (TimeoutException)
                {
                    tmpTimeout -= 100;
                }
                catch (Exception ex)
                {
                    HandlePortException(ex, "read", VWFAErrorId.CommunicationError);
                    return CommError;
                }
            } 
            while (tmpTimeout > 0 && totalBytesRead < numBytesToRead);

            return VWFAErrorId.NoError;
        }
              

        protected override VWFAErrorId WriteThePort(byte[] bytesToWrite, int bytesToWriteOffset, int numBytesToWrite)
        {
            // WriteData clears CommError before this call, so the back-off reports the closed port.
            if (IsPortException())
                return VWFAErrorId.ComPortNotOpen;

            try
            {
                _serialPort.BaseStream.Write(bytesToWrite, bytesToWriteOffset, numBytesToWrite);
                _serialPort.BaseStream.Flush();
            }
            catch (Exception ex)
            {
                HandlePortException(ex, "write", VWFAErrorId.CommunicationError);
                return CommError;
            }

            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// This function closes the port.
        /// </summary>
        protected override void CloseThePort()
        {
            // Clearing the failure stamp stops IsPortException from reopening a port that was
            // closed on purpose.
            _lastPortExceptionTicksUtc = 0;

            try
            {
                _serialPort.Close();
            }
            catch (Exception)
            {
                CommError = VWFAErrorId.InvalidComPort;
            }
        }

        private void SetupAndOpenPort()
        {
            // The stamp is cleared before opening. If Open throws, the caller (OpenThePort or
            // IsPortException) decides the resulting error state.
            _lastPortExceptionTicksUtc = 0;
            _serialPort.BaudRate = Setup.BaudRate;
            _serialPort.DataBits = Setup.DataBits;
            _serialPort.Parity = Setup.Parity;
            _serialPort.StopBits = Setup.StopBits;
            _serialPort.Handshake = Setup.Handshake;
            _serialPort.ReadTimeout = 500;
            _serialPort.WriteTimeout = 500;
            // All settings, including the buffer size, are applied before Open, because SerialPort
            // rejects buffer size changes on an open port.
            _serialPort.ReadBufferSize = 1024 * 128; //128K buffer

            _serialPort.Open();

            // The native handle is read from the stream's non-public field through reflection. If
            // that field is not found, the exception makes the open count as failed.
            var pi = _serialPort.BaseStream.GetType().GetField("_handle", BindingFlags.NonPublic | BindingFlags.Instance);
            if (pi == null)
                throw new NullReferenceException("Handle is null");

            _portHandle = (SafeFileHandle)pi.GetValue(_serialPort.BaseStream);
            SafeNativeMethods.SetCommMask(_portHandle, 1 | 8 | 16 | 32 | 64 | 128 | 256);
        }

        private void HandlePortException(Exception ex, string operation, VWFAErrorId error)
        {
            // Only the first failure closes the port and starts the back-off clock. Later failures
            // inside the window just overwrite CommError.
            if (_lastPortExceptionTicksUtc <= 0)
            {
                try
                {
                    _serialPort.Close();
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Set in finally so the back-off starts even when Close itself throws.
                    _lastPortExceptionTicksUtc = DateTime.UtcNow.Ticks;
                }
            }

            CommError = error;
        }

        /// <summary>
        /// Returns true while the port is in back-off, and a stamp of zero means healthy. Once 10
        /// seconds have passed it tries a full reopen. A failed reopen restarts the window, and a
        /// successful one leaves the stamp at zero.
        /// </summary>
        private bool IsPortException()
        {
            if (_lastPortExceptionTicksUtc <= 0)
                return false;

            // Ticks are 100 ns, so 1,000,000 × 100 = 100,000,000 ticks is 10 s.
            if (DateTime.UtcNow.Ticks - _lastPortExceptionTicksUtc < 1_000_000L * 100L) // 10s
                return true;

            try
            {
                SetupAndOpenPort();
            }
            catch (Exception)
            {
                _lastPortExceptionTicksUtc = (DateTime.UtcNow.Ticks);
                return true;
            }

            return false;
        }

        [SuppressUnmanagedCodeSecurity]
        internal static class SafeNativeMethods
        {
            [DllImport("Kernel32.dll", EntryPoint = "SetCommMask", CharSet = CharSet.Auto, SetLastError = true)]
            internal static extern bool SetCommMask(SafeFileHandle hFile, Int32 dwEvtMask);
        }
    }
}
