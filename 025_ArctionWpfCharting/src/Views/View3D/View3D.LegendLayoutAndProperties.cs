/*
 * Measures the 3D view's legend box and exposes the view's axes, walls, series lists and option
 * objects as properties. GetLegendBoxLayout works in stages. It first measures the palette scale
 * of each surface series shown in the legend, then category headers, then one entry per visible
 * series. It then lays the entries out in rows or columns, and finally hands the counts to
 * LegendBoxHelper.CalculateLegendBoxSize. Most property setters either delegate to a Set* helper
 * or store a list, attach each item to this view and replace a null list with an empty one. They
 * then call ResetAndInvalidateGraphFromOutsideChartLibrary so the change is redrawn. Four static
 * predicates at the end test a surface series' rendering order relative to point-line series.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using LightningChart = Arction.Wpf.Charting.LightningChart;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views.View3D
{
    public partial class View3D : View3DBase
    {
        /// <summary>
        /// Calculates the legend box layout of the 3D view.
        /// </summary>
        internal LegendBox3DLayout GetLegendBoxLayout(float scale, LightningChart.ChartGraphics graphics)
        {
            // The layout is built from the legend box, graphics and scale before anything is
            // measured. If the owner is not a LightningChart, that unmeasured layout is returned
            // at once, because the wrap limits MaxLegendBoxWidth and MaxLegendBoxHeight are read
            // from the chart.
            LegendBox3DLayout layout = new LegendBox3DLayout(m_legendBox3D, graphics, scale);
            LightningChart chart = m_owner as LightningChart;
            if (chart == null)
            {
                return layout;
            }

            // OnlySurfaceSeries keeps its constructed value unless at least one non-surface series
            // is shown in the legend. The loop stops at the first such series, since one is enough
            // to clear the flag.
            List<SeriesBase3D> allSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in allSeries)
            {
                if (!(series is SurfaceSeries3DBase) && series.m_bShowInLegendBox)
                {
                    layout.OnlySurfaceSeries = false;
                    break;
                }
            }

            LegendBox3D legendBox = m_legendBox3D;
            // These counters are passed by reference to every measure call below, so values from
            // one surface or entry carry into the next. They must not be reset inside the loops.
            int unitsWidth = 0;
            int unitsHeight = 0;
            int maxTextWidth = 0;
            int maxTextHeight = 0;
            int valueTextWidth = 0;
            int valueTextHeight = 0;
            // The surface scale's border width is counted twice here and passed as a single figure
            // to both the measure and finish steps.
            int borderWidth = m_legendBox3D.m_legendBoxSurfaceScale.m_iScaleBorderWidth * 2;
            bool hasGradient = false;

            List<SurfaceSeries3DBase> surfaceSeries = GetAll3DSurfaceSeries();
            // Whether the scale is visible is decided once for all surfaces. A surface hidden from
            // the legend still makes the count non-zero, but it is skipped in the loop that
            // follows.
            layout.SurfaceScaleVisible = surfaceSeries.Count > 0 && legendBox.m_legendBoxSurfaceScale.m_bVisible;
            foreach (SurfaceSeries3DBase surface in surfaceSeries)
            {
                // A surface needs an assigned Y axis because its units text is read from that
                // axis.
                if (!surface.m_bShowInLegendBox || surface.AssignedYAxis == null)
                {
                    continue;
                }

                BorderedFilledTitle title = null;
                ValueRangePalette palette = null;
                string units = "";

                // Title, palette and units are picked by concrete surface type. Units stay an
                // empty string when the Y axis has no units object.
                if (surface is WaterfallSeries3D)
                {
                    WaterfallSeries3D waterfall = surface as WaterfallSeries3D;
                    title = waterfall.m_title;
                    palette = waterfall.m_palette;
                    if (waterfall.AssignedYAxis.m_units != null)
                    {
                        units = waterfall.AssignedYAxis.m_units.m_strTitleText;
                    }
                }
                else if (surface is SurfaceGridSeries3D)
                {
                    SurfaceGridSeries3D grid = surface as SurfaceGridSeries3D;
                    title = grid.m_title;
                    palette = grid.m_palette;
                    if (grid.AssignedYAxis.m_units != null)
                    {
                        units = grid.AssignedYAxis.m_units.m_strTitleText;
                    }
                }
                else if (surface is SurfaceMeshSeries3D)
                {
                    SurfaceMeshSeries3D mesh = surface as SurfaceMeshSeries3D;
                    title = mesh.m_title;
                    palette = mesh.m_palette;
                    if (mesh.AssignedYAxis.m_units != null)
                    {
                        units = mesh.AssignedYAxis.m_units.m_strTitleText;
                    }
                }

                if (layout.SurfaceScaleVisible)
                {
                    // Every ref argument accumulates across surfaces, so after the loop the
                    // layout's scale title, label and entry sizes reflect all surfaces measured,
                    // not just the last one.
                    LegendBoxHelper.MeasureSurfaceScale(legendBox, legendBox.m_legendBoxSurfaceScale, layout.OnlySurfaceSeries, legendBox.m_layout, 4,
                        layout.ScaleLength, layout.ScaleThickness, layout.ScaleGap, borderWidth, surface, palette, title, units, graphics,
                        ref layout.ScaleTitleWidth, ref layout.ScaleTitleHeight, ref layout.ScaleLabelWidth, ref layout.ScaleLabelHeight,
                        ref unitsWidth, ref unitsHeight, ref maxTextWidth, ref maxTextHeight, ref valueTextWidth, ref valueTextHeight,
                        ref layout.EntryWidth, ref layout.EntryHeight, ref layout.TitleLineCount);
                    // The OR means a single gradient palette among the measured surfaces is enough
                    // to set hasGradient for the finishing step.
                    hasGradient |= LegendBoxHelper.IsGradientPalette(palette);
                }
                else
                {
                    // With the scale hidden, only the largest title line count is kept. For
                    // example, a title "A\nB\nC" splits into 3 lines and raises TitleLineCount to
                    // 3 if it was lower.
                    string[] lines = title.m_strTitleText.Split(new char[] { '\n' });
                    if (layout.TitleLineCount < lines.Length)
                    {
                        layout.TitleLineCount = lines.Length;
                    }
                }
            }

            // Finishing must follow the loop because it needs the sizes accumulated over every
            // surface to fix the scale's width, height and offset.
            if (layout.SurfaceScaleVisible)
            {
                LegendBoxHelper.FinishSurfaceScaleSize(legendBox, legendBox.m_legendBoxSurfaceScale,
                    layout.ScaleTitleWidth, layout.ScaleTitleHeight, layout.ScaleLabelWidth, layout.ScaleLabelHeight,
                    unitsWidth, unitsHeight, maxTextWidth, maxTextHeight, valueTextWidth, valueTextHeight,
                    layout.EntryWidth, layout.EntryHeight, hasGradient, layout.ScaleThickness, borderWidth, graphics,
                    ref layout.SurfaceScaleWidth, ref layout.SurfaceScaleHeight, ref layout.SurfaceScaleOffset);
            }

            // With no series at all, the row and column counts keep their constructed values, but
            // the final size calculation below still runs.
            if (allSeries.Count > 0)
            {
                // The legend box contents are refreshed before anything is measured, so the
                // entries measured below match the current series.
                if (LegendBoxNeedsUpdate())
                {
                    UpdateLegendBox();
                }

                // A row is at least the text height plus a margin above and below, and at least
                // the entry height. For example, TextHeight 14 and Margin 3 give 20; an
                // EntryHeight of 24 would then raise the row height to 24.
                layout.RowCount = 1;
                layout.RowHeight = Math.Max(layout.RowHeight, layout.TextHeight + layout.Margin * 2);
                layout.RowHeight = Math.Max(layout.RowHeight, layout.EntryHeight);
                layout.ColumnWidth = layout.EntryWidth;

                int columnWidth = layout.EntryWidth;
                int entrySize = 0;
                int headerWidth = 0;
                int iconWidth = 0;
                int iconHeight = 0;
                int entryCount = 0;

                // Under SeriesType categorization, each series kind with at least one
                // legend-visible series gets one header, measured once thanks to the break.
                // MeasureCategoryTitle receives entryCount by reference, so headers are counted in
                // with the entries that follow.
                if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                {
                    // The point-line and bar lists are null-checked here. The three surface lists
                    // below are iterated directly; their setters never leave them null.
                    if (m_listPointLineSeries3D != null)
                    {
                        foreach (PointLineSeries3D series in m_listPointLineSeries3D)
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                ViewBase.MeasureCategoryTitle(graphics, legendBox.PointLineCategoryTitle, layout, ref layout.ShowPointLineHeader, ref entryCount);
                                break;
                            }
                        }
                    }

                    if (m_listBarSeries3D != null)
                    {
                        foreach (BarSeries3D series in m_listBarSeries3D)
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                ViewBase.MeasureCategoryTitle(graphics, legendBox.BarCategoryTitle, layout, ref layout.ShowBarHeader, ref entryCount);
                                break;
                            }
                        }
                    }

                    foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.MeasureCategoryTitle(graphics, legendBox.WaterfallCategoryTitle, layout, ref layout.ShowWaterfallHeader, ref entryCount);
                            break;
                        }
                    }

                    foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.MeasureCategoryTitle(graphics, legendBox.SurfaceGridCategoryTitle, layout, ref layout.ShowSurfaceGridHeader, ref entryCount);
                            break;
                        }
                    }

                    foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.MeasureCategoryTitle(graphics, legendBox.SurfaceMeshCategoryTitle, layout, ref layout.ShowSurfaceMeshHeader, ref entryCount);
                            break;
                        }
                    }
                }

                // In horizontal layouts each visible series becomes one column in a single row.
                // HorizontalRowSpan may then wrap the columns into several rows.
                if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    foreach (SeriesBase3D series in allSeries)
                    {
                        SeriesTitle3DBase title = null;
                        if (series is SurfaceSeries3DBase)
                        {
                            title = (series as SurfaceSeries3DBase).m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            title = (series as BarSeries3D).m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            title = (series as PointLineSeries3D).m_title;
                        }

                        // Only series shown in the legend add an entry and are measured. Before
                        // each measure, columnWidth is reset to EntryWidth, so it ends up holding
                        // the last measured entry's value.
                        if (series.m_bShowInLegendBox)
                        {
                            entryCount++;
                            System.Drawing.Rectangle textRect = ViewBase.MeasureEntryText(graphics, legendBox, layout, title.m_strTitleText);
                            columnWidth = layout.EntryWidth;
                            LightningChart.MeasureLegendEntry(legendBox, graphics, layout.OnlySurfaceSeries, ref columnWidth, ref entrySize,
                                ref iconWidth, ref iconHeight, ref maxTextWidth, ref maxTextHeight, ref valueTextWidth, ref unitsHeight, series, ref textRect);
                        }
                    }

                    layout.ColumnWidth = Math.Max(columnWidth, headerWidth);
                    layout.ColumnCount = entryCount;
                    layout.RowCount = 1;
                    // Wrapping example: ColumnWidth 100, 7 entries, MaxLegendBoxWidth 300. Since
                    // 700 > 300, RowCount = ceil(700/300) = 3 and ColumnCount = floor(7/3) = 2.
                    // Because 2×3 < 7, the loop raises RowCount to 4, giving 4 rows of 2 columns.
                    if (layout.ColumnWidth * entryCount > chart.MaxLegendBoxWidth && legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        layout.RowCount = (int)Math.Ceiling(layout.ColumnWidth * (float)entryCount / chart.MaxLegendBoxWidth);
                        // Rows are capped at the entry count, so the floor division below gives at
                        // least one column whenever there are entries.
                        if (layout.RowCount > entryCount)
                        {
                            layout.RowCount = entryCount;
                        }
                        layout.ColumnCount = (int)Math.Floor(entryCount / (float)layout.RowCount);
                        // The loop only grows RowCount, so it runs only when there is at least one
                        // column. With zero columns the product could never reach the entry count.
                        if (layout.ColumnCount > 0)
                        {
                            while (layout.ColumnCount * layout.RowCount < entryCount)
                            {
                                layout.RowCount++;
                            }
                        }
                    }
                }
                else
                {
                    // Vertical layouts stack entries, so the total height of entries and headers
                    // sets the number of rows.
                    int entriesHeight = 0;
                    foreach (SeriesBase3D series in allSeries)
                    {
                        SeriesTitle3DBase title = null;
                        if (series is SurfaceSeries3DBase)
                        {
                            title = (series as SurfaceSeries3DBase).m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            title = (series as BarSeries3D).m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            title = (series as PointLineSeries3D).m_title;
                        }

                        if (series.m_bShowInLegendBox)
                        {
                            System.Drawing.Rectangle textRect = ViewBase.MeasureEntryText(graphics, legendBox, layout, title.m_strTitleText);
                            columnWidth = layout.EntryWidth;
                            LightningChart.MeasureLegendEntry(legendBox, graphics, layout.OnlySurfaceSeries, ref columnWidth, ref entrySize,
                                ref iconWidth, ref iconHeight, ref maxTextWidth, ref maxTextHeight, ref valueTextWidth, ref valueTextWidth, series, ref textRect);
                            // Each entry takes the larger of its measured size and the row height.
                            // With RowHeight 20, an entry measuring 32 adds 32 and one measuring
                            // 12 adds 20.
                            if (entrySize < layout.RowHeight)
                            {
                                entriesHeight += layout.RowHeight;
                            }
                            else
                            {
                                entriesHeight += entrySize;
                            }
                        }
                    }

                    // Each header takes one row height, and only if its list is non-empty and
                    // MeasureCategoryTitle turned its header flag on.
                    int headersHeight = 0;
                    if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                    {
                        if (m_listPointLineSeries3D != null && m_listPointLineSeries3D.Count > 0 && layout.ShowPointLineHeader)
                        {
                            headersHeight += layout.RowHeight;
                        }
                        if (m_listBarSeries3D != null && m_listBarSeries3D.Count > 0 && layout.ShowBarHeader)
                        {
                            headersHeight += layout.RowHeight;
                        }
                        if (m_listWaterfallSeries3D.Count > 0 && layout.ShowWaterfallHeader)
                        {
                            headersHeight += layout.RowHeight;
                        }
                        if (m_listSurfaceGridSeries3D.Count > 0 && layout.ShowSurfaceGridHeader)
                        {
                            headersHeight += layout.RowHeight;
                        }
                        if (m_listSurfaceMeshSeries3D.Count > 0 && layout.ShowSurfaceMeshHeader)
                        {
                            headersHeight += layout.RowHeight;
                        }
                    }

                    int totalHeight = entriesHeight + headersHeight;
                    layout.ColumnWidth = Math.Max(columnWidth, headerWidth);
                    // RowCount is the total height in whole rows, truncated. For example, 130 / 20
                    // = 6.5 gives 6 rows.
                    layout.RowCount = (int)(totalHeight / (float)layout.RowHeight);
                    // Only VerticalColumnSpan splits an over-tall legend into several columns.
                    // Plain vertical layouts keep a single column whatever their height.
                    if (totalHeight > chart.MaxLegendBoxHeight && legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        layout.ColumnCount = (int)Math.Ceiling(totalHeight / chart.MaxLegendBoxHeight);
                        // Example: with totalHeight 500, RowHeight 20 and ColumnCount 3, RowCount
                        // = (int)(500/3/20) = 8. The loop then sees 3×8 = 24 < 500/20 = 25 and
                        // raises ColumnCount to 4, since 32 ≥ 25.
                        layout.RowCount = (int)(totalHeight / (float)layout.ColumnCount / layout.RowHeight);
                        // The loop only grows ColumnCount, so it runs only when RowCount is at
                        // least one. With zero rows the product could never reach the target.
                        if (layout.RowCount > 0)
                        {
                            while (layout.ColumnCount * layout.RowCount < totalHeight / layout.RowHeight)
                            {
                                layout.ColumnCount++;
                            }
                        }
                    }
                }
            }

            // The final width, height and content size come from the column and row counts and
            // sizes plus the margin. This runs on every path past the chart check, including when
            // there are no series.
            LegendBoxHelper.CalculateLegendBoxSize(chart, legendBox, layout.ColumnCount, layout.ColumnWidth, layout.RowCount, layout.RowHeight,
                out layout.Width, out layout.Height, out layout.ContentWidth, out layout.ContentHeight, layout.Margin);
            return layout;
        }

        public override string ToString()
        {
            // Returns an empty string rather than the default type name.
            return "";
        }

        /// <summary>
        /// X-Axis for 3D, primary.
        /// </summary>
        #region XAxisPrimary3D
        [Category("Axes 3D")]
        [Description("X-Axis for 3D, primary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisX3D XAxisPrimary3D
        {
            get
            {
                return m_XAxisPrimary3D;
            }
            set
            {
                // The Set* helper stores the new axis, and the reset call then redraws the graph.
                // Each axis and wall setter below follows the same two steps in that order.
                SetXAxisPrimary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// X-Axis for 3D, secondary.
        /// </summary>
        #region XAxisSecondary3D
        [Category("Axes 3D")]
        [Description("X-Axis for 3D, secondary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisX3D XAxisSecondary3D
        {
            get
            {
                return m_XAxisSecondary3D;
            }
            set
            {
                // Same delegate-then-invalidate pattern as the primary X axis.
                SetXAxisSecondary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Y-Axis for 3D, primary.
        /// </summary>
        #region YAxisPrimary3D
        [Category("Axes 3D")]
        [Description("Y-Axis for 3D, primary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisY3D YAxisPrimary3D
        {
            get
            {
                return m_YAxisPrimary3D;
            }
            set
            {
                // Same delegate-then-invalidate pattern as the other axes.
                SetYAxisPrimary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Y-Axis for 3D, secondary.
        /// </summary>
        #region YAxisSecondary3D
        [Category("Axes 3D")]
        [Description("Y-Axis for 3D, secondary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisY3D YAxisSecondary3D
        {
            get
            {
                return m_YAxisSecondary3D;
            }
            set
            {
                // Same delegate-then-invalidate pattern as the other axes.
                SetYAxisSecondary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Z-Axis for 3D, primary.
        /// </summary>
        #region ZAxisPrimary3D
        [Category("Axes 3D")]
        [Description("Z-Axis for 3D, primary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisZ3D ZAxisPrimary3D
        {
            get
            {
                return m_ZAxisPrimary3D;
            }
            set
            {
                // Same delegate-then-invalidate pattern as the other axes.
                SetZAxisPrimary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Z-Axis for 3D, secondary.
        /// </summary>
        #region ZAxisSecondary3D
        [Category("Axes 3D")]
        [Description("Z-Axis for 3D, secondary.")]
        public virtual Arction.Wpf.Charting.Axes.AxisZ3D ZAxisSecondary3D
        {
            get
            {
                return m_ZAxisSecondary3D;
            }
            set
            {
                // Same delegate-then-invalidate pattern as the other axes.
                SetZAxisSecondary3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnLeft
        /// <summary>
        /// Left wall on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Left wall on 3D view.")]
        public WallYZ WallOnLeft
        {
            get
            {
                return m_wallLeft;
            }
            set
            {
                // Wall setters delegate storage to their own Set* helper before the graph is
                // reset.
                SetWallOnLeft(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnRight
        /// <summary>
        /// Right wall on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Right wall on 3D view.")]
        public WallYZ WallOnRight
        {
            get
            {
                return m_wallRight;
            }
            set
            {
                SetWallOnRight(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnBack
        /// <summary>
        /// Back wall on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Back wall on 3D view.")]
        public WallXY WallOnBack
        {
            get
            {
                return m_wallBack;
            }
            set
            {
                // The back and front walls take a WallXY, while the left and right walls take a
                // WallYZ.
                SetWallOnBack(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnFront
        /// <summary>
        /// Front wall on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Front wall on 3D view.")]
        public WallXY WallOnFront
        {
            get
            {
                return m_wallFront;
            }
            set
            {
                SetWallOnFront(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnTop
        /// <summary>
        /// Top wall (ceiling) on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Top wall (ceiling) on 3D view.")]
        public WallXZ WallOnTop
        {
            get
            {
                return m_wallTop;
            }
            set
            {
                // The top and bottom walls take a WallXZ.
                SetWallOnTop(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        #region WallOnBottom
        /// <summary>
        /// Bottom wall (floor) on 3D view.
        /// </summary>
        [Category("Walls")]
        [Description("Bottom wall (floor) on 3D view.")]
        public WallXZ WallOnBottom
        {
            get
            {
                return m_wallBottom;
            }
            set
            {
                SetWallOnBottom(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Clip series and Mesh model inside space limited axis ranges.
        /// </summary>
        #region ClipContents
        [DefaultValue(false)]
        [Description("Clip series and Mesh model inside space limited axis ranges.")]
        public bool ClipContents
        {
            get
            {
                return m_bClipDrawingOnAxesRange;
            }
            set
            {
                // Besides storing the flag, this setter calls FixLegendBoxSize before the graph is
                // invalidated.
                m_bClipDrawingOnAxesRange = value;
                FixLegendBoxSize();
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Surface mesh series list.
        /// </summary>
        #region SurfaceMeshSeries3D
        [Category("ChartSeries3D")]
        [Description("Surface mesh series list.")]
        public List<SurfaceMeshSeries3D> SurfaceMeshSeries3D
        {
            get
            {
                return m_listSurfaceMeshSeries3D;
            }
            set
            {
                // Each series in a newly assigned list is attached to this view. A null assignment
                // is replaced by an empty list, which the legend layout relies on when it iterates
                // the surface lists without a null check.
                m_listSurfaceMeshSeries3D = value;
                if (m_listSurfaceMeshSeries3D != null)
                {
                    foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                    {
                        series.SetParentView(this);
                    }
                }
                else
                {
                    m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Surface grid series list.
        /// </summary>
        #region SurfaceGridSeries3D
        [Category("ChartSeries3D")]
        [Description("Surface grid series list.")]
        public List<SurfaceGridSeries3D> SurfaceGridSeries3D
        {
            get
            {
                return m_listSurfaceGridSeries3D;
            }
            set
            {
                // Same attach-or-replace-null pattern as the mesh series list.
                m_listSurfaceGridSeries3D = value;
                if (m_listSurfaceGridSeries3D != null)
                {
                    foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                    {
                        series.SetParentView(this);
                    }
                }
                else
                {
                    m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Waterfall series list.
        /// </summary>
        #region WaterfallSeries3D
        [Category("ChartSeries3D")]
        [Description("Waterfall series list.")]
        public List<WaterfallSeries3D> WaterfallSeries3D
        {
            get
            {
                return m_listWaterfallSeries3D;
            }
            set
            {
                // Same attach-or-replace-null pattern. The legend code iterates this list
                // directly, so it must never be left null.
                m_listWaterfallSeries3D = value;
                if (m_listWaterfallSeries3D != null)
                {
                    foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                    {
                        series.SetParentView(this);
                    }
                }
                else
                {
                    m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// 3D point line series list.
        /// </summary>
        #region PointLineSeries3D
        [Category("ChartSeries3D")]
        [Description("3D point line series list.")]
        public List<PointLineSeries3D> PointLineSeries3D
        {
            get
            {
                return m_listPointLineSeries3D;
            }
            set
            {
                // Same attach-or-replace-null pattern as the surface lists.
                m_listPointLineSeries3D = value;
                if (m_listPointLineSeries3D != null)
                {
                    foreach (PointLineSeries3D series in m_listPointLineSeries3D)
                    {
                        series.SetParentView(this);
                    }
                }
                else
                {
                    m_listPointLineSeries3D = new List<PointLineSeries3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// 3D bar series list.
        /// </summary>
        #region BarSeries3D
        [Category("ChartSeries3D")]
        [Description("3D bar series list.")]
        public List<BarSeries3D> BarSeries3D
        {
            get
            {
                return m_listBarSeries3D;
            }
            set
            {
                // Same attach-or-replace-null pattern as the other series lists.
                m_listBarSeries3D = value;
                if (m_listBarSeries3D != null)
                {
                    foreach (BarSeries3D series in m_listBarSeries3D)
                    {
                        series.SetParentView(this);
                    }
                }
                else
                {
                    m_listBarSeries3D = new List<BarSeries3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Mesh model list.
        /// </summary>
        #region MeshModels
        [Category("ChartSeries3D")]
        [Description("Mesh model list.")]
        public List<MeshModel> MeshModels
        {
            get
            {
                return m_listMeshModels;
            }
            set
            {
                // Each mesh model is attached to this view. Null becomes an empty list.
                m_listMeshModels = value;
                if (m_listMeshModels != null)
                {
                    foreach (MeshModel model in m_listMeshModels)
                    {
                        model.SetParentView(this);
                    }
                }
                else
                {
                    m_listMeshModels = new List<MeshModel>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Rectangle3D list.
        /// </summary>
        #region Rectangles
        [Category("ChartSeries3D")]
        [Description("Rectangle3D list.")]
        public List<Rectangle3D> Rectangles
        {
            get
            {
                return m_listRectangles;
            }
            set
            {
                // Each rectangle is attached to this view. Null becomes an empty list.
                m_listRectangles = value;
                if (m_listRectangles != null)
                {
                    foreach (Rectangle3D rect in m_listRectangles)
                    {
                        rect.SetParentView(this);
                    }
                }
                else
                {
                    m_listRectangles = new List<Rectangle3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// List of 3D annotations.
        /// </summary>
        #region Annotations
        [Description("List of 3D annotations.")]
        public List<Annotation3D> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            set
            {
                // Each annotation is attached to this view. Null becomes an empty list before the
                // graph is reset.
                m_listAnnotations = value;
                if (m_listAnnotations != null)
                {
                    foreach (Annotation3D annotaton in m_listAnnotations)
                    {
                        annotaton.SetParentView(this);
                    }
                }
                else
                {
                    m_listAnnotations = new List<Annotation3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, 0, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// List of 3D polygons.
        /// </summary>
        #region Polygons
        [Description("List of 3D polygons.")]
        public List<Polygon3D> Polygons
        {
            get
            {
                return m_listPolygons;
            }
            set
            {
                // Each polygon is attached to this view. Null becomes an empty list before the
                // graph is reset.
                m_listPolygons = value;
                if (m_listPolygons != null)
                {
                    foreach (Polygon3D polygon in m_listPolygons)
                    {
                        polygon.SetParentView(this);
                    }
                }
                else
                {
                    m_listPolygons = new List<Polygon3D>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, 0, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Bar view options 3D.
        /// </summary>
        #region BarViewOptions
        [Category("ChartSeries3D")]
        [Description("Bar view options 3D.")]
        public BarViewOptions3D BarViewOptions
        {
            get
            {
                return m_barViewOptions;
            }
            set
            {
                // After the options are stored, SetForceDrawingShadow(false) is called before the
                // graph is invalidated.
                SetBarViewOptions3D(value);
                SetForceDrawingShadow(false);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Orientation arrows options.
        /// </summary>
        #region OrientationArrows
        [Description("Orientation arrows options.")]
        public OrientationArrowsOptions3D OrientationArrows
        {
            get
            {
                return m_orientationArrowsOptions;
            }
            set
            {
                // The same shadow-flag call as BarViewOptions follows the options update.
                SetOrientationArrowsOptions3D(value);
                SetForceDrawingShadow(false);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Legend box for 3D view.
        /// </summary>
        #region LegendBox
        [Category("LegendBox3D")]
        [Description("Legend box for 3D view.")]
        public LegendBox3D LegendBox
        {
            get
            {
                return m_legendBox3D;
            }
            set
            {
                // SetLegendBox3D stores the legend box that GetLegendBoxLayout reads through
                // m_legendBox3D.
                SetLegendBox3D(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Zoom, pan and rotation options.
        /// </summary>
        #region ZoomPanOptions
        [Description("Zoom, pan and rotation options.")]
        public ZoomPanOptions3D ZoomPanOptions
        {
            get
            {
                return m_zoomPanOptions;
            }
            set
            {
                // The options are stored through SetZoomPanOptions, then the graph is reset.
                SetZoomPanOptions(value);
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Framebox that shows the graph area, in extension to walls.
        /// </summary>
        #region FrameBox
        [Description("Framebox that shows the graph area, in extension to walls.")]
        public FrameBox FrameBox
        {
            get
            {
                return m_frameBox;
            }
            set
            {
                // Unlike the other setters here, this one only stores the value. It neither calls
                // SetParentView nor invalidates the graph.
                m_frameBox = value;
            }
        }
        #endregion

        /// <summary>
        /// VolumeModel list
        /// </summary>
        #region VolumeModels
        [Category("ChartSeries3D")]
        [Description("VolumeModel list")]
        public List<VolumeModel> VolumeModels
        {
            get
            {
                return m_listVolumeModels;
            }
            set
            {
                // Each volume model is attached to this view. Null becomes an empty list.
                m_listVolumeModels = value;
                if (m_listVolumeModels != null)
                {
                    foreach (VolumeModel model in m_listVolumeModels)
                    {
                        model.SetParentView(this);
                    }
                }
                else
                {
                    m_listVolumeModels = new List<VolumeModel>();
                }
                ResetAndInvalidateGraphFromOutsideChartLibrary(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Each of these four static predicates takes one surface series and returns whether its
        /// rendering order equals the tested SurfaceRenderingOrder value.
        /// </summary>
        static bool GetGridSeriesWhenRenderingOrderBeforePointLine(SurfaceGridSeries3D series)
        {
            return series.m_renderingOrder == SurfaceRenderingOrder.BeforePointLineSeries ? true : false;
        }

        static bool GetMeshSeriesWhenRenderingOrderBeforePointLine(SurfaceMeshSeries3D series)
        {
            return series.m_renderingOrder == SurfaceRenderingOrder.BeforePointLineSeries ? true : false;
        }

        static bool GetGridSeriesWhenRenderingOrderAfterPointLine(SurfaceGridSeries3D series)
        {
            return series.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries ? true : false;
        }

        static bool GetMeshSeriesWhenRenderingOrderAfterPointLine(SurfaceMeshSeries3D series)
        {
            return series.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries ? true : false;
        }
    }
}
