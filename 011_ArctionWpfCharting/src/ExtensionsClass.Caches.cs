// Written from its callers (025's palette step keeps its colour as a GDI+ colour and takes the WPF colour of its
// constructors and property with C(); the paletted line effect takes a palette step colour with RawColor(); the Smith
// grid's spokes (A.GL, A.EL) index their two sides (A.CL) with WB/VB and take the other side with XB; the chart empties
// its list of 2D primitives on disposing).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static System.Drawing.Color C(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>The side's index (F 0, A 1).</summary>
        internal static int WB(this global::A.CL side)
        {
            return side == global::A.CL.F ? 0 : 1;
        }

        /// <summary>The other side's index.</summary>
        internal static int VB(this global::A.CL side)
        {
            return side == global::A.CL.F ? 1 : 0;
        }

        /// <summary>The other side.</summary>
        internal static global::A.CL XB(this global::A.CL side)
        {
            return side == global::A.CL.F ? global::A.CL.A : global::A.CL.F;
        }

        internal static SharpDX.Mathematics.Interop.RawColor4 RawColor(this ColorRD color)
        {
            return ToRawColor4(color);
        }

        /// <summary>The chart's 2D primitives hold no resources: the list is emptied.</summary>
        internal static void Dispose(this System.Collections.Generic.List<global::A.XI> list)
        {
            list.Clear();
        }
    }
}
