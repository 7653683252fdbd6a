/*
 * Draws every bar series attached to one X axis, working through the view's Y axes one at a time.
 * For each Y axis it collects the visible series bound to both axes, recomputes their bar groups
 * through VBD, UBD and TBD, and stores the resulting groups on the axes. It then draws in three
 * passes over those series: optional shadows, then bar fills with highlight tinting and optional
 * gradient stencil clipping, then value labels. Labels are drawn at once or queued and drawn after
 * all series of that Y axis. The renderer clip rectangle is shared state that each pass changes
 * and restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Events;
using Arction.Wpf.SemibindableCharting.Indicator;
using Arction.Wpf.SemibindableCharting.LineGraphs;
using Arction.Wpf.SemibindableCharting.Markers;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.TitleTextXY;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

#pragma warning disable CS0169
#pragma warning disable CS0067
#pragma warning disable CS0649
#pragma warning disable CS4014

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, A.A, IDisposable
    {
        #region Methods

        /// <summary>
        /// Renders the bars of axisX over rcGraph, one Y axis at a time. bCalcBatches makes each
        /// collected series rerun QXD and empty its KOB.C and KOB.I lists before the group layout
        /// runs. A non-null tempYAxisScalingInfo replaces the axis range used for gradient clipping
        /// and the horizontal bounds used to drop labels. A ChartException is thrown when any
        /// visible series fails ZRE, or when a series on axisX fails ASE.
        /// </summary>
        private void DrawAxisWithBarSeries(AxisX axisX, Rectangle rcGraph, bool bCalcBatches, FI tempYAxisScalingInfo = null)
        {
            float stackSegmentTop = rcGraph.Left;


            //From vertical axis scaling interval
            double dAxisXMinScaleVal = axisX.m_dMinimum;
            // These two values are used only as the range passed to CGD when a series needs a
            // gradient clip.
            double dAxisXMaxScaleVal = axisX.m_dMaximum;

            // When temporary scaling info is given, its A and C replace the axis minimum and
            // maximum. Its J rectangle is used later as the left and right limits for labels.
            if (tempYAxisScalingInfo != null)
            {
                dAxisXMinScaleVal = tempYAxisScalingInfo.A;
                dAxisXMaxScaleVal = tempYAxisScalingInfo.C;
            }

            //Layout
            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            // With no axis layout object the layout counts as Layered, so no series is clipped to
            // its own stack segment band.
            if (m_viewXY.m_axisLayout != null)
            {
                // Only Stacked and Segmented are checked below; any other layout value takes the
                // Layered clipping path.
                enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }


            //For every Y axis
            int iYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            // A null Y axis list gives a count of zero, so no bars are drawn. Each iteration below
            // does its own collection, layout, shadow, fill and label passes.
            for (int iYAxisIndex = 0; iYAxisIndex < iYAxisCount; iYAxisIndex++)
            {
                //All visible BarSeries bound to the current Y axis
                var Y_axisY = m_viewXY.m_listYAxes[iYAxisIndex];

                //Get a list of all bar series that use this Y axis
                List<BarSeries> BarSeriesList = new List<BarSeries>();

                #region Get STACK SEGMENT layout

                //Stack segment graph vertical position [graph coordinates]
                Y_axisY.GetGraphSegmentTopAndHeight(out stackSegmentTop, out float fSegmentHeightG);

                //This is used to calculate the height of every bar
                int iMaxNumberOfPoints = 0;
                // Computed once per Y axis and passed unchanged to TBD when this axis's bars are
                // positioned.
                float basePosG = axisX.DRC(0, false);
                // Declared once per Y axis and passed by reference to HWD. It is not reset between
                // series, so after HWD sets it to true, no later series in this loop is added for
                // this Y axis.
                bool invalid = false;
                #endregion

                #region Create DrawData for each BarSeries and check max number of points

                //Create draw data for each bar series
                int iNumOfBarSeries = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
                // Visits every bar series in the view and keeps only those that are visible, whose
                // MB is axisX, whose NB is the current Y axis, and that have a value array.
                for (int i = 0; i < iNumOfBarSeries; i++)
                {
                    BarSeries barSeries = m_viewXY.m_listBarSeries[i];
                    // Invisible series are never added to the list, so they get no layout, shadow,
                    // fill or labels.
                    if (barSeries.m_bVisible)
                    {
                        //Layout
                        if (barSeries.F == null || barSeries.H == null)
                            barSeries.XDC(m_viewXY); //Layout again, only if necessary

                        // This check runs for every visible series before the axis match. A series
                        // bound to some other X axis can therefore still abort drawing of this
                        // axis with an exception.
                        if (!m_viewXY.ZRE(barSeries))
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
                                $"BarSeries has invalid {nameof(IAxis)} bound to it!", false);

                        //Find the correct x axis & y axis
                        if (barSeries.MB == axisX)
                        {
                            // Introduce axis check.
                            if (!m_viewXY.ASE(barSeries))
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
                                    $"BarSeries has invalid {nameof(IAxis)} bound to it!", false);

                            // A series whose m_aValues is null is skipped even when both axes
                            // match, because its point count is read below.
                            if (barSeries.NB == Y_axisY && barSeries.m_aValues != null)
                            {
                                // HWD can set the shared invalid flag. When it does, this series
                                // and any later series for this Y axis are left out.
                                barSeries.HWD(ref invalid);
                                if (!invalid)
                                {
                                    // List order follows the view's series order, and every later
                                    // pass over this Y axis uses this same order.
                                    BarSeriesList.Add(barSeries);

                                    #region RECALCULATE DRAW DATA FOR BAR SERIES

                                    // Bars can be placed only after the height available to this Y
                                    // axis is known. For that reason this reset happens inside the
                                    // per-Y-axis loop rather than once per call.
                                    if (bCalcBatches)
                                    {
                                        //BAR SERIES: MUST ALWAYS RECALCULATE, as iterim results are not safed because
                                        //we don't know where to place these bars before we calculate how "high"
                                        //this current BarSeries can go and where other Y-axe might begin.
                                        //This needs to be done for every Y-axe
                                        barSeries.QXD(rcGraph);
                                        // Emptying the rectangle list and its index list lets the
                                        // group layout below fill them again for this Y axis. The
                                        // shadow pass reruns QXD afterwards regardless of this
                                        // flag.
                                        barSeries.KOB.C.Clear();
                                        barSeries.KOB.I.Clear();
                                    }

                                    #endregion RECALCULATE STANDARD DRAW DATA FOR BAR SERIES

                                    //Find max number of bars in all bar series (all series share X axis).
                                    int iPoints = barSeries.m_aValues.Length;
                                    // Keeps the largest value count among the collected series.
                                    // For example, series with 3, 5 and 4 values give 5, which VBD
                                    // uses to size the groups.
                                    if (iPoints > iMaxNumberOfPoints) iMaxNumberOfPoints = iPoints;
                                }
                            }
                        }
                    }
                }
                #endregion Create DrawData for each bar series

                #region LAY OUT THIS Y AXES BARS

                //
                // IMPORTANT: BATCHES MUST BE RECALCULATED for every Y-axe, because UNTIL THIS POINT WE DONT KNOW
                // WHERE EXACTLY TO PLACE THE BARS (this depends separately on EVERY Y-AXES LAYOUT)
                //

                List<OH> barGroups = new List<OH>();
                // VBD fills barGroups from the collected series and the maximum point count, and
                // returns the number of groups used by UBD and TBD.
                int numOfGroups = VBD(BarSeriesList, iMaxNumberOfPoints,
                    ref barGroups); //will return value, FROM 1 onward
                // The group list is stored on the Y axis, so anything reading QL after this call
                // sees this axis's latest layout.
                Y_axisY.QL = barGroups;

                //Past stack segmented
                var offsetledComputedHeight = JS - m_viewXY.m_iMarginBottom; //bott of chart box
                // The height given to UBD is JS minus the view's bottom margin. For example, 600
                // and 40 give 560. UBD's result caps bar height in TBD, so UBD must run first.
                int MaxBarHeightInPixels =
                    UBD(Y_axisY, numOfGroups, barGroups, offsetledComputedHeight); //take every layout into account


                // Positions the bars of this Y axis using the base position, the group list and
                // the height cap computed above.
                TBD(axisX, Y_axisY, numOfGroups, basePosG, barGroups, MaxBarHeightInPixels, tempYAxisScalingInfo);

                #endregion LAY OUT THIS Y AXES BARS

                #region SET BAR GROUP INFOS

                //After we have recalculated batches for this Y-axe
                //fix some pointers
                axisX.SK = null;
                // axisX is shared by all Y axes, so SK and TK are overwritten on every iteration.
                // After the loop they hold the first and last groups of the last Y axis processed,
                // or null if it had no groups.
                axisX.TK = null;
                // With no groups both references stay null.
                if (barGroups.Count > 0)
                {
                    // First group.
                    axisX.SK = barGroups[0];
                    // Last group; equals the first when there is one group.
                    axisX.TK = barGroups[barGroups.Count - 1];
                }

                #endregion SET BAR GROUP INFOS

                #region Draw Optional Shadow  (per series)

                // Graph bounds are copied to floats once per Y axis and reused by the shadow
                // culling test and the label culling test.
                float graph_left = rcGraph.Left;
                float graph_right = rcGraph.Right;
                float graph_top = rcGraph.Top;
                float graph_bot = rcGraph.Bottom;

                // Shadow pass. Every series on this Y axis has its shadow drawn before any bar
                // fill, so one series' shadow never covers another series' bars.
                int iNumberOfSeriesOnThisAxis = BarSeriesList.Count;
                for (int lii = 0; lii < iNumberOfSeriesOnThisAxis; lii++)
                {
                    var barSeries = BarSeriesList[lii];

                    //Recalculate draw data for border, 
                    barSeries.QXD(rcGraph);

                    // The shadow array is sized from the rectangle list that QXD has just rebuilt.
                    int iBarCount = barSeries.KOB.C.Count;
                    // NB equals Y_axisY for every series in this list, so this gives the same
                    // segment for all of them. It still has to be read before the clipping below.
                    barSeries.NB.GetGraphSegmentTopAndHeight(out stackSegmentTop, out fSegmentHeightG);

                    #region do gradient clipping stuff

                    // The gradient clip object is built before the shadow check, so it is also
                    // created for series without a visible shadow. It is disposed at the end of
                    // this iteration.
                    object gradientFillClip = null;
                    // Gradient clipping is enabled only when BLB is set on the series.
                    var bClipWithFillGradient = (barSeries.BLB != null);
                    if (bClipWithFillGradient)
                    {
                        // CGD receives the axis range chosen earlier and this series' segment top
                        // and height.
                        gradientFillClip = CGD(barSeries, dAxisXMinScaleVal,
                            dAxisXMaxScaleVal,
                            stackSegmentTop, fSegmentHeightG);
                    }

                    #endregion do gradient clipping stuff

                    // A visible shadow rebuilds JOB from the current rectangles. Otherwise JOB is
                    // cleared so that no stale shadow remains.
                    if (barSeries.m_shadow.m_bVisible)
                    {
                        //Clip to bounds
                        var oldRect = m_rd.GetClipRect();
                        // The previous clip is saved so it can be restored after the shadow is
                        // drawn, whichever branch chose the clip.
                        m_rd.SetClipRect(rcGraph);

                        // One entry per bar keeps shadow indices aligned with the bar rectangles.
                        // Entries for culled bars keep zero width.
                        var shadow_rect_array = new RectangleF[iBarCount];
                        // Each bar is tested by its own rectangle and by that rectangle shifted by
                        // the shadow offset.
                        for (int iBar = 0; iBar < iBarCount; iBar++)
                        {
                            var barRect = (barSeries.KOB.C[iBar]);
                            // A shadow is culled only when both the bar and its offset copy lie
                            // wholly on one side of the graph. For example, bar Right 90 with
                            // offset X 5 and graph left 100 gives max(95, 90) = 95 < 100, so it is
                            // culled.
                            var isRectClipped =
                                (Math.Max((barRect.Right + barSeries.m_shadow.m_offset.m_iX), barRect.Right) <
                                 graph_left)
                                || (graph_right <
                                    Math.Min((barRect.Left), (barRect.Left + barSeries.m_shadow.m_offset.m_iX)))
                                || (Math.Max((barRect.Bottom), (barRect.Bottom + barSeries.m_shadow.m_offset.m_iY)) <
                                    graph_top)
                                || (graph_bot <
                                    Math.Min((barRect.Top), (barRect.Top + barSeries.m_shadow.m_offset.m_iY)));
                            ;

                            // A visible shadow keeps the bar size and is shifted by the shadow
                            // offset in X and Y.
                            if (!isRectClipped)
                            {
                                // X shifted by the shadow offset.
                                shadow_rect_array[iBar].X = (barRect.X + barSeries.m_shadow.m_offset.m_iX);
                                // Y shifted by the shadow offset.
                                shadow_rect_array[iBar].Y = (barRect.Y + barSeries.m_shadow.m_offset.m_iY);
                                // Width copied from the bar.
                                shadow_rect_array[iBar].Width = (barRect.Width);
                                // Height copied from the bar.
                                shadow_rect_array[iBar].Height = (barRect.Height);
                            }
                            else
                            {
                                // A culled shadow is given zero width so it contributes nothing to
                                // the rectangle list draw data.
                                shadow_rect_array[iBar].Width = 0;
                            }
                        }

                        // The previous shadow draw data is disposed before being replaced, so
                        // every pass owns exactly one JOB per series.
                        Arction.RenderingEngine.DrawData.Dispose(barSeries.JOB);
                        // The shadow colour is used for both gradient ends and for the border,
                        // with zero border width, so the shadow is a single flat colour.
                        barSeries.JOB = m_rd.MakeRectListDrawData(shadow_rect_array, barSeries.m_shadow.m_color,
                            barSeries.m_shadow.m_color, Direction.Horizontal, 0,
                            barSeries.m_shadow.m_color);

                        //Clipping
                        if (barSeries.m_bLimitYToStackSegment)
                        {
                            // In Stacked and Segmented layouts a series limited to its stack
                            // segment is clipped to the horizontal band of that segment,
                            // intersected with the graph.
                            if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                            {
                                // The band spans the full graph width and runs from the segment
                                // top for the segment height. For example, top 200 and height 150
                                // cover Y 200 to 350.
                                var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                clipRect.Intersect(rcGraph);
                                // The band becomes the clip for the shadow draw below.
                                m_rd.SetClipRect(clipRect);
                                // With a gradient clip, the stencil is built from the band first
                                // and then has gradientFillClip applied. It stays active until
                                // DisableStencil after this shadow is drawn.
                                if (bClipWithFillGradient) //apply gradient clipping
                                {
                                    // A temporary white rectangle draw data is used only to write
                                    // the stencil, and it is disposed right after.
                                    object clipDataTop = m_rd.MakeRectListDrawData(new[] { clipRect }, Color.White,
                                        Color.White, Direction.Horizontal, 0,
                                        Color.White);
                                    // The band is written into the stencil.
                                    m_rd.DrawDataAsStencil(clipDataTop);
                                    // gradientFillClip is applied to the stencil after the band.
                                    m_rd.ClearDataFromStencil(gradientFillClip);
                                    // The temporary draw data is disposed once the stencil is
                                    // written.
                                    Arction.RenderingEngine.DrawData.Dispose(clipDataTop);
                                }
                            }
                            else //Layered
                            {
                                // In a Layered layout the segment band is ignored and the whole
                                // graph is the clip.
                                m_rd.SetClipRect(rcGraph);
                                // Same stencil sequence as above, using the whole graph rectangle.
                                if (bClipWithFillGradient) //apply gradient clipping
                                {
                                    // Temporary white draw data over the full graph, used only for
                                    // the stencil.
                                    object clipDataTop = m_rd.MakeRectListDrawData(new RectangleF[] { rcGraph }, Color.White,
                                        Color.White, Direction.Horizontal, 0,
                                        Color.White);
                                    // The full graph is written into the stencil.
                                    m_rd.DrawDataAsStencil(clipDataTop);
                                    // gradientFillClip is applied to the stencil after the graph.
                                    m_rd.ClearDataFromStencil(gradientFillClip);
                                    // The temporary draw data is disposed once the stencil is
                                    // written.
                                    Arction.RenderingEngine.DrawData.Dispose(clipDataTop);
                                }
                            }
                        }
                        else
                        {
                            // Series not limited to a stack segment are clipped to the whole
                            // graph.
                            m_rd.SetClipRect(rcGraph);
                            // Same stencil sequence, using the whole graph rectangle.
                            if (bClipWithFillGradient) //apply gradient clipping
                            {
                                // Temporary white draw data over the full graph, used only for the
                                // stencil.
                                object clipDataTop = m_rd.MakeRectListDrawData(new RectangleF[] { rcGraph }, Color.White,
                                    Color.White, Direction.Horizontal, 0,
                                    Color.White);
                                // The full graph is written into the stencil.
                                m_rd.DrawDataAsStencil(clipDataTop);
                                // gradientFillClip is applied to the stencil after the graph.
                                m_rd.ClearDataFromStencil(gradientFillClip);
                                // The temporary draw data is disposed once the stencil is written.
                                Arction.RenderingEngine.DrawData.Dispose(clipDataTop);
                            }
                        }

                        // Draws the shadow rectangles under the clip and stencil set up above.
                        m_rd.DrawWithDrawData(barSeries.JOB);

                        //Unclip
                        m_rd.SetClipRect(oldRect);
                    }
                    else
                    {
                        //Reset
                        barSeries.JOB = null;
                    }

                    #region dispose gradient clip stuff

                    if (bClipWithFillGradient)
                    {
                        // The stencil is turned off only when it was set up, so the fill pass
                        // starts without it.
                        m_rd.DisableStencil();
                    }

                    // Each pass builds its own gradient clip from the same inputs, so the one used
                    // for the shadow is released here. The fill pass creates another.
                    Arction.RenderingEngine.DrawData.Dispose(gradientFillClip);

                    #endregion dispose gradient clip stuff
                }

                #endregion Draw Optional Shadow  (per series)

                #region Determine which segments for current Y-axe are highlighted

                //Draw all rectangles with SINGLE CALL per Y-axe!
                List<List<BatchTextDrawItem>> autoBarLabelList = new List<List<BatchTextDrawItem>>();
                // These parallel lists hold queued labels. Entries are added to all five at once,
                // only when a label is not culled and needs view-stacking placement, so equal
                // indices describe the same label.
                List<BarSeries> autoBarCenterRectanglesSeriesList = new List<BarSeries>();
                List<RectangleF> autoBarCenterRectanglesList = new List<RectangleF>();
                List<RectangleF> autoBarCenterRectanglesClipList = new List<RectangleF>();
                List<bool> autoBarCenterRectanglesWasStackSegmentClippedList = new List<bool>();

                int iBarSeriesIterator;
                // Fill and label pass. Each series draws its bars and then its labels, which are
                // drawn at once or queued.
                for (iBarSeriesIterator = 0; iBarSeriesIterator < iNumberOfSeriesOnThisAxis; iBarSeriesIterator++)
                {
                    var barSeries = BarSeriesList[iBarSeriesIterator];

                    //Get this barseries axis segment position
                    barSeries.NB.GetGraphSegmentTopAndHeight(out stackSegmentTop, out fSegmentHeightG);

                    #region do gradient clipping stuff

                    // Built fresh for the fill pass and disposed after the fill draw.
                    object gradientFillClip = null;
                    var bClipWithFillGradient = (barSeries.BLB != null);
                    if (bClipWithFillGradient)
                    {
                        gradientFillClip = CGD(barSeries, dAxisXMinScaleVal,
                            dAxisXMaxScaleVal,
                            stackSegmentTop, fSegmentHeightG);
                    }

                    #endregion do gradient clipping stuff

                    // The clip in place before this series is saved and restored after its labels.
                    var oldRect = m_rd.GetClipRect();

                    #region Detect if highligted

                    // HB records the current highlight state on the series.
                    var bBarSeriesHighlighted = barSeries.IsHighlighted();

                    barSeries.HB = bBarSeriesHighlighted;

                    #endregion Detect if highligted

                    #region render first DEFUALT BATCH for all rectangles

                    int iBarCount = barSeries.KOB.C.Count;
                    // A series without rectangles skips the fill work. Its label loop also runs
                    // zero times, because it uses the same count.
                    if (0 < iBarCount)
                    {
                        // White is the tint used to restore the fills when the series does not use
                        // a bitmap fill.
                        Color previousBitmapColor = Color.White;

                        //define default batch
                        if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap &&
                            barSeries.m_fill.m_bitmapFill != null)
                        {
                            // The tint is saved so that highlighting can blend it and the restore
                            // step can put it back.
                            previousBitmapColor = barSeries.m_fill.m_bitmapFill.m_imageTintColor;
                            // A texture is recreated when an image exists and RM is negative or
                            // the renderer reports that texture as disposed.
                            if (barSeries.m_fill.m_bitmapFill.m_image != null &&
                                (barSeries.m_fill.m_bitmapFill.RM < 0 ||
                                 m_rd.IsTextureDisposed(barSeries.m_fill.m_bitmapFill.RM)))
                            {
                                //bitmap was restored, create new texture
                                barSeries.m_fill.m_bitmapFill.RM = m_rd.CreateTexture(
                                    barSeries.m_fill.m_bitmapFill.m_image,
                                    barSeries.m_fill.m_bitmapFill.m_btImageAlpha, false);
                            }
                        }


                        //Make sure that there are enough fill batches
                        while (barSeries.KOB.H.Count < iBarCount)
                        {
                            // There must be one fill per rectangle before drawing. Missing fills
                            // are created from the series fill through Fill.CTC.
                            var batch = Fill.CTC(barSeries.m_fill, true);
                            // Each new fill is appended, so existing fills keep their indices.
                            barSeries.KOB.H.Add(batch);
                        }

                        //If there are more fill batches than points, then crop list
                        if (barSeries.KOB.H.Count > barSeries.KOB.C.Count)
                        {
                            // Fills beyond the rectangle count are removed through RXD, starting
                            // at index KOB.C.Count.
                            for (int lj = barSeries.KOB.C.Count; lj < barSeries.KOB.H.Count; lj++)
                            {
                                barSeries.RXD(barSeries.KOB.C.Count, barSeries.KOB.H.Count - barSeries.KOB.C.Count);
                            }
                        }

                        // After the two adjustments above, this count is the number of fills that
                        // highlighting tints and later restores.
                        var iNumberOfRects = barSeries.KOB.H.Count;

                        //grab series fill styles
                        Color fillColor = barSeries.m_fill.m_color;
                        // Gradient end colour captured for the same restore step.
                        Color fillColorGradient = barSeries.m_fill.m_colorGradient;
                        // Gradient type captured so every fill is forced to the series type while
                        // highlighted.
                        GradientFill fillColorGradientType = barSeries.m_fill.m_enumGradientFillType;

                        // Highlighting only changes the per-bar fills. The series fill itself is
                        // not changed before drawing.
                        if (bBarSeriesHighlighted)
                        {
                            //Update bars fill colors
                            if (barSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                // IS is incremented once for each draw of a highlighted blinking
                                // series, and each fill is blended halfway towards UR.
                                IS++;
                                // Each fill gets the blended colour, gradient end and, for bitmap
                                // fills, a blended tint.
                                for (int liii = 0; liii < iNumberOfRects; liii++)
                                {
                                    //set default solid Fill / gradient start / gradient end
                                    barSeries.KOB.H[liii].m_color =
                                        ExtensionsClass.CalculateGradient(fillColor, UR,
                                            50.0);
                                    // Blended gradient end colour.
                                    barSeries.KOB.H[liii].m_colorGradient =
                                        ExtensionsClass.CalculateGradient(fillColorGradient, UR,
                                            50.0);
                                    // Only bitmap fills have their tint blended.
                                    if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                    {
                                        // The blended tint is based on the colour saved before
                                        // highlighting.
                                        barSeries.KOB.H[liii].m_bitmapFill.m_imageTintColor =
                                            ExtensionsClass.CalculateGradient(previousBitmapColor, UR,
                                                50.0);
                                    }

                                    //enoforce series gradient type
                                    barSeries.KOB.H[liii].m_enumGradientFillType = fillColorGradientType;
                                }
                            }
                            else if (barSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                // Simple highlight blends each fill halfway towards
                                // DefaultColors.K, with no counter.
                                for (int liv = 0; liv < iNumberOfRects; liv++)
                                {
                                    //set default solid Fill / gradient start / gradient end
                                    barSeries.KOB.H[liv].m_color =
                                        ExtensionsClass.CalculateGradient(fillColor, DefaultColors.K,
                                            50.0);
                                    // Blended gradient end colour for Simple highlight.
                                    barSeries.KOB.H[liv].m_colorGradient =
                                        ExtensionsClass.CalculateGradient(fillColorGradient, DefaultColors.K,
                                            50.0);
                                    // Only bitmap fills have their tint blended.
                                    if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                    {
                                        // The blended tint is based on the colour saved before
                                        // highlighting.
                                        barSeries.KOB.H[liv].m_bitmapFill.m_imageTintColor =
                                            ExtensionsClass.CalculateGradient(previousBitmapColor, DefaultColors.K,
                                                50.0);
                                    }

                                    //enoforce series gradient type
                                    barSeries.KOB.H[liv].m_enumGradientFillType = fillColorGradientType;
                                }
                            }
                        }

                        // The graph clip is set first. The branches below narrow it for
                        // segment-limited series.
                        m_rd.SetClipRect(rcGraph);
                        if (barSeries.m_bLimitYToStackSegment)
                        {
                            // Same band clipping rule as the shadow pass, applied to the bar
                            // fills.
                            if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                            {
                                // Band over the full graph width at this series' segment,
                                // intersected with the graph.
                                var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                clipRect.Intersect(rcGraph);
                                // The band becomes the clip for the fill draw.
                                m_rd.SetClipRect(clipRect);

                                // For fills, the stencil is cleared and built from the bar
                                // rectangles themselves, drawn with the series border width.
                                // gradientFillClip is then applied to it.
                                if (bClipWithFillGradient)
                                {
                                    // The stencil is cleared with SU before the bars are written
                                    // into it.
                                    m_rd.ClearStencil(SU, 0);
                                    // White draw data from the bar rectangles, used only to write
                                    // the stencil.
                                    object clipData = m_rd.MakeRectListDrawData(barSeries.KOB.C.ToArray(), Color.White,
                                        Color.White, Direction.Horizontal, barSeries.m_fBorderWidth, Color.White);
                                    // The bar rectangles are written into the stencil.
                                    m_rd.DrawDataAsStencil(clipData);
                                    m_rd.ClearDataFromStencil(gradientFillClip);
                                    // The temporary draw data is disposed once the stencil is
                                    // written.
                                    Arction.RenderingEngine.DrawData.Dispose(clipData);
                                }
                            }
                            else //Layered
                            {
                                // In a Layered layout the fill is clipped to the whole graph.
                                m_rd.SetClipRect(rcGraph);

                                // Same stencil sequence as above.
                                if (bClipWithFillGradient)
                                {
                                    // The stencil is cleared with SU.
                                    m_rd.ClearStencil(SU, 0);
                                    // White draw data from the bar rectangles, with the border
                                    // width, used only for the stencil.
                                    object clipData = m_rd.MakeRectListDrawData(barSeries.KOB.C.ToArray(), Color.White,
                                        Color.White, Direction.Horizontal, barSeries.m_fBorderWidth, Color.White);
                                    // The bar rectangles are written into the stencil.
                                    m_rd.DrawDataAsStencil(clipData);
                                    m_rd.ClearDataFromStencil(gradientFillClip);
                                    // The temporary draw data is disposed once the stencil is
                                    // written.
                                    Arction.RenderingEngine.DrawData.Dispose(clipData);
                                }
                            }
                        }
                        else
                        {
                            // Series not limited to a stack segment fill within the whole graph.
                            m_rd.SetClipRect(rcGraph);

                            // Same stencil sequence as above.
                            if (bClipWithFillGradient)
                            {
                                // The stencil is cleared with SU.
                                m_rd.ClearStencil(SU, 0);
                                // White draw data from the bar rectangles, with the border width,
                                // used only for the stencil.
                                object clipData = m_rd.MakeRectListDrawData(barSeries.KOB.C.ToArray(), Color.White,
                                    Color.White, Direction.Horizontal, barSeries.m_fBorderWidth, Color.White);
                                // The bar rectangles are written into the stencil.
                                m_rd.DrawDataAsStencil(clipData);
                                m_rd.ClearDataFromStencil(gradientFillClip);
                                // The temporary draw data is disposed once the stencil is written.
                                Arction.RenderingEngine.DrawData.Dispose(clipData);
                            }
                        }

                        // SJD draws the rectangles with their matching fills, border width and
                        // border colour. The last argument tells it whether a stencil is active.
                        SJD(barSeries.KOB.C, barSeries.KOB.H, 0, barSeries.m_fBorderWidth,
                            barSeries.m_colorBorder, bClipWithFillGradient);

                        if (bClipWithFillGradient)
                        {
                            // The stencil is turned off before labels are drawn, so labels are not
                            // masked by it.
                            m_rd.DisableStencil();
                        }

                        //If was highlighted, sve colors 
                        //So that we could return back here
                        if (bBarSeriesHighlighted)
                        {
                            // Writes back the colours read at the start, so the highlighted state
                            // does not carry into the next frame.
                            barSeries.m_fill.m_color = fillColor;
                            barSeries.m_fill.m_colorGradient = fillColorGradient;
                            // Every fill gets the captured colours and tint back. Its gradient
                            // type stays the series type set during highlighting.
                            for (int lv = 0; lv < iNumberOfRects; lv++)
                            {
                                barSeries.KOB.H[lv].m_color = fillColor;
                                barSeries.KOB.H[lv].m_colorGradient = fillColorGradient;
                                barSeries.KOB.H[lv].m_bitmapFill.m_imageTintColor = previousBitmapColor;
                            }
                        }
                    }

                    #endregion render first DEFUALT BATCH for all rectangles

                    // The fill-pass gradient clip is released before labels are drawn; labels do
                    // not use it.
                    Arction.RenderingEngine.DrawData.Dispose(gradientFillClip);

                    #region render optional autolabels

                    // Walks the same rectangles that were just filled. Each rectangle maps to a
                    // value through KOB.I.
                    for (var iBarIterator = 0; iBarIterator < iBarCount; iBarIterator++)
                    {
                        var barRectangle = (barSeries.KOB.C[iBarIterator]);

                        //In rare cases bars might have wrong size - check for that
                        if (barRectangle.Width < (float)1.0)
                            continue;

                        // A non-negative entry in KOB.I selects the value for this rectangle. A
                        // negative entry falls back to the loop position; for example, I[2] = -1
                        // uses m_aValues[2].
                        int iBarIndex = (barSeries.KOB.I[iBarIterator]);
                        if (iBarIndex < 0)
                        {
                            // Fallback: the value index is taken to be the rectangle position.
                            iBarIndex = iBarIterator;
                        }

                        //Optional text label 
                        if (barSeries.m_labelStyle.m_bVisible && barSeries.m_aValues[iBarIndex].Text != null &&
                            barSeries.m_aValues[iBarIndex].Text.Length > 0)
                        {
                            // The value's sign matters only when the view stacks bars as Views and
                            // decides label placement below.
                            var dValue = barSeries.m_aValues[iBarIndex].Value;

                            //Default, single line string in center of the rectangle
                            var iAlignX = Alignment.Center;
                            // Centre alignment is kept unless a branch below changes it.
                            var iAlignY = Alignment.Center;
                            // iX and iY start at zero. A vertical alignment outside the listed
                            // cases leaves iY at zero apart from the offset.
                            int iX = 0;
                            float iY = 0;
                            // Set only for the two stack segment alignments. It removes the clip
                            // for the label and later restores the saved clip.
                            var bUseStackDistanceForLabelPosition = false;

                            //
                            //Vertical
                            //
                            if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
                            {
                                // Top edge of the bar. Outside labels go above it and inside
                                // labels go below it. For example, Y 120, distance 5 and an outer
                                // border of 2 give 113 for an outside label.
                                iY = MathRoutines.RoundToInt(barRectangle.Y);
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    // Near alignment for labels above the bar top.
                                    iAlignY = Alignment.Near;
                                    iY -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    // Far alignment for labels inside the bar, below its top.
                                    iAlignY = Alignment.Far;
                                    iY += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY += barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                            {
                                // Vertical centre of the bar. For example, Y 120 and height 40
                                // give 140.
                                iY = MathRoutines.RoundToInt(barRectangle.Y + barRectangle.Height / (float)2.0);
                                iAlignY = Alignment.Center;
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                            {
                                // Bottom edge of the bar. Outside labels go below it and inside
                                // labels go above it.
                                iY = MathRoutines.RoundToInt(barRectangle.Y + barRectangle.Height);
                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    // Far alignment for labels below the bar bottom.
                                    iAlignY = Alignment.Far;
                                    iY += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY += barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    // Near alignment for labels inside the bar, above its bottom.
                                    iAlignY = Alignment.Near;
                                    iY -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign ==
                                     BarsTitleVerticalAlign.StackSegmentTop) //special (stack segments Y-axes)
                            {
                                // Places the label at the top of the Y axis segment rather than at
                                // the bar. Such a label may sit outside the graph, hence the
                                // cleared clip.
                                bUseStackDistanceForLabelPosition = true;
                                // The segment top comes from this series' NB axis.
                                iY = stackSegmentTop;

                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    // Near alignment for labels above the segment top.
                                    iAlignY = Alignment.Near;
                                    iY -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    // Far alignment for labels inside the segment, below its top.
                                    iAlignY = Alignment.Far;
                                    iY += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY += barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (barSeries.m_labelStyle.m_enumVertAlign ==
                                     BarsTitleVerticalAlign.StackSegmentBottom) //special (stack segments Y-axes)
                            {
                                // Same as the segment top case, placed at the segment bottom.
                                bUseStackDistanceForLabelPosition = true;
                                // Segment bottom is its top plus its height. For example, 200 and
                                // 150 give 350.
                                iY = stackSegmentTop + fSegmentHeightG;

                                if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    // Far alignment for labels below the segment bottom.
                                    iAlignY = Alignment.Far;
                                    iY += barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY += barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    // Near alignment for labels inside the segment, above its
                                    // bottom.
                                    iAlignY = Alignment.Near;
                                    iY -= barSeries.m_labelStyle.m_iDistance;
                                    if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        iY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }

                            //
                            //Horizontal
                            //
                            var bBarSeriesXLabelShouldBeDeterminedByViewStacking = false;

                            // BarCenter uses the horizontal middle of the bar. For example, X 50
                            // and width 20 give 60.
                            if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                            {
                                iX = MathRoutines.RoundToInt(barRectangle.X + barRectangle.Width / (float)2.0);
                                iAlignX = Alignment.Center;
                            }
                            else
                            {
                                //Check where we want the label (next to base line X or OTHER WAY around)
                                //There are some special cases.
                                var isLeftModePosition = false;
                                // When bars are stacked as Views, the side depends on the value's
                                // sign as well as on alignment and reversal. For example, BarLeft
                                // on a non-reversed axis with value -3 is not left mode, so the
                                // label goes to the right edge.
                                if (m_viewXY.m_barViewOptions.m_enumStacking == ViewStack.Views)
                                {
                                    isLeftModePosition = ((barSeries.m_labelStyle.m_enumHorizAlign ==
                                                           BarsTitleHorizontalAlign.BarLeft &&
                                                           barSeries.MB.m_bReversed == false &&
                                                           0 <= dValue) ||
                                                          (barSeries.m_labelStyle.m_enumHorizAlign ==
                                                           BarsTitleHorizontalAlign.BarLeft &&
                                                           barSeries.MB.m_bReversed == true &&
                                                           dValue < 0) ||
                                                          (barSeries.m_labelStyle.m_enumHorizAlign ==
                                                           BarsTitleHorizontalAlign.BarRight &&
                                                           barSeries.MB.m_bReversed == true &&
                                                           0 <= dValue) ||
                                                          (barSeries.m_labelStyle.m_enumHorizAlign ==
                                                           BarsTitleHorizontalAlign.BarRight &&
                                                           barSeries.MB.m_bReversed == false &&
                                                           dValue < 0)
                                    );
                                }
                                else
                                {
                                    // In other stacking modes only alignment and axis reversal
                                    // choose the side. These labels are then queued instead of
                                    // drawn at once.
                                    isLeftModePosition = (barSeries.m_labelStyle.m_enumHorizAlign ==
                                                          BarsTitleHorizontalAlign.BarLeft &&
                                                          barSeries.MB.m_bReversed == false ||
                                                          barSeries.m_labelStyle.m_enumHorizAlign ==
                                                          BarsTitleHorizontalAlign.BarRight &&
                                                          barSeries.MB.m_bReversed == true);


                                    // Marks the label for the queued pass after all series on this
                                    // Y axis are drawn.
                                    bBarSeriesXLabelShouldBeDeterminedByViewStacking = true;
                                }

                                // Left mode anchors on the bar's left edge; otherwise the right
                                // edge is used.
                                if (isLeftModePosition)
                                {
                                    // Left edge of the bar.
                                    iX = MathRoutines.RoundToInt(barRectangle.X);
                                    if (barSeries.m_labelStyle.m_bOutside)
                                    {
                                        // Near alignment for labels outside the left edge.
                                        iAlignX = Alignment.Near;
                                        iX -= barSeries.m_labelStyle.m_iDistance;
                                        if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            // The border width is cast to int, so a width of 1.5
                                            // moves the label by 1 pixel.
                                            iX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        // Far alignment for labels inside the bar from its left
                                        // edge.
                                        iAlignX = Alignment.Far;
                                        iX += barSeries.m_labelStyle.m_iDistance;
                                        if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            iX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                }
                                else
                                {
                                    // Right edge of the bar is X plus width.
                                    iX = MathRoutines.RoundToInt(barRectangle.X + barRectangle.Width);
                                    if (barSeries.m_labelStyle.m_bOutside)
                                    {
                                        // Far alignment for labels outside the right edge.
                                        iAlignX = Alignment.Far;
                                        iX += barSeries.m_labelStyle.m_iDistance;
                                        if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            iX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        // Near alignment for labels inside the bar from its right
                                        // edge.
                                        iAlignX = Alignment.Near;
                                        iX -= barSeries.m_labelStyle.m_iDistance;
                                        if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            iX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                }
                            }


                            //Apply general offset
                            iX += barSeries.m_labelStyle.m_offset.m_iX;
                            // The style offset is applied last, after the alignment and distance
                            // adjustments.
                            iY += barSeries.m_labelStyle.m_offset.m_iY;

                            //Un-clip
                            var previousClip = (RectangleF)Rectangle.Empty;
                            // Stack segment labels are drawn with the clip removed, and the
                            // previous clip is kept for restoring. Other labels are clipped to the
                            // graph.
                            if (bUseStackDistanceForLabelPosition)
                            {
                                // Saved here and restored after the label is drawn or queued.
                                previousClip = m_rd.GetClipRect();
                                m_rd.SetClipRect(Rectangle.Empty);
                            }
                            else
                            {
                                m_rd.SetClipRect(rcGraph);
                            }


                            // Holds the label and any shadow items, drawn together in one batch
                            // call.
                            var autoLabel = new List<BatchTextDrawItem>();

                            //Create rotated text object
                            if (barSeries.m_labelStyle.m_font.m_fontWinforms == null)
                                barSeries.m_labelStyle.m_font.LSE();
                            // The font object is created through LSE when missing, so it can be
                            // read here.
                            var rotatedTextFont = barSeries.m_labelStyle.m_font.m_fontWinforms;

                            // A and C on each value cache TV's result for the current font size.
                            // The cache is recomputed only when it is empty or the size has
                            // changed, for example from 10 to 12.
                            if (barSeries.m_aValues[iBarIndex].A == RectangleF.Empty ||
                                barSeries.m_aValues[iBarIndex].C != rotatedTextFont.Size)
                            {
                                //This looks uselss slow but is userful reduce get text pixel extend cost.
                                barSeries.m_aValues[iBarIndex].A =
                                    (RectangleF)TV(
                                        barSeries.m_aValues[iBarIndex].Text, rotatedTextFont);
                                // The font size is stored with the cached result, so the next
                                // frame can reuse it.
                                barSeries.m_aValues[iBarIndex].C = rotatedTextFont.Size;
                            }

                            // The cached rectangle gives the width and height used for the label
                            // item and its culling rectangle.
                            var textDims = barSeries.m_aValues[iBarIndex].A;

                            // The label item is built from the adjusted anchor point, alignments
                            // and angle. textDims is passed by reference.
                            var labelItem = new BatchTextDrawItem(
                                barSeries,
                                null,
                                barSeries.m_aValues[iBarIndex].Text, new PointFloat(iX, iY),
                                rotatedTextFont, barSeries.m_labelStyle.m_color,
                                iAlignX, iAlignY, barSeries.m_labelStyle.m_dAngle, ref textDims
                            );

                            // Get text rect.
                            var textPosition = QBD(labelItem, TV);
                            // The culling and frame rectangle is centred on the position QBD
                            // returns, sized by the cached text dimensions.
                            var textRectF = new RectangleF(
                                textPosition.X - textDims.Width / 2,
                                textPosition.Y - textDims.Height / 2,
                                textDims.Width,
                                textDims.Height);

                            // Horizontal limits default to KS and the view's left margin.
                            // Temporary scaling info replaces them with the left and right of its
                            // J rectangle.
                            float maxX = KS;
                            float minX = m_viewXY.m_iMarginLeft;
                            if (tempYAxisScalingInfo != null)
                            {
                                minX = tempYAxisScalingInfo.J.Left;
                                maxX = tempYAxisScalingInfo.J.Right;
                            }

                            // A culled label is neither drawn nor queued, but the saved clip is
                            // still restored below.
                            var labelClipping = false;

                            // Check if label position is outside chart area.
                            if (axisX.m_bReversed)
                            {
                                // On a reversed axis a label is dropped on the left only when it
                                // lies wholly left of minX.
                                labelClipping = textRectF.Right < 0
                                                || maxX < textRectF.Left
                                                || textRectF.Right < minX
                                                || textRectF.Bottom < graph_top
                                                || graph_bot < textRectF.Top;
                            }
                            else
                            {
                                // On a normal axis a label is dropped as soon as its left edge
                                // passes minX. Both cases also drop labels beyond maxX, left of 0,
                                // or wholly above or below the graph.
                                labelClipping = textRectF.Right < 0
                                                || maxX < textRectF.Left
                                                || textRectF.Left < minX
                                                || textRectF.Bottom < graph_top
                                                || graph_bot < textRectF.Top;
                            }


                            if (!labelClipping)
                            {
                                // Queued labels have their frame and text drawn in the pass after
                                // all series.
                                if (bBarSeriesXLabelShouldBeDeterminedByViewStacking)
                                {
                                    //Defer it for later drawing
                                    autoBarCenterRectanglesSeriesList.Add(barSeries);
                                    // Rectangle stored for the queued frame and clip.
                                    autoBarCenterRectanglesList.Add(textRectF);
                                    // Clip saved for this label, restored after it is drawn.
                                    autoBarCenterRectanglesClipList.Add(previousClip);
                                    // Flag telling the queued pass whether to restore the saved
                                    // clip.
                                    autoBarCenterRectanglesWasStackSegmentClippedList.Add(
                                        bUseStackDistanceForLabelPosition);
                                }
                                else
                                {
                                    //motifications for stack segments axes
                                    if (barSeries.m_bLimitYToStackSegment)
                                    {
                                        // The frame is clipped to the segment band intersected
                                        // with the label rectangle.
                                        if (enumYAxesLayout == YAxesLayout.Stacked ||
                                            enumYAxesLayout == YAxesLayout.Segmented)
                                        {
                                            // Band over the full graph width at this series'
                                            // segment.
                                            var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                            clipRect.Intersect(textRectF);
                                            m_rd.SetClipRect(clipRect);
                                        }
                                        else //Layered
                                        {
                                            // In a Layered layout the frame is clipped to the
                                            // graph.
                                            m_rd.SetClipRect(rcGraph);
                                        }
                                    }
                                    else
                                    {
                                        // Series not limited to a stack segment clip the frame to
                                        // the graph.
                                        m_rd.SetClipRect(rcGraph);
                                    }

                                    // IHD draws the label frame from the label rectangle with the
                                    // style's fill, angle and border settings. The fill is flagged
                                    // inside when the label is not outside.
                                    IHD(
                                        textRectF,
                                        new PointFloat(0.5f, 0.5f),
                                        barSeries.m_labelStyle.m_fill,
                                        !barSeries.m_labelStyle.m_bOutside,
                                        (RectangleF)m_viewXY.BDC,
                                        barSeries.m_labelStyle.m_dAngle,
                                        barSeries.m_labelStyle.m_border.m_style,
                                        barSeries.m_labelStyle.m_border.m_fWidth,
                                        barSeries.m_labelStyle.m_border.m_color1,
                                        barSeries.m_labelStyle.m_border.m_color2,
                                        false);
                                }

                                // Shadow items from RAE are added before the label item, so they
                                // come first in the batch.
                                if (barSeries.m_labelStyle.m_shadow != null)
                                {
                                    autoLabel.AddRange(barSeries.m_labelStyle.m_shadow.RAE(labelItem));
                                }


                                //add text label to label list
                                autoLabel.Add(labelItem);

                                // Queued labels keep their batch. Its index matches the other
                                // queue lists, because all are filled under the same conditions.
                                if (bBarSeriesXLabelShouldBeDeterminedByViewStacking)
                                {
                                    autoBarLabelList.Add(autoLabel);
                                }
                                else
                                {
                                    //motifications for stack segments axes
                                    if (barSeries.m_bLimitYToStackSegment)
                                    {
                                        // Text uses the band intersected with the graph, while the
                                        // frame used the band intersected with the label
                                        // rectangle.
                                        if (enumYAxesLayout == YAxesLayout.Stacked ||
                                            enumYAxesLayout == YAxesLayout.Segmented)
                                        {
                                            // Band over the full graph width at this series'
                                            // segment, limited to the graph.
                                            var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                            clipRect.Intersect(rcGraph);
                                            m_rd.SetClipRect(clipRect);
                                        }
                                        else //Layered
                                        {
                                            // In a Layered layout the text is clipped to the
                                            // graph.
                                            m_rd.SetClipRect(rcGraph);
                                        }
                                    }
                                    else
                                    {
                                        // Series not limited to a stack segment clip the text to
                                        // the graph.
                                        m_rd.SetClipRect(rcGraph);
                                    }

                                    //If we don't need custom view stack, then draw labels HERE
                                    m_rd.DrawRotatedStringBatch(autoLabel, false);
                                }
                            }

                            //Restore clipping
                            if (bUseStackDistanceForLabelPosition)
                            {
                                // Restores the clip removed for a stack segment label.
                                m_rd.SetClipRect(previousClip);
                            }
                        }
                    }

                    // Restores the clip saved before this series' fills, undoing every clip change
                    // made by its labels.
                    m_rd.SetClipRect(oldRect);

                    #endregion render optional autolabels
                }

                #endregion Determine which segments for current Y-axe are highlighted

                //
                // When this Y-axe is using Stack view, the renderer must wait until
                // every BarSeries for this axe has been drawn - and then call DrawRotatedStringBatch
                //

                #region call DrawRotatedString for all labels and frames for current YAxe

                //If some labels are present
                int iLabelsCount = autoBarCenterRectanglesSeriesList.Count;
                // Queued labels are drawn only after every series on this Y axis, so frames and
                // text lie over all of its bars.
                if (0 < iLabelsCount)
                {
                    for (var cur_lab = 0; cur_lab < iLabelsCount; cur_lab++)
                    {
                        // Entries at the same index in the five lists belong to one label.
                        BarSeries labelBarSeries = autoBarCenterRectanglesSeriesList[cur_lab];
                        RectangleF textRectF = autoBarCenterRectanglesList[cur_lab];
                        List<BatchTextDrawItem> autoLabel = autoBarLabelList[cur_lab];
                        bool wasClipped = autoBarCenterRectanglesWasStackSegmentClippedList[cur_lab];
                        RectangleF oldClip = autoBarCenterRectanglesClipList[cur_lab];

                        //Apply ACTUAL CLIPPING: YAxesLayout.Stacked and YAxesLayout.Segmented
                        if (labelBarSeries.m_bLimitYToStackSegment)
                        {
                            // stackSegmentTop and fSegmentHeightG still hold the last series'
                            // segment. Every queued series shares Y_axisY, so this is that series'
                            // segment.
                            if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                            {
                                // Band over the full graph width, intersected with the label
                                // rectangle.
                                var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                clipRect.Intersect(textRectF);
                                m_rd.SetClipRect(clipRect);
                            }
                            else
                            {
                                // In a Layered layout the queued frame is clipped to its own label
                                // rectangle.
                                m_rd.SetClipRect(textRectF);
                            }
                        }
                        else
                        {
                            // Series not limited to a stack segment clip the frame to its own
                            // label rectangle.
                            m_rd.SetClipRect(textRectF);
                        }

                        //Draw rectangle
                        IHD(
                            textRectF,
                            new PointFloat(0.5f, 0.5f),
                            labelBarSeries.m_labelStyle.m_fill,
                            !labelBarSeries.m_labelStyle.m_bOutside,
                            (RectangleF)m_viewXY.BDC,
                            labelBarSeries.m_labelStyle.m_dAngle,
                            labelBarSeries.m_labelStyle.m_border.m_style,
                            labelBarSeries.m_labelStyle.m_border.m_fWidth,
                            labelBarSeries.m_labelStyle.m_border.m_color1,
                            labelBarSeries.m_labelStyle.m_border.m_color2,
                            false);

                        //Clip for label text
                        if (labelBarSeries.m_bLimitYToStackSegment)
                        {
                            // The text clip follows the same rule as the immediate path: the band
                            // intersected with the graph, or the graph.
                            if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                            {
                                // Band over the full graph width, limited to the graph.
                                var clipRect = new RectangleF((float)rcGraph.Left, stackSegmentTop, (float)rcGraph.Width, fSegmentHeightG);
                                clipRect.Intersect(rcGraph);
                                m_rd.SetClipRect(clipRect);
                            }
                            else
                            {
                                // In a Layered layout the text is clipped to the graph.
                                m_rd.SetClipRect(rcGraph);
                            }
                        }
                        else
                        {
                            // Series not limited to a stack segment clip the text to the graph.
                            m_rd.SetClipRect(rcGraph);
                        }

                        //Draw text
                        m_rd.DrawRotatedStringBatch(autoLabel, false);


                        //Restore previous clip
                        if (wasClipped)
                        {
                            // Only stack segment labels saved a clip. Otherwise the last text clip
                            // stays set after the queued pass.
                            m_rd.SetClipRect(oldClip);
                        }
                    }
                }

                #endregion call DrawRotatedString for all labels and frames for current YAxe
            }
        }

        #endregion Methods
    }
}
