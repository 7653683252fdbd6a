// Written for this build from its callers: the chart's free title placement asks whether a title belongs to a series
// (LightningChartUltimate.AxisTitlesAndScaleBreaks.cs reads the title's owner node as Owner; the mouse object's Owner is the chart).
namespace Arction.WinForms.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        /// <summary>The node the title belongs to (a series for a series title).</summary>
        internal new global::A.JE Owner
        {
            get { return m_owner; }
        }
    }
}
