// Written for this build from its callers: the main control's polar sector drawing (LightningChartUltimate.PolarSectorsMarkersAnnotations.cs)
// marks a sector it drew highlighted; the sector keeps its legend box entry.
namespace Arction.WinForms.Charting.SeriesPolar
{
    public partial class Sector
    {
        [System.NonSerialized]
        internal bool AB;

        /// <summary>The sector's entry in the legend box (made by the sector).</summary>
        [System.NonSerialized]
        internal Views.LegendBoxMouseObject XV;
    }
}
