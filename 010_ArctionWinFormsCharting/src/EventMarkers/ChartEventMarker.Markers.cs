// Written for this build from its callers (the marker's own mouse handling, the X axis' marker drawing): the
// dragged place, the last mouse action, the redraw and axis-bound flags and the marker's X axis.
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class ChartEventMarker
    {
    }
}
