using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Line segment from A to B.
    /// </summary>
    [Serializable]
    [Description("Line segment from A to B.")]
    public struct SegmentLine
    {
        /// <summary>
        /// Point A, X value.
        /// </summary>
        [Description("Point A, X value.")]
        public double AX;

        /// <summary>
        /// Point A, Y value.
        /// </summary>
        [Description("Point A, Y value.")]
        public double AY;

        /// <summary>
        /// Point B, X value.
        /// </summary>
        [Description("Point B, X value.")]
        public double BX;

        /// <summary>
        /// Point B, Y value.
        /// </summary>
        [Description("Point B, Y value.")]
        public double BY;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentLine"/> struct.
        /// </summary>
        public SegmentLine(double ax, double ay, double bx, double by)
        {
            // No ordering is imposed between A and B; a segment can run in either direction, or
            // have zero length when A equals B.
            AX = ax;
            AY = ay;
            BX = bx;
            BY = by;
            Tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentLine"/> struct.
        /// </summary>
        public SegmentLine(double ax, double ay, double bx, double by, object tag)
        {
            AX = ax;
            AY = ay;
            BX = bx;
            BY = by;
            Tag = tag;
        }

        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string.
            return "";
        }
    }
}
