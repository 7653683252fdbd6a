// Written from its callers (the intensity grid series' drawing reads the chart's engine and XY view through this name).
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensityGridSeries
    {
        internal LightningChart m_yAS
        {
            get { return B; }
        }
    }
}
