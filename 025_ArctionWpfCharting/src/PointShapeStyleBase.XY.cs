// Written from its callers (the chart's point, marker and scroll bar drawing in 011 and 025): the shape style's sizes,
// colours, texture and shape data under the names those callers use.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    public partial class PointShapeStyleBase<SHAPE>
    {
        /// <summary>Theme colours (WPF) of colour 1, colour 2 and the border.</summary>
        internal MediaColor m_color1UI;
        internal MediaColor m_color2UI;
        internal MediaColor m_colorBorderUI;

        // The redraw request of the bitmap image setter: a change notice.
        void TriggerRedraw(uint flags, string param)
        {
            SDC(this, this, flags, param ?? "");
        }

        internal double m_dWidth
        {
            get { return m_fWidth; }
            set { m_fWidth = (float)value; }
        }

        internal double m_dHeight
        {
            get { return m_fHeight; }
            set { m_fHeight = (float)value; }
        }

        internal double m_dBorderWidth
        {
            get { return m_fBorderWidth; }
            set { m_fBorderWidth = (float)value; }
        }

        internal double m_dAngle
        {
            get { return m_fAngle; }
            set { m_fAngle = (float)value; }
        }

        internal double m_dBodyThickness
        {
            get { return m_fBodyThickness; }
            set { m_fBodyThickness = (float)value; }
        }

        /// <summary>Texture of the bitmap image (-1: none).</summary>
        internal int OM
        {
            get { return m_iTextureIndex; }
            set { m_iTextureIndex = value; }
        }

        internal int cjkkd { get { return OM; } set { OM = value; } }
        internal int cjkmc { get { return OM; } set { OM = value; } }
        internal int DIB { get { return OM; } set { OM = value; } }
        internal int m_iBitmapTextureId { get { return OM; } set { OM = value; } }
        internal int _bitmapHandle { get { return OM; } set { OM = value; } }
        internal int m_iBitmapImageTextureId { get { return OM; } set { OM = value; } }
        internal int m_texture_surface3d { get { return OM; } set { OM = value; } }

        /// <summary>Pixel size of the bitmap image.</summary>
        internal int cjklz { get { return m_iPointImageWidth; } set { m_iPointImageWidth = value; } }
        internal int cjkma { get { return m_iPointImageHeight; } set { m_iPointImageHeight = value; } }
        internal int AIB { get { return cjklz; } set { cjklz = value; } }
        internal int BIB { get { return cjkma; } set { cjkma = value; } }

        /// <summary>The bitmap image is a copy owned by this style.</summary>
        internal bool cjkmb { get { return m_bIsBitmapImageOwned; } set { m_bIsBitmapImageOwned = value; } }
        internal bool CIB { get { return cjkmb; } set { cjkmb = value; } }

        internal int m_iBitmapAlphaLevel
        {
            get { return m_btBitmapAlphaLevel; }
        }

        /// <summary>The bitmap image (011's drawing makes its texture of it, as a GDI+ bitmap).</summary>
        internal System.Drawing.Image cjkke
        {
            get { return m_bitmapImage; }
        }

        /// <summary>The bitmap image as the rendering engine's bitmap data (null: no image).</summary>
        internal IBitmapData m_bitmap
        {
            get { return m_bitmapImage == null ? null : new BitmapDataWinForms(m_bitmapImage); }
        }

        /// <summary>Colours as the rendering definitions' colours.</summary>
        internal ColorRD cjkkf { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD cjkkg { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD cjklx { get { return m_color3; } set { m_color3 = value; } }
        internal ColorRD cjklw { get { return m_colorBorder; } set { m_colorBorder = value; } }
        internal ColorRD cjkly { get { return m_colorBitmapImageTint; } set { m_colorBitmapImageTint = value; } }
        internal ColorRD m_pointColor { get { return cjkkf; } set { cjkkf = value; } }
        internal ColorRD _pointColor2 { get { return cjkkg; } set { cjkkg = value; } }
        internal ColorRD m_borderColor { get { return cjklw; } set { cjklw = value; } }
        internal ColorRD _borderColor2 { get { return cjklw; } set { cjklw = value; } }
        internal ColorRD _colorShade { get { return cjkly; } set { cjkly = value; } }

        /// <summary>The shape as the rendering definitions' shape (matched by name for other shape enumerations).</summary>
        internal Shape ToRenderingShape()
        {
            if (m_enumShape is Shape)
                return (Shape)(object)m_enumShape;
            Shape shape;
            return Enum.TryParse(m_enumShape.ToString(), out shape) ? shape : Arction.RenderingDefinitions.Shape.Rectangle;
        }

        /// <summary>The style as the rendering engine's point shape data.</summary>
        internal PointShapeData GetShapeData()
        {
            PointShapeData data = new PointShapeData(ToRenderingShape(), m_fWidth, m_fHeight);
            data.textureID = m_iTextureIndex;
            data.antialiasing = m_bAntialiasing;
            data.color1 = m_color1.ToArgb();
            data.color2 = m_color2.ToArgb();
            data.color3 = m_color3.ToArgb();
            data.gradientFillPoint = m_enumGradientFill;
            data.gradientDirection = m_enumLinearGradientDirection;
            data.borderWidth = m_fBorderWidth;
            data.colorBorder = m_colorBorder.ToArgb();
            data.angle = m_fAngle;
            data.colorBitmapTint = m_colorBitmapImageTint.ToArgb();
            data.bodyThickness = m_fBodyThickness;
            return data;
        }

        internal PointShapeData GetPointShapeData()
        {
            return GetShapeData();
        }

        internal PointShapeData YC()
        {
            return GetShapeData();
        }

        /// <summary>The style as 011's vector renderer (fxpqq) draws it (every caller hands it to fxpqq).</summary>
        internal fxpma qiqwc()
        {
            return ExtensionsClass.qiqwc(this as PointShapeStyle);
        }
    }
}
