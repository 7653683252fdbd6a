/*
 * Draws the colour palette scale that a legend box shows for surface, waterfall and intensity
 * series. SZB lays the scale out vertically and XZB horizontally. Both read the scale settings
 * chosen by UZB, rebuild the palette's consolidated steps when they are stale, and split the
 * available length among the steps in proportion to each step's value range, carrying leftover
 * fractions so the whole pixels add up. Each step block is filled through VZB or WZB, gets a
 * wireframe sample through AAC or YZB, and may get a divider line. Value labels are formatted by
 * TZB, tested for overlap with ZZB against labelRects, and appended to labels. BAC draws a series'
 * visibility checkbox, and CAC picks the wireframe sample drawer for the vertical scale.
 */
using System.Drawing;
using System.Collections.Generic;
using A;
using Arction.LightningChartUltimate.Views.View3D;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Views;

namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        #region Palette
        /// <summary>
        /// Draws a vertical palette scale whose blocks run bottom-to-top, or top-to-bottom when
        /// reversed is true. Only the blocks, dividers and border are drawn here; each value label
        /// is appended to labels, and its rectangle is added to labelRects so later labels can be
        /// tested against it. UZB must find a scale for legendBox, because its border width and
        /// sizes are read straight away.
        /// </summary>
        void SZB(int offsetX, int offsetY, int margin, object series, bool reversed, double lineWidth, Color color, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, PointInt position, List<EH> labelRects, List<GH> labels)
        {
            // UZB returns null for any legend box other than LegendBox3D or LegendBoxXY.
            LegendBoxSurfaces scale = UZB(legendBox);
            Color color_ = legendBox.m_colorSeriesValue;
            Font font_value_text = legendBox.m_fontValueText;

            int border_width = scale.m_iScaleBorderWidth;
            Size grid_size = scale.m_sizeGrid;
            // The scale starts margin pixels below position; line_height_fF then tracks the edge
            // of the block being placed.
            float scale_y = position.Y + margin;
            float contour_line_width = (float)lineWidth;
            float border_width_fF = border_width;
            // Dim2 is the scale's thickness across and Dim1 its length along the value axis.
            float size1_fF = scale.m_iScaleSizeDim2;
            float size2_fF = scale.m_iScaleSizeDim1;
            float scale_x_fF = position.X + border_width_fF;
            float line_height_fF = scale_y + border_width_fF;

            // Divider lines are only drawn when the series has a non-zero contour line setting;
            // otherwise the width is 0, which also removes the divider space reserved below.
            if (series is WaterfallSeries3D)
                contour_line_width = (series as WaterfallSeries3D).m_contourLineStyle == 0 ? 0 : (float)lineWidth;
            else if (series is SurfaceGridSeries3D)
                contour_line_width = (series as SurfaceGridSeries3D).m_contourLineType == 0 ? 0 : (float)lineWidth;
            else if (series is SurfaceMeshSeries3D)
                contour_line_width = (series as SurfaceMeshSeries3D).m_contourLineType == 0 ? 0 : (float)lineWidth;
            else if (series is IntensitySeriesBase)
                contour_line_width = (series as IntensitySeriesBase).m_contourLineType == 0 ? 0 : (float)lineWidth;

            // When not reversed, the cursor starts at the bottom edge and each block is placed by
            // moving it up by the block's height.
            if (!reversed)
                line_height_fF += size2_fF;
            float scale_x = offsetX + scale_x_fF;
            // Rebuilds the consolidated step lists when either is missing or has a different count
            // from m_listSteps, so QJB is current before its values are read.
            if (palette.PJB == null || palette.PJB.Count != palette.m_listSteps.Count || palette.QJB == null || palette.QJB.Count != palette.m_listSteps.Count)
                palette.UYC();
            List<PaletteStep> steps_consolidated = palette.QJB;
            int step_count = steps_consolidated.Count;
            // Pixels left for the blocks after reserving one divider between each pair of adjacent
            // steps. For example, a length of 100 with 4 steps and 2-pixel dividers leaves 94.
            double available_size = size2_fF;

            // A scale that is too short for its dividers draws nothing and adds no labels.
            if (0 < step_count)
                available_size -= (step_count - 1) * contour_line_width;

            { // draw palette scale

                string text = "";

                Rectangle text_rect = Rectangle.Empty;
                if (available_size <= 0)
                    return;
                {
                    // With no steps, these defaults of 1 make the single block take the whole
                    // available length.
                    double remainder = 0;
                    double size_step = 1;
                    double step_range = 1;
                    if (0 < step_count)
                    {
                        // size_step is the full value span from the palette minimum to the last
                        // step's maximum; every block height is its own range over this span,
                        // times available_size.
                        size_step = steps_consolidated[step_count - 1].m_dMaxValue - palette.m_dMinValue;
                        step_range = System.Math.Abs(steps_consolidated[0].m_dMaxValue - palette.m_dMinValue);
                    }


                    // Keeps the fractional pixels that are cut off when each block is truncated to
                    // a whole height. The loop adds 1 to a block once this sum reaches 1. For
                    // example, with 10 pixels and four equal steps of 2.5, the heights come out 2,
                    // 3, 2, 3, which totals 10.
                    remainder = available_size * step_range / size_step;

                    float step_height = (int)(available_size * step_range / size_step);
                    remainder -= step_height;

                    // Not reversed: moves the cursor from the bottom edge up to the top of the
                    // first block. Reversed: the cursor is already at the top, and the block grows
                    // down from there.
                    if (!reversed)
                        line_height_fF -= step_height;
                    // bottom and top bound the scale for the border; each is replaced below
                    // depending on direction.
                    float bottom = offsetY + line_height_fF + step_height;
                    float top = offsetY + scale_y;

                    //Draw Rectangle
                    RectangleF rect = new RectangleF(scale_x, offsetY + line_height_fF, size1_fF, step_height);
                    // The integer rectangle of the block about to be filled is stored in
                    // m_viewXY.ZOB before each fill.
                    m_viewXY.ZOB = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                    Fill fill = GDC(fillStyle, palette, steps_consolidated, color, 0, false, reversed);
                    VZB(fillStyle, rect, fill, rect);
                    float grid_width = grid_size.Width;
                    float grid_height = grid_size.Height;
                    // AAC takes the block's bottom edge as its y, because CAC subtracts the height
                    // to reach the top.
                    AAC(series, scale_x, offsetY + line_height_fF + step_height, grid_width, grid_height, size1_fF, step_height - 1, steps_consolidated, 0, reversed);


                    // With no consolidated steps, only the single block is drawn: no labels,
                    // dividers or border.
                    if (step_count < 1)
                        return;

                    //Draw Divider-line
                    if (0 < contour_line_width)
                    {
                        // Not reversed: the divider sits just above the block, so the cursor moves
                        // up by its width. Reversed: the cursor moves past the block to its bottom
                        // edge, where the divider is drawn.
                        if (!reversed)
                        {
                            line_height_fF -= contour_line_width;
                        }
                        else
                        {
                            line_height_fF += step_height;
                        }
                        rect = new RectangleF((int)scale_x, (int)(offsetY + line_height_fF), size1_fF, contour_line_width);
                        // The same Fill object is reused for the divider: its colour comes from
                        // KAC and it is switched to a solid colour-only fill. Each later block
                        // gets a fresh Fill from GDC.
                        fill.m_color = KAC(series, steps_consolidated, 0);
                        fill.m_enumGradientFillType = GradientFill.Solid;
                        fill.m_enumStyle = RectFillStyle.ColorOnly;
                        Rectangle divider_rect = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                        IGC(rect, fill, true, divider_rect);
                        // Reversed: steps past the divider so the cursor stands at the top of the
                        // next block.
                        if (reversed)
                            line_height_fF += contour_line_width;
                    }
                    else if (reversed)
                    {
                        // Without dividers a reversed layout only needs to skip the block's
                        // height.
                        line_height_fF += step_height;
                    }

                    // draw min value as label
                    text = TZB(series, palette.m_dMinValue);
                    text_rect = m_rd.HI(text, font_value_text);
                    float label_x = scale_x + size1_fF + margin + border_width_fF;
                    float label_y = offsetY + scale_y + size2_fF + border_width_fF;
                    if (reversed)
                        label_y = offsetY + scale_y + border_width_fF;
                    text_rect.Location = new Point((int)label_x, (int)label_y);
                    // Only this flag controls the minimum label; it is not checked for overlap
                    // because it is the first label this method adds. GH receives the B field of
                    // the new labelRects entry by reference.
                    if (palette.m_bShowMinValueLegendLabel)
                    {
                        labelRects.Add(new EH(text, text_rect));
                        labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Center, 0, ref labelRects[labelRects.Count - 1].B));
                    }

                    // remaining steps and their labels
                    for (int i = 1; i < step_count; i++)
                    {
                        // Each later block covers the range between its own maximum and the
                        // previous step's maximum.
                        step_range = steps_consolidated[i].m_dMaxValue - steps_consolidated[i - 1].m_dMaxValue;
                        double exact_height = step_range * available_size / size_step;
                        step_height = (int)exact_height;
                        exact_height -= step_height;

                        // Adds this block's truncated fraction to the carry. At most one extra
                        // pixel is added per block, and the carry keeps whatever is left.
                        remainder += exact_height;
                        if (1 <= remainder)
                        {
                            step_height += 1;
                            remainder -= 1;
                        }

                        // Not reversed: moves up so the cursor is at the top of this block, which
                        // becomes label_y and the block's y.
                        if (!reversed)
                            line_height_fF -= step_height;
                        label_y = offsetY + line_height_fF;

                        rect = new RectangleF(scale_x, label_y, size1_fF, step_height);
                        fill = GDC(fillStyle, palette, steps_consolidated, color, i, false, reversed);
                        m_viewXY.ZOB = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                        VZB(fillStyle, rect, fill, rect);
                        AAC(series, scale_x, label_y + step_height, grid_width, grid_height, size1_fF, step_height, steps_consolidated, i, reversed);
                        // divider
                        if (!reversed)
                        {
                            line_height_fF -= contour_line_width;
                        }
                        else
                        {
                            line_height_fF += step_height;
                        }
                        label_y = offsetY + line_height_fF;
                        // The last step gets no divider after it, because the border closes the
                        // scale there.
                        if (0 < contour_line_width && i < step_count - 1)
                        { // draw only for inner steps
                            rect = new RectangleF((int)(scale_x), (int)(label_y), size1_fF, contour_line_width);
                            fill.m_color = KAC(series, steps_consolidated, i);
                            fill.m_enumStyle = RectFillStyle.ColorOnly;
                            fill.m_enumGradientFillType = GradientFill.Solid;
                            Rectangle step_divider_rect = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                            IGC(rect, fill, true, step_divider_rect);
                        }
                        label_y = offsetY + line_height_fF;

                        // label at the boundary between the previous and this step
                        text = TZB(series, steps_consolidated[i - 1].m_dMaxValue);
                        text_rect = m_rd.HI(text, font_value_text);
                        if (!reversed)
                        {
                            // Not reversed: the cursor is one divider width above the block's top.
                            // Adding the divider width and the block height reaches the block's
                            // bottom, and half a divider more reaches the middle of the divider
                            // below it. Reversed: the label is placed half a divider width below
                            // the block's top edge.
                            label_y += contour_line_width + step_height + contour_line_width / 2;
                        }
                        else
                        {
                            label_y += -step_height + contour_line_width / 2;
                        }

                        text_rect.Location = new Point((int)label_x, (int)label_y);
                        // Inner boundary labels are dropped when they overlap any label already
                        // collected. An overlapping inner label also skips the branch below, which
                        // only runs on the last step.
                        if (i < step_count - 1 && !ZZB(labelRects, text_rect))
                        {
                            if (steps_consolidated[i - 1].m_bShowLegendLabel)
                            {
                                labelRects.Add(new EH(text, text_rect));
                                labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Center, 0, ref labelRects[labelRects.Count - 1].B));
                            }
                        }
                        else if (i == step_count - 1)
                        {
                            // On the last step, the label of the final inner boundary is also
                            // tested against where the maximum label is expected, so the two do
                            // not collide. max_rect is only used for this test.
                            double max_value = steps_consolidated[step_count - 1].m_dMaxValue;
                            string max_text = TZB(series, max_value);
                            Rectangle max_rect = m_rd.HI(max_text, font_value_text);
                            // The expected maximum label is centred on the far end of the scale:
                            // shifted down by half its height when reversed, and up by half its
                            // height otherwise.
                            float max_y = offsetY + scale_y + margin;
                            if (reversed)
                                max_y += max_rect.Height / 2f;
                            else
                                max_y -= max_rect.Height / 2f;
                            max_rect.Location = new Point((int)label_x, (int)max_y);

                            if (steps_consolidated[i - 1].m_bShowLegendLabel && !ZZB(labelRects, text_rect))
                            {
                                // ZZB needs a list, so the candidate label is wrapped in a
                                // one-item list to test it against max_rect.
                                List<EH> previous = new List<EH>();
                                previous.Add(new EH(text, text_rect));
                                if (!ZZB(previous, max_rect))
                                {
                                    labelRects.Add(new EH(text, text_rect));
                                    labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Center, 0, ref labelRects[labelRects.Count - 1].B));
                                }
                            }
                        }
                        // Reversed: moves past the divider gap so the cursor reaches the next
                        // block's top.
                        if (reversed)
                            line_height_fF += contour_line_width;
                    }

                    // draw max value as label
                    if (!reversed)
                    {
                        // rect holds the last rectangle built. When there are two or more steps it
                        // is the final block, whose top is the far end of a bottom-up scale.
                        top = rect.Y;
                        label_y = top;
                    }
                    else
                    {
                        // Reversed: the scale ends at the bottom of the last rectangle built, and
                        // the maximum label is anchored there.
                        top = top + border_width_fF;
                        bottom = rect.Y + rect.Height;
                        label_y = bottom;
                    }
                    // The maximum label is added without an overlap check, and it is registered
                    // with an empty rectangle rather than its measured one.
                    if (steps_consolidated[step_count - 1].m_bShowLegendLabel)
                    {
                        text = TZB(series, steps_consolidated[step_count - 1].m_dMaxValue);
                        text_rect = m_rd.HI(text, font_value_text);
                        // Rectangle.Empty is stored as this entry's B, and GH receives that field
                        // by reference.
                        labelRects.Add(new EH(text, Rectangle.Empty));
                        labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Center, 0, ref labelRects[labelRects.Count - 1].B));
                    }

                    //draw bounding box
                    LineStyle border_style = new LineStyle((IChartNode)null);
                    // The border's centre line runs half a border width outside the scale, so the
                    // stroke lies outside the blocks.
                    float box_top = top - border_width_fF / 2f;
                    float box_left = scale_x - border_width_fF / 2f;
                    float box_right = scale_x + size1_fF + border_width_fF / 2f;
                    float box_bottom = bottom + border_width_fF / 2f;
                    border_style.m_color = scale.m_scaleBorderColor;
                    border_style.m_fWidth = border_width;
                    border_style.m_enumPattern = LinePattern.Solid;
                    border_style.m_enumAntiAliasing = LineAntialias.None;
                    border_style.m_enumJointMitering = LineJointMitering.Mitered;
                    // Four separate edges are passed as point pairs. The top and bottom edges are
                    // extended by half a border width at each end so the corners are filled where
                    // the edges meet.
                    m_rd.YH(m_rd.BG(

                                new PointFloat[] {
                                    new PointFloat(box_left - border_width_fF/2f,  box_top), // top edge
                                    new PointFloat(box_right + border_width_fF/2f, box_top),
                                    new PointFloat(box_right,                      box_top), // right edge
                                    new PointFloat(box_right,                      box_bottom),
                                    new PointFloat(box_left - border_width_fF/2f,  box_bottom), // bottom edge
                                    new PointFloat(box_right + border_width_fF/2f, box_bottom),
                                    new PointFloat(box_left,                       box_bottom), // left edge
                                    new PointFloat(box_left,                       box_top)
                                }

                                 , true, border_style, true, false));
                }
            }

        }

        /// <summary>
        /// Formats a palette value for a legend label. Surface series use their axis formatting;
        /// intensity series and persistent intensity layers use their own value type and legend
        /// format; any other series uses Number with a default format. Any exception yields the
        /// TI.B(17774) text instead.
        /// </summary>
        static string TZB(object series, double value)
        {
            string text = "";
            try
            {
                if (series is SurfaceSeries3DBase)
                {
                    // RUB is tried first; FormatAxisValue with the axis' time and number formats
                    // is used only when RUB gives null or an empty string.
                    AxisBase axis = (series as SurfaceSeries3DBase).ME;
                    text = axis.RUB(value);
                    if (text == null || text.Length == 0)
                        text = axis.FormatAxisValue(value, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
                }
                else
                {
                    AxisValueType valueType = AxisValueType.Number;
                    string format = TI.B(341);
                    if (series is IntensitySeriesBase)
                    { // IntensityGridSeries or IntensityMeshSeries
                        IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;
                        valueType = intensitySeries.m_valueType;
                        format = intensitySeries.m_strLegendBoxValuesFormat;
                    }
                    else if (series is PersistentSeriesRenderingIntensityLayer)
                    {
                        PersistentSeriesRenderingIntensityLayer layer = series as PersistentSeriesRenderingIntensityLayer;
                        valueType = layer.m_valueType;
                        format = layer.m_strLegendBoxValuesFormat;
                    }
                    // A value type not listed in this switch leaves text as the empty string.
                    switch (valueType)
                    {
                        case AxisValueType.Number:
                            text = value.ToString(format);
                            break;
                        case AxisValueType.Time:
                        case AxisValueType.DateTime:
                            {
                                // Negative times get the TI.B(344) prefix and are formatted by
                                // absolute value.
                                if (value < 0)
                                {
                                    text = TI.B(344);
                                    value = -value;
                                }
                                // Seconds become a DateTime counted from DateTime.MinValue; for
                                // example, 90 becomes a time 1 minute 30 seconds after that point.
                                // Values too large for TimeSpan throw, and the catch below turns
                                // that into the fallback text.
                                System.TimeSpan timespan = System.TimeSpan.FromSeconds(value);
                                System.DateTime dateTime = new System.DateTime(timespan.Ticks);
                                // A format of one character or less is ignored, and DateTime's
                                // default ToString is used.
                                if (1 < format.Length)
                                    text += dateTime.ToString(format);
                                else
                                    text += dateTime.ToString();
                            }
                            break;
                        case AxisValueType.MapCoordsDegrees:
                        case AxisValueType.MapCoordsDegNESW:
                        case AxisValueType.MapCoordsDegMinSecNESW:
                        case AxisValueType.MapCoordsDegPadMinSecNESW:
                            text = AxisBase.PUB(value, format, AxisDimension.Y, 1E-300, valueType);
                            break;
                    }
                }
            }
            catch (System.Exception) { text = TI.B(17774); }
            return text;
        }

        /// <summary>
        /// Picks the scale settings matching the legend box kind: the surface scale for
        /// LegendBox3D, the intensity scale for LegendBoxXY, and null for anything else.
        /// </summary>
        LegendBoxSurfaces UZB(LegendBoxBase legendBox)
        {
            LegendBoxSurfaces scale = null;
            if (legendBox is LegendBox3D)
            {
                scale = (legendBox as LegendBox3D).m_legendBoxSurfaceScale;
            }
            else if (legendBox is LegendBoxXY)
            {
                scale = (legendBox as LegendBoxXY).m_legendBoxIntensityScale;
            }
            return scale;
        }

        /// <summary>
        /// Fills one block of the vertical scale. For FromSurfacePoints, the block is split across
        /// its width into TL.Length - 1 strips, each a gradient from one TL colour to the next. For
        /// example, 5 colours over 40 pixels give 4 strips of 10. Any other style is a single fill
        /// with the Fill from GDC.
        /// </summary>
        void VZB(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float part_width = rect.Width / (TL.Length - 1);
                float part_x = rect.X;
                for (int i = 0; i < TL.Length - 1; i++)
                {
                    RectangleF part = new RectangleF(part_x, rect.Y, part_width, rect.Height);
                    fill.m_color = TL[i];
                    fill.m_colorGradient = TL[i + 1];
                    IGC(part, fill, true, clipRect);
                    part_x += part_width;
                }
            }
            else
                IGC(rect, fill, true, clipRect);
        }

        /// <summary>
        /// Counterpart of VZB for the horizontal scale: strips are stacked down the block's height.
        /// Each strip starts at TL[i + 1] and blends to TL[i], the reverse of VZB's order.
        /// </summary>
        void WZB(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                float part_height = rect.Height / (TL.Length - 1);
                float part_y = rect.Y;
                for (int i = 0; i < TL.Length - 1; i++)
                {
                    RectangleF part = new RectangleF(rect.X, part_y, rect.Width, part_height);
                    fill.m_color = TL[i + 1];
                    fill.m_colorGradient = TL[i];
                    IGC(part, fill, true, clipRect);
                    part_y += part_height;
                }
            }
            else
                IGC(rect, fill, true, clipRect);
        }

        /// <summary>
        /// Draws a horizontal palette scale whose blocks run left to right, with labels below it
        /// centred on each boundary. Block widths use the same proportional split and fraction
        /// carry as SZB. UZB must find a scale for legendBox.
        /// </summary>
        void XZB(int offsetX, int offsetY, int margin, object series, double lineWidth, Color color, SurfaceFillStyle fillStyle, string title, ValueRangePalette palette, LegendBoxBase legendBox, PointInt position, List<EH> labelRects, List<GH> labels)
        {
            LegendBoxSurfaces scale = UZB(legendBox);

            float contour_line_width = (float)lineWidth;
            float border_width = scale.m_iScaleBorderWidth;
            float size1_fF = scale.m_iScaleSizeDim2;
            float scale_x = position.X + border_width;
            float scale_y = position.Y + border_width;
            Color color_ = legendBox.m_colorSeriesValue;
            Font font_value_text = legendBox.m_fontValueText;

            Size grid_size = scale.m_sizeGrid;

            float start_x = offsetX + scale_x;
            float start_y = offsetY + scale_y;

            if (series is WaterfallSeries3D)
                contour_line_width = (series as WaterfallSeries3D).m_contourLineStyle == 0 ? 0 : (float)lineWidth;
            else if (series is SurfaceGridSeries3D)
                contour_line_width = (series as SurfaceGridSeries3D).m_contourLineType == 0 ? 0 : (float)lineWidth;
            else if (series is SurfaceMeshSeries3D)
                contour_line_width = (series as SurfaceMeshSeries3D).m_contourLineType == 0 ? 0 : (float)lineWidth;
            else if (series is IntensitySeriesBase)
                contour_line_width = (series as IntensitySeriesBase).m_contourLineType == 0 ? 0 : (float)lineWidth;

            if (palette.PJB == null || palette.PJB.Count != palette.m_listSteps.Count || palette.QJB == null || palette.QJB.Count != palette.m_listSteps.Count)
                palette.UYC();
            List<PaletteStep> steps_consolidated = palette.QJB;
            int step_count = steps_consolidated.Count;
            double size_step = 1;
            // The length is Dim1 here and the thickness Dim2, the same roles they have in SZB.
            double available_size = scale.m_iScaleSizeDim1;
            double step_range = 1;

            // Here one divider width is reserved per step, not per gap, and the check uses
            // m_listSteps rather than the consolidated count. For example, 3 steps with 2-pixel
            // dividers take 6 pixels from the length.
            if (0 < palette.m_listSteps.Count)
            {
                size_step = steps_consolidated[step_count - 1].m_dMaxValue - palette.m_dMinValue;
                available_size -= step_count * contour_line_width;
                step_range = System.Math.Abs(steps_consolidated[0].m_dMaxValue - palette.m_dMinValue);
            }

            string text = "";

            Rectangle text_rect = Rectangle.Empty;

            if (available_size <= 0)
                return;

            // The fraction cut from the first block's width starts the carry used by the loop.
            double remainder = available_size * step_range / size_step;
            float step_width = (int)remainder;
            remainder -= step_width;

            //Draw Rectangle
            RectangleF rect = new RectangleF(start_x, start_y, step_width, size1_fF);
            Fill fill = GDC(fillStyle, palette, steps_consolidated, color, 0, true, false);
            WZB(fillStyle, rect, fill, rect);
            float grid_width = grid_size.Width;
            float grid_height = grid_size.Height;
            // YZB takes the block's top-left corner, unlike AAC in SZB, which takes the bottom
            // edge.
            YZB(series, start_x, start_y, grid_width, grid_height, step_width, size1_fF, steps_consolidated, 0);

            // With no consolidated steps, only the single block is drawn: no dividers, labels or
            // border.
            if (step_count < 1)
                return;


            //Draw Divider-line
            if (0 < contour_line_width)
            {
                // The first divider is placed right after the first block's truncated width.
                rect = new RectangleF((int)(start_x + step_width), (int)start_y, contour_line_width, size1_fF);
                fill.m_color = KAC(series, steps_consolidated, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                IGC(rect, fill, false, rect);
            }

            // draw min value as label
            text = TZB(series, palette.m_dMinValue);
            text_rect = m_rd.HI(text, font_value_text);
            // Labels sit below the scale, two border widths past its thickness, and are centred on
            // their boundary x by subtracting half the text width.
            float label_x = offsetX + scale_x - text_rect.Width / 2;
            float label_y = offsetY + position.Y + margin + size1_fF + border_width * 2;
            text_rect.Location = new Point((int)label_x, (int)label_y);
            // Only this flag controls the minimum label; it is not checked for overlap because it
            // is the first label this method adds.
            if (palette.m_bShowMinValueLegendLabel)
            {
                labelRects.Add(new EH(text, text_rect));
                labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Far, 0, ref labelRects[labelRects.Count - 1].B));
            }
            // remaining steps and their labels
            scale_x = scale_x + step_width + contour_line_width;
            // The divider is only drawn when contour_line_width is above 0, and then it equals
            // lineWidth, so this width matches the reserved gap.
            float divider_width = (float)lineWidth;
            for (int i = 1; i < step_count; i++)
            {
                step_range = steps_consolidated[i].m_dMaxValue - steps_consolidated[i - 1].m_dMaxValue;
                double exact_width = step_range * available_size / size_step;
                step_width = (int)exact_width;
                exact_width -= step_width;
                // This uses the same carry as SZB: a block gets one extra pixel once the
                // accumulated fractions reach 1.
                remainder += exact_width;
                if (1 <= remainder)
                {
                    step_width += 1;
                    remainder -= 1;
                }
                rect = new RectangleF(offsetX + scale_x, offsetY + scale_y, step_width, size1_fF);
                fill = GDC(fillStyle, palette, steps_consolidated, color, i, true, false);
                WZB(fillStyle, rect, fill, rect);

                YZB(series, offsetX + scale_x, offsetY + scale_y, grid_width, grid_height, step_width, size1_fF, steps_consolidated, i);

                // label at the boundary between the previous and this step
                text = TZB(series, steps_consolidated[i - 1].m_dMaxValue);
                text_rect = m_rd.HI(text, font_value_text);
                label_x = offsetX + scale_x - text_rect.Width / 2;
                label_y = offsetY + position.Y + margin + size1_fF + border_width * 2;
                text_rect.Location = new Point((int)label_x, (int)label_y);
                // Inner boundary labels are kept only when they do not overlap a collected label
                // and the previous step allows one.
                if (i < step_count - 1 && !ZZB(labelRects, text_rect))
                {
                    if (steps_consolidated[i - 1].m_bShowLegendLabel)
                    {
                        labelRects.Add(new EH(text, text_rect));
                        labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Far, 0, ref labelRects[labelRects.Count - 1].B));
                    }
                }
                else if (i == step_count - 1)
                {
                    string max_text = TZB(series, steps_consolidated[step_count - 1].m_dMaxValue);
                    Rectangle max_rect = m_rd.HI(max_text, font_value_text);
                    // On the last step, the expected maximum label is placed one block and one
                    // divider to the right, and the final boundary label is kept only if it
                    // overlaps neither that rectangle nor earlier labels.
                    max_rect.Location = new Point((int)(label_x + step_width + contour_line_width), (int)label_y);
                    if (steps_consolidated[i - 1].m_bShowLegendLabel && !ZZB(labelRects, text_rect))
                    {
                        List<EH> previous = new List<EH>();
                        previous.Add(new EH(text, text_rect));
                        if (!ZZB(previous, max_rect))
                        {
                            labelRects.Add(new EH(text, text_rect));
                            labels.Add(new GH(scale, null, text, new PointFloat(label_x, label_y), font_value_text, color_, Alignment.Far, Alignment.Far, 0, ref labelRects[labelRects.Count - 1].B));
                        }
                    }
                }

                //Draw Divider-line
                if (0 < contour_line_width && i < step_count - 1)
                {
                    rect = new RectangleF((int)(offsetX + scale_x + step_width), (int)(offsetY + scale_y), divider_width, size1_fF);
                    fill.m_color = KAC(series, steps_consolidated, i);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    IGC(rect, fill, false, rect);
                }

                // Advances past this block and its divider gap, so after the loop scale_x is one
                // divider width beyond the last block.
                scale_x = scale_x + step_width + contour_line_width;
            }

            // draw max value as label
            if (steps_consolidated[step_count - 1].m_bShowLegendLabel)
            {
                // The maximum label is centred on the right end of the scale and registered with
                // an empty rectangle, without an overlap check.
                text = TZB(series, steps_consolidated[step_count - 1].m_dMaxValue);
                text_rect = m_rd.HI(text, font_value_text);
                labelRects.Add(new EH(text, Rectangle.Empty));
                labels.Add(new GH(scale, null, text, new PointFloat(offsetX + scale_x - text_rect.Width / 2, offsetY + position.Y + margin + size1_fF + border_width * 2), font_value_text, color_, Alignment.Far, Alignment.Far, 0, ref labelRects[labelRects.Count - 1].B));
            }

            LineStyle border_style = new LineStyle((IChartNode)null);
            float box_left = start_x - border_width / 2f;
            float box_top = start_y - border_width / 2f;
            // Subtracting the last divider gap brings the right edge back to the end of the final
            // block.
            float box_right = offsetX + scale_x - contour_line_width + border_width / 2f;
            float box_bottom = start_y + size1_fF + border_width / 2f;
            border_style.m_color = scale.m_scaleBorderColor;
            border_style.m_fWidth = border_width;
            border_style.m_enumPattern = LinePattern.Solid;
            border_style.m_enumAntiAliasing = LineAntialias.None;
            border_style.m_enumJointMitering = LineJointMitering.Mitered;
            // Draws the border as four point-pair edges. The top and bottom edges are extended by
            // half a border width to close the corners, as in SZB.
            m_rd.YH(m_rd.BG(
                        new PointFloat[] {
                            new PointFloat(box_left - border_width/2f,  box_top), // top edge
                            new PointFloat(box_right + border_width/2f, box_top),
                            new PointFloat(box_right,                   box_top), // right edge
                            new PointFloat(box_right,                   box_bottom),
                            new PointFloat(box_left - border_width/2f,  box_bottom), // bottom edge
                            new PointFloat(box_right + border_width/2f, box_bottom),
                            new PointFloat(box_left,                    box_bottom), // left edge
                            new PointFloat(box_left,                    box_top)
                        }

                         , true, border_style, true, false));
        }

        /// <summary>
        /// Overlays a wireframe sample on a horizontal-scale block when the series has a non-zero
        /// wireframe setting. The line list comes from DAC, and each line is drawn with m_rd.YH.
        /// The gradient flag is true when the series palette type is Gradient.
        /// </summary>
        void YZB(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int index)
        {
            List<U> lines = null;
            if (series is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D surfaceGrid = series as SurfaceGridSeries3D;
                if (surfaceGrid.m_wireframeType != 0)
                    lines = DAC(x, y, width, height, gridWidth, gridHeight, surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, index, surfaceGrid.m_palette.m_type == PaletteType.Gradient);
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D surfaceMesh = series as SurfaceMeshSeries3D;
                if (surfaceMesh.m_wireframeType != 0)
                    lines = DAC(x, y, width, height, gridWidth, gridHeight, surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, index, surfaceMesh.m_palette.m_type == PaletteType.Gradient);
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallSeries3D waterfall = series as WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != 0)
                    lines = DAC(x, y, width, height, gridWidth, gridHeight, waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, index, waterfall.m_palette.m_type == PaletteType.Gradient);
            }
            else if (series is IntensitySeriesBase)
            { // IntensityGridSeries or IntensityMeshSeries
                IntensitySeriesBase intensity = series as IntensitySeriesBase;
                if (intensity.m_wireframeType != 0)
                    lines = DAC(x, y, width, height, gridWidth, gridHeight, intensity.m_lineStyleWireframe, intensity.m_wireframeType, steps, index, intensity.m_palette.m_type == PaletteType.Gradient);
            }

            if (lines != null)
            {
                foreach (U line in lines)
                    m_rd.YH(line);
            }
        }

        /// <summary>
        /// Returns true as soon as any collected label rectangle intersects rect; an empty list
        /// gives false.
        /// </summary>
        bool ZZB(List<EH> labelRects, Rectangle rect)
        {
            foreach (EH item in labelRects)
            {
                if (item.B.IntersectsWith(rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Vertical-scale counterpart of YZB. It takes the block's bottom-edge y and the reversed
        /// flag, and builds its lines with CAC instead of DAC.
        /// </summary>
        void AAC(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int index, bool reversed)
        {
            List<U> lines = null;
            if (series is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D surfaceGrid = series as SurfaceGridSeries3D;
                if (surfaceGrid.m_wireframeType != 0)
                {
                    lines = CAC(x, y, width, height, surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, index, gridWidth, gridHeight, surfaceGrid.m_palette.m_type == PaletteType.Gradient, reversed);
                }
            }
            else if (series is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D surfaceMesh = series as SurfaceMeshSeries3D;
                if (surfaceMesh.m_wireframeType != 0)
                {
                    lines = CAC(x, y, width, height, surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, index, gridWidth, gridHeight, surfaceMesh.m_palette.m_type == PaletteType.Gradient, reversed);
                }
            }
            else if (series is WaterfallSeries3D)
            {
                WaterfallSeries3D waterfall = series as WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != 0)
                {
                    lines = CAC(x, y, width, height, waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, index, gridWidth, gridHeight, waterfall.m_palette.m_type == PaletteType.Gradient, reversed);
                }
            }
            else if (series is IntensitySeriesBase)
            { // IntensityGridSeries or IntensityMeshSeries
                IntensitySeriesBase intensity = series as IntensitySeriesBase;
                if (intensity.m_wireframeType != 0)
                {
                    lines = CAC(x, y, width, height, intensity.m_lineStyleWireframe, intensity.m_wireframeType, steps, index, gridWidth, gridHeight, intensity.m_palette.m_type == PaletteType.Gradient, reversed);
                }
            }
            if (lines != null)
            {
                foreach (U line in lines)
                    m_rd.YH(line);
            }
        }
        #endregion

        /// <summary>
        /// Draws a series' visibility checkbox when the legend box shows checkboxes. For 3D and XY
        /// series it reads the visibility and stores the JK by JK box rectangle in the series'
        /// VZ.A. Any other series type is drawn unchecked and gets no stored rectangle.
        /// </summary>
        void BAC(object series, int x, int y, int lineHeight, LegendBoxBase legendBox) {
            if (legendBox.m_bShowCheckboxes) {
                bool visible = false;
                int left = x;
                int top = y;
                if (series is SeriesBase3D) {
                    visible = (series as SeriesBase3D).m_bVisible;
                    (series as SeriesBase3D).VZ.A = new Rectangle(left, top, JK, JK);
                } else if (series is SeriesBaseXY) {
                    visible = (series as SeriesBaseXY).m_bVisible;
                    (series as SeriesBaseXY).VZ.A = new Rectangle(left, top, JK, JK);
                }
                m_rd.WI(left, top, JK, 2, visible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
            }
        }
        /// <summary>
        /// Builds the wireframe sample lines for one vertical-scale block. It copies the series
        /// line style with mitered joints and, for WireframePaletted with a valid index, uses the
        /// step's colour. It then hands off to the drawer for the wireframe type, and returns null
        /// for None or any type not listed.
        /// </summary>
        List<U> CAC(float x, float y, float width, float height, LineStyle lineStyle, SurfaceWireframeType wireframeType, List<PaletteStep> steps, int index, float gridWidth, float gridHeight, bool gradient, bool reversed) {
            LineStyle style = new LineStyle((IChartNode)null);
            style.m_color = lineStyle.m_color;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.m_enumJointMitering = LineJointMitering.Mitered;
            style.m_fWidth = lineStyle.m_fWidth;
            if (wireframeType == SurfaceWireframeType.WireframePaletted && index < steps.Count) {
                style.m_color = steps[index].m_color;
            }
            // The dot variants receive the top edge (y minus height) and a width reduced by half a
            // grid cell. Plain Dots always passes false for gradient, while DotsPaletted passes
            // the palette's gradient flag.
            switch (wireframeType) {
                case SurfaceWireframeType.None:
                    break;
                case SurfaceWireframeType.Dots:
                    return GAC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, index, false, reversed);
                case SurfaceWireframeType.DotsPaletted:
                    return GAC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, index, gradient, reversed);
                case SurfaceWireframeType.DotsSourcePointColored:
                    return HAC(false, x, y - height, width - gridWidth / 2f, height, gridWidth, gridHeight);
                case SurfaceWireframeType.Wireframe:
                case SurfaceWireframeType.WireframePaletted:
                    return IAC(x, y, width, height, gridWidth, gridHeight, wireframeType, steps, index, style, gradient, reversed);
                case SurfaceWireframeType.WireframeSourcePointColored:
                    return EAC(x, y, width, height, gridWidth, gridHeight, wireframeType, style);
            }

            return null;
        }
    }
}
