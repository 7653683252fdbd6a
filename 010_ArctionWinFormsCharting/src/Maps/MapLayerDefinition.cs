using System.Text;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// One map layer of a conversion configuration (written for this build from MapConverter, which reads it): its
    /// name, id, type, the text encoding of the shape file's attributes, and the layer kind's settings.
    /// </summary>
    internal class MapLayerDefinition
    {
        internal string layer_name;
        internal string layer_id;
        internal MapLayer.LayerType layer_type;
        internal Encoding encoding = Encoding.UTF8;
        internal LayerInfoBase layerInfo;
    }
}
