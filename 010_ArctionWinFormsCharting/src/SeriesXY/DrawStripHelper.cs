using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: clipping and hit tests of a high-low series' draw strips.
    /// </summary>
    internal static class DrawStripHelper
    {
        /// <summary>Drops the points left of the X coordinate.</summary>
        internal static void ClipBefore(DrawStrip strip, float x)
        {
            if (strip != null)
                strip.Points.RemoveAll(p => p.X < x);
        }

        /// <summary>Drops the points right of the X coordinate.</summary>
        internal static void ClipAfter(DrawStrip strip, float x)
        {
            if (strip != null)
                strip.Points.RemoveAll(p => p.X > x);
        }

        /// <summary>The X coordinate of the first point.</summary>
        internal static bool TryGetEdgeCoord(DrawStrip strip, out float x)
        {
            x = 0;
            if (strip == null || strip.Points.Count == 0)
                return false;
            x = strip.Points[0].X;
            return true;
        }

        /// <summary>Whether the point is within the tolerance of a segment; segment gets its index.</summary>
        internal static bool HitTestLine(DrawStrip strip, int x, int y, float tolerance, out int segment)
        {
            segment = -1;
            if (strip == null)
                return false;
            for (int i = 0; i + 1 < strip.Points.Count; i++)
            {
                PointFloat a = strip.Points[i], b = strip.Points[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                double lengthSquared = dx * dx + dy * dy;
                double t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / lengthSquared));
                double px = a.X + t * dx - x, py = a.Y + t * dy - y;
                if (px * px + py * py <= tolerance * tolerance)
                {
                    segment = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether the point is inside the polygon of the strip's points.</summary>
        internal static bool HitTestArea(DrawStrip strip, int x, int y)
        {
            if (strip == null || strip.Points.Count < 3)
                return false;
            bool inside = false;
            for (int i = 0, j = strip.Points.Count - 1; i < strip.Points.Count; j = i++)
            {
                PointFloat a = strip.Points[i], b = strip.Points[j];
                if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
