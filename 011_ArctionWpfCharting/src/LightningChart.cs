/*
 * Draws one chart frame on the render device while holding a frame lock, and decides for each call
 * whether a frame may be drawn at all, how long it must be delayed, which view is prerendered and
 * whether a vector or GDI output is written instead. RenderFrame takes the lock without waiting
 * and hands the work to RenderLockedFrame. It runs the exit clean-up, the XY map update and the
 * capture notification only when RenderLockedFrame returns true. Inside, the stages run in a fixed
 * order: status and pending-reset checks, license timing, the vector path, frame pacing under
 * m_objStatusLock, device drawing with an optional second 3D pass, mapping of the EndDrawingFrame
 * result to an engine state, draining of queued user notifications, and capture completion. The
 * state these stages share includes m_eStatus (mostly changed under m_objStatusLock),
 * m_eEngineState, and tick stamps from Environment.TickCount that are always compared through
 * DiffMilliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewXY;
using SDX = SharpDX;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Starts one frame. It does nothing while another frame holds the lock, and when the
        /// locked frame finishes normally it clears the capture wait flag, turns Drawing back to
        /// Idle and releases the lock.
        /// </summary>
        void RenderFrame()
        {
            // Set at the start of every call. It is set back to false only at the end of a frame
            // that completes through the normal frame-OK stage of RenderLockedFrame.
            m_bRenderFrameLocked = true;
            // Each frame starts with no second pass requested. Code run during the frame can set
            // this flag, and it is read before the first RenderScene and again after the first
            // EndDrawingFrame to decide whether the 3D view gets a second pass.
            _bIsRendererPreProcessPassNeeded = false;

            #region =============== frame locking ===============

            // A held lock means a frame is already running, so this call never draws. If the
            // engine is not Ready, the held lock is released so that a later call is not blocked,
            // and a Lost engine is rebuilt at once. In every case the call returns here.
            if (m_frameLock.IsHeld)
            {
                if (m_eEngineState != EngineState.Ready)
                {
                    m_frameLock.Exit();
                    if (m_eEngineState == EngineState.Lost)
                    {
                        RenderDisposalAndReinit();
                    }
                }
                return;
            }

            // TryEnter is given no timeout, so a lock owned elsewhere makes the call skip the
            // frame instead of waiting. An exception thrown while taking the lock also just skips
            // the frame and is not passed on.
            try
            {
                bool bGot = false;
                m_frameLock.TryEnter(ref bGot);
                if (!bGot)
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            #endregion =========== frame locking ==========

            // A false result means the capture or postponed-frame path has already released the
            // lock and reset the status itself. In that case the clean-up and the map update below
            // must not run. An exception from the frame (a failed export, a throwing event handler)
            // gets the clean-up before it is passed on, so later frames are not locked out.
            bool bCleanUp = true;
            try
            {
                bCleanUp = RenderLockedFrame();
            }
            finally
            {
                // This is the same exit work as at the end of a normal frame. The capture wait
                // flag is cleared, a Drawing status goes back to Idle, and the lock is released
                // only if it is still held, because some paths inside RenderLockedFrame already
                // release it.
                if (bCleanUp)
                {
                    m_bWaitingForFrame = false;
                    if (m_eStatus == LightningChartStatus.Drawing)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                    }

                    if (m_frameLock.IsHeld)
                    {
                        m_frameLock.Exit();
                    }
                }
            }
            if (!bCleanUp)
            {
                return;
            }

            // The map update and RaiseDrawFrame run after the lock is released, so they are
            // outside the frame lock. The map update applies only to the XY view.
            if (m_chartType == ActiveView.ViewXY)
            {
                UpdateMapAfterFrame();
            }

            // Captures waiting for this frame (SaveToStream, CopyToClipboard at another size).
            RaiseDrawFrame();
        }

        /// <summary>
        /// Renders the frame while the frame lock is held.
        /// </summary>
        /// <returns>True when the frame exit clean-up should be run.</returns>
        bool RenderLockedFrame()
        {
            // A disposed or disposing chart only logs a warning. It returns true so that
            // RenderFrame still runs its clean-up and releases the lock.
            if (m_bDisposed || m_bDisposing)
            {
                Error(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, StringTable.Get(13126), new StackTrace().ToString(), false, null);
                return true;
            }

            #region Test frame status

            // Pending changes are applied before the suspension checks, so they take effect even
            // when this frame is skipped.
            UpdatePendingChanges();
            // A nonzero drawing lock counter skips the frame. The BeforeRendering stage below
            // raises this counter while the user handler runs, so a frame requested from inside
            // that handler is turned away here.
            if (m_bRenderingSuspended || m_iDrawingLockCounter != 0)
            {
                return true;
            }
            // The idle flag is set when a frame is deferred to the idle timer in the pacing stage
            // below. Until then, later calls return at once, unless an immediate render is
            // requested.
            if (m_bIdleTimerPending && !m_bImmediateRender)
            {
                return true;
            }
            // A status still at Drawing means a frame is in progress, so this call does nothing
            // more.
            if (m_eStatus == LightningChartStatus.Drawing)
            {
                return true;
            }

            // The engine reset runs before the resource reload, so resources are reloaded into the
            // device produced by the reset.
            if (m_bEngineResetPending || m_eEngineState == EngineState.Lost)
            {
                ApplyEngineReset();
            }
            if (m_bResourceReloadPending)
            {
                ReloadResources();
            }

            #endregion Test frame status

            #region =============== Initialize ===============

            // The GDI view setting is read null-safely. Without render options or XY options,
            // device rendering is assumed.
            bool bGDIViewRendering = false;
            if (m_renderOptions != null && m_renderOptions.m_renderOptionsViewXY != null)
            {
                bGDIViewRendering = m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;
            }

            int totalEntireDrawing;
            // A failed license check starts a grace timer once, at the first failure. A passing
            // check stops it. m_iTimerStartLic keeps the tick of that first failure.
            bool bConsiderLicFail = !CheckLicensingResult(out totalEntireDrawing);
            if (bConsiderLicFail)
            {
                if (!m_bTimingStartedLic)
                {
                    m_bTimingStartedLic = true;
                    m_iTimerStartLic = GetMilliseconds();
                }
            }
            else
            {
                m_bTimingStartedLic = false;
            }
            // With no license object the status is treated as 0, which keeps the licensed view
            // block further down from running.
            int iLicStatus = m_license?.Status ?? 0;

            // Within 4000 ms of the first failure the frame is treated as licensed: the status is
            // forced to 1 and the drawing total to 0. After that, the total becomes WM_PAINT and a
            // warning is logged. Example: failure first seen at tick 10000; a frame at 13000 gives
            // a difference of 3000, so status 1 and total 0; a frame at 14500 gives 4500, so
            // WM_PAINT and the warning.
            if (m_bTimingStartedLic)
            {
                if (DiffMilliseconds(GetMilliseconds(), m_iTimerStartLic) > 4000)
                {
                    lock (m_objectClassLock)
                    {
                        totalEntireDrawing = WM_PAINT;
                        Error(MessageSeverity.Warning, MessageType.LicensingError, StringTable.Get(12905), string.Format(StringTable.Get(12923), m_iLicenseIssueCount), "", false, null);
                    }
                }
                else
                {
                    iLicStatus = 1;
                    totalEntireDrawing = 0;
                }
            }

            // Outside the second grace timer, a total of 0 combined with a nonzero issue count is
            // raised to WM_PAINT and reported as a recoverable error. The issue count is formatted
            // into the message.
            if (!m_bTimingStartedRepL && totalEntireDrawing == 0 && m_iLicenseIssueCount != 0)
            {
                lock (m_objectClassLock)
                {
                    totalEntireDrawing = WM_PAINT;
                    Error(MessageSeverity.RecoverableError, MessageType.LicensingError, StringTable.Get(12905), string.Format(StringTable.Get(12875), m_iLicenseIssueCount), "", false, null);
                }
            }

            // The second timer uses the same 4000 ms limit. Past the limit the total becomes
            // WM_PAINT. Below it, a total equal to FeatureNumberTraderPro is cleared to 0. At
            // exactly 4000 ms neither comparison is true, so the total is left as it is.
            if (m_bTimingStartedRepL)
            {
                if (DiffMilliseconds(GetMilliseconds(), m_iTimerStartRepL) > 4000)
                {
                    lock (m_objectClassLock)
                    {
                        totalEntireDrawing = WM_PAINT;
                        Error(MessageSeverity.Warning, MessageType.LicensingError, StringTable.Get(12905), string.Format(StringTable.Get(12923), m_iLicenseIssueCount), "", false, null);
                    }
                }
                if (totalEntireDrawing == FeatureNumberTraderPro && DiffMilliseconds(GetMilliseconds(), m_iTimerStartRepL) < 4000)
                {
                    totalEntireDrawing = 0;
                }
            }

            // When the GDI view setting is on, it overrides the preferred engine for this frame
            // only. m_renderEngineTypePrefer itself is not changed.
            RenderEngineType enginePrefer = m_renderEngineTypePrefer;
            if (bGDIViewRendering)
            {
                enginePrefer = RenderEngineType.GDI;
            }

            // The clearing color defaults to opaque black as ARGB and is replaced by the
            // background fill color when one exists. It is used as the GDI engine's clearing color
            // in the round-view branch.
            LightningChart _this = this;
            _this.m_iColorRenderDeviceClear = ColorRD.Black.ToArgb();
            if (m_fillBackground != null)
            {
                m_iColorRenderDeviceClear = m_fillBackground.m_color.ToArgb();
            }

            #endregion Initialize

            #region =============== Vector Bitmap libs ===============

            // Cleared on every frame. Only the round-view vector branch sets it back to true
            // before device drawing.
            m_bRenderingGDI = false;
            if (bGDIViewRendering || m_bTriggerGDIRender)
            {
                // The vector/GDI output is produced only for a positive license status, a drawing
                // total of at most 2 and an active view. Otherwise the frame goes on to normal
                // device rendering.
                if (m_license.Status > 0 && totalEntireDrawing <= 2 && m_activeView != null)
                {
                    if (m_activeView.m_owner == null)
                    {
                        m_activeView.SetOwner(this);
                    }
                    // When a resize has been announced but the size has not changed yet, the frame
                    // is skipped. This way no output is written at the old size.
                    if (m_bSizeChangeExpected && !HasSizeChanged(m_iPrevWidth, m_iPrevHeight))
                    {
                        return true;
                    }
                    m_iPrevWidth = m_iWidth;
                    m_iPrevHeight = m_iHeight;
                    SetDrawingRange(true);

                    //Rendering of Vector Bitmap in GDI plus Chart normal operation.
                    if (m_chartType == ActiveView.ViewXY && m_viewXY != null)
                    {
                        // An XY view without at least one X axis and one Y axis writes nothing. It
                        // clears the trigger, sets Idle, stops the effect tick and still invokes
                        // the frame-done callback, so waiting callers are released.
                        if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 ||
                            m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
                        {
                            m_bTriggerGDIRender = false;
                            lock (m_objStatusLock)
                            {
                                m_eStatus = LightningChartStatus.Idle;
                            }
                            m_iEffectControllerTimerTick = 0;
                            if (m_bFrameDoneNotify && m_frameDoneCallback != null)
                            {
                                m_frameDoneCallback.Invoke();
                            }
                            return true;
                        }

                        // For Direct2D output, overlapped chart drawing is turned off and on again
                        // before writing. The finally block below restores it whatever the
                        // outcome.
                        if (enginePrefer == RenderEngineType.D2D)
                        {
                            DisableChartDrawOverlapped();
                            EnableChartDrawOverlapped();
                        }

                        // The file cache is reused from frame to frame. It is rebuilt only when
                        // there is none yet, or when the engine type or save path differs from the
                        // one it was built with.
                        if (m_gdiCache == null || m_gdiCache.m_engineType != enginePrefer || m_gdiCache.m_strFilePath != m_strGDISavePath)
                        {
                            m_gdiCache = new GDIFileCache(this, enginePrefer, m_strGDISavePath);
                        }

                        // A ChartException of type CancelSVGRendering counts as a user cancel:
                        // progress goes back to 0, the output folder is deleted, the status
                        // becomes Idle and the frame ends normally. Any other exception is
                        // rethrown with its stack, leaves RenderLockedFrame, and gets
                        // RenderFrame's clean-up.
                        try
                        {
                            WriteVectorGraphicsToDisk(m_gdiCache);
                        }
                        catch (Exception x)
                        {
                            if (x is ChartException)
                            {
                                if ((x as ChartException).ExceptionInfo.ChartMessageInfo.MessageType == MessageType.CancelSVGRendering)
                                {
                                    UpdateProgress(this, this, 0u, "");
                                    ChartTools.DeleteFolderIfExists(m_strGDISavePath);
                                    lock (m_objStatusLock)
                                    {
                                        m_eStatus = LightningChartStatus.Idle;
                                    }
                                    m_iEffectControllerTimerTick = 0;
                                    return true;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                        finally
                        {
                            // Runs after success, cancel and rethrow alike, so the
                            // overlapped-drawing state, the trigger, the frame-done callback and
                            // the drawing range are always restored.
                            if (enginePrefer == RenderEngineType.D2D)
                            {
                                RestoreChartDrawOverlapped();
                            }
                            m_bTriggerGDIRender = false;
                            if (m_bFrameDoneNotify && m_frameDoneCallback != null)
                            {
                                m_frameDoneCallback.Invoke();
                            }
                            SetDrawingRange(true);
                        }

                        // The XY vector path ends the frame here and never reaches device drawing
                        // below.
                        m_iEffectControllerTimerTick = 0;
                        return true;
                    }

                    // Round views get a GDI engine that is created and initialized once. Later
                    // frames only point it at the current save path and destination.
                    if (m_activeView is ViewRoundBase)
                    {
                        if (enginePrefer == RenderEngineType.D2D)
                        {
                            DisableChartDrawOverlapped();
                            EnableChartDrawOverlapped();
                        }

                        //We do not want to create new object in every frame.
                        if (m_reGDI == null)
                        {
                            m_reGDI = new Arction.RenderingEngineGDI.RenderingEngineGDI(this, Arction.RenderingEngineGDI.RenderDestination.LC, m_strGDISavePath);
                            EngineInitSettings eis = GetEngineInitSettings();
                            m_reGDI.Initialize(this, eis);
                            // Inside this branch the view is always a ViewRoundBase, so clip
                            // optimization is set to false.
                            m_reGDI.AllowClipOptimization = !(m_activeView is ViewRoundBase);
                        }
                        else
                        {
                            m_reGDI.fileName = m_strGDISavePath;
                            m_reGDI.destination = Arction.RenderingEngineGDI.RenderDestination.LC;
                        }
                        m_reGDI.ClearingColor = m_iColorRenderDeviceClear;
                        m_reGDI.PrintOffset = new Arction.RenderingDefinitions.PointFloat((float)m_pointSubPixelOffset.X, (float)m_pointSubPixelOffset.Y);

                        // Called only on frames where a GDI render was explicitly triggered.
                        if (m_bTriggerGDIRender)
                        {
                            m_reGDI.I();
                        }

                        // An engine that is not usable ends the frame with an exception, which
                        // RenderFrame's clean-up handles before passing it on.
                        if (!m_reGDI.Usable)
                        {
                            throw new ChartException(this, MessageType.RenderDeviceCreateFailed, StringTable.Get(12851), true);
                        }

                        // Unlike the XY path, the round view continues into the normal device
                        // pipeline, with this flag marking the frame as GDI-rendered.
                        m_bRenderingGDI = true;
                    }
                    SetDrawingRange(true);
                }
            }

            #endregion Vector Bitmap libs

            #region =============== Test license common parameters ===============

            ResetFrameTimerPerformanceCount();

            // frameStart is the basis for the pacing error, for m_iLastTimeLimitation, and for the
            // measured frame time at the end.
            int frameStart = GetMilliseconds();
            bool bInvalid_Lic = false;
            lock (m_objStatusLock)
            {
                // An engine waiting to become healthy (set after an occluded present) sleeps 10 ms
                // while holding the status lock, then queries the device. A nonzero state code
                // skips the frame; code 0 returns the engine to Ready. With no device, the state
                // stays pending and the frame goes on.
                if (m_eEngineState == EngineState.PendingWaitHealthy)
                {
                    ChartTools.Sleep(10);
                    if (m_rd != null)
                    {
                        if (m_rd.GetDeviceState().Code != 0)
                        {
                            return true;
                        }
                        m_eEngineState = EngineState.Ready;
                    }
                }

                // A delayed initialization creates its 500 ms timer only once and starts it if it
                // is not running, then skips the frame. The timer is stopped in the pipeline below
                // once a valid device exists.
                if (m_eEngineState == EngineState.PendingInitDelayed)
                {
                    if (m_refTimerInitDelayed == null)
                    {
                        TimerCreate(ref m_refTimerInitDelayed, RenderOnTimerInitDelayed, 500, true);
                    }
                    if (ChartTools.IsStarted(m_refTimerInitDelayed) == false)
                    {
                        m_refTimerInitDelayed.Start();
                    }
                    m_iEffectControllerTimerTick = 0;
                    UpdateEngineErrorOverlay();
                    return true;
                }

                // Without render options the frame interval is 0, which disables pacing.
                int renderTolerance = 0;
                RenderDelayMode delayMode = m_renderDelayMode;
                if (m_renderOptions != null)
                {
                    renderTolerance = m_renderOptions.FrameInterval;
                }

                // For license status 1 and a total of 2, unless the deployment-key exemption
                // applies, the trial delay mode and tolerance replace the configured ones. The
                // frame is also marked as invalid-license for RenderScene.
                if (iLicStatus == 1 && totalEntireDrawing == 2 && !m_license.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
                {
                    delayMode = m_trialDelayMode;
                    renderTolerance = m_trialRenderToleranceMS;
                    bInvalid_Lic = true;
                }

                //Get rendering timestamp
                m_iLastError += (m_iIndendedNextTick == 0 ? 0 : DiffMilliseconds(frameStart, m_iIndendedNextTick));
                // m_iLastError accumulates how late frames start compared with the tick that was
                // intended for them, clamped to plus or minus 500 ms. The intended tick is taken
                // before it is recomputed. Example: intended 1000, start 1005, so the error
                // becomes 5. With the last frame at 990 and a tolerance of 20, the new intended
                // tick is 1010, and the remaining wait is 1010 - 1005 - 5 = 0.
                m_iLastError = Math.Min(m_iLastError, 500);
                m_iLastError = Math.Max(m_iLastError, -500);
                m_iIndendedNextTick = m_iLastTimeLimitation + renderTolerance;
                int renderingToleranceRaw = DiffMilliseconds(m_iIndendedNextTick, frameStart) - m_iLastError;
                m_iLastFrameTime = 0;

                // There is no delay when pacing is off or when no time is left before the intended
                // tick.
                bool bNoDelay = renderTolerance <= 0 || !(renderingToleranceRaw > 0);
                if (!bNoDelay && !m_bImmediateRender)
                {
                    if (renderingToleranceRaw < 0)
                    {
                        renderingToleranceRaw = renderTolerance;
                    }
                    // A wait longer than the tolerance itself, for example 35 ms against a 20 ms
                    // interval, is not honoured: the frame is drawn right away.
                    if (renderingToleranceRaw <= renderTolerance)
                    {
                        // In idle mode the frame is not drawn now. A one-shot timer is armed for
                        // the remaining milliseconds, and the idle flag makes later calls return
                        // early until then.
                        if (delayMode == RenderDelayMode.ThreadIdleRenderDelay)
                        {
                            m_bIdleTimerPending = true;
                            TimerCreate(ref m_refTimeIdle, RenderOnTimerIdle, renderingToleranceRaw, false);
                            m_refTimeIdle.Start();
                            UpdateEngineErrorOverlay();
                            return true;
                        }
                        else if (delayMode == RenderDelayMode.ThreadRenderDelay)
                        {
                            if (!bNoDelay)
                            {
                                ChartTools.Sleep(renderingToleranceRaw);
                            }
                        }
                        else
                        {
                            // Any other delay mode throws. The exception leaves through
                            // RenderFrame's clean-up.
                            throw new NotImplementedException(StringTable.Get(13051));
                        }
                    }
                }

                // This is the last gate before drawing. It is checked under the status lock,
                // together with the switch to Drawing, so another call cannot pass the same checks
                // at the same time.
                if (m_eStatus == LightningChartStatus.WaitRender || m_eStatus == LightningChartStatus.Drawing || m_eStatus == LightningChartStatus.Suspended ||
                    m_eEngineState == EngineState.Disabled || m_eEngineState == EngineState.Invalid || m_renderOptions == null ||
                    m_renderOptions.m_deviceType == RendererDeviceType.None || (m_rd != null && m_rd.IsDisposing) || m_iDrawingLockCounter > 0)
                {
                    m_iEffectControllerTimerTick = 0;
                    UpdateEngineErrorOverlay();
                    return true;
                }

                HideEngineErrorOverlay();
                m_eStatus = LightningChartStatus.Drawing; //To prevent event spamming.
            }

            #endregion Test license common parameters

            // bFrameEnded is false only between StartDrawingFrame and the first EndDrawingFrame,
            // so the catch block knows whether it must close an open frame. bDone false later
            // sends the frame down the postponed-capture path.
            bool bFrameEnded = true;
            bool bDone = true; //To be used to determine if the Capture should be emitted immediately or wait for next frame.

            #region =============== Start Render Pipeline ===============

            try
            {
                // A missing or invalid device is rebuilt and the frame is skipped. The frame-done
                // callback still fires.
                if (m_rd == null || !m_rd.IsValidDevice())
                {
                    RenderDisposalAndReinit();
                    lock (m_objStatusLock)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                        m_iEffectControllerTimerTick = 0;
                    }
                    if (m_bFrameDoneNotify && m_frameDoneCallback != null)
                    {
                        m_frameDoneCallback.Invoke();
                    }
                    return true;
                }

                if (ChartTools.IsStarted(m_refTimerInitDelayed))
                {
                    m_refTimerInitDelayed.Stop();
                }

                if (m_renderImage == null || !m_rd.IsReadyForDrawing())
                {
                    lock (m_objStatusLock)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                    }
                    m_iEffectControllerTimerTick = 0;
                    return true;
                }

                if (m_bSizeChangeExpected && !HasSizeChanged(m_iPrevWidth, m_iPrevHeight))
                {
                    lock (m_objStatusLock)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                    }
                    return true;
                }

                // When the stored size is degenerate it is refreshed from the control's actual
                // size. Truncation can still leave it degenerate: for example, an ActualWidth of
                // 1.9 gives 1, and the frame is skipped.
                if (m_iWidth <= 1 || m_iHeight <= 1)
                {
                    UpdateRenderSize((int)this.ActualWidth, (int)this.ActualHeight);
                }

                if (m_iWidth <= 1 || m_iHeight <= 1)
                {
                    m_iEffectControllerTimerTick = 0;
                    lock (m_objStatusLock)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                    }
                    return true;
                }

                m_iPrevWidth = m_iWidth;
                m_iPrevHeight = m_iHeight;

                #region =============== Resolve Map rendering ahead ===============

                // The map is resolved before drawing only for an XY view with a map object, a
                // positive feature entry at index 9 and the map type Off. While tiles are
                // downloading, an immediate render skips the frame. With an immediate render and
                // no image geometry change, bDone is set false, and the capture is postponed to
                // the next frame.
                if (m_chartType == ActiveView.ViewXY && m_viewXY != null && m_viewXY.m_map != null && _featureNumbers != null && _featureNumbers[9] > 0 && m_viewXY.m_map.m_mapType == Maps.Map.MapType.Off)
                {
                    DisconnectMapXAxesForMapRendering();
                    EnableMapControlXAxesMapping();

                    m_viewXY.m_map.m_bOpaqueGridTextures |= DoesViewRequireGridTextureOpaqueness();

                    bool bChangedImageGeom = m_viewXY.m_map.CheckChanges(m_iWidth, m_iHeight);
                    if (m_viewXY.m_map.m_bIsDownloading && m_bImmediateRender)
                    {
                        return true;
                    }
                    if (!bChangedImageGeom && m_bImmediateRender)
                    {
                        bDone = false;
                    }
                }

                #endregion

                // Updated only for frames that get this far. It is the last-frame time that the
                // next frame's pacing adds the interval to.
                m_iLastTimeLimitation = frameStart;

                // The full-size transparent rectangle is built once, at the size in effect at that
                // time.
                if (m_matTransparent == null)
                {
                    m_rd.MakeRectangle(new RectangleRD(0f, 0f, m_iWidth, m_iHeight),
                        0.0d, ColorRD.White, ColorRD.White, ref m_matTransparent);
                }

                SetBoundsInternal(m_iWidth, m_iHeight);

                //BeforeRendering
                if (m_beforeRendering != null)
                {
                    // The handler gets the control's actual size rather than the render size.
                    // Exceptions it throws are swallowed. The counter is raised while it runs, so
                    // frames it requests are skipped.
                    BeforeRenderingEventArgs eventArgs = new BeforeRenderingEventArgs();
                    eventArgs.Chart = this;
                    m_iDrawingLockCounter++;
                    try
                    {
                        eventArgs.Height = (int)this.ActualHeight;
                        eventArgs.Width = (int)this.ActualWidth;
                        m_beforeRendering(this, eventArgs);
                    }
                    catch
                    {
                    }
                    m_iDrawingLockCounter--;
                }

                //Set FPU precision.
                if (!m_rd.IsFpuPrecisionPreserved())
                {
                    // The x87 precision control exists only in 32-bit processes.
                    if (IntPtr.Size == 4)
                    {
                        // Forces 53-bit x87 precision when the device does not preserve FPU
                        // precision itself.
                        Internal.FloatingPointControl.SetPrecision(Internal.FloatingPointControl.PrecisionMode.Precision53);
                    }
                }

                m_iLastRenderWidth = m_iWidth;
                m_iLastRenderHeight = m_iHeight;

                if (m_rd.IsReadyForDrawing())
                {
                    // BeginRenderWPF is paired with the EndRenderWPF call that runs after the
                    // pipeline whenever a device exists, including after a handled exception.
                    m_rd.BeginRenderWPF(m_iWidth, m_iHeight);
                }
                else
                {
                    lock (m_objStatusLock)
                    {
                        m_eStatus = LightningChartStatus.Idle;
                    }
                    return true;
                }

                // Stencil, stipple effect and depth testing start turned off on every frame, so
                // state left over from the previous frame does not carry over.
                m_bStippleEffectEnabled = false;
                m_rd.DisableStencil();
                m_rd.SetRenderState(RenderState.ZEnable, false);

                m_bDrawCycleBegin = true;

                m_rd.StartDrawingFrame(true);

                // From here until the first EndDrawingFrame, an exception makes the catch block
                // close the frame.
                bFrameEnded = false;

                if (m_fillBackground != null)
                {
                    m_rd.Clear(m_fillBackground.m_color, 1f, 0);
                }
                else
                {
                    m_rd.Clear(ColorRD.White, 1f, 0);
                }

                m_iEffectControllerTimerTick = 0;

                #region =============== View rendering ===============

                // msgNo stays null unless the content shown lacks the matching feature. The chosen
                // message text is passed to RenderScene.
                string msgNo = null;
                bool bOutOfLicensed = false;
                // Views are prerendered only inside this block, and only for a positive license
                // status, feature numbers, a license object, and one of: a total of 0, the
                // invalid-license flag or the deployment exemption.
                if (iLicStatus > 0 && _featureNumbers != null && m_license != null)
                {
                    if (totalEntireDrawing == 0 || bInvalid_Lic || m_license.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
                    {
                        bOutOfLicensed = true;
                        int[] featureNumbers = _featureNumbers;

                        bool is3DSeriesInChart = m_view3D.GetAll3DSeries().Count > 0 || m_view3D.GetNonRenderedSeries().Count > 0;
                        bool hasVolumeModel = m_view3D.m_listVolumeModels.Count > 0;
                        // The 3D view is prerendered when either feature entry 10 or 17 is
                        // positive. If one of the two is missing, a message is chosen only when
                        // content needing it exists. When both are missing, the message depends on
                        // whether 3D series, volume models or both are present.
                        if (m_chartType == ActiveView.View3D)
                        {
                            if (featureNumbers[10] > 0 || featureNumbers[17] > 0)
                            {
                                m_lastActiveView = m_view3D;

                                Prerender3DView();

                                m_rd.SetRenderState<Arction.RenderingDefinitions.ShadeMode>(RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);

                                if (featureNumbers[10] < 1)
                                {
                                    if (is3DSeriesInChart)
                                    {
                                        msgNo = StringTable.Get(12970);
                                    }
                                }
                                else if (featureNumbers[17] < 1)
                                {
                                    if (hasVolumeModel)
                                    {
                                        msgNo = StringTable.Get(12956);
                                    }
                                }
                            }
                            else
                            {
                                //No license at all.
                                if (is3DSeriesInChart && hasVolumeModel)
                                {
                                    msgNo = StringTable.Get(12621);
                                }
                                else if (is3DSeriesInChart || hasVolumeModel)
                                {
                                    if (is3DSeriesInChart)
                                    {
                                        msgNo = StringTable.Get(12559);
                                    }
                                    else if (hasVolumeModel)
                                    {
                                        msgNo = StringTable.Get(12956);
                                    }
                                }
                            }
                        }
                        else if (m_chartType == ActiveView.ViewXY)
                        {
                            bool isXYSeriesInChart = m_viewXY.GetAll2DSeries().Count > 0;
                            bool isMapInChart = m_viewXY.m_map.m_mapType != Maps.Map.MapType.Off || m_viewXY.m_map.m_listTileLayers.Count > 0;
                            // A map flagged with a faulty size is zoomed to fit before the XY view
                            // is prerendered.
                            if (m_viewXY.m_map.m_bChartHasFaultySize)
                            {
                                m_viewXY.ZoomToFit();
                            }

                            // The XY view is prerendered when either entry 8 or 9 is positive, and
                            // its error page is reset. If one of the two is missing, a message is
                            // appended only when series or map content needing it exists.
                            if (featureNumbers[8] > 0 || featureNumbers[9] > 0)
                            {
                                Prerender2DView();

                                m_viewXY.m_emittedErrorPage = ErrorPage.None;

                                if (featureNumbers[8] < 1)
                                {
                                    if (isXYSeriesInChart)
                                    {
                                        msgNo += StringTable.Get(12777);
                                    }
                                }
                                else if (featureNumbers[9] < 1)
                                {
                                    if (isMapInChart)
                                    {
                                        msgNo += StringTable.Get(12763);
                                    }
                                }
                            }
                            else
                            {
                                //No license at all.
                                if (isXYSeriesInChart && isMapInChart)
                                {
                                    msgNo = StringTable.Get(12679);
                                }
                                else if (isXYSeriesInChart || isMapInChart)
                                {
                                    if (isXYSeriesInChart)
                                    {
                                        msgNo = StringTable.Get(12777);
                                    }
                                    else if (isMapInChart)
                                    {
                                        msgNo = StringTable.Get(12763);
                                    }
                                }
                            }
                        }
                        else if (m_chartType == ActiveView.ViewPolar)
                        {
                            // Polar, Smith and 3D pie views each need their own feature entry.
                            // Without it, the view is not prerendered and a message is set
                            // instead.
                            if (featureNumbers[13] > 0)
                            {
                                Prerender_ViewPolar();
                            }
                            else
                            {
                                msgNo = StringTable.Get(12413);
                            }
                        }
                        else if (m_chartType == ActiveView.ViewSmith)
                        {
                            if (featureNumbers[FeatureNumberViewSmith] > 0)
                            {
                                Prerender_ViewSmith();
                            }
                            else
                            {
                                msgNo = StringTable.Get(12324);
                            }
                        }
                        else if (m_chartType == ActiveView.ViewPie3D)
                        {
                            if (featureNumbers[FeatureNumberViewPie3D] > 0)
                            {
                                m_lastActiveView = m_viewPie3D;

                                Prerender_ViewPie3D();
                            }
                            else
                            {
                                msgNo = StringTable.Get(12299);
                            }
                        }

                        // Anti-aliasing is switched off after any prerender in this block.
                        m_rd.EnableAntiAlias(false);
                    }
                }

                // The zoom rectangle setting is saved here and written back after the frame, so
                // changes made during rendering do not last past this frame.
                bool zoomRectEnabled = m_rd.ZoomRectEnabled;

                #endregion

                // Non-3D views always get one scene pass here. A 3D view that asked for a
                // pre-process pass skips this pass and is drawn in the second pass below.
                if (!_bIsRendererPreProcessPassNeeded || m_chartType != ActiveView.View3D)
                {
                    m_rd.InitializeXYDraw();
                    RenderScene(bOutOfLicensed, iLicStatus, totalEntireDrawing, msgNo, bInvalid_Lic);
                }

                // The effect timer runs only when something during the frame set a nonzero tick.
                // Every early return above resets the tick to 0.
                if (m_iEffectControllerTimerTick == 0)
                {
                    m_effectControllerTimer.Stop();
                }
                else
                {
                    m_effectControllerTimer.Start();
                }

                bFrameEnded = true;

                EnumEndDrawingFrameResult eIsFramePresented;
                // The first argument is true when a pre-process pass is pending or presents are
                // disabled.
                eIsFramePresented = m_rd.EndDrawingFrame(_bIsRendererPreProcessPassNeeded || m_bTweakPresentsDisabled, false);

                // The second 3D pass starts only when the first EndDrawingFrame returned OK. It
                // reopens the frame, sets the clip to the area inside the margins, updates the 3D
                // matrix, renders again, and clears the pass flag.
                if (_bIsRendererPreProcessPassNeeded && m_chartType == ActiveView.View3D && eIsFramePresented == EnumEndDrawingFrameResult.OK)
                {
                    m_rd.StartDrawingFrame(true);
                    m_rd.EnableAntiAlias((m_renderOptions.m_uiAntiAliasLevel > 1));
                    // The engines have no order-independent blend of their own: the second pass draws the scene
                    // over the first one inside the same margins.
                    m_rd.SetClipRect(new RectangleRD(m_iMarginLeft, m_iMarginTop, (m_iWidth - m_iMarginLeft - m_iMarginRight), (m_iHeight - m_iMarginTop - m_iMarginBottom)));
                    m_rd.EnableAntiAlias(false);
                    Update3DMatrix();

                    RenderScene(bOutOfLicensed, iLicStatus, totalEntireDrawing, msgNo, bInvalid_Lic);
                    eIsFramePresented = m_rd.EndDrawingFrame(m_bTweakPresentsDisabled, false);
                    _bIsRendererPreProcessPassNeeded = false;
                }

                m_rd.ZoomRectEnabled = zoomRectEnabled;

                #region m_rd.EndDrawingFrame

                // Each device failure result is turned into an engine state and, where needed, an
                // immediate rebuild. An occluded present only marks the engine as waiting, so the
                // next frame polls the device's health before drawing.
                if (eIsFramePresented == EnumEndDrawingFrameResult.NoDevice)
                {
                    m_eEngineState = EngineState.Invalid;
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.DriverInternalError)
                {
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.DeviceNotReset)
                {
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.DeviceLost)
                {
                    m_eEngineState = EngineState.Lost;
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.PresentOccluded)
                {
                    m_eEngineState = EngineState.PendingWaitHealthy;
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.PresentModeChanged)
                {
                    // A present mode change resizes to the control's actual size and leaves the
                    // engine pending a delayed initialization before the rebuild. The next frame
                    // therefore arms the 500 ms init timer.
                    m_eEngineState = EngineState.PendingInitDelayed;
                    RequestResize(this.ActualWidth, this.ActualHeight, true);
                    m_eEngineState = EngineState.PendingInitDelayed;
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented == EnumEndDrawingFrameResult.InvalidPointer)
                {
                    // An invalid pointer with no device counts as Lost, which RenderFrame also
                    // rebuilds on re-entry. With a device it counts as Invalid.
                    if (m_rd == null)
                    {
                        m_eEngineState = EngineState.Lost;
                    }
                    else
                    {
                        m_eEngineState = EngineState.Invalid;
                    }
                    RenderDisposalAndReinit();
                }
                else if (eIsFramePresented != EnumEndDrawingFrameResult.OK)
                {
                    // Any other non-OK result throws. The catch block below reports it as an
                    // unknown error, and it is not passed on.
                    throw new Exception(StringTable.Get(12530));
                }

                #endregion m_rd.EndDrawingFrame
            }
            catch (Exception ex)
            {
                #region =============== Exception handling ===============

                // An exception thrown between StartDrawingFrame and the first EndDrawingFrame
                // closes the open frame here.
                if (m_rd != null && !bFrameEnded)
                {
                    m_rd.EndDrawingFrame(true, true);
                }
                if (ex is NullReferenceException)
                {
                    #region =============== Null ref ===============

                    // A null reference with an invalid device is treated as device loss and
                    // rebuilt. Otherwise it is reported as a recoverable error and the device is
                    // kept.
                    if (m_rd != null && !m_rd.IsValidDevice())
                    {
                        RenderDisposalAndReinit();
                    }
                    else
                    {
                        Error(MessageSeverity.RecoverableError, MessageType.NullReference, ex.Source, ex.Message, ex.StackTrace, false, ex);
                    }

                    #endregion Null ref
                }
                else if (ex is SDX.SharpDXException)
                {
                    #region =============== Shader exceptions ===============

                    // A shader compilation failure, an out-of-memory result and any other SharpDX
                    // failure are reported with different message types. All three rebuild the
                    // engine.
                    SDX.SharpDXException _ex = ex as SDX.SharpDXException;
                    SDX.CompilationException _exCompilation = ex as SDX.CompilationException;
                    if (_exCompilation != null)
                    {
                        Error(MessageSeverity.RecoverableError, MessageType.ShaderLoadingFailed, _exCompilation.Source, _exCompilation.Message, ex.StackTrace, false, ex);
                    }
                    else if (_ex != null && _ex.ResultCode == SDX.Result.OutOfMemory)
                    {
                        Error(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, _ex.Source, _ex.Message, ex.StackTrace, false, _ex);
                    }
                    else
                    {
                        Error(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, StringTable.Get(12460) + ex.Message, ex.StackTrace, false, ex);
                    }
                    RenderDisposalAndReinit();

                    #endregion Shader exceptions
                }
                else if (ex is RenderEngineException)
                {
                    #region =============== Engine exceptions ===============

                    Error(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, StringTable.Get(12460) + ex.Message, ex.StackTrace, false, ex);
                    RenderDisposalAndReinit();

                    #endregion Engine exceptions
                }
                else
                {
                    #region =============== Unknown ===============

                    Error(MessageSeverity.RecoverableError, MessageType.Unknown, ex.Source, ex.Message, ex.StackTrace, false, ex);

                    #endregion Unknown
                }

                #endregion Exception handling
            }

            #endregion Start Render Pipeline

            // A SharpDX failure in EndRenderWPF always rebuilds the engine. Other failures rebuild
            // it only when no delayed initialization is pending, because a pending one already
            // rebuilds through its timer.
            if (m_rd != null)
            {
                try
                {
                    m_rd.EndRenderWPF();
                }
                catch (Exception ex)
                {
                    if (ex is SDX.SharpDXException)
                    {
                        RenderDisposalAndReinit();
                    }
                    else
                    {
                        if (m_eEngineState != EngineState.PendingInitDelayed)
                        {
                            RenderDisposalAndReinit();
                        }
                    }
                }
            }

            #region =============== Event-handling - Get out of Frame locks! ===============

            // Queued user notifications are delivered after drawing, so handlers run outside the
            // device frame. On the dispatcher thread each one is invoked at once. From another
            // thread each is posted with BeginInvoke. Each dequeue is done under the queue's lock.
            if (_userEventRegister != null)
            {
                bool isMemb_userEventRegister = _userEventRegister.Count != 0;
                int iCounter = 0;
                if (isMemb_userEventRegister)
                {
                    bool bUserThread = this.Dispatcher.CheckAccess();
                    while (_userEventRegister.Count != 0)
                    {
                        NotificationEventArgs eventArgs;
                        Queue<NotificationEventArgs> que = _userEventRegister;
                        lock (que)
                        {
                            eventArgs = _userEventRegister.Dequeue();
                        }
                        iCounter++;

                        if (eventArgs.m_method != null)
                        {
                            if (bUserThread)
                            {
                                eventArgs.m_method.DynamicInvoke(eventArgs.m_args);
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(eventArgs.m_method, eventArgs.m_args);
                            }

                            //This is for check position changed event of line serie cursor.
                            if (eventArgs.m_args[0] is LineSeriesCursor)
                            {
                                PositionChangedEventArgs e = (eventArgs.m_args[1] as PositionChangedEventArgs);
                                if (e.Cursor.m_dXValue != e.NewValue)
                                {
                                    e.Cursor.PrivateDisableZooming(e.NewValue);
                                }
                            }
                        }
                        else
                        {
                            // A queued entry with no method is only reported as a warning and
                            // dropped.
                            Error(MessageSeverity.Warning, MessageType.EventSystemError, this, StringTable.Get(16233), "", false, null);
                        }
                    }
                    // On a worker thread this waits up to 10 s for an empty dispatcher item that
                    // is queued after the posted notifications. If it times out, the frame status
                    // and the frame lock are released (as after a drawn frame) and an exception is
                    // thrown; the event is then disposed by the dispatcher after the item sets it.
                    if (!bUserThread)
                    {
                        ManualResetEvent manRstEvent = new ManualResetEvent(false);
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            manRstEvent.Set();
                        }));
                        if (!manRstEvent.WaitOne(10000))
                        {
                            this.Dispatcher.BeginInvoke(new Action(manRstEvent.Dispose));
                            lock (m_objStatusLock)
                            {
                                if (m_eStatus == LightningChartStatus.Drawing)
                                {
                                    m_eStatus = LightningChartStatus.Idle;
                                }
                            }
                            if (m_frameLock.IsHeld)
                            {
                                m_frameLock.Exit();
                            }
                            throw new Exception(StringTable.Get(16306));
                        }
                        manRstEvent.Dispose();
                    }
                }
            }

            #endregion Event-handling - Get out of Frame locks!

            #region =============== Test if render error is pending ===============

            // A pending error is deferred to a one-shot 1000 ms timer instead of being raised
            // inside the frame.
            if (m_bTimeredErrorPending)
            {
                m_bTimeredErrorPending = false;
                TimerCreate(ref m_refTimerError, RenderOnTimerError, 1000, false);
                m_refTimerError.Start();
            }

            #endregion Test if render error is pending

            #region =============== Post render ===============

            //Set back to Idle.
            lock (m_objStatusLock)
            {
                // Only a Drawing status is turned back to Idle. A status that another thread
                // changed during the frame is left alone.
                if (m_eStatus == LightningChartStatus.Drawing)
                {
                    m_eStatus = LightningChartStatus.Idle;
                }
            }

            #endregion Post render

            if (m_streamOutput != null)
            {
                StreamData();
            }

            #region =============== Clean-Up Pipeline ===============

            //Unlock frame
            if (m_frameLock.IsHeld)
            {
                m_frameLock.Exit();
            }

            //Event notifications out of frame locks and resource locks.
            RaiseEvent(m_afterRendering, new object[] { this, new AfterRenderingEventArgs { Chart = this } });

            m_bTriggerGDIRender = false;

            if (m_bFrameDoneNotify && m_frameDoneCallback != null)
            {
                m_frameDoneCallback.Invoke();
            }

            // With a pending capture, RenderLockedFrame finishes the capture and returns false.
            // RenderFrame then skips its own clean-up, the map update and RaiseDrawFrame. That is
            // why the lock, the wait flag and the Drawing status are handled here.
            if (m_frameCapture != null)
            {
                //Unlock frame
                if (m_frameLock.IsHeld)
                {
                    m_frameLock.Exit();
                }

                //Needed even If we don't do the capture.
                m_bWaitingForFrame = false;

                if (m_eStatus == LightningChartStatus.Drawing)
                {
                    m_eStatus = LightningChartStatus.Idle;
                }

                bool bLocalDone = true;
                if (m_frameCapture.m_bCaptureHighQuality)
                {
                    if (!m_frameCapture.m_bImmediateRenderForHighQuality)
                    {
                        m_captureSaveResult = SaveToFile(m_frameCapture.m_strPathNameTemp, m_frameCapture.m_imageFormat);
                    }
                    else if (m_renderEngineTypePrefer == RenderEngineType.Vector)
                    {
                        ForceGDITriggerInRendering(m_frameCapture.m_strPathNameTemp);
                    }
                    // Success for a high-quality capture depends only on whether the temporary
                    // file exists at this point. The capture event reports success when both this
                    // and bDone are true.
                    bLocalDone = System.IO.File.Exists(m_frameCapture.m_strPathNameTemp);
                }

                if (m_viewXY != null && m_viewXY.m_map != null)
                {
                    m_viewXY.m_map.m_drawOptimization = m_frameCapture.m_mapDrawOptimization;
                }

                // The path is read before InvalidateLocalCaptureInformation runs, because that
                // call works on the same capture data.
                string strCache = m_frameCapture.m_strPathNameTemp; //Let's cache it now before clean-up
                InvalidateLocalCaptureInformation(m_frameCapture.m_pixelFormat, m_frameCapture.m_excludeMaps, m_frameCapture.m_dpiX, m_frameCapture.m_dpiY, m_frameCapture.m_transactionId);

                m_captureCompleted?.Invoke(this, new CaptureEventArgs(bDone & bLocalDone, strCache, bDone ? null : StringTable.Get(15985)));
                return false;
            }

            // A frame whose map was not ready reports a failed capture with a message, then asks
            // for another frame by resetting the drawing range and invalidating the visual. The
            // lock and status were already released above, so returning false skips nothing still
            // owed.
            if (!bDone)
            {
                #region =============== No frame - postpone rendering until next frame ===============

                m_captureCompleted?.Invoke(this, new CaptureEventArgs(bDone, null, StringTable.Get(15877)));
                //Make sure that the rendering is triggered again...
                SetDrawingRange(false);
                this.InvalidateVisual();
                return false;

                #endregion No frame - postpone rendering until next frame
            }

            #region =============== Frame OK ===============

            ResetFrameTimerPerformanceCount();

            // A registered user capture runs only after a completed frame that was not cancelled.
            if (!m_bCancelledUserCaptureEvent && m_userCaptureMethod != null)
            {
                ProcessUserCapture(m_userCaptureExecutor, m_userCaptureId, m_userCaptureId.ToString(), m_userCaptureFormat, m_userCaptureArgs, this, m_userCaptureOptions, m_userCaptureState, null);
            }

            m_bDrawCycleBegin = false;
            HighqualityFontConflictCheck();

            // The frame time covers pacing waits, drawing and the delivery of queued
            // notifications. The counter counts only frames that reach this point.
            m_iLastFrameTime = DiffMilliseconds(GetMilliseconds(), frameStart);
            m_iFrameCounter++;
            m_bRenderFrameLocked = false;

            #endregion Frame OK

            #endregion Clean-Up Pipeline

            return true;
        }

        /// <summary>
        /// Environment.TickCount wraps around and turns negative after about 24.9 days of system
        /// uptime. That is why all differences go through DiffMilliseconds.
        /// </summary>
        int GetMilliseconds()
        {
            return System.Environment.TickCount;
        }

        /// <summary>
        /// Counts with the same sign, or a positive new count against a negative old one, are
        /// plainly subtracted; for example, 3 and -2 give 5. A negative new count against a
        /// positive old one is treated as a wrap. Example: old = Int32.MaxValue - 5 and new =
        /// Int32.MinValue + 10 give 10 + 5 = 15.
        /// </summary>
        int DiffMilliseconds(int newCount, int oldCount)
        {
            if ((newCount >= 0 && oldCount >= 0) || (newCount <= 0 && oldCount <= 0))
            {
                return (newCount - oldCount);
            }
            else
            {
                if (newCount < 0)
                {
                    return (newCount - Int32.MinValue) + (Int32.MaxValue - oldCount);
                }
                else
                {
                    return (newCount - oldCount);
                }
            }
        }

        /// <summary>
        /// Sets the added tolerance to the frame interval when options exist. Only for a
        /// rep-feature code of 1 with a status code of 2 does it switch to the trial delay mode,
        /// raise the tolerance to at least the trial tolerance and ask to wait for the next frame.
        /// Otherwise the other ref values are left as passed.
        /// </summary>
        void ChartOutOfLicenseMessageDraw(int iFeatStatCode, int iRepFeatCode, ref bool bWaitForNextFrame, ref int iAddedRenderTolerance, ref RenderDelayMode eNextNumberType)
        {
            if (m_renderOptions != null)
            {
                iAddedRenderTolerance = m_renderOptions.FrameInterval;
            }

            if (iRepFeatCode == 1 && iFeatStatCode == 2)
            {
                eNextNumberType = m_trialDelayMode;
                if (iAddedRenderTolerance < m_trialRenderToleranceMS)
                {
                    iAddedRenderTolerance = m_trialRenderToleranceMS;
                }
                bWaitForNextFrame = true;
            }
        }

        /// <summary>
        /// The overlay stays hidden until engine initialization has failed more times than the
        /// limit. Beyond that, a text block with the failure message is created once and placed at
        /// (10, 10) on the error canvas, if there is one. Later calls leave an existing block
        /// untouched, so its text and visibility are set only when it is created.
        /// </summary>
        void UpdateEngineErrorOverlay()
        {
            if (m_iEngineInitFailCount <= m_iEngineInitFailCountLimit)
            {
                HideEngineErrorOverlay();
                return;
            }

            #region =============== Vector way ===============

            if (m_tbEngineError == null)
            {
                m_tbEngineError = new System.Windows.Controls.TextBlock();
                m_tbEngineError.Text = m_strEngineInitFailureMessage;
                if (m_canvasError != null)
                {
                    m_canvasError.Children.Add(m_tbEngineError);
                    System.Windows.Controls.Canvas.SetLeft(m_tbEngineError, 10);
                    System.Windows.Controls.Canvas.SetTop(m_tbEngineError, 10);
                }
                m_tbEngineError.Visibility = Visibility.Visible;
            }

            #endregion Vector way
        }
    }
}
