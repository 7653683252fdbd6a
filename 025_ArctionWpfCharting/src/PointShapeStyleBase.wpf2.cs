// Written from its callers (the chart's drawing code, 011's and 025's): the point style's size, colours and bitmap
// texture under the other names the code reads them by, each over the one value the style keeps. The obfuscated colour
// names follow the order both halves' highlight code handles them in (fill colours 1 to 3, border, bitmap tint); the
// UI colours are the theme helpers' copies beside them.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class PointShapeStyleBase<SHAPE>
    {
        internal System.Windows.Media.Color m_color1UI;
        internal System.Windows.Media.Color m_color2UI;
        internal System.Windows.Media.Color m_colorBorderUI;

        internal double m_dWidth { get { return m_fWidth; } set { m_fWidth = (float)value; } }
        internal double m_dHeight { get { return m_fHeight; } set { m_fHeight = (float)value; } }
        internal double m_dBorderWidth { get { return m_fBorderWidth; } set { m_fBorderWidth = (float)value; } }
        internal double m_dAngle { get { return m_fAngle; } set { m_fAngle = (float)value; } }
        internal float m_dBodyThickness { get { return m_fBodyThickness; } set { m_fBodyThickness = value; } }

        internal ColorRD cjkkf { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD cjkkg { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD cjklx { get { return m_color3; } set { m_color3 = value; } }
        internal ColorRD cjklw { get { return m_colorBorder; } set { m_colorBorder = value; } }
        internal ColorRD cjkly { get { return m_colorBitmapImageTint; } set { m_colorBitmapImageTint = value; } }
        internal ColorRD m_pointColor { get { return cjkkf; } set { cjkkf = value; } }
        internal ColorRD m_borderColor { get { return cjkkg; } set { cjkkg = value; } }
        internal ColorRD _borderColor2 { get { return cjklx; } set { cjklx = value; } }
        internal ColorRD _pointColor2 { get { return cjklw; } set { cjklw = value; } }
        internal ColorRD _colorShade { get { return cjkly; } set { cjkly = value; } }

        /// <summary>The bitmap of the bitmap shapes and its alpha level.</summary>
        internal Image cjkke { get { return m_bitmapImage; } set { m_bitmapImage = value; } }
        internal Image m_bitmap { get { return m_bitmapImage; } set { m_bitmapImage = value; } }
        internal int m_iBitmapAlphaLevel { get { return m_btBitmapAlphaLevel; } set { m_btBitmapAlphaLevel = (byte)value; } }

        /// <summary>The engine texture made of the bitmap (-1 while none).</summary>
        internal int OM { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int cjkkd { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int cjkmc { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int DIB { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int _bitmapHandle { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int m_iBitmapImageTextureId { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
        internal int m_iBitmapTextureId { get { return m_iTextureIndex; } set { m_iTextureIndex = value; } }
    }
}
