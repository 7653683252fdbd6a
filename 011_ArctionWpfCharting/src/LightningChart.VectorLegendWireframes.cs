/*
 * Builds the lines and dots that draw a sample of a 3D surface's wireframe inside a rectangle, and
 * fills that rectangle. CreateSurfaceWireframe makes a template LineStyle from the chart default
 * style and, by wireframe type, passes it to one of four builders: palette-colored lines,
 * spectrum-colored lines, palette-colored dots or spectrum-colored dots. Spectrum builders
 * interpolate along ColorSpectrumArray, which is split into equal segments. Palette builders blend
 * from the previous palette step's color to the color at stepIndex. Line builders return one fxpqn
 * per line, made by wtenx.qpnhv; dot builders return a single fxpqn for all dots, made by
 * wtenx.qpnix.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region Create lists of line stylings of surface wireframes / dots

		/// <summary>
		/// For SurfaceWireframeType3D.None, and for any type no case handles, lines stays null and
		/// null is returned, so callers must test for it. The template is disposed only after the
		/// chosen builder has returned.
		/// </summary>
		private List<fxpqn> CreateSurfaceWireframe(float x, float y, float width, float height,
			float stepX, float stepY, LineStyle defaultLineStyle, SurfaceWireframeType3D wireframeType,
			List<PaletteStep> paletteSteps, int stepIndex, bool usePaletteGradient) {
			// Create LineStyle object using chart default linestyle as template
			LineStyle wireframeStyle = new LineStyle(null);

			// Force properties from selected chart default linestyle
			wireframeStyle.cjkkl = defaultLineStyle.cjkkl;
			wireframeStyle.m_enumPattern = defaultLineStyle.m_enumPattern;

			// cjkkw is set to a fixed value instead of copied from the default style; the builders
			// copy it on into every per-line style they create.
			wireframeStyle.cjkkw = fxpka.vqubl;
			wireframeStyle.m_dWidth = defaultLineStyle.m_dWidth;

			List<fxpqn> lines = null;

			switch (wireframeType) {
				case SurfaceWireframeType3D.Dots:
					// Height is cut by half a step because the row loop in CreatePalettedDots runs
					// while offsetY < height. With height 100 and stepY 10 the limit becomes 95,
					// so rows start at 0 to 90 and the last dot center sits at 95, inside the
					// rectangle.
					lines = CreatePalettedDots(true, x, y, stepX, stepY, width, height - stepY / 2.0f,
						wireframeType, wireframeStyle.cjkkl, paletteSteps, stepIndex, false, false);
					break;
				case SurfaceWireframeType3D.DotsPalettedByY:
				case SurfaceWireframeType3D.DotsPalettedByValue:
					// The caller's gradient flag is passed on, but CreatePalettedDots keeps it
					// only for DotsPalettedByY.
					lines = CreatePalettedDots(true, x, y, stepX, stepY, width, height - stepY / 2.0f,
						wireframeType, wireframeStyle.cjkkl, paletteSteps, stepIndex, usePaletteGradient, false);
					break;
				case SurfaceWireframeType3D.DotsSourcePointColored:
					// Full height is passed here because CreateSpectrumDots applies its own
					// half-step limit to its rows.
					lines = CreateSpectrumDots(true, x, y, width, height, stepX, stepY);
					break;
				case SurfaceWireframeType3D.Wireframe:
				case SurfaceWireframeType3D.WireframePalettedByY:
				case SurfaceWireframeType3D.WireframePalettedByValue:
					lines = CreatePalettedWireframe(x, y, width, height, stepX, stepY,
						wireframeType, paletteSteps, stepIndex, wireframeStyle, usePaletteGradient);
					break;
				case SurfaceWireframeType3D.WireframeSourcePointColored:
					lines = CreateSpectrumWireframe(x, y, width, height, stepX, stepY,
						wireframeType, wireframeStyle);
					break;
				case SurfaceWireframeType3D.None:
					break;
			}
			wireframeStyle.Dispose();
			return lines;
		}

		/// <summary>
		/// Draws horizontal lines across the full width at every stepY, then vertical lines cut
		/// into stepY-long pieces, so each piece takes its own color from the height of its start.
		/// The N colors of ColorSpectrumArray define N-1 equal segments over the height, and
		/// percent is the position inside the current segment. Example: height 100 and five colors
		/// give segmentHeight 25; at lineY = y + 30 the segment start moves to y + 25 (index 1), so
		/// percent is 20, a color 20% of the way from entry 1 to entry 2.
		/// </summary>
		private List<fxpqn> CreateSpectrumWireframe(float x, float y, float width, float height,
			float stepX, float stepY, SurfaceWireframeType3D wireframeType, LineStyle templateStyle) {
			List<fxpqn> lines = new List<fxpqn>();
			// These starting colors are overwritten in every iteration before they are used.
			ColorRD colorFrom = ColorRD.Red;
			ColorRD colorTo = ColorRD.Violet;

			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];

			int spectrumLength = ColorSpectrumArray.Length;

			float segmentHeight = height / (spectrumLength - 1);
			float segmentStart = y;
			int segmentIndex = 0;

			for (float lineY = y; lineY < y + height; lineY += stepY) {
				// Moves forward at most one segment per line, and only once lineY is strictly past
				// the segment's end, so a line exactly on a boundary still uses the earlier
				// segment at 100%.
				if (segmentStart + segmentHeight < lineY) {
					segmentStart += segmentHeight;
					segmentIndex++;
				}

				double percent = (lineY - segmentStart) / segmentHeight * 100.0f;

				colorFrom = ColorSpectrumArray[segmentIndex];
				colorTo = ColorSpectrumArray[segmentIndex + 1];

				points[0] = new Arction.RenderingDefinitions.PointFloat(x, lineY);
				points[1] = new Arction.RenderingDefinitions.PointFloat(x + width, lineY);

				// A fresh style is made per line because each line has its own color; it copies
				// the template's fields and is disposed right after qpnhv has built the line.
				LineStyle horizontalStyle = new LineStyle(null);
				horizontalStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);
				horizontalStyle.m_enumAntiAliasing = templateStyle.m_enumAntiAliasing;
				horizontalStyle.cjkkw = templateStyle.cjkkw;
				horizontalStyle.m_enumPattern = templateStyle.m_enumPattern;
				horizontalStyle.m_dWidth = templateStyle.m_dWidth;
				horizontalStyle.m_iPatternScale = templateStyle.m_iPatternScale;
				lines.Add(wtenx.qpnhv(points, true, horizontalStyle, false));
				horizontalStyle.Dispose();
			}

			for (float lineX = x; lineX < x + width; lineX += stepX) {
				// Segment tracking restarts for each column because every column walks the height
				// again from y.
				segmentStart = y;
				segmentIndex = 0;

				for (float lineY = y; lineY < y + height; lineY += stepY) {
					// Do not draw line over the border.
					if (y + height < lineY + stepY) {
						// Pulls the last piece back so it ends exactly at y + height: with height
						// 25 and stepY 10, pieces start at 0, 10 and then 15 instead of 20, and
						// the next increment reaches 25 and ends the loop.
						lineY = y + height - stepY;
					}

					if (segmentStart + segmentHeight < lineY) {
						segmentStart += segmentHeight;
						segmentIndex++;
					}

					double percent = (lineY - segmentStart) / segmentHeight * 100.0f;

					colorFrom = ColorSpectrumArray[segmentIndex];
					colorTo = ColorSpectrumArray[segmentIndex + 1];

					points[0] = new Arction.RenderingDefinitions.PointFloat(lineX, lineY);
					points[1] = new Arction.RenderingDefinitions.PointFloat(lineX, lineY + stepY);

					LineStyle verticalStyle = new LineStyle(null);
					verticalStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);
					verticalStyle.m_enumAntiAliasing = templateStyle.m_enumAntiAliasing;
					verticalStyle.cjkkw = templateStyle.cjkkw;
					verticalStyle.m_enumPattern = templateStyle.m_enumPattern;
					verticalStyle.m_dWidth = templateStyle.m_dWidth;
					verticalStyle.m_iPatternScale = templateStyle.m_iPatternScale;
					lines.Add(wtenx.qpnhv(points, true, verticalStyle, false));
					verticalStyle.Dispose();
				}
			}

			return lines;
		}

		/// <summary>
		/// Colors blend from the previous palette step's color to the color of
		/// paletteSteps[stepIndex], so stepIndex must be a valid index; at index 0 both ends are
		/// the same color. With a gradient, horizontal rows are split into stepX-wide segments and
		/// each vertical line is one color, both colored by their position from left to right.
		/// </summary>
		private List<fxpqn> CreatePalettedWireframe(float x, float y, float width, float height,
			float stepX, float stepY, SurfaceWireframeType3D wireframeType,
			List<PaletteStep> paletteSteps, int stepIndex, LineStyle lineStyle, bool useGradient) {
			List<fxpqn> lines = new List<fxpqn>();

			ColorRD colorTo = paletteSteps[stepIndex].cjkkl;
			ColorRD colorFrom = 1 <= stepIndex ? paletteSteps[stepIndex - 1].cjkkl : colorTo;

			// The plain wireframe ignores the palette: the gradient is turned off and every line
			// is drawn with lineStyle as given.
			if (wireframeType == SurfaceWireframeType3D.Wireframe) {
				useGradient = false;
				colorTo = lineStyle.cjkkl;
			} else if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY
				|| wireframeType == SurfaceWireframeType3D.WireframePalettedByValue) {
				// Without a gradient, the paletted types draw every line in the step color; this
				// writes into the caller's template style.
				lineStyle.cjkkl = colorTo;
			}

			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];

			double stepCounter = 0d;
			// stepCount is the width in steps, the divisor for percent: width 100 and stepX 20
			// give 5, so segments get 0, 20, 40, 60 and 80%.
			double stepCount = width / stepX;

			for (float lineY = y; lineY < y + height; lineY += stepY) {
				if (useGradient) {
					stepCounter = 0d;

					for (float lineX = x; lineX < x + width - 1.0f; lineX += stepX) {
						// Segments end one unit short of the right edge: with width 100 and stepX
						// 20, the fifth segment would run from x + 80 to x + 100, past x + 99, so
						// it is moved to start at x + 79, and the next increment ends the loop.
						if (x + width - 1.0f < lineX + stepX) {
							lineX = x + width - stepX - 1.0f;
						}

						double percent = 100d * stepCounter / stepCount;

						points[0] = new Arction.RenderingDefinitions.PointFloat(lineX, lineY);
						points[1] = new Arction.RenderingDefinitions.PointFloat(lineX + stepX, lineY);

						LineStyle segmentStyle = new LineStyle(null);
						segmentStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);
						segmentStyle.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
						segmentStyle.cjkkw = lineStyle.cjkkw;
						segmentStyle.m_enumPattern = lineStyle.m_enumPattern;
						segmentStyle.m_dWidth = lineStyle.m_dWidth;
						segmentStyle.m_iPatternScale = lineStyle.m_iPatternScale;
						lines.Add(wtenx.qpnhv(points, true, segmentStyle, false));
						segmentStyle.Dispose();
						stepCounter++;
					}
				} else {
					points[0] = new Arction.RenderingDefinitions.PointFloat(x, lineY);
					points[1] = new Arction.RenderingDefinitions.PointFloat(x + width, lineY);
					lines.Add(wtenx.qpnhv(points, true, lineStyle, false));
				}
			}

			// The counter restarts so the vertical lines run through the same 0% to 80% range as
			// the row segments.
			stepCounter = 0d;
			stepCount = width / stepX;

			for (float lineX = x; lineX < x + width; lineX += stepX) {
				points[0] = new Arction.RenderingDefinitions.PointFloat(lineX, y);
				points[1] = new Arction.RenderingDefinitions.PointFloat(lineX, y + height);
				if (useGradient) {
					LineStyle verticalStyle = new LineStyle(null);
					verticalStyle.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
					verticalStyle.cjkkw = lineStyle.cjkkw;
					verticalStyle.m_enumPattern = lineStyle.m_enumPattern;
					verticalStyle.m_dWidth = lineStyle.m_dWidth;
					verticalStyle.m_iPatternScale = lineStyle.m_iPatternScale;

					double percent = 100d * stepCounter / stepCount;
					verticalStyle.cjkkl = colorFrom.CalculateGradient(colorTo, percent);

					lines.Add(wtenx.qpnhv(points, true, verticalStyle, false));
					verticalStyle.Dispose();
					stepCounter++;
				} else {
					lines.Add(wtenx.qpnhv(points, true, lineStyle, false));
				}
			}

			return lines;
		}

		/// <summary>
		/// Places one dot per grid cell at the cell's center and returns all of them as a single
		/// fxpqn built from parallel point and color arrays. Each array holds floor(width/stepX +
		/// 1) times floor(height/stepY + 1) entries, with at least 1 per direction; entries the
		/// loops do not reach keep their default value.
		/// </summary>
		private List<fxpqn> CreateSpectrumDots(bool vertical, float left, float top, float width,
			float height, float stepX, float stepY) {
			List<fxpqn> dots = new List<fxpqn>();

			ColorRD colorFrom = ColorRD.Red;
			ColorRD colorTo = ColorRD.Violet;

			float columnCount = (int)(width / stepX + 1.0f);
			float rowCount = (int)(height / stepY + 1.0f);

			int pointCount = (int)(Math.Max(1.0f, columnCount) * Math.Max(1.0f, rowCount));

			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[pointCount];
			ColorRD[] colors = new ColorRD[pointCount];

			int pointIndex = 0;

			int spectrumLength = ColorSpectrumArray.Length;

			if (vertical) {
				// Colors change down the height by spectrum segment; columns run left to right and
				// rows top to bottom, with rows stopping half a step before the bottom edge.
				float segmentHeight = height / (spectrumLength - 1);

				for (float offsetX = 0f; offsetX < width; offsetX += stepX) {
					float segmentStart = 0f;
					int segmentIndex = 0;

					for (float offsetY = 0f; offsetY < height - stepY / 2.0f; offsetY += stepY) {
						if (segmentStart + segmentHeight < offsetY) {
							segmentStart += segmentHeight;
							segmentIndex++;
						}

						double percent = (offsetY - segmentStart) / segmentHeight * 100.0f;
						colorFrom = ColorSpectrumArray[segmentIndex];
						colorTo = ColorSpectrumArray[segmentIndex + 1];
						colors[pointIndex] = colorFrom.CalculateGradient(colorTo, percent);
						points[pointIndex++] = new Arction.RenderingDefinitions.PointFloat(left + offsetX + stepX / 2.0f, top + offsetY + stepY / 2.0f);
					}
				}
			} else {
				// Colors change along the width instead; rows run from the bottom up and stop once
				// a dot center would no longer lie below top.
				float segmentWidth = width / (spectrumLength - 1);

				for (float offsetY = height; 0f < offsetY - stepY / 2.0f; offsetY -= stepY) {
					float segmentStart = 0f;
					int segmentIndex = 0;

					for (float offsetX = 0f; offsetX < width; offsetX += stepX) {
						if (segmentStart + segmentWidth < offsetX) {
							segmentStart += segmentWidth;
							segmentIndex++;
						}

						double percent = (offsetX - segmentStart) / segmentWidth * 100.0f;
						colorFrom = ColorSpectrumArray[segmentIndex];
						colorTo = ColorSpectrumArray[segmentIndex + 1];
						colors[pointIndex] = colorFrom.CalculateGradient(colorTo, percent);
						points[pointIndex++] = new Arction.RenderingDefinitions.PointFloat(left + offsetX + stepX / 2.0f, top + offsetY - stepY / 2.0f);
					}
				}
			}

			dots.Add(wtenx.qpnix(points, colors));
			return dots;
        }

		/// <summary>
		/// Each dot gets a single color rather than a spectrum color: dotColor for Dots, otherwise
		/// the step color or, with a gradient (kept only for DotsPalettedByY), a blend from the
		/// previous step's color that changes per column or per row. When vertical is true, columns
		/// are stepped from the right edge leftward; otherwise rows go top-down when ascending is
		/// true, or bottom-up.
		/// </summary>
		private List<fxpqn> CreatePalettedDots(bool vertical, float left, float top, float stepX,
			float stepY, float width, float height, SurfaceWireframeType3D wireframeType,
			ColorRD dotColor, List<PaletteStep> paletteSteps, int stepIndex, bool useGradient, bool ascending) {
			ColorRD colorTo = paletteSteps[stepIndex].cjkkl;
			ColorRD colorFrom = 1 <= stepIndex ? paletteSteps[stepIndex - 1].cjkkl : colorTo;

			float columnCount = (int)(width / stepX + 1.0f);
			float rowCount = (int)(height / stepY + 1.0f);

			int pointCount = (int)(Math.Max(1.0f, columnCount) * Math.Max(1.0f, rowCount));

			if (wireframeType != SurfaceWireframeType3D.DotsPalettedByY) {
				useGradient = false;
			}

			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[pointCount];
			ColorRD[] colors = new ColorRD[pointCount];

			ColorRD currentColor = colorTo;
			if (wireframeType == SurfaceWireframeType3D.Dots) {
				currentColor = dotColor;
			}

			double stepCounter = 0;
			int pointIndex = 0;

			if (vertical) {
				// Columns start at the right edge, so with a gradient the rightmost column gets
				// colorFrom at 0% and colors move toward colorTo going left; the loop stops once a
				// column center would no longer lie right of left.
				for (float offsetX = width; 0f < offsetX - stepX / 2.0f; offsetX -= stepX) {
					if (useGradient) {
						// The percentage is divided by columnCount, so the last column stays below
						// 100%. For example, width 100 and stepX 10 give columnCount 11 and ten
						// columns, the last one getting 9/11, about 81.8%.
						double percent = 100.0f * stepCounter / columnCount;
						currentColor = colorFrom.CalculateGradient(colorTo, percent);
						stepCounter++;
					}

					for (float offsetY = 0.0f; offsetY < height; offsetY += stepY) {
						colors[pointIndex] = currentColor;
						points[pointIndex++] = new Arction.RenderingDefinitions.PointFloat(left + offsetX - stepX / 2.0f, top + offsetY + stepY / 2.0f);
					}
				}
			} else if (ascending) {
				// Rows start at the top; with a gradient, each row's percent is its counter
				// divided by rowCount.
				for (float offsetY = 0f; offsetY < height; offsetY += stepY) {
					if (useGradient) {
						double percent = 100.0f * stepCounter / rowCount;
						currentColor = colorFrom.CalculateGradient(colorTo, percent);
						stepCounter++;
					}

					for (float offsetX = 0.0f; offsetX < width; offsetX += stepX) {
						colors[pointIndex] = currentColor;
						points[pointIndex++] = new Arction.RenderingDefinitions.PointFloat(left + offsetX + stepX / 2.0f, top + offsetY - stepY / 2.0f);
					}
				}
			} else {
				// Rows start at the bottom edge and move up, each row centered half a step above
				// its offset.
				for (float offsetY = height; 0f < offsetY - stepY / 2.0f; offsetY -= stepY) {
					if (useGradient) {
						double percent = 100.0f * stepCounter / rowCount;
						currentColor = colorFrom.CalculateGradient(colorTo, percent);
						stepCounter++;
					}

					for (float offsetX = 0.0f; offsetX < width; offsetX += stepX) {
						colors[pointIndex] = currentColor;
						points[pointIndex++] = new Arction.RenderingDefinitions.PointFloat(left + offsetX + stepX / 2.0f, top + offsetY - stepY / 2.0f);
					}
				}
			}

			List<fxpqn> dots = new List<fxpqn>(1);
			dots.Add(wtenx.qpnix(points, colors));
			return dots;
		}
		#endregion


		/// <summary>
		/// For FromSurfacePoints, splits rect into one horizontal band per pair of neighboring
		/// ColorSpectrumArray colors, top to bottom; band i gets entry i + 1 in cjkkl and entry i
		/// in cjkkp before dmxch draws it. With five colors and height 100, four bands 25 high are
		/// drawn. fill is changed in place and keeps the last band's colors afterwards. Other fill
		/// styles draw the whole rect once with fill unchanged.
		/// </summary>
		private void FillSurfaceRectangle(SurfaceFillStyle fillStyle, Arction.RenderingDefinitions.RectangleRD rect,
			Fill fill, Arction.RenderingDefinitions.RectangleRD clipRect) {
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints) {
				float bandHeight = rect.Height / (ColorSpectrumArray.Length - 1);
				float bandY = rect.Y;

				for (int bandIndex = 0; bandIndex < ColorSpectrumArray.Length - 1; bandIndex++) {
					Arction.RenderingDefinitions.RectangleRD bandRect = new Arction.RenderingDefinitions.RectangleRD(rect.X, bandY, rect.Width, bandHeight);
					fill.cjkkl = ColorSpectrumArray[bandIndex + 1];
					fill.cjkkp = ColorSpectrumArray[bandIndex];
					dmxch(bandRect, fill, true);
					bandY += bandHeight;
				}
			} else {
				// Single color of top of the surface
				dmxch(rect, fill, true);
			}
		}
	}
}
