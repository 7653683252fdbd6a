/*
 * Applies a named color theme to the chart by filling one set of local colors, overriding them for
 * the SkyBlue or LightGray theme, and deriving faded tick and grid colors from them. It then
 * writes those colors straight into the m_ fields of the title, the background, each view that
 * exists (XY, 3D, polar, Smith, 3D pie) and both scroll bar lists. Series and pie slices take
 * palette colors in turn, blended toward a theme color when the theme flag is set. A second method
 * works out where a text item must be drawn so that its alignment holds after it is rotated by its
 * angle.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.RenderingDefinitions;
using System.Windows.Input;
using System.Drawing;
using System.Windows.Media.Media3D;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Color = System.Drawing.Color;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode
    {
        /// <summary>
        /// Resolves every themed color up front, then assigns them view by view; a view whose field
        /// is null is skipped, and only objects already in the chart are recolored.
        /// </summary>
        void ApplyColorTheme(ColorTheme value)
        {
            // Palette cycled over series and pie slices; it must hold at least one color, because
            // every use indexes it with colorIndex modulo its length.
            System.Drawing.Color[] arrPointLineColors = DefaultColors.LineSeriesColors;
            // Starting values for any theme other than the two matched below. The 3D axis color
            // starts from the Y axis default, units from the series value color, and both zoom
            // fills from the same fill default.
            System.Drawing.Color
                colorchartFillStart = DefaultColors.ChartBackgroundFillStart,
                colorchartFillEnd = DefaultColors.ChartBackgroundFillEnd,
                colorgraphFillStart = DefaultColors.GraphBackgroundFillStart,
                colorgraphFillEnd = DefaultColors.GraphBackgroundFillEnd,
                colorMainTitleColor = DefaultColors.MainTitle,
                colorchartMarginFillEnd = DefaultColors.ChartMarginBorder,
                colorTickText_AxisXAxisYColor = DefaultColors.AxisTitle,
                colorAxisColor_AxisXColor = DefaultColors.AxisXColor,
                colorAxisColor_AxisYColor = DefaultColors.AxisYColor,
                colorAxisColor_AxisPolarColor = DefaultColors.AxisPolarColor,
                colorAxisColor_Axis3DColor = DefaultColors.AxisYColor,
                colorScaleNib = DefaultColors.ScaleNib,
                colorAxisDragNib = DefaultColors.AxisDragNib,
                colorTickLines_AxisXAxisY = DefaultColors.AxisXAxisYTickLines,
                colorTickLines3DColor = DefaultColors.Axis3DTickLines,
                colorAxisLabels = DefaultColors.AxisLabels,
                colorAnnotationColorControlBorder = DefaultColors.AnnotationBorder,
                colorAnnotationColorControl = DefaultColors.AnnotationControl,
                colorAnnotationFillStart = DefaultColors.AnnotationFillColor,
                colorAnnotationFillEnd = DefaultColors.AnnotationFillGradient,
                colorAnnotationTextColor = DefaultColors.AnnotationText,
                legendColorFillStart = DefaultColors.LegendBackgroundFillStart,
                legendColorFillEnd = DefaultColors.LegendBackgroundFillEnd,
                legendColorBorder = DefaultColors.LegendBorder,
                legendColorCategory = DefaultColors.LegendText,
                legendColorSeriesTitle = DefaultColors.LegendSeriesTitle,
                legendColorCheckBox = DefaultColors.LegendCheckBox,
                legendColorCheckMark = DefaultColors.LegendCheckMark,
                legendColorShadow = DefaultColors.LegendShadow,
                legendColorSeriesValue = DefaultColors.LegendSeriesValue,
                legendColorUnits = DefaultColors.LegendSeriesValue,
                colorCrossHairLine = DefaultColors.SeriesCursor,
                zoomPanRectLineVariableColorUsed = DefaultColors.ZoomPanRectLine,
                zoomRectFillVariableColorUsed = DefaultColors.ZoomPanRectFill,
                zoomOutRectFillVariableColorUsed = DefaultColors.ZoomPanRectFill,
                colorDarkThemeGradient = Color.White,
                hScrollColor1 = DefaultColors.HScrollColor1,
                hScrollColor2 = DefaultColors.HScrollColor2,
                hScrollBarBorderFill1 = DefaultColors.HScrollBarBorderFill1,
                hScrollBarBorderFill2 = DefaultColors.HScrollBarBorderFill2,
                hScrollShapeBorder = DefaultColors.HScrollShapeBorder,
                hScrollShapeFill1 = DefaultColors.HScrollShapeFill1,
                hScrollShapeFill2 = DefaultColors.HScrollShapeFill2,
                hScrollSymbolBorder = DefaultColors.HScrollSymbolBorder,
                hScrollSymbolFill1 = DefaultColors.HScrollSymbolFill1,
                hScrollSymbolFill2 = DefaultColors.HScrollSymbolFill2,
                hScrollThumbBorder = DefaultColors.HScrollThumbBorder,
                hScrollThumbFill1 = DefaultColors.HScrollThumbFill1,
                hScrollThumbFill2 = DefaultColors.HScrollThumbFill2;

            // When true, each palette color is blended toward colorDarkThemeGradient with a weight
            // of 50 before use; for a theme matched by neither branch it stays false, and the
            // default White gradient is never applied.
            bool isDarkColorTheme = false;

            // SkyBlue overrides nearly every local; any value not reassigned here keeps its
            // DefaultColors value.
            if (value == ColorTheme.SkyBlue)
            {
                arrPointLineColors = DefaultColors.LineSeriesColorsBlue;

                colorchartFillStart = Color.White; 
                colorchartFillEnd = Color.SteelBlue;
                // Both graph fill colors are computed from the chart fill end color, so a change
                // to the SteelBlue line also shifts the graph fill; 10 and 30 are the weights
                // passed to CalculateGradient.
                colorgraphFillStart = ExtensionsClass.CalculateGradient(Color.White, colorchartFillEnd, 10);
                colorgraphFillEnd = ExtensionsClass.CalculateGradient(Color.White, colorchartFillEnd, 30);
                // Chained assignment gives the main title and the axis titles the same color.
                colorMainTitleColor =
                colorTickText_AxisXAxisYColor = Color.White;
                colorchartMarginFillEnd = Color.DarkBlue;
                colorAxisColor_AxisXColor =
                colorAxisColor_Axis3DColor =
                colorAxisColor_AxisPolarColor = Color.RoyalBlue;
                colorAxisColor_AxisYColor = Color.DodgerBlue;
                // Tick lines get alpha 200, and the margin border, grid and 3D shadow colors
                // further down are derived from this value by dividing its alpha.
                colorTickLines_AxisXAxisY =
                colorTickLines3DColor = Color.FromArgb(200, 0, 0, 0);
                colorAxisLabels = Color.MidnightBlue;
                // The scale nib on XY and polar axes and the drag nib on 3D axes share one color.
                colorScaleNib =
                colorAxisDragNib = Color.AliceBlue;
                colorAnnotationColorControl =
                colorAnnotationColorControlBorder = Color.DarkBlue;
                colorAnnotationFillStart = Color.SkyBlue;
                colorAnnotationFillEnd = Color.MidnightBlue;
                colorAnnotationTextColor = Color.White;
                legendColorFillStart = Color.DodgerBlue;
                legendColorFillEnd = Color.MidnightBlue;
                legendColorBorder = Color.FromArgb(HP, 0, 0, 200);
                legendColorCategory = Color.Cyan;
                legendColorSeriesTitle = Color.AliceBlue;
                legendColorCheckBox = Color.MidnightBlue;
                legendColorCheckMark = Color.Aqua;
                legendColorShadow = Color.FromArgb(HP, 0, 0, NQ);
                legendColorSeriesValue =
                legendColorUnits = Color.AliceBlue;
                // This FromArgb overload keeps the RGB of Navy and replaces only its alpha,
                // setting it to 120.
                colorCrossHairLine = Color.FromArgb(120, Color.Navy);
                zoomPanRectLineVariableColorUsed = Color.FromArgb(200, 0, 0, 100);
                // Zoom-in and zoom-out rectangles get the same translucent fill.
                zoomRectFillVariableColorUsed =
                zoomOutRectFillVariableColorUsed = Color.FromArgb(30, 0, 192, 255);
                // With the flag set, every palette color ends up blended toward MidnightBlue, so
                // series and slices take a blue cast.
                colorDarkThemeGradient = Color.MidnightBlue;
                isDarkColorTheme = true;
                // These scroll bar colors serve the horizontal and the vertical bars alike.
                hScrollColor1 = Color.White;
                hScrollColor2 = Color.SteelBlue;
                hScrollBarBorderFill1 = Color.SteelBlue;
                hScrollBarBorderFill2 = Color.LightSteelBlue;
                hScrollShapeBorder = Color.LightSteelBlue;
                hScrollShapeFill1 = Color.White;
                hScrollShapeFill2 = Color.SteelBlue;
                hScrollSymbolBorder = Color.LightSteelBlue;
                hScrollSymbolFill1 = Color.Black;
                hScrollSymbolFill2 = Color.SteelBlue;
                hScrollThumbBorder = Color.LightSteelBlue;
                hScrollThumbFill1 = Color.White;
                hScrollThumbFill2 = Color.SteelBlue;
            }
            else if (value == ColorTheme.LightGray)
            {
                // LightGray uses the same blue palette as SkyBlue; the grays come from blending it
                // toward DarkGray further down.
                arrPointLineColors = DefaultColors.LineSeriesColorsBlue;

                colorchartFillStart = Color.White;
                colorchartFillEnd = Color.FromArgb(236, 236, 236);
                // Computed the same way as the SkyBlue graph fill, here from the light gray chart
                // fill end.
                colorgraphFillStart = ExtensionsClass.CalculateGradient(Color.White, colorchartFillEnd, 10);
                colorgraphFillEnd = ExtensionsClass.CalculateGradient(Color.White, colorchartFillEnd, 30);
                colorMainTitleColor =
                colorTickText_AxisXAxisYColor = Color.DarkGray;
                colorchartMarginFillEnd = Color.DimGray;
                colorAxisColor_AxisXColor =
                colorAxisColor_Axis3DColor =
                colorAxisColor_AxisPolarColor = Color.FromArgb(HP, HP, HP);
                colorAxisColor_AxisYColor = Color.FromArgb(180, 180, 180);
                colorTickLines_AxisXAxisY =
                colorTickLines3DColor = Color.FromArgb(200, 0, 0, 0);
                colorAxisLabels = Color.FromArgb(50, 50, 50);
                colorScaleNib =
                colorAxisDragNib = Color.DimGray;
                colorAnnotationColorControl =
                colorAnnotationColorControlBorder = Color.FromArgb(100, 100, 100);
                colorAnnotationFillStart = Color.FromArgb(200, 200, 200);
                colorAnnotationFillEnd = Color.FromArgb(150, 150, 150);
                colorAnnotationTextColor = Color.Black;
                legendColorFillStart = Color.WhiteSmoke;
                legendColorFillEnd = Color.Gainsboro;
                legendColorBorder = Color.FromArgb(HP, 150, 150, 150);
                legendColorCategory = Color.Black;
                legendColorSeriesTitle = Color.FromArgb(30, 30, 30);
                legendColorCheckBox = Color.Black;
                legendColorCheckMark = Color.DimGray;
                legendColorShadow = Color.FromArgb(HP, 0, 0, 0);
                legendColorSeriesValue =
                legendColorUnits = Color.Black;
                colorCrossHairLine = Color.FromArgb(120, Color.FromArgb(40, 40, 40));
                zoomPanRectLineVariableColorUsed = Color.FromArgb(200, 50, 50, 50);
                zoomRectFillVariableColorUsed =
                zoomOutRectFillVariableColorUsed = Color.FromArgb(30, 50, 50, 50);
                colorDarkThemeGradient = Color.DarkGray;
                // This theme also sets the flag, so palette colors are blended toward DarkGray at
                // weight 50.
                isDarkColorTheme = true;
                hScrollColor1 = Color.White;
                hScrollColor2 = Color.DarkGray;
                hScrollBarBorderFill1 = Color.DarkGray;
                hScrollBarBorderFill2 = Color.LightGray;
                hScrollShapeBorder = Color.LightGray;
                hScrollShapeFill1 = Color.White;
                hScrollShapeFill2 = Color.DarkGray;
                hScrollSymbolBorder = Color.Silver;
                hScrollSymbolFill1 = Color.Black;
                hScrollSymbolFill2 = Color.DarkGray;
                hScrollThumbBorder = Color.LightGray;
                hScrollThumbFill1 = Color.White;
                hScrollThumbFill2 = Color.DarkGray;
            }

            // Half the tick line alpha, using integer division: with alpha 200 from either theme
            // the result is 100; a default alpha of 255 would give 127.
            System.Drawing.Color colorchartMarginBorderStart = System.Drawing.Color.FromArgb(
                colorTickLines_AxisXAxisY.A / 2,
                colorTickLines_AxisXAxisY.R,
                colorTickLines_AxisXAxisY.G,
                colorTickLines_AxisXAxisY.B);
            // A quarter of the tick line alpha with the same RGB: 200 gives 50, and 255 would give
            // 63.
            System.Drawing.Color colorchartMarginBorderEnd = System.Drawing.Color.FromArgb(
                colorTickLines_AxisXAxisY.A / 4,
                colorTickLines_AxisXAxisY.R,
                colorTickLines_AxisXAxisY.G,
                colorTickLines_AxisXAxisY.B);
            // A quarter of the half-alpha color, so about an eighth of the tick alpha: 200 becomes
            // 100 and then 25.
            System.Drawing.Color colorchartGridLineStart
                = System.Drawing.Color.FromArgb(
                colorchartMarginBorderStart.A / 4,
                colorchartMarginBorderStart.R,
                colorchartMarginBorderStart.G,
                colorchartMarginBorderStart.B);

            // The 3D shadow colors repeat the same halving and quartering on the 3D tick color,
            // giving 100, 50 and 25 for alpha 200.
            System.Drawing.Color colorToolMarginShadowStart =
                System.Drawing.Color.FromArgb(
                colorTickLines3DColor.A / 2,
                colorTickLines3DColor.R,
                colorTickLines3DColor.G,
                colorTickLines3DColor.B);

            System.Drawing.Color colorToolMarginShadowEnd =
                System.Drawing.Color.FromArgb(
                colorTickLines3DColor.A / 4,
                colorTickLines3DColor.R,
                colorTickLines3DColor.G,
                colorTickLines3DColor.B);

            System.Drawing.Color colorToolMarginGridShadow =
                System.Drawing.Color.FromArgb(
                colorToolMarginShadowStart.A / 4,
                colorToolMarginShadowStart.R,
                colorToolMarginShadowStart.G,
                colorToolMarginShadowStart.B);

            // Title and chart background are written whatever views exist.
            m_title.m_color = colorMainTitleColor;
            m_fillBackground.m_color = colorchartFillStart;
            m_fillBackground.m_colorGradient = colorchartFillEnd;
            
            // XY view: graph fill, margin border, zoom rectangles, axes, annotations, each series
            // family, cursors and legend boxes.
            if (m_viewXY != null)
            {
                ViewXY v2 = m_viewXY;
                if (v2.m_fillGraph != null) 
                {
                    v2.m_fillGraph.m_color = colorgraphFillStart;
                    v2.m_fillGraph.m_colorGradient = colorgraphFillEnd;
                }
                // The margin border is written with no null check, unlike the graph fill just
                // above.
                v2.m_tbMarginBorder.m_Color = colorchartMarginFillEnd;

                // Each zoom rectangle style is written only if it is present.
                if (v2.m_zoomPanOptions != null) 
                {
                    if ( v2.m_zoomPanOptions.m_zoomRectLine != null)
                    {
                        v2.m_zoomPanOptions.m_zoomRectLine.m_color = zoomPanRectLineVariableColorUsed;
                    }
                    if( v2.m_zoomPanOptions.m_zoomRectFill != null)
                    {
                        v2.m_zoomPanOptions.m_zoomRectFill.m_color = zoomRectFillVariableColorUsed;
                    }
                    if (v2.m_zoomPanOptions.m_zoomOutRectFill != null)
                    {
                        v2.m_zoomPanOptions.m_zoomOutRectFill.m_color = zoomOutRectFillVariableColorUsed;
                    }
                }
                //AxesX
                IList<AxisX> axesX = v2.m_listXAxes;
                // A null axis list is swapped for an empty array so the loop runs zero times
                // instead of failing; the later list checks work the same way.
                if (axesX == null)
                {
                    axesX = new AxisX[0];
                }
                foreach (AxisX axisX in axesX)
                {
                    // Title, ticks, grids, labels, axis line and scale nib are all set; minor
                    // ticks and both grids use the derived faded colors, not the palette.
                    axisX.m_title.m_color = colorTickText_AxisXAxisYColor;
                    axisX.m_majorTickStyle.m_color = colorTickLines_AxisXAxisY;
                    axisX.m_minorTickStyle.m_color = colorchartMarginBorderStart;
                    axisX.m_majorGrid.m_color = colorchartMarginBorderEnd;
                    axisX.m_minorGrid.m_color = colorchartGridLineStart;
                    axisX.m_labelsFontColor = colorAxisLabels;
                    axisX.m_axisColor = colorAxisColor_AxisXColor;
                    axisX.m_scaleNib.m_color = colorScaleNib;
                }

                IList<AxisY> axesY = v2.m_listYAxes;
                if (axesY == null)
                {
                    axesY = new AxisY[0];
                }
                foreach (AxisY axisY in axesY)
                {
                    // Y axes are colored the same way as X axes except for the axis line color.
                    axisY.m_title.m_color = colorTickText_AxisXAxisYColor;
                    axisY.m_majorTickStyle.m_color = colorTickLines_AxisXAxisY;
                    axisY.m_minorTickStyle.m_color = colorchartMarginBorderStart;
                    axisY.m_majorGrid.m_color = colorchartMarginBorderEnd;
                    axisY.m_minorGrid.m_color = colorchartGridLineStart;
                    axisY.m_labelsFontColor = colorAxisLabels;
                    axisY.m_axisColor = colorAxisColor_AxisYColor;
                    axisY.m_scaleNib.m_color = colorScaleNib;
                }

                //Annotations
                IList<AnnotationXY> annotationsXY = v2.m_listAnnotations;
                if (annotationsXY == null)
                {
                    annotationsXY = new AnnotationXY[0];
                }
                foreach (AnnotationXY annotationXY in annotationsXY)
                {
                    // Border, arrow, fill gradient and text of every XY annotation get the theme
                    // annotation colors.
                    annotationXY.m_lineStyleBorder.m_color = colorAnnotationColorControlBorder;
                    annotationXY.m_lineStyleArrow.m_color = colorAnnotationColorControl;
                    annotationXY.m_fill.m_color = colorAnnotationFillStart;
                    annotationXY.m_fill.m_colorGradient = colorAnnotationFillEnd;
                    annotationXY.m_textStyle.m_color = colorAnnotationTextColor;
                }

                //Line series
                int colorIndex = 0;
                // Palette colors are handed out in order and wrap around: with a palette of 8,
                // series 0 and series 8 get the same color.
                foreach(PointLineSeriesBase ps in v2.GetAllLineSeries())
                {
                    if (isDarkColorTheme)
                    {
                        // Dark themes blend the palette entry toward the theme gradient color at
                        // weight 50; other themes use the entry as it is.
                        ps.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        ps.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    colorIndex++;
                }
                //Line Collections
                colorIndex = 0;
                // The index restarts at 0 for each series family, so the first line collection
                // shares the first line series color.
                foreach(LineCollection lc in v2.GetAllLineCollectionSeries())
                {
                    if (isDarkColorTheme)
                    {
                        lc.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        lc.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    colorIndex++;
                }
                //Highlow series
                colorIndex = 0;
                foreach(HighLowSeriesBase highLow in v2.GetAllHighLowSeries())
                {
                    if (isDarkColorTheme)
                    {
                        // High-low series follow the same palette and dark blend as line series.
                        highLow.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        highLow.m_lineStyle.m_color = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    // Both fill colors come from the line color just set, so they already include
                    // any dark blend, moved toward black at 20 and toward white at 40.
                    highLow.m_fill.m_color = highLow.m_lineStyle.m_color.CalculateGradient(Color.Black, 20);
                    highLow.m_fill.m_colorGradient = highLow.m_lineStyle.m_color.CalculateGradient(Color.White, 40);
                    colorIndex++;
                }

                //Bar series
                colorIndex = 0;
                // Bar series receive no line color; the palette color only seeds the two fill
                // colors.
                IList<BarSeries> barSeries = v2.m_listBarSeries;
                if (barSeries == null)
                {
                    barSeries = new BarSeries[0];
                }
                foreach(BarSeries bs in barSeries)
                {
                    Color colorBar;
                    if (isDarkColorTheme)
                    {
                        colorBar = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        colorBar = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    // The same black 20 and white 40 weights as the high-low fill, so a bar and a
                    // high-low series at equal index get equal fills.
                    bs.m_fill.m_color = colorBar.CalculateGradient(Color.Black, 20);
                    bs.m_fill.m_colorGradient = colorBar.CalculateGradient(Color.White, 40);
                    colorIndex++;
                }
                //Constantline series
                colorIndex = 0;
                // Constant lines are indexed from 0 too, and their palette color is moved toward
                // black at weight 20 after any dark blend.
                foreach(SeriesXY.ConstantLine cl in v2.m_listConstantLineSeries)
                {
                    Color colorConstL;
                    if (isDarkColorTheme)
                    {
                        colorConstL = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        colorConstL = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    cl.m_lineStyle.m_color = colorConstL.CalculateGradient(Color.Black, 20);
                    colorIndex++;
                }
                //Cursors
                IList<LineSeriesCursor> cursors = v2.m_listCursors;
                if (cursors == null)
                {
                    cursors = new LineSeriesCursor[0];
                }
                foreach(LineSeriesCursor lsc in cursors)
                {
                    // Every cursor gets the single crosshair color, not a palette color.
                    lsc.m_lineStyle.m_color = colorCrossHairLine;
                }
                //Legendboxes
                IList<LegendBoxXY> legendBoxes = v2.m_listLegendBoxes;
                if (legendBoxes == null)
                {
                    legendBoxes = new LegendBoxXY[0];
                }
                foreach (LegendBoxXY legendBox in legendBoxes)
                {
                    // Null entries in the legend box list are skipped.
                    if (legendBox != null)
                    {
                        legendBox.m_fill.m_color = legendColorFillStart;
                        legendBox.m_fill.m_colorGradient = legendColorFillEnd;
                        legendBox.m_colorBorder = legendColorBorder;
                        legendBox.m_colorCategory = legendColorCategory;
                        legendBox.m_colorSeriesTitle = legendColorSeriesTitle;
                        legendBox.m_colorCheckBox = legendColorCheckBox;
                        legendBox.m_colorCheckMark = legendColorCheckMark;
                        legendBox.m_shadow.m_color = legendColorShadow;
                        legendBox.m_colorSeriesValue = legendColorSeriesValue;
                        legendBox.m_colorUnits = legendColorUnits;
                    }
                }
            }

            #region View3D
            if (m_view3D != null)
            {
                // 3D view: axes, annotations and the one 3D legend box.
                View3D v3 = m_view3D;
                //Axes
                foreach (Axis3DBase axis3D in v3.GetAxes())
                {
                    // 3D axes take the 3D tick color and its faded derivatives, and a drag nib
                    // color in place of a scale nib.
                    axis3D.m_axisColor = colorAxisColor_Axis3DColor;
                    axis3D.m_title.m_color = colorTickText_AxisXAxisYColor;
                    axis3D.m_majorTickStyle.m_color = colorTickLines3DColor;
                    axis3D.m_minorTickStyle.m_color = colorToolMarginShadowStart;
                    axis3D.m_majorGrid.m_color = colorToolMarginShadowEnd;
                    axis3D.m_minorGrid.m_color = colorToolMarginGridShadow;
                    axis3D.m_labelsFontColor = colorAxisLabels;
                    axis3D.m_axisDragNib.m_color = colorAxisDragNib;
                }
                //Annotations
                foreach(Annotation3D annotation3D in v3.m_listAnnotations)
                {
                    annotation3D.m_lineStyleBorder.m_color = colorAnnotationColorControlBorder;
                    annotation3D.m_lineStyleArrow.m_color = colorAnnotationColorControl;
                    annotation3D.m_fill.m_color = colorAnnotationFillStart;
                    annotation3D.m_fill.m_colorGradient = colorAnnotationFillEnd;
                    annotation3D.m_textStyle.m_color = colorAnnotationTextColor;
                }
                //Legendboxes
                v3.m_legendBox3D.m_fill.m_color = legendColorFillStart;
                v3.m_legendBox3D.m_fill.m_colorGradient = legendColorFillEnd;
                v3.m_legendBox3D.m_colorBorder = legendColorBorder;
                v3.m_legendBox3D.m_colorCategory = legendColorCategory;
                v3.m_legendBox3D.m_colorSeriesTitle = legendColorSeriesTitle;
                v3.m_legendBox3D.m_colorCheckBox = legendColorCheckBox;
                v3.m_legendBox3D.m_colorCheckMark = legendColorCheckMark;
                v3.m_legendBox3D.m_shadow.m_color = legendColorShadow;
                v3.m_legendBox3D.m_colorSeriesValue = legendColorSeriesValue;
                v3.m_legendBox3D.m_colorUnits = legendColorUnits;
            }
            #endregion View3D

            #region ViewPolar
            // Polar view: graph fill, annotations, axes and legend box.
            if (m_viewPolar != null)
            {
                ViewPolar v2 = m_viewPolar;
                //Graph fill
                if (v2.m_fillGraph != null)
                {
                    v2.m_fillGraph.m_color = colorgraphFillStart;
                    // Both ends of the polar fill get the graph fill start color, so the fill
                    // shows a single color.
                    v2.m_fillGraph.m_colorGradient = colorgraphFillStart;
                }
                //Annotations
                foreach (AnnotationPolar annotationPolar in v2.m_listAnnotations)
                {
                    annotationPolar.m_lineStyleBorder.m_color = colorAnnotationColorControlBorder;
                    annotationPolar.m_lineStyleArrow.m_color = colorAnnotationColorControl;
                    annotationPolar.m_fill.m_color = colorAnnotationFillStart;
                    annotationPolar.m_fill.m_colorGradient = colorAnnotationFillEnd;
                    annotationPolar.m_textStyle.m_color = colorAnnotationTextColor;
                }
                //Axes polar
                foreach (AxisPolar axisPolar in v2.Axes)
                {
                    axisPolar.m_axisColor = colorAxisColor_AxisPolarColor;
                    // Grid and angular label colors go through the LabelsColor properties rather
                    // than m_ fields, so the value is converted with ToCurrentPlat first.
                    axisPolar.MajorGrid.LabelsColor = colorAxisLabels.ToCurrentPlat();
                    axisPolar.MinorGrid.LabelsColor = colorAxisLabels.ToCurrentPlat();
                    axisPolar.GridAngular.LabelsColor = colorAxisLabels.ToCurrentPlat();
                    axisPolar.m_title.m_color = colorTickText_AxisXAxisYColor;
                    // Polar axes reuse the XY tick and faded grid colors.
                    axisPolar.m_majorTickStyle.m_color = colorTickLines_AxisXAxisY;
                    axisPolar.m_minorTickStyle.m_color = colorchartMarginBorderStart;
                    axisPolar.m_majorGrid.m_color = colorchartMarginBorderEnd;
                    axisPolar.m_minorGrid.m_color = colorchartGridLineStart;
                    axisPolar.m_scaleNib.m_color = colorScaleNib;
                }
                //LegendBox
                if (v2.m_legendBox != null)
                {
                    // The polar legend box receives fill, border, text, check box and shadow
                    // colors; its series value and units colors are not assigned here.
                    v2.m_legendBox.m_fill.m_color = legendColorFillStart;
                    v2.m_legendBox.m_fill.m_colorGradient = legendColorFillEnd;
                    v2.m_legendBox.m_colorBorder = legendColorBorder;
                    v2.m_legendBox.m_colorCategory = legendColorCategory;
                    v2.m_legendBox.m_colorSeriesTitle = legendColorSeriesTitle;
                    v2.m_legendBox.m_colorCheckBox = legendColorCheckBox;
                    v2.m_legendBox.m_colorCheckMark = legendColorCheckMark;
                    v2.m_legendBox.m_shadow.m_color = legendColorShadow;
                }
            }
            #endregion ViewPolar

            #region ViewSmith
            if (m_viewSmith != null)
            {
                // Smith view: graph fill, annotations and legend box, with no axis coloring.
                ViewSmith v2 = m_viewSmith;
                //Graph fill
                if (v2.m_fillGraph != null)
                {
                    // As in the polar view, both ends of the Smith fill get the same start color.
                    v2.m_fillGraph.m_color = colorgraphFillStart;
                    v2.m_fillGraph.m_colorGradient = colorgraphFillStart;
                }
                //Annotations
                foreach (AnnotationSmith annotationSmith in m_viewSmith.m_listAnnotations)
                {
                    annotationSmith.m_lineStyleBorder.m_color = colorAnnotationColorControlBorder;
                    annotationSmith.m_lineStyleArrow.m_color = colorAnnotationColorControl;
                    annotationSmith.m_fill.m_color = colorAnnotationFillStart;
                    annotationSmith.m_fill.m_colorGradient = colorAnnotationFillEnd;
                    annotationSmith.m_textStyle.m_color = colorAnnotationTextColor;
                }
                //LegendBox
                if (v2.m_legendBox != null)
                {
                    // The Smith legend box gets the same subset of legend colors as the polar one.
                    v2.m_legendBox.m_fill.m_color = legendColorFillStart;
                    v2.m_legendBox.m_fill.m_colorGradient = legendColorFillEnd;
                    v2.m_legendBox.m_colorBorder = legendColorBorder;
                    v2.m_legendBox.m_colorCategory = legendColorCategory;
                    v2.m_legendBox.m_colorSeriesTitle = legendColorSeriesTitle;
                    v2.m_legendBox.m_colorCheckBox = legendColorCheckBox;
                    v2.m_legendBox.m_colorCheckMark = legendColorCheckMark;
                    v2.m_legendBox.m_shadow.m_color = legendColorShadow;
                }
            }
            #endregion ViewSmith

            #region ViewPie3D
            if (m_viewPie3D != null)
            {
                // 3D pie view: annotations, slice colors and the pie legend box.
                ViewPie3D v2 = m_viewPie3D;
                //Annotations
                IList<Annotation3DPie> annotationsPie = v2.m_listAnnotations;
                if (annotationsPie == null)
                {
                    annotationsPie = new Annotation3DPie[0];
                }
                foreach (Annotation3DPie annotation3DPie in annotationsPie)
                {
                    annotation3DPie.m_lineStyleBorder.m_color = colorAnnotationColorControlBorder;
                    annotation3DPie.m_lineStyleArrow.m_color = colorAnnotationColorControl;
                    annotation3DPie.m_fill.m_color = colorAnnotationFillStart;
                    annotation3DPie.m_fill.m_colorGradient = colorAnnotationFillEnd;
                    annotation3DPie.m_textStyle.m_color = colorAnnotationTextColor;
                }
                //Slices
                int colorIndex = 0;
                // Slices take palette colors in order from index 0, with the same wrap and dark
                // blend as the XY series.
                IList<PieSlice> pieSlices = v2.m_listPieItems;
                if (pieSlices == null)
                {
                    pieSlices = new PieSlice[0];
                }
                foreach(PieSlice ps in pieSlices)
                {
                    if (isDarkColorTheme)
                    {
                        ps.m_colorPie = arrPointLineColors[colorIndex % arrPointLineColors.Length].CalculateGradient(colorDarkThemeGradient, 50);
                    }
                    else
                    {
                        ps.m_colorPie = arrPointLineColors[colorIndex % arrPointLineColors.Length];
                    }
                    colorIndex++;
                }
                //LegendBox
                if (v2.m_legendBox3DPie != null)
                {
                    // The pie legend box gets every legend color except the category color.
                    v2.m_legendBox3DPie.m_fill.m_color = legendColorFillStart;
                    v2.m_legendBox3DPie.m_fill.m_colorGradient = legendColorFillEnd;
                    v2.m_legendBox3DPie.m_colorBorder = legendColorBorder;
                    v2.m_legendBox3DPie.m_colorSeriesTitle = legendColorSeriesTitle;
                    v2.m_legendBox3DPie.m_colorCheckBox = legendColorCheckBox;
                    v2.m_legendBox3DPie.m_colorCheckMark = legendColorCheckMark;
                    v2.m_legendBox3DPie.m_shadow.m_color = legendColorShadow;
                    v2.m_legendBox3DPie.m_colorSeriesValue = legendColorSeriesValue;
                    v2.m_legendBox3DPie.m_colorUnits = legendColorUnits;
                }
            }
            #endregion ViewPie3D

            #region Scrollbars
            // Horizontal bars: background gradient, border, arrow button shape and symbol, and
            // thumb, all from the hScroll colors.
            foreach (HorizontalScrollBar hsb in m_listHorizontalScrollBars)
            {
                hsb.m_backgroundFill.m_color = hScrollColor1;
                hsb.m_backgroundFill.m_colorGradient = hScrollColor2;
                hsb.m_border.m_color1 = hScrollBarBorderFill1;
                hsb.m_border.m_color2 = hScrollBarBorderFill2;
                hsb.m_buttonOptions.m_buttonShape.m_colorBorder = hScrollShapeBorder;
                hsb.m_buttonOptions.m_buttonShape.m_color1 = hScrollShapeFill1;
                hsb.m_buttonOptions.m_buttonShape.m_color2 = hScrollShapeFill2;
                hsb.m_buttonOptions.m_symbol.m_color1 = hScrollSymbolFill1;
                hsb.m_buttonOptions.m_symbol.m_color2 = hScrollSymbolFill2;
                hsb.m_buttonOptions.m_symbol.m_colorBorder = hScrollSymbolBorder;
                hsb.m_scrollThumbOptions.m_buttonShape.m_colorBorder = hScrollThumbBorder;
                hsb.m_scrollThumbOptions.m_buttonShape.m_color1 = hScrollThumbFill1;
                hsb.m_scrollThumbOptions.m_buttonShape.m_color2 = hScrollThumbFill2;
            }
            // Vertical bars receive exactly the same hScroll colors, so both orientations look
            // alike.
            foreach (VerticalScrollBar vsb in m_listVerticalScrollBars)
            {
                vsb.m_backgroundFill.m_color = hScrollColor1;
                vsb.m_backgroundFill.m_colorGradient = hScrollColor2;
                vsb.m_border.m_color1 = hScrollBarBorderFill1;
                vsb.m_border.m_color2 = hScrollBarBorderFill2;
                vsb.m_buttonOptions.m_buttonShape.m_colorBorder = hScrollShapeBorder;
                vsb.m_buttonOptions.m_buttonShape.m_color1 = hScrollShapeFill1;
                vsb.m_buttonOptions.m_buttonShape.m_color2 = hScrollShapeFill2;
                vsb.m_buttonOptions.m_symbol.m_color1 = hScrollSymbolFill1;
                vsb.m_buttonOptions.m_symbol.m_color2 = hScrollSymbolFill2;
                vsb.m_buttonOptions.m_symbol.m_colorBorder = hScrollSymbolBorder;
                vsb.m_scrollThumbOptions.m_buttonShape.m_colorBorder = hScrollThumbBorder;
                vsb.m_scrollThumbOptions.m_buttonShape.m_color1 = hScrollThumbFill1;
                vsb.m_scrollThumbOptions.m_buttonShape.m_color2 = hScrollThumbFill2;
            }
            #endregion Scrollbars
        }

        /// <summary>
        /// Returns the point at which the text item must be placed so that, once rotated by its
        /// angle, it sits in the requested alignment around m_pnLocation.
        /// </summary>
        internal PointFloat LocationOfTextThatShouldBeDrawnAtCertainAngle(
            Arction.RenderingDefinitions.BatchTextDrawItem mT,
            BD measureText
            )
        {
            // An empty measured rectangle means the text has not been measured yet, so measureText
            // is called with the text and font and the result stored on the item before any size
            // is read.
            if (mT.m_rectFTextMeasured == System.Drawing.Rectangle.Empty)
            {
                mT.m_rectFTextMeasured = measureText(mT.m_strText, mT.m_font);
            }
            // With no rotation the bounding box is the measured box, so only half-size shifts are
            // needed; Near alignment leaves the location unchanged.
            if (mT.m_dAngle == 0)
            {
                PointFloat vTemp = new PointFloat(mT.m_pnLocation.X, mT.m_pnLocation.Y);

                // Example: width 40, height 10 at (100, 50) with center and center alignment
                // returns (80, 45).
                if (mT.m_enumHorizontalAlign == Alignment.Center)
                {
                    vTemp.X -= mT.m_rectFTextMeasured.Width / 2;
                }
                else if (mT.m_enumHorizontalAlign == Alignment.Far)
                {
                    // Far alignment adds half the width here rather than subtracting it.
                    vTemp.X += mT.m_rectFTextMeasured.Width / 2;
                }

                if (mT.m_enumVerticalAlign == Alignment.Center)
                {
                    vTemp.Y -= mT.m_rectFTextMeasured.Height / 2;
                }
                else if (mT.m_enumVerticalAlign == Alignment.Far)
                {
                    vTemp.Y += mT.m_rectFTextMeasured.Height / 2;
                }

                return vTemp;
            }

            // Half sizes put the box's center at the origin, so rotating it keeps that center in
            // place.
            float fWidthHalf1_2, fHeightHalf1_2;
            fWidthHalf1_2 = mT.m_rectFTextMeasured.Width / 2f;
            fHeightHalf1_2 = mT.m_rectFTextMeasured.Height / 2f;

            // Degrees become radians and the sign is flipped before the Z rotation matrix is
            // built.
            float fAngleToRotateBy = -(float)((System.Math.PI / 180.0) * mT.m_dAngle);

            SharpDX.Matrix mx;

            mx = SharpDX.Matrix.RotationZ(fAngleToRotateBy);

            const int cornerCount = 4;
            // Corners run clockwise from top-left around the origin-centered box.
            SharpDX.Vector2[] corners = new SharpDX.Vector2[cornerCount];
            corners[0].X = -fWidthHalf1_2;
            corners[0].Y = -fHeightHalf1_2;

            corners[1].X = fWidthHalf1_2;
            corners[1].Y = -fHeightHalf1_2;

            corners[2].X = fWidthHalf1_2;
            corners[2].Y = fHeightHalf1_2;

            corners[3].X = -fWidthHalf1_2;
            corners[3].Y = fHeightHalf1_2;
            // Rotates all four corners in place, with the same array as source and destination.
            SharpDX.Vector2.TransformCoordinate(corners, ref mx, corners);

            // Min and max start at the opposite float limits so the first corner sets all four
            // extents.
            float fW = float.MinValue;
            float fW1 = float.MaxValue;
            float fH = float.MinValue;
            float fH1 = float.MaxValue;
            // fW and fW1 end as the maximum and minimum X of the rotated corners, fH and fH1 as
            // the maximum and minimum Y.
            for (int i = 0; i < cornerCount; i++)
            {
                if (corners[i].X > fW) fW = corners[i].X;
                if (corners[i].X < fW1) fW1 = corners[i].X;

                if (corners[i].Y > fH) fH = corners[i].Y;
                if (corners[i].Y < fH1) fH1 = corners[i].Y;
            }

            float X;
            float Y;

            // Near alignment keeps the offset at zero on that axis.
            X = 0;
            Y = 0;

            // Center shifts left by the rotated box's right extent. Example: a 40 by 10 box turned
            // 90 degrees spans X from -5 to 5 and Y from -20 to 20, so Center gives X = -5 and Far
            // gives X = 5.
            if (mT.m_enumHorizontalAlign == Alignment.Center)
            {
                X = -fW;
            }
            else if (mT.m_enumHorizontalAlign == Alignment.Far)
            {
                X = -fW1;
            }

            // Vertical alignment uses the Y extents the same way: for the 90 degree example,
            // Center gives Y = -20 and Far gives Y = 20.
            if (mT.m_enumVerticalAlign == Alignment.Center)
            {
                Y = -fH;
            }
            else if (mT.m_enumVerticalAlign == Alignment.Far)
            {
                Y = -fH1;
            }

            // The offsets are added to the original location; the 90 degree example at (100, 50)
            // with center and center alignment returns (95, 30).
            return new PointFloat(mT.m_pnLocation.X + X, mT.m_pnLocation.Y + Y);
        }
    }
}
