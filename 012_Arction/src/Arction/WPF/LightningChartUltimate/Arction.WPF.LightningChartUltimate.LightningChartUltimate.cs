/*
 * Lays out and draws the XY view's legend box in two passes, first measuring and then painting.
 * JSC puts intensity series and rendering layers in one list and runs each through QXC, which
 * grows a shared set of text-extent accumulators passed by reference. RPC turns those totals into
 * grid column offsets, and QPC sets the row count, column count and column width for the regular
 * series. From these JSC sizes the box, calls the view's MOB when the size changed, picks a
 * position, and paints the frame through KSC. Then it fills the grid cell by cell through TSC, SSC
 * or DTC, and both methods save and restore the view's DFB rectangle around their drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using Arction.WPF.LightningChartUltimate.Axes;
using SysCad = System.Drawing;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate :
		ContentControl, IChartNode
	{
		/// <summary>
		/// Update and draw legend box.
		/// </summary>
		private void JSC()
		{
			// Nothing is measured or drawn without a visible legend box and a non-null HY, and the
			// early return comes before DFB is saved, so the view's rectangle is left as it was.
			if ((m_viewXY.m_legendBox == null) || (!m_viewXY.m_legendBox.m_bVisible) || (HY == null))
			{
				return;
			}

			// A copy of the view's DFB rectangle as it was on entry; it is assigned back after all
			// items are drawn, so changes made while drawing do not last past this call.
			SysCad.Rectangle rectRefineChartViewRect = new SysCad.Rectangle(m_viewXY.DFB.X, m_viewXY.DFB.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);

			Arction.WPF.LightningChartUltimate.Views.ViewXY.LegendBoxXY legend = m_viewXY.m_legendBox;

			// Inner padding used on every side of the box: five pixels plus the border width, so a
			// border of 2 gives 7.
			int i2px = 5 + legend.m_iBorderWidth;

			IList<Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY> serieses = m_viewXY.GetAll2DSeries();

			// These twelve titles and the twelve bSeriesTypeUsed flags below go to QPC for sizing
			// and to PPC for SeriesType categorization, where each flag is paired with the title
			// of the same number.
			string strSeriesTypeTitle1 = A.DK.B(24039);
			string strSeriesTypeTitle2 = A.DK.B(24068);
			string strSeriesTypeTitle3 = A.DK.B(24091);
			string strSeriesTypeTitle4 = A.DK.B(24114);
			string strSeriesTypeTitle5 = A.DK.B(24143);
			string strSeriesTypeTitle6 = A.DK.B(24152);
			string strSeriesTypeTitle7 = A.DK.B(24163);
			string strSeriesTypeTitle8 = A.DK.B(24174);
			string strSeriesTypeTitle9 = A.DK.B(24195);
			string strSeriesTypeTitle10 = A.DK.B(24226);
			string strSeriesTypeTitle11 = A.DK.B(12250);
			string strSeriesTypeTitle12 = A.DK.B(24259);
			// Text-extent accumulators shared by every QXC call; they start at zero, only grow
			// through the ref parameters, and are read later by RPC, QPC and the drawing calls.
			int xValueSerRectTextEndRight = 0;
			int xValueSerRectTextEndRight2 = 0;
			int xIntScaleRectTextEndRight = 0;
			int xPaletteTxtTextEndRight = 0;
			int yPaletteTxtTextEndRight = 0;
			int iPaletteExtent = 0;

			PointInt ptIntScaleGridColumn1Offset = new PointInt();
			PointInt ptIntScaleGridColumn2Offset = new PointInt();
			PointInt ptIntScaleGridColumn3Offset = new PointInt();

			SysCad.Font fontLegendBoxSeriesTitle = legend.m_fontSeriesTitle.m_fontWinforms;
			SysCad.Font fontLegendBoxCategory = legend.m_fontCategory.m_fontWinforms;
			SysCad.Font fontLegendBoxUnitsText = legend.m_fontUnitsText.m_fontWinforms;
			SysCad.Font fontLegendBoxValues = legend.m_fontValueText.m_fontWinforms;

			int x = 0;
			int y = 0;

			int iWidth = 1;
			int iHeight = 1;

			// The row height starts from the height HY.WB returns for the same string in the
			// series title font, and in the category font when categorization is on.
			int ySeriesTitleMaxHeight = (int)HY.WB(A.DK.B(24296), fontLegendBoxSeriesTitle).Height;

			int yCategoryTitleMaxHeight = (int)HY.WB(A.DK.B(24296), fontLegendBoxCategory).Height;
			int ySeriesRectHeight = ySeriesTitleMaxHeight;
			if (legend.m_enumCategorization != LegendBoxCategorization.None)
			{
				ySeriesRectHeight = Math.Max(ySeriesTitleMaxHeight, yCategoryTitleMaxHeight);
			}

			// Make sure there is list object.
			if (m_viewXY.AFB == null)
			{
				// The list is created here when missing, because the loops below read its Count
				// and enumerate it without further null checks.
				m_viewXY.AFB = new List<Views.ViewXY.PersistentSeriesRenderingLayerBase>();
			}

			// Intensity series come first in the combined list, then the view's rendering layers,
			// so QXC sees them in that order.
			List<Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase> allIntSerInternal = new List<SeriesXY.IntensitySeriesBase>(m_viewXY.GetAllIntensitySeries());
			List<object> allIntSeries = new List<object>(allIntSerInternal.Count + m_viewXY.AFB.Count);
			allIntSeries.AddRange((IEnumerable<object>)allIntSerInternal);
			allIntSeries.AddRange((IEnumerable<object>)m_viewXY.AFB.ToArray());

			// Counts the list entries that are intensity rendering layers; the count is taken
			// before the visibility test, so hidden layers are counted too, and the total goes to
			// QPC.
			int x2pxInternal = 0;

			if (0 < allIntSeries.Count)
			{
				int yIntSerRect = 0;

				int yValueSerRectTextEndRight = 0;

				int yValueSerRectTextEndRight2 = 0;

				int yIntScaleRectTextEndRight = 0;

				int xIntScaleRectTextEndRight2 = 0;
				int yIntScaleRectTextEndRight2 = 0;

				int ixLegendBoxIntensityScaleRectTotalUnitsTextWidth = 0;

				bool bTopIs0 = false;

				// Twice the intensity scale border width, truncated to an int but held as a float
				// and cast back to int at each use.
				float fUnitsOffsetInBoGr = (int)legend.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;

				// Entries of any other type are skipped without touching the accumulators.
				foreach (Object obj in allIntSeries)
				{
					ValueRangePalette palette = null;
					Arction.WPF.LightningChartUltimate.Titles.BorderedFilledTitle title = null;
					string strUnitsText = "";

					if (obj is SeriesXY.IntensitySeriesBase)
					{
						Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase serie =
							obj as Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
						// A series hidden from the legend box adds nothing to the measurements.
						if (!serie.m_bShowInLegendBox)
						{
							continue;
						}

						palette = serie.m_palette;
						title = serie.m_title;
						strUnitsText = serie.m_strUnitsText;
					}
					else if (obj is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
					{
						++x2pxInternal;
						Views.ViewXY.PersistentSeriesRenderingIntensityLayer serie = obj as Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
						if (!serie.m_bShowTextInLegendBox)
						{
							continue;
						}
						palette = serie.m_palette;
						title = serie.m_titleItem.MLB;
						strUnitsText = serie.m_strUnitsText;
					}
					else
					{
						continue;
					}
					// The fixed 4 passed here matches the 4-pixel gaps used in the drawing code
					// below; QXC widens the accumulators to fit this entry's palette, title and
					// units text.
					this.QXC(
						legend,
						legend.m_legendBoxIntensityScale,
						legend.m_layout,
						4,
						fontLegendBoxSeriesTitle,
						fontLegendBoxUnitsText,
						fontLegendBoxValues,
						(int)fUnitsOffsetInBoGr,
						obj,
						palette,
						title,
						strUnitsText,
						new YC(this.HY.WB),
						ref yIntSerRect,
						ref xValueSerRectTextEndRight,
						ref yValueSerRectTextEndRight,
						ref xValueSerRectTextEndRight2,
						ref yValueSerRectTextEndRight2,
						ref xIntScaleRectTextEndRight,
						ref yIntScaleRectTextEndRight,
						ref xIntScaleRectTextEndRight2,
						ref yIntScaleRectTextEndRight2,
						ref ixLegendBoxIntensityScaleRectTotalUnitsTextWidth,
						ref xPaletteTxtTextEndRight,
						ref yPaletteTxtTextEndRight,
						ref iPaletteExtent);
					// Overwritten on every measured entry, so RPC gets the value for the last
					// palette measured; it stays false if no entry was measured.
					bTopIs0 = this.TXC(palette);
				}

				// Runs once after all entries, turning the final accumulator values into the three
				// column offsets that TSC and SSC later receive by reference.
				this.RPC(legend,
					legend.m_legendBoxIntensityScale,
					yIntSerRect,
					xValueSerRectTextEndRight,
					yValueSerRectTextEndRight,
					xValueSerRectTextEndRight2,
					yValueSerRectTextEndRight2,
					xIntScaleRectTextEndRight,
					yIntScaleRectTextEndRight,
					xIntScaleRectTextEndRight2,
					yIntScaleRectTextEndRight2,
					ixLegendBoxIntensityScaleRectTotalUnitsTextWidth,
					xPaletteTxtTextEndRight,
					yPaletteTxtTextEndRight,
					bTopIs0,
					fontLegendBoxUnitsText,
					(int)fUnitsOffsetInBoGr,
					new YC(this.HY.WB),
					ref ptIntScaleGridColumn1Offset,
					ref ptIntScaleGridColumn2Offset,
					ref ptIntScaleGridColumn3Offset);
			}

			#region Determine size

			bool bSeriesTypeUsed1 = false;
			bool bSeriesTypeUsed2 = false;
			bool bSeriesTypeUsed3 = false;
			bool bSeriesTypeUsed4 = false;
			bool bSeriesTypeUsed5 = false;
			bool bSeriesTypeUsed6 = false;
			bool bSeriesTypeUsed7 = false;
			bool bSeriesTypeUsed8 = false;
			bool bSeriesTypeUsed9 = false;
			bool bSeriesTypeUsed10 = false;
			bool bSeriesTypeUsed11 = false;
			bool bSeriesTypeUsed12 = false;

			// A row is never shorter than the padded minimum or the palette text extent; with a
			// border of 2 the floor is 5 + 7 * 2 = 19.
			ySeriesRectHeight = Math.Max(ySeriesRectHeight, 5 + i2px * 2);
			ySeriesRectHeight = Math.Max(ySeriesRectHeight, yPaletteTxtTextEndRight);

			int iNoCols = 1;
			int iNoRows = 1;
			int iColMultiplierFactor = 1;

			// QPC fixes the grid: iNoCols and iNoRows count cells, iColMultiplierFactor is the
			// pixel width of one column, and each flag records whether its matching title is in
			// use.
			this.QPC(
				legend,
				4,
				serieses,
				new YC(this.HY.WB),
				strSeriesTypeTitle1,
				strSeriesTypeTitle2,
				strSeriesTypeTitle3,
				strSeriesTypeTitle4,
				strSeriesTypeTitle5,
				strSeriesTypeTitle6,
				strSeriesTypeTitle7,
				strSeriesTypeTitle8,
				strSeriesTypeTitle9,
				strSeriesTypeTitle10,
				strSeriesTypeTitle11,
				strSeriesTypeTitle12,
				xPaletteTxtTextEndRight,
				fontLegendBoxSeriesTitle,
				fontLegendBoxCategory,
				ySeriesRectHeight,
				allIntSeries,
				x2pxInternal,
				ref iNoCols,
				ref iNoRows,
				ref iColMultiplierFactor,
				ref bSeriesTypeUsed1,
				ref bSeriesTypeUsed2,
				ref bSeriesTypeUsed3,
				ref bSeriesTypeUsed4,
				ref bSeriesTypeUsed5,
				ref bSeriesTypeUsed6,
				ref bSeriesTypeUsed7,
				ref bSeriesTypeUsed8,
				ref bSeriesTypeUsed9,
				ref bSeriesTypeUsed10,
				ref bSeriesTypeUsed11,
				ref bSeriesTypeUsed12);

			// Size is grid plus padding on both sides; for example 3 rows of 20 and 2 columns of
			// 150 with i2px 7 give 74 by 314.
			iHeight = iNoRows * ySeriesRectHeight + 2 * i2px;
			iWidth = iNoCols * iColMultiplierFactor + 2 * i2px;

			#endregion

			// MOB is called only when the size differs from the one stored by the previous call,
			// and the new size is then stored for the next comparison.
			if (m_iPrevLegendBoxWidth != iWidth || m_iPrevLegendBoxHeight != iHeight)
			{
				m_viewXY.MOB();
				m_iPrevLegendBoxWidth = iWidth;
				m_iPrevLegendBoxHeight = iHeight;
			}

			#region Determine position

			// Default position from the legend's position setting, offset, border width and
			// shadow, measured against the box size just computed.
			PointInt ptCentered = UXC(
				legend.m_position,
				legend.m_offset.m_iX,
				legend.m_offset.m_iY,
				legend.m_iBorderWidth,
				legend.m_shadow,
				iWidth,
				iHeight);

			// When HB is set, the position is recomputed and replaces UXC's result: BB and FB
			// scale the width and height left after the right and bottom margins.
			if (legend.HB)
			{
				float posXPreCents = legend.BB * (SZ - m_viewXY.m_iMarginRight);
				float posYPreCents = legend.FB * (RZ - m_viewXY.m_iMarginBottom);

				// A NaN X in GB keeps the scaled position; otherwise missing IB or JB fall back to
				// the view's first X or Y axis.
				if (!double.IsNaN(legend.GB.X))
				{
					AxisX xAxis = legend.IB;
					AxisY yAxis = legend.JB;
					if (xAxis == null)
					{
						xAxis = m_viewXY.m_listXAxes[0];
					}
					if (yAxis == null)
					{
						yAxis = m_viewXY.m_listYAxes[0];
					}

					// With CB or DB set, X stays at the scaled value; X is mapped through the axis
					// only when both are clear.
					if (legend.CB || legend.DB)
					{
						// No real axis available or not used
					}
					else if (xAxis != null)
					{
						posXPreCents = xAxis.ValueToCoord(legend.GB.X);
					}

					// Y is mapped through the Y axis only when EB is set, so X and Y can be
					// anchored independently.
					if (legend.EB && yAxis != null)
					{
						posYPreCents = yAxis.ValueToCoord(legend.GB.Y);
					}

				}
				// Axis coordinates are truncated, not rounded, to whole pixels.
				ptCentered = new PointInt(
					(int)posXPreCents,
					(int)posYPreCents);

				// QZ is incremented on every call made while this legend is in the Drag mouse
				// state.
				if (legend.K == MouseItemBase.ObjectMouseState.Drag)
				{
					QZ++;
				}
			}

			x = ptCentered.X;
			y = ptCentered.Y;

			#endregion

			//
			// Draw legend box shadow and border etc. graphics.
			//
			KSC(x, y, iWidth, iHeight, i2px, ref legend.m_borderRect, legend.m_shadow,
				legend.m_iBorderWidth, legend.m_colorBorder, legend.m_fill);

			#region Draw legend box items

			// Index into itemsLgtObjs; it advances only for series cells, while iItemTextIndex
			// advances for every cell, headers included.
			int iItemIndex4SeriesMinus = 0;

			// Create texts.
			List<A.FH> itemsLgtTxts = new List<A.FH>();
			// Create references.
			List<object> itemsLgtObjs = new List<object>();

			int iItemTextIndex = 0;

			string strColumnText;

			// Create texts and references.
			{
				// With no series and no intensity entries nothing is drawn, but the viewport is
				// still restored below.
				if (serieses.Count > 0 || allIntSeries.Count > 0)
				{
					strColumnText = "";
					// Texts and objects are parallel lists except that header texts have no
					// object, for example texts "_A", "S1", "S2" with objects S1, S2: text index 1
					// pairs with object index 0.
					if (legend.m_enumCategorization == LegendBoxCategorization.SeriesType)
					{
						this.PPC(
							strSeriesTypeTitle1,
							strSeriesTypeTitle2,
							strSeriesTypeTitle3,
							strSeriesTypeTitle4,
							strSeriesTypeTitle5,
							strSeriesTypeTitle6,
							strSeriesTypeTitle7,
							strSeriesTypeTitle8,
							strSeriesTypeTitle9,
							strSeriesTypeTitle10,
							strSeriesTypeTitle11,
							strSeriesTypeTitle12,
							bSeriesTypeUsed1,
							bSeriesTypeUsed2,
							bSeriesTypeUsed3,
							bSeriesTypeUsed4,
							bSeriesTypeUsed5,
							bSeriesTypeUsed6,
							bSeriesTypeUsed7,
							bSeriesTypeUsed8,
							bSeriesTypeUsed9,
							bSeriesTypeUsed10,
							bSeriesTypeUsed11,
							bSeriesTypeUsed12,
							itemsLgtTxts,
							itemsLgtObjs);
					}
					else if (legend.m_enumCategorization == LegendBoxCategorization.YAxes)
					{
						// One header text per Y axis, then each series of that axis for which VOB
						// returns true, with its text and object added together.
						foreach (AxisY yAxis in m_viewXY.m_listYAxes)
						{
							itemsLgtTxts.Add(new A.FH(A.DK.B(24305) + yAxis.m_title.m_strTitleText, SysCad.RectangleF.Empty));
							System.Collections.Generic.IList<SeriesXY.SeriesBaseXY> yAxisSeriesList = m_viewXY.GetSeriesOfAxisY(yAxis);
							foreach (SeriesXY.SeriesBaseXY serie in yAxisSeriesList)
							{
								string strText;
								if (serie.VOB(out strText))
								{
									itemsLgtTxts.Add(new A.FH(strText, SysCad.RectangleF.Empty));
									itemsLgtObjs.Add(serie);
								}
							}
						}
						// Rendering layers are listed after all axis groups, and only intensity
						// layers that show text are added.
						foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.AFB)
						{ // Only Intensity layer is supported.
							if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
							{
								Views.ViewXY.PersistentSeriesRenderingIntensityLayer serie = layer as Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
								if (serie.m_bShowTextInLegendBox)
								{
									itemsLgtTxts.Add(new A.FH(serie.m_titleItem.m_strTitleText, SysCad.RectangleF.Empty));
									itemsLgtObjs.Add(layer);
								}
							}
						}
					}
					else
					{
						// With no categorization, series whose VOB returns true come first and
						// intensity layers follow; no header texts are added.
						foreach (SeriesXY.SeriesBaseXY serie in serieses)
						{
							string strText;
							if (serie.VOB(out strText))
							{
								itemsLgtTxts.Add(new A.FH(strText, SysCad.RectangleF.Empty));
								itemsLgtObjs.Add(serie);
							}


						}
						foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.AFB)
						{ // Only Intensity layer is supported.
							if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
							{
								Views.ViewXY.PersistentSeriesRenderingIntensityLayer serie = layer as Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
								if (serie.m_bShowTextInLegendBox)
								{
									itemsLgtTxts.Add(new A.FH(serie.m_titleItem.m_strTitleText, SysCad.RectangleF.Empty));
									itemsLgtObjs.Add(layer);
								}
							}
						}
					}

					//
					// Draw legend box items.
					//
					if (legend.m_layout == LegendBoxLayout.Automatic ||
						legend.m_layout == LegendBoxLayout.HorizontalRowSpan)
					{
						#region Normal

						// Text items created while walking the cells are collected here and passed
						// to HY.LB in a single call after the loops.
						List<A.HH> listAddLater = new List<A.HH>();

						// Automatic and HorizontalRowSpan layouts fill the grid row by row, with
						// columns in the inner loop.
						for (int iy = 0; iy < iNoRows; iy++)
						{
							for (int ix = 0; ix < iNoCols; ix++)
							{
								// Each break leaves only the inner loop; once either list runs
								// out, the remaining rows end at once, so a header with no object
								// left after it is not drawn.
								if (iItemTextIndex >= itemsLgtTxts.Count)
								{
									break;
								}
								if (iItemIndex4SeriesMinus >= itemsLgtObjs.Count)
								{
									break;
								}
								bool bSerie;
								// Only a leading underscore marks a category header; it is dropped
								// from the displayed name, and the header uses the category font
								// and color.
								if (itemsLgtTxts[iItemTextIndex].A != null &&
									itemsLgtTxts[iItemTextIndex].A.Length > 0 &&
									itemsLgtTxts[iItemTextIndex].A[0] == '_')
								{
									bSerie = false;

									string strCategoryName = itemsLgtTxts[iItemTextIndex].A.Substring(1, itemsLgtTxts[iItemTextIndex].A.Length - 1);
									A.HH hh = new A.HH(
										legend,
										null,
										strCategoryName,
										new PointFloat(
											(float)((int)i2px + ix * (int)iColMultiplierFactor + x),
											(float)((int)i2px + iy * (int)ySeriesRectHeight + y + (int)ySeriesRectHeight / 2 - (int)7)),
										fontLegendBoxCategory,
										legend.m_colorCategory,
										Alignment.Far,
										Alignment.Far,
										0,
										ref itemsLgtTxts[iItemTextIndex].B);
									hh.J = HY.WB(
										strCategoryName,
										fontLegendBoxCategory);
									listAddLater.Add(hh);
								}
								else
								{
									bSerie = true;
									// Series cells take the next object, so the object index must
									// stay aligned with the non-header texts.
									object objectSerie = itemsLgtObjs[iItemIndex4SeriesMinus];

									SysCad.Color serieTitleColor = legend.m_colorSeriesTitle;
									// When series title colors are on, SeriesBaseXY entries use
									// WOB and intensity layers use their title item color;
									// anything else keeps the legend's title color.
									if (legend.m_bUseSeriesTitlesColors)
									{
										if (objectSerie is SeriesXY.SeriesBaseXY)
										{
											serieTitleColor = (objectSerie as SeriesXY.SeriesBaseXY).WOB();
										}
										else if (objectSerie is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
										{
											serieTitleColor = (objectSerie as Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
										}
									}

									// Row top is the box top plus padding plus the row offset plus
									// 4; the text top centers the title font height within the
									// row.
									int iyCurSerieRectTop = (int)y + (int)i2px + iy * (int)ySeriesRectHeight + 4;
									int iyCurSerieRectHeight = (int)y + (int)i2px + iy * (int)ySeriesRectHeight + (int)ySeriesRectHeight / 2
										- (int)ySeriesTitleMaxHeight / 2;

									int ixCurSerieRectLeft = (int)x + (int)i2px + ix * (int)iColMultiplierFactor;
									int ixCurSerieRectRight = ixCurSerieRectLeft;
									int ix2pxEnd = ixCurSerieRectLeft;

									// Checkboxes push the text start right by YV plus a 4-pixel
									// gap, while ixCurSerieRectRight keeps the cell's left edge
									// for the checkbox itself.
									if (legend.m_bShowCheckboxes)
									{
										ixCurSerieRectLeft = ixCurSerieRectRight + YV + 4;
									}

									// Grid and mesh series go to TSC with their own visibility,
									// contour width, tone color and fill style; the layer branch
									// below passes fixed values instead.
									if (objectSerie is SeriesXY.IntensityGridSeries ||
										objectSerie is SeriesXY.IntensityMeshSeries)
									{
										SeriesXY.IntensitySeriesBase serie = objectSerie as SeriesXY.IntensitySeriesBase;
										this.TSC(
											(int)x + ix * (int)iColMultiplierFactor,
											(int)y + iy * (int)ySeriesRectHeight,
											ixCurSerieRectRight,
											iyCurSerieRectTop,
											serie,
											fontLegendBoxSeriesTitle,
											ixCurSerieRectLeft,
											iyCurSerieRectHeight - (int)ySeriesRectHeight / 2 + ySeriesTitleMaxHeight / 2,
											serie.m_bVisible,
											serie.m_bShowInLegendBox,
											serie.m_contourLineStyle.m_fWidth,
											serie.m_toneColor,
											SeriesXY.IntensityMeshSeries.GetSurfaceMeshFillStyle(serie),
											serie.m_title,
											serie.m_palette,
											serie.m_strLegendBoxValuesFormat,
											serie.m_strUnitsText,
											4,
											iPaletteExtent,
											ref ptIntScaleGridColumn1Offset,
											ref ptIntScaleGridColumn2Offset,
											ref ptIntScaleGridColumn3Offset,
											itemsLgtTxts,
											listAddLater,
											legend);
									}
									else if (objectSerie is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
									{
										Views.ViewXY.PersistentSeriesRenderingIntensityLayer serie =
											objectSerie as Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
										this.TSC(
											(int)x + ix * (int)iColMultiplierFactor,
											(int)y + iy * (int)ySeriesRectHeight,
											ixCurSerieRectRight,
											iyCurSerieRectTop,
											serie,
											fontLegendBoxSeriesTitle,
											ixCurSerieRectLeft,
											iyCurSerieRectHeight - (int)ySeriesRectHeight / 2 + ySeriesTitleMaxHeight / 2,
											true,
											serie.m_bShowTextInLegendBox,
											0,
											SysCad.Color.White,
											SurfaceFillStyle.Paletted,
											serie.m_titleItem.MLB,
											serie.m_palette,
											serie.m_strLegendBoxValuesFormat,
											serie.m_strUnitsText,
											4,
											iPaletteExtent,
											ref ptIntScaleGridColumn1Offset,
											ref ptIntScaleGridColumn2Offset,
											ref ptIntScaleGridColumn3Offset,
											itemsLgtTxts,
											listAddLater,
											legend);
									}
									else
									{
										// An icon takes 20 pixels plus a 4-pixel gap, and ix2pxEnd
										// keeps where the icon starts.
										if (legend.m_bShowIcons)
										{
											ix2pxEnd = ixCurSerieRectLeft;
											ixCurSerieRectLeft = ix2pxEnd + 20 + 4;
										}
										// DTC draws an ordinary series cell; the 20 by 20 is the
										// icon size, and the icon is centered vertically on the
										// row.
										DTC(
											legend,
											objectSerie as SeriesXY.SeriesBaseXY,
											itemsLgtTxts[iItemTextIndex].A,
											serieTitleColor,
											fontLegendBoxSeriesTitle,
											ixCurSerieRectRight,
											iyCurSerieRectTop + (int)ySeriesRectHeight / 2 - 7 - 4,
											YV,
											ix2pxEnd,
											(int)y + (int)i2px + iy * (int)ySeriesRectHeight + (int)ySeriesRectHeight / 2,
											20,
											20,
											ixCurSerieRectLeft - 2,
											iyCurSerieRectHeight,
											legend.m_bShowCheckboxes,
											ref listAddLater);
									}
								}
								// Headers do not advance the object index, which keeps texts and
								// objects paired.
								if (bSerie)
								{
									iItemIndex4SeriesMinus++;
								}
								iItemTextIndex++;
							}
						}

						HY.LB(listAddLater);

						#endregion
					}
					else
					{
						#region Horizontal or Custom

						List<A.HH> listAddLater = new List<A.HH>();

						// The other layouts fill the grid column by column, with rows in the inner
						// loop, so list order runs down each column first.
						for (int ix = 0; ix < iNoCols; ix++)
						{
							for (int iy = 0; iy < iNoRows; iy++)
							{
								if (iItemTextIndex >= itemsLgtTxts.Count)
								{
									break;
								}
								if (iItemIndex4SeriesMinus >= itemsLgtObjs.Count)
								{
									break;
								}
								bool bSerie;
								if (itemsLgtTxts[iItemTextIndex].A != null &&
									itemsLgtTxts[iItemTextIndex].A.Length > 0 &&
									itemsLgtTxts[iItemTextIndex].A[0] == '_')
								{
									bSerie = false;

									string strCategoryName = itemsLgtTxts[iItemTextIndex].A.Substring(1, itemsLgtTxts[iItemTextIndex].A.Length - 1);
									A.HH hh = new A.HH(
										legend,
										null,
										strCategoryName,
										new PointFloat(
											(float)((int)i2px + ix * (int)iColMultiplierFactor + x),
											(float)((int)i2px + iy * (int)ySeriesRectHeight + y + (int)ySeriesRectHeight / 2 - (int)7)),
										fontLegendBoxCategory,
										legend.m_colorCategory,
										Alignment.Far,
										Alignment.Far,
										0,
										ref itemsLgtTxts[iItemTextIndex].B);
									hh.J = HY.WB(
										strCategoryName,
										fontLegendBoxCategory);
									listAddLater.Add(hh);
								}
								else
								{
									object serie = itemsLgtObjs[iItemIndex4SeriesMinus];
									bSerie = true;
									SysCad.Color serieTitleColor = legend.m_colorSeriesTitle;
									// Here only SeriesBaseXY entries take their own title color;
									// intensity layers keep the legend's title color.
									if (legend.m_bUseSeriesTitlesColors && serie is SeriesXY.SeriesBaseXY)
									{
										serieTitleColor = (serie as SeriesXY.SeriesBaseXY).WOB();
									}

									// y2px is the row top without the extra 4 used in the
									// row-major layout; x2pxTmp keeps the cell's left edge before
									// any checkbox shift.
									int y2px = (int)y + (int)i2px + iy * (int)ySeriesRectHeight;

									int x2px = (int)i2px + ix * (int)iColMultiplierFactor + x;
									int x2pxTmp = x2px;
									int x2pxCurSerieRectTextLeftStart = x2px;
									if (legend.m_bShowCheckboxes)
									{
										x2px = x2pxTmp + YV + 4;
									}
									int y2pxCurSerieRectTextCenterY = (int)i2px + iy * (int)ySeriesRectHeight + y + (int)ySeriesRectHeight / 2 - (int)ySeriesTitleMaxHeight / 2;

									// Intensity cells go to SSC here instead of TSC, which also
									// receives xValueSerRectTextEndRight and false.
									if (serie is SeriesXY.IntensityGridSeries ||
										serie is SeriesXY.IntensityMeshSeries)
									{
										SeriesXY.IntensitySeriesBase serieInternal = serie as SeriesXY.IntensitySeriesBase;
										this.SSC(
											(int)x + ix * (int)iColMultiplierFactor,
											(int)y + iy * (int)ySeriesRectHeight,
											serieInternal,
											fontLegendBoxSeriesTitle,
											xValueSerRectTextEndRight,
											false,
											(int)x2pxTmp,
											(int)y2px,
											serieInternal.m_bVisible,
											serieInternal.m_bShowInLegendBox,
											serieInternal.m_contourLineStyle.m_fWidth,
											serieInternal.m_toneColor,
											SeriesXY.IntensityMeshSeries.GetSurfaceMeshFillStyle(serieInternal),
											serieInternal.m_title,
											serieInternal.m_palette,
											serieInternal.m_strUnitsText,
											4,
											iPaletteExtent,
											ref ptIntScaleGridColumn1Offset,
											ref ptIntScaleGridColumn2Offset,
											ref ptIntScaleGridColumn3Offset,
											itemsLgtTxts,
											listAddLater,
											legend);
									}
									else if (serie is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
									{
										Views.ViewXY.PersistentSeriesRenderingIntensityLayer serieInternal = serie as Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
										this.SSC(
											(int)x + ix * (int)iColMultiplierFactor,
											(int)y + iy * (int)ySeriesRectHeight,
											serieInternal,
											fontLegendBoxSeriesTitle,
											xValueSerRectTextEndRight,
											false,
											(int)x2pxTmp,
											(int)y2px,
											true,
											serieInternal.m_bShowTextInLegendBox,
											0,
											SysCad.Color.White,
											SurfaceFillStyle.Paletted,
											serieInternal.m_titleItem.MLB,
											serieInternal.m_palette,
											serieInternal.m_strUnitsText,
											4,
											iPaletteExtent,
											ref ptIntScaleGridColumn1Offset,
											ref ptIntScaleGridColumn2Offset,
											ref ptIntScaleGridColumn3Offset,
											itemsLgtTxts,
											listAddLater,
											legend);
									}
									else
									{
										// As in the row-major branch, icons take 20 pixels plus a
										// 4-pixel gap, and the text starts after them.
										if (legend.m_bShowIcons)
										{
											x2pxCurSerieRectTextLeftStart = x2px;
											x2px = x2pxCurSerieRectTextLeftStart + 20 + 4;
										}
										DTC(
											legend,
											serie as SeriesXY.SeriesBaseXY,
											itemsLgtTxts[iItemTextIndex].A,
											serieTitleColor,
											fontLegendBoxSeriesTitle,
											x2pxTmp,
											y2px + (int)ySeriesRectHeight / 2 - 7,
											YV,
											x2pxCurSerieRectTextLeftStart,
											(int)y + (int)i2px + iy * (int)ySeriesRectHeight + (int)ySeriesRectHeight / 2,
											20,
											20,
											x2px,
											y2pxCurSerieRectTextCenterY,
											legend.m_bShowCheckboxes,
											ref listAddLater);
									}
								}

								// Same index rule as above: only series cells move the object
								// index.
								if (bSerie)
								{
									iItemIndex4SeriesMinus++;
								}
								iItemTextIndex++;
							}
						}

						// The deferred text items collected for this layout are passed on in one
						// call after all cells.
						HY.LB(listAddLater);

						#endregion
					}
				}

				// Restore viewport.
				m_viewXY.DFB = rectRefineChartViewRect;
				// Called after the view rectangle is restored, with GDIRectFEmpty as its argument.
				HY.NB(this.GDIRectFEmpty);
			}
			#endregion

		}

		/// <summary>
		/// Paints the legend frame at (iX2px, iY2px) with the given size: an optional solid shadow,
		/// then the fill and outer border. The view's DFB is widened for the drawing and restored
		/// afterwards, and the frame bounds are returned through rectBounds.
		/// </summary>
		internal void KSC(
			int iX2px,
			int iY2px,
			int iWidth2px,
			int iHeight2px,
			int i2px,
			ref SysCad.Rectangle rectBounds,
			Shadow shadow,
			int borderWidthEnlargement,
			SysCad.Color borderColor,
			Fill fill)
		{
			// Kept so DFB can be put back after the frame is drawn, whatever rectangle was set for
			// the drawing.
			var saveScissorRect = this.m_viewXY.DFB;

			// The rectangle is padded by i2px on each side; for 200 by 80 with i2px 7, it becomes
			// 214 by 94 before the shadow is added.
			int iWidthNew = iWidth2px + i2px * 2;
			int iHeightNew = iHeight2px + i2px * 2;

			int xNew = iX2px;
			int yNew = iY2px;

			// A shadow grows the rectangle by its offset magnitudes, and a negative offset also
			// moves the origin; offset (3, -4) on the example gives 217 by 98 starting 4 pixels
			// higher.
			if (shadow.m_bVisible)
			{
				iWidthNew += Math.Abs(shadow.m_offset.m_iX);
				iHeightNew += Math.Abs(shadow.m_offset.m_iY);
				if (shadow.m_offset.m_iX < 0)
				{
					xNew += shadow.m_offset.m_iX;
				}
				if (shadow.m_offset.m_iY < 0)
				{
					yNew += shadow.m_offset.m_iY;
				}
			}
			// The origin moves back by i2px so the padding lies on both sides: origin (100, 50)
			// with the shadow above becomes (93, 39).
			m_viewXY.DFB =
				new SysCad.Rectangle(xNew - i2px, yNew - i2px, iWidthNew, iHeightNew);
			// The shadow is a solid rectangle in the shadow color, moved by the shadow offset and
			// widened by the border width on every side, so it matches the outer edge of the
			// border.
			if (shadow.m_bVisible)
			{
				Fill sFFsF = new Fill((IChartNode)null);
				sFFsF.m_color = shadow.m_color;
				sFFsF.m_enumStyle = RectFillStyle.ColorOnly;
				sFFsF.m_enumGradientFillType = GradientFill.Solid;
				this.HSC(
						new SysCad.Rectangle(iX2px + shadow.m_offset.m_iX - borderWidthEnlargement, iY2px + shadow.m_offset.m_iY - borderWidthEnlargement, iWidth2px + borderWidthEnlargement * 2, iHeight2px + borderWidthEnlargement * 2),
						sFFsF,
						true);
			}

			// The box is drawn through BSC with a half-pixel pattern shift and an outer border of
			// width borderWidthEnlargement, both edge colors being borderColor.
			PointFloat patternShift = new PointFloat(0.5f, 0.5f);
			SysCad.RectangleF rectDrawn = new SysCad.RectangleF(iX2px, iY2px, iWidth2px, iHeight2px);
			this.BSC(
				rectDrawn,
				patternShift,
				fill,
				true,
				SysCad.RectangleF.Empty,
				0,
				BorderType.Outer,
				borderWidthEnlargement,
				borderColor,
				borderColor);

			// Restore viewport.
			this.m_viewXY.DFB = saveScissorRect;

			// Bounds exclude padding, border and shadow; this is the rectangle JSC stores in the
			// legend's m_borderRect and that is passed to HY.NB.
			rectBounds = new SysCad.Rectangle(iX2px, iY2px, iWidth2px, iHeight2px);
			HY.NB(rectBounds);
		}

	}
}
