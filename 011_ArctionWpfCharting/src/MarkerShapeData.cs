// Written from its callers (011's event marker drawing): the shape of an event marker as the drawing reads it.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class MarkerShapeData
    {
        internal Shape m_shapeType = Shape.Circle;
        internal double m_shapeWidth = 9;
        internal double m_shapeHeight = 9;
        internal double m_shapeSize = 9;
        internal double m_shapeOutlineWidth;
        internal double m_dAngle;
        internal ColorRD m_fillColorTop = ColorRD.White;
        internal ColorRD m_fillColorBottom = ColorRD.Gray;
        internal ColorRD m_gradFillColorTopLeft = ColorRD.White;
        internal ColorRD m_gradFillColorTopRight = ColorRD.Gray;
        internal ColorRD m_gradFillColorBottomRight = ColorRD.Black;
        internal System.Drawing.Image m_bitmap;

        /// <summary>The shape as the GDI point style the marker drawing (fxpqq.DrawShape) takes: size, angle,
        /// outline width, shape, fill colours (top, bottom, gradient corner). The bitmap is not carried.</summary>
        public static implicit operator fxpma(MarkerShapeData shape)
        {
            if (shape == null)
                return null;
            fxpma style = new fxpma();
            style.sgenr = shape.m_shapeWidth;
            style.sgens = shape.m_shapeHeight;
            style.sgent = shape.m_fillColorTop;
            style.sgenu = shape.m_fillColorBottom;
            style.sgenv = shape.m_gradFillColorBottomRight;
            style.sgenz = shape.m_dAngle;
            style.sgeoc = shape.m_shapeOutlineWidth;
            style.sgeof = shape.m_shapeType;
            return style;
        }
    }
}
