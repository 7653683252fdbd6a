/*
 * Lays out and draws three kinds of XY chart content: multi-row annotation text with optional
 * shadows, band titles with background, border and clipping, and the X axis minor grid, which is
 * handed to dmxbn. Annotation rows are either queued as BatchTextDrawItem objects in
 * annotation.cjmer when layer grouping is on, or drawn at once through wtenx.qpnil. The band title
 * path swaps state around its draw call and puts it back afterwards. It saves the title's cjkzk
 * rectangle and the current clip from wtenx.qpnie, then restores the rectangle before wtenx.qpnid
 * and the clip after it.
 */
namespace Arction.Wpf.Charting
{
    using System.Collections.Generic;
    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.RenderingDefinitions;

    public sealed partial class LightningChart
    {
        /// <summary>
        /// Finds the centre of the whole text block from the anchor, then walks the rows top to
        /// bottom. Each row is centred on a point that depends on the multi-line alignment,
        /// optionally passed through AxisRoundBase.deshw with the angle, and drawn or queued. An
        /// optional shadow pass runs before the text pass.
        /// </summary>
        private void RenderAnnotationText(AnnotationXY annotation, PointFloat location, PointFloat anchor)
        {
            // The int casts truncate toward zero, so a location of (10.7, 5.2) becomes an origin
            // of (10, 5); both the block centre and the deshw call use this whole-pixel origin.
            PointFloat origin = new PointFloat((int)location.X, (int)location.Y);
            SharedFont font = annotation.m_textStyle.cjkkm;
            annotation.hxnrm(true);
            // This is read after hxnrm(true), so the block size used below is whatever that call
            // leaves in cjkzk.
            RectangleRD textRect = annotation.cjkzk;
            // Example: a 100 x 20 block with anchor (0, 0) gives an offset of (50, 10), putting
            // the block's top-left at the origin; anchor (0.5, 0.5) gives (0, 0) and centres the
            // block on the origin.
            PointFloat anchorOffset = new PointFloat(textRect.Width * (0.5f - anchor.X), textRect.Height * (0.5f - anchor.Y));
            float centerX = origin.X + MathRoutines.RoundToInt(anchorOffset.X);
            float centerY = origin.Y + MathRoutines.RoundToInt(anchorOffset.Y);
            float halfWidth = textRect.Width / 2f;
            float left = centerX - halfWidth;
            float right = centerX + halfWidth;
            // Every row is placed by its own centre, so the draw anchor is fixed at the middle
            // regardless of the annotation's anchor.
            PointFloat textAnchor = new PointFloat(0.5f, 0.5f);
            // Radians are needed only for deshw; the draw calls still receive m_dAngle in degrees.
            float angle = global::SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
            RectangleRD rowRect = default(RectangleRD);
            // rowY starts at the block's top edge; half a row height is added on the first row so
            // that rowY becomes that row's vertical centre.
            float rowY = centerY - textRect.Height / 2f;
            // With no rows, neither pass runs and nothing is drawn.
            if (0 < annotation.m_iRowCount)
            {
                rowRect.Height = annotation.m_fRowHeight;
                // Shadows are queued or drawn before any text of the annotation, in their own full
                // pass over all rows.
                if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.Off)
                {
                    for (int row = 0; row < annotation.m_iRowCount; row++)
                    {
                        string rowText = annotation.m_sRowStrings[row];
                        rowRect.Width = annotation.m_fRowWidths[row];
                        if (row == 0)
                        {
                            rowY += rowRect.Height / 2f;
                        }
                        float rowX;
                        // Example: left = 50 and a row width of 60 give rowX = 80, so the row's
                        // left edge sits on the block's left edge; Right mirrors this from the
                        // right edge, and any other value centres the row.
                        if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                        {
                            rowX = left + rowRect.Width / 2f;
                        }
                        else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                        {
                            rowX = right - rowRect.Width / 2f;
                        }
                        else
                        {
                            rowX = centerX;
                        }
                        PointFloat rowPosition = new PointFloat(rowX, rowY);
                        // rowY advances only after the position is captured, so the next row lands
                        // one row height lower.
                        rowY += rowRect.Height;
                        // Angles that are multiples of 360, such as 0, 720 or -360, skip deshw.
                        if (annotation.m_dAngle % 360.0 != 0.0)
                        {
                            AxisRoundBase.deshw(origin, ref rowPosition, angle);
                        }
                        TextShadow shadow = annotation.m_textStyle.m_shadow;
                        if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                        {
                            PointFloat shadowPosition = new PointFloat(rowPosition.X + shadow.m_offset.m_iX, rowPosition.Y + shadow.m_offset.m_iY);
                            // A fresh copy goes by ref, so anything the callee writes into it
                            // cannot reach rowRect.
                            RectangleRD alignmentBox = new RectangleRD(rowRect.Location, rowRect.Size);
                            // With layer grouping the item is only queued in cjmer for later batch
                            // drawing; otherwise wtenx draws it immediately.
                            if (annotation.m_bLayerGrouping)
                            {
                                BatchTextDrawItem shadowItem = new BatchTextDrawItem(annotation, null, rowText, shadowPosition, font, annotation.m_textStyle.m_shadow.cjkkl, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref alignmentBox)
                                {
                                    m_pnAnchor = textAnchor
                                };
                                annotation.cjmer.Add(shadowItem);
                            }
                            else
                            {
                                wtenx.qpnil(rowText, shadowPosition, textAnchor, font, annotation.m_textStyle.m_shadow.cjkkl, annotation.m_dAngle, ref alignmentBox);
                            }
                        }
                        else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                        {
                            // Paired by index with offsetsY, these give the eight one-pixel
                            // neighbours of the row position.
                            int[] offsetsX = new int[8]
                            {
                                1,
                                1,
                                1,
                                0,
                                -1,
                                -1,
                                -1,
                                0
                            };
                            int[] offsetsY = new int[8]
                            {
                                -1,
                                0,
                                1,
                                1,
                                1,
                                0,
                                -1,
                                -1
                            };
                            // The row is stamped eight times in the shadow's cjkmx colour, once at
                            // each neighbour offset, each with its own copied alignment box.
                            for (int j = 0; j < 8; j++)
                            {
                                RectangleRD alignmentBox2 = new RectangleRD(rowRect.Location, rowRect.Size);
                                PointFloat contrastPosition = new PointFloat(rowPosition.X + offsetsX[j], rowPosition.Y + offsetsY[j]);
                                if (annotation.m_bLayerGrouping)
                                {
                                    BatchTextDrawItem contrastItem = new BatchTextDrawItem(annotation, null, rowText, contrastPosition, font, annotation.m_textStyle.m_shadow.cjkmx, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref alignmentBox2)
                                    {
                                        m_pnAnchor = textAnchor
                                    };
                                    annotation.cjmer.Add(contrastItem);
                                }
                                else
                                {
                                    wtenx.qpnil(rowText, contrastPosition, textAnchor, font, annotation.m_textStyle.m_shadow.cjkmx, annotation.m_dAngle, ref alignmentBox2);
                                }
                            }
                        }
                    }
                    // rowY goes back to the block top so the text pass lays rows out exactly as
                    // the shadow pass did.
                    rowY = centerY - textRect.Height / 2f;
                }
                for (int k = 0; k < annotation.m_iRowCount; k++)
                {
                    string rowText2 = annotation.m_sRowStrings[k];
                    rowRect.Width = annotation.m_fRowWidths[k];
                    if (k == 0)
                    {
                        rowY += rowRect.Height / 2f;
                    }
                    float rowX2;
                    if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                    {
                        rowX2 = left + rowRect.Width / 2f;
                    }
                    else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                    {
                        rowX2 = right - rowRect.Width / 2f;
                    }
                    else
                    {
                        rowX2 = centerX;
                    }
                    PointFloat textPosition = new PointFloat(rowX2, rowY);
                    rowY += rowRect.Height;
                    // Whitespace-only rows are not drawn, but rowY has already advanced, so the
                    // following rows keep their places.
                    if (!string.IsNullOrWhiteSpace(rowText2))
                    {
                        if (annotation.m_dAngle % 360.0 != 0.0)
                        {
                            AxisRoundBase.deshw(origin, ref textPosition, angle);
                        }
                        if (annotation.m_bLayerGrouping)
                        {
                            BatchTextDrawItem textItem = new BatchTextDrawItem(annotation, null, rowText2, textPosition, font, annotation.m_textStyle.cjkkl, Alignment.Center, Alignment.Center, annotation.m_dAngle, ref rowRect)
                            {
                                m_pnAnchor = textAnchor
                            };
                            annotation.cjmer.Add(textItem);
                        }
                        else
                        {
                            // In this pass rowRect itself is passed by ref rather than a copy.
                            wtenx.qpnil(rowText2, textPosition, textAnchor, font, annotation.m_textStyle.cjkkl, annotation.m_dAngle, ref rowRect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a reference rectangle and derives a title point and alignment pair from the
        /// title's horizontal and vertical settings. It builds the text item plus its shadow items
        /// and draws a fill and border around the measured text. It then draws everything under a
        /// clip chosen by axis binding and margin limiting.
        /// </summary>
        private void RenderBandTitle(Band band, RectangleRD bandRect)
        {
            int titleX = 0;
            int titleY = 0;
            // Y-axis bands keep the widest rectangle in cjkzu, starting from wteob; only a
            // strictly wider one replaces the current choice, so ties keep the earlier one.
            RectangleRD rectangleRD = wteob;
            if (band.m_enumBinding == AxisBinding.YAxis)
            {
                foreach (RectangleRD item in band.cjkzu)
                {
                    if (rectangleRD.Width < item.Width)
                    {
                        rectangleRD = item;
                    }
                }
            }
            else
            {
                rectangleRD = band.cjkzw;
            }
            Alignment vertAlign;
            Alignment horizAlign;
            // Example: X = 100, Width = 200 and a border of 2 give 103 for Left, 200 for Center
            // and 297 for Right. A left or top placement pairs with Alignment.Far and a right or
            // bottom placement with Alignment.Near.
            if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Left)
            {
                titleX = MathRoutines.RoundToInt(rectangleRD.X + band.m_dBorderWidth) + 1;
                horizAlign = Alignment.Far;
            }
            else if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Center)
            {
                titleX = MathRoutines.RoundToInt(rectangleRD.X + rectangleRD.Width / 2f);
                horizAlign = Alignment.Center;
            }
            else
            {
                titleX = MathRoutines.RoundToInt(rectangleRD.X + rectangleRD.Width - band.m_dBorderWidth) - 1;
                horizAlign = Alignment.Near;
            }
            if (band.m_title.m_enumVertAlign == AlignmentVertical.Top)
            {
                titleY = MathRoutines.RoundToInt(rectangleRD.Y + band.m_dBorderWidth) + 1;
                vertAlign = Alignment.Far;
            }
            else if (band.m_title.m_enumVertAlign == AlignmentVertical.Center)
            {
                titleY = MathRoutines.RoundToInt(rectangleRD.Y + rectangleRD.Height / 2f);
                vertAlign = Alignment.Center;
            }
            else
            {
                titleY = MathRoutines.RoundToInt(rectangleRD.Y + rectangleRD.Height - band.m_dBorderWidth) - 1;
                vertAlign = Alignment.Near;
            }
            // The user offset is added after alignment, so it shifts the title from the aligned
            // point.
            titleX += band.m_title.m_offset.m_iX;
            titleY += band.m_title.m_offset.m_iY;
            PointFloat pointFloat = new PointFloat(titleX, titleY);
            // When cjklq is set, dmxby supplies the point instead and may also change both
            // alignments through their refs.
            if (band.m_title.cjklq)
            {
                pointFloat = dmxby(band.m_title, ref vertAlign, ref horizAlign);
            }
            // Band titles are measured and drawn at 90% of the title font size.
            SharedFont titleFont = new SharedFont(band.m_title.cjkkm, band.m_title.cjkkm.Size * 0.9f);
            PointFloat rectangleAnchor2 = new PointFloat(0.5f, 0.5f);
            List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();
            // cjkzk is temporarily replaced with the measurement at the reduced font size and
            // restored before drawing.
            RectangleRD savedTitleRect = band.m_title.cjkzk;
            band.m_title.cjkzk = wtejf.Invoke(band.m_title.m_strTitleText, titleFont);
            BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(band.m_title, band.m_title, band.m_title.m_strTitleText, pointFloat, titleFont, band.m_title.cjkkl, horizAlign, vertAlign, band.m_title.m_dAngle, ref band.m_title.cjkzk)
            {
                m_rectFTextMeasured = wtejf.Invoke(band.m_title.m_strTitleText, titleFont)
            };
            // Shadow items come first in the list, so they are drawn before the title text.
            list.AddRange(band.m_title.m_shadow.gwxpa(batchTextDrawItem));
            list.Add(batchTextDrawItem);
            // The background rectangle is centred on the point dmwph derives from the item, sized
            // by the measured text.
            PointFloat titleCenter = dmwph(batchTextDrawItem, wtejf);
            RectangleRD rectF = new RectangleRD(titleCenter.X - band.m_title.cjkzk.Width / 2f, titleCenter.Y - band.m_title.cjkzk.Height / 2f, band.m_title.cjkzk.Width, band.m_title.cjkzk.Height);
            dmxcb(rectF, rectangleAnchor2, band.m_title.m_fill, band.m_title.m_bLimitInsideGraphMargins, m_viewXY.cjkrp, band.m_title.m_dAngle, band.m_title.m_border.m_style, (float)band.m_title.m_border.m_dWidth, band.m_title.m_border.cjkkf, band.m_title.m_border.cjkkg);
            // The current clip is kept so it can be reinstated after the title list is drawn.
            RectangleRD deviceClip = wtenx.qpnie();
            // When limited to the graph margins, Y-axis bands clip to the graph area and other
            // bands clip to the band's X span over the graph's height. Otherwise Y-axis bands use
            // the band's X span from 0 to wtefq, and other bands use wteob.
            if (band.m_title.m_bLimitInsideGraphMargins)
            {
                RectangleRD graphRect = m_viewXY.cjkro;
                if (band.m_enumBinding == AxisBinding.YAxis)
                {
                    wtenx.qpnif(graphRect);
                }
                else
                {
                    wtenx.qpnif(new RectangleRD(bandRect.X, graphRect.Y, bandRect.Width, graphRect.Height));
                }
            }
            else if (band.m_enumBinding == AxisBinding.YAxis)
            {
                wtenx.qpnif(new RectangleRD(bandRect.X, 0f, bandRect.Width, wtefq));
            }
            else
            {
                wtenx.qpnif(wteob);
            }
            // The saved rectangle is put back before drawing, so the reduced-font measurement does
            // not outlive this call.
            band.m_title.cjkzk = savedTitleRect;
            wtenx.qpnid(list);
            // The clip is restored only after qpnid, so the band clip covers every queued item.
            wtenx.qpnif(deviceClip);
        }

        /// <summary>
        /// Forwards to dmxbn with the top margin and graph height as the vertical extent, the given
        /// minimum and maximum, and a fixed set of flags.
        /// </summary>
        private void RenderXAxisMinorGrid(AxisX axis, int left, int right, double minimum, double maximum, int index, fxplx target)
        {
            // Nothing is drawn when the axis has no major grid object or it is not visible.
            if (axis.m_majorGrid == null || !axis.m_majorGrid.m_bVisible)
            {
                return;
            }
            List<BatchTextDrawItem> firstItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> secondItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> thirdItems = new List<BatchTextDrawItem>();
            dmxbn(axis, left, right, m_viewXY.m_iMarginTop, m_viewXY.cjkro.Height, 0, minimum, maximum, false, false, false, true, false, ref firstItems, ref secondItems, ref thirdItems, target);
        }
    }
}
