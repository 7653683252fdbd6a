namespace Arction.WinForms.Charting.Maps
{
    /// <summary>A layer kind's settings in a conversion configuration (written for this build from MapConverter, which reads them).</summary>
    internal class AreaLayerInfo : LayerInfoBase
    {
    }
}
