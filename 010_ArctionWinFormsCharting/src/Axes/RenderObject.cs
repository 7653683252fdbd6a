namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: an item of the label and grid lists that the X axis taken from 004 keeps and
    /// clears; nothing reads it.
    /// </summary>
    internal class RenderObject
    {
    }
}
