using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Extensions;
using Arction.Wpf.Charting.Series3D;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Base of the three-dimensional views (3D, 3D pie): the 3D box dimensions, the camera, the lights and the
    /// viewport the box is projected to. Members written from their callers in the 3D view, the pie view and the
    /// chart's 3D frame (011 and 025 call some of them by other names; those are forwarders here).
    /// </summary>
    public abstract partial class View3DBase : ViewBase
    {
        /// <summary>Size of the 3D box in world units (width X, height Y, depth Z).</summary>
        internal PointFloatXYZ m_dimensions;

        /// <summary>The view's camera.</summary>
        internal Camera3D m_camera;

        /// <summary>Lights of the scene.</summary>
        internal List<Light3D> m_listLights;

        /// <summary>Screen rectangle (pixels) the 3D scene is projected to; the chart sets it when it lays the view out.</summary>
        [NonSerialized]
        internal RectangleRD m_viewport;

        /// <summary>Camera state when a pan, zoom or rotation started with the mouse.</summary>
        [NonSerialized] internal Vector3 m_vPanZoomStartCamTarget;
        [NonSerialized] internal Vector3 m_vPanZoomStartCamLocation;
        [NonSerialized] internal Vector3 m_vPanZoomStartUpVector;
        [NonSerialized] internal Vector3 m_vPanZoomStartViewDirection;
        [NonSerialized] internal double m_dCamRotationXOnStart;
        [NonSerialized] internal double m_dCamRotationYOnStart;
        [NonSerialized] internal double m_dCamRotationZOnStart;

        /// <summary>Mouse location (pixels) when the pan or rotation started.</summary>
        [NonSerialized] internal PointInt lastMousePoint;

        /// <summary>The mouse action started by the latest press (None after release).</summary>
        [NonSerialized] internal MouseButtonAction3D m_lastMouseButtonActionState;

        protected View3DBase()
        {
        }

        protected View3DBase(LightningChart owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Builds the dimensions, the camera and the default lights. Called by the derived views' constructors.
        /// </summary>
        protected virtual void Construct()
        {
            CreateDimensions();
            CreateCamera();
            if (m_listLights == null)
            {
                m_listLights = new List<Light3D>(CreateDefaultLights());
            }
        }

        protected virtual void CreateDimensions()
        {
            m_dimensions = new PointFloatXYZ(this, 100f, 50f, 100f);
        }

        protected virtual void CreateCamera()
        {
            if (m_camera != null)
            {
                m_camera.Dispose();
            }
            m_camera = new Camera3D(this);
        }

        internal virtual void CreateTextures()
        {
            // The 3D view keeps no textures of its own (its items make theirs); the pie view overrides this.
        }

        /// <summary>
        /// The default lighting: a light at the camera and a directional light from above.
        /// </summary>
        internal static IEnumerable<Light3D> CreateDefaultLights()
        {
            List<Light3D> lights = new List<Light3D>();
            Light3D cameraLight = new Light3D();
            cameraLight.m_type = LightType.PointOfLight;
            cameraLight.m_bLocationFromCamera = true;
            lights.Add(cameraLight);
            Light3D topLight = new Light3D();
            topLight.m_type = LightType.Directional;
            topLight.m_bLocationFromCamera = false;
            topLight.m_location.SetValues(0f, 100f, 0f);
            topLight.m_target.SetValues(0f, 0f, 0f);
            lights.Add(topLight);
            return lights;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_camera != null)
                {
                    m_camera.Dispose();
                }
                if (m_dimensions != null)
                {
                    m_dimensions.Dispose();
                }
                if (m_listLights != null)
                {
                    foreach (Light3D light in m_listLights)
                    {
                        if (light != null)
                        {
                            light.Dispose();
                        }
                    }
                    m_listLights.Clear();
                }
            }
            m_camera = null;
            m_dimensions = null;
            base.Dispose(disposing);
        }

        #region Dimensions and chart

        /// <summary>
        /// Dimensions (size) of the 3D box.
        /// </summary>
        public virtual PointFloatXYZ Dimensions
        {
            get { return m_dimensions; }
        }

        /// <summary>The chart that owns the view (025's names H, F and Chart).</summary>
        internal LightningChart H
        {
            get { return FindChart(this); }
        }

        internal LightningChart F
        {
            get { return FindChart(this); }
        }

        internal LightningChart Chart
        {
            get { return FindChart(this); }
        }

        /// <summary>The viewport rectangle (025's name OUB, 011's cjkou).</summary>
        internal RectangleRD OUB
        {
            get { return m_viewport; }
        }

        internal RectangleRD cjkou
        {
            get { return m_viewport; }
        }

        #endregion

        #region Projection

        /// <summary>
        /// Projects a point of the 3D world to the screen (pixels) with the camera's view-projection and the viewport.
        /// </summary>
        internal Vector2 ToScreen(Vector3 world, bool useDIP)
        {
            Matrix viewProjection = m_camera != null ? m_camera.m_WorldViewProjectionMatrix : Matrix.Identity;
            Vector3 projected = Vector3.TransformCoordinate(world, viewProjection);
            RectangleRD viewport = m_viewport;
            float x = viewport.Width / 2f * projected.X + viewport.Left + viewport.Width / 2f;
            float y = viewport.Height / 2f + viewport.Top - projected.Y * viewport.Height / 2f;
            return new Vector2(x, y);
        }

        /// <summary>
        /// A ray from the camera through a screen point (pixels) into the 3D world.
        /// </summary>
        internal Ray GetRayFromScreenPosition(Vector2 screen)
        {
            RectangleRD viewport = m_viewport;
            if (m_camera == null || viewport.Width <= 0 || viewport.Height <= 0)
            {
                return new Ray(Vector3.Zero, Vector3.UnitZ);
            }
            float x = (screen.X - viewport.Left) / viewport.Width * 2f - 1f;
            float y = 1f - (screen.Y - viewport.Top) / viewport.Height * 2f;
            Matrix inverse = Matrix.Invert(m_camera.m_WorldViewProjectionMatrix);
            Vector3 near = Vector3.TransformCoordinate(new Vector3(x, y, 0f), inverse);
            Vector3 far = Vector3.TransformCoordinate(new Vector3(x, y, 1f), inverse);
            Vector3 direction = far - near;
            direction.Normalize();
            return new Ray(near, direction);
        }

        /// <summary>Projects a world point to the screen (011's names PositionToClient and eljkp, 025's LCE).</summary>
        internal Vector2 PositionToClient(Vector3 world, bool useDIP)
        {
            return ToScreen(world, useDIP);
        }

        internal Vector2 eljkp(Vector3 world, bool useDIP)
        {
            return ToScreen(world, useDIP);
        }

        internal Vector2 LCE(Vector3 world, bool useDIP)
        {
            return ToScreen(world, useDIP);
        }

        /// <summary>World positions of the first count points on the given axes (the polygons' name).</summary>
        internal Vector3[] ConvertToRelative(PointDouble3D[] points, Axis3DBase axisX, Axis3DBase axisY, Axis3DBase axisZ, int count)
        {
            if (points == null || axisX == null || axisY == null || axisZ == null || m_dimensions == null)
                return new Vector3[0];
            count = Math.Max(0, Math.Min(count, points.Length));
            Vector3[] result = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = new Vector3(axisX.EMC(points[i].X, m_dimensions.m_fX), axisY.EMC(points[i].Y, m_dimensions.m_fY), axisZ.EMC(points[i].Z, m_dimensions.m_fZ));
            }
            return result;
        }

        /// <summary>The 3D point's location on the screen (pixels); the pie annotation's name of ToScreen.</summary>
        internal Vector2 B3D_CalculateScreenCoordsFrom3DValues(Vector3 world)
        {
            return ToScreen(world, false);
        }

        internal Vector2 Project3Dto2D(Vector3 world)
        {
            return ToScreen(world, false);
        }

        /// <summary>A screen point's ray (025's names PCE and GetWorldRay).</summary>
        internal Ray PCE(Vector2 screen)
        {
            return GetRayFromScreenPosition(screen);
        }

        internal Ray GetWorldRay(Vector2 screen)
        {
            return GetRayFromScreenPosition(screen);
        }

        /// <summary>
        /// Moves a world point the given distance towards the camera (draws grid lines and markers just in front of
        /// the walls).
        /// </summary>
        internal Vector3 VertexOffsetPosition(Vector3 position, float distance)
        {
            if (m_camera == null)
            {
                return position;
            }
            Vector3 towardsCamera = m_camera.m_cameraLocation_ - position;
            if (towardsCamera.LengthSquared() == 0f)
            {
                return position;
            }
            towardsCamera.Normalize();
            return position + towardsCamera * distance;
        }

        /// <summary>Moves each point the given distance towards the camera.</summary>
        internal Vector3[] ApplyShift(Vector3[] positions, float distance)
        {
            if (positions == null)
            {
                return null;
            }
            Vector3[] shifted = new Vector3[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                shifted[i] = VertexOffsetPosition(positions[i], distance);
            }
            return shifted;
        }

        /// <summary>Sets the rendering engine's viewport and view-projection for 3D drawing (025's HCE, 011's eljkh).</summary>
        internal void HCE()
        {
            LightningChart chart = FindChart(this);
            if (chart == null || chart.m_rd == null || m_camera == null)
            {
                return;
            }
            chart.m_rd.SetViewPort(m_viewport);
            chart.m_rd.SetViewAndProjectionMatrix(m_camera.m_WorldViewProjectionMatrix);
        }

        internal void eljkh()
        {
            HCE();
        }

        /// <summary>Corners of the 3D box in world coordinates.</summary>
        internal virtual List<Vector3> GetCornerPoints()
        {
            List<Vector3> corners = new List<Vector3>(8);
            if (m_dimensions == null)
            {
                return corners;
            }
            float x = m_dimensions.m_fX / 2f;
            float y = m_dimensions.m_fY / 2f;
            float z = m_dimensions.m_fZ / 2f;
            for (int i = 0; i < 8; i++)
            {
                corners.Add(new Vector3((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z));
            }
            return corners;
        }

        internal virtual List<Vector3> GetLocal3DPointsOfInterest()
        {
            return GetCornerPoints();
        }

        #endregion

        #region Layout

        protected override Thickness GetZoomPadding()
        {
            return new Thickness(0);
        }

        /// <summary>The 3D box fills the area inside the margins; the camera's aspect ratio follows it.</summary>
        internal override void UpdateGraphLayout()
        {
            LightningChart chart = FindChart(this);
            if (chart == null)
            {
                return;
            }
            HandleBounds(chart.KS, chart.JS);
        }

        internal override void ResizeGraph(bool bImmediate = false)
        {
            UpdateGraphLayout();
        }

        /// <summary>The viewport inside the margins of a control of that size (pixels).</summary>
        internal RectangleRD ViewportFromBounds(int iWidth, int iHeight)
        {
            return new RectangleRD(m_iMarginLeft, m_iMarginTop, Math.Max(1, iWidth - m_iMarginLeft - m_iMarginRight), Math.Max(1, iHeight - m_iMarginTop - m_iMarginBottom));
        }

        /// <summary>Sets the viewport from the control size (pixels) and the margins.</summary>
        internal virtual void HandleBounds(int iWidth, int iHeight)
        {
            m_viewport = ViewportFromBounds(iWidth, iHeight);
            if (m_camera != null)
            {
                m_camera.cameraUpdateAspectRatio(1f, m_viewport.Width / m_viewport.Height, (float)m_camera.m_dViewDistance);
            }
        }

        #endregion

        #region Overridables of the derived views

        /// <summary>The items' draw data is dropped, so it is made again from their data on the next frame.</summary>
        internal virtual void InvalidateReferences()
        {
            FreeAll();
        }

        /// <summary>The annotations' draw data is dropped (they are placed again on the next frame).</summary>
        internal virtual void ValidateAll(bool bRefreshReferencesToo = false)
        {
            FreeAnnotationsDrawData();
        }

        protected virtual void FreeAnnotationsDrawData()
        {
            // The base view holds no annotations: the 3D view and the pie view free their own lists.
        }

        protected virtual void RaiseCameraViewChangedEvent()
        {
            // Each view raises its own CameraViewChanged event (both derived views override this).
        }

        protected virtual void RaiseDimensionsChangedEvent()
        {
            // Each view raises its own DimensionsChanged event (both derived views override this).
        }

        protected virtual void SortingDirty()
        {
            // Only the 3D view sorts walls and transparent items (it overrides this); the pie view sorts nothing.
        }

        /// <summary>A mouse rotation, pan or zoom in progress is ended.</summary>
        internal virtual void StopInteractions()
        {
            m_lastMouseButtonActionState = MouseButtonAction3D.None;
        }

        internal virtual ZoomPanOptions3DBase GetZoomPanOptions()
        {
            return _GetZoomPanOptions();
        }

        internal virtual ZoomPanOptions3DBase _GetZoomPanOptions()
        {
            // The 3D view answers with its options; the pie view overrides GetZoomPanOptions itself.
            return null;
        }

        internal virtual List<SeriesBase3D> _GetAllSeriesFor3DAutoFit()
        {
            // Only the 3D view has 3D series to fit (it overrides this); the pie view's slices are no 3D series.
            return new List<SeriesBase3D>();
        }

        /// <summary>The series the zoom options fit and pan.</summary>
        internal List<SeriesBase3D> GetSeriesList()
        {
            return _GetAllSeriesFor3DAutoFit();
        }

        /// <summary>The wheel over no item of the view: with MouseWheelZoomEnabled the camera moves away by
        /// MouseWheelZoomFactor (wheel down) or closer (wheel up), as 010's 3D and pie views zoom at this step.</summary>
        internal virtual bool MouseWheelScroll(MouseWheelEventArgs eventArguments, LightningChart chart)
        {
            ZoomPanOptions3DBase options = GetZoomPanOptions();
            if (options == null || !options.m_bAllowZoom || eventArguments.Delta == 0)
                return HandleMouseWheel(eventArguments, chart);
            FreeAnnotationsDrawData();
            ZoomViewMultiTouch(options.m_dZoomFactor, Math.Sign(eventArguments.Delta));
            return true;
        }

        internal virtual bool GHC(MouseWheelEventArgs eventArguments, LightningChart sender)
        {
            return MouseWheelScroll(eventArguments, sender);
        }

        /// <summary>The chart's wheel for the active 3D view: the view's wheel step (GHC; the 3D view pans or zooms the
        /// axis under the mouse by its wheel action).</summary>
        internal override bool OnMouseWheel(MouseWheelEventArgs ev, LightningChart chart)
        {
            return GHC(ev, chart);
        }

        /// <summary>
        /// The mouse location (pixels) in the units the camera's mouse rotation turns by (radians, tryRotateCamera): a
        /// drag over the chart's height turns the camera 360 degrees times the rotation sensitivity, as 010's 3D views
        /// scale their mouse rotation (GetRotationSensitivityRadians).
        /// </summary>
        internal Double2 RotationPointerCoord(double x, double y)
        {
            ZoomPanOptions3DBase options = GetZoomPanOptions();
            double radiansPerPixel = (360.0 / m_chart.m_iHeight * (options != null ? options.m_dRotationSensitivity : 1.0)).DegToRad();
            return new Double2(x * radiansPerPixel, y * radiansPerPixel);
        }

        /// <summary>A mouse move handed to the item under the mouse; true while the item holds the mouse.</summary>
        internal virtual bool HandleMouseMoveAction_mouseObject(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase mouseHit, MouseHitTestHandling handling)
        {
            return mouseHit != null && HandleMouseMoveAction(eventArguments, !m_bMouseIsOverGraph, mouseHit);
        }

        internal virtual void FreeAll(bool bRenewRenderTarget = false)
        {
            FreeAnnotationsDrawData();
        }

        /// <summary>Mouse button released after a zoom, pan or rotation (the derived view finishes the action).</summary>
        internal override void DHC()
        {
            m_lastMouseButtonActionState = MouseButtonAction3D.None;
        }

        /// <summary>
        /// Shift+Up and Shift+Down move the 3D annotation the mouse is over (or the selected one) one step along Z, as
        /// the mouse wheel does; only the 3D view has such annotations.
        /// </summary>
        internal override void OnkeyDown(Key key, ModifierKeys modifiers, ConditionModifier condition)
        {
            View3D view = this as View3D;
            if (view == null || condition != ConditionModifier.InsertKeyValues || modifiers != ModifierKeys.Shift || (key != Key.Up && key != Key.Down))
                return;
            Annotations.Annotation3D annotation = view.RUB.Item as Annotations.Annotation3D;
            if (annotation == null || !annotation.m_bVisible)
                return;
            if (annotation.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || annotation.m_bIsSelected)
            {
                annotation.AdjustSelectedAnnotationTargetZ(key == Key.Up ? 1 : -1);
                view.InvalidateChart();
            }
        }

        /// <summary>A pan or zoom by the mouse starts at (x, y): the action and the camera as they are at the press.</summary>
        internal virtual void KHC(int x, int y, MouseButtonAction3D action)
        {
            m_lastMouseButtonActionState = action;
            lastMousePoint = new PointInt(x, y);
            if (m_camera == null)
                return;
            m_vPanZoomStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
            m_vPanZoomStartCamLocation = m_camera.CameraLocation;
            m_vPanZoomStartUpVector = m_camera.upVector;
            m_vPanZoomStartViewDirection = m_camera.viewDirection;
        }

        /// <summary>
        /// Pans (LHC) by the pointer's move since the press, the world distance between the two points' hits on the plane
        /// through the start target, facing the camera as at the press; both rays use the camera as it is now, as a pan
        /// moves camera and target together. current: the pointer's ray; false where either ray misses the plane.
        /// </summary>
        internal bool PanFromPress(int x, int y, out Ray current)
        {
            Vector3 normal = m_vPanZoomStartViewDirection != Vector3.Zero ? m_vPanZoomStartViewDirection : m_camera.viewDirection;
            Plane plane = new Plane(m_vPanZoomStartCamTarget, normal);
            Ray start = GetRayFromScreenPosition(new Vector2(lastMousePoint.X, lastMousePoint.Y));
            current = GetRayFromScreenPosition(new Vector2(x, y));
            Vector3 startHit;
            Vector3 currentHit;
            if (!start.Intersects(ref plane, out startHit) || !current.Intersects(ref plane, out currentHit))
                return false;
            LHC(startHit - currentHit, lastMousePoint.X, lastMousePoint.Y);
            return true;
        }

        /// <summary>Pans by a world delta from the mouse-down point: the camera target moves from where it was at the press
        /// (the pie view's pan; the 3D view overrides this to pan its axes too).</summary>
        internal virtual void LHC(Vector3 delta, int pnMouseDownCoordX, int pnMouseDownCoordY)
        {
            Vector3 target = m_vPanZoomStartCamTarget + delta;
            m_camera.m_target.SetValues(target.X, target.Y, target.Z);
        }

        /// <summary>The zoom box follows the mouse.</summary>
        internal virtual void MHC(int x, int y)
        {
            // Only the 3D view draws a zoom box (it overrides this); the pie view has none.
        }

        /// <summary>The chart's size changed (pixels): the view lays out again.</summary>
        internal override void CHC(int width, int height)
        {
            base.CHC(width, height);
        }

        #endregion
    }
}
