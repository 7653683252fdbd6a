/*
 * Draws every bar series bound to one X axis, working through the Y axes one at a time and
 * painting the whole surface white first. For each Y axis it collects the visible series bound to
 * that axis pair and passes them to the pre-render helper. That helper fills each series' bar
 * rectangles and values and the group layout list, which the axis also keeps together with its
 * first and last group. Drawing then runs in passes: shadows for every series, then the bars, with
 * highlight colours and gradient directions changed for the draw and reset afterwards, then the
 * value labels. When stacking is not None, labels are queued and drawn after all bars of that
 * axis. The renderer clip is saved and restored around each series and each stack-segment label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Charts;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.ViewXY;
using Arction.WPF.LightningChartUltimate.Colorizers;
using Arction.WPF.LightningChartUltimate.TextStyling;
using Arction.WPF.LightningChartUltimate.LineStyling;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Draws the bar series whose X axis is axisX. rcClientPrimary is the default clip for
        /// bars, shadows and labels, and its edges are the bounds used to drop shadow rectangles
        /// and labels that fall wholly outside it.
        /// </summary>
        void ODRenderBarchart(AxisX axisX, Rectangle rcClientPrimary)
        {
            // Shared by every pass. Each GetGraphSegmentTopAndHeight call overwrites them with the
            // pixel top and height of that Y axis' segment.
            float fGraphSegmentTop = 0;
            float fGraphSegmentHeight = 0;

            // Fills the whole render target with white once, before any axis is drawn, so the bars
            // of every axis are painted over the same background.
            m_renderer.RenderBackground(new RectangleF(0f, 0f, m_iRenderWidth, m_iRenderHeight), 0.0, Color.White, Color.White, 0.0);

         // Every Y axis is visited, including axes with no bar series; those still get an empty
         // BarLayout list and null StackLow and StackHigh.
         int nYAxisCount = m_viewXY.m_listYAxes.Count;
         for (int nYAxisIndex = 0; nYAxisIndex < nYAxisCount; nYAxisIndex++)
         {
            AxisY axisY = m_viewXY.m_listYAxes[nYAxisIndex];
            // The segment geometry of the loop axis is needed right away to turn value zero into a
            // pixel baseline.
            axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

            #region Find out bar series per axis pair

            List<BarSeries> listBarSeriesPerAxis = new List<BarSeries>();
            int nMaxValueCount = 0;
            

            // Starts at -1 and goes through the group-size helper, whose result is the index given
            // to the bounding-rectangle helper.
            int nBarIndex = -1;

            int nGroupCount = 0;
            // Pixel row of value zero on this axis within its segment; it is passed to the
            // bounding-rectangle helper as the baseline.
            float fBaseLinePixels = (float)axisY.GetPixelYPositionBySeriesValue(0, fGraphSegmentTop, fGraphSegmentHeight);
            // A series is taken only if it is visible and uses exactly this Y axis and the given X
            // axis. The chart's series order is kept, so positions in listBarSeriesPerAxis follow
            // m_listBarSeries.
            foreach (BarSeries bs in m_viewXY.m_listBarSeries)
            {
               if (!bs.m_bVisible)
                   continue;

               if (bs.YAxis != axisY)
               {
                  continue;
               }
               if (bs.XAxis != axisX)
               {
                  continue;
               }

               // Drops the geometry and values from the previous frame, so the lists read by the
               // passes below hold only what this frame's layout adds.
               bs.m_listBarRectangles.Clear();
               bs.m_listBarValues.Clear();

               listBarSeriesPerAxis.Add(bs);

               // Keeps the longest value array among the collected series; for example, series
               // with 3 and 5 values give nMaxValueCount 5.
               if (bs.m_aValues.Length > nMaxValueCount)
                  nMaxValueCount = bs.m_aValues.Length;                              
            }

            List<BarGroupLayout> listBarLayout = new List<BarGroupLayout>();
            // The axis holds the same list instance, so the groups the pre-render call adds are
            // also visible through axisY.BarLayout.
            axisY.BarLayout = listBarLayout;                                    

            // Returns how many series the shadow and bar passes draw. Both passes index
            // listBarSeriesPerAxis from 0 up to this count.
            int nCategoryCount = ODRenderBarchartPreRender(listBarSeriesPerAxis, nMaxValueCount, listBarLayout);
            nGroupCount = listBarLayout.Count;

            // Turns the starting bar index of -1 into an index adjusted for the group count and
            // layout.
            nBarIndex = ODRenderBarchartGetGroupSizeAdjustedBarIndex(axisX, nBarIndex, nGroupCount, listBarLayout);
            RectangleF rcTotal = new RectangleF();
            // rcTotal is filled by reference with the bounding rectangle built from the layout,
            // the baseline and the segment geometry.
            ODRenderBarchartGetTotalBoundingRect(axisX, fGraphSegmentTop, fGraphSegmentHeight, axisY, nBarIndex, nGroupCount, fBaseLinePixels, listBarLayout, ref rcTotal);

            // Reset first, so an axis with no groups this frame exposes null rather than the
            // previous frame's groups. Otherwise StackLow is the first group and StackHigh the
            // last, in layout order.
            axisY.StackLow = null;
            axisY.StackHigh = null;
            if (nGroupCount > 0)
            {
               axisY.StackLow = listBarLayout[0];
               axisY.StackHigh = listBarLayout[listBarLayout.Count - 1];
            }                            
           
            // Edges of the client rectangle, used as plain floats in the visibility tests for
            // shadows and labels.
            float leftBoundary = rcClientPrimary.Left;
            float rightBoundary = rcClientPrimary.Right;
            float topBoundary = rcClientPrimary.Top;
            float bottomBoundary = rcClientPrimary.Bottom;

            // Defaults to Layered when the view has no axis layout object. Only the Stacked and
            // Segmented layouts turn on the per-segment clip in the passes below.
            YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
               enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            #endregion

            #region Render shadow
            // Render series with shadow.
            for (int nSeriesIndex = 0; nSeriesIndex < nCategoryCount; nSeriesIndex++)
            {
               // The same index is used in the bar pass, so a series' shadow is drawn before all
               // bars of the axis, not just before its own.
               BarSeries bs = listBarSeriesPerAxis[nSeriesIndex];

               // A series without both axes is skipped here and gets no shadow pass.
               if (bs.YAxis == null || bs.XAxis == null)
                  continue;

               // Reloads the segment geometry from the series' own Y axis, which matches the loop
               // axis because the series were filtered by it.
               bs.YAxis.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

               RenderBrush brushClip = null;
               if (bs.ClipRectangles != null)
               {
                  // The clip-mask brush is built from the X axis range and the segment geometry.
                  // The bar pass builds its own brush the same way instead of reusing this one.
                  brushClip = ODRenderBarchart_ClipRectangleBrushSetup(bs, axisX.m_dMinimum, axisX.m_dMaximum, fGraphSegmentTop, fGraphSegmentHeight);
               }

               if (bs.m_shadow.m_bVisible)
               {
                  // The current clip is saved here and put back at the end of this block, so the
                  // shadow clip does not carry over into later drawing.
                  RectangleF rcPreClip = m_renderer.GetClip();
                  RectangleF rcNewClipRect = (RectangleF)m_viewXY.m_rcGraphArea;
                  m_renderer.SetClip(rcNewClipRect);

                  // Intersect bounding rectangles with client rectangle.
                  RectangleF[] aRcOffsetted = new RectangleF[bs.m_listBarRectangles.Count];
                  // A rectangle is dropped only when both the bar and its offset copy lie fully
                  // past one side of the client rectangle. Example: bar Right 10 with offset X +5
                  // against a left boundary of 20 gives max(15, 10) = 15 < 20, so it is dropped.
                  for (int xp = 0; xp < bs.m_listBarRectangles.Count; xp++)
                  {
                     RectangleF rc = bs.m_listBarRectangles[xp];
                     bool bTooLow = Math.Max(rc.Right + bs.m_shadow.m_offset.m_iX, rc.Right) < leftBoundary;
                     bool bTooHigh = rightBoundary < Math.Min(rc.Left, rc.Left + bs.m_shadow.m_offset.m_iX);
                     bool bTooLeft = Math.Max(rc.Bottom, rc.Bottom + bs.m_shadow.m_offset.m_iY) < topBoundary;
                     bool bTooRight = bottomBoundary < Math.Min(rc.Top, rc.Top + bs.m_shadow.m_offset.m_iY);
                     bool bTooSmall = bTooLow || bTooHigh || bTooLeft || bTooRight;
                     if (!bTooSmall)
                     {
                        aRcOffsetted[xp].X = rc.X + (float)bs.m_shadow.m_offset.m_iX;
                        aRcOffsetted[xp].Y = rc.Y + (float)bs.m_shadow.m_offset.m_iY;
                        aRcOffsetted[xp].Width = rc.Width;
                        aRcOffsetted[xp].Height = rc.Height;
                     }
                     else
                     {
                        // A dropped entry keeps its default position and gets width 0. It stays at
                        // its index in the array but covers no area.
                        aRcOffsetted[xp].Width = 0;
                     }
                  }

                  // One brush holds every offset rectangle, with the shadow colour as all its
                  // colours and no gradient direction.
                  RenderBrush brushShadow = m_renderer.CreateBrush(aRcOffsetted, bs.m_shadow.m_color, bs.m_shadow.m_color, Direction.None, 0, bs.m_shadow.m_color);

                  // With LimitYToStackSegment set under the Stacked or Segmented layout, the clip
                  // is this segment's horizontal band across the client width, intersected with
                  // the client rectangle. In every other case the clip is the client rectangle
                  // itself. The bar and label passes repeat this rule.
                  if (bs.m_bLimitYToStackSegment)
                  {
                     if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                     {
                        RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left, fGraphSegmentTop, rcClientPrimary.Width, fGraphSegmentHeight);
                        rcLimitYToStackSegment.Intersect(rcClientPrimary);
                        m_renderer.SetClip(rcLimitYToStackSegment);
                     }
                     else
                        m_renderer.SetClip(rcClientPrimary);
                  }
                  else
                     m_renderer.SetClip(rcClientPrimary);

                  if (brushClip != null)
                  {
                     // The mask is cleared before it is filled, so only this series' clip
                     // rectangles mask its shadows.
                     m_renderer.ClearClipMask();
                     m_renderer.FillClipMask(brushClip);
                  }
                  m_renderer.FillRectangles(brushShadow);

                  // Puts back the clip saved before the shadow was drawn.
                  m_renderer.SetClip(rcPreClip);
               }
               else
               {
                  // A series without a visible shadow has its no-shadow brush list reset to null
                  // each frame.
                  bs.m_listNoShadowBrushes = null;
               }
            }
            #endregion

            #region Rendering actual bars.
            // Third(last) pass. Finally render series.           
            List<List<StringBorder>> allStringBordersToRender = new List<List<StringBorder>>();
            // These four lists run in parallel with allStringBordersToRender: entry k of each
            // belongs to the same queued label. All five are appended under the same condition and
            // must stay the same length.
            List<BarSeries> stringRenderingSeriesSettings = new List<BarSeries>();
            List<RectangleF> stringRenderingClipsPreProcessed = new List<RectangleF>();
            List<RectangleF> preClips = new List<RectangleF>();
            List<bool> stackSegmentLabelClipRects = new List<bool>();
            for (int ns = 0; ns < nCategoryCount; ns++)
            {
               BarSeries bs = listBarSeriesPerAxis[ns];

               // The rectangle count drives both the drawing and the label loop. The label loop
               // also indexes m_aValues with it, so m_aValues needs at least this many entries.
               int bsValuesCount = bs.m_listBarRectangles.Count;

               // The clip saved per series is restored after that series' bars and labels are
               // done.
               RectangleF rcCurrentClipRect = m_renderer.GetClip();

               bs.YAxis.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

               RenderBrush brushClip = null;
               if (bs.ClipRectangles != null)
               {
                  brushClip = ODRenderBarchart_ClipRectangleBrushSetup(bs, axisX.m_dMinimum, axisX.m_dMaximum, fGraphSegmentTop, fGraphSegmentHeight);
               }

               if (0 < bsValuesCount)
               {
                  // && binds tighter than ||. A highlighted series always counts; otherwise the
                  // mouse state must be nonzero and the highlight mode must not be None.
                  bool bMouseOn = bs.m_bHighlighted || bs.m_mouseState != 0 && bs.m_mouseHighlight != MouseOverHighlight.None;

                  // The fill list grows with copies of the series fill until there is one per
                  // rectangle. It is never shrunk, so it can be longer than the rectangle list.
                  while (bs.m_listBarColors.Count < bsValuesCount)
                  {
                     bs.m_listBarColors.Add(Fill.CreateCopy(bs.m_fill, true));
                  }

                  // With more fills than rectangles, ODIncreaseBarDirectionCount is called once
                  // per surplus fill, each time with the rectangle count and the surplus. For
                  // example, 5 fills and 3 rectangles give two calls with (3, 2).
                  if (bs.m_listBarColors.Count > bs.m_listBarRectangles.Count)
                  {
                     for (int nextra = bs.m_listBarRectangles.Count; nextra < bs.m_listBarColors.Count; nextra++)
                     {
                        bs.ODIncreaseBarDirectionCount(bs.m_listBarRectangles.Count, bs.m_listBarColors.Count - bs.m_listBarRectangles.Count);
                     }
                  }

                  // Captures the series fill colours, tint and gradient settings before
                  // highlighting. They are the base of the highlight blend and the values written
                  // back after drawing.
                  int allMouseDynamicColorsSize = bs.m_listBarColors.Count;
                  Color existingColor = bs.m_fill.m_color;
                  Color existGradientColor = bs.m_fill.m_colorGradient;
                  Color existingBitmapTint = bs.m_fill.m_bitmapFill.m_imageTintColor;
                  double ExistingDirection = bs.m_fill.m_dGradientDirection;
                  GradientFill existingGradientFillType = bs.m_fill.m_enumGradientFillType;

                  if (bMouseOn)
                  {
                     if (bs.m_mouseHighlight == MouseOverHighlight.Blink)
                     {
                        // m_iBlink is a chart-wide counter, advanced once for each blinking series
                        // drawn in a frame.
                        m_iBlink++;
                        // Every fill gets a 50 blend of the series base colours with s_colorBlink,
                        // replacing any per-bar colour; after drawing, each fill is set back to
                        // the series colours.
                        for (int i = 0; i < allMouseDynamicColorsSize; i++)
                        {
                           bs.m_listBarColors[i].m_color = ChartTools.CalcGradient(existingColor, s_colorBlink, 50);
                           bs.m_listBarColors[i].m_colorGradient = ChartTools.CalcGradient(existGradientColor, s_colorBlink, 50);
                           bs.m_listBarColors[i].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(existingBitmapTint, s_colorBlink, 50);
                           bs.m_listBarColors[i].m_enumGradientFillType = existingGradientFillType;
                        }
                     }
                     else if (bs.m_mouseHighlight == MouseOverHighlight.Simple)
                     {
                        // Same as the blink case, but the blend is with DefaultColors.WpfLightBlue
                        // and no counter is advanced.
                        for (int i = 0; i < allMouseDynamicColorsSize; i++)
                        {
                           bs.m_listBarColors[i].m_color = ChartTools.CalcGradient(existingColor, DefaultColors.WpfLightBlue, 50);
                           bs.m_listBarColors[i].m_colorGradient = ChartTools.CalcGradient(existGradientColor, DefaultColors.WpfLightBlue, 50);
                           bs.m_listBarColors[i].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(existingBitmapTint, DefaultColors.WpfLightBlue, 50);
                           bs.m_listBarColors[i].m_enumGradientFillType = existingGradientFillType;
                        }
                     }
                  }

                  //dynamic gradient dir
                  int allDynamicSize = bs.m_listBarColors.Count;
                  List<double> allOriginalGradientDirections = null;

                  if (0 < allDynamicSize)
                  {
                     // Saves the gradient direction of every fill, so the flip for negative bars
                     // below can be undone after drawing.
                     allOriginalGradientDirections = new List<double>(allDynamicSize);
                     for (int i = 0; i < allDynamicSize; i++)
                     {
                        allOriginalGradientDirections.Add(bs.m_listBarColors[i].m_dGradientDirection);
                     }
                     for (int i = 0; i < allDynamicSize; i++)
                     {
                        // Reads m_listBarValues with an index taken from the fill count. The fill
                        // list is at least as long as the rectangle list, so fills without a
                        // value are skipped.
                        if (i < bs.m_listBarValues.Count && bs.m_listBarValues[i] < 0)
                        {
                           // A negative bar gets the series direction mirrored as 360 minus
                           // direction mod 360. For example, 90 and 450 both become 270, and 0
                           // becomes 360. Non-negative bars keep their own direction.
                           bs.m_listBarColors[i].m_dGradientDirection = (360 - ExistingDirection % 360);
                        }
                     }
                  }

                  // Resets the clip to the client rectangle first; the segment rule below may then
                  // narrow it.
                  m_renderer.SetClip(rcClientPrimary);
                  if (bs.m_bLimitYToStackSegment)
                  {
                     if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                     {
                        RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left, fGraphSegmentTop, rcClientPrimary.Width, fGraphSegmentHeight);
                        rcLimitYToStackSegment.Intersect(rcClientPrimary);
                        m_renderer.SetClip(rcLimitYToStackSegment);
                     }
                     else
                        m_renderer.SetClip(rcClientPrimary);
                  }
                  else
                     m_renderer.SetClip(rcClientPrimary);

                  // Render grid clip
                  if (brushClip != null)
                  {
                     // Same masking as in the shadow pass: the mask is cleared, then filled with
                     // this series' clip brush.
                     m_renderer.ClearClipMask();
                     m_renderer.FillClipMask(brushClip);
                  }

                  // Draws each rectangle with the fill at the same index, using the series' border
                  // width and colour.
                  ODRenderBarRectangles(bs.m_listBarRectangles, bs.m_listBarColors, 0, bs.m_fBorderWidth, bs.m_colorBorder, false);

                  // Restore the original gradient directions.
                  if (allOriginalGradientDirections != null)
                  {
                     // Writes back the saved directions, so the flip for negative values lasts
                     // only for this draw.
                     for (int lastLoop = 0; lastLoop < allDynamicSize; lastLoop++)
                     {
                        bs.m_listBarColors[lastLoop].m_dGradientDirection = allOriginalGradientDirections[lastLoop];
                     }
                  }

                  if (bMouseOn)
                  {
                     // Writes the captured colours back to the series fill and to every fill's
                     // colour, gradient colour and bitmap tint.
                     bs.m_fill.m_color = existingColor;
                     bs.m_fill.m_colorGradient = existGradientColor;
                     for (int i = 0; i < allMouseDynamicColorsSize; i++)
                     {
                        bs.m_listBarColors[i].m_color = existingColor;
                        bs.m_listBarColors[i].m_colorGradient = existGradientColor;
                        bs.m_listBarColors[i].m_bitmapFill.m_imageTintColor = existingBitmapTint;
                     }
                  }
               }

               // Label loop, one candidate label per drawn rectangle, using the value at the same
               // index.
               for (int np = 0; np < bsValuesCount; np++)
               {
                  RectangleF rectangleBar = bs.m_listBarRectangles[np];

                  string strValueText = bs.m_aValues[np].Text;

                  // A label is drawn only when the style is visible and the value's text is
                  // non-empty.
                  if (bs.m_labelStyle.m_bVisible && strValueText != null && strValueText.Length > 0)
                  {
                     double dRawYValue = bs.m_aValues[np].Value;
                     RectangleF rcTextBounds = bs.m_aValues[np].TextBounds;
                     
                     #region Label Rotation calculate new bounds
                     // For a nonzero angle mod 360, the degrees are converted to radians and the
                     // text bounds size is replaced by the rotated extents: width _l - _r and
                     // height _t - _b.
                     if (bs.m_labelStyle.m_dAngle % 360f != 0f)
                     {
                        float eps = (float)SharpDX.MathUtil.DegreesToRadians((float)bs.m_labelStyle.m_dAngle);
                        float _l, _r, _t, _b;
                        RotationTools.GetRotatedExtents(rcTextBounds.Width, rcTextBounds.Height, eps, out _l, out _r, out _t, out _b);
                        rcTextBounds.Width = _l - _r;
                        rcTextBounds.Height = _t - _b;
                     }
                     #endregion                    

                     Alignment hAlign = Alignment.Center;
                     Alignment vAlign = Alignment.Center;

                     // ix is an integer, so border widths added to it are truncated (1.5 becomes
                     // 1); iy is a float and keeps fractions.
                     int ix = 0;
                     float iy = 0f;

                     bool bStackSegmentLabel = false;
                     bool bForceDraw = false;


                     if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                     {
                        // Vertically centred on the bar: the rectangle's Y plus half its height,
                        // rounded.
                        iy = MathRoutines.RoundToInt(rectangleBar.Y + rectangleBar.Height/2);
                        vAlign = Alignment.Center;
                     }
                     else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop
                        || bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                     {
                        // True anchors the label at the rectangle's Y. False anchors it at Y +
                        // Height and negates the distance and border width, so the inside/outside
                        // shifts below move in the other direction.
                        bool bDrawTitleBottomRelative = false;

                        int iTitleDistance = bs.m_labelStyle.m_iDistance;
                        float fBorderWidth = bs.m_labelStyle.m_border.m_fWidth;
                        // Under Side or Stack stacking, the value sign picks the edge. BarTop on a
                        // non-reversed axis uses Y when the value is >= 0 and the far edge when it
                        // is negative. A reversed axis swaps this, and BarBottom mirrors BarTop.
                        if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Side || 
                            m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                        {
                           if ((bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&                              
                               (!bs.YAxis.m_bReversed && 0.0<= dRawYValue)) ||
                               bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&
                               (bs.YAxis.m_bReversed && dRawYValue < 0.0) ||
                               bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                               (bs.YAxis.m_bReversed && 0.0 <= dRawYValue) ||
                               bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                               (!bs.YAxis.m_bReversed && dRawYValue < 0.0))
                           {
                              bDrawTitleBottomRelative = true;
                           }
                        }
                        else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop &&
                                (!bs.YAxis.m_bReversed) ||
                                 bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom &&
                                 (bs.YAxis.m_bReversed))
                        {
                           // In other stacking modes the sign is ignored: only BarTop on a
                           // non-reversed axis or BarBottom on a reversed one anchors at Y.
                           bDrawTitleBottomRelative = true;
                        }

                        // Any stacking mode other than None queues the label for the pass that
                        // runs after all series of this axis.
                        bForceDraw = (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None);

                        if (bDrawTitleBottomRelative)
                        {
                           iy = MathRoutines.RoundToInt(rectangleBar.Y);
                        }
                        else
                        {
                           // Example: Y 100, height 50, text height 12, inside. iy = 150 - 12 =
                           // 138, the distance 4 becomes -4, and the inside branch adds it, giving
                           // 134.
                           iy = MathRoutines.RoundToInt(rectangleBar.Y + rectangleBar.Height);
                           if (!bs.m_labelStyle.m_bOutside)
                              iy -= rcTextBounds.Height;
                           else
                              iy += rcTextBounds.Height;
                              
                           iTitleDistance = -(iTitleDistance);
                           fBorderWidth = -(fBorderWidth);
                        }                           

                        // Outside labels are moved by minus the distance, and by minus the border
                        // width for an outer border. Inside labels move the opposite way. Both are
                        // measured in the sign set above.
                        if (bs.m_labelStyle.m_bOutside)
                        {
                           vAlign = Alignment.Near;
                           iy -= iTitleDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy -= fBorderWidth;
                        }
                        else
                        {
                           vAlign = Alignment.Far;
                           iy += iTitleDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy += fBorderWidth;

                        }                       
                     }
                     else if(bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                     {
                        // Stack-segment labels anchor to the top edge of the axis segment, not to
                        // the bar. Outside moves them up by the distance and inside moves them
                        // down.
                        bStackSegmentLabel = true;
                        iy = fGraphSegmentTop;
                        if (bs.m_labelStyle.m_bOutside) 
                        {
                           vAlign = Alignment.Near;
                           iy -= bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy -= bs.m_labelStyle.m_border.m_fWidth;
                        }                           
                        else
                        {
                           vAlign = Alignment.Far;
                           iy += bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy += bs.m_labelStyle.m_border.m_fWidth;
                        }                           

                     }
                     else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                     {
                        // Anchors to the bottom edge of the segment. Outside moves down by the
                        // distance and inside moves up, mirroring the top case.
                        bStackSegmentLabel = true;
                        iy = fGraphSegmentTop + fGraphSegmentHeight ;
                        if (bs.m_labelStyle.m_bOutside) 
                        {
                           vAlign = Alignment.Far;
                           iy += bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy += bs.m_labelStyle.m_border.m_fWidth;
                        }
                        else
                        {
                           vAlign = Alignment.Near;
                           iy -= bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              iy -= bs.m_labelStyle.m_border.m_fWidth;
                        }

                     }
                     // Horizontal placement follows the same pattern: the left or right bar edge,
                     // or the centre, then moved out or in by the distance and an outer border's
                     // width.
                     if (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                     {
                        ix = MathRoutines.RoundToInt(rectangleBar.X);
                        if (bs.m_labelStyle.m_bOutside)
                        {
                           hAlign = Alignment.Near;
                           ix -= bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              ix -= (int)bs.m_labelStyle.m_border.m_fWidth;
                        }
                        else
                        {
                           hAlign = Alignment.Far;
                           ix += bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              ix += (int)bs.m_labelStyle.m_border.m_fWidth;                           
                        }
                     }
                     else if (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                     {
                        ix = MathRoutines.RoundToInt(rectangleBar.X + rectangleBar.Width/2);
                        hAlign = Alignment.Center;
                     }
                     else if (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                     {
                        ix = MathRoutines.RoundToInt(rectangleBar.X + rectangleBar.Width);
                        if (bs.m_labelStyle.m_bOutside)
                        {
                           hAlign = Alignment.Far;
                           ix += bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              ix += (int)bs.m_labelStyle.m_border.m_fWidth;
                        }
                        else
                        {
                           hAlign = Alignment.Near;
                           ix -= bs.m_labelStyle.m_iDistance;
                           if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
                              ix -= (int)bs.m_labelStyle.m_border.m_fWidth;
                        }
                     }

                     // The style offset is applied last, after every alignment shift.
                     ix += bs.m_labelStyle.m_offset.m_iX;
                     iy += bs.m_labelStyle.m_offset.m_iY;
                                          

                     // For stack-segment labels the current clip is saved and GDIRectFEmpty is set
                     // as the clip. The saved clip is put back once the label is handled.
                     RectangleF rcCurrentLabelClip = GDIRectFEmpty;
                     if (bStackSegmentLabel)
                     {
                        rcCurrentLabelClip = m_renderer.GetClip();
                        m_renderer.SetClip(GDIRectFEmpty);
                     }
                     else
                     {
                        m_renderer.SetClip(rcClientPrimary);
                     }        

                     List<StringBorder> labelStringBorders = new List<StringBorder>();
                    {

                        // The WinForms font is created on first use if the style has none yet.
                        Font fnt = bs.m_labelStyle.m_font.m_fontWinforms;
                        if (fnt == null)
                        {
                           bs.m_labelStyle.m_font.UpdateWinformsFont();
                           fnt = bs.m_labelStyle.m_font.m_fontWinforms;
                        }
                        // Need to calculate new clip size, as Title aligning does this itself too
                        RectangleF precalcClip = bs.m_labelStyle.m_rcLabelBounds;
                        // The style's label bounds are overwritten with this text's measured size,
                        // which the StringBorder takes by reference and the rendering bounds use.
                        // The old value in precalcClip is put back after the label.
                        bs.m_labelStyle.m_rcLabelBounds = (RectangleF)m_renderer.MeasureString(strValueText, fnt);

                        //String border
                        StringBorder stringBorder = new StringBorder(bs, null, strValueText, new PointFloat(ix, iy), fnt, bs.m_labelStyle.m_color,
                           hAlign, vAlign, bs.m_labelStyle.m_dAngle, ref bs.m_labelStyle.m_rcLabelBounds);
                        stringBorder.MeasuredBounds = (RectangleF)m_renderer.MeasureString(strValueText, fnt);

                        // Works out the label's centre point through the measuring callback. The
                        // rendering bounds are the measured size centred on it; for example, point
                        // (200, 80) and size 40x14 give (180, 73, 40, 14).
                        PointFloat borderDrawingSpot = ODCalculateStringBorderPosition(stringBorder, new MeasureStringCallback(m_renderer.MeasureString));//callback
                        RectangleF renderingbounds = new RectangleF(borderDrawingSpot.X - bs.m_labelStyle.m_rcLabelBounds.Width / 2, borderDrawingSpot.Y - bs.m_labelStyle.m_rcLabelBounds.Height / 2, bs.m_labelStyle.m_rcLabelBounds.Width, bs.m_labelStyle.m_rcLabelBounds.Height);
                        // A label is skipped if it lies fully left or right of the client
                        // rectangle, or fully above 0 or below the render height. The vertical
                        // test uses the whole render surface.
                        bool outsideAxisDrawing = renderingbounds.Right < leftBoundary || rightBoundary < renderingbounds.Left ||
                           renderingbounds.Bottom < 0f || m_iRenderHeight < renderingbounds.Top;
                        if (!outsideAxisDrawing)
                        {
                           if (bForceDraw)
                           {
                              // A queued label stores its series, bounds, saved clip and
                              // stack-segment flag. Its string borders are added further down.
                              stringRenderingSeriesSettings.Add(bs);
                              stringRenderingClipsPreProcessed.Add(renderingbounds);

                              preClips.Add(rcCurrentLabelClip);
                              stackSegmentLabelClipRects.Add(bStackSegmentLabel);
                           }
                           else
                           {
                              // Clips the label background either to its own bounds or, under the
                              // segment rule, to the segment band intersected with those bounds.
                              if (bs.m_bLimitYToStackSegment)
                              {
                                 if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                                 {
                                    RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left,fGraphSegmentTop, rcClientPrimary.Width, fGraphSegmentHeight);
                                    rcLimitYToStackSegment.Intersect(renderingbounds);
                                    m_renderer.SetClip(rcLimitYToStackSegment);
                                 }
                                 else
                                    m_renderer.SetClip(renderingbounds);
                              }
                              else
                                 m_renderer.SetClip(renderingbounds);

                              // Draws the label's fill and border box centred in renderingbounds,
                              // with the style's angle and border settings.
                              OOElegantFlatLabelRender(renderingbounds, new PointFloat(0.5f, 0.5f), bs.m_labelStyle.m_fill, !bs.m_labelStyle.m_bOutside,
                                 (RectangleF)m_viewXY.m_rcGraphArea, bs.m_labelStyle.m_dAngle, bs.m_labelStyle.m_border.m_style, bs.m_labelStyle.m_border.m_fWidth, bs.m_labelStyle.m_border.m_color1, bs.m_labelStyle.m_border.m_color2);
                           }
                           if (bs.m_labelStyle.m_shadow != null)
                           {
                              // Shadow borders are added to the list ahead of the label text.
                              labelStringBorders.AddRange(bs.m_labelStyle.m_shadow.CreateShadowBorders(stringBorder));
                           }

                           labelStringBorders.Add(stringBorder);

                           // A queued label's borders are kept for the deferred pass; any other
                           // label is drawn at once.
                           if (bForceDraw)
                           {
                              allStringBordersToRender.Add(labelStringBorders);
                           }
                           else
                           {
                              // Clip for the text: the segment band under the segment rule,
                              // otherwise GDIRectFEmpty for outside labels or the client rectangle
                              // for inside ones.
                              if (bs.m_bLimitYToStackSegment &&
                                  (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented))
                              {
                                 RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left, fGraphSegmentTop, rcClientPrimary.Width, fGraphSegmentHeight);
                                 rcLimitYToStackSegment.Intersect(rcClientPrimary);
                                 m_renderer.SetClip(rcLimitYToStackSegment);
                              }
                              else if (bs.m_labelStyle.m_bOutside)
                              {
                                 m_renderer.SetClip(GDIRectFEmpty);
                              }
                              else
                                 m_renderer.SetClip(rcClientPrimary);
                              m_renderer.RenderStringBorders(labelStringBorders);
                           }
                        }
                        // Puts back the style's label bounds replaced before measuring, so the
                        // measured size lasts only for this label.
                        bs.m_labelStyle.m_rcLabelBounds = precalcClip;

                        if (bStackSegmentLabel)
                           m_renderer.SetClip(rcCurrentLabelClip);
                    }                                 
                  }
               }

               // Restores the clip saved at the start of this series.
               m_renderer.SetClip(rcCurrentClipRect);

               // Called once per series after its shadow, bars and labels are done.
               bs.ODRenderFinished();
            }

            // Now all series has been drawn. Draw string borders which were added to list.

            #region rendering stack segment valus
            if (0 < stringRenderingSeriesSettings.Count)
            {
               // Runs after every series of the axis, so queued labels are drawn over all of its
               // bars. Entry paaa of each parallel list belongs to the same label.
               int iBarSeriesCount = stringRenderingSeriesSettings.Count;
               for (int paaa = 0; paaa < iBarSeriesCount; paaa++)
               {
                  BarSeries bs = stringRenderingSeriesSettings[paaa];
                  RectangleF rFinal = stringRenderingClipsPreProcessed[paaa];
                  List<StringBorder> allLabelBorders = allStringBordersToRender[paaa];

                  if (bs.m_bLimitYToStackSegment)
                  {
                     if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                     {
                        // fGraphSegmentTop and fGraphSegmentHeight here hold the values left by
                        // the last series handled in the bar pass.
                        RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left, fGraphSegmentTop, rcClientPrimary.Width, fGraphSegmentHeight);
                        rcLimitYToStackSegment.Intersect(rFinal);
                        m_renderer.SetClip(rcLimitYToStackSegment);
                     }
                     else
                        m_renderer.SetClip(rFinal);
                  }
                  else
                     m_renderer.SetClip(rFinal);

                  // Draws the queued label's background box with the same settings as the
                  // immediate path.
                  OOElegantFlatLabelRender(rFinal, new PointFloat(0.5f, 0.5f), bs.m_labelStyle.m_fill, !bs.m_labelStyle.m_bOutside,
                     (RectangleF)m_viewXY.m_rcGraphArea, bs.m_labelStyle.m_dAngle, bs.m_labelStyle.m_border.m_style, bs.m_labelStyle.m_border.m_fWidth, bs.m_labelStyle.m_border.m_color1, bs.m_labelStyle.m_border.m_color2);

                  if (bs.m_bLimitYToStackSegment)
                  {
                     if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                     {
                        RectangleF rcLimitYToStackSegment = new RectangleF(rcClientPrimary.Left,fGraphSegmentTop,rcClientPrimary.Width,fGraphSegmentHeight);
                        rcLimitYToStackSegment.Intersect(rcClientPrimary);
                        m_renderer.SetClip(rcLimitYToStackSegment);
                     }
                     else
                        m_renderer.SetClip(rcClientPrimary);
                  }
                  else
                     m_renderer.SetClip(rcClientPrimary);
                  // Draws the queued text and shadow borders with the client or segment-band clip.
                  m_renderer.RenderStringBorders(allLabelBorders);

                  // For a stack-segment label, puts back the clip saved when that label was set
                  // up.
                  if (stackSegmentLabelClipRects[paaa])
                     m_renderer.SetClip(preClips[paaa]);

               }
            }
            #endregion

            #endregion

         } // end of axis loop
        }
    }
}
