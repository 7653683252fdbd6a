using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class SampleDataSeriesRangeTests
    {
        /// <summary>Samples 1, 5, 3, 9 at 1 per unit from X 0, made without the series' constructor.</summary>
        static SampleDataSeries Series()
        {
            var series = Uninitialized.Make<SampleDataSeries>();
            series.m_lockDataPoints = new object();
            series.m_stat = new LineSeriesStat();
            series.m_dSamplingFrequency = 1;
            series.m_aSamplesDouble = new double[] { 1, 5, 3, 9 };
            series.m_aSamplesSingle = new float[0];
            series.m_iPointsCount = 4;
            return series;
        }

        /// <summary>
        /// X range -2..1 (starting before the first sample) covers samples 0 and 1 only: Y 1..5.
        /// </summary>
        [Fact]
        public void RangeBeforeTheFirstSampleEndsAtItsMaximum()
        {
            double yMin, yMax;
            Series().GetMinMaxFromXRange(out yMin, out yMax, -2, 1, false);

            Assert.Equal(new double[] { 1, 5 }, new[] { yMin, yMax });
        }

        /// <summary>
        /// The sample format switched to single on a series holding double samples: the range 0..3 is then read from
        /// the (empty) single samples without an error, and finds none.
        /// </summary>
        [Fact]
        public void SwitchingTheFormatLeavesNoSamplesToRead()
        {
            var series = Series();
            series.SampleFormat = SampleFormat.Single;

            double yMin, yMax;
            series.GetMinMaxFromXRange(out yMin, out yMax, 0, 3, false);

            Assert.Equal(double.MaxValue, yMin);
        }

        /// <summary>
        /// A CSV file of one sample row (time 2, value 7) loads that sample and keeps the sampling frequency 1: one row
        /// gives no interval to take a rate from.
        /// </summary>
        [Fact]
        public void OneRowFileKeepsTheSamplingFrequency()
        {
            var series = Series();
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllLines(file, new[] { "X;Y", "2;7" });

                Assert.True(series.LoadFromCSV(file, SeparatorCSV.Semicolon));
                Assert.Equal(new double[] { 7 }, series.m_aSamplesDouble);
                Assert.Equal(1, series.m_dSamplingFrequency);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
