// Written for this build from its callers (the intensity series' own code and the chart's intensity drawing): the
// chart's engine, the draw data of the two sweep pages under the names the chart's drawing reads them by (page 0
// keeps one entry per X axis view, page 1 single draw data), and the drawing steps the chart calls.
using System.Collections.Generic;
using A;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
        internal Arction.RenderingEngine.IRenderingEngine KJC()
        {
            return O != null ? O.m_rd : null;
        }

        /// <summary>The cell under the mouse changed: the series is drawn again (true).</summary>
        private bool TDD()
        {
            // The cell change is raised to MouseTraceCellChanged, whose handler may change what the series shows.
            return true;
        }

        /// <summary>The surface (intensity), its cross triangles and the nodes (drawn as outline).</summary>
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

        /// <summary>The static vertex and index buffers of the pages (the engine makes them) and their vertex stride.</summary>
        internal object m_surfaceVertexBuffer { get { return CGB; } }
        internal object m_surfaceIndexBuffer { get { return EGB; } }
        internal object m_surfaceCrossIndexBuffer { get { return GGB; } }
        internal object m_surfaceVertexBufferZ1 { get { return DGB; } }
        internal object m_surfaceIndexBufferZ1 { get { return FGB; } }
        internal object m_surfaceCrossIndexBufferZ1 { get { return HGB; } }
        internal int m_surfaceBufferInfo { get { return JGB; } }

        /// <summary>Per page: the draw data is to be made again.</summary>
        internal bool[] m_bInvalidate { get { return RFB; } }

        internal AxisX m_assignedXAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY m_assignedYAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>A geometry that cuts the surface; none in this build.</summary>
        internal object m_cutGeometry;

        /// <summary>Whether the series was drawn highlighted in the last frame.</summary>
        internal bool m_bHighlighted;

        internal int GetAppropriateIndexOfSurfaceData()
        {
            return FZD();
        }

        /// <summary>Makes the draw data of the page for the X range within the Y segment.</summary>
        internal void CreateLinesAndAreas(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            GHC(xAxisMin, xAxisMax, sweepPageIndex, graphSegmentTop, graphSegmentHeight);
        }

        /// <summary>The fast contour zones are drawn with the engine's effect.</summary>
        internal bool DoesUseFXEffect()
        {
            return m_contourLineType == ContourLineTypeXY.FastColorZones || m_contourLineType == ContourLineTypeXY.FastPalettedZones;
        }

        /// <summary>The series' options need no check before drawing; the flag is left as it is.</summary>
        internal void CheckOptions(ref bool usesEffectAfterCapture)
        {
            // No option of this build's intensity series rules it out before drawing; the flag stays as the series before left it.
        }

        /// <summary>The series takes the view as its owner, with the view's axes at its assigned indices, when it is not
        /// bound to them yet.</summary>
        internal void UpdateOwnerView(ViewXY view)
        {
            if (view != null && !PAE(view))
                YEC(view);
        }
    }
}
