/*
 * Draws the visible Y axes of the XY view: grid strips and grid lines when drawGrid is set, and
 * the axis bar, ticks, labels, title, units and mini scale when drawAxes is set. RBD walks the
 * axes by index. For each axis it works out the tick X positions from the axis placement and tick
 * alignment, then gets the label values and builds one start and one end point per tick. Those
 * points feed the strip, grid and tick drawing steps. Label, title/units and mini-scale texts are
 * collected into three lists and drawn together after the loop. SBD places one title or units text
 * and appends it to a shared list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views;
using A;

namespace Arction.WinForms.Charting 
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate
	{
		#region Y-Axis
		/// <summary>
		/// The two flags choose which parts run. Label values, tick points and label texts are
		/// worked out in either pass, but labels are only queued when drawAxes is set. Strips and
		/// grid lines need drawGrid, and the bar, ticks, title, units and mini scale need drawAxes.
		/// </summary>
		private void RBD(bool drawAxes, bool drawGrid)
  {
    // GN, the XY view and its axis list are all dereferenced below, so the method returns before
    // the try block if any is null.
    if ((this.GN == null || this.m_viewXY == null) || this.m_viewXY.m_listYAxes == null)
    {
      return;
    }

    try
    {
      // Returns when there are no axes or when at minus the top and bottom margins is negative.
      // For example, at=100 with margins 60 and 50 gives -10, and nothing is drawn.
      if (((this.m_viewXY.m_listYAxes.Count) <= 0) || (((this.at - this.m_viewXY.m_iMarginBottom) - this.m_viewXY.m_iMarginTop)<0))
      {
        return;
      }

      string strFormatNumber;
      string strFormatTime;
      string strFormatMinor = "";

      int i_axisLabelTicks = 0;
      int i_minorAxisTickLength = 0;
      int i_axisLabelTickPositionX = 0;
      int i_majorTickEndX = 0;
      int i_minorAxisTickPositionX = 0;
      int i_minorAxisEndPositionX = 0;
      int i_axisTickPositionX;
      int i_labelPositionX = 0;

      double[] axisLabelValues = null;

      System.Drawing.Color _axisColor;
      bool[] isMajorTickArray = null;
      double[] customTickLength = null;
      int[] tickColorArray = null;
      double maxCustomTickPixel = 0.0;

      List<BatchTextDrawItem> list_batchTextLabels = 
        new List<BatchTextDrawItem>();
      List<BatchTextDrawItem> list_batchTextUnits = 
        new List<BatchTextDrawItem>();
      List<BatchTextDrawItem> list_batchTextMiniScale = 
        new List<BatchTextDrawItem>();

      // Calls RFD on each palette of a palette-using axis whose step count differs from its NQ
      // count. It also records the largest NQ count seen in count.
      int count = 0;
      foreach(var _axis in this.m_viewXY.m_listYAxes)
      {
        if (_axis.m_bUsePalette)
        {
          if (_axis.YZB != null &&
            _axis.YZB.m_palette != null)
          {
            // A palette whose step list is null or empty is passed over.
            if ((_axis.YZB.m_palette.m_listSteps != null ? _axis.YZB.m_palette.m_listSteps.Count : 0) > 0)
            {
              ValueRangePalette palette = _axis.YZB.m_palette;
              if (palette.m_listSteps.Count != palette.NQ.Count)
              {
                palette.RFD();
              }

              if (count < palette.NQ.Count)
              {
                count = palette.NQ.Count;
              }
            }
          }
        }
      }

      // These are the defaults when the view has no axis layout: no grid strips, auto placement
      // off, layered axes, strips only for the axis at index 0, and no automatic title placement.
      AxisLayout axisLayout = m_viewXY.m_axisLayout;
      XYAxisGridStrips xyAxisGridStrips = XYAxisGridStrips.None;
      YAxisAutoPlacement yAxisAutoPlacement = YAxisAutoPlacement.Off;
      YAxesLayout yAxesLayout = YAxesLayout.Layered;
      int yGridAxisIndex = 0;
      bool bAutoPlacementOfTitle = false;

      if (axisLayout != null)
      {
        xyAxisGridStrips = axisLayout.m_axisGridStrips;
        yAxisAutoPlacement = axisLayout.m_YAxisAutoPlacement;
        yAxesLayout = axisLayout.m_YAxesLayout;
        yGridAxisIndex = axisLayout.m_iYGridAxisIndex;
        bAutoPlacementOfTitle = axisLayout.m_bYAxisTitleAutoplacement;
      }

      // The loop index picks the axis from XM, picks its auto-placed X from AN, and is compared
      // with yGridAxisIndex for strip drawing.
      for (int i_axis = 0; i_axis < this.ZM; i_axis++)
      {
        AxisY a = this.XM[i_axis];

        if (a != null && a.m_bVisible)
        {
          // An axis is skipped only when drawGrid is set, its major grid exists but is hidden, and
          // strips are None or X only. In every other case it goes on.
          if (!drawGrid || a.m_majorGrid == null || a.m_majorGrid.m_bVisible ||
              (xyAxisGridStrips != XYAxisGridStrips.None && xyAxisGridStrips != XYAxisGridStrips.X))
          {
            if (a != null)
            {
              a.YEC(m_viewXY);
            }

            strFormatTime = a.m_strLabelsTimeFormat;
            strFormatNumber = a.m_strLabelsNumberFormat;

            // Tick lengths are reset per axis. Without a major tick style, i_axisLabelTicks stays
            // 0, so major ticks shrink to the axis X.
            i_axisLabelTicks = 0;
            i_minorAxisTickLength = 0;

            _axisColor = a.m_labelsFontColor;

            System.Drawing.Font _axisLabelsFont = a.m_labelsFont;

            PointFloat textAlignmentPoint = new PointFloat();

            if(yAxisAutoPlacement == YAxisAutoPlacement.Off)
            {
              // With manual placement, X is the left margin plus the position percentage of the
              // width between the margins, plus the pixel offset. For example, left margin 50,
              // right margin 30, au 880 and 25% give 50 + 0.25*800 = 250, plus the offset.
              i_axisTickPositionX = 

                this.m_viewXY.m_iMarginLeft + 

                MathRoutines.RoundToInt( 
                  (a.m_dPositionInPercents / 100.0) * 
                  (this.au - this.m_viewXY.m_iMarginRight - this.m_viewXY.m_iMarginLeft)) + 

                a.m_iPositionOffset;
            }
            else
            {
              // With auto placement, the precomputed X for this index is taken from AN and
              // truncated to an int.
              i_axisTickPositionX = (int)AN[i_axis];
            }

            // Moves the tick X so that the bar drawn later ends at the placed X (Left), straddles
            // it (Center) or starts at it (Right). Integer division applies: thickness 7 shifts
            // Center by 3.
            if (a.m_enumAlignment == AlignmentHorizontal.Left)
            {
              i_axisTickPositionX -= (int)a.m_dAxisThickness;
            }
            else if (a.m_enumAlignment == AlignmentHorizontal.Center)
            {
              i_axisTickPositionX -= (int)a.m_dAxisThickness / 2;
            }

            if (a.m_bCustomTicksEnabled)
            {
              // ULE receives the per-tick arrays and maxCustomTickPixel by ref. The arrays are
              // declared outside the loop, and customTickLength is indexed per label value below.
              a.ULE(
                ref isMajorTickArray,
                ref customTickLength,
                ref tickColorArray,
                drawGrid,
                drawAxes,
                ref maxCustomTickPixel);
            }

            if (a.m_majorTickStyle != null)
            {
              if (a.m_bCustomTicksEnabled)
              {
                // With custom ticks, the major tick length is the largest custom tick length,
                // truncated.
                i_axisLabelTicks = (int)maxCustomTickPixel;
              }
              else
              {
                i_axisLabelTicks = a.m_majorTickStyle.m_iLineLength;
              }

              // Near ticks end at the axis plus its thickness, with the label a gap further left.
              // Example: tick X 100, length 8, thickness 2, gap 4 gives a tick from 94 to 102 and
              // a label at 90. Far gives 100 to 108 with the label at 112. Center gives 97 to 105
              // with the label at 100.
              if (a.m_majorTickStyle.m_enumAlignment == Alignment.Near)
              {
                i_axisLabelTickPositionX = i_axisTickPositionX - i_axisLabelTicks + (int)a.m_dAxisThickness;
                i_labelPositionX = i_axisLabelTickPositionX - (int)(a.m_fLabelTickGap);
                i_majorTickEndX = i_axisLabelTickPositionX + i_axisLabelTicks;
              }
              else if (a.m_majorTickStyle.m_enumAlignment == Alignment.Far)
              {
                i_axisLabelTickPositionX = i_axisTickPositionX;
                i_majorTickEndX = i_axisTickPositionX + i_axisLabelTicks;

                i_labelPositionX = i_majorTickEndX + (int)(a.m_fLabelTickGap);
              }
              else
              {
                i_axisLabelTickPositionX = i_axisTickPositionX - i_axisLabelTicks / 2 + (int)(a.m_dAxisThickness / 2);
                i_majorTickEndX = i_axisLabelTickPositionX + i_axisLabelTicks;

                i_labelPositionX = i_axisTickPositionX;
              }
            }
            else
            {
              // Without a major tick style, the tick collapses onto the axis X. If labels are
              // visible, HZB.X is moved left by the label gap plus AWB.
              i_axisLabelTickPositionX = i_axisTickPositionX;
              i_majorTickEndX = i_axisLabelTickPositionX + i_axisLabelTicks;
              i_labelPositionX = i_axisTickPositionX;

              if (a.m_bLabelsVisible)
              {
                a.HZB.X -= (a.m_fLabelTickGap + a.AWB);
              }
            }

            // Only the label X is fixed for the whole axis; its Y is set per tick inside the loop.
            textAlignmentPoint.X = i_labelPositionX;

            if (a.m_minorTickStyle != null)
            {
              // Minor ticks use the same Near/Far/Center geometry as major ticks, using the minor
              // tick length; no label position is derived from them.
              i_minorAxisTickLength = a.m_minorTickStyle.m_iLineLength;

              if (a.m_minorTickStyle.m_enumAlignment == Alignment.Near)
              {
                i_minorAxisTickPositionX = i_axisTickPositionX - i_minorAxisTickLength + (int)a.m_dAxisThickness;
                i_minorAxisEndPositionX = i_minorAxisTickPositionX + i_minorAxisTickLength;
              }
              else if (a.m_minorTickStyle.m_enumAlignment == Alignment.Far)
              {

                i_minorAxisTickPositionX = i_axisTickPositionX;
                i_minorAxisEndPositionX = i_minorAxisTickPositionX + i_minorAxisTickLength;

              }
              else
              {

                i_minorAxisTickPositionX = i_axisTickPositionX - i_minorAxisTickLength / 2 + (int)(a.m_dAxisThickness / 2);
                i_minorAxisEndPositionX = i_minorAxisTickPositionX + i_minorAxisTickLength;

              }
            }

            // The scale type decides which routine builds the minor tick points further down.
            bool bLogarithmic = a.m_scaleType == ScaleType.Logarithmic;

            // Set up the graph segment for this axis, either in stacked or segmented layout, get top and height.
            float fAxisScreenPosYMax = 0.0f;
            float fHeightFull = 0.0f;
            a.GetGraphSegmentTopAndHeight(out fAxisScreenPosYMax, out fHeightFull);

            // A segment shorter than one pixel skips the whole axis, including its grid, labels,
            // title, units and mini scale.
            if (fHeightFull < 1.0f)
            {
              continue;
            }

            // NVB is recomputed on every pass. AWB takes its value only while it is negative, so a
            // non-negative AWB set elsewhere is kept and used for label and title spacing.
            a.NVB = a.WME(false);
            if (a.AWB < 0)
            {
              a.AWB = a.NVB;
            }

            // Compute label values
            if (a.SAC == null)
            {
              // With no preset values in SAC, CNE produces the label values for this segment
              // height and may rewrite the three format strings through ref. When SAC is set, its
              // values are used; the stored formats VAC, UAC and TAC replace the axis formats only
              // when custom ticks are off.
              axisLabelValues = a.CNE(
                fHeightFull,
                ref strFormatNumber,
                ref strFormatTime,
                ref strFormatMinor,
                BG);
            }
            else
            {
              if (a.m_bCustomTicksEnabled == false)
              {
                strFormatTime = a.VAC;
                strFormatNumber = a.UAC;
                strFormatMinor = a.TAC;
              }
              axisLabelValues = a.SAC;
            }

            // The values and formats actually used are written back to the axis in SVB, UVB and
            // VVB.
            a.SVB = axisLabelValues;
            a.UVB = strFormatTime;
            a.VVB = strFormatNumber;


            int tickCount = 0;
            if (axisLabelValues != null)
            {
              // A null value array leaves tickCount at 0, so the tick loop does nothing and
              // fTickPoints is empty.
              tickCount = axisLabelValues.Length;
            }

            // There are two points per value, a tick start and a tick end at the same Y. Value i
            // uses indices 2i and 2i+1, so 5 values give 10 points.
            PointFloat[] fTickPoints = new PointFloat[tickCount * 2];

            int iTickPoints = 0;
            double dValue;

            System.Drawing.RectangleF axisLabelContainer = System.Drawing.RectangleF.Empty;

            // When custom ticks are on and division reduction is off, every label is kept;
            // otherwise labels are thinned below.
            bool skipLabels = a.m_bCustomTicksEnabled && a.m_bDivisionReduction == false;

            int labelPitch = 0;
            int minLabelPositionSpan = 0;

            // The returned scale keeps every Nth standard label through the modulo test below.
            // minLabelPositionSpan is the smallest pixel gap required between kept custom-tick
            // labels.
            int divisionReductionScale = SWC(a,
              a.m_dMinimum,
              a.m_dMaximum,
              strFormatNumber,
              strFormatTime,
              axisLabelValues,
              tickCount,
              _axisLabelsFont,
              BG,
              fHeightFull,
              ref labelPitch,
              ref minLabelPositionSpan);

            // Calculate all tick (and label) positions in client coordinates.
            int lastLabelPosition = int.MaxValue;

            // lastLabelPosition starts at int.MaxValue to mark that no custom-tick label has been
            // kept yet.
            for (int i_value = 0; i_value < tickCount; i_value++)
            {

              dValue = axisLabelValues[i_value];

              // The screen Y from PJE is shared by the start and end points of this tick.
              fTickPoints[iTickPoints].Y =
                a.PJE(dValue, fAxisScreenPosYMax, fHeightFull);

              if (a.m_bCustomTicksEnabled)
              {
                // Custom tick lengths vary per tick. Near ticks end at i_majorTickEndX and grow
                // left, Center ticks are centred on the middle of the major tick span, and Far
                // ticks start at i_axisLabelTickPositionX and grow right. Example: end 102 and
                // length 5 give 97 to 102. This path reads m_majorTickStyle and customTickLength
                // without null checks.
                if (a.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                {
                  fTickPoints[iTickPoints].X = i_majorTickEndX - (float)customTickLength[i_value];
                  fTickPoints[iTickPoints + 1].X = i_majorTickEndX;
                }
                else if (a.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                  float f_center = (i_majorTickEndX + i_axisLabelTickPositionX) / 2.0f;
                  fTickPoints[iTickPoints].X = f_center - (float)customTickLength[i_value] / 2.0f;
                  fTickPoints[iTickPoints + 1].X = f_center + (float)customTickLength[i_value] / 2.0f;
                }
                // Far
                else
                {
                  fTickPoints[iTickPoints].X = i_axisLabelTickPositionX;
                  fTickPoints[iTickPoints + 1].X = i_axisLabelTickPositionX + (float)customTickLength[i_value];
                }
              }
              else
              {
                // Standard ticks all span the same interval from the tick start to
                // i_majorTickEndX.
                fTickPoints[iTickPoints].X = i_axisLabelTickPositionX;
                fTickPoints[iTickPoints + 1].X = i_majorTickEndX;
              }

              fTickPoints[iTickPoints + 1].Y = fTickPoints[iTickPoints].Y;

              // Add the text label only when value is inside current range & labels are marked visible.
              if (drawAxes && a.m_bLabelsVisible && (a.m_dMinimum <= dValue && dValue <= a.m_dMaximum))
              {
                // A non-empty label from BJE is used as is. Otherwise the value is formatted with
                // the time and number formats chosen above.
                string label = a.BJE(dValue);

                if (string.IsNullOrEmpty(label))
                    label = a.FormatAxisValue(dValue, strFormatTime, strFormatNumber);

                // The label Y is the tick Y rounded to a whole pixel.
                textAlignmentPoint.Y = MathRoutines.RoundToInt(fTickPoints[iTickPoints].Y);

                var includeMajorTick = false;

                if (!string.IsNullOrEmpty(label))
                {
                  // A custom-tick label is kept if it is the first one, if thinning is off, or if
                  // it lies more than minLabelPositionSpan pixels beyond the last kept label. The
                  // Y decreases on normal axes and increases on reversed ones. With span 12 and
                  // the last kept label at 200, a label at 187 is kept on a normal axis and one at
                  // 188 is dropped.
                  if (a.m_bCustomTicksEnabled)
                  {
                    if (skipLabels || lastLabelPosition == int.MaxValue)
                      includeMajorTick = true;
                    else
                    {
                      if (a.m_bReversed)
                      {
                        if (lastLabelPosition < textAlignmentPoint.Y - minLabelPositionSpan)
                          includeMajorTick = true;
                        else
                          includeMajorTick = false;
                      }
                      else
                      {
                        if (textAlignmentPoint.Y + minLabelPositionSpan < lastLabelPosition)
                          includeMajorTick = true;
                        else
                          includeMajorTick = false;
                      }
                    }

                    if (includeMajorTick)
                      lastLabelPosition = (int)textAlignmentPoint.Y;
                  }
                  else if (skipLabels || i_value % divisionReductionScale == 0 ||
                        (i_value == tickCount - 1 && divisionReductionScale == 1))
                  {
                    // Standard labels are kept at every index divisible by divisionReductionScale.
                    // With scale 3 and 8 values, indices 0, 3 and 6 are labelled.
                    includeMajorTick = true;
                  }

                  if (includeMajorTick)
                  {
                    // The major tick alignment, or Center without a style, and Far are the two
                    // text alignments passed for the label.
                    var alignmentVert = Alignment.Center;

                    if (a.m_majorTickStyle != null)
                      alignmentVert = a.m_majorTickStyle.m_enumAlignment;

                    list_batchTextLabels.Add(new BatchTextDrawItem(
                                               textAlignmentPoint,
                                               null,
                                               label,
                                               textAlignmentPoint,
                                               _axisLabelsFont,
                                               _axisColor,
                                               alignmentVert,
                                               Alignment.Far,
                                               a.m_dLabelsAngle,
                                               ref axisLabelContainer));
                  }
                }
              }

              // The index advances by two for every value, labelled or not, so value i always
              // stays at points 2i and 2i+1.
              iTickPoints += 2;
            }

            // WAC is cleared for every axis. It is refilled only when a minor grid or visible
            // minor ticks are wanted and custom ticks are off; the minor grid and minor tick steps
            // read it.
            a.WAC = null;

            if ((a.m_minorGrid != null && a.m_minorGrid.m_bVisible) ||
                (a.m_minorTickStyle != null && a.m_minorTickStyle.m_bVisible))
            {
              if (a.m_bCustomTicksEnabled == false)
              {
                // A linear scale passes the label values and range to HZC. A logarithmic scale
                // passes the tick points, minor division count, reversal and log base to IZC.
                if (!bLogarithmic)
                  a.WAC = HZC(axisLabelValues, a, a.m_dMinimum, a.m_dMaximum, 1, 1,
                    i_minorAxisTickPositionX, i_minorAxisEndPositionX,
                    fAxisScreenPosYMax,
                    fAxisScreenPosYMax + fHeightFull);
                else
                  a.WAC = IZC(fTickPoints, axisLabelValues, false,
                    a.m_iMinorDivCount,
                    i_minorAxisTickPositionX, i_minorAxisEndPositionX,
                    fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull,
                    a.m_bReversed, a.m_dLogBase, a);
              }
            }

            float fAxisScreenPosYMaxFull = 0.0f;
            // The segment is read again into separate variables. axisRect covers GM to au minus IM
            // across that segment, cut down to the view's AU, and is later given to GN.YB around
            // grid drawing.
            a.GetGraphSegmentTopAndHeight(out fAxisScreenPosYMaxFull, out fHeightFull);

            System.Drawing.RectangleF axisRect = new System.Drawing.RectangleF(
                GM,
                fAxisScreenPosYMaxFull,
                au - GM - IM,
                fHeightFull);

            axisRect.Intersect(m_viewXY.AU);


            // This is the point count, twice the value count, so labelCount > 2 means at least two
            // label values.
            int labelCount = fTickPoints.Length;

            // Grid strips are drawn before the axis, so that they don't cover it.
            if (drawGrid)
            {
              if (xyAxisGridStrips == XYAxisGridStrips.Both || xyAxisGridStrips == XYAxisGridStrips.Y)
              {
                // Every axis gets strips in stacked or segmented layout. In layered layout, only
                // the axis at yGridAxisIndex does.
                bool bDrawStrips = yAxesLayout == YAxesLayout.Stacked ||
                                   yAxesLayout == YAxesLayout.Segmented ||
                                   i_axis == yGridAxisIndex;

                if (bDrawStrips)
                {
                  if (a.m_bCustomTicksEnabled)
                  {
                    // Custom tick grid drawing
                    var customTicksCount = a.WVB.Count;

                    // Custom ticks in WVB are used in pairs (0,1), (2,3) and so on, because ticki
                    // is also advanced inside the loop. With 5 ticks, the last one has no partner
                    // and gives no strip.
                    if (customTicksCount > 1)
                    {
                      for (int ticki = 0; ticki < customTicksCount; ticki++)
                      {
                        var tick = a.WVB[ticki];

                        float start = MathRoutines.RoundToInt(a.PJE(tick.m_dValue, fAxisScreenPosYMaxFull, fHeightFull));

                        ticki++;

                        if (ticki < customTicksCount)
                        {
                          var tickNext = a.WVB[ticki];

                          float end = MathRoutines.RoundToInt(a.PJE(tickNext.m_dValue, fAxisScreenPosYMaxFull,
                            fHeightFull));

                          float yStart = 0;
                          float yEnd = 0;

                          bool bDraw = false;

                          // Both ends present, direction does not care.
                          if (ExtensionsClass.AC(axisLabelValues, tick.m_dValue) &&
                              ExtensionsClass.AC(axisLabelValues, tickNext.m_dValue))
                          {
                            yStart = start;
                            yEnd = end;
                            bDraw = true;
                          }
                          // Only the start tick present, strip ends at range max.
                          else if (ExtensionsClass.AC(axisLabelValues, tick.m_dValue) &&
                                      !ExtensionsClass.AC(axisLabelValues, tickNext.m_dValue))
                          {
                            yStart = start;
                            yEnd = MathRoutines.RoundToInt(a.PJE(a.m_dMaximum, fAxisScreenPosYMaxFull, fHeightFull));
                            bDraw = true;
                          }
                          // Only the end tick present, strip starts at range min.
                          else if (!ExtensionsClass.AC(axisLabelValues, tick.m_dValue) &&
                                        ExtensionsClass.AC(axisLabelValues, tickNext.m_dValue))
                          {
                            yStart = MathRoutines.RoundToInt(a.PJE(a.m_dMinimum, fAxisScreenPosYMaxFull, fHeightFull));
                            yEnd = end;
                            bDraw = true;
                          }

                          // Ranges out of bounds are not drawn.
                          if (bDraw)
                          {
                            // The strip spans the full width from GM to au minus IM. Its top is
                            // the smaller end Y and its height the distance between the ends, so
                            // reversed axes give the same rectangle.
                            System.Drawing.RectangleF range = new System.Drawing.RectangleF();

                            range.X = GM;
                            range.Width = au - IM - GM;

                            range.Height = Math.Abs(yStart - yEnd);
                            range.Y = Math.Min(yStart, yEnd);

                            YL.Add(range);
                          }
                        }
                      }
                    }
                  }
                  else
                  {
                    // Standard labels
                    if (labelCount > 2)
                    {
                      // Standard strips need at least two values, because the strip height comes
                      // from the first two tick points.
                      int start = 0;
                      int labelValuesCount = axisLabelValues.Length;

                      // QZB is overwritten with successive label values while it is zero or
                      // ChartTools.IB returns true for it, stopping at the end of the array.
                      while ((ChartTools.IB(a.QZB) || a.QZB == 0) && start < labelValuesCount)
                        a.QZB = axisLabelValues[start++];

                      // The strip period is two label steps: one strip, then one gap.
                      double interval = (axisLabelValues[1] - axisLabelValues[0]) * 2;

                      int indexOffset = 0;
                      
                      // If the first label's phase within the period differs from QZB's by more
                      // than an eighth of the period, strips start one label later. Example:
                      // labels 0, 10, 20 give period 20. With QZB 10, the difference is 10 > 2.5,
                      // so indexOffset becomes 2 and QZB becomes 10.
                      if (interval / 8 <
                          Math.Abs(Math.Abs(axisLabelValues[0] % interval) - Math.Abs(a.QZB % interval)))
                      {
                        a.QZB = axisLabelValues[1];
                        indexOffset = 2;
                      }
                      else
                        a.QZB = axisLabelValues[0];

                      System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF();

                      labelRect.X = GM;
                      labelRect.Y = HM;
                      labelRect.Width = au - IM - GM;

                      int iAreaIndex = indexOffset;

                      // YL is emptied here before the standard strips are collected.
                      YL.Clear();

                      int tickCount2 = fTickPoints.Length;
                      labelRect.Y = fTickPoints[2].Y;
                      float height = Math.Abs(fTickPoints[0].Y - fTickPoints[2].Y);

                      var yDirectionMultiplier = a.m_bReversed ? 1f : -1f;

                      // Each step of 4 points skips one label interval, giving alternating strips.
                      // A strip ends at point iAreaIndex and starts at point iAreaIndex-2. Before
                      // the first and past the last point, the missing end is extrapolated by one
                      // interval height. Example: tick Ys of 300, 250, 200, 150 on a normal axis
                      // give a strip from 300 to 350 at index 0, then one from 200 to 250 at index
                      // 4. The loop ends once the strip leaves the segment.
                      for (; fAxisScreenPosYMaxFull <= labelRect.Y + labelRect.Height &&
                             ((fHeightFull + fAxisScreenPosYMaxFull >= labelRect.Y) && (iAreaIndex <= tickCount2 + 2));
                          iAreaIndex += 4)
                      {
                        float yEnd = 0;
                        float yStart = 0;

                        yEnd = iAreaIndex < tickCount2
                          ? fTickPoints[iAreaIndex].Y
                          : labelRect.Y + (labelRect.Height + 2.0f*height)*yDirectionMultiplier;

                        yStart = iAreaIndex <= 2 || iAreaIndex > tickCount2
                          ? yEnd - height*yDirectionMultiplier
                          : fTickPoints[iAreaIndex - 2].Y;

                        labelRect.Height = Math.Abs(yStart - yEnd);
                        labelRect.Y = Math.Min(yEnd, yStart);

                        YL.Add(labelRect);
                      }
                    }
                  }

                  // The GN.XB value is saved, axisRect is passed to GN.YB while the strips are
                  // drawn, and the saved value is passed back afterwards. The strip data is
                  // disposed right after GN.HB.
                  if (YL.Count > 0)
                  {
                    var prevMainRect = GN.XB();
                    GN.YB(axisRect);

                    A.CL gridStripData = GN.DC(YL.ToArray(),
                                          a.m_colorGrid,
                                          a.m_colorGrid, 
                                          Direction.None, 
                                          0, 
                                          a.m_colorGrid);

                    GN.HB(gridStripData, true);
                    RenderingEngine.DrawData.Dispose(gridStripData);

                    GN.YB(prevMainRect);
                  }
                }
              }
            }

            // The result of QWC on the tick points and the segment bounds is used for both the
            // major grid lines and the major ticks.
            PointFloat[] majorGridPointsAndAxisLabels = QWC(fTickPoints, fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull);

            if (drawGrid)
            {
              // Grid lines are drawn with axisRect given to GN.YB, and the previous value is
              // restored at the end.
              var prevallRect = GN.XB();
              GN.YB(axisRect);

              if (a.m_minorGrid != null && a.m_minorGrid.m_bVisible && a.m_bCustomTicksEnabled == false)
              {
                // The minor grid is drawn only without custom ticks, because WAC is built only in
                // that case. It uses one-pixel lines without antialiasing.
                LineStyle gridLineStyle = new LineStyle(null);
                gridLineStyle.m_enumAntiAliasing = LineAntialias.None;
                gridLineStyle.m_color = a.m_minorGrid.m_color;
                gridLineStyle.m_enumPattern = a.m_minorGrid.m_enumPattern;
                gridLineStyle.m_iPatternScale = a.m_minorGrid.m_iPatternScale;
                gridLineStyle.m_fWidth = 1;

                A.CL drawData;

                drawData = GN.SB( UBD(a.WAC, false ), true, gridLineStyle, false);

                GN.HB(drawData, true);
                gridLineStyle.Dispose();
              }

              if (a.m_majorGrid != null && a.m_majorGrid.m_bVisible)
              {
                LineStyle gridLineStyle = new LineStyle(null);
                gridLineStyle.m_enumAntiAliasing = LineAntialias.None;
                gridLineStyle.m_color = a.m_majorGrid.m_color;
                gridLineStyle.m_enumPattern = a.m_majorGrid.m_enumPattern;
                gridLineStyle.m_iPatternScale = a.m_majorGrid.m_iPatternScale;
                gridLineStyle.m_fWidth = 1;

                A.CL drawData = null;

                // With custom ticks, ENE yields per-line colours from the tick points, tick
                // colours and major flags, and TB draws with them. Otherwise a single colour is
                // used.
                if (a.m_bCustomTicksEnabled)
                {
                  int[] colors = null;
                  colors = a.ENE(fTickPoints, tickColorArray, isMajorTickArray, m_viewXY, at, au, a.m_majorGrid);
                  drawData = GN.TB(UBD(majorGridPointsAndAxisLabels, false ), true, gridLineStyle, false, colors);
                }
                else
                  drawData = GN.SB( UBD(majorGridPointsAndAxisLabels, false ), true, gridLineStyle, false);

                GN.HB(drawData, true);
                gridLineStyle.Dispose();
              }

              GN.YB(prevallRect);
            }

            if (drawAxes)
            {
              // The bar is rebuilt from the shifted tick X. Example for Center with thickness 5 at
              // placed X P: the tick X was P-2, space becomes P, and X becomes P-2.5, so the bar
              // spans P-2.5 to P+2.5. The rectangle is stored in EZB, and it is filled only when
              // both sides are positive.
              int space = i_axisTickPositionX;
              RectangleF labelrect = new RectangleF();

              if (a.m_enumAlignment == AlignmentHorizontal.Left)
              {
                space += (int)a.m_dAxisThickness;
                labelrect.X = space - (int)a.m_dAxisThickness;
              }
              else if (a.m_enumAlignment == AlignmentHorizontal.Center)
              {
                space += (int)a.m_dAxisThickness / 2;
                labelrect.X = space - (float)a.m_dAxisThickness / 2;
              }
              else if (a.m_enumAlignment == AlignmentHorizontal.Right)
              {
                labelrect.X = space;
              }
              labelrect.Width = (float)a.m_dAxisThickness;
              labelrect.Y = fAxisScreenPosYMax - 0.5f;
              labelrect.Height = fHeightFull;
              a.EZB = labelrect;

              if (0 < labelrect.Width && 0 < labelrect.Height)
              {
                GN.ZB(labelrect, a.m_axisColor);
              }

              // Minor ticks are drawn only when WAC holds points, the minor style is visible, and
              // custom ticks are off.
              if (a.m_minorTickStyle != null 
                  && a.WAC != null 
                  && a.WAC.Length > 0 
                  && a.m_minorTickStyle.m_bVisible 
                  && a.m_bCustomTicksEnabled == false)
              {
                LineStyle axisLineStyle = new LineStyle(null);
                axisLineStyle.m_enumAntiAliasing = LineAntialias.None;
                axisLineStyle.m_color = a.m_minorTickStyle.m_color;
                axisLineStyle.m_enumPattern = LinePattern.Solid;
                axisLineStyle.m_iPatternScale = 1;
                axisLineStyle.m_fWidth = 1;

                PointFloat[] minorTickPoints = QWC(a.WAC, fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull);

                A.CL drawData = GN.SB(minorTickPoints, true, axisLineStyle, true);
 
                GN.HB(drawData, true);
                axisLineStyle.Dispose();
              }

              if (a.m_majorTickStyle != null && fTickPoints != null && labelCount > 0 && a.m_majorTickStyle.m_bVisible)
              {
                LineStyle axisLineStyle = new LineStyle(null);
                axisLineStyle.m_enumAntiAliasing = LineAntialias.None;
                axisLineStyle.m_color = a.m_majorTickStyle.m_color;
                axisLineStyle.m_enumPattern = LinePattern.Solid;
                axisLineStyle.m_iPatternScale = 1;
                axisLineStyle.m_fWidth = 1;

                A.CL drawData = null;

                // BAC on the axis is disposed and set to null before the new major tick data is
                // built.
                RenderingEngine.DrawData.DisposeAndNull(ref a.BAC);

                if (a.m_bCustomTicksEnabled)
                {
                  // Custom ticks use tickColorArray for per-tick colours; standard ticks use the
                  // single tick style colour.
                  drawData = GN.TB(majorGridPointsAndAxisLabels, true, axisLineStyle, false, tickColorArray);
                  
                }
                else
                {
                    drawData = GN.SB(majorGridPointsAndAxisLabels, true, axisLineStyle, true);
                }
                
                GN.HB(drawData, true);
                axisLineStyle.Dispose();
              }

              if (a.m_title != null && a.m_title.m_bVisible)
              {
                int space2 = i_axisTickPositionX;
                int keep = a.m_title.m_iDistanceFromAxis;

                // With auto placement, the title is pushed past the wider of the bar thickness and
                // the longest tick (DJE's custom length counts if larger). The label gap is added,
                // plus AWB when labels show. Example: thickness 3, tick 8, gap 4 and AWB 30 move
                // it 42 px left or right. Center alignment is not moved.
                if (bAutoPlacementOfTitle)
                {
                  // Move the title depending on selected alignment, past the ticks and labels.
                  YAxisTitleAlignmentHorizontal axisAlignemnt = a.m_title.m_enumHorizAlign;
                  int lineLength = 0;
                  if (a.m_majorTickStyle != null)
                  {
                      lineLength = a.m_majorTickStyle.m_iLineLength;
                  }

                  int customTiclLength = 0;
                  if (a.m_bCustomTicksEnabled)
                  {
                    customTiclLength = a.DJE();
                    if (lineLength < customTiclLength)
                    {
                      lineLength = customTiclLength;
                    }
                  }

                  int moveAxisTitlesBy = (int)(System.Math.Max(a.m_dAxisThickness, lineLength) + a.m_fLabelTickGap);

                  if (a.m_bLabelsVisible)
                    moveAxisTitlesBy += (int)(a.AWB);

                  if (axisAlignemnt == YAxisTitleAlignmentHorizontal.Right)
                  {
                    space2 += moveAxisTitlesBy;
                  }
                  else if (axisAlignemnt == YAxisTitleAlignmentHorizontal.Left)
                  {
                    space2 -= moveAxisTitlesBy;
                  }

                  // The distance is zeroed only for the SBD call and then restored from keep, so
                  // the axis setting survives this pass.
                  a.m_title.m_iDistanceFromAxis = 0;
                }

                // Draw the Y Axis title.
                BatchTextDrawItem titleBatchTextDrawItem = SBD(a, a.m_title, space2, fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull, ref list_batchTextUnits);

                a.m_title.m_iDistanceFromAxis = keep;

                // The box centre comes from the text measured at full size and LQC. The box size
                // is measured with a font 0.9 times the title size and kept in ICB only for the
                // WBD call; ICB is then set back.
                titleBatchTextDrawItem.m_rectFTextMeasured = BG(a.m_title.m_strTitleText, a.m_title.m_font);

                PointFloat titleOffset = LQC(titleBatchTextDrawItem, BG);


                RectangleF previousTextSize = a.m_title.ICB;
                Font tempFont  = new Font(a.m_title.m_font.FontFamily, a.m_title.m_font.Size * 0.9f, a.m_title.m_font.Style);
                
                a.m_title.ICB = BG(a.m_title.m_strTitleText, tempFont);
                tempFont.Dispose();
                
                RectangleF rect = new System.Drawing.RectangleF(titleOffset.X - a.m_title.ICB.Width / 2, 
                  titleOffset.Y - a.m_title.ICB.Height/2, 
                  a.m_title.ICB.Width, 
                  a.m_title.ICB.Height);
                
                WBD(rect, 
                  new PointFloat( 
                    0.5f, 
                    0.5f ),
                  a.m_title.m_fill,
                  false,
                  System.Drawing.RectangleF.Empty, 
                  a.m_title.m_dAngle,
                  a.m_title.m_border.m_style,
                  a.m_title.m_border.m_fWidth, 
                  a.m_title.m_border.m_color1, 
                  a.m_title.m_border.m_color2  );
                
                a.m_title.ICB = previousTextSize;
              }

              if (a.m_units != null) 
              { 
                // m_rectDraw of the units is reset on every axes pass, even when the units are
                // hidden.
                a.m_units.m_rectDraw = Rectangle.Empty; 
              }

              if (a.m_units != null && a.m_units.m_bVisible  )
              {
                int space2 = i_axisTickPositionX;
                int keep = a.m_units.m_iDistanceFromAxis;

                if (bAutoPlacementOfTitle)
                {
                // Move the units depending on selected alignment, past the ticks and labels.
                YAxisTitleAlignmentHorizontal axisAlignemnt = a.m_units.m_enumHorizAlign;
                int lineLength = 0;
                if (a.m_majorTickStyle != null)
                {
                    lineLength = a.m_majorTickStyle.m_iLineLength;
                }

                // This is the same offset as the title, except that custom tick lengths are not
                // considered and the label gap is added only when labels are visible.
                int moveAxisTitlesBy = Math.Max(
                  (int) a.m_dAxisThickness,lineLength);

                if (a.m_bLabelsVisible)
                  moveAxisTitlesBy += (int)(a.m_fLabelTickGap + a.AWB);

                if (axisAlignemnt == YAxisTitleAlignmentHorizontal.Left)
                {
                  space2 -= moveAxisTitlesBy;
                }
                else if (axisAlignemnt == YAxisTitleAlignmentHorizontal.Right)
                {
                  space2 += moveAxisTitlesBy;
                }

                a.m_units.m_iDistanceFromAxis = 0;
                }

                // Units are measured with a font 0.9 times their size, both for the batch item and
                // for the background box. The font is disposed after both measurements.
                Font dummyFont = new Font(a.m_units.m_font.FontFamily, a.m_units.m_font.Size * 0.9f, a.m_units.m_font.Style);

                // Draw the Y Axis units.
                BatchTextDrawItem unitsBatchTextDrawItem = SBD(a, a.m_units, space2, fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull, ref list_batchTextUnits);

                a.m_units.m_iDistanceFromAxis = keep;

                unitsBatchTextDrawItem.m_rectFTextMeasured = BG(a.m_units.m_strTitleText, dummyFont);

                PointFloat titleOffset = LQC(unitsBatchTextDrawItem, BG);

                RectangleF previousTextSize = a.m_units.ICB;
                a.m_units.ICB = BG(a.m_units.m_strTitleText, dummyFont);
                dummyFont.Dispose();

                RectangleF rect = new System.Drawing.RectangleF(titleOffset.X - a.m_units.ICB.Width / 2, 
                  titleOffset.Y - a.m_units.ICB.Height/2,
                  a.m_units.ICB.Width,
                  a.m_units.ICB.Height);

                WBD(rect,
                  new PointFloat(
                    0.5f,
                    0.5f),
                  a.m_units.m_fill,
                  false,
                  System.Drawing.RectangleF.Empty,
                  a.m_units.m_dAngle,
                  a.m_units.m_border.m_style,
                  a.m_units.m_border.m_fWidth,
                  a.m_units.m_border.m_color1, 
                  a.m_units.m_border.m_color2);

                a.m_units.ICB = previousTextSize;
              }
            }

            // The mini scale is drawn with RectangleF.Empty given to GN.YB, and the previous value
            // is restored afterwards.
            if (a.m_miniScale != null & drawAxes)
            {
              if (a.m_miniScale.m_bVisible)
              {
                var previousSceneRect = GN.XB();
                GN.YB(RectangleF.Empty);

                int duplicatesFound = 0;
                int foundIndex = 0;

                // In layered layout, other axes whose mini scale has the same horizontal and
                // vertical alignment count as duplicates, and foundIndex becomes this axis's list
                // index. Other layouts leave both at 0, so there is no shift.
                if (yAxesLayout == YAxesLayout.Layered)
                  for (int f = 0; f < m_viewXY.m_listYAxes.Count; f++)
                  {
                    if (m_viewXY.m_listYAxes[f] == a)
                      foundIndex = f;
                    else if (m_viewXY.m_listYAxes[f].m_miniScale.m_enumHorizAlign == a.m_miniScale.m_enumHorizAlign &&
                        m_viewXY.m_listYAxes[f].m_miniScale.m_enumVertAlign == a.m_miniScale.m_enumVertAlign)
                    {
                      duplicatesFound++;
                    }
                  }

                int placementMargin = 0;
                int spaceMargin = 0;

                // Each scale is shifted by twice the preferred width per index. With width 20:
                // Left at index 2 gets 80, and Right at index 1 with 2 duplicates gets -40. Center
                // with one duplicate gets -20 for index 0 and +20 for index 1.
                if (duplicatesFound > 0)
                {
                  if (a.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                  {
                    placementMargin = a.m_miniScale.m_preferredSize.Width * (2* foundIndex);
                  }
                  else if (a.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                  {
                    placementMargin = a.m_miniScale.m_preferredSize.Width * (-(duplicatesFound + 1)) * 2 / 2
                      + foundIndex * a.m_miniScale.m_preferredSize.Width * 2
                      + a.m_miniScale.m_preferredSize.Width;
                  }
                  else if (a.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                  {
                    placementMargin = foundIndex * a.m_miniScale.m_preferredSize.Width * 2
                      - duplicatesFound * a.m_miniScale.m_preferredSize.Width * 2;
                  }
                }

                // spaceMargin is always 0 here.
                VBD(a, fAxisScreenPosYMax, fAxisScreenPosYMax + fHeightFull, placementMargin, spaceMargin, ref list_batchTextMiniScale);

                GN.YB(previousSceneRect);
              }
            }
          }
        }
      }

      {
        // Text is drawn only after all axes. Labels use the current GN.XB value. Mini-scale, title
        // and units texts are drawn with GDIRectFEmpty passed to GN.YB, then the saved value is
        // restored. Finally, all three lists go to ExtensionsClass.FB.
        GN.WB(list_batchTextLabels);

        RectangleF rect = GN.XB();

        GN.YB(GDIRectFEmpty);

        if (list_batchTextMiniScale.Count > 0)
          GN.WB(list_batchTextMiniScale);

        if (list_batchTextUnits.Count > 0)
          GN.WB(list_batchTextUnits);

        GN.YB(rect);

        ExtensionsClass.FB(list_batchTextMiniScale);
        ExtensionsClass.FB(list_batchTextUnits);
        ExtensionsClass.FB(list_batchTextLabels);
      }
    }
    catch (System.Exception E)
    {
			// Any exception is reported as a warning with its text and stack trace. Whatever
			// remains, including the queued text, is not drawn in this call.
			GJC(MessageSeverity.Warning, MessageType.Unknown, this, E.ToString(), E.StackTrace, false, E);
    }
  }

		/// <summary>
		/// Places one title or units text for an axis. Top, Center or Bottom vertical alignment
		/// uses the segment top, middle or bottom; align-to-value uses the Y that XMD returns.
		/// Horizontally, the text moves m_iDistanceFromAxis left of or right of axisPositionX, or
		/// stays on it. The anchor alignment is the opposite of the side: Top uses Far, and Left
		/// uses Near.
		/// </summary>
		private BatchTextDrawItem SBD(
			AxisY axis,
			AxisYTitle title, 
			int axisPositionX, 
			float top, 
			float bottom, 
			ref List<BatchTextDrawItem> batchItems)
		{
			float positionY;
			int positionX;
			Alignment vert;
			if( title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top )
			{
				positionY = top;
				vert = Alignment.Far;
			}
			else if( title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center )
			{
				positionY = ( top + bottom ) / 2;
				vert = Alignment.Center;
			}
			else if( title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom )
			{
				positionY = bottom;
				vert = Alignment.Near;
			}
			else // Align to value
			{
				positionY = axis.XMD( title.m_dAlignToValue );
				vert = Alignment.Center;
			}

			Alignment horiz;
			if( title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left )
			{
				positionX = axisPositionX - title.m_iDistanceFromAxis;
				horiz = Alignment.Near;
			}
			else if( title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center )
			{
				positionX = axisPositionX;
				horiz = Alignment.Center;
			}
			else
			{
				positionX = axisPositionX + title.m_iDistanceFromAxis;
				horiz = Alignment.Far;
			}

			// The Y is rounded by adding 0.5 and truncating, so 99.6 becomes 100.
			PointFloat pntTextLocation = new PointFloat( positionX, ( int )( positionY + 0.5f ) );

			// When CP is set, the text is measured into ICB first. TBD then supplies the location
			// and may change both alignments through ref.
			if(title.CP) {
				title.ICB = BG(title.m_strTitleText, title.m_font);
				pntTextLocation = TBD(title, ref vert, ref horiz);
			}

			BatchTextDrawItem Rect = new BatchTextDrawItem( 
				axis,
				title,
				title.m_strTitleText,
				pntTextLocation,
				title.m_font,
				title.m_color,
				horiz,
				vert,
				title.m_dAngle,
				ref title.ICB);

			// The measured size always uses the object's own font; RBD later overwrites it for
			// units with the smaller font.
			Rect.m_rectFTextMeasured = BG(title.m_strTitleText, title.m_font);
			
			// The shadow's items are added before the text item, so they come first in the list.
			batchItems.AddRange(title.m_shadow.HFD( Rect ));
			batchItems.Add( Rect );
			return Rect;
		}
		#endregion
	}
}
