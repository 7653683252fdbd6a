// Written for this build from its callers: what the main control's Smith frame (LightningChartUltimate.SmithDrawing.cs) reads
// of a Smith series under its names: its axis, its draw data and its highlight state.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.SeriesSmith
{
    public abstract partial class SeriesBaseSmith
    {
        /// <summary>The series' axis (the view's axis, set when the view lays the series out).</summary>
        internal AxisSmith GP;

        /// <summary>The line and the points.</summary>
        internal DrawData GLB { get { return m_DrawDataLine; } }
        internal DrawData HLB { get { return m_DrawDataPoints as DrawData; } }

        /// <summary>The frame drew the series highlighted (AB); its draw data are out of date (IZ: set where its points
        /// or the view's geometry change and while it is highlighted, so the frame makes them again).</summary>
        internal bool AB;
        internal bool IZ;
    }
}
