using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace SampleDataBlockSeriesDemo
{
    /// <summary>
    /// A window holding one chart with a SampleDataBlockSeries per channel, fed in real time from
    /// the DataProvider on this window's own thread. The Set* methods, ResetFPS and CloseThis may
    /// be called from any thread: they are carried out on this window's dispatcher. The Get*
    /// methods read counters kept under a lock, so the statistics timer may call them too.
    /// </summary>
    public class ChartWindow : Window
    {
        /// <summary>Samples per second and channel at speed factor 1 (the "1 kHz" of the slider).</summary>
        private const double BaseSamplingFrequency = 1000;
        /// <summary>Seconds shown on the X axis.</summary>
        private const double XAxisLength = 10;
        /// <summary>Refresh interval in CPU-saving mode; high-FPS mode refreshes on every WPF frame.</summary>
        private static readonly TimeSpan CpuSavingInterval = TimeSpan.FromMilliseconds(50);

        private readonly object _statsLock = new object();
        private readonly Stopwatch _fpsClock = new Stopwatch();
        private readonly Stopwatch _dataClock = new Stopwatch();
        private readonly DispatcherTimer _cpuSavingTimer;
        private LightningChart _chart;
        private List<SampleDataBlockSeries> _series = new List<SampleDataBlockSeries>();
        private DataProvider _dataProvider;
        private string _identifier;
        private int _seriesCount;
        private long _dataPointCount;
        private int _frameCount;
        private double _lastFrameMs = -1;
        /// <summary>Intervals between drawn frames (ms): count, sum, sum of squares, maximum.</summary>
        private int _intervalCount;
        private double _intervalSum, _intervalSquares, _intervalMax;
        private double _samplingFrequency = BaseSamplingFrequency;
        /// <summary>Time stamp of the next sample, and how many samples were fed since the rate was set.</summary>
        private double _rateStartTime;
        private long _samplesAtRate;
        private long _sampleIndex;

        public ChartWindow()
        {
            Width = 800;
            Height = 500;
            _cpuSavingTimer = new DispatcherTimer(CpuSavingInterval, DispatcherPriority.Render, (s, e) => FeedData(), Dispatcher);
            // This window's thread runs its own dispatcher; it ends with the window.
            Closed += (s, e) =>
            {
                _cpuSavingTimer.Stop();
                CompositionTarget.Rendering -= OnRendering;
                _chart?.Dispose();
                Dispatcher.InvokeShutdown();
            };
        }

        public void SetIdentifier(string identifier)
        {
            _identifier = identifier;
            Dispatcher.BeginInvoke(new Action(() => Title = identifier));
        }

        public string GetIdentifier()
        {
            return _identifier;
        }

        public void SetDataProvider(DataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// Builds the chart: one X axis in seconds and one Y axis on which channel i is drawn
        /// around i.
        /// </summary>
        public void InitializeWithParams(int seriesCount, XAxisScrollMode scrollMode, double speedFactor)
        {
            _seriesCount = seriesCount;
            _samplingFrequency = BaseSamplingFrequency * speedFactor;
            _chart = new LightningChart();
            _chart.BeginUpdate();
            AxisX axisX = _chart.ViewXY.XAxes[0];
            axisX.ScrollMode = scrollMode;
            axisX.SetRange(0, XAxisLength);
            AxisY axisY = _chart.ViewXY.YAxes[0];
            axisY.SetRange(-1, seriesCount);
            for (int i = 0; i < seriesCount; i++)
            {
                var series = new SampleDataBlockSeries(_chart.ViewXY, axisX, axisY);
                series.SamplingFrequency = _samplingFrequency;
                series.FirstSampleTimeStamp = 0;
                series.ShowInLegendBox = false;
                _series.Add(series);
                _chart.ViewXY.SampleDataBlockSeries.Add(series);
            }
            _chart.EndUpdate();
            _chart.AfterRendering += (sender, e) => CountFrame();
            Content = _chart;
            _dataClock.Start();
            _fpsClock.Start();
        }

        public void SetHighFPSMode(bool highFPSMode)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CompositionTarget.Rendering -= OnRendering;
                _cpuSavingTimer.Stop();
                if (highFPSMode) CompositionTarget.Rendering += OnRendering;
                else _cpuSavingTimer.Start();
            }));
        }

        /// <summary>
        /// Sets the rate to speedFactor kHz. The series start again at the current time, since
        /// their samples are spaced by one rate.
        /// </summary>
        public void SetSpeedFactor(double speedFactor)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_chart == null) return;
                double now = _rateStartTime + _samplesAtRate / _samplingFrequency;
                _samplingFrequency = BaseSamplingFrequency * speedFactor;
                _rateStartTime = now;
                _samplesAtRate = 0;
                _dataClock.Restart();
                _chart.BeginUpdate();
                foreach (SampleDataBlockSeries series in _series)
                {
                    series.Clear();
                    series.SamplingFrequency = _samplingFrequency;
                    series.FirstSampleTimeStamp = now;
                }
                _chart.EndUpdate();
            }));
        }

        public void SetScrollMode(XAxisScrollMode scrollMode)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_chart != null) _chart.ViewXY.XAxes[0].ScrollMode = scrollMode;
            }));
        }

        public void ResetFPS()
        {
            lock (_statsLock)
            {
                _frameCount = 0;
                _lastFrameMs = -1;
                _intervalCount = 0;
                _intervalSum = _intervalSquares = _intervalMax = 0;
                _fpsClock.Restart();
            }
        }

        public void CloseThis()
        {
            Dispatcher.BeginInvoke(new Action(Close));
        }

        public int GetSeriesCount()
        {
            return _seriesCount;
        }

        public long GetDataPointCount()
        {
            lock (_statsLock) return _dataPointCount;
        }

        /// <summary>
        /// Frames drawn since the last reset, per second.
        /// </summary>
        public double GetFPS()
        {
            lock (_statsLock)
            {
                double seconds = _fpsClock.Elapsed.TotalSeconds;
                return seconds > 0 ? _frameCount / seconds : 0;
            }
        }

        /// <summary>
        /// The number of intervals between drawn frames since the last reset, their standard
        /// deviation and their maximum, in ms.
        /// </summary>
        public void GetRefreshStats(out int n, out double sd, out double max)
        {
            lock (_statsLock)
            {
                n = _intervalCount;
                double mean = n == 0 ? 0 : _intervalSum / n;
                sd = n == 0 ? 0 : Math.Sqrt(Math.Max(0, _intervalSquares / n - mean * mean));
                max = _intervalMax;
            }
        }

        private void OnRendering(object sender, EventArgs e)
        {
            FeedData();
        }

        /// <summary>
        /// Adds the samples due since the last call to every series and moves the X axis to the
        /// newest one.
        /// </summary>
        private void FeedData()
        {
            if (_chart == null || _dataProvider == null) return;
            int due = (int)((long)(_dataClock.Elapsed.TotalSeconds * _samplingFrequency) - _samplesAtRate);
            if (due <= 0) return;

            float[][] samples = _dataProvider.GetSamples(_seriesCount, _sampleIndex, due, _samplingFrequency);
            _chart.BeginUpdate();
            for (int i = 0; i < _seriesCount; i++)
            {
                float[] channel = samples[i];
                for (int j = 0; j < channel.Length; j++) channel[j] = channel[j] * 0.4f + i;
                _series[i].AddSamples(channel, false);
            }
            _samplesAtRate += due;
            _sampleIndex += due;
            _chart.ViewXY.XAxes[0].ScrollPosition = _rateStartTime + _samplesAtRate / _samplingFrequency;
            _chart.EndUpdate();
            lock (_statsLock) _dataPointCount += (long)due * _seriesCount;
        }

        private void CountFrame()
        {
            lock (_statsLock)
            {
                double now = _fpsClock.Elapsed.TotalMilliseconds;
                if (_lastFrameMs >= 0)
                {
                    double interval = now - _lastFrameMs;
                    _intervalCount++;
                    _intervalSum += interval;
                    _intervalSquares += interval * interval;
                    _intervalMax = Math.Max(_intervalMax, interval);
                }
                _lastFrameMs = now;
                _frameCount++;
            }
        }
    }
}
