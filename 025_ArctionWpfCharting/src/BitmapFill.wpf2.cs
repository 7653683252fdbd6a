// Written from its callers (the chart's drawing code): the bitmap fill's image, tint, alpha and engine texture under
// the other names the code reads them by, over the values the fill keeps.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class BitmapFill
    {
        internal Image m_bitmap { get { return m_image; } set { m_image = value; } }
        internal ColorRD cjkjz { get { return m_imageTintColor; } set { m_imageTintColor = value; } }
        internal int m_iImageAlpha { get { return m_btImageAlpha; } set { m_btImageAlpha = (byte)value; } }

        /// <summary>The engine texture made of the image (-1 while none).</summary>
        internal int OM { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int m_iImage { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int m_iRenderingEngineID { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int cjkkd { get { return m_iTexture; } set { m_iTexture = value; } }
    }
}
