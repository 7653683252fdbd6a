// Written for this build from its callers: a series title's label as the XY view's automatic label placement
// takes it (the text draw item, and the place found for it in axis values).
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    internal class DG
    {
        /// <summary>The label's text draw item.</summary>
        internal BatchTextDrawItem A;

        /// <summary>The place found for the label, in axis values (NaN until placed), and the one before it.</summary>
        internal PointDouble2D C = new PointDouble2D(double.NaN, double.NaN);
        internal PointDouble2D F = new PointDouble2D(double.NaN, double.NaN);

        internal DG(BatchTextDrawItem item)
        {
            A = item;
        }
    }
}
