using System;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): how an XY view lays out its
    /// axes.
    /// </summary>
    [Serializable]
    public class AxisLayout : ChartNode
    {
        internal YAxesLayout m_YAxesLayout = YAxesLayout.Layered;
        internal bool m_bAutoAdjustMargins = true;
        internal GridVisibilityOrder m_gridVisibilityOrder = GridVisibilityOrder.BehindSeries;
    }
}
