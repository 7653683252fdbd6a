using System;

namespace Arction.Wpf.BindableCharting.Maps
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the map of an XY view.
    /// </summary>
    [Serializable]
    public class Map : ChartNode
    {
        /// <summary>
        /// Called while the map animates a mouse pan or zoom; dropped when the chart's mouse interaction is
        /// switched off.
        /// </summary>
        [NonSerialized]
        internal Action m_animatorCB;
    }
}
