// Written from its callers (HighLowSeriesBase): moves a kept drawing piece sideways and reads its Y coordinate.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal static class VisualRoutines
    {
        internal static void ShiftLeft(RenderVisual visual, float shift)
        {
            ShiftRight(visual, -shift);
        }

        internal static void ShiftRight(RenderVisual visual, float shift)
        {
            if (visual == null || visual.Points == null)
                return;
            for (int i = 0; i < visual.Points.Length; i++)
                visual.Points[i].X += shift;
        }

        /// <summary>Y coordinate (pixels) of the piece's last point; false when it has none.</summary>
        internal static bool TryGetYCoord(RenderVisual visual, out float y)
        {
            y = 0;
            if (visual == null || visual.Points == null || visual.Points.Length == 0)
                return false;
            y = visual.Points[visual.Points.Length - 1].Y;
            return true;
        }

        /// <summary>
        /// The position is within the tolerance (pixels) of the piece's polyline; segment is the index of the
        /// first segment hit (-1: none).
        /// </summary>
        internal static bool HitTestLine(RenderVisual visual, int x, int y, float tolerance, out int segment)
        {
            segment = -1;
            if (visual == null || visual.Points == null)
                return false;
            for (int i = 0; i + 1 < visual.Points.Length; i++)
            {
                float x1 = visual.Points[i].X, y1 = visual.Points[i].Y;
                float dx = visual.Points[i + 1].X - x1, dy = visual.Points[i + 1].Y - y1;
                float lengthSquared = dx * dx + dy * dy;
                float t = lengthSquared > 0 ? ((x - x1) * dx + (y - y1) * dy) / lengthSquared : 0;
                t = System.Math.Max(0, System.Math.Min(1, t));
                float ex = x1 + t * dx - x, ey = y1 + t * dy - y;
                if (ex * ex + ey * ey <= tolerance * tolerance)
                {
                    segment = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The position is inside the piece's polygon (even-odd rule).</summary>
        internal static bool HitTestArea(RenderVisual visual, int x, int y)
        {
            if (visual == null || visual.Points == null || visual.Points.Length < 3)
                return false;
            bool inside = false;
            var p = visual.Points;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                if ((p[i].Y > y) != (p[j].Y > y) && x < (p[j].X - p[i].X) * (y - p[i].Y) / (p[j].Y - p[i].Y) + p[i].X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
