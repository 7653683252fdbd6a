// Written from its callers (the Smith view, series, markers, data cursor and the chart's Smith drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Base class for Smith axes.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Base class for Smith axes.")]
    public abstract class AxisSmithBase : AxisRoundBase
    {
        internal AxisSmithBase()
        {
        }

        internal AxisSmithBase(IChartNode owner)
            : base(owner)
        {
        }
    }
}
