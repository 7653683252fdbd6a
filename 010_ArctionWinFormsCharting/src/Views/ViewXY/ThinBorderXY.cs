namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the border of the XY view's graph area.
    /// </summary>
    public partial class ThinBorderXY : ThinBorder
    {
        internal bool m_bBehindSeries;

        /// <summary>Sets whether the border is drawn behind the series.</summary>
        internal void MKD(bool behindSeries)
        {
            m_bBehindSeries = behindSeries;
        }

        internal override bool MFC()
        {
            return m_bBehindSeries;
        }

        public ThinBorderXY()
        {
        }

        public ThinBorderXY(IChartNode owner, bool visible = true)
            : base(owner, visible)
        {
        }
    }
}
