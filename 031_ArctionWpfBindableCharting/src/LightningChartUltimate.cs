/*
 * Lays out and draws one frame of the XY view. It first refreshes per-axis scene objects, cached
 * counts and margins, then computes axis positions, Y-axis screen ranges and the scene and clip
 * rectangles. It then draws map layers, grids, one or two series passes per X axis, legend boxes,
 * zoom rectangles and annotations. Margins, GraphSegmentInfo, ComputedSceneClipRectangle and the
 * clip set on m_rd are shared state, so the steps must keep their order: margins before axis
 * positions, segment info refreshed after margins change, and each axis pass clipped and then
 * cleared. Every path that passes the axis-list checks and does not throw ends in
 * PostDrawXYScreen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.BindableCharting.Annotations;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;
using Arction.Wpf.BindableCharting.Views;

namespace Arction.Wpf.BindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, 
        IWeakEventListener, IChartNode, IInvalidate, IDisposable
    {
        /// <summary>
        /// Runs once per frame. It needs a view with at least one X and one Y axis to get past its
        /// first checks, and it leaves per-frame results in fields of the chart, the view and each
        /// axis.
        /// </summary>
        private void PrepareXYDrawing()
        {
            // m_rd is set up for XY drawing before any check, so even the early returns below
            // follow this call.
            m_rd.InitializeXYDraw();

            this.ResetXYRenderState();

            // Without a view there is nothing to lay out. This return, like the next one, also
            // skips PostDrawXYScreen.
            if (this.m_viewXY == null)
            {
                return;
            }
            // A view missing its Source or Target is attached to this chart here, before its axes
            // are examined.
            if ((this.m_viewXY.Source == null) || (this.m_viewXY.Target == null))
            {
                this.m_viewXY.InitChartScene(this);
            }
            // At least one X axis and one Y axis are required. Later code indexes m_listXAxes[0]
            // and walks both lists with no further emptiness checks.
            if (((this.m_viewXY.m_listXAxes == null) || (this.m_viewXY.m_listXAxes.Count < 1)) || ((this.m_viewXY.m_listYAxes == null) || (this.m_viewXY.m_listYAxes.Count < 1)))
            {
                return;
            }
            // Becomes true when any visible X or Y axis uses a logarithmic scale. Hidden
            // logarithmic axes do not count.
            bool flag = false;
            foreach (AxisX xx in this.m_viewXY.m_listXAxes)
            {
                if ((xx.Source == null) || (xx.Target == null))
                {
                    xx.InitChartScene(this.m_viewXY);
                }
                if (xx.m_bVisible)
                {
                    flag |= xx.m_scaleType == ScaleType.Logarithmic;
                }
                // The previous frame's scale-break objects are disposed before the new list is
                // assigned, so the old list is released first.
                if (xx.Objects != null)
                {
                    xx.Objects.DisposeObject();
                }
                // Passing the full double range requests breaks over the whole axis. The rangeMin
                // and rangeMax outputs are not used in this method.
                xx.Objects = xx.CreateScaleBreakListForMinMax(double.MinValue, double.MaxValue, out double rangeMin, out double rangeMax, true);
            }
            foreach (AxisY ky in this.m_viewXY.m_listYAxes)
            {
                if ((ky.Source == null) || (ky.Target == null))
                {
                    ky.InitChartScene(this.m_viewXY);
                }
                if (ky.m_bVisible)
                {
                    flag |= ky.m_scaleType == ScaleType.Logarithmic;
                }
            }
            // With any visible logarithmic axis, an aspect ratio other than Off is switched to
            // Off. For example, one visible log Y axis with a fixed aspect ratio ends up Off here.
            // Nothing is changed when the zoom options or aspect-ratio object are null.
            if (flag && (((this.m_viewXY.m_zoomPanOptions != null) && (this.m_viewXY.m_zoomPanOptions.m_aspectRatio != null)) && (this.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)))
            {
                this.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;
                // SetCurrentValue changes the dependency property's effective value without
                // replacing its value source, so a bound property also reads Off while its binding
                // stays in place.
                this.m_viewXY.m_zoomPanOptions.m_aspectRatio.SetCurrentValue(Views.ViewXY.AspectRatioOptions.AspectRatioProperty, m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio);
            }
            // Render size is read once here and passed to SetYAxisScreenRange. The rest of the
            // layout uses sceneRightPixel and sceneBottomPixel instead.
            int sceneWidth = this.RenderWidth;
            int sceneHeight = this.RenderHeight;
            // Series, marker, annotation, cursor and chart-marker counts are cached on the view
            // and series for the rest of the frame. Each null list counts as zero.
            IList<SeriesBaseXY> allSeries = this.m_viewXY.GetAll2DSeries();
            this.m_viewXY.AllSeriesCount = allSeries.Count;
            this.m_viewXY.m_iCountVisibleSeries = this.m_viewXY.CountVisibleSeries();
            foreach (SeriesBaseXY current in allSeries)
            {
                if (current is PointLineSeriesBase serie)
                {
                    serie.EventMarkerCount = serie.m_listSeriesEventMarkers != null ? serie.m_listSeriesEventMarkers.Count : 0;
                }
            }

            this.m_viewXY.AnnotationCount = ((this.m_viewXY.m_listAnnotations != null) ? this.m_viewXY.m_listAnnotations.Count : 0);
            this.m_viewXY.CursorCount = ((this.m_viewXY.m_listCursors != null) ? this.m_viewXY.m_listCursors.Count : 0);
            this.m_viewXY.ChartEventMarkerCount = ((this.m_viewXY.m_listChartEventMarkers != null) ? this.m_viewXY.m_listChartEventMarkers.Count : 0);
            // The previous frame's integer margins are kept for SetYAxisScreenRange. The new ones
            // are reloaded from m_margins and truncated to whole pixels, so 10.7 becomes 10.
            int preLeft = m_viewXY.m_iMarginLeft;
            int preRight = m_viewXY.m_iMarginRight;
            int preTop = m_viewXY.m_iMarginTop;
            int preBtm = m_viewXY.m_iMarginBottom;
            m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
            m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
            m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
            m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;
            // Scene extent and side margins are recorded as the previous values before layout
            // changes them. They are recorded again just before the axis passes.
            previousSceneBottomPixel = sceneBottomPixel;
            previousSceneRightPixel = sceneRightPixel;
            previousLeftMarginInPixels = m_iLeftMarginInPixels;
            previousRightMarginInPixels = m_iRightMarginInPixels;
            // Every X axis start position is reset to -1f so that no position from the last frame
            // survives layout.
            foreach (AxisX kx in this.m_viewXY.m_listXAxes)
            {
                kx.pixelsXAxisStartX = -1f;
            }
            // A visible title outside design mode is measured only while m_pixelsAxisWidth is
            // negative. Its WinForms font is generated first, because the measurement takes that
            // font.
            if (((this.m_title != null) && this.m_title.m_bVisible) && !this.m_title.m_bDesignChart)
            {
                if (this.m_title.m_font.m_fontWinforms == null)
                {
                    this.m_title.m_font.GenerateWinformsFont();
                }
                if (this.m_title.m_pixelsAxisWidth < 0f)
                {
                    this.m_title.m_pixelsAxisWidth = AxisX.MeasureStringWinforms(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms, this.m_title.m_dAngle, this.m_surfaceContext);
                }
            }
            // The width passed in is the scene's right pixel minus both side margins. For example,
            // 800 with margins 60 and 40 gives 700.
            this.m_viewXY.ResetNonLayoutedAxisMargins(sceneRightPixel - m_iLeftMarginInPixels - m_iRightMarginInPixels, this.m_surfaceContext);
            this.m_viewXY.SetAxisMargins(sceneRightPixel - m_iLeftMarginInPixels - m_iRightMarginInPixels, this.m_surfaceContext);
            // Axis positions are computed from the margins just set and the full scene extent, so
            // this call has to follow SetAxisMargins.
            XYGraphics.UpdateAxisPositions(this.m_viewXY, this.m_surfaceContext, sceneRightPixel, sceneBottomPixel, 5, m_iAxisPositionOffset);
            // Segment info is taken before SetYAxisMargins and taken again after it, so
            // SetYAxisScreenRange works with the segments as they are once the Y margins are set.
            this.m_viewXY.GraphSegmentInfo = this.m_viewXY.GetGraphSegmentInfo();
            // Only a negative result lets layout continue. Any other value aborts the frame with a
            // ChartException whose message ends in that number.
            int num = this.m_viewXY.SetYAxisMargins();
            if (num >= 0)
            {
                throw new ChartException(this, MessageType.InvalidSegmentForYAxis, StringTable.Get(34040) + num.ToString(), false);
            }
            // Layered is used when the view has no axis layout object.
            YAxesLayout stacked = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
            {
                stacked = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            this.m_viewXY.GraphSegmentInfo = this.m_viewXY.GetGraphSegmentInfo();
            this.SetYAxisScreenRange(sceneWidth, sceneHeight, preLeft, preRight, preTop, preBtm, stacked);
            // After screen ranges are set, each Y axis is marked as not yet positioned, with no
            // start segment. Its tick list is dropped unless custom ticks are enabled.
            foreach (AxisY ky in this.m_viewXY.m_listYAxes)
            {
                ky.screenPositionValid = false;
                ky.screenYAxisStartSegment = -1;
                if (!ky.m_bCustomTicksEnabled)
                {
                    ky.customTickList = null;
                }
            }
            // Axis margins are set a second time, now that Y-axis ranges are known. Title margins
            // follow, and the final four margins are handed to m_rd.
            this.m_viewXY.SetAxisMargins(sceneRightPixel - m_iLeftMarginInPixels - m_iRightMarginInPixels, this.m_surfaceContext);
            this.m_viewXY.SetTitleMargins();
            this.m_rd.SetMargins(this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginTop, this.m_viewXY.m_iMarginRight, this.m_viewXY.m_iMarginBottom);
            // The scene rectangle is the area left inside the margins. It is converted to an
            // integer Rectangle for the clip and pass calculations below.
            this.m_viewXY.PreIntTopLeftSceneRect = ExtensionsClass.Translate(this.m_viewXY.GetSceneRect());
            // With no plot area left, only the integrated annotation pass (when feature index 8 is
            // positive) and post-draw run. An information message is reported when margins are not
            // auto-adjusted and both scene extents exceed 1 pixel.
            if ((this.m_viewXY.PreIntTopLeftSceneRect.Width <= 0) || (this.m_viewXY.PreIntTopLeftSceneRect.Height <= 0))
            {
                if (_featureNumbers[8] > 0)
                {
                    this.IntegratedAnnotationsRender();
                }
                // The scene rectangle is read again after the annotation pass before the frame
                // closes.
                this.m_viewXY.PreIntTopLeftSceneRect = ExtensionsClass.Translate(this.m_viewXY.GetSceneRect());
                if ((!this.m_viewXY.m_axisLayout.m_bAutoAdjustMargins && (1 < sceneRightPixel)) && (1 < sceneBottomPixel))
                {
                    this.ReportMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, StringTable.Get(34069), "", false, null);
                }
                this.PostDrawXYScreen();
            }
            else
            {
                // Segment info and this round's X and Y axis counts are stored before any drawing.
                m_viewXY.GraphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
                m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
                m_viewXY.m_iPreviousTimerRoundXAxisCount = ((this.m_viewXY.m_listXAxes != null) ? this.m_viewXY.m_listXAxes.Count : 0);
                // The clip first equals the scene rectangle while
                // IntegratedLegendBoxesPrepareRender runs. Afterwards the clip is shrunk by 1
                // pixel on every side. If the scene rectangle is (50,20,700,400) after legend
                // preparation, the clip becomes (51,21,698,398).
                this.m_viewXY.ComputedSceneClipRectangle.X = this.m_viewXY.PreIntTopLeftSceneRect.X;
                this.m_viewXY.ComputedSceneClipRectangle.Y = this.m_viewXY.PreIntTopLeftSceneRect.Y;
                this.m_viewXY.ComputedSceneClipRectangle.Width = this.m_viewXY.PreIntTopLeftSceneRect.Width;
                this.m_viewXY.ComputedSceneClipRectangle.Height = this.m_viewXY.PreIntTopLeftSceneRect.Height;
                this.GetActiveChartToolFromOwnerVisualChildren();
                // The scene rectangle is saved here and restored after the zoom rectangles are
                // drawn, so the 1-pixel inset below lasts only through this frame's drawing.
                Rectangle mainRectSaveBackup = this.m_viewXY.PreIntTopLeftSceneRect;
                this.IntegratedLegendBoxesPrepareRender();
                this.m_viewXY.ComputedSceneClipRectangle.X = this.m_viewXY.PreIntTopLeftSceneRect.X + 1;
                this.m_viewXY.ComputedSceneClipRectangle.Y = this.m_viewXY.PreIntTopLeftSceneRect.Y + 1;
                this.m_viewXY.ComputedSceneClipRectangle.Width = this.m_viewXY.PreIntTopLeftSceneRect.Width - 2;
                this.m_viewXY.ComputedSceneClipRectangle.Height = this.m_viewXY.PreIntTopLeftSceneRect.Height - 2;
                // The scene rectangle moves in by 1 pixel but shrinks by only 1, so its right and
                // bottom edges stay put: (50,20,700,400) becomes (51,21,699,399).
                this.m_viewXY.PreIntTopLeftSceneRect.X = this.m_viewXY.PreIntTopLeftSceneRect.X + 1;
                this.m_viewXY.PreIntTopLeftSceneRect.Y = this.m_viewXY.PreIntTopLeftSceneRect.Y + 1;
                this.m_viewXY.PreIntTopLeftSceneRect.Width = this.m_viewXY.PreIntTopLeftSceneRect.Width - 1;
                this.m_viewXY.PreIntTopLeftSceneRect.Height = this.m_viewXY.PreIntTopLeftSceneRect.Height - 1;
                // Stacked and segmented Y axes are rearranged only when the Y-axis count differs
                // from the last recorded count. For Layered the recorded count is left unchanged.
                int num3 = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0;
                if (this.m_iLastYAxisCount != num3)
                {
                    if ((stacked == YAxesLayout.Stacked) || (stacked == YAxesLayout.Segmented))
                    {
                        this.m_iLastYAxisCount = num3;
                        this.RearrangeStackedSegmentedYAxys();
                    }
                }
                // A true result ends the frame with only PostDrawXYScreen. None of the drawing
                // below runs.
                if (this.HandleUnSuccesfullSourceScreenMapping())
                {
                    this.PostDrawXYScreen();
                }
                else
                {
                    // True when at least one X axis produced screen coordinates. With none, the
                    // frame only post-draws.
                    bool flag3 = false;
                    foreach (AxisX kx in this.m_viewXY.m_listXAxes)
                    {
                        // Each X axis maps its source values to screen coordinates within the
                        // current scene extent and margins. The axis passes below read the results
                        // from xDataStyleScreenCoord.
                        kx.ConvertSourceToScreen(sceneRightPixel, sceneBottomPixel, m_iLeftMarginInPixels, m_iYMarginTopPixels, m_iRightMarginInPixels, m_iBottomMarginInPixels);
                        if ((kx.xDataStyleScreenCoord.x != null) && (0 < kx.xDataStyleScreenCoord.x.Count))
                        {
                            flag3 = true;
                        }
                    }
                    if (flag3)
                    {
                        // Stays true unless the map renders the intensity series itself. It is
                        // passed to every series pass, and when it is false Y reference grids are
                        // drawn per X axis.
                        bool flag4 = true;
                        // Map layers are drawn only when a map exists and feature index 9 is
                        // positive. The order is collect surfaces, clean up, UpdateMap(false), the
                        // first stage or intensity series, UpdateMap(true), then RenderMap.
                        if ((this.m_viewXY.m_map != null) && (_featureNumbers[9] > 0))
                        {
                            this.CollectMapSurfaces();
                            this.ForceMapMemoryCleanup();
                            this.UpdateMap(false);
                            // A negative layer index selects the plain first map stage. Otherwise
                            // the intensity series are rendered here, inside the map sequence.
                            if (this.m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
                            {
                                this.RenderMapStage1();
                            }
                            else
                            {
                                flag4 = false;
                                this.RenderAllIntensitySeries(true);
                            }
                            this.UpdateMap(true);
                            this.RenderMap();
                        }
                        // Auto-label rectangles are reset, and the clip is set to the inset scene
                        // clip before any grid is drawn.
                        this.m_viewXY.m_autoLabelLocator.ResetRects();
                        this.m_rd.SetClipRect((RectangleF)this.m_viewXY.ComputedSceneClipRectangle);
                        // Static triggering grids marked Behind are drawn before the series. The
                        // minor grid is drawn only when the major grid is also visible.
                        foreach (AxisX kx in this.m_viewXY.m_listXAxes)
                        {
                            if ((kx.m_enumScrollMode == XAxisScrollMode.Triggering) && kx.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                            {
                                if (kx.m_triggering.m_staticXGridMinorOptions.m_bVisible && kx.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                                {
                                    this.DrawGridMinorTicksXY(kx);
                                }
                                if (kx.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                                {
                                    this.DrawGridMajorTicksXY(kx);
                                }
                            }
                            if (!flag4 && (_featureNumbers[9] > 0))
                            {
                                this.DrawYReferenceGrids(kx);
                            }
                        }
                        // Becomes false as soon as any X axis is sweeping. Zero lines are then
                        // skipped in the behind-series order only, and the value is passed to
                        // every series pass.
                        bool flag5 = true;
                        int count = (this.m_viewXY.m_listXAxes != null) ? this.m_viewXY.m_listXAxes.Count : 0;
                        for (int i = 0; i < count; i++)
                        {
                            AxisX kx = this.m_viewXY.m_listXAxes[i];
                            if (kx.m_enumScrollMode == XAxisScrollMode.Sweeping)
                            {
                                flag5 = false;
                            }
                        }
                        // With grids behind series, zero lines and X grids go down before any
                        // series pass.
                        if (this.m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.BehindSeries)
                        {
                            if (flag5)
                            {
                                this.DrawGridZeroLinesXY(count);
                            }
                            this.DrawBehindXGrids(false, true);
                        }
                        // Line series in Blink mode have their highlight cancelled when iHigh is
                        // non-zero or the series reports itself highlighted.
                        using (IEnumerator<PointLineSeriesBase> enumerator4 = this.m_viewXY.GetAllLineSeries().GetEnumerator())
                        {
                            PointLineSeriesBase current;
                            while (enumerator4.MoveNext())
                            {
                                current = enumerator4.Current;
                                if (current.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    if ((current.iHigh != 0) || current.IsHighlighted())
                                    {
                                        current.CancelHighlight(false);
                                    }
                                }
                            }
                        }
                        // For high-low series, any highlighted series is cancelled whatever its
                        // mode. Blinking ones are also cancelled when iHigh is non-zero.
                        using (IEnumerator<HighLowSeriesBase> enumerator5 = this.m_viewXY.GetAllHighLowSeries().GetEnumerator())
                        {
                            HighLowSeriesBase current;
                            while (enumerator5.MoveNext())
                            {
                                current = enumerator5.Current;
                                if (((current.m_mouseHighlight == MouseOverHighlight.Blink) && (current.iHigh != 0)) || current.IsHighlighted())
                                {
                                    current.CancelHighlight(false);
                                }
                            }
                        }
                        // Per-frame data is cleared: the DSV cache and band limit lists are
                        // emptied, and bands and constant lines count toward data limits again.
                        this.m_viewXY.DsvCache.Clear();
                        foreach (Band band in this.m_viewXY.m_listBands ?? Enumerable.Empty<Band>())
                        {
                            band.includeInDataLimits = true;
                            if (band.leftLimits != null)
                            {
                                band.leftLimits.Clear();
                            }
                            if (band.rightLimits != null)
                            {
                                band.rightLimits.Clear();
                            }
                        }
                        foreach (ConstantLine line in this.m_viewXY.m_listConstantLineSeries ?? Enumerable.Empty<ConstantLine>())
                        {
                            line.includeInDataLimits = true;
                        }
                        // Each cursor's vertical-line rectangle is set to (-1,-1,0,0), so no
                        // rectangle from the last frame remains.
                        foreach (Views.ViewXY.LineSeriesCursor cursor in this.m_viewXY.m_listCursors ?? Enumerable.Empty<Views.ViewXY.LineSeriesCursor>())
                        {
                            cursor.m_rectVerticalLine = new RectangleF(-1f, -1f, 0f, 0f);
                        }
                        this.PrepareInternalDrawingData();
                        // The white background rectangle for the clipped scene is built only while
                        // the field is still null, then reused on later frames.
                        if (this.renderSceneMarginRGBackgroundClippedData == null)
                        {
                            this.m_rd.MakeRectangle((RectangleF)this.m_viewXY.ComputedSceneClipRectangle, 0.0, Color.White, Color.White, ref this.renderSceneMarginRGBackgroundClippedData);
                        }
                        // Becomes true when any X axis has a scroll mode other than None. It is
                        // passed to IntegratedSeriesBoxesRender.
                        bool behindAxisRenderingDone = false;
                        previousSceneBottomPixel = sceneBottomPixel;
                        previousSceneRightPixel = sceneRightPixel;
                        previousLeftMarginInPixels = m_iLeftMarginInPixels;
                        previousRightMarginInPixels = m_iRightMarginInPixels;
                        // Each X axis gets its own series pass with its own clip. A sweeping axis
                        // takes one or two passes (main area and sweep area); any other axis takes
                        // one pass over GetScrollRollOneArea.
                        for (int i = 0; i < count; i++)
                        {
                            AxisX kx = this.m_viewXY.m_listXAxes[i];
                            bool flag7 = false;
                            flag7 = kx.m_enumScrollMode == XAxisScrollMode.Sweeping;
                            behindAxisRenderingDone |= kx.m_enumScrollMode != XAxisScrollMode.None;
                            if (flag7)
                            {
                                // num5 is the pass count for a sweeping axis: 1 until the scroll
                                // position enters the gap at the axis end, then 2. With minimum 0,
                                // maximum 100 and a 10 percent gap, the gap is 10, so a scroll
                                // position above 90 selects two passes.
                                int num5 = 1;
                                double a = kx.m_dMaximum - kx.m_dMinimum;
                                double num7 = (kx.m_dSweepingGapPercents * a) / 100.0;
                                if (kx.m_dScrollPos > (kx.m_dMaximum - num7))
                                {
                                    num5 = 2;
                                }
                                if (num5 == 1)
                                {
                                    // With one pass, the axis area is the whole inset clip,
                                    // widened 1 pixel on every side when a margin border is drawn.
                                    // For example, (51,21,698,398) becomes (50,20,700,400).
                                    kx.xAxisScreenRect = this.m_viewXY.ComputedSceneClipRectangle;
                                    if (this.m_viewXY.m_tbMarginBorder.IsBorder())
                                    {
                                        kx.xAxisScreenRect.X--;
                                        kx.xAxisScreenRect.Y--;
                                        kx.xAxisScreenRect.Width += 2;
                                        kx.xAxisScreenRect.Height += 2;
                                    }
                                    int index = kx.m_iGridSegmentIndex;
                                    // When the axis has a valid graph segment index, the clip
                                    // keeps the axis area's horizontal extent but takes that
                                    // segment's top and bottom. An index outside 0..SegmentCount-1
                                    // falls back to the axis area itself.
                                    if ((index >= 0) && (index < this.m_viewXY.GraphSegmentInfo.SegmentCount))
                                    {
                                        RectangleF rect = new RectangleF(kx.xAxisScreenRect.Left, this.m_viewXY.GraphSegmentInfo.SegmentTops[index], kx.xAxisScreenRect.Width, this.m_viewXY.GraphSegmentInfo.SegmentBottoms[index] - this.m_viewXY.GraphSegmentInfo.SegmentTops[index]);
                                        this.m_rd.SetClipRect(rect);
                                    }
                                    else
                                    {
                                        this.m_rd.SetClipRect((RectangleF)kx.xAxisScreenRect);
                                    }
                                    ExecuteAllEx(
                                        0,
                                        num5,
                                        flag4,
                                        flag5,
                                        i,
                                        kx,
                                        kx.xDataStyleScreenCoord.x);
                                }
                                else
                                {
                                    // With two passes, num8 is the value where old data begins:
                                    // one axis length behind the scroll position, plus the gap.
                                    // With range 0..100, gap 10 and scroll position 95, num8 = 95
                                    // - 100 + 10 = 5.
                                    double num8 = kx.m_dScrollPos - a + num7;
                                    // The main area runs from num8's pixel to one pixel before the
                                    // plot's right edge. The branch below sets it again; for a
                                    // reversed axis it runs from the clip's left edge to one pixel
                                    // before num8's pixel.
                                    kx.xAxisScreenRect.X = MathRoutines.RoundToInt(kx.GetPositionPixelXY(num8, false));
                                    kx.xAxisScreenRect.Y = this.m_viewXY.ComputedSceneClipRectangle.Y;
                                    kx.xAxisScreenRect.Height = this.m_viewXY.ComputedSceneClipRectangle.Height;
                                    kx.xAxisScreenRect.Width = (sceneRightPixel - this.m_viewXY.m_iMarginRight) - kx.xAxisScreenRect.X - 1;
                                    if (kx.m_bReversed)
                                    {
                                        int num9 = this.m_viewXY.ComputedSceneClipRectangle.X;
                                        kx.xAxisScreenRect.X = num9;
                                        kx.xAxisScreenRect.Width = (MathRoutines.RoundToInt(kx.GetPositionPixelXY(num8, false)) - num9) - 1;
                                    }
                                    else
                                    {
                                        kx.xAxisScreenRect.X = MathRoutines.RoundToInt(kx.GetPositionPixelXY(num8, false));
                                        kx.xAxisScreenRect.Width = (sceneRightPixel - this.m_viewXY.m_iMarginRight) - kx.xAxisScreenRect.X - 1;
                                    }
                                    kx.xAxisScreenRect.Y = this.m_viewXY.ComputedSceneClipRectangle.Y;
                                    kx.xAxisScreenRect.Height = this.m_viewXY.ComputedSceneClipRectangle.Height;
                                    // With a margin border, the main area grows 1 pixel upward, 2
                                    // in height and 1 in width.
                                    if (this.m_viewXY.m_tbMarginBorder.IsBorder())
                                    {
                                        kx.xAxisScreenRect.Y--;
                                        kx.xAxisScreenRect.Height += 2;
                                        kx.xAxisScreenRect.Width++;
                                    }
                                    Rectangle rectangle2 = this.m_viewXY.ComputedSceneClipRectangle;
                                    // The gap width in pixels is the plot width times the gap
                                    // percentage over 100, rounded. A plot width of 700 and 10
                                    // percent give 70.
                                    int num4 = MathRoutines.RoundToInt((double)(((sceneRightPixel - this.m_viewXY.m_iMarginLeft) - this.m_viewXY.m_iMarginRight) * kx.m_dSweepingGapPercents) / 100.0);
                                    // On a reversed axis the sweep area starts at the pixel of
                                    // scroll position minus axis length. It runs to the clip's
                                    // right edge, or covers the clip width minus the gap when
                                    // stepping back by the gap would pass the clip's left edge.
                                    if (kx.m_bReversed)
                                    {
                                        int num11 = MathRoutines.RoundToInt(kx.GetPositionPixelXY(kx.m_dScrollPos - a, false));
                                        kx.sweepAreaRect.X = num11;
                                        if ((num11 - num4) < rectangle2.Left)
                                        {
                                            kx.sweepAreaRect.Width = (rectangle2.Right - rectangle2.Left) - num4;
                                        }
                                        else
                                        {
                                            kx.sweepAreaRect.Width = rectangle2.Right - num11;
                                        }
                                    }
                                    else
                                    {
                                        // On a normal axis the sweep area starts at the clip's
                                        // left edge and ends at the pixel of scroll position minus
                                        // axis length. If that pixel plus the gap passes the
                                        // plot's right edge, the start moves right by the
                                        // overflow: with edge 750, pixel 720 and gap 70 it moves
                                        // by 40.
                                        int num12 = MathRoutines.RoundToInt(kx.GetPositionPixelXY(kx.m_dScrollPos - a, false));
                                        kx.sweepAreaRect.X = rectangle2.X;
                                        if ((num12 + num4) > (sceneRightPixel - this.m_viewXY.m_iMarginRight))
                                        {
                                            kx.sweepAreaRect.X += (num12 + num4) - (sceneRightPixel - this.m_viewXY.m_iMarginRight);
                                        }
                                        kx.sweepAreaRect.Width = num12 - kx.sweepAreaRect.X;
                                    }
                                    kx.sweepAreaRect.Y = rectangle2.Y;
                                    kx.sweepAreaRect.Height = rectangle2.Height;
                                    if (this.m_viewXY.m_tbMarginBorder.IsBorder())
                                    {
                                        kx.sweepAreaRect.X--;
                                        kx.sweepAreaRect.Y--;
                                        kx.sweepAreaRect.Height += 2;
                                        kx.sweepAreaRect.Width++;
                                    }
                                    // The main area is drawn as pass 0, using the primary
                                    // coordinates, only when it has positive width.
                                    // m_iSweepingPhase is set to 0 first.
                                    if (kx.xAxisScreenRect.Width > 0)
                                    {
                                        int index = kx.m_iGridSegmentIndex;
                                        if ((index >= 0) && (index < this.m_viewXY.GraphSegmentInfo.SegmentCount))
                                        {
                                            RectangleF rectf = new RectangleF(kx.xAxisScreenRect.Left, this.m_viewXY.GraphSegmentInfo.SegmentTops[index], kx.xAxisScreenRect.Width, this.m_viewXY.GraphSegmentInfo.SegmentBottoms[index] - this.m_viewXY.GraphSegmentInfo.SegmentTops[index]);
                                            this.m_rd.SetClipRect(rectf);
                                        }
                                        else
                                        {
                                            this.m_rd.SetClipRect((RectangleF)kx.xAxisScreenRect);
                                        }
                                        kx.m_iSweepingPhase = 0;
                                        ExecuteAllEx(
                                            0,
                                            num5,
                                            flag4,
                                            flag5,
                                            i,
                                            kx,
                                            kx.xDataStyleScreenCoord.x);

                                        // After the pass, the main area is stretched to the full
                                        // scene height. On a normal axis its width reaches
                                        // sceneRightPixel; on a reversed axis the width becomes
                                        // sceneRightPixel minus the previous right edge. The clip
                                        // is then cleared.
                                        kx.xAxisScreenRect.Y = 0;
                                        kx.xAxisScreenRect.Height = sceneBottomPixel;
                                        if (kx.m_bReversed)
                                        {
                                            kx.xAxisScreenRect.Width = sceneRightPixel - kx.xAxisScreenRect.Right;
                                        }
                                        else
                                        {
                                            kx.xAxisScreenRect.Width = sceneRightPixel - kx.xAxisScreenRect.X;
                                        }
                                        this.m_rd.SetClipRect((RectangleF)Rectangle.Empty);
                                    }
                                    // The sweep area is drawn as pass 1 from the secondary
                                    // coordinate list x2, only when it has positive width. Its
                                    // height is then set to sceneBottomPixel and the clip cleared.
                                    if (kx.sweepAreaRect.Width > 0)
                                    {
                                        int index = kx.m_iGridSegmentIndex;
                                        if ((index >= 0) && (index < this.m_viewXY.GraphSegmentInfo.SegmentCount))
                                        {
                                            RectangleF rectf = new RectangleF(kx.sweepAreaRect.Left, this.m_viewXY.GraphSegmentInfo.SegmentTops[index], kx.sweepAreaRect.Width, this.m_viewXY.GraphSegmentInfo.SegmentBottoms[index] - this.m_viewXY.GraphSegmentInfo.SegmentTops[index]);
                                            this.m_rd.SetClipRect(rectf);
                                        }
                                        else
                                        {
                                            this.m_rd.SetClipRect((RectangleF)kx.sweepAreaRect);
                                        }
                                        ExecuteAllEx(
                                            1,
                                            num5,
                                            flag4,
                                            flag5,
                                            i,
                                            kx,
                                            kx.xDataStyleScreenCoord.x2);
                                        kx.sweepAreaRect.Height = sceneBottomPixel;
                                        this.m_rd.SetClipRect((RectangleF)Rectangle.Empty);
                                    }
                                }
                            }
                            else
                            {
                                // A non-sweeping axis uses one area from GetScrollRollOneArea,
                                // clipped to its segment in the same way. It is drawn only when it
                                // has screen coordinates.
                                kx.xAxisScreenRect = this.GetScrollRollOneArea(kx);
                                int index = kx.m_iGridSegmentIndex;
                                if ((index >= 0) && (index < this.m_viewXY.GraphSegmentInfo.SegmentCount))
                                {
                                    RectangleF rectf = new RectangleF(kx.xAxisScreenRect.Left, this.m_viewXY.GraphSegmentInfo.SegmentTops[index], kx.xAxisScreenRect.Width, this.m_viewXY.GraphSegmentInfo.SegmentBottoms[index] - this.m_viewXY.GraphSegmentInfo.SegmentTops[index]);
                                    this.m_rd.SetClipRect(rectf);
                                }
                                else
                                {
                                    this.m_rd.SetClipRect((RectangleF)kx.xAxisScreenRect);
                                }
                                if ((kx.xDataStyleScreenCoord.x != null) && (0 < kx.xDataStyleScreenCoord.x.Count))
                                {
                                    // The chart's and view's left and right margins are saved
                                    // before the pass and restored after it, so the next axis and
                                    // later drawing see the values from before this pass.
                                    int nLeftMarginInPixelsSave = m_iLeftMarginInPixels;
                                    int rightMarginInPixelsSave = m_iRightMarginInPixels;
                                    int leftMarginSave = m_viewXY.m_iMarginLeft;
                                    int rightMarginSave = m_viewXY.m_iMarginRight;
                                    ExecuteAllEx(0, 1, flag4, flag5, i, kx, kx.xDataStyleScreenCoord.x);
                                    m_iLeftMarginInPixels = nLeftMarginInPixelsSave;
                                    m_iRightMarginInPixels = rightMarginInPixelsSave;
                                    m_viewXY.m_iMarginLeft = leftMarginSave;
                                    m_viewXY.m_iMarginRight = rightMarginSave;
                                }
                            }
                            // Triggering grids not marked Behind are drawn over this axis's
                            // series, minor before major. The minor grid again requires a visible
                            // major grid.
                            if ((((kx.m_triggering != null) && (kx.m_triggering.m_staticXGridMajorOptions != null)) && kx.m_triggering.m_staticXGridMajorOptions.m_bVisible) && (kx.m_triggering.m_staticXGridMinorOptions.m_bVisible && !kx.m_triggering.m_staticXGridMinorOptions.m_bBehind))
                            {
                                this.DrawGridMinorTicksXY(kx);
                            }
                            if ((kx.m_triggering != null) && (kx.m_triggering.m_staticXGridMajorOptions != null))
                            {
                                if(kx.m_triggering.m_staticXGridMajorOptions.m_bVisible && !kx.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                                {
                                    this.DrawGridMajorTicksXY(kx);
                                }
                            }                                       
                        }
                        // With grids in front of series, zero lines are drawn even when an axis is
                        // sweeping, followed by the X grids.
                        if (this.m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
                        {
                            this.DrawGridZeroLinesXY(count);
                            this.DrawBehindXGrids(false, true);
                        }
                        // Axis lines behind series and the remaining X grids are drawn after all
                        // axis passes, then the clip is cleared before post-draw.
                        this.DrawAxisLinesBehindSeries();
                        this.DrawBehindXGrids(true, false);
                        this.m_rd.SetClipRect((RectangleF)Rectangle.Empty);
                        this.PostDrawXYScreen();
                        // setToWindowOnce is cleared on every X axis once the frame has been
                        // post-drawn.
                        foreach (AxisX kx in this.m_viewXY.m_listXAxes)
                        {
                            kx.setToWindowOnce = false;
                        }
                        // The current clip is read back from m_rd and set again before the legend
                        // and series boxes.
                        RectangleF clipRect = this.m_rd.GetClipRect();
                        this.m_rd.SetClipRect(clipRect);
                        // Integrated legend and series boxes are drawn only when feature index 8
                        // is positive.
                        if (_featureNumbers[8] > 0)
                        {
                            this.IntegratedLegendBoxesRender();
                            this.IntegratedSeriesBoxesRender(behindAxisRenderingDone);
                        }
                        // While a zoom area is being selected, each non-empty rectangle is filled
                        // unless its style is NoFill, and its prepared draw data is drawn, inside
                        // the inset scene rectangle.
                        if (this.m_viewXY.ZoomPanState == View2D.OperationState.ZoomSelecting)
                        {
                            if (this.m_viewXY.zoomInRect != RectangleF.Empty)
                            {
                                if (this.m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != FillStyle.NoFill)
                                {
                                    this.FillRectInXY(this.m_viewXY.zoomInRect, this.m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, (RectangleF)this.m_viewXY.PreIntTopLeftSceneRect);
                                }
                                this.m_rd.DrawWithDrawData(this.m_viewXY.zoomInRectFillDD);
                            }
                            if (this.m_viewXY.zoomOutRect != RectangleF.Empty)
                            {
                                if (this.m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != FillStyle.NoFill)
                                {
                                    this.FillRectInXY(this.m_viewXY.zoomOutRect, this.m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, (RectangleF)this.m_viewXY.PreIntTopLeftSceneRect);
                                }
                                this.m_rd.DrawWithDrawData(this.m_viewXY.zoomInRectFillDD);
                                this.m_rd.DrawWithDrawData(this.m_viewXY.zoomOutRectStrokeDD);
                            }
                        }
                        // The scene rectangle from before the 1-pixel inset is restored for
                        // annotations and later frames.
                        this.m_viewXY.PreIntTopLeftSceneRect = mainRectSaveBackup;
                        // When m_rd has a valid device and the map has a surface, draw data and
                        // view image, pending save-after-render requests for the chart and for the
                        // map's intensity data are cleared.
                        if ((((this.m_rd != null) && this.m_rd.IsValidDevice()) && (((this.m_viewXY != null) && (this.m_viewXY.m_listYAxes != null)) && ((this.m_viewXY.m_listXAxes != null) && (this.m_viewXY.m_map != null)))) && (((this.m_viewXY.m_map.mapSurface != null) && (this.m_viewXY.m_map.mapDrawData != null)) && (this.m_viewXY.m_map.mapViewImage != null)))
                        {
                            m_bSaveImageAfterRender = false;
                            this.m_viewXY.m_map.saveImageAfterRenderDataIntensity = false;
                        }
                        // Visible annotations not marked to render behind axes are drawn here.
                        // Each uses its own X axis range, or the first X axis when it has none,
                        // and is added to m_drawnAnnotations.
                        foreach (AnnotationXY annotation in this.m_viewXY.m_listAnnotations ?? Enumerable.Empty<AnnotationXY>())
                        {
                            if (annotation.m_bVisible && !annotation.m_bRenderBehindAxes)
                            {
                                if (annotation.axisX != null)
                                {
                                    this.DrawAnnotationXY(annotation.axisX.m_dMinimum, annotation.axisX.m_dMaximum, 0, 1, Rectangle.Empty, annotation, null);
                                }
                                else
                                {
                                    this.DrawAnnotationXY(this.m_viewXY.m_listXAxes[0].m_dMinimum, this.m_viewXY.m_listXAxes[0].m_dMaximum, 0, 1, Rectangle.Empty, annotation, null);
                                }
                                m_drawnAnnotations.Add(annotation);
                            }
                        }
                        // Integrated annotations are drawn last, under the same feature-index-8
                        // check as the legend boxes.
                        if (_featureNumbers[8] > 0)
                        {
                            this.IntegratedAnnotationsRender();
                        }
                        // The resizing flag is cleared and the data range change completed only on
                        // this full-draw path.
                        this.m_viewXY.m_bResizing = false;
                        this.m_viewXY.FinishDataRangeChange();
                    }
                    else
                    {
                        // No X axis produced screen coordinates, so only post-draw runs and no
                        // series or grid is drawn.
                        this.PostDrawXYScreen();
                    }
                }
            }
        }
    }
}
