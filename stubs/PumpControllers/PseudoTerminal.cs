// Stand-in support for serial devices: a pseudo-terminal whose slave side (/dev/pts/N) a program
// opens as its serial port, while the stand-in reads and writes the master side.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace PumpControllerStandIns
{
    public class PseudoTerminal : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, EIO = 5;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);

        private readonly int master;
        private volatile bool disposed;

        /// <summary>
        /// The path a program opens as its serial port.
        /// </summary>
        public string SlavePath { get; }

        public PseudoTerminal()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new InvalidOperationException("No pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            SlavePath = Marshal.PtrToStringAnsi(ptsname(master));
            // Raw mode, so the line discipline neither echoes nor edits what passes.
            Process.Start(new ProcessStartInfo("stty", $"-F {SlavePath} raw -echo") { UseShellExecute = false })?.WaitForExit();
        }

        /// <summary>
        /// Blocks until bytes arrive; 0 when the terminal is closed. While no program holds the slave
        /// side open, the master reads EIO: it waits for one.
        /// </summary>
        public int Read(byte[] buffer)
        {
            while (!disposed)
            {
                var count = read(master, buffer, (IntPtr)buffer.Length);
                if (count > 0)
                    return count;
                if (count < 0 && Marshal.GetLastWin32Error() != EIO)
                    break;
                Thread.Sleep(50);
            }
            return 0;
        }

        public void Write(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            disposed = true;
            close(master);
        }
    }
}
