/*
 * Computes the four plot-area margins of the XY view from the visible X and Y axes, the chart
 * title, the scroll bars and the values in LX, and places each axis inside those margins. DGD
 * first measures each visible X axis with KRC and stacks the axes above or below the graph
 * according to the X auto-placement mode. From that it derives the top and bottom margins, and it
 * stores them before measuring the Y axes with RSC. The Y axes are then laid out left or right,
 * freely, per segment or stacked, which yields the left and right margins and an X coordinate for
 * each axis. The results go into shared fields (FAB, LAB, NAB, HAB) and into the view's margin
 * fields, and FHC(false) runs at the end only when a margin differs from its value on entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate: global::System.Windows.Controls.ContentControl, global::System.Windows.IWeakEventListener, global::Arction.Wpf.SemibindableCharting.IChartNode, global::Arction.Wpf.SemibindableCharting.A.A, global::System.IDisposable
	{
		/// <summary>
		/// Returns false without changes when the view or either axis list is missing or empty.
		/// yAxesLayout selects the Segmented, Stacked or default side-by-side Y axis arrangement.
		/// The result is true only when at least one of the four final margins differs from its
		/// value on entry.
		/// </summary>
		private bool DGD(Arction.Wpf.SemibindableCharting.Views.YAxesLayout yAxesLayout)
		{
			if (null == this.m_viewXY) return false;
			if (null == this.m_viewXY.m_listXAxes || null == this.m_viewXY.m_listYAxes || this.m_viewXY.m_listXAxes.Count < 1 || this.m_viewXY.m_listYAxes.Count < 1) return false;
			// The entry margins are kept for the final comparison. The iMargin*_ working copies
			// start from the same values, and the passes below overwrite them.
			int originalLeft = this.QZ;
			int originalRight = this.SZ;
			int originalTop = this.RZ;
			int originalBottom = this.TZ;
			int iMarginLeft_ = this.QZ;
			int iMarginTop_ = this.RZ;
			int iMarginRight_ = this.SZ;
			int iMarginBottom_ = this.TZ;
			// The view's integer margins are reset from m_margins on each call, so the
			// manual-margin branches below start from the configured values rather than from an
			// earlier automatic result.
			this.m_viewXY.m_iMarginLeft = (int)(this.m_viewXY.m_margins.Left);
			this.m_viewXY.m_iMarginTop = (int)(this.m_viewXY.m_margins.Top);
			this.m_viewXY.m_iMarginRight = (int)(this.m_viewXY.m_margins.Right);
			this.m_viewXY.m_iMarginBottom = (int)(this.m_viewXY.m_margins.Bottom);
			Arction.Wpf.SemibindableCharting.Views.ViewXY.AxisLayout axisLayout_ = this.m_viewXY.m_axisLayout;
			// XDC is called on the view whenever F or H of the layout is null, before any axis is
			// measured.
			if (null == axisLayout_.F || null == axisLayout_.H)
			{
				axisLayout_.XDC(this.m_viewXY);
			}
			// These defaults apply only when no axis layout exists: a 5-pixel gap between stacked
			// X axes and no automatic margin adjustment.
			float axisGap = 5f;
			bool autoAdjustMargins = false;
			if (null != axisLayout_)
			{
				axisGap = axisLayout_.m_fAutoAdjustAxisGap;
				autoAdjustMargins = axisLayout_.m_bAutoAdjustMargins;
			}
			// These lists are rebuilt on every call. UZ and VZ get one entry per visible X axis at
			// matching indexes. ZZ, AAB, CAB and DAB get an entry only when the title, units or
			// tick style object exists, so their indexes need not match UZ.
			this.UZ.Clear();
			this.VZ.Clear();
			this.WZ.Clear();
			this.ZZ.Clear();
			this.AAB.Clear();
			this.BAB.Clear();
			this.CAB.Clear();
			this.DAB.Clear();
			int xAxisCount = (null != this.m_viewXY.m_listXAxes) ? this.m_viewXY.m_listXAxes.Count : 0;
			for (int i = 0; i < xAxisCount; i++)
			{
				Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.m_viewXY.m_listXAxes[i];
				if (axisX.m_bVisible)
				{
					this.UZ.Add(axisX);
					// The width passed to KRC is KS minus the left and right margins left over
					// from the previous layout, because the new ones are not known yet. VZ[i] is
					// later used as this axis's height.
					this.VZ.Add(axisX.KRC(axisLayout_, i, axisX.m_dMinimum, axisX.m_dMaximum, this.TV, this.KS - this.QZ - this.SZ, false));
					this.WZ.Add(axisX.m_enumLabelsPos);
					if (null != axisX.m_title)
					{
						this.ZZ.Add(axisX.m_title.m_enumVertAlign);
					}
					if (null != axisX.m_units)
					{
						this.AAB.Add(axisX.m_units.m_enumVertAlign);
					}
					this.BAB.Add(axisX.m_enumAlignment);
					if (null != axisX.m_majorTickStyle)
					{
						this.CAB.Add(axisX.m_majorTickStyle.m_enumAlignment);
					}
					if (null != axisX.m_minorTickStyle)
					{
						this.DAB.Add(axisX.m_minorTickStyle.m_enumAlignment);
					}
				}
			}
			// EAB fixes the visible X axis count used by every later loop. FAB receives one Y
			// coordinate per visible X axis in the placement pass, after the margins are known.
			this.EAB = this.UZ.Count;
			this.FAB = new float[this.EAB];
			float graphTop = (float)this.m_viewXY.m_iMarginTop;
			float graphBottom = (float)(this.JS - this.TZ - 1);
			if (null != axisLayout_)
			{
				// With auto margins and a visible title, UDB caches the title's measured height,
				// and a negative value triggers measurement by LRC. A top title moves graphTop
				// below it by its height plus 4 pixels, and a bottom title moves graphBottom up
				// the same way. The range checks rely on the ChartTitleAlignment values being
				// ordered: top alignments run from TopLeft to TopRight, and bottom ones run from
				// BottomLeft up to the value in YQ.
				if (autoAdjustMargins && null != this.m_title && this.m_title.m_bVisible && !this.m_title.LB)
				{
					// The WinForms font is created on demand with LSE before any text is measured
					// with it.
					if (null == this.m_title.m_font.m_fontWinforms)
					{
						this.m_title.m_font.LSE();
					}
					if (this.m_title.UDB < 0f)
					{
						this.m_title.UDB = Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms, this.m_title.m_dAngle, this.TV);
					}
					if (this.m_title.m_enumAlign >= ChartTitleAlignment.TopLeft && this.m_title.m_enumAlign <= ChartTitleAlignment.TopRight)
					{
						graphTop = this.m_title.UDB + 4f;
					}
					else if (this.m_title.m_enumAlign >= ChartTitleAlignment.BottomLeft && (int)this.m_title.m_enumAlign <= this.YQ)
					{
						graphBottom = (float)this.JS - this.m_title.UDB - 4f;
					}
				}
			}
			// HAB accumulates the height taken by X axes above the graph, and bottomAxesHeight the
			// height below it, gaps included.
			float axisPosition = 0f;
			this.HAB = 0f;
			float bottomAxesHeight = 0f;
			bool xAxisTitleAutoPlacement = false;
			Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement xAxisAutoPlacement = Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Off;
			if (null != axisLayout_)
			{
				// GAB becomes true whenever a layout exists, except that Off mode replaces it with
				// the title auto-placement flag.
				this.GAB = true;
				xAxisAutoPlacement = axisLayout_.m_XAxisAutoPlacement;
				xAxisTitleAutoPlacement = axisLayout_.m_bXAxisTitleAutoplacement;
			}
			// First pass over the visible X axes: choose a side for each axis and sum the heights
			// on that side. In every mode except Off, the axis settings are also forced to match
			// the side: labels to Far below, and labels, tick styles and alignment to top
			// placement above.
			switch (xAxisAutoPlacement)
			{
			// Off leaves the axes where they are, so only the tallest one counts, plus one gap per
			// extra axis: heights 20 and 30 with gap 5 give 30 + 5 = 35. With title
			// auto-placement, a top-aligned axis gets its title and units below it, and any other
			// axis gets them above.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Off:
				this.GAB = xAxisTitleAutoPlacement;
				for (int j = 0; j < this.EAB; j++)
				{
					Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
					if (xAxisTitleAutoPlacement)
					{
						Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Center;
						if (Arction.Wpf.SemibindableCharting.Axes.AlignmentVertical.Top == axisX.m_enumAlignment)
						{
							enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
						}
						else
						{
							enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
						}
						if (null != axisX.m_title)
						{
							axisX.m_title.m_enumVertAlign = enumVertAlign;
						}
						if (null != axisX.m_units)
						{
							axisX.m_units.m_enumVertAlign = enumVertAlign;
						}
					}
					bottomAxesHeight = Math.Max(bottomAxesHeight, this.VZ[j]);
				}
				bottomAxesHeight += (float)(this.EAB - 1) * axisGap;
				break;
			// AllBottom stacks every axis below the graph. The heights add up and n axes get n - 1
			// gaps, so 20 and 30 with gap 5 give 55.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.AllBottom:
				for (int j = 0; j < this.EAB; j++)
				{
					bottomAxesHeight += this.VZ[j];
					if (xAxisTitleAutoPlacement)
					{
						if (null != this.UZ[j].m_title)
						{
							this.UZ[j].m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
						}
						if (null != this.UZ[j].m_units)
						{
							this.UZ[j].m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
						}
					}
					this.UZ[j].m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Far;
				}
				bottomAxesHeight += (float)(this.EAB - 1) * axisGap;
				break;
			// AllTop stacks every axis above the graph. It forces top alignment, with labels and
			// both tick styles on the Near side.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.AllTop:
				for (int j = 0; j < this.EAB; j++)
				{
					this.HAB += this.VZ[j];
					Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
					if (xAxisTitleAutoPlacement)
					{
						if (null != axisX.m_title)
						{
							axisX.m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
						}
						if (null != axisX.m_units)
						{
							axisX.m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
						}
					}
					axisX.m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
					axisX.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.AlignmentVertical.Top;
					if (null != axisX.m_majorTickStyle)
					{
						axisX.m_majorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
					}
					if (null != axisX.m_minorTickStyle)
					{
						axisX.m_minorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
					}
				}
				this.HAB += (float)(this.EAB - 1) * axisGap;
				break;
			// BottomThenTop alternates sides starting at the bottom. The gap counters start at -1
			// so that the first axis on each side adds no gap. With three axes, indexes 0 and 2 go
			// below with one gap, and index 1 goes above with none.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.BottomThenTop:
			{
				bool bottomNext = true;
				int topGapCount = -1;
				int bottomGapCount = -1;
				for (int j = 0; j < this.EAB; j++)
				{
					if (bottomNext)
					{
						bottomGapCount++;
						bottomAxesHeight += this.VZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != this.UZ[j].m_title)
							{
								this.UZ[j].m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
							if (null != this.UZ[j].m_units)
							{
								this.UZ[j].m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
						}
						this.UZ[j].m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Far;
					}
					else
					{
						topGapCount++;
						this.HAB += this.VZ[j];
						Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != axisX.m_title)
							{
								axisX.m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
							if (null != axisX.m_units)
							{
								axisX.m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
						}
						axisX.m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						axisX.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.AlignmentVertical.Top;
						if (null != axisX.m_majorTickStyle)
						{
							axisX.m_majorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
						if (null != axisX.m_minorTickStyle)
						{
							axisX.m_minorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
					}
					bottomNext = !bottomNext;
				}
				if (0 < bottomGapCount)
				{
					bottomAxesHeight += (float)bottomGapCount * axisGap;
				}
				if (0 < topGapCount)
				{
					this.HAB += (float)topGapCount * axisGap;
				}
				break;
			}
			// TopThenBottom uses the same alternation, with the first axis placed on top.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.TopThenBottom:
			{
				bool bottomNext = false;
				int topGapCount = -1;
				int bottomGapCount = -1;
				for (int j = 0; j < this.EAB; j++)
				{
					if (bottomNext)
					{
						bottomGapCount++;
						bottomAxesHeight += this.VZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != this.UZ[j].m_title)
							{
								this.UZ[j].m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
							if (null != this.UZ[j].m_units)
							{
								this.UZ[j].m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
						}
						this.UZ[j].m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Far;
					}
					else
					{
						topGapCount++;
						this.HAB += this.VZ[j];
						Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != axisX.m_title)
							{
								axisX.m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
							if (null != axisX.m_units)
							{
								axisX.m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
						}
						axisX.m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						axisX.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.AlignmentVertical.Top;
						if (null != axisX.m_majorTickStyle)
						{
							axisX.m_majorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
						if (null != axisX.m_minorTickStyle)
						{
							axisX.m_minorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
					}
					bottomNext = !bottomNext;
				}
				if (0 < bottomGapCount)
				{
					bottomAxesHeight += (float)bottomGapCount * axisGap;
				}
				if (0 < topGapCount)
				{
					this.HAB += (float)topGapCount * axisGap;
				}
				break;
			}
			// Explicit takes the side from each axis's m_eExplicitAutoPlacementSide. Any value
			// other than Bottom is handled as top.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Explicit:
			{
				int topGapCount = -1;
				int bottomGapCount = -1;
				for (int j = 0; j < this.EAB; j++)
				{
					if (this.UZ[j].m_eExplicitAutoPlacementSide == Arction.Wpf.SemibindableCharting.Axes.XAxisExplicitAutoPlacementSide.Bottom)
					{
						bottomGapCount++;
						bottomAxesHeight += this.VZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != this.UZ[j].m_title)
							{
								this.UZ[j].m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
							if (null != this.UZ[j].m_units)
							{
								this.UZ[j].m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Top;
							}
						}
						this.UZ[j].m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Far;
					}
					else
					{
						topGapCount++;
						this.HAB += this.VZ[j];
						Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
						if (xAxisTitleAutoPlacement)
						{
							if (null != axisX.m_title)
							{
								axisX.m_title.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
							if (null != axisX.m_units)
							{
								axisX.m_units.m_enumVertAlign = Arction.Wpf.SemibindableCharting.Views.XAxisTitleAlignmentVertical.Bottom;
							}
						}
						axisX.m_enumLabelsPos = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						axisX.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.AlignmentVertical.Top;
						if (null != axisX.m_majorTickStyle)
						{
							axisX.m_majorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
						if (null != axisX.m_minorTickStyle)
						{
							axisX.m_minorTickStyle.m_enumAlignment = Arction.Wpf.SemibindableCharting.Axes.Alignment.Near;
						}
					}
				}
				if (0 < bottomGapCount)
				{
					bottomAxesHeight += (float)bottomGapCount * axisGap;
				}
				if (0 < topGapCount)
				{
					this.HAB += (float)topGapCount * axisGap;
				}
				break;
			}
			}
			// Automatic vertical margins: the top margin is built from the title height plus 4
			// pixels and the height of the axes on top, and the bottom margin from
			// bottomAxesHeight.
			if (autoAdjustMargins)
			{
				float topMargin = 0f;
				float titleHeight = 0f;
				if (null != this.m_title && this.m_title.m_bVisible && !this.m_title.LB)
				{
					// Here UDB is remeasured when it is zero or negative, whereas the earlier
					// check remeasures only negative values.
					if (this.m_title.UDB <= 0f)
					{
						if (null == this.m_title.m_font.m_fontWinforms)
						{
							this.m_title.m_font.LSE();
						}
						this.m_title.UDB = Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms, this.m_title.m_dAngle, this.TV);
					}
					titleHeight = this.m_title.UDB;
					// A top title adds to topMargin only when its text is non-empty. titleHeight
					// keeps the measured value either way for the comparisons below.
					if (this.m_title.m_enumAlign >= ChartTitleAlignment.TopLeft && this.m_title.m_enumAlign <= ChartTitleAlignment.TopRight && this.m_title.m_strTitleText.Length > 0)
					{
						topMargin = titleHeight + 4f;
					}
				}
				// AllTop adds HAB, gaps included. The branches below sum only the VZ heights of
				// the axes on top: the even indexes for TopThenBottom and the odd ones for
				// BottomThenTop.
				if (axisLayout_.m_XAxisAutoPlacement == Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.AllTop)
				{
					topMargin += this.HAB;
				}
				else if (axisLayout_.m_XAxisAutoPlacement == Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.TopThenBottom)
				{
					for (int j = 0; j < this.EAB; j++)
					{
						if (j % 2 == 0)
						{
							topMargin += this.VZ[j];
						}
					}
				}
				else if (axisLayout_.m_XAxisAutoPlacement == Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.BottomThenTop)
				{
					for (int j = 0; j < this.EAB; j++)
					{
						if (j % 2 == 1)
						{
							topMargin += this.VZ[j];
						}
					}
				}
				else if (axisLayout_.m_XAxisAutoPlacement == Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Explicit)
				{
					for (int j = 0; j < this.EAB; j++)
					{
						Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[j];
						if (axisX.m_eExplicitAutoPlacementSide == Arction.Wpf.SemibindableCharting.Axes.XAxisExplicitAutoPlacementSide.Top)
						{
							topMargin += this.VZ[j];
						}
					}
				}
				// When m_bAutoSpaceLegendBoxes is set and LX exists, topMargin is raised to at
				// least LX.FB plus HAB, plus titleHeight when the title is top-aligned.
				if (this.m_title.m_enumAlign >= ChartTitleAlignment.TopLeft && this.m_title.m_enumAlign <= ChartTitleAlignment.TopRight)
				{
					if (this.m_viewXY.m_bAutoSpaceLegendBoxes && null != this.LX && topMargin < this.LX.FB + this.HAB + titleHeight)
					{
						topMargin = this.LX.FB + this.HAB + titleHeight;
					}
				}
				else if (this.m_viewXY.m_bAutoSpaceLegendBoxes && null != this.LX && topMargin < this.LX.FB + this.HAB)
				{
					topMargin = this.LX.FB + this.HAB;
				}
				iMarginTop_ = (int)topMargin;
				// The tallest label at each end of every visible Y axis is measured, and below,
				// half of it is reserved at the matching edge of the graph.
				float topLabelHeight = 0f;
				float bottomLabelHeight = 0f;
				int yAxisCount = (null != this.m_viewXY.m_listYAxes) ? this.m_viewXY.m_listYAxes.Count : 0;
				for (int k = 0; k < yAxisCount; k++)
				{
					Arction.Wpf.SemibindableCharting.Axes.AxisY axisY = this.m_viewXY.m_listYAxes[k];
					if (axisY.m_bVisible)
					{
						// IMC may supply the text for the end value. When it returns null or
						// empty, the value is formatted directly, using either an auto format that
						// DMC derives from the axis range or the axis's own time and number
						// formats.
						string maxLabel = axisY.IMC(axisY.m_dMaximum);
						if (null == maxLabel || maxLabel.Length == 0)
						{
							if (axisY.m_bAutoFormatLabels)
							{
								string strAxisRangeString_ = Arction.Wpf.SemibindableCharting.Axes.AxisBase.DMC(axisY.m_dMaximum - axisY.m_dMinimum);
								maxLabel = axisY.FormatAxisValue(axisY.m_dMaximum, strAxisRangeString_, axisY.m_strLabelsNumberFormat);
							}
							else
							{
								maxLabel = axisY.FormatAxisValue(axisY.m_dMaximum, axisY.m_strLabelsTimeFormat, axisY.m_strLabelsNumberFormat);
							}
						}
						string minLabel = axisY.IMC(axisY.m_dMinimum);
						if (null == minLabel || minLabel.Length == 0)
						{
							if (axisY.m_bAutoFormatLabels)
							{
								string strAxisRangeString_ = Arction.Wpf.SemibindableCharting.Axes.AxisBase.DMC(axisY.m_dMaximum - axisY.m_dMinimum);
								minLabel = axisY.FormatAxisValue(axisY.m_dMinimum, strAxisRangeString_, axisY.m_strLabelsNumberFormat);
							}
							else
							{
								minLabel = axisY.FormatAxisValue(axisY.m_dMinimum, axisY.m_strLabelsTimeFormat, axisY.m_strLabelsNumberFormat);
							}
						}
						if (null == axisY.m_labelsFont.m_fontWinforms)
						{
							axisY.m_labelsFont.LSE();
						}
						Font fontWinforms = axisY.m_labelsFont.m_fontWinforms;
						// A reversed axis shows its minimum at the top, so the minimum label sizes
						// the top edge and the maximum label sizes the bottom edge.
						if (axisY.m_bReversed)
						{
							topLabelHeight = Math.Max(topLabelHeight, Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(minLabel, fontWinforms, axisY.m_dLabelsAngle, this.TV));
							bottomLabelHeight = Math.Max(bottomLabelHeight, Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(maxLabel, fontWinforms, axisY.m_dLabelsAngle, this.TV));
						}
						else
						{
							topLabelHeight = Math.Max(topLabelHeight, Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(maxLabel, fontWinforms, axisY.m_dLabelsAngle, this.TV));
							bottomLabelHeight = Math.Max(bottomLabelHeight, Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(minLabel, fontWinforms, axisY.m_dLabelsAngle, this.TV));
						}
					}
				}
				// Only half of the tallest end label is reserved. With topMargin 10 and a 14-pixel
				// top label, the top margin stays max(10, 7) = 10. The bottom margin becomes the
				// larger of bottomAxesHeight and half the bottom label.
				iMarginTop_ = Math.Max(iMarginTop_, (int)(topLabelHeight / 2f));
				iMarginBottom_ = (int)Math.Max(bottomAxesHeight, bottomLabelHeight / 2f);
				// Each scroll bar grows the margin on its side to fit its offset plus its height
				// plus two border widths. An above-graph bar uses the negated Y offset, so a more
				// negative offset needs more room.
				if (null != this.m_listHorizontalScrollBars)
				{
					foreach (Arction.Wpf.SemibindableCharting.HorizontalScrollBar horizontalScrollBar in this.m_listHorizontalScrollBars)
					{
						if (horizontalScrollBar.m_alignment == Arction.Wpf.SemibindableCharting.HorizontalScrollBarAlignment.BelowGraph)
						{
							int scrollBarBottom = (int)(horizontalScrollBar.m_offset.Y + horizontalScrollBar.m_size.Height + horizontalScrollBar.m_border.m_fWidth * 2f);
							if (iMarginBottom_ < scrollBarBottom)
							{
								iMarginBottom_ = scrollBarBottom;
							}
						}
						else if (horizontalScrollBar.m_alignment == Arction.Wpf.SemibindableCharting.HorizontalScrollBarAlignment.AboveGraph)
						{
							int scrollBarTop = (int)(-horizontalScrollBar.m_offset.Y + horizontalScrollBar.m_size.Height + horizontalScrollBar.m_border.m_fWidth * 2f);
							if (iMarginTop_ < scrollBarTop)
							{
								iMarginTop_ = scrollBarTop;
							}
						}
					}
				}
				// With auto-spacing, LX.HB plus bottomAxesHeight is a lower bound for the bottom
				// margin.
				if (this.m_viewXY.m_bAutoSpaceLegendBoxes && null != this.LX && iMarginBottom_ < this.LX.HB + bottomAxesHeight)
				{
					iMarginBottom_ = (int)(this.LX.HB + bottomAxesHeight);
				}
				// A bottom title is added on top of everything above, without the 4-pixel spacing
				// used for top titles.
				if (null != this.m_title && this.m_title.m_bVisible && this.m_title.m_enumAlign >= ChartTitleAlignment.BottomLeft && (int)this.m_title.m_enumAlign <= this.YQ)
				{
					iMarginBottom_ += (int)titleHeight;
				}
				// graphTop, where top-placed X axes start, uses the larger of topMargin and the
				// full top label height. It ignores the scroll bar adjustment made to iMarginTop_.
				graphTop = Math.Max(topMargin, topLabelHeight);
			}
			else
			{
				// Manual vertical margins: the configured values are used, raised to LX.FB and
				// LX.HB when auto-spacing is on. graphTop stays at the unraised top margin.
				iMarginTop_ = this.m_viewXY.m_iMarginTop;
				iMarginBottom_ = this.m_viewXY.m_iMarginBottom;
				graphTop = (float)iMarginTop_;
				if (this.m_viewXY.m_bAutoSpaceLegendBoxes && null != this.LX)
				{
					if (iMarginTop_ < this.LX.FB)
					{
						iMarginTop_ = (int)this.LX.FB;
					}
					if (iMarginBottom_ < this.LX.HB)
					{
						iMarginBottom_ = (int)this.LX.HB;
					}
				}
			}
			// Second X axis pass: with the final bottom margin known, each axis gets its Y
			// coordinate in FAB. Bottom stacks grow downward from graphBottom and top stacks grow
			// upward from graphTop, each step being the axis height plus the gap.
			graphBottom = (float)this.JS - (float)iMarginBottom_;
			switch (xAxisAutoPlacement)
			{
			// In Off mode every axis gets the same coordinate, one pixel below graphTop.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Off:
				for (int j = 0; j < this.EAB; j++)
				{
					this.FAB[j] = graphTop + 1f;
				}
				break;
			// Example: graphBottom 400, heights 20 and 30 and gap 5 give coordinates 400 and 425.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.AllBottom:
				axisPosition = graphBottom;
				for (int j = 0; j < this.EAB; j++)
				{
					this.FAB[j] = axisPosition;
					axisPosition += this.VZ[j] + axisGap;
				}
				break;
			// Top stacks subtract instead: graphTop 60 with the same heights gives 60 and 35.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.AllTop:
				axisPosition = graphTop;
				for (int j = 0; j < this.EAB; j++)
				{
					this.FAB[j] = axisPosition;
					axisPosition -= this.VZ[j] + axisGap;
				}
				break;
			// The alternating and Explicit modes keep a separate running position per side, so an
			// axis's coordinate depends only on the earlier axes on its own side.
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.BottomThenTop:
			{
				bool bottomNext = true;
				float bottomPosition = graphBottom;
				float topPosition = graphTop;
				for (int j = 0; j < this.EAB; j++)
				{
					if (bottomNext)
					{
						this.FAB[j] = bottomPosition;
						bottomPosition += this.VZ[j] + axisGap;
					}
					else
					{
						this.FAB[j] = topPosition;
						topPosition -= this.VZ[j] + axisGap;
					}
					bottomNext = !bottomNext;
				}
				break;
			}
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.TopThenBottom:
			{
				bool bottomNext = false;
				float bottomPosition = graphBottom;
				float topPosition = graphTop;
				for (int j = 0; j < this.EAB; j++)
				{
					if (bottomNext)
					{
						this.FAB[j] = bottomPosition;
						bottomPosition += this.VZ[j] + axisGap;
					}
					else
					{
						this.FAB[j] = topPosition;
						topPosition -= this.VZ[j] + axisGap;
					}
					bottomNext = !bottomNext;
				}
				break;
			}
			case Arction.Wpf.SemibindableCharting.Views.XAxisAutoPlacement.Explicit:
			{
				float bottomPosition = graphBottom;
				float topPosition = graphTop;
				for (int j = 0; j < this.EAB; j++)
				{
					if (this.UZ[j].m_eExplicitAutoPlacementSide == Arction.Wpf.SemibindableCharting.Axes.XAxisExplicitAutoPlacementSide.Bottom)
					{
						this.FAB[j] = bottomPosition;
						bottomPosition += this.VZ[j] + axisGap;
					}
					else
					{
						this.FAB[j] = topPosition;
						topPosition -= this.VZ[j] + axisGap;
					}
				}
				break;
			}
			}
			// The vertical margins are stored now, before the Y axes are measured. FHC(false) runs
			// here only when DSE returns true.
			this.RZ = iMarginTop_;
			this.TZ = iMarginBottom_;
			this.m_viewXY.m_iMarginTop = iMarginTop_;
			this.m_viewXY.m_iMarginBottom = iMarginBottom_;
			if (this.m_viewXY.DSE())
			{
				this.m_viewXY.FHC(false);
			}
			bool segmented = false;
			Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement yAxisAutoPlacement = Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Off;
			if (null != axisLayout_)
			{
				yAxisAutoPlacement = axisLayout_.m_YAxisAutoPlacement;
			}
			// IAB collects the visible Y axes in list order, JAB receives their widths and NAB the
			// left axis space. OZ maps each segment index to the IAB positions of the axes in that
			// segment.
			this.IAB.Clear();
			this.JAB.Clear();
			this.NAB = 0f;
			float rightAxesWidth = 0f;
			if (null != this.m_viewXY && null != this.m_viewXY.m_listYAxes)
			{
				int listCount = this.m_viewXY.m_listYAxes.Count;
				for (int k = 0; k < listCount; k++)
				{
					if (this.m_viewXY.m_listYAxes[k].m_bVisible)
					{
						this.IAB.Add(this.m_viewXY.m_listYAxes[k]);
					}
				}
			}
			this.KAB = this.IAB.Count;
			double leftAxesSpace = 0.0;
			double rightAxesSpace = 0.0;
			this.OZ.Clear();
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisY axisY in this.IAB)
			{
				// XSC is called on every visible Y axis before any of them is placed.
				axisY.XSC();
			}
			Dictionary<int, List<int>>.KeyCollection segmentKeys = null;
			// In Segmented layout the axes are grouped by m_iSegmentIndex, and the left/right
			// alternation restarts in each segment by the axis's position m within it. If no
			// segments are defined, OZ stays empty and EGD is not called for any axis.
			if (yAxesLayout == Arction.Wpf.SemibindableCharting.Views.YAxesLayout.Segmented)
			{
				segmented = null != axisLayout_.m_listYAxisSegments && 0 < axisLayout_.m_listYAxisSegments.Count;
				if (segmented)
				{
					for (int k = 0; k < this.KAB; k++)
					{
						int segmentIndex = this.IAB[k].m_iSegmentIndex;
						if (!this.OZ.ContainsKey(segmentIndex))
						{
							this.OZ.Add(segmentIndex, new List<int>());
						}
						this.OZ[segmentIndex].Add(k);
					}
				}
				segmentKeys = this.OZ.Keys;
				foreach (int key in segmentKeys)
				{
					List<int> segmentAxes;
					this.OZ.TryGetValue(key, out segmentAxes);
					int count = segmentAxes.Count;
					for (int m = 0; m < count; m++)
					{
						Arction.Wpf.SemibindableCharting.Axes.AxisY axis = this.IAB[segmentAxes[m]];
						// An axis is sent right for AllRight, for odd positions under
						// LeftThenRight, for even positions under RightThenLeft, or when Explicit
						// says Right. Otherwise EGD is told left.
						bool placeRight = Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.AllRight == yAxisAutoPlacement
							|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.LeftThenRight == yAxisAutoPlacement && m % 2 == 1)
							|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.RightThenLeft == yAxisAutoPlacement && m % 2 == 0)
							|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Explicit == yAxisAutoPlacement && Arction.Wpf.SemibindableCharting.Axes.YAxisExplicitAutoPlacementSide.Right == axis.m_eExplicitAutoPlacementSide);
						this.EGD(axis, axisLayout_, placeRight);
					}
				}
			}
			else
			{
				// Without segments the alternation counts over all visible Y axes, so under
				// LeftThenRight the third visible axis (k = 2) goes left.
				for (int k = 0; k < this.KAB; k++)
				{
					Arction.Wpf.SemibindableCharting.Axes.AxisY axis = this.IAB[k];
					bool placeRight = Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.AllRight == yAxisAutoPlacement
						|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.LeftThenRight == yAxisAutoPlacement && k % 2 == 1)
						|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.RightThenLeft == yAxisAutoPlacement && k % 2 == 0)
						|| (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Explicit == yAxisAutoPlacement && Arction.Wpf.SemibindableCharting.Axes.YAxisExplicitAutoPlacementSide.Right == axis.m_eExplicitAutoPlacementSide);
					this.EGD(axis, axisLayout_, placeRight);
				}
			}
			// The three lists are parallel and start with two zero-width entries at positions 0
			// and 1, which stand for the left and right graph edges. Real axes start at index 2,
			// which is why later code adds 2 to an axis index.
			this.MAB = true;
			List<double> axisOffsets = new List<double>();
			List<double> axisWidths = new List<double>();
			List<double> axisPositions = new List<double>();
			axisOffsets.Add(0.0);
			axisWidths.Add(0.0);
			axisPositions.Add(0.0);
			axisOffsets.Add(1.0);
			axisWidths.Add(0.0);
			axisPositions.Add(1.0);
			// With auto-spacing, LX.IB and LX.GB are lower bounds for the left and right margins.
			// This step requires LX to be non-null.
			if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
			{
				if (iMarginLeft_ < this.LX.IB)
				{
					iMarginLeft_ = (int)this.LX.IB;
				}
				if (iMarginRight_ < this.LX.GB)
				{
					iMarginRight_ = (int)this.LX.GB;
				}
			}
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisY axisY in this.IAB)
			{
				// RSC returns the axis width, and through offset the fraction of that width lying
				// left of the axis line. m_dPositionInPercents becomes a 0..1 position across the
				// graph.
				axisY.RF = axisY.NSC(true);
				double offset = 0.0;
				float width = axisY.RSC(axisLayout_, this.TV, out offset);
				axisOffsets.Add(offset);
				axisWidths.Add((double)width);
				axisPositions.Add((double)axisY.m_dPositionInPercents / 100.0);
				this.JAB.Add(width);
			}
			double graphWidth = 0.0;
			// With placement Off, each axis keeps its percentage position, and the graph width is
			// solved so that the leftmost and rightmost axis edges just fit in KS. Left edges are
			// pos*KS - offset*width and right edges are pos*KS + (1 - offset)*width. The
			// comparisons clamp at 0, so the sentinels win unless an axis actually extends past an
			// edge.
			if (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Off == yAxisAutoPlacement)
			{
				double chartWidth = (double)this.KS;
				double edge = 0.0;
				double minEdge = double.MaxValue;
				int minIndex = -1;
				double maxEdge = double.MinValue;
				int maxIndex = -1;
				for (int n = 0; n < axisOffsets.Count * 2; n++)
				{
					int index = n / 2;
					bool leftEdge = n % 2 == 0;
					double position = axisPositions[index];
					double axisWidth = axisWidths[index];
					double offsetFactor = axisOffsets[index];
					double sign = -1.0;
					if (!leftEdge)
					{
						offsetFactor = 1.0 - offsetFactor;
						sign = 1.0;
					}
					edge = chartWidth * position + offsetFactor * axisWidth * sign;
					if (leftEdge && Math.Min(edge, 0.0) < minEdge)
					{
						minEdge = edge;
						minIndex = index;
					}
					if (!leftEdge && Math.Max(edge, 0.0) > maxEdge)
					{
						maxEdge = edge;
						maxIndex = index;
					}
				}
				// Example: KS 800 and one axis at position 0 with width 50 and offset 1. minIndex
				// is that axis and maxIndex is the right sentinel, so graphWidth = (800 - 50 - 0)
				// / (1 - 0) = 750, leftAxesSpace = 50 and rightAxesSpace = 0.
				graphWidth = ((chartWidth - axisOffsets[minIndex] * axisWidths[minIndex] - (1.0 - axisOffsets[maxIndex]) * axisWidths[maxIndex]) / (-axisPositions[minIndex] + axisPositions[maxIndex]));
				leftAxesSpace = -axisPositions[minIndex] * graphWidth + axisOffsets[minIndex] * axisWidths[minIndex];
				rightAxesSpace = -(1.0 - axisPositions[maxIndex]) * graphWidth + (1.0 - axisOffsets[maxIndex]) * axisWidths[maxIndex];
			}
			// LAB is reallocated only when the visible Y axis count changes. Otherwise the old
			// array is kept, and every entry is overwritten at the end.
			if (null == this.LAB || this.LAB.Length != this.KAB)
			{
				this.LAB = new float[this.KAB];
			}
			// axisShifts holds each axis's distance from the graph edge on its side. It stays 0
			// for any axis that no branch below assigns.
			double[] axisShifts = new double[this.IAB.Count];
			// Segmented placement shares slot widths across segments, so the nth left axis of
			// every segment lands at the same distance from the graph. A position below 0.4 counts
			// as left.
			if (segmented)
			{
				double[] leftOffsetParts = new double[this.IAB.Count];
				double[] leftRestParts = new double[this.IAB.Count];
				double[] rightRestParts = new double[this.IAB.Count];
				double[] rightOffsetParts = new double[this.IAB.Count];
				double[] rightSlots = new double[this.IAB.Count];
				double[] leftSlots = new double[this.IAB.Count];
				foreach (int key in segmentKeys)
				{
					if (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Off != yAxisAutoPlacement)
					{
						List<int> segmentAxes;
						this.OZ.TryGetValue(key, out segmentAxes);
						double offsetPart = 0.0;
						double restPart = 0.0;
						int leftCount = 0;
						int rightCount = 0;
						// For each slot, this keeps the largest part left of the axis line (width
						// times offset) and the largest remaining part, taken over all segments.
						foreach (int axisIndex in segmentAxes)
						{
							int listIndex = axisIndex + 2;
							offsetPart = axisWidths[listIndex] * axisOffsets[listIndex];
							restPart = axisWidths[listIndex] - offsetPart;
							if (axisPositions[listIndex] < 0.4)
							{
								if (offsetPart > leftOffsetParts[leftCount])
								{
									leftOffsetParts[leftCount] = offsetPart;
								}
								if (restPart > leftRestParts[leftCount])
								{
									leftRestParts[leftCount] = restPart;
								}
								leftCount++;
							}
							else
							{
								if (offsetPart > rightOffsetParts[rightCount])
								{
									rightOffsetParts[rightCount] = offsetPart;
								}
								if (restPart > rightRestParts[rightCount])
								{
									rightRestParts[rightCount] = restPart;
								}
								rightCount++;
							}
						}
					}
				}
				// Slots are laid out outward from the graph, and the first slot's inner part is
				// skipped while the running space is still 0. For example, left offset parts of 40
				// and rest parts of 10 give slots 0 and 50 and a total left space of 90.
				double leftSpace = leftAxesSpace;
				double rightSpace = rightAxesSpace;
				if (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Off != yAxisAutoPlacement)
				{
					int rightSlot = 0;
					int leftSlot = 0;
					for (int n = 0; n < rightOffsetParts.Length; n++)
					{
						leftSlots[leftSlot] = leftSpace + ((leftSpace == 0.0) ? 0.0 : leftRestParts[n]);
						leftSpace = leftSlots[leftSlot++] + leftOffsetParts[n];
						rightSlots[rightSlot] = rightSpace + ((rightSpace == 0.0) ? 0.0 : rightOffsetParts[n]);
						rightSpace = rightSlots[rightSlot++] + rightRestParts[n];
					}
					// Each segment restarts its slot counters, so its kth left or right axis takes
					// the kth shared slot.
					foreach (int key in segmentKeys)
					{
						List<int> segmentAxes;
						this.OZ.TryGetValue(key, out segmentAxes);
						leftSlot = (rightSlot = 0);
						foreach (int axisIndex in segmentAxes)
						{
							axisShifts[axisIndex] = ((axisPositions[axisIndex + 2] < 0.4) ? leftSlots[leftSlot++] : rightSlots[rightSlot++]);
						}
					}
				}
				leftAxesSpace = leftSpace;
				rightAxesSpace = rightSpace;
			}
			else if (Arction.Wpf.SemibindableCharting.Views.YAxisAutoPlacement.Off != yAxisAutoPlacement)
			{
				rightAxesSpace = (leftAxesSpace = 0.0);
				for (int n = 2; n < axisWidths.Count; n++)
				{
					// Stacked axes share one place, so each side only needs its widest outward
					// part.
					if (yAxesLayout == Arction.Wpf.SemibindableCharting.Views.YAxesLayout.Stacked)
					{
						leftAxesSpace = Math.Max(leftAxesSpace, (1.0 - axisPositions[n]) * axisWidths[n] * axisOffsets[n]);
						rightAxesSpace = Math.Max(rightAxesSpace, axisPositions[n] * axisWidths[n] * (1.0 - axisOffsets[n]));
					}
					else
					{
						// Side by side, each axis is shifted past the axes already on its side.
						// Two left axes at position 0 with width 50 and offset 0.8 get shifts of 0
						// and 40 + 10 = 50, and a left space of 40 + 50 = 90.
						axisShifts[n - 2] = leftAxesSpace * (1.0 - axisPositions[n]) + rightAxesSpace * axisPositions[n] + ((rightAxesSpace == 0.0) ? 0.0 : axisWidths[n] * axisOffsets[n] * axisPositions[n]) + ((leftAxesSpace == 0.0) ? 0.0 : axisWidths[n] * (1.0 - axisOffsets[n]) * (1.0 - axisPositions[n]));
						leftAxesSpace += (1.0 - axisPositions[n]) * axisWidths[n] * ((leftAxesSpace == 0.0) ? axisOffsets[n] : 1.0);
						rightAxesSpace += axisPositions[n] * axisWidths[n] * ((rightAxesSpace == 0.0) ? (1.0 - axisOffsets[n]) : 1.0);
					}
				}
			}
			// NAB stores the left axis space, while the right space stays in a local.
			this.NAB = (float)leftAxesSpace;
			rightAxesWidth = (float)rightAxesSpace;
			// Automatic horizontal margins: the X axis labels are remeasured with KRC for the
			// width left between the Y axes. The first and last label widths then decide the
			// overhang past the graph edges.
			if (null != axisLayout_ && autoAdjustMargins)
			{
				float leftWidth = this.NAB;
				float rightWidth = rightAxesWidth;
				float leftOverhang = 0f;
				float rightOverhang = 0f;
				for (int k = 0; k < this.EAB; k++)
				{
					Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.UZ[k];
					if (axisX.m_bLabelsVisible)
					{
						axisX.KL = -1f;
						axisX.ZK.F.H = double.MinValue;
						axisX.ZK.H.H = double.MinValue;
						axisX.KRC(axisLayout_, k, axisX.m_dMinimum, axisX.m_dMaximum, this.TV, (int)((float)this.KS - leftWidth - rightWidth), true);
						float firstLabelWidth = 0f;
						float lastLabelWidth = 0f;
						// The first and last entries of JL are read as the end label widths. With
						// a single entry, only the first is set.
						if (0 < axisX.JL.Count)
						{
							firstLabelWidth = axisX.JL[0];
							if (1 < axisX.JL.Count)
							{
								lastLabelWidth = axisX.JL[axisX.JL.Count - 1];
							}
						}
						// A reversed axis shows its first label on the right. Each axis with
						// visible labels overwrites both overhangs, so the values come from the
						// last such axis in UZ.
						if (axisX.m_bReversed)
						{
							rightOverhang = firstLabelWidth;
							leftOverhang = lastLabelWidth;
						}
						else
						{
							rightOverhang = lastLabelWidth;
							leftOverhang = firstLabelWidth;
						}
					}
				}
				// Each margin is the larger of the Y axis space and half the end label. Left space
				// 30 with an 80-pixel first label gives 40.
				if (leftWidth < leftOverhang / 2f)
				{
					iMarginLeft_ = (int)(leftOverhang / 2f);
				}
				else
				{
					iMarginLeft_ = (int)leftWidth;
				}
				if (rightAxesWidth < rightOverhang / 2f)
				{
					iMarginRight_ = (int)(rightOverhang / 2f);
				}
				else
				{
					iMarginRight_ = (int)rightAxesWidth;
				}
				// A title centered on the left or right is measured for width with MRC, stored in
				// UDB and added to that side's margin. When LB is set, the cached UDB is used
				// instead.
				if ((autoAdjustMargins && null != this.m_title && this.m_title.m_bVisible && this.m_title.m_enumAlign == Arction.Wpf.SemibindableCharting.ChartTitleAlignment.LeftCenter) || (autoAdjustMargins && null != this.m_title && this.m_title.m_bVisible && this.m_title.m_enumAlign == Arction.Wpf.SemibindableCharting.ChartTitleAlignment.RightCenter))
				{
					if (null != this.m_title && this.m_title.m_bVisible && !this.m_title.LB)
					{
						if (null == this.m_title.m_font.m_fontWinforms)
						{
							this.m_title.m_font.LSE();
						}
						this.m_title.UDB = Arction.Wpf.SemibindableCharting.Axes.AxisX.MRC(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms, this.m_title.m_dAngle, this.TV);
					}
					float titleWidth = this.m_title.UDB;
					if (this.m_title.m_enumAlign == Arction.Wpf.SemibindableCharting.ChartTitleAlignment.LeftCenter)
					{
						iMarginLeft_ += (int)titleWidth;
					}
					else
					{
						iMarginRight_ += (int)titleWidth;
					}
				}
				// Vertical scroll bars raise the margin on their side to their offset plus their
				// width plus two border widths.
				if (null != this.m_listVerticalScrollBars)
				{
					foreach (Arction.Wpf.SemibindableCharting.VerticalScrollBar verticalScrollBar in this.m_listVerticalScrollBars)
					{
						if (verticalScrollBar.m_alignment == Arction.Wpf.SemibindableCharting.VerticalScrollBarAlignment.LeftToGraph)
						{
							int scrollBarLeft = (int)((float)verticalScrollBar.m_offset.X + (float)verticalScrollBar.m_size.Width + verticalScrollBar.m_border.m_fWidth * 2f);
							if (scrollBarLeft > iMarginLeft_)
							{
								iMarginLeft_ = scrollBarLeft;
							}
						}
						else if (verticalScrollBar.m_alignment == Arction.Wpf.SemibindableCharting.VerticalScrollBarAlignment.RightToGraph)
						{
							int scrollBarRight = (int)((float)verticalScrollBar.m_offset.X + (float)verticalScrollBar.m_size.Width + verticalScrollBar.m_border.m_fWidth * 2f);
							if (scrollBarRight > iMarginRight_)
							{
								iMarginRight_ = scrollBarRight;
							}
						}
					}
				}
				// In this branch LX.IB and LX.GB are added to the margins, whereas the manual
				// branch uses them only as minimums.
				if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
				{
					iMarginLeft_ += (int)this.LX.IB;
					iMarginRight_ += (int)this.LX.GB;
				}
			}
			else
			{
				// Manual horizontal margins come straight from m_margins. YSC runs for each
				// visible Y axis, and MAB is cleared whenever there is at least one.
				iMarginLeft_ = (int)this.m_viewXY.m_margins.Left;
				iMarginRight_ = (int)this.m_viewXY.m_margins.Right;
				if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
				{
					if (iMarginLeft_ < (int)this.LX.IB)
					{
						iMarginLeft_ = (int)this.LX.IB;
					}
					if (iMarginRight_ < (int)this.LX.GB)
					{
						iMarginRight_ = (int)this.LX.GB;
					}
				}
				for (int k = 0; k < this.IAB.Count; k++)
				{
					this.IAB[k].YSC();
					this.MAB = false;
				}
			}
			// Each Y axis gets its X coordinate. Axes at a position below 0.4 sit at the left
			// margin minus their shift, the rest at the right edge plus their shift: KS 800, right
			// margin 60 and shift 20 give 760.
			double rightEdge = (double)this.KS - (double)iMarginRight_;
			for (int k = 0; k < this.IAB.Count; k++)
			{
				double shift = axisShifts[k];
				this.LAB[k] = (float)((axisPositions[k + 2] < 0.4) ? ((double)iMarginLeft_ - shift) : (rightEdge + shift));
			}
			// The final margins are written to both the chart fields and the view.
			this.QZ = iMarginLeft_;
			this.RZ = iMarginTop_;
			this.SZ = iMarginRight_;
			this.TZ = iMarginBottom_;
			this.m_viewXY.m_iMarginLeft = iMarginLeft_;
			this.m_viewXY.m_iMarginTop = iMarginTop_;
			this.m_viewXY.m_iMarginBottom = iMarginBottom_;
			this.m_viewXY.m_iMarginRight = iMarginRight_;
			// FHC(false) is called and true is returned only when some margin differs from its
			// value on entry. Unchanged margins return false without that call.
			if (iMarginLeft_ != originalLeft || iMarginRight_ != originalRight || iMarginTop_ != originalTop || iMarginBottom_ != originalBottom)
			{
				this.m_viewXY.FHC(false);
				return true;
			}
			return false;
		}
	}
}
