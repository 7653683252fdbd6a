// Written from its callers (025's persistent series layer keeps a bitmap copy of its texture for a device reset; 011's
// block series drawing draws the engine's multi-series draw data one series at a time, or all with index -1; the
// main control makes textures of GDI+ images: map backgrounds and bitmap fills; 025's map regions and series take
// triangle draw data as a result; 025's map drawing copies the map texture with a GDI+ view port rectangle).
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal static partial class RendererQueries
    {
        /// <summary>A bitmap copy of a render target texture.</summary>
        internal static System.Drawing.Bitmap CreateBitmapFromTexture(this IRenderingEngine engine, int texture)
        {
            // The render target texture read back through the engine (kept for a device reset).
            if (texture < 0 || engine.IsTextureDisposed(texture))
            {
                return null;
            }
            return BitmapDataWinForms.GetImage(engine.CaptureRenderTargetToBitmap(texture));
        }

        /// <summary>
        /// The multi-series draw data of one series (all with a negative index): the engine draws the series whose render
        /// count is two or more, so the others' counts are set aside while it draws.
        /// </summary>
        internal static void RenderMultiSeriesDrawData(this IRenderingEngine engine, DrawData drawData, MultiSeriesCommonProperties properties, int seriesIndex)
        {
            if (seriesIndex < 0 || properties == null || properties.RenderCount == null)
            {
                engine.RenderMultiSeriesDrawData(drawData, properties);
                return;
            }
            int[] counts = (int[])properties.RenderCount.Clone();
            for (int i = 0; i < counts.Length; i++)
            {
                if (i != seriesIndex)
                {
                    properties.RenderCount[i] = 0;
                }
            }
            try
            {
                engine.RenderMultiSeriesDrawData(drawData, properties);
            }
            finally
            {
                System.Array.Copy(counts, properties.RenderCount, counts.Length);
            }
        }

        /// <summary>A texture of a GDI+ image (RenderingEngineExtensions' CreateTexture; the callers pass no third argument).</summary>
        internal static int CreateTexture(this IRenderingEngine engine, System.Drawing.Image image, int alphaLevel)
        {
            return engine.CreateTexture(image, alphaLevel, false);
        }

        /// <summary>Triangle draw data of the chart's points (RenderingEngineExtensions' form takes the engine's points).</summary>
        internal static DrawData MakeTriangleDrawData(this IRenderingEngine engine, PointFloat[] points, ColorRD color, bool clockwise)
        {
            return engine.MakeTriangleDrawData(points.ToRenderingEng(), color, clockwise);
        }

        /// <summary>Triangle draw data of the chart's points with a GDI+ colour per point.</summary>
        internal static DrawData MakeTriangleDrawData(this IRenderingEngine engine, PointFloat[] points, System.Drawing.Color[] colors, bool clockwise)
        {
            ColorRD[] colorsRD = new ColorRD[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colorsRD[i] = colors[i];
            }
            return engine.MakeTriangleDrawData(points.ToRenderingEng(), colorsRD, clockwise);
        }

        /// <summary>The map texture drawn with a GDI+ view port rectangle (the engine's DrawMapTexture, rectangle written back).</summary>
        internal static bool DrawMapTexture(this IRenderingEngine engine, int texture, int left, int top, int width, int height, ref System.Drawing.Rectangle rectCopy)
        {
            RectangleRD rect = rectCopy;
            bool drawn = engine.DrawMapTexture(texture, left, top, width, height, ref rect);
            rectCopy = new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            return drawn;
        }
    }
}
