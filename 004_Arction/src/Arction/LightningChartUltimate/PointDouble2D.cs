using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Point, double format.
    /// </summary>
    [Serializable]
    [Description("Point, double format.")]
    public struct PointDouble2D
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
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public PointDouble2D(double x, double y)
        {
            // Tag defaults to null when none is given.
            X = x;
            Y = y;
            Tag = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="tag">Tag assigned to this SeriesPoint. Freely assignable.</param>
        public PointDouble2D(double x, double y, object tag)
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
