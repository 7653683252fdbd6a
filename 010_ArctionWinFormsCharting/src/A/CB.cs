// Written for this build from its callers: the contour tracer of the intensity series (ComputeContourLines builds
// one over the series' grid nodes and asks it for the routes of each palette level).
using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Traces the contour lines of a grid of values at a level. Each grid cell is split into two triangles; where
    /// the level crosses a triangle, a segment joins the crossing points of its edges (their places interpolated
    /// linearly between the nodes). Segments that share a grid edge are joined into routes; a closed route ends with
    /// its first point again.
    /// </summary>
    internal class CB
    {
        private readonly T[][] m_cells;
        private readonly double m_step;
        private readonly int m_columns;
        private readonly int m_rows;

        /// <param name="cells">Grid nodes, [column][row].</param>
        /// <param name="step">A small value step: node values equal to the level are raised by it, so the level never
        /// passes exactly through a node.</param>
        internal CB(T[][] cells, double step)
        {
            m_cells = cells ?? new T[0][];
            m_columns = m_cells.Length;
            m_rows = m_columns > 0 && m_cells[0] != null ? m_cells[0].Length : 0;
            m_step = step > 0.0 && !double.IsInfinity(step) ? step : 1e-12;
        }

        /// <summary>The routes of the contour at the level.</summary>
        internal List<V[]> K(double level)
        {
            List<V[]> routes = new List<V[]>();
            if (m_columns < 2 || m_rows < 2 || double.IsNaN(level))
                return routes;

            Dictionary<long, V> points = new Dictionary<long, V>();
            List<long[]> segments = new List<long[]>();
            for (int i = 0; i < m_columns - 1; i++)
            {
                for (int j = 0; j < m_rows - 1; j++)
                {
                    int n00 = Index(i, j);
                    int n10 = Index(i + 1, j);
                    int n11 = Index(i + 1, j + 1);
                    int n01 = Index(i, j + 1);
                    AddTriangle(n00, n10, n11, level, points, segments);
                    AddTriangle(n00, n11, n01, level, points, segments);
                }
            }

            // Segments by the grid edges they end on.
            Dictionary<long, List<int>> byEdge = new Dictionary<long, List<int>>();
            for (int s = 0; s < segments.Count; s++)
            {
                AddToEdge(byEdge, segments[s][0], s);
                AddToEdge(byEdge, segments[s][1], s);
            }

            bool[] used = new bool[segments.Count];
            for (int s = 0; s < segments.Count; s++)
            {
                if (used[s])
                    continue;
                used[s] = true;
                long start = segments[s][0];
                long end = segments[s][1];
                List<long> forward = new List<long>();
                forward.Add(start);
                forward.Add(end);
                Walk(forward, end, byEdge, segments, used);
                if (forward[forward.Count - 1] != start)
                {
                    // An open route: it may continue on the other side of the first segment.
                    List<long> backward = new List<long>();
                    Walk(backward, start, byEdge, segments, used);
                    if (backward.Count > 0)
                    {
                        backward.Reverse();
                        backward.AddRange(forward);
                        forward = backward;
                    }
                }
                V[] route = new V[forward.Count];
                for (int k = 0; k < forward.Count; k++)
                    route[k] = points[forward[k]];
                routes.Add(route);
            }
            return routes;
        }

        private void Walk(List<long> route, long from, Dictionary<long, List<int>> byEdge, List<long[]> segments, bool[] used)
        {
            long current = from;
            while (true)
            {
                List<int> candidates;
                if (!byEdge.TryGetValue(current, out candidates))
                    return;
                int next = -1;
                foreach (int c in candidates)
                {
                    if (!used[c])
                    {
                        next = c;
                        break;
                    }
                }
                if (next < 0)
                    return;
                used[next] = true;
                long other = segments[next][0] == current ? segments[next][1] : segments[next][0];
                route.Add(other);
                current = other;
            }
        }

        private static void AddToEdge(Dictionary<long, List<int>> byEdge, long edge, int segment)
        {
            List<int> list;
            if (!byEdge.TryGetValue(edge, out list))
            {
                list = new List<int>(2);
                byEdge.Add(edge, list);
            }
            list.Add(segment);
        }

        private int Index(int column, int row)
        {
            return column * m_rows + row;
        }

        private T Node(int index)
        {
            return m_cells[index / m_rows][index % m_rows];
        }

        private double Offset(int index, double level)
        {
            T node = Node(index);
            double value = node == null ? double.NaN : node.Value;
            if (value == level)
                value += m_step;
            return value - level;
        }

        private void AddTriangle(int a, int b, int c, double level, Dictionary<long, V> points, List<long[]> segments)
        {
            double da = Offset(a, level);
            double db = Offset(b, level);
            double dc = Offset(c, level);
            if (double.IsNaN(da) || double.IsNaN(db) || double.IsNaN(dc))
                return;
            long e0 = 0;
            long e1 = 0;
            int found = 0;
            if ((da < 0) != (db < 0))
                Cross(a, b, da, db, points, ref e0, ref e1, ref found);
            if ((db < 0) != (dc < 0))
                Cross(b, c, db, dc, points, ref e0, ref e1, ref found);
            if ((dc < 0) != (da < 0))
                Cross(c, a, dc, da, points, ref e0, ref e1, ref found);
            if (found == 2)
                segments.Add(new long[] { e0, e1 });
        }

        private void Cross(int p, int q, double dp, double dq, Dictionary<long, V> points, ref long e0, ref long e1, ref int found)
        {
            int lo = Math.Min(p, q);
            int hi = Math.Max(p, q);
            long edge = lo * ((long)m_columns * m_rows) + hi;
            if (!points.ContainsKey(edge))
            {
                T np = Node(p);
                T nq = Node(q);
                double t = dp / (dp - dq);
                points.Add(edge, new V(np.X + t * (nq.X - np.X), np.Y + t * (nq.Y - np.Y)));
            }
            if (found == 0)
                e0 = edge;
            else
                e1 = edge;
            found++;
        }
    }
}
