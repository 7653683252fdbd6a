/*
 * Draws the Y axes of the XY view, making one pass per axis in the order given by KAB and IAB. For
 * each visible axis it works out the horizontal position, the tick and label geometry, and the
 * tick values and formats. Depending on the drawAxes and drawGrid flags, it then fills grid
 * strips, strokes the minor and major grid lines, draws the axis bar and ticks, and lays out the
 * title, units and mini scale. Values computed along the way are written back onto the axis (WF,
 * YF, ZF, JM, RF, DG, PJ). Label, title and mini-scale texts go into three batch lists, which are
 * drawn together after the loop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace Arction.Wpf.SemibindableCharting
{
  public sealed partial class LightningChartUltimate : ContentControl, IChartNode
  {

    #region --- Y axes ---
    /// <summary>
    /// drawAxes covers the axis bar, ticks, labels, title, units and mini scale, while drawGrid
    /// covers the strips and grid lines. Each call recomputes all per-axis geometry, whichever
    /// flags are set.
    /// </summary>
    private void DrawYAxes(bool drawAxes, bool drawGrid)
    {
      // Nothing is drawn without QAB, a view or a Y-axis list.
      if (QAB == null || m_viewXY == null || m_viewXY.m_listYAxes == null)
      {
        return;
      }
      try
      {
        int axisCount = m_viewXY.m_listYAxes.Count;
        if (axisCount <= 0)
        {
          return;
        }
        // graphHeight is JS minus the top and bottom margins. A negative value means the margins
        // exceed JS, so the whole method exits.
        int graphHeight = JS - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop;
        if (graphHeight < 0)
        {
          return;
        }

        // These locals live outside the axis loop, so their values persist from one axis to the
        // next. For example, minorTickStart and minorTickEnd are only reassigned for an axis that
        // has a minor tick style.
        string formatExtra = "";
        int minorTickStart = 0;
        int minorTickEnd = 0;
        bool[] customTickFlags = null;
        double[] customTickLengths = null;
        int[] customTickWidths = null;
        double maxCustomTickLength = 0d;
        List<BatchTextDrawItem> labelItems = new List<BatchTextDrawItem>();
        List<BatchTextDrawItem> titleItems = new List<BatchTextDrawItem>();
        List<BatchTextDrawItem> miniScaleItems = new List<BatchTextDrawItem>();

        // For every palette-using axis whose palette step count is non-zero and differs from KTB's
        // count, IBE is called before any axis is drawn.
        foreach (AxisY paletteAxis in m_viewXY.m_listYAxes)
        {
          if (paletteAxis.m_bUsePalette && paletteAxis.ML != null && paletteAxis.ML.m_palette != null)
          {
            ValueRangePalette palette = paletteAxis.ML.m_palette;
            if (palette.m_listSteps != null && palette.m_listSteps.Count > 0 && palette.m_listSteps.Count != palette.KTB.Count)
            {
              palette.IBE();
            }
          }
        }

        // These defaults apply when the view has no axis layout: no strips, manual placement,
        // Layered layout, grid axis 0 and no title auto placement.
        XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
        YAxisAutoPlacement autoPlacement = YAxisAutoPlacement.Off;
        YAxesLayout yAxesLayout = YAxesLayout.Layered;
        int gridAxisIndex = 0;
        bool titleAutoPlacement = false;
        var axisLayout = m_viewXY.m_axisLayout;
        if (axisLayout != null)
        {
          gridStrips = axisLayout.m_axisGridStrips;
          autoPlacement = axisLayout.m_YAxisAutoPlacement;
          yAxesLayout = axisLayout.m_YAxesLayout;
          gridAxisIndex = axisLayout.m_iYGridAxisIndex;
          titleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
        }

        // The loop walks IAB by index up to KAB rather than m_listYAxes. With auto placement on,
        // LAB is read at the same index.
        for (int axisIndex = 0; axisIndex < KAB; axisIndex++)
        {
          AxisY axis = IAB[axisIndex];
          if (axis == null || !axis.m_bVisible)
          {
            continue;
          }
          // In a grid pass, an axis whose major grid is hidden and which gets no Y strips is
          // skipped entirely. This also skips its axis drawing when drawAxes is set in the same
          // call.
          if (drawGrid && axis.m_majorGrid != null && !axis.m_majorGrid.m_bVisible
            && (gridStrips == XYAxisGridStrips.None || gridStrips == XYAxisGridStrips.X))
          {
            continue;
          }
          if (axis.F == null || axis.H == null)
          {
            axis.XDC(m_viewXY);
          }
          string timeFormat = axis.m_strLabelsTimeFormat;
          string numberFormat = axis.m_strLabelsNumberFormat;
          int majorTickLength = 0;
          int minorTickLength = 0;
          int majorTickStart;
          int majorTickEnd;
          int labelX;
          System.Drawing.Color labelColor = axis.m_labelsFontColor;
          // LSE is called when the WinForms font is null, so labelFont is set before labels are
          // measured.
          if (axis.m_labelsFont.m_fontWinforms == null)
          {
            axis.m_labelsFont.LSE();
          }
          System.Drawing.Font labelFont = axis.m_labelsFont.m_fontWinforms;
          Arction.RenderingDefinitions.PointFloat labelPoint = default(Arction.RenderingDefinitions.PointFloat);

          int axisX;
          // With manual placement the axis sits at a percentage of the width between the margins.
          // Example: left margin 50, right margin 30, KS 600 and 50% give 50 + round(0.5 × 520) =
          // 310, plus m_iPositionOffset.
          if (autoPlacement == YAxisAutoPlacement.Off)
          {
            axisX = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(axis.m_dPositionInPercents / 100d * (KS - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + axis.m_iPositionOffset;
          }
          else
          {
            axisX = (int)LAB[axisIndex];
          }
          // The alignment shifts axisX left by the full thickness (Left) or by half of it
          // (Center). The half uses integer division, so a thickness of 3 shifts by 1. Right
          // leaves axisX unchanged.
          if (axis.m_enumAlignment == AlignmentHorizontal.Left)
          {
            axisX -= (int)axis.m_dAxisThickness;
          }
          else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
          {
            axisX -= (int)axis.m_dAxisThickness / 2;
          }

          double[] tickValues = null;
          // QRC fills the per-tick flag, length and width arrays by ref, along with
          // maxCustomTickLength. That maximum then becomes the major tick length for custom ticks.
          if (axis.m_bCustomTicksEnabled)
          {
            tickValues = axis.QRC(ref customTickFlags, ref customTickLengths, ref customTickWidths, drawGrid, drawAxes, ref maxCustomTickLength);
          }
          if (axis.m_majorTickStyle != null)
          {
            if (axis.m_bCustomTicksEnabled)
            {
              majorTickLength = (int)maxCustomTickLength;
            }
            else
            {
              majorTickLength = axis.m_majorTickStyle.m_iLineLength;
            }
            // Example with axisX 100, thickness 2, length 6 and gap 3. Near gives ticks 96 to 102
            // with labelX 93, left of the ticks. Far gives 100 to 106 with labelX 109. Center
            // gives 98 to 104 with labelX at axisX.
            if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
            {
              majorTickStart = axisX - majorTickLength + (int)axis.m_dAxisThickness;
              labelX = majorTickStart - (int)axis.m_fLabelTickGap;
              majorTickEnd = majorTickStart + majorTickLength;
            }
            else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
            {
              majorTickStart = axisX;
              majorTickEnd = axisX + majorTickLength;
              labelX = majorTickEnd + (int)axis.m_fLabelTickGap;
            }
            else
            {
              majorTickStart = axisX - majorTickLength / 2 + (int)(axis.m_dAxisThickness / 2d);
              majorTickEnd = majorTickStart + majorTickLength;
              labelX = axisX;
            }
          }
          else
          {
            // Without a major tick style the ticks have zero length at axisX. When labels are
            // visible, SJ.X is also pulled left by the gap plus DG.
            majorTickStart = axisX;
            majorTickEnd = majorTickStart + majorTickLength;
            labelX = axisX;
            if (axis.m_bLabelsVisible)
            {
              axis.SJ.X -= axis.m_fLabelTickGap + axis.DG;
            }
          }
          labelPoint.X = labelX;

          // Minor ticks follow the same Near, Far and Center rules as the major ticks, and their
          // end is always start plus length.
          if (axis.m_minorTickStyle != null)
          {
            minorTickLength = axis.m_minorTickStyle.m_iLineLength;
            if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
            {
              minorTickStart = axisX - minorTickLength + (int)axis.m_dAxisThickness;
            }
            else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
            {
              minorTickStart = axisX;
            }
            else
            {
              minorTickStart = axisX - minorTickLength / 2 + (int)(axis.m_dAxisThickness / 2d);
            }
            minorTickEnd = minorTickStart + minorTickLength;
          }

          bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;
          float segmentTop;
          float segmentHeight;
          axis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
          // Segments under one pixel tall are skipped, before any tick values or formats are
          // stored on the axis.
          if (segmentHeight < 1f)
          {
            continue;
          }

          // DG is added later to the title and units offsets. While it is negative it takes the
          // value of RF.
          axis.RF = axis.NSC(false);
          if (axis.DG < 0f)
          {
            axis.DG = axis.RF;
          }
          // Without FM, TSC produces the tick values for this segment height and may update the
          // three formats by ref. With FM, those values are used directly, and the formats come
          // from IM, HM and GM unless custom ticks are on.
          if (axis.FM == null)
          {
            tickValues = axis.TSC(segmentHeight, ref numberFormat, ref timeFormat, ref formatExtra, TV);
          }
          else
          {
            if (!axis.m_bCustomTicksEnabled)
            {
              timeFormat = axis.IM;
              numberFormat = axis.HM;
              formatExtra = axis.GM;
            }
            tickValues = axis.FM;
          }
          axis.WF = tickValues;
          axis.YF = timeFormat;
          axis.ZF = numberFormat;

          int tickCount = 0;
          if (tickValues != null)
          {
            tickCount = tickValues.Length;
          }
          // Each tick owns two consecutive points, the start and end of its line segment, so 5
          // ticks give 10 points. pointIndex advances by 2 per tick.
          Arction.RenderingDefinitions.PointFloat[] tickPoints = new Arction.RenderingDefinitions.PointFloat[tickCount * 2];
          int pointIndex = 0;
          System.Drawing.RectangleF labelRect = System.Drawing.RectangleF.Empty;
          // Custom ticks with division reduction off show every label with no overlap check.
          bool showAllCustomLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
          int measuredLabelWidth = 0;
          int measuredLabelHeight = 0;
          // VHD returns the label step used as the modulus below and reports the measured label
          // width and height by ref. The height spaces the custom labels.
          int labelStep = VHD(axis, axis.m_dMinimum, axis.m_dMaximum, numberFormat, timeFormat, tickValues, tickCount, labelFont, TV, segmentHeight, ref measuredLabelWidth, ref measuredLabelHeight);
          // int.MaxValue marks that no custom label has been placed yet, so the first one is
          // always shown.
          int lastLabelY = int.MaxValue;

          for (int tickIndex = 0; tickIndex < tickCount; tickIndex++)
          {
            double tickValue = tickValues[tickIndex];
            tickPoints[pointIndex].Y = axis.APC(tickValue, segmentTop, segmentHeight);
            // Custom ticks each have their own length. Near anchors the tick at majorTickEnd and
            // grows it left, Center centres it on the midpoint, and any other alignment starts it
            // at majorTickStart. Example: span 98 to 104 with length 4 centred gives 99 to 103.
            if (axis.m_bCustomTicksEnabled)
            {
              if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
              {
                tickPoints[pointIndex].X = majorTickEnd - (float)customTickLengths[tickIndex];
                tickPoints[pointIndex + 1].X = majorTickEnd;
              }
              else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
              {
                float tickCenter = (majorTickEnd + majorTickStart) / 2f;
                tickPoints[pointIndex].X = tickCenter - (float)customTickLengths[tickIndex] / 2f;
                tickPoints[pointIndex + 1].X = tickCenter + (float)customTickLengths[tickIndex] / 2f;
              }
              else
              {
                tickPoints[pointIndex].X = majorTickStart;
                tickPoints[pointIndex + 1].X = majorTickStart + (float)customTickLengths[tickIndex];
              }
            }
            else
            {
              tickPoints[pointIndex].X = majorTickStart;
              tickPoints[pointIndex + 1].X = majorTickEnd;
            }
            tickPoints[pointIndex + 1].Y = tickPoints[pointIndex].Y;

            // Labels are produced only in an axis pass, for ticks within the axis minimum and
            // maximum inclusive.
            if (drawAxes && axis.m_bLabelsVisible && axis.m_dMinimum <= tickValue && tickValue <= axis.m_dMaximum)
            {
              // IMC's text takes priority. The formatted value is used only when IMC gives null or
              // empty.
              string labelText = axis.IMC(tickValue);
              if (string.IsNullOrEmpty(labelText))
              {
                labelText = axis.FormatAxisValue(tickValue, timeFormat, numberFormat);
              }
              labelPoint.Y = MathRoutines.RoundToInt(tickPoints[pointIndex].Y);
              bool showLabel = false;
              if (!string.IsNullOrEmpty(labelText))
              {
                // A custom label is kept only if it clears the last kept one by the measured label
                // height: above it normally, below it when reversed. Example: last Y 200, height
                // 14, unreversed. Y 190 fails (204 < 200 is false), but Y 180 passes (194 < 200).
                if (axis.m_bCustomTicksEnabled)
                {
                  if (showAllCustomLabels || lastLabelY == int.MaxValue)
                  {
                    showLabel = true;
                  }
                  else if (axis.m_bReversed)
                  {
                    showLabel = lastLabelY < labelPoint.Y - measuredLabelHeight;
                  }
                  else
                  {
                    showLabel = labelPoint.Y + measuredLabelHeight < lastLabelY;
                  }
                  if (showLabel)
                  {
                    lastLabelY = (int)labelPoint.Y;
                  }
                }
                else if (showAllCustomLabels || tickIndex % labelStep == 0 || tickIndex == tickCount - 1 && labelStep == 1)
                {
                  showLabel = true;
                }
                if (showLabel)
                {
                  // The label's horizontal alignment follows the major tick alignment and falls
                  // back to Center without a tick style. The second alignment passed is always
                  // Far.
                  var labelAlignment = Alignment.Center;
                  if (axis.m_majorTickStyle != null)
                  {
                    labelAlignment = axis.m_majorTickStyle.m_enumAlignment;
                  }
                  labelItems.Add(new BatchTextDrawItem(labelPoint, null, labelText, labelPoint, labelFont, labelColor, labelAlignment, Alignment.Far, axis.m_dLabelsAngle, ref labelRect));
                }
              }
            }
            pointIndex += 2;
          }

          // JM is cleared on every pass. It is rebuilt only for non-custom axes showing a minor
          // grid or minor ticks: by KKD for linear scales, and by LKD for logarithmic scales using
          // the minor division count, log base and reversal.
          axis.JM = null;
          if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible || axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible)
            && !axis.m_bCustomTicksEnabled)
          {
            if (!logarithmic)
            {
              axis.JM = KKD(tickValues, axis, axis.m_dMinimum, axis.m_dMaximum, 1d, 1d, minorTickStart, minorTickEnd, segmentTop, segmentTop + segmentHeight);
            }
            else
            {
              axis.JM = LKD(tickPoints, tickValues, false, axis.m_iMinorDivCount, minorTickStart, minorTickEnd, segmentTop, segmentTop + segmentHeight, axis.m_bReversed, axis.m_dLogBase, axis);
            }
          }

          float gridTop;
          // The segment is read again. graphClip spans from QZ to KS minus SZ horizontally over
          // that segment, and is intersected with the view's BDC.
          axis.GetGraphSegmentTopAndHeight(out gridTop, out segmentHeight);
          System.Drawing.RectangleF graphClip = new System.Drawing.RectangleF(QZ, gridTop, KS - QZ - SZ, segmentHeight);
          graphClip.Intersect((System.Drawing.RectangleF)m_viewXY.BDC);
          int pointCount = tickPoints.Length;

          // Strips need a grid pass with Y strips enabled. In Layered layout only the axis at
          // gridAxisIndex draws them, while Stacked and Segmented let every axis draw its own.
          if (drawGrid && (gridStrips == XYAxisGridStrips.Both || gridStrips == XYAxisGridStrips.Y)
            && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented || axisIndex == gridAxisIndex))
          {
            if (axis.m_bCustomTicksEnabled)
            {
              // Custom ticks are paired in list order: (0,1), (2,3) and so on, because customIndex
              // also advances inside the loop. An odd last tick gets no strip.
              int customTickCount = axis.AG.Count;
              if (customTickCount > 1)
              {
                for (int customIndex = 0; customIndex < customTickCount; customIndex++)
                {
                  CustomAxisTick startTick = axis.AG[customIndex];
                  float startTickY = MathRoutines.RoundToInt(axis.APC(startTick.m_dValue, gridTop, segmentHeight));
                  customIndex++;
                  if (customIndex < customTickCount)
                  {
                    CustomAxisTick endTick = axis.AG[customIndex];
                    float endTickY = MathRoutines.RoundToInt(axis.APC(endTick.m_dValue, gridTop, segmentHeight));
                    // If only one tick of a pair is among the shown tick values, the strip runs
                    // from it to the axis maximum or minimum. If neither is shown, no strip is
                    // added.
                    bool startShown = ExtensionsClass.BC(tickValues, startTick.m_dValue);
                    bool endShown = ExtensionsClass.BC(tickValues, endTick.m_dValue);
                    float stripStart = 0f;
                    float stripEnd = 0f;
                    bool addStrip = false;
                    if (startShown && endShown)
                    {
                      stripStart = startTickY;
                      stripEnd = endTickY;
                      addStrip = true;
                    }
                    else if (startShown && !endShown)
                    {
                      stripStart = startTickY;
                      stripEnd = MathRoutines.RoundToInt(axis.APC(axis.m_dMaximum, gridTop, segmentHeight));
                      addStrip = true;
                    }
                    else if (!startShown && endShown)
                    {
                      stripStart = MathRoutines.RoundToInt(axis.APC(axis.m_dMinimum, gridTop, segmentHeight));
                      stripEnd = endTickY;
                      addStrip = true;
                    }
                    if (addStrip)
                    {
                      System.Drawing.RectangleF customStrip = default(System.Drawing.RectangleF);
                      customStrip.X = QZ;
                      customStrip.Width = KS - SZ - QZ;
                      customStrip.Height = Math.Abs(stripStart - stripEnd);
                      customStrip.Y = Math.Min(stripStart, stripEnd);
                      IZ.Add(customStrip);
                    }
                  }
                }
              }
            }
            else if (2 < pointCount)
            {
              int valueIndex = 0;
              int valueCount = tickValues.Length;
              // While JB reports BK, or BK is zero, BK is replaced by successive tick values.
              while ((ChartTools.JB(axis.BK) || axis.BK == 0d) && valueIndex < valueCount)
              {
                axis.BK = tickValues[valueIndex++];
              }
              // The strip period is two tick intervals, so every other interval is shaded. If the
              // first tick is out of phase with BK by more than an eighth of the period, shading
              // starts one tick later. Example: ticks 0, 10, 20 give period 20. With BK 10 the
              // difference is 10 > 2.5, so firstPoint is 2 and BK becomes 10. With BK 0, shading
              // starts at tick 0.
              double stripPeriod = (tickValues[1] - tickValues[0]) * 2d;
              int firstPoint = 0;
              if (stripPeriod / 8d < Math.Abs(Math.Abs(tickValues[0] % stripPeriod) - Math.Abs(axis.BK % stripPeriod)))
              {
                axis.BK = tickValues[1];
                firstPoint = 2;
              }
              else
              {
                axis.BK = tickValues[0];
              }
              System.Drawing.RectangleF strip = default(System.Drawing.RectangleF);
              strip.X = QZ;
              strip.Width = KS - SZ - QZ;
              IZ.Clear();
              int stripPointCount = tickPoints.Length;
              // strip.Y is seeded from the second tick so the loop condition has a value on entry.
              // tickSpacing is the pixel gap of the first interval. direction is -1 unless the
              // axis is reversed, so larger values lie at smaller Y.
              strip.Y = tickPoints[2].Y;
              float tickSpacing = Math.Abs(tickPoints[0].Y - tickPoints[2].Y);
              float direction = axis.m_bReversed ? 1f : -1f;
              // Each step moves four points, i.e. two ticks. A strip ends at the current tick and
              // starts at the previous one. At the first tick, or past the array, the start is one
              // spacing back, and past the array the end is extrapolated two spacings beyond the
              // last strip. The loop stops once a strip leaves the segment vertically.
              for (int stripPoint = firstPoint;
                gridTop <= strip.Y + strip.Height && segmentHeight + gridTop >= strip.Y && stripPoint <= stripPointCount + 2;
                stripPoint += 4)
              {
                float stripEnd = stripPoint < stripPointCount ? tickPoints[stripPoint].Y : strip.Y + (strip.Height + 2f * tickSpacing) * direction;
                float stripStart = stripPoint <= 2 || stripPoint > stripPointCount ? stripEnd - tickSpacing * direction : tickPoints[stripPoint - 2].Y;
                strip.Height = Math.Abs(stripStart - stripEnd);
                strip.Y = Math.Min(stripEnd, stripStart);
                IZ.Add(strip);
              }
            }
            // Strips are filled in the grid colour with the clip set to graphClip. The earlier XB
            // value is restored afterwards, and the strip data is disposed after HB.
            if (0 < IZ.Count)
            {
              System.Drawing.RectangleF stripClip = QAB.XB();
              QAB.YB(graphClip);
              var stripData = QAB.DC(IZ.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0f, axis.m_colorGrid);
              QAB.HB(stripData, true);
              DrawData.Dispose(stripData);
              QAB.YB(stripClip);
            }
          }

          // THD trims the tick points to the segment's top and bottom. The result feeds both the
          // major grid and the major ticks.
          Arction.RenderingDefinitions.PointFloat[] majorTickPoints = THD(tickPoints, segmentTop, segmentTop + segmentHeight);

          if (drawGrid)
          {
            // The grid lines use the same clip save-and-restore around graphClip. They are 1 px
            // wide, not antialiased, and keep the grid's pattern.
            System.Drawing.RectangleF gridClip = QAB.XB();
            QAB.YB(graphClip);
            if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
            {
              LineStyle minorGridStyle = new LineStyle((IChartNode)null);
              minorGridStyle.m_enumAntiAliasing = LineAntialias.None;
              minorGridStyle.m_color = axis.m_minorGrid.m_color;
              minorGridStyle.m_enumPattern = axis.m_minorGrid.m_enumPattern;
              minorGridStyle.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
              minorGridStyle.m_fWidth = 1f;
              QAB.HB(QAB.SB(XMD(axis.JM, false), true, minorGridStyle, false), true);
              minorGridStyle.Dispose();
            }
            if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
            {
              LineStyle majorGridStyle = new LineStyle((IChartNode)null);
              majorGridStyle.m_enumAntiAliasing = LineAntialias.None;
              majorGridStyle.m_color = axis.m_majorGrid.m_color;
              majorGridStyle.m_enumPattern = axis.m_majorGrid.m_enumPattern;
              majorGridStyle.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
              majorGridStyle.m_fWidth = 1f;
              if (axis.m_bCustomTicksEnabled)
              {
                // For custom ticks, VSC gives a width per grid line, which TB uses in place of a
                // single width.
                int[] gridLineWidths = axis.VSC(tickPoints, customTickWidths, customTickFlags, m_viewXY, JS, KS, axis.m_majorGrid);
                QAB.HB(QAB.TB(XMD(majorTickPoints, false), true, majorGridStyle, false, gridLineWidths), true);
              }
              else
              {
                QAB.HB(QAB.SB(XMD(majorTickPoints, false), true, majorGridStyle, false), true);
              }
              majorGridStyle.Dispose();
            }
            QAB.YB(gridClip);
          }

          if (drawAxes)
          {
            // lineX re-adds the alignment shift. This puts a Left axis bar back at the aligned
            // axisX. With thickness 3, a Center bar lands at axisX - 0.5. The rectangle is stored
            // in PJ and filled only when it has positive size.
            int lineX = axisX;
            System.Drawing.RectangleF axisRect = default(System.Drawing.RectangleF);
            if (axis.m_enumAlignment == AlignmentHorizontal.Left)
            {
              lineX += (int)axis.m_dAxisThickness;
              axisRect.X = lineX - (int)axis.m_dAxisThickness;
            }
            else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
            {
              lineX += (int)axis.m_dAxisThickness / 2;
              axisRect.X = lineX - (float)axis.m_dAxisThickness / 2f;
            }
            else if (axis.m_enumAlignment == AlignmentHorizontal.Right)
            {
              axisRect.X = lineX;
            }
            axisRect.Width = (float)axis.m_dAxisThickness;
            axisRect.Y = segmentTop - 0.5f;
            axisRect.Height = segmentHeight;
            axis.PJ = axisRect;
            if (0f < axisRect.Width && 0f < axisRect.Height)
            {
              QAB.ZB(axisRect, axis.m_axisColor);
            }

            // Minor ticks exist only for non-custom axes with a non-empty JM, trimmed to the
            // segment like the major ticks.
            if (axis.m_minorTickStyle != null && axis.JM != null && axis.JM.Length > 0 && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
            {
              LineStyle minorTickLineStyle = new LineStyle((IChartNode)null);
              minorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
              minorTickLineStyle.m_color = axis.m_minorTickStyle.m_color;
              minorTickLineStyle.m_enumPattern = LinePattern.Solid;
              minorTickLineStyle.m_iPatternScale = 1;
              minorTickLineStyle.m_fWidth = 1f;
              Arction.RenderingDefinitions.PointFloat[] minorTickPoints = THD(axis.JM, segmentTop, segmentTop + segmentHeight);
              QAB.HB(QAB.SB(minorTickPoints, true, minorTickLineStyle, true), true);
              minorTickLineStyle.Dispose();
            }

            if (axis.m_majorTickStyle != null && tickPoints != null && pointCount > 0 && axis.m_majorTickStyle.m_bVisible)
            {
              LineStyle majorTickLineStyle = new LineStyle((IChartNode)null);
              majorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
              majorTickLineStyle.m_color = axis.m_majorTickStyle.m_color;
              majorTickLineStyle.m_enumPattern = LinePattern.Solid;
              majorTickLineStyle.m_iPatternScale = 1;
              majorTickLineStyle.m_fWidth = 1f;
              // PL is disposed and set to null before the major ticks are drawn.
              DrawData.DisposeAndNull(ref axis.PL);
              if (axis.m_bCustomTicksEnabled)
              {
                QAB.HB(QAB.TB(majorTickPoints, true, majorTickLineStyle, false, customTickWidths), true);
              }
              else
              {
                QAB.HB(QAB.SB(majorTickPoints, true, majorTickLineStyle, true), true);
              }
              majorTickLineStyle.Dispose();
            }

            if (axis.m_title != null && axis.m_title.m_bVisible)
            {
              int titleX = axisX;
              int titleDistance = axis.m_title.m_iDistanceFromAxis;
              // With auto placement the title moves left or right by max(thickness, tick length)
              // plus the gap, plus DG when labels show. For custom ticks the tick length is raised
              // to KMC if that is larger. Example: thickness 2, tick 6, gap 3, DG 40 gives 49. The
              // stored distance is zeroed for VMD and restored right after.
              if (titleAutoPlacement)
              {
                YAxisTitleAlignmentHorizontal titleAlignment = axis.m_title.m_enumHorizAlign;
                int tickLength = 0;
                if (axis.m_majorTickStyle != null)
                {
                  tickLength = axis.m_majorTickStyle.m_iLineLength;
                }
                if (axis.m_bCustomTicksEnabled)
                {
                  int customTickLength = axis.KMC();
                  if (tickLength < customTickLength)
                  {
                    tickLength = customTickLength;
                  }
                }
                int titleOffset = (int)(Math.Max(axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap);
                if (axis.m_bLabelsVisible)
                {
                  titleOffset += (int)axis.DG;
                }
                if (titleAlignment == YAxisTitleAlignmentHorizontal.Right)
                {
                  titleX += titleOffset;
                }
                else if (titleAlignment == YAxisTitleAlignmentHorizontal.Left)
                {
                  titleX -= titleOffset;
                }
                axis.m_title.m_iDistanceFromAxis = 0;
              }
              BatchTextDrawItem titleItem = VMD(axis, axis.m_title, titleX, segmentTop, segmentTop + segmentHeight, ref titleItems);
              axis.m_title.m_iDistanceFromAxis = titleDistance;
              // The title is measured with its own font, and QBD gives its centre. The border and
              // fill box is measured with a font at 90% size and centred there. XDB holds that box
              // only during ZMD and is then restored.
              titleItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
              var titleCenter = QBD(titleItem, TV);
              System.Drawing.RectangleF savedTitleRect = axis.m_title.XDB;
              System.Drawing.Font titleFillFont = new System.Drawing.Font(axis.m_title.m_font.m_fontWinforms.FontFamily, axis.m_title.m_font.m_fontWinforms.Size * 0.9f, axis.m_title.m_font.m_fontWinforms.Style);
              axis.m_title.XDB = (System.Drawing.RectangleF)TV.Invoke(axis.m_title.m_strTitleText, titleFillFont);
              titleFillFont.Dispose();
              System.Drawing.RectangleF titleFillRect = new System.Drawing.RectangleF(titleCenter.X - axis.m_title.XDB.Width / 2f, titleCenter.Y - axis.m_title.XDB.Height / 2f, axis.m_title.XDB.Width, axis.m_title.XDB.Height);
              ZMD(titleFillRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2);
              axis.m_title.XDB = savedTitleRect;
            }

            // The units draw rectangle is reset on every axis pass, even when the units are
            // hidden.
            if (axis.m_units != null)
            {
              axis.m_units.m_rectDraw = System.Drawing.Rectangle.Empty;
            }
            if (axis.m_units != null && axis.m_units.m_bVisible)
            {
              int unitsX = axisX;
              int unitsDistance = axis.m_units.m_iDistanceFromAxis;
              if (titleAutoPlacement)
              {
                YAxisTitleAlignmentHorizontal unitsAlignment = axis.m_units.m_enumHorizAlign;
                int unitsTickLength = 0;
                if (axis.m_majorTickStyle != null)
                {
                  unitsTickLength = axis.m_majorTickStyle.m_iLineLength;
                }
                // The units offset differs from the title's: the gap is added only when labels
                // show, and custom tick lengths are not considered. With labels hidden and
                // thickness 2, tick 6, gap 3, the units move 6 while the title moves 9.
                int unitsOffset = Math.Max((int)axis.m_dAxisThickness, unitsTickLength);
                if (axis.m_bLabelsVisible)
                {
                  unitsOffset += (int)(axis.m_fLabelTickGap + axis.DG);
                }
                if (unitsAlignment == YAxisTitleAlignmentHorizontal.Left)
                {
                  unitsX -= unitsOffset;
                }
                else if (unitsAlignment == YAxisTitleAlignmentHorizontal.Right)
                {
                  unitsX += unitsOffset;
                }
                axis.m_units.m_iDistanceFromAxis = 0;
              }
              // Unlike the title, the units use the 90% font both for the measured text rectangle
              // and for the fill box.
              System.Drawing.Font unitsFillFont = new System.Drawing.Font(axis.m_units.m_font.m_fontWinforms.FontFamily, axis.m_units.m_font.m_fontWinforms.Size * 0.9f, axis.m_units.m_font.m_fontWinforms.Style);
              BatchTextDrawItem unitsItem = VMD(axis, axis.m_units, unitsX, segmentTop, segmentTop + segmentHeight, ref titleItems);
              axis.m_units.m_iDistanceFromAxis = unitsDistance;
              unitsItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(axis.m_units.m_strTitleText, unitsFillFont);
              var unitsCenter = QBD(unitsItem, TV);
              System.Drawing.RectangleF savedUnitsRect = axis.m_units.XDB;
              axis.m_units.XDB = (System.Drawing.RectangleF)TV.Invoke(axis.m_units.m_strTitleText, unitsFillFont);
              unitsFillFont.Dispose();
              System.Drawing.RectangleF unitsFillRect = new System.Drawing.RectangleF(unitsCenter.X - axis.m_units.XDB.Width / 2f, unitsCenter.Y - axis.m_units.XDB.Height / 2f, axis.m_units.XDB.Width, axis.m_units.XDB.Height);
              ZMD(unitsFillRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2);
              axis.m_units.XDB = savedUnitsRect;
            }
          }

          if (axis.m_miniScale != null && drawAxes && axis.m_miniScale.m_bVisible)
          {
            // Mini scales draw with the clip set to Empty. In Layered layout, axes whose mini
            // scales share both alignments are spread two widths apart, by list index. Example:
            // width 20, ownIndex 1 and two others: Left gives 40, Center gives -60 + 40 + 20 = 0,
            // Right gives 40 - 80 = -40. Other layouts keep the offset at 0.
            System.Drawing.RectangleF miniScaleClip = QAB.XB();
            QAB.YB(System.Drawing.RectangleF.Empty);
            int sameAlignedCount = 0;
            int ownIndex = 0;
            if (yAxesLayout == YAxesLayout.Layered)
            {
              for (int otherIndex = 0; otherIndex < m_viewXY.m_listYAxes.Count; otherIndex++)
              {
                if (m_viewXY.m_listYAxes[otherIndex] != axis)
                {
                  if (m_viewXY.m_listYAxes[otherIndex].m_miniScale.m_enumHorizAlign == axis.m_miniScale.m_enumHorizAlign
                    && m_viewXY.m_listYAxes[otherIndex].m_miniScale.m_enumVertAlign == axis.m_miniScale.m_enumVertAlign)
                  {
                    sameAlignedCount++;
                  }
                }
                else
                {
                  ownIndex = otherIndex;
                }
              }
            }
            int miniScaleOffsetX = 0;
            if (sameAlignedCount > 0)
            {
              int miniScaleWidth = axis.m_miniScale.m_preferredSize.Width;
              if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
              {
                miniScaleOffsetX = ownIndex * miniScaleWidth * 2;
              }
              else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
              {
                miniScaleOffsetX = -(sameAlignedCount + 1) * miniScaleWidth * 2 / 2 + ownIndex * miniScaleWidth * 2 + miniScaleWidth;
              }
              else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
              {
                miniScaleOffsetX = ownIndex * miniScaleWidth * 2 - sameAlignedCount * miniScaleWidth * 2;
              }
            }
            YMD(axis, segmentTop, segmentTop + segmentHeight, miniScaleOffsetX, 0, ref miniScaleItems);
            QAB.YB(miniScaleClip);
          }
        }

        // Labels are drawn under the current clip. Mini scales and titles are drawn with the clip
        // set to GDIRectFEmpty, after which the saved XB value is restored.
        QAB.WB(labelItems);
        System.Drawing.RectangleF textClip = QAB.XB();
        QAB.YB(GDIRectFEmpty);
        if (miniScaleItems.Count > 0)
        {
          QAB.WB(miniScaleItems);
        }
        if (titleItems.Count > 0)
        {
          QAB.WB(titleItems);
        }
        QAB.YB(textClip);
        // After drawing, all three batch lists are passed to ExtensionsClass.GB.
        ExtensionsClass.GB(miniScaleItems);
        ExtensionsClass.GB(titleItems);
        ExtensionsClass.GB(labelItems);
      }
      catch (Exception ex)
      {
        // Any exception ends drawing of the remaining axes for this call and is reported through
        // IIC as a warning, with its text and stack trace.
        IIC(MessageSeverity.Warning, MessageType.Unknown, this, ex.ToString(), ex.StackTrace, false, ex);
      }
    }

    #endregion
  }
}
