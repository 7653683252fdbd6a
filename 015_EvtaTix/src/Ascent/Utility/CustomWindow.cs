using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvtaTix.Ascent.Utility
{
    /// <summary>
    /// A hidden Win32 window of its own window class, so another program can find it by class name
    /// and send it messages. The given messages are let through the message filter, so a program
    /// running at a lower integrity level can send them too.
    /// </summary>
    public class CustomWindow : IDisposable
    {
        private const uint MSGFLT_ADD = 1;

        private delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WNDCLASS
        {
            public uint style;
            public IntPtr lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            public string lpszMenuName;
            public string lpszClassName;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern ushort RegisterClassW(ref WNDCLASS lpWndClass);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool UnregisterClassW(string lpClassName, IntPtr hInstance);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowExW(uint dwExStyle, string lpClassName, string lpWindowName, uint dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr DefWindowProcW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ChangeWindowMessageFilter(uint message, uint dwFlag);

        /// <summary>
        /// Kept in a field so the garbage collector does not free the delegate Windows calls.
        /// </summary>
        private readonly WndProc _wndProc;
        private readonly string _className;
        private IntPtr _handle;

        public CustomWindow(string className, uint[] allowedMessages)
        {
            _className = className;
            _wndProc = CustomWndProc;

            var windowClass = new WNDCLASS
            {
                lpszClassName = className,
                lpfnWndProc = Marshal.GetFunctionPointerForDelegate(_wndProc)
            };
            if (RegisterClassW(ref windowClass) == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            _handle = CreateWindowExW(0, className, string.Empty, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (_handle == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            foreach (uint message in allowedMessages)
            {
                ChangeWindowMessageFilter(message, MSGFLT_ADD);
            }
        }

        public IntPtr Handle => _handle;

        protected virtual IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return DefWindowProcW(hWnd, msg, wParam, lParam);
        }

        public void Dispose()
        {
            if (_handle == IntPtr.Zero) return;
            DestroyWindow(_handle);
            _handle = IntPtr.Zero;
            UnregisterClassW(_className, IntPtr.Zero);
        }
    }
}
