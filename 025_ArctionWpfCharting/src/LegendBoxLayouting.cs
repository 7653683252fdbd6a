/*
 * Works out where legend boxes go and how big they are. Each box's entries are measured into a
 * grid size, the box is placed in the chart area, and the space that boxes at each edge or graph
 * frame reserve is totalled. For an XY view, RecalculateLayouting first measures every box with
 * InternalLayoutItems and totals the reservations with AutoLayoutLegendBoxes. It then positions
 * every box with InternalLayoutItems2 from the first pass's sizes and totals again. Results go
 * into each box's TBC object and fields, and the totals stay in this object's fields. The static
 * helpers take LegendBoxBase, and CalculateLegendBoxSizeAndPosition keeps its resize state on the
 * chart.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Titles;
using System.Drawing;
using A;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Keeps the view and the previously seen area size between calls, so a reused instance can
    /// tell whether the area changed since its last second pass.
    /// </summary>
    class LegendBoxLayouting
    {
        #region Definitions

        internal const String typeString_FreeformPointLines = "Freeform lines";
        internal const String typeString_PointLines = "Point lines";
        internal const String typeString_SampleData = "Sample data";
        internal const String typeString_ConstantLines = "Constant lines";
        internal const String typeString_Bars = "Bars";
        internal const String typeString_Bands = "Bands";
        internal const String typeString_Areas = "Areas";
        internal const String typeString_HighLows = "High/Low's";
        internal const String typeString_Intensities = "Intensity grids";
        internal const String typeString_IntensityMeshes = "Intensity meshes";
        internal const String typeString_Polygons = "Polygons";
        internal const String typeString_PersistentLayers = "Persistence layers";
        internal const String typeString_StockSticks = "Stock";
        internal const String typeString_LineCollections = "Line Collection";
        internal const Int32 intMinTitleLines = 4;
        /// <summary>
        /// Set by RecalculateLayouting and cleared by DetachView; AutoLayoutLegendBoxes and
        /// LayoutGetFrameIndex read it without a null check, so they depend on RecalculateLayouting
        /// having set it first.
        /// </summary>
        Views.ViewXY.ViewXY m_view;
        /// <summary>
        /// Integer copies of the area size, truncated from the doubles handed to each pass and
        /// passed on to the measuring and positioning helpers.
        /// </summary>
        int m_iSizeX, m_iSizeY;
        /// <summary>
        /// Reservation totals filled by AutoLayoutLegendBoxes: top boxes go into the first field,
        /// RightCenter and GraphRightMarginCenter into the second, bottom boxes into the third,
        /// LeftCenter and GraphLeftMarginCenter into the fourth; they are reset only while
        /// auto-spacing is on.
        /// </summary>
        internal float m_fSizeUpperRightLegendBoxWidth = 0,
            m_fSizeLowerRightLegendBoxWidth = 0,
            m_fFrames_LowerSizeAutoLegends = 0,
            m_fFrames_LeftSpace = 0;
        /// <summary>
        /// One slot per graph frame for GraphTop boxes: length one for Layered, the segment count
        /// for Segmented, the Y axis count for Stacked, and null when the view has no axis layout.
        /// </summary>
        internal float[] m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes;
        /// <summary>
        /// Matching slots for GraphBottom boxes, allocated together with the upper array and with
        /// the same length.
        /// </summary>
        internal float[] m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes;
        internal float m_values_fFrames_WidthRightSideSegmentedYAxes = 0;
        /// <summary>
        /// Area height seen by the last second-pass call that took the size-changed branch;
        /// starting at Double.MinValue makes the first call always count as a change.
        /// </summary>
        double m_dChartPreviousHeightRecalc = Double.MinValue;
        /// <summary>
        /// Width counterpart; a difference in either dimension sends the next box into the
        /// size-changed branch.
        /// </summary>
        double m_dChartPreviousWidthRecalc = Double.MinValue;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of legend box layouter.
        /// </summary>
        public LegendBoxLayouting()
        {
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Method to be called when the legend box layouting needs to be recalculated.
        /// </summary>
        /// <param name="view">View.</param>
        public void RecalculateLayouting(Views.ViewXY.ViewXY view, Arction.Wpf.Charting.LightningChart.BD from, double iSizeX, double iSizeY, int MinTextLinePadding, float dpiScaling)
        {
            // The view is stored before the empty check, so even a view without boxes replaces the
            // previous one for later AutoLayoutLegendBoxes calls.
            m_view = view;
            // Without boxes nothing is measured or totalled, and the reservation fields keep the
            // values from the last call that had boxes.
            if (m_view.m_listLegendBoxes == null || m_view.m_listLegendBoxes.Count < 1)
                return;

            // First pass: every box is measured so all sizes are known before any box is
            // positioned.
            for (int i = 0; i < m_view.m_listLegendBoxes.Count; i++)
            {
                // A box with no F yet is given this view through TDC; later the second pass can
                // hand F to ObjectPosition as the view.
                if (m_view.m_listLegendBoxes[i].F == null)
                {
                    m_view.m_listLegendBoxes[i].TDC(m_view);
                }

                // MTB is recomputed from KTB for the current DPI scale on each pass and truncated,
                // so KTB 12 at scale 1.5 gives 18; the measuring code adds MTB wherever checkboxes
                // are shown.
                m_view.m_listLegendBoxes[i].MTB = (int)(m_view.m_listLegendBoxes[i].KTB * dpiScaling);
                // The boolean result is ignored; a hidden box still gets a fresh TBC here but no
                // sizes from this pass, and a null slot gets nothing.
                InternalLayoutItems(i, from, iSizeX, iSizeY, MinTextLinePadding, dpiScaling);
            }
            // Totals the reservations from the TBC sizes just measured, before any box has been
            // positioned.
            AutoLayoutLegendBoxes();

            //Calculate part 2:
            if (m_view.m_listLegendBoxes != null && 0 < m_view.m_listLegendBoxes.Count)
            {
                // Second pass: each box is placed using TBC.F and TBC.H, the width and height
                // stored by the first pass.
                for (int i = 0; i < m_view.m_listLegendBoxes.Count; i++)
                {
                    InternalLayoutItems2(i, from, iSizeX, iSizeY, MinTextLinePadding);
                }
            }
            AutoLayoutLegendBoxes();

        }

        /// <summary>
        /// Method to be called when the view is detached and the legend box information is no longer needed.
        /// </summary>
        public void DetachView()
        {
            // After this, AutoLayoutLegendBoxes would dereference a null view until
            // RecalculateLayouting stores one again.
            m_view = null;
        }

        /// <summary>
        /// Method related to automatic legend box spacing in view ViewXY.
        /// </summary>
        public void AutoLayoutLegendBoxes()
        {
            // With auto-spacing off nothing is reset or recomputed, so the fields keep the values
            // from the last run that had it on.
            if (m_view.m_bAutoSpaceLegendBoxes)
            {
                // Totals restart from zero on each run so they reflect only the boxes present now.
                m_fSizeUpperRightLegendBoxWidth = 0;
                m_fSizeLowerRightLegendBoxWidth = 0;
                m_fFrames_LowerSizeAutoLegends = 0;
                m_fFrames_LeftSpace = 0;
                // Graph-position boxes reserve space only when a frame array was allocated for the
                // current Y axes layout.
                bool boolGraphValuesAxesLayout = false;
                // Layered is the assumed layout when the view has no axis layout object, although
                // in that case no arrays are allocated and the flag stays false.
                YAxesLayout enumLayout = YAxesLayout.Layered;
                if (m_view.m_axisLayout != null)
                {
                    enumLayout = m_view.m_axisLayout.m_YAxesLayout;
                    // Segmented needs at least one segment; with none, the arrays from an earlier
                    // run are kept but graph-position boxes are ignored because the flag stays
                    // false.
                    if (enumLayout == YAxesLayout.Segmented && m_view.m_axisLayout.m_listYAxisSegments != null && 0 < m_view.m_axisLayout.m_listYAxisSegments.Count)
                    {
                        m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
                        m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes = new float[m_view.m_axisLayout.m_listYAxisSegments.Count];
                        boolGraphValuesAxesLayout = true;
                    }
                    else if (enumLayout == YAxesLayout.Layered)
                    {
                        // Layered treats the whole graph as one frame, so every graph-position box
                        // shares slot 0.
                        m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes = new float[1];
                        m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes = new float[1];
                        boolGraphValuesAxesLayout = true;
                    }
                    else if (enumLayout == YAxesLayout.Stacked && m_view.m_listYAxes != null && 0 < m_view.m_listYAxes.Count)
                    {
                        // Stacked gives each Y axis its own frame slot.
                        m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes = new float[m_view.m_listYAxes.Count];
                        m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes = new float[m_view.m_listYAxes.Count];
                        boolGraphValuesAxesLayout = true;
                    }
                }
                else
                {
                    // Without an axis layout the per-frame arrays are dropped.
                    m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes = null;
                    m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes = null;
                }

                int cx, iSegmentIndex;
                // A null box list is walked as an empty one, leaving every total at zero.
                foreach (LegendBoxXY box in m_view.m_listLegendBoxes ?? new List<LegendBoxXY>(0))
                {
                    // Top and bottom boxes reserve TBC.H, the height stored by the first pass,
                    // plus the border on both sides; height 40 with border 2 reserves 44.
                    cx = box.TBC.H + box.m_iBorderWidth * 2;
                    //Determine widths
                    if (box.m_position == LegendBoxPosition.TopLeft
                        || box.m_position == LegendBoxPosition.TopCenter
                        || box.m_position == LegendBoxPosition.TopRight)
                    {
                        // Only the largest reservation per edge is kept, so two boxes at the same
                        // edge do not add up.
                        if (m_fSizeUpperRightLegendBoxWidth < cx)
                            m_fSizeUpperRightLegendBoxWidth = cx;
                    }
                    else if (box.m_position == LegendBoxPosition.BottomLeft
                        || box.m_position == LegendBoxPosition.BottomCenter
                        || box.m_position == LegendBoxPosition.BottomRight)
                    {
                        if (m_fFrames_LowerSizeAutoLegends < cx)
                            m_fFrames_LowerSizeAutoLegends = cx;
                    }
                    else if (box.m_position == LegendBoxPosition.LeftCenter)
                    {
                        // Left and right boxes reserve TBC.F, the width from the first pass,
                        // without adding the border.
                        if (m_fFrames_LeftSpace < box.TBC.F)
                            m_fFrames_LeftSpace = box.TBC.F;
                    }
                    else if (box.m_position == LegendBoxPosition.GraphLeftMarginCenter)
                    {
                        // A graph-margin box counts only when frames exist for the current layout.
                        if (boolGraphValuesAxesLayout)
                            if (m_fFrames_LeftSpace < box.TBC.F)
                                m_fFrames_LeftSpace = box.TBC.F;
                    }
                    else if (box.m_position == LegendBoxPosition.RightCenter)
                    {
                        if (m_fSizeLowerRightLegendBoxWidth < box.TBC.F)
                            m_fSizeLowerRightLegendBoxWidth = box.TBC.F;
                    }
                    else if (box.m_position == LegendBoxPosition.GraphRightMarginCenter)
                    {
                        if (boolGraphValuesAxesLayout)
                            if (m_fSizeLowerRightLegendBoxWidth < box.TBC.F)
                                m_fSizeLowerRightLegendBoxWidth = box.TBC.F;
                    }
                    else if (box.m_position == LegendBoxPosition.GraphTopLeft
                        || box.m_position == LegendBoxPosition.GraphTopCenter
                        || box.m_position == LegendBoxPosition.GraphTopRight)
                    {
                        if (boolGraphValuesAxesLayout)
                        {
                            // The box's segment index picks the frame it reserves space in; an
                            // index outside the frames falls back to frame 0.
                            iSegmentIndex = LayoutGetFrameIndex(enumLayout, box);
                            // Each frame keeps its own maximum, so boxes in different segments or
                            // stacked axes do not affect each other.
                            if (m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes[iSegmentIndex] < cx)
                                m_values_fFrames_UpperSizeAutoLegends_SegmentedYAxes[iSegmentIndex] = cx;
                        }
                    }
                    else if (box.m_position == LegendBoxPosition.GraphBottomLeft
                        || box.m_position == LegendBoxPosition.GraphBottomCenter
                        || box.m_position == LegendBoxPosition.GraphBottomRight)
                    {
                        if (boolGraphValuesAxesLayout)
                        {
                            // Bottom graph boxes use the same frame choice as the top ones.
                            iSegmentIndex = LayoutGetFrameIndex(enumLayout, box);
                            if (m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes[iSegmentIndex] < cx)
                                m_values_fFrames_LowerSizeAutoLegends_SegmentedYAxes[iSegmentIndex] = cx;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a box to the frame slot its reservation goes in. Layered always uses 0. Stacked
        /// uses the box index when it is a valid Y axis index, else 0. Segmented uses the box index
        /// when it is a valid segment index, else 0.
        /// </summary>
        int LayoutGetFrameIndex(YAxesLayout enumLayout, LegendBoxXY box)
        {
            if (enumLayout == YAxesLayout.Layered)
            {
                return 0;
            }
            else if (enumLayout == YAxesLayout.Stacked)
            {
                // An index such as 3 with only two Y axes falls through to the shared return of 0.
                if (0 <= box.m_iSegmentIndex && box.m_iSegmentIndex < m_view.m_listYAxes.Count)
                    return box.m_iSegmentIndex;
            }
            else if (enumLayout == YAxesLayout.Segmented)
            {
                if (0 <= box.m_iSegmentIndex && box.m_iSegmentIndex < m_view.m_axisLayout.m_listYAxisSegments.Count)
                    return box.m_iSegmentIndex;
            }
            return 0;
        }

        /// <summary>
        /// First-pass measuring for one box. It builds a fresh TBC, measures intensity palettes and
        /// series entries, and decides the box width and height. It records these, the grid and the
        /// layout points in TBC for the second pass. Returns false for a null or hidden box, true
        /// otherwise.
        /// </summary>
        private bool InternalLayoutItems(int iLegendBoxIndex, LightningChart.BD from, double iSizeX, double iSizeY, int MinTextLinePadding, float dpiScaling)
        {
            // The area size is truncated to whole pixels, so 800.7 becomes 800.
            m_iSizeX = (int)iSizeX;
            m_iSizeY = (int)iSizeY;
            LegendBoxXY box = m_view.m_listLegendBoxes[iLegendBoxIndex];
            if (box == null)
            {
                return false;
            }
            // TBC is replaced on every pass, even for a hidden box, so values stored by the
            // previous pass never carry over.
            box.TBC = new global::A.OH(box, from, dpiScaling);

            // Hidden boxes stop here and keep their m_iWidth and m_iHeight from earlier passes.
            if (!box.m_bVisible)
            {
                return false;
            }

            // Most of these are running maxima over all intensity items of the box and only grow;
            // iMinValueWidth, iLastValueWidth, iMinValueHeight and iItemHeight hold the latest
            // item's value instead.
            int iTitleWidth = 0,
                iTitleHeight = 0,
                iUnitsWidth = 0,
                iUnitsHeight = 0,
                iMinValueWidthMax = 0,
                iValueHeight = 0,
                iMinValueWidth = 0,
                iLastValueWidthMax = 0,
                iMinValueHeight = 0,
                iLastValueWidth = 0,
                iItemWidth = 0,
                iItemHeight = 0,
                iTitleLines = 0;

            // Start points for the scale title, colour scale and units text; they change only when
            // intensity items exist.
            PointInt pointTitle = new PointInt();
            PointInt pointScale = new PointInt();
            PointInt pointUnits = new PointInt();

            // Each font is created through PNE only when the box has none yet, before any text is
            // measured with it.
            if (box.m_fontSeriesTitle.m_fontWinforms == null)
                box.m_fontSeriesTitle.PNE();
            if (box.m_fontCategory.m_fontWinforms == null)
                box.m_fontCategory.PNE();
            if (box.m_fontUnitsText.m_fontWinforms == null)
                box.m_fontUnitsText.PNE();
            if (box.m_fontValueText.m_fontWinforms == null)
                box.m_fontValueText.PNE();

            Font fontItemText = box.m_fontSeriesTitle.m_fontWinforms;
            Font fontCategoryText = box.m_fontCategory.m_fontWinforms;
            Font fontUnitsText = box.m_fontUnitsText.m_fontWinforms;
            Font fontValuesText = box.m_fontValueText.m_fontWinforms;

            // Line heights of the item and category fonts, measured through the supplied measuring
            // function from.
            int iLineHeightItem = NH.PC(fontItemText, from);
            int iLineHeightCategory = NH.PC(fontCategoryText, from);

            // The entry height starts as the item line height and is then raised by checkbox,
            // padding and intensity item checks.
            int iCalculatedLegendEntrySizeY = iLineHeightItem;
            if (box.m_bShowCheckboxes)
            {
                // A checkbox needs MTB plus 4 pixels, so item height 14 with MTB 18 gives an entry
                // of 22.
                iCalculatedLegendEntrySizeY = Math.Max(iCalculatedLegendEntrySizeY, box.MTB + 4);
            }
            // When categorized, the height becomes the larger of the two line heights, which
            // replaces any checkbox-based value from just above.
            if (box.m_enumCategorization != LegendBoxCategorization.None)
                iCalculatedLegendEntrySizeY = Math.Max(iLineHeightItem, iLineHeightCategory);

            //Get intensity series and also masters, if any.
            if (m_view.YCC == null)
                m_view.YCC = new List<PersistentSeriesRenderingLayerBase>();
            // ALE supplies this box's intensity series, and every layer in YCC is appended
            // regardless of box; the second pass rebuilds this same list and stores it in TBC.
            List<IntensitySeriesBase> listIntensitySeries = new List<IntensitySeriesBase>(m_view.ALE(iLegendBoxIndex));
            List<object> listIntensityAndMasters = new List<object>(listIntensitySeries.Count + m_view.YCC.Count);
            listIntensityAndMasters.AddRange(listIntensitySeries);
            listIntensityAndMasters.AddRange(m_view.YCC.ToArray());

            int cntIntensities = 0;
            // Scale measuring runs only when the box has a visible intensity scale and at least
            // one series or layer.
            bool boolAnyIntensitySeries = box.m_legendBoxIntensityScale != null && box.m_legendBoxIntensityScale.m_bVisible && 0 < listIntensityAndMasters.Count;
            // Stays true while no non-intensity series of this box is shown; the width code uses
            // it to decide whether icons take room beside an intensity entry.
            bool boolAllOtherSeriesHaveNoLegendBoxText = true;
            IList<SeriesBaseXY> series = m_view.BLE(iLegendBoxIndex);
            foreach (SeriesBaseXY s in series)
            {
                if (!(s is IntensitySeriesBase) && s.m_bShowInLegendBox)
                {
                    boolAllOtherSeriesHaveNoLegendBoxText = false;
                    break;
                }
            }

            // With no intensity series or layers this block is skipped, and the item maxima stay
            // at zero.
            if (0 < listIntensityAndMasters.Count)
            {
                // The scale border counts twice, once on each side, so border 1 gives 2.
                int iScaleBorderSize = box.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;
                bool boolValueTextsExist = false;

                foreach (object obj in listIntensityAndMasters)
                {
                    ValueRangePalette palette = null;
                    BorderedFilledTitle title = null;
                    string strUnitsText = "";
                    // Intensity series hidden from the legend box are skipped and do not affect
                    // any maximum.
                    if (obj is IntensitySeriesBase)
                    {
                        IntensitySeriesBase iS = obj as IntensitySeriesBase;
                        if (!iS.m_bShowInLegendBox)
                            continue;
                        palette = iS.m_palette;
                        title = iS.m_title;
                        strUnitsText = iS.m_strUnitsText;
                    }
                    else if (obj is PersistentSeriesRenderingIntensityLayer)
                    {
                        // Layers are counted before their text check, so a layer that hides its
                        // text still adds a category row in the series-type listing.
                        cntIntensities++;
                        PersistentSeriesRenderingIntensityLayer iL = obj as PersistentSeriesRenderingIntensityLayer;
                        if (!iL.m_bShowTextInLegendBox)
                            continue;
                        palette = iL.m_palette;
                        title = iL.m_titleItem.ZSB;
                        strUnitsText = iL.m_strUnitsText;
                    }
                    else
                        continue;

                    // With a visible scale each shown item feeds the shared maxima through
                    // LegendBoxIntensityScaleLayout, and the flag records whether any palette has
                    // value texts.
                    if (boolAnyIntensitySeries)
                    {
                        LegendBoxIntensityScaleLayout(box, box.m_legendBoxIntensityScale, boolAllOtherSeriesHaveNoLegendBoxText, box.m_layout, 4,
                            fontItemText, fontUnitsText, fontValuesText, iScaleBorderSize, obj, palette, title, strUnitsText, from,
                            ref iTitleWidth, ref iTitleHeight, ref iUnitsWidth, ref iUnitsHeight,
                            ref iMinValueWidthMax, ref iValueHeight, ref iMinValueWidth, ref iLastValueWidthMax,
                            ref iMinValueHeight, ref iLastValueWidth, ref iItemWidth, ref iItemHeight, ref iTitleLines);
                        boolValueTextsExist |= PaletteHasValueTexts(palette);
                    }
                    else
                    {
                        // Without a visible scale only the title's line count is taken by
                        // splitting on newline, so "A\nB" counts as two lines.
                        string st = title.m_strTitleText;
                        string[] lines = st.Split('\n');
                        if (iTitleLines < lines.Length)
                            iTitleLines = lines.Length;
                    }
                }

                // Layout points are computed once from the final maxima, after every item has been
                // measured.
                if (boolAnyIntensitySeries)
                {
                    LegendBoxIntensityScaleLayout2(box, box.m_legendBoxIntensityScale, iTitleWidth, iTitleHeight, iUnitsWidth, iUnitsHeight,
                        iMinValueWidthMax, iValueHeight, iMinValueWidth, iLastValueWidthMax, iMinValueHeight, iLastValueWidth,
                        iItemWidth, iItemHeight, boolValueTextsExist, fontUnitsText, iScaleBorderSize, from,
                        ref pointTitle, ref pointScale, ref pointUnits);
                }
                else if (box.m_bShowCheckboxes)
                {
                    pointTitle.X = box.MTB + 8;
                    pointTitle.Y = iCalculatedLegendEntrySizeY / 2 - iLineHeightItem / 2;
                }
            }

            // The entry height is at least 5 plus the text padding on both sides; padding 3 gives
            // 11.
            iCalculatedLegendEntrySizeY = Math.Max(iCalculatedLegendEntrySizeY, 5 + MinTextLinePadding * 2);
            // An intensity item taller than a text line raises the height of every entry in this
            // box.
            iCalculatedLegendEntrySizeY = Math.Max(iCalculatedLegendEntrySizeY, iItemHeight);

            //Count the columns and rows of this legend box.
            int cntColumns = 1;
            int cntRows = 1;
            // Column width starts at 1 and ListSeriesInLegendBox only raises it through Math.Max.
            int iColumnWidth = 1;
            // Fills the column count, row count and column width from the entries listed for this
            // box.
            ListSeriesInLegendBox(
                box, m_view, m_iSizeX, m_iSizeY, series, from, iItemWidth, fontItemText, fontCategoryText, iCalculatedLegendEntrySizeY, listIntensityAndMasters, cntIntensities,
                iLegendBoxIndex, ref cntColumns, ref cntRows, ref iColumnWidth);
            // The inset is the border plus 5 pixels on each side, so border 2 gives 7.
            int iInset = box.m_iBorderWidth + 5;

            // Mouse state is applied before sizing, so a resize that turns auto-size off already
            // takes effect in this pass.
            HandleMouseStateChange(box);

            int iHeight, iWidth;
            // Auto-size always recomputes both dimensions from the grid: 3 rows of 22 and 2
            // columns of 100 with inset 7 give height 80 and width 214.
            if (box.m_bAutoSize)
            {
                iHeight = cntRows * iCalculatedLegendEntrySizeY + 2 * iInset;
                iWidth = cntColumns * iColumnWidth + 2 * iInset;
                // XTB and WTB are set after a computed size so that, if auto-size is later turned
                // off, the manual branch keeps these dimensions instead of recomputing them.
                box.XTB = true;
                box.WTB = true;
            }
            else
            {
                // A manual box computes each dimension once, the first time it is laid out, then
                // keeps its stored m_iHeight and m_iWidth.
                if (!box.XTB)
                {
                    iHeight = cntRows * iCalculatedLegendEntrySizeY + 2 * iInset;
                    box.XTB = true;
                }
                else
                {
                    iHeight = box.m_iHeight;
                }
                if (!box.WTB)
                {
                    iWidth = cntColumns * iColumnWidth + 2 * iInset;
                    box.WTB = true;
                }
                else
                {
                    iWidth = box.m_iWidth;
                }

                // Scroll bars are sized against the full content grid, which can exceed the kept
                // manual size.
                UpdateScrollBars(box, cntColumns * iColumnWidth + 2 * iInset, cntRows * iCalculatedLegendEntrySizeY + 2 * iInset, iWidth, iHeight);
            }
            // CUB and DUB act as lower bounds for the width and the height.
            if (iWidth < LegendBoxBase.CUB)
                iWidth = LegendBoxBase.CUB;
            if (iHeight < LegendBoxBase.DUB)
                iHeight = LegendBoxBase.DUB;
            // The final size is written back to the box so a later manual pass reuses it.
            box.m_iHeight = iHeight;
            box.m_iWidth = iWidth;

            // Everything the second pass and later code read for this box goes into TBC: size,
            // grid, entry height, line height, title lines, title height and the three layout
            // points.
            box.TBC.F = iWidth;
            box.TBC.H = iHeight;
            box.TBC.L = cntColumns;
            box.TBC.J = cntRows;
            box.TBC.K = iCalculatedLegendEntrySizeY;
            box.TBC.M = iColumnWidth;
            box.TBC.O = iLineHeightItem;
            box.TBC.P = iTitleLines;
            box.TBC.T = iTitleHeight;
            box.TBC.LB = pointScale;
            box.TBC.KB = pointTitle;
            box.TBC.MB = pointUnits;

            return true;
        }

        /// <summary>
        /// Second pass for one box. It picks the box's top-left position from a resize, a drag or
        /// its position setting, turns that pixel position into axis values, and puts the series
        /// lists and fonts into TBC. It relies on TBC.F and TBC.H from the first pass and on the
        /// previous-size fields shared by all boxes.
        /// </summary>
        private void InternalLayoutItems2(int iLegendBoxIndex, LightningChart.BD from, double iSizeX, double iSizeY, int MinTextLinePadding)
        {
            m_iSizeX = (int)iSizeX;
            m_iSizeY = (int)iSizeY;
            LegendBoxXY box = m_view.m_listLegendBoxes[iLegendBoxIndex];
            if (box == null)
            {
                return;
            }

            // Hidden boxes keep their previous position and TBC contents from this pass are not
            // filled.
            if (!box.m_bVisible)
            {
                return;
            }

            // The series list is fetched again here and stored in TBC at the end.
            IList<SeriesBaseXY> series = m_view.BLE(iLegendBoxIndex);

            // Same on-demand font creation as in the first pass.
            if (box.m_fontSeriesTitle.m_fontWinforms == null)
                box.m_fontSeriesTitle.PNE();
            if (box.m_fontCategory.m_fontWinforms == null)
                box.m_fontCategory.PNE();
            if (box.m_fontUnitsText.m_fontWinforms == null)
                box.m_fontUnitsText.PNE();
            if (box.m_fontValueText.m_fontWinforms == null)
                box.m_fontValueText.PNE();

            Font fontItemText = box.m_fontSeriesTitle.m_fontWinforms;
            Font fontCategoryText = box.m_fontCategory.m_fontWinforms;

            //Get intensity series and also masters, if any.
            if (m_view.YCC == null)
                m_view.YCC = new List<PersistentSeriesRenderingLayerBase>();
            // The list is rebuilt the same way as in the first pass, so TBC gets the same items
            // that were measured.
            List<IntensitySeriesBase> listIntensitySeries = new List<IntensitySeriesBase>(m_view.ALE(iLegendBoxIndex));
            List<object> listIntensityAndMasters = new List<object>(listIntensitySeries.Count + m_view.YCC.Count);
            listIntensityAndMasters.AddRange(listIntensitySeries);
            listIntensityAndMasters.AddRange(m_view.YCC.ToArray());

            PointInt point;
            int x = 0;
            int y = 0;
            // Because the previous-size fields are updated inside this branch, only the first
            // visible box laid out after a size change takes it; the other boxes in the same pass
            // fall to the branches below.
            if (m_dChartPreviousHeightRecalc != iSizeY || m_dChartPreviousWidthRecalc != iSizeX)
            {
                // A box with LB set keeps its stored TTB and STB position across a size change.
                if (box.LB)
                {
                    x = box.TTB;
                    y = box.STB;
                }
                else
                {
                    // Otherwise the position comes from the position setting with zero offset and
                    // margin, then is shifted past the chart title.
                    point = ObjectPosition(box.m_position, m_view, 0, 0, 0, box.m_shadow, box.TBC.F, box.TBC.H, m_iSizeX, m_iSizeY);
                    x = point.X;
                    y = point.Y;
                    AdjustPositionByChartTitle(box, ref y);
                }
                m_dChartPreviousHeightRecalc = iSizeY;
                m_dChartPreviousWidthRecalc = iSizeX;
            }
            else if (box.LB)
            {
                // While dragged, the position is T plus V for X and U plus AB for Y, and the box's
                // relative placement fields are refreshed from its border rectangle.
                if (box.I == MouseItemBase.ObjectMouseState.Drag)
                {
                    point = new PointInt(box.T + box.V, box.U + box.AB);
                    // vighx stores the border's X as a fraction of the width up to the right
                    // margin; X 300 with width 800 and right margin 50 gives 0.4.
                    box.vighx = box.m_borderRect.X / (float)(m_iSizeX - m_view.m_iMarginRight);
                    // EB does the same for Y against the height above the bottom margin.
                    box.EB = box.m_borderRect.Y / (float)(m_iSizeY - m_view.m_iMarginBottom);
                    // BB, CB and DB record whether the border's corner is at or left of the left
                    // margin, at or right of the right margin, and between the top and bottom
                    // margins.
                    box.BB = box.m_borderRect.X <= m_view.m_iMarginLeft;
                    box.CB = m_iSizeX - m_view.m_iMarginRight <= box.m_borderRect.X;
                    box.DB = m_view.m_iMarginTop <= box.m_borderRect.Y && box.m_borderRect.Y <= m_iSizeY - m_view.m_iMarginBottom;
                    x = point.X;
                    y = point.Y;
                }
                else
                {
                    // When not dragging, the last stored position is kept.
                    x = box.TTB;
                    y = box.STB;
                }

                // The manual offset is set to the chosen position.
                box.m_offset.m_iX = x;
                box.m_offset.m_iY = y;
            }
            else
            {
                // Boxes without LB are placed from their position setting on every pass, here with
                // F passed as the view.
                point = ObjectPosition(box.m_position, box.F as Views.ViewBase, 0, 0, 0, box.m_shadow, box.TBC.F, box.TBC.H, m_iSizeX, m_iSizeY);
                x = point.X;
                y = point.Y;
                AdjustPositionByChartTitle(box, ref y);
            }
            // The chosen position is stored for the next pass and for the LB branches above.
            box.TTB = x;
            box.STB = y;

            // AHC on the view runs only when the size differs from the last size remembered in UTB
            // and VTB, so an unchanged size does not trigger it again.
            if (box.TBC.F != box.UTB || box.TBC.H != box.VTB)
            {
                m_view.AHC();
                box.UTB = box.TBC.F;
                box.VTB = box.TBC.H;
            }

            double dValueX, dValueY;
            // The X and Y axes attached to the box are used when set; otherwise the view's first
            // axis of each kind is used.
            AxisX axisX = box.MB;
            AxisY axisY = box.NB;
            if (axisX == null)
                axisX = m_view.m_listXAxes != null ? m_view.m_listXAxes[0] : null;
            if (axisY == null)
                axisY = m_view.m_listYAxes != null ? m_view.m_listYAxes[0] : null;
            // The box's pixel position is turned into axis values and kept in box.GB.
            axisX.KPC(x, out dValueX, false);
            axisY.KPC(y, out dValueY);
            box.GB = new PointDouble2D(dValueX, dValueY);

            // TBC receives the position and the data the box content needs, so all per-box layout
            // for this pass ends up in one object.
            box.TBC.A = x;
            box.TBC.C = y;
            box.TBC.I = MinTextLinePadding;
            box.TBC.PB = series;
            box.TBC.QB = listIntensityAndMasters;
            box.TBC.GB = fontCategoryText;
            box.TBC.HB = fontItemText;
        }

        /// <summary>
        /// Moves top-edge boxes down and bottom-edge boxes up by the chart title's UDB when the
        /// title is visible and its alignment value lies in 0 to 4 for top boxes or 7 to 11 for
        /// bottom boxes; with UDB 24 a top box at 0 moves to 24.
        /// </summary>
        private void AdjustPositionByChartTitle(LegendBoxXY box, ref int y)
        {
            // Only a LightningChart owner is checked for a title; any other F leaves y unchanged.
            LightningChart chart = m_view.F as LightningChart;
            if (chart != null && chart.m_title != null && chart.m_title.m_bVisible)
            {
                // The alignment is compared as its underlying integer value.
                int iAlign = (int)chart.m_title.m_enumAlign;
                if ((box.m_position == LegendBoxPosition.TopLeft
                    || box.m_position == LegendBoxPosition.TopCenter
                    || box.m_position == LegendBoxPosition.TopRight)
                    && 0 <= iAlign && iAlign <= 4)
                {
                    y += (int)chart.m_title.UDB;
                }
                else if ((box.m_position == LegendBoxPosition.BottomLeft
                    || box.m_position == LegendBoxPosition.BottomCenter
                    || box.m_position == LegendBoxPosition.BottomRight)
                    && 7 <= iAlign && iAlign <= 11)
                {
                    y -= (int)chart.m_title.UDB;
                }
            }
        }

        /// <summary>
        /// Turns mouse interaction into layout settings: a drag switches the box to Manual position
        /// through VGC. A mouse resize of an auto-sized box that allows resizing turns auto-size
        /// off, calls WXD and changes the spanning layouts to their plain counterparts.
        /// </summary>
        private static void HandleMouseStateChange(LegendBoxBase box)
        {
            if (box.I == MouseItemBase.ObjectMouseState.Drag)
                box.VGC(LegendBoxPosition.Manual);
            else if (box.m_bAllowMouseResize
                && box.I == MouseItemBase.ObjectMouseState.Resize
                && box.m_bAutoSize)
            {
                // From here on the box keeps its size, so the manual sizing branches apply in
                // later passes.
                box.m_bAutoSize = false;
                box.WXD();
                // The spanning layouts recompute rows or columns to fit the area, so a manually
                // sized box is switched to the plain layout instead.
                if (box.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    box.m_layout = LegendBoxLayout.Horizontal;
                }
                else if (box.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    box.m_layout = LegendBoxLayout.Vertical;
            }
        }

        /// <summary>
        /// Sets each scroll bar's range from the content size against the visible size, after
        /// removing borders and the other bar's thickness. Content 300 high, border 1, height 200
        /// and no horizontal bar: 298 exceeds 198, so the vertical maximum becomes 297 and the
        /// large change 198.
        /// </summary>
        private static void UpdateScrollBars(LegendBoxBase box, int iContentWidth, int iContentHeight, int iWidth, int iHeight)
        {
            int iHorizontalBarHeight, iVerticalBarWidth;
            // A bar's thickness is its size plus its border on both sides, counted only when that
            // bar is enabled.
            switch (box.m_scrollBarVisibility)
            {
                case Views.LegendBoxBase.LegendBoxScrollBarVisibility.Both:
                    iHorizontalBarHeight = box.m_horizontalScrollBar.m_size.Height + 2 * (int)box.m_horizontalScrollBar.m_border.m_fWidth;
                    iVerticalBarWidth = box.m_verticalScrollBar.m_size.Width + 2 * (int)box.m_verticalScrollBar.m_border.m_fWidth;
                    break;

                case Views.LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal:
                    iHorizontalBarHeight = box.m_horizontalScrollBar.m_size.Height + 2 * (int)box.m_horizontalScrollBar.m_border.m_fWidth;
                    iVerticalBarWidth = 0;
                    break;

                case Views.LegendBoxBase.LegendBoxScrollBarVisibility.Vertical:
                    iHorizontalBarHeight = 0;
                    iVerticalBarWidth = box.m_verticalScrollBar.m_size.Width + 2 * (int)box.m_verticalScrollBar.m_border.m_fWidth;
                    break;

                // Any unlisted setting is treated as no bars.
                default:
                case Views.LegendBoxBase.LegendBoxScrollBarVisibility.None:
                    iHorizontalBarHeight = 0;
                    iVerticalBarWidth = 0;
                    break;
            }

            // The vertical test subtracts the horizontal bar's height from the visible height,
            // since that bar covers part of it.
            if (iContentHeight - 2 * box.m_iBorderWidth > iHeight - (2 * box.m_iBorderWidth + iHorizontalBarHeight))
            {
                // The maximum is the last content pixel, so content 298 pixels tall gives 297.
                box.m_verticalScrollBar.m_ulMaximum = (ulong)(iContentHeight - 2 * box.m_iBorderWidth) - 1;
                box.m_verticalScrollBar.m_ulLargeChange = (ulong)(iHeight - (2 * box.m_iBorderWidth + iHorizontalBarHeight));
            }
            else
            {
                // Content that fits scrolls back to the start and the large change spans the whole
                // range.
                box.m_verticalScrollBar.m_ulValue = 0;
                box.m_verticalScrollBar.m_ulLargeChange = box.m_verticalScrollBar.m_ulMaximum + 1;
            }
            // The horizontal test likewise subtracts the vertical bar's width from the visible
            // width.
            if (iContentWidth - 2 * box.m_iBorderWidth > iWidth - (2 * box.m_iBorderWidth + iVerticalBarWidth))
            {
                box.m_horizontalScrollBar.m_ulMaximum = (ulong)(iContentWidth - 2 * box.m_iBorderWidth) - 1;
                box.m_horizontalScrollBar.m_ulLargeChange = (ulong)(iWidth - (2 * box.m_iBorderWidth + iVerticalBarWidth));
            }
            else
            {
                box.m_horizontalScrollBar.m_ulValue = 0;
                box.m_horizontalScrollBar.m_ulLargeChange = box.m_horizontalScrollBar.m_ulMaximum + 1;
            }
        }

        /// <summary>
        /// Reports whether any series of the listed kinds is assigned to the given Y axis, is shown
        /// in the legend box and belongs to the given box; it returns at the first match and skips
        /// null lists.
        /// </summary>
        private static bool IsAnySeriesOfYAxisInLegendBox(Views.ViewXY.ViewXY view, int indexYAxis, int iLegendBoxIndex)
        {
            if (view.m_listPointLineSeries != null)
                for (int i = 0; i < view.m_listPointLineSeries.Count; i++)
                    if (view.m_listPointLineSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listPointLineSeries[i].ShowInLegendBox
                        && view.m_listPointLineSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listFreeformPointLineSeries != null)
                for (int i = 0; i < view.m_listFreeformPointLineSeries.Count; i++)
                    if (view.m_listFreeformPointLineSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listFreeformPointLineSeries[i].ShowInLegendBox
                        && view.m_listFreeformPointLineSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listSampleDataSeries != null)
                for (int i = 0; i < view.m_listSampleDataSeries.Count; i++)
                    if (view.m_listSampleDataSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listSampleDataSeries[i].ShowInLegendBox
                        && view.m_listSampleDataSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listConstantLineSeries != null)
                for (int i = 0; i < view.m_listConstantLineSeries.Count; i++)
                    if (view.m_listConstantLineSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listConstantLineSeries[i].ShowInLegendBox
                        && view.m_listConstantLineSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listBands != null)
                for (int i = 0; i < view.m_listBands.Count; i++)
                    if (view.m_listBands[i].AssignYAxisIndex == indexYAxis
                        && view.m_listBands[i].ShowInLegendBox
                        && view.m_listBands[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listBarSeries != null)
                for (int i = 0; i < view.m_listBarSeries.Count; i++)
                    if (view.m_listBarSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listBarSeries[i].ShowInLegendBox
                        && view.m_listBarSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listAreaSeries != null)
                for (int i = 0; i < view.m_listAreaSeries.Count; i++)
                    if (view.m_listAreaSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listAreaSeries[i].ShowInLegendBox
                        && view.m_listAreaSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listHighLowSeries != null)
                for (int i = 0; i < view.m_listHighLowSeries.Count; i++)
                    if (view.m_listHighLowSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listHighLowSeries[i].ShowInLegendBox
                        && view.m_listHighLowSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listIntensityGridSeries != null)
                for (int i = 0; i < view.m_listIntensityGridSeries.Count; i++)
                    if (view.m_listIntensityGridSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listIntensityGridSeries[i].ShowInLegendBox
                        && view.m_listIntensityGridSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listIntensityMeshSeries != null)
                for (int i = 0; i < view.m_listIntensityMeshSeries.Count; i++)
                    if (view.m_listIntensityMeshSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listIntensityMeshSeries[i].ShowInLegendBox
                        && view.m_listIntensityMeshSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listPolygonSeries != null)
                for (int i = 0; i < view.m_listPolygonSeries.Count; i++)
                    if (view.m_listPolygonSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listPolygonSeries[i].ShowInLegendBox
                        && view.m_listPolygonSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listLineCollections != null)
                for (int i = 0; i < view.m_listLineCollections.Count; i++)
                    if (view.m_listLineCollections[i].AssignYAxisIndex == indexYAxis
                        && view.m_listLineCollections[i].ShowInLegendBox
                        && view.m_listLineCollections[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            if (view.m_listStockStickSeries != null)
                for (int i = 0; i < view.m_listStockStickSeries.Count; i++)
                    if (view.m_listStockStickSeries[i].AssignYAxisIndex == indexYAxis
                        && view.m_listStockStickSeries[i].ShowInLegendBox
                        && view.m_listStockStickSeries[i].LegendBoxIndex == iLegendBoxIndex)
                        return true;
            return false;
        }

        /// <summary>
        /// Counts the entries of one box and works out its grid of columns, rows and column width.
        /// Horizontal layouts put all entries in one row unless HorizontalRowSpan must wrap them to
        /// the area width. Other layouts stack entries vertically and wrap into columns only for
        /// VerticalColumnSpan. Series-type headers are registered in TBC through ViewBase.FZD and
        /// counted.
        /// </summary>
        private static void ListSeriesInLegendBox(LegendBoxXY box, Views.ViewXY.ViewXY view, int iSizeX, int iSizeY, IList<SeriesBaseXY> series,
            LightningChart.BD from, int iItemWidth, Font fontItemText, Font fontCategoryText, int iEntryHeight,
            List<object> listIntensityAndMasters, int cntIntensities, int iLegendBoxIndex,
            ref int cntColumns, ref int cntRows, ref int iColumnWidth)
        {
            // These start at int.MinValue, so any measured entry becomes the maximum; with no
            // entries they stay negative and Math.Max keeps the incoming column width.
            int iMaxItemWidth = int.MinValue;
            int iMaxCategoryWidth = int.MinValue;
            string strName = "";
            Font fontValuesText = box.m_fontValueText.m_fontWinforms;
            // The same check as in the first pass, made again because this static method receives
            // only the series list.
            bool boolAllOtherSeriesHaveNoLegendBoxText = true;
            foreach (SeriesBaseXY s in series)
            {
                if (!(s is IntensitySeriesBase) && s.m_bShowInLegendBox)
                {
                    boolAllOtherSeriesHaveNoLegendBoxText = false;
                    break;
                }
            }

            // cntItems counts header and series entries together; in horizontal layouts it becomes
            // the column count.
            int cntItems = 0;
            // Series-type categorization adds at most one header per series kind that has a shown
            // entry in this box, each passed to FZD with its own TBC field.
            if (box.m_enumCategorization == LegendBoxCategorization.SeriesType)
            {
                if (view.m_listFreeformPointLineSeries != null)
                    foreach (FreeformPointLineSeries curSeries in view.m_listFreeformPointLineSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            // The break stops after the first match, so a kind with many series
                            // still adds a single header.
                            ViewBase.FZD(from, DM.C(33050), box.TBC, ref box.TBC.RB, ref cntItems);
                            break;
                        }
                    }
                foreach (PointLineSeries curSeries in view.m_listPointLineSeries)
                {
                    if (curSeries.m_bShowInLegendBox
                        && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        ViewBase.FZD(from, DM.C(33079), box.TBC, ref box.TBC.SB, ref cntItems);
                        break;
                    }
                }
                if (view.m_listSampleDataSeries != null)
                    foreach (SampleDataSeries curSeries in view.m_listSampleDataSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33102), box.TBC, ref box.TBC.TB, ref cntItems);
                            break;
                        }
                    }
                foreach (ConstantLine curSeries in view.m_listConstantLineSeries)
                {
                    if (curSeries.m_bShowInLegendBox
                        && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        ViewBase.FZD(from, DM.C(33125), box.TBC, ref box.TBC.UB, ref cntItems);
                        break;
                    }
                }
                if (view.m_listBarSeries != null)
                    foreach (BarSeries curSeries in view.m_listBarSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33154), box.TBC, ref box.TBC.VB, ref cntItems);
                            break;
                        }
                    }
                if (view.m_listBands != null)
                    foreach (Band curSeries in view.m_listBands)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33163), box.TBC, ref box.TBC.WB, ref cntItems);
                            break;
                        }
                    }
                foreach (AreaSeries curSeries in view.m_listAreaSeries)
                {
                    if (curSeries.m_bShowInLegendBox
                        && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        ViewBase.FZD(from, DM.C(33174), box.TBC, ref box.TBC.XB, ref cntItems);
                        break;
                    }
                }
                foreach (HighLowSeries curSeries in view.m_listHighLowSeries)
                {
                    if (curSeries.m_bShowInLegendBox
                        && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        ViewBase.FZD(from, DM.C(33185), box.TBC, ref box.TBC.YB, ref cntItems);
                        break;
                    }
                }
                if (view.m_listIntensityGridSeries != null)
                    foreach (IntensityGridSeries curSeries in view.m_listIntensityGridSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33206), box.TBC, ref box.TBC.ZB, ref cntItems);
                            break;
                        }
                    }
                foreach (IntensityMeshSeries curSeries in view.m_listIntensityMeshSeries)
                {
                    if (curSeries.m_bShowInLegendBox
                        && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        ViewBase.FZD(from, DM.C(33237), box.TBC, ref box.TBC.AC, ref cntItems);
                        break;
                    }
                }
                if (view.m_listPolygonSeries != null)
                    foreach (PolygonSeries curSeries in view.m_listPolygonSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33270), box.TBC, ref box.TBC.BC, ref cntItems);
                            break;
                        }
                    }
                if (view.m_listStockStickSeries != null)
                    foreach (StockSeries curSeries in view.m_listStockStickSeries)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(33287), box.TBC, ref box.TBC.CC, ref cntItems);
                            break;
                        }
                    }
                if (view.m_listLineCollections != null)
                    foreach (LineCollection curSeries in view.m_listLineCollections)
                    {
                        if (curSeries.m_bShowInLegendBox
                            && curSeries.m_iLegendBoxIndex == iLegendBoxIndex)
                        {
                            ViewBase.FZD(from, DM.C(65943), box.TBC, ref box.TBC.FC, ref cntItems);
                            break;
                        }
                    }
                // Persistent intensity layers add one shared header when any of them shows text;
                // these layers are not filtered by box index.
                foreach (PersistentSeriesRenderingLayerBase persistSeries in view.YCC)
                {
                    if (persistSeries is PersistentSeriesRenderingIntensityLayer
                        && (persistSeries as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
                    {
                        ViewBase.FZD(from, DM.C(33298), box.TBC, ref box.TBC.DC, ref cntItems);
                        break;
                    }
                }
            }

            // Horizontal layouts make every entry a column whose width is the widest entry.
            if (box.m_layout == LegendBoxLayout.Horizontal
                || box.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                //Series texts width
                foreach (SeriesBaseXY s in series)
                {
                    // EGC gives the entry's name and whether it is listed; only entries of this
                    // box count.
                    if (s.EGC(out strName) && s.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        cntItems++;
                        // from is the measuring function; the width of the returned rectangle is
                        // the text width.
                        System.Drawing.Rectangle textSingleSeries = from(strName, fontItemText);
                        if (s is IntensitySeriesBase)
                        {
                            IntensitySeriesBase iS = s as IntensitySeriesBase;
                            // Intensity series take the width of their scale layout instead of the
                            // plain text width.
                            WidthParameterThing(box, box.m_legendBoxIntensityScale, boolAllOtherSeriesHaveNoLegendBoxText, 4, from,
                                ref iMaxItemWidth, iS, iS.m_palette, iS.m_strUnitsText, ref textSingleSeries);
                        }
                        else
                        {
                            // A plain entry is a 4-pixel lead, the optional checkbox and icon each
                            // with 4 pixels after them, then the text and 4 more; MTB 18, no icons
                            // and text 60 give 4 + 22 + 64 = 90.
                            int iWidthItemLine = 4;
                            if (box.m_bShowCheckboxes)
                                iWidthItemLine += box.MTB + 4;
                            if (box.m_bShowIcons)
                                iWidthItemLine += box.NTB + 4;
                            iWidthItemLine += textSingleSeries.Width + 4;
                            if (iMaxItemWidth < iWidthItemLine)
                                iMaxItemWidth = iWidthItemLine;
                        }
                    }
                }
                // Each persistent intensity layer that shows text is its own entry with its own
                // width.
                foreach (PersistentSeriesRenderingLayerBase persistLayer in view.YCC)
                {
                    if (persistLayer is PersistentSeriesRenderingIntensityLayer)
                    {
                        PersistentSeriesRenderingIntensityLayer iL = persistLayer as PersistentSeriesRenderingIntensityLayer;
                        if (iL.m_bShowTextInLegendBox)
                        {
                            cntItems++;
                            System.Drawing.Rectangle textSingleSeries = from(iL.m_titleItem.m_strTitleText, fontItemText);

                            int iSizeColorRect = 0;
                            // textsX starts at 4, the lead before the item.
                            int textsX = 4;
                            int iMaxValueWidth = 0, iMinValueWidth = 0, iLastValueWidth = 0;
                            // Fills the minimum, last and largest value-text widths of the layer's
                            // palette.
                            GetPaletteValueTextWidths(from, persistLayer, iL.m_palette, fontValuesText, ref iMinValueWidth, ref iLastValueWidth, ref iMaxValueWidth);

                            // In horizontal layouts the scale length is m_iScaleSizeDim1.
                            iSizeColorRect = box.m_legendBoxIntensityScale.m_iScaleSizeDim1;

                            // With the title on top, the entry is the wider of the title and the
                            // scale plus widest value text; a 50-pixel title, 100-pixel scale and
                            // 30-pixel values add 134.
                            if (box.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                            {
                                if (box.m_bShowCheckboxes)
                                {
                                    // The checkbox width replaces the initial 4-pixel lead rather
                                    // than adding to it.
                                    textsX = box.MTB + 4;
                                }

                                if (textSingleSeries.Width < iSizeColorRect + iMaxValueWidth)
                                {
                                    textsX += iSizeColorRect + iMaxValueWidth + 4;
                                }
                                else
                                {
                                    textsX += textSingleSeries.Width + 4;
                                }
                            }
                            else
                            {
                                // With the title beside the scale, the title's height is used in
                                // place of its width, then half of each end value text, the scale
                                // and 4 pixels are added.
                                if (box.m_bShowCheckboxes)
                                {
                                    textsX += box.MTB;
                                }

                                textsX += textSingleSeries.Height + iMinValueWidth / 2 + iSizeColorRect + iLastValueWidth / 2 + 4;
                            }

                            if (iMaxItemWidth < textsX)
                            {
                                iMaxItemWidth = textsX;
                            }
                        }
                    }
                }

                // Y axis categorization adds one header per Y axis with a shown series in this
                // box, and the widest axis title can widen the columns.
                if (box.m_enumCategorization == LegendBoxCategorization.YAxes
                    && view.m_listYAxes != null
                    && view.m_listYAxes.Count != 0)
                {
                    int indexYAxis = -1;
                    foreach (AxisY axisY in view.m_listYAxes)
                    {
                        ++indexYAxis;
                        if (IsAnySeriesOfYAxisInLegendBox(view, indexYAxis, iLegendBoxIndex))
                        {
                            System.Drawing.Rectangle textSize = from(axisY.m_title.m_strTitleText, fontCategoryText);
                            ++cntItems;
                            if (textSize.Width > iMaxCategoryWidth)
                                iMaxCategoryWidth = textSize.Width;
                        }
                    }
                }

                // The column width is the widest of the entries, the headers and the intensity
                // item width from the first pass.
                iColumnWidth = Math.Max(iColumnWidth, iMaxItemWidth);
                iColumnWidth = Math.Max(iColumnWidth, iMaxCategoryWidth);
                iColumnWidth = Math.Max(iColumnWidth, iItemWidth);
                // Unwrapped, all entries sit in one row.
                cntColumns = cntItems;
                cntRows = 1;
                // Only HorizontalRowSpan wraps, and only when one row would be wider than the
                // area.
                if (iColumnWidth * cntItems > iSizeX
                    && box.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Width 100, 10 entries and area 400 give 1000 pixels, so 3 rows; 10/3 floors
                    // to 3 columns, and 3 by 3 holds only 9, so the loop below grows the rows to
                    // 4.
                    cntRows = (int)Math.Ceiling((double)(iColumnWidth * (float)cntItems / iSizeX));
                    // Rows are capped at the entry count, which matters when a single column is
                    // already wider than the area.
                    if (cntRows > cntItems)
                        cntRows = cntItems;
                    cntColumns = (int)Math.Floor((double)(cntItems / (float)cntRows));
                    //Re-sample row count
                    while (cntColumns > 0)
                    {
                        // Rows grow until the grid holds every entry, with the column count fixed.
                        if (cntColumns * cntRows >= cntItems)
                        {
                            break;
                        }
                        else
                            cntRows++;
                    }
                }
            }
            else
            {
                // Vertical layouts add one entry height per entry, and the widest entry sets the
                // column width.
                int iItemsHeight = 0;
                foreach (SeriesBaseXY s in series)
                {
                    if (s.EGC(out strName) && s.m_iLegendBoxIndex == iLegendBoxIndex)
                    {
                        System.Drawing.Rectangle textSingleSeries = from(strName, fontItemText);
                        iItemsHeight += iEntryHeight;
                        if (s is IntensitySeriesBase)
                        {
                            IntensitySeriesBase iS = s as IntensitySeriesBase;
                            WidthParameterThing(box, box.m_legendBoxIntensityScale, boolAllOtherSeriesHaveNoLegendBoxText, 4, from,
                                ref iMaxItemWidth, iS, iS.m_palette, iS.m_strUnitsText, ref textSingleSeries);
                        }
                        else
                        {
                            // Plain entry width is a 4-pixel lead and the text, 4 more when
                            // categorized, plus checkbox and icon each followed by 4 pixels.
                            int iWidthItemLine = 4;
                            iWidthItemLine += textSingleSeries.Width;
                            if (box.m_enumCategorization != LegendBoxCategorization.None)
                                iWidthItemLine += 4;
                            if (box.m_bShowCheckboxes)
                                iWidthItemLine += box.MTB + 4;
                            if (box.m_bShowIcons)
                                iWidthItemLine += box.NTB + 4;
                            if (iMaxItemWidth < iWidthItemLine)
                                iMaxItemWidth = iWidthItemLine;
                        }
                    }
                }
                // Persistent intensity layers are measured here from their own palette texts
                // rather than through WidthParameterThing.
                foreach (PersistentSeriesRenderingLayerBase persistLayer in view.YCC)
                {
                    if (persistLayer is PersistentSeriesRenderingIntensityLayer)
                    {
                        PersistentSeriesRenderingIntensityLayer iL = persistLayer as PersistentSeriesRenderingIntensityLayer;
                        if (iL.m_bShowTextInLegendBox)
                        {
                            iItemsHeight += iEntryHeight;
                            System.Drawing.Rectangle textItemText = from(iL.m_titleItem.m_strTitleText, fontItemText);

                            int iSizeColorRect = 0;
                            int totalValItemText = 4;
                            int textWidth1 = 0, textWidth2 = 0, titleItemWidth = 0;

                            // The first value text uses the minimum formatted with the layer's
                            // format. The last step's text is measured only when the palette has
                            // steps.
                            string s1 = iL.m_palette.m_dMinValue.ToString(iL.m_strLegendBoxValuesFormat);
                            System.Drawing.Rectangle textSize = from(s1, fontValuesText);
                            titleItemWidth = textSize.Width;

                            // The loop below covers every step except the last; the last step's
                            // text is measured apart into textWidth2.
                            int maxval = iL.m_palette.ITB.Count;

                            for (int ival = 0; ival < maxval - 1; ival++)
                            {
                                textSize = from(iL.m_palette.ITB[ival].m_dMaxValue.ToString(iL.m_strLegendBoxValuesFormat), fontValuesText);
                                if (textWidth1 < textSize.Width)
                                {
                                    textWidth1 = textSize.Width;
                                }
                            }

                            if (0 < maxval)
                            {
                                textSize = from(iL.m_palette.ITB[maxval - 1].m_dMaxValue.ToString(iL.m_strLegendBoxValuesFormat), fontValuesText);
                                textWidth2 = textSize.Width;
                            }

                            //Get max texts size
                            if (textWidth1 < titleItemWidth)
                            {
                                // textWidth1 ends as the widest of the minimum, inner and last
                                // value texts.
                                textWidth1 = titleItemWidth;
                            }

                            if (textWidth1 < textWidth2)
                            {
                                textWidth1 = textWidth2;
                            }

                            // In vertical layouts the scale thickness is m_iScaleSizeDim2.
                            iSizeColorRect = box.m_legendBoxIntensityScale.m_iScaleSizeDim2;

                            // With the title on top, a title 40 wide, scale 20 and widest value
                            // text 30 take the middle case and add 54 to the 4-pixel lead, giving
                            // 58.
                            if (box.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                            {
                                if (box.m_bShowCheckboxes)
                                {
                                    // With checkboxes, the lead becomes the larger of MTB and half
                                    // the minimum text width, plus 4.
                                    totalValItemText = Math.Max(box.MTB, titleItemWidth / 2) + 4;
                                }

                                if (textItemText.Width < iSizeColorRect)
                                {
                                    totalValItemText += iSizeColorRect + 4 + textWidth1 + 4;
                                }
                                else if (textItemText.Width < iSizeColorRect + textWidth1)
                                {
                                    totalValItemText += iSizeColorRect + textWidth1 + 4;
                                }
                                else
                                {
                                    totalValItemText += textItemText.Width + 4;
                                }
                            }
                            else
                            {
                                // With the title beside the scale, the title's height, or half the
                                // minimum text width or MTB if larger, comes first, then the
                                // scale, a gap, the widest text and another gap.
                                int textItemHeight = textItemText.Height;
                                textItemHeight = Math.Max(textItemHeight, titleItemWidth / 2);
                                if (box.m_bShowCheckboxes)
                                {
                                    textItemHeight = Math.Max(textItemHeight, box.MTB);
                                }
                                totalValItemText += textItemHeight + iSizeColorRect + 4 + textWidth1 + 4;
                            }
                            if (iMaxItemWidth < totalValItemText)
                            {
                                iMaxItemWidth = totalValItemText;
                            }
                        }
                    }
                }

                // Header rows are added to the item rows: one per series kind with a shown entry
                // in this box for SeriesType, or one per Y axis with such an entry for YAxes.
                int iCategoriesHeight = 0;
                if (box.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    if (view.m_listPointLineSeries != null)
                        for (int i = 0; i < view.m_listPointLineSeries.Count; i++)
                            if (view.m_listPointLineSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listPointLineSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listFreeformPointLineSeries != null)
                        for (int i = 0; i < view.m_listFreeformPointLineSeries.Count; i++)
                            if (view.m_listFreeformPointLineSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listFreeformPointLineSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listSampleDataSeries != null)
                        for (int i = 0; i < view.m_listSampleDataSeries.Count; i++)
                            if (view.m_listSampleDataSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listSampleDataSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listConstantLineSeries != null)
                        for (int i = 0; i < view.m_listConstantLineSeries.Count; i++)
                            if (view.m_listConstantLineSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listConstantLineSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listBands != null)
                        for (int i = 0; i < view.m_listBands.Count; i++)
                            if (view.m_listBands[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listBands[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listBarSeries != null)
                        for (int i = 0; i < view.m_listBarSeries.Count; i++)
                            if (view.m_listBarSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listBarSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listAreaSeries != null)
                        for (int i = 0; i < view.m_listAreaSeries.Count; i++)
                            if (view.m_listAreaSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listAreaSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listHighLowSeries != null)
                        for (int i = 0; i < view.m_listHighLowSeries.Count; i++)
                            if (view.m_listHighLowSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listHighLowSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listIntensityGridSeries != null)
                        for (int i = 0; i < view.m_listIntensityGridSeries.Count; i++)
                            if (view.m_listIntensityGridSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listIntensityGridSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listIntensityMeshSeries != null)
                        for (int i = 0; i < view.m_listIntensityMeshSeries.Count; i++)
                            if (view.m_listIntensityMeshSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listIntensityMeshSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listPolygonSeries != null)
                        for (int i = 0; i < view.m_listPolygonSeries.Count; i++)
                            if (view.m_listPolygonSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listPolygonSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listStockStickSeries != null)
                        for (int i = 0; i < view.m_listStockStickSeries.Count; i++)
                            if (view.m_listStockStickSeries[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listStockStickSeries[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    if (view.m_listLineCollections != null)
                        for (int i = 0; i < view.m_listLineCollections.Count; i++)
                            if (view.m_listLineCollections[i].m_iLegendBoxIndex == iLegendBoxIndex
                                && view.m_listLineCollections[i].ShowInLegendBox)
                            {
                                iCategoriesHeight += iEntryHeight;
                                break;
                            }
                    // All persistent intensity layers share one header row, counted even for
                    // layers that hide their text.
                    if (cntIntensities > 0)
                        iCategoriesHeight += iEntryHeight;
                }
                else if (box.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    int cntSeriesOnYAxes = 0;
                    int indexYAxis = -1;
                    if (view.m_listYAxes != null)
                        foreach (AxisY axisY in view.m_listYAxes)
                        {
                            indexYAxis++;
                            if (IsAnySeriesOfYAxisInLegendBox(view, indexYAxis, iLegendBoxIndex))
                            {
                                System.Drawing.Rectangle textSize = from(axisY.m_title.m_strTitleText, fontCategoryText);
                                cntSeriesOnYAxes++;
                                if (textSize.Width > iMaxCategoryWidth)
                                    iMaxCategoryWidth = textSize.Width;
                            }
                        }
                    iCategoriesHeight += cntSeriesOnYAxes * iEntryHeight;
                }

                int iTotalHeight = iItemsHeight + iCategoriesHeight;
                // Checkbox room is added to the category header width only when the box has
                // intensity series or layers.
                int offsetCheckBox = 0;
                if (box.m_bShowCheckboxes && 0 < listIntensityAndMasters.Count)
                {
                    offsetCheckBox = box.MTB + 4;
                }
                iColumnWidth = Math.Max(iColumnWidth, iMaxItemWidth);
                iColumnWidth = Math.Max(iColumnWidth, iItemWidth);
                iColumnWidth = Math.Max(iColumnWidth, iMaxCategoryWidth + offsetCheckBox);

                // Rows are the total height in entries, so 500 pixels of 20-pixel entries give 25.
                cntRows = (int)(iTotalHeight / (float)iEntryHeight);
                // Only VerticalColumnSpan wraps, and only when the stack is taller than the area.
                if (iTotalHeight > iSizeY
                    && box.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    // 500 pixels in an area 200 high give 3 columns and 500/3/20 = 8 rows; 24
                    // cells cannot hold 25 entries, so the loop raises the columns to 4.
                    cntColumns = (int)Math.Ceiling((double)(iTotalHeight / (float)iSizeY));
                    cntRows = (int)(iTotalHeight / (float)cntColumns / iEntryHeight);
                    //Re-sample column count
                    while (cntRows > 0)
                    {
                        if (cntColumns * cntRows >= iTotalHeight / iEntryHeight)
                        {
                            break;
                        }
                        else
                            cntColumns++;
                    }
                }
            }
        }

        /// <summary>
        /// Method for legend box concerning of point locations in specified box.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="view">View.</param>
        /// <param name="offsetX">OffsetX.</param>
        /// <param name="offsetY">OffsetY.</param>
        /// <param name="margin">Margin from the edges.</param>
        /// <param name="shadow">Shadow.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="iSizeX">Width of the area.</param>
        /// <param name="iSizeY">Height of the area.</param>
        /// <returns>Position of the box.</returns>
        internal static PointInt ObjectPosition(LegendBoxPosition position, Views.ViewBase view, int offsetX, int offsetY, int margin, Shadow shadow, int width, int height, int iSizeX, int iSizeY)
        {
            // Shadow offsets are applied only when the shadow is shown.
            bool boolShadow = shadow.m_bVisible;
            int x = 0;
            int y = 0;
            switch (position)
            {
                // Manual uses the top-left origin, and the caller's offsets then move it.
                case LegendBoxPosition.Manual:
                case LegendBoxPosition.TopLeft:
                    x = margin;
                    y = margin;
                    if (boolShadow)
                    {
                        // A shadow offset pointing left or up moves the box right or down by that
                        // amount, so an offset of -3 shifts it 3 pixels.
                        if (shadow.m_offset.m_iX < 0) x -= shadow.m_offset.m_iX;
                        if (shadow.m_offset.m_iY < 0) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.TopCenter:
                    // Centred: area 800 and box 120 give x 340.
                    x = iSizeX / 2 - width / 2;
                    y = margin;
                    if (boolShadow)
                    {
                        // On centre and right positions a shadow pointing right moves the box left
                        // by that amount.
                        if (0 < shadow.m_offset.m_iX) x -= shadow.m_offset.m_iX;
                        if (shadow.m_offset.m_iY < 0) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.TopRight:
                    // Right aligned: area 800, box 120 and margin 0 give 680, and a shadow offset
                    // of 5 makes it 675.
                    x = iSizeX - width - margin;
                    y = margin;
                    if (boolShadow)
                    {
                        if (0 < shadow.m_offset.m_iX) x -= shadow.m_offset.m_iX;
                        if (shadow.m_offset.m_iY < 0) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.BottomLeft:
                    x = margin;
                    // Bottom positions subtract the box height, the margin and any downward shadow
                    // from the area height.
                    y = iSizeY - height - margin;
                    if (boolShadow)
                    {
                        if (shadow.m_offset.m_iX < 0) x -= shadow.m_offset.m_iX;
                        if (0 < shadow.m_offset.m_iY) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.BottomCenter:
                    x = iSizeX / 2 - width / 2;
                    y = iSizeY - height - margin;
                    if (boolShadow)
                    {
                        if (0 < shadow.m_offset.m_iX) x -= shadow.m_offset.m_iX;
                        if (0 < shadow.m_offset.m_iY) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.BottomRight:
                    x = iSizeX - width - margin;
                    y = iSizeY - height - margin;
                    if (boolShadow)
                    {
                        if (0 < shadow.m_offset.m_iX) x -= shadow.m_offset.m_iX;
                        if (0 < shadow.m_offset.m_iY) y -= shadow.m_offset.m_iY;
                    }
                    break;
                case LegendBoxPosition.LeftCenter:
                    x = margin;
                    // Side-centred boxes adjust only X for the shadow.
                    y = iSizeY / 2 - height / 2;
                    if (boolShadow)
                        if (shadow.m_offset.m_iX < 0) x -= shadow.m_offset.m_iX;
                    break;
                case LegendBoxPosition.RightCenter:
                    x = iSizeX - width - margin;
                    y = iSizeY / 2 - height / 2;
                    if (boolShadow)
                        if (0 < shadow.m_offset.m_iX) x -= shadow.m_offset.m_iX;
                    break;
                case LegendBoxPosition.GraphTopLeft:
                    // Graph positions compute coordinates only for views that are not ViewXY; for
                    // an XY view they yield just the offsets added to 0.
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        // Placed 4 pixels inside the graph's top-left corner; with auto-sized
                        // margins the box moves up by its height plus 8, so its bottom ends 4
                        // pixels above the graph's top edge.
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
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        // Centred horizontally in the graph area between the left and right
                        // margins.
                        x = view.m_iMarginLeft + (iSizeX - view.m_iMarginLeft - view.m_iMarginRight) / 2 - width / 2;
                        y = view.m_iMarginTop + 4;
                        if (view.m_bAutoSizeMargins)
                            y -= height + 8;
                    }
                    break;
                case LegendBoxPosition.GraphTopRight:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        // Right graph positions mirror the left ones from the right margin.
                        x = iSizeX - view.m_iMarginRight - width - 4;
                        y = view.m_iMarginTop + 4;
                        if (view.m_bAutoSizeMargins)
                        {
                            x += 4;
                            y -= height + 8;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphLeftMarginCenter:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        x = view.m_iMarginLeft + 4;
                        // Centred vertically between the top and bottom margins; with auto-sized
                        // margins the box moves to x 4 at the area's left edge.
                        y = view.m_iMarginTop + (iSizeY - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
                        if (view.m_bAutoSizeMargins)
                            x = 4;
                    }
                    break;
                case LegendBoxPosition.GraphRightMarginCenter:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        x = iSizeX - view.m_iMarginRight - width - 4;
                        y = view.m_iMarginTop + (iSizeY - view.m_iMarginTop - view.m_iMarginBottom) / 2 - height / 2;
                        if (view.m_bAutoSizeMargins)
                        {
                            // With auto-sized margins the box moves right by its width plus 4, so
                            // it starts exactly at the right margin line.
                            x += width + 4;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphBottomLeft:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        x = view.m_iMarginLeft + 4;
                        // Bottom graph positions sit 4 pixels above the bottom margin; auto-sized
                        // margins move them down by height plus 8, so they start 4 pixels below
                        // the graph's bottom edge.
                        y = iSizeY - view.m_iMarginBottom - height - 4;
                        if (view.m_bAutoSizeMargins)
                        {
                            x -= 4;
                            y += height + 8;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphBottomCenter:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        x = view.m_iMarginLeft + (iSizeX - view.m_iMarginLeft - view.m_iMarginRight) / 2 - width / 2;
                        y = iSizeY - view.m_iMarginBottom - height - 4;
                        if (view.m_bAutoSizeMargins)
                        {
                            y += height + 8;
                        }
                    }
                    break;
                case LegendBoxPosition.GraphBottomRight:
                    if (!(view is Views.ViewXY.ViewXY))
                    {
                        x = iSizeX - view.m_iMarginRight - width - 4;
                        y = iSizeY - view.m_iMarginBottom - height - 4;
                        if (view.m_bAutoSizeMargins)
                        {
                            x += 4;
                            y += height + 8;
                        }
                    }
                    break;
            }
            // Offsets are added after every case, including positions that set no coordinates.
            x += offsetX;
            y += offsetY;
            return new PointInt(x, y);
        }

        /// <summary>
        /// Computes the width of one intensity entry from its title, colour bar, value texts, units
        /// text, checkbox and icon, and raises iMaxWidthValues if it is wider. sizeRect is the
        /// measured title, and the padding separates the parts. The bar length is m_iScaleSizeDim1
        /// in horizontal layouts and m_iScaleSizeDim2 otherwise, or zero when the scale is hidden.
        /// </summary>
        internal static void WidthParameterThing(LegendBoxBase box, LegendBoxSurfaces b, bool boolAllOtherSeriesHaveNoLegendBoxText, int MinTextLinePadding, LightningChart.BD from, ref int iMaxWidthValues, object obj, ValueRangePalette palette, string strUnitsText, ref System.Drawing.Rectangle sizeRect)
        {
            // The width starts with one padding as the leading gap.
            int iSize = MinTextLinePadding;
            Font fontValueText = box.m_fontValueText.m_fontWinforms;
            Font fontUnitsText = box.m_fontUnitsText.m_fontWinforms;
            int iSizeColorBar = 0;
            bool boolHorizontal = box.m_layout == LegendBoxLayout.Horizontal
                || box.m_layout == LegendBoxLayout.HorizontalRowSpan;
            if (b != null && b.m_bVisible)
            {
                if (boolHorizontal)
                {
                    iSizeColorBar = b.m_iScaleSizeDim1;
                }
                else
                {
                    iSizeColorBar = b.m_iScaleSizeDim2;
                }
            }

            int iMaxWidthMinMaxTickWidth = 0,
                iMaxWidthInnerTickWidth = 0,
                iMaxWidthTrailingValueNumberWidth = 0;
            bool boolTextExists = false;
            // Value-text widths are measured only for a visible scale and otherwise stay 0.
            if (b.m_bVisible)
                boolTextExists = GetPaletteValueTextWidths(from, obj, palette, fontValueText, ref iMaxWidthMinMaxTickWidth, ref iMaxWidthInnerTickWidth, ref iMaxWidthTrailingValueNumberWidth);

            int strUnitsTextSizeX = 0;
            // The units text counts only on a visible scale and when not empty.
            if (b != null && b.m_bVisible && !string.IsNullOrEmpty(strUnitsText))
            {
                System.Drawing.Rectangle textSize = from(strUnitsText, fontUnitsText);
                strUnitsTextSizeX = textSize.Width;
            }
            // Title on top, horizontal, with padding 4, no checkbox, title height 15, bar 100,
            // minimum and last texts 20 and 30, and units 10: 4 + 15 + 108 + 29 + 10 = 166, plus
            // the closing padding, 170.
            if (b != null && b.m_bVisible && b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                if (boolHorizontal)
                {
                    if (box.m_bShowCheckboxes)
                    {
                        iSize += box.MTB + MinTextLinePadding;
                    }

                    iSize += sizeRect.Height;
                    iSize += MinTextLinePadding + iSizeColorBar + MinTextLinePadding;
                    if (boolTextExists)
                    {
                        iSize += iMaxWidthMinMaxTickWidth / 2 + iMaxWidthInnerTickWidth / 2 + MinTextLinePadding;
                    }
                    iSize += strUnitsTextSizeX;
                }
                else
                {
                    // Title on top, vertical: the bar is followed by the wider of the largest
                    // value text and the units text, and UGC adds two more paddings.
                    if (box.m_bShowCheckboxes)
                    {
                        iSize += box.MTB + MinTextLinePadding;
                    }

                    iSize += sizeRect.Height + MinTextLinePadding;
                    iSize += iSizeColorBar + MinTextLinePadding;
                    if (boolTextExists)
                    {
                        if (strUnitsTextSizeX < iMaxWidthTrailingValueNumberWidth)
                        {
                            iSize += iMaxWidthTrailingValueNumberWidth;
                        }
                        else
                        {
                            iSize += strUnitsTextSizeX;
                        }
                        iSize += MinTextLinePadding;
                    }
                    if (box.UGC())
                    {
                        iSize += MinTextLinePadding * 2;
                    }
                }
                iSize += MinTextLinePadding;
            }
            else
            {
                // Title beside the bar, horizontal: the lead is the larger of MTB and half the
                // minimum value text, plus padding.
                if (boolHorizontal)
                {
                    if (box.m_bShowCheckboxes)
                    {
                        if (iMaxWidthMinMaxTickWidth / 2 < box.MTB)
                        {
                            iSize += box.MTB + MinTextLinePadding;
                        }
                        else
                        {
                            iSize += iMaxWidthMinMaxTickWidth / 2 + MinTextLinePadding;
                        }
                    }
                    else
                    {
                        iSize += iMaxWidthMinMaxTickWidth / 2 + MinTextLinePadding;
                    }
                }
                else if (box.m_bShowCheckboxes)
                {
                    iSize += box.MTB + MinTextLinePadding;
                }

                // When the title is narrower than the bar, the bar and its trailing texts set the
                // width; otherwise the title competes with them.
                if (sizeRect.Width < iSizeColorBar)
                {
                    if (boolTextExists)     //If max width values exist.
                    {
                        iSize += iSizeColorBar;
                        if (boolHorizontal)
                        {
                            iSize += iMaxWidthInnerTickWidth / 2 + MinTextLinePadding + strUnitsTextSizeX;
                        }
                        else if (strUnitsTextSizeX < iMaxWidthTrailingValueNumberWidth)
                        {
                            iSize += iMaxWidthTrailingValueNumberWidth;
                        }
                        else
                        {
                            iSize += strUnitsTextSizeX;
                        }
                    }
                    else if (boolHorizontal)
                    {
                        iSize += iSizeColorBar + MinTextLinePadding + strUnitsTextSizeX;
                    }
                    else if (iSizeColorBar < strUnitsTextSizeX)
                    {
                        iSize += strUnitsTextSizeX;
                    }
                    else
                    {
                        iSize += iSizeColorBar;
                    }
                }
                else if (0 < iSizeColorBar)
                {
                    // t is the bar with its texts, and the wider of t and the title is added.
                    if (boolTextExists)
                    {
                        int t = iSizeColorBar + MinTextLinePadding;
                        if (boolHorizontal)
                        {
                            t += iMaxWidthInnerTickWidth / 2 + strUnitsTextSizeX;
                        }
                        else if (strUnitsTextSizeX < iMaxWidthTrailingValueNumberWidth)
                        {
                            t += iMaxWidthTrailingValueNumberWidth;
                        }
                        else
                        {
                            t += strUnitsTextSizeX;
                        }

                        if (t < sizeRect.Width)
                        {
                            iSize += sizeRect.Width;
                        }
                        else
                        {
                            iSize += t;
                        }
                    }
                    else
                    {
                        iSize += sizeRect.Width;
                    }
                }
                else
                {
                    iSize += sizeRect.Width;
                }
                // In vertical layouts icons take room only when some other series of the box shows
                // text.
                if (!boolHorizontal
                    && box.m_bShowIcons
                    && !boolAllOtherSeriesHaveNoLegendBoxText)
                {
                    iSize += box.NTB + MinTextLinePadding;
                }
                iSize += MinTextLinePadding;
            }
            // Only a wider entry raises the shared maximum.
            if (iMaxWidthValues < iSize)
            {
                iMaxWidthValues = iSize;
            }
        }

        /// <summary>
        /// Measures one intensity item and folds it into the shared values passed by reference:
        /// title lines and size, units size, value-text sizes, item width through
        /// WidthParameterThing, and item height. It runs once per item, so most values describe the
        /// largest item, while iItemHeight and the last-value outputs come from the latest call.
        /// </summary>
        internal static void LegendBoxIntensityScaleLayout(LegendBoxBase box, LegendBoxSurfaces b,
            bool boolAllOtherSeriesHaveNoLegendBoxText, LegendBoxLayout enumLayout,
            int iMinTextLinePadding, Font fontTitle, Font fontUnitsText, Font fontValueText,
            int iScaleBorderSize, object obj, ValueRangePalette palette, BorderedFilledTitle title,
            string strUnitsText, LightningChart.BD from,
            ref int iTitleWidth, ref int iTitleHeight, ref int iUnitsWidth, ref int iUnitsHeight,
            ref int iMinValueWidthMax, ref int iValueHeight, ref int iMinValueWidth, ref int iLastValueWidthMax,
            ref int iMinValueHeight, ref int iLastValueWidth, ref int iItemWidth, ref int iItemHeight, ref int iTitleLines)
        {
            //Get title height in lines
            string titleTextString = title.m_strTitleText;
            // Titles are split on newline, so a two-line title counts 2 even if one line is empty.
            string[] titleTextLines = titleTextString.Split('\n');
            if (iTitleLines < titleTextLines.Length)
                iTitleLines = titleTextLines.Length;

            int iLineHeight = 0;
            // With the title on top, height is line height times lines and width is the widest
            // line; beside the scale the two swap, so 3 lines of height 15 add 45 to the width.
            if (b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // The first line's height is used as the height of every line.
                System.Drawing.Rectangle sizeBase = from(titleTextLines[0], fontTitle);
                iLineHeight = sizeBase.Height;
                if (iTitleHeight < iLineHeight * titleTextLines.Length)
                    iTitleHeight = iLineHeight * titleTextLines.Length;
                foreach (string curTextLine in titleTextLines)
                {
                    int iSizeTemp = from(curTextLine, fontTitle).Width;
                    if (iTitleWidth < iSizeTemp)
                        iTitleWidth = iSizeTemp;
                }
            }
            else
            {
                System.Drawing.Rectangle sizeBase = from(titleTextLines[0], fontTitle);
                iLineHeight = sizeBase.Height;
                if (iTitleWidth < iLineHeight * titleTextLines.Length)
                    iTitleWidth = iLineHeight * titleTextLines.Length;
                foreach (string curTextLine in titleTextLines)
                {
                    int iSizeTemp = from(curTextLine, fontTitle).Width;
                    if (iTitleHeight < iSizeTemp)
                        iTitleHeight = iSizeTemp;
                }
            }

            //Get units text size
            bool boolScaleVisible = b.m_bVisible;
            // The units text is measured the same way, only on a visible scale and when it is not
            // empty.
            if (boolScaleVisible && !string.IsNullOrEmpty(strUnitsText))
            {
                string[] unitsTextLines = strUnitsText.Split('\n');
                int iUnitsLineHeight = from(unitsTextLines[0], fontUnitsText).Height;
                if (iUnitsHeight < iUnitsLineHeight * unitsTextLines.Length)
                    iUnitsHeight = iUnitsLineHeight * unitsTextLines.Length;
                foreach (string curTextLine in unitsTextLines)
                {
                    int iSizeTemp = from(curTextLine, fontUnitsText).Width;
                    if (iUnitsWidth < iSizeTemp)
                        iUnitsWidth = iSizeTemp;
                }
            }

            //Get value texts sizes
            bool boolLineStyle = true;
            // A polar series measures palette texts only in its line colour style; other object
            // types always do.
            if (obj is SeriesPolar.PointLineSeriesPolar)
            {
                SeriesPolar.PointLineSeriesPolar polarSeries = obj as SeriesPolar.PointLineSeriesPolar;
                boolLineStyle = polarSeries.m_ColorStyle == PolarColorStyle.LineStyle;
            }
            if (palette != null && boolLineStyle)
            {
                int iStepCount = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
                // The palette's cached step lists are rebuilt through TXD when either is missing
                // or its count differs from the step list, so ITB can be indexed by step below.
                if (palette.HTB == null || palette.HTB.Count != iStepCount || palette.ITB == null || palette.ITB.Count != iStepCount)
                    palette.TXD();
                if (boolScaleVisible && PaletteHasValueTexts(palette))
                {
                    System.Drawing.Rectangle textSize = System.Drawing.Rectangle.Empty;
                    // Index -1 asks for the minimum value text, which is null when the minimum
                    // label is hidden; the size then stays empty.
                    string text = GetPaletteValueText(obj, palette, -1);
                    if (!string.IsNullOrEmpty(text))
                        textSize = from(text, fontValueText);
                    if (palette.m_bShowMinValueLegendLabel)
                    {
                        iMinValueWidth = textSize.Width;
                        if (iMinValueWidthMax < textSize.Width)
                            iMinValueWidthMax = textSize.Width;
                        if (iValueHeight < textSize.Height)
                            iValueHeight = textSize.Height;
                        iMinValueHeight = textSize.Height;
                    }
                    // Every shown step label can raise the value height, but only the last step's
                    // width is recorded, both as a running maximum and as this item's value.
                    for (int i = 0; i < palette.ITB.Count; i++)
                    {
                        if (palette.ITB[i].m_bShowLegendLabel)
                        {
                            text = GetPaletteValueText(obj, palette, i);
                            textSize = from(text, fontValueText);
                            if (iValueHeight < textSize.Height)
                                iValueHeight = textSize.Height;
                            if (i == palette.ITB.Count - 1)
                            {
                                if (iLastValueWidthMax < textSize.Width)
                                    iLastValueWidthMax = textSize.Width;
                                iLastValueWidth = textSize.Width;
                            }
                        }
                    }
                }
            }

            //Title of the item and its palette
            string strItemTitle = "";
            // The item's own title and palette are looked up by type; an unlisted type leaves an
            // empty title and no palette, so value texts count as absent.
            ValueRangePalette paletteOfItem = null;
            if (obj is IntensitySeriesBase)
            {
                IntensitySeriesBase iS = obj as IntensitySeriesBase;
                strItemTitle = iS.m_title.m_strTitleText;
                paletteOfItem = iS.m_palette;
            }
            else if (obj is Series3D.SurfaceSeries3DBase)
            {
                Series3D.SurfaceSeries3DBase surface = obj as Series3D.SurfaceSeries3DBase;
                strItemTitle = surface.m_title.m_strTitleText;
                paletteOfItem = surface.m_palette;
            }
            else if (obj is PersistentSeriesRenderingIntensityLayer)
            {
                PersistentSeriesRenderingIntensityLayer layer = obj as PersistentSeriesRenderingIntensityLayer;
                strItemTitle = layer.m_titleItem.m_strTitleText;
                paletteOfItem = layer.m_palette;
            }
            else if (obj is SeriesPolar.PointLineSeriesPolar)
            {
                SeriesPolar.PointLineSeriesPolar polarSeries = obj as SeriesPolar.PointLineSeriesPolar;
                strItemTitle = polarSeries.m_title.m_strTitleText;
                paletteOfItem = polarSeries.m_palette;
            }
            bool boolValueTextsExist = paletteOfItem != null && boolScaleVisible && PaletteHasValueTexts(paletteOfItem);

            // The item title's size feeds the width calculation, which can raise iItemWidth.
            System.Drawing.Rectangle sizeItemTitle = from(strItemTitle, fontTitle);
            WidthParameterThing(box, b, boolAllOtherSeriesHaveNoLegendBoxText, iMinTextLinePadding, from, ref iItemWidth, obj, palette, strUnitsText, ref sizeItemTitle);

            //Item height
            if (box.m_layout == LegendBoxLayout.Horizontal
                || box.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                // Horizontal, title on top: with padding 4, title 15, scale 20, border 2, value
                // height 12 and units 10, the height is 8 + 15 + 22 + 12 + 4 = 61.
                if (b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    iItemHeight = iMinTextLinePadding * 2;
                    iItemHeight += iTitleHeight;
                    if (boolValueTextsExist)
                    {
                        iItemHeight += b.m_iScaleSizeDim2 + iScaleBorderSize;
                        if (iValueHeight < iUnitsHeight)
                            iItemHeight += iUnitsHeight;
                        else
                            iItemHeight += iValueHeight;
                    }
                    else if (b.m_iScaleSizeDim2 + iScaleBorderSize < iUnitsHeight)
                    {
                        iItemHeight += iUnitsHeight;
                    }
                    else if (boolScaleVisible)
                    {
                        iItemHeight += b.m_iScaleSizeDim2 + iScaleBorderSize;
                    }
                    iItemHeight += iMinTextLinePadding;
                }
                else
                {
                    // Title beside the scale: the taller of the title and the scale with its
                    // texts, between single paddings.
                    iItemHeight = iMinTextLinePadding;
                    int iScaleHeight = b.m_iScaleSizeDim2 + iScaleBorderSize;
                    if (boolValueTextsExist)
                    {
                        if (iValueHeight < iUnitsHeight)
                        {
                            if (iTitleHeight < iScaleHeight + iUnitsHeight)
                                iItemHeight += iScaleHeight + iUnitsHeight;
                            else
                                iItemHeight += iTitleHeight;
                        }
                        else if (iTitleHeight < iScaleHeight + iValueHeight)
                        {
                            iItemHeight += iScaleHeight + iValueHeight;
                        }
                        else
                        {
                            iItemHeight += iTitleHeight;
                        }
                    }
                    else
                    {
                        int iScaleAndValues = iScaleHeight + iMinTextLinePadding + iValueHeight;
                        if (iTitleHeight < iScaleAndValues)
                        {
                            if (iScaleAndValues < iUnitsHeight)
                                iItemHeight += iUnitsHeight;
                            else
                                iItemHeight += iScaleAndValues;
                        }
                        else if (iTitleHeight < iUnitsHeight)
                        {
                            iItemHeight += iUnitsHeight;
                        }
                        else
                        {
                            iItemHeight += iTitleHeight;
                        }
                    }
                    iItemHeight += iMinTextLinePadding;
                }
            }
            else if (b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // Vertical with title on top: title, half the minimum value height, half the last
                // value width and four paddings, plus units, scale length and border when the
                // scale is visible.
                iItemHeight = iTitleHeight + iMinValueHeight / 2 + iLastValueWidth / 2 + iMinTextLinePadding * 4;
                if (boolScaleVisible)
                    iItemHeight += iUnitsHeight + b.m_iScaleSizeDim1 + iScaleBorderSize;
            }
            else
            {
                // Vertical with title beside: a height without the title and one including it are
                // both computed, and the larger is kept.
                iItemHeight = iMinTextLinePadding + iMinTextLinePadding + iMinValueHeight / 2 + iLastValueWidth / 2 + iMinTextLinePadding + iMinTextLinePadding;
                if (boolScaleVisible)
                    iItemHeight += b.m_iScaleSizeDim1 + iScaleBorderSize + iUnitsHeight;
                int iWithTitle = iMinTextLinePadding + iTitleHeight + iMinTextLinePadding + iMinValueHeight / 2 + iLastValueWidth / 2 + iMinTextLinePadding + iUnitsHeight + iMinTextLinePadding;
                if (iItemHeight < iWithTitle)
                    iItemHeight = iWithTitle;
            }
            // A checkbox needs at least MTB plus a padding above and below.
            if (box.m_bShowCheckboxes && iItemHeight < box.MTB + iMinTextLinePadding * 2)
            {
                iItemHeight = box.MTB + iMinTextLinePadding * 2;
            }
        }

        /// <summary>
        /// Turns the measured sizes into three start points inside the box: the scale title, the
        /// colour scale and the units text. Horizontal and vertical layouts each have a
        /// title-on-top and a title-beside arrangement. Checkboxes, icons and UGC shift points
        /// right, and every point is finally moved in by the border width.
        /// </summary>
        internal static void LegendBoxIntensityScaleLayout2(LegendBoxBase box, LegendBoxSurfaces b,
            int iTitleWidth, int iTitleHeight, int iUnitsWidth, int iUnitsHeight,
            int iMinValueWidthMax, int iValueHeight, int iMinValueWidth, int iLastValueWidthMax,
            int iMinValueHeight, int iLastValueWidth, int iItemWidth, int iItemHeight, bool boolValueTextsExist,
            Font fontUnitsText, int iScaleBorderSize,
            LightningChart.BD from, ref PointInt pointTitle,
            ref PointInt pointScale, ref PointInt pointUnits)
        {
            LegendBoxLayout enumLayout = box.m_layout;
            int iScaleHeight = 0;
            int iScaleWidth = 0;

            if (enumLayout == LegendBoxLayout.Horizontal
                || enumLayout == LegendBoxLayout.HorizontalRowSpan)
            {
                // Horizontally the scale runs along m_iScaleSizeDim1 with thickness
                // m_iScaleSizeDim2, and a hidden scale keeps both at 0.
                if (b.m_bVisible)
                {
                    iScaleHeight = b.m_iScaleSizeDim2;
                    iScaleWidth = b.m_iScaleSizeDim1;
                }
                bool boolShiftedByMinValue = false;
                bool boolShiftedByCheckbox = false;
                if (b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    // The title starts one pixel higher when the scale is hidden.
                    pointTitle = new PointInt(8, 8 - (b.m_bVisible ? 0 : 1));
                    if (box.UGC())
                        pointTitle.X = pointTitle.X + 8;

                    // The scale starts 12 pixels down plus the title height, so title 15 puts it
                    // at 27.
                    pointScale = new PointInt(8, 12);
                    pointScale.Y = pointScale.Y + iTitleHeight;
                }
                else
                {
                    // Beside the scale, the title point sits near the item bottom, and the scale
                    // starts after the title width and half the minimum text: title 40 and minimum
                    // text 20 give x 58.
                    pointTitle = new PointInt(4, iItemHeight - 4);
                    pointScale = new PointInt(4 + iTitleWidth + 4 + iMinValueWidth / 2, 8);
                    boolShiftedByMinValue = true;
                }

                // With value texts, a checkbox shifts both points by the larger of MTB and half
                // the minimum text, plus 4, and the flags keep the same shift from being applied
                // twice below.
                if (boolValueTextsExist)
                {
                    if (box.m_bShowCheckboxes)
                    {
                        if (iMinValueWidth / 2 < box.MTB)
                        {
                            pointTitle.X = pointTitle.X + (box.MTB + 4);
                            pointScale.X = pointScale.X + (box.MTB + 4);
                            boolShiftedByCheckbox = true;
                        }
                        else
                        {
                            pointTitle.X = pointTitle.X + (iMinValueWidth / 2 + 4);
                            pointScale.X = pointScale.X + (iMinValueWidth / 2 + 4);
                            boolShiftedByMinValue = true;
                        }
                    }
                    // With icons, a minimum text at least twice MTB moves the scale by half its
                    // width plus 4 when no earlier step already did.
                    if (box.m_bShowIcons)
                    {
                        if (iMinValueWidth / 2 < box.MTB)
                        {
                            if (!boolShiftedByCheckbox && box.m_bShowCheckboxes)
                            {
                                pointScale.X = pointScale.X + (box.NTB + 4);
                            }
                        }
                        else if (!boolShiftedByMinValue)
                        {
                            pointScale.X = pointScale.X + (iMinValueWidth / 2 + 4);
                        }
                    }
                    else if (!box.m_bShowCheckboxes && !boolShiftedByMinValue)
                    {
                        // Without checkboxes or icons, the scale moves by half the minimum text
                        // unless the beside-title start already included it.
                        pointScale.X = pointScale.X + iMinValueWidth / 2;
                    }
                    // Units go past the scale end, half the last value text and a 4-pixel gap, and
                    // below the scale and its border.
                    pointUnits = new PointInt(pointScale.X + iScaleWidth + iScaleBorderSize + iLastValueWidthMax / 2 + 4,
                        pointScale.Y + iScaleHeight + 4 + iScaleBorderSize);
                }
                else
                {
                    if (box.m_bShowCheckboxes && !boolShiftedByCheckbox)
                    {
                        pointTitle.X = pointTitle.X + (box.MTB + 4);
                        pointScale.X = pointScale.X + (box.MTB + 4);
                    }
                    // Without value texts the units sit right of the scale, level with the scale's
                    // top.
                    pointUnits = new PointInt(pointScale.X + iScaleWidth + iScaleBorderSize + 4, pointScale.Y);
                }
            }
            else
            {
                // Vertically the roles swap: the scale runs along m_iScaleSizeDim1 and is
                // m_iScaleSizeDim2 thick.
                if (b.m_bVisible)
                {
                    iScaleHeight = b.m_iScaleSizeDim1;
                    iScaleWidth = b.m_iScaleSizeDim2;
                }
                if (b.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    pointTitle = new PointInt(4, 9);
                    pointScale = new PointInt(4, 12);

                    // The scale starts below the title, or below half the last value text when
                    // that is larger and value texts exist.
                    if (iTitleHeight < iLastValueWidth / 2 && boolValueTextsExist)
                    {
                        pointScale.Y = pointScale.Y + iLastValueWidth / 2;
                    }
                    else
                        pointScale.Y = pointScale.Y + iTitleHeight;

                    pointTitle.X = pointTitle.X + 4;
                    pointScale.X = pointScale.X + 4;

                    if (box.m_bShowCheckboxes)
                    {
                        pointTitle.X = pointTitle.X + (box.MTB + 4);
                        pointScale.X = pointScale.X + (box.MTB + 4);
                    }
                    if (box.UGC())
                    {
                        pointTitle.X = pointTitle.X + 12;
                        pointScale.X = pointScale.X + 12;
                    }
                }
                else
                {
                    // Title beside: the scale starts after the title width and drops by the
                    // difference when the title is taller than the scale, and the title point is
                    // placed at the scale's bottom.
                    pointTitle = new PointInt(16, 0);
                    pointScale = new PointInt(4, 8);

                    if (box.m_bShowCheckboxes)
                    {
                        pointScale.X = pointScale.X + (box.MTB + 8 + iTitleWidth);
                        pointTitle.X = pointTitle.X + (box.MTB + 4);
                    }
                    else
                    {
                        pointScale.X = pointScale.X + (iTitleWidth + 4);
                    }
                    if (iScaleHeight < iTitleHeight)
                        pointScale.Y = pointScale.Y + (iTitleHeight - iScaleHeight);
                    // The scale's top is kept at least half a value-text height from the item top.
                    if (pointScale.Y < iValueHeight / 2)
                    {
                        pointScale.Y = iValueHeight / 2;
                    }
                    pointTitle.Y = pointScale.Y + iScaleHeight;
                    if (box.UGC())
                    {
                        pointTitle.X = pointTitle.X + 8;
                        pointUnits.X = pointUnits.X + 8;
                        pointScale.X = pointScale.X + 8;
                    }
                }
                if (boolValueTextsExist)
                {
                    // Units go right of the scale and below it, lower by half the minimum value
                    // height when value texts exist.
                    pointUnits = new PointInt(pointScale.X + iScaleWidth + iScaleBorderSize + 4,
                        pointScale.Y + iScaleHeight + iScaleBorderSize + 4 + iMinValueHeight / 2);
                }
                else
                {
                    pointUnits = new PointInt(pointScale.X + iScaleBorderSize + 4,
                        pointScale.Y + iScaleHeight + 4 + iScaleBorderSize);
                }
                // This final 8-pixel drop happens after the units point is set, so it moves only
                // the scale.
                pointScale.Y = pointScale.Y + 8;
            }
            // All three points are moved in by the border width on both axes, so border 2 turns
            // (8, 27) into (10, 29).
            int borderWidth = box.m_iBorderWidth;
            pointTitle.X = pointTitle.X + borderWidth;
            pointTitle.Y = pointTitle.Y + borderWidth;
            pointScale.X = pointScale.X + borderWidth;
            pointScale.Y = pointScale.Y + borderWidth;
            pointUnits.X = pointUnits.X + borderWidth;
            pointUnits.Y = pointUnits.Y + borderWidth;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Measures the value texts of a palette in the legend box.
        /// </summary>
        /// <param name="from">Text measuring function.</param>
        /// <param name="obj">Series.</param>
        /// <param name="palette">Palette.</param>
        /// <param name="fontValueText">Font of the value texts.</param>
        /// <param name="iMinMaxWidth">Width of the minimum value text.</param>
        /// <param name="iWidth">Width of the last value text.</param>
        /// <param name="iMaxWidth">Maximum width of the value texts.</param>
        /// <returns>True if the palette has value texts to show.</returns>
        internal static bool GetPaletteValueTextWidths(LightningChart.BD from, object obj, ValueRangePalette palette, Font fontValueText, ref int iMinMaxWidth, ref int iWidth, ref int iMaxWidth)
        {
            bool boolHasTextValues = PaletteHasValueTexts(palette);

            // Widths are measured only when some label shows and the palette has steps; otherwise
            // the refs keep what the caller passed in.
            if (boolHasTextValues && palette != null
                && 0 < palette.ITB.Count)
            {
                int iSegmentCount = palette.ITB.Count;
                if (palette.m_bShowMinValueLegendLabel)
                    iMinMaxWidth = from(GetPaletteValueText(obj, palette, -1), fontValueText).Width;
                // The last step is measured apart, and the loop below stops before it.
                if (palette.ITB[iSegmentCount - 1].m_bShowLegendLabel)
                    iWidth = from(GetPaletteValueText(obj, palette, iSegmentCount - 1), fontValueText).Width;

                // iMaxWidth takes the largest of its incoming value and every measured width, so a
                // caller can accumulate across palettes.
                if (iMaxWidth < iMinMaxWidth)
                    iMaxWidth = iMinMaxWidth;
                if (iMaxWidth < iWidth)
                    iMaxWidth = iWidth;

                int i;
                for (i = 0; i < iSegmentCount - 1; i++)
                {
                    if (palette.ITB[i].m_bShowLegendLabel)
                    {
                        int iWidthTemp = from(GetPaletteValueText(obj, palette, i), fontValueText).Width;
                        if (iMaxWidth < iWidthTemp)
                            iMaxWidth = iWidthTemp;
                    }
                }
            }
            return boolHasTextValues;
        }

        /// <summary>
        /// Method that is used to return bool to know to draw max,min,or value text in legend box.
        /// </summary>
        /// <param name="palette">ValueRangePalette</param>
        /// <returns>Bool</returns>
        internal static bool PaletteHasValueTexts(ValueRangePalette palette)
        {
            // A null palette has no value texts.
            bool boolHasTextValues = false;
            if (palette != null)
            {
                int arrayLength = palette.ITB.Count;
                boolHasTextValues = palette.m_bShowMinValueLegendLabel && 0 < arrayLength;

                for (int i = 0; i < arrayLength; i++)
                {
                    if (palette.ITB[i].m_bShowLegendLabel)
                    {
                        boolHasTextValues = true;
                        break;
                    }
                }
                // The minimum label flag alone is enough, even when the palette has no steps.
                boolHasTextValues = boolHasTextValues || palette.m_bShowMinValueLegendLabel;
            }
            return boolHasTextValues;
        }

        /// <summary>
        /// Method that is used to get string value.
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="palette">ValueRangePalette</param>
        /// <param name="segmentIndex">Segment index, or negative for the minimum value.</param>
        /// <returns>string</returns>
        internal static string GetPaletteValueText(object obj, ValueRangePalette palette, int segmentIndex)
        {
            // QXD is tried first with the value for this index, and a non-empty result is returned
            // as is.
            string returnString = palette.QXD(segmentIndex < 0 ? palette.m_dMinValue : palette.ITB[segmentIndex].m_dMaxValue);
            if (!string.IsNullOrEmpty(returnString))
                return returnString;

            try
            {
                // A hidden minimum label gives null rather than a formatted text.
                if (!palette.m_bShowMinValueLegendLabel && segmentIndex < 0)
                    return null;
                double value = segmentIndex < 0 ? palette.m_dMinValue : palette.ITB[segmentIndex].m_dMaxValue;
                // Surface series format through their axis: RLC first, then the axis time and
                // number formats when RLC gives nothing.
                if (obj is Series3D.SurfaceSeries3DBase)
                {
                    Axes.AxisBase axis = (obj as Series3D.SurfaceSeries3DBase).DF;
                    returnString = axis.RLC(value);
                    if (returnString == null || returnString.Length == 0)
                        returnString = axis.FormatAxisValue(value, axis.m_strLabelsTimeFormat, axis.m_strLabelsNumberFormat);
                }
                else
                {
                    // Other types format as numbers with a default format unless the series or
                    // layer supplies its own value type and format; a polar series sets only the
                    // format.
                    AxisValueType valueType = AxisValueType.Number;
                    string strLegendBoxValuesFormat = DM.C(1697);
                    if (obj is IntensitySeriesBase)
                    {
                        IntensitySeriesBase s = obj as IntensitySeriesBase;
                        valueType = s.m_valueType;
                        strLegendBoxValuesFormat = s.m_strLegendBoxValuesFormat;
                    }
                    else if (obj is PersistentSeriesRenderingIntensityLayer)
                    {
                        PersistentSeriesRenderingIntensityLayer layer = obj as PersistentSeriesRenderingIntensityLayer;
                        valueType = layer.m_valueType;
                        strLegendBoxValuesFormat = layer.m_strLegendBoxValuesFormat;
                    }
                    else if (obj is SeriesPolar.PointLineSeriesPolar)
                    {
                        SeriesPolar.PointLineSeriesPolar polarSeries = obj as SeriesPolar.PointLineSeriesPolar;
                        strLegendBoxValuesFormat = polarSeries.m_strLegendBoxValuesFormat;
                    }
                    switch (valueType)
                    {
                        case AxisValueType.Number:
                            returnString = value.ToString(strLegendBoxValuesFormat);
                            break;
                        case AxisValueType.Time:
                        case AxisValueType.DateTime:
                            // Negative times get a prefix and are then formatted by magnitude.
                            if (value < 0)
                            {
                                returnString = DM.C(1703);
                                value = -value;
                            }

                            // Seconds become a DateTime counted from the start of day one of year
                            // one, so 90 seconds represents 00:01:30 on that day.
                            var timespan = TimeSpan.FromSeconds(value);
                            var dt2 = new System.DateTime(timespan.Ticks);
                            // A format of one character or less falls back to the default DateTime
                            // text.
                            if (1 < strLegendBoxValuesFormat.Length)
                                returnString += dt2.ToString(strLegendBoxValuesFormat);
                            else
                                returnString += dt2.ToString();
                            break;
                        // Map coordinate types go through the axis map formatter with the legend
                        // box format.
                        case AxisValueType.MapCoordsDegrees:
                        case AxisValueType.MapCoordsDegNESW:
                        case AxisValueType.MapCoordsDegMinSecNESW:
                        case AxisValueType.MapCoordsDegPadMinSecNESW:
                            returnString = Axes.AxisBase.PLC(value, strLegendBoxValuesFormat, AxisDimension.Y, 1e-300, valueType);
                            break;
                        // Unlisted value types keep the empty result from QXD.
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any formatting failure yields a fixed fallback text instead of an exception.
                returnString = DM.C(65974);
            }
            return returnString;

        }

        /// <summary>
        /// Sizes and positions a box from an already counted grid, using the same auto and manual
        /// sizing rules as the first pass. The position then comes from a resize, a drag or the
        /// position setting. Resize detection uses the chart's previous-size fields, so only the
        /// first box after a resize takes that branch. The result goes to the box and the out
        /// parameters.
        /// </summary>
        internal static void CalculateLegendBoxSizeAndPosition(LightningChart chart, LegendBoxBase box, int iLegendBoxColumns, int iColumnWidth, int iLegendBoxLines, int itemHeight, out int pointX2, out int pointY2, out int iSizeX, out int iSizeY, int Inset)
        {
            // Mouse state is applied first so a drag or resize already affects this sizing.
            HandleMouseStateChange(box);

            if (box.m_bAutoSize)
            {
                // Auto size: 4 lines of 20 with inset 7 give height 94.
                iSizeY = iLegendBoxLines * itemHeight + 2 * Inset;
                iSizeX = iLegendBoxColumns * iColumnWidth + 2 * Inset;

                box.XTB = true;
                box.WTB = true;
            }
            else
            {
                // A manual box computes each missing dimension once and then keeps its stored
                // size.
                int iCurrentHeight, iCurrentWidth;
                if (!box.XTB)
                {
                    iSizeY = iLegendBoxLines * itemHeight + 2 * Inset;
                    iCurrentHeight = iSizeY;
                    box.XTB = true;
                }
                else
                {
                    iCurrentHeight = box.m_iHeight;
                }

                if (!box.WTB)
                {
                    iSizeX = iLegendBoxColumns * iColumnWidth + 2 * Inset;
                    iCurrentWidth = iSizeX;
                    box.WTB = true;
                }
                else
                {
                    iCurrentWidth = box.m_iWidth;
                }

                // Scroll bars compare the full grid size with the kept size.
                UpdateScrollBars(box, iLegendBoxColumns * iColumnWidth + 2 * Inset, iLegendBoxLines * itemHeight + 2 * Inset, iCurrentWidth, iCurrentHeight);

                iSizeY = iCurrentHeight;
                iSizeX = iCurrentWidth;
            }
            box.m_iHeight = iSizeY;
            box.m_iWidth = iSizeX;

            //Get position
            PointInt pt;
            // A change in the chart's actual size recomputes the position unless LB is set.
            if (chart.m_dChartPreviousHeight != chart.ActualHeight || chart.m_dChartPreviousWidth != chart.ActualWidth)
            {
                if (box.LB)
                {
                    pointX2 = box.TTB;
                    pointY2 = box.STB;
                }
                else
                {
                    Views.ViewBase vb = box.F as Views.ViewBase;
                    // With auto-sized margins the view receives the box size plus 8 in each
                    // dimension through GZD before the position is computed.
                    if (vb.m_bAutoSizeMargins)
                    {
                        int wt = iSizeX + 8;
                        int ht = iSizeY + 8;
                        vb.GZD(wt, ht, box);
                    }
                    // The box's own offset is passed here, unlike the XY second pass, which passes
                    // zero.
                    pt = ObjectPosition(box.m_position, box.F as Views.ViewBase, box.m_offset.m_iX, box.m_offset.m_iY, 0, box.m_shadow, iSizeX, iSizeY, chart.KS, chart.JS);
                    pointX2 = pt.X;
                    pointY2 = pt.Y;
                }

                chart.m_dChartPreviousHeight = chart.ActualHeight;
                chart.m_dChartPreviousWidth = chart.ActualWidth;
            }
            else if (box.LB)
            {
                if (box.I == MouseItemBase.ObjectMouseState.Drag)
                {
                    pt = new PointInt(box.T + box.V, box.U + box.AB);
                    // chart.IS is incremented once for each drag layout.
                    ++chart.IS;
                    pointX2 = pt.X;
                    pointY2 = pt.Y;
                }
                else
                {
                    pointX2 = box.TTB;
                    pointY2 = box.STB;
                }

                box.m_offset.X = pointX2;
                box.m_offset.Y = pointY2;
            }
            else
            {
                Views.ViewBase vb = box.F as Views.ViewBase;
                if (vb.m_bAutoSizeMargins)
                {
                    int wt = iSizeX + 8;
                    int ht = iSizeY + 8;
                    vb.GZD(wt, ht, box);
                }
                pt = ObjectPosition(box.m_position, box.F as Views.ViewBase, box.m_offset.m_iX, box.m_offset.m_iY, 0, box.m_shadow, iSizeX, iSizeY, chart.KS, chart.JS);
                pointX2 = pt.X;
                pointY2 = pt.Y;
            }
            box.TTB = pointX2;
            box.STB = pointY2;

            // ZXD runs only when the size differs from the last one recorded in UTB and VTB.
            if (iSizeX != box.UTB || iSizeY != box.VTB)
            {
                box.ZXD();
                box.UTB = iSizeX;
                box.VTB = iSizeY;
            }
        }

        #endregion


    }
}
