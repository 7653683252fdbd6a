// Stand-in for SharpDX.Direct3D9 (not served by NuGet): the size of the window a device presents to, read from
// the WinForms control behind the handle (1 x 1 for any other window). See StandInDevice.cs.
using System;

namespace SharpDX.Direct3D9
{
    internal static class StandInWindow
    {
        public static Tuple<int, int> ClientSize(IntPtr handle)
        {
            var control = handle == IntPtr.Zero ? null : System.Windows.Forms.Control.FromHandle(handle);
            if (control == null || control.ClientSize.Width <= 0 || control.ClientSize.Height <= 0)
                return Tuple.Create(1, 1);
            return Tuple.Create(control.ClientSize.Width, control.ClientSize.Height);
        }
    }
}
