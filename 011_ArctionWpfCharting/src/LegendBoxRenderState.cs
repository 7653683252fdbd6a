// Written from its callers (025's round view legend box drawing: the legend box layout under its readable names).
namespace Arction.Wpf.Charting
{
    internal class LegendBoxRenderState
    {
        internal int CellPadding;
        internal int CellSpacing;
        internal int ColorBandLength;
        internal int ColumnCount;
        internal int ColumnSpan;
        internal int RowCount;
        internal int VisibleColumnCount;
        internal int VisibleRowCount;
        internal int InterSeriesBoxesMargin;
        internal int SeriesSymbolSize;
        internal System.Drawing.RectangleF OutlineBounds;
        internal System.Drawing.RectangleF SelectionBounds;
        internal System.Collections.Generic.List<System.Drawing.RectangleF> RectCheckBoxes;
        internal System.Collections.Generic.List<System.Drawing.RectangleF> RectTexts;
        internal System.Drawing.SizeF SizeMaxBand;
        internal System.Drawing.SizeF SizeMaxCheckBox;
        internal System.Drawing.SizeF SizeMaxText;
        internal bool ShowAreaSeriesTitle;
        internal bool ShowLineSeriesTitle;
        internal bool ShowSectorTitle;
        internal bool ZoomDisablesAntiAliasing;
    }
}
