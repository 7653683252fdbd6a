// Written for this build from its callers: the theme a node's OnThemeChanged takes (Fill, GridOptionsSmith); the
// callers pass it on to the base only and read no member of it.
namespace Arction.WinForms.Charting
{
    internal class PropertyTheme
    {
    }
}
