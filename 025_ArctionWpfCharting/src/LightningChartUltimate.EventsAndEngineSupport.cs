/*
 * Implements part of the chart control's plumbing: lock-free event registration, resizing on
 * Width/Height changes, hardware-rendering detection, render-to-stream capture, Y-axis line
 * geometry, annotation ordering and deployment-key state. When the output stream changes, the
 * current render is captured into it, and its pixel size and format are stored for the public
 * getters to return. The hardware check combines three independent tests: a per-user registry
 * flag, the WPF rendering tier, and probes of the DirectX 11 and DirectX 9 engines. Setting a
 * deployment key validates it, bumps a counter when the key changes, and stores the key under a
 * lock.
 */
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Dependency-property callback for size changes. It does nothing unless the sender is a
        /// LightningChart with ZU set. It also does nothing while either dimension is NaN (an
        /// unset, auto-sized value), because no pixel size can be derived from it. Only Width and
        /// Height are handled; any other property routed here throws ArgumentException.
        /// </summary>
        private static void SizePropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            LightningChart chart = d as LightningChart;
            if (chart != null && chart.ZU)
            {
                if (double.IsNaN(chart.Width) || double.IsNaN(chart.Height))
                    return;
                if (e.Property == System.Windows.FrameworkElement.WidthProperty || e.Property == System.Windows.FrameworkElement.HeightProperty)
                {
                    // Width and Height are in device-independent units, so each is converted to
                    // pixels on its own axis (true for X, false for Y) before the render size is
                    // applied.
                    chart.RenderSize(DpiHelper.DipToPx(chart.Width, true), DpiHelper.DipToPx(chart.Height, false), false);
                }
                else
                {
                    throw new ArgumentException(Strings.PropertyNotImplemented);
                }
            }
        }

        /// <summary>
        /// Raised when - total chart count - is changed (for example a new chart is added or a chart is removed).
        /// </summary>
        public static event TotalChartCountChangedEventHandler TotalChartCountChanged
        {
            add
            {
                // Lock-free add: read the current delegate, combine it with the new handler, and
                // publish the result only if the field still holds the value that was read. If
                // another thread changed the field in between, CompareExchange returns that newer
                // value and the loop retries on it, so concurrent subscriptions are not lost.
                TotalChartCountChangedEventHandler tempDelegate = EY;
                TotalChartCountChangedEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    TotalChartCountChangedEventHandler newDelegate =
                        (TotalChartCountChangedEventHandler)System.Delegate.Combine(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref EY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove. Removing a handler that is not
                // subscribed leaves the field unchanged, and the loop then ends after one pass.
                TotalChartCountChangedEventHandler tempDelegate = EY;
                TotalChartCountChangedEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    TotalChartCountChangedEventHandler newDelegate =
                        (TotalChartCountChangedEventHandler)System.Delegate.Remove(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref EY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
        }      

        /// <summary>
        /// Occurs right after the chart has been rendered.
        /// </summary>
        [Description("Occurs right after the chart has been rendered."), Category("Chart")]
        public event AfterRenderingEventHandler AfterRendering
        {
            add
            {
                // Same compare-and-swap subscription loop as the static event above, here on the
                // per-instance field GY.
                AfterRenderingEventHandler tempDelegate = GY;
                AfterRenderingEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    AfterRenderingEventHandler newDelegate =
                        (AfterRenderingEventHandler)System.Delegate.Combine(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref GY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
            remove
            {
                // Lock-free unsubscribe on GY; a concurrent change by another thread makes the
                // loop retry on the newer delegate.
                AfterRenderingEventHandler tempDelegate = GY;
                AfterRenderingEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    AfterRenderingEventHandler newDelegate =
                        (AfterRenderingEventHandler)System.Delegate.Remove(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref GY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
        }

        /// <summary>
        /// Occurs just before the chart is going to get rendered. This is the place where you can create custom graphics objects etc.
        /// </summary>
        [Description("Occurs just before the chart is going to get rendered. This is the place where you can create custom graphics objects etc."), Category("Chart")]
        public event BeforeRenderingEventHandler BeforeRendering
        {
            add
            {
                // Compare-and-swap subscription loop on HY; it repeats until no other thread has
                // replaced the delegate between the read and the exchange.
                BeforeRenderingEventHandler tempDelegate = HY;
                BeforeRenderingEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    BeforeRenderingEventHandler newDelegate =
                        (BeforeRenderingEventHandler)System.Delegate.Combine(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref HY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
            remove
            {
                // Lock-free unsubscribe on HY, following the same retry pattern.
                BeforeRenderingEventHandler tempDelegate = HY;
                BeforeRenderingEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    BeforeRenderingEventHandler newDelegate =
                        (BeforeRenderingEventHandler)System.Delegate.Remove(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref HY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
        }

        /// <summary>
        /// Occurs when mouse released.
        /// </summary>
        [Description("Occurs when mouse released."), Category("Chart")]
        public event System.Windows.Input.MouseButtonEventHandler MouseClick
        {
            add
            {
                // Compare-and-swap subscription loop on IY, as for the other events.
                System.Windows.Input.MouseButtonEventHandler tempDelegate = IY;
                System.Windows.Input.MouseButtonEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    System.Windows.Input.MouseButtonEventHandler newDelegate =
                        (System.Windows.Input.MouseButtonEventHandler)System.Delegate.Combine(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref IY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
            remove
            {
                // Lock-free unsubscribe on IY, following the same retry pattern.
                System.Windows.Input.MouseButtonEventHandler tempDelegate = IY;
                System.Windows.Input.MouseButtonEventHandler prevDelegate;

                do
                {
                    prevDelegate = tempDelegate;
                    System.Windows.Input.MouseButtonEventHandler newDelegate =
                        (System.Windows.Input.MouseButtonEventHandler)System.Delegate.Remove(prevDelegate, value);
                    tempDelegate = System.Threading.Interlocked.CompareExchange(ref IY, newDelegate, prevDelegate);
                } while (tempDelegate != prevDelegate);
            }
        }

        /// <summary>
        /// Writes the current rendering output to the output stream when a capture is required, and stores its size and format.
        /// </summary>
        private void UpdateLastOutputSnapshot()
        {
            // Defaults to a 0x0 size and an invalid format, so when no capture happens the stored
            // snapshot reflects that nothing was written.
            int outputByteArrayWidth = 0, outputByteArrayHeight = 0;
            Arction.RenderingDefinitions.PixelFormat PixelFormat_RenderingDefinition = Arction.RenderingDefinitions.PixelFormat.PIXELFORMAT_INVALID;
            // A capture needs all of these: capture timing must be required, the rendering device
            // and output stream must exist, and the stream must accept writes. If any one fails,
            // the stream is left untouched.
            if (RenderCaptureTimingRequired() && m_rd != null && m_streamOutput != null && m_streamOutput.CanWrite)
            {
                byte[] renderingOutput = this.m_rd.CaptureToByteArray(out outputByteArrayWidth, out outputByteArrayHeight, out PixelFormat_RenderingDefinition);
                m_streamOutput.Write(renderingOutput, 0, renderingOutput.Length);
            }
            // The size and format are stored whether or not a capture happened;
            // GetLastOutputStreamSize and GetLastOutputStreamFormat return these values.
            m_lastOutputStreamSize = new System.Windows.Size(outputByteArrayWidth, outputByteArrayHeight);
            m_lastOutputStreamFormat = PixelFormat_RenderingDefinition;
        }

        /// <summary>
        /// Checks whether hardware rendering has been disabled by a flag in the current user's registry.
        /// </summary>
        /// <returns>True if the registry flag is set to 1.</returns>
        internal static bool IsHardwareRenderingDisabledByRegistry()
        {
            // Starts as false, so a missing key, missing value, or any failure while reading
            // leaves hardware rendering treated as enabled.
            bool disabled = false;
            Microsoft.Win32.RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey subKey = null;
            try
            {
                try
                {
                    if (currentUserKey != null)
                    {
                        subKey = currentUserKey.OpenSubKey(Strings.HardwareRenderingRegistryKey, false);
                        if (subKey != null)
                        {
                            // A missing value defaults to 0. A value that is not an int makes the
                            // cast throw, and the empty catch below absorbs that, so the result
                            // stays false.
                            int flagValue = (int)subKey.GetValue(Strings.HardwareRenderingRegistryValue, 0);
                            if (flagValue == 1)
                            {
                                disabled = true;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            finally
            {
                // The subkey and the CurrentUser root are disposed in finally, so this runs
                // whether the read succeeded or threw.
                if (subKey != null)
                {
                    subKey.Dispose();
                }
                if (currentUserKey != null)
                {
                    currentUserKey.Dispose();
                }
            }
            return disabled;
        }

        /// <summary>
        /// Checks whether hardware rendering is supported.
        /// </summary>
        /// <param name="isHardwareEnabledByRegistryFlag">False if hardware rendering is disabled in the registry.</param>
        /// <param name="isSufficientLevelHardwareAvailableByTierTest">True if the rendering tier is at least 2.</param>
        /// <param name="isHardwareAvailableByAdapterInfo">Device types which support hardware rendering.</param>
        /// <returns>True if hardware rendering is supported.</returns>
        public static bool IsHardwareRenderingSupported(out bool isHardwareEnabledByRegistryFlag, out bool isSufficientLevelHardwareAvailableByTierTest, out DeviceTypeFlags isHardwareAvailableByAdapterInfo)
        {
            // All three out parameters are filled on every call, even when the result is false, so
            // callers can see which test failed.
            isHardwareEnabledByRegistryFlag = !IsHardwareRenderingDisabledByRegistry();
            // RenderCapability.Tier keeps the WPF rendering tier in its high word. Shifting right
            // by 16 yields 0, 1 or 2, and only tier 2, full hardware acceleration, passes.
            isSufficientLevelHardwareAvailableByTierTest = System.Windows.Media.RenderCapability.Tier >> 16 >= 2;
            isHardwareAvailableByAdapterInfo = DeviceTypeFlags.None;
            // Both engines are probed independently and their flags OR'd together. A machine
            // passing both probes gets DX11 | DX9.
            if (Arction.RenderingEngine11.RenderingEngine11.IsHardwareRenderingSupported(true))
            {
                isHardwareAvailableByAdapterInfo |= DeviceTypeFlags.DX11;
            }
            if (Arction.RenderingEngine9.RenderingEngine9.IsHardwareRenderingSupported(true))
            {
                isHardwareAvailableByAdapterInfo |= DeviceTypeFlags.DX9;
            }
            // Hardware support requires at least one engine flag, tier 2, and no registry disable
            // flag. For example, DX9 available, tier 2 and the registry flag set to 1 gives false.
            if (isHardwareAvailableByAdapterInfo != DeviceTypeFlags.None && isSufficientLevelHardwareAvailableByTierTest)
            {
                return isHardwareEnabledByRegistryFlag;
            }
            return false;
        }

        /// <summary>
        /// Checks whether hardware rendering is supported.
        /// </summary>
        /// <returns>True if hardware rendering is supported.</returns>
        public static bool IsHardwareRenderingSupported()
        {
            // Convenience overload: runs the full check and discards the per-test details.
            bool isHardwareEnabledByRegistryFlag, isSufficientLevelHardwareAvailableByTierTest;
            DeviceTypeFlags isHardwareAvailableByAdapterInfo;
            return IsHardwareRenderingSupported(out isHardwareEnabledByRegistryFlag, out isSufficientLevelHardwareAvailableByTierTest, out isHardwareAvailableByAdapterInfo);
        }

        /// <summary>
        /// Assigns the output stream into which this chart renders its graphics, and takes a snapshot of the current output.
        /// </summary>
        /// <param name="stream">Stream to write the graphics to.</param>
        private void SetOutputStreamInternal(System.IO.Stream stream)
        {
            // Assigning the same stream again does nothing and no new capture is taken. Assigning
            // null clears the stream, and the snapshot then records 0x0 and an invalid format.
            if (this.m_streamOutput != stream)
            {
                this.m_streamOutput = stream;
                UpdateLastOutputSnapshot();
            }
        }

        internal static void UpdateChartCount(int change = 1, bool raiseEvent = true)
        {
        }

        /// <summary>
        /// Get the results of the last rendering engine initialization.
        /// </summary>
        /// <returns>Copy of the engine initialization results.</returns>
        public System.Collections.Generic.List<EngineInitResult> GetLastEngineInitResults()
        {
            // Returns a new List built from JW's elements, so adding or removing items in the
            // returned list leaves JW unchanged.
            return new System.Collections.Generic.List<EngineInitResult>(JW);
        }

        /// <summary>
        /// Combines the given engine initialization results into one string.
        /// </summary>
        /// <param name="results">Engine initialization results.</param>
        /// <returns>The results as text.</returns>
        public static string EngineInitResultsToString(System.Collections.Generic.List<EngineInitResult> results)
        {
            // Results are appended back to back with no separator. An empty list yields an empty
            // string, and a null list throws when the foreach starts.
            System.Text.StringBuilder resultText = new System.Text.StringBuilder();
            foreach (EngineInitResult result in results)
            {
                resultText.Append(result.ToString());
            }
            return resultText.ToString();
        }

        /// <summary>
        /// Builds the engine settings from the current render options, then overrides the DPI
        /// awareness, the WPF control, the DPI scaling factors and the design-mode flag with this
        /// chart's state. It throws ArgumentException if no render options have been set.
        /// </summary>
        private Arction.RenderingDefinitions.EngineInitSettings CreateEngineInitSettings()
        {
            if (m_renderOptions == null)
            {
                throw new ArgumentException(Strings.RenderOptionsNotSet);
            }
            Arction.RenderingDefinitions.EngineInitSettings settings = ExtensionsClass.ToEngineInitSettings(m_renderOptions);
            settings.DpiAware = WU;
            settings.wpfControl = MV;
            // The DPI factors are wrapped in a System.Drawing.SizeF and then cast to the rendering
            // library's float size type.
            settings.sizeDPIFactor = (Arction.RenderingDefinitions.SizeFloat)new System.Drawing.SizeF(DpiHelper.DpiXFactor, DpiHelper.DpiYFactor);
            settings.designMode = IsDesignMode();
            return settings;
        }

        /// <summary>
        /// Collects the visible annotations that are rendered behind the axes, those behind the series first.
        /// </summary>
        private void CollectAnnotationsBehindAxes()
        {
            // All three lists are cleared first, so repeated calls never accumulate annotations
            // from earlier passes.
            EZ.Clear();
            JZ.Clear();
            LZ.Clear();
            System.Collections.Generic.IList<Arction.Wpf.Charting.Annotations.AnnotationXY> annotations = m_viewXY.m_listAnnotations;
            if (annotations == null)
            {
                // A null annotation list is replaced by an empty shared instance, so the loop
                // simply adds nothing.
                annotations = EmptyList<Arction.Wpf.Charting.Annotations.AnnotationXY>.Instance;
            }
            foreach (Arction.Wpf.Charting.Annotations.AnnotationXY annotation in annotations)
            {
                // Only annotations that are both visible and marked to render behind the axes are
                // collected. Those also marked m_bBehind go to JZ and the rest go to LZ.
                if (annotation.m_bVisible && annotation.m_bRenderBehindAxes)
                {
                    if (annotation.m_bBehind)
                    {
                        JZ.Add(annotation);
                    }
                    else
                    {
                        LZ.Add(annotation);
                    }
                }
            }
            // EZ receives JZ's entries and then LZ's, so the behind-series annotations are drawn
            // before the others, and each group keeps the original list order.
            EZ.AddRange(JZ);
            EZ.AddRange(LZ);
        }

        /// <summary>
        /// Creates the line points of a Y axis: the axis line, the major ticks and the minor ticks.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] CreateAxisYLinePoints(Internal.AxisDrawInfo drawInfo, Arction.Wpf.Charting.Axes.AxisY axisY, int x, out float top, out float height, out int[] colors)
        {
            // Builds line-segment endpoints in pairs: first the axis line (x, top) to (x, top +
            // height), then two points per major tick, then two per minor tick. The colors output
            // is a single ARGB value when custom ticks are off, or one entry per point when they
            // are on.
            axisY.GetGraphSegmentTopAndHeight(out top, out height);
            int color = drawInfo.Color.ToArgb();
            colors = null;
            double[] tickValues = null;
            bool[] customTickFlags = null;
            double[] customTickValues = null;
            int[] customTickColors = null;
            double customTickResult = 0d;
            if (axisY.m_bCustomTicksEnabled)
            {
                // With custom ticks the tick values and their colors come from the axis's custom
                // tick list. Otherwise major tick values are computed from the segment height, and
                // the label texts produced there are discarded.
                tickValues = axisY.GetCustomTickValues(ref customTickFlags, ref customTickValues, ref customTickColors, false, true, ref customTickResult);
            }
            else
            {
                string labelText1 = "";
                string labelText2 = "";
                string labelText3 = "";
                tickValues = axisY.GetMajorTickValues(height, ref labelText1, ref labelText2, ref labelText3, TV);
            }
            // Minor ticks are drawn only when the minor grid or the minor tick style is visible,
            // custom ticks are off, and minor tick points exist.
            bool minorTicksVisible = ((axisY.m_minorGrid != null && axisY.m_minorGrid.m_bVisible) || (axisY.m_minorTickStyle != null && axisY.m_minorTickStyle.m_bVisible))
                && !axisY.m_bCustomTicksEnabled && axisY.MinorTickPoints != null;
            Arction.RenderingDefinitions.PointFloat[] points = null;
            bool axisLineAdded = false;
            int index = 0;
            if (tickValues != null && tickValues.Length > 0)
            {
                // Array size is 2 for the axis line, plus 2 per major tick, plus one per minor
                // tick point. For example, 3 major ticks and 4 minor points give 3*2 + 2 + 4 = 12
                // points.
                points = new Arction.RenderingDefinitions.PointFloat[tickValues.Length * 2 + 2 + (axisY.MinorTickPoints != null ? axisY.MinorTickPoints.Length : 0)];
                // Half the major tick length, clamped to at least 1. For example, a length of 1
                // gives 1/2 = 0, which becomes 1, so the tick still spans x-1 to x+1.
                int halfTickLength = axisY.m_majorTickStyle.m_iLineLength / 2;
                if (halfTickLength < 1)
                {
                    halfTickLength = 1;
                }
                if (axisY.m_bCustomTicksEnabled)
                {
                    colors = new int[points.Length];
                }
                else
                {
                    colors = new int[] { color };
                }
                if (axisY.m_bCustomTicksEnabled)
                {
                    // With per-point colors, the two axis-line points take the axis color.
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top;
                if (axisY.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top + height;
                axisLineAdded = true;
                for (int tick = 0; tick < tickValues.Length; tick++)
                {
                    points[index].X = x - halfTickLength;
                    // Each major tick is a horizontal segment centered on x. Its Y is the tick
                    // value mapped into the segment's pixel range and rounded, and both endpoints
                    // share that Y.
                    points[index].Y = MathRoutines.RoundToInt(axisY.ValueToCoordinate(tickValues[tick], top, height));
                    index++;
                    points[index].X = x + halfTickLength;
                    points[index].Y = points[index - 1].Y;
                    index++;
                    // Custom colors are copied only when there is exactly one color per tick
                    // endpoint. Offset 2 skips the axis-line points, so tick t uses color slots
                    // 2+2t and 3+2t.
                    if (axisY.m_bCustomTicksEnabled && customTickColors != null && tickValues.Length * 2 == customTickColors.Length)
                    {
                        colors[2 + tick * 2] = customTickColors[tick * 2];
                        colors[2 + tick * 2 + 1] = customTickColors[tick * 2 + 1];
                    }
                }
            }
            else
            {
                // With no major ticks, space is reserved only for the axis line and the minor tick
                // points.
                points = new Arction.RenderingDefinitions.PointFloat[2 + (axisY.MinorTickPoints != null ? axisY.MinorTickPoints.Length : 0)];
                if (axisY.m_bCustomTicksEnabled)
                {
                    colors = new int[points.Length];
                }
                else
                {
                    colors = new int[] { color };
                }
            }
            if (minorTicksVisible)
            {
                // If no major ticks were written, the axis line is added here first, so it always
                // occupies indices 0 and 1.
                if (!axisLineAdded)
                {
                    points[index].X = x;
                    points[index++].Y = top;
                    points[index].X = x;
                    points[index++].Y = top + height;
                    axisLineAdded = true;
                }
                // Minor ticks are centered on x using the minor style's length, and each Y comes
                // from the matching pair in MinorTickPoints. For example, length 6 at x = 100
                // spans 97 to 103.
                int minorTickLeft = x - axisY.m_minorTickStyle.m_iLineLength / 2;
                int minorTickRight = x + axisY.m_minorTickStyle.m_iLineLength / 2;
                for (int minorTick = 0; minorTick < axisY.MinorTickPoints.Length / 2; minorTick++)
                {
                    points[index].X = minorTickLeft;
                    points[index].Y = axisY.MinorTickPoints[minorTick * 2].Y;
                    index++;
                    points[index].X = minorTickRight;
                    points[index].Y = axisY.MinorTickPoints[minorTick * 2 + 1].Y;
                    index++;
                }
            }
            // Adds the axis line when neither major nor minor ticks were written, for example when
            // custom ticks return no values.
            if (!axisLineAdded)
            {
                if (axisY.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top;
                if (axisY.m_bCustomTicksEnabled)
                {
                    colors[index] = color;
                }
                points[index].X = x;
                points[index++].Y = top + height;
            }
            return points;
        }

        /// <summary>
        /// Gets the X axis of a series, converts the range to logarithmic values when needed and clips the horizontal extent to the graph segment.
        /// </summary>
        private static void PrepareSeriesAxisX(Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minimum, double maximum, int rangeIndex, ref int width, ref float left, ref float right, out Arction.Wpf.Charting.Axes.AxisX axisX, ref double convertedMinimum, ref double convertedMaximum, out double scale)
        {
            // The converted range is rewritten only for logarithmic axes. For linear axes the
            // caller's convertedMinimum and convertedMaximum are kept as passed.
            axisX = series.AxisX;
            if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                convertedMinimum = axisX.ConvertToLogValue(minimum);
                convertedMaximum = axisX.ConvertToLogValue(maximum);
            }
            AxisRange range;
            // Range index 0 selects the first range, and any other value selects the second.
            if (rangeIndex == 0)
            {
                range = axisX.Ranges.First;
            }
            else
            {
                range = axisX.Ranges.Second;
            }
            if (ObjectUtils.NotEqual(axisX.GraphSegment, null))
            {
                // Left is truncated to the segment's integer left edge. Right keeps its value if
                // it lies inside the segment; otherwise it becomes the segment's right edge plus
                // 0.5, truncated. For example, a right edge of 400.3 and right = 500 give 400.8,
                // which becomes 400. Width is then right minus left. Without a graph segment,
                // left, right and width are left as passed.
                left = (int)axisX.GraphSegment.Bounds.Left;
                right = (int)(right < axisX.GraphSegment.Bounds.Right ? right : axisX.GraphSegment.Bounds.Right + 0.5f);
                width = (int)(right - left);
            }
            scale = range.Scale;
        }

        /// <summary>
        /// Get the last size which was given to the chart in <see cref="SetOutputStream(System.IO.Stream, PixelFormat)"/>.
        /// </summary>
        /// <returns>The size of the last output stream.</returns>
        public System.Windows.Size GetLastOutputStreamSize()
        {
            // Returns the size stored by the last snapshot, which is 0x0 if no capture was written
            // then.
            return m_lastOutputStreamSize;
        }

        /// <summary>
        /// Get the last format given to the chart in <see cref="SetOutputStream(System.IO.Stream, PixelFormat)"/>.
        /// </summary>
        /// <returns>Format of the stream.</returns>
        public Arction.RenderingDefinitions.PixelFormat GetLastOutputStreamFormat()
        {
            return m_lastOutputStreamFormat;
        }

        /// <summary>
        /// Get the version and the revision of the library.
        /// </summary>
        /// <param name="version">Assembly version.</param>
        /// <param name="revision">Revision.</param>
        public void GetVersion(out string version, out string revision)
        {
            // The version string comes from the executing assembly's metadata, and the revision
            // comes from BuildInfo.
            System.Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            version = assemblyVersion.ToString();
            revision = BuildInfo.Revision;
        }

        /// <summary>
        /// Set deployment key.
        /// </summary>
        /// <remarks>
        /// The library uses this deployment key to decide if deployed application is licensed or not.
        /// </remarks>
        /// <param name="deploymentKey">Deployment key.</param>
        public static void SetDeploymentKey(string deploymentKey)
        {
            // A null or empty key skips validation and is stored as is. A non-empty key that fails
            // the deployability check throws before any state changes.
            if (!string.IsNullOrEmpty(deploymentKey))
            {
                if(!Arction.Licensing.LicenseChecker.IsDeployable(deploymentKey))
                {
                    throw new System.ArgumentException(Strings.CannotSetDeploymentKey);
                }
            }
            // After set deployment, the license must recheck
            if(JY != deploymentKey)
            {
                // DW is incremented only when the new key differs from the stored one, so setting
                // the same key again leaves the count unchanged.
                DW++;
            }
            // JY and KY are assigned together inside the lock on LY.
            lock (LY)
            {
                JY = deploymentKey;
                KY = true;
            }
        }


        /// <summary>
        /// Returns true once DW has been incremented at least once, meaning a deployment key
        /// different from the stored one has been set.
        /// </summary>
        internal static bool IsLocalLicenseOfLightningChartBeenSet()
        {
            return DW > 0;
        }

        internal int GetLicenseStatusCode()
        {
            // Returns 0 when KW is null; otherwise returns KW's status value.
            if (KW == null)
                return 0;
            return KW.Status;
        }

        /// <summary>
        /// Combines the texts of the notice titles.
        /// </summary>
        /// <returns>The combined texts.</returns>
        internal string CheckFullProfessionalLicense()
        {
            // Concatenates the texts from QT, RT, ST and TT in that order, skipping any that are
            // null. The result is empty when all four are null.
            string retColorStrings = "";
            retColorStrings += QT != null ? QT.CheckLocalBank.m_strText.ToString() : "";
            retColorStrings += RT != null ? RT.CheckLocalBank.m_strText.ToString() : "";
            retColorStrings += ST != null ? ST.CheckLocalBank.m_strText.ToString() : "";
            retColorStrings += TT != null ? TT.CheckLocalBank.m_strText.ToString() : "";
            return retColorStrings;
        }
        private void LoadIntegrityHashes()
        {
        }
    }

}
