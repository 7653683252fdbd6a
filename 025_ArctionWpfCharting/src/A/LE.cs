// Written from its callers (012's intensity series and stencil areas): a vertex of a 2D polygon primitive (A.XI.H):
// screen position, colour and the data value it carries.
namespace A
{
    internal struct LE
    {
        /// <summary>Screen X and Y.</summary>
        internal float B;
        internal float C;

        internal float F;
        internal float G;

        /// <summary>Colour (ARGB).</summary>
        internal int H;

        internal float I;

        /// <summary>Data value at the vertex.</summary>
        internal float J;

        /// <summary>Size of a vertex in bytes.</summary>
        internal const int K = 7 * 4;
    }
}
