using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Point 3D as double coordinates.
    /// </summary>
    [Serializable]
    [Description("Point 3D as double coordinates.")]
    public struct PointDouble3D
    {
        /// <summary>
        /// X-coordinate.
        /// </summary>
        [Description("X-coordinate.")]
        public double X;
        /// <summary>
        /// Y-coordinate.
        /// </summary>
        [Description("Y-coordinate.")]
        public double Y;
        /// <summary>
        /// Z-coordinate.
        /// </summary>
        [Description("Z-coordinate.")]
        public double Z;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointDouble3D(double x, double y, double z)
        {
            // Tag defaults to null.
            X = x;
            Y = y;
            Z = z;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointDouble3D(double x, double y, double z, object tag)
        {
            X = x;
            Y = y;
            Z = z;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
