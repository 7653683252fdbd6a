/*
 * Handles mouse-wheel zoom and pan for the XY view, hit-tests the map item under the cursor, and
 * runs the drag and touch pan pipeline. On a wheel event, ZFC first applies any per-axis wheel
 * action to axes under the cursor. If that does not consume the event, it scales the whole view by
 * an amount derived from the wheel delta. A pan goes through BMD, which collects the axes and can
 * snapshot their starting ranges into MZB/NZB, then CMD, which computes pending ranges into
 * DWB/EWB. DMD then raises a cancellable before-panning event from those pending values and sets
 * VT. Unless VT is set, KMD runs and EMD reports the resulting ranges. ZoomPanState moves through
 * YE.J, YE.K and YE.L and ends at YE.A, which YFC tests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.Axes;
using Arction.RenderingDefinitions;
using Region = Arction.WinForms.Charting.Maps.Region;
using Axis = Arction.WinForms.Charting;
using AspectRatio = Arction.WinForms.Charting.ViewAspectRatio;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    #region XY view.

    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        #region OnMouseEvent

        /// <summary>
        /// Called when the mouse wheel moves over the XY-chart.
        /// Performs Pan and Zoom regarding current view's ZoomPanOptions.
        /// </summary>
        internal override bool ZFC(MouseEventArgs e, LightningChartUltimate i_owner)
        {
            // Without O or zoom options nothing can be handled, and false tells the caller the
            // wheel event was not consumed.
            if (O == null || this.m_zoomPanOptions == null)
                return false;

            // Every hit test and pixel calculation below uses this converted point rather than the
            // raw event coordinates.
            PointInt mousePoint = ExtensionsClass.WC(this.O.YOC(e, false), global::A.PB.A);

            // Per-axis wheel handling runs only when an action other than None is set. Otherwise
            // control goes straight to the view-level zoom further down.
            if (this.m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.None)
            {
                // bPan and bZoom are true only for the single-axis actions. With them, only an
                // axis actually under the cursor reacts, and the method returns on the first hit.
                bool bPan = this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan;
                bool bZoom = this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom;

                // bHandlePan and bHandleZoom also cover PanAll and ZoomAll. In those modes, every
                // interactive axis of an orientation reacts once the cursor is over any one of
                // them, and the loops do not return early.
                bool bHandlePan = (this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan || this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll);
                bool bHandleZoom = (this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom || this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll);

                int iX = mousePoint.X;
                int iY = mousePoint.Y;
                // A positive delta flips the pan direction in PanAxisByWheel and makes the zoom
                // methods shrink the span instead of growing it.
                bool bInDir = e.Delta > 0;

                // This first pass only finds out whether the cursor is over any mouse-interactive
                // Y axis. The All modes need that answer before the second pass decides which axes
                // to change.
                bool bMouseOverY = false;
                foreach (AxisY axisY in m_listYAxes ?? global::A.FB<AxisY>.A)
                {
                    if (axisY.m_bMouseInteraction && axisY.IIC(iX, iY))
                    {
                        bMouseOverY = true;
                        break;
                    }
                }

                // Panning is tested first, and zooming only through the else branch, so an axis
                // that qualifies for both is only panned. In the All modes this loop runs to the
                // end and execution continues into the X axes and the view-level zoom.
                foreach (AxisY axisY in m_listYAxes ?? global::A.FB<AxisY>.A)
                {
                    if (!axisY.m_bMouseInteraction)
                        continue;

                    // Example: with PanAll and the cursor over the second of three interactive Y
                    // axes, each of the three that has panning enabled is panned by one wheel
                    // step.
                    if (bHandlePan && axisY.m_bPanningEnabled && (bPan && axisY.IIC(iX, iY) || !bPan && bMouseOverY))
                    {
                        this.PanAxisByWheel(bInDir, axisY);
                        FS.Item = axisY;

                        if (bPan)
                            return true;
                    }
                    else if (bHandleZoom && axisY.m_bZoomingEnabled && (bZoom && axisY.IIC(iX, iY) || !bZoom && bMouseOverY))
                    {
                        // The Y zoom needs the pixel segment of this particular axis, because
                        // stacked or segmented Y axes each occupy only part of the graph height.
                        float fY, fHeight;
                        axisY.GetGraphSegmentTopAndHeight(out fY, out fHeight);
                        double fValue = axisY.QJE(iY, fY, fHeight);

                        // The value computed at the cursor's Y pixel is passed as mouseValue,
                        // which ZoomYAxisByWheel keeps fixed at the same pixel.
                        this.ZoomYAxisByWheel(bInDir, axisY, iY, fValue, fY, fHeight);
                        FS.Item = axisY;

                        if (bZoom)
                            return true;
                    }
                }

                // The X axes repeat the same two passes as the Y axes, but the zoom only needs the
                // cursor's X pixel.
                bool bMouseOverX = false;
                foreach (AxisX axisX in m_listXAxes ?? global::A.FB<AxisX>.A)
                {
                    if (axisX.m_bMouseInteraction && axisX.IIC(iX, iY))
                    {
                        bMouseOverX = true;
                        break;
                    }
                }


                foreach (AxisX axisX in m_listXAxes ?? global::A.FB<AxisX>.A)
                {
                    if (!axisX.m_bMouseInteraction)
                        continue;

                    if (bHandlePan && axisX.m_bPanningEnabled && (bPan && axisX.IIC(iX, iY) || !bPan && bMouseOverX))
                    {
                        this.PanAxisByWheel(bInDir, axisX);
                        FS.Item = axisX;

                        if (bPan)
                            return true;
                    }
                    else if (bHandleZoom && axisX.m_bZoomingEnabled && (bZoom && axisX.IIC(iX, iY) || !bZoom && bMouseOverX))
                    {
                        // Unlike the Y case, no value is computed here. ZoomXAxisByWheel converts
                        // the cursor pixel to a value itself.
                        this.ZoomXAxisByWheel(bInDir, axisX, iX);
                        FS.Item = axisX;

                        if (bZoom)
                            return true;
                    }
                }
            }

            // The base handler runs only when the per-axis handling above did not return. The
            // view-level wheel zoom follows it.
            base.ZFC(e, i_owner);

            // The same zoom factor drives the per-axis zoom methods, so one option controls every
            // wheel zoom step.
            double fZoomFactor = this.m_zoomPanOptions.m_dZoomFactor;

            Keys keys = this.O.DQC();

            this.ALD(keys);

            // Shift and Ctrl count only when the options enable them and the key is actually held.
            bool bAspectRatioEnabled = this.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != AspectRatio.Disabled;
            bool bShiftEnabled = this.m_zoomPanOptions.m_bShiftEnabled && ((keys & Keys.Shift) != 0);
            bool bCtrlEnabled = this.m_zoomPanOptions.m_bCtrlEnabled && ((keys & Keys.Control) != 0);

            // The view-level zoom also needs O.ND to be null and a nonzero delta. A zero delta
            // falls through and returns false.
            if (this.m_zoomPanOptions.m_mouseWheelZooming != MouseWheelZooming.None && O.ND == null && e.Delta != 0)
            {
                bool bDoXZooming = !bAspectRatioEnabled &&
                    (this.m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Horizontal || this.m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                // Ctrl alone turns off X zooming and Shift alone turns off Y zooming. Holding both
                // or neither keeps the configured direction. Example: with HorizontalAndVertical
                // and only Ctrl held, only the Y direction zooms.
                if (bCtrlEnabled && !bShiftEnabled)
                    bDoXZooming = false;

                bool bDoYZooming = !bAspectRatioEnabled &&
                    (this.m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Vertical || this.m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                if (!bCtrlEnabled && bShiftEnabled)
                    bDoYZooming = false;

                PointInt pointMouseDown = new PointInt(i_owner.JE, i_owner.KE);

                // An active aspect ratio forces both directions on, overriding both the
                // MouseWheelZooming direction and the modifier keys.
                if (bAspectRatioEnabled)
                {
                    bDoXZooming = true;
                    bDoYZooming = true;
                }

                // If no axis allows zooming at all, WMD is not called and the method ends with
                // false.
                bool bCheckIfAnyZoomEnabled = this.IsAnyZoomingEnabled();

                //Set pan and zoom state.
                if (bCheckIfAnyZoomEnabled)
                {
                    if (e.Delta > 0)
                    {
                        // The scale grows with the delta and is capped at 8. Example: factor 2 and
                        // delta 120 give 1 + 2*120/1000 = 1.24, while delta 5000 would give 11 and
                        // is cut to 8.
                        double fScale = 1.0 + fZoomFactor * e.Delta / 1000.0;
                        if (fScale > 8.0)
                            fScale = 8.0;

                        // The point passed here is built from i_owner.JE and i_owner.KE, not from
                        // the converted mousePoint used by the axis hit tests.
                        this.WMD(pointMouseDown, fScale, bDoXZooming, bDoYZooming, false, true);

                        // The state is reset to YE.A right after the zoom, so YFC reports false
                        // again once this handler returns.
                        this.ZoomPanState = View2D.YE.A;
                        return this.UT;
                    }
                    else if (e.Delta < 0)
                    {
                        // The scale shrinks with the absolute delta and is floored at 0.125, which
                        // also keeps it positive. Example: factor 2 and delta -120 give 0.76,
                        // while factor 5 and delta -240 give -0.2, which is raised to 0.125.
                        double fScale = 1.0 - fZoomFactor * (-e.Delta) / 1000.0;
                        if (fScale < 0.125)
                            fScale = 0.125;

                        this.WMD(pointMouseDown, fScale, bDoXZooming, bDoYZooming, false, true);

                        this.ZoomPanState = View2D.YE.A;
                        return this.UT;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if any axis has zoomingEnabled = true
        /// </summary>
        private bool IsAnyZoomingEnabled()
        {
            // The scan returns as soon as it finds one X or Y axis with zooming enabled. Null axis
            // lists are replaced by the FB fallback.
            foreach (AxisX axisX in this.m_listXAxes ?? global::A.FB<AxisX>.A)
                if (axisX.m_bZoomingEnabled)
                    return true;

            foreach (AxisY axisY in this.m_listYAxes ?? global::A.FB<AxisY>.A)
                if (axisY.m_bZoomingEnabled)
                    return true;

            return false;
        }

        /// <summary>
        /// Pan the view.
        /// </summary>
        [Description("Pan the view.")]
        public void Pan(int deltaX, int deltaY)
        {
            // When both deltas are zero, the method returns before touching ZoomPanState or
            // raising any event.
            if (deltaX == 0 && deltaY == 0)
                return;

            // BMD fills these lists without recording a mouse-down point, so the MZB/NZB snapshots
            // from the last recorded press stay as they are.
            List<AxisX> listPanningXAxes = new List<AxisX>(1);
            List<AxisY> listPanningYAxes = new List<AxisY>(1);
            BMD(listPanningXAxes, listPanningYAxes);

            // The state steps from J through GLD to K before CMD runs, and CMD's range work
            // happens under state K.
            ZoomPanState = View2D.YE.J;

            this.GLD();

            this.ZoomPanState = View2D.YE.K;

            this.CMD(deltaX, deltaY, listPanningXAxes, listPanningYAxes);

            this.DMD();

            // VT is the Cancel value returned by the before-panning event in DMD. If it is set,
            // KMD and EMD are skipped and the panned event is not raised.
            if (!this.VT)
            {
                // KMD receives copies of the lists, so the lists built by BMD are not handed to it
                // directly.
                this.KMD(new List<AxisX>(listPanningXAxes), new List<AxisY>(listPanningYAxes));

                ZoomPanState = View2D.YE.L;

                this.EMD();
            }

            // Whether or not the pan was cancelled, the state ends at YE.A.
            ZoomPanState = View2D.YE.A;
        }

        private void PanAxisByWheel(bool inDirection, AxisBase axisBase)
        {
            // A positive wheel delta moves the range toward smaller values, and a reversed XY axis
            // flips this so the visual direction stays the same.
            int iDir = inDirection ? -1 : 1;
            if (axisBase is AxisXYBase && (axisBase as AxisXYBase).m_bReversed)
                iDir = -iDir;

            // A linear axis is shifted by one percent per wheel step while keeping its span. A
            // logarithmic axis is scaled by a power of its log base.
            if (axisBase.m_scaleType == Axis.ScaleType.Linear)
            {
                double fDiff = axisBase.m_dMaximum - axisBase.m_dMinimum;
                double fNewMin, fNewMax;

                double fMin = axisBase.m_dMinimum;
                double fMax = axisBase.m_dMaximum;

                AxisX axisX = axisBase as AxisX;
                // When axisX.KLE() holds, the shift is measured in pixels instead. iDelta is one
                // percent of the plot width minus 2, using integer division. Example: O.au 1000
                // with margins 50 and 30 gives 918/100 = 9 pixels.
                if (axisX != null && axisX.KLE())
                {
                    int iDelta = iDir * (O.au - m_iMarginLeft - m_iMarginRight - 2) / 100; //1% of the graph width
                    fNewMin = axisX.HME(m_iMarginLeft + iDelta);
                    fNewMax = axisX.HME(O.au - m_iMarginRight + iDelta);
                }
                else
                {
                    // Example: range 0 to 200 with iDir -1 gives fNewMin = -2 and fNewMax = 198,
                    // so the span of 200 is kept.
                    fNewMin = axisBase.m_dMinimum + (iDir * fDiff / 100); //1% of the axis range
                    fNewMax = fNewMin + fDiff;
                }

                axisBase.SetRange(fNewMin, fNewMax);
                // AJE receives the range from before the change, after SetRange has already
                // applied the new one.
                axisBase.AJE(fMin, fMax);
            }
            else
            {
                // Each step multiplies both ends by logBase^(2*iDir). Example: base 10 and iDir -1
                // give 0.01, so a range of 10 to 1000 becomes 0.1 to 10.
                double fLogBase = Math.Pow(axisBase.m_dLogBase, iDir * 2.0);

                double newLogMin = axisBase.m_dMinimum * fLogBase;
                double newLogMax = axisBase.m_dMaximum * fLogBase;

                // If the new minimum falls under the zero-log clamp, only the minimum is set to
                // the clamp. The method then returns without SetRange or AJE.
                if (newLogMin < axisBase.m_dZeroLogClamp)
                {
                    axisBase.m_dMinimum = axisBase.m_dZeroLogClamp;
                    return;
                }

                // An overflow to infinity leaves the axis unchanged.
                if (Double.IsInfinity(newLogMin) || Double.IsInfinity(newLogMax))
                    return;

                double fMin = axisBase.m_dMinimum;
                double fMax = axisBase.m_dMaximum;

                axisBase.SetRange(newLogMin, newLogMax);
                axisBase.AJE(fMin, fMax);
            }
        }

        /// <summary>
        /// Zooming in divides the span by the zoom factor and zooming out multiplies it, keeping
        /// the value under the cursor at the same pixel.
        /// </summary>
        private void ZoomXAxisByWheel(bool inDirection, AxisX axisX, int iXcoordinate)
        {
            double zoomFactor = this.m_zoomPanOptions.m_dZoomFactor;

            double mouseValue = 0.0;

            // A NaN value at the cursor makes both the linear and the logarithmic branches do
            // nothing.
            axisX.CoordToValue(iXcoordinate, out mouseValue, true, false);

            if (axisX.m_scaleType == Axis.ScaleType.Linear)
            {
                if (!Double.IsNaN(mouseValue))
                {
                    int iGraphWidth = O.au - m_iMarginRight - m_iMarginLeft;
                    int iMouseFromLeft = iXcoordinate - m_iMarginLeft;
                    int iMouseFromRight = O.au - m_iMarginRight - iXcoordinate;

                    // When JLE(0) holds, the new edges are found in pixels and converted back to
                    // values. Otherwise the new range is computed directly in values.
                    if (axisX.JLE(0))
                    {
                        // Example: a width of 800 px with zoom factor 2 zooming in gives a new
                        // visible width of 400 px.
                        double iGraphWidthPartInPixels = inDirection ? (1 / zoomFactor) * iGraphWidth :
                            (zoomFactor) * iGraphWidth;


                        // Each edge keeps the cursor's relative position. With the cursor 200 px
                        // from the left of 800 px, the new edges lie 100 px to the left and 300 px
                        // to the right of it, so the cursor stays at 25 %.
                        double fPixelLeft = iXcoordinate - iGraphWidthPartInPixels * iMouseFromLeft / iGraphWidth;
                        double fPixelRight = iXcoordinate + iGraphWidthPartInPixels * iMouseFromRight / iGraphWidth;

                        double f1, f2;
                        axisX.CoordToValue((int)fPixelLeft, out f1, true, false);
                        axisX.CoordToValue((int)fPixelRight, out f2, true, false);

                        if (!(Double.IsNaN(f1) || Double.IsNaN(f2)))
                        {
                            // The two converted edge values are ordered before SetRange, so the
                            // range stays ascending even when pixel order and value order differ.
                            // A NaN at either edge skips the change.
                            if (f1 < f2)
                                axisX.SetRange(f1, f2);
                            else
                                axisX.SetRange(f2, f1);
                        }
                    }
                    else
                    {
                        double fDiff = axisX.m_dMaximum - axisX.m_dMinimum;
                        // Example: range 0 to 100, width 800 and the cursor at 200 px, so
                        // mouseValue is 25. Zooming in with factor 2 gives ff = 50, min 12.5 and
                        // max 62.5, and the cursor stays at 25 % of the span.
                        double ff = inDirection ? (1 / zoomFactor) * fDiff : (zoomFactor) * fDiff;

                        // For a reversed axis the left and right pixel fractions swap sides around
                        // mouseValue.
                        if (!axisX.m_bReversed)
                            axisX.SetRange(mouseValue - ff * iMouseFromLeft / iGraphWidth, mouseValue + ff * iMouseFromRight / iGraphWidth);
                        else
                            axisX.SetRange(mouseValue - ff * iMouseFromRight / iGraphWidth, mouseValue + ff * iMouseFromLeft / iGraphWidth);
                    }
                }
            }
            else if (!Double.IsNaN(mouseValue))
            {
                int iMouseFromLeft = iXcoordinate - m_iMarginLeft;
                int iMouseFromRight = O.au - m_iMarginRight - iXcoordinate;

                // On a logarithmic axis the cursor's pixel distances to each plot edge are scaled
                // by fBase and converted back to values.
                double fBase = inDirection ? 1.0 / zoomFactor : zoomFactor;

                double iGraphWidthPartInPixels = fBase * iMouseFromLeft;
                double iGraphWidthPartInPixels2 = fBase * iMouseFromRight;

                double f1;
                // The (int) casts drop the fraction of the scaled distances, so the edges can be
                // off by up to one pixel.
                axisX.CoordToValue(iXcoordinate - (int)iGraphWidthPartInPixels, out f1, false, false);

                double f2;
                axisX.CoordToValue(iXcoordinate + (int)iGraphWidthPartInPixels2, out f2, false, false);

                if (!axisX.m_bReversed)
                    axisX.SetRange(f1, f2);
                else
                    axisX.SetRange(f2, f1);
            }
        }

        /// <summary>
        /// The pixel distance above the cursor (f0) and below it (f1) set how the new span is split
        /// around mouseValue.
        /// </summary>
        private void ZoomYAxisByWheel(bool inDirection, AxisY axisY, float iMouseY, double mouseValue, float graphTop, float graphHeight)
        {
            double fZoomFactor = this.m_zoomPanOptions.m_dZoomFactor;

            //UpperPartInPixels
            double f0 = iMouseY - graphTop;
            //Lower part in pixels
            double f1 = graphTop + graphHeight - iMouseY;

            if (axisY.m_scaleType == Axis.ScaleType.Linear)
            {
                double fDiff = axisY.m_dMaximum - axisY.m_dMinimum;
                // Example: graph height 400 and the cursor 100 px below the top give f0 = 100 and
                // f1 = 300. With range 0 to 100, mouseValue 75 and factor 2 zooming in, the span
                // becomes 50.
                double fValueHeight = inDirection ? (1 / fZoomFactor) * fDiff : fZoomFactor * fDiff;

                // Continuing the example: min = 75 - 50*300/400 = 37.5 and max = 75 + 50*100/400 =
                // 87.5, so the cursor value keeps its 25 % position from the top.
                if (!axisY.m_bReversed)
                    axisY.SetRange(mouseValue - fValueHeight * f1 / graphHeight, mouseValue + fValueHeight * f0 / graphHeight);
                else
                    //Normal order of axis is reversed
                    axisY.SetRange(mouseValue - fValueHeight * f0 / graphHeight, mouseValue + fValueHeight * f1 / graphHeight);
            }
            else
            {
                // On a logarithmic axis the split is done in pixels. The scaled distances above
                // and below the cursor are converted back to values through QJE.
                double fBase = inDirection ? 1.0 / fZoomFactor : fZoomFactor;

                //Get graph height in value, so that the parts are retained as of in pixels.
                double graphHeightPartInPixelsUpper = fBase * f0;
                double graphHeightPartInPixels = fBase * f1;

                double a = axisY.QJE((float)(iMouseY - graphHeightPartInPixelsUpper), graphTop, graphHeight);
                double b = axisY.QJE((float)(iMouseY + graphHeightPartInPixels), graphTop, graphHeight);

                // a comes from the scaled position above the cursor and b from the one below it.
                // Their order in SetRange swaps with m_bReversed.
                if (!axisY.m_bReversed)
                    axisY.SetRange(b, a);
                else
                    //Normal order of axis is reversed
                    axisY.SetRange(a, b);
            }
        }
        #endregion

        #region Map functionality.

        /// <summary>
        /// Updates the map item that is under the mouse cursor.
        /// </summary>
        private bool ZLD(MouseEventArgs e)
        {
            // Returns true when a map item is found under the cursor or when the hovered item
            // changed since the last call, including a change to none.
            if (O == null || m_map == null)
                return false;

            // The previous hovered item is saved and WOB is cleared, so any exit without a hit
            // leaves WOB null.
            MapItem mouseOverMapItemLast = this.m_map.WOB;
            this.m_map.WOB = null;

            int iMouseX = O.JE;
            int iMouseY = O.KE;

            // This check comes after the clear, so with map interaction off the method exits with
            // WOB null and returns false.
            if (!this.m_map.m_bMouseInteraction)
                return false;

            // A cursor outside the plot rectangle inside the four margins never hits a map item.
            if ((iMouseX < m_iMarginLeft) || (O.au - m_iMarginRight < iMouseX) || (iMouseY < m_iMarginTop) || (O.at - m_iMarginBottom < iMouseY))
                return false;

            // The hit tests run only for a map type other than None and when FU is present.
            // Otherwise only the change check at the end applies.
            if (this.m_map.m_mapType != Map.MapType.None && this.FU != null)
            {
                float x = iMouseX;
                float y = iMouseY;

                // Layers are scanned from index 0 upward. In each layer the GU line items are
                // tested before the FU region items, and the first hit ends the search.
                for (int iLayerIx = 0; iLayerIx < this.FU.Length; iLayerIx++)
                {
                    if (this.FU[iLayerIx] != null || this.GU[iLayerIx] != null)
                    {
                        if (this.GU[iLayerIx] != null)
                        {
                            int iCount3 = this.GU[iLayerIx].Length;
                            for (int i3 = 0; i3 < iCount3; i3++)
                                if (this.GU[iLayerIx][i3] != null)
                                {
                                    Line mi = this.GU[iLayerIx][i3];
                                    if (mi.SNB != null)
                                    {
                                        int iDrawDataCount = mi.SNB.Length;
                                        for (int iDrawData = 0; iDrawData < iDrawDataCount; iDrawData++)
                                            if (O.m_rd.IsMouseOverDrawData(mi.SNB[iDrawData], x, y))
                                            {
                                                // A hit counts only if GOB has a layer object at
                                                // this index. If it does not, the search goes on to
                                                // the next draw data.
                                                if (this.m_map.GOB[iLayerIx] != null)
                                                {
                                                    this.m_map.WOB = mi;
                                                    this.m_map.m_iMouseOverMapItemLayer = iLayerIx;
                                                    this.m_map.XOB = this.m_map.GOB[iLayerIx];

                                                    bool bFillVisible = false;
                                                    bool bLineVisible = false;

                                                    // Lake, Land and Other take fill and line visibility
                                                    // from their option sets. River and Road have no
                                                    // fill, and their line is visible unless the draw
                                                    // style is Individual.
                                                    switch (this.m_map.XOB.m_layerType)
                                                    {
                                                        case MapLayer.LayerType.Lake: bFillVisible = this.m_map.m_lakeOptions.m_bFillVisible; bLineVisible = this.m_map.m_lakeOptions.m_bShowLine; break;
                                                        case MapLayer.LayerType.Land: bFillVisible = this.m_map.m_landOptions.m_bFillVisible; bLineVisible = this.m_map.m_landOptions.m_bShowLine; break;
                                                        case MapLayer.LayerType.River: bLineVisible = (this.m_map.XOB as LineLayer).m_lineDrawStyle != Map.DrawStyle.Individual; break;
                                                        case MapLayer.LayerType.Road: bLineVisible = (this.m_map.XOB as LineLayer).m_lineDrawStyle != Map.DrawStyle.Individual; break;
                                                        case MapLayer.LayerType.Other: bFillVisible = this.m_map.m_otherOptions.m_bFillVisible; bLineVisible = this.m_map.m_otherOptions.m_bShowLine; break;
                                                        default: break;
                                                    }

                                                    // For any region or line layer, the Individual draw
                                                    // style turns the line visibility on regardless of
                                                    // the layer-type setting.
                                                    if (this.m_map.XOB is RegionLayer)
                                                    {
                                                        if ((this.m_map.XOB as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                                                            bLineVisible = true;
                                                    }
                                                    else if (this.m_map.XOB is LineLayer)
                                                    {
                                                        if ((this.m_map.XOB as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                                                            bLineVisible = true;
                                                    }

                                                    // YOB and ZOB store the fill and line visibility
                                                    // worked out for the hovered item's layer.
                                                    this.m_map.YOB = bFillVisible;
                                                    this.m_map.ZOB = bLineVisible;

                                                    FS.Item = mi;
                                                    return true;
                                                }
                                            }
                                    }
                                }
                        }

                        if (this.FU[iLayerIx] != null)
                        {
                            int iMapItemCount = this.FU[iLayerIx].Length;
                            for (int i2 = 0; i2 < iMapItemCount; i2++)
                            {
                                // The region's draw bounds and then its FQB rectangles act as
                                // quick rejects before IsMouseOverDrawData, the more precise test,
                                // is run.
                                Region rr = FU[iLayerIx][i2] as Region;
                                if (rr != null && rr.DrawMinX <= x && x <= rr.DrawMaxX && rr.DrawMinY <= y && y <= rr.DrawMaxY)
                                    if (rr.FQB != null)
                                    {
                                        int iRectCount = rr.FQB.Length;
                                        if (iRectCount > 0)
                                            for (int i1 = 0; i1 < iRectCount; i1++)
                                            {
                                                RectangleF rf = rr.FQB[i1];
                                                // IsMouseOverDrawData runs once for each FQB
                                                // rectangle that contains the point, until a hit
                                                // with a non-null layer returns.
                                                if (rf.Left <= x && x <= rf.Right && rf.Top <= y && y <= rf.Bottom)
                                                    if (O.m_rd.IsMouseOverDrawData(rr.DQB, x, y))
                                                    {
                                                        if (this.m_map.GOB[iLayerIx] != null)
                                                        {
                                                            this.m_map.WOB = rr;
                                                            this.m_map.m_iMouseOverMapItemLayer = iLayerIx;
                                                            this.m_map.XOB = this.m_map.GOB[iLayerIx];

                                                            bool bFillVisible = false;
                                                            bool bLineVisible = false;

                                                            // Unlike the line-item branch, River and Road have
                                                            // no case here, so for them fill and line start as
                                                            // false before the draw-style check.
                                                            switch (this.m_map.XOB.m_layerType)
                                                            {
                                                                case MapLayer.LayerType.Lake: bFillVisible = this.m_map.m_lakeOptions.m_bFillVisible; bLineVisible = this.m_map.m_lakeOptions.m_bShowLine; break;
                                                                case MapLayer.LayerType.Land: bFillVisible = this.m_map.m_landOptions.m_bFillVisible; bLineVisible = this.m_map.m_landOptions.m_bShowLine; break;
                                                                case MapLayer.LayerType.Other: bFillVisible = this.m_map.m_otherOptions.m_bFillVisible; bLineVisible = this.m_map.m_otherOptions.m_bShowLine; break;
                                                                default: break;
                                                            }

                                                            if (this.m_map.XOB is RegionLayer)
                                                            {
                                                                if ((this.m_map.XOB as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                                                                    bLineVisible = true;
                                                            }
                                                            else if (this.m_map.XOB is LineLayer)
                                                            {
                                                                if ((this.m_map.XOB as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                                                                    bLineVisible = true;
                                                            }

                                                            this.m_map.YOB = bFillVisible;
                                                            this.m_map.ZOB = bLineVisible;

                                                            FS.Item = rr;
                                                            return true;
                                                        }
                                                    }
                                            }
                                    }
                            }
                        }
                    }
                }
            }

            // When nothing is hit, true is still returned if the hovered item changed, for example
            // when the cursor just left an item. FS.Item then receives null.
            if (mouseOverMapItemLast != this.m_map.WOB)
            {
                FS.Item = this.m_map.WOB;
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Every zoom and pan path in this file that changes ZoomPanState ends by setting YE.A, so
        /// this is true only while one of those sequences is running.
        /// </summary>
        internal override bool YFC()
        {
            return this.ZoomPanState != View2D.YE.A;
        }

        #region Pan functionality.

        /// <summary>
        /// Pan the view by touch.
        /// </summary>
        [Description("Pan the view by touch.")]
        internal void AMD(int touchX, int touchY, int deltaX, int deltaY, bool isTouch, List<AxisX> listPanningXAxes, List<AxisY> listPanningYAxes)
        {
            // Zero deltas, or a touch outside the graph area, return before ZoomPanState changes.
            if (deltaX == 0 && deltaY == 0)
                return;

            // The touch coordinates are divided by O.FF before the graph-area test.
            if (!IsMouseOverGraphArea((int)(touchX / O.FF), (int)(touchY / O.FF)))
                return;

            // Unlike Pan, the state goes straight from J to K with no GLD call in between. The
            // caller supplies the axis lists instead of BMD.
            ZoomPanState = View2D.YE.J;

            this.ZoomPanState = View2D.YE.K;

            // bTouch makes CMD pan linear X axes from O.NG and O.PG instead of the mouse fields.
            this.CMD(deltaX, deltaY, listPanningXAxes, listPanningYAxes, true);

            this.DMD();

            if (!this.VT)
            {
                this.KMD(new List<AxisX>(listPanningXAxes), new List<AxisY>(listPanningYAxes));

                ZoomPanState = View2D.YE.L;

                this.EMD();
            }

            ZoomPanState = View2D.YE.A;
        }

        /// <summary>
        /// When recordMouseDownPoint is set, each collected axis gets snapshots that CMD later
        /// works from. MZB/NZB hold the starting range and NE/OE hold the press point.
        /// </summary>
        internal void BMD(List<AxisX> listPanningXAxes, List<AxisY> listPanningYAxes, bool recordMouseDownPoint = false, int mouseDownX = 0, int mouseDownY = 0)
        {
            if (recordMouseDownPoint)
                this.GIC(mouseDownX, mouseDownY, recordMouseDownPoint);

            // If OU or NU is set, only those axes are collected, and they are added even when
            // their panning is disabled. Otherwise every axis is visited.
            if (this.OU != null || this.NU != null)
            {
                if (this.OU != null)
                {
                    if (recordMouseDownPoint)
                    {
                        //Record the axis location.
                        this.OU.MZB = this.OU.m_dMinimum;
                        this.OU.NZB = this.OU.m_dMaximum;
                        this.OU.NE = mouseDownX;
                        this.OU.OE = mouseDownY;
                    }

                    listPanningXAxes.Add(this.OU);
                }

                if (this.NU != null)
                {
                    if (recordMouseDownPoint)
                    {
                        //Record the axis location.
                        this.NU.MZB = this.NU.m_dMinimum;
                        this.NU.NZB = this.NU.m_dMaximum;
                        this.NU.NE = mouseDownX;
                        this.NU.OE = mouseDownY;
                    }

                    listPanningYAxes.Add(this.NU);
                }
            }
            else
            {
                // In this branch the snapshot is taken for every axis, including ones with panning
                // disabled. DWB/EWB also start at the current range, so the pending range begins
                // at no change.
                foreach (AxisX axisX in this.m_listXAxes ?? global::A.FB<AxisX>.A)
                {
                    if (recordMouseDownPoint)
                    {
                        //Record the axis location.
                        axisX.MZB = axisX.m_dMinimum;
                        axisX.NZB = axisX.m_dMaximum;
                        axisX.DWB = axisX.m_dMinimum;
                        axisX.EWB = axisX.m_dMaximum;
                        axisX.NE = mouseDownX;
                        axisX.OE = mouseDownY;
                    }

                    // Only axes with panning enabled go into the lists CMD will move.
                    if (axisX.m_bPanningEnabled)
                        listPanningXAxes.Add(axisX);
                }

                foreach (AxisY axisY in this.m_listYAxes ?? global::A.FB<AxisY>.A)
                {
                    if (recordMouseDownPoint)
                    {
                        //Record the axis location.
                        axisY.MZB = axisY.m_dMinimum;
                        axisY.NZB = axisY.m_dMaximum;
                        axisY.DWB = axisY.m_dMinimum;
                        axisY.EWB = axisY.m_dMaximum;
                        axisY.NE = mouseDownX;
                        axisY.OE = mouseDownY;
                    }

                    if (axisY.m_bPanningEnabled)
                        listPanningYAxes.Add(axisY);
                }
            }
        }

        /// <summary>
        /// Pan the view.
        /// </summary>
        [Description("Pan the view.")]
        internal void CMD(int iDeltaX, int iDeltaY, List<AxisX> listPanningXAxes, List<AxisY> listPanningYAxes, bool bTouch = false)
        {
            // Computes pending ranges into DWB/EWB for each listed axis. This does not call
            // SetRange, and DMD later reads the pending values.
            if (O == null)
                return;

            // PanDirection limits which orientation may move. A blocked orientation with a nonzero
            // delta runs neither of its branches, so its pending ranges stay as they were.
            bool bPanOneX = this.m_zoomPanOptions.m_panDirection == PanDirection.Both || this.m_zoomPanOptions.m_panDirection == PanDirection.Horizontal;
            bool bPanOneY = this.m_zoomPanOptions.m_panDirection == PanDirection.Both || this.m_zoomPanOptions.m_panDirection == PanDirection.Vertical;

            // O.DG is increased under the O.TE lock here and decreased under the same lock at the
            // end of the method.
            lock (O.TE)
                O.DG++;

            if (bPanOneX && iDeltaX != 0)
            {
                foreach (AxisX axisX in listPanningXAxes)
                {
                    #region Handle axis.
                    //Ignore if panning is disabled
                    if (!axisX.m_bPanningEnabled)
                        continue;

                    // IWB is cleared on every pan step and is set again only when the log clamp
                    // case below applies.
                    axisX.IWB = false;

                    //Existing values.
                    double fExistingMin = axisX.m_dMinimum;
                    double fExistingMax = axisX.m_dMaximum;
                    double iExistingRange = fExistingMax - fExistingMin;

                    //Calc new range.
                    double fNewMin, fNewMax;
                    // On a linear X axis, HIC adjusts the range through the ref arguments, and the
                    // pan start it updates is written back to O.
                    if (axisX.m_scaleType == Axis.ScaleType.Linear)
                    {
                        if (bTouch)
                        {
                            int iPanStart = (int)O.NG;
                            axisX.HIC(this, iDeltaX, ref iPanStart, (int)this.O.PG, (int)this.O.PG, ref fExistingMin, ref fExistingMax, iExistingRange);
                            O.NG = iPanStart;
                        }
                        else
                        {
                            int iPanStart = O.NE;
                            axisX.HIC(this, iDeltaX, ref iPanStart, O.JE, O.KE, ref fExistingMin, ref fExistingMax, iExistingRange);
                            O.NE = iPanStart;
                        }

                        fNewMin = fExistingMin;
                        fNewMax = fExistingMax;
                    }
                    else
                    {
                        // On a logarithmic X axis, the pixel positions of the snapshot range
                        // MZB/NZB are shifted by the delta. The delta therefore counts from the
                        // recorded start, not from the previous step.
                        float iLeft = axisX.ValueToCoord(axisX.MZB, true);
                        float iRight = axisX.ValueToCoord(axisX.NZB, true);

                        fNewMin = 0;
                        fNewMax = 0;

                        axisX.CoordToValue((int)iLeft + iDeltaX, out fNewMin, false, true);
                        axisX.CoordToValue((int)iRight + iDeltaX, out fNewMax, false, true);

                        // If either edge overflows, the last delta that worked (RZB) is reused. If
                        // that also overflows, the previous pending range in DWB/EWB is kept.
                        if (Double.IsInfinity(fNewMax) || Double.IsInfinity(fNewMin))
                        {
                            //No change.
                            axisX.CoordToValue((int)iLeft + axisX.RZB, out fNewMin, false, true);
                            axisX.CoordToValue((int)iRight + axisX.RZB, out fNewMax, false, true);
                            if (Double.IsInfinity(fNewMin) || Double.IsInfinity(fNewMax))
                            {
                                fNewMin = axisX.DWB;
                                fNewMax = axisX.EWB;
                            }
                        }
                        else
                            axisX.RZB = iDeltaX;

                        // A minimum below the zero-log clamp is pinned to the clamp. The maximum
                        // is placed one plot width to its right, so the visible span in pixels
                        // stays the same.
                        if (fNewMin < axisX.m_dZeroLogClamp)
                        {
                            //Move ranges to the visible value range to prevent fast setting of new min and max values being of range
                            fNewMin = axisX.m_dZeroLogClamp;
                            float fMinCoord = axisX.ValueToCoord(fNewMin, true);
                            int iGraphWidth = O.au - m_iMarginRight - m_iMarginLeft;
                            axisX.CoordToValue((int)(fMinCoord + iGraphWidth), out fNewMax, false, true);

                            // IWB is set only when the axis minimum is already at or below the
                            // clamp, meaning the axis already sits at the clamp.
                            if (axisX.m_dMinimum <= axisX.m_dZeroLogClamp)
                                axisX.IWB = true;
                        }
                    }

                    // The pending range is what DMD offers as NewMin/NewMax in the before-panning
                    // event.
                    axisX.DWB = fNewMin;
                    axisX.EWB = fNewMax;
                    #endregion
                }
            }
            else if (iDeltaX == 0)
            {
                // A zero X delta resets the pending range to the current range, so those axes
                // report no change.
                foreach (AxisX axisX in listPanningXAxes)
                {
                    #region Restore axis range.
                    axisX.DWB = axisX.m_dMinimum;
                    axisX.EWB = axisX.m_dMaximum;
                    #endregion
                }
            }

            if (bPanOneY && iDeltaY != 0)
            {
                foreach (AxisY axisY in listPanningYAxes ?? global::A.FB<AxisY>.A)
                {
                    #region Handle axis.
                    //Ignore if panning is disabled
                    if (!axisY.m_bPanningEnabled)
                        continue;

                    // AWB is zeroed and IWB cleared on every pan step for a Y axis.
                    axisY.AWB = 0;
                    axisY.IWB = false;

                    //Calc new range.
                    if (axisY.m_scaleType == Axis.ScaleType.Linear)
                    {

                        // CND turns the pixel delta into a value distance. The new range starts at
                        // the snapshot minimum MZB plus that distance and keeps the current span,
                        // which fExistingMax holds despite its name.
                        double iPanDistanceInValue = this.CND(axisY, 0, iDeltaY, -1, -1);

                        double fExistingMin = axisY.MZB;
                        double fExistingMax = axisY.m_dMaximum - axisY.m_dMinimum;
                       
                        axisY.DWB = fExistingMin + iPanDistanceInValue;
                        axisY.EWB = fExistingMin + iPanDistanceInValue + fExistingMax;
                    }
                    else
                    {
                        float graphTop, graphHeight;
                        axisY.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);

                        // As on the X side, the snapshot range is mapped to pixels and shifted, so
                        // the Y delta is counted from the recorded start.
                        float iTop = (float)axisY.PJE(axisY.MZB, graphTop, graphHeight);
                        float iBottom = (float)axisY.PJE(axisY.NZB, graphTop, graphHeight);

                        double fNewMin = axisY.QJE(iTop - iDeltaY, graphTop, graphHeight);
                        double fNewMax = axisY.QJE(iBottom - iDeltaY, graphTop, graphHeight);

                        // On overflow the last good Y delta (RZB) is reused. Unlike the X case,
                        // there is no further fallback to DWB/EWB.
                        if (Double.IsInfinity(fNewMin) || Double.IsInfinity(fNewMax))
                        {
                            //No change.
                            fNewMin = axisY.QJE((int)iTop - axisY.RZB, graphTop, graphHeight);
                            fNewMax = axisY.QJE((int)iBottom - axisY.RZB, graphTop, graphHeight);
                        }
                        else
                            axisY.RZB = iDeltaY;

                        // A minimum below the clamp is pinned to it, and the maximum is placed one
                        // plot height away. That lies above the clamp pixel on a normal axis and
                        // below it on a reversed one.
                        if (fNewMin < axisY.m_dZeroLogClamp)
                        {
                            //Move ranges to the visible value range to prevent fast setting of new min and max values being of range
                            fNewMin = axisY.m_dZeroLogClamp;
                            float fMinCoord = axisY.XMD(fNewMin);
                            int iGraphHeight = O.at - m_iMarginBottom - m_iMarginTop;
                            if (axisY.m_bReversed)
                                fNewMax = axisY.QJE(fMinCoord + iGraphHeight, graphTop, graphHeight);
                            else
                                fNewMax = axisY.QJE(fMinCoord - iGraphHeight, graphTop, graphHeight);

                            if (axisY.m_dMinimum <= axisY.m_dZeroLogClamp)
                                axisY.IWB = true;
                        }

                        // While IWB is set, the pending Y range is not updated and keeps its
                        // previous value.
                        if (!axisY.IWB)
                        {
                            axisY.DWB = fNewMin;
                            axisY.EWB = fNewMax;
                        }
                    }
                    #endregion
                }
            }
            else if (iDeltaY == 0)
            {
                // A zero Y delta resets the pending Y ranges to the current ranges.
                foreach (AxisY axisY in listPanningYAxes ?? global::A.FB<AxisY>.A)
                {
                    #region Restore axis range.
                    axisY.DWB = axisY.m_dMinimum;
                    axisY.EWB = axisY.m_dMaximum;
                    #endregion
                }
            }

            this.SFC(false);
            
            // The label locator runs with m_bUseSeriesTitleLocationsFromForm turned off, and the
            // flag is then restored to its previous value.
            if (this.m_autoLabelLocator != null)
            {
                bool bUseCurrentSeriesLocations = this.m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm;
                this.m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = false;
                this.m_autoLabelLocator.DID();
                this.m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = bUseCurrentSeriesLocations;
            }

            lock (O.TE)
                O.DG--;
        }

        private void DMD()
        {
            // The change lists cover every panning-enabled axis in the view, not only the axes
            // passed to CMD. Each entry pairs the current range with the pending DWB/EWB range.
            int xCount = this.m_listXAxes != null ? this.m_listXAxes.Count : 0;
            int yCount = this.m_listYAxes != null ? this.m_listYAxes.Count : 0;

            List<RangeChangeInfo> listX = new List<RangeChangeInfo>(xCount);
            List<RangeChangeInfo> listY = new List<RangeChangeInfo>(yCount);

            for (int i = 0; i < xCount; i++)
            {
                AxisX axis = this.m_listXAxes[i];
                if (axis.m_bPanningEnabled)
                    listX.Add(new RangeChangeInfo() { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.DWB, NewMax = axis.EWB });
            }

            for (int i = 0; i < yCount; i++)
            {
                AxisY axis = this.m_listYAxes[i];
                if (axis.m_bPanningEnabled)
                    listY.Add(new RangeChangeInfo() { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.DWB, NewMax = axis.EWB });
            }

            // VT is reset before the event, so with no TU handler attached the pan is never
            // cancelled.
            VT = false;

            if (this.TU != null)
            {
                BeforePanningXYEventArgs eargs = new BeforePanningXYEventArgs();
                eargs.Cancel = VT;
                eargs.XRanges = listX;
                eargs.YRanges = listY;
                this.TU(this, eargs);
                // The handler's Cancel value becomes VT, which Pan and AMD check before calling
                // KMD and EMD.
                VT = eargs.Cancel;
            }
        }

        private void EMD()
        {
            // The panned event is built only when a VU handler is attached, and it reports the
            // ranges after KMD has run.
            if (this.VU != null)
            {
                int xCount = this.m_listXAxes != null ? this.m_listXAxes.Count : 0;
                int yCount = this.m_listYAxes != null ? this.m_listYAxes.Count : 0;

                List<RangeInfo> listX = new List<RangeInfo>(xCount);
                List<RangeInfo> listY = new List<RangeInfo>(yCount);

                for (int i = 0; i < xCount; i++)
                {
                    AxisX axis = this.m_listXAxes[i];
                    // As in DMD, only panning-enabled axes are reported, but here each entry has
                    // only the current range.
                    if (axis.m_bPanningEnabled)
                        listX.Add(new RangeInfo() { Axis = axis, CurrentMin = axis.m_dMinimum, CurrentMax = axis.m_dMaximum });
                }

                for (int i = 0; i < yCount; i++)
                {
                    AxisY axis = this.m_listYAxes[i];
                    if (axis.m_bPanningEnabled)
                        listY.Add(new RangeInfo() { Axis = axis, CurrentMin = axis.m_dMinimum, CurrentMax = axis.m_dMaximum });
                }

                this.VU(this, new PannedXYEventArgs() { XRanges = listX, YRanges = listY });
            }

        }
        #endregion
    }

    #endregion
}
