using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// Settings whose field has no initializer and which WPF's change callback never sets for their default start in
    /// the zero state of their enumeration: it must be the default the property states. A point-line series keeps its
    /// PointsType Points (else AddPoints refuses and the frame's range search reads the error points), a 3D annotation
    /// draws its target crosshair Auto, a series marker snaps to points, a pie titles its slices, and a two-finger zoom
    /// follows rails. The owning types do not load under Mono (ChartNode names PresentationFramework), so the zero
    /// states are read here.
    /// </summary>
    public class DefaultStateTests
    {
        [Fact]
        public void TheZeroStateOfASeriesPointsTypeIsPoints()
        {
            Assert.Equal(PointsType.Points, default(PointsType));
        }

        [Fact]
        public void ASeriesFedByPointsIsWithoutErrors()
        {
            // 025's series event marker reads a freeform series' Points when its PointsType is WithoutErrors, else
            // its error points (null for a series fed by Points).
            Assert.Equal(PointsType.WithoutErrors, PointsType.Points);
        }

        [Fact]
        public void TheZeroStateOfA3DAnnotationsTargetCrosshairIsAuto()
        {
            Assert.Equal(TargetCrossHair.Auto, default(TargetCrossHair));
            // 025's frame draws the crosshair of a selected or dragged annotation when it is TurnOffOn.
            Assert.Equal(TargetCrossHair.TurnOffOn, default(TargetCrossHair));
        }

        [Fact]
        public void TheZeroStateOfASeriesMarkersHorizontalPositionIsSnapToPoints()
        {
            Assert.Equal(SeriesEventMarkerHorizontalPosition.SnapToPoints, default(SeriesEventMarkerHorizontalPosition));
        }

        [Fact]
        public void TheZeroStateOfAPiesTitlesStyleIsTitles()
        {
            Assert.Equal(PieTitleStyle.Titles, default(PieTitleStyle));
        }

        [Fact]
        public void TheZeroStateOfAMultiTouchZoomDirectionIsRails()
        {
            Assert.Equal(MultiTouchZoomDirection.Rails, default(MultiTouchZoomDirection));
        }
    }
}
