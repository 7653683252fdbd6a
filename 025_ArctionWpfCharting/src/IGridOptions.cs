// Written from its callers: the chart's grid options implement it; nothing calls a member of it.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Marks the grid options of the chart's axes.
    /// </summary>
    public interface IGridOptions
    {
    }
}
