// Written from its callers (025's XY drawing per axis segment): one part of an X axis, its value range and screen
// rectangle (011's fxplx).
using System.Drawing;

namespace A
{
    internal partial class VH
    {
        /// <summary>Value range of the segment.</summary>
        internal double A;
        internal double C;

        /// <summary>Index in the axis' scale break list of the break after the segment (-1: none).</summary>
        internal int I;

        /// <summary>Tick values of the segment.</summary>
        internal double[] L;

        /// <summary>Screen rectangle of the segment.</summary>
        internal RectangleF J;

        /// <summary>Reference equality and inequality (the callers test a segment against null).</summary>
        internal static bool M(VH a, VH b)
        {
            return ReferenceEquals(a, b);
        }

        internal static bool O(VH a, VH b)
        {
            return !ReferenceEquals(a, b);
        }
    }
}
