using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    /// <summary>
    /// The stock and bar series through the frame's per-axis series pass (the stock step IYC and the bar step TYC, with
    /// the arguments the frame gives them) on a GDI engine, the frame read back from the engine's bitmap. A 500 x 360
    /// chart with no margins, X 0..10 (49.9 px per unit), Y 0..100 (3.59 px per unit); chart, view, axes and series are
    /// made without their constructors, with the fields the steps read. The stock series' own solve makes the candles'
    /// pixels; where a step goes on to make line styles (ChartNode, which stops here), the test hands the step the draw
    /// data the solve's pass made in the frame before.
    /// </summary>
    public class StockBarFrameTests
    {
        /// <summary>
        /// A new stock series (its style as constructed) draws its candles' bodies. Four candles at X 6..9 (open 30,
        /// close 60 and back, high 80, low 10) on the old part of a sweeping X axis (the frame's pass 1, SUC(1, ..)),
        /// their coordinates and sticks made in the frame before: the frame draws four bodies, each at its candle's
        /// pixel (x 299, 349, 399, 449, y 144..251). The style as constructed (the field's default) is the candlestick.
        /// (Pass 0 remakes a candlestick's draw data every frame through line styles, which stop here.)
        /// </summary>
        [Fact]
        public void NewStockSeriesDrawsItsCandleBodies()
        {
            using (var frame = new StockBarFrame(XAxisScrollMode.Sweeping))
            {
                StockSeries series = frame.Stock(6, 7, 8, 9);
                frame.Axis.NYB = new Rectangle(0, 0, 500, 360);
                StockSeriesPointCoordinates[] candles = series.CalculateCircularStockSeriesPointCoordinates(0, 10, 500, 0, 0, 1, 0, 0, 0);
                series.JKB.Add(frame.Sticks(candles));
                series.NKB.Add(candles);
                series.RFB[1] = false;

                frame.Chart.IYC(frame.Axis, 0, 10, 1, 0, 1, false);

                using (Bitmap bitmap = frame.Read())
                {
                    Assert.Equal(new[] { Color.Blue, Color.Magenta, Color.Blue, Color.Magenta }.Select(c => c.ToArgb()),
                        new[] { 299, 349, 399, 449 }.Select(x => bitmap.GetPixel(x - 3, 198).ToArgb()));
                }
                Assert.Equal(StockStyle.CandleStick, series.Style);
            }
        }

        /// <summary>
        /// An optimized candlestick series whose scrolling X axis moved by 1 (0..10 to 1..11) with no new candle: the
        /// frame's pass 0 (SUC(0, ..)) shifts the sticks and bodies made in the frame before by the range change, -49.9
        /// px, so the candles at X 6..9 stand at x 249.5, 299.4, 349.3, 399.2 and none at their old pixel 449. The bodies
        /// are the series' body list, or, with a CustomStockDataAppearance handler, its candles' coordinates in their
        /// own widths and colours (the step moves the first coordinate page of its own X axis part, which only
        /// candlesticks and custom appearances fill, where the part holds one, and puts it back in that part's list).
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OptimizedCandlesMoveWithTheScrollWithoutANewCandle(bool customAppearance)
        {
            using (var frame = new StockBarFrame(XAxisScrollMode.Scrolling))
            {
                StockSeries series = frame.Stock(6, 7, 8, 9);
                series.m_style = StockStyle.OptimizedCandleStick;
                int slot = series.FZD();
                StockSeriesPointCoordinates[] candles = series.CalculateCircularStockSeriesPointCoordinates(0, 10, 500, 0, 0, 0, 0, 0, 0);
                series.GKB[slot].H(frame.Sticks(candles));
                if (customAppearance)
                {
                    series.CustomStockDataAppearance += delegate { };
                    series.MKB[slot].Add(candles);
                    series.m_aiItemWidths = new[] { 9, 9, 9, 9 };
                    series.m_aiCandleFillUpColors = series.m_aiCandleFillUpGradientColors = new[] { Color.Blue.ToArgb(), 0, Color.Blue.ToArgb(), 0 };
                    series.m_aiCandleFillDownColors = series.m_aiCandleFillDownGradientColors = new[] { 0, Color.Magenta.ToArgb(), 0, Color.Magenta.ToArgb() };
                }
                else
                {
                    series.IKB[slot].H(frame.Engine.MakeRectangleDrawData(candles, ColorRD.Blue, ColorRD.Blue, ColorRD.Magenta, ColorRD.Magenta,
                        GradientFill.Solid, GradientFill.Solid));
                }
                series.RFB[0] = false;
                series.ZHB = 10;
                frame.Axis.m_dMinimum = 1;
                frame.Axis.m_dMaximum = 11;
                frame.Axis.QYB = true;

                frame.Chart.IYC(frame.Axis, 1, 11, 0, 1, 1, false);

                using (Bitmap bitmap = frame.Read())
                {
                    Assert.Equal(new[] { Color.Blue, Color.Magenta, Color.Blue, Color.Magenta, Color.White }.Select(c => c.ToArgb()),
                        new[] { 249, 299, 349, 399, 449 }.Select(x => bitmap.GetPixel(x - 3, 198).ToArgb()));
                }
            }
        }

        /// <summary>
        /// A bar series of 3 values (X 2, 4, 6; 30, 40, 20) drawn on a frame and, after its scrolling X axis moved by 2
        /// (0..10 to 2..12), on the next: the bar step (TYC, as the pass calls it without scale breaks) lays out the
        /// series' bars anew each frame, so the second frame holds and draws its 3 bars, no bar pixel outside them. (The
        /// step empties the series' rectangles and value indexes before it lays out the frame's, so it makes fills for
        /// these 3 only.)
        /// </summary>
        [Theory]
        [InlineData(BarsGrouping.ByIndex)]
        [InlineData(BarsGrouping.ByLocation)]
        public void BarsAreLaidOutAnewEachFrame(BarsGrouping grouping)
        {
            using (var frame = new StockBarFrame(XAxisScrollMode.Scrolling))
            {
                BarSeries series = frame.Bars(grouping, 2, 30, 4, 40, 6, 20);
                frame.Chart.TYC(frame.Axis, frame.Axis.MYB, frame.Axis.JLE(0), null);
                frame.Engine.Clear(ColorRD.White);
                frame.Axis.m_dMinimum = 2;
                frame.Axis.m_dMaximum = 12;
                frame.Axis.QYB = true;

                frame.Chart.TYC(frame.Axis, frame.Axis.MYB, frame.Axis.JLE(0), null);

                Assert.Equal(3, series.IDB.C.Count);
                using (Bitmap bitmap = frame.Read())
                {
                    int inside = 0, outside = 0;
                    for (int x = 0; x < 500; x++)
                        for (int y = 0; y < 360; y++)
                            if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                            {
                                if (series.IDB.C.Any(r => RectangleF.Inflate(r, 1, 1).Contains(x, y)))
                                    inside++;
                                else
                                    outside++;
                            }
                    Assert.True(inside > 0);
                    Assert.Equal(0, outside);
                }
            }
        }

        /// <summary>
        /// A stock series with two points in an array of four (spare room left by AddPoints) saves a CSV file of the
        /// header and its two points only, none of the empty records past the point count.
        /// </summary>
        [Fact]
        public void SaveToCsvWritesOnlyThePoints()
        {
            var series = Uninitialized.Make<StockSeries>();
            series.m_aDataPoints = new StockSeriesData[4];
            series.m_aDataPoints[0].Date = new DateTime(2020, 1, 1);
            series.m_aDataPoints[1].Date = new DateTime(2020, 1, 2);
            series.m_iPointCount = 2;
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stock-save.csv");

            Assert.True(series.SaveToCSV(file, SeparatorCSV.Comma));

            Assert.Equal(3, System.IO.File.ReadAllLines(file).Length);
        }
    }

    /// <summary>A drawn chart for the stock and bar steps: chart, view, X axis 0..10, Y axis 0..100, GDI engine.</summary>
    internal sealed class StockBarFrame : IDisposable
    {
        internal readonly Control Surface = new Control { ClientSize = new Size(500, 360) };
        internal readonly IRenderingEngine Engine;
        internal readonly LightningChartUltimate Chart = Uninitialized.Make<LightningChartUltimate>();
        internal readonly AxisX Axis = Uninitialized.Make<AxisX>();
        internal readonly AxisY AxisY = Uninitialized.Make<AxisY>();

        internal StockBarFrame(XAxisScrollMode scrollMode)
        {
            Engine = new RenderingEngineGDI.RenderingEngineGDI(Surface, RenderDestination.TM, null);
            Engine.Clear(ColorRD.White);
            Chart.m_rd = Engine;
            // The axis maps by the chart's Width, which Mono keeps in bounds; the steps read the width as au.
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Chart, new Rectangle(0, 0, 500, 360));
            Chart.au = 500;
            Chart.m_viewXY = Uninitialized.Make<ViewXY>();
            Chart.m_viewXY.m_listStockStickSeries = new List<StockSeries>();
            Chart.m_viewXY.m_listBarSeries = new List<BarSeries>();
            Chart.m_viewXY.m_listXAxes = new List<AxisX> { Axis };
            Chart.m_viewXY.m_listYAxes = new List<AxisY> { AxisY };
            Axis.m_chart = Chart;
            Axis.m_dMaximum = 10;
            Axis.m_enumScrollMode = scrollMode;
            Axis.MYB = new Rectangle(0, 0, 500, 360);
            Axis.RYB = new global::A.DE();
            AxisY.m_dMaximum = 100;
            AxisY.PAC = true;
            AxisY.QAC = 360;
            AxisY.ZZB = Chart.m_viewXY;
        }

        /// <summary>A stock series of candles at the X values: up (open 30, close 60) at even X, down at odd, high 80, low
        /// 10; sticks lime and red, bodies blue and magenta.</summary>
        internal StockSeries Stock(params int[] xs)
        {
            var series = Uninitialized.Make<StockSeries>();
            series.m_chart = Chart;
            series.m_axisX = Axis;
            series.m_axisY = AxisY;
            foreach (string name in new[] { "m_dataLock", "m_coordinatesLock" })
                typeof(StockSeries).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            typeof(StockSeries).GetField("m_listPointCoordinates", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new List<StockSeriesPointCoordinates>());
            series.m_stat = new LineSeriesStat();
            series.m_abRedrawPages = new bool[2];
            series.m_iLastIndexPage0 = series.m_iLastIndexPage1 = -1;
            series.m_iItemWidth = 9;
            series.m_iStickWidth = 2;
            series.m_colorStickUp = Color.Lime;
            series.m_colorStickDown = Color.Red;
            series.m_colorCandleFillUp = series.m_colorCandleFillUpGradient = Color.Blue;
            series.m_colorCandleFillDown = series.m_colorCandleFillDownGradient = Color.Magenta;
            series.m_fillUp = Uninitialized.Make<Fill>();
            series.m_fillDown = Uninitialized.Make<Fill>();
            series.m_border = Uninitialized.Make<Border>();
            series.GKB = new List<global::A.HE>();
            series.HKB = new List<global::A.HE>();
            series.IKB = new List<global::A.HE>();
            series.MKB = new List<List<StockSeriesPointCoordinates[]>>();
            series.JKB = new HighLowSeriesBase.DrawDataList();
            series.KKB = new HighLowSeriesBase.DrawDataList();
            series.LKB = new HighLowSeriesBase.DrawDataList();
            series.NKB = new List<StockSeriesPointCoordinates[]>();
            series.ZHB = double.MinValue;
            var data = new StockSeriesData[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                data[i].Date = new DateTime(xs[i] * TimeSpan.TicksPerSecond);
                data[i].Open = xs[i] % 2 == 0 ? 30 : 60;
                data[i].Close = xs[i] % 2 == 0 ? 60 : 30;
                data[i].High = 80;
                data[i].Low = 10;
            }
            series.m_aDataPoints = new StockSeriesData[0];
            series.AddPoints(data, false);
            Chart.m_viewXY.m_listStockStickSeries.Add(series);
            return series;
        }

        /// <summary>A bar series (blue, no shadow) of (X, value) pairs on the chart, its bars grouped as given.</summary>
        internal BarSeries Bars(BarsGrouping grouping, params double[] values)
        {
            Chart.m_viewXY.m_barViewOptions = Uninitialized.Make<BarViewOptions>();
            Chart.m_viewXY.m_barViewOptions.m_orientation = BarsOrientation.Vertical;
            Chart.m_viewXY.m_barViewOptions.m_enumGrouping = grouping;
            var series = Uninitialized.Make<BarSeries>();
            series.m_chart = Chart;
            series.m_axisX = Axis;
            series.m_axisY = AxisY;
            series.m_bVisible = true;
            series.m_iBarThickness = 40;
            series.m_fill = Uninitialized.Make<Fill>();
            series.m_fill.m_color = series.m_fill.m_colorGradient = series.m_colorBorder = Color.Blue;
            series.m_fill.m_bitmapFill = Uninitialized.Make<BitmapFill>();
            series.m_shadow = Uninitialized.Make<Shadow>();
            series.m_labelStyle = Uninitialized.Make<Titles.BarLabelsStyle>();
            series.IDB = new global::A.GE(series);
            // One fill per bar, as the step keeps them (it makes missing ones with the Fill constructor, which stops here).
            for (int i = 0; i < values.Length / 2; i++)
            {
                Fill fill = Uninitialized.Make<Fill>();
                fill.m_color = fill.m_colorGradient = Color.Blue;
                fill.m_bitmapFill = series.m_fill.m_bitmapFill;
                series.IDB.H.Add(fill);
            }
            typeof(BarSeries).GetField("m_listRenderedRects", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new List<RectangleF>());
            series.m_aValues = new BarSeriesValue[values.Length / 2];
            for (int i = 0; i < series.m_aValues.Length; i++)
            {
                series.m_aValues[i].Location = values[2 * i];
                series.m_aValues[i].Value = values[2 * i + 1];
            }
            Chart.m_viewXY.m_listBarSeries.Clear();
            Chart.m_viewXY.m_listBarSeries.Add(series);
            return series;
        }

        /// <summary>The candles' sticks as one line list (as the series' render data makes them).</summary>
        internal DrawData Sticks(StockSeriesPointCoordinates[] candles)
        {
            var points = new List<PointFloat>();
            foreach (StockSeriesPointCoordinates candle in candles)
            {
                points.Add(candle.High);
                points.Add(candle.Low);
            }
            return Engine.MakeLineDrawData(points.ToArray(), true, 2, LinePattern.Solid, 1, LineAntialias.None, Color.Lime.ToArgb(),
                LineJointMitering.None, true, false);
        }

        internal Bitmap Read()
        {
            return BitmapDataWinForms.GetImage(Engine.CaptureToBitmap(null));
        }

        public void Dispose()
        {
            Engine.Dispose();
            Surface.Dispose();
        }
    }
}
