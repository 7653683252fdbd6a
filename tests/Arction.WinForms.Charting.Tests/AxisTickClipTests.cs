using System;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AxisTickClipTests
    {
        /// <summary>
        /// An X axis' tick lines (point pairs at one X) are kept whole when their X lies within the span, ends included,
        /// and dropped whole otherwise. The chart is made without its constructor; the clip is plain arithmetic.
        /// </summary>
        [Fact]
        public void TickLinesOutsideTheSpanAreDroppedAsPairs()
        {
            var chart = (LightningChartUltimate)FormatterServices.GetUninitializedObject(typeof(LightningChartUltimate));
            GC.SuppressFinalize(chart);
            var ticks = new[]
            {
                new PointFloat(5, 0), new PointFloat(5, 8),
                new PointFloat(10, 0), new PointFloat(10, 8),
                new PointFloat(50, 0), new PointFloat(50, 8),
                new PointFloat(90.5f, 0), new PointFloat(90.5f, 8),
            };

            PointFloat[] kept = chart.RWC(ticks, 10, 90);

            Assert.Equal(new[] { 10f, 10f, 50f, 50f }, Array.ConvertAll(kept, p => p.X));
            Assert.Equal(8f, kept[3].Y);
        }

        /// <summary>
        /// A custom tick set hidden is saved by the designer: its Visible false differs from the declared default, as a new
        /// tick starts visible. The tick is made without its constructor, Visible false.
        /// </summary>
        [Fact]
        public void AHiddenCustomTickIsSaved()
        {
            var tick = Uninitialized.Make<Axes.CustomAxisTick>();

            Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(tick)["Visible"].ShouldSerializeValue(tick));
        }
    }
}
