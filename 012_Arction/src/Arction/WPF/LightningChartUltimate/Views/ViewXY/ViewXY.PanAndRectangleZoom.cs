/*
 * Pans and rectangle-zooms an XY view by turning pixel deltas or a dragged rectangle into new axis
 * ranges. Pan snapshots each axis range into two dictionaries. JDD then writes candidate ranges
 * into each axis's FD/GD pair, and KDD hands them to the WEB handler, which can set UEB to stop
 * them from being applied; otherwise SDD applies them and LDD reports them. MDD wraps NDD, which
 * handles right-to-left drags (zoom stack pop, fit, zoom out, revert) and normal rectangle zoom,
 * writing targets into DD/ED before applying them through ZDD and QDD. Both paths bracket their
 * work by incrementing and later decrementing B.ACB under a monitor on B.CBB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;

using System.Windows.Input;
using System.Linq;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Markers;

using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View2D;

using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    #region ViewXY

    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : ViewBase
    {
        #region Pan method call
        /// <summary>
        /// Public pan entry point. It records the start range of each axis to pan, lets JDD compute
        /// new ranges from the pixel deltas, lets KDD ask the WEB handler whether to go on, and
        /// only then applies the ranges with SDD and raises the after-pan notification through LDD.
        /// The start-range dictionaries exist only for the length of this call.
        /// </summary>
        [Description("Pan the view.")]//6152
        public void Pan(int deltaX, int deltaY)
        {
            // A zero move in both directions changes no range, so no handlers run and nothing is
            // applied.
            if (deltaX == 0 && deltaY == 0) return;

            // The dictionaries are cleared first because Dictionary.Add throws on a key that is
            // already present, and because JDD treats presence in them as "this axis takes part in
            // the pan".
            m_dictPanStartAxisMinimums.Clear();
            m_dictPanStartAxisMaximums.Clear();
            // Capacity 1 fits the common single-axis case; the lists still grow when the
            // non-stacked branch adds every axis.
            List<AxisX> listXAxis = new List<AxisX>(1);
            List<AxisY> listYAxis = new List<AxisY>(1);

            // When UFB or TFB is set, only those axes (at most one X and one Y) are panned, and
            // the full axis lists are ignored.
            if (UFB != null || TFB != null)
            {
                // If stacked, use the XAxis/YAxis variable.
                if (UFB != null)
                {
                    // UFB is stored both in the dictionaries and in the X list, so JDD both
                    // iterates it and finds its start values.
                    m_dictPanStartAxisMinimums.Add(UFB, UFB.m_dMinimum);
                    m_dictPanStartAxisMaximums.Add(UFB, UFB.m_dMaximum);
                    listXAxis.Add(UFB);
                }
                if (TFB != null)
                {
                    m_dictPanStartAxisMinimums.Add(TFB, TFB.m_dMinimum);
                    m_dictPanStartAxisMaximums.Add(TFB, TFB.m_dMaximum);
                    listYAxis.Add(TFB);
                }
            }
            else
            {
                // Fill the Dictionaries from the Axes lists.
                if (m_listXAxes != null)
                {
                    // Every X axis is recorded whether or not panning is enabled; JDD skips
                    // disabled ones later. The same axis listed twice would make Add throw.
                    foreach (AxisX axisX in m_listXAxes)
                    {
                        m_dictPanStartAxisMinimums.Add(axisX, axisX.m_dMinimum);
                        m_dictPanStartAxisMaximums.Add(axisX, axisX.m_dMaximum);
                        listXAxis.Add(axisX);
                    }
                }
                // Y axes follow the same pattern. Their start minimum and maximum are also needed
                // by the log branch in JDD, which converts both ends to pixels.
                if (m_listYAxes != null)
                {
                    foreach (AxisY axisY in m_listYAxes)
                    {
                        m_dictPanStartAxisMinimums.Add(axisY, axisY.m_dMinimum);
                        m_dictPanStartAxisMaximums.Add(axisY, axisY.m_dMaximum);
                        listYAxis.Add(axisY);
                    }
                }
            }

            LEB = ZD.H;  // Allow method factory editing of ZoomMode for the Pan method call.
            LEB = ZD.I;
            // JDD only writes FD/GD and never changes m_dMinimum/m_dMaximum, so KDD can still
            // compare the old and new ranges afterwards.
            JDD(deltaX, deltaY, listXAxis, listYAxis);
            KDD();

            // KDD resets UEB to false and passes it by reference to the WEB handler, so a handler
            // that sets it true leaves the axes at their current ranges and suppresses the
            // after-pan notification.
            if (!UEB)
            {
                // Copies of the lists are passed, so anything SDD does to the lists cannot affect
                // listXAxis/listYAxis.
                SDD(new List<AxisX>(listXAxis), new List<AxisY>(listYAxis));
                LEB = ZD.J;
                LDD();
            }

            // Clearing after the pan keeps stale start values from a previous call out of the next
            // JDD run.
            m_dictPanStartAxisMinimums.Clear();
            m_dictPanStartAxisMaximums.Clear();

            LEB = ZD.A;  // No more allowed editing of ZoomMode variable.
        }
        #endregion

        #region Pan
        /// <summary>
        /// Pan the view.
        /// </summary>
        /// <param name="deltaX"> Mouse X delta value. </param>
        /// <param name="deltaY"> Mouse Y delta value. </param>
        /// <param name="listXAxis"> XAxis List of all the axes.</param>
        /// <param name="listYAxis"> YAxis List of all the axes.</param>
        [Description("Pan the view.")]//6152
        internal void JDD(int deltaX, int deltaY, List<AxisX> listXAxis, List<AxisY> listYAxis)
        {
            // Returns before touching B.CBB, so with no B the axes keep their previous FD/GD
            // values.
            if (B == null)
                return;

            // 7657 - prevent simultaneous access to shared buffers.
            bool LockTaken = false;
            // The monitor is held only while the counter changes; the increment here is matched by
            // the decrement at the end of the method, and the counter stays raised for the whole
            // pan calculation.
            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB++; }
            finally { if (LockTaken) Monitor.Exit(B.CBB); }

            // Both counts as horizontal and as vertical, so a Both setting runs both blocks below.
            PanDirection panDirection = m_zoomPanOptions.m_panDirection;

            bool panHorizontal = panDirection == PanDirection.Both || panDirection == PanDirection.Horizontal;
            bool panVertical = panDirection == PanDirection.Both || panDirection == PanDirection.Vertical;
            // Store current ranges into next extents. Non-panHorizontal/Vertical axis will remember its old 
            // extents if not updated later in panning calculations.
            foreach (AxisX axis in m_listXAxes)
            {
                // Every panning-enabled axis, listed or not, gets FD/GD set to its current range
                // first. KDD then reports New equal to Old for axes that this pan does not move.
                if (axis.m_bPanningEnabled)
                {
                    axis.FD = axis.m_dMinimum;
                    axis.GD = axis.m_dMaximum;
                }
            }
            foreach (AxisY axis in m_listYAxes)
            {
                if (axis.m_bPanningEnabled)
                {
                    axis.FD = axis.m_dMinimum;
                    axis.GD = axis.m_dMaximum;
                }
            }

            // Pan by coordinates.
            if (panHorizontal)
            {
                // A zero horizontal delta leaves every X axis at the FD/GD values preset above.
                if (deltaX != 0)
                {
                    foreach (AxisX axisX in listXAxis)
                    {
                        // Ignore if disabled.
                        if (axisX.m_bPanningEnabled)
                        {
                            // ID is reset on every pan and is set again only by the log clamp case
                            // below, where it blocks writing new FD/GD values.
                            axisX.ID = false;
                            // Only axes recorded by Pan have start values. For a call that did not
                            // fill the dictionaries, each axis keeps its preset FD/GD.
                            if (m_dictPanStartAxisMinimums.ContainsKey(axisX))
                            {
                                // ADDED - Distinguish between linear and log axis.
                                if (axisX.m_scaleType == AxisScaleType.Linear)
                                {
                                    // Linear.
                                    double offset = DED(axisX, deltaX, 0);
                                    double startMin = m_dictPanStartAxisMinimums[axisX];
                                    // The range width is kept unchanged and the window is shifted
                                    // by DED's offset. Example: start minimum 10, current range
                                    // 10..30, offset 5 gives FD 15 and GD 35.
                                    double startRange = axisX.m_dMaximum - axisX.m_dMinimum;
                                    axisX.FD = startMin + offset;
                                    axisX.GD = startMin + offset + startRange;
                                }
                                else
                                {
                                    // Logarithmic.
                                    // Calculate start coords.
                                    float startCoordMin = axisX.ValueToCoord(m_dictPanStartAxisMinimums[axisX]);
                                    float startCoordMax = axisX.ValueToCoord(m_dictPanStartAxisMaximums[axisX]);
                                    // Pan.
                                    double min = 0;
                                    double max = 0;
                                    axisX.CoordToValue((int)startCoordMin + deltaX, out min, false);
                                    axisX.CoordToValue((int)startCoordMax + deltaX, out max, false);

                                    // 9302 - Wrong start coordinates may cause infinity values.
                                    if (double.IsInfinity(max) || double.IsInfinity(min))
                                    {
                                        // If the shifted ends map to infinity, the last stored
                                        // delta TM is tried instead of deltaX. If that is also
                                        // infinite, the range preset at the loop start is kept.
                                        axisX.CoordToValue((int)startCoordMin + axisX.TM, out min, false);
                                        axisX.CoordToValue((int)startCoordMax + axisX.TM, out max, false);
                                        if (double.IsInfinity(min) || double.IsInfinity(max))
                                        {
                                            min = axisX.FD;
                                            max = axisX.GD;
                                        }
                                    }
                                    else
                                    {
                                        // 7580 - store mouse wheel movement.
                                        axisX.TM = deltaX;
                                    }
                                    
                                    // Confine to log clamp, if not minimum.
                                    if (min < axisX.m_dZeroLogClamp)
                                    {
                                        // A minimum below m_dZeroLogClamp is pinned to the clamp.
                                        // The maximum is then taken one plot width further right,
                                        // so the visible width in pixels stays the same.
                                        min = axisX.m_dZeroLogClamp;
                                        float minCoord = axisX.ValueToCoord(min);
                                        // The plot width in pixels is B.SZ minus the left and
                                        // right margins. Example: 800 minus margins of 60 and 20
                                        // gives 720 pixels from the clamp coordinate.
                                        int GraphLength = B.SZ - m_iMarginRight - m_iMarginLeft;
                                        axisX.CoordToValue((int)(minCoord + GraphLength), out max, false);
                                        // Also confine to Minimum.
                                        if (axisX.m_dMinimum <= axisX.m_dZeroLogClamp) axisX.ID = true;
                                    }
                                    // This write runs only when no clamp stop was flagged,
                                    // including the clamped-but-not-yet-at-clamp case, which
                                    // writes the clamped min and max.
                                    if (!axisX.ID)
                                    {
                                        axisX.FD = min;
                                        axisX.GD = max;
                                    }
                                } // End of "Distinguish between linear and log axis".
                            } // End of "if (m_dictPanStartAxisMinimums.ContainsKey(axisX))".
                        }
                    }
                }
            }
            if (panVertical)
            {
                // As for X, a zero vertical delta leaves Y axes at their preset FD/GD.
                if (deltaY != 0)
                {
                    foreach (AxisY axisY in listYAxis)
                    {
                        if (axisY.m_bPanningEnabled)
                        {
                            // Ignore if disabled.
                            axisY.ID = false;
                            if (m_dictPanStartAxisMinimums.ContainsKey(axisY))
                            {
                                // ADDED - Distinguish between linear and log axis.
                                if (axisY.m_scaleType == AxisScaleType.Linear)
                                {
                                    // Linear.
                                    double offset = DED(axisY, 0, deltaY);
                                    double startMin = m_dictPanStartAxisMinimums[axisY];
                                    // The width is kept and the window is shifted by the offset
                                    // DED returns for the vertical delta. The arithmetic is the
                                    // same as in the X example.
                                    double startRange = axisY.m_dMaximum - axisY.m_dMinimum;
                                    axisY.FD = startMin + offset;
                                    axisY.GD = startMin + offset + startRange;
                                }
                                else
                                {
                                    // Logarithmic.
                                    float graphLengthCoordTopX;
                                    float graphLengthLengthY;
                                    // Y conversions use the axis's own segment top and height, so
                                    // in a stacked layout each axis maps pixels within its own
                                    // band.
                                    axisY.GetGraphSegmentTopAndHeight(out graphLengthCoordTopX, out graphLengthLengthY);
                                    float startCoordMinY = axisY.YFC(m_dictPanStartAxisMinimums[axisY], graphLengthCoordTopX, graphLengthLengthY);
                                    float startCoordMaxY = axisY.YFC(m_dictPanStartAxisMaximums[axisY], graphLengthCoordTopX, graphLengthLengthY);
                                    // deltaY is subtracted, unlike deltaX, which is added in the X
                                    // branch; the two ends are shifted by the same pixel amount.
                                    double min = axisY.HAD(startCoordMinY - deltaY, graphLengthCoordTopX, graphLengthLengthY);
                                    double max = axisY.HAD(startCoordMaxY - deltaY, graphLengthCoordTopX, graphLengthLengthY);

                                    // 9302 - Wrong start coordinates may cause infinity values.
                                    if (double.IsInfinity(max) || double.IsInfinity(min))
                                    {
                                        // Unlike X, there is no second infinity check here; the
                                        // TM-based values are used as they come.
                                        min = axisY.HAD((int)startCoordMinY - axisY.TM, graphLengthCoordTopX, graphLengthLengthY);
                                        max = axisY.HAD((int)startCoordMaxY - axisY.TM, graphLengthCoordTopX, graphLengthLengthY);
                                    }
                                    else
                                    {
                                        // 7580 - store mouse wheel movement.
                                        axisY.TM = deltaY;
                                    }
                                    
                                    // Confine to log clamp, if not minimum.
                                    if (min < axisY.m_dZeroLogClamp)
                                    {
                                        // As on X, the minimum is pinned to the clamp and the
                                        // maximum is found one plot height away, using B.RZ minus
                                        // the bottom and top margins.
                                        min = axisY.m_dZeroLogClamp;
                                        float minCoord = axisY.ValueToCoord(min);
                                        int GraphLength = B.RZ - m_iMarginBottom - m_iMarginTop;
                                        // The sign of the offset depends on whether the axis is
                                        // reversed: plus the height when reversed, minus it
                                        // otherwise.
                                        if (axisY.m_bReversed)
                                            max = axisY.HAD(minCoord + GraphLength, graphLengthCoordTopX, graphLengthLengthY);
                                        else
                                            max = axisY.HAD(minCoord - GraphLength, graphLengthCoordTopX, graphLengthLengthY);
                                        // Also confine to Minimum.
                                        if (axisY.m_dMinimum <= axisY.m_dZeroLogClamp) axisY.ID = true;
                                    }
                                    // A stop flagged by the clamp test leaves this axis at the
                                    // range preset at the loop start.
                                    if (!axisY.ID)
                                    {
                                        axisY.FD = min;
                                        axisY.GD = max;
                                    }
                                } // End of "Distinguish between linear and log axis".
                            } // End of "if (m_dictPanStartAxisMinimums.ContainsKey(axisY))".
                        }
                    }
                }
            } // End of "Pan by coordinates".

            // UZB runs before the counter is lowered, so it still runs inside the bracketed
            // section.
            UZB();
            // 7657 - release lock for shared buffers.
            LockTaken = false;
            // Matches the increment at the start. An early return after the increment would leave
            // B.ACB raised, which is why the method has only the return before it.
            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB--; }
            finally { if (LockTaken) Monitor.Exit(B.CBB); }
        }
        #endregion

        #region HandleBeforePan
        /// <summary>
        /// Handle before panning before axis value setting.
        /// </summary>
        private void KDD()
        {
            // Counts are taken once. Only panning-enabled axes go into the lists, so list
            // positions do not match positions in m_listXAxes.
            int count = m_listXAxes.Count;
            int yAxisCount = m_listYAxes.Count;
            List<RangeChangeInfo> CXListXChangeInfo = new List<RangeChangeInfo>(count);
            List<RangeChangeInfo> CXListYChangeInfo = new List<RangeChangeInfo>(yAxisCount);
            // Create X-axis range change list.
            for (int c = 0; c < count; c++)
            {
                AxisX axisX = m_listXAxes[c];
                if (axisX.m_bPanningEnabled)
                {
                    // Store
                    RangeChangeInfo info = new RangeChangeInfo();
                    info.Axis = axisX;
                    info.OldMin = axisX.m_dMinimum;
                    info.OldMax = axisX.m_dMaximum;
                    // New values come from FD/GD as prepared by JDD, or from the preset current
                    // range for axes that did not move.
                    info.NewMin = axisX.FD;
                    info.NewMax = axisX.GD;
                    CXListXChangeInfo.Add(info);
                }
            }
            // Create Y-axis range change list.
            for (int cy = 0; cy < yAxisCount; cy++)
            {
                AxisY axisY = m_listYAxes[cy];
                if (axisY.m_bPanningEnabled)
                {
                    // Store.
                    RangeChangeInfo info = new RangeChangeInfo();
                    info.Axis = axisY;
                    info.OldMin = axisY.m_dMinimum;
                    info.OldMax = axisY.m_dMaximum;
                    info.NewMin = axisY.FD;
                    info.NewMax = axisY.GD;
                    CXListYChangeInfo.Add(info);
                }
            }
            // Reset before the handler call, so a missing handler or one that leaves the flag
            // alone means the pan proceeds.
            UEB = false;
            if (WEB != null)
            {
                // Handlers receive both lists and may set UEB to true; Pan reads it immediately
                // after this method returns.
                WEB(CXListXChangeInfo, CXListYChangeInfo, ref UEB);
            }
        }
        #endregion

        #region HandleAfterPan
        /// <summary>
        /// Handle the After Panning.
        /// </summary>
        private void LDD()
        {
            // With no YEB handler nothing is built, so this costs nothing when nobody listens.
            if (YEB != null)
            {
                // Create range change lists.
                int count = m_listXAxes.Count;
                int yAxisCount = m_listYAxes.Count;
                List<RangeInfo> CXListXChangeInfo = new List<RangeInfo>(count);
                List<RangeInfo> CXListYChangeInfo = new List<RangeInfo>(yAxisCount);
                // Runs after SDD has applied the new ranges, so m_dMinimum/m_dMaximum here are the
                // post-pan values.
                for (int c = 0; c < count; c++)
                {
                    AxisX axisX = m_listXAxes[c];
                    if (axisX.m_bPanningEnabled)
                    {
                        RangeInfo info = new RangeInfo();
                        info.Axis = axisX;
                        info.CurrentMin = axisX.m_dMinimum;
                        info.CurrentMax = axisX.m_dMaximum;
                        CXListXChangeInfo.Add(info);
                    }
                }
                for (int cy = 0; cy < yAxisCount; cy++)
                {
                    AxisY axisY = m_listYAxes[cy];
                    if (axisY.m_bPanningEnabled)
                    {
                        RangeInfo info = new RangeInfo();
                        info.Axis = axisY;
                        info.CurrentMin = axisY.m_dMinimum;
                        info.CurrentMax = axisY.m_dMaximum;
                        CXListYChangeInfo.Add(info);
                    }
                }

                // Raise event.
                YEB(CXListXChangeInfo, CXListYChangeInfo);                
            }
        }
        #endregion

        #region RectangleZoom
        /// <summary>
        /// Zoom to rectangle area.
        /// </summary>
        /// <param name="coordX0"> Mouse down client area X-coordinate. </param>
        /// <param name="coordY0"> Mouse down client area Y-coordinate. </param>
        /// <param name="coordX1"> Released mouse left button client area X-coordinate. </param>
        /// <param name="coordY1"> Realeased mouse left button client area Y-coordinate. </param>
        /// <param name="leftRightConstraint"> When left mouse button is kept down, rectangle zoom is constrained horizontally. </param>
        /// <param name="upDownConstraint"> When middle mouse button is kept down, rectangle zoom is constrained vertically. </param>
        /// <param name="bleftReleased"> True if left mouse button released. </param>
        /// <param name="bmiddleReleased"> True if middle mouse button released. </param>
        internal void MDD(int coordX0, int coordY0, int coordX1, int coordY1, bool leftRightConstraint, bool upDownConstraint, bool bleftReleased, bool bmiddleReleased)
        {
            // 7657 - prevent simultaneous access to shared buffers.
            bool LockTaken = false;
            // Wraps NDD between an increment and a decrement of B.ACB, each done under a short
            // monitor on B.CBB. Branches inside NDD that raise the counter again nest on top of
            // this one.
            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB++; }
            finally { if (LockTaken) Monitor.Exit(B.CBB); }

            // NDD may return early from many points. The decrement below still runs because it
            // follows the call rather than sitting inside NDD.
            NDD(coordX0, coordY0, coordX1, coordY1, leftRightConstraint, upDownConstraint, bleftReleased, bmiddleReleased);

            // 7657 - release lock for shared buffers.
            LockTaken = false;
            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB--; }
            finally { if (LockTaken) Monitor.Exit(B.CBB); }
        }

        /// <summary>
        /// Zoom to rectangle area.
        /// </summary>
        /// <param name="coordX0"> Mouse down client area X-coordinate. </param>
        /// <param name="coordY0"> Mouse down client area Y-coordinate. </param>
        /// <param name="coordX1"> Released mouse left button client area X-coordinate. </param>
        /// <param name="coordY1"> Realeased mouse left button client area Y-coordinate. </param>
        /// <param name="leftRightConstraint"> When left mouse button is kept down, rectangle zoom is constrained horizontally. </param>
        /// <param name="upDownConstraint"> When middle mouse button is kept down, rectangle zoom is constrained vertically. </param>
        /// <param name="bleftReleased"> True if left mouse button released. </param>
        /// <param name="bmiddleReleased"> True if middle mouse button released. </param>
        internal void NDD(int coordX0, int coordY0, int coordX1, int coordY1, bool leftRightConstraint, bool upDownConstraint, bool bleftReleased, bool bmiddleReleased)
        {
            // ADD: 3694 - After zooming, chart remains receiving events.
            // Reset these for mouse wheel zoom.
            EFB = null;
            // EFB and FFB are cleared before any early return, so even a rejected zoom resets
            // them.
            FFB = null;

            // 6955 - exception check.
            if (B == null || m_zoomPanOptions == null || m_zoomPanOptions.m_rectangleZoomingThreshold == null)
                return;

            // Set true by the RectangleZoomIn action or by a left-to-right drag; only then is the
            // rectangle itself used to zoom.
            bool RedrawRequired = false;

            // R-to-L zoom.
            if (coordX1 < coordX0 && m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomAction.None)
            {
                if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.PopFromZoomStack)
                {
                    // 3293 - if there is history, perform revert.
                    if (0 < ZEB.Count)
                    {
                        List<RangeChangeInfo> Infos = ZEB.Pop();
                        if (0 < Infos.Count)
                        {
                            // 7657 - prevent simultaneous access to shared buffers.
                            bool LockTaken = false;
                            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB++; }
                            finally { if (LockTaken) Monitor.Exit(B.CBB); }

                            // 9281 - update axes values only.
                            foreach (RangeChangeInfo info in Infos)
                            {
                                // Each recorded axis gets its pre-zoom range back as a target. The
                                // entry covers only the axes it recorded, so other axes keep their
                                // targets.
                                info.Axis.DD = info.OldMin;
                                info.Axis.ED = info.OldMax;
                            }

                            // 8480 - call helper method.
                            ZDD(m_listXAxes, m_listYAxes, false, false);
                            
                            // SEB, which ZDD has just been called with the restored targets,
                            // decides whether QDD and AED run. When it is true, no ranges are
                            // applied and no property-change event is raised.
                            if (!SEB)
                            {
                                QDD(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));
                                AED();
                            }

                            // 7657 - release lock for shared buffers.
                            LockTaken = false;
                            try { Monitor.Enter(B.CBB, ref LockTaken); B.ACB--; }
                            finally { if (LockTaken) Monitor.Exit(B.CBB); }

                            // This runs after the counter is lowered. The property change is
                            // raised only if application happened and TEB is set.
                            if (!SEB && TEB)
                            {
                                // 9266 - raise property changed event for ticks visibility change.
                                ChildPropertyChanged(this, this, 0, "");
                            }
                        }
                    }
                }
                else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.FitView)
                {
                    FitView();
                }
                else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.RectangleZoomIn)
                {
                    RedrawRequired = true;
                }
                else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.ZoomOut)
                {
                    // Zoom out around the mouse down point.
                    bool bLeftRight = false;
                    bool bUpDown = false;
                    bool bShift = false;
                    bool bControl = false;

                    // Modifiers count only when enabled in the options. Neither key zooms both
                    // directions; Shift alone zooms horizontally, Ctrl alone vertically, and both
                    // keys together zoom both.
                    bShift = m_zoomPanOptions.m_bShiftEnabled && ((B.DZC() & ModifierKeys.Shift) != 0);
                    bControl = m_zoomPanOptions.m_bCtrlEnabled && ((B.DZC() & ModifierKeys.Control) != 0);
                    if (!bShift && !bControl)
                    {
                        bLeftRight = true;
                        bUpDown = true;
                    }
                    if (bShift)
                        bLeftRight = true;
                    if (bControl)
                        bUpDown = true;
                    
                    B.BeginUpdate(); // 7474
                    // The reciprocal of the zoom factor is passed around the mouse-down point.
                    // Example: a factor of 2 passes 0.5.
                    CED(m_pnMouseDownCoord, 1.0 / m_zoomPanOptions.m_dZoomFactor, bLeftRight, bUpDown, false, false);
                    LEB = ZD.G;
                    UDD();// 7483
                }
                else if (m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction.RevertAxisRanges)
                {
                    List<AxisX> revertedXAxes = new List<AxisX>();
                    List<AxisY> revertedYAxes = new List<AxisY>();

                    if (m_listXAxes != null)
                    {
                        foreach (AxisX axis in m_listXAxes)
                        {
                           // Only axes with zooming and revert both enabled are reverted, and only
                           // they go into the lists passed to ZDD and QDD.
                           if (axis.m_bZoomingEnabled && axis.m_bRevertEnabled)
                           {
                               revertedXAxes.Add(axis);
                               // The stored revert bounds are ordered before use. If they are
                               // equal, neither branch runs and DD/ED keep whatever target they
                               // already held.
                               if (axis.m_dRangeRevertMinimum > axis.m_dRangeRevertMaximum)
                               {
                                   axis.DD = axis.m_dRangeRevertMaximum;
                                   axis.ED = axis.m_dRangeRevertMinimum;
                               }
                               else if (axis.m_dRangeRevertMaximum > axis.m_dRangeRevertMinimum)
                               {
                                   axis.DD = axis.m_dRangeRevertMinimum;
                                   axis.ED = axis.m_dRangeRevertMaximum;
                               }
                           }
                        }
                    }

                    if (m_listYAxes != null)
                    {
                        foreach (AxisY axis in m_listYAxes)
                        {
                            if (axis.m_bZoomingEnabled && axis.m_bRevertEnabled)
                            {
                                revertedYAxes.Add(axis);
                                if (axis.m_dRangeRevertMinimum > axis.m_dRangeRevertMaximum)
                                {
                                    axis.DD = axis.m_dRangeRevertMaximum;
                                    axis.ED = axis.m_dRangeRevertMinimum;
                                }
                                else if (axis.m_dRangeRevertMaximum > axis.m_dRangeRevertMinimum)
                                {
                                    axis.DD = axis.m_dRangeRevertMinimum;
                                    axis.ED = axis.m_dRangeRevertMaximum;
                                }
                            }
                        }
                    }

                    B.BeginUpdate(); // 7474

                    // Only the reverted axes are passed here, not the full lists as in the
                    // stack-pop branch.
                    ZDD(revertedXAxes, revertedYAxes, true, false);

                    if (!SEB)
                    {
                        QDD(revertedXAxes, revertedYAxes);
                        AED();
                    }

                    UDD();// 7483
                }

                // Every right-to-left action except RectangleZoomIn ends here; RectangleZoomIn
                // continues to the rectangle zoom below.
                if (!RedrawRequired)
                    return;
            }

            else if (coordX1 > coordX0) // ADDED - R-to-L zoom.
                RedrawRequired = true;


            // Zoom R-to-L or L-to-R.
            if (RedrawRequired)
            {
                // PDD picks whether this rectangle zoom acts horizontally, vertically or both. The
                // same value picks which threshold test applies below.
                RectangleZoomDirection rectangleZoomingDirection = PDD();
                YAxesLayout axisYLayout = m_axisLayout.m_YAxesLayout;

                // Create original and current Axis rectangles.
                if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == AspectRatio.Free)
                {
                    int left;
                    int right;
                    int top;
                    int bottom;
                    // YCD turns the two drag points into left, right, top and bottom edges. The
                    // code below still uses Math.Min and Math.Max, so it does not depend on their
                    // order.
                    YCD(coordX0, coordX1, coordY0, coordY1, out left, out right, out top, out bottom);

                    //3697 removed condition to allow rectangle zoom even on small rectangles
                    if (rectangleZoomingDirection == RectangleZoomDirection.Both)
                    {
                        // A rectangle too thin in any zoomed direction cancels the zoom. Example:
                        // left 100, right 104 and threshold X 5 gives 4 <= 5, so the method
                        // returns.
                        if ((Math.Abs(right - left) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX
                            || (Math.Abs(bottom - top) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)))
                        {
                            return;
                        }
                    }
                    else if (rectangleZoomingDirection == RectangleZoomDirection.Horizontal)
                    {
                        if (Math.Abs(right - left) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
                        {
                            return;
                        }
                    }   
                    else // RectangleZoomingDirection.Vertical
                    {
                        if (Math.Abs(bottom - top) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return;
                        }
                    }

                    // Zoom X-Axes.
                    bool zoomedX = false;
                    bool zoomedY = false;
                    // Each X axis gets a DD/ED target. Axes with zooming disabled get their
                    // current range, so ZDD sees them unchanged.
                    if (rectangleZoomingDirection == RectangleZoomDirection.Horizontal || rectangleZoomingDirection == RectangleZoomDirection.Both)
                    {
                        foreach (AxisX axisX in m_listXAxes)
                        {
                            double min = axisX.m_dMinimum;
                            double max = axisX.m_dMaximum;
                            if (axisX.m_bZoomingEnabled)
                            {
                                // Constraint flags swap roles on reversed axes.
                                // leftRightConstraint on a normal axis keeps the minimum, but on a
                                // reversed axis it keeps the maximum.
                                bool leftConstraint = (leftRightConstraint && !axisX.m_bReversed) || (upDownConstraint && axisX.m_bReversed);
                                bool rightConstraint = (upDownConstraint && !axisX.m_bReversed) || (leftRightConstraint && axisX.m_bReversed);

                                zoomedX = true;
                                // On a reversed axis the right pixel edge gives the minimum.
                                // Example: edges 300 and 100 mean the minimum comes from 300 and
                                // the maximum from 100.
                                if (axisX.m_bReversed)
                                {
                                    if (!leftConstraint)
                                        axisX.CoordToValue(Math.Max(left, right), out min, false);
                                    if (!rightConstraint)
                                        axisX.CoordToValue(Math.Min(left, right), out max, false);
                                }
                                else
                                {
                                    if (!leftConstraint)
                                        axisX.CoordToValue(Math.Min(left, right), out min, false);
                                    if (!rightConstraint)
                                        axisX.CoordToValue(Math.Max(left, right), out max, false);
                                }

                                // 4996 - made zoom to revert to work.
                                if (max < min)
                                {
                                    double s = max;
                                    max = min;
                                    min = s;
                                }
                            }

                            axisX.DD = min;
                            axisX.ED = max;
                        }
                    }

                    // Zoom Y-Axes.
                    if (axisYLayout == YAxesLayout.Layered && m_listYAxes != null)
                    {
                        // Zoom all Y axes.
                        foreach (AxisY axisY in m_listYAxes)
                        {
                            double min = axisY.m_dMinimum;
                            double max = axisY.m_dMaximum;
                            // Y axes are still written when the zoom is horizontal-only, but they
                            // get their current range.
                            if (rectangleZoomingDirection != RectangleZoomDirection.Horizontal && axisY.m_bZoomingEnabled)
                            {
                                zoomedY = true;
                                // Here the constraints come from bleftReleased and
                                // bmiddleReleased, not from the leftRightConstraint and
                                // upDownConstraint flags used for X axes.
                                bool topConstraint = (bleftReleased && !axisY.m_bReversed) || (bmiddleReleased && axisY.m_bReversed);
                                bool bottomConstraint = (bmiddleReleased && !axisY.m_bReversed) || (bleftReleased && axisY.m_bReversed);

                                // A smaller pixel y maps to the maximum on a normal axis and to
                                // the minimum on a reversed one, matching the Math.Min and
                                // Math.Max choice in each branch.
                                if (axisY.m_bReversed)
                                {
                                    if (!bottomConstraint)
                                        axisY.CoordToValue(Math.Min(top, bottom), out min);
                                    if (!topConstraint)
                                        axisY.CoordToValue(Math.Max(top, bottom), out max);
                                }
                                else
                                {
                                    if (!bottomConstraint)
                                        axisY.CoordToValue(Math.Max(top, bottom), out min);
                                    if (!topConstraint)
                                        axisY.CoordToValue(Math.Min(top, bottom), out max);
                                }

                                // 4996 - made zoom to revert to work.
                                if (max < min)
                                {
                                    double s = max;
                                    max = min;
                                    min = s;
                                }
                            }

                            axisY.DD = min;
                            axisY.ED = max;
                        }
                    }
                    else if (m_listYAxes != null)
                    {
                        // Zoom Axis below mouse coordinate.
                        if (rectangleZoomingDirection == RectangleZoomDirection.Both || rectangleZoomingDirection == RectangleZoomDirection.Vertical)
                        {
                            // Find AxisY.
                            AxisY pickedAxisY = null;
                            int segmentIndex = -1;
                            // Picks the first zoom-enabled axis whose segment contains coordY0. If
                            // none matches, pickedAxisY stays null, min and max stay NaN, and
                            // segmentIndex stays -1.
                            foreach (AxisY axisY in m_listYAxes)
                            {
                                if (axisY.m_bZoomingEnabled)
                                {
                                    float graphLengthCoordTopX;
                                    float graphLengthLengthY;
                                    axisY.GetGraphSegmentTopAndHeight(out graphLengthCoordTopX, out graphLengthLengthY);

                                    if (graphLengthCoordTopX <= coordY0 && coordY0 <= (graphLengthCoordTopX + graphLengthLengthY))
                                    {
                                        pickedAxisY = axisY;
                                        if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
                                        {
                                            // With the limit option, a drag ending at or below the
                                            // segment bottom or at or above its top constrains
                                            // that edge. Example: segment top 100 and height 200,
                                            // coordY1 320 reaches the bottom at 300, so
                                            // bmiddleReleased becomes true.
                                            bmiddleReleased |= graphLengthCoordTopX + graphLengthLengthY <= coordY1;
                                            bleftReleased |= coordY1 <= graphLengthCoordTopX;
                                        }
                                        segmentIndex = axisY.m_iSegmentIndex;
                                        break;
                                    }
                                }
                            }

                            double min = double.NaN;
                            double max = double.NaN;
                            string unitTitle = null;

                            // Zoom picked AxisY.
                            if (pickedAxisY != null)
                            {
                                min = pickedAxisY.m_dMinimum;
                                max = pickedAxisY.m_dMaximum;
                                bool topConstraint = (bleftReleased && !pickedAxisY.m_bReversed) || (bmiddleReleased && pickedAxisY.m_bReversed);
                                bool bottomConstraint = (bmiddleReleased && !pickedAxisY.m_bReversed) || (bleftReleased && pickedAxisY.m_bReversed);

                                if (pickedAxisY.m_bReversed)
                                {
                                    if (!bottomConstraint)
                                        pickedAxisY.CoordToValue(Math.Min(top, bottom), out min);
                                    if (!topConstraint)
                                        pickedAxisY.CoordToValue(Math.Max(top, bottom), out max);
                                }
                                else
                                {
                                    if (!bottomConstraint)
                                        pickedAxisY.CoordToValue(Math.Max(top, bottom), out min);
                                    if (!topConstraint)
                                        pickedAxisY.CoordToValue(Math.Min(top, bottom), out max);
                                }

                                // 4996 - made zoom to revert to work.
                                if (max < min)
                                {
                                    double s = max;
                                    max = min;
                                    min = s;
                                }
                                // 4707 - optional unit linking.
                                if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes)
                                    unitTitle = pickedAxisY.m_units.m_strTitleText;

                                pickedAxisY.DD = min;
                                pickedAxisY.ED = max;
                                zoomedY = true;
                            }
                            // 4707 - optional unit linking.
                            if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes || rectangleZoomingDirection == RectangleZoomDirection.Both)
                            {
                                // Zoom AxisYs in the Back units group.
                                foreach (AxisY axis in m_listYAxes)
                                {
                                    if (!Object.ReferenceEquals(pickedAxisY, axis))
                                    {
                                        if (axis.m_bZoomingEnabled)
                                        {
                                            // Apply constraints.
                                            if (m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes && axis.m_units.m_strTitleText == unitTitle)
                                            {
                                                zoomedY = true;
                                                axis.DD = min;
                                                axis.ED = max;
                                            }
                                            else
                                            {
                                                ODD(axisYLayout, bleftReleased, bmiddleReleased, top, bottom, segmentIndex, axis);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Adjust other AxisYs to match MouseY x-positions.
                                foreach (AxisY axis in m_listYAxes)
                                {
                                    if (!Object.ReferenceEquals(pickedAxisY, axis))
                                    {
                                        ODD(axisYLayout, bleftReleased, bmiddleReleased, top, bottom, segmentIndex, axis);
                                    }
                                }
                            }
                        }
                    }

                    // Apply zooming. if any non-zoomable axis we can't use squaring.
                    if (zoomedX || zoomedY)
                    {
                        // BeginUpdate and EndUpdate bracket the whole application in this branch.
                        // UZB, IAC and the locator refresh run only when SEB is false.
                        B.BeginUpdate(); // 7474

                        ZDD(m_listXAxes, m_listYAxes, true, false); // 8480.
                        
                        if (!SEB)
                        {
                            // QDD gets a copy of each list for a direction that zoomed and null
                            // for one that did not. The last branch is reached only with zoomedY
                            // true.
                            if (zoomedX && zoomedY)
                            {
                                QDD(new List<AxisX>(m_listXAxes), new List<AxisY>(m_listYAxes));
                            }
                            else if (zoomedX && !zoomedY)
                            {
                                QDD(new List<AxisX>(m_listXAxes), null);
                            }
                            else if (!zoomedX)
                            {
                                if (zoomedY)
                                {
                                    QDD(null, new List<AxisY>(m_listYAxes));
                                }
                            }

                            UZB();
                            IAC();
                            // 8985 - Update and recreate auto locators.
                            if (m_autoLabelLocator != null) m_autoLabelLocator.BIC();
                            AED();
                        }

                        B.EndUpdate(); // 7474

                        // Returning here skips the aspect-ratio branch, which the surrounding
                        // if-else already excludes.
                        return;
                    }
                }
                else // AspectRatio != Free. Zoom with same squares.
                {
                    // With a fixed aspect ratio, BED chooses one X and one Y axis and computes
                    // their new ranges. Every other zoom-enabled axis is reset to its current
                    // range.
                    AxisY axisYPicked = null;
                    AxisX axisXPicked = null;

                    // Use specified squaring logic.
                    int coordX0Int = coordX0;
                    int coordX1Int = coordX1;
                    int coordY0Int = coordY0;
                    int coordY1Int = coordY1;
                    // The drag corners are normalised so that ifromX is at most itoX and ifromY is
                    // at most itoY, whichever way the mouse moved.
                    int ifromX = coordX0Int < coordX1Int ? coordX0Int : coordX1Int;
                    int itoX = coordX0Int < coordX1Int ? coordX1Int : coordX0Int;
                    int ifromY = coordY0Int < coordY1Int ? coordY0Int : coordY1Int;
                    int itoY = coordY0Int < coordY1Int ? coordY1Int : coordY0Int;

                    #region Calculations

                    double dMin;
                    double dMax;
                    double dminY;
                    double dmaxY;

                    // The last flag tells BED whether the drag was right-to-left. BED's
                    // dminY/dmaxY are later applied to the picked X axis and dMin/dMax to the
                    // picked Y axis.
                    BED(ifromX, ifromY, itoX, itoY, out dMin, out dMax, out dminY, out dmaxY, coordX1 < coordX0, out axisXPicked, out axisYPicked);

                    // The thresholds are tested on the ranges after squaring, mapped back to
                    // pixels, because BED can widen the dragged rectangle.
                    int zoomedRenderCoordXMin = (int)axisXPicked.ValueToCoord(dminY);
                    int zoomedRenderCoordXMax = (int)axisXPicked.ValueToCoord(dmaxY);
                    int zoomedRenderCoordYMin = (int)axisYPicked.ValueToCoord(dMin);
                    int zoomedRenderCoordYMax = (int)axisYPicked.ValueToCoord(dMax);

                    if (rectangleZoomingDirection == RectangleZoomDirection.Both)
                    {
                        if (Math.Abs(zoomedRenderCoordXMax - zoomedRenderCoordXMin) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX
                            || Math.Abs(zoomedRenderCoordYMax - zoomedRenderCoordYMin) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                        {
                            return;
                        }
                    }
                    else if (rectangleZoomingDirection == RectangleZoomDirection.Horizontal)
                    {
                        if (Math.Abs(zoomedRenderCoordXMax - zoomedRenderCoordXMin) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
                            return;
                    }
                    else // RectangleZoomingDirection.Vertical
                    {
                        if (Math.Abs(zoomedRenderCoordYMax - zoomedRenderCoordYMin) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
                            return;
                    }

                    // Zoom selected axes and disable zoom for non-selected ones.
                    if (axisXPicked.m_bZoomingEnabled)
                    {
                        if (dmaxY < dminY)
                        {
                            axisXPicked.DD = dmaxY;
                            axisXPicked.ED = dminY;
                        }
                        else
                        {
                            axisXPicked.DD = dminY;
                            axisXPicked.ED = dmaxY;
                        }
                    }
                    else
                    {
                        axisXPicked.DD = axisXPicked.m_dMinimum;
                        axisXPicked.ED = axisXPicked.m_dMaximum;
                    }
                    if (axisYPicked.m_bZoomingEnabled)
                    {
                        if (dMin < dMax)
                        {
                            axisYPicked.DD = dMin;
                            axisYPicked.ED = dMax;
                        }
                        else
                        {
                            axisYPicked.DD = dMax;
                            axisYPicked.ED = dMin;
                        }
                    }
                    else
                    {
                        axisYPicked.DD = axisYPicked.m_dMinimum;
                        axisYPicked.ED = axisYPicked.m_dMaximum;
                    }

                    // Other X axes keep their current ranges, and disabled ones are not written at
                    // all, so any target they already held stays as it is.
                    foreach (AxisX axis in m_listXAxes)
                    {
                        if (!Object.ReferenceEquals(axis, axisXPicked))
                        {
                            if (axis.m_bZoomingEnabled)
                            {
                                axis.DD = axis.m_dMinimum;
                                axis.ED = axis.m_dMaximum;
                            }
                        }
                    }

                    foreach (AxisY axis in m_listYAxes)
                    {
                        if (!Object.ReferenceEquals(axis, axisYPicked))
                        {
                            if (axis.m_bZoomingEnabled)
                            {
                                axis.DD = axis.m_dMinimum;
                                axis.ED = axis.m_dMaximum;
                            }
                        }
                    }

                    #endregion Calculations

                    #region Zoom

                    B.BeginUpdate(); // 7474

                    // The same application order as in the free-ratio branch, except that QDD gets
                    // the live lists rather than copies, and both lists are always passed.
                    ZDD(m_listXAxes, m_listYAxes, true, false); // 8480.
                    
                    if (!SEB)
                    {
                        QDD(m_listXAxes, m_listYAxes);

                        UZB();
                        IAC();
                        // 8985 - Update and recreate auto locators.
                        if (m_autoLabelLocator != null)
                            m_autoLabelLocator.BIC();
                        AED();
                    }
                    B.EndUpdate(); // 7474
                    #endregion
                }
            }
        }

        #endregion
    }
    #endregion
}
