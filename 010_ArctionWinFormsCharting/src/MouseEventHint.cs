namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: how a mouse event reaches an item (the series taken from 004 take it in
    /// HandleMouseEvent); the value is passed on as the mouse button of the item's mouse handling.
    /// </summary>
    internal enum MouseEventHint
    {
        None,
        Left,
    }
}
