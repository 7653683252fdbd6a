// Written for this build from its callers (the line collection): the geometry of its line segments (point pairs
// in screen pixels) with the line style they are drawn with; the mouse is over it within half the line width plus
// two pixels of a segment.
using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    internal class RenderGeometryLine
    {
        internal PointFloat[] Points;
        internal LineStyle Style;

        internal RenderGeometryLine(PointFloat[] points, LineStyle style)
        {
            Points = points ?? new PointFloat[0];
            Style = style;
        }

        internal bool IsOver(int x, int y)
        {
            float tolerance = (Style != null ? Style.m_fWidth / 2f : 0.5f) + 2f;
            for (int i = 0; i + 1 < Points.Length; i += 2)
                if (DistanceToSegment(x, y, Points[i], Points[i + 1]) <= tolerance)
                    return true;
            return false;
        }

        private static double DistanceToSegment(double x, double y, PointFloat a, PointFloat b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / lengthSquared)) : 0;
            double px = a.X + t * dx - x, py = a.Y + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }
    }

    /// <summary>The area geometry of the line collection's segments (their points and style), as the area drawing
    /// takes it.</summary>
    internal class AreaGeometry
    {
        internal PointFloat[] Points;
        internal LineStyle Style;

        internal AreaGeometry(PointFloat[] points, LineStyle style)
        {
            Points = points ?? new PointFloat[0];
            Style = style;
        }
    }

    /// <summary>The hit test of a line geometry (P: the point is over it; false without a geometry).</summary>
    internal static class TH
    {
        internal static bool P(RenderGeometryLine geometry, int x, int y)
        {
            return geometry != null && geometry.IsOver(x, y);
        }
    }
}
