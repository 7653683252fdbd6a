using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// One touch point as Windows reports it for a touch message (the layout of its TOUCHINPUT record), written for
    /// this build from the chart's touch handling: A and C are the position in hundredths of a screen pixel, I the
    /// flags (1 move, 2 down, 4 up).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WD
    {
        internal int A;
        internal int C;
        internal IntPtr F;
        internal int H;
        internal int I;
        internal int J;
        internal int K;
        internal IntPtr L;
        internal int M;
        internal int N;
    }
}
