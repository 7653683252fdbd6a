/*
 * Renders a list of high-low series onto the chart's XY view through the rendering device m_rd.
 * For each series that is visible, or for every series when only a stencil is drawn, it checks the
 * axis bindings and builds a clip rectangle from the view bounds, the series' stacked Y segment
 * and any current X scale-break segment. It can also bind a GPU palette effect, which is loaded
 * once for the whole list. In draw mode 0 it combines per-buffer draw data, offset for scrolling X
 * axes, and draws the filled areas through the stencil so background lines and indicator cut-outs
 * apply, then the disconnected lines, then the points. Other modes draw the same layers from
 * display lists. The palette pass is closed before lines and points, and the anti-alias flag and
 * clip rectangle are reset after the loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
                
namespace Arction.WinForms.Charting
{
  /// <summary>
  /// Chart control.
  /// </summary>
  public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, IDisposable
  {
    /// <summary>
    /// Draws each series in colSeries. nDrawMode 0 uses buffered draw data and the enlarged axis
    /// bounds, and any other value uses display lists and the basic clip rectangle. dVisibleMin and
    /// dVisibleMax bound the indicator geometry and the end-point drawing. bDrawStencilOnly also
    /// draws hidden series and may swap in an auxiliary depth-stencil surface. nSweepColumnX1Index
    /// decides whether sweeping lines may be drawn from a cached vertex buffer.
    /// </summary>
    private void DrawSeriesHighLow(IList<SeriesXY.HighLowSeriesBase> colSeries, int nDrawMode, Axes.AxisX xAxis, double dVisibleMin, double dVisibleMax, bool bDrawStencilOnly, int nSweepColumnX1Index)
    {
      // Saved so the device anti-alias flag, which is switched several times per series below, can
      // be put back once every series has been drawn.
      bool antiAlias = m_rd.AntiAliasActive();
      RectangleF viewBoundsFromAxes;
      if (nDrawMode == 0)
      {
        viewBoundsFromAxes = (RectangleF)xAxis.m_rectBoundsFromAxesEnlargedProc;
      }
      else
      {
        viewBoundsFromAxes = (RectangleF)xAxis.m_rectClipRectBasic;
      }

      #region Apply the maximum effect

      // One effect serves the whole list, so it is sized for the largest palette; for example,
      // palettes of 3 and 7 steps load a single effect with 7 steps. A step array whose count no
      // longer matches the step list is rebuilt first, so the sizes compared here are current.
      int nMaxNumOfSteps = 0;
      bool bLoadEffect = false;
      foreach (Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase series in colSeries)
      {
        int nNumSteps = (series.m_palette.m_listSteps != null) ? series.m_palette.m_listSteps.Count : 0;
        if (series.m_palette.m_aSteps == null || nNumSteps != series.m_palette.m_aSteps.Count)
          series.m_palette.RebuildStepArray();
        if (nMaxNumOfSteps < series.m_palette.m_aSteps.Count)
          nMaxNumOfSteps = series.m_palette.m_aSteps.Count;
        bLoadEffect |= (series.m_bUsePalette && series.m_palette != null && nNumSteps > 0);
      }
      // If the effect cannot be loaded the method returns before any series is drawn. Nothing has
      // been changed on the device yet, so there is nothing to restore.
      if (bLoadEffect == true)
      {
        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.Series_PaletteColors, nMaxNumOfSteps));
        if (!m_rd.CurrentEffectLoaded())
        {
          return;
        }
        // The technique colors by the Y coordinate; each series later passes its own Y axis and
        // palette to BindPalette before opening the pass.
        m_rd.CurrentEffectSetTechnique("YColorBasedOnYCoord");
      }
      #endregion

      // Layered is used when the view has no axis layout object.
      YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
      if (m_viewXY.m_axisLayout != null)
        enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

      foreach (SeriesXY.HighLowSeriesBase series in colSeries)
      {
        if (series != null)
        {
          // The binding is refreshed for every series before the visibility test, and refreshed
          // again below if it is still reported invalid.
          series.UpdateAxisBinding(m_viewXY);
        }
        if (series.m_bVisible || bDrawStencilOnly)
        {
          // Series with no linked Y axis or with no data are skipped entirely, including their
          // end-point drawing.
          if (series.m_axisYLinkedTo != null && !series.IsEmpty)
          {
            if (series.IsAxisBindingValid(m_viewXY) == false)
            {
              series.UpdateAxisBinding(m_viewXY);
            }

            #region Get Y axis index

            // An unresolvable X or Y axis index throws ChartException, which ends the whole draw
            // call rather than skipping this series.
            if (m_viewXY.CheckXAxisIndex(series) == false)
              throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Cannot find X axis index.", false);
            if (m_viewXY.CheckYAxisIndex(series) == false)
              throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Cannot find Y axis index.", false);
            // The index is -1 when the view has no Y axis list or the linked axis is not in it,
            // and such a series is not drawn. In the layered layout it is forced to 0, so the
            // series is drawn whatever its axis position.
            int nYAxisIndex = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.IndexOf(series.m_axisYLinkedTo) : -1;
            //Single Y mode => always draw with Y(0)
            if (enumYAxesLayout == YAxesLayout.Layered)
              nYAxisIndex = 0;
            #endregion

            if (nYAxisIndex >= 0)
            {
              // The filled areas use the series' own antialias flag, while the high and low lines
              // use the antialiasing mode of their line styles. The low flag stays off when there
              // is no low line style.
              bool bLineAntiAlias = series.m_bAntialias;
              bool bPointAntiAlias = series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
              bool bPointAntiAliasLow = false;
              if (series.m_lineStyleLow != null)
              {
                bPointAntiAliasLow = series.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
              }
              //Reset
              series.m_aHasPointsChangedSinceLastDrawdataUpdate[nDrawMode] = false;
              // When set, scrolling data is moved with ShiftDataX instead of being recombined with
              // CombineDrawData.
              bool bUsePointsFromPointBuffer = series.m_bPreserveDataInPointBuffer;
              #region Set clip from axis
              float fYAxisTop, fYAxisHeight;
              // The segment's top and height feed both the stacked clip below and the indicator
              // geometry built in each draw branch.
              series.m_axisYLinkedTo.GetGraphSegmentTopAndHeight(out fYAxisTop, out fYAxisHeight);

              RectangleF clipRect = viewBoundsFromAxes;                                
              // In stacked or segmented layouts, clipping to the axis segment keeps the series out
              // of neighbouring segments. For example, view bounds at y 0 with height 400 and a
              // segment at top 200 with height 100 give a full-width clip from y 200 to 300. The
              // layered layout keeps the plain view bounds.
              if (series.m_bLimitYToStackSegment)
              {
                //In (half) stacked mode add clip rect
                if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
                {
                  RectangleF temp = new RectangleF(viewBoundsFromAxes.Left, fYAxisTop, viewBoundsFromAxes.Width, fYAxisHeight);
                  temp.Intersect(viewBoundsFromAxes);
                  clipRect = temp;
                }
              }

              //Check the scale breaks:
              if (nDrawMode == 0
                  && xAxis.HasScaleBreakSegments(nDrawMode) && 0 <= xAxis.m_nCurrentScaleBreakIndex && xAxis.m_nCurrentScaleBreakIndex < xAxis.m_scaleBreakLayout.m_listScaleBreaks.Count)
              {
                //We are actually inside a visible segment of a scale break.
                var info = xAxis.m_scaleBreakLayout.m_listScaleBreaks[xAxis.m_nCurrentScaleBreakIndex];

                // Continuous drawing widens the segment clip by the gap of the previous segment's
                // range, so the curve runs across the break. On a reversed axis the growth goes to
                // the left; for example, X 100 and width 50 with a gap of 10 become X 90 and width
                // 60.
                RectangleF segmentedClipRect = info.m_rectClipRect;
                if (series.m_bContinuousOverScaleBreak && 0 <= info.m_nPointsRangePreviousSegment)
                {
                  //If continuous over scale gap is on then
                  //updated clip rectangle so that over the scale break bounds get shown:
                  float gapSize = xAxis.m_aScaleBreakRanges[info.m_nPointsRangePreviousSegment].m_fGap;
                  segmentedClipRect.Width += gapSize;
                  if (xAxis.m_bReversed)
                    segmentedClipRect.X -= gapSize;
                }
                else if (xAxis.m_bReversed)
                  segmentedClipRect.Width -= 0.5f;//Cut extra pixel from right, because of the "stupid dotted line drawings".

                //Intersect the clip from stack rectangle with scale break rectangle.
                segmentedClipRect.Intersect(viewBoundsFromAxes);
                // A segment narrower than one pixel after intersection returns from the whole
                // method, so no further series in this list are drawn in this call.
                if (segmentedClipRect.Width < 1)
                {
                  //no area visible at all.
                  return;
                }

                clipRect = segmentedClipRect;
              }

              // This clip applies to every layer drawn for this series; the next series sets its
              // own.
              m_rd.SetClipRect(clipRect);
              #endregion

              #region Enable GPU palette coloring

              // The effect and its pass are opened per series and closed after the area fills in
              // both branches, so palette coloring reaches only the areas and not the lines or
              // points.
              if (series.m_bUsePalette && series.m_palette != null)
              {
                int nNumSteps = (series.m_palette.m_listSteps != null) ? series.m_palette.m_listSteps.Count : 0;
                if (nNumSteps > 0)
                {
                  BindPalette(series.m_axisYLinkedTo, series.m_palette);
                  m_rd.CurrentEffectBegin();
                  m_rd.CurrentEffectBeginPass(0);
                }
              }
              #endregion

              #region Draw
              if (nDrawMode == 0)
              {
                #region Combine the vertex buffer
                object pDrawData = null, pIndicatorsDrawData = null;
                // The buffer index selects the same entry in every m_lists collection used below,
                // so all layers come from one consistent buffer.
                int dataBuffer = series.GetCurrentBufferIndex();
                // With a scrolling axis the data is offset by m_fScrollingXAxisMax. Otherwise it
                // is combined only when the list has items, and pDrawData stays null and skips the
                // fill when the list is empty.
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                  if (bUsePointsFromPointBuffer == true)
                    pDrawData = m_rd.ShiftDataX(series.m_listsDataHigh[dataBuffer].listDrawData, series.m_fScrollingXAxisMax);
                  else
                    pDrawData = m_rd.CombineDrawData(series.m_listsDataHigh[dataBuffer].listDrawData, series.m_fScrollingXAxisMax, true);
                }
                else if (series.m_listsDataHigh[dataBuffer].listDrawData.Count > 0)
                  pDrawData = m_rd.CombineDrawData(series.m_listsDataHigh[dataBuffer].listDrawData, false, true);

                if (series.m_listIndicators != null)
                {
                  // Indicator areas are built once per series and subtracted from the stencil
                  // before each later layer. They are disposed at the end of the branch.
                  pIndicatorsDrawData = CreateIndicatorsDrawData(series, dVisibleMin, dVisibleMax, fYAxisTop, fYAxisHeight);
                }
                #endregion

                // Background lines force the stencil route: the area becomes a mask and
                // DrawNonSteppedLines draws through it. Without background lines the area is drawn
                // directly.
                bool bRenderPointsAndLines = (series.m_bHasBackgroundLinesHigh || series.m_bHasBackgroundLinesLow);

                #region Draw series data (as stencil if needed)
                if (pDrawData != null)
                {
                  // The combined object is handed back to the buffer entry before drawing, and
                  // pDrawData is cleared afterwards so the low area starts from null.
                  series.m_listsDataHigh[dataBuffer].StoreCombinedDrawData(pDrawData);

                  m_rd.EnableAntiAlias(bLineAntiAlias);
                  object pDepthStencilSurface = null;
                  if (!bRenderPointsAndLines)
                  {
                    m_rd.DrawWithDrawData(pDrawData);
                  }
                  else
                  {
                    // When only a stencil is being drawn and the device needs a depth-stencil
                    // surface for stencil tests on a render-target texture, the current surface is
                    // saved and an auxiliary one enabled. The saved surface is restored after the
                    // lines and then disposed.
                    if (bDrawStencilOnly)
                    {
                      if (m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
                      {
                        pDepthStencilSurface = m_rd.GetDepthStencilSurface();
                        m_rd.EnableAuxDepthStencilSurface();
                      }
                    }

                    // Clearing first keeps a mask left by an earlier series or layer from
                    // combining with this one.
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(pDrawData);
                    // Subtracting the indicators keeps background lines from showing through the
                    // indicator areas.
                    if (pIndicatorsDrawData != null)
                      m_rd.ClearDataFromStencil(pIndicatorsDrawData);//remove the indicator areas from stencil.
                    //Draw background lines
                    DrawNonSteppedLines(series, false);

                    if (bDrawStencilOnly)
                    {
                      if (m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
                        m_rd.SetDepthStencilSurface(pDepthStencilSurface);
                    }
                    if (pDepthStencilSurface != null)
                      m_rd.DisposeSurface(pDepthStencilSurface);
                  }
                  pDrawData = null;
                }
                // The stencil is switched off between the high-area and low-area masks so the low
                // area starts from an unmasked state.
                if (bRenderPointsAndLines)
                {
                  m_rd.DisableStencil();
                }
                #region Draw low series line (behind area) as stencil

                // The low area repeats the high-area steps, with two differences: it always uses
                // CombineDrawData, even when point-buffer data is preserved, and its background
                // lines are drawn with the low flag set to true.
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && 0 < series.m_listsDataLow.Count)
                  pDrawData = m_rd.CombineDrawData(series.m_listsDataLow[dataBuffer].listDrawData, series.m_fScrollingXAxisMax, true);
                else if (series.m_listsDataLow.Count > 0)
                  pDrawData = m_rd.CombineDrawData(series.m_listsDataLow[dataBuffer].listDrawData, false, true);

                if (pDrawData != null)
                {
                  series.m_listsDataLow[dataBuffer].StoreCombinedDrawData(pDrawData);

                  m_rd.EnableAntiAlias(bLineAntiAlias);
                  object pDepthStencilSurface = null;
                  if (!bRenderPointsAndLines)
                  {
                    m_rd.DrawWithDrawData(pDrawData);
                  }
                  else
                  {
                    if (bDrawStencilOnly)
                    {
                      if (m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
                      {
                        pDepthStencilSurface = m_rd.GetDepthStencilSurface();
                        m_rd.EnableAuxDepthStencilSurface();
                      }
                    }

                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(pDrawData);
                    if (pIndicatorsDrawData != null)
                      m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                    //Draw background lines
                    DrawNonSteppedLines(series, true);

                    if (bDrawStencilOnly)
                    {
                      if (m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
                      {
                        m_rd.SetDepthStencilSurface(pDepthStencilSurface);
                      }
                    }
                    if (pDepthStencilSurface != null)
                      m_rd.DisposeSurface(pDepthStencilSurface);
                  }                  

                  pDrawData = null;
                }
                #endregion
                #endregion                

                // Ends the pass opened before the fills, so the device effect is closed before
                // lines and points are drawn.
                if (series.m_bUsePalette && series.m_palette != null)
                {
                  int nNumSteps = (series.m_palette.m_listSteps != null) ? series.m_palette.m_listSteps.Count : 0;
                  if (nNumSteps > 0)
                  {
                    //End the render loop
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                  }
                }
                if (bRenderPointsAndLines)
                  m_rd.DisableStencil();

                #region Draw lines
                // The block is entered when either line is visible and has data. Inside it, each
                // line is drawn whenever its own buffer has draw data.
                if (series.m_bLineVisible && 0 < series.m_listsDataHighDisconnected.Count && 0 < series.m_listsDataHighDisconnected[dataBuffer].listDrawData.Count ||
                    series.m_bLineVisibleLow && 0 < series.m_listsDataLowDisconnected.Count && 0 < series.m_listsDataLowDisconnected[dataBuffer].listDrawData.Count)
                {
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                    // Low is drawn before high, so the high line is on top wherever the two
                    // overlap.
                    if (0 < series.m_listsDataLowDisconnected.Count)
                    {
                      #region Low line
                      if (bUsePointsFromPointBuffer == true)
                        pDrawData = m_rd.ShiftDataX(series.m_listsDataLowDisconnected[dataBuffer].listDrawData, series.m_fScrollingXAxisMax);
                      else
                        pDrawData = m_rd.CombineDrawData(series.m_listsDataLowDisconnected[dataBuffer].listDrawData, series.m_fScrollingXAxisMax, true);
                      // With indicators, a fresh mask is drawn over the cleared stencil and the
                      // indicator areas are removed from it, so both lines skip those areas. The
                      // stencil is disabled after the high line.
                      if (pIndicatorsDrawData != null)
                      {
                        m_rd.ClearStencil(AF, 0);
                        m_rd.DrawDataAsStencil(VL);
                        m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                      }
                      if (pDrawData != null)
                      {
                        series.m_listsDataLowDisconnected[dataBuffer].StoreCombinedDrawData(pDrawData);

                        m_rd.EnableAntiAlias(bPointAntiAliasLow);
                        m_rd.DrawWithDrawData(pDrawData);
                        pDrawData = null;
                      }
                      #endregion
                    }

                    if (0 < series.m_listsDataHighDisconnected.Count)
                    {
                      #region High Line
                      //Draw high line
                      if (bUsePointsFromPointBuffer == true)
                        pDrawData = m_rd.ShiftDataX(series.m_listsDataHighDisconnected[dataBuffer].listDrawData, series.m_fScrollingXAxisMax);
                      else
                        pDrawData = m_rd.CombineDrawData(series.m_listsDataHighDisconnected[dataBuffer].listDrawData, series.m_fScrollingXAxisMax, true);
                      if (pDrawData != null)
                      {
                        series.m_listsDataHighDisconnected[dataBuffer].StoreCombinedDrawData(pDrawData);

                        m_rd.EnableAntiAlias(bPointAntiAlias);
                        m_rd.DrawWithDrawData(pDrawData);
                        pDrawData = null;
                      }
                      #endregion
                    }

                    if (pIndicatorsDrawData != null)
                    {
                      m_rd.DisableStencil();
                    }
                  }
                  else//Not Scrolling
                  {
                    // The cached vertex buffer is used only for solid lines on a sweeping axis
                    // whose sweep column index is above 1; a dashed pattern, a non-sweeping axis
                    // or index 1 draws straight from the draw data.
                    bool bApplyVertexBuffer = (series.m_lineStyle.m_enumPattern == LinePattern.Solid &&
                      (xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && nSweepColumnX1Index > 1)
                      );

                    #region Low & High lines
                    // The item drawn for each line in this branch is the first entry of the
                    // buffer's draw-data list, read after the combined data has been stored into
                    // that buffer.
                    DrawData pFirstDrawDataItem = null;

                    //Low Line
                    if (series.m_listsDataLowDisconnected != null && 0 < series.m_listsDataLowDisconnected.Count && 0 < series.m_listsDataLowDisconnected[dataBuffer].listDrawData.Count)
                    {
                      pDrawData = m_rd.CombineDrawData(series.m_listsDataLowDisconnected[dataBuffer].listDrawData, false, true);
                      if (pDrawData != null)
                      {
                        series.m_listsDataLowDisconnected[dataBuffer].StoreCombinedDrawData(pDrawData);
                      }

                      pFirstDrawDataItem = series.m_listsDataLowDisconnected[dataBuffer].listDrawData[0];
                    }
                    // An item too large for one vertex buffer disposes the cached low buffer and
                    // clears bApplyVertexBuffer for the rest of this series, so the high line also
                    // draws without a cached buffer.
                    if (bApplyVertexBuffer && pFirstDrawDataItem != null)
                    {
                      //check if vertex buffer can be sent in one object
                      if (m_rd.IsDrawDataTooBigForVertexBuffer(pFirstDrawDataItem))
                      {
                        //pDrawData too big for vertex buffer
                        bApplyVertexBuffer = false;
                        if (series.m_vertexBufferLow != null)
                        {
                          m_rd.DisposeVertexBuffer(ref series.m_vertexBufferLow);
                          series.m_vertexBufferLow = null;
                        }
                      }

                      if (0 < series.m_listsDataLowDisconnected[dataBuffer].listDrawData.Count)
                      {
                        // The existing buffer is passed in, so its storage can be reused across
                        // frames rather than created for each draw.
                        series.m_vertexBufferLow = m_rd.StoreVertexBufferDataFromVertices(series.m_vertexBufferLow, pFirstDrawDataItem, true, out series.m_vertexBufferInfo);
                      }
                    }

                    // The indicator mask is rebuilt here because the stencil was disabled after
                    // the area fills.
                    if (pIndicatorsDrawData != null)
                    {
                      m_rd.ClearStencil(AF, 0);
                      m_rd.DrawDataAsStencil(VL);
                      m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                    }

                    if (pFirstDrawDataItem != null)
                    {
                      m_rd.EnableAntiAlias(bPointAntiAliasLow);
                      if (bApplyVertexBuffer)
                        m_rd.DrawWithVertexBufferData(series.m_vertexBufferLow, pFirstDrawDataItem, series.m_vertexBufferInfo);
                      else
                        m_rd.DrawWithDrawData(pFirstDrawDataItem);
                    }
                    // Both references are cleared so the high line's checks cannot pick up the low
                    // line's item.
                    pDrawData = null;
                    pFirstDrawDataItem = null;

                    //High Line
                    if (0 < series.m_listsDataHighDisconnected.Count && 0 < series.m_listsDataHighDisconnected[dataBuffer].listDrawData.Count)
                    {
                      pDrawData = m_rd.CombineDrawData(series.m_listsDataHighDisconnected[dataBuffer].listDrawData, false, true);
                      if (pDrawData != null)
                      {
                        series.m_listsDataHighDisconnected[dataBuffer].StoreCombinedDrawData(pDrawData);
                      }
                    }
                    if (0 < series.m_listsDataHighDisconnected.Count && 0 < series.m_listsDataHighDisconnected[dataBuffer].listDrawData.Count)
                      pFirstDrawDataItem = series.m_listsDataHighDisconnected[dataBuffer].listDrawData[0];
                    if (bApplyVertexBuffer && pFirstDrawDataItem != null)
                    {
                      //check if vertex buffer can be sent in one object
                      if (m_rd.IsDrawDataTooBigForVertexBuffer(pFirstDrawDataItem))
                      {
                        //pDrawData too big for vertex buffer
                        bApplyVertexBuffer = false;
                        if (series.m_vertexBufferHigh != null)
                        {
                          m_rd.DisposeVertexBuffer(ref series.m_vertexBufferHigh);
                          series.m_vertexBufferHigh = null;
                        }
                      }

                      if (0 < series.m_listsDataHighDisconnected[dataBuffer].listDrawData.Count)
                      {
                        // m_vertexBufferInfo is shared by the low and high buffers. Each line
                        // draws right after its own store, so every store must stay immediately
                        // before its own draw.
                        series.m_vertexBufferHigh = m_rd.StoreVertexBufferDataFromVertices(series.m_vertexBufferHigh, pFirstDrawDataItem, true, out series.m_vertexBufferInfo);
                      }
                    }

                    if (pFirstDrawDataItem != null)
                    {
                      m_rd.EnableAntiAlias(bPointAntiAlias);
                      if (bApplyVertexBuffer)
                        m_rd.DrawWithVertexBufferData(series.m_vertexBufferHigh, pFirstDrawDataItem, series.m_vertexBufferInfo);
                      else
                        m_rd.DrawWithDrawData(pFirstDrawDataItem);
                    }
                    #endregion

                    if (pIndicatorsDrawData != null)
                    {
                      m_rd.DisableStencil();
                    }
                  }
                }

                #endregion

                #region Draw points
                // Points are drawn low first, then high, after the lines, and the same indicator
                // mask is applied to both.
                if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
                {
                  object pDrawDataHigh = null;
                  object pDrawDataLow = null;
                  if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                  {
                    // Points are offset by m_fScrollingXAxisMaxPoints, a separate value from the
                    // offset used for the lines and areas.
                    if (bUsePointsFromPointBuffer == true)
                    {
                      if (series.m_bPointsVisibleLow && 0 < series.m_listsPointsLow.Count)
                        pDrawDataLow = m_rd.ShiftDataX(series.m_listsPointsLow[dataBuffer].listDrawData, series.m_fScrollingXAxisMaxPoints);
                      if (series.m_bPointsVisibleHigh && 0 < series.m_listsPointsHigh.Count)
                        pDrawDataHigh = m_rd.ShiftDataX(series.m_listsPointsHigh[dataBuffer].listDrawData, series.m_fScrollingXAxisMaxPoints);
                    }
                    else
                    {
                      if (series.m_bPointsVisibleLow && 0 < series.m_listsPointsLow.Count)
                        pDrawDataLow = m_rd.CombineDrawData(series.m_listsPointsLow[dataBuffer].listDrawData, series.m_fScrollingXAxisMaxPoints, true);
                      if (series.m_bPointsVisibleHigh && 0 < series.m_listsPointsHigh.Count)
                        pDrawDataHigh = m_rd.CombineDrawData(series.m_listsPointsHigh[dataBuffer].listDrawData, series.m_fScrollingXAxisMaxPoints, true);
                    }
                  }
                  else
                  {
                    if (series.m_bPointsVisibleLow && 0 < series.m_listsPointsLow.Count)
                      pDrawDataLow = m_rd.CombineDrawData(series.m_listsPointsLow[dataBuffer].listDrawData, false, true);
                    if (series.m_bPointsVisibleHigh && 0 < series.m_listsPointsHigh.Count)
                      pDrawDataHigh = m_rd.CombineDrawData(series.m_listsPointsHigh[dataBuffer].listDrawData, false, true);
                  }

                  // Without a low point style the anti-alias flag set by the previous layer stays
                  // in effect for the low points.
                  if (series.m_pointStyleLow != null)
                  {
                    m_rd.EnableAntiAlias(series.m_pointStyleLow.m_bAntialiasing);
                  }
                  if (pIndicatorsDrawData != null)
                  {
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(VL);
                    m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                  }
                  if (pDrawDataLow != null)
                  {
                    series.m_listsPointsLow[dataBuffer].StoreCombinedDrawData(pDrawDataLow);
                    m_rd.DrawWithDrawData(pDrawDataLow);
                  }

                  // High points use the high point style when one exists, and otherwise the
                  // general point style.
                  if (series.m_pointStyleHigh != null)
                    m_rd.EnableAntiAlias(series.m_pointStyleHigh.m_bAntialiasing);
                  else if (series.m_pointStyle != null)
                    m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);
                  if (pDrawDataHigh != null)
                  {
                    series.m_listsPointsHigh[dataBuffer].StoreCombinedDrawData(pDrawDataHigh);
                    m_rd.DrawWithDrawData(pDrawDataHigh);
                  }

                  if (pIndicatorsDrawData != null)
                  {
                    m_rd.DisableStencil();
                  }
                }
                #endregion

                // Disposed after every layer of this series has used the indicator areas.
                RenderingEngine.DrawData.Dispose(pIndicatorsDrawData);
              }
              else
              {
                #region Draw OpenGL display lists
                // The display-list path draws the same layers as mode 0, except that the low area
                // comes before the high area and each area always goes through the stencil,
                // whether or not background lines exist.
                object pIndicatorsDrawData = null;
                if (series.m_listIndicators != null)
                {
                  pIndicatorsDrawData = CreateIndicatorsDrawData(series, dVisibleMin, dVisibleMax, fYAxisTop, fYAxisHeight);
                }
                object pDrawData = null;

                pDrawData = m_rd.CombineDrawData(series.m_listDisplayListsDataLow, false, true);
                if (pDrawData != null)
                {
                  // The combined result is appended to the list it was built from, so each later
                  // call combines a list that already contains it.
                  series.m_listDisplayListsDataLow.Add(pDrawData);

                  m_rd.EnableAntiAlias(bLineAntiAlias);
                  m_rd.ClearStencil(AF, 0);
                  m_rd.DrawDataAsStencil(pDrawData);
                  if (pIndicatorsDrawData != null)
                    m_rd.ClearDataFromStencil(pIndicatorsDrawData);//remove the indicator areas from stencil.
                  //Draw background lines
                  DrawNonSteppedLines(series, false);
                }
                pDrawData = m_rd.CombineDrawData(series.m_listDisplayListsDataHigh, false, true);
                if (pDrawData != null)
                {
                  series.m_listDisplayListsDataHigh.Add(pDrawData);

                  m_rd.EnableAntiAlias(bLineAntiAlias);
                  m_rd.ClearStencil(AF, 0);
                  m_rd.DrawDataAsStencil(pDrawData);
                  if (pIndicatorsDrawData != null)
                    m_rd.ClearDataFromStencil(pIndicatorsDrawData);

                  //Draw background lines
                  DrawNonSteppedLines(series, true);
                }

                if (series.m_bUsePalette && series.m_palette != null)
                {
                  int nNumSteps = (series.m_palette.m_listSteps != null) ? series.m_palette.m_listSteps.Count : 0;
                  if (nNumSteps > 0)
                  {
                    //End the render loop
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                  }
                }
                // The stencil is always disabled here because both area fills in this branch leave
                // it enabled.
                m_rd.DisableStencil();

                // As in mode 0, the condition checks visibility, but inside it each line list is
                // drawn whenever it combines to a non-null result.
                if (series.m_bLineVisible && 0 < series.m_listDisplayListsLinesHigh.Count ||
                    series.m_bLineVisibleLow && 0 < series.m_listDisplayListsLinesLow.Count)
                {
                  pDrawData = m_rd.CombineDrawData(series.m_listDisplayListsLinesLow, false, true);
                  if (pIndicatorsDrawData != null)
                  {
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(VL);
                    m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                  }
                  if (pDrawData != null)
                  {
                    series.m_listDisplayListsLinesLow.Add(pDrawData);
                    m_rd.EnableAntiAlias(bPointAntiAliasLow);
                    m_rd.DrawWithDrawData(pDrawData);
                  }
                  pDrawData = m_rd.CombineDrawData(series.m_listDisplayListsLinesHigh, false, true);
                  if (pDrawData != null)
                  {
                    series.m_listDisplayListsLinesHigh.Add(pDrawData);
                    m_rd.EnableAntiAlias(bPointAntiAlias);
                    m_rd.DrawWithDrawData(pDrawData);
                  }
                  { if (pIndicatorsDrawData != null) { m_rd.DisableStencil(); } }
                }
                if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
                {
                  if (pIndicatorsDrawData != null)
                  {
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(VL);
                    m_rd.ClearDataFromStencil(pIndicatorsDrawData);
                  }
                  // Low points take the low style's anti-alias setting only when that style
                  // exists.
                  pDrawData = m_rd.CombineDrawData(series.m_listDisplayListsPointsLow, false, true);
                  if (pDrawData != null)
                  {
                    series.m_listDisplayListsPointsLow.Add(pDrawData);
                    if (series.m_pointStyleLow != null)
                      m_rd.EnableAntiAlias(series.m_pointStyleLow.m_bAntialiasing);
                    m_rd.DrawWithDrawData(pDrawData);
                  }

                  // A separate variable holds the high points, so the low points' combined object
                  // stays referenced by its own list.
                  object pDrawData2 = m_rd.CombineDrawData(series.m_listDisplayListsPointsHigh, false, true);
                  if (pDrawData2 != null)
                  {
                    series.m_listDisplayListsPointsHigh.Add(pDrawData2);
                    if (series.m_pointStyleHigh != null)
                      m_rd.EnableAntiAlias(series.m_pointStyleHigh.m_bAntialiasing);
                    else if (series.m_pointStyle != null)
                      m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);
                    m_rd.DrawWithDrawData(pDrawData2);
                  }
                  { if (pIndicatorsDrawData != null) { m_rd.DisableStencil(); } }
                }
                // Disposed after all display-list layers of this series have been drawn.
                RenderingEngine.DrawData.Dispose(pIndicatorsDrawData);
                #endregion
              }

              //End point io drawing
              EndPointIODraw(dVisibleMin, dVisibleMax, series, nDrawMode, nSweepColumnX1Index);
              #endregion

            }
          }
        }
      }

      // Restores the anti-alias flag saved on entry and resets the clip to the full view bounds
      // chosen at the top of the method.
      m_rd.EnableAntiAlias(antiAlias);
      m_rd.SetClipRect(viewBoundsFromAxes);
    }
  }
}
