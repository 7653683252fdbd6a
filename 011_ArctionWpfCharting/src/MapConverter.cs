// Written from its callers (012's 3D polygon triangulates its outline with it; the map classes convert shape files
// with it).
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    public partial class MapConverter
    {
        private readonly bool m_bOption;

        public MapConverter(bool option)
        {
            m_bOption = option;
        }

        /// <summary>
        /// Splits a simple polygon into triangles by ear clipping; the triangles' corners are added to the list three
        /// by three. Sets error when the polygon could not be split (fewer than three points, or no ear left).
        /// </summary>
        internal void Triangulate(PointDouble2D[] polygon, List<PointDouble2D> triangles, out bool error)
        {
            error = false;
            if (polygon == null || polygon.Length < 3)
            {
                error = true;
                return;
            }
            List<int> indices = new List<int>(polygon.Length);
            for (int i = 0; i < polygon.Length; i++)
            {
                indices.Add(i);
            }
            double area = 0;
            for (int i = 0; i < polygon.Length; i++)
            {
                PointDouble2D p = polygon[i];
                PointDouble2D q = polygon[(i + 1) % polygon.Length];
                area += p.X * q.Y - q.X * p.Y;
            }
            bool counterClockwise = area > 0;
            int guard = 0;
            while (indices.Count > 3 && guard++ < polygon.Length * polygon.Length)
            {
                bool clipped = false;
                for (int i = 0; i < indices.Count; i++)
                {
                    PointDouble2D a = polygon[indices[(i + indices.Count - 1) % indices.Count]];
                    PointDouble2D b = polygon[indices[i]];
                    PointDouble2D c = polygon[indices[(i + 1) % indices.Count]];
                    double cross = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
                    if (counterClockwise ? cross <= 0 : cross >= 0)
                    {
                        continue;
                    }
                    bool containsOther = false;
                    for (int j = 0; j < indices.Count && !containsOther; j++)
                    {
                        int k = indices[j];
                        if (k == indices[i] || k == indices[(i + indices.Count - 1) % indices.Count] || k == indices[(i + 1) % indices.Count])
                        {
                            continue;
                        }
                        containsOther = InTriangle(polygon[k], a, b, c);
                    }
                    if (containsOther)
                    {
                        continue;
                    }
                    triangles.Add(a);
                    triangles.Add(b);
                    triangles.Add(c);
                    indices.RemoveAt(i);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    error = true;
                    return;
                }
            }
            if (indices.Count == 3)
            {
                triangles.Add(polygon[indices[0]]);
                triangles.Add(polygon[indices[1]]);
                triangles.Add(polygon[indices[2]]);
            }
        }

        private static bool InTriangle(PointDouble2D p, PointDouble2D a, PointDouble2D b, PointDouble2D c)
        {
            double d1 = (p.X - b.X) * (a.Y - b.Y) - (a.X - b.X) * (p.Y - b.Y);
            double d2 = (p.X - c.X) * (b.Y - c.Y) - (b.X - c.X) * (p.Y - c.Y);
            double d3 = (p.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (p.Y - a.Y);
            bool negative = d1 < 0 || d2 < 0 || d3 < 0;
            bool positive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(negative && positive);
        }
    }
}
