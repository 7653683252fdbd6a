namespace Arction.WinForms.Charting
{
    /// <summary>
    /// An item that can be highlighted, as the highlighted-state event names it (written for this build from
    /// HighlightingItemBase, which implements it, and HighlightedStateEventArgs, which carries it).
    /// </summary>
    internal interface IHighlightingItem
    {
        bool IsHighlighted();
    }

    /// <summary>
    /// The highlight flags the chart sets on an item (written for this build from HighlightingItemBase, which
    /// implements it): raise the highlighted-state event, set the mouse flag, set the legend box flag.
    /// </summary>
    internal interface IHighlightingItemInternal
    {
        bool InvokeHighlightedStateChangedEvent(HighlightStateSource source);

        void MouseHighlightFlag(bool flag);

        void MouseHighlightFromLegendBoxFlag(bool flag);
    }

    /// <summary>IHighlightingItemInternal under the name MouseItemBase tests its items by.</summary>
    internal interface MouseInteractions : IHighlightingItemInternal
    {
    }

    /// <summary>Handler of HighlightingItemBase.HighlightedStateChanged.</summary>
    public delegate void HighlightedStateEventHandler(object sender, HighlightedStateEventArgs e);
}
