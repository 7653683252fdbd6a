/*
 * Builds and draws the bar series of an XY view for one X axis. GenerateSubBars walks each Y axis,
 * gathers the visible bar series bound to that X/Y pair, derives per-segment X pixel extents and
 * the Y axis placement, then passes those series to FillBarSeriesGeometries. That method draws
 * shadows first, then fills and value labels, and last the labels of stacked series that were held
 * back so they sit above all bar geometry. Clip and stencil state on m_rd carries between steps,
 * so each step sets what it needs and restores or disables it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Alignment = Arction.RenderingDefinitions.Alignment;
namespace Arction.Wpf.SemibindableCharting
{
    //=========================================================================
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode
    {
        //---------------------------------------------------------------------

        private void GenerateSubBars(Axes.AxisX xAxis, System.Drawing.Rectangle clipRect, bool calculateHighLowPoints, global::A.FI xAxisRange = null)
        {
            //calculate Y axis top and height

            float graphTopF = 0;
            float graphHeightF = 0;

            // The axis' own minimum and maximum are the defaults; they are replaced only when the
            // FI.O check on the optional range passes.
            double xAxisMinValue = xAxis.m_dMinimum;
            double xAxisMaxValue = xAxis.m_dMaximum;

            if (global::A.FI.O(xAxisRange, null))
            {
                // From here on the range's A and C stand in for the axis minimum and maximum, both
                // for the segment search and for the log-axis clipping figures.
                xAxisMinValue = xAxisRange.A;
                xAxisMaxValue = xAxisRange.C;
            }

            // Captured once before any Y axis is processed, so that after each shadow pass and
            // each series' labels the clip returns to what the caller had set.
            System.Drawing.RectangleF clipRectOld = m_rd.GetClipRect();


            // The Y axis count is read once; a null axis list gives zero iterations and nothing is
            // generated or drawn.
            for (int yAxisIndex = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0, i = 0; i < yAxisIndex; i++)
            {
                // Each Y axis is handled on its own: it gets its own series list, sample maximum,
                // segment data and drawing pass.
                Axes.AxisY yAxis = this.m_viewXY.m_listYAxes[i];

                //get Y axis top and height
                yAxis.GetGraphSegmentTopAndHeight(out graphTopF, out graphHeightF);

                // Collects only the series that pass every check below for this X/Y axis pair;
                // this list is what gets segmented and drawn.
                List<BarSeries> barSeriesList = new List<BarSeries>();
                // Becomes the longest value array among the collected series, for example lengths
                // 10, 25 and 7 give 25.
                int maxSeriesSampleCount = 0;
                // Computed from this axis' segment top and height before
                // AdjustYAxisHorizontallyToXAxisView runs, and handed to that method.
                float yOfYAxisOriginalZeroPoint = yAxis.APC(0d, graphTopF, graphHeightF);

                //Divide Bar series list into Y-Axis
                bool bSeriesInvisibleFlag = false;
                // Every bar series of the view is tested against the current Y axis, so one series
                // can only be collected under the axis it is bound to.
                for (int countK = (this.m_viewXY.m_listBarSeries != null) ? this.m_viewXY.m_listBarSeries.Count : 0, k = 0; k < countK; k++)
                {
                    // Hidden series are skipped entirely and keep whatever sub-bar data they had.
                    BarSeries barSeries = this.m_viewXY.m_listBarSeries[k];

                    if (barSeries.m_bVisible)
                    {
                        // XDC runs only when FWD reports false for this view, before the axis
                        // index checks.
                        if (!barSeries.FWD(this.m_viewXY))
                            barSeries.XDC(this.m_viewXY);

                        // A visible series whose X axis check fails aborts the whole generation
                        // with a ChartException, even if it belongs to another X axis.
                        if (!m_viewXY.ZRE(barSeries))
                            throw new Arction.Wpf.SemibindableCharting.ChartException(this, MessageType.InvalidAxisIndexForSeries
                            , "Bar Series has invalid X axis index!", false);

                        // Only series whose MB is the X axis being generated go further; the Y
                        // axis check and its exception apply to those series alone.
                        if (barSeries.MB == xAxis)
                        {
                            // Throws before the NB comparison, so a bad Y binding fails even when
                            // the series would not match the current Y axis.
                            if (!m_viewXY.ASE(barSeries))
                                throw new Arction.Wpf.SemibindableCharting.ChartException(this, MessageType.InvalidAxisIndexForSeries
                                , "Bar Series has invalid Y axis index!", false);
                            //When normal BarSeries:
                            if (barSeries.NB == yAxis && barSeries.m_aValues != null)
                            {
                                // The flag is passed by reference and is shared by every series
                                // tested for this Y axis; a series is collected only while it
                                // stays false.
                                barSeries.HWD(ref bSeriesInvisibleFlag);

                                if (!bSeriesInvisibleFlag)
                                {
                                    // Added before its sample count is read, so the maximum below
                                    // covers exactly the collected series.
                                    barSeriesList.Add(barSeries);

                                    if (calculateHighLowPoints)
                                    {
                                        // With calculateHighLowPoints set, QXD runs and the KOB.C
                                        // and KOB.I lists are emptied so this pass starts from no
                                        // sub-bars.
                                        barSeries.QXD(clipRect);

                                        //Clear all the sub bar data when entering the loop
                                        barSeries.KOB.C.Clear();
                                        // KOB.I is cleared together with KOB.C because the label
                                        // loop later reads KOB.I with the same index it uses on
                                        // KOB.C.
                                        barSeries.KOB.I.Clear();
                                    }
                                    // Safe to read: series with a null value array were already
                                    // excluded by the NB test.
                                    int count = barSeries.m_aValues.Length;
                                    if (count > maxSeriesSampleCount)
                                        maxSeriesSampleCount = count;
                                }
                            }
                        }
                    }

                } //next bar

                // Filled by reference by FindMinMaxXCoordsForEachSegment, whose return value is
                // the number of segment entries.
                List<global::A.OH> xPixels_MinMaxPoints = new List<global::A.OH>();
                int numberOfSegmentEntries = FindMinMaxXCoordsForEachSegment(barSeriesList, maxSeriesSampleCount, ref xPixels_MinMaxPoints, xAxisMinValue, xAxisMaxValue);
                // The same list instance is stored on the Y axis, so the later steps and the axis
                // read one set of points.
                yAxis.QL = xPixels_MinMaxPoints;

                // Uses the optional range as well, so the segment count follows the same limits as
                // the entry search.
                int segmentCount = FindSegmentCountForNumberOfEntries(xAxis, numberOfSegmentEntries, xPixels_MinMaxPoints, xAxisRange);

                // Runs after the segment count is known and before the SK/TK assignment and the
                // drawing step.
                AdjustYAxisHorizontallyToXAxisView(xAxis, graphTopF, graphHeightF, yAxis, segmentCount, numberOfSegmentEntries, yOfYAxisOriginalZeroPoint, xPixels_MinMaxPoints);

                // Both are reset first, so with zero segment entries they stay null instead of
                // keeping the previous frame's points.
                yAxis.SK = null;
                yAxis.TK = null;
                if (numberOfSegmentEntries > 0)
                {
                    // With entries present, SK is the first point and TK the last; one entry makes
                    // both the same object.
                    yAxis.SK = xPixels_MinMaxPoints[0];
                    yAxis.TK = xPixels_MinMaxPoints[xPixels_MinMaxPoints.Count - 1];
                }

                // Drawing happens once per Y axis with that axis' segment top and height, which
                // later bound the stacked and segmented clip rectangles.
                FillBarSeriesGeometries(clipRect, barSeriesList, xAxisMinValue, xAxisMaxValue, graphTopF, graphHeightF, clipRectOld);
            }
        }

        private void FillBarSeriesGeometries(System.Drawing.Rectangle clipRect, List<BarSeries> barSeriesList, double xAxisMinValue, double xAxisMaxValue, float graphTopF, float graphHeightF, System.Drawing.RectangleF clipRectOld)
        {
            // The clip edges as floats, used to test whether shadow rectangles and label
            // rectangles lie fully outside the drawing area.
            float rect_left = clipRect.Left;
            float rect_right = clipRect.Right;
            float rect_top = clipRect.Top;
            float rect_bottom = clipRect.Bottom;

            // Layered is the fallback when the view has no axis layout; only Stacked and Segmented
            // enable the per-segment clip below.
            YAxesLayout ylayout = YAxesLayout.Layered;
            if (null != (System.Object)this.m_viewXY.m_axisLayout)
                ylayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

            int countJ = barSeriesList.Count;
            // First pass: shadows only, one series at a time, each with its own stencil setup.
            for (int j = 0; j < countJ; j++)
            {
                BarSeries barSeries = barSeriesList[j];
                // Called again here, for every series in the list, whether or not GenerateSubBars
                // ran it.
                barSeries.QXD(clipRect);

                //Stencil is used to clip produced bar graphics to selected coordinate region:
                //Data can be logarithmic! And the bars must be still working, too!!!
                object dataclip_DD = null;
                // A non-null BLB switches the series to stencil clipping for its graphics.
                bool lnaxis = (barSeries.BLB != null);

                if (lnaxis)
                {
                    // The clipping figure is built from the same X range and segment geometry as
                    // the bars, and is disposed at the end of this series' pass.
                    dataclip_DD = CreateLogAxisClippingFigure(barSeries, xAxisMinValue, xAxisMaxValue, graphTopF, graphHeightF);

                    // The stencil is cleared with SU and FZ drawn into it before any shadow
                    // geometry, so the clearing steps below start from that base.
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(FZ);
                }

                //shadow first:
                if (barSeries.m_shadow.m_bVisible)
                {
                    // Set before the visibility test so the shadow draw data is built under the
                    // full clip rectangle.
                    m_rd.SetClipRect(clipRect);

                    System.Drawing.RectangleF[] sub_bars_visible;

                    // One entry per sub-bar, keeping the array index equal to the KOB.C index.
                    sub_bars_visible = new System.Drawing.RectangleF[barSeries.KOB.C.Count];

                    for (int i = 0; i < barSeries.KOB.C.Count; i++)
                    {
                        System.Drawing.RectangleF sub_bar;

                        sub_bar = barSeries.KOB.C[i];

                        // Empty when the union of the bar and its offset copy lies wholly outside
                        // the clip; e.g. Right 90, offset X 5, clip left 100 gives max(95, 90) =
                        // 95 < 100, so empty.
                        bool bIsEmpty = ((Math.Max(sub_bar.Right + barSeries.m_shadow.m_offset.m_iX, sub_bar.Right) < rect_left) || (rect_right < Math.Min(sub_bar.Left, sub_bar.Left + barSeries.m_shadow.m_offset.m_iX)) ||
                             (Math.Max(sub_bar.Bottom, sub_bar.Bottom + barSeries.m_shadow.m_offset.m_iY) < rect_top) || (rect_bottom < Math.Min(sub_bar.Top, sub_bar.Top + barSeries.m_shadow.m_offset.m_iY)));

                        if (bIsEmpty == false)
                        {
                            // Visible shadows are the sub-bar moved by the shadow offset, with the
                            // bar's size unchanged.
                            sub_bars_visible[i].X = sub_bar.X + barSeries.m_shadow.m_offset.m_iX;
                            sub_bars_visible[i].Y = sub_bar.Y + barSeries.m_shadow.m_offset.m_iY;
                            sub_bars_visible[i].Width = sub_bar.Width;
                            sub_bars_visible[i].Height = sub_bar.Height;
                        }
                        else
                        {
                            // Culled entries keep zero position and width, so they take no area
                            // while the array stays aligned with KOB.C.
                            sub_bars_visible[i].Width = 0;
                        }
                    }

                    // The previous shadow draw data is released before JOB is replaced, so one set
                    // is held per series.
                    DrawData.Dispose(barSeries.JOB);
                    barSeries.JOB = m_rd.MakeRectListDrawData(sub_bars_visible, barSeries.m_shadow.m_color, barSeries.m_shadow.m_color, Direction.up, 0.0f, barSeries.m_shadow.m_color);

                    // set the clip rect either to full clip rect or just to the ticked Y-Axis segment
                    if (barSeries.m_bLimitYToStackSegment && (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented))
                    {
                        // Spans the clip horizontally and this axis' segment vertically; e.g. clip
                        // top 0 height 400 with segment top 200 height 150 gives 200 to 350.
                        System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                        segmentClipRect.Intersect(clipRect);
                        m_rd.SetClipRect(segmentClipRect);

                        if (lnaxis)
                        {
                            // With a log axis, the segment rectangle is drawn into the stencil and
                            // the data clipping figure is then removed from it before the shadows
                            // are drawn.
                            object stencil_DD = m_rd.MakeRectListDrawData(new System.Drawing.RectangleF[] { segmentClipRect }, System.Drawing.Color.White, System.Drawing.Color.White, Direction.up, 0.0f, System.Drawing.Color.White);
                            m_rd.DrawDataAsStencil(stencil_DD);
                            m_rd.ClearDataFromStencil(dataclip_DD);
                            DrawData.Dispose(stencil_DD);
                        }
                    }
                    else
                    {
                        m_rd.SetClipRect(clipRect);

                        if (lnaxis)
                        {
                            // Same stencil step as above, but with the whole clip rectangle
                            // instead of the segment.
                            object stencil_DD = m_rd.MakeRectListDrawData(new System.Drawing.RectangleF[] { clipRect }, System.Drawing.Color.White, System.Drawing.Color.White, Direction.up, 0.0f, System.Drawing.Color.White);
                            m_rd.DrawDataAsStencil(stencil_DD);
                            m_rd.ClearDataFromStencil(dataclip_DD);
                            DrawData.Dispose(stencil_DD);
                        }
                    }

                    // draw the bars
                    m_rd.DrawWithDrawData(barSeries.JOB);

                    // restore clip rect back
                    m_rd.SetClipRect(clipRectOld);
                }
                else
                {
                    // A hidden shadow releases any draw data kept from an earlier frame and leaves
                    // JOB null.
                    DrawData.Dispose(barSeries.JOB);
                    barSeries.JOB = null;
                }

                if (lnaxis)
                {
                    // The stencil is turned off per series, so the next series begins its own
                    // stencil setup.
                    m_rd.DisableStencil();
                }

                // Disposed for every series, including those with no log axis, whose value is
                // null.
                DrawData.Dispose(dataclip_DD);
            }
            {
                int countJ_ = barSeriesList.Count;
                //calculate properties necessary for fill and draw
                List<List<BatchTextDrawItem>> textLists = new List<List<BatchTextDrawItem>>();
                List<BarSeries> bseriesList = new List<BarSeries>();
                List<System.Drawing.RectangleF> textRectsList = new List<System.Drawing.RectangleF>();
                List<System.Drawing.RectangleF> savedCRList = new List<System.Drawing.RectangleF>();
                List<bool> wasUnlimitedList = new List<bool>();
                // Second pass: fills and labels per series; labels of non-stacked series are drawn
                // right away, stacked ones are queued.
                for (int j = 0; j < countJ_; j++)
                {
                    BarSeries barSeries = barSeriesList[j];

                    //Stencil is used to clip produced bar graphics to selected coordinate region:

                    //Data can be logarithmic! And the bars must be still working, too!!!
                    object dataclip_DD = null;
                    bool lnaxis = (barSeries.BLB != null);
                    if (lnaxis)
                    {
                        dataclip_DD = CreateLogAxisClippingFigure(barSeries, xAxisMinValue, xAxisMaxValue, graphTopF, graphHeightF);
                    }

                    // With zero sub-bars the fill block is skipped and the label loop below runs
                    // no iterations.
                    int numberOfSubs = barSeries.KOB.C.Count;

                    //by the metrics:
                    if (0 < numberOfSubs)
                    {
                        //Highlighting
                        bool highlight = barSeries.IsHighlighted();

                        // The highlight state is stored on the series before any colours are
                        // changed.
                        barSeries.HB = highlight;

                        //IF BITMAP IS USED THEN MUST BE SETUP FIRST!
                        if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap &&
                            barSeries.m_fill.m_bitmapFill.m_image != null &&
                            (barSeries.m_fill.m_bitmapFill.RM < 0 || m_rd.IsTextureDisposed(barSeries.m_fill.m_bitmapFill.RM)))
                        {
                            barSeries.m_fill.m_bitmapFill.RM = m_rd.CreateTexture(barSeries.m_fill.m_bitmapFill.m_image,
                                barSeries.m_fill.m_bitmapFill.m_btImageAlpha, false);
                        }

                        // Grows KOB.H with copies of the series fill until there is at least one
                        // fill per sub-bar; it is never shrunk here.
                        while (barSeries.KOB.H.Count < numberOfSubs)
                        {
                            barSeries.KOB.H.Add(Fill.CTC(barSeries.m_fill, true));
                        }
                        // Vertex data of the fills' NN and ON draw data is marked dirty, for those
                        // that are DrawData.
                        foreach (Fill fill in barSeries.KOB.H)
                        {
                            if ((fill.NN as DrawData) != null)
                            {
                                (fill.NN as DrawData).MarkVertexDataDirty();
                            }
                            if ((fill.ON as DrawData) != null)
                            {
                                (fill.ON as DrawData).MarkVertexDataDirty();
                            }
                        }
                        // When fills outnumber sub-bars, RXD is called with the sub-bar count as
                        // start and the surplus as count.
                        if (barSeries.KOB.H.Count > barSeries.KOB.C.Count)
                        {
                            for (int t = barSeries.KOB.C.Count; t < barSeries.KOB.H.Count; t++)
                            {
                                barSeries.RXD(barSeries.KOB.C.Count, barSeries.KOB.H.Count - barSeries.KOB.C.Count);
                            }
                        }

                        int fillCount = barSeries.KOB.H.Count;

                        // Original colours and gradient settings are captured so the highlight
                        // tints below can be undone after drawing.
                        System.Drawing.Color color = barSeries.m_fill.m_color;
                        System.Drawing.Color colorGradient = barSeries.m_fill.m_colorGradient;
                        System.Drawing.Color cTint = barSeries.m_fill.m_bitmapFill.m_imageTintColor;
                        double gDir = barSeries.m_fill.m_dGradientDirection;
                        GradientFill fillStyle = barSeries.m_fill.m_enumGradientFillType;
                        if (highlight)
                        {
                            // Blink increments IS on every draw and blends each fill toward UR;
                            // Simple blends toward DefaultColors.K.
                            if (barSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ++IS;
                                for (int ix = 0; ix < fillCount; ix++)
                                {
                                    barSeries.KOB.H[ix].m_color = ExtensionsClass.CalculateGradient(color, UR, 50d);
                                    barSeries.KOB.H[ix].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, UR, 50d);
                                    barSeries.KOB.H[ix].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(cTint, UR, 50d);
                                    barSeries.KOB.H[ix].m_enumGradientFillType = fillStyle;
                                }
                            }
                            else if (barSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int ix = 0; ix < fillCount; ix++)
                                {
                                    barSeries.KOB.H[ix].m_color = ExtensionsClass.CalculateGradient(color, DefaultColors.K, 50d);
                                    barSeries.KOB.H[ix].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, DefaultColors.K, 50d);
                                    barSeries.KOB.H[ix].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(cTint, DefaultColors.K, 50d);
                                    barSeries.KOB.H[ix].m_enumGradientFillType = fillStyle;
                                }
                            }
                        }

                        //Filling:

                        int cFillCount = barSeries.KOB.H.Count;
                        // Per-fill gradient directions are saved before any are changed and
                        // written back after the draw.
                        List<double> sub_fills_gradientDirection = null;
                        if (0 < cFillCount)
                        {
                            sub_fills_gradientDirection = new List<double>(cFillCount);

                            // Store original fill directions before update them
                            for (int fillIndex = 0; fillIndex < cFillCount; fillIndex++)
                            {
                                sub_fills_gradientDirection.Add(barSeries.KOB.H[fillIndex].m_dGradientDirection);
                            }

                            // Reads KOB.F with each fill index, so KOB.F must have at least as
                            // many entries as KOB.H.
                            for (int filling = 0; filling < cFillCount; filling++)
                            {
                                // the negative values need filling inversion:
                                if (barSeries.KOB.F[filling] < 0.0)
                                {
                                    // Negative values get the series direction mirrored, from the
                                    // series fill rather than the sub-fill; e.g. 90 gives 270, and
                                    // 450 also gives 270.
                                    barSeries.KOB.H[filling].m_dGradientDirection = 360.0 - (gDir % 360.0);
                                }
                            }
                        }

                        // set the clip rect either to full clip rect or just to the ticked Y-Axis segment
                        if (barSeries.m_bLimitYToStackSegment && (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented))
                        {
                            System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                            segmentClipRect.Intersect(clipRect);
                            m_rd.SetClipRect(segmentClipRect);

                            if (lnaxis)
                            {
                                // With a log axis the stencil is cleared, the sub-bar rectangles
                                // including border width are drawn into it, and the clipping
                                // figure is removed before the fills are drawn.
                                m_rd.ClearStencil(SU, 0);
                                object stencil_DD = m_rd.MakeRectListDrawData(barSeries.KOB.C.ToArray(), System.Drawing.Color.White, System.Drawing.Color.White, Direction.up, barSeries.m_fBorderWidth, System.Drawing.Color.White);
                                m_rd.DrawDataAsStencil(stencil_DD);
                                m_rd.ClearDataFromStencil(dataclip_DD);
                                DrawData.Dispose(stencil_DD);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(clipRect);

                            if (lnaxis)
                            {
                                m_rd.ClearStencil(SU, 0);
                                object stencil_DD = m_rd.MakeRectListDrawData(barSeries.KOB.C.ToArray(), System.Drawing.Color.White, System.Drawing.Color.White, Direction.up, barSeries.m_fBorderWidth, System.Drawing.Color.White);
                                m_rd.DrawDataAsStencil(stencil_DD);
                                m_rd.ClearDataFromStencil(dataclip_DD);
                                DrawData.Dispose(stencil_DD);
                            }
                        }


                        // Draws all sub-bar rectangles with their matching fills and the series
                        // border width and colour; the log-axis flag is passed along.
                        DrawSubBarGeometries(barSeries.KOB.C, barSeries.KOB.H, 0, barSeries.m_fBorderWidth, barSeries.m_colorBorder, lnaxis);

                        if (lnaxis)
                        {
                            m_rd.DisableStencil();
                        }

                        //Reset the gradient directions back
                        if (sub_fills_gradientDirection != null)
                        {
                            // The directions changed for negative values are put back so the next
                            // draw mirrors from the same starting state.
                            for (int fillIndex = 0; fillIndex < cFillCount; fillIndex++)
                            {
                                barSeries.KOB.H[fillIndex].m_dGradientDirection = sub_fills_gradientDirection[fillIndex];
                            }
                        }

                        //Recover from Highlighted:

                        //Recover the fillings back:
                        if (highlight)
                        {
                            // The series fill colours and each sub-fill's colours and tint return
                            // to the values captured before highlighting.
                            barSeries.m_fill.m_color = color;
                            barSeries.m_fill.m_colorGradient = colorGradient;
                            for (int ix = 0; ix < fillCount; ix++)
                            {
                                barSeries.KOB.H[ix].m_color = color;
                                barSeries.KOB.H[ix].m_colorGradient = colorGradient;
                                barSeries.KOB.H[ix].m_bitmapFill.m_imageTintColor = cTint;
                            }
                        }
                    }

                    // Disposed right after the fills, and before the labels are handled.
                    DrawData.Dispose(dataclip_DD);

                    // restore clip rect back
                    m_rd.SetClipRect(System.Drawing.Rectangle.Empty);

                    //text will be drawn slightly later than geometries, because
                    //it must be always at top or near the top.

                    for (int ix = 0; ix < numberOfSubs; ix++)
                    {
                        // Labels are placed from each sub-bar rectangle, after all fills of this
                        // series are drawn.
                        System.Drawing.RectangleF r = barSeries.KOB.C[ix];

                        // KOB.I gives the value index of each sub-bar; a negative entry falls back
                        // to the sub-bar's own position, e.g. I[3] = -1 reads value 3.
                        int index = barSeries.KOB.I[ix];
                        if (index < 0)index = ix;

                        //draw Text
                        if ((barSeries.m_labelStyle.m_bVisible) &&
                            (barSeries.m_aValues[index].Text != null) &&
                            (barSeries.m_aValues[index].Text.Length > 0))
                        {
                            // LSE is called when the WinForms font is null, before its size is
                            // read below.
                            if (barSeries.m_labelStyle.m_font.m_fontWinforms == null)
                                barSeries.m_labelStyle.m_font.LSE();

                            System.Drawing.Font fnt = barSeries.m_labelStyle.m_font.m_fontWinforms;
                            // The measured text size is cached in A with the font size in C; it is
                            // measured again through TV when A is empty or the font size differs.
                            if (barSeries.m_aValues[index].A == System.Drawing.RectangleF.Empty ||
                                barSeries.m_aValues[index].C != fnt.Size)
                            {
                                barSeries.m_aValues[index].A =
                                    (System.Drawing.RectangleF)TV.Invoke(barSeries.m_aValues[index].Text, fnt);
                                barSeries.m_aValues[index].C
                                    = fnt.Size;
                            }

                            System.Drawing.RectangleF text_rect = barSeries.m_aValues[index].A;

                            // Calculate rounded size.
                            if (barSeries.m_labelStyle.m_dAngle % 360 != 0)
                            {
                                float angle = SharpDX.Mathematics.MathUtil.DegreesToRadians((float)barSeries.m_labelStyle.m_dAngle);
                                RenderingEngineBase.RotateRect(
                                    text_rect.Width, text_rect.Height, angle,
                                    out float x1r, out float x0r, out float y1r, out float y0r);
                                text_rect.Width = x1r - x0r;
                                text_rect.Height = y1r - y0r;
                            }

                            // The sign of the value picks the label side only in the Each and
                            // Stack stacking modes below.
                            double valueZ = barSeries.m_aValues[index].Value;

                            // position the labels:

                            Alignment enHorAlignBatch = Alignment.Center;
                            Alignment enVertAlignBatch = Alignment.Center;

                            // default initializations:
                            int intBitmapXF = 0;
                            float intBitmapYF = 0.0f;
                            bool separateBatch = false;
                            bool addRect = false;

                            if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                            {
                                // Centred vertically on the sub-bar, rounded; e.g. Y 100 and
                                // height 50 give 125.
                                intBitmapYF = MathRoutines.RoundToInt(r.Y + r.Height / 2);
                                enVertAlignBatch = Alignment.Center;
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop ||
                                     barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                            {
                                bool barGoesUp = false;
                                int distance = barSeries.m_labelStyle.m_iDistance;
                                float extraBorderWidth = barSeries.m_labelStyle.m_border.m_fWidth;
                                // In Each and Stack modes the side depends on the value sign and Y
                                // axis reversal; e.g. BarTop, not reversed, value -3 puts the
                                // label at the bottom edge.
                                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Each ||
                                    m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                                {
                                    barGoesUp = barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&
                                                  barSeries.NB.m_bReversed == false && 0.0 <= valueZ ||
                                                  barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&
                                                  barSeries.NB.m_bReversed == true && valueZ < 0.0 ||
                                                  barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                                                  barSeries.NB.m_bReversed == true && 0.0 <= valueZ ||
                                                  barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                                                  barSeries.NB.m_bReversed == false && valueZ < 0.0;
                                }
                                else
                                {
                                    // In other stacking modes the sign is ignored: BarTop on a
                                    // normal axis or BarBottom on a reversed one goes up.
                                    barGoesUp = barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                                                 barSeries.NB.m_bReversed == true ||
                                                 barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&
                                                 barSeries.NB.m_bReversed == false;
                                }
                                // Any stacking other than None holds the label back for the final
                                // pass.
                                separateBatch = m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None;
                                if (barGoesUp == true)
                                {
                                    // Up
                                    intBitmapYF = MathRoutines.RoundToInt(r.Y);
                                }
                                else
                                {
                                    // Down
                                    intBitmapYF = MathRoutines.RoundToInt(r.Y + r.Height);
                                    // At the bottom edge the text height is subtracted inside and
                                    // added outside; e.g. bottom 150 with text height 12 outside
                                    // gives 162.
                                    if (!barSeries.m_labelStyle.m_bOutside)
                                        intBitmapYF -= text_rect.Height;
                                    else intBitmapYF += text_rect.Height;
                                    // Flipping distance and border width makes the inside/outside
                                    // shifts below move the other way for bottom-edge labels; e.g.
                                    // 162 outside with distance 4 becomes 166.
                                    distance = -distance;
                                    extraBorderWidth = -extraBorderWidth;
                                }
                                // Outside labels use Near alignment and are pushed away from the
                                // bar; inside labels use Far and are pulled into it, plus the
                                // border width for outer borders.
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    enVertAlignBatch = Alignment.Near;
                                    intBitmapYF -= distance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF -= extraBorderWidth;
                                }
                                else
                                {
                                    enVertAlignBatch = Alignment.Far;
                                    intBitmapYF += distance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF += extraBorderWidth;
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                            {
                                // Segment-edge labels are anchored to this Y axis' segment top and
                                // are drawn with the clip removed.
                                addRect = true;
                                intBitmapYF = graphTopF;
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    enVertAlignBatch = Alignment.Near;
                                    intBitmapYF -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF -= barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                                else
                                {
                                    enVertAlignBatch = Alignment.Far;
                                    intBitmapYF += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF += barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                            {
                                addRect = true;
                                // The bottom edge of the segment is its top plus its height;
                                // outside moves further down, inside moves up.
                                intBitmapYF = graphTopF + graphHeightF;
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    enVertAlignBatch = Alignment.Far;
                                    intBitmapYF += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF += barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                                else
                                {
                                    enVertAlignBatch = Alignment.Near;
                                    intBitmapYF -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapYF -= barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }


                            if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                            {
                                // Anchored at the left edge; outside moves left with Near
                                // alignment, inside moves right with Far; the border width is
                                // truncated to an int.
                                intBitmapXF = MathRoutines.RoundToInt(r.X);
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    enHorAlignBatch = Alignment.Near;
                                    intBitmapXF -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapXF -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                                else
                                {
                                    enHorAlignBatch = Alignment.Far;
                                    intBitmapXF += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapXF += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                            {
                                // Centred horizontally on the sub-bar, rounded; e.g. X 40 and
                                // width 20 give 50.
                                intBitmapXF = MathRoutines.RoundToInt(r.X + r.Width / 2);
                                enHorAlignBatch = Alignment.Center;
                            }
                            else if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                            {
                                // Anchored at the right edge; outside moves right with Far
                                // alignment, inside moves left with Near.
                                intBitmapXF = MathRoutines.RoundToInt(r.X + r.Width);
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    enHorAlignBatch = Alignment.Far;
                                    intBitmapXF += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapXF += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                                else
                                {
                                    enHorAlignBatch = Alignment.Near;
                                    intBitmapXF -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        intBitmapXF -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }

                            //* Draw text:
                            intBitmapXF += barSeries.m_labelStyle.m_offset.m_iX;
                            intBitmapYF += barSeries.m_labelStyle.m_offset.m_iY;
                            // Stays the empty rectangle unless the clip is saved for a
                            // segment-edge label, and is stored as such for queued labels.
                            System.Drawing.RectangleF savedCR = ((System.Drawing.RectangleF)System.Drawing.Rectangle.Empty);
                            //text must not be clipped
                            if (addRect)
                            {
                                // Segment-edge labels save the current clip and remove clipping;
                                // other labels clip to the full clip rectangle.
                                savedCR = m_rd.GetClipRect();
                                m_rd.SetClipRect((System.Drawing.RectangleF)System.Drawing.Rectangle.Empty);
                            }
                            else
                            {
                                m_rd.SetClipRect(clipRect);
                            }

                            List<BatchTextDrawItem> sub_text_texts = new List<BatchTextDrawItem>();

                            //rotation is through ref variable because need new and former rotated rect
                            System.Drawing.RectangleF text_rect_rotated = barSeries.m_aValues[index].A;

                            // The rotated rectangle goes in by reference; after construction its
                            // size is used for the on-screen rectangle.
                            BatchTextDrawItem sub_text = new BatchTextDrawItem(
                                barSeries,
                                null,
                                barSeries.m_aValues[index].Text,
                                new PointFloat(intBitmapXF, intBitmapYF),
                                fnt,
                                barSeries.m_labelStyle.m_color,
                                enHorAlignBatch,
                                enVertAlignBatch,
                                barSeries.m_labelStyle.m_dAngle,
                                ref
                                text_rect_rotated
                                );


                            // The position returned is treated as the label's centre when the
                            // on-screen rectangle is built around it.
                            PointFloat point = CalculateRotatedTextPosition(sub_text, TV);


                            System.Drawing.RectangleF screenRect
                                = new System.Drawing.RectangleF(
                                    point.X - text_rect_rotated.Width / 2,
                                    point.Y - text_rect_rotated.Height / 2,
                                    text_rect_rotated.Width,
                                    text_rect_rotated.Height);

                            // Culled when fully left or right of the clip, or above 0 or below JS
                            // vertically.
                            bool bIsEmpty
                                = ((screenRect.Right < rect_left) ||
                                    (rect_right < screenRect.Left) ||
                                    (screenRect.Bottom < 0) ||
                                    (JS < screenRect.Top));

                            if (bIsEmpty == false)
                            {
                                // Visible labels are re-anchored to the centre of the on-screen
                                // rectangle, so both alignments become Center.
                                sub_text.m_pnLocation.X
                                    = screenRect.X + screenRect.Width / 2;
                                sub_text.m_pnLocation.Y
                                    = screenRect.Y + screenRect.Height / 2;


                                sub_text.m_enumHorizontalAlign = Alignment.Center;
                                sub_text.m_enumVerticalAlign = Alignment.Center;

                                // Delay draw if this series is stacked
                                if (separateBatch == true)
                                {
                                    // Stacked labels are queued with their rectangle, saved clip
                                    // and unlimited flag; the text batch is appended to textLists
                                    // below under the same condition, keeping indices aligned.
                                    bseriesList.Add(barSeries);
                                    textRectsList.Add(screenRect);
                                    savedCRList.Add(savedCR);
                                    wasUnlimitedList.Add(addRect);
                                }
                                else
                                {
                                    // Non-stacked labels get their background at once, under the
                                    // segment clip without intersection when the series is limited
                                    // in stacked or segmented layouts.
                                    if (barSeries.m_bLimitYToStackSegment)
                                    {
                                        if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
                                        {
                                            System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                                            m_rd.SetClipRect(segmentClipRect);
                                        }
                                    }
                                    DrawTextBoxBackground(
                                        screenRect,
                                        new PointFloat(0.5f, 0.5f),
                                        barSeries.m_labelStyle.m_fill,
                                        !barSeries.m_labelStyle.m_bOutside,
                                        this.m_viewXY.BDC,
                                        barSeries.m_labelStyle.m_dAngle,
                                        barSeries.m_labelStyle.m_border.m_style,
                                        barSeries.m_labelStyle.m_border.m_fWidth,
                                        barSeries.m_labelStyle.m_border.m_color1,
                                        barSeries.m_labelStyle.m_border.m_color2,
                                        false
                                        );
                                }

                                // Shadow items from RAE come before the label itself, so the label
                                // is drawn over its shadow.
                                if (barSeries.m_labelStyle.m_shadow != null)
                                    sub_text_texts.AddRange(barSeries.m_labelStyle.m_shadow.RAE(sub_text));

                                sub_text_texts.Add(sub_text);


                                if (separateBatch == true)
                                {
                                    textLists.Add(sub_text_texts);
                                }
                                else
                                {
                                    // Before drawing the text the clip is reset to the segment
                                    // clip intersected with the clip rectangle; outside labels of
                                    // unlimited series draw with no clip.
                                    if (barSeries.m_bLimitYToStackSegment && (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented))
                                    {
                                        // reset segment clip rect back to actual
                                        System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                                        segmentClipRect.Intersect(clipRect);
                                        m_rd.SetClipRect(segmentClipRect);
                                    }
                                    else
                                    {
                                        if (barSeries.m_labelStyle.m_bOutside)
                                        {
                                            m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
                                        }
                                    }
                                    m_rd.DrawRotatedStringBatch(sub_text_texts, false);
                                }
                            }

                            // Only labels that saved a clip restore it here.
                            if (addRect)
                            {
                                //restore the clip rectangle
                                m_rd.SetClipRect(savedCR);
                            }
                        }
                    }

                    // restore clip rect back
                    m_rd.SetClipRect(clipRectOld);

                }

                {
                    // Last pass: queued stacked labels are drawn after every series' geometry so
                    // later bars cannot cover them.
                    if (0 < bseriesList.Count)
                    {
                        // after drawing, set the clip rect either to full clip rect or just to the ticked Y-Axis segment
                        int count_A = bseriesList.Count;
                        // Queue order is kept, so labels draw in the same order they were queued.
                        for (int j = 0; j < count_A; j++)
                        {
                            BarSeries barSeries = bseriesList[j];
                            System.Drawing.RectangleF sub_text_rect = textRectsList[j];
                            List<BatchTextDrawItem> sub_text_texts = textLists[j];
                            bool wasUnlimited = wasUnlimitedList[j];
                            System.Drawing.RectangleF savedClipRectOld = savedCRList[j];

                            object dataclip_DD = null;
                            bool lnaxis = (barSeries.BLB != null);
                            // With a log axis the stencil is rebuilt for this label: cleared, FZ
                            // drawn, and a fresh clipping figure removed.
                            if (lnaxis)
                            {
                                dataclip_DD = CreateLogAxisClippingFigure(barSeries, xAxisMinValue, xAxisMaxValue, graphTopF, graphHeightF);
                                m_rd.ClearStencil(SU, 0);
                                m_rd.DrawDataAsStencil(FZ);
                                m_rd.ClearDataFromStencil(dataclip_DD);
                            }

                            // Segment clip for limited series in stacked or segmented layouts;
                            // otherwise the saved clip, which is the empty rectangle for labels
                            // that did not save one.
                            if (barSeries.m_bLimitYToStackSegment && (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented))
                            {
                                System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                                m_rd.SetClipRect(segmentClipRect);
                            }
                            else
                            {
                                m_rd.SetClipRect(savedClipRectOld);
                            }

                            // The clipping figure is disposed right after its area was removed
                            // from the stencil, before the background is drawn.
                            DrawData.Dispose(dataclip_DD);

                            // Unlike the immediate path, the log-axis flag is passed through for
                            // the background.
                            DrawTextBoxBackground(
                                                    sub_text_rect,
                                                    new PointFloat(0.5f, 0.5f),
                                                    barSeries.m_labelStyle.m_fill,
                                                    !barSeries.m_labelStyle.m_bOutside,
                                                    this.m_viewXY.BDC,
                                                    barSeries.m_labelStyle.m_dAngle,
                                                    barSeries.m_labelStyle.m_border.m_style,
                                                    barSeries.m_labelStyle.m_border.m_fWidth,
                                                    barSeries.m_labelStyle.m_border.m_color1,
                                                    barSeries.m_labelStyle.m_border.m_color2,
                                                    lnaxis
                                );

                            // The text itself is drawn under the segment clip intersected with the
                            // clip rectangle, matching the fills.
                            if (barSeries.m_bLimitYToStackSegment)
                            {
                                if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
                                {
                                    // reset segment clip rect back to actual
                                    System.Drawing.RectangleF segmentClipRect = new RectangleF(clipRect.Left, graphTopF, clipRect.Width, graphHeightF);
                                    segmentClipRect.Intersect(clipRect);
                                    m_rd.SetClipRect(segmentClipRect);
                                }
                            }

                            m_rd.DrawRotatedStringBatch(sub_text_texts, false);

                            // Segment-edge labels get their saved clip back; others keep the clip
                            // set above.
                            if (wasUnlimited)
                            {
                                m_rd.SetClipRect(savedClipRectOld);
                            }

                            if (lnaxis)
                            {
                                // The stencil is turned off per label so the next queued label
                                // rebuilds its own.
                                m_rd.DisableStencil();
                            }
                        }
                    }
                }
            }
        }
    }
}
