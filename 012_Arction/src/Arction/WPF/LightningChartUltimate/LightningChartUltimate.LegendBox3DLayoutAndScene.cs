/*
 * Sizes the 3D legend box and builds its entries, computes minor tick values for 3D axes, builds
 * picking rays from cursor positions, orders and draws 3D walls, uploads palette values to the
 * surface shader, and drives the main pass that renders 3D series. The legend path starts in
 * CalcLegendBox3DLayout, which calls FindMinMaxSizeSurfaceScale to measure palette value labels
 * and grows ref size accumulators shared across entries; CalcLegendFieldBounds then draws each
 * entry's icon and checkbox and adds its title to a shared list. For walls,
 * GetVisibleWallsSortedByClosestVertexDistanceToView must run before RenderWall so walls are drawn
 * farthest first. RenderSceneToGLList renders point-line and surface series in list order, then
 * all bar series together, and collects their titles into one list.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using System;
    using System.Xml.Serialization;
    using System.IO;
    using TextWriter = System.IO.TextWriter;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Axes;
    using Views;
    using Views.View2D;
    using Views.View3D;
    using Series3D;
    using Series2D;
    using Series;
    using Series.Primitives;
    using Titles;
    using Themes;
    using System.Windows.Shapes;
    using Data;
    using System.Windows;
    using System.Windows.Controls;
    using Axis2D;
    using Annotation;
    using Arction.Direct3D;
    using System.Runtime.InteropServices;
    using Arction.WPF.LightningChartUltimate.Shapes;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using Series.Indicators;
    using Fields = Arction.WPF.LightningChartUltimate.Fields;
    using Color = System.Drawing.Color;
    using Rectangle = System.Drawing.Rectangle;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Computes the size and layout for the 3D LegendBox
        /// </summary>
        void CalcLegendBox3DLayout(
            Views.View3D.LegendBox3D legendBox,
            ref int iDim1,
            ref int iDim2,
            ref int iLabelWidth,
            ref int iLabelHeight,
            ref int iLabelMinWidth1,
            ref int iLabelMinWidth2,
            ref int iLabelMinHeight,
            ref int iLabelMinHeight2,
            Series3D.SeriesBase3D seriesBase,
            ref System.Drawing.Rectangle rcBoundsTitle)
        {
            int iTempDim1;

            // Only the HorizontalLeftAlign and HorizontalRowSpan layouts count as horizontal;
            // every other layout takes the vertical branches. The flag mainly decides which
            // surface scale size is used as height further down.
            bool bLegendDir1Horizontal = legendBox.m_layout == LegendBoxLayout.HorizontalLeftAlign
                || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;

            SeriesTitle3DBase title = null;
            bool bIsSurfaceSeries = false;
            // Stays true for non-surface series, but it is only read in the surface height block,
            // so it has no effect for them.
            bool bScalePerSeries = true;

            //Surface Scale
            LegendBoxSurfaces legendBoxSurfaceScale = null;
            ValueRangePalette palette = null;
            // Never changed here; it is passed empty to GetLegendSurfaceScaleBounds.
            string strKeyString = "";

            // Only point-line, bar and surface series give a title. Any other series type leaves
            // title null, so the title size step is skipped; palette also stays null, so
            // FindMinMaxSizeSurfaceScale returns at once.
            if (seriesBase is Series3D.PointLineSeries3D)
            {
                title = ((Series3D.PointLineSeries3D)seriesBase).m_title;
            }
            else if (seriesBase is Series3D.BarSeries3D)
            {
                title = ((Series3D.BarSeries3D)seriesBase).m_title;
            }
            else if (seriesBase is Series3D.SurfaceSeries3DBase)
            {
                Series3D.SurfaceSeries3DBase surfaceSeries = (Series3D.SurfaceSeries3DBase)seriesBase;

                title = surfaceSeries.m_title;
                legendBoxSurfaceScale = legendBox.m_legendBoxSurfaceScale;
                palette = surfaceSeries.m_palette;

                // Decides whether the height of the value labels is added under the surface scale
                // in the height block.
                bScalePerSeries = PaletteUsesMultipleColors((ValueRangePalette)palette);

                bIsSurfaceSeries = true;
            }

            // The label sizes are ref accumulators, so they only grow toward the largest title
            // seen. The title position is read from the legend box's surface scale settings for
            // every series type, not only surfaces.
            if (title != null)
            {
                if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    if (iLabelWidth < rcBoundsTitle.Width)
                        iLabelWidth = rcBoundsTitle.Width;

                    if (iLabelHeight < rcBoundsTitle.Height)
                        iLabelHeight = rcBoundsTitle.Height;
                }
                else
                {
                    // When the title is not on top it is laid along the side, so width and height
                    // swap: a title measuring 80 x 14 makes the label width at least 14 and the
                    // label height at least 80.
                    if (iLabelWidth < rcBoundsTitle.Height)
                        iLabelWidth = rcBoundsTitle.Height;

                    if (iLabelHeight < rcBoundsTitle.Width)
                        iLabelHeight = rcBoundsTitle.Width;
                }
            }

            //find min/max value strings
            FindMinMaxSizeSurfaceScale(palette, seriesBase, (s, f) => m_rd.MeasureTextSizeWinforms(s, f), legendBox.m_fontValueText.m_fontWinforms, ref iLabelMinWidth1, ref iLabelMinWidth2, ref iLabelMinHeight, ref iLabelMinHeight2);

            #region dim1 width
            if (bLegendDir1Horizontal)
            {
                if (bIsSurfaceSeries)
                {
                    // For surfaces the width comes from GetLegendSurfaceScaleBounds, which
                    // receives iDim1 and rcBoundsTitle by reference and may change both.
                    GetLegendSurfaceScaleBounds(legendBox, legendBoxSurfaceScale, 4, (s, f) => m_rd.MeasureTextSizeWinforms(s, f), ref iDim1, seriesBase, palette, strKeyString, ref rcBoundsTitle);
                }
                else
                {
                    // Width is a 4 pixel start, plus 19 for a checkbox and 24 for an icon when
                    // shown, plus the label width. With both shown and a 60 pixel label: 4 + 19 +
                    // 24 + 60 = 107.
                    if (legendBox.m_bShowCheckboxes)
                        iTempDim1 = 4 + 19;
                    else
                        iTempDim1 = 4;

                    if (legendBox.m_bShowIcons)
                        iTempDim1 += 24;

                    iTempDim1 += iLabelWidth;

                    // iDim1 only ever grows, so it ends up as the widest entry seen. iDim2, by
                    // contrast, is overwritten with the title height rather than maximized.
                    if (iDim1 < iTempDim1)
                        iDim1 = iTempDim1; //minimum legend width

                    //calculate height - for now, height always equals font size (no title for that at least)
                    iDim2 = rcBoundsTitle.Height;
                }
            }
            else
            {
                // Same steps as the horizontal branch; the direction only matters later, when the
                // surface scale size is added to the height.
                if (bIsSurfaceSeries)
                {
                    GetLegendSurfaceScaleBounds(legendBox, legendBoxSurfaceScale, 4, (s, f) => m_rd.MeasureTextSizeWinforms(s, f), ref iDim1, seriesBase, palette, strKeyString, ref rcBoundsTitle);
                }
                else
                {
                    if (legendBox.m_bShowCheckboxes)
                        iTempDim1 = 4 + 19;
                    else
                        iTempDim1 = 4;

                    if (legendBox.m_bShowIcons)
                        iTempDim1 += 24;

                    iTempDim1 += iLabelWidth;

                    if (iDim1 < iTempDim1)
                        iDim1 = iTempDim1; //minimum legend width

                    //calculate height - for now, height always equals font size (no title for that atleast)
                    iDim2 = rcBoundsTitle.Height;
                }
            }
            #endregion

            #region Height (dim2)
            // Only surface series get a height computed here; other series keep the iDim2 set in
            // the width block.
            if (bIsSurfaceSeries)
            {
                //calculate height
                int iTempHeight = 4;

                // Top title height: 4, plus 19 when the label is shorter than YV, otherwise the
                // label height + 4, plus the scale size + 4, plus the value label height for
                // multicolor palettes. Example with a 20 pixel label not below YV, a 30 pixel
                // scale and 13 pixel values: 4 + 24 + 34 + 13 = 75.
                if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    if (iLabelHeight < YV) //if title is too small, then use min height
                        iTempHeight += 19;
                    else
                        iTempHeight += iLabelHeight + 4;

                    // Horizontal layouts take the scale's m_iScaleSizeDim2 as its height; vertical
                    // layouts take m_iScaleSizeDim1.
                    if (bLegendDir1Horizontal)
                        iTempHeight += legendBoxSurfaceScale.m_iScaleSizeDim2 + 4;
                    else
                        iTempHeight += legendBoxSurfaceScale.m_iScaleSizeDim1 + 4;

                    if (bScalePerSeries)
                        iTempHeight += iLabelMinHeight2;

                    //set height
                    if (iDim2 < iTempHeight)
                        iDim2 = iTempHeight;
                }
                else //title vertical on the side
                {
                    // A side title always reserves YV here, whatever the label height.
                    iTempHeight += YV; //if title is too small, then use min height

                    //surfaceScale dimension (horizontal or vertical layout)
                    int iTempScaleHeight = 0;
                    if (bLegendDir1Horizontal)
                        iTempScaleHeight = legendBoxSurfaceScale.m_iScaleSizeDim2;
                    else
                        iTempScaleHeight = legendBoxSurfaceScale.m_iScaleSizeDim1;

                    // The rotated title runs along the scale, so the longer of the two sets the
                    // height. A 90 pixel title beside a 60 pixel scale adds 94.
                    if (iTempScaleHeight < rcBoundsTitle.Width)
                        iTempHeight += rcBoundsTitle.Width + 4;
                    else
                        iTempHeight += iTempScaleHeight + 4;

                    // Unlike the top-title branch, this branch adds 4 extra pixels after the value
                    // labels.
                    if (bScalePerSeries)
                        iTempHeight += iLabelMinHeight2 + 4;

                    //set height
                    if (iDim2 < iTempHeight)
                        iDim2 = iTempHeight;
                }
            }
            #endregion
        }

        /// <summary>
        /// Finds the min/max size of surface scale
        /// </summary>
        void FindMinMaxSizeSurfaceScale(ValueRangePalette palette, object objectValueRange, Func<string, Font, Rectangle> GetTextSizeFunction, Font mFontWinforms, ref int iMinWidth1, ref int iMinWidth2, ref int iMinHeight, ref int iMinHeight2)
        {
            // With no palette or no sorted steps, all ref values keep their incoming values.
            if (palette == null || palette.m_listSortedSteps.Count <= 0)
                return;

            // Formatting depends on the object passed in, here the series, through
            // ConvertPaletteValueToString.
            string minValueString = ConvertPaletteValueToString(objectValueRange, palette.m_dMinValue);

            Rectangle bounds1 = GetTextSizeFunction(minValueString, mFontWinforms);

            // The min label's width feeds iMinWidth1 and the max label's width feeds iMinWidth2.
            // Heights from every measured string go into iMinHeight2.
            if (iMinWidth1 < bounds1.Width)
                iMinWidth1 = bounds1.Width;

            if (iMinHeight2 < bounds1.Height)
                iMinHeight2 = bounds1.Height;

            //check for max value string

            int paletteStepsCount = palette.m_listSortedSteps.Count;

            if (0 < paletteStepsCount)
            {
                // The top of the scale is the upper bound of the last sorted step, not a separate
                // maximum field.
                string maxValueString = ConvertPaletteValueToString(objectValueRange, palette.m_listSortedSteps[paletteStepsCount - 1].m_dMaxValue);
                Rectangle bounds2 = GetTextSizeFunction(maxValueString, mFontWinforms);

                if (iMinWidth2 < bounds2.Width)
                    iMinWidth2 = bounds2.Width;

                if (iMinHeight2 < bounds2.Height)
                    iMinHeight2 = bounds2.Height;

                //single value scale title
                for (int i = 0; i < paletteStepsCount; i++)
                {
                    string valueString = ConvertPaletteValueToString(objectValueRange, palette.m_listSortedSteps[i].m_dMaxValue);
                    Rectangle bounds = GetTextSizeFunction(valueString, mFontWinforms);

                    if (iMinHeight < bounds.Width)
                        iMinHeight = bounds.Width;

                    if (iMinHeight2 < bounds.Height)
                        iMinHeight2 = bounds.Height;
                }
            }
        }

        /// <summary>
        /// Creates the fill of a surface scale step
        /// </summary>
        static Fill CreateSurfaceScaleFill(SurfaceFillStyle fillStyle, ValueRangePalette palette, List<PaletteStep> steps, Color colorTone, int iStepIndex, bool bHorizontal, bool bReversed)
        {
            // The fill is created with no owner node.
            Fill fill = new Fill((IChartNode)null);

            // Paletted style needs iStepIndex to be a valid index into steps when steps is not
            // empty.
            if (fillStyle == SurfaceFillStyle.Paletted)
            {
                // With no steps at all the step is drawn fully transparent.
                if (steps == null || steps.Count < 1)
                {
                    fill.m_color = Color.Transparent;
                    fill.m_colorGradient = fill.m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else if (palette.m_type == PaletteType.Uniform || steps.Count < 2 || iStepIndex == 0)
                {
                    fill.m_color = steps[iStepIndex].m_color;
                    fill.m_colorGradient = steps[iStepIndex].m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else
                {
                    // Otherwise the step blends from the previous step's color to its own. With
                    // steps red, yellow and green, index 2 runs from yellow to green.
                    fill.m_color = steps[iStepIndex - 1].m_color;
                    fill.m_colorGradient = steps[iStepIndex].m_color;

                    // Horizontal scales use 0 degrees; vertical scales use 90, or 270 when
                    // reversed, so the gradient follows the scale direction.
                    if (bHorizontal)
                        fill.m_dGradientDirection = 0.0;
                    else
                        fill.m_dGradientDirection = bReversed ? 270 : 90;

                    fill.m_enumGradientFillType = GradientFill.Linear;
                }

                fill.m_enumStyle = RectFillStyle.ColorOnly;
            }
            else if (fillStyle == SurfaceFillStyle.Toned)
            {
                // Toned style fills every step with the same solid tone color.
                fill.m_color = colorTone;
                fill.m_colorGradient = colorTone;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
            }
            else if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                // This style uses a fixed red-to-violet linear gradient. Its direction is 90
                // degrees for horizontal scales and 0 for vertical ones, the opposite of the
                // paletted case.
                fill.m_color = Color.Red;
                fill.m_colorGradient = Color.Violet;

                if (bHorizontal)
                    fill.m_dGradientDirection = 90.0;
                else
                    fill.m_dGradientDirection = 0.0;

                fill.m_enumGradientFillType = GradientFill.Linear;
            }
            else if (fillStyle == SurfaceFillStyle.None)
            {
                // Only the style is set; the colors keep the Fill defaults.
                fill.m_enumStyle = RectFillStyle.None;
            }

            return fill;
        }

        /// <summary>
        /// Draws the icon and check-box of a legend box entry and adds its title
        /// </summary>
        void CalcLegendFieldBounds(
            Views.LegendBoxBase legendBox,
            object objectRef,
            string text,
            Color colorText,
            Font font,
            int iCheckBoxX,
            int iCheckBoxY,
            int iCheckWidth,
            int iIconX,
            int iIconY,
            int iIconWidth,
            int iIconHeight,
            int iLabelX,
            int iLabelY,
            bool bAddCheckBoxes,
            ref System.Collections.Generic.List<LegendBox.GlyphTitle3D> legendTitles)
        {
            Series3D.SeriesBase3D seriesBase;

            // Icons are drawn only when the legend shows icons and the entry is a 3D series.
            if (legendBox.m_bShowIcons && (objectRef is Series3D.SeriesBase3D))
            {
                seriesBase = (Series3D.SeriesBase3D)objectRef;

                if (seriesBase is Series3D.BarSeries3D)
                {
                    // The icon is cached on the series and rebuilt only when missing or when the
                    // legend box is flagged modified. The bar icon is centered horizontally:
                    // iIconX 10 with width 20 gives x = 20.
                    if (seriesBase.m_legendIcon == null || legendBox.m_bModified)
                    {
                        seriesBase.m_legendIcon = m_rd.BoxIcon(new PointFloat((float)iIconX + iIconWidth / 2.0f, (float)iIconY),
                            new Arction.WPF.LightningChartUltimate.SizeFloat((float)iIconWidth, (float)iIconHeight), ((Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D)seriesBase).m_shape,
                            ConversionRoutines.ConvertToDrawingColor(seriesBase.m_material.DiffuseColor));
                    }
                    m_rd.DrawLegendItem(seriesBase.m_legendIcon);
                }
                if (seriesBase is Series3D.PointLineSeries3D)
                {
                    Series3D.PointLineSeries3D pointLineSeries3D = (Series3D.PointLineSeries3D)seriesBase;

                    // Points and lines each have their own cached icon, so a series may draw one,
                    // both or neither.
                    if (pointLineSeries3D.m_bPointsVisible)
                    {
                        if (pointLineSeries3D.m_legendPointIcon == null || legendBox.m_bModified)
                        {
                            Arction.WPF.LightningChartUltimate.Views.View3D.PointStyle3D pointStyle3D = new Views.View3D.PointStyle3D();
                            pointStyle3D.m_size = new SizeFloatXYZ((float)iIconWidth, (float)iIconHeight, 0.0f);
                            pointStyle3D.m_shape = pointLineSeries3D.m_pointStyle.m_shape;
                            pointLineSeries3D.m_legendPointIcon = m_rd.BoxIcon3D(new PointFloat((float)iIconX + iIconWidth / 2, (float)iIconY),
                                pointStyle3D, ConversionRoutines.ConvertToDrawingColor(seriesBase.m_material.DiffuseColor));
                        }
                        m_rd.DrawLegendItem(pointLineSeries3D.m_legendPointIcon);
                    }

                    if (pointLineSeries3D.m_bLineVisible)
                    {
                        if (pointLineSeries3D.m_legendLineIcon == null || legendBox.m_bModified)
                        {
                            // The series' joint mitering is forced to Mitered only while the icon
                            // polyline is built, then put back, so the series' own line drawing
                            // keeps its setting.
                            LineJointMitering jointMitering = pointLineSeries3D.m_lineStyle.m_enumJointMitering;
                            pointLineSeries3D.m_lineStyle.m_enumJointMitering = Arction.WPF.LightningChartUltimate.LineJointMitering.Mitered;
                            // The line icon is a horizontal segment spanning the icon width at
                            // iIconY.
                            pointLineSeries3D.m_legendLineIcon = m_rd.CreateGLPolyLine(new PointFloat[] {
                            new PointFloat((float)iIconX, (float)iIconY),
                            new PointFloat((float)iIconX + iIconWidth, (float)iIconY)}
                            , false, pointLineSeries3D.m_lineStyle, true, false);
                            pointLineSeries3D.m_lineStyle.m_enumJointMitering = jointMitering;
                        }
                        m_rd.DrawLegendItem(pointLineSeries3D.m_legendLineIcon);
                    }
                }
            }

            // From here on objectRef is used as a SeriesBase3D whether or not icons were drawn, so
            // callers must pass a 3D series.
            seriesBase = objectRef as Series3D.SeriesBase3D;
            // The label size is measured only once, while the rectangle is still empty. Later
            // calls move it to the new label position but keep the first measured size.
            if (seriesBase.m_legendBounds.m_rectLabel == Rectangle.Empty) //during the first frame the sizes are not measured
            {
                seriesBase.m_legendBounds.m_rectLabel = m_rd.MeasureTextSizeWinforms(text, font); //pre-calc for proper positioning
            }

            seriesBase.m_legendBounds.m_rectLabel.X = iLabelX;
            seriesBase.m_legendBounds.m_rectLabel.Y = iLabelY;

            RectangleF rcTextBounds = RectangleF.Empty;

            //highlight
            if ((seriesBase.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) ||
                seriesBase.m_bHighlighted)
            {
                // The highlight color replaces the text color when the mouse is over the series
                // and the legend highlights on mouse over, or when the series is flagged
                // highlighted.
                colorText = legendBox.m_colorHighlightSeriesTitle;
            }

            // The title is appended to the caller's shared list rather than drawn here. It is
            // attached to the view's 3D legend box instead of the legendBox parameter, and
            // rcTextBounds is passed by ref to the GlyphTitle3D constructor.
            legendTitles.Add(new LegendBox.GlyphTitle3D(this.m_view3D.m_legendBox3D, null, text, new PointFloat((float)iLabelX, (float)iLabelY), font, colorText,
                Alignment.Far, Alignment.Far, 0.0, ref rcTextBounds));

            // The checkbox rectangle is stored on the series' legend bounds so other code can
            // locate it.
            if (bAddCheckBoxes)
            {
                bool bVisible = false;

                //get visibility value
                if (objectRef is Series3D.SeriesBase3D)
                {
                    bVisible = (objectRef as Series3D.SeriesBase3D).m_bVisible;
                    (objectRef as Series3D.SeriesBase3D).m_legendBounds.m_rectCheckBox = new Rectangle(iCheckBoxX, iCheckBoxY, iCheckWidth, iCheckWidth);
                }

                // The box is drawn checked when the series is visible, with the colors of the
                // view's 3D legend box.
                m_rd.DrawCheckbox(iCheckBoxX, iCheckBoxY, iCheckWidth, 2, bVisible, m_view3D.m_legendBox3D.m_colorCheckBox, m_view3D.m_legendBox3D.m_colorCheckMark);
            }
        }

        /// <summary>
        /// Returns an array of minor tick values between the given major values,
        /// before the first one and after the last one, within the axis range.
        /// </summary>
        double[] GetMinorScaleTicksArray(double[] dArrMajorValues, Arction.WPF.LightningChartUltimate.Axes.Axis3DBase axisRange)
        {
            // Null input, or fewer than two major values, gives an empty array.
            if (dArrMajorValues == null)
                return new double[0];

            int iMajor = dArrMajorValues.Length;

            if (iMajor < 2)
                return new double[0]; //at least min and max has to be there

            // Capacity is minor divisions per major interval plus two outer runs. For majors 0, 10
            // and 20 with 5 divisions: 2 * 5 + 2 * 5 = 20.
            int iSize = (iMajor - 1) * axisRange.m_iMinorDivCount + (2 * axisRange.m_iMinorDivCount);

            double[] minorValues = new double[iSize];

            int iPos = 0;

            double dTempValue;
            double dDim;
            double dMinorValueOffset = 0.0;

            //1. fill minor ticks between all major ticks
            for (int i = 0; i < iMajor - 1; i++)
            {
                // Each interval contributes m_iMinorDivCount values starting at j = 0, so the
                // lower major value itself is included. For 0..10 with 5 divisions: 0, 2, 4, 6, 8.
                dTempValue = dArrMajorValues[i];
                dDim = dArrMajorValues[i + 1] - dTempValue;

                dMinorValueOffset = dDim / axisRange.m_iMinorDivCount;

                for (int j = 0; j < axisRange.m_iMinorDivCount; j++)
                {
                    dTempValue = dArrMajorValues[i] + (j * dMinorValueOffset);

                    minorValues[iPos] = dTempValue;
                    iPos++;
                }
            }

            //2. fill minor ticks from left

            if (axisRange.m_scaleType == ScaleType.Logarithmic)
                dMinorValueOffset = dArrMajorValues[0] / axisRange.m_iMinorDivCount;
            else
                dMinorValueOffset = (dArrMajorValues[1] - dArrMajorValues[0]) / axisRange.m_iMinorDivCount;

            // Below the first major the spacing is the first interval divided by the division
            // count, or the first major divided by the count on a logarithmic scale. Values step
            // downward and are kept only while at or above the axis minimum: first major 0,
            // spacing 2 and minimum -5 give -2 and -4.
            for (int j = 0; j < axisRange.m_iMinorDivCount; j++)
            {
                dTempValue = dArrMajorValues[0] - dMinorValueOffset - (j * dMinorValueOffset);

                if (dTempValue >= axisRange.m_dMinimum)
                {
                    minorValues[iPos] = dTempValue;
                    iPos++;
                }
            }

            //3. fill minor ticks from right
            if (axisRange.m_scaleType == ScaleType.Logarithmic)
                dMinorValueOffset = dArrMajorValues[iMajor - 1] * axisRange.m_dLogBase / axisRange.m_iMinorDivCount;
            else
                dMinorValueOffset = (dArrMajorValues[iMajor - 1] - dArrMajorValues[iMajor - 2]) / axisRange.m_iMinorDivCount;

            // Above the last major the loop starts at j = 0, so the last major value itself comes
            // first. Values are kept only while at or below the axis maximum: last major 20,
            // spacing 2 and maximum 25 give 20, 22 and 24.
            for (int j = 0; j < axisRange.m_iMinorDivCount; j++)
            {
                dTempValue = dArrMajorValues[iMajor - 1] + (j * dMinorValueOffset);
                if (dTempValue <= axisRange.m_dMaximum)
                {
                    minorValues[iPos] = dTempValue;
                    iPos++;
                }
            }

            // Shrinks the array to the number of values actually written.
            if (iPos < iSize * 2)
                Array.Resize<double>(ref minorValues, iPos);

            return minorValues;
        }

        /// <summary>
        /// Creates a ray corresponding to the cursor position
        /// </summary>
        internal SharpDX.Ray CreateRayFromCursor(SharpDX.Vector2 point)
        {
            // The same screen point is taken at depth 0 and depth 1, the ends of the 0..1 depth
            // range used in Unproject below.
            SharpDX.Vector3 vectorSource = new SharpDX.Vector3(point.X, point.Y, 0f);
            SharpDX.Vector3 vectorTarget = new SharpDX.Vector3(point.X, point.Y, 1f);

            // The viewport starts at (0, 0) and is SZ by RZ in size; multiplying by Identity
            // leaves the camera's projection-view matrix unchanged.
            SharpDX.Vector3 unprojectedSource = SharpDX.Vector3.Unproject(vectorSource, 0, 0, SZ, RZ, 0f, 1f, SharpDX.Matrix.Identity * VY.m_camera.m_matrixProjectionAndView);
            SharpDX.Vector3 unprojectedTarget = SharpDX.Vector3.Unproject(vectorTarget, 0, 0, SZ, RZ, 0f, 1f, SharpDX.Matrix.Identity * VY.m_camera.m_matrixProjectionAndView);

            // The direction runs from the near point to the far point and is not normalized, so
            // its length equals the distance between them.
            return new SharpDX.Ray(unprojectedSource, unprojectedTarget - unprojectedSource);
        }

        /// <summary>
        /// Creates a ray from cursor with adjusted projection matrix used by surface grid
        /// </summary>
        internal SharpDX.Ray CreateRayFromCursorMore(SharpDX.Vector2 point, SharpDX.Matrix matrixWorld, SharpDX.Matrix matrixProjection)
        {
            float iWidth = SZ;
            float iHeight = RZ;

            float X = matrixProjection[0, 0];
            float Y = matrixProjection[1, 1];

            // Converts the pixel to normalized device coordinates, with y flipped, then divides by
            // the projection's scale terms to get a view-space direction at z = 1. With width 800
            // and x 600: 2 * 600 / 800 - 1 = 0.5, divided by the [0, 0] element.
            float dirX = ((2.0f * point.X / iWidth) - 1f) / X;
            float dirY = (((-2.0f * point.Y) / iHeight) + 1f) / Y;

            SharpDX.Vector3 origin = new SharpDX.Vector3();
            SharpDX.Vector3 dir = new SharpDX.Vector3();

            SharpDX.Vector3 myDirection = new SharpDX.Vector3(0, 0, 0);
            SharpDX.Vector3 myPoint = new SharpDX.Vector3(dirX, dirY, 1f); //point end
            SharpDX.Matrix invertedMatrixWorld = SharpDX.Matrix.Invert(matrixWorld);

            // The origin is the view-space origin mapped through the inverse of matrixWorld. The
            // direction uses TransformNormal, which ignores translation, and is normalized, giving
            // a unit ray in the space before matrixWorld.
            origin = SharpDX.Vector3.TransformCoordinate(myDirection, invertedMatrixWorld); //point start
            dir = SharpDX.Vector3.TransformNormal(myPoint, invertedMatrixWorld);
            dir.Normalize();

            SharpDX.Ray ray = new SharpDX.Ray(origin, dir);
            return ray;
        }

        /// <summary>
        /// Sorts visible walls from the farthest to the nearest.
        /// </summary>
        System.Collections.Generic.List<WallBase> GetVisibleWallsSortedByClosestVertexDistanceToView(System.Collections.Generic.List<WallBase> walls, float fDrawTime)
        {
            SharpDX.Vector3 viewPos = m_view3D.m_camera.m_viewPosition;

            //1. calculate dist^2 from view position to the nearest vertex of each wall
            foreach (WallBase wall in walls)
            {
                // The mesh must exist before its vertices can be read, so dirty or missing
                // geometry is rebuilt first.
                if (wall.m_bGeometryDirty || wall.m_meshWall == null)
                    wall.CreateGeometry(); //generate actual wall mesh

                Vertex3D[] vertices = wall.m_meshWall.Vertices;
                int vertexsCount = vertices.Length;

                // Reset on every call, then lowered to the squared distance of the wall's nearest
                // vertex. Squared values avoid a square root and sort in the same order.
                wall.m_fClosestDistanceSquared = float.MaxValue;
                for (int j = 0; j < vertexsCount; j++)
                {
                    float distSquared = SharpDX.Vector3.DistanceSquared(viewPos, vertices[j].Position); //distance only for closest positions

                    if (distSquared < wall.m_fClosestDistanceSquared)
                        wall.m_fClosestDistanceSquared = distSquared;
                }
            }

            //2. filter off invisible walls and sort the rest by distance in descending order
            List<WallBase> visibleWalls = new List<WallBase>();

            // Distances are computed for all walls, but walls hidden from the camera position are
            // left out of the result.
            foreach (WallBase wall in walls)
            {
                if (!wall.IsHiddenFrom(viewPos))
                {
                    visibleWalls.Add(wall);
                }
            }

            Comparison<WallBase> compare = new Comparison<WallBase>(CompareWallDistancesSquared);
            // The sort is descending, so the farthest wall comes first and nearer walls are drawn
            // later over it. List.Sort is not stable, so walls at equal distance may come back in
            // any order.
            visibleWalls.Sort(compare);

            return visibleWalls;
        }

        /// <summary>
        /// Returns -1 when a is farther, placing it before b: distances 9 and 4 give -1.
        /// </summary>
        static int CompareWallDistancesSquared(WallBase a, WallBase b)
        {
            if (a.m_fClosestDistanceSquared > b.m_fClosestDistanceSquared)
            {
                return -1;
            }
            else if (a.m_fClosestDistanceSquared == b.m_fClosestDistanceSquared)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Renders a wall.
        /// </summary>
        void RenderWall(WallBase wall)
        {
            // Invisible walls skip everything, including the geometry rebuild.
            if (wall.m_bVisible)
            {
                //regenerate geometry when needed
                if (wall.m_bGeometryDirty)
                {
                    //restore references if necessary
                    if (wall.m_ownerChart == null || wall.m_ownerView == null)
                        wall.SetSubNodeOwners(this.m_view3D);

                    // Only dirty geometry is rebuilt. Before that, owner references are set from
                    // m_view3D if either one is missing.
                    wall.CreateGeometry();
                }

                //1. Render
                this.m_rd.m_device.Material = wall.m_material.m_d3dMaterial; //base layer

                // Specular lighting and the view's ambient color are active only for the wall's
                // base mesh.
                this.m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.SpecularEnable, true);
                this.m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.Ambient, m_view3D.m_ambientColor.ToArgb());
                m_rd.DrawGLTriangleMesh(wall.m_meshWall);

                //Restore internal state
                m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.SpecularEnable, false);
                m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.Ambient, Color.Black.ToArgb()); //we are using this as a previous state

                // The default material is restored so the grid meshes and later draws do not use
                // the wall's material.
                this.m_rd.m_device.Material = m_view3D.m_materialDefault;

                //2. draw grids separately
                if (wall.m_meshGrid1 != null)
                {
                    // Each of the four grid meshes is optional and is drawn after the base mesh
                    // with the default material.
                    m_rd.DrawGLTriangleMesh(wall.m_meshGrid1);
                }
                if (wall.m_meshGrid2 != null)
                {
                    m_rd.DrawGLTriangleMesh(wall.m_meshGrid2);
                }
                if (wall.m_meshGrid3 != null)
                {
                    m_rd.DrawGLTriangleMesh(wall.m_meshGrid3);
                }
                if (wall.m_meshGrid4 != null)
                {
                    m_rd.DrawGLTriangleMesh(wall.m_meshGrid4);
                }
            }
        }

        /// <summary>
        /// Resolves the palette and updates uniform values for the palette shader
        /// </summary>
        void ResolvePaletteUniforms(ValueRangePalette palette)
        {
            //prepare uniform values for palette shader

            int idx = 0;

            // Steps are re-resolved whenever the resolved list and the step list differ in length.
            if (palette.m_listResolvedSteps.Count != palette.m_listSteps.Count)
                palette.ResolveSteps(); //rebuild palette to avoid errors, because count of steps is different

            int tempCount = palette.m_listResolvedSteps.Count;

            // Each resolved step i sets two effect variables built from its index, for example
            // "paletteVal_X2_" and "paletteCol_X2_" for i = 2: its upper bound as a float and its
            // color.
            for (int i = 0; i < tempCount; i++)
            {
                m_rd.m_fxSurfaceCustomPalette.SetValue("paletteVal_X" + i.ToString() + "_", (float)palette.m_listResolvedSteps[i].m_dMaxValue);
                m_rd.m_fxSurfaceCustomPalette.SetValue<SharpDX.Color4>("paletteCol_X" + i.ToString() + "_", new SharpDX.Color4(palette.m_listResolvedSteps[i].m_color));

                idx++;
            }

            // paletteIdx is set to the number of steps written. CommitChanges applies all the
            // changed values to the effect.
            m_rd.m_fxSurfaceCustomPalette.SetValue("paletteIdx", idx);
            m_rd.m_fxSurfaceCustomPalette.CommitChanges();
        }

        /// <summary>
        /// Uploads the surface's resolved palette only for paletted wireframe or dot modes:
        /// WireframePaletted for waterfalls, and DotsPaletted or WireframePaletted for surface
        /// grids and meshes. In any other case the effect variables are left as they were. Unlike
        /// ResolvePaletteUniforms, this does not re-resolve the steps.
        /// </summary>
        void ResolveWaterfallPaletteUniforms(Series3D.SurfaceSeries3DBase surface)
        {
            int idx = 0;
            bool multipleColors = false;

            //determine whether to resolve palette values
            if (surface is Series3D.WaterfallSeries3D)
            {
                WaterfallWireframeType? wt = (surface as Series3D.WaterfallSeries3D)?.WireframeType;

                if (wt == WaterfallWireframeType.WireframePaletted)
                {
                    multipleColors = true;
                }
            }
            else if (surface is Series3D.SurfaceGridSeries3D)
            {
                SurfaceWireframeType? wt = (surface as Series3D.SurfaceGridSeries3D)?.WireframeType;

                if (wt == SurfaceWireframeType.DotsPaletted || wt == SurfaceWireframeType.WireframePaletted)
                {
                    multipleColors = true;
                }
            }
            else if (surface is Series3D.SurfaceMeshSeries3D)
            {
                SurfaceWireframeType? wt = (surface as Series3D.SurfaceMeshSeries3D)?.WireframeType;

                if (wt == SurfaceWireframeType.DotsPaletted || wt == SurfaceWireframeType.WireframePaletted)
                {
                    multipleColors = true;
                }
            }

            if(multipleColors)
            {
                int tempCount = surface.m_palette.m_listResolvedSteps.Count;

                for (int i = 0; i < tempCount; i++)
                {
                    m_rd.m_fxSurfaceCustomPalette.SetValue("paletteVal_X" + i.ToString() + "_", (float)surface.m_palette.m_listResolvedSteps[i].m_dMaxValue);
                    m_rd.m_fxSurfaceCustomPalette.SetValue<SharpDX.Color4>("paletteCol_X" + i.ToString() + "_", new SharpDX.Color4(surface.m_palette.m_listResolvedSteps[i].m_color));

                    idx++;
                }

                m_rd.m_fxSurfaceCustomPalette.SetValue("paletteIdx", idx);
                m_rd.m_fxSurfaceCustomPalette.CommitChanges();
            }
        }

        /// <summary>
        /// Renders the scene's complete object list.
        /// </summary>
        void RenderSceneToGLList(out List<LegendBox.GlyphTitle3D> titles)
        {
            // Only point-line and surface series are handled in this loop; bar series are drawn
            // together after it, and any other series type is skipped.
            System.Collections.Generic.List<Series3D.SeriesBase3D> series = m_view3D.GetAll3DSeries();

            titles = new List<LegendBox.GlyphTitle3D>();

            foreach (var obj in series)
            {
                #region 3DPointLineSeries
                if (obj is Series3D.PointLineSeries3D)
                {
                    // When JY is set, back-face culling is turned off for point-line series and
                    // set back to counterclockwise afterwards.
                    if (JY)
                        m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.None);

                    List<LegendBox.GlyphTitle3D> titles2;
                    RenderScenePointLine3D(obj as Series3D.PointLineSeries3D, out titles2);

                    titles.AddRange(titles2);

                    if (JY)
                        m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
                }
                #endregion

                #region 3DSurfaceX
                else if (obj is Series3D.SurfaceSeries3DBase)
                {
                    List<LegendBox.GlyphTitle3D> titles2;

                    // Surfaces are always drawn with culling off, and culling goes back to
                    // counterclockwise after each one.
                    m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.None);

                    // Without the custom palette effect, an error is raised but rendering
                    // continues, after the lights are set up again and the view and projection
                    // transforms are reapplied.
                    if (m_rd.m_fxSurfaceCustomPalette == null)
                    {
                        this.RaiseOperationError(ErrorType.ShaderModel3NotSupported, this, "", "", false);
                        m_rd.SetupAllLights(m_view3D.m_listLights, m_view3D.m_camera.m_viewPosition);

                        //Surface rendering need to set these as most likely this is done already before rendering surfaces and above call will destroy these settings
                        m_rd.m_device.SetTransform(SharpDX.Direct3D9.TransformState.View, m_view3D.m_camera.m_matrixView);
                        m_rd.m_device.SetTransform(SharpDX.Direct3D9.TransformState.Projection, m_view3D.m_camera.m_matrixProjection);
                    }

                    Series3D.SurfaceSeries3DBase surfaceSeries = obj as Series3D.SurfaceSeries3DBase;

                    // The depth test and lighting switches wrap only the surface draw. The depth
                    // test is always restored to UseZBuffer, whatever the state was before.
                    if (surfaceSeries.m_bDisableZTest)
                    {
                        //Disable depth checking. Surface will be always drawn independently to other objects.
                        m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.DontUseZBuffer);
                    }

                    if (surfaceSeries.m_bSuppressLighting)
                    {
                        // Disable lighting.
                        SuppressLighting(true);
                    }

                    this.RenderSceneSurfacesToGLList(surfaceSeries, out titles2);

                    if (surfaceSeries.m_bDisableZTest)
                    {
                        m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, SharpDX.Direct3D9.ZBufferType.UseZBuffer);
                    }

                    if (surfaceSeries.m_bSuppressLighting)
                    {
                        // Enable lighting.
                        SuppressLighting(false);
                    }

                    m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
                    titles.AddRange(titles2);
                }
                #endregion
            }

            #region 3DBarSeries
            // Bars are drawn as one group after all other series: the opaque pass runs before the
            // transparent pass, with the same JY culling switch as point-line series. This step
            // adds no titles.
            System.Collections.Generic.List<Series3D.BarSeries3D> barSeriesList = m_view3D.GetBarSeries3D();

            if (barSeriesList.Count > 0)
            {
                //Render bars.
                if (JY)
                    m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.None);

                RenderSceneBars3D(barSeriesList);

                RenderSceneBarsTransparent(barSeriesList);
                if (JY)
                    m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
            }
            #endregion
        }
    }
}
