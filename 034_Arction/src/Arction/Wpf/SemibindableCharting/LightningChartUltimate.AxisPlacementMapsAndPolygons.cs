/*
 * Lays out and draws the XY view's map and polygon content. It auto-places Y axes and their
 * titles, and resizes a chosen X/Y axis pair to keep a target aspect ratio. It hands the current
 * axis extents to visible tile layers and draws those layers with clamped texture addressing. It
 * shows a usage annotation whose click opens the sites listed in its message tuple. It renders
 * polygon series through the stencil buffer and places their titles by alignment.
 * DrawPolygonSeries only queues title items, into QCC or the auto label locator, while
 * DrawPolygonSeriesTitle takes one such item and draws it with its shadow copies under a Y-segment
 * clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        #region Private methods

        /// <summary>
        /// When the layout's auto placement is on, picks Far or Near from placeFar, pushes it to
        /// both tick styles and derives the axis position and horizontal alignment from it. When
        /// auto placement is off, the alignment is read back from the major tick style instead.
        /// Titles and units follow only when an alignment is known and title auto placement is
        /// enabled.
        /// </summary>
        private void ApplyYAxisAutoPlacement(Arction.Wpf.SemibindableCharting.Axes.AxisY axis, Arction.Wpf.SemibindableCharting.Views.ViewXY.AxisLayout layout, bool placeFar)
        {
            // Center survives only when auto placement is off and there is no major tick style,
            // and in that case the title step below is skipped, so this default never reaches a
            // title.
            Alignment alignment = Alignment.Center;
            bool alignmentKnown = axis.m_majorTickStyle != null;
            if (layout.m_YAxisAutoPlacement != 0)
            {
                alignment = placeFar ? Alignment.Far : Alignment.Near;
                if (alignmentKnown) axis.m_majorTickStyle.m_enumAlignment = alignment;
                if (axis.m_minorTickStyle != null) axis.m_minorTickStyle.m_enumAlignment = alignment;

                // The percent position is 100 times one minus GC of the alignment. The cast on the
                // next line maps Alignment to AlignmentHorizontal by underlying numeric value.
                axis.m_dPositionInPercents = (1.0 - ExtensionsClass.GC(alignment)) * 100.0;
                axis.m_enumAlignment = (AlignmentHorizontal)alignment;
                // Set even when no major tick style exists, so titles and units still follow an
                // auto-placed axis.
                alignmentKnown = true;
            }
            else if (alignmentKnown) { alignment = axis.m_majorTickStyle.m_enumAlignment; }

            if (alignmentKnown && layout.m_bYAxisTitleAutoplacement)
            {
                if (axis.m_title != null) axis.m_title.m_enumHorizAlign = ExtensionsClass.IC(alignment);
                if (axis.m_units != null) axis.m_units.m_enumHorizAlign = ExtensionsClass.IC(alignment);
            }
        }

        /// <summary>
        /// Clamps a segment index into 0..Count-1. With 3 segments, 5 becomes 2 and -2 becomes 0.
        /// With an empty list, Count-1 is -1 and is then raised to 0, so a caller still has to
        /// check that the list is not empty.
        /// </summary>
        private static int LimitYAxisSegmentIndex(Arction.Wpf.SemibindableCharting.Views.ViewXY.AxisLayout layout, int segmentIndex)
        {
            // The upper bound is applied before the lower one so that an empty list ends at 0
            // rather than -1.
            if (layout.m_listYAxisSegments.Count <= segmentIndex) segmentIndex = layout.m_listYAxisSegments.Count - 1;
            if (segmentIndex < 0) segmentIndex = 0;
            return segmentIndex;
        }

        /// <summary>
        /// Tries to maintain correct aspect ratio by manipulating axis ranges.
        /// If aspect ratio is in auto mode, then it tries to conserve aspect by the position of view change.
        /// </summary>
        private bool ApplyAspectRatio()
        {
            // Both flags are needed separately because VLC is later called only for the axis whose
            // range actually moved.
            bool xRangeChanged, yRangeChanged;

            // Can we do anything here
            if (m_viewXY == null || m_viewXY.m_zoomPanOptions == null || m_viewXY.LocalZoomPanOptions.m_aspectRatio == null)
                return false;

            // Check indexes and other such values
            AspectRatioOptions aspectRatioOptions = m_viewXY.LocalZoomPanOptions.m_aspectRatio;
            // Null axis lists count as empty here, so any out-of-range index, or mode None, leaves
            // both axes untouched and returns false.
            if (aspectRatioOptions.m_aspectRatio == ViewAspectRatio.None || aspectRatioOptions.m_iXAxisIndex < 0 ||
                (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0) <= aspectRatioOptions.m_iXAxisIndex || aspectRatioOptions.m_iYAxisIndex < 0 ||
                (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0) <= aspectRatioOptions.m_iYAxisIndex)
                return false;

            // Make a local copy of the axes and the aspect ratio
            AxisX xAxis = m_viewXY.m_listXAxes[aspectRatioOptions.m_iXAxisIndex]; AxisY yAxis = m_viewXY.m_listYAxes[aspectRatioOptions.m_iYAxisIndex];
            double dMiddleY = (yAxis.m_dMaximum + yAxis.m_dMinimum) / 2.0; // When AutoLatitude is used, using the middle of y-axis is the best available measurement for doing the corrections
            // Ratio of the area left after subtracting margins and 2 from KS and JS. With KS 800,
            // margins 50 and 50, JS 600 and margins 40 and 40, this gives 698 / 518, about 1.347.
            double dAspectRatio = (double)(this.KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - 2.0) / (double)(this.JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - 2.0);
            switch (aspectRatioOptions.m_aspectRatio)
            {
                // Manual scales the pixel ratio by the user value, so 1.347 with a manual value of
                // 2 becomes about 2.695. AutoLatitude replaces it with Map.RPD of the ratio at the
                // Y midpoint, and any other mode keeps the plain pixel ratio.
                case ViewAspectRatio.Manual:
                    dAspectRatio *= aspectRatioOptions.m_dManualAspectRatioWH; break;
                case ViewAspectRatio.AutoLatitude:
                    dAspectRatio = Map.RPD(dAspectRatio, dMiddleY); break;
            }

            // Calculate the ranges that will result to correct range.
            double xRange = xAxis.m_dMaximum - xAxis.m_dMinimum; double yRange = yAxis.m_dMaximum - yAxis.m_dMinimum;
            // Both ranges start unchanged, so a branch that sets neither leaves the axes as they
            // are.
            double newXRange = xRange, newYRange = yRange;
            double xMiddle = (xAxis.m_dMaximum + xAxis.m_dMinimum) / 2.0;

            var map = m_viewXY.m_map;
            // TCB marks a one-time fit request. It is consumed in the branch below, so the next
            // call falls back to the ratio rules.
            bool mapZoomCaseFit = map != null && map.m_mapType != MapType.None && map.TCB;

            // In this branch the ranges change only when a map exists. Otherwise the code compares
            // |QS - MS| with |RS - LS|: if the first is smaller, the Y range is derived from the X
            // range, else the X range is derived from the Y range.
            if (m_viewXY.ZoomPanState == Arction.Wpf.SemibindableCharting.Views.View2D.WK.K || yAxis.SH == AxisXYBase.ac.C || mapZoomCaseFit)
            {
                // When the chart is dragged by the user, or axisY.Subtype is LatitudeToMercatorLatitude, the ranges are corrected only when a map is in use.
                if (map != null)
                {
                    // The fit case keeps both spans as they are and clears TCB, so the fit is
                    // honoured once without being reshaped by the ratio.
                    if (mapZoomCaseFit)
                    {
                        newXRange = xRange;
                        newYRange = yRange;
                        map.TCB = false;
                    }
                    else
                    {
                        // The smaller dimension follows the larger one. With xRange 10 and ratio
                        // 0.5, the Y range becomes 20. With yRange 10 and ratio 2, the X range
                        // becomes 20.
                        if (dAspectRatio < 1.0)
                            newYRange = xRange / dAspectRatio;
                        else
                            newXRange = yRange * dAspectRatio;
                    }
                }
            }
            else if (System.Math.Abs(QS - this.MS) < System.Math.Abs(RS - this.LS))
                newYRange = xRange / dAspectRatio;
            else
                newXRange = yRange * dAspectRatio;
            // QS and RS are updated only after the comparison above has used their previous
            // values, so the next call compares against this call's KS and JS.
            QS = this.KS;
            RS = this.JS;

            
            // Change the range of axes
            xRangeChanged = xAxis.m_dMaximum != xMiddle + newXRange / 2.0 | xAxis.m_dMinimum != xMiddle - newXRange / 2.0;
            // Each axis keeps its midpoint and only its span changes. With xMiddle 5 and newXRange
            // 20, the X axis becomes -5..15. The non-short-circuit | evaluates both exact floating
            // comparisons.
            yRangeChanged = yAxis.m_dMaximum != dMiddleY + newYRange / 2.0 | yAxis.m_dMinimum != dMiddleY - newYRange / 2.0;
            // KEC runs on an axis before its minimum and maximum fields are overwritten.
            if (xRangeChanged)
            {
                // Change X-axis
                xAxis.KEC();
                xAxis.m_dMaximum = xMiddle + newXRange / 2.0;
                xAxis.m_dMinimum = xMiddle - newXRange / 2.0;
            }
            if (yRangeChanged)
            {
                // Change Y-axis
                yAxis.KEC();
                yAxis.m_dMaximum = dMiddleY + newYRange / 2.0;
                yAxis.m_dMinimum = dMiddleY - newYRange / 2.0;
            }

            // SetCurrentValue pushes the field values to the WPF dependency properties without
            // removing any binding set on them. It runs for both axes even when nothing changed.
            xAxis.SetCurrentValue(AxisBase.MinimumProperty, xAxis.m_dMinimum);
            xAxis.SetCurrentValue(AxisBase.MaximumProperty, xAxis.m_dMaximum);
            yAxis.SetCurrentValue(AxisBase.MinimumProperty, yAxis.m_dMinimum);
            yAxis.SetCurrentValue(AxisBase.MaximumProperty, yAxis.m_dMaximum);


            // The result reflects only what VLC reports for the axes whose range was rewritten, so
            // a rewrite that VLC does not flag returns false.
            bool xChanged = false, yChanged = false;

            if (xRangeChanged) 
                xAxis.VLC(ref xChanged);

            if (yRangeChanged)
                yAxis.VLC(ref yChanged);

            return xChanged || yChanged;
        }

        /// <summary>
        /// Resolves the map's cached X and Y axes (CF and DF) from the map's axis indexes when they
        /// are not yet set, and stores them back for later calls. It then passes every visible tile
        /// layer the top-left axis values, both axis spans and the chart area size.
        /// </summary>
        private void UpdateTileLayers()
        {
            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                Map map = m_viewXY.m_map;
                Arction.Wpf.SemibindableCharting.Axes.AxisX xAxis = map.CF;
                Arction.Wpf.SemibindableCharting.Axes.AxisY yAxis = map.DF;

                // An index out of range or a null list leaves the axis null, and tile layers are
                // then not updated at all.
                if (xAxis == null && m_viewXY.m_listXAxes != null && 0 <= map.m_iXAxisIndex && map.m_iXAxisIndex < m_viewXY.m_listXAxes.Count)
                {
                    xAxis = map.CF = m_viewXY.m_listXAxes[map.m_iXAxisIndex];
                }

                if (yAxis == null && m_viewXY.m_listYAxes != null && 0 <= map.m_iYAxisIndex && map.m_iYAxisIndex < m_viewXY.m_listYAxes.Count)
                {
                    yAxis = map.DF = m_viewXY.m_listYAxes[map.m_iYAxisIndex];
                }

                if (xAxis != null && yAxis != null)
                {
                    // Chart area size in pixels and the axis ranges.
                    int chartWidthPixels = this.KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                    // Unlike the aspect ratio calculation, no extra 2 is subtracted here.
                    int chartHeightPixels = this.JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
                    double xRangeUnit = xAxis.m_dMaximum - xAxis.m_dMinimum;
                    double yRangeUnit = yAxis.m_dMaximum - yAxis.m_dMinimum;

                    // Top-Left point
                    double lat = yAxis.m_dMaximum;
                    double lon = xAxis.m_dMinimum;

                    foreach (TileLayer layer in map.m_listTileLayers)
                    {
                        if (layer.m_bVisible)
                        {
                            // Hidden layers are skipped and keep whatever ISD last received.
                            layer.ISD(lat, lon, yRangeUnit, xRangeUnit, chartWidthPixels, chartHeightPixels);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Setup state and draw every tile texture that intersect with current chart view.
        /// </summary>
        /// <param name="aboveVectorMap"></param>
        private void DrawTileLayers(bool aboveVectorMap)
        {
            // Does nothing when the map has no tile layers. Otherwise it sets clamp addressing,
            // the clip rectangle and an alpha-blend effect, and draws each layer that matches the
            // requested side of the vector map.
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
            {
                // Set sampler states and store old ones only if the platform supports this
                Arction.RenderingDefinitions.TextureAddress oldSampleStateU = Arction.RenderingDefinitions.TextureAddress.Wrap;
                Arction.RenderingDefinitions.TextureAddress oldSampleStateV = Arction.RenderingDefinitions.TextureAddress.Wrap;
                bool bStatesChanged = false;
                // The Wrap defaults above are placeholders: the restore at the end runs only when
                // the previous states were actually read here.
                if (m_rd.SupportGettingSamplerState())
                {
                    oldSampleStateU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                    oldSampleStateV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);
                    bStatesChanged = true;
                }
                // Always set required states.
                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Clamp);
                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Clamp);
                // Tiles are clipped to the view's BDC rectangle.
                m_rd.SetClipRect(m_viewXY.BDC);


                // The effect and its technique are selected once for all layers, while the
                // per-layer pass is begun only for translucent layers.
                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.AlphaBlend, null));
                m_rd.CurrentEffectSetTechnique(A.FN.C(34273));
                foreach (TileLayer layer in m_viewXY.m_map.m_listTileLayers)
                {
                    // Each layer is drawn only in the call whose aboveVectorMap flag matches its
                    // own, so layers below and above the vector map come from separate calls.
                    if (!layer.m_bVisible || layer.m_bAboveVectorMap != aboveVectorMap)
                        continue;
                    if (!layer.ATD())
                        continue;

                    // Fully opaque layers at level 255 are drawn without an effect pass. A level
                    // of 128, for example, is sent to the effect as 128 / 255, about 0.502.
                    bool useAlphaBlending = layer.m_byAlphaLevel < 255;
                    if (useAlphaBlending)
                    {
                        m_rd.CurrentEffectBegin();
                        m_rd.CurrentEffectSetValue(A.FN.C(34300), (float)layer.m_byAlphaLevel / 255.0f);
                        m_rd.CurrentEffectCommitChanges();
                        m_rd.CurrentEffectBeginPass(0);
                    }
                    // JFC draws the layer, inside the begin and end pass when blending is used.
                    layer.JFC(true);
                    if (useAlphaBlending)
                    {
                        m_rd.CurrentEffectEndPass();
                        m_rd.CurrentEffectEnd();
                    }
                }
                // The previous addressing modes are restored only if they were read earlier.
                if (bStatesChanged)
                {
                    m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, oldSampleStateU);
                    m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, oldSampleStateV);
                }
            }
        }

        /// <summary>
        /// Scans visible tile layers for which ATD holds and notes whether any satellite or street
        /// layer is shown. It then builds the annotation text from a keyed prefix and Item1 of the
        /// map's message tuple, and splits Item3 into the link list used by the click handler. It
        /// sizes the text and places the annotation near the right and bottom margins of the chart.
        /// </summary>
        private void DrawMapUsageAnnotation()
        {
            bool satelliteMapFound = false;
            bool streetMapFound = false;
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
            {
                foreach (TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
                {
                    if (!tileLayer.m_bVisible || !tileLayer.ATD())
                        continue;

                    if (tileLayer.m_layerType == TileLayer.LayerType.Satellite)
                        satelliteMapFound = true;
                    else if (tileLayer.m_layerType == TileLayer.LayerType.Street)
                        streetMapFound = true;
                }
            }

            // Nothing is drawn, and the link list is left as it was, when neither layer type is
            // visible.
            if (satelliteMapFound || streetMapFound)
            {
                string sMapUsage = "";
                Tuple<string, string, string> tupleMessages = m_viewXY.m_map.MQD();
                // Street layers take precedence: when both types are found, the combined prefix is
                // used, and the satellite-only prefix applies only without a street layer.
                if (satelliteMapFound && !streetMapFound)
                    sMapUsage = A.FN.C(34323) + tupleMessages.Item1;
                if (streetMapFound)
                {
                    if (satelliteMapFound)
                        sMapUsage = A.FN.C(34354) + tupleMessages.Item1;
                    else
                        sMapUsage = A.FN.C(34399) + tupleMessages.Item1;
                }

                // The link list is rebuilt on every draw, so a click opens only the sites from the
                // latest message tuple. An empty Item3 leaves the list empty.
                OAB.Clear();
                if(!string.IsNullOrEmpty(tupleMessages.Item3))
                    OAB.AddRange(tupleMessages.Item3.Split('\n'));

                PZ.m_strText = sMapUsage;
                // One-time setup of the annotation, which runs while its F or H member is null. It
                // replaces the font, disposing the previous one first, and fixes screen-coordinate
                // placement, styling and disabled mouse interaction.
                if (PZ.F == null || PZ.H == null)
                {
                    if (PZ.m_textStyle.m_font != null)
                        PZ.m_textStyle.m_font.Dispose();

                    PZ.m_textStyle.m_font = A.YB.C(A.XB.YB);
                    PZ.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                    PZ.m_sizing = AnnotationXYSizing.ScreenCoordinates;

                    PZ.m_shadow.m_bVisible = false;
                    PZ.m_textStyle.m_color = System.Drawing.Color.Black;
                    PZ.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                    PZ.m_textStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
                    PZ.m_bMoveByMouse = false;
                    PZ.m_bMouseInteraction = false;
                    PZ.m_fill.m_enumStyle = RectFillStyle.None;
                    PZ.m_bBorderVisible = false;
                    PZ.m_lineStyleArrow.m_color = System.Drawing.Color.Transparent;
                    // The annotation is bound to the first X axis, and that axis's range is passed
                    // to QJD below.
                    PZ.MB = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
                    PZ.XDC(m_viewXY);
                }

                // The WinForms font is created on demand with LSE before it is measured.
                if (PZ.m_textStyle.m_font.m_fontWinforms == null)
                {
                    PZ.m_textStyle.m_font.LSE();
                }

                // Text is measured through the TV delegate, and 5 pixels of padding are added to
                // each dimension.
                System.Drawing.Rectangle textBoundingRect = this.TV.Invoke(PZ.m_strText, PZ.m_textStyle.m_font.m_fontWinforms);
                PZ.m_sizeScreenCoords = new SizeFloatXY(PZ, textBoundingRect.Width + 5, textBoundingRect.Height + 5);

                // The location is the annotation centre, inset from the right and bottom margins.
                // With KS 800, right margin 20 and width 105, fLocX is 800 - 20 - 52.5 - 5 =
                // 722.5.
                float fLocX = this.KS - m_viewXY.m_iMarginRight - (PZ.m_sizeScreenCoords.m_fWidth / 2) - 5;
                float fLocY = this.JS - m_viewXY.m_iMarginBottom - (textBoundingRect.Height / 2) - 5;
                PZ.m_pnLocationScreenCoords = new PointFloatXY(PZ, fLocX, fLocY);

                // The first UC flag is set before QJD is called with the annotation's X axis range
                // and a vertical range of 0..1.
                PZ.UC[0] = true;
                QJD(PZ.MB.m_dMinimum, PZ.MB.m_dMaximum, 0, 1,
                    System.Drawing.Rectangle.Empty, PZ,
                    null);
            }
        }

        /// <summary>
        /// Opens every non-empty entry of the link list filled by DrawMapUsageAnnotation, one call
        /// per entry.
        /// </summary>
        internal void m_annotationMapPowered_MouseClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            foreach (string exportSite in OAB)
            {
                if (!String.IsNullOrEmpty(exportSite))
                    OpenLink(exportSite);
            }
        }

        /// <summary>
        /// Starts the link with Process.Start. A Win32Exception with the checked error code shows
        /// its message, other Win32Exceptions are ignored, and any other exception shows its
        /// message, so no failure escapes to the click handler.
        /// </summary>
        private static void OpenLink(string link)
        {
            try
            {
                System.Diagnostics.Process.Start(link);
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                // Catch the "file not associated with program" exception specifically
                if (win32Exception.ErrorCode == -2147467259)
                {
                    System.Windows.Forms.MessageBox.Show(win32Exception.Message);
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Draw PolygonSeries data (bars or fill)
        /// </summary>
        private void DrawPolygonSeries(Arction.Wpf.SemibindableCharting.Axes.AxisX axisBottom, A.FC drawOrder, double dMin, double dMax, int dataMode,
            System.Drawing.RectangleF clipRect, bool layered)
        {
            // Remove old titles when drawing behind
            if (drawOrder == A.FC.B)
                m_viewXY.QCC.Clear();

            // Get the polygon series count
            int polyCount = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;
            // No polygon series means no clip or antialias change is made.
            if (polyCount < 1) return;

            m_rd.SetClipRect(clipRect);

            // Backup the antialiasing setting
            bool defaultAntialias = m_rd.AntiAliasActive();

            // The original clip is kept because clipRect is reassigned per series, and each series
            // must start again from the full plot area.
            System.Drawing.RectangleF originalClipRect = new RectangleF(clipRect.Location, clipRect.Size);
            // Layered is the fallback when the view has no axis layout, and it disables the
            // segment clipping below.
            Views.ViewXY.YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            for (int p = 0; p < polyCount; p++)
            {
                // Get the polygon series
                PolygonSeries polyS = m_viewXY.m_listPolygonSeries[p];
                if (polyS.DJB == 0)
                    continue;    // Not visible

                // Skip series with invalid axis indexes
                if (polyS.m_iAssignXAxisIndex < 0 || polyS.m_iAssignYAxisIndex < 0)
                    continue;

                // XDC is run for the series whenever FWD reports false for this view.
                if (!polyS.FWD(m_viewXY))
                {
                    polyS.XDC(m_viewXY);
                }

                // Failed axis checks throw a ChartException instead of skipping the series.
                if (!m_viewXY.ZRE(polyS))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(34424), false);
                }

                if (!m_viewXY.ASE(polyS))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, A.FN.C(34543), false);
                }

                // Check that axes are valid
                if (polyS.MB == null || polyS.NB == null)
                    continue;

                // The behind pass draws only series marked m_bBehind, and every other pass draws
                // only the unmarked ones, so each series is drawn exactly once across the two.
                if (drawOrder == A.FC.B && !polyS.m_bBehind)
                    continue;    // Do not draw this yet
                if (drawOrder != A.FC.B && polyS.m_bBehind)
                    continue;    // Do not draw this yet

                if (!polyS.m_bVisible)
                {
                    // Clear the old title
                    m_viewXY.m_autoLabelLocator.OOE(polyS.m_title);

                    continue;    // Not visible
                }

                bool bUseLogarithmicScaling = false;
                // HWD reports through the ref flag whether logarithmic scaling applies. Such
                // series, and series on another X axis, are not drawn by this method.
                polyS.HWD(ref bUseLogarithmicScaling);

                // Check that the series uses this axis as its X-axis
                if (polyS.MB != axisBottom || bUseLogarithmicScaling)
                {
                    continue;    // Ignore this series
                }

                // Set the correct Y-axis
                Arction.Wpf.SemibindableCharting.Axes.AxisY polyAY = polyS.NB;

                // Use the entire plottable area, since completely outside values must also be drawn
                clipRect = originalClipRect;

                float rTop, rH;
                polyAY.GetGraphSegmentTopAndHeight(out rTop, out rH);
                // Clipping to the Y segment applies only for Stacked or Segmented layouts. With an
                // original area of (0,0,800,600) and a segment top of 200 with height 300, the
                // clip becomes (0,200,800,300).
                if (polyS.m_bLimitYToStackSegment)
                {
                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                    {
                        clipRect = new System.Drawing.RectangleF(originalClipRect.Left, rTop, originalClipRect.Width, rH);
                        clipRect.Intersect(originalClipRect);
                    }
                }

                m_rd.SetClipRect(clipRect);
                m_rd.EnableAntiAlias(polyS.m_bAntialias);

                bool bMouseHighlighted = false;
                // Blink highlighting takes its colour from YR, increments IS and sets
                // bMouseHighlighted, which blocks the data rebuild below for this frame. Simple
                // highlighting uses the series' own highlight colour in GS.
                if (polyS.IsHighlighted())
                {
                    if (polyS.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        polyS.HB = true;
                        GS.m_color = this.YR;
                        this.IS++;
                        bMouseHighlighted = true;
                    }
                    else
                    {
                        polyS.HB = true;
                        GS.m_color = polyS.m_colorSimpleHighlight;
                    }
                }
                else
                {
                    polyS.HB = false;
                }

                // Buffers are rebuilt only when the series is not blink-highlighted, K is false
                // and the X axis does not scroll. Mode 0 rebuilds an empty BC, mode 1 a null CC,
                // and layered mode 0 also rebuilds whenever the bottom axis WK is not negative.
                if (!bMouseHighlighted && !polyS.K && polyS.MB.m_enumScrollMode == AxisScrollMode.None)
                {
                    bool shouldFill = false;
                    // Data needs to be (re)created. 

                    // Should fill into buffer?
                    if (dataMode == 0 && polyS.BC.Count < 1)
                        shouldFill = true;
                    else if (dataMode == 1 && polyS.CC == null)
                        shouldFill = true;

                    // Fill if it's the background for a layered PolygonSeries.
                    if (!shouldFill && layered && dataMode == 0 && 0 <= axisBottom.WK)
                        shouldFill = true;

                    if (shouldFill)
                        polyS.IGC(rTop, rH, dMin, dMax, dataMode, clipRect);
                }

                // Check if data needs to be updated
                bool shouldRedrawPolygonSeries = polyS.NRB;
                // Drawing happens only when NRB is set, otherwise the old title is cleared from
                // the locator.
                if (shouldRedrawPolygonSeries)
                {
                    // Clear stencil
                    int ystackInd = polyS.SGC();
                    // The stencil is cleared before each series so that one series' mask cannot
                    // affect the next.
                    m_rd.ClearStencil(SU, 0);

                    // The highlight state is captured before drawing, and HB is restored to it
                    // afterwards.
                    bool originalHighlightValue = polyS.IsHighlighted();

                    object customSegmentData = null;
                    // Custom segment data from CGD is removed from the stencil after the series
                    // shapes are drawn into it, and it is disposed once the fill is done.
                    if (polyS.BLB != null)
                        customSegmentData = CGD(polyS, dMin, dMax, rTop, rH);

                    // Read data from buffer
                    if (dataMode == 0 && 0 <= ystackInd)
                    {
                        if (polyS.BC != null && polyS.BC.Count > 0 && polyS.BC[ystackInd].L.Count > 0)
                            m_rd.DrawDataAsStencil(polyS.BC[ystackInd].L[0]);
                        if (polyS.JRB != null && polyS.JRB.Count > 0 && polyS.JRB[ystackInd].L.Count > 0)
                            m_rd.DrawDataAsStencil(polyS.JRB[ystackInd].L[0]);
                        if (customSegmentData != null)
                            m_rd.ClearDataFromStencil(customSegmentData);
                        // The segment rectangle is filled through the stencil mask with the series
                        // fill, and filled again with GS when the series is highlighted.
                        HHD(polyS.LRB[ystackInd], polyS.m_fill, false, clipRect);
                        if (originalHighlightValue)
                            HHD(polyS.LRB[ystackInd], GS, false, clipRect);
                    }
                    else if (polyS.CC != null)
                    {
                        // Mode 1, or a negative stack index, uses the single CC and KRB buffers
                        // and the MRB rectangle instead of the per-segment lists.
                        m_rd.DrawDataAsStencil(polyS.CC);
                        m_rd.DrawDataAsStencil(polyS.KRB);
                        if (customSegmentData != null)
                            m_rd.ClearDataFromStencil(customSegmentData);
                        HHD(polyS.MRB, polyS.m_fill, false, clipRect);
                        if (originalHighlightValue)
                            HHD(polyS.MRB, GS, false, clipRect);
                    }

                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref customSegmentData);


                    // HB gets back the highlight value read before drawing.
                    polyS.HB = originalHighlightValue;


                    object drawData = null;
                    if (dataMode == 0 && polyS.XB != null && polyS.XB.Count > 0 && polyS.XB[ystackInd].L.Count > 0)
                        drawData = polyS.XB[ystackInd].L[0];
                    else if (dataMode == 1 && polyS.YB != null)
                    {
                        drawData = polyS.YB;
                    }
                    if (drawData != null)
                    {
                        // The outline from XB (mode 0) or YB (mode 1) is drawn with antialiasing
                        // unless its line style sets None. The stencil is then disabled before the
                        // title work.
                        m_rd.EnableAntiAlias(!(polyS.m_lineStyle.m_enumAntiAliasing == LineAntialias.None));
                        m_rd.DrawWithDrawData(drawData);
                    }
                    m_rd.DisableStencil();

                    if (polyS.NRB && polyS.m_title.m_bVisible)
                    {
                        bool bPolyAutoplacement = polyS.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
                        Arction.Wpf.SemibindableCharting.Titles.PolygonSeriesTitle polyTitle = polyS.m_title;

                        Alignment vAlign = Alignment.Center;
                        Alignment hAlign = Alignment.Center;
                        PointFloat polyTitleLoc = new PointFloat(0.0f, 0.0f);

                        // An outer border moves Left, Right, Top and Bottom titles inward by the
                        // border width.
                        bool bOuterBorder = polyTitle.m_border.m_style == BorderType.Outer;
                        float iOuterBorderSize = polyTitle.m_border.m_fWidth;
                        if (polyTitle.m_font.m_fontWinforms == null)
                        {
                            polyTitle.m_font.LSE();
                        }
                        System.Drawing.Font pFont = polyTitle.m_font.m_fontWinforms;
                        // Text size is measured only while XDB is empty and is cached there
                        // afterwards.
                        if (polyTitle.XDB == System.Drawing.RectangleF.Empty)
                            polyTitle.XDB = this.TV.Invoke(polyTitle.m_strTitleText, pFont);

                        // Determine X location
                        float titleX = 0, titleY = 0;

                        System.Drawing.RectangleF polyStackSegment = polyS.LRB[ystackInd];
                        if (dataMode == 1)
                            polyStackSegment = polyS.MRB;

                        // Every horizontal option leaves hAlign at Center, and CenterOfGravity
                        // takes its X from ORB.
                        if (polyS.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                        {
                            titleX = polyStackSegment.Left;
                            if (bOuterBorder)
                                titleX += iOuterBorderSize;
                        }
                        else if (polyS.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                        {
                            titleX = polyStackSegment.Left + polyStackSegment.Width;
                            if (bOuterBorder)
                                titleX -= iOuterBorderSize;
                        }
                        else if (polyS.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                        {
                            titleX = polyStackSegment.Left + polyStackSegment.Width / 2;
                            hAlign = Alignment.Center;
                        }
                        else if (polyS.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                        {
                            titleX = polyS.ORB.X;
                            hAlign = Alignment.Center;
                        }

                        // Determine Y location
                        if (polyS.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                        {
                            // Top anchors the text with vAlign Far. When segment limiting is on
                            // and the title would sit above rTop, it moves to rTop plus half the
                            // text height. With rTop 100 and text height 20, titleY becomes 110.
                            titleY = polyStackSegment.Top;
                            if (bOuterBorder)
                                titleY += iOuterBorderSize;

                            if (polyS.m_bLimitYToStackSegment && titleY < rTop)
                            {
                                titleY = rTop + polyTitle.XDB.Height / 2;
                            }

                            vAlign = Alignment.Far;
                        }
                        else if (polyS.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                        {
                            // Bottom mirrors Top: vAlign is Near, and the title is pulled up to
                            // half the text height above the segment end when limiting is on.
                            titleY = polyStackSegment.Top + polyStackSegment.Height;
                            if (bOuterBorder)
                                titleY -= iOuterBorderSize;
                            if (polyS.m_bLimitYToStackSegment && (rTop + rH) < titleY)
                            {
                                titleY = rTop + rH - polyTitle.XDB.Height / 2;
                            }

                            vAlign = Alignment.Near;
                        }
                        else if (polyS.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                        {
                            // Center is clamped at both ends so that the whole text height stays
                            // inside rTop..rTop+rH when limiting is on.
                            titleY = polyStackSegment.Top + polyStackSegment.Height / 2;
                            if (polyS.m_bLimitYToStackSegment)
                            {
                                float halfTextHeight = polyTitle.XDB.Height / 2;
                                if (titleY < rTop + halfTextHeight)
                                {
                                    titleY = rTop + halfTextHeight;
                                }
                                else if ((rTop + rH - halfTextHeight) < titleY)
                                {
                                    titleY = rTop + rH - halfTextHeight;
                                }
                            }
                            vAlign = Alignment.Center;
                        }
                        else if (polyS.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                        {
                            titleY = polyS.ORB.Y;
                            vAlign = Alignment.Center;
                        }

                        // The user offset is added after alignment and clamping, so the offset can
                        // still push the title outside the segment.
                        titleX += polyTitle.m_offset.m_iX;
                        titleY += polyTitle.m_offset.m_iY;
                        polyTitleLoc = new PointFloat(titleX, titleY);
                        // When LB is set, GID replaces the location and may change both alignments
                        // through the ref parameters.
                        if (polyTitle.LB) polyTitleLoc = GID(polyTitle, ref vAlign, ref hAlign);

                        Arction.RenderingDefinitions.BatchTextDrawItem item =
                            new BatchTextDrawItem(polyS, polyTitle, polyTitle.m_strTitleText,
                            new PointFloat(polyTitleLoc.X, polyTitleLoc.Y), pFont, polyTitle.m_color, hAlign,
                            vAlign, polyTitle.m_dAngle, ref polyTitle.XDB);

                        // QBD returns the final centre, and the draw rectangle is that centre
                        // minus half the cached text size, truncated to integers.
                        PointFloat calculatedTitlePositionWorldCoords = QBD(item, this.TV);
                        System.Drawing.RectangleF drawTextRect = new RectangleF(
                            calculatedTitlePositionWorldCoords.X - (polyTitle.XDB.Width / 2.0f),
                            calculatedTitlePositionWorldCoords.Y - (polyTitle.XDB.Height / 2.0f),
                            polyTitle.XDB.Width, polyTitle.XDB.Height);

                        polyTitle.m_rectDraw = new System.Drawing.Rectangle((int)drawTextRect.Left, (int)drawTextRect.Top,
                                                                    (int)drawTextRect.Width, (int)drawTextRect.Height);
                        polyTitle.WDB = polyTitle.m_rectDraw;

                        polyTitle.TQD();
                        // Auto-placed titles go to the label locator, and all other titles are
                        // queued in QCC, which the behind pass clears at its start.
                        if (bPolyAutoplacement && !polyTitle.LB)
                            m_viewXY.m_autoLabelLocator.JNE(new A.MK(item));
                        else
                            m_viewXY.QCC.Add(item);
                    }
                    else
                    {
                        // Clear the old title
                        m_viewXY.m_autoLabelLocator.OOE(polyS.m_title);
                    }
                }
                else
                {
                    // Clear the old title
                    m_viewXY.m_autoLabelLocator.OOE(polyS.m_title);
                }
            } // End of polyS loop

            // The antialias setting saved before the loop is restored after all series.
            m_rd.EnableAntiAlias(defaultAntialias);
        }

        /// <summary>
        /// Draws one queued polygon title. It clips to the series' Y segment when limiting is on,
        /// paints the title background and border, and adds shadow copies. It then batches them
        /// with the main item and passes the whole batch to the label locator.
        /// </summary>
        private void DrawPolygonSeriesTitle(System.Drawing.RectangleF originalClipRect, Arction.RenderingDefinitions.BatchTextDrawItem item)
        {
            // Capacity 9 fits the most shadow copies added below, eight, plus the main item.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> drawBufferBatchList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);
            Arction.Wpf.SemibindableCharting.SeriesXY.PolygonSeries polyS = item.m_objectRelated as Arction.Wpf.SemibindableCharting.SeriesXY.PolygonSeries;
            Arction.RenderingDefinitions.PointFloat polyTitleLoc = item.m_pnLocation;
            Arction.Wpf.SemibindableCharting.Titles.PolygonSeriesTitle polyTitle = polyS.m_title;
            Arction.RenderingDefinitions.Alignment vAlign = item.m_enumVerticalAlign;
            Arction.RenderingDefinitions.Alignment hAlign = item.m_enumHorizontalAlign;
            // The background box is the integer draw rectangle stored on the title when the item
            // was built.
            System.Drawing.RectangleF polyStackSegment = polyTitle.m_rectDraw;

            // Store the current clip rectangle
            RectangleF previousClipRect = m_rd.GetClipRect();
            if (polyS.m_bLimitYToStackSegment)
            {
                RectangleF clipRect = new RectangleF();
                // If the series has no Y axis, the clip falls back to the area from the top margin
                // to JS minus the bottom margin.
                float rTop = this.m_viewXY.m_iMarginTop, rH = this.JS - rTop - this.m_viewXY.m_iMarginBottom;
                if (polyS.NB != null)
                    polyS.NB.GetGraphSegmentTopAndHeight(out rTop, out rH);
                clipRect.X = originalClipRect.X;
                clipRect.Y = rTop;
                clipRect.Width = originalClipRect.Width;
                clipRect.Height = rH;
                m_rd.SetClipRect(clipRect);
            }
            else
            {
                m_rd.SetClipRect(originalClipRect);
            }

            PointFloat normPos = new PointFloat(0.5f, 0.5f);

            // IHD paints the title fill and border around the stored rectangle, using a normalized
            // centre of 0.5, 0.5, at the title angle.
            IHD(polyStackSegment, normPos, polyTitle.m_fill, false, originalClipRect,
                polyTitle.m_dAngle, polyTitle.m_border.m_style,
                polyTitle.m_border.m_fWidth, polyTitle.m_border.m_color1, polyTitle.m_border.m_color2, false);

            if (polyTitle.m_font.m_fontWinforms == null)
            {
                polyTitle.m_font.LSE();
            }

            System.Drawing.Font polyTxtFont = polyTitle.m_font.m_fontWinforms;

            // DropShadow adds a single copy shifted by the shadow offset, and HighContrast adds
            // eight copies in the contrast colour.
            if (polyTitle.m_shadow.m_style == TextShadowStyle.DropShadow)
            {
                Arction.RenderingDefinitions.PointFloat posShadow = new PointFloat(polyTitleLoc.X + polyTitle.m_shadow.m_offset.m_iX, polyTitleLoc.Y + polyTitle.m_shadow.m_offset.m_iY);
                System.Drawing.RectangleF r;
                r = new RectangleF();
                drawBufferBatchList.Add(new BatchTextDrawItem(polyS, polyTitle, polyTitle.m_strTitleText, posShadow, polyTxtFont, polyTitle.m_shadow.m_color, hAlign, vAlign, polyTitle.m_dAngle, ref r));
            }
            else if (polyTitle.m_shadow.m_style == TextShadowStyle.HighContrast)
            {
                System.Drawing.RectangleF r;
                r = new RectangleF();

                // Read in pairs, the two arrays give the eight one-pixel neighbours around the
                // text: (1,-1), (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1) and (0,-1).
                int[] degSpots = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                int[] degSpotsY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

                for (int i = 0; i < 8; i++)
                {
                    PointFloat posShadow = new PointFloat(polyTitleLoc.X + degSpots[i], polyTitleLoc.Y + degSpotsY[i]);
                    drawBufferBatchList.Add(new BatchTextDrawItem(polyS, polyTitle, polyTitle.m_strTitleText, posShadow, polyTxtFont, polyTitle.m_shadow.m_contrastColor, hAlign, vAlign, polyTitle.m_dAngle, ref r));
                }
            }

            // Use the highlight color when the mouse is over the title
            if (m_viewXY.VUB.Item == (object)polyTitle && polyTitle.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = MHD(polyTitle);

            // The main item is added after all shadow copies, with its colour already switched to
            // the highlight colour when the mouse is over this title.
            drawBufferBatchList.Add(item);
            m_rd.DrawRotatedStringBatch(drawBufferBatchList, false);




            // The clip is restored only when it was narrowed. Otherwise the original clip set
            // above stays active.
            if (polyS.m_bLimitYToStackSegment)
            {
                m_rd.SetClipRect(previousClipRect);
            }

            // KNE receives the full batch, shadow copies included.
            m_viewXY.m_autoLabelLocator.KNE(drawBufferBatchList);
        }
        #endregion
    }



}
