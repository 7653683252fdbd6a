namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A theme handed down the nodes when it changes (written for this build from its callers, the nodes that
    /// override OnThemeChanged; nothing reads a theme's contents in this build).
    /// </summary>
    internal class PropertyTheme
    {
    }
}
