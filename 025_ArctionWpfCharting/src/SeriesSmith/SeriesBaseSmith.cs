// Written from its callers (the Smith view, its data cursor and legend box).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.SeriesRound;

namespace Arction.Wpf.Charting.SeriesSmith
{
    /// <summary>
    /// Base class of the Smith series.
    /// </summary>
    [Serializable]
    [Description("Smith series base class.")]
    public abstract class SeriesBaseSmith : SeriesBaseRound
    {
        internal SeriesBaseSmith()
        {
        }

        internal SeriesBaseSmith(IChartNode owner)
            : base(owner)
        {
        }
    }
}
