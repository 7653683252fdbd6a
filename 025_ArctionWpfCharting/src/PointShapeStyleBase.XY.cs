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
        // The redraw request of the bitmap image setter: a change notice.
        void TriggerRedraw(uint flags, string param)
        {
            SDC(this, this, flags, param ?? "");
        }

        internal int m_texture_surface3d { get { return OM; } set { OM = value; } }

        /// <summary>Pixel size of the bitmap image.</summary>
        internal int cjklz { get { return m_iPointImageWidth; } set { m_iPointImageWidth = value; } }
        internal int cjkma { get { return m_iPointImageHeight; } set { m_iPointImageHeight = value; } }
        internal int AIB { get { return cjklz; } set { cjklz = value; } }
        internal int BIB { get { return cjkma; } set { cjkma = value; } }

        /// <summary>The bitmap image is a copy owned by this style.</summary>
        internal bool cjkmb { get { return m_bIsBitmapImageOwned; } set { m_bIsBitmapImageOwned = value; } }
        internal bool CIB { get { return cjkmb; } set { cjkmb = value; } }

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

        internal PointShapeData qiqwc()
        {
            return GetShapeData();
        }
    }
}
