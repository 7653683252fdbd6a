/*
 * Draws the legend box of a 3D chart view and measures its items. DrawLegendBoxes3D builds two
 * parallel lists, one of legend entries (series titles plus optional category headers) and one of
 * the series themselves. It then walks a grid of cells, column by column or row by row depending
 * on the layout. Point-line and bar entries go to DrawLegendBox3DSeriesItem, which draws icons and
 * checkboxes at once but only queues text; surface entries go to separate scale helpers. Queued
 * text is drawn in one clipped batch at the end, while MeasureLegendBox3DItem and
 * MeasurePaletteLabels grow caller-owned size values.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region Legend Boxes

		/// <summary>
		/// Renders legend boxes.
		/// </summary>
		void DrawLegendBoxes3D(fxplr legendData)
		{
			// Context must exist..
			if (m_rd == null) return;

			// Render legend boxes only if they exist and are visible.
			if ((m_view3D.m_legendBox3D == null || m_view3D.m_legendBox3D.m_bVisible == false)) return;
			// Anti-aliasing is switched off for all legend drawing and set to true at the end of
			// the method, not restored to an earlier value; the early returns above come before
			// this, so they leave the renderer state untouched.
			m_rd.EnableAntiAlias(false);
			if (m_view3D.m_bUseFlatShading)
			{
				// With flat shading in use, the shade mode is switched to Gouraud while the legend
				// is drawn and set back to Flat at the end of the method.
				m_rd.SetRenderState<Arction.RenderingDefinitions.ShadeMode>(RenderState.ShadeMode, ExtensionsClass.qiqxm(ShadeMode.Gouraud));
			}

			// Only the count of this list is used: bSurface is true when at least one surface
			// series exists, and it feeds the position math of the column-first layout.
			var  list3DSeries_tmp = m_view3D.GetAll3DSurfaceSeries();
			var list3DSeries = m_view3D.GetAll3DSeries();
			var legendBox3D = m_view3D.m_legendBox3D;

            // update position & visibility, and get series collections
            if (legendBox3D != null)
            {
                legendBox3D.yvwgk(m_view3D);
            }

            bool bSurface = list3DSeries_tmp.Count > 0;

           // With no 3D series nothing is laid out, but the shade mode, clip and anti-aliasing are
           // still reset below.
           if(list3DSeries.Count > 0 )
           {
                // Also prepare some drawing values for legend box itself.
                dmwkw(legendBox3D, legendData.esaow, legendData.esaox, legendData.esaoy, legendData.esaoz, legendData.esapa, false);

                // INDEXES ARE DIFFERENT! In order to mix all series types, 
                int iSeriesIndex = 0;
                // Entries to lay out: series titles plus, in series-type categorization, header
                // entries whose last constructor flag is true. Headers have no matching series
                // object, so this list can be longer than SeriesToDrawLegendObjects.
                var SeriesToDrawLegend = new List<fxplb>();
                // Holds only real series, in the same order as their title entries; iSeriesIndex
                // walks this list while iSeries walks the entry list.
                var SeriesToDrawLegendObjects = new List<Arction.Wpf.Charting.Series3D.SeriesBase3D>();
                var labelBatches = new List<Tuple<fxplb, object>>();

                // In series-type mode entries are grouped by kind in a fixed order: point-line,
                // bar, waterfall, surface grid, surface mesh, each group optionally preceded by a
                // header switched by a legendData flag. Example: two point-line series and one bar
                // series with both headers on give five entries: header, line, line, header, bar,
                // but only three objects.
                if (legendBox3D.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                {
                    if (legendData.esaqs == true)
                    {
                        // Header text comes from the legend box and no object is added, which is
                        // why the two lists differ in length.
                        SeriesToDrawLegend.Add(new fxplb(legendBox3D.cjkuy, RectangleRD.Empty, true));
                    }
                    if (m_view3D.m_listPointLineSeries3D != null)
                    {
                        var loopList_pointlineseries3d = m_view3D.m_listPointLineSeries3D;
                        foreach(Arction.Wpf.Charting.Series3D.PointLineSeries3D series in loopList_pointlineseries3d ?? Enumerable.Empty<Arction.Wpf.Charting.Series3D.PointLineSeries3D>())
                        {
                            // Series with m_bShowInLegendBox off get neither an entry nor an
                            // object, so both lists stay aligned.
                            if (series.m_bShowInLegendBox)
                            {
                                SeriesToDrawLegend.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false));
                                SeriesToDrawLegendObjects.Add(series);
                                labelBatches.Add(new Tuple<fxplb, object>(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false), series));
                            }
                        }
                    }
                    if (legendData.esaqh == true)
                    {
                        SeriesToDrawLegend.Add(new fxplb(legendBox3D.cjkux, RectangleRD.Empty, true));
                    }
                    if (m_view3D.m_listBarSeries3D != null)
                    {
                        var loopList_barseries3d = m_view3D.m_listBarSeries3D;
                        foreach (Arction.Wpf.Charting.Series3D.BarSeries3D series in loopList_barseries3d ?? Enumerable.Empty<Arction.Wpf.Charting.Series3D.BarSeries3D>())
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                SeriesToDrawLegend.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false));
                                SeriesToDrawLegendObjects.Add(series);
                            }
                        }
                    }
                    if (legendData.esaqt == true)
                    {
                        SeriesToDrawLegend.Add(new fxplb(legendBox3D.cjkuw, RectangleRD.Empty, true));
                    }
                    // The waterfall, surface grid and surface mesh lists are iterated without a
                    // null check, so they must exist whenever series-type categorization is used.
                    foreach (Arction.Wpf.Charting.Series3D.WaterfallSeries3D series in m_view3D.m_listWaterfallSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            SeriesToDrawLegend.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false));
                            SeriesToDrawLegendObjects.Add(series);
                        }
                    }
                    if (legendData.esaqu == true)
                    {
                        SeriesToDrawLegend.Add(new fxplb(legendBox3D.cjkuz, RectangleRD.Empty, true));
                    }
                    foreach (Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D series in m_view3D.m_listSurfaceGridSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            SeriesToDrawLegend.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false));
                            SeriesToDrawLegendObjects.Add(series);
                        }
                    }
                    if (legendData.esaqv == true)
                    {
                        SeriesToDrawLegend.Add(new fxplb(legendBox3D.cjkva, RectangleRD.Empty, true));
                    }
                    foreach (Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D series in m_view3D.m_listSurfaceMeshSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            SeriesToDrawLegend.Add(new fxplb(series.m_title.m_strTitleText, RectangleRD.Empty, false));
                            SeriesToDrawLegendObjects.Add(series);
                        }
                    }
                }
				else
				{
					// Other categorizations keep the order of GetAll3DSeries and add no headers,
					// so both lists have equal length and the two indexes move together.
					foreach (var series in list3DSeries)
					{
						Arction.Wpf.Charting.Titles.SeriesTitle3DBase seriestitle = null;

						// Get title and surface. All must exist.
						if (series is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
						{
							seriestitle = (series as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase).m_title;
						}
						// Get title and bars. All must exist.
						else if (series is Arction.Wpf.Charting.Series3D.BarSeries3D)
						{
							seriestitle = (series as Arction.Wpf.Charting.Series3D.BarSeries3D).m_title;
						}
						else if (series is Arction.Wpf.Charting.Series3D.PointLineSeries3D)
						{
							seriestitle = (series as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_title;
						}

						// Series title must be visible.
						if (series.m_bShowInLegendBox)
						{
							// The label is the title found by whichever of the three type checks
							// matched.
							SeriesToDrawLegend.Add(new fxplb(seriestitle.m_strTitleText, RectangleRD.Empty, false));
							SeriesToDrawLegendObjects.Add(series);
						}
					}
				}

                // Keep loop indexes.
                var batchTextForDrawList = new List<BatchTextDrawItem>();
                // iSeries indexes SeriesToDrawLegend and advances for every cell used;
                // iSeriesIndex advances only when bItemExists is true.
                int iSeries = 0;
                // Vertical and HorizontalRowSpan fill the grid column by column: with 3 rows,
                // entries 0 to 2 fill column 0 and entry 3 starts column 1. Other layouts use the
                // row-first loop in the else branch.
                if (legendBox3D.m_layout == LegendBoxLayout.Vertical || legendBox3D.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Loop columns
                    int iStartX = legendBox3D.m_horizontalScrollBar != null ? (int)legendBox3D.m_horizontalScrollBar.Value : 0;
                    // These offsets are passed to every position helper in the loop; without
                    // scroll bars the defaults 0 and -2 are used.
                    int iStartY = legendBox3D.m_verticalScrollBar != null ? (int)legendBox3D.m_verticalScrollBar.Value : -2;  // Start drawing always from first row.

                    // esapb bounds the columns and esapd the rows; the breaks below leave only the
                    // inner loop, so once entries run out each remaining column exits at its first
                    // row.
                    for (int iCol = 0; iCol < legendData.esapb; iCol++)
                    {
                        // Single column.
                        for (int iRow = 0; iRow < legendData.esapd; iRow++)
                        {
                            // no more series to draw.
                            if (iSeries >= SeriesToDrawLegend.Count) break;
                            // Also stops when every series object has been placed, so header
                            // entries after the last series are not drawn.
                            if (iSeriesIndex >= SeriesToDrawLegendObjects.Count) break;
                            bool bItemExists;
                            // A header is drawn by dmwkj, which sets bItemExists and so decides
                            // whether iSeriesIndex advances for this cell.
                            if (SeriesToDrawLegend[iSeries].pfvgb)
                            {
                                // Category header.
                                dmwkj(legendBox3D, legendData.esaow, legendData.esaox, iRow, iCol, legendData.esape, legendData.esapc, iStartX, iStartY, legendData.esapa, legendData.esapr, legendBox3D.cjkpn, SeriesToDrawLegend, iSeries, out bItemExists, batchTextForDrawList);
                            }
                            else
                            {
                                // A series entry always matches the object at iSeriesIndex, so the
                                // object index must move on after it.
                                bItemExists = true;

                                // Normal, a series.
                                object seriesObject = SeriesToDrawLegendObjects[iSeriesIndex];
                                // Default icon and text color; when series title colors are
                                // enabled, the value from yvwgn of the series replaces it.
                                ColorRD iconColor = legendBox3D.cjknk;
                                if (legendBox3D.m_bUseSeriesTitlesColors == true && seriesObject is Arction.Wpf.Charting.Series3D.SeriesBase3D)
                                {
                                    iconColor = (seriesObject as Arction.Wpf.Charting.Series3D.SeriesBase3D).yvwgn();
                                }

                                // Calculate draw positions of text, checkbox, icon and scale.
                                dmwjw(legendBox3D, legendData.esaow, legendData.esaox, legendData.esapa, iStartX, iStartY, iCol, iRow, legendData.esapc, legendData.esape, legendData.esapf, legendData.esaqw, bSurface,
                                    out int iTextX, out int iTextY,
                                    out int iCheckBoxX, out int iCheckBoxY,
                                    out int iIconX, out int iIconY,
                                    out int iScaleX, out int iScaleY,
                                    ref legendData.esapv);

                                // Draw point line series Point/Line pair
                                if (SeriesToDrawLegendObjects[iSeriesIndex] is Arction.Wpf.Charting.Series3D.PointLineSeries3D
                                     ||
                                     SeriesToDrawLegendObjects[iSeriesIndex] is Arction.Wpf.Charting.Series3D.BarSeries3D)
                                {
                                    // Draw text and possible icon and checkbox button.
                                    DrawLegendBox3DSeriesItem(legendBox3D, SeriesToDrawLegendObjects[iSeriesIndex], SeriesToDrawLegend[iSeries].pfvfz, iconColor, legendData.esaps,
                                        iCheckBoxX, iCheckBoxY, legendBox3D.cjkoe, iIconX, iIconY, legendData.esapy, legendData.esapz, iTextX, iTextY,
                                        legendBox3D.m_bShowCheckboxes, ref batchTextForDrawList);
                                }
                                // Draw surface series: Surface and possible Contour shading.                                      
                                else if (SeriesToDrawLegendObjects[iSeriesIndex].cjkwc != null)
                                {
                                    // The series is cast to SurfaceSeries3DBase and its fill
                                    // style, palette, contour width, title and units text are
                                    // handed to dmwjz, which also receives the text batch list and
                                    // the legendData values passed by ref.
                                    Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries = SeriesToDrawLegendObjects[iSeriesIndex] as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;

                                    // Surface series mesh and possible countour shading.
                                    dmwjz(iScaleX, iScaleY, iCheckBoxX, iCheckBoxY, surfaceSeries, legendData.esaps,
                                        surfaceSeries.m_bVisible,
                                        surfaceSeries.m_bShowInLegendBox,
                                        surfaceSeries.m_dContourLineWidth,
                                        surfaceSeries.cjlfj,
                                        surfaceSeries.m_fillStyle,
                                        surfaceSeries.m_title,
                                        surfaceSeries.m_palette,
                                        surfaceSeries.cjkwc.m_units == null ? null : surfaceSeries.cjkwc.m_units.m_strTitleText, // units
                                        4,                                // distance
                                        legendData.esapg,
                                        ref legendData.esapv,
                                        ref legendData.esapw,
                                        ref legendData.esapx,
                                        SeriesToDrawLegend,
                                        batchTextForDrawList,
                                        legendBox3D);
                                }
                            }
                            // Advance series collection index.
                            if (bItemExists == true) iSeriesIndex++;
                            // Advance series list index.
                            iSeries++;
                        }
                    }
                    // Text queued during the grid walk is drawn here in one call, after every icon
                    // and checkbox, so it lands on top of them; dmwzd supplies the rectangle used
                    // as the clip, and an empty or negative size skips the text.
                    var rectLegendBox = dmwzd(legendBox3D, false);

                    // Text is not drawn over legend area if series are too big.
                    if (rectLegendBox.Height > 0 && rectLegendBox.Width > 0)
                    {
                        // The earlier clip is put back after the batch so later drawing is not
                        // confined to the legend rectangle.
                        var previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(rectLegendBox);
                        m_rd.DrawRotatedStringBatch(batchTextForDrawList, false);
                        m_rd.SetClipRect(previousClip);
                    }

                }
                else
                {
                    // Loop columns
                    int iStartX = legendBox3D.m_horizontalScrollBar != null ? (int)legendBox3D.m_horizontalScrollBar.Value : 0;
                    int iStartY = legendBox3D.m_verticalScrollBar != null ? (int)legendBox3D.m_verticalScrollBar.Value : -2;  // Start drawing always from the first row.

                    // Order reversed.
                    for (int iRow = 0; iRow < legendData.esapd; iRow++)
                    {
                        // Row-first order: with 3 columns, entries 0 to 2 fill row 0 and entry 3
                        // starts row 1.
                        for (int iCol = 0; iCol < legendData.esapb; iCol++)
                        {
                            // No more series to draw.
                            if (iSeries >= SeriesToDrawLegend.Count) break;
                            if (iSeriesIndex >= SeriesToDrawLegendObjects.Count) break;
                            bool bItemExists;
                            if (SeriesToDrawLegend[iSeries].pfvgb)
                            {
                                // Category header.
                                dmwkj(legendBox3D, legendData.esaow, legendData.esaox, iRow, iCol, legendData.esape, legendData.esapc, iStartX, iStartY, legendData.esapa, legendData.esapr, legendBox3D.cjkpn, SeriesToDrawLegend, iSeries, out bItemExists, batchTextForDrawList);
                            }
                            else
                            {
                                bItemExists = true;
                                
                                // Normal series.
                                ColorRD iconColor = legendBox3D.cjknk;

                                // In this layout title colors are taken only from point-line and
                                // bar titles via m_title.cjkkl; surface series keep the default
                                // color cjknk.
                                if (legendBox3D.m_bUseSeriesTitlesColors == true)
                                {
                                    var pointLineSeries = SeriesToDrawLegendObjects[iSeriesIndex] as Arction.Wpf.Charting.Series3D.PointLineSeries3D;
                                    var barSeries = SeriesToDrawLegendObjects[iSeriesIndex] as Arction.Wpf.Charting.Series3D.BarSeries3D;

                                    if (pointLineSeries != null)
                                        iconColor = pointLineSeries.m_title.cjkkl;
                                    else if (barSeries != null)
                                        iconColor = barSeries.m_title.cjkkl;
                                }

                                // Calculate draw positions of text, checkbox, icon and scale.
                                dmwjx(legendBox3D, legendData.esaow, legendData.esaox, legendData.esapa, iStartX, iStartY, iCol, iRow, legendData.esapc, legendData.esape, legendData.esapf, legendData.esaqw, legendData.esaqq,
                                    out int iTextX, out int iTextY,
                                    out int iCheckBoxX, out int iCheckBoxY,
                                    out int iIconX, out int iIconY,
                                    out int iScaleX, out int iScaleY,
                                    ref legendData.esapv);

                                // Draw point line series Point/Line pair
                                if (SeriesToDrawLegendObjects[iSeriesIndex] is Arction.Wpf.Charting.Series3D.PointLineSeries3D
                                     ||
                                     SeriesToDrawLegendObjects[iSeriesIndex] is Arction.Wpf.Charting.Series3D.BarSeries3D)
                                {
                                    // Draw text and possible icon and checkbox button.
                                    DrawLegendBox3DSeriesItem(legendBox3D, SeriesToDrawLegendObjects[iSeriesIndex], SeriesToDrawLegend[iSeries].pfvfz, iconColor, legendData.esaps,
                                        iCheckBoxX, iCheckBoxY, legendBox3D.cjkoe, iIconX, iIconY, legendData.esapy, legendData.esapz, iTextX, iTextY,
                                        legendBox3D.m_bShowCheckboxes, ref batchTextForDrawList);
                                }
                                // Draw surface series: Surface and possible Contour shading.
                                else if(SeriesToDrawLegendObjects[iSeriesIndex].cjkwc != null)
                                {
                                    // Surface series mesh and possible countour shading.
                                    var surfaceSeries = SeriesToDrawLegendObjects[iSeriesIndex] as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;

                                    // Unlike the column-first branch, dmwjy also gets
                                    // legendData.esapi and the m_bReversed flag of cjkwc, and the
                                    // position helper above received legendData.esaqq instead of
                                    // bSurface.
                                    dmwjy(iScaleX, iScaleY, surfaceSeries, legendData.esaps, legendData.esapi,
                                        surfaceSeries.cjkwc.m_bReversed,
                                        iCheckBoxX, iCheckBoxY,
                                        surfaceSeries.m_bVisible,
                                        surfaceSeries.m_bShowInLegendBox,
                                        surfaceSeries.m_dContourLineWidth,
                                        surfaceSeries.cjlfj,
                                        surfaceSeries.m_fillStyle,
                                        surfaceSeries.m_title,
                                        surfaceSeries.m_palette,
                                        surfaceSeries.cjkwc.m_units == null ? null : surfaceSeries.cjkwc.m_units.m_strTitleText, // units
                                        4,                                // distance
                                        legendData.esapg,
                                        ref legendData.esapv,
                                        ref legendData.esapw,
                                        ref legendData.esapx,
                                        SeriesToDrawLegend,
                                        batchTextForDrawList,
                                        legendBox3D);
                                }
                            }
                            // Advance series collection index.
                            if (bItemExists == true) iSeriesIndex++;

                            // Advance series list index.
                            iSeries++;
                        }
                    }
                    // Same clipped batch draw of the queued text as in the column-first branch.
                    var rectLegendBox = dmwzd(legendBox3D, false);

                    // Text is not drawn over legend area if series are too big.
                    if (rectLegendBox.Height > 0 && rectLegendBox.Width > 0)
                    {
                        var previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(rectLegendBox);
                        m_rd.DrawRotatedStringBatch(batchTextForDrawList, false);
                        m_rd.SetClipRect(previousClip);
                    }
                }

            }

			// Puts back the Flat shade mode that was switched to Gouraud at the start.
			if (m_view3D.m_bUseFlatShading)
			{
				m_rd.SetRenderState<Arction.RenderingDefinitions.ShadeMode>(RenderState.ShadeMode, ExtensionsClass.qiqxm(ShadeMode.Flat));
			}
			// The clip is cleared to Empty rather than restored to whatever was set before this
			// method ran.
			m_rd.SetClipRect(RectangleRD.Empty);

			m_rd.EnableAntiAlias(true);
		}

		/// <summary>
		/// Sizes of columns and rows in the legend boxes.
		/// </summary>
		internal static void MeasureLegendBox3DItem(Arction.Wpf.Charting.Views.View3D.LegendBox3D legendBox, // Input: 
			LightningChart.mvkdn legendBoxMeasureString,
			bool bSurface,     // Input: Is series with surface involved. Affects drawing item height.
			ref float fTextSize,     // Input/Output: Text size used. Calculated here being used later.
			ref int iRowHeight,      // Input/Output: Calculated row height.
			ref int iColumnWidth,    // Input/Output: Calculated column width.
			ref int iColumnHeight,   // Input/Output: Calculated column height.
			ref int iPaletteMidTextWidth,    // Input/Output: Width of the middle palette value text.
			ref int iColorRangeStrMaxWidth,  // Input/Output: Width of the upper palette value text.
			ref int iPaletteTextMaxWidth,    // Input/Output: Maximum width of palette value texts.
			ref int iExtraHeight,    // Input/Output: Extra height needed for item (possibly contour line value text string).
			Arction.Wpf.Charting.Series3D.SeriesBase3D _series,  // Input:      Contains possible surface scales etc.
			ref RectangleRD titleRect)           // Input/Output: Skewed enlargement rectangle for text strings around rotating scales.
		{
			// Starts as 4 pixels of padding; for items without a scale the checkbox and icon
			// sizes, each with 4 more, and the column width are added to it.
			int iWidthForColorRange = 4;
			// True for Vertical and HorizontalRowSpan, the same layouts the drawing code walks
			// column by column; it picks which scale dimension is added below.
			bool bHorizontalLegend = legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
			Arction.Wpf.Charting.Titles.SeriesTitle3DBase seriesTitle = null;
			bool bPalettedSurface = true;    // Default to true (must be always from palette, interval mode is eliminated).
			Arction.Wpf.Charting.Views.LegendBoxSurfaces surfaceScale = null;
			ValueRangePalette surfPalette = null;
			string strFormat = "";
			// Only point-line, bar and surface series give a title; for any other series
			// seriesTitle stays null and the column sizes are not grown from titleRect.
			if (_series is Arction.Wpf.Charting.Series3D.PointLineSeries3D)
			{
				seriesTitle = (_series as Arction.Wpf.Charting.Series3D.PointLineSeries3D).m_title;
			}
			// Get title and bars. All must exist.
			else if (_series is Arction.Wpf.Charting.Series3D.BarSeries3D)
			{
				seriesTitle = (_series as Arction.Wpf.Charting.Series3D.BarSeries3D).m_title;
			}
			else if (_series is Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase)
			{
				Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surface = _series as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;
				seriesTitle = surface.m_title;
				// surfaceScale is set only while the legend's surface scale is visible, so every
				// later surfaceScale != null test implies a visible scale.
				if (legendBox.m_legendBoxSurfaceScale.m_bVisible) surfaceScale = legendBox.m_legendBoxSurfaceScale;
				surfPalette = surface.m_palette;

				// The result of fxpmp.tltgx decides below whether the contour value text height is
				// added to the row height.
				bPalettedSurface = fxpmp.tltgx(surfPalette);
			}
			////////////////
			//////////////// Update column and row widths. 
			////////////////
			{
				// Column width and height only grow, so across many items they end as the largest
				// title size seen.
				if (seriesTitle != null)
				{
					if (surfaceScale != null)
					{
						if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							if (iColumnWidth < titleRect.Width) iColumnWidth = (int)titleRect.Width;
							if (iColumnHeight < titleRect.Height) iColumnHeight = (int)titleRect.Height;
						}
						else
						{
							// With the scale title not on top, its text runs sideways, so the
							// title rectangle's height counts toward the column width and its
							// width toward the column height.
							if (iColumnWidth < titleRect.Height) iColumnWidth = (int)titleRect.Height;
							if (iColumnHeight < titleRect.Width) iColumnHeight = (int)titleRect.Width;
						}
					}
					else
					{
						if (iColumnWidth < titleRect.Width) iColumnWidth = (int)titleRect.Width;
						if (iColumnHeight < titleRect.Height) iColumnHeight = (int)titleRect.Height;
					}
				}
			}

			////////////////
			//////////////// Measure palette value texts
			////////////////
			MeasurePaletteLabels(surfPalette, _series, legendBoxMeasureString, legendBox.cjkoh, ref iPaletteMidTextWidth, ref iColorRangeStrMaxWidth, ref iPaletteTextMaxWidth, ref iExtraHeight);

			////////////////
			//////////////// Update columns and rows sizes.
			////////////////
			{
				// With a visible surface scale, fxpmp.tltgv does the measuring and may change
				// fTextSize and titleRect through ref; otherwise the needed width is summed here.
				if (bHorizontalLegend)
				{
					if (surfaceScale != null)
					{
						fxpmp.tltgv(legendBox, surfaceScale, bSurface, 4, legendBoxMeasureString, ref fTextSize, _series, surfPalette, strFormat, ref titleRect);
					}
					else
					{
						if (legendBox.m_bShowCheckboxes)
						{
							// Example: checkbox side 12, icon size 16 and column width 60 give 4 +
							// 16 + 20 + 60 = 100, and fTextSize is raised to 100 if it was
							// smaller.
							iWidthForColorRange = iWidthForColorRange + legendBox.cjkoe + 4;
						}

						if (legendBox.m_bShowIcons)
						{
							iWidthForColorRange = iWidthForColorRange + legendBox.cjknp + 4;
						}

						// PVL & BAR take icon size into consideration as well.
						iWidthForColorRange = iWidthForColorRange + iColumnWidth;
						if (fTextSize < iWidthForColorRange) fTextSize = iWidthForColorRange;

						// For items without a scale the row height is replaced by the title
						// height, not maximized with the earlier value.
						iRowHeight = (int)titleRect.Height;
					}
				}
				else // Horizontal layout.
				{
					if (surfaceScale != null)
					{
						fxpmp.tltgv(legendBox, surfaceScale, bSurface, 4, legendBoxMeasureString, ref fTextSize, _series, surfPalette, strFormat, ref titleRect);
					}
					else
					{
						if (legendBox.m_bShowCheckboxes)
						{
							iWidthForColorRange = iWidthForColorRange + legendBox.cjkoe + 4;
						}

						// Needed width breaks size if bSurface is true!!
						if (legendBox.m_bShowIcons && bSurface == false)
						{
							// In this branch the icon width is left out whenever any surface
							// series exists, even for a point-line or bar item.
							iWidthForColorRange = iWidthForColorRange + legendBox.cjknp + 4;
						}

						// PVL & BAR take icon size into consideration as well.
						iWidthForColorRange = iWidthForColorRange + iColumnWidth;
						if (fTextSize < iWidthForColorRange) fTextSize = iWidthForColorRange;

						iRowHeight = (int)titleRect.Height;
					}
				}
			}

			// Items with a visible surface scale need a taller row: title, scale size and contour
			// value text, each with padding.
			if (surfaceScale != null)
			{
				int textMaxSize = 4; // Give some space around (checkbox / drawing method / legend box border)
				if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
				{
					// Title on top example: column height 14, scale dimension 20 and extra height
					// 12 on a paletted surface give 4 + (14 + 4) + (20 + 4) + 12 = 58.
					textMaxSize = textMaxSize + iColumnHeight + 4;

					if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
					{
						// Column-first layouts add m_iScaleSizeDim2 and the others
						// m_iScaleSizeDim1.
						if (bHorizontalLegend)
						{ textMaxSize = textMaxSize + surfaceScale.m_iScaleSizeDim2 + 4; }
						else
						{ textMaxSize = textMaxSize + surfaceScale.m_iScaleSizeDim1 + 4; }

						// Drawing contour line values
						if (bPalettedSurface)
						{
							textMaxSize = textMaxSize + iExtraHeight;
						}
					}
				}
				else
				{
					// size of Scale - as well as text drawn along scale.
					int dimcol = 0;

					// Side title example: scale dimension 20, title width 50, extra height 12 on a
					// paletted surface give 4 + 12 + 4 + 50 + 4 = 74, the wider of scale and title
					// being the one added.
					if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
					{
						if (bHorizontalLegend)
						{
							dimcol = surfaceScale.m_iScaleSizeDim2;
						}
						else
						{
							dimcol = surfaceScale.m_iScaleSizeDim1;
						}

						// Drawing contour line values
						if (bPalettedSurface)
						{
							textMaxSize = textMaxSize + iExtraHeight + 4;
						}
					}

					// Make textSize bigger if needed.
					if (dimcol < titleRect.Width)
					{ textMaxSize = textMaxSize + (int)titleRect.Width + 4; }
					else
					{ textMaxSize = textMaxSize + dimcol + 4; }
				}

				// Make row height greater if needed.
				if (iRowHeight < textMaxSize) iRowHeight = textMaxSize;

				// Set minimum height to be same as dimension of small item without surfaces.
				int minimumValue = legendBox.cjkoe + 8;
				// The floor is the checkbox side plus 8; with a 12 pixel checkbox no surface row
				// is shorter than 20.
				if (iRowHeight < minimumValue) iRowHeight = minimumValue;
			}
		}

		/// <summary>
		/// Measures palette value labels with the caller's measuring delegate and raises the four
		/// ref values to the largest sizes seen; it never lowers them, so the caller sets their
		/// starting values and repeated calls accumulate maxima. The last parameter collects the
		/// tallest label, which MeasureLegendBox3DItem passes as iExtraHeight.
		/// </summary>
		static void MeasurePaletteLabels(ValueRangePalette surfPalette, object _series, LightningChart.mvkdn legendBoxMeasureString, Arction.RenderingDefinitions.SharedFont m_familyStyling, ref int iMidTextWidth, ref int iColorRangeStrMaxWidth, ref int iTextMaxWidth, ref int iColorRangeStrMaxHeight)
		{
			// Nothing is measured for a null palette or one with no entries in cjkne.
			if (surfPalette != null && surfPalette.cjkne.Count > 0)
			{
				// Given the order, this would be mid string.
				string str = fxpmp.tltgy(_series, surfPalette, -1);
				// The label from index -1 only updates the middle-text width and the height.
				RectangleRD sz = legendBoxMeasureString(str, m_familyStyling);
				if (iMidTextWidth < sz.Width) iMidTextWidth = (int)sz.Width;
				if (iColorRangeStrMaxHeight < sz.Height) iColorRangeStrMaxHeight = (int)sz.Height;

				// For a palette with 5 entries, index 4 sets the upper-end width and indexes 0 to
				// 4 all count toward the overall maximum width and height.
				int numberOfStrings = surfPalette.cjkne.Count;
				// First
				if (0 < numberOfStrings)
				{
					// Upper end
					str = fxpmp.tltgy(_series, surfPalette, numberOfStrings - 1);
					sz = legendBoxMeasureString(str, m_familyStyling);
					if (iColorRangeStrMaxWidth < sz.Width) iColorRangeStrMaxWidth = (int)sz.Width;
					if (iColorRangeStrMaxHeight < sz.Height) iColorRangeStrMaxHeight = (int)sz.Height;

					// Others.
					for (int istr = 0; istr < numberOfStrings; istr++)
					{
						str = fxpmp.tltgy(_series, surfPalette, istr);
						sz = legendBoxMeasureString(str, m_familyStyling);
						if (iTextMaxWidth < sz.Width) iTextMaxWidth = (int)sz.Width;
						if (iColorRangeStrMaxHeight < sz.Height) iColorRangeStrMaxHeight = (int)sz.Height;
					}
				}
			}
		}

		/// <summary>
		/// Routine to calculate fillstyle for surface scale in legendbox.
		/// </summary>
		static Fill CreateSurfaceScaleFill(SurfaceFillStyle style, ValueRangePalette palette, List<PaletteStep> paletteSteps, Arction.RenderingDefinitions.ColorRD toneColor, int stepIndex, bool isHorizontal, bool isZlegendbox)
		{
			// Starts from a Fill built with null; a style matching none of the branches below
			// returns it unchanged.
			Fill fillStyle = new Fill(null);

			// Both paletted styles take colors from paletteSteps; whenever that list is non-empty,
			// stepIndex must lie within it.
			if (style == SurfaceFillStyle.PalettedByY || style == SurfaceFillStyle.PalettedByValue)
			{

				// No custom colors.
				if (paletteSteps == null || paletteSteps.Count < 1)
				{
					// Without steps the scale step is transparent, so nothing shows.
					fillStyle.cjkkl = Arction.RenderingDefinitions.ColorRD.Transparent;
					fillStyle.cjkkp = fillStyle.cjkkl;
					fillStyle.m_enumGradientFillType = GradientFill.Solid;
				}
				// Custom palette ignore intervals.
				else if (palette.m_type == PaletteType.Stepped || paletteSteps.Count < 2 || stepIndex == 0)
				{
					// Stepped palettes, single-step lists and the first step use one solid color;
					// step 0 has no previous color to blend from.
					fillStyle.cjkkl = paletteSteps[stepIndex].cjkkl;
					fillStyle.cjkkp = paletteSteps[stepIndex].cjkkl;
					fillStyle.m_enumGradientFillType = GradientFill.Solid;
				}
				// Smooth custom palette colors (interpolated between user set colors).
				else
				{
					// Smooth palettes blend from the previous step's color to this one: steps
					// blue, green, red with stepIndex 2 give a linear gradient from green to red.
					fillStyle.cjkkl = paletteSteps[stepIndex - 1].cjkkl;
					fillStyle.cjkkp = paletteSteps[stepIndex].cjkkl;
					if (isHorizontal)
					{
						fillStyle.m_dGradientDirection = 0;
					}
					else
					{
						// Vertical scales use 90 degrees, or 270 in the Z legend box, which runs
						// the gradient the other way; horizontal scales use 0.
						fillStyle.m_dGradientDirection = isZlegendbox == true ? 270.0 : 90.0;
					}
					fillStyle.m_enumGradientFillType = GradientFill.Linear;
				}

				fillStyle.m_enumStyle = RectFillStyle.ColorOnly;
			}
			else if (style == SurfaceFillStyle.Toned)
			{
				fillStyle.cjkkl = toneColor;
				fillStyle.cjkkp = toneColor;
				fillStyle.m_enumStyle = RectFillStyle.ColorOnly;
				fillStyle.m_enumGradientFillType = GradientFill.Solid;
			}
			else if (style == SurfaceFillStyle.FromSurfacePoints)
			{
				// from surface points filled from bottom to top
				fillStyle.cjkkl = Arction.RenderingDefinitions.ColorRD.Red;
				fillStyle.cjkkp = Arction.RenderingDefinitions.ColorRD.Violet;
				// A fixed red-to-violet gradient whose angles are swapped compared with the
				// paletted case: 90 for horizontal, 0 for vertical.
				if (isHorizontal)
				{
					fillStyle.m_dGradientDirection = 90;
				}
				else
				{
					fillStyle.m_dGradientDirection = 0;
				}
				fillStyle.m_enumGradientFillType = GradientFill.Linear;
			}
			else if (style == SurfaceFillStyle.Plain)
			{
				// Plain surfaces get no fill at all.
				fillStyle.m_enumStyle = RectFillStyle.None;
			}
			return fillStyle;
		}

		/// <summary>
		/// Draws one point-line or bar legend entry. Icons and the checkbox are drawn at once, each
		/// clipped to the part of its rectangle that dmwzc accepts, while the text only becomes a
		/// BatchTextDrawItem in batchList for the caller to draw later. The final text and checkbox
		/// rectangles are stored in the series' cjktm, or Empty when they fall outside.
		/// </summary>
		private void DrawLegendBox3DSeriesItem(
			LegendBoxBase legendBox,                      // Input:
			object _series,                             // Input:
			string textToDraw,                          // Input: Legend text
			ColorRD m_iconColor,                       // Input: color used to draw the text.
			SharedFont m_familyStyling,                 // Input: Text styling.
			int iCheckBoxX, int iCheckBoxY,             // Input: checkbox X and Y position
			int checkboxSideLength,
			int iconX, int iconY,                       // Input: icon X and Y position
			int iIconWidth, int iIconHeight,             // Input: sizes.
			int m_iTextX, int textY,                         // Input: text x and y
			bool isShowingCheckboxes, // Input:
			ref List<BatchTextDrawItem> batchList)          // Output: During this routine are written all batch items to be drawn later.
		{
			if (legendBox.m_bShowIcons)
			{
				bool valueAxisIsVisible = false;
				// When either scroll bar has a scroll mode other than None, icon draw data is
				// rebuilt on every call, because each cached item is built at a fixed icon
				// position.
				if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.cjkmf != XAxisScrollMode.None) valueAxisIsVisible = true;
				if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.cjkmf != XAxisScrollMode.None) valueAxisIsVisible = true;

				// Fixed size icons.
				if (_series is Arction.Wpf.Charting.Series3D.SeriesBase3D)
				{
					Arction.Wpf.Charting.Series3D.SeriesBase3D seriesBase = _series as Arction.Wpf.Charting.Series3D.SeriesBase3D;
					if (_series is Arction.Wpf.Charting.Series3D.BarSeries3D)
					{
						// The bar icon is cached in cjktn and rebuilt when missing, when the
						// legend box flag cjklq is set, or when scrolling is possible; the old
						// draw data is disposed first.
						if ((seriesBase.cjktn == null || legendBox.cjklq == true) || valueAxisIsVisible)
						{
							DrawData.Dispose(seriesBase.cjktn);
							seriesBase.cjktn = m_rd.Make3DBarShape2DDrawData(new PointFloat(iconX + iIconWidth / 2f, iconY), new SizeFloat(iIconWidth, iIconHeight), (_series as Arction.Wpf.Charting.Series3D.BarSeries3D).m_shape, seriesBase.m_material.cjkti.m_diffuseColor);
						}
						// The clip box starts half the icon width above iconY, so when width
						// equals height the icon sits centered on iconY.
						RectangleRD clipRectBarIcon = new RectangleRD(iconX, iconY - iIconWidth / 2, iIconWidth, iIconHeight);
						// dmwzc may adjust the rectangle through ref; when it returns false the
						// icon is skipped.
						if (dmwzc(legendBox, ref clipRectBarIcon, false))
						{
							RectangleRD previousClip = m_rd.GetClipRect();
							m_rd.SetClipRect(clipRectBarIcon);
							m_rd.DrawWithDrawData(seriesBase.cjktn);
							m_rd.SetClipRect(previousClip);
						}
					}
					else if (_series is Arction.Wpf.Charting.Series3D.PointLineSeries3D)
					{
						Arction.Wpf.Charting.Series3D.PointLineSeries3D pl = _series as Arction.Wpf.Charting.Series3D.PointLineSeries3D;
						// Point markers and the line are separate cached items, cjlii and cjlch,
						// each built and drawn only when that part of the series is visible.
						if (pl.m_bPointsVisible == true)
						{
							// Update point shape.
							if ((pl.cjlii == null || legendBox.cjklq == true) || valueAxisIsVisible)
							{
								DrawData.Dispose(pl.cjlii);
								pl.cjlii = m_rd.MakeShapeDrawData(new PointFloat(iconX + iIconWidth / 2, iconY), iIconWidth, iIconHeight, pl.m_pointStyle.m_shape, pl.m_material.cjkti.m_diffuseColor);
							}
							RectangleRD clipRectPointIcon = new RectangleRD(iconX, iconY - iIconWidth / 2, iIconWidth, iIconHeight);
							if (dmwzc(legendBox, ref clipRectPointIcon, false))
							{
								RectangleRD previousClip = m_rd.GetClipRect();
								m_rd.SetClipRect(clipRectPointIcon);
								m_rd.DrawWithDrawData(pl.cjlii);
								m_rd.SetClipRect(previousClip);
							}
						}
						if (pl.m_bLineVisible == true)
						{
							if (pl.cjlch == null || legendBox.cjklq == true || valueAxisIsVisible)
							{
								DrawData.DisposeAndNull(ref pl.cjlch);

								// The line spans the full icon width horizontally at iconY and
								// uses the series' line width, pattern and anti-aliasing settings.
								pl.cjlch = m_rd.MakeLegendIconLineDrawData(iIconWidth, new Arction.RenderingDefinitions.PointFloat[] { new PointFloat(iconX, iconY), new PointFloat(iconX + iIconWidth, iconY) }, false, (float)pl.m_lineStyle.m_dWidth, pl.m_lineStyle.m_enumPattern, pl.m_lineStyle.m_enumAntiAliasing, pl.m_lineStyle.cjkkv, LineJointMitering.Rectangular, true, false);
							}
							RectangleRD clipRectLineIcon = new RectangleRD(iconX, iconY - iIconWidth / 2, iIconWidth, iIconHeight);
							if (dmwzc(legendBox, ref clipRectLineIcon, false))
							{
								RectangleRD previousClip = m_rd.GetClipRect();
								m_rd.SetClipRect(clipRectLineIcon);
								m_rd.DrawWithDrawData(pl.cjlch);
								m_rd.SetClipRect(previousClip);
							}
						}
					}
				}
			}

			// Calculate text area cover.
			Arction.Wpf.Charting.Series3D.SeriesBase3D series = _series as Arction.Wpf.Charting.Series3D.SeriesBase3D;
			// cjktm.vufjt caches the text size; it is measured only while empty, then moved to the
			// current text position.
			if (series.cjktm.vufjt == RectangleRD.Empty)
			{
				series.cjktm.vufjt = wtejf.Invoke(textToDraw, m_familyStyling);
			}
			series.cjktm.vufjt = new RectangleRD(m_iTextX, textY, series.cjktm.vufjt.Width, series.cjktm.vufjt.Height);

			// Selected series legend box text. Highlight series text.
			RectangleRD sfm = RectangleRD.Empty;
			// The && binds before the ||: hovered with hover highlighting on, or highlighted by
			// any means, switches the text color to cjknh.
			if (series.cjkkx == UserInteractiveObject.InteractionState.IdleOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || series.IsHighlighted())
			{
				m_iconColor = legendBox.cjknh;
			}

			RectangleRD tdim = wtejf.Invoke(textToDraw, m_familyStyling);
			RectangleRD txtClip = new RectangleRD(m_iTextX, textY, tdim.Width, tdim.Height);
			// When dmwzc accepts the text rectangle but narrows it below the text width, dmwza
			// shortens the string to fit; otherwise the full string is queued.
			if (dmwzc(legendBox, ref txtClip, false))
			{
				if (txtClip.Width < tdim.Width)
				{
					// Cut text.
					dmwza(ref textToDraw, m_familyStyling, wtejf, ref txtClip, m_iTextX);
				}
 
				// Batch item for the text.
				batchList.Add(new BatchTextDrawItem(legendBox, null, textToDraw, new PointFloat(m_iTextX, textY), m_familyStyling, m_iconColor, Alignment.Center, Alignment.Center, 0, ref sfm));
				// The stored text rectangle is the clipped one truncated to integers; text fully
				// outside the legend area gets Empty instead.
				series.cjktm.vufjt = new RectangleRD((int)txtClip.X, (int)txtClip.Y, (int)txtClip.Width, (int)txtClip.Height);
			}
			else
			{
				series.cjktm.vufjt = RectangleRD.Empty;
            }

			// Small checkbox.
			if (isShowingCheckboxes)
			{
				// bIsVis stays false for an object that is not a SeriesBase3D, so its checkbox
				// draws unchecked.
				bool bIsVis = false;
				Arction.Wpf.Charting.Series3D.SeriesBase3D checkboxSeries = _series as Arction.Wpf.Charting.Series3D.SeriesBase3D;
				RectangleRD clipRectCheckbox = new RectangleRD(iCheckBoxX, iCheckBoxY, checkboxSideLength, checkboxSideLength);

				if (dmwzc(legendBox, ref clipRectCheckbox, false))
				{
					if (checkboxSeries != null)
					{
						bIsVis = checkboxSeries.m_bVisible;
						// The visible checkbox area is stored in cjktm.vufjs; when dmwzc rejects
						// the box it is reset to Empty below.
						checkboxSeries.cjktm.vufjs = new RectangleRD((int)clipRectCheckbox.X, (int)clipRectCheckbox.Y, (int)clipRectCheckbox.Width, (int)clipRectCheckbox.Height);
					}
					RectangleRD previousClip = m_rd.GetClipRect();
					m_rd.SetClipRect(clipRectCheckbox);
					// The checkbox shows the series' m_bVisible state, and its colors come from
					// the view's own 3D legend box rather than the legendBox argument.
					m_rd.DrawCheckBox(iCheckBoxX, iCheckBoxY, checkboxSideLength, legendBox.cjkno, bIsVis, m_view3D.m_legendBox3D.cjkni, m_view3D.m_legendBox3D.cjknj);
					m_rd.SetClipRect(previousClip);
					return;
				}
				else
				{
					if (checkboxSeries != null)
					{
                        bIsVis = checkboxSeries.m_bVisible;
                        checkboxSeries.cjktm.vufjs = RectangleRD.Empty;
					}
				}
			}
		}
		#endregion
	}
}
