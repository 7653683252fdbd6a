/*
 * Applies a theme to the chart by deriving a set of colors and alpha levels from a ThemeBasics
 * object and writing them into the styled elements of whichever views exist. DynamicTheme computes
 * the shared colors once at the start. It then handles the XY, 3D, polar, Smith and 3D pie views
 * in that order, skipping any view that is null, and ends by restyling every horizontal and
 * vertical scroll bar. Per-item colors come from GetPresetColors or GetGeneratedColors, chosen by
 * theme.UsePresetColors and requested with each collection's count. Series that use palettes each
 * receive a fresh ValueRangePalette built from theme.CustomPalette.
 */
using ThemeBackgroundImage = Arction.Wpf.Charting.DynamicBackgroundImage;
using System;
using System.Linq;
using System.Drawing;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using System.Windows;
using System.Windows.Input;
using System.Xaml;
using System.Xml.Schema;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;

using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Views.View3D;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Security;
using Arction.Wpf.Charting.EventMarkers;
using System.Security.Permissions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable
    {
        /// <summary>
        /// Returns nothing and works only by side effect. Each derived color is written into the
        /// chart's internal fields through ChartTools.ChangeColorRD or ChartTools.ChangeColor, and
        /// every call receives a render-side field and its UI-side counterpart by reference. No
        /// group of items reads colors left in dynamicColors by an earlier group, because each
        /// group assigns that array before reading it. theme must be non-null. theme.CustomPalette
        /// must be non-null whenever any palette-bearing series exists, because its minimum value
        /// and steps are read without a check.
        /// </summary>
        private void DynamicTheme(ThemeBasics theme)
        {
            // color1 is the zoom rectangle color converted with ToCurrentPlat. Besides the zoom
            // visuals, every view's multi-colored axes blend toward it with amount 50, and it is
            // the second input to dynamicMultiColor below. Changing the theme's zoom rectangle
            // color therefore shifts the tint of all multi-colored axes as well.
            Arction.RenderingDefinitions.ColorRD color1 = (Arction.RenderingDefinitions.ColorRD)(theme.ZoomRectcolor.ToCurrentPlat());
            // rdGradient1 is the theme's gradient partner color. XY line point fills, freeform
            // event markers, polygon gradient fills and band fills are all blended toward it by
            // gradientStrength. Other lighter and darker variants blend toward plain white or
            // black instead.
            Arction.RenderingDefinitions.ColorRD rdGradient1 = (Arction.RenderingDefinitions.ColorRD)(theme.ColorToGradient);
            // Shared scratch array for per-item colors. It starts null and is reassigned from
            // GetPresetColors, GetGeneratedColors or GetCursorColors before each group of items.
            // Each request passes that group's item count, and the loops then index the array with
            // the item index. Adding a group means adding its own assignment first; otherwise the
            // loop would read colors sized for a different collection.
            Arction.RenderingDefinitions.ColorRD[] dynamicColors = null;
            // alpha1 is the theme's AlphaLevel. It is the alpha passed to ImpRGBA for area-like
            // fills: XY polygon series, high-low and area fills, polar area fills, polar sectors,
            // 3D polygons and rectangles, and pie slices. Line colors and bar fills never use it.
            int alpha1 = theme.AlphaLevel;

            Arction.RenderingDefinitions.ColorRD axisLabelColor = (Arction.RenderingDefinitions.ColorRD)theme.AxisLabelColor;
            Arction.RenderingDefinitions.ColorRD chartTitleColor = (Arction.RenderingDefinitions.ColorRD)theme.ChartTitleColor;
            Arction.RenderingDefinitions.ColorRD legendTextColor = (Arction.RenderingDefinitions.ColorRD)theme.LegendTextColor;
            Arction.RenderingDefinitions.ColorRD markerSingleColor = (Arction.RenderingDefinitions.ColorRD)theme.MarkerSingleColor;
            // Seed color handed to every GetGeneratedColors call. It is an HSVA color built from
            // the theme's master hue, saturation and strength with a last argument of 1, then
            // blended toward the zoom rectangle color with amount 20. It is computed once and
            // reused for every group, so all generated lists start from the same seed whatever
            // their length.
            Arction.RenderingDefinitions.ColorRD dynamicMultiColor = (Arction.RenderingDefinitions.ColorRD)ChartTools.CalcGradient(ChartTools.ColorHSVA(theme.MasterHueDeg, theme.ColorSaturation, theme.ColorStrength, 1), (System.Windows.Media.Color)color1, 20);
            // Default axis label color, taken from AxisTitleColor. Each axis loop copies it into a
            // local label color and replaces it only when MultiColorAxis is on and labels are not
            // forced white.
            Arction.RenderingDefinitions.ColorRD markerSingleColorRect = (Arction.RenderingDefinitions.ColorRD)theme.AxisTitleColor;
            // With ForceLabelsWhite set, the axis label, legend text, chart title and default axis
            // label colors all become ImpRGBA(255, 255, 255, 1). The per-axis loops check the same
            // flag again, so labels stay white on multi-colored axes, while axis lines and titles
            // still take the per-axis color. Chart event marker labels use axisLabelColor, so they
            // follow this override too.
            if (theme.ForceLabelsWhite == true)
            {
                axisLabelColor = ImpRGBA(255, 255, 255, 1);
                legendTextColor = ImpRGBA(255, 255, 255, 1);
                chartTitleColor = ImpRGBA(255, 255, 255, 1);
                markerSingleColorRect = ImpRGBA(255, 255, 255, 1);
            }

            // Plain casts that pass the theme's axis, background, graph-area and border colors
            // through unchanged. gradientStrength is the blend amount for most of the lighter and
            // darker series variants below.
            Arction.RenderingDefinitions.ColorRD axisColor = (Arction.RenderingDefinitions.ColorRD)theme.AxisColor;
            double gradientStrength = theme.GradientStrength;
            Arction.RenderingDefinitions.ColorRD backColor = (Arction.RenderingDefinitions.ColorRD)theme.BackgroundColor;
            Arction.RenderingDefinitions.ColorRD backGradColor = (Arction.RenderingDefinitions.ColorRD)theme.BackgroundGradientColor;
            Arction.RenderingDefinitions.ColorRD chartBackColor = (Arction.RenderingDefinitions.ColorRD)theme.GraphBackgroundColor;
            Arction.RenderingDefinitions.ColorRD chartBackGradColor = (Arction.RenderingDefinitions.ColorRD)theme.GraphBackgroundGradientColor;
            Arction.RenderingDefinitions.ColorRD borderColor = (Arction.RenderingDefinitions.ColorRD)theme.BorderColor;

            // Alpha ladder for axis adornments. Major ticks get 160, minor ticks 160 / 2 = 80,
            // major grid 80 and minor grid 80 / 2 = 40. Integer division keeps every step whole,
            // and changing the base rescales all four: a base of 200 gives 200, 100, 100 and 50,
            // and a base of 101 gives 101, 50, 50 and 25.
            int axisLabelColorAlpha = 160;
            int axisRulerColorAlpha = axisLabelColorAlpha / 2;
            int axisAdornmentColorAlpha = axisRulerColorAlpha;
            int axisAdornmentColorAlphaAlt = axisAdornmentColorAlpha / 2;

            // Annotation colors shared by the XY, 3D, polar, Smith and pie annotation loops. The
            // border takes the theme color as is. The arrow and the fill gradient both take the
            // border color with alpha 150.
            Arction.RenderingDefinitions.ColorRD annotationBorder = (Arction.RenderingDefinitions.ColorRD)theme.AnnotationBorderColor;
            Arction.RenderingDefinitions.ColorRD annotationArrow = ImpRGBA(theme.AnnotationBorderColor, 150);
            // The plain fill uses the border color's own alpha minus 30, floored at 0 so the alpha
            // argument never goes negative. An alpha of 255 gives 225, 30 gives 0, and 20 also
            // gives 0, which leaves the fill fully transparent.
            Arction.RenderingDefinitions.ColorRD annotationFill = ImpRGBA(theme.AnnotationBorderColor, (theme.AnnotationBorderColor.A - 30) > 0 ? theme.AnnotationBorderColor.A - 30 : 0);
            Arction.RenderingDefinitions.ColorRD annotationFillAlt = ImpRGBA(theme.AnnotationBorderColor, 150);
            Arction.RenderingDefinitions.ColorRD annotationText = (Arction.RenderingDefinitions.ColorRD)theme.AnnotationTextColor;

            // The zoom-in and zoom-out rectangles share one theme color: outlines at alpha 150 and
            // fills at alpha 50, so a fill stays fainter than its border. The same four values are
            // reused for the XY, polar and Smith zoom options.
            Arction.RenderingDefinitions.ColorRD zoomRect = ImpRGBA(theme.ZoomRectcolor, 150);
            Arction.RenderingDefinitions.ColorRD zoomOut = ImpRGBA(theme.ZoomRectcolor, 150);
            Arction.RenderingDefinitions.ColorRD zoomFill = ImpRGBA(theme.ZoomRectcolor, 50);
            Arction.RenderingDefinitions.ColorRD zoomOutFill = ImpRGBA(theme.ZoomRectcolor, 50);

            // Scroll bar track colors come from ScrollBarBackgroundFillColor: background fill 150
            // with its gradient at 100, and border colors 255 and 200.
            Arction.RenderingDefinitions.ColorRD scroll1A = ImpRGBA(theme.ScrollBarBackgroundFillColor, 150);
            Arction.RenderingDefinitions.ColorRD scroll1B = ImpRGBA(theme.ScrollBarBackgroundFillColor, 100);
            Arction.RenderingDefinitions.ColorRD scroll2A = ImpRGBA(theme.ScrollBarBackgroundFillColor, 255);
            Arction.RenderingDefinitions.ColorRD scroll2B = ImpRGBA(theme.ScrollBarBackgroundFillColor, 200);
            // Scroll button shape colors come from ScrollBarFrontFillColor at alphas 240, 126 and
            // 100. They go to the button border, first color and second color in that order.
            Arction.RenderingDefinitions.ColorRD scroll3A = ImpRGBA(theme.ScrollBarFrontFillColor, 240);
            Arction.RenderingDefinitions.ColorRD scroll3B = ImpRGBA(theme.ScrollBarFrontFillColor, 126);
            Arction.RenderingDefinitions.ColorRD scroll3C = ImpRGBA(theme.ScrollBarFrontFillColor, 100);
            // Button symbol colors reuse the background fill color at 230, 180 and 175. The A
            // value goes to the symbol border, while B and C go to its first and second colors,
            // unlike the A, B, C order of the other scroll groups.
            Arction.RenderingDefinitions.ColorRD scroll4A = ImpRGBA(theme.ScrollBarBackgroundFillColor, 230);
            Arction.RenderingDefinitions.ColorRD scroll4B = ImpRGBA(theme.ScrollBarBackgroundFillColor, 180);
            Arction.RenderingDefinitions.ColorRD scroll4C = ImpRGBA(theme.ScrollBarBackgroundFillColor, 175);
            // Scroll thumb colors use the front fill color: 255 for the border, 80 for the first
            // color and 150 for the second.
            Arction.RenderingDefinitions.ColorRD scroll5A = ImpRGBA(theme.ScrollBarFrontFillColor, 255);
            Arction.RenderingDefinitions.ColorRD scroll5B = ImpRGBA(theme.ScrollBarFrontFillColor, 80);
            Arction.RenderingDefinitions.ColorRD scroll5C = ImpRGBA(theme.ScrollBarFrontFillColor, 150);

            // Used for every polar sector fill when MultiColorSeries is off, with alpha1 applied.
            Arction.RenderingDefinitions.ColorRD single_sector = (Arction.RenderingDefinitions.ColorRD)theme.SectorSingleColor;

            // Legend colors applied the same way to XY legend boxes, the 3D legend, and the polar,
            // Smith and pie legends. The fill pairs LegendFillColor with LegendFillGradientColor
            // pulled toward black by GradientStrength, so a stronger gradient makes the legend
            // fill's second end darker.
            Arction.RenderingDefinitions.ColorRD bandColor1 = theme.LegendFillColor.ToRenderingDefinitionsColorRD();
            Arction.RenderingDefinitions.ColorRD bandColor2 = theme.LegendFillGradientColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, theme.GradientStrength);

            // All remaining legend colors except the check mark come from LegendFillColor. The
            // border and units blend toward white by 80, category text and shadow toward white by
            // 40, series values toward white by 60, and the check box toward black by 100.
            Arction.RenderingDefinitions.ColorRD bandBorder = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 80);
            Arction.RenderingDefinitions.ColorRD bandTextCategory = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 40);
            Arction.RenderingDefinitions.ColorRD bandCheckBox = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, 100);

            // The check mark is the one legend color fixed to white, independent of the theme.
            Arction.RenderingDefinitions.ColorRD bandCheckMark = Arction.RenderingDefinitions.ColorRD.White;
            Arction.RenderingDefinitions.ColorRD bandShadow = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 40);
            Arction.RenderingDefinitions.ColorRD bandSeriesValue = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 60);
            Arction.RenderingDefinitions.ColorRD bandSeriesUnits = theme.LegendFillColor.ToRenderingDefinitionsColorRD().CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 80);

            //Title
            m_title.m_color = chartTitleColor;

            //Background
            if (theme.DynamicBackgroundImage != ThemeBackgroundImage.None)
            {
                // A theme image replaces the background bitmap, which GetThemeImage looks up from
                // the enum value. It also sets the bitmap layout and the background fill style
                // from the theme.
                m_fillBackground.m_bitmapFill.Image = GetThemeImage(theme.DynamicBackgroundImage);
                m_fillBackground.m_bitmapFill.m_enumLayout = theme.DynamicBackgroundLayout;
                m_fillBackground.m_enumStyle = theme.DynamicBackgroundFillStyle;
            }
            else
            {
                // With no theme image only the bitmap is cleared. The fill style and layout keep
                // whatever values they had before.
                m_fillBackground.m_bitmapFill.Image = null;
            }

            // Background color, gradient color and a gradient direction of 45 are set whether or
            // not an image is used.
            m_fillBackground.m_color = backColor;
            m_fillBackground.m_colorGradient = backGradColor;
            m_fillBackground.m_dGradientDirection = 45;

            // XY view section covering the graph fill, margin border, zoom rectangles, axes,
            // annotations, each series family, bands, cursors, event markers, legend boxes and
            // data cursor tables. Each family computes its own color list, so the first line
            // series and the first bar series both start at index 0 of their own lists.
            if (m_viewXY != null)
            {

                Arction.Wpf.Charting.Views.ViewXY.ViewXY viewXY = m_viewXY;

                //Graph background and margins
                if (viewXY.m_fillGraph != null)
                {
                    // The graph fill is recolored only when it exists. The margin border on the
                    // next statement is written without a null check.
                    ChartTools.ChangeColorRD(ref viewXY.m_fillGraph.m_color, chartBackColor, ref viewXY.m_fillGraph.m_colorUI);
                    ChartTools.ChangeColorRD(ref viewXY.m_fillGraph.m_colorGradient, chartBackGradColor, ref viewXY.m_fillGraph.m_colorGradientUI);
                }
                ChartTools.ChangeColorRD(ref viewXY.m_tbMarginBorder.m_Color, borderColor, ref viewXY.m_tbMarginBorder.m_ColorUI);

                //Zoom rect
                if (viewXY.m_zoomPanOptions != null)
                {
                    // Each zoom visual is checked on its own, so a missing line or fill skips only
                    // that element.
                    if (viewXY.m_zoomPanOptions.m_zoomRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref viewXY.m_zoomPanOptions.m_zoomRectLine.m_color, zoomRect, ref viewXY.m_zoomPanOptions.m_zoomRectLine.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref viewXY.m_zoomPanOptions.m_zoomRectFill.m_color, zoomFill, ref viewXY.m_zoomPanOptions.m_zoomRectFill.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomOutRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref viewXY.m_zoomPanOptions.m_zoomOutRectLine.m_color, zoomOut, ref viewXY.m_zoomPanOptions.m_zoomOutRectLine.m_colorUI);
                    }
                    if (viewXY.m_zoomPanOptions.m_zoomOutRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_color, zoomOutFill, ref viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // Axes
                if (viewXY.m_listXAxes != null)
                {
                    // One color per X axis, either from the preset list or generated from
                    // dynamicMultiColor. The list is read only when MultiColorAxis is on, but it
                    // is requested either way.
                    if (theme.UsePresetColors)
                    {
                        dynamicColors = GetPresetColors(theme, viewXY.m_listXAxes.Count).ToArray();
                    }
                    else
                    {
                        dynamicColors = GetGeneratedColors(theme, viewXY.m_listXAxes.Count, dynamicMultiColor).ToArray();
                    }
                    // For each X axis, start from the single-color defaults and switch to per-axis
                    // colors only under MultiColorAxis. Every axis then gets label, title, axis
                    // line, scale nib, tick and grid colors.
                    for (int axisIndex = 0; axisIndex < viewXY.m_listXAxes.Count; axisIndex++)
                    {
                        // Single-color defaults: the axis line, title and adornments take
                        // axisColor, and labels take the default label color, which may already be
                        // white.
                        Arction.RenderingDefinitions.ColorRD useAxisColor = axisColor;
                        Arction.RenderingDefinitions.ColorRD local_axisLabelColor = markerSingleColorRect;
                        Arction.RenderingDefinitions.ColorRD adornmentColor = axisColor;

                        if (theme.MultiColorAxis == true)
                        {
                            // Per-axis color: the list entry blended toward color1 with amount 50.
                            // Axis line, title and scale nib use it.
                            useAxisColor = dynamicColors[axisIndex].CalculateGradient(color1, 50);
                            if (theme.ForceLabelsWhite == false)
                            {
                                local_axisLabelColor = useAxisColor;
                            }
                            // Ticks and grid lines blend the label color with the axis color by
                            // 50. When labels are not forced white, both inputs are the same
                            // color. When they are forced white, the adornments get a blend of
                            // white and the axis color.
                            adornmentColor = local_axisLabelColor.CalculateGradient(useAxisColor, 50);
                        }

                        // Labels take the label color, while the title and axis line both take
                        // useAxisColor.
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_labelsFontColor, local_axisLabelColor, ref viewXY.m_listXAxes[axisIndex].m_labelsFontColorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_title.m_color, useAxisColor, ref viewXY.m_listXAxes[axisIndex].m_title.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_axisColor, useAxisColor, ref viewXY.m_listXAxes[axisIndex].m_axisColorUI);

                        //Axis scale nib
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_scaleNib.m_color, useAxisColor.CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 30), ref viewXY.m_listXAxes[axisIndex].m_scaleNib.m_colorUI);

                        // Ticks and grid lines all use adornmentColor and differ only in alpha
                        // along the ladder: major ticks 160, minor ticks 80, major grid 80 and
                        // minor grid 40.
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_majorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisLabelColorAlpha), ref viewXY.m_listXAxes[axisIndex].m_majorTickStyle.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_minorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisRulerColorAlpha), ref viewXY.m_listXAxes[axisIndex].m_minorTickStyle.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_majorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlpha), ref viewXY.m_listXAxes[axisIndex].m_majorGrid.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listXAxes[axisIndex].m_minorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlphaAlt), ref viewXY.m_listXAxes[axisIndex].m_minorGrid.m_colorUI);
                    }
                }
                // Y axes repeat the X-axis scheme with their own color list, requested with the Y
                // axis count. Index 0 again goes to the first Y axis.
                if (viewXY.m_listYAxes != null)
                {
                    if (theme.UsePresetColors)
                    {
                        dynamicColors = GetPresetColors(theme, viewXY.m_listYAxes.Count).ToArray();
                    }
                    else
                    {
                        dynamicColors = GetGeneratedColors(theme, viewXY.m_listYAxes.Count, dynamicMultiColor).ToArray();
                    }

                    // Same per-axis steps as the X loop; any change to one loop has to be mirrored
                    // in the other to keep X and Y axes consistent.
                    for (int axisIndex = 0; axisIndex < viewXY.m_listYAxes.Count; axisIndex++)
                    {
                        Arction.RenderingDefinitions.ColorRD useAxisColor = axisColor;
                        Arction.RenderingDefinitions.ColorRD local_axisLabelColor = markerSingleColorRect;
                        Arction.RenderingDefinitions.ColorRD adornmentColor = axisColor;

                        if (theme.MultiColorAxis == true)
                        {
                            useAxisColor = dynamicColors[axisIndex].CalculateGradient(color1, 50);
                            if (theme.ForceLabelsWhite == false)
                            {
                                local_axisLabelColor = useAxisColor;
                            }
                            adornmentColor = local_axisLabelColor.CalculateGradient(useAxisColor, 50);
                        }

                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_labelsFontColor, local_axisLabelColor, ref viewXY.m_listYAxes[axisIndex].m_labelsFontColorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_title.m_color, useAxisColor, ref viewXY.m_listYAxes[axisIndex].m_title.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_axisColor, useAxisColor, ref viewXY.m_listYAxes[axisIndex].m_axisColorUI);

                        //Axis scale nib
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_scaleNib.m_color, useAxisColor.CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 30), ref viewXY.m_listYAxes[axisIndex].m_scaleNib.m_colorUI);

                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_majorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisLabelColorAlpha), ref viewXY.m_listYAxes[axisIndex].m_majorTickStyle.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_minorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisRulerColorAlpha), ref viewXY.m_listYAxes[axisIndex].m_minorTickStyle.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_majorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlpha), ref viewXY.m_listYAxes[axisIndex].m_majorGrid.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listYAxes[axisIndex].m_minorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlphaAlt), ref viewXY.m_listYAxes[axisIndex].m_minorGrid.m_colorUI);
                    }
                }

                // Annotations
                if (viewXY.m_listAnnotations != null)
                {
                    // Every XY annotation gets the same five colors for border, arrow, fill, fill
                    // gradient and text; nothing depends on its position in the list.
                    foreach (Arction.Wpf.Charting.Annotations.AnnotationXY ann in viewXY.m_listAnnotations ?? Enumerable.Empty<Arction.Wpf.Charting.Annotations.AnnotationXY>())
                    {
                        ChartTools.ChangeColorRD(ref ann.m_lineStyleBorder.m_color, annotationBorder, ref ann.m_lineStyleBorder.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_lineStyleArrow.m_color, annotationArrow, ref ann.m_lineStyleArrow.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_fill.m_color, annotationFill, ref ann.m_fill.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_fill.m_colorGradient, annotationFillAlt, ref ann.m_fill.m_colorGradientUI);
                        ChartTools.ChangeColorRD(ref ann.m_textStyle.m_color, annotationText, ref ann.m_textStyle.m_colorUI);
                    }
                }

                //Intensity - change palette
                var intensitySeries = viewXY.GetAllIntensitySeries();
                // Each intensity series receives a newly created ValueRangePalette rather than the
                // theme's own instance. The palette is cleared, then filled with the theme's
                // minimum value and every theme step passed through ImpVRPS, so its step list
                // matches the theme's in count and order.
                for (int i = 0; i < intensitySeries.Count; i++)
                {
                    ValueRangePalette vrp = new ValueRangePalette();
                    vrp.m_listSteps.Clear();
                    vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                    for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                    {
                        vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                    }
                    // Assigning the new palette replaces whatever palette the series had. The
                    // series does not take a color from dynamicColors.
                    intensitySeries[i].m_palette = vrp;
                }

                // Series
                var viewSeries = viewXY.GetAllLineSeries();
                // Line series from GetAllLineSeries each get a palette built the same way, then a
                // line style and point fill from their list color. This loop reads the theme
                // palette through MinValue and Steps.Count, while the intensity loop reads the
                // fields directly.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries.Count; i++)
                {
                    ValueRangePalette vrp = new ValueRangePalette();
                    vrp.m_listSteps.Clear();
                    vrp.m_dMinValue = theme.CustomPalette.MinValue;
                    for (int j = 0; j < theme.CustomPalette.Steps.Count; j++)
                    {
                        vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                    }

                    viewSeries[i].m_palette = vrp;
                    // The line style takes the raw list color. The point fill is the same color
                    // blended toward rdGradient1 by gradientStrength.
                    viewSeries[i].m_lineStyle.Assign((System.Windows.Media.Color)dynamicColors[i]);
                    ChartTools.ChangeColorRD(ref viewSeries[i].m_pointStyle.m_color1, dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), ref viewSeries[i].m_pointStyle.m_color1UI);

                    // FreeformPointLineSeries also get X and Y error bar colors blended toward
                    // white by gradientStrength, and their series event markers are recolored.
                    // Other line series keep their event marker colors.
                    if (viewSeries[i] is Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries)
                    {
                        ChartTools.ChangeColorRD(ref (viewSeries[i] as Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries).m_errorBarSettings.m_colorX, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref (viewSeries[i] as Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries).m_errorBarSettings.m_colorXUI);
                        ChartTools.ChangeColorRD(ref (viewSeries[i] as Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries).m_errorBarSettings.m_colorY, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref (viewSeries[i] as Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries).m_errorBarSettings.m_colorYUI);
                        ChartTools.ChangeColorRD(ref viewSeries[i].m_pointStyle.m_color1, dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), ref viewSeries[i].m_pointStyle.m_color1UI);

                        //Event markers                
                        for (int evi = 0; evi < viewSeries[i].m_listSeriesEventMarkers.Count; evi++)
                        {
                            // Each event marker symbol's fill is the point-fill blend at alpha
                            // 180. Its border is the same blend without an alpha override.
                            ChartTools.ChangeColorRD(ref viewSeries[i].m_listSeriesEventMarkers[evi].m_symbol.m_color1, ImpRGBA((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), 180), ref viewSeries[i].m_listSeriesEventMarkers[evi].m_symbol.m_color1UI);
                            ChartTools.ChangeColorRD(ref viewSeries[i].m_listSeriesEventMarkers[evi].m_symbol.m_colorBorder, dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), ref viewSeries[i].m_listSeriesEventMarkers[evi].m_symbol.m_colorBorderUI);
                        }
                    }
                }

                // Series - B
                var viewSeriesB = viewXY.m_listPersistentLayers;
                // Persistent rendering layers take no list color. Only intensity layers are
                // touched, and each gets a fresh palette like the intensity series above.
                for (int i = 0; i < viewSeriesB.Count; i++)
                {
                    if (viewSeriesB[i] is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                    {
                        ValueRangePalette vrp = new ValueRangePalette();
                        vrp.m_listSteps.Clear();
                        vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                        for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                        {
                            vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                        }
                        (viewSeriesB[i] as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_palette = vrp;
                    }
                }

                // Series
                var viewSeries2 = viewXY.m_listPolygonSeries;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries2.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries2.Count, dynamicMultiColor).ToArray();
                }

                for (int i = 0; i < viewSeries2.Count; i++)
                {
                    // Polygon series: the fill gradient is the list color blended toward
                    // rdGradient1, and the fill base is the raw list color, both at alpha1.
                    ChartTools.ChangeColorRD(ref viewSeries2[i].m_fill.m_colorGradient, ImpRGBA((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), alpha1), ref viewSeries2[i].m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref viewSeries2[i].m_fill.m_color, ImpRGBA((System.Windows.Media.Color)dynamicColors[i], alpha1), ref viewSeries2[i].m_fill.m_colorUI);
                }

                // Series - 3
                if (theme.UsePresetColors)
                {
                    // Sample data block series get a color list sized to their own count.
                    dynamicColors = GetPresetColors(theme, viewXY.m_listSampleDataBlockSeries.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewXY.m_listSampleDataBlockSeries.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewXY.m_listSampleDataBlockSeries.Count; i++)
                {
                    // The color goes through ToMediaColor and is cast back to ColorRD, and only
                    // m_color is written, with no UI-side field passed alongside.
                    viewXY.m_listSampleDataBlockSeries[i].m_color = (Arction.RenderingDefinitions.ColorRD)dynamicColors[i].ToMediaColor();
                }

                // Series
                var viewSeries3 = viewXY.GetAllLineCollectionSeries();
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries3.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries3.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries3.Count; i++)
                {
                    // Line collection series get only a line style from the raw list color.
                    viewSeries3[i].m_lineStyle.Assign((System.Windows.Media.Color)dynamicColors[i]);
                }

                // Series digital
                var viewSeries4 = viewXY.m_listDigitalLineSeries;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries4.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries4.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries4.Count; i++)
                {
                    // Digital line series write m_color with m_colorRef as its paired field, using
                    // the raw list color converted through ToMediaColor.
                    ChartTools.ChangeColorRD(ref viewSeries4[i].m_color, (Arction.RenderingDefinitions.ColorRD)dynamicColors[i].ToMediaColor(), ref viewSeries4[i].m_colorRef);
                }

                // Series lite freeform
                var viewSeries5 = viewXY.m_listLiteFreeformLineSeries;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries5.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries5.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries5.Count; i++)
                {
                    // Lite freeform line series follow the digital line pattern with their own
                    // list.
                    ChartTools.ChangeColorRD(ref viewSeries5[i].m_color, (Arction.RenderingDefinitions.ColorRD)dynamicColors[i].ToMediaColor(), ref viewSeries5[i].m_colorRef);
                }

                // Series lite line
                var viewSeries6 = viewXY.m_listLiteLineSeries;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries6.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries6.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries6.Count; i++)
                {
                    // Lite line series follow the same pattern with their own list.
                    ChartTools.ChangeColorRD(ref viewSeries6[i].m_color, (Arction.RenderingDefinitions.ColorRD)dynamicColors[i].ToMediaColor(), ref viewSeries6[i].m_colorRef);
                }

                // Bands
                var viewSeries7 = viewXY.Bands;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries7.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries7.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries7.Count; i++)
                {
                    // Band fills are the list color blended toward rdGradient1 by
                    // gradientStrength, with no alpha override.
                    ChartTools.ChangeColorRD(ref viewSeries7[i].m_fill.m_color, dynamicColors[i].CalculateGradient(rdGradient1, gradientStrength), ref viewSeries7[i].m_fill.m_colorUI);
                }

                // Series - high low
                var viewSeries8 = viewXY.GetAllHighLowSeries();
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSeries8.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSeries8.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewSeries8.Count; i++)
                {
                    ValueRangePalette vrp = new ValueRangePalette();
                    vrp.m_listSteps.Clear();
                    vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                    for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                    {
                        vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                    }

                    // High-low family series from GetAllHighLowSeries get a palette, a line style
                    // from the raw color, and two fills.
                    viewSeries8[i].m_palette = vrp;
                    viewSeries8[i].m_lineStyle.Assign((System.Windows.Media.Color)dynamicColors[i]);
                    // Area series also get a high-point fill blended toward white by
                    // gradientStrength.
                    if (viewSeries8[i] is Arction.Wpf.Charting.SeriesXY.AreaSeries)
                    {
                        ChartTools.ChangeColorRD(ref (viewSeries8[i] as Arction.Wpf.Charting.SeriesXY.AreaSeries).m_pointStyleHigh.m_color1, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref (viewSeries8[i] as Arction.Wpf.Charting.SeriesXY.AreaSeries).m_pointStyleHigh.m_color1UI);
                    }
                    // For every series in this family, the fill is darkened toward black and its
                    // gradient lightened toward white, both by gradientStrength and both at
                    // alpha1.
                    ChartTools.ChangeColorRD(ref viewSeries8[i].m_fill.m_color, ImpRGBA((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, gradientStrength), alpha1), ref viewSeries8[i].m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref viewSeries8[i].m_fill.m_colorGradient, ImpRGBA((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), alpha1), ref viewSeries8[i].m_fill.m_colorGradientUI);

                    // Only HighLowSeries get the reverse fill and low line. These pass the same
                    // darker and lighter blends, and the raw color for the low line, through
                    // Invert before the alpha is applied.
                    if (viewSeries8[i] is Arction.Wpf.Charting.SeriesXY.HighLowSeries)
                    {
                        ChartTools.ChangeColorRD(ref viewSeries8[i].m_fillReverse.m_color, ImpRGBA(Invert((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, gradientStrength)), alpha1), ref viewSeries8[i].m_fillReverse.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewSeries8[i].m_fillReverse.m_colorGradient, ImpRGBA(Invert((System.Windows.Media.Color)dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength)), alpha1), ref viewSeries8[i].m_fillReverse.m_colorGradientUI);
                        viewSeries8[i].m_lineStyleLow.Assign(Invert((System.Windows.Media.Color)dynamicColors[i]));
                    }
                }

                // Series bar
                if (viewXY.m_listBarSeries != null)
                {
                    // Bar series get their own color list only when the list exists.
                    if (theme.UsePresetColors)
                    {
                        dynamicColors = GetPresetColors(theme, viewXY.m_listBarSeries.Count).ToArray();
                    }
                    else
                    {
                        dynamicColors = GetGeneratedColors(theme, viewXY.m_listBarSeries.Count, dynamicMultiColor).ToArray();
                    }
                    for (int i = 0; i < viewXY.m_listBarSeries.Count; i++)
                    {
                        // Bar fills use the darker and lighter blends without an alpha override,
                        // so bars keep the alpha the blend produces rather than alpha1.
                        ChartTools.ChangeColorRD(ref viewXY.m_listBarSeries[i].m_fill.m_color, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, gradientStrength), ref viewXY.m_listBarSeries[i].m_fill.m_colorUI);
                        ChartTools.ChangeColorRD(ref viewXY.m_listBarSeries[i].m_fill.m_colorGradient, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref viewXY.m_listBarSeries[i].m_fill.m_colorGradientUI);
                    }
                }

                // ConstantLines
                if (viewXY.m_listConstantLineSeries != null)
                {

                    if (theme.UsePresetColors)
                    {
                        dynamicColors = GetPresetColors(theme, viewXY.m_listConstantLineSeries.Count).ToArray();
                    }
                    else
                    {
                        dynamicColors = GetGeneratedColors(theme, viewXY.m_listConstantLineSeries.Count, dynamicMultiColor).ToArray();
                    }
                    for (int i = 0; i < viewXY.m_listConstantLineSeries.Count; i++)
                    {
                        // Constant lines use only the darker blend, toward black by
                        // gradientStrength.
                        ChartTools.ChangeColorRD(ref viewXY.m_listConstantLineSeries[i].m_lineStyle.m_color, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.Black, gradientStrength), ref viewXY.m_listConstantLineSeries[i].m_lineStyle.m_colorUI);
                    }
                }

                // Cursors
                if (viewXY.m_listCursors != null)
                {
                    // Cursor colors always come from GetCursorColors, whatever UsePresetColors or
                    // MultiColorAxis say.
                    dynamicColors = GetCursorColors(theme, viewXY.m_listCursors.Count).ToArray();
                    for (int i = 0; i < viewXY.m_listCursors.Count; i++)
                    {
                        ChartTools.ChangeColorRD(ref viewXY.m_listCursors[i].m_lineStyle.m_color, dynamicColors[i], ref viewXY.m_listCursors[i].m_lineStyle.m_colorUI);
                    }
                }

                // Chart event markers
                if (viewXY.m_listChartEventMarkers != null)
                {
                    // Chart event markers take per-marker cursor colors only with
                    // MultiColorSeries. This branch uses ChangeColor, so the UI field comes first
                    // and the value is cast to a Media color.
                    if (theme.MultiColorSeries == true)
                    {
                        dynamicColors = GetCursorColors(theme, viewXY.m_listChartEventMarkers.Count).ToArray();
                        for (int i = 0; i < viewXY.m_listChartEventMarkers.Count; i++)
                        {
                            ChartTools.ChangeColor(ref viewXY.m_listChartEventMarkers[i].m_symbol.m_color1UI, (System.Windows.Media.Color)dynamicColors[i], ref viewXY.m_listChartEventMarkers[i].m_symbol.m_color1);
                            ChartTools.ChangeColor(ref viewXY.m_listChartEventMarkers[i].m_label.m_colorUI, (System.Windows.Media.Color)dynamicColors[i], ref viewXY.m_listChartEventMarkers[i].m_label.m_color);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < viewXY.m_listChartEventMarkers.Count; i++)
                        {
                            // Without MultiColorSeries, every symbol uses markerSingleColor and
                            // every label uses axisLabelColor, which is white when
                            // ForceLabelsWhite is set.
                            ChartTools.ChangeColor(ref viewXY.m_listChartEventMarkers[i].m_symbol.m_color1UI, (System.Windows.Media.Color)markerSingleColor, ref viewXY.m_listChartEventMarkers[i].m_symbol.m_color1);
                            ChartTools.ChangeColor(ref viewXY.m_listChartEventMarkers[i].m_label.m_colorUI, (System.Windows.Media.Color)axisLabelColor, ref viewXY.m_listChartEventMarkers[i].m_label.m_color);
                        }
                    }
                }

                // Legend Boxes
                if (viewXY.m_listLegendBoxes != null)
                {
                    for (int i = 0; i < viewXY.m_listLegendBoxes.Count; i++)
                    {
                        // Null entries in the legend box list are skipped. Each remaining box gets
                        // the shared legend colors converted with ToMediaColor, with series titles
                        // in legendTextColor.
                        if (viewXY.m_listLegendBoxes[i] != null)
                        {
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_fill.m_colorUI, bandColor1.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_fill.m_color);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_fill.m_colorGradientUI, bandColor2.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_fill.m_colorGradient);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorBorderUI, bandBorder.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorBorder);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorCategoryUI, bandTextCategory.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorCategory);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorSeriesTitleUI, legendTextColor.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorSeriesTitle);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorCheckBoxUI, bandCheckBox.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorCheckBox);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorCheckMarkUI, bandCheckMark.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorCheckMark);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_shadow.m_colorUI, bandShadow.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_shadow.m_color);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorSeriesValueUI, bandSeriesValue.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorSeriesValue);
                            ChartTools.ChangeColor(ref viewXY.m_listLegendBoxes[i].m_colorUnitsUI, bandSeriesUnits.ToMediaColor(), ref viewXY.m_listLegendBoxes[i].m_colorUnits);
                        }
                    }
                }

                // Tables in the DataCursor's Result
                if (viewXY.m_dataCursor != null && viewXY.m_dataCursor.m_results != null)
                {
                    // Data cursor result tables take their text color straight from the theme, and
                    // only when both the cursor and its results exist.
                    viewXY.m_dataCursor.m_results.SetTextColor(theme.DataCursorResultTableTextColor);
                }

            }

            // ********** VIEWS **************************************
            if (m_view3D != null)
            {
                // 3D view section covering the axes, wall coloring, 3D series, polygons,
                // rectangles, annotations and the 3D legend.
                Arction.Wpf.Charting.Views.View3D.View3D view3 = m_view3D;

                //Axes 3D
                var axs = view3.GetAxes();
                // One color per 3D axis returned by GetAxes, requested the same way as the XY
                // axes.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, axs.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, axs.Count, dynamicMultiColor).ToArray();
                }
                // Each 3D axis goes through the XY axis steps: blend toward color1 by 50, labels
                // follow unless forced white, and adornments blend label and axis colors by 50.
                for (int i = 0; i < axs.Count; i++)
                {
                    var colorSelected = axisColor;
                    Arction.RenderingDefinitions.ColorRD axisLabelColor3D = markerSingleColorRect;
                    Arction.RenderingDefinitions.ColorRD adornmentColor1 = axisColor;

                    if (theme.MultiColorAxis == true)
                    {
                        colorSelected = dynamicColors[i].CalculateGradient(color1, 50);
                        if (theme.ForceLabelsWhite == false)
                        {
                            axisLabelColor3D = colorSelected;
                        }
                        adornmentColor1 = axisLabelColor3D.CalculateGradient(colorSelected, 50);
                    }

                    // 3D axes use ChangeColor, so the color is converted with
                    // ColorUtils.ToMediaColor and passed with the UI field first.
                    ChartTools.ChangeColor(ref axs[i].m_axisColorUI, ColorUtils.ToMediaColor(colorSelected.Color), ref axs[i].m_axisColor);
                    ChartTools.ChangeColor(ref axs[i].m_title.m_colorUI, ColorUtils.ToMediaColor(colorSelected.Color), ref axs[i].m_title.m_color);

                    //changing tick color                    
                    ChartTools.ChangeColor(ref axs[i].m_majorTickStyle.m_colorUI, ImpRGBA((System.Windows.Media.Color)adornmentColor1, axisLabelColorAlpha), ref axs[i].m_majorTickStyle.m_color);
                    ChartTools.ChangeColor(ref axs[i].m_minorTickStyle.m_colorUI, ImpRGBA((System.Windows.Media.Color)adornmentColor1, axisRulerColorAlpha), ref axs[i].m_minorTickStyle.m_color);

                    // Labels take the label color. The drag nib takes the axis color blended
                    // toward white by 30, and grid lines use alphas 80 and 40.
                    ChartTools.ChangeColor(ref axs[i].m_labelsFontColorUI, ColorUtils.ToMediaColor(axisLabelColor3D.Color), ref axs[i].m_labelsFontColor);
                    //changing drag node color
                    ChartTools.ChangeColor(ref axs[i].m_axisDragNib.m_colorUI, colorSelected.CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 30).ToMediaColor(), ref axs[i].m_axisDragNib.m_color);

                    //changing grid color
                    ChartTools.ChangeColor(ref axs[i].m_majorGrid.m_colorUI, ImpRGBA((System.Windows.Media.Color)adornmentColor1, axisAdornmentColorAlpha), ref axs[i].m_majorGrid.m_color);
                    ChartTools.ChangeColor(ref axs[i].m_minorGrid.m_colorUI, ImpRGBA((System.Windows.Media.Color)adornmentColor1, axisAdornmentColorAlphaAlt), ref axs[i].m_minorGrid.m_color);
                }

                //Scene
                ChangeWallColoring(view3, theme.View3DWallsColoring.Ambient, theme.View3DWallsColoring.Diffuse, theme.View3DWallsColoring.Emissive, theme.View3DWallsColoring.Specular, view3.m_wallBack.m_material.m_materialDef.m_fSpecularPower, theme.View3DWallsColoring.GridStrip1, theme.View3DWallsColoring.GridStrip2);

                // Series
                var serieses = view3.GetAll3DSeries();
                // All 3D series share one color list sized to the total count from GetAll3DSeries,
                // but bar and point-line series index it through separate counters.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, serieses.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, serieses.Count, dynamicMultiColor).ToArray();
                }

                // For series [bar, line, bar, surface], the first bar takes color 0, the line also
                // takes color 0, the second bar takes color 1, and the surface takes a palette
                // instead. Entries never reached by either counter go unused.
                int barSeriesColorIndex = 0;

                int lineSeriesColorIndex = 0;

                for (int i = 0; i < serieses.Count; i++)
                {
                    // Bar series set only their material's diffuse color, then advance the bar
                    // counter.
                    if (serieses[i] is Arction.Wpf.Charting.Series3D.BarSeries3D)
                    {
                        ChartTools.ChangeColor(ref (serieses[i] as Arction.Wpf.Charting.Series3D.BarSeries3D).m_material.m_diffuseColorUI, (System.Windows.Media.Color)dynamicColors[barSeriesColorIndex], ref (serieses[i] as Arction.Wpf.Charting.Series3D.BarSeries3D).m_material.m_materialDef.m_diffuseColor);
                        barSeriesColorIndex++;
                    }
                    else if (serieses[i] is Arction.Wpf.Charting.Series3D.PointLineSeries3D)
                    {
                        // Point-line series set both the line color and the material diffuse color
                        // from the same entry, then advance the line counter.
                        ChartTools.ChangeColorRD(ref (serieses[i] as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_lineStyle.m_color, dynamicColors[lineSeriesColorIndex], ref (serieses[i] as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_lineStyle.m_colorUI);
                        ChartTools.ChangeColor(ref (serieses[i] as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_material.m_diffuseColorUI, (System.Windows.Media.Color)dynamicColors[lineSeriesColorIndex], ref (serieses[i] as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_material.m_materialDef.m_diffuseColor);
                        lineSeriesColorIndex++;
                    }
                    else if (serieses[i] is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
                    {
                        // Surface grid, surface mesh and waterfall series each get a fresh palette
                        // built from the theme and no list color.
                        ValueRangePalette vrp = new ValueRangePalette();
                        vrp.m_listSteps.Clear();
                        vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                        for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                        {
                            vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                        }

                        (serieses[i] as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D).m_palette = vrp;
                    }
                    else if (serieses[i] is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
                    {
                        ValueRangePalette vrp = new ValueRangePalette();
                        vrp.m_listSteps.Clear();
                        vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                        for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                        {
                            vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                        }
                        (serieses[i] as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D).m_palette = vrp;
                    }
                    else if (serieses[i] is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
                    {
                        ValueRangePalette vrp = new ValueRangePalette();
                        vrp.m_listSteps.Clear();
                        vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                        for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                        {
                            vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                        }
                        (serieses[i] as Arction.Wpf.Charting.Series3D.WaterfallSeries3D).m_palette = vrp;
                    }
                }

                // Series
                var viewpolies = view3.Polygons;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewpolies.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewpolies.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewpolies.Count; i++)
                {
                    // 3D polygons take the raw list color at alpha1 as the diffuse color of their
                    // material definition.
                    ChartTools.ChangeColorRD(ref viewpolies[i].m_material.m_materialDef.m_diffuseColor, ImpRGBA((System.Windows.Media.Color)dynamicColors[i], alpha1), ref viewpolies[i].m_material.m_diffuseColorUI);
                }

                // Series
                var viewrects = view3.Rectangles;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewrects.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewrects.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewrects.Count; i++)
                {
                    // 3D rectangles follow the same rule for their fill material, with a list
                    // sized to the rectangle count.
                    ChartTools.ChangeColorRD(ref viewrects[i].m_rectangleFill.m_material.m_materialDef.m_diffuseColor, ImpRGBA((System.Windows.Media.Color)dynamicColors[i], alpha1), ref viewrects[i].m_rectangleFill.m_material.m_diffuseColorUI);
                }

                // Annotations
                var ann3s = view3.m_listAnnotations;
                // 3D annotations share the XY annotation colors.
                for (int i = 0; i < ann3s.Count; i++)
                {
                    ChartTools.ChangeColorRD(ref ann3s[i].m_lineStyleBorder.m_color, annotationBorder, ref ann3s[i].m_lineStyleBorder.m_colorUI);
                    ChartTools.ChangeColorRD(ref ann3s[i].m_lineStyleArrow.m_color, annotationArrow, ref ann3s[i].m_lineStyleArrow.m_colorUI);
                    ChartTools.ChangeColorRD(ref ann3s[i].m_fill.m_color, annotationFill, ref ann3s[i].m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref ann3s[i].m_fill.m_colorGradient, annotationFillAlt, ref ann3s[i].m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref ann3s[i].m_textStyle.m_color, annotationText, ref ann3s[i].m_textStyle.m_colorUI);
                }

                // Legend
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_fill.m_color, bandColor1, ref view3.m_legendBox3D.m_fill.m_colorUI);
                // The 3D legend is written without a null check, unlike the polar, Smith and pie
                // legends.
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_fill.m_colorGradient, bandColor2, ref view3.m_legendBox3D.m_fill.m_colorGradientUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorBorder, bandBorder, ref view3.m_legendBox3D.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorCategory, bandTextCategory, ref view3.m_legendBox3D.m_colorCategoryUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorSeriesTitle, legendTextColor, ref view3.m_legendBox3D.m_colorSeriesTitleUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorCheckBox, bandCheckBox, ref view3.m_legendBox3D.m_colorCheckBoxUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorCheckMark, bandCheckMark, ref view3.m_legendBox3D.m_colorCheckMarkUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_shadow.m_color, bandShadow, ref view3.m_legendBox3D.m_shadow.m_colorUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorSeriesValue, bandSeriesValue, ref view3.m_legendBox3D.m_colorSeriesValueUI);
                ChartTools.ChangeColorRD(ref view3.m_legendBox3D.m_colorUnits, bandSeriesUnits, ref view3.m_legendBox3D.m_colorUnitsUI);
            }

            // Polar view section covering the graph fill, zoom options, area and point-line
            // series, event markers, sectors, annotations, axes and legend.
            if (m_viewPolar != null)
            {
                Arction.Wpf.Charting.Views.ViewPolar.ViewPolar view4 = m_viewPolar;

                //Polar
                if (view4.m_fillGraph != null)
                {
                    ChartTools.ChangeColorRD(ref view4.m_fillGraph.m_color, chartBackColor, ref view4.m_fillGraph.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_fillGraph.m_colorGradient, chartBackGradColor, ref view4.m_fillGraph.m_colorGradientUI);
                }
                // Zoom options come from GetZoomPanOptions and may be null. The four zoom visuals
                // then take the shared zoom colors under the same per-element checks as in the XY
                // view.
                Arction.Wpf.Charting.Views.ViewRound.ZoomPanOptionsRound zp = view4.GetZoomPanOptions();
                if (zp != null)
                {
                    if (zp.m_zoomRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomRectLine.m_color, zoomRect, ref zp.m_zoomRectLine.m_colorUI);
                    }
                    if (zp.m_zoomRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomRectFill.m_color, zoomFill, ref zp.m_zoomRectFill.m_colorUI);
                    }
                    if (zp.m_zoomOutRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomOutRectLine.m_color, zoomOut, ref zp.m_zoomOutRectLine.m_colorUI);
                    }
                    if (zp.m_zoomOutRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomOutRectFill.m_color, zoomOutFill, ref zp.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // Series
                var viewPolRadai = view4.m_listAreaSeriesPolar;
                var viewPolPointLines = view4.m_listPolarLineSeries;

                // Area series and point-line series are colored from two separate lists, each
                // sized to its own collection.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewPolRadai.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewPolRadai.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewPolRadai.Count; i++)
                {
                    //set palette
                    ValueRangePalette vrp = new ValueRangePalette();
                    vrp.m_listSteps.Clear();
                    vrp.m_dMinValue = theme.CustomPalette.m_dMinValue;
                    for (int j = 0; j < theme.CustomPalette.m_listSteps.Count; j++)
                    {
                        vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                    }
                    // Each polar area series gets its own palette built from the theme.
                    viewPolRadai[i].m_palette = vrp;

                    // The area fill takes the raw list color at alpha1, and the outline is the
                    // color blended toward white by gradientStrength.
                    ChartTools.ChangeColorRD(ref viewPolRadai[i].m_fillColor, ImpRGBA((System.Windows.Media.Color)dynamicColors[i], alpha1), ref viewPolRadai[i].m_fillColorUI);
                    ChartTools.ChangeColorRD(ref viewPolRadai[i].m_lineStyle.m_color, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref viewPolRadai[i].m_lineStyle.m_colorUI);
                }

                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewPolPointLines.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewPolPointLines.Count, dynamicMultiColor).ToArray();
                }
                for (int i = 0; i < viewPolPointLines.Count; i++)
                {
                    // Point-line series use the raw color for the line, a blend toward white for
                    // points, and a palette read through MinValue and Steps.
                    ChartTools.ChangeColorRD(ref viewPolPointLines[i].m_lineStyle.m_color, dynamicColors[i], ref viewPolPointLines[i].m_lineStyle.m_colorUI);
                    ChartTools.ChangeColorRD(ref viewPolPointLines[i].m_pointStyle.m_color1, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, gradientStrength), ref viewPolPointLines[i].m_pointStyle.m_color1UI);
                    ValueRangePalette vrp = new ValueRangePalette();
                    vrp.m_listSteps.Clear();
                    vrp.m_dMinValue = theme.CustomPalette.MinValue;
                    for (int j = 0; j < theme.CustomPalette.Steps.Count; j++)
                    {
                        vrp.m_listSteps.Add(ImpVRPS(theme.CustomPalette.m_listSteps[j]));
                    }
                    viewPolPointLines[i].m_palette = vrp;
                }

                //Event markers                
                var evp = view4.m_listEventMarkers;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, evp.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, evp.Count, dynamicMultiColor).ToArray();
                }
                // The color list is requested even when MultiColorSeries is off and the list goes
                // unused.
                for (int evi = 0; evi < evp.Count; evi++)
                {
                    // A marker symbol takes its list color only with MultiColorSeries, and
                    // markerSingleColor otherwise.
                    if (theme.MultiColorSeries == true)
                    {
                        ChartTools.ChangeColorRD(ref evp[evi].m_symbol.m_color1, dynamicColors[evi], ref evp[evi].m_symbol.m_color1UI);
                    }
                    else
                    {
                        ChartTools.ChangeColorRD(ref evp[evi].m_symbol.m_color1, markerSingleColor, ref evp[evi].m_symbol.m_color1UI);
                    }
                }

                //Sector
                var slp = view4.m_listSectors;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, slp.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, slp.Count, dynamicMultiColor).ToArray();
                }
                for (int slpi = 0; slpi < slp.Count; slpi++)
                {
                    // Sectors follow the same rule as the markers, with single_sector as the
                    // single color. Both branches apply alpha1.
                    if (theme.MultiColorSeries == true)
                    {
                        ChartTools.ChangeColorRD(ref slp[slpi].m_fill.m_color, ImpRGBA((System.Windows.Media.Color)dynamicColors[slpi], alpha1), ref slp[slpi].m_fill.m_colorUI);
                    }
                    else
                    {
                        ChartTools.ChangeColorRD(ref slp[slpi].m_fill.m_color, ImpRGBA((System.Windows.Media.Color)single_sector, alpha1), ref slp[slpi].m_fill.m_colorUI);
                    }
                }

                // Annotations                
                for (int i = 0; i < view4.m_listAnnotations.Count; i++)
                {
                    ChartTools.ChangeColorRD(ref view4.m_listAnnotations[i].m_lineStyleBorder.m_color, annotationBorder, ref view4.m_listAnnotations[i].m_lineStyleBorder.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_listAnnotations[i].m_lineStyleArrow.m_color, annotationArrow, ref view4.m_listAnnotations[i].m_lineStyleArrow.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_listAnnotations[i].m_fill.m_color, annotationFill, ref view4.m_listAnnotations[i].m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_listAnnotations[i].m_fill.m_colorGradient, annotationFillAlt, ref view4.m_listAnnotations[i].m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref view4.m_listAnnotations[i].m_textStyle.m_color, annotationText, ref view4.m_listAnnotations[i].m_textStyle.m_colorUI);
                }

                // One color is requested per polar axis.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, view4.Axes.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, view4.Axes.Count, dynamicMultiColor).ToArray();
                }
                // This loop is bounded by the color list's length rather than by Axes.Count, and
                // indexes Axes with the same i.
                for (int i = 0; i < dynamicColors.Length; i++)
                {
                    var usedMarkSingleColor = axisColor;
                    Arction.RenderingDefinitions.ColorRD usedAxLabelColor = markerSingleColorRect;
                    Arction.RenderingDefinitions.ColorRD adornmentColor = axisColor;

                    if (theme.MultiColorAxis == true)
                    {
                        // Same axis color rule as the other views: blend toward color1 by 50,
                        // labels follow unless forced white, and adornments blend label and axis
                        // colors by 50.
                        usedMarkSingleColor = dynamicColors[i].CalculateGradient(color1, 50);
                        if (theme.ForceLabelsWhite == false)
                        {
                            usedAxLabelColor = usedMarkSingleColor;
                        }

                        adornmentColor = usedAxLabelColor.CalculateGradient(usedMarkSingleColor, 50);
                    }

                    // The axis line and units take the axis color. The angular grid line uses
                    // adornmentColor at alpha 80.
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_axisColor, usedMarkSingleColor, ref view4.Axes[i].m_axisColorUI);
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_units.m_color, usedMarkSingleColor, ref view4.Axes[i].m_units.m_colorUI);

                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_gridOptionsAngular.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlpha), ref view4.Axes[i].m_gridOptionsAngular.m_colorUI);

                    //changing labels color
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_gridOptionsAngular.m_colorLabel, usedAxLabelColor, ref view4.Axes[i].m_gridOptionsAngular.m_colLabelColorUI);
                    // Angular grid labels take the label color, while the title takes the axis
                    // color.
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_title.m_color, usedMarkSingleColor, ref view4.Axes[i].m_title.m_colorUI);
                    //changing drag node color
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_scaleNib.m_color, usedMarkSingleColor.CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 30), ref view4.Axes[i].m_scaleNib.m_colorUI);

                    //changing ruler label color                    
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_majorGrid.m_colorLabel, usedAxLabelColor, ref view4.Axes[i].m_majorGrid.m_colLabelColorUI);
                    // Major and minor grid labels take the label color, the same as the angular
                    // labels.
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_minorGrid.m_colorLabel, usedAxLabelColor, ref view4.Axes[i].m_minorGrid.m_colLabelColorUI);

                    //changing markers color
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_majorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisLabelColorAlpha), ref view4.Axes[i].m_majorTickStyle.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_minorTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisRulerColorAlpha), ref view4.Axes[i].m_minorTickStyle.m_colorUI);

                    //changing lines color                  
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_majorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlpha), ref view4.Axes[i].m_majorGrid.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.Axes[i].m_minorGrid.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor, axisAdornmentColorAlphaAlt), ref view4.Axes[i].m_minorGrid.m_colorUI);
                }

                // Legend
                if (view4.m_legendBox != null)
                {
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_fill.m_color, bandColor1, ref view4.m_legendBox.m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_fill.m_colorGradient, bandColor2, ref view4.m_legendBox.m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorBorder, bandBorder, ref view4.m_legendBox.m_colorBorderUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorCategory, bandTextCategory, ref view4.m_legendBox.m_colorCategoryUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorSeriesTitle, legendTextColor, ref view4.m_legendBox.m_colorSeriesTitleUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorCheckBox, bandCheckBox, ref view4.m_legendBox.m_colorCheckBoxUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorCheckMark, bandCheckMark, ref view4.m_legendBox.m_colorCheckMarkUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_shadow.m_color, bandShadow, ref view4.m_legendBox.m_shadow.m_colorUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorSeriesValue, bandSeriesValue, ref view4.m_legendBox.m_colorSeriesValueUI);
                    ChartTools.ChangeColorRD(ref view4.m_legendBox.m_colorUnits, bandSeriesUnits, ref view4.m_legendBox.m_colorUnitsUI);
                }
            }

            // Smith
            if (m_viewSmith != null)
            {
                // Smith view section covering the graph fill, zoom options, annotations, result
                // series, event markers, its single axis and the legend.
                Arction.Wpf.Charting.Views.ViewSmith.ViewSmith view5 = m_viewSmith;

                if (view5.m_fillGraph != null)
                {
                    ChartTools.ChangeColorRD(ref view5.m_fillGraph.m_color, chartBackColor, ref view5.m_fillGraph.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_fillGraph.m_colorGradient, chartBackGradColor, ref view5.m_fillGraph.m_colorGradientUI);
                }

                // Same null-checked zoom recoloring as the polar view.
                Arction.Wpf.Charting.Views.ViewRound.ZoomPanOptionsRound zp = view5.GetZoomPanOptions();
                if (zp != null)
                {
                    if (zp.m_zoomRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomRectLine.m_color, zoomRect, ref zp.m_zoomRectLine.m_colorUI);
                    }
                    if (zp.m_zoomRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomRectFill.m_color, zoomFill, ref zp.m_zoomRectFill.m_colorUI);
                    }
                    if (zp.m_zoomOutRectLine != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomOutRectLine.m_color, zoomOut, ref zp.m_zoomOutRectLine.m_colorUI);
                    }
                    if (zp.m_zoomOutRectFill != null)
                    {
                        ChartTools.ChangeColorRD(ref zp.m_zoomOutRectFill.m_color, zoomOutFill, ref zp.m_zoomOutRectFill.m_colorUI);
                    }
                }

                // Annotations                
                for (int i = 0; i < view5.m_listAnnotations.Count; i++)
                {
                    ChartTools.ChangeColorRD(ref view5.m_listAnnotations[i].m_lineStyleBorder.m_color, annotationBorder, ref view5.m_listAnnotations[i].m_lineStyleBorder.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_listAnnotations[i].m_lineStyleArrow.m_color, annotationArrow, ref view5.m_listAnnotations[i].m_lineStyleArrow.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_listAnnotations[i].m_fill.m_color, annotationFill, ref view5.m_listAnnotations[i].m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_listAnnotations[i].m_fill.m_colorGradient, annotationFillAlt, ref view5.m_listAnnotations[i].m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref view5.m_listAnnotations[i].m_textStyle.m_color, annotationText, ref view5.m_listAnnotations[i].m_textStyle.m_colorUI);
                }

                // Series
                var viewSmitRounds = view5.GetSmithResultDataSeries();
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, viewSmitRounds.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, viewSmitRounds.Count, dynamicMultiColor).ToArray();
                }
                // Result series lines take the raw list color.
                for (int i = 0; i < viewSmitRounds.Count; i++)
                {
                    ChartTools.ChangeColorRD(ref viewSmitRounds[i].m_lineStyle.m_color, dynamicColors[i], ref viewSmitRounds[i].m_lineStyle.m_colorUI);
                    // Result series points blend toward white by a fixed 20 rather than
                    // gradientStrength.
                    ChartTools.ChangeColorRD(ref viewSmitRounds[i].m_pointStyle.m_color1, dynamicColors[i].CalculateGradient(Arction.RenderingDefinitions.ColorRD.White, 20), ref viewSmitRounds[i].m_pointStyle.m_color1UI);
                }


                //Event markers    
                var evp5 = view5.m_listEventMarkers;
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, evp5.Count).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, evp5.Count, dynamicMultiColor).ToArray();
                }
                // Smith event markers always take per-marker list colors; unlike polar markers,
                // there is no MultiColorSeries check.
                for (int evi = 0; evi < evp5.Count; evi++)
                {
                    ChartTools.ChangeColorRD(ref evp5[evi].m_symbol.m_color1, dynamicColors[evi], ref evp5[evi].m_symbol.m_color1UI);
                }

                // The Smith view has one axis, so exactly one color is requested and only index 0
                // is read.
                if (theme.UsePresetColors)
                {
                    dynamicColors = GetPresetColors(theme, 1).ToArray();
                }
                else
                {
                    dynamicColors = GetGeneratedColors(theme, 1, dynamicMultiColor).ToArray();
                }

                var usedMarkSingleColor5 = axisColor;
                var usedAxLabelColor5 = markerSingleColorRect;
                var adornmentColor5 = axisColor;

                // Same axis color rule as the other views, applied to the single m_Axis.
                if (theme.MultiColorAxis == true)
                {
                    usedMarkSingleColor5 = dynamicColors[0].CalculateGradient(color1, 50);
                    if (theme.ForceLabelsWhite == false)
                    {
                        usedAxLabelColor5 = usedMarkSingleColor5;
                    }

                    adornmentColor5 = usedAxLabelColor5.CalculateGradient(usedMarkSingleColor5, 50);
                }

                //changing circle color                
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_gridOptionsAngular.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor5, axisAdornmentColorAlpha), ref view5.m_Axis.m_gridOptionsAngular.m_colorUI);

                //changing labels color                
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_gridOptionsAngular.m_colorLabel, usedAxLabelColor5, ref view5.m_Axis.m_gridOptionsAngular.m_colLabelColorUI);

                //changing markers color
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_AngularTickStyle.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor5, axisLabelColorAlpha), ref view5.m_Axis.m_AngularTickStyle.m_colorUI);


                // Real and imaginary grid labels take the label color. Their grid lines use alpha
                // 80 like the angular grid, and only the angular ticks use 160.
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_GridOptionsReal.m_colorLabel, usedAxLabelColor5, ref view5.m_Axis.m_GridOptionsReal.m_colLabelColorUI);
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_GridOptionsImg.m_colorLabel, usedAxLabelColor5, ref view5.m_Axis.m_GridOptionsImg.m_colLabelColorUI);

                //changing ruler color                
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_GridOptionsReal.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor5, axisAdornmentColorAlpha), ref view5.m_Axis.m_GridOptionsReal.m_colorUI);
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_GridOptionsImg.m_color, ImpRGBA((System.Windows.Media.Color)adornmentColor5, axisAdornmentColorAlpha), ref view5.m_Axis.m_GridOptionsImg.m_colorUI);

                // The axis line and units take the axis color.
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_axisColor, usedMarkSingleColor5, ref view5.m_Axis.m_axisColorUI);
                ChartTools.ChangeColorRD(ref view5.m_Axis.m_units.m_color, usedMarkSingleColor5, ref view5.m_Axis.m_units.m_colorUI);

                // Legend
                if (view5.m_legendBox != null)
                {
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_fill.m_color, bandColor1, ref view5.m_legendBox.m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_fill.m_colorGradient, bandColor2, ref view5.m_legendBox.m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorBorder, bandBorder, ref view5.m_legendBox.m_colorBorderUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorCategory, bandTextCategory, ref view5.m_legendBox.m_colorCategoryUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorSeriesTitle, legendTextColor, ref view5.m_legendBox.m_colorSeriesTitleUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorCheckBox, bandCheckBox, ref view5.m_legendBox.m_colorCheckBoxUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorCheckMark, bandCheckMark, ref view5.m_legendBox.m_colorCheckMarkUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_shadow.m_color, bandShadow, ref view5.m_legendBox.m_shadow.m_colorUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorSeriesValue, bandSeriesValue, ref view5.m_legendBox.m_colorSeriesValueUI);
                    ChartTools.ChangeColorRD(ref view5.m_legendBox.m_colorUnits, bandSeriesUnits, ref view5.m_legendBox.m_colorUnitsUI);
                }
            }

            // Pie
            if (m_viewPie3D != null)
            {
                // 3D pie view section covering annotations, pie slices and the pie legend, each
                // only when present.
                Arction.Wpf.Charting.Views.ViewPie3D.ViewPie3D view6 = m_viewPie3D;

                // Annotations                
                if (view6.m_listAnnotations != null)
                {
                    foreach (Arction.Wpf.Charting.Annotations.Annotation3DPie ann in view6.m_listAnnotations ?? Enumerable.Empty<Arction.Wpf.Charting.Annotations.Annotation3DPie>())
                    {
                        ChartTools.ChangeColorRD(ref ann.m_lineStyleBorder.m_color, annotationBorder, ref ann.m_lineStyleBorder.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_lineStyleArrow.m_color, annotationArrow, ref ann.m_lineStyleArrow.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_fill.m_color, annotationFill, ref ann.m_fill.m_colorUI);
                        ChartTools.ChangeColorRD(ref ann.m_fill.m_colorGradient, annotationFillAlt, ref ann.m_fill.m_colorGradientUI);
                        ChartTools.ChangeColorRD(ref ann.m_textStyle.m_color, annotationText, ref ann.m_textStyle.m_colorUI);
                    }
                }

                //Series Pie
                if (view6.m_listPieItems != null)
                {
                    // One color per pie item.
                    if (theme.UsePresetColors)
                    {
                        dynamicColors = GetPresetColors(theme, view6.m_listPieItems.Count).ToArray();
                    }
                    else
                    {
                        dynamicColors = GetGeneratedColors(theme, view6.m_listPieItems.Count, dynamicMultiColor).ToArray();
                    }
                    for (int i = 0; i < view6.m_listPieItems.Count; i++)
                    {
                        // Each pie slice takes its list color at alpha1.
                        ChartTools.ChangeColorRD(ref view6.m_listPieItems[i].m_colorPie, ImpRGBA((System.Windows.Media.Color)dynamicColors[i], alpha1), ref view6.m_listPieItems[i].m_colorPieUI);
                    }
                }

                // Legend Pie
                if (view6.m_legendBox3DPie != null)
                {
                    // The pie legend gets the shared legend colors, except the category color,
                    // which is not written here.
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_fill.m_color, bandColor1, ref view6.m_legendBox3DPie.m_fill.m_colorUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_fill.m_colorGradient, bandColor2, ref view6.m_legendBox3DPie.m_fill.m_colorGradientUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorBorder, bandBorder, ref view6.m_legendBox3DPie.m_colorBorderUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorSeriesTitle, legendTextColor, ref view6.m_legendBox3DPie.m_colorSeriesTitleUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorCheckBox, bandCheckBox, ref view6.m_legendBox3DPie.m_colorCheckBoxUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorCheckMark, bandCheckMark, ref view6.m_legendBox3DPie.m_colorCheckMarkUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_shadow.m_color, bandShadow, ref view6.m_legendBox3DPie.m_shadow.m_colorUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorSeriesValue, bandSeriesValue, ref view6.m_legendBox3DPie.m_colorSeriesValueUI);
                    ChartTools.ChangeColorRD(ref view6.m_legendBox3DPie.m_colorUnits, bandSeriesUnits, ref view6.m_legendBox3DPie.m_colorUnitsUI);
                }
            }

            // Scroll bars are restyled whatever views exist, and horizontal and vertical bars
            // receive identical assignments of thirteen colors each.
            foreach (HorizontalScrollBar hbar in m_listHorizontalScrollBars)
            {
                ChartTools.ChangeColorRD(ref hbar.m_backgroundFill.m_color, scroll1A, ref hbar.m_backgroundFill.m_colorUI);
                ChartTools.ChangeColorRD(ref hbar.m_backgroundFill.m_colorGradient, scroll1B, ref hbar.m_backgroundFill.m_colorGradientUI);
                ChartTools.ChangeColorRD(ref hbar.m_border.m_color1, scroll2A, ref hbar.m_border.m_color1UI);
                ChartTools.ChangeColorRD(ref hbar.m_border.m_color2, scroll2B, ref hbar.m_border.m_color2UI);
                // Button shape border, first and second colors take scroll3A, scroll3B and
                // scroll3C (240, 126, 100).
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_buttonShape.m_colorBorder, scroll3A, ref hbar.m_buttonOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_buttonShape.m_color1, scroll3B, ref hbar.m_buttonOptions.m_buttonShape.m_color1UI);
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_buttonShape.m_color2, scroll3C, ref hbar.m_buttonOptions.m_buttonShape.m_color2UI);
                // Button symbol first, second and border colors take scroll4B, scroll4C and
                // scroll4A (180, 175, 230).
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_symbol.m_color1, scroll4B, ref hbar.m_buttonOptions.m_symbol.m_color1UI);
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_symbol.m_color2, scroll4C, ref hbar.m_buttonOptions.m_symbol.m_color2UI);
                ChartTools.ChangeColorRD(ref hbar.m_buttonOptions.m_symbol.m_colorBorder, scroll4A, ref hbar.m_buttonOptions.m_symbol.m_colorBorderUI);
                // Thumb shape border, first and second colors take 255, 80 and 150.
                ChartTools.ChangeColorRD(ref hbar.m_scrollThumbOptions.m_buttonShape.m_colorBorder, scroll5A, ref hbar.m_scrollThumbOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref hbar.m_scrollThumbOptions.m_buttonShape.m_color1, scroll5B, ref hbar.m_scrollThumbOptions.m_buttonShape.m_color1UI);
                ChartTools.ChangeColorRD(ref hbar.m_scrollThumbOptions.m_buttonShape.m_color2, scroll5C, ref hbar.m_scrollThumbOptions.m_buttonShape.m_color2UI);
            }
            // Vertical bars repeat the horizontal assignments exactly, so a change to one loop has
            // to be repeated in the other.
            foreach (VerticalScrollBar vbar in m_listVerticalScrollBars)
            {
                ChartTools.ChangeColorRD(ref vbar.m_backgroundFill.m_color, scroll1A, ref vbar.m_backgroundFill.m_colorUI);
                ChartTools.ChangeColorRD(ref vbar.m_backgroundFill.m_colorGradient, scroll1B, ref vbar.m_backgroundFill.m_colorGradientUI);
                ChartTools.ChangeColorRD(ref vbar.m_border.m_color1, scroll2A, ref vbar.m_border.m_color1UI);
                ChartTools.ChangeColorRD(ref vbar.m_border.m_color2, scroll2B, ref vbar.m_border.m_color2UI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_buttonShape.m_colorBorder, scroll3A, ref vbar.m_buttonOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_buttonShape.m_color1, scroll3B, ref vbar.m_buttonOptions.m_buttonShape.m_color1UI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_buttonShape.m_color2, scroll3C, ref vbar.m_buttonOptions.m_buttonShape.m_color2UI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_symbol.m_color1, scroll4B, ref vbar.m_buttonOptions.m_symbol.m_color1UI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_symbol.m_color2, scroll4C, ref vbar.m_buttonOptions.m_symbol.m_color2UI);
                ChartTools.ChangeColorRD(ref vbar.m_buttonOptions.m_symbol.m_colorBorder, scroll4A, ref vbar.m_buttonOptions.m_symbol.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref vbar.m_scrollThumbOptions.m_buttonShape.m_colorBorder, scroll5A, ref vbar.m_scrollThumbOptions.m_buttonShape.m_colorBorderUI);
                ChartTools.ChangeColorRD(ref vbar.m_scrollThumbOptions.m_buttonShape.m_color1, scroll5B, ref vbar.m_scrollThumbOptions.m_buttonShape.m_color1UI);
                ChartTools.ChangeColorRD(ref vbar.m_scrollThumbOptions.m_buttonShape.m_color2, scroll5C, ref vbar.m_scrollThumbOptions.m_buttonShape.m_color2UI);
            }
        }
    }
}
