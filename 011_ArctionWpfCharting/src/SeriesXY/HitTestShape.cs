// Written from its callers (the line series' mouse hit testing): a drawn line or point shape in screen
// coordinates that tells whether the mouse is over it.
using System;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class HitTestShape
    {
        /// <summary>
        /// The shape's screen points, joined in order (a single point is a dot).
        /// </summary>
        internal List<System.Drawing.PointF> Points = new List<System.Drawing.PointF>();

        /// <summary>
        /// How far from the line the mouse still hits it, in pixels.
        /// </summary>
        internal float Tolerance = 3f;

        /// <summary>
        /// Whether the point x, y lies within Tolerance of the shape.
        /// </summary>
        internal bool IsMouseOver(int x, int y)
        {
            int count = Points.Count;
            if (count == 1)
                return Distance(Points[0], Points[0], x, y) <= Tolerance;
            for (int i = 1; i < count; i++)
            {
                if (Distance(Points[i - 1], Points[i], x, y) <= Tolerance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A scrolled frame's shapes: the first held (those before the frame's new ones) move by shift in X, and the
        /// shapes then wholly left of left or right of right (the graph's columns, with their tolerance) are not
        /// drawn and are dropped.
        /// </summary>
        internal static void Scroll(List<HitTestShape> shapes, int held, float shift, float left, float right)
        {
            for (int i = 0; i < held; i++)
                for (int p = 0; p < shapes[i].Points.Count; p++)
                    shapes[i].Points[p] = new System.Drawing.PointF(shapes[i].Points[p].X + shift, shapes[i].Points[p].Y);
            shapes.RemoveAll(shape => shape.Points.TrueForAll(p => p.X + shape.Tolerance < left) || shape.Points.TrueForAll(p => right < p.X - shape.Tolerance));
        }

        private static double Distance(System.Drawing.PointF a, System.Drawing.PointF b, int x, int y)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared > 0 ? ((x - a.X) * dx + (y - a.Y) * dy) / lengthSquared : 0;
            t = Math.Max(0, Math.Min(1, t));
            double px = a.X + t * dx - x, py = a.Y + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }
    }
}
