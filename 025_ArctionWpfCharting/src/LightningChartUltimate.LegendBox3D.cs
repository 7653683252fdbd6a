/*
 * Draws and measures the legend box of the 3D view. DrawLegendBox3D gathers the series marked for
 * the legend into two parallel lists, one of title entries and one of series. It then walks the
 * legend grid slot by slot and draws each item: point-line and bar items go to
 * DrawLegendBox3DSeriesItem, and surface items go to XVC or WVC. Title text is queued into a batch
 * and drawn once at the end under a single clip rectangle. MeasureLegendBox3DItem and
 * MeasurePaletteLabels grow caller-held size maxima, and CreatePaletteStepFill builds the fill for
 * one palette step. Several pieces of state are shared across these calls: m_rd's antialias, shade
 * and clip settings, each series' cached icon draw data, and the hit rectangles stored in each
 * series' GIB.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;


namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, global::A.A, IDisposable
	{
		/// <summary>
		/// Renders the 3D legend box for the current frame, using slot counts and sizes read from
		/// layout. Antialiasing and, under flat shading, the shade mode are switched for the
		/// duration of the call and restored at the end, and the clip rectangle is reset to empty.
		/// Some layout fields (KB, LB, MB) are passed by ref to the placement and surface helpers,
		/// so they can change while items are drawn.
		/// </summary>
		private void DrawLegendBox3D(global::A.PH layout)
		{
			// Nothing is drawn, and no render state is changed, when m_rd is null or the legend
			// box is missing or hidden.
			if (this.m_rd == null || m_view3D.m_legendBox3D == null || !m_view3D.m_legendBox3D.m_bVisible)
			{
				return;
			}

			// Turned back on at the end of the method, so it stays off only while the legend is
			// drawn.
			m_rd.EnableAntiAlias(false);
			LegendBox3D legendBox = m_view3D.m_legendBox3D;

			//handle flat shading
			if (m_view3D.m_bUseFlatShading)
			{
				// Legend icons are drawn with Gouraud shading even when the view uses flat
				// shading; Flat is restored after drawing.
				m_rd.SetRenderState(RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
			}

			//fetch series to be shown in the legend box
			List<SurfaceSeries3DBase> listAll3DSurfaceSeries = m_view3D.GetAll3DSurfaceSeries();
			List<SeriesBase3D> listAll3DSeries = m_view3D.GetAll3DSeries();

			// TDC is run on the view only while F or H is still null on the legend box, so it runs
			// once until those fields are cleared again.
			if (legendBox.F == null || legendBox.H == null)
			{
				legendBox.TDC(m_view3D);
			}

			// Passed to UVC in the horizontal layouts; the vertical layouts pass layout.EC to VVC
			// in its place.
			bool bAny3DSurface = listAll3DSurfaceSeries.Count > 0;

			if (listAll3DSeries.Count > 0)
			{
				// Called before any entries are collected, and only when the view has at least one
				// 3D series.
				SWC(legendBox, layout.A, layout.C, layout.F, layout.H, layout.I, false);

				int iSeriesIndex = 0;
				List<global::A.ZG> titlesList = new List<global::A.ZG>();
				List<SeriesBase3D> serieses = new List<SeriesBase3D>();

				// SeriesType grouping adds one heading entry before each series kind when the
				// matching layout flag (GC, VB, HC, IC, JC) is set. The order is point-line, bar,
				// waterfall, surface grid, surface mesh. Headings are added only to titlesList, so
				// titlesList can be longer than serieses, and the two are kept aligned by separate
				// indices while drawing.
				if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
				{
					//pointline
					if (layout.GC)
					{
						titlesList.Add(new global::A.ZG(this.m_view3D.m_legendBox3D.UVB, Rectangle.Empty, true));
					}

					if (this.m_view3D.m_listPointLineSeries3D != null)
					{
						foreach (PointLineSeries3D pointSeries in m_view3D.m_listPointLineSeries3D)
						{
							if (pointSeries.m_bShowInLegendBox)
							{
								titlesList.Add(new global::A.ZG(pointSeries.m_title.m_strTitleText, Rectangle.Empty, false));
								serieses.Add(pointSeries);
							}
						}
					}

					//bars
					if (layout.VB)
					{
						titlesList.Add(new global::A.ZG(this.m_view3D.m_legendBox3D.TVB, Rectangle.Empty, true));
					}

					if (this.m_view3D.m_listBarSeries3D != null)
					{
						foreach (BarSeries3D barSeries in m_view3D.m_listBarSeries3D)
						{
							if (barSeries.m_bShowInLegendBox)
							{
								titlesList.Add(new global::A.ZG(barSeries.m_title.m_strTitleText, Rectangle.Empty, false));
								serieses.Add(barSeries);
							}
						}
					}

					//waterfall
					if (layout.HC)
					{
						titlesList.Add(new global::A.ZG(this.m_view3D.m_legendBox3D.SVB, Rectangle.Empty, true));
					}

					// The point-line and bar lists are null-checked, but the waterfall, surface
					// grid and surface mesh lists are iterated directly.
					foreach (WaterfallSeries3D waterSeries in m_view3D.m_listWaterfallSeries3D)
					{
						if (waterSeries.m_bShowInLegendBox)
						{
							titlesList.Add(new global::A.ZG(waterSeries.m_title.m_strTitleText, Rectangle.Empty, false));
							serieses.Add(waterSeries);
						}
					}

					//surface grid
					if (layout.IC)
					{
						titlesList.Add(new global::A.ZG(this.m_view3D.m_legendBox3D.VVB, Rectangle.Empty, true));
					}

					foreach (SurfaceGridSeries3D item in this.m_view3D.m_listSurfaceGridSeries3D)
					{
						if (item.m_bShowInLegendBox)
						{
							titlesList.Add(new global::A.ZG(item.m_title.m_strTitleText, Rectangle.Empty, false));
							serieses.Add(item);
						}
					}

					//surface mesh
					if (layout.JC)
					{
						titlesList.Add(new global::A.ZG(this.m_view3D.m_legendBox3D.WVB, Rectangle.Empty, true));
					}

					foreach (SurfaceMeshSeries3D meshSeries in m_view3D.m_listSurfaceMeshSeries3D)
					{
						if (meshSeries.m_bShowInLegendBox)
						{
							titlesList.Add(new global::A.ZG(meshSeries.m_title.m_strTitleText, Rectangle.Empty, false));
							serieses.Add(meshSeries);
						}
					}
				}
				else
				{
					// Any other grouping lists the series in GetAll3DSeries order with no heading
					// entries, so titlesList and serieses have the same length.
					foreach (SeriesBase3D series in listAll3DSeries)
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
							// title is left null for a series that is none of the three checked
							// kinds.
							titlesList.Add(new global::A.ZG(title.m_strTitleText, Rectangle.Empty, false));
							serieses.Add(series);
						}
					}
				}

				//draw title and series title texts and checkboxes and icons
				List<BatchTextDrawItem> itemsForRotatedTextBatch = new List<BatchTextDrawItem>();
				// iIndex walks titlesList, and iSeriesIndex walks serieses; iSeriesIndex advances
				// only when a series title was drawn.
				int iIndex = 0;

				if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					// Scroll offsets are truncated to whole pixels and are zero when a scroll bar
					// is absent.
					int iHorizontalScroll = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					int iVerticalScroll = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;

					// Horizontal layouts fill rows first: every column of row 0, then row 1, and
					// so on.
					for (int iBoxRow = 0; iBoxRow < layout.J; iBoxRow++)
					{
						for (int iBoxColumn = 0; iBoxColumn < layout.L; iBoxColumn++)
						{
							// Stops placing items once either list runs out. The break leaves only
							// the column loop, but each later row breaks again immediately.
							if (iIndex >= titlesList.Count || iSeriesIndex >= serieses.Count)
							{
								break;
							}

							//draw title (either section title or series title)
							bool bSeriesTitleDrawn;
							// Entries whose F flag is set go to HWC, which reports through
							// bSeriesTitleDrawn whether the series index should advance.
							if (titlesList[iIndex].F)
							{
								this.HWC(legendBox, layout.A, layout.C, iBoxColumn, iBoxRow, layout.M, layout.K,
										iHorizontalScroll, iVerticalScroll, layout.I, layout.GB, legendBox.m_colorCategory,
										titlesList, iIndex, out bSeriesTitleDrawn, itemsForRotatedTextBatch);
							}
							else
							{
								bSeriesTitleDrawn = true;
								object oSeries = serieses[iSeriesIndex];
								Color colorForSeriesTitle;
								colorForSeriesTitle = legendBox.m_colorSeriesTitle;

								// With series title colors enabled, any 3D series uses the color
								// returned by OFC; otherwise the legend's common series title
								// color applies.
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									if (oSeries is SeriesBase3D)
									{
										colorForSeriesTitle = (oSeries as SeriesBase3D).OFC();
									}
								}

								int iSeriesTitleLeft;
								int iSeriesTitleTop;

								int iCheckBoxLeft;
								int iCheckBoxTop;

								int iIconLeft;
								int iIconTop;

								int iPaletteScaleLeft;
								int iPaletteScaleTop;

								// UVC fills in the title, checkbox, icon and palette scale
								// positions for this row and column.
								this.UVC(legendBox, layout.A, layout.C, layout.I,
										iHorizontalScroll, iVerticalScroll,
										iBoxRow, iBoxColumn,
										layout.K, layout.M, layout.O, layout.KC, bAny3DSurface,
										out iSeriesTitleLeft, out iSeriesTitleTop,
										out iCheckBoxLeft, out iCheckBoxTop,
										out iIconLeft, out iIconTop,
										out iPaletteScaleLeft, out iPaletteScaleTop, ref layout.KB);

								// Point-line and bar series get an icon, a title and a checkbox.
								// Every other series is treated as a surface, and its palette
								// scale is drawn by XVC.
								if (serieses[iSeriesIndex] is PointLineSeries3D ||
									serieses[iSeriesIndex] is BarSeries3D)
								{
									//draw icon, line and series title
									DrawLegendBox3DSeriesItem(legendBox, serieses[iSeriesIndex],
										titlesList[iIndex].A, colorForSeriesTitle, layout.HB,
										iCheckBoxLeft, iCheckBoxTop, legendBox.MTB,
										iIconLeft, iIconTop, layout.NB, layout.OB,
										iSeriesTitleLeft, iSeriesTitleTop,
										legendBox.m_bShowCheckboxes, ref itemsForRotatedTextBatch);
								}
								else
								{
									SurfaceSeries3DBase item = serieses[iSeriesIndex] as SurfaceSeries3DBase;

									this.XVC(iPaletteScaleLeft, iPaletteScaleTop, iCheckBoxLeft, iCheckBoxTop, item,
										layout.HB, item.m_bVisible, item.m_bShowInLegendBox,
										item.m_dContourLineWidth, item.m_toneColor,
										item.m_fillStyle, item.m_title, item.m_palette,
										(item.DF.m_units != null) ? item.DF.m_units.m_strTitleText : null,
										4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, titlesList, itemsForRotatedTextBatch, legendBox);
								}
							}

							//if series title drawn then move to next series
							if (bSeriesTitleDrawn)
							{
								// Example: with titlesList [heading, A, B] and serieses [A, B],
								// slot 0 draws the heading through HWC. If HWC reports false,
								// iSeriesIndex stays 0, so slot 1 pairs title A with series A.
								iSeriesIndex++;
							}

							iIndex++;
						}
					}

					//draw batched title and series title texts
					RectangleF r = BID(legendBox, false);
					// Text queued by the item drawers is drawn here in one batch, clipped to the
					// rectangle from BID. The previous clip is restored afterwards. When BID
					// returns a rectangle with no area, nothing queued is drawn.
					if (r.Height > 0 && r.Width > 0)
					{
						RectangleF rectF = m_rd.GetClipRect();
						m_rd.SetClipRect(r);
						m_rd.DrawRotatedStringBatch(itemsForRotatedTextBatch, false);
						m_rd.SetClipRect(rectF);
					}
				}
				else
				{
					int iHorizontalScroll = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					int iVerticalScroll = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;

					// Vertical layouts fill columns first: every row of column 0, then column 1,
					// and so on.
					for (int iBoxColumn = 0; iBoxColumn < layout.L; iBoxColumn++)
					{
						for (int iBoxRow = 0; iBoxRow < layout.J; iBoxRow++)
						{
							if (iIndex >= titlesList.Count || iSeriesIndex >= serieses.Count)
							{
								break;
							}

							//draw title (either section title or series title)
							bool bSeriesTitleDrawn;
							if (titlesList[iIndex].F)
							{
								this.HWC(legendBox, layout.A, layout.C, iBoxColumn, iBoxRow, layout.M, layout.K,
										 iHorizontalScroll, iVerticalScroll, layout.I, layout.GB,
										 legendBox.m_colorCategory, titlesList, iIndex,
										 out bSeriesTitleDrawn, itemsForRotatedTextBatch);
							}
							else
							{
								bSeriesTitleDrawn = true;
								Color colorForSeriesTitle;
								colorForSeriesTitle = legendBox.m_colorSeriesTitle;

								// Only point-line and bar title colors are taken here; surface
								// series keep the legend's common series title color.
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									var serie = serieses[iSeriesIndex] as PointLineSeries3D;
									var barSerie = serieses[iSeriesIndex] as BarSeries3D;
									if (serie != null)
									{
										colorForSeriesTitle = serie.m_title.m_color;
									}
									else if (barSerie != null)
									{
										colorForSeriesTitle = barSerie.m_title.m_color;
									}
								}

								int iSeriesTitleLeft;
								int iSeriesTitleTop;

								int iCheckBoxLeft;
								int iCheckBoxTop;

								int iIconLeft;
								int iIconTop;

								int iPaletteScaleLeft;
								int iPaletteScaleTop;

								// VVC fills in the same position outputs as UVC, but takes
								// layout.EC in place of bAny3DSurface.
								this.VVC(legendBox, layout.A, layout.C, layout.I,
										iHorizontalScroll, iVerticalScroll,
										iBoxRow, iBoxColumn,
										layout.K, layout.M, layout.O, layout.KC, layout.EC,
										out iSeriesTitleLeft, out iSeriesTitleTop,
										out iCheckBoxLeft, out iCheckBoxTop,
										out iIconLeft, out iIconTop,
										out iPaletteScaleLeft, out iPaletteScaleTop, ref layout.KB);

								if (serieses[iSeriesIndex] is PointLineSeries3D ||
									serieses[iSeriesIndex] is BarSeries3D)
								{
									DrawLegendBox3DSeriesItem(legendBox, serieses[iSeriesIndex],
										titlesList[iIndex].A,
										colorForSeriesTitle,
										layout.HB,
										iCheckBoxLeft, iCheckBoxTop,
										legendBox.MTB,
										iIconLeft, iIconTop,
										layout.NB, layout.OB,
										iSeriesTitleLeft, iSeriesTitleTop,
										legendBox.m_bShowCheckboxes, ref itemsForRotatedTextBatch);
								}
								else if (serieses[iSeriesIndex].DF != null)
								{
									// Reached only for a series whose DF is non-null. A surface
									// without DF gets no palette scale in this layout, but still
									// counts as drawn.
									SurfaceSeries3DBase item = serieses[iSeriesIndex] as SurfaceSeries3DBase;

									this.WVC(iPaletteScaleLeft, iPaletteScaleTop, item,
										layout.HB, layout.T, item.DF.m_bReversed,
										iCheckBoxLeft, iCheckBoxTop,
										item.m_bVisible, item.m_bShowInLegendBox,
										item.m_dContourLineWidth, item.m_toneColor,
										item.m_fillStyle, item.m_title, item.m_palette,
										(item.DF.m_units != null) ? item.DF.m_units.m_strTitleText : null,
										4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, titlesList, itemsForRotatedTextBatch, legendBox);
								}
							}

							//if series title drawn then move to next series
							if (bSeriesTitleDrawn)
							{
								iSeriesIndex++;
							}

							iIndex++;
						}
					}

					//draw batched title and series title texts
					RectangleF r = BID(legendBox, false);
					if (r.Height > 0 && r.Width > 0)
					{
						RectangleF rectF = m_rd.GetClipRect();
						m_rd.SetClipRect(r);
						m_rd.DrawRotatedStringBatch(itemsForRotatedTextBatch, false);
						m_rd.SetClipRect(rectF);
					}
				}
			}

			//handle flat shading
			if (m_view3D.m_bUseFlatShading)
			{
				// Puts back the flat shade mode that was replaced with Gouraud at the start.
				m_rd.SetRenderState(RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Flat);
			}

			// Clears the clip so later drawing is not limited to the legend area.
			m_rd.SetClipRect(Rectangle.Empty);
			m_rd.EnableAntiAlias(true);
		}

		/// <summary>
		/// Grows the caller's running maxima for item, title and palette label sizes with the
		/// measurements of one series. Every ref value only increases, except iItemHeight, which
		/// the non-scale paths overwrite with the title height. The 4-pixel spacing is used
		/// throughout. Surface series that have a visible surface scale are measured through HK.WB
		/// together with their palette scale; all other series are measured as checkbox, icon and
		/// title laid out in a row.
		/// </summary>
		internal static void MeasureLegendBox3DItem(LegendBox3D legendBox, BD measureString, bool bHideIcon,
			ref int iItemWidth, ref int iItemHeight, ref int iTitleWidth, ref int iTitleHeight,
			ref int iFirstLabelWidth, ref int iLastLabelWidth, ref int iLabelWidth, ref int iLabelHeight,
			SeriesBase3D series, ref Rectangle rectTitle)
		{
			// Starts with a 4-pixel leading margin. Example: checkbox size MTB 12, icon size NTB
			// 16, title width 50 gives 4 + 16 + 20 + 50 = 90.
			int iWidth = 4;
			bool bHorizontal = legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
			SeriesTitle3DBase title = null;
			bool bShowPaletteLabels = true;
			LegendBoxSurfaces surfaceScale = null;
			ValueRangePalette palette = null;
			string strUnits = "";

			if (series is PointLineSeries3D)
			{
				title = (series as PointLineSeries3D).m_title;
			}
			else if (series is BarSeries3D)
			{
				title = (series as BarSeries3D).m_title;
			}
			else if (series is SurfaceSeries3DBase)
			{
				SurfaceSeries3DBase surfaceSeries = series as SurfaceSeries3DBase;
				title = surfaceSeries.m_title;
				// surfaceScale stays null when the legend's surface scale is hidden, and such
				// surfaces are then measured like plain items.
				if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
				{
					surfaceScale = legendBox.m_legendBoxSurfaceScale;
				}
				palette = surfaceSeries.m_palette;
				// Decides whether label height is added to the scale height below.
				bShowPaletteLabels = global::A.HK.YB(palette);
			}

			//title size
			if (title != null)
			{
				// When the scale title is not on top, its width and height are swapped before
				// being compared, since the size is counted the other way round.
				if (surfaceScale != null)
				{
					if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
					{
						if (iTitleWidth < rectTitle.Width)
						{
							iTitleWidth = rectTitle.Width;
						}
						if (iTitleHeight < rectTitle.Height)
						{
							iTitleHeight = rectTitle.Height;
						}
					}
					else
					{
						if (iTitleWidth < rectTitle.Height)
						{
							iTitleWidth = rectTitle.Height;
						}
						if (iTitleHeight < rectTitle.Width)
						{
							iTitleHeight = rectTitle.Width;
						}
					}
				}
				else
				{
					if (iTitleWidth < rectTitle.Width)
					{
						iTitleWidth = rectTitle.Width;
					}
					if (iTitleHeight < rectTitle.Height)
					{
						iTitleHeight = rectTitle.Height;
					}
				}
			}

			//palette scale labels
			MeasurePaletteLabels(palette, series, measureString, legendBox.m_fontValueText.m_fontWinforms,
				ref iFirstLabelWidth, ref iLastLabelWidth, ref iLabelWidth, ref iLabelHeight);

			//item width
			if (bHorizontal)
			{
				// In horizontal layouts the icon width is added even when bHideIcon is set; only
				// the vertical path below checks bHideIcon.
				if (surfaceScale != null)
				{
					global::A.HK.WB(legendBox, surfaceScale, bHideIcon, 4, measureString, ref iItemWidth, series, palette, strUnits, ref rectTitle);
				}
				else
				{
					if (legendBox.m_bShowCheckboxes)
					{
						iWidth += legendBox.MTB + 4;
					}
					if (legendBox.m_bShowIcons)
					{
						iWidth += legendBox.NTB + 4;
					}
					iWidth += iTitleWidth;
					if (iItemWidth < iWidth)
					{
						iItemWidth = iWidth;
					}
					// Assigned rather than maximised, so the last measured title height wins for
					// non-scale items.
					iItemHeight = rectTitle.Height;
				}
			}
			else if (surfaceScale != null)
			{
				global::A.HK.WB(legendBox, surfaceScale, bHideIcon, 4, measureString, ref iItemWidth, series, palette, strUnits, ref rectTitle);
			}
			else
			{
				if (legendBox.m_bShowCheckboxes)
				{
					iWidth += legendBox.MTB + 4;
				}
				if (legendBox.m_bShowIcons && !bHideIcon)
				{
					iWidth += legendBox.NTB + 4;
				}
				iWidth += iTitleWidth;
				if (iItemWidth < iWidth)
				{
					iItemWidth = iWidth;
				}
				iItemHeight = rectTitle.Height;
			}

			//surface scale height
			if (surfaceScale != null)
			{
				// Example with the title beside the scale: a vertical scale of size 100, title
				// width 80 and label height 14 give 4 + (14 + 4) + (100 + 4) = 126. A title wider
				// than the scale replaces 100 with its width.
				int iHeight = 4;
				if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
				{
					iHeight += iTitleHeight + 4;
					if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
					{
						if (bHorizontal)
						{
							iHeight += surfaceScale.m_iScaleSizeDim2 + 4;
						}
						else
						{
							iHeight += surfaceScale.m_iScaleSizeDim1 + 4;
						}
						if (bShowPaletteLabels)
						{
							iHeight += iLabelHeight;
						}
					}
				}
				else
				{
					// Horizontal layouts use m_iScaleSizeDim2 as the scale's height, and vertical
					// layouts use m_iScaleSizeDim1.
					int iScaleSize = 0;
					if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
					{
						if (bHorizontal)
						{
							iScaleSize = surfaceScale.m_iScaleSizeDim2;
						}
						else
						{
							iScaleSize = surfaceScale.m_iScaleSizeDim1;
						}
						if (bShowPaletteLabels)
						{
							iHeight += iLabelHeight + 4;
						}
					}

					if (iScaleSize < rectTitle.Width)
					{
						iHeight += rectTitle.Width + 4;
					}
					else
					{
						iHeight += iScaleSize + 4;
					}
				}

				// Taken as a maximum, so one tall surface item sets the height for all items
				// measured after it with the same variables.
				if (iItemHeight < iHeight)
				{
					iItemHeight = iHeight;
				}
			}
		}

		/// <summary>
		/// Measures the palette labels with the value font and raises the caller's first-label,
		/// last-label and widest-label widths and the tallest label height. Nothing changes for a
		/// null palette or one with no steps.
		/// </summary>
		private static void MeasurePaletteLabels(ValueRangePalette palette, object series, BD measureString, Font font,
			ref int iFirstLabelWidth, ref int iLastLabelWidth, ref int iLabelWidth, ref int iLabelHeight)
		{
			if (palette != null && palette.ITB.Count > 0)
			{
				// The first label uses index -1 and is measured apart from the step labels, which
				// use indices 0 to count - 1. The last label repeats the final step's index.
				string strLabel = global::A.HK.ZB(series, palette, -1);
				Rectangle rectLabel = measureString(strLabel, font);
				if (iFirstLabelWidth < rectLabel.Width)
				{
					iFirstLabelWidth = rectLabel.Width;
				}
				if (iLabelHeight < rectLabel.Height)
				{
					iLabelHeight = rectLabel.Height;
				}

				int iStepCount = palette.ITB.Count;
				if (0 < iStepCount)
				{
					strLabel = global::A.HK.ZB(series, palette, iStepCount - 1);
					rectLabel = measureString(strLabel, font);
					if (iLastLabelWidth < rectLabel.Width)
					{
						iLastLabelWidth = rectLabel.Width;
					}
					if (iLabelHeight < rectLabel.Height)
					{
						iLabelHeight = rectLabel.Height;
					}

					// Every step label is measured, so iLabelWidth becomes the widest label over
					// all steps.
					for (int iStep = 0; iStep < iStepCount; iStep++)
					{
						strLabel = global::A.HK.ZB(series, palette, iStep);
						rectLabel = measureString(strLabel, font);
						if (iLabelWidth < rectLabel.Width)
						{
							iLabelWidth = rectLabel.Width;
						}
						if (iLabelHeight < rectLabel.Height)
						{
							iLabelHeight = rectLabel.Height;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the fill used for one step of a palette scale swatch. Paletted styles use the
		/// step colors, Toned uses one tone color, FromSurfacePoints uses a fixed red-to-violet
		/// gradient, and None disables filling. Any other style returns the default Fill.
		/// </summary>
		private static Fill CreatePaletteStepFill(SurfaceFillStyle fillStyle, ValueRangePalette palette, List<PaletteStep> steps,
			Color toneColor, int iStepIndex, bool bHorizontal, bool bReversed)
		{
			Fill fill = new Fill(null);

			if (fillStyle == SurfaceFillStyle.PalettedByY || fillStyle == SurfaceFillStyle.PalettedByValue)
			{
				// With no steps the swatch is transparent, and steps is not indexed.
				if (steps == null || steps.Count < 1)
				{
					fill.m_color = Color.Transparent;
					fill.m_colorGradient = fill.m_color;
					fill.m_enumGradientFillType = GradientFill.Solid;
				}
				else if (palette.m_type == PaletteType.Uniform || steps.Count < 2 || iStepIndex == 0)
				{
					// Uniform palettes, single-step palettes and step 0 get a solid color, because
					// there is no earlier step to blend from.
					fill.m_color = steps[iStepIndex].m_color;
					fill.m_colorGradient = steps[iStepIndex].m_color;
					fill.m_enumGradientFillType = GradientFill.Solid;
				}
				else
				{
					// A gradient palette blends from the previous step's color into this one.
					// Example: step 2 runs from steps[1] to steps[2], at 0 degrees horizontally,
					// or at 90 degrees vertically (270 when reversed).
					fill.m_color = steps[iStepIndex - 1].m_color;
					fill.m_colorGradient = steps[iStepIndex].m_color;
					if (bHorizontal)
					{
						fill.m_dGradientDirection = 0;
					}
					else
					{
						fill.m_dGradientDirection = bReversed ? 270 : 90;
					}
					fill.m_enumGradientFillType = GradientFill.Linear;
				}
				fill.m_enumStyle = RectFillStyle.ColorOnly;
			}
			else if (fillStyle == SurfaceFillStyle.Toned)
			{
				fill.m_color = toneColor;
				fill.m_colorGradient = toneColor;
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				fill.m_enumGradientFillType = GradientFill.Solid;
			}
			else if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				// The gradient direction is 90 degrees when horizontal and 0 when vertical, which
				// is the reverse of the paletted case.
				fill.m_color = Color.Red;
				fill.m_colorGradient = Color.Violet;
				if (bHorizontal)
				{
					fill.m_dGradientDirection = 90;
				}
				else
				{
					fill.m_dGradientDirection = 0;
				}
				fill.m_enumGradientFillType = GradientFill.Linear;
			}
			else if (fillStyle == SurfaceFillStyle.None)
			{
				// Only the style is set; the colors keep their defaults.
				fill.m_enumStyle = RectFillStyle.None;
			}

			return fill;
		}

		/// <summary>
		/// Draws one point-line or bar legend item: the icon, the title and the checkbox. The title
		/// text is only queued into itemsForRotatedTextBatch, so it appears once the caller draws
		/// the batch. As a side effect, the title and checkbox hit rectangles are recorded in the
		/// series' GIB.C and GIB.A, or cleared when AID returns false.
		/// </summary>
		private void DrawLegendBox3DSeriesItem(LegendBoxBase legendBox, object series, string title, Color colorTitle, Font font,
			int iCheckBoxLeft, int iCheckBoxTop, int iCheckBoxSize,
			int iIconLeft, int iIconTop, int iIconWidth, int iIconHeight,
			int iTitleLeft, int iTitleTop, bool bShowCheckBox,
			ref List<BatchTextDrawItem> itemsForRotatedTextBatch)
		{
			//icon
			if (legendBox.m_bShowIcons && series is SeriesBase3D)
			{
				SeriesBase3D series3D = series as SeriesBase3D;

				if (series is BarSeries3D)
				{
					// The cached bar icon is rebuilt when it is missing or when legendBox.LB is
					// set. The old draw data is disposed first, so rebuilding it does not leak.
					if (series3D.FIB == null || legendBox.LB)
					{
						Arction.RenderingEngine.DrawData.Dispose(series3D.FIB);
						series3D.FIB = m_rd.Make3DBarShape2DDrawData(new PointFloat(iIconLeft + iIconWidth / 2f, iIconTop),
							new SizeFloat(iIconWidth, iIconHeight), (series as BarSeries3D).m_shape,
							ConversionRoutines.C(series3D.m_material.DiffuseColor));
					}

					// The icon rectangle is moved up by half the icon width from iIconTop. The
					// icon is drawn only when AID returns true, and the rectangle is then used as
					// the clip.
					RectangleF rectIcon = new RectangleF(iIconLeft, iIconTop - iIconWidth / 2, iIconWidth, iIconHeight);
					if (AID(legendBox, ref rectIcon, false))
					{
						RectangleF rectClip = m_rd.GetClipRect();
						m_rd.SetClipRect(rectIcon);
						m_rd.DrawWithDrawData(series3D.FIB);
						m_rd.SetClipRect(rectClip);
					}
				}
				else if (series is PointLineSeries3D)
				{
					PointLineSeries3D pointLineSeries = series as PointLineSeries3D;

					//point
					if (pointLineSeries.m_bPointsVisible)
					{
						// The point icon and the line icon are cached separately (VIB and UIB), so
						// each can be rebuilt without touching the other.
						if (pointLineSeries.VIB == null || legendBox.LB)
						{
							Arction.RenderingEngine.DrawData.Dispose(pointLineSeries.VIB);
							pointLineSeries.VIB = m_rd.MakeShapeDrawData(new PointFloat(iIconLeft + iIconWidth / 2, iIconTop),
								iIconWidth, iIconHeight, pointLineSeries.m_pointStyle.m_shape,
								ConversionRoutines.C(pointLineSeries.m_material.DiffuseColor));
						}

						RectangleF rectPoint = new RectangleF(iIconLeft, iIconTop - iIconWidth / 2, iIconWidth, iIconHeight);
						if (AID(legendBox, ref rectPoint, false))
						{
							RectangleF rectClip = m_rd.GetClipRect();
							m_rd.SetClipRect(rectPoint);
							m_rd.DrawWithDrawData(pointLineSeries.VIB);
							m_rd.SetClipRect(rectClip);
						}
					}

					//line
					if (pointLineSeries.m_bLineVisible)
					{
						// The line runs horizontally from iIconLeft to iIconLeft + iIconWidth at
						// the height iIconTop.
						if (pointLineSeries.UIB == null || legendBox.LB)
						{
							Arction.RenderingEngine.DrawData.DisposeAndNull(ref pointLineSeries.UIB);
							PointFloat[] linePoints = new PointFloat[2];
							linePoints[0] = new PointFloat(iIconLeft, iIconTop);
							linePoints[1] = new PointFloat(iIconLeft + iIconWidth, iIconTop);
							pointLineSeries.UIB = m_rd.MakeLegendIconLineDrawData(iIconWidth, linePoints.ToRenderingEng(), false,
								pointLineSeries.m_lineStyle.m_fWidth, pointLineSeries.m_lineStyle.m_enumPattern,
								pointLineSeries.m_lineStyle.m_enumAntiAliasing, pointLineSeries.m_lineStyle.JBB,
								LineJointMitering.Regular, true, false);
						}

						RectangleF rectLine = new RectangleF(iIconLeft, iIconTop - iIconWidth / 2, iIconWidth, iIconHeight);
						if (AID(legendBox, ref rectLine, false))
						{
							RectangleF rectClip = m_rd.GetClipRect();
							m_rd.SetClipRect(rectLine);
							m_rd.DrawWithDrawData(pointLineSeries.UIB);
							m_rd.SetClipRect(rectClip);
						}
					}
				}
			}

			//series title
			SeriesBase3D titleSeries = series as SeriesBase3D;
			// The title rectangle is sized with TV only once, while it is still empty. After that
			// only its position is updated for each frame.
			if (titleSeries.GIB.C == Rectangle.Empty)
			{
				titleSeries.GIB.C = TV(title, font);
			}
			titleSeries.GIB.C.X = iTitleLeft;
			titleSeries.GIB.C.Y = iTitleTop;

			RectangleF rectRotated = RectangleF.Empty;
			// The highlight color replaces the title color when the series is highlighted, or when
			// the mouse is over it and highlighting on mouse-over is enabled.
			if ((titleSeries.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || titleSeries.IsHighlighted())
			{
				colorTitle = legendBox.m_colorHighlightSeriesTitle;
			}

			Rectangle rectTitleSize = TV(title, font);
			RectangleF rectTitle = new RectangleF(iTitleLeft, iTitleTop, rectTitleSize.Width, rectTitleSize.Height);
			if (AID(legendBox, ref rectTitle, false))
			{
				// If the rectangle returned by AID is narrower than the measured title, YHD is
				// given the title by ref to fit the narrower width.
				if (rectTitle.Width < rectTitleSize.Width)
				{
					YHD(ref title, font, TV, ref rectTitle);
				}

				// Queued with rotation 0 at the title's top-left corner, to be drawn later by the
				// caller's batch.
				itemsForRotatedTextBatch.Add(new BatchTextDrawItem(legendBox, null, title,
					new PointFloat(iTitleLeft, iTitleTop), font, colorTitle,
					Alignment.Near, Alignment.Near, 0, ref rectRotated));
				titleSeries.GIB.C = new Rectangle((int)rectTitle.X, (int)rectTitle.Y, (int)rectTitle.Width, (int)rectTitle.Height);
			}
			else
			{
				// A cleared rectangle means the title has no area recorded in GIB.C for this
				// frame.
				titleSeries.GIB.C = Rectangle.Empty;
			}

			//checkbox
			if (bShowCheckBox)
			{
				// The check state mirrors the series' m_bVisible, and it stays false when the
				// object is not a 3D series.
				bool bChecked = false;
				SeriesBase3D checkSeries = series as SeriesBase3D;
				RectangleF rectCheckBox = new RectangleF(iCheckBoxLeft, iCheckBoxTop, iCheckBoxSize, iCheckBoxSize);
				if (AID(legendBox, ref rectCheckBox, false))
				{
					if (checkSeries != null)
					{
						bChecked = checkSeries.m_bVisible;
						// Saves the checkbox area in GIB.A so the series keeps the rectangle where
						// its checkbox was last drawn.
						checkSeries.GIB.A = new Rectangle((int)rectCheckBox.X, (int)rectCheckBox.Y, (int)rectCheckBox.Width, (int)rectCheckBox.Height);
					}

					RectangleF rectClip = m_rd.GetClipRect();
					m_rd.SetClipRect(rectCheckBox);
					m_rd.DrawCheckBox(iCheckBoxLeft, iCheckBoxTop, iCheckBoxSize, legendBox.LTB, bChecked,
						m_view3D.m_legendBox3D.m_colorCheckBox, m_view3D.m_legendBox3D.m_colorCheckMark);
					m_rd.SetClipRect(rectClip);
				}
				else if (checkSeries != null)
				{
					// Cleared when AID returns false for the checkbox, so no checkbox rectangle is
					// recorded for this frame.
					checkSeries.GIB.A = Rectangle.Empty;
				}
			}
		}
	}
}
