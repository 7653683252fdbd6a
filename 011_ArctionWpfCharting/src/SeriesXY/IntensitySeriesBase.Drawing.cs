// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        /// <summary>The stencil drawing's name of the second view's wireframe.</summary>
        internal DrawData m_drawDataFill { get { return m_wireframeDrawDataView1; } }
        internal DrawData m_wireframeDrawDataView1;
        internal ColorRD cjlfj;
        // The static vertex and index buffers (m_vertexData*, m_indexData*) stay null: the frame then draws the draw data
        // CreateRenderData makes (012's buffers, WG..BH, are empty handles in this assembly).
        internal object m_vertexDataView0;
        internal object m_vertexDataView1;
        internal int m_staticSurfaceVertexFormat;
        internal object m_vertexBufferDataArea;
        internal bool m_intensityGridIsTooBig;
        /// <summary>The stencil drawing's name of the second view's overlay (the nodes).</summary>
        internal DrawData m_drawDataFLina { get { return m_overlayDrawDataView1; } }
        internal object m_vertexBufferDataRotated;
        internal object m_vertexBufferDataAreaRotated;
        internal DrawData m_surfaceDrawDataView1;
        internal DrawData m_overlayDrawDataView1;
        internal object m_indexDataCrossView0;
        internal object m_indexDataCrossView1;
        internal ColorRD m_cameraInternal;
        internal bool m_bHighlightActive;
        internal object m_indexBufferData;
        internal object m_indexBufferDataArea;
        internal DrawData m_staticDataAreaDrawDataRotated;
        internal object m_indexDataView0;
        internal object m_indexDataView1;
        internal DrawData m_surfaceDrawDataCrossView1;

        internal AxisX m_axisXReference { get { return m_axisX; } set { m_axisX = value; } }

        // Draw data lists the drawing keeps per segment or page.
        internal List<DrawDataGroup> m_trianglePathsFill { get { return m_listWireframeDrawDataView0; } }
        internal List<DrawDataGroup> m_listWireframeDrawDataView0 = new List<DrawDataGroup>();
        internal List<BatchTextDrawItem> m_contourStringInfo = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_contourStringInfoBottom = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listContourLabelsDraw = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listContourLabelsDraw2 = new List<BatchTextDrawItem>();
        // One flag per segment / view (0 normal, 1 the second sweep page), set until the data is built: 012's LG, which
        // XOB sets and EPB clears.
        internal bool[] m_isStencilUpdateNeeded { get { return LG; } }
        internal bool[] m_bArrayRebuildRenderData { get { return LG; } }
        // Null until the first build: the frame builds view 0 when it is missing.
        internal List<DrawDataGroup> m_listSurfaceDrawDataView0;
        internal List<DrawDataGroup> m_trianglePathsContour { get { return m_listContourDrawDataView0; } }
        internal List<DrawDataGroup> m_trianglePathsFLine { get { return m_listOverlayDrawDataView0; } }
        internal List<DrawDataGroup> m_listContourDrawDataView0 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listOverlayDrawDataView0 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listSurfaceDrawDataCrossView0 = new List<DrawDataGroup>();

        internal int GetCurrentBufferIndex()
        {
            return MGC();
        }
    }
}
