// Written from its callers (the polar and Smith axes, the round views and the chart's round-axis drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Base class for round axes.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Base class for round axes.")]
    public abstract class AxisRoundBase : MouseMoveItem
    {
        internal AxisRoundBase()
        {
        }

        internal AxisRoundBase(IChartNode owner)
            : base(owner)
        {
        }
    }
}
