// Written for this build from their callers: point conversions of the chart's drawing (the polar series' wide
// coloured lines, the intensity series' contour routes) and the text placement inside an overlay label's box.
using System;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;

namespace A
{
    internal static class KE
    {
        /// <summary>The line points handed to the engine for a wide line with point colours (a copy).</summary>
        internal static PointFloat[] M(PointFloat[] points)
        {
            if (points == null)
                return null;
            return (PointFloat[])points.Clone();
        }

        /// <summary>The point colours of such a line (a copy, one per point of M's result).</summary>
        internal static int[] P(int[] colors)
        {
            if (colors == null)
                return null;
            return (int[])colors.Clone();
        }

        /// <summary>A contour route's points as value points.</summary>
        internal static PointDouble2D[] O(V[] route)
        {
            if (route == null)
                return null;
            PointDouble2D[] points = new PointDouble2D[route.Length];
            for (int i = 0; i < route.Length; i++)
                points[i] = new PointDouble2D(route[i].A, route[i].C);
            return points;
        }

        /// <summary>
        /// Places text inside a box of the size centred at the location: at the left, centre or right and top,
        /// centre or bottom of the box, the distance in from its edge, the box rotated by the angle (degrees) about
        /// the rotation point. The position is where the text is drawn and the alignment is the text's own anchor as
        /// fractions of its size (0 near, 0.5 centre, 1 far).
        /// </summary>
        internal static void F(SizeFloat size, PointFloat location, PointFloat rotationPoint, AlignmentHorizontal horizontal,
            AlignmentVertical vertical, double angle, int distance, out PointFloat position, out PointFloat alignment)
        {
            float x;
            float y;
            float ax;
            float ay;
            switch (horizontal)
            {
                case AlignmentHorizontal.Left:
                    x = location.X - size.Width / 2f + distance;
                    ax = 0f;
                    break;
                case AlignmentHorizontal.Right:
                    x = location.X + size.Width / 2f - distance;
                    ax = 1f;
                    break;
                default:
                    x = location.X;
                    ax = 0.5f;
                    break;
            }
            switch (vertical)
            {
                case AlignmentVertical.Top:
                    y = location.Y - size.Height / 2f + distance;
                    ay = 0f;
                    break;
                case AlignmentVertical.Bottom:
                    y = location.Y + size.Height / 2f - distance;
                    ay = 1f;
                    break;
                default:
                    y = location.Y;
                    ay = 0.5f;
                    break;
            }
            if (angle != 0.0)
            {
                double radians = angle * Math.PI / 180.0;
                double cos = Math.Cos(radians);
                double sin = Math.Sin(radians);
                double dx = x - rotationPoint.X;
                double dy = y - rotationPoint.Y;
                x = (float)(rotationPoint.X + dx * cos - dy * sin);
                y = (float)(rotationPoint.Y + dx * sin + dy * cos);
            }
            position = new PointFloat(x, y);
            alignment = new PointFloat(ax, ay);
        }
    }
}
