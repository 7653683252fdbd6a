namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: extra data of a mouse event that the newer series' ProcessMouseEvent takes and
    /// passes on; nothing reads it.
    /// </summary>
    internal class MouseEventData
    {
    }
}
