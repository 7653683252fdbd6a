/*
 * Partial methods of the chart control that run during an XY view's render pass. ApplyAspectRatio
 * rewrites the ranges of one X axis and one Y axis around their centres so that they follow the
 * graph's pixel proportions. UpdateTileLayers gives each visible map tile layer the current axis
 * ranges and pixel size, DrawTileLayers draws the layers for one draw order, and
 * UpdateMapAttribution builds the attribution annotation in PZ and fills OAB with link targets
 * that the click handler opens. DrawPolygonSeries draws the fills, borders and titles of polygon
 * series per X axis and draw phase, and queues each title either in MCC or with the auto label
 * locator. DrawPolygonTitle later draws one queued title together with its shadow copies.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.Maps;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.Views;
    using Arction.Wpf.Charting.Views.ViewXY;

    /// <summary>
    /// Graphically draws data onto display.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable
    {
        #region Methods
        /// <summary>
        /// Process Y axis auto placement.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="layout"></param>
        /// <param name="placeOpposite"></param>
        private void ApplyYAxisAutoPlacement(Axes.AxisY axis, AxisLayout layout, bool placeOpposite)
        {
            // Center is kept only if auto placement is off and the axis has no major tick style to
            // read an alignment from.
            Alignment align = Alignment.Center;

            // This flag also gates the title step below, so titles are aligned only when an
            // alignment was really set or read.
            bool boMajorTickStyleNotNull = axis.m_majorTickStyle != null;

            // With auto placement on, the side comes from placeOpposite alone: the cast values 3
            // and 1 are used for the opposite and the normal side, and the same value goes to both
            // tick styles and to the axis alignment.
            if (layout.m_YAxisAutoPlacement != YAxisAutoPlacement.None)
            {
                align = placeOpposite ? (Alignment)3 : (Alignment)1;

                if (boMajorTickStyleNotNull)
                {
                    axis.m_majorTickStyle.m_enumAlignment = align;
                }

                if (axis.m_minorTickStyle != null)
                {
                    axis.m_minorTickStyle.m_enumAlignment = align;
                }

                // The axis position in percent is 100 times one minus the fraction that
                // ExtensionsClass.GC returns for the alignment, so a fraction of 0 places the axis
                // at 100 and a fraction of 1 places it at 0.
                axis.m_dPositionInPercents = (1.0 - ExtensionsClass.GC(align)) * 100;
                axis.m_enumAlignment = (AlignmentHorizontal)align;

                // Forces the title step to run after auto placement, even when the axis has no
                // major tick style.
                boMajorTickStyleNotNull = true;
            }
            else
            {
                // With auto placement off, the major tick style's alignment is the source for the
                // title alignment, so titles follow ticks that were placed by hand.
                if (boMajorTickStyleNotNull)
                {
                    align = axis.m_majorTickStyle.m_enumAlignment;
                }
            }

            // Title and units are realigned only if YAxisTitleAutoplacement is on as well; each is
            // converted with ExtensionsClass.IC and skipped when null.
            if (boMajorTickStyleNotNull)
            {
                if (layout.m_bYAxisTitleAutoplacement)
                {
                    if (axis.m_title != null)
                    {
                        axis.m_title.m_enumHorizAlign = ExtensionsClass.IC(align);
                    }

                    if (axis.m_units != null)
                    {
                        axis.m_units.m_enumHorizAlign = ExtensionsClass.IC(align);
                    }
                }
            }
        }


        /// <summary>
        /// Checks the validity of a segment index and returns it.
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static int ClampSegmentIndex(AxisLayout layout, int index)
        {
            // Clamps the index into [0, Count-1]. With 3 segments, 5 becomes 2 and -2 becomes 0.
            // With an empty list, the first step gives -1 and the second gives 0, so callers still
            // need a non-empty list before they index with the result.
            if (layout.m_listYAxisSegments.Count <= index)
            {
                index = layout.m_listYAxisSegments.Count - 1;
            }

            // Runs after the upper clamp so that the empty-list case still ends at 0 and not at
            // -1.
            if (index < 0)
            {
                index = 0;
            }

            return index;
        }
        #endregion

        #region AspectRatio

        /// <summary>
        /// Returns true only when ELC reports a change through its ref flag for an axis whose range
        /// was rewritten; every early exit returns false and leaves both axes as they are.
        /// </summary>
        private bool ApplyAspectRatio()
        {
            // The aspect ratio settings are read through LocalZoomPanOptions, but the null check
            // is on m_zoomPanOptions, so both have to be present.
            if ((m_viewXY == null) || (m_viewXY.m_zoomPanOptions == null) || (m_viewXY.LocalZoomPanOptions.m_aspectRatio == null))
            {
                return false;
            }

            var axRatio = m_viewXY.LocalZoomPanOptions.m_aspectRatio;
            // Both axis indexes must be valid for their lists, and a null list counts as empty, so
            // any index fails against it.
            if ((axRatio.m_aspectRatio == ViewAspectRatio.Off) || (axRatio.m_iXAxisIndex < 0) || (((m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0) <= axRatio.m_iXAxisIndex) || (axRatio.m_iYAxisIndex < 0) || (((m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.Count : 0) <= axRatio.m_iYAxisIndex))
            {
                return false;
            }

            AxisX boL = m_viewXY.m_listXAxes[axRatio.m_iXAxisIndex];
            Axes.AxisY axL = m_viewXY.m_listYAxes[axRatio.m_iYAxisIndex];
            double dDL = (axL.m_dMaximum + axL.m_dMinimum) / 2;
            // Pixel width over pixel height of the graph area, with the margins and 2 pixels
            // removed from each. Example: KS 800 with margins 50 and 50 and JS 600 with margins 30
            // and 30 gives 698 / 538, about 1.297.
            double dRL = ((double)KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - 2) / ((double)JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - 2);

            ViewAspectRatio eRL = axRatio.m_aspectRatio;
            // Manual mode scales the pixel ratio by the user's width to height factor, so a factor
            // of 2 with a pixel ratio of 1.3 gives 2.6. Other modes keep the plain pixel ratio.
            if (eRL == ViewAspectRatio.Manual)
            {
                dRL = axRatio.m_dManualAspectRatioWH * dRL;
            }
            else if (eRL == ViewAspectRatio.AutoLatitude)
            {
                // AutoLatitude passes the ratio and the Y axis centre (dDL) to Map.JND.
                dRL = Maps.Map.JND(dRL, dDL);
            }

            double dPL = boL.m_dMaximum - boL.m_dMinimum;
            double dIL = axL.m_dMaximum - axL.m_dMinimum;
            double dZL = (boL.m_dMaximum + boL.m_dMinimum) / 2;

            var map = m_viewXY.m_map;
            // boRL is true only for a map that is switched on and has TCB set; TCB is cleared
            // below after one use.
            bool boRL = (map != null) && (map.m_mapType != Map.MapType.Off) && (map.TCB);

            double dWidthL = dPL;
            double dHeightL = dIL;


            // In this branch the ranges change only when a map exists. With TCB set they stay as
            // they are. Otherwise a narrow graph (ratio below 1) stretches the Y range to X range
            // / ratio, and a wide one stretches the X range to Y range * ratio, so the range that
            // is stretched grows and never shrinks.
            if ((m_viewXY.ZoomPanState == View2D.IK.K) || (axL.SH == AxisXYBase.ab.C || boRL))
            {
                if (map != null)
                {
                    if (boRL)
                    {
                        dWidthL = dPL;
                        dHeightL = dIL;
                        map.TCB = false;
                    }
                    else if (dRL < 1.0)
                    {
                        dHeightL = dPL / dRL;
                    }
                    else
                    {
                        dWidthL = dIL * dRL;
                    }
                }
            }
            else if (System.Math.Abs(QS - MS) < System.Math.Abs(RS - LS))
            {
                // This branch stretches the Y range when the absolute difference QS-MS is smaller
                // than RS-LS. Example: X 0..100 and Y 0..50 with ratio 1.3 give a new Y height of
                // about 76.9, so Y becomes about -13.46..63.46 around its centre 25.
                dHeightL = dPL / dRL;
            }
            else
            {
                // Otherwise the X range is rebuilt from the Y range. With the same numbers the
                // width is 50 * 1.3 = 65, so X becomes 17.5..82.5 around its centre 50.
                dWidthL = dIL * dRL;
            }

            // KS and JS are stored in QS and RS after the branch so that the next call compares
            // against these values.
            QS = KS;
            RS = JS;

            // Each axis is rewritten symmetrically around its old centre, and only if a limit
            // differs exactly from the new value, so a repeated call with the same size leaves the
            // axes alone.
            bool boXChanged = (boL.m_dMaximum != (dZL + (dWidthL / 2))) | (boL.m_dMinimum != (dZL - (dWidthL / 2)));
            bool boYChanged = (axL.m_dMaximum != (dDL + (dHeightL / 2))) | (axL.m_dMinimum != (dDL - (dHeightL / 2)));

            // GEC is called on the axis before its limits are overwritten, and ELC only after both
            // limits have been written.
            if (boXChanged)
            {
                boL.GEC();
                boL.m_dMaximum = dZL + (dWidthL / 2);
                boL.m_dMinimum = dZL - (dWidthL / 2);
            }

            if (boYChanged)
            {
                axL.GEC();
                axL.m_dMaximum = dDL + (dHeightL / 2);
                axL.m_dMinimum = dDL - (dHeightL / 2);
            }

            // The two result flags are separate so that both axes get their ELC call before the
            // results are combined.
            bool boTL = false;
            if (boXChanged)
            {
                boL.ELC(ref boTL);
            }

            bool boYResult = false;
            if (boYChanged)
            {
                axL.ELC(ref boYResult);
            }

            return boTL || boYResult;
        }
        #endregion

        #region OpenStreetMap


        /// <summary>
        /// Update the dimensions of all visible tile layers.
        /// Values attached to both X and Y axes are needed.
        /// </summary>
        private void UpdateTileLayers()
        {
            // With no view or no map, the method does nothing; tile layers keep their previous
            // dimensions.
            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                var map = m_viewXY.m_map;

                // Resolve the map axes if they are not assigned yet.
                AxisX xAxis = map.CF;
                Axes.AxisY yAxis = map.DF;
                // An index outside the axis list leaves the map axis null, and the update below is
                // then skipped.
                if (xAxis == null && m_viewXY.m_listXAxes != null && 0 <= map.m_iXAxisIndex && map.m_iXAxisIndex < m_viewXY.m_listXAxes.Count)
                {
                    xAxis = map.CF = m_viewXY.m_listXAxes[map.m_iXAxisIndex];
                }
                if (yAxis == null && m_viewXY.m_listYAxes != null && 0 <= map.m_iYAxisIndex && map.m_iYAxisIndex < m_viewXY.m_listYAxes.Count)
                {
                    yAxis = map.DF = m_viewXY.m_listYAxes[map.m_iYAxisIndex];
                }

                // Update if the map axes are available.
                if (xAxis != null && yAxis != null)
                {
                    // Unlike ApplyAspectRatio, these pixel sizes subtract only the margins and not
                    // the extra 2 pixels.
                    var pixelWidth = this.KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                    var pixelHeight = this.JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
                    var xAxisRange = xAxis.m_dMaximum - xAxis.m_dMinimum;
                    var yAxisRange = yAxis.m_dMaximum - yAxis.m_dMinimum;

                    double yAxisTop = yAxis.m_dMaximum;
                    double xAxisLeft = xAxis.m_dMinimum;
                    // Each visible layer gets the same values: the top of the Y range, the left of
                    // the X range, both ranges and the pixel size. Hidden layers keep their old
                    // dimensions.
                    foreach (TileLayer tileLayer in map.m_listTileLayers)
                    {
                        if (tileLayer.m_bVisible)
                        {
                            tileLayer.XPD(yAxisTop, xAxisLeft, yAxisRange, xAxisRange, pixelWidth, pixelHeight);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the tile layers onto the chart
        /// </summary>
        /// <param name="drawOrder"></param>
        private void DrawTileLayers(bool drawOrder)
        {
            // Nothing is drawn and no renderer state is touched unless the map has at least one
            // tile layer.
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
            {
                TextureAddress addressU = TextureAddress.Wrap;
                TextureAddress addressV = TextureAddress.Wrap;
                // The address modes are read only if the renderer supports it; the restore at the
                // end depends on this flag.
                bool boHasOriginal = false;

                if (m_rd.SupportGettingSamplerState())
                {
                    addressU = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressU);
                    addressV = (TextureAddress)m_rd.GetSamplerState(0, SamplerState.AddressV);
                    boHasOriginal = true;
                }
                // Both texture address modes are set to Clamp for sampler 0 while the tiles are
                // drawn.
                m_rd.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
                m_rd.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);

                // Tiles are clipped to the rectangle that m_viewXY.XCC provides, and this clip is
                // not reset at the end of the method.
                m_rd.SetClipRect(m_viewXY.XCC);

                //AlphaLevel support for TileLayers
                m_rd.CurrentEffectSet(m_rd.LoadEffect((EffectFlags)8, null));
                m_rd.CurrentEffectSetTechnique("Ultimate");

                foreach (TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers)
                {
                    // Each call draws only the layers whose AboveVectorMap flag equals drawOrder,
                    // so drawing every layer takes one call for each value. Layers also have to
                    // pass PQD.
                    if (tileLayer.m_bVisible && (tileLayer.m_bAboveVectorMap == drawOrder))
                    {
                        if (tileLayer.PQD())
                        {
                            // A layer below full alpha is drawn inside an effect pass with
                            // FilteredAlpha set to alpha / 255, so an alpha of 128 gives about
                            // 0.502. Opaque layers skip the effect calls.
                            bool boRenderingTransparent = (tileLayer.m_byAlphaLevel < 255);
                            if (boRenderingTransparent)
                            {
                                m_rd.CurrentEffectBegin();
                                m_rd.CurrentEffectSetValue("FilteredAlpha", tileLayer.m_byAlphaLevel / (float)255);
                                m_rd.CurrentEffectCommitChanges();
                                m_rd.CurrentEffectBeginPass(0);
                            }
                            tileLayer.FFC(true);

                            if (boRenderingTransparent)
                            {
                                m_rd.CurrentEffectEndPass();
                                m_rd.CurrentEffectEnd();
                            }
                        }
                    }
                }

                // Without a readable original state, the sampler stays at Clamp after this method.
                if (boHasOriginal)
                {
                    m_rd.SetSamplerState(0, SamplerState.AddressU, addressU);
                    m_rd.SetSamplerState(0, SamplerState.AddressV, addressV);
                }
            }
        }

        /// <summary>
        /// Makes no change unless at least one visible layer that passes PQD is a satellite or
        /// street layer. In that case it rewrites the text, link list, style, size and position of
        /// PZ.
        /// </summary>
        private void UpdateMapAttribution()
        {
            bool hasSat = false;
            bool hasMap = false;
            // The layer list is not null-checked here.
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
            {
                foreach (var layer in this.m_viewXY.m_map.m_listTileLayers)
                {
                    // Only layers that are visible and pass PQD count toward the attribution.
                    // Layer types other than Satellite and Street are ignored.
                    if (layer.m_bVisible && layer.PQD())
                    {
                        if (layer.m_layerType == TileLayer.LayerType.Satellite)
                            hasSat = true;
                        else if (layer.m_layerType == TileLayer.LayerType.Street)
                            hasMap = true;
                    }
                }

                // Without a satellite or street layer, PZ and OAB are left exactly as they were.
                if (hasSat || hasMap)
                {
                    var strMapText = "";

                    var mapLicense = m_viewXY.m_map.EOD();

                    // Three text prefixes are used: one for satellite only, one for street and
                    // satellite together, and one for street only. Each is followed by Item1 of
                    // the tuple from EOD.
                    if ((hasSat == true) && (hasMap == false))
                        strMapText = global::A.DM.C(28146) + mapLicense.Item1;

                    if (hasMap)
                    {
                        if (hasSat)
                            strMapText = global::A.DM.C(28177) + mapLicense.Item1;
                        else
                            strMapText = global::A.DM.C(28222) + mapLicense.Item1;
                    }


                    // OAB is rebuilt on every update from Item3 split on newline characters, so
                    // the click handler always opens the current set. An empty Item3 leaves OAB
                    // empty.
                    OAB.Clear();
                    if (!string.IsNullOrEmpty(mapLicense.Item3))
                        OAB.AddRange(mapLicense.Item3.Split('\n'));

                    PZ.m_strText = strMapText;
                    // The one-time style setup runs only while F or H of PZ is null. It disposes
                    // the old font before replacing it, turns off mouse movement and interaction,
                    // hides the fill, border and arrow, and attaches PZ to the view with TDC.
                    if (PZ.F == null || PZ.H == null)
                    {
                        if (PZ.m_textStyle.m_font != null)
                            PZ.m_textStyle.m_font.Dispose();
                        PZ.m_textStyle.m_font = global::A.UB.C(global::A.TB.YB);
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
                        PZ.TDC(m_viewXY);
                    }

                    // PNE is called when the font has no Winforms form yet, because the text
                    // measurement below needs it.
                    if (PZ.m_textStyle.m_font.m_fontWinforms == null)
                    {
                        PZ.m_textStyle.m_font.PNE();
                    }
                    // The measured text size gets 5 pixels of padding in each direction for the
                    // annotation box.
                    var size = TV.Invoke(PZ.m_strText, PZ.m_textStyle.m_font.m_fontWinforms);
                    PZ.m_sizeScreenCoords = new SizeFloatXY(PZ, size.Width + 5, size.Height + 5);
                    // The location is the box centre, pinned 5 pixels inside the bottom-right
                    // corner of the graph area. Example: KS 800, right margin 20 and a measured
                    // width of 95 give a box width of 100 and fX = 800 - 20 - 50 - 5 = 725. fY
                    // uses the unpadded height.
                    float fX = this.KS - m_viewXY.m_iMarginRight - (PZ.m_sizeScreenCoords.m_fWidth / 2) - 5;
                    float fY = this.JS - m_viewXY.m_iMarginBottom - (size.Height / 2) - 5;
                    PZ.m_pnLocationScreenCoords = new PointFloatXY(PZ, fX, fY);
                    PZ.UC[0] = true;
                    // UC[0] is set to true before JHD is called with PZ.MB's minimum and maximum,
                    // 0 and 1, and an empty rectangle.
                    JHD(PZ.MB.m_dMinimum, PZ.MB.m_dMaximum, 0, 1, System.Drawing.Rectangle.Empty, PZ, null);
                }
            }
        }
        #endregion

        #region Hyperlink

        /// <summary>
        /// Every click opens each non-empty target in OAB in turn, so several attribution links
        /// start several shell processes.
        /// </summary>
        internal void m_annotationMapPowered_MouseClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // OAB holds the lines last set by UpdateMapAttribution. Empty lines, such as one left
            // by a trailing newline, are skipped.
            foreach (var info in OAB)
            {
                if (!string.IsNullOrEmpty(info))
                    OpenHyperlink(info);
            }
        }

        /// <summary>
        /// Opens the given target with the shell and reports a failure in a message box.
        /// </summary>
        /// <param name="target"></param>
        private static void OpenHyperlink(string target)
        {
            // Process.Start hands the target to the operating system shell. An error is caught
            // here and never reaches the click handler.
            try
            {
                System.Diagnostics.Process.Start(target);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // Win32Exception is caught before the general handler. Only the one error code
                // tested here produces a message box; other Win32 codes are dropped silently.
                if (noBrowser.ErrorCode == -2147467259)
                    System.Windows.Forms.MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                // Any other exception is reported only by its message in a Windows Forms message
                // box.
                System.Windows.Forms.MessageBox.Show(other.Message);
            }
        }
        #endregion

        #region Polygon series
        /// <summary>
        /// Draws the polygon series assigned to the given X axis.
        /// </summary>
        /// <param name="asX"></param>
        /// <param name="drawPhase"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="drawMode"></param>
        /// <param name="area"></param>
        /// <param name="forceUpdate"></param>
        private void DrawPolygonSeries(Axes.AxisX asX, global::A.BC drawPhase, double value1, double value2, int drawMode, RectangleF area, bool forceUpdate)
        {
            // The default phase is the first pass for an X axis, so it empties the MCC title cache
            // before any titles are added again. Later phases add to the same cache.
            if (drawPhase == default(global::A.BC))
            {
                m_viewXY.MCC.Clear();
            }

            // Even with no polygon series, the default phase has already cleared MCC; the clip and
            // antialias state are not touched.
            int polygonSeriesCount = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;
            if (polygonSeriesCount < 1)
            {
                return;
            }

            // clipBackup is a copy of the area, so every series starts from the full area no
            // matter how an earlier series narrowed its clip.
            m_rd.SetClipRect(area);
            bool antialiasingEnabled = m_rd.AntiAliasActive();
            RectangleF clipBackup = new RectangleF(area.Location, area.Size);

            // Without an axis layout, the layout counts as Layered, which turns off clipping to a
            // segment.
            YAxesLayout LayoutType = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                LayoutType = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            for (int index = 0; index < polygonSeriesCount; index++)
            {
                var polygonSeries = m_viewXY.m_listPolygonSeries[index];

                // Series with CJB equal to 0 or with a negative axis index are skipped without
                // releasing their label cache.
                if (polygonSeries.CJB == 0 || (polygonSeries.m_iAssignXAxisIndex < 0) || polygonSeries.m_iAssignYAxisIndex < 0)
                {
                    continue;
                }

                // TDC attaches the series to the view whenever GTD reports that it is not yet
                // attached.
                if (!polygonSeries.GTD(m_viewXY))
                {
                    polygonSeries.TDC(m_viewXY);
                }

                // DNE and ENE must both accept the series; if either fails, the whole draw aborts
                // with an invalid axis index ChartException.
                if (!m_viewXY.DNE(polygonSeries))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "QmD (M" + "ess" + "age)", false);
                }

                if (!m_viewXY.ENE(polygonSeries))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "QmD (M" + "ess" + "age)", false);
                }

                // A series whose MB or NB is null is skipped.
                if (polygonSeries.MB == null || polygonSeries.NB == null)
                {
                    continue;
                }

                // Series marked Behind are drawn only in the default phase and all other series
                // only in later phases, so each series is drawn in exactly one phase.
                if (drawPhase == default(global::A.BC))
                {
                    if (false == polygonSeries.m_bBehind)
                    {
                        continue;
                    }
                }
                else
                {
                    if (polygonSeries.m_bBehind)
                    {
                        continue;
                    }
                }

                // A hidden series also releases its title from the auto label locator so that an
                // old label is not drawn again.
                if (!polygonSeries.m_bVisible)
                {
                    m_viewXY.m_autoLabelLocator.YJE(polygonSeries.m_title);
                    continue;
                }

                // ITD reports through vrtLimited. A series is drawn only when that flag is false
                // and its MB is the X axis being drawn.
                bool vrtLimited = false;
                polygonSeries.ITD(ref vrtLimited);
                if (polygonSeries.MB == asX && !vrtLimited)
                {
                    Axes.AxisY axisY = polygonSeries.NB;
                    RectangleF clipArea = clipBackup;
                    float segmentTop, segmentHeight;
                    axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                    // In Stacked or Segmented layouts, a series that is limited to its stack
                    // segment is clipped to that segment's band, intersected with the original
                    // area so that it never goes outside it.
                    if (polygonSeries.m_bLimitYToStackSegment)
                    {
                        if (LayoutType == YAxesLayout.Stacked || LayoutType == YAxesLayout.Segmented)
                        {
                            clipArea = new RectangleF(clipBackup.Left, segmentTop, clipBackup.Width, segmentHeight);
                            clipArea.Intersect(clipBackup);
                        }
                    }
                    m_rd.SetClipRect(clipArea);
                    // Antialiasing is set per series here; the value from before the loop is
                    // restored only after every series is done.
                    m_rd.EnableAntiAlias(polygonSeries.m_bAntialias);

                    bool highlightedPoly = false;
                    // Blink highlight sets the shared GS colour to YR, increments IS and marks the
                    // series as highlightedPoly, which forces DGC below. Simple highlight uses the
                    // series' own highlight colour and does not force DGC.
                    if (polygonSeries.IsHighlighted())
                    {
                        if (polygonSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            //blink
                            polygonSeries.HB = true;
                            GS.m_color = YR;
                            IS++;
                            highlightedPoly = true;
                        }
                        else
                        {
                            //simple highlight
                            polygonSeries.HB = true;
                            GS.m_color = polygonSeries.m_colorSimpleHighlight;
                        }
                    }
                    else
                    {
                        polygonSeries.HB = false;
                    }

                    // DGC runs when the series is blinking, K is set, its X axis scrolls, or the
                    // data for the current draw mode is missing: an empty BC in mode 0 or a null
                    // CC in mode 1.
                    bool ignoreLimits = highlightedPoly || polygonSeries.K || (polygonSeries.MB.m_enumScrollMode != XAxisScrollMode.None) ||
                                  ((drawMode == 0 && polygonSeries.BC.Count < 1) || (drawMode == 1 && polygonSeries.CC == null));

                    if (!ignoreLimits)
                    {
                        // In mode 0, a forced update with an X axis TK of zero or more also
                        // triggers DGC.
                        if (forceUpdate && drawMode == 0 && 0 <= asX.TK)
                        {
                            ignoreLimits = true;
                        }
                    }

                    if (ignoreLimits)
                    {
                        polygonSeries.DGC(segmentTop, segmentHeight, value1, value2, drawMode, clipArea);
                    }

                    // Without LRB, the series draws nothing this pass and its title is released in
                    // the final else.
                    if (polygonSeries.LRB)
                    {
                        // polFigureIndex selects the entry in BC, HRB, XB and JRB. A negative
                        // value skips the mode 0 fill, the border and the mode 0 title rectangle.
                        int polFigureIndex = polygonSeries.MGC();

                        // The stencil is cleared for each series so that shapes from an earlier
                        // series cannot leak into this one.
                        m_rd.ClearStencil(SU, 0);

                        bool highlighted = polygonSeries.IsHighlighted();

                        Arction.RenderingEngine.DrawData objThresholdHolder = null;
                        // VDD builds threshold data only when ZKB is set. The data is cleared from
                        // the stencil before the fill and disposed after it.
                        if (polygonSeries.ZKB != null)
                        {
                            objThresholdHolder = VDD(
                                polygonSeries,
                                value1,
                                value2,
                                segmentTop,
                                segmentHeight);
                        }
                        // In mode 0, the shape and HRB data for the chosen figure are written into
                        // the stencil, then AFD fills the JRB rectangle. Each list is checked for
                        // being non-empty before use.
                        if (drawMode == 0)
                        {
                            if (0 <= polFigureIndex)
                            {
                                if (polygonSeries.BC != null && polygonSeries.BC.Count > 0)
                                {
                                    if (polygonSeries.BC[polFigureIndex].L.Count > 0)
                                        m_rd.DrawDataAsStencil(polygonSeries.BC[polFigureIndex].L[0]);
                                }
                                if (polygonSeries.HRB != null && polygonSeries.HRB.Count > 0)
                                {
                                    if (polygonSeries.HRB[polFigureIndex].L.Count > 0)
                                        m_rd.DrawDataAsStencil(polygonSeries.HRB[polFigureIndex].L[0]);
                                }

                                // The threshold data is cleared from the stencil after the shape
                                // has been written and before the fill, so the fill sees the shape
                                // minus this data.
                                if (objThresholdHolder != null)
                                    m_rd.ClearDataFromStencil(objThresholdHolder);
                                // The normal fill is drawn first and the highlight fill in GS
                                // second, so the highlight colour is on top.
                                AFD(polygonSeries.JRB[polFigureIndex], polygonSeries.m_fill, false, clipArea);
                                if (highlighted)
                                {
                                    // Draw highlight fill
                                    AFD(polygonSeries.JRB[polFigureIndex], GS, false, clipArea);
                                }
                            }
                        }
                        else
                        {
                            // Mode 1 uses the single CC and IRB data and fills the KRB rectangle;
                            // nothing is drawn when CC is null.
                            if (polygonSeries.CC != null)
                            {
                                m_rd.DrawDataAsStencil(polygonSeries.CC);
                                m_rd.DrawDataAsStencil(polygonSeries.IRB);
                                if (objThresholdHolder != null)
                                    m_rd.ClearDataFromStencil(objThresholdHolder);
                                AFD(polygonSeries.KRB, polygonSeries.m_fill, false, clipArea);
                                if (highlighted)
                                {
                                    // Draw highlight fill
                                    AFD(polygonSeries.KRB, GS, false, clipArea);
                                }
                            }
                        }
                        // The threshold data belongs to this call and is disposed on every path
                        // before the border is drawn.
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref objThresholdHolder);

                        // Draw border
                        polygonSeries.HB = highlighted;
                        Arction.RenderingEngine.DrawData objBorderDrawData = null;
                        // The border is drawn from XB for the figure in mode 0 and from YB in mode
                        // 1. It is drawn after the fill so that it sits on top; when no data
                        // exists, no border is drawn.
                        if ((drawMode == 0) && 0 <= polFigureIndex && polygonSeries.XB != null && polygonSeries.XB.Count > 0 && polygonSeries.XB[polFigureIndex].L.Count > 0)
                        {
                            objBorderDrawData = polygonSeries.XB[polFigureIndex].L[0];
                        }
                        else if ((drawMode == 1) && polygonSeries.YB != null)
                        {
                            objBorderDrawData = polygonSeries.YB;
                        }

                        if (objBorderDrawData != null)
                        {
                            // The border's antialiasing follows its line style and not the series'
                            // Antialias flag.
                            m_rd.EnableAntiAlias(!(polygonSeries.m_lineStyle.m_enumAntiAliasing == LineAntialias.None));
                            m_rd.DrawWithDrawData(objBorderDrawData);
                        }
                        // The stencil is disabled before the title step so that later drawing is
                        // not masked.
                        m_rd.DisableStencil();



                        // Title
                        if (polygonSeries.LRB)
                        {
                            if (polygonSeries.m_title.m_bVisible)
                            {
                                // Auto placement needs both the title's own flag and the locator's
                                // switch for series titles.
                                bool boAutoplacement = polygonSeries.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

                                Titles.PolygonSeriesTitle t = polygonSeries.m_title;
                                Alignment vertAlign = Alignment.Center;
                                Alignment horizAlign = Alignment.Center;
                                PointFloat titlePos = new PointFloat(0, 0);
                                bool borderStyle = polygonSeries.m_title.m_border.m_style == BorderType.Outer;
                                float borderWidth = polygonSeries.m_title.m_border.m_fWidth;
                                // PNE creates the Winforms font when it is missing, because
                                // measurement and the draw item need it.
                                if (t.m_font.m_fontWinforms == null)
                                {
                                    t.m_font.PNE();
                                }
                                System.Drawing.Font font = t.m_font.m_fontWinforms;
                                // measure title text size
                                if (t.XDB == RectangleF.Empty)
                                {
                                    // XDB is measured only while it is empty and then reused, so a
                                    // text change does not update the size here.
                                    t.XDB = TV.Invoke(t.m_strTitleText, font);
                                }

                                float titleX = 0;
                                float titleY = 0;

                                // The anchor rectangle is the figure's JRB rectangle in mode 0,
                                // KRB in mode 1, and empty otherwise. For an empty rectangle, the
                                // edge alignments give 0.
                                RectangleF editableArea = (drawMode == 0 && 0 <= polFigureIndex) ? polygonSeries.JRB[polFigureIndex] : RectangleF.Empty;
                                if (drawMode == 1)
                                {
                                    editableArea = polygonSeries.KRB;
                                }

                                // horiz
                                if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
                                {
                                    // A Left anchor sits on the left edge, pushed inward by the
                                    // border width for an Outer border, and pairs with Far
                                    // alignment; a Right anchor pairs with Near.
                                    titleX = editableArea.Left;
                                    if (borderStyle)
                                    {
                                        titleX += borderWidth;
                                    }
                                    horizAlign = Alignment.Far;
                                }
                                else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
                                {
                                    titleX = editableArea.Left + editableArea.Width;
                                    if (borderStyle)
                                    {
                                        titleX -= borderWidth;
                                    }
                                    horizAlign = Alignment.Near;
                                }
                                else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
                                {
                                    titleX = editableArea.Left + editableArea.Width / 2f;
                                    horizAlign = Alignment.Center;
                                }
                                else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
                                {
                                    // CenterOfGravity uses MRB directly and skips the border and
                                    // segment corrections.
                                    titleX = polygonSeries.MRB.X;
                                    horizAlign = Alignment.Center;
                                }

                                // vert
                                float halfHeight;
                                if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
                                {
                                    titleY = editableArea.Top;
                                    if (borderStyle)
                                    {
                                        titleY += borderWidth;
                                    }
                                    // With segment limiting, a top anchor above the segment moves
                                    // to half a title height below the segment top.
                                    if (polygonSeries.m_bLimitYToStackSegment)
                                    {
                                        // may not touch the top of draw area
                                        if (titleY < segmentTop)
                                        {
                                            titleY = segmentTop + polygonSeries.m_title.XDB.Height / 2;
                                        }
                                    }
                                    vertAlign = Alignment.Far;
                                }
                                else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
                                {
                                    titleY = editableArea.Top + editableArea.Height;
                                    if (borderStyle)
                                    {
                                        titleY -= borderWidth;
                                    }
                                    if (polygonSeries.m_bLimitYToStackSegment)
                                    {
                                        // may not touch the bottom of draw area
                                        if ((segmentTop + segmentHeight) < titleY)
                                        {
                                            titleY = segmentTop + segmentHeight - polygonSeries.m_title.XDB.Height / 2;
                                        }
                                    }
                                    vertAlign = Alignment.Near;
                                }
                                else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
                                {
                                    // A centred anchor is kept between the segment top plus half
                                    // the title height and the segment bottom minus it. Example:
                                    // top 100, height 200 and title height 20 give a range of 110
                                    // to 290.
                                    titleY = editableArea.Top + editableArea.Height / 2f;
                                    if (polygonSeries.m_bLimitYToStackSegment)
                                    {
                                        // must not touch the min max of draw area
                                        halfHeight = polygonSeries.m_title.XDB.Height / 2;
                                        if (titleY < segmentTop + halfHeight)
                                        {
                                            titleY = segmentTop + halfHeight;
                                        }
                                        else if (segmentTop + segmentHeight - halfHeight < titleY)
                                        {
                                            titleY = segmentTop + segmentHeight - halfHeight;
                                        }
                                    }
                                    vertAlign = Alignment.Center;
                                }
                                else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
                                {
                                    titleY = polygonSeries.MRB.Y;
                                    vertAlign = Alignment.Center;
                                }

                                // The user offset is added after the segment clamping, so a large
                                // offset can still move the title outside the segment.
                                titleX += polygonSeries.m_title.m_offset.m_iX;
                                titleY += polygonSeries.m_title.m_offset.m_iY;

                                //calculate final title draw position
                                titlePos = new PointFloat(titleX, titleY);


                                // When LB is set, ZFD supplies the position and may change both
                                // alignments, replacing the computed anchor.
                                if (polygonSeries.m_title.LB)
                                {
                                    titlePos = ZFD(polygonSeries.m_title, ref vertAlign, ref horizAlign);
                                }

                                BatchTextDrawItem polygonTitleDrawItem = new BatchTextDrawItem(
                                    polygonSeries,
                                    polygonSeries.m_title,
                                    polygonSeries.m_title.m_strTitleText,
                                    new Arction.RenderingDefinitions.PointFloat(titlePos.X, titlePos.Y),
                                    font,
                                    polygonSeries.m_title.m_color,
                                    horizAlign,
                                    vertAlign,
                                    polygonSeries.m_title.m_dAngle,
                                    ref polygonSeries.m_title.XDB);
                                // When drawing title, position is alignment point so we need to correct it...
                                var titlePoint = JZC(polygonTitleDrawItem, TV);
                                // JZC turns the alignment point into the title's centre; the draw
                                // rectangle is laid out around that centre with the XDB size.
                                float floatRenderingLeft = titlePoint.X - polygonSeries.m_title.XDB.Width / 2f;
                                float floatRenderingTop = titlePoint.Y - polygonSeries.m_title.XDB.Height / 2f;
                                RectangleF drawRect = new RectangleF(floatRenderingLeft, floatRenderingTop, polygonSeries.m_title.XDB.Width, polygonSeries.m_title.XDB.Height);
                                // m_rectDraw truncates the float rectangle to whole pixels and is
                                // also copied to WDB.
                                polygonSeries.m_title.m_rectDraw = new Rectangle((int)drawRect.Left, (int)drawRect.Top, (int)drawRect.Width, (int)drawRect.Height);
                                polygonSeries.m_title.WDB = polygonSeries.m_title.m_rectDraw;

                                // Auto placed titles go to the locator through TIE. All other
                                // titles, including those placed by ZFD, go to MCC in call order.
                                if (boAutoplacement && !polygonSeries.m_title.LB)
                                {
                                    // auto locating tries to locate label to optimal place
                                    m_viewXY.m_autoLabelLocator.TIE(new TitleToIntervalUnion(polygonTitleDrawItem));
                                }
                                else
                                {
                                    // simple cache pool
                                    m_viewXY.MCC.Add(polygonTitleDrawItem);
                                }
                            }
                            else
                            {
                                // free old label cache
                                m_viewXY.m_autoLabelLocator.YJE(polygonSeries.m_title);
                            }
                        }
                        else
                        {
                            // free old label cache
                            m_viewXY.m_autoLabelLocator.YJE(polygonSeries.m_title);
                        }

                    }
                    else
                    {
                        // free old label cache
                        m_viewXY.m_autoLabelLocator.YJE(polygonSeries.m_title);
                    }
                }
            }// for

            m_rd.EnableAntiAlias(antialiasingEnabled);
        }

        /// <summary>
        /// Draws the polygon title.
        /// </summary>
        /// <param name="clipArea"></param>
        /// <param name="titleItem"></param>
        private void DrawPolygonTitle(RectangleF clipArea, BatchTextDrawItem titleItem)
        {
            // The capacity of 9 fits the 8 high-contrast copies plus the title itself.
            List<BatchTextDrawItem> batchList = new List<BatchTextDrawItem>(9);

            // The draw item must come from a polygon series; its related object is cast without a
            // check.
            PolygonSeries series = titleItem.m_objectRelated as PolygonSeries;
            Arction.RenderingDefinitions.PointFloat location = titleItem.m_pnLocation;

            var title = series.m_title;
            Alignment verticalAlign = titleItem.m_enumVerticalAlign;
            Alignment horizontalAlign = titleItem.m_enumHorizontalAlign;

            RectangleF rectTitle = title.m_rectDraw;
            float locationX = location.X;
            float locationY = location.Y;

            // The previous clip is restored only on the segment-limited path; otherwise the clip
            // stays at clipArea afterwards.
            RectangleF previousClip = m_rd.GetClipRect();
            // set clip region to polygon title, if it is limited in stacked graph segment.
            if (series.m_bLimitYToStackSegment)
            {
                // When the series has no Y axis, the band falls back to the full height between
                // the top and bottom margins.
                float segmentTop = m_viewXY.m_iMarginTop;
                float segmentHeight = JS - segmentTop - m_viewXY.m_iMarginBottom;
                if (series.NB != null)
                {
                    series.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                }
                RectangleF segmentClip = new RectangleF(clipArea.X, segmentTop, clipArea.Width, segmentHeight);
                m_rd.SetClipRect(segmentClip);
            }
            else
            {
                m_rd.SetClipRect(clipArea);
            }

            // BFD draws the title background and border into m_rectDraw, the rectangle computed in
            // DrawPolygonSeries, before any text is drawn so that the text lands on top.
            BFD(
                rectTitle,
                new PointFloat(0.5f, 0.5f),
                title.m_fill,
                false,
                clipArea,
                title.m_dAngle,
                title.m_border.m_style,
                title.m_border.m_fWidth,
                title.m_border.m_color1,
                title.m_border.m_color2,
                false);
            if (title.m_font.m_fontWinforms == null)
            {
                title.m_font.PNE();
            }
            System.Drawing.Font font = title.m_font.m_fontWinforms;

            // A drop shadow adds one copy, moved by the shadow offset and drawn in the shadow
            // colour.
            if (title.m_shadow.m_style == TextShadowStyle.DropShadow)
            {
                Arction.RenderingDefinitions.PointFloat shadowOffset = new Arction.RenderingDefinitions.PointFloat(
                    locationX + title.m_shadow.m_offset.m_iX,
                    locationY + title.m_shadow.m_offset.m_iY);
                RectangleF rectStatic = new RectangleF();
                batchList.Add(new BatchTextDrawItem(
                    series,
                    title,
                    title.m_strTitleText,
                    shadowOffset,
                    font,
                    title.m_shadow.m_color,
                    horizontalAlign,
                    verticalAlign,
                    title.m_dAngle,
                    ref rectStatic));
            }
            else if (title.m_shadow.m_style == TextShadowStyle.HighContrast)
            {
                RectangleF rectContrast = new RectangleF();
                // Contrast style is a copy of the string in various directions.
                int[] offsetsX = { 1, 1, 1, 0, -1, -1, -1, 0 };
                int[] offsetsY = { -1, 0, 1, 1, 1, 0, -1, -1 };
                // High contrast adds 8 copies at the neighbouring pixels around the location,
                // clockwise from (+1, -1), in the contrast colour, which outlines the text.
                for (int index = 0; index < 8; index++)
                {
                    var contrastPoint = new Arction.RenderingDefinitions.PointFloat(locationX + offsetsX[index], locationY + offsetsY[index]);
                    batchList.Add(new BatchTextDrawItem(
                        series,
                        title,
                        title.m_strTitleText,
                        contrastPoint,
                        font,
                        title.m_shadow.m_contrastColor,
                        horizontalAlign,
                        verticalAlign,
                        title.m_dAngle,
                        ref rectContrast));
                }
            }

            // Highlight - PolygonTitle
            if (m_viewXY.RUB.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                // The highlight colour from FFD changes the queued item itself, so it stays on the
                // item after this draw.
                titleItem.m_color = FFD(title);
            }
            // Draw the actual label
            batchList.Add(titleItem);

            // The real text is added last, so in the batch it is drawn after and over its shadow
            // copies.
            m_rd.DrawRotatedStringBatch(batchList, false);

            if (series.m_bLimitYToStackSegment)
            {
                m_rd.SetClipRect(previousClip);
            }
            // The whole batch, with shadows, is passed to the locator's UIE after drawing.
            m_viewXY.m_autoLabelLocator.UIE(batchList);
        }
        #endregion
    }
}
