/*
 * Measures, places and draws the legend box that shows a value-range palette scale, and saves the
 * chart image to files at the current or a requested size. MeasureLegendBoxSize measures the scale
 * title, units label and value labels, then calls MeasureLegendBoxWidth, which relies on
 * MeasureValueLegendLabels and HasVisiblePaletteLabels. Most results flow back through ref
 * parameters as running maxima, so one set of variables can collect sizes over several series.
 * CalcLegendBoxOffset then turns the size into a position, and DrawLegendBoxBackground paints
 * shadow and fill there. A resized save runs PrepareResizedSave, resizes the control, blocks on
 * the YO event until a SaveImageProgress handler saves and signals it, then runs
 * RestoreAfterResizedSave.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Drawing.Design;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Animations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.View3D;
using Arction.LightningChartUltimate.Views.ViewPie3D;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.LiveInspection;
using Arction.LightningChartUltimate.LiveMeasurement;
using Arction.LightningChartUltimate.TXC;
using Arction.LightningChartUltimate.Dialogs;
using Arction.Direct3D9;

// ███████████████████████████████████████████████████████████████████████████
// Arction.LightningChartUltimate.LightningChartUltimate -class
// ███████████████████████████████████████████████████████████████████████████
namespace Arction.LightningChartUltimate
{
	#region LightningChartUltimate
    #region LightningChartUltimate Paranthesis
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
    #endregion // LightningChartUltimate Paranthesis
	{
		#region Public: Components
		#endregion // Public: Components
		#region Drawing methods
		#region Legend Box
		/// <summary>
		/// Most ref parameters are running maxima that are only ever raised, so the caller must set
		/// them up before the first call. iWidthMinValueLegendLabel, iHeightMinValueLegendLabel,
		/// iWidthLastValueLegendLabel and iMaxHeight are overwritten instead.
		/// nodeTitle.m_strTitleText must not be null, because it is split without a check, and
		/// obPalette must not be null, because its lists are read before any null test.
		/// </summary>
		private void MeasureLegendBoxSize(Arction.LightningChartUltimate.Views.LegendBoxBase lb, Arction.LightningChartUltimate.Views.LegendBoxSurfaces surfaces, LegendBoxLayout layout, int iMargin,
			Font legendFont, Font unitsFont, Font valueFont, int iMinScaleHeightDim2, object rSeriesScale, ValueRangePalette obPalette, 
			Arction.LightningChartUltimate.Titles.BorderedFilledTitle nodeTitle, string strShadingValueFontUnits, LightningChartUltimate.ZE delGetPreciseTextSize
			, ref int iMaxWidthScaleTitle, ref int iMaxHeightScaleTitle, ref int iMaxWidthUnitsLabel, ref int iMaxHeightUnitsLabel, 
			ref int iMaxWidthValueLegendLabel, ref int iMaxHeightValueLegendLabel, ref int iWidthMinValueLegendLabel, ref int iMaxWidthLastValueLegendLabel,
			ref int iHeightMinValueLegendLabel, ref int iWidthLastValueLegendLabel, ref int iLegendBoxWidth, ref int iMaxHeight, ref int iMaxTitleLineCount)
		{
			// Reused scratch value: it holds a line height in the Top branch and the units branch,
			// and a rotated text width in the other title branch.
			int iTextHeight = 0;
			string strScaleTitle = nodeTitle.m_strTitleText;	
			// Split always returns at least one element, so index 0 below is valid even for an
			// empty title, which counts as one line.
			string[] arrSplittedScaleTitle = strScaleTitle.Split(new char[]{'\n'});
			// The line count is kept as a maximum across calls, so the tallest multi-line title
			// among the measured series wins.
			if(iMaxTitleLineCount < arrSplittedScaleTitle.Length)
				iMaxTitleLineCount = arrSplittedScaleTitle.Length;
			// With the title on top, text runs horizontally. Height is the first line's height
			// times the line count, so three lines of 14 px give 42, and width is the widest line.
			if(surfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
			{
				// height
				{
					Rectangle rectTitle = delGetPreciseTextSize(arrSplittedScaleTitle[0], legendFont);
					iTextHeight = rectTitle.Height;

					if(iMaxHeightScaleTitle < iTextHeight * arrSplittedScaleTitle.Length)
						iMaxHeightScaleTitle = iTextHeight * arrSplittedScaleTitle.Length;
				}
				// width
				{
					foreach(string str in arrSplittedScaleTitle)
					{
						Rectangle rectTitle = delGetPreciseTextSize(str, legendFont);
						int iTitleWidth = rectTitle.Width;
						if(iMaxWidthScaleTitle < iTitleWidth)
							iMaxWidthScaleTitle = iTitleWidth;
					}
				}
			}
			else // LegendBoxUnitsTextPosition.Right
			{
				// height
				{
					// In this branch the title is laid sideways, so width and height swap roles:
					// the stacked line heights become the horizontal extent and each line's width
					// becomes the vertical extent.
					Rectangle rectTitle = delGetPreciseTextSize(arrSplittedScaleTitle[0], legendFont);
					int iTitleHeight = rectTitle.Height;

					// Two 14 px lines raise iMaxWidthScaleTitle to 28 here, not the height
					// maximum.
					if(iMaxWidthScaleTitle < iTitleHeight * arrSplittedScaleTitle.Length)
						iMaxWidthScaleTitle = iTitleHeight * arrSplittedScaleTitle.Length;
				}
				// width
				{
					foreach(string str in arrSplittedScaleTitle)
					{
						Rectangle rectTitle = delGetPreciseTextSize(str, legendFont);
						// A line's measured width is stored as a height, because sideways text is
						// as tall as it is long.
						iTextHeight = rectTitle.Width;

						if(iMaxHeightScaleTitle < iTextHeight)
							iMaxHeightScaleTitle = iTextHeight;
					}						
				}
			}
			// units label
			if(!string.IsNullOrEmpty(strShadingValueFontUnits))
			{
				// The units text is measured like the top title: the first line's height times the
				// line count, and the widest line.
				string[] arrSplittedFontUnits = strShadingValueFontUnits.Split(new char[]{'\n'});
				// height
				{
					Rectangle rectSize = delGetPreciseTextSize(arrSplittedFontUnits[0], unitsFont);
					iTextHeight = rectSize.Height;

					if(iMaxHeightUnitsLabel < iTextHeight * arrSplittedFontUnits.Length)
						iMaxHeightUnitsLabel = iTextHeight * arrSplittedFontUnits.Length;
				}
				// width
				{
					foreach(string str in arrSplittedFontUnits)
					{
						int iWidth = delGetPreciseTextSize(str, unitsFont).Width;
						if(iMaxWidthUnitsLabel < iWidth)
							iMaxWidthUnitsLabel = iWidth;
					}
				}
			}

			// UYC runs whenever PJB or QJB is null or differs in count from m_listSteps. The loops
			// below index QJB and need it present and matching the steps.
			if(
				obPalette.PJB == null || 
				obPalette.PJB.Count != obPalette.m_listSteps.Count ||
				obPalette.QJB == null || 
				obPalette.QJB.Count != obPalette.m_listSteps.Count)
				obPalette.UYC();
			// legend labels
            if (HasVisiblePaletteLabels(obPalette))
			{
				// Each value label is the series-scale text that TZB produces for a palette value,
				// measured in valueFont.
				string strVal = "";
				// label width at smaller value end of the scale
				strVal = TZB(rSeriesScale, obPalette.m_dMinValue);
				// The minimum-value text is always measured, but its size is recorded only when
				// that label is shown.
				Rectangle rectTextSize = delGetPreciseTextSize(strVal, valueFont);
				if(obPalette.m_bShowMinValueLegendLabel)
				{
					iWidthMinValueLegendLabel = rectTextSize.Width;

					if(iMaxWidthValueLegendLabel < rectTextSize.Width)
						iMaxWidthValueLegendLabel = rectTextSize.Width;

					if(iMaxHeightValueLegendLabel < rectTextSize.Height)
						iMaxHeightValueLegendLabel = rectTextSize.Height;

					iHeightMinValueLegendLabel = rectTextSize.Height;
				}
				// A step's label shows its upper bound m_dMaxValue. Only steps with
				// m_bShowLegendLabel add to the width and height maxima.
				for(int i = 0; i < obPalette.QJB.Count; i++)
				{
					if(obPalette.QJB[i].m_bShowLegendLabel)
					{
						// label width at different steps
						strVal = TZB(rSeriesScale, obPalette.QJB[i].m_dMaxValue);
						rectTextSize = delGetPreciseTextSize(strVal, valueFont);
						if(iMaxWidthValueLegendLabel < rectTextSize.Width)
							iMaxWidthValueLegendLabel = rectTextSize.Width;

						if(iMaxHeightValueLegendLabel < rectTextSize.Height)
							iMaxHeightValueLegendLabel = rectTextSize.Height;

						// label width at last step
						if(i == obPalette.QJB.Count - 1)
						{
							// The last step's label width is kept apart from the other maxima,
							// because the portrait height below adds half of it for the label that
							// overhangs the end of the scale.
							if(iMaxWidthLastValueLegendLabel < rectTextSize.Width)
								iMaxWidthLastValueLegendLabel = rectTextSize.Width;
							iWidthLastValueLegendLabel = rectTextSize.Width;
						}
					}
				}
			}
			{
				// compute and adjust panels height to fit the labels

				string strScaleFontUnits = "";
				// Overwritten below. It ends up false when the series type is not recognised or
				// its own palette shows no labels.
				bool bPaletteExist = true;
				{
					// The units title and palette are read from the series object itself, not from
					// obPalette. Any other type leaves vrp null and strScaleFontUnits empty, so
					// measuring it gives an empty size.
					ValueRangePalette vrp = null;
					if(rSeriesScale is Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase)
					{
						Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase series = rSeriesScale as Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
						strScaleFontUnits = series.m_title.m_strTitleText;
						vrp = series.m_palette;
					}
					else if(rSeriesScale is Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase)
					{
						Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase series = rSeriesScale as Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase;
						strScaleFontUnits = series.m_title.m_strTitleText;
						vrp = series.m_palette;
					}
					else if(rSeriesScale is Arction.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
					{
						Arction.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer series = rSeriesScale as Arction.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
						strScaleFontUnits = series.m_titleItem.m_strTitleText;
						vrp = series.m_palette;
					}

					bool bPaletteNotEmpty = HasVisiblePaletteLabels(vrp);
					bPaletteExist = vrp != null && bPaletteNotEmpty;

					// The series title is measured once and passed by ref to the width pass.
					Rectangle rectScaleFontUnits = delGetPreciseTextSize(strScaleFontUnits, legendFont);
					// The width pass is independent of the height logic below. It reads only the
					// inputs and the measured series title.
					MeasureLegendBoxWidth(lb, surfaces, iMargin, delGetPreciseTextSize, ref iLegendBoxWidth, rSeriesScale, obPalette, strShadingValueFontUnits, ref rectScaleFontUnits);

					// Horizontal layouts stack a title panel over a colour scale panel. Vertical
					// layouts stack title, scale and units in one column.
					if(lb.m_layout == LegendBoxLayout.Landscape || lb.m_layout == LegendBoxLayout.HorizontalRowSpan)
					{
						if(surfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							int iHeightPaneFirst = 0; // the height of the first panel where scale labels are drawn
							{
								// The first panel is two margins plus the title height, or the
								// checkbox size when checkboxes are shown and the title is
								// shorter. With margin 4 and a 14 px title taller than the
								// checkbox, it is 8 + 14 = 22.
								iHeightPaneFirst = iMargin * 2;
								if(lb.m_bShowCheckboxes)
								{
									if(iMaxHeightScaleTitle < CHECKBOX_SIZE_FOR_MEASURING)
										iHeightPaneFirst += CHECKBOX_SIZE_FOR_MEASURING;
									else
										iHeightPaneFirst += iMaxHeightScaleTitle;
								}
								else
									iHeightPaneFirst += iMaxHeightScaleTitle;
							}

							int iHeightPaneSecond = 0; // the height of the second panel where color legend is drawn
							{
								if(bPaletteExist)
								{
									// With visible palette labels, the second panel is scale
									// thickness plus minimum thickness plus the taller of the
									// value labels and the units label.
									iHeightPaneSecond += surfaces.m_iScaleSizeDim2 + iMinScaleHeightDim2;

									if(iMaxHeightValueLegendLabel < iMaxHeightUnitsLabel)
										iHeightPaneSecond += iMaxHeightUnitsLabel;
									else
										iHeightPaneSecond += iMaxHeightValueLegendLabel;
								}
								else
								{
									// Without palette labels, no value labels are drawn, so only
									// the taller of the scale and the units label counts.
									if((surfaces.m_iScaleSizeDim2 + iMinScaleHeightDim2) < iMaxHeightUnitsLabel)
										iHeightPaneSecond += iMaxHeightUnitsLabel;
									else
										iHeightPaneSecond += surfaces.m_iScaleSizeDim2 + iMinScaleHeightDim2;
								}
							}

							// One margin closes the bottom. With a 22 px first panel, scale 10 +
							// 5, 12 px labels and margin 4, the total is 22 + 27 + 4 = 53.
							iMaxHeight = iHeightPaneFirst + iHeightPaneSecond + iMargin;
						}// top
						else// Left & Right
						{
							// When the title sits beside the scale, the box is as tall as the
							// taller of the title and the scale with its labels, plus top and
							// bottom margins.
							int iHeightPaneFirst = iMargin; // the accumulated height of the panels
							int iHeightPaneSecond = surfaces.m_iScaleSizeDim2 + iMinScaleHeightDim2; // the height of the color legend

							if(bPaletteExist)
							{
								if(iMaxHeightValueLegendLabel < iMaxHeightUnitsLabel)
								{
									if(iMaxHeightScaleTitle < iHeightPaneSecond + iMaxHeightUnitsLabel)
										iHeightPaneFirst += iHeightPaneSecond + iMaxHeightUnitsLabel;
									else
										iHeightPaneFirst += iMaxHeightScaleTitle;
								}
								else if(iMaxHeightScaleTitle < iHeightPaneSecond + iMaxHeightValueLegendLabel)
									iHeightPaneFirst += iHeightPaneSecond + iMaxHeightValueLegendLabel;
								else
									iHeightPaneFirst += iMaxHeightScaleTitle;
							}
							else
							{
								// Even without palette labels, this path still counts a margin and
								// iMaxHeightValueLegendLabel on top of the scale, and then takes
								// the largest of that, the units label and the title.
								int iScaleAndLabelHeight = iHeightPaneSecond + iMargin + iMaxHeightValueLegendLabel;

								if(iMaxHeightScaleTitle < iScaleAndLabelHeight)
								{
									if(iScaleAndLabelHeight < iMaxHeightUnitsLabel)
										iHeightPaneFirst += iMaxHeightUnitsLabel;
									else
										iHeightPaneFirst += iScaleAndLabelHeight;
								}
								else if(iMaxHeightScaleTitle < iMaxHeightUnitsLabel)
									iHeightPaneFirst += iMaxHeightUnitsLabel;
								else
									iHeightPaneFirst += iMaxHeightScaleTitle;
							}

							// With margin 4, scale 10 + 5 and a 12 px value label taller than the
							// units and title, it gives 4 + 27 + 4 = 35.
							iMaxHeight = iHeightPaneFirst + iMargin;
						}// left & right
					} // landscape or rows
					else // portrait or columns
					{
						if(surfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
						{
							// Vertical stack: title, scale length, minimum size, units label, half
							// of each end label, and four margins. Title 14, scale 100, minimum 5,
							// units 12, min label height 12 and last label width 30 with margin 4
							// give 14 + 100 + 5 + 12 + 6 + 15 + 16 = 168.
							iMaxHeight = iMaxHeightScaleTitle + surfaces.m_iScaleSizeDim1 + iMinScaleHeightDim2 + iMaxHeightUnitsLabel + iHeightMinValueLegendLabel / 2 + iWidthLastValueLegendLabel / 2 + iMargin * 4;
						}
						else // Left & Right
						{
							// The scale column with its end-label halves, units label and four
							// margins.
							iMaxHeight = iMargin + surfaces.m_iScaleSizeDim1 + iMinScaleHeightDim2 + iMargin + iHeightMinValueLegendLabel / 2 + iWidthLastValueLegendLabel / 2 + iMargin + iMaxHeightUnitsLabel + iMargin;

							// The same column with the title height in place of the scale. It wins
							// only when the sideways title is longer than the scale.
							int iMax = iMargin + iMaxHeightScaleTitle + 
								iMargin + iHeightMinValueLegendLabel / 2 + iWidthLastValueLegendLabel / 2 + 
								iMargin + iMaxHeightUnitsLabel + iMargin;

							if(iMaxHeight < iMax)
								iMaxHeight = iMax;
						}
					} // portrait or columns
				}
			}
		}
		/// <summary>
		/// Computes the width the box needs and only ever raises iLegendBoxWidth, so a running
		/// maximum across series is kept. Label fonts come from lb, not from the caller's font
		/// arguments. rectScaleFontUnits carries the series title size measured by
		/// MeasureLegendBoxSize.
		/// </summary>
		private void MeasureLegendBoxWidth(Arction.LightningChartUltimate.Views.LegendBoxBase lb, Arction.LightningChartUltimate.Views.LegendBoxSurfaces surfaces, int iMargin
			, LightningChartUltimate.ZE delGetPreciseTextSize, ref int iLegendBoxWidth, object rScale, ValueRangePalette obPalette
			, string strShadingValueFontUnits, ref Rectangle rectScaleFontUnits)
		{
			// Width accumulator. Despite its name, it starts at one margin for the leading edge
			// and gathers every panel width.
			int iMargin2 = iMargin;
			Font legendFont = lb.m_fontValueText; // legend color values t.ex. <0, 100>
			Font unitsFont = lb.m_fontUnitsText; // the font units of the legend of color values t.ex. MHz of <0,100>MHz
			int iScaleSize = 0;
			bool bHorizontal = false;
			// In horizontal layouts the scale's length, Dim1, runs across the box. In vertical
			// ones its thickness, Dim2, does.
			if(lb.m_layout == LegendBoxLayout.Landscape || lb.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				iScaleSize = surfaces.m_iScaleSizeDim1;
				bHorizontal = true;
			}
			else
			{
				iScaleSize = surfaces.m_iScaleSizeDim2;
			}

			int iMinValueLabelWidth = 0;
			int iMaxValueLabelWidth = 0;
			int iMaxLabelWidth = 0;
            // The minimum and last label widths stay 0 when those labels are hidden, and
            // iMaxLabelWidth is the widest shown label.
            bool bPaletteExist = MeasureValueLegendLabels(delGetPreciseTextSize, rScale, obPalette, legendFont, ref iMinValueLabelWidth, ref iMaxValueLabelWidth, ref iMaxLabelWidth);
            int iTextWidthUnit = 0;
            if (!string.IsNullOrEmpty(strShadingValueFontUnits))
            {
                // The units text is measured as one string here, while the height pass splits it
                // into lines.
                Rectangle rectSize = delGetPreciseTextSize(strShadingValueFontUnits, unitsFont);
                iTextWidthUnit = rectSize.Width;
            }

            if (surfaces != null && surfaces.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // Horizontal with the title on top: the width sums the checkbox, the title height,
                // the scale with a margin on each side, the half-widths of the two end labels plus
                // a margin, and the units text. Margin 4, title 14, scale 200, end labels 20 and
                // 30, units 25 and no checkbox give 4 + 14 + 208 + 29 + 25 + 4 = 284.
                if (bHorizontal)
                {
                    if (lb.m_bShowCheckboxes)
                        iMargin2 += CHECKBOX_SIZE_FOR_MEASURING;

                    iMargin2 += rectScaleFontUnits.Height;								// top, title

                    iMargin2 += iMargin + iScaleSize + iMargin;               			// value panel

                    if (bPaletteExist)
                    {
                        iMargin2 += (iMinValueLabelWidth / 2 + iMaxValueLabelWidth / 2 + iMargin);		// middle of the surfaces
                    }

                    iMargin2 += iTextWidthUnit;
                }
                else
                {
                    // Here the checkbox size replaces the title height only when it is larger. In
                    // the horizontal case above the checkbox is added on top of the title.
                    if (lb.m_bShowCheckboxes && rectScaleFontUnits.Height < CHECKBOX_SIZE_FOR_MEASURING)
                        iMargin2 += CHECKBOX_SIZE_FOR_MEASURING;
                    else
                        iMargin2 += rectScaleFontUnits.Height;								// top, title

                    iMargin2 += iMargin + iScaleSize + iMargin;               			// value panel

                    if (bPaletteExist)
                    {
                        // Vertical scale: labels sit beside the scale, so the wider of the units
                        // text and the widest value label is added.
                        if (iTextWidthUnit < iMaxLabelWidth)
                            iMargin2 += iMaxLabelWidth;
                        else
                            iMargin2 += iTextWidthUnit;
                    }
                }

                // A trailing margin closes both title-on-top cases.
                iMargin2 += iMargin; // bottom
            }
            else // LegendBoxUnitsTextPosition.Right
            {
                if (bHorizontal)
                {
                    // The leading panel must hold half of the minimum label that overhangs the
                    // scale start, or the checkbox when that is larger.
                    if (lb.m_bShowCheckboxes)
                    {
                        if (iMinValueLabelWidth / 2 < CHECKBOX_SIZE_FOR_MEASURING)
                            iMargin2 += CHECKBOX_SIZE_FOR_MEASURING + iMargin;
                        else
                            iMargin2 += iMinValueLabelWidth / 2 + iMargin;				// left panel
                    }
                    else
                        iMargin2 += iMinValueLabelWidth / 2 + iMargin;				// left panel
                }
                else
                {
                    if (lb.m_bShowCheckboxes)
                        iMargin2 += CHECKBOX_SIZE_FOR_MEASURING + iMargin;					// top, title
                }

                // When the series title is narrower than the scale, the scale and its labels
                // decide the width. Otherwise the title decides, unless the scale plus labels is
                // wider still.
                if (rectScaleFontUnits.Width < iScaleSize)
                {
                    if (bPaletteExist)
                    {
                        iMargin2 += iScaleSize;							// value panel

                        if (bHorizontal)
                        {
                            // In horizontal layouts the last label overhangs the scale end by half
                            // its width, and the units text follows after a margin.
                            iMargin2 += iMaxValueLabelWidth / 2 + iMargin + iTextWidthUnit;
                        }
                        else
                        {
                            if (iTextWidthUnit < iMaxLabelWidth)
                                iMargin2 += iMaxLabelWidth;
                            else
                                iMargin2 += iTextWidthUnit;
                        }
                    }
                    else
                    {
                        if (bHorizontal)
                        {
                            iMargin2 += iScaleSize + iMargin + iTextWidthUnit;
                        }
                        else
                        {
                            // Without labels, a vertical scale only needs to fit the wider of
                            // itself and the units text.
                            if (iScaleSize < iTextWidthUnit)
                                iMargin2 += iTextWidthUnit;
                            else
                                iMargin2 += iScaleSize;
                        }
                    }
                }
                else
                {
                    if (bPaletteExist)
                    {
                        // Scale, margin and units width plus the label extent: half the last label
                        // horizontally, or the widest label vertically.
                        int iMy = iScaleSize + iMargin + iTextWidthUnit;

                        if (bHorizontal)
                        {
                            iMy += iMaxValueLabelWidth / 2;
                        }
                        else
                        {
                            iMy += iMaxLabelWidth;
                        }

                        // Takes the wider of the title and the scale group. A 150 px title against
                        // a 120 px group adds 150.
                        if (iMy < rectScaleFontUnits.Width)
                            iMargin2 += rectScaleFontUnits.Width;
                        else
                            iMargin2 += iMy;
                    }
                    else
                    {
                        iMargin2 += rectScaleFontUnits.Width;
                    }
                }

                iMargin2 += iMargin; // right margin
            }

            // Only a larger width is kept, so smaller later series never shrink the box.
            if (iLegendBoxWidth < iMargin2)
                iLegendBoxWidth = iMargin2;
        }
        /// <summary>
        /// Fills the minimum-label width, last-label width and widest-label width for the series
        /// scale. Each value is written only when its label is shown, so hidden labels keep
        /// whatever the caller passed in. The result is HasVisiblePaletteLabels. When that is true,
        /// QJB has at least one step, which makes the last-step index below valid.
        /// </summary>
        private static bool MeasureValueLegendLabels(LightningChartUltimate.ZE delGetPreciseTextSize, object rSeriesScale, ValueRangePalette obPalette, Font legendFont
			, ref int iTextWidthMinValue, ref int iTextWidthMaxValue, ref int iTextWidthMaxValueRowSpan)
		{
            bool bPaletteExist = HasVisiblePaletteLabels(obPalette);
            if (bPaletteExist && obPalette != null)
			{
				int iStepCount = obPalette.QJB.Count;

				// measure legend labels
				if(obPalette.m_bShowMinValueLegendLabel)
					iTextWidthMinValue = delGetPreciseTextSize(TZB(rSeriesScale, obPalette.m_dMinValue), legendFont).Width;

				if(obPalette.QJB[iStepCount - 1].m_bShowLegendLabel)
					iTextWidthMaxValue = delGetPreciseTextSize(TZB(rSeriesScale, obPalette.QJB[iStepCount - 1].m_dMaxValue), legendFont).Width;

				// The third output is a running maximum over the minimum label, the last label and
				// every shown intermediate step.
				if(iTextWidthMaxValueRowSpan < iTextWidthMinValue)
					iTextWidthMaxValueRowSpan = iTextWidthMinValue;
				if(iTextWidthMaxValueRowSpan < iTextWidthMaxValue)
					iTextWidthMaxValueRowSpan = iTextWidthMaxValue;

				// Stops before the last step, because its width was measured just above.
				for(int i = 0; i < iStepCount - 1; i++)
				{
					if(obPalette.QJB[i].m_bShowLegendLabel)
					{
						int iW2 = delGetPreciseTextSize(TZB(rSeriesScale, obPalette.QJB[i].m_dMaxValue), legendFont).Width;
						if(iTextWidthMaxValueRowSpan < iW2)
							iTextWidthMaxValueRowSpan = iW2;
					}
				}
			}
			return bPaletteExist;
		}
        /// <summary>
        /// True when the minimum label is shown on a palette with at least one step, or when any
        /// step shows its label. A null palette gives false, and so does an empty one, which never
        /// reaches the loop.
        /// </summary>
        private static bool HasVisiblePaletteLabels(ValueRangePalette obPalette)
		{
			bool bRetVal = false;
			// value range palette
			if(obPalette != null)
			{
				int iStepCount = obPalette.QJB.Count;
				bRetVal = obPalette.m_bShowMinValueLegendLabel && iStepCount > 0;

				// individual palette steps
				for(int i = 0; i < obPalette.QJB.Count; i++)
				{
					// label
					if(obPalette.QJB[i].m_bShowLegendLabel)
						bRetVal = true;
				}
			}

			return bRetVal;
		}
		/// <summary>
		/// Returns the top-left corner for a box of size iLboxW by iLboxH placed at a named
		/// position in the client area, kept iMinMarginHorz from the edges. A visible shadow that
		/// points toward the nearby edge moves the box inward by the offset so the shadow stays
		/// inside. An unmatched position leaves both offsets at 0 before the margins are added.
		/// </summary>
		internal PointInt CalcLegendBoxOffset(LegendBoxPosition position, int iMargin, int iMarginBottom, int iMinMarginHorz,
			Shadow shadow, int iLboxW, int iLboxH)
		{
			bool bShadowVisible = shadow.m_bVisible;
			int iOffsetX = 0;
			int iOffsetY = 0;
			if(position == LegendBoxPosition.TopLeft)
			{
				iOffsetX = iMinMarginHorz;
				iOffsetY = iMinMarginHorz;
				if(bShadowVisible)
				{
					// A shadow offset to the left (negative X) would stick out past the left edge,
					// so subtracting the negative value shifts the box right by the same amount.
					if(shadow.m_offset.m_iX < 0)
						iOffsetX -= shadow.m_offset.m_iX;
					if(shadow.m_offset.m_iY < 0)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.TopCenter)
			{
				// Centred horizontally with integer halves. A client 801 wide and a box 200 wide
				// give 400 - 100 = 300. Only a rightward shadow shifts the box here.
				iOffsetX = iClientWidth / 2 - iLboxW / 2;
				iOffsetY = iMinMarginHorz;
				if(bShadowVisible)
				{
					if(0 < shadow.m_offset.m_iX)
						iOffsetX -= shadow.m_offset.m_iX;
					if(shadow.m_offset.m_iY < 0)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.TopRight)
			{
				// Client 800, box 200, margin 10 gives 590, and a rightward shadow of 5 moves it
				// to 585.
				iOffsetX = iClientWidth - iLboxW - iMinMarginHorz;
				iOffsetY = iMinMarginHorz;
				if(bShadowVisible)
				{
					if(0 < shadow.m_offset.m_iX)
						iOffsetX -= shadow.m_offset.m_iX;
					if(shadow.m_offset.m_iY < 0)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.BottomLeft)
			{
				iOffsetX = iMinMarginHorz;
				// Bottom positions subtract the box height and margin from the client height, and
				// a downward shadow lifts the box further.
				iOffsetY = iClientHeight - iLboxH - iMinMarginHorz;
				if(bShadowVisible)
				{
					if(shadow.m_offset.m_iX < 0)
						iOffsetX -= shadow.m_offset.m_iX;
					if(0 < shadow.m_offset.m_iY)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.BottomCenter)
			{
				iOffsetX = iClientWidth / 2 - iLboxW / 2;
				iOffsetY = iClientHeight - iLboxH - iMinMarginHorz;
				if(bShadowVisible)
				{
					if(0 < shadow.m_offset.m_iX)
						iOffsetX -= shadow.m_offset.m_iX;
					if(0 < shadow.m_offset.m_iY)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.BottomRight)
			{
				iOffsetX = iClientWidth - iLboxW - iMinMarginHorz;
				iOffsetY = iClientHeight - iLboxH - iMinMarginHorz;
				if(bShadowVisible)
				{
					if(0 < shadow.m_offset.m_iX)
						iOffsetX -= shadow.m_offset.m_iX;
					if(0 < shadow.m_offset.m_iY)
						iOffsetY -= shadow.m_offset.m_iY;
				}
			}
			else if(position == LegendBoxPosition.LeftCenter)
			{
				iOffsetX = iMinMarginHorz;
				// Side-centre positions adjust only X for the shadow. Y stays centred whatever the
				// shadow's vertical offset.
				iOffsetY = iClientHeight / 2 - iLboxH / 2;
				if(bShadowVisible)
				{
					if(shadow.m_offset.m_iX < 0)
						iOffsetX -= shadow.m_offset.m_iX;
				}
			}
			else if(position == LegendBoxPosition.RightCenter)
			{
				iOffsetX = iClientWidth - iLboxW - iMinMarginHorz;
				iOffsetY = iClientHeight / 2 - iLboxH / 2;
				if(bShadowVisible)
				{
					if(0 < shadow.m_offset.m_iX)
						iOffsetX -= shadow.m_offset.m_iX;
				}
			}

			// Both extra margins are added for every position, bottom and right ones included, so
			// iMarginBottom always moves the box down.
			iOffsetX += iMargin;
			iOffsetY += iMarginBottom;

			return new PointInt(iOffsetX, iOffsetY);
		}
		
        #region Draw Background
		/// <summary>
		/// Paints a legend box whose content area is left, top, width, height. The shadow is drawn
		/// first and the fill second so the fill covers the shadow's overlap. m_rd.UF is called
		/// with the full shadow-and-margin area and again with the content rectangle, which is also
		/// returned through rect.
		/// </summary>
		internal void DrawLegendBoxBackground(int left, int top, int width, int height, int iMargin, ref Rectangle rect
			, Shadow lboxShadow, int iShadowBlurSigmaPixels, Color colorRim, Fill fillBackground)
		{
			// The outer area adds iMargin on each side. A 100 wide box with margin 5 gives 110.
			int iBoxWidthWithBorder = width + iMargin * 2;
			int iBoxHeightWithBorder = height + iMargin * 2;

			// shadow
			int iShadowAndBackgroundRctLeft = left;
			int iShadowAndBackgroundRctTop = top;
			if(lboxShadow.m_bVisible)
			{
				// The shadow's absolute offset widens the outer area. For an offset of (-3, 4),
				// width grows by 3, height by 4, and the left edge moves 3 to the left, because
				// the shadow sits on that side.
				iBoxWidthWithBorder += System.Math.Abs(lboxShadow.m_offset.m_iX);
				iBoxHeightWithBorder += System.Math.Abs(lboxShadow.m_offset.m_iY);

				if(lboxShadow.m_offset.m_iX < 0)
					iShadowAndBackgroundRctLeft += lboxShadow.m_offset.m_iX;
				if(lboxShadow.m_offset.m_iY < 0)
					iShadowAndBackgroundRctTop += lboxShadow.m_offset.m_iY;
			}

			RectangleF rectShadowFullAndBackground = new RectangleF(
				iShadowAndBackgroundRctLeft - iMargin, 
				iShadowAndBackgroundRctTop - iMargin, iBoxWidthWithBorder, iBoxHeightWithBorder);
			// Shadow
			if(lboxShadow.m_bVisible)
			{
				// A solid, colour-only fill in the shadow colour, built without a parent node.
				Fill fillShadow = new Fill((IChartNode)null);
				fillShadow.m_color = (lboxShadow.m_color);
				fillShadow.m_enumStyle = RectFillStyle.ColorOnly;
				fillShadow.m_enumGradientFillType = GradientFill.Solid;
				// The shadow rectangle is the content moved by the shadow offset and grown by the
				// blur sigma on every side. A sigma of 4 makes it 8 px wider and taller.
				IGC(
					new RectangleF(
					left + lboxShadow.m_offset.m_iX - iShadowBlurSigmaPixels, 
					top + lboxShadow.m_offset.m_iY - iShadowBlurSigmaPixels, 
					width + iShadowBlurSigmaPixels * 2, height + iShadowBlurSigmaPixels * 2), 
					fillShadow, true, rectShadowFullAndBackground);
			}

			m_rd.UF(rectShadowFullAndBackground);

			#region Background
			PointFloat startFinish = new PointFloat(0.5f, 0.5f);

			RectangleF rectInner = new RectangleF(left, top, width, height);

			// The content rectangle is filled with fillBackground and bordered with colorRim after
			// the shadow, so the shadow shows only outside it.
			JGC(rectInner, startFinish, fillBackground, true, RectangleF.Empty, 0.0, BorderType.Outer, iShadowBlurSigmaPixels, colorRim, colorRim, false);

			#endregion

			// The rectangle handed back excludes the margins and the shadow.
			rect = new Rectangle(left, top, width, height);

			m_rd.UF(rect);
		}
        #endregion
		#endregion
		#endregion // Drawing methods
		#region Gets
		/// <summary>
		/// Returns ZKB of the view that matches m_chartType, or null when that view object is null
		/// or the chart type matches none of the four views.
		/// </summary>
		public object GetActiveMouseOverObject()
		{
			if(m_chartType == Arction.LightningChartUltimate.ActiveView.ViewXY)
			{
				if(m_viewXY != null)
					return m_viewXY.ZKB;
			}
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.ViewPolar)
			{
				if(m_viewPolar != null)
					return m_viewPolar.ZKB;
			}
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.View3D)
			{
				if(m_view3D != null)
					return m_view3D.ZKB;
			}
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.ViewPie3D)
			{
				if(m_viewPie3D != null)
					return m_viewPie3D.ZKB;
			}

			return null;
		}
		#endregion
		/// <summary>
		/// Calls SAC on each view object that exists, whatever the active chart type. The pie view
		/// is not among them.
		/// </summary>
		private void UpdateAnimations()
		{
			if(m_viewXY != null)
				m_viewXY.SAC();
			if(m_view3D != null)
				m_view3D.SAC();
			if(m_viewPolar != null)
				m_viewPolar.SAC();
		}
		#region Fields & Properties
		#region Menu
        #region Initialize Menu
        /// <summary>
        /// Calls TAC on every view object that exists, and the 3D view also gets CDD. Views still
        /// null are skipped, so calling this before views exist does nothing for them.
        /// </summary>
        internal void InitializeMenus()
		{
			if(m_view3D != null)
			{
				m_view3D.TAC();
				m_view3D.CDD();
			}
			if(m_viewXY != null)
				m_viewXY.TAC();
			if(m_viewPolar != null)
				m_viewPolar.TAC();
		}
		#endregion
		#endregion
		#region Mesh Models
		/// <summary>
		/// Disposes every mesh model of the 3D view but leaves them in m_listMeshModels, so the
		/// list still holds disposed objects afterwards and they must not be used again.
		/// </summary>
		private void DisposeMeshModels()
		{
			if(m_view3D != null)
			{
				if(0 < m_view3D.m_listMeshModels.Count)
				{
					foreach(Arction.LightningChartUltimate.Views.View3D.MeshModel model in m_view3D.m_listMeshModels)
					{
						model.Dispose();
					}
				}
			}
		}
        #endregion
		#endregion

		#region Public: Customization
		#region Fields & Properties
		#region Paint
		#endregion Paint
		#region Animation
		/// <summary>
		/// If Dispatcher is already XE.I, this only stops the animation timer and returns.
		/// Otherwise it sets XE.G, moves the gap warning phase from F to A, and posts RNC to the
		/// control's thread. BeginInvoke queues RNC asynchronously, so it has not run yet when this
		/// method returns.
		/// </summary>
		internal void StartAnimationRendering()
		{
			if(Dispatcher == LightningChartUltimate.XE.I)
			{
				// Stop the animation timer.
				if(m_animationTimer != null)
					m_animationTimer.Stop();
				return;
			}
			Dispatcher = LightningChartUltimate.XE.G;

			#region Turn on physical rendering also
			// The phase is read and changed under m_GapWarningLock, so this check-then-set stays
			// atomic against other code that takes the same lock.
			lock(m_GapWarningLock)
			{
				if(m_currentGapWarningPhase == WE.F)
					m_currentGapWarningPhase = WE.A;
			}
			this.BeginInvoke(new MethodInvoker(RNC));
			#endregion
		}
		#endregion Animation
		#endregion
		#endregion

		#region Public: Events
		#region Fields & Properties
		#endregion
		#region Event Raisers
		/// <summary>
		/// Returns false only for a null delegate. Every view type reads the same
		/// m_bRaiseEventsAfterDraw flag, and any other chart type raises at once. A deferred call
		/// is stored in XM with its arguments. An immediate call invokes each subscriber in order
		/// through reflection, so an exception from one is wrapped in TargetInvocationException and
		/// the rest are skipped.
		/// </summary>
		internal bool RunDelegate(Delegate rToRun, object[] obArguments)
		{
			if(rToRun == null)
				return false;

			bool bLater = false;
            if (m_chartType == ActiveView.ViewXY)
            {
                bLater = m_renderOptions.m_bRaiseEventsAfterDraw;
            }
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.ViewPolar)
			{
				bLater = m_renderOptions.m_bRaiseEventsAfterDraw;
			}
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.View3D)
			{
				bLater = m_renderOptions.m_bRaiseEventsAfterDraw;
			}
			else if(m_chartType == Arction.LightningChartUltimate.ActiveView.ViewPie3D)
			{
				bLater = m_renderOptions.m_bRaiseEventsAfterDraw;
			}

			if(bLater)
			{
				// Store individual delegate
				this.XM.Add(new Arction.LightningChartUltimate.Delegates.RunDelegateLater(rToRun, obArguments));
			}
			else
			{
				// Each target in a multicast delegate is called separately, with the same argument
				// array.
				System.Delegate[] list = rToRun.GetInvocationList();
				int iCount = 0;
				if(list != null)
					iCount = list.Length;
				for(int i = 0; i < iCount; i++)
				{
					list[i].Method.Invoke(list[i].Target, obArguments);
				}
			}

			return true;
		}
		#endregion

		#endregion

		#region Public: Elementary
		#region Fields & Properties

		#endregion

		#region Methods
		/// <summary>
		/// Returns true at once when there is no renderer. Otherwise MM.Q gives the alpha and both
		/// colours for iStartFinish, these are applied to the fill MM.P, and the whole client area
		/// is filled. The return value is the inverse of what MM.Q reported.
		/// </summary>
		private bool DrawBackgroundAnimationFrame(long iStartFinish)
		{
			if(m_rd == null)
				return true;
			bool bRender = false;
			{
				Color colorDarkened, colorHighlighted;
				byte iImageAlpha;
				bRender = MM.Q(iStartFinish, out iImageAlpha, out colorDarkened, out colorHighlighted);
				MM.P.m_color = colorDarkened;
				MM.P.m_colorGradient = colorHighlighted;
				MM.P.m_bitmapFill.ImageAlpha = iImageAlpha;
				IGC(new RectangleF(0, 0, iClientWidth, iClientHeight), MM.P, false, RectangleF.Empty);
			}

			return !bRender;
		}
		#endregion
		#endregion

		#region Testing
		private void TestDrawPoints()
		{
			#region Test button "1" - points

			if(m_rd == null)
				return;
			// Three points 2 px apart form a small corner at (200,200), (202,200) and (202,202),
			// drawn as one 1 px rounded black line through m_rd.JJ.
			PointFloat[] p = new PointFloat[3];
			p[0].X = 200.0f;
			p[0].Y = 200.0f;
			p[1].X = p[0].X + 2;
			p[1].Y = 200.0f;
			p[2].X = p[0].X + 2;
			p[2].Y = p[0].Y + 2;
			LineStyle ls = new LineStyle((IChartNode)null);
			ls.m_color = System.Drawing.Color.Black;
			ls.m_fWidth = 1.0f;
			ls.m_enumJointMitering = LineJointMitering.Rounded;
			ls.m_enumPattern = LinePattern.Solid;
            m_rd.JJ(p, ls);
			#endregion
		}
		private void RunCenterTest1()
        {
            // Centres PN.H on the client area. Float division keeps half pixels, so an 801 by 600
            // client gives (400.5, 300), which is then passed to PGC.
            PN.H.m_pnLocation.m_fX = iClientWidth / 2.0f;
            PN.H.m_pnLocation.m_fY = iClientHeight / 2.0f;

            PGC(PN.H);
        }
        private void RunCenterTest2()
        {
            // Same centring as RunCenterTest1, but the point is passed to ANC instead.
            PN.H.m_pnLocation.m_fX = iClientWidth / 2.0f;
            PN.H.m_pnLocation.m_fY = iClientHeight / 2.0f;
            ANC(PN.H);
        }
        private void TestDrawLineStrip()
        {
			#region Test png drawing
			// Six vertices are drawn as one strip 100 px wide in red at alpha 128, so the overlaps
			// at the joins show through the half-transparent colour. Nothing is drawn when m_rd is
			// null.
			PointFloat[] rect = new PointFloat[6];
			LineStyle lineStyle = new LineStyle((IChartNode)null);
			lineStyle.m_color = Color.FromArgb(128, Color.Red);
			lineStyle.m_fWidth = 100.0f;
			lineStyle.m_enumPattern = LinePattern.Solid;
			rect[0] = new PointFloat(100, 100);
			rect[1] = new PointFloat(140, 300);
			rect[2] = new PointFloat(200, 300);
			rect[3] = new PointFloat(250, 400);
			rect[4] = new PointFloat(450, 200);
			rect[5] = new PointFloat(450, 140);
			// draw line strip
			if(m_rd != null)
				m_rd.JJ(rect, lineStyle);
			#endregion
		}
		#region Nested place holders
		private void DrawChartBackground()
		{
			// Draw background
			Rectangle backgroundRect = new Rectangle(-1, -1, ClientRectangle.Width + 1, ClientRectangle.Height + 1);
			// The rectangle starts at -1,-1 and is one pixel larger than the client, so the fill
			// reaches the top-left edge. Nothing is drawn without m_fillBackground.
			if(m_fillBackground != null)
				IGC(backgroundRect, m_fillBackground, false, RectangleF.Empty);
		}
		/// <summary>
		/// An opaque border colour draws the image directly. Otherwise the stencil is cleared to 0,
		/// the image is drawn with WF, the inner border rectangle (FD on pass 0, GD on others) is
		/// filled with WD tinted to the border colour, and YF follows. This order must stay as it
		/// is.
		/// </summary>
		private void DrawAnnotationImage(int iPass, AnnotationBase an, A.U rImage)
		{
			if(an.m_lineStyleBorder.m_color.A == 255) // Opaque
				m_rd.YH(rImage);
			else
			{
				#region Draw separately
				// Clears only the stencil, to 0. The colour and depth arguments have no effect
				// with this flag.
				m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
				m_rd.WF(rImage);
				RectangleF rectInnerBorder;
				if(iPass == 0)
					rectInnerBorder = an.FD;
				else
					rectInnerBorder = an.GD;
				an.WD.m_color = an.m_lineStyleBorder.m_color;
				JGC(rectInnerBorder, new PointFloat(0.5f, 0.5f), an.WD, false, RectangleF.Empty, 0.0, BorderType.None, 0, Color.Transparent, Color.Transparent, true);
				m_rd.YF();
				#endregion
			}
		}
		#endregion
        #endregion // Testing

        #region Save to file
        /// <summary>
        /// Same as the four-argument overload with null antialias options.
        /// </summary>
        public bool SaveToFile(string fileName, int width, int height)
        {
            return SaveToFile(fileName, (BitmapAntialiasOptions)null, width, height);
        }
        /// <summary>
        /// Saves at the current size with null antialias options.
        /// </summary>
        public bool SaveToFile(string fileName)
        {
            return SaveToFile(fileName, (BitmapAntialiasOptions)null);
        }
        /// <summary>
        /// Undoes PrepareResizedSave: scale factors back to 1, margins restored from
        /// tBeforeMargins, and each axis title distance restored from the KJB copy taken before the
        /// save. The restore steps run between BeginUpdate and EndUpdate, and the renderer's
        /// texture size is reset before the control size goes back.
        /// </summary>
        private void RestoreAfterResizedSave(int iWidth, int iHeight, System.Windows.Forms.Padding tBeforeMargins)
        {
            // Refresh scaling mode
            ZO = 1.0f;
            AP = 1.0f;
            EZB();

            BeginUpdate();

            // Restore margins
            if (m_chartType == ActiveView.ViewXY)
            {
                m_viewXY.Margins = tBeforeMargins;

                foreach (AxisY axisY in m_viewXY.m_listYAxes)
                {
                    // Restore distance from axis also.
                    axisY.m_title.m_iDistanceFromAxis = axisY.m_title.KJB;
                }
                foreach (AxisX axisX in m_viewXY.m_listXAxes)
                {
                    // Restore distance from axis also.
                    axisX.m_title.m_iDistanceFromAxis = axisX.m_title.KJB;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                m_viewPolar.Margins = tBeforeMargins;
            }

            // Restore accelerator texture size
            m_rd.HK(iWidth, iHeight);

            this.Size = new System.Drawing.Size(iWidth, iHeight);

            UBC();

            EndUpdate();
        }
        /// <summary>
        /// Readies a resized save. It creates the YO event if needed and resets it, records the
        /// current margins to return, copies each axis title distance into KJB, sets
        /// m_bDuringSaving and refreshes. Each call overwrites KJB, so it must be paired with
        /// exactly one RestoreAfterResizedSave.
        /// </summary>
        private System.Windows.Forms.Padding PrepareResizedSave(int iWidth, int iHeight, int iOldWidth, int iOldHeight)
        {
            if (YO == null)
            {
                YO = new System.Threading.ManualResetEvent(false);
            }
            YO.Reset();

            // Set scaling mode
            ZO = 1.0f;
            AP = 1.0f;

            // Change margins
            System.Windows.Forms.Padding tRetVal = new System.Windows.Forms.Padding();
            if (m_chartType == ActiveView.ViewXY)
            {
                // AP and ZO were just set to 1, so each margin is recomputed from its stored value
                // and truncated to int. A left margin of 40 stays 40.
                int iLeft = (int)(AP * m_viewXY.m_iMarginLeft);
                int iTop = (int)(ZO * m_viewXY.m_iMarginTop);
                int iRight = (int)(AP * m_viewXY.m_iMarginRight);
                int iBottom = (int)(ZO * m_viewXY.m_iMarginBottom);
                tRetVal = m_viewXY.Margins;
                m_viewXY.Margins = new System.Windows.Forms.Padding(iLeft, iTop, iRight, iBottom);

                foreach (AxisY axisY in m_viewXY.m_listYAxes)
                {
                    // The unscaled distance is saved in KJB before being replaced, so
                    // RestoreAfterResizedSave can put it back.
                    float fDist = axisY.m_title.m_iDistanceFromAxis * AP;
                    
                    // Change distance from axis
                    axisY.m_title.KJB = axisY.m_title.m_iDistanceFromAxis;
                    axisY.m_title.m_iDistanceFromAxis = (int)fDist;
                }
                foreach (AxisX axisX in m_viewXY.m_listXAxes)
                {
                    float fDist = axisX.m_title.m_iDistanceFromAxis * ZO;

                    // Change distance from axis
                    axisX.m_title.KJB = axisX.m_title.m_iDistanceFromAxis;
                    axisX.m_title.m_iDistanceFromAxis = (int)fDist;
                }
            }
            else if (m_chartType == ActiveView.ViewPolar)
            {
                int iLeft = (int)(AP * m_viewPolar.Margins.Left);
                int iTop = (int)(ZO * m_viewPolar.Margins.Top);
                int iRight = (int)(AP * m_viewPolar.Margins.Right);
                int iBottom = (int)(ZO * m_viewPolar.Margins.Bottom);

                tRetVal = m_viewPolar.Margins;
                m_viewPolar.Margins = new System.Windows.Forms.Padding(iLeft, iTop, iRight, iBottom);
            }

            // Marks the chart as saving until a SaveImageProgress handler clears the flag.
            m_bDuringSaving = true;

            EZB();
            UBC();
            return tRetVal;
        }
        #region Event methodes
        /// <summary>
        /// One-shot handler: it unsubscribes itself, saves at the new size through the two-argument
        /// SaveToFile, stores the result in m_imageSaved and sets YO to release the waiting
        /// SaveToFile. m_bDontInvalidateNow is true only during that save.
        /// </summary>
        private void OnSaveImageProgressFile()
        {
            m_bDuringSaving = false;
            SaveImageProgress -= new EventHandlerSaveImageProgress(OnSaveImageProgressFile);
            m_bDontInvalidateNow = true;
            m_imageSaved = SaveToFile(m_strSaveFileName, m_saveAntialiasOptions);
            m_bDontInvalidateNow = false;
            YO.Set();
        }
        private void OnSaveImageProgressStream()
        {
            m_bDuringSaving = false;
            SaveImageProgress -= new EventHandlerSaveImageProgress(OnSaveImageProgressStream);
            m_bDontInvalidateNow = true;
            m_imageSaved = SaveToStream(m_streamDestination, m_saveImageFormat, m_saveAntialiasOptions);
            m_bDontInvalidateNow = false;
            YO.Set();
        }
        /// <summary>
        /// Like the file handler, but it copies to the clipboard and leaves m_bDontInvalidateNow
        /// untouched.
        /// </summary>
        private void OnSaveImageProgressClipboard()
        {
            m_bDuringSaving = false;
            SaveImageProgress -= new EventHandlerSaveImageProgress(OnSaveImageProgressClipboard);
            m_imageSaved = CopyToClipboard(m_copyClipBoardImageFormat, m_saveAntialiasOptions);
            YO.Set();
        }
        #endregion
        #region Public Overloads
        /// <summary>
        /// Rejects an empty name or a non-positive size, and saves directly when the size already
        /// matches. The extension compared with A.TI.B(17807) must first pass
        /// MBC(TargetImageFormat.Svg). Otherwise the chart is prepared, the map draw optimisation
        /// is switched off, the control is resized, and this thread blocks until
        /// OnSaveImageProgressFile signals.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions, int width, int height)
        {
            if (fileName == null || fileName.Length == 0)
                return false;

            if (width <= 0 || height <= 0)
                return false;

            // Skip resizing if not needed
            int iOldWidth = iClientWidth;
            int iOldHeight = iClientHeight;
            if (iOldWidth == width && iOldHeight == height)
                return SaveToFile(fileName, antialiasOptions);

            // Check file extension, can not save vector file with different size.
            string strFileExtension = Path.GetExtension(fileName);
            // The extension is lower-cased, so file names differing only in case choose the same
            // branch.
            strFileExtension = strFileExtension.ToLower();
            if (strFileExtension == A.TI.B(17807))
            {
                if (!MBC(TargetImageFormat.Svg))
                    return false;
            }

            // Change the chart available size, margins and all other scaleable attributes to the desired size.
            System.Windows.Forms.Padding tBeforeMargins = PrepareResizedSave(width, height, iOldWidth, iOldHeight);

            // Save it now
            m_imageSaved = false;
            m_strSaveFileName = fileName;
            m_saveAntialiasOptions = antialiasOptions;
            Arction.LightningChartUltimate.Maps.Map.RenderingOptimization cmpOptBefore = m_viewXY.m_map.m_drawOptimization;
            m_viewXY.m_map.m_drawOptimization = Arction.LightningChartUltimate.Maps.Map.RenderingOptimization.None;
            SaveImageProgress += new EventHandlerSaveImageProgress(OnSaveImageProgressFile);
            // The renderer gets the new size through GK before the control is resized, and the
            // SaveImageProgress handler is already subscribed by then.
            m_rd.GK(width, height);
            this.Size = new System.Drawing.Size(width, height);
            // Blocks until a SaveImageProgress handler calls YO.Set, and only then puts the map
            // setting back.
            YO.WaitOne();
            m_viewXY.m_map.m_drawOptimization = cmpOptBefore;

            // Recover chart available size, margins - everything.
            RestoreAfterResizedSave(iOldWidth, iOldHeight, tBeforeMargins);

            // The result is whether a file exists at fileName after the restore, not the value of
            // m_imageSaved.
            return System.IO.File.Exists(fileName);
        }
        /// <summary>
        /// The lower-cased extension chooses the path. Three extensions go to the renderer's TJ,
        /// two are written through SaveToStream, and three more go to HCC after any existing file
        /// is deleted. An unmatched extension, a null m_rd or an exception gives false, and
        /// exceptions are reported through XBC.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions)
        {
            if (fileName == null || fileName.Length == 0)
                return false;

            string strFileExtension = "";
            try
            {
                // Path.GetExtension can throw for an invalid path. That case is reported as
                // SaveToFileFailed and returns false.
                strFileExtension = System.IO.Path.GetExtension(fileName);
                strFileExtension = strFileExtension.ToLower();
            }
            catch (Exception ex)
            {
                XBC(ErrorType.SaveToFileFailed, this, A.TI.B(17816), ex.StackTrace, true);
                return false;
            }

            if (m_chartType != ActiveView.ViewXY)
            {
                // Outside ViewXY these three extensions are reported as unavailable, but execution
                // goes on, so the branches below still run.
                if (strFileExtension == A.TI.B(18108) ||
                    strFileExtension == A.TI.B(18117) ||
                    strFileExtension == A.TI.B(17807))
                {
                    ReportVectorFormatNotAvailable();
                }
            }

            try
            {
                if (m_rd != null)
                {
                    if (
                        strFileExtension == A.TI.B(6654) ||
                        strFileExtension == A.TI.B(6645) ||
                        strFileExtension == A.TI.B(6663))
                    {
                        bool bRes = m_rd.TJ(fileName, antialiasOptions);
                        return bRes;
                    }
                    else
                    {
                        // The default is overwritten by whichever stream branch matches.
                        TargetImageFormat ifSave = TargetImageFormat.Gif;
                        if (strFileExtension == A.TI.B(18126))
                        {
                            ifSave = TargetImageFormat.Tif;
                            // File.Create throws rather than returning null, so its failures go to
                            // the outer catch and return false.
                            System.IO.Stream stream = System.IO.File.Create(fileName);
                            if (stream == null)
                                return false;
                            else
                            {
                                bool bRetVal = SaveToStream(stream, ifSave, antialiasOptions);
                                stream.Close();
                                return bRetVal;
                            }
                        }
                        else if (strFileExtension == A.TI.B(6893))
                        {
                            ifSave = TargetImageFormat.Gif;
                            System.IO.Stream stream = System.IO.File.Create(fileName);
                            if (stream == null)
                                return false;
                            else
                            {
                                bool bRetVal = SaveToStream(stream, ifSave, antialiasOptions);
                                stream.Close();
                                return bRetVal;
                            }
                        }
                        else if (strFileExtension == A.TI.B(18108))
                        {
                            // Any existing file is deleted first so HCC starts without it, and KBC
                            // is then called with the same name for this extension only.
                            if (System.IO.File.Exists(fileName))
                            {
                                System.IO.File.Delete(fileName);
                            }
                            HCC(A.LC.G, fileName);
                            KBC(fileName);
                            return true;
                        }
                        else if (strFileExtension == A.TI.B(18117))
                        {
                            if (System.IO.File.Exists(fileName))
                            {
                                System.IO.File.Delete(fileName);
                            }
                            HCC(A.LC.I, fileName);
                            return true;
                        }
                        else if (strFileExtension == A.TI.B(17807))
                        {
                            // The MBC check is skipped while a resized save runs, because the
                            // resized overload has already run it.
                            if (!m_bDontInvalidateNow)
                            {
                                if (!MBC(TargetImageFormat.Svg))
                                    return false;
                            }

                            if (System.IO.File.Exists(fileName))
                            {
                                System.IO.File.Delete(fileName);
                            }
                            HCC(A.LC.H, fileName);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                XBC(ErrorType.SaveToFileFailed, this, A.TI.B(18135), ex.StackTrace, true);
            }

            return false;
        }
        /// <summary>
        /// Reports the save file format as invalid through XBC, with an empty detail string.
        /// </summary>
        private void ReportVectorFormatNotAvailable()
        {
            XBC(ErrorType.InvalidSaveFileFormat, this, A.TI.B(18277),"", true);
        }
        #endregion
        #endregion

    }
	#endregion
}
