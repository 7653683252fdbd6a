// Written for this build from its callers: what the main control's 3D frame (LightningChartUltimate.6/.10/.11/.12/.14/
// .16/.17/.59.cs, LightningChartUltimate3D.cs) reads of the view under its names: the series and model lists, the
// zoom box draw data, the default materials, the viewport, projection of a world point, zoom by the wheel factor,
// and the frame's steps that have nothing to do in this build.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using SharpDX;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D
    {
        /// <summary>The zoom box's faces and its edges.</summary>
        internal DrawData HAB { get { return m_drawDataZoomBox; } }
        internal DrawData IAB { get { return m_drawDataZoomBoxDistortion; } }

        /// <summary>What of the view changed since its geometry was made; dimension changes are applied at once.</summary>
        internal View3DDirtyFlags DirtyFlags;

        /// <summary>The walls sorted from the farthest, as the frame draws them.</summary>
        internal List<WallBase> SortedWalls;

        internal RectangleF ViewportRect { get { return ViewportBounds; } }
        internal RectangleF m_viewPortRectangle { get { return ViewportBounds; } }

        /// <summary>The item the mouse highlighted last (none is kept in this build).</summary>
        internal MouseItemHandle m_mouseHighlightLast;

        internal List<BarSeries3D> EUD() { return GetAll3DBarSeries(); }
        internal List<MeshModel> FUD() { return GetAllMeshModels(); }
        internal List<VolumeModel> GUD() { return GetAllVolumeModels(); }

        /// <summary>Series of a slice view; this build has none.</summary>
        internal List<SeriesBase3D> CUD() { return new List<SeriesBase3D>(); }

        /// <summary>Screen places of a series' sorted points.</summary>
        internal PointInt[] VUD(SeriesBase3D series, List<PointLineSeries3D.Point3DWithIndex> points)
        {
            return ConvertSeriesPointsToScreenCoords(series, points);
        }

        /// <summary>The screen place of a world point.</summary>
        internal Vector2 RVD(Vector3 world, bool unused)
        {
            PointInt[] screen = Convert3DWorldCoordsToScreenCoords(new[] { new CoordXYZ(world.X, world.Y, world.Z) });
            return new Vector2(screen[0].X, screen[0].Y);
        }

        /// <summary>Zooms the camera by the factor, out for a negative direction, in for a positive one.</summary>
        internal void TVD(double zoomFactor, int direction)
        {
            DoMouseWheelZoomSpecific(zoomFactor, direction);
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        /// <summary>The chart owns the view.</summary>
        internal bool SetOwner(LightningChartUltimate chart)
        {
            return YEC(chart);
        }

        /// <summary>Dimension changes take effect when the geometry is made again.</summary>
        internal void UpdateDimensions()
        {
            DirtyFlags = 0;
            SortingDirty();
        }

        internal object CreateOverlayLayout(object layout, LightningChartUltimate.CC measureText)
        {
            return layout;
        }

        // Steps of the frame that have nothing to do in this build: the camera and the device state are set by the
        // frame itself, the overlays need no begin and end, and the surfaces are drawn with the other series.
        internal void DoOnCreateMethod() { }
        internal void UpdateCamera() { }
        internal void BeginOverlayDraw() { }
        internal void EndOverlayDraw() { }
        internal void SRC() { }
        internal void JUD() { }
        /// <summary>Releases the series' draw data (the frame's dispose step).</summary>
        internal void KUD() { FreeSeriesDrawData(true); }
        internal void MVD() { }

        // What the view's mouse handling (View3D.4/.5.cs) asks under the other build's names.

        /// <summary>The camera and dimension change events (CameraViewChanged, DimensionsChanged).</summary>
        internal CameraViewChangedHandler QW { get { return CameraViewChanged; } }
        internal DimensionsChangedHandler RW { get { return DimensionsChanged; } }

        /// <summary>The chart, whose lock guards the series updates while an axis range is set.</summary>
        internal LightningChartUltimate Internal { get { return m_chart; } }

        /// <summary>State of a camera operation started with the mouse: the operation, the camera's up and direction
        /// vectors at the start and, for a rotation, the distance of the press from the centre of the graph area.</summary>
        internal MouseButtonAction3D m_eMouseButtonOperation;
        internal Vector3 m_vUpStart;
        internal Vector3 m_vStartCameraDirectionVector;
        internal double m_bRotationOperationRadius;
        internal RotationArea3D m_axis3DBaseDisplayRectCenter = new RotationArea3D();

        /// <summary>The screen area a mouse rotation turns about.</summary>
        internal sealed class RotationArea3D
        {
            internal Area RenderRect;

            internal struct Area
            {
                internal RectangleF Bounds;
                internal Double2 Center { get { return new Double2(Bounds.X + Bounds.Width / 2.0, Bounds.Y + Bounds.Height / 2.0); } }
            }
        }

        /// <summary>A rotation turns about the centre of the view's graph area.</summary>
        internal void SetSelectedAxisForMouseOperation(Double2 mouseLocation)
        {
            m_axis3DBaseDisplayRectCenter.RenderRect.Bounds = ViewportBounds;
        }

        /// <summary>Starts a pan or zoom: the operation is kept with the camera's place, then the ranges it works
        /// from (MouseButtonActionPanZoomStarted).</summary>
        internal void StartPanZoomRotationOperation(int x, int y, MouseButtonAction3D action)
        {
            m_eMouseButtonOperation = m_eMouseButtonAction = m_currentMouseButtonAction = action;
            m_vPanZoomStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
            m_vPanZoomStartCamLocation = m_camera.Location;
            MouseButtonActionPanZoomStarted(x, y, action);
        }

        /// <summary>The titles of the visible axes that are shown, but the one given.</summary>
        internal List<AxisTitle3D> GetAllVisibleAxisTitles(MouseItemBase except)
        {
            List<AxisTitle3D> titles = new List<AxisTitle3D>();
            foreach (Axis3DBase axis in GetAxes())
            {
                if (axis != null && axis.m_bVisible && axis.m_title != null && axis.m_title.m_bVisible && axis.m_title != except)
                    titles.Add(axis.m_title);
            }
            return titles;
        }

        /// <summary>The item under the mouse (the nearest one along the mouse's view ray).</summary>
        internal object GetMouseHitInternal(System.Windows.Forms.MouseEventArgs e, Vector2 mouseViewportNDC)
        {
            return GetMouseOverObject(e, GetWorldSpaceViewRay(new Vector2(m_chart.MouseX, m_chart.MouseY)));
        }

        /// <summary>Where the mouse's view ray meets the plane through the view's centre (XZ, XY or YZ).</summary>
        internal bool GetXZPlaneHitPoint(ref Vector2 mouseViewportNDC, out Vector3 hit)
        {
            return MousePlaneHitPoint(Vector3.UnitY, out hit);
        }

        internal bool GetXYPlaneHitPoint(ref Vector2 mouseViewportNDC, out Vector3 hit)
        {
            return MousePlaneHitPoint(Vector3.UnitZ, out hit);
        }

        internal bool GetYZPlaneHitPoint(ref Vector2 mouseViewportNDC, out Vector3 hit)
        {
            return MousePlaneHitPoint(Vector3.UnitX, out hit);
        }

        private bool MousePlaneHitPoint(Vector3 normal, out Vector3 hit)
        {
            Ray ray = GetWorldSpaceViewRay(new Vector2(m_chart.MouseX, m_chart.MouseY));
            Plane plane = new Plane(Vector3.Zero, normal);
            return ray.Intersects(ref plane, out hit);
        }

        /// <summary>A series' highlight changed under the mouse: the chart is drawn again.</summary>
        internal void OnHighlightChanged(bool highlighted, SeriesBase3D series)
        {
            SortingDirty();
        }

        // The legend box lays out its items when it is drawn in this build; loading a chart has nothing to prepare.
        internal void BuildLegendBoxItems() { }
        internal void CalculateFreePlaceMarginsForLegendBox() { }
        internal void CalculateMarginsAutomatically(bool unused) { }

        /// <summary>The axis setters under the property grid's names.</summary>
        internal void SetAxisPrimaryX3D(AxisX3D axis) { SetXAxisPrimary(axis); }
        internal void SetAxisSecondaryX3D(AxisX3D axis) { SetXAxisSecondary(axis); }
        internal void SetAxisPrimaryY3D(AxisY3D axis) { SetYAxisPrimary(axis); }
        internal void SetAxisSecondaryY3D(AxisY3D axis) { SetYAxisSecondary(axis); }

        /// <summary>The chart the view draws on (its engine m_rd).</summary>
        internal LightningChartUltimate ChartArea3D { get { return m_chart; } }

        /// <summary>The view's scene as the other build kept it apart from the view: the frame box and whether the
        /// drawing order must be sorted again. This build draws the view from the chart's frame.</summary>
        internal readonly MainView3D m_viewMain3D = new MainView3D();

        internal sealed class MainView3D
        {
            internal FrameBox m_frameBox;
            internal bool m_bSortingDirty = true;

            internal void SortingDirty()
            {
                m_bSortingDirty = true;
            }
        }
        internal void SetAxisPrimaryZ(AxisZ3D axis) { SetZAxisPrimary(axis); }
        internal void SetAxisSecondaryZ(AxisZ3D axis) { SetZAxisSecondary(axis); }

        /// <summary>Clipping to the axis ranges changes what is drawn and how it is ordered.</summary>
        internal void OnClipDrawingChanged()
        {
            m_bSortingDirty = true;
        }

        /// <summary>The bar options changed: the bar series make their bars again.</summary>
        internal void OnNeedForBarCacheRebuild(bool unused)
        {
            foreach (BarSeries3D series in GetAll3DBarSeries())
            {
                series.InvalidateData();
            }
        }

        /// <summary>The chart area the view draws in (the chart, with its engine m_rd); the 3D annotations' name.</summary>
        internal LightningChartUltimate m_drawingArea { get { return m_chart; } }

        /// <summary>Brings the world rotation and scaling up to date before a ray is cast; this build casts the rays with
        /// the camera's current matrices, so there is nothing to update.</summary>
        internal void GetWorldRotationAndScaling()
        {
        }
    }
}
