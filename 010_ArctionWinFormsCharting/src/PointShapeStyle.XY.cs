namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written for this build from its callers (the round series): the point style is attached to its series so that
    /// its changes reach it; tells whether anything changed.
    /// </summary>
    public partial class PointShapeStyle
    {
        internal bool PropagateEvents(IChartNode owner)
        {
            return YEC(owner as A.JE);
        }
    }
}
