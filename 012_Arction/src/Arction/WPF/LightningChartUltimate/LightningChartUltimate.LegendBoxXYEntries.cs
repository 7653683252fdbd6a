/*
 * Measures and lists the entries of an XY chart's legend box. CalculateLegendBoxEntryDimensions
 * walks the series, persistent rendering intensity layers and category titles, and measures each
 * text through the passed-in delegate. It works out the widest entry, the column and row counts,
 * and which series-type categories have visible members, and returns all of these through ref
 * parameters. AddLegendBoxItemDefs takes matching per-category titles and flags. It appends one
 * definition per category header and per visible item to the caller's lists, in a fixed
 * series-type order. Both methods read the series lists of m_viewXY and change no chart state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
	#region Chart class

	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl
	{
		//Needed for legend box clculations
		#region CalculateTextDimension functions

		void AddLegendBoxItemDefs(string titleFreeformPointLineSeries, string titlePointLineSeries, string titleSampleDataSeries,
			string titleConstantLines, string titleBarSeries, string titleBands, string titleAreaSeries, string titleHighLowSeries,
			string titleIntensityGridSeries, string titleIntensityMeshSeries, string titlePolygonSeries, string titlePersistentRendering,
			bool bFreeformPointLineSeries, bool bPointLineSeries, bool bSampleDataSeries, bool bConstantLines,
			bool bBarSeries, bool bBands, bool bAreaSeries, bool bHighLowSeries,
			bool bIntensityGridSeries, bool bIntensityMeshSeries, bool bPolygonSeries, bool bPersistentRendering,
			System.Collections.Generic.List<LegendBoxItemDef> listLegendboxitemdefTmp, List<object> listLegendBoxItemObject)
		{
			// Runs the category blocks in a fixed order, the same order the dimension pass checks
			// the categories in. Each block adds an optional header and then every series of that
			// type whose m_bShowInLegendBox is set. The flags only decide whether a header
			// appears; items are listed even when their category flag is false.
			if (bFreeformPointLineSeries)
			{
				// The header gets three leading spaces and an empty rectangle. Headers go into the
				// definition list only and get no entry in the object list, so once any header is
				// added the two lists no longer share indexes.
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleFreeformPointLineSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (FreeformPointLineSeries temp in m_viewXY.m_listFreeformPointLineSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					// Every item definition is paired with its series object, appended in the same
					// step, so the object list holds only real items, in the same relative order
					// as their definitions.
					listLegendBoxItemObject.Add(temp);
				}
			}
			if (bPointLineSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titlePointLineSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (PointLineSeries temp in m_viewXY.m_listPointLineSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bSampleDataSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleSampleDataSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (SampleDataSeries temp in m_viewXY.m_listSampleDataSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bConstantLines)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleConstantLines, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (ConstantLine temp in m_viewXY.m_listConstantLineSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bBarSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleBarSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (BarSeries temp in m_viewXY.m_listBarSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bBands)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleBands, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (Band temp in m_viewXY.m_listBands)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bAreaSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleAreaSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (AreaSeries temp in m_viewXY.m_listAreaSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bHighLowSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleHighLowSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (HighLowSeries temp in m_viewXY.m_listHighLowSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bIntensityGridSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleIntensityGridSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (IntensityGridSeries temp in m_viewXY.m_listIntensityGridSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bIntensityMeshSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titleIntensityMeshSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (IntensityMeshSeries temp in m_viewXY.m_listIntensityMeshSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}

			if (bPolygonSeries)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titlePolygonSeries, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			foreach (PolygonSeries temp in m_viewXY.m_listPolygonSeries)
			{
				if (temp.m_bShowInLegendBox)
				{
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(temp.Title.m_strTitleText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
					listLegendBoxItemObject.Add(temp);
				}
			}
			//Legend box - PersistentSeriesRendering
			if (bPersistentRendering)
			{
				listLegendboxitemdefTmp.Add(new LegendBoxItemDef("   " + titlePersistentRendering, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
			}
			// Persistent rendering layers are filtered with OfType, so only intensity layers can
			// appear. Visibility is read from m_bShowTextInLegendBox and the text from m_titleItem
			// instead of the Title used by the series blocks.
			foreach (PersistentSeriesRenderingIntensityLayer series in m_viewXY.m_listPersistentRendering.OfType<PersistentSeriesRenderingIntensityLayer>())
			{
				if (series.m_bShowTextInLegendBox)
				{
					// A zero-sized RectangleF has the same value as the empty rectangle used for
					// every other definition.
					listLegendboxitemdefTmp.Add(new LegendBoxItemDef(series.m_titleItem.m_strTitleText, new System.Drawing.RectangleF(0, 0, 0, 0)));
					listLegendBoxItemObject.Add(series);
				}
			}
		}

		void CalculateLegendBoxEntryDimensions(LegendBoxXY legendbox, int lineSpacing, IList<SeriesBaseXY> listLegendBoxSeriesMixed,
			CalculateTextDimension delegFunctionCalcTextWidth,
			string titleFreeformPointLineSeries, string titlePointLineSeries, string titleSampleDataSeries, string titleConstantLines,
			string titleBarSeries, string titleBands, string titleAreaSeries, string titleHighLowSeries,
			string titleIntensityGridSeries, string titleIntensityMeshSeries, string titlePolygonSeries, string titlePersistentRendering,
			int iLegendBoxMinimumEntryWidth, System.Drawing.Font fontTitleTextFont, System.Drawing.Font fontCategoryTextFont,
			int entryHeight, List<object> listLegendBoxItemObject, int persistentRenderingEntryCount,
			ref int columnCount, ref int rowCount, ref int maxWidthDim1ForRect1,
			ref bool bFreeformPointLineSeries, ref bool bPointLineSeries, ref bool bSampleDataSeries, ref bool bConstantLines,
			ref bool bBarSeries, ref bool bBands, ref bool bAreaSeries, ref bool bHighLowSeries,
			ref bool bIntensityGridSeries, ref bool bIntensityMeshSeries, ref bool bPolygonSeries, ref bool bPersistentRendering)
		{
			// Starting at int.MinValue lets any measured width replace the start value. If nothing
			// is measured, the Math.Max calls at the end keep the incoming value or the minimum
			// entry width instead.
			int iMaxEntryWidth = int.MinValue;
			int iMaxWidth = int.MinValue;
			string titleString = "";
			// The value-text font is used only to measure palette labels of persistent rendering
			// layers; series titles use fontTitleTextFont and category headers use
			// fontCategoryTextFont.
			System.Drawing.Font fontValueText = legendbox.m_fontValueText.m_fontWinforms;
			// Both horizontal layouts share one measuring pass; only HorizontalRowSpan may later
			// wrap into several rows. Any other layout value falls to the vertical branch.
			if (legendbox.m_layout == LegendBoxLayout.Horizontal || legendbox.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				// First calculate string dimensions
				int iTotalEntryNumber = 0;//Total number in legend box

				// Only series for which VOB returns true are counted and measured, using the title
				// string it yields.
				foreach (SeriesBaseXY series in listLegendBoxSeriesMixed)
				{
					if (series.VOB(out titleString))
					{
						iTotalEntryNumber++;

						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleString, fontTitleTextFont);

						if (series is IntensitySeriesBase)//Intensity series
						{
							IntensitySeriesBase derived = (series as IntensitySeriesBase);
							// Intensity series are sized by RXC, which receives iMaxEntryWidth by
							// reference and updates it. The plain width formula below is skipped
							// for them.
							RXC(legendbox, legendbox.m_legendBoxIntensityScale, lineSpacing, delegFunctionCalcTextWidth, ref iMaxEntryWidth,
								derived, derived.m_palette, derived.m_strUnitsText, ref rectTmp1);
						}
						else//Check/icon + width
						{
							// The width is built from left to right: leading spacing, an optional
							// checkbox plus spacing, an optional 20-pixel icon plus spacing, and
							// then the title text plus trailing spacing.
							int iMaxSingleWidth = lineSpacing;
							if (legendbox.m_bShowCheckboxes)
								iMaxSingleWidth += YV + lineSpacing;
							if (legendbox.m_bShowIcons)
								iMaxSingleWidth += 20 + lineSpacing;

							// For example, with lineSpacing 4, icons on, checkboxes off and a
							// 60-pixel title: 4 + (20 + 4) + (60 + 4) = 92.
							iMaxSingleWidth += rectTmp1.Width + lineSpacing;

							//Save result
							if (iMaxEntryWidth < iMaxSingleWidth)
								iMaxEntryWidth = iMaxSingleWidth;
						}
					}
				}

				//Intensity series - PersistentSeriesRendering
				foreach (PersistentSeriesRenderingIntensityLayer layer in m_viewXY.m_listPersistentRendering.OfType<PersistentSeriesRenderingIntensityLayer>())
				{
					// Each visible intensity layer counts as one entry even though it is measured
					// separately from the mixed series list.
					if (layer.m_bShowTextInLegendBox)
					{
						iTotalEntryNumber++;

						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(layer.m_titleItem.m_strTitleText, fontTitleTextFont);

						int iMaxSingleHeight = lineSpacing;
						int iLabelWidthMaximum = 0; int iLabelFirstWidth = 0; int iLabelLastWidth = 0;

						// SXC fills in three label widths by reference: first, last and widest.
						// They start at zero, so zero stays in place for any it does not set.
						SXC(delegFunctionCalcTextWidth, layer, layer.m_palette, fontValueText,
							ref iLabelFirstWidth, ref iLabelLastWidth, ref iLabelWidthMaximum);

						// In horizontal layouts the scale runs along the row, so its Dim1 size is
						// what adds to the entry width. The variable named height actually holds
						// this width.
						int iScaleLength = legendbox.m_legendBoxIntensityScale.m_iScaleSizeDim1;

						if (legendbox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							if (legendbox.m_bShowCheckboxes)
								iMaxSingleHeight = YV + lineSpacing;

							// With the title on top, the entry is as wide as the wider of the
							// title and the scale plus its widest label. For example, a 50-pixel
							// title with scale 100 and widest label 30 gives 100 + 30 + spacing.
							if (rectTmp1.Width < iScaleLength + iLabelWidthMaximum)
							{//Name is too short compared to legend box width - it needs to accomodate
								// With checkboxes on, iMaxSingleHeight was replaced rather than
								// increased. The leading spacing is then counted once, after the
								// checkbox.
								iMaxSingleHeight += iScaleLength + iLabelWidthMaximum + lineSpacing;
							}
							else
							{
								iMaxSingleHeight += rectTmp1.Width + lineSpacing;
							}
						}
						else//Title is put near the scale always with the same distance
						{
							if (legendbox.m_bShowCheckboxes)
								iMaxSingleHeight += YV;

							// With the title beside the scale, the title, half of the first label,
							// the scale, and half of the last label are laid end to end. The
							// half-labels allow for end labels centred on the scale ends. For
							// example, a 40-pixel title, labels 20 and 30, scale 100 and spacing 4
							// give 40 + 10 + 100 + 15 + 4 = 169.
							iMaxSingleHeight += rectTmp1.Height + iLabelFirstWidth / 2 + iScaleLength + iLabelLastWidth / 2 + lineSpacing;
						}

						//Save result
						if (iMaxEntryWidth < iMaxSingleHeight)
							iMaxEntryWidth = iMaxSingleHeight;
					}
				}

				// Under SeriesType categorization each series type with at least one visible
				// member adds one header entry. Its header text is measured in the category font
				// to find the widest header.
				if (legendbox.m_enumCategorization == LegendBoxCategorization.SeriesType)
				{
					foreach (FreeformPointLineSeries series in m_viewXY.m_listFreeformPointLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleFreeformPointLineSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							// The category flags are only ever set to true here, never reset, so
							// the caller must pass them in as false. They are meant for the
							// matching parameters of AddLegendBoxItemDefs.
							bFreeformPointLineSeries = true;
							// One visible member is enough to prove the category exists, so the
							// loop stops at the first one.
							break;
						}
					}

					foreach (PointLineSeries series in m_viewXY.m_listPointLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePointLineSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPointLineSeries = true;
							break;
						}
					}

					foreach (SampleDataSeries series in m_viewXY.m_listSampleDataSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleSampleDataSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bSampleDataSeries = true;
							break;
						}
					}

					foreach (ConstantLine series in m_viewXY.m_listConstantLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleConstantLines, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bConstantLines = true;
							break;
						}
					}

					foreach (BarSeries series in m_viewXY.m_listBarSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleBarSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bBarSeries = true;
							break;
						}
					}

					foreach (Band series in m_viewXY.m_listBands)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleBands, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bBands = true;
							break;
						}
					}

					foreach (AreaSeries series in m_viewXY.m_listAreaSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleAreaSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bAreaSeries = true;
							break;
						}
					}

					foreach (HighLowSeries series in m_viewXY.m_listHighLowSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleHighLowSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bHighLowSeries = true;
							break;
						}
					}

					foreach (IntensityGridSeries series in m_viewXY.m_listIntensityGridSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleIntensityGridSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bIntensityGridSeries = true;
							break;
						}
					}

					foreach (IntensityMeshSeries series in m_viewXY.m_listIntensityMeshSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleIntensityMeshSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bIntensityMeshSeries = true;
							break;
						}
					}

					foreach (PolygonSeries series in m_viewXY.m_listPolygonSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePolygonSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPolygonSeries = true;
							break;
						}
					}

					// This loop does the same header check for persistent rendering, but it walks
					// the base list and tests the type itself, skipping layers that are not
					// intensity layers.
					foreach (PersistentSeriesRenderingLayerBase series in m_viewXY.m_listPersistentRendering)
					{
						if (series is PersistentSeriesRenderingIntensityLayer
							&& (series as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
						{
							iTotalEntryNumber++;
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePersistentRendering, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPersistentRendering = true;
							break;
						}
					}
				}
				else if (legendbox.m_enumCategorization == LegendBoxCategorization.YAxes)
				{
					// Under YAxes categorization every Y axis adds one header entry, whether or
					// not any series uses it. Every axis title is measured.
					iTotalEntryNumber += m_viewXY.m_listYAxes.Count;
					foreach (AxisY iAxis in m_viewXY.m_listYAxes)
					{
						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(iAxis.m_title.m_strTitleText, fontCategoryTextFont);
						if (rectTmp1.Width > iMaxWidth)
							iMaxWidth = rectTmp1.Width;
					}
				}

				//Store stuff
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iMaxEntryWidth);
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iMaxWidth);
				// The final width per entry is the largest of the incoming value, the widest
				// entry, the widest header, and the minimum entry width, so it never shrinks below
				// what the caller passed in.
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iLegendBoxMinimumEntryWidth);
				// By default all entries share one row, one column each.
				columnCount = iTotalEntryNumber;
				rowCount = 1;
				// Wrapping applies only to HorizontalRowSpan, and only when all entries side by
				// side would be wider than SZ.
				if (maxWidthDim1ForRect1 * iTotalEntryNumber > SZ && legendbox.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{//Too wide, wrap the legendbox into rows
					// For example, 7 entries whose combined width is 2.3 times SZ give ceil(2.3) =
					// 3 rows. That is capped at 7 rows and gives floor(7 / 3) = 2 columns. Since 2
					// × 3 = 6 is less than 7, the loop below raises the count to 4 rows, and 2 × 4
					// = 8 covers all entries.
					rowCount = (int)Math.Ceiling((double)((float)maxWidthDim1ForRect1 * (float)iTotalEntryNumber / SZ));
					if (rowCount > iTotalEntryNumber)
						rowCount = iTotalEntryNumber;
					columnCount = (int)Math.Floor((double)((float)iTotalEntryNumber / (float)rowCount));
					// The column count stays fixed while rows are added until columns × rows holds
					// every entry. With rowCount capped at the entry count, columnCount starts at
					// one or more, so the loop runs.
					while (columnCount > 0)
					{
						if (columnCount * rowCount >= iTotalEntryNumber)
							break;
						rowCount = rowCount + 1;
					}
				}
			}
			else//Vertical
			{
				// Despite its name, this accumulates pixels: entryHeight is added once per entry,
				// so the total height can later be divided back into rows.
				int iTmpActualEntryNumber = 0;//Total height of the entries

				foreach (SeriesBaseXY series in listLegendBoxSeriesMixed)
				{
					if (series.VOB(out titleString))
					{
						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleString, fontTitleTextFont);

						// Every counted entry adds exactly one entryHeight, including intensity
						// series.
						iTmpActualEntryNumber += entryHeight;

						if (series is IntensitySeriesBase)
						{
							IntensitySeriesBase derived = (series as IntensitySeriesBase);
							RXC(
								legendbox, legendbox.m_legendBoxIntensityScale, lineSpacing, delegFunctionCalcTextWidth,
								ref iMaxEntryWidth, derived, derived.m_palette, derived.m_strUnitsText, ref rectTmp1);
						}
						else//Check/icon + width
						{
							// The vertical formula has no spacing after the text. With lineSpacing
							// 4, icons on, checkboxes off and a 60-pixel title it gives 4 + 60 +
							// (20 + 4) = 88, not the horizontal 92.
							int iMaxSingleWidth = lineSpacing;
							iMaxSingleWidth += rectTmp1.Width;
							if (legendbox.m_bShowCheckboxes)
								iMaxSingleWidth += YV + lineSpacing;
							if (legendbox.m_bShowIcons)
								iMaxSingleWidth += 20 + lineSpacing;

							//Save result
							if (iMaxEntryWidth < iMaxSingleWidth)
								iMaxEntryWidth = iMaxSingleWidth;
						}
					}
				}

				//Intensity series - PersistentSeriesRendering
				foreach (PersistentSeriesRenderingIntensityLayer layer in m_viewXY.m_listPersistentRendering.OfType<PersistentSeriesRenderingIntensityLayer>())
				{
					if (layer.m_bShowTextInLegendBox)
					{
						iTmpActualEntryNumber += entryHeight;

						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(layer.m_titleItem.m_strTitleText, fontTitleTextFont);

						// This value is a width compared against iMaxEntryWidth. It is built from
						// the scale's orthogonal size and the label widths.
						int iMaxSingleHeight = lineSpacing;//height always accumulates

						int iLabelWidthMaximum = 0; int iLabelFirstWidth = 0; int iLabelLastWidth = 0;
						System.Drawing.Rectangle rectTmp2;
						// The label widths are measured here directly instead of through SXC. The
						// first label is the palette minimum, formatted with the layer's legend
						// box value format.
						string minimumScaleTitle = layer.m_palette.m_dMinValue.ToString(layer.m_strLegendBoxValuesFormat);
						rectTmp2 = delegFunctionCalcTextWidth(minimumScaleTitle, fontValueText);
						iLabelFirstWidth = rectTmp2.Width;
						// Every stripe's maximum except the last is measured to find the widest
						// inner label.
						for (int i = 0; i < layer.m_palette.m_stripes.Count - 1; i++)
						{
							rectTmp2 = delegFunctionCalcTextWidth(layer.m_palette.m_stripes[i].m_dMaxValue.ToString(layer.m_strLegendBoxValuesFormat), fontValueText);
							if (iLabelWidthMaximum < rectTmp2.Width)
								iLabelWidthMaximum = rectTmp2.Width;
						}
						// The last label is the final stripe's maximum. Because that stripe is
						// indexed directly, the palette needs at least one stripe.
						rectTmp2 = delegFunctionCalcTextWidth(layer.m_palette.m_stripes[layer.m_palette.m_stripes.Count - 1].m_dMaxValue.ToString(layer.m_strLegendBoxValuesFormat), fontValueText);
						iLabelLastWidth = rectTmp2.Width;

						// The widest label also covers the first and last labels, since those may
						// be wider than any inner one.
						if (iLabelWidthMaximum < iLabelFirstWidth)
							iLabelWidthMaximum = iLabelFirstWidth;
						if (iLabelWidthMaximum < iLabelLastWidth)
							iLabelWidthMaximum = iLabelLastWidth;

						// In vertical layouts the scale lies across the entry, so its Dim2 size is
						// what adds to the entry width.
						int iScaleLengthOrthogonal = legendbox.m_legendBoxIntensityScale.m_iScaleSizeDim2;

						if (legendbox.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							if (legendbox.m_bShowCheckboxes)
								iMaxSingleHeight = System.Math.Max(YV, iLabelFirstWidth / 2) + lineSpacing;

							// There are three cases. For example, with scale 40, widest label 30
							// and spacing 4: a 35-pixel title adds 40 + 4 + 30 + 4 = 78; a
							// 60-pixel title adds 40 + 30 + 4 = 74; a 90-pixel title adds 90 + 4 =
							// 94.
							if (rectTmp1.Width < iScaleLengthOrthogonal)
							{//Name is too short compared to legend box width - it needs to accomodate
								iMaxSingleHeight += iScaleLengthOrthogonal + lineSpacing + iLabelWidthMaximum + lineSpacing;
							}
							else if (rectTmp1.Width < iScaleLengthOrthogonal + iLabelWidthMaximum)//Scale numbers
							{
								iMaxSingleHeight += iScaleLengthOrthogonal + iLabelWidthMaximum + lineSpacing;
							}
							else
							{
								iMaxSingleHeight += rectTmp1.Width + lineSpacing;
							}
						}
						else//Title is put near the scale always with the same distance
						{
							// With the title beside the scale, the title area is the tallest of
							// the title text, half the first label, and the checkbox when shown.
							int iTitleHeight = rectTmp1.Height;
							iTitleHeight = System.Math.Max(iTitleHeight, iLabelFirstWidth / 2);
							if (legendbox.m_bShowCheckboxes)
								iTitleHeight = System.Math.Max(iTitleHeight, YV);

							iMaxSingleHeight += iTitleHeight + iScaleLengthOrthogonal + lineSpacing + iLabelWidthMaximum + lineSpacing;
						}

						//Save result
						if (iMaxEntryWidth < iMaxSingleHeight)
							iMaxEntryWidth = iMaxSingleHeight;
					}
				}

				// Category headers in the vertical layout each take one entryHeight, summed here
				// apart from the item entries.
				int iTitleHeightSum = 0;

				//Category length
				if (legendbox.m_enumCategorization == LegendBoxCategorization.SeriesType)
				{
					foreach (FreeformPointLineSeries series in m_viewXY.m_listFreeformPointLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleFreeformPointLineSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bFreeformPointLineSeries = true;
							break;
						}
					}

					foreach (PointLineSeries series in m_viewXY.m_listPointLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePointLineSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPointLineSeries = true;
							break;
						}
					}

					foreach (SampleDataSeries series in m_viewXY.m_listSampleDataSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleSampleDataSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bSampleDataSeries = true;
							break;
						}
					}

					foreach (ConstantLine series in m_viewXY.m_listConstantLineSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleConstantLines, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bConstantLines = true;
							break;
						}
					}

					foreach (BarSeries series in m_viewXY.m_listBarSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleBarSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bBarSeries = true;
							break;
						}
					}

					foreach (Band series in m_viewXY.m_listBands)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleBands, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bBands = true;
							break;
						}
					}

					foreach (AreaSeries series in m_viewXY.m_listAreaSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleAreaSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bAreaSeries = true;
							break;
						}
					}

					foreach (HighLowSeries series in m_viewXY.m_listHighLowSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleHighLowSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bHighLowSeries = true;
							break;
						}
					}

					foreach (IntensityGridSeries series in m_viewXY.m_listIntensityGridSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleIntensityGridSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bIntensityGridSeries = true;
							break;
						}
					}

					foreach (IntensityMeshSeries series in m_viewXY.m_listIntensityMeshSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titleIntensityMeshSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bIntensityMeshSeries = true;
							break;
						}
					}

					foreach (PolygonSeries series in m_viewXY.m_listPolygonSeries)
					{
						if (series.m_bShowInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePolygonSeries, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPolygonSeries = true;
							break;
						}
					}

					foreach (PersistentSeriesRenderingLayerBase series in m_viewXY.m_listPersistentRendering)
					{
						if (series is PersistentSeriesRenderingIntensityLayer
							&& (series as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
						{
							System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(titlePersistentRendering, fontCategoryTextFont);
							if (rectTmp1.Width > iMaxWidth)
								iMaxWidth = rectTmp1.Width;
							bPersistentRendering = true;
							break;
						}
					}

					// One header height is added for each series list that holds any item, and for
					// persistent rendering when persistentRenderingEntryCount is positive.
					if (m_viewXY.m_listPointLineSeries.Count > 0) iTitleHeightSum += entryHeight;//Every category needs one extra space
					if (m_viewXY.m_listFreeformPointLineSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listSampleDataSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listConstantLineSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listBands.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listBarSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listAreaSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listHighLowSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listIntensityGridSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listIntensityMeshSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (m_viewXY.m_listPolygonSeries.Count > 0) iTitleHeightSum += entryHeight;
					if (persistentRenderingEntryCount > 0) iTitleHeightSum += entryHeight;
				}
				else if (legendbox.m_enumCategorization == LegendBoxCategorization.YAxes)
				{
					foreach (AxisY iAxis in m_viewXY.m_listYAxes)
					{
						System.Drawing.Rectangle rectTmp1 = delegFunctionCalcTextWidth(iAxis.m_title.m_strTitleText, fontCategoryTextFont);
						if (rectTmp1.Width > iMaxWidth)
							iMaxWidth = rectTmp1.Width;
					}
					// Under YAxes categorization every Y axis adds one header height.
					iTitleHeightSum += m_viewXY.m_listYAxes.Count * entryHeight;
				}

				// This total pixel height of items plus headers drives the row and column split
				// below.
				int iMaxWidthSum = iTmpActualEntryNumber + iTitleHeightSum;
				int checkboxPlaceholderWidth = 0;
				// Checkbox space is added to the header width only when checkboxes are on and the
				// object list, as passed in, is not empty.
				if (legendbox.m_bShowCheckboxes && 0 < listLegendBoxItemObject.Count)
					checkboxPlaceholderWidth = YV + lineSpacing;

				//Store results
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iMaxEntryWidth);
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iLegendBoxMinimumEntryWidth);
				// Headers are widened by the checkbox placeholder so that header text lines up
				// with item text drawn after the checkboxes.
				maxWidthDim1ForRect1 = Math.Max(maxWidthDim1ForRect1, iMaxWidth + checkboxPlaceholderWidth);

				// Without wrapping, the row count is the total height in whole entry heights.
				// columnCount keeps its incoming value here.
				rowCount = (int)((float)iMaxWidthSum / (float)entryHeight);
				// Wrapping applies only to VerticalColumnSpan, and only when the total height
				// exceeds RZ.
				if (iMaxWidthSum > RZ && legendbox.m_layout == LegendBoxLayout.VerticalColumnSpan)
				{//Too long, where possible to wrap the long legendbox into columns
					// For example, entryHeight 20 and a total of 500 (25 rows) that is 2.5 times
					// RZ give ceil(2.5) = 3 columns and (int)(500 / 3 / 20) = 8 rows. Since 3 × 8
					// = 24 is less than 25, the loop adds a column, and 4 × 8 covers all 25.
					columnCount = (int)Math.Ceiling((double)((float)iMaxWidthSum / (float)RZ));
					rowCount = (int)((float)iMaxWidthSum / (float)columnCount / entryHeight);
					// The row count stays fixed while columns are added until columns × rows
					// reaches the whole number of entry heights. If rowCount truncates to zero,
					// the loop does not run and the counts stay as computed.
					while (rowCount > 0)
					{
						if (columnCount * rowCount >= iMaxWidthSum / entryHeight)
							break;
						columnCount = columnCount + 1;
					}
				}//end if actual entry number > legendbox maximum entry number
			}//end else vertical
		}

		#endregion
	}

	#endregion
}
