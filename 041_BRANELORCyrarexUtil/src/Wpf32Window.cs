using System;
using System.Windows;
using System.Windows.Interop;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// A WPF window as owner of a Windows Forms dialog.
    /// </summary>
    public sealed class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window window)
        {
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
