using System.Collections.Generic;
using System.Reflection;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class SeriesMarkerTrackingTests
    {
        /// <summary>
        /// A series event marker tracking a sample data series (TrackSeries) asks the series' coordinate solve (GYD, the
        /// OC the chart's series marker step passes to SolvePosition) at its X pixel, which searches the bundles the
        /// frame's line draw-data step recorded as it made the series' screen points (CreateLineDrawData, as
        /// DrawPointLineSeries calls it for the main page). 100 samples from X 0 at 10 per unit, sample i of value i,
        /// drawn on 500 px X 0..10 and 360 px Y 0..100 (sample i at x 4.99 * i rounded to the pixel, y 359 - 3.59 * i):
        /// the marker at X 5 (x 249.5) stands on sample 50, X 5, y 179.5. The solve needs the series' point count NZ,
        /// which the sample count is. Series, chart and axes are made without their constructors, with the fields the
        /// steps read.
        /// </summary>
        [Fact]
        public void MarkerAtX5StandsOnTheSampleAtX5()
        {
            var series = Uninitialized.Make<SampleDataSeries>();
            series.m_axisX = Uninitialized.Make<AxisX>();
            series.m_axisX.m_dMaximum = 10;
            series.m_axisY = Uninitialized.Make<AxisY>();
            series.m_axisY.m_dMaximum = 100;
            series.m_axisY.PAC = true;
            series.m_axisY.QAC = 360;
            series.m_chart = Uninitialized.Make<LightningChartUltimate>();
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_stat = new LineSeriesStat();
            series.m_iCachedDrawDataIndex = -1;
            series.m_dSamplingFrequency = 10;
            series.m_aSamplesDouble = new double[100];
            for (int i = 0; i < 100; i++)
                series.m_aSamplesDouble[i] = i;
            series.m_iPointsCount = 100;
            List<int[]> splits;
            series.CreateLineDrawData(0, 10, 500, 0, 0, 0, 0, 0, 360, false, out splits, true);

            LineSeriesCoordinateSolveResult found = series.GYD(249.5f, 0);

            Assert.Equal(LineSeriesSolveStatus.OK, found.SolveStatus);
            Assert.Equal(50, found.MinIndex);
            Assert.Equal(5, series.m_dFirstSampleTimeStamp + found.MinIndex / series.m_dSamplingFrequency);
            Assert.Equal(179.5f, found.CoordTop, 3);
        }

        /// <summary>
        /// The frame's line step run 1,000 times more on the same 100 samples, its buffer kept (the step repeats its last
        /// sample each time): the bundles still hold one entry per drawn pixel column, 100 in one bundle.
        /// </summary>
        [Fact]
        public void RebuildsOfAnUnchangedSeriesRecordNoColumnTwice()
        {
            SampleDataSeries series = MakeSeries(100);
            List<int[]> splits;
            for (int i = 0; i <= 1000; i++)
                series.CreateLineDrawData(0, 10, 500, 0, 0, 0, 0, 0, 360, false, out splits, true);

            Assert.Empty(series.listUnidirectionalBundles);
            Assert.Single(series.listTemporaryBundles);
            Assert.Equal(100, series.listTemporaryBundles[0].xDataArray.Length);
        }

        /// <summary>
        /// One sample per frame on a scrolling X axis of range 10: after 161 frames (X 0..16) the axis stands at 6..16 (the frame
        /// moved the old line left by 49.9 px per unit the axis moved), and a marker at X 10 (x 199.6) stands on the
        /// sample of X 10, sample 100, which was recorded at x 499 while the axis stood at 0..10.
        /// </summary>
        [Fact]
        public void MarkerAtX10StandsOnTheSampleAtX10AfterTheAxisScrolls()
        {
            SampleDataSeries series = MakeSeries(161);
            series.m_axisX.m_enumScrollMode = XAxisScrollMode.Scrolling;
            List<int[]> splits;
            for (int n = 1; n <= 161; n++)
            {
                series.m_iPointsCount = n;
                series.m_axisX.m_dMinimum = System.Math.Max(0, (n - 1) / 10.0 - 10);
                series.m_axisX.m_dMaximum = series.m_axisX.m_dMinimum + 10;
                series.CreateLineDrawData(series.m_axisX.m_dMinimum, series.m_axisX.m_dMaximum, 500, 0, 0, 0, 0, n == 1 ? 1 : 0, 360, false, out splits, true);
            }

            LineSeriesCoordinateSolveResult found = series.GYD(199.6f, 0);

            Assert.Equal(6, series.m_axisX.m_dMinimum, 9);
            Assert.Equal(100, found.MinIndex);
            Assert.Equal(10, series.m_dFirstSampleTimeStamp + found.MinIndex / series.m_dSamplingFrequency);
        }

        /// <summary>
        /// The same scroll with old data kept (DropOldSeriesData off, the default) for 100,000 frames, one new sample and
        /// one new pixel column each: the bundles hold only the columns the frame shows (X at or right of the chart's
        /// left edge), no more than the chart's 500 px width.
        /// </summary>
        [Fact]
        public void ScrolledBundlesHoldNoMoreColumnsThanTheChartIsWide()
        {
            SampleDataSeries series = MakeSeries(100001);
            series.m_axisX.m_enumScrollMode = XAxisScrollMode.Scrolling;
            List<int[]> splits;
            for (int n = 1; n <= 100001; n++)
            {
                series.m_iPointsCount = n;
                series.m_axisX.m_dMinimum = System.Math.Max(0, (n - 1) / 10.0 - 10);
                series.m_axisX.m_dMaximum = series.m_axisX.m_dMinimum + 10;
                series.CreateLineDrawData(series.m_axisX.m_dMinimum, series.m_axisX.m_dMaximum, 500, 0, 0, 0, 0, n == 1 ? 1 : 0, 360, false, out splits, true);
            }

            int columns = 0;
            foreach (List<UnidirectionalBundle<XDataCoordAndIndex>> list in new[] { series.listUnidirectionalBundles, series.listTemporaryBundles })
                foreach (UnidirectionalBundle<XDataCoordAndIndex> bundle in list)
                    columns += bundle.xDataArray.Length;
            Assert.InRange(columns, 1, 500);
        }

        /// <summary>
        /// The same scroll with old data dropped (DropOldSeriesData, keep level 5): each frame the new sample is added and,
        /// as the X axis's scroll step does for a sample data series, samples before the axis minimum go once the first one
        /// lies more than half a range behind it (at 5.1..15.1, 51 samples) and the series is joined (ConnectWithLine).
        /// The frame keeps its line and goes on from it, and the drop moves the drawn bundles' indices down by the 51
        /// dropped samples (DropDrawnBundles), so at 6..16 the marker at X 10 (x 199.6) stands on the sample of X 10, now
        /// sample 49, and those at X 8, 12 and 14 on theirs.
        /// </summary>
        [Fact]
        public void MarkerAtX10StandsOnTheSampleAtX10AfterOldSamplesAreDropped()
        {
            SampleDataSeries series = MakeSeries(1);
            series.m_axisX.m_enumScrollMode = XAxisScrollMode.Scrolling;
            series.m_btScrollModePointsKeepLevel = 5;
            series.m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];
            List<int[]> splits;
            for (int n = 1; n <= 161; n++)
            {
                if (n > 1)
                    series.AddSamples(new double[] { n - 1 }, false);
                AxisX axis = series.m_axisX;
                axis.m_dMinimum = System.Math.Max(0, (n - 1) / 10.0 - 10);
                axis.m_dMaximum = axis.m_dMinimum + 10;
                if (series.m_dFirstSampleTimeStamp < axis.m_dMinimum - (axis.m_dMaximum - axis.m_dMinimum) * (series.m_btScrollModePointsKeepLevel / 10.0))
                {
                    double prevPos = series.m_dFirstSampleTimeStamp;
                    series.PerformScrollModeOperations(axis, axis.m_dMinimum);
                    series.DeleteSamplesBeforeX(axis.m_dMinimum);
                    series.ConnectWithLine(prevPos, axis.m_dMinimum);
                }
                series.CreateLineDrawData(axis.m_dMinimum, axis.m_dMaximum, 500, 0, 0, 0, 0, n == 1 ? 1 : 0, 360, false, out splits, true);
            }

            LineSeriesCoordinateSolveResult found = series.GYD(199.6f, 0);

            Assert.Equal(5.1, series.m_dFirstSampleTimeStamp, 9);
            Assert.Equal(49, found.MinIndex);
            foreach (int x in new[] { 8, 12, 14 })
                Assert.Equal(x, series.m_dFirstSampleTimeStamp + series.GYD((x - 6) * 49.9f, 0).MinIndex / series.m_dSamplingFrequency, 9);
        }

        /// <summary>
        /// Points shown beside the line (PointsVisible and LineVisible): the first frame runs the line step
        /// (CreateLineDrawData, addStart 1: its buffer is empty) and then the points step (CreatePointsDrawData, addStart
        /// 0, as the frame passes it for the main part), which solves the points from their own index; the line's
        /// record already covers their columns, so the points step records none, and on a point-line series of 100
        /// points (point i at X i / 10, value i) and on a sample data series of 100 samples the marker at X 5 (x 249.5)
        /// stands on point 50, X 5.
        /// </summary>
        [Fact]
        public void MarkerAtX5StandsOnThePointAtX5WithPointsShownBesideTheLine()
        {
            SampleDataSeries samples = MakeSeries(100);
            PointLineSeries points = MakePointLineSeries(100);
            List<int[]> splits;
            int[] colors;
            foreach (ProgressiveSingleLineSeriesBase series in new ProgressiveSingleLineSeriesBase[] { samples, points })
            {
                series.m_bLineVisible = true;
                series.m_bPointsVisible = true;
                series.CreateLineDrawData(0, 10, 500, 0, 0, 0, 0, 1, 360, false, out splits, true);
                series.CreatePointsDrawData(0, 10, 500, 0, 0, 0, 0, 0, 360, out colors);
            }

            Assert.Equal(50, samples.GYD(249.5f, 0).MinIndex);
            Assert.Equal(50, points.GYD(249.5f, 0).MinIndex);
        }

        /// <summary>
        /// A point-line series on a scrolling X axis of range 10 with old data dropped (DropOldSeriesData, keep level 5):
        /// each frame one point is added (point n - 1 at X (n - 1) / 10), the axis moves to end at it and its scroll step
        /// (ReCalcSeriesAndRanges) drops the points before the axis minimum once the first one lies more than half a range
        /// behind it (at 5.1..15.1, 51 points: DeletePointsBeforeX, then ConnectWithLine), and the line step draws on
        /// from its kept line. The drop moves the drawn bundles' indices down by the dropped count (DropDrawnBundles) and
        /// the reconnect keeps them, so at 6..16 the markers at X 8, 10, 12 and 14 stand on the points of X 8, 10, 12
        /// and 14 (points 29, 49, 69 and 89).
        /// </summary>
        [Fact]
        public void MarkersStandOnTheirPointsAfterOldPointsAreDropped()
        {
            PointLineSeries series = MakePointLineSeries(0);
            var chart = series.m_chart;
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.m_renderOptions = Uninitialized.Make<Arction.WinForms.Charting.Views.RenderOptionsCommon>();
            chart.m_viewXY.m_listPointLineSeries = new List<PointLineSeries> { series };
            chart.m_viewXY.m_listBarSeries = new List<BarSeries>();
            chart.m_viewXY.m_bDropOldSeriesData = true;
            AxisX axis = series.m_axisX;
            axis.m_chart = chart;
            axis.m_enumScrollMode = XAxisScrollMode.Scrolling;
            series.m_btScrollModePointsKeepLevel = 5;
            series.m_bLineVisible = true;
            series.m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];
            List<int[]> splits;
            for (int n = 1; n <= 161; n++)
            {
                series.AddPoints(new[] { new SeriesPoint((n - 1) / 10.0, n - 1) }, false);
                axis.m_dMinimum = System.Math.Max(0, (n - 1) / 10.0 - 10);
                axis.m_dMaximum = axis.m_dMinimum + 10;
                axis.ReCalcSeriesAndRanges();
                series.CreateLineDrawData(axis.m_dMinimum, axis.m_dMaximum, 500, 0, 0, 0, 0, n == 1 ? 1 : 0, 360, false, out splits, true);
            }

            Assert.Equal(5.1, series.m_points[0].X, 9);
            foreach (int x in new[] { 8, 10, 12, 14 })
                Assert.Equal(x, series.m_points[series.GYD((x - 6) * 49.9f, 0).MinIndex].X, 9);
        }

        /// <summary>A point-line series of count points (point i at X i / 10, value i) on X 0..10 and Y 0..100.</summary>
        private static PointLineSeries MakePointLineSeries(int count)
        {
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_axisX = Uninitialized.Make<AxisX>();
            series.m_axisX.m_dMaximum = 10;
            series.m_axisY = Uninitialized.Make<AxisY>();
            series.m_axisY.m_dMaximum = 100;
            series.m_axisY.PAC = true;
            series.m_axisY.QAC = 360;
            series.m_chart = Uninitialized.Make<LightningChartUltimate>();
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_stat = new LineSeriesStat();
            series.m_pointsType = PointsType.Points;
            series.m_dataBreaking = Uninitialized.Make<DataBreakingOptions>();
            series.m_dataBreaking.m_dValue = double.NaN;
            series.m_dataBreaking.m_bValueIsNaN = true;
            series.m_iGridCursorLowEnd = -1;
            series.m_points = new SeriesPoint[count];
            for (int i = 0; i < count; i++)
                series.m_points[i] = new SeriesPoint(i / 10.0, i);
            series.numPoints = count;
            return series;
        }

        /// <summary>A sample data series of count samples (sample i of value i, 10 per unit) on X 0..10 and Y 0..100.</summary>
        private static SampleDataSeries MakeSeries(int count)
        {
            var series = Uninitialized.Make<SampleDataSeries>();
            series.m_axisX = Uninitialized.Make<AxisX>();
            series.m_axisX.m_dMaximum = 10;
            series.m_axisY = Uninitialized.Make<AxisY>();
            series.m_axisY.m_dMaximum = 100;
            series.m_axisY.PAC = true;
            series.m_axisY.QAC = 360;
            series.m_chart = Uninitialized.Make<LightningChartUltimate>();
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_stat = new LineSeriesStat();
            series.m_iCachedDrawDataIndex = -1;
            series.m_dSamplingFrequency = 10;
            series.m_aSamplesDouble = new double[count];
            for (int i = 0; i < count; i++)
                series.m_aSamplesDouble[i] = i;
            series.m_iPointsCount = count;
            return series;
        }
    }
}
