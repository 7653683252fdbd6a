using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
	/// <summary>
    /// Line segment from A to B
	/// </summary>
    [Serializable]
    [Description("Line segment from A to B")]
	public struct SegmentLine
	{    		
        /// <summary>
        /// Point A, X value
        /// </summary>
        [Description("Point A, X value")]
        public double AX;
        /// <summary>
        /// Point A, Y value
        /// </summary>
        [Description("Point A, Y value")]
        public double AY;

        /// <summary>
        /// Point B, X value
        /// </summary>
        [Description("Point B, X value")]
		public double BX;
        /// <summary>
        /// Point B, Y value
        /// </summary>
        [Description("Point B, Y value")]
		public double BY;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ax">Point A, X value</param>
        /// <param name="ay">Point A, Y value</param>
        /// <param name="bx">Point B, X value</param>
        /// <param name="by">Point B, Y value</param>
        public SegmentLine(double ax, double ay, double bx, double by)
        {
            // A and B are stored as given, with no ordering; a zero-length segment is allowed.
            AX = ax;
            AY = ay;
            BX = bx;
            BY = by;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ax">Point A, X value</param>
        /// <param name="ay">Point A, Y value</param>
        /// <param name="bx">Point B, X value</param>
        /// <param name="by">Point B, Y value</param>
        /// <param name="tag">Tag assigned to this SegmentLine. Freely assignable.</param>
        public SegmentLine(double ax, double ay, double bx, double by, object tag)
        {
            AX = ax;
            AY = ay;
            BX = bx;
            BY = by;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
	}
}
