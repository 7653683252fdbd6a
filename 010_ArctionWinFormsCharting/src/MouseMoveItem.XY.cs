namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from the callers of the XY group (the titles, event markers and the chart's title placement): the
    /// base point of the moving item in pixels (QO, RO), to which the drag shift (SO, TO) is added.
    /// </summary>
    public partial class MouseMoveItem
    {
        [System.NonSerialized]
        internal int QO;
        [System.NonSerialized]
        internal int RO;
    }
}
