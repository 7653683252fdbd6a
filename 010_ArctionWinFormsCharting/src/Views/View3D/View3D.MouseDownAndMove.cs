/*
 * Routes mouse presses and moves in the 3D chart view to the element under the pointer, and
 * otherwise starts a camera rotation, pan or zoom. MouseDown and MouseMoved both test elements in
 * a fixed priority: the chart title, the scrollbars, the legend box, annotations from the top,
 * then the nearest 3D object. GetMouseOverObject finds that object by casting the world-space ray
 * against models, series, walls, axes, rectangles and polygons, then sorting the hits by depth. A
 * press that claims an item stores it in mouseItemThatHasFocus, and later moves go to that item
 * first while it stays active.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using Arction.RenderingDefinitions;
using DXMath = SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {     
        /// <summary>
        /// Scales the axis range by dMultiplier and calls SetRange only when a bound really
        /// changes, so an unchanged range triggers no update. A linear axis is stretched around its
        /// midpoint. For example, minimum 0, maximum 10 and multiplier 2 give half-span 5 and
        /// center 5; the half-span then scales to 10, so the new range is -5 to 15. A multiplier
        /// below 1 narrows the range instead.
        /// </summary>
        void AutoFitAxes(Axis3DBase axisX, double dMultiplier)
        {
            if(axisX.m_scaleType == AxisScaleType.Linear)
            {
                double dHalfSpan = (axisX.m_dMaximum - axisX.m_dMinimum) / 2.0;
                double dCenter = axisX.m_dMinimum + dHalfSpan;
                dHalfSpan *= dMultiplier;
                double dNew_Minimum = dCenter - dHalfSpan;
                double dNew_Maximum = dCenter + dHalfSpan;
                // With multiplier 1 the recomputed bounds usually equal the old ones and SetRange
                // is skipped, but the test is exact, so a tiny floating-point difference is enough
                // to call it.
                if (axisX.m_dMinimum != dNew_Minimum || axisX.m_dMaximum != dNew_Maximum)
                {
                    axisX.SetRange(dNew_Minimum, dNew_Maximum);
                }
            }
            else
            {
                // A logarithmic axis is scaled in exponent space: the minimum's exponent is
                // divided by dMultiplier and the maximum's is multiplied by it. With base 10,
                // minimum 10, maximum 1000 and multiplier 2, exponent 1 becomes 0.5 (minimum about
                // 3.16) and exponent 3 becomes 6 (maximum 1,000,000).
                double sy = Math.Log(axisX.m_dMinimum, axisX.m_dLogBase) / dMultiplier;
                double dNew_Minimum = Math.Pow(axisX.m_dLogBase, sy);
                sy = Math.Log(axisX.m_dMaximum, axisX.m_dLogBase) * dMultiplier;
                double dNew_Maximum = Math.Pow(axisX.m_dLogBase, sy);
                // Math.Pow returns positive infinity once the exponent is too large for a double,
                // so the maximum is held at Double.MaxValue to keep the range finite.
                if(Double.IsInfinity(dNew_Maximum))
                {
                    dNew_Maximum = Double.MaxValue;
                }
                // A minimum below 1 has a negative exponent, so a multiplier below 1 makes it
                // smaller still. For example, 0.01 with multiplier 0.5 gives exponent -4, which is
                // 0.0001. The result is raised to m_dZeroLogClamp whenever it falls under that
                // floor.
                if(dNew_Minimum < axisX.m_dZeroLogClamp)
                {
                    dNew_Minimum = axisX.m_dZeroLogClamp;
                }
                if (axisX.m_dMinimum != dNew_Minimum || axisX.m_dMaximum != dNew_Maximum)
                {
                    axisX.SetRange(dNew_Minimum, dNew_Maximum);
                }
            }
        }
        
        /// <summary>
        /// Skips the InvokeEventHandler call when QW is null; otherwise it passes QW with an
        /// argument array of the camera, this view and the chart, in that order.
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            if (QW != null)
            {
                m_chart.InvokeEventHandler(QW, new object[] { m_camera, this, Chart });
            }
        }

        /// <summary>
        /// Works the same way for RW: the argument array holds the three dimensions m_fX, m_fY and
        /// m_fZ, then this view and the chart, and nothing is invoked while RW is null.
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            if (RW != null)
            {
                m_chart.InvokeEventHandler(RW, new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, Chart });
            }
        }
        
        /// <summary>
        /// Finds what a press should act on and returns true as soon as one candidate takes it, so
        /// later candidates are not tried. The order sets the priority: chart title, horizontal
        /// then vertical scrollbars, legend box, annotations, axis titles, the nearest ray-hit 3D
        /// object, and only then a camera action from GetMouseAction. A false return means the
        /// press was not consumed. That happens when no button action is configured, or when a
        /// limited zoom is pressed outside the graph box.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Both the view's own chart and the passed chart must exist; if either is missing,
            // nothing is handled and the base handler is not called.
            if (Chart == null || chart == null)
            {
                return false;
            }

            base.MouseDown(eventArguments, eventType, chart);

            // The ray through m_pnMouseDownCoord is stored in MAB, which IsMouseOverZoomZone later
            // intersects with the planes of the graph box.
            MAB = GetWorldSpaceViewRay(new SharpDX.Vector2(m_pnMouseDownCoord.X, m_pnMouseDownCoord.Y));
            // True when the pointer is not over the graph; it is passed to HandleMouseDownAction
            // as the argument named bIsOutsideGraphArea.
            bool bIsMouseOverGraph = !m_bMouseIsOverGraph;

            // Pixel coordinates are truncated to int for the legend rectangle tests and for
            // StartPanZoomRotationOperation.
            int nMouseX = (int)chart.MouseX;
            int nMouseY = (int)chart.MouseY;
            // The unrounded Double2 position feeds the ray used for hit testing and the rotation
            // setup, while the int copies serve the rectangle tests.
            Double2 d2dPnMouseLocation = chart.MouseLocation;

            //Chart title (MouseUp when mouse over item).
            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction && this.HandleMouseDownAction(eventArguments, bIsMouseOverGraph, m_chart.m_title))
                return true;

            //Handle horizontal scrollbars.
            if (this.HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, bIsMouseOverGraph))
                return true;

            //Handle vertical scrollbars.
            if (this.HandleVerticalScrollBarsMouseDown(eventArguments, eventType, bIsMouseOverGraph))
                return true;

            //Legend box.
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
            {
                // The bounds are inclusive, so a press exactly on the Right or Bottom edge of
                // m_borderRect still counts as inside the legend box.
                if (nMouseX >= m_legendBox3D.m_borderRect.X && nMouseX <= m_legendBox3D.m_borderRect.Right && nMouseY >= m_legendBox3D.m_borderRect.Y && nMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    //Disable checkbox and title item boxes - they are needed on MouseUp only.
                    m_legendBox3D.TitleMouseMoveObject = null;
                    m_legendBox3D.CB_MouseMoveObject = null;

                    //Before iterating series, make sure that series are collected to series collection for legend sizing.
                    System.Collections.Generic.List<SeriesBase3D> seriesList = this.GetAll3DSeries();
                    // With checkboxes shown, each series' checkbox is tested and the first hit
                    // ends the press; series titles are not tested in this mode.
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in seriesList)
                        {
                            LegendBoxMouseObject seriesMouseObject = (LegendBoxMouseObject)series;
                            if (seriesMouseObject.OnMouseDownOnCheckbox(nMouseX, nMouseY, m_legendBox3D, this))
                                return true;
                        }
                    }
                    else
                    {
                        foreach (SeriesBase3D series in seriesList)
                        {
                            LegendBoxMouseObject seriesMouseObject = (LegendBoxMouseObject)series;
                            if (seriesMouseObject.OnMouseDownOnTitle(nMouseX, nMouseY, m_legendBox3D, this))
                            {
                                // Without checkboxes, the first series whose legend title is hit
                                // becomes ItemUnderMouse before seriesTitleMouseAction runs, so
                                // that action sees the clicked series.
                                m_legendBox3D.ItemUnderMouse = series;
                                m_legendBox3D.seriesTitleMouseAction(eventType);
                                return true;
                            }
                        }
                    }
                }
                
                //Legend box scrollbars.
                if (this.HandleMouseDownOnLegendBoxScrollBars(m_legendBox3D, eventArguments, eventType, bIsMouseOverGraph))
                    return true;

                //Select legend box if not over series or axis (click).
                if (this.HandleMouseDownAction(eventArguments, bIsMouseOverGraph, m_legendBox3D))
                    return true;
            }

            //Annotations are drawn last on top of anything else. Give priority to larger z-order annotations for selection if Annotations overlap.
            int nAnnotationCount = m_listAnnotations.Count;
            if (nAnnotationCount > 0)
            {
                // Index Count-1 is tried first and index 0 last; the first annotation that
                // HandleMouseDownAction accepts ends the press, and an empty list skips the loop.
                for (int i = nAnnotationCount - 1; 0 <= i; i--)
                {
                    Annotation3D annotation = m_listAnnotations[i];
                    if (this.HandleMouseDownAction(eventArguments, bIsMouseOverGraph, annotation))
                        return true;
                }
            }

            //Axis titles (MouseUp when mouse over item). These do not overlap with anything else, we may test them here early.
            foreach (AxisTitle3D axisTitle in this.GetAllVisibleAxisTitles(null))
            {
                // GetAllVisibleAxisTitles is called with null here, whereas MouseMoved passes the
                // item it has already handled.
                if (this.HandleMouseDownAction(eventArguments, bIsMouseOverGraph, axisTitle))
                    return true;
            }

            // m_rayMouseWorldSpace must be refreshed before GetMouseOverObject and
            // HandleMouseDownAction run. The Axis3DBase, Rectangle3D and Polygon3D branches of
            // HandleMouseDownAction pass this field to OnMouseEvent, so a stale ray would send the
            // press to the wrong spot.
            m_rayMouseWorldSpace = GetWorldSpaceViewRay(ExtensionsClass.ToVector2(d2dPnMouseLocation));
            //Other mouse over object = axis, series.
            MouseItemBase mouseOverObject = this.GetMouseOverObject(eventArguments, m_rayMouseWorldSpace) as MouseItemBase;
            // Only the nearest hit is offered the press. If it refuses, items behind it are not
            // tried and control falls through to the camera actions.
            if (mouseOverObject != null)
            {
                if (this.HandleMouseDownAction(eventArguments, bIsMouseOverGraph, mouseOverObject))
                    return true;
            }

            // Each flag tests equality with one MouseButtons value, so at most one is true and
            // GetMouseAction returns the action set for that single button.
            bool bLeftButton = eventArguments.Button == MouseButtons.Left;
            bool bMiddleButton = eventArguments.Button == MouseButtons.Middle;
            bool bRightButton = eventArguments.Button == MouseButtons.Right;

            MouseButtonAction3D action = GetMouseAction(bLeftButton, bMiddleButton, bRightButton);

            //Store camera view target on rotation start here.
            if (action == MouseButtonAction3D.Rotate)
            {
                // Picks the axis for the operation from the press point. It then stores the
                // distance from the press point to the center of m_axis3DBaseDisplayRectCenter's
                // RenderRect; a press at (500, 300) with the center at (400, 300) stores 100.
                SetSelectedAxisForMouseOperation(d2dPnMouseLocation);
                m_bRotationOperationRadius = ExtensionsClass.GetDistance(d2dPnMouseLocation, m_axis3DBaseDisplayRectCenter.RenderRect.Center);
                // Copies the camera's target, location, up and direction vectors and its three
                // rotation angles as the starting pose of this drag; the target is built field by
                // field into a new Vector3.
                m_vPanZoomStartCamTarget = new SharpDX.Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                m_vPanZoomStartCamLocation = m_camera.Location;
                m_vUpStart = m_camera.Up;
                m_vStartCameraDirectionVector = m_camera.DirectionVector;
                m_dCamRotationXOnStart = m_camera.m_dRotationX;
                m_dCamRotationYOnStart = m_camera.m_dRotationY;
                m_dCamRotationZOnStart = m_camera.m_dRotationZ;
                // The drag is a turn from here (the move step turns the camera, the release ends it), with the pointer in radians.
                m_enumMouseDragAction = MouseButtonAction3D.Rotate;
                m_camera.BeginMouseRotation(d2dPnMouseLocation * GetRotationSensitivityRadians());

                // Rotation returns before IsMouseOverZoomZone runs, so no zone limit applies to
                // it.
                return true;
            }
            //Start pan/zoom/rotation.
            else if (action == MouseButtonAction3D.Pan) //Free pan, only set values for pan and pan zoom operations.
            {
                // Free pan starts wherever the pointer is and also returns before the zoom-zone
                // test.
                this.StartPanZoomRotationOperation(nMouseX, nMouseY, action);

                return true;
            }
            // Runs for every remaining action. For the pan-primary and zoom actions it also writes
            // NAB, and for ZoomX, ZoomY and ZoomZ it writes OAB; only the zoom branch below reads
            // the returned flag.
            bool bCheckZoomPanZone = IsMouseOverZoomZone(action);
            // A pan along a primary plane starts even when the ray misses the graph box, because
            // the zone flag is not read here.
            if (action == MouseButtonAction3D.PanPrimaryXZ || action == MouseButtonAction3D.PanPrimaryXY || action == MouseButtonAction3D.PanPrimaryYZ)
            {
                this.StartPanZoomRotationOperation(nMouseX, nMouseY, action);

                return true;
            }
            if(action == MouseButtonAction3D.ZoomXY || action == MouseButtonAction3D.ZoomXZ || action == MouseButtonAction3D.ZoomYZ || action == MouseButtonAction3D.ZoomX || action == MouseButtonAction3D.ZoomY || action == MouseButtonAction3D.ZoomZ)
            {
                // The condition reduces to this: start unless m_bLimitZoomInsideGraph is set and
                // the press ray misses the matching face of the box.
                if (!m_zoomPanOptions.m_bLimitZoomInsideGraph || (m_zoomPanOptions.m_bLimitZoomInsideGraph && bCheckZoomPanZone))
                {
                    this.StartPanZoomRotationOperation(nMouseX, nMouseY, action);

                    return true;
                }
                else
                    m_eMouseButtonOperation = m_eMouseButtonAction = MouseButtonAction3D.None;
            }

            // Reached when no camera action applies, or after a limited zoom was pressed outside
            // the box; in that case m_eMouseButtonOperation and m_eMouseButtonAction were both
            // reset to None first.
            return false;
        }

        /// <summary>
        /// Maps the pressed button to its configured action by testing the actions in a fixed
        /// order: Rotate, Pan, PanPrimaryXY, PanPrimaryXZ, PanPrimaryYZ, then ZoomXY, ZoomXZ,
        /// ZoomYZ, ZoomX, ZoomY, ZoomZ. Since at most one button flag is true, the result is that
        /// button's setting when it is one of these values. It is None for any other setting, or
        /// when no flag is set.
        /// </summary>
        MouseButtonAction3D GetMouseAction(bool bLeftButton, bool bMiddleButton, bool bRightButton)
        {
            MouseButtonAction3D action;
            //Get based on which mouse button is pressed.
            if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.Rotate || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.Rotate || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.Rotate)
            {
                action = MouseButtonAction3D.Rotate;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.Pan || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.Pan || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.Pan)
            {
                action = MouseButtonAction3D.Pan;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryXY || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryXY || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryXY)
            {
                action = MouseButtonAction3D.PanPrimaryXY;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryXZ || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryXZ || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryXZ)
            {
                action = MouseButtonAction3D.PanPrimaryXZ;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.PanPrimaryYZ || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.PanPrimaryYZ || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.PanPrimaryYZ)
            {
                action = MouseButtonAction3D.PanPrimaryYZ;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomXY || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomXY || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomXY)
            {
                action = MouseButtonAction3D.ZoomXY;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomXZ || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomXZ || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomXZ)
            {
                action = MouseButtonAction3D.ZoomXZ;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomYZ || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomYZ || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomYZ)
            {
                action = MouseButtonAction3D.ZoomYZ;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomX || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomX || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomX)
            {
                action = MouseButtonAction3D.ZoomX;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomY || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomY || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomY)
            {
                action = MouseButtonAction3D.ZoomY;
            }
            else if (bLeftButton && m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3D.ZoomZ || bMiddleButton && m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3D.ZoomZ || bRightButton && m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3D.ZoomZ)
            {
                action = MouseButtonAction3D.ZoomZ;
            }
            else
            {
                // This branch also covers buttons such as XButton1, for which all three flags are
                // false.
                action = MouseButtonAction3D.None;
            }
            return action;

        }

        /// <summary>
        /// Intersects the press ray MAB with the plane the action works in and checks the hit
        /// against the graph box. The box is centered at the origin, with half-widths of half of
        /// each m_dimensions value. With m_fX 100 and m_fY 50, the XY test accepts X from -50 to 50
        /// and Y from -25 to 25, so a hit at (30, 20) is inside and one at (60, 0) is not. Edges
        /// count as inside, and the last intersection point is left in NAB.
        /// </summary>
        bool IsMouseOverZoomZone(MouseButtonAction3D action)
        {
            if (action == MouseButtonAction3D.ZoomXY || action == MouseButtonAction3D.PanPrimaryXY)
            {
                if (this.GetIntersectionWithZPlane(ref MAB, out NAB))
                {
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderY = m_dimensions.m_fY / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                        return true;
                }
            }
            else if (action == MouseButtonAction3D.ZoomXZ || action == MouseButtonAction3D.PanPrimaryXZ)
            {
                if (this.GetIntersectionWithYPlane(ref MAB, out NAB))
                {
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderZ <= NAB.Z && NAB.Z <= fBorderZ)
                        return true;
                }
            }
            else if (action == MouseButtonAction3D.ZoomYZ || action == MouseButtonAction3D.PanPrimaryYZ)
            {
                if (this.GetIntersectionWithXPlane(ref MAB, out NAB))
                {
                    float fBorderY = m_dimensions.m_fY / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderY <= NAB.Y && NAB.Y <= fBorderY && -fBorderZ <= NAB.Z && NAB.Z <= fBorderZ)
                        return true;
                }
            }
            else if (action == MouseButtonAction3D.ZoomX)
            {
                // A single-axis zoom can start on either of the two faces that contain the axis.
                // OAB ends as the face of the last plane the ray met: ZoomXZ for the Y plane,
                // ZoomXY for the Z plane, or None when it meets neither.
                OAB = MouseButtonAction3D.None;
                // ZoomX tries the Y plane first. If that hit falls outside the box, or the ray
                // does not meet the Y plane at all, it tries the Z plane.
                if (this.GetIntersectionWithYPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomXZ;
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderZ <= NAB.Z && NAB.Z <= fBorderZ)
                        return true;
                    else if (this.GetIntersectionWithZPlane(ref MAB, out NAB))
                    {
                        OAB = MouseButtonAction3D.ZoomXY;
                        float fBorderY = m_dimensions.m_fY / 2f;
                        if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                            return true;
                    }
                }
                else if (this.GetIntersectionWithZPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomXY;
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderY = m_dimensions.m_fY / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                        return true;
                }
            }
            else if (action == MouseButtonAction3D.ZoomY)
            {
                // ZoomY tries the Z plane first and sets OAB to ZoomXY, then the X plane, which
                // sets OAB to ZoomYZ.
                OAB = MouseButtonAction3D.None;
                if (this.GetIntersectionWithZPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomXY;
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderY = m_dimensions.m_fY / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                        return true;
                    else if (this.GetIntersectionWithXPlane(ref MAB, out NAB))
                    {
                        OAB = MouseButtonAction3D.ZoomYZ;
                        float fBorderZ = m_dimensions.m_fZ / 2f;
                        if (-fBorderZ <= NAB.Z && NAB.Z <= fBorderZ && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                            return true;
                    }
                }
                else if (this.GetIntersectionWithXPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomYZ;
                    float fBorderY = m_dimensions.m_fY / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderZ <= NAB.Z && NAB.Z <= fBorderZ && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                        return true;
                }
            }
            else if (action == MouseButtonAction3D.ZoomZ)
            {
                // ZoomZ tries the Y plane first and sets OAB to ZoomXZ, then the X plane, which
                // sets OAB to ZoomYZ.
                OAB = MouseButtonAction3D.None;
                if (this.GetIntersectionWithYPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomXZ;
                    float fBorderX = m_dimensions.m_fX / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderX <= NAB.X && NAB.X <= fBorderX && -fBorderZ <= NAB.Z && NAB.Z <= fBorderZ)
                        return true;
                    else if (this.GetIntersectionWithXPlane(ref MAB, out NAB))
                    {
                        OAB = MouseButtonAction3D.ZoomYZ;
                        float fBorderY = m_dimensions.m_fY / 2f;
                        if (-fBorderZ <= NAB.Z && NAB.Z <= fBorderZ && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                            return true;
                    }
                }
                else if (this.GetIntersectionWithXPlane(ref MAB, out NAB))
                {
                    OAB = MouseButtonAction3D.ZoomYZ;
                    float fBorderY = m_dimensions.m_fY / 2f;
                    float fBorderZ = m_dimensions.m_fZ / 2f;
                    if (-fBorderZ <= NAB.Z && NAB.Z <= fBorderZ && -fBorderY <= NAB.Y && NAB.Y <= fBorderY)
                        return true;
                }
            }
            // Also returned for Rotate, Pan and None, which match no branch and leave NAB and OAB
            // unchanged.
            return false;
        }

        /// <summary>
        /// Axes, 3D rectangles and 3D polygons get the press as a ray event with overlap ignored;
        /// every other item type goes to the base implementation. After the event, the item claims
        /// focus only if it left Idle and no other item holds focus. The previously moused item is
        /// then set idle unless it is the same item, and this item becomes m_lastMousedOverItem.
        /// </summary>
        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            if(item is Axis3DBase)
            {
                (item as Axis3DBase).OnMouseEvent(eventArguments, MouseEventType.Down, m_rayMouseWorldSpace, MouseEventOverlapCheck3D.IgnoreOverlap);
                // If another item already holds focus, the press is still delivered to this item
                // but the method returns false, so MouseDown keeps looking.
                if (item.m_objectMouseState != MouseItemBase.ObjectMouseState.Idle && mouseItemThatHasFocus.Item == null)
                {
                    mouseItemThatHasFocus.Item = item;
                    if (m_lastMousedOverItem != item)
                        ViewBase.SetMousedItemToIdle(m_lastMousedOverItem);
                    m_lastMousedOverItem = item;
                    return true;
                }
                else
                    return false;
            }
            else if (item is Rectangle3D)
            {
                (item as Rectangle3D).OnMouseEvent(eventArguments, MouseEventType.Down, m_rayMouseWorldSpace, MouseEventOverlapCheck3D.IgnoreOverlap);
                if (item.m_objectMouseState != MouseItemBase.ObjectMouseState.Idle && mouseItemThatHasFocus.Item == null)
                {
                    mouseItemThatHasFocus.Item = item;
                    if (m_lastMousedOverItem != item)
                        ViewBase.SetMousedItemToIdle(m_lastMousedOverItem);
                    m_lastMousedOverItem = item;
                    return true;
                }
                else
                    return false;
            }
            else if (item is Polygon3D)
            {
                (item as Polygon3D).OnMouseEvent(eventArguments, MouseEventType.Down, m_rayMouseWorldSpace, MouseEventOverlapCheck3D.IgnoreOverlap);
                if (item.m_objectMouseState != MouseItemBase.ObjectMouseState.Idle && mouseItemThatHasFocus.Item == null)
                {
                    mouseItemThatHasFocus.Item = item;
                    if (m_lastMousedOverItem != item)
                        ViewBase.SetMousedItemToIdle(m_lastMousedOverItem);
                    m_lastMousedOverItem = item;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                return base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);
            }
        }
        
        /// <summary>
        /// Casts the ray against every hit-testable 3D element and returns the one with the
        /// smallest hit depth, or null when nothing is hit. Hits collect in the list PW, which is
        /// cleared at each call, so its contents hold only until the next call. Mesh models, volume
        /// models, walls, axes, rectangles and polygons are tested one after another, while series
        /// are tested in parallel.
        /// </summary>
        object GetMouseOverObject(MouseEventArgs eventArguments, DXMath.Ray WorldSpaceViewRay)
        {
            object mouseOverItem = null;
            // Screen coordinates come from the chart, not from eventArguments, and are truncated
            // to int for the bounding-box tests.
            int nScreenPointX = (int)m_chart.MouseX;
            int nScreenPointY = (int)m_chart.MouseY;

            System.Collections.Generic.List<SeriesBase3D> series3D = this.GetAll3DSeries();

            // PW is created with capacity 10 on first use and cleared on later calls, so no new
            // list is allocated for each mouse event.
            if (PW == null)
                PW = new System.Collections.Generic.List<HitData>(10);
            else
                PW.Clear();

            // One depth variable is shared by the sequential tests; each hit copies it into its
            // HitData at once, so later tests overwriting it do no harm.
            float fHitDepth = 0;

            // The outer null check and the ?? fallback each make a null list skip the loop;
            // invisible meshes are skipped before their hit test runs.
            if (m_listMeshModels != null)
            {
                foreach (MeshModel meshModel in this.m_listMeshModels ?? Enumerable.Empty<MeshModel>())
                {
                    if (meshModel.m_bVisible && meshModel.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth))
                    {
                        HitData hitData;
                        hitData.Item = meshModel;
                        hitData.Depth = fHitDepth;
                        hitData.MouseButtons = eventArguments.Button;
                        PW.Add(hitData);
                    }
                }
            }

            if (m_listVolumeModels != null)
            {
                foreach (VolumeModel volumeModel in this.m_listVolumeModels ?? Enumerable.Empty<VolumeModel>())
                {
                    if (volumeModel.m_bVisible && volumeModel.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth))
                    {
                        HitData hitData;
                        hitData.Item = volumeModel;
                        hitData.Depth = fHitDepth;
                        hitData.MouseButtons = eventArguments.Button;
                        PW.Add(hitData);
                    }
                }
            }

            object lockSeries3DHit = new object();
            // Each series is tested on a worker thread with its own depth variable, and PW.Add is
            // locked because List<T> does not support concurrent writes. The order of series hits
            // in PW varies between runs; the depth sort afterwards hides this except for equal
            // depths.
            Parallel.ForEach(series3D, ParallelTools.FastestOptions, delegate (SeriesBase3D series)
            {
                float discretePointHitDepth_thr;

                // A series counts as hit only if its bounding box passes and then
                // HittestDiscretePoints also passes; the depth kept is the one from
                // HittestDiscretePoints.
                if (series.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out discretePointHitDepth_thr))
                {
                    if (series.HittestDiscretePoints(WorldSpaceViewRay, out discretePointHitDepth_thr))
                    {
                        HitData hitData;
                        hitData.Item = series;
                        hitData.Depth = discretePointHitDepth_thr;
                        hitData.MouseButtons = eventArguments.Button;

                        lock (lockSeries3DHit)
                        {
                            PW.Add(hitData);
                        }
                    }
                }

            });

            foreach (WallBase wall in this.GetWalls())
            {
                // A wall for which IsWallOppositeToCameraDirection returns true at the camera
                // location is left out, even when the ray hits its bounding box.
                if (wall.m_bVisible && wall.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth) && !wall.IsWallOppositeToCameraDirection(m_camera.Location))
                {
                    HitData hitData;
                    hitData.Item = wall;
                    hitData.Depth = fHitDepth;
                    hitData.MouseButtons = eventArguments.Button;
                    PW.Add(hitData);
                }
            }

            foreach (Axis3DBase axis in this.GetAxes())
            {
                Axis3DBase.HitSide hitSide = Axis3DBase.HitSide.None;
                if (axis.m_bVisible)
                {
                    // An axis is hit by its bounding box or, failing that, by its major tick
                    // boxes. Because || short-circuits, the tick boxes are tested only when the
                    // box test fails, and the stored depth comes from whichever test ran last.
                    if (axis.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth, out hitSide) || axis.HittestMajorTickBoxes(WorldSpaceViewRay, out fHitDepth))
                    {
                        HitData hitData;                        
                        hitData.Item = axis;
                        hitData.Depth = fHitDepth;
                        hitData.MouseButtons = eventArguments.Button;
                        PW.Add(hitData);
                    }
                }
            }

            // Rectangles and polygons are tested last, but the sort by depth that follows means
            // test order matters only for hits at equal depth.
            if (m_listRectangles != null)
            {
                foreach (Rectangle3D rectangle in this.m_listRectangles ?? Enumerable.Empty<Rectangle3D>())
                {
                    if (rectangle.m_bVisible && rectangle.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth))
                    {
                        HitData hitData;
                        hitData.Item = rectangle;
                        hitData.Depth = fHitDepth;
                        hitData.MouseButtons = eventArguments.Button;
                        PW.Add(hitData);
                    }
                }
            }

            if (m_listPolygons != null)
            {
                foreach (Polygon3D polygon in this.m_listPolygons ?? Enumerable.Empty<Polygon3D>())
                {
                    if (polygon.m_bVisible && polygon.HittestBoundingBox(nScreenPointX, nScreenPointY, WorldSpaceViewRay, out fHitDepth))
                    {
                        HitData hitData;
                        hitData.Item = polygon;
                        hitData.Depth = fHitDepth;
                        hitData.MouseButtons = eventArguments.Button;
                        PW.Add(hitData);
                    }
                }
            }

            Comparison<HitData> sortDelegate = new Comparison<HitData>(TestHitDataDepth);
            // Sorting with TestHitDataDepth puts the nearest hit first. List.Sort is not stable,
            // so among hits at equal depth the returned item is not fixed.
            PW.Sort(sortDelegate);

            if (PW.Count > 0)
            {
                mouseOverItem = PW[0].Item;
            }
            else
            {
                mouseOverItem = null;
            }
            
            return mouseOverItem;
        }
               
        /// <summary>
        /// Compares two hits by Depth in ascending order: depths 2.5 and 4.0 give -1, so the 2.5
        /// hit sorts first, and equal depths give 0.
        /// </summary>
        internal static int TestHitDataDepth(HitData h0, HitData h1)
        {
            if (h0.Depth < h1.Depth)
                return -1;
            else if (h0.Depth == h1.Depth)
                return 0;
            else
                return 1;
        }
        
        /// <summary>
        /// Sends a mouse move to at most one element and returns true once one handles it. A
        /// focused item that is mid-interaction gets the move first. Then come the chart title, the
        /// scrollbars, the legend box with its series highlight, and annotations from the top. Next
        /// is the nearest ray-hit object, checked for overlap, and finally series, mesh and volume
        /// models, axis titles, walls and rectangles, in that order.
        /// </summary>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            if (chart == null || Chart == null)
                return false;

            // The inverse of m_bMouseIsOverGraph, passed as the outside-graph flag to each
            // HandleMouseMoveAction call below.
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            int nMouseX = (int)chart.MouseX;
            int nMouseY = (int)chart.MouseY;

            // The ray is refreshed first so that GetMouseOverObject casts from the current
            // pointer. When base.MouseMoved then reports the move as handled, this method stops
            // and returns false without offering the move to any item here.
            m_rayMouseWorldSpace = this.GetWorldSpaceViewRay(new SharpDX.Vector2(nMouseX, nMouseY));

            //Handle mouse moved action within parent class.
            if (base.MouseMoved(eventArguments, eventType, chart))
                return false;
            
            // Stays null unless the focused item is in an active state; when set, each later stage
            // skips that item so it is not offered the same move twice.
            MouseItemBase alreadyHandledItem = null;

            //Mouse item with focus.
            if (mouseItemThatHasFocus.Item is MouseItemBase)
            {
                MouseItemBase mouseItemWithFocus = mouseItemThatHasFocus.Item as MouseItemBase;
                // Active means any state other than IdleMouseOver, Idle and Release. Axes, walls,
                // series, mesh models and volume models take the move through OnMouseEvent with
                // overlap ignored. Any other focused item goes through HandleMouseMoveAction with
                // the outside-graph flag forced to false.
                if (mouseItemWithFocus.m_objectMouseState != MouseItemBase.ObjectMouseState.IdleMouseOver && mouseItemWithFocus.m_objectMouseState != MouseItemBase.ObjectMouseState.Idle && mouseItemWithFocus.m_objectMouseState != MouseItemBase.ObjectMouseState.Release)
                {
                    alreadyHandledItem = mouseItemWithFocus;

                    bool bIsMouseActionHandeled = false;

                    if (mouseItemWithFocus is Axis3DBase)
                        bIsMouseActionHandeled = this.OnMouseEvent(eventArguments, eventType, mouseItemWithFocus, MouseEventOverlapCheck3D.IgnoreOverlap);
                    else if (mouseItemWithFocus is WallBase)
                        bIsMouseActionHandeled = this.OnMouseEvent(eventArguments, eventType, mouseItemWithFocus, MouseEventOverlapCheck3D.IgnoreOverlap);
                    else if (mouseItemWithFocus is SeriesBase3D)
                        bIsMouseActionHandeled = this.OnMouseEvent(eventArguments, eventType, mouseItemWithFocus, MouseEventOverlapCheck3D.IgnoreOverlap);
                    else if (mouseItemWithFocus is MeshModel)
                        bIsMouseActionHandeled = this.OnMouseEvent(eventArguments, eventType, mouseItemWithFocus, MouseEventOverlapCheck3D.IgnoreOverlap);
                    else if (mouseItemWithFocus is VolumeModel)
                        bIsMouseActionHandeled = this.OnMouseEvent(eventArguments, eventType, mouseItemWithFocus, MouseEventOverlapCheck3D.IgnoreOverlap);
                    else
                        bIsMouseActionHandeled = this.HandleMouseMoveAction(eventArguments, false, mouseItemWithFocus);

                    if (bIsMouseActionHandeled)
                        return true;

                    // An active item that did not handle the move loses focus, and the move
                    // continues to the stages below.
                    mouseItemThatHasFocus.Item = null;
                }
                else if (mouseItemWithFocus.m_objectMouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    // An idle item loses focus. An item in IdleMouseOver or Release keeps focus,
                    // yet it is not skipped by the later stages.
                    mouseItemThatHasFocus.Item = null;
                }
            }

            //Title.
            if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction && alreadyHandledItem != m_chart.m_title && this.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_chart.m_title))
                return true;

            //Handle horizontal scrollbars.
            if (this.HandleHorizontalScrollBarsMouseMove(eventArguments, bIsOutsideGraphArea, alreadyHandledItem))
                return true;

            //Handle vertical scrollbars.
            if (this.HandleVerticalScrollBarsMouseMove(eventArguments, bIsOutsideGraphArea, alreadyHandledItem))
                return true;

            //Before iterating series, make sure that series are collected to series collection for legend sizing.
            System.Collections.Generic.List<SeriesBase3D> seriesList = this.GetAll3DSeries();

            if (m_legendBox3D != null)
            {
                // Both legend move objects are reset on every move, even when the legend is hidden
                // or ignores the mouse.
                m_legendBox3D.CB_MouseMoveObject = null;
                m_legendBox3D.TitleMouseMoveObject = null;

                if (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction && alreadyHandledItem != m_legendBox3D)
                {
                    bool bSeriesMouseHighlightChanged = false;
                    //handle series highlight 
                    if (m_legendBox3D.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox3D.m_objectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                    {
                        // Series highlighting runs only while the legend is in IdleMouseOver with
                        // highlighting enabled. Each pass first clears m_bHighlightActive. Then
                        // the first series whose legend title is under the pointer is highlighted
                        // and every other series is switched off, so at most one series is
                        // highlighted; bSeriesHitDetected keeps later titles from matching.
                        bool bSeriesHitDetected = false;
                        m_legendBox3D.m_bHighlightActive = false;
                        foreach (SeriesBase3D series in seriesList)
                        {
                            LegendBoxMouseObject seriesMouseOver = (LegendBoxMouseObject)series;
                            bool oldHighlight = false;
                            bool newHighlight = false;
                            // A series whose m_item is not a SeriesBase3D is passed over: its old
                            // and new flags both stay false, so no highlight change is reported
                            // for it.
                            SeriesBase3D serial = seriesMouseOver.m_item as SeriesBase3D;
                            if (serial != null)
                            {
                                oldHighlight = serial.m_bHighlightOnMouseOver;
                                IHighlightOnLegendItemMouseHover highlightSerial = serial;
                                if (bSeriesHitDetected == false && seriesMouseOver.MouseOnTitle(nMouseX, nMouseY, m_legendBox3D, this))
                                {
                                    if (seriesMouseOver is IHighlightOnLegendItemMouseHover)
                                    {
                                        ((IHighlightOnLegendItemMouseHover)seriesMouseOver).IsIHighlightOnLegendOver(true);
                                    }
                                    if (highlightSerial != null)
                                        highlightSerial.SetHighlightOnMouseOver(true);
                                    bSeriesMouseHighlightChanged = true;
                                    bSeriesHitDetected = true;
                                }
                                else
                                {
                                    if (seriesMouseOver is IHighlightOnLegendItemMouseHover)
                                    {
                                        ((IHighlightOnLegendItemMouseHover)seriesMouseOver).IsIHighlightOnLegendOver(false);
                                    }
                                    if (highlightSerial != null)
                                        highlightSerial.SetHighlightOnMouseOver(false);
                                    // For a series that was not hit, the change flag is set only
                                    // when m_bHighlightOnMouseOver differs from its value before
                                    // the call, so series that were already off do not force a
                                    // return of true.
                                    if (oldHighlight != serial.m_bHighlightOnMouseOver)
                                    {
                                        bSeriesMouseHighlightChanged = true;
                                    }
                                }
                                newHighlight = serial.m_bHighlightOnMouseOver;
                            }
                            // OnHighlightChanged is called for every series whose flag changed, in
                            // either direction, with the new value.
                            if (oldHighlight != newHighlight)
                            {
                                OnHighlightChanged(newHighlight, serial);
                            }
                        }//foreach

                        if (bSeriesHitDetected)
                        {
                            // A title hit records the legend's state in mouseMoveObject and marks
                            // the highlight active. The legend gets focus only when no item holds
                            // it, m_bSetHighlightOffOnly is set, and the move ends.
                            m_legendBox3D.mouseMoveObject = m_legendBox3D.m_objectMouseState;
                            m_legendBox3D.m_bHighlightActive = true;
                            if (mouseItemThatHasFocus.Item == null)
                                mouseItemThatHasFocus.Item = m_legendBox3D;
                            m_legendBox3D.m_bSetHighlightOffOnly = true;
                            return true;
                        }
                    }
                    //disable mouse highlight when out of title
                    if (m_legendBox3D.m_bHighlightActive && m_legendBox3D.m_objectMouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        // Once the legend is back in Idle, an active highlight is switched off on
                        // every series; OnHighlightChanged is not called in this path.
                        foreach (SeriesBase3D series in seriesList)
                        {
                            SeriesBase3D serial = ((LegendBoxMouseObject)series).m_item as SeriesBase3D;
                            if (serial != null)
                            {
                                IHighlightOnLegendItemMouseHover highlightSerial = serial;
                                if (highlightSerial != null)
                                    highlightSerial.SetHighlightOnMouseOver(false);
                            }
                        }
                        m_legendBox3D.m_bHighlightActive = false;
                    }

                    //Handle moving cursor over scrollbars when scrolling legendbox.
                    if (this.HandleMouseMoveOnLegendBoxScrollBars(m_legendBox3D, eventArguments, bIsOutsideGraphArea))
                    {
                        // Any highlight change made in this pass sets m_bSetHighlightOffOnly
                        // before returning, whether the scrollbars or the legend itself took the
                        // move.
                        if (bSeriesMouseHighlightChanged)
                            m_legendBox3D.m_bSetHighlightOffOnly = true;
                        return true;
                    }
                    else if (this.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_legendBox3D))
                    {
                        if (bSeriesMouseHighlightChanged)
                            m_legendBox3D.m_bSetHighlightOffOnly = true;
                        return true;
                    }
                    else if (bSeriesMouseHighlightChanged)
                    {
                        // A highlight change alone consumes the move, even when neither the
                        // scrollbars nor the legend handled it.
                        return true;
                    }
                }
            }

            //Annotations are drawn last on top of anything else. Give priority to larger z-order annotations for selection if Annotations overlap.
            int nAnnotationCount = m_listAnnotations.Count;

            // Annotations are offered the move from the highest index down; hidden ones and the
            // focused item are skipped, and the first one that handles it wins.
            for (int i = nAnnotationCount - 1; 0 <= i; i--)
            {
                Annotation3D annotation = m_listAnnotations[i];
                if (annotation.m_bVisible && alreadyHandledItem != annotation)
                {
                    if (this.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, annotation))
                        return true;
                }
            }

            //Other mouse over objects: axis, series, axis titles.
            MouseItemBase mouseOverObjectSpecialCheck = this.GetMouseOverObject(eventArguments, m_rayMouseWorldSpace) as MouseItemBase;
            // The nearest ray-hit object is offered the move with CheckOverlappingItems first. If
            // it takes the move, the previous m_lastMouseOverObject is set idle when it differs,
            // and the new object replaces it.
            if (mouseOverObjectSpecialCheck != null)
            {
                if (this.OnMouseEvent(eventArguments, eventType, mouseOverObjectSpecialCheck, MouseEventOverlapCheck3D.CheckOverlappingItems))
                {
                    //Set mouse over object inactive if other mouse is now over a heigher z-order mouse object.
                    if (m_lastMouseOverObject != null && m_lastMouseOverObject != mouseOverObjectSpecialCheck)
                        ViewBase.SetMousedItemToIdle(m_lastMouseOverObject);
                    m_lastMouseOverObject = mouseOverObjectSpecialCheck;
                    return true;
                }
            }

            //Handle series mouse over.
            foreach (SeriesBase3D series in seriesList)
            {
                // In the per-type loops below, each visible, unfocused item gets the move with
                // DoNotCheck. The exception is the nearest ray-hit object, which again gets
                // CheckOverlappingItems; it reaches these loops only if it turned the move down
                // above.
                MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.DoNotCheck;
                if (mouseOverObjectSpecialCheck == series)
                    actionOverMouseCheck = MouseEventOverlapCheck3D.CheckOverlappingItems; //Check will move

                if (series.m_bVisible && alreadyHandledItem != series)
                {
                    if (this.OnMouseEvent(eventArguments, eventType, series, actionOverMouseCheck))
                        return true;
                }
            }

            //Mesh models.
            if (m_listMeshModels != null)
            {
                // Mesh models follow the same rule as series, and the null check with the ??
                // fallback makes an absent list skip the loop.
                foreach (MeshModel model in this.m_listMeshModels ?? Enumerable.Empty<MeshModel>())
                {
                    if (model.m_bVisible && alreadyHandledItem != model)
                    {
                        MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.DoNotCheck;
                        if (mouseOverObjectSpecialCheck == model)
                            actionOverMouseCheck = MouseEventOverlapCheck3D.CheckOverlappingItems; //Check will move

                        if (this.OnMouseEvent(eventArguments, eventType, model, actionOverMouseCheck))
                            return true;
                    }
                }
            }

            //Volume models.
            if (m_listVolumeModels != null)
            {
                foreach (VolumeModel model in this.m_listVolumeModels ?? Enumerable.Empty<VolumeModel>())
                {
                    if (model.m_bVisible && alreadyHandledItem != model)
                    {
                        MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.DoNotCheck;
                        if (mouseOverObjectSpecialCheck == model)
                            actionOverMouseCheck = MouseEventOverlapCheck3D.CheckOverlappingItems; //Check will move

                        if (this.OnMouseEvent(eventArguments, eventType, model, actionOverMouseCheck))
                            return true;
                    }
                }
            }

            //Handle axis title mouse over.
            foreach (AxisTitle3D axisTitle in this.GetAllVisibleAxisTitles(alreadyHandledItem))
            {
                // Axis titles always use IgnoreOverlap, and alreadyHandledItem is passed to
                // GetAllVisibleAxisTitles rather than compared inside the loop.
                MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.IgnoreOverlap;

                if (this.OnMouseEvent(eventArguments, eventType, axisTitle, actionOverMouseCheck))
                    return true;
            }

            //Handle mouse over walls.
            foreach (WallBase wall in this.GetWalls())
            {
                // Walls get the move here even when GetMouseOverObject left them out because
                // IsWallOppositeToCameraDirection returned true; such a wall is tested with
                // DoNotCheck.
                MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.DoNotCheck;
                if (mouseOverObjectSpecialCheck == wall)
                    actionOverMouseCheck = MouseEventOverlapCheck3D.CheckOverlappingItems; //Check will move
                if (wall.m_bVisible && alreadyHandledItem != wall)
                {
                    if (this.OnMouseEvent(eventArguments, eventType, wall, actionOverMouseCheck))
                        return true;
                }
            }

            // Rectangles are the last stage. A 3D polygon is offered the move only through the
            // nearest-object step above.
            if (m_listRectangles != null)
            {
                foreach (Rectangle3D rectangle in this.m_listRectangles ?? Enumerable.Empty<Rectangle3D>())
                {
                    MouseEventOverlapCheck3D actionOverMouseCheck = MouseEventOverlapCheck3D.DoNotCheck;
                    if (mouseOverObjectSpecialCheck == rectangle)
                        actionOverMouseCheck = MouseEventOverlapCheck3D.CheckOverlappingItems; //Check will move

                    if (rectangle.m_bVisible && alreadyHandledItem != rectangle)
                    {
                        if (this.OnMouseEvent(eventArguments, eventType, rectangle, actionOverMouseCheck))
                            return true;
                    }
                }
            }

            // False means no stage handled the move.
            return false;
        }
    }
}
