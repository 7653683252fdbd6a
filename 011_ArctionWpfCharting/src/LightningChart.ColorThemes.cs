/*
 * Maps a ColorTheme value onto the colors of the chart's title, background, each existing view and
 * the scroll bars. Eight theme values are handed to ApplyCustomTheme with a matching theme object.
 * For every other value, a set of local colors is seeded from DefaultColors, overwritten by the
 * SkyBlue or LightGray branch when one matches, and then used to derive tick and grid colors from
 * the major tick alpha. The method then visits m_viewXY, m_view3D, m_viewPolar, m_viewSmith and
 * m_viewPie3D in that order, skips any that are null, and writes the locals through
 * ChartTools.SetThemeColor or SetThemeColorUI, cycling series through a palette. Scroll bars are
 * themed last, whichever views exist.
 */
namespace Arction.Wpf.Charting
{
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.SeriesPolar;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Views.ViewPie3D;
    using Arction.Wpf.Charting.Views.ViewPolar;
    using Arction.Wpf.Charting.Views.ViewRound;
    using Arction.Wpf.Charting.Views.ViewSmith;
    using Arction.Wpf.Charting.Views.View3D;
    using Arction.Wpf.Charting.Views.ViewXY;
    using System;
    using System.Collections.Generic;
    using Arction.RenderingDefinitions;

    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Works in two stages: it first resolves every color into a local variable, then pushes
        /// those locals into the object tree. Outside the eight custom themes, a theme's values
        /// come only from DefaultColors and the two hard-coded branches. Where a series sits in its
        /// own list decides which palette entry it gets, so reordering a list reorders its colors.
        /// </summary>
        private void ApplyColorTheme(
                  ColorTheme colorTheme)
        {
            // These eight checks run before any default is loaded and each returns at once. For
            // these themes none of the code below runs, including the scroll bar section, and
            // everything is left to ApplyCustomTheme with the named theme object.
            if (colorTheme == ColorTheme.CustomDynamicTheme)
            {
                ApplyCustomTheme(CustomDynamicTheme);
                return;
            }

            // The Magma enum value is paired with RedMagmaTheme, the one case here whose object
            // name differs from its enum name, so keep this pairing when renaming either side.
            if (colorTheme == ColorTheme.Magma)
            {
                ApplyCustomTheme(RedMagmaTheme);
                return;
            }

            if (colorTheme == ColorTheme.TurquoiseHexagon)
            {
                ApplyCustomTheme(TurquoiseHexagon);
                return;
            }

            if (colorTheme == ColorTheme.Paper)
            {
                ApplyCustomTheme(Paper);
                return;
            }

            if (colorTheme == ColorTheme.Auroras)
            {
                ApplyCustomTheme(Auroras);
                return;
            }

            if (colorTheme == ColorTheme.BrushedMetal)
            {
                ApplyCustomTheme(BrushedMetal);
                return;
            }

            if (colorTheme == ColorTheme.RedCarbon)
            {
                ApplyCustomTheme(RedCarbon);
                return;
            }

            if (colorTheme == ColorTheme.WorldCyberSpace)
            {
                ApplyCustomTheme(WorldCyberSpace);
                return;
            }


            // Defaults for every slot the theme branches may override. A theme value with no
            // branch below, that is, anything other than the eight handled above, SkyBlue or
            // LightGray, keeps exactly these values, with blending off and the default series
            // palette.
            ColorRD[] arrayColorLineSeries = ExtensionsClass.CopyArray<ColorRD>(DefaultColors.LineSeriesColors);
            ColorRD colorBackgroundOuter = ExtensionsClass.ToColorRD(DefaultColors.ChartBackground);
            ColorRD colorBackgroundInner = ExtensionsClass.ToColorRD(DefaultColors.ChartBackgroundGradient);
            ColorRD colorGraphFill = ExtensionsClass.ToColorRD(DefaultColors.GraphBackground);
            ColorRD colorGraphFillGradient = ExtensionsClass.ToColorRD(DefaultColors.GraphBackgroundGradient);
            ColorRD colorTitle = ExtensionsClass.ToColorRD(DefaultColors.Title);
            ColorRD colorMarginBorder = ExtensionsClass.ToColorRD(DefaultColors.MarginBorder);
            ColorRD colorAxisTitle = ExtensionsClass.ToColorRD(DefaultColors.AxisTitle);
            ColorRD colorAxis = ExtensionsClass.ToColorRD(DefaultColors.Axis);
            ColorRD colorRoundAxis = ExtensionsClass.ToColorRD(DefaultColors.RoundAxis);
            ColorRD colorAxis3D = ExtensionsClass.ToColorRD(DefaultColors.Axis3D);
            ColorRD colorScaleNib = ExtensionsClass.ToColorRD(DefaultColors.ScaleNib);
            ColorRD colorAxisDragNib = ExtensionsClass.ToColorRD(DefaultColors.AxisDragNib);
            ColorRD colorMajorTick = ExtensionsClass.ToColorRD(DefaultColors.MajorTick);
            ColorRD colorMajorTick3D = ExtensionsClass.ToColorRD(DefaultColors.MajorTick3D);
            ColorRD colorAxisLabels = ExtensionsClass.ToColorRD(DefaultColors.AxisLabels);
            ColorRD colorAnnotationBorder = ExtensionsClass.ToColorRD(DefaultColors.AnnotationBorder);
            ColorRD colorAnnotationArrow = ExtensionsClass.ToColorRD(DefaultColors.AnnotationArrow);
            ColorRD colorAnnotationInner = ExtensionsClass.ToColorRD(DefaultColors.AnnotationFill);
            ColorRD colorAnnotationOuter = ExtensionsClass.ToColorRD(DefaultColors.AnnotationFillGradient);
            ColorRD colorAnnotationText = ExtensionsClass.ToColorRD(DefaultColors.AnnotationText);
            ColorRD LegendBoxFill = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxFill);
            ColorRD LegendBoxFillGradient = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxFillGradient);
            ColorRD LegendBoxBorder = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxBorder);
            ColorRD LegendBoxTitleCategory = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxCategory);
            ColorRD LegendBoxTitleSeriesName = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxSeriesTitle);
            ColorRD LegendBoxTitleCheckBox = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxCheckBox);
            ColorRD LegendBoxTitleCheckMark = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxCheckMark);
            ColorRD LegendBoxShadowColor = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxShadow);
            ColorRD LegendBoxTitleSeriesValue = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxValues);
            // The units color is seeded from LegendBoxValues, the same default as the series value
            // color, so both start equal until a theme branch sets them apart.
            ColorRD LegendBoxTitleUnits = ExtensionsClass.ToColorRD(DefaultColors.LegendBoxValues);
            ColorRD colorCursor = ExtensionsClass.ToColorRD(DefaultColors.Cursor);
            ColorRD colorZoomRectLine = ExtensionsClass.ToColorRD(DefaultColors.ZoomRectLine);
            // The zoom-out rectangle line and fill have no defaults of their own. They start from
            // the zoom-in rectangle defaults and only differ if a theme branch assigns them
            // separately.
            ColorRD colorZoomOutRectLine = ExtensionsClass.ToColorRD(DefaultColors.ZoomRectLine);
            ColorRD colorZoomRectFill = ExtensionsClass.ToColorRD(DefaultColors.ZoomRectFill);
            ColorRD colorZoomOutRectFill = ExtensionsClass.ToColorRD(DefaultColors.ZoomRectFill);
            // White is only a placeholder. colorSeriesBlend is read only inside the
            // blendSeriesColors branches, so it has no effect while blending stays false.
            ColorRD colorSeriesBlend = ColorRD.White;
            // The scroll bar defaults go through ExtensionsClass.AsColorRD rather than ToColorRD,
            // the conversion used for the other defaults above; keep that call if these lines are
            // edited.
            ColorRD colorScrollBarFill = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarFill);
            ColorRD colorScrollBarFillGradient = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarFillGradient);
            ColorRD colorScrollBarBorder1 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarBorder1);
            ColorRD colorScrollBarBorder2 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarBorder2);
            ColorRD colorScrollButtonBorder = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarButtonBorder);
            ColorRD colorScrollButton1 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarButton1);
            ColorRD colorScrollButton2 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarButton2);
            ColorRD colorScrollSymbolBorder = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarSymbolBorder);
            ColorRD colorScrollSymbol1 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarSymbol1);
            ColorRD colorScrollSymbol2 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarSymbol2);
            ColorRD colorScrollThumbBorder = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarThumbBorder);
            ColorRD colorScrollThumb1 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarThumb1);
            ColorRD colorScrollThumb2 = ExtensionsClass.AsColorRD(DefaultColors.ScrollBarThumb2);
            ColorRD colorDataCursor = ExtensionsClass.ToColorRD(DefaultColors.DataCursor);
            // Alpha for polar area series fills. It is used only in the ViewPolar block, where
            // each area series' palette color is passed to ColorWithAlpha with 160.
            int areaFillAlpha = 160;
            // When true, every series family mixes its palette entry toward colorSeriesBlend
            // before use. Only the SkyBlue and LightGray branches turn it on.
            bool blendSeriesColors = false;

            // 3D properties      
            LightningChart.Wall3DColors wall3ds = new Wall3DColors();

            // These are left unassigned here because they are computed from other locals after the
            // theme branches. The tick and grid values are derived from the final major tick
            // colors, and the round-view values from colorRoundAxis and colorAxisLabels, so any
            // override must be made before those derivation lines.
            ColorRD colorMinorTick;
            ColorRD colorMajorGrid;
            ColorRD colorMinorGrid;
            ColorRD colorMinorTick3D;
            ColorRD colorMajorGrid3D;
            ColorRD colorMinorGrid3D;
            ColorRD colorRoundAxisLine;
            ColorRD colorRoundLabels;
            ColorRD colorRoundGrid;
            // Alpha levels for tick and grid colors in the polar and Smith views. They are all set
            // in one sequence after the View3D block.
            Int32 color3dAlphaRange, color3dAlphaMedium, color3dAlphaGrid, color3dAlphaMin;

            // SkyBlue and LightGray are the only branches that override the defaults. Both switch
            // to DefaultColors.ThemeLineSeriesColors for series and turn on blending.
            if (colorTheme == ColorTheme.SkyBlue)
            {
                arrayColorLineSeries = ExtensionsClass.CopyArray<ColorRD>(DefaultColors.ThemeLineSeriesColors);
                colorBackgroundOuter = ColorRD.White;
                colorBackgroundInner = ColorRD.SteelBlue;            
                // The graph fill pair is built from White and the inner background color, with 10
                // and 30 passed as the gradient amounts, so both stay tied to colorBackgroundInner
                // if it changes.
                colorGraphFill = (ColorRD.White).CalculateGradient(colorBackgroundInner, 10);
                colorGraphFillGradient = (ColorRD.White).CalculateGradient(colorBackgroundInner, 30);
                colorTitle = ColorRD.White;
                colorMarginBorder = ColorRD.DarkBlue;
                colorAxisTitle = ColorRD.RoyalBlue;
                colorAxis = ColorRD.RoyalBlue;
                colorAxis3D = ColorRD.RoyalBlue;
                colorRoundAxis = ColorRD.RoyalBlue;
                // The alpha of 200 here matters beyond the major tick: minor ticks and grid lines
                // take their alpha as fractions of it.
                colorMajorTick = ColorRD.FromArgb(200, 0, 0, 0);
                colorMajorTick3D = ColorRD.FromArgb(200, 0, 0, 0);
                colorAxisLabels = ColorRD.MidnightBlue;
                colorScaleNib = ColorRD.AliceBlue;
                colorAxisDragNib = ColorRD.AliceBlue;

                // annotations
                colorAnnotationArrow = ColorRD.DarkBlue;
                colorAnnotationBorder = ColorRD.DarkBlue;
                colorAnnotationInner = ColorRD.SkyBlue;
                colorAnnotationOuter = ColorRD.MidnightBlue;
                colorAnnotationText = ColorRD.White;

                // legend box
                LegendBoxFill = ColorRD.DodgerBlue;
                LegendBoxFillGradient = ColorRD.MidnightBlue;
                // The legend border and shadow carry an alpha of 160, so the content behind them
                // partly shows through.
                LegendBoxBorder = ColorRD.FromArgb(160, 0, 0, 200);
                LegendBoxTitleCategory = ColorRD.Cyan;
                LegendBoxTitleSeriesName = ColorRD.AliceBlue;
                LegendBoxTitleCheckBox = ColorRD.MidnightBlue;
                LegendBoxTitleCheckMark = ColorRD.Aqua;
                LegendBoxShadowColor = ColorRD.FromArgb(160, 0, 0, 64);
                LegendBoxTitleSeriesValue = ColorRD.AliceBlue;
                LegendBoxTitleUnits = ColorRD.AliceBlue;

                // series cursors
                colorCursor = ColorRD.FromArgb(120, ColorRD.Navy);

                // zoom rectangle
                colorZoomRectLine = ColorRD.FromArgb(200, 0, 0, 100);
                colorZoomOutRectLine = ColorRD.FromArgb(200, 0, 0, 100);
                colorZoomRectFill = ColorRD.FromArgb(30, 0, 192, 255);
                colorZoomOutRectFill = ColorRD.FromArgb(30, 0, 192, 255);

                // Series colors in this theme are each palette entry run through CalculateGradient
                // toward MidnightBlue with 50, not the raw palette entries.
                colorSeriesBlend = ColorRD.MidnightBlue;
                blendSeriesColors = true;

                // scroll bars
                colorScrollBarFill = ColorRD.White;
                colorScrollBarFillGradient = ColorRD.SteelBlue;
                colorScrollBarBorder1 = ColorRD.SteelBlue;
                colorScrollBarBorder2 = ColorRD.LightSteelBlue;
                colorScrollButtonBorder = ColorRD.LightSteelBlue;
                colorScrollButton1 = ColorRD.White;
                colorScrollButton2 = ColorRD.SteelBlue;
                colorScrollSymbolBorder = ColorRD.LightSteelBlue;
                colorScrollSymbol1 = ColorRD.Black;
                colorScrollSymbol2 = ColorRD.SteelBlue;
                colorScrollThumbBorder = ColorRD.LightSteelBlue;
                colorScrollThumb1 = ColorRD.White;
                colorScrollThumb2 = ColorRD.SteelBlue;

                // colorDataCursor is only passed on when the XY view has a data cursor with a
                // results object.
                colorDataCursor = ColorRD.AliceBlue;
            }
            else if (colorTheme == ColorTheme.LightGray)
            {
                // LightGray uses the same theme palette as SkyBlue. Its gray tones differ mainly
                // in the backgrounds, axes, legend and scroll bar colors.
                arrayColorLineSeries = ExtensionsClass.CopyArray<ColorRD>(DefaultColors.ThemeLineSeriesColors);
                colorBackgroundOuter = ColorRD.White;
                colorBackgroundInner = ColorRD.FromArgb(210, 210, 210);
                
                // The graph fill start color is computed from White toward colorBackgroundOuter,
                // which is White in this branch. The gradient end is computed from White toward
                // the inner 210 gray with 50.
                colorGraphFill = (ColorRD.White).CalculateGradient(colorBackgroundOuter, 10);
                colorGraphFillGradient = (ColorRD.White).CalculateGradient(colorBackgroundInner, 50);
                colorTitle = ColorRD.DarkGray;
                colorMarginBorder = ColorRD.DimGray;
                colorAxisTitle = ColorRD.DarkGray;
                colorAxis = ColorRD.FromArgb(160, 160, 160);
                colorAxis3D = ColorRD.FromArgb(160, 160, 160);
                colorRoundAxis = ColorRD.FromArgb(160, 160, 160);
                colorMajorTick = ColorRD.FromArgb(200, 0, 0, 0);
                colorMajorTick3D = ColorRD.FromArgb(200, 0, 0, 0);
                colorAxisLabels = ColorRD.FromArgb(50, 50, 50);
                colorScaleNib = ColorRD.DimGray;
                colorAxisDragNib = ColorRD.DimGray;

                // annotations
                colorAnnotationArrow = ColorRD.FromArgb(100, 100, 100);
                colorAnnotationBorder = ColorRD.FromArgb(100, 100, 100);
                colorAnnotationInner = ColorRD.FromArgb(200, 200, 200);
                colorAnnotationOuter = ColorRD.FromArgb(150, 150, 150);
                colorAnnotationText = ColorRD.Black;

                // legend box
                LegendBoxFill = ColorRD.WhiteSmoke;
                LegendBoxFillGradient = ColorRD.Gainsboro;
                LegendBoxBorder = ColorRD.FromArgb(160, 150, 150, 150);
                LegendBoxTitleCategory = ColorRD.Black;
                LegendBoxTitleSeriesName = ColorRD.FromArgb(30, 30, 30);
                LegendBoxTitleCheckBox = ColorRD.Black;
                LegendBoxTitleCheckMark = ColorRD.DimGray;
                LegendBoxShadowColor = ColorRD.FromArgb(160, 0, 0, 0);
                LegendBoxTitleSeriesValue = ColorRD.Black;
                LegendBoxTitleUnits = ColorRD.Black;

                // series cursors
                colorCursor = ColorRD.FromArgb(120, ColorRD.FromArgb(40, 40, 40));

                // zoom rectangle
                colorZoomRectLine = ColorRD.FromArgb(200, 50, 50, 50);
                colorZoomOutRectLine = ColorRD.FromArgb(200, 50, 50, 50);
                colorZoomRectFill = ColorRD.FromArgb(30, 50, 50, 50);
                colorZoomOutRectFill = ColorRD.FromArgb(30, 50, 50, 50);

                // Blending here passes DarkGray to CalculateGradient, which pulls each series
                // entry toward gray.
                colorSeriesBlend = ColorRD.DarkGray;
                blendSeriesColors = true;

                // scroll bars
                colorScrollBarFill = ColorRD.White;
                colorScrollBarFillGradient = ColorRD.DarkGray;
                colorScrollBarBorder1 = ColorRD.DarkGray;
                colorScrollBarBorder2 = ColorRD.LightGray;
                colorScrollButtonBorder = ColorRD.LightGray;
                colorScrollButton1 = ColorRD.White;
                colorScrollButton2 = ColorRD.DarkGray;
                colorScrollSymbolBorder = ColorRD.Silver;
                colorScrollSymbol1 = ColorRD.Black;
                colorScrollSymbol2 = ColorRD.DarkGray;
                colorScrollThumbBorder = ColorRD.LightGray;
                colorScrollThumb1 = ColorRD.White;
                colorScrollThumb2 = ColorRD.DarkGray;

                colorDataCursor = ColorRD.FromArgb(30, 30, 30);
            }

            // Derived tick and grid colors keep the major tick's RGB and scale only its alpha,
            // using integer division. Worked example for both themes, where the major tick alpha
            // is 200: minor tick 100, major grid 50.
            colorMinorTick = ColorRD.FromArgb(colorMajorTick.A / 2, colorMajorTick.R, colorMajorTick.G, colorMajorTick.B);
            colorMajorGrid = ColorRD.FromArgb(colorMajorTick.A / 4, colorMajorTick.R, colorMajorTick.G, colorMajorTick.B);
            // The minor grid is derived from the minor tick, not the major tick, so its alpha is
            // the major alpha divided by eight. With 200 that gives 100 / 4 = 25. Moving this line
            // above the minor tick line would read an unassigned local and fail to compile.
            colorMinorGrid = ColorRD.FromArgb(colorMinorTick.A / 4, colorMinorTick.R, colorMinorTick.G, colorMinorTick.B);
            // These 3D variants repeat the same halving and quartering on colorMajorTick3D. Both
            // themes set it to the same value as colorMajorTick, so they match the 2D results.
            colorMinorTick3D = ColorRD.FromArgb(colorMajorTick3D.A / 2, colorMajorTick3D.R, colorMajorTick3D.G, colorMajorTick3D.B);
            colorMajorGrid3D = ColorRD.FromArgb(colorMajorTick3D.A / 4, colorMajorTick3D.R, colorMajorTick3D.G, colorMajorTick3D.B);
            colorMinorGrid3D = ColorRD.FromArgb(colorMinorTick3D.A / 4, colorMinorTick3D.R, colorMinorTick3D.G, colorMinorTick3D.B);

            // The title color and background pair are assigned straight to their fields, without
            // going through ChartTools.SetThemeColor and without a UI counterpart argument.
            m_title.m_color = colorTitle;
            m_fillBackground.m_color = colorBackgroundOuter;
            m_fillBackground.m_colorGradient = colorBackgroundInner;
            // The XY block themes the graph fill, margin border, zoom rectangles, axes,
            // annotations, each series family, cursors, legend boxes and the data cursor. Each
            // SetThemeColor call receives the ColorRD field, the new value and the matching UI
            // field by ref.
            if (m_viewXY != null)
            {
                #region ViewXY
                var viewXY = m_viewXY;
                // m_fillGraph and each zoom option object are checked for null one by one, so a
                // missing part is skipped while the rest of the view is still themed.
                if (viewXY.m_fillGraph != null)
                {
                    ChartTools.SetThemeColor(ref viewXY.m_fillGraph.m_color, colorGraphFill, ref viewXY.m_fillGraph.m_colorUI);
                    ChartTools.SetThemeColor(ref viewXY.m_fillGraph.m_colorGradient, colorGraphFillGradient, ref viewXY.m_fillGraph.m_colorGradientUI);
                }
                ChartTools.SetThemeColor(ref viewXY.m_tbMarginBorder.m_Color, colorMarginBorder, ref viewXY.m_tbMarginBorder.m_ColorUI);

                // The zoom-in and zoom-out rectangles get separate line and fill values. SkyBlue
                // and LightGray give them identical values, so they only differ when a branch sets
                // them apart.
                if (viewXY.m_zoomPanOptions != null)
                {
                    if (viewXY.m_zoomPanOptions.m_zoomRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref viewXY.m_zoomPanOptions.m_zoomRectLine.m_color, colorZoomRectLine, ref viewXY.m_zoomPanOptions.m_zoomRectLine.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomOutRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref viewXY.m_zoomPanOptions.m_zoomOutRectLine.m_color, colorZoomOutRectLine, ref viewXY.m_zoomPanOptions.m_zoomOutRectLine.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref viewXY.m_zoomPanOptions.m_zoomRectFill.m_color, colorZoomRectFill, ref viewXY.m_zoomPanOptions.m_zoomRectFill.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomOutRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_color, colorZoomOutRectFill, ref viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // Each X axis receives eight colors. The minor tick and both grid colors are the
                // alpha-scaled values derived above, not fixed theme colors.
                if (viewXY.m_listXAxes != null)
                {
                    foreach (AxisX axis in viewXY.m_listXAxes ?? EmptyList<AxisX>.Instance)
                    {
                        ChartTools.SetThemeColor(ref axis.m_title.m_color, colorAxisTitle, ref axis.m_title.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_majorTickStyle.m_color, colorMajorTick, ref axis.m_majorTickStyle.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_minorTickStyle.m_color, colorMinorTick, ref axis.m_minorTickStyle.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_majorGrid.m_color, colorMajorGrid, ref axis.m_majorGrid.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_minorGrid.m_color, colorMinorGrid, ref axis.m_minorGrid.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_labelsFontColor, colorAxisLabels, ref axis.m_labelsFontColorUI);
                        ChartTools.SetThemeColor(ref axis.m_axisColor, colorAxis, ref axis.m_axisColorUI);
                        ChartTools.SetThemeColor(ref axis.m_scaleNib.m_color, colorScaleNib, ref axis.m_scaleNib.m_colorUI);                        
                    }
                }
                // The Y axes get the same eight colors as the X axes. A change to one loop usually
                // belongs in the other as well.
                if (viewXY.m_listYAxes != null)
                {
                    foreach (AxisY axis in viewXY.m_listYAxes ?? EmptyList<AxisY>.Instance)
                    {
                        ChartTools.SetThemeColor(ref axis.m_title.m_color, colorAxisTitle, ref axis.m_title.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_majorTickStyle.m_color, colorMajorTick, ref axis.m_majorTickStyle.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_minorTickStyle.m_color, colorMinorTick, ref axis.m_minorTickStyle.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_majorGrid.m_color, colorMajorGrid, ref axis.m_majorGrid.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_minorGrid.m_color, colorMinorGrid, ref axis.m_minorGrid.m_colorUI);
                        ChartTools.SetThemeColor(ref axis.m_labelsFontColor, colorAxisLabels, ref axis.m_labelsFontColorUI);
                        ChartTools.SetThemeColor(ref axis.m_axisColor, colorAxis, ref axis.m_axisColorUI);
                        ChartTools.SetThemeColor(ref axis.m_scaleNib.m_color, colorScaleNib, ref axis.m_scaleNib.m_colorUI);                        
                    }
                }

                // Each XY annotation gets border, arrow, the two fill colors and text. This
                // five-color pattern repeats unchanged for the 3D, polar, Smith and pie
                // annotations below.
                if (viewXY.m_listAnnotations != null)
                {
                    foreach (var annotation in viewXY.m_listAnnotations ?? EmptyList<AnnotationXY>.Instance)
                    {
                        ChartTools.SetThemeColor(ref annotation.m_lineStyleBorder.m_color, colorAnnotationBorder, ref annotation.m_lineStyleBorder.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_lineStyleArrow.m_color, colorAnnotationArrow, ref annotation.m_lineStyleArrow.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_fill.m_color, colorAnnotationInner, ref annotation.m_fill.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_fill.m_colorGradient, colorAnnotationOuter, ref annotation.m_fill.m_colorGradientUI);
                        ChartTools.SetThemeColor(ref annotation.m_textStyle.m_color, colorAnnotationText, ref annotation.m_textStyle.m_colorUI);
                    }
                }

                // The palette counter restarts at zero for each series family. For example, the
                // first line series and the first bar series both take palette entry 0, so color
                // order is per family, not across the whole chart.
                int index = 0;
                IEnumerable<PointLineSeriesBase> pointLineSeries = viewXY.GetAllLineSeries();
                foreach (PointLineSeriesBase point in pointLineSeries)
                {
                    if (blendSeriesColors)
                    {
                        // The modulo wraps the counter around the palette: with an 8-entry
                        // palette, index 8 reads entry 0 again. The palette must not be empty,
                        // since a zero length would make the modulo throw. With blending on, the
                        // entry goes through CalculateGradient toward colorSeriesBlend with 50.
                        point.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50)));
                    }
                    else
                    {
                        point.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length]));
                    }

                    index++;
                }

                // Sample data block series are colored through their Color property with a
                // converted WPF color, not through a line style and SetThemeColor.
                index = 0;
                foreach (SampleDataBlockSeries point in viewXY.m_listSampleDataBlockSeries)
                {
                    if (blendSeriesColors)
                    {
                        point.Color = ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50));
                    }
                    else
                    {
                        point.Color = ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length]);
                    }

                    index++;
                }

                index = 0;
                // Line collections follow the same pattern as the point-line series, with their
                // own counter starting at zero.
                foreach (LineCollection lc in viewXY.GetAllLineCollectionSeries())
                {
                    if (blendSeriesColors)
                    {
                        lc.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50)));
                    }
                    else
                    {
                        lc.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[index % arrayColorLineSeries.Length]));
                    }

                    index++;
                }

                index = 0;
                // For high-low series, the line color is set first and the fill is then computed
                // from it. This order matters: the fill reads m_lineStyle.m_color, so the fill
                // follows whatever SetColor leaves in the line style.
                IEnumerable<HighLowSeriesBase> highLowSeries = viewXY.GetAllHighLowSeries();
                foreach (HighLowSeriesBase point in highLowSeries)
                {
                    if (blendSeriesColors)
                    {
                        point.m_lineStyle.SetColor((System.Windows.Media.Color)arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50));
                    }
                    else
                    {
                        point.m_lineStyle.SetColor((System.Windows.Media.Color)arrayColorLineSeries[index % arrayColorLineSeries.Length]);
                    }

                    // The fill pair is computed from the series' line color: 20 toward Black for
                    // the start and 40 toward White for the gradient. With blending on, the fill
                    // starts from the already blended line color.
                    ChartTools.SetThemeColor(ref point.m_fill.m_color, point.m_lineStyle.m_color.CalculateGradient(ColorRD.Black, 20), ref point.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref point.m_fill.m_colorGradient, point.m_lineStyle.m_color.CalculateGradient(ColorRD.White, 40), ref point.m_fill.m_colorGradientUI);
                    index++;
                }

                index = 0;
                // Bar series have no line step. Both fill colors are computed from the palette
                // entry, blended first when enabled, then pulled 20 toward Black for the fill and
                // 40 toward White for the gradient.
                if (viewXY.m_listBarSeries != null)
                {
                    foreach (BarSeries barSeries in viewXY.m_listBarSeries ?? EmptyList<BarSeries>.Instance)
                    {
                        if (blendSeriesColors)
                        {
                            // Two CalculateGradient calls are chained: first 50 toward
                            // colorSeriesBlend, then 20 toward Black. Swapping them would give a
                            // different color.
                            ChartTools.SetThemeColor(ref barSeries.m_fill.m_color, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50).CalculateGradient(ColorRD.Black, 20), ref barSeries.m_fill.m_colorUI);
                            ChartTools.SetThemeColor(ref barSeries.m_fill.m_colorGradient, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50).CalculateGradient(ColorRD.White, 40), ref barSeries.m_fill.m_colorGradientUI);
                        }
                        else
                        {
                            ChartTools.SetThemeColor(ref barSeries.m_fill.m_color, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(ColorRD.Black, 20), ref barSeries.m_fill.m_colorUI);
                            ChartTools.SetThemeColor(ref barSeries.m_fill.m_colorGradient, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(ColorRD.White, 40), ref barSeries.m_fill.m_colorGradientUI);
                        }
                        index++;
                    }
                }

                index = 0;
                // Constant lines take only the darkened variant, 20 toward Black, after the
                // optional blend. No light gradient is computed for them.
                foreach (ConstantLine ctl in viewXY.m_listConstantLineSeries)
                {
                
                    if (blendSeriesColors)
                    {
                        ChartTools.SetThemeColor(ref ctl.m_lineStyle.m_color, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50).CalculateGradient(ColorRD.Black, 20), ref ctl.m_lineStyle.m_colorUI);
                    }
                    else
                    {
                        ChartTools.SetThemeColor(ref ctl.m_lineStyle.m_color, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(ColorRD.Black, 20), ref ctl.m_lineStyle.m_colorUI);
                    }
                    index++;
                }
               

                // Every series cursor gets the same colorCursor, which is semi-transparent in both
                // themes.
                if (viewXY.m_listCursors != null)
                {
                    foreach (var cursor in viewXY.m_listCursors ?? EmptyList<LineSeriesCursor>.Instance)
                    {
                        ChartTools.SetThemeColor(ref cursor.m_lineStyle.m_color, colorCursor, ref cursor.m_lineStyle.m_colorUI);
                    }
                }
                // Legend box entries are null-checked one by one, so a null slot in the list is
                // skipped. These calls use SetThemeColorUI, which takes the WPF field first, a
                // System.Windows.Media.Color value and the ColorRD field last, the reverse of the
                // SetThemeColor argument order.
                if (viewXY.m_listLegendBoxes != null)
                {
                    foreach (var legendBox in viewXY.m_listLegendBoxes ?? EmptyList<LegendBoxXY>.Instance)
                    {
                        if (legendBox != null)
                        {
                            // Each ColorRD local is turned into a WPF color before the call.
                            // ToColor and an explicit cast are both used below; both feed the same
                            // SetThemeColorUI overload.
                            ChartTools.SetThemeColorUI(ref legendBox.m_fill.m_colorUI, ExtensionsClass.ToColor(LegendBoxFill), ref legendBox.m_fill.m_color);
                            ChartTools.SetThemeColorUI(ref legendBox.m_fill.m_colorGradientUI, ExtensionsClass.ToColor(LegendBoxFillGradient), ref legendBox.m_fill.m_colorGradient);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorBorderUI, ExtensionsClass.ToColor(LegendBoxBorder), ref legendBox.m_colorBorder);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorCategoryUI, ExtensionsClass.ToColor(LegendBoxTitleCategory), ref legendBox.m_colorCategory);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorSeriesTitleUI, ExtensionsClass.ToColor(LegendBoxTitleSeriesName), ref legendBox.m_colorSeriesTitle);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorCheckBoxUI, ExtensionsClass.ToColor(LegendBoxTitleCheckBox), ref legendBox.m_colorCheckBox);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorCheckMarkUI, (System.Windows.Media.Color)LegendBoxTitleCheckMark, ref legendBox.m_colorCheckMark);
                            ChartTools.SetThemeColorUI(ref legendBox.m_shadow.m_colorUI, (System.Windows.Media.Color)LegendBoxShadowColor, ref legendBox.m_shadow.m_color);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorSeriesValueUI, (System.Windows.Media.Color)LegendBoxTitleSeriesValue, ref legendBox.m_colorSeriesValue);
                            ChartTools.SetThemeColorUI(ref legendBox.m_colorUnitsUI, (System.Windows.Media.Color)LegendBoxTitleUnits, ref legendBox.m_colorUnits);
                        }
                    }
                }

                // The data cursor color is applied only when both the cursor and its results
                // object exist. It goes through the results' SetColor method, not SetThemeColor.
                if (viewXY.m_dataCursor != null)
                {
                    if (viewXY.m_dataCursor.m_results != null)
                    {
                        viewXY.m_dataCursor.m_results.SetColor(ExtensionsClass.ToColor(colorDataCursor));
                    }
                }

                #endregion
            }

            // The 3D block themes wall lighting, axes, annotations and the 3D legend box. Its axes
            // use the 3D tick and grid variants derived above.
            if (m_view3D != null)
            {
                #region View3D
                View3D view3D = m_view3D;

                // wall3ds is a fresh Wall3DColors instance that no theme branch changes, so the
                // walls receive its starting values whatever the theme. SpecularPower is cast to
                // Single for Set3DColors.
                Set3DColors(view3D, wall3ds.Ambient, wall3ds.Diffuse, wall3ds.Emissive, wall3ds.Specular, (Single)wall3ds.SpecularPower, wall3ds.GridStrip1, wall3ds.GridStrip2);
                // Each axis from GetAxes gets eight colors through SetThemeColorUI, so each
                // ColorRD local is converted to a WPF color first.
                foreach (Axis3DBase axis in view3D.GetAxes())
                {
                    ChartTools.SetThemeColorUI(ref axis.m_axisColorUI, ExtensionsClass.ToColor(colorAxis3D), ref axis.m_axisColor);
                    ChartTools.SetThemeColorUI(ref axis.m_title.m_colorUI, ExtensionsClass.ToColor(colorAxisTitle), ref axis.m_title.m_color);
                    ChartTools.SetThemeColorUI(ref axis.m_majorTickStyle.m_colorUI, ExtensionsClass.ToColor(colorMajorTick3D), ref axis.m_majorTickStyle.m_color);
                    ChartTools.SetThemeColorUI(ref axis.m_minorTickStyle.m_colorUI, ExtensionsClass.ToColor(colorMinorTick3D), ref axis.m_minorTickStyle.m_color);
                    ChartTools.SetThemeColorUI(ref axis.m_majorGrid.m_colorUI, ExtensionsClass.ToColor(colorMajorGrid3D), ref axis.m_majorGrid.m_color);
                    ChartTools.SetThemeColorUI(ref axis.m_minorGrid.m_colorUI, ExtensionsClass.ToColor(colorMinorGrid3D), ref axis.m_minorGrid.m_color);
                    ChartTools.SetThemeColorUI(ref axis.m_labelsFontColorUI, ExtensionsClass.ToColor(colorAxisLabels), ref axis.m_labelsFontColor);
                    ChartTools.SetThemeColorUI(ref axis.m_axisDragNib.m_colorUI, ExtensionsClass.ToColor(colorAxisDragNib), ref axis.m_axisDragNib.m_color);
                }

                // annotations
                foreach (Annotation3D annotation in view3D.m_listAnnotations)
                {
                    // The 3D annotations reuse the same five annotation colors as the XY
                    // annotations.
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleBorder.m_color, colorAnnotationBorder, ref annotation.m_lineStyleBorder.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleArrow.m_color, colorAnnotationArrow, ref annotation.m_lineStyleArrow.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_color, colorAnnotationInner, ref annotation.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_colorGradient, colorAnnotationOuter, ref annotation.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref annotation.m_textStyle.m_color, colorAnnotationText, ref annotation.m_textStyle.m_colorUI);
                }

                // The 3D legend box is written directly with ten colors, including series value
                // and units. No null check is made on m_legendBox3D here, unlike the polar, Smith
                // and pie legend boxes.
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_fill.m_color, LegendBoxFill, ref view3D.m_legendBox3D.m_fill.m_colorUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_fill.m_colorGradient, LegendBoxFillGradient, ref view3D.m_legendBox3D.m_fill.m_colorGradientUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorBorder, LegendBoxBorder, ref view3D.m_legendBox3D.m_colorBorderUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorCategory, LegendBoxTitleCategory, ref view3D.m_legendBox3D.m_colorCategoryUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorSeriesTitle, LegendBoxTitleSeriesName, ref view3D.m_legendBox3D.m_colorSeriesTitleUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorCheckBox, LegendBoxTitleCheckBox, ref view3D.m_legendBox3D.m_colorCheckBoxUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorCheckMark, LegendBoxTitleCheckMark, ref view3D.m_legendBox3D.m_colorCheckMarkUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_shadow.m_color, LegendBoxShadowColor, ref view3D.m_legendBox3D.m_shadow.m_colorUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorSeriesValue, LegendBoxTitleSeriesValue, ref view3D.m_legendBox3D.m_colorSeriesValueUI);
                ChartTools.SetThemeColor(ref view3D.m_legendBox3D.m_colorUnits, LegendBoxTitleUnits, ref view3D.m_legendBox3D.m_colorUnitsUI);
                #endregion
            }

            // The round-view line and grid colors both take colorRoundAxis, and labels take the
            // axis label color. The Smith view reads these three locals; the polar view uses
            // colorRoundAxis and colorRoundGrid directly.
            colorRoundAxisLine = colorRoundAxis;
            colorRoundLabels = colorAxisLabels;
            colorRoundGrid = colorRoundAxis;
            // The alpha ladder halves at each level: range 160, medium 80, grid 80, minimum 40.
            // These are the alpha values passed to ColorWithAlpha in the polar and Smith views.
            color3dAlphaRange = 160;
            color3dAlphaMedium = color3dAlphaRange / 2;
            color3dAlphaGrid = color3dAlphaMedium;
            color3dAlphaMin = color3dAlphaGrid / 2;

            // The polar block themes the graph fill, zoom rectangles, annotations, axes,
            // point-line and area series and the legend box.
            if (m_viewPolar != null)
            {
                #region ViewPolar
                ViewPolar viewPolar = m_viewPolar;

                if (viewPolar.m_fillGraph != null)
                {
                    ChartTools.SetThemeColor(ref viewPolar.m_fillGraph.m_color, colorGraphFill, ref viewPolar.m_fillGraph.m_colorUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_fillGraph.m_colorGradient, colorGraphFillGradient, ref viewPolar.m_fillGraph.m_colorGradientUI);
                }

                // The polar zoom options come from GetZoomPanOptions, not a field, and each of the
                // four rectangle parts is themed only when that part is not null.
                ZoomPanOptionsRound zpr = viewPolar.GetZoomPanOptions();
                if (zpr != null)
                {
                    if (zpr.m_zoomRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomRectLine.m_color, colorZoomRectLine, ref zpr.m_zoomRectLine.m_colorUI);
                    }
                    if (zpr.m_zoomRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomRectFill.m_color, colorZoomRectFill, ref zpr.m_zoomRectFill.m_colorUI);
                    }

                    if (zpr.m_zoomOutRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomOutRectLine.m_color, colorZoomOutRectLine, ref zpr.m_zoomOutRectLine.m_colorUI);
                    }

                    if (zpr.m_zoomOutRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomOutRectFill.m_color, colorZoomOutRectFill, ref zpr.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // AreaSeriesPolar is only declared here. It is assigned from m_listAreaSeriesPolar
                // after the point-line loop and read only there.
                List<AreaSeriesPolar> AreaSeriesPolar;
                foreach (AnnotationPolar annotation in viewPolar.m_listAnnotations)
                {
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleBorder.m_color, colorAnnotationBorder, ref annotation.m_lineStyleBorder.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleArrow.m_color, colorAnnotationArrow, ref annotation.m_lineStyleArrow.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_color, colorAnnotationInner, ref annotation.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_colorGradient, colorAnnotationOuter, ref annotation.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref annotation.m_textStyle.m_color, colorAnnotationText, ref annotation.m_textStyle.m_colorUI);
                }
                // Polar axes combine plain theme colors with alpha-replaced ones. The angular
                // grid, ticks and grids all go through ColorWithAlpha with a level from the ladder
                // above.
                foreach (AxisPolar axis in viewPolar.Axes)
                {
                    ChartTools.SetThemeColor(ref axis.m_axisColor, colorRoundAxis, ref axis.m_axisColorUI);
                    ChartTools.SetThemeColor(ref axis.m_units.m_color, colorRoundAxis, ref axis.m_units.m_colorUI);
                    // The angular grid is computed from colorRoundGrid with the grid alpha of 80.
                    ChartTools.SetThemeColor(ref axis.m_gridOptionsAngular.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorRoundGrid, color3dAlphaGrid), ref axis.m_gridOptionsAngular.m_colorUI);
                    ChartTools.SetThemeColor(ref axis.m_gridOptionsAngular.m_colLabelColor, colorAxisLabels, ref axis.m_gridOptionsAngular.m_colLabelColorUI);
                    ChartTools.SetThemeColor(ref axis.m_title.m_color, colorAxisTitle, ref axis.m_title.m_colorUI);
                    // The scale nib is computed from the round axis color, passed with 30 toward
                    // White.
                    ChartTools.SetThemeColor(ref axis.m_scaleNib.m_color, colorRoundAxis.CalculateGradient(ColorRD.White, 30.0), ref axis.m_scaleNib.m_colorUI);
                    ChartTools.SetThemeColor(ref axis.m_majorGrid.m_colLabelColor, colorAxisLabels, ref axis.m_majorGrid.m_colLabelColorUI);
                    ChartTools.SetThemeColor(ref axis.m_minorGrid.m_colLabelColor, colorAxisLabels, ref axis.m_minorGrid.m_colLabelColorUI);
                    // Ticks and grids start from the alpha-scaled 2D values derived earlier, but
                    // ColorWithAlpha is given explicit ladder values: 160 for major ticks, 80 for
                    // minor ticks, 80 for the major grid and 40 for the minor grid.
                    ChartTools.SetThemeColor(ref axis.m_majorTickStyle.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorMajorTick, color3dAlphaRange), ref axis.m_majorTickStyle.m_colorUI);
                    ChartTools.SetThemeColor(ref axis.m_minorTickStyle.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorMinorTick, color3dAlphaMedium), ref axis.m_minorTickStyle.m_colorUI);
                    ChartTools.SetThemeColor(ref axis.m_majorGrid.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorMajorGrid, color3dAlphaGrid), ref axis.m_majorGrid.m_colorUI);
                    ChartTools.SetThemeColor(ref axis.m_minorGrid.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorMinorGrid, color3dAlphaMin), ref axis.m_minorGrid.m_colorUI);
                }

                // The polar point-line series use their own counter i, starting at zero, with the
                // same wrap and optional blending as the XY line series.
                int i = 0;
                foreach (PointLineSeriesPolar point in viewPolar.PointLineSeries)
                {
                    if (blendSeriesColors)
                    {
                        point.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[i % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50)));
                    }
                    else
                    {
                        point.m_lineStyle.SetColor(ExtensionsClass.ToColor(arrayColorLineSeries[i % arrayColorLineSeries.Length]));
                    }
                    i++;
                }
                // Area series are walked by position n, so n also serves as the palette index,
                // wrapping by the palette length. These colors are never blended, even when
                // blendSeriesColors is true.
                AreaSeriesPolar = viewPolar.m_listAreaSeriesPolar;
                for (int n = 0; n < AreaSeriesPolar.Count; n++)
                {
                    // The fill is the raw palette entry passed to ColorWithAlpha with
                    // areaFillAlpha (160). The outline is the same entry passed with 30 toward
                    // White.
                    ChartTools.SetThemeColor(ref AreaSeriesPolar[n].m_fillColor, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)arrayColorLineSeries[n % arrayColorLineSeries.Length], areaFillAlpha), ref AreaSeriesPolar[n].m_fillColorUI);
                    ChartTools.SetThemeColor(ref AreaSeriesPolar[n].m_lineStyle.m_color, arrayColorLineSeries[n % arrayColorLineSeries.Length].CalculateGradient(ColorRD.White, 30.0), ref AreaSeriesPolar[n].m_lineStyle.m_colorUI);
                }

                // The polar legend box gets only eight colors. Series value and units are not set
                // here, unlike the XY, 3D and pie legend boxes.
                if (viewPolar.m_legendBox != null)
                {
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_fill.m_color, LegendBoxFill, ref viewPolar.m_legendBox.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_fill.m_colorGradient, LegendBoxFillGradient, ref viewPolar.m_legendBox.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_colorBorder, LegendBoxBorder, ref viewPolar.m_legendBox.m_colorBorderUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_colorCategory, LegendBoxTitleCategory, ref viewPolar.m_legendBox.m_colorCategoryUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_colorSeriesTitle, LegendBoxTitleSeriesName, ref viewPolar.m_legendBox.m_colorSeriesTitleUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_colorCheckBox, LegendBoxTitleCheckBox, ref viewPolar.m_legendBox.m_colorCheckBoxUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_colorCheckMark, LegendBoxTitleCheckMark, ref viewPolar.m_legendBox.m_colorCheckMarkUI);
                    ChartTools.SetThemeColor(ref viewPolar.m_legendBox.m_shadow.m_color, LegendBoxShadowColor, ref viewPolar.m_legendBox.m_shadow.m_colorUI);
                }
                #endregion
            }

            // The Smith block has one axis object, m_Axis, with real, imaginary and angular grid
            // options instead of a list of axes.
            if (m_viewSmith != null)
            {
                #region ViewSmith
                ViewSmith viewSmith = m_viewSmith;

                if (viewSmith.m_fillGraph != null)
                {
                    ChartTools.SetThemeColor(ref viewSmith.m_fillGraph.m_color, colorGraphFill, ref viewSmith.m_fillGraph.m_colorUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_fillGraph.m_colorGradient, colorGraphFillGradient, ref viewSmith.m_fillGraph.m_colorGradientUI);
                }

                ZoomPanOptionsRound zpr = viewSmith.GetZoomPanOptions();
                if (zpr != null)
                {
                    if (zpr.m_zoomRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomRectLine.m_color, colorZoomRectLine, ref zpr.m_zoomRectLine.m_colorUI);
                    }
                    if (zpr.m_zoomRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomRectFill.m_color, colorZoomRectFill, ref zpr.m_zoomRectFill.m_colorUI);
                    }

                    if (zpr.m_zoomOutRectLine != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomOutRectLine.m_color, colorZoomOutRectLine, ref zpr.m_zoomOutRectLine.m_colorUI);
                    }

                    if (zpr.m_zoomOutRectFill != null)
                    {
                        ChartTools.SetThemeColor(ref zpr.m_zoomOutRectFill.m_color, colorZoomOutRectFill, ref zpr.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // The real, imaginary and angular grids all take colorRoundGrid with the grid
                // alpha of 80, so they share one color.
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_GridOptionsReal.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorRoundGrid, color3dAlphaGrid), ref viewSmith.m_Axis.m_GridOptionsReal.m_colorUI);
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_gridOptionsAngular.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorRoundGrid, color3dAlphaGrid), ref viewSmith.m_Axis.m_gridOptionsAngular.m_colorUI);
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_gridOptionsAngular.m_colLabelColor, colorRoundLabels, ref viewSmith.m_Axis.m_gridOptionsAngular.m_colLabelColorUI);

                // The angular tick style is built from the grid color with the range alpha of 160,
                // which makes it stronger than the grids it shares an RGB with.
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_AngularTickStyle.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorRoundGrid, color3dAlphaRange), ref viewSmith.m_Axis.m_AngularTickStyle.m_colorUI);

                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_GridOptionsReal.m_colLabelColor, colorRoundLabels, ref viewSmith.m_Axis.m_GridOptionsReal.m_colLabelColorUI);
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_GridOptionsImg.m_colLabelColor, colorRoundLabels, ref viewSmith.m_Axis.m_GridOptionsImg.m_colLabelColorUI);
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_GridOptionsImg.m_color, (ColorRD)ColorWithAlpha((System.Windows.Media.Color)colorRoundGrid, color3dAlphaGrid), ref viewSmith.m_Axis.m_GridOptionsImg.m_colorUI);

                // The axis line and units take colorRoundAxisLine, which equals colorRoundAxis.
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_axisColor, colorRoundAxisLine, ref viewSmith.m_Axis.m_axisColorUI);
                ChartTools.SetThemeColor(ref viewSmith.m_Axis.m_units.m_color, colorRoundAxisLine, ref viewSmith.m_Axis.m_units.m_colorUI);

                foreach (AnnotationSmith annotation in viewSmith.m_listAnnotations)
                {
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleBorder.m_color, colorAnnotationBorder, ref annotation.m_lineStyleBorder.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_lineStyleArrow.m_color, colorAnnotationArrow, ref annotation.m_lineStyleArrow.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_color, colorAnnotationInner, ref annotation.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref annotation.m_fill.m_colorGradient, colorAnnotationOuter, ref annotation.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref annotation.m_textStyle.m_color, colorAnnotationText, ref annotation.m_textStyle.m_colorUI);
                }
                // Like the polar legend box, the Smith legend box receives eight colors, without
                // series value or units.
                if (viewSmith.m_legendBox != null)
                {
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_fill.m_color, LegendBoxFill, ref viewSmith.m_legendBox.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_fill.m_colorGradient, LegendBoxFillGradient, ref viewSmith.m_legendBox.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_colorBorder, LegendBoxBorder, ref viewSmith.m_legendBox.m_colorBorderUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_colorCategory, LegendBoxTitleCategory, ref viewSmith.m_legendBox.m_colorCategoryUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_colorSeriesTitle, LegendBoxTitleSeriesName, ref viewSmith.m_legendBox.m_colorSeriesTitleUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_colorCheckBox, LegendBoxTitleCheckBox, ref viewSmith.m_legendBox.m_colorCheckBoxUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_colorCheckMark, LegendBoxTitleCheckMark, ref viewSmith.m_legendBox.m_colorCheckMarkUI);
                    ChartTools.SetThemeColor(ref viewSmith.m_legendBox.m_shadow.m_color, LegendBoxShadowColor, ref viewSmith.m_legendBox.m_shadow.m_colorUI);
                }
                #endregion
            }

            // The pie block themes annotations, slices and the pie legend box.
            if (m_viewPie3D != null)
            {
                #region ViewPie3D
                ViewPie3D viewPie3D = m_viewPie3D;
                // This index is a new local scoped to the pie block, separate from the one in the
                // XY block.
                int index;

                // Pie annotations use the same five annotation colors as the other views.
                if (viewPie3D.m_listAnnotations != null)
                {
                    foreach (Annotation3DPie annotation in viewPie3D.m_listAnnotations ?? EmptyList<Annotation3DPie>.Instance)
                    {
                        ChartTools.SetThemeColor(ref annotation.m_lineStyleBorder.m_color, colorAnnotationBorder, ref annotation.m_lineStyleBorder.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_lineStyleArrow.m_color, colorAnnotationArrow, ref annotation.m_lineStyleArrow.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_fill.m_color, colorAnnotationInner, ref annotation.m_fill.m_colorUI);
                        ChartTools.SetThemeColor(ref annotation.m_fill.m_colorGradient, colorAnnotationOuter, ref annotation.m_fill.m_colorGradientUI);
                        ChartTools.SetThemeColor(ref annotation.m_textStyle.m_color, colorAnnotationText, ref annotation.m_textStyle.m_colorUI);
                    }
                }

                index = 0;
                // Each slice takes the next palette entry by list position, wrapping by the
                // palette length and blended when the theme enables it. The second slice therefore
                // gets entry 1.
                if (viewPie3D.m_listPieItems != null)
                {
                    foreach (PieSlice item in viewPie3D.m_listPieItems ?? EmptyList<PieSlice>.Instance)
                    {
                        if (blendSeriesColors)
                        {
                            ChartTools.SetThemeColor(ref item.m_colorPie, arrayColorLineSeries[index % arrayColorLineSeries.Length].CalculateGradient(colorSeriesBlend, 50), ref item.m_colorPieUI);
                        }
                        else
                        {
                            ChartTools.SetThemeColor(ref item.m_colorPie, arrayColorLineSeries[index % arrayColorLineSeries.Length], ref item.m_colorPieUI);
                        }
                        index++;
                    }
                }

                // The pie legend box takes nine colors. It has no category color, but it does set
                // series value and units.
                if (viewPie3D.m_legendBox3DPie != null)
                {
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_fill.m_color, LegendBoxFill, ref viewPie3D.m_legendBox3DPie.m_fill.m_colorUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_fill.m_colorGradient, LegendBoxFillGradient, ref viewPie3D.m_legendBox3DPie.m_fill.m_colorGradientUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorBorder, LegendBoxBorder, ref viewPie3D.m_legendBox3DPie.m_colorBorderUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorSeriesTitle, LegendBoxTitleSeriesName, ref viewPie3D.m_legendBox3DPie.m_colorSeriesTitleUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorCheckBox, LegendBoxTitleCheckBox, ref viewPie3D.m_legendBox3DPie.m_colorCheckBoxUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorCheckMark, LegendBoxTitleCheckMark, ref viewPie3D.m_legendBox3DPie.m_colorCheckMarkUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_shadow.m_color, LegendBoxShadowColor, ref viewPie3D.m_legendBox3DPie.m_shadow.m_colorUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorSeriesValue, LegendBoxTitleSeriesValue, ref viewPie3D.m_legendBox3DPie.m_colorSeriesValueUI);
                    ChartTools.SetThemeColor(ref viewPie3D.m_legendBox3DPie.m_colorUnits, LegendBoxTitleUnits, ref viewPie3D.m_legendBox3DPie.m_colorUnitsUI);
                }
                #endregion
            }
            #region Scroll bars
            //HORIZONTAL SCROLL BARS
            foreach (HorizontalScrollBar hsb in m_listHorizontalScrollBars)
            {
                // Each horizontal scroll bar receives thirteen colors covering the background fill
                // pair, the two border colors, the button shape and symbol, and the thumb shape.
                ChartTools.SetThemeColor(ref hsb.m_backgroundFill.m_color, colorScrollBarFill, ref hsb.m_backgroundFill.m_colorUI);
                ChartTools.SetThemeColor(ref hsb.m_backgroundFill.m_colorGradient, colorScrollBarFillGradient, ref hsb.m_backgroundFill.m_colorGradientUI);
                ChartTools.SetThemeColor(ref hsb.m_border.m_color1, colorScrollBarBorder1, ref hsb.m_border.m_color1UI);
                ChartTools.SetThemeColor(ref hsb.m_border.m_color2, colorScrollBarBorder2, ref hsb.m_border.m_color2UI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_buttonShape.m_colorBorder, colorScrollButtonBorder, ref hsb.m_buttonOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_buttonShape.m_color1, colorScrollButton1, ref hsb.m_buttonOptions.m_buttonShape.m_color1UI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_buttonShape.m_color2, colorScrollButton2, ref hsb.m_buttonOptions.m_buttonShape.m_color2UI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_symbol.m_color1, colorScrollSymbol1, ref hsb.m_buttonOptions.m_symbol.m_color1UI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_symbol.m_color2, colorScrollSymbol2, ref hsb.m_buttonOptions.m_symbol.m_color2UI);
                ChartTools.SetThemeColor(ref hsb.m_buttonOptions.m_symbol.m_colorBorder, colorScrollSymbolBorder, ref hsb.m_buttonOptions.m_symbol.m_colorBorderUI);
                ChartTools.SetThemeColor(ref hsb.m_scrollThumbOptions.m_buttonShape.m_colorBorder, colorScrollThumbBorder, ref hsb.m_scrollThumbOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.SetThemeColor(ref hsb.m_scrollThumbOptions.m_buttonShape.m_color1, colorScrollThumb1, ref hsb.m_scrollThumbOptions.m_buttonShape.m_color1UI);
                ChartTools.SetThemeColor(ref hsb.m_scrollThumbOptions.m_buttonShape.m_color2, colorScrollThumb2, ref hsb.m_scrollThumbOptions.m_buttonShape.m_color2UI);
            }
          
            //VERTICAL SCROLL BARS
            foreach (VerticalScrollBar vsb in m_listVerticalScrollBars)
            {
                // Vertical scroll bars receive exactly the same thirteen values as the horizontal
                // ones, so both orientations always match in the themes handled here.
                ChartTools.SetThemeColor(ref vsb.m_backgroundFill.m_color, colorScrollBarFill, ref vsb.m_backgroundFill.m_colorUI);
                ChartTools.SetThemeColor(ref vsb.m_backgroundFill.m_colorGradient, colorScrollBarFillGradient, ref vsb.m_backgroundFill.m_colorGradientUI);
                ChartTools.SetThemeColor(ref vsb.m_border.m_color1, colorScrollBarBorder1, ref vsb.m_border.m_color1UI);
                ChartTools.SetThemeColor(ref vsb.m_border.m_color2, colorScrollBarBorder2, ref vsb.m_border.m_color2UI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_buttonShape.m_colorBorder, colorScrollButtonBorder, ref vsb.m_buttonOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_buttonShape.m_color1, colorScrollButton1, ref vsb.m_buttonOptions.m_buttonShape.m_color1UI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_buttonShape.m_color2, colorScrollButton2, ref vsb.m_buttonOptions.m_buttonShape.m_color2UI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_symbol.m_color1, colorScrollSymbol1, ref vsb.m_buttonOptions.m_symbol.m_color1UI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_symbol.m_color2, colorScrollSymbol2, ref vsb.m_buttonOptions.m_symbol.m_color2UI);
                ChartTools.SetThemeColor(ref vsb.m_buttonOptions.m_symbol.m_colorBorder, colorScrollSymbolBorder, ref vsb.m_buttonOptions.m_symbol.m_colorBorderUI);
                ChartTools.SetThemeColor(ref vsb.m_scrollThumbOptions.m_buttonShape.m_colorBorder, colorScrollThumbBorder, ref vsb.m_scrollThumbOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.SetThemeColor(ref vsb.m_scrollThumbOptions.m_buttonShape.m_color1, colorScrollThumb1, ref vsb.m_scrollThumbOptions.m_buttonShape.m_color1UI);
                ChartTools.SetThemeColor(ref vsb.m_scrollThumbOptions.m_buttonShape.m_color2, colorScrollThumb2, ref vsb.m_scrollThumbOptions.m_buttonShape.m_color2UI);
            }
            #endregion
        }
    }
}
