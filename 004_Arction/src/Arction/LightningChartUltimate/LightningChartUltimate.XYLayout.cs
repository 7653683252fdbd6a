/*
 * Lays out the XY view's axes and margins in two passes. Visible X axes are measured first,
 * assigned to the top or bottom of the plot according to the X auto-placement mode, and given
 * vertical positions in MQ. When margin auto-adjust is on, the top and bottom margins are derived
 * from the title, the axis stacks, the Y axes' end labels and any scroll bars. Visible Y axes are
 * then measured, grouped per segment in a segmented layout, and given horizontal positions in YQ,
 * with left and right margins derived the same way. The results go into the control's margin
 * fields and the view's working margins, and the view's TAC is called only when a margin moved.
 */
using Arction.Licensing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Security;
using System.Windows.Forms;

namespace Arction.LightningChartUltimate
{
  /// <summary>
  /// Chart control.
  /// </summary>
  [DefaultProperty("Background")]
  [Serializable]
  [ToolboxBitmap(typeof (LightningChartUltimate), "LightningChartUltimate")]
  [Description("Chart control.")]
  public sealed partial class LightningChartUltimate : UserControl, IChartNode
  {
    /// <summary>
    /// When an auto-placement mode is on, this overwrites alignment fields on the axes, titles,
    /// units and tick styles, so a call changes the axes' own settings as well as the stored
    /// layout. The shared lists on the control carry measured sizes and alignment snapshots from
    /// each measuring loop to the position loops after it, so those steps must stay in this order.
    /// Returns at once when there is no XY view.
    /// </summary>
    private void BFC(bool useRenderDevice)
    {
      if (this.m_viewXY == null)
        return;
      // The four margins as they were on entry are kept so the end of the method can tell whether
      // anything moved. The working copies below start from the same values and are replaced as
      // each pass decides.
      int oldLeft = this.ZP;
      int oldRight = this.BQ;
      int oldTop = this.AQ;
      int oldBottom = this.CQ;
      int marginLeft = this.ZP;
      int marginTop = this.AQ;
      int marginRight = this.BQ;
      int marginBottom = this.CQ;
      // The view's working margins are reset from its configured margins on every call. Any value
      // left by an earlier auto-adjusted layout is therefore discarded before the new one is
      // computed.
      this.m_viewXY.m_iMarginLeft = this.m_viewXY.m_margins.Left;
      this.m_viewXY.m_iMarginTop = this.m_viewXY.m_margins.Top;
      this.m_viewXY.m_iMarginRight = this.m_viewXY.m_margins.Right;
      this.m_viewXY.m_iMarginBottom = this.m_viewXY.m_margins.Bottom;
      // The measurer is built from the render device's HI when useRenderDevice is true, and from
      // ER.WB otherwise. The same instance is passed to every measuring call below, so X and Y
      // sizes come from one source.
      LightningChartUltimate.ZE measurer = null;
      if (useRenderDevice)
        measurer = new LightningChartUltimate.ZE(this.m_rd.HI);
      else
        measurer = new LightningChartUltimate.ZE(ER.WB);
      Arction.LightningChartUltimate.Views.ViewXY.AxisLayout axisLayout = this.m_viewXY.m_axisLayout;
      // Sub-node owners are set when either A or B is missing, before any of the layout's settings
      // are read.
      if (axisLayout.A == null || axisLayout.B == null)
        axisLayout.SetSubNodeOwners((IObjectWithOwner) this.m_viewXY);
      // A 5-pixel gap and no margin auto-adjust are the defaults used if there is no axis layout.
      float axisGap = 5f;
      bool autoAdjustMargins = false;
      if (axisLayout != null)
      {
        axisGap = axisLayout.m_fAutoAdjustAxisGap;
        autoAdjustMargins = axisLayout.m_bAutoAdjustMargins;
      }
      // These lists are refilled in step for each visible X axis: the axis itself, its measured
      // extent, and snapshots of its label, title, units, axis and tick alignments. The title,
      // units and tick snapshots are added only when that object exists, so those lists can be
      // shorter than DQ and need not line up with it by index.
      this.DQ.Clear();
      this.EQ.Clear();
      this.FQ.Clear();
      this.GQ.Clear();
      this.HQ.Clear();
      this.IQ.Clear();
      this.JQ.Clear();
      this.KQ.Clear();
      for (int index = 0; index < this.m_viewXY.m_listXAxes.Count; ++index)
      {
        Arction.LightningChartUltimate.Axes.AxisX listXAxis = this.m_viewXY.m_listXAxes[index];
        if (listXAxis.m_bVisible)
        {
          this.DQ.Add(listXAxis);
          // The extent is measured against the width between the current left and right margins.
          // At this point ZP and BQ still hold the values from the previous call, because they are
          // only updated at the end.
          this.EQ.Add(listXAxis.AXB(axisLayout, index, measurer, this.QM - this.ZP - this.BQ));
          this.FQ.Add(listXAxis.m_enumLabelsPos);
          if (listXAxis.m_title != null)
            this.GQ.Add(listXAxis.m_title.m_enumVertAlign);
          if (listXAxis.m_units != null)
            this.HQ.Add(listXAxis.m_units.m_enumVertAlign);
          this.IQ.Add(listXAxis.m_enumAlignment);
          if (listXAxis.m_majorTickStyle != null)
            this.JQ.Add(listXAxis.m_majorTickStyle.m_enumAlignment);
          if (listXAxis.m_minorTickStyle != null)
            this.KQ.Add(listXAxis.m_minorTickStyle.m_enumAlignment);
        }
      }
      // MQ gets one slot per visible X axis; each slot receives a position in the second switch
      // further down.
      this.LQ = this.DQ.Count;
      this.MQ = new float[this.LQ];
      // By default the top starts at the view's top margin and the bottom at PM minus the bottom
      // margin minus one.
      float initialTop = (float) this.m_viewXY.m_iMarginTop;
      float initialBottom = (float) (this.PM - marginBottom - 1);
      // With auto-adjust on, a visible title, BB false and a title alignment in the
      // RightOutsideLeft to BottomOutsideLeft range of the enum, the top starts below the title
      // instead. VT is measured once and cached, then 4 is added. Example: a VT of 18 gives an
      // initial top of 22, and the bottom becomes the full PM.
      if (axisLayout != null && (autoAdjustMargins && (this.m_title != null && this.m_title.m_bVisible) && (!this.m_title.BB && this.m_title.m_enumAlign >= TitleAlignment.RightOutsideLeft && this.m_title.m_enumAlign <= TitleAlignment.BottomOutsideLeft)))
      {
        if ((double) this.m_title.VT < 0.0)
          this.m_title.VT = Arction.LightningChartUltimate.Axes.AxisX.BXB(this.m_title.m_strTitleText, this.m_title.m_font, this.m_title.m_dAngle, measurer);
        initialTop = this.m_title.VT + 4f;
        initialBottom = (float) this.PM;
      }
      float plotTop = initialTop;
      float plotBottom = initialBottom;
      float axisPosition = 0.0f;
      this.OQ = 0.0f;
      float bottomAxesHeight = 0.0f;
      // NQ is set true whenever a layout exists; Off mode then replaces it with the title
      // auto-placement flag.
      bool xTitleAutoPlacement = false;
      XAxisAutoPlacement xaxisAutoPlacement = XAxisAutoPlacement.Off;
      if (axisLayout != null)
      {
        this.NQ = true;
        xaxisAutoPlacement = axisLayout.m_XAxisAutoPlacement;
        xTitleAutoPlacement = axisLayout.m_bXAxisTitleAutoplacement;
      }
      // The first switch sizes the stacks. bottomAxesHeight covers the axes below the plot and OQ
      // the axes above, each as the sum of the axes' extents plus one gap between neighbours. Axes
      // sent to a side have their labels, titles, units and ticks realigned for that side.
      switch (xaxisAutoPlacement)
      {
        // In Off mode the axes keep their own alignment, and only titles and units may be flipped.
        // The bottom height is the largest single extent plus LQ - 1 gaps. Example: extents 20 and
        // 30 with gap 5 give 30 + 1 * 5 = 35.
        case XAxisAutoPlacement.Off:
          this.NQ = xTitleAutoPlacement;
          for (int index = 0; index < this.LQ; ++index)
          {
            Arction.LightningChartUltimate.Axes.AxisX axisX = this.DQ[index];
            if (xTitleAutoPlacement)
            {
              XAxisTitleAlignmentVertical titleAlignmentVertical = XAxisTitleAlignmentVertical.Center;
              if (axisX.m_enumAlignment == AlignmentVertical.Top)
                titleAlignmentVertical = XAxisTitleAlignmentVertical.Bottom;
              else
                titleAlignmentVertical = XAxisTitleAlignmentVertical.Top;
              if (axisX.m_title != null)
                axisX.m_title.m_enumVertAlign = titleAlignmentVertical;
              if (axisX.m_units != null)
                axisX.m_units.m_enumVertAlign = titleAlignmentVertical;
            }
            bottomAxesHeight = Math.Max(bottomAxesHeight, this.EQ[index]);
          }
          bottomAxesHeight += (float) (this.LQ - 1) * axisGap;
          break;
        // AllBottom stacks every axis below the plot: extents are summed, labels are forced to
        // Far, and LQ - 1 gaps are added. Example: extents 20, 30 and 25 with gap 5 give 75 + 10 =
        // 85.
        case XAxisAutoPlacement.AllBottom:
          for (int index = 0; index < this.LQ; ++index)
          {
            bottomAxesHeight += this.EQ[index];
            if (xTitleAutoPlacement)
            {
              if (this.DQ[index].m_title != null)
                this.DQ[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
              if (this.DQ[index].m_units != null)
                this.DQ[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
            }
            this.DQ[index].m_enumLabelsPos = Alignment.Far;
          }
          bottomAxesHeight += (float) (this.LQ - 1) * axisGap;
          break;
        // AllTop does the same upward into OQ. It also forces each axis to Top alignment and its
        // labels and tick styles to Near.
        case XAxisAutoPlacement.AllTop:
          for (int index = 0; index < this.LQ; ++index)
          {
            this.OQ += this.EQ[index];
            Arction.LightningChartUltimate.Axes.AxisX axisX = this.DQ[index];
            if (xTitleAutoPlacement)
            {
              if (axisX.m_title != null)
                axisX.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
              if (axisX.m_units != null)
                axisX.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            }
            axisX.m_enumLabelsPos = Alignment.Near;
            axisX.m_enumAlignment = AlignmentVertical.Top;
            if (axisX.m_majorTickStyle != null)
              axisX.m_majorTickStyle.m_enumAlignment = Alignment.Near;
            if (axisX.m_minorTickStyle != null)
              axisX.m_minorTickStyle.m_enumAlignment = Alignment.Near;
          }
          this.OQ += (float) (this.LQ - 1) * axisGap;
          break;
        // BottomThenTop alternates sides starting with the bottom, so even indexes go down and odd
        // ones up. The counters start at -1 and rise once per axis on their side, so each ends one
        // below that side's axis count, which is the number of gaps needed. Example: extents 20,
        // 30, 25 and 15 with gap 5 give a bottom of 20 + 25 + 5 = 50 and a top of 30 + 15 + 5 =
        // 50.
        case XAxisAutoPlacement.BottomThenTop:
          bool bottomTurn = true;
          int topCount = -1;
          int bottomCount = -1;
          for (int index = 0; index < this.LQ; ++index)
          {
            if (bottomTurn)
            {
              ++bottomCount;
              bottomAxesHeight += this.EQ[index];
              if (xTitleAutoPlacement)
              {
                if (this.DQ[index].m_title != null)
                  this.DQ[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
                if (this.DQ[index].m_units != null)
                  this.DQ[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
              }
              this.DQ[index].m_enumLabelsPos = Alignment.Far;
            }
            else
            {
              ++topCount;
              this.OQ += this.EQ[index];
              Arction.LightningChartUltimate.Axes.AxisX axisX = this.DQ[index];
              if (xTitleAutoPlacement)
              {
                if (axisX.m_title != null)
                  axisX.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
                if (axisX.m_units != null)
                  axisX.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
              }
              axisX.m_enumLabelsPos = Alignment.Near;
              axisX.m_enumAlignment = AlignmentVertical.Top;
              if (axisX.m_majorTickStyle != null)
                axisX.m_majorTickStyle.m_enumAlignment = Alignment.Near;
              if (axisX.m_minorTickStyle != null)
                axisX.m_minorTickStyle.m_enumAlignment = Alignment.Near;
            }
            bottomTurn = !bottomTurn;
          }
          // A side with zero or one axis ends with a count of -1 or 0 and gets no gap.
          if (0 < bottomCount)
            bottomAxesHeight += (float) bottomCount * axisGap;
          if (0 < topCount)
          {
            this.OQ += (float) topCount * axisGap;
            break;
          }
          break;
        // TopThenBottom mirrors BottomThenTop: even indexes go up, odd ones go down, and gaps are
        // counted the same way.
        case XAxisAutoPlacement.TopThenBottom:
          bool bottomSideTurn = false;
          int topSideCount = -1;
          int bottomSideCount = -1;
          for (int index = 0; index < this.LQ; ++index)
          {
            if (bottomSideTurn)
            {
              ++bottomSideCount;
              bottomAxesHeight += this.EQ[index];
              if (xTitleAutoPlacement)
              {
                if (this.DQ[index].m_title != null)
                  this.DQ[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
                if (this.DQ[index].m_units != null)
                  this.DQ[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
              }
              this.DQ[index].m_enumLabelsPos = Alignment.Far;
            }
            else
            {
              ++topSideCount;
              this.OQ += this.EQ[index];
              Arction.LightningChartUltimate.Axes.AxisX axisX = this.DQ[index];
              if (xTitleAutoPlacement)
              {
                if (axisX.m_title != null)
                  axisX.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
                if (axisX.m_units != null)
                  axisX.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
              }
              axisX.m_enumLabelsPos = Alignment.Near;
              axisX.m_enumAlignment = AlignmentVertical.Top;
              if (axisX.m_majorTickStyle != null)
                axisX.m_majorTickStyle.m_enumAlignment = Alignment.Near;
              if (axisX.m_minorTickStyle != null)
                axisX.m_minorTickStyle.m_enumAlignment = Alignment.Near;
            }
            bottomSideTurn = !bottomSideTurn;
          }
          if (0 < bottomSideCount)
            bottomAxesHeight += (float) bottomSideCount * axisGap;
          if (0 < topSideCount)
          {
            this.OQ += (float) topSideCount * axisGap;
            break;
          }
          break;
      }
      // With auto-adjust, the vertical margins come from content instead of the view's settings.
      // The top uses the title space plus the top axes, and the bottom uses the bottom axis stack.
      // Each is then widened for Y-axis end labels and scroll bars.
      if (autoAdjustMargins)
      {
        float topSpace = 0.0f;
        if (this.m_title != null && this.m_title.m_bVisible && (!this.m_title.BB && this.m_title.m_enumAlign >= TitleAlignment.RightOutsideLeft) && this.m_title.m_enumAlign <= TitleAlignment.BottomOutsideLeft)
        {
          if ((double) this.m_title.VT <= 0.0)
            this.m_title.VT = Arction.LightningChartUltimate.Axes.AxisX.BXB(this.m_title.m_strTitleText, this.m_title.m_font, this.m_title.m_dAngle, measurer);
          topSpace = this.m_title.VT + 4f;
        }
        // AllTop adds OQ, which includes the gaps. The alternating modes add only the extents of
        // their top-side axes, picked by index parity to match the first switch: even indexes for
        // TopThenBottom, odd for BottomThenTop.
        if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop)
          topSpace += this.OQ;
        else if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom)
        {
          for (int index = 0; index < this.LQ; ++index)
          {
            if (index % 2 == 0)
              topSpace += this.EQ[index];
          }
        }
        else if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop)
        {
          for (int index = 0; index < this.LQ; ++index)
          {
            if (index % 2 == 1)
              topSpace += this.EQ[index];
          }
        }
        marginTop = (int) topSpace;
        float topLabelHeight = 0.0f;
        float bottomLabelHeight = 0.0f;
        // For each visible Y axis, the labels at its maximum and minimum are measured. RUB is
        // tried first. When it yields null or empty text, the value is formatted instead, and with
        // auto-formatting on, MUB derives the time format from the axis range.
        for (int index = 0; index < this.m_viewXY.m_listYAxes.Count; ++index)
        {
          Arction.LightningChartUltimate.Axes.AxisY listYAxis = this.m_viewXY.m_listYAxes[index];
          if (listYAxis.m_bVisible)
          {
            string maxLabel = listYAxis.RUB(listYAxis.m_dMaximum);
            if (maxLabel == null || maxLabel.Length == 0)
            {
              if (listYAxis.m_bAutoFormatLabels)
              {
                string timeFormat = Arction.LightningChartUltimate.Axes.AxisBase.MUB(listYAxis.m_dMaximum - listYAxis.m_dMinimum);
                maxLabel = listYAxis.FormatAxisValue(listYAxis.m_dMaximum, timeFormat, listYAxis.m_strLabelsNumberFormat);
              }
              else
                maxLabel = listYAxis.FormatAxisValue(listYAxis.m_dMaximum, listYAxis.m_strLabelsTimeFormat, listYAxis.m_strLabelsNumberFormat);
            }
            string minLabel = listYAxis.RUB(listYAxis.m_dMinimum);
            if (minLabel == null || minLabel.Length == 0)
            {
              if (listYAxis.m_bAutoFormatLabels)
              {
                string timeFormat = Arction.LightningChartUltimate.Axes.AxisBase.MUB(listYAxis.m_dMaximum - listYAxis.m_dMinimum);
                minLabel = listYAxis.FormatAxisValue(listYAxis.m_dMinimum, timeFormat, listYAxis.m_strLabelsNumberFormat);
              }
              else
                minLabel = listYAxis.FormatAxisValue(listYAxis.m_dMinimum, listYAxis.m_strLabelsTimeFormat, listYAxis.m_strLabelsNumberFormat);
            }
            Font labelsFont = listYAxis.m_labelsFont;
            // On a reversed axis the minimum label feeds the top height and the maximum label the
            // bottom. The largest value over all axes wins on each side.
            if (listYAxis.m_bReversed)
            {
              topLabelHeight = Math.Max(topLabelHeight, Arction.LightningChartUltimate.Axes.AxisX.BXB(minLabel, labelsFont, listYAxis.m_dLabelsAngle, measurer));
              bottomLabelHeight = Math.Max(bottomLabelHeight, Arction.LightningChartUltimate.Axes.AxisX.BXB(maxLabel, labelsFont, listYAxis.m_dLabelsAngle, measurer));
            }
            else
            {
              topLabelHeight = Math.Max(topLabelHeight, Arction.LightningChartUltimate.Axes.AxisX.BXB(maxLabel, labelsFont, listYAxis.m_dLabelsAngle, measurer));
              bottomLabelHeight = Math.Max(bottomLabelHeight, Arction.LightningChartUltimate.Axes.AxisX.BXB(minLabel, labelsFont, listYAxis.m_dLabelsAngle, measurer));
            }
          }
        }
        // The top margin has to clear the full top label height. The bottom takes the larger of
        // the bottom axis stack and half the bottom label height. Example: a stack of 50 and a
        // label height of 14 give 50; with no bottom axes the result is 7.
        marginTop = Math.Max(marginTop, (int) topLabelHeight);
        marginBottom = (int) Math.Max(bottomAxesHeight, bottomLabelHeight / 2f);
        // Scroll bars placed below or above the graph can only enlarge a margin. Below uses offset
        // Y plus height plus twice the border width, e.g. 10 + 16 + 2 * 1 = 28. Above negates the
        // offset, so an offset of -10 gives the same 28.
        if (this.m_listScrollBars != null)
        {
          foreach (ScrollBar scrollBar in this.m_listScrollBars)
          {
            if (scrollBar.m_alignment == ScrollBarAlignment.BelowGraph)
            {
              int scrollBarSpace = (int) (scrollBar.m_offset.Y + scrollBar.m_size.Height + scrollBar.m_border.m_fWidth * 2f);
              if (marginBottom < scrollBarSpace)
                marginBottom = scrollBarSpace;
            }
            else if (scrollBar.m_alignment == ScrollBarAlignment.AboveGraph)
            {
              int scrollBarSpace = (int) (-scrollBar.m_offset.Y + scrollBar.m_size.Height + scrollBar.m_border.m_fWidth * 2f);
              if (marginTop < scrollBarSpace)
                marginTop = scrollBarSpace;
            }
          }
        }
        // plotTop takes the larger of the title-and-axes space and the top label height. The
        // scroll bar growth applied to marginTop above is not included here.
        plotTop = Math.Max(topSpace, topLabelHeight);
      }
      else
      {
        // Without auto-adjust, the vertical margins are the view's configured ones, as reset at
        // the start of the method.
        marginTop = this.m_viewXY.m_iMarginTop;
        marginBottom = this.m_viewXY.m_iMarginBottom;
        plotTop = (float) marginTop;
      }
      // X axes below the plot are positioned starting from this value.
      plotBottom = (float) (this.PM - marginBottom);
      // The second switch turns the stack sizes into positions in MQ. Bottom axes start at
      // plotBottom and step by extent plus gap in one direction; top axes start at plotTop and
      // step the other way. Example for BottomThenTop with plotBottom 400, plotTop 50, extents 20,
      // 30, 25 and 15, and gap 5: MQ becomes 400, 50, 425, 15.
      switch (xaxisAutoPlacement)
      {
        // In Off mode every X axis gets the same position, plotTop + 1.
        case XAxisAutoPlacement.Off:
          for (int index = 0; index < this.LQ; ++index)
            this.MQ[index] = plotTop + 1f;
          break;
        case XAxisAutoPlacement.AllBottom:
          axisPosition = plotBottom;
          for (int index = 0; index < this.LQ; ++index)
          {
            this.MQ[index] = axisPosition;
            axisPosition += this.EQ[index] + axisGap;
          }
          break;
        case XAxisAutoPlacement.AllTop:
          axisPosition = plotTop;
          for (int index = 0; index < this.LQ; ++index)
          {
            this.MQ[index] = axisPosition;
            axisPosition -= this.EQ[index] + axisGap;
          }
          break;
        case XAxisAutoPlacement.BottomThenTop:
          bool isBottomAxis = true;
          float bottomPosition = plotBottom;
          float topPosition = plotTop;
          for (int index = 0; index < this.LQ; ++index)
          {
            if (isBottomAxis)
            {
              this.MQ[index] = bottomPosition;
              bottomPosition += this.EQ[index] + axisGap;
            }
            else
            {
              this.MQ[index] = topPosition;
              topPosition -= this.EQ[index] + axisGap;
            }
            isBottomAxis = !isBottomAxis;
          }
          break;
        case XAxisAutoPlacement.TopThenBottom:
          bool isBottomSide = false;
          float bottomSidePosition = plotBottom;
          float topSidePosition = plotTop;
          for (int index = 0; index < this.LQ; ++index)
          {
            if (isBottomSide)
            {
              this.MQ[index] = bottomSidePosition;
              bottomSidePosition += this.EQ[index] + axisGap;
            }
            else
            {
              this.MQ[index] = topSidePosition;
              topSidePosition -= this.EQ[index] + axisGap;
            }
            isBottomSide = !isBottomSide;
          }
          break;
      }
      // Top and bottom are stored here, before EGD runs and before the Y pass queries segment
      // heights.
      this.AQ = marginTop;
      this.CQ = marginBottom;
      this.m_viewXY.m_iMarginTop = marginTop;
      this.m_viewXY.m_iMarginBottom = marginBottom;
      if (axisLayout != null)
        axisLayout.EGD(this.m_viewXY);
      // In the Segmented layout with no segments, segmentAxes stays empty, so the first Y loop
      // measures nothing.
      bool hasSegments = axisLayout.m_listYAxisSegments != null && 0 < axisLayout.m_listYAxisSegments.Count;
      YAxesLayout yaxesLayout = YAxesLayout.Layered;
      YAxisAutoPlacement yaxisAutoPlacement = YAxisAutoPlacement.Off;
      if (axisLayout != null)
      {
        yaxesLayout = axisLayout.m_YAxesLayout;
        yaxisAutoPlacement = axisLayout.m_YAxisAutoPlacement;
      }
      // The Y lists mirror the X ones. WQ records the PQ index of each measured axis and QQ its
      // width plus one gap; the remaining lists are alignment snapshots, added only when the
      // object exists.
      this.PQ.Clear();
      this.QQ.Clear();
      this.WQ.Clear();
      this.RQ.Clear();
      this.SQ.Clear();
      this.TQ.Clear();
      this.UQ.Clear();
      this.VQ.Clear();
      int yAxisCount = this.m_viewXY.m_listYAxes.Count;
      this.AR = 0.0f;
      float rightWidth = 0.0f;
      if (this.m_viewXY != null && this.m_viewXY.m_listYAxes != null)
      {
        for (int index = 0; index < this.m_viewXY.m_listYAxes.Count; ++index)
        {
          if (this.m_viewXY.m_listYAxes[index].m_bVisible)
            this.PQ.Add(this.m_viewXY.m_listYAxes[index]);
        }
      }
      this.XQ = this.PQ.Count;
      // Maps each segment index to the PQ indexes of its axes, in PQ order. It is filled only for
      // a Segmented layout that has segments.
      Dictionary<int, List<int>> segmentAxes = new Dictionary<int, List<int>>();
      if (yaxesLayout == YAxesLayout.Segmented)
      {
        if (hasSegments)
        {
          for (int index = 0; index < this.XQ; ++index)
          {
            int segmentIndex = this.PQ[index].m_iSegmentIndex;
            if (!segmentAxes.ContainsKey(segmentIndex))
              segmentAxes.Add(segmentIndex, new List<int>());
            segmentAxes[segmentIndex].Add(index);
          }
        }
        // Within each segment the alternation restarts. placeRight begins false for LeftThenRight
        // and true for RightThenLeft, and it flips after each axis only in those two modes.
        foreach (int key in segmentAxes.Keys)
        {
          List<int> axisIndexList;
          segmentAxes.TryGetValue(key, out axisIndexList);
          bool placeRight = yaxisAutoPlacement == YAxisAutoPlacement.RightThenLeft;
          int indexCount = axisIndexList.Count;
          for (int index = 0; index < indexCount; ++index)
          {
            int axisIndex = axisIndexList[index];
            Arction.LightningChartUltimate.Axes.AxisY axisY = this.PQ[axisIndex];
            bool isRightSide;
            switch (yaxisAutoPlacement)
            {
              case YAxisAutoPlacement.AllRight:
                isRightSide = true;
                break;
              case YAxisAutoPlacement.LeftThenRight:
              case YAxisAutoPlacement.RightThenLeft:
                // This side follows the alternation within the segment.
                isRightSide = placeRight;
                break;
              default:
                isRightSide = false;
                break;
            }
            float graphSegmentTop;
            float graphSegmentHeight;
            // The axis's graph segment height is queried so the width can be measured against it.
            // VE is set from JXB(true) before NXB runs, an order both Y loops keep.
            axisY.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
            this.WQ.Add(axisIndex);
            axisY.VE = axisY.JXB(true);
            float axisWidth = axisY.NXB(graphSegmentHeight, axisLayout, isRightSide, axisIndex, measurer);
            this.QQ.Add(axisWidth + axisGap);
            if (axisY.m_title != null)
              this.RQ.Add(axisY.m_title.m_enumHorizAlign);
            if (axisY.m_units != null)
              this.SQ.Add(axisY.m_units.m_enumHorizAlign);
            this.TQ.Add(axisY.m_enumAlignment);
            if (axisY.m_majorTickStyle != null)
              this.UQ.Add(axisY.m_majorTickStyle.m_enumAlignment);
            if (axisY.m_minorTickStyle != null)
              this.VQ.Add(axisY.m_minorTickStyle.m_enumAlignment);
            // Per segment, found through DFC with the segment key, widths go into WPB for axes
            // counted as left-hand and XPB for those counted as right-hand. AllLeft uses WPB,
            // AllRight uses XPB, the alternating modes follow placeRight, and Off adds to neither.
            if (yaxisAutoPlacement == YAxisAutoPlacement.AllLeft)
            {
              axisLayout.m_listYAxisSegments[this.DFC(axisLayout, key)].WPB += axisWidth;
            }
            else if (yaxisAutoPlacement == YAxisAutoPlacement.AllRight)
            {
              axisLayout.m_listYAxisSegments[this.DFC(axisLayout, key)].XPB += axisWidth;
            }
            else if (yaxisAutoPlacement == YAxisAutoPlacement.LeftThenRight || yaxisAutoPlacement == YAxisAutoPlacement.RightThenLeft)
            {
              if (placeRight)
                axisLayout.m_listYAxisSegments[this.DFC(axisLayout, key)].XPB += axisWidth;
              else
                axisLayout.m_listYAxisSegments[this.DFC(axisLayout, key)].WPB += axisWidth;
              placeRight = !placeRight;
            }
          }
        }
      }
      else
      {
        // Without segments, the side is chosen by overall PQ index: LeftThenRight puts odd indexes
        // on the right, RightThenLeft puts even ones there. A negative VE after measuring is
        // raised to 0 here.
        for (int index = 0; index < this.XQ; ++index)
        {
          Arction.LightningChartUltimate.Axes.AxisY axisY = this.PQ[index];
          bool isRightSide;
          switch (yaxisAutoPlacement)
          {
            case YAxisAutoPlacement.AllRight:
              isRightSide = true;
              break;
            case YAxisAutoPlacement.LeftThenRight:
              isRightSide = index % 2 == 1;
              break;
            case YAxisAutoPlacement.RightThenLeft:
              isRightSide = index % 2 == 0;
              break;
            default:
              isRightSide = false;
              break;
          }
          float graphSegmentTop;
          float graphSegmentHeight;
          axisY.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
          this.WQ.Add(index);
          axisY.VE = axisY.JXB(true);
          float axisWidth = axisY.NXB(graphSegmentHeight, axisLayout, isRightSide, index, measurer);
          if (axisY.VE < 0)
            axisY.VE = 0;
          this.QQ.Add(axisWidth + axisGap);
          if (axisY.m_title != null)
            this.RQ.Add(axisY.m_title.m_enumHorizAlign);
          if (axisY.m_units != null)
            this.SQ.Add(axisY.m_units.m_enumHorizAlign);
          this.TQ.Add(axisY.m_enumAlignment);
          if (axisY.m_majorTickStyle != null)
            this.UQ.Add(axisY.m_majorTickStyle.m_enumAlignment);
          if (axisY.m_minorTickStyle != null)
            this.VQ.Add(axisY.m_minorTickStyle.m_enumAlignment);
        }
      }
      // YQ gets one horizontal position per visible Y axis. AR and rightWidth collect the total
      // width needed left and right of the plot.
      this.YQ = new float[this.XQ];
      float leftEdge = (float) this.m_viewXY.m_margins.Left;
      float rightEdge = (float) (this.QM - this.m_viewXY.m_margins.Right - 1);
      float plotLeft = leftEdge;
      float plotRight = rightEdge;
      this.AR = 0.0f;
      rightWidth = 0.0f;
      this.ZQ = true;
      if (axisLayout != null)
      {
        bool yTitleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
        YAxisAutoPlacement placement = axisLayout.m_YAxisAutoPlacement;
        switch (placement)
        {
          // Off sums all QQ entries plus XQ - 1 gaps into AR; with auto-adjust this becomes the
          // widest entry plus one gap. Since each entry already holds a gap, QQ values 45 and 35
          // with gap 5 give 85, or 50 with auto-adjust. When title placement is automatic, the
          // title alignment is Left if the major ticks are Far and Right otherwise.
          case YAxisAutoPlacement.Off:
            float widestAxis = 0.0f;
            this.ZQ = yTitleAutoPlacement;
            for (int index = 0; index < this.XQ; ++index)
            {
              float axisWidth = this.QQ[index];
              if ((double) widestAxis < (double) axisWidth)
                widestAxis = axisWidth;
              this.AR += axisWidth;
              if (yTitleAutoPlacement)
              {
                Arction.LightningChartUltimate.Axes.AxisY axisY = this.PQ[index];
                YAxisTitleAlignmentHorizontal titleAlignmentHorizontal = YAxisTitleAlignmentHorizontal.Center;
                if (axisY.m_majorTickStyle != null)
                  titleAlignmentHorizontal = axisY.m_majorTickStyle.m_enumAlignment != Alignment.Far ? YAxisTitleAlignmentHorizontal.Right : YAxisTitleAlignmentHorizontal.Left;
                if (axisY.m_title != null)
                  axisY.m_title.m_enumHorizAlign = titleAlignmentHorizontal;
                if (axisY.m_units != null)
                  axisY.m_units.m_enumHorizAlign = titleAlignmentHorizontal;
              }
            }
            this.AR += (float) (this.XQ - 1) * axisGap;
            if (!autoAdjustMargins)
              break;
            this.AR = widestAxis + axisGap;
            break;
          // AllRight forces every axis, its ticks and its titles to the right. Layered keeps the
          // sum of QQ entries, and Stacked uses only the widest, since all axes share one
          // position. Segmented uses the largest XPB among the segments in use plus XQ gaps.
          case YAxisAutoPlacement.AllRight:
            float widestRightAxis = 0.0f;
            for (int index = 0; index < this.XQ; ++index)
            {
              float axisWidth = this.QQ[index];
              if ((double) widestRightAxis < (double) axisWidth)
                widestRightAxis = axisWidth;
              rightWidth += axisWidth;
              Arction.LightningChartUltimate.Axes.AxisY axisY = this.PQ[index];
              if (yTitleAutoPlacement)
              {
                if (axisY.m_title != null)
                  axisY.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
                if (axisY.m_units != null)
                  axisY.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
              }
              axisY.m_enumAlignment = AlignmentHorizontal.Right;
              if (axisY.m_majorTickStyle != null)
                axisY.m_majorTickStyle.m_enumAlignment = Alignment.Far;
              if (axisY.m_minorTickStyle != null)
                axisY.m_minorTickStyle.m_enumAlignment = Alignment.Far;
            }
            if (yaxesLayout == YAxesLayout.Stacked)
            {
              rightWidth = widestRightAxis;
              break;
            }
            if (yaxesLayout != YAxesLayout.Segmented || !hasSegments)
              break;
            int rightSegmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
            rightWidth = axisLayout.m_listYAxisSegments[rightSegmentKey].XPB;
            for (int index = 1; index < this.XQ; ++index)
            {
              rightSegmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
              rightWidth = Math.Max(rightWidth, axisLayout.m_listYAxisSegments[rightSegmentKey].XPB);
            }
            rightWidth += (float) this.XQ * axisGap;
            break;
          // AllLeft mirrors AllRight into AR, using Left and Near alignment.
          case YAxisAutoPlacement.AllLeft:
            float widestLeftAxis = 0.0f;
            for (int index = 0; index < this.XQ; ++index)
            {
              float axisWidth = this.QQ[index];
              if ((double) widestLeftAxis < (double) axisWidth)
                widestLeftAxis = axisWidth;
              this.AR += axisWidth;
              Arction.LightningChartUltimate.Axes.AxisY axisY = this.PQ[index];
              if (yTitleAutoPlacement)
              {
                if (axisY.m_title != null)
                  axisY.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
                if (axisY.m_units != null)
                  axisY.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
              }
              axisY.m_enumAlignment = AlignmentHorizontal.Left;
              if (axisY.m_majorTickStyle != null)
                axisY.m_majorTickStyle.m_enumAlignment = Alignment.Near;
              if (axisY.m_minorTickStyle != null)
                axisY.m_minorTickStyle.m_enumAlignment = Alignment.Near;
            }
            if (yaxesLayout == YAxesLayout.Stacked)
            {
              this.AR = widestLeftAxis;
              break;
            }
            if (yaxesLayout != YAxesLayout.Segmented || !hasSegments)
              break;
            int leftSegmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
            this.AR = axisLayout.m_listYAxisSegments[leftSegmentKey].WPB;
            for (int index = 1; index < this.XQ; ++index)
            {
              leftSegmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
              this.AR = Math.Max(this.AR, axisLayout.m_listYAxisSegments[leftSegmentKey].WPB);
            }
            this.AR += (float) this.XQ * axisGap;
            break;
          // RightThenLeft passes each axis index to CFC together with running positions, counters,
          // totals and the side flag by reference. In a segmented layout the side flag restarts at
          // right for each segment. Stacked takes the totals plus count gaps; Segmented takes the
          // largest per-segment WPB and XPB plus count + 1 gaps; Layered adds count gaps only when
          // a count is positive.
          case YAxisAutoPlacement.RightThenLeft:
          {
            float rightPosition = plotRight;
            // The starting left position here is plotLeft + 1, whereas LeftThenRight below starts
            // at plotLeft.
            float leftPosition = plotLeft + 1f;
            int leftCount = -1;
            int rightCount = -1;
            float leftTotal = 0.0f;
            float rightTotal = 0.0f;
            bool rightNext = true;
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (hasSegments)
              {
                foreach (int key in segmentAxes.Keys)
                {
                  List<int> axisIndexList;
                  segmentAxes.TryGetValue(key, out axisIndexList);
                  int indexCount = axisIndexList.Count;
                  rightNext = true;
                  for (int index = 0; index < indexCount; ++index)
                  {
                    int axisIndex = axisIndexList[index];
                    this.CFC(ref rightWidth, yTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftCount, ref rightCount, ref leftTotal, ref rightTotal, ref rightNext, axisIndex);
                  }
                }
              }
            }
            else
            {
              int axisCount = this.PQ.Count;
              for (int index = 0; index < axisCount; ++index)
                this.CFC(ref rightWidth, yTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftCount, ref rightCount, ref leftTotal, ref rightTotal, ref rightNext, index);
            }
            if (yaxesLayout == YAxesLayout.Stacked)
            {
              this.AR = leftTotal + (float) leftCount * axisGap;
              rightWidth = rightTotal + (float) rightCount * axisGap;
              break;
            }
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (hasSegments)
              {
                int segmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
                this.AR = axisLayout.m_listYAxisSegments[segmentKey].WPB;
                for (int index = 1; index < this.XQ; ++index)
                {
                  segmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
                  this.AR = Math.Max(this.AR, axisLayout.m_listYAxisSegments[segmentKey].WPB);
                }
                this.AR += (float) (leftCount + 1) * axisGap;
                segmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
                rightWidth = axisLayout.m_listYAxisSegments[segmentKey].XPB;
                for (int index = 1; index < this.XQ; ++index)
                {
                  segmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
                  rightWidth = Math.Max(rightWidth, axisLayout.m_listYAxisSegments[segmentKey].XPB);
                }
                rightWidth += (float) (rightCount + 1) * axisGap;
              }
              break;
            }
            if (0 < rightCount)
              rightWidth += (float) rightCount * axisGap;
            if (0 >= leftCount)
              break;
            this.AR += (float) leftCount * axisGap;
            break;
          }
          // LeftThenRight follows the same procedure, with the side flag starting on the left.
          case YAxisAutoPlacement.LeftThenRight:
          {
            float rightPosition = plotRight;
            float leftPosition = plotLeft;
            int leftCount = -1;
            int rightCount = -1;
            float leftTotal = 0.0f;
            float rightTotal = 0.0f;
            bool rightNext = false;
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (hasSegments)
              {
                foreach (int key in segmentAxes.Keys)
                {
                  List<int> axisIndexList;
                  segmentAxes.TryGetValue(key, out axisIndexList);
                  int indexCount = axisIndexList.Count;
                  rightNext = false;
                  for (int index = 0; index < indexCount; ++index)
                  {
                    int axisIndex = axisIndexList[index];
                    this.CFC(ref rightWidth, yTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftCount, ref rightCount, ref leftTotal, ref rightTotal, ref rightNext, axisIndex);
                  }
                }
              }
            }
            else
            {
              int axisCount = this.PQ.Count;
              for (int index = 0; index < axisCount; ++index)
                this.CFC(ref rightWidth, yTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftCount, ref rightCount, ref leftTotal, ref rightTotal, ref rightNext, index);
            }
            if (yaxesLayout == YAxesLayout.Stacked)
            {
              this.AR = leftTotal + (float) leftCount * axisGap;
              rightWidth = rightTotal + (float) rightCount * axisGap;
              break;
            }
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (hasSegments)
              {
                int segmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
                this.AR = axisLayout.m_listYAxisSegments[segmentKey].WPB;
                for (int index = 1; index < this.XQ; ++index)
                {
                  segmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
                  this.AR = Math.Max(this.AR, axisLayout.m_listYAxisSegments[segmentKey].WPB);
                }
                this.AR += (float) (leftCount + 1) * axisGap;
                segmentKey = this.DFC(axisLayout, this.PQ[0].m_iSegmentIndex);
                rightWidth = axisLayout.m_listYAxisSegments[segmentKey].XPB;
                for (int index = 1; index < this.XQ; ++index)
                {
                  segmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
                  rightWidth = Math.Max(rightWidth, axisLayout.m_listYAxisSegments[segmentKey].XPB);
                }
                rightWidth += (float) (rightCount + 1) * axisGap;
              }
              break;
            }
            if (0 < rightCount)
              rightWidth += (float) rightCount * axisGap;
            if (0 >= leftCount)
              break;
            this.AR += (float) leftCount * axisGap;
            break;
          }
        }
      }
      // With auto-adjust, AllLeft and AllRight each fill one side. The alternating modes use the
      // stored totals for Stacked or Segmented, and parity sums of QQ for Layered: even indexes go
      // left for LeftThenRight, odd ones for RightThenLeft. Off falls back to the configured
      // margins, with the right one less 1.
      if (axisLayout != null && autoAdjustMargins)
      {
        float leftSpace = 0.0f;
        float rightSpace = 0.0f;
        if (yaxisAutoPlacement == YAxisAutoPlacement.AllLeft)
          leftSpace += this.AR;
        else if (yaxisAutoPlacement == YAxisAutoPlacement.AllRight)
          rightSpace += rightWidth;
        else if (yaxisAutoPlacement == YAxisAutoPlacement.LeftThenRight)
        {
          if (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented)
          {
            leftSpace += this.AR;
            rightSpace += rightWidth;
          }
          else
          {
            for (int index = 0; index < this.XQ; ++index)
            {
              if (index % 2 == 0)
                leftSpace += this.QQ[index];
              else
                rightSpace += this.QQ[index];
            }
          }
        }
        else if (yaxisAutoPlacement == YAxisAutoPlacement.RightThenLeft)
        {
          if (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented)
          {
            leftSpace += this.AR;
            rightSpace += rightWidth;
          }
          else
          {
            for (int index = 0; index < this.XQ; ++index)
            {
              if (index % 2 == 1)
                leftSpace += this.QQ[index];
              else
                rightSpace += this.QQ[index];
            }
          }
        }
        else
        {
          leftSpace = (float) this.m_viewXY.m_margins.Left;
          rightSpace = (float) (this.m_viewXY.m_margins.Right - 1);
        }
        // rightWidth now holds the chosen right space, which the right margin is compared against
        // below.
        rightWidth = rightSpace;
        float leftLabelWidth = 0.0f;
        float rightLabelWidth = 0.0f;
        // For each X axis with visible labels, the first and last XI entries are taken, and they
        // are swapped when the axis is reversed. With one entry both ends use it, and with none
        // both are 0. Each such axis overwrites the pair, so the last one in DQ order decides.
        for (int index = 0; index < this.LQ; ++index)
        {
          Arction.LightningChartUltimate.Axes.AxisX axisX = this.DQ[index];
          if (axisX.m_bLabelsVisible)
          {
            float firstTick = 0.0f;
            if (0 < axisX.XI.Count)
              firstTick = axisX.XI[0];
            float lastTick = firstTick;
            if (1 < axisX.XI.Count)
              lastTick = axisX.XI[axisX.XI.Count - 1];
            if (axisX.m_bReversed)
            {
              rightLabelWidth = firstTick;
              leftLabelWidth = lastTick;
            }
            else
            {
              rightLabelWidth = lastTick;
              leftLabelWidth = firstTick;
            }
          }
        }
        // Each side margin is the larger of the axis space and half the end value. Example: a
        // leftSpace of 85 with a first entry of 60 gives 85; with an entry of 200 it gives 100.
        marginLeft = (int) Math.Max(leftSpace, leftLabelWidth / 2f);
        marginRight = (int) Math.Max(rightWidth, rightLabelWidth / 2f);
      }
      else
      {
        // Without auto-adjust, the configured side margins are used. The tick alignments
        // snapshotted in UQ and VQ are written back to the visible axes in list order, and each
        // index advances only for axes that have that tick style, matching how the lists were
        // filled.
        marginLeft = this.m_viewXY.m_margins.Left;
        marginRight = this.m_viewXY.m_margins.Right;
        int majorIndex = 0;
        int minorIndex = 0;
        for (int index = 0; index < yAxisCount; ++index)
        {
          Arction.LightningChartUltimate.Axes.AxisY listYAxis = this.m_viewXY.m_listYAxes[index];
          if (listYAxis.m_bVisible)
          {
            if (listYAxis.m_majorTickStyle != null)
              listYAxis.m_majorTickStyle.m_enumAlignment = this.UQ[majorIndex++];
            if (listYAxis.m_minorTickStyle != null)
              listYAxis.m_minorTickStyle.m_enumAlignment = this.VQ[minorIndex++];
          }
        }
      }
      // Example: with QM 800 and margins of 60 and 40, plotLeft is 59 and plotRight is 759.
      plotLeft = (float) (marginLeft - 1);
      plotRight = (float) (this.QM - marginRight - 1);
      float axisOffset = 0.0f;
      if (axisLayout != null)
      {
        // The per-segment running offsets YPB and ZPB are zeroed for every segment in use before
        // positions are handed out, so each call stacks from the plot edge again.
        if (hasSegments)
        {
          for (int index = 0; index < this.XQ; ++index)
          {
            int segmentKey = this.DFC(axisLayout, this.PQ[index].m_iSegmentIndex);
            axisLayout.m_listYAxisSegments[segmentKey].YPB = 0.0f;
            axisLayout.m_listYAxisSegments[segmentKey].ZPB = 0.0f;
          }
        }
        switch (yaxisAutoPlacement)
        {
          // Off puts every Y axis at plotLeft + 1.
          case YAxisAutoPlacement.Off:
            for (int index = 0; index < this.XQ; ++index)
              this.YQ[index] = plotLeft + 1f;
            break;
          case YAxisAutoPlacement.AllRight:
            // In Segmented AllRight, each axis sits at plotRight plus the widths already placed in
            // its own segment, so segments stack independently. A segment index outside the list
            // puts the axis at plotRight. Example: QQ values 45 and 35 in one segment with
            // plotRight 759 give 759 and 804.
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (!hasSegments)
                break;
              for (int index = 0; index < this.XQ; ++index)
              {
                int segmentIndex = this.PQ[index].m_iSegmentIndex;
                if (0 <= segmentIndex && segmentIndex < axisLayout.m_listYAxisSegments.Count)
                {
                  this.YQ[index] = plotRight + axisLayout.m_listYAxisSegments[segmentIndex].ZPB;
                  axisLayout.m_listYAxisSegments[segmentIndex].ZPB += this.QQ[index];
                }
                else
                  this.YQ[index] = plotRight;
              }
              break;
            }
            // Layered steps outward by each QQ entry, while Stacked leaves every axis at
            // plotRight. Example for Layered: 759, then 804.
            axisOffset = plotRight;
            for (int index = 0; index < this.XQ; ++index)
            {
              this.YQ[index] = axisOffset;
              if (yaxesLayout == YAxesLayout.Layered)
                axisOffset += this.QQ[index];
            }
            break;
          case YAxisAutoPlacement.AllLeft:
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (!hasSegments)
                break;
              for (int index = 0; index < this.XQ; ++index)
              {
                int segmentIndex = this.PQ[index].m_iSegmentIndex;
                if (0 <= segmentIndex && segmentIndex < axisLayout.m_listYAxisSegments.Count)
                {
                  this.YQ[index] = plotLeft - axisLayout.m_listYAxisSegments[segmentIndex].YPB;
                  axisLayout.m_listYAxisSegments[segmentIndex].YPB += this.QQ[index];
                }
                else
                  this.YQ[index] = plotLeft;
              }
              break;
            }
            // The left side mirrors this. Layered with plotLeft 59 and QQ values 45 and 35 gives
            // 59 and 14.
            axisOffset = plotLeft;
            for (int index = 0; index < this.XQ; ++index)
            {
              this.YQ[index] = axisOffset;
              if (yaxesLayout == YAxesLayout.Layered)
                axisOffset -= this.QQ[index];
            }
            break;
          // The alternating modes place axes from both edges, with right positions growing and
          // left positions shrinking. In Segmented the side restarts per segment, and the offsets
          // come from that segment's ZPB and YPB.
          case YAxisAutoPlacement.RightThenLeft:
          {
            bool onRight = true;
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (!hasSegments)
                break;
              foreach (int key in segmentAxes.Keys)
              {
                List<int> axisIndexList;
                segmentAxes.TryGetValue(key, out axisIndexList);
                onRight = true;
                int indexCount = axisIndexList.Count;
                for (int index = 0; index < indexCount; ++index)
                {
                  int axisIndex = axisIndexList[index];
                  int segmentKey = this.DFC(axisLayout, this.PQ[axisIndexList[index]].m_iSegmentIndex);
                  if (onRight)
                  {
                    this.YQ[axisIndex] = plotRight + axisLayout.m_listYAxisSegments[segmentKey].ZPB;
                    axisLayout.m_listYAxisSegments[segmentKey].ZPB += this.QQ[axisIndex];
                  }
                  else
                  {
                    this.YQ[axisIndex] = plotLeft - axisLayout.m_listYAxisSegments[segmentKey].YPB;
                    axisLayout.m_listYAxisSegments[segmentKey].YPB += this.QQ[axisIndex];
                  }
                  onRight = !onRight;
                }
              }
              break;
            }
            float rightPos = plotRight;
            float leftPos = plotLeft;
            for (int index = 0; index < this.XQ; ++index)
            {
              if (onRight)
              {
                this.YQ[index] = rightPos;
                if (yaxesLayout == YAxesLayout.Layered)
                  rightPos += this.QQ[index];
              }
              else
              {
                this.YQ[index] = leftPos;
                if (yaxesLayout == YAxesLayout.Layered)
                  leftPos -= this.QQ[index];
              }
              onRight = !onRight;
            }
            break;
          }
          // Same as RightThenLeft, except that the first axis, and in Segmented the first axis of
          // each segment, goes to the left edge.
          case YAxisAutoPlacement.LeftThenRight:
          {
            bool onRight = false;
            if (yaxesLayout == YAxesLayout.Segmented)
            {
              if (!hasSegments)
                break;
              foreach (int key in segmentAxes.Keys)
              {
                List<int> axisIndexList;
                segmentAxes.TryGetValue(key, out axisIndexList);
                onRight = false;
                int indexCount = axisIndexList.Count;
                for (int index = 0; index < indexCount; ++index)
                {
                  int axisIndex = axisIndexList[index];
                  int segmentKey = this.DFC(axisLayout, this.PQ[axisIndexList[index]].m_iSegmentIndex);
                  if (onRight)
                  {
                    this.YQ[axisIndex] = plotRight + axisLayout.m_listYAxisSegments[segmentKey].ZPB;
                    axisLayout.m_listYAxisSegments[segmentKey].ZPB += this.QQ[axisIndex];
                  }
                  else
                  {
                    this.YQ[axisIndex] = plotLeft - axisLayout.m_listYAxisSegments[segmentKey].YPB;
                    axisLayout.m_listYAxisSegments[segmentKey].YPB += this.QQ[axisIndex];
                  }
                  onRight = !onRight;
                }
              }
              break;
            }
            float rightPos = plotRight;
            float leftPos = plotLeft;
            for (int index = 0; index < this.XQ; ++index)
            {
              if (onRight)
              {
                this.YQ[index] = rightPos;
                if (yaxesLayout == YAxesLayout.Layered)
                  rightPos += this.QQ[index];
              }
              else
              {
                this.YQ[index] = leftPos;
                if (yaxesLayout == YAxesLayout.Layered)
                  leftPos -= this.QQ[index];
              }
              onRight = !onRight;
            }
            break;
          }
        }
      }
      // The final margins are written both to the control's fields and to the view.
      this.ZP = marginLeft;
      this.AQ = marginTop;
      this.BQ = marginRight;
      this.CQ = marginBottom;
      this.m_viewXY.m_iMarginLeft = marginLeft;
      this.m_viewXY.m_iMarginTop = marginTop;
      this.m_viewXY.m_iMarginBottom = marginBottom;
      this.m_viewXY.m_iMarginRight = marginRight;
      // The view's TAC runs only when at least one margin differs from its value on entry; an
      // unchanged layout returns without calling it.
      if (marginLeft == oldLeft && marginRight == oldRight && (marginTop == oldTop && marginBottom == oldBottom))
        return;
      this.m_viewXY.TAC();
    }
  }
}
