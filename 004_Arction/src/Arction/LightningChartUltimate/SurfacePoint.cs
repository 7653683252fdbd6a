using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// 3D Surface series data point.
    /// </summary>
    [Serializable]
    [Description("3D Surface series data point.")]
    public struct SurfacePoint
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
        /// Color.
        /// </summary>
        [Description("Color.")]
        public Color Color;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SurfacePoint(double x, double y, double z, Color color)
        {
            // Color is stored as given with the coordinates.
            X = x;
            Y = y;
            Z = z;
            Color = color;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SurfacePoint(double x, double y, double z, Color color, object tag)
        {
            X = x;
            Y = y;
            Z = z;
            Color = color;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
