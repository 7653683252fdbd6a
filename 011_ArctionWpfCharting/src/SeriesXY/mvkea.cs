// Written from its callers (011's series event marker drawing, LightningChart.VectorLineAndBlockSeries.cs): the twin of SampleDataRepetition
// under 011's name, whether the series' data slides, handed to the marker positioning.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class mvkea
    {
        internal bool m_bSliding;

        internal mvkea(bool sliding)
        {
            m_bSliding = sliding;
        }
    }
}
