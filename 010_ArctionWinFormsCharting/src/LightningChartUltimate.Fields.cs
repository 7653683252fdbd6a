using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using Arction.WinForms.Charting.Axes;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Forms;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Titles;
using A;
using Color = System.Drawing.Color;
using Matrix = SharpDX.Matrix;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's state: the fields its partial files use and the tree declares nowhere, written for this
    /// build from their uses (the renderer, the views, the title, the options, the licence object and flags,
    /// timers, counters and caches).
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>Measures a text in a font (as 004's LightningChartUltimate.DelegatesAndMapItems.cs declares it).</summary>
        internal delegate System.Drawing.Rectangle MeasureTextHandler(string str, Font font);

        /// <summary>Measures a text with the rendering engine (the shape of IRenderingEngine.MeasureString).</summary>
        internal delegate RectangleRD MeasureStringHandler(string text, SharedFont font);

        internal IRenderingEngine m_rd;
        internal Action MG;
        internal Action aj;
        internal DrawData ai;
        internal Rectangle MD;
        internal AL FN;
        internal string OD;
        internal int au;
        internal int at;
        internal int IM;
        internal int ar;
        internal int GM;
        internal int az;
        internal ZK ak;
        internal static object DL = new object();
        internal object BE = new object();
        internal Arction.RenderingEngineGDI.RenderingEngineGDI m_reGDI;
        internal GC SE;
        internal IRenderingEngine m_OrgEngine;
        internal System.Windows.Forms.Timer m_tDrawTimer;
        internal EventHandler<CustomDataEventArgs> m_OnAppMessage;
        internal float m_dpiScaleSystem;
        internal int m_iTotalChartCountOld;
        internal bool m_bHeadlessMode;
        internal ViewXY m_viewXY;
        internal A.FL GN;
        internal View3D m_view3D;
        internal ChartTitle m_title;
        internal ViewPie3D m_viewPie3D;
        internal ViewSmith m_viewSmith;
        internal ViewPolar m_viewPolar;
        internal View3DBase RB;
        internal RenderOptionsCommon m_renderOptions;
        internal Fill m_fillBackground;
        internal byte[] _featureNumbers;
        internal string FE;
        internal HC ZE;
        internal ChartOptions m_chartOptions;
        internal Color ad { get { return m_colorBlink; } set { m_colorBlink = value; } } // the blink colour the effect tick sets
        internal int VF;
        internal ViewBase m_ActiveViewObj;
        internal ViewBase SB;
        internal System.Timers.Timer m_sessionSwitchTimer;
        internal GJ XD;
        internal EJ YD;
        internal RendererDeviceType WF;
        internal RenderDeviceChangeState m_renderDeviceChanged;
        internal View3DBase m_viewRound;
        internal CustomLicense DJ;
        internal DJ VD;
        internal CJ WD;
        internal bool EL;
        internal System.Windows.Forms.Timer m_effectControllerTimer;
        internal bool m_bTriggerGDIRender;
        internal bool ac;
        internal float m_iDrawingAreaLeft { get { return GM; } }
        internal int ZD;
        internal static int m_iTotalChartCount;
        internal System.Windows.Forms.Timer m_downloadLicenceTimer;
        internal int m_iInternalBeginUpdateCount;
        internal static string BL;
        internal int DG;
        internal List<VerticalScrollBar> m_listVerticalScrollBars;
        internal List<Annotations.AnnotationXY> ZL = new List<Annotations.AnnotationXY>();
        internal List<Annotations.AnnotationXY> BM = new List<Annotations.AnnotationXY>();
        internal static TotalChartCountChangedEventHandler YK;
        internal AfterRenderingEventHandler ZK;
        internal BeforeRenderingEventHandler AL;
        internal int m_iIndendedNextTick;
        internal float FF;
        internal int TM;
        internal int ZM;
        internal bool ML;
        internal bool BN;
        internal object TE = new object();
        internal MultiTouchUpEventHandler IO;
        internal bool SF;
        internal List<EngineInitResult> CJ;
        internal object m_lockRenderDeviceClear = new object();
        internal bool m_bGdiActive;
        internal int m_iPublicBeginUpdateCount;
        internal Stopwatch m_stopwatchBeginUpdate;
        internal static bool CL;
        internal bool YF;
        internal bool m_bInDelayedDraw;
        internal bool EF;
        internal int m_iColorRenderDeviceClear;
        internal int FG;
        /// <summary>The scroll bar thumb's least length and the pause of a lost device (ms); 10, as 004 and the WPF build write them.</summary>
        internal int WG = 10;
        internal int m_iBlinkCounter;
        internal Color ae { get { return m_colorFlashA; } set { m_colorFlashA = value; } } // ae..ah: the effect tick's flash colours
        internal RectangleF GDIRectFEmpty;
        internal int LI = 2; // LI, MI, KI: the touch step's kinds down, up and move (the input flags it reads, 2, 4, 1)
        internal int MI = 4;
        internal string IE;
        internal bool TF;
        internal List<HorizontalScrollBar> m_listHorizontalScrollBars;
        internal Fill an;
        internal Fill ap;
        internal int JB;
        internal float m_dpiScale;
        internal Stopwatch m_timeElapsed;
        internal int m_nThreads;
        internal Fill m_enumGradientFillSolid;
        internal Fill m_filEffectDarkenGradientFillSolid;
        internal System.Windows.Forms.Timer m_scalingTimer;
        internal Color m_colorFlashA;
        internal Color m_colorFlashB;
        internal Color m_colorFlashC;
        internal Color m_colorFlashD;
        internal MeasureStringHandler m_measureStringMethod;
        internal bool m_bBeginUpdateWarningPosted;
        internal bool CE;
        internal int AE;
        internal bool m_bWaitingForFrame;
        internal bool UF;
        internal static int LG;
        internal int m_iEnabledDirectionalLightCount;
        internal int m_iEnabledPointLightCount;
        internal Matrix m_mtxIdentity { get { return Matrix.Identity; } }
        internal int YG;
        internal bool TB;
        internal MessageType NF;
        internal bool VM;
        internal float GF;
        internal int KI = 1;
        internal int QD;
        internal bool m_bDisposed;
        internal bool m_bDisposing;
        internal bool UB;
        internal Lazy<uint> ZF;
        internal static int m_iTotalChartInstances;
        internal float m_renderScalingRatio;
        internal bool m_bFirstRepaint;
        internal System.Windows.Forms.Timer m_tmRender;
        internal bool m_bTweakPresentsDisabled;
        internal RenderingDeviceState m_rdState;
        internal IntPtr m_hwndParent;
        internal Color m_colorBlink;
        internal Cursor m_cursorCustom;
        internal string DB;
        internal int DE;
        internal bool VE;
        internal Size m_lastOutputStreamSize;
        internal PixelFormat m_lastOutputStreamFormat;
        internal int m_blinkCounter;
        internal int HG;
        internal int m_iLastFrameTime;
        internal bool KF;
        internal int YI = 128; // the alpha of the highlight and blink colours: half see-through
        internal float WM;
        internal int SAxesYMultiCount { get { return ZM; } }
        internal float m_iYAxisHeight { get { return HM; } }
        internal int HM;
        internal MessageSeverity MF;
        internal object OF = new object();
        internal string PF;
        internal string QF;
        internal DateTime RF;
        internal bool XE;
        internal int IJ;
        internal bool YE;
        internal Color af { get { return m_colorFlashB; } set { m_colorFlashB = value; } }
        internal Color ag { get { return m_colorFlashC; } set { m_colorFlashC = value; } }
        internal Color ah { get { return m_colorFlashD; } set { m_colorFlashD = value; } }
        internal int WB;
        internal int XB;
        internal int bb;
        internal int bc;
        internal int bd;
        internal IntPtr ID;
        internal System.Drawing.Point JD;
        internal Random LD;
        internal string PD;
        internal Color HE;
        internal Color AF;
        internal PointFloat DF;
        internal bool IF;
        internal static float JF;
        internal float XF;
        internal float NG;
        internal float OG;
        internal float PG;
        internal float QG;
        internal int KJ;
        internal PointFloat[] MJ;
        internal PointFloat[] NJ;
        internal PointFloat[] OJ;
        internal double RJ;
        internal bool SJ;
        internal Stopwatch WJ;
        internal bool ZJ;
        internal bool DK;
        internal Stopwatch EK;
        internal TargetImageFormat TK;
        internal ClipboardImageFormat UK;
        internal SpinLock UE;
        internal static int m_iSupportedThreadCount;
        internal bool m_bIsWin7OS;
        internal EventHandler Chart_MouseEnter;
        internal EventHandler Chart_MouseLeave;
        internal ChartNativeWindow m_chartImplNativeWindow;
        internal System.Collections.Generic.List<BatchTextDrawItem> TextDrawItems;
        internal System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> m_map_TextLengthToArrays;
        internal int m_iRenderSuspendCount;
        internal long m_lBeginUpdateWarningTimeMs;
        internal ActiveView m_chartType;
        internal List<AxisY> XM = new List<AxisY>();
        internal System.Timers.Timer RD;
        internal Point m_pointGestureLastLocation;
        internal float[] UM;
        internal int aw;
        internal int JM;
        internal Label MB;
        internal int ba;
        internal bool PE;
        internal DrawData GL;
        internal DrawData VL;
        internal System.Windows.Forms.Timer TD;
        internal Arction.WinForms.Charting.ChartManager.ChartManager m_chartManager;
        internal DrawData WL;
        internal int av;
        internal PageSettings GD;
        internal float CN;
        internal float[] AN;
        internal Padding aq;
        internal float XJ;
        internal float YJ;
        internal uint m_dwLastArguments;
        internal bool WE;
        internal int m_iLastError;
        internal bool m_bTimeredErrorPending;
        internal PageSettings HD;
        internal bool PJ;
        internal float UJ;
        internal bool m_bWasZoomEnabledOnGestureGegin;
        internal bool m_bWasPanEnabledOnGestureGegin;
        internal int AD;
        internal int ZC;
        internal bool JJ;
        internal bool TJ;
        internal float VJ;
        internal Point m_pointGestureStartLocation;
        internal PrinterSettings KD;
        internal PointFloat HL;
        internal float IL;
        internal double JL;
        internal double KL;
        internal bool VB;
        internal HB EG;
        internal HB GG;
        internal Stream m_streamOutput;
        internal int CD;
        internal int BD;
        internal int m_iLastYAxisCount;
        internal ColorTheme m_colorTheme;
        internal int EB;
        internal int FB;
        internal ErrorType m_enumTimeredErrorType;
        internal bool m_bThrowTimeredError;
        internal bool CF;
        internal int IB;
        internal int m_iYAxisDrawHeight { get { return at; } }
        internal RectangleRD m_rectOldClipForPersistence;
        internal PointInt m_pointIntGestureStartLocation;
        internal ushort m_lastArguments;
        internal double m_dLastZoomFactor3DView;
        internal Size m_panVelocity;
        internal int m_iAnimationIntervalSetPoint = 10;

        // The per-frame caches and the rest of the state that the partial files use (written from their uses):
        // the visible X axes and their layout values (KM..RM, index-aligned), the Y axes' segment map (EM) and
        // line locations (YM), the map's city labels (NL..SL), the annotation lists (UL, DM), the strip margins (XL).
        internal List<AxisX> KM = new List<AxisX>();
        internal List<float> LM = new List<float>();
        internal List<Alignment> MM = new List<Alignment>();
        internal List<XAxisTitleAlignmentVertical> NM = new List<XAxisTitleAlignmentVertical>();
        internal List<XAxisTitleAlignmentVertical> OM = new List<XAxisTitleAlignmentVertical>();
        internal List<AlignmentVertical> PM = new List<AlignmentVertical>();
        internal List<Alignment> QM = new List<Alignment>();
        internal List<Alignment> RM = new List<Alignment>();
        internal Dictionary<int, List<int>> EM = new Dictionary<int, List<int>>();
        internal List<float> YM = new List<float>();
        internal List<BatchTextDrawItem> NL = new List<BatchTextDrawItem>();
        internal List<RectangleF> OL = new List<RectangleF>();
        internal List<double> PL = new List<double>();
        internal List<TextShadow> QL = new List<TextShadow>();
        internal List<int> RL = new List<int>();
        internal List<DrawData> SL = new List<DrawData>();
        internal List<Annotations.AnnotationXY> UL = new List<Annotations.AnnotationXY>();
        internal List<BatchTextDrawItem> DM = new List<BatchTextDrawItem>();
        internal List<RectangleF> XL = new List<RectangleF>();
        internal List<RectangleF> m_listYBackgroundStripsCache = new List<RectangleF>();
        // DrawAxesYMulti's names for what the Y layout (YUC) writes and its export twin RBD reads: ZM, XM, AN, at, au,
        // GM, IM, HM, and the blink colour ad.
        internal List<AxisY> m_aAxesYGstyle { get { return XM; } }
        internal float[] m_aAxesYPos { get { return AN; } }
        internal int m_iXAxisDrawWidth { get { return au; } }
        internal float m_iDrawingAreaRight { get { return IM; } }
        internal LegendBoxAutoSpacing AK = new LegendBoxAutoSpacing();
        internal Annotations.AnnotationXY FM;
        internal Fill ao;
        internal QD UD;
        internal CL IN;
        internal System.Windows.Forms.Timer GB;
        internal float FL;
        internal Matrix m_oldView;
        internal Matrix m_oldProjection;
        internal Color m_blinkHighlightColor;
        internal Bitmap m_cachedBackBuffer;
        internal MouseEventHandler m_delegateMouseMove;
        internal MouseEventHandler m_delegateMouseDown;
        internal Queue<global::A.ID> DD = new Queue<global::A.ID>();
        internal List<RectangleF> YL = new List<RectangleF>();
        internal int ZG;
        internal int XG;
        internal Color[] QB = new Color[0];
        internal int RH;
        internal int m_iEffectAlpha { get { return YI; } } // the effect timer's name for it
        internal Color m_blinkColor { get { return ad; } }
        internal int touchInputSize;
        internal AutoShiftLocalizer.StateEnum m_autoShiftState;

        /// <summary>Render state, transform state and engine message numbers the draw code casts.</summary>
        internal const int DH = (int)RenderState.CullMode;
        internal const int CH = (int)RenderState.DestinationBlend;
        internal const int ZI = (int)TransformState.World;
        internal const int MK = (int)EngineMessageType.MemoryAllocationError;

        /// <summary>The active 3D view (second name of RB).</summary>
        internal View3DBase ActiveView3D
        {
            get { return RB; }
        }

        /// <summary>The GDI engine (second name of m_reGDI).</summary>
        internal Arction.RenderingEngineGDI.RenderingEngineGDI m_gdiEngine
        {
            get { return m_reGDI; }
        }
    }
}
