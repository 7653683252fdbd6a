// Written for this build from its callers: the attach to a parent (the annotations and their points); a node is a
// PropertyTheme (the grid options pass themselves as the changed theme).
namespace Arction.WinForms.Charting
{
    public partial class ChartNode : PropertyTheme
    {
        /// <summary>The node is attached to its parent (YEC); true when its owner changed (the annotations and
        /// their points override or call it).</summary>
        internal virtual bool AfterAttach(IChartNode parentChartNode)
        {
            return YEC(parentChartNode as A.JE);
        }

        /// <summary>A view that is also an IChartOwner (the 3D and polar views) as the owner: it goes the IChartOwner
        /// way (the owner nodes' overrides take part); the call was ambiguous between the two.</summary>
        internal bool SetOwner<TView>(TView owner) where TView : Views.ViewBase, IChartOwner
        {
            return SetOwner((IChartOwner)owner);
        }

        /// <summary>The node takes the events' node as its owner (YEC) and passes it to its parts (the round series
        /// override it); true when the owner changed.</summary>
        internal virtual bool PropagateEvents(EventsState eventState)
        {
            return YEC(eventState as A.JE);
        }

        /// <summary>The node's points changed: reported up (WEC); the round series add their cascade flags first.</summary>
        internal virtual void PointsChanged(object sender, object child, uint flags, string name)
        {
            WEC(sender, child, flags, name);
        }
    }
}
