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
        internal DrawData m_drawDataFill;
        internal DrawData m_wireframeDrawDataView1;
        internal ColorRD cjlfj;
        internal object m_vertexDataView0;
        internal object m_vertexDataView1;
        internal int m_staticSurfaceVertexFormat;
        internal object m_vertexBufferDataArea;
        internal bool m_intensityGridIsTooBig;
        internal DrawData m_drawDataFLina;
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
        internal List<DrawDataGroup> m_trianglePathsFill = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listWireframeDrawDataView0 = new List<DrawDataGroup>();
        internal List<BatchTextDrawItem> m_contourStringInfo = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_contourStringInfoBottom = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listContourLabelsDraw = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listContourLabelsDraw2 = new List<BatchTextDrawItem>();
        // One flag per segment / view (0 normal, 1 the second sweep page), set until the data is built.
        internal List<bool> m_isStencilUpdateNeeded = new List<bool> { true, true };
        internal List<bool> m_bArrayRebuildRenderData = new List<bool> { true, true };
        internal List<DrawDataGroup> m_listSurfaceDrawDataView0 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_trianglePathsContour = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_trianglePathsFLine = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listContourDrawDataView0 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listOverlayDrawDataView0 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_listSurfaceDrawDataCrossView0 = new List<DrawDataGroup>();

        internal int GetCurrentBufferIndex()
        {
            return MGC();
        }
    }
}
