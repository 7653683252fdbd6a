using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace BRANELOR.Cyrarex.Controls
{
    /// <summary>
    /// A dialog window whose glass frame (desktop composition) extends over the whole client area.
    /// Where composition is off the window looks like any other.
    /// </summary>
    public class GlassWindow : Window
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct MARGINS
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            bool enabled;
            if (DwmIsCompositionEnabled(out enabled) != 0 || !enabled)
                return;

            // Margins of -1 make the whole window a sheet of glass; the client area must then be
            // transparent for the glass to show through.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(hwnd).CompositionTarget.BackgroundColor = Colors.Transparent;
            Background = Brushes.Transparent;
            MARGINS margins = new MARGINS { Left = -1, Right = -1, Top = -1, Bottom = -1 };
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
        }
    }
}
