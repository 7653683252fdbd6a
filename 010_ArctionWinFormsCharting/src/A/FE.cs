using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// One stretch of an X axis between its scale breaks (written for this build from its uses): the value range
    /// A..C it shows, the range F..H the axis maps its coordinates by, the index of the scale break that ends it
    /// (I, negative when none) and its rectangle in the graph (J). The static O and M stand for != and ==.
    /// </summary>
    internal partial class FE
    {
        internal double A;
        internal double C;
        internal double F;
        internal double H;
        internal int I = -1;
        internal RectangleRD J;
        /// <summary>The tick values of the stretch (none until the axis lays its ticks out).</summary>
        internal double[] L;

        internal static bool M(FE first, FE second)
        {
            return ReferenceEquals(first, second);
        }

        internal static bool O(FE first, FE second)
        {
            return !ReferenceEquals(first, second);
        }
    }
}
