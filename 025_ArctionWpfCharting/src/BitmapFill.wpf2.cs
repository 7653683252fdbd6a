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

        /// <summary>The engine texture made of the image (-1 while none), also OM and cjkkd (Fill.XY.cs).</summary>
        internal int m_iImage { get { return m_iTexture; } set { m_iTexture = value; } }
        internal int m_iRenderingEngineID { get { return m_iTexture; } set { m_iTexture = value; } }
    }
}
