/*
 * Draws the polar view's sectors, event markers and annotations through the render device m_rd,
 * reading their cached geometry from m_viewPolar. Sectors are drawn axis by axis, filtered by the
 * behind flag: the fill is masked by a stencil, the border is optionally clipped to the graph
 * area, and the title is drawn as its own text batch. Event markers from all axes go into one
 * list, are drawn in a single batch, and are then disposed. Annotations are layered in a fixed
 * order: shadow, arrow, fill, highlight, border, text, then handles. Their grouped texts go out in
 * one batch at the end. The mouse state in FS.Item, the reusable highlight fill ao and the counter
 * ar are shared across these passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Extensions;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.Titles;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Draws only sectors whose m_bIsBehind equals behind, so a pass with true and a pass with
        /// false together cover each visible sector once.
        /// </summary>
        private void DrawPolarSectors(bool behind)
        {
            // Returns without drawing when there is no polar view or no axis list.
            if (this.m_viewPolar == null || this.m_viewPolar.TV == null)
            {
                return;
            }
            // Axes form the outer loop and sectors the inner one, and a sector is drawn only in
            // the pass for the axis it references. Output is therefore grouped by axis order
            // rather than by sector list order.
            foreach (AxisPolar axis in this.m_viewPolar.TV)
            {
                if (this.m_viewPolar.m_listSectors != null)
                {
                    IEnumerable<Sector> sectors = this.m_viewPolar.m_listSectors;
                    foreach (Sector sector in sectors ?? Enumerable.Empty<Sector>())
                    {
                        if (sector != null)
                        {
                            // Runs for every sector on every axis iteration, so with three axes
                            // each sector gets YEC three times per call.
                            sector.YEC(this.m_viewPolar);
                        }
                        // Binds FP from the index only when it is unset and the index lies in [0,
                        // Count). With two axes, index 1 binds TV[1], while index 2 leaves FP null
                        // and the sector is never drawn.
                        if (sector.FP == null && 0 <= sector.m_iAssignPolarAxisIndex && sector.m_iAssignPolarAxisIndex < this.m_viewPolar.TV.Count)
                        {
                            sector.FP = this.m_viewPolar.TV[sector.m_iAssignPolarAxisIndex];
                        }
                        if (sector.FP != null && object.ReferenceEquals(sector.FP, axis) && sector.m_bVisible && sector.m_bIsBehind == behind)
                        {
                            bool highlighted = false;
                            // Only the first non-idle sector met claims FS.Item; later ones leave
                            // the existing item in place.
                            if (sector.LO != MouseItemBase.ObjectMouseState.Idle && this.m_viewPolar.FS.Item == null)
                            {
                                this.m_viewPolar.FS.Item = sector;
                            }
                            // Blink uses the colour in ag, while other modes use
                            // SimpleHighlightGradient at alpha 128; ao is the overlay fill painted
                            // over the sector further down.
                            if (sector.IsHighlighted())
                            {
                                highlighted = true;
                                if (sector.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    sector.AB = true;
                                    this.ao.m_color = this.ag;
                                }
                                else
                                {
                                    sector.AB = true;
                                    this.ao.m_color = System.Drawing.Color.FromArgb(128, DefaultColors.SimpleHighlightGradient);
                                }
                            }
                            else
                            {
                                sector.AB = false;
                            }
                            // IZ holds the previous pass's highlight state, so GHC also reruns on
                            // the pass where a sector stops being highlighted, not only while it
                            // is highlighted or NO is set.
                            if (sector.IZ || sector.NO | highlighted)
                            {
                                sector.GHC();
                            }
                            // The stencil is cleared and SLB is drawn into it, so the fill of the
                            // KLB bounds shows only inside the sector shape. The int cast
                            // truncates the bounds, so X 10.7 becomes 10.
                            if (sector.SLB != null)
                            {
                                this.m_rd.EnableAntiAlias(true);
                                this.m_rd.ClearStencil(this.AF, 0);
                                this.m_rd.DrawDataAsStencil(sector.SLB);
                                var fillRect = new System.Drawing.Rectangle((int)sector.KLB.X, (int)sector.KLB.Y, (int)sector.KLB.Width, (int)sector.KLB.Height);
                                this.EWC(sector.KLB, sector.m_fill, false, fillRect);
                                // The highlight overlay reuses the same stencil and rectangle, so
                                // it tints exactly the filled area.
                                if (sector.IsHighlighted())
                                {
                                    this.EWC(sector.KLB, this.ao, false, fillRect);
                                }
                                // Turning the stencil off here keeps the border and title from
                                // being masked by the fill shape.
                                this.m_rd.DisableStencil();
                            }
                            if (sector.TLB != null)
                            {
                                // Border antialiasing is on only for LineAntialias.Normal, and it
                                // is reset to false once the border is drawn.
                                this.m_rd.EnableAntiAlias(sector.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                                bool clipInside = sector.ClipInsideGraph;
                                // With ClipInsideGraph set, UOD runs and the WOD data for this
                                // axis becomes the stencil, so the border is cut at the graph
                                // area; otherwise it is drawn unmasked.
                                if (clipInside)
                                {
                                    this.m_viewPolar.UOD();
                                    DrawData clipData = this.ViewPolar.WOD(axis, true, false);
                                    this.m_rd.ClearStencil(this.AF, 0);
                                    this.m_rd.DrawDataAsStencil(clipData);
                                }
                                this.m_rd.DrawWithDrawData(sector.TLB);
                                if (clipInside)
                                {
                                    this.m_rd.DisableStencil();
                                }
                                this.m_rd.EnableAntiAlias(false);
                            }
                            PolarSectorTitle title = sector.m_title;
                            // Projects the sector's min and max amplitudes at angle 0 to screen
                            // points, which feed only the clipping tests that decide whether the
                            // title is drawn.
                            axis.OJE(out double projOffset, out double projScale);
                            axis.PJE(0, sector.m_dMinAmplitude, projOffset, projScale, out float minX, out float minY, false);
                            axis.PJE(0, sector.m_dMaxAmplitude, projOffset, projScale, out float maxX, out float maxY, false);
                            if (title.m_bVisible)
                            {
                                // For a clipped, non-reversed sector, the title is hidden when
                                // QOD(...).AED().SqSum() for the min-amplitude point exceeds 1. A
                                // reversed axis tests the max-amplitude point instead.
                                if (!sector.ClipInsideGraph || axis.m_bAmplitudeReversed || !(axis.m_ViewBase.QOD(new Arction.RenderingDefinitions.PointFloat(minX, minY), false).AED().SqSum() > 1))
                                {
                                    if (!sector.ClipInsideGraph || !axis.m_bAmplitudeReversed || !(axis.m_ViewBase.QOD(new Arction.RenderingDefinitions.PointFloat(maxX, maxY), false).AED().SqSum() > 1))
                                    {
                                        // With InnerCircle clipping, the title is hidden when the
                                        // sector lies wholly past the axis's inner end. For a
                                        // non-reversed axis that means sector max < axis min; for
                                        // a reversed one, sector min > axis max.
                                        if (sector.CenterClipping != CenterClipping.InnerCircle || axis.m_bAmplitudeReversed || !(sector.m_dMaxAmplitude < axis.m_dMinAmplitude))
                                        {
                                            if (sector.CenterClipping != CenterClipping.InnerCircle || !axis.m_bAmplitudeReversed || !(sector.m_dMinAmplitude > axis.m_dMaxAmplitude))
                                            {
                                                // With Center clipping on a non-reversed axis, the
                                                // threshold is EXB/2/-projScale + axis max. With EXB
                                                // 20, projScale 2 and max 100 this gives 95, so a
                                                // sector max of 90 hides the title.
                                                if (sector.CenterClipping != CenterClipping.Center || axis.m_bAmplitudeReversed || !(sector.m_dMaxAmplitude < axis.EXB / 2 / -projScale + axis.m_dMaxAmplitude))
                                                {
                                                    // Reversed counterpart: the threshold is
                                                    // EXB/2/projScale + axis min. With EXB 20, projScale
                                                    // 2 and min 0 this gives 5, so a sector min above 5
                                                    // hides the title.
                                                    if (sector.CenterClipping != CenterClipping.Center || !axis.m_bAmplitudeReversed || !(sector.m_dMinAmplitude > axis.EXB / 2 / projScale + axis.m_dMinAmplitude))
                                                    {
                                                        // KV is a shared list cleared for every title, so
                                                        // each sector title is sent in its own batch call.
                                                        List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems = this.m_viewPolar.KV;
                                                        textItems.Clear();
                                                        Font font = title.m_font;
                                                        // The text size is measured by BG only while ICB is
                                                        // Rectangle.Empty; once set, it is reused on later
                                                        // passes.
                                                        if (title.ICB == Rectangle.Empty)
                                                        {
                                                            title.ICB = this.BG(title.m_strTitleText, font);
                                                        }
                                                        // LLB is recomputed through axis.DIC only when CP is
                                                        // set; otherwise the position from an earlier pass
                                                        // is used.
                                                        if (title.CP)
                                                        {
                                                            sector.LLB = axis.DIC(title);
                                                        }
                                                        var textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(sector, title, title.m_strTitleText, sector.LLB, font, title.m_color, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, title.m_dAngle, ref title.ICB);
                                                        // The colour from JWC replaces the title colour only
                                                        // when the title is the current mouse item and
                                                        // highlighting is not None.
                                                        if (this.m_viewPolar.FS.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
                                                        {
                                                            textItem.m_color = this.JWC(title);
                                                        }
                                                        // Shadow items are added before the text item so the
                                                        // text is drawn over them in the batch.
                                                        textItems.AddRange(title.m_shadow.HFD(textItem));
                                                        textItems.Add(textItem);
                                                        // The box is centred on the point from LQC. A centre
                                                        // of (100,50) with ICB 40x10 gives (80,45,40,10),
                                                        // and m_rectDraw stores it truncated to ints.
                                                        PointFloat center = this.LQC(textItem, this.BG);
                                                        var titleRect = new System.Drawing.RectangleF(center.X - title.ICB.Width / 2, center.Y - title.ICB.Height / 2, title.ICB.Width, title.ICB.Height);
                                                        title.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
                                                        // The title background and border are drawn before
                                                        // the text batch so the text lands on top of them.
                                                        this.FWC(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, System.Drawing.RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
                                                        this.m_rd.DrawRotatedStringBatch(textItems, false);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Stores this pass's highlight state for the GHC check on the next
                            // pass.
                            sector.IZ = highlighted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers marker draw items for every axis into one list, sends them in a single batch,
        /// and then disposes all of them.
        /// </summary>
        private void DrawPolarEventMarkers()
        {
            if (this.m_viewPolar.TV == null)
            {
                return;
            }
            var allItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            for (var axisIndex = 0; axisIndex < this.m_viewPolar.TV.Count; axisIndex++)
            {
                AxisPolar axis = this.m_viewPolar.TV[axisIndex];
                // A marker is drawn only in the pass for the axis its FP references, so a marker
                // with no axis is skipped.
                foreach (PolarEventMarker marker in this.m_viewPolar.m_listEventMarkers)
                {
                    if (marker != null)
                    {
                        marker.YEC(this.m_viewPolar);
                    }
                    if (object.ReferenceEquals(marker.FP, axis) && marker.m_bVisible)
                    {
                        var markerItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                        this.DrawPolarEventMarker(marker, markerItems);
                        allItems.AddRange(markerItems);
                    }
                }
            }
            // The batch call is skipped when no marker produced items.
            if (allItems.Count > 0)
            {
                this.m_rd.DrawRotatedStringBatch(allItems, false);
            }
            // The items are disposed right after drawing and are not kept beyond this call.
            foreach (var item in allItems)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Appends the marker's draw items to items and records its symbol position; nothing
        /// happens when the marker has no axis.
        /// </summary>
        private void DrawPolarEventMarker(PolarEventMarker marker, List<Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            AxisPolar axis = marker.FP;
            if (axis != null)
            {
                var position = new Arction.RenderingDefinitions.PointFloat();
                axis.OJE(out double projOffset, out double projScale);
                // Unlike the sector title tests, which project at angle 0, the marker's AUB is
                // converted from radians to degrees and used as the projection angle.
                axis.PJE(marker.AUB.RadToDeg(), marker.m_dAmplitude, projOffset, projScale, out var x, out float y, false);
                position.X = x;
                position.Y = y;
                // The offset from XB is added after projection, so the clip test and the symbol
                // both use the shifted screen point.
                Arction.RenderingDefinitions.PointFloat location = position + marker.m_offset.XB();
                // These are the same tests that decide sector titles, but they are applied to the
                // single m_dAmplitude rather than a min/max range. The outside-graph test uses the
                // offset location.
                if (!marker.ClipInsideGraph || !(axis.m_ViewBase.QOD(location, false).AED().SqSum() > 1))
                {
                    if (marker.m_CenterClipping != CenterClipping.InnerCircle || axis.m_bAmplitudeReversed || !(marker.m_dAmplitude < axis.m_dMinAmplitude))
                    {
                        if (marker.m_CenterClipping != CenterClipping.InnerCircle || !axis.m_bAmplitudeReversed || !(marker.m_dAmplitude > axis.m_dMaxAmplitude))
                        {
                            if (marker.m_CenterClipping != CenterClipping.Center || axis.m_bAmplitudeReversed || !(marker.m_dAmplitude < axis.EXB / 2 / -projScale + axis.m_dMaxAmplitude))
                            {
                                if (marker.m_CenterClipping != CenterClipping.Center || !axis.m_bAmplitudeReversed || !(marker.m_dAmplitude > axis.EXB / 2 / projScale + axis.m_dMinAmplitude))
                                {
                                    // YYC adds the symbol's items to the list through ref. WTB and
                                    // XTB then keep the integer-truncated corner of
                                    // m_rectSymbolPage0.
                                    this.YYC<PointShapeStyle>(location.X, location.Y, marker, 0, ref items, false, true, null);
                                    marker.WTB = (int)marker.m_rectSymbolPage0.X;
                                    marker.XTB = (int)marker.m_rectSymbolPage0.Y;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each visible annotation that has an axis, layered shadow, arrow, fill, highlight,
        /// border, text and handles, so each later layer covers the earlier ones.
        /// </summary>
        private void DrawPolarAnnotations()
        {
            if (this.m_viewPolar.m_listAnnotations == null)
            {
                return;
            }
            var textItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            foreach (AnnotationPolar annotation in this.m_viewPolar.m_listAnnotations)
            {
                if (annotation != null)
                {
                    annotation.YEC(this.m_viewPolar);
                }
                if (annotation.m_bVisible && annotation.FP != null)
                {
                    // When HCC[0] is set, GHC is called with (-1, -1, 0) before the cached data is
                    // read below.
                    if (annotation.HCC[0])
                    {
                        annotation.GHC(-1, -1, 0);
                    }
                    object clipData = null;
                    // Clears any clip rectangle left by earlier drawing before this annotation is
                    // drawn.
                    this.m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
                    object shadowData = null;
                    object arrowData = null;
                    object arrowStartData = null;
                    object arrowEndData = null;
                    object fillData = null;
                    object borderData = null;
                    object roundedData = null;
                    object firstHandle = null;
                    object secondHandle = null;
                    object[] sideHandles = null;
                    object lastHandle = null;
                    // Centre, size, text placement and every draw-data object are read once into
                    // locals from the annotation's cached values.
                    PointFloat center = annotation.IDC;
                    SizeFloat size = annotation.KDC;
                    PointFloat textPosition = annotation.XCC;
                    PointFloat textOffset = annotation.ZCC;
                    shadowData = annotation.PBC;
                    arrowData = annotation.HBC;
                    arrowStartData = annotation.JBC;
                    arrowEndData = annotation.LBC;
                    fillData = annotation.KJB;
                    borderData = annotation.MJB;
                    roundedData = annotation.NBC;
                    firstHandle = annotation.YBC;
                    secondHandle = annotation.UBC;
                    sideHandles = annotation.SBC;
                    lastHandle = annotation.WBC;
                    // The shadow is a solid fill of the annotation box shifted by the shadow
                    // offset and masked by shadowData. A centre of (200,100), size 60x30 and
                    // offset (3,3) give the rect (173,88,60,30).
                    if (annotation.m_shadow.m_bVisible && shadowData != null)
                    {
                        this.m_rd.EnableAntiAlias(true);
                        this.m_rd.ClearStencil(this.AF, 0);
                        this.m_rd.DrawDataAsStencil(shadowData);
                        if (clipData != null)
                        {
                            this.m_rd.DrawDataAsStencil(clipData);
                        }
                        var shadowRect = new System.Drawing.RectangleF(center.X - size.Width / 2 + annotation.m_shadow.m_offset.m_iX, center.Y - size.Height / 2 + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);
                        var shadowFill = new Fill(null);
                        shadowFill.m_color = annotation.m_shadow.m_color;
                        shadowFill.m_enumGradientFillType = GradientFill.Solid;
                        this.FWC(shadowRect, annotation.MDC, shadowFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                        this.m_rd.DisableStencil();
                        this.m_rd.EnableAntiAlias(false);
                        // The temporary shadow fill is created and disposed on every pass.
                        shadowFill.Dispose();
                    }
                    if (arrowData != null)
                    {
                        // Arrow antialiasing is on for any mode other than None, unlike the sector
                        // border, which needs Normal.
                        bool arrowAntiAlias = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
                        if (arrowAntiAlias)
                        {
                            this.m_rd.EnableAntiAlias(true);
                        }
                        // VL is drawn into the stencil and the fill region is then cleared from
                        // it, so the arrow and its end caps show only outside the annotation body.
                        if (fillData != null)
                        {
                            this.m_rd.ClearStencil(this.AF, 0);
                            this.m_rd.DrawDataAsStencil(this.VL);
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
                        if (fillData != null)
                        {
                            this.m_rd.DisableStencil();
                        }
                        if (arrowAntiAlias)
                        {
                            this.m_rd.EnableAntiAlias(false);
                        }
                    }
                    if (fillData != null)
                    {
                        // Antialiasing is on while the fill stencil is built only when the border
                        // is not both visible and Normal-antialiased. It is switched off again
                        // before the fill is painted.
                        bool borderAntiAliased = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
                        if (!borderAntiAliased)
                        {
                            this.m_rd.EnableAntiAlias(true);
                        }
                        this.m_rd.ClearStencil(this.AF, 0);
                        this.m_rd.DrawDataAsStencil(fillData);
                        if (clipData != null)
                        {
                            this.m_rd.DrawDataAsStencil(clipData);
                        }
                        // The rounded outline joins the stencil only for the three rounded styles,
                        // even when roundedData exists for others.
                        if (roundedData != null)
                        {
                            if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
                            {
                                this.m_rd.DrawDataAsStencil(roundedData);
                            }
                        }
                        if (!borderAntiAliased)
                        {
                            this.m_rd.EnableAntiAlias(false);
                        }
                        // The fill box is centred on IDC with the KDC size and painted through the
                        // stencil built above.
                        var fillRect = new System.Drawing.RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
                        this.FWC(fillRect, annotation.MDC, annotation.m_fill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                        // The hover overlay is drawn only when the mouse state is not Idle and OO
                        // is false. Blink uses the colour in ad and advances ar, while Simple uses
                        // SimpleHighlightGradient, both at alpha 100.
                        if (annotation.LO != MouseItemBase.ObjectMouseState.Idle && !annotation.OO)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                Color highlightColor = DefaultColors.SimpleHighlightGradient;
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlightColor = this.ad;
                                    this.ar++;
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlightColor = DefaultColors.SimpleHighlightGradient;
                                }
                                var highlightFill = new Fill(null);
                                highlightFill.m_color = System.Drawing.Color.FromArgb(100, highlightColor);
                                highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                                highlightFill.m_enumGradientFillType = GradientFill.Solid;
                                this.FWC(fillRect, annotation.MDC, highlightFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                                highlightFill.Dispose();
                                highlightFill = null;
                            }
                        }
                        // The stencil is disabled only after both the fill and its overlay are
                        // drawn, so both share the same mask.
                        this.m_rd.DisableStencil();
                    }
                    if (borderData != null)
                    {
                        bool borderAntiAlias = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
                        if (borderAntiAlias)
                        {
                            this.m_rd.EnableAntiAlias(true);
                        }
                        // The border is drawn by FOC from borderData, and antialiasing is on
                        // unless its mode is None.
                        this.FOC(0, annotation, borderData);
                        if (borderAntiAlias)
                        {
                            this.m_rd.EnableAntiAlias(false);
                        }
                    }
                    if (annotation.m_textStyle.m_bVisible)
                    {
                        // TDC is rebuilt by OYC on each pass. Only with m_bLayerGrouping are its
                        // items copied into the shared list for the single batch at the end.
                        annotation.TDC.Clear();
                        this.OYC(annotation, textPosition, textOffset);
                        if (annotation.m_bLayerGrouping)
                        {
                            textItems.AddRange(annotation.TDC);
                        }
                    }
                    // Handles are drawn only when OO is set. Each handle is swapped for a
                    // highlighted triangle copy at alpha 50 when it matches the hovered handle,
                    // and that copy is disposed right after drawing.
                    if (annotation.OO)
                    {
                        this.m_rd.EnableAntiAlias(true);
                        if (firstHandle != null)
                        {
                            object highlighted = null;
                            // The first handle counts as hovered when ICC is XL.J or MCC is YL.J.
                            // Blink mode also advances ar.
                            if (annotation.ICC == Arction.WinForms.Charting.Annotations.AnnotationBase.XL.J || annotation.MCC == Arction.WinForms.Charting.Annotations.AnnotationBase.YL.J)
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(firstHandle, DefaultColors.SimpleHighlightGradient, 50);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(firstHandle, this.ad, 50);
                                    this.ar++;
                                }
                            }
                            if (highlighted != null)
                            {
                                this.m_rd.DrawWithDrawData(highlighted);
                                DrawData.DisposeAndNull(ref highlighted);
                            }
                            else
                            {
                                this.m_rd.DrawWithDrawData(firstHandle);
                                // Only the local reference is cleared; the annotation still holds
                                // YBC.
                                firstHandle = null;
                            }
                        }
                        if (secondHandle != null)
                        {
                            object highlighted = null;
                            // The second handle matches on XL.I or YL.I and is handled the same
                            // way as the first.
                            if (annotation.ICC == Arction.WinForms.Charting.Annotations.AnnotationBase.XL.I || annotation.MCC == Arction.WinForms.Charting.Annotations.AnnotationBase.YL.I)
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(secondHandle, DefaultColors.SimpleHighlightGradient, 50);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(secondHandle, this.ad, 50);
                                    this.ar++;
                                }
                            }
                            if (highlighted != null)
                            {
                                this.m_rd.DrawWithDrawData(highlighted);
                                DrawData.DisposeAndNull(ref highlighted);
                            }
                            else
                            {
                                this.m_rd.DrawWithDrawData(secondHandle);
                                secondHandle = null;
                            }
                        }
                        if (sideHandles != null)
                        {
                            var handleIndex = 0;
                            foreach (object handle in sideHandles)
                            {
                                object highlighted = null;
                                // A side handle is highlighted when ICC is XL.H or KCC equals its
                                // index. XL.H therefore highlights all of them, while KCC 2
                                // highlights only the third.
                                if (annotation.ICC == Arction.WinForms.Charting.Annotations.AnnotationBase.XL.H || annotation.KCC == handleIndex)
                                {
                                    if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handle, DefaultColors.SimpleHighlightGradient, 50);
                                    }
                                    else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handle, this.ad, 50);
                                        this.ar++;
                                    }
                                }
                                if (highlighted != null)
                                {
                                    this.m_rd.DrawWithDrawData(highlighted);
                                    DrawData.DisposeAndNull(ref highlighted);
                                }
                                else
                                {
                                    this.m_rd.DrawWithDrawData(handle);
                                }
                                handleIndex++;
                            }
                            sideHandles = null;
                        }
                        if (lastHandle != null)
                        {
                            object highlighted = null;
                            // The last handle matches on XL.F or YL.F and is handled like the
                            // first two.
                            if (annotation.ICC == Arction.WinForms.Charting.Annotations.AnnotationBase.XL.F || annotation.MCC == Arction.WinForms.Charting.Annotations.AnnotationBase.YL.F)
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(lastHandle, DefaultColors.SimpleHighlightGradient, 50);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(lastHandle, this.ad, 50);
                                    this.ar++;
                                }
                            }
                            if (highlighted != null)
                            {
                                this.m_rd.DrawWithDrawData(highlighted);
                                DrawData.DisposeAndNull(ref highlighted);
                            }
                            else
                            {
                                this.m_rd.DrawWithDrawData(lastHandle);
                                lastHandle = null;
                            }
                        }
                        // Antialiasing is reset after the handles so later drawing starts with it
                        // off.
                        this.m_rd.EnableAntiAlias(false);
                    }
                }
            }
            // One batch draws the grouped annotation texts gathered from all annotations, and it
            // is called even when the list is empty.
            this.m_rd.DrawRotatedStringBatch(textItems, false);
        }
    }
}
