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

        internal void ResetSavedObjectRef()
        {
            NIB = null;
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

        /// <summary>A property changed: the view is told.</summary>
        internal void OnPropertyChangedLight(int flags)
        {
            ChildPropertyChanged(this, this, (uint)flags, "");
        }

        internal void FreeDrawData()
        {
            m_rectangle = null;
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
