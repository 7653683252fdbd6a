// Written from its callers (the intensity grid series' drawing reads the chart's engine and XY view through this name;
// its range setters tell their changes through TriggerAppearanceEvent).
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensityGridSeries
    {
        internal LightningChart m_yAS
        {
            get { return B; }
        }

        // The values and colours set as tables (SetValuesData, SetColorsData) and their order, under the names of
        // the pixel rendering (025's IntensityGridSeries.draw.cs).
        internal double[][] m_pValuesCustomXY
        {
            get { return KH; }
        }

        internal int[][] m_yValuesTable
        {
            get { return LH; }
        }

        internal IntensityGridValuesDataOrder m_yValuesTableDataOrder
        {
            get { return MH; }
        }

        /// <summary>The engine that keeps the series' textures (the chart's).</summary>
        internal Arction.RenderingEngine.IRenderingEngine GetRenderingCache()
        {
            return B != null ? B.m_rd : null;
        }

        /// <summary>A change of the series' appearance (its bounds): a change notice with the kind as its flags.</summary>
        internal void TriggerAppearanceEvent(object sender, object source, AppearanceChangeKind kind, string param)
        {
            SDC(sender, source, (uint)kind, param);
        }
    }
}
