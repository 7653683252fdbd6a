/*
 * Renders the tick marks and labels of each X axis in the XY view, with separate handling for
 * sweeping scroll mode, for axes with scale-break segments and for the plain case. For each axis,
 * dmwwr fills text batches, which are then drawn through m_rd under a clip rectangle chosen for
 * that range. Unit items are collected into m_viewXY.m_batchUnitsItems for later drawing. Items in
 * batchTextDrawItems are shared by all axes and are drawn once after the loop, with the clip
 * rectangle cleared and then restored. AddEndPointLabel inserts a label for a chosen tick value at
 * the front of a batch, unless it would overlap a label already there.
 */
#pragma warning disable 0618
#pragma warning disable 1591
#pragma warning disable 660, 661
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode
    {
        /// <summary>
        /// Renders the ticks and labels of the X axes.
        /// </summary>
        private void RenderXAxesLabels()
        {
            m_rd.EnableAntiAlias(true);
            m_rd.EnableAntiAlias(false);
            // These three flags are passed unchanged to every dmwwr call below.
            bool bDissableClipping = true;
            bool bAxesAsMasters = false;
            bool b3D = true;
            // Unit items are gathered afresh on each render, so clearing first keeps items from an
            // earlier pass from being drawn again.
            m_viewXY.m_batchUnitsItems.Clear();

            // batchTextDrawItems is shared by all axes and drawn once at the end. batchUnitsItem
            // collects unit items from the sweeping off-range passes, and batchScaleBreaksItem
            // collects those from the on-range, scale-break and non-sweeping passes.
            List<BatchTextDrawItem> batchTextDrawItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> batchUnitsItem = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> batchScaleBreaksItem = new List<BatchTextDrawItem>();
            // These cursors advance only when an axis has the matching object, so the title, units
            // and tick alignment lists are read in order independently of iAxis.
            int iTitle = 0;
            int iUnit = 0;
            int iMajorTick = 0;
            int iMinorTick = 0;

            RectangleRD rectOut;

            // Entry iAxis of wtenb is paired with entry iAxis of wtenk, which is passed to dmwwr
            // as the direction angle.
            for (int iAxis = 0; iAxis < wtenj; iAxis++)
            {
                AxisX axis = wtenb[iAxis];
                float fDirectionAngle = wtenk[iAxis];

                #region Check for rendering resampling level

                if (axis != null)
                    axis.UpdateResamplingLevel(m_viewXY);

                // The resampling level is refreshed just above so that this query reflects the
                // current view.
                bool bRenderingResampleLevel = axis.IsRenderingResampleLevel(m_viewXY);

                #endregion

                if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    #region Sweeping mode

                    int iSignal = 1; //1- off range, 2-on range.
                    // With minimum 0, maximum 100 and a 10 percent gap, the scanned range is 100
                    // and the gap is 10 axis units, so any scroll position above 90 selects the
                    // on-range path.
                    double fXAxisScannedRange = axis.m_dMaximum - axis.m_dMinimum;
                    double fSweepGapLenInAxisValue = axis.m_dSweepingGapPercents * fXAxisScannedRange / 100;
                    if (axis.m_dScrollPos > axis.m_dMaximum - fSweepGapLenInAxisValue) iSignal = 2;
                    if (iSignal == 1)//off range
                    {
                        // Off range: the whole axis is labelled in one pass, with no clip
                        // rectangle, over its own minimum and maximum.
                        m_rd.SetClipRect(RectangleRD.Empty);
                        List<BatchTextDrawItem> batchTicksAndLabels = new List<BatchTextDrawItem>();
                        #region [BD101] Ticks and labels

                        dmwwr(axis, 0, iSignal, fDirectionAngle, m_viewXY.m_rectMargins.Height, 0, axis.m_dMinimum, axis.m_dMaximum, b3D, bRenderingResampleLevel, bDissableClipping, bAxesAsMasters, true, ref batchTicksAndLabels, ref batchTextDrawItems, ref batchUnitsItem, null);

                        #endregion

                        #region [BD101]
                        if (batchTicksAndLabels.Count > 0)
                            m_rd.DrawRotatedStringBatch(batchTicksAndLabels, false);
                        #endregion

                        if (0 < batchUnitsItem.Count)
                            m_viewXY.m_batchUnitsItems.AddRange(batchUnitsItem);

                        ExtensionsClass.CleanAndFree(batchTicksAndLabels);
                    }
                    else
                    {
                        #region Off 1.range (at the left)

                        // This is the value at which the older sweep pass starts on screen: with
                        // scroll position 150, range 100 and gap 10, it is 150 - 100 + 10 = 60.
                        double fLeftRangeMinValue = axis.m_dScrollPos - fXAxisScannedRange + fSweepGapLenInAxisValue;
                        // Gap width in pixels, taken from the width between the margins: for wtefr
                        // 800 and margins 50 and 30 at 10 percent, (800 - 50 - 30) * 10 / 100 =
                        // 72.
                        int fSweepGapLenInPixels = MathRoutines.RoundToInt((wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100);
                        RectangleRD aSweepRectOrg = m_viewXY.m_rectMargins;//Off1.range & On.range are drawn at the same place.

                        // The off1 rectangle covers the older pass. When reversed, it runs from
                        // one pixel left of the margin rectangle up to the coordinate of
                        // fLeftRangeMinValue; otherwise it runs from that coordinate to one pixel
                        // past the right margin.
                        if (axis.m_bReversed)
                        {
                            axis.m_rectRenderingTempRectOff1.X = aSweepRectOrg.X - 1;//start at the axis
                            axis.m_rectRenderingTempRectOff1.Width = MathRoutines.RoundToInt(axis.ValueToCoordinate(fLeftRangeMinValue, false, null) - m_viewXY.m_iMarginLeft);

                        }
                        else
                        {
                            axis.m_rectRenderingTempRectOff1.X = MathRoutines.RoundToInt(axis.ValueToCoordinate(fLeftRangeMinValue, false, null));
                            axis.m_rectRenderingTempRectOff1.Width = wtefr - m_viewXY.m_iMarginRight - axis.m_rectRenderingTempRectOff1.X + 1;
                        }

                        bool bOff1RangeMinWidthIsZero;
                        //if Off1.range has some width
                        if (axis.m_rectRenderingTempRectOff1.Width > 0)
                        {
                            // The clip rectangle starts at the top with height wtefq, so only its
                            // horizontal extent limits what is drawn.
                            axis.m_rectRenderingTempRectOff1.Y = 0;
                            axis.m_rectRenderingTempRectOff1.Height = wtefq;
                            List<BatchTextDrawItem> batchOff1rangeTicksAndLabels = new List<BatchTextDrawItem>();
                            m_rd.SetClipRect(axis.m_rectRenderingTempRectOff1);
                            #region [BD101] Ticks and labels

                            // The older pass keeps the axis's own minimum and maximum and passes 0
                            // as the second argument, unlike the on-range call.
                            dmwwr(axis, 0, iSignal, fDirectionAngle, m_viewXY.m_rectMargins.Height, 0, axis.m_dMinimum, axis.m_dMaximum, b3D, bRenderingResampleLevel, bDissableClipping, bAxesAsMasters, true, ref batchOff1rangeTicksAndLabels, ref batchTextDrawItems, ref batchUnitsItem, null);

                            #endregion

                            #region [BD101]
                            if (batchOff1rangeTicksAndLabels.Count > 0)
                            {
                                // For drawing, the clip is widened to the outer edge, to x 0 when
                                // reversed and otherwise to wtefr, so labels are not cut at the
                                // margin. X and Width are saved here and put back afterwards, so
                                // the axis keeps the range rectangle itself.
                                int iTemp = (int)axis.m_rectRenderingTempRectOff1.Width;
                                int iTemp2 = (int)axis.m_rectRenderingTempRectOff1.X;

                                if (axis.m_bReversed)
                                {
                                    axis.m_rectRenderingTempRectOff1.Width = m_viewXY.m_iMarginLeft + iTemp;
                                    axis.m_rectRenderingTempRectOff1.X = 0;
                                }
                                else
                                {
                                    axis.m_rectRenderingTempRectOff1.Width = wtefr - iTemp2;
                                }
                                m_rd.SetClipRect(axis.m_rectRenderingTempRectOff1);

                                m_rd.DrawRotatedStringBatch(batchOff1rangeTicksAndLabels, false);

                                axis.m_rectRenderingTempRectOff1.X = iTemp2;
                                axis.m_rectRenderingTempRectOff1.Width = iTemp;
                            }
                            #endregion

                            if (0 < batchUnitsItem.Count)
                                m_viewXY.m_batchUnitsItems.AddRange(batchUnitsItem);

                            // Resetting the clip afterwards leaves no range-specific clip in place
                            // if the on-range part below turns out to have no width.
                            m_rd.SetClipRect(RectangleRD.Empty);
                            ExtensionsClass.CleanAndFree(batchOff1rangeTicksAndLabels);
                        }
                        #endregion //off 1.range

                        #region On range
                        //find out on-range rectangle

                        bOff1RangeMinWidthIsZero = false;
                        // The on-range rectangle covers the current pass, whose edge lies at the
                        // coordinate of scroll position minus scanned range (for example 150 - 100
                        // = 50). When the gap would push it past the plot edge, its width becomes
                        // the plot width less the gap, and the flag records this.
                        if (axis.m_bReversed)
                        {
                            int iMax = MathRoutines.RoundToInt(axis.ValueToCoordinate(axis.m_dScrollPos - fXAxisScannedRange, false, null));
                            axis.m_rectRenderingTempRectOn.X = iMax;

                            if (iMax - fSweepGapLenInPixels < aSweepRectOrg.Left)
                            {
                                axis.m_rectRenderingTempRectOn.Width = aSweepRectOrg.Right - aSweepRectOrg.Left - fSweepGapLenInPixels;//note: Gap is consider to be on the left only in non reversed axis
                                bOff1RangeMinWidthIsZero = true;
                            }
                            else
                            {
                                axis.m_rectRenderingTempRectOn.Width = aSweepRectOrg.Right - iMax;
                            }
                        }
                        else
                        {
                            int iMax = MathRoutines.RoundToInt(axis.ValueToCoordinate(axis.m_dScrollPos - fXAxisScannedRange, false, null));
                            // Non-reversed: when the gap does not reach the right edge, the
                            // rectangle starts one pixel left of the margin rectangle and ends at
                            // that coordinate.
                            if (iMax + fSweepGapLenInPixels > wtefr - m_viewXY.m_iMarginRight)
                            {
                                axis.m_rectRenderingTempRectOn.Width = wtefr - fSweepGapLenInPixels - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                bOff1RangeMinWidthIsZero = true;
                            }
                            else
                            {
                                axis.m_rectRenderingTempRectOn.X = aSweepRectOrg.X - 1;
                                axis.m_rectRenderingTempRectOn.Width = iMax - axis.m_rectRenderingTempRectOn.X;
                            }
                        }

                        //if On-range has width
                        if (axis.m_rectRenderingTempRectOn.Width > 0)
                        {
                            List<BatchTextDrawItem> batchOnrangeTicksAndLabels = new List<BatchTextDrawItem>();
                            axis.m_rectRenderingTempRectOn.Y = 0;
                            axis.m_rectRenderingTempRectOn.Height = wtefq;
                            //clip right part
                            axis.m_iTempLeftTick = 0;
                            m_rd.SetClipRect(axis.m_rectRenderingTempRectOn);
                            #region [BD101] Ticks and labels

                            // The current pass is labelled over the range shifted up by one
                            // scanned range, for example 100 to 200 for an axis of 0 to 100. Its
                            // unit items go into batchScaleBreaksItem.
                            dmwwr(axis, 1, iSignal, fDirectionAngle, m_viewXY.m_rectMargins.Height, 0, axis.m_dMinimum + fXAxisScannedRange, axis.m_dMaximum + fXAxisScannedRange, b3D, bRenderingResampleLevel, bDissableClipping, bAxesAsMasters, true, ref batchOnrangeTicksAndLabels, ref batchTextDrawItems, ref batchScaleBreaksItem, null);

                            #endregion

                            #region [BD101]
                            if (batchOnrangeTicksAndLabels.Count > 0)
                            {
                                int iTemp = (int)axis.m_rectRenderingTempRectOn.Width;
                                int iTemp2 = (int)axis.m_rectRenderingTempRectOn.X;

                                if (axis.m_bReversed)
                                {
                                    // The clip is widened to the outer edge only when the flag is
                                    // false. When the gap already reached the plot edge, the
                                    // computed rectangle is used as it is.
                                    if (bOff1RangeMinWidthIsZero == false)
                                        axis.m_rectRenderingTempRectOn.Width = wtefr - iTemp2;
                                }
                                else
                                {
                                    if (bOff1RangeMinWidthIsZero == false)
                                    {
                                        axis.m_rectRenderingTempRectOn.X = 0;
                                        axis.m_rectRenderingTempRectOn.Width = m_viewXY.m_iMarginLeft + iTemp;
                                    }
                                }
                                m_rd.SetClipRect(axis.m_rectRenderingTempRectOn);

                                m_rd.DrawRotatedStringBatch(batchOnrangeTicksAndLabels, false);

                                axis.m_rectRenderingTempRectOn.X = iTemp2;
                                axis.m_rectRenderingTempRectOn.Width = iTemp;
                            }
                            #endregion

                            // Unit items from the on-range pass are handed to the view here,
                            // alongside those appended from the off1 pass.
                            if (0 < batchScaleBreaksItem.Count)
                                m_viewXY.m_batchUnitsItems.AddRange(batchScaleBreaksItem);

                            m_rd.SetClipRect(RectangleRD.Empty);
                            ExtensionsClass.CleanAndFree(batchOnrangeTicksAndLabels);
                        }
                        #endregion On range

                    }
                    #endregion
                }
                else
                {
                    // Without sweeping, the off1 rectangle is simply m_viewXY.m_rectMarginsLight,
                    // and no clip rectangle is set for drawing.
                    axis.m_rectRenderingTempRectOff1 = m_viewXY.m_rectMarginsLight;//[BD101].

                    List<BatchTextDrawItem>
                    batchOff1rangeTicksAndLabels = new List<BatchTextDrawItem>();
                    m_rd.SetClipRect(RectangleRD.Empty);

                    if (axis.m_scaleBreaks.m_listSegments != null && 0 < axis.m_scaleBreaks.m_listSegments.Count)
                    {
                        #region Scale break

                        // Each segment is labelled in turn over its own from–to range, with
                        // m_iSegmentNumberActive set to the segment index before each dmwwr call.
                        // Labels from all segments collect in the same batch.
                        for (int iSegm = 0; iSegm < axis.m_scaleBreaks.m_listSegments.Count; iSegm++)
                        {
                            ScaleBreakSegment oSegment = axis.m_scaleBreaks.m_listSegments[iSegm];
                            axis.m_iSegmentNumberActive = iSegm;
                            dmwwr(axis, 0, 1, fDirectionAngle, m_viewXY.m_rectMargins.Height, 0, oSegment.m_dFrom, oSegment.m_dTo, b3D, bRenderingResampleLevel, bDissableClipping, bAxesAsMasters, true, ref batchOff1rangeTicksAndLabels, ref batchTextDrawItems, ref batchScaleBreaksItem, oSegment);
                        }

                        float breakRatio1 = 0;
                        float breakRatio2 = 0;
                        ScaleBreak aoLeftBreakStyle = null;
                        ScaleBreak aoRightBreakStyle = null;
                        // GetScaleBreakStyles returns both a left and a right style, but only the
                        // left one is drawn here, and only when its style is not None.
                        axis.GetScaleBreakStyles(ref aoLeftBreakStyle, ref aoRightBreakStyle, ref breakRatio1, ref breakRatio2);

                        #region Draw break details
                        if (aoLeftBreakStyle != null && aoLeftBreakStyle.m_style != AxisRangeGapStyle.None)
                        {
                            DrawScaleBreaks(axis, null, aoLeftBreakStyle);
                        }
                        #endregion
                        #endregion
                    }
                    else
                    {
                        // Without breaks, one pass covers the axis minimum to maximum.
                        dmwwr(axis, 0, 1, fDirectionAngle, m_viewXY.m_rectMargins.Height, 0, axis.m_dMinimum, axis.m_dMaximum, b3D, bRenderingResampleLevel, bDissableClipping, bAxesAsMasters, true, ref batchOff1rangeTicksAndLabels, ref batchTextDrawItems, ref batchScaleBreaksItem, null);
                    }

                    // Labels of every segment, or of the single pass, are drawn in one call.
                    if (batchOff1rangeTicksAndLabels.Count > 0)
                        m_rd.DrawRotatedStringBatch(batchOff1rangeTicksAndLabels, false);

                    if (0 < batchScaleBreaksItem.Count)
                        m_viewXY.m_batchUnitsItems.AddRange(batchScaleBreaksItem);

                    ExtensionsClass.CleanAndFree(batchOff1rangeTicksAndLabels);
                }
                #region [BD69] Restore the stored alignments of the axis.

                // When wtenl is set, the alignments kept in these lists are written back to the
                // axis after its labels are drawn.
                if (wtenl == true)
                {
                    if (axis.m_title != null && wtene.Count != 0)
                        axis.m_title.m_enumVertAlign = wtene[iTitle++];

                    if (axis.m_units != null && wtenf.Count != 0)
                        axis.m_units.m_enumVertAlign = wtenf[iUnit++];

                    // These two lists are indexed by iAxis, so they need an entry for every axis
                    // in the loop.
                    axis.m_enumLabelsPos = wtend[iAxis];
                    axis.m_enumAlignment = wteng[iAxis];

                    if (axis.m_majorTickStyle != null && wtenh.Count != 0)
                        axis.m_majorTickStyle.m_enumAlignment = wtenh[iMajorTick++];

                    if (axis.m_minorTickStyle != null && wteni.Count != 0)
                        axis.m_minorTickStyle.m_enumAlignment = wteni[iMinorTick++];
                }
                #endregion
            }

            // The current clip is saved so the shared batch can be drawn unclipped and the
            // previous clip restored afterwards.
            rectOut = m_rd.GetClipRect();
            m_rd.SetClipRect(RectangleRD.Empty);

            if (batchTextDrawItems.Count > 0)
                m_rd.DrawRotatedStringBatch(batchTextDrawItems, false);

            // Shared items are disposed here, after their single draw call.
            foreach (BatchTextDrawItem item in batchTextDrawItems)
                item.Dispose();

            foreach (BatchTextDrawItem item in batchUnitsItem)
                item.Dispose();

            m_rd.SetClipRect(rectOut);
        }

        #region AddEndPointLabel

        private void AddEndPointLabel(string format, PointFloat location, SharedFont font, ColorRD color, RectangleRD clipRect, int divider, PointFloat[] points, PointFloat[] tickPoints, double[] tickValues, List<BatchTextDrawItem> items, AxisBase axis, AxisTitle title, Arction.RenderingDefinitions.Alignment horizontalAlignment, Arction.RenderingDefinitions.Alignment verticalAlignment)
        {
            #region End point label, left out when it overlaps other labels

            // Nothing is added unless the batch exists with fewer than three items, end-point
            // labels are enabled on the axis and both tick arrays are non-empty.
            if (items != null && items.Count < 3 && axis.m_bEndPointLabelsVisible && tickPoints != null && tickPoints.Length != 0 && tickValues != null && tickValues.Length != 0)
            {
                // The chosen tick is found by dividing each array length by divider: with seven
                // ticks and divider 2, both indices are 3, the middle tick.
                int iStartPoint = tickPoints.Length / divider;
                int iStartValue = tickValues.Length / divider;
                float fRenderLocX = tickPoints[iStartPoint].X;
                // For a Y axis, the label keeps the x of location instead of the tick's x.
                if (axis is AxisY)
                    fRenderLocX = location.X;//left aligneds

                double dTempValue = tickValues[iStartValue];
                // The format string that GetValueFormat gives for this value is passed to
                // FormatAxisValue together with the caller's format.
                string strTemp = axis.GetValueFormat(dTempValue);

                string text = axis.FormatAxisValue(dTempValue, format, strTemp, true);
                BatchTextDrawItem oBatchItem = new BatchTextDrawItem(axis.m_majorTickStyle, title, text, location, font, color, horizontalAlignment, verticalAlignment, axis.m_dLabelsAngle, ref clipRect);

                // When the item has no measured rectangle, m_rd.MeasureString supplies its size.
                // The rectangle is then centred horizontally on the label x, so a 40-wide label at
                // x 200 spans 180 to 220.
                RectangleRD aolHelpRect = oBatchItem.m_rectFTextMeasured;
                if (aolHelpRect.IsEmpty)
                    aolHelpRect = m_rd.MeasureString(text, font);//axis-lebel height and width

                oBatchItem.m_pnLocation.X = fRenderLocX;
                aolHelpRect.X = oBatchItem.m_pnLocation.X - aolHelpRect.Width / 2.0f;
                aolHelpRect.Y = oBatchItem.m_pnLocation.Y;

                bool skipEndPointLabel = false;
                // Each existing item is measured the same way, using this label's font, and the
                // end-point label is dropped on the first overlap found.
                foreach (BatchTextDrawItem item in items)
                {
                    RectangleRD otherRect = item.m_rectFTextMeasured;
                    if (otherRect.IsEmpty)
                        otherRect = m_rd.MeasureString(item.m_strText, font);//axis-text height and width

                    otherRect.X = item.m_pnLocation.X - otherRect.Width / 2.0f;
                    otherRect.Y = item.m_pnLocation.Y;

                    if (aolHelpRect.IntersectsWith(otherRect))
                    {
                        skipEndPointLabel = true;
                        break;
                    }
                }

                // Inserting at index 0 places the end-point label ahead of the existing items in
                // the batch.
                if (skipEndPointLabel == false)
                    items.Insert(0, oBatchItem);//if overlapping occurred edpoint labels are not rendered
            }
            #endregion
        }
        #endregion

    }
}
