// Written for this build from its callers (the event markers make their label with the chart's engine): the label
// of the owner; the engine is not kept, the title measures its text through the chart as every title does.
namespace Arction.WinForms.Charting.Titles
{
    public partial class EventMarkerTitle
    {
        internal EventMarkerTitle(IChartNode owner, Arction.RenderingEngine.IRenderingEngine engine) : this(owner)
        {
        }
    }
}
