/*
 * Tears down the chart control and resizes its rendering surfaces. Dispose suppresses finalization
 * and calls MFC, which detaches the control's own WPF handlers and then runs IYC. IYC stops
 * timers, disposes owned objects and views, clears collections, and then nulls the fields on both
 * the disposing and the non-disposing path. IYC calls JYC to dispose the rendering engines and KYC
 * to dispose text and map drawing items. On resize, the resize timer tick or LYC stores a new
 * pixel size, MYC resets the devices to a size and rebuilds background rectangles, and PYC
 * releases cached drawing data. The m_bDisposing and m_bDisposed flags make the tick handler and
 * MYC bail out, and LYC throw, once teardown has begun.
 */
namespace Arction.Wpf.Charting {
    using System;
    using System.IO.Compression;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Automation.Peers;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.ChartManager;
    using Arction.Wpf.Charting.Maps;
    using Arction.Wpf.Charting.Views;
    using Arction.Wpf.Charting.Views.View3D;
    using Arction.Wpf.Charting.Views.ViewPie3D;
    using Arction.Wpf.Charting.Views.ViewPolar;
    using Arction.Wpf.Charting.Views.ViewSmith;
    using Arction.Wpf.Charting.Views.ViewXY;
    using Arction.Wpf.Charting.Titles;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;


    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable {

        /// <summary>
        /// Disposes the internal objects.
        /// </summary>
        /// <param name="disposing">True when managed objects are disposed too.</param>
        private void IYC(bool disposing) {
            // Cleared before the disposing check, so it is released on both paths.
            HX = null;
            #region WPF
            // Only this branch disposes or unsubscribes anything; the else branch just calls
            // JYC(false), which nulls the engine fields without disposing the engines.
            if (disposing) {
                //Dispose internally created objects...
                Arction.Licensing.CustomWeakEventManager.RemoveListener(this);
                // The blocks below share one pattern: check for null, then stop or dispose, and
                // for many fields also null them at once so a repeated check skips them.
                if (QX != null) {
                    QX.Set();
                    QX.Dispose();
                    QX = null;
                }
                if (NU != null) {
                    // MU is written under NU's lock, the same lock m_timerResizeUpdate_Tick holds
                    // when it reads MU, so the two never interleave.
                    lock (NU) { MU = FD.C; }
                }
                
                // The handle goes to MTC and is then zeroed, so this block hands it over at most
                // once.
                if (KR != IntPtr.Zero)
                {
                    MTC(KR);
                    KR = IntPtr.Zero;
                }

                if (RT != null) {
                    RT.Dispose();
                    RT = null;
                }
                if (QT != null) {
                    QT.Dispose();
                    QT = null;
                }
                if (TT != null) {
                    TT.Dispose();
                    TT = null;
                }
                if (ST != null) {
                    ST.Dispose();
                    ST = null;
                }


                // SessionSwitch is a static event, so a remaining subscription would keep this
                // chart reachable after disposal.
                Microsoft.Win32.SystemEvents.SessionSwitch -= new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);

                if (VAB != null) {
                    VAB.Loaded -= new RoutedEventHandler(CanvasLoadedWPF);
                }

                // The hook is removed only when both the hook and its source are set, and then
                // both fields are nulled.
                if (HBB != null && GBB != null) {
                    GBB.RemoveHook(HBB);
                    GBB = null;
                    HBB = null;
                }
                // NT is stopped and its handler detached here, but the field is only nulled in the
                // release region below.
                if (NT != null) {
                    NT.Stop();
                    NT.Tick -= new EventHandler(m_timerResizeUpdate_Tick);
                }
                if (EZ != null) {
                    ExtensionsClass.GB(EZ);
                }
                if (LZ != null) {
                    ExtensionsClass.GB(LZ);
                }
                if (JZ != null) {
                    ExtensionsClass.GB(JZ);
                }
                // Each of these timers is stopped, has its Tick handler detached and is nulled, so
                // no tick reaches a half-disposed chart.
                if (ER != null) {
                    ER.Stop();
                    ER.Tick -= new EventHandler(m_timerOwnerChartSetter_Tick);
                    ER = null;
                }
                if (OT != null) {
                    OT.Stop();
                    OT.Tick -= new EventHandler(m_timerErrorPending_Tick);
                    OT = null;
                }
                if (MT != null) {
                    MT.Stop();
                    MT.Tick -= new EventHandler(m_timerRenderDeviceRecreater_Tick);
                    MT = null;
                }
                if (m_effectControllerTimer != null) {
                    m_effectControllerTimer.Stop();
                    m_effectControllerTimer.Tick -= new EventHandler(m_effectControllerTimer_Tick);
                    m_effectControllerTimer = null;
                }
                // The handler is detached before Stop here; either order leaves the timer without
                // this handler.
                if (m_scalingTimer != null) {
                    m_scalingTimer.Tick -= new EventHandler(ScalingTimerTickEventHandler);
                    m_scalingTimer.Stop();
                    m_scalingTimer = null;
                }

                if (m_tDrawTimer != null) {
                    m_tDrawTimer.Tick -= new EventHandler(DrawChartFromDealayedSystem);
                    m_tDrawTimer.Stop();
                    m_tDrawTimer = null;
                }

                if (PZ != null) {
                    PZ.Dispose();
                }
                // PYC calls into the views, so it must run here while the views still exist; they
                // are disposed and nulled further down.
                UWC(true);
                PYC();
                if (m_chartManager != null) {
                    m_chartManager.U(this);
                }
                // CC takes KT by reference; KT is later set to -1, and PYC only calls CC again
                // while KT is 0 or more.
                ExtensionsClass.CC(this, ref KT);
                if (DS != null) {
                    DS.Stop();
                }
                if (m_fillBackground != null) {
                    m_fillBackground.Dispose();
                }
                if (ES != null) {
                    ES.Dispose();
                }
                if (FS != null) {
                    FS.Dispose();
                }
                if (GS != null) {
                    GS.Dispose();
                }
                // Under XS's lock, each queued item has A and every element of C nulled, so an
                // item still held elsewhere no longer points at these objects. The queue is then
                // emptied.
                if (XS != null)
                {
                    lock (XS)
                    {
                        foreach (global::A.YG queueItem in XS)
                        {
                            queueItem.A = null;
                            if (queueItem.C!=null){
                                int length = queueItem.C.Length;
                                for (int index = 0; index < length; index++)
                                {
                                    queueItem.C[index] = null;
                                }
                            }
                        }
                        XS.Clear();
                    }
                }
                // Each scroll bar is disposed before the list is cleared; the field itself is
                // nulled in the release region.
                if (m_listHorizontalScrollBars != null) {
                    int count = m_listHorizontalScrollBars.Count;
                    for (int i = 0; i < count; i++) {
                        m_listHorizontalScrollBars[i].Dispose();
                    }
                    m_listHorizontalScrollBars.Clear();
                }

                if (m_listVerticalScrollBars != null)
                {
                    int count = m_listVerticalScrollBars.Count;
                    for (int i = 0; i < count; i++)
                    {
                        m_listVerticalScrollBars[i].Dispose();
                    }
                    m_listVerticalScrollBars.Clear();
                }

                if (m_renderOptions != null)
                {
                    m_renderOptions.Dispose();
                }

                if (HT != null) {
                    HT.Dispose();
                }
                UUC();
                if (m_title != null) {
                    m_title.Dispose();
                }
                // These collections are only emptied here; the release region below drops the
                // references.
                if (UZ != null) {
                    UZ.Clear();
                }
                if (IAB != null) {
                    IAB.Clear();
                }
                if (VZ != null) {
                    VZ.Clear();
                }
                if (WZ != null) {
                    WZ.Clear();
                }
                if (CAB != null) {
                    CAB.Clear();
                }
                if (DAB != null) {
                    DAB.Clear();
                }
                if (ZZ != null) {
                    ZZ.Clear();
                }
                if (AAB != null) {
                    AAB.Clear();
                }
                if (BAB != null) {
                    BAB.Clear();
                }
                if (JAB != null) {
                    JAB.Clear();
                }
                if (YY != null) {
                    YY.Clear();
                }
                if (MZ != null) {
                    ExtensionsClass.GB(MZ);
                }
                if (KZ != null) {
                    ExtensionsClass.GB(KZ);
                }
                if (ZY != null) {
                    ZY.Clear();
                }
                if (BZ != null) {
                    BZ.Clear();
                }
                if (IZ != null) {
                    IZ.Clear();
                }
                if (HZ != null) {
                    HZ.Clear();
                }
                if (LX != null) {
                    LX.NB();
                }
                // The views are disposed only after PYC has released their cached data above.
                if (m_view3D != null) {
                    m_view3D.Dispose();
                }
                if (m_viewPie3D != null) {
                    m_viewPie3D.Dispose();
                }
                if (m_viewPolar != null) {
                    m_viewPolar.Dispose();
                }
                if (m_viewSmith != null) {
                    m_viewSmith.Dispose();
                }
                if (m_viewXY != null) {
                    m_viewXY.Dispose();
                }
                // Content is disposed only if it implements IDisposable, and is set to null after
                // JYC below.
                if (this.Content is IDisposable) {
                    ((IDisposable)this.Content).Dispose();
                }
                if (UAB != null) {
                    UAB.Source = null;
                }
                if (TAB != null) {
                    #region ifTAB
                    // The engine's WPF image is cleared before the back buffer is detached.
                    if (m_rd != null) {
                        m_rd.SetWPFImage(null);
                    }
                    // WPF requires SetBackBuffer to run between Lock and Unlock; passing
                    // IntPtr.Zero detaches the Direct3D surface from the image.
                    TAB.Lock();
                    TAB.SetBackBuffer(System.Windows.Interop.D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    TAB.Unlock();
                    #endregion
                }
                
                
                if (VAB != null) {
                    VAB.Children.Clear();
                }
                // Repeats the image reset for the case where TAB is null.
                if (m_rd != null) {
                    m_rd.SetWPFImage(null);
                }
                if (AU != null) {
                    AU.Dispose();
                }
                ExtensionsClass.UB(CU);
                #region managedSetNull
                // The engines are disposed after every view and object that might still use them.
                JYC(disposing);
                Content = null;
                if (m_chartOptions != null) {
                    m_chartOptions.Dispose();
                }
                #endregion
            } else {
                // On the non-disposing path the engines are not disposed; JYC only clears their
                // fields.
                JYC(disposing);               
            }
            #endregion
            #region release memory
            // This region runs on both paths and drops references so the objects can be collected.
            NT = null;
            EZ = null;
            LZ = null;
            JZ = null;
            ER = null;
            OT = null;
            MT = null;
            m_effectControllerTimer = null;
            m_scalingTimer = null;
            PZ = null;
            MR = null;
            NR = null;
            m_chartManager = null;
            AS = null;
            CS = null;
            // -1 marks that KT holds nothing, so PYC's check on 0 <= KT skips CC.
            KT = -1;
            DS = null;
            m_fillBackground = null;
            ES = null;
            FS = null;
            GS = null;
            m_listHorizontalScrollBars = null;
            m_listVerticalScrollBars = null;
            YS = null;
            ZS = null;
            AT = null;
            BT = null;
            ET = null;
            FT = null;
            m_renderOptions = null;
            HT = null;
            m_title = null;
            UZ = null;
            IAB = null;
            VZ = null;
            WZ = null;
            CAB = null;
            DAB = null;
            ZZ = null;
            AAB = null;
            BAB = null;
            JAB = null;
            YY = null;
            MZ = null;
            KZ = null;
            ZY = null;
            BZ = null;
            IZ = null;
            HZ = null;
            XS = null;
            UW = null;
            TW = null;
            SW = null;
            LX = null;
            m_view3D = null;
            m_viewPie3D = null;
            m_viewPolar = null;
            m_viewSmith = null;
            m_viewXY = null;
            NU = null;
            EW = null;
            PX = null;
            // Disposes text and map items when disposing, and otherwise only nulls their fields.
            KYC(disposing);
            m_tbEngineError = null;            
            UAB = null;
            TAB = null;
            VAB = null;
            AU = null;
            CU = null;
            KW = null;
            m_chartOptions = null;
            m_stopWatchSaveFrameTimeLimiter = null;
            #endregion
        }

        /// <summary>
        /// Disposes the rendering engines and their drawing data.
        /// </summary>
        /// <param name="disposing">True when the engines are disposed too.</param>
        private void JYC(bool disposing=true)
        {
            // MYC and OYC build rectangles only when RU is GD.C or GD.F, so setting GD.A first
            // stops any further rectangle building.
            RU = GD.A;
            if (disposing)
            {
                // Both engines are kept in locals, because the fields are nulled before the
                // engines are unsubscribed and disposed at the end.
                IRenderingEngine currentEngine = m_rd;
                IRenderingEngine originalEngine = m_OrgEngine;
                // With an original engine present, UWC and PYC run once with the current engine as
                // m_rd, then m_rd is switched to the original and they run again below.
                if (m_OrgEngine != null)
                {
                    PYC();
                    UWC(true);
                    m_rd = m_OrgEngine;
                }
                UWC(true);
                PYC();
                // GZ, FZ, ZR and OY are disposed and set to null by reference.
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref FZ);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref GZ);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref ZR);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref OY);
                TV = null;
                // The fields are cleared before disposal; the locals still reach both engines.
                m_rd = m_OrgEngine = null;
                if (UAB != null)
                {
                    UAB.Source = null;
                }
                if (m_reGDI != null)
                {
                    m_reGDI.Dispose();
                }
                if (currentEngine != null)
                {
                    // FUC is detached from EngineMessage before each engine is disposed, so it
                    // receives no more engine messages.
                    currentEngine.EngineMessage -= new RenderingEngineBase.EngineMessageHandler(FUC);
                    currentEngine.Dispose();
                }
                if (originalEngine != null)
                {
                    originalEngine.EngineMessage -= new RenderingEngineBase.EngineMessageHandler(FUC);
                    originalEngine.Dispose();
                }
            }
            // This runs on both paths, so after JYC every engine and drawing field is null and NV
            // is -1.
            NV = -1;
            TV = null;
            m_OrgEngine = null;
            m_reGDI = null;
            m_rd = null;
            FZ = null;
            GZ = null;
            ZR = null;
            OY = null;
            RV = null;
        }

        /// <summary>
        /// Disposes referenced dotnet-objects.
        /// </summary>
        /// <param name="disposing">True when the objects are disposed, not only released.</param>
        internal void KYC(bool disposing) {
            if (disposing) {
                if (WY != null) {
                    // Null entries are skipped; each item is disposed and its font and related
                    // object references are cleared before the list is emptied.
                    foreach (BatchTextDrawItem item in WY) {
                        if (item != null) {
                            item.Dispose();
                            item.m_font = null;
                            item.m_objectRelated = null;
                            item.m_titleRelated = null;
                        }
                    }
                    WY.Clear();
                }
                // The ?? fallback lets the loop run when AZ is null without a separate check.
                foreach (TextShadow textShadow in AZ ?? global::A.VB<TextShadow>.A) {
                    textShadow.Dispose();
                }
                if (AZ != null) {
                    AZ.Clear();
                }
                // CZ is disposed here and set to null at the end.
                Arction.RenderingEngine.DrawData.Dispose(CZ);
                foreach (Arction.Wpf.Charting.Maps.MapItemTitle mapItemTitle in DZ ?? global::A.VB<Arction.Wpf.Charting.Maps.MapItemTitle>.A) {
                    mapItemTitle.Dispose();
                }
                if (DZ != null) {
                    DZ.Clear();
                }
            }
            WY = null;
            AZ = null;
            CZ = null;
            DZ = null;
        }

        /// <summary>
        /// MFC detaches this handler from Dispatcher.ShutdownStarted, so the chart disposes itself
        /// when its dispatcher shuts down.
        /// </summary>
        private void DisposeWPF(object sender, EventArgs e) {
            Dispose();
        }

        /// <summary>
        /// Disposes the chart control.
        /// </summary>
        public void Dispose() {
            // Finalization is suppressed before teardown begins, so the finalizer never runs on
            // this object.
            GC.SuppressFinalize(this);
            MFC(true);
        }

        /// <summary>
        /// Detaches event handlers and disposes the internal objects.
        /// </summary>
        /// <param name="disposing">True when called from Dispose.</param>
        private void MFC(bool disposing) {
            // Set first, so the resize tick and MYC return early while teardown is running.
            m_bDisposing = true;
            if (disposing) {
                // Resets binding and transforms and detaches the control's own event handlers,
                // which happens only when disposing.
                this.DataContext = null;
                this.LayoutTransform = System.Windows.Media.Transform.Identity;
                this.RenderTransform = System.Windows.Media.Transform.Identity;
                this.Dispatcher.ShutdownStarted -= new EventHandler(DisposeWPF);
                this.Loaded -= new RoutedEventHandler(ControlLoadedWPF);
                this.Initialized -= new EventHandler(LightningChartUltimate_Initialized);
                this.MouseWheel -= new System.Windows.Input.MouseWheelEventHandler(LightningChartUltimate_MouseWheel);
                this.KeyDown -= new System.Windows.Input.KeyEventHandler(OnKeyDown);
                this.KeyUp -= new System.Windows.Input.KeyEventHandler(OnKeyUp);
                this.MouseEnter -= new System.Windows.Input.MouseEventHandler(LightningChartUltimate_MouseEnter);
                this.MouseLeave -= new System.Windows.Input.MouseEventHandler(LightningChartUltimate_MouseLeave);
                this.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(LightningChartUltimate_PreviewKeyDown);
                this.PreviewLostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(LightningChartUltimate_PreviewLostKeyboardFocus);
                AW++;
            }
            // FBB holds the pending size that LYC() prefers; clearing it means a later LYC() call
            // falls back to KS and JS.
            DBB = null;
            EBB = null;
            FBB = null;
            IYC(disposing);
            // TTC runs only on the first teardown, with CW decremented before the call. For
            // example, with CW 3 the first Dispose passes 2, and a second Dispose leaves CW at 2.
            if (!m_bDisposed) {
                TTC(CW = CW - 1, disposing);
            }
            m_bDisposed = true;
        }

        /// <summary>
        /// Returns at once if disposal has started.
        /// </summary>
        private void m_timerResizeUpdate_Tick(object sender, EventArgs e) {
            if (m_bDisposing) {
                return;
            }
            // Stopping the timer makes each Start produce a single tick.
            NT.Stop();
            PYC();
            LT = true;
            // Under NU's lock, VV is decremented, and state FD.F or FD.C becomes FD.A. Any other
            // state is left as it is, and then no resize is applied.
            lock (NU) {
                VV--;
                if (MU == FD.F || MU == FD.C) {
                    MU = FD.A;
                }
            }
            // ActualWidth and ActualHeight are in device independent units, so LYC converts them
            // to pixels before the full repaint.
            if (MU == FD.A) {
                LYC(this.ActualWidth, this.ActualHeight, true);
                FullRepaint();
            }
            // Cleared after the size is applied, so later LYC() calls use KS and JS instead of the
            // stale pending size.
            FBB = null;
        }

        /// <summary>
        /// Applies the pending or current size of the control.
        /// </summary>
        internal void LYC() {
            // A pending size in FBB wins over the stored pixel size.
            if (FBB != null) {
                LYC(FBB.NewSize.Width, FBB.NewSize.Height, true);
                return;
            }
            // KS and JS are divided by XU and YU before LYC converts back to pixels. For example,
            // KS 1500 with XU 1.5 passes 1000 as the width.
            LYC(KS / (double)XU, JS / (double)YU, true);
        }

        /// <summary>
        /// Applies the given size of the control.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="convertToPixels">True when the size is given in device independent units.</param>
        internal void LYC(double width, double height, bool convertToPixels = true) {
            // Resizing after disposal throws a ChartException instead of touching released fields.
            if (m_bDisposed) {
                throw new ChartException(this, MessageType.DisposedObjectAction, global::A.DM.C(22179), true);
            }
            // QR is set here, and MYC later sets it to whether its device reset failed.
            QR = true;
            LVC();
            if (convertToPixels) {
                width = DpiHelper.DipToPx(width, false);
                height = DpiHelper.DipToPx(height, true);
            }
            // The size is truncated toward zero, so a width of 100.7 pixels becomes 100.
            RR = (int)width;
            SR = (int)height;
            // Once this condition passes, ZUC runs only when ZU is true.
            if (!QU || OR || ZU) {
                if (ZU) {
                    ZUC();
                }
            }
        }

        /// <summary>
        /// Resets the rendering devices to the given size.
        /// </summary>
        /// <param name="width">Width in pixels.</param>
        /// <param name="height">Height in pixels.</param>
        /// <returns>False if the device could not be reset.</returns>
        internal bool MYC(int width, int height) {
            // The old KS and JS are saved into QS and RS before the new size is stored. This
            // happens even when the method then returns false for disposal or UU.
            PR = true;
            PYC();
            QS = KS;
            RS = JS;
            KS = width;
            JS = height;
            if (m_bDisposing || UU) {
                return false;
            }
            // Captured before the reset, because the failure paths call JYC, which sets RU to GD.A
            // and nulls m_rd.
            bool drawStateReady = m_rd != null && (RU == GD.C || RU == GD.F);
            bool failed = false;
            // A zero width or height skips all device work, and the method returns true with QR
            // false.
            if (width != 0 && height != 0) {
                AHD();
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref GZ);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref FZ);
                ExtensionsClass.CC(this, ref KT);
                if (m_rd != null) {
                    UWC(false);
                    try {
                        // If ResetDevice returns false, the engines are dropped and ZYC runs, but
                        // this does not count as a failure in the return value.
                        bool reset = m_rd.ResetDevice(width, height, TU);
                        if (!reset) {
                            JYC(true);
                            ZYC();
                        } else if (m_rd != null) {
                            m_rd.SetSizeChanged(true);
                        }
                    } catch (SharpDX.SharpDXException ex) {
                        // E_OUTOFMEMORY
                        if (ex.ResultCode.Code == unchecked((int)0x8007000E)) {
                            CIC(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, ex.Source, ex.Message, ex.StackTrace, false, ex);
                        }
                        JYC(true);
                        VWC();
                        failed = true;
                    } catch {
                        JYC(true);
                        VWC();
                        failed = true;
                    }
                }
                // The GDI engine gets the same size and TU.
                if (m_reGDI != null) {
                    m_reGDI.ResetDevice(width, height, TU);
                }
                UUC();
                if (m_rd != null) {
                    // The full-size rectangle is built only if the engine was in state GD.C or
                    // GD.F before the reset.
                    if (drawStateReady) {
                        m_rd.MakeRectangle(new System.Drawing.Rectangle(0, 0, width, height), 0d, System.Drawing.Color.White, System.Drawing.Color.White, ref GZ);
                    }
                }
                // With an XY view, FZ covers the view's XCC rectangle; otherwise OYC makes FZ
                // cover the whole KS by JS area.
                if (m_viewXY != null) {
                    TR = true;
                    m_viewXY.IHC();
                    if (m_rd != null) {
                        if (drawStateReady) {
                            m_rd.MakeRectangle(m_viewXY.XCC, 0d, System.Drawing.Color.White, System.Drawing.Color.White, ref FZ);
                        }
                    }
                } else {
                    OYC(KS, JS);
                }
                CHC();
            }
            // A failed reset leaves QR true and returns false.
            QR = failed;
            return !failed;
        }

        /// <summary>
        /// Measures the given text with the given font.
        /// </summary>
        internal System.Drawing.Rectangle NYC(string text, System.Drawing.Font font) {
            // The measured size is truncated to whole pixels; without ZX an empty rectangle at the
            // origin is returned.
            if (ZX != null) {
                System.Drawing.SizeF size = ZX.MeasureString(text, font);
                return new System.Drawing.Rectangle(0, 0, (int)size.Width, (int)size.Height);
            }
            return default(System.Drawing.Rectangle);
        }

        private void CHC() {
            if (NR != null) {
                NR.CHC(KS, JS);
            }
        }

        private void OYC(int width, int height) {
            System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(0f, 0f, width, height);
            if (m_rd != null) {
                // FZ is built only in states GD.C and GD.F; JYC sets state GD.A, which skips it.
                if (RU == GD.C || RU == GD.F) {
                    m_rd.MakeRectangle(rectangle, 0d, System.Drawing.Color.White, System.Drawing.Color.White, ref FZ);
                }
            }
        }

        /// <summary>
        /// Releases the cached drawing data of the chart and its views.
        /// </summary>
        internal void PYC() {
            // Every part that exists releases its cached drawing data; null parts are skipped.
            if (TT != null) {
                ((global::A.H)TT).GEC();
            }
            if (RT != null) {
                ((global::A.H)RT).GEC();
            }
            if (QT != null) {
                ((global::A.H)QT).GEC();
            }
            if (ST != null) {
                ((global::A.H)ST).GEC();
            }
            if (m_view3D != null) {
                m_view3D.GEC();
            }
            if (m_viewXY != null) {
                m_viewXY.GEC();
                m_viewXY.SME();
                m_viewXY.AHC();
                m_viewXY.YGC();
                m_viewXY.JHC();
                if (m_viewXY.m_map != null) {
                    m_viewXY.m_map.GEC(true);
                }
                // VY is set only when an XY view exists, and each persistent rendering layer of
                // that view is then processed as well.
                VY = true;
                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.YCC ?? global::A.VB<PersistentSeriesRenderingLayerBase>.A) {
                    layer.BIC();
                }
            }
            if (m_viewPolar != null) {
                m_viewPolar.GEC();
            }
            if (m_viewSmith != null) {
                m_viewSmith.GEC();
            }
            if (m_viewPie3D != null) {
                m_viewPie3D.GEC();
            }
            ZGC();
            WYC();
            XYC();
            UUC();
            if (m_title != null) {
                m_title.GEC();
            }
            // CC is called only while KT is 0 or more; IYC sets KT to -1.
            if (0 <= KT) {
                ExtensionsClass.CC(this, ref KT);
            }
            // GZ, FZ and ZR are disposed and nulled, while CZ is only disposed and keeps its
            // reference until KYC clears it.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref GZ);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref FZ);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref ZR);
            Arction.RenderingEngine.DrawData.Dispose(CZ);
            if (QT != null && QT.XHB != null && QT.XHB.m_fill != null) {
                QT.XHB.m_fill.GEC();
            }
            if (PZ != null) {
                PZ.GEC();
            }
        }

        /// <summary>
        /// Rebuilds and repaints the whole chart.
        /// </summary>
        public void FullRepaint() {
            // The current layout size in device independent units is passed to KVC before cached
            // data is released and the chart is redrawn through ZUC.
            double width = this.ActualWidth;
            double height = this.ActualHeight;
            KVC(width, height);
            if (m_viewXY != null) {
                m_viewXY.XME();
            }
            PYC();
            UUC();
            ZUC();
        }
    }
}
