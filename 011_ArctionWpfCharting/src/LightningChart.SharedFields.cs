// The chart's fields that LightningChart.Fields.cs does not hold yet: the obfuscated ones of 011 (five lower-case
// letters) and 025 (one to three capitals) and the remaining m_* fields, written from their uses in the other parts of
// this class. Where 011 and 025 name the same state differently (the chart size, the margins, the axis lists kept over a
// layout pass, the timers), the second name is a property over the first field, so both halves read one value.
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Constants and shared values

        /// <summary>Licence total that stops drawing the chart content (the Windows paint message number).</summary>
        internal const int WM_PAINT = 0x000F;

        /// <summary>Alpha of a hidden (dimmed) map item highlight (the Windows hide-window flag).</summary>
        internal const int SWP_HIDEWINDOW = 0x0080;

        /// <summary>Screen coordinates are clamped into this range before they reach the engine.</summary>
        internal const float MIN_COORDINATE_ON_CLIP = -1000000f;
        internal const float MAX_COORDINATE_ON_CLIP = 1000000f;

        /// <summary>Angles closer than this (radians) to a full turn count as no rotation.</summary>
        internal const double FO = 1e-6;

        /// <summary>Indexes of licensed features in the licence's feature numbers.</summary>
        internal const int FeatureNumberViewSmith = 18;
        internal const int FeatureIndexSmith = 18;
        internal const int FeatureNumberViewPie3D = 19;
        internal const int FeatureIndexPie3D = 19;
        internal const int FeatureNumberTraderPro = 22;

        /// <summary>Render and transform states 025 names by constant.</summary>
        internal const RenderState SO = RenderState.DestinationBlend;
        internal const RenderState TO = RenderState.CullMode;
        internal const RenderState NO = RenderState.AlphaBlendEnable;
        internal const TransformState PQ = TransformState.World;

        /// <summary>The engine message that reports running out of (video) memory.</summary>
        internal const EngineMessageType ZQ = EngineMessageType.ResourceHandlingError;

        /// <summary>The highlight colour of highlighted items (011 wteew, 025 UR).</summary>
        internal ColorRD wteew = DefaultColors.Highlight;

        internal ColorRD UR
        {
            get { return wteew; }
            set { wteew = value; }
        }

        /// <summary>The colours of the spectrum palette, red to violet.</summary>
        internal static readonly ColorRD[] ColorSpectrumArray = new ColorRD[]
        {
            ColorRD.FromArgb(255, 255, 0, 0), ColorRD.FromArgb(255, 255, 255, 0), ColorRD.FromArgb(255, 0, 255, 0),
            ColorRD.FromArgb(255, 0, 255, 255), ColorRD.FromArgb(255, 0, 0, 255), ColorRD.FromArgb(255, 255, 0, 255),
        };

        #endregion

        #region Fields

        internal bool _bIsRendererPreProcessPassNeeded;
        internal Arction.RenderingEngine.DrawData _stencilMaskGeneral;
        internal Queue<NotificationEventArgs> _userEventRegister = new Queue<NotificationEventArgs>();
        internal System.Windows.Controls.Panel AALControlContainer;
        internal AnnotationXY annotationForMovedHit;
        internal LightningChart.ZC AS;
        internal System.Drawing.Printing.PageSettings AT;
        internal List<A.XI> AU = new List<A.XI>();
        internal static int AW;
        internal float axisSegLeft;
        internal float axisSegRight;
        internal float axisSegTopEdge;
        internal List<TextShadow> AZ = new List<TextShadow>();
        internal A.NC BS;
        internal System.Drawing.Printing.PageSettings BT;
        internal static int BW;
        internal List<int> BZ = new List<int>();
        // The frame's size under the Y axes' drawing's names.
        internal float chartPanelHeight { get { return wtefq; } }
        internal float chartPanelWidth { get { return wtefr; } }
        internal int CR;
        internal System.Drawing.Graphics CS;
        internal object CU;
        internal bool CV;
        internal static int CW;
        internal List<Arction.RenderingEngine.DrawData> CZ = new List<Arction.RenderingEngine.DrawData>();
        internal object DBB;
        internal int DR;
        internal System.Windows.Threading.DispatcherTimer DS;
        internal List<Arction.Wpf.Charting.Maps.MapItemTitle> DZ = new List<Arction.Wpf.Charting.Maps.MapItemTitle>();
        internal int EAB { get { return m_nAxisCount; } }
        internal object EBB;
        internal Fill ES;
        internal System.Drawing.Printing.PrinterSettings ET;
        internal Arction.RenderingDefinitions.MessageSeverity EV;
        internal System.Action EW;
        internal List<AnnotationXY> EZ = new List<AnnotationXY>();
        internal float[] FAB { get { return m_axisTopPositions; } }
        internal System.Windows.SizeChangedInfo FBB;
        internal int fotPaint;
        internal Fill FS;
        internal object FT;
        internal MessageType FV;
        internal Arction.RenderingEngine.DrawData FZ;
        internal bool GAB;
        internal System.Drawing.RectangleF GDIRectFEmpty;
        internal Fill GS;
        internal System.Drawing.Rectangle GT;
        internal object GV;
        internal AfterRenderingEventHandler GY;
        internal Arction.RenderingEngine.DrawData GZ;
        /// <summary>The blink highlight colour of Y axis nibs, polygons, sectors and map items (wteew).</summary>
        internal Arction.RenderingDefinitions.ColorRD highlightColor { get { return wteew; } }
        internal int highlightRequest;
        internal int HR;
        internal System.IDisposable HT;
        internal string HV;
        internal object HX;
        internal BeforeRenderingEventHandler HY;
        internal List<System.Drawing.RectangleF> HZ = new List<System.Drawing.RectangleF>();
        internal List<AxisY> IAB { get { return m_visibleYAxes; } set { m_visibleYAxes = value; } }
        internal int IS;
        internal string IT;
        internal string IV;
        internal System.Windows.Input.MouseButtonEventHandler IY;
        internal List<object> IZ = new List<object>();
        internal List<object> JAB = new List<object>();
        internal string JT;
        internal bool JU;
        internal System.DateTime JV;
        internal List<EngineInitResult> JW = new List<EngineInitResult>();
        internal List<AnnotationXY> JZ = new List<AnnotationXY>();
        internal int KAB { get { return m_visibleYAxisCount; } }
        internal System.IntPtr KR;
        internal int KT;
        internal bool KV;
        internal List<object> KZ = new List<object>();
        internal float[] listYAxesPosX { get { return m_yAxisPositions; } }
        // 025's name of the spectrum colours (the FromSurfacePoints legend scale and wireframe steps).
        internal static readonly System.Drawing.Color[] LR = System.Array.ConvertAll(ColorSpectrumArray, color => (System.Drawing.Color)color);
        // The frame's size and graph margins as they were before the per-axis drawing (025's RenderGDI: m_nPreviousRender*, m_iPreviousRenderMargin*).
        internal int LS { get { return m_nPreviousRenderHeight; } set { m_nPreviousRenderHeight = value; } }
        internal bool LT;
        internal bool LV;
        internal object lvgvj;
        internal object lvgvk;
        /// <summary>The legend box arranger (025 creates it as A.HK; 011 names it wteku).</summary>
        internal global::A.HK LX;
        internal List<AnnotationXY> LZ = new List<AnnotationXY>();
        /// <summary>025's name of the AfterRendering handlers (kept in GY).</summary>
        internal AfterRenderingEventHandler m_actionEventAfterRenderingXaml
        {
            get { return GY; }
            set { GY = value; }
        }
        /// <summary>011's name of the AfterRendering handlers (025 keeps them in GY).</summary>
        internal AfterRenderingEventHandler m_afterRendering
        {
            get { return GY; }
            set { GY = value; }
        }

        /// <summary>011's and 025's names of the BeforeRendering handlers (kept in HY).</summary>
        internal BeforeRenderingEventHandler m_beforeRendering
        {
            get { return HY; }
            set { HY = value; }
        }

        internal BeforeRenderingEventHandler m_actionEventRendering
        {
            get { return HY; }
            set { HY = value; }
        }
        internal List<float> m_arrayAutomaticAxisPosition = new List<float>();
        internal List<AxisY> m_arrayYAxes = new List<AxisY>();
        internal bool m_captureSaveResult;
        internal object m_chartStatus;
        internal object m_CheckMaxEndPointLabel;
        internal object m_CheckMinEndPointLabel;
        internal ErrorType m_enumTimeredErrorType;
        internal FrameCapture m_frameCapture;
        internal System.Action m_frameDoneCallback;
        internal fxpqq m_gdiExportRenderer;
        internal Arction.RenderingDefinitions.PixelFormat m_lastOutputStreamFormat;
        internal LCURenderRequestDelayMethod m_LcuRenderRequestDelayMethod;
        /// <summary>The space the legend boxes take on each side of the graph (none while null).</summary>
        internal System.Drawing.Printing.Margins m_legendBoxSpacing;
        internal object m_marginLayoutOptions;
        internal System.Drawing.Graphics m_measureGraphics;
        /// <summary>025's name of the queue of event raises made while a frame is drawn (_userEventRegister).</summary>
        internal Queue<NotificationEventArgs> m_queueBuffer { get { return _userEventRegister; } }
        internal System.Windows.Threading.DispatcherTimer m_refTimeIdle;
        internal System.Windows.Threading.DispatcherTimer m_refTimerError;
        internal System.Windows.Threading.DispatcherTimer m_refTimerInitDelayed;
        internal RenderDelayMode m_renderDelayMode;
        internal RenderingSource m_renderDestination;
        /// <summary>The WPF image the engine draws into (011's and 025's names; created by CreateWPFImage).</summary>
        internal object m_renderImage
        {
            get { return m_d3dImage; }
        }

        internal object m_renderResources
        {
            get { return m_d3dImage; }
        }
        internal LCURenderRequestDelayMethod m_restrictedRenderRequestDelayMethod;
        internal System.Diagnostics.Stopwatch m_stopWatchSaveFrameTimeLimiter;
        internal List<AlignmentVertical> m_tempAxisAlignments = new List<AlignmentVertical>();
        internal List<XAxisTitleAlignmentVertical> m_tempAxisTitleAlignments = new List<XAxisTitleAlignmentVertical>();
        internal List<XAxisTitleAlignmentVertical> m_tempAxisUnitsAlignments = new List<XAxisTitleAlignmentVertical>();
        internal List<Alignment> m_tempMajorTickAlignments = new List<Alignment>();
        internal List<Alignment> m_tempMinorTickAlignments = new List<Alignment>();
        // 025's mouse move, up and leave steps hand the shown view its events through m_tooltip (down and click go
        // to the view by chart type; 012's twin hands move and up to the active view).
        internal Views.ViewBase m_tooltip { get { return m_viewMainEmulated; } }
        internal RenderDelayMode m_trialDelayMode;
        internal object m_userCaptureArgs;
        internal object m_userCaptureExecutor;
        internal object m_userCaptureFormat;
        internal int m_userCaptureId;
        internal object m_userCaptureMethod;
        internal object m_userCaptureOptions;
        internal object m_userCaptureState;
        internal System.Windows.Threading.DispatcherTimer m_watchDogConfigureControl;
        internal bool MAB;
        internal View3DBase MR;
        internal int MS { get { return m_nPreviousRenderWidth; } set { m_nPreviousRenderWidth = value; } }
        internal LightningChart.FD MU;
        internal bool MV;
        internal bool MY;
        internal List<object> MZ = new List<object>();
        internal int NAB;
        /// <summary>The view shown (set by MUC as m_viewMainEmulated).</summary>
        internal ViewBase NR
        {
            get { return m_viewMainEmulated; }
            set { m_viewMainEmulated = value; }
        }
        internal int NS { get { return m_iPreviousRenderMarginLeft; } set { m_iPreviousRenderMarginLeft = value; } }
        internal object NU = new object();
        internal int NV;
        internal long NX;
        internal float NY;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> NZ = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<string> OAB = new List<string>();
        /// <summary>
        /// Alpha of highlight overlays: a highlighted sector's highlight colour over its fill (as annotations' overlay, 100)
        /// and the blinking controller's outline, text and axis colours.
        /// </summary>
        internal int OQ = 100;
        internal bool OR;
        internal bool OU;
        internal Arction.RenderingDefinitions.RendererDeviceType OV;
        internal bool OX;
        internal Arction.RenderingEngine.DrawData OY;
        internal int phaseHeight;
        internal int phaseWidth;
        internal bool PR;
        internal int PS { get { return m_iPreviousRenderMarginRight; } set { m_iPreviousRenderMarginRight = value; } }
        internal object ps;
        internal global::A.GH PT;
        internal bool PU;
        internal int PW;
        internal System.Diagnostics.Stopwatch PX;
        internal Arction.RenderingDefinitions.PointFloat PY;
        internal AnnotationXY PZ;
        internal A.TC QAB;
        internal bool QR;
        internal int QS;
        internal LightningChartPrintableMessageBase QT;
        internal bool QU;
        internal System.Threading.ManualResetEvent QX;
        internal float QY;
        internal int RR;
        internal int RS;
        internal LightningChartPrintableMessageBase RT;
        internal LightningChart.GD RU;
        internal System.Lazy<uint> RV;
        internal int RW;
        internal A.QC SAB;
        internal LightningChartPrintableMessageBase ST;
        internal Arction.RenderingDefinitions.ColorRD SU;
        internal object SW;
        internal double SY;
        internal System.Windows.Interop.D3DImage TAB;
        internal PointFloat[] TOUCH_POINTS = new PointFloat[2];
        internal PointFloat[] TOUCH_POINTS_DOUBLE = new PointFloat[2];
        internal PointFloat[] TOUCH_POINTS_DOUBLE_TRACK = new PointFloat[2];
        internal bool TR;
        internal LightningChartPrintableMessageBase TT;
        internal bool TU;
        internal object TW;
        internal double TY;
        internal System.Windows.Controls.Image UAB;
        internal bool UU;
        internal int UV;
        internal object UW;
        internal System.Windows.Controls.Canvas VAB { get { return m_canvasControl; } set { m_canvasControl = value; } }
        internal int VQ;
        internal System.Drawing.Color VR;
        internal int VV;
        internal bool VY;
        internal List<object> VZ = new List<object>();
        internal System.Drawing.Color WR;
        internal View3DBase wteem;
        internal bool wteev;
        internal Arction.RenderingDefinitions.ColorRD wteex;
        internal Arction.RenderingDefinitions.ColorRD wteey;
        internal fxpkg wtefe;
        internal System.Drawing.Printing.PageSettings wtefh;
        /// <summary>The highlight fill of map items (011's name of GS, made by DAD).</summary>
        internal Fill wtefk { get { return GS; } set { GS = value; } }
        internal int wtefo;
        internal bool wtefp;
        internal int wtefq;
        internal int wtefr;
        internal int wtefs { get { return m_nPreviousRenderHeight; } set { m_nPreviousRenderHeight = value; } }
        internal int wteft { get { return m_nPreviousRenderWidth; } set { m_nPreviousRenderWidth = value; } }
        internal int wtefu { get { return m_iPreviousRenderMarginLeft; } set { m_iPreviousRenderMarginLeft = value; } }
        internal int wtefv { get { return m_iPreviousRenderMarginRight; } set { m_iPreviousRenderMarginRight = value; } }
        internal int wtefw;
        internal int wtefx;
        internal int wtefz;
        internal int wtega;
        /// <summary>011's name of the queue of event raises made while a frame is drawn (_userEventRegister).</summary>
        internal Queue<NotificationEventArgs> wtegd
        {
            get { return _userEventRegister; }
        }
        internal Arction.RenderingDefinitions.RectangleRD wtegj;
        internal int wtegn;
        internal object wtegp;
        internal global::A.GH wtegs;
        internal Arction.RenderingDefinitions.RectangleRD wtehi;
        internal string wtehl;
        internal Arction.RenderingDefinitions.SharedFont wtehm;
        internal string wteho;
        internal bool wtehu;
        internal mvkdr wtehx;
        internal object wtehy = new object();
        internal mvkds wteie;
        internal Arction.RenderingDefinitions.ColorRD wteif;
        internal float wteik;
        internal int wteja;
        internal bool wtejd;
        internal global::A.HK wteku { get { return LX; } }
        internal bool wtekv;
        internal bool wtelq;
        internal Arction.RenderingDefinitions.RectangleRD wtelr;
        internal Arction.RenderingDefinitions.RectangleRD wtels;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> wtelt = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> wtelu = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal object wtelv;
        internal Arction.RenderingEngine.DrawData wtelx;
        internal PointFloat wtely;
        internal float wtelz;
        internal double wtema;
        internal double wtemb;
        internal bool wtemd;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> wteme = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.RectangleRD> wtemf = new List<Arction.RenderingDefinitions.RectangleRD>();
        internal List<double> wtemg = new List<double>();
        /// <summary>The map labels' shadows, parallel to wteme (one per label).</summary>
        internal List<TextShadow> wtemh = new List<TextShadow>();
        /// <summary>The city titles of the map, in the order their labels were made.</summary>
        internal List<Maps.MapItemTitle> wtemk = new List<Maps.MapItemTitle>();
        internal List<int> wtemi = new List<int>();
        internal List<Arction.RenderingEngine.DrawData> wtemj = new List<Arction.RenderingEngine.DrawData>();
        internal Arction.RenderingEngine.DrawData wtemm;
        internal Arction.RenderingEngine.DrawData wtemn;
        internal AnnotationXY wtemw;
        // The graph margins of the frame (UpdateViewXYAxisLayout writes them as m_marginLeft...; 025: QZ, RZ, SZ, TZ).
        internal int wtemx { get { return m_marginLeft; } set { m_marginLeft = value; } }
        internal int wtemy { get { return m_marginTop; } set { m_marginTop = value; } }
        internal int wtemz { get { return m_marginRight; } set { m_marginRight = value; } }
        internal int wtena { get { return m_marginBottom; } set { m_marginBottom = value; } }
        // The laid-out visible X axes (count, top positions) and Y axes (list, count, X positions) under 011's and 025's names.
        internal int wtenj { get { return m_nAxisCount; } }
        internal float[] wtenk { get { return m_axisTopPositions; } }
        internal bool wtenl;
        internal float wtenm;
        internal List<AxisY> wtenn { get { return m_visibleYAxes; } }
        internal int wtenp { get { return m_visibleYAxisCount; } }
        internal float[] wtenq { get { return m_yAxisPositions; } }
        internal bool wtenr;
        internal Arction.RenderingDefinitions.MultiSeriesCommonProperties wtent;
        internal List<string> wtenu = new List<string>();
        internal Arction.RenderingDefinitions.RectangleRD wtenv;
        internal fxpqq wtenx;
        internal fxpqn wtenz;
        internal fxpqn wteoa;
        internal Arction.RenderingDefinitions.RectangleRD wteob;
        internal bool WU;
        /// <summary>A blinking highlighted sector's overlay colour: the chart's highlight colour (UR).</summary>
        internal System.Drawing.Color XR
        {
            get { return UR; }
        }
        internal System.Collections.Generic.List<global::A.YG> XS = new System.Collections.Generic.List<global::A.YG>();
        internal List<AxisY> YAxes { get { return m_visibleYAxes; } }
        internal int yAxesCount { get { return m_visibleYAxisCount; } }
        internal System.Drawing.Color YR;
        internal string YS;
        internal float YU;
        internal List<System.Drawing.RectangleF> YY = new List<System.Drawing.RectangleF>();
        internal Arction.RenderingEngine.DrawData ZR;
        private AD ZS;
        internal System.Windows.Media.Visual ZT;
        internal bool ZU;
        internal System.Drawing.Graphics ZX;
        internal List<double> ZY = new List<double>();
        internal List<XAxisTitleAlignmentVertical> AAB
        {
            get { return m_tempAxisUnitsAlignments; }
            set { m_tempAxisUnitsAlignments = value; }
        }
        internal List<AlignmentVertical> BAB
        {
            get { return m_tempAxisAlignments; }
            set { m_tempAxisAlignments = value; }
        }
        internal List<Alignment> CAB
        {
            get { return m_tempMajorTickAlignments; }
            set { m_tempMajorTickAlignments = value; }
        }
        internal List<Alignment> DAB
        {
            get { return m_tempMinorTickAlignments; }
            set { m_tempMinorTickAlignments = value; }
        }
        internal DispatcherTimer ER
        {
            get { return m_timerOwnerChartSetter; }
            set { m_timerOwnerChartSetter = value; }
        }
        internal System.Windows.Interop.HwndSource GBB
        {
            get { return m_hwndSourceDispose; }
            set { m_hwndSourceDispose = value; }
        }
        internal HwndSourceHook HBB
        {
            get { return m_hwndSourceHook; }
            set { m_hwndSourceHook = value; }
        }
        internal int JS
        {
            get { return wtefq; }
            set { wtefq = value; }
        }
        internal int KS
        {
            get { return wtefr; }
            set { wtefr = value; }
        }
        internal DispatcherTimer MT
        {
            get { return m_timerRenderDeviceRecreater; }
            set { m_timerRenderDeviceRecreater = value; }
        }
        internal DispatcherTimer NT
        {
            get { return m_timerResizeUpdate; }
            set { m_timerResizeUpdate = value; }
        }
        internal DispatcherTimer OT
        {
            get { return m_timerErrorPending; }
            set { m_timerErrorPending = value; }
        }
        internal int QZ
        {
            get { return wtemx; }
            set { wtemx = value; }
        }
        internal int RZ
        {
            get { return wtemy; }
            set { wtemy = value; }
        }
        internal int SZ
        {
            get { return wtemz; }
            set { wtemz = value; }
        }
        internal int TS
        {
            get { return wtefz; }
            set { wtefz = value; }
        }
        internal int TZ
        {
            get { return wtena; }
            set { wtena = value; }
        }
        internal int US
        {
            get { return wtega; }
            set { wtega = value; }
        }
        internal List<AxisX> UZ
        {
            get { return m_tempXAxisList; }
            set { m_tempXAxisList = value; }
        }
        internal List<AxisX> wtenb
        {
            get { return m_tempXAxisList; }
            set { m_tempXAxisList = value; }
        }
        internal List<Alignment> wtend
        {
            get { return m_tempAxisLabelsPositions; }
            set { m_tempAxisLabelsPositions = value; }
        }
        internal List<XAxisTitleAlignmentVertical> wtene
        {
            get { return m_tempAxisTitleAlignments; }
            set { m_tempAxisTitleAlignments = value; }
        }
        internal List<XAxisTitleAlignmentVertical> wtenf
        {
            get { return m_tempAxisUnitsAlignments; }
            set { m_tempAxisUnitsAlignments = value; }
        }
        internal List<AlignmentVertical> wteng
        {
            get { return m_tempAxisAlignments; }
            set { m_tempAxisAlignments = value; }
        }
        internal List<Alignment> wtenh
        {
            get { return m_tempMajorTickAlignments; }
            set { m_tempMajorTickAlignments = value; }
        }
        internal List<Alignment> wteni
        {
            get { return m_tempMinorTickAlignments; }
            set { m_tempMinorTickAlignments = value; }
        }
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> WY
        {
            get { return wteme; }
            set { wteme = value; }
        }
        internal List<Alignment> WZ
        {
            get { return m_tempAxisLabelsPositions; }
            set { m_tempAxisLabelsPositions = value; }
        }
        internal float XU
        {
            get { return wteik; }
            set { wteik = value; }
        }
        internal List<XAxisTitleAlignmentVertical> ZZ
        {
            get { return m_tempAxisTitleAlignments; }
            set { m_tempAxisTitleAlignments = value; }
        }
        #endregion
    }
}
