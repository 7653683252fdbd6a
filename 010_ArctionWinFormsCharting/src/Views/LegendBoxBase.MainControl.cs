// Written for this build from their callers: what the main control's 3D pie legend drawing
// (LightningChartUltimate.18.cs) asks of a legend box: the length its series titles are cut to (0: not cut) and the
// checksums of its properties (this build lays the box out again on each change, so none are kept).
namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase
    {
        [System.NonSerialized]
        internal int m_lyricsMode;

        internal void CreatePropertiesChecksums(ViewBase view)
        {
        }
    }
}
