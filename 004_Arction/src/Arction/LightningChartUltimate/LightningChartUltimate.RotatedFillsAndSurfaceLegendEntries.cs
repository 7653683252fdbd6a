/*
 * Fills rotated rectangles and ellipses with solid, linear, cylindrical or radial fills, and lays
 * out legend entries for intensity and surface series. The two PZB overloads can first write the
 * shape into the stencil buffer, then draw a larger fill geometry through m_rd.YH and turn the
 * stencil test off again. QZB and RZB position the entry's title lines, store the title bounds on
 * the series, hand scale drawing to SZB or XZB, add the units lines and finally call BAC. The
 * texts and textItems lists are shared across these calls: each A.EH text is appended just before
 * the A.GH item that takes its B field by reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace Arction.LightningChartUltimate {
	///<summary>
	///Chart control.
	///</summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode {
		#region Private methods
		/// <summary>
		/// Draws the shape rotated by angle degrees about relativeOrigin, a point given as a
		/// fraction of the bounds (0.5, 0.5 is the centre). When useStencil is set, the exact
		/// rectangle or ellipse is built in white and passed to m_rd.WF after the stencil buffer is
		/// cleared. The fill geometry below is then built larger than the shape.
		/// </summary>
		internal void PZB(RectangleF bounds, PointFloat relativeOrigin, double angle, Fill fill, bool rectangular, bool useStencil) {
			A.U geometry = null;
			float width = bounds.Width;
			float height = bounds.Height;
			PointFloat originalOrigin = relativeOrigin;
			if (useStencil) {
				PointFloat center = new PointFloat(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
				// This offset moves the centre so that rotation turns about the origin point.
				// Example: width 100, origin (0, 0.5), angle 0 gives an offset of (50, 0), so the
				// centre moves 50 to the right. Y is subtracted because screen Y grows downward.
				// Both parts are cut to whole pixels.
				PointFloat offset = new PointFloat((0.5f - relativeOrigin.X) * width, (relativeOrigin.Y - 0.5f) * height);
				PointFloat rotatedOffset = ChartTools.Rotate(new PointFloat(offset.X, offset.Y), MathRoutines.DegreesAsRadians(angle));
				center.X += (int)rotatedOffset.X;
				center.Y -= (int)rotatedOffset.Y;
				PointFloat middle = new PointFloat(0.5f, 0.5f);
				if (rectangular) {
					// The simpler HH overload that takes the bounds directly is used only when a
					// centred origin makes the rotation a multiple of 90 degrees. Negative
					// multiples also match, because for example -90 % 90 is 0.
					if (angle % 90 == 0 && originalOrigin.X == 0.5 && originalOrigin.Y == 0.5) {
						geometry = m_rd.HH(bounds, angle, Color.White, Color.White);
					}
					else {
						geometry = m_rd.HH(middle, center, width, height, (float)angle, Color.White, Color.White);
					}
				}
				else {
					// The ellipse is sized by the shorter side. JH receives half of it as its
					// radius, so 80x60 bounds give a circle of radius 30.
					float radius = width < height ? width : height;
					if (fill.m_enumGradientFillType == GradientFill.RadialStretched) {
						// Stretched radial fills scale both sides by √2 plus one pixel before the
						// call to KH. For example, 100 becomes about 142.4 here.
						width = (float)(width * System.Math.Sqrt(2)) + 1;
						height = (float)(height * System.Math.Sqrt(2)) + 1;
						geometry = m_rd.KH(center, 0, 2 * System.Math.PI, MathRoutines.DegreesAsRadians(angle), width, height, fill.m_color, fill.m_colorGradient, radius);
					}
					else {
						PointFloat[] points = null;
						RectangleF area = new RectangleF();
						geometry = m_rd.JH(center, 0, 2 * System.Math.PI, 0, 0, radius / 2f, fill.m_color, fill.m_colorGradient, radius / 2f + 1f, ref points, ref area);
					}
				}
				// Clears only the stencil, setting it to 0. YN and 1 go to the colour and depth
				// arguments, but the ClearFlags.Stencil flag keeps those buffers unchanged.
				m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
				m_rd.WF(geometry);
			}
			// The fill pass starts again from the unrotated bounds. The local width and height may
			// have been enlarged by the stretched-radial stencil branch above, so they are reset
			// here.
			geometry = null;
			float sideA = bounds.Width;
			float sideB = bounds.Height;
			width = bounds.Width;
			height = bounds.Height;
			float rectWidth = sideA;
			float rectHeight = sideB;

			PointFloat gradientCenter = new PointFloat(bounds.X + rectWidth / 2, bounds.Y + rectHeight / 2);
			// C# % keeps the sign, so a direction of -30 stays -30 here and is only made positive
			// in the branch below. totalAngle, the gradient direction added to the shape rotation,
			// is fixed before the later reduction, and it is the angle passed to IH and HH.
			double gradientAngle = fill.m_dGradientDirection % 360;
			double totalAngle = (angle % 360 + gradientAngle) % 360;
			// Square non-rectangular shapes keep their side lengths as the gradient rectangle.
			// Every other case grows the rectangle to the bounding box of the sides rotated by the
			// gradient direction.
			if (rectangular || bounds.Width != bounds.Height) {
				if (gradientAngle < 0) {
					gradientAngle += 360;
				}
				float temp;
				// Folds the direction into 0–90 degrees, swapping the sides for the second and
				// fourth quarters. For example, 330 swaps the sides and becomes 60, and 200
				// becomes 20 with no swap.
				if (gradientAngle > 90) {
					if (gradientAngle <= 180) {
						temp = sideB;
						sideB = sideA;
						sideA = temp;
						gradientAngle -= 90;
					}
					else if (gradientAngle <= 270) {
						gradientAngle -= 180;
					}
					else {
						temp = sideB;
						sideB = sideA;
						sideA = temp;
						gradientAngle -= 270;
					}
				}
				gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
				double sinAngle = System.Math.Sin(gradientAngle);
				double cosAngle = System.Math.Cos(gradientAngle);
				// Bounding box of a sides-A-by-B rectangle turned by the folded angle, rounded up.
				// For example, 100x50 at 30 degrees gives ceil(86.6+25)=112 wide and
				// ceil(50+43.3)=94 high.
				rectWidth = (int)System.Math.Ceiling(sideA * cosAngle + sideB * sinAngle);
				rectHeight = (int)System.Math.Ceiling(sideA * sinAngle + sideB * cosAngle);
			}
			else {
				gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
			}
			switch (fill.m_enumGradientFillType) {
				case GradientFill.Linear:
				case GradientFill.Radial:
				case GradientFill.RadialStretched:
				case GradientFill.Cylindrical: {
						// Gradient geometry uses the same origin offset as the stencil pass. The
						// origin is then reset to the centre because the shift is already applied
						// to gradientCenter.
						PointFloat offset = new PointFloat((0.5f - relativeOrigin.X) * width, (relativeOrigin.Y - 0.5f) * height);
						PointFloat rotatedOffset = ChartTools.Rotate(new PointFloat(offset.X, offset.Y), MathRoutines.DegreesAsRadians(angle));
						gradientCenter.X += (int)rotatedOffset.X;
						gradientCenter.Y -= (int)rotatedOffset.Y;
						relativeOrigin.X = 0.5f;
						relativeOrigin.Y = 0.5f;
						//Cylindrical
						if (fill.m_enumGradientFillType == GradientFill.Cylindrical) {
							geometry = m_rd.IH(relativeOrigin, gradientCenter, rectWidth, rectHeight, (float)totalAngle, fill.m_colorGradient, fill.m_color, fill.m_colorGradient);
						}

						//Linear
						else if (fill.m_enumGradientFillType == GradientFill.Linear) {
							// Two extra pixels on each side keep the linear gradient rectangle
							// from leaving gaps at the rotated edges.
							geometry = m_rd.HH(relativeOrigin, gradientCenter, rectWidth + 2f, rectHeight + 2f, (float)totalAngle, fill.m_color, fill.m_colorGradient);
						}

						//Radial
						else {
							// Rectangular shapes need a circle that reaches the corners, so the
							// diagonal plus 2 is used. For example, 30x40 gives 52 and a JH radius
							// of 26. Ellipses use the shorter side.
							float radius = width < height ? width : height;
							if (rectangular) {
								radius = (int)System.Math.Sqrt(width * width + height * height) + 2;
							}
							if (fill.m_enumGradientFillType == GradientFill.RadialStretched) {
								// This is the same √2 enlargement as in the stencil pass, but here
								// it is cut to whole pixels: 100 gives 141+1 = 142.
								width = (int)(width * System.Math.Sqrt(2)) + 1;
								height = (int)(height * System.Math.Sqrt(2)) + 1;
								geometry = m_rd.KH(gradientCenter, 0, 2 * System.Math.PI, MathRoutines.DegreesAsRadians(angle), width, height, fill.m_color, fill.m_colorGradient, radius);
							}
							else {
								PointFloat[] points = null;
								RectangleF area = new RectangleF();
								geometry = m_rd.JH(gradientCenter, 0, 2 * System.Math.PI, 0, 0, radius / 2f, fill.m_color, fill.m_colorGradient, radius / 2f + 1f, ref points, ref area);
							}
						}
						break;
					}

				// Solid fills skip the origin shift and the origin reset done for gradients. The
				// rotated HH call gets the caller's relativeOrigin and the unshifted bounds
				// centre, padded by 2 pixels.
				case GradientFill.Solid: {
						if (angle % 90 == 0 && originalOrigin.X == 0.5 && originalOrigin.Y == 0.5) {
							geometry = m_rd.HH(bounds, angle, fill.m_color, fill.m_color);
						}
						else {
							geometry = m_rd.HH(relativeOrigin, gradientCenter, width + 2f, height + 2f, (float)angle, fill.m_color, fill.m_color);
						}
						break;
					}
			}
			// Only the five listed fill types build geometry. For any other value nothing is
			// drawn, but the stencil is still disabled.
			if (geometry != null) {
				m_rd.YH(geometry);
			}
			// Turns the stencil test off so later drawing is not clipped by this shape.
			if (useStencil) {
				m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
			}
		}
		/// <summary>
		/// Same as the overload above, but the shape always rotates about its centre. There is no
		/// origin offset, and the 90-degree shortcut depends only on the angle.
		/// </summary>
		internal void PZB(RectangleF bounds, double angle, Fill fill, bool rectangular, bool useStencil) {
			A.U geometry = null;
			float width = bounds.Width;
			float height = bounds.Height;
			if (useStencil) {
				PointFloat center = new PointFloat(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
				PointFloat middle = new PointFloat(0.5f, 0.5f);
				if (rectangular) {
					if (angle % 90 == 0) {
						geometry = m_rd.HH(bounds, angle, Color.White, Color.White);
					}
					else {
						geometry = m_rd.HH(middle, center, width, height, (float)angle, Color.White, Color.White);
					}
				}
				else {
					float radius = width < height ? width : height;
					if (fill.m_enumGradientFillType == GradientFill.RadialStretched) {
						width = (float)(width * System.Math.Sqrt(2)) + 1;
						height = (float)(height * System.Math.Sqrt(2)) + 1;
						geometry = m_rd.KH(center, 0, 2 * System.Math.PI, MathRoutines.DegreesAsRadians(angle), width, height, fill.m_color, fill.m_colorGradient, radius);
					}
					else {
						PointFloat[] points = null;
						RectangleF area = new RectangleF();
						geometry = m_rd.JH(center, 0, 2 * System.Math.PI, 0, 0, radius / 2f, fill.m_color, fill.m_colorGradient, radius / 2f + 1f, ref points, ref area);
					}
				}
				// Clears the stencil to 0 before the shape is written, so clipping left by an
				// earlier shape does not carry over.
				m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);
				m_rd.WF(geometry);
			}
			geometry = null;
			float sideA = bounds.Width;
			float sideB = bounds.Height;
			width = bounds.Width;
			height = bounds.Height;
			float rectWidth = sideA;
			float rectHeight = sideB;

			PointFloat gradientCenter = new PointFloat(bounds.X + rectWidth / 2, bounds.Y + rectHeight / 2);
			// The gradient angle is reduced and the bounding rectangle is sized exactly as in the
			// first overload.
			double gradientAngle = fill.m_dGradientDirection % 360;
			double totalAngle = (angle % 360 + gradientAngle) % 360;
			if (rectangular || bounds.Width != bounds.Height) {
				if (gradientAngle < 0) {
					gradientAngle += 360;
				}
				float temp;
				if (gradientAngle > 90) {
					if (gradientAngle <= 180) {
						temp = sideB;
						sideB = sideA;
						sideA = temp;
						gradientAngle -= 90;
					}
					else if (gradientAngle <= 270) {
						gradientAngle -= 180;
					}
					else {
						temp = sideB;
						sideB = sideA;
						sideA = temp;
						gradientAngle -= 270;
					}
				}
				gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
				double sinAngle = System.Math.Sin(gradientAngle);
				double cosAngle = System.Math.Cos(gradientAngle);
				rectWidth = (int)System.Math.Ceiling(sideA * cosAngle + sideB * sinAngle);
				rectHeight = (int)System.Math.Ceiling(sideA * sinAngle + sideB * cosAngle);
			}
			else {
				gradientAngle = MathRoutines.DegreesAsRadians(gradientAngle);
			}
			switch (fill.m_enumGradientFillType) {
				case GradientFill.Linear:
				case GradientFill.Radial:
				case GradientFill.RadialStretched:
				case GradientFill.Cylindrical: {
						// With no origin parameter, every gradient is centred on the bounds
						// centre.
						PointFloat relativeOrigin = new PointFloat(0.5f, 0.5f);
						//Cylindrical
						if (fill.m_enumGradientFillType == GradientFill.Cylindrical) {
							geometry = m_rd.IH(relativeOrigin, gradientCenter, rectWidth, rectHeight, (float)totalAngle, fill.m_colorGradient, fill.m_color, fill.m_colorGradient);
						}

						//Linear
						else if (fill.m_enumGradientFillType == GradientFill.Linear) {
							geometry = m_rd.HH(relativeOrigin, gradientCenter, rectWidth + 2f, rectHeight + 2f, (float)totalAngle, fill.m_color, fill.m_colorGradient);
						}

						//Radial
						else {
							float radius = width < height ? width : height;
							if (rectangular) {
								radius = (int)System.Math.Sqrt(width * width + height * height) + 2;
							}
							if (fill.m_enumGradientFillType == GradientFill.RadialStretched) {
								width = (int)(width * System.Math.Sqrt(2)) + 1;
								height = (int)(height * System.Math.Sqrt(2)) + 1;
								geometry = m_rd.KH(gradientCenter, 0, 2 * System.Math.PI, MathRoutines.DegreesAsRadians(angle), width, height, fill.m_color, fill.m_colorGradient, radius);
							}
							else {
								PointFloat[] points = null;
								RectangleF area = new RectangleF();
								geometry = m_rd.JH(gradientCenter, 0, 2 * System.Math.PI, 0, 0, radius / 2f, fill.m_color, fill.m_colorGradient, radius / 2f + 1f, ref points, ref area);
							}
						}
						break;
					}

				case GradientFill.Solid: {
						// Any multiple of 90 degrees, including 0 and negatives, uses the
						// axis-aligned HH overload with the original bounds.
						if (angle % 90 == 0) {
							geometry = m_rd.HH(bounds, angle, fill.m_color, fill.m_color);
						}
						else {
							PointFloat relativeOrigin = new PointFloat(0.5f, 0.5f);
							geometry = m_rd.HH(relativeOrigin, gradientCenter, width + 2f, height + 2f, (float)angle, fill.m_color, fill.m_color);
						}
						break;
					}
			}
			if (geometry != null) {
				m_rd.YH(geometry);
			}
			if (useStencil) {
				m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
			}
		}
		/// <summary>
		/// Builds one legend entry whose value text is drawn by SZB. Nothing is added when visible
		/// is false. maxTitleLines lets entries with fewer title lines line up with the tallest
		/// title in the legend.
		/// </summary>
		private void QZB(int left, int top, object series, Font titleFont, int itemWidth, bool scaleOption, int checkboxX, int checkboxY, bool reserved, bool visible, double scaleValue, Color scaleColor, SurfaceFillStyle fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string unitsText, int scaleLength, int maxTitleLines, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<A.EH> texts, List<A.GH> textItems, Arction.LightningChartUltimate.Views.LegendBoxBase legendBox) {
			if (!visible) {
				return;
			}
			Arction.LightningChartUltimate.Views.LegendBoxSurfaces surfaceLegend = UZB(legendBox);
			string titleText = title.m_strTitleText;
			string[] titleLines = titleText.Split('\n');
			Font unitsFont = legendBox.m_fontUnitsText;
			// The height of the digit "9" in the value font is taken as the value-text height.
			// Later it shifts the checkbox and the units text down by half of it.
			Rectangle valueTextSize = m_rd.HI("9", legendBox.m_fontValueText);
			int valueTextHeight = valueTextSize.Height;
			Rectangle titleLineSize = m_rd.HI(titleLines[0], titleFont);
			int titleLineHeight = titleLineSize.Height;
			// An empty title still splits into one line, so titleLines[0] always exists.
			// emptyLines is negative when the title has more lines than maxTitleLines, which
			// shifts the title the other way.
			int emptyLines = maxTitleLines - titleLines.Length;
			Color titleColor = legendBox.m_bUseSeriesTitlesColors ? LAC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
			if (series is Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase) {
				Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase intensitySeries = series as Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
				// && binds tighter than ||, so ZZ alone selects the highlight colour. Mouse-over
				// highlights only when the legend option is on.
				if (intensitySeries.C == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || intensitySeries.ZZ) {
					titleColor = legendBox.m_colorHighlightSeriesTitle;
				}
				// A palette that PAC rejects has no value labels, so their height is dropped from
				// the layout.
				if (!PAC(intensitySeries.m_palette)) {
					valueTextHeight = 0;
				}
			}
			else if (series is Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase) {
				Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase surfaceSeries = series as Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase;
				if (surfaceSeries.C == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || surfaceSeries.ZZ) {
					titleColor = legendBox.m_colorHighlightSeriesTitle;
				}
				if (!PAC(surfaceSeries.m_palette)) {
					valueTextHeight = 0;
				}
			}
			int titleX = 0;
			int titleY = 0;
			int titleWidth = 0;
			int titleHeight = 0;
			// Centres the checkbox on the scale below the half value-text margin.
			checkboxY += valueTextHeight / 2;
			if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top) {
				titleX = left + titleOffset.X; titleY = top + emptyLines * titleLineHeight + titleOffset.Y;
				for (int i = 0; i < titleLines.Length; i++) {
					string line = titleLines[i];
					texts.Add(new A.EH(line, Rectangle.Empty));
					textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + titleOffset.X, top + (i + emptyLines) * titleLineHeight + titleOffset.Y), titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref texts[i].B));
					titleHeight += titleLineHeight;
					int lineWidth = m_rd.HI(line, titleFont).Width;
					if (titleWidth < lineWidth) {
						titleWidth = lineWidth;
					}
				}
			}
			else {
				// A scale shorter than itemWidth moves the checkbox down by the difference.
				if (surfaceLegend.m_iScaleSizeDim1 < itemWidth) {
					checkboxY += itemWidth - surfaceLegend.m_iScaleSizeDim1;
				}
				// Side titles are drawn rotated 90 degrees, one line per column from left to
				// right. Width adds up the line heights and height takes the longest line. Each
				// column is moved back by half a line height.
				titleX = left + emptyLines * titleLineHeight + titleOffset.X - titleLineHeight / 2;
				titleY = top + titleOffset.Y;
				for (int j = 0; j < titleLines.Length; j++) {
					string line = titleLines[j];
					texts.Add(new A.EH(line, Rectangle.Empty));
					textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + (j + emptyLines) * titleLineHeight + titleOffset.X - titleLineHeight / 2, top + titleOffset.Y), titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref texts[j].B));
					Rectangle lineSize = m_rd.HI(line, titleFont);
					titleWidth += lineSize.Height;
					int lineLength = lineSize.Width;
					if (titleHeight < lineLength) {
						titleHeight = lineLength;
					}
				}
				// The rotated text rises from its anchor, so the stored rectangle is moved up by
				// its length.
				titleY -= titleHeight;
			}
			// The title rectangle is stored on XY and 3D series. Other series types keep no title
			// bounds.
			if (series is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY) {
				(series as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY).VZ.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			else if (series is Arction.LightningChartUltimate.Series3D.SeriesBase3D) {
				(series as Arction.LightningChartUltimate.Series3D.SeriesBase3D).VZ.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			// SZB adds the scale's own text items to the same lists after the title items.
			SZB(left, top, scaleLength, series, scaleOption, scaleValue, scaleColor, fillStyle, palette, legendBox, scaleOffset, texts, textItems);
			string[] unitsLines = unitsText.Split('\n');
			Rectangle unitsLineSize = m_rd.HI(unitsLines[0], unitsFont);
			int unitsLineHeight = unitsLineSize.Height;
			int unitsX = unitsOffset.X;
			// Units lines start below the scale and its half value-text margin, then move down one
			// line height at a time.
			int unitsY = unitsOffset.Y + scaleLength + valueTextHeight / 2;
			for (int i = 0; i < unitsLines.Length; i++) {
				string line = unitsLines[i];
				texts.Add(new A.EH(line, Rectangle.Empty));
				// texts.Count - 1 refers to the A.EH added on the previous line, so each item
				// binds to its own text.
				textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + unitsX, top + unitsY), unitsFont, legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref texts[texts.Count - 1].B));
				unitsY += unitsLineHeight;
			}
			if (legendBox.m_bShowCheckboxes) {
				BAC(series, checkboxX, checkboxY, scaleLength, legendBox);
			}
		}
		/// <summary>
		/// Like QZB, but the scale with its scaleText is drawn by XZB and no value-text height is
		/// measured. Side titles here are not moved by half a line, and the checkbox is drawn
		/// without checking m_bShowCheckboxes.
		/// </summary>
		private void RZB(int left, int top, int checkboxX, int checkboxY, object series, Font titleFont, int reservedX, int reservedY, bool reserved, bool visible, double scaleValue, Color scaleColor, SurfaceFillStyle fillStyle, Titles.BorderedFilledTitle title, ValueRangePalette palette, string scaleText, string unitsText, int scaleLength, int maxTitleLines, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<A.EH> texts, List<A.GH> textItems, Arction.LightningChartUltimate.Views.LegendBoxBase legendBox) {
			if (!visible) {
				return;
			}
			Arction.LightningChartUltimate.Views.LegendBoxSurfaces surfaceLegend = UZB(legendBox);
			string titleText = title.m_strTitleText;
			string[] titleLines = titleText.Split('\n');
			Font unitsFont = legendBox.m_fontUnitsText;
			Rectangle titleLineSize = m_rd.HI(titleLines[0], titleFont);
			int titleLineHeight = titleLineSize.Height;
			int emptyLines = maxTitleLines - titleLines.Length;
			Color titleColor = legendBox.m_bUseSeriesTitlesColors ? LAC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
			if (series is Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase) {
				Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase intensitySeries = series as Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
				if (intensitySeries.C == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || intensitySeries.ZZ) {
					titleColor = legendBox.m_colorHighlightSeriesTitle;
				}
			}
			else if (series is Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase) {
				Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase surfaceSeries = series as Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase;
				if (surfaceSeries.C == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || surfaceSeries.ZZ) {
					titleColor = legendBox.m_colorHighlightSeriesTitle;
				}
			}
			int titleX = 0;
			int titleY = 0;
			int titleWidth = 0;
			int titleHeight = 0;
			if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top) {
				titleX = left + titleOffset.X; titleY = top + emptyLines * titleLineHeight + titleOffset.Y;
				for (int i = 0; i < titleLines.Length; i++) {
					string line = titleLines[i];
					texts.Add(new A.EH(line, Rectangle.Empty));
					textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + titleOffset.X, top + (i + emptyLines) * titleLineHeight + titleOffset.Y), titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref texts[i].B));
					titleHeight += titleLineHeight;
					int lineWidth = m_rd.HI(line, titleFont).Width;
					if (titleWidth < lineWidth) {
						titleWidth = lineWidth;
					}
				}
			}
			else {
				// The X position gains emptyLines line heights so shorter titles line up with the
				// longest. It has no half-line shift.
				titleX = left + emptyLines * titleLineHeight + titleOffset.X; titleY = top + titleOffset.Y;
				for (int j = 0; j < titleLines.Length; j++) {
					string line = titleLines[j];
					texts.Add(new A.EH(line, Rectangle.Empty));
					textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + (j + emptyLines) * titleLineHeight + titleOffset.X, top + titleOffset.Y), titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref texts[j].B));
					Rectangle lineSize = m_rd.HI(line, titleFont);
					titleWidth += lineSize.Height;
					int lineLength = lineSize.Width;
					if (titleHeight < lineLength) {
						titleHeight = lineLength;
					}
				}
				titleY -= titleHeight;
			}
			if (series is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY) {
				(series as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY).VZ.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			else if (series is Arction.LightningChartUltimate.Series3D.SeriesBase3D) {
				(series as Arction.LightningChartUltimate.Series3D.SeriesBase3D).VZ.B = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			// XZB is given scaleText, the text shown for this scale.
			XZB(left, top, scaleLength, series, scaleValue, scaleColor, fillStyle, scaleText, palette, legendBox, scaleOffset, texts, textItems);
			string[] unitsLines = unitsText.Split('\n');
			int unitsX = unitsOffset.X;
			int unitsLineHeight = m_rd.HI(unitsLines[0], unitsFont).Height;
			int unitsY = unitsOffset.Y;
			for (int i = 0; i < unitsLines.Length; i++) {
				string line = unitsLines[unitsLines.Length - i - 1];
				texts.Add(new A.EH(line, Rectangle.Empty));
				textItems.Add(new A.GH(surfaceLegend, null, line, new PointFloat(left + unitsX, top + unitsY), unitsFont, legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref texts[texts.Count - 1].B));
				unitsY -= unitsLineHeight;
			}
			BAC(series, checkboxX, checkboxY, scaleLength, legendBox);
		}
		#endregion
	}
}
