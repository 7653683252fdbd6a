// Written from its callers: 012's 3D series, models and annotations ask their own Direct3D 9 renderer (012's A.JJ,
// not part of this assembly) for its limits, its device and a few geometry buffers through the chart's m_rd. In this
// assembly m_rd is the chart's rendering engine, which draws the 3D items from their own draw data; these answer
// 012's questions for it. 012's property reads (CC, OE, NE, TD, RequiresPowerOfTwoTextures) are called as methods.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting
{
    internal static partial class RendererQueries
    {
        /// <summary>Whether 32-bit triangle indices are supported (the engine takes them).</summary>
        internal static bool CC(this IRenderingEngine engine)
        {
            // The engines take 32-bit (int) indices for every mesh and triangle list.
            return true;
        }

        /// <summary>Largest number of indices one draw takes (the engine splits nothing: no limit).</summary>
        internal static int OE(this IRenderingEngine engine)
        {
            return int.MaxValue;
        }

        /// <summary>The index size the engine takes (32-bit, WI.B: it takes any count, OE): the surfaces keep their uint indices.</summary>
        internal static A.WI NE(this IRenderingEngine engine)
        {
            return A.WI.B;
        }

        /// <summary>012's Direct3D 9 device (the engine has none to hand out).</summary>
        internal static SharpDX.Direct3D9.Device TD(this IRenderingEngine engine)
        {
            // This assembly's engines keep their device to themselves (012's own Direct3D 9 renderer is not built).
            return null;
        }

        /// <summary>Whether textures must have power-of-two sizes (they need not).</summary>
        internal static bool RequiresPowerOfTwoTextures(this IRenderingEngine engine)
        {
            // The engines make textures of any size from the image given.
            return false;
        }

        /// <summary>The vertex buffer of a surface's primitives (a new handle, the old one disposed).</summary>
        internal static A.PD PK(this IRenderingEngine engine, A.PD previous, A.DJ container, bool dynamic)
        {
            if (previous != null)
            {
                previous.Dispose();
            }
            return container != null ? new A.PD() : null;
        }

        /// <summary>The index buffer of a surface's primitives (a new handle, the old one disposed).</summary>
        internal static A.QD QK(this IRenderingEngine engine, A.QD previous, A.DJ container, bool dynamic)
        {
            if (previous != null)
            {
                previous.Dispose();
            }
            return container != null ? new A.QD() : null;
        }

        /// <summary>012's 3D annotation's target crosshair lines (world positions, in pairs).</summary>
        internal static A.LineCollection3D Lines3D(this IRenderingEngine engine, Vector3[] positions, bool lineList, LineStyle lineStyle)
        {
            return new A.LineCollection3D(positions, lineStyle);
        }

        /// <summary>012's 3D pie annotation's crosshair lines (screen positions).</summary>
        internal static RenderedLines RenderLines(this IRenderingEngine engine, PointFloat[] points, bool lineList, LineStyle lineStyle, bool closed, bool antialias)
        {
            return new RenderedLines(points, lineStyle);
        }

        /// <summary>Size of a text in a WinForms font, measured with GDI+.</summary>
        internal static RectangleRD MeasureString(this IRenderingEngine engine, string text, System.Drawing.Font font)
        {
            if (string.IsNullOrEmpty(text) || font == null)
            {
                return new RectangleRD(0, 0, 0, 0);
            }
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                System.Drawing.SizeF size = graphics.MeasureString(text, font);
                return new RectangleRD(0, 0, size.Width, size.Height);
            }
        }

        /// <summary>
        /// Builds (again) the draw data of a screen-space triangle strip (the 3D data cursor's value indicators): the
        /// points' X and Y in pixels, one colour.
        /// </summary>
        internal static void MakeTriangleStripDrawData(this IRenderingEngine engine, ref DrawData drawData, PointFloat3D[] points, int color)
        {
            if (drawData != null)
            {
                drawData.DisposeDrawData();
                drawData = null;
            }
            if (points == null || points.Length < 3)
                return;
            List<Arction.RenderingDefinitions.PointFloat> triangles = new List<Arction.RenderingDefinitions.PointFloat>();
            for (int i = 2; i < points.Length; i++)
            {
                // Strip triangles alternate their winding; each is emitted in the order of the strip.
                triangles.Add(new Arction.RenderingDefinitions.PointFloat(points[i - 2].X, points[i - 2].Y));
                triangles.Add(new Arction.RenderingDefinitions.PointFloat(points[i - 1].X, points[i - 1].Y));
                triangles.Add(new Arction.RenderingDefinitions.PointFloat(points[i].X, points[i].Y));
            }
            engine.MakeTriangleDrawData(ref drawData, triangles.ToArray(), color, true);
        }

        /// <summary>Builds (again) the draw data of 3D lines (world coordinates).</summary>
        internal static void UpdateLineDrawData3D(this IRenderingEngine engine, ref DrawData drawData, Vector3[] points, bool separateLines, float width,
            LineOptimization optimization, LinePattern pattern, int patternScale, LineAntialias antialias, ColorRD color, LineJointMitering mitering)
        {
            if (drawData != null)
            {
                drawData.DisposeDrawData();
                drawData = null;
            }
            if (points == null || points.Length < 2)
                return;
            drawData = engine.MakeLineDrawData3D(points, separateLines, width, optimization, pattern, patternScale, antialias, color, mitering);
        }
    }
}
