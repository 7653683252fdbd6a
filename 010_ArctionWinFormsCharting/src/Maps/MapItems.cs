/*
 * Exposes map items grouped by layer as a read-only jagged array.
 */
using System;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map items container.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Map items container.")]
    public class MapItems
    {
        #region implementation
        /// <summary>
        /// The outer index selects a layer and the inner index an item in it. The array is null
        /// until internal code assigns it, since there is no public setter.
        /// </summary>
        internal MapItem[][] m_aLayers;
        /// <summary>
        /// Constructor.
        /// </summary>
        public MapItems()
        {
        }

        /// <summary>
        /// Map layers (areas, lines, points).
        /// </summary>
        [Description("Map layers (areas, lines, points).")]
        public MapItem[][] Layers
        {
            get
            {
                return m_aLayers;
            }
        }
        #endregion
    }
}
