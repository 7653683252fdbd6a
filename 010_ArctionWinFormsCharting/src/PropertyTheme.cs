// Written for this build from its callers: the theme a node's OnThemeChanged takes (Fill, GridOptionsSmith). The
// callers pass either a theme or the node whose theme changed (GridOptionsSmith passes itself to its lines), so every
// node is one; no caller reads a member of it.
namespace Arction.WinForms.Charting
{
    internal interface PropertyTheme
    {
    }
}
