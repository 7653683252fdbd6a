// Stand-in for the DSMPS measurement device on a serial port. It opens a pseudo-terminal, puts its port end in raw
// mode and links it under the given path (the serial port stand-in lists ttyS*/ttyUSB*/ttyACM* entries of the folder
// named by SERIAL_PORT_DIR). It reads frames (protocol id, length, data, CRC-16/ARC high and low byte, the CRC over
// protocol id, length and data) and answers each frame with a good CRC by sending it back with a fresh CRC; a frame
// with a bad CRC gets no answer. CorruptNextReply (or CorruptEvery) sends an answer with a damaged CRC instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DsmpsSerialDevice
{
    public class SerialDeviceStandIn : IDisposable
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        private readonly List<byte> _buffer = new List<byte>();
        private int _master = -1;
        private int _slave = -1;
        private Thread _thread;
        private volatile bool _running;
        private int _replies;

        public SerialDeviceStandIn(string linkPath)
        {
            LinkPath = linkPath;
        }

        public event Action<string> Log;

        public string LinkPath { get; private set; }

        public string TerminalName { get; private set; }

        /// <summary>
        /// The next answer goes out with a damaged CRC.
        /// </summary>
        public bool CorruptNextReply { get; set; }

        /// <summary>
        /// Every n-th answer goes out with a damaged CRC (0: none).
        /// </summary>
        public int CorruptEvery { get; set; }

        public int FramesReceived { get; private set; }

        public void Start()
        {
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
            {
                throw new IOException("No pseudo-terminal (errno " + Marshal.GetLastWin32Error() + ")");
            }
            TerminalName = Marshal.PtrToStringAnsi(ptsname(_master));

            // Held open so that the raw mode stays and the master end does not see a hang-up between port openings.
            _slave = open(TerminalName, O_RDWR | O_NOCTTY);
            var termios = new byte[256];
            tcgetattr(_slave, termios);
            cfmakeraw(termios);
            tcsetattr(_slave, 0, termios);

            if (File.Exists(LinkPath))
            {
                File.Delete(LinkPath);
            }
            if (symlink(TerminalName, LinkPath) != 0)
            {
                throw new IOException("Cannot link " + LinkPath + " (errno " + Marshal.GetLastWin32Error() + ")");
            }

            _running = true;
            _thread = new Thread(Run) { IsBackground = true, Name = "DSMPS device stand-in" };
            _thread.Start();
        }

        public void Dispose()
        {
            _running = false;
            _thread?.Join();
            if (File.Exists(LinkPath))
            {
                File.Delete(LinkPath);
            }
            if (_slave >= 0)
            {
                close(_slave);
            }
            if (_master >= 0)
            {
                close(_master);
            }
        }

        /// <summary>
        /// CRC-16/ARC: reflected polynomial 0x8005, initial value 0, no final XOR.
        /// </summary>
        public static ushort Crc16(IEnumerable<byte> data)
        {
            ushort crc = 0;
            foreach (var b in data)
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
            }
            return crc;
        }

        private void Run()
        {
            var chunk = new byte[1024];
            while (_running)
            {
                var pfd = new PollFd { fd = _master, events = POLLIN };
                if (poll(ref pfd, 1, 50) <= 0 || (pfd.revents & POLLIN) == 0)
                {
                    continue;
                }
                var n = read(_master, chunk, (IntPtr)chunk.Length).ToInt32();
                if (n <= 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                _buffer.AddRange(chunk.Take(n));
                while (_buffer.Count >= 2 && _buffer.Count >= _buffer[1] + 4)
                {
                    var length = _buffer[1];
                    var frame = _buffer.Take(length + 2).ToArray();
                    var crc = (ushort)((_buffer[length + 2] << 8) | _buffer[length + 3]);
                    _buffer.RemoveRange(0, length + 4);
                    FramesReceived++;
                    Answer(frame, crc);
                }
            }
        }

        private void Answer(byte[] frame, ushort crc)
        {
            var hex = BitConverter.ToString(frame);
            if (Crc16(frame) != crc)
            {
                Log?.Invoke("received " + hex + " with bad CRC " + crc.ToString("X4") + ": no answer");
                return;
            }

            _replies++;
            var reply = Crc16(frame);
            var corrupt = CorruptNextReply || (CorruptEvery > 0 && _replies % CorruptEvery == 0);
            CorruptNextReply = false;
            if (corrupt)
            {
                reply ^= 0x00FF;
            }
            var answer = frame.Concat(new[] { (byte)(reply >> 8), (byte)reply }).ToArray();
            write(_master, answer, (IntPtr)answer.Length);
            Log?.Invoke("received " + hex + ", answered " + BitConverter.ToString(answer) + (corrupt ? " (CRC damaged)" : ""));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr ptsname(int fd);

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
        private static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int optionalActions, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);
    }
}
