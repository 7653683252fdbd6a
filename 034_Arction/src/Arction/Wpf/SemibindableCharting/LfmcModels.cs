using System.Collections.Generic;
using Internal;

namespace Arction.Wpf.SemibindableCharting {
    /// <summary>
    /// Value-type snapshot: every field stays at its default until GatherSystemInfo or
    /// GatherGCStats fills it. A copy taken before gathering keeps those defaults.
    /// </summary>
    public struct SystemInfo {
        string m_AvailableRam;
        string m_UsedRam;
        string m_netFrameworkVersion;
        float m_gen0HeapSize;
        float m_gen1HeapSize;
        float m_gen2HeapSize;
        float m_finalizationSurvivors;
        System.OperatingSystem m_OS;
        System.Globalization.CultureInfo m_cultureInfo;

        /// <summary>
        /// Amount of Physical RAM available on this computer.
        /// </summary>
        public string AvailableRam {
            get { return m_AvailableRam; }
        }

        /// <summary>
        /// Amount of RAM used by this process at the moment.
        /// </summary>
        public string UsedRam {
            get { return m_UsedRam; }
        }

        /// <summary>
        /// GC stats.
        /// </summary>
        public float Gen0HeapSize {
            get { return m_gen0HeapSize; }
        }

        /// <summary>
        /// GC stats.
        /// </summary>
        public float Gen1HeapSize {
            get { return m_gen1HeapSize; }
        }

        /// <summary>
        /// GC stats.
        /// </summary>
        public float Gen2HeapSize {
            get { return m_gen2HeapSize; }
        }

        /// <summary>
        /// GC stats.
        /// </summary>
        public float FinalizationSurvivors {
            get { return m_finalizationSurvivors; }
        }

        /// <summary>
        /// Operating System version.
        /// </summary>
        public System.OperatingSystem OS {
            get { return m_OS; }
        }

        /// <summary>
        /// 64bit or 32bit?
        /// </summary>
        public bool Is64bit {
            // Read live on every access instead of at gathering time, so it also works on an
            // ungathered instance.
            get { return System.Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// Current Culture Info.
        /// </summary>
        public System.Globalization.CultureInfo CultureInfo {
            get { return m_cultureInfo; }
        }

        /// <summary>
        /// .NET Framework version (string).
        /// </summary>
        public string NetFrameworkVersion {
            get { return m_netFrameworkVersion; }
        }

        /// <summary>
        /// Gathers various information specific for the System running this process.
        /// </summary>
        public void GatherSystemInfo(bool gatherGCStats) {
            // GC counters are read first and only on request, because each one opens a per-process
            // performance counter.
            if (gatherGCStats) GatherGCStats();

            #region Ram
            try {

                // prepare the performance counter
                var PC = new System.Diagnostics.PerformanceCounter(EncodedStrings.Get(66994),
                    EncodedStrings.Get(67007));

                // NextValue is read once on a freshly created counter and the counter is never
                // disposed. The number is concatenated with a unit suffix, so consumers receive
                // text, not a number.
                m_AvailableRam = string.Concat(PC.NextValue(), EncodedStrings.Get(66171));
            } catch {
                m_AvailableRam = EncodedStrings.Get(67040);
            }

            try {
                // WorkingSet64 is in bytes, and dividing twice by 1024 gives mebibytes as a float.
                // Example: 52428800 bytes becomes 50.
                m_UsedRam = (System.Diagnostics.Process.GetCurrentProcess().WorkingSet64/1024f/1024f).ToString() + EncodedStrings.Get(66171);
            } catch {
                // A failure reading the working set writes the fallback text into m_AvailableRam,
                // not m_UsedRam. That overwrites the value gathered above and leaves m_UsedRam at
                // whatever it held before.
                m_AvailableRam = EncodedStrings.Get(67115);
            }
            #endregion

            try {
                m_cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            } catch {
                // Consumers must allow CultureInfo and OS to be null after a failed read.
                m_cultureInfo = null;
            }

            try {
                m_OS = System.Environment.OSVersion;
            } catch {
                m_OS = null;
            }

            try {
                // ImageRuntimeVersion is the CLR version this assembly was built against, not
                // necessarily the exact installed framework.
                m_netFrameworkVersion = System.Reflection.Assembly.GetExecutingAssembly().ImageRuntimeVersion;
            } catch {
                m_netFrameworkVersion = EncodedStrings.Get(67180);
            }
        }

        /// <summary>
        /// Each counter is looked up by the current process name as the instance. When that lookup
        /// or the read fails, the value is NaN rather than zero, so a missing reading cannot pass
        /// for an empty heap.
        /// </summary>
        public void GatherGCStats() {
            #region GC
            try {
                m_gen0HeapSize = new System.Diagnostics.PerformanceCounter(
                    EncodedStrings.Get(67263),
                    EncodedStrings.Get(67294),
                    System.Diagnostics.Process.GetCurrentProcess().ProcessName).NextValue();
            } catch {
                m_gen0HeapSize = float.NaN;
            }

            try {
                m_gen1HeapSize = new System.Diagnostics.PerformanceCounter(
                    EncodedStrings.Get(67263),
                    EncodedStrings.Get(67325),
                    System.Diagnostics.Process.GetCurrentProcess().ProcessName).NextValue();
            } catch {
                m_gen1HeapSize = float.NaN;
            }

            try {
                m_gen2HeapSize = new System.Diagnostics.PerformanceCounter(
                    EncodedStrings.Get(67263),
                    EncodedStrings.Get(67356),
                    System.Diagnostics.Process.GetCurrentProcess().ProcessName).NextValue();
            } catch {
                m_gen2HeapSize = float.NaN;
            }

            try {
                m_finalizationSurvivors = new System.Diagnostics.PerformanceCounter(
                    EncodedStrings.Get(67263),
                    EncodedStrings.Get(67387),
                    System.Diagnostics.Process.GetCurrentProcess().ProcessName).NextValue();
            } catch {
                m_finalizationSurvivors = float.NaN;
            }
            #endregion
        }

        public override string ToString() {
            string toString = System.Environment.NewLine + EncodedStrings.Get(67432);
            // ChartTools.LB receives the boxed struct after the header line has been prepended.
            toString = ChartTools.LB(toString, this);
            return toString;
        }

    }

    /// <summary>
    /// Value-type snapshot of chart-wide counters plus, when a chart is given, that chart's state.
    /// Reference fields such as the render options and the engine results list are shared with the
    /// chart, not copied.
    /// </summary>
    public struct ChartInfo {
        int m_createdCount;
        int m_aliveCount;
        int m_disposedCount;
        int m_undisposedCount;
        int m_id;
        int m_licenseStatus;
        double m_chartWidth;
        double m_chartHeight;
        string m_version;
        string m_nagText;
        bool m_isPixelAlignmentOn;
        bool m_isPixelAlignmentOK;
        bool m_pixelAlignmentOffsetIsFinal;
        bool m_lastErrorHandled;
        bool m_throwChartErrorsEnabled;
        bool m_deploymentKeyChanged;
        bool m_isDPIAware;
        bool m_debuggerAttached;
        PointDouble m_chartScreenPosition;
        PointFloat m_pixelAlignmentOffset;
        Views.RenderOptionsCommon m_renderOptions;
        RenderDeviceInfo m_renderDevice;
        List<EngineInitResult> m_engineInitResults;
        ActiveView m_ActiveView;

        /// <summary>
        /// Gets how many charts have been created in total since the application started.
        /// </summary>
        public int CreatedCount {
            get { return m_createdCount; }
        }

        /// <summary>
        /// Gets the amount of charts currently not disposed.
        /// </summary>
        public int AliveCount {
            get { return m_aliveCount; }
        }

        /// <summary>
        /// Gets the amount of disposed charts.
        /// </summary>
        public int DisposedCount {
            get { return m_disposedCount; }
        }

        /// <summary>
        /// Gets the amount of charts still undisposed.
        /// </summary>
        public int UndisposedCount {
            // Computed on each read from the three stored counts, not from m_undisposedCount.
            // Example: 10 created, 6 alive and 3 disposed gives 1. If the counters drift apart,
            // the result can be negative.
            get { return m_createdCount - m_aliveCount - m_disposedCount; }
        }

        /// <summary>
        /// Gets the id of the chart that this object is invoked in.
        /// </summary>
        public int Id {
            get { return m_id; }
        }

        /// <summary>
        /// Gets the license status of the chart.
        /// </summary>
        public int LicenseStatus {
            get { return m_licenseStatus; }
        }

        /// <summary>
        /// Gets the version of the charting library.
        /// </summary>
        public string Version {
            get { return m_version; }
        }

        /// <summary>
        /// Gets the string that is being shown when evaluating library.
        /// </summary>
        public string NagText {
            get { return m_nagText; }
        }

        /// <summary>
        /// Gets whether the last chart error has been handled.
        /// </summary>
        public bool LastErrorHandled {
            get { return m_lastErrorHandled; }
        }

        /// <summary>
        /// Returns true if the chart options are set to throw chart exceptions.
        /// </summary>
        public bool ThrowChartErrorsEnabled {
            get { return m_throwChartErrorsEnabled; }
        }

        /// <summary>
        /// Returns true if deployment key has been changed.
        /// </summary>
        public bool DeploymentKeyChanged {
            get { return m_deploymentKeyChanged; }
        }

        /// <summary>
        /// True if a Debugger object has been attached to the currently running process that this Chart is in.
        /// </summary>
        public bool DebuggerAttached {
            get { return m_debuggerAttached; }
        }

        /// <summary>
        /// True if the chart is DPI aware.
        /// </summary>
        public bool IsDPIAware {
            get { return m_isDPIAware; }
        }

        /// <summary>
        /// Rendering options that are currently used with this Chart instance.
        /// </summary>
        public Views.RenderOptionsCommon RenderOptions {
            get { return m_renderOptions; }
        }

        /// <summary>
        /// Information about the render device.
        /// </summary>
        public RenderDeviceInfo RenderDevice {
            get { return m_renderDevice; }
        }

        /// <summary>
        /// One EngineInitResult includes information about different levels of chart initialization.
        /// </summary>
        public List<EngineInitResult> EngineInitResults {
            get { return m_engineInitResults; }
        }

        /// <summary>
        /// True when the pixel alignment offset is final.
        /// </summary>
        public bool PixelAlignmentOffsetIsFinal {
            get { return m_pixelAlignmentOffsetIsFinal; }
        }

        /// <summary>
        /// Pixel alignment offset of the chart origin.
        /// </summary>
        public PointFloat PixelAlignmentOffset {
            get { return m_pixelAlignmentOffset; }
        }

        /// <summary>
        /// True when pixel alignment is turned on.
        /// </summary>
        public bool IsPixelAlignmentOn {
            get { return m_isPixelAlignmentOn; }
        }

        /// <summary>
        /// True when PixelAlignment is running fine.
        /// </summary>
        public bool IsPixelAlignmentOK {
            get { return m_isPixelAlignmentOK; }
        }

        /// <summary>
        /// The position of this chart in monitor screen coordinates.
        /// </summary>
        public PointDouble ChartScreenPosition {
            get { return m_chartScreenPosition; }
        }

        /// <summary>
        /// Width of the Chart control in DPI independent pixels.
        /// </summary>
        public double ChartWidth {
            get { return m_chartWidth; }
        }

        /// <summary>
        /// Height of the Chart control in DPI independent pixels.
        /// </summary>
        public double ChartHeight {
            get { return m_chartHeight; }
        }

        /// <summary>
        /// Active view is the current chart type in use.
        /// </summary>
        public ActiveView ActiveView {
            get { return m_ActiveView; }
        }


        /// <summary>
        /// Gathers and stores information about various aspects of the chart.
        /// </summary>
        /// <param name="chart">The Chart object that is to be analyzed.</param>
        public void GatherChartInfo(LightningChartUltimate chart) {
            m_createdCount = LightningChartUltimate.GetCreatedChartCount();
            m_aliveCount = LightningChartUltimate.GetTotalChartCount();
            m_disposedCount = LightningChartUltimate.GetDisposedChartCount();
            // Stored for completeness only. The UndisposedCount property recomputes the same
            // difference rather than reading this field.
            m_undisposedCount = CreatedCount - AliveCount - DisposedCount;

            m_debuggerAttached = System.Diagnostics.Debugger.IsAttached;
            m_isDPIAware = DpiHelper.IsDPIAware();

            m_deploymentKeyChanged = LightningChartUltimate.DeploymentKeyChanged();

            if (chart != null) {
                m_id = chart.UniqueId;
                string unusedText;
                // Only the first version output is kept; the second out value is discarded.
                chart.GetVersion(out m_version, out unusedText);
                m_licenseStatus = chart.GetLicenseStatus();
                m_nagText = chart.GetNagText();
                // A failure getting the render device is recorded as a device with Created set to
                // false, so callers can tell it failed instead of getting null.
                try {
                    m_renderDevice = chart.GetRenderDeviceInfo();
                } catch {
                    m_renderDevice = new RenderDeviceInfo() { Created = false }; 
                }

                m_engineInitResults = chart.GetLastEngineInitResults();
                m_renderOptions = chart.m_renderOptions;
                
                m_lastErrorHandled = chart.GetLastErrorHandled();
                m_throwChartErrorsEnabled = chart.m_chartOptions.ThrowChartExceptions;
                m_ActiveView = chart.m_chartType;
                // ActualWidth and ActualHeight are zero until the chart has been laid out.
                m_chartWidth = chart.ActualWidth;
                m_chartHeight = chart.ActualHeight;

                // PointToScreen needs the chart to be connected to a presentation source. An
                // exception from it propagates out of this method and leaves the later pixel
                // alignment fields unset.
                System.Windows.Point AStartPoint_0_0 = chart.PointToScreen(new System.Windows.Point(0, 0));
                m_chartScreenPosition = new PointDouble(AStartPoint_0_0.X, AStartPoint_0_0.Y);

                m_isPixelAlignmentOn = chart.IsPixelAlignmentOn();
                m_isPixelAlignmentOK = chart.IsPixelAlignmentOK();
                m_pixelAlignmentOffsetIsFinal = chart.IsPixelAlignmentOffsetFinal();
                m_pixelAlignmentOffset = chart.PixelAlignmentOffset();
            }
        }

        public override string ToString() {
            string toString = System.Environment.NewLine + EncodedStrings.Get(67493);
            toString = ChartTools.LB(toString, this);
            return toString;
        }
    }
}
