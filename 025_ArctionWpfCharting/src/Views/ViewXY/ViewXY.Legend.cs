// Written from its callers (025's XY legend layout): the series and the intensity series a legend box shows.
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        internal IList<IntensitySeriesBase> ALE(int legendBoxIndex)
        {
            return GetIntensitySeriesOfLegendBox(legendBoxIndex);
        }

        internal IList<SeriesBaseXY> BLE(int legendBoxIndex)
        {
            return GetSeriesInLegendBox(legendBoxIndex);
        }
    }
}
