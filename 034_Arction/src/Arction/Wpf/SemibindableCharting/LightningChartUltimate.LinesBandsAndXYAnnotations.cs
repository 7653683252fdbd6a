/*
 * Draws three kinds of XY chart overlays: horizontal constant lines, value bands and XY
 * annotations with their text. FMD draws the constant lines bound to one X axis, and GMD draws the
 * bands, whether they are bound to an X or a Y axis; both handle one axis layer pass and one
 * scale-break section per call. Each skips items that are hidden, belong to another axis or layer,
 * or fall outside the view. Where a scale break splits the axis, FMD and GMD store a pixel edge in
 * the item's EOB, and a later call reads it back as its own start while DOB is false. HMD lays out
 * one annotation, picks its clip rectangles, and draws its shadow, anchor lines and body, then
 * hands the text to IMD. IMD places each text row by the reference point and alignment and either
 * draws it at once or queues it on the annotation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{

    /// <summary>
    /// LightningChart Ultimate ChartControl for WPF charting.
    /// </summary>
    public sealed partial class LightningChartUltimate : global::System.Windows.Controls.ContentControl, global::System.Windows.IWeakEventListener,
        IChartNode, IDisposable
    {

        #region This rendering

        /// <summary>
        /// Draw Constant Line primitives.
        /// </summary>
        private void FMD(
            Axes.AxisX axisX, // axisXBottomOrMiddleOrTop
            global::A.FC whichAxesLayer,
            System.Drawing.Rectangle rectSeriesDrawingArea
            )
        {
            // A null or empty constant-line list returns at once, so none of the layout and axis
            // setup below runs for a chart without constant lines.
            if (m_viewXY.m_listConstantLineSeries == null || m_viewXY.m_listConstantLineSeries.Count < 1)
            {
                return;
            }
            // segmentTop and segmentHeight are declared outside the loop and refilled for each
            // line from its own Y axis. They feed the pixel mapping, the stacked-segment clip and
            // the drop shadow of that line.
            float segmentTop = (float)0;
            float segmentHeight = (float)0;
            double lineY;
            // The same skipRendering variable is handed by reference to the HWD of every line in
            // the loop.
            bool skipRendering = false;
            // Layered is the default when the view has no axis layout object. The layout only
            // matters further down, where it decides whether a line limited to its stack segment
            // gets a segment clip.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            foreach (SeriesXY.ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
            {
                // Lines with a negative X or Y axis index, or with m_bVisible false, are skipped
                // silently rather than raising an error.
                if (constantLine.m_iAssignXAxisIndex >= 0 && constantLine.m_iAssignYAxisIndex >= 0 && constantLine.m_bVisible)
                {
                    // When FWD reports false for this view, XDC is called first, so the axis
                    // checks that follow see the line after that call.
                    if (!constantLine.FWD(m_viewXY))
                    {
                        constantLine.XDC(m_viewXY);
                    }
                    // This check runs before the line's X axis is compared with axisX, so an
                    // invalid line throws on every axis pass, not only on the pass for its own
                    // axis.
                    if (!m_viewXY.ZRE(constantLine))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, axisX.GetChartStringByKey(MessageIndexStrings.InvalidAxisIndexForSeries), false);
                    }
                    // Only lines whose MB is the axis passed in are drawn here. Lines tied to
                    // another X axis wait for the call made for that axis.
                    if (constantLine.MB == axisX)
                    {
                        // The Y axis assignment is validated only for lines that will actually be
                        // drawn on this axis.
                        if (!m_viewXY.ASE(constantLine))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, axisX.GetChartStringByKey(MessageIndexStrings.InvalidAxisIndexForseriesparentPropertyAssignedYAxisPropertyMustBeOk), false);
                        }

                        Axes.AxisY axisY = constantLine.NB;
                        // The top and height of the Y axis graph segment are what APC receives
                        // below to turn the line value into a pixel row.
                        axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                        bool renderInThisLayer;
                        // A line drawn behind is emitted only in the pass where whichAxesLayer is
                        // A, and any other line only in the pass where it is C. In every other
                        // pass the line is skipped, which keeps it from being drawn twice.
                        if (!((constantLine.m_bIsBehind && whichAxesLayer == global::A.FC.A) || (constantLine.m_bIsBehind == false && whichAxesLayer == global::A.FC.C)))
                        {
                            renderInThisLayer = false;
                        }
                        else
                        {
                            renderInThisLayer = true;
                        }
                        if (renderInThisLayer)
                        {
                            // HWD may set skipRendering to true, and then nothing is drawn for
                            // this line.
                            constantLine.HWD(ref skipRendering);
                            if (skipRendering == false)
                            {
                                // scaleBreakGap stays at -1 unless DL.I is non-negative. In that
                                // case it becomes the gap of the scale break LL[DL.I], and it
                                // widens the section edge used below.
                                float scaleBreakGap = -1f;
                                bool reversed = axisX.m_bReversed;
                                if (axisX.DL.I >= 0)
                                {
                                    Axes.ScaleBreak scaleBreak = axisX.LL[axisX.DL.I];
                                    scaleBreakGap = scaleBreak.m_fGap;
                                }
                                // By default the segment runs from one line width left of x = 0 to
                                // one line width past KS. For example, a width of 2 with KS 800
                                // gives -2 to 802, and MOB later narrows these ends.
                                float lineStart = -constantLine.m_lineStyle.m_fWidth;
                                float lineEnd = (float)(KS + constantLine.m_lineStyle.m_fWidth);
                                global::A.UC lineDrawData = null;

                                // lineY is the pixel row that APC gives for the line's value
                                // inside the segment top and height read above.
                                lineY = axisY.APC(constantLine.m_dValue, segmentTop, segmentHeight);

                                // This block runs when A.FI.O(axisX.DL, null) holds, and it chains
                                // the line across sections. The edge computed now is saved in EOB.
                                // While DOB is false, the opposite end is taken from the EOB
                                // stored by an earlier call.
                                if (global::A.FI.O(axisX.DL, null))
                                {
                                    if (reversed)
                                    {
                                        if (constantLine.DOB == false)
                                        {
                                            lineEnd = constantLine.EOB;
                                        }
                                        // On a reversed axis the line starts at the section's left
                                        // edge minus the gap, truncated to int. For example, with
                                        // J.Left 300.6 and a gap of 10, lineStart and EOB both
                                        // become 290.
                                        lineStart = (int)(axisX.DL.J.Left - scaleBreakGap);
                                        constantLine.EOB = (int)lineStart;
                                    }
                                    else
                                    {
                                        if (constantLine.DOB == false)
                                        {
                                            lineStart = constantLine.EOB;
                                        }
                                        // On a normal axis the line ends at the section's right
                                        // edge plus the gap. With the default gap of -1 this end
                                        // sits one pixel inside J.Right.
                                        lineEnd = axisX.DL.J.Right + scaleBreakGap;
                                        constantLine.EOB = (int)lineEnd;
                                    }
                                }

                                // MOB covers the horizontal extent of MB.UK, and vertically it is
                                // centred on lineY with the line width as height. For example,
                                // lineY 100 and width 4 give Y 98 and height 4. It is rebuilt on
                                // every call.
                                constantLine.MOB = new global::System.Drawing.Rectangle(constantLine.MB.UK.X, (int)((float)lineY - constantLine.m_lineStyle.m_fWidth / 2f), constantLine.MB.UK.Width, (int)constantLine.m_lineStyle.m_fWidth);
                                // With DOB set, the stored EOB is ignored. The free end is pinned
                                // to MOB: its left edge on a normal axis, or its right edge on a
                                // reversed one.
                                if (constantLine.DOB)
                                {
                                    constantLine.DOB = false;
                                    if (reversed)
                                    {
                                        lineEnd = constantLine.MOB.Right;
                                    }
                                    else
                                    {
                                        lineStart = constantLine.MOB.X;
                                    }
                                }
                                else
                                {
                                    // Otherwise both ends are clamped into MOB's horizontal range.
                                    // This trims the default overshoot of one line width, or an
                                    // EOB from an earlier call that lies outside the axis area.
                                    if (lineStart < constantLine.MOB.X)
                                    {
                                        lineStart = constantLine.MOB.X;
                                    }
                                    if (constantLine.MOB.Right < lineEnd)
                                    {
                                        lineEnd = constantLine.MOB.Right;
                                    }
                                }

                                // A highlighted line is drawn 2 pixels wider, with a colour
                                // blended 50 between its own colour and the highlight colour. In
                                // Blink mode UR is the blend colour and IS is incremented, while
                                // any other mode blends with DefaultColors.K.
                                if (constantLine.IsHighlighted())
                                {
                                    Color mouseHighlightColor = DefaultColors.K;
                                    float extraWidth = 0f;
                                    if (constantLine.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        constantLine.HB = true;
                                        mouseHighlightColor = UR;
                                        IS++;
                                        extraWidth = 2f;
                                    }
                                    else
                                    {
                                        constantLine.HB = true;
                                        mouseHighlightColor = DefaultColors.K;
                                        extraWidth = 2f;
                                    }

                                    // lineDrawData is what QAB.SB returns for the two points
                                    // (lineStart, lineY) and (lineEnd, lineY). It is disposed
                                    // right after it is drawn further down.
                                    lineDrawData = QAB.SB(
                                        new RenderingDefinitions.PointFloat[] { new RenderingDefinitions.PointFloat((float)lineStart, (float)lineY), new RenderingDefinitions.PointFloat((float)lineEnd, (float)lineY) },
                                        false, // bMultipleDrawCalls
                                        constantLine.m_lineStyle.m_fWidth + extraWidth,
                                        constantLine.m_lineStyle.m_enumPattern,
                                        constantLine.m_lineStyle.m_iPatternScale,
                                        constantLine.m_lineStyle.m_enumAntiAliasing,
                                        ExtensionsClass.CalculateGradient(constantLine.m_lineStyle.m_color, mouseHighlightColor, 50).ToArgb(),
                                        constantLine.m_lineStyle.KBB,
                                        true,
                                        false);
                                }
                                else
                                {
                                    // HB is set false here and true in the highlighted branch, so
                                    // it always matches the look chosen on this pass.
                                    constantLine.HB = false;

                                    lineDrawData = QAB.SB(
                                        new RenderingDefinitions.PointFloat[] { new RenderingDefinitions.PointFloat((float)lineStart, (float)lineY), new RenderingDefinitions.PointFloat((float)lineEnd, (float)lineY) },
                                        false, // bMultipleDrawCalls
                                        constantLine.m_lineStyle.m_fWidth,
                                        constantLine.m_lineStyle.m_enumPattern,
                                        constantLine.m_lineStyle.m_iPatternScale,
                                        constantLine.m_lineStyle.m_enumAntiAliasing,
                                        constantLine.m_lineStyle.m_color.ToArgb(),
                                        constantLine.m_lineStyle.KBB,
                                        true,
                                        false);
                                }

                                // clipRect keeps the full height of the drawing area but only the
                                // horizontal span of lineStart to lineEnd. For example, 50 to 450
                                // gives X 50 and Width 400.
                                RectangleF clipRect = (RectangleF)rectSeriesDrawingArea;
                                clipRect.X = lineStart;
                                clipRect.Width = lineEnd - lineStart;

                                // DOB is cleared on every drawn pass. From now on, later calls
                                // chain from the EOB saved above.
                                constantLine.DOB = false;

                                // The clip is narrowed to the Y axis segment only when the line
                                // asks for it and the layout is Stacked or Segmented. That segment
                                // rectangle is also intersected with the drawing area, so it never
                                // reaches outside the area.
                                if (constantLine.m_bLimitYToStackSegment)
                                {
                                    if (yAxesLayout == YAxesLayout.Stacked ||
                                        yAxesLayout == YAxesLayout.Segmented)
                                    {
                                        RectangleF segmentClip = new RectangleF(clipRect.Left, segmentTop, clipRect.Width, segmentHeight);
                                        segmentClip.Intersect((RectangleF)rectSeriesDrawingArea);
                                        QAB.YB(segmentClip);
                                    }
                                    else
                                    {
                                        QAB.YB(clipRect);
                                    }
                                }
                                else
                                {
                                    QAB.YB(clipRect);
                                }

                                // For a line with BLB set, PMD builds shadow data across the axis
                                // minimum to maximum and the current segment. It is passed to
                                // QAB.MB between QAB.KB and QAB.LB and disposed at once, and
                                // QAB.NB follows after the line itself.
                                if (constantLine.BLB != null) // dropShadow
                                {
                                    QAB.KB();
                                    QAB.JB(clipRect);
                                    global::A.UC shadowData = PMD(
                                        constantLine,
                                        axisX.m_dMinimum, //dValueBegin
                                        axisX.m_dMaximum, //dValueEnd
                                        segmentTop,
                                        segmentHeight);
                                    QAB.MB(shadowData);
                                    QAB.LB();
                                    RenderingEngine.DrawData.Dispose(shadowData);
                                }

                                // The line is passed to QAB.HB after the shadow block, and before
                                // the QAB.NB call that closes the shadow.
                                QAB.HB(lineDrawData, true);

                                if (constantLine.BLB != null) // dropShadow
                                {
                                    QAB.NB();
                                }

                                // The line data is disposed on each pass, and the line's KJB is
                                // disposed and set to null too, so nothing from this frame is kept
                                // on the line.
                                lineDrawData.Dispose();
                                RenderingEngine.DrawData.DisposeAndNull(ref constantLine.KJB);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw Band primitives.
        /// </summary>
        private void GMD(
            Axes.AxisX axisX, // axisXBottomOrMiddleOrTop
            global::A.FC whichAxesLayer,
            double axisViewXStart,
            double axisViewXEnd,
            int bottomOrTop,
            System.Drawing.Rectangle rectDrawingArea,
            int stackedAxisXScaleSection = -1
            )
        {
            // These outputs are assigned inside the Y-bound or X-bound branch that uses them. They
            // are declared up front and shared by every band in the loop.
            float segmentTop;
            float segmentHeight;
            float yTop;
            float yBottom;
            float rectWidth;
            float rectX;

            //Store clipping
            RectangleF storedClip = QAB.XB();

            // scaleSection stays null unless a non-negative section index is given, which the
            // default of -1 is not. With an index, it comes from ZK.A when bottomOrTop is 0 and
            // from ZK.C otherwise.
            global::A.FI scaleSection = null;
            if (0 <= stackedAxisXScaleSection)
            {
                if (bottomOrTop == 0)
                {
                    scaleSection = axisX.ZK.A[stackedAxisXScaleSection];
                }
                else
                {
                    scaleSection = axisX.ZK.C[stackedAxisXScaleSection];
                }
            }

            // Layered is the default when the view has no axis layout object. It only matters for
            // bands that are limited to their stack segment.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            // A null band list is replaced by an empty array. The loop then runs zero times and
            // the final QAB.YB(storedClip) still runs.
            IList<SeriesXY.Band> bands = m_viewXY.m_listBands;
            if (bands == null)
            {
                bands = new SeriesXY.Band[] { };
            }

            foreach (SeriesXY.Band band in bands)
            {
                if (band.m_bVisible)
                {
                    // XDC is called only when the axis that the band is bound to is still
                    // unresolved. A Y-bound band may keep a null MB, and an X-bound band a null
                    // NB.
                    if ((band.MB == null && band.m_enumBinding == AxisBinding.XAxis)
                        ||
                        (band.NB == null && band.m_enumBinding == AxisBinding.YAxis)
                        )
                    {
                        band.XDC(m_viewXY);
                    }

                    // Only X-bound bands have their X axis validated. A Y-bound band is valid on
                    // any X axis pass.
                    if (band.m_enumBinding == AxisBinding.XAxis && !m_viewXY.ZRE(band))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, axisX.GetChartStringByKey(MessageIndexStrings.InvalidAxisIndexForseriesparentPropertyAssignedXAxisPropertyMustBeOk), false);
                    }

                    // valueMin and valueMax are the band's ends in ascending order, so begin 8 and
                    // end 3 give 3 and 8. They are used only for the visibility tests; the pixel
                    // mapping later uses the raw begin and end and sorts the pixels afterwards.
                    double valueMin = band.m_dValueBegin;
                    double valueMax = band.m_dValueEnd;
                    if (band.m_dValueEnd < band.m_dValueBegin)
                    {
                        valueMin = band.m_dValueEnd;
                        valueMax = band.m_dValueBegin;
                    }

                    // Y-bound bands always pass this test. X-bound bands must belong to axisX and
                    // overlap the view range. For example, with a view of 0..10, a band of 12..15
                    // is skipped, while a band of 10..15 touches the view and is kept.
                    if (band.m_enumBinding != AxisBinding.XAxis || (band.MB == axisX && !(axisViewXEnd < valueMin || valueMax < axisViewXStart)))
                    {
                        // For Y-bound bands the Y axis assignment must be valid before its range
                        // is read, otherwise an exception stops the pass.
                        if (band.m_enumBinding == AxisBinding.YAxis && !m_viewXY.ASE(band))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, axisX.GetChartStringByKey(MessageIndexStrings.InvalidAxisIndexForseriesparentPropertyAssignedYAxisPropertyMustBeOk), false);
                        }
                        Axes.AxisY axisY = band.NB;
                        // A Y-bound band needs its value range to overlap the Y axis minimum to
                        // maximum. X-bound bands skip this vertical test.
                        if (
                            (band.m_enumBinding == AxisBinding.YAxis && band.NB == axisY && !(axisY.m_dMaximum < valueMin || valueMax < axisY.m_dMinimum))
                            ||
                            (band.m_enumBinding != AxisBinding.YAxis)//WE DONT NEED TO CHECK Y BOUNDARIES IF BINDING IS XAXIS
                            )
                        {
                            bool skipRendering = false;
                            // HWD may set skipRendering to true, which skips this band while
                            // leaving the other bands in the loop unaffected.
                            band.HWD(ref skipRendering);
                            if (skipRendering == false)
                            {
                                System.Drawing.Rectangle clipArea;
                                // X-bound bands use the drawing area passed in as their base clip,
                                // and Y-bound bands use m_viewXY.BDC.
                                if (band.m_enumBinding == AxisBinding.XAxis)
                                {
                                    clipArea = rectDrawingArea;
                                }
                                else
                                {
                                    clipArea = m_viewXY.BDC;
                                }
                                // The stack-segment limit applies only when the band has a Y axis.
                                // The segment keeps BDC's horizontal span, takes the axis
                                // segment's top and height, and is intersected with the base clip.
                                if (axisY != null && band.m_bLimitYToStackSegment)
                                {
                                    axisY.GetGraphSegmentTopAndHeight(
                                        out float stackTop,
                                        out float stackHeight);
                                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                                    {
                                        System.Drawing.RectangleF segmentClip = new System.Drawing.RectangleF(
                                            m_viewXY.BDC.Left,
                                            stackTop,
                                            m_viewXY.BDC.Width,
                                            stackHeight);
                                        segmentClip.Intersect(clipArea);
                                        QAB.YB(segmentClip);
                                    }
                                    else
                                    {
                                        QAB.YB(clipArea);
                                    }
                                }
                                else
                                {
                                    QAB.YB(clipArea);
                                }

                                // The fill colours are saved here. They are written back on each
                                // early continue in the X-bound branch and again when the band is
                                // in the Drag mouse state.
                                Color storedColor = band.m_fill.m_color;
                                Color storedColorGradient = band.m_fill.m_colorGradient;
                                Color storedTintColor = band.m_fill.m_bitmapFill.m_imageTintColor;

                                if (band.m_enumBinding == AxisBinding.YAxis)
                                {
                                    // A band drawn behind is emitted only when whichAxesLayer is
                                    // A, and any other band only when it is C, so each band is
                                    // drawn in exactly one layer pass.
                                    bool renderInThisLayer = false;
                                    if (band.m_bIsBehind && whichAxesLayer == global::A.FC.A)//ADDED TO PREVENT UNNECESSARY REDRAW
                                    {
                                        renderInThisLayer = true;
                                    }
                                    else if (band.m_bIsBehind == false && whichAxesLayer == global::A.FC.C)
                                    {
                                        renderInThisLayer = true;
                                    }

                                    if (renderInThisLayer)
                                    {
                                        band.NB.GetGraphSegmentTopAndHeight(
                                            out segmentTop,
                                            out segmentHeight);
                                        // Both band ends are mapped to pixel rows with APC, then
                                        // sorted so that yTop is the smaller row, then rounded.
                                        // This handles bands entered in either order and axes
                                        // whose pixels grow in either direction.
                                        float yBegin = axisY.APC(
                                            band.m_dValueBegin,
                                            segmentTop,
                                            segmentHeight);
                                        float yEnd = axisY.APC(
                                            band.m_dValueEnd,
                                            segmentTop,
                                            segmentHeight);
                                        if (yBegin > yEnd)
                                        {
                                            yBottom = yBegin;
                                            yTop = yEnd;
                                        }
                                        else
                                        {
                                            yTop = yBegin;
                                            yBottom = yEnd;
                                        }
                                        yTop = MathRoutines.RoundToInt(yTop);
                                        yBottom = MathRoutines.RoundToInt(yBottom);
                                        // The horizontal limits come from UK for the bottom axis
                                        // (bottomOrTop 0) and from VK otherwise. They are used
                                        // only when a scale section is given.
                                        float xLeft = bottomOrTop == 0 ? axisX.UK.Left : axisX.VK.Left;
                                        float xRight = bottomOrTop == 0 ? axisX.UK.Right : axisX.VK.Right;
                                        bool reversed = axisX.m_bReversed;
                                        // borderMargin is the border width truncated to int plus
                                        // 1. For example, 2.5 gives 3. The fill rectangle grows by
                                        // this margin on each side when there is no scale section.
                                        float borderMargin = (int)band.m_fBorderWidth + 1;
                                        float scaleBreakGap = -1f;
                                        // With a scale section the band is chained across sections
                                        // the same way as constant lines. The edge computed now
                                        // goes into EOB, and while DOB is false the other edge
                                        // comes from the EOB of an earlier call. On a reversed
                                        // axis half a pixel more is also taken off the left edge.
                                        if (global::A.FI.O(scaleSection, null))
                                        {
                                            if (0 <= scaleSection.I)
                                            {
                                                Axes.ScaleBreak scaleBreak = axisX.LL[scaleSection.I];
                                                scaleBreakGap = scaleBreak.m_fGap;
                                            }
                                            if (reversed)
                                            {
                                                if (band.DOB == false)
                                                {
                                                    xRight = band.EOB;
                                                }
                                                xLeft = axisX.DL.J.Left - scaleBreakGap - 0.5f;
                                                band.EOB = (int)xLeft;
                                            }
                                            else
                                            {
                                                if (band.DOB == false)
                                                {
                                                    xLeft = band.EOB;
                                                }
                                                xRight = axisX.DL.J.Right + scaleBreakGap;
                                                band.EOB = (int)xRight;
                                            }
                                            rectX = xLeft;
                                            rectWidth = xRight - xLeft;
                                        }
                                        else
                                        {
                                            // Without a section, the band spans from NS to MS -
                                            // PS, widened by the margin on both sides. For
                                            // example, NS 50, MS 800, PS 20 and margin 3 give X 47
                                            // and Width 736, ending at 783.
                                            rectX = NS - borderMargin;
                                            rectWidth = MS - PS - NS + 2 * borderMargin;
                                        }

                                        // The height adds 1 so that both the top and the bottom
                                        // row are inside the rectangle. For example, yTop 100 and
                                        // yBottom 140 give a height of 41.
                                        System.Drawing.RectangleF fillRect = new System.Drawing.RectangleF(
                                            rectX, // X
                                            yTop, // Y
                                            rectWidth, // Width
                                            yBottom - yTop + 1); // Height
                                        band.DOB = false;
                                        // AOB is 1 pixel inside NS to MS - PS on each side. With
                                        // the numbers above that is X 51 and Width 728. It is used
                                        // both for title placement and as the horizontal span of
                                        // the fill area.
                                        band.AOB = new global::System.Drawing.RectangleF(
                                            (NS + 1),
                                            yTop,
                                            MS - PS - NS - 2,
                                            yBottom - yTop + 1);
                                        // AOB is also intersected with BDC, but only when both the
                                        // chart's auto placement and the title's auto placement
                                        // are switched on.
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
                                            && band.m_title.m_bAutoPlacement)
                                        {
                                            //Clips top and bottom within scrollbars also
                                            band.AOB.Intersect(m_viewXY.BDC);
                                        }
                                        // Real clipping rectangle
                                        System.Drawing.RectangleF fillArea = new RectangleF();
                                        // fillArea takes AOB's horizontal span and the rounded
                                        // band rows, and is then intersected with BDC. It, rather
                                        // than fillRect, is what EMD receives as the area to fill.
                                        fillArea.X = band.AOB.X;
                                        fillArea.Y = yTop;
                                        fillArea.Width = band.AOB.Width;
                                        fillArea.Height = yBottom - yTop + 1;
                                        fillArea.Intersect(m_viewXY.BDC);

                                        //Initialize to first rectangle and fill
                                        List<RectangleF> advFillAreas = new List<RectangleF>();
                                        // EMD works on parallel lists of areas and fills, so the
                                        // band's single area and single fill go in as index 0.
                                        advFillAreas.Add(fillArea);
                                        List<Fill> advFills = new List<Fill>();
                                        advFills.Add(band.m_fill);
                                        // fillRect includes the border margin and goes to QAB.YB
                                        // before the shadow and the fill are emitted.
                                        QAB.YB(fillRect);

                                        //Apply dropshadow
                                        bool hasShadow = band.BLB != null;
                                        // With a drop shadow, PMD builds shadow data over the
                                        // view's X range and the band's segment. A white brush
                                        // covering KS by JS is passed to QAB.IB between QAB.KB and
                                        // QAB.LB, and both objects are disposed straight after
                                        // use.
                                        if (hasShadow)
                                        {
                                            global::A.UC drawData = PMD(
                                                band,
                                                axisViewXStart, // dValueBegin
                                                axisViewXEnd, // dValueEnd
                                                segmentTop,
                                                segmentHeight);

                                            RectangleF area = new RectangleF(0, 0, KS, JS);
                                            global::A.UC chartBackgroundStrokeBrush = QAB.VB(
                                                area,
                                                0, //Angle
                                                Color.White,
                                                Color.White,
                                                0
                                                );
                                            QAB.KB();
                                            QAB.IB(chartBackgroundStrokeBrush);

                                            QAB.MB(drawData);
                                            QAB.LB();
                                            RenderingEngine.DrawData.Dispose(drawData);
                                            RenderingEngine.DrawData.Dispose(chartBackgroundStrokeBrush);
                                        }

                                        //Render to fill
                                        EMD(
                                            advFillAreas,
                                            advFills,
                                            0, // iAdvancedFillsLoop
                                            band.m_fBorderWidth,
                                            band.m_colorBorder,
                                            hasShadow);

                                        // A visible title is placed by JMD within the drawing
                                        // area. A hidden one is handed to the label locator's OOE.
                                        if (band.m_title.m_bVisible)
                                        {
                                            JMD(
                                                band,
                                                rectDrawingArea);
                                        }
                                        else
                                        {
                                            m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                        }

                                        // QAB.KB is called a second time after the fill when the
                                        // band has a shadow.
                                        if (hasShadow)
                                        {
                                            QAB.KB();
                                        }

                                        // After each Y-bound band, the drawing area is passed to
                                        // QAB.YB again before the next band is handled.
                                        QAB.YB(rectDrawingArea);
                                    }
                                }
                                else if (band.m_enumBinding == AxisBinding.XAxis)
                                {
                                    // X-bound bands follow the same layer rule: those drawn behind
                                    // go in pass A and the others in pass C.
                                    bool renderInThisLayer = false;
                                    if (band.m_bIsBehind && whichAxesLayer == global::A.FC.A)//Added because of unnecessary redrawing
                                    {
                                        renderInThisLayer = true;
                                    }
                                    else if (band.m_bIsBehind == false && whichAxesLayer == global::A.FC.C)
                                    {
                                        renderInThisLayer = true;
                                    }
                                    if (renderInThisLayer)
                                    {
                                        global::A.EI axisRange;
                                        if (bottomOrTop == 0)
                                        {
                                            axisRange = axisX.ZK.F;
                                        }
                                        else
                                        {
                                            axisRange = axisX.ZK.H;
                                        }
                                        double axisScaleValue = axisRange.I;
                                        // The default pixel span runs from QZ to KS - SZ. A scale
                                        // section moves the left edge to its truncated J.Left, and
                                        // the right edge to KS - SZ when that is smaller than
                                        // J.Right, otherwise to J.Right + 0.5. For example, with
                                        // KS - SZ at 780 and J.Right at 500.2, pixelRight becomes
                                        // 500.
                                        int pixelWidth = KS - QZ - SZ;
                                        float pixelLeft = QZ;
                                        float pixelRight = KS - SZ;
                                        if (global::A.FI.O(scaleSection, null))
                                        {
                                            pixelLeft = (int)scaleSection.J.Left;
                                            pixelRight = (int)(pixelRight < scaleSection.J.Right ? pixelRight : scaleSection.J.Right + 0.5f);
                                            pixelWidth = (int)(pixelRight - pixelLeft);
                                        }
                                        // Both band ends are mapped through ERC with the same view
                                        // start, the ZLC values of the view ends and the same
                                        // pixel span, so the two results are on the same scale.
                                        float xBegin = (float)axisX.ERC(
                                            axisViewXStart,
                                            axisX.ZLC(axisViewXStart),
                                            axisX.ZLC(axisViewXEnd),
                                            band.m_dValueBegin,
                                            axisScaleValue,
                                            pixelWidth,
                                            pixelLeft,
                                            pixelRight);
                                        float xEnd = (float)axisX.ERC(
                                            axisViewXStart,
                                            axisX.ZLC(axisViewXStart),
                                            axisX.ZLC(axisViewXEnd),
                                            band.m_dValueEnd,
                                            axisScaleValue,
                                            pixelWidth,
                                            pixelLeft,
                                            pixelRight);
                                        // The pixels are rounded and sorted, so bandLeft is never
                                        // greater than bandRight, whether the axis is reversed or
                                        // begin is larger than end.
                                        xBegin = MathRoutines.RoundToInt(xBegin);
                                        xEnd = MathRoutines.RoundToInt(xEnd);
                                        float bandLeft;
                                        float bandRight;
                                        if (xEnd > xBegin)
                                        {
                                            bandRight = xEnd;
                                            bandLeft = xBegin;
                                        }
                                        else
                                        {
                                            bandLeft = xEnd;
                                            bandRight = xBegin;
                                        }

                                        // A band lying wholly left of the left margin or right of
                                        // KS minus the right margin is skipped. Its title is
                                        // handed to OOE and its fill colours are restored, because
                                        // the continue bypasses the restore at the bottom of the
                                        // loop.
                                        if (bandRight < m_viewXY.m_iMarginLeft || KS - m_viewXY.m_iMarginRight < bandLeft)
                                        {
                                            m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                            // restore fill

                                            band.m_fill.m_color = storedColor;
                                            band.m_fill.m_colorGradient = storedColorGradient;
                                            band.m_fill.m_bitmapFill.m_imageTintColor = storedTintColor;

                                            continue;
                                        }

                                        // bandRect covers BDC vertically plus the border width
                                        // above and below, and adds half a pixel of width. For
                                        // example, BDC Top 20 and Height 400 with border 2 give
                                        // Top 18 and Height 404.
                                        float borderWidth = band.m_fBorderWidth;
                                        System.Drawing.RectangleF bandRect = new System.Drawing.RectangleF(
                                            bandLeft,
                                            m_viewXY.BDC.Top - borderWidth,
                                            bandRight - bandLeft + 0.5f,
                                            m_viewXY.BDC.Height + borderWidth * 2);
                                        // When auto placement is on, the rectangle is clipped to
                                        // the drawing area only so the emptiness test below can
                                        // see it. It is rebuilt unclipped before the fill.
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
                                            && band.m_title.m_bAutoPlacement)
                                        {
                                            bandRect.Intersect(rectDrawingArea);
                                        }
                                        // An empty or negative size after that clip is treated
                                        // like an off-screen band: the title goes to OOE, the
                                        // colours are restored, and the loop continues.
                                        if (bandRect.Width <= 0 || bandRect.Height <= 0)
                                        {
                                            m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                            // restore fill

                                            band.m_fill.m_color = storedColor;
                                            band.m_fill.m_colorGradient = storedColorGradient;
                                            band.m_fill.m_bitmapFill.m_imageTintColor = storedTintColor;

                                            continue;
                                        }

                                        // not clipped for fill
                                        bandRect = new System.Drawing.RectangleF(
                                            bandLeft,
                                            m_viewXY.BDC.Top - borderWidth,
                                            bandRight - bandLeft + 0.5f,
                                            m_viewXY.BDC.Height + borderWidth * 2);

                                        // The fill uses the unclipped rectangle, so the border
                                        // width reaches past BDC.
                                        List<RectangleF> advFillAreas = new List<RectangleF>();
                                        advFillAreas.Add(bandRect);
                                        List<Fill> advFills = new List<Fill>();
                                        advFills.Add(band.m_fill);

                                        //Apply dropshadow
                                        bool hasShadow = band.BLB != null;
                                        // For X-bound bands the shadow is built over BDC's top and
                                        // height instead of a Y axis segment, because these bands
                                        // span the full graph height.
                                        if (hasShadow)
                                        {
                                            global::A.UC drawData = PMD(
                                                band,
                                                axisViewXStart, // dValueBegin
                                                axisViewXEnd, // dValueEnd
                                                m_viewXY.BDC.Top,
                                                m_viewXY.BDC.Height);

                                            RectangleF area = new RectangleF(0, 0, KS, JS);
                                            global::A.UC chartBackgroundStrokeBrush = QAB.VB(
                                                area,
                                                0, //Angle
                                                Color.White,
                                                Color.White,
                                                0
                                                );
                                            QAB.KB();
                                            QAB.IB(chartBackgroundStrokeBrush);

                                            QAB.MB(drawData);
                                            QAB.LB();
                                            RenderingEngine.DrawData.Dispose(drawData);
                                            RenderingEngine.DrawData.Dispose(chartBackgroundStrokeBrush);
                                        }

                                        // EMD gets false as its last argument in this X-bound
                                        // branch, while the Y-bound branch passes hasShadow.
                                        EMD(
                                            advFillAreas,
                                            advFills,
                                            0, // iAdvancedFillsLoop
                                            band.m_fBorderWidth,
                                            band.m_colorBorder,
                                            false); // bUseDropShadow

                                        // The clipped rectangle is appended to YNB for the bottom
                                        // axis or ZNB for the top axis. Every drawn pass adds one
                                        // entry to these lists.
                                        bandRect.Intersect(rectDrawingArea);
                                        if (bottomOrTop == 0)
                                        {
                                            band.YNB.Add(bandRect);
                                        }
                                        else
                                        {
                                            band.ZNB.Add(bandRect);
                                        }

                                        // Titles are placed or handed to OOE the same way as for
                                        // Y-bound bands.
                                        if (band.m_title.m_bVisible)
                                        {
                                            JMD(band, rectDrawingArea);
                                        }
                                        else
                                        {
                                            m_viewXY.m_autoLabelLocator.OOE(band.m_title);
                                        }

                                        //Draw dropshadow
                                        if (hasShadow)
                                        {
                                            // As in the Y-bound branch, QAB.KB is called again
                                            // after the fill when a shadow was drawn.
                                            QAB.KB();
                                        }

                                    }
                                }
                                // A band in the Drag mouse state gets the fill colours that were
                                // saved before drawing written back into it.
                                if (band.I == MouseItemBase.ObjectMouseState.Drag)
                                {
                                    // restore fill
                                    band.m_fill.m_color = storedColor;
                                    band.m_fill.m_colorGradient = storedColorGradient;
                                    band.m_fill.m_bitmapFill.m_imageTintColor = storedTintColor;
                                }
                            }
                        }
                    }
                }

            }

            // The rectangle saved from QAB.XB before the loop is passed back to QAB.YB, so the
            // value in effect before GMD ran is set again after the bands have passed their own
            // rectangles.
            QAB.YB(storedClip);
        }

        /// <summary>
        /// Lays out one annotation for a view and axis side, then draws its shadow, its anchor
        /// lines, its body and, through IMD, its text. The clip and text measurement in effect
        /// before the call are restored or cleared at the end.
        /// </summary>
        private void HMD(
            double axisViewXStart,
            double axisViewXEnd,
            int axisView,
            int bottomOrTop,
            System.Drawing.Rectangle graphArea,
            Annotations.AnnotationXY annotation,
            global::A.FI stackedScaleSection = null
            )
        {
            // When SJC reports false for this view, XDC runs before anything is laid out.
            if (annotation.SJC(m_viewXY) == false)
            {
                annotation.XDC(m_viewXY);
            }

            // A text style whose F is still null gets XDC with the annotation before the text is
            // used.
            if (annotation.m_textStyle != null && annotation.m_textStyle.F == null)
            {
                annotation.m_textStyle.XDC(annotation);
            }

            // Missing axes are resolved from the stored axis indexes: GLC for the X axis and FLC
            // for the Y axis.
            if (annotation.MB == null)
                annotation.GLC(annotation.m_iAssignXAxisIndex);

            if (annotation.NB == null)
                annotation.FLC(annotation.m_iAssignYAxisIndex);

            // Only when a stacked scale section is given and the sizing is AxisValuesBoundaries
            // does IGC lay out against that section. Every other case uses BKC with the view
            // range.
            if (global::A.FI.O(stackedScaleSection, null))
            {
                if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                {
                    annotation.IGC(stackedScaleSection, axisView, true);
                }
                else
                {
                    annotation.BKC(axisViewXStart, axisViewXEnd, axisView);
                }
            }
            else
            {
                annotation.BKC(axisViewXStart, axisViewXEnd, axisView);
            }

            // The flag for this view index in UC is set on every call, whether or not the body is
            // drawn below.
            annotation.UC[axisView] = true;

            // Clipping on a scale break needs four things: the X axis reports a break through BRC
            // for this view, the annotation asks for it, the view index is 0, and the axis does
            // not scroll.
            bool clipOnScaleBreak = false;
            if (annotation.MB != null)
            {
                clipOnScaleBreak = annotation.MB.BRC(axisView) && annotation.m_bClipOnScaleBreak &&
                    axisView == 0 && annotation.MB.m_enumScrollMode == XAxisScrollMode.None;
            }

            // Both clip rectangles start as the whole MS by LS area. Rectangle is a struct, so
            // lineClipRect is an independent copy that can be changed separately.
            System.Drawing.Rectangle clipRect = new global::System.Drawing.Rectangle(0, 0, MS, LS);
            System.Drawing.Rectangle lineClipRect = clipRect;

            // The clip is narrowed only for annotations drawn behind the axes. Others keep the
            // full area.
            if (annotation.m_bRenderBehindAxes)
            {
                // When the annotation is limited to the graph margins, the graph area becomes the
                // base of both clips.
                if (annotation.m_bLimitInsideGraphMargins)
                {
                    clipRect = graphArea;
                    lineClipRect = clipRect;
                }
                // While the X axis sweeps, the clip is narrowed to UK for view 0 or to VK for the
                // other view, and anchor lines use the same clip.
                if (annotation.m_bClipWhenXAxisSweeping && annotation.MB != null
                    && annotation.MB.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    if (axisView == 0)
                    {
                        clipRect.Intersect(annotation.MB.UK);
                    }
                    else
                    {
                        clipRect.Intersect(annotation.MB.VK);
                    }
                    lineClipRect = clipRect;
                }
                else if (global::A.FI.O(stackedScaleSection, null))
                {
                    // With scale-break clipping, the clip is also intersected with the section's J
                    // rectangle, truncated to int.
                    if (clipOnScaleBreak)
                    {
                        clipRect.Intersect(new System.Drawing.Rectangle(
                            (int)stackedScaleSection.J.X, (int)stackedScaleSection.J.Y, (int)stackedScaleSection.J.Width, (int)stackedScaleSection.J.Height));
                        lineClipRect = clipRect;
                    }
                    // When the annotation is not limited to the margins, anchor lines share the
                    // body clip.
                    if (annotation.m_bLimitInsideGraphMargins == false)
                    {
                        lineClipRect = clipRect;
                    }
                    else
                    {
                        // Otherwise anchor lines span the rounded section and add the break gap,
                        // shifted left by the gap on a reversed axis. For example, J.Left 100.4,
                        // Width 200.6 and gap 8 give X 100 and Width 209, or X 92 when reversed.
                        lineClipRect.X = MathRoutines.RoundToInt(stackedScaleSection.J.Left);
                        lineClipRect.Width = MathRoutines.RoundToInt(stackedScaleSection.J.Width);
                        if (0 <= stackedScaleSection.I)
                        {
                            int gap = MathRoutines.RoundToInt(annotation.MB.LL[stackedScaleSection.I].m_fGap);
                            lineClipRect.Width += gap;
                            if (annotation.MB.m_bReversed)
                            {
                                lineClipRect.X -= gap;
                            }
                        }
                    }
                }
            }

            // The saved rectangle is passed back to QAB.YB at the end of the method.
            System.Drawing.RectangleF storedClip = QAB.XB();

            // The shadow needs IF, a visible shadow and SC. Its rectangle is centred on VD, moved
            // by the shadow offset, with XD as its size. For example, VD (200,150), XD 80×40 and
            // offset (3,3) give (163,133,80,40).
            if (annotation.IF && annotation.m_shadow.m_bVisible && annotation.SC != null)
            {
                System.Drawing.RectangleF shadowRect = new System.Drawing.RectangleF(
                    annotation.VD.X - annotation.XD.Width / 2 + annotation.m_shadow.m_offset.m_iX,
                    annotation.VD.Y - annotation.XD.Height / 2 + annotation.m_shadow.m_offset.m_iY,
                    annotation.XD.Width,
                    annotation.XD.Height);
                QAB.YB(clipRect);
                QAB.KB();
                AMD(annotation.SC);
                QAB.LB();

                // A temporary solid fill in the shadow colour, with no parent node, is passed to
                // ZMD and disposed right after use.
                Fill advFill = new global::Arction.Wpf.SemibindableCharting.Fill((IChartNode)null);
                advFill.m_color = annotation.m_shadow.m_color;
                advFill.m_enumGradientFillType = GradientFill.Solid;

                ZMD(
                    shadowRect,
                    annotation.ZD,
                    advFill,
                    false,
                    System.Drawing.RectangleF.Empty,
                    annotation.m_dAngle,
                    BorderType.None,
                    0,
                    System.Drawing.Color.Transparent,
                    System.Drawing.Color.Transparent);

                QAB.NB();
                advFill.Dispose();
            }

            // Draw line that runs from anchor to annotation but under it
            if (annotation.NC != null)
            {
                // Anchor lines use their own clip. OC and PC are drawn only when NC exists, and
                // always after it.
                QAB.YB(lineClipRect);
                QAB.HB(annotation.NC);
                if (annotation.OC != null)
                {
                    QAB.HB(annotation.OC);
                }
                if (annotation.PC != null)
                {
                    QAB.HB(annotation.PC);
                }
            }

            // From here on the body and text use clipRect instead of the anchor-line clip.
            QAB.YB(clipRect);

            // IF gates the body, the QC item and the text. Anchor lines and the cleanup below do
            // not depend on it.
            if (annotation.IF)
            {
                // The body rectangle is the shadow rectangle without the offset, centred on VD
                // with size XD. It is drawn with the annotation's own fill and angle after AMD(RC)
                // runs between QAB.KB and QAB.LB.
                if (annotation.RC != null)
                {
                    QAB.KB();
                    AMD(annotation.RC);
                    QAB.LB();

                    System.Drawing.RectangleF annotationRect = new System.Drawing.RectangleF(
                        annotation.VD.X - annotation.XD.Width / 2,
                        annotation.VD.Y - annotation.XD.Height / 2,
                        annotation.XD.Width,
                        annotation.XD.Height);

                    ZMD(
                        annotationRect,
                        annotation.ZD,
                        annotation.m_fill,
                        false,
                        clipRect,
                        annotation.m_dAngle,
                        BorderType.None,
                        0,
                        System.Drawing.Color.Transparent,
                        System.Drawing.Color.Transparent);
                }
                if (annotation.QC != null)
                {
                    QAB.HB(annotation.QC, true);
                }
                // Text is drawn last, so it comes after the body and QC. IMD receives KD as the
                // graph position and MD as the reference point.
                if (annotation.m_textStyle.m_bVisible)
                {
                    IMD(
                        annotation,
                        annotation.KD,
                        annotation.MD);
                }
            }
            // The measured text rectangle is reset on every call, including when IF is false. IMD
            // measures it again through TJC before reading it.
            annotation.m_rectTextMeasured = System.Drawing.Rectangle.Empty;
            QAB.YB(storedClip);
        }

        /// <summary>
        /// Draws an annotation's text rows around a graph position. The reference point shifts the
        /// whole block, each row is aligned left, right or centre inside the block, and rows are
        /// rotated about the anchor when the angle is not a whole turn.
        /// </summary>
        private void IMD(
            Annotations.AnnotationXY annotation,
            PointFloat graphPosition, // vecGraph
            PointFloat referencePoint // vecReferencePoint
            )
        {
            // The anchor is truncated to whole pixels. Rotation and all row positions are measured
            // from it.
            RenderingDefinitions.PointFloat anchorPoint = new RenderingDefinitions.PointFloat((int)graphPosition.X, (int)graphPosition.Y);
            // LSE is called when the font has no WinForms font yet, before that font is read on
            // the next line.
            if (annotation.m_textStyle.m_font.m_fontWinforms == null)
            {
                annotation.m_textStyle.m_font.LSE();
            }
            global::System.Drawing.Font font = annotation.m_textStyle.m_font.m_fontWinforms;
            // TJC(true) runs before m_rectTextMeasured and the row fields are read below.
            annotation.TJC(true);
            RenderingDefinitions.PointFloat textPosition;

            RenderingDefinitions.BatchTextDrawItem textItem;

            //Calc text pos
            System.Drawing.RectangleF measuredRect = annotation.m_rectTextMeasured;
            // The offset moves the block's centre by (0.5 - reference) times its size. For a
            // 100×40 block, reference (0,0) gives (50,20), which puts the top-left at the anchor.
            // (0.5,0.5) gives no shift, and (1,1) gives (-50,-20).
            PointFloat offset = new PointFloat(
                measuredRect.Width * (0.5f - referencePoint.X),
                measuredRect.Height * (0.5f - referencePoint.Y));

            // Only the offset is rounded. The anchor is already whole, so the centre lands on
            // whole pixels.
            float centerX = anchorPoint.X + MathRoutines.RoundToInt(offset.X);
            float centerY = anchorPoint.Y + MathRoutines.RoundToInt(offset.Y);
            // leftX and rightX are the block edges that left and right multi-line alignment
            // measure from.
            float halfWidth = measuredRect.Width / 2;

            float leftX = centerX - halfWidth;
            float rightX = centerX + halfWidth;

            // Every row is drawn centred on its computed position, because its alignment is
            // already worked into rowX and rowY.
            RenderingDefinitions.PointFloat textAnchor = new RenderingDefinitions.PointFloat(0.5f, 0.5f);

            // The angle is converted to radians once and reused for every row and every shadow
            // copy.
            float angleRadians = SharpDX.Mathematics.MathUtil.DegreesToRadians((float)annotation.m_dAngle);

            // text rectangle per line.
            System.Drawing.RectangleF rowRect = new RectangleF();

            // rowY starts at the top edge of the text block, and each loop moves it down row by
            // row.
            float rowY = centerY - measuredRect.Height / 2;
            // With zero rows nothing is drawn, neither shadows nor text.
            if (0 < annotation.m_iRowCount)
            {
                // each line has same height so it may be calculated only once.
                rowRect.Height = annotation.m_fRowHeight;

                // shadows are drawn first, below the normal text
                if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                {
                    // The shadow pass repeats the main pass's row layout, so every shadow lines up
                    // with its row.
                    for (
                        int row = 0;
                        row < annotation.m_iRowCount;
                        row++
                        )
                    {
                        string rowText = annotation.m_sRowStrings[row];
                        rowRect.Width = annotation.m_fRowWidths[row];
                        // The first row adds half a row height so that rowY is a row centre, and
                        // each row then advances a full height. For example, centre 200, block
                        // height 60 and row height 20 give rows at 180, 200 and 220.
                        if (row == 0)
                        {
                            rowY += rowRect.Height / 2;
                        }
                        float rowX;
                        // For a block 100 wide centred at 200 and a row 60 wide, Left gives rowX
                        // 180, Right gives 220, and any other alignment gives 200.
                        if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                        {
                            rowX = leftX + rowRect.Width / 2;
                        }
                        else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                        {
                            rowX = rightX - rowRect.Width / 2;
                        }
                        else
                        {
                            rowX = centerX;
                        }
                        textPosition = new RenderingDefinitions.PointFloat(rowX, rowY);
                        rowY += rowRect.Height;
                        // DOC is applied only when the angle is not a multiple of 360. It receives
                        // the anchor, textPosition by reference and the angle in radians.
                        if (annotation.m_dAngle % 360 != 0)
                        {
                            Axes.AxisRoundBase.DOC(anchorPoint, ref textPosition, angleRadians);
                        }
                        if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                        {
                            TextShadow shadow = annotation.m_textStyle.m_shadow;
                            if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                            {
                                // The drop shadow is the row's position moved by the shadow
                                // offset, drawn in the shadow colour.
                                RenderingDefinitions.PointFloat shadowPosition = new RenderingDefinitions.PointFloat(textPosition.X + shadow.m_offset.m_iX, textPosition.Y + shadow.m_offset.m_iY);
                                System.Drawing.RectangleF shadowRect = new RectangleF(rowRect.Location, rowRect.Size);
                                // With layer grouping, text items are appended to the annotation's
                                // GE list instead of being passed to QAB.EC straight away.
                                if (annotation.m_bLayerGrouping)
                                {
                                    textItem = new RenderingDefinitions.BatchTextDrawItem(
                                    annotation, //parent
                                    null, //includeIdentityThenCompare
                                    rowText, //text
                                    shadowPosition, //point
                                    font, //font
                                    annotation.m_textStyle.m_shadow.m_color, //color
                                    RenderingDefinitions.Alignment.Center, //horizontalAlignment
                                    RenderingDefinitions.Alignment.Center, //verticalAlignment
                                    annotation.m_dAngle, //angle
                                    ref shadowRect //textRectangle
                                    );
                                    textItem.m_pnAnchor = textAnchor;
                                    annotation.GE.Add(textItem);
                                }
                                else
                                {
                                    QAB.EC(
                                        rowText,
                                        shadowPosition,
                                        textAnchor,
                                        font,
                                        annotation.m_textStyle.m_shadow.m_color,
                                        annotation.m_dAngle,
                                        ref shadowRect);
                                }
                            }
                            else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                            {
                                // The eight shift pairs form a one-pixel ring around the row:
                                // (1,-1), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1) and (0,-1).
                                int[] horizontalShifts = { 1, 1, 1, 0, -1, -1, -1, 0 };
                                int[] verticalShifts = { -1, 0, 1, 1, 1, 0, -1, -1 };

                                for (
                                    int shift = 0;
                                    shift < 8;
                                    shift++
                                    )
                                {
                                    // A fresh rectangle copy is made for each of the eight copies,
                                    // because every draw call takes it by reference.
                                    System.Drawing.RectangleF contrastRect = new RectangleF(rowRect.Location, rowRect.Size);
                                    RenderingDefinitions.PointFloat contrastPosition = new RenderingDefinitions.PointFloat(textPosition.X + horizontalShifts[shift], textPosition.Y + verticalShifts[shift]);
                                    if (annotation.m_bLayerGrouping)
                                    {
                                        textItem = new RenderingDefinitions.BatchTextDrawItem(
                                        annotation, //parent
                                        null, //includeIdentityThenCompare
                                        rowText, //text
                                        contrastPosition, //point
                                        font, //font
                                        annotation.m_textStyle.m_shadow.m_contrastColor, //color
                                        RenderingDefinitions.Alignment.Center, //horizontalAlignment
                                        RenderingDefinitions.Alignment.Center, //verticalAlignment
                                        annotation.m_dAngle, //angle
                                        ref contrastRect //textRectangle
                                        );
                                        textItem.m_pnAnchor = textAnchor;
                                        annotation.GE.Add(textItem);
                                    }
                                    else
                                    {
                                        QAB.EC(
                                            rowText,
                                            contrastPosition,
                                            textAnchor,
                                            font,
                                            annotation.m_textStyle.m_shadow.m_contrastColor,
                                            annotation.m_dAngle,
                                            ref contrastRect);
                                    }
                                }
                            }
                        }
                    }
                    // restore the Y to the first row Y location
                    rowY = centerY - measuredRect.Height / 2;
                }
                // The main pass draws the row text in the text colour, after every shadow copy has
                // been emitted.
                for (
                    int row = 0;
                    row < annotation.m_iRowCount;
                    row++
                    )
                {
                    string rowText = annotation.m_sRowStrings[row];
                    rowRect.Width = annotation.m_fRowWidths[row];
                    if (row == 0)
                    {
                        rowY += rowRect.Height / 2;
                    }
                    float rowX;
                    if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                    {
                        rowX = leftX + rowRect.Width / 2;
                    }
                    else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                    {
                        rowX = rightX - rowRect.Width / 2;
                    }
                    else
                    {
                        rowX = centerX;
                    }
                    textPosition = new RenderingDefinitions.PointFloat(rowX, rowY);
                    rowY += rowRect.Height;
                    // Blank or whitespace rows are not drawn, but rowY has already moved past
                    // them, so the rows below keep their places.
                    if (string.IsNullOrWhiteSpace(rowText) == false)
                    {
                        if (annotation.m_dAngle % 360 != 0)
                        {
                            Axes.AxisRoundBase.DOC(anchorPoint, ref textPosition, angleRadians);
                        }
                        // As in the shadow pass, grouping queues the row on GE. Without grouping,
                        // the row is passed to QAB.EC straight away.
                        if (annotation.m_bLayerGrouping)
                        {
                            textItem = new RenderingDefinitions.BatchTextDrawItem(
                            annotation, //parent
                            null, //includeIdentityThenCompare
                            rowText, //text
                            textPosition, //point
                            font, //font
                            annotation.m_textStyle.m_color, //color
                            RenderingDefinitions.Alignment.Center, //horizontalAlignment
                            RenderingDefinitions.Alignment.Center, //verticalAlignment
                            annotation.m_dAngle, //angle
                            ref rowRect //textRectangle
                            );
                            textItem.m_pnAnchor = textAnchor;
                            annotation.GE.Add(textItem);
                        }
                        else
                        {
                            QAB.EC(
                                rowText,
                                textPosition,
                                textAnchor,
                                font,
                                annotation.m_textStyle.m_color,
                                annotation.m_dAngle,
                                ref rowRect);
                        }
                    }
                }
            }
        }

        #endregion

    }

}
