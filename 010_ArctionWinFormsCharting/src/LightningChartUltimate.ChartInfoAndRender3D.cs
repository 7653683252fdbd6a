/*
 * Gives the chart control its rendering-engine setup, some public state and version queries,
 * thread-safe render and chart-count events, deployment-key handling, and the per-frame 3D render
 * pass. Render3D is the main path: it sets up the device state, loads a shader effect when
 * surfaces, waterfalls or colour-compact point series are present, and draws background and axes.
 * It then sorts and draws walls, draws series, models and annotations inside optional clip planes,
 * and draws text, overlays and legends in a final 2D pass. Helpers such as CreateAxisYLinePoints,
 * SortAnnotationsBehindAxes and GetAxisXDrawInfo prepare geometry and lists for the XY drawing
 * code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Annotations;
using System.Drawing.Printing;
using Arction.WinForms.Charting.Views.View3D;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Series3D;
using Arction.RenderingEngine;
using Arction.Licensing;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Light3D = Arction.WinForms.Charting.Views.View3D.Light3D;

#pragma warning disable 1591

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// LightningChartUltimate - WinForms control.
    /// </summary>
    /// <remarks>
    /// LightningChartUltimate control is sophisticated tool that can be targeted for wide variety of accurate visualization of 
    /// data-base information including in 2D, 3D or in a combination of both mixing other WinForms object controls.
    /// </remarks>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Gets the results of the latest rendering engine initialization.
        /// </summary>
        /// <returns>Copy of the engine initialization results.</returns>
        public List<EngineInitResult> GetLastEngineInitResults()
        {
            // Returns a new list built from CJ, so callers can change the result without touching
            // CJ itself.
            return new List<EngineInitResult>(CJ);
        }

        /// <summary>
        /// Converts engine initialization results to a string.
        /// </summary>
        /// <param name="results">Engine initialization results.</param>
        /// <returns>String description of the results.</returns>
        public static string EngineInitResultsToString(List<EngineInitResult> results)
        {
            // Concatenates each result's ToString output with no separator. An empty list gives an
            // empty string, and a null list throws when the foreach starts.
            StringBuilder builder = new StringBuilder();
            foreach (EngineInitResult result in results)
            {
                builder.Append(result.ToString());
            }
            return builder.ToString();
        }

        private EngineInitSettings CreateEngineInitSettings()
        {
            // Render options are the only source for the engine settings, so a null value stops
            // initialization here with an ArgumentException.
            if (m_renderOptions == null)
            {
                throw new ArgumentException(StringResources.Get(21523));
            }
            // The base settings come from the render options. The DPI, control-type, scale-factor
            // and design-mode fields are then overwritten from the control's own state, so those
            // four values never come from the options.
            EngineInitSettings settings = ExtensionsClass.ToEngineInitSettings(m_renderOptions);
            settings.DpiAware = EF;
            settings.wpfControl = UF;
            settings.sizeDPIFactor = new SizeFloat(DpiHelper.DpiXFactor, DpiHelper.DpiYFactor);
            settings.designMode = IsInDesignMode();
            return settings;
        }

        private void SortAnnotationsBehindAxes()
        {
            // All three lists are rebuilt from scratch on each call, so nothing left over from the
            // previous frame survives.
            UL.Clear();
            ZL.Clear();
            BM.Clear();
            if (m_viewXY.m_listAnnotations != null)
            {
                foreach (AnnotationXY annotation in m_viewXY.m_listAnnotations)
                {
                    // Only annotations that are both visible and flagged to render behind axes are
                    // taken. Every other annotation is ignored here.
                    if (annotation.m_bVisible && annotation.m_bRenderBehindAxes)
                    {
                        // The split gives a stable two-group order: annotations with m_bBehind go
                        // into ZL and the rest into BM, each group keeping its order from the
                        // source list.
                        if (annotation.m_bBehind)
                        {
                            ZL.Add(annotation);
                        }
                        else
                        {
                            BM.Add(annotation);
                        }
                    }
                }
            }
            // UL ends up holding the ZL group first and then the BM group. An annotation listed
            // twice in the source appears twice here.
            UL.AddRange(ZL);
            UL.AddRange(BM);
        }

        /// <summary>
        /// Builds a line list for a vertical Y axis at pixel column x. The first two points are the
        /// axis line from top to top+height, then one horizontal segment per major tick, then one
        /// per minor tick. colors holds one ARGB value per point when custom ticks are on,
        /// otherwise a single shared colour.
        /// </summary>
        private PointFloat[] CreateAxisYLinePoints(AxisDrawInfo drawInfo, AxisY axis, int x, out float top, out float height, out int[] colors)
        {
            // top and height are the graph segment's pixel extent and are also returned to the
            // caller, who needs them to place labels along the same span.
            axis.GetGraphSegmentTopAndHeight(out top, out height);
            int color = drawInfo.Color.ToArgb();
            colors = null;
            double[] majorValues = null;
            bool[] customTickFlags = null;
            double[] customTickValues = null;
            int[] customTickColors = null;
            double customTickStep = 0d;

            // Custom ticks take their values, flags and per-tick colours from the axis itself.
            // Otherwise the major tick values are computed from the available pixel height, and
            // the format, prefix and suffix outputs are discarded.
            if (axis.m_bCustomTicksEnabled)
            {
                majorValues = axis.GetCustomTickValues(ref customTickFlags, ref customTickValues, ref customTickColors, false, true, ref customTickStep);
            }
            else
            {
                string format = "";
                string prefix = "";
                string suffix = "";
                majorValues = axis.GetMajorTickValues(height, ref format, ref prefix, ref suffix, BG);
            }

            // Minor ticks are drawn only when a minor grid or minor tick style is visible, custom
            // ticks are off, and precomputed minor tick points exist.
            bool drawMinorTicks = (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible || axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible)
                && !axis.m_bCustomTicksEnabled && axis.MinorTickPoints != null;
            PointFloat[] points = null;
            bool axisLineAdded = false;
            int index = 0;

            if (majorValues != null && majorValues.Length != 0)
            {
                // Sized for two axis-line points, two points per major tick, and all minor tick
                // points. For example, 5 major values and 10 minor points give 2 + 10 + 10 = 22
                // points.
                points = new PointFloat[majorValues.Length * 2 + 2 + (axis.MinorTickPoints != null ? axis.MinorTickPoints.Length : 0)];
                // Major ticks are centred on the axis line. The half length is clamped to at least
                // 1, so a line length of 0 or 1 still gives a 2-pixel tick from x-1 to x+1.
                int halfTickLength = axis.m_majorTickStyle.m_iLineLength / 2;
                if (halfTickLength < 1)
                {
                    halfTickLength = 1;
                }
                if (axis.m_bCustomTicksEnabled)
                {
                    colors = new int[points.Length];
                }
                else
                {
                    colors = new int[] { color };
                }

                if (axis.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                // The axis line takes slots 0 and 1 ahead of the ticks. axisLineAdded records this
                // so the later branches do not add the line a second time.
                points[index].X = x;
                points[index++].Y = top;
                if (axis.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top + height;
                axisLineAdded = true;

                for (int i = 0; i < majorValues.Length; i++)
                {
                    points[index].X = x - halfTickLength;
                    // The tick's pixel Y is the axis value mapped into the top/height span and
                    // rounded to a whole pixel, so ticks line up on pixel rows.
                    points[index].Y = MathRoutines.RoundToInt(axis.ValueToCoordinate(majorValues[i], top, height));
                    index++;
                    points[index].X = x + halfTickLength;
                    // The right end copies the left end's Y, so each major tick is an exactly
                    // horizontal segment.
                    points[index].Y = points[index - 1].Y;
                    index++;
                    // Per-tick custom colours are copied only when the colour array has exactly
                    // two entries per major value. Otherwise those slots keep their default of 0.
                    if (axis.m_bCustomTicksEnabled && customTickColors != null && majorValues.Length * 2 == customTickColors.Length)
                    {
                        colors[2 + i * 2] = customTickColors[i * 2];
                        colors[2 + i * 2 + 1] = customTickColors[i * 2 + 1];
                    }
                }
            }
            else
            {
                // With no major values, room is left only for the axis line and any minor ticks.
                points = new PointFloat[2 + (axis.MinorTickPoints != null ? axis.MinorTickPoints.Length : 0)];
                if (axis.m_bCustomTicksEnabled)
                {
                    colors = new int[points.Length];
                }
                else
                {
                    colors = new int[] { color };
                }
            }

            if (drawMinorTicks)
            {
                // The axis line may not have been added yet when there were no major values, so it
                // is placed first to keep it in slots 0 and 1.
                if (!axisLineAdded)
                {
                    if (axis.m_bCustomTicksEnabled)
                    {
                        colors[index] = color;
                    }
                    points[index].X = x;
                    points[index++].Y = top;
                    if (axis.m_bCustomTicksEnabled)
                    {
                        colors[index] = color;
                    }
                    points[index].X = x;
                    points[index++].Y = top + height;
                    axisLineAdded = true;
                }
                // Minor ticks are centred on x using the minor style's length. Their Y values come
                // straight from the axis's precomputed minor tick points, taken in consecutive
                // pairs.
                int minorLeft = x - axis.m_minorTickStyle.m_iLineLength / 2;
                int minorRight = x + axis.m_minorTickStyle.m_iLineLength / 2;
                for (int i = 0; i < axis.MinorTickPoints.Length / 2; i++)
                {
                    points[index].X = minorLeft;
                    points[index].Y = axis.MinorTickPoints[i * 2].Y;
                    if (axis.m_bCustomTicksEnabled)
                    {
                        colors[2 + index] = color;
                    }
                    index++;
                    points[index].X = minorRight;
                    points[index].Y = axis.MinorTickPoints[i * 2 + 1].Y;
                    if (axis.m_bCustomTicksEnabled)
                    {
                        colors[2 + index] = color;
                    }
                    index++;
                }
            }

            // The axis line must always exist in the output. This covers the case with no major
            // values and no minor ticks, where the result is just the two line endpoints.
            if (!axisLineAdded)
            {
                if (axis.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top;
                if (axis.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top + height;
            }
            return points;
        }

        /// <summary>
        /// Collects the X-axis data a series needs to draw into one segment of the axis. It returns
        /// the axis, its scale factor and, when a viewport exists, the pixel left, right and width
        /// of the drawing band.
        /// </summary>
        private static void GetAxisXDrawInfo(SeriesBaseXY series, double minimum, double maximum, int segmentIndex, ref int width, ref float left, ref float right, out AxisX axisX, ref double scaledMinimum, ref double scaledMaximum, out double scaleFactor)
        {
            axisX = series.m_axisX;
            // On a logarithmic axis the limits are converted to log values. On a linear axis
            // scaledMinimum and scaledMaximum keep whatever the caller passed in by ref.
            if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                scaledMinimum = axisX.ToLogValue(minimum);
                scaledMaximum = axisX.ToLogValue(maximum);
            }
            // Segment index 0 selects the first scale info and any other index selects the second,
            // so only two segments are told apart.
            var scaleInfo = segmentIndex == 0 ? axisX.m_scaleInfo.First : axisX.m_scaleInfo.Second;
            // With no viewport, left, right and width keep the caller's values unchanged.
            if (axisX.m_viewport != null)
            {
                left = (int)axisX.m_viewport.Bounds.Left;
                // right is capped at the viewport's right edge plus half a pixel and then
                // truncated. For example, right 800 with a viewport right of 640.3 gives
                // (int)640.8 = 640.
                right = (int)(right < axisX.m_viewport.Bounds.Right ? right : axisX.m_viewport.Bounds.Right + 0.5f);
                width = (int)(right - left);
            }
            scaleFactor = scaleInfo.Factor;
        }

        /// <summary>
        /// Gets the size of the last output stream.
        /// </summary>
        /// <returns>Output stream size.</returns>
        public Size GetLastOutputStreamSize()
        {
            return m_lastOutputStreamSize;
        }

        /// <summary>
        /// Gets the pixel format of the last output stream.
        /// </summary>
        /// <returns>Output stream pixel format.</returns>
        public PixelFormat GetLastOutputStreamFormat()
        {
            return m_lastOutputStreamFormat;
        }

        /// <summary>
        /// Gets version and revision information.
        /// </summary>
        /// <param name="version">Assembly version.</param>
        /// <param name="revision">Revision.</param>
        public void GetVersion(out string version, out string revision)
        {
            // The version is read from the executing assembly's name, so it reflects the assembly
            // that contains this control, not the calling application.
            System.Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            version = assemblyVersion.ToString();
            revision = BuildInfo.Revision;
        }

        #region Events

        /// <summary>
        /// Occurs when global total chart count changes.
        /// </summary>
        public static event TotalChartCountChangedEventHandler TotalChartCountChanged
        {
            // Lock-free subscribe: it combines the handler with the delegate it last read, then
            // publishes the result with CompareExchange. If another thread changed the delegate in
            // between, the loop retries with the newer value, so no subscription is lost.
            add
            {
                TotalChartCountChangedEventHandler prevHandler = YK;
                TotalChartCountChangedEventHandler expectedHandler;
                TotalChartCountChangedEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (TotalChartCountChangedEventHandler)Delegate.Combine(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<TotalChartCountChangedEventHandler>(ref YK, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
            // Lock-free unsubscribe using the same CompareExchange retry loop as add. Removing a
            // handler that was never added leaves the delegate unchanged.
            remove
            {
                TotalChartCountChangedEventHandler prevHandler = YK;
                TotalChartCountChangedEventHandler expectedHandler;
                TotalChartCountChangedEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (TotalChartCountChangedEventHandler)Delegate.Remove(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<TotalChartCountChangedEventHandler>(ref YK, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
        }

        /// <summary>
        /// Occurs right after the chart has been rendered.
        /// </summary>
        [DescriptionAttribute("Occurs right after the chart has been rendered.")]
        [CategoryAttribute("Chart")]
        public event AfterRenderingEventHandler AfterRendering
        {
            // Uses the same CompareExchange retry pattern as the static event, here on the
            // instance's render-completion delegate.
            add
            {
                AfterRenderingEventHandler prevHandler = ZK;
                AfterRenderingEventHandler expectedHandler;
                AfterRenderingEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (AfterRenderingEventHandler)Delegate.Combine(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<AfterRenderingEventHandler>(ref ZK, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
            // Removal repeats until the swap succeeds against the delegate value read in that
            // attempt.
            remove
            {
                AfterRenderingEventHandler prevHandler = ZK;
                AfterRenderingEventHandler expectedHandler;
                AfterRenderingEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (AfterRenderingEventHandler)Delegate.Remove(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<AfterRenderingEventHandler>(ref ZK, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
        }

        /// <summary>
        /// Occurs just before the chart is going to get rendered. This is the place where you can create custom graphics objects etc.
        /// </summary>
        [CategoryAttribute("Chart")]
        [DescriptionAttribute("Occurs just before the chart is going to get rendered. This is the place where you can create custom graphics objects etc.")]
        public event BeforeRenderingEventHandler BeforeRendering
        {
            // Subscribing to the before-render event uses the same lock-free retry loop as the
            // other events.
            add
            {
                BeforeRenderingEventHandler prevHandler = AL;
                BeforeRenderingEventHandler expectedHandler;
                BeforeRenderingEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (BeforeRenderingEventHandler)Delegate.Combine(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<BeforeRenderingEventHandler>(ref AL, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
            // Handler removal mirrors add, retrying on concurrent change.
            remove
            {
                BeforeRenderingEventHandler prevHandler = AL;
                BeforeRenderingEventHandler expectedHandler;
                BeforeRenderingEventHandler newHandler = null;
                do
                {
                    expectedHandler = prevHandler;
                    newHandler = (BeforeRenderingEventHandler)Delegate.Remove(expectedHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<BeforeRenderingEventHandler>(ref AL, newHandler, expectedHandler);
                } while (prevHandler != (object)expectedHandler);
            }
        }
        #endregion

        /// <summary>
        /// Sets the deployment key used by all chart instances.
        /// </summary>
        /// <param name="deploymentKey">Deployment key.</param>
        public static void SetDeploymentKey(string deploymentKey)
        {
            // A null or empty key skips validation, so it can be set to clear the key. A non-empty
            // key must pass the deployability check or an ArgumentException is thrown before any
            // state changes.
            if (!string.IsNullOrEmpty(deploymentKey) && !LicenseChecker.IsDeployable(deploymentKey))
            {
                throw new ArgumentException(StringResources.Get(21602));
            }
            // LG counts the calls that set a key different from the stored one. Setting the same
            // key again leaves it unchanged.
            if (BL != deploymentKey)
            {
                LG++;
            }
            // The new key and the CL flag are written together under the DL lock, so readers
            // taking the same lock see both updates at once.
            lock (DL)
            {
                BL = deploymentKey;
                CL = true;
            }
        }

        internal static bool IsDeploymentKeyChanged()
        {
            // True once any call to SetDeploymentKey has changed the key, since LG only ever
            // increases.
            return LG > 0;
        }

        internal int GetCustomLicenseStatus()
        {
            // Returns 0 when DJ is null, otherwise DJ's Status value.
            if (DJ == null)
            {
                return 0;
            }
            return DJ.Status;
        }

        internal string GetNoticeTexts()
        {
            // Concatenates the label text of VD, WD, XD and YD in that order with no separator,
            // skipping any that are null. All four null gives an empty string.
            string text = "";
            text += VD != null ? VD.Label.m_strText.ToString() : "";
            text += WD != null ? WD.Label.m_strText.ToString() : "";
            text += XD != null ? XD.Label.m_strText.ToString() : "";
            text += YD != null ? YD.Label.m_strText.ToString() : "";
            return text;
        }

        #region Designer's rendering

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LightningChartUltimate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "LightningChartUltimate";
            this.Size = new System.Drawing.Size(338, 237);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Renders the whole 3D view for one frame. The order matters: device and effect setup,
        /// then background and axes, back walls, series and models inside the optional clip planes,
        /// front walls and annotations, orientation arrows, volume models, and finally screen-space
        /// text, overlays and legends.
        /// </summary>
        private void Render3D()
        {
            m_rd.InitializeXYDraw();
            // Stops without drawing when the renderer, the 3D view or its camera is missing.
            if (m_rd == null || m_view3D == null || m_view3D.m_camera == null)
            {
                return;
            }

            m_view3D.SetOwner(this);
            // Dimensions are recalculated only when the view marks them dirty. The half-dimension
            // values below depend on this being current.
            if (m_view3D.DirtyFlags.HasFlag(View3DDirtyFlags.Dimensions))
            {
                m_view3D.UpdateDimensions();
            }
            // The overlay layout and margins are prepared with depth testing off. Depth testing is
            // turned on only once the 3D viewport is in place.
            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            m_rd.SetRenderState<ShadeMode>(RenderState.ShadeMode, ShadeMode.Gouraud);
            RectangleF previousViewport = RectangleF.Empty;
            m_rd.SetClipRect(previousViewport);
            PrepareView3D();
            // The overlay layout is created here but used only at the end, to place the 3D legend
            // boxes.
            var overlayLayout = m_view3D.CreateOverlayLayout(FF, BG);
            m_rd.SetMargins(m_view3D.m_iMarginLeft, m_view3D.m_iMarginTop, m_view3D.m_iMarginRight, m_view3D.m_iMarginBottom);
            m_view3D.RaiseMarginsChangedEvent();
            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
            RectangleF viewport = m_view3D.ViewportRect;
            // The viewport in use before this call is saved in previousViewport. The code switches
            // back to it around arrows and overlays and then restores it.
            previousViewport = m_rd.SetViewPort(viewport);
            m_rd.SetClipRect(viewport);
            m_view3D.CheckDeviceState();
            m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);
            m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.ViewProjection);
            m_rd.EnableAntiAlias(true);

            // A shader effect is needed whenever any surface grid, surface mesh or waterfall
            // series exists. The loop below also turns it on for any point-line series using
            // colour-compact points.
            int surfaceGridCount = m_view3D.SurfaceGridSeries3D != null ? m_view3D.SurfaceGridSeries3D.Count : 0;
            int surfaceMeshCount = m_view3D.SurfaceMeshSeries3D != null ? m_view3D.SurfaceMeshSeries3D.Count : 0;
            int waterfallCount = m_view3D.WaterfallSeries3D != null ? m_view3D.WaterfallSeries3D.Count : 0;
            bool useEffect = surfaceGridCount > 0 || surfaceMeshCount > 0 || waterfallCount > 0;

            if (m_view3D.m_listPointLineSeries3D != null && 0 < m_view3D.m_listPointLineSeries3D.Count)
            {
                foreach (PointLineSeries3D series in m_view3D.m_listPointLineSeries3D)
                {
                    if (series.m_pointsType == PointsType3D.CompactPointsColor)
                    {
                        useEffect = true;
                        break;
                    }
                }
            }

            // The effect is sized for the largest palette among all surfaces, counting each
            // palette as its step count plus one. For example, palettes with 3 and 7 steps give 8,
            // and a null step list counts as 1.
            List<SurfaceSeries3DBase> surfaces = m_view3D.GetAll3DSurfaceSeries();
            int maxPaletteSteps = 0;
            foreach (SurfaceSeries3DBase surface in surfaces)
            {
                int paletteSteps = surface.m_palette.m_listSteps != null ? surface.m_palette.m_listSteps.Count + 1 : 1;
                if (paletteSteps > maxPaletteSteps)
                {
                    maxPaletteSteps = paletteSteps;
                }
            }

            // Only enabled lights are counted, split into directional and point lights. Each
            // counted light is also given this view as its owner. The reserved count stays 0 in
            // this method.
            int directionalLightCount = 0;
            int reservedLightCount = 0;
            int pointLightCount = 0;
            if (m_view3D.m_listLights != null)
            {
                foreach (Light3D light in m_view3D.m_listLights)
                {
                    if (light.m_bEnabled)
                    {
                        light.SetOwner(m_view3D);
                        if (light.m_type == LightType.Directional)
                        {
                            directionalLightCount++;
                        }
                        else if (light.m_type == LightType.PointOfLight)
                        {
                            pointLightCount++;
                        }
                    }
                }
            }
            // EL stores the clip-to-axes-range setting for this frame. It controls both the effect
            // parameter and the six clip planes below.
            EL = m_view3D.m_bClipDrawingOnAxesRange;

            PointDouble3D fitMinimum, fitMaximum;
            // When auto-fit is on and a fit range is available, the three primary axes are reset
            // to it before any drawing, so axes and series use the fitted range.
            if (m_view3D.m_zoomPanOptions.m_bAutoFit && m_view3D.m_zoomPanOptions.GetAutoFitRange(out fitMinimum, out fitMaximum))
            {
                m_view3D.XAxisPrimary3D.SetRange(fitMinimum.X, fitMaximum.X);
                m_view3D.YAxisPrimary3D.SetRange(fitMinimum.Y, fitMaximum.Y);
                m_view3D.ZAxisPrimary3D.SetRange(fitMinimum.Z, fitMaximum.Z);
            }

            if (useEffect)
            {
                // The effect is loaded with the largest palette size and the light counts, and
                // made current. The parameters are set only if loading succeeded, so drawing
                // continues without them when it fails.
                m_rd.CurrentEffectSet(m_rd.LoadEffect((EffectFlags)1, new int[] { maxPaletteSteps, directionalLightCount, pointLightCount, reservedLightCount }));
                if (m_rd.CurrentEffectLoaded())
                {
                    m_rd.CurrentEffectSetTechnique(StringResources.Get(21744));
                    m_rd.CurrentEffectSetValue(StringResources.Get(21767), m_view3D.m_camera.ViewProjection);
                    m_rd.CurrentEffectSetValue(StringResources.Get(21806), m_view3D.m_camera.Position);
                    m_rd.CurrentEffectSetValue(StringResources.Get(21829), 0);
                    // The three offsets are minus half of each view dimension. The scene box spans
                    // from -dimension/2 to +dimension/2 on each axis, matching the clip planes
                    // below.
                    m_rd.CurrentEffectSetValue(StringResources.Get(21852), -m_view3D.m_dimensions.m_fX / 2f);
                    m_rd.CurrentEffectSetValue(StringResources.Get(21861), -m_view3D.m_dimensions.m_fY / 2f);
                    m_rd.CurrentEffectSetValue(StringResources.Get(21870), -m_view3D.m_dimensions.m_fZ / 2f);
                    m_rd.CurrentEffectSetValue(StringResources.Get(21879), EL ? 1 : 0);
                    m_rd.CurrentEffectCommitChanges();
                    // The lights are pushed into the effect only after the committed camera and
                    // offset values.
                    SetEffectLights(m_view3D);
                }
            }

            // Background and axes are drawn between two pairs of blend-state settings. The second
            // pair is what the walls and series drawn afterwards use.
            m_rd.SetRenderState(RenderState.SourceBlend, 2);
            m_rd.SetRenderState((RenderState)CH, 1);
            DrawView3DBackground();
            List<BatchTextDrawItem> axisTexts;
            // Axis labels are only collected here, not drawn. They are drawn later as a 2D batch
            // on top of the 3D content.
            DrawAxes3D(out axisTexts);
            m_rd.SetRenderState(RenderState.SourceBlend, 5);
            m_rd.SetRenderState((RenderState)CH, 6);

            // Wall ordering is recomputed only when marked dirty. The result is kept in
            // SortedWalls for later frames.
            if (m_view3D.m_bSortingDirty)
            {
                // Finds the smallest squared distance from the camera to any corner of the series
                // bounding box. Comparing squared distances gives the same order as real distances
                // without taking square roots.
                m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;
                float distanceSq = float.MaxValue;
                SharpDX.Vector3[] corners = GetSeriesBoundingBoxCorners();
                for (int i = 0; i < corners.Length; i++)
                {
                    distanceSq = SharpDX.Vector3.DistanceSquared(corners[i], m_view3D.m_camera.Position);
                    if (distanceSq < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                    {
                        m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = distanceSq;
                    }
                }

                // Only visible walls are collected. Each one is given this view as owner, and its
                // geometry is rebuilt if dirty, before sorting.
                List<WallBase> walls = new List<WallBase>();
                if (m_view3D.m_wallBack != null && m_view3D.m_wallBack.m_bVisible)
                {
                    m_view3D.m_wallBack.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallBack);
                    if (m_view3D.m_wallBack.IsDirty)
                    {
                        m_view3D.m_wallBack.CreateGeometry();
                    }
                }
                if (m_view3D.m_wallFront != null && m_view3D.m_wallFront.m_bVisible)
                {
                    m_view3D.m_wallFront.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallFront);
                    if (m_view3D.m_wallFront.IsDirty)
                    {
                        m_view3D.m_wallFront.CreateGeometry();
                    }
                }
                if (m_view3D.m_wallBottom != null && m_view3D.m_wallBottom.m_bVisible)
                {
                    m_view3D.m_wallBottom.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallBottom);
                    if (m_view3D.m_wallBottom.IsDirty)
                    {
                        m_view3D.m_wallBottom.CreateGeometry();
                    }
                }
                if (m_view3D.m_wallTop != null && m_view3D.m_wallTop.m_bVisible)
                {
                    m_view3D.m_wallTop.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallTop);
                    if (m_view3D.m_wallTop.IsDirty)
                    {
                        m_view3D.m_wallTop.CreateGeometry();
                    }
                }
                if (m_view3D.m_wallLeft != null && m_view3D.m_wallLeft.m_bVisible)
                {
                    m_view3D.m_wallLeft.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallLeft);
                    if (m_view3D.m_wallLeft.IsDirty)
                    {
                        m_view3D.m_wallLeft.CreateGeometry();
                    }
                }
                if (m_view3D.m_wallRight != null && m_view3D.m_wallRight.m_bVisible)
                {
                    m_view3D.m_wallRight.SetOwner(m_view3D);
                    walls.Add(m_view3D.m_wallRight);
                    if (m_view3D.m_wallRight.IsDirty)
                    {
                        m_view3D.m_wallRight.CreateGeometry();
                    }
                }
                // The walls are sorted against the closest bounding-box distance, and the dirty
                // flag is cleared so the sort is not repeated until sorting is marked dirty again.
                m_view3D.SortedWalls = SortWallsByDistance(walls, m_view3D.m_fSeriesBoundingBoxClosestDistanceSq);
                m_view3D.m_bSortingDirty = false;
            }

            m_rd.SetRenderState(RenderState.Lighting, true);
            // The pass with false is drawn before the series and the pass with true after them, so
            // each wall is drawn either behind or in front of the data.
            DrawWalls(false);
            if (EL)
            {
                // Each plane keeps the points where its dot product with (x, y, z, 1) is not
                // negative. For example, (-1, 0, 0, dx/2) keeps x <= dx/2, so the six planes
                // enclose the box from -dimension/2 to +dimension/2.
                m_rd.SetClipPlane(0, new SharpDX.Vector4(-1f, 0f, 0f, m_view3D.m_dimensions.m_fX / 2f));
                m_rd.SetClipPlane(1, new SharpDX.Vector4(1f, 0f, 0f, m_view3D.m_dimensions.m_fX / 2f));
                m_rd.SetClipPlane(2, new SharpDX.Vector4(0f, 0f, -1f, m_view3D.m_dimensions.m_fZ / 2f));
                m_rd.SetClipPlane(3, new SharpDX.Vector4(0f, 0f, 1f, m_view3D.m_dimensions.m_fZ / 2f));
                m_rd.SetClipPlane(4, new SharpDX.Vector4(0f, -1f, 0f, m_view3D.m_dimensions.m_fY / 2f));
                m_rd.SetClipPlane(5, new SharpDX.Vector4(0f, 1f, 0f, m_view3D.m_dimensions.m_fY / 2f));
                // The mask 63 sets the low six bits (binary 111111), turning on clip planes 0
                // through 5 together.
                int clipPlaneMask = 63;
                m_rd.SetRenderState(RenderState.ClipPlaneEnable, clipPlaneMask);
            }
            else
            {
                // With clipping off, all user clip planes are disabled so none left over from
                // earlier drawing affects the series.
                m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);
            }

            List<BatchTextDrawItem> seriesTexts = null;
            m_rd.SetRenderState(RenderState.Lighting, true);
            // Series and mesh models are drawn only when feature entry 3 is positive. Mesh models
            // are split into passes before and after the series, by their rendering order.
            if (_featureNumbers[3] > 0)
            {
                DrawMeshModels(MeshModelRenderingOrder.BeforeSeries);
                // Series labels, like axis labels, come back as a batch that is drawn later in the
                // overlay pass.
                DrawSeries3D(out seriesTexts, maxPaletteSteps, directionalLightCount, pointLightCount);
                DrawMeshModels(MeshModelRenderingOrder.AfterSeries);
                m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
            }

            // After the series, three vector parameters of the loaded effect are set to fixed
            // values and committed, so later draws do not keep values from the last series.
            if (m_rd.CurrentEffectLoaded())
            {
                m_rd.CurrentEffectSetValue<SharpDX.Vector4>(StringResources.Get(21900), new SharpDX.Vector4(1f, 1f, 1f, 1f));
                m_rd.CurrentEffectSetValue<SharpDX.Vector4>(StringResources.Get(21925), new SharpDX.Vector4(0f, 0f, 0f, 1f));
                m_rd.CurrentEffectSetValue<SharpDX.Vector4>(StringResources.Get(21952), new SharpDX.Vector4(1f, 1f, 1f, 1f));
                m_rd.CurrentEffectCommitChanges();
            }

            // The viewport, clip rectangle and camera matrix are applied again before rectangles
            // and polygons.
            m_rd.SetViewPort(viewport);
            m_rd.SetClipRect(viewport);
            m_view3D.CheckDeviceState();
            m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.ViewProjection);
            if (_featureNumbers[3] > 0)
            {
                m_rd.SetRenderState(RenderState.Lighting, true);
                DrawRectangles3D();
                DrawPolygons3D();
            }
            // Clipping is turned off before the front walls and annotations, so they are never cut
            // at the axes range.
            if (EL)
            {
                m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);
            }
            m_rd.SetRenderState(RenderState.Lighting, true);
            DrawWalls(true);
            if (_featureNumbers[3] > 0)
            {
                DrawAnnotations3D();
            }

            // The orientation arrows are drawn without depth testing, in the viewport saved
            // earlier, with no clip rectangle, so they are not limited to the 3D viewport.
            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            m_rd.SetViewPort(previousViewport);
            m_rd.SetClipRect(RectangleF.Empty);
            if (m_view3D.m_orientationArrowsOptions.m_bArrowVisible)
            {
                DrawOrientationArrows();
            }

            // The 3D viewport and clip rectangle are set again before the volume models, which are
            // drawn with counterclockwise culling when feature entry 16 is positive.
            m_rd.SetViewPort(viewport);
            m_rd.SetClipRect(viewport);
            m_view3D.CheckDeviceState();
            m_rd.SetRenderState<Cull>((RenderState)DH, Cull.Counterclockwise);
            if (_featureNumbers[16] > 0)
            {
                DrawVolumeModels();
            }

            m_rd.SetViewPort(previousViewport);
            // Switches to 2D drawing for the overlay pass. Everything from here draws in screen
            // space over the finished 3D scene.
            m_rd.InitializeXYDraw();
            m_view3D.BeginOverlayDraw();
            m_view3D.CheckDeviceState();
            m_rd.SetClipRect(viewport);
            // Series labels are drawn first and axis labels second, both clipped to the 3D
            // viewport. seriesTexts is null when the series pass did not run.
            if (seriesTexts != null)
            {
                m_rd.DrawRotatedStringBatch(seriesTexts, false);
            }
            m_rd.DrawRotatedStringBatch(axisTexts, false);
            m_view3D.CheckDeviceState();
            m_rd.SetClipRect(RectangleF.Empty);
            // The view's overlays are drawn with the clip rectangle cleared and with the viewport
            // saved at the start.
            DrawView3DOverlays(previousViewport);
            m_view3D.CheckDeviceState();
            if (_featureNumbers[3] > 0)
            {
                DrawLegendBoxes3D(overlayLayout);
            }
            m_view3D.CheckDeviceState();
            // The series label batch is disposed after drawing, and the overlay drawing is then
            // ended on the view.
            ExtensionsClass.DisposeItems<BatchTextDrawItem>(seriesTexts);
            m_view3D.EndOverlayDraw();
        }
    }
}
