/*
 * Computes the XY view's plot margins and the positions of its visible X and Y axes in one pass;
 * the flag decides which context measures text. X axes are handled first: visible ones go into VW
 * with their heights in WW, and the X auto-placement mode picks a side for each and rewrites its
 * alignments. The top and bottom margins then follow from those heights, the chart title, the Y
 * axes' end labels and the scroll bars, and JX gets each X axis's vertical position. Y axes follow
 * the same pattern with MX, widths in NX and positions in WX, optionally grouped by segment, and
 * the left and right margins come from those widths and the X axes' end-label widths. Many list
 * and array fields are cleared and refilled on each call, and the view is told through UZB only
 * when a margin changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

namespace Arction.WPF.LightningChartUltimate;

public sealed partial class LightningChartUltimate : ContentControl, IChartNode
{
	/// <summary>
	/// Returns without touching anything when m_viewXY is null. Otherwise it reads axis settings
	/// and also rewrites them: the placement modes overwrite label, title, unit and tick alignments
	/// on the axes themselves, so calling it changes what later drawing code sees. When
	/// fromRenderDevice is true the measuring context is built from m_rd.FJ; otherwise it is built
	/// from HY.WB.
	/// </summary>
	private void ILC(bool fromRenderDevice)
	{
		if (m_viewXY == null)
		{
			return;
		}
		// The four stored margins are captured before anything changes, so the end of the method
		// can tell whether the layout moved.
		int oldMarginLeft = RW;
		int oldMarginRight = TW;
		int oldMarginTop = SW;
		int oldMarginBottom = UW;
		// The working margins start from the same stored values and are replaced as each pass
		// settles them.
		int marginLeft = RW;
		int marginTop = SW;
		int marginRight = TW;
		int marginBottom = UW;
		// The view's integer margins are reset from its configured margins before any adjustment,
		// truncated toward zero; a configured Left of 40.7 becomes 40.
		m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
		m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
		m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
		m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;
		YC measureContext = null;
		measureContext = ((!fromRenderDevice) ? new YC(HY.WB) : new YC(m_rd.FJ));
		Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
		// Owners are attached to the layout's sub-objects when either A or B is still unset,
		// before any layout value below is read.
		if (axisLayout.A == null || axisLayout.B == null)
		{
			axisLayout.SetSubNodeOwners(m_viewXY);
		}
		// These defaults apply when no layout values are read: a gap of 5 between neighbouring
		// axes and no automatic margin adjustment.
		float axisGap = 5f;
		bool autoAdjustMargins = false;
		if (axisLayout != null)
		{
			axisGap = axisLayout.m_fAutoAdjustAxisGap;
			autoAdjustMargins = axisLayout.m_bAutoAdjustMargins;
		}
		// These lists are fields reused across calls. Clearing them first keeps entries from an
		// earlier layout out of this one, and keeps index i of VW and WW on the same visible X
		// axis.
		VW.Clear();
		WW.Clear();
		XW.Clear();
		YW.Clear();
		ZW.Clear();
		EX.Clear();
		GX.Clear();
		HX.Clear();
		// Hidden axes are skipped, so VW and the other lists hold visible axes only, in
		// m_listXAxes order. The alignment lists record the settings before the placement modes
		// below overwrite them. YW, ZW, GX and HX skip any axis whose title, units or tick style
		// is null, so they can be shorter than VW.
		for (int xIndex = 0; xIndex < m_viewXY.m_listXAxes.Count; xIndex++)
		{
			Axes.AxisX axisX = m_viewXY.m_listXAxes[xIndex];
			if (!axisX.m_bVisible)
			{
				continue;
			}
			VW.Add(axisX);
			// The value from EGC is stored as this axis's height and is later summed or compared
			// to size the top and bottom margins. It is given SZ minus RW and TW, which still hold
			// the margins from the previous call at this point because they are reassigned only
			// near the end.
			WW.Add(axisX.EGC(axisLayout, xIndex, measureContext, SZ - RW - TW));
			XW.Add(axisX.m_enumLabelsPos);
			if (axisX.m_title != null)
			{
				YW.Add(axisX.m_title.m_enumVertAlign);
			}
			if (axisX.m_units != null)
			{
				ZW.Add(axisX.m_units.m_enumVertAlign);
			}
			EX.Add(axisX.m_enumAlignment);
			if (axisX.m_majorTickStyle != null)
			{
				GX.Add(axisX.m_majorTickStyle.m_enumAlignment);
			}
			if (axisX.m_minorTickStyle != null)
			{
				HX.Add(axisX.m_minorTickStyle.m_enumAlignment);
			}
		}
		// IX is the visible X axis count. JX is reallocated to that size on each call and is
		// filled by the second placement switch.
		IX = VW.Count;
		JX = new float[IX];
		float graphTop = m_viewXY.m_iMarginTop;
		float graphBottom = RZ - marginBottom - 1;
		// This applies only with auto margins on and a visible title with HB false whose alignment
		// lies in the enum range BottomCenter to LeftTop. The graph top is then pushed below the
		// title, and the graph bottom starts at RZ.
		if (axisLayout != null && autoAdjustMargins && m_title != null && m_title.m_bVisible && !m_title.HB && m_title.m_enumAlign >= TitleAlignment.BottomCenter && m_title.m_enumAlign <= TitleAlignment.LeftTop)
		{
			if (m_title.m_font.m_fontWinforms == null)
			{
				m_title.m_font.VLD();
			}
			// An EC below zero means the title height has not been measured yet. The result is
			// cached on the title so later calls skip FGC. VLD first creates the Winforms font
			// when it is missing, because FGC is given that font.
			if (m_title.EC < 0f)
			{
				m_title.EC = Axes.AxisX.FGC(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, measureContext);
			}
			graphTop = m_title.EC + 4f;
			graphBottom = RZ;
		}
		// These starting values only seed the running top and bottom positions in the alternating
		// cases of the first switch.
		float initialGraphTop = graphTop;
		float initialGraphBottom = graphBottom;
		float xAxisPosition = 0f;
		// LX collects the height of the X axes placed above the graph, and bottomAxesHeight the
		// height counted against the bottom. Both feed the margins below.
		LX = 0f;
		float bottomAxesHeight = 0f;
		bool xAxisTitleAutoPlacement = false;
		XAxisAutoPlacement xAxisAutoPlacement = XAxisAutoPlacement.Off;
		if (axisLayout != null)
		{
			// KX ends up true in every mode except Off, where it takes the title auto-placement
			// flag instead.
			KX = true;
			xAxisAutoPlacement = axisLayout.m_XAxisAutoPlacement;
			xAxisTitleAutoPlacement = axisLayout.m_bXAxisTitleAutoplacement;
		}
		// First switch: decides the side of each visible X axis, rewrites its alignments to match,
		// and totals the heights per side. Nothing gets a position yet.
		switch (xAxisAutoPlacement)
		{
		case XAxisAutoPlacement.Off:
		{
			KX = xAxisTitleAutoPlacement;
			for (int index = 0; index < IX; index++)
			{
				Axes.AxisX axis = VW[index];
				if (xAxisTitleAutoPlacement)
				{
					XAxisTitleAlignmentVertical titleAlignment = XAxisTitleAlignmentVertical.Center;
					// With title auto-placement, title and units take the opposite of the axis
					// alignment: a Top-aligned axis gets Bottom, and any other alignment gets Top.
					titleAlignment = ((axis.m_enumAlignment != AlignmentVertical.Top) ? XAxisTitleAlignmentVertical.Top : XAxisTitleAlignmentVertical.Bottom);
					if (axis.m_title != null)
					{
						axis.m_title.m_enumVertAlign = titleAlignment;
					}
					if (axis.m_units != null)
					{
						axis.m_units.m_enumVertAlign = titleAlignment;
					}
				}
				// Off leaves the axes where they are and reserves the tallest one plus one gap per
				// extra axis: heights 20 and 30 with gap 5 give 30 + 1 * 5 = 35.
				bottomAxesHeight = Math.Max(bottomAxesHeight, WW[index]);
			}
			// With no visible X axes, IX - 1 is -1 and one gap is subtracted. When margins are
			// auto-adjusted, the later Math.Max against half the bottom label height keeps
			// marginBottom at zero or above.
			bottomAxesHeight += (float)((IX - 1) * axisGap);
			break;
		}
		case XAxisAutoPlacement.AllBottom:
		{
			// AllBottom stacks every axis under the graph, so the heights are summed: 20 and 30
			// with gap 5 give 55. Labels are forced to Far and titles to Top.
			for (int index = 0; index < IX; index++)
			{
				bottomAxesHeight += WW[index];
				if (xAxisTitleAutoPlacement)
				{
					if (VW[index].m_title != null)
					{
						VW[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
					}
					if (VW[index].m_units != null)
					{
						VW[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
					}
				}
				VW[index].m_enumLabelsPos = Alignment.Far;
			}
			bottomAxesHeight += (float)((IX - 1) * axisGap);
			break;
		}
		case XAxisAutoPlacement.AllTop:
		{
			// AllTop mirrors AllBottom above the graph. Heights add into LX, and labels, tick
			// styles and axis alignment are forced to Near and Top.
			for (int index = 0; index < IX; index++)
			{
				LX += WW[index];
				Axes.AxisX axis = VW[index];
				if (xAxisTitleAutoPlacement)
				{
					if (axis.m_title != null)
					{
						axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
					}
					if (axis.m_units != null)
					{
						axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
					}
				}
				axis.m_enumLabelsPos = Alignment.Near;
				axis.m_enumAlignment = AlignmentVertical.Top;
				if (axis.m_majorTickStyle != null)
				{
					axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
				}
				if (axis.m_minorTickStyle != null)
				{
					axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
				}
			}
			LX += (float)((IX - 1) * axisGap);
			break;
		}
		case XAxisAutoPlacement.BottomThenTop:
		{
			// BottomThenTop alternates sides, starting at the bottom: indexes 0, 2, 4 go below and
			// 1, 3, 5 go above. The gap counters start at -1, so n axes on one side add n - 1
			// gaps. With heights 20, 30 and 10 and gap 5, the bottom gets 20 + 10 + 5 = 35 and LX
			// gets 30 with no gap.
			bool bottomTurn = true;
			float bottomPosition = initialGraphBottom;
			float topPosition = initialGraphTop + 1f;
			int topGapCount = -1;
			int bottomGapCount = -1;
			for (int index = 0; index < IX; index++)
			{
				if (bottomTurn)
				{
					bottomGapCount++;
					bottomPosition += WW[index];
					bottomAxesHeight += WW[index];
					if (xAxisTitleAutoPlacement)
					{
						if (VW[index].m_title != null)
						{
							VW[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
						}
						if (VW[index].m_units != null)
						{
							VW[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
						}
					}
					VW[index].m_enumLabelsPos = Alignment.Far;
				}
				else
				{
					topGapCount++;
					topPosition -= WW[index];
					LX += WW[index];
					Axes.AxisX axis = VW[index];
					if (xAxisTitleAutoPlacement)
					{
						if (axis.m_title != null)
						{
							axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
						}
						if (axis.m_units != null)
						{
							axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
						}
					}
					axis.m_enumLabelsPos = Alignment.Near;
					axis.m_enumAlignment = AlignmentVertical.Top;
					if (axis.m_majorTickStyle != null)
					{
						axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
					}
					if (axis.m_minorTickStyle != null)
					{
						axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
					}
				}
				bottomTurn = !bottomTurn;
			}
			// Only a positive count adds gaps, so a side with zero or one axis gets none.
			if (0 < bottomGapCount)
			{
				bottomAxesHeight += (float)(bottomGapCount * axisGap);
			}
			if (0 < topGapCount)
			{
				LX += (float)(topGapCount * axisGap);
			}
			break;
		}
		case XAxisAutoPlacement.TopThenBottom:
		{
			// TopThenBottom is the same alternation started on the top side, so even indexes go
			// above and odd ones go below.
			bool bottomTurn = false;
			float bottomPosition = initialGraphBottom;
			float topPosition = initialGraphTop;
			int topGapCount = -1;
			int bottomGapCount = -1;
			for (int index = 0; index < IX; index++)
			{
				if (bottomTurn)
				{
					bottomGapCount++;
					bottomPosition += WW[index];
					bottomAxesHeight += WW[index];
					if (xAxisTitleAutoPlacement)
					{
						if (VW[index].m_title != null)
						{
							VW[index].m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
						}
						if (VW[index].m_units != null)
						{
							VW[index].m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Top;
						}
					}
					VW[index].m_enumLabelsPos = Alignment.Far;
				}
				else
				{
					topGapCount++;
					topPosition -= WW[index];
					LX += WW[index];
					Axes.AxisX axis = VW[index];
					if (xAxisTitleAutoPlacement)
					{
						if (axis.m_title != null)
						{
							axis.m_title.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
						}
						if (axis.m_units != null)
						{
							axis.m_units.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
						}
					}
					axis.m_enumLabelsPos = Alignment.Near;
					axis.m_enumAlignment = AlignmentVertical.Top;
					if (axis.m_majorTickStyle != null)
					{
						axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
					}
					if (axis.m_minorTickStyle != null)
					{
						axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
					}
				}
				bottomTurn = !bottomTurn;
			}
			if (0 < bottomGapCount)
			{
				bottomAxesHeight += (float)(bottomGapCount * axisGap);
			}
			if (0 < topGapCount)
			{
				LX += (float)(topGapCount * axisGap);
			}
			break;
		}
		}
		// Auto margins: the top margin is built from the title, the top-side X axes and the Y
		// axes' end labels. The bottom margin is built from the bottom-side X axes, the labels and
		// the scroll bars.
		if (autoAdjustMargins)
		{
			float topMargin = 0f;
			if (m_title != null && m_title.m_bVisible && !m_title.HB && m_title.m_enumAlign >= TitleAlignment.BottomCenter && m_title.m_enumAlign <= TitleAlignment.LeftTop)
			{
				// A cached title height of zero or less triggers a new FGC measurement, after the
				// font is created if needed; 4 units are added below the title.
				if (m_title.EC <= 0f)
				{
					if (m_title.m_font.m_fontWinforms == null)
					{
						m_title.m_font.VLD();
					}
					m_title.EC = Axes.AxisX.FGC(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, measureContext);
				}
				topMargin = m_title.EC + 4f;
			}
			// The height of the top-side X axes is added. For AllTop, LX already holds it with
			// gaps. The alternating modes add only the raw heights of the axes on top, without
			// gaps: even indexes for TopThenBottom and odd ones for BottomThenTop.
			if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop)
			{
				topMargin += LX;
			}
			else if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom)
			{
				for (int index = 0; index < IX; index++)
				{
					_ = VW[index];
					if (index % 2 == 0)
					{
						topMargin += WW[index];
					}
				}
			}
			else if (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop)
			{
				for (int index = 0; index < IX; index++)
				{
					_ = VW[index];
					if (index % 2 == 1)
					{
						topMargin += WW[index];
					}
				}
			}
			// Truncation toward zero turns 27.9 into 27.
			marginTop = (int)topMargin;
			float topLabelHeight = 0f;
			float bottomLabelHeight = 0f;
			// Each visible Y axis contributes the heights of the label texts for its maximum and
			// its minimum value. Only the largest height per end over all axes is kept.
			int yAxesTotal = m_viewXY.m_listYAxes.Count;
			for (int yIndex = 0; yIndex < yAxesTotal; yIndex++)
			{
				Axes.AxisY axisY = m_viewXY.m_listYAxes[yIndex];
				if (!axisY.m_bVisible)
				{
					continue;
				}
				// MTB is tried first for the label text, and a null or empty result falls back to
				// FormatAxisValue. With auto-formatting, the time format comes from HTB given the
				// axis range (maximum minus minimum), and both ends use that format.
				string maxLabel = axisY.MTB(axisY.m_dMaximum);
				if (maxLabel == null || maxLabel.Length == 0)
				{
					if (axisY.m_bAutoFormatLabels)
					{
						string dateTimeFormat = Axes.AxisBase.HTB(axisY.m_dMaximum - axisY.m_dMinimum);
						maxLabel = axisY.FormatAxisValue(axisY.m_dMaximum, dateTimeFormat, axisY.m_strLabelsNumberFormat);
					}
					else
					{
						maxLabel = axisY.FormatAxisValue(axisY.m_dMaximum, axisY.m_strLabelsTimeFormat, axisY.m_strLabelsNumberFormat);
					}
				}
				string minLabel = axisY.MTB(axisY.m_dMinimum);
				if (minLabel == null || minLabel.Length == 0)
				{
					if (axisY.m_bAutoFormatLabels)
					{
						string dateTimeFormat2 = Axes.AxisBase.HTB(axisY.m_dMaximum - axisY.m_dMinimum);
						minLabel = axisY.FormatAxisValue(axisY.m_dMinimum, dateTimeFormat2, axisY.m_strLabelsNumberFormat);
					}
					else
					{
						minLabel = axisY.FormatAxisValue(axisY.m_dMinimum, axisY.m_strLabelsTimeFormat, axisY.m_strLabelsNumberFormat);
					}
				}
				if (axisY.m_labelsFont.m_fontWinforms == null)
				{
					axisY.m_labelsFont.VLD();
				}
				Font fontWinforms = axisY.m_labelsFont.m_fontWinforms;
				// On a reversed axis the minimum label is measured for the top and the maximum for
				// the bottom; otherwise it is the other way round.
				if (axisY.m_bReversed)
				{
					topLabelHeight = Math.Max(topLabelHeight, Axes.AxisX.FGC(minLabel, fontWinforms, axisY.m_dLabelsAngle, measureContext));
					bottomLabelHeight = Math.Max(bottomLabelHeight, Axes.AxisX.FGC(maxLabel, fontWinforms, axisY.m_dLabelsAngle, measureContext));
				}
				else
				{
					topLabelHeight = Math.Max(topLabelHeight, Axes.AxisX.FGC(maxLabel, fontWinforms, axisY.m_dLabelsAngle, measureContext));
					bottomLabelHeight = Math.Max(bottomLabelHeight, Axes.AxisX.FGC(minLabel, fontWinforms, axisY.m_dLabelsAngle, measureContext));
				}
			}
			// The top takes the full label height while the bottom takes only half of it, compared
			// against the bottom X axes: a 14-unit label and 35 units of bottom axes give 35.
			marginTop = Math.Max(marginTop, (int)topLabelHeight);
			marginBottom = (int)Math.Max(bottomAxesHeight, bottomLabelHeight / 2f);
			// A scroll bar can widen the margin on its side. For BelowGraph the extent is offset.Y
			// + height + 2 * border width. For AboveGraph, offset.Y is negated, so offset.Y = -10,
			// height 16 and border 1 give 10 + 16 + 2 = 28.
			if (m_listScrollBars != null)
			{
				foreach (ScrollBar listScrollBar in m_listScrollBars)
				{
					if (listScrollBar.m_alignment == ScrollBarAlignment.BelowGraph)
					{
						int scrollBarExtent = (int)(listScrollBar.m_offset.Y + listScrollBar.m_size.Height + listScrollBar.m_border.m_fWidth * 2f);
						if (marginBottom < scrollBarExtent)
						{
							marginBottom = scrollBarExtent;
						}
					}
					else if (listScrollBar.m_alignment == ScrollBarAlignment.AboveGraph)
					{
						int scrollBarExtentAbove = (int)(0f - listScrollBar.m_offset.Y + listScrollBar.m_size.Height + listScrollBar.m_border.m_fWidth * 2f);
						if (marginTop < scrollBarExtentAbove)
						{
							marginTop = scrollBarExtentAbove;
						}
					}
				}
			}
			// graphTop takes the larger of the title-plus-top-axes height and the top label
			// height. Scroll-bar extents enlarge marginTop but not graphTop.
			graphTop = Math.Max(topMargin, topLabelHeight);
		}
		else
		{
			// Without auto margins, the view's margins as reset at the start are kept, and
			// graphTop equals the top margin.
			marginTop = m_viewXY.m_iMarginTop;
			marginBottom = m_viewXY.m_iMarginBottom;
			graphTop = marginTop;
		}
		// Second switch: with the margins known, each X axis gets its position in JX. Bottom axes
		// count up from graphBottom by height plus gap, and top axes count down from graphTop.
		graphBottom = RZ - marginBottom;
		switch (xAxisAutoPlacement)
		{
		case XAxisAutoPlacement.Off:
		{
			// Off puts every axis at graphTop + 1.
			for (int index = 0; index < IX; index++)
			{
				JX[index] = graphTop + 1f;
			}
			break;
		}
		case XAxisAutoPlacement.AllBottom:
			// With graphBottom 400, heights 20 and 30 and gap 5, JX becomes 400 and 425.
			xAxisPosition = graphBottom;
			for (int bottomIndex = 0; bottomIndex < IX; bottomIndex++)
			{
				JX[bottomIndex] = xAxisPosition;
				xAxisPosition += WW[bottomIndex] + axisGap;
			}
			break;
		case XAxisAutoPlacement.AllTop:
			// Top positions decrease: graphTop 60 with heights 20 and 30 and gap 5 gives 60 and
			// 35.
			xAxisPosition = graphTop;
			for (int topIndex = 0; topIndex < IX; topIndex++)
			{
				JX[topIndex] = xAxisPosition;
				xAxisPosition -= WW[topIndex] + axisGap;
			}
			break;
		// With graphBottom 400, graphTop 50, heights 20, 30 and 10 and gap 5, JX becomes 400, 50
		// and 425.
		case XAxisAutoPlacement.BottomThenTop:
		{
			bool bottomTurn = true;
			float bottomPosition = graphBottom;
			float topPosition = graphTop;
			for (int index = 0; index < IX; index++)
			{
				if (bottomTurn)
				{
					JX[index] = bottomPosition;
					bottomPosition += WW[index] + axisGap;
				}
				else
				{
					JX[index] = topPosition;
					topPosition -= WW[index] + axisGap;
				}
				bottomTurn = !bottomTurn;
			}
			break;
		}
		// Same stepping as BottomThenTop, but index 0 takes graphTop.
		case XAxisAutoPlacement.TopThenBottom:
		{
			bool bottomTurn = false;
			float bottomPosition = graphBottom;
			float topPosition = graphTop;
			for (int index = 0; index < IX; index++)
			{
				if (bottomTurn)
				{
					JX[index] = bottomPosition;
					bottomPosition += WW[index] + axisGap;
				}
				else
				{
					JX[index] = topPosition;
					topPosition -= WW[index] + axisGap;
				}
				bottomTurn = !bottomTurn;
			}
			break;
		}
		}
		// The top and bottom margins are stored now, so they are already in place when CID is
		// given the view and when the Y-axis pass runs. The same values are written again at the
		// end.
		SW = marginTop;
		UW = marginBottom;
		m_viewXY.m_iMarginTop = marginTop;
		m_viewXY.m_iMarginBottom = marginBottom;
		if (axisLayout != null)
		{
			axisLayout.CID(m_viewXY);
		}
		// Segments count only when the layout's segment list is non-empty. Several branches below
		// skip their work entirely when it is empty.
		bool hasSegments = axisLayout.m_listYAxisSegments != null && 0 < axisLayout.m_listYAxisSegments.Count;
		YAxesLayout yAxesLayout = YAxesLayout.Layered;
		YAxisAutoPlacement yAxisAutoPlacement = YAxisAutoPlacement.Off;
		if (axisLayout != null)
		{
			yAxesLayout = axisLayout.m_YAxesLayout;
			yAxisAutoPlacement = axisLayout.m_YAxisAutoPlacement;
		}
		// Same clearing as for the X lists: MX gets the visible Y axes in order, and NX, UX, OX,
		// PX, QX, SX and TX are refilled on each call.
		MX.Clear();
		NX.Clear();
		UX.Clear();
		OX.Clear();
		PX.Clear();
		QX.Clear();
		SX.Clear();
		TX.Clear();
		int yAxisCount = m_viewXY.m_listYAxes.Count;
		YX = 0f;
		float rightAxesWidth = 0f;
		if (m_viewXY != null && m_viewXY.m_listYAxes != null)
		{
			int allYAxesCount = m_viewXY.m_listYAxes.Count;
			for (int yIndex = 0; yIndex < allYAxesCount; yIndex++)
			{
				if (m_viewXY.m_listYAxes[yIndex].m_bVisible)
				{
					MX.Add(m_viewXY.m_listYAxes[yIndex]);
				}
			}
		}
		VX = MX.Count;
		// Maps each segment index to the MX positions of the visible axes in that segment. It is
		// filled only for the Segmented layout with segments, and the later segment loops walk it
		// in the order the dictionary returns its keys.
		Dictionary<int, List<int>> segmentAxes = new Dictionary<int, List<int>>();
		if (yAxesLayout == YAxesLayout.Segmented)
		{
			if (hasSegments)
			{
				for (int visibleIndex = 0; visibleIndex < VX; visibleIndex++)
				{
					int segmentIndex = MX[visibleIndex].m_iSegmentIndex;
					if (!segmentAxes.ContainsKey(segmentIndex))
					{
						segmentAxes.Add(segmentIndex, new List<int>());
					}
					segmentAxes[segmentIndex].Add(visibleIndex);
				}
			}
			Dictionary<int, List<int>>.KeyCollection keyCollection = segmentAxes.Keys;
			foreach (int segmentKey in keyCollection)
			{
				segmentAxes.TryGetValue(segmentKey, out List<int> axisIndices);
				// The turn flag restarts for each segment, so each segment alternates from its own
				// first axis.
				bool rightTurn = yAxisAutoPlacement == YAxisAutoPlacement.RightThenLeft;
				int segmentAxisCount = axisIndices.Count;
				for (int position = 0; position < segmentAxisCount; position++)
				{
					int axisIndex = axisIndices[position];
					Axes.AxisY segmentAxis = MX[axisIndex];
					bool onRight = false;
					// onRight is decided by the axis's position in MX, not its position within the
					// segment: for LeftThenRight, odd positions go right; for RightThenLeft, even
					// positions do.
					onRight = yAxisAutoPlacement == YAxisAutoPlacement.AllRight || (yAxisAutoPlacement == YAxisAutoPlacement.LeftThenRight && axisIndex % 2 == 1) || (yAxisAutoPlacement == YAxisAutoPlacement.RightThenLeft && axisIndex % 2 == 0);
					segmentAxis.GetGraphSegmentTopAndHeight(out var _, out var segmentHeight);
					UX.Add(axisIndex);
					segmentAxis.QC = segmentAxis.FAD(bHorizontal: true);
					// The width from JAD goes into NX with one gap added. The segment totals
					// instead get the bare width: G when the current turn sends the axis left, H
					// when it goes right.
					float axisWidth = segmentAxis.JAD(segmentHeight, axisLayout, onRight, axisIndex, measureContext);
					NX.Add(axisWidth + axisGap);
					if (segmentAxis.m_title != null)
					{
						OX.Add(segmentAxis.m_title.m_enumHorizAlign);
					}
					if (segmentAxis.m_units != null)
					{
						PX.Add(segmentAxis.m_units.m_enumHorizAlign);
					}
					QX.Add(segmentAxis.m_enumAlignment);
					if (segmentAxis.m_majorTickStyle != null)
					{
						SX.Add(segmentAxis.m_majorTickStyle.m_enumAlignment);
					}
					if (segmentAxis.m_minorTickStyle != null)
					{
						TX.Add(segmentAxis.m_minorTickStyle.m_enumAlignment);
					}
					if (yAxisAutoPlacement == YAxisAutoPlacement.AllLeft)
					{
						axisLayout.m_listYAxisSegments[segmentKey].G += axisWidth;
					}
					else if (yAxisAutoPlacement == YAxisAutoPlacement.AllRight)
					{
						axisLayout.m_listYAxisSegments[segmentKey].H += axisWidth;
					}
					else if (yAxisAutoPlacement == YAxisAutoPlacement.LeftThenRight || yAxisAutoPlacement == YAxisAutoPlacement.RightThenLeft)
					{
						if (rightTurn)
						{
							axisLayout.m_listYAxisSegments[segmentKey].H += axisWidth;
						}
						else
						{
							axisLayout.m_listYAxisSegments[segmentKey].G += axisWidth;
						}
						rightTurn = !rightTurn;
					}
				}
			}
		}
		else
		{
			for (int axisIndex = 0; axisIndex < VX; axisIndex++)
			{
				Axes.AxisY layeredAxis = MX[axisIndex];
				bool onRight = false;
				onRight = yAxisAutoPlacement == YAxisAutoPlacement.AllRight || (yAxisAutoPlacement == YAxisAutoPlacement.LeftThenRight && axisIndex % 2 == 1) || (yAxisAutoPlacement == YAxisAutoPlacement.RightThenLeft && axisIndex % 2 == 0);
				layeredAxis.GetGraphSegmentTopAndHeight(out var _, out var segmentHeight);
				UX.Add(axisIndex);
				layeredAxis.QC = layeredAxis.FAD(bHorizontal: true);
				float axisWidth = layeredAxis.JAD(segmentHeight, axisLayout, onRight, axisIndex, measureContext);
				// The layered pass clamps QC at zero after computing the width.
				if (layeredAxis.QC < 0)
				{
					layeredAxis.QC = 0;
				}
				// NX holds width plus gap: a 40-unit axis with gap 5 stores 45.
				float widthWithGap = axisWidth + axisGap;
				NX.Add(widthWithGap);
				if (layeredAxis.m_title != null)
				{
					OX.Add(layeredAxis.m_title.m_enumHorizAlign);
				}
				if (layeredAxis.m_units != null)
				{
					PX.Add(layeredAxis.m_units.m_enumHorizAlign);
				}
				QX.Add(layeredAxis.m_enumAlignment);
				if (layeredAxis.m_majorTickStyle != null)
				{
					SX.Add(layeredAxis.m_majorTickStyle.m_enumAlignment);
				}
				if (layeredAxis.m_minorTickStyle != null)
				{
					TX.Add(layeredAxis.m_minorTickStyle.m_enumAlignment);
				}
			}
		}
		// WX holds one position per visible Y axis in MX order. It starts as zeros, and any axis
		// that no case below assigns keeps 0.
		WX = new float[VX];
		int leftAxisPosition = (int)m_viewXY.m_margins.Left;
		// Starting edges come from the configured margins: SZ 800 and Right 60 give a right edge
		// of 739.
		int rightAxisPosition = SZ - (int)m_viewXY.m_margins.Right - 1;
		int leftEdge = leftAxisPosition;
		int rightEdge = rightAxisPosition;
		// YX collects the width of the Y axes counted on the left, and rightAxesWidth those on the
		// right. Both are reset before the third switch fills them.
		YX = 0f;
		rightAxesWidth = 0f;
		XX = true;
		bool yAxisTitleAutoPlacement = false;
		if (axisLayout != null)
		{
			yAxisTitleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
		}
		YAxisAutoPlacement yPlacement = YAxisAutoPlacement.Off;
		if (axisLayout != null)
		{
			yPlacement = axisLayout.m_YAxisAutoPlacement;
		}
		// Third switch: as in the X pass, it decides sides, rewrites alignments and totals widths
		// per side.
		switch (yPlacement)
		{
		case YAxisAutoPlacement.Off:
		{
			float maxWidth = 0f;
			XX = yAxisTitleAutoPlacement;
			for (int index = 0; index < VX; index++)
			{
				float width = NX[index];
				if (maxWidth < width)
				{
					maxWidth = width;
				}
				YX += width;
				if (yAxisTitleAutoPlacement)
				{
					Axes.AxisY axis = MX[index];
					YAxisTitleAlignmentHorizontal titleAlignment = YAxisTitleAlignmentHorizontal.Center;
					// Title and units follow the major tick style: no tick style gives Center, Far
					// ticks give Left, and any other tick alignment gives Right.
					titleAlignment = ((axis.m_majorTickStyle == null) ? YAxisTitleAlignmentHorizontal.Center : ((axis.m_majorTickStyle.m_enumAlignment != Alignment.Far) ? YAxisTitleAlignmentHorizontal.Right : YAxisTitleAlignmentHorizontal.Left));
					if (axis.m_title != null)
					{
						axis.m_title.m_enumHorizAlign = titleAlignment;
					}
					if (axis.m_units != null)
					{
						axis.m_units.m_enumHorizAlign = titleAlignment;
					}
				}
			}
			// Off sums all NX values plus VX - 1 gaps, even though each NX value already carries
			// one gap: 45 and 35 with gap 5 give 85. With auto margins this is replaced by the
			// widest entry plus one gap, 50.
			YX += (float)((VX - 1) * axisGap);
			if (autoAdjustMargins)
			{
				YX = maxWidth + axisGap;
			}
			break;
		}
		case YAxisAutoPlacement.AllRight:
		{
			float maxWidth = 0f;
			for (int index = 0; index < VX; index++)
			{
				float width = NX[index];
				if (maxWidth < width)
				{
					maxWidth = width;
				}
				rightAxesWidth += width;
				Axes.AxisY axis = MX[index];
				if (yAxisTitleAutoPlacement)
				{
					if (axis.m_title != null)
					{
						axis.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
					}
					if (axis.m_units != null)
					{
						axis.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
					}
				}
				axis.m_enumAlignment = AlignmentHorizontal.Right;
				if (axis.m_majorTickStyle != null)
				{
					axis.m_majorTickStyle.m_enumAlignment = Alignment.Far;
				}
				if (axis.m_minorTickStyle != null)
				{
					axis.m_minorTickStyle.m_enumAlignment = Alignment.Far;
				}
			}
			// Stacked axes share one slot, so the side width is the widest NX value. Layered keeps
			// the running sum. Segmented takes the largest segment H, found through KLC from each
			// axis's segment index, plus one gap per visible axis: H values 40 and 70 with three
			// axes and gap 5 give 85.
			if (yAxesLayout == YAxesLayout.Stacked)
			{
				rightAxesWidth = maxWidth;
				break;
			}
			if (yAxesLayout != YAxesLayout.Segmented || !hasSegments)
			{
				break;
			}
			int segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
			rightAxesWidth = axisLayout.m_listYAxisSegments[segmentListIndex].H;
			for (int index = 1; index < VX; index++)
			{
				segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
				rightAxesWidth = Math.Max(rightAxesWidth, axisLayout.m_listYAxisSegments[segmentListIndex].H);
			}
			rightAxesWidth += (float)(VX * axisGap);
			break;
		}
		case YAxisAutoPlacement.AllLeft:
		{
			// AllLeft mirrors AllRight, using YX and the segments' G totals.
			float maxWidth = 0f;
			for (int index = 0; index < VX; index++)
			{
				float width = NX[index];
				if (maxWidth < width)
				{
					maxWidth = width;
				}
				YX += width;
				Axes.AxisY axis = MX[index];
				if (yAxisTitleAutoPlacement)
				{
					if (axis.m_title != null)
					{
						axis.m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
					}
					if (axis.m_units != null)
					{
						axis.m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Right;
					}
				}
				axis.m_enumAlignment = AlignmentHorizontal.Left;
				if (axis.m_majorTickStyle != null)
				{
					axis.m_majorTickStyle.m_enumAlignment = Alignment.Near;
				}
				if (axis.m_minorTickStyle != null)
				{
					axis.m_minorTickStyle.m_enumAlignment = Alignment.Near;
				}
			}
			if (yAxesLayout == YAxesLayout.Stacked)
			{
				YX = maxWidth;
				break;
			}
			if (yAxesLayout != YAxesLayout.Segmented || !hasSegments)
			{
				break;
			}
			int segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
			YX = axisLayout.m_listYAxisSegments[segmentListIndex].G;
			for (int index = 1; index < VX; index++)
			{
				segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
				YX = Math.Max(YX, axisLayout.m_listYAxisSegments[segmentListIndex].G);
			}
			YX += (float)(VX * axisGap);
			break;
		}
		// The alternating modes pass each axis to JLC, together with the running positions, gap
		// counters, per-side maximum widths, the turn flag and rightAxesWidth by reference, and
		// then read back what it leaves in them. In the Segmented layout the flag restarts at each
		// segment, and without segments JLC is not called.
		case YAxisAutoPlacement.RightThenLeft:
		{
			float rightPosition = rightEdge;
			float leftPosition = leftEdge + 1;
			int leftGapCount = -1;
			int rightGapCount = -1;
			float leftMaxWidth = 0f;
			float rightMaxWidth = 0f;
			bool rightTurn = true;
			if (yAxesLayout == YAxesLayout.Segmented)
			{
				if (hasSegments)
				{
					Dictionary<int, List<int>>.KeyCollection.Enumerator enumerator = segmentAxes.Keys.GetEnumerator();
					while (enumerator.MoveNext())
					{
						int segmentKey = enumerator.Current;
						segmentAxes.TryGetValue(segmentKey, out List<int> segmentAxisIndices);
						_ = segmentAxisIndices.Count;
						rightTurn = true;
						int segmentAxisCount = segmentAxisIndices.Count;
						for (int position = 0; position < segmentAxisCount; position++)
						{
							int iIndex = segmentAxisIndices[position];
							JLC(ref rightAxesWidth, yAxisTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftGapCount, ref rightGapCount, ref leftMaxWidth, ref rightMaxWidth, ref rightTurn, iIndex);
						}
					}
				}
			}
			else
			{
				int visibleCount = MX.Count;
				for (int index = 0; index < visibleCount; index++)
				{
					JLC(ref rightAxesWidth, yAxisTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftGapCount, ref rightGapCount, ref leftMaxWidth, ref rightMaxWidth, ref rightTurn, index);
				}
			}
			// Stacked: each side is its widest axis plus its gap count times the gap. Segmented:
			// the largest G or H plus gap count + 1 gaps. Otherwise, gaps are added only for a
			// positive count.
			if (yAxesLayout == YAxesLayout.Stacked)
			{
				YX = leftMaxWidth + (float)(leftGapCount * axisGap);
				rightAxesWidth = rightMaxWidth + (float)(rightGapCount * axisGap);
				break;
			}
			if (yAxesLayout == YAxesLayout.Segmented)
			{
				if (!hasSegments)
				{
					break;
				}
				int segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
				YX = axisLayout.m_listYAxisSegments[segmentListIndex].G;
				for (int index = 1; index < VX; index++)
				{
					segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
					YX = Math.Max(YX, axisLayout.m_listYAxisSegments[segmentListIndex].G);
				}
				YX += (float)((leftGapCount + 1) * axisGap);
				segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
				rightAxesWidth = axisLayout.m_listYAxisSegments[segmentListIndex].H;
				for (int index = 1; index < VX; index++)
				{
					segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
					rightAxesWidth = Math.Max(rightAxesWidth, axisLayout.m_listYAxisSegments[segmentListIndex].H);
				}
				rightAxesWidth += (float)((rightGapCount + 1) * axisGap);
				break;
			}
			if (0 < rightGapCount)
			{
				rightAxesWidth += (float)(rightGapCount * axisGap);
			}
			if (0 < leftGapCount)
			{
				YX += (float)(leftGapCount * axisGap);
			}
			break;
		}
		// LeftThenRight repeats the same steps with the turn flag starting on the left.
		case YAxisAutoPlacement.LeftThenRight:
		{
			float rightPosition = rightEdge;
			float leftPosition = leftEdge;
			int leftGapCount = -1;
			int rightGapCount = -1;
			float leftMaxWidth = 0f;
			float rightMaxWidth = 0f;
			bool rightTurn = false;
			if (yAxesLayout == YAxesLayout.Segmented)
			{
				if (hasSegments)
				{
					Dictionary<int, List<int>>.KeyCollection.Enumerator enumerator2 = segmentAxes.Keys.GetEnumerator();
					while (enumerator2.MoveNext())
					{
						int segmentKey = enumerator2.Current;
						segmentAxes.TryGetValue(segmentKey, out List<int> segmentAxisIndices);
						_ = segmentAxisIndices.Count;
						rightTurn = false;
						int segmentAxisCount = segmentAxisIndices.Count;
						for (int position = 0; position < segmentAxisCount; position++)
						{
							int iIndex2 = segmentAxisIndices[position];
							JLC(ref rightAxesWidth, yAxisTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftGapCount, ref rightGapCount, ref leftMaxWidth, ref rightMaxWidth, ref rightTurn, iIndex2);
						}
					}
				}
			}
			else
			{
				int visibleCount = MX.Count;
				for (int index = 0; index < visibleCount; index++)
				{
					JLC(ref rightAxesWidth, yAxisTitleAutoPlacement, ref rightPosition, ref leftPosition, ref leftGapCount, ref rightGapCount, ref leftMaxWidth, ref rightMaxWidth, ref rightTurn, index);
				}
			}
			if (yAxesLayout == YAxesLayout.Stacked)
			{
				YX = leftMaxWidth + (float)(leftGapCount * axisGap);
				rightAxesWidth = rightMaxWidth + (float)(rightGapCount * axisGap);
			}
			else if (yAxesLayout == YAxesLayout.Segmented)
			{
				if (hasSegments)
				{
					int segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
					YX = axisLayout.m_listYAxisSegments[segmentListIndex].G;
					for (int index = 1; index < VX; index++)
					{
						segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
						YX = Math.Max(YX, axisLayout.m_listYAxisSegments[segmentListIndex].G);
					}
					YX += (float)((leftGapCount + 1) * axisGap);
					segmentListIndex = KLC(axisLayout, MX[0].m_iSegmentIndex);
					rightAxesWidth = axisLayout.m_listYAxisSegments[segmentListIndex].H;
					for (int index = 1; index < VX; index++)
					{
						segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
						rightAxesWidth = Math.Max(rightAxesWidth, axisLayout.m_listYAxisSegments[segmentListIndex].H);
					}
					rightAxesWidth += (float)((rightGapCount + 1) * axisGap);
				}
			}
			else
			{
				if (0 < rightGapCount)
				{
					rightAxesWidth += (float)(rightGapCount * axisGap);
				}
				if (0 < leftGapCount)
				{
					YX += (float)(leftGapCount * axisGap);
				}
			}
			break;
		}
		}
		// With auto margins, the side widths become the left and right margins. For the layered
		// alternating modes they are found again by summing NX by index parity.
		if (axisLayout != null && autoAdjustMargins)
		{
			float leftWidth = 0f;
			float rightWidth = 0f;
			if (yAxisAutoPlacement == YAxisAutoPlacement.AllLeft)
			{
				leftWidth += YX;
			}
			else if (yAxisAutoPlacement == YAxisAutoPlacement.AllRight)
			{
				rightWidth += rightAxesWidth;
			}
			else if (yAxisAutoPlacement == YAxisAutoPlacement.LeftThenRight)
			{
				if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
				{
					leftWidth += YX;
					rightWidth += rightAxesWidth;
				}
				else
				{
					// Even indexes go left and odd ones go right, so NX values 45, 35 and 50 give
					// 95 on the left and 35 on the right.
					for (int index = 0; index < VX; index++)
					{
						if (index % 2 == 0)
						{
							leftWidth += NX[index];
						}
						else
						{
							rightWidth += NX[index];
						}
					}
				}
			}
			else if (yAxisAutoPlacement == YAxisAutoPlacement.RightThenLeft)
			{
				if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
				{
					leftWidth += YX;
					rightWidth += rightAxesWidth;
				}
				else
				{
					// The parity is swapped: odd indexes go left and even ones go right.
					for (int index = 0; index < VX; index++)
					{
						if (index % 2 == 1)
						{
							leftWidth += NX[index];
						}
						else
						{
							rightWidth += NX[index];
						}
					}
				}
			}
			else
			{
				// Off uses the configured margins as the side widths.
				leftWidth = (int)m_viewXY.m_margins.Left;
				rightWidth = (int)m_viewXY.m_margins.Right - 1;
			}
			// rightAxesWidth is replaced by the chosen right width, so both margins below are
			// computed from the same basis.
			rightAxesWidth = rightWidth;
			float leftLabelWidth = 0f;
			float rightLabelWidth = 0f;
			// The first and last entries of an X axis's IS list are taken as its end-label widths,
			// swapped for a reversed axis. An axis with one entry uses it for both ends. Each
			// visible axis with labels overwrites both values, so the last such axis in VW decides
			// them.
			for (int xIndex = 0; xIndex < IX; xIndex++)
			{
				Axes.AxisX labelAxis = VW[xIndex];
				if (!labelAxis.m_bLabelsVisible)
				{
					continue;
				}
				float firstLabelWidth = 0f;
				if (0 < labelAxis.IS.Count)
				{
					firstLabelWidth = labelAxis.IS[0];
				}
				float lastLabelWidth = firstLabelWidth;
				if (1 < labelAxis.IS.Count)
				{
					lastLabelWidth = labelAxis.IS[labelAxis.IS.Count - 1];
				}
				if (labelAxis.m_bReversed)
				{
					rightLabelWidth = firstLabelWidth;
					leftLabelWidth = lastLabelWidth;
				}
				else
				{
					rightLabelWidth = lastLabelWidth;
					leftLabelWidth = firstLabelWidth;
				}
			}
			// Half of an end-label width is reserved when it exceeds the axis width: a 50-unit
			// label and 20 units of axes give 25.
			marginLeft = (int)Math.Max(leftWidth, leftLabelWidth / 2f);
			marginRight = (int)Math.Max(rightAxesWidth, rightLabelWidth / 2f);
			// leftAxisPosition is marginLeft - 1, so the Off case's + 1 below lands exactly on
			// marginLeft.
			leftAxisPosition = marginLeft - 1;
		}
		else
		{
			marginLeft = (int)m_viewXY.m_margins.Left;
			marginRight = (int)m_viewXY.m_margins.Right;
			leftAxisPosition = marginLeft - 1;
			// Without auto margins, tick alignments are restored from SX and TX, the values saved
			// before the placement switch. Each index advances only for an axis that has the
			// matching style, mirroring how those lists were filled.
			int majorIndex = 0;
			int minorIndex = 0;
			for (int yIndex = 0; yIndex < yAxisCount; yIndex++)
			{
				Axes.AxisY restoredAxis = m_viewXY.m_listYAxes[yIndex];
				if (restoredAxis.m_bVisible)
				{
					if (restoredAxis.m_majorTickStyle != null)
					{
						restoredAxis.m_majorTickStyle.m_enumAlignment = SX[majorIndex++];
					}
					if (restoredAxis.m_minorTickStyle != null)
					{
						restoredAxis.m_minorTickStyle.m_enumAlignment = TX[minorIndex++];
					}
				}
			}
		}
		// The right position is recomputed from the final right margin: SZ 800 and marginRight 60
		// give 739.
		rightAxisPosition = SZ - marginRight - 1;
		float nextPosition = 0f;
		if (axisLayout != null)
		{
			if (hasSegments)
			{
				for (int index = 0; index < VX; index++)
				{
					int segmentListIndex = KLC(axisLayout, MX[index].m_iSegmentIndex);
					axisLayout.m_listYAxisSegments[segmentListIndex].I = 0f;
					axisLayout.m_listYAxisSegments[segmentListIndex].J = 0f;
				}
			}
			// Fourth switch: positions go into WX. Right-side positions increase and left-side
			// positions decrease. Layered axes step by their NX value, Stacked axes share one
			// position, and Segmented axes step within their own segment.
			switch (yPlacement)
			{
			case YAxisAutoPlacement.Off:
			{
				for (int index = 0; index < VX; index++)
				{
					WX[index] = leftAxisPosition + 1;
				}
				break;
			}
			case YAxisAutoPlacement.AllRight:
				if (yAxesLayout == YAxesLayout.Segmented)
				{
					if (!hasSegments)
					{
						break;
					}
					for (int rightIndex = 0; rightIndex < VX; rightIndex++)
					{
						int rightSegmentIndex = MX[rightIndex].m_iSegmentIndex;
						// An axis whose segment index falls outside the list is placed at the
						// plain right position with no offset.
						if (0 <= rightSegmentIndex && rightSegmentIndex < axisLayout.m_listYAxisSegments.Count)
						{
							WX[rightIndex] = rightAxisPosition + axisLayout.m_listYAxisSegments[rightSegmentIndex].J;
							axisLayout.m_listYAxisSegments[rightSegmentIndex].J += NX[rightIndex];
						}
						else
						{
							WX[rightIndex] = rightAxisPosition;
						}
					}
				}
				else
				{
					// Layered example: right position 739 and NX values 45 and 35 give WX values
					// of 739 and 784.
					nextPosition = rightAxisPosition;
					for (int rightIndex = 0; rightIndex < VX; rightIndex++)
					{
						WX[rightIndex] = nextPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							nextPosition += NX[rightIndex];
						}
					}
				}
				break;
			case YAxisAutoPlacement.AllLeft:
				if (yAxesLayout == YAxesLayout.Segmented)
				{
					if (!hasSegments)
					{
						break;
					}
					for (int leftIndex = 0; leftIndex < VX; leftIndex++)
					{
						int leftSegmentIndex = MX[leftIndex].m_iSegmentIndex;
						if (0 <= leftSegmentIndex && leftSegmentIndex < axisLayout.m_listYAxisSegments.Count)
						{
							WX[leftIndex] = leftAxisPosition - axisLayout.m_listYAxisSegments[leftSegmentIndex].I;
							axisLayout.m_listYAxisSegments[leftSegmentIndex].I += NX[leftIndex];
						}
						else
						{
							WX[leftIndex] = leftAxisPosition;
						}
					}
				}
				else
				{
					// Left positions decrease: 99 with NX values 45 and 35 gives 99 and 54.
					nextPosition = leftAxisPosition;
					for (int leftIndex = 0; leftIndex < VX; leftIndex++)
					{
						WX[leftIndex] = nextPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							nextPosition -= NX[leftIndex];
						}
					}
				}
				break;
			case YAxisAutoPlacement.RightThenLeft:
			{
				bool rightTurn = true;
				if (yAxesLayout == YAxesLayout.Segmented)
				{
					if (!hasSegments)
					{
						break;
					}
					Dictionary<int, List<int>>.KeyCollection.Enumerator enumerator9 = segmentAxes.Keys.GetEnumerator();
					while (enumerator9.MoveNext())
					{
						int segmentKey = enumerator9.Current;
						segmentAxes.TryGetValue(segmentKey, out List<int> segmentAxisIndices);
						rightTurn = true;
						int segmentAxisCount = segmentAxisIndices.Count;
						for (int position = 0; position < segmentAxisCount; position++)
						{
							int axisIndex = segmentAxisIndices[position];
							int segmentListIndex = KLC(axisLayout, MX[segmentAxisIndices[position]].m_iSegmentIndex);
							if (rightTurn)
							{
								WX[axisIndex] = rightAxisPosition + axisLayout.m_listYAxisSegments[segmentListIndex].J;
								axisLayout.m_listYAxisSegments[segmentListIndex].J += NX[axisIndex];
							}
							else
							{
								WX[axisIndex] = leftAxisPosition - axisLayout.m_listYAxisSegments[segmentListIndex].I;
								axisLayout.m_listYAxisSegments[segmentListIndex].I += NX[axisIndex];
							}
							rightTurn = !rightTurn;
						}
					}
					break;
				}
				// Outside segments, the positions advance only in the Layered layout. With
				// Stacked, all axes on one side share the starting position.
				float rightPosition = rightAxisPosition;
				float leftPosition = leftAxisPosition;
				for (int index = 0; index < VX; index++)
				{
					if (rightTurn)
					{
						WX[index] = rightPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							rightPosition += NX[index];
						}
					}
					else
					{
						WX[index] = leftPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							leftPosition -= NX[index];
						}
					}
					rightTurn = !rightTurn;
				}
				break;
			}
			case YAxisAutoPlacement.LeftThenRight:
			{
				bool rightTurn = false;
				if (yAxesLayout == YAxesLayout.Segmented)
				{
					if (!hasSegments)
					{
						break;
					}
					Dictionary<int, List<int>>.KeyCollection.Enumerator enumerator7 = segmentAxes.Keys.GetEnumerator();
					while (enumerator7.MoveNext())
					{
						int segmentKey = enumerator7.Current;
						segmentAxes.TryGetValue(segmentKey, out List<int> segmentAxisIndices);
						rightTurn = false;
						int segmentAxisCount = segmentAxisIndices.Count;
						for (int position = 0; position < segmentAxisCount; position++)
						{
							int axisIndex = segmentAxisIndices[position];
							int segmentListIndex = KLC(axisLayout, MX[segmentAxisIndices[position]].m_iSegmentIndex);
							if (rightTurn)
							{
								WX[axisIndex] = rightAxisPosition + axisLayout.m_listYAxisSegments[segmentListIndex].J;
								axisLayout.m_listYAxisSegments[segmentListIndex].J += NX[axisIndex];
							}
							else
							{
								WX[axisIndex] = leftAxisPosition - axisLayout.m_listYAxisSegments[segmentListIndex].I;
								axisLayout.m_listYAxisSegments[segmentListIndex].I += NX[axisIndex];
							}
							rightTurn = !rightTurn;
						}
					}
					break;
				}
				float rightPosition = rightAxisPosition;
				float leftPosition = leftAxisPosition;
				for (int index = 0; index < VX; index++)
				{
					if (rightTurn)
					{
						WX[index] = rightPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							rightPosition += NX[index];
						}
					}
					else
					{
						WX[index] = leftPosition;
						if (yAxesLayout == YAxesLayout.Layered)
						{
							leftPosition -= NX[index];
						}
					}
					rightTurn = !rightTurn;
				}
				break;
			}
			}
		}
		// The final margins go to the control fields, which the next call reads as its old values,
		// and to the view.
		RW = marginLeft;
		SW = marginTop;
		TW = marginRight;
		UW = marginBottom;
		m_viewXY.m_iMarginLeft = marginLeft;
		m_viewXY.m_iMarginTop = marginTop;
		m_viewXY.m_iMarginBottom = marginBottom;
		m_viewXY.m_iMarginRight = marginRight;
		// UZB is called only when at least one margin differs from its value at entry, so a layout
		// that settles does not trigger it again.
		if (marginLeft != oldMarginLeft || marginRight != oldMarginRight || marginTop != oldMarginTop || marginBottom != oldMarginBottom)
		{
			m_viewXY.UZB();
		}
	}
}
