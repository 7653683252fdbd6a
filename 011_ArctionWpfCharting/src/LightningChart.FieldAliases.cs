// Written from their callers: the chart's state under the names other classes (and 011's own `this.` accesses) use for
// it. Where a name is another spelling of state the chart already keeps, it is a property over that state, so every
// caller reads and writes the same value.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Change notice depth (one counter under the callers' names)

        // The nesting counter of the children's change notices (m_iPauseInvalidateCounter, with 012's ACB and lock CBB,
        // in LightningChart.Fields.cs) under the other classes' names: the chart is redrawn when it is back to 0.
        internal int m_nInvalidateEnabled { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int m_inChildPropertyChanged { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int m_propertyChangeDepth { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int m_iLockRedraw { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int m_iUpdateLevel { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }
        internal int RefreshSuspendCount { get { return m_iPauseInvalidateCounter; } set { m_iPauseInvalidateCounter = value; } }

        /// <summary>The lock of the counter under the callers' names.</summary>
        internal object RefreshLock { get { return m_lockObjInvalidateCounter; } }
        internal object clockSynchronize { get { return m_lockObjInvalidateCounter; } }
        internal object m_propertyChangeLock { get { return m_lockObjInvalidateCounter; } set { } }



        #endregion

        #region Sizes (the render size in the callers' names)

        internal int WidthInt { get { return m_iWidth; } }
        internal int HeightInt { get { return m_iHeight; } }
        internal int RenderWidth { get { return m_iWidth; } }
        internal int RenderHeight { get { return m_iHeight; } }
        internal int PixelWidth { get { return m_iWidth; } }
        internal int PixelHeight { get { return m_iHeight; } }
        /// <summary>011's legend layout names of the chart's width and height.</summary>
        internal int mlayt { get { return wtefr; } }
        internal int mlays { get { return wtefq; } }
        /// <summary>Legend boxes laid out in this frame.</summary>
        internal int mlayr;

        /// <summary>The size at the last legend layout (WPF units).</summary>
        internal double m_dChartPreviousWidth;
        internal double m_dChartPreviousHeight;

        /// <summary>The size a previous frame was drawn at (011's names, set by the XY layout).</summary>
        internal int wteer;
        internal int wtees;

        /// <summary>025's name of the height stored when a print layout is applied.</summary>
        internal int SR;



        /// <summary>The pixel offset added to intensity grid cell edges.</summary>
        internal static float BV = 0f;

        /// <summary>The line scroll step of the axis labels in the 011 XY drawing.</summary>
        internal static double wteip = 0d;

        /// <summary>Height of the chart title area taken from the graph (025's name).</summary>
        internal float HAB;

        #endregion

        #region Mouse (the last position in the callers' names)

        internal int ms_iTmpMouseX { get { return m_iMouseX; } }
        internal int ms_iTmpMouseY { get { return m_iMouseY; } }
        /// <summary>The mouse Y of the last move (025's name used by annotations).</summary>
        internal float WAB { get { return m_iMouseY; } }



        /// <summary>The cursor shown when no item asks for another.</summary>
        internal Cursor m_cursorDefault { get { return m_savedMouseCursor; } set { m_savedMouseCursor = value; } }

        /// <summary>Repaint on every mouse move, or only when something moved.</summary>
        internal ForceRepaintOnMouseMoveMode ForceRepaintOnMouseMove;
        internal bool m_bTriggerOnMouseMoveNecessary;

        /// <summary>What the hardware acceleration call back is waiting for.</summary>
        internal enum HardwareAccelerationCallback
        {
            None = 0,
            Mouse = 1,
        }

        internal HardwareAccelerationCallback m_hwAccelerationCallback = HardwareAccelerationCallback.Mouse;

        #endregion

        #region Views and highlighting

        /// <summary>The shown view (set by MUC) under 011's and the printers' names.</summary>
        internal ViewBase wteen { get { return m_viewMainEmulated; } }
        internal ViewBase SurfaceSpace { get { return m_viewMainEmulated; } }
        internal ViewBase m_viewBase { get { return m_viewMainEmulated; } }
        internal ViewBase m_objView { get { return m_viewMainEmulated; } }


        /// <summary>The annotation that measures the view (the "surveyor"), when one is set.</summary>
        internal Annotations.AnnotationXY m_objUltimateSurveyor;


        /// <summary>The highlight colour (011's names).</summary>
        internal ColorRD m_csHighlightColor { get { return highlightColor; } }
        internal ColorRD wtefb { get { return highlightColor; } }
        internal ColorRD wteez { get { return highlightColor; } }
        internal ColorRD wtehn = ColorRD.White;

        /// <summary>The highlight fills of polygons and sectors (011's names of ES and FS, which the constructor makes).</summary>
        internal Fill wtefm { get { return ES; } set { ES = value; } }
        internal Fill wtefl { get { return FS; } set { FS = value; } }

        /// <summary>Counters of the mouse-over highlight and blinking.</summary>
        internal int m_iQualityMouseOver;
        internal int m_iBlinker { get { return m_iBlinkCounter; } set { m_iBlinkCounter = value; } }

        /// <summary>Synchronisation state of the map legend (0/1).</summary>
        internal int m_iSynchronize;


        /// <summary>The licence notice overlays (011's names).</summary>
        internal fxppg wtegt;
        internal fxppf wtegu;
        internal fxppj wtegv;
        internal fxpph wtegw;
        internal fxppk wtehf;
        /// <summary>Font of the debug text.</summary>
        internal SharedFont wtehk;

        /// <summary>The task that decides whether the hint is shown.</summary>
        internal System.Threading.Tasks.Task wtejz;

        /// <summary>Axes whose label texts are drawn in one batch (011 XY drawing) and their texts.</summary>
        internal List<Annotations.AnnotationXY> wteml = new List<Annotations.AnnotationXY>();
        internal List<BatchTextDrawItem> wtemu = new List<BatchTextDrawItem>();

        /// <summary>The GDI target of the current vector export (011's name), None outside an export.</summary>
        internal fxpqm wtenw
        {
            get
            {
                fxpqm settings = wtenx != null ? wtenx.Settings : null;
                if (settings == null)
                {
                    if (m_noGdiTarget == null)
                    {
                        m_noGdiTarget = new fxpqm(this, fxpkg.None, null);
                    }
                    settings = m_noGdiTarget;
                }
                return settings;
            }
        }

        fxpqm m_noGdiTarget;

        /// <summary>The Graphics of the GDI export in progress (011's names).</summary>
        internal System.Drawing.Graphics wteff { get { return ZX; } set { ZX = value; } }
        internal System.Drawing.Graphics PreviewGraphics { get { return ZX; } set { ZX = value; } }
        /// <summary>The SVG export keeps 3D views as bitmaps.</summary>
        internal bool wtehv;
        internal bool Use3D { get { return m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D; } }

        /// <summary>011's clip of the XY axis line drawing (used while the axis is laid out).</summary>
        internal bool wteij;
        internal float wteil = 1f;

        /// <summary>Design mode of the map tile layer (025's name).</summary>
        internal bool YAB { get { return System.ComponentModel.DesignerProperties.GetIsInDesignMode(this); } }

        #endregion

        #region Printing (the printers' names)

        internal System.Drawing.Graphics m_gUnderwayGraphics;
        internal System.Drawing.Printing.PrinterSettings m_printerSettings { get { return ET; } set { ET = value; } }
        internal System.Drawing.Printing.PageSettings m_printPageSettings { get { return AT; } set { AT = value; } }
        internal System.Drawing.Printing.PageSettings m_print_psPageSettings { get { return AT; } set { AT = value; } }
        internal System.Drawing.Graphics m_printGraphics { get { return ZX; } set { ZX = value; } }
        internal System.Drawing.Rectangle m_printRectangle;
        internal object m_renderOutput;
        internal int m_printQuality;
        internal bool m_printing;
        internal bool m_bPrintingMode;
        internal bool m_bPrintingNonRealTimeMode;
        internal GDIPreEnableStyle m_gTriggerDCRedir;
        internal RectangleRD m_rctTriggerOutptutRect;
        internal int m_renderSpeedWhenPrinting;
        internal int m_nInitializedDCWidth { get { return m_iWidth; } }
        internal int m_nInitializedDCHeight { get { return m_iHeight; } }
        internal bool m_font_forgdi;

        #endregion

        #region Palette colours of the dynamic themes

        internal static readonly PaletteStep FuchsiaRose = new PaletteStep(null, System.Windows.Media.Color.FromArgb(255, 199, 67, 117), 0);
        internal static readonly PaletteStep Amaranth = new PaletteStep(null, System.Windows.Media.Color.FromArgb(255, 229, 43, 80), 50);
        internal static readonly PaletteStep BrilliantRose = new PaletteStep(null, System.Windows.Media.Color.FromArgb(255, 255, 85, 163), 100);

        #endregion

        #region 011's state enumerations

        /// <summary>The state of the swapped-in rendering engine (wtehx under the wtehy lock).</summary>
        internal enum mvkdr
        {
            /// <summary>No swap pending.</summary>
            cjcjz = 0,
            /// <summary>The original engine has to be put back.</summary>
            cjckc = 1,
        }

        /// <summary>The run mode of the drawing (wteie).</summary>
        internal enum mvkds
        {
            /// <summary>Drawing (the series layers are rendered).</summary>
            vcdup = 0,
            /// <summary>The restore is queued; drawing of the layers stops until it has run.</summary>
            vcdus = 1,
        }

        /// <summary>025's map state (ABB of the chart): F = the change is not passed to the map's owner.</summary>
        internal enum VC
        {
            A = 0,
            F = 1,
        }

        #endregion
    
        #region Lists the drawing fills per frame

        /// <summary>Y axis grid strip rectangles (011's and 025's names).</summary>
        internal List<RectangleRD> yAxisGridStrips = new List<RectangleRD>();
        internal List<RectangleRD> wtemo = new List<RectangleRD>();
        internal List<RectangleRD> wtemp = new List<RectangleRD>();
        internal List<System.Drawing.RectangleF> listStripRects = new List<System.Drawing.RectangleF>();

        #endregion
    }
}
