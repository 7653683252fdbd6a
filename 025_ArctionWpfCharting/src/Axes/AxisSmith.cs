// Written from its callers (the Smith view, series, markers, data cursor and the chart's Smith drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Axis of the Smith view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Smith axis.")]
    public class AxisSmith : AxisSmithBase
    {
        public AxisSmith()
        {
        }

        public AxisSmith(IChartNode owner)
            : base(owner)
        {
        }
    }
}
