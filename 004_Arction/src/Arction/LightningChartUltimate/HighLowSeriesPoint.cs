using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// HighLow series point.
    /// </summary>
    [Serializable]
    [Description("HighLow series point.")]
    public struct HighLowSeriesPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;
        /// <summary>
        /// Y high value.
        /// </summary>
        [Description("Y high value.")]
        public double YHigh;
        /// <summary>
        /// Y low value.
        /// </summary>
        [Description("Y low value.")]
        public double YLow;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighLowSeriesPoint(double x, double yHigh, double yLow)
        {
            // High and low are not checked, so YHigh may be less than YLow.
            X = x;
            YHigh = yHigh;
            YLow = yLow;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighLowSeriesPoint(double x, double yHigh, double yLow, object tag)
        {
            X = x;
            YHigh = yHigh;
            YLow = yLow;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
