using System;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        /// <summary>
        /// Library internal, <see cref="MultiTouchZoomPanToolHandler"/> related.
        /// 
        /// Starts zooming from multi-touch event
        /// </summary>
        internal void InitializeMultiTouchZooming(PointFloat firstTouch, PointFloat secondTouch, double zoomAngle)
        {
            if (!m_zoomPanOptions.m_bMultiTouchZoomEnabled)
                return;

            // Touched axes are detected only when neither X nor Y zooming has started yet. Later
            // calls in the same gesture reuse the axes found by the first call, so moving the
            // fingers off an axis does not switch targets.
            if (!LDC && !MDC)
            {
                DetectTouchedAxes(firstTouch, secondTouch, out JDC, out KDC);
            }

            List<AxisX> trackedXAxes = new List<AxisX>(m_listXAxes != null ? m_listXAxes.Count : 0);

            // If there is one specific axis tracked, add it to list
            if (KDC != null)
                trackedXAxes.Add(KDC);

            // If no specific axis detected, add all axes
            else if (JDC == null)
            {
                foreach (AxisX axisX in (m_listXAxes ?? new List<AxisX>()))
                {
                    if (!axisX.m_bZoomingEnabled)
                        continue;

                    trackedXAxes.Add(axisX);
                }
            }


            List<AxisY> trackedYAxes = new List<AxisY>(m_listYAxes.Count);

            // If there is one specific axis tracked, add it to list
            if (JDC != null)
                trackedYAxes.Add(JDC);

            // If no specific axis detected, add all axes
            else if (KDC == null)
            {
                foreach (AxisY axisY in (m_listYAxes ?? new List<AxisY>()))
                {
                    if (!axisY.m_bZoomingEnabled)
                        continue;

                    trackedYAxes.Add(axisY);
                }
            }

            // If there are no axes, or they cannot be zoomed, -> return
            if (KDC == null && JDC == null)
            {
                // When no single axis is under both fingers, the gesture must lie fully inside the
                // graph area. Touch points are in device pixels and are divided by the device
                // scale before the hit test.
                if (!IsMouseOverGraphArea((int)(firstTouch.X / m_chart.m_fDeviceScaleCoeffX), (int)(firstTouch.Y / m_chart.m_fDeviceScaleCoeffX)) ||
                    !IsMouseOverGraphArea((int)(secondTouch.X / m_chart.m_fDeviceScaleCoeffX), (int)(secondTouch.Y / m_chart.m_fDeviceScaleCoeffX)))
                {
                    return;
                }
            }
            // Nothing to zoom, for example when every axis has zooming disabled. Returning here,
            // before the transaction count is raised, keeps that counter balanced.
            if (trackedXAxes.Count < 1 && trackedYAxes.Count < 1)
                return;


            // Reset axes' ranges
            ResetAxesRanges(trackedXAxes, trackedYAxes);


            MultiTouchZoomDirection zoomDirection = m_zoomPanOptions.m_multiTouchZoomDirection;


            lock (m_chart.m_objSyncRoot)
            {
                // The counter is raised under the chart's sync lock and lowered at the end of this
                // method. Any new early return placed after this point must also lower it.
                ++m_chart.m_iTransactionCount;
            }

            // Activate zoom panning
            //
            QCC = false;
            // Rendering is re-enabled for each gesture step. A handler of the zoomed notification
            // can turn it off again.
            RCC = true;

            /*
    * - User can zoom only X axes
    * - User can zoom only Y axes
    * - User can zoom all axes (free)
    * - User can zoom along the rail (default)
    */
            if (zoomDirection == MultiTouchZoomDirection.XAxis)
            {
                // Initialize multitouch for X axes
                //
                if (!LDC)
                    StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);

                // Update X axes
                foreach (AxisX axisX in trackedXAxes)
                {
                    // Update axis range
                    axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                }
            }
            else if (zoomDirection == MultiTouchZoomDirection.YAxis)
            {
                // Initialize multitouch for Y axes
                //
                if (!MDC)
                    StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);


                // Update Y axes
                foreach (AxisY axisY in trackedYAxes)
                {
                    // Update axes range
                    axisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                }
            }
            /*****
             * - Zoom only selected axis
             */
            else if (zoomDirection == MultiTouchZoomDirection.Free)
            {
                if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    // X axes may be layered
                    //
                    if (!LDC)
                        StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);

                    // X axes need to be updated
                    //
                    foreach (AxisX axisX in trackedXAxes)
                    {
                        // Update X axis range
                        axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                    }


                    // Y axes are stacked, can be handled separately
                    //
                    if (!MDC)
                        StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);

                    // Perform tracking by finding the nearest Y axis segment to pressed mouse Y location
                    float currentPressedY = firstTouch.Y;

                    // With stacked or segmented Y axes, only the axis whose segment contains the
                    // first finger's Y is zoomed. Every other zoom-enabled Y axis gets its
                    // temporary range reset, so it does not report a change.
                    float segmentTop;
                    float segmentHeight;

                    foreach (AxisY zoomableAxisY in (m_listYAxes ?? new List<AxisY>()))
                    {
                        if (!zoomableAxisY.m_bZoomingEnabled)
                            continue;

                        zoomableAxisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                        // Check if this Y axis falls on the pressed Y point
                        if (segmentTop <= currentPressedY && currentPressedY <= segmentTop + segmentHeight)
                        {
                            // The segment bounds are inclusive, so a touch exactly on a boundary
                            // between two segments zooms both adjacent axes.
                            zoomableAxisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                        }
                        else
                        {
                            // Not zooming this Y axis, reset it's range
                            zoomableAxisY.m_dTempStoredRange_Min = zoomableAxisY.m_dMinimum;
                            zoomableAxisY.m_dTempStoredRange_Max = zoomableAxisY.m_dMaximum;
                        }
                    }   // YAxes loop
                }
                else
                {
                    // X and Y axes can be handled separately
                    //
                    if (!LDC)
                        StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);

                    if (!MDC)
                        StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);

                    // X axes
                    foreach (AxisX axisX in trackedXAxes)
                    {
                        // Update X axis range
                        axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                    }


                    // Y axes
                    //
                    foreach (AxisY axisY in trackedYAxes)
                    {
                        // Update axes range
                        axisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                    }
                }
            }
            else
            {
                // m_multiTouchZoomDirection == MultiTouchZoomDirection.AlongTheRail
                /*
	    * - Zoom X and Y axis along the rail created by user
	    */

                // Nomalize angle to [0..360]
                zoomAngle %= 360.0;
                // The % operator keeps the sign of the dividend, so -30 % 360 gives -30. Adding
                // 360 brings it to 330, which keeps the angle within 0..360 for the comparisons
                // below.
                if (zoomAngle < 0.0)
                    zoomAngle += 360.0;

                // The configured rail angle works as a tolerance in degrees. A gesture within this
                // many degrees of horizontal (0, 180 or 360) zooms X only, one within it of
                // vertical (90 or 270) zooms Y only, and any other angle zooms both. For example,
                // with a tolerance of 15, a gesture at 170 degrees counts as horizontal.
                double epsilon = Math.Abs(m_zoomPanOptions.m_dRailAngle % 360.0);


                // Left-to-right zooming -> update X axes
                if (Math.Abs(zoomAngle) < epsilon ||
                    Math.Abs(zoomAngle - 180.0) < epsilon ||
                    Math.Abs(zoomAngle - 360.0) < epsilon)
                {
                    if (!LDC)
                        StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);


                    foreach (AxisX axisX in trackedXAxes)
                    {
                        // Update axis range
                        axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                    }
                }

                // Top-to-bottom zooming -> update Y axes
                else if (Math.Abs(zoomAngle - 90.0) < epsilon ||
                        Math.Abs(zoomAngle - 270.0) < epsilon)
                {

                    // Y axes are layered, all of them will be zoomed (also normal axes)
                    //
                    if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                    {
                        if (!MDC)
                            StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);

                        foreach (AxisY axisY in trackedYAxes)
                        {
                            axisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                        }
                    }
                    else
                    {
                        // Can be handled each separately
                        //
                        if (!MDC)
                            StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);

                        // Perform tracking by finding the nearest Y axis segment to pressed mouse Y location
                        float currentPressedY = firstTouch.Y;

                        float segmentTop;
                        float segmentHeight;

                        foreach (AxisY zoomableAxisY in (m_listYAxes ?? new List<AxisY>()))
                        {
                            if (!zoomableAxisY.m_bZoomingEnabled)
                                continue;

                            zoomableAxisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                            // Check if this Y axis falls on the pressed Y point
                            if (segmentTop <= currentPressedY && currentPressedY <= segmentTop + segmentHeight)
                            {
                                zoomableAxisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                            }
                            else
                            {
                                // Not zooming this Y axis, reset it's range
                                zoomableAxisY.m_dTempStoredRange_Min = zoomableAxisY.m_dMinimum;
                                zoomableAxisY.m_dTempStoredRange_Max = zoomableAxisY.m_dMaximum;
                            }
                        }   // YAxes loop
                    }

                }
                else  // else { m_zoomPanOptions.m_dRailAngle is neither parallel not perpendicular to X-axis; }
                {
                    // Any zoom rail angle less than 90 or greater than 90 and differing from 0 and 270 has an
                    // impact on both X and Y axes! Thus, here we have to handle X and Y cursor movement with respect
                    // to X and Y axes at the same time!


                    // Y axes are stacked, can be updated each separately
                    //
                    if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                    {
                        // X axes may be layered and need to be updated
                        //
                        if (!LDC)
                            StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);

                        foreach (AxisX axisX in trackedXAxes)
                        {
                            // Update axes range
                            axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                        }



                        // Y axes are stacked, can be handled separately
                        //
                        if (!MDC)
                            StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);

                        // Perform tracking by finding the nearest Y axis segment to pressed mouse Y location
                        float currentPressedY = firstTouch.Y;
                        float segmentTop;
                        float segmentHeight;

                        foreach (AxisY zoomableAxisY in (m_listYAxes ?? new List<AxisY>()))
                        {
                            if (!zoomableAxisY.m_bZoomingEnabled)
                                continue;

                            zoomableAxisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                            // Check if this Y axis falls on the pressed Y point
                            if (segmentTop <= currentPressedY && currentPressedY <= segmentTop + segmentHeight)
                            {
                                zoomableAxisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                            }
                            else
                            {
                                // Not zooming this Y axis, reset it's range
                                zoomableAxisY.m_dTempStoredRange_Min = zoomableAxisY.m_dMinimum;
                                zoomableAxisY.m_dTempStoredRange_Max = zoomableAxisY.m_dMaximum;
                            }
                        }
                    }
                    else
                    {
                        // Can be handled each separately
                        //
                        if (!LDC)
                            StartXAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedXAxes);

                        if (!MDC)
                            StartYAxesMultiTouchZoom(ref firstTouch, ref secondTouch, trackedYAxes);


                        // X axes
                        foreach (AxisX axisX in trackedXAxes)
                        {
                            // Update axis range
                            axisX.UpdateMultiTouchZoom(FDC, GDC, firstTouch, secondTouch);
                        }


                        // Y axes
                        foreach (AxisY axisY in trackedYAxes)
                        {
                            // Update axes range
                            axisY.UpdateMultiTouchZoom(HDC, IDC, firstTouch, secondTouch);
                        }
                    }
                }
            }

            // The before-zoom notification receives copies of the full axis lists, not only the
            // tracked axes, so a handler sees every zoom-enabled axis whose stored range differs
            // from its current range. It resets the cancel flag first and then reads it back from
            // the handler.
            RaiseBeforeZooming(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null,
                               m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null,
                               false, false);


            // Verify if event handler cancelled axes range change
            if (!QCC)
            {
                // Raise XYRangesChangedOnZoom event
                RaiseXYRangesChangedOnZoom(trackedXAxes, trackedYAxes);
                // Raise Zoomed event
                RaiseZoomed();
            }

            lock (m_chart.m_objSyncRoot)
            {
                --m_chart.m_iTransactionCount;
            }
        }   // InitializeMultiTouchZooming

        /// <summary>
        /// This only touches axes with zooming enabled. The Y list may be null and is then treated
        /// as empty.
        /// </summary>
        private static void ResetAxesRanges(List<AxisX> listXAxes, List<AxisY> listYAxes)
        {
            // Reset axes' ranges
            foreach (AxisX axisX in listXAxes)
            {
                if (!axisX.m_bZoomingEnabled)
                    continue;

                axisX.m_dTempStoredRange_Min = axisX.m_dMinimum;
                axisX.m_dTempStoredRange_Max = axisX.m_dMaximum;
            }
            foreach (AxisY axisY in (listYAxes ?? new List<AxisY>()))
            {
                if (!axisY.m_bZoomingEnabled)
                    continue;

                axisY.m_dTempStoredRange_Min = axisY.m_dMinimum;
                axisY.m_dTempStoredRange_Max = axisY.m_dMaximum;
            }
        }

        /// <summary>
        /// An axis is picked only when both touch points lie over it. The first such X axis and the
        /// first such Y axis win. The coordinates are truncated to whole pixels before the test.
        /// </summary>
        private void DetectTouchedAxes(PointFloat first, PointFloat second, out AxisY yAxis, out AxisX xAxis)
        {
            xAxis = null;
            yAxis = null;

            int fx = (int)first.X;
            int fy = (int)first.Y;
            int sx = (int)second.X;
            int sy = (int)second.Y;
            // Detect the X axis that lays under given coordinates
            foreach (AxisX axisX in m_listXAxes ?? new List<AxisX>())
            {
                if (xAxis != null)
                    break;
                if (axisX.IsPointOverAxis(fx, fy) && axisX.IsPointOverAxis(sx, sy))
                {
                    xAxis = axisX;
                }
            }

            // Detect the Y axis that lays under given coordinates
            foreach (AxisY axisY in m_listYAxes ?? new List<AxisY>())
            {
                if (yAxis != null)
                    break;
                if (axisY.IsPointOverAxis(fx, fy) && axisY.IsPointOverAxis(sx, sy))
                {
                    yAxis = axisY;
                }
            }
        }
        /// <summary>
        /// This sets the started flag, so later calls of the gesture skip the restart. The flag is
        /// cleared only by EndMultiTouchZooming.
        /// </summary>
        private void StartXAxesMultiTouchZoom(ref PointFloat firstTouch, ref PointFloat secondTouch, List<AxisX> trackedXAxes)
        {
            LDC = true;

            // Detect initial zoom points for X axes
            FDC = firstTouch;
            GDC = secondTouch;


            // For each X axis: set temporary storage range to prepare the axis for zooming
            foreach (AxisX axisX in trackedXAxes)
            {
                axisX.StartMultiTouchZoom(firstTouch, secondTouch);
            }
        }
        private void StartYAxesMultiTouchZoom(ref PointFloat firstTouch, ref PointFloat secondTouch, List<AxisY> trackedYAxes)
        {
            MDC = true;

            // Detect initial zoom points for Y axes
            HDC = firstTouch;
            IDC = secondTouch;


            // Y axes are going to be zoomed
            foreach (AxisY axisY in trackedYAxes ?? new List<AxisY>())
            {
                axisY.StartMultiTouchZoom(firstTouch, secondTouch);
            }
        }
        /// <summary>
        /// Ends the gesture on every axis, not only the tracked ones, and clears both started flags
        /// so the next gesture detects axes and reference points afresh.
        /// </summary>
        internal void EndMultiTouchZooming()
        {
            foreach (AxisX axisX in m_listXAxes ?? Enumerable.Empty<AxisX>())
            {
                axisX.EndMultiTouchZoom();
            }
            foreach (AxisY axisY in m_listYAxes ?? Enumerable.Empty<AxisY>())
            {
                axisY.EndMultiTouchZoom();
            }
            LDC = false;
            MDC = false;
        }
        /// <summary>
        /// Builds one change entry per zoom-enabled axis whose temporary range differs from its
        /// current range. Unchanged axes are left out, so the lists can be empty.
        /// </summary>
        private void RaiseBeforeZooming(IList<AxisX> xAxes, IList<AxisY> yAxes, bool ExecutedExternally, bool ByWheel = false)
        {
            // Create listings of changes required in range
            //
            int countXAxes = xAxes.Count;
            int countYAxes = yAxes.Count;

            List<RangeChangeInfo> listXRanges = new List<RangeChangeInfo>(countXAxes);
            List<RangeChangeInfo> listYRanges = new List<RangeChangeInfo>(countYAxes);


            // X axes
            //
            for (int iIndex = 0; iIndex < countXAxes; ++iIndex)
            {
                AxisX currentAxisX = xAxes[iIndex];

                if (!currentAxisX.m_bZoomingEnabled)
                    continue;

                // This uses exact floating-point equality. Any difference at all, however small,
                // counts as a change.
                if (currentAxisX.m_dTempStoredRange_Min == currentAxisX.m_dMinimum &&
                    currentAxisX.m_dTempStoredRange_Max == currentAxisX.m_dMaximum)
                {
                    continue;
                }

                // Create RangeChangeInfo structure
                RangeChangeInfo rangeChangeInfo = new RangeChangeInfo();

                rangeChangeInfo.Axis = currentAxisX;
                rangeChangeInfo.NewMin = currentAxisX.m_dTempStoredRange_Min;
                rangeChangeInfo.NewMax = currentAxisX.m_dTempStoredRange_Max;
                rangeChangeInfo.OldMin = currentAxisX.m_dMinimum;
                rangeChangeInfo.OldMax = currentAxisX.m_dMaximum;

                listXRanges.Add(rangeChangeInfo);
            }

            // Y axes
            //
            for (int iIndex = 0; iIndex < countYAxes; ++iIndex)
            {
                AxisY currentAxisY = yAxes[iIndex];

                if (!currentAxisY.m_bZoomingEnabled)
                    continue;

                if (currentAxisY.m_dTempStoredRange_Min == currentAxisY.m_dMinimum &&
                    currentAxisY.m_dTempStoredRange_Max == currentAxisY.m_dMaximum)
                {
                    continue;
                }

                // Create RangeChangeInfo structure
                RangeChangeInfo rangeChangeInfo = new RangeChangeInfo();

                rangeChangeInfo.Axis = currentAxisY;
                rangeChangeInfo.NewMin = currentAxisY.m_dTempStoredRange_Min;
                rangeChangeInfo.NewMax = currentAxisY.m_dTempStoredRange_Max;
                rangeChangeInfo.OldMin = currentAxisY.m_dMinimum;
                rangeChangeInfo.OldMax = currentAxisY.m_dMaximum;

                listYRanges.Add(rangeChangeInfo);
            }


            if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack)
            {
                // The ranges are pushed onto the zoom stack only for externally executed zooms
                // when right-to-left zooming pops from that stack. This lets a later pop restore
                // the ranges.
                if (ExecutedExternally)
                {
                    List<RangeChangeInfo> zoomRange = new List<RangeChangeInfo>(listXRanges.Count + listYRanges.Count);

                    zoomRange.AddRange(listXRanges);
                    zoomRange.AddRange(listYRanges);

                    UCC.Push(zoomRange);
                }
            }

            RCC = true;
            QCC = false;

            if (GBC != null)
            {
                BeforeZoomingXYEventArgs arg = new BeforeZoomingXYEventArgs();

                arg.ByWheel = ByWheel;
                // The handler starts from Cancel = false, because the flag was just reset above.
                arg.Cancel = QCC;
                arg.XRanges = listXRanges;
                arg.YRanges = listYRanges;

                GBC(this, arg);
                // Save out the cancel flag
                QCC = arg.Cancel;
            }
        }


        /// <summary>
        /// Raise Zoomed event
        /// </summary>
        private void RaiseZoomed()
        {
            // Activate rendering
            RCC = true;

            // The zoomed notification reports the current ranges of all zoom-enabled axes, after
            // the zoom has been applied.
            if (HBC != null)
            {
                int countXAxes = (m_listXAxes != null) ? m_listXAxes.Count : 0;
                int countYAxes = (m_listYAxes != null) ? m_listYAxes.Count : 0;

                List<RangeInfo> xRanges = new List<RangeInfo>(countXAxes);
                List<RangeInfo> yRanges = new List<RangeInfo>(countYAxes);


                for (int iIndex = 0; iIndex < countXAxes; ++iIndex)
                {
                    AxisX axis = m_listXAxes[iIndex];

                    if (!axis.m_bZoomingEnabled)
                        continue;

                    RangeInfo ri = new RangeInfo();

                    ri.Axis = axis;
                    ri.CurrentMin = axis.m_dMinimum;
                    ri.CurrentMax = axis.m_dMaximum;

                    xRanges.Add(ri);
                }

                for (int iIndex = 0; iIndex < countYAxes; ++iIndex)
                {
                    AxisY axis = m_listYAxes[iIndex];

                    if (!axis.m_bZoomingEnabled)
                        continue;

                    RangeInfo ri = new RangeInfo();

                    ri.Axis = axis;
                    ri.CurrentMin = axis.m_dMinimum;
                    ri.CurrentMax = axis.m_dMaximum;

                    yRanges.Add(ri);
                }

                ZoomedXYEventArgs arg = new ZoomedXYEventArgs();

                arg.XRanges = xRanges;
                arg.YRanges = yRanges;

                HBC(this, arg);

                // Verify if rendering has to be cancelled or not
                RCC = !arg.CancelRendering;
            }
        }



        /// <summary>
        /// Converts a pixel rectangle to axis ranges on the primary X and Y axes, which are chosen
        /// by the aspect-ratio axis indexes. The outputs are ordered so that start &lt;= end after
        /// the swaps.
        /// </summary>
        private void CalculateZoomRectangle(int startX, int startY, int nEndX, int nEndY,
                                            out double fStartY, out double fEndY,
                                            out double fStartX, out double fEndX,
                                            bool firstTime,
                                            out AxisX xAxisPrimary,
                                            out AxisY yAxisPrimary)
        {
            RectangleZoomDirection direction = GetValidZoomDirection();

            // Get pointers to primary axes used as a reference point for zooming
            xAxisPrimary = m_listXAxes != null ? m_listXAxes[LocalZoomPanOptions.m_aspectRatio.m_iXAxisIndex] : null;
            yAxisPrimary = m_listYAxes != null ? m_listYAxes[LocalZoomPanOptions.m_aspectRatio.m_iYAxisIndex] : null;


            fStartX = xAxisPrimary.m_dMinimum;
            fEndX = xAxisPrimary.m_dMaximum;

            // Convert start and end coordinates to axes values
            double dxEndVal = 0.0;
            double dxStartVal = 0.0;

            // This forces the end at least two pixels past the start. For example, start 100 and
            // end 100 becomes end 102, so the resulting range never collapses to zero width.
            if (nEndX - 1 <= startX)
            {
                nEndX = startX + 2;
            }

            if (xAxisPrimary.CoordToValue(nEndX, out dxEndVal, true))
            {
                fEndX = dxEndVal;
            }
            if (xAxisPrimary.CoordToValue(startX, out dxStartVal, true))
            {
                fStartX = dxStartVal;
            }

            if (nEndY - 1 <= startY)
            {
                nEndY = startY + 2;
            }

            float segmentTop;
            float segmentHeight;
            yAxisPrimary.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            fStartY = yAxisPrimary.CoordToValue(startY, segmentTop, segmentHeight);
            fEndY = yAxisPrimary.CoordToValue(nEndY, segmentTop, segmentHeight);

            // Get zoom rectangle graph area (proportions)
            GetZoomRectFromGraphArea();

            // This is the width-to-height ratio of the zoom area, used to keep the rectangle's
            // proportions when both directions are zoomed.
            double zoomAspectRatio = XCC.Width / (double)XCC.Height;  // Zoom proportions


            if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
            {
                /*****
                 * Calculate coordinates around rsZoomStart point
                 */
                double origXMinCrd = xAxisPrimary.m_dZoomOrigin;
                double origYMinCrd = yAxisPrimary.m_dZoomOrigin;


                // Verify which zoomct direction to perform
                bool bDoVertical = direction != RectangleZoomDirection.Horizontal;
                bool bDoHorizontal = direction != RectangleZoomDirection.Vertical;


                // Get 'a'-parameters
                int ax = m_pnLastMouseMove.X;
                int ay = m_pnLastMouseMove.Y;


                /*******
                 * X calculation
                 * -Prepare X values for zoom rectangle configuration
                 * -Do directional zooming
                 */
                if (bDoHorizontal)
                {
                    float ltemp = xAxisPrimary.ValueToCoord(origXMinCrd, false);

                    // Prepare x calculations
                    if (ax < ltemp)
                    {
                        xAxisPrimary.CoordToValue(ax, out fStartX, false);

                        // The far edge mirrors the mouse position across the origin coordinate.
                        nEndX = (int)(ltemp + (ltemp - ax));
                        xAxisPrimary.CoordToValue(nEndX, out fEndX, false);
                    }
                    else
                    {
                        nEndX = ax;

                        xAxisPrimary.CoordToValue(nEndX, out fEndX, false);
                        ax = (int)(ltemp - (nEndX - ltemp));
                        xAxisPrimary.CoordToValue(ax, out fStartX, false);
                    }

                    // Make sure that min < max, if not, swap values!
                    if (fEndX < fStartX)
                    {
                        double temp = fStartX;
                        fStartX = fEndX;
                        fEndX = temp;
                    }

                    // If 'ZoomDirectionMode.Both', then modify the Y calculation.
                    if (direction == RectangleZoomDirection.Both)
                    {
                        // In Both mode, the Y height is derived from the X width divided by the
                        // aspect ratio. Y is then centred on its origin, and the method returns,
                        // so the vertical block does not run.
                        double temp = (nEndX - ax) / zoomAspectRatio;    // <-- 'a' is the x coordinate instead of mouse x


                        /*****
                         * Y calculation
                         * -Prepare Y value for zoom rectangle configuration
                         * -Do directional zooming
                         */


                        // Prepare y calculations
                        ay = (int)(yAxisPrimary.ValueToCoord(origYMinCrd) - (temp / 2.0));
                        nEndY = (int)(ay + temp);

                        fStartY = yAxisPrimary.CoordToValue(ay, segmentTop, segmentHeight);
                        fEndY = yAxisPrimary.CoordToValue(nEndY, segmentTop, segmentHeight);

                        // Make sure that min < max, if not, swap values!
                        if (fEndY < fStartY)
                        {
                            double temp2 = fStartY;

                            fStartY = fEndY;
                            fEndY = temp2;
                        }

                        // This returns early so the vertical calculation below does not overwrite
                        // the proportional Y range.
                        return;
                    }
                }


                /*******
                 * Y calculation
                 * -Prepare Y value for zoom rectangle configuration
                 * -Do directional zooming
                 */
                if (bDoVertical)
                {
                    float tempY = yAxisPrimary.ValueToCoord(origYMinCrd);

                    // Prepare Y value for zoom rectangle configuration
                    if (ay < tempY)
                    {
                        nEndY = (int)(tempY + (tempY - ay));

                        yAxisPrimary.CoordToValue(ay, out fStartY);
                        yAxisPrimary.CoordToValue(nEndY, out fEndY);
                    }
                    else
                    {
                        nEndY = ay;

                        yAxisPrimary.CoordToValue(nEndY, out fEndY);
                        ay = (int)(tempY - (nEndY - tempY));
                        yAxisPrimary.CoordToValue(ay, out fStartY);
                    }

                    // Make sure that min < max, if not, swap values!
                    if (fEndY < fStartY)
                    {
                        double temp = fStartY;
                        fStartY = fEndY;
                        fEndY = temp;
                    }


                    // If 'ZoomDirectionMode.Both', then modify the X calculation.
                    if (direction == RectangleZoomDirection.Both)
                    {
                        // In this branch, the X width is the Y height times the aspect ratio,
                        // centred on the X origin.
                        double temp = (nEndY - ay) * zoomAspectRatio;    // <-- parameter 'a' is y coordinate

                        ax = (int)(xAxisPrimary.ValueToCoord(origXMinCrd, false) - (temp / 2.0));
                        nEndX = (int)(ax + temp);

                        xAxisPrimary.CoordToValue(ax, out fStartX, false);
                        xAxisPrimary.CoordToValue(nEndX, out fEndX, false);


                        // Make sure that min < max, if not, swap values!
                        if (fEndX < fStartX)
                        {
                            double temp2 = fStartX;

                            fStartX = fEndX;
                            fEndX = temp2;
                        }
                    }
                }
            }
            else
            {
                // rsZoomStart..rsEnd are the left and bottom most coordinates.
                //

                /*****
                 * Calculate X zoomct value
                 */
                xAxisPrimary.CoordToValue(m_pointMouseZoomStart.X, out fStartX, false);


                /*****
                 * Calculate Y zoomct value
                 */
                yAxisPrimary.CoordToValue(m_pointMouseZoomStart.Y, out fStartY);
                yAxisPrimary.CoordToValue(m_pointMouseZoomCurrent.Y, out fEndY);


                /*****
                 * Calculate suitable X end value
                 */
                xAxisPrimary.CoordToValue(nEndX, out fEndX, false);

                // The shorter side is stretched to match the aspect ratio of the longer one. For
                // example, with a ratio of 2 and a drag of 50 by 40 pixels, X is widened to 80
                // pixels.
                if (nEndX - startX <= nEndY - startY)
                {
                    double temp = (nEndY - startY) * zoomAspectRatio;

                    xAxisPrimary.CoordToValue((int)(startX + temp), out fEndX, false);
                }

                /*****
                 * Calculate suitable Y start and end values
                 */
                else
                {
                    double temp = (nEndX - startX) / zoomAspectRatio;

                    // Mouse start Y is below current Y
                    if (m_pointMouseZoomStart.Y < m_pointMouseZoomCurrent.Y)
                    {
                        // Calculate Y min from mouse start Y
                        fEndY = yAxisPrimary.CoordToValue(m_pointMouseZoomStart.Y, segmentTop, segmentHeight);

                        // For Y max calculation, mouse start Y will be added with calculated Y range value
                        fStartY = yAxisPrimary.CoordToValue((int)(m_pointMouseZoomStart.Y + temp), segmentTop, segmentHeight);
                    }
                    else // Mouse start Y is above current Y
                    {
                        // Calculate Y max from mouse start Y
                        fStartY = yAxisPrimary.CoordToValue(m_pointMouseZoomStart.Y, segmentTop, segmentHeight);

                        // For Y min calculation, mouse start Y will be reduced with calculated Y range value
                        fEndY = yAxisPrimary.CoordToValue((int)(m_pointMouseZoomStart.Y - temp), segmentTop, segmentHeight);
                    }
                }


                /*
                 * Make sure that min < max, if not, change values around!
                 */
                if (fEndY < fStartY)
                {
                    double temp = fStartY;

                    fStartY = fEndY;
                    fEndY = temp;
                }
            }
        }


        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();

            TCC = GetGraphSegmentInfo();
            // Segment info and the zoom rectangle depend on the margins, so they are recomputed
            // after every margin change.
            WCC = ExtensionsClass.ConvertToSystemRect(GetZoomRectFromGraphArea());
        }

        [Description("Zooms in by factor.")]
        public void ZoomByFactor(PointInt zoomCenterCoord, double zoomFactor, bool zoomX, bool zoomY, bool UseDIP = true)
        {
            // This refreshes the DPI ratio inside a WPF host before DIP coordinates are scaled to
            // device pixels.
            if (ExtensionsClass.IsInWPFParentContainer(m_chart, false))
            {
                m_chart.UpdateDPIScalingRatio();
            }

            if (UseDIP)
            {
                // This converts device-independent units to device pixels. For example, 100 at a
                // scale of 1.5 becomes 150, and the result is truncated toward zero.
                zoomCenterCoord.X = (int)(zoomCenterCoord.X * m_chart.m_fDeviceScaleCoeffX);
                zoomCenterCoord.Y = (int)(zoomCenterCoord.Y * m_chart.m_fDeviceScaleCoeffY);
            }

            ValidMultiZoom(zoomCenterCoord, zoomFactor, zoomX, zoomY, false, false);
            // The zoom/pan state is cleared and a redraw is requested after the zoom.
            this.ZoomPanState = View2D.ZoomPanStates.None;

            FireInvalidate();
        }


    }

}
