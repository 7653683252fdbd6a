/*
 * Computes the size and position of every legend box in an XY view, and how much room those boxes
 * take along the chart edges and inside each graph area. ksajt runs the whole pass. For each box
 * it refreshes the box and measures it through MeasureLegendBox, which uses CalculateItemLayout
 * and the intensity-scale helpers ksaka, ksakb, ksakd and ksake. It then runs ksajv, places each
 * box through PlaceLegendBox and ksakc, and runs ksajv again. Measuring writes its results into
 * each box's vigmd record, and placing and ksajv read them back, so measuring has to come first.
 * The static helpers take the general LegendBoxBase type and read no instance state; ksakh sizes
 * and places a single box in one call, using chart-level state instead of this object's fields.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the view for the current pass, the chart size seen at the last placement, and the space
/// reserved by the boxes as computed by ksajv.
/// </summary>
internal class nhven
{
	/// <summary>
	/// Set by ksajt and cleared by ksaju; ksajv, MeasureLegendBox and PlaceLegendBox all read it
	/// without a null check, so they only work between those two calls.
	/// </summary>
	private ViewXY m_view;

	/// <summary>
	/// Category header texts. CalculateItemLayout passes the same strings as literals to
	/// ViewBase.pckfl, so a change to one of these texts has to be made in both places.
	/// </summary>
	internal const string jlmsy = "Freeform lines";

	internal const string jlmsz = "Point lines";

	internal const string jlmta = "Sample data";

	internal const string jlmtb = "Sample data block";

	internal const string jlmtc = "Constant lines";

	internal const string jlmtd = "Bars";

	internal const string jlmte = "Bands";

	internal const string jlmtf = "Areas";

	internal const string jlmtg = "High/Low's";

	internal const string jlmth = "Intensity grids";

	internal const string jlmti = "Intensity meshes";

	internal const string jlmtj = "Polygons";

	internal const string jlmtk = "Persistence layers";

	internal const string jlmtl = "Stock";

	internal const string jlmtm = "Line Collection";

	internal const int jlmtn = 4;

	/// <summary>
	/// Both start at double.MinValue so that the first placement sees a size change for any real
	/// chart size. PlaceLegendBox updates them inside its per-box call, so within one ksajt pass
	/// only the first visible box takes the size-changed branch.
	/// </summary>
	private double m_previousHeight = double.MinValue;

	private double m_previousWidth = double.MinValue;

	/// <summary>
	/// Integer copies of the width and height passed to MeasureLegendBox and PlaceLegendBox; the
	/// cast truncates, so 640.7 becomes 640.
	/// </summary>
	private int m_width;

	private int m_height;

	/// <summary>
	/// Set by ksajv to the tallest box at the top edge: the measured height plus twice the border
	/// width.
	/// </summary>
	internal float jlmts;

	/// <summary>
	/// Set by ksajv to the widest box at RightCenter, or at GraphRightMarginCenter when graph areas
	/// are known; the border is not added.
	/// </summary>
	internal float jlmtt;

	/// <summary>
	/// Set by ksajv to the tallest box at the bottom edge, border included, in the same way as
	/// jlmts.
	/// </summary>
	internal float jlmtu;

	/// <summary>
	/// Set by ksajv to the widest box at LeftCenter, or at GraphLeftMarginCenter when graph areas
	/// are known.
	/// </summary>
	internal float jlmtv;

	/// <summary>
	/// One slot per graph area holding the tallest GraphTop box in that area. ksajv sizes it: one
	/// slot for Layered, one per segment for Segmented, one per Y axis for Stacked.
	/// </summary>
	internal float[] jlmtw;

	/// <summary>
	/// Same slots as jlmtw, but for GraphBottom boxes.
	/// </summary>
	internal float[] jlmtx;

	internal float jlmty;

	/// <summary>
	/// Runs the full legend layout for a view. First, every box gets its checkbox size scaled and
	/// is measured. Then reserved space is gathered, every box is placed, and reserved space is
	/// gathered again. The padding argument only sets a minimum row height while measuring and is
	/// stored into vigmd while placing. Measuring always runs before any placement because
	/// PlaceLegendBox reads vigmd.djgrr and djgrs written during measuring.
	/// </summary>
	public void ksajt(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.fejoh measureText, double width, double height, int padding, float scale)
	{
		m_view = view;
		// With no boxes the method returns at once. m_view stays set, and the reserved extents
		// keep their earlier values.
		if (m_view.m_listLegendBoxes == null || m_view.m_listLegendBoxes.Count < 1)
		{
			return;
		}
		for (int i = 0; i < m_view.m_listLegendBoxes.Count; i++)
		{
			if (m_view.m_listLegendBoxes[i] != null)
			{
				// yxkbj receives the view before measuring, for each box that is not null.
				m_view.m_listLegendBoxes[i].yxkbj(m_view);
			}
			// The checkbox size is the box's base size times the scale, truncated. For example, a
			// base of 14 at scale 1.25 gives 17.5, stored as 17. Row heights and item widths later
			// add this value.
			m_view.m_listLegendBoxes[i].vigkt = (int)(m_view.m_listLegendBoxes[i].m_iLegendBoxCheckBoxSizeBase * scale);
			// Measuring runs box by box inside the same loop, so each box is measured with its own
			// freshly scaled checkbox size.
			MeasureLegendBox(i, measureText, width, height, padding, scale);
		}
		// First gathering of reserved extents, from the measured sizes alone, before any box has a
		// position.
		ksajv();
		// Second loop: boxes are placed only after all of them have been measured.
		for (int j = 0; j < m_view.m_listLegendBoxes.Count; j++)
		{
			PlaceLegendBox(j, measureText, width, height, padding);
		}
		// Gathers the reserved extents again after every box is placed. It reads the same vigmd
		// sizes that the first call read.
		ksajv();
	}

	/// <summary>
	/// Drops the view reference. After this, the instance methods that read m_view cannot run until
	/// ksajt sets it again.
	/// </summary>
	public void ksaju()
	{
		m_view = null;
	}

	/// <summary>
	/// Collects how much space the boxes take. It keeps the maximum per edge in jlmts, jlmtt, jlmtu
	/// and jlmtv, and the maximum per graph area in jlmtw and jlmtx. It reads only the sizes stored
	/// in each box's vigmd, so it gives meaningful values only after measuring.
	/// </summary>
	public void ksajv()
	{
		// When auto spacing is off, the method returns before the reset below, so all six outputs
		// keep whatever an earlier call left in them.
		if (!m_view.m_bAutoSpaceLegendBoxes)
		{
			return;
		}
		// Each call starts from zero and only raises values, so a box that was removed or moved no
		// longer counts.
		jlmts = 0f;
		jlmtt = 0f;
		jlmtu = 0f;
		jlmtv = 0f;
		// Becomes true only when the Y axis layout gives a definite area count. The graph-area
		// positions below, including the two graph-margin centre positions, are skipped while it
		// is false.
		bool graphAreasKnown = false;
		YAxesLayout yAxesLayout = YAxesLayout.Layered;
		if (m_view.m_axisLayout != null)
		{
			yAxesLayout = m_view.m_axisLayout.m_YAxesLayout;
			if (yAxesLayout == YAxesLayout.Segmented && m_view.m_axisLayout.m_listYAxisSegments != null && m_view.m_axisLayout.m_listYAxisSegments.Count > 0)
			{
				// Segmented layout with at least one segment: one slot per segment. With no
				// segments the arrays are not reallocated and graph positions are ignored.
				jlmtw = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
				jlmtx = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
				graphAreasKnown = true;
			}
			else if (yAxesLayout == YAxesLayout.Layered)
			{
				// Layered layout draws all axes in one area, so one slot is enough and
				// GetSegmentIndex returns 0 for it.
				jlmtw = new float[1];
				jlmtx = new float[1];
				graphAreasKnown = true;
			}
			else if (yAxesLayout == YAxesLayout.Stacked && m_view.m_listYAxes != null && m_view.m_listYAxes.Count > 0)
			{
				// Stacked layout: one slot per Y axis, matching the bound that GetSegmentIndex
				// checks.
				jlmtw = new float[m_view.m_listYAxes.Count];
				jlmtx = new float[m_view.m_listYAxes.Count];
				graphAreasKnown = true;
			}
		}
		else
		{
			// Without an axis layout there are no per-area arrays, and graphAreasKnown stays
			// false, so the arrays are never indexed.
			jlmtw = null;
			jlmtx = null;
		}
		// No box list: the edge values stay at zero from the reset.
		if (m_view.m_listLegendBoxes == null)
		{
			return;
		}
		foreach (LegendBoxXY legendBox in m_view.m_listLegendBoxes)
		{
			// Height counts the border on both sides. For example, a measured height of 40 with a
			// border of 2 gives 44. Widths for the side positions are used without adding the
			// border.
			int boxHeight = legendBox.vigmd.djgrs + legendBox.m_iBorderWidth * 2;
			switch (legendBox.m_position)
			{
			// All three top positions share one maximum because they compete for the same strip
			// along the top edge.
			case LegendBoxPosition.TopLeft:
			case LegendBoxPosition.TopCenter:
			case LegendBoxPosition.TopRight:
				if (jlmts < (float)boxHeight)
				{
					jlmts = boxHeight;
				}
				break;
			case LegendBoxPosition.BottomLeft:
			case LegendBoxPosition.BottomCenter:
			case LegendBoxPosition.BottomRight:
				if (jlmtu < (float)boxHeight)
				{
					jlmtu = boxHeight;
				}
				break;
			// Side positions reserve width rather than height.
			case LegendBoxPosition.LeftCenter:
				if (jlmtv < (float)legendBox.vigmd.djgrr)
				{
					jlmtv = legendBox.vigmd.djgrr;
				}
				break;
			// The graph-margin variant counts toward the same left extent, but only when the area
			// layout is known.
			case LegendBoxPosition.GraphLeftMarginCenter:
				if (graphAreasKnown && jlmtv < (float)legendBox.vigmd.djgrr)
				{
					jlmtv = legendBox.vigmd.djgrr;
				}
				break;
			// The right-edge positions mirror the left ones, going into jlmtt.
			case LegendBoxPosition.RightCenter:
				if (jlmtt < (float)legendBox.vigmd.djgrr)
				{
					jlmtt = legendBox.vigmd.djgrr;
				}
				break;
			case LegendBoxPosition.GraphRightMarginCenter:
				if (graphAreasKnown && jlmtt < (float)legendBox.vigmd.djgrr)
				{
					jlmtt = legendBox.vigmd.djgrr;
				}
				break;
			// Graph-top boxes reserve height inside the area given by the box's segment index;
			// GetSegmentIndex falls back to slot 0 for an index out of range.
			case LegendBoxPosition.GraphTopLeft:
			case LegendBoxPosition.GraphTopCenter:
			case LegendBoxPosition.GraphTopRight:
				if (graphAreasKnown)
				{
					int segmentIndex = GetSegmentIndex(yAxesLayout, legendBox);
					if (jlmtw[segmentIndex] < (float)boxHeight)
					{
						jlmtw[segmentIndex] = boxHeight;
					}
				}
				break;
			// Graph-bottom boxes work the same way as graph-top boxes, but go into jlmtx.
			case LegendBoxPosition.GraphBottomLeft:
			case LegendBoxPosition.GraphBottomCenter:
			case LegendBoxPosition.GraphBottomRight:
				if (graphAreasKnown)
				{
					int segmentIndex = GetSegmentIndex(yAxesLayout, legendBox);
					if (jlmtx[segmentIndex] < (float)boxHeight)
					{
						jlmtx[segmentIndex] = boxHeight;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Maps a box to a slot in jlmtw/jlmtx. Layered always uses 0. Stacked uses the box's segment
	/// index when it is a valid Y axis index, and 0 otherwise. Segmented uses the box's segment
	/// index when it is a valid segment slot, and 0 otherwise.
	/// </summary>
	private int GetSegmentIndex(YAxesLayout layout, LegendBoxXY legendBox)
	{
		if (layout == YAxesLayout.Layered)
		{
			return 0;
		}
		if (layout == YAxesLayout.Stacked)
		{
			// The bound is the Y axis count, which ksajv used as the array length for Stacked, so
			// the returned index fits the arrays.
			if (0 <= legendBox.m_iSegmentIndex && legendBox.m_iSegmentIndex < m_view.m_listYAxes.Count)
			{
				return legendBox.m_iSegmentIndex;
			}
		}
		else if (layout == YAxesLayout.Segmented)
		{
			// Checked against the array length itself, which ksajv set to the segment count.
			if (0 <= legendBox.m_iSegmentIndex && legendBox.m_iSegmentIndex < jlmtw.Length)
			{
				return legendBox.m_iSegmentIndex;
			}
		}
		return 0;
	}

	/// <summary>
	/// Measures one box and writes its size and internal layout into a new vigmd record. Row height
	/// comes from the fonts, checkbox and padding. Intensity-scale items add their own title, scale
	/// and units metrics. CalculateItemLayout gives the column and row counts. The box size is then
	/// taken from the content (auto size) or from the stored user size, with the scroll bars set up
	/// to match. Returns false for a null or hidden box; ksajt ignores the result.
	/// </summary>
	private bool MeasureLegendBox(int index, LightningChart.fejoh measureText, double width, double height, int padding, float scale)
	{
		// Stored in fields so that the static layout call below gets the same truncated size.
		m_width = (int)width;
		m_height = (int)height;
		LegendBoxXY legendBoxXY = m_view.m_listLegendBoxes[index];
		if (legendBoxXY == null)
		{
			return false;
		}
		// A new record is made before the visibility check, so a hidden box also ends up with a
		// fresh vigmd that ksajv reads.
		legendBoxXY.vigmd = new nhvds(legendBoxXY, measureText, scale);
		// Hidden boxes stop here; their size fields are left as the fresh record holds them.
		if (!legendBoxXY.m_bVisible)
		{
			return false;
		}
		int titleHeight = 0;
		int unitsHeight = 0;
		int labelHeight = 0;
		float itemWidth = 0f;
		int itemHeight = 0;
		int titleLineCount = 0;
		PointInt titleLocation = default(PointInt);
		PointInt scaleLocation = default(PointInt);
		PointInt unitsLocation = default(PointInt);
		SharedFont valueFont = legendBoxXY.vigkv;
		SharedFont titleFont = legendBoxXY.vigmg;
		SharedFont unitsFont = legendBoxXY.vigkx;
		SharedFont labelFont = legendBoxXY.vigkw;
		// Line heights of the value and title fonts as returned by nhvdr.qhppp for the measuring
		// delegate.
		int valueTextHeight = nhvdr.qhppp(valueFont, measureText);
		int titleTextHeight = nhvdr.qhppp(titleFont, measureText);
		int rowHeight = valueTextHeight;
		// Any categorization other than the enum's zero value mixes header rows into the list, so
		// rows must also fit the title font. For example, value text 13 and title 16 give 16.
		if (legendBoxXY.m_enumCategorization != 0)
		{
			rowHeight = Math.Max(valueTextHeight, titleTextHeight);
		}
		// A row must hold the checkbox plus 4. For example, with a checkbox of 17, a row height of
		// 16 rises to 21.
		if (legendBoxXY.m_bShowCheckboxes)
		{
			rowHeight = Math.Max(rowHeight, legendBoxXY.vigkt + 4);
		}
		// Created on demand so that the copy below and the loops in CalculateItemLayout and
		// PlaceLegendBox never meet a null layer list.
		if (m_view.vigog == null)
		{
			m_view.vigog = new List<PersistentSeriesRenderingLayerBase>();
		}
		// Scale items are the intensity series assigned to this box, followed by every persistence
		// layer of the view; layers are not filtered by box index.
		List<IntensitySeriesBase> intensitySeries = new List<IntensitySeriesBase>(m_view.jeuay(index));
		List<object> scaleItems = new List<object>(intensitySeries.Count + m_view.vigog.Count);
		scaleItems.AddRange(intensitySeries);
		scaleItems.AddRange(m_view.vigog.ToArray());
		int layerCount = 0;
		// The colour scale is drawn only when the box has a visible scale object and at least one
		// scale item exists.
		bool showScale = legendBoxXY.m_legendBoxIntensityScale != null && legendBoxXY.m_legendBoxIntensityScale.m_bVisible && scaleItems.Count > 0;
		bool onlyIntensitySeries = true;
		// Stays true when every series shown in this box is an intensity series, including when
		// none is shown. ksakd then leaves out the icon width for vertical layouts.
		foreach (SeriesBaseXY series in m_view.jeuaz(index))
		{
			if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox)
			{
				onlyIntensitySeries = false;
				break;
			}
		}
		// Everything in this block works only on scale items; with none, titleHeight and the
		// locations stay at their defaults.
		if (scaleItems.Count > 0)
		{
			int titleWidth = 0;
			int unitsWidth = 0;
			int widestMinLabel = 0;
			int minLabelWidth = 0;
			int widestMaxLabel = 0;
			int minLabelHeight = 0;
			int lastLabelWidth = 0;
			// The scale border appears on both sides, hence times two.
			int scaleBorder = legendBoxXY.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;
			bool anyLabels = false;
			foreach (object item in scaleItems)
			{
				string unitsText = "";
				ValueRangePalette palette = null;
				BorderedFilledTitle title = null;
				// Intensity series hidden from the legend add nothing.
				if (item is IntensitySeriesBase)
				{
					IntensitySeriesBase intensity = item as IntensitySeriesBase;
					if (!intensity.m_bShowInLegendBox)
					{
						continue;
					}
					palette = intensity.m_palette;
					title = intensity.m_title;
					unitsText = intensity.m_strUnitsText;
				}
				else
				{
					if (!(item is PersistentSeriesRenderingIntensityLayer))
					{
						continue;
					}
					// Every intensity layer is counted, even one whose text is hidden;
					// CalculateItemLayout uses a nonzero count to add one "Persistence layers"
					// header row.
					layerCount++;
					PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
					if (!intensityLayer.m_bShowTextInLegendBox)
					{
						continue;
					}
					palette = intensityLayer.m_palette;
					title = intensityLayer.m_titleItem.vigvu;
					unitsText = intensityLayer.m_strUnitsText;
				}
				// ksaka raises the shared running maxima passed by ref, so after the loop they
				// describe the largest title, units and labels over all items. anyLabels is set if
				// any palette has a label to draw.
				if (showScale)
				{
					ksaka(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, onlyIntensitySeries, legendBoxXY.m_layout, 4, valueFont, unitsFont, labelFont, scaleBorder, item, palette, title, unitsText, measureText, ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight, ref widestMinLabel, ref labelHeight, ref minLabelWidth, ref widestMaxLabel, ref minLabelHeight, ref lastLabelWidth, ref itemWidth, ref itemHeight, ref titleLineCount);
					anyLabels |= ksakf(palette);
				}
				else
				{
					// Without a scale only the title line count is kept. For example, a title
					// "A\nB" gives 2 lines.
					string[] titleLines = title.m_strTitleText.Split(new char[1]
					{
						'\n'
					});
					if (titleLineCount < titleLines.Length)
					{
						titleLineCount = titleLines.Length;
					}
				}
			}
			if (showScale)
			{
				// Item positions are worked out once, from the maxima over all items, so every
				// item uses the same title, scale and units offsets.
				ksakb(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, titleWidth, titleHeight, unitsWidth, unitsHeight, widestMinLabel, labelHeight, minLabelWidth, widestMaxLabel, minLabelHeight, lastLabelWidth, (int)itemWidth, itemHeight, anyLabels, unitsFont, scaleBorder, measureText, ref titleLocation, ref scaleLocation, ref unitsLocation);
			}
			else if (legendBoxXY.m_bShowCheckboxes)
			{
				// With checkboxes but no scale, the title sits 8 past the checkbox and is centred
				// vertically. For example, a row of 21 and text of 13 give 21/2 - 13/2 = 10 - 6 =
				// 4 in integer division.
				titleLocation = new PointInt(legendBoxXY.vigkt + 8, rowHeight / 2 - valueTextHeight / 2);
			}
		}
		// The caller's padding matters only here: rows are at least 5 plus twice the padding, so a
		// padding of 4 gives 13.
		rowHeight = Math.Max(rowHeight, 5 + padding * 2);
		// Scale items can make rows taller than text would; itemHeight comes from ksaka.
		rowHeight = Math.Max(rowHeight, itemHeight);
		int columns = 1;
		int rows = 1;
		int columnWidth = 1;
		// The widest scale item is passed as the minimum column width. Columns, rows and column
		// width start at 1 and are refined by ref.
		CalculateItemLayout(legendBoxXY, m_view, m_width, m_height, m_view.jeuaz(index), measureText, (int)itemWidth, valueFont, titleFont, rowHeight, scaleItems, layerCount, index, ref columns, ref rows, ref columnWidth);
		// From here on, padding means the box's inner margin, the border plus 5, not the caller's
		// value.
		padding = legendBoxXY.m_iBorderWidth + 5;
		// Starting a drag turns the box into a manually positioned one through wdlfn.
		if (legendBoxXY.vighm == UserInteractiveObject.InteractionState.Drag)
		{
			legendBoxXY.wdlfn(LegendBoxPosition.Manual);
		}
		else if (legendBoxXY.m_bAllowMouseResize && legendBoxXY.vighm == UserInteractiveObject.InteractionState.Resize && legendBoxXY.m_bAutoSize)
		{
			// The first resize of an auto-sized box turns auto size off and calls tahho. The span
			// layouts fall back to their fixed forms so that the content no longer re-flows to fit
			// the chart.
			legendBoxXY.m_bAutoSize = false;
			legendBoxXY.tahho();
			if (legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				legendBoxXY.m_layout = LegendBoxLayout.Horizontal;
			}
			else if (legendBoxXY.m_layout == LegendBoxLayout.VerticalColumnSpan)
			{
				legendBoxXY.m_layout = LegendBoxLayout.Vertical;
			}
		}
		int boxHeight;
		int boxWidth;
		// Auto size fits the content exactly. For example, 3 rows of 21 with a border of 1
		// (padding 6) give 63 + 12 = 75. Both flags are set so that, if auto size is later turned
		// off, the last size is kept rather than recomputed.
		if (legendBoxXY.m_bAutoSize)
		{
			boxHeight = rows * rowHeight + 2 * padding;
			boxWidth = columns * columnWidth + 2 * padding;
			legendBoxXY.vigko = true;
			legendBoxXY.vigkn = true;
		}
		else
		{
			// Manual size: each dimension uses the stored m_iHeight or m_iWidth once its flag is
			// set. Otherwise it is computed from the content once and the flag is set.
			int currentHeight;
			if (legendBoxXY.vigko)
			{
				currentHeight = legendBoxXY.m_iHeight;
			}
			else
			{
				boxHeight = rows * rowHeight + 2 * padding;
				currentHeight = boxHeight;
				legendBoxXY.vigko = true;
			}
			int currentWidth;
			if (legendBoxXY.vigkn)
			{
				currentWidth = legendBoxXY.m_iWidth;
			}
			else
			{
				boxWidth = columns * columnWidth + 2 * padding;
				currentWidth = boxWidth;
				legendBoxXY.vigkn = true;
			}
			// Full content size, used only to decide whether scrolling is needed.
			int contentHeight = rows * rowHeight + 2 * padding;
			int contentWidth = columns * columnWidth + 2 * padding;
			int horizontalBarHeight;
			int verticalBarWidth;
			// A scroll bar's thickness includes its border on both sides; bars that are not shown
			// take no room.
			switch (legendBoxXY.m_scrollBarVisibility)
			{
			case LegendBoxBase.LegendBoxScrollBarVisibility.Both:
				horizontalBarHeight = (int)(legendBoxXY.m_horizontalScrollBar.m_size.m_dHeight + 2.0 * (double)legendBoxXY.m_horizontalScrollBar.m_border.m_dWidth);
				verticalBarWidth = (int)(legendBoxXY.m_verticalScrollBar.m_size.m_dWidth + 2.0 * (double)legendBoxXY.m_verticalScrollBar.m_border.m_dWidth);
				break;
			case LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
				horizontalBarHeight = (int)(legendBoxXY.m_horizontalScrollBar.m_size.m_dHeight + 2.0 * (double)legendBoxXY.m_horizontalScrollBar.m_border.m_dWidth);
				verticalBarWidth = 0;
				break;
			case LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
				horizontalBarHeight = 0;
				verticalBarWidth = (int)(legendBoxXY.m_verticalScrollBar.m_size.m_dWidth + 2.0 * (double)legendBoxXY.m_verticalScrollBar.m_border.m_dWidth);
				break;
			default:
				horizontalBarHeight = 0;
				verticalBarWidth = 0;
				break;
			}
			// Scrolling is needed when the content height inside the border exceeds the visible
			// height inside the border less the horizontal bar. For example, content 200, border
			// 1, box 120 and bar 16: 198 > 102, so Maximum becomes 197 and LargeChange 102.
			if (contentHeight - 2 * legendBoxXY.m_iBorderWidth > currentHeight - (2 * legendBoxXY.m_iBorderWidth + horizontalBarHeight))
			{
				legendBoxXY.m_verticalScrollBar.m_dMaximum = (ulong)(contentHeight - 2 * legendBoxXY.m_iBorderWidth - 1L);
				legendBoxXY.m_verticalScrollBar.m_dLargeChange = (ulong)(long)(currentHeight - (2 * legendBoxXY.m_iBorderWidth + horizontalBarHeight));
			}
			else
			{
				// When everything fits, scrolling resets to the top, and LargeChange is one more
				// than Maximum, so a page covers the whole range.
				legendBoxXY.m_verticalScrollBar.m_dValue = 0.0;
				legendBoxXY.m_verticalScrollBar.m_dLargeChange = legendBoxXY.m_verticalScrollBar.m_dMaximum + 1.0;
			}
			// The horizontal bar follows the same rule, using widths and the vertical bar's
			// thickness.
			if (contentWidth - 2 * legendBoxXY.m_iBorderWidth > currentWidth - (2 * legendBoxXY.m_iBorderWidth + verticalBarWidth))
			{
				legendBoxXY.m_horizontalScrollBar.m_dMaximum = (ulong)(contentWidth - 2 * legendBoxXY.m_iBorderWidth - 1L);
				legendBoxXY.m_horizontalScrollBar.m_dLargeChange = (ulong)(long)(currentWidth - (2 * legendBoxXY.m_iBorderWidth + verticalBarWidth));
			}
			else
			{
				legendBoxXY.m_horizontalScrollBar.m_dValue = 0.0;
				legendBoxXY.m_horizontalScrollBar.m_dLargeChange = legendBoxXY.m_horizontalScrollBar.m_dMaximum + 1.0;
			}
			boxHeight = currentHeight;
			boxWidth = currentWidth;
		}
		// The minimum sizes apply to both branches, and the clamped values are what get stored
		// back, so a manual size below the minimum is raised for good.
		if (boxWidth < LegendBoxBase.MinWidth)
		{
			boxWidth = LegendBoxBase.MinWidth;
		}
		if (boxHeight < LegendBoxBase.MinHeight)
		{
			boxHeight = LegendBoxBase.MinHeight;
		}
		// These vigmd fields carry the size and grid to drawing, to placement and to ksajv.
		legendBoxXY.m_iHeight = boxHeight;
		legendBoxXY.m_iWidth = boxWidth;
		legendBoxXY.vigmd.djgrr = boxWidth;
		legendBoxXY.vigmd.djgrs = boxHeight;
		legendBoxXY.vigmd.djgrw = columns;
		legendBoxXY.vigmd.djgru = rows;
		legendBoxXY.vigmd.djgrv = rowHeight;
		legendBoxXY.vigmd.djgrx = columnWidth;
		legendBoxXY.vigmd.djgry = valueTextHeight;
		legendBoxXY.vigmd.djgrz = titleLineCount;
		legendBoxXY.vigmd.djgsb = titleHeight;
		legendBoxXY.vigmd.djgsp = scaleLocation;
		legendBoxXY.vigmd.djgso = titleLocation;
		legendBoxXY.vigmd.djgsq = unitsLocation;
		return true;
	}

	/// <summary>
	/// Picks the top-left pixel position of one measured box and writes it, the series lists and
	/// the fonts into vigmd. A change in chart size re-anchors a box that is not positioned by the
	/// user. During a drag it follows the pointer. Otherwise the automatic position is recomputed
	/// through ksakc. It also records the box's position as axis values in vigie and calls pckfr on
	/// the view when the box size changed.
	/// </summary>
	private void PlaceLegendBox(int index, LightningChart.fejoh measureText, double width, double height, int padding)
	{
		m_width = (int)width;
		m_height = (int)height;
		LegendBoxXY legendBoxXY = m_view.m_listLegendBoxes[index];
		if (legendBoxXY != null && legendBoxXY.m_bVisible)
		{
			// Built again here from the same sources as during measuring so that drawing gets both
			// the series and the scale items through vigmd.
			IList<SeriesBaseXY> series = m_view.jeuaz(index);
			SharedFont valueFont = legendBoxXY.vigkv;
			SharedFont titleFont = legendBoxXY.vigmg;
			if (m_view.vigog == null)
			{
				m_view.vigog = new List<PersistentSeriesRenderingLayerBase>();
			}
			List<IntensitySeriesBase> intensitySeries = new List<IntensitySeriesBase>(m_view.jeuay(index));
			List<object> scaleItems = new List<object>(intensitySeries.Count + m_view.vigog.Count);
			scaleItems.AddRange(intensitySeries);
			scaleItems.AddRange(m_view.vigog.ToArray());
			int x = 0;
			int y = 0;
			// The fields are updated inside this branch, so later boxes in the same ksajt pass
			// compare equal and skip it.
			if (m_previousHeight != height || m_previousWidth != width)
			{
				// A box with vigif set keeps its stored position, vigkk and vigkj, even when the
				// chart size changes.
				if (legendBoxXY.vigif)
				{
					x = legendBoxXY.vigkk;
					y = legendBoxXY.vigkj;
				}
				else
				{
					// Automatic positions use no offset and no margin. For the Graph positions
					// ksakc leaves x and y at 0 when given a ViewXY such as m_view.
					PointInt position = ksakc(legendBoxXY.m_position, m_view, 0, 0, 0, legendBoxXY.m_shadow, legendBoxXY.vigmd.djgrr, legendBoxXY.vigmd.djgrs, m_width, m_height);
					x = position.X;
					y = position.Y;
					LightningChart chart = m_view.viggx as LightningChart;
					if (chart != null && chart.m_title != null && chart.m_title.m_bVisible)
					{
						// A visible chart title whose alignment has an underlying value from 0 to
						// 4 pushes top-edge boxes down by vigwa. Values from 7 to 11 lift
						// bottom-edge boxes by the same amount.
						if ((legendBoxXY.m_position == LegendBoxPosition.TopLeft || legendBoxXY.m_position == LegendBoxPosition.TopCenter || legendBoxXY.m_position == LegendBoxPosition.TopRight) && 0 <= (int)chart.m_title.m_enumAlign && (int)chart.m_title.m_enumAlign <= 4)
						{
							y += (int)chart.m_title.vigwa;
						}
						else if ((legendBoxXY.m_position == LegendBoxPosition.BottomLeft || legendBoxXY.m_position == LegendBoxPosition.BottomCenter || legendBoxXY.m_position == LegendBoxPosition.BottomRight) && 7 <= (int)chart.m_title.m_enumAlign && (int)chart.m_title.m_enumAlign <= 11)
						{
							y -= (int)chart.m_title.vigwa;
						}
					}
				}
				m_previousHeight = height;
				m_previousWidth = width;
			}
			else if (legendBoxXY.vigif)
			{
				// While dragging, the position is the sum of the vight/vighu pair and the
				// vighv/vighw pair.
				if (legendBoxXY.vighm == UserInteractiveObject.InteractionState.Drag)
				{
					PointInt dragPosition = new PointInt(legendBoxXY.vight + legendBoxXY.vighv, legendBoxXY.vighu + legendBoxXY.vighw);
					// Records vigkc as fractions of the area left of the right margin and above
					// the bottom margin. For example, X 375 with width 800 and right margin 50
					// gives 0.5.
					legendBoxXY.vighx = (float)legendBoxXY.vigkc.X / (m_width - m_view.m_iMarginRight);
					legendBoxXY.vigib = (float)legendBoxXY.vigkc.Y / (m_height - m_view.m_iMarginBottom);
					// Flags whether vigkc is at or left of the left margin, at or right of the
					// right margin's edge, and within the band between the top and bottom margins.
					legendBoxXY.vighy = (legendBoxXY.vigkc.X <= m_view.m_iMarginLeft);
					legendBoxXY.vighz = ((double)m_width - (double)m_view.m_iMarginRight <= (double)legendBoxXY.vigkc.X);
					legendBoxXY.vigia = ((double)m_view.m_iMarginTop <= (double)legendBoxXY.vigkc.Y && (double)legendBoxXY.vigkc.Y <= (double)m_height - (double)m_view.m_iMarginBottom);
					x = dragPosition.X;
					y = dragPosition.Y;
				}
				else
				{
					x = legendBoxXY.vigkk;
					y = legendBoxXY.vigkj;
				}
				// The user position also becomes the box offset.
				legendBoxXY.m_offset.m_iX = x;
				legendBoxXY.m_offset.m_iY = y;
			}
			else
			{
				// Same automatic placement as in the size-changed branch, but ksakc gets the box's
				// own viggx cast to ViewBase instead of m_view.
				PointInt position = ksakc(legendBoxXY.m_position, legendBoxXY.viggx as ViewBase, 0, 0, 0, legendBoxXY.m_shadow, legendBoxXY.vigmd.djgrr, legendBoxXY.vigmd.djgrs, m_width, m_height);
				x = position.X;
				y = position.Y;
				LightningChart chart = m_view.viggx as LightningChart;
				if (chart != null && chart.m_title != null && chart.m_title.m_bVisible)
				{
					if ((legendBoxXY.m_position == LegendBoxPosition.TopLeft || legendBoxXY.m_position == LegendBoxPosition.TopCenter || legendBoxXY.m_position == LegendBoxPosition.TopRight) && 0 <= (int)chart.m_title.m_enumAlign && (int)chart.m_title.m_enumAlign <= 4)
					{
						y += (int)chart.m_title.vigwa;
					}
					else if ((legendBoxXY.m_position == LegendBoxPosition.BottomLeft || legendBoxXY.m_position == LegendBoxPosition.BottomCenter || legendBoxXY.m_position == LegendBoxPosition.BottomRight) && 7 <= (int)chart.m_title.m_enumAlign && (int)chart.m_title.m_enumAlign <= 11)
					{
						y -= (int)chart.m_title.vigwa;
					}
				}
			}
			// Stored so that the next pass and the vigif branches start from this position.
			legendBoxXY.vigkk = x;
			legendBoxXY.vigkj = y;
			// pckfr runs only when the measured size differs from the size recorded at the last
			// placement, then the new size is recorded.
			if (legendBoxXY.vigmd.djgrr != legendBoxXY.vigkl || legendBoxXY.vigmd.djgrs != legendBoxXY.vigkm)
			{
				m_view.pckfr();
				legendBoxXY.vigkl = legendBoxXY.vigmd.djgrr;
				legendBoxXY.vigkm = legendBoxXY.vigmd.djgrs;
			}
			// A box without its own axes uses the first X and Y axis of the view.
			AxisX axisX = legendBoxXY.vigig;
			AxisY axisY = legendBoxXY.vigih;
			if (axisX == null)
			{
				axisX = ((m_view.m_listXAxes == null) ? null : m_view.m_listXAxes[0]);
			}
			if (axisY == null)
			{
				axisY = ((m_view.m_listYAxes == null) ? null : m_view.m_listYAxes[0]);
			}
			double xValue;
			double yValue;
			// The pixel position goes through svjmc and yfajq of those axes, and the two resulting
			// values are stored together in vigie.
			axisX.svjmc(x, out xValue, false);
			axisY.yfajq(y, out yValue);
			legendBoxXY.vigie = new PointDouble2D(xValue, yValue);
			// padding here is the caller's value, not the border-based padding used while
			// measuring.
			legendBoxXY.vigmd.djgrp = x;
			legendBoxXY.vigmd.djgrq = y;
			legendBoxXY.vigmd.djgrt = padding;
			legendBoxXY.vigmd.djgst = series;
			legendBoxXY.vigmd.djgsu = scaleItems;
			legendBoxXY.vigmd.djgsk = titleFont;
			legendBoxXY.vigmd.djgsl = valueFont;
		}
	}

	/// <summary>
	/// Works out how many columns and rows a box needs and how wide a column is. Horizontal layouts
	/// give each entry one column, and the row span variant wraps columns into more rows when they
	/// exceed the width. Vertical layouts give each entry one row, and the column span variant
	/// wraps rows into more columns when they exceed the height. Entries are series titles,
	/// intensity layers and category headers, by series type or by Y axis.
	/// </summary>
	private static void CalculateItemLayout(LegendBoxXY legendBox, ViewXY view, int width, int height, IList<SeriesBaseXY> series, LightningChart.fejoh measureText, int minColumnWidth, SharedFont valueFont, SharedFont titleFont, int rowHeight, List<object> scaleItems, int layerCount, int legendBoxIndex, ref int columns, ref int rows, ref int columnWidth)
	{
		// Starts at the float value of int.MinValue so that any measured width replaces it. If
		// nothing is measured, the Math.Max calls with a columnWidth of 1 discard it.
		float itemWidth = -2.1474836E+09f;
		// Starts at int.MinValue for the same reason; the vigmd.djgsj floor below raises it before
		// use.
		int axisTitleWidth = int.MinValue;
		string seriesTitle = "";
		SharedFont labelFont = legendBox.vigkw;
		// The same test as in MeasureLegendBox, passed on to ksakd for intensity entries.
		bool onlyIntensitySeries = true;
		foreach (SeriesBaseXY item in series)
		{
			if (!(item is IntensitySeriesBase) && item.m_bShowInLegendBox)
			{
				onlyIntensitySeries = false;
				break;
			}
		}
		int itemCount = 0;
		// Series-type categorization adds one header per series family that has at least one
		// member shown in this box; each break stops after the first match. pckfl measures the
		// header into the family's own vigmd field and increments itemCount through ref.
		if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
		{
			if (view.m_listFreeformPointLineSeries != null)
			{
				foreach (FreeformPointLineSeries freeformSeries in view.m_listFreeformPointLineSeries)
				{
					if (freeformSeries.m_bShowInLegendBox && freeformSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						// Header texts match the constants of this class.
						ViewBase.pckfl(measureText, "Freeform lines", legendBox.vigmd, ref legendBox.vigmd.djgsv, ref itemCount);
						break;
					}
				}
			}
			foreach (PointLineSeries pointLineSeries in view.m_listPointLineSeries)
			{
				if (pointLineSeries.m_bShowInLegendBox && pointLineSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					ViewBase.pckfl(measureText, "Point lines", legendBox.vigmd, ref legendBox.vigmd.djgsw, ref itemCount);
					break;
				}
			}
			if (view.m_listSampleDataSeries != null)
			{
				foreach (SampleDataSeries sampleDataSeries in view.m_listSampleDataSeries)
				{
					if (sampleDataSeries.m_bShowInLegendBox && sampleDataSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Sample data", legendBox.vigmd, ref legendBox.vigmd.djgsx, ref itemCount);
						break;
					}
				}
			}
			if (view.m_listSampleDataBlockSeries != null)
			{
				foreach (SampleDataBlockSeries sampleDataBlockSeries in view.m_listSampleDataBlockSeries)
				{
					if (sampleDataBlockSeries.m_bShowInLegendBox && sampleDataBlockSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Sample data block", legendBox.vigmd, ref legendBox.vigmd.djgsy, ref itemCount);
						break;
					}
				}
			}
			foreach (ConstantLine constantLine in view.m_listConstantLineSeries)
			{
				if (constantLine.m_bShowInLegendBox && constantLine.m_iLegendBoxIndex == legendBoxIndex)
				{
					ViewBase.pckfl(measureText, "Constant lines", legendBox.vigmd, ref legendBox.vigmd.djgsz, ref itemCount);
					break;
				}
			}
			if (view.m_listBarSeries != null)
			{
				foreach (BarSeries barSeries in view.m_listBarSeries)
				{
					if (barSeries.m_bShowInLegendBox && barSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Bars", legendBox.vigmd, ref legendBox.vigmd.djgta, ref itemCount);
						break;
					}
				}
			}
			if (view.m_listBands != null)
			{
				foreach (Band band in view.m_listBands)
				{
					if (band.m_bShowInLegendBox && band.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Bands", legendBox.vigmd, ref legendBox.vigmd.djgtb, ref itemCount);
						break;
					}
				}
			}
			foreach (AreaSeries areaSeries in view.m_listAreaSeries)
			{
				if (areaSeries.m_bShowInLegendBox && areaSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					ViewBase.pckfl(measureText, "Areas", legendBox.vigmd, ref legendBox.vigmd.djgtc, ref itemCount);
					break;
				}
			}
			foreach (HighLowSeries highLowSeries in view.m_listHighLowSeries)
			{
				if (highLowSeries.m_bShowInLegendBox && highLowSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					ViewBase.pckfl(measureText, "High/Low's", legendBox.vigmd, ref legendBox.vigmd.djgtd, ref itemCount);
					break;
				}
			}
			if (view.m_listIntensityGridSeries != null)
			{
				foreach (IntensityGridSeries gridSeries in view.m_listIntensityGridSeries)
				{
					if (gridSeries.m_bShowInLegendBox && gridSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Intensity grids", legendBox.vigmd, ref legendBox.vigmd.djgte, ref itemCount);
						break;
					}
				}
			}
			foreach (IntensityMeshSeries meshSeries in view.m_listIntensityMeshSeries)
			{
				if (meshSeries.m_bShowInLegendBox && meshSeries.m_iLegendBoxIndex == legendBoxIndex)
				{
					ViewBase.pckfl(measureText, "Intensity meshes", legendBox.vigmd, ref legendBox.vigmd.djgtf, ref itemCount);
					break;
				}
			}
			if (view.m_listPolygonSeries != null)
			{
				foreach (PolygonSeries polygonSeries in view.m_listPolygonSeries)
				{
					if (polygonSeries.m_bShowInLegendBox && polygonSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Polygons", legendBox.vigmd, ref legendBox.vigmd.djgtg, ref itemCount);
						break;
					}
				}
			}
			if (view.m_listStockStickSeries != null)
			{
				foreach (StockSeries stockSeries in view.m_listStockStickSeries)
				{
					if (stockSeries.m_bShowInLegendBox && stockSeries.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Stock", legendBox.vigmd, ref legendBox.vigmd.djgth, ref itemCount);
						break;
					}
				}
			}
			if (view.m_listLineCollections != null)
			{
				foreach (LineCollection lineCollection in view.m_listLineCollections)
				{
					if (lineCollection.m_bShowInLegendBox && lineCollection.m_iLegendBoxIndex == legendBoxIndex)
					{
						ViewBase.pckfl(measureText, "Line Collection", legendBox.vigmd, ref legendBox.vigmd.djgtk, ref itemCount);
						break;
					}
				}
			}
			// The layer header is added when any intensity layer shows text, whatever its box
			// index.
			foreach (PersistentSeriesRenderingLayerBase layer in view.vigog)
			{
				if (layer is PersistentSeriesRenderingIntensityLayer && (layer as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
				{
					ViewBase.pckfl(measureText, "Persistence layers", legendBox.vigmd, ref legendBox.vigmd.djgti, ref itemCount);
					break;
				}
			}
		}
		// Horizontal layouts: every entry is a column, so the widest entry sets the column width.
		if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
		{
			foreach (SeriesBaseXY seriesItem in series)
			{
				// An entry counts only when ybndz reports true and the series is assigned to this
				// box; ybndz also supplies the title text.
				if (seriesItem.ybndz(out seriesTitle) && seriesItem.m_iLegendBoxIndex == legendBoxIndex)
				{
					itemCount++;
					RectangleRD textBounds = measureText(seriesTitle, valueFont);
					// Intensity series are sized by ksakd, which raises itemWidth directly, so the
					// generic width below is skipped.
					if (seriesItem is IntensitySeriesBase)
					{
						IntensitySeriesBase intensity = seriesItem as IntensitySeriesBase;
						ksakd(legendBox, legendBox.m_legendBoxIntensityScale, onlyIntensitySeries, 4, measureText, ref itemWidth, intensity, intensity.m_palette, intensity.m_strUnitsText, ref textBounds);
						continue;
					}
					// Width is 4, plus checkbox and 4, plus icon and 4, plus text and 4. For
					// example, checkbox 17, no icons and text 60.4 give 4 + 21 + 64 = 89.
					int entryWidth = 4;
					if (legendBox.m_bShowCheckboxes)
					{
						entryWidth += legendBox.vigkt + 4;
					}
					if (legendBox.m_bShowIcons)
					{
						entryWidth += legendBox.vigke + 4;
					}
					entryWidth += (int)(textBounds.Width + 4f);
					if (itemWidth < (float)entryWidth)
					{
						itemWidth = entryWidth;
					}
				}
			}
			// Every intensity layer that shows text adds a column, whatever box it belongs to.
			foreach (PersistentSeriesRenderingLayerBase layer in view.vigog)
			{
				if (layer is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
					if (intensityLayer.m_bShowTextInLegendBox)
					{
						itemCount++;
						RectangleRD titleBounds = measureText(intensityLayer.m_titleItem.m_strTitleText, valueFont);
						int scaleSize = 0;
						int entryWidth = 4;
						int widestLabel = 0;
						int minLabelWidth = 0;
						int maxLabelWidth = 0;
						ksake(measureText, layer, intensityLayer.m_palette, labelFont, ref minLabelWidth, ref maxLabelWidth, ref widestLabel);
						// Horizontal entries measure the scale along m_iScaleSizeDim1.
						scaleSize = legendBox.m_legendBoxIntensityScale.m_iScaleSizeDim1;
						if (legendBox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							// With the title on top, a checkbox replaces the base 4 with its size
							// plus 4. The entry is then the wider of the title or the scale plus
							// its widest label, plus 4.
							if (legendBox.m_bShowCheckboxes)
							{
								entryWidth = legendBox.vigkt + 4;
							}
							if (titleBounds.Width < (float)(scaleSize + widestLabel))
							{
								entryWidth += scaleSize + widestLabel + 4;
							}
							else
							{
								entryWidth += (int)titleBounds.Width + 4;
							}
						}
						else
						{
							// With the title at the side, the entry holds the title height, half
							// the min label, the scale, half the max label and 4. For example, 4 +
							// 16 + 10 + 80 + 12 + 4 = 126, before any checkbox.
							if (legendBox.m_bShowCheckboxes)
							{
								entryWidth += legendBox.vigkt;
							}
							entryWidth += (int)titleBounds.Height + minLabelWidth / 2 + scaleSize + maxLabelWidth / 2 + 4;
						}
						if (itemWidth < (float)entryWidth)
						{
							itemWidth = entryWidth;
						}
					}
				}
			}
			// Y-axes categorization counts one header per axis that has a series shown in this
			// box, and widens the header column to the widest axis title.
			if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes && view.m_listYAxes != null && view.m_listYAxes.Count != 0)
			{
				int axisIndex = -1;
				if (view.m_listYAxes != null)
				{
					// Families are checked in a fixed order, and found stops at the first match,
					// so an axis counts once even when several families use it.
					foreach (AxisY axisY in view.m_listYAxes)
					{
						axisIndex++;
						bool found = false;
						if (view.m_listPointLineSeries != null)
						{
							for (int i = 0; i < view.m_listPointLineSeries.Count; i++)
							{
								if (view.m_listPointLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listPointLineSeries[i].ShowInLegendBox && view.m_listPointLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listFreeformPointLineSeries != null)
						{
							for (int i = 0; i < view.m_listFreeformPointLineSeries.Count; i++)
							{
								if (view.m_listFreeformPointLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listFreeformPointLineSeries[i].ShowInLegendBox && view.m_listFreeformPointLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listSampleDataSeries != null)
						{
							for (int i = 0; i < view.m_listSampleDataSeries.Count; i++)
							{
								if (view.m_listSampleDataSeries[i].AssignYAxisIndex == axisIndex && view.m_listSampleDataSeries[i].ShowInLegendBox && view.m_listSampleDataSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listSampleDataBlockSeries != null)
						{
							for (int i = 0; i < view.m_listSampleDataBlockSeries.Count; i++)
							{
								if (view.m_listSampleDataBlockSeries[i].AssignYAxisIndex == axisIndex && view.m_listSampleDataBlockSeries[i].ShowInLegendBox && view.m_listSampleDataBlockSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listConstantLineSeries != null)
						{
							for (int i = 0; i < view.m_listConstantLineSeries.Count; i++)
							{
								if (view.m_listConstantLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listConstantLineSeries[i].ShowInLegendBox && view.m_listConstantLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listBands != null)
						{
							for (int i = 0; i < view.m_listBands.Count; i++)
							{
								if (view.m_listBands[i].AssignYAxisIndex == axisIndex && view.m_listBands[i].ShowInLegendBox && view.m_listBands[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listBarSeries != null)
						{
							for (int i = 0; i < view.m_listBarSeries.Count; i++)
							{
								if (view.m_listBarSeries[i].AssignYAxisIndex == axisIndex && view.m_listBarSeries[i].ShowInLegendBox && view.m_listBarSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listAreaSeries != null)
						{
							for (int i = 0; i < view.m_listAreaSeries.Count; i++)
							{
								if (view.m_listAreaSeries[i].AssignYAxisIndex == axisIndex && view.m_listAreaSeries[i].ShowInLegendBox && view.m_listAreaSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listHighLowSeries != null)
						{
							for (int i = 0; i < view.m_listHighLowSeries.Count; i++)
							{
								if (view.m_listHighLowSeries[i].AssignYAxisIndex == axisIndex && view.m_listHighLowSeries[i].ShowInLegendBox && view.m_listHighLowSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listIntensityGridSeries != null)
						{
							for (int i = 0; i < view.m_listIntensityGridSeries.Count; i++)
							{
								if (view.m_listIntensityGridSeries[i].AssignYAxisIndex == axisIndex && view.m_listIntensityGridSeries[i].ShowInLegendBox && view.m_listIntensityGridSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listIntensityMeshSeries != null)
						{
							for (int i = 0; i < view.m_listIntensityMeshSeries.Count; i++)
							{
								if (view.m_listIntensityMeshSeries[i].AssignYAxisIndex == axisIndex && view.m_listIntensityMeshSeries[i].ShowInLegendBox && view.m_listIntensityMeshSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listPolygonSeries != null)
						{
							for (int i = 0; i < view.m_listPolygonSeries.Count; i++)
							{
								if (view.m_listPolygonSeries[i].AssignYAxisIndex == axisIndex && view.m_listPolygonSeries[i].ShowInLegendBox && view.m_listPolygonSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listLineCollections != null)
						{
							for (int i = 0; i < view.m_listLineCollections.Count; i++)
							{
								if (view.m_listLineCollections[i].AssignYAxisIndex == axisIndex && view.m_listLineCollections[i].ShowInLegendBox && view.m_listLineCollections[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listStockStickSeries != null)
						{
							for (int i = 0; i < view.m_listStockStickSeries.Count; i++)
							{
								if (view.m_listStockStickSeries[i].AssignYAxisIndex == axisIndex && view.m_listStockStickSeries[i].ShowInLegendBox && view.m_listStockStickSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									itemCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
					}
				}
			}
			// vigmd.djgsj is a floor for the header width.
			if (axisTitleWidth < legendBox.vigmd.djgsj)
			{
				axisTitleWidth = legendBox.vigmd.djgsj;
			}
			// The column fits the widest entry, the widest axis title and the widest scale item
			// from MeasureLegendBox.
			columnWidth = Math.Max(columnWidth, (int)itemWidth);
			columnWidth = Math.Max(columnWidth, axisTitleWidth);
			columnWidth = Math.Max(columnWidth, minColumnWidth);
			// Unwrapped, all entries sit on one row.
			columns = itemCount;
			rows = 1;
			// Row span wraps only when the single row exceeds the available width; plain
			// Horizontal keeps one row and scrolls.
			if (columnWidth * itemCount > width && legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				// For example, column 100, 7 entries and width 300: rows = ceil(700/300) = 3,
				// capped at the entry count.
				rows = (int)Math.Ceiling((float)columnWidth * (float)itemCount / (float)width);
				if (rows > itemCount)
				{
					rows = itemCount;
				}
				columns = (int)Math.Floor((float)itemCount / (float)rows);
				// Continuing the example, columns = floor(7/3) = 2 and 2 * 3 < 7, so rows grows to
				// 4, giving a grid of 8 cells for 7 entries.
				while (columns > 0 && columns * rows < itemCount)
				{
					rows++;
				}
			}
		}
		else
		{
			// Vertical layouts: every entry is a row, so heights add up and the widest entry sets
			// the single column's width.
			int seriesHeight = 0;
			foreach (SeriesBaseXY seriesItem in series)
			{
				// The same entry filter as in the horizontal branch; each entry adds one row of
				// height.
				if (seriesItem.ybndz(out seriesTitle) && seriesItem.m_iLegendBoxIndex == legendBoxIndex)
				{
					RectangleRD textBounds = measureText(seriesTitle, valueFont);
					seriesHeight += rowHeight;
					if (seriesItem is IntensitySeriesBase)
					{
						IntensitySeriesBase intensity = seriesItem as IntensitySeriesBase;
						ksakd(legendBox, legendBox.m_legendBoxIntensityScale, onlyIntensitySeries, 4, measureText, ref itemWidth, intensity, intensity.m_palette, intensity.m_strUnitsText, ref textBounds);
						continue;
					}
					// Width is 4, plus text, plus 4 when categorized, plus checkbox and 4, plus
					// icon and 4.
					int entryWidth = 4;
					entryWidth += (int)textBounds.Width;
					if (legendBox.m_enumCategorization != 0)
					{
						entryWidth += 4;
					}
					if (legendBox.m_bShowCheckboxes)
					{
						entryWidth += legendBox.vigkt + 4;
					}
					if (legendBox.m_bShowIcons)
					{
						entryWidth += legendBox.vigke + 4;
					}
					if (itemWidth < (float)entryWidth)
					{
						itemWidth = entryWidth;
					}
				}
			}
			// Vertical layer entries are measured here directly with the layer's format, not
			// through ksake and ksakg.
			foreach (PersistentSeriesRenderingLayerBase layer in view.vigog)
			{
				if (layer is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
					if (intensityLayer.m_bShowTextInLegendBox)
					{
						seriesHeight += rowHeight;
						RectangleRD titleBounds = measureText(intensityLayer.m_titleItem.m_strTitleText, valueFont);
						int scaleSize = 0;
						int entryWidth = 4;
						int widestLabel = 0;
						int minLabelWidth = 0;
						int maxLabelWidth = 0;
						// Min label from the palette minimum, intermediate labels from each step's
						// maximum except the last, and max label from the last step.
						string minText = intensityLayer.m_palette.m_dMinValue.ToString(intensityLayer.m_strLegendBoxValuesFormat);
						RectangleRD labelBounds = measureText(minText, labelFont);
						minLabelWidth = (int)labelBounds.Width;
						int stepCount = intensityLayer.m_palette.vigjt.Count;
						// With no steps, the loop and the max label are skipped and only the min
						// label counts.
						for (int i = 0; i < stepCount - 1; i++)
						{
							labelBounds = measureText(intensityLayer.m_palette.vigjt[i].m_dMaxValue.ToString(intensityLayer.m_strLegendBoxValuesFormat), labelFont);
							if (widestLabel < labelBounds.Width)
							{
								widestLabel = (int)labelBounds.Width;
							}
						}
						if (0 < stepCount)
						{
							labelBounds = measureText(intensityLayer.m_palette.vigjt[stepCount - 1].m_dMaxValue.ToString(intensityLayer.m_strLegendBoxValuesFormat), labelFont);
							maxLabelWidth = (int)labelBounds.Width;
						}
						if (widestLabel < minLabelWidth)
						{
							widestLabel = minLabelWidth;
						}
						if (widestLabel < maxLabelWidth)
						{
							widestLabel = maxLabelWidth;
						}
						// Vertical entries measure the scale along m_iScaleSizeDim2.
						scaleSize = legendBox.m_legendBoxIntensityScale.m_iScaleSizeDim2;
						// Title on top has three cases. For example, scale 20 and widest label 30:
						// a 15-wide title adds 20 + 4 + 30 + 4 = 58, a 40-wide title adds 54, and
						// a 60-wide title adds 64.
						if (legendBox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							if (legendBox.m_bShowCheckboxes)
							{
								entryWidth = Math.Max(legendBox.vigkt, minLabelWidth / 2) + 4;
							}
							if (titleBounds.Width < (float)scaleSize)
							{
								entryWidth += scaleSize + 4 + widestLabel + 4;
							}
							else if (titleBounds.Width < (float)(scaleSize + widestLabel))
							{
								entryWidth += scaleSize + widestLabel + 4;
							}
							else
							{
								entryWidth += (int)titleBounds.Width + 4;
							}
						}
						else
						{
							// With the title at the side, the left part is the largest of the
							// title height, half the min label and the checkbox, then scale, 4,
							// widest label and 4.
							int leftWidth = (int)titleBounds.Height;
							leftWidth = Math.Max(leftWidth, minLabelWidth / 2);
							if (legendBox.m_bShowCheckboxes)
							{
								leftWidth = Math.Max(leftWidth, legendBox.vigkt);
							}
							entryWidth += leftWidth + scaleSize + 4 + widestLabel + 4;
						}
						if (itemWidth < (float)entryWidth)
						{
							itemWidth = entryWidth;
						}
					}
				}
			}
			// Header rows for vertical layouts are counted separately from series rows.
			int categoryHeight = 0;
			if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
			{
				if (view.m_listPointLineSeries != null)
				{
					for (int i = 0; i < view.m_listPointLineSeries.Count; i++)
					{
						if (view.m_listPointLineSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listPointLineSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listFreeformPointLineSeries != null)
				{
					for (int i = 0; i < view.m_listFreeformPointLineSeries.Count; i++)
					{
						if (view.m_listFreeformPointLineSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listFreeformPointLineSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listSampleDataSeries != null)
				{
					for (int i = 0; i < view.m_listSampleDataSeries.Count; i++)
					{
						if (view.m_listSampleDataSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listSampleDataSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listSampleDataBlockSeries != null)
				{
					for (int i = 0; i < view.m_listSampleDataBlockSeries.Count; i++)
					{
						if (view.m_listSampleDataBlockSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listSampleDataBlockSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listConstantLineSeries != null)
				{
					for (int i = 0; i < view.m_listConstantLineSeries.Count; i++)
					{
						if (view.m_listConstantLineSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listConstantLineSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listBands != null)
				{
					for (int i = 0; i < view.m_listBands.Count; i++)
					{
						if (view.m_listBands[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listBands[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listBarSeries != null)
				{
					for (int i = 0; i < view.m_listBarSeries.Count; i++)
					{
						if (view.m_listBarSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listBarSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listAreaSeries != null)
				{
					for (int i = 0; i < view.m_listAreaSeries.Count; i++)
					{
						if (view.m_listAreaSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listAreaSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listHighLowSeries != null)
				{
					for (int i = 0; i < view.m_listHighLowSeries.Count; i++)
					{
						if (view.m_listHighLowSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listHighLowSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listIntensityGridSeries != null)
				{
					for (int i = 0; i < view.m_listIntensityGridSeries.Count; i++)
					{
						if (view.m_listIntensityGridSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listIntensityGridSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listIntensityMeshSeries != null)
				{
					for (int i = 0; i < view.m_listIntensityMeshSeries.Count; i++)
					{
						if (view.m_listIntensityMeshSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listIntensityMeshSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listPolygonSeries != null)
				{
					for (int i = 0; i < view.m_listPolygonSeries.Count; i++)
					{
						if (view.m_listPolygonSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listPolygonSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listStockStickSeries != null)
				{
					for (int i = 0; i < view.m_listStockStickSeries.Count; i++)
					{
						if (view.m_listStockStickSeries[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listStockStickSeries[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				if (view.m_listLineCollections != null)
				{
					for (int i = 0; i < view.m_listLineCollections.Count; i++)
					{
						if (view.m_listLineCollections[i].m_iLegendBoxIndex == legendBoxIndex && view.m_listLineCollections[i].m_bShowInLegendBox)
						{
							categoryHeight += rowHeight;
							break;
						}
					}
				}
				// One row for all persistence layers, driven by the count from MeasureLegendBox.
				if (layerCount > 0)
				{
					categoryHeight += rowHeight;
				}
			}
			else if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes)
			{
				// One header row per Y axis that has a series shown in this box; the axis title
				// width also feeds the column width.
				int axisCount = 0;
				int axisIndex = -1;
				if (view.m_listYAxes != null)
				{
					foreach (AxisY axisY in view.m_listYAxes)
					{
						axisIndex++;
						bool found = false;
						if (view.m_listPointLineSeries != null)
						{
							for (int i = 0; i < view.m_listPointLineSeries.Count; i++)
							{
								if (view.m_listPointLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listPointLineSeries[i].ShowInLegendBox && view.m_listPointLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listFreeformPointLineSeries != null)
						{
							for (int i = 0; i < view.m_listFreeformPointLineSeries.Count; i++)
							{
								if (view.m_listFreeformPointLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listFreeformPointLineSeries[i].ShowInLegendBox && view.m_listFreeformPointLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listSampleDataSeries != null)
						{
							for (int i = 0; i < view.m_listSampleDataSeries.Count; i++)
							{
								if (view.m_listSampleDataSeries[i].AssignYAxisIndex == axisIndex && view.m_listSampleDataSeries[i].ShowInLegendBox && view.m_listSampleDataSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listSampleDataBlockSeries != null)
						{
							for (int i = 0; i < view.m_listSampleDataBlockSeries.Count; i++)
							{
								if (view.m_listSampleDataBlockSeries[i].AssignYAxisIndex == axisIndex && view.m_listSampleDataBlockSeries[i].ShowInLegendBox && view.m_listSampleDataBlockSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listConstantLineSeries != null)
						{
							for (int i = 0; i < view.m_listConstantLineSeries.Count; i++)
							{
								if (view.m_listConstantLineSeries[i].AssignYAxisIndex == axisIndex && view.m_listConstantLineSeries[i].ShowInLegendBox && view.m_listConstantLineSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listBands != null)
						{
							for (int i = 0; i < view.m_listBands.Count; i++)
							{
								if (view.m_listBands[i].AssignYAxisIndex == axisIndex && view.m_listBands[i].ShowInLegendBox && view.m_listBands[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listBarSeries != null)
						{
							for (int i = 0; i < view.m_listBarSeries.Count; i++)
							{
								if (view.m_listBarSeries[i].AssignYAxisIndex == axisIndex && view.m_listBarSeries[i].ShowInLegendBox && view.m_listBarSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listAreaSeries != null)
						{
							for (int i = 0; i < view.m_listAreaSeries.Count; i++)
							{
								if (view.m_listAreaSeries[i].AssignYAxisIndex == axisIndex && view.m_listAreaSeries[i].ShowInLegendBox && view.m_listAreaSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listHighLowSeries != null)
						{
							for (int i = 0; i < view.m_listHighLowSeries.Count; i++)
							{
								if (view.m_listHighLowSeries[i].AssignYAxisIndex == axisIndex && view.m_listHighLowSeries[i].ShowInLegendBox && view.m_listHighLowSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listIntensityGridSeries != null)
						{
							for (int i = 0; i < view.m_listIntensityGridSeries.Count; i++)
							{
								if (view.m_listIntensityGridSeries[i].AssignYAxisIndex == axisIndex && view.m_listIntensityGridSeries[i].ShowInLegendBox && view.m_listIntensityGridSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listIntensityMeshSeries != null)
						{
							for (int i = 0; i < view.m_listIntensityMeshSeries.Count; i++)
							{
								if (view.m_listIntensityMeshSeries[i].AssignYAxisIndex == axisIndex && view.m_listIntensityMeshSeries[i].ShowInLegendBox && view.m_listIntensityMeshSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listPolygonSeries != null)
						{
							for (int i = 0; i < view.m_listPolygonSeries.Count; i++)
							{
								if (view.m_listPolygonSeries[i].AssignYAxisIndex == axisIndex && view.m_listPolygonSeries[i].ShowInLegendBox && view.m_listPolygonSeries[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						if (!found && view.m_listLineCollections != null)
						{
							for (int i = 0; i < view.m_listLineCollections.Count; i++)
							{
								if (view.m_listLineCollections[i].AssignYAxisIndex == axisIndex && view.m_listLineCollections[i].ShowInLegendBox && view.m_listLineCollections[i].LegendBoxIndex == legendBoxIndex)
								{
									RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
									axisCount++;
									if (axisTitleBounds.Width > (float)axisTitleWidth)
									{
										axisTitleWidth = (int)axisTitleBounds.Width;
									}
									found = true;
									break;
								}
							}
						}
						// The last family uses continue instead of a found flag.
						if (found || view.m_listStockStickSeries == null)
						{
							continue;
						}
						for (int i = 0; i < view.m_listStockStickSeries.Count; i++)
						{
							if (view.m_listStockStickSeries[i].AssignYAxisIndex == axisIndex && view.m_listStockStickSeries[i].ShowInLegendBox && view.m_listStockStickSeries[i].LegendBoxIndex == legendBoxIndex)
							{
								RectangleRD axisTitleBounds = measureText(axisY.m_title.m_strTitleText, titleFont);
								axisCount++;
								if (axisTitleBounds.Width > (float)axisTitleWidth)
								{
									axisTitleWidth = (int)axisTitleBounds.Width;
								}
								break;
							}
						}
					}
				}
				// Each counted axis adds one row.
				categoryHeight += axisCount * rowHeight;
			}
			// Height needed to show every entry and header in one column.
			int totalHeight = seriesHeight + categoryHeight;
			int checkboxWidth = 0;
			// Headers get room for a checkbox only when the box has scale items.
			if (legendBox.m_bShowCheckboxes && 0 < scaleItems.Count)
			{
				checkboxWidth = legendBox.vigkt + 4;
			}
			if (axisTitleWidth < legendBox.vigmd.djgsj)
			{
				axisTitleWidth = legendBox.vigmd.djgsj;
			}
			// columns stays as passed in (1 from MeasureLegendBox) unless column span applies.
			columnWidth = (int)Math.Max(columnWidth, itemWidth);
			columnWidth = Math.Max(columnWidth, minColumnWidth);
			columnWidth = Math.Max(columnWidth, axisTitleWidth + checkboxWidth);
			// Truncates. For example, a total of 147 with rows of 21 gives 7.
			rows = (int)((float)totalHeight / (float)rowHeight);
			// Column span wraps only when the column exceeds the available height; plain Vertical
			// keeps one column and scrolls.
			if (totalHeight > height && legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
			{
				columns = (int)Math.Ceiling((float)totalHeight / (float)height);
				rows = (int)((float)totalHeight / (float)columns / (float)rowHeight);
				// For example, total 210, row 21, height 100: columns = ceil(2.1) = 3 and rows =
				// (int)3.33 = 3; 9 < 10, so columns grows to 4. When rows is 0 the loop does not
				// run.
				while (rows > 0 && columns * rows < totalHeight / rowHeight)
				{
					columns++;
				}
			}
		}
	}

	/// <summary>
	/// Measures one scale item and raises the shared running maxima passed by ref: title size and
	/// line count, units size, label sizes, itemWidth through ksakd, and the item height for the
	/// box layout. Labels are measured only when the scale is visible and the palette has labels to
	/// show.
	/// </summary>
	internal static void ksaka(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, LegendBoxLayout layout, int spacing, SharedFont titleFont, SharedFont unitsFont, SharedFont labelFont, int scaleBorder, object item, ValueRangePalette palette, BorderedFilledTitle title, string unitsText, LightningChart.fejoh measureText, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int widestMinLabel, ref int labelHeight, ref int minLabelWidth, ref int widestMaxLabel, ref int minLabelHeight, ref int lastLabelWidth, ref float itemWidth, ref int itemHeight, ref int titleLineCount)
	{
		int textSize = 0;
		// Multi-line titles split on '\n'; the first line's height times the line count gives the
		// title block height.
		string[] titleLines = title.m_strTitleText.Split(new char[1]
		{
			'\n'
		});
		if (titleLineCount < titleLines.Length)
		{
			titleLineCount = titleLines.Length;
		}
		// With the title on top, height is lines times line height and width is the widest line.
		if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
		{
			RectangleRD bounds = measureText(titleLines[0], titleFont);
			textSize = (int)bounds.Height;
			if (titleHeight < textSize * titleLines.Length)
			{
				titleHeight = textSize * titleLines.Length;
			}
			foreach (string line in titleLines)
			{
				bounds = measureText(line, titleFont);
				int lineWidth = (int)bounds.Width;
				if (titleWidth < lineWidth)
				{
					titleWidth = lineWidth;
				}
			}
		}
		else
		{
			// With the title at the side, the dimensions swap: width is lines times line height
			// and height is the widest line.
			RectangleRD bounds = measureText(titleLines[0], titleFont);
			int lineHeight = (int)bounds.Height;
			if (titleWidth < lineHeight * titleLines.Length)
			{
				titleWidth = lineHeight * titleLines.Length;
			}
			foreach (string line in titleLines)
			{
				bounds = measureText(line, titleFont);
				textSize = (int)bounds.Width;
				if (titleHeight < textSize)
				{
					titleHeight = textSize;
				}
			}
		}
		bool scaleVisible = scale.m_bVisible;
		// Units are measured only for a visible scale and non-empty text, with the same line rules
		// as the title.
		if (scaleVisible && !string.IsNullOrEmpty(unitsText))
		{
			string[] unitsLines = unitsText.Split(new char[1]
			{
				'\n'
			});
			RectangleRD bounds = measureText(unitsLines[0], unitsFont);
			textSize = (int)bounds.Height;
			if (unitsHeight < textSize * unitsLines.Length)
			{
				unitsHeight = textSize * unitsLines.Length;
			}
			foreach (string line in unitsLines)
			{
				bounds = measureText(line, unitsFont);
				int lineWidth = (int)bounds.Width;
				if (unitsWidth < lineWidth)
				{
					unitsWidth = lineWidth;
				}
			}
		}
		// A polar series uses its palette only when its colour style is LineStyle.
		bool useLineColors = true;
		if (item is PointLineSeriesPolar)
		{
			useLineColors = (item as PointLineSeriesPolar).m_ColorStyle == PolarColorStyle.LineStyle;
		}
		if (palette != null & useLineColors)
		{
			int stepCount = (palette.m_listSteps != null) ? palette.m_listSteps.Count : 0;
			// latks runs when the cached step lists vigjs or vigjt are missing or their counts
			// differ from m_listSteps.
			if (palette.vigjs == null || palette.vigjs.Count != stepCount || palette.vigjt == null || palette.vigjt.Count != stepCount)
			{
				palette.latks();
			}
			// labelBounds stays Empty when the min label text is empty, which adds nothing below.
			if (scaleVisible && ksakf(palette))
			{
				string labelText = "";
				RectangleRD labelBounds = RectangleRD.Empty;
				labelText = ksakg(item, palette, -1);
				if (!string.IsNullOrEmpty(labelText))
				{
					labelBounds = measureText(labelText, labelFont);
				}
				// minLabelWidth ends up holding this item's own min label width, while
				// widestMinLabel keeps the maximum over items.
				if (palette.m_bShowMinValueLegendLabel)
				{
					if (minLabelWidth < (float)labelBounds.Width)
					{
						minLabelWidth = (int)labelBounds.Width;
					}
					minLabelWidth = (int)labelBounds.Width;
					if (widestMinLabel < (float)labelBounds.Width)
					{
						widestMinLabel = (int)labelBounds.Width;
					}
					if (labelHeight < (float)labelBounds.Height)
					{
						labelHeight = (int)labelBounds.Height;
					}
					minLabelHeight = (int)labelBounds.Height;
				}
				// Every step that shows a label can raise labelHeight; only the last step sets the
				// max-label values.
				for (int i = 0; i < palette.vigjt.Count; i++)
				{
					if (palette.vigjt[i].m_bShowLegendLabel)
					{
						labelText = ksakg(item, palette, i);
						labelBounds = measureText(labelText, labelFont);
						if (labelHeight < (float)labelBounds.Height)
						{
							labelHeight = (int)labelBounds.Height;
						}
						// The last step's label marks the scale end; its width is also used in the
						// vertical height formulas below.
						if (i == palette.vigjt.Count - 1)
						{
							if (widestMaxLabel < (float)labelBounds.Width)
							{
								widestMaxLabel = (int)labelBounds.Width;
							}
							lastLabelWidth = (int)labelBounds.Width;
						}
					}
				}
			}
		}
		// Title and palette are read according to the item's type; any other type keeps an empty
		// title and no palette.
		string itemTitle = "";
		bool showLabels = true;
		ValueRangePalette itemPalette = null;
		if (item is IntensitySeriesBase)
		{
			IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
			itemTitle = intensitySeries.m_title.m_strTitleText;
			itemPalette = intensitySeries.m_palette;
		}
		else if (item is SurfaceSeries3DBase)
		{
			SurfaceSeries3DBase surfaceSeries = item as SurfaceSeries3DBase;
			itemTitle = surfaceSeries.m_title.m_strTitleText;
			itemPalette = surfaceSeries.m_palette;
		}
		else if (item is PersistentSeriesRenderingIntensityLayer)
		{
			PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
			itemTitle = intensityLayer.m_titleItem.m_strTitleText;
			itemPalette = intensityLayer.m_palette;
		}
		else if (item is PointLineSeriesPolar)
		{
			PointLineSeriesPolar polarSeries = item as PointLineSeriesPolar;
			itemTitle = polarSeries.m_title.m_strTitleText;
			itemPalette = polarSeries.m_palette;
		}
		// Labels count for the height only when this item's own palette exists and ksakf finds
		// labels.
		bool hasLabels = scaleVisible && ksakf(itemPalette);
		showLabels = ((itemPalette != null) & hasLabels);
		RectangleRD titleBounds = measureText(itemTitle, titleFont);
		// ksakd raises the shared itemWidth with this item's width.
		ksakd(legendBox, scale, onlyIntensitySeries, spacing, measureText, ref itemWidth, item, palette, unitsText, ref titleBounds);
		// Horizontal layouts stack title, scale and labels or units vertically.
		if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
		{
			if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
			{
				// For example, spacing 4, title 16, scale 12 plus border 2, labels 13 and units 10
				// give 8 + 16 + 14 + 13 + 4 = 55.
				itemHeight = spacing * 2;
				itemHeight += titleHeight;
				if (showLabels)
				{
					itemHeight += scale.m_iScaleSizeDim2 + scaleBorder;
					if (labelHeight < unitsHeight)
					{
						itemHeight += unitsHeight;
					}
					else
					{
						itemHeight += labelHeight;
					}
				}
				else if (scale.m_iScaleSizeDim2 + scaleBorder < unitsHeight)
				{
					itemHeight += unitsHeight;
				}
				else if (scaleVisible)
				{
					itemHeight += scale.m_iScaleSizeDim2 + scaleBorder;
				}
				itemHeight += spacing;
			}
			else
			{
				// With the title at the side, the height is the larger of the title or the scale
				// plus labels or units, with one spacing above and below.
				itemHeight = spacing;
				int scaleExtent = scale.m_iScaleSizeDim2 + scaleBorder;
				if (showLabels)
				{
					if (labelHeight < unitsHeight)
					{
						if (titleHeight < scaleExtent + unitsHeight)
						{
							itemHeight += scaleExtent + unitsHeight;
						}
						else
						{
							itemHeight += titleHeight;
						}
					}
					else if (titleHeight < scaleExtent + labelHeight)
					{
						itemHeight += scaleExtent + labelHeight;
					}
					else
					{
						itemHeight += titleHeight;
					}
				}
				else
				{
					// Without labels, the scale, a spacing and labelHeight are compared with the
					// title and units; the largest wins.
					int scaleAndGap = scaleExtent + spacing + labelHeight;
					if (titleHeight < scaleAndGap)
					{
						if (scaleAndGap < unitsHeight)
						{
							itemHeight += unitsHeight;
						}
						else
						{
							itemHeight += scaleAndGap;
						}
					}
					else if (titleHeight < unitsHeight)
					{
						itemHeight += unitsHeight;
					}
					else
					{
						itemHeight += titleHeight;
					}
				}
				itemHeight += spacing;
			}
		}
		else if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
		{
			// Vertical with the title on top: half the min label height and half the last label
			// width pad the scale ends, plus four spacings.
			itemHeight = titleHeight + minLabelHeight / 2 + lastLabelWidth / 2 + spacing * 4;
			if (scaleVisible)
			{
				itemHeight += unitsHeight + scale.m_iScaleSizeDim1 + scaleBorder;
			}
		}
		else
		{
			// Vertical with the title at the side uses the same padding, and then the title-based
			// total below as a floor.
			itemHeight = spacing + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + spacing;
			if (scaleVisible)
			{
				itemHeight += scale.m_iScaleSizeDim1 + scaleBorder + unitsHeight;
			}
			// The floor holds the title, label padding and units with their spacings.
			if (itemHeight < spacing + titleHeight + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + unitsHeight + spacing)
			{
				itemHeight = spacing + titleHeight + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + unitsHeight + spacing;
			}
		}
		// Entries are at least a checkbox plus a spacing above and below.
		if (legendBox.m_bShowCheckboxes && itemHeight < legendBox.vigkt + spacing * 2)
		{
			itemHeight = legendBox.vigkt + spacing * 2;
		}
	}

	/// <summary>
	/// Turns the maxima from ksaka into title, scale and units offsets inside one entry, then
	/// shifts all three by the border width. Horizontal layouts take the scale extent along
	/// m_iScaleSizeDim1 and its thickness along Dim2; vertical layouts swap them.
	/// </summary>
	internal static void ksakb(LegendBoxBase legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int unitsWidth, int unitsHeight, int widestMinLabel, int labelHeight, int minLabelWidth, int widestMaxLabel, int minLabelHeight, int lastLabelWidth, float itemWidth, int itemHeight, bool showLabels, SharedFont unitsFont, int scaleBorder, LightningChart.fejoh measureText, ref PointInt titleLocation, ref PointInt scaleLocation, ref PointInt unitsLocation)
	{
		int scaleHeight = 0;
		int scaleWidth = 0;
		// Scale size stays 0 when the scale is hidden, so the units sit directly beside the scale
		// position.
		if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
		{
			if (scale.m_bVisible)
			{
				scaleHeight = scale.m_iScaleSizeDim2;
				scaleWidth = scale.m_iScaleSizeDim1;
			}
			bool labelOffsetApplied = false;
			bool checkboxOffsetApplied = false;
			if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
			{
				// The title starts one pixel higher when the scale is hidden; tahim adds 8 more in
				// x.
				titleLocation = new PointInt(8, 8 - ((!scale.m_bVisible) ? 1 : 0));
				if (legendBox.tahim())
				{
					titleLocation.X += 8;
				}
				scaleLocation = new PointInt(8, 12);
				scaleLocation.Y += titleHeight;
			}
			else
			{
				// A title at the side sits at the bottom of the entry, and the scale starts after
				// it plus half the min label, so that label can sit under the scale start.
				titleLocation = new PointInt(4, itemHeight - 4);
				scaleLocation = new PointInt(4 + titleWidth + 4 + minLabelWidth / 2, 8);
				labelOffsetApplied = true;
			}
			// The leading checkbox shift uses the larger of the checkbox and half the min label,
			// plus 4, and applies to both title and scale.
			if (showLabels)
			{
				if (legendBox.m_bShowCheckboxes)
				{
					if (minLabelWidth / 2 < legendBox.vigkt)
					{
						titleLocation.X += legendBox.vigkt + 4;
						scaleLocation.X += legendBox.vigkt + 4;
						checkboxOffsetApplied = true;
					}
					else
					{
						titleLocation.X += minLabelWidth / 2 + 4;
						scaleLocation.X += minLabelWidth / 2 + 4;
						labelOffsetApplied = true;
					}
				}
				// Icons add room only when none of the earlier shifts has already made room for
				// them.
				if (legendBox.m_bShowIcons)
				{
					if (minLabelWidth / 2 < legendBox.vigkt)
					{
						if (!checkboxOffsetApplied && legendBox.m_bShowCheckboxes)
						{
							scaleLocation.X += legendBox.vigke + 4;
						}
					}
					else if (!labelOffsetApplied)
					{
						scaleLocation.X += minLabelWidth / 2 + 4;
					}
				}
				else if (!legendBox.m_bShowCheckboxes && !labelOffsetApplied)
				{
					scaleLocation.X += minLabelWidth / 2;
				}
				// With labels, the units go right of the scale end plus half the widest max label,
				// and below the scale.
				unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorder + widestMaxLabel / 2 + 4, scaleLocation.Y + scaleHeight + 4 + scaleBorder);
			}
			else
			{
				// Without labels, the checkbox shift still applies if it was not made, and the
				// units sit level with the scale, to its right.
				if (legendBox.m_bShowCheckboxes && !checkboxOffsetApplied)
				{
					titleLocation.X += legendBox.vigkt + 4;
					scaleLocation.X += legendBox.vigkt + 4;
				}
				unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorder + 4, scaleLocation.Y);
			}
		}
		else
		{
			// Vertical layouts: the scale runs downward.
			if (scale.m_bVisible)
			{
				scaleHeight = scale.m_iScaleSizeDim1;
				scaleWidth = scale.m_iScaleSizeDim2;
			}
			if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
			{
				// With the title on top, the scale moves down by the title height, or by half the
				// last label width when that is larger and labels are shown.
				titleLocation = new PointInt(4, 9);
				scaleLocation = new PointInt(4, 12);
				// Non-short-circuit &: both operands are evaluated, and the result is the same as
				// &&.
				if (titleHeight < lastLabelWidth / 2 & showLabels)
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
					titleLocation.X += legendBox.vigkt + 4;
					scaleLocation.X += legendBox.vigkt + 4;
				}
				if (legendBox.tahim())
				{
					titleLocation.X += 12;
					scaleLocation.X += 12;
				}
			}
			else
			{
				// With the title at the side, the scale goes right of the title.
				titleLocation = new PointInt(16, 0);
				scaleLocation = new PointInt(4, 8);
				if (legendBox.m_bShowCheckboxes)
				{
					scaleLocation.X += legendBox.vigkt + 8 + titleWidth;
					titleLocation.X += legendBox.vigkt + 4;
				}
				else
				{
					scaleLocation.X += titleWidth + 4;
				}
				// The scale is moved down so that its bottom lines up with the title's.
				if (scaleHeight < titleHeight)
				{
					scaleLocation.Y += titleHeight - scaleHeight;
				}
				// The scale is at least half a label height down so the first label is not cut off
				// at the top.
				if (scaleLocation.Y < labelHeight / 2)
				{
					scaleLocation.Y = labelHeight / 2;
				}
				// The title's y is set to the scale's bottom.
				titleLocation.Y = scaleLocation.Y + scaleHeight;
				if (legendBox.tahim())
				{
					titleLocation.X += 8;
					unitsLocation.X += 8;
					scaleLocation.X += 8;
				}
			}
			// The units are placed below the scale, clearing half the min label height when labels
			// are shown.
			if (showLabels)
			{
				unitsLocation = new PointInt(scaleLocation.X + scaleWidth + scaleBorder + 4, scaleLocation.Y + scaleHeight + scaleBorder + 4 + minLabelHeight / 2);
			}
			else
			{
				unitsLocation = new PointInt(scaleLocation.X + scaleBorder + 4, scaleLocation.Y + scaleHeight + 4 + scaleBorder);
			}
			// Applied after the units are placed, so the units do not include this shift.
			scaleLocation.Y += 8;
		}
		// All offsets so far are relative to the inside of the border.
		int borderWidth = legendBox.m_iBorderWidth;
		titleLocation.X += borderWidth;
		titleLocation.Y += borderWidth;
		scaleLocation.X += borderWidth;
		scaleLocation.Y += borderWidth;
		unitsLocation.X += borderWidth;
		unitsLocation.Y += borderWidth;
	}

	/// <summary>
	/// Returns the top-left pixel of a box for a preset position within a chart of the given size,
	/// then adds the offsets. Edge positions keep the margin from the chart edges and move the box
	/// away from its shadow so the shadow stays in view. Graph positions use the view's margins and
	/// are computed only for views that are not ViewXY; for a ViewXY they give just the offsets.
	/// </summary>
	internal static PointInt ksakc(LegendBoxPosition position, ViewBase view, int offsetX, int offsetY, int margin, Shadow shadow, int boxWidth, int boxHeight, int chartWidth, int chartHeight)
	{
		// The shadow offset only matters when the shadow is visible.
		bool shadowVisible = shadow.m_bVisible;
		int x = 0;
		int y = 0;
		switch (position)
		{
		// Manual uses the top-left rule here; the box's real position comes from the offsets or
		// the stored position held by the caller.
		case LegendBoxPosition.Manual:
			x = margin;
			y = margin;
			if (shadowVisible)
			{
				if (shadow.m_offset.m_iX < 0)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (shadow.m_offset.m_iY < 0)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		case LegendBoxPosition.TopLeft:
			x = margin;
			y = margin;
			if (shadowVisible)
			{
				if (shadow.m_offset.m_iX < 0)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (shadow.m_offset.m_iY < 0)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		// For example, chart 800, box 120: x = 400 - 60 = 340. A positive shadow x offset of 3
		// moves it to 337.
		case LegendBoxPosition.TopCenter:
			x = chartWidth / 2 - boxWidth / 2;
			y = margin;
			if (shadowVisible)
			{
				if (0 < shadow.m_offset.m_iX)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (shadow.m_offset.m_iY < 0)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		// Right-aligned boxes move left by a positive shadow x offset. For example, 800 - 120 - 0
		// - 3 = 677.
		case LegendBoxPosition.TopRight:
			x = chartWidth - boxWidth - margin;
			y = margin;
			if (shadowVisible)
			{
				if (0 < shadow.m_offset.m_iX)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (shadow.m_offset.m_iY < 0)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		// Bottom boxes move up by a positive shadow y offset.
		case LegendBoxPosition.BottomLeft:
			x = margin;
			y = chartHeight - boxHeight - margin;
			if (shadowVisible)
			{
				if (shadow.m_offset.m_iX < 0)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (0 < shadow.m_offset.m_iY)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		case LegendBoxPosition.BottomCenter:
			x = chartWidth / 2 - boxWidth / 2;
			y = chartHeight - boxHeight - margin;
			if (shadowVisible)
			{
				if (0 < shadow.m_offset.m_iX)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (0 < shadow.m_offset.m_iY)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		case LegendBoxPosition.BottomRight:
			x = chartWidth - boxWidth - margin;
			y = chartHeight - boxHeight - margin;
			if (shadowVisible)
			{
				if (0 < shadow.m_offset.m_iX)
				{
					x -= shadow.m_offset.m_iX;
				}
				if (0 < shadow.m_offset.m_iY)
				{
					y -= shadow.m_offset.m_iY;
				}
			}
			break;
		// Centred vertically. For example, chart height 600 and box height 100 give y = 250.
		case LegendBoxPosition.LeftCenter:
			x = margin;
			y = chartHeight / 2 - boxHeight / 2;
			if (shadowVisible && shadow.m_offset.m_iX < 0)
			{
				x -= shadow.m_offset.m_iX;
			}
			break;
		case LegendBoxPosition.RightCenter:
			x = chartWidth - boxWidth - margin;
			y = chartHeight / 2 - boxHeight / 2;
			if (shadowVisible && 0 < shadow.m_offset.m_iX)
			{
				x -= shadow.m_offset.m_iX;
			}
			break;
		// Inside the graph: 4 pixels in from the top-left margin corner.
		case LegendBoxPosition.GraphTopLeft:
			if (!(view is ViewXY))
			{
				x = view.m_iMarginLeft + 4;
				y = view.m_iMarginTop + 4;
				// With auto-sized margins, the box moves up into the top margin, above the graph.
				// For example, margin 60 and box 40 give y = 64 - 48 = 16.
				if (view.m_bAutoSizeMargins)
				{
					x -= 4;
					y -= boxHeight + 8;
				}
			}
			break;
		case LegendBoxPosition.GraphTopCenter:
			if (!(view is ViewXY))
			{
				x = view.m_iMarginLeft + (chartWidth - view.m_iMarginLeft - view.m_iMarginRight) / 2 - boxWidth / 2;
				y = view.m_iMarginTop + 4;
				if (view.m_bAutoSizeMargins)
				{
					y -= boxHeight + 8;
				}
			}
			break;
		case LegendBoxPosition.GraphTopRight:
			if (!(view is ViewXY))
			{
				x = chartWidth - view.m_iMarginRight - boxWidth - 4;
				y = view.m_iMarginTop + 4;
				if (view.m_bAutoSizeMargins)
				{
					x += 4;
					y -= boxHeight + 8;
				}
			}
			break;
		// Centred on the graph's height, next to the left margin.
		case LegendBoxPosition.GraphLeftMarginCenter:
			if (!(view is ViewXY))
			{
				x = view.m_iMarginLeft + 4;
				y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - boxHeight / 2;
				if (view.m_bAutoSizeMargins)
				{
					x = 4;
				}
			}
			break;
		// With auto-sized margins, x moves right by the box width plus 4, beyond its position
		// inside the right margin.
		case LegendBoxPosition.GraphRightMarginCenter:
			if (!(view is ViewXY))
			{
				x = chartWidth - view.m_iMarginRight - boxWidth - 4;
				y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - boxHeight / 2;
				if (view.m_bAutoSizeMargins)
				{
					x += boxWidth + 4;
				}
			}
			break;
		// With auto-sized margins, the box moves down past the graph into the bottom margin.
		case LegendBoxPosition.GraphBottomLeft:
			if (!(view is ViewXY))
			{
				x = view.m_iMarginLeft + 4;
				y = chartHeight - view.m_iMarginBottom - boxHeight - 4;
				if (view.m_bAutoSizeMargins)
				{
					x -= 4;
					y += boxHeight + 8;
				}
			}
			break;
		case LegendBoxPosition.GraphBottomCenter:
			if (!(view is ViewXY))
			{
				x = view.m_iMarginLeft + (chartWidth - view.m_iMarginLeft - view.m_iMarginRight) / 2 - boxWidth / 2;
				y = chartHeight - view.m_iMarginBottom - boxHeight - 4;
				if (view.m_bAutoSizeMargins)
				{
					y += boxHeight + 8;
				}
			}
			break;
		case LegendBoxPosition.GraphBottomRight:
			if (!(view is ViewXY))
			{
				x = chartWidth - view.m_iMarginRight - boxWidth - 4;
				y = chartHeight - view.m_iMarginBottom - boxHeight - 4;
				if (view.m_bAutoSizeMargins)
				{
					x += 4;
					y += boxHeight + 8;
				}
			}
			break;
		}
		// Offsets apply to every position, including those left at 0.
		x += offsetX;
		y += offsetY;
		return new PointInt(x, y);
	}

	/// <summary>
	/// Works out the width of one scale entry and raises itemWidth when it is wider. Horizontal
	/// layouts use the scale extent along m_iScaleSizeDim1, vertical ones along Dim2, and a hidden
	/// scale counts as 0. The width includes the checkbox or half min label lead-in, the title, the
	/// scale with its labels, and the units.
	/// </summary>
	internal static void ksakd(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, int spacing, LightningChart.fejoh measureText, ref float itemWidth, object item, ValueRangePalette palette, string unitsText, ref RectangleRD titleBounds)
	{
		int width = spacing;
		SharedFont labelFont = legendBox.vigkw;
		SharedFont unitsFont = legendBox.vigkx;
		int scaleSize = 0;
		// The horizontal forms include the row span variant.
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
		int widestLabel = 0;
		// Label widths are gathered only when the scale is visible; otherwise they stay 0 and
		// hasLabels is false.
		bool hasLabels = (scale.m_bVisible && ksake(measureText, item, palette, labelFont, ref minLabelWidth, ref maxLabelWidth, ref widestLabel));
		int unitsWidth = 0;
		if (scale != null && scale.m_bVisible && !string.IsNullOrEmpty(unitsText))
		{
			RectangleRD unitsBounds = measureText(unitsText, unitsFont);
			unitsWidth = (int)unitsBounds.Width;
		}
		// Title on top: the entry is laid out in one line with spacings.
		if (scale != null && scale.m_bVisible && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
		{
			// For example, spacing 4, no checkbox, title height 16, scale 50, labels 20 and 24,
			// units 10: 4 + 16 + 4 + 50 + 4 + 22 + 4 + 10 + 4 = 118.
			if (horizontal)
			{
				if (legendBox.m_bShowCheckboxes)
				{
					width += legendBox.vigkt + spacing;
				}
				width += (int)titleBounds.Height;
				width = width + spacing + scaleSize + spacing;
				if (hasLabels)
				{
					width += minLabelWidth / 2 + maxLabelWidth / 2 + spacing;
				}
				width += unitsWidth;
			}
			else
			{
				// Vertical: the scale is followed by the wider of the widest label and the units;
				// tahim adds two more spacings.
				if (legendBox.m_bShowCheckboxes)
				{
					width += legendBox.vigkt + spacing;
				}
				width += (int)titleBounds.Height + spacing;
				width = width + scaleSize + spacing;
				if (hasLabels)
				{
					width = ((unitsWidth < widestLabel) ? (width + widestLabel) : (width + unitsWidth));
					width += spacing;
				}
				if (legendBox.tahim())
				{
					width += spacing * 2;
				}
			}
			width += spacing;
		}
		else
		{
			// The lead-in is the larger of the checkbox and half the min label for horizontal
			// layouts, or the checkbox alone for vertical ones.
			if (horizontal)
			{
				if (legendBox.m_bShowCheckboxes)
				{
					if (minLabelWidth / 2 < legendBox.vigkt)
					{
						width += legendBox.vigkt + spacing;
					}
					else
					{
						width += minLabelWidth / 2 + spacing;
					}
				}
				else
				{
					width += minLabelWidth / 2 + spacing;
				}
			}
			else if (legendBox.m_bShowCheckboxes)
			{
				width += legendBox.vigkt + spacing;
			}
			// When the title is narrower than the scale, the scale with its labels and units sets
			// the width. For example, horizontal, min label 20, scale 50, max label 24, units 10:
			// 4 + 14 + 50 + 12 + 4 + 10 + 4 = 98.
			if (titleBounds.Width < (float)scaleSize)
			{
				if (hasLabels)
				{
					width += scaleSize;
					if (horizontal)
					{
						width += maxLabelWidth / 2 + spacing + unitsWidth;
					}
					else if (unitsWidth < widestLabel)
					{
						width += widestLabel;
					}
					else
					{
						width += unitsWidth;
					}
				}
				else if (horizontal)
				{
					width += scaleSize + spacing + unitsWidth;
				}
				else if (scaleSize < unitsWidth)
				{
					width += unitsWidth;
				}
				else
				{
					width += scaleSize;
				}
			}
			else if (0 < scaleSize)
			{
				// Otherwise the wider of the title and the scale with labels and units is used.
				if (hasLabels)
				{
					int scaleWidth = scaleSize + spacing;
					if (horizontal)
					{
						scaleWidth += maxLabelWidth / 2 + unitsWidth;
					}
					else if (unitsWidth < widestLabel)
					{
						scaleWidth += widestLabel;
					}
					else
					{
						scaleWidth += unitsWidth;
					}
					if (scaleWidth < titleBounds.Width)
					{
						width += (int)titleBounds.Width;
					}
					else
					{
						width += scaleWidth;
					}
				}
				else
				{
					width += (int)titleBounds.Width;
				}
			}
			else
			{
				width += (int)titleBounds.Width;
			}
			// Vertical entries reserve an icon when the box shows icons and other series are
			// present.
			if (!horizontal && legendBox.m_bShowIcons && !onlyIntensitySeries)
			{
				width += legendBox.vigke + spacing;
			}
			width += spacing;
		}
		// Only raises itemWidth, so the caller's running maximum keeps the widest entry.
		if (itemWidth < (float)width)
		{
			itemWidth = width;
		}
	}

	/// <summary>
	/// Measures the min label, the last step's label and the widest shown label for a palette, and
	/// returns whether it has any labels. widestLabel is only raised, so its starting value acts as
	/// a floor.
	/// </summary>
	internal static bool ksake(LightningChart.fejoh measureText, object item, ValueRangePalette palette, SharedFont font, ref int minLabelWidth, ref int maxLabelWidth, ref int widestLabel)
	{
		// When ksakf says there are no labels, or the palette has no steps, every width is left as
		// passed in.
		bool hasLabels = ksakf(palette);
		if (hasLabels && palette != null && 0 < palette.vigjt.Count)
		{
			int stepCount = palette.vigjt.Count;
			if (palette.m_bShowMinValueLegendLabel)
			{
				minLabelWidth = (int)measureText(ksakg(item, palette, -1), font).Width;
			}
			// The last step's label is the max label, measured only if that step shows it.
			if (palette.vigjt[stepCount - 1].m_bShowLegendLabel)
			{
				maxLabelWidth = (int)measureText(ksakg(item, palette, stepCount - 1), font).Width;
			}
			if (widestLabel < minLabelWidth)
			{
				widestLabel = minLabelWidth;
			}
			if (widestLabel < maxLabelWidth)
			{
				widestLabel = maxLabelWidth;
			}
			// Steps before the last one can widen widestLabel but do not set the min or max
			// widths.
			for (int i = 0; i < stepCount - 1; i++)
			{
				if (palette.vigjt[i].m_bShowLegendLabel)
				{
					int labelWidth = (int)measureText(ksakg(item, palette, i), font).Width;
					if (widestLabel < labelWidth)
					{
						widestLabel = labelWidth;
					}
				}
			}
		}
		return hasLabels;
	}

	/// <summary>
	/// True when the palette shows its min label or any step shows a label; a null palette gives
	/// false.
	/// </summary>
	internal static bool ksakf(ValueRangePalette palette)
	{
		bool result = false;
		if (palette != null)
		{
			int stepCount = palette.vigjt.Count;
			// This intermediate result is overwritten by the final OR whenever the flag is set.
			result = (palette.m_bShowMinValueLegendLabel && 0 < stepCount);
			for (int i = 0; i < stepCount; i++)
			{
				if (palette.vigjt[i].m_bShowLegendLabel)
				{
					result = true;
					break;
				}
			}
			// The min label flag alone makes the result true, even when there are no steps.
			result |= palette.m_bShowMinValueLegendLabel;
		}
		return result;
	}

	/// <summary>
	/// Returns the label text for one palette value: the palette minimum when stepIndex is
	/// negative, otherwise the given step's maximum. The palette's own formatting through latko
	/// comes first; if it gives nothing, the text comes from the surface axis or from the item's
	/// value type and format. Formatting errors give "n/a".
	/// </summary>
	internal static string ksakg(object item, ValueRangePalette palette, int stepIndex)
	{
		// latko is outside the try block, so an exception from it reaches the caller.
		string valueLabelText = palette.latko((stepIndex < 0) ? palette.m_dMinValue : palette.vigjt[stepIndex].m_dMaxValue);
		if (!string.IsNullOrEmpty(valueLabelText))
		{
			return valueLabelText;
		}
		try
		{
			// A hidden min label gives null, which ksaka skips and the other callers pass to
			// measureText.
			if (!palette.m_bShowMinValueLegendLabel && stepIndex < 0)
			{
				return null;
			}
			double value = (stepIndex < 0) ? palette.m_dMinValue : palette.vigjt[stepIndex].m_dMaxValue;
			// Surface series format through their axis via qqvfp, falling back to FormatAxisValue
			// with the axis time and number formats when that gives nothing.
			if (item is SurfaceSeries3DBase)
			{
				AxisBase axis = (item as SurfaceSeries3DBase).vigsl;
				valueLabelText = axis.qqvfp(value);
				if (valueLabelText == null || valueLabelText.Length == 0)
				{
					valueLabelText = axis.FormatAxisValue(value, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
				}
			}
			else
			{
				// Other items default to a plain number with format "0"; polar series change only
				// the format.
				AxisValueType valueType = AxisValueType.Number;
				string format = "0";
				if (item is IntensitySeriesBase)
				{
					IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
					valueType = intensitySeries.m_valueType;
					format = intensitySeries.m_strLegendBoxValuesFormat;
				}
				else if (item is PersistentSeriesRenderingIntensityLayer)
				{
					PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
					valueType = intensityLayer.m_valueType;
					format = intensityLayer.m_strLegendBoxValuesFormat;
				}
				else if (item is PointLineSeriesPolar)
				{
					format = (item as PointLineSeriesPolar).m_strLegendBoxValuesFormat;
				}
				switch (valueType)
				{
				case AxisValueType.Number:
					valueLabelText = value.ToString(format);
					break;
				case AxisValueType.Time:
				case AxisValueType.DateTime:
				{
					// Negative times are shown as "- " followed by the absolute value.
					if (value < 0.0)
					{
						valueLabelText = "- ";
						value = 0.0 - value;
					}
					// The value is taken as seconds from the DateTime origin. For example, 90 with
					// format "mm:ss" gives "01:30".
					TimeSpan timeSpan = TimeSpan.FromSeconds(value);
					DateTime dateTime = new DateTime(timeSpan.Ticks);
					// A format of one character or less falls back to the default DateTime text.
					if (1 < format.Length)
					{
						valueLabelText += dateTime.ToString(format);
					}
					else
					{
						valueLabelText += dateTime.ToString();
					}
					break;
				}
				case AxisValueType.MapCoordsDegrees:
				case AxisValueType.MapCoordsDegNESW:
				case AxisValueType.MapCoordsDegMinSecNESW:
				case AxisValueType.MapCoordsDegPadMinSecNESW:
					// Map coordinate types are formatted by AxisBase.qqvfn for the Y dimension.
					valueLabelText = AxisBase.qqvfn(value, format, AxisDimension.Y, 1E-300, valueType);
					break;
				}
			}
		}
		catch (Exception)
		{
			// Any formatting failure, such as a bad format string, becomes the text "n/a".
			valueLabelText = "n/a";
		}
		return valueLabelText;
	}

	/// <summary>
	/// Sizes and places a single box in one call. It follows the same resize and scroll rules as
	/// MeasureLegendBox, but uses the chart's previous size to detect resizes, passes the box
	/// offsets to ksakc, and lets a view with auto-sized margins make room through pckfm.
	/// chart.mlayt and chart.mlays fill ksakc's chart width and height parameters. Sizes are not
	/// clamped to the minimums here.
	/// </summary>
	internal static void ksakh(LightningChart chart, LegendBoxBase legendBox, int columns, int columnWidth, int rows, int rowHeight, out int x, out int y, out int width, out int height, int padding)
	{
		if (legendBox.vighm == UserInteractiveObject.InteractionState.Drag)
		{
			legendBox.wdlfn(LegendBoxPosition.Manual);
		}
		else if (legendBox.m_bAllowMouseResize && legendBox.vighm == UserInteractiveObject.InteractionState.Resize && legendBox.m_bAutoSize)
		{
			legendBox.m_bAutoSize = false;
			legendBox.tahho();
			if (legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				legendBox.m_layout = LegendBoxLayout.Horizontal;
			}
			else if (legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
			{
				legendBox.m_layout = LegendBoxLayout.Vertical;
			}
		}
		// The auto-size height is 8 less than the content formula used by MeasureLegendBox; the
		// scroll check below still uses the full content height.
		if (legendBox.m_bAutoSize)
		{
			height = rows * rowHeight + 2 * padding - 8;
			width = columns * columnWidth + 2 * padding;
			legendBox.vigko = true;
			legendBox.vigkn = true;
		}
		else
		{
			// Manual size: the same keep-or-initialise rule per dimension as MeasureLegendBox.
			int currentHeight;
			if (legendBox.vigko)
			{
				currentHeight = legendBox.m_iHeight;
			}
			else
			{
				height = rows * rowHeight + 2 * padding - 8;
				currentHeight = height;
				legendBox.vigko = true;
			}
			int currentWidth;
			if (legendBox.vigkn)
			{
				currentWidth = legendBox.m_iWidth;
			}
			else
			{
				width = columns * columnWidth + 2 * padding;
				currentWidth = width;
				legendBox.vigkn = true;
			}
			int contentHeight = rows * rowHeight + 2 * padding;
			int contentWidth = columns * columnWidth + 2 * padding;
			int horizontalBarHeight;
			int verticalBarWidth;
			switch (legendBox.m_scrollBarVisibility)
			{
			case LegendBoxBase.LegendBoxScrollBarVisibility.Both:
				horizontalBarHeight = (int)(legendBox.m_horizontalScrollBar.m_size.m_dHeight + 2.0 * (double)legendBox.m_horizontalScrollBar.m_border.m_dWidth);
				verticalBarWidth = (int)(legendBox.m_verticalScrollBar.m_size.m_dWidth + 2.0 * (double)legendBox.m_verticalScrollBar.m_border.m_dWidth);
				break;
			case LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
				horizontalBarHeight = (int)(legendBox.m_horizontalScrollBar.m_size.m_dHeight + 2.0 * (double)legendBox.m_horizontalScrollBar.m_border.m_dWidth);
				verticalBarWidth = 0;
				break;
			case LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
				horizontalBarHeight = 0;
				verticalBarWidth = (int)(legendBox.m_verticalScrollBar.m_size.m_dWidth + 2.0 * (double)legendBox.m_verticalScrollBar.m_border.m_dWidth);
				break;
			default:
				horizontalBarHeight = 0;
				verticalBarWidth = 0;
				break;
			}
			if (contentHeight - 2 * legendBox.m_iBorderWidth > currentHeight - (2 * legendBox.m_iBorderWidth + horizontalBarHeight))
			{
				legendBox.m_verticalScrollBar.m_dMaximum = (ulong)(contentHeight - 2 * legendBox.m_iBorderWidth - 1L);
				legendBox.m_verticalScrollBar.m_dLargeChange = (ulong)(long)(currentHeight - (2 * legendBox.m_iBorderWidth + horizontalBarHeight));
			}
			else
			{
				legendBox.m_verticalScrollBar.m_dValue = 0.0;
				legendBox.m_verticalScrollBar.m_dLargeChange = legendBox.m_verticalScrollBar.m_dMaximum + 1.0;
			}
			if (contentWidth - 2 * legendBox.m_iBorderWidth > currentWidth - (2 * legendBox.m_iBorderWidth + verticalBarWidth))
			{
				legendBox.m_horizontalScrollBar.m_dMaximum = (ulong)(contentWidth - 2 * legendBox.m_iBorderWidth - 1L);
				legendBox.m_horizontalScrollBar.m_dLargeChange = (ulong)(long)(currentWidth - (2 * legendBox.m_iBorderWidth + verticalBarWidth));
			}
			else
			{
				legendBox.m_horizontalScrollBar.m_dValue = 0.0;
				legendBox.m_horizontalScrollBar.m_dLargeChange = legendBox.m_horizontalScrollBar.m_dMaximum + 1.0;
			}
			height = currentHeight;
			width = currentWidth;
		}
		// The out values are stored in the box before the position is worked out.
		legendBox.m_iHeight = height;
		legendBox.m_iWidth = width;
		// The chart's previous size is updated here, so after the first box of a resize later
		// calls take the other branches.
		if (chart.m_dChartPreviousHeight != chart.ActualHeight || chart.m_dChartPreviousWidth != chart.ActualWidth)
		{
			if (legendBox.vigif)
			{
				x = legendBox.vigkk;
				y = legendBox.vigkj;
			}
			else
			{
				ViewBase view = legendBox.viggx as ViewBase;
				// pckfm receives the box size plus 8 each way and is called before ksakc computes
				// the position.
				if (view.m_bAutoSizeMargins)
				{
					view.pckfm(width + 8, height + 8, legendBox);
				}
				// The box's own offsets are added to the preset position, unlike PlaceLegendBox,
				// which passes zero.
				PointInt position = ksakc(legendBox.m_position, legendBox.viggx as ViewBase, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.mlayt, chart.mlays);
				x = position.X;
				y = position.Y;
			}
			chart.m_dChartPreviousHeight = chart.ActualHeight;
			chart.m_dChartPreviousWidth = chart.ActualWidth;
		}
		else if (legendBox.vigif)
		{
			// During a drag the position follows the pointer, and chart.mlayr is incremented once
			// per call.
			if (legendBox.vighm == UserInteractiveObject.InteractionState.Drag)
			{
				PointInt dragPosition = new PointInt(legendBox.vight + legendBox.vighv, legendBox.vighu + legendBox.vighw);
				if (legendBox.vighm == UserInteractiveObject.InteractionState.Drag)
				{
					chart.mlayr++;
				}
				x = dragPosition.X;
				y = dragPosition.Y;
			}
			else
			{
				x = legendBox.vigkk;
				y = legendBox.vigkj;
			}
			// The user position becomes the box offset.
			legendBox.m_offset.X = x;
			legendBox.m_offset.Y = y;
		}
		else
		{
			ViewBase view = legendBox.viggx as ViewBase;
			if (view.m_bAutoSizeMargins)
			{
				view.pckfm(width + 8, height + 8, legendBox);
			}
			PointInt position = ksakc(legendBox.m_position, legendBox.viggx as ViewBase, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.mlayt, chart.mlays);
			x = position.X;
			y = position.Y;
		}
		legendBox.vigkk = x;
		legendBox.vigkj = y;
		// tahhu runs only when the size differs from the last recorded one, then the new size is
		// recorded.
		if (width != legendBox.vigkl || height != legendBox.vigkm)
		{
			legendBox.tahhu();
			legendBox.vigkl = width;
			legendBox.vigkm = height;
		}
	}
}
