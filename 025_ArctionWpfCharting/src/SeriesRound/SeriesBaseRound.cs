// Written from its callers (the polar and Smith series, the round views, legend boxes and markers).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.SeriesRound
{
    /// <summary>
    /// Base class of the series of the round views.
    /// </summary>
    [Serializable]
    [Description("Round series base class.")]
    public abstract class SeriesBaseRound : MouseMoveItem, IDisposable
    {
        internal SeriesBaseRound()
        {
        }

        internal SeriesBaseRound(IChartNode owner)
            : base(owner)
        {
        }
    }
}
