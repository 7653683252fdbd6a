/*
 * Measures and places the legend boxes of an XY chart view in two passes. Calculate first visits
 * every box: it loads fonts, measures titles and any intensity palette scale, builds the row and
 * column grid in CalculateRowsAndColumns, and writes the size and grid values onto the box's XBC
 * object. UpdateAutoSpacing then collects how much room boxes need along each edge. The second
 * pass positions each box from those sizes, either through CalculatePosition or from stored or
 * dragged coordinates, and spacing is gathered again. The view and the chart size are instance
 * state shared by these steps, while the static helpers, including LayoutLegendBox, work only on
 * their arguments.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;

namespace A
{
    /// <summary>
    /// Measures and positions the legend boxes of a chart view.
    /// </summary>
    internal class LegendBoxLayoutCalculator
    {
        internal const string FreeformLinesCategory = "Freeform lines";
        internal const string PointLinesCategory = "Point lines";
        internal const string SampleDataCategory = "Sample data";
        internal const string ConstantLinesCategory = "Constant lines";
        internal const string BarsCategory = "Bars";
        internal const string BandsCategory = "Bands";
        internal const string AreasCategory = "Areas";
        internal const string HighLowsCategory = "High/Low's";
        internal const string IntensityGridsCategory = "Intensity grids";
        internal const string IntensityMeshesCategory = "Intensity meshes";
        internal const string PolygonsCategory = "Polygons";
        internal const string PersistenceLayersCategory = "Persistence layers";
        internal const string StockCategory = "Stock";
        internal const string LineCollectionCategory = "Line Collection";
        internal const int ItemSpacing = 4;

        /// <summary>
        /// View being laid out, assigned at the start of Calculate. UpdateAutoSpacing,
        /// MeasureLegendBox and PositionLegendBox dereference it directly, so they depend on
        /// Calculate having set it. Clear sets it back to null.
        /// </summary>
        private ViewXY m_view;
        /// <summary>
        /// Chart size truncated to whole pixels. MeasureLegendBox and PositionLegendBox each
        /// overwrite these from their width and height arguments before use, so 640.7 becomes 640.
        /// </summary>
        private int m_iChartWidth;
        private int m_iChartHeight;
        /// <summary>
        /// Largest room needed by boxes docked at each chart edge. UpdateAutoSpacing resets these
        /// to zero and refills them when automatic legend spacing is on. Top and bottom values
        /// count the box height plus twice its border width; left and right values take the stored
        /// box width unchanged.
        /// </summary>
        internal float TopSpace;
        internal float RightSpace;
        internal float BottomSpace;
        internal float LeftSpace;
        /// <summary>
        /// Per-graph top and bottom room for boxes docked inside the graph area, indexed by
        /// GetSegmentIndex. UpdateAutoSpacing sizes them as one slot for Layered axes, one per Y
        /// axis for Stacked and one per segment for Segmented. It sets both to null when the view
        /// has no axis layout.
        /// </summary>
        internal float[] GraphTopSpaces;
        internal float[] GraphBottomSpaces;
        internal float Spacing;
        /// <summary>
        /// Chart size seen by the last PositionLegendBox call that took its size-change branch.
        /// Starting at double.MinValue makes the first call count as a size change, since no real
        /// width or height equals it.
        /// </summary>
        private double m_dPreviousHeight = double.MinValue;
        private double m_dPreviousWidth = double.MinValue;

        /// <summary>
        /// Runs the full layout for the view's legend boxes. Every box is measured before any is
        /// positioned, because PositionLegendBox reads the width and height that MeasureLegendBox
        /// leaves in XBC. UpdateAutoSpacing runs after each pass, so edge spacing reflects the
        /// fresh sizes both before and after placement. An empty or null box list returns straight
        /// away, with only m_view updated.
        /// </summary>
        public void Calculate(ViewXY view, LightningChartUltimate.GD measureText, double width, double height, int margin, float scale)
        {
            m_view = view;
            if (m_view.m_listLegendBoxes == null || m_view.m_listLegendBoxes.Count < 1)
            {
                return;
            }
            for (int index = 0; index < m_view.m_listLegendBoxes.Count; index++)
            {
                // A box whose F is null gets XDC called with the view before it is measured.
                if (m_view.m_listLegendBoxes[index].F == null)
                {
                    m_view.m_listLegendBoxes[index].XDC(m_view);
                }
                // The checkbox size scales with the chart's scale factor and is truncated: NTB 12
                // at scale 1.5 gives PTB 18. MeasureLegendBox reads PTB, so this assignment has to
                // come first.
                m_view.m_listLegendBoxes[index].PTB = (int)(m_view.m_listLegendBoxes[index].NTB * scale);
                MeasureLegendBox(index, measureText, width, height, margin, scale);
            }
            // Runs between the passes so the edge spaces already reflect the new box sizes while
            // positions are computed.
            UpdateAutoSpacing();
            if (m_view.m_listLegendBoxes != null && 0 < m_view.m_listLegendBoxes.Count)
            {
                for (int index = 0; index < m_view.m_listLegendBoxes.Count; index++)
                {
                    PositionLegendBox(index, measureText, width, height, margin);
                }
            }
            UpdateAutoSpacing();
        }

        /// <summary>
        /// Drops the view reference. UpdateAutoSpacing reads m_view without a null check, so it
        /// needs a later Calculate call to set a view again before it runs.
        /// </summary>
        public void Clear()
        {
            m_view = null;
        }

        /// <summary>
        /// Recomputes the edge and per-graph spacing from the boxes' stored sizes, keeping the
        /// largest value seen for each side. Nothing changes when automatic spacing is off, so the
        /// previous values stay in place. Graph-docked positions and the graph margin positions
        /// count only when a per-graph array was allocated in this call for the current Y axis
        /// layout.
        /// </summary>
        public void UpdateAutoSpacing()
        {
            if (!m_view.m_bAutoSpaceLegendBoxes)
            {
                return;
            }
            TopSpace = 0f;
            RightSpace = 0f;
            BottomSpace = 0f;
            LeftSpace = 0f;
            bool graphSpacesAvailable = false;
            // Layered is the fallback when the view has no axis layout; in that case the arrays
            // are set to null below and graph-docked boxes are skipped.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_view.m_axisLayout != null)
            {
                yAxesLayout = m_view.m_axisLayout.m_YAxesLayout;
                // A Segmented layout with no segments, or a Stacked layout with no Y axes, matches
                // no branch. The arrays from the previous call then stay in place and
                // graphSpacesAvailable stays false.
                if (yAxesLayout == YAxesLayout.Segmented && m_view.m_axisLayout.m_listYAxisSegments != null && 0 < m_view.m_axisLayout.m_listYAxisSegments.Count)
                {
                    GraphTopSpaces = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
                    GraphBottomSpaces = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
                    graphSpacesAvailable = true;
                }
                else if (yAxesLayout == YAxesLayout.Layered)
                {
                    GraphTopSpaces = new float[1];
                    GraphBottomSpaces = new float[1];
                    graphSpacesAvailable = true;
                }
                else if (yAxesLayout == YAxesLayout.Stacked && m_view.m_listYAxes != null && 0 < m_view.m_listYAxes.Count)
                {
                    GraphTopSpaces = new float[m_view.m_listYAxes.Count];
                    GraphBottomSpaces = new float[m_view.m_listYAxes.Count];
                    graphSpacesAvailable = true;
                }
            }
            else
            {
                GraphTopSpaces = null;
                GraphBottomSpaces = null;
            }

            IList<LegendBoxXY> legendBoxes = m_view.m_listLegendBoxes;
            if (legendBoxes == null)
            {
                legendBoxes = ZB<LegendBoxXY>.A;
            }
            foreach (LegendBoxXY legendBox in legendBoxes)
            {
                // The height used for top and bottom docking includes the border on both sides: a
                // stored height of 60 with a border width of 2 gives 64.
                int boxHeight = legendBox.XBC.H + legendBox.m_iBorderWidth * 2;
                switch (legendBox.m_position)
                {
                    case LegendBoxPosition.TopLeft:
                    case LegendBoxPosition.TopCenter:
                    case LegendBoxPosition.TopRight:
                        if (TopSpace < boxHeight)
                        {
                            TopSpace = boxHeight;
                        }
                        break;
                    case LegendBoxPosition.BottomLeft:
                    case LegendBoxPosition.BottomCenter:
                    case LegendBoxPosition.BottomRight:
                        if (BottomSpace < boxHeight)
                        {
                            BottomSpace = boxHeight;
                        }
                        break;
                    // Left and right docking compare the stored box width without adding the
                    // border, unlike the top and bottom cases.
                    case LegendBoxPosition.LeftCenter:
                        if (LeftSpace < legendBox.XBC.F)
                        {
                            LeftSpace = legendBox.XBC.F;
                        }
                        break;
                    // Graph margin positions share LeftSpace and RightSpace with the chart-edge
                    // positions, but they count only when a per-graph array exists.
                    case LegendBoxPosition.GraphLeftMarginCenter:
                        if (graphSpacesAvailable && LeftSpace < legendBox.XBC.F)
                        {
                            LeftSpace = legendBox.XBC.F;
                        }
                        break;
                    case LegendBoxPosition.RightCenter:
                        if (RightSpace < legendBox.XBC.F)
                        {
                            RightSpace = legendBox.XBC.F;
                        }
                        break;
                    case LegendBoxPosition.GraphRightMarginCenter:
                        if (graphSpacesAvailable && RightSpace < legendBox.XBC.F)
                        {
                            RightSpace = legendBox.XBC.F;
                        }
                        break;
                    case LegendBoxPosition.GraphTopLeft:
                    case LegendBoxPosition.GraphTopCenter:
                    case LegendBoxPosition.GraphTopRight:
                        // A graph-docked box raises only the slot that GetSegmentIndex picks for
                        // it, and the tallest box for each slot wins.
                        if (graphSpacesAvailable)
                        {
                            int segment = GetSegmentIndex(yAxesLayout, legendBox);
                            if (GraphTopSpaces[segment] < boxHeight)
                            {
                                GraphTopSpaces[segment] = boxHeight;
                            }
                        }
                        break;
                    case LegendBoxPosition.GraphBottomLeft:
                    case LegendBoxPosition.GraphBottomCenter:
                    case LegendBoxPosition.GraphBottomRight:
                        if (graphSpacesAvailable)
                        {
                            int segment = GetSegmentIndex(yAxesLayout, legendBox);
                            if (GraphBottomSpaces[segment] < boxHeight)
                            {
                                GraphBottomSpaces[segment] = boxHeight;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Picks which per-graph slot a graph-docked box counts toward. Layered layouts share slot
        /// 0. Stacked layouts use the box's segment index when it lies within the Y axis list and 0
        /// otherwise, so index 5 with three axes falls back to 0. Segmented layouts return the
        /// box's index as it is, and any other layout gives 0.
        /// </summary>
        private int GetSegmentIndex(YAxesLayout yAxesLayout, LegendBoxXY legendBox)
        {
            if (yAxesLayout == YAxesLayout.Layered)
            {
                return 0;
            }
            if (yAxesLayout == YAxesLayout.Stacked)
            {
                if (0 <= legendBox.m_iSegmentIndex && legendBox.m_iSegmentIndex < m_view.m_listYAxes.Count)
                {
                    return legendBox.m_iSegmentIndex;
                }
            }
            else if (yAxesLayout == YAxesLayout.Segmented)
            {
                return legendBox.m_iSegmentIndex;
            }
            return 0;
        }

        /// <summary>
        /// Sizes one legend box and records the result on its XBC object: width and height,
        /// columns, rows, row height, column width, title metrics and the intensity title, scale
        /// and units offsets. A new YH object replaces XBC before the visibility check. An
        /// invisible box therefore gets a fresh one, but nothing further is written to it. Returns
        /// false for a null or invisible box and true once the size is stored.
        /// </summary>
        private bool MeasureLegendBox(int index, LightningChartUltimate.GD measureText, double width, double height, int margin, float scale)
        {
            m_iChartWidth = (int)width;
            m_iChartHeight = (int)height;
            LegendBoxXY legendBox = m_view.m_listLegendBoxes[index];
            if (legendBox == null)
            {
                return false;
            }
            legendBox.XBC = new YH(legendBox, measureText, scale);
            if (!legendBox.m_bVisible)
            {
                return false;
            }

            int titleHeight = 0;
            int unitsHeight = 0;
            int labelHeight = 0;
            int itemWidth = 0;
            int itemHeight = 0;
            int titleLineCount = 0;
            PointInt titlePosition = default(PointInt);
            PointInt scalePosition = default(PointInt);
            PointInt unitsPosition = default(PointInt);

            // Each of the four fonts calls LSE while its m_fontWinforms is still null. The Font
            // objects are read only after these calls, and PositionLegendBox repeats the same
            // step.
            if (legendBox.m_fontSeriesTitle.m_fontWinforms == null)
            {
                legendBox.m_fontSeriesTitle.LSE();
            }
            if (legendBox.m_fontCategory.m_fontWinforms == null)
            {
                legendBox.m_fontCategory.LSE();
            }
            if (legendBox.m_fontUnitsText.m_fontWinforms == null)
            {
                legendBox.m_fontUnitsText.LSE();
            }
            if (legendBox.m_fontValueText.m_fontWinforms == null)
            {
                legendBox.m_fontValueText.LSE();
            }
            Font seriesTitleFont = legendBox.m_fontSeriesTitle.m_fontWinforms;
            Font categoryFont = legendBox.m_fontCategory.m_fontWinforms;
            Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            int seriesTitleHeight = XH.PC(seriesTitleFont, measureText);
            int categoryHeight = XH.PC(categoryFont, measureText);
            int rowHeight = seriesTitleHeight;
            // Checkboxes need PTB plus 4 pixels of height: a 16-pixel title with PTB 18 gives a
            // 22-pixel row.
            if (legendBox.m_bShowCheckboxes)
            {
                rowHeight = Math.Max(rowHeight, legendBox.PTB + 4);
            }
            // With any categorization, the row height is set to the larger of the title and
            // category font heights, replacing the checkbox height chosen above. For title 16,
            // category 14 and PTB 18 the row becomes 16 here.
            if (legendBox.m_enumCategorization != LegendBoxCategorization.None)
            {
                rowHeight = Math.Max(seriesTitleHeight, categoryHeight);
            }

            // The view's CDC list is created empty when null, so the copies and loops over it
            // below need no null checks.
            if (m_view.CDC == null)
            {
                m_view.CDC = new List<PersistentSeriesRenderingLayerBase>();
            }
            // Intensity items combine this box's intensity series from WPE(index) with every layer
            // in CDC. The layers are not filtered by legend box index, so the same layers enter
            // every box's list.
            List<IntensitySeriesBase> intensitySeries = new List<IntensitySeriesBase>(m_view.WPE(index));
            List<object> intensityItems = new List<object>(intensitySeries.Count + m_view.CDC.Count);
            intensityItems.AddRange(intensitySeries);
            intensityItems.AddRange(m_view.CDC.ToArray());
            int intensityLayerCount = 0;
            // The palette scale is measured only when the box has a visible intensity scale object
            // and there is at least one intensity item.
            bool showIntensityScale = legendBox.m_legendBoxIntensityScale != null && legendBox.m_legendBoxIntensityScale.m_bVisible && 0 < intensityItems.Count;
            // Becomes false as soon as one non-intensity series of this box is shown in the
            // legend. MeasureIntensityItemWidth uses it to decide whether icon room is added in
            // vertical layouts.
            bool onlyIntensitySeries = true;
            IList<SeriesBaseXY> seriesList = m_view.XPE(index);
            foreach (SeriesBaseXY series in seriesList)
            {
                if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox)
                {
                    onlyIntensitySeries = false;
                    break;
                }
            }

            // This block runs whenever intensity items exist, even when the scale is hidden; in
            // that case only title line counts are taken.
            if (0 < intensityItems.Count)
            {
                int titleWidth = 0;
                int unitsWidth = 0;
                int minLabelMaxWidth = 0;
                int minLabelWidth = 0;
                int lastLabelMaxWidth = 0;
                int minLabelHeight = 0;
                int lastLabelWidth = 0;
                // The scale border counts both sides: a border of 2 gives 4.
                int scaleBorderWidth = legendBox.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;
                bool hasLabels = false;
                foreach (object item in intensityItems)
                {
                    ValueRangePalette palette;
                    BorderedFilledTitle title;
                    string unitsText;
                    IntensitySeriesBase series = item as IntensitySeriesBase;
                    // Series hidden from the legend are skipped entirely. Layers are counted in
                    // intensityLayerCount before their text-visibility check, so a layer with
                    // hidden text still gives vertical SeriesType layouts a category row.
                    if (series != null)
                    {
                        if (!series.m_bShowInLegendBox)
                        {
                            continue;
                        }
                        palette = series.m_palette;
                        title = series.m_title;
                        unitsText = series.m_strUnitsText;
                    }
                    else
                    {
                        PersistentSeriesRenderingIntensityLayer layer = item as PersistentSeriesRenderingIntensityLayer;
                        if (layer == null)
                        {
                            continue;
                        }
                        intensityLayerCount++;
                        if (!layer.m_bShowTextInLegendBox)
                        {
                            continue;
                        }
                        palette = layer.m_palette;
                        title = layer.m_titleItem.BTB;
                        unitsText = layer.m_strUnitsText;
                    }
                    // With a visible scale each item feeds MeasureIntensityScale, whose ref
                    // arguments keep running values across items. The layout below therefore sees
                    // the widest title, labels and units of all items, and hasLabels becomes true
                    // if any palette has labels.
                    if (showIntensityScale)
                    {
                        MeasureIntensityScale(legendBox, legendBox.m_legendBoxIntensityScale, onlyIntensitySeries, legendBox.m_layout, 4, seriesTitleFont, unitsFont, valueFont, scaleBorderWidth, item, palette, title, unitsText, measureText, ref titleWidth, ref titleHeight, ref unitsWidth, ref unitsHeight, ref minLabelMaxWidth, ref labelHeight, ref minLabelWidth, ref lastLabelMaxWidth, ref minLabelHeight, ref lastLabelWidth, ref itemWidth, ref itemHeight, ref titleLineCount);
                        hasLabels |= HasPaletteLabels(palette);
                    }
                    else
                    {
                        // Without a scale, only the largest title line count is tracked: a title
                        // with one newline gives 2.
                        string[] lines = title.m_strTitleText.Split('\n');
                        if (titleLineCount < lines.Length)
                        {
                            titleLineCount = lines.Length;
                        }
                    }
                }
                // Offsets are laid out once from the combined maxima, not once per item.
                if (showIntensityScale)
                {
                    LayoutIntensityScale(legendBox, legendBox.m_legendBoxIntensityScale, titleWidth, titleHeight, unitsWidth, unitsHeight, minLabelMaxWidth, labelHeight, minLabelWidth, lastLabelMaxWidth, minLabelHeight, lastLabelWidth, itemWidth, itemHeight, hasLabels, unitsFont, scaleBorderWidth, measureText, ref titlePosition, ref scalePosition, ref unitsPosition);
                }
                else if (legendBox.m_bShowCheckboxes)
                {
                    titlePosition.X = legendBox.PTB + 8;
                    titlePosition.Y = rowHeight / 2 - seriesTitleHeight / 2;
                }
            }

            // Row height has a floor of five pixels plus twice the caller's margin, so margin 3
            // gives at least 11. It then grows to the tallest intensity item.
            rowHeight = Math.Max(rowHeight, 5 + margin * 2);
            rowHeight = Math.Max(rowHeight, itemHeight);
            int columns = 1;
            int rows = 1;
            int columnWidth = 1;
            // The grid is computed while the caller's margin is still in effect for row height.
            // The margin used for the box size is replaced on the next line.
            CalculateRowsAndColumns(legendBox, m_view, m_iChartWidth, m_iChartHeight, seriesList, measureText, itemWidth, seriesTitleFont, categoryFont, rowHeight, intensityItems, intensityLayerCount, index, ref columns, ref rows, ref columnWidth);
            // From here, margin is the box's own inner padding: border width 1 gives 6 pixels on
            // each side.
            margin = legendBox.m_iBorderWidth + 5;
            // A box being dragged switches its position to Manual through BHC. A mouse resize of
            // an auto-sized box that allows resizing turns auto size off and calls LBE. It then
            // drops the span layouts to plain Horizontal or Vertical and writes the new layout
            // back to the Layout property.
            if (legendBox.I == MouseItemBase.ObjectMouseState.Drag)
            {
                legendBox.BHC(LegendBoxPosition.Manual);
            }
            else if (legendBox.m_bAllowMouseResize && legendBox.I == MouseItemBase.ObjectMouseState.Resize && legendBox.m_bAutoSize)
            {
                legendBox.m_bAutoSize = false;
                legendBox.LBE();
                if (legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    legendBox.m_layout = LegendBoxLayout.Horizontal;
                }
                else if (legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    legendBox.m_layout = LegendBoxLayout.Vertical;
                }
                legendBox.JUB = true;
                legendBox.SetCurrentValue(LegendBoxBase.LayoutProperty, legendBox.m_layout);
                legendBox.JUB = false;
            }

            int boxHeight;
            int boxWidth;
            // Auto-sized boxes take the full content size: 3 rows of 22 and 2 columns of 120 with
            // margin 6 give 78 by 252. AUB and ZTB are set so that a later switch to manual size
            // starts from these stored numbers.
            if (legendBox.m_bAutoSize)
            {
                boxHeight = rows * rowHeight + 2 * margin;
                boxWidth = columns * columnWidth + 2 * margin;
                legendBox.AUB = true;
                legendBox.ZTB = true;
            }
            else
            {
                // A manually sized box takes the content size only while its AUB or ZTB flag is
                // unset, and afterwards keeps its stored height and width. The scroll bars are
                // then fitted to the content size against the box size.
                if (!legendBox.AUB)
                {
                    boxHeight = rows * rowHeight + 2 * margin;
                    legendBox.AUB = true;
                }
                else
                {
                    boxHeight = legendBox.m_iHeight;
                }
                if (!legendBox.ZTB)
                {
                    boxWidth = columns * columnWidth + 2 * margin;
                    legendBox.ZTB = true;
                }
                else
                {
                    boxWidth = legendBox.m_iWidth;
                }
                UpdateScrollBars(legendBox, columns * columnWidth + 2 * margin, rows * rowHeight + 2 * margin, boxWidth, boxHeight);
            }
            // Sizes below the LegendBoxBase minimums FUB and GUB are raised to them. This covers a
            // horizontal box with no entries, where columns is 0 and the width would be just the
            // padding.
            if (boxWidth < LegendBoxBase.FUB)
            {
                boxWidth = LegendBoxBase.FUB;
            }
            if (boxHeight < LegendBoxBase.GUB)
            {
                boxHeight = LegendBoxBase.GUB;
            }
            // The size goes to the plain fields and, with JUB set only around the calls, to the
            // Height and Width dependency properties through SetCurrentValue.
            legendBox.m_iHeight = boxHeight;
            legendBox.m_iWidth = boxWidth;
            legendBox.JUB = true;
            legendBox.SetCurrentValue(LegendBoxBase.HeightProperty, boxHeight);
            legendBox.SetCurrentValue(LegendBoxBase.WidthProperty, boxWidth);
            legendBox.JUB = false;
            // XBC receives what the positioning pass and UpdateAutoSpacing read later: width and
            // height, grid counts, row height, column width, title metrics and the intensity
            // offsets.
            legendBox.XBC.F = boxWidth;
            legendBox.XBC.H = boxHeight;
            legendBox.XBC.L = columns;
            legendBox.XBC.J = rows;
            legendBox.XBC.K = rowHeight;
            legendBox.XBC.M = columnWidth;
            legendBox.XBC.O = seriesTitleHeight;
            legendBox.XBC.P = titleLineCount;
            legendBox.XBC.T = titleHeight;
            legendBox.XBC.LB = scalePosition;
            legendBox.XBC.KB = titlePosition;
            legendBox.XBC.MB = unitsPosition;
            return true;
        }

        /// <summary>
        /// Places one measured box. Its coordinates are stored in WTB and VTB and in XBC, along
        /// with the series list, intensity items and fonts; null or invisible boxes are skipped. On
        /// a chart size change, a box with LB set keeps its stored coordinates and the others are
        /// recomputed. Without a size change, a dragged box with LB set follows the mouse, other
        /// boxes with LB set keep WTB and VTB, and the rest are recomputed through
        /// CalculatePosition.
        /// </summary>
        private void PositionLegendBox(int index, LightningChartUltimate.GD measureText, double width, double height, int margin)
        {
            m_iChartWidth = (int)width;
            m_iChartHeight = (int)height;
            LegendBoxXY legendBox = m_view.m_listLegendBoxes[index];
            if (legendBox == null)
            {
                return;
            }
            if (!legendBox.m_bVisible)
            {
                return;
            }
            IList<SeriesBaseXY> seriesList = m_view.XPE(index);
            // Fonts are loaded the same way as in MeasureLegendBox; only the category and series
            // title fonts are kept, for XBC.
            if (legendBox.m_fontSeriesTitle.m_fontWinforms == null)
            {
                legendBox.m_fontSeriesTitle.LSE();
            }
            if (legendBox.m_fontCategory.m_fontWinforms == null)
            {
                legendBox.m_fontCategory.LSE();
            }
            if (legendBox.m_fontUnitsText.m_fontWinforms == null)
            {
                legendBox.m_fontUnitsText.LSE();
            }
            if (legendBox.m_fontValueText.m_fontWinforms == null)
            {
                legendBox.m_fontValueText.LSE();
            }
            Font seriesTitleFont = legendBox.m_fontSeriesTitle.m_fontWinforms;
            Font categoryFont = legendBox.m_fontCategory.m_fontWinforms;
            if (m_view.CDC == null)
            {
                m_view.CDC = new List<PersistentSeriesRenderingLayerBase>();
            }
            // The intensity item list is rebuilt exactly as during measuring and handed to XBC at
            // the end.
            List<IntensitySeriesBase> intensitySeries = new List<IntensitySeriesBase>(m_view.WPE(index));
            List<object> intensityItems = new List<object>(intensitySeries.Count + m_view.CDC.Count);
            intensityItems.AddRange(intensitySeries);
            intensityItems.AddRange(m_view.CDC.ToArray());

            PointInt position;
            int x = 0;
            int y = 0;
            // The size-change test compares against the last recorded size. The record is updated
            // inside the per-box loop, so only the first visible box in a Calculate call after a
            // resize takes this branch. Later boxes compare equal and go through the branches
            // below.
            if (m_dPreviousHeight != height || m_dPreviousWidth != width)
            {
                if (legendBox.LB)
                {
                    x = legendBox.WTB;
                    y = legendBox.VTB;
                }
                else
                {
                    // A recomputed position passes zero offsets and zero margin, so only the
                    // docking rule and the shadow decide the point. AdjustForChartTitle then adds
                    // or removes room for the chart title.
                    position = CalculatePosition(legendBox.m_position, m_view, 0, 0, 0, legendBox.m_shadow, legendBox.XBC.F, legendBox.XBC.H, m_iChartWidth, m_iChartHeight);
                    x = position.X;
                    y = position.Y;
                    y = AdjustForChartTitle(legendBox.m_position, m_view.F as LightningChartUltimate, y);
                }
                m_dPreviousHeight = height;
                m_dPreviousWidth = width;
            }
            else if (legendBox.LB)
            {
                // While dragging, the new point is Q + U by T + V, and the border rectangle is
                // turned into relative values. AB is X over the chart width minus the right
                // margin: X 300 in an 800-wide chart with a 40-pixel right margin gives about
                // 0.39. EB does the same vertically.
                if (legendBox.I == MouseItemBase.ObjectMouseState.Drag)
                {
                    position = new PointInt(legendBox.Q + legendBox.U, legendBox.T + legendBox.V);
                    legendBox.AB = (float)legendBox.m_borderRect.X / (float)(m_iChartWidth - m_view.m_iMarginRight);
                    legendBox.EB = (float)legendBox.m_borderRect.Y / (float)(m_iChartHeight - m_view.m_iMarginBottom);
                    // BB is true at or left of the left margin, and CB at or beyond the right
                    // margin line. DB is true while Y lies between the top margin and the bottom
                    // margin line, both ends included.
                    legendBox.BB = legendBox.m_borderRect.X <= m_view.m_iMarginLeft;
                    legendBox.CB = m_iChartWidth - m_view.m_iMarginRight <= legendBox.m_borderRect.X;
                    legendBox.DB = m_view.m_iMarginTop <= legendBox.m_borderRect.Y && !(legendBox.m_borderRect.Y > m_iChartHeight - m_view.m_iMarginBottom);
                    x = position.X;
                    y = position.Y;
                }
                else
                {
                    x = legendBox.WTB;
                    y = legendBox.VTB;
                }
                // The chosen coordinates are written back as the box offset, both to the fields
                // and, with JUB set, to the Offset object's X and Y properties.
                legendBox.m_offset.m_iX = x;
                legendBox.m_offset.m_iY = y;
                legendBox.JUB = true;
                legendBox.Offset.SetCurrentValue(PointIntXY.XProperty, x);
                legendBox.Offset.SetCurrentValue(PointIntXY.YProperty, y);
                legendBox.JUB = false;
            }
            else
            {
                // Without a size change, a box without LB set is recomputed the same way, but
                // legendBox.F cast to ViewBase is passed as the view.
                position = CalculatePosition(legendBox.m_position, legendBox.F as ViewBase, 0, 0, 0, legendBox.m_shadow, legendBox.XBC.F, legendBox.XBC.H, m_iChartWidth, m_iChartHeight);
                x = position.X;
                y = position.Y;
                y = AdjustForChartTitle(legendBox.m_position, m_view.F as LightningChartUltimate, y);
            }
            // WTB and VTB end up holding the point used this time, which the LB branches read on
            // later calls.
            legendBox.WTB = x;
            legendBox.VTB = y;
            // GHC on the view runs once per size change. The stored width and height are compared
            // with XTB and YTB, which are updated right after, so an unchanged size skips the
            // call.
            if (legendBox.XBC.F != legendBox.XTB || legendBox.XBC.H != legendBox.YTB)
            {
                m_view.GHC();
                legendBox.XTB = legendBox.XBC.F;
                legendBox.YTB = legendBox.XBC.H;
            }

            double xValue;
            double yValue;
            // The box's own AxisX in MB and AxisY in NB are used when set; otherwise the view's
            // first X and Y axes are used. The pixel point is passed through each axis's FRC, and
            // the resulting pair is kept in KB.
            AxisX xAxis = legendBox.MB;
            AxisY yAxis = legendBox.NB;
            if (xAxis == null)
            {
                xAxis = m_view.m_listXAxes != null ? m_view.m_listXAxes[0] : null;
            }
            if (yAxis == null)
            {
                yAxis = m_view.m_listYAxes != null ? m_view.m_listYAxes[0] : null;
            }
            xAxis.FRC(x, out xValue, false);
            yAxis.FRC((float)y, out yValue);
            legendBox.KB = new PointDouble2D(xValue, yValue);
            // XBC gets the final point and the caller's margin, not the border-based padding used
            // while measuring, plus the series list, intensity items and fonts.
            legendBox.XBC.A = x;
            legendBox.XBC.C = y;
            legendBox.XBC.I = margin;
            legendBox.XBC.PB = seriesList;
            legendBox.XBC.QB = intensityItems;
            legendBox.XBC.GB = categoryFont;
            legendBox.XBC.HB = seriesTitleFont;
        }

        /// <summary>
        /// Shifts a top- or bottom-docked box by the chart title's UDB value when the title is
        /// visible. The three Top positions move down when the title's alignment value is 0 to 4,
        /// and the three Bottom positions move up when it is 7 to 11. With UDB 30 and y 5, a
        /// TopLeft box moves to 35. Other positions, a null chart or a hidden title return y
        /// unchanged.
        /// </summary>
        private static int AdjustForChartTitle(LegendBoxPosition position, LightningChartUltimate chart, int y)
        {
            if (chart == null || chart.m_title == null || !chart.m_title.m_bVisible)
            {
                return y;
            }
            int align = (int)chart.m_title.m_enumAlign;
            if (position == LegendBoxPosition.TopLeft || position == LegendBoxPosition.TopCenter || position == LegendBoxPosition.TopRight)
            {
                if (0 <= align && align <= 4)
                {
                    return y + (int)chart.m_title.UDB;
                }
            }
            else if (position == LegendBoxPosition.BottomLeft || position == LegendBoxPosition.BottomCenter || position == LegendBoxPosition.BottomRight)
            {
                if (7 <= align && align <= 11)
                {
                    return y - (int)chart.m_title.UDB;
                }
            }
            return y;
        }

        /// <summary>
        /// Counts the legend entries of one box and measures the widest, then turns them into a
        /// column count, row count and column width through the ref arguments. Horizontal layouts
        /// put every entry in one row unless HorizontalRowSpan has to wrap them. Vertical layouts
        /// stack entries by height and split into columns only for VerticalColumnSpan when the
        /// stack is taller than the chart. columnWidth only grows from the caller's value.
        /// </summary>
        private static void CalculateRowsAndColumns(LegendBoxXY legendBox, ViewXY view, int chartWidth, int chartHeight, IList<SeriesBaseXY> seriesList, LightningChartUltimate.GD measureText, int intensityItemWidth, Font seriesTitleFont, Font categoryFont, int rowHeight, List<object> intensityItems, int intensityLayerCount, int legendBoxIndex, ref int columns, ref int rows, ref int columnWidth)
        {
            // Both maxima start at int.MinValue so that Math.Max against columnWidth ignores them
            // when nothing was measured.
            int maxItemWidth = int.MinValue;
            int maxCategoryWidth = int.MinValue;
            string title = "";
            Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            bool onlyIntensitySeries = true;
            foreach (SeriesBaseXY series in seriesList)
            {
                if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox)
                {
                    onlyIntensitySeries = false;
                    break;
                }
            }

            int itemCount = 0;
            // With SeriesType categorization, each series type that has a shown series in this box
            // calls ViewBase.VCE. Each call passes a caption from FN.C, a field of XBC and
            // itemCount by reference, and the types are checked in a fixed order.
            if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
            {
                if (AnyMatch(view.m_listFreeformPointLineSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39227), legendBox.XBC, ref legendBox.XBC.RB, ref itemCount);
                }
                if (AnyMatch(view.m_listPointLineSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39256), legendBox.XBC, ref legendBox.XBC.SB, ref itemCount);
                }
                if (AnyMatch(view.m_listSampleDataSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39279), legendBox.XBC, ref legendBox.XBC.TB, ref itemCount);
                }
                if (AnyMatch(view.m_listConstantLineSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39302), legendBox.XBC, ref legendBox.XBC.UB, ref itemCount);
                }
                if (AnyMatch(view.m_listBarSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39331), legendBox.XBC, ref legendBox.XBC.VB, ref itemCount);
                }
                if (AnyMatch(view.m_listBands, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39340), legendBox.XBC, ref legendBox.XBC.WB, ref itemCount);
                }
                if (AnyMatch(view.m_listAreaSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39351), legendBox.XBC, ref legendBox.XBC.XB, ref itemCount);
                }
                if (AnyMatch(view.m_listHighLowSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39362), legendBox.XBC, ref legendBox.XBC.YB, ref itemCount);
                }
                if (AnyMatch(view.m_listIntensityGridSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39383), legendBox.XBC, ref legendBox.XBC.ZB, ref itemCount);
                }
                if (AnyMatch(view.m_listIntensityMeshSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39414), legendBox.XBC, ref legendBox.XBC.AC, ref itemCount);
                }
                if (AnyMatch(view.m_listPolygonSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39447), legendBox.XBC, ref legendBox.XBC.BC, ref itemCount);
                }
                if (AnyMatch(view.m_listStockStickSeries, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(39464), legendBox.XBC, ref legendBox.XBC.CC, ref itemCount);
                }
                if (AnyMatch(view.m_listLineCollections, s => s.m_bShowInLegendBox && s.m_iLegendBoxIndex == legendBoxIndex))
                {
                    ViewBase.VCE(measureText, FN.C(79674), legendBox.XBC, ref legendBox.XBC.FC, ref itemCount);
                }
                // The intensity layer check looks at every layer in CDC regardless of legend box
                // index.
                if (AnyMatch(view.CDC, layer => layer is PersistentSeriesRenderingIntensityLayer && ((PersistentSeriesRenderingIntensityLayer)layer).m_bShowTextInLegendBox))
                {
                    ViewBase.VCE(measureText, FN.C(39475), legendBox.XBC, ref legendBox.XBC.DC, ref itemCount);
                }
            }

            if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                foreach (SeriesBaseXY series in seriesList)
                {
                    // JGC decides whether a series has a legend entry and supplies its title. Only
                    // entries of this box count, each adding one to itemCount.
                    if (series.JGC(out title) && series.m_iLegendBoxIndex == legendBoxIndex)
                    {
                        itemCount++;
                        Rectangle titleRect = measureText(title, seriesTitleFont);
                        IntensitySeriesBase intensity = series as IntensitySeriesBase;
                        if (intensity != null)
                        {
                            MeasureIntensityItemWidth(legendBox, legendBox.m_legendBoxIntensityScale, onlyIntensitySeries, 4, measureText, ref maxItemWidth, intensity, intensity.m_palette, intensity.m_strUnitsText, ref titleRect);
                        }
                        else
                        {
                            // A plain entry is 4 pixels, plus the checkbox and the icon each with
                            // a 4-pixel gap, plus the title and 4. PTB 12, QTB 16 and an 80-pixel
                            // title give 124.
                            int entryWidth = 4;
                            if (legendBox.m_bShowCheckboxes)
                            {
                                entryWidth += legendBox.PTB + 4;
                            }
                            if (legendBox.m_bShowIcons)
                            {
                                entryWidth += legendBox.QTB + 4;
                            }
                            entryWidth += titleRect.Width + 4;
                            if (maxItemWidth < entryWidth)
                            {
                                maxItemWidth = entryWidth;
                            }
                        }
                    }
                }
                // Intensity layers with visible text each add an entry, and their width depends on
                // where the scale title sits.
                foreach (PersistentSeriesRenderingLayerBase layerBase in view.CDC)
                {
                    PersistentSeriesRenderingIntensityLayer layer = layerBase as PersistentSeriesRenderingIntensityLayer;
                    if (layer == null || !layer.m_bShowTextInLegendBox)
                    {
                        continue;
                    }
                    itemCount++;
                    Rectangle titleRect = measureText(layer.m_titleItem.m_strTitleText, seriesTitleFont);
                    int entryWidth = 4;
                    int maxLabelWidth = 0;
                    int minLabelWidth = 0;
                    int lastLabelWidth = 0;
                    MeasurePaletteLabels(measureText, layerBase, layer.m_palette, valueFont, ref minLabelWidth, ref lastLabelWidth, ref maxLabelWidth);
                    int scaleLength = legendBox.m_legendBoxIntensityScale.m_iScaleSizeDim1;
                    // With the title on top, a checkbox resets the running width to PTB plus 4
                    // instead of adding to the starting 4. The wider of the title and the scale
                    // plus labels is then added with 4 more: scale 100, labels 30 and title 90
                    // give 4 + 134 = 138 without a checkbox.
                    if (legendBox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                    {
                        if (legendBox.m_bShowCheckboxes)
                        {
                            entryWidth = legendBox.PTB + 4;
                        }
                        if (titleRect.Width < scaleLength + maxLabelWidth)
                        {
                            entryWidth += scaleLength + maxLabelWidth + 4;
                        }
                        else
                        {
                            entryWidth += titleRect.Width + 4;
                        }
                    }
                    else
                    {
                        // With the title on the left, the width adds the checkbox, the title's
                        // height, half of the first and last labels, the scale length and 4.
                        if (legendBox.m_bShowCheckboxes)
                        {
                            entryWidth += legendBox.PTB;
                        }
                        entryWidth += titleRect.Height + minLabelWidth / 2 + scaleLength + lastLabelWidth / 2 + 4;
                    }
                    if (maxItemWidth < entryWidth)
                    {
                        maxItemWidth = entryWidth;
                    }
                }
                // With YAxes categorization, each Y axis that holds a shown series of this box
                // adds one entry, and its title can set the widest category.
                if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes && view.m_listYAxes != null && view.m_listYAxes.Count != 0)
                {
                    int axisIndex = -1;
                    foreach (AxisY axis in view.m_listYAxes)
                    {
                        axisIndex++;
                        if (HasLegendSeriesOnYAxis(view, axisIndex, legendBoxIndex))
                        {
                            Rectangle categoryRect = measureText(axis.m_title.m_strTitleText, categoryFont);
                            itemCount++;
                            if (categoryRect.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = categoryRect.Width;
                            }
                        }
                    }
                }
                // Column width is the largest of the caller's value, the widest entry, the widest
                // category and the intensity item width from measuring.
                columnWidth = Math.Max(columnWidth, maxItemWidth);
                columnWidth = Math.Max(columnWidth, maxCategoryWidth);
                columnWidth = Math.Max(columnWidth, intensityItemWidth);
                columns = itemCount;
                rows = 1;
                // HorizontalRowSpan wraps when one row would be wider than the chart. For 10
                // entries of 120 in 500 pixels, rows is 3 and columns is 3; since 3 times 3 is
                // below 10, the loop raises rows to 4. Rows are capped at the entry count first,
                // and the loop stops if columns is 0.
                if (columnWidth * itemCount > chartWidth && legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    rows = (int)Math.Ceiling((float)columnWidth * itemCount / chartWidth);
                    if (rows > itemCount)
                    {
                        rows = itemCount;
                    }
                    columns = (int)Math.Floor((float)itemCount / rows);
                    while (columns > 0 && columns * rows < itemCount)
                    {
                        rows++;
                    }
                }
            }
            else
            {
                // Vertical layouts add one row height per entry into itemsHeight instead of
                // counting entries.
                int itemsHeight = 0;
                foreach (SeriesBaseXY series in seriesList)
                {
                    if (series.JGC(out title) && series.m_iLegendBoxIndex == legendBoxIndex)
                    {
                        Rectangle titleRect = measureText(title, seriesTitleFont);
                        itemsHeight += rowHeight;
                        IntensitySeriesBase intensity = series as IntensitySeriesBase;
                        if (intensity != null)
                        {
                            MeasureIntensityItemWidth(legendBox, legendBox.m_legendBoxIntensityScale, onlyIntensitySeries, 4, measureText, ref maxItemWidth, intensity, intensity.m_palette, intensity.m_strUnitsText, ref titleRect);
                        }
                        else
                        {
                            int entryWidth = 4;
                            entryWidth += titleRect.Width;
                            // A plain entry is 4 pixels plus the title, with 4 more when
                            // categorized, then the checkbox and the icon each with a 4-pixel gap.
                            if (legendBox.m_enumCategorization != LegendBoxCategorization.None)
                            {
                                entryWidth += 4;
                            }
                            if (legendBox.m_bShowCheckboxes)
                            {
                                entryWidth += legendBox.PTB + 4;
                            }
                            if (legendBox.m_bShowIcons)
                            {
                                entryWidth += legendBox.QTB + 4;
                            }
                            if (maxItemWidth < entryWidth)
                            {
                                maxItemWidth = entryWidth;
                            }
                        }
                    }
                }
                foreach (PersistentSeriesRenderingLayerBase layerBase in view.CDC)
                {
                    PersistentSeriesRenderingIntensityLayer layer = layerBase as PersistentSeriesRenderingIntensityLayer;
                    if (layer == null || !layer.m_bShowTextInLegendBox)
                    {
                        continue;
                    }
                    itemsHeight += rowHeight;
                    Rectangle titleRect = measureText(layer.m_titleItem.m_strTitleText, seriesTitleFont);
                    int entryWidth = 4;
                    int maxLabelWidth = 0;
                    // Labels use the layer's m_strLegendBoxValuesFormat directly. The palette
                    // minimum, every step maximum except the last, and the last step are measured,
                    // and the widest of these sets maxLabelWidth.
                    string minLabel = layer.m_palette.m_dMinValue.ToString(layer.m_strLegendBoxValuesFormat);
                    Rectangle labelRect = measureText(minLabel, valueFont);
                    int minLabelWidth = labelRect.Width;
                    int stepCount = layer.m_palette.LTB.Count;
                    for (int step = 0; step < stepCount - 1; step++)
                    {
                        labelRect = measureText(layer.m_palette.LTB[step].m_dMaxValue.ToString(layer.m_strLegendBoxValuesFormat), valueFont);
                        if (maxLabelWidth < labelRect.Width)
                        {
                            maxLabelWidth = labelRect.Width;
                        }
                    }
                    labelRect = measureText(layer.m_palette.LTB[stepCount - 1].m_dMaxValue.ToString(layer.m_strLegendBoxValuesFormat), valueFont);
                    int lastLabelWidth = labelRect.Width;
                    if (maxLabelWidth < minLabelWidth)
                    {
                        maxLabelWidth = minLabelWidth;
                    }
                    if (maxLabelWidth < lastLabelWidth)
                    {
                        maxLabelWidth = lastLabelWidth;
                    }
                    int scaleWidth = legendBox.m_legendBoxIntensityScale.m_iScaleSizeDim2;
                    // A top title picks among three widths. A title narrower than the scale adds
                    // the scale, the labels and two gaps. One narrower than scale plus labels adds
                    // that sum and one gap, and a wider title adds its own width and a gap. With a
                    // checkbox, the start is the larger of PTB and half the first label, plus 4.
                    if (legendBox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                    {
                        if (legendBox.m_bShowCheckboxes)
                        {
                            entryWidth = Math.Max(legendBox.PTB, minLabelWidth / 2) + 4;
                        }
                        if (titleRect.Width < scaleWidth)
                        {
                            entryWidth += scaleWidth + 4 + maxLabelWidth + 4;
                        }
                        else if (titleRect.Width < scaleWidth + maxLabelWidth)
                        {
                            entryWidth += scaleWidth + maxLabelWidth + 4;
                        }
                        else
                        {
                            entryWidth += titleRect.Width + 4;
                        }
                    }
                    else
                    {
                        // A left title reserves the largest of the title's height, half the first
                        // label and the checkbox size. The scale, the widest label and two 4-pixel
                        // gaps follow.
                        int titleSpace = titleRect.Height;
                        titleSpace = Math.Max(titleSpace, minLabelWidth / 2);
                        if (legendBox.m_bShowCheckboxes)
                        {
                            titleSpace = Math.Max(titleSpace, legendBox.PTB);
                        }
                        entryWidth += titleSpace + scaleWidth + 4 + maxLabelWidth + 4;
                    }
                    if (maxItemWidth < entryWidth)
                    {
                        maxItemWidth = entryWidth;
                    }
                }

                // Category rows: SeriesType adds one row per series type shown in this box, plus
                // one for intensity layers when any were counted during measuring. YAxes adds one
                // row per Y axis that holds a shown series of this box.
                int categoriesHeight = 0;
                if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    if (AnyMatch(view.m_listPointLineSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listFreeformPointLineSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listSampleDataSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listConstantLineSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listBands, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listBarSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listAreaSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listHighLowSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listIntensityGridSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listIntensityMeshSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listPolygonSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listStockStickSeries, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (AnyMatch(view.m_listLineCollections, s => s.m_iLegendBoxIndex == legendBoxIndex && s.ShowInLegendBox))
                    {
                        categoriesHeight += rowHeight;
                    }
                    if (intensityLayerCount > 0)
                    {
                        categoriesHeight += rowHeight;
                    }
                }
                else if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    int categoryCount = 0;
                    int axisIndex = -1;
                    IList<AxisY> yAxes = view.m_listYAxes;
                    if (yAxes == null)
                    {
                        yAxes = ZB<AxisY>.A;
                    }
                    foreach (AxisY axis in yAxes)
                    {
                        axisIndex++;
                        if (HasLegendSeriesOnYAxis(view, axisIndex, legendBoxIndex))
                        {
                            Rectangle categoryRect = measureText(axis.m_title.m_strTitleText, categoryFont);
                            categoryCount++;
                            if (categoryRect.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = categoryRect.Width;
                            }
                        }
                    }
                    categoriesHeight += categoryCount * rowHeight;
                }

                int totalHeight = itemsHeight + categoriesHeight;
                int checkboxWidth = 0;
                // Category headers get checkbox room only when intensity items exist.
                if (legendBox.m_bShowCheckboxes && 0 < intensityItems.Count)
                {
                    checkboxWidth = legendBox.PTB + 4;
                }
                columnWidth = Math.Max(columnWidth, maxItemWidth);
                columnWidth = Math.Max(columnWidth, intensityItemWidth);
                columnWidth = Math.Max(columnWidth, maxCategoryWidth + checkboxWidth);
                // Rows are the total height divided by the row height, truncated: 360 pixels of
                // 18-pixel rows give 20.
                rows = (int)((float)totalHeight / rowHeight);
                // VerticalColumnSpan splits the stack into columns when it is taller than the
                // chart. For 360 pixels in a 150-pixel chart, columns is 3 and rows is 6; 18 slots
                // cannot hold 20 rows, so columns grows to 4.
                if (totalHeight > chartHeight && legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    columns = (int)Math.Ceiling((float)totalHeight / chartHeight);
                    rows = (int)((float)totalHeight / columns / rowHeight);
                    while (rows > 0 && columns * rows < totalHeight / rowHeight)
                    {
                        columns++;
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as one series in any of the view's series lists is assigned to the given Y
        /// axis, shown in the legend and bound to the given box. The lists are checked in turn, the
        /// first match stops the search, and null lists count as no match.
        /// </summary>
        private static bool HasLegendSeriesOnYAxis(ViewXY view, int axisIndex, int legendBoxIndex)
        {
            return AnyMatch(view.m_listPointLineSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listFreeformPointLineSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listSampleDataSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listConstantLineSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listBands, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listBarSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listAreaSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listHighLowSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listIntensityGridSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listIntensityMeshSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listPolygonSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listLineCollections, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex)
                || AnyMatch(view.m_listStockStickSeries, s => s.AssignYAxisIndex == axisIndex && s.ShowInLegendBox && s.LegendBoxIndex == legendBoxIndex);
        }

        /// <summary>
        /// A null sequence gives false, and the first item that satisfies the predicate ends the
        /// loop with true.
        /// </summary>
        private static bool AnyMatch<T>(IEnumerable<T> items, Func<T, bool> predicate)
        {
            if (items == null)
            {
                return false;
            }
            foreach (T item in items)
            {
                if (predicate(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fits a manually sized box's scroll bars to its content. Bar thickness counts only for
        /// bars the visibility setting shows, each including its border twice. When the content
        /// minus the box border exceeds the room left after the border and the other bar, the
        /// maximum becomes that content minus one and the large change the visible room. Otherwise
        /// the bar is reset to 0 with a large change one above its maximum.
        /// </summary>
        private static void UpdateScrollBars(LegendBoxBase legendBox, int contentWidth, int contentHeight, int width, int height)
        {
            int horizontalBarHeight;
            int verticalBarWidth;
            switch (legendBox.m_scrollBarVisibility)
            {
                case LegendBoxBase.LegendBoxScrollBarVisibility.Both:
                    horizontalBarHeight = legendBox.m_horizontalScrollBar.m_size.Height + 2 * (int)legendBox.m_horizontalScrollBar.m_border.m_fWidth;
                    verticalBarWidth = legendBox.m_verticalScrollBar.m_size.Width + 2 * (int)legendBox.m_verticalScrollBar.m_border.m_fWidth;
                    break;
                case LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
                    horizontalBarHeight = legendBox.m_horizontalScrollBar.m_size.Height + 2 * (int)legendBox.m_horizontalScrollBar.m_border.m_fWidth;
                    verticalBarWidth = 0;
                    break;
                case LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
                    horizontalBarHeight = 0;
                    verticalBarWidth = legendBox.m_verticalScrollBar.m_size.Width + 2 * (int)legendBox.m_verticalScrollBar.m_border.m_fWidth;
                    break;
                default:
                    horizontalBarHeight = 0;
                    verticalBarWidth = 0;
                    break;
            }
            // Example: content height 200, border 1, box height 100 and a 14-pixel horizontal bar
            // give 198 against 84. The maximum becomes 197 and the large change 84.
            if (contentHeight - 2 * legendBox.m_iBorderWidth > height - (2 * legendBox.m_iBorderWidth + horizontalBarHeight))
            {
                legendBox.m_verticalScrollBar.m_ulMaximum = (ulong)(contentHeight - 2 * legendBox.m_iBorderWidth) - 1ul;
                legendBox.m_verticalScrollBar.m_ulLargeChange = (ulong)(height - (2 * legendBox.m_iBorderWidth + horizontalBarHeight));
            }
            else
            {
                legendBox.m_verticalScrollBar.m_ulValue = 0ul;
                legendBox.m_verticalScrollBar.m_ulLargeChange = legendBox.m_verticalScrollBar.m_ulMaximum + 1ul;
            }
            if (contentWidth - 2 * legendBox.m_iBorderWidth > width - (2 * legendBox.m_iBorderWidth + verticalBarWidth))
            {
                legendBox.m_horizontalScrollBar.m_ulMaximum = (ulong)(contentWidth - 2 * legendBox.m_iBorderWidth) - 1ul;
                legendBox.m_horizontalScrollBar.m_ulLargeChange = (ulong)(width - (2 * legendBox.m_iBorderWidth + verticalBarWidth));
            }
            else
            {
                legendBox.m_horizontalScrollBar.m_ulValue = 0ul;
                legendBox.m_horizontalScrollBar.m_ulLargeChange = legendBox.m_horizontalScrollBar.m_ulMaximum + 1ul;
            }
        }

        /// <summary>
        /// Measures one intensity item and folds the results into values shared by the caller's
        /// loop. Title, units and label sizes, titleLineCount and itemWidth only grow. itemHeight,
        /// minLabelWidth, minLabelHeight and lastLabelWidth take the current item's value instead.
        /// </summary>
        internal static void MeasureIntensityScale(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, LegendBoxLayout layout, int spacing, Font titleFont, Font unitsFont, Font valueFont, int scaleBorderWidth, object item, ValueRangePalette palette, BorderedFilledTitle title, string unitsText, LightningChartUltimate.GD measureText, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int minLabelMaxWidth, ref int labelHeight, ref int minLabelWidth, ref int lastLabelMaxWidth, ref int minLabelHeight, ref int lastLabelWidth, ref int itemWidth, ref int itemHeight, ref int titleLineCount)
        {
            string[] titleLines = title.m_strTitleText.Split('\n');
            if (titleLineCount < titleLines.Length)
            {
                titleLineCount = titleLines.Length;
            }
            // A top title stacks its lines: its height is the first line's height times the line
            // count, and its width is the longest line, so two lines of 14 pixels give a height of
            // 28. A left title swaps the two, so the stacked height counts toward width and the
            // longest line toward height.
            if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                int lineHeight = measureText(titleLines[0], titleFont).Height;
                if (titleHeight < lineHeight * titleLines.Length)
                {
                    titleHeight = lineHeight * titleLines.Length;
                }
                foreach (string line in titleLines)
                {
                    int lineWidth = measureText(line, titleFont).Width;
                    if (titleWidth < lineWidth)
                    {
                        titleWidth = lineWidth;
                    }
                }
            }
            else
            {
                int lineHeight = measureText(titleLines[0], titleFont).Height;
                if (titleWidth < lineHeight * titleLines.Length)
                {
                    titleWidth = lineHeight * titleLines.Length;
                }
                foreach (string line in titleLines)
                {
                    int lineWidth = measureText(line, titleFont).Width;
                    if (titleHeight < lineWidth)
                    {
                        titleHeight = lineWidth;
                    }
                }
            }

            bool scaleVisible = scale.m_bVisible;
            // Units text is measured only when the scale is visible and the text is non-empty,
            // using the same multi-line rule.
            if (scaleVisible && !string.IsNullOrEmpty(unitsText))
            {
                string[] unitsLines = unitsText.Split('\n');
                int lineHeight = measureText(unitsLines[0], unitsFont).Height;
                if (unitsHeight < lineHeight * unitsLines.Length)
                {
                    unitsHeight = lineHeight * unitsLines.Length;
                }
                foreach (string line in unitsLines)
                {
                    int lineWidth = measureText(line, unitsFont).Width;
                    if (unitsWidth < lineWidth)
                    {
                        unitsWidth = lineWidth;
                    }
                }
            }

            // A polar series uses the palette only with the LineStyle color style; other items use
            // it whenever it is non-null.
            bool usesPalette = true;
            PointLineSeriesPolar polarSeries = item as PointLineSeriesPolar;
            if (polarSeries != null)
            {
                usesPalette = polarSeries.m_ColorStyle == PolarColorStyle.LineStyle;
            }
            if (palette != null && usesPalette)
            {
                int stepCount = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
                // KTB and LTB are rebuilt through IBE when either is null or its count differs
                // from m_listSteps, so the label loop below reads lists of matching length.
                if (palette.KTB == null || palette.KTB.Count != stepCount || palette.LTB == null || palette.LTB.Count != stepCount)
                {
                    palette.IBE();
                }
                if (scaleVisible && HasPaletteLabels(palette))
                {
                    // An empty minimum label leaves Rectangle.Empty, so its width and height count
                    // as 0.
                    Rectangle labelRect = Rectangle.Empty;
                    string label = FormatPaletteValue(item, palette, -1);
                    if (!string.IsNullOrEmpty(label))
                    {
                        labelRect = measureText(label, valueFont);
                    }
                    if (palette.m_bShowMinValueLegendLabel)
                    {
                        minLabelWidth = labelRect.Width;
                        if (minLabelMaxWidth < labelRect.Width)
                        {
                            minLabelMaxWidth = labelRect.Width;
                        }
                        if (labelHeight < labelRect.Height)
                        {
                            labelHeight = labelRect.Height;
                        }
                        minLabelHeight = labelRect.Height;
                    }
                    // Every step with a visible label can raise labelHeight. Only the last step
                    // records its width, both as a running maximum and as the current item's
                    // value.
                    for (int step = 0; step < palette.LTB.Count; step++)
                    {
                        if (palette.LTB[step].m_bShowLegendLabel)
                        {
                            label = FormatPaletteValue(item, palette, step);
                            labelRect = measureText(label, valueFont);
                            if (labelHeight < labelRect.Height)
                            {
                                labelHeight = labelRect.Height;
                            }
                            if (step == palette.LTB.Count - 1)
                            {
                                if (lastLabelMaxWidth < labelRect.Width)
                                {
                                    lastLabelMaxWidth = labelRect.Width;
                                }
                                lastLabelWidth = labelRect.Width;
                            }
                        }
                    }
                }
            }

            // The item's title and palette are looked up again by type for the label check; items
            // of other types keep an empty title and no palette.
            string itemTitle = "";
            ValueRangePalette itemPalette = null;
            if (item is IntensitySeriesBase)
            {
                IntensitySeriesBase intensity = item as IntensitySeriesBase;
                itemTitle = intensity.m_title.m_strTitleText;
                itemPalette = intensity.m_palette;
            }
            else if (item is SurfaceSeries3DBase)
            {
                SurfaceSeries3DBase surface = item as SurfaceSeries3DBase;
                itemTitle = surface.m_title.m_strTitleText;
                itemPalette = surface.m_palette;
            }
            else if (item is PersistentSeriesRenderingIntensityLayer)
            {
                PersistentSeriesRenderingIntensityLayer layer = item as PersistentSeriesRenderingIntensityLayer;
                itemTitle = layer.m_titleItem.m_strTitleText;
                itemPalette = layer.m_palette;
            }
            else if (item is PointLineSeriesPolar)
            {
                PointLineSeriesPolar polar = item as PointLineSeriesPolar;
                itemTitle = polar.m_title.m_strTitleText;
                itemPalette = polar.m_palette;
            }
            bool showLabels = itemPalette != null && scaleVisible && HasPaletteLabels(itemPalette);
            Rectangle titleRect = measureText(itemTitle, titleFont);
            // Item width uses the palette passed in, while showLabels depends on the palette found
            // by type.
            MeasureIntensityItemWidth(legendBox, scale, onlyIntensitySeries, spacing, measureText, ref itemWidth, item, palette, unitsText, ref titleRect);

            // A horizontal layout with a top title stacks spacing, title, scale, the taller of
            // labels and units, and a closing gap. Spacing 4, title 14, scale 20 with border 2,
            // labels 12 and units 10 give 8 + 14 + 22 + 12 + 4 = 60. Without labels, units taller
            // than the scale replace it; otherwise a visible scale adds its height.
            if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    itemHeight = spacing * 2 + titleHeight;
                    if (showLabels)
                    {
                        itemHeight += scale.m_iScaleSizeDim2 + scaleBorderWidth;
                        itemHeight += labelHeight < unitsHeight ? unitsHeight : labelHeight;
                    }
                    else if (scale.m_iScaleSizeDim2 + scaleBorderWidth < unitsHeight)
                    {
                        itemHeight += unitsHeight;
                    }
                    else if (scaleVisible)
                    {
                        itemHeight += scale.m_iScaleSizeDim2 + scaleBorderWidth;
                    }
                    itemHeight += spacing;
                }
                else
                {
                    // With a left title in a horizontal layout, the item is as tall as the larger
                    // of the title and the scale with its text, between two gaps. Without labels,
                    // the spacing and label height still join the scale before it is compared with
                    // the title and units.
                    itemHeight = spacing;
                    int scaleHeight = scale.m_iScaleSizeDim2 + scaleBorderWidth;
                    if (showLabels)
                    {
                        int textHeight = labelHeight < unitsHeight ? unitsHeight : labelHeight;
                        itemHeight += titleHeight < scaleHeight + textHeight ? scaleHeight + textHeight : titleHeight;
                    }
                    else
                    {
                        int scaleWithLabels = scaleHeight + spacing + labelHeight;
                        if (titleHeight < scaleWithLabels)
                        {
                            itemHeight += scaleWithLabels < unitsHeight ? unitsHeight : scaleWithLabels;
                        }
                        else
                        {
                            itemHeight += titleHeight < unitsHeight ? unitsHeight : titleHeight;
                        }
                    }
                    itemHeight += spacing;
                }
            }
            else if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // A vertical layout with a top title adds the title height, half the first label's
                // height, half the last label's width and four gaps. It adds the units and the
                // scale's first size with border when the scale is visible.
                itemHeight = titleHeight + minLabelHeight / 2 + lastLabelWidth / 2 + spacing * 4;
                if (scaleVisible)
                {
                    itemHeight += unitsHeight + scale.m_iScaleSizeDim1 + scaleBorderWidth;
                }
            }
            else
            {
                // A vertical layout with a left title takes the same sum without the title, then
                // raises it to a minimum that includes the title and units, so a tall title still
                // fits.
                itemHeight = spacing + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + spacing;
                if (scaleVisible)
                {
                    itemHeight += scale.m_iScaleSizeDim1 + scaleBorderWidth + unitsHeight;
                }
                int minimumHeight = spacing + titleHeight + spacing + minLabelHeight / 2 + lastLabelWidth / 2 + spacing + unitsHeight + spacing;
                if (itemHeight < minimumHeight)
                {
                    itemHeight = minimumHeight;
                }
            }
            // Checkboxes keep the item at least PTB plus two gaps tall: PTB 18 with spacing 4
            // gives 26.
            if (legendBox.m_bShowCheckboxes && itemHeight < legendBox.PTB + spacing * 2)
            {
                itemHeight = legendBox.PTB + spacing * 2;
            }
        }

        /// <summary>
        /// Computes the offsets of the intensity title, scale and units inside the box from the
        /// measured maxima. Horizontal layouts use the scale's first size as its width and its
        /// second as its height, vertical layouts the reverse, and a hidden scale counts as zero
        /// size. Checkbox, icon, AHC and label widths shift the title and scale right, and the
        /// units sit past the scale. All three points move in by the border width at the end.
        /// </summary>
        internal static void LayoutIntensityScale(LegendBoxBase legendBox, LegendBoxSurfaces scale, int titleWidth, int titleHeight, int unitsWidth, int unitsHeight, int minLabelMaxWidth, int labelHeight, int minLabelWidth, int lastLabelMaxWidth, int minLabelHeight, int lastLabelWidth, int itemWidth, int itemHeight, bool hasLabels, Font unitsFont, int scaleBorderWidth, LightningChartUltimate.GD measureText, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition)
        {
            LegendBoxLayout layout = legendBox.m_layout;
            int scaleHeight = 0;
            int scaleWidth = 0;
            if (layout == LegendBoxLayout.Horizontal || layout == LegendBoxLayout.HorizontalRowSpan)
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
                    // A top title starts at (8, 8), one pixel higher when the scale is hidden, and
                    // 8 further right when AHC is true. The scale sits at Y 12 plus the title
                    // height, so a 14-pixel title puts it at (8, 26).
                    titlePosition = new PointInt(8, 8 - (scale.m_bVisible ? 0 : 1));
                    if (legendBox.AHC())
                    {
                        titlePosition.X += 8;
                    }
                    scalePosition = new PointInt(8, 12);
                    scalePosition.Y += titleHeight;
                }
                else
                {
                    // A left title is anchored at the item's bottom, with Y equal to itemHeight
                    // minus 4. The scale starts past the title and half the first label, and
                    // labelOffsetApplied records that this half label already counted.
                    titlePosition = new PointInt(4, itemHeight - 4);
                    scalePosition = new PointInt(4 + titleWidth + 4 + minLabelWidth / 2, 8);
                    labelOffsetApplied = true;
                }
                // With labels, checkboxes shift both points by PTB plus 4 when half the first
                // label is narrower than PTB, and by half the label plus 4 otherwise. The two
                // flags stop the icon and no-checkbox steps from adding the same offset twice.
                if (hasLabels)
                {
                    if (legendBox.m_bShowCheckboxes)
                    {
                        if (minLabelWidth / 2 < legendBox.PTB)
                        {
                            titlePosition.X += legendBox.PTB + 4;
                            scalePosition.X += legendBox.PTB + 4;
                            checkboxOffsetApplied = true;
                        }
                        else
                        {
                            titlePosition.X += minLabelWidth / 2 + 4;
                            scalePosition.X += minLabelWidth / 2 + 4;
                            labelOffsetApplied = true;
                        }
                    }
                    if (legendBox.m_bShowIcons)
                    {
                        if (minLabelWidth / 2 < legendBox.PTB)
                        {
                            if (!checkboxOffsetApplied && legendBox.m_bShowCheckboxes)
                            {
                                scalePosition.X += legendBox.QTB + 4;
                            }
                        }
                        else if (!labelOffsetApplied)
                        {
                            scalePosition.X += minLabelWidth / 2 + 4;
                        }
                    }
                    else if (!legendBox.m_bShowCheckboxes && !labelOffsetApplied)
                    {
                        scalePosition.X += minLabelWidth / 2;
                    }
                    // Units go right of the scale end by the border, half the last label and 4,
                    // and below the scale by 4 plus the border. Without labels, they sit level
                    // with the scale's top.
                    unitsPosition = new PointInt(scalePosition.X + scaleWidth + scaleBorderWidth + lastLabelMaxWidth / 2 + 4, scalePosition.Y + scaleHeight + 4 + scaleBorderWidth);
                }
                else
                {
                    if (legendBox.m_bShowCheckboxes && !checkboxOffsetApplied)
                    {
                        titlePosition.X += legendBox.PTB + 4;
                        scalePosition.X += legendBox.PTB + 4;
                    }
                    unitsPosition = new PointInt(scalePosition.X + scaleWidth + scaleBorderWidth + 4, scalePosition.Y);
                }
            }
            else
            {
                if (scale.m_bVisible)
                {
                    scaleHeight = scale.m_iScaleSizeDim1;
                    scaleWidth = scale.m_iScaleSizeDim2;
                }
                // A vertical top title sits at (4, 9). The scale sits at Y 12 plus the title
                // height, or plus half the last label width when that is larger and labels exist.
                // Both then move 4 across, plus checkbox room, plus 12 when AHC is true.
                if (scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    titlePosition = new PointInt(4, 9);
                    scalePosition = new PointInt(4, 12);
                    if (titleHeight < lastLabelWidth / 2 && hasLabels)
                    {
                        scalePosition.Y += lastLabelWidth / 2;
                    }
                    else
                    {
                        scalePosition.Y += titleHeight;
                    }
                    titlePosition.X += 4;
                    scalePosition.X += 4;
                    if (legendBox.m_bShowCheckboxes)
                    {
                        titlePosition.X += legendBox.PTB + 4;
                        scalePosition.X += legendBox.PTB + 4;
                    }
                    if (legendBox.AHC())
                    {
                        titlePosition.X += 12;
                        scalePosition.X += 12;
                    }
                }
                else
                {
                    // A vertical left title starts at X 16 and the scale at (4, 8), moved past the
                    // title and any checkbox. The scale drops so its bottom lines up with a taller
                    // title and is kept at or below half the label height. The title's Y is then
                    // set to the scale's bottom.
                    titlePosition = new PointInt(16, 0);
                    scalePosition = new PointInt(4, 8);
                    if (legendBox.m_bShowCheckboxes)
                    {
                        scalePosition.X += legendBox.PTB + 8 + titleWidth;
                        titlePosition.X += legendBox.PTB + 4;
                    }
                    else
                    {
                        scalePosition.X += titleWidth + 4;
                    }
                    if (scaleHeight < titleHeight)
                    {
                        scalePosition.Y += titleHeight - scaleHeight;
                    }
                    if (scalePosition.Y < labelHeight / 2)
                    {
                        scalePosition.Y = labelHeight / 2;
                    }
                    titlePosition.Y = scalePosition.Y + scaleHeight;
                    if (legendBox.AHC())
                    {
                        titlePosition.X += 8;
                        scalePosition.X += 8;
                    }
                }
                // Units with labels go right of the scale by its width, border and 4, and below it
                // by border, 4 and half the first label height. Without labels, they sit just
                // border plus 4 right of the scale's left edge.
                if (hasLabels)
                {
                    unitsPosition = new PointInt(scalePosition.X + scaleWidth + scaleBorderWidth + 4, scalePosition.Y + scaleHeight + scaleBorderWidth + 4 + minLabelHeight / 2);
                }
                else
                {
                    unitsPosition = new PointInt(scalePosition.X + scaleBorderWidth + 4, scalePosition.Y + scaleHeight + 4 + scaleBorderWidth);
                }
                // The scale moves 8 further down after the units point has been taken from its
                // earlier Y.
                scalePosition.Y += 8;
            }
            // Border width 1 moves all three points one pixel right and one pixel down.
            int borderWidth = legendBox.m_iBorderWidth;
            titlePosition.X += borderWidth;
            titlePosition.Y += borderWidth;
            scalePosition.X += borderWidth;
            scalePosition.Y += borderWidth;
            unitsPosition.X += borderWidth;
            unitsPosition.Y += borderWidth;
        }

        /// <summary>
        /// Returns the top-left point for a box of the given size docked at the given position,
        /// then adds the offset. Chart-edge positions sit margin pixels from the edge. A visible
        /// shadow offset that points outward on that side is subtracted: TopRight with chart width
        /// 800, box 150, margin 0 and shadow X 5 gives X 645. Manual shares the TopLeft rule.
        /// </summary>
        internal static PointInt CalculatePosition(LegendBoxPosition position, ViewBase view, int offsetX, int offsetY, int margin, Shadow shadow, int width, int height, int chartWidth, int chartHeight)
        {
            bool shadowVisible = shadow.m_bVisible;
            int x = 0;
            int y = 0;
            switch (position)
            {
                // Left-anchored cases move right by a negative shadow X offset: -4 puts x at
                // margin + 4.
                case LegendBoxPosition.Manual:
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
                case LegendBoxPosition.TopCenter:
                    // Centered X is half the chart minus half the box in integer division: 801 and
                    // 150 give 400 - 75 = 325.
                    x = chartWidth / 2 - width / 2;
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
                case LegendBoxPosition.TopRight:
                    x = chartWidth - width - margin;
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
                case LegendBoxPosition.BottomLeft:
                    x = margin;
                    // Bottom cases use the chart height minus the box height minus the margin,
                    // moved up by a positive shadow Y offset.
                    y = chartHeight - height - margin;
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
                    x = chartWidth / 2 - width / 2;
                    y = chartHeight - height - margin;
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
                    x = chartWidth - width - margin;
                    y = chartHeight - height - margin;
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
                case LegendBoxPosition.LeftCenter:
                    x = margin;
                    // Side-centered positions adjust only X for the shadow; Y is half the chart
                    // minus half the box.
                    y = chartHeight / 2 - height / 2;
                    if (shadowVisible && shadow.m_offset.m_iX < 0)
                    {
                        x -= shadow.m_offset.m_iX;
                    }
                    break;
                case LegendBoxPosition.RightCenter:
                    x = chartWidth - width - margin;
                    y = chartHeight / 2 - height / 2;
                    if (shadowVisible && 0 < shadow.m_offset.m_iX)
                    {
                        x -= shadow.m_offset.m_iX;
                    }
                    break;
                case LegendBoxPosition.GraphTopLeft:
                    // Graph positions apply only when the view is not a ViewXY; for a ViewXY they
                    // leave x and y at 0 before the offset is added. They place the box 4 pixels
                    // inside the view margins, and with auto-sized margins move it past the margin
                    // line. GraphTopLeft with top margin 50 and height 30 gives Y 54, or 54 - 38 =
                    // 16 with auto margins.
                    if (!(view is ViewXY))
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
                    if (!(view is ViewXY))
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
                    if (!(view is ViewXY))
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
                case LegendBoxPosition.GraphLeftMarginCenter:
                    if (!(view is ViewXY))
                    {
                        // GraphLeftMarginCenter centers Y between the top and bottom margins; with
                        // auto margins, X becomes 4 from the chart edge.
                        x = view.m_iMarginLeft + 4;
                        y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
                        if (view.m_bAutoSizeMargins)
                        {
                            x = 4;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphRightMarginCenter:
                    if (!(view is ViewXY))
                    {
                        // GraphRightMarginCenter with auto margins moves X right by the box width
                        // plus 4, past the right margin line.
                        x = chartWidth - view.m_iMarginRight - width - 4;
                        y = view.m_iMarginTop + (chartHeight - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
                        if (view.m_bAutoSizeMargins)
                        {
                            x += width + 4;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphBottomLeft:
                    if (!(view is ViewXY))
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
                    if (!(view is ViewXY))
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
                    if (!(view is ViewXY))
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
            // Offsets are added after every rule, so a Manual box at offset (120, 40) with no
            // margin or shadow lands at (120, 40).
            x += offsetX;
            y += offsetY;
            return new PointInt(x, y);
        }

        /// <summary>
        /// Computes the width of one intensity entry and raises maxWidth when it is wider. The
        /// scale length is the scale's first size in horizontal layouts and its second in vertical
        /// ones, or 0 without a visible scale. Palette labels and units are measured only for a
        /// visible scale. A left title contributes its height across, while a top title contributes
        /// its width, compared against the scale and labels.
        /// </summary>
        internal static void MeasureIntensityItemWidth(LegendBoxBase legendBox, LegendBoxSurfaces scale, bool onlyIntensitySeries, int spacing, LightningChartUltimate.GD measureText, ref int maxWidth, object item, ValueRangePalette palette, string unitsText, ref Rectangle titleRect)
        {
            int width = spacing;
            Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            int scaleLength = 0;
            bool horizontal = legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
            if (scale != null && scale.m_bVisible)
            {
                if (horizontal)
                {
                    scaleLength = scale.m_iScaleSizeDim1;
                }
                else
                {
                    scaleLength = scale.m_iScaleSizeDim2;
                }
            }
            int minLabelWidth = 0;
            int lastLabelWidth = 0;
            int maxLabelWidth = 0;
            bool hasLabels = false;
            if (scale.m_bVisible)
            {
                hasLabels = MeasurePaletteLabels(measureText, item, palette, valueFont, ref minLabelWidth, ref lastLabelWidth, ref maxLabelWidth);
            }
            int unitsWidth = 0;
            if (scale != null && scale.m_bVisible && !string.IsNullOrEmpty(unitsText))
            {
                unitsWidth = measureText(unitsText, unitsFont).Width;
            }

            // A left title in a horizontal layout adds the checkbox, the title height, the scale
            // between two gaps, half the first and last labels with a gap, the units and a closing
            // gap. Spacing 4, no checkbox, title height 14, scale 100, labels 20 and 30 and units
            // 10 give 169.
            if (scale != null && scale.m_bVisible && scale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Left)
            {
                if (horizontal)
                {
                    if (legendBox.m_bShowCheckboxes)
                    {
                        width += legendBox.PTB + spacing;
                    }
                    width += titleRect.Height;
                    width += spacing + scaleLength + spacing;
                    if (hasLabels)
                    {
                        width += minLabelWidth / 2 + lastLabelWidth / 2 + spacing;
                    }
                    width += unitsWidth;
                }
                else
                {
                    // With a left title in a vertical layout, the wider of units and labels
                    // follows the scale only when labels exist, and AHC adds two more gaps.
                    if (legendBox.m_bShowCheckboxes)
                    {
                        width += legendBox.PTB + spacing;
                    }
                    width += titleRect.Height + spacing;
                    width += scaleLength + spacing;
                    if (hasLabels)
                    {
                        width += unitsWidth < maxLabelWidth ? maxLabelWidth : unitsWidth;
                        width += spacing;
                    }
                    if (legendBox.AHC())
                    {
                        width += spacing * 2;
                    }
                }
                width += spacing;
            }
            else
            {
                // For a top title in a horizontal layout, the lead is PTB plus a gap when
                // checkboxes show and half the first label is narrower; otherwise it is half the
                // first label plus a gap. Vertical layouts add only checkbox room.
                if (horizontal)
                {
                    if (legendBox.m_bShowCheckboxes && minLabelWidth / 2 < legendBox.PTB)
                    {
                        width += legendBox.PTB + spacing;
                    }
                    else
                    {
                        width += minLabelWidth / 2 + spacing;
                    }
                }
                else if (legendBox.m_bShowCheckboxes)
                {
                    width += legendBox.PTB + spacing;
                }
                // When the title is narrower than the scale, the scale and its trailing labels or
                // units decide the width. Horizontal, no checkbox, first label 20, last label 30,
                // units 10, scale 100 and spacing 4 give 4 + 14 + 100 + 29 + 4 = 151.
                if (titleRect.Width < scaleLength)
                {
                    if (hasLabels)
                    {
                        width += scaleLength;
                        if (horizontal)
                        {
                            width += lastLabelWidth / 2 + spacing + unitsWidth;
                        }
                        else
                        {
                            width += unitsWidth < maxLabelWidth ? maxLabelWidth : unitsWidth;
                        }
                    }
                    else if (horizontal)
                    {
                        width += scaleLength + spacing + unitsWidth;
                    }
                    else
                    {
                        width += scaleLength < unitsWidth ? unitsWidth : scaleLength;
                    }
                }
                else if (0 < scaleLength)
                {
                    if (hasLabels)
                    {
                        int scaleWidth = scaleLength + spacing;
                        if (horizontal)
                        {
                            scaleWidth += lastLabelWidth / 2 + unitsWidth;
                        }
                        else
                        {
                            scaleWidth += unitsWidth < maxLabelWidth ? maxLabelWidth : unitsWidth;
                        }
                        width += scaleWidth < titleRect.Width ? titleRect.Width : scaleWidth;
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
                // Icons add room only in vertical layouts, and only when the box also shows
                // non-intensity series.
                if (!horizontal && legendBox.m_bShowIcons && !onlyIntensitySeries)
                {
                    width += legendBox.QTB + spacing;
                }
                width += spacing;
            }
            if (maxWidth < width)
            {
                maxWidth = width;
            }
        }

        /// <summary>
        /// Measures the palette labels that are switched on and returns HasPaletteLabels' result.
        /// minLabelWidth and lastLabelWidth are set only when the minimum or last-step label is
        /// shown; otherwise they keep the caller's values. maxLabelWidth grows to the widest of
        /// those and of every other shown step, and nothing is measured for a null palette or one
        /// without steps.
        /// </summary>
        internal static bool MeasurePaletteLabels(LightningChartUltimate.GD measureText, object item, ValueRangePalette palette, Font valueFont, ref int minLabelWidth, ref int lastLabelWidth, ref int maxLabelWidth)
        {
            bool hasLabels = HasPaletteLabels(palette);
            if (hasLabels && palette != null && 0 < palette.LTB.Count)
            {
                int stepCount = palette.LTB.Count;
                if (palette.m_bShowMinValueLegendLabel)
                {
                    minLabelWidth = measureText(FormatPaletteValue(item, palette, -1), valueFont).Width;
                }
                if (palette.LTB[stepCount - 1].m_bShowLegendLabel)
                {
                    lastLabelWidth = measureText(FormatPaletteValue(item, palette, stepCount - 1), valueFont).Width;
                }
                if (maxLabelWidth < minLabelWidth)
                {
                    maxLabelWidth = minLabelWidth;
                }
                if (maxLabelWidth < lastLabelWidth)
                {
                    maxLabelWidth = lastLabelWidth;
                }
                for (int step = 0; step < stepCount - 1; step++)
                {
                    if (palette.LTB[step].m_bShowLegendLabel)
                    {
                        int labelWidth = measureText(FormatPaletteValue(item, palette, step), valueFont).Width;
                        if (maxLabelWidth < labelWidth)
                        {
                            maxLabelWidth = labelWidth;
                        }
                    }
                }
            }
            return hasLabels;
        }

        /// <summary>
        /// True when the palette shows its minimum label or any step shows a label; a null palette
        /// gives false. The final OR makes the minimum-label flag enough on its own, even with no
        /// steps.
        /// </summary>
        internal static bool HasPaletteLabels(ValueRangePalette palette)
        {
            bool hasLabels = false;
            if (palette != null)
            {
                int stepCount = palette.LTB.Count;
                hasLabels = palette.m_bShowMinValueLegendLabel && 0 < stepCount;
                for (int step = 0; step < stepCount; step++)
                {
                    if (palette.LTB[step].m_bShowLegendLabel)
                    {
                        hasLabels = true;
                        break;
                    }
                }
                hasLabels |= palette.m_bShowMinValueLegendLabel;
            }
            return hasLabels;
        }

        /// <summary>
        /// Formats the palette minimum for a negative step index, and otherwise that step's
        /// maximum. Text from the palette's FBE wins when non-empty. Otherwise a hidden minimum
        /// label yields null, surface items go through their axis formatting, and other items are
        /// formatted by value type with their legend value format.
        /// </summary>
        internal static string FormatPaletteValue(object item, ValueRangePalette palette, int stepIndex)
        {
            string text = palette.FBE(stepIndex < 0 ? palette.m_dMinValue : palette.LTB[stepIndex].m_dMaxValue);
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
            try
            {
                if (!palette.m_bShowMinValueLegendLabel && stepIndex < 0)
                {
                    return null;
                }
                double value = stepIndex < 0 ? palette.m_dMinValue : palette.LTB[stepIndex].m_dMaxValue;
                // Surface series try the axis's IMC text first and fall back to FormatAxisValue
                // with the axis's time and number formats.
                SurfaceSeries3DBase surface = item as SurfaceSeries3DBase;
                if (surface != null)
                {
                    AxisBase axis = surface.DF;
                    text = axis.IMC(value);
                    if (string.IsNullOrEmpty(text))
                    {
                        text = axis.FormatAxisValue(value, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
                    }
                }
                else
                {
                    // Non-surface items default to Number with a format from FN.C. Intensity
                    // series and layers bring their own value type and format, and polar series
                    // bring only a format.
                    AxisValueType valueType = AxisValueType.Number;
                    string format = FN.C(3171);
                    if (item is IntensitySeriesBase)
                    {
                        IntensitySeriesBase intensity = item as IntensitySeriesBase;
                        valueType = intensity.m_valueType;
                        format = intensity.m_strLegendBoxValuesFormat;
                    }
                    else if (item is PersistentSeriesRenderingIntensityLayer)
                    {
                        PersistentSeriesRenderingIntensityLayer layer = item as PersistentSeriesRenderingIntensityLayer;
                        valueType = layer.m_valueType;
                        format = layer.m_strLegendBoxValuesFormat;
                    }
                    else if (item is PointLineSeriesPolar)
                    {
                        PointLineSeriesPolar polar = item as PointLineSeriesPolar;
                        format = polar.m_strLegendBoxValuesFormat;
                    }
                    switch (valueType)
                    {
                        case AxisValueType.Number:
                            text = value.ToString(format);
                            break;
                        case AxisValueType.Time:
                        case AxisValueType.DateTime:
                            // Time values are seconds. A negative value gets the FN.C(3177) prefix
                            // and is formatted as its absolute value. 90 becomes a DateTime 90
                            // seconds after DateTime.MinValue, printed with the format when that
                            // is longer than one character and with the default ToString
                            // otherwise.
                            if (value < 0d)
                            {
                                text = FN.C(3177);
                                value = -value;
                            }
                            TimeSpan span = TimeSpan.FromSeconds(value);
                            DateTime time = new DateTime(span.Ticks);
                            if (1 < format.Length)
                            {
                                text += time.ToString(format);
                            }
                            else
                            {
                                text += time.ToString();
                            }
                            break;
                        // Map coordinate types are formatted by AxisBase.GMC with the Y dimension
                        // and the item's value type.
                        case AxisValueType.MapCoordsDegrees:
                        case AxisValueType.MapCoordsDegNESW:
                        case AxisValueType.MapCoordsDegMinSecNESW:
                        case AxisValueType.MapCoordsDegPadMinSecNESW:
                            text = AxisBase.GMC(value, format, AxisDimension.Y, 1e-300, valueType);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown while formatting ends with the FN.C(79705) text instead of
                // propagating.
                text = FN.C(79705);
            }
            return text;
        }

        /// <summary>
        /// Sizes and places a box in one call for a chart passed in directly, using grid values the
        /// caller already computed. Sizing follows MeasureLegendBox's rules, except that a resize
        /// also writes AutoSize false to its property and no minimum size is applied. Placement
        /// compares the chart's ActualWidth and ActualHeight with the chart's own previous-size
        /// fields and passes the box offset into CalculatePosition. It also reserves room through
        /// view.WCE when the view auto-sizes margins, and calls OBE when the size differs from XTB
        /// and YTB.
        /// </summary>
        internal static void LayoutLegendBox(LightningChartUltimate chart, LegendBoxBase legendBox, int columns, int columnWidth, int rows, int rowHeight, out int x, out int y, out int width, out int height, int margin)
        {
            // Dragging switches the box to Manual through BHC before it is sized.
            if (legendBox.I == MouseItemBase.ObjectMouseState.Drag)
            {
                legendBox.BHC(LegendBoxPosition.Manual);
            }
            else if (legendBox.m_bAllowMouseResize && legendBox.I == MouseItemBase.ObjectMouseState.Resize && legendBox.m_bAutoSize)
            {
                legendBox.m_bAutoSize = false;
                legendBox.JUB = true;
                legendBox.SetCurrentValue(LegendBoxBase.AutoSizeProperty, false);
                legendBox.JUB = false;
                legendBox.LBE();
                if (legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    legendBox.m_layout = LegendBoxLayout.Horizontal;
                }
                else if (legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    legendBox.m_layout = LegendBoxLayout.Vertical;
                }
                legendBox.JUB = true;
                legendBox.SetCurrentValue(LegendBoxBase.LayoutProperty, legendBox.m_layout);
                legendBox.JUB = false;
            }

            // Auto size with 4 rows of 20, 1 column of 150 and margin 6 gives 92 by 162.
            if (legendBox.m_bAutoSize)
            {
                height = rows * rowHeight + 2 * margin;
                width = columns * columnWidth + 2 * margin;
                legendBox.AUB = true;
                legendBox.ZTB = true;
            }
            else
            {
                int boxHeight;
                int boxWidth;
                if (!legendBox.AUB)
                {
                    boxHeight = rows * rowHeight + 2 * margin;
                    legendBox.AUB = true;
                }
                else
                {
                    boxHeight = legendBox.m_iHeight;
                }
                if (!legendBox.ZTB)
                {
                    boxWidth = columns * columnWidth + 2 * margin;
                    legendBox.ZTB = true;
                }
                else
                {
                    boxWidth = legendBox.m_iWidth;
                }
                UpdateScrollBars(legendBox, columns * columnWidth + 2 * margin, rows * rowHeight + 2 * margin, boxWidth, boxHeight);
                height = boxHeight;
                width = boxWidth;
            }
            legendBox.m_iHeight = height;
            legendBox.m_iWidth = width;
            legendBox.JUB = true;
            legendBox.SetCurrentValue(LegendBoxBase.WidthProperty, width);
            legendBox.SetCurrentValue(LegendBoxBase.HeightProperty, height);
            legendBox.JUB = false;

            PointInt position;
            // A size change is detected from the chart's own previous-size fields, which are
            // updated here, so the next box of the same chart sees no change.
            if (chart.m_dChartPreviousHeight != chart.ActualHeight || chart.m_dChartPreviousWidth != chart.ActualWidth)
            {
                if (legendBox.LB)
                {
                    x = legendBox.WTB;
                    y = legendBox.VTB;
                }
                else
                {
                    ViewBase view = legendBox.F as ViewBase;
                    // WCE receives the box size plus 8 in each direction, before the position is
                    // computed.
                    if (view.m_bAutoSizeMargins)
                    {
                        view.WCE(width + 8, height + 8, legendBox);
                    }
                    position = CalculatePosition(legendBox.m_position, view, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.KS, chart.JS);
                    x = position.X;
                    y = position.Y;
                }
                chart.m_dChartPreviousHeight = chart.ActualHeight;
                chart.m_dChartPreviousWidth = chart.ActualWidth;
            }
            else if (legendBox.LB)
            {
                if (legendBox.I == MouseItemBase.ObjectMouseState.Drag)
                {
                    // Dragging takes the point from Q + U and T + V and increments chart.IS.
                    position = new PointInt(legendBox.Q + legendBox.U, legendBox.T + legendBox.V);
                    chart.IS++;
                    x = position.X;
                    y = position.Y;
                }
                else
                {
                    x = legendBox.WTB;
                    y = legendBox.VTB;
                }
                legendBox.m_offset.X = x;
                legendBox.m_offset.Y = y;
                legendBox.JUB = true;
                legendBox.Offset.SetCurrentValue(PointIntXY.XProperty, x);
                legendBox.Offset.SetCurrentValue(PointIntXY.YProperty, y);
                legendBox.JUB = false;
            }
            else
            {
                ViewBase view = legendBox.F as ViewBase;
                if (view.m_bAutoSizeMargins)
                {
                    view.WCE(width + 8, height + 8, legendBox);
                }
                position = CalculatePosition(legendBox.m_position, view, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, 0, legendBox.m_shadow, width, height, chart.KS, chart.JS);
                x = position.X;
                y = position.Y;
            }
            legendBox.WTB = x;
            legendBox.VTB = y;
            // OBE runs only when the size differs from the last recorded XTB and YTB, which are
            // then updated.
            if (width != legendBox.XTB || height != legendBox.YTB)
            {
                legendBox.OBE();
                legendBox.XTB = width;
                legendBox.YTB = height;
            }
        }
    }
}
