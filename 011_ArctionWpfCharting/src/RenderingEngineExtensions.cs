// The legend icon drawing keeps a line style's joint (cjkkw, the engine's LineJointMitering) in locals it types with
// these two names.
global using LineJointMode = Arction.RenderingDefinitions.LineJointMitering;
global using HardEdgesMode = Arction.RenderingDefinitions.LineJointMitering;

// Written from its callers: the chart's classes ask the rendering engine (m_rd) to measure a GDI+ text, to make a
// texture of a GDI+ image and to draw transparent 3D surfaces without ordering; 006's engine takes none of these (it
// measures its own fonts, takes bitmap data, and has render states only). These measure with GDI+, hand the image's
// pixels to the engine as bitmap data, and set the depth writes around the transparent surfaces.
using System.Drawing;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal static class RenderingEngineExtensions
    {
        static readonly object s_measureLock = new object();
        static Bitmap s_measureBitmap;
        static Graphics s_measureGraphics;

        /// <summary>The pixel rectangle (at the origin) a text takes in a GDI+ font.</summary>
        internal static Rectangle MeasureText(this IRenderingEngine engine, string text, Font font)
        {
            if (string.IsNullOrEmpty(text) || font == null)
            {
                return Rectangle.Empty;
            }
            lock (s_measureLock)
            {
                if (s_measureGraphics == null)
                {
                    s_measureBitmap = new Bitmap(1, 1);
                    s_measureGraphics = Graphics.FromImage(s_measureBitmap);
                }
                SizeF size = s_measureGraphics.MeasureString(text, font);
                return Rectangle.Ceiling(new RectangleF(0, 0, size.Width, size.Height));
            }
        }

        /// <summary>The axes' name of MeasureText.</summary>
        internal static Rectangle FJ(this IRenderingEngine engine, string text, Font font)
        {
            return MeasureText(engine, text, font);
        }

        /// <summary>
        /// A texture of a GDI+ image at an alpha level (0..255); -1 without an image. The callers' last argument is
        /// always false.
        /// </summary>
        internal static int CreateTexture(this IRenderingEngine engine, Image image, int alphaLevel, bool p2)
        {
            if (image == null)
            {
                return -1;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return engine.CreateTexture(new WpfBitmapData(stream), alphaLevel);
            }
        }

        /// <summary>
        /// Line draw data without the joint flags (the callers' shorter form): end joints allowed, no forced begin joint,
        /// as most of the drawing passes them.
        /// </summary>
        internal static DrawData MakeLineDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias antialias, int color, LineJointMitering jointMitering)
        {
            return engine.MakeLineDrawData(points, separateLines, width, linePattern, patternScale, antialias, color, jointMitering, true, false);
        }

        /// <summary>Triangle draw data made new (the engine fills a reference; the callers take the result).</summary>
        internal static DrawData MakeTriangleDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat[] points, ColorRD color, bool clockwise)
        {
            DrawData drawData = null;
            engine.MakeTriangleDrawData(ref drawData, points, color, clockwise);
            return drawData;
        }

        internal static DrawData MakeTriangleDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat[] points, ColorRD[] colors, bool clockwise)
        {
            DrawData drawData = null;
            engine.MakeTriangleDrawData(ref drawData, points, colors, clockwise);
            return drawData;
        }

        internal static DrawData MakeTriangleDrawData(this IRenderingEngine engine, Arction.RenderingDefinitions.PointFloat[] points, int color, bool clockwise)
        {
            DrawData drawData = null;
            engine.MakeTriangleDrawData(ref drawData, points, color, clockwise);
            return drawData;
        }

        /// <summary>
        /// Before transparent surfaces drawn without ordering (shader approximation): they blend and write no depth, so
        /// none hides another. Without the approximation the states stay as the caller sets them.
        /// </summary>
        internal static void PrepareRenderWithBlendOIT(this IRenderingEngine engine, RectangleRD area, bool shaderApproximation)
        {
            if (shaderApproximation)
            {
                engine.SetRenderState(RenderState.AlphaBlendEnable, true);
                engine.SetRenderState(RenderState.ZWriteEnable, false);
            }
        }

        /// <summary>After the transparent surfaces: depth writes on again.</summary>
        internal static void RestoreFromBlendOITRendering(this IRenderingEngine engine)
        {
            engine.SetRenderState(RenderState.ZWriteEnable, true);
        }

        /// <summary>
        /// Transparent triangles ordered from the camera: the engine draws draw data in the order it holds its
        /// triangles and offers no reordering, so they are drawn as they are.
        /// </summary>
        internal static void Order3DTriangles(this IRenderingEngine engine, DrawData triangles, SharpDX.Vector3 cameraLocation)
        {
            // IRenderingEngine has no member that reorders a draw data's triangles, so they keep the engine's order.
        }

        /// <summary>
        /// The block series' rectangles, all of them (seriesIndex below 0) or those of one series (the chart's
        /// multi-series pass draws them series by series).
        /// </summary>
        internal static void RenderRectangles(this IRenderingEngine engine, System.Collections.Generic.List<double[,]> rectangles,
            System.Collections.Generic.List<ColorRD> colors, System.Collections.Generic.List<double[]> factorCoeff,
            System.Collections.Generic.List<RectType[]> rectTypes, System.Collections.Generic.List<RectangleRD> clipRects,
            System.Collections.Generic.List<DrawData> clipAreas, ColorRD stencilClearColor, DrawData fill, ref DrawData drawData, int seriesIndex)
        {
            if (seriesIndex < 0)
            {
                engine.RenderRectangles(rectangles, colors, factorCoeff, rectTypes, clipRects, clipAreas, stencilClearColor, fill, ref drawData);
                return;
            }
            engine.RenderRectangles(new System.Collections.Generic.List<double[,]> { rectangles[seriesIndex] },
                new System.Collections.Generic.List<ColorRD> { colors[seriesIndex] },
                new System.Collections.Generic.List<double[]> { factorCoeff[seriesIndex] },
                new System.Collections.Generic.List<RectType[]> { rectTypes[seriesIndex] },
                new System.Collections.Generic.List<RectangleRD> { clipRects[seriesIndex] },
                new System.Collections.Generic.List<DrawData> { clipAreas[seriesIndex] }, stencilClearColor, fill, ref drawData);
        }

        /// <summary>025's text measuring delegate (a GDI+ font) taken from the engine: as MeasureText.</summary>
        internal static Rectangle MeasureString(this IRenderingEngine engine, string text, Font font)
        {
            return MeasureText(engine, text, font);
        }
    }
}
