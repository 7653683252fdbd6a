/*
 * Small value types for chart data: colored 2D points in double and float precision, a 3D double
 * point, and Double2, a two-component double vector with arithmetic. The point structs are plain
 * containers whose constructors fill every field, setting Tag to null unless one is given, and
 * their ToString returns an empty string. Only Double2 carries behaviour: length measures, exact
 * component-wise equality and element-wise operators.
 */
using System;
using System.ComponentModel;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// 2D data point in base precision (64 bit floating point) containing 32 bit argb color.
    /// </summary>
    public struct PointColored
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
        /// Color value.
        /// </summary>
        [Description("Color value.")]
        public int Color;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// A struct constructor must assign every field, hence the explicit null for Tag.
        /// </summary>
        public PointColored(double x, double y, int color)
        {
            X = x;
            Y = y;
            Color = color;
            Tag = null;
        }

        public PointColored(double x, double y, int color, object tag)
        {
            X = x;
            Y = y;
            Color = color;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// A 2D data point structure containing float coordinates and argb color.
    /// </summary>
    public struct PointFloatColored
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public float X;
        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public float Y;
        /// <summary>
        /// Color value.
        /// </summary>
        [Description("Color value.")]
        public int Color;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Float counterpart of PointColored, with the same field set and the same null Tag
        /// default.
        /// </summary>
        public PointFloatColored(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
            Tag = null;
        }

        public PointFloatColored(float x, float y, int color, object tag)
        {
            X = x;
            Y = y;
            Color = color;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// A 2D point structure containing double precision coordinates.
    /// </summary>
    [Serializable]
    public struct Double2
    {
        public double X;
        public double Y;
        public Double2(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Returns a new zero vector on every read, equal to default(Double2).
        /// </summary>
        public static Double2 Zero
        {
            get { return new Double2(0.0, 0.0); }
        }

        /// <summary>
        /// Squared Euclidean length, which avoids the square root; (3, -4) gives 25.
        /// </summary>
        public double LengthSq
        {
            get
            {
                return X * X + Y * Y;
            }
        }

        /// <summary>
        /// Sum of the absolute components; (3, -4) gives 7.
        /// </summary>
        public double LengthCityBlock
        {
            get
            {
                return Math.Abs(this.X) + Math.Abs(this.Y);
            }
        }

        /// <summary>
        /// Square root of LengthSq; (3, -4) gives 5.
        /// </summary>
        public double Length
        {
            get
            {
                return Math.Sqrt(this.LengthSq);
            }
        }

        /// <summary>
        /// Delegates to ==, so the comparison is exact.
        /// </summary>
        public override bool Equals(object itemToCompare)
        {
            return this == (Double2)itemToCompare;
        }

        /// <summary>
        /// Exact comparison of both components with no tolerance. A NaN component makes a vector
        /// unequal even to itself, while 0.0 equals -0.0.
        /// </summary>
        public static bool operator ==(Double2 left, Double2 right)
        {
            return left.X == right.X && left.Y == right.Y;
        }
        public static bool operator !=(Double2 left, Double2 right)
        {
            return !(left == right);
        }
        public static Double2 operator +(Double2 left, Double2 right)
        {
            return new Double2(left.X + right.X, left.Y + right.Y);
        }
        public static Double2 operator -(Double2 left, Double2 right)
        {
            return new Double2(left.X - right.X, left.Y - right.Y);
        }
        /// <summary>
        /// Component-wise product, not a dot product: (2, 3) * (4, 5) gives (8, 15).
        /// </summary>
        public static Double2 operator *(Double2 left, Double2 right)
        {
            return new Double2(left.X * right.X, left.Y * right.Y);
        }
        public static Double2 operator *(Double2 src, double scalar)
        {
            return new Double2(src.X * scalar, src.Y * scalar);
        }
        /// <summary>
        /// Component-wise quotient; a zero component in the divisor yields infinity or NaN under
        /// IEEE rules rather than an exception.
        /// </summary>
        public static Double2 operator /(Double2 left, Double2 right)
        {
            return new Double2(left.X / right.X, left.Y / right.Y);
        }
        public static Double2 operator /(Double2 src, double scalar)
        {
            return new Double2(src.X / scalar, src.Y / scalar);
        }
        public override string ToString()
        {
            // Formats the numbers with the current culture.
            return string.Format("X: {0} Y: {1}", this.X, this.Y);
        }
    }

    /// <summary>
    /// Point 3D as double coordinates.
    /// </summary>
    [Serializable]
    [Description("Point 3D as double coordinates.")]
    public struct PointDouble3D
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
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Tag defaults to null; the NaN sentinel below is built with this constructor.
        /// </summary>
        public PointDouble3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
            Tag = null;
        }

        public PointDouble3D(double x, double y, double z, object tag)
        {
            X = x;
            Y = y;
            Z = z;
            Tag = tag;
        }

        /// <summary>A point with every coordinate NaN (no point).</summary>
        public static readonly PointDouble3D NaN = new PointDouble3D(double.NaN, double.NaN, double.NaN);

        public override string ToString()
        {
            return "";
        }
    }
}
