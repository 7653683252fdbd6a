using System;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): how an XY view draws its bar
    /// series.
    /// </summary>
    [Serializable]
    public class BarViewOptions : ChartNode
    {
        internal BarsOrientation m_orientation = BarsOrientation.Vertical;
    }
}
