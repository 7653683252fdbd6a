using System;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Point 3D as double coordinates.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Point 3D as double coordinates.")]
    public struct PointDouble3D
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
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// PointDouble3D object constructor.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="z">Z-coordinate.</param>
        public PointDouble3D(double x, double y, double z)
        {
            // Tag is set to null because a struct constructor has to assign every field.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Tag = null;
        }
        /// <summary>
        /// PointDouble3D object constructor.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="z">Z-coordinate.</param>
        /// <param name="tag">User-defined tag.</param>
        public PointDouble3D(double x, double y, double z, object tag)
        {
            // Coordinates and tag are stored as given. The tag is shared by reference, not copied.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Tag = tag;
        }

        /// <summary>
        /// Always returns an empty string, whatever the coordinates are.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
