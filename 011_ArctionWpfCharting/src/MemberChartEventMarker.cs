// Written from its callers (011's chart event marker placement): the symbol settings of a chart event marker, kept
// between frames, and the engine's shape data made of them.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class MemberChartEventMarker
    {
        internal Shape m_shape = Shape.Circle;
        internal int m_iBoxWidth = 9;
        internal int m_iBoxHeight = 9;
        internal int m_iHeightHalf = 4;
        internal int m_iBoundsExtend;
        internal bool m_bAntialias = true;
        internal ColorRD color1 = ColorRD.White;
        internal ColorRD color2 = ColorRD.Gray;
        internal ColorRD color3 = ColorRD.Black;
        internal ColorRD colorBorder = ColorRD.Black;
        internal ColorRD colorBitmapTint = ColorRD.White;

        /// <summary>Image of an image symbol and its alpha level (0..255).</summary>
        internal IBitmapData m_image;
        internal int m_eventMarkerImageType = 255;

        /// <summary>The engine's shape data for the symbol with the given shape and texture.</summary>
        internal PointShapeData MakePointShapeDrawData(Shape shape, int texture)
        {
            PointShapeData data = new PointShapeData(shape, m_iBoxWidth, m_iBoxHeight);
            data.textureID = texture;
            data.antialiasing = m_bAntialias;
            data.color1 = color1.ToArgb();
            data.color2 = color2.ToArgb();
            data.color3 = color3.ToArgb();
            data.colorBorder = colorBorder.ToArgb();
            data.colorBitmapTint = colorBitmapTint.ToArgb();
            return data;
        }
    }
}
