// Written from its callers (the intensity drawing of the chart in 011's LightningChart.IntensityStencil.cs, LightningChart.EffectFrame.cs and 025's
// LightningChartUltimate.IntensitySeriesDrawing.cs, and ChartManager): what that drawing reads and keeps on the series, under its names.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using A;
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        internal ContourLabelsOptions m_contourLabelsOptions = new ContourLabelsOptions();
        /// <summary>011's name of the clip areas where the intensity drawing tests them.</summary>
        internal object m_clearAreaData { get { return ClipAreas; } }
        internal DrawData m_drawdataClear;
        // The stencil drawing's names of the surface (m_fillPaths in the first segment, m_drawData_FillLowToZero in the
        // second) and the second segment's contours; m_drawData_Fill and m_drawData_FillLowToZeroMore, the other name of
        // each segment's surface in its rebuild test, stay null.
        internal DrawData m_drawData_Fill;
        internal DrawData m_drawData_FillLowToZero { get { return m_surfaceDrawDataView1; } }
        internal DrawData m_drawData_FillLowToZeroMore;
        internal List<DrawDataGroup> m_fillPaths { get { return m_listSurfaceDrawDataView0; } }
        internal List<DrawData> m_trianglePathsContourBottom { get { return m_listContourDrawDataView1; } }
        internal List<DrawData> m_listContourDrawDataView1;
        // The draw data of the one palette instance (GetPaletteIndex), for the vertical and the rotated drawing.
        internal List<DrawDataGroup> m_instanceVerticalPalette = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> m_instanceHorizontalPalette = new List<DrawDataGroup> { new DrawDataGroup(null) };

        /// <summary>The palette's step limits, ascending, as the contour drawing uses them.</summary>
        internal List<double> listTransformedContourIntervals;

        /// <summary>Each step limit of listTransformedContourIntervals with the step's colour.</summary>
        internal Dictionary<double, System.Drawing.Color> dictTransformedContourIntervalToColorMapping;

        /// <summary>The stencil under 025's name.</summary>
        internal IntensitySeriesStencil m_intensityStencil
        {
            get { return m_intensitySeriesStencil; }
        }

        /// <summary>The contour is drawn as thin zones at the palette step edges.</summary>
        internal bool IsFastContour()
        {
            return m_contourLineType == ContourLineTypeXY.FastColorZones || m_contourLineType == ContourLineTypeXY.FastPalettedZones;
        }

        /// <summary>The fill takes its colours from the value range palette.</summary>
        internal bool UsesPaletteEffect()
        {
            return m_fillStyle == IntensityFillStyle.Paletted && m_palette != null && m_palette.m_listSteps.Count > 0;
        }

        /// <summary>Before drawing: the contour intervals are computed when missing.</summary>
        internal void PrepareRendering(Views.ViewXY.ViewXY view)
        {
            if (listTransformedContourIntervals == null || dictTransformedContourIntervalToColorMapping == null)
            {
                CalculateSourceAndTransformedContourIntervals(view);
            }
        }

        /// <summary>The palette steps' limits, sorted, and their colours.</summary>
        internal void CalculateSourceAndTransformedContourIntervals(Views.ViewXY.ViewXY view)
        {
            listTransformedContourIntervals = new List<double>();
            dictTransformedContourIntervalToColorMapping = new Dictionary<double, System.Drawing.Color>();
            if (m_palette == null)
            {
                return;
            }
            foreach (PaletteStep step in m_palette.m_listSteps)
            {
                if (!dictTransformedContourIntervalToColorMapping.ContainsKey(step.m_dMaxValue))
                {
                    listTransformedContourIntervals.Add(step.m_dMaxValue);
                    dictTransformedContourIntervalToColorMapping.Add(step.m_dMaxValue, step.m_color);
                }
            }
            listTransformedContourIntervals.Sort();
        }

        /// <summary>This series draws without a texture: the flag is left as it is.</summary>
        internal void CheckNeedsTexture(ref bool needsTexture)
        {
            // Right empty: a pixel-rendered grid makes its texture in the same pass (the stencil drawing's bUsesTexture).
        }

        /// <summary>The series keeps no vertex/index buffers to be cleared: the flag is left as it is.</summary>
        internal void CheckBuffersCleared(ref bool buffersCleared)
        {
            // Right empty: the series' buffers are made again from its render data in the same pass, none waits cleared.
        }

        /// <summary>The fill paths' index for the current buffer.</summary>
        internal int GetMeshIndex()
        {
            return GetCurrentBufferIndex();
        }

        /// <summary>One palette instance is kept.</summary>
        internal int GetPaletteIndex()
        {
            // The one instance in m_instanceVerticalPalette / m_instanceHorizontalPalette.
            return 0;
        }

        /// <summary>The positions of a segment (0 normal, 1 the second sweep page) are computed again.</summary>
        internal void PICalculateDataPointsXY(double xStart, double xEnd, int segment, float graphSegmentTop, float graphSegmentHeight)
        {
            CreateRenderData(xStart, xEnd, segment, graphSegmentTop, graphSegmentHeight);
        }

        /// <summary>
        /// The render data of a view (0 normal, 1 the second sweep page) is built again: 012's primitives of the page
        /// (EPB, which clears the page's rebuild flag) made into the engine's draw data the frame draws.
        /// </summary>
        internal void CreateRenderData(double xMin, double xMax, int viewIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            EPB(xMin, xMax, viewIndex, graphSegmentTop, graphSegmentHeight);
            // A pixel-rendered grid makes its texture rectangle for the view (025's preparation of the pass).
            IntensityGridSeries grid = this as IntensityGridSeries;
            if (grid != null && grid.m_bPixelRendering)
                grid.PrepareDataForDrawY(xMin, xMax, viewIndex, 0f, 0f);
            IRenderingEngine engine = B != null ? B.m_rd : null;
            List<DrawData> contours = new List<DrawData>();
            foreach (XI line in (viewIndex == 0 ? SG : TG) ?? new XI[0])
                contours.Add(MakeDrawData(engine, line));
            if (viewIndex == 0)
            {
                if (m_listSurfaceDrawDataView0 == null)
                    m_listSurfaceDrawDataView0 = new List<DrawDataGroup>();
                SetDrawData(m_listSurfaceDrawDataView0, MakeDrawData(engine, MG));
                SetDrawData(m_listSurfaceDrawDataCrossView0, MakeDrawData(engine, OG));
                SetDrawData(m_listWireframeDrawDataView0, MakeDrawData(engine, QG));
                SetDrawData(m_listOverlayDrawDataView0, MakeNodesDrawData(engine, UG));
                SetDrawData(m_listContourDrawDataView0, contours.ToArray());
                // The frame takes a filled contour list as contours to draw.
                if (contours.Count == 0)
                    m_listContourDrawDataView0.Clear();
            }
            else
            {
                m_surfaceDrawDataView1 = Replace(m_surfaceDrawDataView1, MakeDrawData(engine, NG));
                m_surfaceDrawDataCrossView1 = Replace(m_surfaceDrawDataCrossView1, MakeDrawData(engine, PG));
                m_wireframeDrawDataView1 = Replace(m_wireframeDrawDataView1, MakeDrawData(engine, RG));
                m_overlayDrawDataView1 = Replace(m_overlayDrawDataView1, MakeNodesDrawData(engine, VG));
                ExtensionsClass.ClearAndDispose(m_listContourDrawDataView1);
                m_listContourDrawDataView1 = contours.Count > 0 ? contours : null;
            }
        }

        /// <summary>The group at the buffer index (made when missing) of a view-0 list holds the draw data given; the old is freed.</summary>
        private void SetDrawData(List<DrawDataGroup> list, params DrawData[] drawData)
        {
            int index = GetCurrentBufferIndex();
            while (list.Count <= index)
                list.Add(new DrawDataGroup(null));
            list[index].ClearDrawData();
            foreach (DrawData item in drawData)
                if (item != null)
                    list[index].AddDrawData(item);
        }

        /// <summary>The new draw data of a view-1 field; the old is freed.</summary>
        private static DrawData Replace(DrawData old, DrawData drawData)
        {
            DrawData.Dispose(old);
            return drawData;
        }

        /// <summary>
        /// A primitive of EPB as the engine's draw data: triangles with a colour per vertex (a paletted fill takes the
        /// palette's colour of the vertex value), points, lines in their style (patterned wireframes, contours) or
        /// thin lines with a colour per point (the palette's for vertices with values).
        /// </summary>
        private DrawData MakeDrawData(IRenderingEngine engine, XI primitive)
        {
            if (primitive == null)
                return null;
            DrawData drawData = null;
            if (primitive.A == DI.H)
            {
                ColorRD[] vertexColors = new ColorRD[primitive.H.Length];
                for (int i = 0; i < vertexColors.Length; i++)
                    vertexColors[i] = ColorRD.FromArgb(m_fillStyle == IntensityFillStyle.Paletted ? PaletteColor(primitive.H[i]) : primitive.H[i].H);
                uint[] indices = primitive.K ?? XF.U(primitive.J);
                RD.PointFloat[] corners = new RD.PointFloat[indices.Length];
                ColorRD[] cornerColors = new ColorRD[indices.Length];
                for (int i = 0; i < indices.Length; i++)
                {
                    corners[i] = new RD.PointFloat(primitive.H[indices[i]].B, primitive.H[indices[i]].C);
                    cornerColors[i] = vertexColors[indices[i]];
                }
                engine.MakeTriangleDrawData(ref drawData, corners, cornerColors, true);
                return drawData;
            }
            int count = primitive.F != null ? primitive.F.Length : primitive.C != null ? primitive.C.Length : primitive.H.Length;
            RD.PointFloat[] points = new RD.PointFloat[count];
            int[] colors = new int[count];
            for (int i = 0; i < count; i++)
            {
                if (primitive.F != null)
                    points[i] = new RD.PointFloat(primitive.F[i].X, primitive.F[i].Y);
                else if (primitive.C != null)
                    points[i] = new RD.PointFloat(primitive.C[i].B, primitive.C[i].C);
                else
                    points[i] = new RD.PointFloat(primitive.H[i].B, primitive.H[i].C);
                colors[i] = primitive.C != null ? primitive.C[i].F : primitive.H != null ? PaletteColor(primitive.H[i]) : 0;
            }
            LineStyle style = primitive.G;
            if (primitive.A == DI.PointList)
                return engine.MakePointDrawData(points, System.Array.ConvertAll(colors, ColorRD.FromArgb));
            if (style != null)
                return engine.MakeLineDrawData(points, primitive.A != DI.LineStrip, style.m_fWidth, style.m_enumPattern, style.m_iPatternScale, style.m_enumAntiAliasing, style.m_color.ToArgb(), LineJointMitering.Intersect, true, false);
            engine.MakeLineDrawData(points, true, 1f, LinePattern.Solid, 1, LineAntialias.None, colors[0], LineJointMitering.AutoMiter, true, false, colors, ref drawData);
            return drawData;
        }

        /// <summary>The nodes (EPB's indicator) in the style EPB gives them: 5-pixel rectangles turned 45 degrees, a colour each.</summary>
        private static DrawData MakeNodesDrawData(IRenderingEngine engine, XI nodes)
        {
            if (nodes == null)
                return null;
            RD.PointFloat[] centers = new RD.PointFloat[nodes.C.Length];
            int[] colors = new int[nodes.C.Length];
            for (int i = 0; i < centers.Length; i++)
            {
                centers[i] = new RD.PointFloat(nodes.C[i].B, nodes.C[i].C);
                colors[i] = nodes.C[i].F;
            }
            return engine.MakeMultiColorRectListDrawData(centers, nodes.D, nodes.D, 0, 45, RD.Shape.Rectangle, GradientFillPoint.Edge, Direction.Down,
                ColorRD.White, ColorRD.Black, ColorRD.Gray, ColorRD.Black, colors);
        }

        /// <summary>The palette's colour of the vertex value (the vertex colour when the palette has none).</summary>
        private int PaletteColor(LE vertex)
        {
            System.Drawing.Color color;
            return m_palette != null && m_palette.GetColorByValue(vertex.J, out color) ? color.ToArgb() : vertex.H;
        }

        /// <summary>A series moved to another chart: its draw data is freed and built again.</summary>
        internal void Reinitialize()
        {
            XOB();
            InvalidateData();
        }

        /// <summary>The series or its axes changed (025's release of the draw data, 012's XOB): both views are built again.</summary>
        internal override void ReleaseDrawData()
        {
            XOB();
        }
    }
}
