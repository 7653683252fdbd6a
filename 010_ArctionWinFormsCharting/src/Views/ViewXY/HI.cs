namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// The XY view's rendering record (written for this build from its use: the view keeps one in m_renderInfo,
    /// which nothing in this build reads or fills, so it has no members here).
    /// </summary>
    internal class HI
    {
    }
}
