using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Point, Polygon3D format (x,z).
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Point, Polygon3D format (x,z).")]
    public struct Polygon3DPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [System.ComponentModel.Description("X value.")]
        public double X;
        /// <summary>
        /// Z value.
        /// </summary>
        [System.ComponentModel.Description("Z value.")]
        public double Z;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [System.ComponentModel.Description("Tag. Freely assignable object.")]
        public object Tag;
        /// <summary>
        /// Polygon3DPoint object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="z">Z-value.</param>
        public Polygon3DPoint(double x, double z)
        {
            // Only X and Z are kept, because a polygon point lies in the XZ plane. Tag starts as
            // null.
            this.X = x;
            this.Z = z;
            this.Tag = null;
        }
        /// <summary>
        /// Polygon3DPoint object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="z">Z-value.</param>
        /// <param name="tag">User-defined tag.</param>
        public Polygon3DPoint(double x, double z, object tag)
        {
            // X, Z and the tag are stored as given. The tag is shared by reference.
            this.X = x;
            this.Z = z;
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
