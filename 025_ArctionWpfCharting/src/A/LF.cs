// Written from its callers (012's annotations and polar series): geometry helpers of the 2D primitives and of
// the annotation text box.
using System;
using Arction.Wpf.Charting;
using SharpDX;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace A
{
    internal static partial class LF
    {
        /// <summary>The chart's engine takes a primitive's points as they are (not as colored vertices).</summary>
        internal static readonly bool M = true;

        /// <summary>Dot product of two directions.</summary>
        internal static float F(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>The points of a polyline.</summary>
        internal static PointFloat[] G(Vector2[] vectors)
        {
            PointFloat[] points = new PointFloat[vectors.Length];
            for (int i = 0; i < vectors.Length; i++)
                points[i] = new PointFloat(vectors[i].X, vectors[i].Y);
            return points;
        }

        /// <summary>The points as colored-vertex points.</summary>
        internal static AJ[] H(YI[] points)
        {
            AJ[] result = new AJ[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i].B = points[i].B;
                result[i].C = points[i].C;
            }
            return result;
        }

        /// <summary>
        /// Place of an annotation's text in its box: the origin is the box location (the rotation center),
        /// the location is the text center, moved from the box center by the alignment and padding.
        /// </summary>
        internal static void C(SizeFloat size, PointFloat location, PointFloat anchor, AlignmentHorizontal horizontal, AlignmentVertical vertical, double angle, int padding, out PointFloat textLocation, out PointFloat textOrigin)
        {
            float dx = 0f;
            float dy = 0f;
            if (horizontal == AlignmentHorizontal.Left)
                dx = -size.Width / 2f + padding;
            else if (horizontal == AlignmentHorizontal.Right)
                dx = size.Width / 2f - padding;
            if (vertical == AlignmentVertical.Top)
                dy = -size.Height / 2f + padding;
            else if (vertical == AlignmentVertical.Bottom)
                dy = size.Height / 2f - padding;
            textOrigin = location;
            textLocation = new PointFloat(location.X + dx, location.Y + dy);
        }

        /// <summary>
        /// True when the point is on a text of the given size centered at the location and rotated by the angle
        /// (degrees) about the origin.
        /// </summary>
        internal static bool DB(PointFloat point, PointFloat textLocation, PointFloat textOrigin, SizeFloat size, double angle)
        {
            double rad = -angle * Math.PI / 180.0;
            double px = point.X - textOrigin.X;
            double py = point.Y - textOrigin.Y;
            double rx = px * Math.Cos(rad) - py * Math.Sin(rad);
            double ry = px * Math.Sin(rad) + py * Math.Cos(rad);
            double cx = textLocation.X - textOrigin.X;
            double cy = textLocation.Y - textOrigin.Y;
            return Math.Abs(rx - cx) <= size.Width / 2.0 && Math.Abs(ry - cy) <= size.Height / 2.0;
        }

        /// <summary>
        /// Mouse hit test of a primitive: inside a triangle of a triangle list, or within half the line width (at
        /// least two pixels) of a line or point.
        /// </summary>
        internal static bool P(XI primitive, double x, double y)
        {
            if (primitive == null)
                return false;
            int count = primitive.C != null ? primitive.C.Length : (primitive.B != null ? primitive.B.Length : 0);
            if (count == 0)
                return false;
            Func<int, double> px = i => primitive.C != null ? primitive.C[i].B : primitive.B[i].B;
            Func<int, double> py = i => primitive.C != null ? primitive.C[i].C : primitive.B[i].C;
            double tolerance = Math.Max(2.0, primitive.D / 2.0);
            switch (primitive.A)
            {
                case DI.G:
                    for (int i = 0; i + 2 < count; i += 3)
                    {
                        if (InTriangle(x, y, px(i), py(i), px(i + 1), py(i + 1), px(i + 2), py(i + 2)))
                            return true;
                    }
                    return false;
                case DI.LineList:
                    for (int i = 0; i + 1 < count; i += 2)
                    {
                        if (SegmentDistance(x, y, px(i), py(i), px(i + 1), py(i + 1)) <= tolerance)
                            return true;
                    }
                    return false;
                case DI.LineStrip:
                    for (int i = 0; i + 1 < count; i++)
                    {
                        if (SegmentDistance(x, y, px(i), py(i), px(i + 1), py(i + 1)) <= tolerance)
                            return true;
                    }
                    return false;
                default:
                    for (int i = 0; i < count; i++)
                    {
                        double dx = x - px(i);
                        double dy = y - py(i);
                        if (dx * dx + dy * dy <= tolerance * tolerance)
                            return true;
                    }
                    return false;
            }
        }

        /// <summary>
        /// Mouse hit test of a triangle mesh of coloured vertices (A.XI.H, triangles by the J or K indices, else
        /// three vertices each), 012's intensity series: inside a triangle or within the tolerance of its corners;
        /// index is the first vertex of the triangle hit, else -1.
        /// </summary>
        internal static bool Q(XI primitive, double x, double y, double tolerance, out int index)
        {
            index = -1;
            if (primitive == null || primitive.H == null)
                return false;
            LE[] vertices = primitive.H;
            int count = primitive.K != null ? primitive.K.Length : (primitive.J != null ? primitive.J.Length : vertices.Length);
            Func<int, int> vertex = i => primitive.K != null ? (int)primitive.K[i] : (primitive.J != null ? primitive.J[i] : i);
            for (int i = 0; i + 2 < count; i += 3)
            {
                int a = vertex(i), b = vertex(i + 1), c = vertex(i + 2);
                if (a >= vertices.Length || b >= vertices.Length || c >= vertices.Length)
                    continue;
                bool near = false;
                foreach (int k in new[] { a, b, c })
                {
                    double dx = x - vertices[k].B;
                    double dy = y - vertices[k].C;
                    if (dx * dx + dy * dy <= tolerance * tolerance)
                        near = true;
                }
                if (near || InTriangle(x, y, vertices[a].B, vertices[a].C, vertices[b].B, vertices[b].C, vertices[c].B, vertices[c].C))
                {
                    index = a;
                    return true;
                }
            }
            return false;
        }

        private static bool InTriangle(double x, double y, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double d1 = (x - x2) * (y1 - y2) - (x1 - x2) * (y - y2);
            double d2 = (x - x3) * (y2 - y3) - (x2 - x3) * (y - y3);
            double d3 = (x - x1) * (y3 - y1) - (x3 - x1) * (y - y1);
            bool hasNeg = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPos = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNeg && hasPos);
        }

        private static double SegmentDistance(double x, double y, double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            double len2 = dx * dx + dy * dy;
            double t = len2 > 0 ? ((x - x1) * dx + (y - y1) * dy) / len2 : 0;
            t = Math.Max(0, Math.Min(1, t));
            double ex = x1 + t * dx - x;
            double ey = y1 + t * dy - y;
            return Math.Sqrt(ex * ex + ey * ey);
        }
    }
}
