using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Area series point.
    /// </summary>
    [Serializable]
    [Description("Area series point.")]
    public struct AreaSeriesPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public double Y;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AreaSeriesPoint(double x, double y)
        {
            // Tag defaults to null.
            X = x;
            Y = y;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AreaSeriesPoint(double x, double y, object tag)
        {
            X = x;
            Y = y;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
