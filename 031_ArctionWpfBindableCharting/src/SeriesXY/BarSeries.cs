using System;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a bar series of an XY view.
    /// </summary>
    [Serializable]
    public class BarSeries : ChartNode
    {
        public BarSeries()
        {
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): one value of a bar series,
    /// gathered into the bar groups that are drawn side by side.
    /// </summary>
    [Serializable]
    public struct BarSeriesValue
    {
    }
}
