// Written from its callers (the chart's drawing code): the bitmap fill's image, tint, alpha and engine texture under
// the other names the code reads them by, over the values the fill keeps.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class BitmapFill
    {
        internal Image m_bitmap { get { return m_image; } set { m_image = value; } }
        internal int m_iImageAlpha { get { return m_btImageAlpha; } set { m_btImageAlpha = (byte)value; } }

        /// <summary>The engine texture made of the image (-1 while none), .</summary>
        internal int OM { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int cjkkd { get { return m_iTexture; } set { m_iTexture = value; } }
        internal ColorRD cjkjz { get { return m_imageTintColor; } set { m_imageTintColor = value; } }
        internal int m_iImage { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int m_iRenderingEngineID { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int m_iImageLicensedHandle { get { return m_iTexture; } set { m_iTexture = value; } }

        /// <summary>The image's size in pixels and its tint as the textured rectangle is drawn with them.</summary>
        internal int LM { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int MM { get { return m_iImageHeight; } set { m_iImageHeight = value; } }
        internal int fOffsetX { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int fOffsetY { get { return m_iImageHeight; } set { m_iImageHeight = value; } }
        internal int bitmapWidth { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int bitmapHeight { get { return m_iImageHeight; } set { m_iImageHeight = value; } }
        internal ColorRD fCoeff { get { return m_imageTintColor; } set { m_imageTintColor = value; } }
        internal ColorRD m_colorTint { get { return m_imageTintColor; } set { m_imageTintColor = value; } }
        internal ColorRD m_colLight { get { return m_imageTintColor; } set { m_imageTintColor = value; } }
        internal int cjkkb { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int cjkka { get { return m_iImageHeight; } set { m_iImageHeight = value; } }
        internal int m_fFillScaleX { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int m_fFillScaleY { get { return m_iImageHeight; } set { m_iImageHeight = value; } }
        internal int m_iRepeatX { get { return m_iImageWidth; } set { m_iImageWidth = value; } }
        internal int m_iRepeatY { get { return m_iImageHeight; } set { m_iImageHeight = value; } }

        /// <summary>The image as the engine makes a texture of it (null without an image).</summary>
        internal IBitmapData cjkke
        {
            get
            {
                if (m_image == null)
                    return null;
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    m_image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    stream.Position = 0;
                    return new WpfBitmapData(stream);
                }
            }
        }

        /// <summary>A copy of a bitmap fill (Clone; qkoyn copies the image too).</summary>
        internal static BitmapFill DRC(BitmapFill source, bool bCopyBitmapObject) { return Clone(source, bCopyBitmapObject); }
        internal static BitmapFill qkoyn(BitmapFill source) { return Clone(source, false); }

        /// <summary>Lets go of the handle kept for the image.</summary>
        internal void ReleaseCachedImage()
        {
            if (CachedHandle != null)
            {
                CachedHandle.Dispose();
                CachedHandle = null;
            }
        }
    }
}
