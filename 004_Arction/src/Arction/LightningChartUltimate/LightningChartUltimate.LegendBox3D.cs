/*
 * Lays out and draws the legend box of the 3D view inside the chart's render pass. It first
 * measures the surface series scales, accumulating their sizes through ref counters, and finishes
 * them into a shared scale interval and start and end positions. It then measures every
 * legend-visible series title and, when categorization is by series type, one header per type, and
 * turns the result into a grid of rows and columns. Next it positions the box, draws its border
 * and fill with an optional mouse highlight, and clips to it. Finally it fills the grid cells with
 * headers, point/line or bar items, or surface tone scales, and restores the render state it
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.View3D;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Outputs the drawing of 3D view legend box.
		/// </summary>
		private void LegendBox3DDraw()
		{
			// These guards return before any render state is touched, so no restore step is needed
			// on these paths.
			if (m_rd == null) return;
			if (m_view3D.m_legendBox3D == null) return;
			if (!m_view3D.m_legendBox3D.m_bVisible) return;
		
			// This call is paired with SwitchTo2D(true) at the end of the method; code placed
			// between them runs in the state this call sets.
			m_rd.SwitchTo2D(false);
			
			// Gouraud shading is used while the legend is drawn; the same flag switches the device
			// back to Flat shading near the end.
			if (m_view3D.m_bUseFlatShading)
				m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud);
			
			// The surface-only list feeds the scale measuring pass, and the full list feeds the
			// legend items.
			List<Series3D.SurfaceSeries3DBase> allSurfaceSeries = m_view3D.GetAll3DSurfaceSeries();
			List<Series3D.SeriesBase3D> allSeries = m_view3D.GetAll3DSeries();
			int piSurfaceRequiredHeight = 0;
			int piSurfaceMinWidth = 0;
			int piSurfaceMaxWidth = 0;
			int piSurfaceCategoryHeight = 0;
			int piSurfaceLegendHeight = 0;
			int piSurfaceLegendWidth = 0;
			int piSurfaceCategoryWidth = 0;
			int piSurfaceScaleWidth = 0;
			int piSurfaceUnitsTextWidth = 0;
			int piSurfaceValueTextWidth = 0;
			int piSurfaceValueTextHeight = 0;
			int piSurfaceAxisValueTextDecimalsMax = 0;
			int piSurfaceAxisValueTextDecimalsMin = 0;
			PointInt piSurfaceScaleSizeInterval;
			piSurfaceScaleSizeInterval = new PointInt();
			PointInt piSurfaceScalePosFirst;
			piSurfaceScalePosFirst = new PointInt();
			PointInt piSurfaceScalePosSecond;
			piSurfaceScalePosSecond = new PointInt();
			
			LegendBox3D lb3d = m_view3D.m_legendBox3D;
			
			Font fontTitle = lb3d.m_fontSeriesTitle;
			Font fontCategory = lb3d.m_fontCategory;
			Font fontUnits = lb3d.m_fontUnitsText;
			Font fontValueText = lb3d.m_fontValueText;

			// calc required width and height for surface legend
			int titleTextHeight = m_rd.MeasureStringSimple("X", fontTitle).Height;
			int surfaceCategoryHeight = 0;
			// Every grid row is lBoxMaxLegendItemHeight tall, so this value only grows from here:
			// first the title text height, then the category font height, then the icon and border
			// minimum.
			int lBoxMaxLegendItemHeight = titleTextHeight;

			// Category headers share rows with series items, so the row height must also fit the
			// category font.
			if (lb3d.m_enumCategorization != LegendBox3DCategorization.Off)
			{
				surfaceCategoryHeight = m_rd.MeasureStringSimple("X", fontCategory).Height;
				lBoxMaxLegendItemHeight = Math.Max(lBoxMaxLegendItemHeight, surfaceCategoryHeight);
			}
			// Sub-nodes need their owning chart and view, so owners are assigned on the first draw
			// that finds either one missing.
			if (lb3d.m_ownerChart == null || lb3d.m_ownerView == null)
				lb3d.SetSubNodeOwners(m_view3D);
			if (0 < allSurfaceSeries.Count)
			{
				// The scale border is counted on both sides, which doubles it.
				int scaleBorderWidth = lb3d.m_legendBoxSurfaceScale.m_iScaleBorderWidth * 2;

				bool thereAreScales = false;

				foreach (Series3D.SurfaceSeries3DBase currSurfaceSerie in allSurfaceSeries)
				{
					// A surface series adds a scale only when it is shown in the legend and has a
					// scale axis.
					if (!currSurfaceSerie.m_bShowInLegendBox) continue;
					if (currSurfaceSerie.ScaleAxis == null) continue;

					BorderedFilledTitle title = null;
					ValueRangePalette palette = null;
					string units = "";

					// Title, palette and units are read from the concrete series type. A surface
					// type outside these three still reaches the measuring call, but with a null
					// title and palette and empty units.
					if (currSurfaceSerie is Series3D.WaterfallSeries3D)
					{
						Series3D.WaterfallSeries3D waterfall = currSurfaceSerie as Series3D.WaterfallSeries3D;
						title = waterfall.m_title;
						palette = waterfall.m_palette;
						units = waterfall.ScaleAxis.m_units.m_strTitleText;
					}
					else if (currSurfaceSerie is Series3D.SurfaceGridSeries3D)
					{
						Series3D.SurfaceGridSeries3D surfaceGrid = currSurfaceSerie as Series3D.SurfaceGridSeries3D;
						title = surfaceGrid.m_title;
						palette = surfaceGrid.m_palette;
						units = surfaceGrid.ScaleAxis.m_units.m_strTitleText;
					}
					else if (currSurfaceSerie is Series3D.SurfaceMeshSeries3D)
					{
						Series3D.SurfaceMeshSeries3D surfaceMesh = currSurfaceSerie as Series3D.SurfaceMeshSeries3D;
						title = surfaceMesh.m_title;
						palette = surfaceMesh.m_palette;
						units = surfaceMesh.ScaleAxis.m_units.m_strTitleText;
					}

					// Each call adds this series' scale into the shared ref counters, so after the
					// loop they hold the combined sizes for all scales.
					// FinishSurfaceSeriesLegendBoxScale reads them, together with the decimal
					// limits used later when drawing.
					DrawSurfaceSeriesLegendBoxScale(
						lb3d, lb3d.m_legendBoxSurfaceScale, lb3d.m_layout,
						4, fontTitle, fontUnits, fontValueText,
						scaleBorderWidth,
						currSurfaceSerie, palette, title, units,
						m_rd.MeasureStringSimple,
						ref piSurfaceRequiredHeight, ref piSurfaceMinWidth, ref piSurfaceMaxWidth, ref piSurfaceCategoryHeight,
						ref piSurfaceLegendHeight, ref piSurfaceLegendWidth, ref piSurfaceCategoryWidth, ref piSurfaceScaleWidth,
						ref piSurfaceUnitsTextWidth, ref piSurfaceValueTextWidth, ref piSurfaceValueTextHeight,
						ref piSurfaceAxisValueTextDecimalsMax, ref piSurfaceAxisValueTextDecimalsMin);

					// This is assigned on every pass rather than combined, so after the loop it
					// reflects the palette of the last series that reached this line.
					thereAreScales = HasRealColoringStyle(palette);
				}
				// This turns the accumulated sizes into the scale interval and the first and
				// second positions. Both tone-drawing calls below take those three values by ref.
				FinishSurfaceSeriesLegendBoxScale(
					lb3d, lb3d.m_legendBoxSurfaceScale,
					piSurfaceRequiredHeight, piSurfaceMinWidth, piSurfaceMaxWidth, piSurfaceCategoryHeight,
					piSurfaceLegendHeight, piSurfaceLegendWidth, piSurfaceCategoryWidth, piSurfaceScaleWidth,
					piSurfaceUnitsTextWidth, piSurfaceValueTextWidth, piSurfaceValueTextHeight, piSurfaceAxisValueTextDecimalsMax,
					thereAreScales,
					fontUnits, scaleBorderWidth,
					m_rd.MeasureStringSimple,
					ref piSurfaceScaleSizeInterval, ref piSurfaceScalePosFirst, ref piSurfaceScalePosSecond);
			}

			// With no 3D series nothing is drawn, but execution still reaches the shading restore,
			// clip reset and SwitchTo2D(true) at the end.
			if (0 < allSeries.Count)
			{
				// These flags record which series types have at least one legend-visible series.
				// The measuring pass sets them, and the item list builder uses them to decide
				// which category headers to insert.
				bool bShowPointLineSeries = false;
				bool bShowBarSeries = false;
				bool bShowWaterfallSeries = false;
				bool bShowSurfaceGridSeries = false;
				bool bShowSurfaceMeshSeries = false;

				// The checkbox animation state is advanced before layout, on each draw where
				// CheckBoxAnimation reports it is needed.
				if (m_view3D.CheckBoxAnimation())
					m_view3D.UpdateCheckboxAnimation();
				
				// This is the inner padding of the box: 5 pixels plus the configured border width.
				// It is applied on every side.
				int boxBorderWidthLocal = 5 + lb3d.m_iBorderWidth;

				int legendBoxRowSpan = 1;

				// A row must hold the 16-pixel icon plus padding on both sides. For example, a
				// border width of 2 gives 5 + 2 = 7 and a minimum row height of 16 + 14 = 30.
				lBoxMaxLegendItemHeight = Math.Max(lBoxMaxLegendItemHeight, 16 + boxBorderWidthLocal * 2);
				lBoxMaxLegendItemHeight = Math.Max(lBoxMaxLegendItemHeight, piSurfaceAxisValueTextDecimalsMax);

				int legendBoxColumnSpan = 1;
				int maxItemsWidth = piSurfaceValueTextHeight;

				// These labels are used both to measure category header widths and, with a leading
				// '_', as header entries in the item list.
				string txt3DWaterfall = "3D Waterfall";
				string txt3DBarSeries = "3D Bar Series";
				string txt3DPointLine = "3D Point & Line";
				string txt3DSurfaceGrid = "3D Surface Grid";
				string txt3DSurfaceMesh = "3D Surface Mesh";

				int lbRequiredWidth = piSurfaceValueTextHeight;
				int lbRequiredHeight = 0;
				int lbCategoryWidth = piSurfaceValueTextHeight;
				int lbSeriesLegendWidth = 0;
				int lbSeriesIconWidth = 0;
				#region col or row layout
				// Both of these layouts measure by item count and fill the grid row by row. Only
				// HorizontalRowSpan wraps into more than one row; VerticalColumnWrap stays on a
				// single row.
				if (lb3d.m_layout == LegendBoxLayout.VerticalColumnWrap ||
					lb3d.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					int itemCount = 0;
					foreach (Series3D.SeriesBase3D currSeries in allSeries)
					{
						Titles.SeriesTitle3DBase currTitle = null;

						if (currSeries is Series3D.SurfaceSeries3DBase)
							currTitle = ((Series3D.SurfaceSeries3DBase)currSeries).m_title;
						else if (currSeries is Series3D.BarSeries3D)
							currTitle = ((Series3D.BarSeries3D)currSeries).m_title;
						else if (currSeries is Series3D.PointLineSeries3D)
							currTitle = ((Series3D.PointLineSeries3D)currSeries).m_title;


						// Titles are looked up before this filter, but only legend-visible series
						// are counted and measured.
						if (!currSeries.m_bShowInLegendBox) continue;

						itemCount++;
						Rectangle currStringSize = m_rd.MeasureStringSimple(currTitle.m_strTitleText, fontTitle);
						// This widens lbRequiredWidth and the other ref sizes so one cell can hold
						// the widest visible item.
						CalculateMaxWidthFor3DLegendBoxItem(
							lb3d, ref lbRequiredWidth, ref lbRequiredHeight, ref lbSeriesLegendWidth, ref lbSeriesIconWidth,
							ref piSurfaceCategoryWidth, ref piSurfaceScaleWidth, ref piSurfaceLegendWidth, ref piSurfaceLegendWidth,
							currSeries, ref currStringSize);
					}

					// add extra width and height for series types
					if (lb3d.m_enumCategorization == LegendBox3DCategorization.SeriesType)
					{
						// Each type list is scanned only up to its first legend-visible series
						// (break), so each type adds at most one header cell to itemCount.
						foreach (Series3D.PointLineSeries3D currSeries in m_view3D.m_listPointLineSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								itemCount++;
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DPointLine, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowPointLineSeries = true;
								break;
							}
						}

						foreach (Series3D.BarSeries3D currSeries in m_view3D.m_listBarSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								itemCount++;
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DBarSeries, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowBarSeries = true;
								break;
							}
						}

						foreach (Series3D.WaterfallSeries3D currSeries in m_view3D.m_listWaterfallSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								itemCount++;
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DWaterfall, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowWaterfallSeries = true;
								break;
							}
						}

						foreach (Series3D.SurfaceGridSeries3D currSeries in m_view3D.m_listSurfaceGridSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								itemCount++;
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DSurfaceGrid, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowSurfaceGridSeries = true;
								break;
							}
						}

						foreach (Series3D.SurfaceMeshSeries3D currSeries in m_view3D.m_listSurfaceMeshSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								itemCount++;
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DSurfaceMesh, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowSurfaceMeshSeries = true;
								break;
							}
						}
					}

					// set legend box cell max width
					maxItemsWidth = Math.Max(lbRequiredWidth, lbCategoryWidth);
					
					// By default every item, headers included, sits in a single row, one column
					// per item.
					legendBoxColumnSpan = itemCount;
					legendBoxRowSpan = 1;
					// Example: maxItemsWidth 100, itemCount 7, QM 300 gives 700 > 300, so rows =
					// ceil(700 / 300) = 3 and columns = floor(7 / 3) = 2. The loop then raises
					// rows to 4, because 2 × 3 = 6 < 7, giving a 2 × 4 grid.
					if (maxItemsWidth * itemCount > QM && lb3d.m_layout == LegendBoxLayout.HorizontalRowSpan)
					{
						legendBoxRowSpan = (int)Math.Ceiling((float)maxItemsWidth * (float)itemCount / QM);
						// Rows are capped at itemCount, so each row can hold at least one item.
						if (legendBoxRowSpan > itemCount)
							legendBoxRowSpan = itemCount;

						legendBoxColumnSpan = (int)Math.Floor((float)itemCount / (float)legendBoxRowSpan);
						if (0 < legendBoxColumnSpan)
						{
							// Rows are added until the grid has a cell for every item.
							for (; legendBoxColumnSpan * legendBoxRowSpan < itemCount; ++legendBoxRowSpan)
							{

							}
						}

					}
				}
				else
				{
					// requiredHeight sums one row per visible series, and header rows are added
					// below. The column height then decides how many columns are needed.
					int requiredHeight = 0;
					foreach (Series3D.SeriesBase3D currSeries in allSeries)
					{
						Titles.SeriesTitle3DBase currTitle = null;

						if (currSeries is Series3D.SurfaceSeries3DBase)
							currTitle = ((Series3D.SurfaceSeries3DBase)currSeries).m_title;
						else if (currSeries is Series3D.BarSeries3D)
							currTitle = ((Series3D.BarSeries3D)currSeries).m_title;
						else if (currSeries is Series3D.PointLineSeries3D)
							currTitle = ((Series3D.PointLineSeries3D)currSeries).m_title;


						if (!currSeries.m_bShowInLegendBox) continue;

						Rectangle currStringSize = m_rd.MeasureStringSimple(currTitle.m_strTitleText, fontTitle);
						CalculateMaxWidthFor3DLegendBoxItem(
							lb3d, ref lbRequiredWidth, ref lbRequiredHeight, ref lbSeriesLegendWidth, ref lbSeriesIconWidth,
							ref piSurfaceCategoryWidth, ref piSurfaceScaleWidth, ref piSurfaceLegendWidth, ref piSurfaceLegendWidth,
							currSeries, ref currStringSize);

						// Each series adds the larger of the row height and lbRequiredHeight as
						// left by CalculateMaxWidthFor3DLegendBoxItem.
						if (lbRequiredHeight < lBoxMaxLegendItemHeight)
							requiredHeight += lBoxMaxLegendItemHeight;
						else
							requiredHeight += lbRequiredHeight;
					}
					// Despite its name, this sums heights: one row height for each category header
					// that will be shown.
					int requiredWidthCat = 0;
					if (lb3d.m_enumCategorization == LegendBox3DCategorization.SeriesType)
					{
						foreach (Series3D.PointLineSeries3D currSeries in m_view3D.m_listPointLineSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DPointLine, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowPointLineSeries = true;
								break;
							}
						}
						foreach (Series3D.BarSeries3D currSeries in m_view3D.m_listBarSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DBarSeries, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowBarSeries = true;
								break;
							}
						}

						foreach (Series3D.WaterfallSeries3D currSeries in m_view3D.m_listWaterfallSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DWaterfall, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowWaterfallSeries = true;
								break;
							}
						}
						foreach (Series3D.SurfaceGridSeries3D currSeries in m_view3D.m_listSurfaceGridSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DSurfaceGrid, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowSurfaceGridSeries = true;
								break;
							}
						}
						foreach (Series3D.SurfaceMeshSeries3D currSeries in m_view3D.m_listSurfaceMeshSeries3D)
						{
							if (currSeries.m_bShowInLegendBox)
							{
								Rectangle currStringSize = m_rd.MeasureStringSimple(txt3DSurfaceMesh, fontCategory);
								if (currStringSize.Width > lbCategoryWidth)
									lbCategoryWidth = currStringSize.Width;
								bShowSurfaceMeshSeries = true;
								break;
							}
						}

						// A header row is counted only when its type list is non-empty and the
						// scan above found a visible series of that type.
						if (m_view3D.m_listPointLineSeries3D.Count > 0)
						{
							if (bShowPointLineSeries)
								requiredWidthCat += lBoxMaxLegendItemHeight;
						}
						if (m_view3D.m_listBarSeries3D.Count > 0)
						{
							if (bShowBarSeries)
								requiredWidthCat += lBoxMaxLegendItemHeight;
						}
						if (m_view3D.m_listWaterfallSeries3D.Count > 0)
						{
							if (bShowWaterfallSeries)
								requiredWidthCat += lBoxMaxLegendItemHeight;
						}
						if (m_view3D.m_listSurfaceGridSeries3D.Count > 0)
						{
							if (bShowSurfaceGridSeries)
								requiredWidthCat += lBoxMaxLegendItemHeight;
						}
						if (m_view3D.m_listSurfaceMeshSeries3D.Count > 0)
						{
							if (bShowSurfaceMeshSeries)
								requiredWidthCat += lBoxMaxLegendItemHeight;
						}
					}

					int totalColHeight = requiredHeight + requiredWidthCat;
					maxItemsWidth = Math.Max(lbRequiredWidth, lbCategoryWidth);
					// The initial row count is the total height divided by the row height,
					// truncated, with everything in one column.
					legendBoxRowSpan = (int)((float)totalColHeight / (float)lBoxMaxLegendItemHeight);
					// Example: total height 200, row height 20, PM 90. Columns = ceil(200 / 90) =
					// 3 and rows = (int)(200 / 3 / 20) = 3. The loop raises columns to 4, because
					// 3 × 3 = 9 < 10, giving 4 columns of 3 rows.
					if (totalColHeight > PM && lb3d.m_layout == LegendBoxLayout.VerticalColumnSpan)
					{
						legendBoxColumnSpan = (int)Math.Ceiling(
							(float)totalColHeight / (float)PM);

						legendBoxRowSpan = (int)((float)totalColHeight / 
							(float)legendBoxColumnSpan / lBoxMaxLegendItemHeight);
						if (0 < legendBoxRowSpan)
						{
							for (;
								legendBoxColumnSpan * legendBoxRowSpan < (totalColHeight / lBoxMaxLegendItemHeight);
								++legendBoxColumnSpan)
							{}
						}
					}
				}
				#endregion

				// The box size is the grid size plus the inner padding on both sides.
				int boxRequiredHeight = legendBoxRowSpan * lBoxMaxLegendItemHeight + boxBorderWidthLocal * 2;
				int boxRequiredWidth = legendBoxColumnSpan * maxItemsWidth + boxBorderWidthLocal * 2;

				
				// The anchor position comes from the configured position, offset, border width,
				// shadow and the box size just computed.
				PointInt lbPositionLocal = CalcLegendBoxPosition(lb3d.m_position, lb3d.m_offset.m_iX, lb3d.m_offset.m_iY,
					lb3d.m_iBorderWidth, lb3d.m_shadow, boxRequiredWidth, boxRequiredHeight);

				// When the box has been moved, its stored coordinates plus the temporary drag
				// offsets replace the computed anchor.
				if (lb3d.m_changeBoxLocation)
				{
					lbPositionLocal = new PointInt(lb3d.m_iBoxX + lb3d.m_iBoxXTemporal, lb3d.m_iBoxY + lb3d.m_iBoxYTemporal);
					if (lb3d.m_mouseState == MouseItemBase.ObjectMouseState.Drag)
						++this.OM;
				}
				
				int x = lbPositionLocal.X;
				int y = lbPositionLocal.Y;
				// The original fill colors are saved so the highlight below only affects this
				// draw; they are restored right after the fill is drawn.
				Color fillColor = lb3d.m_fill.m_color;
				Color fillColorGradient = lb3d.m_fill.m_colorGradient;

				// mouse highlighting effect
				if (lb3d.m_mouseState != MouseItemBase.ObjectMouseState.None)
				{
					if (lb3d.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						++this.OM;
						// Blink mixes the fill color with ZL at 50 in CalcGradient and increments
						// OM.
						lb3d.m_fill.m_color = ChartTools.CalcGradient(lb3d.m_fill.m_color, this.ZL, 50);
					}
					else if (lb3d.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						lb3d.m_fill.m_color = ChartTools.GetHighlightColor(lb3d.m_fill.m_color);
						lb3d.m_fill.m_colorGradient = ChartTools.GetHighlightColor(lb3d.m_fill.m_colorGradient);
					}
				}
				
				// The mouse hit area is updated through the ref to m_borderRect when the border
				// and fill are drawn.
				DrawBorderAndFill(x, y, boxRequiredWidth, boxRequiredHeight, boxBorderWidthLocal, ref lb3d.m_borderRect,
					lb3d.m_shadow, lb3d.m_iBorderWidth, lb3d.m_colorBorder, lb3d.m_fill);

				lb3d.SetBoxArea(x, y, boxRequiredWidth, boxRequiredHeight);
				lb3d.m_fill.m_color = fillColor;
				lb3d.m_fill.m_colorGradient = fillColorGradient;

				// Items are clipped to the box, so text wider than a cell is cut off at the box
				// edge. The clip is reset to Rectangle.Empty at the end.
				m_rd.SetUIClipRectangle(new Rectangle(x, y, boxRequiredWidth, boxRequiredHeight));

				// draw items
				int seriesCounter = 0;
				// itemNameList holds every cell, both headers and series titles, while seriesArr
				// holds only the series. For this reason two counters are used: itemCounter
				// advances on every cell and seriesCounter only on series cells.
				List<STListItem> itemNameList = new List<STListItem>();
				List<Series3D.SeriesBase3D> seriesArr = new List<Series3D.SeriesBase3D>();
				int itemCounter = 0;
				int itemTextX = 0;

				// With SeriesType categorization, the cell order is fixed: point/line, bar,
				// waterfall, surface grid, surface mesh. Each header is followed by the visible
				// series of its type.
				if (lb3d.m_enumCategorization == LegendBox3DCategorization.SeriesType)
				{
					if (bShowPointLineSeries)
						itemNameList.Add(new STListItem("_" + txt3DPointLine, Rectangle.Empty));

					foreach (Series3D.PointLineSeries3D currPointLine in m_view3D.m_listPointLineSeries3D)
						if (currPointLine.m_bShowInLegendBox)
						{
							itemNameList.Add(new STListItem(
								currPointLine.m_title.m_strTitleText, Rectangle.Empty));
							seriesArr.Add(currPointLine);
						}

					if (bShowBarSeries)
						itemNameList.Add(new STListItem("_" + txt3DBarSeries, Rectangle.Empty));

					foreach (Series3D.BarSeries3D currBar in m_view3D.m_listBarSeries3D)
						if (currBar.m_bShowInLegendBox)
						{
							itemNameList.Add(new STListItem(
								currBar.m_title.m_strTitleText, Rectangle.Empty));
							seriesArr.Add(currBar);
						}

					if (bShowWaterfallSeries)
						itemNameList.Add(new STListItem("_" + txt3DWaterfall, Rectangle.Empty));

					foreach (Series3D.WaterfallSeries3D currWaterfall in m_view3D.m_listWaterfallSeries3D)
						if (currWaterfall.m_bShowInLegendBox)
						{
							itemNameList.Add(new STListItem(
								currWaterfall.m_title.m_strTitleText, Rectangle.Empty));
							seriesArr.Add(currWaterfall);
						}

					if (bShowSurfaceGridSeries)
						itemNameList.Add(new STListItem("_" + txt3DSurfaceGrid, Rectangle.Empty));

					foreach (Series3D.SurfaceGridSeries3D currSurfaceGrid in m_view3D.m_listSurfaceGridSeries3D)
						if (currSurfaceGrid.m_bShowInLegendBox)
						{
							itemNameList.Add(new STListItem(
								currSurfaceGrid.m_title.m_strTitleText, Rectangle.Empty));
							seriesArr.Add(currSurfaceGrid);
						}

					if (bShowSurfaceMeshSeries)
						itemNameList.Add(new STListItem("_" + txt3DSurfaceMesh, Rectangle.Empty));

					foreach (Series3D.SurfaceMeshSeries3D currSurfaceMesh in m_view3D.m_listSurfaceMeshSeries3D)
						if (currSurfaceMesh.m_bShowInLegendBox)
						{
							itemNameList.Add(new STListItem(
								currSurfaceMesh.m_title.m_strTitleText, Rectangle.Empty));
							seriesArr.Add(currSurfaceMesh);
						}
				}
				else
				{
					// Without categorization, cells follow the order of allSeries.
					foreach (Series3D.SeriesBase3D currSerie in allSeries)
					{
						Titles.SeriesTitle3DBase currTitle = null;

						if (currSerie is Series3D.SurfaceSeries3DBase)
							currTitle = ((Series3D.SurfaceSeries3DBase)currSerie).m_title;
						else if (currSerie is Series3D.BarSeries3D)
							currTitle = ((Series3D.BarSeries3D)currSerie).m_title;
						else if (currSerie is Series3D.PointLineSeries3D)
							currTitle = ((Series3D.PointLineSeries3D)currSerie).m_title;


						if (!currSerie.m_bShowInLegendBox) continue;

						itemNameList.Add(new STListItem(currTitle.m_strTitleText, Rectangle.Empty));
						seriesArr.Add(currSerie);
					}
				}

				// Category and title texts are collected here and drawn in one DrawBlinkingText
				// call after all cells are placed.
				List<BlinkingText> blinkingTexts = new List<BlinkingText>();

				#region draw legend box items
				if (lb3d.m_layout == LegendBoxLayout.VerticalColumnWrap ||
					lb3d.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					// Cells are filled row by row, left to right, matching the count-based layout
					// above.
					for (int spanY = 0; spanY < legendBoxRowSpan; ++spanY)
					{
						for (int spanX = 0; spanX < legendBoxColumnSpan; ++spanX)
						{
							// The loop stops once either list runs out. Because a header always
							// precedes a series in the list, no cell is drawn after the last
							// series.
							if (itemCounter >= itemNameList.Count || seriesCounter >= seriesArr.Count) break;

							bool bDrawSeriesElements;
							// A leading '_' marks a category header, and the marker is stripped
							// before drawing.
							if (itemNameList[itemCounter].m_strName != null &&
								 itemNameList[itemCounter].m_strName.Length > 0 &&
								 itemNameList[itemCounter].m_strName[0] == '_')
							// Category draw
							{
								bDrawSeriesElements = false;
								string categoryName = itemNameList[itemCounter].m_strName.Substring(1,
									itemNameList[itemCounter].m_strName.Length - 1);

								blinkingTexts.Add(new BlinkingText(lb3d, null, categoryName,
									new PointFloat(
										boxBorderWidthLocal + spanX * maxItemsWidth + x,
										boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight + y),
									fontCategory, lb3d.m_colorCategory, Alignment.Far, Alignment.Far, 0,
									ref itemNameList[itemCounter].m_rectMouseArea));
							}
							else
							// Series draw
							{
								bDrawSeriesElements = true;

								object serie = seriesArr[seriesCounter];

								Color itemColor = lb3d.m_colorSeriesTitle;
								if (lb3d.m_bUseSeriesTitlesColors && serie is Series3D.SeriesBase3D)
									itemColor = ((Series3D.SeriesBase3D)serie).GetTitleColor();

								// Point/line and bar items add 3 more below, for 7 pixels in
								// total, matching the vertical branch's base of 0 plus 7.
								int itemTop =
									y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight + 4;
								// This centres the title in its row. For example, a row height of
								// 30 and a title height of 14 give an offset of 15 - 7 = 8 below
								// the row top.
								int itemTextTop =
									y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight
									+ lBoxMaxLegendItemHeight / 2 - titleTextHeight / 2;
								itemTextX = x + boxBorderWidthLocal + spanX * maxItemsWidth;
								int itemLeft = itemTextX;
								int iconLeft = itemTextX;
								// A checkbox takes 19 pixels and an icon 20. With both shown, the
								// icon shifts right by 19 and the text by 39.
								if (lb3d.m_bShowCheckboxes)
								{
									itemTextX += 19;
									if (lb3d.m_bShowIcons)
									{
										iconLeft += 19;
									}
								}
								if (lb3d.m_bShowIcons)
								{
									itemTextX += 20;
								}

								// Point/line and bar series draw a 16 × 16 icon with title and
								// optional checkbox. Other series are drawn only when they have a
								// scale axis, and are then treated as surface series with a tone
								// scale.
								if (seriesArr[seriesCounter] is Series3D.PointLineSeries3D ||
									seriesArr[seriesCounter] is Series3D.BarSeries3D
									)
								{
									itemTop += 3;
									DrawSeriesTitleColor_PointLine_Bar_Series(lb3d, seriesArr[seriesCounter],
										itemNameList[itemCounter].m_strName, itemColor, fontTitle,
										itemLeft, itemTop, JK, iconLeft,
										y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight
										+ lBoxMaxLegendItemHeight / 2,
										16, 16, itemTextX, itemTextTop,
										lb3d.m_bShowCheckboxes, ref blinkingTexts);
								}
								// * Tone draw
								else if (seriesArr[seriesCounter].ScaleAxis != null)
								{
									Series3D.SurfaceSeries3DBase surSeries = seriesArr[seriesCounter] as Series3D.SurfaceSeries3DBase;
									string numberFormat;
									// Axis labels use the number format for numeric axes and the
									// time format otherwise.
									if (surSeries.ScaleAxis.m_valueType == AxisValueType.Number)
										numberFormat = surSeries.ScaleAxis.m_strLabelsNumberFormat;
									else
										numberFormat = surSeries.ScaleAxis.m_strLabelsTimeFormat;

									// The text top passed below works out to the row top plus
									// padding, since the half-row centring is subtracted again.
									DrawSurfaceSeries3DToneLegendBoxValue(
										x + spanX * maxItemsWidth,
										y + spanY * lBoxMaxLegendItemHeight,
										itemLeft,
										itemTop,
										surSeries,
										fontTitle,
										itemTextX,
										itemTextTop - lBoxMaxLegendItemHeight / 2 + titleTextHeight / 2,
										surSeries.m_bVisible, surSeries.m_bShowInLegendBox, surSeries.m_dContourLineWidth,
										surSeries.m_toneColor, surSeries.m_fillStyle,
										surSeries.m_title, surSeries.m_palette,
										numberFormat, surSeries.ScaleAxis.m_units.m_strTitleText, 4,
										piSurfaceAxisValueTextDecimalsMin,
										ref piSurfaceScaleSizeInterval, ref piSurfaceScalePosFirst, ref piSurfaceScalePosSecond,
										itemNameList, blinkingTexts, lb3d);
								}
							}

							if (bDrawSeriesElements)
								seriesCounter++;
							itemCounter++;
						}
					}
					// All collected header and title texts for the grid are drawn here in one
					// batch.
					m_rd.DrawBlinkingText(blinkingTexts);

				}
				else
				{
					// Cells are filled column by column, top to bottom, matching the height-based
					// layout.
					for (int spanX = 0; spanX < legendBoxColumnSpan; ++spanX)
					{
						for (int spanY = 0; spanY < legendBoxRowSpan; ++spanY)
						{
							if (itemCounter >= itemNameList.Count || seriesCounter >= seriesArr.Count) break;

							bool bDrawSeriesElements;
							if (itemNameList[itemCounter].m_strName != null &&
								 itemNameList[itemCounter].m_strName.Length > 0 &&
								 itemNameList[itemCounter].m_strName[0] == '_')
							// Category draw
							{
								bDrawSeriesElements = false;
								string categoryName = itemNameList[itemCounter].m_strName.Substring(1,
									itemNameList[itemCounter].m_strName.Length - 1);

								blinkingTexts.Add(new BlinkingText(lb3d, null, categoryName,
									new PointFloat(
										boxBorderWidthLocal + spanX * maxItemsWidth + x,
										boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight + y),
									fontCategory, lb3d.m_colorCategory, Alignment.Far, Alignment.Far, 0,
									ref itemNameList[itemCounter].m_rectMouseArea));
							}
							else
							// Series draw
							{
								bDrawSeriesElements = true;

								Color itemColor = lb3d.m_colorSeriesTitle;
								// In this branch only point/line and bar titles take their own
								// color, so surface titles keep m_colorSeriesTitle.
								if (lb3d.m_bUseSeriesTitlesColors)
								{
									Series3D.PointLineSeries3D pointLine = seriesArr[seriesCounter] as Series3D.PointLineSeries3D;
									Series3D.BarSeries3D bar = seriesArr[seriesCounter] as Series3D.BarSeries3D;
									if (pointLine != null)
										itemColor = pointLine.m_title.m_color;
									else if (bar != null)
										itemColor = bar.m_title.m_color;
								}

								// The row top here has no extra 4-pixel margin; the 7 added below
								// for point/line and bar gives the same final offset as the other
								// branch.
								int itemTop = 
									y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight;
								int itemTextTop =
									y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight
									+ lBoxMaxLegendItemHeight / 2 - titleTextHeight / 2;
								itemTextX = x + boxBorderWidthLocal + spanX * maxItemsWidth;
								int itemLeft = itemTextX;
								int iconLeft = itemTextX;
								if (lb3d.m_bShowCheckboxes)
								{
									itemTextX += 19;
									if (lb3d.m_bShowIcons)
									{
										iconLeft += 19;
									}
								}
								if (lb3d.m_bShowIcons)
								{
									itemTextX += 20;
								}
								if (seriesArr[seriesCounter] is Series3D.PointLineSeries3D ||
									seriesArr[seriesCounter] is Series3D.BarSeries3D
									)
								{
									itemTop += 7;
									DrawSeriesTitleColor_PointLine_Bar_Series(lb3d, seriesArr[seriesCounter],
										itemNameList[itemCounter].m_strName, itemColor, fontTitle,
										itemLeft, itemTop, JK, iconLeft,
										y + boxBorderWidthLocal + spanY * lBoxMaxLegendItemHeight
										+ lBoxMaxLegendItemHeight / 2,
										16, 16, itemTextX, itemTextTop,
										lb3d.m_bShowCheckboxes, ref blinkingTexts);
								}
								// * Tone draw
								else if (seriesArr[seriesCounter].ScaleAxis != null)
								{
									Series3D.SurfaceSeries3DBase surSeries = seriesArr[seriesCounter] as Series3D.SurfaceSeries3DBase;
									// The vertical scale variant also receives the minimum surface
									// width and the axis reversal flag, in place of a number
									// format.
									DrawSurfaceSeries3DToneLegendBoxValueVertical(
										x + spanX * maxItemsWidth,
										y + spanY * lBoxMaxLegendItemHeight,
										surSeries,
										fontTitle,
										piSurfaceMinWidth,
										surSeries.ScaleAxis.m_bReversed,
										itemLeft,
										itemTop,
										surSeries.m_bVisible,
										surSeries.m_bShowInLegendBox,
										surSeries.m_dContourLineWidth,
										surSeries.m_toneColor,
										surSeries.m_fillStyle,
										surSeries.m_title,
										surSeries.m_palette,
										surSeries.ScaleAxis.m_units.m_strTitleText,
										4,
										piSurfaceAxisValueTextDecimalsMin,
										ref piSurfaceScaleSizeInterval, ref piSurfaceScalePosFirst, ref piSurfaceScalePosSecond,
										itemNameList, blinkingTexts,
										lb3d);
								}
							}
							if (bDrawSeriesElements)
								seriesCounter++;
							itemCounter++;
						}
					}

					// Texts are flushed once after the column-major pass, as in the other branch.
					m_rd.DrawBlinkingText(blinkingTexts);
				}
				#endregion
			}

			// enable 3D shading
			if (m_view3D.m_bUseFlatShading)
				m_rd.m_device.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Flat);

			// Clearing the clip and switching back to 3D must follow all legend drawing, including
			// the batched texts above.
			m_rd.SetUIClipRectangle(Rectangle.Empty);
			m_rd.SwitchTo2D(true);
		}
	}
}
