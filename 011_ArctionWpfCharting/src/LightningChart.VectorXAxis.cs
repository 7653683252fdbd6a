/*
 * Draws one horizontal chart axis for the current frame and queues its text. The method first
 * derives the axis line's pixel row, where the major and minor ticks start and end, and where
 * labels sit. It then maps each tick value to a pixel column and stores two points per tick in
 * tickXLocations. That one array feeds label placement, alternating grid strips, major grid lines
 * and major tick marks. Labels and titles are added to caller-owned batch lists rather than drawn
 * here. The grid, axis bar and ticks go to wtenx, clipped to the scale-break area when sbreak is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using VisualElement = System.Windows.UIElement;
using System.Windows.Markup;
using Arction.RenderingDefinitions;

using Path = System.IO.Path;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Markup.Primitives;
using Arction.RenderingEngine;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Policy;
using System.Windows.Media.Media3D;
using Arction.Wpf.Charting.Views.View3D;
using RectangleD = Arction.RenderingDefinitions.RectangleRD;
using RenderLinePattern = Arction.RenderingDefinitions.LinePattern;
using RenderLineAntialias = Arction.RenderingDefinitions.LineAntialias;
using RenderLineJointMitering = Arction.RenderingDefinitions.LineJointMitering;
using RenderDirection = Arction.RenderingDefinitions.Direction;
using RenderAlignment = Arction.RenderingDefinitions.Alignment;
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// gridStripIndex 0 takes labels and tick values from cjlzr.nwegm and nwegk; any other
        /// index uses nwegn and nwegl. bLabels, bGrid and bTitles each gate their own drawing stage
        /// independently. lBatchTD and lBatchTitleTD are appended to and never cleared here, so
        /// they may already hold items from earlier calls.
        /// </summary>
        private void m_DrawAxisX(Arction.Wpf.Charting.Axes.AxisX axisX, int gridStripIndex, int axisIndex, float y, float heigth, int gridAxisIndex, double min, double max, bool negative, bool bMajor, bool bLabels, bool bGrid, bool bTitles, ref List<BatchTextDrawItem> lBatchTD, ref List<BatchTextDrawItem> lBatchTitleTD, ref List<BatchTextDrawItem> lBatchUnitsTD, fxplx sbreak = null)
        {
            // An invisible axis returns before cjmag or cjlym are updated and before anything is
            // added to the batches.
            if (!axisX.m_bVisible)
                return;

            AxisLayout layout = this.m_viewXY.m_axisLayout;

            XAxisAutoPlacement autoPosition = XAxisAutoPlacement.Off;
            if (layout != null)
                autoPosition = layout.m_XAxisAutoPlacement;
            // With auto placement off, the row is y plus a percentage of the height, truncated to
            // a whole pixel. For example, y 50, heigth 400 and 100 percent give 450. Any other
            // placement mode puts the axis one pixel above y.
            float fPixelFirstAxis = (int)(autoPosition == XAxisAutoPlacement.Off ? y + (float)(axisX.m_dPositionInPercents / 100 * heigth) : y - 1);

            double[] dAxisTickValues = null;
            bool[] bHasTickLabel = null;
            double[] dTickPointToPixelConversionInfo = null;
            int[] tickDivisionValues = null;

            int majorLineLength = 0;
            int minorLineLength = 0;
            // The label gap is truncated to whole pixels, so a gap of 3.7 becomes 3.
            int labelGap = (int)axisX.m_dLabelTickGap;
            int tickOutsideOffset = 0;
            double dCustomMajorFieldThickness = 0;

            // Only the custom-tick path fills bHasTickLabel, dTickPointToPixelConversionInfo,
            // tickDivisionValues and the custom field thickness. With custom ticks off they stay
            // null or zero, and later reads of them sit behind m_bCustomTicksEnabled checks.
            if (axisX.m_bCustomTicksEnabled)
                dAxisTickValues = axisX.cuiks(min, max, ref bHasTickLabel, ref dTickPointToPixelConversionInfo, ref tickDivisionValues, bGrid, bLabels, ref dCustomMajorFieldThickness);

            // tick marks
            if (axisX.m_majorTickStyle != null)
            {
                // With custom ticks, the major tick length comes from the field thickness that
                // cuiks reports, not from the tick style.
                if (axisX.m_bCustomTicksEnabled)
                {
                    // Ensure that enough space is left for custom ticks and their labels.
                    majorLineLength = (int)dCustomMajorFieldThickness;
                }
                else
                    majorLineLength = axisX.m_majorTickStyle.m_iLineLength;
            }

            // A null minor style leaves minorLineLength at 0, so minor tick start and end rows
            // coincide.
            if (axisX.m_minorTickStyle != null)
                minorLineLength = axisX.m_minorTickStyle.m_iLineLength;

            // Avoid tick and axis overlapping
            if (axisX.m_enumAlignment == AlignmentVertical.Top)
                tickOutsideOffset = (int)-axisX.m_dAxisThickness;
            else if (axisX.m_enumAlignment == AlignmentVertical.Center)
                tickOutsideOffset = (int)(-axisX.m_dAxisThickness / 2);

            // cjmag records the horizontal extent of the plot area between the margins wtemx and
            // wtemz inside width wtefr.
            axisX.cjmag.X = wtemx;
            axisX.cjmag.Width = wtefr - wtemx - wtemz;

            // With labels, the height counts the axis thickness, a gap on each side of the label
            // and cjlxf. For example, 2 + 2*3 + 12 = 20. Without labels it is the thickness plus
            // one gap.
            if (axisX.m_bLabelsVisible)
                axisX.cjmag.Height = (int)(axisX.m_dAxisThickness + 2 * axisX.m_dLabelTickGap + axisX.cjlxf);
            else
                axisX.cjmag.Height = (int)(axisX.m_dAxisThickness + axisX.m_dLabelTickGap);

            // Long ticks can outgrow the label field, so the height is raised to the longer tick
            // length. A major length of 25 turns the 20 above into 25.
            axisX.cjmag.Height = Math.Max(axisX.cjmag.Height, majorLineLength);
            axisX.cjmag.Height = Math.Max(axisX.cjmag.Height, minorLineLength);

            // fAxisIntersection is the row where major tick lines start. Far alignment, the
            // default here, starts them at the axis row plus the outside offset.
            float fAxisIntersection = fPixelFirstAxis + tickOutsideOffset;

            if (axisX.m_majorTickStyle != null)
            {
                // Center places the tick's midpoint on the middle of the axis bar. Near makes the
                // tick end at the bar's lower edge. For example, axis row 450, length 8, thickness
                // 2 and Bottom alignment give 450 - 4 + 0 + 1 = 447 for Center.
                if (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    fAxisIntersection = fPixelFirstAxis - (majorLineLength / 2) + tickOutsideOffset + (int)(axisX.m_dAxisThickness / 2);
                else if (axisX.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    fAxisIntersection = fPixelFirstAxis - majorLineLength + tickOutsideOffset + (int)axisX.m_dAxisThickness;
            }
            else
                fAxisIntersection = fPixelFirstAxis - majorLineLength + tickOutsideOffset;

            // The half-pixel shift also moves the tick end, labels and grid points derived from
            // it. The Center example becomes 447.5 to 455.5.
            fAxisIntersection += 0.5f;
            float fMajorTicksLineEnd = fAxisIntersection + majorLineLength;

            // Labels with neither Near nor Far position stay on the axis row itself.
            float labelsPosY = fPixelFirstAxis;

            // Near labels sit above the tick start by the label gap, and Far labels sit below the
            // tick end by the same gap.
            if (axisX.m_enumLabelsPos == Alignment.Near)
                labelsPosY = fAxisIntersection - labelGap;

            if (axisX.m_enumLabelsPos == Alignment.Far)
                labelsPosY = fMajorTicksLineEnd + labelGap;

            // Minor tick rows follow the same alignment rules as major ticks, using the minor
            // length. There is no separate branch for a missing minor style.
            float fAxisIntersectionMinor = fPixelFirstAxis + tickOutsideOffset;

            if (axisX.m_minorTickStyle != null)
            {
                if (axisX.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    fAxisIntersectionMinor = fPixelFirstAxis - (minorLineLength / 2) + tickOutsideOffset + (int)(axisX.m_dAxisThickness / 2);
                else if (axisX.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    fAxisIntersectionMinor = fPixelFirstAxis - minorLineLength + tickOutsideOffset + (int)axisX.m_dAxisThickness;
            }

            float fMinorTicksLineEnd = fAxisIntersectionMinor + minorLineLength;

            int iTickPointCount = 0;

            string strTimeFormat;
            string strLabelText;
            fxplw labelsInfo;

            // Determine label settings and tick values.
            if (gridStripIndex == 0)
            {
                labelsInfo = axisX.cjlzr.nwegm;
                if (!axisX.m_bCustomTicksEnabled)
                    dAxisTickValues = axisX.cjlzr.nwegk[axisX.cjlzo].jrdun;
            }
            else
            {
                labelsInfo = axisX.cjlzr.nwegn;
                if (!axisX.m_bCustomTicksEnabled && 0 < axisX.cjlzr.nwegl.Count)
                    dAxisTickValues = axisX.cjlzr.nwegl[axisX.cjlzp].jrdun;
            }
            // The time format and unit from labelsInfo are passed both to dmwwt for measuring and
            // to FormatAxisValue for the label text.
            strTimeFormat = labelsInfo.mkfmn;
            int iTimeUnits = labelsInfo.mkfmo;

            // cjlwo is refreshed every draw. Half of it sets the starting overlap position for
            // labels.
            axisX.cjlwo = axisX.cuijx(false);
            bool isLogAxis = axisX.m_scaleType == ScaleType.Logarithmic;

            // Determine drawing area.
            int iFxLength = wtefr - wtemx - wtemz;
            float ctrLeft = wtemx;
            float ctrRight = wtefr - wtemz;
            if (sbreak != null)
            {
                // Within a scale break, the span starts at the break's left edge and ends at the
                // nearer of the plot's right edge and the break's right edge plus 0.5, truncated.
                // For example, plot right 800 and break right 600.0 give (int)600.5 = 600.
                ctrLeft = (int)sbreak.jrdul.Left;
                ctrRight = (int)(ctrRight < sbreak.jrdul.Right ? ctrRight : sbreak.jrdul.Right + 0.5f);
                iFxLength = (int)(ctrRight - ctrLeft);
            }

            int iCount = 0;
            if (dAxisTickValues != null)
                iCount = dAxisTickValues.Length;

            // Init arrays to be batched.
            Arction.RenderingDefinitions.PointFloat[] tickXLocations = new Arction.RenderingDefinitions.PointFloat[iCount * 2];
            PointFloat lpfTextPos = new PointFloat();
            // Labels use the axis font at 90 percent of its size. The same scaled font goes to
            // dmwwt, so the measurements match the drawn text.
            SharedFont fontAxis = new SharedFont(axisX.cjlxr, axisX.cjlxr.Size * 0.9f);
            var brushFont = axisX.cjlxd;
            RectangleD rectLabelSize = RectangleD.Empty;

            int iMaxLabelLength = 0;
            int iMaxLabelWidth = 0;
            int iLabelCount = 0;

            // Get tick point parameters.
            int iDivider = dmwwt(axisX, min, max, strTimeFormat, iTimeUnits, dAxisTickValues, iCount, fontAxis, wtejf, ref iMaxLabelLength, ref iMaxLabelWidth);

            // iTickPrevXPos holds the edge of the last accepted label. It starts half of cjlwo
            // before the start of the span (past the right end when reversed), so the first label
            // is checked against a point outside the span.
            int iTickPrevXPos = -axisX.cjlwo / 2;
            if (axisX.m_bReversed)
            {
                if (sbreak != null)
                    iTickPrevXPos = (int)(sbreak.jrdul.Right + axisX.cjlwo / 2);
                else
                    iTickPrevXPos = wtefr + axisX.cjlwo / 2;
            }

            // Custom ticks with division reduction off are dense: every in-range custom label is
            // accepted without the overlap test.
            bool isDenseCustomTicks = axisX.m_bCustomTicksEnabled && !axisX.m_bDivisionReduction;
            // Labels need at least 4 pixels of clearance from the previous label's edge.
            int iMinTickLabelPad = 4;
            double dDistance = labelsInfo.mkfmq;
            double dLogMin = 0;
            double dLogMax = 0;

            // For a logarithmic scale the range ends are converted once with qtdur and passed to
            // cuikf for every tick. A linear axis passes zeros.
            if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                dLogMin = axisX.qtdur(min);
                dLogMax = axisX.qtdur(max);
            }

            for (int iMajor = 0; iMajor < iCount; iMajor++)
            {
                double curValue = dAxisTickValues[iMajor];

                // cuikf maps the tick value to a column inside the span, and the column is rounded
                // to a whole pixel.
                float fPosition = (float)axisX.cuikf(min, dLogMin, dLogMax, curValue, dDistance, iFxLength, ctrLeft, ctrRight);
                int xPosition = MathRoutines.RoundToInt(fPosition);

                tickXLocations[iTickPointCount].X = xPosition;
                tickXLocations[iTickPointCount].Y = fAxisIntersection;
                tickXLocations[iTickPointCount + 1].X = xPosition;

                // With per-tick custom lengths, the end row becomes fAxisIntersection plus that
                // tick's own length. For example, majorLineLength 20 and a value of 8 give an
                // 8-pixel tick.
                if (axisX.m_bCustomTicksEnabled && dTickPointToPixelConversionInfo.Length != 0)
                    tickXLocations[iTickPointCount + 1].Y = fMajorTicksLineEnd - (majorLineLength - (float)dTickPointToPixelConversionInfo[iMajor]);
                else
                    tickXLocations[iTickPointCount + 1].Y = fMajorTicksLineEnd;

                // Draw label text to labels field.
                if (bLabels && axisX.m_bLabelsVisible && min <= curValue && curValue <= max)
                {
                    iLabelCount++;

                    // Determine label text.
                    strLabelText = axisX.qtdvb(curValue);
                    if (string.IsNullOrEmpty(strLabelText))
                        strLabelText = axisX.FormatAxisValue(curValue, iTimeUnits, strTimeFormat, true);

                    if (!string.IsNullOrEmpty(strLabelText))
                    {
                        int iLabelPixels;
                        // Width is scaled linearly by character count from the widest measured
                        // label. For example, 60 pixels for 10 characters makes a 5-character
                        // label 30 pixels wide, so its half extent is 15.
                        if (0 < iMaxLabelLength)
                            iLabelPixels = (int)(strLabelText.Length * (float)iMaxLabelWidth / iMaxLabelLength);
                        else
                            iLabelPixels = 0;

                        // When no width could be estimated the label is skipped entirely.
                        if (iLabelPixels > 0)
                        {
                            // try to draw by using text extent
                            int iTextExtentInPixels = iLabelPixels / 2;
                            bool bCanDraw = false;
                            // For custom ticks, the first tick and dense ticks are accepted
                            // outright. Others must clear the previous label by the padding, with
                            // 1 pixel of slack. For example, previous edge 115, column 140 and
                            // half extent 15: 140 - 15 - 4 = 121 > 114, so the label is accepted
                            // and the edge moves to 155.
                            if (axisX.m_bCustomTicksEnabled)
                            {
                                if (isDenseCustomTicks || iMajor == 0)
                                    bCanDraw = true;
                                else if (axisX.m_bReversed)
                                {
                                    if (xPosition + iTextExtentInPixels + iMinTickLabelPad < iTickPrevXPos + 1)
                                        bCanDraw = true; // value is ok to draw
                                }
                                else
                                {
                                    if (iTickPrevXPos - 1 < xPosition - iTextExtentInPixels - iMinTickLabelPad)
                                        bCanDraw = true; // value is ok to draw
                                }

                                // Only accepted labels move iTickPrevXPos. Reversed axes track the
                                // label's left edge, other axes its right edge.
                                if (bCanDraw)
                                {
                                    if (axisX.m_bReversed)
                                        iTickPrevXPos = xPosition - iTextExtentInPixels;
                                    else
                                        iTickPrevXPos = xPosition + iTextExtentInPixels;
                                }
                            }
                            else if (isDenseCustomTicks || iMajor % iDivider == 0 || ((iMajor == iCount - 1) && (iDivider == 1)))
                            {
                                if (isDenseCustomTicks)
                                {
                                    bCanDraw = true;
                                    if (axisX.m_bReversed)
                                        iTickPrevXPos = xPosition - iTextExtentInPixels;
                                    else
                                        iTickPrevXPos = xPosition + iTextExtentInPixels;
                                }
                                else if (axisX.m_bReversed)
                                {
                                    // On a reversed axis, labels are laid out from right to left,
                                    // so the new label's right edge plus padding must lie left of
                                    // the previous label's left edge.
                                    if (xPosition + iTextExtentInPixels + iMinTickLabelPad < iTickPrevXPos)
                                    {
                                        bCanDraw = true; // value is ok to draw
                                        iTickPrevXPos = xPosition - iTextExtentInPixels;
                                    }
                                }
                                else
                                {
                                    if (iTickPrevXPos < xPosition - iTextExtentInPixels - iMinTickLabelPad)
                                    {
                                        bCanDraw = true; // value is ok to draw
                                        iTickPrevXPos = xPosition + iTextExtentInPixels;
                                    }
                                }
                            }

                            // A label that passed the overlap test is emitted only if its column
                            // is within one pixel of the span. iTickPrevXPos has already moved
                            // even when the column is out of bounds.
                            if (bCanDraw && ctrLeft <= xPosition + 1 && xPosition - 1 <= ctrRight)
                            {
                                lpfTextPos.X = xPosition;
                                lpfTextPos.Y = MathRoutines.RoundToInt(labelsPosY);

                                // rectLabelSize is passed by ref and is later handed to dmwwq for
                                // the logarithmic end labels.
                                if (axisX.m_bLabelsVisible)
                                    lBatchTD.Add(new BatchTextDrawItem(axisX.m_majorTickStyle, axisX.m_title,
                                                                       strLabelText, lpfTextPos, fontAxis, brushFont,
                                                                       RenderAlignment.Far, axisX.m_enumLabelsPos,
                                                                       axisX.m_dLabelsAngle, ref rectLabelSize));
                            }
                        }
                    }
                }
                // Advances past this tick's pair of points, whether or not a label was produced.
                iTickPointCount = iTickPointCount + 2;
            }

            // Add labels at the axis end points when there is room for them.
            bool bEndPointLabelsAllowed = axisX.m_iEndPointMajorTickThreshold > -1 ? iLabelCount < axisX.m_iEndPointMajorTickThreshold : true;
            if (bLabels && axisX.m_bLabelsVisible && axisX.m_bEndPointLabelsVisible && bEndPointLabelsAllowed)
            {
                // A minimum label is considered when no tick label exists or the first tick lies
                // past min. When iLabelCount is 0 the array is not read, which covers a null tick
                // array. The first queued item and its index, or null and -1, go to
                // m_AddEndPointLabel together with m_CheckMinEndPointLabel.
                if (iLabelCount == 0 || min < dAxisTickValues[0])
                {
                    int iFirstIndex = lBatchTD.Count > 0 ? 0 : -1;
                    BatchTextDrawItem firstItem = iFirstIndex >= 0 ? lBatchTD[iFirstIndex] : null;
                    m_AddEndPointLabel(min, firstItem, iFirstIndex, m_CheckMinEndPointLabel, ref lBatchTD);
                }

                // The maximum label mirrors this, using the last queued item in lBatchTD and
                // m_CheckMaxEndPointLabel.
                if (iLabelCount == 0 || max > dAxisTickValues[dAxisTickValues.Length - 1])
                {
                    int iLastIndex = lBatchTD.Count - 1;
                    BatchTextDrawItem lastItem = iLastIndex >= 0 ? lBatchTD[iLastIndex] : null;
                    m_AddEndPointLabel(max, lastItem, iLastIndex, m_CheckMaxEndPointLabel, ref lBatchTD);
                }
            }

            // Minor ticks.
            Arction.RenderingDefinitions.PointFloat[] minor_divs = null;
            // Minor divisions are computed only when a minor grid or minor ticks are visible and
            // at least one major tick exists. Otherwise minor_divs stays null and both minor
            // stages below are skipped.
            double[] dLogMinorValues = null;
            if ((axisX.m_minorGrid != null && axisX.m_minorGrid.m_bVisible) ||
                 (axisX.m_minorTickStyle != null && axisX.m_minorTickStyle.m_bVisible))
            {
                if (iCount > 0)
                {
                    // The logarithmic path builds minor points from the major tick points and the
                    // log base, and also outputs the values they stand for in dLogMinorValues. The
                    // linear path works from the tick values and the span.
                    if (isLogAxis)
                    {
                        minor_divs = dmwzg(tickXLocations, // major divisions
                                           dAxisTickValues,
                                           true, // log
                                           axisX.m_iMinorDivCount,
                                           fAxisIntersectionMinor, fMinorTicksLineEnd,
                                           ctrLeft, ctrRight,
                                           axisX.m_bReversed,
                                           axisX.m_dLogBase,
                                           axisX,
                                           out dLogMinorValues);
                    }
                    else
                    {
                        minor_divs = dmwzf(dAxisTickValues,
                                           axisX,
                                           min, max, dDistance,
                                           iFxLength,
                                           fAxisIntersectionMinor, fMinorTicksLineEnd,
                                           ctrLeft, ctrRight);
                    }
                }
            }

            // This only runs while the queued label count is at or below the end-point threshold.
            if (bLabels && isLogAxis && minor_divs != null && minor_divs.Length > 0 &&
                lBatchTD.Count <= axisX.m_iEndPointMajorTickThreshold && axisX.m_bEndPointLabelsVisible)
            {
                // The code which generates minor ticks on log scale doesn't put tick at end points.
                // Fix this by adding minor ticks text at minimum and maximum.
                lpfTextPos.Y = labelsPosY;

                // Draw min/max labels to batch.
                dmwwq(iTimeUnits,
                      lpfTextPos,
                      fontAxis,
                      brushFont,
                      rectLabelSize,
                      2,
                      tickXLocations, minor_divs, dLogMinorValues, lBatchTD,
                      axisX,
                      axisX.m_title,
                      RenderAlignment.Far, axisX.m_enumLabelsPos);
            }

            // iTmpIndex is twice the tick count, so the check against 2 below requires at least
            // two ticks.
            int iTmpIndex = tickXLocations.Length;
            // Alternating strips are drawn only by the axis whose index matches the layout's grid
            // axis, and only when grid drawing is requested for this call.
            if (layout != null && gridAxisIndex == layout.m_iXGridAxisIndex && bGrid)
            {
                if (layout.m_axisGridStrips == XYAxisGridStrips.Both ||
                    layout.m_axisGridStrips == XYAxisGridStrips.X)
                {
                    // Add grid strips also when custom ticks are in use
                    if (axisX.m_bCustomTicksEnabled)
                    {
                        // Custom ticks are paired in list order, as (0,1), (2,3) and so on, and
                        // each pair forms one strip. A trailing unpaired tick produces nothing.
                        int customCount = axisX.cjlwz.Count;
                        if (customCount > 1)
                        {
                            // wtemo is reset here before new strips are collected.
                            wtemo.Clear();
                            for (int c = 0; c < customCount; c++)
                            {
                                //Start
                                CustomAxisTick ctStart = axisX.cjlwz[c];
                                float startPoint =
                                    MathRoutines.RoundToInt((float)axisX.cuikf(min, axisX.qtdur(min), axisX.qtdur(max), ctStart.m_dValue, dDistance, iFxLength, ctrLeft, ctrRight));
                                //End
                                c++;
                                if (c < customCount)
                                {
                                    CustomAxisTick ctEnd = axisX.cjlwz[c];
                                    float endPoint =
                                        MathRoutines.RoundToInt((float)axisX.cuikf(min, axisX.qtdur(min), axisX.qtdur(max), ctEnd.m_dValue, dDistance, iFxLength, ctrLeft, ctrRight));
                                    //Calc
                                    float start = 0, end = 0;
                                    bool use = false;
                                    // The strip's ends depend on qiqvf for each tick value against
                                    // dAxisTickValues. If only the start passes, the end moves to
                                    // m_dMaximum's column. If only the end passes, the start moves
                                    // to m_dMinimum's column. If neither passes, no strip is
                                    // added.
                                    if (ExtensionsClass.qiqvf<double>(dAxisTickValues, ctStart.m_dValue) && ExtensionsClass.qiqvf<double>(dAxisTickValues, ctEnd.m_dValue))
                                    {
                                        start = startPoint;
                                        end = endPoint;
                                        use = true;
                                    }
                                    else if (ExtensionsClass.qiqvf<double>(dAxisTickValues, ctStart.m_dValue) && ExtensionsClass.qiqvf<double>(dAxisTickValues, ctEnd.m_dValue) == false)
                                    {
                                        start = startPoint;
                                        end = MathRoutines.RoundToInt((float)axisX.cuikf(min, axisX.qtdur(min), axisX.qtdur(max), axisX.m_dMaximum, dDistance, iFxLength, ctrLeft, ctrRight));
                                        use = true;
                                    }
                                    else if (ExtensionsClass.qiqvf<double>(dAxisTickValues, ctStart.m_dValue) == false && ExtensionsClass.qiqvf<double>(dAxisTickValues, ctEnd.m_dValue))
                                    {
                                        start = MathRoutines.RoundToInt((float)axisX.cuikf(min, axisX.qtdur(min), axisX.qtdur(max), axisX.m_dMinimum, dDistance, iFxLength, ctrLeft, ctrRight));
                                        end = endPoint;
                                        use = true;
                                    }
                                    if (use)
                                    {
                                        RectangleD r;
                                        r = new RectangleD();
                                        // Strips cover the full plot height between the top margin
                                        // wtemy and the bottom margin wtena.
                                        r.Y = wtemy;
                                        r.Height = (float)wtefq - wtena - wtemy;
                                        r.Width = Math.Abs(start - end);
                                        r.X = Math.Min(start, end);
                                        wtemo.Add(r);
                                    }
                                }
                            }
                        }
                    }
                    else if (iTmpIndex > 2)
                    {
                        // cjmap persists on the axis between draws. If qtdvb... rather, while
                        // jjqhp reports true for it or it is zero, it is replaced by successive
                        // tick values.
                        int i = 0, iValues = dAxisTickValues.Length;
                        while ((ChartTools.jjqhp(axisX.cjmap) || axisX.cjmap == 0) && i < iValues)
                            axisX.cjmap = dAxisTickValues[i++];
                        // dDiv spans two tick steps. If the first tick's remainder by dDiv differs
                        // from the stored cjmap's remainder by more than an eighth of dDiv,
                        // shading starts at the second tick. For example, step 10 gives dDiv 20:
                        // cjmap 30 (remainder 10) against first tick 40 (remainder 0) differs by
                        // 10 > 2.5, so dr becomes 2 and cjmap becomes 50.
                        double dDiv = (dAxisTickValues[1] - dAxisTickValues[0]) * 2;
                        int dr = 0;
                        if (dDiv / 8 < Math.Abs(Math.Abs(dAxisTickValues[0] % dDiv) - Math.Abs(axisX.cjmap % dDiv)))
                        {
                            axisX.cjmap = dAxisTickValues[1];
                            dr = 2;
                        }
                        else
                        {
                            axisX.cjmap = dAxisTickValues[0];
                        }

                        // Grid lines in the sense that every other vertical
                        // subdivision gets a grid line.
                        RectangleD rect_grid;
                        rect_grid = new RectangleD();
                        rect_grid.Y = wtemy;
                        rect_grid.Height = (float)wtefq - wtena - wtemy;

                        // d4 indexes tickXLocations, so dr 2 means the second tick. It advances by
                        // 4 points, that is two ticks, so every other division is shaded.
                        int d4 = dr;

                        wtemo.Clear();

                        float dx = (int)ctrLeft;
                        float dxr = (int)ctrRight;
                        int iTickLength = tickXLocations.Length;

                        rect_grid.X = tickXLocations[2].X;
                        // dWidth, one division's width taken from the first two ticks, is used to
                        // extrapolate strips before the first tick and beyond the last one.
                        float dWidth = Math.Abs(tickXLocations[0].X - tickXLocations[2].X); // Width of one division.
                        // Direction sign (direction drawn): positive to left, negative right.
                        float sign_dxr = (axisX.m_bReversed ? -1f : 1f);
                        // Each strip runs from the tick two points before d4 to the tick at d4. At
                        // d4 0 it starts one division before the first tick, and past the array
                        // end it is extrapolated. For example, ticks at 100, 140 and 180 with dr 0
                        // give strips 60–100, 140–180 and then 220–260.
                        while (dx <= rect_grid.X + rect_grid.Width && (dxr >= rect_grid.X && d4 <= iTickLength + 2))
                        {
                            float x = 0.0F;
                            float xr = 0.0F;
                            xr = d4 < iTickLength ? tickXLocations[d4].X : rect_grid.X + (rect_grid.Width + 2 * dWidth) * sign_dxr;
                            x = (d4 < 2 || d4 > iTickLength) ? xr - dWidth * sign_dxr : tickXLocations[d4 - 2].X;
                            rect_grid.Width = Math.Abs(xr - x);
                            rect_grid.X = Math.Min(x, xr);
                            wtemo.Add(rect_grid);
                            d4 = d4 + 4;
                        }
                    }

                    // The current clip rectangle is saved, replaced by the break area or the plot
                    // area, and restored after the strips are drawn. This stops strips
                    // extrapolated past the ends from spilling outside.
                    if (wtemo.Count > 0)
                    {
                        RectangleD rectOld = wtenx.qpnie();
                        if (sbreak != null)
                        {
                            wtenx.qpnif(sbreak.jrdul);
                        }
                        else
                        {
                            wtenx.qpnif(new RectangleD(wtemx, wtemy, iFxLength, wtefq - wtemy - wtena));
                        }
                        fxpqn fxp_grid = wtenx.qpnik(wtemo.ToArray(), axisX.cjmar, axisX.cjmar, default(RenderDirection), 0, axisX.cjmar);
                        wtenx.qpnhr(fxp_grid, true);
                        wtenx.qpnif(rectOld);
                        DrawData.Dispose(fxp_grid);
                    }
                }
            }

            if (bGrid)
            {
                // Draw axis tick point grid lines.
                // Minor grid
                if (axisX.m_minorGrid != null && axisX.m_minorGrid.m_bVisible && !axisX.m_bCustomTicksEnabled)
                {
                    LineStyle lineStyle = new LineStyle(null);
                    lineStyle.m_enumAntiAliasing = LineAntialias.None;
                    lineStyle.cjkkl = axisX.m_minorGrid.cjkkl;
                    lineStyle.m_enumPattern = axisX.m_minorGrid.m_enumPattern;
                    lineStyle.m_iPatternScale = axisX.m_minorGrid.m_iPatternScale;
                    lineStyle.m_dWidth = 1.0;

                    // dmwwj limits the minor points to the span columns before they are turned
                    // into grid lines.
                    Arction.RenderingDefinitions.PointFloat[] polyline = dmwwj(minor_divs, ctrLeft, ctrRight);
                    fxpqn initialData = wtenx.qpnhw(dmwzh(polyline, true, axisX.m_minorGrid), true, 1.0f, (RenderLinePattern)(-1), 1, default(RenderLineAntialias), axisX.m_minorGrid.cjkkl.ToArgb(), default(RenderLineJointMitering), true, false);

                    // The clip enabled for a scale break must be ended by qpnho after drawing.
                    // Both blocks test the same sbreak condition, so they stay paired.
                    if (sbreak != null)
                    {
                        // Enable clipping.
                        fxpqn clippingRectFXP = wtenx.qpnib(sbreak.jrdul, 0, ColorRD.White, ColorRD.White, 0);
                        wtenx.qpnhi(clippingRectFXP);
                        wtenx.qpnhm();
                        clippingRectFXP.Dispose();
                    }

                    wtenx.qpnhr(initialData, true);
                    initialData.Dispose();
                    lineStyle.Dispose();

                    if (sbreak != null)
                    {
                        // Stop clipping to scalebreak area.
                        wtenx.qpnho();
                    }
                }

                // Grid.
                if (axisX.m_majorGrid != null && axisX.m_majorGrid.m_bVisible)
                {
                    // Major grid points are limited to the span widened by half a pixel, matching
                    // the half-pixel tick offset.
                    Arction.RenderingDefinitions.PointFloat[] gridPoints = dmwwj(tickXLocations, ctrLeft - 0.5f, ctrRight + 0.5f);

                    LineStyle lineStyle = new LineStyle(null);
                    lineStyle.m_enumAntiAliasing = LineAntialias.None;
                    lineStyle.cjkkl = axisX.m_majorGrid.cjkkl;
                    lineStyle.m_enumPattern = axisX.m_majorGrid.m_enumPattern;
                    lineStyle.m_iPatternScale = axisX.m_majorGrid.m_iPatternScale;
                    lineStyle.m_dWidth = 1.0;

                    fxpqn initialData;

                    if (axisX.m_bCustomTicksEnabled)
                    {
                        // For custom ticks, cuikt derives a per-line integer array from the
                        // division values and label flags, and qpnhy draws the grid lines with it.
                        int[] dArray = axisX.cuikt(tickXLocations, tickDivisionValues, bHasTickLabel, m_viewXY, wtefq, wtefr, axisX.m_majorGrid);
                        initialData = wtenx.qpnhy(dmxbz(gridPoints, true), true, lineStyle, false, dArray);
                    }
                    else
                        initialData = wtenx.qpnhv(dmxbz(gridPoints, true), true, lineStyle, false);

                    if (sbreak != null)
                    {
                        // Enable clipping.
                        fxpqn clippingRectFXP = wtenx.qpnib(sbreak.jrdul, 0, ColorRD.White, ColorRD.White, 0);
                        wtenx.qpnhl();
                        wtenx.qpnhi(clippingRectFXP);
                        wtenx.qpnhm();
                        clippingRectFXP.Dispose();
                    }

                    wtenx.qpnhr(initialData, true);
                    DrawData.Dispose(initialData);

                    if (sbreak != null)
                    {
                        // Stop clipping to scalebreak area.
                        wtenx.qpnho();
                    }

                    lineStyle.Dispose();
                }
            }

            // The axis bar, the minor and major ticks and the break lines are drawn only in the
            // labels pass.
            if (bLabels)
            {
                // **************** Draw axis ****************
                RectangleD axisRect = new RectangleD();

                // Bottom alignment hangs the bar below the axis row, Center centres it on the row,
                // and Top places it entirely above the row.
                if (axisX.m_enumAlignment == AlignmentVertical.Bottom)
                    axisRect.Y = fPixelFirstAxis;
                else if (axisX.m_enumAlignment == AlignmentVertical.Center)
                    axisRect.Y = (float)fPixelFirstAxis - (float)axisX.m_dAxisThickness / 2;
                else if (axisX.m_enumAlignment == AlignmentVertical.Top)
                    axisRect.Y = (float)fPixelFirstAxis - (float)axisX.m_dAxisThickness;

                axisRect.Width = iFxLength;
                axisRect.Height = (float)axisX.m_dAxisThickness;

                // Within a scale break the bar starts at the break's left edge and is cut at
                // ctrRight. Clipping uses the break's horizontal span over the full height wtefs,
                // so the ticks below are also clipped to the break.
                if (sbreak != null)
                {
                    // Adjust axis width if above scalebreak area, to make the axis connect pixel perfect to scalebreak main area.
                    axisRect.X = sbreak.jrdul.Left;

                    if (ctrRight < axisRect.Right)
                        axisRect.Width = ctrRight - axisRect.Left;

                    // Clip outside scalebreak area.
                    RectangleD sbreakRect = sbreak.jrdul;
                    sbreakRect.Y = 0;
                    sbreakRect.Height = wtefs;

                    fxpqn clippingRectFXP = wtenx.qpnib(sbreakRect, 0, ColorRD.White, ColorRD.White, 0);
                    wtenx.qpnhi(clippingRectFXP);
                    wtenx.qpnhm();
                    clippingRectFXP.Dispose();
                }
                else
                    axisRect.X = wtemx;

                // cjlym keeps the drawn bar rectangle on the axis after this call.
                axisX.cjlym = axisRect;

                // Draw axis.
                wtenx.qpnig(axisRect, axisX.cjlxc);

                // Draw minor ticks.
                if (minor_divs != null && minor_divs.Length > 0 &&
                    axisX.m_minorTickStyle != null && axisX.m_minorTickStyle.m_bVisible && !axisX.m_bCustomTicksEnabled)
                {
                    // Minor ticks are limited to the plot's full horizontal range, not to the
                    // break span. Clipping handles the break case.
                    Arction.RenderingDefinitions.PointFloat[] fps = dmwwj(minor_divs, wtemx, wtefr - wtemz);

                    var initialData = wtenx.qpnhw(fps, true, 1f, (RenderLinePattern)(-1), 1,
                    default(RenderLineAntialias),
                    axisX.m_minorTickStyle.cjkkl.ToArgb(),
                    default(RenderLineJointMitering), true, false);
                    wtenx.qpnhr(initialData, true);
                    initialData.Dispose();
                }

                // Draw major ticks.
                if (tickXLocations != null && tickXLocations.Length > 0
                    && axisX.m_majorTickStyle != null && axisX.m_majorTickStyle.m_bVisible)
                {
                    // The non-custom path takes its colour from the tick style directly, and the
                    // custom path has qpnhx build fxp_line by ref from tickDivisionValues.
                    // fxp_line is null-checked before disposal.
                    LineStyle fp_line = new LineStyle(null);
                    fp_line.m_enumAntiAliasing = LineAntialias.None;
                    fp_line.cjkkl = axisX.m_majorTickStyle.cjkkl;
                    fp_line.m_enumPattern = LinePattern.Solid;
                    fp_line.m_iPatternScale = 1;
                    fp_line.m_dWidth = 1.0;

                    fxpqn fxp_line = null;
                    Arction.RenderingDefinitions.PointFloat[] fps = dmwwj(tickXLocations, wtemx, wtefr - wtemz);
                    if (axisX.m_bCustomTicksEnabled)
                        wtenx.qpnhx(fps, true, 1f, (RenderLinePattern)(-1), 1, default(RenderLineAntialias), 0, default(RenderLineJointMitering), true, false, tickDivisionValues, ref fxp_line);
                    else
                        fxp_line = wtenx.qpnhw(fps, true, 1f, (RenderLinePattern)(-1), 1, default(RenderLineAntialias),
                        axisX.m_majorTickStyle.cjkkl.ToArgb(),
                        default(RenderLineJointMitering), true, false);

                    wtenx.qpnhr(fxp_line, true);
                    fp_line.Dispose();

                    if (fxp_line != null)
                        fxp_line.Dispose();
                }

                // This closes the clip opened for the break at the start of the labels pass, after
                // all ticks are drawn.
                if (sbreak != null)
                {
                    // Stop clipping to scalebreak area.
                    wtenx.qpnho();
                }

                // Make bottom-up break lines.
                if (axisX.cuikb(gridStripIndex) && sbreak != null && 0 <= sbreak.jrduk)
                {
                    ScaleBreak scaleBreak = axisX.cjmad[sbreak.jrduk];
                    if (scaleBreak.m_style != AxisRangeGapStyle.None)
                        dmxbo(axisX, sbreak, scaleBreak);
                }
            }

            // yZero starts on the axis row. Autoplacement moves it past the axis bar, the ticks
            // and the labels.
            if (bTitles)
            {
                // Draw axis title.
                float yZero = fPixelFirstAxis;

                bool bTitleAutoplacement = false;
                if (layout != null)
                    bTitleAutoplacement = layout.m_bXAxisTitleAutoplacement;

                int max_length_of_line = 0;
                int iMaxMajorTickLength = 0;
                int iMaxMinorTickLength = 0;

                // Only the part of a tick below the axis counts: the full length for Far, half for
                // Center, and none for Near. For example, major 10 Center and minor 4 Far give 5
                // and 4, so the maximum is 5.
                if (axisX.m_majorTickStyle != null && axisX.m_majorTickStyle.m_bVisible)
                {
                    if (axisX.m_majorTickStyle.Alignment == Alignment.Far)
                        iMaxMajorTickLength = axisX.m_majorTickStyle.m_iLineLength;
                    else if (axisX.m_majorTickStyle.Alignment == Alignment.Center)
                        iMaxMajorTickLength = axisX.m_majorTickStyle.m_iLineLength / 2;
                    else
                        iMaxMajorTickLength = 0;
                }

                if (axisX.m_minorTickStyle != null && axisX.m_minorTickStyle.m_bVisible)
                {
                    if (axisX.m_minorTickStyle.Alignment == Alignment.Far)
                        iMaxMinorTickLength = axisX.m_minorTickStyle.m_iLineLength;
                    else if (axisX.m_minorTickStyle.Alignment == Alignment.Center)
                        iMaxMinorTickLength = axisX.m_minorTickStyle.m_iLineLength / 2;
                    else
                        iMaxMinorTickLength = 0;
                }

                max_length_of_line = System.Math.Max(iMaxMajorTickLength, iMaxMinorTickLength);

                int iTmp;
                BatchTextDrawItem titleTD;
                PointFloat pointLocation;

                if (axisX.m_title != null && axisX.m_title.m_bVisible)
                {
                    iTmp = axisX.m_title.m_iDistanceFromAxis;
                    // The autoplaced offset is the larger of bar thickness and tick overhang, plus
                    // the label gap and cjlzy, plus cjlxf when labels show. Top subtracts cjkzs
                    // from that offset. m_iDistanceFromAxis is zeroed for the dmxbp call and
                    // restored right after, so the stored setting is unchanged.
                    if (bTitleAutoplacement)
                    {
                        // calculate y position
                        int height = (int)(System.Math.Max(axisX.m_dAxisThickness, max_length_of_line) + axisX.m_dLabelTickGap + axisX.cjlzy);
                        if (axisX.m_bLabelsVisible)
                            height += (int)axisX.cjlxf;

                        if (axisX.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            yZero += (height - axisX.m_title.cjkzs);
                        else if (axisX.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            yZero -= (height);

                        axisX.m_title.m_iDistanceFromAxis = 0;
                    }

                    // dmxbp appends the title to lBatchTitleTD and returns the item. Its measured
                    // rectangle is then replaced with one taken at 90 percent font size.
                    titleTD = dmxbp(axisX, axisX.m_title, yZero, ref lBatchTitleTD, false);
                    axisX.m_title.m_iDistanceFromAxis = iTmp;

                    SharedFont titleFont = new SharedFont(axisX.m_title.cjkkm, axisX.m_title.cjkkm.Size * 0.9f);
                    titleTD.m_rectFTextMeasured = wtejf(axisX.m_title.m_strTitleText, titleFont);

                    pointLocation = dmwph(titleTD, wtejf);

                    // Measure the text from the title, if angle has changed.
                    RectangleD oldRect = axisX.m_title.cjkzk;
                    axisX.m_title.cjkzk = wtejf(axisX.m_title.m_strTitleText, titleFont);
                    RectangleD axisFXPRect = new RectangleD(
                        pointLocation.X - axisX.m_title.cjkzk.Width / 2,
                        pointLocation.Y - axisX.m_title.cjkzk.Height / 2,
                        axisX.m_title.cjkzk.Width,
                        axisX.m_title.cjkzk.Height
                    );

                    dmxcb(axisFXPRect, new PointFloat(0.5f, 0.5f),
                    axisX.m_title.m_fill, false, RectangleRD.Empty, axisX.m_title.m_dAngle, axisX.m_title.m_border.m_style,
                        (float)axisX.m_title.m_border.m_dWidth, axisX.m_title.m_border.cjkkf, axisX.m_title.m_border.cjkkg);

                    // Return old value.
                    axisX.m_title.cjkzk = oldRect;
                }

                if (axisX.m_units != null && axisX.m_units.m_bVisible)
                {
                    // Units restart from the axis row instead of continuing from the title's
                    // position. They use cjlzz in place of cjlzy, and their Top offset has no
                    // cjkzs subtraction.
                    yZero = fPixelFirstAxis;
                    iTmp = axisX.m_units.m_iDistanceFromAxis;
                    if (bTitleAutoplacement)
                    {
                        // calculate y position
                        int height = (int)(System.Math.Max(axisX.m_dAxisThickness, max_length_of_line) + axisX.m_dLabelTickGap + axisX.cjlzz);
                        if (axisX.m_bLabelsVisible)
                            height += (int)axisX.cjlxf;

                        if (axisX.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            yZero += height;
                        else if (axisX.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            yZero -= (height);

                        axisX.m_units.m_iDistanceFromAxis = 0;
                    }

                    // The units item goes into the same title batch as the title, with the last
                    // dmxbp argument set to true. Its distance setting is restored exactly as for
                    // the title.
                    titleTD = dmxbp(axisX, axisX.m_units, yZero, ref lBatchTitleTD, true);
                    axisX.m_units.m_iDistanceFromAxis = iTmp;

                    SharedFont titleFont = new SharedFont(axisX.m_units.cjkkm, axisX.m_units.cjkkm.Size * 0.9f);
                    titleTD.m_rectFTextMeasured = wtejf(axisX.m_units.m_strTitleText, titleFont);

                    pointLocation = dmwph(titleTD, wtejf);

                    // Measure the text from the title, if angle has changed.
                    RectangleD oldRect = axisX.m_units.cjkzk;
                    axisX.m_units.cjkzk = wtejf(axisX.m_units.m_strTitleText, titleFont);
                    RectangleD axisFXPRect = new RectangleD(
                        pointLocation.X - axisX.m_units.cjkzk.Width / 2,
                        pointLocation.Y - axisX.m_units.cjkzk.Height / 2,
                        axisX.m_units.cjkzk.Width,
                        axisX.m_units.cjkzk.Height
                    );

                    dmxcb(axisFXPRect, new PointFloat(0.5f, 0.5f),
                    axisX.m_units.m_fill, false, RectangleRD.Empty, axisX.m_units.m_dAngle, axisX.m_units.m_border.m_style,
                        (float)axisX.m_units.m_border.m_dWidth, axisX.m_units.m_border.cjkkf, axisX.m_units.m_border.cjkkg);

                    // Return old value.
                    axisX.m_units.cjkzk = oldRect;
                }
            }
        }
    }
}
