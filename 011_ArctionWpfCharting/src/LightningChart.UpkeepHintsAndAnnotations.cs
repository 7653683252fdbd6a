/*
 * Frees or invalidates the chart's render resources, restores a replaced rendering engine, raises
 * events and draws the overlays and annotations drawn on top of the chart. dmwla walks every
 * existing view with a release flag taken from the free mode. dmwlb swaps m_rd back to m_OrgEngine
 * and queues a single dmxeg callback on the Dispatcher. dmwlc either queues handlers for later or
 * invokes them one by one through reflection. Two groups of helpers center reusable overlay
 * annotations on the wtefr by wtefq area: one passes them to dmwwd, the other to dmxdh. dmwlt
 * draws one annotation in stencil-masked layers: shadow, arrow, fill, highlight, border, text and
 * handles.
 */
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.EventMarkers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {

        /// <summary>
        /// Each part of every existing view is either disposed or only marked dirty, depending on
        /// the free mode. Everything inside the m_rd check is skipped when m_rd is null. The
        /// background fill's two draw data and wtelx are disposed in every case, with or without an
        /// engine.
        /// </summary>
        internal void dmwla(fxpkj freeMode)
        {
            if (m_rd != null)
            {
                ExtensionsClass.qiqvg(this, ref wtegn);

                // Only the two modes ukfms and ukfmt release draw data. Any other mode keeps it:
                // for example, XY event markers then have their vertex data marked dirty instead
                // of being disposed, so it can be rebuilt on the next draw.
                bool release_data = (freeMode == fxpkj.ukfms || freeMode == fxpkj.ukfmt);

                // The XY view gets xotob, then vwhvf with the release flag, then tfadr with the
                // full mode. After that its event markers are handled one at a time with the same
                // flag.
                if (m_viewXY != null)
                {
                    m_viewXY.xotob();
                    m_viewXY.vwhvf(release_data);
                    m_viewXY.tfadr(freeMode);

                    //markers
                    if (m_viewXY.m_listChartEventMarkers != null)
                        foreach (ChartEventMarker marker in m_viewXY.m_listChartEventMarkers ?? fxpjw<ChartEventMarker>.fiqbw)
                            if (release_data)
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref marker.cjkpu);
                            else if (marker.cjkpu != null)
                                marker.cjkpu.MarkVertexDataDirty();
                }

                if (m_view3D != null)
                {
                    m_view3D.gxdpu();

                    m_view3D.gxdrl();

                    // For the 3D view, gxdpu and gxdrl run in every mode. gxdpv runs only when
                    // data is being released.
                    if (release_data)
                    {
                        m_view3D.gxdpv();
                    }
                }

                //release Pie3DView resources
                if (m_viewPie3D != null)
                {
                    // The pie 3D view gets no release flag, so vwhuz runs the same way in every
                    // free mode.
                    m_viewPie3D.vwhuz();
                }

                if (m_viewPolar != null)
                {
                    m_viewPolar.xotob();
                    m_viewPolar.vwhvf(release_data);
                }

                if (m_viewSmith != null)
                {
                    m_viewSmith.xotob();
                    m_viewSmith.vwhvf(release_data);
                    // The Smith view repeats the polar steps and also frees its markers' draw
                    // data, using the same flag.
                    m_viewSmith.FreeMarkersDrawData(release_data);
                }

                //For chart
                if (this.wtemm != null)
                {
                    // DisposeAndNull takes the field by ref, so the field is null afterwards and a
                    // later call here finds nothing to dispose.
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.wtemm);
                }

                if (this.wtemn != null)
                {
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.wtemn);
                }
            }

            // This block sits outside the m_rd check, so it also runs when no rendering engine is
            // present.
            if (m_fillBackground != null)
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_fillBackground.cjkko);
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_fillBackground.cjkkq);
            }

            if (this.wtelx != null)
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.wtelx);
            }
        }

        /// <summary>
        /// The work is skipped once the chart is disposed, or when ChartTools.jjqit reports true
        /// for wtegp. Otherwise it restores the original engine if one was replaced, moves the
        /// wtehx state forward, calls dmwjj and queues dmxeg on the Dispatcher.
        /// </summary>
        internal void dmwlb()
        {
            if (m_bDisposed)
            {
                return;
            }

            if (ChartTools.jjqit(wtegp))
            {
                return;
            }

            // When the stored original is the engine now in use, the reference is cleared. This
            // keeps the swap below from disposing the active engine.
            if (m_OrgEngine == m_rd && m_rd != null)
            {
                m_OrgEngine = null;
            }

            if (m_OrgEngine != null)
            {
                //Restore the original as rd
                dmwnw(false);
                // The current engine is held aside and disposed only after m_rd points at the
                // original again. The dmwnw and dmwin calls are made around that swap.
                Arction.RenderingEngine.IRenderingEngine replacedEngine = m_rd;
                m_rd = m_OrgEngine;
                m_OrgEngine = null;
                dmwin(null);
                replacedEngine.Dispose();
            }

            // The state change is made under the wtehy lock. It applies only to the cjckc value,
            // which becomes cjcjz; any other value is left as it is.
            lock (wtehy)
            {
                if (wtehx == LightningChart.mvkdr.cjckc)
                {
                    wtehx = mvkdr.cjcjz;
                }
            }

            this.dmwjj();

            // wteie acts as a once-only guard. The first call queues dmxeg and sets wteie to
            // vcdus. Any later call that finds vcdus returns here, before queuing again.
            if (this.wteie == LightningChart.mvkds.vcdus)
            {
                return;
            }//don't loop

            // BeginInvoke only queues dmxeg on the Dispatcher and does not wait for it, so the
            // guard is set before the queued callback can run on that dispatcher.
            this.Dispatcher.BeginInvoke(new Action(this.dmxeg));

            this.wteie = LightningChart.mvkds.vcdus;
        }

        /// <summary>
        /// Returns false without raising anything when handler or wteen is null. Otherwise it
        /// returns true, whether the call was queued or run now.
        /// </summary>
        internal bool dmwlc(System.Delegate handler, object[] args)
        {
            if (handler == null || this.wteen == null)
            {
                return false;
            }

            // When events are set to be raised after drawing and the queue wtegd exists, the
            // handler and its arguments are queued as an fxpla. The queue itself is the lock
            // object, because other code may drain it.
            if (m_chartOptions != null && m_chartOptions.m_bRaiseEventsAfterDraw && this.wtegd != null)
            {
                lock (this.wtegd)
                {
                    this.wtegd.Enqueue(new fxpla(handler, args));
                }
            }
            else
            {

                // Each subscriber of a multicast delegate is invoked on its own. For example, with
                // three subscribers where the second throws a TargetInvocationException, the first
                // and third still run and one message is reported.
                System.Delegate[] invocationList = handler.GetInvocationList();

                int count = 0;

                if (invocationList != null)
                {
                    count = invocationList.Length;
                }

                for (int index = 0; index < count; index++)
                {
                    try
                    {
                        System.Reflection.MethodInfo method = invocationList[index].Method;

                        object target = invocationList[index].Target;

                        // A static method is invoked with a null target. An instance delegate with
                        // no method or no target is not invoked; it is reported to dmwob as a
                        // recoverable event-system error.
                        if (null != method && method.IsStatic)
                        {
                            method.Invoke(null, args);
                        }
                        else if (null == method || null == target)
                        {
                            this.dmwob(MessageSeverity.RecoverableError, MessageType.EventSystemError, "fxeff", "ntrti", (new StackTrace().ToString()), false, null);
                        }
                        else
                        {
                            method.Invoke(target, args);
                        }
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        // Only TargetInvocationException is caught and reported with a stack
                        // trace. Any other exception type leaves the loop and reaches the caller.
                        this.dmwob(MessageSeverity.RecoverableError, MessageType.EventSystemError, "ntrti", "ntrtj", (new StackTrace().ToString()), false, null);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns at once when m_rd is null. Otherwise it draws one black, one-unit-wide polyline
        /// through the fixed points (200,200), (202,200) and (202,202).
        /// </summary>
        private void dmwld()
        {
            if (m_rd == null)
            {
                return;
            }

            RenderingDefinitions.PointFloat[] points = new RenderingDefinitions.PointFloat[3];

            points[0].X = 200f;
            points[0].Y = 200f;

            points[1].X = 202f;
            points[1].Y = 200f;

            points[2].X = 202f;
            points[2].Y = 202f;

            this.m_rd.DrawPolyLine(points, 1f, (RenderingDefinitions.LinePattern)(-1), 1, 0, RenderingDefinitions.ColorRD.Black.ToArgb(), 0);
        }

        /// <summary>
        /// The fxpph overlay is created on the first call and reused after that. Each call replaces
        /// its text and centers it on the wtefr by wtefq area, the same extents ejvpt returns. For
        /// example, 800 by 600 puts it at (400, 300). It is then handed to dmwwd.
        /// </summary>
        private void dmwle(string text)
        {
            if (this.wtegw == null)
            {
                this.wtegw = new fxpph();
            }

            this.wtegw.apqcq.m_strText = text;

            this.wtegw.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegw.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmwwd(this.wtegw.apqcq);
        }

        /// <summary>
        /// Same lazy, centered placement as dmwle, but for the fxppg instance, which is created
        /// with this chart.
        /// </summary>
        private void dmwlf()
        {
            if (this.wtegt == null)
            {
                this.wtegt = new fxppg(this);
            }

            this.wtegt.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegt.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            // While dmwox() is true, both bitmap values on the reused instance are divided by 2,
            // starting from whatever they hold at the time of the call.
            if (this.dmwox())
            {
                this.wtegt.apqcq.m_fill.Bitmap.cjkkb = this.wtegt.apqcq.m_fill.Bitmap.cjkkb / 2;

                this.wtegt.apqcq.m_fill.Bitmap.cjkka = this.wtegt.apqcq.m_fill.Bitmap.cjkka / 2;
            }

            this.dmwwd(this.wtegt.apqcq);
        }

        /// <summary>
        /// text and enabled are used only when the fxppk instance is first created; later calls
        /// only move the existing one.
        /// </summary>
        private void dmwlg(string text, bool enabled)
        {
            if (this.wtehf == null)
            {
                this.wtehf = new fxppk(this, text, enabled);
            }

            // The center is placed so the annotation's right edge sits 10 pixels inside the view's
            // right margin. It is then converted to DIPs and scaled by the DPI factor. For
            // example, width 800, margin 20 and annotation width 100 give 800 - 20 - 50 - 10 = 720
            // before conversion.
            this.wtehf.apqcq.m_pnLocation.m_dX = DpiHelper.DpiXFactor * ((double)DpiHelper.PxToDip(this.wtefr - this.wteen.m_iMarginRight - this.wtehf.apqcq.m_size.m_dWidth / 2 - 10, true));

            // The same rule is applied vertically, using the bottom margin and half the
            // annotation's height.
            this.wtehf.apqcq.m_pnLocation.m_dY = DpiHelper.DpiYFactor * ((double)DpiHelper.PxToDip(this.wtefq - this.wteen.m_iMarginBottom - this.wtehf.apqcq.m_size.m_dHeight / 2 - 10, true));

            this.dmwwd(this.wtehf.apqcq);
        }

        /// <summary>
        /// Lazily creates the fxppf overlay and centers it before handing it to dmwwd.
        /// </summary>
        private void dmwlh()
        {
            if (this.wtegu == null)
            {
                this.wtegu = new fxppf(this);
            }

            this.wtegu.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegu.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmwwd(this.wtegu.apqcq);
        }

        private void dmwli()
        {
            if (this.wtegv == null)
            {
                this.wtegv = new fxppj(this);
            }

            // The center is set half a size in from the far edges, so the box ends exactly at the
            // bottom-right corner. For example, a 120 by 40 box in an 800 by 600 area is centered
            // at (740, 580).
            this.wtegv.apqcq.m_pnLocation.m_dX = this.wtefr - this.wtegv.apqcq.m_size.m_dWidth / 2;

            this.wtegv.apqcq.m_pnLocation.m_dY = this.wtefq - this.wtegv.apqcq.m_size.m_dHeight / 2;

            this.dmwwd(this.wtegv.apqcq);
        }

        /// <summary>
        /// Builds wteho from the render device's description, engine name and feature level. dmwlm
        /// later puts this text at the start of its debug line.
        /// </summary>
        private void dmwlj()
        {
            RenderDeviceInfo deviceInfo = GetRenderDeviceInfo();
            wteho = deviceInfo.Description + " (" + deviceInfo.EngineName + ", " + deviceInfo.RenderDeviceFeatureLevel.ToString();
            // When D2D v1.1 is not supported, a marker is added to the end of the description.
            if (!deviceInfo.D2Dv11Supported)
            {
                wteho += " (old D2D)";
            }
        }

        /// <summary>
        /// Recomputes the hint text wtehl. If m_chartOptions is null, the previous hint is left
        /// unchanged. Otherwise the hint is cleared first, and filled only when hints are set to
        /// Always, or to DesignTime while dmwox() is true.
        /// </summary>
        internal void dmwlk()
        {
            if (m_chartOptions != null)
            {
                wtehl = "";

                if (m_chartOptions.m_ShowHints == HintsVisible.Always || (m_chartOptions.m_ShowHints == HintsVisible.DesignTime && dmwox()))
                {
                    // A polar view gives one hint when m_viewPolar is missing, and another when
                    // the view has no polar axes. An axis list of null counts as zero axes.
                    if (this.wteen is Arction.Wpf.Charting.Views.ViewPolar.ViewPolar)
                    {
                        if (this.m_viewPolar == null)
                        {
                            wtehl = "fxfmi";
                        }
                        else
                        {
                            Arction.Wpf.Charting.Views.ViewPolar.ViewPolar polarView = (this.wteen as Arction.Wpf.Charting.Views.ViewPolar.ViewPolar);

                            int axisCount = (polarView.m_listAxesPolar != null ? polarView.m_listAxesPolar.Count : 0);

                            if (axisCount == 0)
                            {
                                wtehl = "fxfml";
                            }
                        }
                    }
                    else if (this.wteen is Arction.Wpf.Charting.Views.ViewXY.ViewXY)
                    {
                        if (this.m_viewXY == null)
                        {
                            wtehl = "fxfmm";
                        }
                        else
                        {
                            // For an XY view, a null axis list counts as empty. With both X and Y
                            // empty, one fixed hint is used. With only one empty, the hint is
                            // assembled from pieces, with that axis's name inserted twice.
                            Arction.Wpf.Charting.Views.ViewXY.ViewXY xyView = (this.wteen as Arction.Wpf.Charting.Views.ViewXY.ViewXY);

                            bool noXAxes = (xyView.m_listXAxes != null ? xyView.m_listXAxes.Count : 0) == 0;

                            bool noYAxes = (xyView.m_listYAxes != null ? xyView.m_listYAxes.Count : 0) == 0;

                            if (noXAxes || noYAxes)
                            {
                                if ((noXAxes && noYAxes))
                                {
                                    wtehl = "fxfmn";
                                }
                                else
                                {
                                    string axisName = (noXAxes ? "fxfmo" : "fxfmp");

                                    wtehl = ("fxfmq" + (axisName + ("fxfmr" + (axisName + "fxfms"))));
                                }
                            }
                        }
                    }

                    // This suffix is added whenever dmwox() is true, even when no view hint was
                    // set above. Views of any other type get only this suffix.
                    if (this.dmwox())
                    {
                        wtehl += "fxfmt";
                    }
                }
            }
        }

        /// <summary>
        /// Draws the hint only after the task wtejz has left the Created state, and only when m_rd
        /// is a RenderingEngineBase. The hint text is rebuilt each time through dmwlk.
        /// </summary>
        private void dmwll()
        {
            if (this.wtejz == null || this.wtejz.Status == System.Threading.Tasks.TaskStatus.Created)
            {
                return;
            }

            if (this.m_rd == null || !(this.m_rd is Arction.RenderingEngine.RenderingEngineBase))
            {
                return;
            }

            this.dmwlk();

            if (string.IsNullOrEmpty(wtehl))
            {
                return;
            }

            // The hint font is created once and kept in wtehm.
            if (wtehm == null)
            {
                wtehm = Arction.Wpf.Charting.fxpjv.kbonp(Arction.Wpf.Charting.fxpju.hphky);
            }

            Arction.RenderingDefinitions.PointFloat hintLocation;

            // Without the fxppg overlay, the hint is centered on the area. With it, the hint's
            // anchor is the overlay's bottom edge. For example, an overlay centered at (400, 300)
            // with height 80 gives (400, 340); the text is centered horizontally and aligned to
            // the bottom there.
            if (this.wtegt == null)
            {
                hintLocation = new RenderingDefinitions.PointFloat(wtefr / 2f, wtefq / 2f);
            }
            else
            {
                hintLocation = new RenderingDefinitions.PointFloat(
                      ((float)this.wtegt.apqcq.m_pnLocation.m_dX)
                    , ((float)(this.wtegt.apqcq.m_pnLocation.m_dY + this.wtegt.apqcq.Size.Height / 2d)));
            }

            m_rd.DrawString(wtehl, hintLocation, wtehm, this.wtehn, RenderingDefinitions.Alignment.Center, RenderingDefinitions.Alignment.Bottom);
        }

        /// <summary>
        /// Draws a debug text block only when m_rd exists and debug data is enabled in the chart
        /// options. The font is created once and kept in wtehk.
        /// </summary>
        private void dmwlm()
        {
            if (m_rd == null || !this.m_chartOptions.m_bShowDebugData)
            {
                return;
            }

            if (this.wtehk == null)
            {
                this.wtehk = Arction.Wpf.Charting.fxpjv.kbonp(Arction.Wpf.Charting.fxpju.hphkz);
            }

            // lineFormat is a composite format with two placeholders, filled by the three
            // AppendFormat calls below.
            string lineFormat = "fxfmu";
            string debugText = "";

            // When wtekv is set, a fixed multi-line text is built in place of the live statistics.
            if (wtekv)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                builder.AppendLine("fxfmv");
                builder.AppendLine("fxfmw");

                builder.AppendLine("");

                builder.AppendLine("fxfmx");
                builder.AppendLine("fxfmy");
                builder.AppendLine("fxfmz");
                builder.AppendLine("fxfna");

                builder.AppendLine("");

                builder.AppendLine("fxfnb");
                builder.AppendLine("");

                builder.AppendLine("fxfnc");
                builder.AppendLine("");

                builder.AppendFormat(lineFormat, "fxfnd", "fxfne");
                builder.AppendFormat(lineFormat, "fxfnf", "fxfng");
                builder.AppendFormat(lineFormat, "fxfnh", "fxfni");

                builder.AppendLine("");

                builder.AppendLine("fxfnj");
                builder.AppendLine("");

                builder.AppendLine("fxfnk");
                builder.AppendLine("");

                builder.AppendLine("fxfnl");
                builder.AppendLine("fxfnm");
                builder.AppendLine("");

                builder.AppendLine("fxfnn");
                builder.AppendLine("fxfno");
                builder.AppendLine("");

                builder.AppendLine("fxfnp");
                builder.AppendLine("fxfnq");

                debugText = builder.ToString();
            }
            else
            {
                // The live line is joined from several parts: the device text from dmwlj, the font
                // quality, the frame count, the FPS and the assembly version, then the view's
                // m_DebugString.
                string fontsText = "";
                string fontsQuality = this.m_renderOptions.m_fontsQuality.ToString();

                fontsText = "fxfnr" + fontsQuality;

                string separator = "";
                string frameText = "";

                if (m_rd != null)
                {
                    separator = "fxfns";
                    frameText = "fxfnt" + m_rd.FrameCount.ToString();
                }

                string fpsText = "";

                if (m_rd != null)
                {
                    double fps = m_rd.FPS;

                    // A negative FPS value is left out of the text entirely. A zero FPS value is
                    // still shown.
                    if (0 <= fps)
                    {
                        fpsText = "fxfnu" + ((fps).ToString("fxfnv"));
                    }
                }

                string versionText = "";

                versionText += "fxfns";

                System.Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                versionText += "fxfnw" + assemblyVersion.ToString();

                // An extra piece is added only when the Version member is longer than one
                // character.
                if (Version.Length > 1)
                {
                    versionText += "fxfnx";
                }

                versionText += "fxfns";

                debugText = wteho + fontsText + frameText + fpsText + versionText + separator + separator + "fxfns" + separator + wteen.m_DebugString;
            }

            // The text is drawn at (2, 0) in light green with alpha 220, using the alignment
            // values passed here.
            Arction.RenderingDefinitions.PointFloat location = new RenderingDefinitions.PointFloat(2f, 0f);
            RenderingDefinitions.ColorRD color = RenderingDefinitions.ColorRD.FromArgb(220, RenderingDefinitions.ColorRD.LightGreen);

            m_rd.DrawString(debugText, location, this.wtehk, color, RenderingDefinitions.Alignment.Right, RenderingDefinitions.Alignment.Bottom);
        }

        /// <summary>
        /// Mirrors the fxppg placement in dmwlf, but passes the overlay to dmxdh and never changes
        /// the bitmap values.
        /// </summary>
        private void dmwln()
        {
            if (this.wtegt == null)
            {
                this.wtegt = new fxppg(this);
            }

            this.wtegt.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegt.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmxdh(this.wtegt.apqcq);
        }

        /// <summary>
        /// Mirrors dmwle, passing the text overlay to dmxdh instead of dmwwd.
        /// </summary>
        private void dmwlo(string text)
        {
            if (this.wtegw == null)
            {
                this.wtegw = new fxpph();
            }

            this.wtegw.apqcq.m_strText = text;

            this.wtegw.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegw.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmxdh(this.wtegw.apqcq);
        }

        /// <summary>
        /// Mirrors dmwlh, passing the overlay to dmxdh.
        /// </summary>
        private void dmwlp()
        {
            if (this.wtegu == null)
            {
                this.wtegu = new fxppf(this);
            }

            this.wtegu.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtegu.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmxdh(this.wtegu.apqcq);
        }

        /// <summary>
        /// Unlike dmwlg, this centers the fxppk overlay on the area instead of placing it by the
        /// margins, then passes it to dmxdh. As in dmwlg, text and enabled are used only on first
        /// creation.
        /// </summary>
        private void dmwlq(string text, bool enabled)
        {
            if (this.wtehf == null)
            {
                this.wtehf = new fxppk(this, text, enabled);
            }

            this.wtehf.apqcq.m_pnLocation.m_dX = this.wtefr / 2d;

            this.wtehf.apqcq.m_pnLocation.m_dY = this.wtefq / 2d;

            this.dmxdh(this.wtehf.apqcq);
        }

        /// <summary>
        /// Places the fxppj overlay flush with the bottom-right corner, as dmwli does, and passes
        /// it to dmxdh.
        /// </summary>
        private void dmwlr()
        {
            if (this.wtegv == null)
            {
                this.wtegv = new fxppj(this);
            }

            this.wtegv.apqcq.m_pnLocation.m_dX = this.wtefr - this.wtegv.apqcq.m_size.m_dWidth / 2;

            this.wtegv.apqcq.m_pnLocation.m_dY = this.wtefq - this.wtegv.apqcq.m_size.m_dHeight / 2;

            this.dmxdh(this.wtegv.apqcq);
        }

        /// <summary>
        /// Gives the full drawing area as a rectangle with its corner at the origin, sized wtefr by
        /// wtefq.
        /// </summary>
        internal RenderingDefinitions.RectangleRD ejvpt
        {
            get
            {
                return new RenderingDefinitions.RectangleRD(
                    0
                    ,0
                    ,this.wtefr
                    ,this.wtefq
                    );
            }
        }

        private void dmwls()
        {
            //Background
            if (m_fillBackground != null)
            {
                // The rectangle starts at (-1, -1) and is one unit larger on each axis, so the
                // background also covers the top and left edge. For example, a width of 800 spans
                // from -1 to 800.
                RenderingDefinitions.RectangleRD backgroundRect = new RenderingDefinitions.RectangleRD(
                      -1
                    , -1
                    , this.wtefr + 1
                    , this.wtefq + 1
                    );

                this.dmwvw(backgroundRect, m_fillBackground, false, RenderingDefinitions.RectangleRD.Empty);
            }
        }

        /// <summary>
        /// Draws one annotation in a fixed order: shadow, arrow, fill, highlight, border, text and
        /// handles. Each layer that clips itself clears the stencil with wteif, writes a mask,
        /// draws, then disables the stencil. Text items go into textItems only when layer grouping
        /// is on.
        /// </summary>
        private void dmwlt(Arction.Wpf.Charting.Annotations.AnnotationBase annotation, System.Collections.Generic.List<RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            Arction.RenderingEngine.DrawData arrowStartData = annotation.cjmci;

            Arction.RenderingEngine.DrawData arrowEndData = annotation.cjmck;

            Arction.RenderingEngine.DrawData borderData = annotation.cjljd;

            Arction.RenderingEngine.DrawData cornerData = annotation.cjmcm;

            Arction.RenderingEngine.DrawData fillData = annotation.cjljb;

            Arction.RenderingEngine.DrawData firstHandleData = annotation.cjmcw;

            Arction.RenderingEngine.DrawData centerHandleData = annotation.cjmcs;

            Arction.RenderingEngine.DrawData lastHandleData = annotation.cjmcu;

            Arction.RenderingEngine.DrawData[] sizeHandlesData = annotation.cjmcq;

            RenderingDefinitions.PointFloat center = annotation.cjmeg;

            RenderingDefinitions.SizeFloat size = annotation.cjmei;

            RenderingDefinitions.PointFloat textLocation = annotation.cjmdv;

            RenderingDefinitions.PointFloat textTarget = annotation.cjmdx;

            // The border and shadow are never drawn for the Arrow style. The fill needs both draw
            // data and a true result from hxnrs().
            bool borderVisible = borderData != null && annotation.m_bBorderVisible && annotation.m_style != AnnotationStyle.Arrow;

            bool fillVisible = fillData != null && annotation.hxnrs();

            Arction.RenderingEngine.DrawData shadowData = annotation.cjmco;

            if (annotation.m_shadow.m_bVisible && shadowData != null && annotation.m_style != (AnnotationStyle.Arrow))
            {
                // Anti-aliasing is switched on here only when there is no border. It is switched
                // off after the shadow in every case.
                if (!borderVisible)
                {
                    this.m_rd.EnableAntiAlias(true);
                }

                this.m_rd.ClearStencil(wteif, 0);

                this.m_rd.DrawDataAsStencil(shadowData);

                // The shadow uses the annotation's size, centered on its center and moved by the
                // shadow offset. For example, center (100, 50), size 40 by 20 and offset (3, 3)
                // give a rectangle starting at (83, 43).
                RenderingDefinitions.RectangleRD shadowRect = new RenderingDefinitions.RectangleRD(
                      center.X - size.Width / 2 + annotation.m_shadow.m_offset.m_iX
                    , center.Y - size.Height / 2 + annotation.m_shadow.m_offset.m_iY
                    , size.Width
                    , size.Height
                    );

                // A temporary solid Fill carries the shadow color. It is disposed after drawing.
                Arction.Wpf.Charting.Fill shadowFill = new Fill(null);

                shadowFill.cjkkl = annotation.m_shadow.cjkkl;

                shadowFill.m_enumGradientFillType = GradientFill.Solid;

                this.dmwvx(shadowRect, annotation.cjmek, shadowFill, false, RenderingDefinitions.RectangleRD.Empty, annotation.m_dAngle, BorderType.None, 0f, RenderingDefinitions.ColorRD.Transparent, RenderingDefinitions.ColorRD.Transparent, true);

                this.m_rd.DisableStencil();
                this.m_rd.EnableAntiAlias(false);

                shadowFill.Dispose();
            }

            Arction.RenderingEngine.DrawData arrowData = annotation.cjmcg;

            if (arrowData != null && annotation.hxnrr())
            {
                bool antiAlias = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;

                if (antiAlias)
                {
                    this.m_rd.EnableAntiAlias(true);
                }

                // With a visible fill, the stencil is wtemm with the fill shape cleared out of it.
                // The arrow and its end caps then appear only outside the fill.
                if (fillVisible)
                {
                    this.m_rd.ClearStencil(wteif, 0);

                    this.m_rd.DrawDataAsStencil(this.wtemm);

                    this.m_rd.ClearDataFromStencil(fillData);
                }

                this.m_rd.DrawWithDrawData(arrowData);

                if (arrowStartData != null)
                {
                    this.m_rd.DrawWithDrawData(arrowStartData);
                }

                if (arrowEndData != null)
                {
                    this.m_rd.DrawWithDrawData(arrowEndData);
                }

                if (fillVisible)
                {
                    this.m_rd.DisableStencil();
                }

                if (antiAlias)
                {
                    this.m_rd.EnableAntiAlias(false);
                }
            }

            if (fillVisible)
            {
                // Anti-aliasing is switched on unless the border is visible with Normal
                // anti-aliasing. It is always switched on when a bitmap smoothing filter is set.
                if (!(annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal) || annotation.m_fill.m_bitmapSmoothingFilter != 0)
                {
                    this.m_rd.EnableAntiAlias(true);
                }

                this.m_rd.ClearStencil(wteif, 0);

                this.m_rd.DrawDataAsStencil(fillData);

                // Corner draw data is added to the mask only for the three rounded styles, so the
                // rounded corners are filled as well.
                if (cornerData != null)
                {
                    if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
                    {
                        this.m_rd.DrawDataAsStencil(cornerData);
                    }
                }

                if (!borderVisible || annotation.m_fill.m_bitmapSmoothingFilter == 0)
                {
                    this.m_rd.EnableAntiAlias(false);
                }

                RenderingDefinitions.RectangleRD fillRect = new RenderingDefinitions.RectangleRD(
                      center.X - size.Width / 2
                    , center.Y - size.Height / 2
                    , size.Width
                    , size.Height
                    );

                // The fill is drawn into the stencil mask at the annotation's rotation angle
                // m_dAngle, around the point cjmek.
                this.dmwvx(fillRect, annotation.cjmek, annotation.m_fill, false, RenderingDefinitions.RectangleRD.Empty, annotation.m_dAngle, BorderType.None, 0f, RenderingDefinitions.ColorRD.Transparent, RenderingDefinitions.ColorRD.Transparent, true);

                // A highlight is drawn only when cjkkx is nonzero and cjkla is false. Blink uses
                // the color wteew and increases wtefo by one for each highlighted draw. Simple
                // uses the default highlight color.
                if (annotation.cjkkx != 0 && !annotation.cjkla)
                {
                    if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        RenderingDefinitions.ColorRD highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);

                        if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            highlightColor = this.wteew;

                            this.wtefo++;
                        }
                        else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);
                        }

                        Arction.Wpf.Charting.Fill highlightFill = new Fill(null);

                        // The highlight is a translucent layer (alpha 100) laid over the fill,
                        // inside the same stencil mask.
                        highlightFill.cjkkl = RenderingDefinitions.ColorRD.FromArgb(100, highlightColor);
                        highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                        highlightFill.m_enumGradientFillType = GradientFill.Solid;

                        this.dmwvx(fillRect, annotation.cjmek, highlightFill, false, RenderingDefinitions.RectangleRD.Empty, annotation.m_dAngle, BorderType.None, 0f, RenderingDefinitions.ColorRD.Transparent, RenderingDefinitions.ColorRD.Transparent, true);

                        highlightFill.Dispose();

                        highlightFill = null;
                    }
                }

                this.m_rd.DisableStencil();
            }

            if (borderVisible)
            {
                bool antiAlias = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;

                if (antiAlias)
                {
                    this.m_rd.EnableAntiAlias(true);
                }

                // Border rectangle index 0 selects cjmeb inside dmwlu.
                this.dmwlu(0, annotation, borderData);

                if (antiAlias)
                {
                    this.m_rd.EnableAntiAlias(false);
                }
            }

            if (annotation.m_textStyle.m_bVisible)
            {
                // cjmer is cleared before dmwym is called. With layer grouping on, whatever cjmer
                // then holds is added to the caller's list.
                annotation.cjmer.Clear();

                this.dmwym(annotation, textLocation, textTarget);

                if (annotation.m_bLayerGrouping)
                {
                    textItems.AddRange(annotation.cjmer);
                }
            }

            // Handles are drawn when cjkla is set or cjmdk is nonzero. All three handle kinds use
            // anti-aliasing and a highlight amount of 50.
            if (annotation.cjkla || annotation.cjmdk != 0)
            {
                this.m_rd.EnableAntiAlias(true);

                if (firstHandleData != null)
                {
                    this.dmwlw(annotation, ref firstHandleData, 50);
                }

                this.dmwlv(annotation, ref centerHandleData, sizeHandlesData, 50);

                if (lastHandleData != null)
                {
                    this.dmwlx(annotation, ref lastHandleData, 50);
                }

                this.m_rd.EnableAntiAlias(false);
            }
        }

        /// <summary>
        /// Draws a border's draw data. An opaque border (alpha 255) is drawn directly, and uses the
        /// stencil only when excludedData must be cut out. Any translucent border is always masked
        /// and painted with m_fillBorder.
        /// </summary>
        private void dmwlu(int rectIndex, Arction.Wpf.Charting.Annotations.AnnotationBase annotation, Arction.RenderingEngine.DrawData borderData, Arction.RenderingEngine.DrawData excludedData = null)
        {
            if (annotation.m_lineStyleBorder.cjkkl.A == 255)
            {
                if (excludedData != null)
                {
                    this.m_rd.ClearStencil(wteif, 0);

                    this.m_rd.DrawDataAsStencil(borderData);

                    this.m_rd.ClearDataFromStencil(excludedData);
                }

                this.m_rd.DrawWithDrawData(borderData);

                if (excludedData != null)
                {
                    this.m_rd.DisableStencil();
                }
            }
            else
            {
                this.m_rd.ClearStencil(wteif, 0);

                this.m_rd.DrawDataAsStencil(borderData);

                if (excludedData != null)
                {
                    this.m_rd.ClearDataFromStencil(excludedData);
                }

                RenderingDefinitions.RectangleRD borderRect;

                // Index 0 uses cjmeb as the border rectangle; any other index uses cjmec.
                if (rectIndex == 0)
                {
                    borderRect = annotation.cjmeb;

                }
                else
                {
                    borderRect = annotation.cjmec;
                }

                // m_fillBorder takes the line color first, so the masked fill matches the line
                // color.
                annotation.m_fillBorder.cjkkl = annotation.m_lineStyleBorder.cjkkl;

                this.dmwvx(
                      borderRect
                    , new RenderingDefinitions.PointFloat(0.5f, 0.5f)
                    , annotation.m_fillBorder, false, RenderingDefinitions.RectangleRD.Empty, 0f, BorderType.None, 0f, RenderingDefinitions.ColorRD.Transparent, RenderingDefinitions.ColorRD.Transparent, true);

                this.m_rd.DisableStencil();
            }
        }

        /// <summary>
        /// Draws the center handle and then each size handle. A highlighted copy is made with
        /// MakeHighlightedTriangleDrawData and disposed after drawing. Any highlight mode other
        /// than Simple or Blink draws the handle unchanged.
        /// </summary>
        private void dmwlv(Arction.Wpf.Charting.Annotations.AnnotationBase annotation, ref Arction.RenderingEngine.DrawData handleData, Arction.RenderingEngine.DrawData[] handlesData, double highlightAmount)
        {
            if (handleData != null)
            {
                Arction.RenderingEngine.DrawData highlighted = null;

                if (annotation.cjmdg == Arction.Wpf.Charting.Annotations.AnnotationBase.ksckd.xayjn || annotation.cjmdk == Arction.Wpf.Charting.Annotations.AnnotationBase.kscke.ghrbw)
                {
                    if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, ExtensionsClass.qiqsc(DefaultColors.gwssh), highlightAmount);
                    }
                    else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, this.wteew, highlightAmount);

                        this.wtefo++;
                    }
                }

                if (highlighted != null)
                {
                    this.m_rd.DrawWithDrawData(highlighted);

                    Arction.RenderingEngine.DrawData.Dispose(highlighted);
                }
                else
                {
                    // When no highlighted copy was drawn, the original handle is drawn and the
                    // caller's reference is set to null through ref. The highlighted path leaves
                    // the reference as it was.
                    this.m_rd.DrawWithDrawData(handleData);

                    handleData = null;
                }
            }

            if (handlesData != null)
            {
                int handleIndex = 0;

                foreach (Arction.RenderingEngine.DrawData data in handlesData)
                {
                    Arction.RenderingEngine.DrawData highlightedHandle = null;

                    // A size handle is highlighted when cjmdg is xayjm, which covers all handles,
                    // or when its position equals cjmdi and cjmdk is ghrbv. For example, cjmdi 2
                    // highlights only the third handle.
                    if (annotation.cjmdg == Arction.Wpf.Charting.Annotations.AnnotationBase.ksckd.xayjm || (annotation.cjmdi == handleIndex && annotation.cjmdk == Arction.Wpf.Charting.Annotations.AnnotationBase.kscke.ghrbv))
                    {
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            highlightedHandle = this.m_rd.MakeHighlightedTriangleDrawData(data, ExtensionsClass.qiqsc(DefaultColors.gwssh), highlightAmount);
                        }
                        else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            highlightedHandle = this.m_rd.MakeHighlightedTriangleDrawData(data, this.wteew, highlightAmount);

                            this.wtefo++;
                        }
                    }

                    if (highlightedHandle != null)
                    {
                        this.m_rd.DrawWithDrawData(highlightedHandle);

                        highlightedHandle.Dispose();
                    }
                    else
                    {
                        this.m_rd.DrawWithDrawData(data);
                    }

                    handleIndex++;
                }
            }
        }

        /// <summary>
        /// Draws the first handle. It is highlighted on xayjo or ghrbx, otherwise drawn as is.
        /// Unlike dmwlv, the ref argument is never reassigned.
        /// </summary>
        private void dmwlw(Arction.Wpf.Charting.Annotations.AnnotationBase annotation, ref Arction.RenderingEngine.DrawData handleData, double highlightAmount)
        {
            Arction.RenderingEngine.DrawData highlighted = null;

            if (annotation.cjmdg == Arction.Wpf.Charting.Annotations.AnnotationBase.ksckd.xayjo || annotation.cjmdk == Arction.Wpf.Charting.Annotations.AnnotationBase.kscke.ghrbx)
            {
                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, ExtensionsClass.qiqsc(DefaultColors.gwssh), highlightAmount);
                }
                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, this.wteew, highlightAmount);

                    this.wtefo++;
                }
            }

            if (highlighted != null)
            {
                this.m_rd.DrawWithDrawData(highlighted);

                Arction.RenderingEngine.DrawData.Dispose(highlighted);
            }
            else
            {
                this.m_rd.DrawWithDrawData(handleData);
            }
        }

        /// <summary>
        /// Draws the last handle. It is highlighted on xayjl or ghrbu, with the same Simple and
        /// Blink rules as the other handle helpers.
        /// </summary>
        private void dmwlx(Arction.Wpf.Charting.Annotations.AnnotationBase annotation, ref Arction.RenderingEngine.DrawData handleData, double highlightAmount)
        {
            Arction.RenderingEngine.DrawData highlighted = null;

            if (annotation.cjmdg == Arction.Wpf.Charting.Annotations.AnnotationBase.ksckd.xayjl || annotation.cjmdk == Arction.Wpf.Charting.Annotations.AnnotationBase.kscke.ghrbu)
            {
                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, ExtensionsClass.qiqsc(DefaultColors.gwssh), highlightAmount);
                }
                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handleData, this.wteew, highlightAmount);

                    this.wtefo++;
                }
            }

            if (highlighted != null)
            {
                this.m_rd.DrawWithDrawData(highlighted);

                Arction.RenderingEngine.DrawData.Dispose(highlighted);
            }
            else
            {
                this.m_rd.DrawWithDrawData(handleData);
            }
        }

        /// <summary>
        /// Saves the chart output to a file with the specified file name, width and height, and option whether to account for screen coordinate changes.
        /// </summary>
        /// <param name="fileName">The file name for the output file.</param>
        /// <param name="width">The width of the output file.</param>
        /// <param name="height">The height of the output file.</param>
        /// <param name="AllowScreenCoordinateChanges">A flag to indicate whether to account for screen coordinate changes.</param>
        /// <returns>True if the output file is successfully saved; otherwise, false.</returns>
        public bool SaveToFile(string fileName, int width, int height, bool AllowScreenCoordinateChanges = true)
        {
            // Forwards with null as the second argument, along with the requested width and
            // height.
            return SaveToFile(fileName, null, width, height, AllowScreenCoordinateChanges);
        }

        /// <summary>
        /// Saves the chart output to a file with the specified file name.
        /// </summary>
        /// <param name="fileName">The file name for the output file.</param>
        /// <returns>True if the output file is successfully saved; otherwise, false.</returns>
        public bool SaveToFile(string fileName)
        {
            // Forwards to the two-argument overload with null as the second argument.
            return SaveToFile(fileName, null);
        }


    }
}
