namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node of the chart's object tree: the chart, its views, axes, series and their parts. The tree's work
    /// (owner, chart, change reports, re-parenting) goes through JE, which every node also implements.
    /// </summary>
    public interface IChartNode
    {
    }
}
