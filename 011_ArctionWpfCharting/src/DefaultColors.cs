// Written from its callers in this assembly (011, 025 and the joined 012 classes): the chart's default colours, under
// the names the callers use (the one- and two-letter names are 025's and 012's, gwssh is 011's). The colours are the
// plain defaults a dark chart needs: light text and lines on dark fills, a yellow-orange highlight.
using System.Drawing;
using Arction.RenderingDefinitions;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal static class DefaultColors
    {
        #region Highlight

        internal static readonly Color Highlight = Color.FromArgb(255, 255, 200, 0);
        internal static readonly Color HighLight = Highlight;
        internal static readonly Color HighlightColor = Highlight;
        internal static readonly Color K = Highlight;
        internal static readonly Color gwssh = Highlight;
        internal static readonly Color I = Highlight;
        internal static readonly Color J = Color.FromArgb(255, 255, 255, 160);
        internal static readonly Color DefaultHighlightColor = Highlight;
        internal static readonly Color DefaultLightHighlightColor = Color.FromArgb(255, 255, 255, 200);
        internal static readonly Color DefaultMouseHighlightColor = Highlight;
        internal static readonly Color DefaultMouseOverColor = Color.FromArgb(255, 255, 230, 120);
        internal static readonly Color DefaultSeriesHighlightColor = Highlight;
        internal static readonly Color GripMouseHighlight = Color.FromArgb(255, 255, 160, 0);
        internal static readonly Color GlowEffectGradientColor = Color.FromArgb(0, 255, 255, 255);
        internal static readonly SharpDX.Vector4 SimpleHighlightColor = new SharpDX.Vector4(1f, 200 / 255f, 0f, 1f);

        #endregion

        #region Chart, graph, margins, title

        internal static readonly Color ChartBackground = Color.FromArgb(255, 16, 16, 16);
        internal static readonly Color ChartBackgroundGradient = Color.FromArgb(255, 60, 60, 60);
        internal static readonly Color QB = ChartBackground;
        internal static readonly Color RB = ChartBackgroundGradient;
        internal static readonly Color GraphBackground = Color.FromArgb(255, 0, 0, 0);
        internal static readonly Color GraphBackgroundGradient = Color.FromArgb(255, 30, 30, 40);
        internal static readonly Color MarginBorder = Color.FromArgb(255, 80, 80, 80);
        internal static readonly Color BorderColor = MarginBorder;
        internal static readonly Color Title = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color ChartTitleColor = Title;
        internal static readonly Color ShadowColor = Color.FromArgb(120, 0, 0, 0);
        internal static readonly Color CB = ShadowColor;
        internal static readonly Color DefaultUITextColor = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color DefaultUITitleColor = Title;
        internal static readonly Color Color_uiDefaultLabelFont = DefaultUITextColor;
        internal static readonly Color SeriesForWhiteChartBackground = Color.FromArgb(255, 0, 0, 128);
        internal static readonly Color LightGray = Color.LightGray;
        internal static readonly Color Yellow = Color.Yellow;
        internal static readonly Color BlueDk = Color.FromArgb(255, 0, 40, 120);
        internal static readonly Color geBlue = Color.FromArgb(255, 30, 90, 200);
        internal static readonly Color geLightBlue = Color.FromArgb(255, 120, 170, 240);

        #endregion

        #region Axes, ticks, grids, cursors

        internal static readonly Color Axis = Color.FromArgb(255, 200, 200, 200);
        internal static readonly Color DefaultAxisColor = Axis;
        internal static readonly Color L = Axis;
        internal static readonly Color Axis3D = Axis;
        internal static readonly Color PolarAxis = Axis;
        internal static readonly Color RoundAxis = Axis;
        internal static readonly Color AxisLabels = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color AxisFontColor = AxisLabels;
        internal static readonly Color MB = AxisLabels;
        internal static readonly Color AxisTitle = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color AxisTitleColor = AxisTitle;
        internal static readonly Color Q = AxisTitle;
        internal static readonly Color AxisUnits = Color.FromArgb(255, 200, 200, 200);
        internal static readonly Color AxisUnitsColor = AxisUnits;
        internal static readonly Color P = AxisUnits;
        internal static readonly Color AxisDragNib = Color.FromArgb(255, 120, 120, 120);
        internal static readonly Color ScaleNib = AxisDragNib;
        internal static readonly Color MajorTick = Color.FromArgb(255, 200, 200, 200);
        internal static readonly Color MajorTicks = MajorTick;
        internal static readonly Color MajorTick3D = MajorTick;
        internal static readonly Color SB = MajorTick;
        internal static readonly Color Cursor = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color DataCursor = Cursor;
        internal static readonly Color LineSeriesCursorColor = Color.FromArgb(255, 255, 0, 0);
        internal static readonly Color ZoomRectLine = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color ZoomRectFill = Color.FromArgb(60, 255, 255, 255);
        internal static readonly Color WB = Color.FromArgb(255, 60, 60, 60);
        internal static readonly Color XB = Color.FromArgb(255, 80, 80, 80);
        /// <summary>Base colour of the axis grid lines (012 gives it a low alpha).</summary>
        internal static readonly Color YB = Color.FromArgb(255, 200, 200, 200);
        internal static readonly Color VB = Color.FromArgb(255, 100, 100, 100);
        internal static readonly MediaColor WallGridStrip1WPF = MediaColor.FromArgb(255, 60, 60, 60);
        internal static readonly MediaColor WallGridStrip2WPF = MediaColor.FromArgb(255, 80, 80, 80);
        internal static readonly MediaColor ErrorBarsWPF = MediaColor.FromArgb(255, 255, 255, 255);

        #endregion

        #region Legend boxes

        internal static readonly Color LegendBoxFill = Color.FromArgb(160, 40, 40, 40);
        internal static readonly Color LegendBoxFillGradient = Color.FromArgb(160, 0, 0, 0);
        internal static readonly Color TB = LegendBoxFill;
        internal static readonly Color UB = LegendBoxFillGradient;
        internal static readonly Color LegendBoxBorder = Color.FromArgb(255, 120, 120, 120);
        internal static readonly Color Color_legend_border = LegendBoxBorder;
        internal static readonly Color FB = LegendBoxBorder;
        internal static readonly Color LegendBoxShadow = Color.FromArgb(100, 0, 0, 0);
        internal static readonly Color LegendBoxCategory = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color LegendBoxCategoryColor = LegendBoxCategory;
        internal static readonly Color KB = LegendBoxCategory;
        internal static readonly Color LegendBoxCheckBox = Color.FromArgb(255, 200, 200, 200);
        internal static readonly Color DB = LegendBoxCheckBox;
        internal static readonly Color LegendBoxCheckMark = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color EB = LegendBoxCheckMark;
        internal static readonly Color LegendBoxSeriesTitle = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color GB = LegendBoxSeriesTitle;
        internal static readonly Color LegendBoxValues = Color.FromArgb(255, 200, 200, 200);
        internal static readonly MediaColor LegendBoxBorderWPF = MediaColor.FromArgb(255, 120, 120, 120);
        internal static readonly MediaColor LegendBoxCategoryWPF = MediaColor.FromArgb(255, 255, 255, 255);
        internal static readonly MediaColor LegendBoxCheckBoxWPF = MediaColor.FromArgb(255, 200, 200, 200);
        internal static readonly MediaColor LegendBoxCheckMarkWPF = MediaColor.FromArgb(255, 255, 255, 255);
        internal static readonly MediaColor LegendBoxTextWPF = MediaColor.FromArgb(255, 255, 255, 255);

        #endregion

        #region Annotations

        internal static readonly Color AnnotationFill = Color.FromArgb(200, 60, 60, 60);
        internal static readonly Color AnnotationFillGradient = Color.FromArgb(200, 20, 20, 20);
        internal static readonly Color AB = AnnotationFill;
        internal static readonly Color BB = AnnotationFillGradient;
        internal static readonly Color AnnotationBorder = Color.FromArgb(255, 160, 160, 160);
        internal static readonly Color ZB = AnnotationBorder;
        internal static readonly Color AnnotationArrow = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color AC = AnnotationArrow;
        internal static readonly Color AnnotationText = Color.FromArgb(255, 255, 255, 255);
        internal static readonly Color LB = AnnotationText;

        #endregion

        #region Scroll bars

        internal static readonly Color ScrollBarFill = Color.FromArgb(255, 50, 50, 50);
        internal static readonly Color ScrollBarFillGradient = Color.FromArgb(255, 30, 30, 30);
        internal static readonly Color ScrollBarBorder1 = Color.FromArgb(255, 90, 90, 90);
        internal static readonly Color ScrollBarBorder2 = Color.FromArgb(255, 60, 60, 60);
        internal static readonly Color ScrollBarButton1 = Color.FromArgb(255, 110, 110, 110);
        internal static readonly Color ScrollBarButton2 = Color.FromArgb(255, 70, 70, 70);
        internal static readonly Color ScrollBarButtonBorder = Color.FromArgb(255, 130, 130, 130);
        internal static readonly Color ScrollBarSymbol1 = Color.FromArgb(255, 230, 230, 230);
        internal static readonly Color ScrollBarSymbol2 = Color.FromArgb(255, 180, 180, 180);
        internal static readonly Color ScrollBarSymbolBorder = Color.FromArgb(255, 40, 40, 40);
        internal static readonly Color ScrollBarThumb1 = Color.FromArgb(255, 140, 140, 140);
        internal static readonly Color ScrollBarThumb2 = Color.FromArgb(255, 100, 100, 100);
        internal static readonly Color ScrollBarThumbBorder = Color.FromArgb(255, 160, 160, 160);

        #endregion

        #region Series

        /// <summary>Default series colours, taken in turn by new series.</summary>
        internal static readonly Color[] YC = new Color[]
        {
            Color.FromArgb(255, 255, 255, 0), Color.FromArgb(255, 0, 255, 0), Color.FromArgb(255, 0, 200, 255),
            Color.FromArgb(255, 255, 80, 80), Color.FromArgb(255, 255, 150, 0), Color.FromArgb(255, 200, 100, 255),
            Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 0, 255, 200),
        };

        internal static readonly ColorRD[] LineSeriesColors = new ColorRD[]
        {
            YC[0], YC[1], YC[2], YC[3], YC[4], YC[5], YC[6], YC[7],
        };

        /// <summary>Series colours of the colour themes: darker, for light backgrounds too.</summary>
        internal static readonly ColorRD[] ThemeLineSeriesColors = new ColorRD[]
        {
            Color.FromArgb(255, 0, 90, 200), Color.FromArgb(255, 220, 60, 0), Color.FromArgb(255, 0, 150, 60),
            Color.FromArgb(255, 170, 0, 170), Color.FromArgb(255, 200, 150, 0), Color.FromArgb(255, 0, 160, 160),
        };

        #endregion
    }
}
