using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Whether a line crosses a polyline (the annotations' callouts) and turning a point (their boxes), written for
    /// this build from those callers.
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
    }
}
