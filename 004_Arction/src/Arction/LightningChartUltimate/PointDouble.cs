using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Point, double format.
    /// </summary>
    [Serializable]
    [Description("Point, double format.")]
    public struct PointDouble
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
        /// Constructor.
        /// </summary>
        public PointDouble(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointDouble(PointDoubleXY point)
        {
            // A snapshot of X and Y; it is not linked to the source point.
            X = point.m_dX;
            Y = point.m_dY;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
