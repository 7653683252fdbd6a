// Written from its callers: the source of a highlight change passed with the highlight events; the callers
// pass it on only.
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// What changed the highlighted state of an item.
    /// </summary>
    public enum HighlightStateSource
    {
    }
}
