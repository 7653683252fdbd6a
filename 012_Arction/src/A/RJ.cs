// Written from its callers (012's surface series): traces the contour lines of one level on a value grid.
using System.Collections.Generic;
using Arction.Wpf.Charting;

namespace A
{
    internal class RJ
    {
        /// <summary>
        /// Contour segments of the level: each grid cell whose corner values straddle the level gives one segment
        /// between the interpolated crossings of its edges.
        /// </summary>
        internal List<PointDouble2D[]> L(double level, PJ[,] grid)
        {
            List<PointDouble2D[]> lines = new List<PointDouble2D[]>();
            if (grid == null)
            {
                return lines;
            }
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            List<PointDouble2D> crossings = new List<PointDouble2D>(4);
            for (int column = 0; column < columns - 1; column++)
            {
                for (int row = 0; row < rows - 1; row++)
                {
                    PJ a = grid[column, row];
                    PJ b = grid[column + 1, row];
                    PJ c = grid[column + 1, row + 1];
                    PJ d = grid[column, row + 1];
                    if (a == null || b == null || c == null || d == null)
                    {
                        continue;
                    }
                    crossings.Clear();
                    AddCrossing(a, b, level, crossings);
                    AddCrossing(b, c, level, crossings);
                    AddCrossing(c, d, level, crossings);
                    AddCrossing(d, a, level, crossings);
                    for (int i = 0; i + 1 < crossings.Count; i += 2)
                    {
                        lines.Add(new PointDouble2D[] { crossings[i], crossings[i + 1] });
                    }
                }
            }
            return lines;
        }

        private static void AddCrossing(PJ p, PJ q, double level, List<PointDouble2D> crossings)
        {
            if ((p.Value < level) == (q.Value < level) || p.Value == q.Value)
            {
                return;
            }
            double t = (level - p.Value) / (q.Value - p.Value);
            crossings.Add(new PointDouble2D(p.X + (q.X - p.X) * t, p.Y + (q.Y - p.Y) * t));
        }
    }
}
