// Written from its callers (011's chart event marker placement): the symbol settings of a chart event marker, kept
// between frames and taken from the marker's symbol style on every draw, and the engine's shape data made of them.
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

        internal GradientFillPoint m_gradientFill = GradientFillPoint.Edge;
        internal Direction m_gradientDirection = Direction.Down;
        internal float m_fBorderWidth = 1;
        internal float m_fAngle;
        internal float m_fBodyThickness = 1;

        /// <summary>Image of an image symbol and its alpha level (0..255); the symbol's image it was made of.</summary>
        internal IBitmapData m_image;
        internal int m_eventMarkerImageType = 255;
        internal System.Drawing.Image m_imageSource;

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
            data.gradientFillPoint = m_gradientFill;
            data.gradientDirection = m_gradientDirection;
            data.borderWidth = m_fBorderWidth;
            data.angle = m_fAngle;
            data.bodyThickness = m_fBodyThickness;
            return data;
        }

        /// <summary>Takes the settings of a marker's symbol style, drawn as the shape given. As 010's marker drawing
        /// takes them, the flag's label and bounds shift right by half the body thickness and the bounds reach out by
        /// the border width.</summary>
        internal void Fill<SHAPE>(PointShapeStyleBase<SHAPE> style, Shape shape)
        {
            m_shape = shape;
            m_iBoxWidth = (int)style.m_fWidth;
            m_iBoxHeight = (int)style.m_fHeight;
            m_iHeightHalf = (int)style.m_fBodyThickness;
            m_iBoundsExtend = (int)style.m_fBorderWidth;
            m_bAntialias = style.m_bAntialiasing;
            color1 = style.m_color1;
            color2 = style.m_color2;
            color3 = style.m_color3;
            colorBorder = style.m_colorBorder;
            colorBitmapTint = style.m_colorBitmapImageTint;
            m_gradientFill = style.m_enumGradientFill;
            m_gradientDirection = style.m_enumLinearGradientDirection;
            m_fBorderWidth = style.m_fBorderWidth;
            m_fAngle = style.m_fAngle;
            m_fBodyThickness = style.m_fBodyThickness;
            m_eventMarkerImageType = style.m_btBitmapAlphaLevel;
            if (!ReferenceEquals(m_imageSource, style.m_bitmapImage))
            {
                m_imageSource = style.m_bitmapImage;
                m_image = m_imageSource == null ? null : new Arction.RenderingEngine.BitmapDataWinForms(m_imageSource);
            }
        }
    }
}
