// Written for this build from its callers: what the main control's polar frame (LightningChartUltimate.PieLegendItemAndPolarFrame.cs) reads
// of a polar series under the other build's names: its axis, draw data (FLB, GLB, HLB) and highlight state.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.SeriesPolar
{
    public abstract partial class SeriesBasePolar
    {
        internal AxisPolar m_ampAxis { get { return FP; } }

        /// <summary>The area fill, the line and the points drawn over the line (UpdateDrawData makes them).</summary>
        internal DrawData m_drawDataFill { get { return FLB; } }
        internal DrawData m_drawDataLine { get { return GLB; } }
        internal DrawData m_drawDataOverlay { get { return HLB; } }

        /// <summary>The frame drew the series blinking, or highlighted in the last frame.</summary>
        internal bool m_bBlinking;
        internal bool m_bWasHighlighted;

        /// <summary>
        /// Makes the series' draw data (fill, line, points; with the highlight colours while highlighted) again when
        /// it is out of date or its highlight changed; the frame asks for it before drawing the series.
        /// </summary>
        internal void ImageAndGradient_BevelOutline_Components_UpdateIfNeeded(int pass)
        {
            UpdateDrawData(pass);
        }
    }
}
