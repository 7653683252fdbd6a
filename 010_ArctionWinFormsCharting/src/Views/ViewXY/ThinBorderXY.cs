namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the border of the XY view's graph area.
    /// </summary>
    public class ThinBorderXY : ThinBorder
    {
        public ThinBorderXY()
        {
        }

        public ThinBorderXY(IChartNode owner, bool visible = true)
            : base(owner, visible)
        {
        }
    }
}
