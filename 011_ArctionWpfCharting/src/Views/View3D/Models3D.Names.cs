// Written from their callers: the members of 012's 3D mesh model, polygon and rectangle that 025's 3D view, 011's
// data cursor and the models' own code use and the models do not declare. Each model is picked by the mouse ray,
// bound to three axes (025's names CF, DF, EF), fitted by its box corners and rebuilt on FreeDrawData.
using System.Collections.Generic;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class MeshModel : IDataCursor<PointDouble3D>
    {
        /// <summary>The owner view (012's name of the owner).</summary>
        internal IChartNode A
        {
            get { return owner; }
        }

        internal Axis3DBase CF
        {
            get { return m_xAxis; }
        }

        internal Axis3DBase DF
        {
            get { return m_yAxis; }
        }

        internal Axis3DBase EF
        {
            get { return m_zAxis; }
        }

        internal AxisX3D m_axisX
        {
            get { return m_xAxis as AxisX3D; }
        }

        internal AxisY3D m_axisY
        {
            get { return m_yAxis as AxisY3D; }
        }

        internal AxisZ3D m_axisZ
        {
            get { return m_zAxis as AxisZ3D; }
        }

        /// <summary>Wireframe drawing of the model and its colour.</summary>
        /// <summary>The materials of the loaded model's parts, in part order (null before the model is loaded).</summary>
        internal Arction.RenderingEngine.RenderingEngineBase.Material[] m_materials
        {
            get
            {
                if (m_mesh == null)
                    return null;
                System.Collections.Generic.List<Arction.RenderingEngine.RenderingEngineBase.Material> materials = new System.Collections.Generic.List<Arction.RenderingEngine.RenderingEngineBase.Material>();
                for (Arction.RenderingEngine.EngineMesh part = m_mesh; part != null; part = part.Next)
                    materials.Add(part.Material.material);
                return materials.ToArray();
            }
        }

        internal bool m_bRenderWireframe;
        internal ColorRD m_wireframeColor = new ColorRD(unchecked((int)0xFF000000));

        internal bool m_bEnableCursorTracking = true;

        /// <summary>The model file the model was loaded from.</summary>
        internal string m_strModelFileName
        {
            get { return m_strModelFile; }
        }

        /// <summary>How the chart's frame draws the model: fill on, no culling (both faces of the model's triangles),
        /// wrapped texture addressing, smooth shading, after the series.</summary>
        internal bool m_bRenderFill = true;
        internal Cull m_cull = Cull.None;
        internal TextureAddress m_addressU = TextureAddress.Wrap;
        internal ShadeMode m_shadeMode = ShadeMode.Gouraud;
        internal MeshModelRenderingOrder m_meshModelRenderingOrder = MeshModelRenderingOrder.AfterSeries;

        internal TextureAddress cjkvx
        {
            get { return m_addressU; }
        }

        /// <summary>The loaded model as the engine draws it: the fill (011's cjkwe, 025's m_engineMesh) and the
        /// wireframe, which is the same mesh drawn as lines (cjkwf, m_positionOnlyInverted; null without wireframe).</summary>
        internal EngineMesh cjkwe
        {
            get { return m_mesh; }
        }

        internal EngineMesh m_engineMesh
        {
            get { return m_mesh; }
        }

        internal EngineMesh cjkwf
        {
            get { return m_bRenderWireframe ? m_mesh : null; }
        }

        internal EngineMesh m_positionOnlyInverted
        {
            get { return cjkwf; }
        }

        /// <summary>The model is to be loaded or placed again (011's cjkwk, 025's NeedToBuild).</summary>
        internal bool cjkwk
        {
            get { return m_bDirty; }
        }

        internal bool NeedToBuild
        {
            get { return m_bDirty; }
        }

        /// <summary>Loads the model (once) and places it on the view's axes (011's imtyj, 025's DoOperation).</summary>
        internal void imtyj()
        {
            if (m_xAxis == null || m_yAxis == null || m_zAxis == null)
                SetAxes();
            CreateResources();
        }

        internal void DoOperation()
        {
            imtyj();
        }

        /// <summary>The wireframe is the loaded mesh: it is loaded if it is not yet (025's RenderQuadNormals).</summary>
        internal void imtyn()
        {
            if (m_mesh == null)
                CreateResources();
        }

        internal void RenderQuadNormals()
        {
            imtyn();
        }

        /// <summary>025's drawing tests the model's owner node and chart under these names before it builds the model,
        /// and sets the view as owner when one is missing.</summary>
        internal IChartNode m_valueLabelStyle
        {
            get { return F; }
        }

        internal LightningChart m_placement
        {
            get { return H; }
        }

        internal void BuildDefaultsForNulls(View3D view)
        {
            TDC(view);
        }

        /// <summary>The model's world matrix: size, rotation, then the position on the axes.</summary>
        internal Matrix cjkwj
        {
            get { return m_transform; }
        }

        internal Matrix m_positionOnly
        {
            get { return m_transform; }
        }

        /// <summary>The mouse is over the model (or acts on it).</summary>
        internal bool IsHighlighted()
        {
            return m_mouseState != ObjectMouseState.Idle;
        }

        /// <summary>The engine's mesh of the model (built by the chart's 3D frame).</summary>
        [System.NonSerialized] internal EngineMesh NIB;

        /// <summary>Drops the model's resources; they are rebuilt on the next frame.</summary>
        internal void FreeDrawData()
        {
            InvalidateResources();
            NIB = null;
        }

        internal void MeshModel3DBinding_FreeDrawData()
        {
            FreeDrawData();
        }

        /// <summary>Forgets the view's axes and the engine mesh the view keeps for picking (before the view disposes the model).</summary>
        internal void ResetSavedObjectRef()
        {
            // Only references are dropped: the view disposes the model right after.
            NIB = null;
            m_xAxis = null;
            m_yAxis = null;
            m_zAxis = null;
        }

        internal void SetParentView(View3D view)
        {
            SetSubNodeOwners(view);
        }

        internal bool RFC(int x, int y, Ray ray, out float distance)
        {
            return RayPickTest(x, y, ray, out distance);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, global::A.CC mode)
        {
            return MousePickTest(eventArgs, eventType, ray, global::A.HI.C);
        }

        /// <summary>Adds the corners of the model's box (the unit cube under its transform) to the list.</summary>
        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            corners.AddRange(ModelCorners());
        }

        private Vector3[] ModelCorners()
        {
            Vector3[] corners = new BoundingBox(new Vector3(-0.5f), new Vector3(0.5f)).GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = Vector3.TransformCoordinate(corners[i], m_transform);
            }
            return corners;
        }

        /// <summary>The model's box corner nearest to the screen point (data cursor tracking).</summary>
        PointDouble3D IDataCursor<PointDouble3D>.GetNearestDataPoint(Arction.RenderingDefinitions.PointFloat screenPoint, object cursor, out Arction.RenderingDefinitions.PointFloat nearestScreenPoint, out float pixelDistance)
        {
            return Models3D.Nearest(owner as View3D, ModelCorners(), m_xAxis, m_yAxis, m_zAxis, screenPoint, out nearestScreenPoint, out pixelDistance);
        }
    }

    public partial class Polygon3D : IDataCursor<PointDouble3D>
    {
        /// <summary>The chart the polygon draws in (012's name).</summary>
        internal LightningChart m_graphics
        {
            get { return FindChart(this); }
        }

        internal Axis3DBase CF
        {
            get { return m_axisX; }
        }

        internal Axis3DBase DF
        {
            get { return m_axisY; }
        }

        internal Axis3DBase EF
        {
            get { return m_axisZ; }
        }

        internal bool m_bEnableCursorTracking = true;

        /// <summary>The polygon's mouse state now and before the last mouse event.</summary>
        internal ObjectMouseState m_eState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState m_ePreviousState
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        /// <summary>Set when the polygon's drawing must be rebuilt.</summary>
        [System.NonSerialized] internal bool m_bNeedsToUpdateGraphics = true;

        /// <summary>The polygon's engine draw data: its faces, and the faces turned inside out when the material is
        /// transparent (drawn first, so the back shows through; null otherwise). 011 names them cjkpu, cjkwr, 025
        /// XM, DXB.</summary>
        [System.NonSerialized] internal DrawData cjkpu;
        [System.NonSerialized] internal DrawData cjkwr;

        internal DrawData XM
        {
            get { return cjkpu; }
        }

        internal DrawData DXB
        {
            get { return cjkwr; }
        }

        /// <summary>The drawing must be rebuilt before the next frame (011's cjkwk, 025's VG).</summary>
        internal bool cjkwk
        {
            get { return m_bNeedsToUpdateGraphics; }
        }

        internal bool VG
        {
            get { return m_bNeedsToUpdateGraphics; }
        }

        /// <summary>Builds the polygon's triangles (around its centre) and their engine draw data.</summary>
        internal void ubivw()
        {
            FreeDrawData();
            EnsureThatPrimitiveDataIsValid();
            LightningChart chart = m_graphics;
            if (chart == null || chart.m_rd == null || m_primitiveData == null || m_primitiveData.VertexBuffer == null)
                return;
            PrimitiveVertexBuffer[] vertices = m_primitiveData.VertexBuffer;
            PointDouble3D[] points = new PointDouble3D[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
                points[i] = new PointDouble3D(vertices[i].position.X, vertices[i].position.Y, vertices[i].position.Z);
            RenderingEngineBase.Material material = m_material.m_renderMaterial;
            cjkpu = chart.m_rd.MakePolygon3DDrawData(points, material.m_diffuseColor.ToArgb(), material, out cjkwr);
            m_bNeedsToUpdateGraphics = false;
        }

        internal void DGC()
        {
            ubivw();
        }

        /// <summary>Places the polygon in the view: its world matrix (rotation, then the centre's place).</summary>
        internal void ubivz(View3D view)
        {
            RecalculatePositions(view);
        }

        internal void ZBE(View3D view)
        {
            RecalculatePositions(view);
        }

        internal Matrix cjkwj
        {
            get { return m_matrix; }
        }

        internal Matrix ZWB
        {
            get { return m_matrix; }
        }

        /// <summary>The axes the polygon is bound to (011's names).</summary>
        internal Axis3DBase cjkwb
        {
            get { return m_axisX; }
        }

        internal Axis3DBase cjkwc
        {
            get { return m_axisY; }
        }

        internal Axis3DBase cjkwd
        {
            get { return m_axisZ; }
        }

        /// <summary>The polygon's centre in axis values: the middle of its points' X and Z ranges and of its Y range
        /// (the frame sorts transparent polygons by its distance to the camera). 011's cjkwv, 025's GXB.</summary>
        internal PointDouble3D cjkwv
        {
            get
            {
                if (m_aPoints == null || m_aPoints.Length == 0)
                    return new PointDouble3D(0, (m_dYMin + m_dYMax) / 2.0, 0);
                double minX = double.MaxValue, maxX = double.MinValue, minZ = double.MaxValue, maxZ = double.MinValue;
                foreach (Polygon3DPoint point in m_aPoints)
                {
                    minX = System.Math.Min(minX, point.X);
                    maxX = System.Math.Max(maxX, point.X);
                    minZ = System.Math.Min(minZ, point.Z);
                    maxZ = System.Math.Max(maxZ, point.Z);
                }
                return new PointDouble3D((minX + maxX) / 2.0, (m_dYMin + m_dYMax) / 2.0, (minZ + maxZ) / 2.0);
            }
        }

        internal PointDouble3D GXB
        {
            get { return cjkwv; }
        }

        /// <summary>The mouse is over the polygon (or acts on it).</summary>
        internal bool IsHighlighted()
        {
            return m_mouseState != ObjectMouseState.Idle;
        }

        /// <summary>A property changed: the view is told.</summary>
        internal void NotifyViewOfChanges(uint flags)
        {
            m_bNeedsToUpdateGraphics = true;
            ChildPropertyChanged(this, this, flags, "");
        }

        internal void FreeDrawData()
        {
            m_primitiveData = null;
            m_primitiveDataSolid = null;
            m_bNeedsToUpdateGraphics = true;
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjkpu);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjkwr);
        }

        internal void SetParentView(View3D view)
        {
            SetSubNodeOwners(view);
        }

        internal bool RFC(int x, int y, Ray ray, out float distance)
        {
            return IsUnderMouse(x, y, ray, out distance);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, global::A.CC mode)
        {
            return AcceptMouse(eventArgs, eventType, ray, EnclosureV2.Unknown);
        }

        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            View3D view = owner as View3D;
            Polygon3DPoint[] points = m_aPoints;
            if (view == null || points == null || m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                return;
            }
            foreach (Polygon3DPoint point in points)
            {
                corners.Add(view.Point3DToCoordW(point.X, m_dYMin, point.Z, m_axisX, m_axisY, m_axisZ));
                corners.Add(view.Point3DToCoordW(point.X, m_dYMax, point.Z, m_axisX, m_axisY, m_axisZ));
            }
        }

        /// <summary>The polygon's outline point nearest to the screen point (data cursor tracking).</summary>
        PointDouble3D IDataCursor<PointDouble3D>.GetNearestDataPoint(Arction.RenderingDefinitions.PointFloat screenPoint, object cursor, out Arction.RenderingDefinitions.PointFloat nearestScreenPoint, out float pixelDistance)
        {
            List<Vector3> corners = new List<Vector3>();
            AddCornerPoints(ref corners);
            return Models3D.Nearest(owner as View3D, corners.ToArray(), m_axisX, m_axisY, m_axisZ, screenPoint, out nearestScreenPoint, out pixelDistance);
        }
    }

    public partial class Rectangle3D
    {
        /// <summary>The rectangle's render items are built again (its fill changed).</summary>
        [System.NonSerialized]
        internal bool m_bMustRecalculateRenderItems = true;

        /// <summary>The chart the rectangle draws in (012's name).</summary>
        internal LightningChart m_device
        {
            get { return FindChart(this); }
        }

        /// <summary>The rectangle's mouse state before the last mouse event, and whether the event changed it.</summary>
        internal ObjectMouseState m_previousMouseState
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        [System.NonSerialized] internal bool m_bMouseStateChanged;

        /// <summary>The rectangle's engine draw data (011's cjkpu, 025's XM).</summary>
        [System.NonSerialized] internal DrawData cjkpu;

        internal DrawData XM
        {
            get { return cjkpu; }
        }

        /// <summary>The drawing must be rebuilt before the next frame (011's cjkwk, 025's VG).</summary>
        internal bool cjkwk
        {
            get { return m_bLevelsDirty || m_bMustRecalculateRenderItems || cjkpu == null; }
        }

        internal bool VG
        {
            get { return cjkwk; }
        }

        /// <summary>
        /// Builds the rectangle's two triangles (around its centre) and their engine draw data in the fill's colour or
        /// material. The engine's 3D triangles carry no texture coordinates, so an image fill shows its texture as the
        /// engine maps it.
        /// </summary>
        internal void rhuyr()
        {
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjkpu);
            RecalculateCircleChartPositions();
            LightningChart chart = m_device;
            if (chart == null || chart.m_rd == null || m_rectangle == null)
                return;
            PointDouble3D[] points = new PointDouble3D[6];
            for (int i = 0; i < 6; i++)
            {
                Vector3 position = m_rectangle.m_vertexFormat == View3DVertexFormat.Colored ? m_rectangle.m_vertices2[i].position : m_rectangle.m_vertices[i].position;
                points[i] = new PointDouble3D(position.X, position.Y, position.Z);
            }
            RenderingEngineBase.Material material = m_rectangleFill.m_material.m_renderMaterial;
            int color = m_rectangleFill.m_bUseImage ? material.m_diffuseColor.ToArgb() : m_rectangleFill.m_color.ToArgb();
            DrawData back;
            cjkpu = chart.m_rd.MakePolygon3DDrawData(points, color, material, out back);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref back);
            m_bMustRecalculateRenderItems = false;
        }

        internal void DGC()
        {
            rhuyr();
        }

        /// <summary>Places the rectangle in the view: its world matrix (rotation, then the centre's place).</summary>
        internal void rhuys(View3D view)
        {
            RecalculatePrimitiveLevels(view);
        }

        internal void ZBE(View3D view)
        {
            RecalculatePrimitiveLevels(view);
        }

        internal Matrix cjkwj
        {
            get { return m_worldMatrix; }
        }

        internal Matrix ZWB
        {
            get { return m_worldMatrix; }
        }

        /// <summary>The axes the rectangle is bound to (011's cjkwb..cjkwd, 025's CF, DF, EF).</summary>
        internal Axis3DBase cjkwb
        {
            get { return m_xAxis; }
        }

        internal Axis3DBase cjkwc
        {
            get { return m_yAxis; }
        }

        internal Axis3DBase cjkwd
        {
            get { return m_zAxis; }
        }

        internal Axis3DBase CF
        {
            get { return m_xAxis; }
        }

        internal Axis3DBase DF
        {
            get { return m_yAxis; }
        }

        internal Axis3DBase EF
        {
            get { return m_zAxis; }
        }

        /// <summary>The mouse is over the rectangle (or acts on it).</summary>
        internal bool IsHighlighted()
        {
            return m_mouseState != ObjectMouseState.Idle;
        }

        /// <summary>A property changed: the view is told.</summary>
        internal void OnPropertyChangedLight(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        internal void FreeDrawData()
        {
            m_rectangle = null;
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref cjkpu);
        }

        internal void SetParentView(View3D view)
        {
            SetSubNodeOwners(view);
        }

        internal bool RFC(int x, int y, Ray ray, out float distance)
        {
            return OnMouseHitTestRectanglePoints(x, y, ray, out distance);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, global::A.CC mode)
        {
            return OnMouseInput(eventArgs, eventType, ray, MouseHitTestType.MouseMove);
        }

        /// <summary>Adds the rectangle's corners (world) to the list.</summary>
        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            if (m_rectangle == null)
            {
                return;
            }
            if (m_rectangle.m_vertices != null)
            {
                foreach (View3DVertexPositionColorTexture vertex in m_rectangle.m_vertices)
                {
                    corners.Add(vertex.position);
                }
            }
            else if (m_rectangle.m_vertices2 != null)
            {
                foreach (View3DVertexPositionColor vertex in m_rectangle.m_vertices2)
                {
                    corners.Add(vertex.position);
                }
            }
        }
    }

    /// <summary>Data cursor helper of the 3D models.</summary>
    internal static class Models3D
    {
        /// <summary>The point (world) nearest on screen to the screen point, as axis values.</summary>
        internal static PointDouble3D Nearest(View3D view, Vector3[] worldPoints, Axis3DBase axisX, Axis3DBase axisY, Axis3DBase axisZ, Arction.RenderingDefinitions.PointFloat screenPoint, out Arction.RenderingDefinitions.PointFloat nearestScreenPoint, out float pixelDistance)
        {
            nearestScreenPoint = Arction.RenderingDefinitions.PointFloat.NaN;
            pixelDistance = float.MaxValue;
            PointDouble3D nearest = new PointDouble3D(double.NaN, double.NaN, double.NaN);
            if (view == null || view.m_dimensions == null || worldPoints == null || axisX == null || axisY == null || axisZ == null)
            {
                return nearest;
            }
            foreach (Vector3 world in worldPoints)
            {
                Vector2 screen = view.ToScreen(world, false);
                float distance = Vector2.Distance(screen, new Vector2(screenPoint.X, screenPoint.Y));
                if (distance < pixelDistance)
                {
                    pixelDistance = distance;
                    nearestScreenPoint = new Arction.RenderingDefinitions.PointFloat(screen.X, screen.Y);
                    nearest = new PointDouble3D(axisX.BMC(world.X, view.m_dimensions.m_fX), axisY.BMC(world.Y, view.m_dimensions.m_fY), axisZ.BMC(world.Z, view.m_dimensions.m_fZ));
                }
            }
            return nearest;
        }
    }
}
