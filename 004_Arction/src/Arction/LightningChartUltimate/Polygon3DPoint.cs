using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Point, Polygon3D format (x,z).
    /// </summary>
    [Serializable]
    [Description("Point, Polygon3D format (x,z).")]
    public struct Polygon3DPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;
        /// <summary>
        /// Z value.
        /// </summary>
        [Description("Z value.")]
        public double Z;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Polygon3DPoint(double x, double z)
        {
            // Only X and Z are held; there is no Y field.
            X = x;
            Z = z;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Polygon3DPoint(double x, double z, object tag)
        {
            X = x;
            Z = z;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
