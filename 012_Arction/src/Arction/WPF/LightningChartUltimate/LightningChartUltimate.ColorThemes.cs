/*
 * Applies a color theme to a chart control, writing colors into every view, axis, series,
 * annotation, legend box and scroll bar it owns. The method first fills about fifty local color
 * variables with defaults, lets the SkyBlue or LightGray branch overwrite them, and derives the
 * sub-tick and grid colors from the tick color. It then walks the XY, 3D, polar and pie views in
 * turn, skipping any view that is null, and finally every scroll bar. Most targets get both their
 * backing field and, through SetCurrentValue, the matching WPF dependency property, so drawing
 * code and bound UI see the same color. The locals carry legend-style names but are shared across
 * unrelated elements, so changing one local recolors every element that reads it.
 */
#undef DEBUGBINDING

namespace Arction.WPF.LightningChartUltimate
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Arction.Wrappers.ManagedDirectX.Direct3D9;
    using Arction.WPF.LightningChartUltimate.Annotations;
    using Arction.WPF.LightningChartUltimate.Animators;
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.ErrorHandling;
    using Arction.WPF.LightningChartUltimate.Titles;
    using Arction.WPF.LightningChartUltimate.Views;
    using Arction.WPF.LightningChartUltimate.Views.View3D;
    using Indicators;
    using Tools;
    using System.Drawing;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY;
    using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
    using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
    using System.Drawing.Imaging;
    using Arction.WPF.LightningChartUltimate.ErrorHandling.ConfigurationErrors;
    using Arction.WPF.LightningChartUltimate.GUIWindows;
    using Color = System.Drawing.Color;

    /// <summary>
    /// Chart control.
    /// </summary>
    [System.ComponentModel.Description("Chart control.")]
    [System.ComponentModel.DefaultProperty("ChartBackground")]
    [Serializable]
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Recolors the whole chart for the given theme. It returns nothing and changes only
        /// existing objects: it creates no series, axes or legend boxes and adds none to any list.
        /// Series colors are chosen by position within each series list, not by series identity.
        /// Reordering a list and calling this again therefore gives the series new colors. A theme
        /// with no branch below still runs the full pass, resetting every element to the default
        /// palette.
        /// </summary>
        private void GZC(ColorTheme theme)
        {
            // Each local starts with a DefaultColors value or a fixed system color. The SkyBlue
            // and LightGray branches overwrite most of them. Any other theme value reaches the
            // assignments below with these values and with unblended series colors.
            Color[] seriesColors = DefaultColors.QC;
            Color legendFillColor = DefaultColors.NB;
            Color legendFillGradientColor = DefaultColors.OB;
            Color legendFillColor2nd = DefaultColors.QB;
            Color legendFillGradientColor2nd = DefaultColors.RB;
            Color legendBorderColor = DefaultColors.KB;
            Color legendSeriesTitleColor = DefaultColors.PB;
            Color axisTitleColor = DefaultColors.Q;
            Color axisColor = DefaultColors.K;
            Color axisColor3D = DefaultColors.L;
            Color axisColorPolar = DefaultColors.T;
            Color axisColorScatter3D = DefaultColors.L;
            // The two drag-nib colors start as fixed named colors, not DefaultColors entries. Both
            // theme branches replace them with a single shared color.
            Color axisDragNibColor = Color.DarkOrange;
            Color axisDragNibColorPolar = Color.Sienna;
            Color tickColor = DefaultColors.SB;
            Color labelsFontColor = DefaultColors.MB;
            Color annotationBorderColor = DefaultColors.ZB;
            Color arrowColor = DefaultColors.AC;
            // Annotation fill defaults are given as explicit ARGB values with full alpha (255), so
            // default annotations are fully opaque.
            Color annotationFillColor = Color.FromArgb(255, 255, 255, 192);
            Color annotationFillColorGradient = Color.FromArgb(255, 255, 128, 0);
            Color annotationFontColor = Color.Black;
            Color legend3DFillColor = DefaultColors.AB;
            Color legend3DFillColorGradient = DefaultColors.BB;
            Color legend3DBorderColor = DefaultColors.FB;
            Color legend3DCategoryColor = DefaultColors.HB;
            Color legend3DSeriesTitleColor = DefaultColors.GB;
            Color legend3dCheckBoxColor = DefaultColors.DB;
            Color legend3DcheckMarkColor = DefaultColors.EB;
            Color legend3DlabelShadowColor = DefaultColors.CB;
            Color legend3DvalueTextColor = Color.White;
            Color legend3DUnitTextColor = Color.White;
            // The name says border, but the value ends up as the cursor line color in the XY view.
            // No other element shown reads it.
            Color border = DefaultColors.BC;
            Color legend3DlabelBorderColor = DefaultColors.IB;
            // The two label back colors share one default. In the XY view they color the zoom
            // rectangle fill and the zoom-out rectangle fill.
            Color legend3DlabelBackColor1 = DefaultColors.JB;
            Color legend3DlabelBackColor2 = DefaultColors.JB;
            // This is a slice-label color by name, but it also serves as the blend target for
            // every series color when isSeriesColorBlended is true.
            Color pieSliceLabelBackColor = Color.White;
            Color scrollBarBackColor2 = DefaultColors.CC;
            Color scrollBarBackColor1 = DefaultColors.DC;
            Color scrollBarBorderColor2 = DefaultColors.EC;
            Color scrollBarBorderColor1 = DefaultColors.FC;
            Color sbButtonBackColor2 = DefaultColors.GC;
            Color sbButtonBackColor1 = DefaultColors.HC;
            Color sbButtonBorderColor = DefaultColors.IC;
            Color sbButtonArrowColor2 = DefaultColors.JC;
            Color sbButtonArrowColor1 = DefaultColors.KC;
            Color sbButtonArrowColorBorder = DefaultColors.LC;
            Color scrollBoxBorderColor = DefaultColors.MC;
            Color scrollBoxColor = DefaultColors.NC;
            Color scrollBoxBackColor = DefaultColors.OC;
            // This flag controls whether series, bar, constant-line and pie colors are mixed
            // toward pieSliceLabelBackColor before use. Both theme branches set it to true, so
            // only the default path uses raw palette colors.
            bool isSeriesColorBlended = false;

            // SkyBlue theme: every local is overwritten with shades of blue and white, and series
            // colors switch to the DefaultColors.PC palette with blending on.
            if (theme == ColorTheme.SkyBlue)
            {
                seriesColors = DefaultColors.PC;
                legendFillColor = Color.White;

                legendFillGradientColor = Color.SteelBlue;

                // This must come after the gradient color above, because it is computed from that
                // color. The two CalcGradient calls differ only in their last argument, 10 versus
                // 30. They give the XY graph area a fill and gradient pair distinct from the chart
                // background.
                legendFillColor2nd = ChartTools.CalcGradient(
                    Color.White, legendFillGradientColor, 10);
                legendFillGradientColor2nd = ChartTools.CalcGradient(
                    Color.White, legendFillGradientColor, 30);

                legendBorderColor = Color.White;
                legendSeriesTitleColor = Color.DarkBlue;
                axisTitleColor = Color.White;
                axisColor = Color.RoyalBlue;
                axisColor3D = Color.DodgerBlue;
                axisColorScatter3D = Color.RoyalBlue;
                axisColorPolar = Color.RoyalBlue;
                // The alpha of 200 here also sets the alpha of the three derived colors computed
                // after the branches: 100 for sub ticks, 50 for the grid and 25 for the sub grid.
                tickColor = Color.FromArgb(200, 0, 0, 0);
                labelsFontColor = Color.MidnightBlue;
                axisDragNibColor = Color.AliceBlue;
                axisDragNibColorPolar = Color.AliceBlue;
                arrowColor = Color.DarkBlue;
                annotationBorderColor = Color.DarkBlue;

                annotationFillColor = Color.SkyBlue;
                annotationFillColorGradient = Color.MidnightBlue;
                annotationFontColor = Color.White;

                legend3DFillColor = Color.DodgerBlue;
                legend3DFillColorGradient = Color.MidnightBlue;
                // Several legend and label colors in this branch carry partial alpha, such as 160
                // here. They draw semi-transparent over what lies behind them.
                legend3DBorderColor = Color.FromArgb(160, 0, 0, 200);
                legend3DCategoryColor = Color.Cyan;
                legend3DSeriesTitleColor = Color.AliceBlue;
                legend3dCheckBoxColor = Color.MidnightBlue;
                legend3DcheckMarkColor = Color.Aqua;
                legend3DlabelShadowColor = Color.FromArgb(160, 0, 0, 64);
                legend3DvalueTextColor = Color.AliceBlue;
                legend3DUnitTextColor = Color.AliceBlue;
                // FromArgb(alpha, baseColor) keeps Navy's RGB and replaces its alpha with 120. The
                // cursor lines that receive this color are therefore semi-transparent.
                border = Color.FromArgb(120, Color.Navy);
                legend3DlabelBorderColor = Color.FromArgb(200, 0, 0, 100);
                // Both zoom rectangle fills get the same very transparent cyan, with alpha 30.
                // This keeps the zoomed area visible underneath.
                legend3DlabelBackColor2 = Color.FromArgb(30, 0, 192, 255);
                legend3DlabelBackColor1 = Color.FromArgb(30, 0, 192, 255);
                // With blending on, this MidnightBlue becomes the mixing target for every series
                // color. It darkens and unifies the SkyBlue palette.
                pieSliceLabelBackColor = Color.MidnightBlue;

                isSeriesColorBlended = true;
                // Scroll bar colors form several pairs (background, border, button, box) that are
                // later spread across two-color gradients. See the scroll bar loop for which
                // variable lands in which field.
                scrollBarBackColor2 = Color.White;
                scrollBarBackColor1 = Color.SteelBlue;
                scrollBarBorderColor2 = Color.SteelBlue;
                scrollBarBorderColor1 = Color.LightSteelBlue;
                sbButtonBackColor2 = Color.LightSteelBlue;
                sbButtonBackColor1 = Color.White;
                sbButtonBorderColor = Color.SteelBlue;
                sbButtonArrowColor2 = Color.LightSteelBlue;
                sbButtonArrowColor1 = Color.Black;
                sbButtonArrowColorBorder = Color.SteelBlue;
                scrollBoxBorderColor = Color.LightSteelBlue;
                scrollBoxColor = Color.White;
                scrollBoxBackColor = Color.SteelBlue;
            }
            else if (theme == ColorTheme.LightGray)
            {
                // LightGray theme: the same set of locals is filled with grays, with the same
                // palette and blending as SkyBlue. The blend target, however, is DarkGray instead
                // of MidnightBlue.
                seriesColors = DefaultColors.PC;
                legendFillColor = Color.White;

                // The gradient end is a near-white gray (236, 236, 236). The 10 and 30 mixes below
                // therefore stay very close to white.
                legendFillGradientColor = Color.FromArgb(236, 236, 236);
                legendFillColor2nd = ChartTools.CalcGradient(
                    Color.White, legendFillGradientColor, 10);
                legendFillGradientColor2nd = ChartTools.CalcGradient(
                    Color.White, legendFillGradientColor, 30);

                legendBorderColor = Color.DarkGray;
                legendSeriesTitleColor = Color.DimGray;
                axisTitleColor = Color.DarkGray;
                // The one-argument-per-channel FromArgb form gives full alpha. These axis grays
                // are opaque even though tickColor below is not.
                axisColor = Color.FromArgb(160, 160, 160);
                axisColor3D = Color.FromArgb(180, 180, 180);
                axisColorScatter3D = Color.FromArgb(160, 160, 160);
                axisColorPolar = Color.FromArgb(160, 160, 160);
                tickColor = Color.FromArgb(200, 0, 0, 0);
                labelsFontColor = Color.FromArgb(50, 50, 50);
                axisDragNibColor = Color.DimGray;
                axisDragNibColorPolar = Color.DimGray;
                arrowColor = Color.FromArgb(100, 100, 100);
                annotationBorderColor = Color.FromArgb(100, 100, 100);
                annotationFillColor = Color.FromArgb(200, 200, 200);
                annotationFillColorGradient = Color.FromArgb(150, 150, 150);
                annotationFontColor = Color.Black;
                legend3DFillColor = Color.WhiteSmoke;
                legend3DFillColorGradient = Color.Gainsboro;
                legend3DBorderColor = Color.FromArgb(160, 150, 150, 150);
                legend3DCategoryColor = Color.Black;
                legend3DSeriesTitleColor = Color.FromArgb(30, 30, 30);
                legend3dCheckBoxColor = Color.Black;
                legend3DcheckMarkColor = Color.DimGray;
                legend3DlabelShadowColor = Color.FromArgb(160, 0, 0, 0);
                legend3DvalueTextColor = Color.Black;
                legend3DUnitTextColor = Color.Black;
                // The inner FromArgb builds an opaque dark gray (40, 40, 40). The outer call keeps
                // that RGB and sets alpha to 120.
                border = Color.FromArgb(120, Color.FromArgb(40, 40, 40));
                legend3DlabelBorderColor = Color.FromArgb(200, 50, 50, 50);
                // As in SkyBlue, both zoom rectangle fills share one color with alpha 30, here a
                // dark gray.
                legend3DlabelBackColor2 = Color.FromArgb(30, 50, 50, 50);
                legend3DlabelBackColor1 = Color.FromArgb(30, 50, 50, 50);
                pieSliceLabelBackColor = Color.DarkGray;

                isSeriesColorBlended = true;
                scrollBarBackColor2 = Color.White;
                scrollBarBackColor1 = Color.DarkGray;
                scrollBarBorderColor2 = Color.DarkGray;
                scrollBarBorderColor1 = Color.LightGray;
                sbButtonBackColor2 = Color.LightGray;
                sbButtonBackColor1 = Color.White;
                sbButtonBorderColor = Color.DarkGray;
                sbButtonArrowColor2 = Color.Silver;
                sbButtonArrowColor1 = Color.Black;
                sbButtonArrowColorBorder = Color.DarkGray;
                scrollBoxBorderColor = Color.LightGray;
                scrollBoxColor = Color.White;
                scrollBoxBackColor = Color.DarkGray;
            }

            // The derived colors keep the tick color's RGB and only cut alpha with integer
            // division. The sub-tick color halves it, the grid quarters it, and the sub grid
            // quarters the sub-tick alpha. For alpha 200 this gives 100, 50 and 25; for 255 it
            // gives 127, 63 and 31. The grid lines therefore always come out lighter than the
            // ticks they follow.
            Color tickColorSub = Color.FromArgb(tickColor.A / 2, tickColor.R, tickColor.G, tickColor.B);
            Color gridColor = Color.FromArgb(tickColor.A / 4, tickColor.R, tickColor.G, tickColor.B);
            Color gridSubTickColor = Color.FromArgb(tickColorSub.A / 4, tickColorSub.R, tickColorSub.G, tickColorSub.B);

            // The chart title takes legendBorderColor, and the chart background fill takes the
            // legend fill pair. Only the backing fields are written here, with no SetCurrentValue.
            m_title.m_color = legendBorderColor;
            m_fillBackground.m_color = legendFillColor;
            m_fillBackground.m_colorGradient = legendFillGradientColor;

            // The XY view block runs only when an XY view exists. Inside it, the graph fill and
            // zoom-pan options are null-checked separately, because either may be absent.
            if (m_viewXY != null)
            {
                var viewXY = m_viewXY;

                if (viewXY.m_fillGraph != null)
                {
                    // The graph area uses the two CalcGradient results from the theme branch, not
                    // the plain legend fill. This keeps it visually separate from the outer
                    // background.
                    viewXY.m_fillGraph.m_color = legendFillColor2nd;
                    viewXY.m_fillGraph.m_colorGradient = legendFillGradientColor2nd;
                }

                // The graph border takes legendSeriesTitleColor. This is one of the places where a
                // legend-named local feeds a non-legend element.
                viewXY.m_colorGraphBorder = legendSeriesTitleColor;
                if (viewXY.m_zoomPanOptions != null)
                {
                    if (viewXY.m_zoomPanOptions.m_zoomRectLine != null)
                    {
                        // The zoom rectangle outline and both fills reuse the 3D label colors. In
                        // both themes these have low alpha for the fills and high alpha for the
                        // line.
                        viewXY.m_zoomPanOptions.m_zoomRectLine.m_color = legend3DlabelBorderColor;
                    }

                    if (viewXY.m_zoomPanOptions.m_zoomRectFill != null)
                    {
                        viewXY.m_zoomPanOptions.m_zoomRectFill.m_color = legend3DlabelBackColor1;
                    }

                    if (viewXY.m_zoomPanOptions.m_zoomOutRectFill != null)
                    {
                        viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_color = legend3DlabelBackColor2;
                    }
                }

                // X axes get axisColor, while the Y axes loop below gets axisColor3D. In the shown
                // themes these differ: RoyalBlue versus DodgerBlue, and gray 160 versus 180. Only
                // backing fields are written in these two loops.
                foreach (var a in viewXY.m_listXAxes)
                {
                    a.m_title.m_color = axisTitleColor;
                    a.m_majorTickStyle.m_color = tickColor;
                    a.m_minorTickStyle.m_color = tickColorSub;
                    a.m_majorGrid.m_color = gridColor;
                    a.m_minorGrid.m_color = gridSubTickColor;
                    a.m_labelsFontColor = labelsFontColor;
                    a.m_axisColor = axisColor;
                    a.m_scaleNib.m_color = axisDragNibColor;
                }

                // This loop mirrors the X axis loop except for the axis line color. Tick, grid,
                // label and nib colors stay identical between X and Y.
                foreach (var a in viewXY.m_listYAxes)
                {
                    a.m_title.m_color = axisTitleColor;
                    a.m_majorTickStyle.m_color = tickColor;
                    a.m_minorTickStyle.m_color = tickColorSub;
                    a.m_majorGrid.m_color = gridColor;
                    a.m_minorGrid.m_color = gridSubTickColor;
                    a.m_labelsFontColor = labelsFontColor;
                    a.m_axisColor = axisColor3D;
                    a.m_scaleNib.m_color = axisDragNibColor;
                }

                // XY annotations get border, arrow, fill pair and text colors from the annotation
                // locals through their backing fields only.
                foreach (AnnotationXY a in viewXY.m_listAnnotations)
                {
                    a.m_lineStyleBorder.m_color = annotationBorderColor;
                    a.m_lineStyleArrow.m_color = arrowColor;
                    a.m_fill.m_color = annotationFillColor;
                    a.m_fill.m_colorGradient = annotationFillColorGradient;
                    a.m_textStyle.m_color = annotationFontColor;
                }

                // Each series kind below restarts this counter at 0, so the first line series, the
                // first bar series and the first constant line all take the same palette slot. The
                // modulo wraps the palette. With a palette of five colors, the sixth series (index
                // 5) reuses slot 0. The palette must not be empty, because modulo by a zero length
                // throws.
                int index = 0;
                foreach (var o in viewXY.GetAllLineSeries())
                {
                    if (isSeriesColorBlended)
                    {
                        // When blending, the palette color is passed with the blend target to
                        // CalcGradient with 50 as the last argument. The result replaces the raw
                        // palette color for this series.
                        o.m_lineStyle.m_color = ChartTools.CalcGradient(
                            seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        o.m_lineStyle.m_color = seriesColors[index % seriesColors.Length];
                    }

                    // The color is written to the field first and then pushed to
                    // LineStyle.ColorProperty, converted from System.Drawing to
                    // System.Windows.Media. SetCurrentValue changes the effective value without
                    // replacing any binding set on the property.
                    o.m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_lineStyle.m_color));
                    index++;
                }

                index = 0;
                // Line collection series follow exactly the same palette rule as line series, with
                // their own counter starting at 0.
                foreach (var o in viewXY.GetAllLineCollectionSeries())
                {
                    if (isSeriesColorBlended)
                    {
                        o.m_lineStyle.m_color = ChartTools.CalcGradient(
                            seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        o.m_lineStyle.m_color = seriesColors[index % seriesColors.Length];
                    }

                    o.m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_lineStyle.m_color));
                    index++;
                }

                index = 0;
                // High-low series need their line color settled first, because the fill colors
                // below are derived from it.
                foreach (var o in viewXY.GetAllHighLowSeries())
                {
                    if (isSeriesColorBlended)
                    {
                        o.m_lineStyle.m_color = ChartTools.CalcGradient(
                            seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        o.m_lineStyle.m_color = seriesColors[index % seriesColors.Length];
                    }

                    // The fill pair comes from the final line color, mixed toward black with 20
                    // and toward white with 40. This produces a darker base and lighter gradient
                    // end around the series color. Moving these lines above the line color
                    // assignment would derive the fill from the previous color.
                    o.m_fill.m_color = ChartTools.CalcGradient(o.m_lineStyle.m_color, Color.Black, 20);
                    o.m_fill.m_colorGradient = ChartTools.CalcGradient(o.m_lineStyle.m_color, Color.White, 40);

                    // All three recomputed colors are pushed to their dependency properties only
                    // after every field is set.
                    o.m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_lineStyle.m_color));
                    o.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_fill.m_color));
                    o.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_fill.m_colorGradient));
                    index++;
                }

                index = 0;
                // Bar series have no line color here. The palette color c is used only to derive
                // the fill pair, with the same 20 toward black and 40 toward white as high-low
                // fills.
                foreach (var o in viewXY.m_listBarSeries)
                {
                    Color c;
                    if (isSeriesColorBlended)
                    {
                        c = ChartTools.CalcGradient(seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        c = seriesColors[index % seriesColors.Length];
                    }

                    o.m_fill.m_color = ChartTools.CalcGradient(c, Color.Black, 20);
                    o.m_fill.m_colorGradient = ChartTools.CalcGradient(c, Color.White, 40);

                    o.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_fill.m_color));
                    o.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_fill.m_colorGradient));
                    index++;
                }

                index = 0;
                // Constant lines take the palette color mixed toward black with 20. They come out
                // slightly darker than a line series in the same slot.
                foreach (var o in viewXY.m_listConstantLineSeries)
                {
                    Color c;
                    if (isSeriesColorBlended)
                    {
                        c = ChartTools.CalcGradient(seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        c = seriesColors[index % seriesColors.Length];
                    }

                    o.m_lineStyle.m_color = ChartTools.CalcGradient(c, Color.Black, 20);
                    o.m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(o.m_lineStyle.m_color));

                    index++;
                }

                // Every cursor gets the same border color regardless of position. SkyBlue gives
                // them semi-transparent navy and LightGray semi-transparent dark gray.
                foreach (var c in viewXY.m_listCursors)
                {
                    c.m_lineStyle.m_color = border;
                    c.m_lineStyle.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(border));
                }

                // The XY legend box takes all the legend3D locals, including series value and
                // units colors. Its fields are set here and mirrored to dependency properties just
                // below. The legend box itself is not null-checked, unlike the polar and pie
                // legend boxes.
                viewXY.m_legendBox.m_fill.m_color = legend3DFillColor;
                viewXY.m_legendBox.m_fill.m_colorGradient = legend3DFillColorGradient;
                viewXY.m_legendBox.m_colorBorder = legend3DBorderColor;
                viewXY.m_legendBox.m_colorCategory = legend3DCategoryColor;
                viewXY.m_legendBox.m_colorSeriesTitle = legend3DSeriesTitleColor;
                viewXY.m_legendBox.m_colorCheckBox = legend3dCheckBoxColor;
                viewXY.m_legendBox.m_colorCheckMark = legend3DcheckMarkColor;
                viewXY.m_legendBox.m_shadow.m_color = legend3DlabelShadowColor;
                viewXY.m_legendBox.m_colorSeriesValue = legend3DvalueTextColor;
                viewXY.m_legendBox.m_colorUnits = legend3DUnitTextColor;

                // Dependency binding colors.
                viewXY.m_legendBox.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColor));
                viewXY.m_legendBox.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColorGradient));
                // Border, check box, check mark, series title, value and units colors use
                // properties declared on LegendBoxBase, while category color uses the XY-specific
                // LegendBoxXY property. The same split appears in the 3D, polar and pie legend
                // blocks.
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DBorderColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxXY.CategoryColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DCategoryColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.SeriesTitleColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DSeriesTitleColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.CheckBoxColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3dCheckBoxColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.CheckMarkColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DcheckMarkColor));
                viewXY.m_legendBox.m_shadow.SetCurrentValue(Shadow.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DlabelShadowColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.ValueLabelColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DvalueTextColor));
                viewXY.m_legendBox.SetCurrentValue(LegendBoxBase.UnitsColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DUnitTextColor));
            }

            // The 3D view gets the same axis, annotation and legend treatment as XY, but every
            // field write is paired with a SetCurrentValue call.
            if (m_view3D != null)
            {
                var view3D = m_view3D;
                // Axes.
                foreach (Axis3DBase a in view3D.GetAxes())
                {
                    // 3D axes use axisColorScatter3D, not axisColor3D. Their drag nibs use the
                    // polar nib color, not the XY one. In both shown themes the two nib colors are
                    // equal, so only the default path differs.
                    a.m_axisColor = axisColorScatter3D;
                    a.m_title.m_color = axisTitleColor;
                    a.m_majorTickStyle.m_color = tickColor;
                    a.m_minorTickStyle.m_color = tickColorSub;
                    a.m_majorGrid.m_color = gridColor;
                    a.m_minorGrid.m_color = gridSubTickColor;
                    a.m_labelsFontColor = labelsFontColor;
                    a.m_axisDragNib.m_color = axisDragNibColorPolar;

                    // Each property here mirrors the field set a few lines above with the same
                    // local. Adding a field write without the matching SetCurrentValue leaves the
                    // dependency property showing the old color.
                    a.SetCurrentValue(AxisBase.AxisColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisColorScatter3D));
                    a.m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisTitleColor));
                    a.m_majorTickStyle.SetCurrentValue(AxisTickStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(tickColor));
                    a.m_minorTickStyle.SetCurrentValue(AxisTickStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(tickColorSub));
                    a.m_majorGrid.SetCurrentValue(GridOptions.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(gridColor));
                    a.m_minorGrid.SetCurrentValue(GridOptions.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(gridSubTickColor));
                    a.SetCurrentValue(AxisBase.LabelsColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(labelsFontColor));
                    a.m_axisDragNib.SetCurrentValue(AxisDragNib3D.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisDragNibColorPolar));
                }

                // 3D annotations receive the same five colors as XY annotations. Here they are
                // also pushed to their LineStyle, Fill and AnnotationTextStyle properties.
                foreach (Annotation3D a in view3D.m_listAnnotations)
                {
                    a.m_lineStyleBorder.m_color = annotationBorderColor;
                    a.m_lineStyleArrow.m_color = arrowColor;
                    a.m_fill.m_color = annotationFillColor;
                    a.m_fill.m_colorGradient = annotationFillColorGradient;
                    a.m_textStyle.m_color = annotationFontColor;

                    // Dependency binding colors.
                    a.m_lineStyleBorder.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationBorderColor));
                    a.m_lineStyleArrow.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(arrowColor));
                    a.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColor));
                    a.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColorGradient));
                    a.m_textStyle.SetCurrentValue(AnnotationTextStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFontColor));
                }

                // The 3D legend box receives the same ten colors as the XY legend box. Its
                // category color goes through LegendBox3D.CategoryColorProperty.
                view3D.m_legendBox3D.m_fill.m_color = legend3DFillColor;
                view3D.m_legendBox3D.m_fill.m_colorGradient = legend3DFillColorGradient;
                view3D.m_legendBox3D.m_colorBorder = legend3DBorderColor;
                view3D.m_legendBox3D.m_colorCategory = legend3DCategoryColor;
                view3D.m_legendBox3D.m_colorSeriesTitle = legend3DSeriesTitleColor;
                view3D.m_legendBox3D.m_colorCheckBox = legend3dCheckBoxColor;
                view3D.m_legendBox3D.m_colorCheckMark = legend3DcheckMarkColor;
                view3D.m_legendBox3D.m_shadow.m_color = legend3DlabelShadowColor;
                view3D.m_legendBox3D.m_colorSeriesValue = legend3DvalueTextColor;
                view3D.m_legendBox3D.m_colorUnits = legend3DUnitTextColor;

                // Dependency binding colors.
                view3D.m_legendBox3D.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColor));
                view3D.m_legendBox3D.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColorGradient));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DBorderColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBox3D.CategoryColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DCategoryColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.SeriesTitleColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DSeriesTitleColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.CheckBoxColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3dCheckBoxColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.CheckMarkColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DcheckMarkColor));
                view3D.m_legendBox3D.m_shadow.SetCurrentValue(Shadow.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DlabelShadowColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.ValueLabelColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DvalueTextColor));
                view3D.m_legendBox3D.SetCurrentValue(LegendBoxBase.UnitsColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DUnitTextColor));
            }

            // The polar view is null-checked as a whole, and its graph fill and legend box are
            // each checked again.
            if (m_viewPolar != null)
            {
                var viewPolar = m_viewPolar;
                if (viewPolar.m_fillGraph != null)
                {
                    viewPolar.m_fillGraph.m_color = legendFillColor2nd;
                    // Both ends of the polar graph fill are set to legendFillColor2nd. The polar
                    // graph area is a single flat color rather than the two-color pair used in the
                    // XY graph.
                    viewPolar.m_fillGraph.m_colorGradient = legendFillColor2nd;

                    // Dependency binding.
                    viewPolar.m_fillGraph.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legendFillColor2nd));
                    viewPolar.m_fillGraph.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legendFillColor2nd));
                }

                // Polar annotations get the same colors and property mirroring as 3D annotations.
                foreach (var a in viewPolar.m_listAnnotations)
                {
                    a.m_lineStyleBorder.m_color = annotationBorderColor;
                    a.m_lineStyleArrow.m_color = arrowColor;
                    a.m_fill.m_color = annotationFillColor;
                    a.m_fill.m_colorGradient = annotationFillColorGradient;
                    a.m_textStyle.m_color = annotationFontColor;

                    a.m_lineStyleBorder.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationBorderColor));
                    a.m_lineStyleArrow.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(arrowColor));
                    a.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColor));
                    a.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColorGradient));
                    a.m_textStyle.SetCurrentValue(AnnotationTextStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFontColor));
                }

                // Polar axes use axisColorPolar and the XY drag-nib color, not the polar nib
                // color. Color properties come from AxisPolarBase, and the nib uses
                // AxisDragNib.ColorProperty.
                foreach (var a in viewPolar.Axes)
                {
                    a.m_axisColor = axisColorPolar;
                    a.m_labelsFontColor = labelsFontColor;
                    a.m_title.m_color = axisTitleColor;
                    a.m_majorTickStyle.m_color = tickColor;
                    a.m_minorTickStyle.m_color = tickColorSub;
                    a.m_majorGrid.m_color = gridColor;
                    a.m_minorGrid.m_color = gridSubTickColor;
                    a.m_scaleNib.m_color = axisDragNibColor;

                    a.SetCurrentValue(AxisPolarBase.AxisColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisColorPolar));
                    a.SetCurrentValue(AxisPolarBase.LabelsColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(labelsFontColor));
                    a.m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisTitleColor));
                    a.m_majorTickStyle.SetCurrentValue(AxisTickStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(tickColor));
                    a.m_minorTickStyle.SetCurrentValue(AxisTickStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(tickColorSub));
                    a.m_majorGrid.SetCurrentValue(GridOptions.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(gridColor));
                    a.m_minorGrid.SetCurrentValue(GridOptions.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(gridSubTickColor));
                    a.m_scaleNib.SetCurrentValue(AxisDragNib.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(axisDragNibColor));
                }

                // Handle legend box in polar.
                if (viewPolar.m_legendBox != null)
                {
                    // The polar legend box gets fill, border, category, series title, check box,
                    // check mark and shadow colors. Series value and units colors are not set for
                    // it.
                    viewPolar.m_legendBox.m_fill.m_color = legend3DFillColor;
                    viewPolar.m_legendBox.m_fill.m_colorGradient = legend3DFillColorGradient;
                    viewPolar.m_legendBox.m_colorBorder = legend3DBorderColor;
                    viewPolar.m_legendBox.m_colorCategory = legend3DCategoryColor;
                    viewPolar.m_legendBox.m_colorSeriesTitle = legend3DSeriesTitleColor;
                    viewPolar.m_legendBox.m_colorCheckBox = legend3dCheckBoxColor;
                    viewPolar.m_legendBox.m_colorCheckMark = legend3DcheckMarkColor;
                    viewPolar.m_legendBox.m_shadow.m_color = legend3DlabelShadowColor;

                    // Dependency binding.
                    viewPolar.m_legendBox.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColor));
                    viewPolar.m_legendBox.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColorGradient));
                    viewPolar.m_legendBox.SetCurrentValue(LegendBoxBase.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DBorderColor));
                    viewPolar.m_legendBox.SetCurrentValue(LegendBoxPolar.CategoryColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DCategoryColor));
                    viewPolar.m_legendBox.SetCurrentValue(LegendBoxBase.SeriesTitleColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DSeriesTitleColor));
                    viewPolar.m_legendBox.SetCurrentValue(LegendBoxBase.CheckBoxColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3dCheckBoxColor));
                    viewPolar.m_legendBox.SetCurrentValue(LegendBoxBase.CheckMarkColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DcheckMarkColor));
                    viewPolar.m_legendBox.m_shadow.SetCurrentValue(Shadow.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DlabelShadowColor));
                }
            }

            // The pie view recolors annotations, slices and its legend box. There are no axes to
            // handle here.
            if (m_viewPie3D != null)
            {
                var viewPie3D = m_viewPie3D;

                // Pie annotations
                foreach (var a in viewPie3D.m_listAnnotations)
                {
                    a.m_lineStyleBorder.m_color = annotationBorderColor;
                    a.m_lineStyleArrow.m_color = arrowColor;
                    a.m_fill.m_color = annotationFillColor;
                    a.m_fill.m_colorGradient = annotationFillColorGradient;
                    a.m_textStyle.m_color = annotationFontColor;

                    a.m_lineStyleBorder.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationBorderColor));
                    a.m_lineStyleArrow.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(arrowColor));
                    a.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColor));
                    a.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFillColorGradient));
                    a.m_textStyle.SetCurrentValue(AnnotationTextStyle.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(annotationFontColor));
                }

                // Pie slices take palette colors by their position in m_listPieItems. They use the
                // same wrap-around and optional 50 blend as XY series, with their own counter
                // starting at 0.
                int index = 0;
                foreach (var s in viewPie3D.m_listPieItems)
                {
                    if (isSeriesColorBlended)
                    {
                        s.m_colorPie = ChartTools.CalcGradient(seriesColors[index % seriesColors.Length], pieSliceLabelBackColor, 50);
                    }
                    else
                    {
                        s.m_colorPie = seriesColors[index % seriesColors.Length];
                    }

                    // Slice color is written to m_colorPie and then to PieSlice.ColorProperty so
                    // bound values update.
                    s.SetCurrentValue(PieSlice.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(s.m_colorPie));
                    index++;
                }

                // Handle pie legend box.
                if (viewPie3D.m_legendBox3DPie != null)
                {
                    // The pie legend box gets every legend color except category, which has no
                    // assignment here. It is skipped when the box is null.
                    viewPie3D.m_legendBox3DPie.m_fill.m_color = legend3DFillColor;
                    viewPie3D.m_legendBox3DPie.m_fill.m_colorGradient = legend3DFillColorGradient;
                    viewPie3D.m_legendBox3DPie.m_colorBorder = legend3DBorderColor;
                    viewPie3D.m_legendBox3DPie.m_colorSeriesTitle = legend3DSeriesTitleColor;
                    viewPie3D.m_legendBox3DPie.m_colorCheckBox = legend3dCheckBoxColor;
                    viewPie3D.m_legendBox3DPie.m_colorCheckMark = legend3DcheckMarkColor;
                    viewPie3D.m_legendBox3DPie.m_shadow.m_color = legend3DlabelShadowColor;
                    viewPie3D.m_legendBox3DPie.m_colorSeriesValue = legend3DvalueTextColor;
                    viewPie3D.m_legendBox3DPie.m_colorUnits = legend3DUnitTextColor;

                    viewPie3D.m_legendBox3DPie.m_fill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColor));
                    viewPie3D.m_legendBox3DPie.m_fill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DFillColorGradient));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DBorderColor));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.SeriesTitleColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DSeriesTitleColor));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.CheckBoxColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3dCheckBoxColor));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.CheckMarkColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DcheckMarkColor));
                    viewPie3D.m_legendBox3DPie.m_shadow.SetCurrentValue(Shadow.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DlabelShadowColor));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.ValueLabelColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DvalueTextColor));
                    viewPie3D.m_legendBox3DPie.SetCurrentValue(LegendBoxBase.UnitsColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(legend3DUnitTextColor));
                }
            }


            // Handle scrollbars.
            foreach (var scrollBar in m_listScrollBars)
            {
                // Backgorund.
                scrollBar.m_backgroundFill.m_color = scrollBarBackColor2;
                // The background fill runs from scrollBarBackColor2 (first color) to
                // scrollBarBackColor1 (gradient color). In SkyBlue this means white fading to
                // steel blue. This loop runs for every scroll bar whether or not any view exists.
                scrollBar.m_backgroundFill.m_colorGradient = scrollBarBackColor1;

                // Border.
                scrollBar.m_border.m_color1 = scrollBarBorderColor2;
                // The border's second color takes the variable ending in 1. The pairing is by
                // field, not by matching number suffix.
                scrollBar.m_border.m_color2 = scrollBarBorderColor1;

                // Buttons
                scrollBar.m_buttonOptions.m_buttonShape.m_colorBorder = sbButtonBackColor2;
                // Button shape colors are spread as follows: border takes sbButtonBackColor2,
                // color1 takes sbButtonBackColor1, and color2 takes sbButtonBorderColor. The arrow
                // symbol below maps color2 to sbButtonArrowColorBorder and border to
                // sbButtonArrowColor2. Check these pairs before editing either side.
                scrollBar.m_buttonOptions.m_buttonShape.m_color1 = sbButtonBackColor1;
                scrollBar.m_buttonOptions.m_buttonShape.m_color2 = sbButtonBorderColor;
                scrollBar.m_buttonOptions.m_symbol.m_color1 = sbButtonArrowColor1;
                scrollBar.m_buttonOptions.m_symbol.m_color2 = sbButtonArrowColorBorder;
                scrollBar.m_buttonOptions.m_symbol.m_colorBorder = sbButtonArrowColor2;

                // Box
                scrollBar.m_scrollBoxOptions.m_buttonShape.m_colorBorder = scrollBoxBorderColor;
                // The scroll box shape follows its variable names directly: border, color1 and
                // color2 map to scrollBoxBorderColor, scrollBoxColor and scrollBoxBackColor.
                scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1 = scrollBoxColor;
                scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2 = scrollBoxBackColor;

                // Dependency binding.
                scrollBar.m_backgroundFill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(scrollBarBackColor2));
                // Each dependency property below receives the same local as the field written
                // above. This keeps both representations of the scroll bar colors in step.
                scrollBar.m_backgroundFill.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(scrollBarBackColor1));

                // Border.Color1Property and Color2Property mirror m_color1 and m_color2 in the
                // same order as the field writes.
                scrollBar.m_border.SetCurrentValue(Border.Color1Property, ConversionRoutines.ConvertDrawingToMediaColor(scrollBarBorderColor2));
                scrollBar.m_border.SetCurrentValue(Border.Color2Property, ConversionRoutines.ConvertDrawingToMediaColor(scrollBarBorderColor1));

                // The PointShapeStyle properties repeat the button field mapping exactly. Border
                // gets sbButtonBackColor2, and the symbol border gets sbButtonArrowColor2.
                scrollBar.m_buttonOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonBackColor2));
                scrollBar.m_buttonOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.Color1Property, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonBackColor1));
                scrollBar.m_buttonOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.Color2Property, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonBorderColor));
                scrollBar.m_buttonOptions.m_symbol.SetCurrentValue(PointShapeStyle.Color1Property, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonArrowColor1));
                scrollBar.m_buttonOptions.m_symbol.SetCurrentValue(PointShapeStyle.Color2Property, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonArrowColorBorder));
                scrollBar.m_buttonOptions.m_symbol.SetCurrentValue(PointShapeStyle.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(sbButtonArrowColor2));

                // The scroll box properties are set last. Their values match the scroll box field
                // writes in the same border, color1, color2 order.
                scrollBar.m_scrollBoxOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.BorderColorProperty, ConversionRoutines.ConvertDrawingToMediaColor(scrollBoxBorderColor));
                scrollBar.m_scrollBoxOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.Color1Property, ConversionRoutines.ConvertDrawingToMediaColor(scrollBoxColor));
                scrollBar.m_scrollBoxOptions.m_buttonShape.SetCurrentValue(PointShapeStyle.Color2Property, ConversionRoutines.ConvertDrawingToMediaColor(scrollBoxBackColor));
            }
        }
    }
}
