// Written from its callers: the frame pipeline's steps that the chart's two halves call but no part held (011's
// RenderFrame/RenderLockedFrame and 025's _LcuRender, OnRender, Invalidate, StartDevice). The frame runs in this order:
// WPF OnRender / Invalidate -> RenderImage / Graph_2D_Redraw -> RenderFrame (frame lock) -> RenderLockedFrame (licence
// check, pacing, device checks, BeginRenderWPF, StartDrawingFrame, clear) -> Prerender*View -> RenderScene (the active
// view through m_rd, scroll bars, notices) -> EndDrawingFrame -> EndRenderWPF -> queued events, captures.
// 025's names for the same steps forward to the 011 steps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewRound;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Messages (every spelling the two halves use goes to HandleChartMessage)

        internal void Error(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void SendMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void TriggerException(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void CIC(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void dmwob(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void MessageHandler(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void MessageHandling(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void SafeAddChartMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void CreateMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void AddErrorCommand(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void PostMessage(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void InvokeErrorOccured(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

        internal void AppOutputTextError(MessageSeverity severity, MessageType type, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleChartMessage(severity, type, source, details, stackTrace, throwException, internalError);
        }

#pragma warning disable 618
        /// <summary>The old error kind (ErrorType): reported through HandleError, which raises ChartError too.</summary>
        internal void AppOutputTextError(ErrorType errorType, object source, string details, string stackTrace, bool throwException, Exception internalError)
        {
            HandleError(errorType, source, details, stackTrace, throwException, internalError);
        }

#pragma warning restore 618

        /// <summary>The message handler set by the user (ChartMessage).</summary>
        internal ChartMessageHandler MW
        {
            get { return ChartMessage; }
        }

        /// <summary>The old error handler set by the user (ChartError).</summary>
#pragma warning disable 618
        internal ChartErrorHandler LW
        {
            get { return ChartError; }
        }
#pragma warning restore 618

        /// <summary>The rendering engine change handler (RenderingEngineChanged).</summary>
        internal RenderingEngineChangedHandler NW
        {
            get { return RenderingEngineChanged; }
        }

        /// <summary>
        /// Raises an event through dmwlc: at once, or queued until the frame has been drawn when the options ask so.
        /// </summary>
        internal bool RaiseEvent(Delegate handler, object[] args)
        {
            return dmwlc(handler, args);
        }

        #endregion

        #region Licence

        /// <summary>
        /// 011's licence check of a frame: the AlfErrorLevel state of 025's CheckChartLicense (0 = licensed). True only when
        /// a licence object exists and the state is 0. 026 refuses every key, so this stays false and the frame shows the
        /// notices the state calls for.
        /// </summary>
        bool CheckLicensingResult(out int total)
        {
            CheckChartLicense(out total);
            return KW != null && total == 0;
        }

        /// <summary>025's spelling of the same check.</summary>
        void _GetActualStatus(out int actualStatus)
        {
            CheckChartLicense(out actualStatus);
        }

        /// <summary>The warning text for a licence state.</summary>
        string _GetActualChartDrawWarning(AlfErrorLevel level)
        {
            return LicensingErrorDescription(level);
        }

        /// <summary>Shows a licence or state message in the middle of the chart.</summary>
        void _ShowGeneralMsg(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                dmwle(message);
            }
        }

        void _LcuShowFullVersionMessage_UserDemo()
        {
            dmwlf();
            dmwli();
        }

        void _LcuShowFullVersionMessage_Academic()
        {
            dmwlg(StringTable.Get(12905), true);
        }

        void _LcuShowFullVersionMessage_Deployment()
        {
            dmwlh();
        }

        void _SetDebugInfo()
        {
            dmwlm();
        }

        void _FinishScene_PerformanceWarning()
        {
            dmwll();
        }

        /// <summary>A state message of the licence notice: the overlay label drawn by _DrawOverlayLabel.</summary>
        void dmwwd(OverlayElements.OverlayLabel label)
        {
            if (label != null)
            {
                _DrawOverlayLabel(label);
            }
        }

        #endregion

        #region Timers

        /// <summary>
        /// Creates the timer once (on this chart's dispatcher) and sets its interval. A timer that is not repeating stops
        /// itself at its first tick, before the handler runs.
        /// </summary>
        void TimerCreate(ref DispatcherTimer timer, EventHandler handler, int milliseconds, bool repeat)
        {
            if (timer == null)
            {
                timer = new DispatcherTimer(DispatcherPriority.Render, Dispatcher);
                if (!repeat)
                {
                    timer.Tick += (s, e) => ((DispatcherTimer)s).Stop();
                }
                timer.Tick += handler;
            }
            else
            {
                timer.Stop();
            }
            timer.Interval = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
        }

        /// <summary>Delayed engine initialisation: retries the device while the engine waits for it.</summary>
        void RenderOnTimerInitDelayed(object sender, EventArgs e)
        {
            if (m_bDisposed || m_bDisposing)
            {
                (sender as DispatcherTimer)?.Stop();
                return;
            }
            if (m_eEngineState == EngineState.PendingInitDelayed && ActualWidth > 0 && ActualHeight > 0)
            {
                RenderDisposalAndReinit();
            }
            InvalidateVisual();
        }

        /// <summary>The idle pacing timer: the frame that waited for it is drawn now.</summary>
        void RenderOnTimerIdle(object sender, EventArgs e)
        {
            m_bIdleTimerPending = false;
            if (m_bDisposed || m_bDisposing)
            {
                return;
            }
            RenderFrame();
        }

        /// <summary>A pending error of a frame is reported out of the frame.</summary>
        void RenderOnTimerError(object sender, EventArgs e)
        {
            if (m_bDisposed || m_bDisposing || YS == null)
            {
                return;
            }
            AppOutputTextError(m_enumTimeredErrorType, YS, JT, "", m_bThrowTimeredError, null);
            YS = null;
            JT = "";
        }

        /// <summary>Starts the 500 ms device re-creation timer (025's MT) after a failed engine start.</summary>
        void StartRecreateTimer()
        {
            RU = GD.Recreate;
            m_eEngineState = EngineState.PendingInitDelayed;
            if (m_bDisposing || m_bDisposed)
            {
                return;
            }
            if (MT == null)
            {
                MT = new DispatcherTimer(DispatcherPriority.Background, Dispatcher);
                MT.Interval = TimeSpan.FromMilliseconds(500);
                MT.Tick += m_timerRenderDeviceRecreater_Tick;
            }
            if (!MT.IsEnabled)
            {
                MT.Start();
            }
        }

        /// <summary>Pacing restarts from the next frame.</summary>
        void ResetFrameTimerPerformanceCount()
        {
            // The accumulated lateness and the intended next tick start again from this frame.
            m_iLastError = 0;
            m_iIndendedNextTick = 0;
        }

        #endregion

        #region Frame triggers

        /// <summary>025's redraw entry (Invalidate, DrawChart, the delayed frame timer): one frame.</summary>
        internal void Graph_2D_Redraw()
        {
            m_bWaitingForFrame = false;
            RenderFrame();
        }

        /// <summary>OnRender's frame: drawn into the engine's WPF image.</summary>
        void RenderImage()
        {
            RenderFrame();
        }

        /// <summary>OnRender without a usable device: the device is (re)created and a new frame requested.</summary>
        void OnForceRepaint()
        {
            if (m_bDisposed || m_bDisposing)
            {
                return;
            }
            if (m_rd == null || !m_rd.IsValidDevice())
            {
                if (m_eEngineState != EngineState.PendingInitDelayed || MT == null || !MT.IsEnabled)
                {
                    RenderDisposalAndReinit();
                }
            }
            if (m_rd != null && m_rd.IsValidDevice())
            {
                InvokeRender();
            }
        }

        /// <summary>Starts the engines when the control is loaded (and on system resume).</summary>
        void CreateEngines()
        {
            RenderDisposalAndReinit();
        }

        /// <summary>Engine failure at load: no frames until the device is created again.</summary>
        void InitErrorState(bool error)
        {
            if (error)
            {
                m_eEngineState = EngineState.Invalid;
                m_iEngineInitFailCount++;
                StartRecreateTimer();
            }
            else
            {
                m_eEngineState = m_rd != null ? EngineState.Ready : EngineState.PendingInitDelayed;
            }
        }

        /// <summary>No time-limited mode exists in this build.</summary>
        void CheckOverrideExpiration()
        {
            // No override with a time limit is kept in this build: the licence state is checked by each frame (CheckLicensingResult).
        }

        /// <summary>A chart that is not disposed and has a device can be updated.</summary>
        bool CanUpdateChart()
        {
            return !m_bDisposed && !m_bDisposing && m_rd != null;
        }

        #endregion

        #region Engine lifecycle

        /// <summary>
        /// 011's device re-creation: the draw data of the old device is released, the engine is started again (StartDevice
        /// tries the candidates of the render options in order), and the WPF image is linked to the new engine.
        /// </summary>
        void RenderDisposalAndReinit()
        {
            if (m_bDisposed || m_bDisposing)
            {
                return;
            }
            m_bEngineResetPending = false;
            StartDevice();
            if (m_rd != null)
            {
                // The layout measures its texts with the new engine (TV).
                QUC();
                m_eEngineState = EngineState.Ready;
                m_deviceState = RenderDeviceState.Ready;
                m_iEngineInitFailCount = 0;
                HideEngineErrorOverlay();
            }
            else
            {
                m_eEngineState = EngineState.PendingInitDelayed;
                m_deviceState = RenderDeviceState.RenderEngineNotTemporarilyInitialized;
                m_iEngineInitFailCount = Math.Max(m_iEngineInitFailCount + 1, HR);
                UpdateEngineErrorOverlay();
            }
        }

        /// <summary>025's spelling of the device re-creation.</summary>
        void _DestroyCreateRenderDevice3D()
        {
            RenderDisposalAndReinit();
        }

        void DetectRenderer()
        {
            RenderDisposalAndReinit();
        }

        /// <summary>A pending engine reset (options changed, device lost) is applied before the frame.</summary>
        void ApplyEngineReset()
        {
            m_bEngineResetPending = false;
            RenderDisposalAndReinit();
        }

        /// <summary>Resources (fonts, textures) are released and rebuilt from the next frame on.</summary>
        void ReloadResources()
        {
            m_bResourceReloadPending = false;
            dmwla(fxpkj.ukfms);
            m_matTransparent = null;
            _stencilMaskGeneral = null;
        }

        /// <summary>Releases the engine: the chart's draw data first, then the device.</summary>
        void DisposeRenderingEngine()
        {
            if (m_rd == null)
            {
                return;
            }
            try
            {
                dmwla(fxpkj.ukfmt);
            }
            catch (Exception)
            {
            }
            DrawData.DisposeAndNull(ref m_matTransparent);
            DrawData.DisposeAndNull(ref _stencilMaskGeneral);
            IRenderingEngine engine = m_rd;
            m_rd = null;
            try
            {
                engine.EngineMessage -= new RenderingEngineBase.EngineMessageHandler(RenderingEngine_EngineMessage);
                engine.SetWPFImage(null);
            }
            catch (Exception)
            {
            }
            engine.Dispose();
        }

        void ResetEngineState()
        {
            RU = GD.NoSurface;
            m_eEngineState = EngineState.Invalid;
            m_deviceState = RenderDeviceState.Unavailable;
        }

        /// <summary>The engine draws into the WPF image of the control: the image is created for the new engine.</summary>
        void UpdateRenderingSurface(object surface)
        {
            if (m_rd != null)
            {
                CreateWPFImage();
            }
        }

        void InitializeEngineResources()
        {
            m_bResourceReloadPending = false;
            m_matTransparent = null;
            m_eEngineState = EngineState.Ready;
        }

        /// <summary>After a new engine: everything cached for the old device is rebuilt and a frame requested.</summary>
        void UpdateAfterEngineChange()
        {
            m_bResourceReloadPending = true;
            InvokeRender();
        }

        /// <summary>The error canvas and overlay follow the engine's state.</summary>
        void VisualEventHelp(bool engineMissing)
        {
            if (engineMissing && m_rd == null)
            {
                UpdateEngineErrorOverlay();
            }
            else
            {
                HideEngineErrorOverlay();
            }
        }

        void HideEngineErrorOverlay()
        {
            if (m_tbEngineError != null)
            {
                m_tbEngineError.Visibility = Visibility.Collapsed;
                if (m_canvasError != null && m_canvasError.Children.Contains(m_tbEngineError))
                {
                    m_canvasError.Children.Remove(m_tbEngineError);
                }
                m_tbEngineError = null;
            }
        }

        /// <summary>Messages of the engine are the chart's messages (FUC maps them).</summary>
        void RenderingEngine_EngineMessage(RenderingEngineBase.EngineMessageInfo info)
        {
            FUC(info);
        }

        #endregion

        #region Frame steps

        /// <summary>Size changes requested while no frame had been drawn at the new size yet.</summary>
        bool HasSizeChanged(int previousWidth, int previousHeight)
        {
            bool changed = m_iWidth != previousWidth || m_iHeight != previousHeight;
            if (changed)
            {
                m_bSizeChangeExpected = false;
            }
            return changed;
        }

        /// <summary>The render size follows the control (in device pixels), under every spelling the halves keep.</summary>
        void UpdateRenderSize(int width, int height)
        {
            float scaleX = m_fXDeviceIndependentScale > 0 ? m_fXDeviceIndependentScale : 1f;
            float scaleY = m_fYDeviceIndependentScale > 0 ? m_fYDeviceIndependentScale : 1f;
            int w = Math.Max(0, (int)Math.Round(width * scaleX));
            int h = Math.Max(0, (int)Math.Round(height * scaleY));
            m_iWidth = w;
            m_iHeight = h;
            m_iRenderWidth = w;
            m_iRenderHeight = h;
        }

        /// <summary>The frame's bounds in every spelling the drawing code reads.</summary>
        void SetBoundsInternal(int width, int height)
        {
            wtefr = width;
            wtefq = height;
            m_iRenderWidth = width;
            m_iRenderHeight = height;
            m_width = width;
            m_height = height;
            m_iChartWidth = width;
            m_iChartHeight = height;
            m_chartWidth = width;
            m_chartHeight = height;
            m_iClientAreaWidth = width;
            m_iClientAreaHeight = height;
            m_nRenderWidth = width;
            m_nRenderHeight = height;
        }

        /// <summary>
        /// Drawing range: true when a frame at the current size is being drawn (a pending resize is consumed), false
        /// when a new frame has to be drawn later.
        /// </summary>
        void SetDrawingRange(bool drawing)
        {
            if (drawing)
            {
                m_bSizeChangeExpected = false;
            }
            else
            {
                m_bWaitingForFrame = false;
                m_bRenderingRequestIsPending = false;
            }
        }

        /// <summary>A resize that arrives between frames: the next frame waits for the new size.</summary>
        void RequestResize(double width, double height, bool immediate)
        {
            int w = (int)width;
            int h = (int)height;
            float scaleX = m_fXDeviceIndependentScale > 0 ? m_fXDeviceIndependentScale : 1f;
            float scaleY = m_fYDeviceIndependentScale > 0 ? m_fYDeviceIndependentScale : 1f;
            int pw = (int)Math.Round(w * scaleX), ph = (int)Math.Round(h * scaleY);
            if (pw != m_iWidth || ph != m_iHeight)
            {
                m_bSizeChangeExpected = !immediate;
                UpdateRenderSize(w, h);
            }
            if (m_rd != null && immediate)
            {
                m_matTransparent = null;
            }
        }

        /// <summary>Direct2D text drawing is switched off around vector export.</summary>
        void DisableChartDrawOverlapped()
        {
            m_bTriggerGDIRender = true;
        }

        void EnableChartDrawOverlapped()
        {
            m_bRenderingGDI = true;
        }

        void RestoreChartDrawOverlapped()
        {
            // The vector export is done: the chart draws through its device again.
            m_bRenderingGDI = false;
        }

        /// <summary>Changes of the views that were queued between frames are applied before drawing.</summary>
        void UpdatePendingChanges()
        {
            if (m_bBackBufferRecreatePending && m_rd != null && m_iWidth > 0 && m_iHeight > 0)
            {
                m_bBackBufferRecreatePending = false;
                m_matTransparent = null;
            }
        }

        /// <summary>025's back buffer re-creation after a resize: the engine takes the new size at BeginRenderWPF.</summary>
        bool _RecreateBackBuffer(int previousWidth, int previousHeight)
        {
            // The engine takes the new size at BeginRenderWPF; what was made at the old size is dropped.
            m_bBackBufferRecreatePending = false;
            m_matTransparent = null;
            return m_rd != null && m_rd.IsValidDevice();
        }

        /// <summary>Engine settings for the GDI engine: the same as the device's.</summary>
        EngineInitSettings GetEngineInitSettings()
        {
            return CreateEngineInitSettings();
        }

        EngineInitSettings _CreateEngineInitSettings()
        {
            return CreateEngineInitSettings();
        }

        /// <summary>The map's X axes are detached while the tiles are drawn, and attached again after the frame.</summary>
        bool m_bMapXAxesDisconnected;
        bool m_bMapXAxesMapping;

        void DisconnectMapXAxesForMapRendering()
        {
            m_bMapXAxesDisconnected = true;
        }

        void EnableMapControlXAxesMapping()
        {
            m_bMapXAxesMapping = true;
        }

        void UpdateMapAfterFrame()
        {
            // After the XY frame: the map's X axes are attached again and the tile layers take the axes' new ranges (the
            // tiles for them are fetched for the next frame).
            m_bMapXAxesDisconnected = false;
            m_bMapXAxesMapping = false;
            UpdateTileLayers();
        }

        /// <summary>Grid textures of the map need to be opaque when the view has no graph background of its own.</summary>
        bool DoesViewRequireGridTextureOpaqueness()
        {
            return m_viewXY != null && (m_viewXY.m_fillGraph == null || m_viewXY.m_fillGraph.m_enumStyle == RectFillStyle.None);
        }

        /// <summary>3D matrices for the second pass: the camera brought up to date and its view-projection set (Draw3D sets
        /// them again as it draws).</summary>
        void Update3DMatrix()
        {
            if (m_rd == null || m_view3D == null || m_view3D.m_camera == null)
            {
                return;
            }
            m_view3D.ResetViewMatrix();
            m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.viewProjectionMatrix);
        }

        /// <summary>The frame is written to the output stream when one is set.</summary>
        void StreamData()
        {
            UpdateLastOutputSnapshot();
        }

        #endregion

        #region Views of a frame

        void Prerender3DView()
        {
            m_lastActiveView = m_view3D;
            m_viewCurrent = m_view3D;
        }

        void Prerender2DView()
        {
            m_lastActiveView = m_viewXY;
            m_viewCurrent = m_viewXY;
        }

        void Prerender_ViewPolar()
        {
            m_lastActiveView = m_viewPolar;
            m_viewCurrent = m_viewPolar;
        }

        void Prerender_ViewSmith()
        {
            m_lastActiveView = m_viewSmith;
            m_viewCurrent = m_viewSmith;
        }

        void Prerender_ViewPie3D()
        {
            m_lastActiveView = m_viewPie3D;
            m_viewCurrent = m_viewPie3D;
        }

        /// <summary>
        /// The scene of a frame. With a licensed draw the active view is drawn through the engine (m_rd), then the scroll
        /// bars and child control frames; then the notices the licence state calls for (as 025's _LcuRender has them):
        /// state 0 = no licence, 1 = developer / trial (warnings and the missing-feature notice), 2 = deployment.
        /// </summary>
        void RenderScene(bool licensedDraw, int licenceStatus, int actualStatus, string featureNotice, bool restricted)
        {
            if (m_rd == null)
            {
                return;
            }

            if (licensedDraw)
            {
                switch (m_chartType)
                {
                    case ActiveView.ViewXY:
                        _ViewXYDrawFirst();
                        break;
                    case ActiveView.View3D:
                        _View3DDraw();
                        break;
                    case ActiveView.ViewPolar:
                        DrawPolar();
                        break;
                    case ActiveView.ViewSmith:
                        _ViewSmithDraw();
                        break;
                    case ActiveView.ViewPie3D:
                        DrawPie3D();
                        break;
                }

                m_rd.EnableAntiAlias(false);
                if (m_listHorizontalScrollBars != null)
                {
                    foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars)
                    {
                        _PaintHorizontalScrollBarNormal(scrollBar);
                    }
                }
                if (m_listVerticalScrollBars != null)
                {
                    foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars)
                    {
                        _PaintVerticalScrollBarNormal(scrollBar);
                    }
                }
                DrawChildControlsFrames(m_viewMainEmulated);
            }

            bool zoomRectEnabled = m_rd.ZoomRectEnabled;
            m_rd.ZoomRectEnabled = false;

            if (m_chartOptions != null && m_chartOptions.m_bShowDebugData)
            {
                _SetDebugInfo();
            }

            if (licenceStatus <= 0)
            {
                _ShowGeneralMsg(_GetActualChartDrawWarning(AlfErrorLevel.NoLicenseAvailable));
            }
            else if (licenceStatus == 1)
            {
                StringBuilder sb = null;
                if (actualStatus > 0 && !(actualStatus == 2 && KW != null && KW.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense))
                {
                    sb = new StringBuilder();
                    sb.Append(_GetActualChartDrawWarning((AlfErrorLevel)actualStatus));
                }
                if (!string.IsNullOrEmpty(featureNotice))
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.AppendLine();
                    }
                    sb.Append(featureNotice);
                }
                if (restricted && !string.IsNullOrEmpty(m_sErrorMsg))
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                    }
                    else
                    {
                        sb.AppendLine();
                    }
                    sb.Append(m_sErrorMsg);
                }
                if (sb != null)
                {
                    _ShowGeneralMsg(sb.ToString());
                }
                else if (m_isDemo)
                {
                    _LcuShowFullVersionMessage_UserDemo();
                }
                else if (KW != null && KW.IsAcademic)
                {
                    _LcuShowFullVersionMessage_Academic();
                }
            }
            else if (licenceStatus == 2)
            {
                if (actualStatus > 0)
                {
                    _ShowGeneralMsg(_GetActualChartDrawWarning((AlfErrorLevel)actualStatus));
                }
                else
                {
                    _LcuShowFullVersionMessage_Deployment();
                }
            }
            _FinishScene_PerformanceWarning();

            m_rd.ZoomRectEnabled = zoomRectEnabled;
        }

        /// <summary>The XY view (025's name): RenderGDI draws the whole view through m_rd.</summary>
        void _ViewXYDrawFirst()
        {
            m_viewCurrent = m_viewXY;
            RenderGDI();
        }

        /// <summary>The 3D view (025's name).</summary>
        void _View3DDraw()
        {
            m_viewCurrent = m_view3D;
            Draw3D();
        }

        /// <summary>The polar view (025's name): LCD draws it (background, grids, sectors, series, axes, legend).</summary>
        void DrawPolar()
        {
            m_viewCurrent = m_viewPolar;
            LCD();
        }

        /// <summary>
        /// The Smith view, in the order of the polar view's draw (LCD): chart background, layout and margins, graph
        /// background, grid and series, event markers, annotations, legend box, title, zoom rectangle.
        /// </summary>
        void _ViewSmithDraw()
        {
            m_viewCurrent = m_viewSmith;
            m_rd.InitializeXYDraw();
            if (m_viewSmith == null)
            {
                return;
            }
            if (m_viewSmith.F == null || m_viewSmith.H == null)
            {
                m_viewSmith.TDC(this);
            }
            m_rd.EnableAntiAlias(1 < m_renderOptions.m_uiAntiAliasLevel);
            try
            {
                KXC();
                global::A.NH layoutInfo = m_viewSmith.VFE(XU, TV);
                m_rd.SetMargins(m_viewSmith.m_iMarginLeft, m_viewSmith.m_iMarginTop, m_viewSmith.m_iMarginRight, m_viewSmith.m_iMarginBottom);
                RenderLightningChartUltimatePolarBackground(m_viewSmith);
                DrawSmithGridAndSeries();
                DrawSmithEventMarkers();
                DrawSmithAnnotations();
                DrawSmithLegendBox(layoutInfo);
                _DrawTitle(m_viewSmith);
                RenderLightningChartUltimateRound(m_viewSmith);
            }
            catch (Exception ex)
            {
                CIC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, ex.ToString(), ex.StackTrace, false, ex);
            }
            m_rd.EnableAntiAlias(false);
        }

        /// <summary>The 3D pie view (025's name).</summary>
        void DrawPie3D()
        {
            m_viewCurrent = m_viewPie3D;
            Render_ViewPie3D();
        }

        void _PaintHorizontalScrollBarNormal(HorizontalScrollBar scrollBar)
        {
            if (scrollBar != null)
            {
                HorizontalScrollBarPinchBug(scrollBar);
            }
        }

        void _PaintVerticalScrollBarNormal(VerticalScrollBar scrollBar)
        {
            if (scrollBar != null)
            {
                VerticalScrollBarPinchBug(scrollBar);
            }
        }

        /// <summary>WPF child controls are drawn by WPF over the image; the chart draws no frames for them.</summary>
        void DrawChildControlsFrames(Views.ViewBase view)
        {
            // WPF draws the child controls over the chart's image itself; the engine has no frames to draw for them.
        }

        #endregion
    }
}
