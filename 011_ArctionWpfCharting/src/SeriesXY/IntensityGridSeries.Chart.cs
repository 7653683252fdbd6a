// Written from its callers (the intensity grid series' drawing reads the chart's engine and XY view through this name;
// its range setters tell their changes through TriggerAppearanceEvent).
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensityGridSeries
    {
        internal LightningChart m_yAS
        {
            get { return B; }
        }

        /// <summary>A change of the series' appearance (its bounds): a change notice with the kind as its flags.</summary>
        internal void TriggerAppearanceEvent(object sender, object source, AppearanceChangeKind kind, string param)
        {
            SDC(sender, source, (uint)kind, param);
        }
    }
}
