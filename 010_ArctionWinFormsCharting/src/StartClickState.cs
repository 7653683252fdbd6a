namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: where a mouse click started, as the mouse items of another build take it.
    /// </summary>
    internal enum StartClickState
    {
        None,
        Inside,
        Outside,
    }
}
