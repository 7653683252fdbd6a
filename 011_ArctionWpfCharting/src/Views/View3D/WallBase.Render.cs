// Written from its callers (the chart's 3D drawing: 011's LightningChart.Objects3DAndLights.cs, LightningChart.Scene3DSetup.cs and 025's LightningChartUltimate.View3DWallsAndSeries.cs, LightningChartUltimate.View3DPolygonsAndLights.cs
// sort the walls by their distance to the camera and draw each as an engine box with its grid lines): the wall's
// engine draw data, built from the box and grid renderables the wall makes of its view.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class WallBase
    {
        #region Draw data

        /// <summary>The wall's box.</summary>
        [NonSerialized] internal DrawData DrawData;

        /// <summary>Grid lines: major and minor lines of the wall's two axes.</summary>
        [NonSerialized] internal DrawData m_majorGridDrawData;
        [NonSerialized] internal DrawData m_minorGridDrawData;
        [NonSerialized] internal DrawData m_majorGridDrawData2;
        [NonSerialized] internal DrawData m_minorGridDrawData2;

        /// <summary>Title, labels and ticks a wall may carry (the 3D axes draw them; the wall has none).</summary>
        [NonSerialized] internal DrawData m_titleDrawData;
        [NonSerialized] internal DrawData m_majorLablDrawData;
        [NonSerialized] internal DrawData m_tickDrawData;

        /// <summary>011's names: the box (m_worldMatrix, wall) and the grids (dashes, helper, helping).</summary>
        internal DrawData m_worldMatrix
        {
            get { return DrawData; }
        }

        internal DrawData wall
        {
            get { return DrawData; }
        }

        internal DrawData dashes
        {
            get { return m_majorGridDrawData; }
        }

        internal DrawData helper
        {
            get { return m_minorGridDrawData; }
        }

        internal DrawData helping
        {
            get { return m_majorGridDrawData2 ?? m_minorGridDrawData2; }
        }

        /// <summary>The draw data exists (the buffers the drawing code checks).</summary>
        internal object m_vertexBuffer
        {
            get { return DrawData; }
        }

        internal object m_indexBuffer
        {
            get { return DrawData; }
        }

        internal object m_geomModelId
        {
            get { return DrawData; }
        }

        /// <summary>The wall's geometry or grid changed and is built again before the next draw.</summary>
        internal bool m_dataStructureChanged
        {
            get { return m_bNeedsUpdate || DrawData == null; }
        }

        #endregion

        #region Distance to the camera

        /// <summary>Distance from the camera (the engine's wall distance), by which the walls are drawn farthest first.</summary>
        [NonSerialized] internal float Distance;

        internal ref float m_z
        {
            get { return ref Distance; }
        }

        internal float cjkyv
        {
            get { return Distance; }
        }

        internal float RZB
        {
            get { return Distance; }
        }

        /// <summary>The wall is not drawn in the lit pass: its colour is fully transparent.</summary>
        internal bool m_bFullTransparent
        {
            get { return m_material != null && m_material.m_rd_2D_MaterialProperties.Diffuse.A == 0; }
        }

        /// <summary>The point is inside the wall's box (the camera inside a wall hides it).</summary>
        internal bool ContainsPoint(Vector3 point)
        {
            BoundingBox box = m_boundingBox;
            return box.Contains(point) != ContainmentType.Disjoint && box.Minimum != box.Maximum;
        }

        /// <summary>The wall is left out for the camera point: it contains it, or it hides automatically from there.</summary>
        internal bool isCulled(Vector3 cameraPoint)
        {
            return ContainsPoint(cameraPoint) || IsAutoHidden(cameraPoint);
        }

        #endregion

        #region Building

        /// <summary>Theme grid colours as shown to the user; the theme code sets them together with m_colorWallGridDim1/2.</summary>
        internal System.Windows.Media.Color m_colorWallGridDim1UI;
        internal System.Windows.Media.Color m_colorWallGridDim2UI;

        /// <summary>
        /// Whether the wall's faces are wound the other way round (012's Direct3D 9 vertex buffers). The engine builds
        /// the box with its own winding, so the flag stays false and there is nothing to reverse.
        /// </summary>
        [NonSerialized] internal bool m_bReversedVertexOrder;

        internal void ReverseShapeVertexOrder()
        {
            // The engine's box already has the engine's winding: reversing it is only clearing the request.
            m_bReversedVertexOrder = false;
        }

        /// <summary>The wall's geometry (box and grid renderables) computed for the view before the frame sorts the walls.</summary>
        internal void PrepareSeries3DContent(View3D view)
        {
            Generate3DSubnode_Wall();
        }

        /// <summary>Builds the wall's geometry for the view and its draw data.</summary>
        internal void PrepareRender(View3D view)
        {
            UpdateWallData();
        }

        internal void updateData(View3D view)
        {
            UpdateWallData();
        }

        internal void UpdateModelGeometry()
        {
            UpdateWallData();
        }

        /// <summary>
        /// Builds the wall's box and grid renderables again and turns them into engine draw data: the box with the
        /// material's diffuse colour, the grid lines as line lists.
        /// </summary>
        internal void UpdateWallData()
        {
            FreeRenderDrawData();
            Generate3DSubnode_Wall();
            LightningChart chart = m_chart;
            if (chart == null || chart.m_rd == null || !m_bVisible)
                return;
            IRenderingEngine engine = chart.m_rd;
            if (m_pnBoxSize.X > 0 || m_pnBoxSize.Y > 0 || m_pnBoxSize.Z > 0)
            {
                ColorRD color = m_material != null ? m_material.m_rd_2D_MaterialProperties.Diffuse : ColorRD.LightGray;
                DrawData = engine.MakeBoxDrawData3D((float)m_pnBoxSize.X, (float)m_pnBoxSize.Y, (float)m_pnBoxSize.Z, m_position, color);
            }
            m_majorGridDrawData = LinesOf(engine, m_renderableGridMajor1);
            m_minorGridDrawData = LinesOf(engine, m_renderableGridMinor1);
            m_majorGridDrawData2 = LinesOf(engine, m_renderableGridMajor2);
            m_minorGridDrawData2 = LinesOf(engine, m_renderableGridMinor2);
        }

        /// <summary>Releases the wall's draw data.</summary>
        internal void FreeRenderDrawData()
        {
            Release(ref DrawData);
            Release(ref m_majorGridDrawData);
            Release(ref m_minorGridDrawData);
            Release(ref m_majorGridDrawData2);
            Release(ref m_minorGridDrawData2);
        }

        private static DrawData LinesOf(IRenderingEngine engine, Renderable renderable)
        {
            if (renderable == null || renderable.Data == null || renderable.Data.Length < 2)
                return null;
            Vector3[] points = new Vector3[renderable.Data.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = renderable.Data[i].P;
            ColorRD color = new ColorRD(renderable.Data[0].Color);
            return engine.MakeLineDrawData3D(points, renderable.Mode == RenderableMode.LineList, 1f, LineOptimization.None, LinePattern.Solid, 1, LineAntialias.Normal, color, LineJointMitering.None);
        }

        private static void Release(ref DrawData drawData)
        {
            if (drawData != null)
                drawData.DisposeDrawData();
            drawData = null;
        }

        #endregion
    }
}
