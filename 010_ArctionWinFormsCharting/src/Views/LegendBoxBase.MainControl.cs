// Written for this build from their callers: what the main control's 3D pie legend drawing
// (LightningChartUltimate.18.cs) asks of a legend box: the length its series titles are cut to (0: not cut) and the
// checksums of its properties (a change the mouse made has the box's draw data made again).
namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase
    {
        [System.NonSerialized]
        internal int m_lyricsMode;

        /// <summary>When the mouse changed what the box shows (m_bGraphicsInvalidationNeeded), its draw data is made again.</summary>
        internal void CreatePropertiesChecksums(ViewBase view)
        {
            if (m_bGraphicsInvalidationNeeded)
                QEC();
        }
    }
}
