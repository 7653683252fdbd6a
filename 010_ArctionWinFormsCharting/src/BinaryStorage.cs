namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node of the chart's object tree, under the name the scroll bar options take their new owner by in
    /// InternalObjectHasData (written for this build from those callers). ChartNode implements it.
    /// </summary>
    internal interface BinaryStorage
    {
    }
}
