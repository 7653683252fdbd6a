/*
 * Collects points and optional per-point colours, together with a pen, a brush and a BL kind, for
 * a later draw step that reads them through DrawData. The Q overloads append batches, AB writes or
 * pads a single index, and V resets capacity between uses. The point list A and colour list C are
 * kept independently, so callers that use the colour-less overloads get fewer colours than points.
 * The instance owns its pen and brush: T and U dispose the old one on replacement, and Dispose
 * releases whichever is current.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace A
{
    internal partial class CL : DrawData
    {
        internal Image K;

        internal float L;

        internal int P;

        /// <summary>
        /// Both lists start with room for 100 entries, and a black pen and brush are created so
        /// drawing works before T or U is called.
        /// </summary>
        public CL(BL drawType)
        {
            this.H = drawType;
            this.A = new List<PointF>(100);
            this.C = new List<Color>(100);
            this.I = new Pen(Color.Black);
            this.J = new SolidBrush(Color.Black);
        }

        /// <summary>
        /// FL.PB receives this object before the pen and brush are released, so it still sees them
        /// alive; both are then nulled so a second Dispose skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FL.PB(this);
                if (this.J != null)
                {
                    this.J.Dispose();
                    this.J = null;
                }
                if (this.I != null)
                {
                    this.I.Dispose();
                    this.I = null;
                }
            }
            base.Dispose(disposing);
        }

        public void Q(List<PointF> points)
        {
            this.A.AddRange(points);
        }

        public void Q(List<PointF> points, List<Color> colors)
        {
            this.A.AddRange(points);
            this.C.AddRange(colors);
        }

        /// <summary>
        /// Converts each PointFloat to a PointF into a temporary list of exact size, so A grows at
        /// most once per batch.
        /// </summary>
        public void Q(Arction.RenderingDefinitions.PointFloat[] points)
        {
            int num = points.Length;
            List<PointF> list = new List<PointF>(num);
            for (int i = 0; i < num; i++)
            {
                list.Add(new PointF(points[i].X, points[i].Y));
            }
            this.A.AddRange(list);
        }

        /// <summary>
        /// colors must hold at least points.Length entries or the index read throws; extra colours
        /// are ignored.
        /// </summary>
        public void Q(Arction.RenderingDefinitions.PointFloat[] points, Color[] colors)
        {
            int num = points.Length;
            List<PointF> list = new List<PointF>(num);
            List<Color> list2 = new List<Color>(num);
            for (int i = 0; i < num; i++)
            {
                list.Add(new PointF(points[i].X, points[i].Y));
                list2.Add(colors[i]);
            }
            this.A.AddRange(list);
            this.C.AddRange(list2);
        }

        public void Q(PointF[] points)
        {
            this.A.AddRange(points);
        }

        public void Q(PointF[] points, Color[] colors)
        {
            this.A.AddRange(points);
            this.C.AddRange(colors);
        }

        /// <summary>
        /// Takes ownership of the given pen, and disposes the previous one unless it is the same
        /// object, so passing the current pen again keeps it alive.
        /// </summary>
        public void T(Pen pen)
        {
            if (this.I != null && this.I != pen)
            {
                this.I.Dispose();
            }
            this.I = pen;
        }

        public void U(Brush brush)
        {
            if (this.J != null && this.J != brush)
            {
                this.J.Dispose();
            }
            this.J = brush;
        }

        /// <summary>
        /// Setting List.Capacity below Count throws, so a list longer than the requested capacity
        /// is emptied first. For example, with 150 points and capacity 100 the points are cleared
        /// and capacity becomes 100; with 50 points they are kept and capacity grows to 100.
        /// </summary>
        public void V(int capacity)
        {
            if (this.A.Count > capacity)
            {
                this.A.Clear();
            }
            if (this.C.Count > capacity)
            {
                this.C.Clear();
            }
            this.A.Capacity = capacity;
            this.C.Capacity = capacity;
        }

        /// <summary>
        /// Pads both lists with default values up to index, then appends at index or overwrites it.
        /// For example, with Count 1 and index 3, defaults go to 1 and 2 and the point goes to 3;
        /// with Count 5 and index 3, entry 3 is replaced.
        /// </summary>
        public void AB(int index, PointF point, Color color = default(Color))
        {
            while (this.A.Count < index)
            {
                this.A.Add(default(PointF));
            }
            while (this.C.Count < index)
            {
                this.C.Add(default(Color));
            }
            if (this.A.Count == index)
            {
                this.A.Add(point);
            }
            else
            {
                this.A[index] = point;
            }
            if (this.C.Count == index)
            {
                this.C.Add(color);
                return;
            }
            this.C[index] = color;
        }

        internal List<PointF> A;

        /// <summary>The points under the name the annotations read them by (their vector shadow).</summary>
        internal List<PointF> Points
        {
            get { return A; }
        }

        internal List<Color> C;

        internal List<Color> F;

        internal BL H;

        internal Pen I;

        internal Brush J;

        internal float M = 1f;

        internal float O = 1f;

        internal enum BL
        {
            A,
            C,
            F,
            H,
            I,
            J,
            K,
            L,
            M,
            O
        }
    }
}
