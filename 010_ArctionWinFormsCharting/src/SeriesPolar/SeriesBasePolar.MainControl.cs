// Written for this build from its callers: what the main control's polar frame (LightningChartUltimate.19.cs) reads
// of a polar series under the other build's names: its axis, draw data and highlight state.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.SeriesPolar
{
    public abstract partial class SeriesBasePolar
    {
        internal AxisPolar m_ampAxis { get { return FP; } }

        internal DrawData m_drawDataFill { get { return m_DrawDataFill as DrawData; } }
        internal DrawData m_drawDataLine { get { return m_DrawDataLine; } }
        /// <summary>Draw data drawn over the series; none is made in this build.</summary>
        internal DrawData m_drawDataOverlay;

        /// <summary>The frame drew the series blinking, or highlighted in the last frame.</summary>
        internal bool m_bBlinking;
        internal bool m_bWasHighlighted;

        /// <summary>The series makes its fill's image and gradient with its draw data in this build.</summary>
        internal void ImageAndGradient_BevelOutline_Components_UpdateIfNeeded(int pass)
        {
        }
    }
}
