    /*
     * Holds the details of one map layer source: a file name, a layer name, a value of type Q, a
     * layer type and a text encoding. It has no methods, and every field is internal and writable,
     * so code in the assembly fills and reads it directly.
     */
    using System.Text; 
    using System.Windows;
using A;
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
namespace A
{
    internal class MapLayerSourceInfo
    {
        
        internal string FileName;
        
        internal string LayerName;
        
        internal Q Data;
        
        /// <summary>
        /// Starts as Other until a caller assigns a specific layer type.
        /// </summary>
        internal MapLayer.LayerType LayerType = MapLayer.LayerType.Other;
        
        /// <summary>
        /// Defaults to UTF-7 unless a caller picks another encoding.
        /// </summary>
        internal System.Text.Encoding Encoding = System.Text.Encoding.UTF7;
    }
}
