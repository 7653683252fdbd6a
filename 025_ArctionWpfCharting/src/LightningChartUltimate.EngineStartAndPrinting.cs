/*
 * Picks, starts and restarts the chart's rendering engine, and provides device information,
 * periodic change polling and printing entry points. GetEngineCandidates turns the requested
 * RendererDeviceType into an ordered list of engine and hardware/software pairs. StartDevice tries
 * them in that order, keeps the first that initialises, and logs every attempt in JW. When it
 * fails, it reports errors and calls StartRecreateTimer; the recreater tick handler calls
 * StartDevice again while RU equals GD.Recreate. The owner timer tick ORs the change flags of
 * child objects into one InvalidateChart call. Every printing method first passes
 * Guard_CheckDeviceUnavailability and subscribes its dialog's handler to PrintRequested only while
 * that dialog works.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Arction.Wpf.Charting.Views;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting {
    public sealed partial class LightningChart : ContentControl, IChartNode, IWeakEventListener, System.IDisposable {

        /// <summary>
        /// StartDevice compares this with SharpDXException.ResultCode.Code; a match counts as a
        /// memory-related failure. unchecked is required because the hex literal is larger than
        /// int.MaxValue, so converting it to int in a constant expression would not compile
        /// otherwise.
        /// </summary>
        private const int OutOfMemoryResultCode = unchecked((int)0x8007000E);

        /// <summary>
        /// Returns candidates in the exact order StartDevice tries them. When
        /// IsHardwareRenderingUnavailable is true, hardware entries are left out, so AutoPreferD9
        /// yields [D3D11 software, D3D9 software] and HardwareOnlyD11 yields an empty list. An
        /// empty list makes StartDevice try nothing.
        /// </summary>
        private static List<EngineCandidate> GetEngineCandidates(RendererDeviceType deviceType) {
            bool hardwareUnavailable = IsHardwareRenderingUnavailable();
            List<EngineCandidate> candidates = new List<EngineCandidate>();

            switch (deviceType) {
                case RendererDeviceType.AutoPreferD9:
                    if (!hardwareUnavailable) {
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = true });
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = true });
                    }
                    // The software fallback order is D3D11 then D3D9 in both automatic modes; only
                    // the hardware order depends on the preferred engine.
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = false });
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = false });
                    break;

                // Auto shares the AutoPreferD11 order: hardware D3D11, hardware D3D9, then the two
                // software engines.
                case RendererDeviceType.Auto:
                case RendererDeviceType.AutoPreferD11:
                    if (!hardwareUnavailable) {
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = true });
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = true });
                    }
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = false });
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = false });
                    break;

                case RendererDeviceType.HardwareOnlyD11:
                    if (!hardwareUnavailable) {
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = true });
                    }
                    break;

                case RendererDeviceType.HardwareOnlyD9:
                    if (!hardwareUnavailable) {
                        candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = true });
                    }
                    break;

                case RendererDeviceType.SoftwareOnlyD11:
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D11, Hardware = false });
                    break;

                case RendererDeviceType.SoftwareOnlyD9:
                    candidates.Add(new EngineCandidate() { Engine = EngineKind.Direct3D9, Hardware = false });
                    break;

                // None deliberately yields no candidates. StartDevice then ends with no engine but
                // reports no failure, because its error branch excludes RendererDeviceType.None.
                case RendererDeviceType.None:
                    break;

                default:
                    // Enum values not handled above throw here. StartDevice's outer catch reports
                    // this as a failed device creation and schedules a retry.
                    throw new ArgumentException("Unsupported renderer device type.");
            }

            return candidates;
        }

        /// <summary>
        /// Returns at once when m_renderOptions is null. Otherwise it disposes the current engine
        /// and tries each candidate until one initialises. On success it stores the engine in m_rd,
        /// hooks its messages and resets HR to zero. On failure it logs errors, increments HR and
        /// calls StartRecreateTimer. Any exception in the body takes the same retry path through
        /// the outer catch.
        /// </summary>
        internal void StartDevice() {
            if (m_renderOptions == null) {
                return;
            }

            if (MT != null) {
                MT.Stop();
            }

            PW = 0;

            try {
                if (m_fillBackground != null && m_fillBackground.m_bitmapFill != null) {
                    m_fillBackground.m_bitmapFill.ReleaseCachedImage();
                }

                VisualEventHelp(true);

                // If MU equals FD.Rendering, the engine is not torn down; creation is handed to
                // StartRecreateTimer instead. The check holds the NU lock, the same lock
                // internalRenderAsync holds while it changes MU and renders, so the two cannot
                // interleave.
                lock (NU) {
                    if (MU == FD.Rendering) {
                        StartRecreateTimer();
                        return;
                    }
                }

                // A new list on every call, so JW only describes the latest start: one
                // EngineInitResult per attempted candidate, in try order.
                JW = new List<EngineInitResult>();
                RendererDeviceType requestedType = m_renderOptions.m_deviceType;
                // The old device type is kept so the notification below can tell whether OV
                // changed, even when no engine could be created.
                RendererDeviceType previousType = OV;
                List<EngineCandidate> candidates = GetEngineCandidates(requestedType);
                MV = true;
                // The previous engine is disposed before any candidate is created, so only the new
                // attempts hold device resources from here on.
                DisposeRenderingEngine();
                ResetEngineState();

                bool initialized = false;
                foreach (EngineCandidate candidate in candidates) {
                    Arction.RenderingEngine.IRenderingEngine engine = CreateRenderingEngine(candidate.Engine);
                    List<Exception> exceptions = new List<Exception>();
                    List<EngineWarning> warnings = new List<EngineWarning>();

                    try {
                        Arction.RenderingDefinitions.EngineInitSettings settings = CreateEngineInitSettings();
                        settings.deviceType = candidate.Hardware ? Arction.RenderingDefinitions.DeviceType.Hardware : Arction.RenderingDefinitions.DeviceType.Software;
                        // SetAntiAliasFactor runs right after Initialize, whether or not it
                        // succeeded. The QLAA and D3DImage settings are applied only to an engine
                        // that initialised.
                        initialized = engine.Initialize(this, settings);
                        m_renderOptions.SetAntiAliasFactor(engine.AntiAliasFactor());

                        if (initialized) {
                            Arction.RenderingEngine11.RenderingEngine11 engine11 = engine as Arction.RenderingEngine11.RenderingEngine11;
                            if (engine11 != null) {
                                // The 2D line anti-aliasing setting is used when NR is a View2D,
                                // otherwise the 3D one. QLAA is enabled only when that setting
                                // equals LineAntiAliasingType.QLAA, and only on the Direct3D 11
                                // engine.
                                engine11.QLAA = (NR is Arction.Wpf.Charting.Views.View2D ? m_renderOptions.m_LineAAType2D : m_renderOptions.m_LineAAType3D) == LineAntiAliasingType.QLAA;
                            }

                            Arction.RenderingDefinitions.IDebugRE debugEngine = engine as Arction.RenderingDefinitions.IDebugRE;
                            if (debugEngine != null && m_chartOptions != null) {
                                // D3DImage presentation is the inverse of the fallback WPF image
                                // option, and is set only if the engine implements IDebugRE and
                                // chart options exist.
                                debugEngine.UseD3DImage = !m_chartOptions.m_bFallbackWpfImagePresentation;
                            }
                        }
                    } catch (Exception exception) {
                        exceptions.Add(exception);
                        initialized = false;
                    }

                    if (engine != null) {
                        // The engine's own init exceptions and warnings are appended after any
                        // caught exception, so each EngineInitResult carries both.
                        exceptions.AddRange(engine.GetInitException());
                        warnings.AddRange(ExtensionsClass.ToEngineWarnings(engine.GetInitWarnings()));
                    }

                    JW.Add(new EngineInitResult(candidate.ToDeviceType(), initialized, exceptions, warnings));

                    // The first success ends the search. Its engine is kept as m_rd and is not
                    // disposed below; every other candidate's engine is disposed before the next
                    // is created.
                    if (initialized) {
                        OV = candidate.ToDeviceType();
                        NV = candidate.DeviceIndex;
                        RU = GD.Ready;
                        RV = engine.MaxAntiAliasLevel();
                        m_rd = engine;
                        break;
                    }

                    if (engine != null) {
                        engine.Dispose();
                    }
                }

                candidates.Clear();

                bool failed = false;
                // Sorts the failure into two cases. For each exception, the InnerException chain
                // is walked looking for an EngineException of type ZQ or a SharpDXException with
                // OutOfMemoryResultCode. otherError stays true if any exception lacks such a
                // cause, or if there are no exceptions at all. Example: one attempt failed with an
                // out-of-memory SharpDX inner exception and a second with an unrelated error, so
                // otherError is true and only the generic message is logged.
                if (m_rd == null && requestedType != RendererDeviceType.None) {
                    bool otherError = true;
                    foreach (EngineInitResult result in JW) {
                        foreach (Exception exception in result.Exceptions) {
                            otherError = true;
                            for (Exception inner = exception; inner != null; inner = inner.InnerException) {
                                Arction.RenderingEngine.EngineException engineException = inner as Arction.RenderingEngine.EngineException;
                                SharpDX.SharpDXException sharpDxException = inner as SharpDX.SharpDXException;
                                if ((engineException != null && engineException.MessageType == ZQ)
                                    || (sharpDxException != null && sharpDxException.ResultCode.Code == OutOfMemoryResultCode)) {
                                    otherError = false;
                                    break;
                                }
                            }
                            if (otherError) {
                                break;
                            }
                        }
                        if (otherError) {
                            break;
                        }
                    }

                    AppOutputTextError(MessageSeverity.RecoverableError, MessageType.RenderDeviceCreateFailed, null, "Rendering device could not be created.", "", false, null);
                    // The extra memory message appears only when every recorded exception had a
                    // memory-related cause somewhere in its chain.
                    if (!otherError) {
                        AppOutputTextError(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, null, "Not enough memory to create the rendering device.", "", false, null);
                    }
                    NV = -1;
                    // HR goes up on each failed start and is reset to zero only at the end of a
                    // successful one.
                    HR++;
                    failed = true;
                }

                // Called on both the success and failure paths, before the new engine's resources
                // are initialised.
                UpdateRenderingSurface(null);

                if (m_rd != null) {
                    InitializeEngineResources();
                    // The handler is subscribed before ReEmitInitTimeWarnings, so warnings raised
                    // during initialisation reach RenderingEngine_EngineMessage.
                    m_rd.EngineMessage += new Arction.RenderingEngine.RenderingEngineBase.EngineMessageHandler(RenderingEngine_EngineMessage);
                    m_rd.ReEmitInitTimeWarnings();
                    RU = GD.Ready;
                } else {
                    NV = 0;
                    OV = RendererDeviceType.None;
                }

                // Listeners of NW are notified whenever an engine exists, or when the device type
                // changed. Repeated failures that stay at None raise nothing.
                if (m_rd != null || OV != previousType) {
                    if (NW != null) {
                        RenderDeviceInfo info = GetRenderDeviceInfo();
                        NW(OV, info, this, DateTime.Now);
                    }
                    UpdateAfterEngineChange();
                }

                Arction.Wpf.Charting.Views.View2D view2D = NR as Arction.Wpf.Charting.Views.View2D;
                if (view2D != null) {
                    view2D.m_bLastRenderGDI = false;
                }

                // After a failure HR is not reset and the recreate timer is started, so
                // StartDevice runs again later.
                if (failed) {
                    StartRecreateTimer();
                    return;
                }

                HR = 0;
            } catch (Exception exception) {
                VisualEventHelp(true);
                AppOutputTextError(MessageSeverity.RecoverableError, MessageType.RenderDeviceCreateFailed, this, "Rendering device could not be created.", "", false, exception);
                HR++;
                StartRecreateTimer();
            }
        }

        /// <summary>
        /// Only Direct3D9 and Direct3D11 are built. The D3D11 path runs
        /// HighqualityFontConflictCheck first. StartDevice calls this outside its per-candidate
        /// try, so the NotSupportedException would reach its outer catch.
        /// </summary>
        private Arction.RenderingEngine.IRenderingEngine CreateRenderingEngine(EngineKind engineKind) {
            if (engineKind == EngineKind.Direct3D9) {
                return new Arction.RenderingEngine9.RenderingEngine9();
            }

            if (engineKind == EngineKind.Direct3D11) {
                HighqualityFontConflictCheck();
                return new Arction.RenderingEngine11.RenderingEngine11();
            }

            throw new NotSupportedException("Unsupported rendering engine.");
        }

        /// <summary>
        /// Gets information about the current rendering device.
        /// </summary>
        /// <returns>Render device information.</returns>
        public RenderDeviceInfo GetRenderDeviceInfo() {
            // Engine-specific fields are filled only when m_rd exists and RU is Ready or Resizing.
            // Otherwise they keep their default values, while the chart-level fields below are
            // always set.
            RenderDeviceInfo info = default(RenderDeviceInfo);

            if (m_rd != null) {
                if (RU == GD.Ready || RU == GD.Resizing) {
                    info = GetEngineRenderDeviceInfo();
                }
            }

            // These fields come from the chart's own state and DpiHelper, not the engine, so they
            // are valid even with no device.
            info.MaxAntiAliasLevel = RV;
            info.RendererDeviceType = OV;
            info.EngineName = ExtensionsClass.ToLongString(info.RendererDeviceType);
            info.EngineNameShort = ExtensionsClass.ToShortString(info.RendererDeviceType);
            info.DpiAware = WU;
            info.DpiXFactor = DpiHelper.DpiXFactor;
            info.DpiYFactor = DpiHelper.DpiYFactor;
            info.DpiX = (int)DpiHelper.SystemDpi.X;
            info.DpiY = (int)DpiHelper.SystemDpi.Y;
            return info;
        }

        private RenderDeviceInfo GetEngineRenderDeviceInfo() {
            // Copies the engine's device description field by field into the chart's public
            // RenderDeviceInfo type.
            Arction.RenderingDefinitions.RenderDeviceInfo engineInfo = m_rd.GetRenderDeviceInfo();
            return new RenderDeviceInfo() {
                AntiAliasingSupported = engineInfo.AntiAliasingSupported,
                Created = engineInfo.Created,
                Description = engineInfo.Description,
                FastVertexFormat = engineInfo.FastVertexFormat,
                HardwareVertexProcessing = engineInfo.HardwareVertexProcessing,
                IndexBufferMaxSize = engineInfo.IndexBufferMaxSize,
                IndexBuffers32Bit = engineInfo.IndexBuffers32Bit,
                PureDevice = engineInfo.PureDevice,
                ShaderModel3 = engineInfo.ShaderModel3,
                TextureMaxHeight = engineInfo.TextureMaxHeight,
                TextureMaxWidth = engineInfo.TextureMaxWidth,
                TexturesSizesNonPowerOf2 = engineInfo.TexturesSizesNonPowerOf2,
                VendorID = engineInfo.VendorID,
                RenderDeviceFeatureLevel = engineInfo.RenderDeviceFeatureLevel,
                D2Dv11Supported = engineInfo.D2Dv11Supported,
                D3DImageUsed = engineInfo.D3DImageUsed,
                Memory = engineInfo.Memory,
                AllGPUs = engineInfo.AllGPUs,
                ActiveObjects = engineInfo.ActiveObjects
            };
        }

        /// <summary>
        /// Starts or stops the object tree timer.
        /// </summary>
        /// <param name="enable">True to start the timer, false to stop it.</param>
        public void EnableObjectTreeTimer(bool enable) {
            // When ER is null the call does nothing.
            if (ER != null) {
                if (enable) {
                    ER.Start();
                    return;
                }
                ER.Stop();
            }
        }

        /// <summary>
        /// Each child's OnTimerTick returns whether it changed, and the results are ORed together
        /// so one InvalidateChart call at the end covers them all. Only the view matching
        /// m_chartType is polled; the others are skipped even if they exist. A title change also
        /// invalidates the layout.
        /// </summary>
        private void m_timerOwnerChartSetter_Tick(object sender, System.EventArgs eventArgs) {
            bool somethingChanged = false;

            if (m_fillBackground != null) {
                somethingChanged |= m_fillBackground.OnTimerTick(this);
            }


            if (m_title != null) {
                bool t = m_title.OnTimerTick(this);
                somethingChanged |= t;
                if (t) {
                    InvalidateChartLayout();
                }
            }

            if (m_chartType == Arction.Wpf.Charting.ActiveView.ViewPie3D && m_viewPie3D != null) {
                somethingChanged |= m_viewPie3D.OnTimerTick(this);
            }

            if (m_chartType == Arction.Wpf.Charting.ActiveView.View3D && m_view3D != null) {
                // The 3D, polar and Smith views get a second AppInnerTimerTick call, which also
                // feeds the change flag.
                somethingChanged |= m_view3D.OnTimerTick(this);
                somethingChanged |= m_view3D.AppInnerTimerTick();
            }
            if (m_chartType == Arction.Wpf.Charting.ActiveView.ViewPolar && m_viewPolar != null) {
                somethingChanged |= m_viewPolar.OnTimerTick(this);
                somethingChanged |= m_viewPolar.AppInnerTimerTick();
            }
            if (m_chartType == Arction.Wpf.Charting.ActiveView.ViewSmith && m_viewSmith != null) {
                somethingChanged |= m_viewSmith.OnTimerTick(this);
                somethingChanged |= m_viewSmith.AppInnerTimerTick();
            }

            if ((m_chartType == Arction.Wpf.Charting.ActiveView.ViewXY) && (m_viewXY != null)) {
                somethingChanged |= m_viewXY.OnTimerTick(this);
            }


            // VV is raised under the NU lock just for the duration of m_renderOptions.OnTimerTick
            // and lowered afterwards. The ref-bool form of Monitor.Enter makes sure Exit runs only
            // if the lock was really taken. internalRenderAsync saves VV and sets it to zero under
            // the same lock.
            bool appAllowRenderOptionsAccess_appTemp = false;
            try {
                Monitor.Enter(NU, ref appAllowRenderOptionsAccess_appTemp);
                VV++;
            } finally {
                if (appAllowRenderOptionsAccess_appTemp) {
                    Monitor.Exit(NU);
                }
            }


            if (m_renderOptions != null) {
                somethingChanged |= m_renderOptions.OnTimerTick(this);
            }

            appAllowRenderOptionsAccess_appTemp = false;
            try {
                Monitor.Enter(NU, ref appAllowRenderOptionsAccess_appTemp);
                VV--;
            } finally {
                if (appAllowRenderOptionsAccess_appTemp) {
                    Monitor.Exit(NU);
                }
            }


            if (m_listHorizontalScrollBars != null) {
                // Comparing with the count stored on the last tick flags added or removed scroll
                // bars as a change. Example: 2 bars last tick, 3 now, so somethingChanged becomes
                // true and CR becomes 3.
                somethingChanged |= (m_listHorizontalScrollBars.Count != CR);
                foreach (HorizontalScrollBar hsb in m_listHorizontalScrollBars) {
                    somethingChanged |= hsb.OnTimerTick(this);
                }
                CR = m_listHorizontalScrollBars.Count;
            }

            if (m_listVerticalScrollBars != null) {
                somethingChanged |= (m_listVerticalScrollBars.Count != DR);
                foreach (VerticalScrollBar vsb in m_listVerticalScrollBars) {
                    somethingChanged |= vsb.OnTimerTick(this);
                }
                DR = m_listVerticalScrollBars.Count;
            }


            if (m_viewXY != null) {
                int visCount = m_viewXY.AppCheckVisibleSeriesCount();
                // When the number of visible series changes, the automatic label locator is reset
                // and a redraw is forced.
                if (m_viewXY.m_iCountVisibleSeries != visCount) {
                    m_viewXY.m_autoLabelLocator.Reset();
                    somethingChanged = true;
                }
                m_viewXY.m_iCountVisibleSeries = visCount;
            }

            // A pending timed error is output once and then cleared, so later ticks do not repeat
            // it.
            if (m_bTimeredErrorPending) {
                AppOutputTextError(m_enumTimeredErrorType, YS, JT, "", m_bThrowTimeredError, null);
                YS = null;
                JT = "";
                m_bTimeredErrorPending = false;
            }


            if (somethingChanged) {
                InvalidateChart();


            }
        }





        /// <summary>
        /// Stops OT only on a tick where YS is already null. A tick that reports an error clears YS
        /// and JT but keeps OT running, so the following tick finds YS null and stops it.
        /// </summary>
        private void m_timerErrorPending_Tick(object sender, System.EventArgs e) {
            if (m_bDisposing) {
                return;
            }

            if (YS == null) {
                OT.Stop();
                return;
            }

            AppOutputTextError(m_enumTimeredErrorType, YS, JT, "", m_bThrowTimeredError, null);
            YS = null;
            JT = "";

        }

        /// <summary>
        /// Sends System.Timers Elapsed events to the same logic as the dispatcher tick handler,
        /// passing null sender and arguments.
        /// </summary>
        private void m_timerRenderDeviceRecreater_Elapsed(System.Object sender, System.Timers.ElapsedEventArgs e) {
            m_timerRenderDeviceRecreater_Tick(null, null);
        }

        /// <summary>
        /// Acts only while RU equals GD.Recreate. A control with zero or negative size returns
        /// without stopping MT, so creation is retried on a later tick. Any exception from
        /// StartDevice is swallowed here and RU is set to GD.NoSurface.
        /// </summary>
        private void m_timerRenderDeviceRecreater_Tick(System.Object sender, System.EventArgs e) {
            if (m_bDisposing) {
                return;
            }
            try {
                if (RU == GD.Recreate) {
                    if (this.ActualWidth <= 0 || this.ActualHeight <= 0) {
                        return;
                    }

                    MT.Stop();

                    StartDevice();

                    this.InvalidateVisual();
                }

            }
            catch {
                VisualEventHelp(true);
                RU = GD.NoSurface;

            }
        }



        internal ModifierKeys GetWpfKeyModifiers() {
            return Keyboard.Modifiers;
        }

        /// <summary>
        /// Gives which keyboard modifier keys (SHIFT, ALT, CONTROL) are pressed.
        /// </summary>
        /// <returns></returns>
        internal ChartModifierKeys GetWpfKeyModifiers2() {

            return Keyboard.Modifiers.ToChartModifierKeys();
        }

        /// <summary>
        /// Returns true when device-dependent methods must not run. It checks in order: a null
        /// m_renderOptions, device type None, then a null m_rd. Only the first failing check is
        /// reported, as a warning with the current stack trace.
        /// </summary>
        private bool Guard_CheckDeviceUnavailability() {
            if (m_renderOptions == null) {
                AppOutputTextError(
                    MessageSeverity.Warning,
                    MessageType.MissingRenderDevice,
                    this,
                    "RenderOptions object is null. Cannot call method.",
                    new System.Diagnostics.StackTrace().ToString(),
                    false,
                    null
                );
                return true;
            }

            if (m_renderOptions.m_deviceType == RendererDeviceType.None) {
                AppOutputTextError(
                    MessageSeverity.Warning,
                    MessageType.MissingRenderDevice,
                    this,
                    "RenderingEngine is set to RenderingEngine.None. Cannot call this method.",
                    new System.Diagnostics.StackTrace().ToString(),
                    false,
                    null
                );
                return true;
            }

            if (m_rd == null) {
                AppOutputTextError(
                    MessageSeverity.Warning,
                    MessageType.MissingRenderDevice,
                    this,
                    "RenderingEngine is null. Cannot call method.",
                    new System.Diagnostics.StackTrace().ToString(),
                    false,
                    null
                );
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing draw timer counts as disabled.
        /// </summary>
        private bool AppTimerDrawTimerEnabled() {
            return m_tDrawTimer != null ? m_tDrawTimer.IsEnabled : false;
        }

        private ChartUpdateTypes AppTimerDrawTimerInterval() {
            if (m_renderOptions == null) {
                // Sync is the fallback when there are no render options.
                return ChartUpdateTypes.Sync;
            }
            return m_renderOptions.UpdateType;
        }



        /// <summary>
        /// Preview the print document - modal form.
        /// </summary>
        public void PrintPreview() {

            if (!Guard_CheckDeviceUnavailability()) {
                // ShowDialog blocks until the preview closes, so the dialog's handler receives
                // PrintRequested only during that time and is unsubscribed before the dialog is
                // disposed.
                FormPrintPreview PreviewDlg = new FormPrintPreview(this, null, null, false, AppTimerDrawTimerInterval(), AppTimerDrawTimerEnabled());
                PrintRequested += new PrintHandler(PreviewDlg.AppPrintPreviewHandler);
                PreviewDlg.ShowDialog();
                PrintRequested -= new PrintHandler(PreviewDlg.AppPrintPreviewHandler);
                PreviewDlg.Dispose();
            }


        }



        /// <summary>
        /// Preview the print document - modal form.
        /// </summary>
        /// <param name="header">The header, which should be printed in the report. It is just a string, the result depends on PrinterSetup object.</param>
        /// <param name="footer">The footer, which should be printed in the report. It is just a string, the result depends on PrinterSetup object.</param>
        /// <param name="autoCloseAfterPrint">Closes this form automatically after Print button has been clicked.</param>
        public void PrintPreview(string header, string footer, bool autoCloseAfterPrint) {

            if (!Guard_CheckDeviceUnavailability()) {
                // Same flow as the parameterless overload, but it passes the header, footer and
                // auto-close flag to the preview dialog.
                FormPrintPreview PreviewDlg = new FormPrintPreview(this, header, footer, autoCloseAfterPrint, AppTimerDrawTimerInterval(), AppTimerDrawTimerEnabled());
                PrintRequested += new PrintHandler(PreviewDlg.AppPrintPreviewHandler);
                PreviewDlg.ShowDialog();
                PrintRequested -= new PrintHandler(PreviewDlg.AppPrintPreviewHandler);
                PreviewDlg.Dispose();
            }

        }

        /// <summary>
        /// Print the chart, using last page settings.
        /// </summary>
        public void Print() {
            // Thickness(-1) leaves every margin as stored in the page settings, because the full
            // overload applies only non-negative margin values.
            Print(ImageType.Raster, false, false, false, null, null, true, new Thickness(-1));
        }



        /// <summary>
        /// Change and apply print page settings. The chart then can be printed, without additional parameters to Print method.
        /// This method will not print, only shows modal page setup dialog, and changes settings according to user's input.
        /// </summary>
        /// <param name="reset">Resets all printing options to the original state.</param>
        /// <param name="print">Print chart image, using shown settings.</param>
        public void PrintWithPageSetup(bool reset, bool print) {

            if (Guard_CheckDeviceUnavailability()) {
                return;
            }

            // The dialog starts from ET or a clone of a new PrintDocument's default printer
            // settings. Page settings start from a clone of AT unless reset is set or AT is null.
            // AT changes only when the user confirms, and then to a clone, so cancelling leaves
            // the stored settings as they were.
            System.Windows.Forms.PageSetupDialog pd = new System.Windows.Forms.PageSetupDialog();

            if (reset) {
                pd.Reset();
            }


            System.Drawing.Printing.PrintDocument pdn = new System.Drawing.Printing.PrintDocument();
            pd.PrinterSettings = (ET != null ? ET : (System.Drawing.Printing.PrinterSettings)pdn.PrinterSettings.Clone());

            if (!reset && AT != null) {
                pd.PageSettings = (System.Drawing.Printing.PageSettings)AT.Clone();
            } else {
                pd.PageSettings = new System.Drawing.Printing.PageSettings();
            }


            pd.AllowPrinter = true;
            pd.EnableMetric = true;
            pd.ShowNetwork = true;


            if (System.Windows.Forms.DialogResult.OK == pd.ShowDialog()) {
                AT = (System.Drawing.Printing.PageSettings)pd.PageSettings.Clone();

                if (print) {
                    // The optional print uses the just-stored AT through Print().
                    Print();
                }

            }



        }

        /// <summary>
        /// Set printer's settings. The chart then can be printed with same settings, without additional parameters to Print method.
        /// This method will not print, only shows printer selection dialog, and changes printer according to user's input.
        /// </summary>
        public void PrintWithPrinterSelection() {

            if (Guard_CheckDeviceUnavailability()) {
                return;
            }

            // The printer dialog starts from ET or new default settings. On OK the chosen settings
            // are cloned into ET and Print() runs immediately; on cancel nothing is stored and
            // nothing prints.
            System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();
            pd.Document = new System.Drawing.Printing.PrintDocument();
            pd.PrinterSettings = (ET != null ? ET : new System.Drawing.Printing.PrinterSettings());
            pd.UseEXDialog = true;
            pd.AllowCurrentPage = true;
            pd.AllowPrintToFile = true;
            pd.AllowSelection = true;
            pd.AllowSomePages = true;
            pd.ShowHelp = true;
            pd.ShowNetwork = true;


            if (System.Windows.Forms.DialogResult.OK == pd.ShowDialog()) {
                ET = (System.Drawing.Printing.PrinterSettings)pd.PrinterSettings.Clone();
                Print();

            }

        }

        /// <summary>
        /// Reset last applied page settings. It is no sense in using this API function.
        /// </summary>
        public void ResetPageSettings() {
            // With AT null, the next Print uses fresh PageSettings and the page setup dialog
            // starts from new settings.
            AT = null;
        }


        /// <summary>
        /// Holds the NU lock for the whole render. While it does, StartDevice's MU check and the
        /// timer's VV updates have to wait. MU and VV are saved, set to FD.Async and zero, the
        /// method and file name are stored in BS and IT, and the GDI trigger flag is set.
        /// AppInvokeOnRenderingThread then runs, and afterwards PU, MU and VV go back to their
        /// earlier values.
        /// </summary>
        private void internalRenderAsync(global::A.NC appRenderingMethod, string advancedBitmapFileName) {
            if (Guard_CheckDeviceUnavailability()) {
                return;
            }


            FD aRenderRequestIndicatorSave;
            int visibilityCheckSave;

            bool jhg = false;
            try {
                Monitor.Enter(NU, ref jhg);
                aRenderRequestIndicatorSave = MU;
                visibilityCheckSave = VV;
                MU = FD.Async;
                VV = 0;

                PU = true;

                BS = appRenderingMethod;
                IT = advancedBitmapFileName;
                m_bTriggerGDIRender = true;

                AppInvokeOnRenderingThread(this, this, 0, "");

                PU = false;
                MU = aRenderRequestIndicatorSave;
                VV = visibilityCheckSave;

            } finally {
                if (jhg) {
                    Monitor.Exit(NU);
                }
            }

        }

        /// <summary>
        /// Returns (0,0) when no engine or TV exists. Because of short-circuiting, the guard's
        /// warning is logged only when both exist but the guard still fails.
        /// </summary>
        public PointInt MeasureText(string text, WpfFont font) {
            if (m_rd == null || TV == null || Guard_CheckDeviceUnavailability()) {
                return new PointInt(0, 0);
            }

            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;

            // Italic wins over bold; the two are never combined into one FontStyle.
            if (font.m_bItalic || font.m_fontStyle == System.Windows.FontStyles.Italic) {
                fs = System.Drawing.FontStyle.Italic;
            }
            else if (font.m_bBold) {
                fs = System.Drawing.FontStyle.Bold;
            }

            System.Drawing.Font fnt = new System.Drawing.Font(
                font.Family.ToString(),
                (float)((font.Size) * 72.0 / 96),
                fs,
                System.Drawing.GraphicsUnit.Point
            );
            System.Drawing.Rectangle br = TV(text, fnt);


            // The measured rectangle is divided by XU and YU and then truncated to int. For
            // example, with a width of 100 and an XU of 1.25 the result is 80.
            return new PointInt((int)(br.Width / XU), (int)(br.Height / YU));
        }

        /// <summary>
        /// Test for realizing code in designer.
        /// </summary>
        /// <returns></returns>
        internal bool AppDesignMode() {
            // Also returns true when called from a thread other than the control's dispatcher
            // thread, not only in the designer.
            return (!this.Dispatcher.CheckAccess() || System.ComponentModel.DesignerProperties.GetIsInDesignMode(this));
        }

        /// <summary>
        /// Prints the current picture you see on the screen, into a printer.
        /// </summary>
        /// <param name="type">Type of image: meta or raster.</param>
        /// <param name="graphFill">enable/disable graph fill gradient rendering to picture.</param>
        /// <param name="backgroundFill">enable/disable background fill gradient rendering to picture.</param>
        /// <param name="doubleRasterResolution">DPI double. Only for raster images.</param>
        /// <param name="header">The header, which should be printed in the report. It is just a string, the result depends on PrinterSetup object.</param>
        /// <param name="footer">The footer, which should be printed in the report. It is just a string, the result depends on PrinterSetup object.</param>
        /// <param name="keepAspectRatio">Print preview keeps original chart aspect ratio.</param>
        /// <param name="margins">Preferred margins. Defaults to (-1,-1,-1,-1)</param>

        public void Print(ImageType type, bool backgroundFill, bool graphFill, bool doubleRasterResolution, string header, string footer, bool keepAspectRatio, System.Windows.Thickness margins) {
            // Works on a clone of AT or on new PageSettings, so margin changes never alter the
            // stored AT. Only non-negative components of margins are applied, truncated to int;
            // for example, a left margin of 50.7 becomes 50, and -1 keeps the existing value.
            // PrintRequested goes to the print dialog only while Print_On_ok runs.
            if (Guard_CheckDeviceUnavailability()) {
                return;
            }


            System.Drawing.Printing.PageSettings pageSet = null;
            if (AT != null) {
                pageSet = (System.Drawing.Printing.PageSettings)AT.Clone();
            } else {
                pageSet = new System.Drawing.Printing.PageSettings();
            }
            AppPrintDlg MSetupW = new AppPrintDlg(null, null, this, pageSet, new System.Drawing.Printing.PrintDocument(), header, footer, AppTimerDrawTimerInterval(), AppTimerDrawTimerEnabled());
            PrintRequested += new PrintHandler(MSetupW.AppPrintHandler);

            if (0 <= margins.Bottom) {
                pageSet.Margins.Bottom = (int)margins.Bottom;

            }
            if (0 <= margins.Left) {
                pageSet.Margins.Left = (int)margins.Left;

            }

            if (0 <= margins.Right) {
                pageSet.Margins.Right = (int)margins.Right;

            }
            if (0 <= margins.Top) {
                pageSet.Margins.Top = (int)margins.Top;

            }


            MSetupW.Print_On_ok(type, backgroundFill, graphFill, doubleRasterResolution, header, footer, keepAspectRatio, pageSet);

            PrintRequested -= new PrintHandler(MSetupW.AppPrintHandler);
        }

        /// <summary>
        /// String representation of current object.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {

            // Returns a fixed name, not any chart state.
            return "LightningChartUltimate";
        }
    }
}
