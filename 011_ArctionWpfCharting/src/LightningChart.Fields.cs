using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// The chart's constructor and fields, written from their uses in the other parts of this class (011 and 025 use the same
    /// field names). Fields whose type the code does not show are not written yet.
    /// </summary>
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Creates the chart: the construction sequence is UEC (025), run without rendering settings.
        /// </summary>
        public LightningChart()
        {
            UEC(null);
        }

        #region Licence state (025's names)

        /// <summary>Deployment key set with SetDeploymentKey (JY), its not-yet-checked flag (KY), their lock (LY)
        /// and the count of key changes (DW).</summary>
        internal static string JY;
        internal static bool KY;
        internal static readonly object LY = new object();
        internal static int DW;

        /// <summary>Name prefix of the embedded licence data resource; the resource is not part of the source.</summary>
        internal static string BR;

        /// <summary>The licence the check returned (null: none), read by 011 as m_license and by 025 as m_objectKey.</summary>
        internal Arction.Licensing.CustomLicense KW;
        internal Arction.Licensing.CustomLicense m_license
        {
            get { return KW; }
        }
        internal Arction.Licensing.CustomLicense m_objectKey
        {
            get { return KW; }
        }

        /// <summary>Licensed feature numbers filled by the check.</summary>
        internal int[] _featureNumbers;

        /// <summary>Last licensing error state (UT) and its lock (WT); evaluation expired (QV); deployment running
        /// (XT) since tick YT with error code VT; AV: the extra protection is off.</summary>
        internal int UT;
        internal readonly object WT = new object();
        internal bool QV;
        internal bool XT;
        internal int YT;
        internal int VT;
        internal bool AV;

        #endregion

        #region Views

        internal ViewBase m_activeView;
        internal View3DBase m_activeView3D;
        internal ActiveView m_chartType;
        internal ViewBase m_lastActiveView;
        internal ViewBase m_rdGdi;
        internal ViewBase m_scope;
        internal View3D m_view3D;
        internal ViewBase m_viewCurrent;
        internal ViewBase m_viewMain;
        internal ViewBase m_viewMainEmulated;
        internal ViewPie3D m_viewPie3D;
        internal ViewPolar m_viewPolar;
        internal ViewSmith m_viewSmith;
        internal ViewXY m_viewXY;

        #endregion

        #region Rendering engine and its resources

        /// <summary>The blink highlight colour (the chart's highlight colour wteew, which the other blink steps read).</summary>
        internal ColorRD m_blinkColor { get { return wteew; } }
        internal ColorRD m_colorTransparent;
        internal D3DImageCopy m_d3dImage;
        internal EngineState m_eEngineState;
        internal DrawData m_fullSceneRectangle;
        internal DrawData m_matTransparent;
        internal SharpDX.Matrix m_mtxIdentity = SharpDX.Matrix.Identity;
        internal SharpDX.Matrix m_oldProjection;
        internal SharpDX.Matrix m_oldView;
        internal IRenderingEngine m_OrgEngine;
        internal DrawData m_plotAreaRectData;
        internal IRenderingEngine m_rd;
        internal RectangleRD m_rectOldClipForPersistence;
        internal Arction.RenderingEngineGDI.RenderingEngineGDI m_reGDI;
        internal RenderEngineType m_renderEngineTypePrefer;

        #endregion

        #region Sizes, margins, counters and timing

        internal float m_chartHeight;
        internal float m_chartWidth;
        internal int m_deactivationCounter;
        internal float m_dpiCurrentX;
        internal float m_dpiCurrentY;
        // The scale between device-independent units and pixels under the mouse code's and the image's names (LVC sets XU, YU).
        internal double m_dpiScaleX { get { return XU; } }
        internal double m_dpiScaleY { get { return YU; } }
        internal float m_DpiX;
        internal double m_dStackSum;
        internal int m_duration;
        internal float m_fInitialGestureZoomScale;
        internal float m_fMultiTouchGestureBaseDistance;
        internal float m_fMultiTouchInitialDistance;
        internal float m_fXDeviceIndependentScale { get { return XU; } }
        internal float m_fYDeviceIndependentScale { get { return YU; } }
        internal int m_height;
        internal int m_iBlinkCounter;
        internal int m_iChartDrawingPosY;
        internal int m_iChartHeight;
        internal int m_iChartWidth;
        internal int m_iClientAreaHeight;
        internal int m_iClientAreaWidth;
        internal int m_iColorRenderDeviceClear;
        internal int m_iCurrentFeatureIndex;
        internal int m_iDrawingLockCounter;
        internal int m_iEnabledDirectionalLightCount;
        internal int m_iEnabledPointLightCount;
        internal int m_iEngineInitFailCount;
        // One failed start (the recreate timer tries again 500 ms later) shows no error overlay; a second one in a row does.
        internal int m_iEngineInitFailCountLimit = 1;
        internal int m_iEvents;
        internal int m_iForcedRenderCount;
        internal int m_iFrameCounter;
        internal int m_iFullHeight;
        internal int m_iGraphMarginLeft;
        internal int m_iGraphMarginRight;
        internal int m_iGraphMarginTop;
        internal int m_iHeight;
        internal int m_iIndendedNextTick;
        internal int m_iIndexGroupingFitGroupDistance;
        internal int m_iLastError;
        internal int m_iLastFrameTickCount;
        internal int m_iLastFrameTime;
        internal int m_iLastRenderHeight;
        internal int m_iLastRenderWidth;
        internal int m_iLastTimeLimitation;
        internal int m_iLastYAxisCount;
        // The visible X and Y axis counts of the last layout: the XY frame hands them to its Y axes' layout, which lays out again when they changed.
        internal int m_iLayoutOriginX { get { return m_nAxisCount; } }
        internal int m_iLayoutOriginY { get { return m_visibleYAxisCount; } }
        internal int m_iLicenseIssueCount;
        internal int m_iLicenseValidationTime;
        // The margins of the view being drawn (the views hold their own; the frame sets m_viewCurrent before its passes).
        internal int m_iMarginBottom { get { return m_viewCurrent.m_iMarginBottom; } }
        internal int m_iMarginLeft { get { return m_viewCurrent.m_iMarginLeft; } }
        internal int m_iMarginRight { get { return m_viewCurrent.m_iMarginRight; } }
        internal int m_iMarginTop { get { return m_viewCurrent.m_iMarginTop; } }
        internal int m_iMouseDownX;
        internal int m_iMouseDownY;
        internal int m_iMouseX;
        internal int m_iMouseY;
        internal int m_iMultiTouchManipulationOriginX;
        internal int m_iMultiTouchManipulationOriginY;
        internal int m_iNumberOfCPUs;
        internal int m_iPrevHeight;
        internal int m_iPreviousRenderHeight;
        internal int m_iPreviousRenderMarginLeft;
        internal int m_iPreviousRenderMarginRight;
        internal int m_iPreviousRenderWidth;
        internal int m_iPrevWidth;
        internal int m_iRenderEngineFailureLimit;
        internal int m_iRenderEngineFailures;
        internal int m_iRenderFrameCount;
        internal int m_iRenderHeight;
        internal int m_iRenderHeightOriginal;
        // 025's names of the frame's graph margins (011's wtemx...).
        internal int m_iRenderMarginBottom { get { return m_marginBottom; } set { m_marginBottom = value; } }
        internal int m_iRenderMarginLeft { get { return m_marginLeft; } set { m_marginLeft = value; } }
        internal int m_iRenderMarginRight { get { return m_marginRight; } set { m_marginRight = value; } }
        internal int m_iRenderMarginTop { get { return m_marginTop; } set { m_marginTop = value; } }
        internal int m_iRenderWidth;
        internal int m_iRenderWidthOriginal;
        internal int m_iUpdateSuspended;
        internal int m_iWidth;
        internal int m_iYAxesCount;
        internal int m_keyStatus;
        internal float m_leftYAxesWidth;
        internal int m_lFrameIntLimit;
        internal int m_marginBottom;
        internal int m_marginLeft;
        internal int m_marginRight;
        internal int m_marginTop;
        internal int m_maxTitleAlignmentValue = (int)ChartTitleAlignment.BottomRight;
        internal int m_nAxisCount;
        internal float m_nMultiTouchPointer_X;
        internal float m_nMultiTouchPointer_Y;
        internal int m_nPreviousRenderHeight;
        internal int m_nPreviousRenderWidth;
        internal int m_nRenderHeight;
        internal int m_nRenderWidth;
        internal float m_radiusForMarginAdjust;
        internal int m_renderSuspendCount;
        internal int m_statusDuration;
        internal int m_statusLicenseType;
        internal List<float> m_tempAxisDimensions = new List<float>();
        internal List<Alignment> m_tempAxisLabelsPositions = new List<Alignment>();
        internal float m_topXAxesHeight;
        internal int m_trialRenderToleranceMS;
        internal int m_visibleYAxisCount;
        internal int m_width;
        internal List<float> m_yAxisWidths = new List<float>();

        #endregion

        #region State flags

        internal bool m_bBackBufferRecreatePending;
        internal bool m_bCancelledUserCaptureEvent;
        internal bool m_bCaptureSucceeded;
        internal bool m_bChartFontRenderingConflictWarningShow;
        internal bool m_bConstantAspectRatio;
        internal bool m_bControlLoaded;
        internal bool m_bDelayedFramePending;
        internal bool m_bDesignerMode;
        internal bool m_bDisposed;
        internal bool m_bDisposing;
        internal bool m_bDrawCycleBegin;
        internal bool m_bDrawingFrame;
        internal bool m_bEngineResetPending;
        internal bool m_bFireMouseLeaveEvent;
        internal bool m_bForceNewFrame;
        internal bool m_bFrameDoneNotify;
        internal bool m_bGdiRenderingActive;
        internal bool m_bHandleForTab;
        internal bool m_bHaveMousePosition;
        internal bool m_bHeatMapBackupValid;
        internal bool m_bImmediateRender;
        internal bool m_bInDelayedDraw;
        internal bool m_bInertiaUsed;
        internal bool m_bIsLicenseValidated;
        internal bool m_bManipulationDeltaUsed;
        internal bool m_bMouseCaptureChanging;
        internal bool m_bMouseCaptureLost;
        internal bool m_bMouseInteractionIsNew;
        internal bool m_bMouseUp;
        internal bool m_bMouseUpAfterCaptureLost;
        internal bool m_bMultiTouchManipulationBeginning;
        internal bool m_bMultiTouchPanIsNew;
        internal bool m_bPermitRendering;
        internal bool m_bPlatformWin2KOrXP;
        internal bool m_bReduceQualityRendering;
        internal bool m_bRenderFrameLocked;
        internal bool m_bRenderingGDI;
        internal bool m_bRenderingRequestIsPending;
        internal bool m_bRenderingSuspended;
        internal bool m_bRenderSuspended;
        internal bool m_bResourceReloadPending;
        internal bool m_bSilentMode;
        internal bool m_bSizeChangeExpected;
        internal bool m_bStatusAcademic;
        internal bool m_bStatusActivationOK;
        internal bool m_bStatusLicenseValid;
        internal bool m_bStippleEffectEnabled;
        internal bool m_bSVGLicensed;
        internal bool m_bSVGLicenseNoticeEnabled;
        internal bool m_bTimingStartedLic;
        internal bool m_bTimingStartedRepL;
        internal bool m_bTouchTrackingStarted;
        internal bool m_bTriggerGDIRender;
        internal bool m_bTweakPresentsDisabled;
        internal bool m_bUpdatePixelAlignment;
        internal bool m_bUseRenderCompletedAction;
        internal bool m_bWaitingForFrame;
        internal bool m_bWasCorrectOnLastRun;
        internal bool m_dpiAvailable;
        internal bool m_frameRenderingQueued;
        internal bool m_isDemo;
        internal bool m_lastClickDidDoubleClick;
        internal bool m_mouseEventArgsAtLeave;
        internal bool m_nClipMode;
        internal bool m_xAxisTitlesAutoPlaced;
        internal bool m_yAxesAutoPlaced;

        #endregion

        #region Timers

        internal bool m_bIdleTimerPending;
        internal bool m_bThrowTimeredError;
        internal bool m_bTimeredErrorPending;
        internal DispatcherTimer m_effectControllerTimer;
        internal int m_iEffectControllerTimerTick;
        internal int m_iTimerStartLic;
        internal int m_iTimerStartRepL;
        internal DispatcherPriority m_priorityTimer;
        internal DispatcherTimer m_scalingTimer;
        internal Stopwatch m_stopwatch = new Stopwatch();
        internal Stopwatch m_stopwatchZoom = new Stopwatch();
        internal DispatcherTimer m_tDrawTimer;
        internal DispatcherTimer m_timerErrorPending;
        internal DispatcherTimer m_timerOwnerChartSetter;
        internal DispatcherTimer m_timerRenderDeviceRecreater;
        internal DispatcherTimer m_timerResizeUpdate;

        #endregion

        #region Locks

        internal System.Threading.ManualResetEvent m_drawCompleteEvent = new System.Threading.ManualResetEvent(false);
        internal SpinLock m_frameLock;
        internal object m_objectClassLock = new object();
        internal object m_objExpireDate = new object();
        internal object m_objStatusLock = new object();
        internal object m_RenderLockObject = new object();
        internal object m_syncObjectMouseActions = new object();
        internal object m_syncRoot = new object();

        #endregion

        #region Other chart state

        internal Action m_actionRenderCompleted;
        internal float[] m_axisTopPositions;
        internal System.Windows.Media.Brush m_backgroundBrush;
        internal List<BatchTextDrawItem> m_batchTextItems = new List<BatchTextDrawItem>();
        internal System.Windows.Controls.Canvas m_canvasControl;
        internal System.Windows.Controls.Canvas m_canvasError;
        internal System.Drawing.Color m_cControllerAxisColor;
        internal System.Drawing.Color m_cControllerAxisPointMarkersColor;
        internal System.Drawing.Color m_cControllerOutlineColor;
        internal System.Drawing.Color m_cControllerPointColor;
        internal System.Drawing.Color m_cControllerTextColor;
        internal ChartManager.ChartManager m_chartManager;
        internal ChartOptions m_chartOptions;
        internal ColorTheme m_colorTheme;
        internal RenderDeviceState m_deviceState;
        internal AlfErrorLevel m_dlErrorStatus;
        internal string m_emfTempFile;
        internal LightningChartStatus m_eStatus;
        internal Fill m_fillBackground;
        internal GDIFileCache m_gdiCache;
        internal List<RectangleRD> m_gridRects = new List<RectangleRD>();
        internal GuiCreationMode m_guiCreationMode;
        internal System.Windows.Interop.HwndSource m_hwndSourceDispose;
        internal HwndSourceHook m_hwndSourceHook;
        internal System.Windows.Controls.Image m_imageControl;
        internal System.Windows.Input.MouseEventArgs m_lastMouseClick;
        internal System.Windows.Size m_lastOutputStreamSize;
        internal List<HorizontalScrollBar> m_listHorizontalScrollBars = new List<HorizontalScrollBar>();
        // The annotations the frame drew (behind the axes, then in front of them; 025's EZ, emptied as each frame collects them).
        internal List<AnnotationXY> m_listRenderedAnnotations { get { return EZ; } }
        internal List<VerticalScrollBar> m_listVerticalScrollBars = new List<VerticalScrollBar>();
        internal System.Windows.Forms.Padding m_marginOriginal;
        internal System.Drawing.Color m_mouseHighlightColor;
        /// <summary>The last mouse position (m_ptMouse), which the frames' data cursors follow.</summary>
        internal System.Windows.Point m_mousePosition { get { return new System.Windows.Point(m_ptMouse.X, m_ptMouse.Y); } }
        internal MouseState m_mouseStateAtLeave;
        internal IntPtr m_parentWindow;
        internal PointFloat m_pfPixelAlignmentOffset;
        internal System.Drawing.Point m_point;
        internal System.Windows.Point m_pointSubPixelOffset;
        internal Arction.RenderingDefinitions.Double2 m_ptMouse;
        internal Arction.RenderingDefinitions.Double2 m_ptMouseDown;
        internal System.Drawing.Rectangle m_rectLayout;
        internal string m_renderExportFileFullName;
        internal RenderOptionsCommon m_renderOptions;
        internal LcuRenderResult m_renderResult;
        internal System.Windows.Input.Cursor m_savedMouseCursor;
        internal string m_sErrorMsg;
        internal string m_sRenderEngineErrorText;
        internal DateTime m_statusExpireDate;
        internal string m_strChartName;
        internal System.IO.Stream m_streamOutput;
        internal string m_strEngineInitFailureMessage;
        internal string m_strGDISavePath;
        internal System.Windows.Controls.TextBlock m_tbEngineError;
        internal List<AxisX> m_tempXAxisList = new List<AxisX>();
        internal ChartTitle m_title;
        internal System.Windows.Vector m_vecTranslation;
        internal System.Windows.Vector m_vecZoomScale;
        internal Dictionary<int, List<int>> m_VertexBatches = new Dictionary<int, List<int>>();
        internal _ViewXY_GDIRenderer m_viewXY_GDIRenderer;
        internal List<AxisY> m_visibleYAxes = new List<AxisY>();
        internal System.Windows.UIElement m_windowSurface;
        internal Dictionary<int, List<int>> m_yAxisIndicesBySegment = new Dictionary<int, List<int>>();
        internal float[] m_yAxisPositions;
        // Nesting counters of the annotation styles' change notices (012): the chart is redrawn when the outermost
        // notice is done.
        internal object mutex_PropertyChanged = new object();
        internal int PropertyChangedEventsSent;
        internal object m_lockObjInvalidateCounter = new object();
        internal int m_iPauseInvalidateCounter;
        // 012's names of the same counter and its lock (tile layers, map layers, line and region options).
        internal ref int ACB => ref m_iPauseInvalidateCounter;
        internal object CBB => m_lockObjInvalidateCounter;

        // Measures a text in the given font (011's Smith data cursor measures its labels with it): the chart's own
        // measuring, MeasureTextRD.
        internal Func<string, Arction.RenderingDefinitions.SharedFont, Arction.RenderingDefinitions.RectangleRD> m_measureStringFunction => MeasureTextRD;

        #endregion

        #region Fields the 3D views, 3D series and their settings use

        /// <summary>Locks of the change-notice nesting counts (only the outermost notice redraws).</summary>
        internal readonly object m_objUpdateLock = new object();
        internal readonly object m_updateLock = new object();

        /// <summary>Lock of the pie material's child property notice count.</summary>
        internal readonly object oChildPropertyChanged = new object();

        /// <summary>3D items are drawn without lighting (the data cursor's haircross).</summary>
        internal bool m_bFlatRendering;

        #endregion
    }
}
