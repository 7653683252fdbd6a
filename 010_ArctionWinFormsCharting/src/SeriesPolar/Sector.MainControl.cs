// Written for this build from its callers: the main control's polar sector drawing (LightningChartUltimate.20.cs)
// marks a sector it drew highlighted.
namespace Arction.WinForms.Charting.SeriesPolar
{
    public partial class Sector
    {
        [System.NonSerialized]
        internal bool AB;
    }
}
