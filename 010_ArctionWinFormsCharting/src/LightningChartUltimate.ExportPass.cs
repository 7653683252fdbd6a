/*
 * Draws one XY-view pass through the layouter that SZC receives. SZC lays out margins, axis sizes
 * and the graph area, then for every X axis draws fills, grids, series layers, annotations and
 * labels; a sweeping axis near its maximum is split into a part before the sweep gap and a part
 * after it. SZC installs a new A.FL as GN and replaces ak with the layouter's value, so WZC must
 * run once at the end to clear GN and restore ak; the finally block ensures this. TZC turns an
 * axis's interval list into one UZC call per interval. UZC draws a single range and restores the
 * shared margin fields GM, IM and au afterwards.
 */
namespace Arction.WinForms.Charting
{
  using Arction.WinForms.Charting.SeriesXY;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using Arction.RenderingDefinitions;
  using BatchTextDrawItem = Arction.RenderingDefinitions.BatchTextDrawItem;


  /// <summary>
  /// Chart control.
  /// </summary>
  public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE
  {
    #region Axes drawing and measuring

    /// <summary>
    /// Returns without drawing when there is no XY view, or when the view has no X axis or no Y
    /// axis; YEC(this) runs before the axis check.
    /// </summary>
    void SZC(A.AL layouter)
    {
      if (m_viewXY == null)
        return;

      m_viewXY.YEC(this);

      if (m_viewXY.m_listXAxes == null || (m_viewXY.m_listXAxes.Count < 1) || m_viewXY.m_listYAxes == null || (m_viewXY.m_listYAxes.Count < 1))
        return;

      ChartUpdateTypes chartUpdateTypes;
      // JOC supplies the update types, and they are copied to the render options only when those
      // options exist.
      JOC(out chartUpdateTypes);

      if (m_renderOptions != null)
        m_renderOptions.UpdateType = chartUpdateTypes;

      PLC();

      // Saved before GN and ak are replaced, so WZC can put ak back whether the pass finishes,
      // returns early or throws.
      A.ZK originalRenderEngine = ak;

      try
      {
        // From here on GN is non-null, and the finally block tears it down unless WZC has already
        // done so.
        GN = new A.FL(layouter, this);
        LLC(GN);

        ak = layouter.A;

        //Recalculate autolabels
        if (m_viewXY.m_autoLabelLocator != null)
        {
          // Auto labels are marked for recalculation on every pass, not only after a change.
          m_viewXY.m_autoLabelLocator.m_bRecalculate = true;
        }

        GN.Q = false;

        GDIRectFEmpty = RectangleF.Empty;
        // ZZC sets OCB to -1 on every visible axis title, so those values are computed again
        // during this pass.
        ZZC();

        if (m_title != null && m_title.m_bVisible && !m_title.CP)
        {
          // A negative OCB marks a title whose value has not yet been computed with QLE; a
          // non-negative value is kept as it is.
          if (m_title.OCB < 0)
          {
            m_title.OCB = Axes.AxisX.QLE(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, BG);
          }
        }

        // The configured margins go both into the working margin fields and into locals. TZC and
        // UZC later overwrite the working fields per interval, so RUC gets the untouched local
        // copies.
        int leftMargin = m_viewXY.m_iMarginLeft = m_viewXY.m_margins.Left;
        int rightMargin = m_viewXY.m_iMarginRight = m_viewXY.m_margins.Right;
        int topMargin = m_viewXY.m_iMarginTop = m_viewXY.m_margins.Top;
        int bottomMargin = m_viewXY.m_iMarginBottom = m_viewXY.m_margins.Bottom;

        //Update axis sizes
        m_viewXY.WND(au - GM - IM, BG);
        // The width passed is au - GM - IM; for example, au 800, GM 60 and IM 20 give 720.
        m_viewXY.XND(au - GM - IM, BG);

        AK.MB(m_viewXY, BG, au, at, 5, FF);

        //update grid segments
        m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();
        // TND returns a negative value when every Y axis segment is valid; otherwise it returns
        // the offending index, which is appended to the message of the thrown ChartException.
        int iErrorSegment = m_viewXY.TND();
        if (iErrorSegment >= 0)
        {
          String strSource = A.HM.C(23648) + iErrorSegment.ToString();
          throw new ChartException(this, MessageType.InvalidSegmentForYAxis, strSource, false);
        }

        // Without an axis layout object, Y axes are laid out as Layered.
        YAxesLayout layout = YAxesLayout.Layered;
        if (m_viewXY.m_axisLayout != null)
          layout = m_viewXY.m_axisLayout.m_YAxesLayout;

        m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();

        RUC(TM, ZM, leftMargin, rightMargin, topMargin, bottomMargin, layout);

        ac = true;

        //In case of mixed mode renderer, apply transformation now.
        if (ak == A.ZK.C)
        {
          // When ak equals A.ZK.C, GN.C and GN.F are offset by MD. Every other value gets a
          // cleared render target and reset transforms instead.
          if (GN.C != null)
            GN.C.TranslateTransform(MD.X, MD.Y);
          if (GN.F != null)
            GN.F.Q(MD.X, MD.Y);
        }
        else
        {
          GN.YB(GDIRectFEmpty);
          GN.UB(m_iColorRenderDeviceClear);

          if (GN.C != null)
            GN.C.ResetTransform();
          if (GN.F != null)
            GN.F.O();

        }
        // Each Y axis gets PAC cleared and NVB set to -1 before the axes are sized again for the
        // new layout.
        if (m_viewXY.m_listYAxes != null)
        {
          foreach (Axes.AxisY yAx in m_viewXY.m_listYAxes)
          {
            yAx.PAC = false;
            yAx.NVB = -1;
          }
        }
        // XND runs a second time because RUC has changed the layout since the first call.
        m_viewXY.XND(au - GM - IM, BG);
        m_viewXY.VND();

        m_viewXY.ZT = m_viewXY.AHD().RC();

        // The previous IN is disposed before a new one is built for the graph rectangle ZT.
        if (IN != null)
          IN.Dispose();
        IN = GN.VB(m_viewXY.ZT, 0, Color.White, Color.White, 0);

        // A graph area with no width or no height ends the pass here. The GJC message is raised
        // only when automatic margin adjustment is off, and the finally block still runs WZC.
        if (m_viewXY.ZT.Width <= 0 || m_viewXY.ZT.Height <= 0)
        {
          if (_featureNumbers[1] > 0)
            ECD();
          if (!m_viewXY.m_axisLayout.m_bAutoAdjustMargins)
            GJC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, A.HM.C(29120), "", false, null);

          QUC();
          return;
        }

        //update grid segments
        m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();

        m_viewXY.m_iPreviousTimerRoundYAxisCount = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.Count : 0;
        m_viewXY.m_iPreviousTimerRoundXAxisCount = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0;
        m_viewXY.AU = new Rectangle(m_viewXY.ZT.X, m_viewXY.ZT.Y, m_viewXY.ZT.Width, m_viewXY.ZT.Height);

        // When both _featureNumbers[1] and [2] are zero or less, the pass is aborted through WZC
        // with aborted set to true. Since that sets GN to null, the finally block skips a second
        // teardown.
        byte[] featureNumbers = _featureNumbers;

        BCD();
        if (featureNumbers[1] <= 0 && featureNumbers[2] <= 0)
        {
          WZC(originalRenderEngine, true);
          QUC();
          return;
        }

        ACD();

        // Kept so that, for ak equal to A.ZK.C, ZT can be restored and the border drawn again
        // after the axes.
        Rectangle originalRect = m_viewXY.ZT;

        if (SB.m_tbMarginBorder.NFC())
        {
          ZBD(); // draw border
        }

        // AU is inset by one pixel on every side, while ZT only shifts by one pixel and shrinks by
        // one. For example, ZT (50,20,700,400) gives AU (51,21,698,398) and ZT (51,21,699,399).
        m_viewXY.AU = new Rectangle(m_viewXY.ZT.X + 1, m_viewXY.ZT.Y + 1, m_viewXY.ZT.Width - 2, m_viewXY.ZT.Height - 2);
        m_viewXY.ZT = new Rectangle(m_viewXY.ZT.X + 1, m_viewXY.ZT.Y + 1, m_viewXY.ZT.Width - 1, m_viewXY.ZT.Height - 1);
        GN.YB(m_viewXY.AU);

        Matrix savedTransform = null;

        // The transform is read from GN.F when FN.A is A.ZK.J and from GN.C otherwise; it is
        // written back the same way after the map layers.
        if (FN.A == A.ZK.J)
          savedTransform = GN.F.XC;
        else
          savedTransform = GN.C.Transform;

        // A true result from BVC ends the pass; the finally block then runs WZC.
        if (BVC())
        {
          QUC();
          return;
        }

        // The graph counts as visible only when at least one X axis, after WLE, has a non-empty
        // RYB.A interval list.
        bool graphVisible = false;
        if (m_viewXY.m_listXAxes != null)
          foreach (Axes.AxisX xAxis in m_viewXY.m_listXAxes)
          {
            xAxis.WLE(au, at, GM, HM, IM, JM);
            if (xAxis.RYB.A != null && 0 < xAxis.RYB.A.Count)
              graphVisible = true;
          }
        else
          graphVisible = false;

        if (!graphVisible)
        {
          QUC();
          return;
        }

        //Draw background layer (fills)
        //---
        bool renderIntensitySeriesOnlyOnce = true;
        // Map drawing order: tiles with aboveVectorMap false, then intensity series, then tiles
        // above the vector map, then BAD. A non-negative m_iRenderIntensitySeriesBeforeLayerIndex
        // sends intensity drawing to IAD and makes GAD run per X axis later.
        if (m_viewXY.m_map != null && _featureNumbers[2] > 0)
        {
          KVC();
          ML = true;
          LVC();
          AAD(false);

          if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
          {
            CAD();
          }
          else
          {
            renderIntensitySeriesOnlyOnce = false;
            IAD(true);
          }

          AAD(true);
          BAD();
          ML = true;
        }

        if (FN.A == A.ZK.J)
          GN.F.XC = savedTransform;
        else
          GN.C.Transform = savedTransform;

        GN.YB(m_viewXY.AU);

        if (m_viewXY.m_listXAxes != null)
          foreach (Axes.AxisX xAxis in m_viewXY.m_listXAxes)
          {
            // Static trigger grids are drawn here only when the major grid is visible; the minor
            // grid, when visible and behind, is drawn before the major grid.
            if (xAxis.m_enumScrollMode == XAxisScrollMode.Triggering)
            {
              if (xAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
              {
                if (xAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible)
                {
                  if (xAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                    YBD(xAxis);
                }
                if (xAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                  XBD(xAxis);
              }
            }

            if (!renderIntensitySeriesOnlyOnce && _featureNumbers[2] > 0)
            {
              GAD(xAxis);
            }
          }

        // One sweeping axis is enough to clear noSweeps. VZC then skips all axes, and UZC calls
        // HBD for each range instead.
        bool noSweeps = true;
        int count = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0;
        for (int i = 0; i < count; i++)
          if (m_viewXY.m_listXAxes[i].m_enumScrollMode == XAxisScrollMode.Sweeping)
            noSweeps = false;

        //Draw X axes' back grids
        if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.BackOfSeries)
        {
          //x axis
          if (noSweeps)
            VZC(count);

          RBD(false, true);
        }

        if (m_viewXY.m_listBands != null)
          foreach (Band band in m_viewXY.m_listBands)
          {
            // ADB is set on every band and constant line before the per-axis loop begins.
            band.ADB = true;
          }

        if (m_viewXY.m_listConstantLineSeries != null)
          foreach (ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
          {
            constantLine.ADB = true;
          }

        XQC();
        SortAnnotationsBehindAxes();

        av = at;
        aw = au;
        az = GM;
        ba = IM;

        for (int i = 0; i < count; i++)
        {
          Axes.AxisX xax = m_viewXY.m_listXAxes[i];
          if (xax != null)
          {
            xax.YEC(m_viewXY);
          }

          if (xax.m_enumScrollMode == XAxisScrollMode.Sweeping)
          {
            //Sweeps are first drawn in 2 parts.
            //
            //The first part is like normal axis, from any value to the maximum possible value without any gaps.
            //The second part is from minimum possible value of the axis to the first value that is greater or equal to
            //the last value of the first part.

            //Normally first part if enough and the second part must not be drawn.
            //When the axis scroll position gets closer to its maximum, the first part must be clamped from right and the
            //second part will be drawn during the sweeping gap.

            int drawingMode = 1;

            // Worked example: minimum 0, maximum 100 and gap 10% give gap 10. A scroll position of
            // 95 exceeds 90, so drawingMode becomes 2.
            double range = xax.m_dMaximum - xax.m_dMinimum;
            double gap = xax.m_dSweepingGapPercents * range / 100.0;

            if (xax.m_dScrollPos > xax.m_dMaximum - gap)
              drawingMode = 2;

            //Part 1 - NO GAP

            if (drawingMode == 1)
            {
              // Part one uses the full AU rectangle, grown by one pixel on every side when MFC is
              // true.
              xax.MYB = m_viewXY.AU;
              if (m_viewXY.m_tbMarginBorder.MFC())
              {
                xax.MYB.X -= 1;
                xax.MYB.Y -= 1;

                xax.MYB.Width += 2;
                xax.MYB.Height += 2;
              }

              //Update segment bouds (layered, stacked)
              {
                // With a valid grid segment index, the bounds keep the axis's horizontal span but
                // take the segment's top and bottom. Any other index uses MYB unchanged.
                int segIndex = xax.m_iGridSegmentIndex;
                if (segIndex >= 0 && segIndex < m_viewXY.WT.SegmentCount)
                {
                  RectangleF segBounds = new RectangleF(xax.MYB.Left, m_viewXY.WT.SegmentTops[segIndex],
                      xax.MYB.Width, m_viewXY.WT.SegmentBottoms[segIndex] - m_viewXY.WT.SegmentTops[segIndex]);
                  GN.YB(segBounds);
                }
                else
                {
                  GN.YB(xax.MYB);
                }
              }

              TZC(0, drawingMode, renderIntensitySeriesOnlyOnce, noSweeps, i, xax, xax.RYB.A);
            }

            //Part 2 - WITH GAP
            else
            {
              // With the worked numbers (scroll 95, range 100, gap 10), min2 is 5. Part one then
              // runs from the coordinate of 5 to the right plot edge, or from the left edge to
              // that coordinate when reversed.
              double min2 = xax.m_dScrollPos - range + gap;
              xax.MYB.X = MathRoutines.RoundToInt(xax.ValueToCoord(min2, true));
              xax.MYB.Y = m_viewXY.AU.Y;
              xax.MYB.Height = m_viewXY.AU.Height;
              xax.MYB.Width = au - m_viewXY.m_iMarginRight - xax.MYB.X - 1;

              if (xax.m_bReversed)
              {
                int left = m_viewXY.AU.X;
                xax.MYB.X = left;
                xax.MYB.Width = MathRoutines.RoundToInt(xax.ValueToCoord(min2, true)) - left - 1;
              }
              else
              {
                xax.MYB.X = MathRoutines.RoundToInt(xax.ValueToCoord(min2, true));
                xax.MYB.Width = au - m_viewXY.m_iMarginRight - xax.MYB.X - 1;
              }

              xax.MYB.Y = m_viewXY.AU.Y;
              xax.MYB.Height = m_viewXY.AU.Height;
              if (m_viewXY.m_tbMarginBorder.MFC())
              {
                xax.MYB.Y -= 1;
                xax.MYB.Height += 2;
                xax.MYB.Width += 1;
              }

              Rectangle graphArea = m_viewXY.AU;
              // Gap width in pixels; for example, au 800, margins 60 and 20, and 10% give 72.
              int gapwidth = MathRoutines.RoundToInt((au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * xax.m_dSweepingGapPercents / 100.0);
              if (xax.m_bReversed)
              {
                int sweepEnd = MathRoutines.RoundToInt(xax.XMD(xax.m_dScrollPos - range, false));
                xax.NYB.X = sweepEnd;
                if (sweepEnd - gapwidth < graphArea.Left)
                {
                  xax.NYB.Width = graphArea.Right - graphArea.Left - gapwidth;
                }
                else
                {
                  xax.NYB.Width = graphArea.Right - sweepEnd;
                }
              }
              else
              {
                // NYB starts at the graph's left edge and ends at sweepEnd. For example, with a
                // right edge of 780, sweepEnd 750 and a gap of 72, the 42-pixel overflow moves the
                // start right by 42.
                int sweepEnd = MathRoutines.RoundToInt(xax.XMD(xax.m_dScrollPos - range, false));
                xax.NYB.X = graphArea.X;
                if (sweepEnd + gapwidth > au - m_viewXY.m_iMarginRight)
                  xax.NYB.X += sweepEnd + gapwidth - (au - m_viewXY.m_iMarginRight);
                xax.NYB.Width = sweepEnd - xax.NYB.X;
              }
              xax.NYB.Y = graphArea.Y;
              xax.NYB.Height = graphArea.Height;
              if (m_viewXY.m_tbMarginBorder.MFC())
              {
                xax.NYB.X -= 1;
                xax.NYB.Y -= 1;
                xax.NYB.Height += 2;
                xax.NYB.Width += 1;
              }

              {
                // Part one is drawn only when its width is positive. Afterwards MYB is stretched
                // to full height at and out to au.
                if (xax.MYB.Width > 0)
                {
                  {
                    //Update segment bouds (layered, stacked)
                    int segIndex = xax.m_iGridSegmentIndex;
                    if (segIndex >= 0 && segIndex < m_viewXY.WT.SegmentCount)
                    {
                      RectangleF segBounds = new RectangleF(xax.MYB.Left, m_viewXY.WT.SegmentTops[segIndex],
                                                                  xax.MYB.Width, m_viewXY.WT.SegmentBottoms[segIndex] - m_viewXY.WT.SegmentTops[segIndex]);
                      GN.YB(segBounds);
                    }
                    else
                    {
                      GN.YB(xax.MYB);
                    }

                  }



                  xax.OYB = 0;
                  TZC(0, drawingMode, renderIntensitySeriesOnlyOnce, noSweeps, i, xax, xax.RYB.A);

                  xax.MYB.Y = 0;
                  xax.MYB.Height = at;
                  if (xax.m_bReversed)
                    xax.MYB.Width = au - xax.MYB.Right;
                  else
                    xax.MYB.Width = au - xax.MYB.X;
                  GN.YB(Rectangle.Empty);
                }

                // Part two uses the RYB.C intervals with part index 1. Afterwards NYB is given
                // full height at.
                if (xax.NYB.Width > 0)
                {
                  {
                    //Update segment bouds (layered, stacked)
                    int segIndex = xax.m_iGridSegmentIndex;
                    if (segIndex >= 0 && segIndex < m_viewXY.WT.SegmentCount)
                    {
                      RectangleF segBounds = new RectangleF(xax.NYB.Left, m_viewXY.WT.SegmentTops[segIndex],
                          xax.NYB.Width, m_viewXY.WT.SegmentBottoms[segIndex] - m_viewXY.WT.SegmentTops[segIndex]);
                      GN.YB(segBounds);
                    }
                    else
                    {
                      GN.YB(xax.NYB);
                    }

                  }

                  TZC(1, drawingMode, renderIntensitySeriesOnlyOnce, noSweeps, i, xax, xax.RYB.C);

                  xax.NYB.Height = at;
                  GN.YB(Rectangle.Empty);
                }
              }
            }
          }
          else
          {
            // A non-sweeping axis takes its bounds from VUC and is drawn in one part with
            // drawingMode 1.
            xax.MYB = VUC(xax);

            //Update segment bouds (layered, stacked)
            int segIndex = xax.m_iGridSegmentIndex;
            if (segIndex >= 0 && segIndex < m_viewXY.WT.SegmentCount)
            {
              RectangleF segBounds = new RectangleF(xax.MYB.Left, m_viewXY.WT.SegmentTops[segIndex],
                  xax.MYB.Width, m_viewXY.WT.SegmentBottoms[segIndex] - m_viewXY.WT.SegmentTops[segIndex]);
              GN.YB(segBounds);
            }
            else
            {
              GN.YB(xax.MYB);
            }

            if (xax.RYB.A != null && 0 < xax.RYB.A.Count)
            {
              // GM, IM and both working margins are saved before SFC and RFC run, and restored
              // after TZC. That returns them to their values from before SFC and RFC, which TZC's
              // own save does not do.
              int _GM = GM;
              int _IM = IM;
              int _ML = m_viewXY.m_iMarginLeft;
              int _MR = m_viewXY.m_iMarginRight;

              SFC();
              RFC();

              TZC(0, 1, renderIntensitySeriesOnlyOnce, noSweeps, i, xax, xax.RYB.A);

              GM = _GM;
              IM = _IM;
              m_viewXY.m_iMarginLeft = _ML;
              m_viewXY.m_iMarginRight = _MR;
            }
            else
            {
              xax.OYB = 0;
              // An axis with no intervals is drawn over its whole minimum-to-maximum range, with
              // intervalIndex -1.
              UZC(0, 1, renderIntensitySeriesOnlyOnce, noSweeps, i,
                xax.m_dMinimum, xax.m_dMaximum, xax.m_dMinimum,
                xax.MYB, xax, -1);
            }
          }

        } // for

        //Draw X axes' front grids
        if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
        {
          //x axis
          if (noSweeps)
            VZC(count);

          RBD(false, true);
        }

        MAD();
        RBD(true, false);

        // When BN is set, HNE runs on the first ZM entries of XM and BN is cleared, so this
        // happens once per setting of BN.
        if (BN)
        {
          BN = false;
          for (int i = 0; i < ZM; i++)
          {
            XM[i].HNE();
          }
        }


        GN.XB();
        //In case of mixed mode rendering, restore transformation
        if (ak == A.ZK.C)
        {
          // For ak equal to A.ZK.C, ZT gets back the rectangle from before the one-pixel inset, so
          // the border is drawn around the original area.
          m_viewXY.ZT = originalRect;

          if (SB.m_tbMarginBorder.NFC())
          {
            ZBD(); // draw border
          }
        }

        GN.YB(GDIRectFEmpty);
        if (featureNumbers[1] > 0)
        {
          LAD();
          JAD();
        }
        // Visible annotations not rendered behind axes are drawn over their own axis's range, or
        // over the first X axis's range when DP is null, and are then added to UL.
        if (m_viewXY.m_listAnnotations != null)
        {
          foreach (Annotations.AnnotationXY anno in m_viewXY.m_listAnnotations)
          {
            if (anno.m_bVisible && !anno.m_bRenderBehindAxes)
            {
              if (anno.DP != null)
              {
                EBD(anno.DP.m_dMinimum, anno.DP.m_dMaximum, 0, 1, Rectangle.Empty, anno, null);
              }
              else
              {
                EBD(m_viewXY.m_listXAxes[0].m_dMinimum, m_viewXY.m_listXAxes[0].m_dMaximum, 0, 1, Rectangle.Empty, anno, null);
              }
              UL.Add(anno);
            }
          }
        }

        if (m_viewXY.m_listPolygonSeries != null)
        {
          foreach (PolygonSeries s in m_viewXY.m_listPolygonSeries)
            s.QEC(false);
        }

        // AK.MB runs again with the same arguments as during layout, before ECD and KAD.
        if (featureNumbers[1] > 0)
        {
          AK.MB(m_viewXY, BG, au, at, 5, FF);
          ECD();
          KAD(m_viewXY);
        }

        if (DJ.Status == 1)
        {
          if (YF)
            DOC();
          else if (DJ.IsAcademic)
          {
            COC();
          }
        }
        else if (DJ.Status == 2)
        {
          AOC();
        }
      }
      finally
      {
        // The pass that stopped for want of features has torn down already (GN is null).
        if (GN != null)
          WZC(originalRenderEngine, false);
      }
    }

    /// <summary>
    /// For each interval, GM and the left margin become interval.J.Left, and IM and the right
    /// margin become au - interval.J.Right. Downstream drawing therefore treats the interval as the
    /// plot; for example, au 800 and J from 100 to 400 give GM 100 and IM 400.
    /// </summary>
    void TZC(int part, int drawingMode,
      bool drawLayers, bool noSweeps, int axisIndex,
      Axes.AxisX xAxis,
      List<A.FE> intervals)
    {
      if (intervals != null && 0 < intervals.Count)
      {
        int _GM = GM;
        int _IM = IM;
        int _ML = m_viewXY.m_iMarginLeft;
        int _MR = m_viewXY.m_iMarginRight;

        RFC();
        SFC();

        m_viewXY.VND();

        // OYB (part 0) or PYB (part 1) holds the current interval index. Each call's bounds take
        // the interval's horizontal span and MYB's vertical span.
        for (int i = 0; i < intervals.Count; i++)
        {
          A.FE interval = intervals[i];

          GM = m_viewXY.m_iMarginLeft = (int)interval.J.Left;
          IM = m_viewXY.m_iMarginRight = (int)(au - interval.J.Right);

          //Update segment bounds (triggeringscrolling)
          if (part == 0)
            xAxis.OYB = i;
          else
            xAxis.PYB = i;

          UZC(part, drawingMode, drawLayers, noSweeps, axisIndex,
            interval.A, interval.C, interval.A,
            new Rectangle((int)interval.J.X, xAxis.MYB.Y, (int)interval.J.Width, xAxis.MYB.Height), xAxis, i);
        }

        // Once all intervals are drawn, JPC(false) runs, and the margins saved after RFC and SFC
        // are restored.
        JPC(false);

        GM = _GM;
        IM = _IM;
        m_viewXY.m_iMarginLeft = _ML;
        m_viewXY.m_iMarginRight = _MR;
      }
      else
      {
        //Update segment bounds (layered, stacked)
        if (part == 0)
          xAxis.OYB = 0;
        else
          xAxis.PYB = 1;

        // With no intervals, the whole axis range is drawn in a single UZC call with intervalIndex
        // -1.
        UZC(part, drawingMode, drawLayers, noSweeps, axisIndex,
          xAxis.m_dMinimum, xAxis.m_dMaximum, xAxis.m_dMinimum,
          xAxis.MYB, xAxis, -1);
      }
    }
    /// <summary>
    /// Draws one axis range in a fixed order: first-pass annotations, the first group of axis
    /// items, series layers, the second group of items and labels, then second-pass annotations.
    /// The two feature groups run only when _featureNumbers[1] is positive.
    /// </summary>
    void UZC(int part, int drawingMode, bool drawLayers, bool noSweeps, int axisIndex, double minimum, double maximum, double startValue, Rectangle bounds, Axes.AxisX xAxis, int intervalIndex = -1)
    {
      A.FE xAxisInterval = null;

      int _au = au;
      int _GM = GM;
      int _IM = IM;

      //draw upper labels if x axis is aligned at center of y axis or no triggering
      bool drawUpperAxisLabels = xAxis.JLE(part);

      // UYB is taken from RYB.F for part 0 and from RYB.H for part 1.
      if (part == 0)
      {
        xAxis.UYB = xAxis.RYB.F;
      }
      else
      {
        xAxis.UYB = xAxis.RYB.H;
      }

      // A non-negative intervalIndex selects from RYB.A for part 0 or RYB.C for part 1; otherwise
      // the interval stays null.
      if (0 <= intervalIndex)
      {
        if (part == 0)
          xAxisInterval = xAxis.RYB.A[intervalIndex];
        else
          xAxisInterval = xAxis.RYB.C[intervalIndex];
      }

      xAxis.VYB = xAxisInterval;

      if (!noSweeps)
      {
        HBD(xAxis, part, drawingMode, minimum, maximum, axisIndex, xAxisInterval);
      }

      GN.YB(bounds);
      {
        YZC(xAxis, minimum, maximum, part, drawingMode, bounds, true, xAxisInterval);
      }

      if (_featureNumbers[1] > 0)
      {
        GN.YB(bounds);
        {
          NAD(xAxis, minimum, maximum, true, part);
        }

        GN.YB(bounds);
        {
          LBD(xAxis, A.LB.A, minimum, maximum, part, bounds);
          DBD(xAxis, A.LB.A, minimum, maximum, part, bounds, intervalIndex);
        }

        CBD(xAxis, A.LB.A, bounds);

        // OBD runs twice, with true before the series layers and false after them, using the same
        // drawUpperAxisLabels value from JLE.
        OBD(xAxis, minimum, maximum, part, bounds, true, drawUpperAxisLabels);

        //We must check whether custom ticks for additional x axis are even allowed.
        if (part != 1 && drawingMode != 2)
          YAD(xAxis, bounds, xAxisInterval);
      }

      GN.YB(bounds);
      // drawLayers is true only when intensity series are drawn per axis. BDD and GAD are each
      // gated by their own feature entry.
      if (drawLayers)
      {
        if (_featureNumbers[1] > 0)
          BDD(xAxis, minimum, maximum, part, startValue, drawingMode, drawUpperAxisLabels);
        if (_featureNumbers[2] > 0)
          GAD(xAxis);

        if (part != 1 && drawingMode != 2)
          GN.YB(bounds);
      }

      if (_featureNumbers[1] > 0)
      {
        VAD(xAxis, minimum, maximum, part, startValue, drawingMode, false);
        RAD(xAxis, minimum, maximum, part, startValue, drawingMode, true);
        SAD(xAxis, minimum, maximum, part, startValue, drawingMode);
        RAD(xAxis, minimum, maximum, part, startValue, drawingMode, false);
        OBD(xAxis, minimum, maximum, part, bounds, false, drawUpperAxisLabels);
        CBD(xAxis, A.LB.C, bounds);

        // FA2 keeps the horizontal span of bounds but covers the full height at, for the items
        // drawn after it.
        Rectangle FA2 = new Rectangle(bounds.X, 0, bounds.Width, at);

        GN.YB(bounds);
        DBD(xAxis, A.LB.C, minimum, maximum, part, bounds, intervalIndex);
        LBD(xAxis, A.LB.C, minimum, maximum, part, bounds);
        foreach (BatchTextDrawItem item in m_viewXY.PT)
          NBD(bounds, item);

        GN.YB(FA2);
        OAD(xAxis, minimum, maximum, part);

        GN.YB(FA2);
        NAD(xAxis, minimum, maximum, false, part);
      }

      // The second annotation pass runs after GN.YB(Rectangle.Empty), so it is not limited to
      // bounds.
      GN.YB(Rectangle.Empty);
      YZC(xAxis, minimum, maximum, part, drawingMode, bounds, false, xAxisInterval);

      // au, GM and IM return to their values on entry, and the working margins are set from the
      // restored GM and IM rather than from their own earlier values.
      au = _au;
      GM = _GM;
      IM = _IM;

      m_viewXY.m_iMarginLeft = GM;
      m_viewXY.m_iMarginRight = IM;
    }

    /// <summary>
    /// For each of the first count X axes, HBD runs once per RYB.A interval (OYB holding its
    /// index), or once over the whole range when there are no intervals.
    /// </summary>
    void VZC(int count)
    {
      for (int i = 0; i < count; i++)
      {
        Axes.AxisX xAxis = m_viewXY.m_listXAxes[i];
        int segIndex = xAxis.m_iGridSegmentIndex;
        bool segChange = false;

        GN.YB(GDIRectFEmpty);

        // Segment bounds apply only for a valid segment index, and are cleared again after that
        // axis.
        if (segIndex >= 0 && segIndex < m_viewXY.WT.SegmentCount)
        {
          xAxis.MYB = VUC(xAxis);

          RectangleF segBounds = new RectangleF(xAxis.MYB.Left, m_viewXY.WT.SegmentTops[segIndex],
              xAxis.MYB.Width, m_viewXY.WT.SegmentBottoms[segIndex] - m_viewXY.WT.SegmentTops[segIndex]);
          GN.YB(segBounds);

          segChange = true;
        }

        if (xAxis.RYB.A != null && 0 < xAxis.RYB.A.Count)
        {
          for (int j = 0; j < xAxis.RYB.A.Count; j++)
          {
            xAxis.OYB = j;
            HBD(xAxis, 0, 1, xAxis.RYB.A[j].A, xAxis.RYB.A[j].C, i, xAxis.RYB.A[j]);
          }
        }
        else
        {
          xAxis.OYB = 0;
          HBD(xAxis, 0, 1,
            xAxis.m_dMinimum, xAxis.m_dMaximum, i, null);
        }

        if (segChange)
        {
          GN.YB(RectangleF.Empty);
        }
      }
    }
    /// <summary>
    /// GN must be non-null on entry. With aborted true, BOC reports a message first. GN.GB runs
    /// before GN is cleared and ak is restored, then the view and title values are reset.
    /// </summary>
    private void WZC(A.ZK renderEngine, bool aborted)
    {
      if (aborted)
        BOC(A.HM.C(29272));

      LLC(null);
      GN.GB();

      GN = null;
      ak = renderEngine;

      m_viewXY.SFC(false);

      PLC();
      ZZC();
    }

    /// <summary>
    /// Scales width and height by FF and GF when EF is set, truncating toward zero, and leaves X
    /// and Y unchanged. For example, 100 x 50 with FF 1.5 and GF 2 gives 150 x 100.
    /// </summary>
    RectangleF XZC(RectangleF rect)
    {
      RectangleF Result = rect;

      if (EF)
      {
        Result.Width = (int)(rect.Width * FF);
        Result.Height = (int)(rect.Height * GF);
      }
      return Result;
    }

    /// <summary>
    /// The first pass walks ZL and the second walks BM. Only annotations whose DP is this axis are
    /// drawn: each has its TDC cleared and refilled by EBD.
    /// </summary>
    void YZC(Axes.AxisX xAxis, double minimum, double maximum, int part, int drawingMode, Rectangle bounds, bool firstPass, A.FE interval)
    {
      System.Collections.Generic.List<BatchTextDrawItem> GIDIBatch = new System.Collections.Generic.List<BatchTextDrawItem>();

      if (firstPass)
      {
        foreach (Annotations.AnnotationXY anno in ZL)
        {
          if (anno.DP == xAxis)
          {
            anno.TDC.Clear();
            EBD(minimum, maximum, part, drawingMode, bounds, anno, interval);
            //draws all layer grouped annotations to this list
            if (anno.m_bLayerGrouping)
              GIDIBatch.AddRange(anno.TDC);
          }
        }
      }
      else
      {
        foreach (Annotations.AnnotationXY anno in BM)
        {
          if (anno.DP == xAxis)
          {
            anno.TDC.Clear();
            EBD(minimum, maximum, part, drawingMode, bounds, anno, interval);
            //draws all layer grouped annotations to this list
            if (anno.m_bLayerGrouping)
              GIDIBatch.AddRange(anno.TDC);
          }
        }
      }
      //passes the layer grouped annotations to renderengine-specific arcticle
      GN.WB(GIDIBatch);
    }

    /// <summary>
    /// Only visible axes have their title OCB reset to -1; hidden axes keep their last value.
    /// </summary>
    void ZZC()
    {
      if (m_viewXY != null)
      {
        if (m_viewXY.m_listXAxes != null)
          foreach (Axes.AxisX xAxis in m_viewXY.m_listXAxes)
          {
            if (xAxis.m_bVisible)
            {
              xAxis.m_title.OCB = -1;
            }
          }

        if (m_viewXY.m_listYAxes != null)
          foreach (Axes.AxisY yAxis in m_viewXY.m_listYAxes)
          {
            if (yAxis.m_bVisible)
            {
              yAxis.m_title.OCB = -1;
            }
          }
      }
    }

    #endregion

    #region MapLayers Rendering
    /// <summary>
    /// Draws the tile layers whose visibility is on and whose m_bAboveVectorMap matches the
    /// argument. SZC calls it with false before intensity series and with true after them.
    /// </summary>
    void AAD(bool aboveVectorMap)
    {
      if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null)
      {
        // The value from GN.XB and the current transform are saved, then restored after the
        // layers, so the XY drawing state that follows is unchanged.
        RectangleF savedClip = GN.XB();
        GN.YB(m_viewXY.AU);

        Matrix xyTransform;

        if (FN.A == A.ZK.J)
          xyTransform = GN.F.XC;
        else
          xyTransform = GN.C.Transform;

        // The transform is reset for every engine value except A.ZK.C.
        if (FN.A != A.ZK.C)
        {
          if (FN.A == A.ZK.J)
            GN.F.O();
          else
            GN.C.ResetTransform();
        }

        foreach (Maps.TileLayer mapLayer in m_viewXY.m_map.m_listTileLayers)
        {
          if (mapLayer.m_bVisible && mapLayer.m_bAboveVectorMap == aboveVectorMap)
          {
            mapLayer.TEC(false);
          }
        }

        if (FN.A == A.ZK.J)
          GN.F.XC = xyTransform;
        else
          GN.C.Transform = xyTransform;

        GN.YB(savedClip);
      }
    }

    #endregion
  }
}
