/*
 * Lays out and emits the XY view's legend box. FMC gathers the ordinary 2D series, the intensity
 * series and the persistent rendering layers, and hands palette measurements to MAC/MJC and row
 * and column sizing to LJC. It then positions the box, has GMC draw its shadow and background, and
 * builds a list of draw items that goes to ER.LB in one call. Both methods save m_viewXY.ZOB on
 * entry and put it back before returning. The box size is cached in m_iPrevLegendBoxWidth/Height
 * so that m_viewXY.JRB runs only when the size changes.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Top level control for creating charts in LightningChart Ultimate library.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		//=================================================================================
		//=================================================================================
		//
		//		MODULE FUNCTIONS HERE
		//
		//=================================================================================


		#region [Module Functions]

		private void FMC()
		{
			// Nothing is drawn and the cached size is left untouched when there is no legend box,
			// the box is hidden, or ER is null.
			if (m_viewXY.m_legendBox == null || !m_viewXY.m_legendBox.m_bVisible || ER == null)
			{
				return;
			}
			// This copy of ZOB is restored at the end of the method, so any change made while the
			// box is laid out does not leak into later drawing.
			Rectangle viewRect = new Rectangle(m_viewXY.ZOB.X, m_viewXY.ZOB.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
			LegendBoxXY legendBox = m_viewXY.m_legendBox;
			// The padding applies on every side. For example, a border width of 2 gives 7, which
			// adds 14 pixels to each dimension of the box.
			int legendBoxPadding = 5 + legendBox.m_iBorderWidth;// 5 padding around everything inside box
			IList<SeriesBaseXY> _lstSeries = m_viewXY.GetAll2DSeries();
			// These label strings are used twice: LJC uses them to size the grid and KJC uses them
			// to build the category entries.
			string strCategoryLabelX_XAxisName = A.TI.B(25069);
			string strCategoryLabelX_YAxisName = A.TI.B(25098);
			string strCategoryLabelX_ZAxisName = A.TI.B(25121);
			string strCategoryLabelX_SeriesType = A.TI.B(25144);
			string strCategoryLabelX_MarkerType = A.TI.B(25173);
			string strCategoryLabelX_PointLineStrokeStyleType = A.TI.B(25182);
			string strCategoryLabelX_FillStyleType = A.TI.B(25193);
			string strCategoryLabelX_DataPatternType = A.TI.B(25204);
			string strCategoryLabelX_SeriesVisibility = A.TI.B(25225);
			string strCategoryLabelX_PointLineEffectsType = A.TI.B(25256);
			string strCategoryLabelX_YAxisScrollingScreenPos = A.TI.B(25289);

			string strCategoryLabelX_PaletteSteps = A.TI.B(25306);

			// The palette sizes stay zero when nothing with a palette is shown, so the row height
			// and column width then come from text alone.
			int iPaletteTitleOffset = 0;
			int iPaletteTitleWidth = 0;
			int iPaletteTitleHeight = 0;
			int iPaletteItemWidth = 0;
			int iPaletteItemHeight = 0;
			int iPaletteRowCount = 0;

			// MJC fills these points by ref, and PMC/OMC read and update them for each palette
			// item.
			PointInt pntSeriesCheckBoxTopLeft = default(PointInt);
			PointInt pntIconTopLeft = default(PointInt);
			PointInt pntSeriesTextTopLeft = default(PointInt);
			Font fontSeriesItemTitleText = legendBox.m_fontSeriesTitle;
			Font fontCategoryLabelX = legendBox.m_fontCategory;
			Font fontUnitsText = legendBox.m_fontUnitsText;
			Font fontValueText = legendBox.m_fontValueText;
			int iXPos;
			int iYPos;


			// Set size limits to meaningful values.
			int iHeightSeriesItemTitleText = (int)ER.WB(A.TI.B(19662), fontSeriesItemTitleText).Height;
			int iHeightCategoryLabelX = (int)ER.WB(A.TI.B(19662), fontCategoryLabelX).Height;


			// With categorization on, a row must fit the taller of the title text and the category
			// label. For example, heights of 13 and 15 give 15.
			int iRowHeightApprox = iHeightSeriesItemTitleText;
			if (legendBox.m_enumCategorization != LegendBoxCategorization.None)
			{
				iRowHeightApprox = Math.Max(iHeightSeriesItemTitleText, iHeightCategoryLabelX);
			}

			// Create list of all 2D palletted series + persistent
			if (m_viewXY.WOB == null)
			{
				// WOB is created on demand so that the counts and loops below never meet a null
				// list.
				m_viewXY.WOB = new List<PersistentSeriesRenderingLayerBase>();
			}

			List<IntensitySeriesBase> lst2DPalletedSeries = new List<IntensitySeriesBase>(m_viewXY.GetAllIntensitySeries());

			// The order is intensity series first and persistent layers after them, and the
			// capacity is preset to the sum of both counts.
			List<object> _lstPalettedSeriesAndPersistent = new List<object>(lst2DPalletedSeries.Count + m_viewXY.WOB.Count);

			_lstPalettedSeriesAndPersistent.AddRange(lst2DPalletedSeries.ToArray());
			_lstPalettedSeriesAndPersistent.AddRange(m_viewXY.WOB.ToArray());

			// The increment comes before the visibility check, so persistent intensity layers
			// hidden from the legend are still counted for LJC.
			int iPersistentLayerCount = 0;

			// Following logic on whether palettes are drawn as image or horizontal/vertical bars assumes only 1 palette is 
			// shown. If some logic requires multiple visible palettes, legend box layout calculations below will not 
			// function as expected.
			if (0 < _lstPalettedSeriesAndPersistent.Count)
			{
				int iValueTextWidth = 0;
				int iValueTextHeight = 0;
				int iUnitsTextWidth = 0;
				int iUnitsTextHeight = 0;
				int iScaleWidth = 0;
				int iScaleHeight = 0;
				int iScaleStepCount = 0;
				// The value text rectangle starts out twice the scale border width wide, one
				// border width for each side.
				int iRectValueTextWidth = legendBox.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;

				// Each processed palette overwrites this flag, so only the result of PAC for the
				// last shown palette reaches MJC.
				bool bDone_Min = false;
				foreach (object o in _lstPalettedSeriesAndPersistent)
				{
					ValueRangePalette palette = null;
					Arction.LightningChartUltimate.Titles.BorderedFilledTitle titleItem = null;
					string strUnitsText = "";

					// An intensity series hidden from the legend is skipped before anything is
					// measured. Objects of any other type fall through to the final continue.
					if (o is IntensitySeriesBase)
					{
						IntensitySeriesBase ips = o as IntensitySeriesBase;
						if (!ips.m_bShowInLegendBox)
						{
							continue;
						}
						palette = ips.m_palette;
						titleItem = ips.m_title;
						strUnitsText = ips.m_strUnitsText;
					}
					else if (o is PersistentSeriesRenderingIntensityLayer)
					{
						iPersistentLayerCount++;

						PersistentSeriesRenderingIntensityLayer persistentLayer = o as PersistentSeriesRenderingIntensityLayer;
						if (!persistentLayer.m_bShowTextInLegendBox)
						{
							continue;
						}
						palette = persistentLayer.m_palette;
						titleItem = persistentLayer.m_titleItem.LJB;
						strUnitsText = persistentLayer.m_strUnitsText;
					}
					else
					{
						continue;
					}



					// Get rectangle size for this palette.
					MAC(legendBox, legendBox.m_legendBoxIntensityScale, legendBox.m_layout, 4, fontSeriesItemTitleText, fontUnitsText, fontValueText, iRectValueTextWidth, o, palette, titleItem, strUnitsText, ER.WB,
						ref iValueTextWidth, ref iPaletteTitleOffset, ref iValueTextHeight, ref iPaletteTitleWidth, ref iUnitsTextWidth, ref iPaletteTitleHeight, ref iUnitsTextHeight, ref iScaleWidth, ref iScaleHeight, ref iScaleStepCount, ref iPaletteItemWidth, ref iPaletteItemHeight, ref iPaletteRowCount);
					bDone_Min = PAC(palette);
				}

				// This call runs whenever the combined list is non-empty, even if every entry in
				// it was skipped above.
				MJC(legendBox, legendBox.m_legendBoxIntensityScale, iValueTextWidth, iPaletteTitleOffset, iValueTextHeight, iPaletteTitleWidth,
					iUnitsTextWidth, iPaletteTitleHeight, iUnitsTextHeight, iScaleWidth, iScaleHeight,
					iScaleStepCount, iPaletteItemWidth, iPaletteItemHeight, bDone_Min, fontUnitsText, iRectValueTextWidth, ER.WB,
					ref pntSeriesCheckBoxTopLeft, ref pntIconTopLeft, ref pntSeriesTextTopLeft);
			}

			// The row height has a floor of 5 plus twice the padding, which is 15 for padding 5.
			// It is then raised to the palette item height so a palette row is not clipped.
			iRowHeightApprox = Math.Max(iRowHeightApprox, 5 + legendBoxPadding * 2);
			iRowHeightApprox = Math.Max(iRowHeightApprox, iPaletteItemHeight);

			// These defaults of one column, one row and width 1 stand unless LJC changes them by
			// ref.
			int iColumnsRequired = 1;
			int iRowsRequired = 1;
			int iColumnWidth = 1;
			// LJC sets these flags, and KJC later reads them to decide which category entries to
			// add.
			bool bShowCategoryXAxisName = false;
			bool bShowCategoryYAxisName = false;
			bool bShowCategoryZAxisName = false;
			bool bShowCategorySeriesType = false;
			bool bShowCategoryMarkerType = false;
			bool bShowCategoryPointLineStrokeStyleType = false;
			bool bShowCategoryFillStyleType = false;
			bool bShowCategoryDataPatternType = false;
			bool bShowCategorySeriesVisibility = false;
			bool bShowCategoryPointLineEffectsType = false;
			bool bShowCategoryYAxisScrollingScreenPos = false;
			bool bShowCategoryPaletteSteps = false;

			LJC(legendBox, 4, _lstSeries, ER.WB,
				strCategoryLabelX_XAxisName, strCategoryLabelX_YAxisName, strCategoryLabelX_ZAxisName, strCategoryLabelX_SeriesType,
				strCategoryLabelX_MarkerType, strCategoryLabelX_PointLineStrokeStyleType, strCategoryLabelX_FillStyleType, strCategoryLabelX_DataPatternType,
				strCategoryLabelX_SeriesVisibility, strCategoryLabelX_PointLineEffectsType, strCategoryLabelX_YAxisScrollingScreenPos, strCategoryLabelX_PaletteSteps,
				iPaletteItemWidth, fontSeriesItemTitleText, fontCategoryLabelX, iRowHeightApprox, _lstPalettedSeriesAndPersistent, iPersistentLayerCount,
				ref iColumnsRequired, ref iRowsRequired, ref iColumnWidth,
				ref bShowCategoryXAxisName, ref bShowCategoryYAxisName, ref bShowCategoryZAxisName, ref bShowCategorySeriesType,
				ref bShowCategoryMarkerType, ref bShowCategoryPointLineStrokeStyleType, ref bShowCategoryFillStyleType, ref bShowCategoryDataPatternType,
				ref bShowCategorySeriesVisibility, ref bShowCategoryPointLineEffectsType, ref bShowCategoryYAxisScrollingScreenPos, ref bShowCategoryPaletteSteps);

			// For example, 3 rows of 16 pixels with padding 6 give a height of 3*16 + 12 = 60.
			int iLegendBoxHeight = iRowsRequired * iRowHeightApprox + 2 * legendBoxPadding;
			int iLegendBoxWidth = iColumnsRequired * iColumnWidth + 2 * legendBoxPadding;
			// JRB runs only when the size differs from the previous layout. The cache is updated
			// afterwards so the next call compares against this size.
			if (iLegendBoxWidth != m_iPrevLegendBoxWidth || iLegendBoxHeight != m_iPrevLegendBoxHeight)
			{
				m_viewXY.JRB();
				m_iPrevLegendBoxWidth = iLegendBoxWidth;
				m_iPrevLegendBoxHeight = iLegendBoxHeight;
			}

			// QAC gives the default position from the anchor, offset, border and shadow. The block
			// below can override it.
			PointInt pntPosition = QAC(legendBox.m_position, legendBox.m_offset.m_iX, legendBox.m_offset.m_iY, legendBox.m_iBorderWidth, legendBox.m_shadow, iLegendBoxWidth, iLegendBoxHeight);
			if (legendBox.BB)
			{
				// When BB is set, the position is a fraction of the extent less the margin. For
				// example, P = 0.5 with QM = 800 and a right margin of 50 gives x = 375.
				float fX = legendBox.P * (QM - m_viewXY.m_iMarginRight);
				float fY = legendBox.V * (PM - m_viewXY.m_iMarginBottom);
				// A non-NaN AB.X switches the box to axis values. When CB or DB is null, the first
				// X or Y axis of the view is used instead.
				if (!double.IsNaN(legendBox.AB.X))
				{
					AxisX axisX = legendBox.CB;
					AxisY axisY = legendBox.DB;
					if (axisX == null)
					{
						axisX = m_viewXY.m_listXAxes[0];
					}
					if (axisY == null)
					{
						axisY = m_viewXY.m_listYAxes[0];
					}
					// X comes from the axis only when Q and T are both false, and Y only when U is
					// true. Otherwise the fractional value from above stays.
					if (!legendBox.Q && !legendBox.T && axisX != null)
					{
						fX = axisX.ValueToCoord(legendBox.AB.X);
					}
					if (legendBox.U && axisY != null)
					{
						fY = axisY.ValueToCoord(legendBox.AB.Y);
					}
				}
				// The float coordinates are truncated toward zero when converted to integer
				// pixels.
				pntPosition = new PointInt((int)fX, (int)fY);
				// OM is incremented on every layout pass while the box is in the drag state.
				if (legendBox.C == MouseItemBase.ObjectMouseState.Drag)
				{
					OM++;
				}
			}
			iXPos = pntPosition.X;
			iYPos = pntPosition.Y;
			// GMC draws the background before any item so that the items land on top of it. It
			// also writes the border rectangle back into the legend box.
			GMC(iXPos, iYPos, iLegendBoxWidth, iLegendBoxHeight, legendBoxPadding, ref legendBox.m_borderRect, legendBox.m_shadow, legendBox.m_iBorderWidth, legendBox.m_colorBorder, legendBox.m_fill);

			int iObjectIndex = 0;
			// lstItems holds every text entry, including category headers, while lstObjects holds
			// only series and layers. iItemIndex advances for every cell, but iObjectIndex
			// advances only for cells that are not headers.
			List<A.EH> lstItems = new List<A.EH>();
			List<object> lstObjects = new List<object>();
			int iItemIndex = 0;
			bool bIsObject;
			Color colorTitle;
			string strCategory;
			int iTextX = 0;

			// When both lists are empty, no items are emitted, although the background has already
			// been drawn.
			if (_lstSeries.Count > 0 || _lstPalettedSeriesAndPersistent.Count > 0)
			{
				string strTitle = "";
				if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
				{
					KJC(strCategoryLabelX_XAxisName, strCategoryLabelX_YAxisName, strCategoryLabelX_ZAxisName, strCategoryLabelX_SeriesType,
						strCategoryLabelX_MarkerType, strCategoryLabelX_PointLineStrokeStyleType, strCategoryLabelX_FillStyleType, strCategoryLabelX_DataPatternType,
						strCategoryLabelX_SeriesVisibility, strCategoryLabelX_PointLineEffectsType, strCategoryLabelX_YAxisScrollingScreenPos, strCategoryLabelX_PaletteSteps,
						bShowCategoryXAxisName, bShowCategoryYAxisName, bShowCategoryZAxisName, bShowCategorySeriesType,
						bShowCategoryMarkerType, bShowCategoryPointLineStrokeStyleType, bShowCategoryFillStyleType, bShowCategoryDataPatternType,
						bShowCategorySeriesVisibility, bShowCategoryPointLineEffectsType, bShowCategoryYAxisScrollingScreenPos, bShowCategoryPaletteSteps,
						lstItems, lstObjects);
				}
				else if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes)
				{
					// For each Y axis, an entry built from A.TI.B(14457) and the axis title goes
					// into lstItems with no matching object, followed by that axis's series.
					foreach (AxisY axisY in m_viewXY.m_listYAxes)
					{
						lstItems.Add(new A.EH(A.TI.B(14457) + axisY.m_title.m_strTitleText, new RectangleF()));
						IList<SeriesBaseXY> lstSeriesOfAxis = m_viewXY.GetSeriesOfAxisY(axisY);
						foreach (SeriesBaseXY series in lstSeriesOfAxis)
						{
							// DRB decides whether a series gets an entry and returns its title
							// through the out parameter. The item and the object are added
							// together so the two indexes stay aligned.
							if (series.DRB(out strTitle))
							{
								lstItems.Add(new A.EH(strTitle, new RectangleF()));
								lstObjects.Add(series);
							}
						}
					}
					// Persistent layers are appended after all the axes, so they are not grouped
					// under any axis entry.
					foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.WOB)
					{
						if (layer is PersistentSeriesRenderingIntensityLayer)
						{
							PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
							if (intensityLayer.m_bShowTextInLegendBox)
							{
								lstItems.Add(new A.EH(intensityLayer.m_titleItem.m_strTitleText, new RectangleF()));
								lstObjects.Add(layer);
							}
						}
					}
				}
				else
				{
					// Without axis grouping, the series and the shown persistent layers form one
					// flat list in the order of _lstSeries, then WOB.
					foreach (SeriesBaseXY series in _lstSeries)
					{
						if (series.DRB(out strTitle))
						{
							lstItems.Add(new A.EH(strTitle, new RectangleF()));
							lstObjects.Add(series);
						}
					}
					foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.WOB)
					{
						if (layer is PersistentSeriesRenderingIntensityLayer)
						{
							PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
							if (intensityLayer.m_bShowTextInLegendBox)
							{
								lstItems.Add(new A.EH(intensityLayer.m_titleItem.m_strTitleText, new RectangleF()));
								lstObjects.Add(layer);
							}
						}
					}
				}

				// The horizontal layouts fill the grid row by row. The other branch fills it
				// column by column, which changes which cell each entry lands in.
				if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					List<A.GH> lstDrawItems = new List<A.GH>();
					for (int iRow = 0; iRow < iRowsRequired; iRow++)
					{
						for (int iColumn = 0; iColumn < iColumnsRequired; iColumn++)
						{
							// The break leaves only the inner loop, so each later row breaks again
							// at once. Filling also stops when the objects run out, even if header
							// entries remain.
							if (iItemIndex >= lstItems.Count || iObjectIndex >= lstObjects.Count)
							{
								break;
							}
							// An entry whose text starts with '_' is a category header. It is
							// drawn without the underscore in the category font and colour, and it
							// uses no object.
							if (lstItems[iItemIndex].A != null && lstItems[iItemIndex].A.Length > 0 && lstItems[iItemIndex].A[0] == '_')
							{
								bIsObject = false;
								strCategory = lstItems[iItemIndex].A.Substring(1, lstItems[iItemIndex].A.Length - 1);
								A.GH categoryItem = new A.GH(legendBox, null, strCategory,
									new PointFloat((float)(legendBoxPadding + iColumn * iColumnWidth + iXPos), (float)(legendBoxPadding + iRow * iRowHeightApprox + iYPos + iRowHeightApprox / 2 - 7)),
									fontCategoryLabelX, legendBox.m_colorCategory, Alignment.Far, Alignment.Far, 0d, ref lstItems[iItemIndex].B);
								categoryItem.J = ER.WB(strCategory, fontCategoryLabelX);
								lstDrawItems.Add(categoryItem);
							}
							else
							{
								bIsObject = true;
								object item = lstObjects[iObjectIndex];
								colorTitle = legendBox.m_colorSeriesTitle;
								// With series title colours on, a series supplies its colour
								// through QQB and a persistent layer uses its title item colour.
								if (legendBox.m_bUseSeriesTitlesColors)
								{
									if (item is SeriesBaseXY)
									{
										colorTitle = (item as SeriesBaseXY).QQB();
									}
									else if (item is PersistentSeriesRenderingIntensityLayer)
									{
										colorTitle = (item as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
									}
								}
								// In this layout the checkbox row reference sits 4 pixels below
								// the row top.
								int iCheckBoxY = iYPos + legendBoxPadding + iRow * iRowHeightApprox + 4;
								// The text is centred vertically in the row. For example, a
								// 20-pixel row and 14-pixel text put the text 3 pixels below the
								// row top.
								int iTextY = iYPos + legendBoxPadding + iRow * iRowHeightApprox + iRowHeightApprox / 2 - iHeightSeriesItemTitleText / 2;
								iTextX = iXPos + legendBoxPadding + iColumn * iColumnWidth;
								int iCheckBoxX = iTextX;
								int iIconX = iTextX;
								if (legendBox.m_bShowCheckboxes)
								{
									// With checkboxes on, the text moves right past the checkbox
									// width JK plus a 4-pixel gap.
									iTextX = iCheckBoxX + JK + 4;
								}
								// Intensity grid and mesh series take the palette path through
								// PMC, with their own visibility, contour width, tone colour and
								// fill style.
								if (item is IntensityGridSeries || item is IntensityMeshSeries)
								{
									IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
									// The text y passed here works out to the row top, because
									// half a row is subtracted and half the text height is added
									// back.
									PMC(iXPos + iColumn * iColumnWidth, iYPos + iRow * iRowHeightApprox, iCheckBoxX, iCheckBoxY, intensitySeries, fontSeriesItemTitleText, iTextX,
										iTextY - iRowHeightApprox / 2 + iHeightSeriesItemTitleText / 2, intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox,
										intensitySeries.m_contourLineStyle.m_fWidth, intensitySeries.m_toneColor, IntensityMeshSeries.LXC(intensitySeries),
										intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strLegendBoxValuesFormat, intensitySeries.m_strUnitsText, 4, iPaletteRowCount,
										ref pntSeriesCheckBoxTopLeft, ref pntIconTopLeft, ref pntSeriesTextTopLeft, lstItems, lstDrawItems, legendBox);
								}
								else if (item is PersistentSeriesRenderingIntensityLayer)
								{
									PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
									// A persistent layer reuses the same path with fixed values:
									// always visible, contour width 0, white tone and paletted
									// fill.
									PMC(iXPos + iColumn * iColumnWidth, iYPos + iRow * iRowHeightApprox, iCheckBoxX, iCheckBoxY, intensityLayer, fontSeriesItemTitleText, iTextX,
										iTextY - iRowHeightApprox / 2 + iHeightSeriesItemTitleText / 2, true, intensityLayer.m_bShowTextInLegendBox,
										0d, Color.White, SurfaceFillStyle.Paletted,
										intensityLayer.m_titleItem.LJB, intensityLayer.m_palette, intensityLayer.m_strLegendBoxValuesFormat, intensityLayer.m_strUnitsText, 4, iPaletteRowCount,
										ref pntSeriesCheckBoxTopLeft, ref pntIconTopLeft, ref pntSeriesTextTopLeft, lstItems, lstDrawItems, legendBox);
								}
								else
								{
									// An icon takes 20 pixels plus a 4-pixel gap, so the text
									// shifts right by 24 more.
									if (legendBox.m_bShowIcons)
									{
										iIconX = iTextX;
										iTextX = iIconX + 20 + 4;
									}
									// Here the checkbox y works out to the row top plus half a row
									// minus 7, because the extra 4 added above is subtracted
									// again. This layout also starts the text 2 pixels further
									// left.
									ZMC(legendBox, item as SeriesBaseXY, lstItems[iItemIndex].A, colorTitle, fontSeriesItemTitleText, iCheckBoxX, iCheckBoxY + iRowHeightApprox / 2 - 7 - 4, JK,
										iIconX, iYPos + legendBoxPadding + iRow * iRowHeightApprox + iRowHeightApprox / 2, 20, 20, iTextX - 2, iTextY, legendBox.m_bShowCheckboxes, ref lstDrawItems);
								}
							}
							// Only cells that are not headers consume an object, which keeps
							// lstObjects aligned with the non-header entries of lstItems.
							if (bIsObject)
							{
								iObjectIndex++;
							}
							iItemIndex++;
						}
					}
					// All the items of the box go to ER.LB in a single call once the grid is
					// filled.
					ER.LB(lstDrawItems);
				}
				else
				{
					List<A.GH> lstDrawItems = new List<A.GH>();
					for (int iColumn = 0; iColumn < iColumnsRequired; iColumn++)
					{
						for (int iRow = 0; iRow < iRowsRequired; iRow++)
						{
							if (iItemIndex >= lstItems.Count || iObjectIndex >= lstObjects.Count)
							{
								break;
							}
							if (lstItems[iItemIndex].A != null && lstItems[iItemIndex].A.Length > 0 && lstItems[iItemIndex].A[0] == '_')
							{
								bIsObject = false;
								strCategory = lstItems[iItemIndex].A.Substring(1, lstItems[iItemIndex].A.Length - 1);
								A.GH categoryItem = new A.GH(legendBox, null, strCategory,
									new PointFloat((float)(legendBoxPadding + iColumn * iColumnWidth + iXPos), (float)(legendBoxPadding + iRow * iRowHeightApprox + iYPos + iRowHeightApprox / 2 - 7)),
									fontCategoryLabelX, legendBox.m_colorCategory, Alignment.Far, Alignment.Far, 0d, ref lstItems[iItemIndex].B);
								categoryItem.J = ER.WB(strCategory, fontCategoryLabelX);
								lstDrawItems.Add(categoryItem);
							}
							else
							{
								object item = lstObjects[iObjectIndex];
								bIsObject = true;
								colorTitle = legendBox.m_colorSeriesTitle;
								// In this layout only SeriesBaseXY items take the series colour.
								// Persistent layers keep the default title colour.
								if (legendBox.m_bUseSeriesTitlesColors && item is SeriesBaseXY)
								{
									colorTitle = (item as SeriesBaseXY).QQB();
								}
								// Unlike the horizontal layout, there is no 4-pixel offset here.
								// The checkbox y passed to ZMC is the same row top plus half a row
								// minus 7 as there.
								int iCheckBoxY = iYPos + legendBoxPadding + iRow * iRowHeightApprox;
								iTextX = legendBoxPadding + iColumn * iColumnWidth + iXPos;
								int iTextY = legendBoxPadding + iRow * iRowHeightApprox + iYPos + iRowHeightApprox / 2 - iHeightSeriesItemTitleText / 2;
								int iCheckBoxX = iTextX;
								int iIconX = iTextX;
								if (legendBox.m_bShowCheckboxes)
								{
									iTextX = iCheckBoxX + JK + 4;
								}
								if (item is IntensityGridSeries || item is IntensityMeshSeries)
								{
									IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
									// OMC, unlike PMC, receives the palette title offset and
									// false, and no value format string.
									OMC(iXPos + iColumn * iColumnWidth, iYPos + iRow * iRowHeightApprox, intensitySeries, fontSeriesItemTitleText, iPaletteTitleOffset, false,
										iCheckBoxX, iCheckBoxY, intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox,
										intensitySeries.m_contourLineStyle.m_fWidth, intensitySeries.m_toneColor, IntensityMeshSeries.LXC(intensitySeries),
										intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strUnitsText, 4, iPaletteRowCount,
										ref pntSeriesCheckBoxTopLeft, ref pntIconTopLeft, ref pntSeriesTextTopLeft, lstItems, lstDrawItems, legendBox);
								}
								else if (item is PersistentSeriesRenderingIntensityLayer)
								{
									PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
									OMC(iXPos + iColumn * iColumnWidth, iYPos + iRow * iRowHeightApprox, intensityLayer, fontSeriesItemTitleText, iPaletteTitleOffset, false,
										iCheckBoxX, iCheckBoxY, true, intensityLayer.m_bShowTextInLegendBox,
										0d, Color.White, SurfaceFillStyle.Paletted,
										intensityLayer.m_titleItem.LJB, intensityLayer.m_palette, intensityLayer.m_strUnitsText, 4, iPaletteRowCount,
										ref pntSeriesCheckBoxTopLeft, ref pntIconTopLeft, ref pntSeriesTextTopLeft, lstItems, lstDrawItems, legendBox);
								}
								else
								{
									if (legendBox.m_bShowIcons)
									{
										iIconX = iTextX;
										iTextX = iIconX + 20 + 4;
									}
									// Here the text x passed to ZMC is not shifted left by 2 as it
									// is in the horizontal layout.
									ZMC(legendBox, item as SeriesBaseXY, lstItems[iItemIndex].A, colorTitle, fontSeriesItemTitleText, iCheckBoxX, iCheckBoxY + iRowHeightApprox / 2 - 7, JK,
										iIconX, iYPos + legendBoxPadding + iRow * iRowHeightApprox + iRowHeightApprox / 2, 20, 20, iTextX, iTextY, legendBox.m_bShowCheckboxes, ref lstDrawItems);
								}
							}
							if (bIsObject)
							{
								iObjectIndex++;
							}
							iItemIndex++;
						}
					}
					// All the items go out in one call here too, after the column-major fill.
					ER.LB(lstDrawItems);
				}
			}

			// ZOB is restored even though GMC already restored its own copy, so the view rectangle
			// is the same on exit as on entry.
			m_viewXY.ZOB = viewRect;// reset view port
			ER.NB(GDIRectFEmpty);
		}

		/// <exclude />
		internal void GMC(int legendBoxPositionX, int legendBoxPositionY, int legendBoxWidth, int legendBoxHeigth, int padding, ref Rectangle _borderRect, Shadow _shadow, int _borderWidth, Color _borderColor, Fill _fill)
		{
			#region Border & Background
			// This saved rectangle is restored at the end of GMC, so the temporary ZOB lasts only
			// while the shadow and background are drawn.
			Rectangle viewRect = new Rectangle(m_viewXY.ZOB.X, m_viewXY.ZOB.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
			// FMC's width and height already include padding on both sides, so the padding is
			// counted a second time here.
			int iViewWidth = legendBoxWidth + padding * 2;
			int iViewHeigth = legendBoxHeigth + padding * 2;
			int iViewportX = legendBoxPositionX;
			int iViewportY = legendBoxPositionY;
			// A visible shadow widens the area by the size of its offset. A negative offset also
			// moves the origin. For example, an x offset of -4 moves x 4 left and adds 4 to the
			// width.
			if (_shadow.m_bVisible == true)
			{
				iViewWidth += Math.Abs(_shadow.m_offset.m_iX);
				iViewHeigth += Math.Abs(_shadow.m_offset.m_iY);

				if (_shadow.m_offset.m_iX < 0)
				{
					iViewportX += _shadow.m_offset.m_iX;
				}
				if (_shadow.m_offset.m_iY < 0)
				{
					iViewportY += _shadow.m_offset.m_iY;
				}
			}

			// The temporary rectangle starts one padding before the box, so it covers the box, the
			// padding and the shadow.
			m_viewXY.ZOB = new Rectangle(iViewportX - padding, iViewportY - padding, iViewWidth, iViewHeigth);
			if (_shadow.m_bVisible == true)
			{
				// The shadow is filled with a single solid colour taken from the shadow colour.
				Fill fill = new Fill(null);
				fill.m_color = _shadow.m_color;
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				fill.m_enumGradientFillType = GradientFill.Solid;

				// The shadow is the box moved by the shadow offset and grown by the border width
				// on each side, so it also lies under the border.
				DMC(new Rectangle(legendBoxPositionX + _shadow.m_offset.m_iX - _borderWidth,
					legendBoxPositionY + _shadow.m_offset.m_iY - _borderWidth,
					legendBoxWidth + _borderWidth * 2,
					legendBoxHeigth + _borderWidth * 2), fill, true);
			}

			// The fill centre is set to the middle of the rectangle, and the border is drawn as an
			// outer border in the border colour.
			PointFloat fillCenter = new PointFloat(0.5f, 0.5f);
			RectangleF backgroundRect = new RectangleF((float)legendBoxPositionX, (float)legendBoxPositionY, (float)legendBoxWidth, (float)legendBoxHeigth);
			XLC(backgroundRect, fillCenter, _fill, true, RectangleF.Empty, 0d, BorderType.Outer, _borderWidth, _borderColor, _borderColor);
			#endregion

			// ZOB is restored before the border rectangle is recorded, so the value passed to
			// ER.NB is not affected by the shadow enlargement.
			m_viewXY.ZOB = viewRect;
			// The recorded rectangle is the bare box, without the padding or shadow, and it is
			// written back through ref to the caller's field.
			_borderRect = new Rectangle(legendBoxPositionX, legendBoxPositionY, legendBoxWidth, legendBoxHeigth);
			ER.NB(_borderRect);
		}

		#endregion
	}
}
