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
        internal IDisposable m_texture;
        internal int m_iTextureGraphicsBufferAllocationIndex = -1;

        internal int J
        {
            get { return m_tmpInternalImgIdxForNativeChart; }
            set { m_tmpInternalImgIdxForNativeChart = value; }
        }

        internal int F
        {
            get { return m_image != null ? m_image.Width : m_iWidth; }
        }

        internal int H
        {
            get { return m_image != null ? m_image.Height : m_iHeight; }
        }

        internal void RecreateTexture()
        {
            DestroyImageInNativeChart();
        }

        /// <summary>The owning fill's theme changed; the bitmap fill takes no theme, so nothing changes.</summary>
        internal bool OnThemeChanged(Fill owner)
        {
            return false;
        }

        internal static BitmapFill Copy(BitmapFill source, bool ignoreTheme)
        {
            return Export(source, false);
        }

        internal static BitmapFill GetCopyOf(BitmapFill source, bool copyAll)
        {
            return Export(source, false);
        }

        internal static BitmapFill FJC(BitmapFill source, bool ignoreTheme)
        {
            return Export(source, false);
        }

        internal static BitmapFill VXB(BitmapFill source, object mode)
        {
            return Export(source, false);
        }
    }
}
