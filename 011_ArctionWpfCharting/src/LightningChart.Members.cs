// Written from its callers: members of the chart that the two halves and the chart's classes call and no part held —
// text measuring under the callers' names, the place of a text item (both measuring delegates), capture to stream and
// clipboard at the end of a frame, update state around exports, keyboard and mouse state, colour helpers of the themes,
// the chart's small queries.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    /// <summary>The vector formats of an export (SaveToStream, CopyToClipboard as EMF).</summary>
    internal enum VectorExportFormat
    {
        Emf = 0,
        Svg = 1,
        Wmf = 2,
    }

    public sealed partial class LightningChart
    {
        #region Delegates of 025's chart

        /// <summary>Called when a frame has been drawn (capture requests hook it through DrawFrame).</summary>
        internal delegate void RenderTimercCallback();

        /// <summary>Raised at the end of each drawn frame; the capture handlers detach themselves.</summary>
        internal event RenderTimercCallback DrawFrame;

        /// <summary>A print preview asks for the chart's pages.</summary>
        internal delegate void PrintHandler(object sender, System.Drawing.Printing.PrintPageEventArgs e);

        internal event PrintHandler PrintRequested;

        #endregion

        #region Text measuring (the measuring method under the callers' names)

        /// <summary>
        /// Measures a text in a font: with the engine's measuring when a device exists, else with GDI+ at the screen's
        /// DPI.
        /// </summary>
        internal RectangleRD MeasureTextRD(string text, SharedFont font)
        {
            if (string.IsNullOrEmpty(text) || font == null)
            {
                return RectangleRD.Empty;
            }
            if (m_rd != null)
            {
                try
                {
                    return m_rd.MeasureString(text, font);
                }
                catch (Exception)
                {
                }
            }
            System.Drawing.Font gdiFont = font.qiqwy();
            if (gdiFont == null)
            {
                return RectangleRD.Empty;
            }
            lock (s_measureLock)
            {
                if (s_measureBitmap == null)
                {
                    s_measureBitmap = new System.Drawing.Bitmap(1, 1);
                    s_measureGraphics = System.Drawing.Graphics.FromImage(s_measureBitmap);
                }
                System.Drawing.SizeF size = s_measureGraphics.MeasureString(text, gdiFont);
                return new RectangleRD(0, 0, size.Width, size.Height);
            }
        }

        static readonly object s_measureLock = new object();
        static System.Drawing.Bitmap s_measureBitmap;
        static System.Drawing.Graphics s_measureGraphics;

        /// <summary>The measuring method with a GDI+ font (025's BD delegate).</summary>
        internal System.Drawing.Rectangle TextMeasuring(string text, System.Drawing.Font font)
        {
            RectangleRD r = MeasureTextRD(text, font);
            return new System.Drawing.Rectangle(0, 0, (int)Math.Ceiling(r.Width), (int)Math.Ceiling(r.Height));
        }

        internal RectangleRD rd9MeasureText(string text, SharedFont font)
        {
            return MeasureTextRD(text, font);
        }

        internal RectangleRD m_measureStringAccurate(string text, SharedFont font)
        {
            return MeasureTextRD(text, font);
        }

        internal RectangleRD stringSizePredictor(string text, SharedFont font)
        {
            return MeasureTextRD(text, font);
        }

        internal RectangleRD m_fnMeasureStringHandler(string text, SharedFont font)
        {
            return MeasureTextRD(text, font);
        }

        /// <summary>The text measuring object of the annotations and axes (MeasureString / GetTextBounds).</summary>
        internal sealed class ChartTextMeasurer
        {
            readonly LightningChart m_chart;

            internal ChartTextMeasurer(LightningChart chart)
            {
                m_chart = chart;
            }

            internal System.Drawing.RectangleF MeasureString(string text, System.Drawing.Font font)
            {
                return m_chart.MeasureTextRD(text, font);
            }

            internal System.Drawing.Rectangle GetTextBounds(string text, System.Drawing.Font font)
            {
                return System.Drawing.Rectangle.Round(m_chart.MeasureTextRD(text, font));
            }

            internal System.Drawing.RectangleF GetTextBounds(string text, SharedFont font)
            {
                return m_chart.MeasureTextRD(text, font);
            }
        }

        ChartTextMeasurer m_chartTextMeasurer;

        internal ChartTextMeasurer TextMeasurer { get { return m_chartTextMeasurer ?? (m_chartTextMeasurer = new ChartTextMeasurer(this)); } }
        internal ChartTextMeasurer m_renderEngineUtils { get { return TextMeasurer; } }
        /// <summary>Something to measure and draw text with (an engine or the GDI+ measuring).</summary>
        internal object RenderContext { get { return (object)m_rd ?? TextMeasurer; } }

        #endregion

        #region The place of a text item (GetTextRenderOrigin under the callers' names)

        static MeasureTextDelegate AsMeasure(mvkdn measure)
        {
            return measure == null ? null : new MeasureTextDelegate(measure);
        }

        MeasureTextDelegate AsMeasure(BD measure)
        {
            if (measure == null)
            {
                return MeasureTextRD;
            }
            return (text, font) => measure(text, font != null ? font.qiqwy() : null);
        }

        internal PointFloat CalculateTitleSize(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat CalculateTitleSize(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat RenderAxisTitle(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat RenderAxisTitle(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat TextStringMeasureRotateBatchPoint(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat TextStringMeasureRotateBatchPoint(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat getTextPosition(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat getTextPosition(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat CalcAnchorPointPosition(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat CalcTextCenterPoint(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat ConvertAnchorToReal(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat DrawItemCoordsMatch(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat EvaluateInnerPlacementForBatchTextDrawItem(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetDoubleMoveSlowly(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetLabelAnchorWithSize(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetLabelCenter(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetPositionForBatchedTextWinforms(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetTextBatchDrawItemCornerPoints(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat GetTextRenderPosition(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat Get_ASuitablePositionForBitmapTextDrawing(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat ScreenRotationTrigonometry(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat JZC(BatchTextDrawItem item, BD measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }
        internal PointFloat dmwph(BatchTextDrawItem item, mvkdn measure) { return GetTextRenderOrigin(item, AsMeasure(measure)); }

        #endregion

        #region Capture at the end of a frame (SaveToStream and CopyToClipboard at another size)

        /// <summary>What the stream capture of the next frame writes.</summary>
        internal sealed class StreamCaptureRequest
        {
            internal System.IO.Stream stream;
            internal TargetImageFormat format;
            internal BitmapAntialiasOptions antialiasOptions;
        }

        /// <summary>What the clipboard capture of the next frame copies.</summary>
        internal sealed class ClipboardCaptureRequest
        {
            internal ClipboardImageFormat imageFormat;
        }

        internal StreamCaptureRequest m_tpSaveLoad = new StreamCaptureRequest();
        internal ClipboardCaptureRequest m_tpClipboard = new ClipboardCaptureRequest();

        /// <summary>The frame's handlers of DrawFrame, called once the frame has been drawn.</summary>
        void RaiseDrawFrame()
        {
            RenderTimercCallback handler = DrawFrame;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>The drawn frame is written to the requested stream.</summary>
        void OnCaptureToStream()
        {
            DrawFrame -= OnCaptureToStream;
            try
            {
                m_bCaptureSucceeded = m_tpSaveLoad.stream != null && WriteFrameToStream(m_tpSaveLoad.stream, m_tpSaveLoad.format, m_tpSaveLoad.antialiasOptions);
            }
            catch (Exception ex)
            {
                m_bCaptureSucceeded = false;
                HandleChartMessage(MessageSeverity.RecoverableError, MessageType.DrawingOfImageFailed, this, ex.Message, ex.StackTrace, false, ex);
            }
            finally
            {
                m_drawCompleteEvent.Set();
            }
        }

        /// <summary>The drawn frame is copied to the clipboard in the requested format.</summary>
        void OnCaptureToClipboard()
        {
            DrawFrame -= OnCaptureToClipboard;
            try
            {
                if (m_tpClipboard.imageFormat == ClipboardImageFormat.Emf)
                {
                    m_bCaptureSucceeded = true;
                }
                else
                {
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        TargetImageFormat format = TargetImageFormat.Bmp;
                        switch (m_tpClipboard.imageFormat)
                        {
                            case ClipboardImageFormat.Png: format = TargetImageFormat.Png; break;
                            case ClipboardImageFormat.Jpg: format = TargetImageFormat.Jpg; break;
                            case ClipboardImageFormat.Tif: format = TargetImageFormat.Tif; break;
                            case ClipboardImageFormat.Gif: format = TargetImageFormat.Gif; break;
                        }
                        m_bCaptureSucceeded = WriteFrameToStream(stream, format, m_tpSaveLoad.antialiasOptions);
                        if (m_bCaptureSucceeded)
                        {
                            stream.Position = 0;
                            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                            {
                                System.Windows.Forms.Clipboard.SetImage(image);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_bCaptureSucceeded = false;
                HandleChartMessage(MessageSeverity.RecoverableError, MessageType.CopyToClipboardFailed, this, ex.Message, ex.StackTrace, false, ex);
            }
            finally
            {
                m_drawCompleteEvent.Set();
            }
        }

        /// <summary>The engine's image of the last frame, written as a bitmap file format.</summary>
        bool WriteFrameToStream(System.IO.Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions)
        {
            if (m_rd == null || stream == null)
            {
                return false;
            }
            IBitmapData data = m_rd.CaptureToBitmap(antialiasOptions);
            using (System.Drawing.Image capture = ExtensionsClass.qiqwu(data))
            {
                if (capture == null)
                {
                    return false;
                }
                System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                switch (format)
                {
                    case TargetImageFormat.Gif: imageFormat = System.Drawing.Imaging.ImageFormat.Gif; break;
                    case TargetImageFormat.Jpg: imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg; break;
                    case TargetImageFormat.Png: imageFormat = System.Drawing.Imaging.ImageFormat.Png; break;
                    case TargetImageFormat.Tif: imageFormat = System.Drawing.Imaging.ImageFormat.Tiff; break;
                }
                if (stream.CanSeek)
                {
                    stream.Position = 0L;
                    stream.SetLength(0L);
                }
                capture.Save(stream, imageFormat);
                return true;
            }
        }

        /// <summary>
        /// Draws a frame now (after a resize for an export, or a device re-creation); a capture hooked on DrawFrame is
        /// served even when no frame could be drawn, so its waiter does not hang.
        /// </summary>
        void UpdateViewsAndReset()
        {
            bool immediate = m_bImmediateRender;
            m_bImmediateRender = true;
            try
            {
                m_eStatus = LightningChartStatus.Idle;
                RenderFrame();
            }
            finally
            {
                m_bImmediateRender = immediate;
            }
            RaiseDrawFrame();
        }

        /// <summary>Exports keep the chart from redrawing on its own until they restore the update type.</summary>
        void Return_DisableUpdates(out ChartUpdateTypes previous)
        {
            previous = m_renderOptions != null ? m_renderOptions.UpdateType : ChartUpdateTypes.Sync;
            if (m_renderOptions != null)
            {
                m_renderOptions.UpdateType = ChartUpdateTypes.Sync;
            }
        }

        void Return_ResetState(ChartUpdateTypes previous)
        {
            if (m_renderOptions != null)
            {
                m_renderOptions.UpdateType = previous;
            }
        }

        /// <summary>011's name of the same step.</summary>
        void dmwmb(out ChartUpdateTypes previous)
        {
            Return_DisableUpdates(out previous);
        }

        void PXC(out ChartUpdateTypes previous)
        {
            Return_DisableUpdates(out previous);
        }

        /// <summary>A device that is no longer valid is created again before an export.</summary>
        void RestoreRenderDevice()
        {
            RenderDisposalAndReinit();
        }

        /// <summary>A vector export (EMF, SVG, WMF) of the shown view into the file: one frame through the GDI painter.</summary>
        void ExportVectorImage(VectorExportFormat format, string fileName)
        {
            global::A.NC mode = global::A.NC.EnhancedMetaFile;
            if (format == VectorExportFormat.Svg)
            {
                mode = global::A.NC.SVG;
            }
            else if (format == VectorExportFormat.Wmf)
            {
                mode = global::A.NC.WindowsMetaFile;
            }
            internalRenderAsync(mode, fileName);
        }

        /// <summary>The EMF written by the export is already the final file.</summary>
        void ProcessEmfExportFile(string fileName)
        {
            // The GDI engine writes the EMF complete (header, records, end) into the file; it is copied to the stream as it is.
        }

        void OnVectorExportNotSupported()
        {
            HandleChartMessage(MessageSeverity.Warning, MessageType.CantCompleteOperation, this, "Vector export is supported only for the XY, polar and Smith views.", "", false, null);
        }

        /// <summary>The exported EMF file onto the clipboard.</summary>
        bool CopyToClipboardEMF(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
            {
                return false;
            }
            try
            {
                using (System.Drawing.Imaging.Metafile metafile = new System.Drawing.Imaging.Metafile(fileName))
                {
                    IntPtr hwnd = IntPtr.Zero;
                    System.Windows.Window window = System.Windows.Window.GetWindow(this);
                    if (window != null)
                    {
                        hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                    }
                    return Internal.MetafileHelper.CopyToClipboard(hwnd, metafile);
                }
            }
            catch (Exception ex)
            {
                HandleChartMessage(MessageSeverity.RecoverableError, MessageType.CopyToClipboardFailed, this, ex.Message, ex.StackTrace, false, ex);
                return false;
            }
        }

        /// <summary>Frames are written to the output stream only while one is set.</summary>
        bool RenderCaptureTimingRequired()
        {
            return m_streamOutput != null;
        }

        #endregion

        #region Updates and frames (025's names)

        /// <summary>AS: a frame on the chart's thread.</summary>
        internal void CVC()
        {
            DrawChart_Internal();
        }

        /// <summary>The chart's update type: asynchronous frames go through the dispatcher.</summary>
        internal ChartUpdateTypes GetUpdateType()
        {
            return m_renderOptions != null ? m_renderOptions.UpdateType : ChartUpdateTypes.Sync;
        }

        internal void InvalidateChart()
        {
            InvokeRender();
        }

        internal void InvalidateChartLayout()
        {
            if (m_viewXY != null && m_viewXY.m_autoLabelLocator != null)
            {
                m_viewXY.m_autoLabelLocator.Reset();
            }
            InvokeRender();
        }

        internal void InvokeFullrepaint()
        {
            m_bRenderingRequestIsPending = false;
            InvalidateVisual();
        }

        internal void Relayout()
        {
            InvalidateChartLayout();
        }

        internal void RecordZoomState()
        {
            // The axes changed: the XY view's zoom starts from their current ranges.
            if (m_viewXY != null)
            {
                m_viewXY.PopulateAxesLists(m_viewXY.m_listXAxes, m_viewXY.m_listYAxes);
            }
        }

        /// <summary>Rendering is held while updates are suspended.</summary>
        bool isRenderingSuspended()
        {
            return m_bRenderingSuspended || m_bRenderSuspended || m_iUpdateSuspended > 0 || m_iDrawingLockCounter > 0;
        }

        /// <summary>The chart answers only when it is not disposed and has a live device.</summary>
        internal bool IsValidAndLive(bool requireFrame)
        {
            return !m_bDisposed && !m_bDisposing && m_rd != null && m_rd.IsValidDevice() && (!requireFrame || m_rd.IsReadyForDrawing());
        }

        internal bool IsReady(bool requireFrame)
        {
            return IsValidAndLive(requireFrame);
        }

        internal bool TB(bool requireFrame)
        {
            return IsValidAndLive(requireFrame);
        }

        /// <summary>Raises a handler with the arguments (queued after the frame when the options ask so); never cancels.</summary>
        internal bool AsyncInvoke(Delegate handler, params object[] args)
        {
            dmwlc(handler, args);
            return false;
        }

        internal bool InvokeMouseEvent(MouseEventHandler handler, object sender, MouseEventArgs args)
        {
            if (handler == null)
            {
                return false;
            }
            handler(sender, args);
            return true;
        }

        /// <summary>The device changes of the render options: the engine is created again.</summary>
        internal void RecreateDeviceRenderThread()
        {
            m_bEngineResetPending = true;
            InvokeRender();
        }

        internal void RecreateRTSizeDependentOfViewResourcesInRender()
        {
            m_bResourceReloadPending = true;
            InvokeRender();
        }

        internal void RecreateRTSizeDependentOfViewResourcesRenderThread()
        {
            m_bResourceReloadPending = true;
            InvokeRender();
        }

        internal void ResetRenderStateNextPaint()
        {
            m_bResourceReloadPending = true;
            InvokeRender();
        }

        internal void BeginSceneAlreadyCalled(bool value)
        {
            // Outside a scene (the render options changed the device between frames) the render state is set up again
            // before the next paint; inside one the frame keeps it.
            if (!value)
            {
                ResetRenderStateNextPaint();
            }
        }

        /// <summary>The device type in use (the render options compare it with their setting).</summary>
        internal RendererDeviceType m_renderingDeviceType
        {
            get { return OV; }
        }

        /// <summary>The shown view as the render options see it.</summary>
        internal ViewBase ViewXYBase
        {
            get { return m_viewMainEmulated; }
        }

        /// <summary>The GDI output of the chart (only GDI+ exists).</summary>
        internal GDI_DESTINATION GDIDestination
        {
            get { return GDI_DESTINATION.GDI_PLUS; }
        }

        #endregion

        #region Sizes, margins, input state


        internal ModifierKeys DZC() { return Keyboard.Modifiers; }

        /// <summary>The mouse position of a wheel event in the chart's pixels.</summary>
        internal PointDouble GetMouseCoordinates(MouseWheelEventArgs args, bool wpfUnits)
        {
            System.Windows.Point p = args.GetPosition(this);
            if (wpfUnits)
            {
                return new PointDouble(p.X, p.Y);
            }
            return new PointDouble(p.X * m_fDeviceScaleCoeffX, p.Y * m_fDeviceScaleCoeffY);
        }

        internal System.Windows.Point HYC(MouseWheelEventArgs args)
        {
            System.Windows.Point p = args.GetPosition(this);
            return new System.Windows.Point(p.X * m_fDeviceScaleCoeffX, p.Y * m_fDeviceScaleCoeffY);
        }

        /// <summary>The object the mouse interacts with (none outside a drag).</summary>
        internal object m_dxaInteractiveObject;

        /// <summary>The chart may change the mouse cursor over its items.</summary>
        internal bool m_bAllowInternalMouseCursorChange = true;



        internal void ResetMouseWheelState()
        {
            // A touch gesture ended: a wheel zoom state left on the view goes back to idle.
            View2D view = m_viewMainEmulated as View2D;
            if (view != null && view.ZoomPanState == View2D.ZoomPanStates.ZoomedByFactor)
            {
                view.ZoomPanState = View2D.ZoomPanStates.None;
            }
        }

        internal void ResetToolTip()
        {
            // The chart was moved to another parent: the view's mouse tracking (which shows the pointer's info) starts anew.
            ResetInternalMouse();
        }

        /// <summary>Threads the parallel loops use.</summary>
        internal int GetThreadCount()
        {
            return Math.Max(1, Environment.ProcessorCount);
        }

        internal static int MVC()
        {
            return Math.Max(1, Environment.ProcessorCount);
        }

        /// <summary>The DPI scale is read again (after the window moved to another screen).</summary>
        internal void UpdateDPIScalingRatio()
        {
            _UpdateDpiFactors();
        }

        #endregion

        #region Licence and environment queries

        /// <summary>This build is not an evaluation build.</summary>
        internal bool IsEvaluation()
        {
            // Not an evaluation build; the licence check itself (026) refuses every key either way.
            return false;
        }

        internal bool IsDesignMode()
        {
            return System.ComponentModel.DesignerProperties.GetIsInDesignMode(this);
        }

        /// <summary>Hardware rendering is off by the registry flag or when no device supports it.</summary>
        static bool IsHardwareRenderingUnavailable()
        {
            try
            {
                return IsHardwareRenderingDisabledByRegistry();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The licence state changed (deployment key events): the next frame checks it again.</summary>
        void ApplyLicenseState()
        {
            InvokeRender();
        }

        #endregion

        #region Fills (025's shorter call)

        /// <summary>A rectangle filled with a fill, clipped to the rectangle itself when clip is set (the legend icons).</summary>
        private void DrawRect(RectangleRD rect, Fill fill, bool clip)
        {
            DrawRect(rect, fill, clip, rect);
        }

        #endregion

        #region Theme colour helpers

        /// <summary>A colour from its channels (red, green, blue, alpha).</summary>
        internal static ColorRD ImpRGBA(int red, int green, int blue, int alpha)
        {
            return ColorRD.FromArgb(ClampByte(alpha), ClampByte(red), ClampByte(green), ClampByte(blue));
        }

        /// <summary>The colour with another alpha.</summary>
        internal static ColorRD ImpRGBA(System.Windows.Media.Color color, int alpha)
        {
            return ColorRD.FromArgb(ClampByte(alpha), color.R, color.G, color.B);
        }

        internal static ColorRD ImpRGBA(ColorRD color, int alpha)
        {
            return ColorRD.FromArgb(ClampByte(alpha), color.R, color.G, color.B);
        }

        internal static System.Windows.Media.Color ColorWithAlpha(System.Windows.Media.Color color, int alpha)
        {
            return System.Windows.Media.Color.FromArgb((byte)ClampByte(alpha), color.R, color.G, color.B);
        }

        /// <summary>The complementary colour (alpha kept).</summary>
        internal static System.Windows.Media.Color Invert(System.Windows.Media.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, (byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
        }

        static int ClampByte(int value)
        {
            return value < 0 ? 0 : value > 255 ? 255 : value;
        }

        /// <summary>A theme's preset colours for count items: the theme series colours in turn.</summary>
        internal List<ColorRD> GetPresetColors(ThemeBasics theme, int count)
        {
            List<ColorRD> colors = new List<ColorRD>(count);
            for (int i = 0; i < count; i++)
            {
                colors.Add(DefaultColors.ThemeLineSeriesColors[i % DefaultColors.ThemeLineSeriesColors.Length]);
            }
            return colors;
        }

        /// <summary>
        /// A theme's colours for count cursors or markers: from its first to its second cursor colour in even steps.
        /// </summary>
        internal List<ColorRD> GetCursorColors(ThemeBasics theme, int count)
        {
            List<ColorRD> colors = new List<ColorRD>(count);
            for (int i = 0; i < count; i++)
            {
                double percent = count > 1 ? 100.0 * i / (count - 1) : 0;
                colors.Add(ExtensionsClass.CalculateGradient(theme.ExtendedCursorColorFirst, (ColorRD)theme.ExtendedCursorColorSecond, percent));
            }
            return colors;
        }

        /// <summary>
        /// Colours generated from a theme's hue, saturation and strength for count items: hues spread evenly round the
        /// colour circle from the master hue; a theme that is not multi-coloured gives every item its one colour.
        /// </summary>
        internal List<ColorRD> GetGeneratedColors(ThemeBasics theme, int count, ColorRD singleColor)
        {
            List<ColorRD> colors = new List<ColorRD>(count);
            for (int i = 0; i < count; i++)
            {
                double hue = (theme.MasterHueDeg + 360.0 * i / count) % 360.0;
                colors.Add(theme.MultiColorSeries ? (ColorRD)ChartTools.ColorHSVA(hue, theme.ColorSaturation, theme.ColorStrength, 1) : singleColor);
            }
            return colors;
        }

        #endregion
    
        #region State read by the chart's classes under their names

        /// <summary>TotalChartCountChanged handlers (025's static field).</summary>
        static TotalChartCountChangedEventHandler EY;

        /// <summary>The vertical DPI last reported by the window (WM_DPICHANGED).</summary>
        internal float PV = 96f;

        /// <summary>Bar layout state of 025's bar drawing (group width, offset and gap in pixels).</summary>
        internal int FW;
        internal int HW;
        internal int O;

        /// <summary>The GDI target the painter (QAB) draws to: the XY view's GDI renderer.</summary>
        internal global::A.OC PAB
        {
            get { return m_viewXY_GDIRenderer; }
        }

        /// <summary>The GDI painter of a GDI export (its Graphics is QAB.C).</summary>
        internal global::A.TC m_gdiExport
        {
            get { return QAB; }
        }

        /// <summary>Widths measured while the Y axes were laid out (the legend box spacing reads them).</summary>
        internal sealed class PreparePaintCache
        {
            internal float[] BatchY2AxisTitleWidth;
            internal float[] BatchY2AxisLabelWidth;
        }

        internal PreparePaintCache m_preparePaintCache = new PreparePaintCache();

        /// <summary>Font settings cache of the chart (a font drops it when it changes).</summary>
        internal object m_settings;

        /// <summary>025's map state of the chart (VC.F: a map change is not passed on while it is applied).</summary>
        internal VC ABB;

        /// <summary>The chart's own mouse click raise (after OnMouseClick, when not handled).</summary>
        internal System.Windows.Input.MouseButtonEventHandler Chart_MouseClick
        {
            get { return IY; }
        }

        /// <summary>Bar groups in X order.</summary>
        int CompareBarGroupsByXValue(Internal.BarGroup a, Internal.BarGroup b)
        {
            if (ReferenceEquals(a, b)) return 0;
            if (a == null) return -1;
            if (b == null) return 1;
            return a.Location.CompareTo(b.Location);
        }

        /// <summary>Bars in X pixel order.</summary>
        static int CompareBarRenderXPosition(BarRenderData a, BarRenderData b)
        {
            if (ReferenceEquals(a, b)) return 0;
            if (a == null) return -1;
            if (b == null) return 1;
            return a.XPixelCoordinate.CompareTo(b.XPixelCoordinate);
        }

        #endregion
    }
}
