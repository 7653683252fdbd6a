// Written for this build from its callers (the round and Smith series and their line, point and title styles).
using A;

namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        /// <summary>Attaches the node to its owner (YEC); true when the owner changed.</summary>
        internal virtual bool PropagateEvents(JE owner)
        {
            return YEC(owner);
        }
    }
}
