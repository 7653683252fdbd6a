namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node of the chart's object tree, under the name the map layers and map items take their new owner by in
    /// InternalProcededChanges (written for this build from those callers). ChartNode implements it.
    /// </summary>
    internal interface IExType1
    {
    }
}
