// Written from its callers (025's line collection drawing, LightningChartUltimate.ChartAndSeriesTitles): a line collection's points
// are kept for the title placement under the main control's name, as a line series' are (VIE).
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AutoLabelLocator
    {
        internal void VIE(LineCollection series)
        {
            AddGDIpointData(series);
        }
    }
}
