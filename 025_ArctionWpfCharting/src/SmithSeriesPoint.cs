// Written from its callers (the Smith series, view and data cursor).
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Data point of a Smith series: real and imaginary value.
    /// </summary>
    [Serializable]
    [Description("Smith series point.")]
    public class SmithSeriesPoint
    {
        public SmithSeriesPoint()
        {
        }
    }
}
