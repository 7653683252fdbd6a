/*
 * Works out where the XY graph's vertical segments lie, fits the axes or the map to the data,
 * matches segments and series to Y axes, and releases cached draw data at several scopes.
 * GetGraphSegmentInfo and GetYAxesInSegment both branch on the Y-axis layout in m_axisLayout
 * (Layered, Stacked or Segmented), so they must agree on how axes map to segments. The release
 * methods form a chain: GEC(bool) calls GEC(), which runs TME, ZGC and AHE, then cleans up legend
 * boxes, zoom options and cursors, then calls the base class. UME and VME are narrower versions
 * that touch only the series bound to one axis. Null member lists are replaced by A.VB<T>.A before
 * they are iterated, so the loops need no null checks.
 */
namespace Arction.Wpf.Charting.Views.ViewXY
{
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.EventMarkers;
    using Arction.Wpf.Charting.Maps;
    using Arction.Wpf.Charting.SeriesXY;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public partial class ViewXY : View2D
    {
        /// <summary>
        /// Returns an empty GraphSegmentInfo when H is null or there are no Y axes. Otherwise it
        /// fills one top/bottom pair per segment. Most branches read these pairs from each axis's
        /// BM and AM; the Segmented layout reads them from its segment objects.
        /// </summary>
        [Description("Gets graph segment info.")]
        public GraphSegmentInfo GetGraphSegmentInfo()
        {
            GraphSegmentInfo info = new GraphSegmentInfo();
            if ((this.H == null) || ((this.m_listYAxes == null) || (this.m_listYAxes.Count < 1)))
            {
                return info;
            }
            // Fallback settings used when m_axisLayout is null: a gap of 20, the Layered layout,
            // and automatic gap shrinking.
            int segmentsGap = 20;
            YAxesLayout layout = YAxesLayout.Layered;
            bool autoShrinkGap = true;
            int segmentCount = 0;
            if (this.m_axisLayout != null)
            {
                segmentsGap = this.m_axisLayout.m_iSegmentsGap;
                layout = this.m_axisLayout.m_YAxesLayout;
                autoShrinkGap = this.m_axisLayout.m_bAutoShrinkSegmentsGap;
                if (this.m_axisLayout.m_listYAxisSegments != null)
                {
                    segmentCount = this.m_axisLayout.m_listYAxisSegments.Count;
                }
            }
            // segmentCount becomes the Y-axis count for Stacked and 1 for Layered. For Segmented
            // it keeps the length of the segment list.
            if (layout == YAxesLayout.Stacked)
            {
                segmentCount = this.m_listYAxes.Count;
            }
            else if (layout == YAxesLayout.Layered)
            {
                segmentCount = 1;
            }
            // The drawable height excludes both margins and one extra pixel at each edge. With JS
            // = 500, a top margin of 30 and a bottom margin of 40, this gives 500 - 40 - 30 - 2 =
            // 428, and the first top is 31.
            info.GraphHeight = (float)((this.H.JS - base.m_iMarginBottom) - base.m_iMarginTop) - 2;
            info.FirstSegmentTop = base.m_iMarginTop + 1f;
            float gapCount = 0f;
            float axisCount = 0f;
            // Counts the axes by iterating. After the early return above, axisCount is at least 1.
            IList<AxisY> axes = this.m_listYAxes ?? global::A.VB<AxisY>.A;
            foreach (AxisY axis in axes)
            {
                axisCount++;
            }
            info.SegmentCount = 1;
            float segmentHeight = 0f;
            // Layered is tested first, so it yields one entry per Y axis even though segmentCount
            // was set to 1 for it.
            if (layout == YAxesLayout.Layered)
            {
                info.SegmentCount = (int)axisCount;
                info.SegmentTops = new float[info.SegmentCount];
                info.SegmentBottoms = new float[info.SegmentCount];
                for (int i = 0; i < info.SegmentCount; i++)
                {
                    info.SegmentTops[i] = this.m_listYAxes[i].BM;
                    info.SegmentBottoms[i] = info.SegmentTops[i] + this.m_listYAxes[i].AM;
                }
            }
            else if ((layout == YAxesLayout.Segmented) && (segmentCount <= 1) || ((layout == YAxesLayout.Stacked) && (axisCount <= 1f)))
            {
                if (segmentCount == 0)
                {
                    info.SegmentTops = new float[] { base.m_iMarginTop + 1 };
                }
                else
                {
                    info.SegmentTops = new float[] { this.m_listYAxes[0].BM };
                }
                info.SegmentBottoms = new float[] { info.FirstSegmentTop + this.m_listYAxes[0].AM };
            }
            else if (layout == YAxesLayout.Stacked)
            {
                // Example: GraphHeight 400, 3 axes and a gap of 20 give a total gap of 40, so
                // segmentHeight = round((400 - 40) / 3) = 120.
                segmentHeight = info.GraphHeight;
                if (axisCount > 1f)
                {
                    gapCount = axisCount - 1f;
                    float totalGap = gapCount * segmentsGap;
                    segmentHeight = MathRoutines.RoundToInt((info.GraphHeight - totalGap) / axisCount);
                    if (segmentHeight <= 1f)
                    {
                        // When the gaps leave no room, smaller gaps are tried, starting one below
                        // the configured gap and going down to 0, until the height is over one
                        // pixel. Example: height 100, 10 axes, gap 20 gives (100 - 180) / 10 = -8.
                        // The loop fails at gap 10 (10 / 10 = 1) and stops at gap 9 (19 / 10 =
                        // 1.9).
                        if (autoShrinkGap)
                        {
                            for (int gap = segmentsGap - 1; gap >= 0; gap--)
                            {
                                float shrunkGap = (axisCount - 1f) * gap;
                                float shrunkHeight = (info.GraphHeight - shrunkGap) / axisCount;
                                if (shrunkHeight > 1f)
                                {
                                    segmentHeight = shrunkHeight;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (axisCount == 0f)
                {
                    segmentHeight = 0f;
                }
                // The stored tops and bottoms still come from each axis's BM and AM, one entry per
                // axis in list order.
                info.SegmentCount = (int)axisCount;
                info.SegmentTops = new float[info.SegmentCount];
                info.SegmentBottoms = new float[info.SegmentCount];
                int lastIndex = info.SegmentCount - 1;
                for (int j = 0; j <= lastIndex; j++)
                {
                    info.SegmentTops[j] = this.m_listYAxes[j].BM;
                    info.SegmentBottoms[j] = info.SegmentTops[j] + this.m_listYAxes[j].AM;
                }
            }
            else if (layout == YAxesLayout.Segmented)
            {
                // Segmented with two or more segments takes each top from the segment's STB and
                // each bottom as STB + ODC.
                info.SegmentCount = segmentCount;
                info.SegmentTops = new float[segmentCount];
                info.SegmentBottoms = new float[segmentCount];
                for (int k = 0; k < segmentCount; k++)
                {
                    info.SegmentTops[k] = this.m_axisLayout.m_listYAxisSegments[k].STB;
                    info.SegmentBottoms[k] = info.SegmentTops[k] + this.m_axisLayout.m_listYAxisSegments[k].ODC;
                }
                info.FirstSegmentTop = this.m_axisLayout.m_listYAxisSegments[0].STB;
            }
            // Whatever the branch, FirstSegmentTop ends up as the first stored top whenever at
            // least one segment exists.
            if (info.SegmentTops.Length > 0)
            {
                info.FirstSegmentTop = info.SegmentTops[0];
            }
            return info;
        }

        /// <summary>
        /// Work between H.RUC and H.SUC is bracketed, and the early return inside also calls SUC.
        /// ZGC(false) runs before any fitting, so series draw data is released even when the
        /// aspect-ratio indices are invalid.
        /// </summary>
        [Description("View autoscale. Fits all axes so that all series data is shown.")]
        public void ZoomToFit()
        {
            if (this.H != null)
            {
                this.H.RUC();
                this.ZGC(false);
                // Axes are fitted only when there is no map or the map type is Off. Otherwise the
                // map is fitted to its own longitude and latitude bounds.
                if ((null == this.m_map) || (Map.MapType.Off == this.m_map.m_mapType))
                {
                    bool fitChanged;
                    // With no aspect-ratio lock, every X axis and every Y axis is fitted on its
                    // own. The Y fit uses the configured margin in pixels and the log-zero option.
                    if (ViewAspectRatio.Off == this.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio)
                    {
                        IList<AxisX> xAxes = this.m_listXAxes ?? global::A.VB<AxisX>.A;
                        foreach (AxisX axisX in xAxes)
                        {
                            axisX.Fit(out fitChanged, false);
                        }
                        IList<AxisY> yAxes = this.m_listYAxes ?? global::A.VB<AxisY>.A;
                        foreach (AxisY axisY in yAxes)
                        {
                            bool ignoreZerosInLogFit = this.m_zoomPanOptions.m_bIgnoreZerosInLogFit;
                            axisY.QQC(true, 0.0, this.m_zoomPanOptions.m_iViewFitYMarginPixels, out fitChanged, false, ignoreZerosInLogFit, false, 0.0, 0.0);
                        }
                    }
                    else
                    {
                        AspectRatioOptions options = this.LocalZoomPanOptions.m_aspectRatio;
                        // If either configured axis index is negative or past the end of its list,
                        // the fit is abandoned after calling SUC, and no axis range changes.
                        if ((options.m_iXAxisIndex < 0) || ((this.m_listXAxes != null ? this.m_listXAxes.Count : 0) <= options.m_iXAxisIndex) || (options.m_iYAxisIndex < 0) || ((this.m_listYAxes != null ? this.m_listYAxes.Count : 0) <= options.m_iYAxisIndex))
                        {
                            this.H.SUC();
                            return;
                        }
                        AxisX axisX = (this.m_listXAxes != null) ? this.m_listXAxes[options.m_iXAxisIndex] : null;
                        AxisY axisY = (this.m_listYAxes != null) ? this.m_listYAxes[options.m_iYAxisIndex] : null;
                        bool ignoreZerosInLogFit = this.m_zoomPanOptions.m_bIgnoreZerosInLogFit;
                        axisX.Fit(out fitChanged, true);
                        axisY.QQC(true, 0.0, this.m_zoomPanOptions.m_iViewFitYMarginPixels, out fitChanged, true, ignoreZerosInLogFit, false, 0.0, 0.0);
                        double yCenter = (axisY.m_dMaximum + axisY.m_dMinimum) / 2.0;
                        // ratio is plot width over plot height in pixels. Example: 800 by 400
                        // gives 2.0. Manual mode scales it by the user's ratio, and AutoLatitude
                        // passes it with the Y center to Map.JND.
                        double ratio = (this.H.KS - base.m_iMarginLeft - base.m_iMarginRight) / ((double)(this.H.JS - base.m_iMarginTop - base.m_iMarginBottom));
                        ViewAspectRatio aspectRatio = options.m_aspectRatio;
                        if (aspectRatio == ViewAspectRatio.Manual)
                        {
                            ratio = options.m_dManualAspectRatioWH * ratio;
                        }
                        else if (aspectRatio == ViewAspectRatio.AutoLatitude)
                        {
                            ratio = Map.JND(ratio, yCenter);
                        }
                        double xRange = axisX.m_dMaximum - axisX.m_dMinimum;
                        double yRange = axisY.m_dMaximum - axisY.m_dMinimum;
                        double xCenter = (axisX.m_dMaximum + axisX.m_dMinimum) / 2.0;
                        double newXRange = xRange;
                        double newYRange = yRange;
                        // The ranges are matched to the ratio, then widened so neither shrinks
                        // below its fitted span. Example: ratio 2, xRange 10, yRange 10 gives x 20
                        // and y 10. With xRange 100 instead, newXRange = 20 is below 100, so x
                        // stays 100 and y becomes 50. Then 800 px / 100 and 400 px / 50 both come
                        // to 8 px per unit.
                        if (ratio >= 1.0)
                        {
                            newXRange = yRange * ratio;
                        }
                        else
                        {
                            newYRange = xRange / ratio;
                        }
                        if (newYRange < yRange)
                        {
                            newYRange = yRange;
                            newXRange = newYRange * ratio;
                        }
                        if (newXRange < xRange)
                        {
                            newXRange = xRange;
                            newYRange = newXRange / ratio;
                        }
                        // The new spans are centered on the fitted centers, so only the widths
                        // change, not the middle points.
                        axisX.m_dMinimum = xCenter - (newXRange / 2.0);
                        axisX.Maximum = xCenter + (newXRange / 2.0);
                        axisY.m_dMinimum = yCenter - (newYRange / 2.0);
                        axisY.Maximum = yCenter + (newYRange / 2.0);
                    }
                }
                else
                {
                    double minLongitude = this.m_map.LBB;
                    double maxLongitude = this.m_map.m_dMaxLongitude;
                    double minLatitude = this.m_map.m_dMinLatitude;
                    double maxLatitude = this.m_map.OBB;
                    // TCB is set before Map.Fit is called with the map's current longitude and
                    // latitude limits.
                    this.m_map.TCB = true;
                    this.m_map.Fit(minLongitude, minLatitude, maxLongitude, maxLatitude);
                }
                // After a refit, the auto label locator's PIE is run so labels follow the new
                // ranges.
                if (null != this.m_autoLabelLocator)
                {
                    this.m_autoLabelLocator.PIE();
                }
                this.H.SUC();
            }
        }

        /// <summary>
        /// With no layout object or the Layered layout, the view's own Y-axis list is returned, the
        /// same instance and possibly null. Stacked returns a new list holding the axis at
        /// segmentIndex, or an empty list when the index is out of range. Segmented returns every
        /// axis whose m_iSegmentIndex equals the index, so a negative index gives an empty list.
        /// Any other layout value returns null.
        /// </summary>
        public IList<AxisY> GetYAxesInSegment(int segmentIndex)
        {
            if (null == this.m_axisLayout)
            {
                return this.m_listYAxes;
            }
            if (YAxesLayout.Layered == this.m_axisLayout.m_YAxesLayout)
            {
                return this.m_listYAxes;
            }
            if (YAxesLayout.Stacked == this.m_axisLayout.m_YAxesLayout)
            {
                List<AxisY> list = new List<AxisY>();
                if ((segmentIndex >= 0) && (segmentIndex < (this.m_listYAxes != null ? this.m_listYAxes.Count : 0)))
                {
                    list.Add(this.m_listYAxes[segmentIndex]);
                }
                return list;
            }
            if (YAxesLayout.Segmented == this.m_axisLayout.m_YAxesLayout)
            {
                List<AxisY> segmentAxes = new List<AxisY>();
                IList<AxisY> yAxes = this.m_listYAxes ?? global::A.VB<AxisY>.A;
                foreach (AxisY axisY in yAxes)
                {
                    if ((segmentIndex >= 0) && (axisY.m_iSegmentIndex == segmentIndex))
                    {
                        segmentAxes.Add(axisY);
                    }
                }
                return segmentAxes;
            }
            return null;
        }

        /// <summary>
        /// For each X axis with a triggering object, disposes the KI and JI draw data and sets both
        /// to null. A later call then finds nothing to dispose again.
        /// </summary>
        internal void SME()
        {
            IList<AxisX> xAxes = this.m_listXAxes ?? global::A.VB<AxisX>.A;
            foreach (AxisX axisX in xAxes)
            {
                if (axisX.m_triggering != null)
                {
                    DrawData.Dispose(axisX.m_triggering.KI);
                    DrawData.Dispose(axisX.m_triggering.JI);
                    axisX.m_triggering.KI = null;
                    axisX.m_triggering.JI = null;
                }
            }
        }

        /// <summary>
        /// Returns the YCC list itself, not a copy, so changes made by the caller affect the view's
        /// own layers.
        /// </summary>
        public List<PersistentSeriesRenderingLayerBase> GetPersistentSeriesRenderingLayers()
        {
            return this.YCC;
        }

        /// <summary>
        /// Calls QFC on every series returned by GetAll2DSeries.
        /// </summary>
        internal override void AHC()
        {
            IList<SeriesBaseXY> all2DSeries = this.GetAll2DSeries();
            foreach (SeriesBaseXY series in all2DSeries)
            {
                series.QFC();
            }
        }

        /// <summary>
        /// Only AxisY and AxisX instances are forwarded to GEC; an axis of any other type is left
        /// untouched.
        /// </summary>
        internal void GFE(AxisBase axis)
        {
            if (axis is AxisY)
            {
                axis.GEC();
            }
            else if (axis is AxisX)
            {
                axis.GEC();
            }
        }

        /// <summary>
        /// Runs GEC on every Y axis and then every X axis. H.VY is set only when
        /// ExtensionsClass.TB(H, false) is true.
        /// </summary>
        internal override void YGC()
        {
            IList<AxisY> yAxes = this.m_listYAxes ?? global::A.VB<AxisY>.A;
            foreach (AxisY axisY in yAxes)
            {
                axisY.GEC();
            }
            IList<AxisX> xAxes = this.m_listXAxes ?? global::A.VB<AxisX>.A;
            foreach (AxisX axisX in xAxes)
            {
                axisX.GEC();
            }
            if (ExtensionsClass.TB(this.H, false))
            {
                this.H.VY = true;
            }
        }

        /// <summary>
        /// Runs the full GEC() release first, then frees textures of the persistent rendering
        /// layers. This happens only when H's rendering engine is a RenderingEngineBase and YCC
        /// exists.
        /// </summary>
        internal void GEC(bool disposeAllTextures)
        {
            this.GEC();
            if ((this.H != null) && ((this.H.m_rd is RenderingEngineBase) && (this.YCC != null)))
            {
                RenderingEngineBase renderingEngine = this.H.m_rd as RenderingEngineBase;
                foreach (PersistentSeriesRenderingLayerBase layer in this.YCC)
                {
                    // A texture id of -1 marks "no texture". Resetting to -1 after disposal keeps
                    // a repeated call from disposing the same id twice. FCC is always freed; OM is
                    // freed only when disposeAllTextures is true.
                    if (layer.FCC >= 0)
                    {
                        renderingEngine.DisposeTexture(layer.FCC);
                        layer.FCC = -1;
                    }
                    if (disposeAllTextures && (layer.OM >= 0))
                    {
                        renderingEngine.DisposeTexture(layer.OM);
                        layer.OM = -1;
                    }
                }
            }
        }

        /// <summary>
        /// The order is: bar series and label-locator flag (TME), all 2D series draw data and text
        /// batches (ZGC), annotations (AHE), legend boxes, zoom options, cursor XM objects, then
        /// the base view. Null legend boxes in the list are skipped.
        /// </summary>
        internal override void GEC()
        {
            this.TME();
            this.ZGC(false);
            this.AHE();
            IList<LegendBoxXY> legendBoxes = this.m_listLegendBoxes ?? global::A.VB<LegendBoxXY>.A;
            foreach (LegendBoxXY legendBox in legendBoxes)
            {
                if (legendBox != null)
                {
                    legendBox.GEC();
                }
            }
            if (this.m_zoomPanOptions != null)
            {
                this.m_zoomPanOptions.GEC();
            }
            IList<LineSeriesCursor> cursors = this.m_listCursors ?? global::A.VB<LineSeriesCursor>.A;
            foreach (LineSeriesCursor cursor in cursors)
            {
                // Each cursor's XM is disposed and nulled, so it is only disposed once across
                // repeated releases.
                if (cursor.XM != null)
                {
                    cursor.XM.Dispose();
                    cursor.XM = null;
                }
            }
            base.GEC();
        }

        /// <summary>
        /// Releases the fill objects of both the zoom-out and zoom rectangles when present, then
        /// lets the base class free its own zoom draw data.
        /// </summary>
        protected override void FreeZoomDrawData()
        {
            if (this.m_zoomPanOptions != null)
            {
                if (this.m_zoomPanOptions.ZoomOutRectFill != null)
                {
                    this.m_zoomPanOptions.ZoomOutRectFill.GEC();
                }
                if (this.m_zoomPanOptions.ZoomRectFill != null)
                {
                    this.m_zoomPanOptions.ZoomRectFill.GEC();
                }
            }
            base.FreeZoomDrawData();
        }

        /// <summary>
        /// Calls GEC(false) on every bar series and marks the auto label locator for recalculation.
        /// </summary>
        internal void TME()
        {
            IList<BarSeries> bars = this.m_listBarSeries ?? global::A.VB<BarSeries>.A;
            foreach (BarSeries series in bars)
            {
                series.GEC(false);
            }
            if (this.m_autoLabelLocator != null)
            {
                this.m_autoLabelLocator.m_bRecalculate = true;
            }
        }

        /// <summary>
        /// disposeAll is passed through to each non-null series' GEC, so one flag sets the release
        /// depth for every series.
        /// </summary>
        internal override void ZGC(bool disposeAll = false)
        {
            IList<SeriesBaseXY> all2DSeries = this.GetAll2DSeries();
            foreach (SeriesBaseXY series in all2DSeries)
            {
                if (series != null)
                {
                    series.GEC(disposeAll);
                }
            }
            if (null != this.m_autoLabelLocator)
            {
                this.m_autoLabelLocator.QIE();
            }
            // Every batch text item in OCC and NCC is disposed before the lists are cleared, so no
            // disposable item is dropped without being disposed.
            if (this.OCC != null)
            {
                foreach (BatchTextDrawItem item in this.OCC)
                {
                    item.Dispose();
                }
            }
            if (this.NCC != null)
            {
                foreach (BatchTextDrawItem item in this.NCC)
                {
                    item.Dispose();
                }
            }
            if (this.OCC != null)
            {
                this.OCC.Clear();
            }
            if (this.NCC != null)
            {
                this.NCC.Clear();
            }
            // Unlike YGC, UME and VME, this sets H.VY whenever H is not null, without the
            // ExtensionsClass.TB check.
            if (this.H != null)
            {
                this.H.VY = true;
            }
            if (null != this.m_autoLabelLocator)
            {
                this.m_autoLabelLocator.m_bRecalculate = true;
            }
            // Event markers are released last, each with GEC(false).
            IList<ChartEventMarker> eventMarkers = this.m_listChartEventMarkers ?? global::A.VB<ChartEventMarker>.A;
            foreach (ChartEventMarker marker in eventMarkers)
            {
                marker.GEC(false);
            }
        }

        /// <summary>
        /// Calls GEC on every annotation in the view.
        /// </summary>
        internal void AHE()
        {
            IList<AnnotationXY> annotations = this.m_listAnnotations ?? global::A.VB<AnnotationXY>.A;
            foreach (AnnotationXY annotation in annotations)
            {
                annotation.GEC();
            }
        }

        /// <summary>
        /// A narrower ZGC: only series bound to axisY (as found by GetSeriesOfAxisY) release their
        /// draw data. After that, H.VY and the label-locator recalculation flag are set as in YGC.
        /// </summary>
        private void UME(AxisY axisY)
        {
            IList<SeriesBaseXY> seriesOfAxisY = this.GetSeriesOfAxisY(axisY);
            foreach (SeriesBaseXY series in seriesOfAxisY)
            {
                series.GEC(false);
            }
            if (ExtensionsClass.TB(this.H, false))
            {
                this.H.VY = true;
            }
            if (null != this.m_autoLabelLocator)
            {
                this.m_autoLabelLocator.m_bRecalculate = true;
            }
        }

        /// <summary>
        /// Like UME but for an X axis. When skipRealtimeShiftable is true, series implementing
        /// IRealtimeShiftable keep their draw data and only the others are released.
        /// </summary>
        private void VME(AxisX axisX, bool skipRealtimeShiftable)
        {
            IList<SeriesBaseXY> seriesOfAxisX = this.GetSeriesOfAxisX(axisX);
            foreach (SeriesBaseXY series in seriesOfAxisX)
            {
                if (!((series is IRealtimeShiftable) && skipRealtimeShiftable))
                {
                    series.GEC(false);
                }
            }
            if (ExtensionsClass.TB(this.H, false))
            {
                this.H.VY = true;
            }
            if (null != this.m_autoLabelLocator)
            {
                this.m_autoLabelLocator.m_bRecalculate = true;
            }
        }

        /// <summary>
        /// Any aspect-ratio mode other than Off forces rectangle zoom to Both, so both axes change
        /// together. With the mode Off, the configured direction is returned unchanged.
        /// </summary>
        protected RectangleZoomDirection GetValidZoomDirection()
        {
            RectangleZoomDirection rectangleZoomDirection = this.LocalZoomPanOptions.m_rectangleZoomDirection;
            if ((ViewAspectRatio.Off != this.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio) && (rectangleZoomDirection != RectangleZoomDirection.Both))
            {
                rectangleZoomDirection = RectangleZoomDirection.Both;
            }
            return rectangleZoomDirection;
        }

        /// <summary>
        /// Builds a new list by scanning 13 series collections in a fixed order: freeform
        /// point-line, point-line, sample-data, constant lines, bars, bands, stock, area, high-low,
        /// intensity grid, intensity mesh, polygons and line collections. The result keeps that
        /// order.
        /// </summary>
        [Description("Get list of series having the given Y-axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisY(AxisY axisY)
        {
            List<SeriesBaseXY> result = new List<SeriesBaseXY>();
            IList<FreeformPointLineSeries> freeformLines = this.m_listFreeformPointLineSeries ?? global::A.VB<FreeformPointLineSeries>.A;
            foreach (FreeformPointLineSeries series in freeformLines)
            {
                // A series whose NB is null first gets TDC(this), so the query itself can change
                // series state. NB is then compared by reference. If axisY is null, a series whose
                // NB is still null after TDC also matches.
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<PointLineSeries> pointLines = this.m_listPointLineSeries ?? global::A.VB<PointLineSeries>.A;
            foreach (PointLineSeries series in pointLines)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<SampleDataSeries> sampleData = this.m_listSampleDataSeries ?? global::A.VB<SampleDataSeries>.A;
            foreach (SampleDataSeries series in sampleData)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<ConstantLine> constantLines = this.m_listConstantLineSeries ?? global::A.VB<ConstantLine>.A;
            foreach (ConstantLine line in constantLines)
            {
                if (line.NB == null)
                {
                    line.TDC(this);
                }
                if (line.NB == axisY)
                {
                    result.Add(line);
                }
            }
            IList<BarSeries> bars = this.m_listBarSeries ?? global::A.VB<BarSeries>.A;
            foreach (BarSeries series in bars)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<Band> bands = this.m_listBands ?? global::A.VB<Band>.A;
            foreach (Band band in bands)
            {
                if (band.NB == null)
                {
                    band.TDC(this);
                }
                if (band.NB == axisY)
                {
                    result.Add(band);
                }
            }
            IList<StockSeries> stocks = this.m_listStockStickSeries ?? global::A.VB<StockSeries>.A;
            foreach (StockSeries series in stocks)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<AreaSeries> areas = this.m_listAreaSeries ?? global::A.VB<AreaSeries>.A;
            foreach (AreaSeries series in areas)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<HighLowSeries> highLows = this.m_listHighLowSeries ?? global::A.VB<HighLowSeries>.A;
            foreach (HighLowSeries series in highLows)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<IntensityGridSeries> intensityGrids = this.m_listIntensityGridSeries ?? global::A.VB<IntensityGridSeries>.A;
            foreach (IntensityGridSeries series in intensityGrids)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<IntensityMeshSeries> intensityMeshes = this.m_listIntensityMeshSeries ?? global::A.VB<IntensityMeshSeries>.A;
            foreach (IntensityMeshSeries series in intensityMeshes)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            IList<PolygonSeries> polygons = this.m_listPolygonSeries ?? global::A.VB<PolygonSeries>.A;
            foreach (PolygonSeries series in polygons)
            {
                if (series.NB == null)
                {
                    series.TDC(this);
                }
                if (series.NB == axisY)
                {
                    result.Add(series);
                }
            }
            // Line collections are the last group scanned, so they appear at the end of the
            // returned list.
            IList<LineCollection> lineCollections = this.m_listLineCollections ?? global::A.VB<LineCollection>.A;
            foreach (LineCollection collection in lineCollections)
            {
                if (collection.NB == null)
                {
                    collection.TDC(this);
                }
                if (collection.NB == axisY)
                {
                    result.Add(collection);
                }
            }
            return result;
        }
    }
}
