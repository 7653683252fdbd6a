using System.Collections.Generic;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the points of a point-line
    /// series, in the order they were added (ascending X for a progressive series).
    /// </summary>
    public class SeriesPointCollection : List<SeriesPoint>
    {
    }
}
