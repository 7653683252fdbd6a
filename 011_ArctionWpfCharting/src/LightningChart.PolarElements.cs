/*
 * Draws the polar view for the chart's render pass: sectors with their fills, borders and titles,
 * event markers, annotations and the legend box. It also draws the round-view zoom and selection
 * rectangles and the round graph fill, and builds round axis title text items. Each method reads
 * its elements from m_viewPolar or from the view it is given, refreshes each element against the
 * view with yvwgk, and issues draw calls on the renderer m_rd. Text is gathered into
 * BatchTextDrawItem lists and drawn in batches with DrawRotatedStringBatch. Sector rendering can
 * set m_viewPolar.cjkoz.axugp, which the title highlight checks then compare against.
 */
using ButtonAction = Arction.Wpf.Charting.RightToLeftZoomActionRound;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Return all ValueRangePalette limit values.
        /// </summary>
        private float[] GetPaletteLimitValues(ValueRangePalette palette)
        {
            // A null palette gives an empty array rather than null, so callers can loop over the
            // result without checking it.
            if (palette == null) return new float[0];
            // There is one slot per entry in palette.cjknd, so a palette with 3 entries yields 3
            // floats.
            float[] limits = new float[palette.cjknd.Count];
            // Each entry's double m_dMaxValue is narrowed to float, so very large or very finely
            // spaced limits can lose precision.
            for (int index = 0; index < palette.cjknd.Count; index++) limits[index] = (float)palette.cjknd[index].m_dMaxValue;
            return limits;
        }

        /// <summary>
        /// POLAR
        /// Render sectors.
        /// </summary>
        private void RenderPolarSectors(bool behind)
        {
            // Without a view or an axes list there is nothing to bind sectors to, so the method
            // draws nothing.
            if (m_viewPolar == null || m_viewPolar.m_listAxesPolar == null)
                return;
            // The outer loop runs per axis and the inner loop per sector, so a sector is drawn
            // only on the pass for the axis it is bound to. The work therefore grows with axes
            // times sectors, and sectors come out grouped in axis order.
            foreach (Axes.AxisPolar axis in m_viewPolar.m_listAxesPolar)
            {
                if (m_viewPolar.m_listSectors != null)
                {
                    foreach (SeriesPolar.Sector sector in m_viewPolar.m_listSectors ?? fxpjw<Arction.Wpf.Charting.SeriesPolar.Sector>.fiqbw)
                    {
                        if (sector != null)
                        {
                            // The sector is refreshed against the view before any of its state is
                            // read below.
                            sector.yvwgk(m_viewPolar);
                        }
                        // The axis reference cjklt is bound from m_iAssignPolarAxisIndex only
                        // while it is still null and the index is in range. An index of -1 or one
                        // at or beyond the axis count leaves it null, so that sector is never
                        // drawn. This method never replaces an axis that is already bound.
                        if (sector.cjklt == null && 0 <= sector.m_iAssignPolarAxisIndex && sector.m_iAssignPolarAxisIndex < m_viewPolar.m_listAxesPolar.Count)
                            sector.cjklt = m_viewPolar.m_listAxesPolar[sector.m_iAssignPolarAxisIndex];
                        // The behind argument selects one layer, and sectors whose m_bIsBehind
                        // differs are skipped on this call.
                        if (sector.cjklt != null && sector.cjklt == axis && sector.m_bVisible && sector.m_bIsBehind == behind)
                        {
                            bool highlighted = false;
                            // The first non-hidden sector reached claims m_viewPolar.cjkoz.axugp
                            // only while it is empty, so later sectors do not overwrite it.
                            if (sector.cjkkx != AxisPositionPolar.Hidden)
                            {
                                if (m_viewPolar.cjkoz.axugp == null)
                                    m_viewPolar.cjkoz.axugp = sector;
                            }
                            // A highlighted sector gets a highlight fill stored in wtefl. It is a
                            // gradient of the sector's fill colour toward wteez for Blink, or
                            // toward white otherwise, with 50 passed in both cases.
                            if (sector.IsHighlighted())
                            {
                                highlighted = true;
                                if (sector.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    sector.cjkks = true;
                                    this.wtefl.cjkkl = sector.Fill.cjkkl.CalculateGradient(this.wteez, 50);
                                }
                                else
                                {
                                    sector.cjkks = true;
                                    this.wtefl.cjkkl = sector.Fill.cjkkl.CalculateGradient(ColorRD.White, 50);
                                }
                            }
                            else
                            {
                                sector.cjkks = false;
                            }
                            // Update sector state for blinking when necessary.
                            if (sector.cjkwk || sector.cjkkz || highlighted) { sector.qfhdx(); }
                            if (sector.cjllt != null)
                            {
                                // Only a non-bitmap fill with a Solid gradient type takes the
                                // direct vertex-colour path; every other fill goes through the
                                // stencil path.
                                bool solidFill = sector.m_fill.m_enumStyle != RectFillStyle.Bitmap && sector.m_fill.m_enumGradientFillType == GradientFill.Solid;

                                m_rd.EnableAntiAlias(true);

                                // For a solid fill the vertices of cjllt are recoloured in place,
                                // to the highlight colour when highlighted, and then drawn
                                // directly.
                                if (solidFill)
                                {
                                    if (sector.IsHighlighted())
                                        m_rd.ChangeVerticeColors2D(sector.cjllt, this.wtefl.cjkkl.Color);
                                    else
                                        m_rd.ChangeVerticeColors2D(sector.cjllt, sector.m_fill.cjkkl.Color);
                                    m_rd.DrawWithDrawData(sector.cjllt);
                                }
                                else
                                {
                                    // The stencil path clears the stencil, draws the sector shape
                                    // into it, and then fills the sector's bounding rectangle
                                    // cjllm, so the fill shows only inside the shape.
                                    m_rd.ClearStencil(wteif, 0);
                                    m_rd.DrawDataAsStencil(sector.cjllt);

                                    // Bounds are truncated to integers, so an X of 10.7 becomes
                                    // 10.
                                    RectangleRD fillRect = new RectangleRD((int)sector.cjllm.X, (int)sector.cjllm.Y,
                                        (int)(sector.cjllm.Width), (int)(sector.cjllm.Height));

                                    // Render sector bitmap.
                                    dmwvw(sector.cjllm, sector.m_fill, false, fillRect);
                                    // The highlight fill is drawn over the normal fill under the
                                    // same stencil. DisableStencil must follow, or every later
                                    // draw would stay masked by this sector's shape.
                                    if (sector.IsHighlighted()) dmwvw(sector.cjllm, this.wtefl, false, fillRect);
                                    m_rd.DisableStencil();
                                }
                            }

                            // Render sector border.
                            if (sector.cjllu != null)
                            {
                                // Anti-aliasing is on only when the border line style asks for
                                // Normal, and it is switched off again after the border is drawn.
                                m_rd.EnableAntiAlias(sector.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                                bool clipInsideGraph = sector.ClipInsideGraph;
                                // With ClipInsideGraph, the stencil is set to the graph area that
                                // ViewPolar.jtatu returns for this axis after m_viewPolar.jtatr
                                // runs. The border is then masked to that area.
                                if (clipInsideGraph)
                                {
                                    m_viewPolar.jtatr();

                                    Arction.RenderingEngine.DrawData graphArea = ViewPolar.jtatu(axis, true, false);

                                    m_rd.ClearStencil(wteif, 0);
                                    m_rd.DrawDataAsStencil(graphArea);
                                }
                                m_rd.DrawWithDrawData(sector.cjllu);
                                if (clipInsideGraph) m_rd.DisableStencil();
                                m_rd.EnableAntiAlias(false);
                            }

                            Titles.PolarSectorTitle title = sector.m_title;
                            // The sector's minimum and maximum amplitudes are mapped at angle 0
                            // through the axis offset and scale. These screen points are used only
                            // by the title visibility tests below.
                            axis.bgvwq(out double axisOffset, out double axisScale);
                            axis.bgvwr(0, sector.m_dMinAmplitude, axisOffset, axisScale, out float minX, out float minY);
                            axis.bgvwr(0, sector.m_dMaxAmplitude, axisOffset, axisScale, out float maxX, out float maxY);
                            if (title.m_bVisible)
                            {
                                // The title is drawn only when all six nested tests pass. With
                                // ClipInsideGraph it is skipped if the start point gives
                                // jtatk(point).ufjlk().SqSum() above 1. The start point is the
                                // minimum amplitude on a normal axis and the maximum on a reversed
                                // axis.
                                if (!sector.ClipInsideGraph || axis.m_bAmplitudeReversed || !(axis.m_ViewBase.jtatk(new PointFloat(minX, minY)).ufjlk().SqSum() > 1))
                                {
                                    if (!sector.ClipInsideGraph || !axis.m_bAmplitudeReversed || !(axis.m_ViewBase.jtatk(new PointFloat(maxX, maxY)).ufjlk().SqSum() > 1))
                                    {
                                        // With InnerCircle clipping, the title is skipped when the
                                        // whole sector lies below the axis minimum (normal axis)
                                        // or above the axis maximum (reversed axis).
                                        if (sector.CenterClipping != CenterClipping.InnerCircle || axis.m_bAmplitudeReversed || !(sector.m_dMaxAmplitude < axis.m_dMinAmplitude))
                                        {
                                            if (sector.CenterClipping != CenterClipping.InnerCircle || !axis.m_bAmplitudeReversed || !(sector.m_dMinAmplitude > axis.m_dMaxAmplitude))
                                            {
                                                // With Center clipping on a normal axis, the
                                                // threshold is m_dMaxAmplitude − cjlyk/2/axisScale.
                                                // For example, cjlyk 40, scale 2 and maximum 100
                                                // give a threshold of 90, so a sector ending at 85
                                                // shows no title.
                                                if (sector.CenterClipping != CenterClipping.Center || axis.m_bAmplitudeReversed || !(sector.m_dMaxAmplitude < (axis.cjlyk / 2 / -axisScale + axis.m_dMaxAmplitude)))
                                                {
                                                    // On a reversed axis the Center threshold is
                                                    // m_dMinAmplitude + cjlyk/2/axisScale, and the
                                                    // sector's minimum amplitude is compared above it.
                                                    if (sector.CenterClipping != CenterClipping.Center || !axis.m_bAmplitudeReversed || !(sector.m_dMinAmplitude > (axis.cjlyk / 2 / axisScale + axis.m_dMinAmplitude)))
                                                    {
                                                        // The view's shared list cjksy is cleared per title,
                                                        // so each batch holds only this title and its
                                                        // shadows.
                                                        List<BatchTextDrawItem> textItems = m_viewPolar.cjksy;
                                                        textItems.Clear();
                                                        SharedFont font = title.cjkkm;
                                                        // The measured text rectangle cjkzk is cached and is
                                                        // measured with wtejf only while it is Empty. This
                                                        // method does not re-measure a non-empty cached
                                                        // size.
                                                        if (title.cjkzk == RectangleRD.Empty)
                                                        {
                                                            title.cjkzk = wtejf(title.m_strTitleText, font);
                                                        }
                                                        // When cjklq is set, the position comes from
                                                        // axis.ifduh. Otherwise the sector.cjlln value
                                                        // already stored is used.
                                                        if (title.cjklq) { sector.cjlln = axis.ifduh(title); }
                                                        BatchTextDrawItem titleItem = new BatchTextDrawItem(sector, title, title.m_strTitleText, sector.cjlln, font, title.cjkkl,
                                                            Alignment.Center, Alignment.Center, title.m_dAngle, ref title.cjkzk);

                                                        // check for mouse highlight.
                                                        if (m_viewPolar.cjkoz.axugp == title && title.m_mouseHighlight != MouseOverHighlight.None)
                                                            titleItem.m_color = dmwwb(title);

                                                        // Shadow items are added ahead of the title item in
                                                        // the batch.
                                                        textItems.AddRange(title.m_shadow.gwxpa(titleItem));
                                                        textItems.Add(titleItem);

                                                        // The title rectangle is centred on the point from
                                                        // dmwph. For example, a centre of (200,150) and a
                                                        // size of 60×20 give left 170 and top 140, and the
                                                        // result is stored as an integer rectangle in cjkzq.
                                                        PointFloat titlePosition = dmwph(titleItem, wtejf);
                                                        RectangleRD titleRect = new RectangleRD(titlePosition.X - title.cjkzk.Width / 2, titlePosition.Y - title.cjkzk.Height / 2, title.cjkzk.Width, title.cjkzk.Height);
                                                        title.cjkzq = new RectangleRD((int)titleRect.Left, (int)titleRect.Top, (int)(titleRect.Width), (int)(titleRect.Height));
                                                        // The title's fill and border are drawn rotated by
                                                        // m_dAngle before its text batch, so the text is
                                                        // drawn over them.
                                                        dmwvx(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, RectangleRD.Empty, title.m_dAngle,
                                                            title.m_border.m_style, (float)title.m_border.m_dWidth,
                                                            title.m_border.cjkkf, title.m_border.cjkkg, false);

                                                        // Each title is drawn right away, before the next
                                                        // sector is processed.
                                                        m_rd.DrawRotatedStringBatch(textItems, false);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The highlight state is saved for the qfhdx check on the next pass.
                            sector.cjkwk = highlighted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// POLAR
        /// Render EventMarkers.
        /// </summary>
        private void RenderPolarEventMarkers()
        {
            // With no axes list, no marker can match an axis, so the method returns without
            // drawing.
            if (m_viewPolar.m_listAxesPolar == null)
                return;

            // Text items for all markers on all axes are collected here, drawn in one batch, and
            // then disposed.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> allItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            for (int axisIndex = 0; axisIndex < m_viewPolar.m_listAxesPolar.Count; axisIndex++)
            {
                Arction.Wpf.Charting.Axes.AxisPolar axis = m_viewPolar.m_listAxesPolar[axisIndex];
                // Markers are matched to the current axis by their cjklt reference, so a marker
                // with no bound axis is never drawn.
                foreach (EventMarkers.PolarEventMarker marker in m_viewPolar.m_listEventMarkers)
                {
                    // POLAR: Update related axis indices.
                    if (marker != null)
                    {
                        marker.yvwgk(m_viewPolar);
                    }

                    if (marker.cjklt == axis && marker.m_bVisible)
                    {
                        List<Arction.RenderingDefinitions.BatchTextDrawItem> markerItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        // Each marker fills a fresh list, which is then appended to the combined
                        // list.
                        RenderPolarEventMarker(marker, markerItems);
                        allItems.AddRange(markerItems);
                    }
                }
            }
            // The batch call is skipped when no marker produced any text.
            if (allItems.Count > 0)
                m_rd.DrawRotatedStringBatch(allItems, false);

            // Every collected item is disposed after drawing, so none of them may be reused
            // afterwards.
            foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in allItems)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Render given PolarEventMarker
        /// </summary>
        private void RenderPolarEventMarker(Arction.Wpf.Charting.EventMarkers.PolarEventMarker marker, List<Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            // A marker without a bound axis is skipped.
            Arction.Wpf.Charting.Axes.AxisPolar axis = marker.cjklt;
            if (axis != null)
            {
                PointFloat axisPoint;
                axis.bgvwq(out double axisOffset, out double axisScale);
                // The marker angle ntbyf is converted from radians to degrees before it is passed
                // to bgvwr, together with the marker's amplitude.
                axis.bgvwr(Extensions.Extensions.RadToDeg(marker.ntbyf), marker.m_dAmplitude, axisOffset, axisScale, out float pointX, out float pointY);
                axisPoint.X = pointX;
                axisPoint.Y = pointY;
                // The offset is added in screen space after mapping, so the point (120,80) with an
                // offset of (5,−3) becomes (125,77).
                PointFloat markerPoint = axisPoint + ExtensionsClass.qiqvc(marker.m_offset);
                // These are the same five clipping tests used for sector titles. Here the
                // ClipInsideGraph test uses the offset point, and a single amplitude serves both
                // the min and max checks.
                if ((!marker.ClipInsideGraph || (!(axis.m_ViewBase.jtatk(markerPoint).ufjlk().SqSum() > 1)))
                    && (marker.m_CenterClipping != CenterClipping.InnerCircle || axis.m_bAmplitudeReversed || !(marker.m_dAmplitude < axis.m_dMinAmplitude))
                    && (marker.m_CenterClipping != CenterClipping.InnerCircle || !axis.m_bAmplitudeReversed || !(marker.m_dAmplitude > axis.m_dMaxAmplitude))
                    && (marker.m_CenterClipping != CenterClipping.Center || axis.m_bAmplitudeReversed || !(marker.m_dAmplitude < ((axis.cjlyk / 2 / -axisScale) + axis.m_dMaxAmplitude)))
                    && (marker.m_CenterClipping != CenterClipping.Center || !axis.m_bAmplitudeReversed || !(marker.m_dAmplitude > ((axis.cjlyk / 2 / axisScale) + axis.m_dMinAmplitude))))
                {
                    DrawMarkerPlain(
                        markerPoint.X, markerPoint.Y, marker,
                        0, ref items, false);

                    // Integer copies of cjlsl are stored only for markers that were drawn, so a
                    // clipped marker keeps its previous cjlsn and cjlso values.
                    marker.cjlsn = (int)marker.cjlsl.X;
                    marker.cjlso = (int)marker.cjlsl.Y;
                }
            }
        }

        /// <summary>
        /// POLAR
        /// Render annotations.
        /// </summary>
        private void RenderPolarAnnotations()
        {
            // Text from every annotation is gathered into one list and drawn once after the loop.
            if (m_viewPolar.m_listAnnotations == null)
                return;
            var items = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            foreach (Annotations.AnnotationBase annotation in m_viewPolar.m_listAnnotations)
            {
                if (annotation != null)
                {
                    annotation.yvwgk(m_viewPolar);
                }
                // An annotation needs to be visible and bound to an axis through cjklt to be
                // drawn.
                if (annotation.m_bVisible && annotation.cjklt != null)
                {
                    dmwtn(annotation, ref items);
                }
            }

            // Unlike the marker batch, this call is made even when the list is empty.
            m_rd.DrawRotatedStringBatch(items);
        }

        /// <summary>
        /// POLAR
        /// Render given LegendBox.
        /// </summary>
        private void RenderPolarLegendBox(fxplt layout)
        {
            // No legend is drawn before rendering is set up, when there is no legend box, or when
            // the legend box is hidden.
            if (m_rd == null) return; // Rendering has not been initialized yet.
            if (m_viewPolar.m_legendBox == null) return;
            if (!m_viewPolar.m_legendBox.m_bVisible) return;

            m_rd.EnableAntiAlias(false);
            // The checkbox size cjkoe is scaled by wteik from its base size and truncated. For
            // example, a base of 12 at 1.5 gives 18.
            Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar legendBox = m_viewPolar.m_legendBox as Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar;

            // Scale dpi dependent visual properties.
            legendBox.cjkoe = (int)(legendBox.m_iLegendBoxCheckBoxSizeBase * wteik);

            if (legendBox != null)
            {
                legendBox.yvwgk(m_viewPolar);
            }

            // This margin of 5 is passed to the layout helper and to every header and item helper
            // below.
            int margin = 5;


            List<SeriesPolar.SeriesBasePolar> seriesList = m_viewPolar.wnair();
            // dmwkw runs before the entry check, so it runs even when there are no series or
            // sectors.
            dmwkw(legendBox, layout.esaow, layout.esaox, layout.esaoy, layout.esaoz, margin, false);

            if (seriesList.Count > 0 || (m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0))
            {

                // entries holds every row, with headers flagged by the third argument set to true,
                // while entryObjects holds objects for item rows only. For example, rows [header,
                // A, B, header, S] pair with objects [A, B, S], so row 4 uses object 2.
                List<fxplb> entries = new List<fxplb>();
                List<object> entryObjects = new List<object>();

                int objectIndex, entryIndex;
                // SeriesType groups area series, line series and sectors. Each group header is
                // added only when its layout flag (esaqx, esaqs or esaqy) is set.
                if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
                {
                    if (layout.esaqx)
                        entries.Add(new fxplb(legendBox.cjktc, RectangleRD.Empty, true)); // Area series
                    foreach (SeriesPolar.AreaSeriesPolar areaSeries in m_viewPolar.m_listAreaSeriesPolar)
                        if (areaSeries.m_bShowInLegendBox) { entries.Add(new fxplb(areaSeries.m_title.m_strTitleText, RectangleRD.Empty)); entryObjects.Add(areaSeries); }

                    if (layout.esaqs)
                        entries.Add(new fxplb(legendBox.cjktd, RectangleRD.Empty, true)); // Line series
                    foreach (SeriesPolar.PointLineSeriesPolar lineSeries in m_viewPolar.m_listPolarLineSeries)
                        if (lineSeries.m_bShowInLegendBox) { entries.Add(new fxplb(lineSeries.m_title.m_strTitleText, RectangleRD.Empty)); entryObjects.Add(lineSeries); }

                    if (layout.esaqy)
                        entries.Add(new fxplb(legendBox.cjkte, RectangleRD.Empty, true)); // Sectors

                    // Polar Sectors
                    if (m_viewPolar.m_listSectors != null)
                    {
                        foreach (SeriesPolar.Sector sector in m_viewPolar.m_listSectors ?? fxpjw<Arction.Wpf.Charting.SeriesPolar.Sector>.fiqbw)
                        {
                            if (sector.m_bShowInLegendBox)
                            {
                                entries.Add(new fxplb(sector.m_title.m_strTitleText, RectangleRD.Empty));
                                entryObjects.Add(sector);
                            }
                        }
                    }
                }
                else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                {
                    // Axes categorization adds a header per axis, then the series from wnais(axis)
                    // and the sectors bound to that axis. A sector bound to no axis is not listed
                    // in this mode.
                    foreach (Axes.AxisPolar axis in m_viewPolar.m_listAxesPolar)
                    {
                        entries.Add(new fxplb(axis.m_title.m_strTitleText, RectangleRD.Empty, true));

                        foreach (SeriesPolar.SeriesBasePolar series in m_viewPolar.wnais(axis))
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                entries.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty));
                                entryObjects.Add(series);
                            }
                        }
                        if (m_viewPolar.m_listSectors != null)
                        {
                            foreach (SeriesPolar.Sector sector in m_viewPolar.m_listSectors ?? fxpjw<Arction.Wpf.Charting.SeriesPolar.Sector>.fiqbw)
                            {
                                if (sector.cjklt == axis && sector.m_bShowInLegendBox)
                                {
                                    entries.Add(new fxplb(sector.m_title.m_strTitleText, RectangleRD.Empty));
                                    entryObjects.Add(sector);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any other categorization gives a flat list of the wnair series followed by
                    // sectors, with no headers.
                    foreach (SeriesPolar.SeriesBasePolar series in seriesList)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            entries.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty));
                            entryObjects.Add(series);
                        }
                    }
                    if (m_viewPolar.m_listSectors != null)
                    {
                        foreach (SeriesPolar.Sector sector in m_viewPolar.m_listSectors ?? fxpjw<Arction.Wpf.Charting.SeriesPolar.Sector>.fiqbw)
                        {
                            if (sector.m_bShowInLegendBox)
                            {
                                entries.Add(new fxplb(sector.m_title.m_strTitleText, RectangleRD.Empty));
                                entryObjects.Add(sector);
                            }
                        }
                    }
                }

                // Both counters start at the first row and the first object before the layout
                // loop.
                objectIndex = 0; entryIndex = 0;
                // These layouts fill row-major across esapb rows and esapd columns. The break
                // leaves only the inner loop, and each later row breaks immediately.
                if (legendBox.m_layout == LegendBoxLayout.Automatic || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Scroll offsets are truncated to integers and are 0 when a scroll bar is
                    // absent.
                    int hScroll = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0, vScroll = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    for (int row = 0; row < layout.esapb; row++)
                    {
                        for (int column = 0; column < layout.esapd; column++)
                        {
                            if (entryIndex >= entries.Count) break;

                            bool isItem = false;
                            // dmwkj draws a header and reports through isItem whether the row
                            // counts as an item.
                            if (entries[entryIndex].pfvgb)
                            {
                                // Render group header.
                                dmwkj(legendBox, layout.esaow, layout.esaox, column, row, layout.esape, layout.esapc, hScroll, vScroll, margin, layout.esapr, legendBox.cjkpn, entries, entryIndex, out isItem, textItems);
                            }
                            else
                            {
                                isItem = true;
                                ColorRD textColor = legendBox.cjknk;
                                // objectIndex selects the object paired with this item row.
                                object entry = entryObjects[objectIndex];
                                SeriesPolar.PointLineSeriesPolar lineSeries = entry as SeriesPolar.PointLineSeriesPolar;
                                // With m_bUseSeriesTitlesColors, series and sectors use their own
                                // title colour, and any other object keeps cjknk.
                                if (legendBox.m_bUseSeriesTitlesColors)
                                {
                                    if (entry is SeriesPolar.SeriesBasePolar series)
                                    {
                                        textColor = series.m_title.cjkkl;
                                    }
                                    else
                                        if (entry is SeriesPolar.Sector sectorEntry)
                                    {
                                        textColor = sectorEntry.m_title.cjkkl;
                                    }
                                }
                                // A palette swatch is drawn only for a point-line series whose
                                // colour style is not Solid and whose palette has entries in
                                // cjkne.
                                bool usePalette = lineSeries != null && lineSeries.m_ColorStyle != ColorStyleInLegendBox.Solid && lineSeries.m_palette != null && 0 < lineSeries.m_palette.cjkne.Count;
                                // dmwjw computes the checkbox, icon, text and palette positions
                                // for this row-major cell.
                                dmwjw(legendBox, layout.esaow, layout.esaox, margin, hScroll, vScroll, row, column, layout.esapc, layout.esape, layout.esapf, layout.esara,
                                    false, out int checkBoxX, out int checkBoxY, out int iconX, out int iconY, out int textX, out int textY, out int paletteX, out int paletteY, ref layout.esapv);
                                if (usePalette)
                                {
                                    // Render palette colors.
                                    dmwjz(paletteX, paletteY, iconX, iconY, lineSeries, layout.esaps, lineSeries.m_bVisible, lineSeries.m_bShowInLegendBox,
                                        0, ColorRD.Transparent, // surface's grid lines not supported in this context.
                                        SurfaceFillStyle.PalettedByValue, lineSeries.m_title, lineSeries.m_palette, lineSeries.m_strUnitsText,
                                        4, layout.esapg, ref layout.esapv, ref layout.esapw, ref layout.esapx, entries, textItems, legendBox);
                                }
                                else
                                {
                                    // Render legend item.
                                    dmwtl(m_viewPolar.m_legendBox, entryObjects[objectIndex], entries[entryIndex].pfvfz, textColor, layout.esaps,
                                        iconX, iconY, legendBox.cjkoe,
                                        textX, textY, legendBox.cjknp, legendBox.cjknq,
                                        checkBoxX, checkBoxY, legendBox.m_bShowCheckboxes, ref textItems);
                                }
                            }
                            // objectIndex advances only for item rows, which keeps it in step with
                            // entryObjects.
                            if (isItem)
                                objectIndex++;
                            entryIndex++;
                        }
                    }
                    // Text is drawn clipped to the legend rectangle from dmwzd. If that rectangle
                    // has no width or height, the text items are not drawn at all.
                    RectangleRD clipRect = dmwzd(legendBox, false);
                    if (clipRect.Height > 0 && clipRect.Width > 0)
                    {
                        // apply legend box clip.
                        RectangleRD previousClip = m_rd.GetClipRect();
                        // The previous clip rectangle is restored after drawing.
                        m_rd.SetClipRect(clipRect);
                        m_rd.DrawRotatedStringBatch(textItems);
                        m_rd.SetClipRect(previousClip);
                    }
                }
                else if (legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    int hScroll = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0, vScroll = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    // Vertical layouts fill column-major. With 2 columns and 3 rows, entries 0 to
                    // 2 go down the first column and entries 3 to 5 down the second.
                    for (int column = 0; column < layout.esapd; column++)
                    {
                        for (int row = 0; row < layout.esapb; row++)
                        {
                            if (entryIndex >= entries.Count) break;

                            bool isItem = false;
                            if (entries[entryIndex].pfvgb)
                            {
                                // Render group header.
                                dmwkj(legendBox, layout.esaow, layout.esaox, column, row, layout.esape, layout.esapc, hScroll, vScroll, margin, layout.esapr, legendBox.cjkpn, entries, entryIndex, out isItem, textItems);
                            }
                            else
                            {
                                isItem = true;
                                ColorRD textColor = legendBox.cjknk;
                                object entry = entryObjects[objectIndex];
                                SeriesPolar.PointLineSeriesPolar lineSeries = entry as SeriesPolar.PointLineSeriesPolar;
                                if (legendBox.m_bUseSeriesTitlesColors)
                                {
                                    if (entry is SeriesPolar.SeriesBasePolar series)
                                    {
                                        textColor = series.m_title.cjkkl;
                                    }
                                    else
                                        if (entry is SeriesPolar.Sector sectorEntry)
                                    {
                                        textColor = sectorEntry.m_title.cjkkl;
                                    }
                                }
                                bool usePalette = lineSeries != null && lineSeries.m_ColorStyle != ColorStyleInLegendBox.Solid && lineSeries.m_palette != null && 0 < lineSeries.m_palette.cjkne.Count;
                                // dmwjx is the column-major counterpart of dmwjw and also takes
                                // layout.esaqz.
                                dmwjx(legendBox, layout.esaow, layout.esaox, margin, hScroll, vScroll, row, column, layout.esapc, layout.esape, layout.esapf, layout.esara, layout.esaqz,
                                    out int checkBoxX, out int checkBoxY, out int iconX, out int iconY, out int textX, out int textY, out int paletteX, out int paletteY, ref layout.esapv);
                                if (usePalette)
                                {
                                    // dmwjy draws the palette for this layout and also takes
                                    // layout.esaph.
                                    dmwjy(paletteX, paletteY, lineSeries, layout.esaps, layout.esaph, false, iconX, iconY, lineSeries.m_bVisible, lineSeries.m_bShowInLegendBox,
                                        0, ColorRD.Transparent, // surface's grid lines not supported in this context.
                                        SurfaceFillStyle.PalettedByValue, lineSeries.m_title, lineSeries.m_palette, lineSeries.m_strUnitsText,
                                        4, layout.esapg, ref layout.esapv, ref layout.esapw, ref layout.esapx, entries, textItems, legendBox);
                                }
                                else
                                {
                                    // Render legend item.
                                    dmwtl(m_viewPolar.m_legendBox, entryObjects[objectIndex], entries[entryIndex].pfvfz, textColor, layout.esaps,
                                        iconX, iconY, legendBox.cjkoe,
                                        textX, textY, legendBox.cjknp, legendBox.cjknq,
                                        checkBoxX, checkBoxY, legendBox.m_bShowCheckboxes, ref textItems);
                                }

                            }
                            if (isItem)
                                objectIndex++;
                            entryIndex++;
                        }
                    }
                    // Text is clipped to the legend rectangle here as well and is skipped when
                    // that rectangle is empty.
                    RectangleRD clipRect = dmwzd(legendBox, false);
                    if (clipRect.Height > 0 && clipRect.Width > 0)
                    {
                        // Apply legend box clip.
                        RectangleRD previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(clipRect);
                        m_rd.DrawRotatedStringBatch(textItems);
                        m_rd.SetClipRect(previousClip);
                    }
                }
            }
            // The clip is reset to Empty at the end of every path that passes the early guards.
            m_rd.SetClipRect(RectangleRD.Empty);
        }

        /// <summary>
        /// POLAR:
        /// Render selection indicators.
        /// </summary>
        private void RenderRoundSelection(Views.ViewRound.ViewRoundBase view)
        {
            // POLAR Selection.
            if (view.dttco != Arction.Wpf.Charting.Views.View2D.vtenj.nnbvp)
                return;
            // The zoom options supply the fills for both the selection rectangle and the zoom-out
            // rectangle.
            Views.ViewRound.ZoomPanOptionsRound zoomOptions = view.vwhvh();
            // A non-empty cjkoo is filled only when its fill style is not None, and its outline
            // cjkoq is drawn after the fill.
            if (view.cjkoo != RectangleRD.Empty)
            {
                if (zoomOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
                    dmwvw(view.cjkoo, zoomOptions.m_zoomRectFill, false, RectangleRD.Empty);
                m_rd.DrawWithDrawData(view.cjkoq);
            }
            // POLAR Zooming
            if (zoomOptions.m_rightToLeftZoomAction != ButtonAction.None && view.cjkop != RectangleRD.Empty)
            {
                // draw selection rectangle
                if (zoomOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
                    dmwvw(view.cjkop, zoomOptions.m_zoomOutRectFill, false, RectangleRD.Empty);
                // The zoom-out branch also draws cjkoq and then draws the points in cjkor.
                m_rd.DrawWithDrawData(view.cjkoq);
                // draw points
                m_rd.DrawWithDrawData(view.cjkor);
            }
        }

        /// <summary>
        /// Draw graph fill in the graph area.
        /// Graph fill is the fill in the area between graph border (inside edge including border) and axes.
        /// </summary>
        private void RenderRoundGraphFill(Views.ViewRound.ViewRoundBase view)
        {
            // A missing fill or a None fill style means nothing is drawn.
            if (view.m_fillGraph == null || view.m_fillGraph.m_enumStyle == RectFillStyle.None)
                return;

            PointFloat center = view.khcbz;
            float diameter = view.khcca;

            // edwit receives the corners (0,0) to (wtefr,wtefq), the centre and the radius. When
            // it returns false, the fill is masked by dmwsy over a full circle from 0 to 2π.
            bool useStencil = !MathRoutines.edwit(new PointFloat[] { new PointFloat(0, 0), new PointFloat(wtefr, 0), new PointFloat(wtefr, wtefq), new PointFloat(0, wtefq) }, center, diameter / 2);
            if (useStencil)
            {
                dmwsy(new PointFloat(center.X, center.Y), diameter / 2, 0, Math.PI * 2);
            }

            // The fill rectangle is the square that bounds the circle. A centre of (300,200) and a
            // diameter of 100 give (250,150,100,100).
            RectangleRD fillRect = new RectangleRD(center.X - diameter / 2, center.Y - diameter / 2, diameter, diameter);

            dmwvw(fillRect, view.m_fillGraph, false, view.cjkou);
            // The stencil is disabled only when it was enabled above.
            if (useStencil) m_rd.DisableStencil();
        }

        /// <summary>
        /// Create and return render item of round view axis title.
        /// </summary>
        private BatchTextDrawItem CreateRoundAxisTitleItem(Views.ViewRound.ViewRoundBase view, Arction.Wpf.Charting.Axes.AxisRoundBase axis, RoundAxisTitle title, PointFloat center, double size, double angle, double offsetPercentage, ref List<BatchTextDrawItem> items)
        {
            Alignment vertAlign = Alignment.Center, horzAlign = Alignment.Center;

            float titleX = center.X, titleY = center.Y;
            // verticalOffset stays 0, so Top and Bottom alignment shift the title by
            // m_iDistanceFromAxis alone, and Center leaves it on the centre line.
            int verticalOffset = 0, radialOffset = 0;

            switch (title.m_enumVertAlign)
            {
                case AlignmentVertical.Top:
                    titleY -= verticalOffset + title.m_iDistanceFromAxis;
                    break;
                case AlignmentVertical.Bottom:
                    titleY += verticalOffset + title.m_iDistanceFromAxis;
                    break;
            }

            // The offset percentage applies to the radius, size/2. With size 400 and offset 25,
            // innerRadius is 50 and radialSpace is 150.
            int innerRadius = (int)(offsetPercentage * size / 200);
            int radialSpace = (int)(size / 2 - innerRadius);
            // Integer arithmetic truncates the result. With 40% of 150 plus 5 pixels, radialOffset
            // is 65, so the title sits 115 pixels right of the centre before rotation.
            radialOffset = (title.m_iRadialOffsetPercentage * radialSpace) / 100 + title.m_iRadialOffsetPixels;

            titleX += innerRadius + radialOffset;

            double rotation = angle;
            PointFloat rotatedPoint = new PointFloat(titleX, titleY);
            // deshw updates rotatedPoint by reference from the centre and the rotation while the
            // rotation is still in radians. It is converted to degrees only afterwards.
            Axes.AxisRoundBase.deshw(center, ref rotatedPoint, rotation);
            rotation = MathRoutines.RadiansAsDegrees(rotation);

            // Align rotation to axis
            if (axis.m_bReversed)
            {
                // On a reversed axis, the title angle is subtracted instead of added.
                rotation -= title.m_dAngle;
            }
            else
            {
                rotation += title.m_dAngle;
            }

            // Normalize.
            rotation = (rotation + 10 * 360.0) % 360.0;

            // Avoid upside down
            if (rotation > 90 && rotation < 270)
            {
                // Before this step, adding 3600 and taking modulo 360 keeps any rotation down to
                // −3600 non-negative, so −30 becomes 330. Angles strictly between 90 and 270 are
                // then flipped by 180, so 120 becomes 300, while exactly 90 or 270 stays.
                rotation = (rotation + 180) % 360;
            }

            // The rotated position is truncated to whole pixels.
            titleX = (int)(rotatedPoint.X);
            titleY = (int)(rotatedPoint.Y);

            PointFloat position = new PointFloat(titleX, titleY);
            // When cjklq is set, the computed position is replaced by the one from axis.ifduh.
            if (title.cjklq)
            {
                position = axis.ifduh(title);
            }

            // Create render item.
            BatchTextDrawItem titleItem = new BatchTextDrawItem(title, title, title.m_strTitleText, position, title.cjkkm, title.cjkkl,
                horzAlign, vertAlign, rotation, ref title.cjkzk);


            // check for mouse highlight.
            if (view.cjkoz.axugp == title && title.m_mouseHighlight != MouseOverHighlight.None)
                titleItem.m_color = dmwwb(title);

            // Use shadow.
            items.AddRange(title.m_shadow.gwxpa(titleItem));

            // The title item follows its shadows in the caller's list and is also returned to the
            // caller.
            items.Add(titleItem);
            return titleItem;
        }
    }
}
