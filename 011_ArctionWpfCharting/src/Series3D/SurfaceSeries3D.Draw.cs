// Written from its callers (the chart's surface drawing, 011's Arction.Wpf.Charting.LightningChart.SurfaceSeries3D.cs and 025's LightningChartUltimate.SurfaceSeries3D.cs,
// draws a surface's fill, wireframe and contours under these names): the surface's engine draw data, built from its
// data grid by the rendering engine.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;

namespace Arction.Wpf.Charting.Series3D
{
    public partial class SurfaceSeries3DBase
    {
        /// <summary>The fill (011's cjlnd, 025's NJB) and the engine's cache of it.</summary>
        [NonSerialized] internal DrawData NJB;
        [NonSerialized] internal DrawData m_ddSurfaceCache;

        /// <summary>The wireframe (011's cjlne, 025's OJB).</summary>
        [NonSerialized] internal DrawData OJB;

        /// <summary>The fill's static vertex and index buffers when the engine keeps them (011's cjlnp, 025's ZJB), and
        /// the buffers' vertex type (011's cjlnq, 025's AKB).</summary>
        [NonSerialized] internal object ZJB;
        [NonSerialized] internal object m_ibStaticSurface;
        [NonSerialized] internal DrawDataType3D AKB;

        /// <summary>Contour lines per palette step (011's cjlnf, 025's PJB; built with the fill by DGC), the transforms
        /// of each step's contour marks (cjlnh, RJB) and the marks' mesh (cjlng, QJB). The surface builds no contour
        /// marks, so these two stay null and the drawing skips the marks.</summary>
        [NonSerialized] internal DrawData[] PJB;
        [NonSerialized] internal Matrix[][] RJB;
        [NonSerialized] internal object QJB;

        [NonSerialized] private int m_iCacheSurfaceSizeX;
        [NonSerialized] private int m_iCacheSurfaceSizeZ;

        internal DrawData cjlnd { get { return NJB; } }
        internal DrawData cjlne { get { return OJB; } }
        internal object cjlnp { get { return ZJB; } }
        internal DrawDataType3D cjlnq { get { return AKB; } }
        internal DrawData[] cjlnf { get { return PJB; } }
        internal Matrix[][] cjlnh { get { return RJB; } }
        internal object cjlng { get { return QJB; } }

        /// <summary>The wireframe is drawn through the surface (no depth test; 011's cjlnr, 025's BKB).</summary>
        internal bool BKB { get { return m_bDrawWireframeThrough; } }
        internal bool cjlnr { get { return m_bDrawWireframeThrough; } }

        /// <summary>The toned fill's tone colour as the rendering engine takes it.</summary>
        internal ColorRD cjlfj
        {
            get { return ColorRD.FromArgb(m_toneColor.ToArgb()); }
        }

        /// <summary>The axis the palette values are formatted with (the Y axis).</summary>
        internal Axis3DBase vigsl
        {
            get { return m_axisY; }
        }

        /// <summary>The surface's wireframe as the chart's 3D drawing chooses its path (grid and mesh: their wireframe
        /// type; waterfall: its wireframe style, the face-and-edge style drawn as a plain wireframe).</summary>
        internal SurfaceWireframeType3D WireframeType3D
        {
            get
            {
                SurfaceGridSeries3D grid = this as SurfaceGridSeries3D;
                if (grid != null)
                    return grid.m_wireframeType;
                SurfaceMeshSeries3D mesh = this as SurfaceMeshSeries3D;
                if (mesh != null)
                    return mesh.m_wireframeType;
                WaterfallSeries3D waterfall = this as WaterfallSeries3D;
                if (waterfall == null)
                    return SurfaceWireframeType3D.None;
                switch (waterfall.m_wireframeStyle)
                {
                    case WaterfallWireframeType.None:
                        return SurfaceWireframeType3D.None;
                    case WaterfallWireframeType.WireframePalettedByY:
                        return SurfaceWireframeType3D.WireframePalettedByY;
                    case WaterfallWireframeType.WireframePalettedByValue:
                        return SurfaceWireframeType3D.WireframePalettedByValue;
                    case WaterfallWireframeType.WireframeSourcePointColored:
                        return SurfaceWireframeType3D.WireframeSourcePointColored;
                    default:
                        return SurfaceWireframeType3D.Wireframe;
                }
            }
        }

        /// <summary>Thick wireframe lines are drawn with the line shader (the caller tests the width; any wireframe
        /// line style takes it).</summary>
        internal bool XFC()
        {
            return m_lineStyleWireframe != null;
        }

        internal bool osxhq()
        {
            return XFC();
        }

        /// <summary>Contour lines are drawn (011's pwwtv, 025's YFC), coloured by the palette (ZFC; 011's pwwtw in
        /// SurfaceSeries3D.Names.cs), the surface is a waterfall (BGC, 011's osxhs).</summary>
        internal bool YFC()
        {
            return MPB();
        }

        internal bool pwwtv()
        {
            return MPB();
        }

        internal bool ZFC()
        {
            return NPB();
        }

        internal bool BGC()
        {
            return m_bWaterfallMode;
        }

        internal bool osxhs()
        {
            return m_bWaterfallMode;
        }

        /// <summary>
        /// Builds the surface's fill and wireframe from its data grid: world positions of the grid points, their
        /// colours when the fill or wireframe takes them from the points, and the Y values for the paletted fills.
        /// </summary>
        internal void DGC()
        {
            DrawData.DisposeAndNull(ref OJB);
            for (int i = 0; PJB != null && i < PJB.Length; i++)
                DrawData.DisposeAndNull(ref PJB[i]);
            PJB = null;
            View3D view = OwnerView;
            LightningChart chart = B;
            if (view == null || chart == null || chart.m_rd == null || m_data == null)
            {
                return;
            }
            if (m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                _Prepare3DAxes(view);
            }
            int columnCount = m_data.GetLength(0);
            int rowCount = m_data.GetLength(1);
            if (columnCount < 2 || rowCount < 2)
            {
                DrawData.DisposeAndNull(ref NJB);
                SD = false;
                return;
            }
            IRenderingEngine engine = chart.m_rd;
            Vector3[][] positions = view.EAC(m_data, this);
            float[,] values = new float[columnCount, rowCount];
            int[] pointColors = null;
            bool wireframeFromPoints = JPB();
            if (m_fillStyle == SurfaceFillStyle.FromSurfacePoints || wireframeFromPoints)
            {
                pointColors = new int[columnCount * rowCount];
            }
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    values[column, row] = (float)m_data[column, row].Y;
                    if (pointColors != null)
                    {
                        pointColors[column + row * columnCount] = ConversionRoutines.ToArgb(m_data[column, row].Color);
                    }
                }
            }
            if (m_fillStyle != SurfaceFillStyle.None || m_bMouseInteraction)
            {
                bool bitmap = m_fillStyle == SurfaceFillStyle.Bitmap && m_bitmapFill != null && m_bitmapFill.m_image != null;
                IBitmapData image = bitmap ? new BitmapDataWinForms(m_bitmapFill.m_image) : null;
                int sizeX = m_iSizeX;
                int sizeZ = m_iSizeZ;
                engine.MakeSurfaceSeriesDrawData3D(ref NJB, ref m_ddSurfaceCache, (RenderingEngineBase.SurfaceFillStyle)(int)m_fillStyle,
                    columnCount * rowCount, ColorRD.FromArgb(m_baseColor.ToArgb()), image, bitmap ? m_bitmapFill.m_btImageAlpha : 255,
                    bitmap && m_bitmapFill.m_bMirrorHorizontal, bitmap && m_bitmapFill.m_bMirrorVertical, columnCount, rowCount,
                    ref positions, ref pointColors, null, (columnCount - 1) * (rowCount - 1) * 2, false,
                    ref m_iCacheSurfaceSizeX, ref m_iCacheSurfaceSizeZ, ref sizeX, ref sizeZ, m_bPrimarySurfaceSideLit,
                    m_axisZ != null && m_axisZ.m_bReversed, m_bSuppressLighting, true, OPB(), ref ZJB, ref m_ibStaticSurface, ref AKB, values);
            }
            else
            {
                DrawData.DisposeAndNull(ref NJB);
            }
            if ((IPB() || KPB()) && m_lineStyleWireframe != null)
            {
                Vector3 offset = m_wireframeOffset != null ? new Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ) : Vector3.Zero;
                engine.MakeSurfaceSeriesWireFrameDrawData3D(columnCount, rowCount, ref OJB, ref positions, ref pointColors,
                    m_lineStyleWireframe.m_enumLineOptimization, m_lineStyleWireframe.m_color.ToArgb(), m_lineStyleWireframe.m_fWidth,
                    m_lineStyleWireframe.m_enumPattern, m_lineStyleWireframe.m_iPatternScale, offset, wireframeFromPoints,
                    !wireframeFromPoints && NPB(), values);
            }
            // The contour lines (012's BuildContourLines): for each palette step, the segments where the grid's Y
            // crosses the step's value, traced over the cells' edges and placed on the surface, in the step's colour
            // when the contours are paletted, else in the contour line colour.
            if (MPB() && m_palette != null)
            {
                List<PaletteStep> steps = m_palette.BJB;
                global::A.PJ[,] grid = new global::A.PJ[columnCount, rowCount];
                for (int column = 0; column < columnCount; column++)
                    for (int row = 0; row < rowCount; row++)
                        grid[column, row] = new global::A.PJ(column, row, m_data[column, row].Y);
                Vector3 contourOffset = m_wireframeOffset != null ? new Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ) : Vector3.Zero;
                PJB = new DrawData[steps.Count];
                for (int i = 0; i < steps.Count; i++)
                {
                    List<Vector3[]> routes = new global::A.RJ().L(steps[i].m_dMaxValue, grid).ConvertAll(segment =>
                        Array.ConvertAll(segment, point => GridPlace(positions, point.X, point.Y)));
                    int color = (NPB() ? steps[i].m_color : m_colorContourLine).ToArgb();
                    if (routes.Count > 0)
                        engine.MakeSurfaceSeriesContourLineDrawData3D(ref PJB[i], routes.Count, routes, color, m_dContourLineWidth, contourOffset);
                }
            }
            SD = false;
            cjlmx = true;
        }

        /// <summary>The world place of a point given in grid indices on a cell's edge: between the edge's ends.</summary>
        private static Vector3 GridPlace(Vector3[][] positions, double column, double row)
        {
            int c = Math.Min((int)column, positions.Length - 2);
            int r = Math.Min((int)row, positions[0].Length - 2);
            float u = (float)(column - c);
            float v = (float)(row - r);
            return Vector3.Lerp(Vector3.Lerp(positions[c][r], positions[c + 1][r], u), Vector3.Lerp(positions[c][r + 1], positions[c + 1][r + 1], u), v);
        }

        internal void wyorf()
        {
            DGC();
        }
    }
}
