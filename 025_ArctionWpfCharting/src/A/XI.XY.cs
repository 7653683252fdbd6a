// Written from its callers (012's intensity series): the line style and the triangle indices of a primitive.
namespace A
{
    internal partial class XI
    {
        /// <summary>Line style of a line primitive (wireframes).</summary>
        internal Arction.Wpf.Charting.LineStyle G;

        /// <summary>Triangle indices into H, 16-bit.</summary>
        internal ushort[] J;

        /// <summary>Triangle indices into H, 32-bit.</summary>
        internal uint[] K;
    }
}
