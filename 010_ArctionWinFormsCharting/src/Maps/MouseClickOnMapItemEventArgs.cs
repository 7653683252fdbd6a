using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Load error event arguments.
    /// </summary>
    [Description("Load error event arguments.")]
    public class MouseClickOnMapItemEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mapItem"></param>
        /// <param name="layer"></param>
        public MouseClickOnMapItemEventArgs(MapItem mapItem, int layer)
        {
            // The item is stored as given; a null item is accepted.
            m_mapItem = mapItem;
            m_layer = layer;
        }

        MapItem m_mapItem;
        /// <summary>
        /// Map item.
        /// </summary>
        [Description("Map item.")]
        public MapItem MapItem
        {
            get
            {
                return m_mapItem;
            }
        }

        /// <summary>
        /// Minus one is the value before the constructor assigns the layer index.
        /// </summary>
        int m_layer = -1;
        /// <summary>
        /// Layer.
        /// </summary>
        [Description("Layer.")]
        public int Layer
        {
            get
            {
                return m_layer;
            }
        }
    }
}
