namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A chart told that something in it changed (written for this build from the chart manager's calls, which
    /// notify the source and target charts of a series dragged between them).
    /// </summary>
    internal interface IChartNotifier
    {
        void NotifyChanged(object sender, object item, uint flags, string name);
    }
}
