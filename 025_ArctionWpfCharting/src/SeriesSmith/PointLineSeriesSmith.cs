// Written from its callers (the Smith view and its data cursor).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.SeriesSmith
{
    /// <summary>
    /// Point line series of the Smith view.
    /// </summary>
    [Serializable]
    [Description("Smith point line series.")]
    public class PointLineSeriesSmith : SeriesBaseSmith
    {
        public PointLineSeriesSmith()
        {
        }

        public PointLineSeriesSmith(ViewSmith owner)
            : base(owner)
        {
        }
    }
}
