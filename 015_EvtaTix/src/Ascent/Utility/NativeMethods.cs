using System;
using System.Runtime.InteropServices;

namespace EvtaTix.Ascent.Utility
{
    /// <summary>
    /// Win32 calls for exchanging WM_COPYDATA messages with the host program.
    /// </summary>
    public static class NativeMethods
    {
        public const uint WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Sends data as WM_COPYDATA, with messageId as dwData, to the top-level window of class
        /// windowClassName. Returns false when no such window exists.
        /// </summary>
        public static bool SendMessage<T>(int messageId, T data, string windowClassName) where T : struct
        {
            IntPtr window = FindWindow(windowClassName, null);
            if (window == IntPtr.Zero)
            {
                return false;
            }

            int size = Marshal.SizeOf(typeof(T));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(data, buffer, false);
                var copyData = new COPYDATASTRUCT { dwData = new IntPtr(messageId), cbData = size, lpData = buffer };
                SendMessage(window, WM_COPYDATA, IntPtr.Zero, ref copyData);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }
}
