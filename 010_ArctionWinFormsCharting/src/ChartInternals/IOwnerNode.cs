namespace ChartInternals
{
    /// <summary>
    /// A node of the chart's object tree, under the name the nodes of another build take their new owner by in
    /// UpdateOwners (written for this build from those callers). ChartNode implements it.
    /// </summary>
    internal interface IOwnerNode
    {
    }
}
