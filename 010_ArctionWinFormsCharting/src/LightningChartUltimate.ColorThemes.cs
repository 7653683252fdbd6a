/*
 * Applies a color theme to the chart control and works out where a text item should be drawn.
 * SetColorTheme loads a default palette into local variables and overrides them for the two themes
 * it recognizes. It then derives minor-tick and grid colors from the major-tick colors. After that
 * it walks each view the control holds (XY, 3D, polar, Smith, 3D pie) and both scroll bar lists,
 * writing the colors into their style fields. Series, bars, constant lines and pie slices take
 * palette colors through a running index that restarts for each kind of element.
 * PointToPixelHorizontal measures the text once and keeps the size on the item, then shifts the
 * item's anchor by half that size when unrotated, or by the bounding box of the rotated text
 * rectangle when an angle is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Titles;
using SharpDX;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting 
{ 
	#region LightningChartUltimate

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Recolors the chart in place. Every local starts from DefaultColors, the SkyBlue and
        /// LightGray branches replace most of them, and any other ColorTheme value keeps the
        /// defaults together with the black-background series palette. The method only assigns
        /// fields of objects that already exist and makes no call to repaint, so elements created
        /// after the call are not touched by it.
        /// </summary>
        void SetColorTheme(ColorTheme colorTheme)
        {
            // The loops further down read only these locals, never DefaultColors directly. A new
            // theme therefore needs a branch that assigns the same set of variables; any variable
            // it leaves alone keeps its default value.
            Color[] arrSeriesColors = DefaultColors.SeriesForBlackBackground;
            Color bgBackground = DefaultColors.Background;
            Color bgBackgroundGradient = DefaultColors.BackgroundGradient;
            Color gBackground = DefaultColors.GraphBackground;
            Color gBackgroundGradient = DefaultColors.GraphBackgroundGradient;
            Color titleText = DefaultColors.Title;
            Color gBorder = DefaultColors.GraphBorder;
            Color axTitle = DefaultColors.AxisTitle;
            Color axToggle = DefaultColors.XAxis;
            Color axCursor = DefaultColors.YAxis;
            Color axPolarCursor = DefaultColors.PolarAxis;
            Color axisColor = DefaultColors.YAxis;
            Color scaleColor = DefaultColors.AxisNibs2D;
            Color axisColor3D = DefaultColors.AxisNibs3D;
            Color axMajorTick = DefaultColors.AxisMajorDivTick;
            Color axMajorTick3D = DefaultColors.AxisMajorDivTick3D;
            Color axLabels = DefaultColors.AxisLabels;
            Color annBorder = DefaultColors.AnnotationBorder;
            Color annArrow = DefaultColors.AnnotationArrow;
            Color annFill = DefaultColors.AnnotFill;
            Color annFillGradient = DefaultColors.AnnotFillGradient;
            Color annText = DefaultColors.Annottext;
            Color lbFill = DefaultColors.LegendBox;
            Color lbFillGradient = DefaultColors.LegendBoxGradient;
            Color lbBorder = DefaultColors.LegendBoxBorder;
            Color lbCategory = DefaultColors.LegendBoxCategory;
            Color lbText = DefaultColors.LegendBoxText;
            Color lbCheckBox = DefaultColors.LegendBoxCheckBox;
            Color lbCheckMark = DefaultColors.LegendBoxCheckMark;
            Color lbShadow = DefaultColors.LegendBoxShadow;
            Color lbValue = DefaultColors.LegendBoxValueLabels;
            // Unit text starts from the same default as value labels, and the zoom-out fill below
            // starts from the same default as the zoom fill; both light themes later set each of
            // them on its own line.
            Color lbUnits = DefaultColors.LegendBoxValueLabels;
            Color cursorColor = DefaultColors.LineSeriesCursor;
            Color axZoomBorder = DefaultColors.ZoomRectangle;
            Color axZoomFill = DefaultColors.ZoomRectangleFill;
            Color axZoomOutFill = DefaultColors.ZoomRectangleFill;
            Color pieSliceBorderColor = Color.White;
            Color ScrollBar_BackgroundFill_Color = DefaultColors.ScrollBar_BackgroundFill_Color;
            Color ScrollBar_BackgroundFill_GradientColor = DefaultColors.ScrollBar_BackgroundFill_GradientColor;
            Color ScrollBar_Border_Color1 = DefaultColors.ScrollBar_Border_Color1;
            Color ScrollBar_Border_Color2 = DefaultColors.ScrollBar_Border_Color2;
            Color ScrollBar_ButtonOptions_BorderColor = DefaultColors.ScrollBar_ButtonOptions_BorderColor;
            Color ScrollBar_ButtonOptions_Color1 = DefaultColors.ScrollBar_ButtonOptions_Color1;
            Color ScrollBar_ButtonOptions_Color2 = DefaultColors.ScrollBar_ButtonOptions_Color2;
            Color ScrollBar_ButtonOptions_Icon_BorderColor = DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor;
            Color ScrollBar_ButtonOptions_Icon_Color1 = DefaultColors.ScrollBar_ButtonOptions_Icon_Color1;
            Color ScrollBar_ButtonOptions_Icon_Color2 = DefaultColors.ScrollBar_ButtonOptions_Icon_Color2;
            Color ScrollBar_ScrollThumbOptions_BorderColor = DefaultColors.ScrollBar_ScrollThumbOptions_BorderColor;
            Color ScrollBar_ScrollThumbOptions_Color1 = DefaultColors.ScrollBar_ScrollThumbOptions_Color1;
            Color ScrollBar_ScrollThumbOptions_Color2 = DefaultColors.ScrollBar_ScrollThumbOptions_Color2;


            // Only the two light themes set this flag. When it is true, every series line, bar
            // base, constant line base and pie slice color is passed through CalculateGradient
            // with pieSliceBorderColor and 50, instead of taking the palette color as it is.
            bool flatLineSeries = false;
            if (colorTheme == ColorTheme.SkyBlue)
            {
                // Light themes switch from the black-background palette to DefaultColors.Series.
                arrSeriesColors = DefaultColors.Series;
                bgBackground = Color.White;
                bgBackgroundGradient = Color.SteelBlue;
                // The graph fill pair comes from CalculateGradient between white and
                // bgBackgroundGradient, with 10 and 30 as the third argument. It therefore depends
                // on the value assigned on the line just above; moving these two lines above that
                // assignment would feed them the default gradient color instead.
                gBackground = ExtensionsClass.CalculateGradient(Color.White, bgBackgroundGradient, 10);
                gBackgroundGradient = ExtensionsClass.CalculateGradient(Color.White, bgBackgroundGradient, 30);
                titleText = Color.White;
                gBorder = Color.DarkBlue;
                axTitle = Color.White;
                axToggle = Color.RoyalBlue;
                axCursor = Color.DodgerBlue;
                axisColor = Color.RoyalBlue;
                axPolarCursor = Color.RoyalBlue;
                axMajorTick = Color.FromArgb(200, 0, 0, 0);
                axMajorTick3D = Color.FromArgb(200, 0, 0, 0);
                axLabels = Color.MidnightBlue;
                scaleColor = Color.AliceBlue;
                axisColor3D = Color.AliceBlue;
                annArrow = Color.DarkBlue;
                annBorder = Color.DarkBlue;
                annFill = Color.SkyBlue;
                annFillGradient = Color.MidnightBlue;
                annText = Color.White;
                lbFill = Color.DodgerBlue;
                lbFillGradient = Color.MidnightBlue;
                lbBorder = Color.FromArgb(RH, 0, 0, 200);
                lbCategory = Color.Cyan;
                lbText = Color.AliceBlue;
                lbCheckBox = Color.MidnightBlue;
                lbCheckMark = Color.Aqua;
                lbShadow = Color.FromArgb(RH, 0, 0, 64);
                lbValue = Color.AliceBlue;
                lbUnits = Color.AliceBlue;
                // FromArgb(120, Color.Navy) keeps Navy's red, green and blue and replaces its
                // alpha with 120, giving a semi-transparent cursor line.
                cursorColor = Color.FromArgb(120, Color.Navy);
                axZoomBorder = Color.FromArgb(200, 0, 0, 100);
                axZoomFill = Color.FromArgb(30, 0, 192, 255);
                axZoomOutFill = Color.FromArgb(30, 0, 192, 255);
                pieSliceBorderColor = Color.MidnightBlue;
                // Setting this flag changes how every palette-based color below is produced, not
                // only line series.
                flatLineSeries = true;

                // The scroll bar values set here are read only by the two scroll bar loops at the
                // end of the method.
                ScrollBar_BackgroundFill_Color = Color.White;
                ScrollBar_BackgroundFill_GradientColor = Color.SteelBlue;
                ScrollBar_Border_Color1 = Color.SteelBlue;
                ScrollBar_Border_Color2 = Color.LightSteelBlue;
                ScrollBar_ButtonOptions_BorderColor = Color.LightSteelBlue;
                ScrollBar_ButtonOptions_Color1 = Color.White;
                ScrollBar_ButtonOptions_Color2 = Color.SteelBlue;
                ScrollBar_ButtonOptions_Icon_BorderColor = Color.LightSteelBlue;
                ScrollBar_ButtonOptions_Icon_Color1 = Color.Black;
                ScrollBar_ButtonOptions_Icon_Color2 = Color.SteelBlue;
                ScrollBar_ScrollThumbOptions_BorderColor = Color.LightSteelBlue;
                ScrollBar_ScrollThumbOptions_Color1 = Color.White;
                ScrollBar_ScrollThumbOptions_Color2 = Color.SteelBlue;
            }
            else if (colorTheme == ColorTheme.LightGray)
            {
                arrSeriesColors = DefaultColors.Series;
                bgBackground = Color.White;
                bgBackgroundGradient = Color.FromArgb(236, 236, 236);
                // Same derivation as the SkyBlue branch, but toward a light gray of 236, 236, 236.
                gBackground = ExtensionsClass.CalculateGradient(Color.White, bgBackgroundGradient, 10);
                gBackgroundGradient = ExtensionsClass.CalculateGradient(Color.White, bgBackgroundGradient, 30);
                titleText = Color.DarkGray;
                gBorder = Color.DimGray;
                axTitle = Color.DarkGray;
                axToggle = Color.FromArgb(160, 160, 160);
                axCursor = Color.FromArgb(180, 180, 180);
                axisColor = Color.FromArgb(160, 160, 160);
                axPolarCursor = Color.FromArgb(160, 160, 160);
                axMajorTick = Color.FromArgb(200, 0, 0, 0);
                axMajorTick3D = Color.FromArgb(200, 0, 0, 0);
                axLabels = Color.FromArgb(50, 50, 50);
                scaleColor = Color.DimGray;
                axisColor3D = Color.DimGray;
                annArrow = Color.FromArgb(100, 100, 100);
                annBorder = Color.FromArgb(100, 100, 100);
                annFill = Color.FromArgb(200, 200, 200);
                annFillGradient = Color.FromArgb(150, 150, 150);
                annText = Color.Black;
                lbFill = Color.WhiteSmoke;
                lbFillGradient = Color.Gainsboro;
                lbBorder = Color.FromArgb(160, 150, 150, 150);
                lbCategory = Color.Black;
                lbText = Color.FromArgb(30, 30, 30);
                lbCheckBox = Color.Black;
                lbCheckMark = Color.DimGray;
                lbShadow = Color.FromArgb(160, 0, 0, 0);
                lbValue = Color.Black;
                lbUnits = Color.Black;
                // The alpha of 120 is applied to a dark gray of 40, 40, 40 rather than to a named
                // color.
                cursorColor = Color.FromArgb(120, Color.FromArgb(40, 40, 40));
                axZoomBorder = Color.FromArgb(200, 50, 50, 50);
                axZoomFill = Color.FromArgb(30, 50, 50, 50);
                axZoomOutFill = Color.FromArgb(30, 50, 50, 50);
                pieSliceBorderColor = Color.DarkGray;
                flatLineSeries = true;

                ScrollBar_BackgroundFill_Color = Color.White;
                ScrollBar_BackgroundFill_GradientColor = Color.DarkGray;
                ScrollBar_Border_Color1 = Color.DarkGray;
                ScrollBar_Border_Color2 = Color.LightGray;
                ScrollBar_ButtonOptions_BorderColor = Color.LightGray;
                ScrollBar_ButtonOptions_Color1 = Color.White;
                ScrollBar_ButtonOptions_Color2 = Color.DarkGray;
                ScrollBar_ButtonOptions_Icon_BorderColor = Color.Silver;
                ScrollBar_ButtonOptions_Icon_Color1 = Color.Black;
                ScrollBar_ButtonOptions_Icon_Color2 = Color.DarkGray;
                ScrollBar_ScrollThumbOptions_BorderColor = Color.LightGray;
                ScrollBar_ScrollThumbOptions_Color1 = Color.White;
                ScrollBar_ScrollThumbOptions_Color2 = Color.DarkGray;
            }

            // Minor tick, major grid and minor grid colors are derived rather than themed. They
            // keep the major tick's red, green and blue and divide its alpha using integer
            // division. With alpha 200, as in both light themes, the minor tick gets 100, the
            // major grid 50 and the minor grid 100 / 4 = 25. A major tick alpha below 4 makes the
            // major grid fully transparent.
            Color axMinorTick = Color.FromArgb(axMajorTick.A / 2, axMajorTick.R, axMajorTick.G, axMajorTick.B);
            Color axMajorGrid = Color.FromArgb(axMajorTick.A / 4, axMajorTick.R, axMajorTick.G, axMajorTick.B);
            Color axMinorGrid = Color.FromArgb(axMinorTick.A / 4, axMinorTick.R, axMinorTick.G, axMinorTick.B);
            // The same halving and quartering applies to the 3D tick set, starting from
            // axMajorTick3D, so 2D and 3D grids can differ only through their two major tick
            // colors.
            Color axMinorTick3D = Color.FromArgb(axMajorTick3D.A / 2, axMajorTick3D.R, axMajorTick3D.G, axMajorTick3D.B);
            Color axMajorGrid3D = Color.FromArgb(axMajorTick3D.A / 4, axMajorTick3D.R, axMajorTick3D.G, axMajorTick3D.B);
            Color axMinorGrid3D = Color.FromArgb(axMinorTick3D.A / 4, axMinorTick3D.R, axMinorTick3D.G, axMinorTick3D.B);

            // Background.
            m_title.m_color = titleText;
            // The control-level title and background are colored first, whether or not any view
            // exists.
            m_fillBackground.m_color = bgBackground;
            m_fillBackground.m_colorGradient = bgBackgroundGradient;

            // ViewXY.
            if (m_viewXY != null)
            {
                // Each view block is skipped when its field is null, so only views the control has
                // created take on the theme.
                ViewXY viewXY = this.m_viewXY;
                // Graphs.
                if (viewXY.m_fillGraph != null)
                {
                    // The XY graph uses both derived graph colors. The polar and Smith blocks
                    // below use gBackground for both ends instead.
                    viewXY.m_fillGraph.m_color = gBackground;
                    viewXY.m_fillGraph.m_colorGradient = gBackgroundGradient;
                }
                viewXY.m_tbMarginBorder.m_Color = gBorder;

                // ZoomPanOptions
                if (viewXY.m_zoomPanOptions != null)
                {
                    // Each zoom rectangle part is checked on its own, so one missing style object
                    // does not stop the others from being colored.
                    if (viewXY.m_zoomPanOptions.m_zoomRectLine != null)
                    {
                        viewXY.m_zoomPanOptions.m_zoomRectLine.m_color = axZoomBorder;
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomRectFill != null)
                    {
                        viewXY.m_zoomPanOptions.m_zoomRectFill.m_color = axZoomFill;
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomOutRectFill != null)
                    {
                        viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_color = axZoomOutFill;
                    }

                }

                // X-axes.
                if (viewXY.m_listXAxes != null)
                {
                    // All X axes share one set of colors. The axis line takes axToggle here, while
                    // Y axes take axCursor, so the two directions can get different axis colors
                    // within one theme.
                    foreach (AxisX axis in viewXY.m_listXAxes)
                    {
                        axis.m_title.m_color = axTitle;
                        axis.m_majorTickStyle.m_color = axMajorTick;
                        axis.m_minorTickStyle.m_color = axMinorTick;
                        axis.m_majorGrid.m_color = axMajorGrid;
                        axis.m_minorGrid.m_color = axMinorGrid;
                        axis.m_labelsFontColor = axLabels;
                        axis.m_axisColor = axToggle;
                        axis.m_scaleNib.m_color = scaleColor;
                    }
                }

                // Y-axes.
                if (viewXY.m_listYAxes != null)
                {
                    // Y axes take the same title, tick, grid, label and nib colors as X axes; only
                    // the axis line color differs.
                    foreach (AxisY axis in viewXY.m_listYAxes)
                    {
                        axis.m_title.m_color = axTitle;
                        axis.m_majorTickStyle.m_color = axMajorTick;
                        axis.m_minorTickStyle.m_color = axMinorTick;
                        axis.m_majorGrid.m_color = axMajorGrid;
                        axis.m_minorGrid.m_color = axMinorGrid;
                        axis.m_labelsFontColor = axLabels;
                        axis.m_axisColor = axCursor;
                        axis.m_scaleNib.m_color = scaleColor;
                    }
                }

                // Annotations.
                if (viewXY.m_listAnnotations != null)
                {
                    // Annotations in every view get the same five colors: border, arrow, fill pair
                    // and text.
                    foreach (AnnotationXY ann in viewXY.m_listAnnotations)
                    {
                        ann.m_lineStyleBorder.m_color = annBorder;
                        ann.m_lineStyleArrow.m_color = annArrow;
                        ann.m_fill.m_color = annFill;
                        ann.m_fill.m_colorGradient = annFillGradient;
                        ann.m_textStyle.m_color = annText;
                    }
                }

                // LineSeries.
                int i = 0;
                // i picks the palette entry and wraps with the modulo. With a palette of eight
                // colors, the tenth series (i = 9) gets entry 9 % 8 = 1. An empty palette array
                // would make the modulo throw DivideByZeroException. The counter restarts at zero
                // for each series kind below, so the first line series, the first line collection
                // and the first bar series share the same base color.
                foreach (PointLineSeriesBase series in viewXY.GetAllLineSeries())
                {
                    if (flatLineSeries)
                    {
                        // Despite its name, pieSliceBorderColor is used in this method only as the
                        // second argument of these CalculateGradient calls. That makes it the
                        // mixing color for every palette-based element in the light themes.
                        series.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                    }
                    else
                    {
                        series.m_lineStyle.m_color = arrSeriesColors[i % arrSeriesColors.Length];
                    }
                    i++;
                }

                // LineCollection series.
                i = 0;
                // Line collections count from zero on their own, independent of how many line
                // series came before.
                foreach (LineCollection series in viewXY.GetAllLineCollectionSeries())
                {
                    if (flatLineSeries)
                    {
                        series.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                    }
                    else
                    {
                        series.m_lineStyle.m_color = arrSeriesColors[i % arrSeriesColors.Length];
                    }
                    i++;
                }

                // HighLow series.
                i = 0;
                // HighLow series get a line color in the same way, then a fill pair derived from
                // it.
                foreach (HighLowSeriesBase series in viewXY.GetAllHighLowSeries())
                {
                    if (flatLineSeries)
                    {
                        series.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                    }
                    else
                    {
                        series.m_lineStyle.m_color = arrSeriesColors[i % arrSeriesColors.Length];
                    }
                    // The fill pair is computed from the line color assigned just above, using
                    // CalculateGradient toward black at 20 and toward white at 40. These lines
                    // must stay after that assignment, or the fill would be based on the series'
                    // previous line color.
                    series.m_fill.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, Color.Black, 20);
                    series.m_fill.m_colorGradient = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, Color.White, 40);
                    i++;
                }

                // Bar series have no line style here. The chosen base color only feeds a fill pair
                // derived exactly as for HighLow series.
                i = 0;
                // ColumnSeries.
                if (viewXY.m_listBarSeries != null)
                {
                    foreach (BarSeries series in viewXY.m_listBarSeries)
                    {
                        Color colorBase;
                        if (flatLineSeries)
                        {
                            colorBase = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                        }
                        else
                        {
                            colorBase = arrSeriesColors[i % arrSeriesColors.Length];
                        }
                        series.m_fill.m_color = ExtensionsClass.CalculateGradient(colorBase, Color.Black, 20);
                        series.m_fill.m_colorGradient = ExtensionsClass.CalculateGradient(colorBase, Color.White, 40);
                        i++;
                    }
                }

                i = 0;
                // Constant lines take their base color through CalculateGradient toward black at
                // 20, the same transform that produces the first fill color of bars and HighLow
                // series.
                foreach (ConstantLine series in viewXY.m_listConstantLineSeries)
                {
                    Color colorBase;
                    if (flatLineSeries)
                    {
                        colorBase = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                    }
                    else
                    {
                        colorBase = arrSeriesColors[i % arrSeriesColors.Length];
                    }

                    series.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(colorBase, Color.Black, 20);
                    i++;
                }

                // Cursors.
                if (viewXY.m_listCursors != null)
                {
                    foreach (LineSeriesCursor cursor in viewXY.m_listCursors)
                    {
                        // All cursors get the one cursor color, whatever their index.
                        cursor.m_lineStyle.m_color = cursorColor;
                    }
                }

                // Legend boxes.
                if (viewXY.m_listLegendBoxes != null)
                {
                    foreach (LegendBoxXY legendBox in viewXY.m_listLegendBoxes)
                    {
                        // Null entries in the legend box list are skipped rather than stopping the
                        // loop.
                        if (legendBox != null)
                        {
                            legendBox.m_fill.m_color = lbFill;
                            legendBox.m_fill.m_colorGradient = lbFillGradient;
                            legendBox.m_colorBorder = lbBorder;
                            legendBox.m_colorCategory = lbCategory;
                            legendBox.m_colorSeriesTitle = lbText;
                            legendBox.m_colorCheckBox = lbCheckBox;
                            legendBox.m_colorCheckMark = lbCheckMark;
                            legendBox.m_shadow.m_color = lbShadow;
                            legendBox.m_colorSeriesValue = lbValue;
                            legendBox.m_colorUnits = lbUnits;
                        }
                    }
                }
            }

            // View3D.
            if (m_view3D != null)
            {
                // The 3D view uses its own tick and grid set, derived from axMajorTick3D, and the
                // 3D nib color.
                View3D view3D = this.m_view3D;

                // Axes.
                foreach (Axis3DBase axis in view3D.GetAxes())
                {
                    // The 3D axis line takes axisColor, which both light themes set to the same
                    // value as their X-axis line color.
                    axis.m_axisColor = axisColor;

                    // The drag nib gets axisColor3D, while XY and polar axes give their scale nibs
                    // scaleColor.
                    axis.m_title.m_color = axTitle;
                    axis.m_majorTickStyle.m_color = axMajorTick3D;
                    axis.m_minorTickStyle.m_color = axMinorTick3D;
                    axis.m_majorGrid.m_color = axMajorGrid3D;
                    axis.m_minorGrid.m_color = axMinorGrid3D;
                    axis.m_labelsFontColor = axLabels;
                    axis.m_axisDragNib.m_color = axisColor3D;
                }

                // Annotations.
                foreach (Annotation3D ann in view3D.m_listAnnotations)
                {
                    // 3D annotations get the same five annotation colors as the other views.
                    ann.m_lineStyleBorder.m_color = annBorder;
                    ann.m_lineStyleArrow.m_color = annArrow;
                    ann.m_fill.m_color = annFill;
                    ann.m_fill.m_colorGradient = annFillGradient;
                    ann.m_textStyle.m_color = annText;
                }

                // Legend box.
                view3D.m_legendBox3D.m_fill.m_color = lbFill;
                view3D.m_legendBox3D.m_fill.m_colorGradient = lbFillGradient;
                view3D.m_legendBox3D.m_colorBorder = lbBorder;
                view3D.m_legendBox3D.m_colorCategory = lbCategory;
                view3D.m_legendBox3D.m_colorSeriesTitle = lbText;
                view3D.m_legendBox3D.m_colorCheckBox = lbCheckBox;
                view3D.m_legendBox3D.m_colorCheckMark = lbCheckMark;
                view3D.m_legendBox3D.m_shadow.m_color = lbShadow;
                view3D.m_legendBox3D.m_colorSeriesValue = lbValue;
                view3D.m_legendBox3D.m_colorUnits = lbUnits;

            }

            // ViewPolar.
            if (m_viewPolar != null)
            {
                ViewPolar viewPolar = this.m_viewPolar;

                // Graph.
                if (viewPolar.m_fillGraph != null)
                {
                    // The polar graph fill gets gBackground for both its color and its gradient
                    // color, so the two ends hold the same value.
                    viewPolar.m_fillGraph.m_color = gBackground;
                    viewPolar.m_fillGraph.m_colorGradient = gBackground;
                }

                // Annotations.
                foreach (AnnotationPolar ann in viewPolar.m_listAnnotations)
                {
                    // Polar annotations take the shared annotation colors, the same as in the XY
                    // view.
                    ann.m_lineStyleBorder.m_color = annBorder;
                    ann.m_lineStyleArrow.m_color = annArrow;
                    ann.m_fill.m_color = annFill;
                    ann.m_fill.m_colorGradient = annFillGradient;
                    ann.m_textStyle.m_color = annText;
                }

                // X-axes.
                foreach (AxisPolar axis in viewPolar.Axes)
                {
                    // The three grid label colors are converted with ExtensionsClass.ToCurrentPlat
                    // and set through properties. The remaining colors in this loop are written
                    // straight into fields as System.Drawing colors.
                    axis.m_axisColor = axPolarCursor;
                    axis.MajorGrid.LabelsColor = ExtensionsClass.ToCurrentPlat(axLabels);
                    axis.MinorGrid.LabelsColor = ExtensionsClass.ToCurrentPlat(axLabels);
                    axis.GridAngular.LabelsColor = ExtensionsClass.ToCurrentPlat(axLabels);

                    // Polar axes use the 2D tick and grid set, derived from axMajorTick, not the
                    // 3D set.
                    axis.m_title.m_color = axTitle;
                    axis.m_majorTickStyle.m_color = axMajorTick;
                    axis.m_minorTickStyle.m_color = axMinorTick;
                    axis.m_majorGrid.m_color = axMajorGrid;
                    axis.m_minorGrid.m_color = axMinorGrid;
                    axis.m_scaleNib.m_color = scaleColor;
                }

                // Legend box.
                if (viewPolar.m_legendBox != null)
                {
                    // The polar legend box receives fill, border, text, checkbox and shadow colors
                    // here, but no value or unit colors.
                    viewPolar.m_legendBox.m_fill.m_color = lbFill;
                    viewPolar.m_legendBox.m_fill.m_colorGradient = lbFillGradient;
                    viewPolar.m_legendBox.m_colorBorder = lbBorder;
                    viewPolar.m_legendBox.m_colorCategory = lbCategory;
                    viewPolar.m_legendBox.m_colorSeriesTitle = lbText;
                    viewPolar.m_legendBox.m_colorCheckBox = lbCheckBox;
                    viewPolar.m_legendBox.m_colorCheckMark = lbCheckMark;
                    viewPolar.m_legendBox.m_shadow.m_color = lbShadow;
                }
            }

            // ViewSmith.
            if (m_viewSmith != null)
            {
                // The Smith view's graph fill and legend box are reached through its ViewRoundBase
                // reference, while its annotations are read from m_viewSmith directly.
                ViewRoundBase viewRound = this.m_viewSmith;

                // Graph.
                if (viewRound.m_fillGraph != null)
                {
                    // As in the polar view, both fill ends get gBackground.
                    viewRound.m_fillGraph.m_color = gBackground;
                    viewRound.m_fillGraph.m_colorGradient = gBackground;
                }

                // Annotations.
                foreach (AnnotationSmith ann in m_viewSmith.m_listAnnotations)
                {
                    // Smith annotations take the shared annotation colors.
                    ann.m_lineStyleBorder.m_color = annBorder;
                    ann.m_lineStyleArrow.m_color = annArrow;
                    ann.m_fill.m_color = annFill;
                    ann.m_fill.m_colorGradient = annFillGradient;
                    ann.m_textStyle.m_color = annText;
                }


                // Legend box.
                if (viewRound.m_legendBox != null)
                {
                    // Like the polar box, the Smith legend box gets no value or unit colors.
                    viewRound.m_legendBox.m_fill.m_color = lbFill;
                    viewRound.m_legendBox.m_fill.m_colorGradient = lbFillGradient;
                    viewRound.m_legendBox.m_colorBorder = lbBorder;
                    viewRound.m_legendBox.m_colorCategory = lbCategory;
                    viewRound.m_legendBox.m_colorSeriesTitle = lbText;
                    viewRound.m_legendBox.m_colorCheckBox = lbCheckBox;
                    viewRound.m_legendBox.m_colorCheckMark = lbCheckMark;
                    viewRound.m_legendBox.m_shadow.m_color = lbShadow;
                }
            }

            // ViewPie3D.
            if (m_viewPie3D != null)
            {
                ViewPie3D viewPie = this.m_viewPie3D;

                // Annotations.
                if (viewPie.m_listAnnotations != null)
                {
                    // Pie annotations take the shared annotation colors; a null annotation list is
                    // skipped.
                    foreach (Annotation3DPie ann in viewPie.m_listAnnotations)
                    {
                        ann.m_lineStyleBorder.m_color = annBorder;
                        ann.m_lineStyleArrow.m_color = annArrow;
                        ann.m_fill.m_color = annFill;
                        ann.m_fill.m_colorGradient = annFillGradient;
                        ann.m_textStyle.m_color = annText;
                    }
                }

                // Pie slices.
                int i = 0;
                // Pie slices use their own counter from zero, with the same modulo wrap and the
                // same flat-theme mixing as the XY series.
                if (viewPie.m_listPieItems != null)
                {
                    foreach (PieSlice item in viewPie.m_listPieItems)
                    {
                        if (flatLineSeries)
                        {
                            // In light themes each slice color is the palette entry passed through
                            // CalculateGradient with pieSliceBorderColor at 50.
                            item.m_colorPie = ExtensionsClass.CalculateGradient(arrSeriesColors[i % arrSeriesColors.Length], pieSliceBorderColor, 50);
                        }
                        else
                        {
                            item.m_colorPie = arrSeriesColors[i % arrSeriesColors.Length];
                        }
                        i++;
                    }
                }

                // Legend box.
                if (viewPie.m_legendBox3DPie != null)
                {
                    // The pie legend box is given value and unit colors but no category color.
                    viewPie.m_legendBox3DPie.m_fill.m_color = lbFill;
                    viewPie.m_legendBox3DPie.m_fill.m_colorGradient = lbFillGradient;
                    viewPie.m_legendBox3DPie.m_colorBorder = lbBorder;
                    viewPie.m_legendBox3DPie.m_colorSeriesTitle = lbText;
                    viewPie.m_legendBox3DPie.m_colorCheckBox = lbCheckBox;
                    viewPie.m_legendBox3DPie.m_colorCheckMark = lbCheckMark;
                    viewPie.m_legendBox3DPie.m_shadow.m_color = lbShadow;
                    viewPie.m_legendBox3DPie.m_colorSeriesValue = lbValue;
                    viewPie.m_legendBox3DPie.m_colorUnits = lbUnits;
                }
            }


            // Scroll bars are themed whether or not any view exists. The horizontal and vertical
            // lists receive the identical thirteen colors for background, border, buttons, button
            // icons and thumb.
            foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars)
            {
                scrollBar.m_backgroundFill.m_color = ScrollBar_BackgroundFill_Color;
                scrollBar.m_backgroundFill.m_colorGradient = ScrollBar_BackgroundFill_GradientColor;
                scrollBar.m_border.m_color1 = ScrollBar_Border_Color1;
                scrollBar.m_border.m_color2 = ScrollBar_Border_Color2;
                scrollBar.m_buttonOptions.m_buttonShape.m_colorBorder = ScrollBar_ButtonOptions_BorderColor;
                scrollBar.m_buttonOptions.m_buttonShape.m_color1 = ScrollBar_ButtonOptions_Color1;
                scrollBar.m_buttonOptions.m_buttonShape.m_color2 = ScrollBar_ButtonOptions_Color2;
                scrollBar.m_buttonOptions.m_symbol.m_color1 = ScrollBar_ButtonOptions_Icon_Color1;
                scrollBar.m_buttonOptions.m_symbol.m_color2 = ScrollBar_ButtonOptions_Icon_Color2;
                scrollBar.m_buttonOptions.m_symbol.m_colorBorder = ScrollBar_ButtonOptions_Icon_BorderColor;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_colorBorder = ScrollBar_ScrollThumbOptions_BorderColor;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = ScrollBar_ScrollThumbOptions_Color1;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = ScrollBar_ScrollThumbOptions_Color2;
            }
            // Vertical scroll bars take exactly the same values as the horizontal ones above.
            foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars)
            {
                scrollBar.m_backgroundFill.m_color = ScrollBar_BackgroundFill_Color;
                scrollBar.m_backgroundFill.m_colorGradient = ScrollBar_BackgroundFill_GradientColor;
                scrollBar.m_border.m_color1 = ScrollBar_Border_Color1;
                scrollBar.m_border.m_color2 = ScrollBar_Border_Color2;
                scrollBar.m_buttonOptions.m_buttonShape.m_colorBorder = ScrollBar_ButtonOptions_BorderColor;
                scrollBar.m_buttonOptions.m_buttonShape.m_color1 = ScrollBar_ButtonOptions_Color1;
                scrollBar.m_buttonOptions.m_buttonShape.m_color2 = ScrollBar_ButtonOptions_Color2;
                scrollBar.m_buttonOptions.m_symbol.m_color1 = ScrollBar_ButtonOptions_Icon_Color1;
                scrollBar.m_buttonOptions.m_symbol.m_color2 = ScrollBar_ButtonOptions_Icon_Color2;
                scrollBar.m_buttonOptions.m_symbol.m_colorBorder = ScrollBar_ButtonOptions_Icon_BorderColor;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_colorBorder = ScrollBar_ScrollThumbOptions_BorderColor;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = ScrollBar_ScrollThumbOptions_Color1;
                scrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = ScrollBar_ScrollThumbOptions_Color2;
            }




        }

        #region PointToPixelMethod

        /// <summary>
        /// Turns a text draw item's anchor location into the pixel point passed back to the caller,
        /// based on its measured size, rotation angle and horizontal and vertical alignment. The
        /// graphics_MeasureCallback parameter is invoked at most once per item, and its result is
        /// stored on the item.
        /// </summary>
        internal PointFloat PointToPixelHorizontal(RenderingDefinitions.BatchTextDrawItem batchTextDrawItem, CC graphics_MeasureCallback)
        {
            #region Get text rectangle.
            // The measured rectangle acts as a cache on the item. Only an empty rectangle triggers
            // the callback, so later calls reuse the stored size even if the item's text or font
            // has changed, unless the rectangle is reset to empty.
            if (batchTextDrawItem.m_rectFTextMeasured == Rectangle.Empty)
            {
                // The item's font is converted with GdiDevice.FontOf, and that result is passed to
                // the callback together with the text.
                batchTextDrawItem.m_rectFTextMeasured = graphics_MeasureCallback(batchTextDrawItem.m_strText, Arction.RenderingEngineGDI.Core.GdiDevice.FontOf(batchTextDrawItem.m_font));
            }
            #endregion

            // Horizontal.
            PointFloat pnFText;
            // Only an angle of exactly zero takes the axis-aligned path. Any other value,
            // including 360 or a tiny nonzero value, goes through the rotation path.
            if (batchTextDrawItem.m_dAngle == 0)
            {
                // The axis-aligned result starts at the anchor, and Near alignment leaves it
                // unchanged.
                pnFText = new PointFloat(batchTextDrawItem.m_pnLocation.X, batchTextDrawItem.m_pnLocation.Y);
                // Horizontal
                if (batchTextDrawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    // Center moves X left by half the measured width and Far moves it right by the
                    // same amount. For a 40-pixel-wide text anchored at X = 100, Center gives 80
                    // and Far gives 120.
                    pnFText.X -= batchTextDrawItem.m_rectFTextMeasured.Width / 2;
                }
                else if (batchTextDrawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    pnFText.X += batchTextDrawItem.m_rectFTextMeasured.Width / 2;
                }

                // Vertical
                if (batchTextDrawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    // The vertical shift works the same way with half the measured height. For a
                    // 10-pixel-high text at Y = 50, Center gives 45 and Far gives 55.
                    pnFText.Y -= batchTextDrawItem.m_rectFTextMeasured.Height / 2;
                }
                else if (batchTextDrawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    pnFText.Y += batchTextDrawItem.m_rectFTextMeasured.Height / 2;
                }

                // The shifted anchor is returned directly, without building a new point.
                return pnFText;
            }
            else
            {

                // The rotated path builds a rectangle of the measured size centered on the origin,
                // rotates it, and uses its bounding box to shift the anchor.
                float fontWidth = batchTextDrawItem.m_rectFTextMeasured.Width;
                float fontHeight = batchTextDrawItem.m_rectFTextMeasured.Height;
                // The angle is taken as degrees, converted to radians and negated before
                // Matrix.RotationZ is called. An angle of 90 becomes -π/2.
                Matrix matrix = Matrix.RotationZ(-(float)((Math.PI / 180) * batchTextDrawItem.m_dAngle));

                // The rectangle always has four corners, and the bounds loop below reads all four.
                int VERTICES_LENGTH = 4;

                Vector2[] textRectValsRotated_Screen = new Vector2[VERTICES_LENGTH];

                // The corners go top-left, top-right, bottom-right, bottom-left, with Y increasing
                // downward, each half the width and height away from the origin.
                textRectValsRotated_Screen[0].X = -fontWidth / 2;
                textRectValsRotated_Screen[0].Y = -fontHeight / 2;

                textRectValsRotated_Screen[1].X = fontWidth / 2;
                textRectValsRotated_Screen[1].Y = -fontHeight / 2;

                textRectValsRotated_Screen[2].X = fontWidth / 2;
                textRectValsRotated_Screen[2].Y = fontHeight / 2;

                textRectValsRotated_Screen[3].X = (float)-fontWidth / 2;
                textRectValsRotated_Screen[3].Y = (float)fontHeight / 2;

                // TransformCoordinate writes the rotated corners back into the same array, so
                // after this line it holds only the rotated positions.
                Vector2.TransformCoordinate(textRectValsRotated_Screen, ref matrix, textRectValsRotated_Screen);

                // These starting values make the first corner set all four bounds, and later
                // corners can only widen them.
                float maxX = float.MinValue;
                float minX = float.MaxValue;
                float maxY = float.MinValue;
                float minY = float.MaxValue;
                // The loop finds the axis-aligned bounding box of the rotated corners. A 40 by 10
                // text at 90 degrees ends up with X from -5 to 5 and Y from -20 to 20, whichever
                // direction the matrix turns.
                for (int i = 0; i < VERTICES_LENGTH; i++)
                {
                    if (textRectValsRotated_Screen[i].X > maxX)
                    {
                        maxX = textRectValsRotated_Screen[i].X;
                    }
                    if (textRectValsRotated_Screen[i].X < minX)
                    {
                        minX = textRectValsRotated_Screen[i].X;
                    }

                    if (textRectValsRotated_Screen[i].Y > maxY)
                    {
                        maxY = textRectValsRotated_Screen[i].Y;
                    }
                    if (textRectValsRotated_Screen[i].Y < minY)
                    {
                        minY = textRectValsRotated_Screen[i].Y;
                    }
                }
                // Offsets stay zero for Near alignment, so in that case the anchor is returned
                // unchanged.
                float leftOffset = 0;
                float topOffset = 0;

                if (batchTextDrawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    // Center uses the negative of maxX and Far the negative of minX. In the 40 by
                    // 10, 90-degree example, Center gives a leftOffset of -5 and Far gives +5.
                    leftOffset = -maxX;
                }
                else if (batchTextDrawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    leftOffset = -minX;
                }


                if (batchTextDrawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    // Vertically the same example gives a topOffset of -20 for Center and +20 for
                    // Far.
                    topOffset = -maxY;
                }
                else if (batchTextDrawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    topOffset = -minY;
                }


                // The offsets are added to the anchor. For an anchor at (100, 50) with both
                // alignments set to Center in the example, the result is (95, 30).
                return new PointFloat((float)(batchTextDrawItem.m_pnLocation.X + leftOffset), (float)(batchTextDrawItem.m_pnLocation.Y + topOffset));
            }
        }
        #endregion



    }
    #endregion

}
