// Written for this build from its callers: what the main control's line collection drawing (LightningChartUltimate.LegendIconsXY.cs
// legend icon, .ExportPolygonsAndLineCollections.cs GDI painting) keeps on a line collection under its names. This build draws line collections
// through the engine; the GDI path's curves per tile (YGB, ZGB) are not made here, so that path draws none.
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class LineCollection
    {
        /// <summary>The blink of a highlighted collection on a tile: the tile's geometry (0 the first, else the second)
        /// is made again, in the chart's current blink colour (m_lvc.ZL); with reset, both tiles' geometry.</summary>
        internal void QEC(int tileIndex, bool reset)
        {
            InvalidateGeometry(tileIndex);
            if (reset)
                InvalidateGeometry(tileIndex == 0 ? 1 : 0);
        }
    }
}
