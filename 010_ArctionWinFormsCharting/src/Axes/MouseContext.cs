// Written for this build from its callers (the round axes' ProcessMouse): no file of the tree declares it.
namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Where a mouse event reaches an axis from.
    /// </summary>
    internal enum MouseContext
    {
        Control = 0,
        View = 1,
    }
}
