// Written for this build from its callers: the theme change a node passes to its sub-nodes (Fill and
// GridOptionsSmith override it and add their own sub-nodes' changes).
namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        /// <summary>The theme changed; true when the node changed with it (a plain node keeps its settings).</summary>
        internal virtual bool OnThemeChanged(PropertyTheme theme)
        {
            return false;
        }
    }
}
