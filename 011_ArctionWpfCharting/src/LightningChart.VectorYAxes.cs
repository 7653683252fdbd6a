/*
 * Draws the Y axes of the XY view: for each visible axis among the first wtenp entries of wtenn it
 * works out the axis x position, the tick geometry and the tick values, then adds grid strips,
 * grid lines, the axis bar, ticks, title, units and mini scale through wtenx. The renderAxes and
 * renderGrid flags pick which parts run, so the grid work and the axis work can come from separate
 * calls. Label, units and mini-scale texts are gathered into three batches during the loop and
 * passed to qpnid only after all axes are handled. Per-axis results (tick array, formats, minor
 * tick points, scale rectangle, strip phase in cjmap) are written back onto each axis, and wtemp
 * holds grid strip rectangles between building and drawing.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Versioning;
    using System.Windows;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Views;
    using Arction.Wpf.Charting.Views.ViewXY;

    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IChartNodeInt,
        IDisposable
    {
        #region RenderScene
        /// <summary>
        /// renderGrid enables the strip and grid-line sections and the hidden-grid skip test;
        /// renderAxes enables labels, end-point labels, the axis bar, ticks, title, units and mini
        /// scale. Tick geometry and tick values are computed in both cases, because grid lines and
        /// strips are placed at the same tick points as the ticks.
        /// </summary>
        private void dmxbw(bool renderAxes, bool renderGrid)
        {
            // Nothing is drawn unless wtenx, the XY view and its Y axis list are all present.
            if (wtenx == null || m_viewXY == null || m_viewXY.m_listYAxes == null)
                return;
            try
            {
                // An empty axis list ends the pass before any batch list is allocated.
                if (m_viewXY.m_listYAxes?.Count <= 0)
                    return;

                // When wtefq is smaller than the top and bottom margins together there is no
                // vertical room, so the whole pass is skipped.
                if (wtefq - this.m_viewXY.m_iMarginBottom - this.m_viewXY.m_iMarginTop < 0)
                    return;

                // These locals are declared once for all axes; most are reassigned per axis below,
                // while the custom tick arrays are only filled through the ref parameters of
                // tgprz.
                string strConfigString;
                string strUserString = "";
                string strLabelText = null;
                int iMajorTickLength = 0;
                int iMinorTickLength = 0;
                int yMajorStart = 0;
                int yMinorStart = 0;
                int yMajorEnd = 0;
                int yMinorEnd = 0;
                int iLabelX = 0;
                int iAxisOffset = 0;
                string sTimeFormat;
                bool[] customTickFlags = null;
                double[] customTickLengths = null;
                int[] customTickWidths = null;
                double customTickSize = 0.0;
                // Texts are batched rather than drawn per axis so that all labels, all units and
                // all mini-scale texts each go out in one qpnid call after the loop.
                List<BatchTextDrawItem> batchYLabels = new List<BatchTextDrawItem>();
                List<BatchTextDrawItem> batchYUnits = new List<BatchTextDrawItem>();
                List<BatchTextDrawItem> batchMiniScale = new List<BatchTextDrawItem>();
                var totalPaletteStepCount = 0;
                // The full axis list is scanned here, including axes that are hidden or beyond
                // wtenp.
                foreach (AxisY axis in m_viewXY.m_listYAxes ?? Enumerable.Empty<AxisY>())
                {
                    if (axis.m_bUsePalette && axis.cjmay is not null && axis.cjmay.m_palette is not null
                        && (axis.cjmay.m_palette.m_listSteps?.Count ?? 0) > 0)
                    {
                        var palette = axis.cjmay.m_palette;
                        // vrfsk is called only when the step list and cjknd differ in count, and
                        // cjknd.Count is read after that call.
                        if (palette.m_listSteps.Count != palette.cjknd.Count)
                            palette.vrfsk();

                        if (totalPaletteStepCount < palette.cjknd.Count)
                            totalPaletteStepCount = palette.cjknd.Count;
                    }
                }

                // When the view has no axis layout, these defaults apply: no grid strips, manual
                // placement, layered layout, grid strips tied to axis 0 and no title
                // auto-placement.
                Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
                XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
                YAxisAutoPlacement yAutoPlacement = YAxisAutoPlacement.Off;
                YAxesLayout yAxesLayout = YAxesLayout.Layered;
                int yGridAxisIndex = 0;
                bool titleAutoplacement = false;
                if (axisLayout is not null)
                {
                    gridStrips = axisLayout.m_axisGridStrips;
                    yAutoPlacement = axisLayout.m_YAxisAutoPlacement;
                    yAxesLayout = axisLayout.m_YAxesLayout;
                    yGridAxisIndex = axisLayout.m_iYGridAxisIndex;
                    titleAutoplacement = axisLayout.m_bYAxisTitleAutoplacement;
                }

                // The loop index i is also used to read wtenq for auto placement and is compared
                // with yGridAxisIndex for layered strips, so both must follow the order of wtenn.
                for (int i = 0; i < wtenp; i++)
                {
                    AxisY yAxis = wtenn[i];
                    if (yAxis is not null && yAxis.m_bVisible)
                    {
                        // In a grid-only pass an axis with a hidden major grid and no Y strips has
                        // nothing to add here; only the major grid's visibility is tested, and an
                        // axis with no major grid object at all is not skipped.
                        if (renderGrid
                            && yAxis.m_majorGrid is not null && !yAxis.m_majorGrid.m_bVisible
                            && (gridStrips == XYAxisGridStrips.None || gridStrips == XYAxisGridStrips.X))
                        {
                            continue; // if it has to be rendered as major grid only but all grid lines are off
                        }

                        // yvwgk receives the view before any of the axis fields below are read.
                        if (yAxis is not null)
                            yAxis.yvwgk(m_viewXY);

                        // The format strings start from the axis settings and may be replaced
                        // later by tgprv through its ref parameters.
                        sTimeFormat = yAxis.m_strLabelsTimeFormat;
                        strConfigString = yAxis.m_strLabelsNumberFormat;
                        iMajorTickLength = 0;
                        iMinorTickLength = 0;
                        var fontLabels = yAxis.cjlxd;
                        var margMin = yAxis.m_dMinimum;
                        var margMax = yAxis.m_dMaximum;
                        var colorLabels = yAxis.cjlxr;
                        var labelStart = new PointFloat();
                        // With manual placement, the axis sits at a percentage of the width
                        // between the margins. Example: left margin 50, right margin 30, wtefr
                        // 1000, 25 % and offset 4 give 50 + round(0.25 × 920) + 4 = 284. With auto
                        // placement the precomputed wtenq[i] is truncated to an int.
                        if (yAutoPlacement == YAxisAutoPlacement.Off)
                        {
                            iAxisOffset = m_viewXY.m_iMarginLeft
                                + MathRoutines.RoundToInt(yAxis.m_dPositionInPercents / 100.0
                                    * (wtefr - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft))
                                    + yAxis.m_iPositionOffset;
                        }
                        else
                            iAxisOffset = (int)wtenq[i];

                        // Left alignment moves the axis left by its full thickness and Center by
                        // half of it. The cast binds before the division, so a thickness of 3
                        // gives 3 / 2 = 1 in integer math.
                        if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
                            iAxisOffset -= (int)yAxis.m_dAxisThickness;
                        else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
                            iAxisOffset -= (int)yAxis.m_dAxisThickness / 2;

                        double[] majorTicksArray = null;
                        // With custom ticks, tgprz returns the tick values and fills the per-tick
                        // flags, lengths and widths plus the overall customTickSize through its
                        // ref parameters.
                        if (yAxis.m_bCustomTicksEnabled)
                        {
                            majorTicksArray = yAxis.tgprz(ref customTickFlags, ref customTickLengths,
                                ref customTickWidths, renderGrid, renderAxes, ref customTickSize);
                        }

                        if (yAxis.m_majorTickStyle is not null)
                        {
                            if (yAxis.m_bCustomTicksEnabled)
                                iMajorTickLength = (int)customTickSize;
                            else
                                iMajorTickLength = yAxis.m_majorTickStyle.m_iLineLength;

                            // Near ticks reach left from the axis's right edge and the label sits
                            // a tick gap further left. Example: offset 284, tick length 6,
                            // thickness 2 and gap 3 give start 280, end 286 and label x 277.
                            if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                yMajorStart = iAxisOffset - iMajorTickLength
                                    + (int)yAxis.m_dAxisThickness;
                                iLabelX = yMajorStart - (int)yAxis.m_dLabelTickGap;
                                yMajorEnd = yMajorStart + iMajorTickLength;
                            }
                            else if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                yMajorStart = iAxisOffset;
                                yMajorEnd = iAxisOffset + iMajorTickLength;
                                iLabelX = yMajorEnd + (int)yAxis.m_dLabelTickGap;
                            }
                            else
                            {
                                // Centered ticks are centered on the middle of the axis bar, and
                                // the label x stays at the axis offset.
                                yMajorStart = iAxisOffset - iMajorTickLength / 2
                                    + (int)(yAxis.m_dAxisThickness / 2.0);
                                yMajorEnd = yMajorStart + iMajorTickLength;
                                iLabelX = iAxisOffset;
                            }
                        }
                        else
                        {
                            // Without a major tick style the tick length stays 0; if labels are
                            // visible, cjmag.X is moved left by the tick gap plus cjlxf.
                            yMajorStart = iAxisOffset;
                            yMajorEnd = yMajorStart + iMajorTickLength;
                            iLabelX = iAxisOffset;
                            // LabelsTickGap modifies the label
                            if (yAxis.m_bLabelsVisible)
                                yAxis.cjmag.X -= (float)(yAxis.m_dLabelTickGap + yAxis.cjlxf);
                        }

                        labelStart.X = iLabelX;
                        // Minor ticks follow the same Near, Far and Center placement as major
                        // ticks, but they place no label.
                        if (yAxis.m_minorTickStyle is not null)
                        {
                            iMinorTickLength = yAxis.m_minorTickStyle.m_iLineLength;
                            if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                yMinorStart = iAxisOffset - iMinorTickLength
                                    + (int)yAxis.m_dAxisThickness;
                                yMinorEnd = yMinorStart + iMinorTickLength;
                            }
                            else if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                yMinorStart = iAxisOffset;
                                yMinorEnd = yMinorStart + iMinorTickLength;
                            }
                            else
                            {
                                yMinorStart = iAxisOffset - iMinorTickLength / 2
                                    + (int)(yAxis.m_dAxisThickness / 2.0);
                                yMinorEnd = yMinorStart + iMinorTickLength;
                            }
                        }

                        var isLogarithmic = yAxis.m_scaleType == ScaleType.Logarithmic;
                        float top = 0f;
                        float height = 0f;

                        // top and height give this axis's vertical pixel range in the graph; an
                        // axis under one pixel high is skipped from here on, so it gets no labels,
                        // grid, ticks, title or mini scale.
                        yAxis.GetGraphSegmentTopAndHeight(out top, out height);
                        if (height < 1)
                            continue;

                        // cjlxf is added to the title and units offsets below, so a negative value
                        // is first replaced by the value just computed by tgprh.
                        yAxis.cjlwo = yAxis.tgprh(false);
                        if (yAxis.cjlxf < 0f)
                            yAxis.cjlxf = yAxis.cjlwo;

                        // When cjmbr is null, tgprv produces the ticks for the given pixel height
                        // using the measuring delegate wtejf, and it may also rewrite the format
                        // strings. When cjmbr is set, it becomes the tick array whether or not
                        // custom ticks are on; only without custom ticks are the stored formats
                        // taken as well.
                        if (yAxis.cjmbr is null)
                        {
                            majorTicksArray = yAxis.tgprv(height, ref strConfigString,
                                ref sTimeFormat, ref strUserString, wtejf);
                        }
                        else
                        {
                            if (!yAxis.m_bCustomTicksEnabled)
                            {
                                majorTicksArray = yAxis.cjmbr;
                                sTimeFormat = yAxis.cjmbu;
                                strConfigString = yAxis.cjmbt;
                                strUserString = yAxis.cjmbs;
                            }
                            majorTicksArray = yAxis.cjmbr;
                        }

                        // The chosen tick array and formats are stored on the axis so later code
                        // can read what this pass used.
                        yAxis.cjlwt = majorTicksArray;
                        yAxis.cjlwv = sTimeFormat;
                        yAxis.cjlww = strConfigString;

                        // A null tick array counts as zero ticks. DrawPoints holds two points per
                        // tick, the start and end of its horizontal line, at indices 2j and 2j +
                        // 1.
                        int yMajorCount = 0;
                        if(majorTicksArray != null)
                            yMajorCount = majorTicksArray.Length;
                        Arction.RenderingDefinitions.PointFloat[] DrawPoints = new Arction.RenderingDefinitions.PointFloat[yMajorCount * 2];
                        int yIndex = 0;

                        //Get Y axis Major lines
                        RectangleRD labelRect = RectangleRD.Empty;
                        double majorTick;

                        // For custom ticks without division reduction this flag makes every
                        // in-range custom label be added.
                        bool bMaxReached = yAxis.m_bCustomTicksEnabled
                            && !yAxis.m_bDivisionReduction;
                        int nLabelCheckCounter = 0;
                        int iLabelHeight = 0;
                        int yLabelCount = 0;
                        // dmwwk returns the label step used below for non-custom ticks and sets
                        // iLabelHeight, which the custom-tick spacing test uses.
                        int nDivisionReduction = dmwwk(yAxis, yAxis.m_dMinimum,
                            yAxis.m_dMaximum, strConfigString, sTimeFormat,
                            majorTicksArray, yMajorCount, colorLabels, wtejf, height,
                            ref nLabelCheckCounter, ref iLabelHeight);
                        // int.MaxValue here means that no custom label has been placed yet, so the
                        // first one is accepted.
                        var dPosPreviousTick = int.MaxValue;
                        for (int j = 0; j < yMajorCount; j++)
                        {
                            majorTick = majorTicksArray[j];
                            // tgprl maps the tick value to a pixel Y within the range from top to
                            // top + height.
                            DrawPoints[yIndex].Y = yAxis.tgprl(majorTick, top, height);
                            // Custom tick lengths vary per tick: Near ticks stay anchored at
                            // yMajorEnd and grow left, Center ticks grow both ways from the middle
                            // of the standard tick span, and Far ticks grow right from
                            // yMajorStart.
                            if (yAxis.m_bCustomTicksEnabled)
                            {
                                if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                {
                                    DrawPoints[yIndex].X = yMajorEnd - (float)customTickLengths[j];
                                    DrawPoints[yIndex + 1].X = yMajorEnd;
                                }
                                else if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                {
                                    var centerLevel = (yMajorEnd + yMajorStart) / 2f;
                                    DrawPoints[yIndex].X = centerLevel
                                        - (float)customTickLengths[j] / 2f;
                                    DrawPoints[yIndex + 1].X = centerLevel
                                        + (float)customTickLengths[j] / 2f;
                                }
                                else
                                {
                                    DrawPoints[yIndex].X = yMajorStart;
                                    DrawPoints[yIndex + 1].X = yMajorStart + (float)customTickLengths[j];
                                }
                            }
                            else
                            {
                                DrawPoints[yIndex].X = yMajorStart;
                                DrawPoints[yIndex + 1].X = yMajorEnd;
                            }

                            // Both points share one Y, so each tick and grid line is horizontal.
                            DrawPoints[yIndex + 1].Y = DrawPoints[yIndex].Y;
                            // Ticks outside the axis minimum and maximum still get line points,
                            // but only ticks inside the range may get a label.
                            if (renderAxes && yAxis.m_bLabelsVisible && yAxis.m_dMinimum <= majorTick &&
                                majorTick <= yAxis.m_dMaximum)
                            {
                                yLabelCount++;
                                // Text from qtdvb takes precedence; FormatAxisValue is used only
                                // when qtdvb gives null or an empty string.
                                strLabelText = yAxis.qtdvb(majorTick);
                                if (string.IsNullOrEmpty(strLabelText))
                                {
                                    strLabelText = yAxis.FormatAxisValue(majorTick, sTimeFormat,
                                        strConfigString, true);
                                }
                                labelStart.Y = MathRoutines.RoundToInt(DrawPoints[yIndex].Y);
                                bool bLabelConflict = false;
                                if (!string.IsNullOrEmpty(strLabelText))
                                {
                                    // Here a true bLabelConflict means the label is added. In
                                    // normal direction a custom label is added only when it lies a
                                    // full label height above the last added one. Example: last at
                                    // 200, height 14; a label at 190 gives 204 < 200, false, so it
                                    // is skipped; one at 180 gives 194 < 200 and is added,
                                    // becoming the new reference.
                                    if (yAxis.m_bCustomTicksEnabled)
                                    {
                                        if (bMaxReached || dPosPreviousTick == int.MaxValue)
                                            bLabelConflict = true;
                                        else if (yAxis.m_bReversed)
                                            bLabelConflict = dPosPreviousTick < labelStart.Y - iLabelHeight;
                                        else if (labelStart.Y + iLabelHeight < dPosPreviousTick)
                                            bLabelConflict = true;
                                        else
                                            bLabelConflict = false;

                                        if (bLabelConflict)
                                            dPosPreviousTick = (int)labelStart.Y;
                                    }
                                    else if (bMaxReached || j % nDivisionReduction == 0
                                        || (j == (yMajorCount - 1) && nDivisionReduction == 1))
                                    {
                                        bLabelConflict = true;
                                    }

                                    if (bLabelConflict)
                                    {
                                        // The label's horizontal anchor follows the major tick
                                        // alignment and falls back to Near when there is no tick
                                        // style.
                                        Alignment enumAlignment = Alignment.Near;
                                        if (yAxis.m_majorTickStyle is not null)
                                            enumAlignment = yAxis.m_majorTickStyle.m_enumAlignment;
#pragma warning disable CA1416
                                        batchYLabels.Add(new BatchTextDrawItem(labelStart, null,
                                            strLabelText, labelStart, colorLabels, fontLabels,
                                            enumAlignment, Alignment.Center,
                                            yAxis.m_dLabelsAngle, ref labelRect));
#pragma warning restore CA1416
                                    }
                                }
                            }

                            yIndex += 2;
                        }

                        // A threshold of -1 or below disables the rule. Otherwise end-point labels
                        // are added only while fewer tick labels were added than the threshold;
                        // with a threshold of 3, two labels allow them and three do not.
                        var endPointRule = yAxis.m_iEndPointMajorTickThreshold > -1
                            ? (yLabelCount < yAxis.m_iEndPointMajorTickThreshold)
                            : true;
                        if (renderAxes
                            && yAxis.m_bLabelsVisible && yAxis.m_bEndPointLabelsVisible
                            && endPointRule)
                        {
                            // The minimum gets its own label when no tick label was added or the
                            // first tick lies above the minimum. Because yLabelCount is tested
                            // first, the tick array is not read when no label was added. The first
                            // batched label, or null with index -1, is passed along.
                            if (yLabelCount == 0 || margMin < majorTicksArray[0])
                            {
                                int indexTarget = batchYLabels.Count > 0 ? 0 : -1;
                                BatchTextDrawItem item = indexTarget >= 0 ? batchYLabels[indexTarget] : null;
                                lvgvl(margMin, item, indexTarget, lvgvj);
                            }
                            // The maximum is handled the same way, using the last tick and the
                            // last batched label.
                            if (yLabelCount == 0 || margMax > majorTicksArray[majorTicksArray.Length - 1])
                            {
                                int indexTarget = batchYLabels.Count - 1;
                                BatchTextDrawItem item = indexTarget >= 0 ? batchYLabels[indexTarget] : null;
                                lvgvl(margMax, item, indexTarget, lvgvk);
                            }
                        }

                        //Get Y axis Minor lines
                        yAxis.cjmbv = null; // minor ticks
                        double[] minorTicksArray = null;

                        if (yAxis.m_minorGrid is not null && yAxis.m_minorGrid.m_bVisible
                            || yAxis.m_minorTickStyle is not null && yAxis.m_minorTickStyle.m_bVisible)
                        {
                            if (yAxis.m_bCustomTicksEnabled == false) //Don't generate minor ticks for custom ticks
                            {
                                // Linear axes take minor ticks from dmwzf using the major ticks
                                // and the value range. Logarithmic axes use dmwzg with the major
                                // tick points, the minor division count and the log base, which
                                // also returns the minor tick values through minorTicksArray.
                                if (isLogarithmic == false)
                                {
                                    yAxis.cjmbv = dmwzf(majorTicksArray, yAxis,
                                        yAxis.m_dMinimum, yAxis.m_dMaximum, 1, 1,
                                        yMinorStart, yMinorEnd, top, top + height);
                                }
                                else
                                {
                                    yAxis.cjmbv = dmwzg(DrawPoints, majorTicksArray, false,
                                        yAxis.m_iMinorDivCount, yMinorStart, yMinorEnd,
                                        top, top + height, yAxis.m_bReversed,
                                        yAxis.m_dLogBase, yAxis, out minorTicksArray);
                                }
                            }
                        }

                        // On logarithmic axes with few major labels, dmwwq adds labels taken from
                        // minor ticks. With a threshold of -1 the count test fails, so nothing is
                        // added. The first label Y comes from the middle minor point: with 10
                        // points and index 2, cjmbv[5].
                        if (renderAxes && isLogarithmic && yAxis.cjmbv != null && yAxis.cjmbv.Length != 0
                            && batchYLabels.Count <= yAxis.m_iEndPointMajorTickThreshold
                            && yAxis.m_bEndPointLabelsVisible)
                        {
                            Alignment enumAlign = Alignment.Near;
                            if (yAxis.m_majorTickStyle is not null)
                                enumAlign = yAxis.m_majorTickStyle.m_enumAlignment;

                            var index = 2;
                            labelStart.Y = yAxis.cjmbv[yAxis.cjmbv.Length / index].Y;
                            dmwwq(sTimeFormat, labelStart, colorLabels, fontLabels,
                                labelRect, index, DrawPoints, yAxis.cjmbv,
                                minorTicksArray, batchYLabels, yAxis, yAxis.m_title,
                                enumAlign, Alignment.Center);

                        }

                        // The clip spans from wtemx to wtefr − wtemz across and this axis's
                        // segment vertically, cut down to the view's cjkrp rectangle, so grid
                        // output cannot leave the graph area.
                        float graphTop = 0f;
                        yAxis.GetGraphSegmentTopAndHeight(out graphTop, out height);
                        var clipInsideGraph = new RectangleRD(wtemx, graphTop,
                            wtefr - wtemx - wtemz, height);
                        clipInsideGraph.Intersect(this.m_viewXY.cjkrp);

                        int cld2 = DrawPoints.Length;
                        // Y strips are drawn for every axis in Stacked and Segmented layouts, but
                        // in Layered layout only for the axis at yGridAxisIndex, so overlapping
                        // axes do not paint strips on top of each other.
                        if (renderGrid && (gridStrips == XYAxisGridStrips.Y
                            || gridStrips == XYAxisGridStrips.Both)
                            && (yAxesLayout == YAxesLayout.Stacked
                                || yAxesLayout == YAxesLayout.Segmented || i == yGridAxisIndex))
                        {
                            // Custom strips read cjlwz in pairs (0,1), (2,3), and so on: index is
                            // advanced inside the body and again by the loop. An odd last entry
                            // has no partner and is dropped by the break.
                            if (yAxis.m_bCustomTicksEnabled)
                            {
                                var coordCount = yAxis.cjlwz.Count;
                                if (coordCount > 1)
                                {
                                    for (var index = 0; index < coordCount; index++)
                                    {
                                        var entryStart = yAxis.cjlwz[index];
                                        var yStart = MathRoutines.RoundToInt(yAxis.tgprl(
                                            entryStart.m_dValue, graphTop,
                                            height));
                                        index++;
                                        if (index >= coordCount)
                                            break;

                                        var entryEnd = yAxis.cjlwz[index];
                                        var yEnd = MathRoutines.RoundToInt(yAxis.tgprl(
                                            entryEnd.m_dValue, graphTop,
                                            height));

                                        var start = 0f;
                                        var end = 0f;
                                        var isValid = false;

                                        // Each strip end that qiqvf accepts for the tick array is
                                        // used as is. A rejected start is replaced by the axis
                                        // minimum and a rejected end by the maximum; a pair with
                                        // both ends rejected adds no strip.
                                        if (majorTicksArray.qiqvf(entryStart.m_dValue)
                                            && majorTicksArray.qiqvf(entryEnd.m_dValue))
                                        {
                                            start = yStart;
                                            end = yEnd;
                                            isValid = true;
                                        }
                                        else if (majorTicksArray.qiqvf(entryStart.m_dValue)
                                            && !majorTicksArray.qiqvf(entryEnd.m_dValue))
                                        {
                                            start = yStart;
                                            end = MathRoutines.RoundToInt(yAxis.tgprl(
                                                yAxis.m_dMaximum, graphTop,
                                                height));
                                            isValid = true;
                                        }
                                        else if (!majorTicksArray.qiqvf(entryStart.m_dValue)
                                            && majorTicksArray.qiqvf(entryEnd.m_dValue))
                                        {
                                            start = MathRoutines.RoundToInt(yAxis.tgprl(
                                                yAxis.m_dMinimum, graphTop,
                                                height));
                                            end = yEnd;
                                            isValid = true;
                                        }

                                        if (isValid)
                                        {
                                            var rectDraw = new RectangleRD();
                                            rectDraw.X = wtemx;
                                            rectDraw.Width = wtefr - wtemz - wtemx;
                                            rectDraw.Height = Math.Abs(start - end);
                                            rectDraw.Y = Math.Min(start, end);
                                            wtemp.Add(rectDraw);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Alternating strips need at least two major ticks, which means
                                // more than two draw points.
                                if (cld2 > 2)
                                {
                                    int iArrayTemp = 0;
                                    int cld = majorTicksArray.Length;
                                    // cjmap keeps the strip phase on the axis between passes;
                                    // while it fails jjqhp's test or is zero, it is reseeded from
                                    // the next tick value.
                                    while ((ChartTools.jjqhp(yAxis.cjmap) || yAxis.cjmap == 0.0)
                                        && iArrayTemp < cld)
                                    {
                                        yAxis.cjmap = majorTicksArray[iArrayTemp++];
                                    }

                                    // d is two tick steps, one strip plus one gap. If the first
                                    // tick and cjmap differ in phase by more than d/8, strips
                                    // start at the second tick. Example: ticks 10, 20, 30 with
                                    // cjmap 20 give d = 20 and |10 − 0| = 10 > 2.5, so strips
                                    // start at 20. The next pass with ticks 20, 30, 40 gives 0, so
                                    // strips again start at 20 and do not flicker while scrolling.
                                    double d = (majorTicksArray[1] - majorTicksArray[0]) * 2.0;
                                    int ij = 0;
                                    if (d / 8.0 < Math.Abs(Math.Abs(majorTicksArray[0] % d)
                                        - Math.Abs(yAxis.cjmap % d)))
                                    {
                                        yAxis.cjmap = majorTicksArray[1];
                                        ij = 2;
                                    }
                                    else
                                        yAxis.cjmap = majorTicksArray[0];

                                    RectangleRD rectDraw = RectangleRD.Empty;
                                    rectDraw.X = wtemx;
                                    rectDraw.Y = wtemy;
                                    rectDraw.Width = wtefr - wtemz - wtemx;
                                    int ij1 = ij;

                                    // wtemp is cleared before the generated strips are added, so
                                    // only this axis's strips are drawn.
                                    wtemp.Clear();

                                    int cld1 = DrawPoints.Length;
                                    rectDraw.Y = DrawPoints[2].Y;
                                    var h = Math.Abs(DrawPoints[0].Y - DrawPoints[2].Y);
                                    var reverseFactor = yAxis.m_bReversed ? 1f : -1f;
                                    // Each pass advances four draw points, which is two ticks. A
                                    // strip spans from the point two back to the current one; past
                                    // either end of the array the strip is extended by the first
                                    // tick step h, in a direction set by reverseFactor. The loop
                                    // stops once a strip lies outside the graph range or the index
                                    // passes the array end by more than two.
                                    for (; graphTop <= rectDraw.Y + rectDraw.Height
                                        && ((height + graphTop >= rectDraw.Y) && ij1 <= (cld1 + 2));
                                        ij1 += 4)
                                    {
                                        float start = 0.0f;
                                        float end = 0.0f;
                                        end = (ij1 < cld1) ? DrawPoints[ij1].Y
                                            : rectDraw.Y + (rectDraw.Height + (2f * h)) * reverseFactor;
                                        start = (ij1 <= 2 || ij1 > cld1) ? (end - h * reverseFactor)
                                            : DrawPoints[ij1 - 2].Y;
                                        rectDraw.Height = Math.Abs(start - end);
                                        rectDraw.Y = Math.Min(end, start);
                                        wtemp.Add(rectDraw);
                                    }
                                }
                            }

                            // The current clip is saved, the graph clip applied for the strips,
                            // and the saved value restored afterwards, so later drawing is not
                            // clipped to this axis.
                            if (0 < wtemp.Count)
                            {
                                var clip = wtenx.qpnie();
                                wtenx.qpnif(clipInsideGraph);
                                var gridMajor = wtenx.qpnik(wtemp.ToArray(),
                                    yAxis.cjmar, yAxis.cjmar, Direction.Right, 0f,
                                    yAxis.cjmar);
                                wtenx.qpnhr(gridMajor, true);
                                DrawData.Dispose(gridMajor);
                                wtenx.qpnif(clip);
                            }
                        }

                        // Prepare Y axis Major lines
                        var tArray = dmwwi(DrawPoints, top, top + height);

                        if (renderGrid)
                        {
                            // Draw Y axis Minor lines & rectangles
                            var clip = wtenx.qpnie();
                            wtenx.qpnif(clipInsideGraph);

                            // Minor grid lines are drawn from the minor tick points at width 1
                            // with no anti-aliasing; custom-tick axes have no minor grid.
                            if (yAxis.m_minorGrid is not null && yAxis.m_minorGrid.m_bVisible
                                && !yAxis.m_bCustomTicksEnabled)
                            {
                                var styleMinor = new LineStyle(null);
                                styleMinor.m_enumAntiAliasing = LineAntialias.None;
                                styleMinor.cjkkl = yAxis.m_minorGrid.cjkkl;
                                styleMinor.m_enumPattern = yAxis.m_minorGrid.m_enumPattern;
                                styleMinor.m_iPatternScale = yAxis.m_minorGrid.m_iPatternScale;
                                styleMinor.m_dWidth = 1;
                                fxpqn transformMinor = wtenx.qpnhv(
                                    dmxbz(yAxis.cjmbv, false),
                                    true, styleMinor, false);
                                wtenx.qpnhr(transformMinor, true);
                                styleMinor.Dispose();
                            }

                            if (yAxis.m_majorGrid is not null && yAxis.m_majorGrid.m_bVisible)
                            {
                                var styleMajor = new LineStyle(null);
                                styleMajor.m_enumAntiAliasing = LineAntialias.None;
                                styleMajor.cjkkl = yAxis.m_majorGrid.cjkkl;
                                styleMajor.m_enumPattern = yAxis.m_majorGrid.m_enumPattern;
                                styleMajor.m_iPatternScale = yAxis.m_majorGrid.m_iPatternScale;
                                styleMajor.m_dWidth = 1;

                                fxpqn transformMajor = null;
                                // With custom ticks each grid line may have its own width, taken
                                // from tgpsa using the custom widths and flags; otherwise all
                                // lines share one style.
                                if (yAxis.m_bCustomTicksEnabled)
                                {
                                    int[] sigleLinesWidths = null;
                                    sigleLinesWidths = yAxis.tgpsa(DrawPoints, customTickWidths,
                                        customTickFlags, m_viewXY, wtefq, wtefr,
                                        yAxis.m_majorGrid);

                                    transformMajor = wtenx.qpnhy(dmxbz(tArray, false),
                                        true, styleMajor, false, sigleLinesWidths);
                                }
                                else
                                {
                                    transformMajor = wtenx.qpnhv(dmxbz(tArray, false),
                                        true, styleMajor, false);
                                }

                                wtenx.qpnhr(transformMajor, true);
                                styleMajor.Dispose();
                            }

                            wtenx.qpnif(clip);
                        }

                        if (renderAxes)
                        {
                            //Draw Y axis Scale Lines, Minor And Major Ticks And Frame
                            //--------------------------------------------------
#pragma warning disable CA1416
                            int xp = iAxisOffset;
                            RectangleRD scaleRect;
                            scaleRect = default(RectangleRD);
                            if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
                            {
                                xp += (int)yAxis.m_dAxisThickness;
                                scaleRect.X = xp - (int)yAxis.m_dAxisThickness;
                            }
                            else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
                            {
                                xp += (int)yAxis.m_dAxisThickness / 2;
                                scaleRect.X = xp - (float)yAxis.m_dAxisThickness / 2;
                            }
                            else if (yAxis.m_enumAlignment == AlignmentHorizontal.Right)
                            {
                                scaleRect.X = xp;
                            }

                            scaleRect.Width = (float)yAxis.m_dAxisThickness;
                            // Half a pixel up aligns the bar with the tick lines; the rectangle is
                            // stored on the axis in cjlym even when it is too small to fill.
                            scaleRect.Y = top - 0.5f;
                            scaleRect.Height = height;

                            yAxis.cjlym = scaleRect;

                            if (0f < scaleRect.Width && 0f < scaleRect.Height)
                            {
                                wtenx.qpnig(scaleRect, yAxis.cjlxc);
                            }
                            
                            //Minor ticks
                            if (yAxis.m_minorTickStyle is not null && yAxis.cjmbv is not null
                                && yAxis.cjmbv.Length != 0 && yAxis.m_minorTickStyle.m_bVisible 
                                && !yAxis.m_bCustomTicksEnabled)
                            {
                                var styleTick = new LineStyle(null);
                                styleTick.m_enumAntiAliasing = LineAntialias.None;
                                styleTick.cjkkl = yAxis.m_minorTickStyle.cjkkl;
                                styleTick.m_enumPattern = LinePattern.Solid;
                                styleTick.m_iPatternScale = 1;
                                styleTick.m_dWidth = 1;

                                var minorArrowPts = dmwwi(yAxis.cjmbv, top, top + height);

                                var transformMinor = wtenx.qpnhv(minorArrowPts, true,
                                    styleTick, true);
                                wtenx.qpnhr(transformMinor, true);
                                styleTick.Dispose();
                            }

                            //Major ticks
                            if (yAxis.m_majorTickStyle is not null && DrawPoints is not null
                                && cld2 > 0 && yAxis.m_majorTickStyle.m_bVisible)
                            {
                                var sty = new LineStyle(null);
                                sty.m_enumAntiAliasing = LineAntialias.None;
                                sty.cjkkl = yAxis.m_majorTickStyle.cjkkl;
                                sty.m_enumPattern = LinePattern.Solid;
                                sty.m_iPatternScale = 1;
                                sty.m_dWidth = 1;

                                fxpqn transform = null;
                                // The previous cjmba is disposed and cleared before the new tick
                                // drawing is built.
                                DrawData.DisposeAndNull(ref yAxis.cjmba);
                                // Custom ticks pass their per-tick widths; otherwise all major
                                // ticks use one style.
                                if (yAxis.m_bCustomTicksEnabled)
                                {
                                    transform = wtenx.qpnhy(tArray, true, sty,
                                        false, customTickWidths);

                                }
                                else
                                {
                                    transform = wtenx.qpnhv(tArray, true, sty, true);
                                }

                                wtenx.qpnhr(transform, true);
                                
                                sty.Dispose();
                            }

                            //Title
                            if (yAxis.m_title is not null && yAxis.m_title.m_bVisible)
                            {
                                var tXPos = iAxisOffset;
                                var iTitleDist = yAxis.m_title.m_iDistanceFromAxis;
                                // With auto-placement the title moves past the axis bar or tick,
                                // whichever is longer (custom ticks may lengthen it via qtdvf),
                                // plus the tick gap and the label width when labels show. Example:
                                // thickness 2, tick 6, gap 3, cjlxf 40 give 6 + 3 + 40 = 49 pixels
                                // right or left of the axis.
                                if (titleAutoplacement)
                                {
                                    var enumHorizAlign = yAxis.m_title.m_enumHorizAlign;

                                    var ilen = 0;
                                    if (yAxis.m_majorTickStyle is not null)
                                        ilen = yAxis.m_majorTickStyle.m_iLineLength;

                                    var customTickSize2 = 0;
                                    if (yAxis.m_bCustomTicksEnabled)
                                    {
                                        customTickSize2 = yAxis.qtdvf();
                                        if (ilen < customTickSize2)
                                            ilen = customTickSize2;
                                    }

                                    var d = (int)(Math.Max(yAxis.m_dAxisThickness, ilen) + yAxis.m_dLabelTickGap);
                                    if (yAxis.m_bLabelsVisible)
                                        d += (int)yAxis.cjlxf;

                                    if (enumHorizAlign == YAxisTitleAlignmentHorizontal.Right)
                                        tXPos += d;
                                    else if (enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
                                        tXPos -= d;

                                    // The distance setting is zeroed only for the call to dmxbx,
                                    // because the offset already includes the spacing, and it is
                                    // restored right after.
                                    yAxis.m_title.m_iDistanceFromAxis = 0;
                                }
                                var btdi = dmxbx(yAxis, yAxis.m_title, tXPos, top,
                                    top + height, ref batchYUnits);
                                yAxis.m_title.m_iDistanceFromAxis = iTitleDist;
                                // The measured text size must be set before dmwph computes the
                                // title's center point.
                                btdi.m_rectFTextMeasured = wtejf(yAxis.m_title.m_strTitleText,
                                    yAxis.m_title.cjkkm);
                                var p = dmwph(btdi, wtejf);

                                var textBounds = yAxis.m_title.cjkzk;
                                // The background rectangle is sized from the text measured at 90 %
                                // of the font size; cjkzk is swapped for that size only while
                                // dmxcb draws, then put back.
                                var sharedFont = new SharedFont(yAxis.m_title.cjkkm,
                                    yAxis.m_title.cjkkm.Size * 0.9f);
                                yAxis.m_title.cjkzk = wtejf(yAxis.m_title.m_strTitleText,
                                    sharedFont);

                                var textBoundsCentered = new RectangleRD(
                                    p.X - yAxis.m_title.cjkzk.Width / 2f,
                                    p.Y - yAxis.m_title.cjkzk.Height / 2f,
                                    yAxis.m_title.cjkzk.Width,
                                    yAxis.m_title.cjkzk.Height);
                                dmxcb(textBoundsCentered,
                                    new PointFloat(0.5f, 0.5f), yAxis.m_title.m_fill, false,
                                    RectangleRD.Empty, yAxis.m_title.m_dAngle,
                                    yAxis.m_title.m_border.m_style,
                                    (float)yAxis.m_title.m_border.m_dWidth, yAxis.m_title.m_border.cjkkf,
                                    yAxis.m_title.m_border.cjkkg);
                                yAxis.m_title.cjkzk = textBounds;
                            }

                            //Units
                            if (yAxis.m_units is not null)
                            {
                                // The units rectangle in cjkzq is reset on every axis pass, before
                                // the visibility check, so a hidden units text keeps no old
                                // bounds.
                                yAxis.m_units.cjkzq = RectangleRD.Empty;
                            }

                            if (yAxis.m_units is not null && yAxis.m_units.m_bVisible)
                            {
                                var xp2 = iAxisOffset;
                                var iTitleDist = yAxis.m_units.m_iDistanceFromAxis;
                                // The units offset adds the tick gap only when labels show, unlike
                                // the title. Example: thickness 2, tick 6, labels hidden give a 6
                                // pixel shift; with gap 3 and cjlxf 40 it becomes 49.
                                if (titleAutoplacement)
                                {
                                    var enumHorizAlign = yAxis.m_units.m_enumHorizAlign;

                                    var nMajorTickLength = 0;
                                    if (yAxis.m_majorTickStyle is not null)
                                        nMajorTickLength = yAxis.m_majorTickStyle.m_iLineLength;

                                    var dTemp = Math.Max((int)yAxis.m_dAxisThickness, nMajorTickLength);
                                    if (yAxis.m_bLabelsVisible)
                                        dTemp = dTemp + (int)(yAxis.m_dLabelTickGap + yAxis.cjlxf);

                                    if (enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
                                        xp2 -= dTemp;
                                    else if (enumHorizAlign == YAxisTitleAlignmentHorizontal.Right)
                                        xp2 += dTemp;

                                    yAxis.m_units.m_iDistanceFromAxis = 0;
                                }
                                // Units text is measured at 90 % of its font both for the position
                                // from dmwph and for the background rectangle.
                                var sharedFont = new SharedFont(yAxis.m_units.cjkkm,
                                    yAxis.m_units.cjkkm.Size * 0.9f);
                                var btdi = dmxbx(yAxis, yAxis.m_units, xp2, top, top + height,
                                    ref batchYUnits);
                                yAxis.m_units.m_iDistanceFromAxis = iTitleDist;

                                btdi.m_rectFTextMeasured = wtejf(yAxis.m_units.m_strTitleText,
                                    sharedFont);
                                var p2 = dmwph(btdi, wtejf);

                                var textBounds = yAxis.m_units.cjkzk;
                                yAxis.m_units.cjkzk = wtejf(yAxis.m_units.m_strTitleText,
                                    sharedFont);

                                var textBounds2 = new RectangleRD(
                                    p2.X - yAxis.m_units.cjkzk.Width / 2f,
                                    p2.Y - yAxis.m_units.cjkzk.Height / 2f,
                                    yAxis.m_units.cjkzk.Width,
                                    yAxis.m_units.cjkzk.Height);
                                dmxcb(textBounds2,
                                    new PointFloat(0.5f, 0.5f), yAxis.m_units.m_fill, false,
                                    RectangleRD.Empty, yAxis.m_units.m_dAngle,
                                    yAxis.m_units.m_border.m_style,
                                    (float)yAxis.m_units.m_border.m_dWidth, yAxis.m_units.m_border.cjkkf,
                                    yAxis.m_units.m_border.cjkkg);

                                yAxis.m_units.cjkzk = textBounds;
                            }
#pragma warning restore CA1416
                        }

                        if (yAxis.m_miniScale is not null && renderAxes && yAxis.m_miniScale.m_bVisible)
                        {
                            // The mini scale is drawn with an empty clip rectangle set; the saved
                            // clip is restored once it is done.
                            var clip1 = wtenx.qpnie();
                            wtenx.qpnif(RectangleRD.Empty);

                            var msAboveCount = 0;
                            var msMeAxisIndex = 0;
                            // In Layered layout, other axes whose mini scale shares this axis's
                            // alignment are counted, and this axis's list index is recorded, so
                            // that mini scales placed at the same spot can be spread out. In other
                            // layouts both stay 0 and no offset is applied.
                            if (yAxesLayout == YAxesLayout.Layered)
                            {
                                for (var index = 0; index < m_viewXY.m_listYAxes.Count; index++)
                                {
                                    var ya = m_viewXY.m_listYAxes[index];
                                    if (ya != yAxis)
                                    {
                                        if (ya.m_miniScale.m_enumHorizAlign == yAxis.m_miniScale.m_enumHorizAlign
                                            && ya.m_miniScale.m_enumVertAlign == yAxis.m_miniScale.m_enumVertAlign)
                                        {
                                            msAboveCount++;
                                        }
                                    }
                                    else
                                        msMeAxisIndex = index;
                                }
                            }

                            // Miniscale offset calculating + draw & unit drawing to batch                                
                            var msXOffset = 0;
                            var msYOffset = 0;
                            // Mini scales are spaced two preferred widths apart. Example: width
                            // 10, two other axes, this axis at index 1: Left gives 20, Center
                            // gives −30 + 20 + 10 = 0, and Right gives 20 − 40 = −20.
                            if (msAboveCount > 0)
                            {
                                if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    msXOffset = msMeAxisIndex
                                        * (int)yAxis.m_miniScale.m_preferredSize.m_dWidth * 2;
                                else if (yAxis.m_miniScale.m_enumHorizAlign
                                    == AlignmentHorizontal.Center)
                                {
                                    msXOffset = -(msAboveCount + 1)
                                        * (int)yAxis.m_miniScale.m_preferredSize.m_dWidth * 2 / 2
                                        + msMeAxisIndex * (int)yAxis.m_miniScale.m_preferredSize.m_dWidth
                                        * 2 + (int)yAxis.m_miniScale.m_preferredSize.m_dWidth;
                                }
                                else if (yAxis.m_miniScale.m_enumHorizAlign
                                    == AlignmentHorizontal.Right)
                                {
                                    msXOffset = msMeAxisIndex * (int)yAxis.m_miniScale.m_preferredSize.m_dWidth
                                        * 2 - msAboveCount * (int)yAxis.m_miniScale.m_preferredSize.m_dWidth * 2;
                                }
                            }

                            dmxca(yAxis, top, top + height, msXOffset, msYOffset,
                                ref batchMiniScale);
                            wtenx.qpnif(clip1);
                        }
                    }
                }

                // Tick labels are drawn under whatever clip is current, while mini-scale and units
                // texts are drawn under the wteob clip, which is restored afterwards.
                wtenx.qpnid(batchYLabels);

                // Draw all batched text
                var currClip = wtenx.qpnie();
                wtenx.qpnif(wteob);
                if (batchMiniScale.Count > 0)
                    wtenx.qpnid(batchMiniScale);
                if (batchYUnits.Count > 0)
                    wtenx.qpnid(batchYUnits);
                wtenx.qpnif(currClip);

                // qiqug runs on all three batch lists once their texts have been drawn.
                batchMiniScale.qiqug();
                batchYUnits.qiqug();
                batchYLabels.qiqug();
            }
            catch (Exception e)
            {
                // Any exception ends the whole pass, so batched texts not yet drawn are dropped;
                // it is reported as a warning through dmwob with its message and stack trace.
                dmwob(MessageSeverity.Warning, MessageType.Unknown, this, e.ToString(), e.StackTrace, false, e);
            }
        }
        #endregion
    }
}
