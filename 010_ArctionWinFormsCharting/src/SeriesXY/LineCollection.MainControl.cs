// Written for this build from its callers: what the main control's line collection drawing (LightningChartUltimate.41.cs
// legend icon, .53.cs GDI painting) keeps on a line collection under its names. This build draws line collections
// through the engine; the GDI path's curves per tile (YGB, ZGB) are not made here, so that path draws none.
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class LineCollection
    {
        /// <summary>The blink of a highlighted collection on a tile: the tile's line is made again in the chart's
        /// current blink colour (its geometry is dropped; RZD makes it next).</summary>
        internal void QEC(int tileIndex, bool reset)
        {
            InvalidateGeometry(tileIndex);
        }
    }
}
