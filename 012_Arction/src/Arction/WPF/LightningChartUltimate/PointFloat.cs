using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Point, float format.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("Point, float format.")]
    public struct PointFloat
    {
        /// <summary>
        /// X value.
        /// </summary>
        [System.ComponentModel.Description("X value.")]
        public float X;
        /// <summary>
        /// Y value.
        /// </summary>
        [System.ComponentModel.Description("Y value.")]
        public float Y;
        /// <summary>
        /// PointFloat object constructor.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        public PointFloat(float x, float y)
        {
            // Stores the coordinates as given.
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// PointFloat object constructor.
        /// </summary>
        /// <param name="point">Point</param>
        public PointFloat(PointFloatXY point)
        {
            // Copies the fields from the PointFloatXY type, so the two point types can be
            // converted into each other.
            this.X = point.m_fX;
            this.Y = point.m_fY;
        }
        /// <summary>
        /// Difference of two points.
        /// </summary>
        public static PointFloat operator -(PointFloat a, PointFloat b)
        {
            return new PointFloat(a.X - b.X, a.Y - b.Y);
        }
        /// <summary>
        /// Sum of two points.
        /// </summary>
        public static PointFloat operator +(PointFloat a, PointFloat b)
        {
            return new PointFloat(a.X + b.X, a.Y + b.Y);
        }
        /// <summary>
        /// Same X and Y.
        /// </summary>
        public static bool operator ==(PointFloat a, PointFloat b)
        {
            return a.X == b.X && a.Y == b.Y;
        }
        /// <summary>
        /// Different X or Y.
        /// </summary>
        public static bool operator !=(PointFloat a, PointFloat b)
        {
            return !(a == b);
        }
        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is PointFloat && this == (PointFloat)obj;
        }
        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 1);
        }
        /// <summary>Squared distance to another point (the polar and Smith views' hit tests).</summary>
        internal double DistanceSquareTo(PointFloat other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            return dx * dx + dy * dy;
        }

        internal double DistanceCbSquareTo(PointFloat other)
        {
            return DistanceSquareTo(other);
        }

        /// <summary>The point as the rendering definitions' point (025's name).</summary>
        internal Arction.RenderingDefinitions.PointFloat DB()
        {
            return this;
        }

        /// <summary>A copy of the point (025's name).</summary>
        internal PointFloat CB()
        {
            return this;
        }

        /// <summary>
        /// The rendering definitions' point of the same two values.
        /// </summary>
        public static implicit operator Arction.RenderingDefinitions.PointFloat(PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
        }
        /// <summary>
        /// The chart point of a rendering definitions' point.
        /// </summary>
        public static implicit operator PointFloat(Arction.RenderingDefinitions.PointFloat point)
        {
            return new PointFloat(point.X, point.Y);
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public override string ToString() {
            return "";
        }

    }
}
