// Written from its callers (025's persistent series layer keeps a bitmap copy of its texture for a device reset).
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
    }
}
