using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// SeriesPoint3D.
    /// </summary>
    [Serializable]
    public struct SeriesPoint3D
    {
        /// <summary>
        /// X value.
        /// </summary>
        [System.ComponentModel.Description("X value.")]
        public double X;
        /// <summary>
        /// Y value.
        /// </summary>
        [System.ComponentModel.Description("Y value.")]
        public double Y;
        /// <summary>
        /// Z value.
        /// </summary>
        [System.ComponentModel.Description("Z value.")]
        public double Z;
        /// <summary>
        /// Color.
        /// </summary>
        [System.ComponentModel.Description("Color.")]
        public System.Windows.Media.Color Color;
        /// <summary>
        /// Size factor.
        /// </summary>
        [System.ComponentModel.Description("Size factor.")]
        public float SizeFactor;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// SeriesPoint3D object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        public SeriesPoint3D(double x, double y, double z)
        {
            // Sets the defaults for the three-argument constructor. The size factor is 1 and the
            // color is fully opaque pure blue, with ARGB values 255, 0, 0, 255.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.SizeFactor = 1;
            this.Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 255);
            this.Tag = null;
        }

        /// <summary>
        /// SeriesPoint3D object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        /// <param name="color">Color</param>
        public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color)
        {
            // The size factor defaults to 1 and Tag starts as null, but the caller supplies the
            // color.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Color = color;
            this.SizeFactor = 1;
            this.Tag = null;
        }

        /// <summary>
        /// SeriesPoint3D object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        /// <param name="color">Color</param>
        /// <param name="sizeFactor">Size factor (1)</param>
        public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color, float sizeFactor)
        {
            // The size factor is stored as given. Zero or negative values are not rejected here.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Color = color;
            this.SizeFactor = sizeFactor;
            this.Tag = null;
        }

        /// <summary>
        /// SeriesPoint3D object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        /// <param name="color">Color</param>
        /// <param name="sizeFactor">Size factor (1).</param>
        /// <param name="tag">User-defined tag.</param>
        public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color, float sizeFactor, object tag)
        {
            // Every field is supplied by the caller, and the tag is shared by reference.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Color = color;
            this.SizeFactor = sizeFactor;
            this.Tag = tag;
        }
    }
}
