// Stand-in support for serial devices: a pseudo-terminal whose slave side (/dev/pts/N) a program
// opens as its serial port, while the stand-in reads and writes the master side.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PumpControllerStandIns
{
    public class PseudoTerminal : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);

        private readonly int master;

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
        /// Blocks until bytes arrive; 0 when the terminal is closed.
        /// </summary>
        public int Read(byte[] buffer)
        {
            var count = read(master, buffer, (IntPtr)buffer.Length);
            return count < 0 ? 0 : count;
        }

        public void Write(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            close(master);
        }
    }
}
