namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// The device independent graphics cache a view builds its visual model into (written for this build from the XY
    /// view's ToModelVisualInternal; nothing in this build makes or reads one, so it has no members here).
    /// </summary>
    internal class CacheModel
    {
    }
}
