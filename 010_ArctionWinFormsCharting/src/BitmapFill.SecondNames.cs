using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The bitmap fill's texture, image size and copies under the names the chart's and the series' drawing code use
    /// (written for this build from those callers): J the engine texture of the image (the cached image index),
    /// F and H the image's width and height, m_texture a texture the series keep of it, RecreateTexture drops the
    /// texture (the next frame makes it again), and the copies (Copy, GetCopyOf, FJC, VXB) are exports of the fill
    /// with a copy of its image.
    /// </summary>
    public partial class BitmapFill
    {
        internal static BitmapFill VXB(BitmapFill source, object mode)
        {
            return Export(source, false);
        }
    }
}
