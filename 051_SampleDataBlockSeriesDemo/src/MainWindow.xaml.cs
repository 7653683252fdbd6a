/*
 * Opens chart windows, each on its own STA thread with its own dispatcher, and sends the settings
 * from this window's controls to every open one. Each chart window gets a series count from the
 * clicked control and a cascade position from the open-window count. All windows share one
 * DataProvider. Each window adds itself to _chartWindows from its thread, and its Closed event
 * removes it. A timer reads totals, process CPU and RAM, and per-window refresh figures into the
 * statistics text. Closing sets _exiting and then asks each listed window to close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Arction.Wpf.Charting;
using System.ComponentModel;
using Arction.Wpf.Charting.SeriesXY;

namespace SampleDataBlockSeriesDemo
{
    public partial class MainWindow
    {
        /// <summary>
        /// The list's count at the moment of opening becomes the new window's cascade index.
        /// </summary>
        List<Window> _chartWindows;
        DataProvider _dataProvider;
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so UpdateInfoBlock must marshal its text back
        /// through Dispatcher.Invoke.
        /// </summary>
        private System.Timers.Timer _performanceMetrixInfoUpdateTimer;
        private const int PerformanceMetrixUpdateTimerInterval = 2000; // ms        
        /// <summary>
        /// Set on closing so the timer stops writing to this window while it shuts down.
        /// </summary>
        private bool _exiting = false;

        private XAxisScrollMode _scrollMode = XAxisScrollMode.SweepingNew;
        /// <summary>
        /// Given to each new window; Multiplier_ValueChanged stores the slider value here in whole
        /// kHz.
        /// </summary>
        private double _speedFactor = 1;
        private readonly PerformanceCounter _cpuCounter;
        private PerformanceCounter _ramCounter;
        private bool _showPerformanceMetrics = true;
        /// <summary>
        /// How many windows one image click opens, clamped to 1..50; it stays 1 until WindowsToOpen
        /// holds parseable text.
        /// </summary>
        private int _Windows = 1;

        public MainWindow()
        {
            InitializeComponent();
            this._chartWindows = new List<Window>();
            this._dataProvider = new DataProvider();

            // The Process counter category is keyed by process instance name, taken here from the
            // assembly name; the final true opens both counters read-only.
            string processName = Assembly.GetExecutingAssembly().GetName().Name;
            this._cpuCounter = new PerformanceCounter("Process", "% Processor Time", processName, true);
            this._ramCounter = new PerformanceCounter("Process", "Private Bytes", processName, true);

            this._performanceMetrixInfoUpdateTimer = new System.Timers.Timer();
            _performanceMetrixInfoUpdateTimer.Interval = PerformanceMetrixUpdateTimerInterval;
            // The timer's sender and event arguments are not needed.
            _performanceMetrixInfoUpdateTimer.Elapsed += (_, __) => UpdateInfoBlock();
            _performanceMetrixInfoUpdateTimer.Start();

            Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Raised before the windows are closed, so a timer tick running now skips its UI
            // update.
            this._exiting = true;

            foreach (var chartWindow in this._chartWindows)
            {
                (chartWindow as ChartWindow).CloseThis();
            }
        }

        private void Button10_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The series count is fixed by the button; the index is the current count, e.g. with
            // two windows open the new one gets index 2.
            OpenChartWindow(10, this._scrollMode, this._chartWindows.Count);
        }
        private void Button20_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenChartWindow(20, this._scrollMode, this._chartWindows.Count);
        }
        private void Button50_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenChartWindow(50, this._scrollMode, this._chartWindows.Count);
        }
        private void Button100_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenChartWindow(100, this._scrollMode, this._chartWindows.Count);
        }

        private void OpenChartWindow(int seriesCount, XAxisScrollMode scrollMode, int windowIndex)
        {
            OpenChartWindowInOwnDispatcher(seriesCount, scrollMode, windowIndex);
        }

        private void chartWindowClosed(object sender, EventArgs e)
        {
            this._chartWindows.Remove(sender as Window);
        }

        private void OpenChartWindowInOwnDispatcher(int seriesCount, XAxisScrollMode scrollMode, int windowIndex)
        {
            // Both the radio button state and ActualHeight are read here on the UI thread, because
            // WPF controls may only be touched from their owning thread and the lambda runs
            // elsewhere.
            bool highFPSMode = this.radioButtonCpuSaving.IsChecked == false;
            double top = ActualHeight;
            Thread t = new Thread(() =>
            {
                // Created on the new thread, so the window belongs to that thread's dispatcher,
                // not to this window's.
                var cw = new ChartWindow();
                this._chartWindows.Add(cw);
                cw.SetIdentifier("Series count  " + seriesCount);
                cw.SetDataProvider(this._dataProvider);
                // Removes the window from _chartWindows once it closes.
                cw.Closed += this.chartWindowClosed;
                cw.InitializeWithParams(seriesCount, scrollMode, _speedFactor);
                cw.SetHighFPSMode(highFPSMode);
                cw.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                // Cascades windows below this one, e.g. index 3 gives Left 60 and Top = main
                // window height + 60.
                cw.Left = windowIndex * 20;
                cw.Top = top + windowIndex * 20;
                cw.Show();
                // Blocks this thread pumping messages for the window; the thread ends only when
                // this dispatcher stops.
                Dispatcher.Run();
            });
            // WPF windows require a single-threaded apartment thread.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        private void UpdateInfoBlock()
        {
            if (this._showPerformanceMetrics)
            {
                StringBuilder info = new StringBuilder();

                // get info from chart windows
                int seriesCountTotal = 0;
                // Points across many windows can pass the int range, so a long is used.
                long dataPointCountTotal = 0;

                foreach (ChartWindow chartWindow in this._chartWindows)
                {
                    seriesCountTotal += chartWindow.GetSeriesCount();
                    dataPointCountTotal += chartWindow.GetDataPointCount();
                }
                info.Append(string.Format("Series total: {0}\n", seriesCountTotal));
                info.Append("Data points total " + dataPointCountTotal.ToString("N0") + "\n");

                // get RAM memory usage
                var ramUsage = this._ramCounter.NextValue();

                // Private Bytes is in bytes; e.g. 524,288,000 bytes shows as 500 MB.
                info.Append(string.Format("RAM: {0:N0} MB\n", ramUsage / 1024f / 1024f));

                //get CPU usage
                var cpu = (double)_cpuCounter.NextValue() / Environment.ProcessorCount;

                info.Append(string.Format("CPU: {0}%\n", Math.Round(cpu, 2)));

                // get info from chart windows
                foreach (ChartWindow chartWindow in this._chartWindows)
                {
                    double sd = 0;
                    double max = 0;
                    int n = 0;
                    // SD and max come back as milliseconds and are shown with one decimal.
                    chartWindow.GetRefreshStats(out n, out sd, out max);

                    info.Append(chartWindow.GetIdentifier() + ": ");
                    info.Append("FPS=" + chartWindow.GetFPS().ToString("0.00") + ", SD= "
                        + sd.ToString("0.0") + " ms, Max= "
                        + max.ToString("0.0") + " ms | ");
                }

                if (!this._exiting)
                {
                    // Invoke waits on this timer thread until the UI thread has set the text.
                    this.Dispatcher.Invoke(() => { textBlockStatistics.Text = info.ToString(); });
                }
            }
        }

        private void radioButtonCpuSaving_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checked events can fire during InitializeComponent, before the constructor assigns
            // _chartWindows, hence the null check.
            if (this._chartWindows != null)
            {
                foreach (ChartWindow chartWindow in this._chartWindows)
                {
                    // IsChecked is a nullable bool; comparing with false means only an explicit
                    // false enables high FPS mode.
                    chartWindow.SetHighFPSMode(this.radioButtonCpuSaving.IsChecked == false);
                }
            }
        }

        private void ButtonResetFPS_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this._chartWindows != null)
            {
                foreach (var chartWindow in this._chartWindows)
                {
                    (chartWindow as ChartWindow).ResetFPS();
                }
            }
        }

        private void Multiplier_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while the XAML is still loading, before KHZDisplay exists; the
            // value is not stored then.
            if (KHZDisplay == null)
            {
                return;
            }
            // The cast truncates, e.g. a slider value of 2.7 becomes 2 kHz.
            var value = (int)e.NewValue;
            this._speedFactor = value;
            this.KHZDisplay.Content = value + " kHz";
            if (_chartWindows != null)
            {
                foreach (var chartWindow in this._chartWindows)
                {
                    (chartWindow as ChartWindow).SetSpeedFactor(value);
                }
            }
        }

        private void CheckHowManyWindowsToOpen()
        {
            int howMany;
            // Unparseable text leaves the previous count in place.
            if (Int32.TryParse(WindowsToOpen.Text, out howMany))
            {
                if (howMany < 1) howMany = 1;
                // Out-of-range values are clamped, e.g. 75 becomes 50 and 0 becomes 1.
                if (howMany > 50) howMany = 50;
                this._Windows = howMany;
            }
        }

        private void BImageText_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();

            // The count is read once before the loop because each window adds itself later on its
            // own thread; the offsets then come from i, e.g. 4 open and 3 requested give indices
            // 4, 5, 6.
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                // Each image handler differs only in the series count passed here.
                OpenChartWindow(10, this._scrollMode, currentWindowIndex + i);
            }
        }

        private void BImageText_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(20, this._scrollMode, currentWindowIndex + i);
            }
        }

        private void BImageText_MouseDown_2(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(50, this._scrollMode, currentWindowIndex + i);
            }
        }

        private void BImageText_MouseDown_3(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(100, this._scrollMode, currentWindowIndex + i);
            }
        }
        private void BImageText_MouseDown_4(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(200, this._scrollMode, currentWindowIndex + i);
            }
        }
        private void BImageText_MouseDown_5(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(500, this._scrollMode, currentWindowIndex + i);
            }
        }
        private void BImageText_MouseDown_6(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(1000, this._scrollMode, currentWindowIndex + i);
            }
        }
        private void BImageText_MouseDown_7(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CheckHowManyWindowsToOpen();
            int currentWindowIndex = this._chartWindows.Count;
            for (int i = 0; i < this._Windows; i++)
            {
                OpenChartWindow(2000, this._scrollMode, currentWindowIndex + i);
            }
        }

        private void radioButtonScrolling_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any state other than an explicit true on radioButtonScrolling, including null,
            // selects sweeping mode.
            this._scrollMode = XAxisScrollMode.SweepingNew;
            if (radioButtonScrolling.IsChecked == true)
            {
                this._scrollMode = XAxisScrollMode.Scrolling;
            }
            if (this._chartWindows != null)
            {
                // Open windows switch immediately, and the mode is also kept for windows opened
                // later.
                foreach (var chartWindow in this._chartWindows)
                {
                    (chartWindow as ChartWindow).SetScrollMode(this._scrollMode);
                }
            }
        }
    }
}
