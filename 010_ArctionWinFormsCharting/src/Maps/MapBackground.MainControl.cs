// Written for this build from its caller: the main control's map background drawing (LightningChartUltimate.ExportMapsTitleAndIntensity.cs)
// tells the background that its Y axis runs reversed, so the image is drawn flipped.
namespace Arction.WinForms.Charting.Maps
{
    public partial class MapBackground
    {
        [System.NonSerialized]
        internal bool m_bFlippedVerticallyHint;
    }
}
