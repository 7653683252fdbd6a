using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.BindableCharting
{
    // Written for this build from their callers (the types are in no part of the tree): the styles the chart's
    // elements are drawn with.

    /// <summary>
    /// The colour and width of a line.
    /// </summary>
    [Serializable]
    public class LineStyle : ChartNode
    {
        internal Color m_color = Color.White;
        internal float m_fWidth = 1f;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;
        internal LineAntialias m_enumAntiAliasing = LineAntialias.None;

        /// <summary>
        /// How the line's segments are joined.
        /// </summary>
        internal LineJointMitering KBB = LineJointMitering.None;

        public static readonly System.Windows.DependencyProperty ColorProperty = System.Windows.DependencyProperty.Register("Color",
            typeof(System.Windows.Media.Color), typeof(LineStyle), new System.Windows.PropertyMetadata(System.Windows.Media.Colors.White, ColorChanged));

        public static readonly System.Windows.DependencyProperty WidthProperty = System.Windows.DependencyProperty.Register("Width",
            typeof(float), typeof(LineStyle), new System.Windows.PropertyMetadata(1f, WidthChanged));

        public static readonly System.Windows.DependencyProperty AntiAliasingProperty = System.Windows.DependencyProperty.Register("AntiAliasing",
            typeof(LineAntialias), typeof(LineStyle), new System.Windows.PropertyMetadata(LineAntialias.None, AntiAliasingChanged));

        private static void ColorChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            LineStyle style = (LineStyle)d;
            Color color = ConversionRoutines.C((System.Windows.Media.Color)e.NewValue);
            if (style.m_color == color)
                return;
            style.m_color = color;
            style.InvalidateParent(0, null);
        }

        private static void WidthChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            LineStyle style = (LineStyle)d;
            if (style.m_fWidth == (float)e.NewValue)
                return;
            style.m_fWidth = (float)e.NewValue;
            style.InvalidateParent(0, null);
        }

        private static void AntiAliasingChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            LineStyle style = (LineStyle)d;
            if (style.m_enumAntiAliasing == (LineAntialias)e.NewValue)
                return;
            style.m_enumAntiAliasing = (LineAntialias)e.NewValue;
            style.InvalidateParent(0, null);
        }

        public LineStyle()
        {
        }

        public LineStyle(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// How a rectangle is filled: its style, colour and gradient.
    /// </summary>
    [Serializable]
    public class Fill : ChartNode
    {
        internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
        internal Color m_color = Color.Gray;
        internal Color m_colorGradient = Color.Gray;
        internal GradientFill m_enumGradientFillType = GradientFill.Solid;
        internal EventMarkers.BitmapFill m_bitmapFill = new EventMarkers.BitmapFill();

        public Fill()
        {
        }

        public Fill(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// A border: its style, width and two colours.
    /// </summary>
    [Serializable]
    public class Border : ChartNode
    {
        internal BorderType m_style = BorderType.None;
        internal float m_fWidth = 1f;
        internal Color m_color1 = Color.White;
        internal Color m_color2 = Color.Gray;
    }

    /// <summary>
    /// The shadow of a text: a copy of it drawn in the shadow colour, moved by m_offset pixels.
    /// </summary>
    [Serializable]
    public class TextShadow : ChartNode
    {
        internal bool m_bVisible;
        internal Color m_color = Color.Black;
        internal PointFloat m_offset = new PointFloat(1f, 1f);

        /// <summary>
        /// The items that draw the shadow of item: none while the shadow is hidden.
        /// </summary>
        internal List<BatchTextDrawItem> LAE(BatchTextDrawItem item)
        {
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>();
            if (!m_bVisible)
                return items;
            RectangleRD measured = item.m_rectFTextMeasured;
            BatchTextDrawItem shadow = new BatchTextDrawItem(item.m_objectRelated, item.m_titleRelated, item.m_strText,
                new Arction.RenderingDefinitions.PointFloat(item.m_pnLocation.X + m_offset.X, item.m_pnLocation.Y + m_offset.Y),
                item.m_font, m_color, item.m_enumHorizontalAlign, item.m_enumVerticalAlign, item.m_dAngle, ref measured);
            shadow.m_pnAnchor = item.m_pnAnchor;
            items.Add(shadow);
            return items;
        }

        internal List<BatchTextDrawItem> GetSeriesTitleShadow(BatchTextDrawItem item)
        {
            return LAE(item);
        }
    }

    /// <summary>
    /// A point of two integers (an offset in pixels).
    /// </summary>
    [Serializable]
    public class PointIntXY : ChartNode
    {
        internal int m_iX;
        internal int m_iY;
    }

    /// <summary>
    /// A font of the chart; the System.Drawing font it is drawn with is made when first needed.
    /// </summary>
    [Serializable]
    public class WpfFont : ChartNode
    {
        internal string m_strFamily = "Segoe UI";
        internal float m_fSize = 12f;
        internal FontStyle m_style = FontStyle.Regular;

        [NonSerialized]
        internal Font m_fontWinforms;

        /// <summary>
        /// Makes the System.Drawing font from the family, size and style.
        /// </summary>
        internal void GenerateWinformsFont()
        {
            if (m_fontWinforms != null)
                m_fontWinforms.Dispose();
            m_fontWinforms = new Font(m_strFamily, m_fSize, m_style);
        }

        internal void Update()
        {
            GenerateWinformsFont();
        }

        internal void DSE()
        {
            GenerateWinformsFont();
        }
    }

    /// <summary>
    /// The style of a point marker, with one of the shapes the rendering engine draws.
    /// </summary>
    [Serializable]
    public class PointShapeStyle : PointShapeStyleBase<Shape>
    {
        public PointShapeStyle()
        {
        }

        public PointShapeStyle(IChartNode owner)
            : base(owner)
        {
        }
    }
}
