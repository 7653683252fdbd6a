/*
 * Applies one set of lighting-material and gridline colors to all six walls of a 3D view, finds
 * where a possibly rotated text label must be drawn so that its alignment holds, and lays out bar
 * charts. Bar layout runs in two stages. First, CalculateGroupPositions gives each BarGroup a
 * CenterCoord on the X axis according to the grouping mode. Then CalculateBarRectangles reads
 * those centers to build one rectangle per series per group. Rectangles, bar values and data items
 * are appended to each series' RenderData together, so the same index refers to the same bar in
 * all three lists. Both bar methods take their grouping, spacing and stacking settings from
 * m_viewXY.m_barViewOptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Internal;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable
	{
		#region View3D

		/// <summary>
		/// Gives every wall the same ambient, diffuse, emissive and specular colors and the same
		/// specular power. Each color is passed to ChartTools.IntegrityCheck together with the
		/// wall's UI-side field and its render-material field. Grid colors are not applied
		/// uniformly: the back and front walls take firstGridColor for Dim2 and secondGridColor for
		/// Dim1, while the left, right, top and bottom walls take them the other way round.
		/// </summary>
		internal void ApplyWallColors(Arction.Wpf.Charting.Views.View3D.View3D view3D, System.Windows.Media.Color ambientColor, System.Windows.Media.Color diffuseColor, System.Windows.Media.Color emissiveColor, System.Windows.Media.Color specularColor, float specularPower, System.Windows.Media.Color firstGridColor, System.Windows.Media.Color secondGridColor)
		{
			// Wall back
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallBack.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallBack.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallBack.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_material.m_specularColorUI, specularColor, ref view3D.m_wallBack.m_material.m_renderMaterial.m_specularColor);
			// The chained assignment writes the same power into the UI field and into the render
			// material's float field, so the two stay equal.
			view3D.m_wallBack.m_material.m_dSpecularPowerUI = view3D.m_wallBack.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_colorWallGridDim2UI, firstGridColor, ref view3D.m_wallBack.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallBack.m_colorWallGridDim1UI, secondGridColor, ref view3D.m_wallBack.m_colorWallGridDim1);

			// Wall front
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallFront.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallFront.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallFront.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_material.m_specularColorUI, specularColor, ref view3D.m_wallFront.m_material.m_renderMaterial.m_specularColor);
			view3D.m_wallFront.m_material.m_dSpecularPowerUI = view3D.m_wallFront.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_colorWallGridDim2UI, firstGridColor, ref view3D.m_wallFront.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallFront.m_colorWallGridDim1UI, secondGridColor, ref view3D.m_wallFront.m_colorWallGridDim1);

			// Wall left
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallLeft.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallLeft.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallLeft.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_material.m_specularColorUI, specularColor, ref view3D.m_wallLeft.m_material.m_renderMaterial.m_specularColor);
			view3D.m_wallLeft.m_material.m_dSpecularPowerUI = view3D.m_wallLeft.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines - swapped
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_colorWallGridDim2UI, secondGridColor, ref view3D.m_wallLeft.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallLeft.m_colorWallGridDim1UI, firstGridColor, ref view3D.m_wallLeft.m_colorWallGridDim1);

			// Wall right
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallRight.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallRight.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallRight.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_material.m_specularColorUI, specularColor, ref view3D.m_wallRight.m_material.m_renderMaterial.m_specularColor);
			view3D.m_wallRight.m_material.m_dSpecularPowerUI = view3D.m_wallRight.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines - swapped
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_colorWallGridDim2UI, secondGridColor, ref view3D.m_wallRight.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallRight.m_colorWallGridDim1UI, firstGridColor, ref view3D.m_wallRight.m_colorWallGridDim1);

			// Wall top
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallTop.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallTop.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallTop.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_material.m_specularColorUI, specularColor, ref view3D.m_wallTop.m_material.m_renderMaterial.m_specularColor);
			view3D.m_wallTop.m_material.m_dSpecularPowerUI = view3D.m_wallTop.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines - swapped
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_colorWallGridDim2UI, secondGridColor, ref view3D.m_wallTop.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallTop.m_colorWallGridDim1UI, firstGridColor, ref view3D.m_wallTop.m_colorWallGridDim1);

			// Wall bottom
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_material.m_ambientColorUI, ambientColor, ref view3D.m_wallBottom.m_material.m_renderMaterial.m_ambientColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_material.m_diffuseColorUI, diffuseColor, ref view3D.m_wallBottom.m_material.m_renderMaterial.m_diffuseColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_material.m_emissiveColorUI, emissiveColor, ref view3D.m_wallBottom.m_material.m_renderMaterial.m_emissiveColor);
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_material.m_specularColorUI, specularColor, ref view3D.m_wallBottom.m_material.m_renderMaterial.m_specularColor);
			view3D.m_wallBottom.m_material.m_dSpecularPowerUI = view3D.m_wallBottom.m_material.m_renderMaterial.m_fSpecularPower = specularPower;
			// Gridlines - swapped
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_colorWallGridDim2UI, secondGridColor, ref view3D.m_wallBottom.m_colorWallGridDim2);
			ChartTools.IntegrityCheck(ref view3D.m_wallBottom.m_colorWallGridDim1UI, firstGridColor, ref view3D.m_wallBottom.m_colorWallGridDim1);
		}

		#endregion

		/// <summary>
		/// Returns the point at which text should be rendered so that its measured box sits at
		/// m_pnLocation with the requested horizontal and vertical alignment. Near alignment leaves
		/// that coordinate at the location itself. Unrotated text is shifted by half its measured
		/// size, and rotated text by the extents of its rotated bounding box.
		/// </summary>
		internal Arction.RenderingDefinitions.PointFloat GetTextRenderOrigin(Arction.RenderingDefinitions.BatchTextDrawItem textItem, LightningChart.MeasureTextDelegate measureText)
		{
			// Text is measured with the caller's delegate only when the item holds an Empty
			// rectangle, and the result is stored in the item.
			if (textItem.m_rectFTextMeasured == Arction.RenderingDefinitions.RectangleRD.Empty)
			{
				textItem.m_rectFTextMeasured = 
					measureText(textItem.m_strText,
						textItem.m_font);
			}
			Arction.RenderingDefinitions.PointFloat pnBoundTextRenderOrigin;
			// Only an angle of exactly zero takes this path; any other angle, however small, goes
			// through the rotation below.
			if (textItem.m_dAngle == 0)
			{
				pnBoundTextRenderOrigin = new Arction.RenderingDefinitions.PointFloat(textItem.m_pnLocation.X, textItem.m_pnLocation.Y);
				// Center moves the origin left by half the width and Far moves it right by half,
				// so width 40 at X 100 gives 80 for Center and 120 for Far.
				if (textItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
				{
					pnBoundTextRenderOrigin.X -= textItem.m_rectFTextMeasured.Width / 2;
				}
				else if (textItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
				{
					pnBoundTextRenderOrigin.X += textItem.m_rectFTextMeasured.Width / 2;
				}
				if (textItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
				{
					pnBoundTextRenderOrigin.Y -= textItem.m_rectFTextMeasured.Height / 2;
				}
				else if (textItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
				{
					pnBoundTextRenderOrigin.Y += textItem.m_rectFTextMeasured.Height / 2;
				}
				return pnBoundTextRenderOrigin;
			}

			float l_width = textItem.m_rectFTextMeasured.Width;
			float l_height = textItem.m_rectFTextMeasured.Height;

			// The angle is in degrees and is converted to radians, with its sign negated, before
			// the Z rotation is built.
			SharpDX.Matrix mxRotation = SharpDX.Matrix.RotationZ(-(float)(Math.PI / 180.0 * textItem.m_dAngle));
			//rotate points to form bound box
			const int count = 4;
			// These are the four corners of the measured box, centered on the origin, so the
			// rotation turns the box about its middle.
			SharpDX.Vector2[] pn_rotatedBoundBox = new SharpDX.Vector2[count];
			pn_rotatedBoundBox[0].X = -l_width / 2;
			pn_rotatedBoundBox[0].Y = -l_height / 2;

			pn_rotatedBoundBox[1].X = +l_width / 2;
			pn_rotatedBoundBox[1].Y = -l_height / 2;

			pn_rotatedBoundBox[2].X = +l_width / 2;
			pn_rotatedBoundBox[2].Y = l_height / 2;

			pn_rotatedBoundBox[3].X = -l_width / 2;
			pn_rotatedBoundBox[3].Y = l_height / 2;


			// Rotates the corners in place, and the loop then takes their axis-aligned extents; a
			// 40 by 10 box turned 90 degrees spans X from -5 to 5 and Y from -20 to 20.
			SharpDX.Vector2.TransformCoordinate(pn_rotatedBoundBox, ref mxRotation, pn_rotatedBoundBox);
			float fMaxX = float.MinValue;
			float fMinX = float.MaxValue;
			float fMaxY = float.MinValue;
			float fMinY = float.MaxValue;
			for (int i = 0; i < count; i++)
			{
				if (pn_rotatedBoundBox[i].X > fMaxX) { fMaxX = pn_rotatedBoundBox[i].X; }
				if (pn_rotatedBoundBox[i].X < fMinX) { fMinX = pn_rotatedBoundBox[i].X; }
				if (pn_rotatedBoundBox[i].Y > fMaxY) { fMaxY = pn_rotatedBoundBox[i].Y; }
				if (pn_rotatedBoundBox[i].Y < fMinY) { fMinY = pn_rotatedBoundBox[i].Y; }
			}
			// Near alignment keeps a zero offset. Center offsets by the negated maximum and Far by
			// the negated minimum, so in the 90 degree example Center shifts by (-5, -20) and Far
			// by (5, 20).
			float xOffset = 0;
			float yOffset = 0;
			if (textItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
			{
				xOffset = -fMaxX;
			}
			else if (textItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
			{
				xOffset = -fMinX;
			}

			if (textItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
			{
				yOffset = -fMaxY;
			}
			else if (textItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
			{
				yOffset = -fMinY;
			}
			return new Arction.RenderingDefinitions.PointFloat(textItem.m_pnLocation.X + xOffset, textItem.m_pnLocation.Y + yOffset);
		}

		#region Bar rectangle positioning

		/// <summary>
		/// Builds one rectangle per series in each of the first groupCount groups, placed around
		/// that group's CenterCoord. Each rectangle is appended, with its bar value and data item,
		/// to that series' RenderData. coordStart and coordEnd are passed to every
		/// yAxis.ValueToCoord call. The stacking option chooses between side-by-side bars, stacked
		/// bars, and stacks stretched to a fixed sum.
		/// </summary>
		private void
			CalculateBarRectangles(Arction.Wpf.Charting.Axes.AxisX xAxis,
				float coordStart,
				float coordEnd,
				Arction.Wpf.Charting.Axes.AxisY yAxis,
				int groupWidth,
				int groupCount,
				float baseLevelCoord,
				System.Collections.Generic.List<BarGroup> barGroups)
		{
			Arction.RenderingDefinitions.RectangleRD rcNewBar;
			rcNewBar = new Arction.RenderingDefinitions.RectangleRD();
			// This counter is zero only for the first group, so the fit-width bar width below is
			// computed once from that group's series count and reused for every later group.
			int iIndexGroupNum = 0;
			int iIndexBarWidth = 0;
			for (int iGroupPosition = 0; iGroupPosition < groupCount; ++iGroupPosition)
			{
				BarGroup barGroup = barGroups[iGroupPosition];

				int iIndexGroupSize = barGroup.Series.Count;

				//FitWidth group views?
				if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && (iIndexGroupNum == 0))
				{
					// Splits the group width into equal bars after removing the spacing between
					// them, using integer division; width 100, three series and spacing 5 give
					// (100 - 10) / 3 = 30 pixels per bar and a TotalWidth of 90.
					iIndexBarWidth = (groupWidth - ((iIndexGroupSize - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / iIndexGroupSize;
					barGroup.TotalWidth = iIndexBarWidth * iIndexGroupSize;
				}

				// In side-by-side mode, groupPosition holds the left edge of the current bar and
				// moves by one bar and one spacing per series.
				if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
				{
					float groupPosition;
					if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
					{
						if (xAxis.m_bReversed)
						{
							// A reversed axis starts at the last bar's left edge, which in the
							// example is center + 50 - 30 = center + 20; each step below then
							// moves left.
							groupPosition = barGroup.CenterCoord +
								((iIndexGroupSize * iIndexBarWidth) +
								((iIndexGroupSize - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2 - iIndexBarWidth;
						}
						else
						{
							// In the example the row spans 3 * 30 + 2 * 5 = 100 pixels, so the
							// first bar starts 50 pixels left of the center.
							groupPosition = barGroup.CenterCoord -
								((iIndexGroupSize * iIndexBarWidth) +
								((iIndexGroupSize - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
						}
					}
					else
					{
						if (xAxis.m_bReversed)
						{
							// Without fit-width, the reversed start is the right end of the row,
							// and each bar's own thickness is subtracted before its rectangle is
							// made.
							groupPosition = barGroup.CenterCoord +
								(barGroup.TotalWidth +
								((iIndexGroupSize - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
						}
						else
						{
							groupPosition = barGroup.CenterCoord -
								(barGroup.TotalWidth +
								((iIndexGroupSize - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
						}
					}
					float bottom = baseLevelCoord;
					// When the base level is kept at the axis minimum, every bar grows from the Y
					// axis minimum. Otherwise each series grows from its own base level, which
					// overwrites the baseLevelCoord parameter for each series.
					if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
					{
						bottom = yAxis.ValueToCoord(
							yAxis.m_dMinimum, coordStart, coordEnd);
					}
					for (int s = 0; s < iIndexGroupSize; ++s)
					{
						if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
						{
							baseLevelCoord = bottom;
						}
						else
						{
							baseLevelCoord = yAxis.ValueToCoord(
								barGroup.Series[s].m_dBaseLevel, coordStart, coordEnd);
						}
						// Here the bar value is the data value plus the series base level, and
						// this sum is what BarValues receives.
						double yValue = barGroup.Values[s].Value + barGroup.Series[s].m_dBaseLevel;
						float valueCoord = yAxis.ValueToCoord(
							yValue, coordStart, coordEnd);
						int thickness;
						float top;
						float height;
						if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							thickness = iIndexBarWidth;
						}
						else
						{
							thickness = barGroup.Series[s].m_iBarThickness;
							if (xAxis.m_bReversed)
							{
								groupPosition -= thickness;
							}
						}
						// Both signs use the same geometry. The rectangle starts half a pixel
						// before the smaller coordinate and spans the difference plus one pixel,
						// or plus 1.5 when the value coordinate is the smaller; base 200 and value
						// 150 give a start of 149.5 and a height of 51.5.
						if (yValue < 0)
						{
							if (valueCoord > baseLevelCoord)
							{
								top = baseLevelCoord - 0.5f;
								height = valueCoord - baseLevelCoord + 1;
							}
							else
							{
								top = valueCoord - 0.5f;
								height = baseLevelCoord - valueCoord + 1 + 0.5f;
							}
							// A zero data value gives a zero-height rectangle, which is still
							// stored so that the lists keep one entry per bar.
							if(barGroup.Values[s].Value==0)
							{
								height = 0;
							}
							rcNewBar = new Arction.RenderingDefinitions.RectangleRD(groupPosition, top, thickness, height);
						}
						else
						{
							float bottom2;
							if (valueCoord > baseLevelCoord)
							{
								bottom2 = baseLevelCoord - 0.5f;
								height = valueCoord - baseLevelCoord + 1;
							}
							else
							{
								bottom2 = valueCoord - 0.5f;
								height = baseLevelCoord - valueCoord + 1 + 0.5f;
							}
							if (barGroup.Values[s].Value == 0)
							{
								height = 0;
							}
							rcNewBar = new Arction.RenderingDefinitions.RectangleRD(groupPosition, bottom2, thickness, height);
						}
						// Reversed layouts step left by the spacing, and in fit-width mode also by
						// the bar width, because no thickness was subtracted before the bar there.
						if (xAxis.m_bReversed)
						{
							groupPosition -= m_viewXY.m_barViewOptions.m_iBarSpacing;
							if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
							{
								groupPosition -= iIndexBarWidth;
							}
						}
						else
						{
							groupPosition += m_viewXY.m_barViewOptions.m_iBarSpacing + thickness;
						}
						// A series without render data ends the loop for this whole group, so the
						// later series in the group get no rectangle.
						if (barGroup.Series[s].RenderData == null)
							break;
						// Adding to all three lists together keeps index i of Rectangles,
						// BarValues and DataItems describing the same bar.
						barGroup.Series[s].RenderData.Rectangles.Add(rcNewBar);
						barGroup.Series[s].RenderData.BarValues.Add(yValue);
						barGroup.Series[s].RenderData.DataItems.Add(
							barGroup.DataItems[s]);
					}
				}
				else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
				{
					// In stacked mode, positive values stack from bottom2 and negative values from
					// top2, each with its own running total. Both edges start at the base-level
					// coordinate truncated to an integer.
					float bottom2 = (int)baseLevelCoord;
					double tempPosPart = 0;
					float top2 = (int)baseLevelCoord;
					double tempNegPart = 0;
					for (int s = 0; s < iIndexGroupSize; ++s)
					{
						float groupPosition;
						int thickness;

						if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							// In fit-width mode every stacked bar fills the whole group width,
							// centered on the group; a reversed X axis moves it one pixel left.
							groupPosition = barGroup.CenterCoord - groupWidth / 2f;

							if (xAxis.m_bReversed)
							{
								groupPosition -= 1;
							}

							thickness = groupWidth;
						}
						else
						{
							//reversed?
							if (xAxis.m_bReversed)
							{
								// Centers the bar on the group; with thickness 10 the left edge is
								// CenterCoord - 5, or CenterCoord - 4 on a reversed axis.
								groupPosition = barGroup.CenterCoord - (int)(barGroup.Series[s].m_iBarThickness / 2f - 1);
							}
							else
							{
								groupPosition = barGroup.CenterCoord - (int)(barGroup.Series[s].m_iBarThickness / 2f);
							}
							thickness = barGroup.Series[s].m_iBarThickness;
						}
						// Stacked values are measured from the series base level, and this
						// difference is what BarValues receives.
						double yValue = barGroup.Values[s].Value - barGroup.Series[s].m_dBaseLevel;

						if (yValue < 0)
						{
							tempNegPart += yValue;
							float top, height;
							if (!yAxis.m_bReversed)
							{
								top = top2;
								// The negative bar starts where the previous negative bar ended
								// and reaches the coordinate of the running negative total; top2
								// then moves past it by the truncated height.
								height = (int)(yAxis.ValueToCoord(tempNegPart, coordStart, coordEnd) - top + 1);
								top2 += height;
							}
							else
							{
								top = (int)yAxis.ValueToCoord(tempNegPart, coordStart, coordEnd);
								height = (int)(top2 - top + 1);
								top2 -= height;
							}
							rcNewBar = new Arction.RenderingDefinitions.RectangleRD(groupPosition, top, thickness, height);
						}
						else
						{
							tempPosPart += yValue;
							float posCoord = yAxis.ValueToCoord(tempPosPart, coordStart, coordEnd);
							float bottom, height;
							if (!yAxis.m_bReversed)
							{
								// With bottom2 at 200 and a running total that maps to 150, the
								// bar starts at 149.5 with height (int)(200 - 149.5 + 1) = 51, and
								// bottom2 becomes 149 for the next positive bar.
								bottom = posCoord - 0.5f;
								height = (int)(bottom2 - bottom + 1f);
								bottom2 -= height;
							}
							else
							{
								// On a reversed Y axis the bar starts at bottom2 and reaches the
								// running total's coordinate, and bottom2 moves forward by that
								// height.
								bottom = bottom2;
								height = (int)(yAxis.ValueToCoord(tempPosPart, coordStart, coordEnd) - bottom + 1f);
								bottom2 += height;
							}
							rcNewBar = new Arction.RenderingDefinitions.RectangleRD(groupPosition, bottom, thickness, height);
						}
						barGroup.Series[s].RenderData.Rectangles.Add(rcNewBar);
						barGroup.Series[s].RenderData.BarValues.Add(yValue);
						barGroup.Series[s].RenderData.DataItems.Add(
							barGroup.DataItems[s]);
					}
				}
				else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
				{
					// In stretch mode, the absolute values are stacked one after another from one
					// pixel past the base level (or from the base level itself on a reversed Y
					// axis). They are scaled so that the group's ValueSum maps to m_dStackSum.
					float bottom = (int)(baseLevelCoord + 1);
					if (yAxis.m_bReversed)
					{
						bottom--;
					}
					double tempAccuPos = 0;
					double sum = 0;
					for (int s = 0; s < iIndexGroupSize; ++s)
					{
						float groupPosition;
						int thickness;
						if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							groupPosition = barGroup.CenterCoord - (int)(groupWidth / 2.0);
							if (xAxis.m_bReversed)
							{
								groupPosition -= 1;
							}
							thickness = groupWidth;
						}
						else
						{
							//reversed?
							if (xAxis.m_bReversed)
							{
								groupPosition = barGroup.CenterCoord - (int)(barGroup.Series[s].m_iBarThickness / 2f - 1);
							}
							else
							{
								groupPosition = barGroup.CenterCoord - (int)(barGroup.Series[s].m_iBarThickness / 2f);
							}
							thickness = barGroup.Series[s].m_iBarThickness;
						}
						double yValue = barGroup.Values[s].Value - barGroup.Series[s].m_dBaseLevel;

						if (yValue < 0)
						{
							// Negative values count by their magnitude, and that magnitude is also
							// what BarValues receives.
							yValue = -yValue;
						}
						sum += yValue;

						// A ValueSum near zero puts every running position at 0 and avoids
						// dividing by it. Otherwise, values 1 and 3 with ValueSum 4 and a stack
						// sum of 100 put the tops at 25 and 100.
						if (barGroup.ValueSum <= double.Epsilon)
						{
							tempAccuPos = 0;
						}
						else
						{
							tempAccuPos = sum * m_viewXY.m_barViewOptions.
								m_dStackSum / barGroup.ValueSum;
						}
						float top, height;
						if (!yAxis.m_bReversed)
						{
							// The top is rounded by adding 0.5 and truncating. The height reaches
							// down to the current bottom edge, which then moves up by that height
							// for the next bar.
							top = (int)(yAxis.ValueToCoord(tempAccuPos, coordStart, coordEnd) + 0.5f);
							height = (int)(bottom - top + 1.0f);
							bottom -= height;
						}
						else
						{
							top = bottom;
							height = (int)(yAxis.ValueToCoord(tempAccuPos, coordStart, coordEnd) - top + 1.5f);
							bottom += height;
						}
						rcNewBar = new Arction.RenderingDefinitions.RectangleRD(groupPosition, top, thickness, height);
						barGroup.Series[s].RenderData.Rectangles.Add(rcNewBar);
						barGroup.Series[s].RenderData.BarValues.Add(yValue);
						barGroup.Series[s].RenderData.DataItems.Add(
							barGroup.DataItems[s]);
					}
				}
				++iIndexGroupNum;
			}
		}
		#endregion

		#region Calculate group X position

		/// <summary>
		/// Calculates group position.
		/// </summary>
		/// <returns>Returns width of one bar. Returns a negative value in ByLocation mode.</returns>
		private int
			CalculateGroupPositions(Arction.Wpf.Charting.Axes.AxisX xAxis,
				int groupCount,
				System.Collections.Generic.List<BarGroup> barGroups,
				BarPlotSegment segment = null)
		{
			// The width stays -1 in ByLocation mode, and also when the index modes have no groups.
			int iOneBarWidth = -1;
			// Right edge used by reversed index layouts: wtefr minus the right margin, or a
			// segment's right bound truncated to an integer.
			int iRightEdgePos = wtefr - m_viewXY.
				m_iMarginRight;

			if (segment != null)
			{
				iRightEdgePos = (int)segment.Bounds.Right;
			}

			if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
			{
				//Sort group by the X-axis group values.
				Comparison<BarGroup> comparison = new Comparison<BarGroup>(
					this.CompareBarGroupsByXValue);
				// Sorts the whole list in place, so callers see the groups in the new order; only
				// the first groupCount groups are then positioned.
				barGroups.Sort(comparison);

				if (segment != null)
				{
					double precision = xAxis.ScaleState.Divisions.Precision;//To avoid rounding errors. All group are multiplies of precision.
														//This makes the groups to always be within columns.
					for (int i = 0; i < groupCount; i++)
					{
						// Maps each XValue between the segment's transformed minimum and maximum
						// onto the segment's pixel bounds, then rounds to a whole pixel.
						barGroups[i].CenterCoord = MathRoutines.RoundToInt(
							xAxis.ValueToCoordInRange(
							segment.Minimum,
							xAxis.TransformValue(segment.Minimum),
							xAxis.TransformValue(segment.Maximum),
							barGroups[i].XValue,
							precision,
							segment.Bounds.Width,
							segment.Bounds.Left,
							segment.Bounds.Right));
					}
				}
				else
				{
					for (int i = 0; i < groupCount; i++)
					{
						// Without a segment, the whole X axis maps the value, and the result is
						// rounded to a whole pixel.
						barGroups[i].CenterCoord = MathRoutines.RoundToInt(
							xAxis.ValueToCoord(barGroups[i].XValue, false, null));
					}
				}
			}
			else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
			{
				if (groupCount > 0)
				{
					// Equal integer slots: wtefr 1000, margins 50 and 50 and three groups give
					// 300-pixel slots with centers 200, 500 and 800. Reversed with a right edge of
					// 950, the centers are 800, 500 and 200.
					iOneBarWidth = ((wtefr - m_viewXY.m_iMarginLeft -
						m_viewXY.m_iMarginRight) /
						groupCount);

					for (int i = 0; i < groupCount; i++)
					{
						//Set the X-axis value of a group for the graphics of the group.
						if (xAxis.m_bReversed)
						{
							barGroups[i].CenterCoord = iRightEdgePos -
								i * iOneBarWidth - iOneBarWidth / 2;
						}
						else
						{
							barGroups[i].CenterCoord = m_viewXY.m_iMarginLeft +
								i * iOneBarWidth + iOneBarWidth / 2;
						}
					}
				}
			}
			else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.
				ByIndexFitWidth)
			{
				if (groupCount > 0)
				{
					// The width left after the margins, the gaps between groups and both side
					// margins is shared equally, less one pixel per group; 900 pixels between the
					// margins, gap 10, side margins 20 and three groups give (900 - 20 - 40) / 3 -
					// 1 = 279.
					iOneBarWidth = (wtefr - m_viewXY.
						m_iMarginLeft -
						m_viewXY.m_iMarginRight - m_viewXY.
						m_barViewOptions.m_iIndexGroupingFitGroupDistance * (groupCount - 1) -
						m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / groupCount - 1;

					// The first group starts after the left margin and the side margin; a reversed
					// axis starts instead from the right edge minus the side margin.
					int groupPosition = m_viewXY.m_iMarginLeft +
						m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;

					//Inverted X axis?
					if (xAxis.m_bReversed)
					{
						groupPosition = iRightEdgePos -
							m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
					}

					for (int i = 0; i < groupCount; i++)
					{
						//Set the X-axis value of a group for the graphics of the group.
						if (xAxis.m_bReversed)
						{
							barGroups[i].CenterCoord = groupPosition -
								iOneBarWidth / 2;
							groupPosition -= iOneBarWidth +
								m_viewXY.m_barViewOptions.
							m_iIndexGroupingFitGroupDistance + 1;
						}
						else
						{
							barGroups[i].CenterCoord = groupPosition + iOneBarWidth / 2;
							// Each step adds the width, the gap and the one withheld pixel. In the
							// example, groups start at 70, 360 and 650 with centers 209, 499 and
							// 789. The last one, with its withheld pixel, ends at 930, which is
							// 950 minus the side margin.
							groupPosition += iOneBarWidth +
								m_viewXY.m_barViewOptions.
								m_iIndexGroupingFitGroupDistance + 1;
						}
					}
				}
			}
			// Callers get a per-group width only from the index modes, and -1 otherwise.
			return iOneBarWidth;
		}
		#endregion


	}
}
