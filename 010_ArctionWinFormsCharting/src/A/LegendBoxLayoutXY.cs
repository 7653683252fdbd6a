/*
 * Computes the size, inner layout and placement of an XY view's legend boxes, along with the edge
 * and per-segment maxima used for automatic spacing. UpdateLegendBoxes runs one pass in three
 * steps. First it measures every box (MeasureLegendBox, with CalculateRowsAndColumns and the
 * intensity-scale helpers) and writes the results into the box's QS object. Then UpdateAutoSpacing
 * folds the measured sizes into the spacing fields. Last, every box is placed (PositionLegendBox
 * via CalculatePosition) and its pixel position is passed to its axes. State kept between calls is
 * the current view, the chart size truncated to int and the last chart size seen, which decides
 * whether docked positions are recomputed. The static helpers take LegendBoxBase as well, and
 * UpdateLegendBoxSizeAndPosition applies the same sizing rules against chart-level size fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace A
{
	/// <summary>
	/// Instances keep state between calls: the view set by UpdateLegendBoxes, the chart size
	/// truncated to int, the chart size PositionLegendBox last saw, and the spacing maxima exposed
	/// through the m_Layered fields and through JB and KB.
	/// </summary>
	internal class LegendBoxLayoutXY
	{
		/// <summary>
		/// Runs one full pass. Every box is measured before any is positioned, because
		/// UpdateAutoSpacing and PositionLegendBox read the QS.F and QS.H values that measuring
		/// writes.
		/// </summary>
		public void UpdateLegendBoxes(Arction.WinForms.Charting.Views.ViewXY.ViewXY viewXY, LightningChartUltimate.CC measureText,
			double chartWidth, double chartHeight, int padding, float scaleFactor)
		{
			// Stored first because every instance method in the pass reads the view from m_viewXY,
			// not from this parameter.
			this.m_viewXY = viewXY;
			// A null or empty box list returns at once, so the spacing maxima and segment arrays
			// keep whatever the previous pass left in them.
			if (((this.m_viewXY.m_listLegendBoxes == null) || (this.m_viewXY.m_listLegendBoxes.Count < 1)))
			{
				return;
			}
			int index;
			for (index = 0; (index < this.m_viewXY.m_listLegendBoxes.Count); index++)
			{
				if ((this.m_viewXY.m_listLegendBoxes[index] != null))
				{
					// YEC and the RQ update must run before MeasureLegendBox, because RQ feeds the
					// row height and every checkbox width term. RQ is PQ scaled and truncated,
					// e.g. PQ 12 at scaleFactor 1.5 gives 18, and at 1.25 gives 15.
					this.m_viewXY.m_listLegendBoxes[index].YEC(this.m_viewXY);
					this.m_viewXY.m_listLegendBoxes[index].RQ = (int)(this.m_viewXY.m_listLegendBoxes[index].PQ * scaleFactor);
				}
				// Called for null entries too; MeasureLegendBox returns false for them, and the
				// returned flag is not used here.
				this.MeasureLegendBox(index, measureText, chartWidth, chartHeight, padding, scaleFactor);
			}
			// This first spacing pass sees the sizes just measured. PositionLegendBox does not
			// change QS.F or QS.H, so the second call below works from the same box sizes.
			this.UpdateAutoSpacing();
			if (((this.m_viewXY.m_listLegendBoxes != null) && (0 < this.m_viewXY.m_listLegendBoxes.Count)))
			{
				for (int i = 0; (i < this.m_viewXY.m_listLegendBoxes.Count); i++)
				{
					// Indices are passed rather than boxes, so PositionLegendBox looks the box up
					// again and skips null or hidden entries itself.
					this.PositionLegendBox(i, measureText, chartWidth, chartHeight, padding);
				}
			}
			this.UpdateAutoSpacing();
		}

		/// <summary>
		/// UpdateAutoSpacing and the private methods dereference m_viewXY, so after this call
		/// UpdateLegendBoxes has to set a view again before any of them runs.
		/// </summary>
		public void ClearView()
		{
			this.m_viewXY = null;
		}

		/// <summary>
		/// Recomputes the largest box extent at each chart edge and, for graph-docked boxes, per Y
		/// segment or stacked axis. Heights add the border twice; widths are QS.F alone. When
		/// m_bAutoSpaceLegendBoxes is false nothing is reset, so earlier values stay readable.
		/// </summary>
		public void UpdateAutoSpacing()
		{
			if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
			{
				// The four edge maxima start from zero on every enabled pass, so a box that moved
				// away from an edge no longer counts there.
				this.m_LayeredLeftAbsMaxWidth = 0f;
				this.m_LayeredRightAbsMaxWidth = 0f;
				this.m_LayeredTopAbsMaxHeight = 0f;
				this.m_LayeredBottomAbsMaxHeight = 0f;
				// Set only when a segment array was allocated for the current layout. The
				// graph-docked cases below index those arrays only while it is true.
				bool enabled = false;
				// Stays Layered when the view has no axis layout, so GetSegmentIndex would then
				// return slot 0; in that case the arrays are null and enabled is false.
				YAxesLayout yAxesLayout = YAxesLayout.Layered;
				if (this.m_viewXY.m_axisLayout != null)
				{
					yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
					if (((yAxesLayout == YAxesLayout.Segmented)
							&& (this.m_viewXY.m_axisLayout.m_listYAxisSegments != null)
							&& (0 < this.m_viewXY.m_axisLayout.m_listYAxisSegments.Count)))
					{
						// One slot per Y segment, which matches the bound GetSegmentIndex checks
						// for Segmented, so a returned index always fits.
						this.m_SegmentedTopAbsMaxHeightArray = new float[this.m_viewXY.m_axisLayout.m_listYAxisSegments.Count];
						this.m_SegmentedBottomAbsMaxHeightArray = new float[this.m_viewXY.m_axisLayout.m_listYAxisSegments.Count];
						enabled = true;
					}
					else
					{
						if ((yAxesLayout == YAxesLayout.Layered))
						{
							// Layered uses a single slot, and GetSegmentIndex returns 0 for
							// Layered.
							this.m_SegmentedTopAbsMaxHeightArray = new float[1];
							this.m_SegmentedBottomAbsMaxHeightArray = new float[1];
							enabled = true;
						}
						else
						{
							// Reached for Segmented with no segments and for every other layout.
							// Only Stacked with at least one Y axis allocates here. In all
							// remaining cases the arrays keep their previous contents and enabled
							// stays false.
							if (((yAxesLayout == YAxesLayout.Stacked) 
								&& (this.m_viewXY.m_listYAxes != null)
								&& (0 < this.m_viewXY.m_listYAxes.Count)))
							{
								// One slot per Y axis, the bound GetSegmentIndex uses for Stacked.
								this.m_SegmentedTopAbsMaxHeightArray = new float[this.m_viewXY.m_listYAxes.Count];
								this.m_SegmentedBottomAbsMaxHeightArray = new float[this.m_viewXY.m_listYAxes.Count];
								enabled = true;
							}
						}
					}
				}
				else
				{
					// Without an axis layout there is no segment to key on, so JB and KB return
					// null.
					this.m_SegmentedTopAbsMaxHeightArray = null;
					this.m_SegmentedBottomAbsMaxHeightArray = null;
				}
				if ((this.m_viewXY.m_listLegendBoxes != null))
				{
					foreach (LegendBoxXY legendBoxXY in this.m_viewXY.m_listLegendBoxes)
					{
						if ((legendBoxXY == null))
						{
							continue;
						}
						// Outer height, border included on both sides. For example, QS.H 40 with
						// border 2 gives 44. If a TopRight box then gives 52 (50 + 2×1),
						// m_LayeredTopAbsMaxHeight ends at 52.
						int height = (legendBoxXY.QS.H + (legendBoxXY.m_iBorderWidth * 2));
						// Positions without a case here, such as Manual, add nothing to any
						// maximum.
						switch (legendBoxXY.m_position)
						{
							case LegendBoxPosition.TopLeft:
							case LegendBoxPosition.TopCenter:
							case LegendBoxPosition.TopRight:
								if ((this.m_LayeredTopAbsMaxHeight < height))
								{
									this.m_LayeredTopAbsMaxHeight = height;
								}
								break;
							case LegendBoxPosition.BottomLeft:
							case LegendBoxPosition.BottomCenter:
							case LegendBoxPosition.BottomRight:
								if ((this.m_LayeredBottomAbsMaxHeight < height))
								{
									this.m_LayeredBottomAbsMaxHeight = height;
								}
								break;
							// Side docking compares QS.F directly; unlike the heights above, no
							// border is added.
							case LegendBoxPosition.LeftCenter:
								if ((this.m_LayeredLeftAbsMaxWidth < legendBoxXY.QS.F))
								{
									this.m_LayeredLeftAbsMaxWidth = legendBoxXY.QS.F;
								}
								break;
							// Graph-margin centred boxes count toward the edge width only when a
							// segment array exists for the current layout.
							case LegendBoxPosition.GraphLeftMarginCenter:
								if ((enabled && (this.m_LayeredLeftAbsMaxWidth < legendBoxXY.QS.F)))
								{
									this.m_LayeredLeftAbsMaxWidth = legendBoxXY.QS.F;
								}
								break;
							case LegendBoxPosition.RightCenter:
								if ((this.m_LayeredRightAbsMaxWidth < legendBoxXY.QS.F))
								{
									this.m_LayeredRightAbsMaxWidth = legendBoxXY.QS.F;
								}
								break;
							case LegendBoxPosition.GraphRightMarginCenter:
								if ((enabled && (this.m_LayeredRightAbsMaxWidth < legendBoxXY.QS.F)))
								{
									this.m_LayeredRightAbsMaxWidth = legendBoxXY.QS.F;
								}
								break;
							// Graph-top boxes are tracked per segment rather than for the whole
							// edge. Each slot keeps the tallest such box assigned to that segment.
							case LegendBoxPosition.GraphTopLeft:
							case LegendBoxPosition.GraphTopCenter:
							case LegendBoxPosition.GraphTopRight:
								if (enabled)
								{
									// GetSegmentIndex returns a value below the length allocated
									// above for the same layout, so this index stays in range.
									int segmentIndex = this.GetSegmentIndex(yAxesLayout, legendBoxXY);
									if ((this.m_SegmentedTopAbsMaxHeightArray[segmentIndex] < height))
									{
										this.m_SegmentedTopAbsMaxHeightArray[segmentIndex] = height;
									}
								}
								break;
							case LegendBoxPosition.GraphBottomLeft:
							case LegendBoxPosition.GraphBottomCenter:
							case LegendBoxPosition.GraphBottomRight:
								if (enabled)
								{
									int segmentIndex = this.GetSegmentIndex(yAxesLayout, legendBoxXY);
									if ((this.m_SegmentedBottomAbsMaxHeightArray[segmentIndex] < height))
									{
										this.m_SegmentedBottomAbsMaxHeightArray[segmentIndex] = height;
									}
								}
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a box to a slot of the segment arrays. The bound checked for each layout is the
		/// length UpdateAutoSpacing allocates for it, and any out-of-range or negative index falls
		/// back to 0.
		/// </summary>
		private int GetSegmentIndex(YAxesLayout yAxesLayout, LegendBoxXY legendBox)
		{
			if ((yAxesLayout == YAxesLayout.Layered))
			{
				return 0;
			}
			// In stacked layout the box's m_iSegmentIndex is read as a Y-axis index and must be
			// below the Y-axis count.
			if ((yAxesLayout == YAxesLayout.Stacked))
			{
				if (((0 <= legendBox.m_iSegmentIndex) && (legendBox.m_iSegmentIndex < this.m_viewXY.m_listYAxes.Count)))
				{
					return legendBox.m_iSegmentIndex;
				}
			}
			else
			{
				if ((yAxesLayout == YAxesLayout.Segmented))
				{
					// In segmented layout an index outside the segment list falls back to slot 0.
					if (((0 <= legendBox.m_iSegmentIndex) && (legendBox.m_iSegmentIndex < this.m_viewXY.m_axisLayout.m_listYAxisSegments.Count)))
					{
						return legendBox.m_iSegmentIndex;
					}
				}
			}
			// Layered, any other layout, and out-of-range indices all share slot 0.
			return 0;
		}

		/// <summary>
		/// Measures one box and writes its outer size, grid shape, text metrics and scale, title
		/// and units locations into a newly created QS. Returns false for a null or hidden box. Box
		/// size comes from rows × row height and columns × column width plus padding, unless the
		/// box is not auto-sized, in which case the stored size is kept and the scroll bars are
		/// updated.
		/// </summary>
		private bool MeasureLegendBox(int index, LightningChartUltimate.CC measureText, double chartWidth, double chartHeight, int padding, float scaleFactor)
		{
			// Truncated copies that CalculateRowsAndColumns receives as the wrap limits.
			this.m_chartWidth = (int)chartWidth;
			this.m_chartHeight = (int)chartHeight;
			LegendBoxXY legendBoxXY = this.m_viewXY.m_listLegendBoxes[index];
			if ((legendBoxXY == null))
			{
				return false;
			}
			// QS is replaced on every pass before the visibility check, so a hidden box does not
			// carry measurements from an earlier pass. Its fields are then whatever the YD
			// constructor sets.
			legendBoxXY.QS = new YD(legendBoxXY, measureText, scaleFactor);
			if ((!legendBoxXY.m_bVisible))
			{
				return false;
			}
			int titleHeight = 0;
			int unitsHeight = 0;
			int labelHeight = 0;
			int entryWidth = 0;
			int scaleExtent = 0;
			int maxTitleLines = 0;
			// These stay at (0,0) when the box has no palette items and no scale is laid out.
			PointInt titleLocation = default(PointInt);
			PointInt scaleLocation = default(PointInt);
			PointInt unitsLocation = default(PointInt);
			System.Drawing.Font titleFont = legendBoxXY.m_fontSeriesTitle;
			System.Drawing.Font categoryFont = legendBoxXY.m_fontCategory;
			System.Drawing.Font unitsFont = legendBoxXY.m_fontUnitsText;
			System.Drawing.Font valueFont = legendBoxXY.m_fontValueText;
			// Row height starts from the series-title text height; the category height is only
			// used when categorization is on.
			int titleTextHeight = XD.PC(titleFont, measureText);
			int categoryTextHeight = XD.PC(categoryFont, measureText);
			int rowHeight = titleTextHeight;
			if (legendBoxXY.m_bShowCheckboxes)
			{
				// A checkbox needs RQ plus 4 pixels. For example, RQ 18 raises a 14-pixel text row
				// to 22.
				rowHeight = System.Math.Max(rowHeight, legendBoxXY.RQ + 4);
			}
			if ((legendBoxXY.m_enumCategorization != LegendBoxCategorization.None))
			{
				// With categorization on, the row height is recomputed from the two text heights
				// alone, replacing the value computed above.
				rowHeight = System.Math.Max(titleTextHeight, categoryTextHeight);
			}
			// Created when missing so the palette list and the layer loops here and in
			// CalculateRowsAndColumns can enumerate it.
			if ((this.m_viewXY.BU == null))
			{
				this.m_viewXY.BU = new List<PersistentSeriesRenderingLayerBase>();
			}
			// Palette items are the intensity series for this box index followed by every layer in
			// BU. The layers are added for every box and are not filtered by index.
			var intensitySeries = new List<IntensitySeriesBase>(this.m_viewXY.YKD(index));
			var paletteItems = new List<object>(intensitySeries.Count + this.m_viewXY.BU.Count);
			paletteItems.AddRange(intensitySeries.ToArray());
			paletteItems.AddRange(this.m_viewXY.BU.ToArray());
			int persistentLayerCount = 0;
			// The scale is laid out only when the box has a visible scale object and there is at
			// least one palette item.
			bool showScale = ((legendBoxXY.m_legendBoxIntensityScale != null) && legendBoxXY.m_legendBoxIntensityScale.m_bVisible && (0 < paletteItems.Count));
			// Stays true when every series for this box is an intensity series or is hidden from
			// the legend. MeasureIntensityEntryWidth then leaves out the icon width.
			bool noRegularSeries = true;
			var series = this.m_viewXY.ZKD(index);
			foreach (var seriesBaseXY in series)
			{
				if ((!(seriesBaseXY is IntensitySeriesBase)
						&& seriesBaseXY.m_bShowInLegendBox))
				{
					noRegularSeries = false;
					break;
				}
			}
			// Palette items drive the title, units and scale metrics. The ref variables grow
			// across items, so the box is sized for the largest of them.
			if ((0 < paletteItems.Count))
			{
				int titleWidth = 0;
				int unitsWidth = 0;
				int labelWidth = 0;
				int minLabelWidth = 0;
				int maxLabelWidth = 0;
				int minLabelHeight = 0;
				int lastLabelWidth = 0;
				// The scale border counts on both sides of the scale.
				int scaleBorderWidth = (legendBoxXY.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2);
				bool hasLabels = false;
				foreach (var paletteItem in paletteItems)
				{
					ValueRangePalette valueRangePalette = null;
					BorderedFilledTitle borderedFilledTitle = null;
					string units = "";
					// Intensity series with legend display off contribute nothing to the metrics.
					if ((paletteItem is IntensitySeriesBase))
					{
						IntensitySeriesBase intensitySeriesBase = (paletteItem as IntensitySeriesBase);
						if ((!intensitySeriesBase.m_bShowInLegendBox))
						{
							continue;
						}
						valueRangePalette = intensitySeriesBase.m_palette;
						borderedFilledTitle = intensitySeriesBase.m_title;
						units = intensitySeriesBase.m_strUnitsText;
					}
					else
					{
						// BU may hold other layer types; only intensity layers carry a palette and
						// title here.
						if ((!(paletteItem is PersistentSeriesRenderingIntensityLayer)))
						{
							continue;
						}
						// Counted before the text check, so a layer with hidden legend text still
						// adds a category row in the SeriesType layout of CalculateRowsAndColumns.
						persistentLayerCount++;
						PersistentSeriesRenderingIntensityLayer persistentSeriesRenderingIntensityLayer = (paletteItem as PersistentSeriesRenderingIntensityLayer);
						if ((!persistentSeriesRenderingIntensityLayer.m_bShowTextInLegendBox))
						{
							continue;
						}
						valueRangePalette = persistentSeriesRenderingIntensityLayer.m_palette;
						borderedFilledTitle = persistentSeriesRenderingIntensityLayer.m_titleItem.JCB;
						units = persistentSeriesRenderingIntensityLayer.m_strUnitsText;
					}
					if (showScale)
					{
						// The literal 4 is the spacing, equal to the Spacing constant. Most ref
						// values only grow across items, but scaleExtent is assigned on each call.
						LegendBoxLayoutXY.MeasureIntensityScale(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, noRegularSeries, legendBoxXY.m_layout, 4, titleFont, unitsFont, valueFont, scaleBorderWidth, paletteItem, valueRangePalette, borderedFilledTitle, units, measureText, ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight, ref labelWidth, ref labelHeight, ref minLabelWidth, ref maxLabelWidth, ref minLabelHeight, ref lastLabelWidth, ref entryWidth, ref scaleExtent, ref maxTitleLines);
						// Any item with palette labels makes the location step reserve room for
						// labels.
						hasLabels |= LegendBoxLayoutXY.HasPaletteLabels(valueRangePalette);
					}
					else
					{
						// Without a scale only the title line count is needed; titles are split on
						// '\n'.
						string[] titleLines = borderedFilledTitle.m_strTitleText.Split(new char[]
						{
							'\n'
						});
						if ((maxTitleLines < titleLines.Length))
						{
							maxTitleLines = titleLines.Length;
						}
					}
				}
				if (showScale)
				{
					// Runs once, after all items, so locations use the maxima over every palette
					// item.
					LegendBoxLayoutXY.CalculateIntensityScaleLocations(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, titleWidth, titleHeight, unitsWidth, unitsHeight, labelWidth, labelHeight, minLabelWidth, maxLabelWidth, minLabelHeight, lastLabelWidth, entryWidth, scaleExtent, hasLabels, unitsFont, scaleBorderWidth, measureText, ref titleLocation, ref scaleLocation, ref unitsLocation);
				}
				else
				{
					if (legendBoxXY.m_bShowCheckboxes)
					{
						// Places the title after the checkbox and centres it vertically in the
						// row. For example, RQ 12 gives X 20, and row height 20 with title height
						// 14 gives Y 10 − 7 = 3.
						titleLocation.X = legendBoxXY.RQ + 8;
						titleLocation.Y = rowHeight / 2 - titleTextHeight / 2;
					}
				}
			}
			// Uses the caller's padding, e.g. padding 5 makes rows at least 15 pixels. A row is
			// also never shorter than the scale extent, so a scale fits within one row.
			rowHeight = System.Math.Max(rowHeight, 5 + (padding * 2));
			rowHeight = System.Math.Max(rowHeight, scaleExtent);
			int columnCount = 1;
			int rowCount = 1;
			int columnWidth = 1;
			// columnCount, rowCount and columnWidth start at 1 and are only raised or replaced
			// inside; rowHeight here is at least 5 + 2×padding, so its divisions there are by a
			// positive value when padding is not negative.
			LegendBoxLayoutXY.CalculateRowsAndColumns(legendBoxXY, this.m_viewXY, this.m_chartWidth, this.m_chartHeight, series, measureText, entryWidth, titleFont, categoryFont, rowHeight, paletteItems, persistentLayerCount, index, ref columnCount, ref rowCount, ref columnWidth);
			// From here on, padding is the border width plus 5, so box size ignores the caller's
			// padding. PositionLegendBox still stores the caller's value in QS.I.
			padding = legendBoxXY.m_iBorderWidth + 5;
			// While the box is being dragged, KFC is handed Manual.
			if ((legendBoxXY.LO == MouseItemBase.ObjectMouseState.Drag))
			{
				legendBoxXY.KFC(LegendBoxPosition.Manual);
			}
			else
			{
				// A mouse resize of an auto-sized box turns auto-size off and calls UFD. The span
				// layouts become their plain forms, so CalculateRowsAndColumns no longer wraps
				// rows or columns from the chart size.
				if ((legendBoxXY.m_bAllowMouseResize && legendBoxXY.LO == MouseItemBase.ObjectMouseState.Resize && legendBoxXY.m_bAutoSize))
				{
					legendBoxXY.m_bAutoSize = false;
					legendBoxXY.UFD();
					if ((legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan))
					{
						legendBoxXY.m_layout = LegendBoxLayout.Horizontal;
					}
					else
					{
						if ((legendBoxXY.m_layout == LegendBoxLayout.VerticalColumnSpan))
						{
							legendBoxXY.m_layout = LegendBoxLayout.Vertical;
						}
					}
				}
			}
			int boxHeight;
			int boxWidth;
			// Auto-size sets CR and BR, so the box keeps its last auto size as the starting size
			// if auto-size is later turned off. For example, 3 rows of 20 with border 1 give 60 +
			// 2×6 = 72.
			if ((legendBoxXY.m_bAutoSize))
			{
				boxHeight = (rowCount * rowHeight) + (2 * padding);
				boxWidth = (columnCount * columnWidth) + (2 * padding);
				legendBoxXY.CR = true;
				legendBoxXY.BR = true;
			}
			else
			{
				int currentHeight;
				// When CR is false, the height is taken from content once and CR is set; later
				// passes keep the stored m_iHeight.
				if ((!legendBoxXY.CR))
				{
					boxHeight = (rowCount * rowHeight) + (2 * padding);
					currentHeight = boxHeight;
					legendBoxXY.CR = true;
				}
				else
				{
					currentHeight = legendBoxXY.m_iHeight;
				}
				int currentWidth;
				// Same one-time rule for the width, through BR and m_iWidth.
				if ((!legendBoxXY.BR))
				{
					boxWidth = (columnCount * columnWidth) + (2 * padding);
					currentWidth = boxWidth;
					legendBoxXY.BR = true;
				}
				else
				{
					currentWidth = legendBoxXY.m_iWidth;
				}
				// Full content size, compared below with the visible area to decide whether
				// scrolling is needed.
				int contentHeight = (rowCount * rowHeight) + (2 * padding);
				int contentWidth = (columnCount * columnWidth) + (2 * padding);
				int horizontalBarHeight;
				int verticalBarWidth;
				// Only a visible scroll bar takes room from the other axis; its size counts its
				// border on both sides.
				switch (legendBoxXY.m_scrollBarVisibility)
				{
					case LegendBoxBase.LegendBoxScrollBarVisibility.Both:
						horizontalBarHeight = (legendBoxXY.m_horizontalScrollBar.m_size.Height + (2 * (int)legendBoxXY.m_horizontalScrollBar.m_border.m_fWidth));
						verticalBarWidth = (legendBoxXY.m_verticalScrollBar.m_size.Width + (2 * (int)legendBoxXY.m_verticalScrollBar.m_border.m_fWidth));
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
						horizontalBarHeight = (legendBoxXY.m_horizontalScrollBar.m_size.Height + (2 * (int)legendBoxXY.m_horizontalScrollBar.m_border.m_fWidth));
						verticalBarWidth = 0;
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
						horizontalBarHeight = 0;
						verticalBarWidth = (legendBoxXY.m_verticalScrollBar.m_size.Width + (2 * (int)legendBoxXY.m_verticalScrollBar.m_border.m_fWidth));
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.None:
					default:
						horizontalBarHeight = 0;
						verticalBarWidth = 0;
						break;
				}
				// Vertical scrolling is needed when the content is taller than the visible area
				// left after the borders and the horizontal bar. For example, content 200, border
				// 1 and a 120 box with no bar give 198 > 118, so the maximum is 197 and the large
				// change is 118.
				if ((contentHeight - (2 * legendBoxXY.m_iBorderWidth) > currentHeight - ((2 * legendBoxXY.m_iBorderWidth) + horizontalBarHeight)))
				{
					legendBoxXY.m_verticalScrollBar.m_ulMaximum = (ulong)(contentHeight - (2 * legendBoxXY.m_iBorderWidth)) - 1UL;
					legendBoxXY.m_verticalScrollBar.m_ulLargeChange = (ulong)(currentHeight - ((2 * legendBoxXY.m_iBorderWidth) + horizontalBarHeight));
				}
				else
				{
					// When everything fits, the scroll position goes back to 0 and one page spans
					// the whole range 0..m_ulMaximum.
					legendBoxXY.m_verticalScrollBar.m_ulValue = 0UL;
					legendBoxXY.m_verticalScrollBar.m_ulLargeChange = legendBoxXY.m_verticalScrollBar.m_ulMaximum + 1UL;
				}
				// Same rule for the width, where the vertical bar takes room from the visible
				// width.
				if ((contentWidth - (2 * legendBoxXY.m_iBorderWidth) > currentWidth - ((2 * legendBoxXY.m_iBorderWidth) + verticalBarWidth)))
				{
					legendBoxXY.m_horizontalScrollBar.m_ulMaximum = (ulong)(contentWidth - (2 * legendBoxXY.m_iBorderWidth)) - 1UL;
					legendBoxXY.m_horizontalScrollBar.m_ulLargeChange = (ulong)(currentWidth - ((2 * legendBoxXY.m_iBorderWidth) + verticalBarWidth));
				}
				else
				{
					legendBoxXY.m_horizontalScrollBar.m_ulValue = 0UL;
					legendBoxXY.m_horizontalScrollBar.m_ulLargeChange = legendBoxXY.m_horizontalScrollBar.m_ulMaximum + 1UL;
				}
				// A box that is not auto-sized keeps its current size whatever the content needs;
				// the scroll bars cover the difference.
				boxHeight = currentHeight;
				boxWidth = currentWidth;
			}
			// Lower bounds from LegendBoxBase.HR and IR apply to both sizing modes.
			if ((boxWidth < LegendBoxBase.HR))
			{
				boxWidth = LegendBoxBase.HR;
			}
			if ((boxHeight < LegendBoxBase.IR))
			{
				boxHeight = LegendBoxBase.IR;
			}
			// The size is written both to the box and to QS. QS.F and QS.H are what
			// UpdateAutoSpacing and PositionLegendBox read.
			legendBoxXY.m_iHeight = boxHeight;
			legendBoxXY.m_iWidth = boxWidth;
			legendBoxXY.QS.F = boxWidth;
			legendBoxXY.QS.H = boxHeight;
			legendBoxXY.QS.L = columnCount;
			legendBoxXY.QS.J = rowCount;
			legendBoxXY.QS.K = rowHeight;
			legendBoxXY.QS.M = columnWidth;
			legendBoxXY.QS.O = titleTextHeight;
			legendBoxXY.QS.P = maxTitleLines;
			legendBoxXY.QS.T = titleHeight;
			legendBoxXY.QS.LB = scaleLocation;
			legendBoxXY.QS.KB = titleLocation;
			legendBoxXY.QS.MB = unitsLocation;
			return true;
		}

		/// <summary>
		/// Sets a measured box's pixel position, hands it to the box's axes, and fills the
		/// remaining QS fields used after layout. Must follow MeasureLegendBox in the same pass,
		/// because it reads QS.F and QS.H and writes into the same QS object.
		/// </summary>
		private void PositionLegendBox(int index, LightningChartUltimate.CC measureText, double chartWidth, double chartHeight, int padding)
		{
			this.m_chartWidth = (int)chartWidth;
			this.m_chartHeight = (int)chartHeight;
			LegendBoxXY legendBoxXY = this.m_viewXY.m_listLegendBoxes[index];
			if ((legendBoxXY == null))
			{
				return;
			}
			if ((!legendBoxXY.m_bVisible))
			{
				return;
			}
			// The same series and palette-item lists MeasureLegendBox built are rebuilt here, so
			// QS.PB and QS.QB match the measured content.
			var series = this.m_viewXY.ZKD(index);
			System.Drawing.Font titleFont = legendBoxXY.m_fontSeriesTitle;
			System.Drawing.Font categoryFont = legendBoxXY.m_fontCategory;
			if ((this.m_viewXY.BU == null))
			{
				this.m_viewXY.BU = new List<PersistentSeriesRenderingLayerBase>();
			}
			var intensitySeries = new List<IntensitySeriesBase>(this.m_viewXY.YKD(index));
			var paletteItems = new List<object>(intensitySeries.Count + this.m_viewXY.BU.Count);
			paletteItems.AddRange(intensitySeries.ToArray());
			paletteItems.AddRange(this.m_viewXY.BU.ToArray());
			int x = 0;
			int y = 0;
			// Docked positions are recomputed when the chart size differs from the last one seen;
			// the MinValue start makes the first call take this branch. The saved size is updated
			// inside this branch, so after a resize only the first visible box takes it, and later
			// boxes in the same pass use the branches below.
			if (((this.m_dPreviousChartHeight != chartHeight) 
				|| (this.m_dPreviousChartWidth != chartWidth)))
			{
				// With CP set, the last stored position is kept across a chart resize.
				if (legendBoxXY.CP)
				{
					x = legendBoxXY.YQ;
					y = legendBoxXY.XQ;
				}
				else
				{
					// Offsets and margin are passed as 0, so the result depends only on docking,
					// shadow, box size and chart size.
					PointInt location = LegendBoxLayoutXY.CalculatePosition(legendBoxXY.m_position, this.m_viewXY, 0, 0, 0, legendBoxXY.m_shadow, legendBoxXY.QS.F, legendBoxXY.QS.H, this.m_chartWidth, this.m_chartHeight);
					x = location.X;
					y = location.Y;
					LightningChartUltimate chart = m_viewXY.M;
					if (((chart != null) && (chart.m_title != null) && chart.m_title.m_bVisible))
					{
						// A visible chart title moves top-docked boxes down when its alignment
						// value is 0 to 4, and bottom-docked boxes up when it is 7 to 11, by OCB
						// each time.
						if ((legendBoxXY.m_position == LegendBoxPosition.TopLeft || legendBoxXY.m_position == LegendBoxPosition.TopCenter ||
								legendBoxXY.m_position == LegendBoxPosition.TopRight)
								&& ((int)chart.m_title.m_enumAlign >= 0 && (int)chart.m_title.m_enumAlign <= 4))
						{
							y += (int)chart.m_title.OCB;
						}
						else if ((legendBoxXY.m_position == LegendBoxPosition.BottomLeft || legendBoxXY.m_position == LegendBoxPosition.BottomCenter 
								|| legendBoxXY.m_position == LegendBoxPosition.BottomRight)
								&& ((int)chart.m_title.m_enumAlign >= 7 && (int)chart.m_title.m_enumAlign <= 11))
						{
							y -= (int)chart.m_title.OCB;
						}
					}
				}
				// Saved per layout instance, not per box.
				this.m_dPreviousChartHeight = chartHeight;
				this.m_dPreviousChartWidth = chartWidth;
			}
			else if ((legendBoxXY.CP))
			{
				// During a drag, the position is QO + SO and RO + TO. The border rectangle is also
				// recorded, as ratios and flags relative to the plot margins.
				if ((legendBoxXY.LO == MouseItemBase.ObjectMouseState.Drag))
				{
					var dragLocation = new PointInt(legendBoxXY.QO + legendBoxXY.SO, legendBoxXY.RO + legendBoxXY.TO);
					// Fractions of the chart size minus the far margin. For example, border X 300,
					// chart width 800 and right margin 100 give UO = 300/700 ≈ 0.43.
					legendBoxXY.UO = legendBoxXY.m_borderRect.X / (float)(this.m_chartWidth - this.m_viewXY.m_iMarginRight);
					legendBoxXY.YO = legendBoxXY.m_borderRect.Y / (float)(this.m_chartHeight - this.m_viewXY.m_iMarginBottom);
					// VO is true when the left edge is at or left of the left margin, and WO when
					// it is at or right of the right margin line.
					legendBoxXY.VO = legendBoxXY.m_borderRect.X <= this.m_viewXY.m_iMarginLeft;
					legendBoxXY.WO = ((this.m_chartWidth - this.m_viewXY.m_iMarginRight) <= legendBoxXY.m_borderRect.X);
					// XO is true when the top edge lies between the top margin and the chart
					// height minus the bottom margin, both limits included.
					legendBoxXY.XO = this.m_viewXY.m_iMarginTop <= legendBoxXY.m_borderRect.Y && !(legendBoxXY.m_borderRect.Y > (this.m_chartHeight - this.m_viewXY.m_iMarginBottom));
					x = dragLocation.X;
					y = dragLocation.Y;
				}
				else
				{
					x = legendBoxXY.YQ;
					y = legendBoxXY.XQ;
				}
				// The kept or dragged position is mirrored into m_offset.
				legendBoxXY.m_offset.m_iX = x;
				legendBoxXY.m_offset.m_iY = y;
			}
			else
			{
				// Unlike the resize branch, this one passes the box's own M as the view, so
				// graph-docked cases depend on that object's type.
				PointInt location = LegendBoxLayoutXY.CalculatePosition(legendBoxXY.m_position, legendBoxXY.M as ViewBase, 0, 0, 0, legendBoxXY.m_shadow, legendBoxXY.QS.F, legendBoxXY.QS.H, this.m_chartWidth, this.m_chartHeight);
				x = location.X;
				y = location.Y;
				LightningChartUltimate chart = m_viewXY.M;
				if ((chart != null) && (chart.m_title != null) && chart.m_title.m_bVisible)
				{
					if ((legendBoxXY.m_position == LegendBoxPosition.TopLeft || legendBoxXY.m_position == LegendBoxPosition.TopCenter ||
							legendBoxXY.m_position == LegendBoxPosition.TopRight)
							&& ((int)chart.m_title.m_enumAlign >= 0 && (int)chart.m_title.m_enumAlign <= 4))
					{
						y += (int)chart.m_title.OCB;
					}
					else if ((legendBoxXY.m_position == LegendBoxPosition.BottomLeft || legendBoxXY.m_position == LegendBoxPosition.BottomCenter 
							|| legendBoxXY.m_position == LegendBoxPosition.BottomRight)
							&& ((int)chart.m_title.m_enumAlign >= 7 && (int)chart.m_title.m_enumAlign <= 11))
					{
						y -= (int)chart.m_title.OCB;
					}
				}
			}
			// YQ and XQ hold the final position; the size-change branch and the CP branch read
			// them back on later passes.
			legendBoxXY.YQ = x;
			legendBoxXY.XQ = y;
			// TFC on the view runs only when the measured size differs from the last size recorded
			// in ZQ and AR; the new size is then recorded.
			if (((legendBoxXY.QS.F != legendBoxXY.ZQ) || (legendBoxXY.QS.H != legendBoxXY.AR)))
			{
				this.m_viewXY.TFC();
				legendBoxXY.ZQ = legendBoxXY.QS.F;
				legendBoxXY.AR = legendBoxXY.QS.H;
			}
			// A box without DP or EP falls back to the first X or Y axis of the view.
			AxisX axisX = legendBoxXY.DP;
			AxisY axisY = legendBoxXY.EP;
			if ((axisX == null))
			{
				axisX = ((this.m_viewXY.m_listXAxes == null) ? null : this.m_viewXY.m_listXAxes[0]);
			}
			if ((axisY == null))
			{
				axisY = ((this.m_viewXY.m_listYAxes == null) ? null : this.m_viewXY.m_listYAxes[0]);
			}
			double xValue;
			double yValue;
			// The pixel position is handed to each axis's MLE, and the two values returned are
			// stored together in BP.
			axisX.MLE(x, out xValue, false);
			axisY.MLE(y, out yValue);
			legendBoxXY.BP = new PointDouble2D(xValue, yValue);
			// QS.I receives the caller's padding, not the border-based padding MeasureLegendBox
			// used for box size.
			legendBoxXY.QS.A = x;
			legendBoxXY.QS.C = y;
			legendBoxXY.QS.I = padding;
			legendBoxXY.QS.PB = series;
			legendBoxXY.QS.QB = paletteItems;
			legendBoxXY.QS.GB = categoryFont;
			legendBoxXY.QS.HB = titleFont;
		}

		/// <summary>
		/// Works out the grid of legend entries for one box: how many columns and rows and how wide
		/// a column is. Horizontal layouts put every entry in one row and wrap to more rows only
		/// with HorizontalRowSpan. Vertical layouts sum entry and category heights and split into
		/// columns only with VerticalColumnSpan. With SeriesType categorization, KHD is also called
		/// once per series type present, with that category's text and a QS field.
		/// </summary>
		private static void CalculateRowsAndColumns(LegendBoxXY legendBoxXY, Arction.WinForms.Charting.Views.ViewXY.ViewXY viewXY, int chartWidth, int chartHeight, IList<SeriesBaseXY> series, LightningChartUltimate.CC measureText, int entryWidth, System.Drawing.Font titleFont, System.Drawing.Font categoryFont, int rowHeight, List<object> paletteItems, int persistentLayerCount, int legendBoxIndex, ref int columnCount, ref int rowCount, ref int columnWidth)
		{
			// MinValue start means that when nothing is measured, the Math.Max calls at the end
			// leave columnWidth unchanged.
			int maxItemWidth = int.MinValue;
			int maxCategoryWidth = int.MinValue;
			string seriesTitle = "";
			System.Drawing.Font valueFont = legendBoxXY.m_fontValueText;
			// Same test as in MeasureLegendBox, recomputed here for MeasureIntensityEntryWidth.
			bool noRegularSeries = true;
			foreach (var seriesBaseXY in series)
			{
				if (((!(seriesBaseXY is IntensitySeriesBase))
						&& seriesBaseXY.m_bShowInLegendBox))
				{
					noRegularSeries = false;
					break;
				}
			}
			int itemCount = 0;
			// For each series type, only the first series shown in this box triggers KHD, thanks
			// to the break. KHD receives itemCount by reference.
			if ((legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType))
			{
				if (viewXY.m_listFreeformPointLineSeries != null)
				{
					foreach (FreeformPointLineSeries freeformPointLineSeries in viewXY.m_listFreeformPointLineSeries)
					{
						if (freeformPointLineSeries.m_bShowInLegendBox &&
							freeformPointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(28835), legendBoxXY.QS, ref legendBoxXY.QS.RB, ref itemCount);
							break;
						}
					}
				}
				foreach (PointLineSeries pointLineSeries in viewXY.m_listPointLineSeries)
				{
					if (pointLineSeries.m_bShowInLegendBox &&
						pointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.KHD(measureText, HM.C(28864), legendBoxXY.QS, ref legendBoxXY.QS.SB, ref itemCount);
						break;
					}
				}
				if (viewXY.m_listSampleDataSeries != null)
				{
					foreach (SampleDataSeries sampleDataSeries in viewXY.m_listSampleDataSeries)
					{
						if (sampleDataSeries.m_bShowInLegendBox &&
							sampleDataSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(28887), legendBoxXY.QS, ref legendBoxXY.QS.TB, ref itemCount);
							break;
						}
					}
				}
				foreach (ConstantLine constantLine in viewXY.m_listConstantLineSeries)
				{
					if (constantLine.m_bShowInLegendBox &&
						constantLine.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.KHD(measureText, HM.C(28910), legendBoxXY.QS, ref legendBoxXY.QS.UB, ref itemCount);
						break;
					}
				}
				if (viewXY.m_listBarSeries != null)
				{
					foreach (BarSeries barSeries in viewXY.m_listBarSeries)
					{
						if (barSeries.m_bShowInLegendBox &&
							barSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(28939), legendBoxXY.QS, ref legendBoxXY.QS.VB, ref itemCount);
							break;
						}
					}
				}
				if (viewXY.m_listBands != null)
				{
					foreach (Band band in viewXY.m_listBands)
					{
						if (band.m_bShowInLegendBox &&
							band.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(28948), legendBoxXY.QS, ref legendBoxXY.QS.WB, ref itemCount);
							break;
						}
					}
				}
				foreach (AreaSeries areaSeries in viewXY.m_listAreaSeries)
				{
					if (areaSeries.m_bShowInLegendBox &&
						areaSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.KHD(measureText, HM.C(28959), legendBoxXY.QS, ref legendBoxXY.QS.XB, ref itemCount);
						break;
					}
				}
				foreach (HighLowSeries highLowSeries in viewXY.m_listHighLowSeries)
				{
					if (highLowSeries.m_bShowInLegendBox &&
						highLowSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.KHD(measureText, HM.C(28970), legendBoxXY.QS, ref legendBoxXY.QS.YB, ref itemCount);
						break;
					}
				}
				if (viewXY.m_listIntensityGridSeries != null)
				{
					foreach (IntensityGridSeries intensityGridSeries in viewXY.m_listIntensityGridSeries)
					{
						if (intensityGridSeries.m_bShowInLegendBox &&
							intensityGridSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(28991), legendBoxXY.QS, ref legendBoxXY.QS.ZB, ref itemCount);
							break;
						}
					}
				}
				foreach (IntensityMeshSeries intensityMeshSeries in viewXY.m_listIntensityMeshSeries)
				{
					if (intensityMeshSeries.m_bShowInLegendBox &&
						intensityMeshSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.KHD(measureText, HM.C(29022), legendBoxXY.QS, ref legendBoxXY.QS.AC, ref itemCount);
						break;
					}
				}
				if (viewXY.m_listPolygonSeries != null)
				{
					foreach (PolygonSeries polygonSeries in viewXY.m_listPolygonSeries)
					{
						if (polygonSeries.m_bShowInLegendBox &&
							polygonSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(29055), legendBoxXY.QS, ref legendBoxXY.QS.BC, ref itemCount);
							break;
						}
					}
				}
				if (viewXY.m_listStockStickSeries != null)
				{
					foreach (StockSeries stockSeries in viewXY.m_listStockStickSeries)
					{
						if (stockSeries.m_bShowInLegendBox &&
							stockSeries.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(29072), legendBoxXY.QS, ref legendBoxXY.QS.CC, ref itemCount);
							break;
						}
					}
				}
				if (viewXY.m_listLineCollections != null)
				{
					foreach (LineCollection lineCollection in viewXY.m_listLineCollections)
					{
						if (lineCollection.m_bShowInLegendBox &&
							lineCollection.m_iLegendBoxIndex == legendBoxIndex)
						{
							ViewBase.KHD(measureText, HM.C(35594), legendBoxXY.QS, ref legendBoxXY.QS.FC, ref itemCount);
							break;
						}
					}
				}
				// Persistence layers are not filtered by box index; the first intensity layer with
				// legend text triggers the call.
				foreach (PersistentSeriesRenderingLayerBase persistentSeriesRenderingLayerBase in viewXY.BU)
				{
					if (persistentSeriesRenderingLayerBase is PersistentSeriesRenderingIntensityLayer && (persistentSeriesRenderingLayerBase as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
					{
						ViewBase.KHD(measureText, HM.C(29083), legendBoxXY.QS, ref legendBoxXY.QS.DC, ref itemCount);
						break;
					}
				}
			}
			// Horizontal layouts: every entry becomes a column, and columnCount starts as the
			// entry count.
			if ((legendBoxXY.m_layout == LegendBoxLayout.Horizontal 
				|| legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan))
			{
				foreach (var seriesBaseXY in series)
				{
					// Only series for which VGC returns true and that belong to this box count as
					// entries; VGC also supplies the title that is measured.
					if ((seriesBaseXY.VGC(out seriesTitle) && seriesBaseXY.m_iLegendBoxIndex == legendBoxIndex))
					{
						itemCount++;
						Rectangle titleRect = measureText(seriesTitle, titleFont);
						if ((seriesBaseXY is IntensitySeriesBase))
						{
							IntensitySeriesBase intensitySeriesBase = (seriesBaseXY as IntensitySeriesBase);
							// Intensity series are sized by MeasureIntensityEntryWidth, which may
							// raise maxItemWidth directly.
							LegendBoxLayoutXY.MeasureIntensityEntryWidth(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, noRegularSeries, 4, measureText, ref maxItemWidth, intensitySeriesBase, intensitySeriesBase.m_palette, intensitySeriesBase.m_strUnitsText, ref titleRect);
						}
						else
						{
							// Entry width is 4, plus checkbox (RQ + 4), plus icon (SQ + 4), plus
							// title + 4. For example, RQ 12, SQ 16 and a 60-pixel title give 4 +
							// 16 + 20 + 64 = 104.
							int itemWidth = 4;
							if (legendBoxXY.m_bShowCheckboxes)
							{
								itemWidth += legendBoxXY.RQ + 4;
							}
							if (legendBoxXY.m_bShowIcons)
							{
								itemWidth += legendBoxXY.SQ + 4;
							}
							itemWidth += titleRect.Width + 4;
							if (maxItemWidth < itemWidth)
							{
								maxItemWidth = itemWidth;
							}
						}
					}
				}
				// Each intensity layer with legend text is one more entry, sized from its title
				// and palette labels.
				foreach (PersistentSeriesRenderingLayerBase persistentSeriesRenderingLayerBase in viewXY.BU)
				{
					if (persistentSeriesRenderingLayerBase is PersistentSeriesRenderingIntensityLayer)
					{
						PersistentSeriesRenderingIntensityLayer persistentSeriesRenderingIntensityLayer = (persistentSeriesRenderingLayerBase as PersistentSeriesRenderingIntensityLayer);
						if (persistentSeriesRenderingIntensityLayer.m_bShowTextInLegendBox)
						{
							itemCount++;
							Rectangle layerTitleRect = measureText(persistentSeriesRenderingIntensityLayer.m_titleItem.m_strTitleText, titleFont);
							int scaleSize = 0;
							int layerWidth = 4;
							int labelMaxWidth = 0;
							int minLabelWidth = 0;
							int maxLabelWidth = 0;
							LegendBoxLayoutXY.MeasurePaletteLabels(measureText, persistentSeriesRenderingLayerBase, persistentSeriesRenderingIntensityLayer.m_palette, valueFont, ref minLabelWidth, ref maxLabelWidth, ref labelMaxWidth);
							// Horizontal entries use the scale's first dimension.
							scaleSize = legendBoxXY.m_legendBoxIntensityScale.m_iScaleSizeDim1;
							// Title on top: the width is the larger of the title and the scale
							// plus the widest label. With checkboxes the starting 4 is replaced by
							// RQ + 4, not added to it.
							if ((legendBoxXY.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
							{
								if (legendBoxXY.m_bShowCheckboxes)
								{
									layerWidth = legendBoxXY.RQ + 4;
								}
								if (layerTitleRect.Width < scaleSize + labelMaxWidth)
								{
									layerWidth += scaleSize + labelMaxWidth + 4;
								}
								else
								{
									layerWidth += layerTitleRect.Width + 4;
								}
							}
							else
							{
								// Title at the side: title height, half the min and last labels
								// and the scale are laid end to end.
								if (legendBoxXY.m_bShowCheckboxes)
								{
									layerWidth += legendBoxXY.RQ;
								}
								layerWidth += layerTitleRect.Height + minLabelWidth / 2 + scaleSize + maxLabelWidth / 2 + 4;
							}
							if (maxItemWidth < layerWidth)
							{
								maxItemWidth = layerWidth;
							}
						}
					}
				}
				// Y-axis categorization adds one entry per Y axis that has at least one series
				// shown in this box. Its width is the axis title measured in the category font.
				if ((legendBoxXY.m_enumCategorization == LegendBoxCategorization.YAxes) && viewXY.m_listYAxes != null && 0 != viewXY.m_listYAxes.Count)
				{
					int axisIndex = -1;
					if ((viewXY.m_listYAxes != null))
					{
						// axisIndex follows the list position, which is compared with
						// AssignYAxisIndex.
						foreach (AxisY axisY in viewXY.m_listYAxes)
						{
							axisIndex++;
							bool found = false;
							if ((viewXY.m_listPointLineSeries != null))
							{
								for (int seriesIndex = 0; seriesIndex < viewXY.m_listPointLineSeries.Count; seriesIndex++)
								{
									// The series types are tried in a fixed order. The first match
									// sets found, so later types are skipped and an axis counts
									// once.
									if ((viewXY.m_listPointLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listPointLineSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listPointLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
									{
										Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
										itemCount++;
										if ((axisTitleRect.Width > maxCategoryWidth))
										{
											maxCategoryWidth = axisTitleRect.Width;
										}
										found = true;
										break;
									}
								}
							}
							// Each nested level tries the next series type only while no match has
							// been found for this axis.
							if (!found)
							{
								if ((viewXY.m_listFreeformPointLineSeries != null))
								{
									for (int seriesIndex = 0; seriesIndex < viewXY.m_listFreeformPointLineSeries.Count; seriesIndex++)
									{
										if ((viewXY.m_listFreeformPointLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listFreeformPointLineSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listFreeformPointLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
										{
											Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
											itemCount++;
											if ((axisTitleRect.Width > maxCategoryWidth))
											{
												maxCategoryWidth = axisTitleRect.Width;
											}
											found = true;
											break;
										}
									}
								}
								if (!found)
								{
									if ((viewXY.m_listSampleDataSeries != null))
									{
										for (int seriesIndex = 0; seriesIndex < viewXY.m_listSampleDataSeries.Count; seriesIndex++)
										{
											if ((viewXY.m_listSampleDataSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listSampleDataSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listSampleDataSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
											{
												Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
												itemCount++;
												if ((axisTitleRect.Width > maxCategoryWidth))
												{
													maxCategoryWidth = axisTitleRect.Width;
												}
												found = true;
												break;
											}
										}
									}
									if (!found)
									{
										if ((viewXY.m_listConstantLineSeries != null))
										{
											for (int seriesIndex = 0; seriesIndex < viewXY.m_listConstantLineSeries.Count; seriesIndex++)
											{
												if ((viewXY.m_listConstantLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listConstantLineSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listConstantLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
												{
													Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
													itemCount++;
													if ((axisTitleRect.Width > maxCategoryWidth))
													{
														maxCategoryWidth = axisTitleRect.Width;
													}
													found = true;
													break;
												}
											}
										}
										if (!found)
										{
											if ((viewXY.m_listBands != null))
											{
												for (int seriesIndex = 0; seriesIndex < viewXY.m_listBands.Count; seriesIndex++)
												{
													if ((viewXY.m_listBands[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listBands[seriesIndex].ShowInLegendBox && (viewXY.m_listBands[seriesIndex].LegendBoxIndex == legendBoxIndex)))
													{
														Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
														itemCount++;
														if ((axisTitleRect.Width > maxCategoryWidth))
														{
															maxCategoryWidth = axisTitleRect.Width;
														}
														found = true;
														break;
													}
												}
											}
											if (!found)
											{
												if ((viewXY.m_listBarSeries != null))
												{
													for (int seriesIndex = 0; seriesIndex < viewXY.m_listBarSeries.Count; seriesIndex++)
													{
														if ((viewXY.m_listBarSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listBarSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listBarSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
														{
															Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
															itemCount++;
															if ((axisTitleRect.Width > maxCategoryWidth))
															{
																maxCategoryWidth = axisTitleRect.Width;
															}
															found = true;
															break;
														}
													}
												}
												if (!found)
												{
													if ((viewXY.m_listAreaSeries != null))
													{
														for (int seriesIndex = 0; seriesIndex < viewXY.m_listAreaSeries.Count; seriesIndex++)
														{
															if ((viewXY.m_listAreaSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listAreaSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listAreaSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
															{
																Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																itemCount++;
																if ((axisTitleRect.Width > maxCategoryWidth))
																{
																	maxCategoryWidth = axisTitleRect.Width;
																}
																found = true;
																break;
															}
														}
													}
													if (!found)
													{
														if ((viewXY.m_listHighLowSeries != null))
														{
															for (int seriesIndex = 0; seriesIndex < viewXY.m_listHighLowSeries.Count; seriesIndex++)
															{
																if ((viewXY.m_listHighLowSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listHighLowSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listHighLowSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																{
																	Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																	itemCount++;
																	if ((axisTitleRect.Width > maxCategoryWidth))
																	{
																		maxCategoryWidth = axisTitleRect.Width;
																	}
																	found = true;
																	break;
																}
															}
														}
														if (!found)
														{
															if ((viewXY.m_listIntensityGridSeries != null))
															{
																for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityGridSeries.Count; seriesIndex++)
																{
																	if ((viewXY.m_listIntensityGridSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listIntensityGridSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listIntensityGridSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																	{
																		Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																		itemCount++;
																		if ((axisTitleRect.Width > maxCategoryWidth))
																		{
																			maxCategoryWidth = axisTitleRect.Width;
																		}
																		found = true;
																		break;
																	}
																}
															}
															if (!found)
															{
																if ((viewXY.m_listIntensityMeshSeries != null))
																{
																	for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityMeshSeries.Count; seriesIndex++)
																	{
																		if ((viewXY.m_listIntensityMeshSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listIntensityMeshSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listIntensityMeshSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																		{
																			Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																			itemCount++;
																			if ((axisTitleRect.Width > maxCategoryWidth))
																			{
																				maxCategoryWidth = axisTitleRect.Width;
																			}
																			found = true;
																			break;
																		}
																	}
																}
																if (!found)
																{
																	if ((viewXY.m_listPolygonSeries != null))
																	{
																		for (int seriesIndex = 0; seriesIndex < viewXY.m_listPolygonSeries.Count; seriesIndex++)
																		{
																			if ((viewXY.m_listPolygonSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listPolygonSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listPolygonSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																			{
																				Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																				itemCount++;
																				if ((axisTitleRect.Width > maxCategoryWidth))
																				{
																					maxCategoryWidth = axisTitleRect.Width;
																				}
																				found = true;
																				break;
																			}
																		}
																	}
																	if (!found)
																	{
																		if ((viewXY.m_listLineCollections != null))
																		{
																			for (int seriesIndex = 0; seriesIndex < viewXY.m_listLineCollections.Count; seriesIndex++)
																			{
																				if ((viewXY.m_listLineCollections[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listLineCollections[seriesIndex].ShowInLegendBox && (viewXY.m_listLineCollections[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																				{
																					Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																					itemCount++;
																					if ((axisTitleRect.Width > maxCategoryWidth))
																					{
																						maxCategoryWidth = axisTitleRect.Width;
																					}
																					found = true;
																					break;
																				}
																			}
																		}
																		// The stock test is the last in the chain, so it
																		// does not set found.
																		if ((!found && (viewXY.m_listStockStickSeries != null)))
																		{
																			for (int seriesIndex = 0; seriesIndex < viewXY.m_listStockStickSeries.Count; seriesIndex++)
																			{
																				if ((viewXY.m_listStockStickSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listStockStickSeries[seriesIndex].ShowInLegendBox && (viewXY.m_listStockStickSeries[seriesIndex].LegendBoxIndex == legendBoxIndex)))
																				{
																					Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																					itemCount++;
																					if ((axisTitleRect.Width > maxCategoryWidth))
																					{
																						maxCategoryWidth = axisTitleRect.Width;
																					}
																					break;
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Column width is the widest of entries, category titles and the scale entry width
				// from MeasureLegendBox, and never below the value passed in.
				columnWidth = System.Math.Max(columnWidth, maxItemWidth);
				columnWidth = System.Math.Max(columnWidth, maxCategoryWidth);
				columnWidth = System.Math.Max(columnWidth, entryWidth);
				// All entries sit in one row unless the row-span wrap below applies.
				columnCount = itemCount;
				rowCount = 1;
				// HorizontalRowSpan wraps when the single row is wider than the chart. For
				// example, 7 entries of width 100 in a 300-pixel chart start at ceil(700/300) = 3
				// rows; that is capped at the entry count, and columns = floor(7/3) = 2.
				if (columnWidth * itemCount > chartWidth && legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					rowCount = (int)System.Math.Ceiling((double)(columnWidth * (float)itemCount / chartWidth));
					if (rowCount > itemCount)
					{
						rowCount = itemCount;
					}
					columnCount = (int)System.Math.Floor((double)(itemCount / (float)rowCount));
					// Adds rows until the grid holds every entry: 2×3 = 6 < 7, so rows become 4
					// and 2×4 = 8 ≥ 7 ends the loop. columnCount is at least 1 here because
					// rowCount never exceeds itemCount.
					while (columnCount > 0)
					{
						if (columnCount * rowCount >= itemCount)
						{
							break;
						}
						rowCount = rowCount + 1;
					}
				}
			}
			else
			{
				// Vertical layouts: every entry adds one row height, and rows come from dividing
				// the total by the row height.
				int itemsHeight = 0;
				foreach (var seriesBaseXY in series)
				{
					if ((seriesBaseXY.VGC(out seriesTitle) && seriesBaseXY.m_iLegendBoxIndex == legendBoxIndex))
					{
						Rectangle titleRect = measureText(seriesTitle, titleFont);
						// Row height is added before the intensity check, so intensity series also
						// take exactly one row here.
						itemsHeight += rowHeight;
						if ((seriesBaseXY is IntensitySeriesBase))
						{
							IntensitySeriesBase intensitySeriesBase = (seriesBaseXY as IntensitySeriesBase);
							LegendBoxLayoutXY.MeasureIntensityEntryWidth(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, noRegularSeries, 4, measureText, ref maxItemWidth, intensitySeriesBase, intensitySeriesBase.m_palette, intensitySeriesBase.m_strUnitsText, ref titleRect);
						}
						else
						{
							// Title first, then 4 more with categorization, then checkbox (RQ + 4)
							// and icon (SQ + 4). For example, a 60-pixel title with categorization
							// and a 12-pixel checkbox gives 4 + 60 + 4 + 16 = 84.
							int itemWidth = 4;
							itemWidth += titleRect.Width;
							if (legendBoxXY.m_enumCategorization != LegendBoxCategorization.None)
							{
								itemWidth += 4;
							}
							if (legendBoxXY.m_bShowCheckboxes)
							{
								itemWidth += legendBoxXY.RQ + 4;
							}
							if (legendBoxXY.m_bShowIcons)
							{
								itemWidth += legendBoxXY.SQ + 4;
							}
							if (maxItemWidth < itemWidth)
							{
								maxItemWidth = itemWidth;
							}
						}
					}
				}
				// Intensity layers with legend text take one row each. Their labels are formatted
				// here with the layer's own value format, rather than through FormatPaletteValue.
				foreach (PersistentSeriesRenderingLayerBase persistentSeriesRenderingLayerBase in viewXY.BU)
				{
					if (persistentSeriesRenderingLayerBase is PersistentSeriesRenderingIntensityLayer)
					{
						PersistentSeriesRenderingIntensityLayer persistentSeriesRenderingIntensityLayer = (persistentSeriesRenderingLayerBase as PersistentSeriesRenderingIntensityLayer);
						if (persistentSeriesRenderingIntensityLayer.m_bShowTextInLegendBox)
						{
							itemsHeight += rowHeight;
							Rectangle layerTitleRect = measureText(persistentSeriesRenderingIntensityLayer.m_titleItem.m_strTitleText, titleFont);
							int scaleSize = 0;
							int layerWidth = 4;
							int maxLabelWidth = 0;
							int minLabelWidth = 0;
							int lastLabelWidth = 0;
							// The palette minimum is formatted with m_strLegendBoxValuesFormat and
							// measured as the min label.
							string minLabelText = persistentSeriesRenderingIntensityLayer.m_palette.m_dMinValue.ToString(persistentSeriesRenderingIntensityLayer.m_strLegendBoxValuesFormat);
							Rectangle labelRect = measureText(minLabelText, valueFont);
							minLabelWidth = labelRect.Width;
							int stepCount = persistentSeriesRenderingIntensityLayer.m_palette.OQ.Count;
							// Every step except the last feeds maxLabelWidth; the last step's
							// label is measured separately below.
							for (int step = 0; step < stepCount - 1; step++)
							{
								labelRect = measureText(persistentSeriesRenderingIntensityLayer.m_palette.OQ[step].m_dMaxValue.ToString(persistentSeriesRenderingIntensityLayer.m_strLegendBoxValuesFormat), valueFont);
								if (maxLabelWidth < labelRect.Width)
								{
									maxLabelWidth = labelRect.Width;
								}
							}
							// The last label is measured only when there is at least one step.
							if (0 < stepCount)
							{
								labelRect = measureText(persistentSeriesRenderingIntensityLayer.m_palette.OQ[stepCount - 1].m_dMaxValue.ToString(persistentSeriesRenderingIntensityLayer.m_strLegendBoxValuesFormat), valueFont);
								lastLabelWidth = labelRect.Width;
							}
							// maxLabelWidth ends as the widest of the min, inner and last labels.
							if (maxLabelWidth < minLabelWidth)
							{
								maxLabelWidth = minLabelWidth;
							}
							if (maxLabelWidth < lastLabelWidth)
							{
								maxLabelWidth = lastLabelWidth;
							}
							// Vertical entries use the scale's second dimension.
							scaleSize = legendBoxXY.m_legendBoxIntensityScale.m_iScaleSizeDim2;
							// Title on top: with checkboxes the start is the larger of RQ and half
							// the min label, plus 4. For example, title 50, scale 20 and widest
							// label 40: 50 is not below 20, but below 60, so the width is 4 + 20 +
							// 40 + 4 = 68.
							if ((legendBoxXY.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
							{
								if (legendBoxXY.m_bShowCheckboxes)
								{
									layerWidth = System.Math.Max(legendBoxXY.RQ, minLabelWidth / 2) + 4;
								}
								if (layerTitleRect.Width < scaleSize)
								{
									layerWidth += scaleSize + 4 + maxLabelWidth + 4;
								}
								else if (layerTitleRect.Width < scaleSize + maxLabelWidth)
								{
									layerWidth += scaleSize + maxLabelWidth + 4;
								}
								else
								{
									layerWidth += layerTitleRect.Width + 4;
								}
							}
							else
							{
								// Title at the side: the leading part is the largest of the title
								// height, half the min label and RQ (when checkboxes show),
								// followed by the scale and the widest label with 4-pixel gaps.
								int titleExtent = layerTitleRect.Height;
								titleExtent = System.Math.Max(titleExtent, minLabelWidth / 2);
								if (legendBoxXY.m_bShowCheckboxes)
								{
									titleExtent = System.Math.Max(titleExtent, legendBoxXY.RQ);
								}
								layerWidth += titleExtent + scaleSize + 4 + maxLabelWidth + 4;
							}
							if (maxItemWidth < layerWidth)
							{
								maxItemWidth = layerWidth;
							}
						}
					}
				}
				// Category headers add height only in vertical layouts; in horizontal ones they
				// are counted as entries instead.
				int categoriesHeight = 0;
				if ((legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType))
				{
					// Each series type present in this box adds one header row, no matter how many
					// series of that type it has.
					if (viewXY.m_listPointLineSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listPointLineSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listPointLineSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listPointLineSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listFreeformPointLineSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listFreeformPointLineSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listFreeformPointLineSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listFreeformPointLineSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listSampleDataSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listSampleDataSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listSampleDataSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listSampleDataSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listConstantLineSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listConstantLineSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listConstantLineSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listConstantLineSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listBands != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listBands.Count; seriesIndex++)
						{
							if (viewXY.m_listBands[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listBands[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listBarSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listBarSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listBarSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listBarSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listAreaSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listAreaSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listAreaSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listAreaSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listHighLowSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listHighLowSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listHighLowSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listHighLowSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listIntensityGridSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityGridSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listIntensityGridSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listIntensityGridSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listIntensityMeshSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityMeshSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listIntensityMeshSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listIntensityMeshSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listPolygonSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listPolygonSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listPolygonSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listPolygonSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listStockStickSeries != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listStockStickSeries.Count; seriesIndex++)
						{
							if (viewXY.m_listStockStickSeries[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listStockStickSeries[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					if (viewXY.m_listLineCollections != null)
					{
						for (int seriesIndex = 0; seriesIndex < viewXY.m_listLineCollections.Count; seriesIndex++)
						{
							if (viewXY.m_listLineCollections[seriesIndex].m_iLegendBoxIndex == legendBoxIndex
									&& viewXY.m_listLineCollections[seriesIndex].ShowInLegendBox)
							{
								categoriesHeight += rowHeight;
								break;
							}
						}
					}
					// One header row for all persistence layers together, taken from the count
					// made in MeasureLegendBox.
					if (persistentLayerCount > 0)
					{
						categoriesHeight += rowHeight;
					}
				}
				else
				{
					// One header row per Y axis with a series in this box, found with the same
					// ordered search as the horizontal case.
					if ((legendBoxXY.m_enumCategorization == LegendBoxCategorization.YAxes))
					{
						int axisCount = 0;
						int axisIndex = -1;
						if ((viewXY.m_listYAxes != null))
						{
							foreach (AxisY axisY in viewXY.m_listYAxes)
							{
								axisIndex++;
								bool found = false;
								if ((viewXY.m_listPointLineSeries != null))
								{
									for (int seriesIndex = 0; seriesIndex < viewXY.m_listPointLineSeries.Count; seriesIndex++)
									{
										if ((viewXY.m_listPointLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listPointLineSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listPointLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
										{
											Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
											axisCount++;
											if ((axisTitleRect.Width > maxCategoryWidth))
											{
												maxCategoryWidth = axisTitleRect.Width;
											}
											found = true;
											break;
										}
									}
								}
								if (!found)
								{
									if ((viewXY.m_listFreeformPointLineSeries != null))
									{
										for (int seriesIndex = 0; seriesIndex < viewXY.m_listFreeformPointLineSeries.Count; seriesIndex++)
										{
											if ((viewXY.m_listFreeformPointLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listFreeformPointLineSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listFreeformPointLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
											{
												Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
												axisCount++;
												if ((axisTitleRect.Width > maxCategoryWidth))
												{
													maxCategoryWidth = axisTitleRect.Width;
												}
												found = true;
												break;
											}
										}
									}
									if (!found)
									{
										if ((viewXY.m_listSampleDataSeries != null))
										{
											for (int seriesIndex = 0; seriesIndex < viewXY.m_listSampleDataSeries.Count; seriesIndex++)
											{
												if ((viewXY.m_listSampleDataSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listSampleDataSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listSampleDataSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
												{
													Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
													axisCount++;
													if ((axisTitleRect.Width > maxCategoryWidth))
													{
														maxCategoryWidth = axisTitleRect.Width;
													}
													found = true;
													break;
												}
											}
										}
										if (!found)
										{
											if ((viewXY.m_listConstantLineSeries != null))
											{
												for (int seriesIndex = 0; seriesIndex < viewXY.m_listConstantLineSeries.Count; seriesIndex++)
												{
													if ((viewXY.m_listConstantLineSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listConstantLineSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listConstantLineSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
													{
														Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
														axisCount++;
														if ((axisTitleRect.Width > maxCategoryWidth))
														{
															maxCategoryWidth = axisTitleRect.Width;
														}
														found = true;
														break;
													}
												}
											}
											if (!found)
											{
												if ((viewXY.m_listBands != null))
												{
													for (int seriesIndex = 0; seriesIndex < viewXY.m_listBands.Count; seriesIndex++)
													{
														if ((viewXY.m_listBands[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listBands[seriesIndex].ShowInLegendBox) && (viewXY.m_listBands[seriesIndex].LegendBoxIndex == legendBoxIndex))
														{
															Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
															axisCount++;
															if ((axisTitleRect.Width > maxCategoryWidth))
															{
																maxCategoryWidth = axisTitleRect.Width;
															}
															found = true;
															break;
														}
													}
												}
												if (!found)
												{
													if ((viewXY.m_listBarSeries != null))
													{
														for (int seriesIndex = 0; seriesIndex < viewXY.m_listBarSeries.Count; seriesIndex++)
														{
															if ((viewXY.m_listBarSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listBarSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listBarSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
															{
																Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																axisCount++;
																if ((axisTitleRect.Width > maxCategoryWidth))
																{
																	maxCategoryWidth = axisTitleRect.Width;
																}
																found = true;
																break;
															}
														}
													}
													if (!found)
													{
														if ((viewXY.m_listAreaSeries != null))
														{
															for (int seriesIndex = 0; seriesIndex < viewXY.m_listAreaSeries.Count; seriesIndex++)
															{
																if ((viewXY.m_listAreaSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listAreaSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listAreaSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																{
																	Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																	axisCount++;
																	if ((axisTitleRect.Width > maxCategoryWidth))
																	{
																		maxCategoryWidth = axisTitleRect.Width;
																	}
																	found = true;
																	break;
																}
															}
														}
														if (!found)
														{
															if ((viewXY.m_listHighLowSeries != null))
															{
																for (int seriesIndex = 0; seriesIndex < viewXY.m_listHighLowSeries.Count; seriesIndex++)
																{
																	if ((viewXY.m_listHighLowSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listHighLowSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listHighLowSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																	{
																		Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																		axisCount++;
																		if ((axisTitleRect.Width > maxCategoryWidth))
																		{
																			maxCategoryWidth = axisTitleRect.Width;
																		}
																		found = true;
																		break;
																	}
																}
															}
															if (!found)
															{
																if ((viewXY.m_listIntensityGridSeries != null))
																{
																	for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityGridSeries.Count; seriesIndex++)
																	{
																		if ((viewXY.m_listIntensityGridSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listIntensityGridSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listIntensityGridSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																		{
																			Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																			axisCount++;
																			if ((axisTitleRect.Width > maxCategoryWidth))
																			{
																				maxCategoryWidth = axisTitleRect.Width;
																			}
																			found = true;
																			break;
																		}
																	}
																}
																if (!found)
																{
																	if ((viewXY.m_listIntensityMeshSeries != null))
																	{
																		for (int seriesIndex = 0; seriesIndex < viewXY.m_listIntensityMeshSeries.Count; seriesIndex++)
																		{
																			if ((viewXY.m_listIntensityMeshSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listIntensityMeshSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listIntensityMeshSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																			{
																				Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																				axisCount++;
																				if ((axisTitleRect.Width > maxCategoryWidth))
																				{
																					maxCategoryWidth = axisTitleRect.Width;
																				}
																				found = true;
																				break;
																			}
																		}
																	}
																	if (!found)
																	{
																		if ((viewXY.m_listPolygonSeries != null))
																		{
																			for (int seriesIndex = 0; seriesIndex < viewXY.m_listPolygonSeries.Count; seriesIndex++)
																			{
																				if ((viewXY.m_listPolygonSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listPolygonSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listPolygonSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																				{
																					Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																					axisCount++;
																					if ((axisTitleRect.Width > maxCategoryWidth))
																					{
																						maxCategoryWidth = axisTitleRect.Width;
																					}
																					found = true;
																					break;
																				}
																			}
																		}
																		if (!found)
																		{
																			if ((viewXY.m_listLineCollections != null))
																			{
																				for (int seriesIndex = 0; seriesIndex < viewXY.m_listLineCollections.Count; seriesIndex++)
																				{
																					if ((viewXY.m_listLineCollections[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listLineCollections[seriesIndex].ShowInLegendBox) && (viewXY.m_listLineCollections[seriesIndex].LegendBoxIndex == legendBoxIndex))
																					{
																						Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																						axisCount++;
																						if ((axisTitleRect.Width > maxCategoryWidth))
																						{
																							maxCategoryWidth = axisTitleRect.Width;
																						}
																						found = true;
																						break;
																					}
																				}
																			}
																			if ((!found && (viewXY.m_listStockStickSeries != null)))
																			{
																				for (int seriesIndex = 0; seriesIndex < viewXY.m_listStockStickSeries.Count; seriesIndex++)
																				{
																					if ((viewXY.m_listStockStickSeries[seriesIndex].AssignYAxisIndex == axisIndex) && (viewXY.m_listStockStickSeries[seriesIndex].ShowInLegendBox) && (viewXY.m_listStockStickSeries[seriesIndex].LegendBoxIndex == legendBoxIndex))
																					{
																						Rectangle axisTitleRect = measureText(axisY.m_title.m_strTitleText, categoryFont);
																						axisCount++;
																						if ((axisTitleRect.Width > maxCategoryWidth))
																						{
																							maxCategoryWidth = axisTitleRect.Width;
																						}
																						break;
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
						categoriesHeight += axisCount * rowHeight;
					}
				}
				// Total height of entries and headers; rows are recovered from it by division
				// below.
				int totalHeight = itemsHeight + categoriesHeight;
				int checkboxWidth = 0;
				// The checkbox width is added to the category title width only when the box has
				// palette items.
				if (legendBoxXY.m_bShowCheckboxes && 0 < paletteItems.Count)
				{
					checkboxWidth = legendBoxXY.RQ + 4;
				}
				columnWidth = System.Math.Max(columnWidth, maxItemWidth);
				columnWidth = System.Math.Max(columnWidth, entryWidth);
				columnWidth = System.Math.Max(columnWidth, maxCategoryWidth + checkboxWidth);
				// Truncated division, so a total that is a whole number of rows gives that row
				// count.
				rowCount = (int)(totalHeight / (float)rowHeight);
				// VerticalColumnSpan splits into columns when the total is taller than the chart.
				// For example, 25 rows of 20 (500) in a 200-pixel chart start at ceil(2.5) = 3
				// columns of (int)(500/3/20) = 8 rows.
				if (totalHeight > chartHeight && legendBoxXY.m_layout == LegendBoxLayout.VerticalColumnSpan)
				{
					columnCount = (int)System.Math.Ceiling((double)(totalHeight / (float)chartHeight));
					rowCount = (int)(totalHeight / (float)columnCount / rowHeight);
					// Adds columns until the grid holds every row: 3×8 = 24 < 25, so 4 columns,
					// and 4×8 = 32 ≥ 25 ends the loop. The result is 4 columns of 8 rows; a zero
					// row count skips the loop.
					while (rowCount > 0)
					{
						if (columnCount * rowCount >= totalHeight / rowHeight)
						{
							break;
						}
						columnCount = columnCount + 1;
					}
				}
			}
		}

		/// <summary>
		/// Accumulates, for one palette owner, the title, units and label sizes the scale needs,
		/// and computes scaleExtent: the scale entry's size across the row. Size values only grow
		/// across calls, apart from a few assigned ones such as scaleExtent, minLabelHeight and
		/// lastLabelWidth, so the caller ends with maxima over its items, but with the scale extent
		/// from the last item measured.
		/// </summary>
		internal static void MeasureIntensityScale(LegendBoxBase legendBox, LegendBoxSurfaces legendBoxColorScale, bool noRegularSeries, LegendBoxLayout layout, int spacing, System.Drawing.Font titleFont, System.Drawing.Font unitsFont, System.Drawing.Font valueFont, int scaleBorderWidth, object paletteOwner, ValueRangePalette palette,
				BorderedFilledTitle title, string units, LightningChartUltimate.CC measureText, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int labelWidth, ref int labelHeight, ref int minLabelWidth, ref int maxLabelWidth, ref int minLabelHeight, ref int lastLabelWidth, ref int entryWidth, ref int scaleExtent, ref int maxTitleLines)
		{
			int textSize = 0;
			// Multi-line titles are split on '\n'. The first line's height times the line count
			// gives the stacked height.
			string[] titleLines = title.m_strTitleText.Split(new char[]
						{
							'\n'
						});
			if ((maxTitleLines < titleLines.Length))
			{
				maxTitleLines = titleLines.Length;
			}
			Rectangle rectangle;
			// Title on top: stacked line heights give titleHeight and the widest line gives
			// titleWidth. For example, 2 lines of height 15 with a widest line of 80 give 30 and
			// 80.
			if ((legendBoxColorScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
			{
				rectangle = measureText(titleLines[0], titleFont);
				textSize = rectangle.Height;
				if ((titleHeight < textSize * titleLines.Length))
				{
					titleHeight = textSize * titleLines.Length;
				}
				foreach (string line in titleLines)
				{
					rectangle = measureText(line, titleFont);
					int width = rectangle.Width;
					if (titleWidth < width)
					{
						titleWidth = width;
					}
				}
			}
			else
			{
				// Any other title position swaps the measures: stacked line heights go into
				// titleWidth and the widest line into titleHeight, so the same example gives
				// titleWidth 30 and titleHeight 80.
				rectangle = measureText(titleLines[0], titleFont);
				int lineHeight = rectangle.Height;
				if (titleWidth < lineHeight * titleLines.Length)
				{
					titleWidth = lineHeight * titleLines.Length;
				}
				foreach (string line in titleLines)
				{
					rectangle = measureText(line, titleFont);
					textSize = rectangle.Width;
					if (titleHeight < textSize)
					{
						titleHeight = textSize;
					}
				}
			}
			bool scaleVisible = legendBoxColorScale.m_bVisible;
			// Units are measured only when the scale is visible and a units text exists; otherwise
			// unitsWidth and unitsHeight keep their incoming values.
			if ((scaleVisible && !string.IsNullOrEmpty(units)))
			{
				string[] unitsLines = units.Split(new char[]
						{
							'\n'
						});
				rectangle = measureText(unitsLines[0], unitsFont);
				textSize = rectangle.Height;
				if ((unitsHeight < textSize * unitsLines.Length))
				{
					unitsHeight = textSize * unitsLines.Length;
				}
				foreach (string line in unitsLines)
				{
					rectangle = measureText(line, unitsFont);
					int width = rectangle.Width;
					if (unitsWidth < width)
					{
						unitsWidth = width;
					}
				}
			}
			// A polar point-line series uses its palette here only when its colour style is
			// LineStyle.
			bool usePalette = true;
			if ((paletteOwner is PointLineSeriesPolar))
			{
				usePalette = (paletteOwner as PointLineSeriesPolar).m_ColorStyle == PolarColorStyle.LineStyle;
			}
			if ((palette != null) && usePalette)
			{
				// A null step list counts as 0 steps.
				int stepCount = (palette.m_listSteps != null) ? palette.m_listSteps.Count : 0;
				// RFD is called when NQ or OQ is missing or its count differs from the step count.
				// It must run before OQ is indexed below.
				if (((palette.NQ == null) 
						|| (palette.NQ.Count != stepCount)) 
						|| ((palette.OQ == null) || (palette.OQ.Count != stepCount)))
				{
					palette.RFD();
				}
				// Labels are measured only for a visible scale with at least one label enabled.
				if (scaleVisible && LegendBoxLayoutXY.HasPaletteLabels(palette))
				{
					string labelText = "";
					Rectangle labelRect = Rectangle.Empty;
					// Index -1 asks FormatPaletteValue for the minimum. An empty result leaves
					// labelRect empty, so its size counts as 0.
					labelText = LegendBoxLayoutXY.FormatPaletteValue(paletteOwner, palette, -1);
					if (!string.IsNullOrEmpty(labelText))
					{
						labelRect = measureText(labelText, valueFont);
					}
					if (palette.m_bShowMinValueLegendLabel)
					{
						if (minLabelWidth < labelRect.Width)
						{
							minLabelWidth = labelRect.Width;
						}
						minLabelWidth = labelRect.Width;
						if (labelWidth < labelRect.Width)
						{
							labelWidth = labelRect.Width;
						}
						if (labelHeight < labelRect.Height)
						{
							labelHeight = labelRect.Height;
						}
						minLabelHeight = labelRect.Height;
					}
					// Every enabled step label can raise labelHeight. Only the last step sets
					// maxLabelWidth and lastLabelWidth.
					for (int step = 0; step < palette.OQ.Count; step++)
					{
						if (palette.OQ[step].m_bShowLegendLabel)
						{
							labelText = LegendBoxLayoutXY.FormatPaletteValue(paletteOwner, palette, step);
							labelRect = measureText(labelText, valueFont);
							if (labelHeight < labelRect.Height)
							{
								labelHeight = labelRect.Height;
							}
							if (step == palette.OQ.Count - 1)
							{
								if (maxLabelWidth < labelRect.Width)
								{
									maxLabelWidth = labelRect.Width;
								}
								lastLabelWidth = labelRect.Width;
							}
						}
					}
				}
			}
			// The owner's own title and palette are read by type. The label check below uses the
			// owner's palette, not the palette argument.
			string seriesTitle = "";
			bool showLabels = true;
			ValueRangePalette seriesPalette = null;
			if ((paletteOwner is IntensitySeriesBase))
			{
				IntensitySeriesBase intensitySeriesBase = (paletteOwner as IntensitySeriesBase);
				seriesTitle = intensitySeriesBase.m_title.m_strTitleText;
				seriesPalette = intensitySeriesBase.m_palette;
			}
			else
			{
				if (paletteOwner is SurfaceSeries3DBase)
				{
					SurfaceSeries3DBase surfaceSeries3DBase = (paletteOwner as SurfaceSeries3DBase);
					seriesTitle = surfaceSeries3DBase.m_title.m_strTitleText;
					seriesPalette = surfaceSeries3DBase.m_palette;
				}
				else
				{
					if ((paletteOwner is PersistentSeriesRenderingIntensityLayer))
					{
						PersistentSeriesRenderingIntensityLayer persistentSeriesRenderingIntensityLayer = (paletteOwner as PersistentSeriesRenderingIntensityLayer);
						seriesTitle = persistentSeriesRenderingIntensityLayer.m_titleItem.m_strTitleText;
						seriesPalette = persistentSeriesRenderingIntensityLayer.m_palette;
					}
					else
					{
						if ((paletteOwner is PointLineSeriesPolar))
						{
							PointLineSeriesPolar pointLineSeriesPolar = (paletteOwner as PointLineSeriesPolar);
							seriesTitle = pointLineSeriesPolar.m_title.m_strTitleText;
							seriesPalette = pointLineSeriesPolar.m_palette;
						}
					}
				}
			}
			// showLabels needs a visible scale and an owner palette with at least one label
			// enabled.
			bool hasLabels = scaleVisible && LegendBoxLayoutXY.HasPaletteLabels(seriesPalette);
			showLabels = (seriesPalette != null && hasLabels);
			Rectangle titleRect = measureText(seriesTitle, titleFont);
			// The entry width is measured from the owner's title in the title font and raises
			// entryWidth.
			LegendBoxLayoutXY.MeasureIntensityEntryWidth(legendBox, legendBoxColorScale, noRegularSeries, spacing, measureText, ref entryWidth, paletteOwner, palette, units, ref titleRect);
			// In horizontal layouts the extent is a height. With the title on top it stacks
			// spacing, title, scale and labels or units. For example, spacing 4, title 15, scale
			// 20 with border 2 and labels 12 give 8 + 15 + 22 + 12 + 4 = 61.
			if ((legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan))
			{
				if ((legendBoxColorScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
				{
					scaleExtent = spacing * 2;
					scaleExtent += titleHeight;
					if (showLabels)
					{
						scaleExtent += (legendBoxColorScale.m_iScaleSizeDim2 + scaleBorderWidth);
						if ((labelHeight < unitsHeight))
						{
							scaleExtent += unitsHeight;
						}
						else
						{
							scaleExtent += labelHeight;
						}
					}
					else
					{
						// Without labels, the units height replaces the scale when it is larger;
						// otherwise the scale counts only when it is visible.
						if ((legendBoxColorScale.m_iScaleSizeDim2 + scaleBorderWidth < unitsHeight))
						{
							scaleExtent += unitsHeight;
						}
						else
						{
							if (scaleVisible)
							{
								scaleExtent += (legendBoxColorScale.m_iScaleSizeDim2 + scaleBorderWidth);
							}
						}
					}
					scaleExtent += spacing;
				}
				else
				{
					// Title at the side: the extent is the larger of the title and the scale plus
					// labels or units. For example, a 22-pixel scale with 12-pixel labels next to
					// an 80-pixel title gives 4 + 80 + 4 = 88.
					scaleExtent = spacing;
					int scaleWidth = legendBoxColorScale.m_iScaleSizeDim2 + scaleBorderWidth;
					if (showLabels)
					{
						if ((labelHeight < unitsHeight))
						{
							if (titleHeight < scaleWidth + unitsHeight)
							{
								scaleExtent += (scaleWidth + unitsHeight);
							}
							else
							{
								scaleExtent += titleHeight;
							}
						}
						else
						{
							if (titleHeight < scaleWidth + labelHeight)
							{
								scaleExtent += (scaleWidth + labelHeight);
							}
							else
							{
								scaleExtent += titleHeight;
							}
						}
					}
					else
					{
						// Without labels, the scale, one spacing and the label height are compared
						// with the title and units as one block.
						int scaleTotal = scaleWidth + spacing + labelHeight;
						if (titleHeight < scaleTotal)
						{
							if (scaleTotal < unitsHeight)
							{
								scaleExtent += unitsHeight;
							}
							else
							{
								scaleExtent += scaleTotal;
							}
						}
						else
						{
							if (titleHeight < unitsHeight)
							{
								scaleExtent += unitsHeight;
							}
							else
							{
								scaleExtent += titleHeight;
							}
						}
					}
					scaleExtent += spacing;
				}
			}
			else
			{
				if ((legendBoxColorScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
				{
					// In vertical layouts the extent runs along the scale. For example, title 15,
					// min label height 12, last label width 40 and spacing 4 give 15 + 6 + 20 + 16
					// = 57; a visible scale adds units 10, length 100 and border 2 for 169.
					scaleExtent = titleHeight + minLabelHeight / 2 + lastLabelWidth / 2 + spacing * 4;
					if (scaleVisible)
					{
						scaleExtent += (unitsHeight + legendBoxColorScale.m_iScaleSizeDim1 + scaleBorderWidth);
					}
				}
				else
				{
					// Title at the side: four spacings and the half-label overhangs, plus the
					// scale and units when the scale is visible.
					scaleExtent = spacing + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + spacing;
					if (scaleVisible)
					{
						scaleExtent += (legendBoxColorScale.m_iScaleSizeDim1 + scaleBorderWidth + unitsHeight);
					}
					// Raised to at least a version that includes the title height. For example, 42
					// + 112 = 154 stays above 4 + 80 + 4 + 6 + 20 + 4 + 10 + 4 = 132.
					if (scaleExtent < spacing + titleHeight + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + unitsHeight + spacing)
					{
						scaleExtent = spacing + titleHeight + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + unitsHeight + spacing;
					}
				}
			}
			// With checkboxes the extent is at least RQ plus two spacings, so a checkbox always
			// fits.
			if ((legendBox.m_bShowCheckboxes && scaleExtent < legendBox.RQ + spacing * 2))
			{
				scaleExtent = legendBox.RQ + spacing * 2;
			}
		}

		/// <summary>
		/// Turns the measured sizes into the title, scale and units offsets inside a box.
		/// Horizontal and vertical layouts swap which scale dimension is length and which is
		/// thickness. Each offset is finally moved inward by the border width.
		/// </summary>
		internal static void CalculateIntensityScaleLocations(LegendBoxBase legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int unitsWidth, int unitsHeight, int labelWidth, int labelHeight, int minLabelWidth, int maxLabelWidth, int minLabelHeight, int lastLabelWidth, int entryWidth, int scaleExtent, bool hasLabels, System.Drawing.Font unitsFont, int scaleBorderWidth, LightningChartUltimate.CC measureText, ref PointInt titleLocation, ref PointInt scaleLocation, ref PointInt unitsLocation)
		{
			LegendBoxLayout layout = legendBox.m_layout;
			int scaleHeight = 0;
			int scaleWidth = 0;
			// Horizontal layout: the scale's first dimension is its width and the second its
			// height. A hidden scale counts as 0 by 0.
			if ((layout == LegendBoxLayout.Horizontal || layout == LegendBoxLayout.HorizontalRowSpan))
			{
				if (scale.m_bVisible)
				{
					scaleHeight = scale.m_iScaleSizeDim2;
					scaleWidth = scale.m_iScaleSizeDim1;
				}
				bool shiftedByLabel = false;
				bool shiftedByCheckbox = false;
				if ((scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
				{
					// Title on top sits at (8, 8), or (8, 7) when the scale is hidden, and is
					// moved 8 further right when JFC returns true. The scale starts at Y 12 plus
					// the title height.
					titleLocation = new PointInt(8, 8 - ((!scale.m_bVisible) ? 1 : 0));
					if (legendBox.JFC())
					{
						titleLocation.X += 8;
					}
					scaleLocation = new PointInt(8, 12);
					scaleLocation.Y += titleHeight;
				}
				else
				{
					// A side title sits near the bottom of the extent. The scale is placed after
					// the title and half the min label, so shiftedByLabel records that this half
					// label is already counted.
					titleLocation = new PointInt(4, scaleExtent - 4);
					scaleLocation = new PointInt(4 + titleWidth + 4 + minLabelWidth / 2, 8);
					shiftedByLabel = true;
				}
				if ((hasLabels))
				{
					if (legendBox.m_bShowCheckboxes)
					{
						// With checkboxes, the larger of RQ and half the min label decides the
						// shift. For example, RQ 12 with a 30-pixel min label shifts by 12 + 4 =
						// 16; with a 30-pixel RQ it shifts by 34.
						if (minLabelWidth / 2 < legendBox.RQ)
						{
							titleLocation.X += legendBox.RQ + 4;
							scaleLocation.X += legendBox.RQ + 4;
							shiftedByCheckbox = true;
						}
						else
						{
							titleLocation.X += minLabelWidth / 2 + 4;
							scaleLocation.X += minLabelWidth / 2 + 4;
							shiftedByLabel = true;
						}
					}
					// With icons, the scale gets an extra SQ + 4 only when the checkbox was not
					// the wider item and checkboxes are shown. When the label was wider, the half
					// label is added once if not yet counted.
					if (legendBox.m_bShowIcons)
					{
						if (minLabelWidth / 2 < legendBox.RQ)
						{
							if (!shiftedByCheckbox)
							{
								if (legendBox.m_bShowCheckboxes)
								{
									scaleLocation.X += legendBox.SQ + 4;
								}
							}
						}
						else
						{
							if (!shiftedByLabel)
							{
								scaleLocation.X += minLabelWidth / 2 + 4;
							}
						}
					}
					else
					{
						// Without icons or checkboxes, the scale still moves by half the min label
						// unless the side-title placement already did so.
						if (!legendBox.m_bShowCheckboxes && !shiftedByLabel)
						{
							scaleLocation.X += minLabelWidth / 2;
						}
					}
					// Units go to the right of the scale past half the last label, and just below
					// it.
					unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorderWidth + maxLabelWidth / 2 + 4, scaleLocation.Y + scaleHeight + 4 + scaleBorderWidth);
				}
				else
				{
					// Without labels only the checkbox shifts title and scale, unless the checkbox
					// path above already applied it.
					if (legendBox.m_bShowCheckboxes && !shiftedByCheckbox)
					{
						titleLocation.X += legendBox.RQ + 4;
						scaleLocation.X += legendBox.RQ + 4;
					}
					// Units sit to the right of the scale, level with its top.
					unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorderWidth + 4, scaleLocation.Y);
				}
			}
			else
			{
				// Vertical layout: the first dimension is the scale's height and the second its
				// width.
				if (scale.m_bVisible)
				{
					scaleHeight = scale.m_iScaleSizeDim1;
					scaleWidth = scale.m_iScaleSizeDim2;
				}
				if ((scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
				{
					// The title sits at (4, 9); the scale drops below the larger of the title
					// height and half the last label. For example, title 15 and a 40-pixel last
					// label with labels on give Y 12 + 20, then 8 and border 1 are added below,
					// for 41.
					titleLocation = new PointInt(4, 9);
					scaleLocation = new PointInt(4, 12);
					if ((titleHeight < lastLabelWidth / 2 && hasLabels))
					{
						scaleLocation.Y += lastLabelWidth / 2;
					}
					else
					{
						scaleLocation.Y += titleHeight;
					}
					titleLocation.X += 4;
					scaleLocation.X += 4;
					if (legendBox.m_bShowCheckboxes)
					{
						titleLocation.X += legendBox.RQ + 4;
						scaleLocation.X += legendBox.RQ + 4;
					}
					if (legendBox.JFC())
					{
						titleLocation.X += 12;
						scaleLocation.X += 12;
					}
				}
				else
				{
					// Side title: the scale sits right of the title column. With checkboxes it
					// also clears RQ + 8, and the title moves past the checkbox by RQ + 4.
					titleLocation = new PointInt(16, 0);
					scaleLocation = new PointInt(4, 8);
					if (legendBox.m_bShowCheckboxes)
					{
						scaleLocation.X += legendBox.RQ + 8 + titleWidth;
						titleLocation.X += legendBox.RQ + 4;
					}
					else
					{
						scaleLocation.X += titleWidth + 4;
					}
					// A title taller than the scale pushes the scale down, so the scale's bottom
					// is at least as low as the title's extent.
					if (scaleHeight < titleHeight)
					{
						scaleLocation.Y += titleHeight - scaleHeight;
					}
					// The scale top stays at least half a label height down, so the first label is
					// not cut off at the top.
					if (scaleLocation.Y < labelHeight / 2)
					{
						scaleLocation.Y = labelHeight / 2;
					}
					// The title's Y is the scale's bottom edge.
					titleLocation.Y = scaleLocation.Y + scaleHeight;
					if (legendBox.JFC())
					{
						titleLocation.X += 8;
						unitsLocation.X += 8;
						scaleLocation.X += 8;
					}
				}
				// With labels, units go to the right of the scale and below its bottom, plus half
				// the min label height.
				if ((hasLabels))
				{
					unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorderWidth + 4, scaleLocation.Y + scaleHeight + scaleBorderWidth + 4 + minLabelHeight / 2);
				}
				else
				{
					// Without labels, units sit below the scale, indented by the border and 4 but
					// not by the scale width.
					unitsLocation = new PointInt(scaleLocation.X + scaleBorderWidth + 4, scaleLocation.Y + scaleHeight + 4 + scaleBorderWidth);
				}
				// The scale moves down 8 after the units location has been taken from its earlier
				// Y.
				scaleLocation.Y += 8;
			}
			// All three offsets move inward by the box border, so they are measured from the
			// inside of the border.
			int borderWidth = legendBox.m_iBorderWidth;
			titleLocation.X += borderWidth;
			titleLocation.Y += borderWidth;
			scaleLocation.X += borderWidth;
			scaleLocation.Y += borderWidth;
			unitsLocation.X += borderWidth;
			unitsLocation.Y += borderWidth;
		}

		/// <summary>
		/// Returns a box's top-left for a docking position, then adds offsetX and offsetY.
		/// Chart-edge positions sit margin pixels from the edges. A visible shadow whose offset
		/// points out of the chart moves the box inward by that offset. Graph positions are
		/// measured from the view's plot margins.
		/// </summary>
		internal static PointInt CalculatePosition(LegendBoxPosition position, ViewBase view, int offsetX, int offsetY, int margin, Shadow shadow, int width, int height, int chartWidth, int chartHeight)
		{
			bool shadowVisible = shadow.m_bVisible;
			int x = 0;
			int y = 0;
			switch (position)
			{
				// Manual is placed exactly like TopLeft; a negative shadow offset pushes it right
				// or down.
				case LegendBoxPosition.Manual:
					x = margin;
					y = margin;
					if ((shadowVisible))
					{
						if ((shadow.m_offset.m_iX < 0))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((shadow.m_offset.m_iY < 0))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				case LegendBoxPosition.TopLeft:
					x = margin;
					y = margin;
					if ((shadowVisible))
					{
						if ((shadow.m_offset.m_iX < 0))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((shadow.m_offset.m_iY < 0))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				// Centred positions use halves of integer sizes, so for odd sizes they round
				// toward zero. Only a positive X shadow offset is subtracted here.
				case LegendBoxPosition.TopCenter:
					x = chartWidth / 2 - width / 2;
					y = margin;
					if ((shadowVisible))
					{
						if ((0 < shadow.m_offset.m_iX))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((shadow.m_offset.m_iY < 0))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				// Example: chart width 800, box width 120, margin 0 and a visible shadow offset of
				// (5, 5) give x = 680 − 5 = 675 and y = 0, because a positive Y shadow offset does
				// not affect top docking.
				case LegendBoxPosition.TopRight:
					x = chartWidth - width - margin;
					y = margin;
					if ((shadowVisible))
					{
						if ((0 < shadow.m_offset.m_iX))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((shadow.m_offset.m_iY < 0))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				case LegendBoxPosition.BottomLeft:
					x = margin;
					y = chartHeight - height - margin;
					if ((shadowVisible))
					{
						if ((shadow.m_offset.m_iX < 0))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((0 < shadow.m_offset.m_iY))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				case LegendBoxPosition.BottomCenter:
					x = chartWidth / 2 - width / 2;
					y = chartHeight - height - margin;
					if ((shadowVisible))
					{
						if ((0 < shadow.m_offset.m_iX))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((0 < shadow.m_offset.m_iY))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				case LegendBoxPosition.BottomRight:
					x = chartWidth - width - margin;
					y = chartHeight - height - margin;
					if ((shadowVisible))
					{
						if ((0 < shadow.m_offset.m_iX))
						{
							x -= shadow.m_offset.m_iX;
						}
						if ((0 < shadow.m_offset.m_iY))
						{
							y -= shadow.m_offset.m_iY;
						}
					}
					break;
				// Side-centred positions only adjust X for the shadow; Y is centred on the chart
				// height.
				case LegendBoxPosition.LeftCenter:
					x = margin;
					y = chartHeight / 2 - height / 2;
					if ((shadowVisible && shadow.m_offset.m_iX < 0))
					{
						x -= shadow.m_offset.m_iX;
					}
					break;
				case LegendBoxPosition.RightCenter:
					x = chartWidth - width - margin;
					y = chartHeight / 2 - height / 2;
					if ((shadowVisible && 0 < shadow.m_offset.m_iX))
					{
						x -= shadow.m_offset.m_iX;
					}
					break;
				// The graph cases compute only when the view is not a ViewXY; for a ViewXY, x and
				// y stay 0 and only the offsets apply. With auto-size margins the box moves into
				// the top margin: margin top 60 and height 40 give 60 + 4 − 48 = 16.
				case LegendBoxPosition.GraphTopLeft:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = view.m_iMarginLeft + 4;
						y = view.m_iMarginTop + 4;
						if (view.m_bAutoSizeMargins)
						{
							x -= 4;
							y -= height + 8;
						}
					}
					break;
				case LegendBoxPosition.GraphTopCenter:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = view.m_iMarginLeft + (chartWidth - view.m_iMarginLeft - view.m_iMarginRight) / 2 - width / 2;
						y = view.m_iMarginTop + 4;
						if (view.m_bAutoSizeMargins)
						{
							y -= height + 8;
						}
					}
					break;
				case LegendBoxPosition.GraphTopRight:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = chartWidth - view.m_iMarginRight - width - 4;
						y = view.m_iMarginTop + 4;
						if (view.m_bAutoSizeMargins)
						{
							x += 4;
							y -= height + 8;
						}
					}
					break;
				// With auto-size margins a left-margin centred box moves to x = 4, the chart's
				// left side, instead of inside the plot.
				case LegendBoxPosition.GraphLeftMarginCenter:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = view.m_iMarginLeft + 4;
						y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
						if (view.m_bAutoSizeMargins)
						{
							x = 4;
						}
					}
					break;
				// With auto-size margins the box moves past the plot's right edge: width 800,
				// right margin 150 and box width 120 give 526 without auto margins and 526 + 124 =
				// 650 with them, the right margin line.
				case LegendBoxPosition.GraphRightMarginCenter:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = chartWidth - view.m_iMarginRight - width - 4;
						y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
						if (view.m_bAutoSizeMargins)
						{
							x += width + 4;
						}
					}
					break;
				case LegendBoxPosition.GraphBottomLeft:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = view.m_iMarginLeft + 4;
						y = chartHeight - view.m_iMarginBottom - height - 4;
						if (view.m_bAutoSizeMargins)
						{
							x -= 4;
							y += height + 8;
						}
					}
					break;
				case LegendBoxPosition.GraphBottomCenter:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = view.m_iMarginLeft + (chartWidth - view.m_iMarginLeft - view.m_iMarginRight) / 2 - width / 2;
						y = chartHeight - view.m_iMarginBottom - height - 4;
						if (view.m_bAutoSizeMargins)
						{
							y += height + 8;
						}
					}
					break;
				case LegendBoxPosition.GraphBottomRight:
					if (!(view is Arction.WinForms.Charting.Views.ViewXY.ViewXY))
					{
						x = chartWidth - view.m_iMarginRight - width - 4;
						y = chartHeight - view.m_iMarginBottom - height - 4;
						if (view.m_bAutoSizeMargins)
						{
							x += 4;
							y += height + 8;
						}
					}
					break;
			}
			// Offsets are applied after every case, including position values that have no case
			// and stay at (0, 0).
			x += offsetX;
			y += offsetY;
			return new PointInt(x, y);
		}

		/// <summary>
		/// Computes how wide one intensity entry needs to be, from checkbox, title, scale, labels,
		/// units and icon. maxWidth is raised to that width, never lowered. The title's height
		/// rather than its width is used when the title position has the enum's zero value, as
		/// MeasureIntensityScale also swaps the measures for side titles.
		/// </summary>
		internal static void MeasureIntensityEntryWidth(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool noRegularSeries, int spacing, LightningChartUltimate.CC measureText, ref int maxWidth, object paletteOwner, ValueRangePalette palette, string units, ref Rectangle titleRect)
		{
			int width = spacing;
			System.Drawing.Font valueFont = legendBox.m_fontValueText;
			System.Drawing.Font unitsFont = legendBox.m_fontUnitsText;
			int scaleSize = 0;
			// Horizontal layouts use the scale's first dimension as its length, vertical ones the
			// second; a hidden scale counts as 0.
			bool horizontal = legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
			if (scale != null && scale.m_bVisible)
			{
				if (horizontal)
				{
					scaleSize = scale.m_iScaleSizeDim1;
				}
				else
				{
					scaleSize = scale.m_iScaleSizeDim2;
				}
			}
			int minLabelWidth = 0;
			int maxLabelWidth = 0;
			int labelMaxWidth = 0;
			bool hasLabels = false;
			// Label widths are measured only for a visible scale; otherwise they stay 0 and
			// hasLabels is false.
			if (scale.m_bVisible)
			{
				hasLabels = LegendBoxLayoutXY.MeasurePaletteLabels(measureText, paletteOwner, palette, valueFont, ref minLabelWidth, ref maxLabelWidth, ref labelMaxWidth);
			}
			string unitsText = units;
			int unitsWidth = 0;
			if (scale != null && scale.m_bVisible && !string.IsNullOrEmpty(unitsText))
			{
				Rectangle rectangle = measureText(unitsText, unitsFont);
				unitsWidth = rectangle.Width;
			}
			// Zero-value position: the title's height, the scale and the half labels are laid end
			// to end. For example, spacing 4, title height 15, scale 100, labels 20 and 30 and
			// units 25 give 4 + 15 + 4 + 100 + 4 = 127, then + 10 + 15 + 4 and + 25 = 181, then +
			// 4 = 185.
			if (scale != null && scale.m_bVisible && scale.m_surfaceScaleTitlePosition == 0)
			{
				if (horizontal)
				{
					if (legendBox.m_bShowCheckboxes)
					{
						width += legendBox.RQ + spacing;
					}
					width = ((width + titleRect.Height) + spacing + scaleSize + spacing);
					if (hasLabels)
					{
						width = width + minLabelWidth / 2 + maxLabelWidth / 2 + spacing;
					}
					width += unitsWidth;
				}
				else
				{
					// Vertical layout in this branch: title height and scale, then the wider of
					// the widest label and the units, then 2×spacing more when JFC returns true.
					if (legendBox.m_bShowCheckboxes)
					{
						width += legendBox.RQ + spacing;
					}
					width = ((width + titleRect.Height) + spacing);
					width = ((width + scaleSize) + spacing);
					if (hasLabels)
					{
						if (unitsWidth < labelMaxWidth)
						{
							width += labelMaxWidth;
						}
						else
						{
							width += unitsWidth;
						}
						width += spacing;
					}
					if (legendBox.JFC())
					{
						width += spacing * 2;
					}
				}
				width += spacing;
			}
			else
			{
				// Other positions, horizontal: the leading part is the larger of RQ (with
				// checkboxes) and half the min label, plus a spacing. Vertical layouts add only
				// the checkbox.
				if (horizontal)
				{
					if (legendBox.m_bShowCheckboxes)
					{
						if (minLabelWidth / 2 < legendBox.RQ)
						{
							width += legendBox.RQ + spacing;
						}
						else
						{
							width = width + minLabelWidth / 2 + spacing;
						}
					}
					else
					{
						width = width + minLabelWidth / 2 + spacing;
					}
				}
				else
				{
					if (legendBox.m_bShowCheckboxes)
					{
						width += legendBox.RQ + spacing;
					}
				}
				// A title narrower than the scale is ignored, and the scale with labels or units
				// sets the width. Vertical layouts take the wider of labels and units, or of scale
				// and units.
				if (titleRect.Width < scaleSize)
				{
					if (hasLabels)
					{
						width += scaleSize;
						if (horizontal)
						{
							width = ((width + maxLabelWidth / 2 + spacing) + unitsWidth);
						}
						else
						{
							if (unitsWidth < labelMaxWidth)
							{
								width += labelMaxWidth;
							}
							else
							{
								width += unitsWidth;
							}
						}
					}
					else
					{
						if (horizontal)
						{
							width = ((width + scaleSize + spacing) + unitsWidth);
						}
						else
						{
							if (scaleSize < unitsWidth)
							{
								width += unitsWidth;
							}
							else
							{
								width += scaleSize;
							}
						}
					}
				}
				else
				{
					// When the title is at least as wide as the scale, the wider of the title and
					// the scale block is used. With no scale or no labels the title width alone
					// counts.
					if (0 < scaleSize)
					{
						if (hasLabels)
						{
							int scaleWidth = scaleSize + spacing;
							if (horizontal)
							{
								scaleWidth = ((scaleWidth + maxLabelWidth / 2) + unitsWidth);
							}
							else
							{
								if (unitsWidth < labelMaxWidth)
								{
									scaleWidth += labelMaxWidth;
								}
								else
								{
									scaleWidth += unitsWidth;
								}
							}
							if (scaleWidth < titleRect.Width)
							{
								width += titleRect.Width;
							}
							else
							{
								width += scaleWidth;
							}
						}
						else
						{
							width += titleRect.Width;
						}
					}
					else
					{
						width += titleRect.Width;
					}
				}
				// Icons add SQ + spacing only in vertical layouts and only when the box also shows
				// regular series.
				if (!horizontal && legendBox.m_bShowIcons && !noRegularSeries)
				{
					width += legendBox.SQ + spacing;
				}
				width += spacing;
			}
			if (maxWidth < width)
			{
				maxWidth = width;
			}
		}

		/// <summary>
		/// Measures the min label, the last step label and the widest of all enabled labels for a
		/// palette, and returns HasPaletteLabels. minLabelWidth and maxLabelWidth are assigned, not
		/// raised; labelMaxWidth only grows. With no steps, nothing is measured, but the result can
		/// still be true.
		/// </summary>
		internal static bool MeasurePaletteLabels(LightningChartUltimate.CC measureText, object paletteOwner, ValueRangePalette palette, System.Drawing.Font font, ref int minLabelWidth, ref int maxLabelWidth, ref int labelMaxWidth)
		{
			bool result = LegendBoxLayoutXY.HasPaletteLabels(palette);
			if (result && palette != null && palette.OQ.Count > 0)
			{
				int count = palette.OQ.Count;
				// Index -1 formats the palette minimum; see FormatPaletteValue.
				if (palette.m_bShowMinValueLegendLabel)
				{
					minLabelWidth = measureText(LegendBoxLayoutXY.FormatPaletteValue(paletteOwner, palette, -1), font).Width;
				}
				if (palette.OQ[count - 1].m_bShowLegendLabel)
				{
					maxLabelWidth = measureText(LegendBoxLayoutXY.FormatPaletteValue(paletteOwner, palette, count - 1), font).Width;
				}
				if (labelMaxWidth < minLabelWidth)
				{
					labelMaxWidth = minLabelWidth;
				}
				if (labelMaxWidth < maxLabelWidth)
				{
					labelMaxWidth = maxLabelWidth;
				}
				// Steps before the last only affect labelMaxWidth; the last step was measured
				// above.
				for (int i = 0; i < count - 1; i++)
				{
					if (palette.OQ[i].m_bShowLegendLabel)
					{
						int width = measureText(LegendBoxLayoutXY.FormatPaletteValue(paletteOwner, palette, i), font).Width;
						if (labelMaxWidth < width)
						{
							labelMaxWidth = width;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True when the palette shows its min label or any step label, false for a null palette.
		/// </summary>
		internal static bool HasPaletteLabels(ValueRangePalette palette)
		{
			bool result = false;
			if ((palette != null))
			{
				int count = palette.OQ.Count;
				result = (palette.m_bShowMinValueLegendLabel && 0 < count);
				for (int i = 0; i < count; i++)
				{
					if (palette.OQ[i].m_bShowLegendLabel)
					{
						result = true;
						break;
					}
				}
				// The min-label flag alone is enough, even when the palette has no steps.
				result |= palette.m_bShowMinValueLegendLabel;
			}
			return result;
		}

		/// <summary>
		/// Formats a palette boundary for a legend label. stepIndex −1 means the palette minimum,
		/// any other index that step's maximum. A non-empty result from OFD wins; otherwise the
		/// owner's axis, value type and format decide. An exception while formatting yields a fixed
		/// string instead.
		/// </summary>
		internal static string FormatPaletteValue(object paletteOwner, ValueRangePalette palette, int stepIndex)
		{
			// OFD is asked first, for every index; the branches below run only when it returns
			// null or an empty string.
			string result = palette.OFD((stepIndex < 0) ? palette.m_dMinValue : palette.OQ[stepIndex].m_dMaxValue);
			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}
			try
			{
				// A disabled min label yields null, and measureText callers in this file skip or
				// measure that case as empty.
				if ((!palette.m_bShowMinValueLegendLabel && stepIndex < 0))
				{
					return null;
				}
				double value = (stepIndex < 0) ? palette.m_dMinValue : palette.OQ[stepIndex].m_dMaxValue;
				// Surface series use their axis: BJE first, then FormatAxisValue with the axis's
				// time and number formats.
				if ((paletteOwner is SurfaceSeries3DBase))
				{
					AxisBase axis = (paletteOwner as SurfaceSeries3DBase).AZ;
					result = axis.BJE(value);
					if (result == null || result.Length == 0)
					{
						result = axis.FormatAxisValue(value, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
					}
				}
				else
				{
					// Defaults apply to owners other than intensity series and intensity layers. A
					// polar series sets only the format and keeps the Number type.
					AxisValueType valueType = AxisValueType.Number;
					string format = HM.C(12287);
					if ((paletteOwner is IntensitySeriesBase))
					{
						IntensitySeriesBase intensitySeriesBase = (paletteOwner as IntensitySeriesBase);
						valueType = intensitySeriesBase.m_valueType;
						format = intensitySeriesBase.m_strLegendBoxValuesFormat;
					}
					else
					{
						if ((paletteOwner is PersistentSeriesRenderingIntensityLayer))
						{
							PersistentSeriesRenderingIntensityLayer persistentSeriesRenderingIntensityLayer = (paletteOwner as PersistentSeriesRenderingIntensityLayer);
							valueType = persistentSeriesRenderingIntensityLayer.m_valueType;
							format = persistentSeriesRenderingIntensityLayer.m_strLegendBoxValuesFormat;
						}
						else
						{
							if ((paletteOwner is PointLineSeriesPolar))
							{
								format = (paletteOwner as PointLineSeriesPolar).m_strLegendBoxValuesFormat;
							}
						}
					}
					switch (valueType)
					{
						case AxisValueType.Number:
							result = value.ToString(format);
							break;
						// Time values are seconds turned into a DateTime of that many ticks. For
						// example, 90 formatted with mm:ss gives 01:30, and −90 gives the prefix
						// string followed by 01:30. A format of one character or less uses the
						// default DateTime text.
						case AxisValueType.Time:
						case AxisValueType.DateTime:
							{
								if (value < 0.0)
								{
									result = HM.C(35625);
									value = -value;
								}
								TimeSpan timeSpan = TimeSpan.FromSeconds(value);
								DateTime dateTime = new DateTime(timeSpan.Ticks);
								if (1 < format.Length)
								{
									result += dateTime.ToString(format);
								}
								else
								{
									result += dateTime.ToString();
								}
								break;
							}
						// Map coordinate types are formatted by AxisBase.ZIE with the Y dimension.
						// Value types not listed leave the result as OFD returned it.
						case AxisValueType.MapCoordsDegrees:
						case AxisValueType.MapCoordsDegNESW:
						case AxisValueType.MapCoordsDegMinSecNESW:
						case AxisValueType.MapCoordsDegPadMinSecNESW:
							result = AxisBase.ZIE(value, format, AxisDimension.Y, 1E-300, valueType);
							break;
					}
				}
			}
			catch (Exception)
			{
				// Any exception from formatting or indexing gives a fixed fallback string, so
				// measuring code does not see the exception.
				result = HM.C(35628);
			}
			return result;
		}

		/// <summary>
		/// Sizes and places a legend box for callers that have a chart instead of a ViewXY. It uses
		/// the same mouse, auto-size and scroll bar rules as MeasureLegendBox but no minimum-size
		/// clamp, and the padding passed in. Positions are recomputed only when the chart's own
		/// previous size differs from its current size.
		/// </summary>
		internal static void UpdateLegendBoxSizeAndPosition(LightningChartUltimate chart, LegendBoxBase legendBox,
				int columnCount, int columnWidth, int rowCount, int rowHeight,
				out int x, out int y, out int width, out int height, int padding)
		{
			// Same drag and resize handling as MeasureLegendBox: dragging hands Manual to KFC, and
			// a mouse resize turns auto-size off and drops the span layouts.
			if ((legendBox.LO == MouseItemBase.ObjectMouseState.Drag))
			{
				legendBox.KFC(LegendBoxPosition.Manual);
			}
			else
			{
				if ((legendBox.m_bAllowMouseResize && legendBox.LO == MouseItemBase.ObjectMouseState.Resize && legendBox.m_bAutoSize))
				{
					legendBox.m_bAutoSize = false;
					legendBox.UFD();
					if ((legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan))
					{
						legendBox.m_layout = LegendBoxLayout.Horizontal;
					}
					else
					{
						if ((legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan))
						{
							legendBox.m_layout = LegendBoxLayout.Vertical;
						}
					}
				}
			}
			PointInt location;
			// Auto-size and the one-time CR and BR sizing match MeasureLegendBox, as do the scroll
			// maximum and large-change rules below.
			if ((legendBox.m_bAutoSize))
			{
				height = (rowCount * rowHeight) + (2 * padding);
				width = (columnCount * columnWidth) + (2 * padding);
				legendBox.CR = true;
				legendBox.BR = true;
			}
			else
			{
				int currentHeight;
				if ((!legendBox.CR))
				{
					height = (rowCount * rowHeight) + (2 * padding);
					currentHeight = height;
					legendBox.CR = true;
				}
				else
				{
					currentHeight = legendBox.m_iHeight;
				}
				int currentWidth;
				if ((!legendBox.BR))
				{
					width = (columnCount * columnWidth) + (2 * padding);
					currentWidth = width;
					legendBox.BR = true;
				}
				else
				{
					currentWidth = legendBox.m_iWidth;
				}
				int contentHeight = (rowCount * rowHeight) + (2 * padding);
				int contentWidth = (columnCount * columnWidth) + (2 * padding);
				int horizontalBarHeight;
				int verticalBarWidth;
				switch (legendBox.m_scrollBarVisibility)
				{
					case LegendBoxBase.LegendBoxScrollBarVisibility.Both:
						horizontalBarHeight = (legendBox.m_horizontalScrollBar.m_size.Height + (2 * (int)legendBox.m_horizontalScrollBar.m_border.m_fWidth));
						verticalBarWidth = (legendBox.m_verticalScrollBar.m_size.Width + (2 * (int)legendBox.m_verticalScrollBar.m_border.m_fWidth));
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
						horizontalBarHeight = (legendBox.m_horizontalScrollBar.m_size.Height + (2 * (int)legendBox.m_horizontalScrollBar.m_border.m_fWidth));
						verticalBarWidth = 0;
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
						horizontalBarHeight = 0;
						verticalBarWidth = (legendBox.m_verticalScrollBar.m_size.Width + (2 * (int)legendBox.m_verticalScrollBar.m_border.m_fWidth));
						break;
					case LegendBoxBase.LegendBoxScrollBarVisibility.None:
					default:
						horizontalBarHeight = 0;
						verticalBarWidth = 0;
						break;
				}
				if ((contentHeight - (2 * legendBox.m_iBorderWidth) > currentHeight - ((2 * legendBox.m_iBorderWidth) + horizontalBarHeight)))
				{
					legendBox.m_verticalScrollBar.m_ulMaximum = (ulong)(contentHeight - (2 * legendBox.m_iBorderWidth)) - 1UL;
					legendBox.m_verticalScrollBar.m_ulLargeChange = (ulong)(currentHeight - ((2 * legendBox.m_iBorderWidth) + horizontalBarHeight));
				}
				else
				{
					legendBox.m_verticalScrollBar.m_ulValue = 0UL;
					legendBox.m_verticalScrollBar.m_ulLargeChange = legendBox.m_verticalScrollBar.m_ulMaximum + 1UL;
				}
				if ((contentWidth - (2 * legendBox.m_iBorderWidth) > currentWidth - ((2 * legendBox.m_iBorderWidth) + verticalBarWidth)))
				{
					legendBox.m_horizontalScrollBar.m_ulMaximum = (ulong)(contentWidth - (2 * legendBox.m_iBorderWidth)) - 1UL;
					legendBox.m_horizontalScrollBar.m_ulLargeChange = (ulong)(currentWidth - ((2 * legendBox.m_iBorderWidth) + verticalBarWidth));
				}
				else
				{
					legendBox.m_horizontalScrollBar.m_ulValue = 0UL;
					legendBox.m_horizontalScrollBar.m_ulLargeChange = legendBox.m_horizontalScrollBar.m_ulMaximum + 1UL;
				}
				height = currentHeight;
				width = currentWidth;
			}
			// The box size is stored before positioning, because CalculatePosition and LHD receive
			// it below.
			legendBox.m_iHeight = height;
			legendBox.m_iWidth = width;
			// The chart-level previous size is updated in this branch, so after a resize only the
			// first box handled takes it; later boxes use the else branch.
			if ((chart.m_dChartPreviousHeight != chart.Height || chart.m_dChartPreviousWidth != chart.Width))
			{
				if ((legendBox.CP))
				{
					x = legendBox.YQ;
					y = legendBox.XQ;
				}
				else
				{
					// With auto-size margins, LHD receives the box size plus 8 in each direction
					// before the position is computed.
					ViewBase viewBase = (legendBox.M as ViewBase);
					if ((viewBase.m_bAutoSizeMargins))
					{
						int marginWidth = width + 8;
						int marginHeight = height + 8;
						viewBase.LHD(marginWidth, marginHeight, legendBox);
					}
					// Unlike PositionLegendBox, the box's m_offset is passed as the offset, and
					// chart.au and chart.at fill the chart width and height parameters.
					location = LegendBoxLayoutXY.CalculatePosition(legendBox.m_position, legendBox.M as ViewBase, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.au, chart.at);
					x = location.X;
					y = location.Y;
				}
				chart.m_dChartPreviousHeight = chart.Height;
				chart.m_dChartPreviousWidth = chart.Width;
			}
			else
			{
				if ((legendBox.CP))
				{
					if ((legendBox.LO == MouseItemBase.ObjectMouseState.Drag))
					{
						// The drag position is QO + SO and RO + TO, and chart.ar is incremented
						// once for each call made while dragging.
						location = new PointInt(legendBox.QO + legendBox.SO, legendBox.RO + legendBox.TO);
						if ((legendBox.LO == MouseItemBase.ObjectMouseState.Drag))
						{
							chart.ar++;
						}
						x = location.X;
						y = location.Y;
					}
					else
					{
						x = legendBox.YQ;
						y = legendBox.XQ;
					}
					// The kept or dragged position becomes the box's offset, so a later non-CP
					// placement would add it through CalculatePosition.
					legendBox.m_offset.X = x;
					legendBox.m_offset.Y = y;
				}
				else
				{
					ViewBase viewBase = (legendBox.M as ViewBase);
					if ((viewBase.m_bAutoSizeMargins))
					{
						int marginWidth = width + 8;
						int marginHeight = height + 8;
						viewBase.LHD(marginWidth, marginHeight, legendBox);
					}
					location = LegendBoxLayoutXY.CalculatePosition(legendBox.m_position, legendBox.M as ViewBase, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.au, chart.at);
					x = location.X;
					y = location.Y;
				}
			}
			// YQ and XQ keep the result for later passes; AGD runs only when the size differs from
			// ZQ and AR, which are then updated.
			legendBox.YQ = x;
			legendBox.XQ = y;
			if ((width != legendBox.ZQ || height != legendBox.AR))
			{
				legendBox.AGD();
				legendBox.ZQ = width;
				legendBox.AR = height;
			}
		}

		internal const string CategoryFreeformLines = "Freeform lines";

		internal const string CategoryPointLines = "Point lines";

		internal const string CategorySampleData = "Sample data";

		internal const string CategoryConstantLines = "Constant lines";

		internal const string CategoryBars = "Bars";

		internal const string CategoryBands = "Bands";

		internal const string CategoryAreas = "Areas";

		internal const string CategoryHighLows = "High/Low's";

		internal const string CategoryIntensityGrids = "Intensity grids";

		internal const string CategoryIntensityMeshes = "Intensity meshes";

		internal const string CategoryPolygons = "Polygons";

		internal const string CategoryPersistenceLayers = "Persistence layers";

		internal const string CategoryStock = "Stock";

		internal const string CategoryLineCollection = "Line Collection";

		/// <summary>
		/// Equals the literal 4 passed as spacing by MeasureLegendBox and CalculateRowsAndColumns.
		/// </summary>
		internal const int Spacing = 4;

		/// <summary>
		/// Chart size truncated to int by MeasureLegendBox and PositionLegendBox; used as the wrap
		/// and positioning limits.
		/// </summary>
		private int m_chartWidth;

		private int m_chartHeight;

		/// <summary>
		/// Edge maxima written by UpdateAutoSpacing: heights include both borders, widths are QS.F
		/// only. They are reset only while auto spacing is on.
		/// </summary>
		internal float m_LayeredTopAbsMaxHeight;

		internal float m_LayeredRightAbsMaxWidth;

		internal float m_LayeredBottomAbsMaxHeight;

		internal float m_LayeredLeftAbsMaxWidth;

		/// <summary>
		/// Graph-docked maxima, indexed by GetSegmentIndex. Their length follows the Y-axes layout,
		/// and they are null when there is no axis layout.
		/// </summary>
		internal float[] m_SegmentedTopAbsMaxHeightArray;

		internal float[] m_SegmentedBottomAbsMaxHeightArray;

		internal float m_AbsMaxSize;

		/// <summary>
		/// Set by UpdateLegendBoxes and cleared by ClearView; every instance method except
		/// ClearView reads it.
		/// </summary>
		private Arction.WinForms.Charting.Views.ViewXY.ViewXY m_viewXY;

		/// <summary>
		/// MinValue never equals a real chart size, so the first PositionLegendBox call recomputes
		/// docked positions.
		/// </summary>
		private double m_dPreviousChartHeight = double.MinValue;

		private double m_dPreviousChartWidth = double.MinValue;

		// The main control and the XY view call this layout by its other build's names (written for this build
		// from their callers).

		/// <summary>Measures and places the XY view's legend boxes (UpdateLegendBoxes).</summary>
		internal void MB(Arction.WinForms.Charting.Views.ViewXY.ViewXY viewXY, LightningChartUltimate.CC measureText,
			double chartWidth, double chartHeight, int padding, float scaleFactor)
		{
			UpdateLegendBoxes(viewXY, measureText, chartWidth, chartHeight, padding, scaleFactor);
		}

		/// <summary>Per segment, the tallest legend box docked at the segment's top.</summary>
		internal float[] JB
		{
			// Null when the view has no axis layout. Otherwise the length is the segment count for
			// Segmented, 1 for Layered, or the Y-axis count for Stacked, and the array may hold
			// values from an earlier pass when no allocation branch matched.
			get { return m_SegmentedTopAbsMaxHeightArray; }
		}

		/// <summary>Per segment, the tallest legend box docked at the segment's bottom.</summary>
		internal float[] KB
		{
			// Sized like JB and filled from GraphBottomLeft, GraphBottomCenter and
			// GraphBottomRight boxes in UpdateAutoSpacing.
			get { return m_SegmentedBottomAbsMaxHeightArray; }
		}
	}
}
