using System;

namespace Arction.Wpf.BindableCharting.EventMarkers
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): an event marker of an XY view
    /// itself (not of a series); the chart counts them in a frame.
    /// </summary>
    [Serializable]
    public class ChartEventMarker : ChartNode
    {
    }
}
