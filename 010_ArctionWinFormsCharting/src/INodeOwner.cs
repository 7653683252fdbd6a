namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node as the owner that another build's nodes take in SetOwner (written for this build from those
    /// callers): the nodes of that build implement it, so that their sub-nodes pick the SetOwner overload they
    /// override.
    /// </summary>
    internal interface INodeOwner : IChartNode
    {
    }
}
