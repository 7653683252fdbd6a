// Written for this build from its callers: the theme change a node passes to its sub-nodes (Fill and
// GridOptionsSmith override it and add their own sub-nodes' changes), and the attach to a parent.
namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        /// <summary>The theme changed; true when the node changed with it (a plain node keeps its settings).</summary>
        internal virtual bool OnThemeChanged(PropertyTheme theme)
        {
            return false;
        }

        /// <summary>The node is attached to its parent (YEC); true when its owner changed (the annotations and
        /// their points override or call it).</summary>
        internal virtual bool AfterAttach(IChartNode parentChartNode)
        {
            return YEC(parentChartNode as A.JE);
        }
    }
}
