    /*
     * Exposes map items through the read-only Layers property as a jagged array of MapItem, where
     * each inner array holds the items of one layer. Nothing public can assign the array, so code
     * inside the assembly fills it through the m_aLayers field. The parameterless constructor
     * leaves that field null, so Layers returns null until it is set.
     */
    using System; 
    using System.ComponentModel; 
    using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Characters;
using Arction.WPF.LightningChartUltimate.ChartData;
using Arction.WPF.LightningChartUltimate.ColdClientConnection;
using Arction.WPF.LightningChartUltimate.Common;
using Arction.WPF.LightningChartUltimate.MapType;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Maps.Demo;
using Arction.WPF.LightningChartUltimate.Maps.Enums;
using Arction.WPF.LightningChartUltimate.Models;
using Arction.WPF.LightningChartUltimate.Numerics;
using Arction.WPF.LightningChartUltimate.Statistics;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.XYData; 
namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>
    /// Map items container.
    /// </summary>
    [Serializable()]
    [Description("Map items container.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class MapItems
    {
        
        /// <summary>
        /// Map layers (areas, lines, points).
        /// </summary>
        [Description("Map layers (areas, lines, points).")]
        public MapItem[][] Layers
        {
            get
            {
                // Returns the stored array reference itself, not a copy, so callers can still
                // change its elements.
                return m_aLayers;
            }
        }
        /// <summary>
        /// Null after construction; assigned only by code inside the assembly.
        /// </summary>
        internal MapItem[][] m_aLayers;
        public MapItems() 
        {
            
        }
        
    }
    
}
