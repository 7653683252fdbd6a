// Written for this build from its callers: the geometry the main control's drawing and touch handling
// (LightningChartUltimate.14/.18/.21/.25/.45/.59.cs, LightningChartUltimate.SeriesPainting.cs) asks of MathRoutines:
// angles and distances of points, line intersection, a circle holding a polygon, the border point of a rectangle in
// a direction, and the overlap of rotated rectangles (labels).
using System;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class MathRoutines
    {
        /// <summary>The angle of the line from the first point to the second (radians).</summary>
        internal static double AngleBetweenTwoPoints(PointFloat from, PointFloat to)
        {
            return Math.Atan2(to.Y - from.Y, to.X - from.X);
        }

        internal static double CalcAngleOfLineVectorDouble(PointFloat from, PointFloat to)
        {
            return AngleBetweenTwoPoints(from, to);
        }

        internal static double DistanceOfPoints(PointFloat a, PointFloat b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Whether the segments p1-p2 and q1-q2 cross, and where.</summary>
        internal static bool CalcTwoLinesIntersection(PointFloat p1, PointFloat p2, PointFloat q1, PointFloat q2, out PointFloat intersection)
        {
            intersection = new PointFloat(0, 0);
            double rx = p2.X - p1.X, ry = p2.Y - p1.Y, sx = q2.X - q1.X, sy = q2.Y - q1.Y;
            double denominator = rx * sy - ry * sx;
            if (denominator == 0)
                return false;
            double t = ((q1.X - p1.X) * sy - (q1.Y - p1.Y) * sx) / denominator;
            double u = ((q1.X - p1.X) * ry - (q1.Y - p1.Y) * rx) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return false;
            intersection = new PointFloat((float)(p1.X + t * rx), (float)(p1.Y + t * ry));
            return true;
        }

        /// <summary>Whether every point of the polygon lies within the circle.</summary>
        internal static bool L(PointFloat[] polygon, PointFloat center, double radius)
        {
            foreach (PointFloat point in polygon)
                if (DistanceOfPoints(point, center) > radius)
                    return false;
            return true;
        }

        /// <summary>The point where the line y = slope * x through the centre leaves a rectangle of the half
        /// width and half height (on the positive X side, or the positive Y side for steep lines).</summary>
        internal static PointFloat PerpendicularSlopeMethod(float halfWidth, float halfHeight, float slope)
        {
            if (float.IsInfinity(slope) || Math.Abs(slope * halfWidth) > halfHeight)
                return new PointFloat(float.IsInfinity(slope) ? 0 : halfHeight / slope, halfHeight);
            return new PointFloat(halfWidth, slope * halfWidth);
        }

        /// <summary>Whether two rectangles, each turned by its angle (degrees) about its centre, overlap.</summary>
        internal static bool IntersectTest(RectangleF a, double angleA, RectangleF b, double angleB)
        {
            PointF[] cornersA = RotatedCorners(a, angleA), cornersB = RotatedCorners(b, angleB);
            return !HasSeparatingAxis(cornersA, cornersB) && !HasSeparatingAxis(cornersB, cornersA);
        }

        internal static bool HB(RectangleF a, double angleA, RectangleF b, double angleB)
        {
            return IntersectTest(a, angleA, b, angleB);
        }

        private static PointF[] RotatedCorners(RectangleF rect, double angleDegrees)
        {
            double angle = angleDegrees * Math.PI / 180.0, cos = Math.Cos(angle), sin = Math.Sin(angle);
            float cx = rect.X + rect.Width / 2f, cy = rect.Y + rect.Height / 2f;
            PointF[] corners = { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
            for (int i = 0; i < corners.Length; i++)
            {
                double x = corners[i].X - cx, y = corners[i].Y - cy;
                corners[i] = new PointF((float)(cx + x * cos - y * sin), (float)(cy + x * sin + y * cos));
            }
            return corners;
        }

        private static bool HasSeparatingAxis(PointF[] polygon, PointF[] other)
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                PointF p = polygon[i], q = polygon[(i + 1) % polygon.Length];
                double nx = q.Y - p.Y, ny = p.X - q.X;
                double minA = double.MaxValue, maxA = double.MinValue, minB = double.MaxValue, maxB = double.MinValue;
                foreach (PointF v in polygon) { double d = v.X * nx + v.Y * ny; minA = Math.Min(minA, d); maxA = Math.Max(maxA, d); }
                foreach (PointF v in other) { double d = v.X * nx + v.Y * ny; minB = Math.Min(minB, d); maxB = Math.Max(maxB, d); }
                if (maxA < minB || maxB < minA)
                    return true;
            }
            return false;
        }
    }
}
