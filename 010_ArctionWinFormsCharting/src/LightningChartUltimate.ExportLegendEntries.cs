/*
 * Builds legend entries for chart series: check boxes, wireframe preview segment lists for surface
 * and waterfall series, surface color boxes, and queued title, scale and units text for
 * surface-type series. OCD and PCD return early for invisible series. Otherwise they split the
 * title on newlines and append A.JD labels and BatchTextDrawItem entries to the caller's two
 * lists. They then hand the scale to HCD or QCD, add the units lines, and finish with JCD for the
 * check box. The two KCD overloads copy the caller's line style, pick a builder by wireframe type,
 * and dispose the copy afterwards. LCD and MCD emit vertical columns first and horizontal rows
 * second, giving each colored segment its own LineStyle that is disposed right after GN.SB
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;


namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, A.JE
	{
		/// <summary>
		/// Draws the check box of a series to the given point [x,y].
		/// </summary>
		/// <remarks>
		/// <para>
		/// Draws a box and a checkmark, if the series is visible. Drawing is limited
		/// to the part of the check box that lies inside the legend box.
		/// </para>
		/// </remarks>
		/// <param name="series">Series whose visibility the check box shows.</param>
		/// <param name="x">Left position of the check box.</param>
		/// <param name="y">Top position of the check box.</param>
		/// <param name="rowHeight">Height of the legend row.</param>
		/// <param name="legendBox">Legend box that holds the check box.</param>
		private void JCD(object series, int x, int y, int rowHeight, Arction.WinForms.Charting.Views.LegendBoxBase legendBox)
		{
			// When check boxes are off nothing is drawn, and the series XV.A keeps whatever value
			// it already had.
			if (legendBox.m_bShowCheckboxes == true)
			{
				// Series that are neither SeriesBase3D nor SeriesBaseXY keep check false and get
				// no stored rectangle, so their box is drawn unchecked.
				bool check = false;

				// For both handled base types, the series visible flag sets the check state. A
				// square of side legendBox.RQ at (x, y) is stored in XV.A whether or not the box
				// is drawn below.
				if (series is Arction.WinForms.Charting.Series3D.SeriesBase3D) { check = (series as Arction.WinForms.Charting.Series3D.SeriesBase3D).m_bVisible; (series as Arction.WinForms.Charting.Series3D.SeriesBase3D).XV.A = new Rectangle(x, y, legendBox.RQ, legendBox.RQ); }
				else if (series is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY) { check = (series as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).m_bVisible; (series as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).XV.A = new Rectangle(x, y, legendBox.RQ, legendBox.RQ); }

				// r is the same square in float form; EZC receives it by reference and its result
				// decides whether anything is drawn.
				RectangleF r = new RectangleF(x, y, legendBox.RQ, legendBox.RQ);

				//Check is the checkbox is out_of_bounds
				if (EZC(legendBox, ref r, true))
				{
					// The value returned by GN.XB is saved before r goes to GN.YB and is passed
					// back after GN.HC, so the r set for this box does not carry into later
					// drawing; the restore must stay after HC.
					RectangleF oldr = this.GN.XB();
					this.GN.YB(r);
					// HC receives the original x, y, RQ and QQ, while r as adjusted by EZC only
					// reaches YB.
					GN.HC(x, y, legendBox.RQ, legendBox.QQ, check, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
					this.GN.YB(oldr);
				}
			}
		}

		/// <summary>
		/// Surface overload. It copies color, pattern and width from lin into a temporary style
		/// whose KO is A.JB.C, recolors it for paletted-by-Y, and dispatches to XCD, WCD, MCD or
		/// LCD. It returns null for None. Example: WireframePalettedByY with iYStep 2 and five
		/// steps gives steps[2].m_color.
		/// </summary>
		private List<A.CL> KCD(float x, float y, float z, float w, LineStyle lin, SurfaceWireframeType3D option, System.Collections.Generic.List<PaletteStep> steps, int iYStep, float stepX, float stepZ, bool bIntensityInterpolate, bool bReverseIntensityGradient)
		{
			LineStyle linDraw = new LineStyle(null);
			linDraw.m_color = lin.m_color;
			linDraw.m_enumPattern = lin.m_enumPattern;
			linDraw.KO = global::A.JB.C;
			linDraw.m_fWidth = lin.m_fWidth;

			// The bound check lets an out-of-range iYStep fall back to lin's color instead of
			// indexing past the end of steps.
			if (((option == SurfaceWireframeType3D.WireframePalettedByY) && (iYStep < steps.Count)))
				linDraw.m_color = steps[iYStep].m_color;

			List<A.CL> B = null;

			switch (option)
			{
				case SurfaceWireframeType3D.Dots:
					// Plain dots pass false for interpolation. All dot calls shift y by -w and z
					// by half of stepX, so z 40 with stepX 10 becomes 35.
					B = XCD(false, x, y - w, stepX, stepZ, z - stepX / 2, w, option, linDraw.m_color, steps, iYStep, false, bReverseIntensityGradient);
					break;
				case SurfaceWireframeType3D.DotsPalettedByY:
				case SurfaceWireframeType3D.DotsPalettedByValue:
					B = XCD(false, x, y - w, stepX, stepZ, z - stepX / 2, w, option, linDraw.m_color, steps, iYStep, bIntensityInterpolate, bReverseIntensityGradient);
					break;
				case SurfaceWireframeType3D.DotsSourcePointColored:
					// Source-point-colored dots receive no color, steps or gradient flags.
					B = WCD(false, x, y - w, z - stepX / 2, w, stepX, stepZ);
					break;
				case SurfaceWireframeType3D.Wireframe:
				case SurfaceWireframeType3D.WireframePalettedByY:
				case SurfaceWireframeType3D.WireframePalettedByValue:
					// All three wireframe kinds go to MCD, which branches on option itself.
					B = MCD(x, y, z, w, stepX, stepZ, option, steps, iYStep, linDraw, bIntensityInterpolate, bReverseIntensityGradient);
					break;
				case SurfaceWireframeType3D.WireframeSourcePointColored:
					B = LCD(x, y, z, w, stepX, stepZ, option, linDraw);
					break;
                case SurfaceWireframeType3D.None:
                    break;
			}

			// MCD may assign to the style's m_color, and working on linDraw keeps that change off
			// the caller's lin.
			linDraw.Dispose();
			return B;
		}

		/// <summary>
		/// Waterfall overload: maps the three waterfall wireframe types onto the matching surface
		/// types and reuses MCD and LCD. stepXBox and stepZBox are not read. Any other value
		/// returns null.
		/// </summary>
		private List<A.CL> KCD(float x, float y, float z, float w, float stepX, float stepZ, LineStyle lin, WaterfallWireframeType option, System.Collections.Generic.List<PaletteStep> steps, int iYStep, float stepXBox, float stepZBox, bool bIntensityInterpolate, bool bReverseIntensityGradient)
		{
			LineStyle linDraw = new LineStyle(null);
			linDraw.m_color = lin.m_color;
			linDraw.m_enumPattern = lin.m_enumPattern;
			linDraw.KO = global::A.JB.C;
			linDraw.m_fWidth = lin.m_fWidth;

			// Here steps[iYStep] is read without a bound check, so paletted-by-Y requires iYStep
			// below steps.Count or the indexer throws.
			if (option == WaterfallWireframeType.WireframePalettedByY)
			{
				linDraw.m_color = steps[iYStep].m_color;
			}

			List<A.CL> B = null;
			switch (option)
			{
				case WaterfallWireframeType.Wireframe:
					B = MCD(x, y, z, w, stepX, stepZ, SurfaceWireframeType3D.Wireframe, steps, iYStep, linDraw, bIntensityInterpolate, bReverseIntensityGradient);
					break;
				case WaterfallWireframeType.WireframePalettedByY:
					B = MCD(x, y, z, w, stepX, stepZ, SurfaceWireframeType3D.WireframePalettedByY, steps, iYStep, linDraw, bIntensityInterpolate, bReverseIntensityGradient);
					break;
				case WaterfallWireframeType.WireframeSourcePointColored:
					B = LCD(x, y, z, w, stepX, stepZ, SurfaceWireframeType3D.WireframeSourcePointColored, linDraw);
					break;
			}

			linDraw.Dispose();
			return B;
		}

		private System.Collections.Generic.List<A.CL> LCD(float x, float y, float z, float w, float stepX, float stepZ, SurfaceWireframeType3D option, LineStyle lin)
		{
			List<A.CL> B = new List<A.CL>();
			List<PaletteStep> steps = new List<PaletteStep>();

			Color fillColor = Color.Red;
			Color fillColor2 = Color.Violet;

			PointFloat[] F = new PointFloat[2];

			float div = (z / (stepX));

			y -= 1;

			// palDist spreads the QB entries evenly over z. With z 100 and five entries it is 25,
			// and each column blends between QB[i] and QB[i+1] by its distance past curPal.
			int iPaletteCount = QB.Length;
			float palDist = z / (iPaletteCount - 1);

			float curPal = x;
			int iLastUsedPal = 0;

			// Vertical columns run from y to y-w at X = x, x+stepX, ... while X < x+z. With x 0, z
			// 35 and stepX 10 that gives X 0, 10, 20, 30.
			for (float X = x; X < (x + z); X += stepX)
			{
				// curPal advances at most one palDist per column. With palDist 25 and stepX 10, X
				// 30 moves to index 1 and d = (30-25)/25*100 = 20, which goes to CalculateGradient
				// with QB[1] and QB[2].
				if ((curPal + palDist) < X)
				{
					curPal += palDist;
					iLastUsedPal += 1;
				}

				double d = (X - curPal) / palDist * 100;
				fillColor = QB[iLastUsedPal];
				fillColor2 = QB[(iLastUsedPal + 1)];

				F[0] = new PointFloat(X, (float)(y));
				F[1] = new PointFloat(X, (float)(y - w));
				// Each segment gets a fresh style carrying the blended color plus lin's
				// anti-aliasing, KO, pattern, width and pattern scale, disposed once GN.SB has
				// returned.
				LineStyle linTemp = new LineStyle(null);
				linTemp.m_color = ExtensionsClass.CalculateGradient(fillColor, fillColor2, d);
				linTemp.m_enumAntiAliasing = lin.m_enumAntiAliasing;
				linTemp.KO = lin.KO;
				linTemp.m_enumPattern = lin.m_enumPattern;
				linTemp.m_fWidth = lin.m_fWidth;
				linTemp.m_iPatternScale = lin.m_iPatternScale;
				B.Add(GN.SB(F, true, linTemp, false));
				linTemp.Dispose();
			}

			float div2 = (z / (stepX));

			// Horizontal rows step from y down by stepZ while still above y-w. curPal and the
			// index reset per row because each row's color walk restarts at x.
			for (float Y = y; (y - w) < Y; Y -= stepZ)
			{
				curPal = x;
				iLastUsedPal = 0;

				for (float X = x; X < x + z; X += stepX)
				{
					if ((x + z) < (X + stepX))
					{
						// With x 0, z 35 and stepX 10, X 30 becomes 25 so the last segment ends
						// exactly at 35. The loop then steps to 35 and stops, so the last two
						// segments overlap.
						X = ((x + z) - stepX); // just to limit the last step.
					}

					if ((curPal + palDist) < X)
					{
						curPal += palDist;
						iLastUsedPal += 1;
					}

					double d = (X - curPal) / palDist * 100;
					fillColor = QB[iLastUsedPal];
					fillColor2 = QB[(iLastUsedPal + 1)];
					F[0] = new PointFloat(X, Y);
					F[1] = new PointFloat((X + stepX), Y);
					LineStyle linTemp = new LineStyle(null);
					linTemp.m_color = ExtensionsClass.CalculateGradient(fillColor, fillColor2, d);
					linTemp.m_enumAntiAliasing = lin.m_enumAntiAliasing;
					linTemp.KO = lin.KO;
					linTemp.m_enumPattern = lin.m_enumPattern;
					linTemp.m_fWidth = lin.m_fWidth;
					linTemp.m_iPatternScale = lin.m_iPatternScale;
					B.Add(GN.SB(F, true, linTemp, false));
					linTemp.Dispose();
				}
			}

			return B;
		}

		/// <summary>
		/// Builds vertical columns and then horizontal rows. With interpolation on, each column is
		/// cut into stepZ pieces and each row is colored, both blending from fillColor2 to
		/// fillColor by piece or row index over div.
		/// </summary>
		private List<A.CL> MCD(float x, float y, float z, float w, float stepX, float stepZ, SurfaceWireframeType3D option, System.Collections.Generic.List<PaletteStep> steps, int iYStep, LineStyle lin, bool bIntensityInterpolate, bool bReverseIntensityGradient)
		{
			List<A.CL> B = new List<A.CL>();

			Color fillColor = steps[iYStep].m_color;
			// fillColor2 is the previous step's color, or fillColor itself at iYStep 0.
			// steps[iYStep] is read for every option, so iYStep must index steps even for plain
			// wireframe.
			Color fillColor2 = (1 <= iYStep ? steps[(iYStep - 1)].m_color : fillColor);

			if (option == SurfaceWireframeType3D.Wireframe)
			{
				//draw "as-is", but don't colorinterpolate
				bIntensityInterpolate = false;
				// Plain wireframe turns interpolation off and draws in lin's own color.
				fillColor = lin.m_color;
			}
			else if ((option == SurfaceWireframeType3D.WireframePalettedByY || option == SurfaceWireframeType3D.WireframePalettedByValue))
			{
				// Paletted modes write the step color into lin itself, so non-interpolated columns
				// and rows use it; KCD passes its temporary copy here.
				lin.m_color = fillColor;

				//Adj palette color order if desired
				if (bReverseIntensityGradient)
				{
					// After the swap the blend runs from the current step toward the previous one.
					Color temp = Color.FromArgb(fillColor.ToArgb());
					fillColor = fillColor2;
					fillColor2 = temp;
				}
			}

			double d = 0;
			// div is the piece count. With w 50 and stepZ 10, div is 5 and pieces d = 0 to 4 get
			// percents 0, 20, 40, 60, 80.
			double div = (w / stepZ);

			PointFloat[] F = new PointFloat[2];

			y -= 1;

			// stepXBox keeps the original stepZ, because the column loop may shrink stepZ to w; it
			// is restored before the rows.
			float stepXBox = stepZ;
			for (float X = x; X < (x + z); X += stepX)
			{
				if (bIntensityInterpolate == true)
				{
					d = 0;

					// When w is shorter than stepZ, each column becomes a single piece of length
					// w.
					if (w < stepZ)
					{
						stepZ = w;
					}

					bool bKeepGoing = true;
					for (float Y = y; ((y - w) < Y) & bKeepGoing; Y -= stepZ)
					{
						if ((Y - stepZ) < (y - w))
						{
							// With y 100, w 25 and stepZ 10, pieces are 100-90 and 90-80, then Y
							// 80 is moved to 85 so the last piece spans 85-75 and the loop stops;
							// with div 2.5 the percents are 0, 40, 80.
							Y = (y - w) + stepZ; // just to limit the last step.
							bKeepGoing = false;
						}

						double dPercent = 100 * d / div;
						F[0] = new PointFloat(X, Y);
						F[1] = new PointFloat(X, (Y - stepZ));
						LineStyle linTemp = new LineStyle(null);
						linTemp.m_color = ExtensionsClass.CalculateGradient(fillColor2, fillColor, dPercent);
						linTemp.m_enumAntiAliasing = lin.m_enumAntiAliasing;
						linTemp.KO = lin.KO;
						linTemp.m_enumPattern = lin.m_enumPattern;
						linTemp.m_fWidth = lin.m_fWidth;
						linTemp.m_iPatternScale = lin.m_iPatternScale;
						B.Add(GN.SB(F, true, linTemp, false));
						d += 1;
						linTemp.Dispose();
					}
				}
				else
				{
					// Without interpolation a column is one segment drawn with lin directly, not a
					// copy.
					F[0] = new PointFloat(X, y);
					F[1] = new PointFloat(X, (y - w));
					B.Add(GN.SB(F, true, lin, false));
				}
			}

			// d restarts so row shading begins again at fillColor2, and rows use the original
			// stepZ.
			d = 0;
			stepZ = stepXBox;

			for (float Y = y; (y - w) < Y; Y -= stepZ)
			{
				LineStyle linTemp = new LineStyle(null);
				linTemp.m_enumAntiAliasing = lin.m_enumAntiAliasing;
				linTemp.KO = lin.KO;
				linTemp.m_enumPattern = lin.m_enumPattern;
				linTemp.m_fWidth = lin.m_fWidth;
				linTemp.m_iPatternScale = lin.m_iPatternScale;

				F[0] = new PointFloat(x, Y);
				F[1] = new PointFloat((x + z), Y);

				if (bIntensityInterpolate)
				{
					// Rows share the column formula: with w 50 and stepZ 10 there are five rows at
					// 0, 20, 40, 60 and 80 percent.
					double dPercent = 100 * d / div;
					linTemp.m_color = ExtensionsClass.CalculateGradient(fillColor2, fillColor, dPercent);

					B.Add(GN.SB(F, true, linTemp, false));
					d += 1;
				}
				else
				{
					linTemp.m_color = lin.m_color;
					B.Add(GN.SB(F, true, linTemp, false));
				}

				linTemp.Dispose();
			}

			return B;
		}

		/// <summary>
		/// Draws a single surface colorbox
		/// </summary>
		/// <param name="fillStyle">Fill style of the surface.</param>
		/// <param name="rect">Rectangle of the color box.</param>
		/// <param name="fill">Fill used for drawing the color box.</param>
		/// <param name="boundsRect">Not used.</param>
		private void NCD(SurfaceFillStyle fillStyle, Rectangle rect, Fill fill, Rectangle boundsRect)
		{
			// The rectangle is split into QB.Length-1 equal slices, each filled with a gradient
			// between neighboring QB entries. Width 100 with five entries gives four 25-wide
			// slices. fill keeps the last pair's colors afterwards.
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				float wStep = (float)rect.Width / (QB.Length - 1);
                float ww = rect.X;
				for (int i = 0; i < QB.Length - 1; i += 1)
				{
					RectangleF rectStep = new RectangleF(ww, rect.Y, wStep, rect.Height);

					fill.m_color = QB[i];
					fill.m_colorGradient = QB[(i + 1)];
					CCD(rectStep, fill, true);

					ww += wStep;
				}
			}
			else
			{
				// Other fill styles draw the whole rectangle once with fill as given.
				CCD(rect, fill, true);
			}
		}

		/// <summary>
		/// Queues a surface-type entry: title lines, scale through HCD, units lines and the check
		/// box. With the surface legend hidden or its title on top, lines stack horizontally below
		/// n1 empty rows. Otherwise they are rotated 90 degrees into columns. The title's bounding
		/// rectangle goes to the series XV.C.
		/// </summary>
		private void OCD(int x, int y, object series, Font titleFont, int scaleSize, bool scaleOption, int checkBoxX, int checkBoxY, bool option, bool visible, double scaleValue, Color scaleColor, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string unitsText, int rowHeight, int rowCount, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<A.JD> textLabels, List<BatchTextDrawItem> textItems, LegendBoxBase legendBox)
		{
			if (visible == false)
			{
				return;
			}

			LegendBoxSurfaces surfaceLegend = TMC(legendBox);

			string[] T1 = title.m_strTitleText.Split(new char[] { '\n' });
			Font font = title.m_font;
			Font font2 = legendBox.m_fontUnitsText;


			Rectangle BT;
			// s1h is the measured height of a sample string in the value font. It is set to zero
			// when A.WE.YB returns false for the series palette, which removes the half-height
			// offset from the units text.
			int s1h = BG(global::A.HM.C(12287), legendBox.m_fontValueText).Height;
			int n1h = (BG(T1[0], titleFont)).Height;

			// With rowCount 4 and a two-line title, n1 is 2, so the first line starts two
			// title-line heights below y.
			int n1 = rowCount - T1.Length;

			// LNC supplies a per-series color only when series title colors are enabled; otherwise
			// the legend's fixed title color is used.
			Color c1 = legendBox.m_bUseSeriesTitlesColors ? LNC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;


            if (series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
            {
                if (global::A.WE.YB((series as Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase).m_palette) == false)
                    s1h = 0;
            }
            else if (series is Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase)
            {
                if (global::A.WE.YB((series as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase).m_palette) == false)
                    s1h = 0;
            }
            else if (series is Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                if (global::A.WE.YB((series as Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar).m_palette) == false)
                    s1h = 0;
            }
			// print seriestitles
			int locPosX = 0;
			int locPosY = 0;

			int xmax = 0;
			int ymax = 0;

			if (surfaceLegend.m_bVisible == false || (surfaceLegend.m_bVisible == true && surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
			{
				// left &right centered surface
				locPosX = x + titleOffset.X;
				locPosY = y + (n1 * n1h) + titleOffset.Y;

				for (int i = 0; i <= T1.Length - 1; i += 1)
				{
					string s = T1[i];

					Rectangle r0 = (BG(s, titleFont));
					var rF = new RectangleF(locPosX, locPosY, r0.Width, r0.Height);

					// Only lines for which EZC returns true are queued and counted. When EZC
					// narrows rF below the measured width, s and rF pass through CZC by reference
					// first.
					if (EZC(legendBox, ref rF, false))
					{
						if (rF.Width < r0.Width)
						{
							CZC(ref s, titleFont, BG, ref rF, locPosX);
						}

						// The label is added first so the new item can take a reference to its C
						// field.
						textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
						textItems.Add(new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat(x + titleOffset.X, y + ((i + n1) * n1h) + titleOffset.Y), titleFont, c1, Alignment.left, Alignment.left, 0.0, ref textLabels[(textLabels.Count - 1)].C));

						// total width needed
						ymax += n1h;
						// xmax ends as the widest queued line after any change by CZC, and ymax as
						// the summed heights of the queued lines.
						BT = (BG(s, titleFont));
						int itemp34 = BT.Width;
						if (xmax < itemp34)
							xmax = itemp34;
					}
				}
			}
			else
			{
				// When the scale is larger than m_iScaleSizeDim1, the check box moves down by the
				// difference: scaleSize 120 and dim 100 add 20.
				if (surfaceLegend.m_iScaleSizeDim1 < scaleSize)
					checkBoxY += (scaleSize - surfaceLegend.m_iScaleSizeDim1);

				// Rotated lines are spaced along X by n1h and shifted left by half a line. Their
				// total width sums line heights, and their height is the longest line's width.
				locPosX = x + (n1 * n1h) + titleOffset.X - n1h / 2;
				locPosY = y + titleOffset.Y;

				for (int i = 0; i <= T1.Length - 1; i += 1)
				{
					string s = T1[i];
					textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
					textItems.Add(new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat((float)(x + (i + n1) * n1h + titleOffset.X) - n1h / 2, y + titleOffset.Y), titleFont, c1, Alignment.left, Alignment.right, 90.0, ref textLabels[(textLabels.Count - 1)].C));

					BT = (BG(s, titleFont));
					xmax += BT.Height;
					int itemp3 = BT.Width;
					if (ymax < itemp3)
						ymax = itemp3;
				}

				// The recorded rectangle then spans ymax above the anchor y.
				locPosY -= ymax;
			}

			// set the rects
            if (series is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
                (series as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).XV.C = new Rectangle(locPosX, locPosY, xmax, ymax);
            else if (series is Arction.WinForms.Charting.Series3D.SeriesBase3D)
                (series as Arction.WinForms.Charting.Series3D.SeriesBase3D).XV.C = new Rectangle(locPosX, locPosY, xmax, ymax);
            else if (series is Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar)
                (series as Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar).XV.C = new Rectangle(locPosX, locPosY, xmax, ymax);

			// XV.C now holds locPosX, locPosY, xmax and ymax; series of other types get no
			// rectangle.
			if ((surfaceLegend != null))
			{
				if (surfaceLegend.m_bVisible)
				{
					HCD(x, y, rowHeight, series, scaleOption, scaleValue, scaleColor, fillStyle, palette, legendBox, scaleOffset, textLabels, textItems);

					//Additional units text
					if (!string.IsNullOrEmpty(unitsText))
					{
						string[] strLines = unitsText.Split(new char[] { '\n' });
						System.Drawing.Rectangle tempRect = BG(strLines[0], font2);
						int lineHeight = tempRect.Height;

						int posX = unitsOffset.X;

						// Units start below the scale offset by rowHeight plus half of s1h: offset
						// 10, rowHeight 20 and s1h 14 give 37. Each further line adds the first
						// line's height.
						int posY = unitsOffset.Y + rowHeight + s1h / 2;

						for (int i = 0; i <= strLines.Length - 1; i += 1)
						{
							string s = strLines[i];
							textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
							BatchTextDrawItem batchTextItemTemp = new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat(x + posX, y + posY), font2, legendBox.m_colorUnits, Alignment.left, Alignment.left, 0.0, ref textLabels[(textLabels.Count - 1)].C);
							batchTextItemTemp.m_rectFTextMeasured = (RectangleF)BG(s, font2);
							textItems.Add(batchTextItemTemp);
							posY += lineHeight;
						}
					}
				}
			}

			// JCD checks the same flag again itself.
			if (legendBox.m_bShowCheckboxes)
			{
				JCD(series, checkBoxX, checkBoxY, rowHeight, legendBox);
			}
		}

		/// <summary>
		/// Follows OCD without the EZC trimming or the XV.C rectangle. The title color switches to
		/// the highlight color on mouse-over or highlight, the scale goes through QCD along with
		/// scaleText, and units lines are placed from the bottom upward.
		/// </summary>
		private void PCD(int x, int y, int checkBoxX, int checkBoxY, object series, Font titleFont, bool option, bool visible, double scaleValue, Color scaleColor, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string scaleText, string unitsText, int rowHeight, int rowCount, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<A.JD> textLabels, List<BatchTextDrawItem> textItems, LegendBoxBase legendBox)
		{
			if (visible == false)
			{
				return;
			}

			LegendBoxSurfaces surfaceLegend = TMC(legendBox);

			string[] T1 = title.m_strTitleText.Split(new char[] { '\n' });
			Font font2 = legendBox.m_fontUnitsText;


			int n1h = (BG(T1[0], title.m_font)).Height;
			int n1 = rowCount - T1.Length;

			// print seriestitles
			int locPosX = 0;
			int locPosY = 0;

			int xmax = 0;
			int ymax = 0;

			Color c1 = legendBox.m_bUseSeriesTitlesColors ? LNC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;

            if (series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase surface = (series as Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase);

                // A single & and | are used, so IsHighlighted is called even when the mouse-over
                // test already holds.
                if (((surface.LO == MouseItemBase.ObjectMouseState.IdleMouseOver & legendBox.m_bHighlightSeriesWhenMouseOverTitle) == true) | surface.IsHighlighted() == true)
                    c1 = legendBox.m_colorHighlightSeriesTitle;
            }
            else if (series is Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase)
            {
                Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase surface = (series as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase);

                if (((surface.LO == MouseItemBase.ObjectMouseState.IdleMouseOver & legendBox.m_bHighlightSeriesWhenMouseOverTitle) == true) | surface.IsHighlighted() == true)
                    c1 = legendBox.m_colorHighlightSeriesTitle;
            }
            else if (series is Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar surface = (series as Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar);

                if (((surface.LO == MouseItemBase.ObjectMouseState.IdleMouseOver & legendBox.m_bHighlightSeriesWhenMouseOverTitle) == true) | surface.IsHighlighted() == true)
                    c1 = legendBox.m_colorHighlightSeriesTitle;
            }
			// Unlike OCD, only the title position decides the layout here, whether or not the
			// surface legend is visible.
			if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
			{
				locPosX = 0;
				locPosY = y + (n1 * n1h) + titleOffset.Y;

				for (int i = 0; i <= T1.Length - 1; i += 1)
				{
					string s = T1[i];
					textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
					BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat(x + titleOffset.X, y + ((i + n1) * n1h) + titleOffset.Y), titleFont, c1, Alignment.left, Alignment.left, 0.0, ref textLabels[(textLabels.Count - 1)].C);
					// The measured rectangle is stored on the item, and its width feeds xmax.
					batchTextDrawItem.m_rectFTextMeasured = (RectangleF)BG(s, titleFont);

					textItems.Add(batchTextDrawItem);
					// total width needed
					ymax += n1h;
					int itemp3 = (int)batchTextDrawItem.m_rectFTextMeasured.Width;
					if (xmax < itemp3)
						xmax = itemp3;
				}
			}
			else
			{
				locPosY = y + titleOffset.Y;

				for (int i = 0; i <= T1.Length - 1; i += 1)
				{
					string s = T1[i];
					textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
					// Rotated columns here omit the half-line left shift that OCD applies.
					textItems.Add(new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat(x + (i + n1) * n1h + titleOffset.X, y + titleOffset.Y), titleFont, c1, Alignment.left, Alignment.right, 90.0, ref textLabels[(textLabels.Count - 1)].C));

					Rectangle r = (BG(s, titleFont));
					xmax += r.Height;
					int itemp4 = r.Width;
					if (ymax < itemp4)
						ymax = itemp4;
				}
				locPosY -= ymax;
			}

			if ((surfaceLegend != null))
			{
				if (surfaceLegend.m_bVisible == true)
				{
					QCD(x, y, rowHeight, series, scaleValue, scaleColor, fillStyle, scaleText, palette, legendBox, scaleOffset, textLabels, textItems);

					if (!String.IsNullOrEmpty(unitsText))
					{
						string[] strLines = unitsText.Split(new char[] { '\n' });
						locPosX = unitsOffset.X;
						locPosY = unitsOffset.Y;
						int lineHeight = BG(strLines[0], font2).Height;

						for (int i = 0; i <= strLines.Length - 1; i += 1)
						{
							// Lines are taken in reverse, starting at unitsOffset.Y and moving up
							// by the first line's height. Three lines of height 12 at offset 50
							// put the last line at 50, the middle at 38 and the first at 26.
							string s = strLines[(strLines.Length - i - 1)];
							textLabels.Add(new A.JD(s, (RectangleF)System.Drawing.Rectangle.Empty, false));
							BatchTextDrawItem batchTextItemTemp = new BatchTextDrawItem(surfaceLegend, null, s, new PointFloat(x + locPosX, y + locPosY), font2, legendBox.m_colorUnits, Alignment.left, Alignment.left, 0.0, ref textLabels[(textLabels.Count - 1)].C);
							batchTextItemTemp.m_rectFTextMeasured = (RectangleF)BG(s, font2);

							textItems.Add(batchTextItemTemp);

							locPosY -= lineHeight;
						}
					}
				}
			}

			// This call has no flag check around it because JCD returns at once when check boxes
			// are off.
			JCD(series, checkBoxX, checkBoxY, rowHeight, legendBox);
		}
	}
}
