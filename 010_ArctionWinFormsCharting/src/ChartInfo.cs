using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Snapshot of chart counts, license, rendering and screen state for an error report. The
    /// static counts are always gathered. Per-chart fields are filled only when a chart is passed.
    /// </summary>
    public struct ChartInfo
    {
        #region Public methods, constructors and operators/type conversions.

        /// <summary>
        /// Get chart statistics.
        /// </summary>
        public void GatherChartInfo(LightningChartUltimate chart)
        {
            // The three counts are read one after another rather than as one step, so the
            // difference below mixes readings taken at slightly different moments.
            createdCount = LightningChartUltimate.HKC();
            aliveCount = LightningChartUltimate.GetTotalChartCount();
            disposedCount = LightningChartUltimate.GKC();
            // Undisposed means created minus alive minus disposed, so 10 created, 3 alive and 6
            // disposed gives 1.
            undisposedCount = CreatedCount - AliveCount - DisposedCount;
            debuggerAttached = Debugger.IsAttached;
            isDPIAware = DpiHelper.T();
            deploymentKeyChanged = LightningChartUltimate.ARC();

            // With a null chart every per-chart field keeps its default of zero, null or false.
            if (chart != null)//---This may be null in some occasions even if the chart has been initialized.
            {
                id = chart.KJ;
                string versionDate;
                chart.GetVersion(out version, out versionDate);
                licenseStatus = chart.BRC();
                nagText = chart.CRC();

                //---This may sometimes fail but we have to be able to gather the information within this lock.
                try
                {
                    // If reading device info throws, the fallback has Created set to false, so the
                    // rest of the report can still be gathered.
                    renderDevice = chart.GetRenderDeviceInfo();
                }
                catch
                {
                    //---Could not obtain device info -> fake with not init.
                    renderDevice = new RenderDeviceInfo() { Created = false };
                }
                engineInitResults = chart.GetLastEngineInitResults();

                renderOptions = chart.m_renderOptions;
                lastErrorHandled = chart.NPC();
                throwChartErrorsEnabled = chart.m_chartOptions.ThrowChartExceptions;
                activeView = chart.m_chartType;

                chartWidth = chart.Width;
                chartHeight = chart.Height;

                // Screen coordinates of the control's client-area origin, stored as doubles.
                System.Drawing.Point chartWindowPosition = chart.PointToScreen(System.Drawing.Point.Empty);
                chartScreenPosition = new PointDouble(chartWindowPosition.X, chartWindowPosition.Y);
            }


        }

        /// <summary>
        /// Convert to string for storing into file.
        /// </summary>
        /// <returns>Chart information as string.</returns>
        public override string ToString()
        {
            return ChartTools.KB(Environment.NewLine + A.HM.C(33547), this);
        }

        #endregion

        #region Public fields

        private int createdCount;
        /// <summary>
        /// How many LightningChartUltimate instances have been created.
        /// </summary>
        public int CreatedCount { get { return createdCount; } }

        private int aliveCount;
        /// <summary>
        /// How many LightningChartUltimate instances that are alive.
        /// </summary>
        public int AliveCount { get { return aliveCount; } }

        private int disposedCount;
        /// <summary>
        /// How many LightningChartUltimate instances that have been disposed.
        /// </summary>
        public int DisposedCount { get { return disposedCount; } }

        /// <summary>
        /// Calculated from the three counts each time it is read, so 10, 3 and 6 give 1.
        /// </summary>
        private int undisposedCount;
        /// <summary>
        /// How many LightningChartUltimate instances that are not disposed correctly.
        /// </summary>
        public int UndisposedCount { get { return createdCount - aliveCount - disposedCount; } }

        int id;
        /// <summary>
        /// Unique instance id for this LightningChartUltimate instance.
        /// </summary>
        public int Id { get { return id; } }

        int licenseStatus;
        /// <summary>
        /// Level of licensing (1/2). Below zero is considered as fatal.
        /// </summary>
        public int LicenseStatus { get { return licenseStatus; } }


        string version;
        /// <summary>
        /// LightningChart version.
        /// </summary>
        public string Version { get { return version; } }


        string nagText;
        /// <summary>
        /// Nag screen text due to general license issues.
        /// </summary>
        public string NagText { get { return nagText; } }


        private bool lastErrorHandled;
        /// <summary>
        /// True if the last ChartMessage has been handled.
        /// </summary>
        public bool LastErrorHandled
        {
            get
            {
                return lastErrorHandled;
            }
        }

        private bool throwChartErrorsEnabled;
        /// <summary>
        /// Is the ThrowChartException enabled?
        /// </summary>
        public bool ThrowChartErrorsEnabled
        {
            get
            {
                return throwChartErrorsEnabled;
            }
        }

        bool deploymentKeyChanged;
        /// <summary>
        /// Has deployment key been changed?
        /// </summary>
        public bool DeploymentKeyChanged { get { return deploymentKeyChanged; } }

        bool debuggerAttached;
        /// <summary>
        /// Is debugger attached?
        /// </summary>
        public bool DebuggerAttached { get { return debuggerAttached; } }

        private bool isDPIAware;
        /// <summary>
        /// Is high DPI screen detection enabled.
        /// </summary>
        public bool IsDPIAware
        {
            get
            {
                return isDPIAware;
            }
        }

        private RenderOptionsCommon renderOptions;
        /// <summary>
        /// Rendering options.
        /// </summary>
        public RenderOptionsCommon RenderOptions
        {
            get
            {
                return renderOptions;
            }
        }

        private RenderDeviceInfo renderDevice;
        /// <summary>
        /// Rendering device information.
        /// </summary>
        public RenderDeviceInfo RenderDevice
        {
            get
            {
                return renderDevice;
            }
        }

        private List<EngineInitResult> engineInitResults;
        /// <summary>
        /// Information on attempt to create rendering sruface and initializing rendering engine.
        /// </summary>
        public List<EngineInitResult> EngineInitResults
        {
            get
            {
                return engineInitResults;
            }
        }

        private bool pixelAlignmentOffsetIsFinal;
        /// <summary>
        /// Is pixel alignment offset calculation finished/offset is no longer changing.
        /// </summary>
        public bool PixelAlignmentOffsetIsFinal
        {
            get
            {
                return pixelAlignmentOffsetIsFinal;
            }
        }

        private PointFloat pixelAlignmentOffset;
        /// <summary>
        /// Pixel alignment offset that has been used.
        /// </summary>
        public PointFloat PixelAlignmentOffset
        {
            get
            {
                return pixelAlignmentOffset;
            }
        }

        bool isPixelAlignmentOn;
        /// <summary>
        /// Is automatic pixel offset detection on?
        /// </summary>
        public bool IsPixelAlignmentOn
        {
            get
            {
                return isPixelAlignmentOn;
            }
        }

        private bool isPixelAlignmentOK;
        /// <summary>
        /// Is pixel alignment considered as satisfactory or not.
        /// </summary>
        public bool IsPixelAlignmentOK
        {
            get
            {
                return isPixelAlignmentOK;
            }
        }

        private PointDouble chartScreenPosition;
        /// <summary>
        /// Position of the top left corner of the LightningChartUltimate control in screen.
        /// </summary>
        public PointDouble ChartScreenPosition
        {
            get
            {
                return chartScreenPosition;
            }
        }

        private double chartWidth;
        /// <summary>
        /// Width of the chart.
        /// </summary>
        public double ChartWidth
        {
            get
            {
                return chartWidth;
            }
        }

        private double chartHeight;
        /// <summary>
        /// Height of the chart.
        /// </summary>
        public double ChartHeight
        {
            get
            {
                return chartHeight;
            }
        }

        private ActiveView activeView;
        /// <summary>
        /// Which View is active when the chart message happened?
        /// </summary>
        public ActiveView ActiveView
        {
            get
            {
                return activeView;
            }
        }

        #endregion
    }
}
