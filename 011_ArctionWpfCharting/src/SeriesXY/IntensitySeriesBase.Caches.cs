// Written from its callers (the intensity drawing of the chart in 011's LightningChart.27/.28.cs and 025's
// LightningChartUltimate.5.cs, and ChartManager): what that drawing reads and keeps on the series, under its names.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        internal ContourLabelsOptions m_contourLabelsOptions = new ContourLabelsOptions();
        /// <summary>011's name of the clip areas where the intensity drawing tests them.</summary>
        internal object m_clearAreaData { get { return ClipAreas; } }
        internal DrawData m_drawdataClear;
        internal DrawData m_drawData_Fill;
        internal DrawData m_drawData_FillLowToZero;
        internal DrawData m_drawData_FillLowToZeroMore;
        internal List<DrawDataGroup> m_fillPaths;
        internal List<DrawData> m_trianglePathsContourBottom;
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
            EPB(xStart, xEnd, segment, graphSegmentTop, graphSegmentHeight);
            if (segment >= 0 && segment < m_isStencilUpdateNeeded.Count)
            {
                m_isStencilUpdateNeeded[segment] = false;
            }
        }

        /// <summary>The render data of a view (0 normal, 1 the second sweep page) is built again.</summary>
        internal void CreateRenderData(double xMin, double xMax, int viewIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            EPB(xMin, xMax, viewIndex, graphSegmentTop, graphSegmentHeight);
            if (viewIndex >= 0 && viewIndex < m_bArrayRebuildRenderData.Count)
            {
                m_bArrayRebuildRenderData[viewIndex] = false;
            }
        }

        /// <summary>A series moved to another chart: its draw data is freed and built again.</summary>
        internal void Reinitialize()
        {
            XOB();
            InvalidateData();
        }
    }
}
