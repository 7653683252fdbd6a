/*
 * Renders the polar chart's legend box and the round-view overlays. For the legend, it builds two
 * parallel lists according to the categorization mode: display entries (category headers and item
 * titles) and the series or sector objects behind the item entries. It then walks the visible grid
 * row by row for horizontal layouts, or column by column for vertical ones, and adds text to one
 * batch that is drawn clipped to the legend content area. The round-view methods fill the zoom
 * rectangles, fill the circular graph background through a stencil when needed, and build a
 * rotated, shadowed text item for a round axis title.
 */
using RenderableMouseHighlightStyle = Arction.Wpf.Charting.MouseOverHighlight;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using DrawingColor = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting
{
	#region LightningChart class
	public sealed partial class LightningChart : ContentControl,
		System.Windows.IWeakEventListener, IChartNode,
		System.IDisposable
    {
		#region RenderLightningChartUltimatePolar
        /// <summary>
        /// Draws nothing when m_rd is null or the polar legend box is missing or hidden. Entries
        /// beyond the visible row and column counts held in state are not drawn in this call, and
        /// the scroll bar values are handed to the layout helpers.
        /// </summary>
        void RenderLightningChartUltimatePolar(LegendBoxRenderState state)
        {
            if(m_rd == null) {
                return;
            }
            if(m_viewPolar.m_legendBox == null || !m_viewPolar.m_legendBox.m_bVisible) {
                return;
            }
            #region Legend box
            // Anti-aliasing is switched off here and is not switched back on within this method.
            m_rd.EnableAntiAlias(false);
            Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar legendBox = m_viewPolar.m_legendBox as Arction.Wpf.Charting.Views.ViewPolar.LegendBoxPolar;
            // The total width is m_iWidthMax scaled by XU and truncated to an int;
            // AddLegendBoxItem reads it below.
            legendBox.m_iTotalWidth = (int)(legendBox.m_iWidthMax * XU);

			#region NeedsRecalculation
			// Text rectangles are rebuilt when either the cached bounds or the entry rectangles
			// are missing, before the outline and the cells use them.
			if(legendBox.m_rectangleLegendBoxBounds == null ||
				legendBox.m_rectEntry == null) {
					legendBox.NeedsCalculationOfTextRects(m_viewPolar);
			}
			#endregion

            // This value is passed unchanged to the outline, title and cell layout helpers. The
            // outline and mouse selection are drawn even when there are no series or sectors to
            // list.
            int iBreakAt = 5;
            // Check series count and sector count
            List<Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar> listSeries = m_viewPolar.GetAllSeries();

			// Draw legend box
            DrawLegendBoxOutlineAndMouseSelection(legendBox,
				state.RectCheckBoxes, state.RectTexts,
				state.OutlineBounds, state.SelectionBounds,
				iBreakAt, false);

            // If it has series, we may want to draw it.
			// If we do not have series, we may still enter if there's a sector.
            if ( (listSeries.Count > 0) ||
				(m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0)
				)
            {
				// Holds every cell text in display order; header entries are flagged title-only by
				// the third argument being true.
				List<ContentEntry> listEntries = new List<ContentEntry>();
				// Holds one object per non-header entry, in the same order, so the k-th item entry
				// maps to index k here; headers have no object.
				List<object> listItemsInEntries = new List<object>();

				// Example: with both headers enabled, two shown area series A1 and A2, and one
				// shown line series L1, the entries become [area header, A1, A2, line header, L1]
				// and the items become [A1, A2, L1].
				if(legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType) {

					#region Categorize as Series
					// Each category header depends only on its state flag, so it is added even
					// when no series of that category is shown.
					if(state.ShowAreaSeriesTitle) {
						listEntries.Add(new ContentEntry(legendBox.m_strAreaSeriesCategoryText, RectangleF.Empty, true));
					}
					// Only the m_bShowInLegendBox flag filters here, so a series with m_bVisible
					// false is still listed.
					foreach(Arction.Wpf.Charting.SeriesPolar.AreaSeriesPolar areaSeriesPolar in m_viewPolar.m_listAreaSeriesPolar) {
						if(areaSeriesPolar.m_bShowInLegendBox) {
							listEntries.Add(new ContentEntry(areaSeriesPolar.m_title.m_strTitleText, RectangleF.Empty, false));
							listItemsInEntries.Add(areaSeriesPolar);
						}
					}
					if(state.ShowLineSeriesTitle) {
						listEntries.Add(new ContentEntry(legendBox.m_strPolarLineSeriesCategoryText, RectangleF.Empty, true));
					}
					foreach(Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar polarLineSeries in m_viewPolar.m_listPolarLineSeries) {
						if(polarLineSeries.m_bShowInLegendBox) {
							listEntries.Add(new ContentEntry(polarLineSeries.m_title.m_strTitleText, RectangleF.Empty, false));
							listItemsInEntries.Add(polarLineSeries);
						}
					}
					if(state.ShowSectorTitle) {
						listEntries.Add(new ContentEntry(legendBox.m_strSectorCategoryText, RectangleF.Empty, true));
					}
					// The sector list may be null, so it is checked before iterating, here and in
					// the other modes.
					if(m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0) {
						foreach(Arction.Wpf.Charting.SeriesPolar.Sector sec in m_viewPolar.m_listSectors) {
							if(sec.m_bShowInLegendBox) {
								listEntries.Add(new ContentEntry(sec.m_title.m_strTitleText, RectangleF.Empty, false));
								listItemsInEntries.Add(sec);
							}
						}
					}

					#endregion

				} else if(legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes) {
					#region Categorize as Axes

					// Every axis contributes a header entry even when none of its series or
					// sectors is shown. A sector whose m_axis is not one of m_listAxesPolar
					// appears under no axis.
					foreach(Arction.Wpf.Charting.Axes.AxisPolar axis in m_viewPolar.m_listAxesPolar) {
						// The axis title, of course
						listEntries.Add(new ContentEntry(axis.m_title.m_strTitleText, RectangleF.Empty, true));
						// The series, that is about that axis
						List<Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar> listSeriesAboutThatAxis = m_viewPolar.ListOfSeriesBelongingToAnAxis(axis);
						foreach(Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar polarSeriesBase in listSeriesAboutThatAxis) {
							if(polarSeriesBase.m_bShowInLegendBox) {
								listEntries.Add(new ContentEntry(polarSeriesBase.m_title.m_strTitleText, RectangleF.Empty, false));
								listItemsInEntries.Add(polarSeriesBase);
							}
						}
						// Sector that is about that axis
						if(m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0) {
							foreach(Arction.Wpf.Charting.SeriesPolar.Sector sec in m_viewPolar.m_listSectors) {
								// This is a reference comparison, so the sector is listed under
								// the very axis object it holds.
								if(sec.m_axis == axis && sec.m_bShowInLegendBox) {
									listEntries.Add(new ContentEntry(sec.m_title.m_strTitleText, RectangleF.Empty, false));
									listItemsInEntries.Add(sec);
								}
							}
						}
					}

					#endregion

				} else  { // Not grouped
					#region Categorize None
					// Uncategorized mode lists all series from GetAllSeries in that order, then
					// the sectors, with no headers.
					foreach(Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar polarSeriesBase in listSeries) {
						if(polarSeriesBase.m_bShowInLegendBox) {
							listEntries.Add(new ContentEntry(polarSeriesBase.m_title.m_strTitleText, RectangleF.Empty, false));
							listItemsInEntries.Add(polarSeriesBase);
						}
					}
					if(m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0) {
						foreach(Arction.Wpf.Charting.SeriesPolar.Sector sec in m_viewPolar.m_listSectors) {
							if(sec.m_bShowInLegendBox) {
								listEntries.Add(new ContentEntry(sec.m_title.m_strTitleText, RectangleF.Empty, false));
								listItemsInEntries.Add(sec);
							}
						}
					}
					#endregion
				}

				// iStringCounter indexes listEntries and advances once per visited cell.
				// iTitleCounter indexes listItemsInEntries and advances only when a cell posted an
				// item, which keeps the two lists aligned across header cells.
				int iTitleCounter = 0;
				int iStringCounter = 0;

				// Horizontal layouts fill the grid row by row, with x running across the columns
				// inside each row.
				if(legendBox.m_layout == LegendBoxLayout.Horizontal ||
					legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan) {

					#region Horizontal
					// Scroll positions default to 0 when the scroll bars do not exist, and their
					// values are truncated to int.
					int iXScrollPos = (legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0);
					int iYScrollPos = (legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0);
					List<Arction.RenderingDefinitions.BatchTextDrawItem> listDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
					// Example: with the entries above and two visible columns, row 0 holds the
					// area header and A1, row 1 holds A2 and the line header, and row 2 holds L1.
					for(int y = 0; y < state.VisibleRowCount; y++)
					{
						for(int x = 0; x < state.VisibleColumnCount; x++)
						{
							// Check that we have enough strings
							if(iStringCounter >= listEntries.Count) {
								// Leaves only the inner loop; each later row breaks at once, so
								// the outer loop ends without drawing anything more.
								break;
							}
							bool bItemJustPosted = false;
							// In columns, the title is same for whole column, true if "only column outlines
							bool bColumnsAsSingleValue = listEntries[iStringCounter].m_bTitleOnly;

							// Header cells are drawn by the row/column title helper, which also
							// reports through bItemJustPosted whether the item counter must
							// advance.
							if(bColumnsAsSingleValue) {
								RenderLightningChartUltimateRowColumnTitle(
									legendBox, 
									state.RectCheckBoxes, state.RectTexts,
									x, y,
									state.RowCount, state.ColumnCount, 
									iXScrollPos, iYScrollPos,
									iBreakAt, 
									state.InterSeriesBoxesMargin,
									legendBox.m_colorCategory,
									listEntries, iStringCounter, out bItemJustPosted, listDrawItems);
							} else {

								// Item cells always consume one object from listItemsInEntries.
								bItemJustPosted = true;

								// Default color is series title color (overriden bellow if used series color)
								DrawingColor clrSeriesText = legendBox.m_colorSeriesTitle;

								// Relies on the lists staying aligned: iTitleCounter must point at
								// the object for listEntries[iStringCounter].
								object seriesBase = listItemsInEntries[iTitleCounter];
								Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar polarLineSeries = seriesBase as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;
								// With series title colors on, a series or a sector takes its own
								// title color; any other object keeps m_colorSeriesTitle.
								if(legendBox.m_bUseSeriesTitlesColors) {
									// See if we have series base, then get the text color from there
									{
										Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar polarSeriesBase = seriesBase as Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar;
										if(polarSeriesBase != null) {
											clrSeriesText = polarSeriesBase.m_title.m_color;
										} else {
											Arction.Wpf.Charting.SeriesPolar.Sector secBase = seriesBase as Arction.Wpf.Charting.SeriesPolar.Sector;
											if(secBase != null) {
												clrSeriesText = secBase.m_title.m_color;
											}
										}
									}
								}

								// A point-line series whose color style takes part and whose
								// palette has at least one point is shown as a palette color band
								// instead of a normal item.
								bool bRunTimeColorizedLineSeries = (polarLineSeries != null && polarLineSeries.m_ColorStyle != PolarColorBySeriesValueStyle.DoesNotParticipate &&
									polarLineSeries.m_palette != null && 0 < polarLineSeries.m_palette.m_listPoints.Count);

								int iXStart, iYStart, 
									iXEnd, iYEnd,
									iXLegendText, iYLegendText,
									iColumnOuterLeft, iColumnOuterTop;

								// Here bColumnsAsSingleValue is always false, because header cells
								// took the other branch. The helper returns the cell corners, the
								// text position and the outer column corner, and may grow
								// state.SizeMaxCheckBox.
								CalculateLegendBox(legendBox, 
									state.RectCheckBoxes, state.RectTexts,
									iBreakAt, iXScrollPos, iYScrollPos, y, x,
									state.ColumnCount, state.RowCount,
									state.CellSpacing, state.CellPadding, bColumnsAsSingleValue,
									out iXStart, out iYStart, 
									out iXEnd, out iYEnd, 
									out iXLegendText, out iYLegendText, 
									out iColumnOuterLeft, out iColumnOuterTop, 
									ref state.SizeMaxCheckBox);

								// The band helper takes the outer column corner, while the
								// standard item uses the start and text positions.
								if(bRunTimeColorizedLineSeries)
								{
									DrawLegendBoxItemColorBand(iColumnOuterLeft, iColumnOuterTop, iXEnd, iYEnd,
										polarLineSeries, state.SeriesSymbolSize,
										polarLineSeries.m_bVisible, polarLineSeries.m_bShowInLegendBox, 0, DrawingColor.Transparent, SurfaceFillStyle.PalettedByValue,
										polarLineSeries.m_title,
										polarLineSeries.m_palette, polarLineSeries.m_strUnitsText, 4, state.ZoomDisablesAntiAliasing,
										ref state.SizeMaxCheckBox, ref state.SizeMaxBand, ref state.SizeMaxText,
										listEntries, listDrawItems, legendBox);
								}
								else {
									// Add non-time-colorized item to legend box using all seriesconfigurations and such.
									AddLegendBoxItem(
										m_viewPolar.m_legendBox,
										listItemsInEntries[iTitleCounter],
										listEntries[iStringCounter].m_str,
										clrSeriesText,
										state.SeriesSymbolSize,
										iXEnd,
										iYEnd,
										legendBox.m_iTotalWidth,
										iXLegendText,
										iYLegendText,
										legendBox.m_iLegendBoxMarginX,
										legendBox.m_iLegendBoxMarginY,
										iXStart,
										iYStart,
										legendBox.m_bShowCheckboxes,		// Show checkboxes
										ref listDrawItems);
								}
							}
							if (bItemJustPosted) {
								iTitleCounter++;
							}
							iStringCounter ++ ;
						}    // for x
					}   // for y

					// End Draw
					RectangleF recTotalContent = CalculateLegendBoxTotalSeriesSizeInPixels(legendBox, false);
					// When the content rectangle has no area, the collected text is never drawn.
					if(recTotalContent.Height > 0 && recTotalContent.Width > 0) {
						// Set clipping to not draw legend box items outside the content area
						RectangleF recOriginalClip = m_rd.GetClipRect();

						// The clip is narrowed to the content area so cells do not draw outside
						// it, and the previous clip is restored right after the batch.
						m_rd.SetClipRect(recTotalContent);

                        // Draw text legend box titles and so on with graphics
                        m_rd.DrawRotatedStringBatch(listDrawItems, false);

						// Return clip
						m_rd.SetClipRect(recOriginalClip);
					}

					#endregion

				} else if(legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan) {

					#region Vertical
					// Scroll handling is the same as in the horizontal branch.
					int iXScrollPos = (legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0);
					int iYScrollPos = (legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0);
					List<Arction.RenderingDefinitions.BatchTextDrawItem> listDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
					// Vertical layouts fill the grid column by column, with y running down the
					// rows inside each column. With three visible rows, the earlier example gives
					// column 0 = area header, A1, A2 and column 1 = line header, L1.
					for (int x = 0; x < state.VisibleColumnCount; x++)
					{
						for (int y = 0; y < state.VisibleRowCount; y++)
						{
							// Check that we have enough strings
							if (iStringCounter >= listEntries.Count) {
								break;
							}
							// In columns, the title is same for whole column, true if "only column outlines

							bool bItemJustPosted = false;

							// Uses the same header/item split and counter rules as the horizontal
							// branch.
							if (listEntries[iStringCounter].m_bTitleOnly)
							{
								RenderLightningChartUltimateRowColumnTitle(
									legendBox, 
									state.RectCheckBoxes, state.RectTexts,
									x, y, 
									state.RowCount, state.ColumnCount, 
									iXScrollPos, iYScrollPos, 
									iBreakAt,
									state.InterSeriesBoxesMargin,
									legendBox.m_colorCategory,
									listEntries, iStringCounter, out bItemJustPosted, listDrawItems);
							}
							else
							{

								bItemJustPosted = true;
								DrawingColor clrSeriesText = legendBox.m_colorSeriesTitle;

								object seriesBase = listItemsInEntries[iTitleCounter];
								Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar polarLineSeries = seriesBase as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar;

								if(legendBox.m_bUseSeriesTitlesColors)
								{	// See if we have series base, then get the text color from there
									{
										Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar polarSeriesBase = seriesBase as Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar;
										if(polarSeriesBase != null) {
											clrSeriesText = polarSeriesBase.m_title.m_color;
										} else {
											Arction.Wpf.Charting.SeriesPolar.Sector secBase = seriesBase as Arction.Wpf.Charting.SeriesPolar.Sector;
											if(secBase != null) {
												clrSeriesText = secBase.m_title.m_color;
											}
										}
									}
								}
								bool bRunTimeColorizedLineSeries = (polarLineSeries != null && polarLineSeries.m_ColorStyle != PolarColorBySeriesValueStyle.DoesNotParticipate &&
									polarLineSeries.m_palette != null && 0 < polarLineSeries.m_palette.m_listPoints.Count);

								int iXStart, iYStart, 
									iXEnd, iYEnd, 
									iXLegendText, iYLegendText, 
									iColumnOuterLeft, iColumnOuterTop;

								// The vertical helper takes state.ColumnSpan where the horizontal
								// one takes the single-value flag.
								CalculateLegendBoxVert(legendBox, 
									state.RectCheckBoxes, state.RectTexts,
									iBreakAt, iXScrollPos, iYScrollPos, y, x,
									state.ColumnCount, state.RowCount,
									state.CellSpacing, state.CellPadding,
									state.ColumnSpan,
									out iXStart, out iYStart, 
									out iXEnd, out iYEnd, 
									out iXLegendText, out iYLegendText, 
									out iColumnOuterLeft, out iColumnOuterTop, 
									ref state.SizeMaxCheckBox);

								// The vertical band variant also receives state.ColorBandLength.
								if (bRunTimeColorizedLineSeries)
								{
									DrawLegendBoxItemColorBandVert(iColumnOuterLeft, iColumnOuterTop,
										polarLineSeries, state.SeriesSymbolSize, state.ColorBandLength, false,
										iXEnd, iYEnd,
										polarLineSeries.m_bVisible, polarLineSeries.m_bShowInLegendBox, 0, DrawingColor.Transparent, SurfaceFillStyle.PalettedByValue,
										polarLineSeries.m_title,
										polarLineSeries.m_palette, polarLineSeries.m_strUnitsText, 4, state.ZoomDisablesAntiAliasing,
										ref state.SizeMaxCheckBox, ref state.SizeMaxBand, ref state.SizeMaxText,
										listEntries, listDrawItems, legendBox);
								}
								else
								{
									AddLegendBoxItem(
										m_viewPolar.m_legendBox,
										listItemsInEntries[iTitleCounter],
										listEntries[iStringCounter].m_str,
										clrSeriesText,
										state.SeriesSymbolSize,
										iXEnd,
										iYEnd,
										legendBox.m_iTotalWidth,
										iXLegendText,
										iYLegendText,
										legendBox.m_iLegendBoxMarginX,
										legendBox.m_iLegendBoxMarginY,
										iXStart,
										iYStart,
										legendBox.m_bShowCheckboxes,		// Show checkboxes
										ref listDrawItems);
								}
							}
							if (bItemJustPosted) {
								iTitleCounter++;
							}
							iStringCounter++;
						}    // for y
					}   // for x
					// End Draw
					RectangleF recTotalContent = CalculateLegendBoxTotalSeriesSizeInPixels(legendBox, false);
					if(recTotalContent.Height > 0 && recTotalContent.Width > 0) {
						// Set clipping to not draw legend box items outside the content area
						RectangleF recOriginalClip = m_rd.GetClipRect();
						m_rd.SetClipRect(recTotalContent);

                        // Draw text legend box titles and so on with graphics
                        m_rd.DrawRotatedStringBatch(listDrawItems, false);

						// Return clip
						m_rd.SetClipRect(recOriginalClip);
					}
					#endregion
				}
            }
            // Runs on every path past the early returns, including when nothing was listed, and
            // leaves the clip set to an empty rectangle.
            m_rd.SetClipRect(RectangleF.Empty);
            #endregion
        }
		#endregion

		#region RenderLightningChartUltimateRound
		/// <summary>
		/// Acts only while the view is in the zoom-rectangle state; otherwise it draws nothing.
		/// </summary>
		void RenderLightningChartUltimateRound(Arction.Wpf.Charting.Views.ViewRound.ViewRoundBase view)
		{
			// if zooming rectangle etc is defined, use it to draw that rectangle...
			if (view.ZoomPanState == Arction.Wpf.Charting.Views.View2D.ZoomPanStates.ZoomRectangle)
			{
				Arction.Wpf.Charting.Views.ViewRound.ZoomPanOptionsRound zoomPanOptions = view.GetZoomPanOptions();
				// Zoom-in and zoom-out fills are drawn only for non-empty rectangles whose fill
				// style takes part. They come before the rectangle draw data, so the outline and
				// the info are drawn over them.
				if (view.ZoomInRect != RectangleF.Empty)
				{
					if (zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.DoesNotParticipate)
					{
						DrawRectangleWithRectFillStyle(view.ZoomInRect, zoomPanOptions.m_zoomRectFill, false, RectangleF.Empty);
					}
				}
				if (view.ZoomOutRect != RectangleF.Empty)
				{
					if (zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.DoesNotParticipate)
					{
						DrawRectangleWithRectFillStyle(view.ZoomOutRect, zoomPanOptions.m_zoomOutRectFill, false, RectangleF.Empty);
					}
				}

				// Draw zooming rect
				m_rd.DrawWithDrawData(view.ZoomRectDrawData);

				// Draw additional information on mouse over + leadership line
				m_rd.DrawWithDrawData(view.ZoomInfoDrawData);
			}
		}
		#endregion

        /// <summary>
        /// Fills the circular graph area with m_fillGraph; nothing happens when the fill is null or
        /// does not take part.
        /// </summary>
        void RenderLightningChartUltimatePolarBackground(Arction.Wpf.Charting.Views.ViewRound.ViewRoundBase view)
        {
            if(view.m_fillGraph != null && view.m_fillGraph.m_enumStyle != RectFillStyle.DoesNotParticipate)
            {
                PointFloat xyCenter = view.DrawingCenter;
                float fDiameter = view.Diameter;
                // These are the corner points of the rectangle from (0,0) to (KS,JS).
                PointFloat[] aCornerPixelCoordinates = new PointFloat[]
                    {
                        new PointFloat(0, 0),
                        new PointFloat(KS, 0),
                        new PointFloat(KS, JS),
                        new PointFloat(0, JS)
                    };
                // When any corner lies outside the circle of radius Diameter/2 about
                // DrawingCenter, a stencil covering the whole circle (0 to 2π) limits the fill to
                // the disc. When all corners are inside, no stencil is set. This flag records the
                // choice, so the stencil is disabled only after being enabled.
                bool bDisableStencil = false;
                // Use stencil unless all corners are inside the circle
                if (!MathRoutines.ArePointsInsideCircle(aCornerPixelCoordinates, xyCenter, fDiameter / 2))
                {
                    bDisableStencil = true;
                    // Enable stencil
                    SetStencil(new PointFloat(xyCenter.X, xyCenter.Y), fDiameter / 2, 0, 2.0 * Math.PI);
                }

                // This is the square bounding the circle: a center of (300,200) and a diameter of
                // 100 give (250,150) with size 100×100.
                RectangleF rectTotalPolarRect = new RectangleF(xyCenter.X - fDiameter / 2, xyCenter.Y - fDiameter / 2, fDiameter, fDiameter);
                DrawRectangleWithRectFillStyle(rectTotalPolarRect, view.m_fillGraph, false, view.GraphClipRect);

                if (bDisableStencil)
                {
                    m_rd.DisableStencil();
                }
            }
        }

		/// <summary>
		/// Builds the batch text item for a round axis title. It places the title at a radius along
		/// the axis angle and picks a readable rotation. It appends the shadow items and then the
		/// item itself to listTexts, and returns the item.
		/// </summary>
		Arction.RenderingDefinitions.BatchTextDrawItem RenderLightningChartUltimateRoundAxisTitle(
			Arction.Wpf.Charting.Views.ViewRound.ViewRoundBase view,
			Arction.Wpf.Charting.Axes.AxisRoundBase axisBase,
			Arction.Wpf.Charting.Titles.RoundAxisTitle roundAxisTitle,
			PointFloat xyCenter, 
			double dDiameter, 
			double dAngle, 
			double dDiameterSubtractPercentage,
			ref List<Arction.RenderingDefinitions.BatchTextDrawItem> listTexts)
		{
			Arction.RenderingDefinitions.Alignment enumHorzAlign = Arction.RenderingDefinitions.Alignment.Center;
			Arction.RenderingDefinitions.Alignment enumVertAlign = Arction.RenderingDefinitions.Alignment.Center;
			float iOrigX = xyCenter.X;
			float iOrigY = xyCenter.Y;

			// Default spaces component
			int iX = 0;
			int iY = 0; 
			int iTickOffset = 0;

			// Vertical alignment moves the point along y before rotation: Top moves it by
			// −m_iDistanceFromAxis and Bottom by +m_iDistanceFromAxis, while other values leave it
			// unchanged. iTickOffset stays 0.
			switch(roundAxisTitle.m_enumVertAlign) {
				case AlignmentVertical.Top: iY -= iTickOffset + roundAxisTitle.m_iDistanceFromAxis; break;
				case AlignmentVertical.Bottom: iY += iTickOffset + roundAxisTitle.m_iDistanceFromAxis; break;
			}

			// Distance to axis line
			int iR = (int)((dDiameterSubtractPercentage * dDiameter / 200));
			// Calculate radial offset amount
			int iRadoffset = (int)(dDiameter / 2 - iR);

			// The radial offset is a truncating integer percentage of the span between iR and the
			// radius, plus a pixel offset. Example: diameter 400 and subtract percentage 20 give
			// iR = 40 and iRadoffset = 160. Then 50 percent plus 5 pixels gives 85, so the point
			// sits 125 px right of the center before rotation.
			int iRadialOffset = roundAxisTitle.m_iRadialOffsetPercentage * iRadoffset / 100;
			iRadialOffset += roundAxisTitle.m_iRadialOffsetPixels;
			iX += iR + iRadialOffset;

			double dRotatedYDegrees = dAngle;

			// The point is built to the right of the center and then rotated about it by dAngle,
			// which is used as radians here and converted to degrees below.
			PointFloat pt = new PointFloat(iOrigX + iX, iOrigY + iY);

			// Rotate around the center
			Arction.Wpf.Charting.Axes.AxisRoundBase.RotatePointAround(
				xyCenter,
				ref pt, dRotatedYDegrees);

			// The title's m_dAngle is subtracted on reversed axes and added otherwise.
			dRotatedYDegrees = MathRoutines.RadiansAsDegrees(dRotatedYDegrees);
			if (axisBase.m_bReversed)
				dRotatedYDegrees = dRotatedYDegrees - roundAxisTitle.m_dAngle;
			else
				dRotatedYDegrees = dRotatedYDegrees + roundAxisTitle.m_dAngle;
			// To keep degrees in 0..360
			dRotatedYDegrees = (dRotatedYDegrees + 1800.0) % 360.0;
			// Adding 1800 and taking % 360 maps angles from −1800 upward into 0..360, e.g. −30
			// becomes 330. Angles strictly between 90 and 270 are turned by 180 so the text is not
			// upside down, e.g. 120 becomes 300.
			if (dRotatedYDegrees > 90 && dRotatedYDegrees < 270)
				dRotatedYDegrees = (dRotatedYDegrees + 180) % 360;
			// The position is truncated to whole pixels.
			iX = (int)pt.X;
			iY = (int)pt.Y;

			PointFloat xyPos = new PointFloat(iX, iY);

			// When the title follows the axis rotation, the position from the axis replaces the
			// computed one, while the computed text angle is kept.
			if (roundAxisTitle.m_bFollowRotationOfAxis)
			{
				xyPos = axisBase.PointIsRotatetedAccordingTo(roundAxisTitle);
			}

			// Font rendering properties are updated lazily when the font object has not been
			// created yet.
			if(roundAxisTitle.m_font.m_fontWinforms == null) {
				roundAxisTitle.m_font.UpdateFontRenderingProperties();
			}
			// The title's m_cacheDrawItem is passed by ref to the item constructor.
			BatchTextDrawItem textDrawable = new BatchTextDrawItem(
				roundAxisTitle, roundAxisTitle,
				roundAxisTitle.m_strTitleText, xyPos, roundAxisTitle.m_font.m_fontWinforms, roundAxisTitle.m_color, 
				enumVertAlign, enumHorzAlign, dRotatedYDegrees, ref roundAxisTitle.m_cacheDrawItem);
			// The highlight color applies only while this title is the view's mouse-over item and
			// its highlight style takes part.
			if(view.MouseOverItem.Item == roundAxisTitle && roundAxisTitle.m_mouseHighlight != RenderableMouseHighlightStyle.DoesNotParticipate) {
				textDrawable.m_color = GetHighlightedColorForRenderableText(roundAxisTitle);
			}
			// Do shadow
			listTexts.AddRange(roundAxisTitle.m_shadow.GetShadowedBatchItems(textDrawable));
			// Do text
			listTexts.Add(textDrawable);
			// Shadow items are appended before the text item; the returned item is the same object
			// that was placed in listTexts.
			return textDrawable;
		}
	}
	#endregion
}
