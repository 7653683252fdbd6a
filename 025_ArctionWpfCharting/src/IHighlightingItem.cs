// Written from its callers: the item of a highlight event; the event keeps it only.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Marks an item whose highlighted state is reported by events.
    /// </summary>
    public interface IHighlightingItem
    {
    }
}
