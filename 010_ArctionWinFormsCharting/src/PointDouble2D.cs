using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Point, double format.
    /// </summary>
    [Serializable]
    [Description("Point, double format.")]
    public struct PointDouble2D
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
        /// Initializes a new instance of the <see cref="PointDouble2D"/> struct.
        /// </summary>
        public PointDouble2D(double x, double y)
        {
            X = x;
            Y = y;
            // The tag stays null unless given; it is a reference, so copies of the struct share
            // the same object.
            Tag = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointDouble2D"/> struct.
        /// </summary>
        public PointDouble2D(double x, double y, object tag)
        {
            X = x;
            Y = y;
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
