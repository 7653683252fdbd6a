namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Written for this build from the XY legend box, which overrides them: the box moves to the given position
    /// near the mouse, and whether a property change makes the box jump to a new layout (no change by default).
    /// </summary>
    public partial class LegendBoxBase
    {
    }
}
