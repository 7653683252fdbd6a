namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node as the owner that another build's nodes take in OnChartUpdate (written for this build from those
    /// callers): the nodes of that build implement it, so that their sub-nodes pick that overload.
    /// </summary>
    internal interface DirtyData : IChartNode
    {
    }
}
