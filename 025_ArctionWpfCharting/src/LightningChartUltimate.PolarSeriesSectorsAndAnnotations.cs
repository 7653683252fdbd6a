/*
 * Draws the polar view's series, sectors, event markers and annotations through the renderer m_rd.
 * Each pass walks the polar axes in list order and draws only the visible items bound to the
 * current axis. Fonts are created lazily on first use, and geometry is recalculated only when an
 * item is dirty, hovered or highlighted. Clipping uses a stencil that is cleared, filled and then
 * disabled around each draw, and anti-aliasing is switched on and off around each group of
 * primitives. Text is gathered into BatchTextDrawItem lists and drawn in batches. An item's
 * m_isDirty is set from whether it was highlighted, so a highlighted item is recalculated again on
 * the next render.
 */
using SeriesColorStyle = Arction.Wpf.Charting.PolarColorStyle;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesPolar;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        #region --- Additional commands ---
        /// <summary>
        /// Despite its name, this method also draws each series: background, fill, stroke and
        /// title, with optional stencil clipping and a palette shader. The outer loop runs over
        /// axes and the inner loop over all series, so a series that belongs to no listed axis is
        /// never drawn. The layout offset starts at NY, is passed through CalculateLayoutOffset for
        /// each drawn series, and is reduced by the axis's m_dOffset after each axis.
        /// </summary>
        private void CalculatePolarSeriesPointPositions()
        {
            double _LayoutOffset = this.NY;
            List<SeriesBasePolar> _list = m_viewPolar.GetAllSeries();
            SeriesBasePolar _highlightedSeries = null;
            // When the legend-box click helper's current item is a polar series,
            // _highlightedSeries is non-null, and that forces point recalculation for every
            // visible series at the check further down, not only for the clicked one.
            if (m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item is SeriesBasePolar)
                _highlightedSeries = m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item as SeriesBasePolar;
            //For each PolarAxis
            for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
            {
                Axes.AxisPolar axisPolarCurrent = m_viewPolar.m_listAxesPolar[i];
                foreach (var s in _list)
                {
                    if ((s.m_bVisible == true) && (s.m_axisPolar == axisPolarCurrent))
                    {
                        // Fonts are created on first render, or again once either font reference
                        // has been cleared, before any measuring or drawing that depends on them.
                        if ((s.m_font == null) || (s.m_fontDX == null))
                        {
                            s.InitForThisRender(m_viewPolar);
                        }

                        // Each call receives the previous result, so the offset accumulates across
                        // successive series on the same axis.
                        _LayoutOffset = s.m_axisPolar.CalculateLayoutOffset(_LayoutOffset);

                        // isHighlithedCache records that the series was highlighted this pass in
                        // any mode, including one that changes no color. It is written back to
                        // m_isDirty at the end of the loop body.
                        bool isHighlithedCache = false;
                        // storeColor is read back only where isHightlighted is still true, and
                        // every such path has already assigned it from the series, so this initial
                        // value is never restored onto the series.
                        Color storeColor = Color.Violet;
                        bool isHightlighted = s.IsHighlighted();
                        Color highlightColor;
                        if (isHightlighted)
                        {
                            isHighlithedCache = true;
                            storeColor = s.m_lineStyle.m_color;
                            // Blink uses UR as the highlight color and Simple uses the default
                            // highlight color. Any other mode clears isHightlighted, so colors are
                            // neither blended nor restored later.
                            if (s.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                IS++;
                                s.m_isHighlighted = true;
                                highlightColor = UR;
                            }
                            else if (s.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                s.m_isHighlighted = true;
                                highlightColor = DefaultColors.DefaultSeriesHighlightColor;
                            }
                            else
                            {
                                s.m_isHighlighted = false;
                                highlightColor = storeColor;
                                isHightlighted = false;
                            }

                            // Area series blend their fill color and other series blend their line
                            // color. storeColor is switched to the fill color here, so the restore
                            // step after drawing puts back the same property that was changed.
                            if ((s is AreaSeriesPolar) == true)
                            {
                                storeColor = ((s as AreaSeriesPolar).m_fillColor);
                                if (isHightlighted == true)
                                {
                                    (s as AreaSeriesPolar).m_fillColor = ExtensionsClass.CalculateGradient(storeColor, highlightColor, 50.0);
                                }
                            }
                            else
                            {
                                if (isHightlighted == true)
                                {
                                    s.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(storeColor, highlightColor, 50.0);
                                }
                            }
                        }
                        else
                        {
                            s.m_isHighlighted = false;
                        }

                        // Points are recalculated when the series is dirty, when a legend item is
                        // a polar series, or when the series is visibly highlighted, so the
                        // blended color gets into the rebuilt draw data.
                        if ((s.m_isDirty == true) || (_highlightedSeries != null) || (isHightlighted == true))
                        {
                            s.PreCalculatePointPositions(_LayoutOffset);
                        }

                        // The stencil is cleared and then filled with the graph region, so the
                        // fill, stroke and title that follow are limited to it. It stays active
                        // until DisableStencil after the title.
                        if (s.ClipInsideGraph == true)
                        {
                            DrawData _ddRegion = this.ViewPolar.GetClipInsideGraphRegionDrawData();

                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(_ddRegion);
                        }

                        // The background is always drawn with anti-aliasing on. The fill uses the
                        // line style's setting, which is applied further down.
                        m_rd.EnableAntiAlias(true);
                        if (s.DrawDataBackground != null)
                        {
                            m_rd.DrawWithDrawData(s.DrawDataBackground);
                        }

                        // The palette shader is used only when the color style is not Property and
                        // the palette exists with at least one step. Otherwise the fill is drawn
                        // with its own colors.
                        bool bUsePainter = ((s.ColorStyle != SeriesColorStyle.Property) && (s.m_palette != null) && (s.m_palette.Steps.Count > 0));
                        if (bUsePainter == true)
                        {
                            // Everything from here to BeginPass configures the ValueRangePalette
                            // effect for this series' step count. It must be finished before the
                            // fill is drawn and ended before the stroke is drawn.
                            m_rd.SetPrimitiveVerticesPalettedByValue(true);

                            s.m_palette.CalculateColors();

                            m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.ValueRangePalette, new int[] { s.m_palette.m_colorStepsDef.Count }));
                            m_rd.CurrentEffectSetTechnique("ValueRangePaletteColor");
                            // The shader type value is 6 for a Gradient palette and 7 for any
                            // other palette type.
                            m_rd.CurrentEffectSetValue("shType", (s.m_palette.m_type == PaletteType.Gradient) ?  (6) : (7));

                            // One shader color is produced per palette step, in the same order as
                            // the maximums computed below.
                            SharpDX.Color4[] _arrColors = new SharpDX.Color4[s.m_palette.m_colorStepsDef.Count];
                            for (int j = 0; j < _arrColors.Length; j++)
                            {
                                if (s.IsHighlighted() == true)
                                {
                                    _arrColors[j] = new SharpDX.Color4(	((s.m_palette.m_colorStepsDef[j].m_color.R <= .50f) ? (s.m_palette.m_colorStepsDef[j].m_color.R / 255 + .50f) : (1.0f)),
                                                                        ((s.m_palette.m_colorStepsDef[j].m_color.G <= .50f) ? (s.m_palette.m_colorStepsDef[j].m_color.G / 255 + .50f) : (1.0f)),
                                                                        ((s.m_palette.m_colorStepsDef[j].m_color.B <= .50f) ? (s.m_palette.m_colorStepsDef[j].m_color.B / 255 + .50f) : (1.0f)),
                                                       s.m_palette.m_colorStepsDef[j].m_color.A / 255);
                                }
                                else
                                {
                                    // Byte channels are divided by 255 to get the 0–1 range that
                                    // Color4 uses, for example R = 51 gives 0.2 and A = 255 gives
                                    // 1.0.
                                    _arrColors[j] = new SharpDX.Color4(	(float)s.m_palette.m_colorStepsDef[j].m_color.R / 255,
                                                                        (float)s.m_palette.m_colorStepsDef[j].m_color.G / 255,
                                                                        (float)s.m_palette.m_colorStepsDef[j].m_color.B / 255,
                                                       (float)s.m_palette.m_colorStepsDef[j].m_color.A / 255);
                                }
                            }

                            // The maximums come from the same palette steps, so index j of
                            // _arrMaximums matches index j of _arrColors.
                            float[] _arrMaximums = CalculateValueRangePaletteArray(s.m_palette);

                            // The step count is set first. Per-step parameter names are then built
                            // from the index, for example j = 2 gives
                            // "shPalettedMaximumPrefix2shPalettedMaximumPostfix".
                            m_rd.CurrentEffectSetValue("shPalettedSteps", s.m_palette.m_colorStepsDef.Count);
                            for (int j = 0; j < s.m_palette.m_colorStepsDef.Count; j++)
                            {
                                m_rd.CurrentEffectSetValue("shPalettedMaximumPrefix" + j.ToString() + "shPalettedMaximumPostfix", _arrMaximums[j]);
                                m_rd.CurrentEffectSetValue("shPalettedColorPrefix" + j.ToString() + "shPalettedMaximumPostfix", _arrColors[j]);
                            }

                            // Values are committed before Begin and BeginPass(0), so the pass
                            // starts with the parameters set above.
                            m_rd.CurrentEffectCommitChanges();
                            m_rd.CurrentEffectBegin();
                            m_rd.CurrentEffectBeginPass(0);
                        }

                        m_rd.EnableAntiAlias(s.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                        if (s.DrawDataSeriesFill != null)
                        {
                            m_rd.DrawWithDrawData(s.DrawDataSeriesFill);
                        }
                        // The effect and paletted-vertex mode are ended right after the fill, so
                        // the stroke is drawn with the plain pipeline.
                        if (bUsePainter == true)
                        {
                            m_rd.SetPrimitiveVerticesPalettedByValue(false);

                            m_rd.CurrentEffectEndPass();
                            m_rd.CurrentEffectEnd();
                        }

                        if (s.DrawDataSeriesStroke != null)
                        {
                            m_rd.DrawWithDrawData(s.DrawDataSeriesStroke);
                        }
                        m_rd.EnableAntiAlias(false);

                        // The title's fonts are initialised for the series when needed, and the
                        // title is drawn while any clipping stencil is still active.
                        if (s.m_title.m_bVisible == true)
                        {
                            if ((s.m_title.m_font == null) || (s.m_title.m_fontDX == null))
                            {
                                s.m_title.InitForThisRender(s);
                            }
                            DrawSeriesTitle(axisPolarCurrent, s);
                        }

                        // The original color is put back after drawing, so the blend applies to
                        // this render only. Without this, each render would blend the already
                        // blended color again.
                        if (isHightlighted == true)
                        {
                            if ((s is AreaSeriesPolar) == true)
                            {
                                (s as AreaSeriesPolar).m_fillColor = storeColor;
                            }
                            else
                            {
                                s.m_lineStyle.m_color = storeColor;
                            }
                        }
                        if (s.ClipInsideGraph == true)
                        {
                            m_rd.DisableStencil();
                        }

                        // A series that was highlighted stays dirty, so it is recalculated on the
                        // next render as well. Otherwise the flag is cleared now that its points
                        // are current.
                        s.m_isDirty = isHighlithedCache;
                    }
                }

                // Once all series of this axis are drawn, the axis's m_dOffset is taken off before
                // the next axis is processed.
                _LayoutOffset -= axisPolarCurrent.m_dOffset;
            }
        }

        /// <summary>
        /// Returns each palette step's m_dMaxValue converted to float, in step order. For example,
        /// steps with maxima 10.0 and 25.5 give {10f, 25.5f}. A null palette gives an empty array.
        /// </summary>
        private float[] CalculateValueRangePaletteArray(ValueRangePalette _palette)
        {
            if (_palette == null)
            {
                return new float[] { };
            }
            float[] _array = new float[_palette.m_colorStepsDef.Count];
            for (int _step = 0; _step < _palette.m_colorStepsDef.Count; _step++)
            {
                _array[_step] = (float)_palette.m_colorStepsDef[_step].m_dMaxValue;
            }
            return _array;
        }

        /// <summary>
        /// Draws the sectors whose m_bIsBehind equals _isBehind, so one call per layer draws each
        /// visible sector once. Each sector goes through fill inside its stencil, optional
        /// highlight overlay, border stroke and title, in that order. A null sector list is treated
        /// as empty.
        /// </summary>
        private void DrawPolarSectors(bool _isBehind)
        {
            if (this.m_viewPolar == null)
            {
                return;
            }

            foreach (var _polarAxis in this.m_viewPolar.m_listAxesPolar)
            {
                foreach (var _sectorTmp in this.m_viewPolar.m_listSectors ?? new System.Collections.Generic.List<Arction.Wpf.Charting.SeriesPolar.Sector>())
                {
                    // Sector fonts are created on first use, the same way as for series.
                    if ((_sectorTmp.m_font == null) || (_sectorTmp.m_fontDX == null))
                    {
                        _sectorTmp.InitForThisRender(this.m_viewPolar);
                    }

                    //Needed to be reassigned also on render after programmable Axis Creation
                    if ((_sectorTmp.m_polarAxis == null) && ((0 <= _sectorTmp.m_iAssignPolarAxisIndex) && (_sectorTmp.m_iAssignPolarAxisIndex < this.m_viewPolar.m_listAxesPolar.Count)))
                    {
                        // The stored index is used only when it lies in 0 to Count-1 and no axis
                        // is assigned yet. An out-of-range index leaves m_polarAxis null, and such
                        // a sector is never drawn.
                        _sectorTmp.m_polarAxis = this.m_viewPolar.m_listAxesPolar[_sectorTmp.m_iAssignPolarAxisIndex];
                    }

                    // The sector is handled only under the axis it belongs to, so the outer axis
                    // loop does not draw it twice.
                    if ((_sectorTmp.m_polarAxis != null) && (_sectorTmp.m_polarAxis == _polarAxis))
                    {
                        if ((_sectorTmp.m_bVisible == true) && (_sectorTmp.m_bIsBehind == _isBehind))
                        {
                            bool isHighlithedCache = false;
                            // A sector with an area type takes the empty click-helper slot. The
                            // first such sector met in this loop becomes the current item, and
                            // later sectors leave it unchanged.
                            if (_sectorTmp.m_areaType != ViewXYZ.NoAreaTypeEnum.None)
                            {
                                if (this.m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item == null)
                                {
                                    this.m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item = _sectorTmp;
                                }
                            }

                            // In Blink mode the overlay fill FS gets XR. Every other mode, None
                            // included, gets the default highlight color with alpha OQ. The
                            // overlay is used only by the second ArcFilledDraw below.
                            if (_sectorTmp.IsHighlighted() == true)
                            {
                                isHighlithedCache = true;

                                if (_sectorTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    _sectorTmp.m_isHighlighted = true;
                                    FS.m_color = XR;
                                }
                                else
                                {
                                    _sectorTmp.m_isHighlighted = true;
                                    FS.m_color = Color.FromArgb(OQ, DefaultColors.DefaultSeriesHighlightColor);
                                }
                            }
                            else
                            {
                                _sectorTmp.m_isHighlighted = false;
                            }

                            // Geometry is rebuilt when the sector is dirty, under the mouse, or
                            // highlighted.
                            if ((_sectorTmp.m_isDirty == true) || (_sectorTmp.m_bIsMouseOver == true) || (isHighlithedCache == true))
                            {
                                _sectorTmp.PreCalculatePointPositions();
                            }

                            // The sector's line data is written as a stencil, and the arc fill
                            // covering m_rectFill is limited to that shape. The highlight overlay
                            // is drawn second so that it tints the base fill.
                            if (_sectorTmp.m_lineDataStencilDD != null)
                            {
                                m_rd.EnableAntiAlias(true);
                                
                                m_rd.ClearStencil(SU, 0);
                                m_rd.DrawDataAsStencil(_sectorTmp.m_lineDataStencilDD);

                                // The float rectangle is truncated to whole pixels, for example X
                                // = 10.7 becomes 10 and Width = 50.9 becomes 50.
                                System.Drawing.Rectangle _rectDraw = new System.Drawing.Rectangle((int)_sectorTmp.m_rectFill.X, (int)_sectorTmp.m_rectFill.Y, (int)_sectorTmp.m_rectFill.Width, (int)_sectorTmp.m_rectFill.Height);
                                this.ArcFilledDraw(_sectorTmp.m_rectFill, _sectorTmp.m_fill, false, _rectDraw);
                                if (_sectorTmp.IsHighlighted() == true)
                                {
                                    this.ArcFilledDraw(_sectorTmp.m_rectFill, FS, false, _rectDraw);
                                }
                                m_rd.DisableStencil();
                            }

                            // The border uses its own anti-aliasing setting. When ClipInsideGraph
                            // is set, it is limited to the graph region with a stencil that is
                            // removed right after the stroke.
                            if (_sectorTmp.m_lineDataStroke != null)
                            {
                                m_rd.EnableAntiAlias(_sectorTmp.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);

                                bool _clip = _sectorTmp.ClipInsideGraph;
                                if (_clip == true)
                                {
                                    DrawData _ddRegion = this.ViewPolar.GetClipInsideGraphRegionDrawData();

                                    m_rd.ClearStencil(SU, 0);
                                    m_rd.DrawDataAsStencil(_ddRegion);
                                }

                                m_rd.DrawWithDrawData(_sectorTmp.m_lineDataStroke);
                                if (_clip == true)
                                {
                                    m_rd.DisableStencil();
                                }
                                m_rd.EnableAntiAlias(false);
                            }

                            // The title's text bounds are measured only while m_rectTextBound is
                            // still Rectangle.Empty, so the measurement is reused on later
                            // renders. Its window position is recomputed only when
                            // m_bLandscapeDirty is set.
                            Titles.PolarSectorTitle _title = _sectorTmp.m_title;
                            if (_title.m_bVisible == true)
                            {
                                // _batchItems is the view's shared m_listBatchDrawItems, so the
                                // items appended here join whatever the list already holds when
                                // the batch is drawn.
                                List<BatchTextDrawItem> _batchItems = this.m_viewPolar.m_listBatchDrawItems;

                                System.Drawing.Font _font = _title.m_font.m_fontWinforms;

                                if (_title.m_rectTextBound == System.Drawing.Rectangle.Empty)
                                {
                                    _title.m_rectTextBound = TV(_title.m_strTitleText, _font);
                                }
                                if (_title.m_bLandscapeDirty == true)
                                {
                                    _sectorTmp.m_pointTitle = _polarAxis.PolarCoordinateToWindowCoordinate(_title);
                                }

                                BatchTextDrawItem _txtItem = new BatchTextDrawItem(_sectorTmp, _title, _title.m_strTitleText, _sectorTmp.m_pointTitle, _font, _title.m_color, Alignment.Center, Alignment.Center, _title.m_dAngle, ref _title.m_rectTextBound);
                                // The title's color is replaced with its highlight color only when
                                // the title itself is the click helper's current item and its
                                // highlight mode is not None.
                                if ((this.m_viewPolar.m_currentLegendBoxSectorClickHelperClass.Item == _title) && (_title.m_mouseHighlight != MouseOverHighlight.None))
                                {
                                    _txtItem.m_color = this.GetHighlightColor(_title);
                                }
                                // Shadow items are added before the text item, so they come first
                                // in the batch list.
                                _batchItems.AddRange(_title.m_shadow.InitBatchItems(_txtItem));
                                _batchItems.Add(_txtItem);

                                PointFloat _pointForTextLogical = this.GetPositionForBatchedTextWinforms(_txtItem, TV);
                                // The box is centred on the computed text position. For example, a
                                // point at (100, 50) with 40×20 bounds gives a rectangle at (80,
                                // 40) of size 40×20, stored truncated to whole pixels in
                                // m_rectDraw.
                                System.Drawing.RectangleF _rectTitle = new System.Drawing.RectangleF(_pointForTextLogical.X - _title.m_rectTextBound.Width / 2f, _pointForTextLogical.Y - _title.m_rectTextBound.Height / 2f, _title.m_rectTextBound.Width, _title.m_rectTextBound.Height);
                                _title.m_rectDraw = new System.Drawing.Rectangle((int)_rectTitle.Left, (int)_rectTitle.Top, (int)_rectTitle.Width, (int)_rectTitle.Height);

                                var _fill = _title.m_fill;
                                var _border = _title.m_border;
                                // The title's box fill and border are drawn before the text batch,
                                // so the text lands on top of the box, with the title's rotation
                                // angle applied.
                                this.DrawBorderAndFill(_rectTitle, new PointFloat(.5f, .5f), _fill, false, System.Drawing.RectangleF.Empty,
                                    _title.m_dAngle, _border.m_style, _border.m_fWidth, _border.m_color1, _border.m_color2, false);

                                m_rd.DrawRotatedStringBatch(_batchItems, false);
                            }

                            // As with series, a highlighted sector stays dirty so it is rebuilt on
                            // the next render.
                            _sectorTmp.m_isDirty = isHighlithedCache;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the text items of every visible event marker across all axes into one list,
        /// draws them in a single batch after all symbols, and then disposes every collected item.
        /// </summary>
        private void DrawPolarAxisEventMarkers()
        {
            List<BatchTextDrawItem> _arrBatchTextList = new List<BatchTextDrawItem>();

            double _depthOffset = this.NY;
            //For each PolarAxis
            for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
            {
                Axes.AxisPolar axisPolarCurrent = m_viewPolar.m_listAxesPolar[i];

                foreach (var _eventMarkerTmp in m_viewPolar.m_listEventMarkers)
                {
                    // Markers are initialised even when they are hidden or belong to a different
                    // axis, because this check runs before the axis and visibility test.
                    if ((_eventMarkerTmp.m_font == null) || (_eventMarkerTmp.m_fontDX == null))
                    {
                        _eventMarkerTmp.InitForThisRender(this.m_viewPolar);
                    }

                    if ((_eventMarkerTmp.m_axisPolar == axisPolarCurrent) && (_eventMarkerTmp.m_bVisible == true))
                    {
                        // Each marker fills its own list first, and that list is then appended to
                        // the shared batch.
                        List<BatchTextDrawItem> _arrBatchTextListInner = new List<BatchTextDrawItem>();
                        this.DrawEventMarker(_eventMarkerTmp, _arrBatchTextListInner);
                        _arrBatchTextList.AddRange(_arrBatchTextListInner);
                    }
                }

                _depthOffset -= axisPolarCurrent.m_dOffset;
            }

            // The batch is drawn only when at least one item was produced. The items are disposed
            // afterwards in either case.
            if (_arrBatchTextList.Count > 0)
            {
                m_rd.DrawRotatedStringBatch(_arrBatchTextList, false);
            }

            foreach (var _item in _arrBatchTextList)
            {
                _item.Dispose();
            }
        }

        /// <summary>
        /// Places one event marker. Its angle is converted from radians to degrees and, with its
        /// amplitude and the axis's zoomed limits, mapped to window coordinates. The marker's pixel
        /// offset is then added. A marker without an axis draws nothing.
        /// </summary>
        private void DrawEventMarker(EventMarkers.PolarEventMarker _markerTmp, List<BatchTextDrawItem> _arrBatchTextList)
        {
            Arction.Wpf.Charting.Axes.AxisPolar axisPolarCurrent = _markerTmp.m_axisPolar;
            if (axisPolarCurrent != null)
            {
                PointFloat _pointWindow;
                double _dMinValue;
                double _dMaxValue;
                axisPolarCurrent.GetZoomedLimits(out _dMinValue, out _dMaxValue);
                float _fX;
                float _fY;
                axisPolarCurrent.ConvertPolarCoordinatesToWindowCoordinatesWithClip(Extensions.Extensions.RadToDeg(_markerTmp.m_dAngleRadian), _markerTmp.m_dAmplitude, _dMinValue, _dMaxValue, out _fX, out _fY, false);
                _pointWindow = new PointFloat(_fX, _fY);

                PointFloat _pointFloatSymbol = _pointWindow + ExtensionsClass.ToPointF(_markerTmp.m_offset);

                bool _clip = _markerTmp.ClipInsideGraph;
                bool bForceOutsideGraph = false;
                // With clipping on, the symbol point is mapped back to axis ratios. When SqSum of
                // those ratios exceeds 1.0, the point counts as outside the graph and the symbol
                // is skipped.
                if (_clip == true)
                {
                    var _pointRatio = axisPolarCurrent.m_ViewBase.UnProject(_pointFloatSymbol, false).GetAxisRatios();
                    bForceOutsideGraph = (_pointRatio.SqSum() > 1.0);
                }

                if (bForceOutsideGraph == false)
                {
                    // The symbol is drawn at the offset point, and any text it produces is
                    // appended to _arrBatchTextList so it can be drawn in the caller's batch.
                    this.DrawPointShapeByFillStyle<PointShapeStyle>(_pointFloatSymbol.X, _pointFloatSymbol.Y, _markerTmp, 0,
                                                   ref _arrBatchTextList, false,
                                                   true, null);
                    // After drawing, the X and Y of m_rectSymbolPage0 are stored, truncated to
                    // int, in the Page0Floor and Page0Ceil fields.
                    _markerTmp.m_pointSymbolPage0Floor = (int)_markerTmp.m_rectSymbolPage0.X;
                    _markerTmp.m_pointSymbolPage0Ceil = (int)_markerTmp.m_rectSymbolPage0.Y;
                }
            }
        }

        /// <summary>
        /// Draws every visible annotation that has a polar owner axis, in layers: shadow, arrow,
        /// box fill and highlight, border stroke, text, then data-attachment markers. Text from
        /// annotations with layer grouping is held back and drawn in one batch after all
        /// annotations, so it sits above every annotation shape.
        /// </summary>
        private void DrawPolarAxisAnnotations()
        {
            List<BatchTextDrawItem> _arrBatchTextListProxy = new List<BatchTextDrawItem>();

            foreach (var _annoTmp in m_viewPolar.m_listAnnotations)
            {
                // Fonts are initialised before the visibility check, so hidden annotations are
                // also prepared.
                if ((_annoTmp.m_font == null) || (_annoTmp.m_fontDX == null))
                {
                    _annoTmp.InitForThisRender(this.m_viewPolar);
                }

                if ((_annoTmp.m_bVisible == false) || (_annoTmp.m_axisPolarOwner == null))
                {
                    continue;
                }

                // When the first data-attachment state flag is set, the attachment geometry is
                // recalculated with -1.0 for both position arguments and the polar layout type.
                if( _annoTmp.m_bIsDataAttachedAnnotationState[0] == true)//if this annotation state is changed to attach annotation to data
                {
                    _annoTmp.CalculateVisualAttachments(-1.0, -1.0, (int)Axes.AxisPolar.LayoutType.LayoutPolar);
                }

                DrawData _ddProxy = null;
                // The clip rectangle is reset for each annotation, so only stencils limit what is
                // drawn below.
                m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
                bool _dataIsBoxBitmapDirty = false;

                DrawData _ddShadow = null;
                DrawData _ddArrow = null;
                DrawData _ddArrowHeadLeft = null;
                DrawData _ddArrowHeadRight = null;
                DrawData _ddBox = null;
                object _ddBoxBitmap = null;
                DrawData _ddArrowMask = null;

                DrawData _triangleLeft = null;
                DrawData _triangleRight = null;
                object[] _circles = null;
                DrawData _connectionLine = null;

                PointFloat _pointBoxDraw = _annoTmp.m_pointBoxDraw;
                SizeFloat _BoxSize = _annoTmp.m_sizeBox;
                PointFloat _pointTextTopLeft = _annoTmp.m_pointTextTopLeft;
                PointFloat _pointTextCenter = _annoTmp.m_pointTextCenter;

                // All shapes are taken from draw data already prepared on the annotation. The
                // locals only select which layers are drawn and do not own that data.
                _ddShadow = _annoTmp.m_ddShadow;
                _ddArrow = _annoTmp.m_ddArrow;
                _ddArrowHeadLeft = _annoTmp.m_ddArrowHeadLeft;
                _ddArrowHeadRight = _annoTmp.m_ddArrowHeadRight;
                _ddBox = _annoTmp.m_ddBox;
                _ddBoxBitmap = _annoTmp.m_dataMask;
                _ddArrowMask = _annoTmp.m_ddArrowMask;
                _triangleLeft = _annoTmp.m_triangleLeft;
                _triangleRight = _annoTmp.m_triangleRight;
                _circles = _annoTmp.m_circles;
                _connectionLine = _annoTmp.m_dataConnectionLine;

                //Draw shading..
                if ((_annoTmp.m_shadow.m_bVisible == true) && (_ddShadow != null))
                {
                    m_rd.EnableAntiAlias(true);//Stronger smoothing..
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(_ddShadow);

                    if (_ddProxy != null)
                    {
                        m_rd.DrawDataAsStencil(_ddProxy);
                    }

                    System.Drawing.RectangleF _rectShadow = new System.Drawing.RectangleF(_pointBoxDraw.X - _BoxSize.Width / 2f + _annoTmp.m_shadow.m_offset.m_iX, _pointBoxDraw.Y - _BoxSize.Height / 2f + _annoTmp.m_shadow.m_offset.m_iY, _BoxSize.Width, _BoxSize.Height);
                    Fill _shadowFill = new Fill(null);
                    _shadowFill.m_color = _annoTmp.m_shadow.m_color;
                    _shadowFill.m_enumGradientFillType = GradientFill.Solid;

                    this.DrawBorderAndFill(_rectShadow, _annoTmp.m_pointTranslateTopLeft, _shadowFill, false, System.Drawing.RectangleF.Empty, _annoTmp.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);//draw shadow fill inside box

                    m_rd.DisableStencil();
                    m_rd.EnableAntiAlias(false);

                    // The temporary solid fill made for the shadow is disposed once the shadow is
                    // drawn.
                    _shadowFill.Dispose();
                }

                //Draw arrow..
                if (_ddArrow != null)
                {
                    bool _aa = (_annoTmp.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None);
                    if (_aa == true)
                    {
                        m_rd.EnableAntiAlias(true);//Stronger smoothing..
                    }

                    // When a box exists, the stencil is set to FZ with the box shape removed, so
                    // the arrow is not painted where the box will be drawn. FZ is built with
                    // ShowGraphRegion first if it is still null.
                    if (_ddBox != null)
                    {
                        m_rd.ClearStencil(SU, 0);
                        if (this.FZ == null)
                        {
                            this.ShowGraphRegion(KS, JS);
                        }
                        m_rd.DrawDataAsStencil(this.FZ);
                        m_rd.ClearDataFromStencil(_ddBox);
                    }

                    m_rd.DrawWithDrawData(_ddArrow);
                    _dataIsBoxBitmapDirty = true;

                    // Arrow heads are drawn under the same stencil and anti-alias state as the
                    // arrow line.
                    if (_ddArrowHeadLeft != null)
                    {
                        m_rd.DrawWithDrawData(_ddArrowHeadLeft);
                    }
                    if (_ddArrowHeadRight != null)
                    {
                        m_rd.DrawWithDrawData(_ddArrowHeadRight);
                    }

                    if (_ddBox != null)
                    {
                        m_rd.DisableStencil();
                    }

                    if (_aa == true)
                    {
                        m_rd.EnableAntiAlias(false);
                    }
                }

                //draw bitmap to stencil..
                if (_ddBox != null)
                {
                    // Anti-aliasing for the box stencil is switched on here only when the border
                    // is hidden or does not use Normal anti-aliasing. In that case it is switched
                    // off again before the fill.
                    _dataIsBoxBitmapDirty = _annoTmp.m_bBorderVisible && (_annoTmp.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                    if (_dataIsBoxBitmapDirty == false)
                    {
                        m_rd.EnableAntiAlias(true);//Stronger smoothing..
                    }

                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(_ddBox);

                    if (_ddProxy != null)
                    {
                        m_rd.DrawDataAsStencil(_ddProxy);
                    }

                    // The arrow mask is added to the box stencil only for the rounded styles, so
                    // the fill also covers the arrow part of those shapes.
                    if (_ddArrowMask != null)
                    {
                        if ((_annoTmp.m_style == AnnotationStyle.RoundedCallout)
                        ||  (_annoTmp.m_style == AnnotationStyle.RoundedRectangle)
                        ||  (_annoTmp.m_style == AnnotationStyle.RoundedRectangleArrow))
                        {
                            m_rd.DrawDataAsStencil(_ddArrowMask);
                        }
                    }

                    if (_dataIsBoxBitmapDirty == false)
                    {
                        m_rd.EnableAntiAlias(false);
                    }

                    // The fill rectangle is centred on m_pointBoxDraw and matches the box size,
                    // and the stencil limits it to the actual box shape.
                    System.Drawing.RectangleF _rectMaskBounding = new System.Drawing.RectangleF(_pointBoxDraw.X - _BoxSize.Width / 2f, _pointBoxDraw.Y - _BoxSize.Height / 2f, _BoxSize.Width, _BoxSize.Height);

                    this.DrawBorderAndFill(_rectMaskBounding, _annoTmp.m_pointTranslateTopLeft, _annoTmp.m_fill, false, System.Drawing.RectangleF.Empty, _annoTmp.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);//draw fill inside box

                    // A highlight overlay is drawn only for annotations with an area type that are
                    // not data-attached, and only in Blink or Simple mode.
                    if ((_annoTmp.m_areaType != ViewXYZ.NoAreaTypeEnum.None)
                        && (_annoTmp.m_bDataAttached == false))
                    {
                        if ((_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink) || (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple))
                        {
                            Color _fillColorHighLight = DefaultColors.DefaultSeriesHighlightColor;
                            if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                _fillColorHighLight = UR;
                                this.IS++;
                            }
                            else if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                _fillColorHighLight = DefaultColors.DefaultSeriesHighlightColor;
                            }

                            Fill _fillHighLight = new Fill(null);
                            // The overlay uses alpha 100 over the highlight color, so the box fill
                            // stays visible underneath.
                            _fillHighLight.m_color = System.Drawing.Color.FromArgb(100, _fillColorHighLight);
                            _fillHighLight.m_enumStyle = RectFillStyle.ColorOnly;
                            _fillHighLight.m_enumGradientFillType = GradientFill.Solid;
                            this.DrawBorderAndFill(_rectMaskBounding, _annoTmp.m_pointTranslateTopLeft, _fillHighLight, false, System.Drawing.RectangleF.Empty, _annoTmp.m_dAngle, BorderType.None, 0, Color.Transparent, Color.Transparent, true);

                            _fillHighLight.Dispose();
                            _fillHighLight = null;
                        }
                    }

                    // The stencil set for the box is released after the fill and any highlight
                    // overlay.
                    m_rd.DisableStencil();
                }

                //Draw BoundBox Stroke..
                if (_ddBoxBitmap != null)
                {
                    bool _aa = (_annoTmp.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None);
                    if (_aa == true)
                    {
                        m_rd.EnableAntiAlias(true);//Stronger smoothing..
                    }

                    this.DrawBitmapStroke(0, _annoTmp, _ddBoxBitmap);

                    if (_aa == true)
                    {
                        m_rd.EnableAntiAlias(false);
                    }
                }

                //Draw text..
                if (_annoTmp.m_textStyle.m_bVisible == true)
                {
                    // The container is cleared before DrawTextForAnnotation so it only holds this
                    // render's items. With layer grouping they are also copied into the deferred
                    // batch.
                    _annoTmp.m_goodBatchItemContainer.Clear();

                    this.DrawTextForAnnotation(_annoTmp, _pointTextTopLeft, _pointTextCenter);

                    if (_annoTmp.m_bLayerGrouping == true)
                    {
                        _arrBatchTextListProxy.AddRange(_annoTmp.m_goodBatchItemContainer);
                    }
                }

                //Draw markers..
                if (_annoTmp.m_bDataAttached == true)
                {
                    m_rd.EnableAntiAlias(true);//Stronger smoothing..

                    if (_triangleLeft != null)
                    {
                        DrawData _triangleLeftProxy = null;

                        // The left triangle is highlighted when either the node or the arrow
                        // attachment state is Triangle. The right triangle responds to
                        // InvertedTriangle below.
                        if ((_annoTmp.m_eStateNodeAttachment == Annotations.AnnotationBase.NodeAttachmentState.Triangle)
                        ||  (_annoTmp.m_eStateArrowAttachment == Annotations.AnnotationBase.ArrowAttachmentState.Triangle))
                        {
                            if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                _triangleLeftProxy = m_rd.MakeHighlightedTriangleDrawData(_triangleLeft, DefaultColors.DefaultSeriesHighlightColor, 50);
                            }
                            else if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                _triangleLeftProxy = m_rd.MakeHighlightedTriangleDrawData(_triangleLeft, UR, 50);
                                this.IS++;
                            }
                        }

                        if (_triangleLeftProxy == null)
                        {
                            m_rd.DrawWithDrawData(_triangleLeft);
                            // Only the local reference is cleared, and the annotation keeps the
                            // draw data for later renders.
                            _triangleLeft = null;
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(_triangleLeftProxy);
                            DrawData.DisposeAndNull(ref _triangleLeftProxy);
                        }
                    }

                    if (_triangleRight != null)
                    {
                        DrawData _triangleRightProxy = null;

                        if ((_annoTmp.m_eStateNodeAttachment == Annotations.AnnotationBase.NodeAttachmentState.InvertedTriangle)
                        ||  (_annoTmp.m_eStateArrowAttachment == Annotations.AnnotationBase.ArrowAttachmentState.InvertedTriangle))
                        {
                            if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                _triangleRightProxy = m_rd.MakeHighlightedTriangleDrawData(_triangleRight, DefaultColors.DefaultSeriesHighlightColor, 50);
                            }
                            else if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                _triangleRightProxy = m_rd.MakeHighlightedTriangleDrawData(_triangleRight, UR, 50);
                                this.IS++;
                            }
                        }

                        if (_triangleRightProxy == null)
                        {
                            m_rd.DrawWithDrawData(_triangleRight);
                            _triangleRight = null;
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(_triangleRightProxy);
                            DrawData.DisposeAndNull(ref _triangleRightProxy);
                        }
                    }

                    if (_circles != null)
                    {
                        int _numberOfArrows = 0;
                        foreach (DrawData _ddCircle in _circles)
                        {
                            DrawData _ddCircleProxy = null;

                            // Circles are counted in order, and a circle is highlighted when node
                            // attachment is Circle or when its position equals m_iArrowIndex. For
                            // example, an index of 1 highlights the second circle.
                            if ((_annoTmp.m_eStateNodeAttachment == Annotations.AnnotationBase.NodeAttachmentState.Circle)
                            || (_annoTmp.m_iArrowIndex == _numberOfArrows))
                            {
                                if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    _ddCircleProxy = m_rd.MakeHighlightedTriangleDrawData(_ddCircle, DefaultColors.DefaultSeriesHighlightColor, 50);
                                }
                                else if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    _ddCircleProxy = m_rd.MakeHighlightedTriangleDrawData(_ddCircle, UR, 50);
                                    this.IS++;
                                }
                            }

                            if (_ddCircleProxy == null)
                            {
                                m_rd.DrawWithDrawData(_ddCircle);
                            }
                            else
                            {
                                m_rd.DrawWithDrawData(_ddCircleProxy);
                                DrawData.DisposeAndNull(ref _ddCircleProxy);
                            }

                            ++_numberOfArrows;
                        }
                        _circles = null;
                    }

                    if (_connectionLine != null)
                    {
                        DrawData _ddConnectionLineProxy = null;

                        // The connection line is highlighted when either attachment state is
                        // Rectangle.
                        if ((_annoTmp.m_eStateNodeAttachment == Annotations.AnnotationBase.NodeAttachmentState.Rectangle)
                        ||  (_annoTmp.m_eStateArrowAttachment == Annotations.AnnotationBase.ArrowAttachmentState.Rectangle))
                        {
                            if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                _ddConnectionLineProxy = m_rd.MakeHighlightedTriangleDrawData(_connectionLine, DefaultColors.DefaultSeriesHighlightColor, 50);
                            }
                            else if (_annoTmp.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                _ddConnectionLineProxy = m_rd.MakeHighlightedTriangleDrawData(_connectionLine, UR, 50);
                                this.IS++;
                            }
                        }

                        if (_ddConnectionLineProxy == null)
                        {
                            m_rd.DrawWithDrawData(_connectionLine);
                            _connectionLine = null;
                        }
                        else
                        {
                            m_rd.DrawWithDrawData(_ddConnectionLineProxy);
                            DrawData.DisposeAndNull(ref _ddConnectionLineProxy);
                        }
                    }

                    m_rd.EnableAntiAlias(false);
                }
            }//foreach (var _annoTmp in m_listAnnotations)
            // The grouped annotation text is drawn last in one batch. The call runs even when no
            // annotation used layer grouping.
            m_rd.DrawRotatedStringBatch(_arrBatchTextListProxy, false);
        }
        #endregion
    }
}
