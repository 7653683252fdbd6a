/*
 * Sizes and draws the 3D view's legend entries, and renders its series, walls and related geometry
 * as part of the chart control. Legend measuring passes most sizes by reference as running maxima,
 * so one set of width, height and label variables collects the largest values across the series
 * items. DrawLegendBoxSeriesItem keeps each series's icon objects and rebuilds them only when they
 * are missing or the legend box's BB flag is set. CreatePaletteFill turns a palette step into a
 * solid or gradient fill, and SetPaletteToShader and SetWireframePaletteToShader send each palette
 * step's limit and color through m_rd.GC. DrawSeries walks every 3D series, sets cull mode, depth
 * test and lighting around each draw and restores them afterward, and gathers the text items into
 * one list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SharpDX;
using SharpDX.Direct3D9;

using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Views.View3D;

using Color = System.Drawing.Color;
using Color4 = SharpDX.Color4;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.LightningChartUltimate
{
    #region LightningChart Ultimate
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Measures a series item of the legend box.
        /// </summary>
        /// <param name="legendBox">Legend box.</param>
        /// <param name="itemWidth">Item width.</param>
        /// <param name="itemHeight">Item height.</param>
        /// <param name="titleWidth">Title width.</param>
        /// <param name="titleHeight">Title height.</param>
        /// <param name="minLabelWidth">Width of the minimum value label.</param>
        /// <param name="maxLabelWidth">Width of the maximum value label.</param>
        /// <param name="stepLabelWidth">Widest palette step label.</param>
        /// <param name="labelHeight">Label height.</param>
        /// <param name="series">Series.</param>
        /// <param name="titleRect">Title rectangle.</param>
        private void MeasureLegendBoxSeriesItem(LegendBox3D legendBox, ref Int32 itemWidth, ref Int32 itemHeight, ref Int32 titleWidth, ref Int32 titleHeight, ref Int32 minLabelWidth, ref Int32 maxLabelWidth, ref Int32 stepLabelWidth, ref Int32 labelHeight, SeriesBase3D series, ref Rectangle titleRect)
        {
            // The item width starts at a 4-pixel margin and gains the check box, icon and title
            // widths for non-surface series; e.g. with both shown and titleWidth 60 it becomes 4 +
            // 19 + 24 + 60 = 107.
            Int32 width = 4;
            // HorizontalRowSpan is treated like the vertical layout, so both use m_iScaleSizeDim2
            // in the minimum height below.
            Boolean isVertical = (legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan);
            SeriesTitle3DBase seriesTitle = null;
            Boolean isSurface = false;
            Boolean showLabels = true;
            LegendBoxSurfaces surfaceScale = null;
            ValueRangePalette palette = null;
            String scaleTitle = global::A.TI.B(1704);
            // Only point-line, bar and surface series yield a title; any other series type leaves
            // seriesTitle null, so no title size is merged and the item is measured without a
            // surface scale.
            if (series is PointLineSeries3D)
            {
                seriesTitle = ((PointLineSeries3D)series).m_title;
            }
            else if (series is BarSeries3D)
            {
                seriesTitle = ((BarSeries3D)series).m_title;
            }
            else if (series is SurfaceSeries3DBase)
            {
                SurfaceSeries3DBase surfaceSeries = series as SurfaceSeries3DBase;
                seriesTitle = surfaceSeries.m_title;
                // Surface series also bring the legend box's shared surface scale settings and the
                // series palette, which are used for scale sizing and label measuring.
                surfaceScale = legendBox.m_legendBoxSurfaceScale;
                palette = surfaceSeries.m_palette;

                // showLabels comes from PAC on the palette and decides whether the label height
                // counts toward the minimum surface item height below.
                showLabels = PAC(palette);

                isSurface = true;
            }
            // titleWidth and titleHeight are running maxima over all measured items; they only
            // grow here.
            if (seriesTitle != null)
            {
                if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    if (titleWidth < titleRect.Width) titleWidth = titleRect.Width;
                    if (titleHeight < titleRect.Height) titleHeight = titleRect.Height;
                }
                else
                {
                    // When the surface scale title is not on top, the title rectangle's width and
                    // height are swapped before merging, so an 80 by 16 title adds 16 to the width
                    // maximum and 80 to the height maximum.
                    if (titleWidth < titleRect.Height) titleWidth = titleRect.Height;
                    if (titleHeight < titleRect.Width) titleHeight = titleRect.Width;
                }
            }

            // Runs for every series type; with a null palette, as for point-line or bar series,
            // nothing is measured and the label references keep their values.
            MeasurePaletteLabels(palette, series, new ZE(m_rd.HI), legendBox.m_fontValueText, ref minLabelWidth, ref maxLabelWidth, ref stepLabelWidth, ref labelHeight);

            if (isVertical) // Vertical layout
            {
                if (isSurface) // is surface series
                {
                    // For surface series NAC sizes the scale item, receiving itemWidth and
                    // titleRect by reference so it can change both, along with the 4-pixel margin
                    // and a measuring delegate built from m_rd.HI.
                    NAC(legendBox, surfaceScale, 4, new ZE(m_rd.HI), ref itemWidth, series, palette, scaleTitle, ref titleRect);
                }
                else
                {
                    // The check box and icon widths are added only when the legend box shows them.
                    if (legendBox.m_bShowCheckboxes) width += 19; // 19 is the checkbox size with its margins
                    if (legendBox.m_bShowIcons) width += 24; // 24 is the icon size with its margins
                    width += titleWidth; // add the text width
                    // itemWidth keeps the widest item seen, while itemHeight is overwritten with
                    // this title's height rather than maximized.
                    if (itemWidth < width) itemWidth = width;
                    itemHeight = titleRect.Height;
                }
            }
            else // Horizontal layout
            {
                if (isSurface) // is surface series
                {
                    // Same surface sizing call as in the vertical branch; NAC learns the layout
                    // only through legendBox.
                    NAC(legendBox, surfaceScale, 4, new ZE(m_rd.HI), ref itemWidth, series, palette, scaleTitle, ref titleRect);
                }
                else
                {
                    // Horizontal non-surface items use the same width sum as vertical ones.
                    if (legendBox.m_bShowCheckboxes) width += 19; // 19 is the checkbox size with its margins
                    if (legendBox.m_bShowIcons) width += 24; // 24 is the icon size with its margins
                    width += titleWidth; // add the text width
                    if (itemWidth < width) itemWidth = width;
                    itemHeight = titleRect.Height;
                }
            }

            // Minimum size check (must be after layout checks)
            if (isSurface)
            {
                // Surface items get a minimum height that starts from a 4-pixel margin; it runs
                // after the layout branches and can only raise the itemHeight they left.
                Int32 minimumHeight = 4;
                if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    // With the title on top, the height adds the title (19 when titleHeight is
                    // below JK, else titleHeight plus 4), the scale size plus 4, and the label
                    // height when labels show; e.g. titleHeight 20 not below JK, a vertical Dim2
                    // of 100 and labelHeight 14 give 4 + 24 + 104 + 14 = 146.
                    if (titleHeight < JK) minimumHeight += 19; // 19 is checkbox margins
                    else minimumHeight += titleHeight + 4; // 4 is margin

                    // Vertical layouts measure the scale along m_iScaleSizeDim2, horizontal ones
                    // along m_iScaleSizeDim1.
                    if (isVertical) minimumHeight += surfaceScale.m_iScaleSizeDim2 + 4;
                    else minimumHeight += surfaceScale.m_iScaleSizeDim1 + 4;

                    if (showLabels) minimumHeight += labelHeight;
                }
                else
                {
                    // With the title beside the scale, JK is reserved and the rotated title's
                    // width competes with the scale size for the same length, so the larger of the
                    // two plus 4 is added.
                    minimumHeight += JK;

                    Int32 scaleSize = 0;
                    if (isVertical) scaleSize = surfaceScale.m_iScaleSizeDim2;
                    else scaleSize = surfaceScale.m_iScaleSizeDim1;
                    // e.g. scaleSize 100 with a title 120 wide adds 124, and with a title 60 wide
                    // it adds 104.
                    if (scaleSize < titleRect.Width) minimumHeight += titleRect.Width + 4; // 4 is margin
                    else minimumHeight += scaleSize + 4; // 4 is margin

                    // Labels here add a further 4-pixel margin, unlike the title-on-top case.
                    if (showLabels) minimumHeight += labelHeight + 4; // 4 is margin
                }

                if (itemHeight < minimumHeight) itemHeight = minimumHeight;
            }
        }

        /// <summary>
        /// Widens the three label widths and the shared label height by reference: the minimum
        /// label comes from the palette minimum, the maximum label from the last step's upper
        /// limit, and the step width is the widest of all step limits; each text is formatted by
        /// TZB for the given series and measured with the supplied delegate and font.
        /// </summary>
        private void MeasurePaletteLabels(ValueRangePalette palette, Object series, ZE measureString, System.Drawing.Font font, ref Int32 minLabelWidth, ref Int32 maxLabelWidth, ref Int32 stepLabelWidth, ref Int32 labelHeight)
        {
            #region Label sizes per each palette step

            // A null palette, or one with no entries in QJB, leaves every reference untouched.
            if ((palette != null) && (palette.QJB.Count > 0))
            {
                String text = TZB(series, palette.m_dMinValue);
                Rectangle size = measureString(text, font);
                if (minLabelWidth < size.Width) minLabelWidth = size.Width;
                if (labelHeight < size.Height) labelHeight = size.Height;

                Int32 stepCount = palette.QJB.Count;
                if (0 < stepCount)
                {
                    // The last step's upper limit is the top of the palette range, so it gives the
                    // maximum label.
                    text = TZB(series, palette.QJB[stepCount - 1].m_dMaxValue);
                    size = measureString(text, font);
                    if (maxLabelWidth < size.Width) maxLabelWidth = size.Width;
                    if (labelHeight < size.Height) labelHeight = size.Height;

                    // Every step's upper limit is measured, including the last one already
                    // measured for maxLabelWidth.
                    for (Int32 step = 0; step < stepCount; step++)
                    {
                        text = TZB(series, palette.QJB[step].m_dMaxValue);
                        size = measureString(text, font);
                        if (stepLabelWidth < size.Width) stepLabelWidth = size.Width;
                        if (labelHeight < size.Height) labelHeight = size.Height;
                    }
                }
            }
            #endregion Label sizes per each palette step
        }


        #region Color palette generation

        /// <summary>
        /// Generates color fill definition based on color palette.
        /// </summary>
        /// <param name="fillStyle">Surface fill style.</param>
        /// <param name="palette">Value range palette.</param>
        /// <param name="steps">Palette steps.</param>
        /// <param name="toneColor">Tone color.</param>
        /// <param name="stepIndex">Index of the palette step.</param>
        /// <param name="horizontal">Horizontal gradient.</param>
        /// <param name="reversed">Reversed gradient direction.</param>
        /// <returns>Fill definition.</returns>
        private static Fill CreatePaletteFill(SurfaceFillStyle fillStyle, ValueRangePalette palette, List<PaletteStep> steps, System.Drawing.Color toneColor, Int32 stepIndex, Boolean horizontal, Boolean reversed)
        {
            // Starts from a Fill built with a null argument, and each branch overwrites only the
            // fields it needs, so FromSurfacePoints, for example, leaves m_enumStyle as the
            // constructor set it.
            Fill fill = new Fill(null);

            if (fillStyle == SurfaceFillStyle.Paletted)
            {
                if ((steps == null) || (steps.Count < 1)) // no color palette defined ==> falls back to not-filled fill state
                {
                    fill.m_color = Color.Transparent;
                    fill.m_colorGradient = fill.m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else if ((palette.m_type == ValueRangePaletteType.Discrete) || (steps.Count < 2) || (stepIndex == 0)) // discrete color palette (no bilinear color interpolation) with at least 
                {                                                                                                    // one color entry ==> only one color value
                    // Discrete palettes, single-step palettes and the first step all get a solid
                    // fill in that step's own color, since there is no previous step to blend
                    // from.
                    fill.m_color = steps[stepIndex].m_color;
                    fill.m_colorGradient = steps[stepIndex].m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else // Legend box palette range item color bilinear interpolation 
                {
                    // Continuous palettes blend from the previous step's color to this step's, so
                    // stepIndex 3 runs from steps[2] to steps[3]; stepIndex must be below
                    // steps.Count.
                    fill.m_color = steps[stepIndex - 1].m_color;
                    fill.m_colorGradient = steps[stepIndex].m_color;

                    // Horizontal gradients run at 0 degrees, and vertical ones at 90, or at 270
                    // when reversed so the ramp flips end to end.
                    if (horizontal)
                    {
                        fill.m_dGradientDirection = 0;
                    }
                    else
                    {
                        fill.m_dGradientDirection = reversed ? 270 : 90;
                    }

                    fill.m_enumGradientFillType = GradientFill.Linear;
                }
                // Every Paletted result is drawn color only, including the transparent fallback.
                fill.m_enumStyle = RectFillStyle.ColorOnly;
            }
            else if (fillStyle == SurfaceFillStyle.Toned)
            {
                // Toned fills ignore the palette and paint the single tone color.
                fill.m_color = toneColor;
                fill.m_colorGradient = toneColor;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
            }
            else if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                // FromSurfacePoints uses a fixed red-to-violet ramp at 90 degrees for horizontal
                // and 0 otherwise.
                fill.m_color = Color.Red;
                fill.m_colorGradient = Color.Violet;
                if (horizontal)
                {
                    fill.m_dGradientDirection = 90;
                }
                else
                {
                    fill.m_dGradientDirection = 0;
                }
                fill.m_enumGradientFillType = GradientFill.Linear;
            }
            else if (fillStyle == SurfaceFillStyle.None)
            {
                // None turns the fill off; any other style value returns the fill as constructed.
                fill.m_enumStyle = RectFillStyle.None;
            }

            return fill;
        }
        #endregion Color palette generation

        #region Series item icon and name drawing
        /// <summary>
        /// Draws series icon, name and check box for legend box.
        /// </summary>
        /// <param name="legendBox">Legend box.</param>
        /// <param name="item">Series item.</param>
        /// <param name="name">Series name.</param>
        /// <param name="titleColor">Name color.</param>
        /// <param name="font">Name font.</param>
        /// <param name="checkBoxX">Check box X coordinate.</param>
        /// <param name="checkBoxY">Check box Y coordinate.</param>
        /// <param name="checkBoxSize">Check box size.</param>
        /// <param name="iconX">Icon X coordinate.</param>
        /// <param name="iconY">Icon Y coordinate.</param>
        /// <param name="iconWidth">Icon width.</param>
        /// <param name="iconHeight">Icon height.</param>
        /// <param name="nameX">Name X coordinate.</param>
        /// <param name="nameY">Name Y coordinate.</param>
        /// <param name="showCheckBox">Draw the check box.</param>
        /// <param name="texts">List the name text is added to.</param>
        private void DrawLegendBoxSeriesItem(LegendBoxBase legendBox, Object item, String name, Color titleColor, System.Drawing.Font font, Int32 checkBoxX, Int32 checkBoxY, Int32 checkBoxSize, Int32 iconX, Int32 iconY, Int32 iconWidth, Int32 iconHeight, Int32 nameX, Int32 nameY, Boolean showCheckBox, ref List<global::A.GH> texts)
        {
            #region Series icon

            // Icons are drawn only for 3D series and only when the legend box shows icons; the
            // name text below is added either way.
            if (legendBox.m_bShowIcons && item is SeriesBase3D) // Draw symbol and line section
            {
                SeriesBase3D series = item as SeriesBase3D;

                if (item is BarSeries3D)
                {
                    // The bar icon is kept on the series in UZ and rebuilt only when missing or
                    // when the legend box's BB flag is set, then drawn on every call; it is
                    // centered at iconX + iconWidth / 2 in floating point and uses the series
                    // diffuse color.
                    if ((series.UZ == null) 
                     || legendBox.BB) // Change detection
                    {
                        series.UZ = m_rd.EH(new PointFloat(iconX + iconWidth / 2f, (Single)iconY), new SizeFloat((Single)iconWidth, (Single)iconHeight), (item as BarSeries3D).m_shape, ConversionRoutines.B(series.m_material.DiffuseColor));
                    }
                    m_rd.YH(series.UZ);
                }

                if (item is PointLineSeries3D)
                {
                    PointLineSeries3D pointLineSeries = item as PointLineSeries3D;
                    // Point-line icons can draw a point symbol, a line or both, each kept
                    // separately in PAB and OAB.
                    if (pointLineSeries.m_bPointsVisible)
                    {
                        if ((pointLineSeries.PAB == null) 
                         || legendBox.BB) // Change detection
                        {
                            // A fresh point style copies only the series shape and is sized to the
                            // icon box, so the legend symbol does not use the series point size.
                            PointStyle3D pointStyle = new PointStyle3D();
                            pointStyle.m_size = new SizeFloatXYZ(iconWidth, iconHeight, 0);
                            pointStyle.m_shape = pointLineSeries.m_pointStyle.m_shape;

                            // The center uses integer division before the cast, so an icon width
                            // of 15 centers at iconX + 7.
                            pointLineSeries.PAB = m_rd.DH(new PointFloat((Single)(iconX + iconWidth / 2), (Single)iconY), pointStyle, ConversionRoutines.B(pointLineSeries.m_material.DiffuseColor));
                        }
                        m_rd.YH(pointLineSeries.PAB);
                    }

                    if (pointLineSeries.m_bLineVisible)
                    {
                        if ((pointLineSeries.OAB == null) 
                         || legendBox.BB) // Change detection
                        {
                            // Joint mitering is forced to Mitered while the two-point icon line is
                            // built, then the saved value is put back so the series' own line
                            // style is left as it was.
                            LineJointMitering jointMitering = pointLineSeries.m_lineStyle.m_enumJointMitering;
                            pointLineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            pointLineSeries.OAB = m_rd.BG(new PointFloat[] { new PointFloat((Single)iconX, (Single)iconY), new PointFloat((Single)(iconX + iconWidth), (Single)iconY) }, false, pointLineSeries.m_lineStyle, true, false);
                            pointLineSeries.m_lineStyle.m_enumJointMitering = jointMitering;
                        }

                        // Drawn on every call, whether it was just rebuilt or reused.
                        m_rd.YH(pointLineSeries.OAB);
                    }
                }
            }
            #endregion Series icon

            #region Series item name title

            // The item is treated as a 3D series from here on; its name rectangle in VZ.B is
            // measured once, while still empty, and later calls only update its position.
            SeriesBase3D seriesBase = item as SeriesBase3D;
            if (seriesBase.VZ.B == RectangleF.Empty) seriesBase.VZ.B = m_rd.HI(name, font);

            seriesBase.VZ.B.X = nameX;
            seriesBase.VZ.B.Y = nameY;

            RectangleF textRect = RectangleF.Empty;

            // The highlight color replaces the title color when the mouse idles over the series
            // and mouse-over highlighting is enabled, or whenever ZZ is set, since && binds
            // tighter than ||.
            if (seriesBase.C == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || seriesBase.ZZ)
                titleColor = legendBox.m_colorHighlightSeriesTitle;

            // The name is not drawn here; it is added to the caller's texts list, tied to the
            // view's 3D legend box and aligned Far on both axes.
            texts.Add(new global::A.GH(m_view3D.m_legendBox3D, null, name, new PointFloat((Single)nameX, (Single)nameY), font, titleColor, Alignment.Far, Alignment.Far, 0, ref textRect));
            #endregion Series item name title

            #region Check box element

            if (showCheckBox)
            {
                // The check mark follows the series visibility, and the check box rectangle is
                // stored in VZ.A at its drawn position and size.
                Boolean visible = false;
                if (item is SeriesBase3D)
                {
                    visible = (item as SeriesBase3D).m_bVisible;
                    (item as SeriesBase3D).VZ.A = new Rectangle(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
                }

                // The check box colors come from the view's 3D legend box, not from the legendBox
                // argument.
                m_rd.WI(checkBoxX, checkBoxY, checkBoxSize, 2, visible, m_view3D.m_legendBox3D.m_colorCheckBox, m_view3D.m_legendBox3D.m_colorCheckMark);
            }
            #endregion
        }
        #endregion Series item icon and name drawing

        /// <summary>
        /// Defines the minor tics' positions for the axis.
        /// Major tics are given, minors are calculated from the axis' minimum, maximum and minor division count.
        /// Minor tics below the first and above the last major tic are included when within the axis range.
        /// </summary>
        /// <param name="majorTicks">Major tics</param>
        /// <param name="axis">Source axis with information of minimum, maximum and minor tics' amount.</param>
        /// <returns>Minor tic positions.</returns>
        private Double[] CreateMinorTickValues(Double[] majorTicks, Axis3DBase axis)
        {
            // Null input or fewer than two majors yield an empty array, since there is no major
            // spacing to divide.
            if (majorTicks == null) return new Double[0];

            Int32 Length = majorTicks.Length;
            if (Length < 2) return new Double[0];

            // Capacity holds the minors between each pair of majors plus one division count on
            // each side; e.g. three majors with 5 divisions give 2*5 + 2*5 = 20.
            Int32 capacity = ((Length - 1) * axis.m_iMinorDivCount) + (2 * axis.m_iMinorDivCount);

            Double[] minorTicks = new Double[capacity];

            Int32 count = 0;
            Double value;

            Double step = 0;

            #region Iterate majors
            // Each major interval is split into m_iMinorDivCount equal steps starting at its lower
            // major, so majors 0, 10, 20 with 5 divisions give 0, 2, 4, 6, 8, 10, 12, 14, 16, 18.
            for (Int32 major = 0; major < Length - 1; major++)
            {
                Double start = majorTicks[major];
                Double span = majorTicks[major + 1] - start;
                step = span / axis.m_iMinorDivCount;
                for (Int32 minor = 0; minor < axis.m_iMinorDivCount; minor++)
                {
                    value = start + step * minor;
                    minorTicks[count] = value;
                    count++;
                }
            }
            #endregion Iterate majors

            #region Insert out-of-range items
            // For ticks below the first major, logarithmic axes use the first major divided by the
            // division count as the step, and linear ones reuse the first interval's spacing.
            if (axis.m_scaleType == ScaleType.Logarithmic)
            {
                step = majorTicks[0] / axis.m_iMinorDivCount;
            }
            else
            {
                step = (majorTicks[1] - majorTicks[0]) / axis.m_iMinorDivCount;
            }

            #region Below the first major
            for (Int32 minor = 0; minor < axis.m_iMinorDivCount; minor++)
            {
                // Values walk downward from one step below the first major and are kept only when
                // not below m_dMinimum; with first major 0, step 2 and 5 divisions they are -2,
                // -4, -6, -8, -10.
                value = (majorTicks[0] - step) - minor * step;

                if (value >= axis.m_dMinimum)
                {
                    minorTicks[count] = value;
                    count++;
                }
            }
            #endregion Below the first major

            if (axis.m_scaleType == ScaleType.Logarithmic)
            {
                // Above the last major, logarithmic axes step by that major times the log base
                // over the division count, and linear ones reuse the last interval's spacing.
                step = majorTicks[Length - 1] * axis.m_dLogBase / axis.m_iMinorDivCount;
            }
            else
            {
                step = (majorTicks[Length - 1] - majorTicks[Length - 2]) / axis.m_iMinorDivCount;
            }

            #region Above the last major
            for (Int32 minor = 0; minor < axis.m_iMinorDivCount; minor++)
            {
                // Values start at the last major itself and rise by step, kept only while not
                // above m_dMaximum; with last major 20 and step 2 they are 20, 22, 24, 26, 28.
                value = majorTicks[Length - 1] + minor * step;

                if (value <= axis.m_dMaximum)
                {
                    minorTicks[count] = value;
                    count++;
                }
            }
            #endregion Above the last major
            #endregion Insert out-of-range items

            // The array is trimmed to the number of values written, so rejected out-of-range
            // candidates leave no trailing zeros.
            if (count < capacity * 2) Array.Resize<Double>(ref minorTicks, count);

            // The result is in generation order, not sorted: the minors between majors, then those
            // below the first major in descending order, then those from the last major upward.
            return minorTicks;
        }

        #region Mouse interaction

        internal SharpDX.Ray GetPickRay(SharpDX.Vector2 point)
        {
            // The screen point is unprojected at depth 0 and at depth 1 to get two world points on
            // the same line of sight.
            Vector3 nearPoint = new Vector3(point.X, point.Y, 0.0f);
            Vector3 farPoint = new Vector3(point.X, point.Y, 1.0f);

            // The viewport spans QM by PM from the origin with a depth range of 0 to 1, and the
            // matrix is the identity times the camera's EKB, so EKB alone decides the space the
            // points come back in.
            Vector3 nearWorld = Vector3.Unproject(nearPoint, 0, 0, QM, PM, 0.0f, 1.0f, Matrix.Identity * UL.m_camera.EKB);
            Vector3 farWorld = Vector3.Unproject(farPoint, 0, 0, QM, PM, 0.0f, 1.0f, Matrix.Identity * UL.m_camera.EKB);

            // The direction is the far point minus the near one and is not normalized, so its
            // length equals the near-to-far distance.
            return new Ray(nearWorld, farWorld - nearWorld);
        }

        /// <summary>
        /// Helper function for getting ray vector from point.
        /// </summary>
        /// <param name="point">Screen point.</param>
        /// <param name="world">World view matrix.</param>
        /// <param name="projection">Projection matrix.</param>
        /// <returns>Pick ray.</returns>
        internal SharpDX.Ray GetPickRayInLocalSpace(SharpDX.Vector2 point, SharpDX.Matrix world, SharpDX.Matrix projection)
        {
            // QM and PM serve as the viewport width and height in pixels.
            float width = (float)QM;
            float height = (float)PM;

            //Compute the vector of the Pick ray in screen space
            float scaleX = projection[0, 0];
            float scaleY = projection[1, 1];
            // The pixel is mapped to normalized coordinates from -1 to 1, with Y flipped because
            // screen Y grows downward, then divided by the projection's X and Y scale terms to get
            // a view-space direction at depth 1; e.g. the center pixel of an 800 by 600 view gives
            // viewX 0 and viewY 0, straight ahead.
            float viewX = (((2.0f * point.X) / width) - 1) / scaleX;
            float viewY = ((-(2.0f * point.Y) / height) + 1) / scaleY;

            // Ray definition in view space
            SharpDX.Vector3 rayOrigin = new SharpDX.Vector3();
            rayOrigin = SharpDX.Vector3.Zero;

            SharpDX.Vector3 rayDirection = new SharpDX.Vector3();
            rayDirection = SharpDX.Vector3.Zero;

            SharpDX.Vector3 viewOrigin = new SharpDX.Vector3(0.0f, 0.0f, 0.0f); // (0, 0, 0) perspective mode, (x, y, 1)  orthogonal mode
            SharpDX.Vector3 viewDirection = new SharpDX.Vector3(viewX, viewY, 1.0f);

            // Both origin and direction are moved by the inverse of the given world matrix, so the
            // ray ends up in the space that matrix maps from; the projection argument contributes
            // only its two scale terms.
            SharpDX.Matrix inverseWorld = SharpDX.Matrix.Invert(world);

            // Transform the ray to the local space of the Mesh
            rayOrigin = SharpDX.Vector3.TransformCoordinate(viewOrigin, inverseWorld); // For orthogonal mode use (x, y, 1) as the second argument
            // The direction uses TransformNormal so the inverse matrix's translation does not
            // shift it, and it is then normalized to unit length.
            rayDirection = SharpDX.Vector3.TransformNormal(viewDirection, inverseWorld);
            rayDirection.Normalize();

            SharpDX.Ray ray = new SharpDX.Ray(rayOrigin, rayDirection);
            return ray;
        }

        #endregion Mouse interaction

        #region Day-light system

        private List<WallBase> GetWallsSortedBackToFront(List<WallBase> walls, float limit)
        {
            // Distances are measured from the view camera's CKB position.
            Vector3 cameraPosition = m_view3D.m_camera.CKB;

            #region Distance from camera of all entities
            float distance;
            foreach (WallBase wall in walls)
            {
                // A wall's buffer is rebuilt with CRB when XF is set or TLB is still null, so TLB
                // is available for the distance pass.
                if (wall.XF || wall.TLB == null) wall.CRB();

                global::A.RB[] vertices = wall.TLB.B;
                int vertexCount = vertices.Length;

                // YLB holds the squared distance to the wall's nearest vertex; squared values keep
                // the same order as true distances without a square root.
                wall.YLB = float.MaxValue;
                for (int vertex = 0; vertex < vertexCount; vertex++)
                {
                    distance = Vector3.DistanceSquared(cameraPosition, vertices[vertex].C);
                    if (distance < wall.YLB) wall.YLB = distance;
                }
            }
            #endregion

            #region Remove too close entities
            List<WallBase> visibleWalls = new List<WallBase>();

            foreach (WallBase wall in walls)
            {
                // Walls for which DED returns true at the camera position are dropped; only the
                // remaining walls are sorted and returned, and the input list itself is not
                // reordered.
                if (!wall.DED(cameraPosition)) visibleWalls.Add(wall);
            }

            #endregion

            #region Sort back-front
            Comparison<WallBase> comparison = new Comparison<WallBase>(CompareWallDistance);
            // Sorting by descending YLB puts the farthest wall first, giving back-to-front order.
            visibleWalls.Sort(comparison);
            #endregion

            return visibleWalls;
        }

        /// <summary>
        /// Orders walls by descending nearest-vertex distance: a larger YLB sorts first, and equal
        /// distances compare as 0.
        /// </summary>
        private static int CompareWallDistance(WallBase first, WallBase second)
        {
            if (first.YLB > second.YLB) return -1;
            else if (first.YLB == second.YLB) return 0;
            return 1;
        }

        /// <summary>
        /// Draw single entity.
        /// </summary>
        /// <param name="wall">Wall to draw.</param>
        private void DrawWall(WallBase wall)
        {
            // Hidden walls draw nothing and skip their rebuild.
            if (wall.m_bVisible)
            {
                // Check if recreation required
                if (wall.XF) // Something has changed
                {
                    // Sub-node owners are assigned from the view only when A or B is null, then
                    // CRB recreates the buffers.
                    if (wall.A == null || wall.B == null) wall.SetSubNodeOwners(m_view3D);

                    // Recreate buffer                
                    wall.CRB();
                }
                
                // Axis plane
                m_rd.SD.Material = wall.m_material.HKB;
                // The plane is drawn with its own material, specular lighting and the view's
                // ambient color; both render states are reset right after so the buffers below are
                // not lit this way.
                m_rd.SD.SetRenderState(RenderState.SpecularEnable, true);
                m_rd.SD.SetRenderState(RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());
                m_rd.ZH(wall.TLB);
                m_rd.SD.SetRenderState(RenderState.SpecularEnable, false);
                m_rd.SD.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());

                // Other elements
                m_rd.SD.Material = m_view3D.FLB;

                // The other four buffers are optional, drawn only when built, and all use the
                // view's FLB material.
                if (wall.VLB != null)
                    m_rd.ZH(wall.VLB);
                if (wall.XLB != null)
                    m_rd.ZH(wall.XLB);
                if (wall.ULB != null)
                    m_rd.ZH(wall.ULB);
                if (wall.WLB != null)
                    m_rd.ZH(wall.WLB);
            }
        }
        #endregion Day-light system

        #region Shader

        /// <summary>
        /// Sends palette data to GPU.
        /// </summary>
        /// <param name="palette">Palette to send.</param>
        private void SetPaletteToShader(ValueRangePalette palette)
        {
            int stepCount = 0;

            // UYC is called first whenever PJB's count differs from that of m_listSteps; the loop
            // then reads PJB.
            if (palette.PJB.Count != palette.m_listSteps.Count) palette.UYC();

            for (Int32 count = palette.PJB.Count, index = 0; index < count; index++)
            {
                // Each step sends its upper limit as a float and its color as a Color4 under names
                // built from a fixed prefix, the step index and a fixed suffix, so step 2 uses the
                // index text "2".
                m_rd.GC.SetValue(global::A.TI.B(19838) + index.ToString() + global::A.TI.B(1654), (Single)palette.PJB[index].m_dMaxValue);
                m_rd.GC.SetValue<Color4>(global::A.TI.B(19895) + index.ToString() + global::A.TI.B(1654), new Color4(palette.PJB[index].m_color));
                stepCount++;
            }

            // The step count, equal to the number of entries sent, is set last, and CommitChanges
            // is called once after all values.
            m_rd.GC.SetValue(global::A.TI.B(19946), stepCount);
            m_rd.GC.CommitChanges();
        }

        private void SetWireframePaletteToShader(SurfaceSeries3DBase series)
        {
            // Only paletted wireframes send palette data: WireframePaletted for waterfall series,
            // and DotsPaletted or WireframePaletted for grid and mesh series; any other series or
            // wireframe type sends nothing.
            Int32 stepCount = 0;
            Boolean palettedWireframe = false;
            if (series is WaterfallSeries3D)
            {
                WaterfallWireframeType wireframeType = (series as WaterfallSeries3D).WireframeType;
                if (wireframeType == WaterfallWireframeType.WireframePaletted) palettedWireframe = true;
            }
            else if (series is SurfaceGridSeries3D)
            {
                SurfaceWireframeType wireframeType = (series as SurfaceGridSeries3D).WireframeType;
                if ((wireframeType == SurfaceWireframeType.DotsPaletted) || (wireframeType == SurfaceWireframeType.WireframePaletted)) palettedWireframe = true;
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType wireframeType = (series as SurfaceMeshSeries3D).WireframeType;
                if ((wireframeType == SurfaceWireframeType.DotsPaletted) || (wireframeType == SurfaceWireframeType.WireframePaletted)) palettedWireframe = true;
            }

            if (palettedWireframe)
            {
                // Uses the same value names and step count entry as SetPaletteToShader, reading
                // the series palette's PJB as it stands.
                for (Int32 count = series.m_palette.PJB.Count, index = 0; index < count; index++)
                {
                    m_rd.GC.SetValue(global::A.TI.B(19838) + index.ToString() + global::A.TI.B(1654), (Single)series.m_palette.PJB[index].m_dMaxValue);
                    m_rd.GC.SetValue<Color4>(global::A.TI.B(19895) + index.ToString() + global::A.TI.B(1654), new Color4(series.m_palette.PJB[index].m_color));
                    stepCount++;
                }

                m_rd.GC.SetValue(global::A.TI.B(19946), stepCount);
                m_rd.GC.CommitChanges();
            }
        }
        #endregion Shader

        #region Draw

        private void DrawSeries(out List<global::A.GH> texts)
        {
            // Series are drawn in GetAll3DSeries order, and each one's text items are appended to
            // texts, which starts empty; this loop draws only point-line and surface series, and
            // bar series are drawn as a group after it.
            List<SeriesBase3D> allSeries = m_view3D.GetAll3DSeries();

            texts = new List<global::A.GH>();

            foreach (SeriesBase3D series in allSeries)
            {
                if (series is PointLineSeries3D)
                {
                    // When HP is set, culling is turned off for point-line drawing and restored to
                    // counterclockwise afterward.
                    if (HP)
                    {
                        m_rd.SD.SetRenderState(RenderState.CullMode, Cull.None);
                    }
                    
                    List<global::A.GH> seriesTexts = new List<global::A.GH>();
                    // SDC fills its own list, which is then appended to texts.
                    SDC(series as PointLineSeries3D, out seriesTexts);
                    texts.AddRange(seriesTexts);


                    if (HP)
                    {
                        m_rd.SD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                    }
                }
                else if (series is SurfaceSeries3DBase)
                {
                    List<global::A.GH> surfaceTexts = new List<global::A.GH>();

                    // Surfaces always draw with culling off, and culling returns to
                    // counterclockwise after each one.
                    m_rd.SD.SetRenderState(RenderState.CullMode, Cull.None);

                    // When m_rd.GC is null, XBC reports ShaderModel3NotSupported, then AK gets the
                    // view's lights and camera position, and the view and projection transforms
                    // are set from the camera's AKB and DKB.
                    if (null == m_rd.GC)
                    {
                        XBC(ErrorType.ShaderModel3NotSupported, this, global::A.TI.B(19995), global::A.TI.B(15), false);
                        m_rd.AK(m_view3D.m_listLights, m_view3D.m_camera.CKB);
                        m_rd.SD.SetTransform(TransformState.View, m_view3D.m_camera.AKB);
                        m_rd.SD.SetTransform(TransformState.Projection, m_view3D.m_camera.DKB);
                    }

                    SurfaceSeries3DBase surfaceSeries = series as SurfaceSeries3DBase;

                    // Per-series options can turn off the depth test or call SCC(true) around RDC;
                    // each change is undone right after, so later series draw with the depth test
                    // on and after SCC(false).
                    if (surfaceSeries.m_bDisableZTest)
                    {
                        m_rd.SD.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
                    }
                    if (surfaceSeries.m_bSuppressLighting)
                    {
                        SCC(true);
                    }

                    RDC(surfaceSeries, out surfaceTexts);

                    if (surfaceSeries.m_bDisableZTest)
                    {
                        // The depth test is set back to UseZBuffer, not to whatever state came
                        // before.
                        m_rd.SD.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
                    }
                    if (surfaceSeries.m_bSuppressLighting)
                    {
                        SCC(false);
                    }

                    m_rd.SD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

                    texts.AddRange(surfaceTexts);
                }
            }

            #region 3D bar series

            // Bar series come from YCD and draw together after all other series, through YDC and
            // then TDC, with the same HP-controlled culling change; they add no text items.
            List<BarSeries3D> barSeries = m_view3D.YCD();

            if (barSeries.Count > 0)
            {
                if (HP)
                {
                    m_rd.SD.SetRenderState(RenderState.CullMode, Cull.None);
                }

                YDC(barSeries);
                TDC(barSeries);

                if (HP)
                {
                    m_rd.SD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                }
            }

            #endregion 3D bar series
        }
        #endregion Draw
    }
    #endregion LightningChart Ultimate
}
