// Written for this build from its callers (the round and Smith series and their line, point and title styles; the
// 3D view re-attaching its parts after loading).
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

        /// <summary>After loading, the node is attached to its owner again; true reports a failure (none here).</summary>
        internal virtual bool OnDeserialize(IChartNode owner)
        {
            YEC(owner as JE);
            return false;
        }
    }
}
