// Written for this build from its callers: the layout of a 3D pie's legend box as the main control's pie legend
// drawing (LightningChartUltimate.Bars3DAndPie3D.cs) reads it: item size and spacing, rows and columns, symbol widths.
namespace Arction.WinForms.Charting
{
    internal class MarginsDelta
    {
        internal object Width;
        internal object Height;
        internal object Distance;
        internal object TopCenter;
        internal object Spacing;
        internal object IntersectionPointLeft;
        internal object IntersectionPointTopCenter;
        internal object ItemSizes;
        internal int RowCount;
        internal int ColumnCount;
        internal int SymbolWidth;
        internal int PaddedSymbolWidth;
    }
}
