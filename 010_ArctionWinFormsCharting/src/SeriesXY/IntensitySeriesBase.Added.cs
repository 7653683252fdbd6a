// Written for this build from its callers (the intensity series' own code): the chart's engine under the name the
// grid series releases its texture through, and the redraw a change of the traced cell asks for (the names the
// chart's intensity drawing reads are in IntensitySeriesBase.MainControl.cs).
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
            return true;
        }
    }
}
