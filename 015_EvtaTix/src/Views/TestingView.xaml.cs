/*
 * Draws live ECG samples on a LightningChart. The view model pushes packets through the
 * DrawNewPoints delegate into a concurrent queue. A timer firing every 250 / multiplier ms moves
 * to the UI thread and draws part of the queue, then advances the x axis. The chart is rebuilt on
 * load and on graph settings changes and disposed on unload. The timer is started when a
 * TestingViewModel becomes the DataContext or the view loads, and is stopped when either goes
 * away.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using EvtaTix.Ascent.Device.VWFA.Zephyr;
using EvtaTix.ViewModels;
using EvtaTix.Ascent.Common.Wpf.Utility;
using EvtaTix.Properties;
using EvtaTix.Utility;

namespace EvtaTix.Views
{
    public partial class TestingView : UserControl
    {
        #region Private Fields

        private const int EcgPacketFrequency = 4;

        /// <summary>
        /// Shortens the timer period and the share of the queue drawn per tick, e.g. 2 gives a 125
        /// ms period and half the queue per tick.
        /// </summary>
        private readonly int _refreshMultiplier = Settings.Default.GraphRefreshMultiplier;

        private readonly ConcurrentQueue<float> _pointQueue = new ConcurrentQueue<float>();

        private int _sampleCount;

        private Timer _drawPointTimer;

        private Arction.Wpf.Charting.LightningChart _chart;

        /// <summary>
        /// Visible width of the x axis in seconds for scrolling mode. User zoom updates it, and it
        /// survives chart rebuilds.
        /// </summary>
        private double _xRange = 6;

        /// <summary>
        /// Time of the last automatic y rescale, used to throttle it to once per second.
        /// </summary>
        private DateTime _lastYAxisCorrection = DateTime.MinValue;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Hard cast that throws if DataContext is some other type.
        /// </summary>
        private TestingViewModel ViewModel => (TestingViewModel)DataContext;

        #endregion Private Properties

        #region Constructors

        public TestingView()
        {
            InitializeComponent();
            Loaded += LoadedHandler;

            DataContextChanged += (s, e) =>
            {
                // Detaches the previous view model so it no longer feeds this view, and stops the
                // timer.
                if (e.OldValue is TestingViewModel oldViewModel)
                {
                    oldViewModel.GraphSettingsChanged -= GraphSettingsChangedHandler;
                    oldViewModel.DrawNewPoints = null;
                    if (_drawPointTimer != null)
                    {
                        _drawPointTimer.Dispose();
                        _drawPointTimer = null;
                    }
                }
                if (e.NewValue is TestingViewModel newViewModel)
                {
                    newViewModel.DrawNewPoints = QueueNewPoints;
                    newViewModel.GraphSettingsChanged += GraphSettingsChangedHandler;
                    // Starts at once; e.g. a multiplier of 4 gives a period of 62 ms through
                    // integer division.
                    _drawPointTimer = new Timer(DrawPointsFromQueue, null, 0, 250 / _refreshMultiplier);
                }
            };
        }

        #endregion Constructors

        #region Event Handlers

        private void LoadedHandler(object sender, EventArgs args)
        {
            // Loaded and Unloaded swap handlers each time, so each load and unload is handled
            // once.
            Loaded -= LoadedHandler;
            Unloaded += UnloadedHandler;
            SetUpLightningChart();
            // DataContextChanged may already have started the timer; this only restarts one
            // stopped by an unload.
            if (_drawPointTimer == null && DataContext is TestingViewModel)
            {
                _drawPointTimer = new Timer(DrawPointsFromQueue, null, 0, 250 / _refreshMultiplier);
            }
        }

        private void UnloadedHandler(object sender, EventArgs args)
        {
            Loaded += LoadedHandler;
            Unloaded -= UnloadedHandler;
            if (_drawPointTimer != null)
            {
                _drawPointTimer.Dispose();
                _drawPointTimer = null;
            }
            // The chart is removed from the grid before it is disposed.
            LightningChartGrid.Children.Clear();
            _chart?.Dispose();
            _chart = null;
        }

        private void GraphSettingsChangedHandler(object sender, EventArgs args)
        {
            LightningChartGrid.Children.Clear();
            _chart?.Dispose();
            _chart = null;
            SetUpLightningChart();
        }

        #endregion Event Handlers

        #region Methods

        private void SetUpLightningChart()
        {
            // The new series starts at time zero, so the drawn sample count starts over.
            _sampleCount = 0;
            Utility.EvtaTixChartUtility.CreateChart(new Utility.LightningChartOptions
            {
                AllowUserZoom = true,
                AllowUserHorizontalScroll = false,
                ChartTitle = null,
                Review = false
            }, out LightningChart chart, out var theme, out AxisX xAxis, out AxisY yAxis);
            _chart = chart;

            SampleDataSeries series = new SampleDataSeries(chart.ViewXY, xAxis, yAxis)
            {
                LineStyle = { Color = LocalAppSettings.Current.LineColor },
                PointsVisible = false,
                MouseInteraction = false,
                SampleFormat = SampleFormat.SingleFloat,
                FirstSampleTimeStamp = 1.0 / ViewModel.SampleRate,
                SamplingFrequency = ViewModel.SampleRate,
                ScrollingStabilizing = true
            };

            chart.ViewXY.SampleDataSeries.Add(series);
            // Data that has scrolled out of view is discarded.
            chart.ViewXY.DropOldSeriesData = true;

            xAxis.ScrollPosition = 0;
            xAxis.SteppingInterval = 1;
            xAxis.SweepingGap = 3;
            xAxis.ScrollMode = (XAxisScrollMode)LocalAppSettings.Current.XAxisScrollMode;
            xAxis.SetRange(0, _xRange);

            theme.Apply(chart);
            Utility.EvtaTixChartUtility.ApplyUserGraphSettings(chart);
            chart.EndUpdate();
            
            LightningChartGrid.Children.Add(chart);

            chart.ViewXY.Zoomed += (s, e) =>
            {
                // Only scrolling mode remembers the zoomed width; the y scale is refit after any
                // zoom.
                if (chart.ViewXY.XAxes[0].ScrollMode == XAxisScrollMode.Scrolling)
                {
                    RangeInfo xRange = e.XRanges[0];
                    _xRange = xRange.CurrentMax - xRange.CurrentMin;
                }

                Utility.EvtaTixChartUtility.MakeChartYScaleIdeal(chart);
            };
            _lastYAxisCorrection = DateTime.Now;
        }

        private void DrawPointsFromQueue(object state)
        {
            // Timer callbacks run off the UI thread. This re-enters on the dispatcher with a 1 s
            // timeout, and on a timeout or cancellation the tick is skipped while the queue keeps
            // its samples.
            if (!Dispatcher.CheckAccess())
            {
                try
                {
                    Dispatcher.Invoke(() => DrawPointsFromQueue(state), System.Windows.Threading.DispatcherPriority.Normal, CancellationToken.None, TimeSpan.FromSeconds(1));
                }
                catch (TimeoutException) { }
                catch (TaskCanceledException) { }
                return;
            }

            if (!(DataContext is TestingViewModel viewModel) || _chart == null) return;

            _chart.BeginUpdate();

            SampleDataSeries series = _chart.ViewXY.SampleDataSeries[0];
            AxisX xAxis = _chart.ViewXY.XAxes[0];
            AxisY yAxis = _chart.ViewXY.YAxes[0];

            // Only 1/multiplier of the queue is drawn per tick, e.g. 100 queued with a multiplier
            // of 4 draws 25. Fewer queued than the multiplier draws none.
            int samplesToDraw = _pointQueue.Count / _refreshMultiplier;
            _sampleCount += samplesToDraw;
            // Take only reads the items. The same count is then dequeued below; enqueuing only
            // appends at the tail, so the items removed are the ones drawn.
            series.AddSamples(_pointQueue.Take(samplesToDraw).ToArray(), false);

            while (samplesToDraw > 0)
            {
                _pointQueue.TryDequeue(out _);
                samplesToDraw--;
            }

            if (_chart.ViewXY.XAxes[0].ScrollMode == XAxisScrollMode.Scrolling)
            {
                // Keeps the window ending at the newest sample, e.g. 1000 samples at 250 Hz with a
                // 6 s range gives -2 to 4.
                xAxis.Minimum = ((double)_sampleCount / viewModel.SampleRate) - _xRange;
                xAxis.Maximum = (double)_sampleCount / viewModel.SampleRate;
            }
            else
            {
                // Stepping and sweeping modes instead move the scroll position to the newest
                // sample time.
                xAxis.ScrollPosition = (double)_sampleCount / ViewModel.SampleRate;
            }

            // The y scale is refit at most once per second and never while recording.
            if ((DateTime.Now - _lastYAxisCorrection).TotalSeconds > 1)
            {
                _lastYAxisCorrection = DateTime.Now;
                if (!ViewModel.IsRecording)
                {
                    Utility.EvtaTixChartUtility.MakeChartYScaleIdeal(_chart);
                }
            }

            _chart.EndUpdate();
        }


        private void QueueNewPoints(EcgData args)
        {
            foreach (short sample in args.EcgPoints)
            {
                // Each short sample is widened to float for the SingleFloat series.
                _pointQueue.Enqueue(sample);
            }
        }

        #endregion Methods
    }
}
