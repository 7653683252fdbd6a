/*
 * Turns a rectangular sample grid, given as an origin, a width and height, and a step in each
 * direction, into line segments and coloured dots for surface and waterfall series. Each result of
 * m_rd.Polyline2D3D or m_rd.Points2D3D is collected into a List<PointIntensities>. The dispatchers
 * copy the caller's line style, pick a builder by wireframe mode, and return null for any mode
 * they do not list. A builder colours each line or dot in one of three ways: with the plain style
 * colour, with a position-driven blend between palette steps index - 1 and index, or with a
 * multi-stop blend across the colours held in TL. Some builders run y downward from yOrigo - 1 and
 * others upward from yOrigo. Two helpers pick a contour line colour and a title colour from the
 * runtime type of a series object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using System.Windows.Forms;

using System.Drawing.Printing;
using System.Security.Permissions;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Views.View3D;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.DataPointPointers;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Summary description for LightningChart.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
        #region PointsToIntensity3DPoints

        #region continuous color

        /// <summary>
        /// Dispatches a waterfall wireframe mode to a grid builder using a private copy of the line
        /// style, since the paletted builder writes its colour into the style it receives and would
        /// otherwise change the caller's object. WireframeSourcePointColored goes to the builder
        /// that colours vertical lines by x across TL. flipY and transposeXAndYAxes reach only the
        /// two palette-aware modes.
        /// </summary>
        private List<PointIntensities> PointsToIntensity3DPoints(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, LineStyle wireframeLineStyle, WaterfallWireframeType wireframeMode, List<PaletteStep> palette, int index, float paletteStart, float paletteEnd, bool flipY, bool transposeXAndYAxes )
        {
            // Only colour, pattern and width are carried over; joint mitering is forced to
            // Mitered, and every other setting keeps what LineStyle(null) gives.
            var tempLineStyle = new LineStyle(null);
            tempLineStyle.m_color = wireframeLineStyle.m_color;
            tempLineStyle.m_enumPattern = wireframeLineStyle.m_enumPattern;
            tempLineStyle.m_enumJointMitering = LineJointMitering.Mitered;
            tempLineStyle.m_fWidth = wireframeLineStyle.m_fWidth;

            // The bounds check means an index past the end of the palette leaves the copied line
            // colour unchanged instead of throwing.
            if (wireframeMode == WaterfallWireframeType.WireframePaletted && index < palette.Count)
                tempLineStyle.m_color = palette[index].m_color;

            switch (wireframeMode)
            {
                case WaterfallWireframeType.Wireframe:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.Wireframe, palette, index, tempLineStyle, flipY, transposeXAndYAxes);
                case WaterfallWireframeType.WireframePaletted:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.WireframePaletted, palette, index, tempLineStyle, flipY, transposeXAndYAxes);
                case WaterfallWireframeType.WireframeSourcePointColored:
                    return ConvertPointsToIntensityGridPoints(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.WireframeSourcePointColored, tempLineStyle);
            }

            // Any enum value not matched above yields null rather than an empty list, so callers
            // must handle null.
            return null;
        }

        #endregion

        #region discrete color

		
		/// <summary>
        /// Convert surface grid wireframes or dots to IntensityGridPoint instances
		/// </summary>
        private List<PointIntensities> PointsToIntensity3DPoints(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, LineStyle wireframeLineStyle, SurfaceWireframeType wireframeMode, List<PaletteStep> palette, int index, bool flipY)
		{
            // Routes a surface wireframe mode to a dot extractor or a grid-line builder on a copy
            // of the style, so the builders cannot alter the caller's LineStyle. Both dot
            // extractors are called with alongX true. The dot extractor is called with reverse
            // false. Wireframe and WireframePaletted use the palette-pair builder whose grid grows
            // upward from yOrigo, and WireframeSourcePointColored uses the TL builder that colours
            // along y.
            var tempLineStyle = new LineStyle(null);
			tempLineStyle.m_color = wireframeLineStyle.m_color;
			tempLineStyle.m_enumPattern = wireframeLineStyle.m_enumPattern;
            tempLineStyle.m_enumJointMitering = LineJointMitering.Mitered;
			tempLineStyle.m_fWidth = wireframeLineStyle.m_fWidth;

			switch (wireframeMode)
			{
				case SurfaceWireframeType.Dots:
                    {
                        // Height is passed whole; the extractor's row bound keeps the dot rows,
                        // which sit at cell centres, inside the grid. Plain dots never take a
                        // gradient, so flipY is not passed on.
                        return Extract3DDotsFromPoints(true, xOrigo, yOrigo, sampleSizeX, sampleSizeY, width, height, wireframeMode, tempLineStyle.m_color, palette, index, false, false);
                    }

				// flipY becomes the paletteGradient flag, so dot columns blend between
				// palette[index - 1] and palette[index] only when it is true; otherwise every dot
				// gets palette[index], or Red when index is past the palette end.
				case SurfaceWireframeType.DotsPaletted:
					{
                        return Extract3DDotsFromPoints(true, xOrigo, yOrigo, sampleSizeX, sampleSizeY, width, height, wireframeMode, tempLineStyle.m_color, palette, index, flipY, false);
					}

				// Each dot takes its own colour from the TL stops by its row position; neither the
				// palette nor the line colour is used.
				case SurfaceWireframeType.DotsSourcePointColored:
                    return ExtractColoredFromPoints(true, xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY);

				case SurfaceWireframeType.Wireframe:
				case SurfaceWireframeType.WireframePaletted:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, wireframeMode, palette, index, tempLineStyle, flipY);

				// This overload takes no palette, so the line colours come entirely from TL spread
				// over the y range.
				case SurfaceWireframeType.WireframeSourcePointColored:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, wireframeMode, tempLineStyle);

				default:
					{
						return null;
					}
			}
		}

		/// <summary>
        /// Convert surface grid wireframes or dots to IntensityGridPoint instances
		/// </summary>
        private List<PointIntensities> PointsToIntensity3DPoints(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, LineStyle wireframeLineStyle, WaterfallWireframeType wireframeMode, List<PaletteStep> palette, int index, bool flipY)
		{
            // Unlike the overload with transposeXAndYAxes, this copy does not force Mitered joints
            // and keeps whatever joint mitering LineStyle(null) sets. The copy still shields the
            // caller's style from the builders.
            var tempLineStyle = new LineStyle(null);
			tempLineStyle.m_color = wireframeLineStyle.m_color;
			tempLineStyle.m_enumPattern = wireframeLineStyle.m_enumPattern;
			tempLineStyle.m_fWidth = wireframeLineStyle.m_fWidth;

			// palette[index] is read without a bounds check here, so for this mode index must be
			// below palette.Count or an ArgumentOutOfRangeException is thrown.
			if (wireframeMode == WaterfallWireframeType.WireframePaletted)
				tempLineStyle.m_color = palette[index].m_color;

			switch (wireframeMode)
			{
				case WaterfallWireframeType.Wireframe:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.Wireframe, palette, index, tempLineStyle, flipY);
				case WaterfallWireframeType.WireframePaletted:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.WireframePaletted, palette, index, tempLineStyle, flipY);
                // Here WireframeSourcePointColored uses the builder that colours along y, not the
                // x-coloured builder chosen by the transposable overload.
                case WaterfallWireframeType.WireframeSourcePointColored:
                    return ConvertPointsToPointIntensities(xOrigo, yOrigo, width, height, sampleSizeX, sampleSizeY, SurfaceWireframeType.WireframeSourcePointColored, tempLineStyle);
				default:
					return null;
			}
		}

        #endregion

        #region Gradients

        /// <summary>
        /// Builds the source-point-coloured waterfall grid: full-height vertical lines at each x
        /// step plus per-cell horizontal segments, each coloured by its x position across the TL
        /// stops. The x range is split into TL.Length - 1 equal intervals. Within interval k, a
        /// line blends TL[k] with TL[k + 1] by its percentage through the interval, which is passed
        /// to CalcGradient as a value from 0 to 100.
        /// </summary>
        private List<PointIntensities> ConvertPointsToIntensityGridPoints(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, SurfaceWireframeType wireframeMode, LineStyle tempLineStyle)
        {
            var pointIntensities = new List<PointIntensities>();

            //Get the start and end colors for the gradient
            Color paletteStart = Color.Red;
            Color paletteEnd = Color.Violet;

            PointFloat[] points = new PointFloat[2];

            // Moves the top edge by one unit; every vertical line and row below then runs from
            // this shifted yOrigo down to yOrigo - height.
            yOrigo -= 1;

            int colorHits = TL.Length;
            // TL must hold at least two entries, because every line reads TL[cIndex + 1]. Example:
            // TL.Length 3 and width 100 give colorInterval 50, putting the stops at xOrigo, xOrigo
            // + 50 and xOrigo + 100.
            var colorInterval = width / (colorHits - 1);
            float colorStart = xOrigo;
            int cIndex = 0;

            // Lines are placed while x stays below xOrigo + width, so none lands exactly on the
            // right edge.
            for (float x = xOrigo; x < xOrigo + width; x += sampleSizeX)
            {
                // Continuing the example with xOrigo 0 and sampleSizeX 20: at x = 40 the line is
                // 80 percent between TL[0] and TL[1]. x = 60 is the first to exceed 50, so
                // colorStart becomes 50 and cIndex 1, and that line is 20 percent between TL[1]
                // and TL[2].
                if (colorStart + colorInterval < x)
                {
                    colorStart += colorInterval;
                    cIndex++;
                }

                var color = ((x - colorStart) / colorInterval) * 100f;

                paletteStart = TL[cIndex];
                paletteEnd = TL[cIndex + 1];

                points[0] = new PointFloat(x, yOrigo);
                points[1] = new PointFloat(x, yOrigo - height);

                var tempLineStyle2 = new LineStyle(null);
                tempLineStyle2.m_color = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                tempLineStyle2.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                tempLineStyle2.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                tempLineStyle2.m_enumPattern = tempLineStyle.m_enumPattern;
                tempLineStyle2.m_fWidth = tempLineStyle.m_fWidth;
                tempLineStyle2.m_iPatternScale = tempLineStyle.m_iPatternScale;
                pointIntensities.Add(m_rd.Polyline2D3D(points, true, tempLineStyle2, true, false));
            }

            // Rows start at the shifted yOrigo and stop before yOrigo - height, so no row is drawn
            // exactly on the bottom edge; the colour walk restarts at xOrigo for every row.
            for (float y = yOrigo; yOrigo - height < y; y -= sampleSizeY)
            {
                colorStart = xOrigo;
                cIndex = 0;

                for (float x = xOrigo; x < xOrigo + width; x += sampleSizeX)
                {
                    // Clamps the last segment of a row so it ends exactly at xOrigo + width; the
                    // next increment makes x equal that edge and ends the loop. Example: xOrigo 0,
                    // width 10 and sampleSizeX 4 give segments 0–4, 4–8 and then 6–10, which
                    // overlaps the one before.
                    if (xOrigo + width < x + sampleSizeX)
                        x = xOrigo + width - sampleSizeX;

                    if (colorStart + colorInterval < x)
                    {
                        colorStart += colorInterval;
                        cIndex++;
                    }

                    var color = ((x - colorStart) / colorInterval) * 100f;
                    paletteStart = TL[cIndex];
                    paletteEnd = TL[cIndex + 1];

                    points[0] = new PointFloat(x, y);
                    points[1] = new PointFloat(x + sampleSizeX, y);

                    var tempLineStyle2 = new LineStyle(null);

                    tempLineStyle2.m_color = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                    tempLineStyle2.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                    tempLineStyle2.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                    tempLineStyle2.m_enumPattern = tempLineStyle.m_enumPattern;
                    tempLineStyle2.m_fWidth = tempLineStyle.m_fWidth;
                    tempLineStyle2.m_iPatternScale = tempLineStyle.m_iPatternScale;
                    pointIntensities.Add(m_rd.Polyline2D3D(points, true, tempLineStyle2, true, false));
                }
            }

            return pointIntensities;
        }

		/// <summary>
		/// Transposed counterpart of the TL x-coloured builder. It draws full-width horizontal
		/// lines at each y step plus per-cell vertical segments, each coloured by its y position
		/// across the TL stops. y rises from yOrigo with no one-unit shift. With TL.Length 5 and
		/// height 80, each pair of neighbouring stops spans 20 units.
		/// </summary>
		private List<PointIntensities> ConvertPointsToPointIntensities(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, SurfaceWireframeType wireframeMode, LineStyle tempLineStyle)
        {
            var pointIntensities = new List<PointIntensities>();

            //Get the start and end colors for the gradient
            Color paletteStart = Color.Red;
            Color paletteEnd = Color.Violet;

            PointFloat[] points = new PointFloat[2];

            int colorHits = TL.Length;
            var colorInterval = height / (colorHits - 1);
            float colorStart = yOrigo;
            int cIndex = 0;

            // colorStart advances one interval as y passes each stop, so the line at y = yOrigo is
            // at 0 percent between TL[0] and TL[1].
            for (float y = yOrigo; y < yOrigo + height; y += sampleSizeY)
            {
                if (colorStart + colorInterval < y)
                {
                    colorStart += colorInterval;
                    cIndex++;
                }

                var color = ((y - colorStart) / colorInterval) * 100f;

                paletteStart = TL[cIndex];
                paletteEnd = TL[cIndex + 1];

                points[0] = new PointFloat(xOrigo, y);
                points[1] = new PointFloat((xOrigo + width), y);

                var tempLineStyle2 = new LineStyle(null);
                tempLineStyle2.m_color = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                tempLineStyle2.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                tempLineStyle2.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                tempLineStyle2.m_enumPattern = tempLineStyle.m_enumPattern;
                tempLineStyle2.m_fWidth = tempLineStyle.m_fWidth;
                tempLineStyle2.m_iPatternScale = tempLineStyle.m_iPatternScale;
                pointIntensities.Add(m_rd.Polyline2D3D(points, true, tempLineStyle2, true, false));
            }

            // Columns stop before xOrigo + width, so no vertical run lies exactly on the right
            // edge, while the horizontal lines above already span the full width.
            for (float x = xOrigo; x < (xOrigo + width); x += sampleSizeX)
            {
                colorStart = yOrigo;
                cIndex = 0;

                for (float y = yOrigo; y < yOrigo + height; y += sampleSizeY)
                {
                    // Uses the same edge clamp as the x direction: the last segment of each column
                    // is moved so it ends at yOrigo + height, possibly overlapping the segment
                    // before it.
                    if (yOrigo + height < y + sampleSizeY)
                        y = yOrigo + height - sampleSizeY;

                    if (colorStart + colorInterval < y)
                    {
                        colorStart += colorInterval;
                        cIndex++;
                    }

                    var color = ((y - colorStart) / colorInterval) * 100f;
                    paletteStart = TL[cIndex];
                    paletteEnd = TL[cIndex + 1];

                    points[0] = new PointFloat(x, y);
                    points[1] = new PointFloat(x, y + sampleSizeY);

                    var tempLineStyle2 = new LineStyle(null);

                    tempLineStyle2.m_color = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                    tempLineStyle2.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                    tempLineStyle2.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                    tempLineStyle2.m_enumPattern = tempLineStyle.m_enumPattern;
                    tempLineStyle2.m_fWidth = tempLineStyle.m_fWidth;
                    tempLineStyle2.m_iPatternScale = tempLineStyle.m_iPatternScale;
                    pointIntensities.Add(m_rd.Polyline2D3D(points, true, tempLineStyle2, true, false));
                }
            }

            return pointIntensities;
        }
		#endregion

		#region discrete colors

		/// <summary>
        /// Convert surface dots to a colored point list
		/// </summary>
        private List<PointIntensities> Extract3DDotsFromPoints(bool alongX, float xOrigo, float yOrigo, float sampleSizeX, float sampleSizeY, float width, float height, SurfaceWireframeType wireframeMode, Color dotColor, List<PaletteStep> palette, int index, bool paletteGradient, bool reverse)
        {
            // Places one dot at the centre of each sampleSizeX by sampleSizeY cell and returns all
            // dots as a single Points2D3D entry built from parallel point and colour arrays. With
            // alongX, columns form the outer loop and colours change per column; otherwise rows
            // do. reverse flips the direction of the walk. paletteGradient blends each outer step
            // between the two palette colours.
            var pointIntensities = new List<PointIntensities>();

            // palette[index] falls back to Red past the palette end, and the second colour is
            // palette[index - 1] only from index 1 upward, so at index 0 both ends of the blend
            // are the same colour.
            Color paletteStart = index < palette.Count ? palette[index].m_color : Color.Red;
            Color paletteEnd = 1 <= index ? palette[index - 1].m_color : paletteStart;

            // Cell counts are truncated to whole numbers but kept as floats, and pointCount, their
            // product, bounds how many dots the loops write. Example: width 10 with sampleSizeX 3
            // gives (int)4.33 = 4, and height 6 with sampleSizeY 2 gives 4, so 16 slots, of which
            // the non-reverse alongX walk fills 4 × 3 = 12.
            float countX = (int)(width / sampleSizeX + 1f);
            float countY = (int)(height / sampleSizeY + 1f);
            // Math.Max(1f, ...) keeps each factor at least 1, so a zero or negative count still
            // gives a non-empty array.
            int pointCount = (int)(Math.Max(1f, countX) * Math.Max(1f, countY));

            // A gradient is kept only in DotsPaletted mode; a true flag in any other mode is
            // dropped here.
            if (wireframeMode != SurfaceWireframeType.DotsPaletted)
                paletteGradient = false;

            var points = new PointFloat[pointCount];
            var colors = new Color[pointCount];

            // Without a gradient every dot shares one colour: the line colour in Dots mode,
            // otherwise palette[index] or its Red fallback.
            Color dotColorNow = paletteStart;
            if (wireframeMode == SurfaceWireframeType.Dots)
                dotColorNow = dotColor;

            double pSegment = 0;
            int pointIndex = 0;

            if (alongX)
            {
                // The reverse column walk starts at x = width and includes x = 0, giving exactly
                // countX columns, the last centre lying half a cell beyond xOrigo + width. Its
                // rows run while y < height, with no half-cell trim.
                if (reverse)
                {
                    for (float x = width; 0f <= x; x -= sampleSizeX)
                    {
                        if (paletteGradient)
                        {
                            // Column k gets 100 × k / countX percent; with countX 4 the columns
                            // take 0, 25, 50 and 75, so the percentage stays below 100.
                            double color = ((100.0 * pSegment) / countX);
                            dotColorNow = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                            pSegment += 1;
                        }

                        for (float y = 0f; y < height; y += sampleSizeY)
                        {
                            colors[pointIndex] = dotColorNow;
                            points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y + sampleSizeY / 2f);
                        }
                    }
                }
                else
                {
                    for (float x = 0f; x < width; x += sampleSizeX)
                    {
                        if (paletteGradient)
                        {
                            double color = ((100.0 * pSegment) / countX);
                            dotColorNow = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                            pSegment += 1;
                        }

                        // The condition is the same as centre < height, so only rows whose centre
                        // lies strictly inside the height are kept. Example: height 6 and
                        // sampleSizeY 2 keep y = 0, 2 and 4, with centres at yOrigo + 1, 3 and 5.
                        for (float y = 0f; y < height - sampleSizeY / 2f; y += sampleSizeY)
                        {
                            colors[pointIndex] = dotColorNow;
                            points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y + sampleSizeY / 2f);
                        }
                    }
                }
            }
            else if (reverse)
            {
                // The reverse row walk goes up from y = 0 and puts each centre half a cell below
                // y, so the first row sits at yOrigo - sampleSizeY / 2.
                for (float y = 0f; y < height; y += sampleSizeY)
                {
                    if (paletteGradient)
                    {
                        double color = ((100.0 * pSegment) / countY);
                        dotColorNow = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                        pSegment += 1;
                    }

                    for (float x = 0f; x < width; x += sampleSizeX)
                    {
                        colors[pointIndex] = dotColorNow;
                        points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y - sampleSizeY / 2f);
                    }
                }
            }
            else
            {
                // Rows are walked down from height while the centre y - sampleSizeY / 2 stays
                // above 0. This gives the same centres as the alongX walk, in top-down order:
                // height 6 and sampleSizeY 2 give centres at yOrigo + 5, 3 and 1.
                for (float y = height; 0f < y - sampleSizeY / 2f; y -= sampleSizeY)
                {
                    if (paletteGradient)
                    {
                        double color = ((100.0 * pSegment) / countY);
                        dotColorNow = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                        pSegment += 1;
                    }

                    for (float x = 0f; x < width; x += sampleSizeX)
                    {
                        colors[pointIndex] = dotColorNow;
                        points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y - sampleSizeY / 2f);
                    }
                }
            }

            // All dots go into one Points2D3D call, so the returned list holds exactly one entry.
            pointIntensities.Add(m_rd.Points2D3D(points, colors));

            return pointIntensities;
        }

		/// <summary>
        /// Convert surface dots to a rainbow colored point list
		/// </summary>
        private List<PointIntensities> ExtractColoredFromPoints(bool alongX, float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY)
        {
            // Multi-colour variant of the dot extractor with the same cell-centre placement and
            // point budget. Each dot is coloured by its own position across the TL stops, rather
            // than sharing one colour per column or row. With alongX the colours run along y and
            // restart for every column. Otherwise they run along x and restart for every row.
            var pointIntensities = new List<PointIntensities>();

            Color paletteStart = Color.Red;
            Color paletteEnd = Color.Violet;

            float countX = (int)(width / sampleSizeX + 1f);
            float countY = (int)(height / sampleSizeY + 1f);
            int pointCount = (int)(Math.Max(1f, countX) * Math.Max(1f, countY));

            var points = new PointFloat[pointCount];
            var colors = new Color[pointCount];
            int pointIndex = 0;

            int colorHits = TL.Length;

            if (alongX)
            {
                // Stops are spread over the height because this branch colours along y. Example:
                // TL.Length 3, height 40 and sampleSizeY 10 give colorInterval 20. The dot at y =
                // 20 is at 100 percent between TL[0] and TL[1]. The dot at y = 30 has passed 20,
                // so it is 50 percent between TL[1] and TL[2].
                float colorInterval = height / (colorHits - 1);

                for (float x = 0f; x < width; x += sampleSizeX)
                {
                    float colorStart = 0f;
                    int cIndex = 0;

                    // Positions here are offsets from 0, so colorStart begins at 0 rather than at
                    // an origin, and xOrigo and yOrigo are added only when the point is stored.
                    for (float y = 0f; y < height - sampleSizeY / 2f; y += sampleSizeY)
                    {
                        if (colorStart + colorInterval < y)
                        {
                            colorStart += colorInterval;
                            cIndex++;
                        }

                        double color = (y - colorStart) / colorInterval * 100f;
                        paletteStart = TL[cIndex];
                        paletteEnd = TL[cIndex + 1];

                        colors[pointIndex] = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                        points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y + sampleSizeY / 2f);
                    }
                }
            }
            else
            {
                // Stops span the width in this branch. Rows come from height downward with centres
                // at yOrigo + y - sampleSizeY / 2, matching the alongX centres.
                float colorInterval = width / (colorHits - 1);

                for (float y = height; 0f < y - sampleSizeY / 2f; y -= sampleSizeY)
                {
                    float colorStart = 0f;
                    int cIndex = 0;

                    for (float x = 0f; x < width; x += sampleSizeX)
                    {
                        if (colorStart + colorInterval < x)
                        {
                            colorStart += colorInterval;
                            cIndex++;
                        }

                        double color = (x - colorStart) / colorInterval * 100f;
                        paletteStart = TL[cIndex];
                        paletteEnd = TL[cIndex + 1];

                        colors[pointIndex] = ChartTools.CalcGradient(paletteStart, paletteEnd, color);
                        points[pointIndex++] = new PointFloat(xOrigo + x + sampleSizeX / 2f, yOrigo + y - sampleSizeY / 2f);
                    }
                }
            }

            pointIntensities.Add(m_rd.Points2D3D(points, colors));

            return pointIntensities;
        }

		/// <summary>
        /// Convert surface mesh wireframes or dots to IntensityGridPoint instances
		/// </summary>
        private List<PointIntensities> ConvertPointsToPointIntensities(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, SurfaceWireframeType wireframeMode, List<PaletteStep> palette, int index, LineStyle tempLineStyle, bool flipY, bool transposeXAndYAxes)
        {
            // Builds a grid of vertical lines at each x step and horizontal rows at each y step,
            // both running down from yOrigo - 1 towards yOrigo - height. With flipY, each vertical
            // line is cut into sampleSizeY segments and each row gets its own colour, blended
            // between palette[index - 1] and palette[index] by a percentage that grows with
            // distance from the top. Without flipY, every line uses the style colour.
            var pointIntensities = new List<PointIntensities>();

            Color paletteStart = Color.Red;
            if (palette.Count > index)
                paletteStart = palette[index].m_color;

            Color paletteEnd = paletteStart;
            if (index >= 1)
                paletteEnd = palette[index - 1].m_color;

            // pCount is the number of cells down the height and serves as the percentage divisor;
            // height 10 and sampleSizeY 4 give 2.5.
            double pSegment = 0;
            double pCount = height / sampleSizeY;

            // Plain Wireframe turns the gradient off, so every line takes the style colour.
            if (wireframeMode == SurfaceWireframeType.Wireframe)
            {
                flipY = false;
                paletteStart = tempLineStyle.m_color;
            }
            else if (wireframeMode == SurfaceWireframeType.WireframePaletted )
            {
                // Writes into the style passed in, which the dispatchers supply as their own copy.
                // Non-gradient lines below then use palette[index] or Red.
                tempLineStyle.m_color = paletteStart;

                // The two blend colours are swapped so the gradient runs the other way. The style
                // colour was set before the swap, so lines drawn without a gradient keep
                // palette[index] even when transposed.
                if (transposeXAndYAxes)
                {
                    Color color = System.Drawing.Color.FromArgb(paletteStart.ToArgb());
                    paletteStart = paletteEnd;
                    paletteEnd = color;
                }
            }

            var updatedPoints = new PointFloat[2];

			// Shift of one unit, as in the TL x-coloured builder; both loops below start from this
			// shifted yOrigo.
			yOrigo -= 1;

            // sampleSizeY may be clamped inside the column loop, so the original step is saved for
            // the horizontal rows.
            float tempSampleSizeY = sampleSizeY;

            for (float x = xOrigo; x < xOrigo + width; x += sampleSizeX)
            {
                if (flipY)
                {
                    pSegment = 0;
                    // A height smaller than one cell becomes a single segment spanning the full
                    // height. The clamp stays in effect for later columns until it is restored
                    // after the loop.
                    if (height < sampleSizeY)
                        sampleSizeY = height;

                    // breaken stays true until the final segment has been placed; the loop
                    // condition then ends the walk even though y is still above the bottom.
                    bool breaken = true;
                    for (float y = yOrigo; ((yOrigo - height) < y) && breaken != false; y -= sampleSizeY)
                    {
                        // When a full step would pass the bottom, y is pulled up so the last
                        // segment ends exactly at yOrigo - height. Example: height 10 and
                        // sampleSizeY 4 give segments 0–4, 4–8 and then 6–10 below yOrigo,
                        // coloured at 0, 40 and 80 percent with pCount 2.5.
                        if (y - sampleSizeY < yOrigo - height)
                        {
                            y = (yOrigo - height) + sampleSizeY;
                            breaken = false;
                        }

                        double color = ((100.0 * pSegment) / pCount);
                        updatedPoints[0] = new PointFloat(x, y);
                        updatedPoints[1] = new PointFloat(x, y - sampleSizeY);

                        var lineStyle = new LineStyle(null);

                        lineStyle.m_color = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                        lineStyle.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                        lineStyle.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                        lineStyle.m_enumPattern = tempLineStyle.m_enumPattern;
                        lineStyle.m_fWidth = tempLineStyle.m_fWidth;
                        lineStyle.m_iPatternScale = tempLineStyle.m_iPatternScale;
                        pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, lineStyle, true, false));
                        pSegment += 1;                                           
                    }
                }
                else
                {
                    // Without flipY a column is one line from yOrigo to yOrigo - height in the
                    // style colour.
                    updatedPoints[0] = new PointFloat(x, yOrigo);
                    updatedPoints[1] = new PointFloat(x, yOrigo - height);

                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, tempLineStyle, true, false));
                }
            }            

            pSegment = 0;
            // Restores the step and restarts the percentage, so rows use the original spacing
            // whatever clamp the column loop applied.
            sampleSizeY = tempSampleSizeY;

            // Rows run from the shifted yOrigo down and stop before yOrigo - height, so no row
            // lies exactly on the bottom. With flipY and pCount 2.5, successive rows get 0, 40 and
            // 80 percent.
            for (float y = yOrigo; ((yOrigo - height) < y); y -= sampleSizeY)
            {
                LineStyle lineStyle = new LineStyle(null);
                lineStyle.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                lineStyle.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                lineStyle.m_enumPattern = tempLineStyle.m_enumPattern;
                lineStyle.m_fWidth = tempLineStyle.m_fWidth;
                lineStyle.m_iPatternScale = tempLineStyle.m_iPatternScale;

                updatedPoints[0] = new PointFloat(xOrigo, y);
                updatedPoints[1] = new PointFloat((xOrigo + width), y );

                if (flipY)
                {
                    double color = ((100.0 * pSegment) / pCount);
                    lineStyle.m_color = ChartTools.CalcGradient(paletteEnd, paletteStart, color);

                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, lineStyle, true, false));
                    pSegment += 1;
                }
                else
                {
                    lineStyle.m_color = tempLineStyle.m_color;
                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, lineStyle, true, false));
                }
            }

			return pointIntensities;
		}

		/// <summary>
		/// Builds a surface grid growing upward from yOrigo, with no one-unit shift: horizontal
		/// rows at each y step up to yOrigo + height and vertical lines at each x step. With flipY,
		/// each row is cut into sampleSizeX segments and each vertical line gets its own colour.
		/// Both are blended between palette[index - 1] and palette[index] by x position. Without
		/// flipY, all lines use the style colour.
		/// </summary>
		private List<PointIntensities> ConvertPointsToPointIntensities(float xOrigo, float yOrigo, float width, float height, float sampleSizeX, float sampleSizeY, SurfaceWireframeType wireframeMode, List<PaletteStep> palette, int index, LineStyle tempLineStyle, bool flipY)
		{
            var pointIntensities = new List<PointIntensities>();

            // Same palette pair as the transposable builder: palette[index] or Red, paired with
            // palette[index - 1] from index 1 upward.
            Color paletteStart = palette.Count > index ? palette[index].m_color : Color.Red;
            Color paletteEnd = 1 <= index ? palette[index - 1].m_color : paletteStart;

			// Plain Wireframe disables flipY so every line takes the style colour. The paletted
			// mode writes palette[index] or Red into the passed-in style for its non-gradient
			// lines.
			if (wireframeMode == SurfaceWireframeType.Wireframe)
			{
				flipY = false;
				paletteStart = tempLineStyle.m_color;
			}
			else if (wireframeMode == SurfaceWireframeType.WireframePaletted )
			{
				tempLineStyle.m_color = paletteStart;
			}

            var updatedPoints = new PointFloat[2];
            double pSegment = 0;
            // pCount counts cells across the width; width 11 and sampleSizeX 4 give 2.75.
            double pCount = width / sampleSizeX;

            for (float y = yOrigo; y < yOrigo + height; y += sampleSizeY)
            {
                if (flipY)
                {
                    pSegment = 0;

                    // Segments stop one unit short of the right edge: the walk ends before xOrigo
                    // + width - 1, and the last segment is clamped to end there. Example: xOrigo
                    // 0, width 11 and sampleSizeX 4 give 0–4, 4–8 and 6–10, at 0, about 36.4 and
                    // about 72.7 percent.
                    for (float x = xOrigo; x < xOrigo + width - 1; x += sampleSizeX)
                    {
                        if (xOrigo + width - 1 < x + sampleSizeX)
                            x = xOrigo + width - sampleSizeX - 1;

                        double color = ((100.0 * pSegment) / pCount);
                        updatedPoints[0] = new PointFloat(x, y);
                        updatedPoints[1] = new PointFloat(x + sampleSizeX, y);
                        var tempLineStyle2 = new LineStyle(null);
                        tempLineStyle2.m_color = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                        tempLineStyle2.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
                        tempLineStyle2.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                        tempLineStyle2.m_enumPattern = tempLineStyle.m_enumPattern;
                        tempLineStyle2.m_fWidth = tempLineStyle.m_fWidth;
                        tempLineStyle2.m_iPatternScale = tempLineStyle.m_iPatternScale;
                        pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, tempLineStyle2, true, false));
                        pSegment += 1;
                    }
                }
                else
                {
                    updatedPoints[0] = new PointFloat(xOrigo, y);
                    updatedPoints[1] = new PointFloat(xOrigo + width, y);
                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, tempLineStyle, true, false));
                }
            }

            pSegment = 0;
            pCount =  width/ sampleSizeX;

            // Each column spans yOrigo to yOrigo + height. With flipY its percentage is 100 ×
            // column index / pCount, so columns at x = 0, 4 and 8 with pCount 2.75 get 0, about
            // 36.4 and about 72.7.
            for (float x = xOrigo; x < xOrigo + width; x += sampleSizeX)
            {
                updatedPoints[0] = new PointFloat(x, yOrigo);
                updatedPoints[1] = new PointFloat(x, yOrigo + height);

                if (flipY)
                {
                    LineStyle lineStyle = new LineStyle(null);
                    lineStyle.m_enumAntiAliasing = tempLineStyle.m_enumAntiAliasing;
					lineStyle.m_enumJointMitering = tempLineStyle.m_enumJointMitering;
                    lineStyle.m_enumPattern = tempLineStyle.m_enumPattern;
                    lineStyle.m_fWidth = tempLineStyle.m_fWidth;
                    lineStyle.m_iPatternScale = tempLineStyle.m_iPatternScale;

                    double color = ((100.0 * pSegment) / pCount);
                    lineStyle.m_color = ChartTools.CalcGradient(paletteEnd, paletteStart, color);
                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, lineStyle, true, false));
                    pSegment += 1;
                }
                else
                {
                    pointIntensities.Add(m_rd.Polyline2D3D(updatedPoints, true, tempLineStyle, true, false));
                }
            }

            return pointIntensities;
		}
		#endregion

        #endregion

        /// <summary>
        /// Picks a contour line colour from the runtime type of series. The type tests run in order
        /// and the first match wins, and an unmatched type or a null series gives White. Where a
        /// paletted contour type replaces the series colour with palette[index], index must be a
        /// valid palette position.
        /// </summary>
        private static Color GetContourLineColor(object series, List<PaletteStep> palette, int index)
        {
            Color contourColor = Color.White;

            if (series is Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D)
            {
				Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D intSeries = series as Arction.LightningChartUltimate.Series3D.SurfaceMeshSeries3D;

                contourColor = intSeries.m_colorContourLine;
                if (intSeries.m_contourLineType == ContourLineType.FastPalettedZones ||
                    intSeries.m_contourLineType == ContourLineType.PalettedLine)
                    contourColor = palette[index].m_color;
            }
            else if (series is Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D)
            {
				Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D intSeries = series as Arction.LightningChartUltimate.Series3D.SurfaceGridSeries3D;

				contourColor = intSeries.m_colorContourLine;
                if (intSeries.m_contourLineType == ContourLineType.FastPalettedZones ||
                    intSeries.m_contourLineType == ContourLineType.PalettedLine)
                    contourColor = palette[index].m_color;
            }
            else if (series is Arction.LightningChartUltimate.Series3D.WaterfallSeries3D)
            {
				Arction.LightningChartUltimate.Series3D.WaterfallSeries3D intSeries = series as Arction.LightningChartUltimate.Series3D.WaterfallSeries3D;

                contourColor = intSeries.m_colorContourLine;
                // For waterfall series only FastPalettedZones takes the palette colour; the other
                // types keep m_colorContourLine.
                if (intSeries.m_contourLineStyle == WaterfallContourLineType.FastPalettedZones)
                    contourColor = palette[index].m_color;
            }
            else if (series is Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase )
            {
				// Reached only by surface series that matched none of the tests above; in this
				// branch the colour is m_colorContourLine whatever the contour type.
				Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase intSeries = series as Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase ;
				contourColor = intSeries.m_colorContourLine;
            }
			else if ( series is Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase )
			{
				Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase intSeries = series as Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
				// Intensity series take their colour from the contour line style rather than from
				// a separate colour field.
				contourColor = intSeries.m_contourLineStyle.m_color;
				if (intSeries.m_contourLineType == ContourLineType.FastPalettedZones  ||
					intSeries.m_contourLineType == ContourLineType.PalettedLine )
				{
					contourColor = palette[index].m_color;
				}
			}
			return contourColor;
        }

        /// <summary>
        /// Returns the title colour of a recognised series type, tested in order so the first match
        /// wins. Any other object, including null, falls back to the supplied color. XY series go
        /// through their GetTitleColor method, while the other types read the title's colour field
        /// directly.
        /// </summary>
        private Color GetTitleColor(object series, Color color)
        {
            if (series is Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY)
                return (series as Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY).GetTitleColor();
            else if (series is Arction.LightningChartUltimate.Series3D.BarSeries3D)
                return (series as Arction.LightningChartUltimate.Series3D.BarSeries3D).m_title.m_color;
            else if (series is Arction.LightningChartUltimate.Series3D.PointLineSeries3D)
                return (series as Arction.LightningChartUltimate.Series3D.PointLineSeries3D).m_title.m_color;
            else if (series is Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase)
                return (series as Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase).m_title.m_color;
            else if (series is Arction.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                return (series as Arction.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
            else
                return color;
        }
    }
}
