// Written for this build from its callers (the round and Smith series and their line, point and title styles; the
// 3D view re-attaching its parts after loading).
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class ChartNode
    {
        /// <summary>Attaches the node to its owner (YEC); true when the owner changed.</summary>
        internal virtual bool PropagateEvents(JE owner)
        {
            return YEC(owner);
        }

        /// <summary>Reports a message of the node to the chart (ReportError), under the camera's name.</summary>
        internal bool RaiseMessage(MessageSeverity level, MessageType message, string details = "", string stackTrace = null, bool throwError = false, System.Exception error = null, object sender = null)
        {
            return ReportError(level, message, details, stackTrace, throwError, error, sender);
        }

        /// <summary>Asks for the node to be drawn again (Invalidate), under the 3D view's name with the operation.</summary>
        internal void Invalidate(Operation operation)
        {
            Invalidate();
        }

        /// <summary>After loading, the node is attached to its owner again; true reports a failure (none here).</summary>
        internal virtual bool OnDeserialize(IChartNode owner)
        {
            YEC(owner as JE);
            return false;
        }
    }
}
