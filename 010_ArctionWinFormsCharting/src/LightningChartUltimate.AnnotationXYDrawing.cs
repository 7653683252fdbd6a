/*
 * Draws the XY view's annotations, band titles and filled rectangles, and sends bar series to a
 * drawing routine chosen by bar orientation. DrawAnnotationXY refreshes an annotation's geometry
 * and works out clip rectangles. It then draws, in order, the shadow, the arrow, the body fill
 * with any mouse highlight, the border, the text (through DrawAnnotationText) and the handles.
 * Each of these comes from draw data cached on the annotation per page: index 0 uses one set and
 * any other index uses a second set. All drawing goes through the shared renderer m_rd, whose clip
 * rectangle, stencil and antialias state each step sets, and some steps restore. Text and band
 * titles are either drawn at once or collected as batch items for later drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Returns bounds unchanged, so callers get back exactly what they passed. pageIndex 0
        /// reads the first cached geometry set (IDC, KDC, PBC and so on) and any other value reads
        /// the second set (JDC, LDC, QBC and so on). A non-null segment switches geometry refresh
        /// and clipping to that segment. Steps run in a fixed order: later steps rely on the clip
        /// rectangle and stencil state left by earlier ones.
        /// </summary>
        private Rectangle DrawAnnotationXY(double valueX, double valueY, int pageIndex, int index, Rectangle bounds, AnnotationXY annotation, global::A.FE segment = null)
        {
            // The annotation must be set up for this view before its text style, axes and geometry
            // are used; the checks below resolve missing axes from the assigned indices only when
            // DP or EP is still null.
            if (!annotation.NOE(this.m_viewXY))
            {
                annotation.YEC(this.m_viewXY);
            }
            if (annotation.m_textStyle != null)
            {
                annotation.m_textStyle.YEC(annotation);
            }
            if (annotation.DP == null)
            {
                annotation.RAE(annotation.m_iAssignXAxisIndex);
            }
            if (annotation.EP == null)
            {
                annotation.QAE(annotation.m_iAssignYAxisIndex);
            }
            // With a segment, geometry is rebuilt on every call: from the segment when sizing is
            // AxisValuesBoundaries, otherwise from the passed values. Without a segment, it is
            // rebuilt only when the page's HCC flag is set.
            if (global::A.FE.O(segment, null))
            {
                if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                {
                    annotation.GHC(segment, pageIndex, false);
                }
                else
                {
                    annotation.GHC(valueX, valueY, pageIndex);
                }
            }
            else
            {
                if (annotation.HCC[pageIndex])
                {
                    annotation.GHC(valueX, valueY, pageIndex);
                }
            }
            // Segment clipping applies only when all four conditions hold: JLE on the X axis is
            // true for this page, the annotation asks for clipping on scale breaks, this is page
            // 0, and the X axis does not scroll. It stays false when no X axis is assigned.
            bool clipOnScaleBreak = false;
            if (annotation.DP != null)
            {
                clipOnScaleBreak = annotation.DP.JLE(pageIndex) && annotation.m_bClipOnScaleBreak && pageIndex == 0 && annotation.DP.m_enumScrollMode == XAxisScrollMode.None;
            }
            // The default clip starts at the origin with size aw by av. The arrow clip is kept
            // separately because in segment mode it can be wider than the body clip.
            Rectangle clipRect = new Rectangle(0, 0, this.aw, this.av);
            Rectangle arrowClipRect = clipRect;
            if (annotation.m_bLimitInsideGraphMargins)
            {
                clipRect = this.m_viewXY.AU;
                arrowClipRect = clipRect;
            }
            // In sweeping mode, page 0 is clipped to MYB and other pages to NYB, and the arrow
            // shares that clip. This branch takes priority over any segment clipping below.
            if (annotation.m_bClipWhenXAxisSweeping && annotation.DP != null && annotation.DP.m_enumScrollMode == XAxisScrollMode.Sweeping)
            {
                if (pageIndex == 0)
                {
                    clipRect.Intersect(annotation.DP.MYB);
                }
                else
                {
                    clipRect.Intersect(annotation.DP.NYB);
                }
                arrowClipRect = clipRect;
            }
            else
            {
                if (global::A.FE.O(segment, null))
                {
                    // When segment clipping is on, body and arrow are both confined to the
                    // segment's rectangle J, truncated to whole pixels.
                    if (clipOnScaleBreak)
                    {
                        clipRect.Intersect(new Rectangle((int)segment.J.X, (int)segment.J.Y, (int)segment.J.Width, (int)segment.J.Height));
                        arrowClipRect = clipRect;
                    }
                    else
                    {
                        if (!annotation.m_bLimitInsideGraphMargins)
                        {
                            arrowClipRect = clipRect;
                        }
                        else
                        {
                            // The arrow clip spans the segment horizontally, widened by the gap
                            // stored for segment I. On a reversed axis it is shifted left by the
                            // same gap, so the gap ends up on the opposite side. Example: left
                            // 100, width 200, gap 10 gives X 100 and width 210, or X 90 and width
                            // 210 when reversed.
                            arrowClipRect.X = MathRoutines.RoundToInt(segment.J.Left);
                            arrowClipRect.Width = MathRoutines.RoundToInt(segment.J.Width);
                            // A negative segment index has no gap entry, so the width is left at
                            // the segment width.
                            if (0 <= segment.I)
                            {
                                int gap = MathRoutines.RoundToInt(annotation.DP.DZB[segment.I].m_fGap);
                                arrowClipRect.Width += gap;
                                if (annotation.DP.m_bReversed)
                                {
                                    arrowClipRect.X -= gap;
                                }
                            }
                        }
                    }
                }
            }
            object shadowData = null;
            object arrowData = null;
            object arrowStartData = null;
            object arrowEndData = null;
            object bodyData = null;
            object borderData = null;
            object cornerData = null;
            object targetHandleData = null;
            object bodyHandleData = null;
            object[] resizeHandleData = null;
            object rotateHandleData = null;
            PointFloat center;
            SizeFloat size;
            PointFloat textPosition;
            PointFloat textAnchor;
            // Page 0 and other pages keep separate cached geometry and draw data. Both sets have
            // to be built by the geometry refresh above for the matching page.
            if (pageIndex == 0)
            {
                center = annotation.IDC;
                size = annotation.KDC;
                textPosition = annotation.XCC;
                textAnchor = annotation.ZCC;
                shadowData = annotation.PBC;
                arrowData = annotation.HBC;
                arrowStartData = annotation.JBC;
                arrowEndData = annotation.LBC;
                bodyData = annotation.KJB;
                borderData = annotation.MJB;
                cornerData = annotation.NBC;
                targetHandleData = annotation.YBC;
                bodyHandleData = annotation.UBC;
                resizeHandleData = annotation.SBC;
                rotateHandleData = annotation.WBC;
            }
            else
            {
                center = annotation.JDC;
                size = annotation.LDC;
                textPosition = annotation.YCC;
                textAnchor = annotation.ADC;
                shadowData = annotation.QBC;
                arrowData = annotation.IBC;
                arrowStartData = annotation.KBC;
                arrowEndData = annotation.MBC;
                bodyData = annotation.LJB;
                borderData = annotation.NJB;
                cornerData = annotation.OBC;
                targetHandleData = annotation.ZBC;
                bodyHandleData = annotation.VBC;
                resizeHandleData = annotation.TBC;
                rotateHandleData = annotation.XBC;
            }
            // The shadow is drawn only when JEC is set, the shadow is visible and cached shadow
            // data exists for this page.
            if (annotation.JEC && annotation.m_shadow.m_bVisible)
            {
                if (shadowData != null)
                {
                    // The shadow rectangle is the body rectangle moved by the shadow offset.
                    // Example: center (50,40), size 20×10 and offset (3,3) give a rectangle at
                    // (43,38) with size 20×10.
                    RectangleF shadowRect = new RectangleF(center.X - size.Width / 2f + annotation.m_shadow.m_offset.m_iX, center.Y - size.Height / 2f + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);
                    this.m_rd.SetClipRect((RectangleF)clipRect);
                    this.m_rd.EnableAntiAlias(true);
                    // The stencil is cleared and filled from the shadow shape, so the solid fill
                    // below only shows inside the shadow outline. This holds even though the fill
                    // itself is an axis-aligned rectangle rotated by m_dAngle.
                    this.m_rd.ClearStencil(this.AF, 0);
                    this.m_rd.DrawDataAsStencil(shadowData);
                    Fill shadowFill = new Fill(null);
                    shadowFill.m_color = annotation.m_shadow.m_color;
                    shadowFill.m_enumGradientFillType = GradientFill.Solid;
                    // The trailing true fills a plain rectangle through the stencil just drawn.
                    // DrawFillRectangles forwards its drawInStencil flag in the same position.
                    this.FWC(shadowRect, annotation.MDC, shadowFill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                    this.m_rd.DisableStencil();
                    this.m_rd.EnableAntiAlias(false);
                    // The temporary Fill is disposed here because it is built for this one draw.
                    shadowFill.Dispose();
                }
            }
            // The arrow is clipped by the arrow clip, which can extend past the segment by the
            // gap.
            if (arrowData != null)
            {
                this.m_rd.SetClipRect((RectangleF)arrowClipRect);
                bool antialiasArrow = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
                if (antialiasArrow)
                {
                    this.m_rd.EnableAntiAlias(true);
                }
                // When there is a body, the stencil is set to the whole allowed area (VL when
                // limited to graph margins, WL otherwise) with the body cut out. This keeps the
                // arrow from painting over the annotation body.
                if (bodyData != null)
                {
                    this.m_rd.ClearStencil(this.AF, 0);
                    if (annotation.m_bLimitInsideGraphMargins)
                    {
                        this.m_rd.DrawDataAsStencil(this.VL);
                    }
                    else
                    {
                        this.m_rd.DrawDataAsStencil(this.WL);
                    }
                    this.m_rd.ClearDataFromStencil(bodyData);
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
                // The stencil is disabled only when it was enabled above, which is the case when
                // body data exists.
                if (bodyData != null)
                {
                    this.m_rd.DisableStencil();
                }
                if (antialiasArrow)
                {
                    this.m_rd.EnableAntiAlias(false);
                }
            }
            // Body, border and text use the body clip again after the arrow's possibly wider clip.
            this.m_rd.SetClipRect((RectangleF)clipRect);
            // With segment clipping on, body, border, text and handles are skipped unless JEC is
            // set.
            if (!clipOnScaleBreak || annotation.JEC)
            {
                if (bodyData != null)
                {
                    // Antialiasing is switched on for the body stencil and fill only when the
                    // border is not drawn with Normal antialiasing. Otherwise the body keeps
                    // whatever antialias state the earlier steps left.
                    bool borderAntialiased = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
                    if (!borderAntialiased)
                    {
                        this.m_rd.EnableAntiAlias(true);
                    }
                    this.m_rd.ClearStencil(this.AF, 0);
                    this.m_rd.DrawDataAsStencil(bodyData);
                    // Corner draw data is added to the stencil only for the three rounded styles.
                    // Other styles ignore any cached corner data.
                    if (cornerData != null)
                    {
                        if (annotation.m_style == AnnotationStyle.RoundedCallout || annotation.m_style == AnnotationStyle.RoundedRectangle || annotation.m_style == AnnotationStyle.RoundedRectangleArrow)
                        {
                            this.m_rd.DrawDataAsStencil(cornerData);
                        }
                    }
                    if (!borderAntialiased)
                    {
                        this.m_rd.EnableAntiAlias(!borderAntialiased);
                    }
                    Fill fill = annotation.m_fill;
                    RectFillStyle fillStyle = fill.m_enumStyle;
                    // Bitmap fills use linear min and mag filtering on sampler 0 so that scaled or
                    // rotated images are smoothed.
                    if (fillStyle == RectFillStyle.Bitmap)
                    {
                        this.m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                        this.m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                    }
                    RectangleF bodyRect = new RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
                    // A centered bitmap is not left to FWC. The fill style is switched to
                    // ColorOnly for the FWC call, the bitmap is then drawn separately into RDC or
                    // SDC, and the original style is written back afterwards. The restore is
                    // needed because the same Fill object stays on the annotation.
                    bool centeredBitmap = fillStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null && fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center;
                    if (centeredBitmap)
                    {
                        fill.m_enumStyle = RectFillStyle.ColorOnly;
                    }
                    this.FWC(bodyRect, annotation.MDC, fill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                    if (centeredBitmap)
                    {
                        RectangleF bitmapRect;
                        if (pageIndex == 0)
                        {
                            bitmapRect = annotation.RDC;
                        }
                        else
                        {
                            bitmapRect = annotation.SDC;
                        }
                        Rectangle bitmapBounds = new Rectangle((int)bitmapRect.Left, (int)bitmapRect.Top, (int)bitmapRect.Width, (int)bitmapRect.Height);
                        // A negative J means no texture exists yet. CreateTexture's result is
                        // stored back in J and reused on later draws.
                        if (fill.m_bitmapFill.J < 0)
                        {
                            fill.m_bitmapFill.J = this.m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                        }
                        // The rotated textured rectangle uses the annotation angle, so the
                        // centered image turns with the body. The renderer's return value is kept
                        // in PE.
                        this.PE = this.m_rd.DrawRotatedTexturedRect(bitmapBounds, bitmapRect, fill.m_bitmapFill.J, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.F, fill.m_bitmapFill.H, fill.m_bitmapFill.m_imageTintColor, annotation.m_dAngle, 0f);
                    }
                    fill.m_enumStyle = fillStyle;
                    // When the mouse state is not Idle, a translucent overlay with alpha 100 is
                    // drawn over the body through the same stencil. Blink uses the color ad and
                    // increments the counter ar; Simple uses the default highlight color. Other
                    // highlight modes draw no overlay.
                    if (annotation.LO != MouseItemBase.ObjectMouseState.Idle)
                    {
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Blink || annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            Color highlightColor = DefaultColors.SimpleHighlightGradient;
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightColor = this.ad;
                                this.ar++;
                            }
                            else
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlightColor = DefaultColors.SimpleHighlightGradient;
                                }
                            }
                            Fill highlightFill = new Fill(null);
                            highlightFill.m_color = Color.FromArgb(100, highlightColor);
                            highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                            highlightFill.m_enumGradientFillType = GradientFill.Solid;
                            this.FWC(bodyRect, annotation.MDC, highlightFill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
                            highlightFill.Dispose();
                        }
                    }
                    // The body stencil is released only after both the fill and the overlay have
                    // been drawn through it.
                    this.m_rd.DisableStencil();
                }
                if (borderData != null)
                {
                    // The border is antialiased for any antialias mode other than None, and the
                    // state is switched off again afterwards.
                    bool antialiasBorder = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
                    if (antialiasBorder)
                    {
                        this.m_rd.EnableAntiAlias(true);
                    }
                    this.FOC(pageIndex, annotation, borderData);
                    if (antialiasBorder)
                    {
                        this.m_rd.EnableAntiAlias(false);
                    }
                }
                // Text draws after fill and border so that it sits on top of them.
                if (!clipOnScaleBreak || annotation.JEC)
                {
                    if (annotation.m_textStyle.m_bVisible)
                    {
                        this.DrawAnnotationText(annotation, textPosition, textAnchor);
                    }
                }
                // Handles are drawn when OO is set or MCC is not A. Each handle is drawn on its
                // own so that only the one being hovered or used is highlighted.
                if (annotation.OO || annotation.MCC != AnnotationBase.YL.A)
                {
                    this.m_rd.EnableAntiAlias(true);
                    // The target handle uses the arrow clip, because it sits at the arrow's end,
                    // which may lie in the widened area. The other handles go back to the body
                    // clip.
                    this.m_rd.SetClipRect((RectangleF)arrowClipRect);
                    if (targetHandleData != null)
                    {
                        // A highlighted copy is made with MakeHighlightedTriangleDrawData at 50.0
                        // only for Simple or Blink. The copy is disposed right after drawing,
                        // while the cached handle data is left for later frames.
                        object highlighted = null;
                        if (annotation.ICC == AnnotationBase.XL.J || annotation.MCC == AnnotationBase.YL.J)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlighted = this.m_rd.MakeHighlightedTriangleDrawData(targetHandleData, DefaultColors.SimpleHighlightGradient, 50.0);
                            }
                            else
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(targetHandleData, this.ad, 50.0);
                                    this.ar++;
                                }
                            }
                        }
                        if (highlighted != null)
                        {
                            this.m_rd.DrawWithDrawData(highlighted);
                            DrawData.Dispose(highlighted);
                        }
                        else
                        {
                            this.m_rd.DrawWithDrawData(targetHandleData);
                            targetHandleData = null;
                        }
                    }
                    this.m_rd.SetClipRect((RectangleF)clipRect);
                    if (bodyHandleData != null)
                    {
                        object highlighted = null;
                        if (annotation.ICC == AnnotationBase.XL.I || annotation.MCC == AnnotationBase.YL.I)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlighted = this.m_rd.MakeHighlightedTriangleDrawData(bodyHandleData, DefaultColors.SimpleHighlightGradient, 50.0);
                            }
                            else
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(bodyHandleData, this.ad, 50.0);
                                    this.ar++;
                                }
                            }
                        }
                        if (highlighted != null)
                        {
                            this.m_rd.DrawWithDrawData(highlighted);
                            DrawData.Dispose(highlighted);
                        }
                        else
                        {
                            this.m_rd.DrawWithDrawData(bodyHandleData);
                            bodyHandleData = null;
                        }
                    }
                    if (resizeHandleData != null)
                    {
                        // handleIndex is matched against KCC so that only one resize handle lights
                        // up under MCC H. ICC H highlights every resize handle.
                        int handleIndex = 0;
                        foreach (object handle in resizeHandleData)
                        {
                            object highlighted = null;
                            if (annotation.ICC == AnnotationBase.XL.H || (annotation.KCC == handleIndex && annotation.MCC == AnnotationBase.YL.H))
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handle, DefaultColors.SimpleHighlightGradient, 50.0);
                                }
                                else
                                {
                                    if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        highlighted = this.m_rd.MakeHighlightedTriangleDrawData(handle, this.ad, 50.0);
                                        this.ar++;
                                    }
                                }
                            }
                            if (highlighted != null)
                            {
                                this.m_rd.DrawWithDrawData(highlighted);
                                DrawData.Dispose(highlighted);
                            }
                            else
                            {
                                this.m_rd.DrawWithDrawData(handle);
                            }
                            handleIndex++;
                        }
                        resizeHandleData = null;
                    }
                    if (rotateHandleData != null)
                    {
                        object highlighted = null;
                        if (annotation.ICC == AnnotationBase.XL.F || annotation.MCC == AnnotationBase.YL.F)
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlighted = this.m_rd.MakeHighlightedTriangleDrawData(rotateHandleData, DefaultColors.SimpleHighlightGradient, 50.0);
                            }
                            else
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = this.m_rd.MakeHighlightedTriangleDrawData(rotateHandleData, this.ad, 50.0);
                                    this.ar++;
                                }
                            }
                        }
                        if (highlighted != null)
                        {
                            this.m_rd.DrawWithDrawData(highlighted);
                            DrawData.Dispose(highlighted);
                        }
                        else
                        {
                            this.m_rd.DrawWithDrawData(rotateHandleData);
                            rotateHandleData = null;
                        }
                    }
                    this.m_rd.EnableAntiAlias(false);
                }
            }
            // The clip is reset to an empty rectangle only in graph-margin mode. On other paths
            // the renderer keeps the last clip rectangle set here.
            if (annotation.m_bLimitInsideGraphMargins)
            {
                this.m_rd.SetClipRect((RectangleF)Rectangle.Empty);
            }
            return bounds;
        }
        /// <summary>
        /// Lays out the measured text rows around position, using anchor as a fraction of the text
        /// size, and rotates each row position with the annotation angle. With layer grouping, each
        /// row becomes a BatchTextDrawItem in TDC; otherwise it is drawn right away. Any shadow
        /// rows are emitted before the main rows so the main text lands on top.
        /// </summary>
        private void DrawAnnotationText(AnnotationBase annotation, PointFloat position, PointFloat anchor)
        {
            Font font = annotation.m_textStyle.m_font;
            // The origin is truncated to whole pixels, and row offsets are rounded. This keeps
            // rows on pixel positions before rotation.
            Arction.RenderingDefinitions.PointFloat origin = new Arction.RenderingDefinitions.PointFloat((int)position.X, (int)position.Y);
            Arction.RenderingDefinitions.PointFloat rowPosition;
            Arction.RenderingDefinitions.BatchTextDrawItem item;
            AnnotationBase textOwner = annotation;
            if (textOwner == null)
            {
                throw new ArgumentException(global::A.HM.C(27456));
            }
            // OOE(false) is called before the measured rectangle and the row arrays are read.
            textOwner.OOE(false);
            RectangleF textRect = annotation.m_rectTextMeasured;
            // An anchor of (0.5,0.5) gives no offset. Example: origin (100,50), anchor (0,0) and
            // text 80×20 give offset (40,10), center (140,60), left 100, right 180, and a first
            // row top of 50.
            PointFloat offset = new PointFloat(textRect.Width * (0.5f - anchor.X), textRect.Height * (0.5f - anchor.Y));
            float centerX = origin.X + MathRoutines.RoundToInt(offset.X);
            float centerY = origin.Y + MathRoutines.RoundToInt(offset.Y);
            float halfWidth = textRect.Width / 2f;
            float left = centerX - halfWidth;
            float right = centerX + halfWidth;
            Arction.RenderingDefinitions.PointFloat rowAnchor = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
            // The radians value is only used for RJE. The batch items and renderer calls take the
            // angle in degrees.
            float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
            RectangleF rowRect = default(RectangleF);
            float rowY = centerY - textRect.Height / 2f;
            // With zero rows nothing is drawn. The row height is the same for all rows, and only
            // the width varies per row.
            if (textOwner.m_iRowCount > 0)
            {
                rowRect.Height = textOwner.m_fRowHeight;
                // Shadow pass: it walks the rows exactly like the main pass below. rowY is reset
                // afterwards so that the main pass starts from the same top.
                if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                {
                    for (int row = 0; row < textOwner.m_iRowCount; row++)
                    {
                        string rowText = textOwner.m_sRowStrings[row];
                        rowRect.Width = textOwner.m_fRowWidths[row];
                        // The first row moves down by half a row height because positions are row
                        // centers. Example: top 50 and row height 20 give centers 60, 80, 100.
                        if (row == 0)
                        {
                            rowY += rowRect.Height / 2f;
                        }
                        float rowX;
                        // Left alignment puts each row's left edge on the block's left edge and
                        // Right puts its right edge on the right edge. Any other value centers the
                        // row. Example: left 100 and row width 40 give a center at 120.
                        if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                        {
                            rowX = left + rowRect.Width / 2f;
                        }
                        else
                        {
                            if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                            {
                                rowX = right - rowRect.Width / 2f;
                            }
                            else
                            {
                                rowX = centerX;
                            }
                        }
                        rowPosition = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
                        rowY += rowRect.Height;
                        // Empty or whitespace rows are not drawn, but they still advance rowY, so
                        // blank lines keep their space.
                        if (!string.IsNullOrWhiteSpace(rowText))
                        {
                            // Rotation is skipped for angles that are a multiple of 360. RJE
                            // updates rowPosition by reference from the origin and the angle in
                            // radians.
                            if (annotation.m_dAngle % 360.0 != 0.0)
                            {
                                Arction.WinForms.Charting.Axes.AxisRoundBase.RJE(origin, ref rowPosition, (double)angleRadians);
                            }
                            if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                            {
                                TextShadow shadow = annotation.m_textStyle.m_shadow;
                                if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                                {
                                    // A drop shadow is one extra copy of the row, moved by the
                                    // shadow offset and drawn in the shadow color.
                                    Arction.RenderingDefinitions.PointFloat shadowPosition = new Arction.RenderingDefinitions.PointFloat(rowPosition.X + shadow.m_offset.m_iX, rowPosition.Y + shadow.m_offset.m_iY);
                                    RectangleF shadowRect = new RectangleF(rowRect.Location, rowRect.Size);
                                    if (annotation.m_bLayerGrouping)
                                    {
                                        item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, shadowPosition, font, annotation.m_textStyle.m_shadow.m_color, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref shadowRect);
                                        item.m_pnAnchor = rowAnchor;
                                        annotation.TDC.Add(item);
                                    }
                                    else
                                    {
                                        this.m_rd.DrawRotatedString(rowText, shadowPosition, rowAnchor, font, annotation.m_textStyle.m_shadow.m_color, annotation.m_dAngle, ref shadowRect);
                                    }
                                }
                                else
                                {
                                    if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                                    {
                                        // A high-contrast shadow draws eight copies of the row,
                                        // one pixel away in each direction around the row
                                        // position, in the contrast color. The two arrays must
                                        // stay the same length as the loop count.
                                        int[] offsetsX = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                                        int[] offsetsY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };
                                        for (int k = 0; k < 8; k++)
                                        {
                                            RectangleF contrastRect = new RectangleF(rowRect.Location, rowRect.Size);
                                            Arction.RenderingDefinitions.PointFloat contrastPosition = new Arction.RenderingDefinitions.PointFloat(rowPosition.X + offsetsX[k], rowPosition.Y + offsetsY[k]);
                                            if (annotation.m_bLayerGrouping)
                                            {
                                                item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, contrastPosition, font, annotation.m_textStyle.m_shadow.m_contrastColor, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref contrastRect);
                                                item.m_pnAnchor = rowAnchor;
                                                annotation.TDC.Add(item);
                                            }
                                            else
                                            {
                                                this.m_rd.DrawRotatedString(rowText, contrastPosition, rowAnchor, font, annotation.m_textStyle.m_shadow.m_contrastColor, annotation.m_dAngle, ref contrastRect);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    rowY = centerY - textRect.Height / 2f;
                }
                // Main pass: it uses the same row layout as the shadow pass with the text color,
                // so the text lines up exactly over its shadows.
                for (int row = 0; row < textOwner.m_iRowCount; row++)
                {
                    string rowText = textOwner.m_sRowStrings[row];
                    rowRect.Width = textOwner.m_fRowWidths[row];
                    if (row == 0)
                    {
                        rowY += rowRect.Height / 2f;
                    }
                    float rowX;
                    if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                    {
                        rowX = left + rowRect.Width / 2f;
                    }
                    else
                    {
                        if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                        {
                            rowX = right - rowRect.Width / 2f;
                        }
                        else
                        {
                            rowX = centerX;
                        }
                    }
                    rowPosition = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
                    rowY += rowRect.Height;
                    if (!string.IsNullOrWhiteSpace(rowText))
                    {
                        if (annotation.m_dAngle % 360.0 != 0.0)
                        {
                            Arction.WinForms.Charting.Axes.AxisRoundBase.RJE(origin, ref rowPosition, (double)angleRadians);
                        }
                        if (annotation.m_bLayerGrouping)
                        {
                            item = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, rowPosition, font, annotation.m_textStyle.m_color, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref rowRect);
                            item.m_pnAnchor = rowAnchor;
                            annotation.TDC.Add(item);
                        }
                        else
                        {
                            this.m_rd.DrawRotatedString(rowText, rowPosition, rowAnchor, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref rowRect);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills rects[i] with fills[i], so fills must hold at least as many entries as rects. Each
        /// rectangle gets an inner border in borderColor and is anchored at its center.
        /// drawInStencil is passed through, and its negation goes in FWC's fourth argument.
        /// </summary>
        private void DrawFillRectangles(List<RectangleF> rects, List<Fill> fills, double angle, float borderWidth, Color borderColor, bool drawInStencil)
        {
            int count = rects.Count;
            RectangleF clipRect = this.m_rd.GetClipRect();
            float clipLeft = clipRect.Left;
            float clipTop = clipRect.Top;
            float clipRight = clipRect.Right;
            float clipBottom = clipRect.Bottom;
            for (int index = 0; index < count; index++)
            {
                RectangleF rect = rects[index];
                // Culling against the current clip only happens when the angle is zero, because a
                // rotated rectangle can reach into the clip. Example: clip 0..100 and a rect
                // spanning 120..150 is skipped, but at angle 30 it is still drawn. A rectangle
                // whose edge only touches the clip is drawn.
                bool outside = (rect.Right < clipLeft || clipRight < rect.Left || rect.Bottom < clipTop || clipBottom < rect.Top) && angle == 0.0;
                if (!outside)
                {
                    Fill fill = fills[index];
                    PointFloat anchor = new PointFloat(0.5f, 0.5f);
                    this.FWC(rect, anchor, fill, !drawInStencil, clipRect, angle, BorderType.Inner, borderWidth, borderColor, borderColor, drawInStencil);
                }
            }
        }
        /// <summary>
        /// Places a band's title by its alignment inside the band rectangle, or inside the Y axis
        /// segment when the band is limited to it. If auto placement takes the title, it is handed
        /// to the label locator and not drawn here. Otherwise the fill, border and text are drawn
        /// and the text items are appended to ST.
        /// </summary>
        private void DrawBandTitle(Arction.WinForms.Charting.SeriesXY.Band band, int pageIndex, Rectangle graphRect)
        {
            SeriesTitle title = band.m_title;
            bool autoPlacement = title.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
            int x = 0;
            int y = 0;
            Alignment horizontalAlignment;
            Alignment verticalAlignment;
            Arction.RenderingDefinitions.PointFloat position;
            RectangleF bandRect = RectangleF.Empty;
            AxisY axisY = band.EP;
            float segmentTop = 0f;
            float segmentHeight = -1f;
            Font font;
            List<Arction.RenderingDefinitions.BatchTextDrawItem> items;
            Arction.RenderingDefinitions.BatchTextDrawItem item;
            PointFloat titleCenter;
            RectangleF titleRect;
            // Segment limits come from the band's Y axis. If the band has none, the axis at the
            // assigned index is used when that index is in range. Failing that, the margins are
            // used: at 400, top margin 30 and bottom margin 50 give top 30 and height 320.
            if (band.m_bLimitYToStackSegment)
            {
                if (axisY == null)
                {
                    int axisCount = ((this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0);
                    if (band.m_iAssignYAxisIndex >= 0 && band.m_iAssignYAxisIndex < axisCount)
                    {
                        axisY = this.m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
                    }
                }
                if (axisY != null)
                {
                    axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                }
                else
                {
                    segmentTop = m_viewXY.m_iMarginTop;
                    segmentHeight = at - segmentTop - this.m_viewXY.m_iMarginBottom;
                }
            }
            // For X-bound bands the widest rectangle of the page's list is used. Ties keep the
            // first one, and an empty list leaves Empty. Y-bound bands use UCB.
            if (band.m_enumBinding == AxisBinding.XAxis)
            {
                if (pageIndex == 0)
                {
                    foreach (RectangleF rect in band.SCB)
                    {
                        if (bandRect.Width < rect.Width)
                        {
                            bandRect = rect;
                        }
                    }
                }
                else
                {
                    foreach (RectangleF rect in band.TCB)
                    {
                        if (bandRect.Width < rect.Width)
                        {
                            bandRect = rect;
                        }
                    }
                }
            }
            else
            {
                bandRect = band.UCB;
            }
            // Horizontal alignment pairs Left with Far and Right with Near, and places the point
            // just inside the border. Example: band X 100 and border 2 give x 103; center uses X
            // plus half the width.
            if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
            {
                x = MathRoutines.RoundToInt(bandRect.X + band.m_fBorderWidth) + 1;
                horizontalAlignment = Alignment.Far;
            }
            else
            {
                if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    x = MathRoutines.RoundToInt(bandRect.X + bandRect.Width / 2f);
                    horizontalAlignment = Alignment.Center;
                }
                else
                {
                    x = MathRoutines.RoundToInt(bandRect.X + bandRect.Width - band.m_fBorderWidth) - 1;
                    horizontalAlignment = Alignment.Near;
                }
            }
            // With a stack-segment limit, the vertical position comes from the segment rather than
            // the band. Example: top 30 and height 320 give 30 for Top, 190 for Center and 350 for
            // Bottom.
            if (title.m_enumVertAlign == AlignmentVertical.Top)
            {
                verticalAlignment = Alignment.Far;
                if (band.m_bLimitYToStackSegment)
                {
                    y = (int)segmentTop;
                }
                else
                {
                    y = MathRoutines.RoundToInt(bandRect.Y + band.m_fBorderWidth) + 1;
                }
            }
            else
            {
                if (title.m_enumVertAlign == AlignmentVertical.Center)
                {
                    verticalAlignment = Alignment.Center;
                    if (band.m_bLimitYToStackSegment)
                    {
                        y = (int)(segmentTop + segmentHeight / 2f);
                    }
                    else
                    {
                        y = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height / 2f);
                    }
                }
                else
                {
                    verticalAlignment = Alignment.Near;
                    if (band.m_bLimitYToStackSegment)
                    {
                        y = (int)(segmentTop + segmentHeight);
                    }
                    else
                    {
                        y = MathRoutines.RoundToInt(bandRect.Y + bandRect.Height - band.m_fBorderWidth) - 1;
                    }
                }
            }
            // The user offset is added after alignment, so it moves the title relative to the
            // aligned point.
            x += title.m_offset.m_iX;
            y += title.m_offset.m_iY;
            position = new Arction.RenderingDefinitions.PointFloat(x, y);
            font = title.m_font;
            // The title size is measured only when ICB is still empty. The item receives ICB by
            // reference.
            if (title.ICB == RectangleF.Empty)
            {
                title.ICB = (RectangleF)this.BG(title.m_strTitleText, font);
            }
            // When CP is set, DXC supplies the position and may also change both alignments
            // through ref.
            if (title.CP)
            {
                PointFloat manualPosition = this.DXC(title, ref verticalAlignment, ref horizontalAlignment);
                position.X = manualPosition.X;
                position.Y = manualPosition.Y;
            }
            items = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            item = new Arction.RenderingDefinitions.BatchTextDrawItem(band, title, title.m_strTitleText, position, font, title.m_color, horizontalAlignment, verticalAlignment, title.m_dAngle, ref title.ICB);
            // Only the title stored in FS.Item is recolored, and only when its highlight mode is
            // not None.
            if (title == this.m_viewXY.FS.Item && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                item.m_color = this.JWC(title);
            }
            // The title rectangle is centered on the point LQC returns, with ICB's size. It is
            // truncated into m_rectDraw and copied to QCB.
            titleCenter = this.LQC(item, this.BG);
            titleRect = new RectangleF(titleCenter.X - title.ICB.Width / 2f, titleCenter.Y - title.ICB.Height / 2f, title.ICB.Width, title.ICB.Height);
            title.m_rectDraw = new Rectangle(new Point((int)titleRect.Location.X, (int)titleRect.Location.Y), new Size((int)titleRect.Size.Width, (int)titleRect.Size.Height));
            title.QCB = title.m_rectDraw;
            // An auto-placed title without CP is only registered with the locator, and the method
            // returns without drawing it here.
            if (autoPlacement && !title.CP)
            {
                this.m_viewXY.m_autoLabelLocator.HID(new global::A.DG(item));
                return;
            }
            this.m_viewXY.m_autoLabelLocator.MJD(title);
            // Shadow items from HFD are added before the main item so that they render beneath it
            // in the batch.
            items.AddRange(title.m_shadow.HFD(item));
            items.Add(item);
            this.FWC(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, title.m_bLimitInsideGraphMargins, (RectangleF)this.m_viewXY.AU, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            // The current clip is saved and restored after the batch, so the title's clip does not
            // leak into later drawing.
            RectangleF previousClipRect = this.m_rd.GetClipRect();
            // In margin mode, Y-bound titles clip to ZT, and X-bound titles clip to graphRect's
            // horizontal span with ZT's vertical span. Otherwise, X-bound titles clip to
            // graphRect's span over the full height at, and Y-bound titles get an empty clip
            // rectangle.
            if (title.m_bLimitInsideGraphMargins)
            {
                Rectangle graphArea = this.m_viewXY.ZT;
                if (band.m_enumBinding == AxisBinding.YAxis)
                {
                    this.m_rd.SetClipRect((RectangleF)graphArea);
                }
                else
                {
                    this.m_rd.SetClipRect((RectangleF)new Rectangle(graphRect.X, graphArea.Y, graphRect.Width, graphArea.Height));
                }
            }
            else
            {
                if (band.m_enumBinding == AxisBinding.XAxis)
                {
                    this.m_rd.SetClipRect((RectangleF)new Rectangle(graphRect.X, 0, graphRect.Width, this.at));
                }
                else
                {
                    this.m_rd.SetClipRect((RectangleF)Rectangle.Empty);
                }
            }
            this.m_rd.DrawRotatedStringBatch(items, false);
            this.m_viewXY.ST.AddRange(items);
            this.m_rd.SetClipRect(previousClipRect);
            ExtensionsClass.FB(items);
        }
        /// <summary>
        /// Orders items by A from lowest to highest. Equal values return 0, which fits List.Sort's
        /// Comparison delegate.
        /// </summary>
        private static int CompareAscending(global::A.OD first, global::A.OD second)
        {
            if (first.A < second.A)
            {
                return -1;
            }
            if (first.A == second.A)
            {
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Mirror of CompareAscending, ordering items by A from highest to lowest.
        /// </summary>
        private static int CompareDescending(global::A.OD first, global::A.OD second)
        {
            if (first.A > second.A)
            {
                return -1;
            }
            if (first.A == second.A)
            {
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// Returns without drawing when there are no bar series. Horizontal orientation goes to VYC
        /// and Vertical to UYC. Any other orientation value draws nothing.
        /// </summary>
        private void DrawBarSeries(AxisX axisX, Rectangle graphRect, bool secondPage, global::A.FE segment = null)
        {
            if (this.m_viewXY.m_listBarSeries == null || this.m_viewXY.m_listBarSeries.Count < 1)
            {
                return;
            }
            if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
            {
                this.VYC(axisX, graphRect, secondPage, segment);
            }
            else
            {
                if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
                {
                    this.UYC(axisX, graphRect, secondPage, segment);
                }
            }
        }
    }
}
