// Written for this build from its callers: what the main control's 3D frame (LightningChartUltimate.LegendSamplesEventsAndHints.cs, .ChartInfoAndRender3D.cs, .View3DShapesAndLights.cs, .Annotations3DAndWalls.cs, .Axis3DDrawData.cs,
// .SurfaceSeries3D.cs, .Series3DPlotting.cs, .TouchAndCapture.cs, LightningChartUltimate3D.cs) reads of the view under its names: the series and model lists, the
// zoom box draw data, the default materials, the viewport, projection of a world point, zoom by the wheel factor,
// the legend box's layout and margins, the overlays' device state and the view's steps after a device reset.
using System;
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

        /// <summary>The walls sorted from the farthest, as the frame draws them (the view's sorted wall list VZ).</summary>
        internal List<WallBase> SortedWalls
        {
            get { return VZ; }
            set { VZ = value; }
        }

        internal RectangleF ViewportRect { get { return ViewportBounds; } }
        internal RectangleF m_viewPortRectangle { get { return ViewportBounds; } }

        /// <summary>The item the mouse highlighted last: the view's mouse object, which the mouse passes set to the item they
        /// handle (the axis titles' colour follows it).</summary>
        internal MouseObject m_mouseHighlightLast
        {
            get { return m_mouseObject; }
        }

        internal List<BarSeries3D> EUD() { return GetAll3DBarSeries(); }
        internal List<MeshModel> FUD() { return GetAllMeshModels(); }
        internal List<VolumeModel> GUD() { return GetAllVolumeModels(); }

        /// <summary>Series of a slice view.</summary>
        internal List<SeriesBase3D> CUD()
        {
            // This build's 3D view has no slice view, so it holds no slice series.
            return new List<SeriesBase3D>();
        }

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

        /// <summary>
        /// The legend box's layout for the frame (A.ZD, null without a legend box): its entries, the series shown in it
        /// (under their type headings when it is categorized by series type), measured as the legend draws them, their
        /// rows and columns for its layout (the spanning layouts wrap at the chart's size), and its size and place. The
        /// scale is the chart's DPI factor.
        /// </summary>
        internal object CreateOverlayLayout(object scale, LightningChartUltimate.CC measureText)
        {
            LegendBox3D legend = m_legendBox3D;
            if (legend == null || m_chart == null || measureText == null)
                return null;
            global::A.ZD layout = new global::A.ZD(legend, measureText, scale is float ? (float)scale : 1f);
            bool byType = legend.m_enumCategorization == LegendBox3DCategorization.SeriesType;
            int cells = 0;
            int itemWidth = 0, itemHeight = 0, titleWidth = 0, titleHeight = 0, firstLabelWidth = 0, lastLabelWidth = 0, maxLabelWidth = 0, labelHeight = 0;
            foreach (SeriesBase3D series in GetAll3DSeries())
            {
                if (!series.m_bShowInLegendBox)
                    continue;
                SeriesTitle3DBase title = series is PointLineSeries3D ? (series as PointLineSeries3D).m_title : series is BarSeries3D ? (series as BarSeries3D).m_title : (series as SurfaceSeries3DBase).m_title;
                if (byType)
                {
                    if (series is PointLineSeries3D && !layout.GC)
                        KHD(measureText, legend.SX, layout, ref layout.GC, ref cells);
                    else if (series is BarSeries3D && !layout.VB)
                        KHD(measureText, legend.QX, layout, ref layout.VB, ref cells);
                    else if (series is WaterfallSeries3D && !layout.HC)
                        KHD(measureText, legend.PX, layout, ref layout.HC, ref cells);
                    else if (series is SurfaceGridSeries3D && !layout.IC)
                        KHD(measureText, legend.TX, layout, ref layout.IC, ref cells);
                    else if (series is SurfaceMeshSeries3D && !layout.JC)
                        KHD(measureText, legend.UX, layout, ref layout.JC, ref cells);
                }
                string text = title != null ? title.m_strTitleText ?? string.Empty : string.Empty;
                System.Drawing.Rectangle titleRect = measureText(text, layout.HB);
                layout.P = Math.Max(layout.P, text.Split('\n').Length);
                LightningChartUltimate.MeasureLegendBox3DItem(legend, measureText, false, ref itemWidth, ref itemHeight, ref titleWidth, ref titleHeight,
                    ref firstLabelWidth, ref lastLabelWidth, ref maxLabelWidth, ref labelHeight, series, ref titleRect);
                layout.K = Math.Max(layout.K, itemHeight + 8);
                cells++;
            }
            layout.M = Math.Max(itemWidth, layout.FB);
            layout.NB = layout.OB = legend.SQ;
            if (legend.m_legendBoxSurfaceScale != null && legend.m_legendBoxSurfaceScale.m_bVisible)
                layout.T = legend.m_legendBoxSurfaceScale.m_iScaleSizeDim1;
            if (legend.m_layout == LegendBoxLayout.Horizontal || legend.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                // One row; a row-spanning layout wraps into as many rows as its width over the chart's needs.
                layout.L = cells;
                layout.J = 1;
                if (legend.m_layout == LegendBoxLayout.HorizontalRowSpan && m_chart.au > 0 && layout.M * cells > m_chart.au)
                {
                    layout.J = Math.Min(cells, (int)Math.Ceiling((double)layout.M * cells / m_chart.au));
                    layout.L = (int)Math.Ceiling((double)cells / layout.J);
                }
            }
            else
            {
                // One column; a column-spanning layout wraps into as many columns as its height over the chart's needs.
                layout.J = cells;
                layout.L = 1;
                if (legend.m_layout == LegendBoxLayout.VerticalColumnSpan && m_chart.at > 0 && layout.K * cells > m_chart.at)
                {
                    layout.L = Math.Min(cells, (int)Math.Ceiling((double)layout.K * cells / m_chart.at));
                    layout.J = (int)Math.Ceiling((double)cells / layout.L);
                }
            }
            global::A.WE.AC(m_chart, legend, layout.L, layout.M, layout.J, layout.K, out layout.A, out layout.C, out layout.F, out layout.H, layout.I);
            return layout;
        }

        /// <summary>The overlays over the 3D scene are flat: no lights, no culling, the view's own material and standard alpha
        /// blending.</summary>
        internal void BeginOverlayDraw()
        {
            if (m_chart == null || m_chart.m_rd == null)
                return;
            m_chart.m_rd.DisableLights();
            m_chart.m_rd.SetRenderState(RenderState.CullMode, Cull.None);
            m_chart.m_rd.SetMaterial(LBB);
            m_chart.m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.SourceAlpha);
            m_chart.m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InverseSourceAlpha);
        }

        /// <summary>After the overlays the device is left as the 3D passes expect it: counterclockwise culling and the depth
        /// test on.</summary>
        internal void EndOverlayDraw()
        {
            if (m_chart == null || m_chart.m_rd == null)
                return;
            m_chart.m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            m_chart.m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
        }

        /// <summary>All surface grid series drawn at once (DrawAllSurfaceGridSeries).</summary>
        internal void SRC()
        {
            // The surfaces are drawn one by one with the other 3D series (RenderSeries3D), and DrawAllSurfaceGridSeries, this step's only caller, is called by nothing.
        }

        /// <summary>After the device was reset: the bitmap fills of the axis titles and of the annotations make their
        /// textures again (the rectangles' and surfaces' fills make theirs when the engine reports them disposed).</summary>
        internal void JUD()
        {
            foreach (Axis3DBase axis in GetAxes())
            {
                if (axis != null && axis.m_title != null && axis.m_title.m_fill != null && axis.m_title.m_fill.m_bitmapFill != null)
                    axis.m_title.m_fill.m_bitmapFill.AJC();
            }
            foreach (Annotations.Annotation3D annotation in m_listAnnotations ?? Enumerable<Annotations.Annotation3D>.Empty)
            {
                if (annotation != null && annotation.m_fill != null && annotation.m_fill.m_bitmapFill != null)
                    annotation.m_fill.m_bitmapFill.AJC();
            }
        }

        /// <summary>Releases the series' draw data (the frame's dispose step).</summary>
        internal void KUD() { FreeSeriesDrawData(true); }

        /// <summary>The view's step that frees the axes' draw data (the chart's RFC): each axis makes its own again.</summary>
        internal override void RFC()
        {
            foreach (Axis3DBase axis in GetAxes())
            {
                if (axis != null)
                    axis.QEC();
            }
        }

        /// <summary>After the device was reset: the series' and the models' geometry is made again for the next frame.</summary>
        internal void MVD()
        {
            m_invalidateSeriesGeometry();
            m_invalidateModelGeometry();
        }

        // What the view's mouse handling (View3D.MouseDownAndMove.cs, .WheelPanZoom.cs) asks under the other build's names.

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

        /// <summary>Starts a pan or zoom: the operation is kept, then the camera's place and matrices and the ranges it
        /// works from (MouseButtonActionPanZoomStarted).</summary>
        internal void StartPanZoomRotationOperation(int x, int y, MouseButtonAction3D action)
        {
            m_eMouseButtonOperation = m_eMouseButtonAction = m_currentMouseButtonAction = action;
            MouseButtonActionPanZoomStarted(x, y, action);
            // A pan or a zoom drags with the mouse (View3DBase.MouseMoved: a pan moves, a zoom draws its box, UpdateZoomBox)
            // until the button is released (MouseUp).
            if (action == MouseButtonAction3D.Pan || action == MouseButtonAction3D.PanPrimaryXY || action == MouseButtonAction3D.PanPrimaryXZ || action == MouseButtonAction3D.PanPrimaryYZ
                || action == MouseButtonAction3D.ZoomXY || action == MouseButtonAction3D.ZoomXZ || action == MouseButtonAction3D.ZoomYZ || action == MouseButtonAction3D.ZoomX || action == MouseButtonAction3D.ZoomY || action == MouseButtonAction3D.ZoomZ)
                m_enumMouseDragAction = action;
        }

        /// <summary>A mouse pan moves to the place as a touch pan does (CWD: the world move since the press, to the
        /// view's pan step OnMouseMoveForPanAndZoom).</summary>
        internal override void DoMouseWheelPanPerspective(Vector3 panDelta, int mouseX, int mouseY)
        {
            CWD(mouseX, mouseY);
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

        /// <summary>A series' highlight changed under the mouse (on its legend box title): the chart is drawn again and
        /// the legend box raises SeriesTitleMouseMoveOverOn or Off.</summary>
        internal void OnHighlightChanged(bool highlighted, SeriesBase3D series)
        {
            SortingDirty();
            m_legendBox3D.FireOnSeriesTitleMouseOvered(highlighted, series);
        }

        /// <summary>The legend box's items after the series changed.</summary>
        internal void BuildLegendBoxItems()
        {
            // The legend lists its entries from the series each time it is drawn (DrawLegendBox3D) and measures them with its layout (CreateOverlayLayout): no item list is kept to build.
        }

        /// <summary>With auto-sized margins, the margin on the legend box's side makes room for it (its size and a gap of 8).</summary>
        internal void CalculateFreePlaceMarginsForLegendBox()
        {
            if (!m_bAutoSizeMargins || m_legendBox3D == null || !m_legendBox3D.m_bVisible || m_chart == null)
                return;
            global::A.ZD layout = CreateOverlayLayout(m_chart.FF, m_chart.BG) as global::A.ZD;
            if (layout != null)
                LHD(layout.F + 8, layout.H + 8, m_legendBox3D);
        }

        /// <summary>
        /// Auto-sized margins: they start from nothing, make room for the legend box, and the graph area follows them (the
        /// margins-changed event is raised when asked and they changed).
        /// </summary>
        internal void CalculateMarginsAutomatically(bool raiseEvent)
        {
            if (!m_bAutoSizeMargins)
                return;
            m_iMarginLeft = m_iMarginTop = m_iMarginRight = m_iMarginBottom = 0;
            CalculateFreePlaceMarginsForLegendBox();
            m_margins = new System.Windows.Forms.Padding(m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom);
            HandleMarginsChanged();
            if (raiseEvent)
                RaiseMarginsChangedEvent();
        }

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

        /// <summary>Brings the world rotation and scaling up to date before a ray is cast: the camera's projection follows the
        /// view's size and its matrices are made again (UpdateCamera).</summary>
        internal void GetWorldRotationAndScaling()
        {
            UpdateCamera();
        }
    }
}
