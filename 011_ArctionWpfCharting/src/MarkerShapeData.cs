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
    }
}
