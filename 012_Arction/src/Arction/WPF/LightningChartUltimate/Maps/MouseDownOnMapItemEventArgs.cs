/*
 * Carries the map item that was under the mouse at mouse-down and the index of its layer, both
 * fixed at construction and exposed read-only.
 */
using System;
using System.ComponentModel;


namespace Arction.Wpf.Charting.Maps
{		
    [Description("Mouse down over map item event arguments")]
    public class MouseDownOnMapItemEventArgs : EventArgs
    {        
        private MapItem m_mapItem;
        /// <summary>
        /// The -1 initializer is always replaced by the constructor argument, so Layer returns
        /// whatever value the raiser passed in.
        /// </summary>
        private int m_iLayer = -1;     
        #region Constructors.
        public MouseDownOnMapItemEventArgs(MapItem mapItem, int layer)
        {
            this.m_mapItem = mapItem;
            m_iLayer = layer;
        }
        #endregion
        #region Properties.      
        [Description("Map item.")]
        public MapItem MapItem
        {
            get
            {
                return this.m_mapItem;
            }
        }
        [Description("Layer.")]
        public int Layer
        {
            get
            {
                return m_iLayer;
            }
        }
        #endregion
    }
}
