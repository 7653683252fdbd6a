using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// 3D Surface series data point.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("3D Surface series data point.")]
    public struct SurfacePoint
    {
        /// <summary>
        /// X-coordinate.
        /// </summary>
        [System.ComponentModel.Description("X-coordinate.")]
        public double X;
        /// <summary>
        /// Y-coordinate.
        /// </summary>
        [System.ComponentModel.Description("Y-coordinate.")]
        public double Y;
        /// <summary>
        /// Z-coordinate.
        /// </summary>
        [System.ComponentModel.Description("Z-coordinate.")]
        public double Z;
        /// <summary>
        /// Color
        /// </summary>
        [System.ComponentModel.Description("Color.")]
        public System.Windows.Media.Color Color;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>The point's value along the axis a surface is converted on (its height, Y).</summary>
        internal double Value
        {
            get { return Y; }
        }
        /// <summary>
        /// SurfacePoint object constructor.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="z">Z-coordinate.</param>
        /// <param name="color">Color of the point.</param>
        public SurfacePoint(double x, double y, double z, System.Windows.Media.Color color)
        {
            // Tag starts as null because a struct constructor has to assign every field.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Color = color;
            this.Tag = null;
        }

        /// <summary>
        /// SurfacePoint object constructor.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="z">Z-coordinate.</param>
        /// <param name="color">Color of the point.</param>
        /// <param name="tag">User-defined tag.</param>
        public SurfacePoint(double x, double y, double z, System.Windows.Media.Color color, object tag)
        {
            // The color and tag are stored as given, and the tag is shared by reference.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Color = color;
            this.Tag = tag;
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
