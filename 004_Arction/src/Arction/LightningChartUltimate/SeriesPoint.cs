using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Fast, compact series point.
    /// </summary>
    [Serializable]
    [Description("Fast, compact series point.")]
    public struct SeriesPoint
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
        public SeriesPoint(double x, double y)
        {
            // Tag is set to null here because every field of a struct must be assigned in its
            // constructor.
            X = x;
            Y = y;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="tag">Tag assigned to this SeriesPoint. Freely assignable.</param>
        public SeriesPoint(double x, double y, object tag)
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
