/*
 * Renders one chart frame on request and keeps the render size in step with the control's size and
 * DPI. `_LcuRender` runs the whole frame in a fixed order. First it checks disposal, suspension
 * and license state, then frame pacing and device state under `m_RenderLockObject`, then draws
 * through `m_rd`. After that it dispatches the queued after-render events and fires the completion
 * callbacks. The ViewXY GDI path (screen, offline or file export) runs its own shorter sequence
 * and returns early. `m_renderResult` is the shared guard: it is set to Rendering under the lock
 * before drawing and put back to Ready on every exit that drew or gave up. `_SaveRenderingSize`
 * must run before `_RestoreRenderingSize` so the render size and ViewXY margins an export changed
 * can be put back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;
using System.Windows.Shell;
using System.Drawing;
using System.Windows.Markup;
using System.Windows.Automation.Peers;
using System.Xaml;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using SelectionMode = System.Windows.Controls.SelectionMode;
using Timer = System.Windows.Forms.Timer;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using System.Windows.Automation;

using Arction.Wpf.Charting;
using A;


namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
#region Internals

        /// <summary>
        /// Every early return clears `m_bWaitingForFrame`, except the early-outs for disposal,
        /// unready resources and a failed back-buffer recreation. Errors from drawing are caught
        /// and reported through `SendMessage`, not rethrown. The ViewXY GDI path rethrows any
        /// failure other than a cancelled SVG export, and after-render handlers run on the
        /// Dispatcher can let their exceptions out.
        /// </summary>
        private void _LcuRender()
        {

            m_frameRenderingQueued = true;
            #region disposed objects may not be used
            // A disposing or disposed chart only gets a warning message and draws nothing. This
            // check comes before everything else so that no device or resource is touched after
            // disposal.
            if (m_bDisposed || m_bDisposing)
            {
                SendMessage(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, "LightningChartUltimat instance is being disposed or is already disposed. It is not possible to use any methods while the instance is being disposed or after it is disposed. ", new StackTrace().ToString(), false, null);
                return;
            }
            #endregion
            _CheckEffectServices();
            // Either suspension flag or a nonzero suspend count skips the frame entirely; the
            // frame is not queued for later here.
            if (m_bRenderSuspended || m_renderSuspendCount != 0)
            {
                m_bWaitingForFrame = false;
                return;
            }

            // A frame already scheduled on `m_tDrawTimer` (see the DispatcherTimerRenderer case
            // below) makes ordinary requests return, so only that timer tick draws it. A forced
            // frame ignores the pending one.
            if (m_bDelayedFramePending && !m_bForceNewFrame)
            {
                m_bWaitingForFrame = false;
                return;
            }
            if (m_bDesignerMode)
                _DesignerMode();
            // GDI rendering is requested only through the ViewXY render options; either options
            // object being null keeps the Direct3D path.
            bool bUseGDI = false;

            if (m_renderOptions != null)
                if (m_renderOptions.m_renderOptionsViewXY != null)
                    bUseGDI = m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;

            int actualStatus;
            _GetActualStatus(out actualStatus);
            // A missing key gives status 0, which later shows the no-license message and skips all
            // chart drawing.
            int status = m_objectKey != null ? m_objectKey.Status : 0;


            // With no validation done, an actual status of 0 and a nonzero duration, the status is
            // replaced by `m_keyStatus` under the `m_objExpireDate` lock and a licensing message
            // is sent.
            if (!m_bIsLicenseValidated && actualStatus == 0 && m_duration != 0)
            {
                lock (m_objExpireDate)
                {
                    actualStatus = m_keyStatus;
                    SendMessage(MessageSeverity.RecoverableError, MessageType.LicensingError, "Control not in Design Mode", string.Format("Control must be in Design Mode to initialize for the first time (add the control to the Visual Tree: window, page, etc.). Rendering is paused for {0} days. For using LightningChart without watermarks (disabling all the warnings), there's a need to validate the control at the end user machines which don't have the development license. License can be validated by launching an executable file created specially at the development or standalone license state (trial mode disabled). After validation, rendering must continue for {0} days based on server time at validation, after which the rendering is disabled.", m_duration), "", false, null);
                }
            }
            if (m_bIsLicenseValidated)
            {
                // `Environment.TickCount` is in milliseconds, so this fires once more than 4000 ms
                // have passed since `m_iLicenseValidationTime`. The subtraction stays correct
                // across the tick counter's wrap because it is done in int arithmetic.
                if (Environment.TickCount - m_iLicenseValidationTime > 1000 * 4)
                {
                    lock (m_objExpireDate)
                    {
                        actualStatus = m_keyStatus;
                        SendMessage(MessageSeverity.RecoverableError, MessageType.LicensingError, "Control not in Design Mode", string.Format("Control must be in Design Mode to initialize for the first time (add the control to the Visual Tree: window, page, etc.). After validation, rendering must continue for {0} days based on server time at validation, after which the rendering is disabled.", m_duration), "", false, null);
                    }
                }

                // An actual status of 21 counts as 0 only during the first 4000 ms after
                // validation; later it is kept as read.
                if (actualStatus == 21)
                {
                    if (Environment.TickCount - m_iLicenseValidationTime < 1000 * 4)
                    {
                        actualStatus = 0;
                    }
                }
            }

            // GDI rendering overrides the configured destination with `RenderingSource.GDI`;
            // offline and file destinations otherwise come from `m_renderDestination`.
            RenderingSource destination = m_renderDestination;
            if (bUseGDI)
                destination = RenderingSource.GDI;

            // This is the clear colour handed to the GDI engine below: black unless a background
            // fill exists, in which case it is that fill's colour.
            m_iColorRenderDeviceClear = System.Drawing.Color.Black.ToArgb();

            if (m_fillBackground != null)
                m_iColorRenderDeviceClear = m_fillBackground.m_color.ToArgb();

            m_bGdiRenderingActive = false;


            #region GDI rendering

            // The GDI path needs GDI requested or triggered, a key status above 0, an actual
            // status of at most 2 and a GDI render target. If any of these fails, the frame goes
            // to the Direct3D path below.
            if ((bUseGDI || m_bTriggerGDIRender) && m_objectKey.Status > 0 && actualStatus <= 2 && m_rdGdi != null)
            {
                // The render object is created lazily on the first GDI frame and reused after
                // that.
                if(m_rdGdi.renderObject == null)
                    m_rdGdi.CreateRenderObject(this);

                #region clearing
                // A pending back-buffer recreation that fails aborts the frame at once.
                // `m_renderResult` and the waiting flag are left as they were.
                if (m_bBackBufferRecreatePending && !_RecreateBackBuffer(m_iPreviousRenderWidth, m_iPreviousRenderHeight))
                {
                    return;
                }
                m_iPreviousRenderWidth = m_iRenderWidth;
                m_iPreviousRenderHeight = m_iRenderHeight;

                if (m_chartType == Arction.Wpf.Charting.ActiveView.ViewXY && m_viewXY != null)
                {
                    // A ViewXY without at least one X and one Y axis cannot be laid out, so the
                    // frame ends as Ready and the completion callback runs with nothing drawn.
                    if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 || m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
                    {
                        m_bTriggerGDIRender = false;
                        lock (m_RenderLockObject)
                        {
                            m_renderResult = LcuRenderResult.Ready;
                        }
                        m_iForcedRenderCount = 0;
                        if (m_bUseRenderCompletedAction && m_actionRenderCompleted != null)
                            m_actionRenderCompleted();

                        m_bWaitingForFrame = false;
                        return;
                    }

                    // Offline export draws at the layout rectangle's size. The current size and
                    // margins are saved first and are put back in the finally block, even when
                    // painting throws.
                    if (destination == RenderingSource.Offline)
                    {
                        _SaveRenderingSize();
                        _InitOfflineRenderingSize();
                    }
                    // The GDI renderer is kept between frames and rebuilt only when the
                    // destination mode or the export file name changes. For example, switching
                    // from screen to a file export creates a new one.
                    if (m_viewXY_GDIRenderer == null || m_viewXY_GDIRenderer.Mode != destination ||
                         m_viewXY_GDIRenderer.FileName != m_renderExportFileFullName)
                    {
                        m_viewXY_GDIRenderer = new _ViewXY_GDIRenderer(this, destination, m_renderExportFileFullName);
                    }

                    try
                    {
                        _PaintViewXYToGDI(m_viewXY_GDIRenderer);
                    }
                    catch (Exception ex)
                    {
                        // A cancelled SVG export is the only failure handled here. The error
                        // handler is reset, the partly written file is deleted and the frame ends
                        // as Ready. Every other exception is rethrown after the finally block has
                        // run.
                        if (ex is ChartException)
                        {
                            var chartEx = ex as ChartException;
                            if (chartEx.ExceptionInfo.ChartMessageInfo.MessageType == MessageType.CancelSVGRendering)
                            {
                                _LcuProcessErrorHandler(this, this, 0, "");
                                if (File.Exists(m_renderExportFileFullName))
                                    File.Delete(m_renderExportFileFullName);
                                lock (m_RenderLockObject)
                                {
                                    m_renderResult = LcuRenderResult.Ready;
                                }
                                m_iForcedRenderCount = 0;
                                m_bWaitingForFrame = false;
                                return;
                            }
                            throw;
                        }
                        throw;
                    }
                    finally
                    {
                        #region restore settings
                        if (destination == RenderingSource.Offline)
                        {
                            _RestoreRenderingSize();
                        }
                        #endregion
                        m_bTriggerGDIRender = false;
                        // Runs in finally, so the completion callback fires on success, on
                        // cancellation and on failure, and a failed export leaves no frame
                        // waiting.
                        if (m_bUseRenderCompletedAction && m_actionRenderCompleted != null)
                            m_actionRenderCompleted();
                        m_bWaitingForFrame = false;
                    }



                    // Only a successful paint reaches this point, because both failure paths in
                    // the catch either return or rethrow.
                    m_iForcedRenderCount = 0;

                    return;
                }
                else if (m_rdGdi is ViewRoundBase)
                {

                    #region restore settings
                    // The round-view GDI path uses the same offline size setup as ViewXY. It has
                    // no restore step here, and the frame then continues into the main drawing
                    // path with `m_bGdiRenderingActive` set.
                    if (destination == RenderingSource.Offline)
                    {
                        _SaveRenderingSize();
                        _InitOfflineRenderingSize();
                    }
                    #endregion


                    // The GDI engine is created and initialized once. Later frames only update its
                    // export file name and destination, because the chosen destination can change
                    // from call to call.
                    if (m_reGDI == null)
                    {
                        m_reGDI = new Arction.RenderingEngineGDI.RenderingEngineGDI(this, GdiDestinationOf(destination), m_renderExportFileFullName);
                        EngineInitSettings t = _CreateEngineInitSettings();
                        m_reGDI.Initialize(this, t);
                        // This branch is only entered for a ViewRoundBase target, so the test is
                        // true and clip optimization is switched off here.
                        m_reGDI.AllowClipOptimization = !(m_rdGdi is ViewRoundBase);
                    }
                    else
                    {
                        m_reGDI.fileName = m_renderExportFileFullName;
                        m_reGDI.destination = GdiDestinationOf(destination);

                    }
                    // The clear colour and the layout offset are set again on every frame, since
                    // either can change between frames.
                    m_reGDI.ClearingColor = m_iColorRenderDeviceClear;
                    m_reGDI.PrintOffset = new PointFloat(m_rectLayout.X, m_rectLayout.Y);
                    // This is called only when a GDI render was explicitly triggered, not when GDI
                    // came from the ViewXY options alone.
                    if (m_bTriggerGDIRender)
                        m_reGDI.I();
                    // If the engine reports that it cannot be used after setup, a ChartException
                    // is thrown. Nothing in this method catches it.
                    if (!m_reGDI.Usable)
                        throw new ChartException(this, MessageType.RenderDeviceCreateFailed, DM.GetString(14217), true);
                    m_bGdiRenderingActive = true;
                }
                #endregion
            }
            #endregion



            _AssignQualityRenderingProperties();
            bool bErrorShown = false;
            // The start tick feeds both the pacing calculation and, at the end,
            // `m_iLastFrameTime`.
            int tickStart = Environment.TickCount;

            #region settimer sohjaus
            // Pacing, device-state checks and the switch to Rendering all happen under
            // `m_RenderLockObject`, so two callers cannot both pass the busy check and render at
            // once.
            lock (m_RenderLockObject)
            {
                #region in_lostdevice
                // After a lost device the method waits 10 ms, then asks the device for its state.
                // Any nonzero code means it is still lost and the frame is dropped; a zero code
                // marks it Restored.
                if (m_deviceState == RenderDeviceState.DeviceInLost)
                {
                    System.Threading.Thread.Sleep(10);
                    if (m_rd != null)
                    {
                        if (m_rd.GetDeviceState().Code != 0)
                        {
                            m_bWaitingForFrame = false;
                            return;
                        }
                        m_deviceState = RenderDeviceState.Restored;
                    }
                }
                #endregion
                #region waiting for recreation of renderEngine
                // While the engine is temporarily not initialized, a 500 ms DispatcherTimer is
                // started (created once, started only if stopped) to retry creation. No frame is
                // drawn meanwhile.
                if (m_deviceState == RenderDeviceState.RenderEngineNotTemporarilyInitialized)
                {
                    if (m_timerRenderDeviceRecreater == null)
                    {
                        m_timerRenderDeviceRecreater = new DispatcherTimer();
                        m_timerRenderDeviceRecreater.Interval = TimeSpan.FromMilliseconds(500);
                        m_timerRenderDeviceRecreater.Tick += m_timerRenderDeviceRecreater_Tick;
                    }
                    if (!m_timerRenderDeviceRecreater.IsEnabled)
                        m_timerRenderDeviceRecreater.Start();
                    m_iForcedRenderCount = 0;
                    _ShowRenderEngineError();
                    m_bWaitingForFrame = false;
                    return;
                }
                #endregion

                // A frame interval of 0 or less means no pacing: the idle time computed below is
                // not used.
                int frameRateLimitInMilliseconds = 0;
                LCURenderRequestDelayMethod delayMethod = m_LcuRenderRequestDelayMethod;
                if (m_renderOptions != null)
                    frameRateLimitInMilliseconds = m_renderOptions.FrameInterval;
                // When the key status is 1, the actual status is 2 and the key does not lift the
                // restriction, the restricted delay method and the `m_lFrameIntLimit` interval
                // replace the configured ones. `bErrorShown` then adds `m_sErrorMsg` to the
                // on-screen message.
                if (status == 1 && actualStatus == 2 && !m_objectKey.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
                {
                    delayMethod = m_restrictedRenderRequestDelayMethod;
                    frameRateLimitInMilliseconds = m_lFrameIntLimit;
                    bErrorShown = true;
                }

                #region calculate the Time that the scene should be idle if it can be rendered faster
                // `m_iLastError` accumulates how late (positive) or early (negative) each frame
                // started compared with its intended tick. It is clamped to ±500 ms so one long
                // stall cannot distort pacing for long. It starts at 0 until a first intended tick
                // exists.
                m_iLastError += m_iIndendedNextTick == 0 ? 0 : tickStart - m_iIndendedNextTick;
                m_iLastError = Math.Min(m_iLastError, 500);
                m_iLastError = Math.Max(m_iLastError, -500);
                m_iIndendedNextTick = m_iLastFrameTickCount + frameRateLimitInMilliseconds;
                // Example: the last frame started at tick 1000 with a 20 ms limit and an error of
                // 0, and this call starts at tick 1005. The intended tick is 1020, so the idle
                // time is 1020 - 1005 - 0 = 15 ms. If the next call then starts at 1023, it adds 3
                // to the error.
                int realAdditionalIdleTime = m_iIndendedNextTick - tickStart - m_iLastError;
                #endregion
                m_iLastFrameTime = 0;

                // A forced frame skips the wait even when idle time remains.
                bool bNoIdleTime = frameRateLimitInMilliseconds <= 0 || realAdditionalIdleTime <= 0;
                if (!bNoIdleTime && !m_bForceNewFrame)
                {
                    switch (delayMethod)
                    {
                        // This sleeps on the calling thread while still holding
                        // `m_RenderLockObject`, then draws in the same call.
                        case LCURenderRequestDelayMethod.TestRenderingContinuing:
                            if (!bNoIdleTime)
                                System.Threading.Thread.Sleep(realAdditionalIdleTime);
                            break;
                        // Instead of blocking, a timer is (re)started for the remaining idle time
                        // and this call returns. `m_bDelayedFramePending` makes other requests
                        // return until the timer's handler runs.
                        case LCURenderRequestDelayMethod.DispatcherTimerRenderer:
                            m_bDelayedFramePending = true;
                            if (m_tDrawTimer == null)
                            {
                                m_tDrawTimer = new DispatcherTimer(m_priorityTimer, Dispatcher);
                                m_tDrawTimer.Tick += DrawChartFromDealayedSystem;
                            }
                            m_tDrawTimer.IsEnabled = false;
                            // TimeSpan ticks are 100 ns, so milliseconds × 10000 gives the
                            // interval. For example, 15 ms becomes 150000 ticks.
                            m_tDrawTimer.Interval = new TimeSpan(realAdditionalIdleTime * 10000);
                            m_tDrawTimer.Start();

                            _ShowRenderEngineError();
                            m_bWaitingForFrame = false;
                            return;
                        // Any other delay method value is rejected with NotImplementedException,
                        // which leaves the method while the lock is released.
                        default:
                            throw new NotImplementedException(DM.GetString(14361));
                    }
                }
                // The frame's start tick is taken after any sleep, so the next frame's intended
                // tick is measured from when drawing really began.
                m_iLastFrameTickCount = Environment.TickCount;
                #region last checks

                // A frame already waiting, rendering or busy, a device that is unavailable or
                // lost, missing options, a None device type, a disposing device or a positive
                // suspend count all drop this frame. The engine error text is refreshed on every
                // such drop.
                if (m_renderResult == LcuRenderResult.Waiting ||
                    m_renderResult == LcuRenderResult.Rendering ||
                    m_renderResult == LcuRenderResult.Busy ||
                    m_deviceState == RenderDeviceState.Unavailable ||
                    m_deviceState == RenderDeviceState.DeviceLost ||
                    m_renderOptions == null || m_renderOptions.m_deviceType == RendererDeviceType.None ||
                    (m_rd != null && m_rd.IsDisposing) || m_renderSuspendCount > 0)
                {
                    m_iForcedRenderCount = 0;
                    _ShowRenderEngineError();
                    m_bWaitingForFrame = false;
                    return;
                }
                #endregion
                _CleanRenderEngineError();
                // Set under the lock so that concurrent callers are turned away by the busy check
                // above until this frame puts it back to Ready.
                m_renderResult = LcuRenderResult.Rendering;
            }
            #endregion

            // `bFrameEnded` is true until StartDrawingFrame has run, so the catch block ends a
            // frame only when one was actually started.
            bool bFrameEnded = true;
            try
            {

                #region render device creating
                // With no usable device, the device is destroyed and recreated and this frame ends
                // as Ready. The completion callback runs so callers waiting on it are released.
                if (m_rd == null || !m_rd.IsValidDevice())
                {
                    _DestroyCreateRenderDevice3D();
                    lock (m_RenderLockObject)
                    {
                        m_renderResult = LcuRenderResult.Ready;
                        m_iForcedRenderCount = 0;
                    }
                    if (m_bUseRenderCompletedAction && m_actionRenderCompleted != null)
                        m_actionRenderCompleted();
                    m_bWaitingForFrame = false;
                    return;
                }
                #endregion
                #region wait bitmaps to be loaded


                // The device is valid here, so any pending recreation retry is stopped.
                if (m_timerRenderDeviceRecreater != null)
                {
                    if (m_timerRenderDeviceRecreater.IsEnabled)
                        m_timerRenderDeviceRecreater.Stop();
                }
                // Resources still loading, or a device not ready, end the frame as Ready without
                // drawing. The lock is used because this method may run on a thread other than the
                // Dispatcher.
                if (m_renderResources == null || !m_rd.IsReadyForDrawing())
                {
                    // may be in separate thread
                    lock (m_RenderLockObject)
                    {
                        m_renderResult = LcuRenderResult.Ready;
                    }
                    m_iForcedRenderCount = 0;

                    return;
                }
                #endregion
                #region LCU size changed
                if (m_bBackBufferRecreatePending && !_RecreateBackBuffer(m_iPreviousRenderWidth, m_iPreviousRenderHeight))
                {
                    lock (m_RenderLockObject)
                    {
                        m_renderResult = LcuRenderResult.Ready;
                    }
                    return;
                }


                // A zero or negative size is recomputed from ActualWidth and ActualHeight scaled
                // by DPI. If it is still not positive, for example in a collapsed control, the
                // frame is skipped as Ready.
                if (m_iRenderWidth <= 0 || m_iRenderHeight <= 0)
                    _LcuUpdateSceneSize((int)ActualWidth, (int)ActualHeight);
                if (m_iRenderWidth <= 0 || m_iRenderHeight <= 0)
                {
                    m_iForcedRenderCount = 0;

                    lock (m_RenderLockObject)
                    {
                        m_renderResult = LcuRenderResult.Ready;
                    }
                    m_bWaitingForFrame = false;
                    return;
                }
                m_iPreviousRenderWidth = m_iRenderWidth;
                m_iPreviousRenderHeight = m_iRenderHeight;
                #endregion

                // The full-scene rectangle is built once, at the size current at that moment, and
                // reused by later frames.
                if (m_fullSceneRectangle == null)
                    m_rd.MakeRectangle(new RectangleF(0, 0, m_iRenderWidth, m_iRenderHeight), 0d, Color.White, Color.White, ref m_fullSceneRectangle);

                if (m_actionEventRendering != null)
                {
                    BeforeRenderingEventArgs beforeRenderingArgs = new BeforeRenderingEventArgs();
                    beforeRenderingArgs.Chart = this;
                    // The before-rendering event gets the control's ActualWidth and ActualHeight
                    // in device-independent units, while the render size is multiplied by the DPI
                    // factors. At a factor of 1.5, a 400-wide control reports 400 here but renders
                    // 600 pixels.
                    beforeRenderingArgs.Height = (int)ActualHeight;
                    beforeRenderingArgs.Width = (int)ActualWidth;
                    m_actionEventRendering(this, beforeRenderingArgs);
                }

                // Only in 32-bit processes (pointer size 4) is the floating-point precision set to
                // 24-bit when the device does not preserve the FPU precision.
                if (!m_rd.IsFpuPrecisionPreserved())
                    { if (IntPtr.Size == 4) Arction.Wpf.Charting.Internal.FloatingPointControl.SetPrecision(Arction.Wpf.Charting.Internal.FloatingPointControl.PrecisionMode.Precision24); }

                phaseWidth = m_iRenderWidth;
                phaseHeight = m_iRenderHeight;

                #region BeginRenderWPF
                // Readiness is checked a second time right before BeginRenderWPF; if it fails, the
                // frame ends as Ready without starting drawing.
                if (m_rd.IsReadyForDrawing())
                {
                    m_rd.BeginRenderWPF(m_iRenderWidth, m_iRenderHeight);
                }
                else
                {
                    // may be in separate thread
                    lock (m_RenderLockObject)
                    {
                        m_renderResult = LcuRenderResult.Ready;
                    }
                    m_bWaitingForFrame = false;
                    return;
                }
                #endregion

                #region PreDraw
                // Stencil and depth testing are switched off before the frame starts, as the
                // starting state for the view drawing below.
                m_bReduceQualityRendering = false;
                m_rd.DisableStencil();
                m_rd.SetRenderState(RenderState.ZEnable, false);
                m_bDrawingFrame = true;
                m_rd.StartDrawingFrame(true);
                // From here until EndDrawingFrame, an exception makes the catch block close the
                // started frame.
                bFrameEnded = false;

                // The device is cleared to the background fill colour, or to white when there is
                // no fill. This differs from the black default used for the GDI clear colour.
                if (m_fillBackground != null)
                {
                    m_rd.Clear(m_fillBackground.m_color, 1.0f, 0);

                }
                else
                {
                    m_rd.Clear(Color.White, 1.0f, 0);
                }
                m_iForcedRenderCount = 0;
                #endregion

                #region ChartToDraw()
                // `str` collects at most one message naming content that was not drawn for the
                // active view. It is shown later together with any license warning.
                string str = null;
                if (status > 0)
                {
                    // Chart content is drawn only with a key status above 0 and either an actual
                    // status of 0, the restricted-rate case, or a key that lifts the restriction.
                    // Otherwise only the background and messages appear.
                    if (actualStatus == 0 || bErrorShown || (m_objectKey.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense))
                    {
                        // Each view is drawn only when its entries in `_featureNumbers` are
                        // positive. When an entry is zero but the view holds matching content,
                        // `str` gets the text for that content instead.
                        int[] numFeats = this._featureNumbers;

                        bool bSeries3DNonVolume = m_view3D.GetAll3DSeries().Count > 0 || m_view3D.GetAll3DModels().Count > 0;
                        bool bSeries3DVolume = m_view3D.m_listVolumeModels.Count > 0;
                        switch (m_chartType)
                        {
                            // The 3D view draws if either of its two entries is positive. If just
                            // one is zero, a message is set only when series of the kind tied to
                            // that entry exist. If both are zero, the message depends on which
                            // kinds of content exist: one text for both kinds, or the text for the
                            // single kind.
                            case ActiveView.View3D:
                                if (numFeats[10] > 0 || numFeats[17] > 0)
                                {
                                    m_viewCurrent = m_view3D;

                                    _View3DDraw();
                                    // to compute colors' rgb instead of grayscale. WPF GPU no-antialiasing issue.
                                    m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);

                                    if (numFeats[10] < 1)
                                    {
                                        if (bSeries3DNonVolume)
                                            str = DM.GetString(3918);
                                    }
                                    else if (numFeats[17] < 1)
                                    {
                                        // Not able to render any 3D volume data
                                        if (bSeries3DVolume)
                                            str = DM.GetString(4009);
                                    }
                                }
                                else
                                {
                                    if (bSeries3DNonVolume && bSeries3DVolume)
                                        str = DM.GetString(4102);
                                    else if ((bSeries3DNonVolume || bSeries3DVolume))
                                    {
                                        if (bSeries3DNonVolume)
                                            str = DM.GetString(4225);
                                        else if (bSeries3DVolume)
                                            str = DM.GetString(4009);
                                    }
                                }

                                break;
                            // ViewXY follows the same pattern as 3D, using its series count and
                            // the map settings. Maps count as present when a map type is set or
                            // any tile layer exists.
                            case ActiveView.ViewXY:
                                bool bSeries2DNonVolume = m_viewXY.GetAll2DSeries().Count > 0;
                                bool bSeries2DMaps = m_viewXY.m_map.m_mapType != Maps.Map.MapType.Off || m_viewXY.m_map.m_listTileLayers.Count > 0;
                                if (numFeats[8] > 0 || numFeats[9] > 0)
                                {
                                    _ViewXYDrawFirst();
                                    if (numFeats[8] < 1)
                                    {
                                        if (bSeries2DNonVolume)
                                            str = DM.GetString(4286);
                                    }
                                    else if (numFeats[9] < 1)
                                    {
                                        // Not able to render any 2D map data
                                        if (bSeries2DMaps)
                                            str = DM.GetString(4377);
                                    }
                                }
                                else
                                {
                                    if (bSeries2DNonVolume && bSeries2DMaps)
                                        str = DM.GetString(4448);
                                    else if (bSeries2DNonVolume || bSeries2DMaps)
                                    {
                                        if (bSeries2DNonVolume)
                                            str = DM.GetString(4286);
                                        else if (bSeries2DMaps)
                                            str = DM.GetString(4377);
                                    }
                                }

                                break;
                            // Polar, Smith and Pie3D each depend on a single entry: the view is
                            // drawn when it is positive, otherwise only the message is set, even
                            // if the view is empty.
                            case ActiveView.ViewPolar:
                                if (numFeats[13] > 0)
                                    DrawPolar();
                                else
                                    str = DM.GetString(4563);
                                break;
                            case ActiveView.ViewSmith:
                                if (numFeats[FeatureIndexSmith] > 0)
                                    _ViewSmithDraw();
                                else
                                    str = DM.GetString(4644);
                                break;
                            case ActiveView.ViewPie3D:
                                if (numFeats[FeatureIndexPie3D] > 0)
                                {
                                    m_viewCurrent = m_viewPie3D;
                                    DrawPie3D();
                                }
                                else
                                    str = DM.GetString(4725);
                                break;
                        }

                        // Anti-aliasing is turned off after the view is drawn, so scroll bars and
                        // child control frames are drawn without it.
                        m_rd.EnableAntiAlias(false);

                        if (m_listHorizontalScrollBars != null)
                        {
                            foreach (HorizontalScrollBar hsb in m_listHorizontalScrollBars)
                            {
                                _PaintHorizontalScrollBarNormal(hsb);
                            }
                        }
                        if (m_listVerticalScrollBars != null)
                        {
                            foreach (VerticalScrollBar vsb in m_listVerticalScrollBars)
                            {
                                _PaintVerticalScrollBarNormal(vsb);
                            }
                        }
                        // Scroll bars are painted after the view, so they appear on top of it;
                        // child control frames come last.
                        DrawChildControlsFrames(m_rdGdi);
                    }
                }
                #endregion

                #region Draw Debug Error
                // The zoom rectangle is switched off while debug data and messages are drawn and
                // restored afterwards, so these overlays are not affected by it.
                bool rZoomRectEnabled = m_rd.ZoomRectEnabled;
                
                m_rd.ZoomRectEnabled = false;

                if (m_chartOptions.m_bShowDebugData)
                    _SetDebugInfo();
                // Status 0 shows only the no-license warning; no chart content was drawn above.
                if (status == 0)
                {
                    _ShowGeneralMsg(_GetActualChartDrawWarning(AlfErrorLevel.NoLicenseAvailable));

                }
                else if (status == 1)
                {
                    // The messages are joined with line breaks in this order: license warning,
                    // content message, restricted-rate message. For example, an actual status of 0
                    // with only `str` set shows `str` alone. If none applies, the demo or academic
                    // message is shown instead.
                    StringBuilder sb = null;
                    if (actualStatus > 0)
                    {
                        // An actual status of 2 adds no warning when the key lifts the
                        // restriction; any other positive value adds its warning.
                        if (!(actualStatus == 2 && m_objectKey.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense))
                        {
                            sb = new StringBuilder();
                            sb.Append(_GetActualChartDrawWarning((AlfErrorLevel)actualStatus));
                        }
                    }
                    if (str != null)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder();
                            sb.Append(str);
                        }
                        else
                        {
                            sb.AppendLine();
                            sb.Append(str);
                        }
                    }
                    if (bErrorShown)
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
                    else
                    {
                        if (m_isDemo)
                            _LcuShowFullVersionMessage_UserDemo();
                        else
                        {
                            if (m_objectKey.IsAcademic)
                                _LcuShowFullVersionMessage_Academic();
                        }
                    }
                }
                else if (status == 2)
                {
                    // Status 2 shows the warning for a positive actual status, otherwise the
                    // deployment message.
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


                m_rd.ZoomRectEnabled = rZoomRectEnabled;
                #endregion

                #region Post draw

                // The count was reset to zero before drawing, so the effect timer keeps running
                // only when the count was raised after that reset.
                if (m_iForcedRenderCount == 0)
                    this.m_effectControllerTimer.Stop();
                else
                    this.m_effectControllerTimer.Start();
                // This is set before the call so that an exception thrown by EndDrawingFrame does
                // not make the catch block end the frame a second time.
                bFrameEnded = true;
                EnumEndDrawingFrameResult endDrawResult = m_rd.EndDrawingFrame(m_bTweakPresentsDisabled, false);

                // Each device failure result maps to a device state. Most of them also destroy and
                // recreate the device at once. An occluded present only marks the device lost, and
                // the next frame first sleeps and polls the device.
                if (endDrawResult == EnumEndDrawingFrameResult.DeviceLost)
                {
                    m_deviceState = RenderDeviceState.DeviceLost;
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.NoDevice)
                {             
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.DriverInternalError)
                {
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.DeviceNotReset)
                {
                    m_deviceState = RenderDeviceState.Ready;
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.PresentOccluded)
                {
                    m_deviceState = RenderDeviceState.DeviceInLost;
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.PresentModeChanged)
                {
                    // The state is set before the resize and again after it, so it holds this
                    // value when the device is recreated, whatever the resize call left.
                    m_deviceState = RenderDeviceState.RenderEngineNotTemporarilyInitialized;
                    _LcuResizeRenderDevice(ActualWidth, ActualHeight, true);
                    m_deviceState = RenderDeviceState.RenderEngineNotTemporarilyInitialized;
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult == EnumEndDrawingFrameResult.InvalidPointer)
                {
                    if (m_rd == null)
                        m_deviceState = RenderDeviceState.Ready;
                    else
                        m_deviceState = RenderDeviceState.DeviceLost;
                    _DestroyCreateRenderDevice3D();
                }
                else if (endDrawResult != EnumEndDrawingFrameResult.OK)
                {
                    // This is thrown inside the try, so the general catch below reports it as an
                    // Unknown message rather than letting it leave the method.
                    throw new Exception("Unknown EndDrawingFrameResult");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The started frame is ended before the error is handled, so the device is not
                // left mid-frame.
                if (m_rd != null)
                {
                    if (bFrameEnded == false)
                        m_rd.EndDrawingFrame(true, true);
                }

                // A null reference leads to device recreation only when the device reports itself
                // invalid; otherwise it is only reported.
                if (ex is NullReferenceException)
                {
                    if (m_rd != null && !m_rd.IsValidDevice())
                    {
                        _DestroyCreateRenderDevice3D();
                    }
                    else
                    {
                        SendMessage(MessageSeverity.RecoverableError, MessageType.NullReference, ex.Source, ex.Message, ex.StackTrace, false, ex);
                    }
                }

                else if (ex is SharpDX.SharpDXException)
                {
                    // A shader compilation failure, the result code this code reports as a memory
                    // allocation error, and any other SharpDX error each send their own message.
                    // All three then recreate the device.
                    SharpDX.SharpDXException sharpEx = ex as SharpDX.SharpDXException;
                    var shader = ex as SharpDX.CompilationException;
                    if (shader != null)
                    {
                        SendMessage(MessageSeverity.RecoverableError, MessageType.ShaderLoadingFailed, shader.Source, shader.Message, ex.StackTrace, false, ex);
                    }
                    else if(sharpEx != null && sharpEx.ResultCode == (SharpDX.Result)0x8007000E)
                    {
                        SendMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, sharpEx.Source, sharpEx.Message, ex.StackTrace, false, sharpEx);
                    }
                    else
                    {
                        SendMessage(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, "Exception in GraphicsSystem.Draw: " + ex.Message, ex.StackTrace, false, ex);
                    }
                    _DestroyCreateRenderDevice3D();
                }
                else if(ex is RenderEngineException)
                {
                    // A render engine error is reported as engine reinitialization and recreates
                    // the device. Any other exception is only reported, so the method carries on
                    // to the after-render steps below.
                    SendMessage(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, "Exception in GraphicsSystem.Draw: " + ex.Message, ex.StackTrace, false, ex);
                    _DestroyCreateRenderDevice3D();
                }
                else
                {
                    SendMessage(MessageSeverity.RecoverableError, MessageType.Unknown, ex.Source, ex.Message, ex.StackTrace, false, ex);
                } 
            }
            // EndRenderWPF is attempted whenever a device exists, even after a failed frame. A
            // SharpDX failure here always recreates the device; other failures recreate it unless
            // the engine is already waiting for its recreation timer.
            if(m_rd != null)
            {
                try
                {
                    m_rd.EndRenderWPF();
                }
                catch(Exception ex)
                {
                    if(ex is SharpDX.SharpDXException)
                    {
                        _DestroyCreateRenderDevice3D();
                    }
                    else
                    {
                        if(m_deviceState != RenderDeviceState.RenderEngineNotTemporarilyInitialized)
                            _DestroyCreateRenderDevice3D();
                    }
                }
            }

            #region OnProcessEvents
            // Queued after-render events are dispatched only after the frame is presented. The
            // queue is shared with callers on other threads.
            if (m_queueBuffer != null)
            {
                // this must be synchronized, as many threads can call at the same time _LcuRender()
                int eventCount = m_queueBuffer.Count;
                if (eventCount > 0)
                {
                    bool onUsersOwnThread = Dispatcher.CheckAccess();
                    // The count is read without the lock, so it is checked again inside the lock
                    // before each Dequeue; another caller may empty the queue in between.
                    while (m_queueBuffer.Count != 0)
                    {
                        AfterRenderEvent afterRenderEvent;
                        lock (m_queueBuffer)
                        {
                            if (m_queueBuffer.Count == 0)
                                break;
                            afterRenderEvent = m_queueBuffer.Dequeue();
                        }
                        if (afterRenderEvent.m_eventDelegate != null)
                        {
                            // On the Dispatcher thread handlers run synchronously; from any other
                            // thread they are posted to it. A handler that throws sets the render
                            // result back to Ready (as after a drawn frame) before the exception
                            // leaves, so later frames are not dropped.
                            if (onUsersOwnThread)
                            {
                                try
                                {
                                    afterRenderEvent.m_eventDelegate.DynamicInvoke(afterRenderEvent.m_eventArgs);
                                }
                                catch
                                {
                                    lock (m_RenderLockObject)
                                    {
                                        if (m_renderResult == LcuRenderResult.Rendering)
                                            m_renderResult = LcuRenderResult.Ready;
                                    }
                                    m_bWaitingForFrame = false;
                                    throw;
                                }
                            }
                            else
                                this.Dispatcher.BeginInvoke(afterRenderEvent.m_eventDelegate, afterRenderEvent.m_eventArgs);
                            // For a LineSeriesCursor, the cursor value is set to the event's
                            // NewValue if they differ. On another thread this runs before the
                            // posted handler has executed.
                            if (afterRenderEvent.m_eventArgs[0] is LineSeriesCursor)
                            {
                                Views.ViewXY.PositionChangedEventArgs posArgs = afterRenderEvent.m_eventArgs[1] as Views.ViewXY.PositionChangedEventArgs;
                                if (posArgs.Cursor.m_dXValue != posArgs.NewValue)
                                    posArgs.Cursor.SetValueInternal(posArgs.NewValue);
                            }
                        }
                        else
                            SendMessage(MessageSeverity.Warning, MessageType.EventSystemError, this, "Some event delegate was null", "", false, null);
                    }

                    // The marker is posted after the handlers at the same default priority, so the
                    // Dispatcher runs it after them. If it does not signal within 10 s, the
                    // render result is set back to Ready (as after a drawn frame), the signal is
                    // disposed by the Dispatcher after the marker sets it, and the exception
                    // leaves this method uncaught.
                    if (!onUsersOwnThread)
                    {
                        // Wait for the events to be handled below.
                        ManualResetEvent finishedSignal = new ManualResetEvent(false);
                        this.Dispatcher.BeginInvoke(new Action(() => { finishedSignal.Set(); }), new object[0]);
                        bool success = finishedSignal.WaitOne(10000);
                        if (!success)
                        {
                            this.Dispatcher.BeginInvoke(new Action(finishedSignal.Dispose), new object[0]);
                            lock (m_RenderLockObject)
                            {
                                if (m_renderResult == LcuRenderResult.Rendering)
                                    m_renderResult = LcuRenderResult.Ready;
                            }
                            throw new Exception("Timedout");
                        }
                        finishedSignal.Dispose();
                    }
                }
            }


            // A pending error is shown by a 1000 ms timer. Removing the handler before adding it
            // keeps exactly one subscription across repeated frames.
            if (m_bTimeredErrorPending == true)
            {
                m_bTimeredErrorPending = false;
                if (m_timerErrorPending == null) m_timerErrorPending = new DispatcherTimer();
                m_timerErrorPending.Tick -= m_timerErrorPending_Tick;
                m_timerErrorPending.Tick += m_timerErrorPending_Tick;
                m_timerErrorPending.Interval = TimeSpan.FromMilliseconds(1000);
                m_timerErrorPending.Start();
            }
            // The result goes back to Ready only if this frame left it at Rendering, so a
            // different state set elsewhere is kept.
            lock (m_RenderLockObject)
            {
                if (m_renderResult == LcuRenderResult.Rendering)
                    m_renderResult = LcuRenderResult.Ready;
            }
            // Streaming output is collected after the result is Ready.
            if (m_streamOutput != null)
                _LcuGetStreamingRenderedOutput();

            #endregion


            #region OnAfterRender
            AfterRenderingEventHandler afterRenderingEventHandler = m_actionEventAfterRenderingXaml;
            // The after-rendering event is raised for every frame that reaches this point, whether
            // or not content was drawn.
            Instance_OnAfterRendering(afterRenderingEventHandler, new object[] { this, new AfterRenderingEventArgs { Chart = this } });
            m_bTriggerGDIRender = false;

            // The completion callback is one-shot on this path: it fires once and the flag is
            // cleared, so later frames do not call it again until it is re-armed.
            if (m_bUseRenderCompletedAction && m_actionRenderCompleted != null)
            {
                m_actionRenderCompleted();
                m_bUseRenderCompletedAction = false;
            }

            _AssignQualityRenderingProperties();
            // The chart status callback runs each frame unless silent mode is on or no status
            // handler is set.
            if (!m_bSilentMode && m_chartStatus != null)
            {
                _LcuChartStatus(m_bStatusLicenseValid, m_statusLicenseType, m_statusLicenseType.ToString(), m_bStatusActivationOK, m_bStatusAcademic, this, m_statusDuration, m_statusExpireDate, null);
            }

            m_bDrawingFrame = false;

            HighqualityFontConflictCheck();

            // The frame time covers the whole call from `tickStart`, including any pacing sleep,
            // event dispatch and callbacks.
            m_iLastFrameTime = Environment.TickCount - tickStart;

            m_bWaitingForFrame = false;

            // The frame counter and the queued flag are updated only by frames that reach the end;
            // every early return skips both.
            m_iRenderFrameCount++;

            m_frameRenderingQueued = false;
            #endregion
        } // PerformRendering


        /// <summary>
        /// Applies the restricted frame interval and render request delay method when a deployment key is used without a developer license.
        /// </summary>
        private void _ApplyRestrictedFrameRate(int actualStatus, int status, ref bool bErrorShown, ref int frameInterval, ref LCURenderRequestDelayMethod delayMethod)
        {
            // Unlike the inline block in `_LcuRender`, the restricted interval here is a minimum
            // and does not look at the key's no-restriction flag. For example, with a limit of 50,
            // an interval of 10 becomes 50 and 100 stays 100.
            if (m_renderOptions != null)
                frameInterval = m_renderOptions.FrameInterval;
            if (status == 1 && actualStatus == 2)
            {
                delayMethod = m_restrictedRenderRequestDelayMethod;
                if (frameInterval < m_lFrameIntLimit)
                    frameInterval = m_lFrameIntLimit;
                bErrorShown = true;
            }
        } // _Preparing



        /// <summary>
        /// Shows the render engine error text when the engine failures exceed the limit, otherwise removes it.
        /// </summary>
        private void _ShowRenderEngineError()
        {

            // The error state starts only when failures strictly exceed the limit. With a limit of
            // 3, the fourth failure shows the text; at or below the limit any shown text is
            // removed.
            bool bInErrorState = m_iRenderEngineFailures > m_iRenderEngineFailureLimit;
            if (!bInErrorState)
            {
                _CleanRenderEngineError();
                return;
            }
            // Create
            if (m_tbEngineError == null)
            {
                // The text block is created once and placed at (10, 10) on the container. While it
                // exists, later calls leave it unchanged until `_CleanRenderEngineError` removes
                // it.
                m_tbEngineError = new TextBlock();
                m_tbEngineError.Text = m_sRenderEngineErrorText;
                if (AALControlContainer != null)
                {
                    AALControlContainer.Children.Add(m_tbEngineError);
                    // Set initial position
                    Canvas.SetLeft(m_tbEngineError, 10);
                    Canvas.SetTop(m_tbEngineError, 10);
                }

                m_tbEngineError.Visibility = Visibility.Visible;
            }
        } // _InitRenderEngineError

        /// <summary>
        /// Removes the render engine error text.
        /// </summary>
        private void _CleanRenderEngineError()
        {
            // Removing the block and clearing the reference lets `_ShowRenderEngineError` create a
            // fresh one the next time the error state is reached.
            if (m_tbEngineError != null)
            {
                if (AALControlContainer != null)
                {
                    AALControlContainer.Children.Remove(m_tbEngineError);
                }
                m_tbEngineError = null;
            }
        } // _CleanRenderEngineError


        /// <summary>
        /// Show Conditional Warning
        /// </summary>
        public void HighqualityFontConflictCheck()
        {
            // The warning needs high font quality, a background fill with alpha 0 and Pie3D as the
            // current feature index. It is sent once while the condition holds; the flag is
            // cleared when the condition ends, so it can be sent again later.
            if (m_renderOptions != null && m_renderOptions.m_fontsQuality == FontsRenderingQuality.High && m_fillBackground != null && m_fillBackground.m_color.A == 0 && m_iCurrentFeatureIndex == FeatureIndexPie3D)
            {
                // Detected error
                if (!m_bChartFontRenderingConflictWarningShow)
                {
                    SendMessage(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "For high quality chart rendering, it's recommended to set the chart's fill background's alpha value to 255 (fully visible).", "", false, null);
                    m_bChartFontRenderingConflictWarningShow = true;
                }
            }
            else
                m_bChartFontRenderingConflictWarningShow = false;
        }

        /// <summary>
        /// The size in device-independent units is multiplied by the current DPI factors and cut
        /// off to whole pixels. For example, 333.5 × 1.25 = 416.875 gives 416.
        /// </summary>
        internal void _LcuUpdateSceneSize(double WidthDouble, double HeightDouble)
        {
            _UpdateDpiFactors();
            // ActualWidth -> scale factor consideration
            m_iRenderWidth = (int)(WidthDouble * m_dpiCurrentX);
            m_iRenderHeight = (int)(HeightDouble * m_dpiCurrentY);
        }
        /// <summary>
        /// The factors are read again each call, so a DPI change takes effect at the next size
        /// update and is also passed to the render device when one exists.
        /// </summary>
        internal void _UpdateDpiFactors()
        {
            DpiHelper.DpiAware = m_dpiAvailable;
            m_dpiCurrentX = DpiHelper.DpiXFactor;
            m_dpiCurrentY = DpiHelper.DpiYFactor;
            if (m_rd != null)
                m_rd.SetDpiFactor(m_dpiCurrentX, m_dpiCurrentY, m_dpiAvailable);
        }

        /// <summary>
        /// Offline export renders at the layout rectangle's size. The previous size is set to match
        /// so both size pairs agree, and the info-area label is rebuilt for the new size.
        /// </summary>
        private void _InitOfflineRenderingSize()
        {
            m_iRenderWidth = m_rectLayout.Width;
            m_iRenderHeight = m_rectLayout.Height;
            m_iPreviousRenderWidth = m_iRenderWidth;
            m_iPreviousRenderHeight = m_iRenderHeight;

            _InfoArea_CreateLabel();
        }

        #region GDI clearing BC
        /// <summary>
        /// Saves the render size and the ViewXY margins for `_RestoreRenderingSize`. It must run
        /// before an offline export changes them, and a second save before restoring overwrites the
        /// first.
        /// </summary>
        private void _SaveRenderingSize()
        {
            // Previous Render destination-image
            m_iRenderWidthOriginal = m_iRenderWidth;
            m_iRenderHeightOriginal = m_iRenderHeight;
            m_marginOriginal = new System.Windows.Forms.Padding(m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginTop, m_viewXY.m_iMarginRight, m_viewXY.m_iMarginBottom);
        }
        /// <summary>
        /// Puts back the saved size and margins, then clears the export renderer's transform and
        /// clip. The label is rebuilt for the restored size.
        /// </summary>
        private void _RestoreRenderingSize()
        {

            m_iRenderWidth = m_iRenderWidthOriginal;
            m_iRenderHeight = m_iRenderHeightOriginal;
            m_iPreviousRenderWidth = m_iRenderWidth;
            m_iPreviousRenderHeight = m_iRenderHeight;

            m_viewXY.m_iMarginLeft = m_marginOriginal.Left;
            m_viewXY.m_iMarginTop = m_marginOriginal.Top;
            m_viewXY.m_iMarginRight = m_marginOriginal.Right;
            m_viewXY.m_iMarginBottom = m_marginOriginal.Bottom;
            if (m_gdiExportRenderer != null)
            {
                if (m_gdiExportRenderer.GdiGraphics != null)
                {
                    m_gdiExportRenderer.GdiGraphics.ResetTransform();
                }
                m_gdiExportRenderer.SetClipRectangle(RectangleF.Empty);
            }

            _InfoArea_CreateLabel();
        }
        #endregion
#endregion
    }
}
