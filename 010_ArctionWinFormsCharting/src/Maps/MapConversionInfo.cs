using System.Collections.Generic;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// What a shape file conversion's configuration file gives (written for this build from MapConverter, which reads
    /// it): the shape file, the file version, the coordinate system and its EPSG name, and one definition per map layer.
    /// </summary>
    internal class MapConversionInfo
    {
        internal string shapefile_name;
        internal int file_version;
        internal int coordinatesystem;
        internal string epsg_name;
        internal List<MapLayerDefinition> layerInfo = new List<MapLayerDefinition>();
    }
}
