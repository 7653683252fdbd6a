// Written for this build from its callers: whether a border is drawn, and whether the XY graph border is drawn
// behind the series, under the names the main control's frame (LightningChartUltimate.ExportPass.cs, .SeriesPainting.cs,
// Arction.WinForms.Charting.LightningChartUltimate.cs) uses.
namespace Arction.WinForms.Charting.Views
{
    public partial class ThinBorder
    {
        internal bool NFC()
        {
            return IsBorderVisible();
        }

        /// <summary>The view draws its frame border when the border is shown.</summary>
        internal bool RenderInternal()
        {
            return IsBorderVisible();
        }
    }
}

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class ThinBorderXY
    {
        internal bool m_RenderBehindSeries
        {
            get { return m_bBehindSeries; }
        }
    }
}
