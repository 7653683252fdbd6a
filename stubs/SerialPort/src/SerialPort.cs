// Stand-in for System.IO.Ports.SerialPort on Linux/Mono: Mono's own SerialPort cannot open a pseudo-terminal
// (its Open sets the DTR/RTS modem lines, which a pty refuses with "Inappropriate ioctl for device"), so the
// device stand-in could not be reached. This class opens the tty itself through libc (raw mode, baud rate),
// reads on a background thread and raises DataReceived. It is compiled into the assemblies that use it (046, 050),
// where it takes precedence over the framework's type (CS0436); only the members 046 and 050 call are here.
// GetPortNames lists tty devices as Mono does (ttyS*, ttyUSB*, ttyACM*) in /dev, or in the folder named by
// the SERIAL_PORT_DIR environment variable (where the device stand-in puts its port link).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPort : IDisposable
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const int TCSANOW = 0;
        private const int TCIFLUSH = 0;
        private const int CFLAG_OFFSET = 8;
        private const uint CSIZE = 0x30, CSTOPB = 0x40, PARENB = 0x100, PARODD = 0x200, CMSPAR = 0x40000000;
        private const short POLLIN = 1;

        private static readonly Dictionary<int, uint> BaudRates = new Dictionary<int, uint>
        {
            { 1200, 9 }, { 2400, 11 }, { 4800, 12 }, { 9600, 13 }, { 19200, 14 }, { 38400, 15 },
            { 57600, 0x1001 }, { 115200, 0x1002 }, { 230400, 0x1003 }, { 460800, 0x1004 }, { 921600, 0x1007 },
        };

        private readonly Queue<byte> _received = new Queue<byte>();
        private int _fd = -1;
        private int _baudRate;
        private readonly Parity _parity = Parity.None;
        private readonly int _dataBits = 8;
        private readonly StopBits _stopBits = StopBits.One;
        private Thread _readThread;
        private volatile bool _reading;

        public SerialPort(string portName, int baudRate)
        {
            PortName = portName;
            _baudRate = baudRate;
        }

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : this(portName, baudRate)
        {
            _parity = parity;
            _dataBits = dataBits;
            _stopBits = stopBits;
        }

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; private set; }

        public string NewLine { get; set; } = "\n";

        /// <summary>
        /// Milliseconds ReadChar and ReadLine wait for data; -1 waits forever.
        /// </summary>
        public int ReadTimeout { get; set; } = -1;

        public bool IsOpen => _fd >= 0;

        public int BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value;
                if (IsOpen)
                {
                    SetAttributes();
                }
            }
        }

        public int BytesToRead
        {
            get
            {
                lock (_received)
                {
                    return _received.Count;
                }
            }
        }

        public static string[] GetPortNames()
        {
            var folder = Environment.GetEnvironmentVariable("SERIAL_PORT_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = "/dev";
            }
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFileSystemEntries(folder, "tty*")
                .Where(p => Path.GetFileName(p).StartsWith("ttyS") || Path.GetFileName(p).StartsWith("ttyUSB") ||
                            Path.GetFileName(p).StartsWith("ttyACM"))
                .OrderBy(p => p, StringComparer.Ordinal)
                .ToArray();
        }

        public void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("Port is already open");
            }
            var fd = open(PortName, O_RDWR | O_NOCTTY);
            if (fd < 0)
            {
                throw new IOException("Cannot open " + PortName + " (errno " + Marshal.GetLastWin32Error() + ")");
            }
            _fd = fd;
            try
            {
                SetAttributes();
            }
            catch
            {
                close(_fd);
                _fd = -1;
                throw;
            }
            _reading = true;
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "SerialPort " + PortName };
            _readThread.Start();
        }

        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            _reading = false;
            if (_readThread != null && _readThread != Thread.CurrentThread)
            {
                _readThread.Join();
            }
            close(_fd);
            _fd = -1;
            lock (_received)
            {
                _received.Clear();
                Monitor.PulseAll(_received);
            }
        }

        public void Dispose()
        {
            Close();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            var data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            var written = 0;
            while (written < count)
            {
                var part = data.Skip(written).ToArray();
                var n = write(_fd, part, (IntPtr)part.Length).ToInt32();
                if (n < 0)
                {
                    throw new IOException("Write to " + PortName + " failed (errno " + Marshal.GetLastWin32Error() + ")");
                }
                written += n;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_received)
            {
                var n = 0;
                while (n < count && _received.Count > 0)
                {
                    buffer[offset + n++] = _received.Dequeue();
                }
                return n;
            }
        }

        public void WriteLine(string text)
        {
            var data = Encoding.ASCII.GetBytes(text + NewLine);
            Write(data, 0, data.Length);
        }

        public int ReadChar()
        {
            var end = ReadDeadline();
            lock (_received)
            {
                while (_received.Count == 0)
                {
                    WaitForData(end);
                }
                return Encoding.ASCII.GetChars(new[] { _received.Dequeue() })[0];
            }
        }

        /// <summary>
        /// Reads up to NewLine, which is consumed and not returned. On a timeout the bytes stay buffered.
        /// </summary>
        public string ReadLine()
        {
            var newLine = Encoding.ASCII.GetBytes(NewLine);
            var end = ReadDeadline();
            lock (_received)
            {
                while (true)
                {
                    var data = _received.ToArray();
                    for (var i = 0; i + newLine.Length <= data.Length; i++)
                    {
                        var j = 0;
                        while (j < newLine.Length && data[i + j] == newLine[j])
                        {
                            j++;
                        }
                        if (j == newLine.Length)
                        {
                            for (var k = 0; k < i + newLine.Length; k++)
                            {
                                _received.Dequeue();
                            }
                            return Encoding.ASCII.GetString(data, 0, i);
                        }
                    }
                    WaitForData(end);
                }
            }
        }

        public void DiscardInBuffer()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            tcflush(_fd, TCIFLUSH);
            lock (_received)
            {
                _received.Clear();
            }
        }

        private DateTime ReadDeadline()
        {
            return ReadTimeout < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(ReadTimeout);
        }

        // Called holding the lock on _received; returns when bytes may have arrived.
        private void WaitForData(DateTime end)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            if (end == DateTime.MaxValue)
            {
                Monitor.Wait(_received);
                return;
            }
            var left = (int)Math.Ceiling((end - DateTime.Now).TotalMilliseconds);
            if (left <= 0)
            {
                throw new TimeoutException("The operation has timed out.");
            }
            Monitor.Wait(_received, left);
        }

        private void SetAttributes()
        {
            if (!BaudRates.TryGetValue(_baudRate, out var speed))
            {
                throw new ArgumentOutOfRangeException(nameof(BaudRate), _baudRate, "Baud rate not supported");
            }
            var termios = new byte[256];
            if (tcgetattr(_fd, termios) != 0)
            {
                throw new IOException(PortName + " is not a terminal (errno " + Marshal.GetLastWin32Error() + ")");
            }
            if (_dataBits < 5 || _dataBits > 8)
            {
                throw new ArgumentOutOfRangeException("DataBits", _dataBits, "Data bits must be 5 to 8");
            }
            cfmakeraw(termios);
            cfsetspeed(termios, speed);
            var cflag = BitConverter.ToUInt32(termios, CFLAG_OFFSET) & ~(CSIZE | CSTOPB | PARENB | PARODD | CMSPAR);
            cflag |= (uint)(_dataBits - 5) << 4;
            if (_stopBits == StopBits.Two || _stopBits == StopBits.OnePointFive)
            {
                cflag |= CSTOPB;
            }
            switch (_parity)
            {
                case Parity.Odd: cflag |= PARENB | PARODD; break;
                case Parity.Even: cflag |= PARENB; break;
                case Parity.Mark: cflag |= PARENB | CMSPAR | PARODD; break;
                case Parity.Space: cflag |= PARENB | CMSPAR; break;
            }
            BitConverter.GetBytes(cflag).CopyTo(termios, CFLAG_OFFSET);
            if (tcsetattr(_fd, TCSANOW, termios) != 0)
            {
                throw new IOException("Cannot configure " + PortName + " (errno " + Marshal.GetLastWin32Error() + ")");
            }
        }

        private void ReadLoop()
        {
            var buffer = new byte[4096];
            while (_reading)
            {
                var pfd = new PollFd { fd = _fd, events = POLLIN };
                if (poll(ref pfd, 1, 50) <= 0 || (pfd.revents & POLLIN) == 0)
                {
                    continue;
                }
                var n = read(_fd, buffer, (IntPtr)buffer.Length).ToInt32();
                if (n <= 0)
                {
                    continue;
                }
                lock (_received)
                {
                    for (var i = 0; i < n; i++)
                    {
                        _received.Enqueue(buffer[i]);
                    }
                    Monitor.PulseAll(_received);
                }
                DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd fds, uint nfds, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int optionalActions, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcflush(int fd, int queueSelector);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc")]
        private static extern int cfsetspeed(byte[] termios, uint speed);
    }
}
