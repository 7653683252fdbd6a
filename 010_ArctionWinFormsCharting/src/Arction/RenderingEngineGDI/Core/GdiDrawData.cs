using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// Geometry the GDI device draws, written for this build from the engine's and the device's use: a list of
    /// points with one colour each, read by the kind of store (triangles, a polyline, separate segments, a rotated
    /// gradient rectangle, a bitmap at each point, or an image laid on three corners), with an optional brush and pen.
    /// </summary>
    internal class GdiDrawData : DrawData
    {
        internal enum DataStore
        {
            TriangleList,
            LineStrip,
            LineList,
            Rectangle,
            BitmapMeshDrawData,
            List,
            Polygon,
            /// <summary>The texture laid with its first pixel on Points[0], its first row ending on Points[1] and its
            /// last row starting on Points[2].</summary>
            Image
        }

        internal DataStore Store;
        internal List<PointF> Points = new List<PointF>();
        internal List<Color> Colors = new List<Color>();
        internal Brush Brush;
        internal Pen Pen;
        internal float Width;
        internal float Height;
        internal GdiTexture Texture;
        internal RectangleF Rectangle;
        internal double Angle;
        internal List<GdiDrawData> Items;

        internal GdiDrawData(DataStore store)
        {
            Store = store;
        }

        /// <summary>
        /// Makes room for triangleCount triangles (three points each), all at the origin and transparent.
        /// </summary>
        internal void Allocate(int triangleCount)
        {
            Points.Clear();
            Colors.Clear();
            for (int i = 0; i < triangleCount * 3; i++)
            {
                Points.Add(PointF.Empty);
                Colors.Add(Color.Transparent);
            }
        }

        /// <summary>
        /// Several stores drawn one after the other as one draw data (a line with its arrow tips).
        /// </summary>
        internal static GdiDrawData Of(List<GdiDrawData> items)
        {
            GdiDrawData dd = new GdiDrawData(DataStore.List);
            dd.Items = items;
            return dd;
        }

        internal void Set(int index, PointF point, Color color)
        {
            Points[index] = point;
            Colors[index] = color;
        }

        /// <summary>
        /// One point per center (a bitmap is drawn at each).
        /// </summary>
        internal void InitPoints(PointFloat[] centers)
        {
            Points.Clear();
            Colors.Clear();
            foreach (PointFloat center in centers)
            {
                Points.Add(new PointF(center.X, center.Y));
                Colors.Add(Color.White);
            }
        }

        /// <summary>
        /// A copy with its own points, colours, brush, pen and items (the texture is shared: the engine's container
        /// owns it).
        /// </summary>
        public override DrawData Copy()
        {
            return new GdiDrawData(Store)
            {
                Points = new List<PointF>(Points),
                Colors = new List<Color>(Colors),
                Brush = Brush == null ? null : (Brush)Brush.Clone(),
                Pen = Pen == null ? null : (Pen)Pen.Clone(),
                Width = Width,
                Height = Height,
                Texture = Texture,
                Rectangle = Rectangle,
                Angle = Angle,
                Items = Items == null ? null : Items.ConvertAll(item => (GdiDrawData)item.Copy())
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (Brush != null)
            {
                Brush.Dispose();
                Brush = null;
            }
            if (Pen != null)
            {
                Pen.Dispose();
                Pen = null;
            }
            if (Items != null)
            {
                foreach (GdiDrawData item in Items)
                    item.Dispose();
                Items = null;
            }
            base.Dispose(disposing);
        }
    }
}
