using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Whether a line crosses a polyline (the annotations' callouts) and turning a point (their boxes); where lines,
    /// segments and circles meet a rectangle's edges, segment angles and the vector helpers (the chart's extension
    /// helpers, the plot-line clipping of A.FL, the polar sectors); written for this build from those callers.
    /// </summary>
    public partial class MathRoutines
    {
        /// <summary>True when the segment from a to b crosses or touches a segment of the polyline.</summary>
        internal static bool IsLineIntersect(PointFloat a, PointFloat b, PointFloat[] polyline)
        {
            if (polyline == null)
                return false;
            for (int i = 0; i + 1 < polyline.Length; i++)
            {
                if (SegmentsIntersect(a, b, polyline[i], polyline[i + 1]))
                    return true;
            }
            return false;
        }

        /// <summary>The point turned about the origin by the angle in radians.</summary>
        internal static PointFloat Rotate(PointFloat point, double angleRadians)
        {
            double cos = System.Math.Cos(angleRadians);
            double sin = System.Math.Sin(angleRadians);
            return new PointFloat((float)(point.X * cos - point.Y * sin), (float)(point.X * sin + point.Y * cos));
        }

        /// <summary>Rotate under the name the round axis titles call it by.</summary>
        internal static PointFloat LB(PointFloat point, double angleRadians)
        {
            return Rotate(point, angleRadians);
        }

        private static bool SegmentsIntersect(PointFloat p1, PointFloat p2, PointFloat q1, PointFloat q2)
        {
            double d1 = Cross(q1, q2, p1);
            double d2 = Cross(q1, q2, p2);
            double d3 = Cross(p1, p2, q1);
            double d4 = Cross(p1, p2, q2);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                return true;
            return (d1 == 0 && OnSegment(q1, q2, p1)) || (d2 == 0 && OnSegment(q1, q2, p2))
                || (d3 == 0 && OnSegment(p1, p2, q1)) || (d4 == 0 && OnSegment(p1, p2, q2));
        }

        private static double Cross(PointFloat a, PointFloat b, PointFloat c)
        {
            return ((double)b.X - a.X) * ((double)c.Y - a.Y) - ((double)b.Y - a.Y) * ((double)c.X - a.X);
        }

        private static bool OnSegment(PointFloat a, PointFloat b, PointFloat c)
        {
            return System.Math.Min(a.X, b.X) <= c.X && c.X <= System.Math.Max(a.X, b.X)
                && System.Math.Min(a.Y, b.Y) <= c.Y && c.Y <= System.Math.Max(a.Y, b.Y);
        }

        /// <summary>A full turn in radians.</summary>
        internal const double c_2PI = 2.0 * System.Math.PI;

        /// <summary>Turns a rectangle of negative width or height into the same area with positive ones.</summary>
        internal static void NB(ref System.Drawing.RectangleF rect)
        {
            if (rect.Width < 0)
            {
                rect.X += rect.Width;
                rect.Width = -rect.Width;
            }
            if (rect.Height < 0)
            {
                rect.Y += rect.Height;
                rect.Height = -rect.Height;
            }
        }

        /// <summary>The angle in radians of the direction from a to b (screen axes).</summary>
        internal static float EB(PointFloat a, PointFloat b)
        {
            return (float)AngleBetweenTwoPoints(a, b);
        }

        /// <summary>Where the segments p1-p2 and q1-q2 meet; false when they do not (or run parallel).</summary>
        internal static bool BB(PointFloat p1, PointFloat p2, PointFloat q1, PointFloat q2, out PointFloat intersection)
        {
            intersection = new PointFloat(float.NaN, float.NaN);
            double rx = (double)p2.X - p1.X, ry = (double)p2.Y - p1.Y;
            double sx = (double)q2.X - q1.X, sy = (double)q2.Y - q1.Y;
            double denominator = rx * sy - ry * sx;
            if (denominator == 0)
                return false;
            double t = (((double)q1.X - p1.X) * sy - ((double)q1.Y - p1.Y) * sx) / denominator;
            double u = (((double)q1.X - p1.X) * ry - ((double)q1.Y - p1.Y) * rx) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return false;
            intersection = new PointFloat((float)(p1.X + t * rx), (float)(p1.Y + t * ry));
            return true;
        }

        /// <summary>The points where the segment from p1 to p2 crosses the rectangle's edges.</summary>
        internal static System.Collections.Generic.List<PointFloat> T(System.Drawing.RectangleF rect, PointFloat p1, PointFloat p2)
        {
            var points = new System.Collections.Generic.List<PointFloat>(2);
            PointFloat[] corners = Corners(rect);
            PointFloat crossing;
            for (int i = 0; i < 4; i++)
            {
                if (BB(p1, p2, corners[i], corners[(i + 1) % 4], out crossing) && !points.Contains(crossing))
                    points.Add(crossing);
            }
            return points;
        }

        /// <summary>The points where the circle of the radius about the center crosses the rectangle's edges.</summary>
        internal static System.Collections.Generic.List<PointFloat> V(PointFloat center, double radius, System.Drawing.RectangleF rect)
        {
            var points = new System.Collections.Generic.List<PointFloat>(8);
            PointFloat[] corners = Corners(rect);
            for (int i = 0; i < 4; i++)
            {
                PointFloat a = corners[i];
                PointFloat b = corners[(i + 1) % 4];
                double dx = (double)b.X - a.X, dy = (double)b.Y - a.Y;
                double fx = (double)a.X - center.X, fy = (double)a.Y - center.Y;
                double qa = dx * dx + dy * dy;
                double qb = 2 * (fx * dx + fy * dy);
                double qc = fx * fx + fy * fy - radius * radius;
                double discriminant = qb * qb - 4 * qa * qc;
                if (qa == 0 || discriminant < 0)
                    continue;
                double root = System.Math.Sqrt(discriminant);
                foreach (double t in new[] { (-qb - root) / (2 * qa), (-qb + root) / (2 * qa) })
                {
                    if (t < 0 || t > 1)
                        continue;
                    var point = new PointFloat((float)(a.X + t * dx), (float)(a.Y + t * dy));
                    if (!points.Contains(point))
                        points.Add(point);
                }
            }
            return points;
        }

        /// <summary>The crossings of V that lie between the two angles (radians, counter-clockwise on the screen).</summary>
        internal static System.Collections.Generic.List<PointFloat> V(PointFloat center, double radius, System.Drawing.RectangleF rect, double beginAngle, double endAngle)
        {
            var points = V(center, radius, rect);
            points.RemoveAll(point =>
            {
                double angle = System.Math.Atan2(-((double)point.Y - center.Y), (double)point.X - center.X);
                while (angle < beginAngle)
                    angle += c_2PI;
                return angle > beginAngle + ((endAngle - beginAngle) % c_2PI + c_2PI) % c_2PI;
            });
            return points;
        }

        /// <summary>The angle in radians between two vectors.</summary>
        internal static double UB(SharpDX.Vector3 vector, SharpDX.Vector3 other)
        {
            double lengths = (double)vector.Length() * other.Length();
            if (lengths == 0)
                return 0;
            double cos = SharpDX.Vector3.Dot(vector, other) / lengths;
            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, cos)));
        }

        /// <summary>True when the vectors point along one line (either way).</summary>
        internal static bool VB(SharpDX.Vector3 vector, SharpDX.Vector3 other)
        {
            double lengths = (double)vector.Length() * other.Length();
            return lengths == 0 || SharpDX.Vector3.Cross(vector, other).Length() <= 1e-6 * lengths;
        }

        /// <summary>The cross product of two vectors.</summary>
        internal static SharpDX.Vector3 QB(SharpDX.Vector3 vector, SharpDX.Vector3 other)
        {
            return SharpDX.Vector3.Cross(vector, other);
        }

        private static PointFloat[] Corners(System.Drawing.RectangleF rect)
        {
            return new[] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Top),
                new PointFloat(rect.Right, rect.Bottom), new PointFloat(rect.Left, rect.Bottom) };
        }
    }
}
