/*
 * Holds one batch of GDI+ geometry for the renderer. It has a draw type that picks the drawing
 * method, lists of points and per-point colors, and a pen and brush. Callers fill the lists
 * through the AddPoints overloads or by index with SetValues. SetCapacity can presize or reset the
 * lists. Disposal is delegated to RenderDeviceGDIPlus.DisposeDrawData.
 */
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting.Gdi
{
    internal class DrawDataGdi : Arction.RenderingEngine.DrawData
    {
        /// <summary>
        /// Draw data type specifies which drawing method to use.
        /// </summary>
        internal enum DDType
        {
            Points = 0,
            CustomColoredPoints = 1, // For colored spectral
            PointsColored = 2, // For 3D spectral - surface plot
            LineList = 3,
            LineStrip = 4,
            TriangleList = 5,
            RectList = 6,
            Polygon = 7,
            PolygonListFixed = 8, // For 3D series.
            Texture = 9
        }

        /// <summary>
        /// The colored AddPoints overloads and SetValues keep m_colors index-aligned with m_points.
        /// The point-only overloads append to m_points alone, so the two lengths can differ.
        /// </summary>
        internal List<PointF> m_points;
        internal List<Color> m_colors;
        internal List<Color> m_customcolors;
        internal DDType m_ddType;
        internal float m_fPointWidth = 1.0f;
        internal float m_fPointHeight = 1.0f;
        internal Pen m_pen;
        internal Brush m_brush;

        internal Image m_bitmap;
        internal float m_fBitmapAngle;

        // for polygons etc
        internal int m_iFixedPolygonPointCountPerPolygon;

        /// <summary>
        /// Both lists start with room for 100 items, and the pen and brush default to black. A
        /// batch therefore has a pen and brush even if SetPen or SetBrush is never called.
        /// </summary>
        public DrawDataGdi(DDType ddType)
        {
            m_ddType = ddType;
            m_points = new List<PointF>(100);
            m_colors = new List<Color>(100);
            m_pen = new Pen(Color.Black);
            m_brush = new SolidBrush(Color.Black);
        }

        /// <summary>
        /// Hands this instance to RenderDeviceGDIPlus.DisposeDrawData whatever the value of the
        /// disposing flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RenderDeviceGDIPlus.DisposeDrawData(this);
        }

        public void AddPoints(List<PointF> points)
        {
            m_points.AddRange(points);
        }

        public void AddPoints(List<PointF> points, List<Color> colors)
        {
            m_points.AddRange(points);
            m_colors.AddRange(colors);
        }

        public void AddPoints(PointFloat[] points)
        {
            int count = points.Length;
            List<PointF> pts = new List<PointF>(count);
            for (int i = 0; i < count; i++)
            {
                pts.Add(new PointF(points[i].X, points[i].Y));
            }
            m_points.AddRange(pts);
        }

        internal void AddPoints(Arction.RenderingDefinitions.PointFloat[] points)
        {
            int count = points.Length;
            List<PointF> pts = new List<PointF>(count);
            for (int i = 0; i < count; i++)
            {
                pts.Add(new PointF(points[i].X, points[i].Y));
            }
            m_points.AddRange(pts);
        }

        /// <summary>
        /// Reads colors[i] for each point, so colors needs at least as many entries as points.
        /// Extra colors are ignored.
        /// </summary>
        public void AddPoints(PointFloat[] points, Color[] colors)
        {
            int count = points.Length;
            List<PointF> pts = new List<PointF>(count);
            List<Color> cols = new List<Color>(count);
            for (int i = 0; i < count; i++)
            {
                pts.Add(new PointF(points[i].X, points[i].Y));
                cols.Add(colors[i]);
            }
            m_points.AddRange(pts);
            m_colors.AddRange(cols);
        }

        public void AddPoints(PointF[] points)
        {
            m_points.AddRange(points);
        }

        public void AddPoints(PointF[] points, Color[] colors)
        {
            m_points.AddRange(points);
            m_colors.AddRange(colors);
        }

        /// <summary>
        /// Replaces only the reference; the previous pen is not disposed here.
        /// </summary>
        public void SetPen(Pen p)
        {
            m_pen = p;
        }

        public void SetBrush(Brush b)
        {
            m_brush = b;
        }

        /// <summary>
        /// Reserves space for specified amount of items.
        /// </summary>
        /// <param name="size">Number of items.</param>
        public void SetCapacity(int size)
        {
            // List<T>.Capacity throws when set below Count, so a list holding more than size items
            // is cleared entirely rather than trimmed. For example, 150 points with size 100
            // leaves 0 points and capacity 100, while 80 points keep their items. Each list is
            // checked on its own.
            if (m_points.Count > size)
            {
                m_points.Clear();
            }
            if (m_colors.Count > size)
            {
                m_colors.Clear();
            }
            m_points.Capacity = size;
            m_colors.Capacity = size;
        }

        public void SetValues(int i, PointF coords, Color color = new Color())
        {
            // Pads both lists with default entries up to index i so the value can be placed at i.
            // With 2 points and i = 5, points 2 to 4 become (0,0) and the new point is appended as
            // index 5. An omitted color stays as the default Color.
            while (m_points.Count < i)
            {
                m_points.Add(new PointF());
            }
            while (m_colors.Count < i)
            {
                m_colors.Add(new Color());
            }

            // Appends when i equals the count and overwrites the existing slot otherwise. A
            // negative i skips the padding and fails in the indexer with
            // ArgumentOutOfRangeException. After a successful call, both lists hold at least i + 1
            // entries.
            if (m_points.Count == i)
            {
                m_points.Add(coords);
            }
            else
            {
                m_points[i] = coords;
            }
            if (m_colors.Count == i)
            {
                m_colors.Add(color);
            }
            else
            {
                m_colors[i] = color;
            }
        }
    }
}
