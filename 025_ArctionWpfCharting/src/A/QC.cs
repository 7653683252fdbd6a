// Written from its callers (TC, which names it PrimitivePaintObject, and the chart's GDI paint path, which names it
// A.QC): one primitive packet for the GDI painter: its kind, its vertices, colours, pen, brush and image. It is draw
// data, as 011's twin fxpqn is, so the chart releases its packets with DrawData.Dispose.
global using PrimitivePaintObject = A.QC;
global using GLFigure = A.QC;
global using Graphics2DGL = A.QC;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace A
{
    internal class QC : Arction.RenderingEngine.DrawData
    {
        /// <summary>What the vertices of a packet make.</summary>
        internal enum PrimitiveType
        {
            /// <summary>The image drawn centred at each vertex.</summary>
            Images,
            /// <summary>An ellipse of ImageW by ImageH at each vertex (per-vertex colours when there is one per vertex).</summary>
            Circles,
            /// <summary>An ellipse at each vertex in the vertex's colour.</summary>
            CirclesGradient,
            /// <summary>Separate segments (vertex pairs), each in its own colour.</summary>
            LinesGradient,
            /// <summary>Separate segments (vertex pairs) with the pen.</summary>
            LinesGradient2Point,
            /// <summary>A connected line with the pen.</summary>
            Line,
            /// <summary>Polygons of NeighbourColorAmount vertices each.</summary>
            NeighbourPolygons,
            /// <summary>One filled polygon.</summary>
            Polygon,
            /// <summary>Rectangles given by opposite corners (vertex pairs).</summary>
            Rectangles,
            /// <summary>A triangle list.</summary>
            Triangles,
        }

        internal QC(PrimitiveType type)
        {
            PaintType = type;
        }

        /// <summary>The kinds under the names of the chart's 3D and surface drawing (GLFigure).</summary>
        internal enum GLPrimitive
        {
            Triangles,
            LineLoops,
        }

        internal QC(GLPrimitive type)
            : this(type == GLPrimitive.Triangles ? PrimitiveType.Triangles : PrimitiveType.Line)
        {
        }

        /// <summary>What the wireframe drawing builds (Graphics2DGL): filled triangle batches.</summary>
        internal enum GRPHCS_ENUM
        {
            COMPUTE_BATCH_SIZE,
        }

        internal QC(GRPHCS_ENUM mode)
            : this(PrimitiveType.Triangles)
        {
        }

        internal List<PointF> Positions2D
        {
            get { return Vertices; }
            set { Vertices = value ?? new List<PointF>(); }
        }

        internal Brush m_brushColorFill
        {
            get { return Brush; }
            set { Brush = value; }
        }

        internal void SetPositions(Arction.RenderingDefinitions.PointFloat[] points)
        {
            Vertices.Clear();
            AddVertices(points);
        }

        internal void FillBatch(Arction.Wpf.Charting.PointFloat[] points)
        {
            AddVertices(points);
        }

        internal PrimitiveType PaintType;
        internal List<PointF> Vertices = new List<PointF>();
        /// <summary>Fill colours, one per vertex when used.</summary>
        internal List<Color> BrushCollection = new List<Color>();
        /// <summary>Line colours of LinesGradient packets.</summary>
        internal List<Color> TwoPointPrimitive;
        internal Pen Pen;
        internal Brush Brush;
        internal Image Image;
        internal float ImageW;
        internal float ImageH;
        internal float ImageRotation;
        internal int NeighbourColorAmount;

        /// <summary>The brush (the chart code's spelling).</summary>
        internal Brush J
        {
            get { return Brush; }
            set { Brush = value; }
        }

        internal void AddVertices(PointF[] points)
        {
            if (points != null)
                Vertices.AddRange(points);
        }

        internal void AddVertices(List<PointF> points)
        {
            if (points != null)
                Vertices.AddRange(points);
        }

        internal void AddVertices(Arction.Wpf.Charting.PointFloat[] points)
        {
            if (points == null)
                return;
            foreach (Arction.Wpf.Charting.PointFloat p in points)
                Vertices.Add(new PointF(p.X, p.Y));
        }

        internal void AddVertices(Arction.RenderingDefinitions.PointFloat[] points)
        {
            if (points == null)
                return;
            foreach (Arction.RenderingDefinitions.PointFloat p in points)
                Vertices.Add(new PointF(p.X, p.Y));
        }

        /// <summary>Vertices with their fill colours.</summary>
        internal void AddVertices(PointF[] points, Color[] colors)
        {
            AddVertices(points);
            AddColors(colors);
        }

        internal void AddVertices(Arction.Wpf.Charting.PointFloat[] points, Color[] colors)
        {
            AddVertices(points);
            AddColors(colors);
        }

        internal void AddVertices(Arction.RenderingDefinitions.PointFloat[] points, Color[] colors)
        {
            AddVertices(points);
            AddColors(colors);
        }

        /// <summary>Line vertices with their line colours (LinesGradient).</summary>
        internal void AddVertices(List<PointF> points, List<Color> lineColors)
        {
            AddVertices(points);
            TwoPointPrimitive = lineColors;
        }

        internal void AddVertices(Arction.RenderingDefinitions.PointFloat[] points, List<Color> lineColors)
        {
            AddVertices(points);
            TwoPointPrimitive = lineColors;
        }

        private void AddColors(Color[] colors)
        {
            if (colors != null)
                BrushCollection.AddRange(colors);
        }

        /// <summary>Releases the pen and the brush (the image belongs to its owner).</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Pen != null)
                {
                    Pen.Dispose();
                    Pen = null;
                }
                if (Brush != null)
                {
                    Brush.Dispose();
                    Brush = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
