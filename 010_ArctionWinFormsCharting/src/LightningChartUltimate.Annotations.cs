// Written for this build from its callers: the text measuring and the vector drawing the annotations use, and the
// series' Y under the event markers, under their names.
namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The start of the chart's resource names (the root namespace and a dot), which the mouse cursors load
        /// their files under (the older build's static SL; SL is the main control's list of draw data in this one).</summary>
        internal static readonly string ResourceNamePrefix = typeof(LightningChartUltimate).Namespace + ".";

        /// <summary>Measures a text in a font (the chart's text measuring, BG).</summary>
        internal CC m_getMeasuredStrSize
        {
            get { return BG; }
        }

        /// <summary>The drawing of the GDI+ and vector outputs (GN): the annotations build their vector shapes with it
        /// while it is there.</summary>
        internal A.FL VectorRenderer
        {
            get { return GN; }
        }

        /// <summary>The Y of a line series at the X coordinate (SolveCursorCoordY), for the series event markers.</summary>
        internal int MZC(Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase series, ref float coordX, LineSeriesCoordinateSolveResult result, bool interpolate, double dMinimum, double dMaximum)
        {
            return SolveCursorCoordY(series, ref coordX, result, interpolate, dMinimum, dMaximum);
        }

        /// <summary>The chart's engine, under the name the event markers hand it to their labels by.</summary>
        internal Arction.RenderingEngine.IRenderingEngine EngineWrapper
        {
            get { return m_rd; }
        }
    }
}
