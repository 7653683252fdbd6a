using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A gesture as Windows reports it for a gesture message (the layout of its GESTUREINFO record), written for this
    /// build from the chart's gesture handling: F the gesture's kind, I its location in screen pixels, L its
    /// arguments (the zoom distance, the pan or rotation data).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct UD
    {
        internal int A;
        internal int C;
        internal int F;
        internal IntPtr H;
        internal UDPoint I;
        internal int J;
        internal int K;
        internal ulong L;
        internal int M;

        /// <summary>A location in screen pixels (the layout of POINTS).</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct UDPoint
        {
            internal short A;
            internal short C;
        }
    }
}
