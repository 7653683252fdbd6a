// Written from its callers (011's series event marker drawing, LightningChart.EventMarkerRegistration.cs): whether the series' data slides
// (repeats old samples when scrolled), handed to the marker positioning.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class SampleDataRepetition
    {
        internal bool m_bSliding;

        internal SampleDataRepetition(bool sliding)
        {
            m_bSliding = sliding;
        }
    }
}
