/*
 * Lays out chart titles and renders the intensity series of an XY view through the SharpDX
 * Direct3D 9 device in m_rd.SD and the effect held in m_rd.GC. RenderIntensitySeriesToCache takes
 * the series of one x-axis, creates one effect sized for the largest palette among the visible
 * series, and then handles each series in turn. For each one it sets the viewport and stencil
 * state, rebuilds data when needed, picks a shader value, and draws the surface through
 * Render_IntensitySeriesSurface, followed by highlight, wireframe and contour buffers. iPickCode,
 * 0 or 1, selects which of two parallel buffer sets is drawn. ValueRangePlateSet writes palette
 * steps into the shared effect before a pass begins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.LightningChartUltimate.Maps;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{
  /// <summary>
  /// Chart control.
  /// </summary>
  public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl
    , IChartNode
  {
    /// <summary>
    /// Returns the drawing origin for a title and sets both alignments; horzAlignment is always
    /// Center. The default origin is (K + M, L + O); the rest applies only when AB.X holds a
    /// number.
    /// </summary>
    private PointFloat GetYPosition(Arction.LightningChartUltimate.Titles.BorderedFilledTitle title,
      ref Alignment horzAlignment, ref Alignment vertAlignment)
    {
      horzAlignment = Alignment.Center;
      PointFloat pos = new PointFloat(title.K + title.M, title.L + title.O);

      // A NaN AB.X leaves the default origin in place; only the rotation test and the AK/BK
      // offsets below still apply.
      if (!double.IsNaN(title.AB.X))
      {
        Arction.LightningChartUltimate.Axes.AxisX nodeXAxis = title.CB;
        Arction.LightningChartUltimate.Axes.AxisY nodeYAxis = title.DB;

        bool bIsInSeries = false;
        float y = title.L + title.O;

        // When the title belongs to an XY series, that series' CB and DB axes replace the title's
        // own, and the x coordinate inside the plot area is taken from AB.X on that axis.
        if (title.A is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY)
        {
          Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY serie =
              title.A as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY;

          nodeXAxis = serie.CB;
          nodeYAxis = serie.DB;
          bIsInSeries = true;

        }
        // Without a y axis, y stays at L + O rather than coming from AB.Y.
        if (nodeYAxis != null)
        {
          y = nodeYAxis.ValueToCoord(title.AB.Y);
        }
        // V stores y as a fraction of PM minus the bottom margin. For example, y = 150 with PM =
        // 400 and a bottom margin of 100 gives 0.5.
        title.V = y / (PM - m_viewXY.m_iMarginBottom);

        // Falls back to the view's first x axis. If the view has no x axes, pos keeps its default
        // value.
        if (nodeXAxis == null)
        {
          if (m_viewXY.m_listXAxes != null && 0 < m_viewXY.m_listXAxes.Count)
            nodeXAxis = m_viewXY.m_listXAxes[0];
        }

        if (nodeXAxis != null)
        {
          float x = title.K + title.M;

          // Q and T are cleared before each layout, so at most one of them is left set: Q when x
          // falls in the left margin, T when it falls in the right one.
          title.Q = false;
          title.T = false;
          if (x < m_viewXY.m_iMarginLeft)
          {
            // P is x as a fraction of the left margin. With a margin of 50 and x = 25, P = 0.5 and
            // pos.X = 25 - Width / 2.
            title.P = x / m_viewXY.m_iMarginLeft;
            title.Q = true;

            pos = new PointFloat(title.P * m_viewXY.m_iMarginLeft - title.XT.Width / 2, y);
          }
          else if (QM - m_viewXY.m_iMarginRight < x)
          {
            // P is measured from the inner edge of the right margin. With QM = 800, a margin of 40
            // and x = 780, the offset is 20, P = 0.5 and pos.X = 780 - Width / 2.
            float offset = x - QM + m_viewXY.m_iMarginRight;
            title.P = offset / m_viewXY.m_iMarginRight;
            title.T = true;

            pos = new PointFloat((QM - m_viewXY.m_iMarginRight) + title.P * m_viewXY.m_iMarginRight - title.XT.Width / 2, y);
          }
          else 
          {
            // Inside the plot area, series titles follow AB.X through the axis. Other titles keep
            // x and are only shifted left by half their width so that they center on it.
            if (bIsInSeries)
            {
              pos = new PointFloat(nodeXAxis.ValueToCoord(title.AB.X) - title.XT.Width / 2, y);
            }
            else
            {
              pos = new PointFloat(x - title.XT.Width / 2, y);
            }
          }
        }
      }

      // For a rotated title the half-width shift is undone, so pos.X is the center and the text is
      // centered vertically. An unrotated title is aligned Far instead.
      if (title.m_dAngle % 360 != 0)
      {
        pos.X += title.XT.Width / 2;
        vertAlignment = Alignment.Center;
      }
      else
      {
        vertAlignment = Alignment.Far;
      }

      // AK and BK are added last, as offsets on top of every case above.
      pos.X += title.AK;
      pos.Y += title.BK;

      return pos;
    }

    /// <summary>
    /// Sets value range palette steps to the surface effect.
    /// </summary>
    /// <param name="palette"></param>
    /// <param name="bIsToner"></param>
    private void ValueRangePlateSet(ValueRangePalette palette, bool bIsToner)
    {
      // Writes one max-value and one color parameter per entry of palette.PJB. The parameter names
      // are built from the index i, then the count is written and the changes committed.
      int iColorCount = 0;

      // The loop reads PJB, so UYC is called first whenever PJB's count differs from m_listSteps.
      if (palette.PJB.Count != palette.m_listSteps.Count)
        palette.UYC();

      for (int i = 0, iMax = palette.PJB.Count; i < iMax; i++)
      {
        m_rd.GC.SetValue(global::A.TI.B(19838) + i.ToString() + global::A.TI.B(1654), (float)palette.PJB[i].m_dMaxValue);
        Color colorCurrent = palette.PJB[i].m_color;
        if (bIsToner)
        {
          // For the toner pass, alpha is halved by integer division: 200 becomes 100 and 255
          // becomes 127. The RGB values are unchanged.
          colorCurrent = Color.FromArgb(colorCurrent.A / 2, (int)colorCurrent.R, (int)colorCurrent.G, (int)colorCurrent.B);
        }
        m_rd.GC.SetValue(global::A.TI.B(19895) + i.ToString() + global::A.TI.B(1654),
        new SharpDX.Color4(colorCurrent));

        iColorCount++;
      }

      // iColorCount ends equal to PJB.Count. The effect needs it to know how many indexed entries
      // are valid.
      m_rd.GC.SetValue(global::A.TI.B(19946), iColorCount);
      m_rd.GC.CommitChanges();
    }

    /// <summary>
    /// Sets value range palette steps of a paletted wireframe to the surface effect.
    /// </summary>
    /// <param name="series"></param>
    private void ValueRangePlateSet(Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase series)
    {
      // Uses the same parameter keys as the other overload, but only for paletted dots or
      // wireframe. For any other wireframe type nothing is written or committed. UYC is not called
      // and alpha is not halved here.
      int iColorCount = 0;

      if (series.m_wireframeType == SurfaceWireframeType.DotsPaletted || series.m_wireframeType == SurfaceWireframeType.WireframePaletted)
      {
        for (int i = 0, iMax = series.m_palette.PJB.Count; i < iMax; i++)
        {
          m_rd.GC.SetValue(global::A.TI.B(19838) + i.ToString() + global::A.TI.B(1654), (float)series.m_palette.PJB[i].m_dMaxValue);
          m_rd.GC.SetValue(global::A.TI.B(19895) + i.ToString() + global::A.TI.B(1654), new SharpDX.Color4(series.m_palette.PJB[i].m_color));

          iColorCount++;
        }

        m_rd.GC.SetValue(global::A.TI.B(19946), iColorCount);
        m_rd.GC.CommitChanges();
      }
    }

    /// <summary>
    /// Renders the intensity series of the given x-axis.
    /// </summary>
    /// <param name="axisX"></param>
    /// <param name="dMinMeasureX"></param>
    /// <param name="dMaxMeasureX"></param>
    /// <param name="iPickCode"></param>
    /// <param name="dMinMeasureZ"></param>
    /// <param name="iHighQuality"></param>
    private void RenderIntensitySeriesToCache(Arction.LightningChartUltimate.Axes.AxisX axisX,
      double dMinMeasureX, double dMaxMeasureX,
      int iPickCode, double dMinMeasureZ, int iHighQuality)
    {
      // Nothing is drawn without a renderer, with a pick code other than 0 or 1, or when no series
      // of this x-axis is visible.
      if (m_rd == null)
      {
        return;
      }

      // iPickCode indexes UFB and selects between the paired buffers (VFB/WFB, ZFB/AGB and so on),
      // so only 0 and 1 are meaningful.
      if (iPickCode < 0 || iPickCode > 1)
      {
        return;
      }

      System.Collections.Generic.IList<Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase> listIntensitySeries = m_viewXY.GetIntensitySeriesOfAxisX(axisX);
      bool bAnySeriesToDraw = false;
      foreach (Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase series in listIntensitySeries)
      {
        if (series.m_bVisible == true)
        {
          bAnySeriesToDraw = true;
          break;
        }
      }
      if (bAnySeriesToDraw == false)
      {
        return;
      }

      // One effect is shared by all series of the axis. It is created with the largest step count
      // among visible series so that every palette fits. Visible series also get their sub-node
      // owners set here when A or B is missing.
      int iMaxSteps = 0;
      bool bUseEffect = false;

      foreach (Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase series in listIntensitySeries)
      {
        if (series.m_bVisible)
        {
          int iCurrentSteps = series.m_palette.m_listSteps.Count;
          if (iCurrentSteps > iMaxSteps)
          {
            iMaxSteps = iCurrentSteps;
          }

          if (series.A == null || series.B == null)
          {
            series.SetSubNodeOwners(m_viewXY);
          }

          // A single visible series needing palette colors, toning, fast contour zones or a
          // paletted wireframe is enough to switch the effect on for the whole axis.
          if (series.m_fillStyle == IntensityFillStyle.Paletted
            || series.m_fillStyle == IntensityFillStyle.Toned
            || series.m_contourLineType == ContourLineType.FastColorZones || series.m_contourLineType == ContourLineType.FastPalettedZones
            || series.m_wireframeType == SurfaceWireframeType.DotsPaletted || series.m_wireframeType == SurfaceWireframeType.WireframePaletted)
          {
            bUseEffect = true;
          }
        }
      }

      if (bUseEffect)
      {
        // If the effect cannot be created, the method returns before any series is drawn. When
        // bUseEffect is false, m_rd.GC is left as it was.
        m_rd.GC = m_rd.EF(global::A.KB.JB.E, new int[] { iMaxSteps });
        if (m_rd.GC == null)
        {
          return;
        }
      }

      // Declared once, outside the loop, and passed by ref to each series' AVC, so its value
      // carries from one call to the next. While it is true, the series is skipped.
      bool bMouseSelectionModeEnabled = false;

      RectangleF rectViewport = m_rd.VF();

      // Layered is assumed when the view has no axis layout object. Only Stacked and Segmented can
      // limit a series to its segment.
      YAxesLayout axisLayout = YAxesLayout.Layered;

      if (m_viewXY.m_axisLayout != null)
      {
        axisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
      }

      foreach (Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase currentSeries in listIntensitySeries)
      {
        // An out-of-range y-axis index is reset to 0 on the series itself, so the change persists
        // after this render.
        if (m_viewXY.m_listYAxes.Count <= currentSeries.m_iAssignYAxisIndex)
        {
          currentSeries.m_iAssignYAxisIndex = 0;
        }

        if (currentSeries.m_iAssignYAxisIndex < 0 || currentSeries.m_iAssignXAxisIndex < 0)
          continue;

        currentSeries.AVC(ref bMouseSelectionModeEnabled);

        if (currentSeries.m_bVisible == false || bMouseSelectionModeEnabled == true)
          continue;

        // Missing axis references are filled from the stored indexes. If an index is out of range,
        // the series is skipped and its reference stays null.
        if (currentSeries.DB == null)
        {
          if (currentSeries.m_iAssignYAxisIndex < 0 || currentSeries.m_iAssignYAxisIndex >= m_viewXY.m_listYAxes.Count)
            continue;

          currentSeries.DB = m_viewXY.m_listYAxes[currentSeries.m_iAssignYAxisIndex];
        }

        if (currentSeries.CB == null)
        {
          if (currentSeries.m_iAssignXAxisIndex < 0 || currentSeries.m_iAssignXAxisIndex >= m_viewXY.m_listXAxes.Count)
            continue;

          currentSeries.CB = m_viewXY.m_listXAxes[currentSeries.m_iAssignXAxisIndex];
        }

        // Make sure that references point to same objects.
        if ((object)axisX != currentSeries.CB)
        {
          continue;
        }

        // fY and fH are the top and height of the y-axis' graph segment. They are used both for
        // clipping and for the AFC stencil point.
        float fY = 0f;
        float fH = 0f;

        // Get parent stacked or segment top and height.
        currentSeries.DB.GetGraphSegmentTopAndHeight(out fY, out fH);

        RectangleF rectSeriesViewport = rectViewport;

        // The series viewport is cut to its segment and then intersected with the full viewport.
        // For a viewport from 0 to 500 and a segment with fY = 250 and fH = 300, the result runs
        // from 250 to 500, a height of 250.
        if (currentSeries.m_bLimitYToStackSegment)
        {
          if (axisLayout == YAxesLayout.Stacked || axisLayout == YAxesLayout.Segmented)
          {
            rectSeriesViewport = new RectangleF(rectViewport.Left, fY, rectViewport.Width, fH);
            rectSeriesViewport.Intersect(rectViewport);
          }
        }

        m_rd.UF(rectSeriesViewport);

        // The stencil buffer is cleared to 0 for every series, so one series' mask never carries
        // over to the next.
        m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1.0f, 0);
        // Get rid of backface culling to make rendering recognize both sides of
        // the object
        m_rd.SD.SetRenderState<SharpDX.Direct3D9.Cull>(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.None);

        // When this pick code's update flag is set, the series' stencil is invalidated before the
        // stencil areas are read.
        if (currentSeries.UFB[iPickCode])
        {
          currentSeries.InvalidateStencil();
        }

        #region StencilMask

        // Additive areas: each surface j of an area pairs the vertex array IU[j] with the hole
        // flags JU[j]. With bIgnoreHoles every array goes to WF; otherwise hole arrays go to XF
        // and the rest to WF.
        bool bHasStencilMask = false;
        if (currentSeries.m_intensitySeriesStencil != null && currentSeries.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < currentSeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
        {
          IList<StencilArea> listStencilMask = currentSeries.m_intensitySeriesStencil.m_listAdditiveStencilData;
          for (int i = 0, iMax = listStencilMask.Count; i < iMax; i++)
          {
            if (null != listStencilMask[i].IU)
            {
              int iSurface = (null != listStencilMask[i].IU) ? listStencilMask[i].IU.Count : 0;
              bool bIgnoreHoles = listStencilMask[i].m_bIgnoreHoles;
              for (int j = 0; j < iSurface; j++)
              {
                global::A.U[] vertArray = listStencilMask[i].IU[j];

                if (null != vertArray && 0 < vertArray.Length)
                {
                  // Set only for a non-empty vertex array, so areas with nothing to draw do not
                  // count as a mask.
                  bHasStencilMask = true;
                  bool[] hole = listStencilMask[i].JU[j];
                  int iLength = vertArray.Length;
                  if (bIgnoreHoles)
                  {
                    for (int k = 0; k < iLength; k++)
                    {
                      m_rd.WF(vertArray[k]);
                    }
                  }
                  else
                  {
                    for (int k = 0; k < iLength; k++)
                    {
                      if (hole[k])
                      {
                        m_rd.XF(vertArray[k]);
                      }
                      else
                      {
                        m_rd.WF(vertArray[k]);
                      }
                    }
                  }
                }
              }
            }
          }
        }

        // Subtractive areas reverse the roles: non-hole arrays go to XF and hole arrays to WF.
        // With bIgnoreHoles only non-hole arrays are used, and only when an additive mask exists;
        // without one, only hole arrays are sent, to WF.
        if (currentSeries.m_intensitySeriesStencil != null && currentSeries.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < currentSeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
        {
          IList<StencilArea> listStencilMask = currentSeries.m_intensitySeriesStencil.m_listSubtractiveStencilData;
          for (int i = 0, iMax = listStencilMask.Count; i < iMax; i++)
          {
            if (null != listStencilMask[i].IU)
            {
              int iSurface = (null != listStencilMask[i].IU) ? listStencilMask[i].IU.Count : 0;
              bool bIgnoreHoles = listStencilMask[i].m_bIgnoreHoles;
              for (int j = 0; j < iSurface; j++)
              {
                global::A.U[] vertArray = listStencilMask[i].IU[j];
                if (null != vertArray && 0 < vertArray.Length)
                {
                  bool[] hole = listStencilMask[i].JU[j];
                  int iLength = vertArray.Length;
                  if (bIgnoreHoles)
                  {
                    if (bHasStencilMask)
                    {
                      for (int k = 0; k < iLength; k++)
                      {
                        if (false == hole[k])
                        {
                          m_rd.XF(vertArray[k]);
                        }
                      }
                    }
                  }
                  else
                  {
                    if (bHasStencilMask)
                    {
                      for (int k = 0; k < iLength; k++)
                      {
                        if (hole[k])
                        {
                          m_rd.WF(vertArray[k]);
                        }
                        else
                        {
                          m_rd.XF(vertArray[k]);
                        }
                      }
                    }
                    else
                    {
                      for (int k = 0; k < iLength; k++)
                      {
                        if (hole[k])
                        {
                          m_rd.WF(vertArray[k]);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
        // When HCB is set, a point built by AFC from the x range and the segment is sent to XF. If
        // there is no additive mask, SP goes to WF first.
        if (currentSeries.HCB != null)
        {
          global::A.U point = AFC(currentSeries, dMinMeasureX, dMaxMeasureX, fY, fH);

          if (!bHasStencilMask)
          {
            m_rd.WF(SP);
          }
          m_rd.XF(point);
        }
        #endregion

        // Declared per series rather than per pass. Once set, it skips the surface drawing of
        // later passes too, unless the SurfaceColor4SideGrid branch clears it again.
        bool bFillPassed = false;

        bool bIsDataPass1Needed = false;

        // CRB rebuilds the series data when this pick code is flagged for update, or when its base
        // buffer (VFB for 0, WFB for 1) does not exist yet.
        if (currentSeries.UFB[iPickCode] == true || (currentSeries.VFB == null && iPickCode == 0) || (currentSeries.WFB == null && iPickCode == 1))
        {
          bIsDataPass1Needed = true;
        }

        if (bIsDataPass1Needed)
        {
          float fSegmentY = 0f;
          float fSegmentHeight = 0f;
          m_viewXY.YAxes[currentSeries.m_iAssignYAxisIndex].GetGraphSegmentTopAndHeight(out fSegmentY, out fSegmentHeight);
          currentSeries.CRB(dMinMeasureX, dMaxMeasureX, iPickCode, fSegmentY, fSegmentHeight);
        }

        // Grid series with pixel rendering take the bNormalFill path. Their surface is drawn from
        // WGB or XGB in Render_IntensitySeriesSurface.
        bool bNormalFill = false;
        IntensityGridSeries grdSeries = null;
        if (currentSeries is IntensityGridSeries)
        {
          grdSeries = (IntensityGridSeries)currentSeries;
          bNormalFill = grdSeries.m_bPixelRendering;
        }

        // Per-series effect constants: tone color, contour line color and half of the fast contour
        // zone range; a range of 10 is written as 5.
        if (bUseEffect)
        {
          m_rd.GC.Technique = global::A.TI.B(22313);
          m_rd.GC.SetValue(global::A.TI.B(20377), new SharpDX.Color4(currentSeries.m_toneColor));
          m_rd.GC.SetValue(global::A.TI.B(20237), new SharpDX.Color4(currentSeries.m_contourLineStyle.m_color));
          m_rd.GC.SetValue(global::A.TI.B(22344), (float)(currentSeries.m_dFastContourZoneRange / 2));
        }

        // Cross-triangulation adds a second pass, which Render_IntensitySeriesSurface draws from
        // JGB/KGB or XFB/YFB. Pixel-rendered grids always use one pass.
        int iGridSeriesPassCount = 1;

        // If triangular grid is used, render also the second pass.
        if (currentSeries.m_bUseCrossTriangulating)
        {
          iGridSeriesPassCount++;
        }

        if (currentSeries is IntensityGridSeries)
        {
          bNormalFill = grdSeries.m_bPixelRendering;
          if (bNormalFill)
          {
            iGridSeriesPassCount = 1;
          }
        }

        // Declared per series. When true, Begin is still called, but BeginPass(0) and its matching
        // EndPass are skipped around the base draw.
        bool bSkipBeginPass = false;

        for (int iGridSeriesPass = 0; iGridSeriesPass < iGridSeriesPassCount; iGridSeriesPass++)
        {
          // The palette is uploaded again on each pass. The second pass (index 1) uses colors with
          // halved alpha.
          if (bUseEffect)
          {
            ValueRangePlateSet(currentSeries.m_palette, iGridSeriesPass == 1);
          }

          // The chosen BF value is sent to the effect as an int after this block. BF.A is kept
          // when no branch below changes it.
          BF shaderSurfaceEffect = BF.A;

          if (bNormalFill)
          {
            // In the pixel path, Toned and FromSurfacePoints skip the base pass and
            // SurfaceColor4SideGrid skips the surface entirely. Only the remaining styles write
            // the AHB and BHB texture values.
            bool bSetTextureValues = true;
            if (currentSeries.m_fillStyle == IntensityFillStyle.Toned)
            {
              bSkipBeginPass = true;
              bSetTextureValues = false;
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.SurfaceColor4SideGrid)
            {
              bFillPassed = true;
              bSetTextureValues = false;
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
            {
              bSkipBeginPass = true;
              bSetTextureValues = false;
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.Paletted)
            {
              if (currentSeries.m_palette.m_type == PaletteType.Uniform)
              {
                shaderSurfaceEffect = BF.CB;
              }
              else
              {
                shaderSurfaceEffect = BF.DB;
              }
            }

            if (bUseEffect)
            {
              if (bSetTextureValues)
              {
                m_rd.GC.SetValue(global::A.TI.B(22387), grdSeries.AHB);
                m_rd.GC.SetValue(global::A.TI.B(22420), grdSeries.BHB);
              }
            }
          }
          else
          {
            // Set shader effect pass.
            if (currentSeries.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
            {
              // FromSurfacePoints uses a different base value for pass 0 and pass 1. In each pass,
              // FastColorZones and FastPalettedZones replace it with their own value.
              if (iGridSeriesPass == 0)
              {
                shaderSurfaceEffect = BF.G;
                if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
                {
                  shaderSurfaceEffect = BF.H;
                }
                else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
                {
                  shaderSurfaceEffect = BF.I;
                }
              }
              else
              {
                shaderSurfaceEffect = BF.J;
                if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
                {
                  shaderSurfaceEffect = BF.K;
                }
                else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
                {
                  shaderSurfaceEffect = BF.L;
                }
              }
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.Paletted)
            {
              // Paletted fill depends on the palette type: Gradient and other types start from
              // different values, each with its own fast-zone variants.
              if (currentSeries.m_palette.m_type == PaletteType.Gradient)
              {
                shaderSurfaceEffect = BF.V;
                if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
                {
                  shaderSurfaceEffect = BF.AB;
                }
                else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
                {
                  shaderSurfaceEffect = BF.BB;
                }
              }
              else
              {
                shaderSurfaceEffect = BF.Q;
                if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
                {
                  shaderSurfaceEffect = BF.T;
                }
                else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
                {
                  shaderSurfaceEffect = BF.U;
                }
              }
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.Toned)
            {
              shaderSurfaceEffect = BF.M;
              if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
              {
                shaderSurfaceEffect = BF.O;
              }
              else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
              {
                shaderSurfaceEffect = BF.P;
              }
            }
            else if (currentSeries.m_fillStyle == IntensityFillStyle.SurfaceColor4SideGrid)
            {
              // SurfaceColor4SideGrid skips the surface draw. A fast-zone contour type clears
              // bFillPassed again so that the zone shader still runs.
              shaderSurfaceEffect = BF.B;
              bFillPassed = true;
              if (currentSeries.m_contourLineType == ContourLineType.FastColorZones)
              {
                shaderSurfaceEffect = BF.C;
                bFillPassed = false;
              }
              else if (currentSeries.m_contourLineType == ContourLineType.FastPalettedZones)
              {
                shaderSurfaceEffect = BF.F;
                bFillPassed = false;
              }
            }
          }

          // The same parameter key is also used for the paletted wireframe below. CommitChanges
          // must come before Begin so the chosen value reaches this pass.
          if (bUseEffect)
          {
            m_rd.GC.SetValue(global::A.TI.B(19137), (int)shaderSurfaceEffect);
            m_rd.GC.CommitChanges();
          }

          if (!bFillPassed)
          {
            // Highlighting applies when a highlight mode is set and either mouse interaction has
            // an action or ZZ is true. The result is kept on the series in WZ.
            bool highlightTri = currentSeries.m_mouseHighlight != MouseOverHighlight.None && ((currentSeries.m_bMouseInteraction && currentSeries.C != MouseAction.None) || currentSeries.ZZ);

            currentSeries.WZ = highlightTri;

            // FF is called with true only for mesh series. The FF(false) call at the end of this
            // block resets it for every series type.
            if (currentSeries is IntensityMeshSeries)
            {
              m_rd.FF(true);
            }

            if (highlightTri)
            {
              if (bNormalFill)
                bSkipBeginPass = true;
            }

            if (bUseEffect)
            {
              // Begin is paired with End after the highlight passes, and BeginPass(0) with the
              // EndPass below it. Both pairs depend on bUseEffect.
              m_rd.GC.Begin();
              if (!bSkipBeginPass)
              {
                m_rd.GC.BeginPass(0);
              }
            }

            Render_IntensitySeriesSurface(currentSeries, iPickCode, iGridSeriesPass, bNormalFill);

            if (bUseEffect && !bSkipBeginPass)
            {
              m_rd.GC.EndPass();
            }

            if (highlightTri)
            {
              // Highlight pass index: 1 normally, and for the pixel path 2 with a Gradient palette
              // or 3 with any other palette type.
              int highlightTechnique = 1;

              if (bNormalFill)
              {
                if (currentSeries.m_palette.m_type == PaletteType.Gradient)
                {
                  highlightTechnique = 2;
                }
                else
                {
                  highlightTechnique = 3;
                }
              }

              if (currentSeries.m_mouseHighlight == MouseOverHighlight.Blink)
              {  // Blinking highlight.
                // Blink mode increments OM on every render that draws this highlight, then draws
                // the surface again blended at 0.5 with ZL.
                OM++;

                if (bUseEffect)
                {
                  m_rd.GC.SetValue(global::A.TI.B(22453), new SharpDX.Color4(ZL));
                  m_rd.GC.SetValue(global::A.TI.B(22478), 0.5f);
                  m_rd.GC.CommitChanges();

                  m_rd.GC.BeginPass(highlightTechnique);
                }

                Render_IntensitySeriesSurface(currentSeries, iPickCode, iGridSeriesPass, bNormalFill);

                if (bUseEffect)
                {
                  m_rd.GC.EndPass();
                }
              }
              else if (currentSeries.m_mouseHighlight == MouseOverHighlight.Simple)
              { // Simple highlight.
                // Simple mode draws the surface again, blended at 0.5 with
                // DefaultColors.SimpleHighlightGradient.
                if (bUseEffect)
                {
                  m_rd.GC.SetValue(global::A.TI.B(22453), new SharpDX.Color4(DefaultColors.SimpleHighlightGradient));
                  m_rd.GC.SetValue(global::A.TI.B(22478), 0.5f);
                  m_rd.GC.CommitChanges();

                  m_rd.GC.BeginPass(highlightTechnique);
                }

                Render_IntensitySeriesSurface(currentSeries, iPickCode, iGridSeriesPass, bNormalFill);

                if (bUseEffect)
                {
                  m_rd.GC.EndPass();
                }
              }
            }

            if (bUseEffect)
            {
              m_rd.GC.End();
            }

            m_rd.FF(false);
          }
        }

        // Plain and source-point-colored wireframes draw ZFB for pick code 0 and AGB for pick code
        // 1 directly. The paletted types go through the effect with the series palette when one
        // exists.
        if (currentSeries.m_wireframeType == SurfaceWireframeType.Wireframe || currentSeries.m_wireframeType == SurfaceWireframeType.Dots)
        {
          if (iPickCode == 0 && currentSeries.ZFB != null)
          {
            m_rd.YH(currentSeries.ZFB);
          }
          if (iPickCode == 1 && currentSeries.AGB != null)
          {
            m_rd.YH(currentSeries.AGB);
          }
        }
        else if (currentSeries.m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || currentSeries.m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
        {
          if (iPickCode == 0 && currentSeries.ZFB != null)
          {
            m_rd.YH(currentSeries.ZFB);
          }
          if (iPickCode == 1 && currentSeries.AGB != null)
          {
            m_rd.YH(currentSeries.AGB);
          }
        }
        else if (currentSeries.m_wireframeType == SurfaceWireframeType.WireframePaletted || currentSeries.m_wireframeType == SurfaceWireframeType.DotsPaletted)
        {
          if (m_rd.GC != null)
          {
            m_rd.GC.Technique = global::A.TI.B(22313);
            // The wireframe shader value is BF.N for a Uniform palette and BF.Q for any other
            // palette type. It is written before ValueRangePlateSet, which commits it together
            // with the palette.
            if (currentSeries.m_palette.m_type == PaletteType.Uniform)
            {
              m_rd.GC.SetValue(global::A.TI.B(19137), (int)BF.N);
            }
            else
            {
              m_rd.GC.SetValue(global::A.TI.B(19137), (int)BF.Q);
            }
            ValueRangePlateSet(currentSeries);
            m_rd.GC.Begin();
            m_rd.GC.BeginPass(0);
            if (iPickCode == 0 && currentSeries.ZFB != null)
            {
              m_rd.YH(currentSeries.ZFB);
            }
            if (iPickCode == 1 && currentSeries.AGB != null)
            {
              m_rd.YH(currentSeries.AGB);
            }
            m_rd.GC.EndPass();
            m_rd.GC.End();
          }
          else
          {
            if (iPickCode == 0 && currentSeries.ZFB != null)
            {
              m_rd.YH(currentSeries.ZFB);
            }
            if (iPickCode == 1 && currentSeries.AGB != null)
            {
              m_rd.YH(currentSeries.AGB);
            }
          }
        }

        // Contour lines come from BGB for pick code 0 and CGB for pick code 1. FF is true only for
        // Normal antialiasing and is reset to false afterwards.
        if (iPickCode == 0)
        {
          if (currentSeries.BGB != null)
          {
            m_rd.FF(currentSeries.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);
            foreach (global::A.U vertArray in currentSeries.BGB)
            {
              m_rd.YH(vertArray);
            }
            m_rd.FF(false);
          }
        }
        else
        {
          if (currentSeries.CGB != null)
          {
            m_rd.FF(currentSeries.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);
            foreach (global::A.U vertArray in currentSeries.CGB)
            {
              m_rd.YH(vertArray);
            }
            m_rd.FF(false);
          }
        }

        // DGB for pick code 0 and EGB for pick code 1 are drawn with FF set to true.
        if (iPickCode == 0)
        {
          if (currentSeries.DGB != null)
          {
            m_rd.FF(true);
            m_rd.YH(currentSeries.DGB);
            m_rd.FF(false);
          }
        }
        else // iPickCode == 1
        {
          if (currentSeries.EGB != null)
          {
            m_rd.FF(true);
            m_rd.YH(currentSeries.EGB);
            m_rd.FF(false);
          }
        }

        // The stencil test is turned off after each series, so later drawing is not clipped by
        // this series' mask.
        m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
      }

      // Restores counter-clockwise culling once all series are done. Series skipped by continue
      // still get this restore.
      m_rd.SD.SetRenderState<SharpDX.Direct3D9.Cull>(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
    }

    /// <summary>
    /// Draws one surface pass from the buffer set chosen by iPickCode: VFB, XFB, FGB, HGB, JGB and
    /// WGB for 0, and their counterparts WFB, YFB, GGB, IGB, KGB and XGB for 1. iOuter 0 is the
    /// base pass and 1 the cross-triangulation pass. In the base pass with highq, only grid series
    /// draw anything. Otherwise static data goes to NJ when present, else the plain buffer goes to
    /// YH.
    /// </summary>
    private void Render_IntensitySeriesSurface(Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase currentSeries, int iPickCode, int iOuter, bool highq)
    {
      if (iPickCode == 0)
      {
        if (iOuter == 0)
        {
          if (highq)
          {
            if (currentSeries is IntensityGridSeries)
            {
              IntensityGridSeries gridSeries = (IntensityGridSeries)currentSeries;
              SharpDX.Direct3D9.TextureAddress addressU = SharpDX.Direct3D9.TextureAddress.Wrap;
              SharpDX.Direct3D9.TextureAddress addressV = SharpDX.Direct3D9.TextureAddress.Wrap;
              int iBorderColor = 0;

              // Previous addressing and border color are read back only when TD is true; otherwise
              // Wrap and 0 are restored afterwards.
              if (m_rd.TD)
              {
                addressU = (SharpDX.Direct3D9.TextureAddress)m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU);
                addressV = (SharpDX.Direct3D9.TextureAddress)m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV);
                iBorderColor = m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor);
              }

              // Border addressing with border color 0 is set for sampler 0 during this one draw,
              // so samples outside the texture get the border color instead of wrapping.
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, SharpDX.Direct3D9.TextureAddress.Border);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, SharpDX.Direct3D9.TextureAddress.Border);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor, 0);

              m_rd.YH(gridSeries.WGB);

              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, addressU);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, addressV);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor, iBorderColor);
            }
          }
          else
          {
            if (currentSeries.FGB != null)
            {
              m_rd.NJ(currentSeries.FGB, currentSeries.HGB, currentSeries.m_staticSurfaceDrawDataType, currentSeries.MDB);
            }
            else
            {
              m_rd.YH(currentSeries.VFB);
            }
          }
        }
        else // iOuter == 1
        {
          // The second pass reuses FGB with JGB when JGB exists; otherwise XFB is drawn.
          if (currentSeries.JGB != null)
          {
            m_rd.NJ(currentSeries.FGB, currentSeries.JGB, currentSeries.m_staticSurfaceDrawDataType, currentSeries.MDB);
          }
          else
          {
            m_rd.YH(currentSeries.XFB);
          }
        }
      }
      else if (iPickCode == 1)
      {
        if (iOuter == 0)
        {
          if (highq)
          {
            if (currentSeries is IntensityGridSeries)
            {
              IntensityGridSeries gridSeries = (IntensityGridSeries)currentSeries;
              SharpDX.Direct3D9.TextureAddress addressU = SharpDX.Direct3D9.TextureAddress.Wrap;
              SharpDX.Direct3D9.TextureAddress addressV = SharpDX.Direct3D9.TextureAddress.Wrap;
              int iBorderColor = 0;

              if (m_rd.TD)
              {
                addressU = (SharpDX.Direct3D9.TextureAddress)m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU);
                addressV = (SharpDX.Direct3D9.TextureAddress)m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV);
                iBorderColor = m_rd.SD.GetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor);
              }

              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, SharpDX.Direct3D9.TextureAddress.Border);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, SharpDX.Direct3D9.TextureAddress.Border);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor, 0);

              m_rd.YH(gridSeries.XGB);

              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressU, addressU);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.AddressV, addressV);
              m_rd.SD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.BorderColor, iBorderColor);
            }
          }
          else
          {
            if (currentSeries.GGB != null)
            {
              m_rd.NJ(currentSeries.GGB, currentSeries.IGB, currentSeries.m_staticSurfaceDrawDataType, currentSeries.MDB);
            }
            else
            {
              m_rd.YH(currentSeries.WFB);
            }
          }
        }
        else
        {
          // Mirrors the pick-code 0 second pass: GGB is used with KGB, with YFB as the fallback.
          if (currentSeries.KGB != null)
          {
            m_rd.NJ(currentSeries.GGB, currentSeries.KGB, currentSeries.m_staticSurfaceDrawDataType, currentSeries.MDB);
          }
          else
          {
            m_rd.YH(currentSeries.YFB);
          }
        }
      }
    }

    #region Render Lines

    /// <summary>
    /// Returns true at the first visible event marker and false for an empty list or one with none
    /// visible.
    /// </summary>
    private bool HasVisibleEventMarkers(Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase pointLineSeries)
    {
      int iCount = pointLineSeries.m_listSeriesEventMarkers.Count;
      for (int i = 0; i < iCount; i++)
      {
        if (pointLineSeries.m_listSeriesEventMarkers[i].m_bVisible)
        {
          return true;
        }
      }
      return false;
    }
    #endregion
  }
}
