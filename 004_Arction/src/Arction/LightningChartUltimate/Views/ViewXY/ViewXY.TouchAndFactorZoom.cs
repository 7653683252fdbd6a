/*
 * Zooms the XY view by a two-finger touch gesture, by a factor about a point, or by a rectangle
 * locked to the aspect ratio, and converts data values to pixel coordinates for a single point or
 * for an array. Each zoom path first writes a proposed range into each axis's IF/JF. KID then
 * compares that range with the current m_dMinimum/m_dMaximum and reports the changes through ROB,
 * which can set OOB to cancel. Only when OOB stays false do BID and then LID run, and LID raises
 * TOB with the resulting ranges. While a zoom runs, B.WO is raised under a lock on B.XN and
 * lowered afterwards. Touch zoom keeps state across calls in RPB/SPB and the stored start points,
 * and PWB clears that state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Markers;
using Arction.LightningChartUltimate.Series;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.UITypeEditors;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : ViewBase
    {
        /// <summary>
        /// Applies EID to every X and Y axis the view owns. The overload below does the same for
        /// caller-chosen lists only.
        /// </summary>
        private void DID()
        {
            foreach (AxisX axisX in m_listXAxes)
            {
                EID(axisX);
            }
            foreach (AxisY axisY in m_listYAxes)
            {
                EID(axisY);
            }
        }

        private void DID(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            foreach (AxisX axisX in xAxes)
            {
                EID(axisX);
            }
            foreach (AxisY axisY in yAxes)
            {
                EID(axisY);
            }
        }

        /// <summary>
        /// Axes with panning disabled are left untouched. The early return skips the property write
        /// when both ends already equal KF and LF, so an unchanged axis does not go through the
        /// Maximum setter again.
        /// </summary>
        private void EID(AxisXYBase axis)
        {
            if (axis.m_bPanningEnabled)
            {
                if (axis.m_dMinimum == axis.KF && axis.m_dMaximum == axis.LF)
                {
                    return;
                }
                // The minimum is written to the field directly and only Maximum goes through its
                // property. The new minimum must therefore already be in place when that single
                // setter runs.
                axis.m_dMinimum = axis.KF;
                // On a logarithmic axis, ZE and YE are refreshed from KF and LF before Maximum is
                // assigned. BWB and UWB read ZE/YE, not m_dMinimum/m_dMaximum, when they place
                // logarithmic Y values.
                if (axis.m_scaleType == ScaleType.Logarithmic)
                {
                    axis.ZE = axis.JUB(axis.KF);
                    axis.YE = axis.JUB(axis.LF);
                }
                axis.Maximum = axis.LF;
            }
        }

        /// <summary>
        /// Closes the update bracket that ZoomByFactor opens. If POB is still true (the zoom was
        /// not cancelled by the TOB handler), the normal EndUpdate runs. Otherwise B.WO is only
        /// decremented and VN is moved from WE.B back to WE.A. Does nothing when B is null.
        /// </summary>
        private void FID()
        {
            if (B != null)
            {
                if (POB)
                {
                    B.EndUpdate();
                }
                else
                {
                    B.WO--;
                    if (B.VN == LightningChartUltimate.WE.B) B.VN = LightningChartUltimate.WE.A;
                }
            }
        }

        /// <summary>
        /// Performs multi touch zooming action.
        /// </summary>
        /// <param name="firstPoint">First touch point.</param>
        /// <param name="secondPoint">Second touch point.</param>
        /// <param name="angle">Rotation angle.</param>
        internal void FXB(PointFloat firstPoint, PointFloat secondPoint, double angle)
        {
            // Every early return in this method comes before B.WO is incremented, so the increment
            // and the decrement at the end stay balanced.
            if (!m_zoomPanOptions.m_bMultiTouchZoomEnabled) return;
            //Find designated axis/axes.
            if (!RPB && !SPB)
            {
                // The axis under the fingers is looked up only on the first call of a gesture.
                // Once IID or JID has set RPB or SPB, PPB/QPB keep their earlier values until PWB
                // clears the flags.
                HID(firstPoint, secondPoint, ref PPB, ref QPB);
            }
            // X axes to zoom: only QPB when both fingers were on an X axis. None when only a Y
            // axis (PPB) was hit. Otherwise every X axis with zooming enabled.
            List<AxisX> xAxes = new List<AxisX>(m_listXAxes.Count);
            if (QPB != null)
                xAxes.Add(QPB);
            else if (PPB == null)
            {
                foreach (AxisX axisX in m_listXAxes)
                {
                    if (axisX.m_bZoomingEnabled)
                        xAxes.Add(axisX);
                }
            }
            // Y axes are chosen the same way: only PPB if it was hit, none if only an X axis was
            // hit, otherwise every zoom-enabled Y axis. If both PPB and QPB were found, both lists
            // hold exactly one axis.
            List<AxisY> yAxes = new List<AxisY>(m_listYAxes.Count);
            if (PPB != null)
                yAxes.Add(PPB);
            else if (QPB == null)
            {
                foreach (AxisY axisY in m_listYAxes)
                {
                    if (axisY.m_bZoomingEnabled)
                        yAxes.Add(axisY);
                }
            }
            // When no specific axis was hit, both touch points must lie over the graph area. A
            // gesture starting in a margin zooms nothing.
            if (QPB == null && PPB == null)
            {
                if (!IsMouseOverGraphArea((int)firstPoint.X, (int)firstPoint.Y) || !IsMouseOverGraphArea((int)secondPoint.X, (int)secondPoint.Y))
                {
                    return;
                }
            }
            if (xAxes.Count < 1 && yAxes.Count < 1)
            {
                return;
            }
            // Seeding IF/JF with the current range means that any axis the per-axis FXB leaves
            // untouched compares equal in KID and is not reported as changed.
            foreach (AxisX axisX in xAxes)
            {
                if (axisX.m_bZoomingEnabled)
                {
                    axisX.IF = axisX.m_dMinimum;
                    axisX.JF = axisX.m_dMaximum;
                }
            }
            foreach (AxisY axisY in yAxes)
            {
                if (axisY.m_bZoomingEnabled)
                {
                    axisY.IF = axisY.m_dMinimum;
                    axisY.JF = axisY.m_dMaximum;
                }
            }
            // From here on, B.WO must be decremented at the end. The method has no return between
            // this point and the matching lock below.
            lock (B.XN)
            {
                B.WO++;
            }
            OOB = false;
            POB = true;
            // XAxis and YAxis restrict the gesture to one direction. Free zooms both directions
            // except with Stacked or Segmented Y layout, where only X axes are zoomed. Any other
            // setting uses the finger angle (the final else).
            MultiTouchZoomDirection multiTouchZoomDirection = m_zoomPanOptions.m_multiTouchZoomDirection;
            if (multiTouchZoomDirection == MultiTouchZoomDirection.XAxis)
            {
                if (!RPB)
                {
                    IID(ref firstPoint, ref secondPoint, xAxes);
                }
                foreach (AxisX axisX in xAxes)
                {
                    axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                }
            }
            else if (multiTouchZoomDirection == MultiTouchZoomDirection.YAxis)
            {
                if (!SPB)
                {
                    JID(ref firstPoint, ref secondPoint, yAxes);
                }
                foreach (AxisY axisY in yAxes)
                {
                    axisY.FXB(NPB, OPB, firstPoint, secondPoint);
                }
            }
            else if (multiTouchZoomDirection == MultiTouchZoomDirection.Free)
            {
                // With Stacked or Segmented layouts, free zoom only changes X axes, because each Y
                // axis sits in its own segment.
                if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    if (!RPB)
                    {
                        IID(ref firstPoint, ref secondPoint, xAxes);
                    }
                    foreach (AxisX axisX in xAxes)
                    {
                        axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                    }
                }
                else
                {
                    // Layered layout in Free mode: the X and Y start points are each recorded once
                    // per gesture, then both axis sets follow the fingers.
                    if (!RPB)
                    {
                        IID(ref firstPoint, ref secondPoint, xAxes);
                    }
                    if (!SPB)
                    {
                        JID(ref firstPoint, ref secondPoint, yAxes);
                    }
                    foreach (AxisX axisX in xAxes)
                    {
                        axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                    }
                    foreach (AxisY axisY in yAxes)
                    {
                        axisY.FXB(NPB, OPB, firstPoint, secondPoint);
                    }
                }
            }
            else
            {
                // Normalizes the angle into [0, 360). For example -30 % 360 is -30, which becomes
                // 330. The rail tolerance is also made non-negative and below 360.
                angle %= 360.0;
                if (angle < 0.0)
                {
                    angle += 360.0;
                }
                double railAngle = Math.Abs(m_zoomPanOptions.m_dRailAngle % 360.0);
                // Near-horizontal angles zoom X only. With a rail angle of 20, an angle of 170
                // gives |170 - 180| = 10 < 20, so only X axes zoom. An angle of 330 gives |330 -
                // 360| = 30, which is not within the rail.
                if (Math.Abs(angle) < railAngle || Math.Abs(angle - 180.0) < railAngle || Math.Abs(angle - 360.0) < railAngle)
                {
                    if (!RPB)
                    {
                        IID(ref firstPoint, ref secondPoint, xAxes);
                    }
                    foreach (AxisX axisX in xAxes)
                    {
                        axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                    }
                }
                else if (Math.Abs(angle - 90.0) < railAngle || Math.Abs(angle - 270.0) < railAngle)
                {
                    if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                    {
                        if (!SPB)
                        {
                            JID(ref firstPoint, ref secondPoint, yAxes);
                        }
                        foreach (AxisY axisY in yAxes)
                        {
                            axisY.FXB(NPB, OPB, firstPoint, secondPoint);
                        }
                    }
                }
                else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    if (!RPB)
                    {
                        IID(ref firstPoint, ref secondPoint, xAxes);
                    }
                    foreach (AxisX axisX in xAxes)
                    {
                        axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                    }
                }
                else
                {
                    if (!RPB)
                    {
                        IID(ref firstPoint, ref secondPoint, xAxes);
                    }
                    if (!SPB)
                    {
                        JID(ref firstPoint, ref secondPoint, yAxes);
                    }
                    foreach (AxisX axisX in xAxes)
                    {
                        axisX.FXB(LPB, MPB, firstPoint, secondPoint);
                    }
                    foreach (AxisY axisY in yAxes)
                    {
                        axisY.FXB(NPB, OPB, firstPoint, secondPoint);
                    }
                }
            }
            // The change report covers all of the view's axes, not just the gesture's lists. Touch
            // zoom never pushes onto the zoom stack (pushToZoomStack is false).
            KID(m_listXAxes, m_listYAxes, false, false);
            // KID leaves OOB true if the ROB handler cancelled. In that case the new ranges are
            // not applied and TOB is not raised.
            if (!OOB)
            {
                BID(xAxes, yAxes);
                LID();
            }
            lock (B.XN)
            {
                B.WO--;
            }
        }

        /// <summary>
        /// Sets old axes ranges in case user changes them by events and value is actually changing.
        /// </summary>
        private static void GID(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            // Same seeding as in FXB, applied by NID to all axes. Zoom-enabled axes start with
            // IF/JF equal to their current range, so an axis NID does not recompute is not
            // reported by KID.
            foreach (AxisX axisX in xAxes)
            {
                if (axisX.m_bZoomingEnabled)
                {
                    axisX.IF = axisX.m_dMinimum;
                    axisX.JF = axisX.m_dMaximum;
                }
            }
            foreach (AxisY axisY in yAxes)
            {
                if (axisY.m_bZoomingEnabled)
                {
                    axisY.IF = axisY.m_dMinimum;
                    axisY.JF = axisY.m_dMaximum;
                }
            }
        }

        /// <summary>
        /// Find axis by touch points.
        /// </summary>
        /// <param name="firstPoint">First touch point.</param>
        /// <param name="secondPoint">Second touch point.</param>
        private void HID(PointFloat firstPoint, PointFloat secondPoint, ref AxisY yAxis, ref AxisX xAxis)
        {
            // Both results are cleared first, so an axis from an earlier gesture is never kept. An
            // axis counts only if PQB accepts both touch points, and the first match in list order
            // wins. The float points are truncated to int before testing.
            xAxis = null;
            yAxis = null;
            int x1 = (int)firstPoint.X;
            int y1 = (int)firstPoint.Y;
            int x2 = (int)secondPoint.X;
            int y2 = (int)secondPoint.Y;
            foreach (AxisX axis in m_listXAxes)
            {
                if (xAxis == null && axis.PQB(x1, y1) && axis.PQB(x2, y2))
                {
                    xAxis = axis;
                }
            }
            foreach (AxisY axis in m_listYAxes)
            {
                if (yAxis == null && axis.PQB(x1, y1) && axis.PQB(x2, y2))
                {
                    yAxis = axis;
                }
            }
        }

        /// <summary>
        /// Stores multi touch zoom start positions for X-axes.
        /// </summary>
        private void IID(ref PointFloat firstPoint, ref PointFloat secondPoint, List<AxisX> xAxes)
        {
            // Setting RPB makes later calls in the same gesture skip both the axis lookup and this
            // recording. LPB/MPB then stay the reference points that each axis's FXB receives.
            RPB = true;
            LPB = firstPoint;
            MPB = secondPoint;
            foreach (AxisX axisX in xAxes)
            {
                axisX.EXB(firstPoint, secondPoint);
            }
        }

        /// <summary>
        /// Stores multi touch zoom start positions for Y-axes.
        /// </summary>
        private void JID(ref PointFloat firstPoint, ref PointFloat secondPoint, List<AxisY> yAxes)
        {
            // Y-axis counterpart of IID. SPB marks the start as recorded, and NPB/OPB hold the
            // reference points passed to every Y axis's FXB.
            SPB = true;
            NPB = firstPoint;
            OPB = secondPoint;
            foreach (AxisY axisY in yAxes)
            {
                axisY.EXB(firstPoint, secondPoint);
            }
        }

        /// <summary>
        /// Clears the touch-zoom state on every axis and on the view. The next FXB call then runs
        /// HID again and records fresh start points.
        /// </summary>
        internal void PWB()
        {
            foreach (AxisX axisX in m_listXAxes)
            {
                axisX.PWB();
            }
            foreach (AxisY axisY in m_listYAxes)
            {
                axisY.PWB();
            }
            RPB = false;
            SPB = false;
        }

        /// <summary>
        /// Collects axis range changes and raises the before zooming handler.
        /// </summary>
        private void KID(IList<AxisX> xAxes, IList<AxisY> yAxes, bool pushToZoomStack, bool eventFlag)
        {
            // Null lists are treated as empty. An axis is reported only if zooming is enabled and
            // IF or JF differs from its current minimum or maximum. IF/JF go out as NewMin/NewMax
            // and the current range goes out as OldMin/OldMax.
            int xCount = xAxes != null ? xAxes.Count : 0;
            int yCount = yAxes != null ? yAxes.Count : 0;
            var xChanges = new List<RangeChangeInfo>();
            var yChanges = new List<RangeChangeInfo>();
            for (int i = 0; i < xCount; i++)
            {
                AxisX axisX = xAxes[i];
                if (axisX.m_bZoomingEnabled && (axisX.IF != axisX.m_dMinimum || axisX.JF != axisX.m_dMaximum))
                {
                    var item = new RangeChangeInfo { Axis = axisX, NewMin = axisX.IF, NewMax = axisX.JF, OldMin = axisX.m_dMinimum, OldMax = axisX.m_dMaximum };
                    xChanges.Add(item);
                }
            }
            for (int j = 0; j < yCount; j++)
            {
                AxisY axisY = yAxes[j];
                if (axisY.m_bZoomingEnabled && (axisY.IF != axisY.m_dMinimum || axisY.JF != axisY.m_dMaximum))
                {
                    var item = new RangeChangeInfo { Axis = axisY, NewMin = axisY.IF, NewMax = axisY.JF, OldMin = axisY.m_dMinimum, OldMax = axisY.m_dMaximum };
                    yChanges.Add(item);
                }
            }
            // The change set is pushed onto VOB only in PopFromZoomStack mode and only when the
            // caller asks for it. It is pushed even when it is empty or when the handler then
            // cancels.
            if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.PopFromZoomStack)
            {
                if (pushToZoomStack)
                {
                    var allChanges = new List<RangeChangeInfo>(xChanges.Count + yChanges.Count);
                    allChanges.AddRange(xChanges);
                    allChanges.AddRange(yChanges);
                    VOB.Push(allChanges);
                }
            }
            // OOB is reset before the handler runs, so it reflects only this call. POB is set true
            // here, and LID may later turn it false.
            OOB = false;
            POB = true;
            ROB?.Invoke(xChanges, yChanges, eventFlag, ref OOB);
        }

        /// <summary>
        /// Raises the zoomed handler with the current axis ranges.
        /// </summary>
        private void LID()
        {
            // POB stays true when no TOB handler is attached. FID uses it to choose between
            // EndUpdate and the reduced bookkeeping.
            POB = true;
            if (TOB != null)
            {
                // Reports the ranges of every zoom-enabled axis, whether it changed or not. A
                // handler that sets cancel makes POB false.
                int xCount = m_listXAxes != null ? m_listXAxes.Count : 0;
                int yCount = m_listYAxes != null ? m_listYAxes.Count : 0;
                var xRanges = new List<RangeInfo>(xCount);
                var yRanges = new List<RangeInfo>(yCount);
                for (int i = 0; i < xCount; i++)
                {
                    AxisX axisX = m_listXAxes[i];
                    if (axisX.m_bZoomingEnabled)
                    {
                        var item = new RangeInfo { Axis = axisX, CurrentMin = axisX.m_dMinimum, CurrentMax = axisX.m_dMaximum };
                        xRanges.Add(item);
                    }
                }
                for (int j = 0; j < yCount; j++)
                {
                    AxisY axisY = m_listYAxes[j];
                    if (axisY.m_bZoomingEnabled)
                    {
                        var item = new RangeInfo { Axis = axisY, CurrentMin = axisY.m_dMinimum, CurrentMax = axisY.m_dMaximum };
                        yRanges.Add(item);
                    }
                }
                bool cancel = false;
                TOB(xRanges, yRanges, ref cancel);
                POB = !cancel;
            }
        }

        /// <summary>
        /// Returns reference to axes if mouse wheel can zoom both axes at once.
        /// </summary>
        private void MID(int x1, int y1, int x2, int y2, out double yMin, out double yMax, out double xMin, out double xMax, bool reserved, out AxisX xAxis, out AxisY yAxis)
        {
            // The axis pair comes from the aspect-ratio settings' X and Y indices. Those indices
            // must be valid positions in the axis lists.
            RectangleZoomDirection rectangleZoomDirection = AID();
            xAxis = m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
            yAxis = m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex];
            xMin = xAxis.m_dMinimum;
            xMax = xAxis.m_dMaximum;
            double maxValue = 0.0;
            double minValue = 0.0;
            // Forces the box to be at least 2 pixels wide. For example x1 = 100 and x2 = 101 gives
            // x2 = 102. A failed CoordToValue leaves the axis's current end in place.
            if (x2 - 1 <= x1)
            {
                x2 = x1 + 2;
            }
            if (xAxis.CoordToValue(x2, out maxValue, true))
            {
                xMax = maxValue;
            }
            if (xAxis.CoordToValue(x1, out minValue, true))
            {
                xMin = minValue;
            }
            // The same minimum size of 2 pixels is applied vertically, before both Y ends are
            // converted within the axis's graph segment.
            if (y2 - 1 <= y1)
            {
                y2 = y1 + 2;
            }
            float segmentTop;
            float segmentHeight;
            yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            yMin = yAxis.LXB(y1, segmentTop, segmentHeight);
            yMax = yAxis.LXB(y2, segmentTop, segmentHeight);
            GetMarginsRect();
            // The target aspect ratio is ZOB's width over its height, read after GetMarginsRect
            // has been called.
            double aspectRatio = ZOB.Width / (double)ZOB.Height;
            // In origin mode the box is mirrored about the zoom origin's pixel, using the last
            // mouse position. The dragged start point is ignored for the directions being zoomed.
            if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
            {
                double xOrigin = xAxis.m_dZoomOrigin;
                double yOrigin = yAxis.m_dZoomOrigin;
                bool zoomX = rectangleZoomDirection != RectangleZoomDirection.Vertical;
                bool zoomY = rectangleZoomDirection != RectangleZoomDirection.Horizontal;
                int mouseX = m_pnLastMouseMove.X;
                int mouseY = m_pnLastMouseMove.Y;
                if (zoomX)
                {
                    float originCoordX = xAxis.ValueToCoord(xOrigin);
                    // Pointer left of the origin: it sets xMin and its mirror sets xMax. With the
                    // origin at pixel 300 and the pointer at 250, x2 = 350, so the range spans
                    // pixels 250 to 350.
                    if (mouseX < originCoordX)
                    {
                        xAxis.CoordToValue(mouseX, out xMin, false);
                        x2 = (int)(originCoordX + (originCoordX - mouseX));
                        xAxis.CoordToValue(x2, out xMax, false);
                    }
                    else
                    {
                        // Pointer at or right of the origin: it sets xMax and its mirror, stored
                        // back into mouseX, sets xMin. With the origin at 300 and the pointer at
                        // 380, the span is 220 to 380.
                        x2 = mouseX;
                        xAxis.CoordToValue(x2, out xMax, false);
                        mouseX = (int)(originCoordX - (x2 - originCoordX));
                        xAxis.CoordToValue(mouseX, out xMin, false);
                    }
                    // Swapped so that min is less than max whatever the axis direction or
                    // mirroring order.
                    if (xMax < xMin)
                    {
                        double swap = xMin;
                        xMin = xMax;
                        xMax = swap;
                    }
                    // For a two-direction zoom, the height follows from the mirrored width and the
                    // aspect ratio, centred on the Y origin. A width of 100 at ratio 2 gives a box
                    // 50 pixels tall. The early return skips the Y branch below.
                    if (rectangleZoomDirection == RectangleZoomDirection.Both)
                    {
                        double height = (x2 - mouseX) / aspectRatio;
                        mouseY = (int)(yAxis.ValueToCoord(yOrigin) - height / 2.0);
                        y2 = (int)(mouseY + height);
                        yMin = yAxis.LXB(mouseY, segmentTop, segmentHeight);
                        yMax = yAxis.LXB(y2, segmentTop, segmentHeight);
                        if (yMax < yMin)
                        {
                            double swap = yMin;
                            yMin = yMax;
                            yMax = swap;
                        }
                        return;
                    }
                }
                // Reached for vertical-only zooms, or for Both when X zoom is off. The Y range is
                // mirrored about the Y origin's pixel in the same way as X.
                if (zoomY)
                {
                    float originCoordY = yAxis.ValueToCoord(yOrigin);
                    if (mouseY < originCoordY)
                    {
                        y2 = (int)(originCoordY + (originCoordY - mouseY));
                        yAxis.CoordToValue(mouseY, out yMin);
                        yAxis.CoordToValue(y2, out yMax);
                    }
                    else
                    {
                        y2 = mouseY;
                        yAxis.CoordToValue(y2, out yMax);
                        mouseY = (int)(originCoordY - (y2 - originCoordY));
                        yAxis.CoordToValue(mouseY, out yMin);
                    }
                    if (yMax < yMin)
                    {
                        double swap = yMin;
                        yMin = yMax;
                        yMax = swap;
                    }
                    if (rectangleZoomDirection == RectangleZoomDirection.Both)
                    {
                        // The width follows from the mirrored height times the aspect ratio,
                        // centred on the X origin. A height of 50 at ratio 2 gives a width of 100.
                        double width = (y2 - mouseY) * aspectRatio;
                        mouseX = (int)(xAxis.ValueToCoord(xOrigin) - width / 2.0);
                        x2 = (int)(mouseX + width);
                        xAxis.CoordToValue(mouseX, out xMin, false);
                        xAxis.CoordToValue(x2, out xMax, false);
                        if (xMax < xMin)
                        {
                            double swap = xMin;
                            xMin = xMax;
                            xMax = swap;
                        }
                        return;
                    }
                }
            }
            else
            {
                // Without origin mode, the shorter side of the dragged box is stretched to match
                // the ratio. For a box 50 wide and 100 tall at ratio 2, the width becomes 200 and
                // only xMax is recomputed, at pixel x1 + 200.
                if (x2 - x1 <= y2 - y1)
                {
                    double width = (y2 - y1) * aspectRatio;
                    xAxis.CoordToValue((int)(x1 + width), out xMax, false);
                    return;
                }
                // Box wider than tall: only yMax moves, to y1 plus width / ratio. The other three
                // bounds keep their dragged values.
                double height = (x2 - x1) / aspectRatio;
                yMax = yAxis.LXB((int)(y1 + height), segmentTop, segmentHeight);
            }
        }

        /// <summary>
        /// Zooms in by factor.
        /// </summary>
        /// <param name="zoomCenterCoord">Zooming center point coordinates.</param>
        /// <param name="zoomFactor">Zooming factor. Can be less than zero to reverse zooming direction.</param>
        /// <param name="zoomX">Determines whether X-axes are zoomed.</param>
        /// <param name="zoomY">Determines whether Y-axes are zoomed.</param>
        [Description("Zooms in by factor.")]
        public void ZoomByFactor(PointInt zoomCenterCoord, double zoomFactor, bool zoomX, bool zoomY)
        {
            // BeginUpdate here is matched by FID below, which runs EndUpdate or the reduced path
            // depending on POB.
            if (B != null)
            {
                B.BeginUpdate();
            }
            NID(zoomCenterCoord, zoomFactor, zoomX, zoomY, false, false);
            // Set after NID, so it overwrites the MouseWheelZoomed action that NID records.
            HOB = ViewXYOperatingActions.ZoomedByMethod;
            FID();
        }

        /// <summary>
        /// Zooms the axes by factor about the given point. Y-axes are zoomed in the graph segment under the point.
        /// Raises the before zooming and zoomed handlers.
        /// </summary>
        internal void NID(PointInt center, double factor, bool zoomX, bool zoomY, bool segmentOnly, bool eventFlag)
        {
            #region Validate Params

            // Any missing prerequisite makes the call a no-op, before the IF/JF seeding.
            if (B == null || m_listXAxes == null || m_listYAxes == null)
            {
                return;
            }

            #endregion

            // The seeding runs even when the centre turns out to be outside the graph and nothing
            // else happens.
            GID(m_listXAxes, m_listYAxes);
            // The centre must be strictly inside the margins. The code uses B.QM and B.PM as the
            // outer right and bottom edges when subtracting the margins.
            if (center.X > m_iMarginLeft && center.X < B.QM - m_iMarginRight && center.Y > m_iMarginTop && center.Y < B.PM - m_iMarginBottom)
            {
                // Factors below 0.001 are clamped, which also catches zero and negative values.
                // The newRange calculation then never divides by zero, and zoom-out is limited to
                // 1000 times the current range.
                if (factor < 0.001)
                {
                    factor = 0.001;
                }
                lock (B.XN)
                {
                    B.WO++;
                }

                #region X-Axes
                if (zoomX && m_listXAxes != null)
                {
                    foreach (AxisX axisX in m_listXAxes)
                    {
                        if (!axisX.m_bZoomingEnabled)
                            continue;

                        // Linear X: the value under the pointer stays at the same pixel. With a
                        // range of 0..100, B.QM = 550, margins of 50 each and the centre at 275,
                        // graphWidth is 450 and each side is 225. Taking the value at the centre
                        // as 50, factor 2 gives newRange 50 and a new range of 25..75.
                        if (axisX.m_scaleType == ScaleType.Linear)
                        {
                            double value = 0.0;
                            axisX.CoordToValue(center.X, out value, true);
                            double range = axisX.m_dMaximum - axisX.m_dMinimum;
                            double newRange = 1.0 / factor * range;
                            int graphWidth = B.QM - m_iMarginRight - m_iMarginLeft;
                            int leftDistance = center.X - m_iMarginLeft;
                            int rightDistance = B.QM - m_iMarginRight - center.X;
                            // On a reversed axis the left pixel distance belongs to the maximum
                            // side, so the two distances swap roles.
                            if (!axisX.m_bReversed)
                            {
                                axisX.IF = value - newRange * leftDistance / graphWidth;
                                axisX.JF = value + newRange * rightDistance / graphWidth;
                            }
                            else
                            {
                                axisX.IF = value - newRange * rightDistance / graphWidth;
                                axisX.JF = value + newRange * leftDistance / graphWidth;
                            }
                        }
                        else
                        {
                            // Logarithmic X: the pixel distances to each edge are shrunk by the
                            // factor, truncated to int, and converted back to values. The
                            // pointer's value then stays in place on the log scale.
                            double leftDistance = center.X - m_iMarginLeft;
                            double rightDistance = B.QM - m_iMarginRight - center.X;
                            double newLeftDistance = 1.0 / factor * leftDistance; // Left distance
                            double newRightDistance = 1.0 / factor * rightDistance; // Right distance
                            double leftValue;
                            double rightValue;
                            axisX.CoordToValue(center.X - (int)newLeftDistance, out leftValue, false);
                            axisX.CoordToValue(center.X + (int)newRightDistance, out rightValue, false);
                            if (!axisX.m_bReversed)
                            {
                                axisX.IF = leftValue;
                                axisX.JF = rightValue;
                            }
                            else
                            {
                                axisX.IF = rightValue;
                                axisX.JF = leftValue;
                            }
                        }
                    }
                }
                #endregion X-Axes

                #region Y-Axes
                if (zoomY && m_listYAxes != null)
                {
                    // Alt counts only when m_bAltEnabled is set. Holding it forces the per-segment
                    // path below even with a Stacked or Segmented layout.
                    bool altPressed = m_zoomPanOptions.m_bAltEnabled && (B.GCC() & Keys.Alt) != Keys.None;
                    bool allYAxesZoomed = false;
                    if (!altPressed)
                    {
                        if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                        {
                            if (!segmentOnly && 1 < m_listYAxes.Count)
                            {
                                foreach (AxisY axisY in m_listYAxes)
                                {
                                    if (axisY.m_bZoomingEnabled)
                                    {
                                        // With Stacked or Segmented layout and more than one Y
                                        // axis, each enabled axis zooms about its own middle (the
                                        // log middle on a logarithmic axis), not about the pointer.
                                        // Example: 10..50 with factor 2 becomes 20..40. Alt (when
                                        // enabled) or segmentOnly falls back to zooming only the
                                        // segment under the pointer.
                                        if (axisY.m_scaleType == ScaleType.Linear)
                                        {
                                            double middle = (axisY.m_dMinimum + axisY.m_dMaximum) / 2.0;
                                            double halfRange = (axisY.m_dMaximum - axisY.m_dMinimum) / factor / 2.0;
                                            axisY.IF = middle - halfRange;
                                            axisY.JF = middle + halfRange;
                                        }
                                        else
                                        {
                                            // The geometric mean is the midpoint on a log scale.
                                            // For 1..100 it is 10, and factor 2 gives 10 · 0.1^0.5
                                            // ≈ 3.16 up to 10 · 10^0.5 ≈ 31.6.
                                            double middle = Math.Sqrt(axisY.m_dMinimum * axisY.m_dMaximum);
                                            axisY.IF = middle * Math.Pow(axisY.m_dMinimum / middle, 1.0 / factor);
                                            axisY.JF = middle * Math.Pow(axisY.m_dMaximum / middle, 1.0 / factor);
                                        }
                                    }
                                }
                                // This flag keeps the per-segment pass below from zooming the same
                                // axes a second time.
                                allYAxesZoomed = true;
                            }
                        }
                    }
                    // Only the segment containing the pointer is zoomed, together with all Y axes
                    // in it. If the pointer lies exactly on a boundary that two segments share,
                    // both segments match.
                    if (!allYAxesZoomed)
                    {
                        GraphSegmentInfo segmentInfo = XOB;
                        for (int i = 0; i < segmentInfo.SegmentCount; i++)
                        {
                            float segmentTop = segmentInfo.SegmentTops[i];
                            float segmentHeight = segmentInfo.SegmentBottoms[i] - segmentTop;
                            if (center.Y >= segmentTop && center.Y <= segmentInfo.SegmentBottoms[i])
                            {
                                IList<AxisY> yAxesInSegment = GetYAxesInSegment(i);
                                foreach (AxisY axisY in yAxesInSegment)
                                {
                                    if (axisY.m_bZoomingEnabled)
                                    {
                                        if (axisY.m_scaleType == ScaleType.Linear)
                                        {
                                            // Pixel Y grows downward, so on a non-reversed axis
                                            // the distance to the bottom sets the new minimum.
                                            // With the segment top at 100, a height of 200, the
                                            // centre at 150, a range of 0..100, a pointer value of
                                            // 75 and factor 2, the result is 37.5..87.5.
                                            double value = axisY.LXB(center.Y, segmentTop, segmentHeight);
                                            double range = axisY.m_dMaximum - axisY.m_dMinimum;
                                            double newRange = 1.0 / factor * range;
                                            double topDistance = center.Y - segmentTop;
                                            double bottomDistance = segmentTop + segmentHeight - center.Y;
                                            if (!axisY.m_bReversed)
                                            {
                                                axisY.IF = value - newRange * bottomDistance / segmentHeight;
                                                axisY.JF = value + newRange * topDistance / segmentHeight;
                                            }
                                            else
                                            {
                                                axisY.IF = value - newRange * topDistance / segmentHeight;
                                                axisY.JF = value + newRange * bottomDistance / segmentHeight;
                                            }
                                        }
                                        else
                                        {
                                            // Logarithmic Y works like logarithmic X, but the
                                            // pixel offsets are kept as floats, not truncated.
                                            double topDistance = center.Y - segmentTop;
                                            double bottomDistance = segmentTop + segmentHeight - center.Y;
                                            double newTopDistance = 1.0 / factor * topDistance;
                                            double newBottomDistance = 1.0 / factor * bottomDistance;
                                            double upperValue = axisY.LXB((float)(center.Y - newTopDistance), segmentTop, segmentHeight);
                                            double lowerValue = axisY.LXB((float)(center.Y + newBottomDistance), segmentTop, segmentHeight);
                                            if (!axisY.m_bReversed)
                                            {
                                                axisY.IF = lowerValue;
                                                axisY.JF = upperValue;
                                            }
                                            else
                                            {
                                                axisY.IF = upperValue;
                                                axisY.JF = lowerValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion Y-Axes

                // Unlike touch zoom, the factor zoom requests a push onto the zoom stack. The push
                // happens only in PopFromZoomStack mode.
                KID(m_listXAxes, m_listYAxes, true, eventFlag);
                if (!OOB)
                {
                    // BID receives copies of the axis lists rather than the view's own lists.
                    BID(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));
                    LID();
                }
                // RED runs after every zoom that reached this point, including one cancelled
                // through OOB.
                if (m_autoLabelLocator != null)
                {
                    m_autoLabelLocator.RED();
                }
                HOB = ViewXYOperatingActions.MouseWheelZoomed;
                lock (B.XN)
                {
                    B.WO--;
                }
            }
        }

        internal override void MRB()
        {
            // After the base behaviour, the recorded operating action is cleared to Undefined.
            base.MRB();
            HOB = ViewXYOperatingActions.Undefined;
        }

        /// <summary>
        /// Converts value coordinate to pixel coordinate.
        /// </summary>
        /// <param name="xValue">Value to convert.</param>
        /// <param name="yValue">Value to convert.</param>
        /// <param name="topLeftCoordY">Top coordinate of associated graph segment.</param>
        /// <param name="height">Height of associated graph segment.</param>
        /// <param name="minX">Minimum value for associated X-axis (for when scroll window is used).</param>
        /// <param name="maxX">Maximum value for associated X-axis (for when scroll window is used).</param>
        /// <param name="axisX">Associated <see cref="AxisX"/>/</param>
        /// <param name="axisY">Associated <see cref="AxisY"/>.</param>
        /// <returns>Converted coordinates of <see cref="PointFloat"/>.</returns>
        internal PointFloat BWB(double xValue, double yValue, float topLeftCoordY, float height, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            // When B is null the result is a NaN point, not a coordinate.
            if (B == null) return new PointFloat(float.NaN, float.NaN);
            PointFloat point = default(PointFloat);
            double xScale = 0.0;
            double yScale = 0.0;
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                // A zero-width X range leaves the scale at 0, so every value lands on the left
                // margin, or on the right edge when the axis is reversed. Linear example: B.QM =
                // 550 with margins of 50 gives a 449-pixel span. For 0..100 that is 4.49 px per
                // unit, so 50 maps to 274.5.
                if (maxX - minX != 0.0)
                {
                    xScale = (B.QM - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);
                }
                if (axisX.m_bReversed)
                {
                    point.X = B.QM - m_iMarginRight - (float)((xValue - minX) * xScale);
                }
                else
                {
                    point.X = m_iMarginLeft + (float)((xValue - minX) * xScale);
                }
            }
            else
            {
                // Logarithmic X places the JUB-transformed value linearly between JUB(minX) and
                // JUB(maxX) over the same pixel span. minX and maxX are passed in, so a scroll
                // window can differ from the axis range.
                double graphMinValueLogYaw = axisX.JUB(minX);
                double graphMaxValueLogYaw = axisX.JUB(maxX);
                float offset = (float)((axisX.JUB(xValue) - graphMinValueLogYaw) * (float)(B.QM - 1 - m_iMarginLeft - m_iMarginRight) / (graphMaxValueLogYaw - graphMinValueLogYaw));
                if (axisX.m_bReversed)
                {
                    point.X = B.QM - m_iMarginRight - offset;
                }
                else
                {
                    point.X = m_iMarginLeft + offset;
                }
            }
            // Linear Y: a non-reversed axis puts its minimum on the bottom pixel row (top + height
            // - 1). A reversed axis puts the minimum at the top, since subtracting a negated scale
            // adds.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0.0)
                {
                    yScale = (height - 1f) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }
                if (axisY.m_bReversed)
                {
                    point.Y = topLeftCoordY - (float)((yValue - axisY.m_dMinimum) * -yScale);
                }
                else
                {
                    point.Y = topLeftCoordY + height - 1f - (float)((yValue - axisY.m_dMinimum) * yScale);
                }
            }
            else
            {
                // Logarithmic Y interpolates between ZE and YE, the values EID refreshes, instead
                // of reading the axis minimum and maximum.
                if (axisY.m_bReversed)
                {
                    point.Y = topLeftCoordY + (float)((axisY.JUB(yValue) - axisY.ZE) * (height - 1f) / (axisY.YE - axisY.ZE));
                }
                else
                {
                    point.Y = topLeftCoordY + height - 1f - (float)((axisY.JUB(yValue) - axisY.ZE) * (height - 1f) / (axisY.YE - axisY.ZE));
                }
            }
            return point;
        }

        internal PointFloat[] UWB(PointFloat[] points, float topLeftCoordY, float height, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            // Input points carry data values in X/Y and come back as pixels in an array of the
            // same length. A null input or a null B gives an empty array.
            if (points == null || B == null)
            {
                return new PointFloat[0];
            }
            int count = points.Length;
            var result = new PointFloat[count];
            double xScale = 0.0;
            double yScale = 0.0;
            // When both axes are linear, both scales are computed once and the reversal checks are
            // moved outside the loops. Each of the four loops applies the same formulas as BWB.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                if (maxX - minX != 0.0)
                {
                    xScale = (B.QM - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);
                }
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0.0)
                {
                    yScale = (height - 1f) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }
                if (axisY.m_bReversed)
                {
                    if (axisX.m_bReversed)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            result[i].X = B.QM - m_iMarginRight - (float)((points[i].X - minX) * xScale);
                            result[i].Y = topLeftCoordY - (float)((points[i].Y - axisY.m_dMinimum) * -yScale);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            result[i].X = m_iMarginLeft + (float)((points[i].X - minX) * xScale);
                            result[i].Y = topLeftCoordY - (float)((points[i].Y - axisY.m_dMinimum) * -yScale);
                        }
                    }
                }
                else if (axisX.m_bReversed)
                {
                    for (int i = 0; i < count; i++)
                    {
                        result[i].X = B.QM - m_iMarginRight - (float)((points[i].X - minX) * xScale);
                        result[i].Y = topLeftCoordY + height - 1f - (float)((points[i].Y - axisY.m_dMinimum) * yScale);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        result[i].X = m_iMarginLeft + (float)((points[i].X - minX) * xScale);
                        result[i].Y = topLeftCoordY + height - 1f - (float)((points[i].Y - axisY.m_dMinimum) * yScale);
                    }
                }
                return result;
            }
            // Mixed or logarithmic scales fill X and Y in separate passes. The X pass here uses
            // the same formulas as BWB's X part.
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (maxX - minX != 0.0)
                {
                    xScale = (B.QM - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);
                }
                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < count; i++)
                    {
                        result[i].X = B.QM - m_iMarginRight - (float)((points[i].X - minX) * xScale);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        result[i].X = m_iMarginLeft + (float)((points[i].X - minX) * xScale);
                    }
                }
            }
            else
            {
                // The transformed minimum and the log range are computed once for the whole array.
                // Only JUB(x) is evaluated per point.
                double graphMinValueLogYaw = axisX.JUB(minX);
                double logRange = axisX.JUB(maxX) - graphMinValueLogYaw;
                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < count; i++)
                    {
                        double x = points[i].X;
                        result[i].X = B.QM - m_iMarginRight - (float)((axisX.JUB(x) - graphMinValueLogYaw) * (float)(B.QM - 1 - m_iMarginLeft - m_iMarginRight) / logRange);
                    }
                }
                else
                {
                    for (int j = 0; j < count; j++)
                    {
                        double x = points[j].X;
                        result[j].X = m_iMarginLeft + (float)((axisX.JUB(x) - graphMinValueLogYaw) * (float)(B.QM - 1 - m_iMarginLeft - m_iMarginRight) / logRange);
                    }
                }
            }
            // The Y pass uses BWB's Y formulas, writing into the same result entries whose X the
            // previous pass filled.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0.0)
                {
                    yScale = (height - 1f) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }
                if (axisY.m_bReversed)
                {
                    for (int k = 0; k < count; k++)
                    {
                        result[k].Y = topLeftCoordY - (float)((points[k].Y - axisY.m_dMinimum) * -yScale);
                    }
                }
                else
                {
                    for (int l = 0; l < count; l++)
                    {
                        result[l].Y = topLeftCoordY + height - 1f - (float)((points[l].Y - axisY.m_dMinimum) * yScale);
                    }
                }
            }
            else
            {
                // Logarithmic Y uses ZE/YE as the range ends, as in BWB. Reversed axes measure
                // down from the segment top, and the others measure up from the bottom row.
                if (axisY.m_bReversed)
                {
                    for (int m = 0; m < count; m++)
                    {
                        double y = points[m].Y;
                        result[m].Y = topLeftCoordY + (float)((axisY.JUB(y) - axisY.ZE) * (height - 1f) / (axisY.YE - axisY.ZE));
                    }
                }
                else
                {
                    for (int n = 0; n < count; n++)
                    {
                        double y = points[n].Y;
                        result[n].Y = topLeftCoordY + height - 1f - (float)((axisY.JUB(y) - axisY.ZE) * (height - 1f) / (axisY.YE - axisY.ZE));
                    }
                }
            }
            return result;
        }
    }
}
