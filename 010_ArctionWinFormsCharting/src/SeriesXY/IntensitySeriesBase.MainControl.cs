// Written for this build from its callers: the draw data, buffers, labels and axes of an intensity series under
// the names the main control's intensity drawing (LightningChartUltimate.32.cs) reads them by. Page 0 keeps its
// draw data per X axis view (lists of HE), page 1 ("Z1") single objects, as GHC builds them.
using System.Collections.Generic;
using A;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        internal List<HE> m_surfaceDrawData { get { return SFB; } }
        internal object m_surfaceDrawDataZ1 { get { return TFB; } }
        internal List<HE> m_surfaceCrossDrawData { get { return UFB; } }
        internal object m_surfaceCrossDrawDataZ1 { get { return VFB; } }
        internal List<HE> m_outlineDrawData { get { return AGB; } }
        internal object m_outlineDrawDataZ1 { get { return BGB; } }
        internal List<HE> m_wireframeDrawData { get { return WFB; } }
        internal object m_wireframeDrawDataZ1 { get { return XFB; } }
        internal List<HE> m_contourLineDrawData { get { return YFB; } }
        internal object[] m_contourLineDrawDataZ1 { get { return ZFB; } }
        internal List<BatchTextDrawItem> m_contourLabels { get { return RGB; } }
        internal List<BatchTextDrawItem> m_contourLabelsZ1 { get { return SGB; } }

        /// <summary>The static surface buffers the engine made (vertices, indices, cross indices; page 0 and 1).</summary>
        internal object m_surfaceVertexBuffer { get { return CGB; } }
        internal object m_surfaceIndexBuffer { get { return EGB; } }
        internal object m_surfaceVertexBufferZ1 { get { return DGB; } }
        internal object m_surfaceIndexBufferZ1 { get { return FGB; } }
        internal object m_surfaceCrossIndexBuffer { get { return GGB; } }
        internal object m_surfaceCrossIndexBufferZ1 { get { return HGB; } }
        /// <summary>The vertex stride of the static surface buffers.</summary>
        internal int m_surfaceBufferInfo { get { return JGB; } }

        /// <summary>Per page: its draw data is to be made again.</summary>
        internal bool[] m_bInvalidate { get { return RFB; } }

        /// <summary>A geometry cut out of the series; none in this build.</summary>
        internal object m_cutGeometry;

        internal AxisX m_assignedXAxis { get { return DP; } set { DP = value; } }
        internal AxisY m_assignedYAxis { get { return EP; } set { EP = value; } }
        internal bool m_bHighlighted { get { return m_bHighlight; } set { m_bHighlight = value; } }

        internal void CreateLinesAndAreas(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            GHC(xAxisMin, xAxisMax, sweepPageIndex, graphSegmentTop, graphSegmentHeight);
        }

        internal int GetAppropriateIndexOfSurfaceData()
        {
            return FZD();
        }

        internal void UpdateOwnerView(ViewXY view)
        {
            if (view != null && m_owner != view)
                YEC(view);
        }

        /// <summary>A paletted fill is coloured by the palette effect.</summary>
        internal bool DoesUseFXEffect()
        {
            return m_fillStyle == IntensityFillStyle.Paletted;
        }

        /// <summary>The series' options need no checks before drawing in this build.</summary>
        internal void CheckOptions(ref bool effectFailedBefore)
        {
        }
    }
}
