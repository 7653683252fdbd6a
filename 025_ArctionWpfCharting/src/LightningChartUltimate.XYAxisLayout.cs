/*
 * Lays out the X and Y axes of the XY view and derives the four pixel margins around the graph
 * area. UpdateViewXYAxisLayout measures each visible X axis and stacks the axes below, above or on
 * both sides of the graph, following the layout's X placement mode. It sets the top and bottom
 * margins from those stacks and from the chart title, Y-axis end labels, horizontal scroll bars
 * and legend spacing. It commits those vertical margins, then measures the visible Y axes, solves
 * their horizontal offsets for the Off, Stacked, side-by-side or Segmented arrangements, and
 * settles the left and right margins. Results stay in shared chart fields, and the return value
 * reports whether any margin changed.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.Wpf.Charting.Axes;
    using Arction.RenderingDefinitions;

    public sealed partial class LightningChart
    {
        /// <summary>Places the X and Y axes of the XY view and recalculates the view margins. Returns true when the margins changed.</summary>
        private bool UpdateViewXYAxisLayout(YAxesLayout yAxesLayout)
        {
            // Without a view there is nothing to lay out, so the call reports that no margin
            // changed and leaves every field untouched.
            if (m_viewXY == null)
            {
                return false;
            }

            // At least one X axis and one Y axis must exist. Otherwise the method returns false
            // before touching any margin, position array or temporary list.
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listYAxes == null || m_viewXY.m_listXAxes.Count < 1 || m_viewXY.m_listYAxes.Count < 1)
            {
                return false;
            }

            // The old margins are kept only for the final comparison that decides the return
            // value. The working copies below are what the layout edits before committing.
            int oldMarginLeft = m_marginLeft;
            int oldMarginRight = m_marginRight;
            int oldMarginTop = m_marginTop;
            int oldMarginBottom = m_marginBottom;
            int marginLeft = m_marginLeft;
            int marginTop = m_marginTop;
            int marginRight = m_marginRight;
            int marginBottom = m_marginBottom;

            // The view's requested margins are copied into its integer margin fields. The manual
            // (non auto-adjust) branches later read them back as the margins to use.
            m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
            m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
            m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
            m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;

            // The layout object is bound to this view on demand before any of its settings are
            // read.
            Views.ViewXY.AxisLayout layout = m_viewXY.m_axisLayout;
            if (layout.Owner == null || layout.Chart == null)
            {
                layout.SetOwner(m_viewXY);
            }

            // A gap of 5 pixels between stacked axes and no auto-adjusting are the fallbacks. Both
            // are replaced by the layout's own settings.
            float axisGap = 5f;
            bool autoAdjustMargins = false;
            if (layout != null)
            {
                axisGap = layout.m_fAutoAdjustAxisGap;
                autoAdjustMargins = layout.m_bAutoAdjustMargins;
            }

            // These scratch lists are rebuilt on every call. Only m_tempXAxisList and
            // m_tempAxisDimensions are filled for every visible axis, so they share indices. The
            // alignment lists skip an axis whose title, units or tick style is null.
            m_tempXAxisList.Clear();
            m_tempAxisDimensions.Clear();
            m_tempAxisLabelsPositions.Clear();
            m_tempAxisTitleAlignments.Clear();
            m_tempAxisUnitsAlignments.Clear();
            m_tempAxisAlignments.Clear();
            m_tempMajorTickAlignments.Clear();
            m_tempMinorTickAlignments.Clear();

            // Hidden X axes are skipped, so every later index into the temporary lists counts
            // visible X axes only.
            int xAxisCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
            for (int index = 0; index < xAxisCount; index++)
            {
                AxisX axis = m_viewXY.m_listXAxes[index];
                if (!axis.m_bVisible)
                {
                    continue;
                }

                m_tempXAxisList.Add(axis);
                // Each axis height is measured against the width left between the margins from the
                // previous layout pass. After the Y axes are sized, the axes are measured again
                // with the new width.
                m_tempAxisDimensions.Add(axis.MeasureHeight(layout, index, axis.m_dMinimum, axis.m_dMaximum, m_measureGraphics, m_chartWidth - m_marginLeft - m_marginRight, false));
                m_tempAxisLabelsPositions.Add(axis.m_enumLabelsPos);
                if (axis.m_title != null)
                {
                    m_tempAxisTitleAlignments.Add(axis.m_title.m_enumVertAlign);
                }
                if (axis.m_units != null)
                {
                    m_tempAxisUnitsAlignments.Add(axis.m_units.m_enumVertAlign);
                }
                m_tempAxisAlignments.Add(axis.m_enumAlignment);
                if (axis.m_majorTickStyle != null)
                {
                    m_tempMajorTickAlignments.Add(axis.m_majorTickStyle.m_enumAlignment);
                }
                if (axis.m_minorTickStyle != null)
                {
                    m_tempMinorTickAlignments.Add(axis.m_minorTickStyle.m_enumAlignment);
                }
            }

            // One top position slot is allocated per visible X axis. The placement switch further
            // down fills it.
            m_nAxisCount = m_tempXAxisList.Count;
            m_axisTopPositions = new float[m_nAxisCount];

            // The graph's top and bottom start from the view's top margin and the previous bottom
            // margin. The title block below may move one of them.
            float graphTop = m_viewXY.m_iMarginTop;
            float graphBottom = m_chartHeight - marginBottom - 1;

            // With auto margins and an attached visible title, the title height is measured once
            // and cached. Align values 0 to 4 push the graph top below the title. Values from 7 up
            // to m_maxTitleAlignmentValue pull the graph bottom above it, each with a 4 pixel
            // spacing.
            if (layout != null && autoAdjustMargins && m_title != null && m_title.m_bVisible && !m_title.IsDetached)
            {
                if (m_title.m_font.m_fontWinforms == null)
                {
                    m_title.m_font.CreateWinformsFont();
                }
                if (m_title.CachedHeight < 0f)
                {
                    m_title.CachedHeight = AxisX.MeasureTextHeight(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, m_measureGraphics);
                }
                if (0 <= (int)m_title.m_enumAlign && (int)m_title.m_enumAlign <= 4)
                {
                    graphTop = m_title.CachedHeight + 4f;
                }
                else if (7 <= (int)m_title.m_enumAlign && (int)m_title.m_enumAlign <= m_maxTitleAlignmentValue)
                {
                    graphBottom = m_chartHeight - m_title.CachedHeight - 4f;
                }
            }

            // The heights of the top and bottom X-axis stacks are accumulated here.
            // m_topXAxesHeight is a field because it is needed outside this method, while the
            // bottom height stays local.
            m_topXAxesHeight = 0f;
            float bottomXAxesHeight = 0f;
            bool autoPlaceTitles = false;
            XAxisAutoPlacement xPlacement = XAxisAutoPlacement.Off;
            if (layout != null)
            {
                // Titles count as auto-placed for every mode except Off. There, the case below
                // overrides this with the layout's title auto-placement flag.
                m_xAxisTitlesAutoPlaced = true;
                xPlacement = layout.m_XAxisAutoPlacement;
                autoPlaceTitles = layout.m_bXAxisTitleAutoplacement;
            }

            // The first pass over the placement mode only sums stack heights and sets each axis's
            // sides. Pixel positions are assigned by the second switch, after the margins are
            // known.
            switch (xPlacement)
            {
                case XAxisAutoPlacement.Off:
                    m_xAxisTitlesAutoPlaced = autoPlaceTitles;
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        AxisX axis = m_tempXAxisList[index];
                        if (autoPlaceTitles)
                        {
                            // In Off mode the axes keep their own alignment. When title
                            // auto-placement is on, title and units are put on the opposite side
                            // from the axis alignment: a Top-aligned axis gets Bottom titles,
                            // every other alignment gets Top.
                            XAxisTitleAlignmentVertical titleAlignment = axis.m_enumAlignment == AlignmentVertical.Top
                                ? XAxisTitleAlignmentVertical.Bottom
                                : XAxisTitleAlignmentVertical.Top;
                            if (axis.m_title != null)
                            {
                                axis.m_title.m_enumVertAlign = titleAlignment;
                            }
                            if (axis.m_units != null)
                            {
                                axis.m_units.m_enumVertAlign = titleAlignment;
                            }
                        }
                        // In Off mode the axes are not stacked, so the reserved height is the
                        // tallest axis plus one gap per extra axis. Heights 20 and 30 with a gap
                        // of 5 give 30 + 5 = 35.
                        bottomXAxesHeight = Math.Max(bottomXAxesHeight, m_tempAxisDimensions[index]);
                    }
                    bottomXAxesHeight += (m_nAxisCount - 1) * axisGap;
                    break;

                // All axes go under the graph, so heights add up with a gap between neighbours.
                // Heights 20 and 30 with a gap of 5 give 20 + 30 + 5 = 55.
                case XAxisAutoPlacement.AllBottom:
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        bottomXAxesHeight += m_tempAxisDimensions[index];
                        PlaceXAxisBelowGraph(m_tempXAxisList[index], autoPlaceTitles);
                    }
                    bottomXAxesHeight += (m_nAxisCount - 1) * axisGap;
                    break;

                // Same sum as AllBottom, but placed above the graph and kept in the shared
                // top-height field.
                case XAxisAutoPlacement.AllTop:
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        m_topXAxesHeight += m_tempAxisDimensions[index];
                        PlaceXAxisAboveGraph(m_tempXAxisList[index], autoPlaceTitles);
                    }
                    m_topXAxesHeight += (m_nAxisCount - 1) * axisGap;
                    break;

                // These three modes split the axes between the two sides. BottomThenTop starts at
                // the bottom and TopThenBottom at the top, and both alternate per axis. Explicit
                // reads each axis's own chosen side and does not alternate.
                case XAxisAutoPlacement.BottomThenTop:
                case XAxisAutoPlacement.TopThenBottom:
                case XAxisAutoPlacement.Explicit:
                {
                    bool atBottom = xPlacement == XAxisAutoPlacement.BottomThenTop;
                    // Gap counts start at -1 so that a side holding n axes ends with n - 1 gaps.
                    // With three axes in BottomThenTop, the bottom side gets axes 0 and 2 (one
                    // gap) and the top side gets axis 1 (no gap).
                    int topGapCount = -1;
                    int bottomGapCount = -1;
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        if (xPlacement == XAxisAutoPlacement.Explicit)
                        {
                            atBottom = m_tempXAxisList[index].m_eExplicitAutoPlacementSide == XAxisExplicitAutoPlacementSide.Bottom;
                        }

                        if (atBottom)
                        {
                            bottomGapCount++;
                            bottomXAxesHeight += m_tempAxisDimensions[index];
                            PlaceXAxisBelowGraph(m_tempXAxisList[index], autoPlaceTitles);
                        }
                        else
                        {
                            topGapCount++;
                            m_topXAxesHeight += m_tempAxisDimensions[index];
                            PlaceXAxisAboveGraph(m_tempXAxisList[index], autoPlaceTitles);
                        }

                        if (xPlacement != XAxisAutoPlacement.Explicit)
                        {
                            atBottom = !atBottom;
                        }
                    }
                    // A side with zero or one axis gets no gap added.
                    if (0 < bottomGapCount)
                    {
                        bottomXAxesHeight += bottomGapCount * axisGap;
                    }
                    if (0 < topGapCount)
                    {
                        m_topXAxesHeight += topGapCount * axisGap;
                    }
                    break;
                }
            }

            // With auto-adjusting on, the top and bottom margins are computed from content.
            // Otherwise the view's requested margins are used, raised to the legend spacing.
            if (autoAdjustMargins)
            {
                float topSpace = 0f;
                float titleHeight = 0f;
                if (m_title != null && m_title.m_bVisible && !m_title.IsDetached)
                {
                    // The title is measured only when no positive height is cached yet. A title
                    // with empty text still contributes its height but reserves no top space.
                    if (m_title.CachedHeight <= 0f)
                    {
                        if (m_title.m_font.m_fontWinforms == null)
                        {
                            m_title.m_font.CreateWinformsFont();
                        }
                        m_title.CachedHeight = AxisX.MeasureTextHeight(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, m_measureGraphics);
                    }
                    titleHeight = m_title.CachedHeight;
                    if (0 <= (int)m_title.m_enumAlign && (int)m_title.m_enumAlign <= 4 && m_title.m_strTitleText.Length > 0)
                    {
                        topSpace = titleHeight + 4f;
                    }
                }

                // The top space adds the heights of the axes placed above the graph, without gaps.
                // TopThenBottom counts even-indexed axes, BottomThenTop counts odd-indexed ones,
                // and Explicit counts axes marked Top.
                if (layout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop)
                {
                    topSpace += m_topXAxesHeight;
                }
                else if (layout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom)
                {
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        if (index % 2 == 0)
                        {
                            topSpace += m_tempAxisDimensions[index];
                        }
                    }
                }
                else if (layout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop)
                {
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        if (index % 2 == 1)
                        {
                            topSpace += m_tempAxisDimensions[index];
                        }
                    }
                }
                else if (layout.m_XAxisAutoPlacement == XAxisAutoPlacement.Explicit)
                {
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        if (m_tempXAxisList[index].m_eExplicitAutoPlacementSide == XAxisExplicitAutoPlacementSide.Top)
                        {
                            topSpace += m_tempAxisDimensions[index];
                        }
                    }
                }

                // When legend boxes are auto-spaced, the top space is raised to at least the
                // legend spacing plus the top axis stack. The title height is added to that
                // minimum only when the title sits at the top (align 0 to 4).
                if (0 <= (int)m_title.m_enumAlign && (int)m_title.m_enumAlign <= 4)
                {
                    if (m_viewXY.m_bAutoSpaceLegendBoxes && m_legendBoxSpacing != null && topSpace < m_legendBoxSpacing.Top + m_topXAxesHeight + titleHeight)
                    {
                        topSpace = m_legendBoxSpacing.Top + m_topXAxesHeight + titleHeight;
                    }
                }
                else if (m_viewXY.m_bAutoSpaceLegendBoxes && m_legendBoxSpacing != null && topSpace < m_legendBoxSpacing.Top + m_topXAxesHeight)
                {
                    topSpace = m_legendBoxSpacing.Top + m_topXAxesHeight;
                }

                marginTop = (int)topSpace;

                // The end labels of each visible Y axis can overflow the graph vertically. The
                // text at each end is measured: the custom label if one exists, else the value
                // formatted with an automatic time format or the axis's own formats.
                float topLabelHeight = 0f;
                float bottomLabelHeight = 0f;
                int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
                for (int index = 0; index < yAxisCount; index++)
                {
                    AxisY axis = m_viewXY.m_listYAxes[index];
                    if (!axis.m_bVisible)
                    {
                        continue;
                    }

                    string maximumText = axis.GetCustomLabel(axis.m_dMaximum);
                    if (string.IsNullOrEmpty(maximumText))
                    {
                        if (axis.m_bAutoFormatLabels)
                        {
                            string timeFormat = AxisBase.GetAutoTimeFormat(axis.m_dMaximum - axis.m_dMinimum);
                            maximumText = axis.FormatAxisValue(axis.m_dMaximum, timeFormat, axis.m_strLabelsNumberFormat);
                        }
                        else
                        {
                            maximumText = axis.FormatAxisValue(axis.m_dMaximum, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
                        }
                    }

                    string minimumText = axis.GetCustomLabel(axis.m_dMinimum);
                    if (string.IsNullOrEmpty(minimumText))
                    {
                        if (axis.m_bAutoFormatLabels)
                        {
                            string timeFormat = AxisBase.GetAutoTimeFormat(axis.m_dMaximum - axis.m_dMinimum);
                            minimumText = axis.FormatAxisValue(axis.m_dMinimum, timeFormat, axis.m_strLabelsNumberFormat);
                        }
                        else
                        {
                            minimumText = axis.FormatAxisValue(axis.m_dMinimum, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
                        }
                    }

                    if (axis.m_labelsFont.m_fontWinforms == null)
                    {
                        axis.m_labelsFont.CreateWinformsFont();
                    }
                    Font labelsFont = axis.m_labelsFont.m_fontWinforms;

                    // A reversed axis shows its minimum at the top and its maximum at the bottom,
                    // so the two measured texts swap ends.
                    if (axis.m_bReversed)
                    {
                        topLabelHeight = Math.Max(topLabelHeight, AxisX.MeasureTextHeight(minimumText, labelsFont, axis.m_dLabelsAngle, m_measureGraphics));
                        bottomLabelHeight = Math.Max(bottomLabelHeight, AxisX.MeasureTextHeight(maximumText, labelsFont, axis.m_dLabelsAngle, m_measureGraphics));
                    }
                    else
                    {
                        topLabelHeight = Math.Max(topLabelHeight, AxisX.MeasureTextHeight(maximumText, labelsFont, axis.m_dLabelsAngle, m_measureGraphics));
                        bottomLabelHeight = Math.Max(bottomLabelHeight, AxisX.MeasureTextHeight(minimumText, labelsFont, axis.m_dLabelsAngle, m_measureGraphics));
                    }
                }

                // The top margin must fit at least half the tallest top-end label. The bottom
                // margin is the larger of the bottom X-axis stack and half the tallest bottom-end
                // label. Labels 24 pixels tall and a 40 pixel stack give a bottom margin of 40.
                marginTop = Math.Max(marginTop, (int)(topLabelHeight / 2f));
                marginBottom = (int)Math.Max(bottomXAxesHeight, bottomLabelHeight / 2f);

                // A scroll bar below the graph needs its Y offset plus its height plus both border
                // widths. One above the graph uses the negated Y offset, because it lies upward
                // from the graph. Only a larger requirement raises the margin.
                if (m_listHorizontalScrollBars != null)
                {
                    foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars)
                    {
                        if (scrollBar.m_alignment == HorizontalScrollBarAlignment.BelowGraph)
                        {
                            int requiredSpace = (int)(scrollBar.m_offset.Y + scrollBar.m_size.Height + scrollBar.m_border.m_fWidth * 2f);
                            if (marginBottom < requiredSpace)
                            {
                                marginBottom = requiredSpace;
                            }
                        }
                        else if (scrollBar.m_alignment == HorizontalScrollBarAlignment.AboveGraph)
                        {
                            int requiredSpace = (int)(-scrollBar.m_offset.Y + scrollBar.m_size.Height + scrollBar.m_border.m_fWidth * 2f);
                            if (marginTop < requiredSpace)
                            {
                                marginTop = requiredSpace;
                            }
                        }
                    }
                }

                // Legend spacing plus the bottom axis stack is a floor for the bottom margin.
                if (m_viewXY.m_bAutoSpaceLegendBoxes && m_legendBoxSpacing != null && marginBottom < m_legendBoxSpacing.Bottom + bottomXAxesHeight)
                {
                    marginBottom = (int)(m_legendBoxSpacing.Bottom + bottomXAxesHeight);
                }

                // A bottom title (align 7 and up) adds its full height on top of everything
                // reserved so far.
                if (m_title != null && m_title.m_bVisible && 7 <= (int)m_title.m_enumAlign && (int)m_title.m_enumAlign <= m_maxTitleAlignmentValue)
                {
                    marginBottom += (int)titleHeight;
                }

                // The graph top becomes the larger of the reserved top space and the tallest top Y
                // label. The X-axis stacks are positioned from this value, which can differ from
                // marginTop.
                graphTop = Math.Max(topSpace, topLabelHeight);
            }
            else
            {
                // Manual margins: the requested top and bottom margins are used as they are,
                // except that auto-spaced legend boxes set a minimum.
                marginTop = m_viewXY.m_iMarginTop;
                marginBottom = m_viewXY.m_iMarginBottom;
                graphTop = marginTop;
                if (m_viewXY.m_bAutoSpaceLegendBoxes && m_legendBoxSpacing != null)
                {
                    if (marginTop < m_legendBoxSpacing.Top)
                    {
                        marginTop = m_legendBoxSpacing.Top;
                    }
                    if (marginBottom < m_legendBoxSpacing.Bottom)
                    {
                        marginBottom = m_legendBoxSpacing.Bottom;
                    }
                }
            }

            // The graph bottom is recomputed from the final bottom margin. Bottom-side axes stack
            // downward from here.
            graphBottom = m_chartHeight - marginBottom;

            // Each entry is the top Y pixel of one visible X axis. Bottom stacks grow downward
            // from graphBottom and top stacks grow upward from graphTop. With graphBottom 400,
            // heights 20 and 30 and a gap of 5, AllBottom gives 400 and 425.
            switch (xPlacement)
            {
                // In Off mode every axis gets the same position, one pixel below the graph top.
                // The axes' own alignment settings decide where each is drawn.
                case XAxisAutoPlacement.Off:
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        m_axisTopPositions[index] = graphTop + 1f;
                    }
                    break;

                case XAxisAutoPlacement.AllBottom:
                {
                    float position = graphBottom;
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        m_axisTopPositions[index] = position;
                        position += m_tempAxisDimensions[index] + axisGap;
                    }
                    break;
                }

                // Going upward, each next axis top is reduced by the height of the previous axis
                // plus the gap. With graphTop 50, heights 20 and 30 and a gap of 5, the axes get
                // 50 and 25.
                case XAxisAutoPlacement.AllTop:
                {
                    float position = graphTop;
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        m_axisTopPositions[index] = position;
                        position -= m_tempAxisDimensions[index] + axisGap;
                    }
                    break;
                }

                // The bottom and top cursors advance independently, using the same side choice and
                // alternation as the height pass. This keeps positions consistent with the
                // reserved space.
                case XAxisAutoPlacement.BottomThenTop:
                case XAxisAutoPlacement.TopThenBottom:
                case XAxisAutoPlacement.Explicit:
                {
                    bool atBottom = xPlacement == XAxisAutoPlacement.BottomThenTop;
                    float bottomPosition = graphBottom;
                    float topPosition = graphTop;
                    for (int index = 0; index < m_nAxisCount; index++)
                    {
                        if (xPlacement == XAxisAutoPlacement.Explicit)
                        {
                            atBottom = m_tempXAxisList[index].m_eExplicitAutoPlacementSide == XAxisExplicitAutoPlacementSide.Bottom;
                        }

                        if (atBottom)
                        {
                            m_axisTopPositions[index] = bottomPosition;
                            bottomPosition += m_tempAxisDimensions[index] + axisGap;
                        }
                        else
                        {
                            m_axisTopPositions[index] = topPosition;
                            topPosition -= m_tempAxisDimensions[index] + axisGap;
                        }

                        if (xPlacement != XAxisAutoPlacement.Explicit)
                        {
                            atBottom = !atBottom;
                        }
                    }
                    break;
                }
            }

            // The vertical margins are committed before the Y axes are measured. A stale graph
            // rectangle is rebuilt now from the new top and bottom.
            m_marginTop = marginTop;
            m_marginBottom = marginBottom;
            m_viewXY.m_iMarginTop = marginTop;
            m_viewXY.m_iMarginBottom = marginBottom;
            if (m_viewXY.IsGraphRectangleDirty())
            {
                m_viewXY.UpdateGraphRectangle(false);
            }

            bool segmented = false;
            YAxisAutoPlacement yPlacement = YAxisAutoPlacement.Off;
            if (layout != null)
            {
                yPlacement = layout.m_YAxisAutoPlacement;
            }

            // Only visible Y axes take part. From here on, an index into m_visibleYAxes, offsets
            // and m_yAxisPositions counts visible axes.
            m_visibleYAxes.Clear();
            m_yAxisWidths.Clear();
            m_leftYAxesWidth = 0f;

            if (m_viewXY != null && m_viewXY.m_listYAxes != null)
            {
                int yAxisCount = m_viewXY.m_listYAxes.Count;
                for (int index = 0; index < yAxisCount; index++)
                {
                    if (m_viewXY.m_listYAxes[index].m_bVisible)
                    {
                        m_visibleYAxes.Add(m_viewXY.m_listYAxes[index]);
                    }
                }
            }
            m_visibleYAxisCount = m_visibleYAxes.Count;

            double leftWidth = 0d;
            double rightWidth = 0d;
            m_yAxisIndicesBySegment.Clear();
            // Each axis's layout state is reset before it is placed and measured again.
            foreach (AxisY axis in m_visibleYAxes)
            {
                axis.ResetLayout();
            }

            Dictionary<int, List<int>>.KeyCollection segmentIndices = null;
            // Segmented layout groups visible-axis indices by each axis's segment index, keeping
            // visible order within a segment. The side of an axis is then chosen by its order
            // inside its own segment, not by its overall index.
            if (yAxesLayout == YAxesLayout.Segmented && layout.m_listYAxisSegments != null && 0 < layout.m_listYAxisSegments.Count)
            {
                segmented = layout.m_listYAxisSegments != null && 0 < layout.m_listYAxisSegments.Count;
                if (segmented)
                {
                    for (int index = 0; index < m_visibleYAxisCount; index++)
                    {
                        int segmentIndex = m_visibleYAxes[index].m_iSegmentIndex;
                        if (!m_yAxisIndicesBySegment.ContainsKey(segmentIndex))
                        {
                            m_yAxisIndicesBySegment.Add(segmentIndex, new List<int>());
                        }
                        m_yAxisIndicesBySegment[segmentIndex].Add(index);
                    }
                }

                segmentIndices = m_yAxisIndicesBySegment.Keys;
                foreach (int segmentIndex in segmentIndices)
                {
                    List<int> axisIndices;
                    m_yAxisIndicesBySegment.TryGetValue(segmentIndex, out axisIndices);
                    for (int order = 0; order < axisIndices.Count; order++)
                    {
                        AxisY axis = m_visibleYAxes[axisIndices[order]];
                        PlaceYAxis(axis, layout, IsYAxisPlacedRight(yPlacement, axis, order));
                    }
                }
            }
            else
            {
                // Without segments, the side is chosen by the axis's position among all visible Y
                // axes.
                for (int index = 0; index < m_visibleYAxisCount; index++)
                {
                    AxisY axis = m_visibleYAxes[index];
                    PlaceYAxis(axis, layout, IsYAxisPlacedRight(yPlacement, axis, index));
                }
            }

            m_yAxesAutoPlaced = true;

            // Two sentinel entries of zero width sit at relative positions 0 and 1, standing for
            // the graph's left and right edges. Real axes start at list index 2, which is why
            // later code adds or subtracts 2.
            List<double> leftPortions = new List<double>();
            List<double> widths = new List<double>();
            List<double> relativePositions = new List<double>();
            leftPortions.Add(0d);
            widths.Add(0d);
            relativePositions.Add(0d);
            leftPortions.Add(1d);
            widths.Add(0d);
            relativePositions.Add(1d);

            // Auto-spaced legend boxes set a floor for the left and right working margins.
            if (m_viewXY.m_bAutoSpaceLegendBoxes)
            {
                if (marginLeft < m_legendBoxSpacing.Left)
                {
                    marginLeft = m_legendBoxSpacing.Left;
                }
                if (marginRight < m_legendBoxSpacing.Right)
                {
                    marginRight = m_legendBoxSpacing.Right;
                }
            }

            // MeasureWidth returns the axis's total width and the fraction of it lying left of the
            // axis line. The position percentage becomes a 0 to 1 fraction across the graph.
            foreach (AxisY axis in m_visibleYAxes)
            {
                axis.MaxLabelWidth = axis.CalculateMaxLabelWidth(true);
                double leftPortion;
                float width = axis.MeasureWidth(layout, m_measureGraphics, out leftPortion);
                leftPortions.Add(leftPortion);
                widths.Add(width);
                relativePositions.Add(axis.m_dPositionInPercents / 100d);
                m_yAxisWidths.Add(width);
            }

            // Off mode solves for the graph width. Each entry's left and right edges sit at
            // chartWidth × position minus its left part, or plus its right part, and the entries
            // reaching farthest left and right fix how much room is needed outside the graph.
            if (yPlacement == YAxisAutoPlacement.Off)
            {
                double chartWidth = m_chartWidth;
                double minimumExtent = double.MaxValue;
                int leftmostIndex = -1;
                double maximumExtent = double.MinValue;
                int rightmostIndex = -1;
                for (int step = 0; step < leftPortions.Count * 2; step++)
                {
                    int index = step / 2;
                    bool leftEdge = step % 2 == 0;
                    double portion = leftPortions[index];
                    double direction = -1d;
                    if (!leftEdge)
                    {
                        portion = 1d - portion;
                        direction = 1d;
                    }

                    // Worked case, chartWidth 800 with one axis at position 0, width 50 and left
                    // fraction 1. The axis's left edge is -50, so it becomes the leftmost entry.
                    // The right sentinel's edge is 800, so it becomes the rightmost.
                    double extent = chartWidth * relativePositions[index] + portion * widths[index] * direction;
                    if (leftEdge && Math.Min(extent, 0d) < minimumExtent)
                    {
                        minimumExtent = extent;
                        leftmostIndex = index;
                    }
                    if (!leftEdge && Math.Max(extent, 0d) > maximumExtent)
                    {
                        maximumExtent = extent;
                        rightmostIndex = index;
                    }
                }

                // Continuing the example: graphWidth = (800 - 1 × 50 - 0) / (0 + 1) = 750.
                // leftWidth = 0 × 750 + 50 = 50 and rightWidth = 0, so the axis needs 50 pixels
                // left of the graph.
                double graphWidth = (chartWidth - leftPortions[leftmostIndex] * widths[leftmostIndex] - (1d - leftPortions[rightmostIndex]) * widths[rightmostIndex])
                    / (-relativePositions[leftmostIndex] + relativePositions[rightmostIndex]);
                leftWidth = -relativePositions[leftmostIndex] * graphWidth + leftPortions[leftmostIndex] * widths[leftmostIndex];
                rightWidth = -(1d - relativePositions[rightmostIndex]) * graphWidth + (1d - leftPortions[rightmostIndex]) * widths[rightmostIndex];
            }

            // The position array is reused unless the visible Y-axis count changed.
            if (m_yAxisPositions == null || m_yAxisPositions.Length != m_visibleYAxisCount)
            {
                m_yAxisPositions = new float[m_visibleYAxisCount];
            }

            // Offsets default to zero. They stay zero in Off mode and wherever a branch below does
            // not set them.
            double[] offsets = new double[m_visibleYAxes.Count];

            // Segments can sit side by side in the axis stack, so space is shared by level. The
            // n-th left axis of every segment shares level n, and each level keeps the widest
            // outer part (away from the graph) and inner part (toward it) on each side.
            if (segmented)
            {
                double[] leftOuterWidths = new double[m_visibleYAxes.Count];
                double[] leftInnerWidths = new double[m_visibleYAxes.Count];
                double[] rightOuterWidths = new double[m_visibleYAxes.Count];
                double[] rightInnerWidths = new double[m_visibleYAxes.Count];
                double[] rightOffsets = new double[m_visibleYAxes.Count];
                double[] leftOffsets = new double[m_visibleYAxes.Count];

                if (yPlacement != YAxisAutoPlacement.Off)
                {
                    foreach (int segmentIndex in segmentIndices)
                    {
                        List<int> axisIndices;
                        m_yAxisIndicesBySegment.TryGetValue(segmentIndex, out axisIndices);
                        int leftLevel = 0;
                        int rightLevel = 0;
                        foreach (int axisIndex in axisIndices)
                        {
                            int listIndex = axisIndex + 2;
                            double widthLeftOfAxis = widths[listIndex] * leftPortions[listIndex];
                            double widthRightOfAxis = widths[listIndex] - widthLeftOfAxis;
                            // Relative positions below 0.4 count as left-side axes, all others as
                            // right-side. The same threshold is applied again when offsets and
                            // final positions are derived.
                            if (relativePositions[listIndex] < 0.4)
                            {
                                if (widthLeftOfAxis > leftOuterWidths[leftLevel])
                                {
                                    leftOuterWidths[leftLevel] = widthLeftOfAxis;
                                }
                                if (widthRightOfAxis > leftInnerWidths[leftLevel])
                                {
                                    leftInnerWidths[leftLevel] = widthRightOfAxis;
                                }
                                leftLevel++;
                            }
                            else
                            {
                                if (widthLeftOfAxis > rightInnerWidths[rightLevel])
                                {
                                    rightInnerWidths[rightLevel] = widthLeftOfAxis;
                                }
                                if (widthRightOfAxis > rightOuterWidths[rightLevel])
                                {
                                    rightOuterWidths[rightLevel] = widthRightOfAxis;
                                }
                                rightLevel++;
                            }
                        }
                    }
                }

                // Level offsets accumulate outward. The first level sits at the current side width
                // with no inner part added. Each later level adds the previous outer part and its
                // own inner part. Outer widths 30 then 25, with inner width 10 at level 1, give
                // offsets 0 and 40 and a total of 65.
                double leftOffset = leftWidth;
                double rightOffset = rightWidth;
                if (yPlacement != YAxisAutoPlacement.Off)
                {
                    int rightIndex = 0;
                    int leftIndex = 0;
                    // One slot exists per visible axis, so the level loop covers every level any
                    // segment could use. Unused levels add zero widths.
                    for (int level = 0; level < rightInnerWidths.Length; level++)
                    {
                        leftOffsets[leftIndex] = leftOffset + (leftOffset == 0d ? 0d : leftInnerWidths[level]);
                        leftOffset = leftOffsets[leftIndex++] + leftOuterWidths[level];
                        rightOffsets[rightIndex] = rightOffset + (rightOffset == 0d ? 0d : rightInnerWidths[level]);
                        rightOffset = rightOffsets[rightIndex++] + rightOuterWidths[level];
                    }

                    // Each axis takes the offset of its level on its side. The level is counted
                    // again per segment in the same order as above.
                    foreach (int segmentIndex in segmentIndices)
                    {
                        List<int> axisIndices;
                        m_yAxisIndicesBySegment.TryGetValue(segmentIndex, out axisIndices);
                        leftIndex = rightIndex = 0;
                        foreach (int axisIndex in axisIndices)
                        {
                            offsets[axisIndex] = relativePositions[axisIndex + 2] < 0.4 ? leftOffsets[leftIndex++] : rightOffsets[rightIndex++];
                        }
                    }
                }

                // After the segmented pass the side widths are the totals reached by the outermost
                // levels. In Off mode they stay as solved above.
                leftWidth = leftOffset;
                rightWidth = rightOffset;
            }
            else if (yPlacement != YAxisAutoPlacement.Off)
            {
                // Without segments, the widths are rebuilt from zero. Stacked keeps only the
                // widest part on each side, so all axes share one column per side. Otherwise each
                // axis is placed beyond the previous ones on its side.
                rightWidth = leftWidth = 0d;
                for (int index = 2; index < widths.Count; index++)
                {
                    if (yAxesLayout == YAxesLayout.Stacked)
                    {
                        leftWidth = Math.Max(leftWidth, (1d - relativePositions[index]) * widths[index] * leftPortions[index]);
                        rightWidth = Math.Max(rightWidth, relativePositions[index] * widths[index] * (1d - leftPortions[index]));
                    }
                    else
                    {
                        // The side-by-side offset is the width already used on the axis's side,
                        // plus this axis's inner part when the side is not empty. Left axes of
                        // width 40 (left fraction 0.75) then 60 (0.5) give offsets 0 and 30 + 30 =
                        // 60, and a left total of 90.
                        offsets[index - 2] = leftWidth * (1d - relativePositions[index])
                            + rightWidth * relativePositions[index]
                            + (rightWidth == 0d ? 0d : widths[index] * leftPortions[index] * relativePositions[index])
                            + (leftWidth == 0d ? 0d : widths[index] * (1d - leftPortions[index]) * (1d - relativePositions[index]));
                        leftWidth += (1d - relativePositions[index]) * widths[index] * (leftWidth == 0d ? leftPortions[index] : 1d);
                        rightWidth += relativePositions[index] * widths[index] * (rightWidth == 0d ? 1d - leftPortions[index] : 1d);
                    }
                }
            }

            // The left Y-axis width is kept in a shared field. The right width is only needed
            // here.
            m_leftYAxesWidth = (float)leftWidth;
            float rightYAxesWidth = (float)rightWidth;

            // With auto-adjusting, the side margins must fit the Y-axis columns and half of the X
            // labels at each end of the X axes.
            if (layout != null && autoAdjustMargins)
            {
                float leftSpace = m_leftYAxesWidth;
                float rightSpace = rightYAxesWidth;
                float firstLabelWidth = 0f;
                float lastLabelWidth = 0f;
                for (int index = 0; index < m_nAxisCount; index++)
                {
                    AxisX axis = m_tempXAxisList[index];
                    if (!axis.m_bLabelsVisible)
                    {
                        continue;
                    }

                    // The measurement cache is cleared first so the X axis is measured again
                    // against the width left after the Y axes. The first and last label widths are
                    // read after this re-measure.
                    axis.MeasuredHeight = -1f;
                    axis.LabelCache.First.Value = double.MinValue;
                    axis.LabelCache.Last.Value = double.MinValue;
                    axis.MeasureHeight(layout, index, axis.m_dMinimum, axis.m_dMaximum, m_measureGraphics, (int)(m_chartWidth - leftSpace - rightSpace), true);

                    float firstWidth = 0f;
                    float lastWidth = 0f;
                    if (0 < axis.LabelWidths.Count)
                    {
                        firstWidth = axis.LabelWidths[0];
                        if (1 < axis.LabelWidths.Count)
                        {
                            lastWidth = axis.LabelWidths[axis.LabelWidths.Count - 1];
                        }
                    }

                    // On a reversed X axis, the last measured label sits at the left end, so first
                    // and last swap. Each axis with visible labels overwrites these values, so the
                    // last such axis in the list decides.
                    if (axis.m_bReversed)
                    {
                        lastLabelWidth = firstWidth;
                        firstLabelWidth = lastWidth;
                    }
                    else
                    {
                        lastLabelWidth = lastWidth;
                        firstLabelWidth = firstWidth;
                    }
                }

                // Each side margin is the larger of the Y-axis width and half the end label width.
                // A 60 pixel first label with a 20 pixel left column gives a left margin of 30.
                if (leftSpace < firstLabelWidth / 2f)
                {
                    marginLeft = (int)(firstLabelWidth / 2f);
                }
                else
                {
                    marginLeft = (int)leftSpace;
                }

                if (rightYAxesWidth < lastLabelWidth / 2f)
                {
                    marginRight = (int)(lastLabelWidth / 2f);
                }
                else
                {
                    marginRight = (int)rightYAxesWidth;
                }

                // A side-centred title is measured by its width, which is stored in the same
                // cached field and added to the margin on its side.
                if (autoAdjustMargins && m_title != null && m_title.m_bVisible
                    && (m_title.m_enumAlign == ChartTitleAlignment.LeftCenter || m_title.m_enumAlign == ChartTitleAlignment.RightCenter))
                {
                    if (m_title != null && m_title.m_bVisible && !m_title.IsDetached)
                    {
                        if (m_title.m_font.m_fontWinforms == null)
                        {
                            m_title.m_font.CreateWinformsFont();
                        }
                        m_title.CachedHeight = AxisX.MeasureTextWidth(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, m_measureGraphics);
                    }

                    float titleWidth = m_title.CachedHeight;
                    if (m_title.m_enumAlign == ChartTitleAlignment.LeftCenter)
                    {
                        marginLeft += (int)titleWidth;
                    }
                    else
                    {
                        marginRight += (int)titleWidth;
                    }
                }

                // Vertical scroll bars on either side need their X offset plus width plus both
                // borders. They only raise the margin on their side.
                if (m_listVerticalScrollBars != null)
                {
                    foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars)
                    {
                        if (scrollBar.m_alignment == VerticalScrollBarAlignment.LeftToGraph)
                        {
                            int requiredSpace = (int)(scrollBar.m_offset.X + (float)scrollBar.m_size.Width + scrollBar.m_border.m_fWidth * 2f);
                            if (requiredSpace > marginLeft)
                            {
                                marginLeft = requiredSpace;
                            }
                        }
                        else if (scrollBar.m_alignment == VerticalScrollBarAlignment.RightToGraph)
                        {
                            int requiredSpace = (int)(scrollBar.m_offset.X + (float)scrollBar.m_size.Width + scrollBar.m_border.m_fWidth * 2f);
                            if (requiredSpace > marginRight)
                            {
                                marginRight = requiredSpace;
                            }
                        }
                    }
                }

                // With auto-adjusting, legend spacing is added on top of the computed margins, not
                // used as a floor.
                if (m_viewXY.m_bAutoSpaceLegendBoxes)
                {
                    marginLeft += m_legendBoxSpacing.Left;
                    marginRight += m_legendBoxSpacing.Right;
                }
            }
            else
            {
                // Manual side margins come from the view's requested margins, floored by legend
                // spacing. Each visible Y axis applies its own manual layout, and the axes are
                // marked as not auto-placed.
                marginLeft = (int)m_viewXY.m_margins.Left;
                marginRight = (int)m_viewXY.m_margins.Right;
                if (m_viewXY.m_bAutoSpaceLegendBoxes)
                {
                    if (marginLeft < m_legendBoxSpacing.Left)
                    {
                        marginLeft = m_legendBoxSpacing.Left;
                    }
                    if (marginRight < m_legendBoxSpacing.Right)
                    {
                        marginRight = m_legendBoxSpacing.Right;
                    }
                }

                for (int index = 0; index < m_visibleYAxes.Count; index++)
                {
                    m_visibleYAxes[index].ApplyManualLayout();
                    m_yAxesAutoPlaced = false;
                }
            }

            // Left axes are drawn at marginLeft minus their offset, right axes at the right graph
            // edge plus their offset. With the earlier example and marginLeft 90, the two left
            // axes land at 90 and 30.
            double rightEdge = m_chartWidth - marginRight;
            for (int index = 0; index < m_visibleYAxes.Count; index++)
            {
                double offset = offsets[index];
                m_yAxisPositions[index] = (float)(relativePositions[index + 2] < 0.4 ? marginLeft - offset : rightEdge + offset);
            }

            // The final margins are written to both the chart and the view. The view's int fields
            // then match the chart's margin fields.
            m_marginLeft = marginLeft;
            m_marginTop = marginTop;
            m_marginRight = marginRight;
            m_marginBottom = marginBottom;
            m_viewXY.m_iMarginLeft = marginLeft;
            m_viewXY.m_iMarginTop = marginTop;
            m_viewXY.m_iMarginBottom = marginBottom;
            m_viewXY.m_iMarginRight = marginRight;

            // Any change in any margin rebuilds the graph rectangle and returns true. Otherwise
            // the layout kept its previous margins and false is returned.
            if (marginLeft != oldMarginLeft || marginRight != oldMarginRight || marginTop != oldMarginTop || marginBottom != oldMarginBottom)
            {
                m_viewXY.UpdateGraphRectangle(false);
                return true;
            }

            return false;
        }

        /// <summary>Sets an X axis to be drawn below the graph.</summary>
        private static void PlaceXAxisBelowGraph(AxisX axis, bool autoPlaceTitle)
        {
            // Title and units alignment are rewritten only when title auto-placement is requested.
            // Otherwise the axis keeps whatever title alignment it had.
            if (autoPlaceTitle)
            {
                if (axis.m_title != null)
                {
                    axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
                }
                if (axis.m_units != null)
                {
                    axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
                }
            }
            // Labels and both tick styles move to the Far side and the axis is aligned to the
            // bottom. These are the values a later layout pass reads back in Off mode.
            axis.m_enumLabelsPos = Alignment.Far;
            axis.m_enumAlignment = AlignmentVertical.Bottom;
            if (axis.m_majorTickStyle != null)
            {
                axis.m_majorTickStyle.m_enumAlignment = Alignment.Far;
            }
            if (axis.m_minorTickStyle != null)
            {
                axis.m_minorTickStyle.m_enumAlignment = Alignment.Far;
            }
        }

        /// <summary>Sets an X axis to be drawn above the graph.</summary>
        private static void PlaceXAxisAboveGraph(AxisX axis, bool autoPlaceTitle)
        {
            // The mirror of the below-graph case: titles and units go to Bottom, and only with
            // auto-placement on.
            if (autoPlaceTitle)
            {
                if (axis.m_title != null)
                {
                    axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
                }
                if (axis.m_units != null)
                {
                    axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
                }
            }
            // Labels and ticks use the Near side and the axis aligns to the top.
            axis.m_enumLabelsPos = Alignment.Near;
            axis.m_enumAlignment = AlignmentVertical.Top;
            if (axis.m_majorTickStyle != null)
            {
                axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
            }
            if (axis.m_minorTickStyle != null)
            {
                axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
            }
        }

        /// <summary>Tells whether a Y axis goes to the right side of the graph for the given placement and order.</summary>
        private static bool IsYAxisPlacedRight(YAxisAutoPlacement placement, AxisY axis, int order)
        {
            // Order is the zero-based position among the axes being placed together. LeftThenRight
            // sends orders 0, 2, … left and 1, 3, … right, and RightThenLeft does the opposite.
            // Explicit follows the axis's own side. Every other placement value returns false,
            // meaning left.
            return placement == YAxisAutoPlacement.AllRight
                || (placement == YAxisAutoPlacement.LeftThenRight && order % 2 == 1)
                || (placement == YAxisAutoPlacement.RightThenLeft && order % 2 == 0)
                || (placement == YAxisAutoPlacement.Explicit && axis.m_eExplicitAutoPlacementSide == YAxisExplicitAutoPlacementSide.Right);
        }
    }
}
