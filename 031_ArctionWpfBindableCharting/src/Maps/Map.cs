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

        /// <summary>
        /// The map layer the intensity series are drawn before (-1: not between the layers).
        /// </summary>
        internal int m_iRenderIntensitySeriesBeforeLayerIndex = -1;

        /// <summary>
        /// The surface, draw data and image the map is drawn from, and whether the frame with the intensity data is
        /// to be kept as an image.
        /// </summary>
        [NonSerialized]
        internal object mapSurface;
        [NonSerialized]
        internal object mapDrawData;
        [NonSerialized]
        internal object mapViewImage;
        [NonSerialized]
        internal bool saveImageAfterRenderDataIntensity;
    }
}
