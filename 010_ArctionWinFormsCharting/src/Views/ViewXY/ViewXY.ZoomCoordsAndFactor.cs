/*
 * Drives zooming for the X-Y view. ZoomByFactor and ZoomByFactorInternal work out new axis limits
 * from a center pixel and a factor, and stage them in each axis's BWB and CWB before anything is
 * applied. RaiseZooming compares the staged limits with the current ones, can push the changes
 * onto XT, and lets a handler cancel through TT. IMD and RaiseZoomed are called only when nothing
 * is cancelled. GetAspectRatioZoomRange turns a dragged rectangle into axis limits that keep the
 * plot's width-to-height ratio, while the remaining helpers record, reset or map pixels and values
 * against the margins and the sizes read from O.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Is the main view in LightningChart(r) Ultimate X-Y graph, and what 
    /// does all the data visualization in LightningChart(r) Ultimate X-Y graph.
    /// The main component responsible for setting the axes and data sets to a view. 
    /// Applies the layout settings for each axis. Also catches the zoom and pan mouse actions. 
    /// View is also responsible for the X-Y axis layout so that it can consider the axis 
    /// margins and locations as well as data series consideration, so that all the layout is fitted.
    /// </summary>
    public partial class ViewXY : View2D
    {
        /// <summary>
        /// Finds the first X and Y axes that contain both given coordinates.
        /// </summary>
        /// <param name="start">First coordinate in pixels.</param>
        /// <param name="end">Second coordinate in pixels.</param>
        /// <param name="yAxis">Found Y axis, or null.</param>
        /// <param name="xAxis">Found X axis, or null.</param>
        void FindAxesAtCoords(PointFloat start, PointFloat end, ref AxisY yAxis, ref AxisX xAxis)
        {
            // Both outputs are cleared first, so the caller gets null for any direction with no
            // match, including when an axis list is null.
            xAxis = null;
            yAxis = null;

            // Pixel coordinates are truncated toward zero before hit testing, so 10.9 becomes 10.
            int startX = (int)start.X;
            int startY = (int)start.Y;
            int endX = (int)end.X;
            int endY = (int)end.Y;

            foreach (var axis in m_listXAxes ?? new List<AxisX>())
            {
                // An axis qualifies only when IIC accepts both endpoints. The xAxis == null test
                // keeps the first match in list order, so later overlapping axes are ignored.
                if (xAxis == null && axis.IIC(startX, startY) && axis.IIC(endX, endY))
                    xAxis = axis;
            }

            foreach (var axis in m_listYAxes ?? new List<AxisY>())
            {
                // The same first-match rule applies to Y axes, checked apart from the X result, so
                // one output can be null while the other is set.
                if (yAxis == null && axis.IIC(startX, startY) && axis.IIC(endX, endY))
                    yAxis = axis;
            }
        }

        /// <summary>
        /// Stores the last known zoom event coordinates to X-axis.
        /// Coordinates are in pixels.
        /// </summary>
        /// <param name="start">Point where is zooming start.</param>
        /// <param name="stop">Point where is zooming stop.</param>
        /// <param name="axes">Axes list the pixels are stored.</param>
        void StoreZoomCoordsToXAxes(ref PointFloat start, ref PointFloat stop, List<AxisX> axes)
        {
            // PU is raised and JU and KU keep the raw points, so the view holds the latest X-zoom
            // coordinates next to each axis's copy. ResetZoomCoords clears PU again.
            PU = true;
            JU = start;
            KU = stop;
            // Unlike the Y variant, axes is iterated without an empty-list substitute, so callers
            // pass a non-null list.
            foreach (var axis in axes)
                axis.TLE(start, stop);
        }

        /// <summary>
        /// Stores the last known zoom event coordinates to Y-axis.
        /// Coordinates are in pixels.
        /// </summary>
        /// <param name="start">Point where is zooming start.</param>
        /// <param name="stop">Point where is zooming stop.</param>
        /// <param name="axes">Axes list the pixels are stored.</param>
        void StoreZoomCoordsToYAxes(ref PointFloat start, ref PointFloat stop, List<AxisY> axes)
        {
            // Mirrors the X variant using QU, LU and MU. A null axis list is tolerated and stores
            // nothing on axes.
            QU = true;
            LU = start;
            MU = stop;
            foreach (var axis in axes ?? new List<AxisY>())
                axis.TLE(start, stop);
        }

        /// <summary>
        /// Resets start and end points from all the X and Y axes.
        /// </summary>
        internal void ResetZoomCoords()
        {
            // Every X and Y axis gets SMD, whether or not it took part in the zoom. Null lists are
            // skipped.
            foreach (var xAxis in m_listXAxes ?? new List<AxisX>())
                xAxis.SMD();

            foreach (var yAxis in m_listYAxes ?? new List<AxisY>())
                yAxis.SMD();

            // Both flags raised by the Store methods are cleared after the axes, so view and axes
            // end in the same reset state.
            PU = false;
            QU = false;
        }

        /// <summary>
        /// Raises the before zooming event with the changed axis ranges.
        /// Saves the ranges to the zoom stack when needed.
        /// </summary>
        /// <param name="xAxes">Axes to update.</param>
        /// <param name="yAxes">Axes to update.</param>
        /// <param name="saveForRightToLeftZooming">Saves previous range to a stack.</param>
        /// <param name="byWheel">Specifies if user has used wheel or mouse actions.</param>
        void RaiseZooming(IList<AxisX> xAxes, IList<AxisY> yAxes, bool saveForRightToLeftZooming, bool byWheel)
        {
            // Both lists are dereferenced for their counts, so non-null lists are expected here.
            int xAxisCount = xAxes.Count;
            int yAxisCount = yAxes.Count;

            // Create lists of new ranges.
            var xRanges = new List<RangeChangeInfo>(xAxisCount);
            var yRanges = new List<RangeChangeInfo>(yAxisCount);

            for (int i = 0; i < xAxisCount; i++)
            {
                AxisX axis = xAxes[i];

                // Only zoom-enabled axes whose staged BWB or CWB differ from the current
                // m_dMinimum or m_dMaximum are reported, so an axis staged to its own range
                // produces no entry. For example, staged 10..60 against current 0..100 yields one
                // entry with old 0..100 and new 10..60.
                if (axis.m_bZoomingEnabled)
                {
                    if ((axis.BWB != axis.m_dMinimum) || (axis.CWB != axis.m_dMaximum))
                    {
                        var r = new RangeChangeInfo
                        {
                            Axis = axis,
                            NewMin = axis.BWB,
                            NewMax = axis.CWB,
                            OldMin = axis.m_dMinimum,
                            OldMax = axis.m_dMaximum
                        };

                        xRanges.Add(r);
                    }
                }
            }

            // Y axes go through the same filter into their own list.
            for (int i = 0; i < yAxisCount; i++)
            {
                AxisY axis = yAxes[i];

                if (axis.m_bZoomingEnabled)
                {
                    if ((axis.BWB != axis.m_dMinimum) || (axis.CWB != axis.m_dMaximum))
                    {
                        var r = new RangeChangeInfo
                        {
                            Axis = axis,
                            NewMin = axis.BWB,
                            NewMax = axis.CWB,
                            OldMin = axis.m_dMinimum,
                            OldMax = axis.m_dMaximum
                        };

                        yRanges.Add(r);
                    }
                }
            }

            // When right-to-left zooming is set to pop from the zoom stack and the caller asks for
            // saving, the X and Y changes are merged, X first, into one entry pushed on XT. The
            // push happens before the event fires, whatever Cancel value a handler later returns.
            if ((m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack) && saveForRightToLeftZooming)
            {
                var tmp = new List<RangeChangeInfo>(xRanges.Count + yRanges.Count);

                tmp.AddRange(xRanges);
                tmp.AddRange(yRanges);

                XT.Push(tmp);
            }

            // UT is set and TT cleared before any handler runs. With no subscriber, TT stays false
            // and ZoomByFactorInternal goes on with the zoom.
            UT = true;
            TT = false;

            // Fire before zooming event
            if (SU != null)
            {
                var args = new BeforeZoomingXYEventArgs
                {
                    ByWheel = byWheel,
                    Cancel = TT,
                    XRanges = xRanges,
                    YRanges = yRanges
                };

                SU(this, args);

                // TT takes the handler's Cancel value. The caller reads it right after this
                // returns to decide whether IMD and RaiseZoomed run.
                TT = args.Cancel;
            }
        }

        /// <summary>
        /// Raises the zoomed event. Collects the ranges of all the zoomable axes.
        /// </summary>
        void RaiseZoomed()
        {
            // UT is set unconditionally. It is overwritten from CancelRendering only when a
            // handler subscribes to UU.
            UT = true;

            if (UU != null)
            {
                // Unlike RaiseZooming, this reports every zoom-enabled axis, changed or not, using
                // the current m_dMinimum and m_dMaximum rather than staged values.
                int nX = (m_listXAxes != null) ? m_listXAxes.Count : 0;
                int nY = (m_listYAxes != null) ? m_listYAxes.Count : 0;

                var xRanges = new List<RangeInfo>(nX);
                var yRanges = new List<RangeInfo>(nY);

                for (int i = 0; i < nX; i++)
                {
                    AxisX axis = m_listXAxes[i];

                    if (axis.m_bZoomingEnabled)
                    {
                        var r = new RangeInfo
                        {
                            Axis = axis,
                            CurrentMin = axis.m_dMinimum,
                            CurrentMax = axis.m_dMaximum
                        };

                        xRanges.Add(r);
                    }
                }

                for (int i = 0; i < nY; i++)
                {
                    AxisY axis = m_listYAxes[i];

                    if (axis.m_bZoomingEnabled)
                    {
                        var r = new RangeInfo
                        {
                            Axis = axis,
                            CurrentMin = axis.m_dMinimum,
                            CurrentMax = axis.m_dMaximum
                        };

                        yRanges.Add(r);
                    }
                }

                var args = new ZoomedXYEventArgs
                {
                    XRanges = xRanges,
                    YRanges = yRanges
                };

                UU(this, args);

                // A handler that sets CancelRendering leaves UT false.
                UT = !args.CancelRendering;
            }
        }

        /// <summary>
        /// Sets the aspect ratio of the axes ranges when rectangle zoom is used.
        /// </summary>
        /// <param name="startX">Starting X value in pixels.</param>
        /// <param name="startY">Starting Y value in pixels.</param>
        /// <param name="stopX">Ending X value in pixels.</param>
        /// <param name="stopY">Ending Y value in pixels.</param>
        /// <param name="minY">Minimum range for Y graph value.</param>
        /// <param name="maxY">Maximum range for Y graph value.</param>
        /// <param name="minX">Minimum range for X graph value.</param>
        /// <param name="maxX">Maximum range for X graph value.</param>
        /// <param name="preserveZoomOrigins">Not used.</param>
        /// <param name="xAxis">X axis assigned for aspect ratio in <see cref="m_zoomPanOptions"/>.</param>
        /// <param name="yAxis">Y axis assigned for aspect ratio in <see cref="m_zoomPanOptions"/>.</param>
        void GetAspectRatioZoomRange(int startX, int startY, int stopX, int stopY,
                        out double minY, out double maxY, out double minX, out double maxX,
                        bool preserveZoomOrigins, out AxisX xAxis, out AxisY yAxis)
        {
            // The axes come from the indices set on the aspect-ratio options. A null list gives a
            // null axis and the zero-range exit below.
            xAxis = (m_listXAxes != null) ? m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex] : null;
            yAxis = (m_listYAxes != null) ? m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex] : null;

            if (xAxis == null || yAxis == null)
            {
                // All four outputs are zero when either axis is missing, and the null axis output
                // lets callers detect it.
                minY = 0.0d;
                maxY = 0.0d;
                minX = 0.0d;
                maxX = 0.0d;
                return;
            }

            // Forces a span of at least two pixels: startX 100 with stopX 100 or 101 becomes stopX
            // 102, so neither span is zero when the ratio is applied.
            if (stopX - 1 <= startX)
                stopX = startX + 2;

            if (stopY - 1 <= startY)
                stopY = startY + 2;

            // AHD runs before the sizes of O are read. Its result is not used here.
            AHD();

            var rectangleZoomMode = m_zoomPanOptions.m_rectangleZoomMode;

            bool limitToGraph = m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph;

            // The plot area is the size read from O minus the margins and two more pixels, and its
            // ratio is the shape the zoom rectangle must keep. For example, 804 by 404 with zero
            // margins gives 800 by 400, a ratio of 2.
            double currentWidth = (O.au - m_iMarginLeft - m_iMarginRight - 2);
            double currentHeight = (O.at - m_iMarginTop - m_iMarginBottom - 2);

            double currentRatio = currentWidth / currentHeight;

            // Spans are taken after the two-pixel minimum, so both are at least 2.
            double deltaX = stopX - startX;
            double deltaY = stopY - startY;

            /// User defined zoom origins affects how rectangle zoom
            /// literally performs.
            if (m_zoomPanOptions.DOD())
            {
                // When DOD is true, the X span is rebuilt around the zoom origin unless only the Y
                // origin is used. The rectangle becomes twice the distance from the origin pixel
                // to OT.J, ending at whichever of the two lies further right. For example, origin
                // pixel 300 and OT.J.X 250 give stopX 300, diff 50, startX 200 and deltaX 100.
                if (rectangleZoomMode != RectangleZoomMode.AboutYAxisZoomOrigin)
                {
                    float originCoordX = xAxis.XMD(xAxis.m_dZoomOrigin, false);

                    if (originCoordX < OT.J.X)
                        stopX = (int)OT.J.X;
                    else
                        stopX = (int)originCoordX;


                    int diff = (int)(originCoordX - OT.J.X);
                    if (diff < 0)
                        diff = -diff;

                    startX = stopX - 2 * diff;
                    deltaX = stopX - startX;
                }

                // The Y span is rebuilt the same way from the Y origin pixel and OT.J.Y, unless
                // only the X origin is used.
                if (rectangleZoomMode != RectangleZoomMode.AboutXAxisZoomOrigin)
                {
                    float originCoord = yAxis.XMD(yAxis.m_dZoomOrigin);
                    if (originCoord < OT.J.Y)
                        stopY = (int)OT.J.Y;
                    else
                        stopY = (int)originCoord;


                    int diff = (int)(OT.J.Y - originCoord);
                    if (diff < 0)
                        diff = -diff;

                    startY = stopY - 2 * diff;
                    deltaY = stopY - startY;
                }
            }

            // Grows the smaller span until deltaX / deltaY equals currentRatio; it never shrinks
            // one. With ratio 2, a drag of 100 by 80 becomes 160 by 80, while 200 by 80 becomes
            // 200 by 100.
            if (deltaX < deltaY * currentRatio)
                deltaX = deltaY * currentRatio;
            else
                deltaY = deltaX / currentRatio;

            // When the zoom must stay inside the graph, an oversized span is scaled down to fit
            // and the other span is scaled by the same multiplier, so the ratio holds. For
            // example, width 800 with deltaX 1000 gives multiplier 0.8, so deltaY 500 becomes 400.
            if (limitToGraph)
            {
                if (currentWidth < deltaX)
                {
                    double multiplier = ((double)currentWidth / deltaX);
                    deltaX = currentWidth;

                    deltaY = deltaY * multiplier;
                }

                // Height is checked after width, using the possibly reduced deltaY, so both limits
                // hold when this block ends.
                if (currentHeight < deltaY)
                {
                    double multiplier = ((double)currentHeight / deltaY);
                    deltaY = currentHeight;
                    deltaX = deltaX * multiplier;
                }
            }

            /// Based on the given restrictions, this code takes the final values 
            /// and finds the new zoom window values. Assigns those new values, so they can be
            /// then used to set the axis min and max values.
            switch (rectangleZoomMode)
            {
                // Free rectangle modes anchor at OT.I and extend deltaX and deltaY toward OT.J, so
                // the corner where the drag began stays fixed. Spans are truncated to int here.
                case RectangleZoomMode.Horizontal:
                case RectangleZoomMode.Vertical:
                case RectangleZoomMode.HorizontalAndVertical:
                    if (OT.I.X < OT.J.X)
                    {
                        startX = (int)OT.I.X;
                        stopX = startX + (int)deltaX;
                    }
                    else
                    {
                        stopX = (int)OT.I.X;
                        startX = stopX - (int)deltaX;
                    }

                    if (OT.I.Y < OT.J.Y)
                    {
                        startY = (int)OT.I.Y;
                        stopY = startY + (int)deltaY;
                    }
                    else
                    {
                        stopY = (int)OT.I.Y;
                        startY = stopY - (int)deltaY;
                    }
                    break;

                // X is centered on the X zoom origin pixel, while Y keeps the OT.I anchor and the
                // direction rule of the free modes.
                case RectangleZoomMode.AboutXAxisZoomOrigin:
                    startX = (int)(xAxis.XMD(xAxis.m_dZoomOrigin, false) - deltaX / 2.0d);
                    stopX = startX + (int)deltaX;

                    if (OT.J.Y < OT.I.Y)
                    {
                        stopY = (int)OT.I.Y;
                        startY = stopY - (int)deltaY;
                    }
                    else
                    {
                        startY = (int)OT.I.Y;
                        stopY = startY + (int)deltaY;
                    }
                    break;

                // Y is centered on the Y zoom origin pixel, and X follows the OT.I anchor.
                case RectangleZoomMode.AboutYAxisZoomOrigin:
                    startY = (int)(yAxis.XMD(yAxis.m_dZoomOrigin) - deltaY / 2.0d);
                    stopY = startY + (int)deltaY;

                    if (OT.J.X < OT.I.X)
                    {
                        stopX = (int)OT.I.X;
                        startX = stopX - (int)deltaX;
                    }
                    else
                    {
                        startX = (int)OT.I.X;
                        stopX = startX + (int)deltaX;
                    }
                    break;

                // Both directions are centered on their zoom origins, so the drag points affected
                // only the spans.
                case RectangleZoomMode.AboutXYZoomOrigin:
                    startX = (int)(xAxis.XMD(xAxis.m_dZoomOrigin, false) - deltaX / 2.0d);
                    stopX = startX + (int)deltaX;
                    startY = (int)(yAxis.XMD(yAxis.m_dZoomOrigin) - deltaY / 2.0d);
                    stopY = startY + (int)deltaY;
                    break;
            }

            // The rectangle is slid back inside the margins without resizing: an edge that crosses
            // is clamped and the opposite edge moved by the same span. The right and bottom clamps
            // run after the left and top ones.
            if (limitToGraph)
            {
                if (startX < m_iMarginLeft - 1)
                {
                    startX = m_iMarginLeft - 1;
                    stopX = startX + (int)deltaX;
                }

                if (startY < m_iMarginTop + 1)
                {
                    startY = m_iMarginTop + 1;
                    stopY = startY + (int)deltaY;
                }

                if (O.au - m_iMarginRight - 1 < stopX)
                {
                    stopX = O.au - m_iMarginRight - 1;
                    startX = stopX - (int)deltaX;
                }

                if (O.at - m_iMarginBottom - 1 < stopY)
                {
                    stopY = O.at - m_iMarginBottom - 1;
                    startY = stopY - (int)deltaY;
                }
            }

            /// Calculates the final min and max axis ranges based on the zoom rectangle values.
            xAxis.MLE(startX, out minX, false);
            // Each axis reads only its own direction: X from startX and stopX, Y from startY and
            // stopY.
            yAxis.MLE(startY, out minY);
            xAxis.MLE(stopX, out maxX, false);
            yAxis.MLE(stopY, out maxY);
        }

        /// <summary>
        /// Updates <see cref="WT"/> and <see cref="ZT"/>, when margins are changed.
        /// </summary>
        protected override void HandleMarginsChanged()
        {
            // Base margin handling runs first, then WT and ZT are rebuilt. ZoomByFactorInternal
            // reads WT to find the Y segment under the zoom center.
            base.HandleMarginsChanged();
            WT = GetGraphSegmentInfo();
            ZT = ExtensionsClass.RC(AHD());
        }

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// Zooms in and out the graph by factor.
        /// </summary>
        /// <param name="zoomCenterCoord">Center point of the zoom</param>
        /// <param name="zoomFactor">The amount of zoom.</param>
        /// <param name="zoomX">Tells if X has zoom on it.</param>
        /// <param name="zoomY">Tells if Y has zoom on it.</param>
        /// <param name="UseDIP">Tells if the center point is given in device independent pixels.</param>
        [Description("Zooms in by factor.")]
        public void ZoomByFactor(PointInt zoomCenterCoord, double zoomFactor, bool zoomX, bool zoomY, bool UseDIP = true)
        {
            // When ExtensionsClass.SB returns true for O, O.MLC runs before any coordinate is
            // scaled.
            if (ExtensionsClass.SB(O, false))
                O.MLC();

            if (UseDIP)
            {
                // DIP input is scaled by O.FF horizontally and O.GF vertically, then truncated.
                // For example, X 100 with O.FF 1.5 becomes 150.
                zoomCenterCoord.X = (int)(zoomCenterCoord.X * O.FF);
                zoomCenterCoord.Y = (int)(zoomCenterCoord.Y * O.GF);
            }

            // Public calls never exceed coercion and are never flagged as wheel zooms. In stacked
            // or segmented layouts with several Y axes, every Y axis therefore zooms about its own
            // midpoint.
            ZoomByFactorInternal(zoomCenterCoord, zoomFactor, zoomX, zoomY, false, false);
            // YE.I and MMD are applied after the internal call, replacing the YE.H state it sets
            // on success.
            ZoomPanState = YE.I;

            MMD();
        }

        /// <summary>
        /// Zooms in and out the graph by factor.
        /// </summary>
        /// <param name="zoomCenterCoordinateInPixels">Center point of the zoom</param>
        /// <param name="zoomFactor">The amount of zoom.</param>
        /// <param name="zoomX">Tells if X has zoom on it.</param>
        /// <param name="zoomY">Tells if Y has zoom on it.</param>
        /// <param name="exceedCoercion">Tells if Y axes are zoomed by segment also when there are many of them.</param>
        /// <param name="byWheel">Specifies if user has used wheel.</param>
        internal void ZoomByFactorInternal(PointInt zoomCenterCoordinateInPixels, double zoomFactor, bool zoomX, bool zoomY, bool exceedCoercion, bool byWheel)
        {
            // lineWidth takes one pixel off the right distance, the bottom distance and the
            // segment height used below.
            int lineWidth = 1;
            int zoomCenterCoordX = zoomCenterCoordinateInPixels.X;
            int zoomCenterCoordY = zoomCenterCoordinateInPixels.Y;

            // Without O nothing is measured, and OMD is not called either.
            if (O == null)
                return;

            // OMD runs with both axis lists before the inside-margins check, so it is called even
            // when the center lies outside the graph and nothing zooms.
            OMD(m_listXAxes, m_listYAxes);

            /// zoom when mouse is inside graph's margined area
            if (zoomCenterCoordinateInPixels.X > m_iMarginLeft
                && zoomCenterCoordX < O.au - m_iMarginRight
                && zoomCenterCoordY > m_iMarginTop
                && zoomCenterCoordY < O.at - m_iMarginBottom
                )
            {
                // Zooming happens only for a center strictly inside the margins. Factors below
                // 0.001 are raised to it, which caps a zoom-out at 1000 times the range. A factor
                // above 1 narrows the range and one below 1 widens it.
                if (zoomFactor < 0.001)
                    zoomFactor = 0.001;
                
                bool containerAcquired;
                // O.DG is incremented under the O.TE lock here and decremented under the same lock
                // at the end, bracketing all axis changes and both events.
                lock (O.TE)
                {
                    O.DG++;
                }
                containerAcquired = true;

                // adapt x min and max
                if (zoomX)
                {
                    // Every zoom-enabled X axis is visited, and DME then decides whether the
                    // center applies to it.
                    foreach (var axis in m_listXAxes ?? new List<AxisX>())
                    {
                        if (axis.m_bZoomingEnabled)
                        {
                            // Backup current values for left right zooming.
                            axis.BWB = axis.m_dMinimum;
                            // Staging starts from the current range, so an axis that is not
                            // changed below is reported by RaiseZooming as unchanged.
                            axis.CWB = axis.m_dMaximum;

                            global::A.FE axisRect = axis.DME(zoomCenterCoordX, zoomCenterCoordY);
                            // The axis zooms only when DME returns an FE that FE.M does not match
                            // against null.
                            if (!global::A.FE.M(axisRect, null))
                            {
                                double minCoord, maxCoord;
                                if (axis.m_scaleType == AxisScaleType.Linear)
                                {
                                    // linear axis zooming
                                    double newCursorCoordValue = 0.0d;
                                    // MLE gives the axis value under the center pixel. A NaN
                                    // result skips the axis and leaves its staged range equal to
                                    // the current one.
                                    axis.MLE(zoomCenterCoordX, out newCursorCoordValue, false);

                                    if (!Double.IsNaN(newCursorCoordValue))
                                    {
                                        // currentWidth spans from O.az to O.aw - O.ba and is split
                                        // into xLeft and xRight at the center, with xRight losing
                                        // lineWidth.
                                        int currentWidth = O.aw - O.az - O.ba;
                                        int xLeft = zoomCenterCoordX - O.az;
                                        int xRight = O.aw - O.ba - zoomCenterCoordX - lineWidth;

                                        // When KLE is true, the new edges are found in pixels. The
                                        // width divided by the factor is split in the same
                                        // left/right proportion, and HME maps each edge pixel to a
                                        // value. For example, width 500, xLeft 100, factor 2 and
                                        // center 100 give a new span of 250 pixels and a left edge
                                        // at 100 - 250*100/500 = 50.
                                        if (axis.KLE())
                                        {
                                            double zoomCenterCoordInLinearValue = 1.0 / zoomFactor * currentWidth;

                                            int screenLeftAreaInPixels = (int)(zoomCenterCoordX - zoomCenterCoordInLinearValue * xLeft / currentWidth);
                                            int screenRightAreaInPixels = (int)(zoomCenterCoordX + zoomCenterCoordInLinearValue * xRight / currentWidth);

                                            double newMinimumValue = axis.HME(screenLeftAreaInPixels);
                                            double newMaximumValue = axis.HME(screenRightAreaInPixels);
                                            if (!Double.IsNaN(newMinimumValue) && !Double.IsNaN(newMaximumValue))
                                            {
                                                // The edges are ordered so BWB is the smaller value,
                                                // whatever order HME returns. A NaN edge leaves the
                                                // staged range unchanged.
                                                if (newMinimumValue < newMaximumValue)
                                                {
                                                    axis.BWB = newMinimumValue;
                                                    axis.CWB = newMaximumValue;
                                                }
                                                else
                                                {
                                                    axis.BWB = newMaximumValue;
                                                    axis.CWB = newMinimumValue;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // standard code for linear axis
                                            double valueRange = axis.m_dMaximum - axis.m_dMinimum;
                                            // valueRangeHalf holds range / factor, the whole new
                                            // span, divided between the two sides in proportion to
                                            // pixel distance so the value under the cursor stays
                                            // put. For example, range 0..100, factor 2, cursor
                                            // value 20, width 500, xLeft 100 and xRight 399 give
                                            // limits 20 - 50*100/500 = 10 and 20 + 50*399/500 =
                                            // 59.9.
                                            double valueRangeHalf = 1.0 / zoomFactor * valueRange;

                                            // Reversed axes swap xLeft and xRight, so the left
                                            // pixel distance sizes the part above the cursor
                                            // value.
                                            if (axis.m_bReversed == false)
                                            {
                                                axis.BWB = newCursorCoordValue - valueRangeHalf * xLeft / currentWidth;
                                                axis.CWB = newCursorCoordValue + valueRangeHalf * xRight / currentWidth;
                                            }
                                            else
                                            {
                                                axis.BWB = newCursorCoordValue - valueRangeHalf * xRight / currentWidth;
                                                axis.CWB = newCursorCoordValue + valueRangeHalf * xLeft / currentWidth;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-linear scales are zoomed in pixel space: the distances
                                    // from the center to each edge shrink by the factor, and MLE
                                    // converts the new edge pixels to values. For example, 200
                                    // pixels to the left with factor 4 puts the edge 50 pixels
                                    // left of the center.
                                    int currentPosXToLeft = zoomCenterCoordX - O.az;
                                    int currentPosXToRight = O.aw - O.ba - zoomCenterCoordX;

                                    double xLeft = 1.0 / zoomFactor * currentPosXToLeft;
                                    double xRight = 1.0 / zoomFactor * currentPosXToRight;

                                    axis.MLE(zoomCenterCoordX - (int)xLeft, out minCoord, false);
                                    axis.MLE(zoomCenterCoordX + (int)xRight, out maxCoord, false);

                                    if (!Double.IsNaN(minCoord) && !Double.IsNaN(maxCoord))
                                    {
                                        // On a reversed axis the left pixel gives the larger
                                        // value, so the pair is swapped to keep BWB the minimum. A
                                        // NaN from either edge leaves the staged range alone.
                                        if (!axis.m_bReversed)
                                        {
                                            axis.BWB = minCoord;
                                            axis.CWB = maxCoord;
                                        }
                                        else
                                        {
                                            axis.BWB = maxCoord;
                                            axis.CWB = minCoord;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // adapt y min and max
                if (zoomY)
                {
                    // allAxesZoomed decides whether the per-segment path below still runs.
                    bool allAxesZoomed = false;

                    // Holding Alt, when m_bAltEnabled allows it, skips the equal zoom and forces
                    // the per-segment path.
                    if (!(m_zoomPanOptions.m_bAltEnabled && (O.DQC() & Keys.Alt) != 0))
                    {
                        if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked
                            || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                        {
                            // Equal zoom applies only to stacked or segmented layouts with more
                            // than one Y axis, and only when coercion is not exceeded.
                            // ZoomByFactor always qualifies, but a caller passing exceedCoercion
                            // true does not.
                            if (!exceedCoercion && (m_listYAxes != null ? m_listYAxes.Count : 0) > 1)
                            {
                                // coercing is not exceeded and graph has many axes
                                foreach (var axis in m_listYAxes ?? new List<AxisY>())
                                {
                                    if (axis.m_bZoomingEnabled)
                                    {
                                        if (axis.m_scaleType == AxisScaleType.Linear)
                                        {
                                            // Equally zoom all YAxes

                                            double currentRange = (axis.m_dMinimum + axis.m_dMaximum) / 2.0;
                                            // Each enabled linear Y axis keeps its own midpoint,
                                            // held in currentRange, and shrinks its span by the
                                            // factor, ignoring the cursor. For example, 0..100
                                            // with factor 2 becomes 25..75.
                                            double overallSize = (axis.m_dMaximum - axis.m_dMinimum) / zoomFactor / 2d;

                                            axis.BWB = currentRange - overallSize;
                                            axis.CWB = currentRange + overallSize;
                                        }
                                        else
                                        {
                                            // logarithmic axis needs special care because scroll wheel zooming must work in
                                            // same way as linear axis zooming.

                                            float coordMin = axis.ValueToCoord(axis.m_dMinimum, true);
                                            // Both limits are taken to pixels with ValueToCoord,
                                            // the pixel span is shrunk about its middle by the
                                            // factor, and CoordToValue brings the new edges back
                                            // to values.
                                            float coordMax = axis.ValueToCoord(axis.m_dMaximum, true);

                                            float coordMiddle = (coordMin + coordMax) / 2.0f;
                                            float deltaCoordHalf = (float)(Math.Abs(coordMax - coordMin) / 2.0f / zoomFactor);

                                            // The minimum takes the larger pixel on a reversed
                                            // axis and the smaller one otherwise, matching how
                                            // each mapping orders pixels against values.
                                            if (axis.m_bReversed)
                                            {
                                                coordMin = coordMiddle - deltaCoordHalf;
                                                coordMax = coordMiddle + deltaCoordHalf;
                                            }
                                            else
                                            {
                                                coordMin = coordMiddle + deltaCoordHalf;
                                                coordMax = coordMiddle - deltaCoordHalf;
                                            }

                                            double newMinimumValue;
                                            axis.CoordToValue(coordMin, out newMinimumValue, true);

                                            double newMaximumValue;
                                            axis.CoordToValue(coordMax, out newMaximumValue, true);

                                            axis.BWB = newMinimumValue;
                                            axis.CWB = newMaximumValue;
                                        }
                                    }
                                }

                                // Set whenever the equal-zoom loop ran, even if no axis in it had
                                // zooming enabled.
                                allAxesZoomed = true;
                            }
                        }
                    }

                    // Otherwise only the Y axes of the segment containing the center are zoomed,
                    // with WT supplying the segment bounds. Bounds are inclusive, so a center
                    // exactly on a shared boundary matches both neighbouring segments.
                    if (!allAxesZoomed)
                    {
                        // zoom the Y axes of the segment under the zoom center
                        GraphSegmentInfo segmentInfo = WT;
                        for (int i = 0; i < segmentInfo.SegmentCount; i++)
                        {
                            float segmentTop = segmentInfo.SegmentTops[i];
                            float segmentHeight = segmentInfo.SegmentBottoms[i] - segmentTop;

                            if (zoomCenterCoordY >= segmentTop && zoomCenterCoordY <= segmentInfo.SegmentBottoms[i])
                            {
                                IList<AxisY> yAxes = GetYAxesInSegment(i);
                                
                                foreach (var axis in yAxes ?? new List<AxisY>())
                                {
                                    if (axis.m_bZoomingEnabled)
                                    {
                                        if (axis.m_scaleType == AxisScaleType.Linear)
                                        {
                                            // Linear axes keep the cursor value fixed: the new
                                            // span range / factor is split by yTop, the distance
                                            // to the segment bottom, and yBottom, the distance to
                                            // its top, over segmentHeight - lineWidth. For
                                            // example, top 0, height 101, cursor 25, range 0..100,
                                            // factor 2 and a QJE value of 75 give BWB = 75 -
                                            // 50*75/100 = 37.5 and CWB = 75 + 50*25/100 = 87.5.
                                            double currentCursorScaleValue = (double)axis.QJE(zoomCenterCoordY, segmentTop, segmentHeight);
                                            double valueRange = axis.m_dMaximum - axis.m_dMinimum;
                                            double valueRangeHalf = (double)1.0 / zoomFactor * valueRange;

                                            double yBottom = (double)(zoomCenterCoordY - segmentTop);
                                            double yTop = segmentTop + (segmentHeight - lineWidth) - zoomCenterCoordY;

                                            // Reversed axes swap the two distances, as reversed X
                                            // axes do.
                                            if (axis.m_bReversed == false)
                                            {
                                                axis.BWB = currentCursorScaleValue - valueRangeHalf * (double)yTop / ((double)segmentHeight - lineWidth);
                                                axis.CWB = currentCursorScaleValue + valueRangeHalf * (double)yBottom / ((double)segmentHeight - lineWidth);
                                            }
                                            else
                                            {
                                                axis.BWB = currentCursorScaleValue - valueRangeHalf * (double)yBottom / ((double)segmentHeight - lineWidth);
                                                axis.CWB = currentCursorScaleValue + valueRangeHalf * (double)yTop / ((double)segmentHeight - lineWidth);
                                            }
                                        }
                                        else
                                        {
                                            // For other scales, the distances to the segment's top
                                            // and bottom shrink by the factor in pixels, and QJE
                                            // converts the two edge pixels.
                                            axis.QJE(zoomCenterCoordY, segmentTop, segmentHeight);

                                            double yBottom = (double)(zoomCenterCoordY - segmentTop);
                                            double yTop = segmentTop + (segmentHeight - lineWidth) - zoomCenterCoordY;

                                            double yBottomZoomNew = 1.0 / zoomFactor * yBottom;
                                            double yTopZoomNew = 1.0 / zoomFactor * yTop;

                                            double min = axis.QJE((float)(zoomCenterCoordY - yBottomZoomNew), segmentTop, segmentHeight);
                                            double max = axis.QJE((float)(zoomCenterCoordY + yTopZoomNew), segmentTop, segmentHeight);
                                            // On a non-reversed axis the upper pixel yields the
                                            // larger value, so max, taken from the lower pixel,
                                            // becomes BWB. The reversed case keeps the order.
                                            if (!axis.m_bReversed)
                                            {
                                                axis.BWB = max;
                                                axis.CWB = min;
                                            }
                                            else
                                            {
                                                axis.BWB = min;
                                                axis.CWB = max;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (containerAcquired)
                {
                    // The lists are copied before RaiseZooming, so handlers get snapshots rather
                    // than the view's own lists. Passing true lets the change be pushed for
                    // right-to-left zooming when that option is set.
                    RaiseZooming(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null, true, byWheel);

                    // IMD and RaiseZoomed run only if no handler set Cancel. Otherwise the staged
                    // BWB and CWB are left as they are.
                    if (!TT)
                    {
                        IMD(m_listXAxes, m_listYAxes);
                        RaiseZoomed();
                    }

                    // The label locator's DID runs whether or not the zoom was cancelled.
                    if (m_autoLabelLocator != null)
                        m_autoLabelLocator.DID();

                    // ZoomPanState becomes YE.H here, and ZoomByFactor then overwrites it with
                    // YE.I.
                    ZoomPanState = YE.H;
                }

                lock (O.TE)
                {
                    // Balances the increment made under the same lock before any axis was staged.
                    O.DG--;
                }
            }
        }

        /// <summary>
        /// User presses mouse wheel and pan event.
        /// </summary>
        internal override void AGC()
        {
            // Base AGC runs first, then ZoomPanState is set to YE.A.
            base.AGC();

            ZoomPanState = YE.A;
        }
        #endregion

        /// <summary>
        /// Converts an axis value pair to screen pixels.
        /// </summary>
        internal PointFloat ValueToScreenCoord(double xAxisXInPixels, double yAxisYInPixels, float orthoPosX, float orthoPosY, double minX, double maxX, AxisX xAxis, AxisY yAxis)
        {
            // Without O, a point with both coordinates NaN is returned.
            if (O == null)
                return new PointFloat(float.NaN, float.NaN);

            PointFloat point = new PointFloat();
            // Multipliers stay 0 when a range is empty, so every value maps to the start edge
            // instead of dividing by zero.
            double pointsMultiplierX = 0.0;
            double pointsMultiplierY = 0.0;

            // Linear X uses the minX..maxX arguments, not the axis's own limits, across the width
            // read from O less both margins and one pixel. For example, width 501, margins of 50
            // each and range 0..100 give 4 pixels per unit, so 25 maps to 150, or to 501 - 50 -
            // 100 = 351 when reversed.
            if (xAxis.m_scaleType == AxisScaleType.Linear)
            {
                if (maxX - minX != 0.0)
                    pointsMultiplierX = ((double)O.au - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);

                if (xAxis.m_bReversed)
                    point.X = O.au - (float)m_iMarginRight - (float)((xAxisXInPixels - minX) * pointsMultiplierX);
                else
                    point.X = m_iMarginLeft + (float)((xAxisXInPixels - minX) * pointsMultiplierX);
            }
            else // logarithmic
            {
                // Logarithmic X applies SIE to the value and to both limits, then interpolates
                // linearly between the transformed limits.
                double minXLog = xAxis.SIE(minX);
                double maxXLog = xAxis.SIE(maxX);

                float xValueLog = (float)((xAxis.SIE(xAxisXInPixels) - minXLog) * (O.au - 1 - m_iMarginLeft - m_iMarginRight) / (maxXLog - minXLog));

                if (xAxis.m_bReversed)
                    point.X = O.au - (float)m_iMarginRight - xValueLog;
                else
                    point.X = m_iMarginLeft + xValueLog;
            }
            
            // Y uses the axis's own m_dMinimum and m_dMaximum, with orthoPosX as the top pixel and
            // orthoPosY as the height. Non-reversed puts the minimum at orthoPosX + orthoPosY - 1
            // and reversed puts it at orthoPosX. For example, top 10, height 201 and range 0..100
            // map 25 to 10 + 200 - 50 = 160.
            if (yAxis.m_scaleType == AxisScaleType.Linear)
            {
                if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
                    pointsMultiplierY = ((double)orthoPosY - 1.0f) / (yAxis.m_dMaximum - yAxis.m_dMinimum);

                if (yAxis.m_bReversed)
                    point.Y = orthoPosX - (float)((yAxisYInPixels - yAxis.m_dMinimum) * -pointsMultiplierY);
                else
                    point.Y = orthoPosX + (float)orthoPosY - 1.0f - (float)((yAxisYInPixels - yAxis.m_dMinimum) * pointsMultiplierY);
            }
            else // logarithmic
            {
                // Logarithmic Y measures SIE(value) from RVB and divides by QVB - RVB, using the
                // same top and bottom anchors as the linear case.
                if (yAxis.m_bReversed)
                    point.Y = orthoPosX + (float)((yAxis.SIE(yAxisYInPixels) - yAxis.RVB) * (orthoPosY - 1.0f) / (yAxis.QVB - yAxis.RVB));
                else
                    point.Y = orthoPosX + orthoPosY - 1.0f - (float)((yAxis.SIE(yAxisYInPixels) - yAxis.RVB) * (orthoPosY - 1.0f) / (yAxis.QVB - yAxis.RVB));
            }

            return point;
        }

        /// <summary>
        /// Converts axis value pairs to screen pixels.
        /// </summary>
        internal PointFloat[] ValuesToScreenCoords(PointFloat[] xAxisValuesInPixels, float orthoPosX, float orthoPosY, double minX, double maxX, AxisX xAxis, AxisY yAxis)
        {
            // A null input or a missing O yields an empty array, never null.
            if (xAxisValuesInPixels == null || O == null)
                return new PointFloat[0];

            int n = xAxisValuesInPixels.Length;
            // Results go into a new array of the same length, and the input array is not written.
            var xAxisPositionsInPixels = new PointFloat[n];

            double pointsMultiplierX = 0.0;
            double pointsMultiplierY = 0.0;

            /// Linear multipliers are calculated first if possible.
            if (yAxis.m_scaleType == AxisScaleType.Linear && xAxis.m_scaleType == AxisScaleType.Linear)
            {
                /// Linear values to point values
                if (maxX - minX != 0.0)
                    pointsMultiplierX = ((double)O.au - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);

                if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
                    pointsMultiplierY = ((double)orthoPosY - 1.0f) / (yAxis.m_dMaximum - yAxis.m_dMinimum);

                // When both axes are linear, one combined loop fills the array and returns early,
                // using the same formulas as ValueToScreenCoord point for point.
                for (int i = 0; i < n; i++)
                {
                    if (xAxis.m_bReversed)
                        xAxisPositionsInPixels[i].X = O.au - (float)m_iMarginRight - (float)((xAxisValuesInPixels[i].X - minX) * pointsMultiplierX);
                    else
                        xAxisPositionsInPixels[i].X = m_iMarginLeft + (float)((xAxisValuesInPixels[i].X - minX) * pointsMultiplierX);

                    if (yAxis.m_bReversed)
                        xAxisPositionsInPixels[i].Y = orthoPosX - (float)((xAxisValuesInPixels[i].Y - yAxis.m_dMinimum) * -pointsMultiplierY);
                    else
                        xAxisPositionsInPixels[i].Y = orthoPosX + (float)orthoPosY - 1.0f - (float)((xAxisValuesInPixels[i].Y - yAxis.m_dMinimum) * pointsMultiplierY);
                }

                return xAxisPositionsInPixels;
            }

            /// Either X or Y is logarithmic.
            if (xAxis.m_scaleType == AxisScaleType.Linear)
            {
                /// Linear values to point values
                if (maxX - minX != 0.0)
                    pointsMultiplierX = ((double)O.au - 1 - m_iMarginLeft - m_iMarginRight) / (maxX - minX);

                // Otherwise X and Y are filled in separate passes, with the reversed test taken
                // out of each loop.
                if (xAxis.m_bReversed)
                {
                    for (int i = 0; i < n; i++)
                        xAxisPositionsInPixels[i].X = O.au - (float)m_iMarginRight - (float)((xAxisValuesInPixels[i].X - minX) * pointsMultiplierX);
                }
                else
                {
                    for (int i = 0; i < n; i++)
                        xAxisPositionsInPixels[i].X = m_iMarginLeft + (float)((xAxisValuesInPixels[i].X - minX) * pointsMultiplierX);
                }
            }
            else
            {
                // For logarithmic X, the transformed minimum and span are computed once, then each
                // X value goes through SIE.
                double minXLog = xAxis.SIE(minX);
                double maxXLogDif = xAxis.SIE(maxX) - minXLog;
                double xLog;
                if (xAxis.m_bReversed)
                {
                    for (int i = 0; i < n; i++)
                    {
                        xLog = xAxisValuesInPixels[i].X;
                        xAxisPositionsInPixels[i].X = O.au - (float)m_iMarginRight - (float)((xAxis.SIE(xLog) - minXLog) * (O.au - 1 - m_iMarginLeft - m_iMarginRight) / maxXLogDif);
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        xLog = xAxisValuesInPixels[i].X;
                        xAxisPositionsInPixels[i].X = m_iMarginLeft + (float)((xAxis.SIE(xLog) - minXLog) * (O.au - 1 - m_iMarginLeft - m_iMarginRight) / maxXLogDif);
                    }
                }
            }

            // Y is filled after X in every mixed case, with the same linear and logarithmic
            // formulas as the single-point method.
            if (yAxis.m_scaleType == AxisScaleType.Linear)
            {
                if (yAxis.m_dMaximum - yAxis.m_dMinimum != 0.0)
                    pointsMultiplierY = ((double)orthoPosY - 1.0f) / (yAxis.m_dMaximum - yAxis.m_dMinimum);

                if (yAxis.m_bReversed)
                {
                    for (int i = 0; i < n; i++)
                        xAxisPositionsInPixels[i].Y = orthoPosX - (float)((xAxisValuesInPixels[i].Y - yAxis.m_dMinimum) * -pointsMultiplierY);
                }
                else
                {
                    for (int i = 0; i < n; i++)
                        xAxisPositionsInPixels[i].Y = orthoPosX + (float)orthoPosY - 1.0f - (float)((xAxisValuesInPixels[i].Y - yAxis.m_dMinimum) * pointsMultiplierY);
                }
            }
            else
            {
                double yValue;
                if (yAxis.m_bReversed)
                {
                    for (int i = 0; i < n; i++)
                    {
                        yValue = xAxisValuesInPixels[i].Y;
                        xAxisPositionsInPixels[i].Y = orthoPosX + (float)((yAxis.SIE(yValue) - yAxis.RVB) * (orthoPosY - 1.0f) / (yAxis.QVB - yAxis.RVB));
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        yValue = xAxisValuesInPixels[i].Y;
                        xAxisPositionsInPixels[i].Y = orthoPosX + orthoPosY - 1.0f - (float)((yAxis.SIE(yValue) - yAxis.RVB) * (orthoPosY - 1.0f) / (yAxis.QVB - yAxis.RVB));
                    }
                }
            }

            // Every element has both X and Y set by the time the array is returned.
            return xAxisPositionsInPixels;
        }
    }
}
