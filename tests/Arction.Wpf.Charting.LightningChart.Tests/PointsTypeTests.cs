using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// A point-line series left at its default PointsType (Points, its dependency property's default) keeps that type in
    /// its field m_pointsType, which has no initializer and which WPF's change callback never sets for a default: the
    /// field's zero state must be Points, or AddPoints refuses and the frame's range search reads the error points. The
    /// series type does not load under Mono (ChartNode names PresentationFramework), so the zero state is read here.
    /// </summary>
    public class PointsTypeTests
    {
        [Fact]
        public void TheZeroStateOfASeriesPointsTypeIsPoints()
        {
            Assert.Equal(PointsType.Points, default(PointsType));
        }
    }
}
