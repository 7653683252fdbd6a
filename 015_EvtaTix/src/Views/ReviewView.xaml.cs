using System;
using System.Linq;
using System.Windows.Controls;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using EvtaTix.Data;
using EvtaTix.ViewModels;
using EvtaTix.Utility;

namespace EvtaTix.Views
{
    public partial class ReviewView : UserControl
    {
        #region Private Fields

        private Arction.Wpf.Charting.LightningChart _chart;

        /// <summary>
        /// The recording of the current view model, read once; a settings change redraws it.
        /// </summary>
        private EcgBlobObject _data;

        #endregion Private Fields

        #region Constructors

        public ReviewView()
        {
            InitializeComponent();
            Loaded += LoadedHandler;

            // The handler follows the view model. A view shown again for the next review draws
            // that review's recording.
            DataContextChanged += (s, e) =>
            {
                if (e.OldValue is ReviewViewModel oldViewModel)
                {
                    oldViewModel.GraphSettingsChanged -= GraphSettingsChangedHandler;
                }
                _data = null;
                if (e.NewValue is ReviewViewModel newViewModel)
                {
                    newViewModel.GraphSettingsChanged += GraphSettingsChangedHandler;
                    if (IsLoaded) SetUpLightningChart();
                }
            };
        }

        #endregion Constructors

        #region Event Handlers

        private void LoadedHandler(object sender, EventArgs args)
        {
            Loaded -= LoadedHandler;
            Unloaded += UnloadedHandler;
            SetUpLightningChart();
        }

        private void UnloadedHandler(object sender, EventArgs args)
        {
            Loaded += LoadedHandler;
            Unloaded -= UnloadedHandler;
            LightningChartGrid.Children.Clear();
            _chart?.Dispose();
            _chart = null;
        }

        /// <summary>
        /// The chart is rebuilt so that changed colour and banding take effect.
        /// </summary>
        private void GraphSettingsChangedHandler(object sender, EventArgs args)
        {
            SetUpLightningChart();
        }

        #endregion Event Handlers

        #region Methods

        /// <summary>
        /// Draws the whole recording, read through the view model once it has loaded the record.
        /// </summary>
        private async void SetUpLightningChart()
        {
            if (!(DataContext is ReviewViewModel viewModel)) return;
            var data = _data ?? await viewModel.GetDataForGraph();
            // The view model may have changed while the record was read.
            if (viewModel != DataContext) return;
            _data = data;

            LightningChartGrid.Children.Clear();
            _chart?.Dispose();
            _chart = null;

            Utility.EvtaTixChartUtility.CreateChart(new Utility.LightningChartOptions
            {
                AllowUserZoom = true,
                AllowUserHorizontalScroll = false,
                ChartTitle = null,
                Review = true
            }, out LightningChart chart, out var theme, out AxisX xAxis, out AxisY yAxis);
            _chart = chart;

            SampleDataSeries series = new SampleDataSeries(chart.ViewXY, xAxis, yAxis)
            {
                LineStyle = { Color = LocalAppSettings.Current.LineColor },
                PointsVisible = false,
                MouseInteraction = false,
                SampleFormat = SampleFormat.SingleFloat,
                FirstSampleTimeStamp = 1.0 / data.EcgSampleRate,
                SamplingFrequency = data.EcgSampleRate
            };
            series.AddSamples(data.EcgSamples.Select(sample => (float)sample).ToArray(), false);
            chart.ViewXY.SampleDataSeries.Add(series);

            xAxis.SetRange(0, (double)data.EcgSamples.Count / data.EcgSampleRate);

            theme.Apply(chart);
            Utility.EvtaTixChartUtility.ApplyUserGraphSettings(chart);
            Utility.EvtaTixChartUtility.MakeChartYScaleIdeal(chart);
            chart.EndUpdate();

            LightningChartGrid.Children.Add(chart);

            // The y scale is refitted to the samples in view after any zoom.
            chart.ViewXY.Zoomed += (s, e) => Utility.EvtaTixChartUtility.MakeChartYScaleIdeal(chart);
        }

        #endregion Methods
    }
}
