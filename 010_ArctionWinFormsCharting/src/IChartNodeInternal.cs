namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node of the chart's object tree, under the name the titles of another build take their new owner by in
    /// OnReferencedNodePropertyChanged (written for this build from those callers). ChartNode implements it.
    /// </summary>
    internal interface IChartNodeInternal
    {
    }
}
