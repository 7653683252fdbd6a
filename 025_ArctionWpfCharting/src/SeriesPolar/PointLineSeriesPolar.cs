// Written from its callers (the polar view, its legend box and data cursor).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Views.ViewPolar;

namespace Arction.Wpf.Charting.SeriesPolar
{
    /// <summary>
    /// Point line series of the polar view.
    /// </summary>
    [Serializable]
    [Description("Polar point line series.")]
    public class PointLineSeriesPolar : SeriesBasePolar
    {
        public PointLineSeriesPolar()
        {
        }

        public PointLineSeriesPolar(ViewPolar owner, AxisPolar axis)
            : base(owner, axis)
        {
        }
    }
}
