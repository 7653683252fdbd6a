using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using A;
using SharpDX;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;
using Plane = SharpDX.Plane;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// The view's state that its partial files use and the tree declares nowhere, written for this build from their
    /// uses.
    /// </summary>
    public partial class View3D
    {
        internal MouseButtonAction3D OAB;
        internal System.Collections.Generic.List<HitData> PW;
        internal List<WallBase> WZ;
        internal PointDouble3D m_moveStartPoint;
        internal MouseButtonAction3D m_mouseActionWhilePressed;
        internal MouseItemBase m_lastMousedOverItem;
        internal MouseItemHandle VAB;
        internal int EAB;
        internal int FAB;
        internal int GAB;
        internal RectangleF ChartArea;
        internal Plane m_movePlane;
        internal MouseItemBase m_lastMouseOverObject;
        /// <summary>The item the mouse pressed last (the wheel goes to it while it is engaged).</summary>
        internal MouseItemBase m_mouseItemWithHandle
        {
            get { return m_lastMousedOverItem; }
        }
        internal List<WallBase> VZ;
        internal float m_moveStartDistance;
        internal MouseButtonAction3D m_currentMouseButtonAction;
        internal int DAB;
        internal int CAB;
        internal int AAB;
        internal int ZZ;
        internal int BAB;
        internal int NW;
        internal int m_iPreviousNumberOfLights;
        internal RectangleF ViewportBounds;
        internal MouseButtonAction3D m_eMouseButtonAction;
        internal bool m_bStackMouseEventsHandled;
        internal Vector3 KAB;
        internal Vector3 LAB;
        internal PointDouble3D PAB;
        internal PointDouble3D WAB;
        internal PointDouble3D XAB;
        #region Mouse geometry, written for this build from its uses
        /// <summary>The mouse ray at the press, and where it hits the plane of the zoom or pan operation.</summary>
        internal Ray MAB;
        internal Vector3 NAB;

        /// <summary>Corners of the zoom box in world coordinates (the press's plane hit and the pointer's, UpdateZoomBox); the
        /// zoom box in axis values.</summary>
        internal Vector3 m_pos3DMouseDown;
        internal Vector3 m_pos3DCurrent;
        internal PointDouble3D m_pos3DMouseUp;
        internal PointDouble3D m_pos3DMouseDownAbsolute;

        /// <summary>Start of a move of an item: the ray, its hit point and the axis values there.</summary>
        internal Ray m_moveStartRay;
        internal Vector3 m_moveStartIntersection;
        internal PointDouble3D m_moveStartAxisValue;

        /// <summary>The mouse ray in world space (the last mouse event's).</summary>
        internal Ray m_pos3D;
        internal Ray m_rayMouseWorldSpace;

        /// <summary>The mouse position in the viewport's normalized device coordinates.</summary>
        internal Vector2 m_pClientToViewportNDC;

        /// <summary>Style of the zoom box drawn now: the zoom box's style (m_zoomBoxStyle), which the drag sets and the
        /// release clears.</summary>
        internal ZoomBoxStyle JAB
        {
            get { return m_zoomBoxStyle; }
            set { m_zoomBoxStyle = value; }
        }

        /// <summary>Draw data of the zoom box.</summary>
        internal DrawData m_drawDataZoomBox;
        internal DrawData m_drawDataZoomBoxDistortion;

        /// <summary>The camera's target before a mouse drag began (null when no drag is on).</summary>
        internal Vector3? m_cameraLookAtVectorBeforeMouseDrag;

        /// <summary>Depth buffers of the view's own rendering (disposed with the view's draw data).</summary>
        internal IDisposable m_depthBuffer;
        internal IDisposable m_depthBuffer2;

        /// <summary>The items the mouse ray hits, nearest first.</summary>
        internal List<HitData> m_mouseIntersections = new List<HitData>();

        /// <summary>The item that has the mouse focus, the selected item and the item under a mouse operation.</summary>
        internal MouseItemHandle mouseItemThatHasFocus = new MouseItemHandle();
        internal MouseItemHandle m_chartSelection = new MouseItemHandle();
        internal MouseItemHandle m_mouseItemHandle = new MouseItemHandle();

        /// <summary>The world-space ray under a screen point (pixels relative to the render surface).</summary>
        internal Ray GetWorldSpaceViewRay(Vector2 point)
        {
            return DoCastRayFromScreenPoint(point);
        }

        internal Ray m_convertScreenPointToPerspectiveViewRay(Vector2 point)
        {
            return DoCastRayFromScreenPoint(point);
        }

        internal Ray ProjectScreenToWorldRayUnscaled(Vector2 point)
        {
            return DoCastRayFromScreenPoint(point);
        }

        /// <summary>A client point in the viewport's normalized device coordinates (-1..1, y up).</summary>
        internal Vector2 ClientToViewportNDC(Vector2 point)
        {
            RectangleF view = m_rectfView;
            if (view.Width <= 0 || view.Height <= 0)
            {
                return Vector2.Zero;
            }
            return new Vector2(2f * (point.X - view.Left) / view.Width - 1f, 1f - 2f * (point.Y - view.Top) / view.Height);
        }

        /// <summary>Where the ray hits the plane x = 0 (the YZ plane through the box's centre).</summary>
        internal bool GetIntersectionWithXPlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.UnitX, 0f);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Where the ray hits the plane y = 0 (the XZ plane through the box's centre).</summary>
        internal bool GetIntersectionWithYPlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.UnitY, 0f);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Where the ray hits the plane z = 0 (the XY plane through the box's centre).</summary>
        internal bool GetIntersectionWithZPlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(Vector3.UnitZ, 0f);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Where the ray hits the box's front face (z = -depth/2).</summary>
        internal bool IntersectsFrontPlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3(0f, 0f, -m_dimensions.m_fZ / 2f), Vector3.UnitZ);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Where the ray hits the box's bottom face (y = -height/2).</summary>
        internal bool IntersectsBottomPlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3(0f, -m_dimensions.m_fY / 2f, 0f), Vector3.UnitY);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Where the ray hits the box's left face (x = -width/2).</summary>
        internal bool IntersectsSidePlane(ref Ray ray, out Vector3 intersection)
        {
            Plane plane = new Plane(new Vector3(-m_dimensions.m_fX / 2f, 0f, 0f), Vector3.UnitX);
            return ray.Intersects(ref plane, out intersection);
        }

        /// <summary>Zooms the axis range about its centre by the factor (above 1 widens it).</summary>
        internal void m_zoomAxis(Axis3DBase axis, double factor)
        {
            if (axis == null || factor <= 0)
            {
                return;
            }
            double center = (axis.m_dMinimum + axis.m_dMaximum) / 2.0;
            double half = (axis.m_dMaximum - axis.m_dMinimum) / 2.0 * factor;
            axis.SetRange(center - half, center + half);
        }
        #endregion
        /// <summary>The view's 3D series (the zoom options fit them).</summary>
        internal override List<Series3D.SeriesBase3D> GetSeriesList()
        {
            return GetAll3DSeries();
        }

        /// <summary>
        /// The surface's points in world coordinates of the view, through the series' axes: one array per column
        /// (first index of the data), one vector per row.
        /// </summary>
        internal Vector3[][] CreateSurfaceVectors(SurfacePoint[,] points, Series3D.SeriesBase3D series)
        {
            int columns = points.GetLength(0);
            int rows = points.GetLength(1);
            Vector3[][] vectors = new Vector3[columns][];
            for (int x = 0; x < columns; x++)
            {
                vectors[x] = new Vector3[rows];
                for (int z = 0; z < rows; z++)
                {
                    PointDouble3D world = ConvertSeriesValueTo3DWorldCoord(series, points[x, z].X, points[x, z].Y, points[x, z].Z);
                    vectors[x][z] = new Vector3((float)world.X, (float)world.Y, (float)world.Z);
                }
            }
            return vectors;
        }

        /// <summary>After loading, the view's axes, walls, series, models, annotations and legend box are attached to it again.</summary>
        internal void RestoreAxes()
        {
            foreach (ChartNode axis in new ChartNode[] { m_XAxisPrimary3D, m_XAxisSecondary3D, m_YAxisPrimary3D, m_YAxisSecondary3D, m_ZAxisPrimary3D, m_ZAxisSecondary3D })
                RestoreNode(axis);
        }

        internal void RestoreWalls()
        {
            foreach (ChartNode wall in new ChartNode[] { m_wallLeft, m_wallRight, m_wallBack, m_wallFront, m_wallTop, m_wallBottom })
                RestoreNode(wall);
        }

        internal void RestoreSeries()
        {
            foreach (Series3D.SeriesBase3D series in GetAll3DSeries())
                RestoreNode(series);
        }

        internal void RestoreModels()
        {
            foreach (ChartNode model in m_listMeshModels ?? Enumerable<MeshModel>.Empty)
                RestoreNode(model);
            foreach (ChartNode model in m_listVolumeModels ?? Enumerable<VolumeModel>.Empty)
                RestoreNode(model);
            foreach (ChartNode model in m_listRectangles ?? Enumerable<Rectangle3D>.Empty)
                RestoreNode(model);
            foreach (ChartNode model in m_listPolygons ?? Enumerable<Polygon3D>.Empty)
                RestoreNode(model);
        }

        internal void RestoreAnnotations()
        {
            foreach (ChartNode annotation in m_listAnnotations ?? Enumerable<Annotations.Annotation3D>.Empty)
                RestoreNode(annotation);
        }

        internal void RestoreLegendBox()
        {
            RestoreNode(m_legendBox3D);
        }

        private void RestoreNode(ChartNode node)
        {
            if (node != null)
                node.YEC(this);
        }

        /// <summary>The chart the view belongs to, under the name the view's event and pick code reads it by.</summary>
        internal LightningChartUltimate Owner
        {
            get { return O; }
        }

        /// <summary>The chart is drawn again.</summary>
        internal void RefreshChart()
        {
            if (O != null)
                O.RefreshChart();
        }

        /// <summary>Not 0 while the zoom box is shown (JAB not Invisible), under the view base's name.</summary>
        internal int m_iZoomBoxState
        {
            get { return JAB == ZoomBoxStyle.Invisible ? 0 : 1; }
        }

        /// <summary>Orders the mouse hits of a pick by their distance from the eye, nearest first.</summary>
        internal static int GVD(A.SD first, A.SD second)
        {
            return first.C.CompareTo(second.C);
        }

        internal override ZoomPanOptions3DBase GetZoomPanOptions()
        {
            return m_zoomPanOptions;
        }

        /// <summary>Hands a mouse event with the mouse's world ray to the item.</summary>
        internal bool OnMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MouseItemBase item, MouseEventOverlapCheck3D overlapCheck)
        {
            return item != null && item.OnMouseEvent(e, type, m_rayMouseWorldSpace, overlapCheck);
        }

        /// <summary>A value of the series' axes as a point in world coordinates of the view.</summary>
        internal Vector3 TransformDataToFittedSpace(double x, double y, double z, Series3D.SeriesBase3D series)
        {
            PointDouble3D world = ConvertSeriesValueTo3DWorldCoord(series, x, y, z);
            return new Vector3((float)world.X, (float)world.Y, (float)world.Z);
        }

        /// <summary>Before the 3D drawing: the camera's projection follows the view's current size (CID).</summary>
        internal void CheckDeviceState()
        {
            CID();
        }

        /// <summary>The surface's points in world coordinates, under the waterfall series' name.</summary>
        internal Vector3[][] YUD(SurfacePoint[,] points, Series3D.SeriesBase3D series)
        {
            return CreateSurfaceVectors(points, series);
        }

        /// <summary>
        /// The vertices moved towards the camera by the given distance in world units (the walls draw their grid
        /// lines so, above the wall's face).
        /// </summary>
        internal Vector3[] PerturbateVertices(Vector3[] vertices, float shiftTowardsCamera)
        {
            if (vertices == null || m_camera == null)
            {
                return vertices;
            }
            Vector3 eye = m_camera.Position;
            Vector3[] shifted = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 towardsEye = eye - vertices[i];
                float distance = towardsEye.Length();
                shifted[i] = distance > 0 ? vertices[i] + towardsEye * (shiftTowardsCamera / distance) : vertices[i];
            }
            return shifted;
        }
    }
}
