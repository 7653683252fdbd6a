using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Point, double format.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Point, double format.")]
    public struct PointDouble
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
        /// PointDouble object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        public PointDouble(double x, double y)
        {
            // Stores the coordinates without any conversion.
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// PointDouble object constructor.
        /// </summary>
        /// <param name="point">Point</param>
        public PointDouble(PointDoubleXY point)
        {
            // Copies the fields from the PointDoubleXY type, so the two point types can be
            // converted into each other.
            this.X = point.m_dX;
            this.Y = point.m_dY;
        }
        /// <summary>
        /// Sum of the squares of X and Y: the squared distance from the origin.
        /// </summary>
        public double SqSum()
        {
            return X * X + Y * Y;
        }
        /// <summary>
        /// The chart's float point of the same values.
        /// </summary>
        public PointFloat FB()
        {
            return new PointFloat((float)X, (float)Y);
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
