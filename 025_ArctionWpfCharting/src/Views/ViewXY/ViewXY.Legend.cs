// Written from its callers (025's and 011's XY legend layouts): the series and the intensity series a legend box
// shows, and the layouts' other names of the view's state.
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

        // 011's layout's names: the same lists (jeuay, jeuaz), the persistent layers (vigog), the chart (viggx) and the
        // view's re-layout after a box changed size (pckfr).
        internal IList<IntensitySeriesBase> jeuay(int legendBoxIndex)
        {
            return ALE(legendBoxIndex);
        }

        internal IList<SeriesBaseXY> jeuaz(int legendBoxIndex)
        {
            return BLE(legendBoxIndex);
        }

        internal IChartNode viggx
        {
            get { return F; }
        }

        internal void pckfr()
        {
            AHC();
        }

        /// <summary>
        /// The view's layout was made again (its size changed): each legend box is laid out again on the next draw, after the
        /// series' new screen coordinates.
        /// </summary>
        internal void LegendBoxUpdateStructure()
        {
            foreach (LegendBoxXY legendBox in m_listLegendBoxes ?? global::A.VB<LegendBoxXY>.A)
            {
                if (legendBox != null)
                {
                    legendBox.m_bInvalidated = true;
                }
            }
        }
    }
}
