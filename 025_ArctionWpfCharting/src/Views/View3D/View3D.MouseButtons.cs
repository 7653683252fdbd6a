/*
 * Handles mouse button presses and releases for the 3D chart view. On a press, MouseDown offers
 * the event to a fixed chain of targets: the title, scroll bars, legend box, annotations, axis and
 * title targets, and then the item picked along a ray into the scene. Only if none of them takes
 * the press does it map the pressed buttons to a rotate, pan or zoom action and start that action.
 * On a release, MouseUp first ends any active zoom box, either by setting axis ranges from the box
 * corners or by zooming out around each axis centre. Otherwise it passes the release through the
 * same kind of target chain and toggles series visibility from legend checkboxes. Several fields
 * are shared across these methods: the capture RUB, the last pressed item TUB, the pick ray UWB
 * and the pending zoom action UXB, which DHC fills from TXB.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using SharpDX;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Point = System.Windows.Point;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {
        /// <summary>
        /// Returns true when the release was taken or changed something that needs a redraw, and
        /// false otherwise. A null F returns false at once. An active zoom box ends the method
        /// early, so titles, legend and picked items see the release only when no zoom box was
        /// active.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            if (F == null)
                return false;

            // The negation of m_bMouseIsOverGraph is passed as is to every handler below.
            // bResetTarget and bReDraw are passed by ref, so handlers can update them as the
            // release moves through the chain.
            var clickInsideGraph = !m_bMouseIsOverGraph;
            var bResetTarget = true;
            var bReDraw = false; 
            // Captured so that the final return can report whether the zoom box style changed
            // during this call.
            var oldStyleZoomBox = OYB;

            #region Zoom box handling
            if (OYB != ZoomBoxStyle.None)
            {
                // Range style: the corners PYB and QYB are ordered per axis with Min and Max, so a
                // box dragged in any direction gives start at or below end. For example, PYB.X -10
                // and QYB.X 20 give start -10 and end 20 before conversion. Each axis then
                // converts with BMC using the matching box dimension.
                if (OYB == ZoomBoxStyle.Range)
                {
                    DZB.X = m_XAxisPrimary3D.BMC(Math.Min(PYB.X, QYB.X), m_dimensions.m_fX);
                    DZB.Y = m_YAxisPrimary3D.BMC(Math.Min(PYB.Y, QYB.Y), m_dimensions.m_fY);
                    DZB.Z = m_ZAxisPrimary3D.BMC(Math.Min(PYB.Z, QYB.Z), m_dimensions.m_fZ);
                    EZB.X = m_XAxisPrimary3D.BMC(Math.Max(PYB.X, QYB.X), m_dimensions.m_fX);
                    EZB.Y = m_YAxisPrimary3D.BMC(Math.Max(PYB.Y, QYB.Y), m_dimensions.m_fY);
                    EZB.Z = m_ZAxisPrimary3D.BMC(Math.Max(PYB.Z, QYB.Z), m_dimensions.m_fZ);
                    // DZB and EZB keep the converted primary start and end after this call. The
                    // secondary axes convert the same corners on their own and apply their own
                    // ranges from locals.
                    m_XAxisPrimary3D.SetRange(DZB.X, EZB.X);
                    m_YAxisPrimary3D.SetRange(DZB.Y, EZB.Y);
                    m_ZAxisPrimary3D.SetRange(DZB.Z, EZB.Z);
                    var currStartX = m_XAxisSecondary3D.BMC(Math.Min(PYB.X, QYB.X), m_dimensions.m_fX);
                    var currStartY = m_YAxisSecondary3D.BMC(Math.Min(PYB.Y, QYB.Y), m_dimensions.m_fY);
                    var currStartZ = m_ZAxisSecondary3D.BMC(Math.Min(PYB.Z, QYB.Z), m_dimensions.m_fZ);
                    var currEndX = m_XAxisSecondary3D.BMC(Math.Max(PYB.X, QYB.X), m_dimensions.m_fX);
                    var currEndY = m_YAxisSecondary3D.BMC(Math.Max(PYB.Y, QYB.Y), m_dimensions.m_fY);
                    var currEndZ = m_ZAxisSecondary3D.BMC(Math.Max(PYB.Z, QYB.Z), m_dimensions.m_fZ);
                    m_XAxisSecondary3D.SetRange(currStartX, currEndX);
                    m_YAxisSecondary3D.SetRange(currStartY, currEndY);
                    m_ZAxisSecondary3D.SetRange(currStartZ, currEndZ);
                }
                else if (OYB == ZoomBoxStyle.Zoom)
                {
                    // Zoom style: each axis named by the pending action UXB is scaled around its
                    // centre by the configured zoom-out factor. The primary and secondary axis of
                    // each direction are scaled together so they stay in step.
                    var zoomFactor = m_zoomPanOptions.m_dAxisZoomOutFactor;
                    if (this.UXB == MouseButtonAction3D.ZoomXY)
                    {
                        ShiftAxisRangesTowardsMaximum(m_XAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_YAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_XAxisSecondary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_YAxisSecondary3D, zoomFactor);
                    }
                    else if (this.UXB == MouseButtonAction3D.ZoomXZ)
                    {
                        ShiftAxisRangesTowardsMaximum(m_XAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_XAxisSecondary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_ZAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_ZAxisSecondary3D, zoomFactor);
                    }
                    else if (this.UXB == MouseButtonAction3D.ZoomYZ)
                    {
                        ShiftAxisRangesTowardsMaximum(m_ZAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_YAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_YAxisSecondary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_ZAxisSecondary3D, zoomFactor);
                    }
                    else if (this.UXB == MouseButtonAction3D.ZoomX)
                    {
                        ShiftAxisRangesTowardsMaximum(m_XAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_XAxisSecondary3D, zoomFactor);
                    }
                    else if (this.UXB == MouseButtonAction3D.ZoomY)
                    {
                        ShiftAxisRangesTowardsMaximum(m_YAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_YAxisSecondary3D, zoomFactor);
                    }
                    else if (this.UXB == MouseButtonAction3D.ZoomZ)
                    {
                        ShiftAxisRangesTowardsMaximum(m_ZAxisPrimary3D, zoomFactor);
                        ShiftAxisRangesTowardsMaximum(m_ZAxisSecondary3D, zoomFactor);
                    }
                    // Clearing UXB makes the zoom-out happen once; a later release with no new
                    // pending action scales nothing.
                    this.UXB = MouseButtonAction3D.None;
                }
                // The style was not None on entry, so ending the box here makes the return below
                // always true.
                OYB = ZoomBoxStyle.None;
                return oldStyleZoomBox != OYB;
            }
            #endregion

            // Chart-space pointer position, used for the legend box hit test and for building the
            // pick ray.
            var chartMouseX = chart.FU;
            var chartMouseY = chart.GU;

            #region titles, etc.
            // The title is consulted only when it is visible and accepts mouse interaction.
            if (H.m_title.m_bVisible && (H.m_title.m_bMouseInteraction))
            {
                HandleMouseUpAction(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw, this.H.m_title);
            }
            HandleHorizontalScrollBarsMouseUp(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw);
            HandleVerticalScrollBarsMouseUp(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw);
            #endregion

            #region LegendBox3D
            // The legend takes part only when it exists, is visible and is interactive. Its scroll
            // bars and generic action further down still run when the pointer is outside the
            // border rectangle.
            if ((m_legendBox3D != null) && (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction))
            {
                if (chartMouseX >= m_legendBox3D.m_borderRect.X && chartMouseX <= m_legendBox3D.m_borderRect.Right && chartMouseY >= m_legendBox3D.m_borderRect.Y && chartMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    // PTB and QTB are cleared before the per-series tests. The checkbox branch
                    // then reads PTB after K, so a series for which K returns true but PTB stays
                    // null takes the release without toggling visibility.
                    m_legendBox3D.PTB = null;
                    m_legendBox3D.QTB = null;
                    List<SeriesBase3D> listAll = GetAll3DSeries();
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in listAll)
                        {
                            LegendBoxMouseObject legendItem = series;
                            if (legendItem.K(chartMouseX, chartMouseY, m_legendBox3D, this))
                            {
                                bool mustShake = false;
                                if (m_legendBox3D.PTB != null)
                                {
                                    // Visibility flips on every hit, so two releases on the same
                                    // checkbox restore the original state. The legend box is given
                                    // the series before the event is raised.
                                    series.m_bVisible = !series.m_bVisible;
                                    // The legend box reports the series and its new visibility.
                                    m_legendBox3D.m_checkBoxSeries = series;
                                    m_legendBox3D.RaiseCheckBoxStateChanged();
                                    // Only bar series set mustShake, and LEE runs only in that
                                    // case, just before the release is reported as taken.
                                    mustShake |= series is BarSeries3D;
                                }
                                if (mustShake)
                                    LEE();
                                // The first matching series takes the release; series after it in
                                // the list are not tested.
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in listAll)
                        {
                            LegendBoxMouseObject legendItem = series;
                            // Without checkboxes, L decides the hit, and the first series for
                            // which it returns true ends the method.
                            if (legendItem.L(chartMouseX, chartMouseY, m_legendBox3D, this))
                                return true;
                        }
                    }
                }
                // Reached when the pointer is outside the legend border or when no series took the
                // release.
                HandleMouseUpOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw);
                HandleMouseUpAction(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw, this.m_legendBox3D);
            }
            #endregion

            #region Annotations
            var annotationsCount = this.m_listAnnotations.Count;
            if (annotationsCount > 0)
            {
                // Annotations are visited from the last in the list to the first. Unlike in
                // MouseDown, every annotation gets the release and no result ends the loop.
                for (var iLoop = annotationsCount - 1; 0 <= iLoop; iLoop--)
                {
                    HandleMouseUpAction(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref bReDraw, this.m_listAnnotations[iLoop]);
                }
            }
            #endregion

            #region Axes and titles
            // NFE(null) supplies the axis and title targets. Each target gets its own redraw flag,
            // which is merged into bReDraw afterwards.
            var listOfMouseEventTargets = NFE(null);
            foreach (var titleBeingChecked in listOfMouseEventTargets)
            {
                var redraw = false;
                HandleMouseUpAction(eventArguments, eventType, clickInsideGraph, ref bResetTarget, ref redraw, titleBeingChecked);
                // If this target holds the capture RUB and its FB is false after handling, the
                // capture is released. A target with FB true keeps the capture.
                if (RUB.Item == titleBeingChecked)
                {
                    if (!titleBeingChecked.FB)
                        RUB.Item = null;
                }

                bReDraw |= redraw;
            }
            #endregion

            #region Walls and eventHandlerCalls
            // A ray is built from the release position and LFE picks an item along it. HAE runs on
            // the camera after picking and before the picked item is dispatched.
            UWB = PCE(new Vector2(chartMouseX, chartMouseY));
            var mousedPickableItem = LFE(eventArguments, UWB) as MouseItemBase;
            m_camera.HAE();

            var itemUnderMouse = false;
            if (mousedPickableItem != null)
            {
                // Each listed pickable type receives AEC with the release type, the ray and CC.A.
                // An item that matches none of these types gets no call and leaves itemUnderMouse
                // false.
                if (mousedPickableItem is Axis3DBase)
                {
                    itemUnderMouse = (mousedPickableItem as Axis3DBase).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is WallBase)
                {
                    itemUnderMouse = (mousedPickableItem as WallBase).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is SeriesBase3D)
                {
                    itemUnderMouse = (mousedPickableItem as SeriesBase3D).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is MeshModel)
                {
                    itemUnderMouse = (mousedPickableItem as MeshModel).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is VolumeModel)
                {
                    itemUnderMouse = (mousedPickableItem as VolumeModel).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is Rectangle3D)
                {
                    itemUnderMouse = (mousedPickableItem as Rectangle3D).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }
                else if (mousedPickableItem is Polygon3D)
                {
                    itemUnderMouse = (mousedPickableItem as Polygon3D).AEC(eventArguments, eventType, UWB, global::A.CC.A);
                }

                // A true result takes the release. The capture is set only if none is held, later
                // resets are suppressed, and a redraw is requested.
                if (itemUnderMouse)
                {
                    if (!bResetTarget)
                    {
                        //reflect that mouse has left the item
                        ViewBase.SetMousedItemToIdle(mousedPickableItem);
                    }
                    if (RUB.Item == null)
                        RUB.Item = mousedPickableItem;
                    bResetTarget = false;
                    bReDraw = true;
                }
            }
            #endregion

            #region Inform mouse left handling
            // Entries from index 1 onward in FZB are set idle, and entry 0 is left as it is. For
            // example, with three entries, entries 1 and 2 become idle; with zero or one entry,
            // nothing changes.
            var iCountPicks = FZB.Count;

            if (1 < iCountPicks)
            {
                for (int iIndex = 1; iIndex < iCountPicks; iIndex++)
                {
                    var itemAlsoPicked = FZB[iIndex].A as MouseItemBase;
                    ViewBase.SetMousedItemToIdle(itemAlsoPicked);
                }
            }

            #endregion

            // Without a redraw request, the result falls back to whether the zoom box style
            // differs from the style captured on entry.
            if (!bReDraw)
                return oldStyleZoomBox != OYB;

            return true;
        }

        /// <summary>
        /// base.DHC runs first. The pending action TXB then moves into UXB, which the Zoom branch
        /// of MouseUp reads, and TXB and XXB are cleared.
        /// </summary>
        internal override void DHC()
        {
            base.DHC();
            this.H.m_view3D.UXB = this.H.m_view3D.TXB;
            this.H.m_view3D.TXB = MouseButtonAction3D.None;
            this.H.m_view3D.XXB = false;
        }

        /// <summary>
        /// Scales an axis range around its centre by zoomFactor, or on log axes scales its
        /// exponents. SetRange is called only when either end actually changes. Linear example:
        /// range 0..10 with factor 2 has half-range 5 and midpoint 5; the half-range becomes 10,
        /// giving -5..15. A factor below 1 narrows the range instead, for example 0.5 gives
        /// 2.5..7.5.
        /// </summary>
        private void ShiftAxisRangesTowardsMaximum(Axis3DBase yAxisPrimary3D, double zoomFactor)
        {
            if (yAxisPrimary3D.m_scaleType == AxisScaleType.Linear)
            {
                var priRange = (yAxisPrimary3D.m_dMaximum - yAxisPrimary3D.m_dMinimum) / 2;
                var midPoint = yAxisPrimary3D.m_dMinimum + priRange;
                priRange *= zoomFactor;
                var minVal = midPoint - priRange;
                var maxVal = midPoint + priRange;
                if (yAxisPrimary3D.m_dMinimum != minVal || yAxisPrimary3D.m_dMaximum != maxVal)
                {
                    yAxisPrimary3D.SetRange(minVal, maxVal);
                }
            }
            else // log
            {
                // Log-scale zoom works on exponents: a non-negative minimum exponent is divided by the
                // factor and a non-negative maximum exponent is multiplied by it; negative exponents
                // are scaled the opposite way so the range widens. With base 10, range 10..1000 and
                // factor 2, exponents 1 and 3 become 0.5 and 6, giving about 3.16..1000000.
                var newMinVal = Math.Log(yAxisPrimary3D.m_dMinimum, yAxisPrimary3D.m_dLogBase);
                newMinVal = newMinVal >= 0 ? newMinVal / zoomFactor : newMinVal * zoomFactor;
                var minVal = Math.Pow(yAxisPrimary3D.m_dLogBase, newMinVal);
                newMinVal = Math.Log(yAxisPrimary3D.m_dMaximum, yAxisPrimary3D.m_dLogBase);
                newMinVal = newMinVal >= 0 ? newMinVal * zoomFactor : newMinVal / zoomFactor;
                var maxVal = Math.Pow(yAxisPrimary3D.m_dLogBase, newMinVal);
                // An exponent large enough to overflow Math.Pow gives infinity. It is replaced
                // with the largest double, so SetRange always receives a finite maximum.
                if (double.IsInfinity(maxVal))
                    maxVal = double.MaxValue;

                // The new minimum is never allowed below m_dZeroLogClamp, however small the scaled
                // exponent makes it.
                if (minVal < yAxisPrimary3D.m_dZeroLogClamp)
                    minVal = yAxisPrimary3D.m_dZeroLogClamp;

                if (yAxisPrimary3D.m_dMinimum != minVal || yAxisPrimary3D.m_dMaximum != maxVal)
                {
                    yAxisPrimary3D.SetRange(minVal, maxVal);
                }
            }


        }

        /// <summary>
        /// Raises the camera-changed event only when BZB is non-null, passing the camera, this view
        /// and F through H.WWC.
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            if (BZB != null)
            {
                H.WWC(BZB, new object[] { m_camera, this, F });
            }
        }

        /// <summary>
        /// Follows the same pattern as the camera event, passing the three box dimensions together
        /// with this view and F.
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            if (CZB != null)
            {
                H.WWC(CZB, new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, F });
            }
        }

        /// <summary>
        /// Returns true when a target or a started rotate, pan or zoom takes the press. Returns
        /// false when F or chart is null, when nothing is hit and no button maps to an action, or
        /// when a zoom is refused outside the box.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            if (F == null || chart == null)
                return false;

            base.MouseDown(eventArguments, eventType, chart);

            
            // RYB is built from m_pnMouseDownCoord right after the base call. It is the ray that
            // FixMousePickingOrigin later intersects with the box planes.
            RYB = PCE(new Vector2(m_pnMouseDownCoord.X, m_pnMouseDownCoord.Y));

            var clickInsideGraph = !m_bMouseIsOverGraph;

            var chartMouseX = chart.FU;
            var chartMouseY = chart.GU;

            // Unscaled location in the control, used for the pick ray and as the rotation start
            // point.
            var locationInControlUnscaled = chart.IU;

            #region title
            // Targets are tried in this order: title, scroll bars, legend box, annotations, axis
            // and title targets, then the picked 3D item. The first handler that returns true ends
            // the method, so later targets never see that press.
            if (this.H.m_title.m_bVisible && (this.H.m_title.m_bMouseInteraction))
            {
                if (HandleMouseDownAction(eventArguments, clickInsideGraph, this.H.m_title))
                    return true;
            }
            #endregion

            if (HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, clickInsideGraph))
                return true;

            if (HandleVerticalScrollBarsMouseDown(eventArguments, eventType, clickInsideGraph))
                return true;

            #region LegendBox3D
            if ((m_legendBox3D != null) && (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction))
            {
                if (chartMouseX >= m_legendBox3D.m_borderRect.X && chartMouseX <= m_legendBox3D.m_borderRect.Right && chartMouseY >= m_legendBox3D.m_borderRect.Y && chartMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    // Both legend pointers are cleared before the per-series tests, matching
                    // MouseUp, so those tests start from null.
                    m_legendBox3D.QTB = null;
                    m_legendBox3D.PTB = null;
                    List<SeriesBase3D> listAll = GetAll3DSeries();
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in listAll)
                        {
                            LegendBoxMouseObject legendItem = series;
                            if (legendItem.I(chartMouseX, chartMouseY, m_legendBox3D, this))
                                return true;
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in listAll)
                        {
                            LegendBoxMouseObject legendItem = series;
                            if (legendItem.J(chartMouseX, chartMouseY, m_legendBox3D, this))
                                return true;
                        }
                    }
                }
                // Reached when the pointer is outside the legend border or when no series took the
                // press.
                if (HandleMouseDownOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType, clickInsideGraph))
                    return true;
                if (HandleMouseDownAction(eventArguments, clickInsideGraph, this.m_legendBox3D))
                    return true;
            }
            #endregion

            #region Annotations
            var annotationsCount = m_listAnnotations.Count;
            if (annotationsCount > 0)
            {
                // Annotations run in reverse list order as in MouseUp, but here the first
                // annotation that accepts the press stops the search.
                for (var iLoop = annotationsCount - 1; 0 <= iLoop; iLoop--)
                {
                    var annotation = m_listAnnotations[iLoop];
                    if (HandleMouseDownAction(eventArguments, clickInsideGraph, annotation))
                        return true;
                }
            }
            #endregion

            #region Axes and titles
            var listOfMouseEventTargets = NFE(null);
            foreach (var titleBeingChecked in listOfMouseEventTargets)
            {
                if (HandleMouseDownAction(eventArguments, clickInsideGraph, titleBeingChecked))
                    return true;
            }

            #endregion

            #region Walls and eventHandlerCalls
            // UWB is rebuilt here from the unscaled location. HandleMouseDownAction passes UWB to
            // the axis, rectangle and polygon handlers, and this is the step in MouseDown where it
            // is refreshed.
            UWB = PCE(ExtensionsClass.VC(locationInControlUnscaled));
            var mousedPickableItem = LFE(eventArguments, UWB) as MouseItemBase;
            if (mousedPickableItem != null)
            {
                if (HandleMouseDownAction(eventArguments, clickInsideGraph, mousedPickableItem))
                    return true;
            }
            #endregion

            // Reached only when no target took the press.
            var leftDown = eventArguments.LeftButton == MouseButtonState.Pressed;
            var middleDown = eventArguments.MiddleButton == MouseButtonState.Pressed;
            var rightDown = eventArguments.RightButton == MouseButtonState.Pressed;

            // The button states are resolved to one action. FixMousePickingOrigin then tests the
            // box planes for that action and may set TYB.
            var mouseButtonAction = GetExpectedMouseButtonAction(leftDown, middleDown, rightDown);
            var hitInsideBoxPlane = FixMousePickingOrigin(mouseButtonAction);

            switch (mouseButtonAction)
            {
                case MouseButtonAction3D.Rotate:
                    {
                        // Rotation stores the starting pointer position, the camera target and
                        // location, the CVB and FVB values, and the three rotation angles, all as
                        // they are at press time.
                        GAE(locationInControlUnscaled);
                        SXB = ExtensionsClass.XC(locationInControlUnscaled, global::A.FC.A);
                        m_vPanZoomStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                        m_vPanZoomStartCamLocation = m_camera.EVB;
                        VXB = m_camera.CVB;
                        WXB = m_camera.FVB;
                        m_dCamRotationXOnStart = m_camera.m_dRotationX;
                        m_dCamRotationYOnStart = m_camera.m_dRotationY;
                        m_dCamRotationZOnStart = m_camera.m_dRotationZ;
                        return true;
                    }
                case MouseButtonAction3D.Pan:
                    KHC(chartMouseX, chartMouseY, mouseButtonAction);
                    return true;
                // The three primary pans share the same start call as Pan: KHC with the chart
                // position and the chosen action.
                case MouseButtonAction3D.PanPrimaryXZ:
                case MouseButtonAction3D.PanPrimaryXY:
                case MouseButtonAction3D.PanPrimaryYZ:
                    KHC(chartMouseX, chartMouseY, mouseButtonAction);
                    return true;
                case MouseButtonAction3D.ZoomXY:
                case MouseButtonAction3D.ZoomXZ:
                case MouseButtonAction3D.ZoomYZ:
                case MouseButtonAction3D.ZoomX:
                case MouseButtonAction3D.ZoomY:
                case MouseButtonAction3D.ZoomZ:
                    // This condition is the same as requiring hitInsideBoxPlane only when
                    // m_bLimitZoomInsideGraph is set. For example, with the limit on and the ray
                    // missing the box plane, no zoom starts.
                    if (!m_zoomPanOptions.m_bLimitZoomInsideGraph || m_zoomPanOptions.m_bLimitZoomInsideGraph && hitInsideBoxPlane)

                    {
                        KHC(chartMouseX, chartMouseY, mouseButtonAction);
                        return true;
                    } else
                    {
                        // A refused zoom clears both the pending and the active action, so a later
                        // release does not zoom out. The switch then breaks and the method returns
                        // false.
                        this.TXB = this.UXB = MouseButtonAction3D.None;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Actions are checked in a fixed priority order: Rotate, Pan, the three primary pans, the
        /// three two-axis zooms, then the single-axis zooms. The first action assigned to any
        /// pressed button wins. For example, left set to Pan and right set to Rotate, with both
        /// pressed, gives Rotate. No match, including no pressed buttons, gives None.
        /// </summary>
        private MouseButtonAction3D GetExpectedMouseButtonAction(bool leftDown, bool middleDown, bool rightDown)
        {
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.Rotate || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.Rotate) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.Rotate)))
                return MouseButtonAction3D.Rotate;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.Pan || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.Pan) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.Pan)))
                return MouseButtonAction3D.Pan;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryXY || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryXY) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryXY)))
                return MouseButtonAction3D.PanPrimaryXY;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryXZ || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryXZ) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryXZ)))
                return MouseButtonAction3D.PanPrimaryXZ;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryYZ || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryYZ) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryYZ)))
                return MouseButtonAction3D.PanPrimaryYZ;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomXY || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomXY) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomXY)))
                return MouseButtonAction3D.ZoomXY;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomXZ || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomXZ) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomXZ)))
                return MouseButtonAction3D.ZoomXZ;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomYZ || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomYZ) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomYZ)))
                return MouseButtonAction3D.ZoomYZ;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomX || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomX) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomX)))
                return MouseButtonAction3D.ZoomX;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomY || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomY) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomY)))
                return MouseButtonAction3D.ZoomY;
            if (leftDown && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomZ || (middleDown && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomZ) || ((rightDown && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomZ)))
                return MouseButtonAction3D.ZoomZ;

            return MouseButtonAction3D.None;
        }

        /// <summary>
        /// Checks whether the mouse-down ray hits the plane used by the given action inside the bounds of the 3D box.
        /// </summary>
        private bool FixMousePickingOrigin(MouseButtonAction3D intermediateMouseButtonAction)
        {
            // The intersection is written to SYB. RFE results are checked on X and Y, SFE results
            // on X and Z, and TFE results on Y and Z. A hit must lie within half of each box
            // dimension around the origin; for example, with m_fX 100, an X of 60 is outside the
            // ±50 bounds.
            if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomXY || intermediateMouseButtonAction == MouseButtonAction3D.PanPrimaryXY)
            {
                if (RFE(ref RYB, out SYB))
                {
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectY = m_dimensions.m_fY / 2;

                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectY <= SYB.Y && SYB.Y <= intersectY)
                    {
                        return true;
                    }
                }
            }
            else if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomXZ || intermediateMouseButtonAction == MouseButtonAction3D.PanPrimaryXZ)
            {
                if (SFE(ref RYB, out SYB))
                {
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;

                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectZ <= SYB.Z && SYB.Z <= intersectZ)
                    {
                        return true;
                    }
                }
            }
            else if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomYZ || intermediateMouseButtonAction == MouseButtonAction3D.PanPrimaryYZ)
            {
                if (TFE(ref RYB, out SYB))
                {
                    var intersectY = m_dimensions.m_fY / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;

                    if (-intersectY <= SYB.Y && SYB.Y <= intersectY &&
                        -intersectZ <= SYB.Z && SYB.Z <= intersectZ)
                    {
                        return true;
                    }
                }
            }
            else if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomX)
            {
                // Single-axis zooms try two planes that contain their axis. ZoomX tries XZ first
                // and falls back to XY when the XZ hit is outside or there is no XZ intersection.
                // TYB ends up naming the last plane that produced an intersection, or None if
                // neither did, even when the method returns false.
                TYB = MouseButtonAction3D.None;

                if (SFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomXZ;
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;

                    //instant check if user hits wall right away
                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectZ <= SYB.Z && SYB.Z <= intersectZ)
                    {
                        return true;
                    }
                    else
                    {
                        if (RFE(ref RYB, out SYB))
                        {
                            TYB = MouseButtonAction3D.ZoomXY;
                            var secondY = m_dimensions.m_fY / 2;
                            if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                                -secondY <= SYB.Y && SYB.Y <= secondY)
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (RFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomXY;
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectY = m_dimensions.m_fY / 2;
                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectY <= SYB.Y && SYB.Y <= intersectY)
                    {
                        return true;
                    }
                }
            }
            else if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomY)
            {
                // ZoomY tries the XY plane first, then YZ, with the same fallback and TYB rules as
                // ZoomX.
                TYB = MouseButtonAction3D.None;

                if (RFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomXY;
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectY = m_dimensions.m_fY / 2;

                    //instant check if user hits wall right away
                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectY <= SYB.Y && SYB.Y <= intersectY)
                    {
                        return true;
                    }
                    else
                    {
                        if (TFE(ref RYB, out SYB))
                        {
                            TYB = MouseButtonAction3D.ZoomYZ;
                            var intersectZ = m_dimensions.m_fZ / 2;

                            if (-intersectZ <= SYB.Z && SYB.Z <= intersectZ
                                && -intersectY <= SYB.Y && SYB.Y <= intersectY)
                            {
                                return true;
                            }
                        }

                    }
                }
                else if (TFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomYZ;
                    var intersectY = m_dimensions.m_fY / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;
                    if (-intersectZ <= SYB.Z && SYB.Z <= intersectZ &&
                        -intersectY <= SYB.Y && SYB.Y <= intersectY)
                    {
                        return true;
                    }
                }
            }
            else if (intermediateMouseButtonAction == MouseButtonAction3D.ZoomZ)
            {
                // ZoomZ tries the XZ plane first, then YZ, with the same fallback and TYB rules.
                TYB = MouseButtonAction3D.None;

                if (SFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomXZ;
                    var intersectX = m_dimensions.m_fX / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;

                    //instant check if user hits wall right away
                    if (-intersectX <= SYB.X && SYB.X <= intersectX &&
                        -intersectZ <= SYB.Z && SYB.Z <= intersectZ)
                    {
                        return true;
                    }
                    else
                    {
                        if (TFE(ref RYB, out SYB))
                        {
                            TYB = MouseButtonAction3D.ZoomYZ;
                            var intersectY = m_dimensions.m_fY / 2;

                            if (-intersectZ <= SYB.Z && SYB.Z <= intersectZ
                                && -intersectY <= SYB.Y && SYB.Y <= intersectY)
                            {
                                return true;
                            }
                        }

                    }
                }
                else if (TFE(ref RYB, out SYB))
                {
                    TYB = MouseButtonAction3D.ZoomYZ;
                    var intersectY = m_dimensions.m_fY / 2;
                    var intersectZ = m_dimensions.m_fZ / 2;
                    if (-intersectZ <= SYB.Z && SYB.Z <= intersectZ &&
                        -intersectY <= SYB.Y && SYB.Y <= intersectY)
                    {
                        return true;
                    }
                }
            }
            // Any other action, and any miss on the tested planes, reports false.
            return false;
        }

        /// <summary>
        /// Axes, 3D rectangles and 3D polygons are handled here, and every other item type goes to
        /// the base implementation. For these three types, AEC always receives the press with CC.F.
        /// The press is taken only when the item is not Disabled and nothing already holds the
        /// capture RUB.
        /// </summary>
        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            var asAxis3DBase = item as Axis3DBase;
            if (asAxis3DBase != null)
            {
                asAxis3DBase.AEC(eventArguments, MouseEventType.Down, UWB, global::A.CC.F);

                if(item.I != MouseItemBase.ObjectMouseState.Disabled)
                {
                    if (RUB.Item == null)
                    {
                        // Taking the capture also moves TUB to this item, after setting the
                        // previous TUB idle when it is a different object.
                        RUB.Item = item;

                        if (!ReferenceEquals(TUB, item))
                        {
                            //reflect that mouse has left the item
                            ViewBase.SetMousedItemToIdle(TUB);
                        }
                        TUB = item;
                        return true;
                    }
                }
                // A Disabled axis or an already held capture returns false without falling through
                // to the base handler.
                return false;
            }

            var asRectangle3D = item as Rectangle3D;
            if (asRectangle3D != null)
            {
                asRectangle3D.AEC(eventArguments, MouseEventType.Down, UWB, global::A.CC.F);

                if (item.I != MouseItemBase.ObjectMouseState.Disabled)
                {
                    if (RUB.Item == null)
                    {
                        RUB.Item = item;

                        if (!ReferenceEquals(TUB, item))
                        {
                            //reflect that mouse has left the item
                            ViewBase.SetMousedItemToIdle(TUB);
                        }
                        TUB = item;
                        return true;
                    }
                }
                return false;
            }

            var asPolygon3D = item as Polygon3D;
            if (asPolygon3D != null)
            {
                asPolygon3D.AEC(eventArguments, MouseEventType.Down, UWB, global::A.CC.F);

                if (item.I != MouseItemBase.ObjectMouseState.Disabled)
                {
                    if (RUB.Item == null)
                    {
                        RUB.Item = item;

                        if (!ReferenceEquals(TUB, item))
                        {
                            //reflect that mouse has left the item
                            ViewBase.SetMousedItemToIdle(TUB);
                        }
                        TUB = item;
                        return true;
                    }
                }
                return false;
            }

            // Items that are not axes, rectangles or polygons get the base view's press handling,
            // with the same outside-graph flag.
            return base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);
        }

    }
}
