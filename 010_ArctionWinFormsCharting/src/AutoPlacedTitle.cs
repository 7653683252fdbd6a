using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A series title as the automatic label placement keeps it, written for this build from the chart's title
    /// layout (LightningChartUltimate.ExportSeriesTitles.cs): its draw item, its placed position (NaN until placed) and the
    /// placement's own data for it.
    /// </summary>
    internal class AutoPlacedTitle
    {
        internal BatchTextDrawItem m_drawItem;
        internal PointDouble2D m_position = new PointDouble2D(double.NaN, double.NaN);
        internal object m_placementState;

        internal AutoPlacedTitle(BatchTextDrawItem drawItem)
        {
            m_drawItem = drawItem;
        }
    }
}
