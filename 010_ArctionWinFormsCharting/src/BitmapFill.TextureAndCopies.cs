using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from the chart's callers: the texture the chart makes of the image (J, released through the chart
    /// as the polygon series does), the image size the chart draws it with (F, H), and copies under their other
    /// names.
    /// </summary>
    public partial class BitmapFill
    {
        /// <summary>Texture of the image in the rendering engine; -1 when none is made.</summary>
        [NonSerialized]
        internal int m_iTextureGraphicsBufferAllocationIndex = -1;

        /// <summary>A texture object of an older drawing path; none in this build.</summary>
        [NonSerialized]
        internal IDisposable m_texture;

        internal int J
        {
            get { return m_iTextureGraphicsBufferAllocationIndex; }
            set { m_iTextureGraphicsBufferAllocationIndex = value; }
        }

        /// <summary>Width and height of the image in pixels.</summary>
        internal int F
        {
            get { return m_image != null ? m_image.Width : m_iWidth; }
        }

        internal int H
        {
            get { return m_image != null ? m_image.Height : m_iHeight; }
        }

        /// <summary>Releases the texture, so that the chart makes it again from the image.</summary>
        internal void RecreateTexture()
        {
            if (m_iTextureGraphicsBufferAllocationIndex >= 0)
                ExtensionsClass.BC(m_chart, ref m_iTextureGraphicsBufferAllocationIndex);
            m_iTextureGraphicsBufferAllocationIndex = -1;
        }

        /// <summary>Attaches the bitmap fill to its fill after the theme or the fill changed.</summary>
        internal bool OnThemeChanged(Fill owner)
        {
            return YEC(owner);
        }

        /// <summary>Copies (the image is cloned, except for FJC's copies that may share it).</summary>
        internal static BitmapFill Copy(BitmapFill source, bool ignoreTheme)
        {
            return Export(source, false);
        }

        internal static BitmapFill GetCopyOf(BitmapFill source, bool copyAll)
        {
            return Export(source, false);
        }

        internal static BitmapFill VXB(BitmapFill source, bool copyAll)
        {
            return Export(source, false);
        }

        internal static BitmapFill FJC(BitmapFill source, bool shareImage)
        {
            return Export(source, shareImage);
        }
    }
}
