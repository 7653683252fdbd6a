// Written from its callers (025's persistent series layer keeps a bitmap copy of its texture for a device reset; 011's
// block series drawing draws the engine's multi-series draw data one series at a time, or all with index -1; the
// main control makes textures of GDI+ images: map backgrounds and bitmap fills).
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    internal static partial class RendererQueries
    {
        /// <summary>A bitmap copy of a texture: the engine gives no read-back of its textures, so there is none.</summary>
        internal static System.Drawing.Bitmap CreateBitmapFromTexture(this IRenderingEngine engine, int texture)
        {
            return null;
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

        /// <summary>A texture of a GDI+ image (its pixels as the engine's bitmap data); -1 without an image.</summary>
        internal static int CreateTexture(this IRenderingEngine engine, System.Drawing.Image image, int alphaLevel)
        {
            if (image == null)
            {
                return -1;
            }
            return engine.CreateTexture(new BitmapDataWinForms(image), alphaLevel);
        }
    }
}
