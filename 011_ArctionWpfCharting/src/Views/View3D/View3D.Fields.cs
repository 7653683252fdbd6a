// Written from its callers: the fields and small members of the 3D view that 025's View3D partials, 012's 3D
// series, walls and models and the chart's 3D frame use and no part declares. 025 calls several of them by
// obfuscated names (SYB, RUB, ...) and 011 by others (cjkyl, gxdpq, ...); those that name one thing are forwarders.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using SharpDX;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D
    {
        #region Mouse interaction state

        /// <summary>Mouse ray at the mouse-down point (RYB), at the current mouse point (UWB), and the ray of a point drag (XYB).</summary>
        [NonSerialized] internal Ray RYB;
        [NonSerialized] internal Ray UWB;
        [NonSerialized] internal Ray XYB;

        /// <summary>Where the mouse-down ray hit the plane of the action.</summary>
        [NonSerialized] internal Vector3 SYB;

        /// <summary>Zoom box start and end points in axis values.</summary>
        [NonSerialized] internal Vector3 PYB;
        [NonSerialized] internal Vector3 QYB;

        /// <summary>Zoom range minimums and maximums taken from the zoom box.</summary>
        [NonSerialized] internal PointDouble3D DZB;
        [NonSerialized] internal PointDouble3D EZB;

        /// <summary>The item that had the mouse before (TUB).</summary>
        [NonSerialized] internal MouseItemBase TUB;
        [NonSerialized] internal MouseItemBase m_mouseEventItemPrevious;

        /// <summary>Mouse actions: the plane last hit (TYB), the pending action (TXB) and the action being finished (UXB).</summary>
        [NonSerialized] internal MouseButtonAction3D TYB;
        [NonSerialized] internal MouseButtonAction3D TXB;
        [NonSerialized] internal MouseButtonAction3D UXB;

        /// <summary>The zoom box being drawn (the view's m_zoomBoxStyle, which the frame reads).</summary>
        internal ref ZoomBoxStyle OYB
        {
            get { return ref m_zoomBoxStyle; }
        }

        /// <summary>Point drag (MovePoint): the start point's axis values (UYB), its world hit (VYB in axis values,
        /// ZYB in world), the drag plane (WYB) and the start point's camera distance (YYB).</summary>
        [NonSerialized] internal PointDouble3D UYB = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
        [NonSerialized] internal PointDouble3D VYB;
        [NonSerialized] internal Vector3 ZYB;
        [NonSerialized] internal Plane WYB;
        [NonSerialized] internal float YYB;

        /// <summary>Camera state when a pan, zoom or rotation started (the rest is in View3DBase).</summary>
        [NonSerialized] internal PointInt SXB;
        [NonSerialized] internal Matrix VXB;
        [NonSerialized] internal Matrix WXB;

        /// <summary>Hits of the mouse ray, nearest first.</summary>
        [NonSerialized] internal List<ItemWithPos3D> m_listMouseEventItems;

        /// <summary>Series hit by the parallel picking.</summary>
        [NonSerialized] internal List<A.IH> FZB = new List<A.IH>();

        [NonSerialized] internal bool m_mouseIsPressed;

        /// <summary>Set when the draw order of transparent items must be sorted again.</summary>
        [NonSerialized] internal bool m_bSortingDirty = true;

        /// <summary>The zoom box geometry (the view's fill and edge draw data, which the frame draws).</summary>
        internal ref DrawData MYB
        {
            get { return ref m_zoomBoxFillDrawData; }
        }

        internal ref DrawData NYB
        {
            get { return ref m_zoomBoxDrawData; }
        }


        [NonSerialized] internal BoundBoxEnvelope m_boundBoxEnvelope;

        #endregion

        #region Item counts seen at the last frame

        [NonSerialized] internal int HYB;
        [NonSerialized] internal int GYB;
        [NonSerialized] internal int EYB;
        [NonSerialized] internal int DYB;
        [NonSerialized] internal int FYB;
        [NonSerialized] internal int LYB;
        [NonSerialized] internal int IYB;
        [NonSerialized] internal int JYB;
        [NonSerialized] internal int KYB;
        [NonSerialized] internal int QXB;
        [NonSerialized] internal int m_lastMeshCount;
        [NonSerialized] internal int m_lastVolumeCount;
        [NonSerialized] internal int m_lastRectangleCount;

        #endregion

        #region Walls

        [NonSerialized] internal List<WallBase> m_listWalls = new List<WallBase>();
        [NonSerialized] internal List<WallBase> m_listBackgroundWalls = new List<WallBase>();

        /// <summary>The walls (025's BYB, 011's cjkxa).</summary>
        internal List<WallBase> BYB
        {
            get { return GetWalls(); }
        }

        internal List<WallBase> cjkxa
        {
            get { return GetWalls(); }
        }

        private void SetWallOnLeft(WallYZ wall)
        {
            if (m_wallLeft != null && m_wallLeft != wall)
            {
                m_wallLeft.Dispose();
            }
            PrivateSetWallLeft(wall);
        }

        private void SetWallOnRight(WallYZ wall)
        {
            if (m_wallRight != null && m_wallRight != wall)
            {
                m_wallRight.Dispose();
            }
            PrivateSetWallRight(wall);
        }

        private void SetWallOnBack(WallXY wall)
        {
            if (m_wallBack != null && m_wallBack != wall)
            {
                m_wallBack.Dispose();
            }
            PrivateSetWallBack(wall);
        }

        private void SetWallOnFront(WallXY wall)
        {
            if (m_wallFront != null && m_wallFront != wall)
            {
                m_wallFront.Dispose();
            }
            PrivateSetWallFront(wall);
        }

        private void SetWallOnTop(WallXZ wall)
        {
            if (m_wallTop != null && m_wallTop != wall)
            {
                m_wallTop.Dispose();
            }
            PrivateSetWallTop(wall);
        }

        private void SetWallOnBottom(WallXZ wall)
        {
            if (m_wallBottom != null && m_wallBottom != wall)
            {
                m_wallBottom.Dispose();
            }
            PrivateSetWallBottom(wall);
        }

        private void SetBarViewOptions3D(BarViewOptions3D options)
        {
            PrivateSetBarViewOptions(options);
        }

        private void SetOrientationArrowsOptions3D(OrientationArrowsOptions3D options)
        {
            PrivateSetOrientationArrowsOptions(options);
        }

        private void SetLegendBox3D(LegendBox3D legendBox)
        {
            PrivateSetLegendBox(legendBox);
        }

        private void SetZoomPanOptions(ZoomPanOptions3D options)
        {
            PrivateSetZoomPanOptions(options);
        }

        /// <summary>Bar shadows are drawn only while the view's options ask for it; replacing the options clears it.</summary>
        [NonSerialized] internal bool m_bForceDrawingShadow;

        private void SetForceDrawingShadow(bool force)
        {
            m_bForceDrawingShadow = force;
        }

        #endregion

        #region Chart, events and renderers under their other names

        /// <summary>The frame box renderer (025's AZB).</summary>
        internal A.FrameBoxRenderer AZB
        {
            get { return m_frameBoxRenderer; }
        }

        /// <summary>The CameraViewChanged (BZB) and DimensionsChanged (CZB) listeners.</summary>
        internal CameraViewChangedHandler BZB
        {
            get { return CameraViewChanged; }
        }

        internal DimensionsChangedHandler CZB
        {
            get { return DimensionsChanged; }
        }

        /// <summary>The view itself (025's mouse handling checks m_view before it uses the view's state).</summary>
        internal View3D m_view
        {
            get { return this; }
        }

        /// <summary>The chart's rendering engine; camera matrices are rebuilt only once it exists.</summary>
        internal IRenderingEngine m_renderTarget
        {
            get
            {
                LightningChart chart = FindChart(this);
                return chart != null ? chart.m_rd : null;
            }
        }

        internal IRenderingEngine m_rd
        {
            get { return m_renderTarget; }
        }

        /// <summary>The region of the control the 3D view renders to.</summary>
        internal RectangleF mCachedRenderRegion
        {
            get { return m_viewport; }
        }

        /// <summary>Materials of the 3D frame: default (m_materialDefault, 011's cjkyl), overlay (YXB), wireframe and
        /// point colours.</summary>
        [NonSerialized] internal RenderingEngineBase.Material m_materialDefault = new RenderingEngineBase.Material();
        [NonSerialized] internal RenderingEngineBase.Material m_wireframeDefaultMaterial = new RenderingEngineBase.Material();
        [NonSerialized] internal RenderingEngineBase.Material m_diffPointColors = new RenderingEngineBase.Material();
        [NonSerialized] internal RenderingEngineBase.Material cjkyn = new RenderingEngineBase.Material();

        internal RenderingEngineBase.Material cjkyl
        {
            get { return m_materialDefault; }
        }

        #endregion

        #region Invalidation

        /// <summary>Requests a new frame of the chart.</summary>
        internal void InvalidateChart()
        {
            LightningChart chart = FindChart(this);
            if (chart != null)
            {
                chart.InvalidateVisual();
            }
        }

        /// <summary>
        /// A property of the view changed from outside the chart library: the cached draw data is dropped and a
        /// frame is requested.
        /// </summary>
        internal void ResetAndInvalidateGraphFromOutsideChartLibrary(object sender, object source, uint flags, string propertyName)
        {
            SDC(sender, source, flags, propertyName);
            InvalidateChart();
        }

        /// <summary>Frees the orientation arrows' draw data.</summary>
        internal void ZGC(bool bPlayAnimations = false)
        {
            if (m_orientationArrowsOptions != null)
            {
                m_orientationArrowsOptions.FreeDrawData();
            }
        }

        /// <summary>Frees the polygons' cached draw data.</summary>
        internal void MEE()
        {
            foreach (Polygon3D polygon in m_listPolygons ?? _EmptyList<Polygon3D>.Enumeration)
            {
                polygon.FreeDrawData();
            }
        }

        /// <summary>Frees the mesh models' draw data.</summary>
        internal void REE()
        {
            foreach (MeshModel model in m_listMeshModels ?? _EmptyList<MeshModel>.Enumeration)
            {
                model.FreeDrawData();
            }
        }

        /// <summary>Frees the volume models' draw data.</summary>
        internal void SEE()
        {
            foreach (VolumeModel model in m_listVolumeModels ?? _EmptyList<VolumeModel>.Enumeration)
            {
                model.FreeDrawData();
            }
        }

        /// <summary>Frees the axes' cached drawing.</summary>
        private void UEE(Axis3DBase axis)
        {
            if (axis != null)
            {
                axis.ClearRender();
            }
        }

        /// <summary>Makes the axis recalculate its ticks and labels.</summary>
        private void VEE(Axis3DBase axis)
        {
            if (axis != null)
            {
                axis.m_bCalcTicks = true;
            }
        }

        /// <summary>Re-measures the legend box.</summary>
        private void QEE()
        {
            if (m_legendBox3D != null)
            {
                m_legendBox3D.GEC();
            }
        }

        /// <summary>A visual property of an annotation changed: its draw data is dropped.</summary>
        private void DZD(Annotation3D annotation, string propertyName, View3D view)
        {
            if (annotation != null)
            {
                annotation.GEC();
            }
        }

        #endregion

        #region Picking

        /// <summary>Intersects a ray with the XY plane through the box centre.</summary>
        internal bool RFE(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.Zero, Vector3.UnitZ);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Intersects a ray with the XZ plane through the box centre.</summary>
        internal bool SFE(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.Zero, Vector3.UnitY);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Intersects a ray with the YZ plane through the box centre.</summary>
        internal bool TFE(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.Zero, Vector3.UnitX);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Screen point (pixels) of a point given in the values of the primary or secondary axes.</summary>
        private PointInt XEE(Axis3DBinding axisBinding, double x, double y, double z)
        {
            Axis3DBase axisX = axisBinding == Axis3DBinding.Primary ? m_XAxisPrimary3D : m_XAxisSecondary3D;
            Axis3DBase axisY = axisBinding == Axis3DBinding.Primary ? m_YAxisPrimary3D : m_YAxisSecondary3D;
            Axis3DBase axisZ = axisBinding == Axis3DBinding.Primary ? m_ZAxisPrimary3D : m_ZAxisSecondary3D;
            Vector3 world = new Vector3(axisX.EMC(x, m_dimensions.m_fX), axisY.EMC(y, m_dimensions.m_fY), axisZ.EMC(z, m_dimensions.m_fZ));
            Vector2 screen = ToScreen(world, false);
            return new PointInt((int)Math.Round(screen.X), (int)Math.Round(screen.Y));
        }

        /// <summary>World position of a point given in the values of the given axes.</summary>
        internal Vector3 GetPixelLocation(AxisX3D axisX, AxisY3D axisY, AxisZ3D axisZ, double x, double y, double z)
        {
            return new Vector3(axisX.EMC(x, m_dimensions.m_fX), axisY.EMC(y, m_dimensions.m_fY), axisZ.EMC(z, m_dimensions.m_fZ));
        }

        internal Vector3 GetPixelLocation(AxisX3D axisX, AxisY3D axisY, AxisZ3D axisZ, PointDouble3D point)
        {
            return GetPixelLocation(axisX, axisY, axisZ, point.X, point.Y, point.Z);
        }

        /// <summary>World position of a value point on the series' axes (bars and labels).</summary>
        internal Vector3 KRB(double x, double y, double z, SeriesBase3D series)
        {
            return Point3DToCoordW(x, y, z, series.m_axisX, series.m_axisY, series.m_axisZ);
        }

        /// <summary>World position of a value point on the given axes.</summary>
        internal Vector3 Point3DToCoordW(double x, double y, double z, Axis3DBase axisX, Axis3DBase axisY, Axis3DBase axisZ)
        {
            return new Vector3(axisX.EMC(x, m_dimensions.m_fX), axisY.EMC(y, m_dimensions.m_fY), axisZ.EMC(z, m_dimensions.m_fZ));
        }

        /// <summary>World positions of the first count points on the given axes.</summary>
        internal Vector3[] GetPixels(SeriesPoint3D[] points, Axis3DBase axisX, Axis3DBase axisY, Axis3DBase axisZ, int count)
        {
            if (points == null)
            {
                return new Vector3[0];
            }
            count = Math.Min(count, points.Length);
            Vector3[] result = new Vector3[Math.Max(0, count)];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Point3DToCoordW(points[i].X, points[i].Y, points[i].Z, axisX, axisY, axisZ);
            }
            return result;
        }

        /// <summary>Projects a world point to the screen as a 3D point (screen X, Y and the depth 0).</summary>
        internal Vector3 ViewToScreen(Vector3 world, float verticalDisplacement)
        {
            Vector2 screen = ToScreen(world, false);
            return new Vector3(screen.X, screen.Y - verticalDisplacement, 0f);
        }

        /// <summary>
        /// World positions of the surface points of a series (each row converted on its own, in parallel).
        /// </summary>
        internal Vector3[][] EAC(SurfacePoint[,] points, SeriesBase3D series)
        {
            return CFE(points, series);
        }

        #endregion

        #region Parallel point conversions (their fields under 025's letters)

        private sealed partial class SK<T0>
        {
            internal IList<SeriesPoint3D> A;
            internal IList<PointLineSeries3D.Point3DWithIndex> C;
            internal IList<SeriesPointCompact3D> F;
            internal IList<SeriesPointCompactColored3D> H;
            internal PointInt[] I;
            internal float J;
            internal float K;
            internal float L;
            internal float M;
            internal AxisY3D N;
            internal AxisX3D O;
            internal AxisZ3D P;
            internal double Q;
            internal double T;
            internal double U;
            internal double V;
            internal double AB;
            internal double BB;
            internal double CB;
            internal double DB;
            internal double EB;
            internal bool FB;
            internal bool GB;
            internal bool HB;
            internal bool IB;
            internal bool JB;
            internal bool KB;
            internal bool LB;
            internal bool MB;
            internal double NB;
            internal Matrix OB;

            internal Action<int> PB
            {
                get { return ComputeScreenPoint; }
            }
        }

        /// <summary>World coordinates to screen points (its fields are CoordinateProjection's under 025's letters).</summary>
        private sealed class TK
        {
            private readonly CoordinateProjection m_projection = new CoordinateProjection();

            internal PointInt[] A { get { return m_projection.points; } set { m_projection.points = value; } }
            internal float C { get { return m_projection.viewWidth; } set { m_projection.viewWidth = value; } }
            internal float F { get { return m_projection.viewHeight; } set { m_projection.viewHeight = value; } }
            internal float H { get { return m_projection.offsetX; } set { m_projection.offsetX = value; } }
            internal float I { get { return m_projection.offsetY; } set { m_projection.offsetY = value; } }
            internal Matrix J { get { return m_projection.transform; } set { m_projection.transform = value; } }
            internal CoordXYZ[] K { get { return m_projection.coordinates; } set { m_projection.coordinates = value; } }
            internal Action<int> L { get { return m_projection.Project; } }
        }

        /// <summary>Surface values to world Y coordinates (SurfaceValueConversion under 025's letters).</summary>
        private sealed class UK
        {
            private readonly SurfaceValueConversion m_conversion = new SurfaceValueConversion();

            internal int A { get { return m_conversion.columnCount; } set { m_conversion.columnCount = value; } }
            internal Axis3DBase C { get { return m_conversion.axis; } set { m_conversion.axis = value; } }
            internal bool F { get { return m_conversion.inverted; } set { m_conversion.inverted = value; } }
            internal double H { get { return m_conversion.size; } set { m_conversion.size = value; } }
            internal double I { get { return m_conversion.minimum; } set { m_conversion.minimum = value; } }
            internal double J { get { return m_conversion.scale; } set { m_conversion.scale = value; } }
            internal bool K { get { return m_conversion.linear; } set { m_conversion.linear = value; } }
            internal float[,] L { get { return m_conversion.values; } set { m_conversion.values = value; } }
            internal SurfacePoint[,] M { get { return m_conversion.data; } set { m_conversion.data = value; } }
            internal Action<int> O { get { return m_conversion.ConvertRow; } }
        }

        /// <summary>Surface points to world vertices (SurfaceVertexConversion under 025's letters).</summary>
        private sealed class VK
        {
            private readonly SurfaceVertexConversion m_conversion = new SurfaceVertexConversion();

            internal Axis3DBase A { get { return m_conversion.axisX; } set { m_conversion.axisX = value; } }
            internal Axis3DBase C { get { return m_conversion.axisY; } set { m_conversion.axisY = value; } }
            internal Axis3DBase F { get { return m_conversion.axisZ; } set { m_conversion.axisZ = value; } }
            internal double H { get { return m_conversion.scaleX; } set { m_conversion.scaleX = value; } }
            internal double I { get { return m_conversion.scaleY; } set { m_conversion.scaleY = value; } }
            internal double J { get { return m_conversion.scaleZ; } set { m_conversion.scaleZ = value; } }
            internal int K { get { return m_conversion.columnCount; } set { m_conversion.columnCount = value; } }
            internal bool L { get { return m_conversion.invertedX; } set { m_conversion.invertedX = value; } }
            internal bool M { get { return m_conversion.invertedY; } set { m_conversion.invertedY = value; } }
            internal bool O { get { return m_conversion.invertedZ; } set { m_conversion.invertedZ = value; } }
            internal bool P { get { return m_conversion.linearX; } set { m_conversion.linearX = value; } }
            internal bool Q { get { return m_conversion.linearY; } set { m_conversion.linearY = value; } }
            internal bool T { get { return m_conversion.linearZ; } set { m_conversion.linearZ = value; } }
            internal double U { get { return m_conversion.width; } set { m_conversion.width = value; } }
            internal double V { get { return m_conversion.height; } set { m_conversion.height = value; } }
            internal double AB { get { return m_conversion.depth; } set { m_conversion.depth = value; } }
            internal double BB { get { return m_conversion.minimumX; } set { m_conversion.minimumX = value; } }
            internal double CB { get { return m_conversion.minimumY; } set { m_conversion.minimumY = value; } }
            internal double DB { get { return m_conversion.minimumZ; } set { m_conversion.minimumZ = value; } }
            internal Vector3[][] EB { get { return m_conversion.vertices; } set { m_conversion.vertices = value; } }
            internal SurfacePoint[,] FB { get { return m_conversion.data; } set { m_conversion.data = value; } }
            internal Action<int> GB { get { return m_conversion.ConvertRow; } }
        }

        /// <summary>
        /// Arguments of ConvertSeriesPointsTo3DWorldCoords: the series' axes and box size, and the point list of one of
        /// three layouts; each index writes only its own coordinate.
        /// </summary>
        private sealed class _Convert3DSeriesArguments<TPointType>
        {
            internal CoordXYZ[] coords;
            internal AxisX3D axisX;
            internal AxisY3D axisY;
            internal AxisZ3D axisZ;
            internal double dimLengthX;
            internal double dimLengthY;
            internal double dimLengthZ;
            internal double axisMinX;
            internal double axisMinY;
            internal double axisMinZ;
            internal double valueRateX;
            internal double valueRateY;
            internal double valueRateZ;
            internal bool axisXReversed;
            internal bool axisYReversed;
            internal bool axisZReversed;
            internal bool xLinearScale;
            internal bool yLinearScale;
            internal bool zLinearScale;
            internal SeriesPoint3D[] values;
            internal SeriesPointCompact3D[] pointValues;
            internal SeriesPointCompactColored3D[] pointValuesCol;
            internal bool dataBreaking;
            internal bool dataBreakingQM;
            internal double dataBreakingValue;

            internal void _Convert3DSeries_Func(int index)
            {
                double x, y, z;
                if (values != null)
                {
                    x = values[index].X;
                    y = values[index].Y;
                    z = values[index].Z;
                }
                else if (pointValues != null)
                {
                    x = pointValues[index].X;
                    y = pointValues[index].Y;
                    z = pointValues[index].Z;
                }
                else if (pointValuesCol != null)
                {
                    x = pointValuesCol[index].X;
                    y = pointValuesCol[index].Y;
                    z = pointValuesCol[index].Z;
                }
                else
                {
                    return;
                }

                // A break point (NaN in quantize mode, else the break value) gets no world position.
                if (dataBreaking && ((dataBreakingQM && (double.IsNaN(x) || double.IsNaN(y) || double.IsNaN(z)))
                    || (!dataBreakingQM && (x == dataBreakingValue || y == dataBreakingValue || z == dataBreakingValue))))
                {
                    coords[index].X = float.NaN;
                    coords[index].Y = float.NaN;
                    coords[index].Z = float.NaN;
                    return;
                }

                coords[index].X = ToWorld(axisX, x, dimLengthX, axisMinX, valueRateX, axisXReversed, xLinearScale);
                coords[index].Y = ToWorld(axisY, y, dimLengthY, axisMinY, valueRateY, axisYReversed, yLinearScale);
                coords[index].Z = ToWorld(axisZ, z, dimLengthZ, axisMinZ, valueRateZ, axisZReversed, zLinearScale);
            }

            private static float ToWorld(Axis3DBase axis, double value, double length, double minimum, double rate, bool reversed, bool linear)
            {
                if (!linear)
                {
                    return axis.EMC(value, (float)length);
                }
                if (reversed)
                {
                    return (float)(length / 2d - (value - minimum) * rate);
                }
                return (float)(-length / 2d + (value - minimum) * rate);
            }
        }

        #endregion

        #region Mouse targets and legend

        /// <summary>Set while the legend box handled the last mouse press.</summary>
        [NonSerialized] internal bool XXB;

        /// <summary>The titles of the six axes that take mouse events (axes without a title are left out).</summary>
        internal List<AxisTitle3D> NFE(object filter)
        {
            List<AxisTitle3D> titles = new List<AxisTitle3D>(6);
            foreach (Axis3DBase axis in GetAxes())
            {
                if (axis != null && axis.m_title != null && axis.m_bVisible)
                {
                    titles.Add(axis.m_title);
                }
            }
            return titles;
        }

        /// <summary>The item behind the mouse ray (nearest first).</summary>
        internal object LFE(MouseEventArgs eventArguments, Ray ray)
        {
            return GetItemBehindMouse(eventArguments, ray);
        }

        /// <summary>
        /// Hands a mouse event to an item the view found: the painter's action says whether the mouse is on the item,
        /// moved onto it or left it. Returns true when the item's state changed.
        /// </summary>
        internal bool PaintAnnotation(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase item, PainterBase.ActionType action)
        {
            if (item == null)
            {
                return false;
            }
            if (action == PainterBase.ActionType.MouseNotOverItem)
            {
                ViewBase.SetMousedItemToIdle(item);
                return true;
            }
            return item.AEC(eventArguments, eventType, action, true, !m_bMouseIsOverGraph, false);
        }

        /// <summary>A camera rotation by the mouse starts at the control location.</summary>
        internal void GAE(System.Windows.Point locationInControl)
        {
            m_lastMouseButtonActionState = MouseButtonAction3D.Rotate;
            m_camera.saveInitialPointerCoord(RotationPointerCoord(locationInControl.X, locationInControl.Y));
        }

        /// <summary>The mouse action in progress: the pending pan or zoom action, else the rotation.</summary>
        internal MouseButtonAction3D m_mouseButtonAction
        {
            get { return TXB != MouseButtonAction3D.None ? TXB : m_lastMouseButtonActionState; }
        }

        /// <summary>The camera is being rotated with the mouse.</summary>
        internal bool m_bCurrentlyRotatingTheView
        {
            get { return m_lastMouseButtonActionState == MouseButtonAction3D.Rotate; }
        }

        /// <summary>The rectangle (pixels) the 3D scene is drawn in.</summary>
        internal RectangleRD viewRectangle
        {
            get { return OUB; }
        }

        /// <summary>Brings the camera's view and projection matrices up to date with the view's size.</summary>
        internal void UpdateCameraViewAndProjectionMatrices()
        {
            HCE();
        }

        /// <summary>
        /// Tests the mouse ray against every visible series and lists the series hit with their distances, nearest
        /// first.
        /// </summary>
        internal void CoreInternalPerSeriesOperation_FindNearestHits(List<SeriesBase3D> series, List<Arction.Wpf.Charting.DataCursor.DataPointHit3D> hits, int x, int y, Ray ray, UserInteractiveDeviceEventArgs eventArgs)
        {
            if (series == null || hits == null)
                return;
            foreach (SeriesBase3D s in series)
            {
                float distance;
                if (s != null && s.m_bVisible && s.FPB(x, y, ray, out distance))
                    hits.Add(new Arction.Wpf.Charting.DataCursor.DataPointHit3D(s, distance));
            }
            hits.Sort((a, b) => a.Distance.CompareTo(b.Distance));
        }

        /// <summary>Orders ray hits closest first.</summary>
        internal static int sortByClosestHit_intersection(RayHitTestResult a, RayHitTestResult b)
        {
            return a.HitDistance.CompareTo(b.HitDistance);
        }

        /// <summary>A bar series was shown or hidden from the legend: the bars are grouped again.</summary>
        internal void LEE()
        {
            foreach (BarSeries3D series in m_listBarSeries3D ?? _EmptyList<BarSeries3D>.Enumeration)
            {
                series.XOB();
            }
            InvalidateChart();
        }

        /// <summary>Whether the legend box must be measured again.</summary>
        private bool LegendBoxNeedsUpdate()
        {
            return m_legendBox3D != null && m_legendBox3D.m_bInvalidated;
        }

        /// <summary>Measures the legend box again.</summary>
        private void UpdateLegendBox()
        {
            if (m_legendBox3D != null)
            {
                m_legendBox3D.m_bInvalidated = false;
                m_legendBox3D.GEC();
            }
        }

        /// <summary>Keeps the legend box inside the view after its size changed.</summary>
        private void FixLegendBoxSize()
        {
            if (m_legendBox3D != null)
            {
                m_legendBox3D.m_bInvalidated = true;
            }
        }

        /// <summary>Rebuilds the camera's matrices (after the margins changed).</summary>
        private void _ResetCameraMatrices()
        {
            if (m_camera != null)
            {
                m_camera.HAE();
            }
        }

        /// <summary>The view's queued render items.</summary>
        internal List<RenderItem> GetRenderCommandLists()
        {
            if (m_renderItems == null)
            {
                m_renderItems = new List<RenderItem>();
            }
            return m_renderItems;
        }

        #endregion

        #region Other names of the chart and the mouse ray

        /// <summary>The chart under the names 012's models use (m_graphics, m_device) and the helper whose rays 012's
        /// annotations take (m_d3dMiscRoutines, the view itself).</summary>
        internal LightningChart m_graphics
        {
            get { return FindChart(this); }
        }

        internal LightningChart m_device
        {
            get { return FindChart(this); }
        }

        internal View3D m_d3dMiscRoutines
        {
            get { return this; }
        }

        /// <summary>The mouse position (pixels) the view handles.</summary>
        internal int m_iRealMouseX
        {
            get { return m_pnLastMouseMove.X; }
        }

        internal int m_iRealMouseY
        {
            get { return m_pnLastMouseMove.Y; }
        }

        /// <summary>The ray from the camera through a screen point (012's names).</summary>
        internal Ray Get3DMouseRay(Vector2 screen)
        {
            return GetRayFromScreenPosition(screen);
        }

        internal Ray Screen2Direction(Vector2 screen)
        {
            return GetRayFromScreenPosition(screen);
        }

        #endregion
        #region The chart's 3D frame under its callers' names (011's and 025's drawing code)

        /// <summary>Requests of the frame: the axis tick positions are computed again on the next frame.</summary>
        [NonSerialized] internal View3DState bits = View3DState.NeedRecalcAxisTicks;

        /// <summary>The frame searches the series' bounding box vertex closest to the camera (and the walls in front of it).</summary>
        [NonSerialized] internal bool m_bHandleSeriesBoundingBoxClosestMousePosition = true;

        /// <summary>The walls not fully covering the series, closest first (set by the frame).</summary>
        [NonSerialized] internal List<WallBase> m_listWallCenter3DsClosestFirst;

        /// <summary>The zoom box's surfaces and wireframe (engine draw data, built while the mouse drags the box).</summary>
        internal DrawData m_zoomBoxStylingData
        {
            get { return m_zoomBoxFillDrawData; }
        }

        internal DrawData m_zoomBoxWireframeStylingData
        {
            get { return m_zoomBoxDrawData; }
        }

        /// <summary>The zoom box being drawn (OYB).</summary>
        internal ZoomBoxStyle m_boxZoom
        {
            get { return OYB; }
        }

        /// <summary>The item that holds the mouse (RUB).</summary>
        internal MouseObject m_mouseHighlight
        {
            get { return RUB; }
        }

        /// <summary>The item the mouse is over, as the chart's 3D title and volume drawing reach it (RUB).</summary>
        internal MouseObject m_mouseTracker
        {
            get { return RUB; }
        }

        internal MouseObject m_viewByMouse
        {
            get { return RUB; }
        }

        /// <summary>
        /// The frame's first step with the display scaling and text measuring (kept by the chart for after the frame):
        /// the legend box measured (GetLegendBoxLayout, with the view's GDI+ text measuring).
        /// </summary>
        internal LegendBox3DLayout PrepareIntensityInterpolation(float scale, LightningChart.mvkdn measureText)
        {
            if (m_legendGraphics == null)
                m_legendGraphics = new LightningChart.ChartGraphics();
            return GetLegendBoxLayout(scale, m_legendGraphics);
        }

        [NonSerialized] private LightningChart.ChartGraphics m_legendGraphics;

        /// <summary>The 3D data cursor the frame draws outside the container at the mouse (made with the view).</summary>
        [NonSerialized] internal Arction.Wpf.Charting.DataCursor.DataCursor3D m_dataCursor;

        /// <summary>The rectangle (pixels) the 3D scene is drawn in, in the engine's and in GDI+ form.</summary>
        internal RectangleRD m_axesRect3DScreenRelative
        {
            get { return OUB; }
        }

        internal RectangleF m_rectAreaOfViewportOnScreen
        {
            get { return new RectangleF(OUB.X, OUB.Y, OUB.Width, OUB.Height); }
        }

        /// <summary>Camera matrices brought up to date with the view's size (the frame's names).</summary>
        internal void ResetViewMatrix()
        {
            _ResetCameraMatrices();
        }

        internal void GetModelViewTrasformMatrix()
        {
            UpdateCameraViewAndProjectionMatrices();
        }

        internal void UpdateProjectionMatrixCache()
        {
            UpdateCameraViewAndProjectionMatrices();
        }

        /// <summary>Assigns the series their axes before the frame draws them.</summary>
        internal void PrepareSeries3DContent(LightningChart chart)
        {
            UpdateSeriesAxisAssignments();
        }

        /// <summary>Tick positions of the primary axes computed again.</summary>
        internal void RecalcAxisTickPositions()
        {
            foreach (Axis3DBase axis in new Axis3DBase[] { m_XAxisPrimary3D, m_YAxisPrimary3D, m_ZAxisPrimary3D })
            {
                if (axis != null)
                    axis.m_bCalcTicks = true;
            }
        }

        /// <summary>The frame has been drawn: no render request is pending.</summary>
        internal void ClearNeedRender()
        {
            bits &= ~View3DState.NeedRender;
        }

        /// <summary>The projected points of a point-line series the mouse is tested against (null when there are none).</summary>
        internal PointLineSeries3D.Point3DWithIndex[] GetAbsoluteBounds(PointLineSeries3D series, List<PointLineSeries3D.Point3DWithIndex> points)
        {
            return series == null || points == null || points.Count == 0 ? null : points.ToArray();
        }

        /// <summary>Series of the view (the frame's names of the series and model lists).</summary>
        internal List<SeriesBase3D> GetNonRenderedSeries()
        {
            return GetAll3DSeries().FindAll(s => !s.m_bVisible);
        }

        internal List<BarSeries3D> GetAllVisibleBarSeries()
        {
            return _GetAllBarSeries3D().FindAll(s => s.m_bVisible);
        }

        internal List<BarSeries3D> GetAllByEffect3D()
        {
            return _GetAllBarSeries3D();
        }

        internal List<VolumeModel> GetAllVolumeModels()
        {
            return _GetAllVolumeModels();
        }

        internal List<VolumeModel> GetAllVisibleVolumes()
        {
            return _GetAllVolumeModels().FindAll(m => m.m_bVisible);
        }

        internal List<MeshModel> GetAll3DModels()
        {
            return _GetAllMeshModels();
        }

        internal List<MeshModel> ModelList()
        {
            return _GetAllMeshModels();
        }

        internal List<MeshModel> gxdpq()
        {
            return _GetAllMeshModels();
        }

        /// <summary>The chart frees its draw data: the series' and annotations' (gxdpu), the models', polygons' and
        /// rectangles' (gxdrl) in every mode, and the models' bound data when data is released (gxdpv).</summary>
        internal void gxdpu()
        {
            FreeAll();
        }

        internal void gxdrl()
        {
            FreeMeshModelDrawData();
            FreeVolumeModelDrawData();
            FreePolygonDrawData();
            FreeRectanglesDrawData();
        }

        internal void gxdpv()
        {
            MeshModel3DBinding_FreeDrawData();
            VolumeModel3DBinding_FreeDrawData();
        }

        /// <summary>The walls' draw data is built again on the next frame.</summary>
        internal void gxdrm()
        {
            foreach (WallBase wall in GetWalls())
            {
                if (wall != null)
                    wall.FreeDrawData();
            }
        }

        #endregion
    }
}
