// Written from its callers (the chart's drawing of axes and line cursors, LightningChart.YAxisDrawing.cs, LightningChart.GridLinesAndCursors.cs, LightningChart.VectorCursors.cs): whether the item
// is drawn highlighted.
namespace Arction.Wpf.Charting
{
    public partial class MouseItemBase
    {
        /// <summary>The mouse is over the item (or acts on it) and the item highlights on mouse over.</summary>
        internal bool IsHighlighted()
        {
            return m_mouseHighlight != MouseOverHighlight.None && m_mouseState != ObjectMouseState.Idle;
        }
    }
}
