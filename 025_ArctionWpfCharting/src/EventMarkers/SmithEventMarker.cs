// Written from its callers (the Smith view and the chart's marker drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Event marker of the Smith view.
    /// </summary>
    [Serializable]
    [Description("Smith event marker.")]
    public partial class SmithEventMarker : RoundEventMarkerBase
    {
        public SmithEventMarker(ViewSmith owner)
            : base(owner)
        {
        }
    }
}
