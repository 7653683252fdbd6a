using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngineGDI;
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
        /// <summary>State of the frame in SE: H while a frame is drawn or the device is reset, A otherwise.</summary>
        internal enum GC
        {
            A,
            C,
            F,
            H,
        }

        /// <summary>State of the rendering device in ZE (A: to be created again; C: kept while busy).</summary>
        internal enum HC
        {
            A,
            C,
            F,
            H,
            I,
            J,
            K,
        }

        internal IRenderingEngine m_rd;
        internal static object DL = new object();
        internal object BE = new object();
        internal RenderingEngineGDI m_reGDI;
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
        internal Color ad;
        internal int VF;
        internal ViewBase m_ActiveViewObj;
        internal View2D SB;
        internal System.Timers.Timer m_sessionSwitchTimer;
        internal GJ XD;
        internal EJ YD;
        internal RendererDeviceType WF;
        internal RenderDeviceChangeState m_renderDeviceChanged;
        internal ViewRoundBase m_viewRound;
        internal CustomLicense DJ;
        internal DJ VD;
        internal CJ WD;
        internal bool EL;
        internal System.Windows.Forms.Timer m_effectControllerTimer;
        internal bool m_bTriggerGDIRender;
        internal bool ac;
        internal float m_iDrawingAreaLeft;
        internal int ZD;
        internal static int m_iTotalChartCount;
        internal System.Windows.Forms.Timer m_downloadLicenceTimer;
        internal int m_iInternalBeginUpdateCount;
        internal static string BL;
        internal int DG;
        internal List<VerticalScrollBar> m_listVerticalScrollBars;
        internal List<Annotations.AnnotationXY> ZL;
        internal List<Annotations.AnnotationXY> BM;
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
        internal int WG;
        internal int m_iBlinkCounter;
        internal Color ae;
        internal RectangleF GDIRectFEmpty;
        internal int LI;
        internal int MI;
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
        internal Matrix m_mtxIdentity;
        internal int YG;
        internal bool TB;
        internal MessageType NF;
        internal bool VM;
        internal float GF;
        internal int KI;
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
        internal int YI;
        internal float WM;
        internal int SAxesYMultiCount;
        internal float m_iYAxisHeight;
        internal float HM;
        internal MessageSeverity MF;
        internal object OF = new object();
        internal string PF;
        internal string QF;
        internal DateTime RF;
        internal bool XE;
        internal int IJ;
        internal bool YE;
        internal Color af;
        internal Color ag;
        internal Color ah;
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
    }
}
