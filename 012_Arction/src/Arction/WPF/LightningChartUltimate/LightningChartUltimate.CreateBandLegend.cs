/*
 * Draws one legend entry for an XY series: a type-specific icon, the label text and an optional
 * visibility checkbox. The series type is tested in a fixed order, and only the first match draws.
 * Most branches temporarily overwrite style fields on the series itself, such as joint mitering,
 * line width and point size, so the icon fits the given rectangle. They pass those styles to HY
 * calls and then put the saved values back. Branches that fill rectangles also swap m_viewXY.DFB
 * for the icon rectangle and restore it afterwards. The text cell is appended to cellList on every
 * call, whether or not an icon was drawn.
 */
using System.Collections.Generic;
using A;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
	public partial class LightningChartUltimate : IChartNode
	{
		/// <summary>
		/// The icon rectangle spans iIconX to iIconX + iIconW horizontally and is centred
		/// vertically on iIconY, with height iIconH. The cell rectangle starts at (iCellX, iCellY)
		/// and its height is iCellHeight. Every style field changed below is a field of the
		/// caller's series object, so each branch saves the original value first and writes it
		/// back.
		/// </summary>
		void CreateBandLegend(LegendBoxBase legendBox, SeriesBaseXY series, string strText,
			System.Drawing.Color colorText, System.Drawing.Font font,
			int iCellX, int iCellY, int iCellHeight,
			int iIconX, int iIconY, int iIconW, int iIconH,
			int iTextX, int iTextY,
			bool bCheckBoxVisible, ref List<HH> cellList)
		{
			// When icons are off, the whole type dispatch is skipped, but the text and checkbox
			// below are still produced. A series that matches none of the branches gets no icon.
			if (legendBox.m_bShowIcons)
			{
				// AreaSeries and HighLowSeries are excluded here, so a HighLowSeries can reach the
				// later branches instead of being drawn as a plain line.
				if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
				{
					PointLineSeriesBase lineSeries;
					lineSeries = series as PointLineSeriesBase;
					if (lineSeries.m_bLineVisible)
					{
						// Line.
						LineJointMitering prevMitering;
						// Mitering is forced to Mitered only while HY.IB receives the style. It is
						// restored before HY.V is called, leaving the series style unchanged.
						prevMitering = lineSeries.m_lineStyle.m_enumJointMitering;
						lineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
						// The icon line is a single horizontal segment across the full icon width
						// at height iIconY.
						var lineDrawServer = HY.IB(new PointFloat[] { new PointFloat(iIconX, iIconY), new PointFloat(iIconX + iIconW, iIconY) }, false, lineSeries.m_lineStyle, true);

						lineSeries.m_lineStyle.m_enumJointMitering = prevMitering;
						HY.V(lineDrawServer);
					}
					if (lineSeries.m_bPointsVisible)
					{
						// Points.
						float fPrevWidth, fPrevHeight, fPrevBorderWidth, fRatio;
						int iX, iY;

						fPrevWidth = lineSeries.m_pointStyle.m_fWidth;
						fPrevHeight = lineSeries.m_pointStyle.m_fHeight;
						fPrevBorderWidth = lineSeries.m_pointStyle.m_fBorderWidth;
						// The width-to-height ratio is kept while the point is rescaled to half
						// the icon size. Example: a 10×20 point has ratio 0.5. With iIconW 20 and
						// iIconH 16 it becomes 5×8. A 20×10 point has ratio 2 and becomes 10×4.
						fRatio = fPrevWidth / fPrevHeight;
						if (fRatio < 1)
						{
							lineSeries.m_pointStyle.m_fWidth = 0.5f * iIconW * fRatio;
							lineSeries.m_pointStyle.m_fHeight = 0.5f * iIconH;
						}
						else
						{
							lineSeries.m_pointStyle.m_fWidth = 0.5f * iIconW;
							lineSeries.m_pointStyle.m_fHeight = 0.5f * iIconH / fRatio;
						}
						// Any positive border width is set to exactly 2, so thin borders are
						// widened as well as thick ones narrowed. A border of zero or less is left
						// as it is.
						if (0 < lineSeries.m_pointStyle.m_fBorderWidth)
						{
							lineSeries.m_pointStyle.m_fBorderWidth = 2;
						}

						iX = iIconX;
						iY = iIconY;
						// Flag shapes are shifted by a quarter of the vector (0, iIconH) rotated
						// by the point angle. At angle 0 with iIconH 16, the vector stays (0, 16),
						// the quarter is (0, 4), iX is unchanged and iY grows by 4. The casts to
						// int truncate fractional offsets.
						if (lineSeries.m_pointStyle.m_enumShape == Shape.Flag || lineSeries.m_pointStyle.m_enumShape == Shape.FlagLightning)
						{
							float fRad;
							SharpDX.Vector2 vec;
							SharpDX.Vector4 vecResult;

							fRad = (float)MathRoutines.DegreesAsRadians(lineSeries.m_pointStyle.m_fAngle);
							vec = new SharpDX.Vector2(0, iIconH);
							vecResult = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fRad));
							vec.X = vecResult.X / 4;
							vec.Y = vecResult.Y / 4;
							iX -= (int)vec.X;
							iY += (int)vec.Y;
						}
						// The point is centred horizontally in the icon, using integer division of
						// iIconW.
						var distr = HY.QB(new PointFloat[]{new PointFloat(iX + iIconW / 2, iY)}, lineSeries.m_pointStyle);

						// All three saved size values are restored before HY.V, so the series
						// keeps its own point style for normal plotting.
						lineSeries.m_pointStyle.m_fWidth = fPrevWidth;
						lineSeries.m_pointStyle.m_fHeight = fPrevHeight;
						lineSeries.m_pointStyle.m_fBorderWidth = fPrevBorderWidth;

						lineSeries.UF = null;

						HY.V(distr);
					}
				}
				else if (series is LineCollection)
				{
					// Line.
					var lineSeries = series as LineCollection;
					LineJointMitering prevMitering;
					prevMitering = lineSeries.m_lineStyle.m_enumJointMitering;
					lineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
					// Unlike the PointLineSeriesBase branch, this passes false as the last
					// argument, and HY.V runs before the mitering is restored.
					var lineDrawServer = HY.IB(new PointFloat[] { new PointFloat(iIconX, iIconY), new PointFloat(iIconX + iIconW, iIconY) }, false, lineSeries.m_lineStyle, false);

					HY.V(lineDrawServer);
					lineSeries.m_lineStyle.m_enumJointMitering = prevMitering;
				}
				else if (series is ConstantLine)
				{
					// Horizontal constant line.
					var lineSeries = series as ConstantLine;
					LineJointMitering prevMitering;
					prevMitering = lineSeries.m_lineStyle.m_enumJointMitering;
					lineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
					// Both mitering and width are replaced for a constant line, and both are
					// restored after HY.IB.
					var prevWidth = lineSeries.m_lineStyle.m_fWidth;

					// The width is integer division of the icon height: iIconH 14 gives 3.
					lineSeries.m_lineStyle.m_fWidth = iIconH / 4;

					var lineDrawServer = HY.IB(new PointFloat[] { new PointFloat(iIconX, iIconY), new PointFloat(iIconX + iIconW, iIconY) }, false, lineSeries.m_lineStyle, false);

					lineSeries.m_lineStyle.m_enumJointMitering = prevMitering;
					lineSeries.m_lineStyle.m_fWidth = prevWidth;

					HY.V(lineDrawServer);
				}
				else if (series is BarSeries)
				{
					BarSeries barSeries;

					barSeries = series as BarSeries;
					// The legend fill is built from m_fill only while it is null, so it is created
					// on the first draw and reused afterwards. A bitmap fill is switched to
					// Stretch so the image covers the icon.
					if (barSeries.m_fillLegendIcon == null)
					{
						barSeries.m_fillLegendIcon = Fill.CCD(barSeries.m_fill, true);
						if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
						{
							barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					// The current DFB is copied, replaced by the icon rectangle for the fill call,
					// and reassigned at the end of the branch.
					var limits = new System.Drawing.Rectangle(m_viewXY.DFB.Location.X, m_viewXY.DFB.Location.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);
					m_viewXY.DFB = new System.Drawing.Rectangle(iIconX, iIconY - iIconH / 2, iIconW, iIconH);
					{
						// Rectangle Filling.
						HSC(new System.Drawing.Rectangle(iIconX + 3, iCellY, iIconW - 6, iCellHeight), barSeries.m_fillLegendIcon, true);
					}
					// The black 2-pixel baseline follows the bar orientation. For vertical bars it
					// is a strip along the bottom of the cell. Otherwise it is a vertical strip
					// near the left edge, iIconW tall and centred on the cell. With iIconW 20 and
					// iCellHeight 16, its top is iCellY - 2.
					if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
					{
						// Baseline.
						HY.OB(new System.Drawing.RectangleF(iIconX, iCellY + iCellHeight - 2, iIconW, 2), System.Drawing.Color.Black);
					}
					else
					{
						// Baseline.
						HY.OB(new System.Drawing.RectangleF(iIconX + 1, iCellY - (iIconW - iCellHeight) / 2, 2, iIconW), System.Drawing.Color.Black);
					}
					m_viewXY.DFB = limits;
				}
				else if (series is Band)
				{
					Band band;

					band = series as Band;
					// Same caching as for bars: the band's legend fill is created from m_fill
					// once, and bitmaps are stretched. Bands get no baseline.
					if (band.m_fillLegendIcon == null)
					{
						band.m_fillLegendIcon = Fill.CCD(band.m_fill, true);
						if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
						{
							band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					var limits = new System.Drawing.Rectangle(m_viewXY.DFB.Location.X, m_viewXY.DFB.Location.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);
					m_viewXY.DFB = new System.Drawing.Rectangle(iIconX, iIconY - iIconH / 2, iIconW, iIconH);
					{
						// Rectangle Filling.
						HSC(new System.Drawing.Rectangle(iIconX + 3, iCellY, iIconW - 6, iCellHeight), band.m_fillLegendIcon, true);
					}
					m_viewXY.DFB = limits;
				}
				else if (series is StockSeries)
				{
					StockSeries stockSeries;

					stockSeries = series as StockSeries;
					// Separate cached fills are built for rising (m_fillUp into XJ) and falling
					// (m_fillDown into YJ) bodies, each only when null.
					if (stockSeries.XJ == null)
					{
						stockSeries.XJ = Fill.CCD(stockSeries.m_fillUp, true);
						if (stockSeries.XJ.m_enumStyle == RectFillStyle.Bitmap)
						{
							stockSeries.XJ.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					if (stockSeries.YJ == null)
					{
						stockSeries.YJ = Fill.CCD(stockSeries.m_fillDown, true);
						if (stockSeries.YJ.m_enumStyle == RectFillStyle.Bitmap)
						{
							stockSeries.YJ.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					var limits = new System.Drawing.Rectangle(m_viewXY.DFB.Location.X, m_viewXY.DFB.Location.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);
					m_viewXY.DFB = new System.Drawing.Rectangle(iIconX, iIconY - iIconH / 2, iIconW, iIconH);
					{
						int x1, w;

						x1 = iIconX;
						// Example: iIconW 20 gives w = 9. The up body starts at iIconX and the
						// down body at iIconX + 10, leaving a one-pixel gap.
						w = (iIconW - 2) / 2; // Take -2 because we want to have gap between bodies.

						// In Bar style, each half of the icon gets a stick of m_iStickWidth
						// centred at a quarter of the icon width, plus a filled body three
						// quarters of the icon height tall. The left half is up and the right half
						// is down.
						if (stockSeries.m_style == StockStyle.Bar)
						{
							// Up stick.
							HY.OB(new System.Drawing.RectangleF(iIconX + iIconW / 4 - stockSeries.m_iStickWidth / 2 - 1, iCellY - 2, stockSeries.m_iStickWidth, iIconH - 1), stockSeries.m_colorStickUp);
							// Up body.
							HSC(new System.Drawing.Rectangle(x1, iIconY - iIconH / 3 - 1, w, 3 * iIconH / 4), stockSeries.XJ, true);

							// Down stick.
							HY.OB(new System.Drawing.RectangleF(iIconX + iIconW - iIconW / 4 - stockSeries.m_iStickWidth / 2 - 1, iCellY - 2, stockSeries.m_iStickWidth, iIconH - 1), stockSeries.m_colorStickDown);
							// Down body.
							HSC(new System.Drawing.Rectangle(x1 + iIconW / 2, iIconY - iIconH / 3 - 1, w, 3 * iIconH / 4), stockSeries.YJ, true);
						}
						else
						{
							LineStyle lineStyle;
							int x;

							// For other styles, a temporary 2-pixel LineStyle is created, so the
							// series styles are not touched. Its colour is switched to the down
							// colour before the second polyline.
							lineStyle = new LineStyle(null);
							lineStyle.m_color = stockSeries.m_colorStickUp;
							lineStyle.m_fWidth = 2;

							// Up stick.
							x = iIconX + iIconW / 4 - 2;
							HY.OB(new System.Drawing.RectangleF(x, iCellY - 2, 2, iIconH - 1), stockSeries.m_colorStickUp);
							// Each stick gets a four-point polyline of ticks beside it, offset by
							// fixed pixel amounts from the cell top. The up and down polylines use
							// mirrored vertical positions.
							HY.V(HY.IB(new PointFloat[] { new PointFloat(x - 3, iCellY + iIconH - 6), new PointFloat(x, iCellY + iIconH - 6), new PointFloat(x + 1, iCellY + 9), new PointFloat(x + 5, iCellY + 9) }, true, lineStyle, false));

							// Down stick.
							x = iIconX + iIconW - iIconW / 4 - 2;
							HY.OB(new System.Drawing.RectangleF(x, iCellY - 2, 2, iIconH - 1), stockSeries.m_colorStickDown);
							lineStyle.m_color = stockSeries.m_colorStickDown;
							HY.V(HY.IB(new PointFloat[] { new PointFloat(x - 3, iCellY + 3), new PointFloat(x, iCellY + 3), new PointFloat(x + 1, iCellY + iIconH - 6), new PointFloat(x + 5, iCellY + iIconH - 6) }, true, lineStyle, false));
						}
					}
					m_viewXY.DFB = limits;
				}
				else if (series is HighLowSeriesBase)
				{
					HighLowSeriesBase lineSeries;
					System.Drawing.Rectangle limits;
					int x1, x2, x4;
					int y1, y2, y3, y4;
					PointFloat[] arPoints;

					lineSeries = series as HighLowSeriesBase;
					limits = new System.Drawing.Rectangle(m_viewXY.DFB.Location.X, m_viewXY.DFB.Location.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);
					m_viewXY.DFB = new System.Drawing.Rectangle(iIconX, iIconY - iIconH / 2, iIconW, iIconH);

					// Example: iIconX 0, iIconW 20, iIconY 20, iIconH 16 gives x2 = 10, x4 = 20,
					// y1 = 12, y2 = 16, y3 = 20 and y4 = 28. The polygon, line and point positions
					// below all come from these values.
					x1 = iIconX;
					x2 = x1 + iIconW / 2;
					x4 = x1 + iIconW;
					y1 = iIconY - iIconH / 2;
					y2 = y1 + iIconH / 4;
					y3 = y1 + iIconH / 2;
					y4 = y1 + iIconH;

					arPoints = new PointFloat[0];
					// Both point lists hold twelve points. For a HighLowSeries the lower edge
					// rises to y4 - iIconH / 4 (24 in the example). Other high-low series keep it
					// flat at y4.
					if (series is HighLowSeries)
					{
						arPoints = new PointFloat[] { new PointFloat(x1, y2), new PointFloat(x1, y4), new PointFloat(x2, y4 - iIconH / 4), new PointFloat(x1, y2), new PointFloat(x2, y4 - iIconH / 4), new PointFloat(x2, y1), new PointFloat(x2, y4 - iIconH / 4), new PointFloat(x4, y3), new PointFloat(x2, y1), new PointFloat(x2, y4 - iIconH / 4), new PointFloat(x4, y4 - iIconH / 4), new PointFloat(x4, y3) };
					}
					else
					{
						arPoints = new PointFloat[] { new PointFloat(x1, y2), new PointFloat(x1, y4), new PointFloat(x2, y4), new PointFloat(x1, y2), new PointFloat(x2, y4), new PointFloat(x2, y1), new PointFloat(x2, y4), new PointFloat(x4, y4), new PointFloat(x2, y1), new PointFloat(x2, y1), new PointFloat(x4, y4), new PointFloat(x4, y3) };
					}

					HY.V(HY.UB(arPoints, lineSeries.m_fill.m_color, false));

					// A low line is drawn only for HighLowSeries. It traces the lower edge of the
					// filled shape, while the high line traces the upper edge.
					if (lineSeries.m_bLineVisibleLow && series is HighLowSeries)
					{
						var eLineMittering = lineSeries.m_lineStyleLow.m_enumJointMitering;
						lineSeries.m_lineStyleLow.m_enumJointMitering = LineJointMitering.Mitered;
						var fWidth = lineSeries.m_lineStyleLow.m_fWidth;
						// Line widths above 2 are capped at 2 for the icon, and narrower lines
						// keep their width. The original width and mitering are restored before
						// HY.V.
						if (fWidth > 2)
						{
							lineSeries.m_lineStyleLow.m_fWidth = 2;
						}

						var lineLDrawServer = HY.IB(new PointFloat[] { new PointFloat(x1, y4), new PointFloat(x2, y4 - iIconH / 4), new PointFloat(x4, y4 - iIconH / 4) }, false, lineSeries.m_lineStyleLow, false);

						lineSeries.m_lineStyleLow.m_enumJointMitering = eLineMittering;
						lineSeries.m_lineStyleLow.m_fWidth = fWidth;

						HY.V(lineLDrawServer);
					}

					if (lineSeries.m_bLineVisible)
					{
						var eLineMittering = lineSeries.m_lineStyle.m_enumJointMitering;
						var fWidth = lineSeries.m_lineStyle.m_fWidth;
						if (fWidth > 2)
						{
							lineSeries.m_lineStyle.m_fWidth = 2;
						}

						lineSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
						var lineDrawServer = HY.IB(new PointFloat[] { new PointFloat(x1, y2), new PointFloat(x2, y1), new PointFloat(x4, y3) }, false, lineSeries.m_lineStyle, false);

						lineSeries.m_lineStyle.m_enumJointMitering = eLineMittering;
						lineSeries.m_lineStyle.m_fWidth = fWidth;

						HY.V(lineDrawServer);
					}

					// Low and high points are sized from half the icon width, not from the icon
					// height as in the PointLineSeriesBase branch. Example: iIconW 20 gives
					// fWidth2 10, so a square point becomes 5×5.
					float fWidth2 = (float)iIconW / 2;
					if (lineSeries.m_bPointsVisibleLow)
					{
						// Points.
						float fPrevWidth, fPrevHeight, fPrevBorderWidth, fRatio;
						int iX, iY;

						fPrevWidth = lineSeries.m_pointStyleLow.m_fWidth;
						fPrevHeight = lineSeries.m_pointStyleLow.m_fHeight;
						fPrevBorderWidth = lineSeries.m_pointStyleLow.m_fBorderWidth;
						fRatio = fPrevWidth / fPrevHeight;
						if (fRatio < 1)
						{
							lineSeries.m_pointStyleLow.m_fWidth = 0.5f * fWidth2 * fRatio;
							lineSeries.m_pointStyleLow.m_fHeight = 0.5f * fWidth2;
						}
						else
						{
							lineSeries.m_pointStyleLow.m_fWidth = 0.5f * fWidth2;
							lineSeries.m_pointStyleLow.m_fHeight = 0.5f * fWidth2 / fRatio;
						}
						if (0 < lineSeries.m_pointStyleLow.m_fBorderWidth)
						{
							lineSeries.m_pointStyleLow.m_fBorderWidth = 2;
						}

						iX = iIconX;
						iY = iIconY;
						if (lineSeries.m_pointStyleLow.m_enumShape == Shape.Flag || lineSeries.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
						{
							float fRad;
							SharpDX.Vector2 vec;
							SharpDX.Vector4 vecResult;

							fRad = (float)MathRoutines.DegreesAsRadians(lineSeries.m_pointStyleLow.m_fAngle);
							vec = new SharpDX.Vector2(0, iIconH);
							vecResult = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fRad));
							vec.X = vecResult.X / 4;
							vec.Y = vecResult.Y / 4;
							iX -= (int)vec.X;
							// Low flags get an extra 4-pixel upward shift that the high flags do
							// not.
							iY += (int)vec.Y - 4;
						}
						// Low points are centred half an icon height below iY, and high points
						// half an icon height above it.
						var distrDrawServer = HY.QB(new PointFloat[] { new PointFloat(iX + iIconW / 2, iY + iIconH / 2) }, lineSeries.m_pointStyleLow);

						lineSeries.m_pointStyleLow.m_fWidth = fPrevWidth;
						lineSeries.m_pointStyleLow.m_fHeight = fPrevHeight;
						lineSeries.m_pointStyleLow.m_fBorderWidth = fPrevBorderWidth;

						HY.V(distrDrawServer);
					}
					if (lineSeries.m_bPointsVisibleHigh)
					{
						// Points.
						float fPrevWidth, fPrevHeight, fPrevBorderWidth, fRatio;
						int iX, iY;

						fPrevWidth = lineSeries.m_pointStyleHigh.m_fWidth;
						fPrevHeight = lineSeries.m_pointStyleHigh.m_fHeight;
						fPrevBorderWidth = lineSeries.m_pointStyleHigh.m_fBorderWidth;
						fRatio = fPrevWidth / fPrevHeight;
						if (fRatio < 1)
						{
							lineSeries.m_pointStyleHigh.m_fWidth = 0.5f * fWidth2 * fRatio;
							lineSeries.m_pointStyleHigh.m_fHeight = 0.5f * fWidth2;
						}
						else
						{
							lineSeries.m_pointStyleHigh.m_fWidth = 0.5f * fWidth2;
							lineSeries.m_pointStyleHigh.m_fHeight = 0.5f * fWidth2 / fRatio;
						}
						if (0 < lineSeries.m_pointStyleHigh.m_fBorderWidth)
						{
							lineSeries.m_pointStyleHigh.m_fBorderWidth = 2;
						}

						iX = iIconX;
						iY = iIconY;
						if (lineSeries.m_pointStyleHigh.m_enumShape == Shape.Flag || lineSeries.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
						{
							float fRad;
							SharpDX.Vector2 vec;
							SharpDX.Vector4 vecResult;

							fRad = (float)MathRoutines.DegreesAsRadians(lineSeries.m_pointStyleHigh.m_fAngle);
							vec = new SharpDX.Vector2(0, iIconH);
							vecResult = SharpDX.Vector2.Transform(vec, SharpDX.Matrix.RotationZ(fRad));
							vec.X = vecResult.X / 4;
							vec.Y = vecResult.Y / 4;
							iX -= (int)vec.X;
							iY += (int)vec.Y;
						}
						var distrDrawServer = HY.QB(new PointFloat[] { new PointFloat(iX + iIconW / 2, iY - iIconH / 2) }, lineSeries.m_pointStyleHigh);

						lineSeries.m_pointStyleHigh.m_fWidth = fPrevWidth;
						lineSeries.m_pointStyleHigh.m_fHeight = fPrevHeight;
						lineSeries.m_pointStyleHigh.m_fBorderWidth = fPrevBorderWidth;

						HY.V(distrDrawServer);
					}
					// DFB is restored only after both point sets are drawn, since the whole branch
					// ran with the icon rectangle in place.
					m_viewXY.DFB = limits;
				}
				else if (series is PolygonSeries)
				{
					var polySeries = series as PolygonSeries;
					var limits = new System.Drawing.Rectangle(m_viewXY.DFB.Location.X, m_viewXY.DFB.Location.Y, m_viewXY.DFB.Width, m_viewXY.DFB.Height);
					m_viewXY.DFB = new System.Drawing.Rectangle(iIconX, iIconY - iIconH / 2, iIconW, iIconH);
					int x1, x2, x4;
					int y1, y2, y3, y4;

					x1 = iIconX;
					x2 = x1 + iIconW / 2;
					x4 = x1 + iIconW;
					y1 = iIconY - iIconH / 2;
					y2 = y1 + iIconH / 4;
					y3 = y1 + iIconH / 2;
					y4 = y1 + iIconH;

					// The polygon icon reuses the HighLowSeries shape: twelve points with the
					// raised lower-right edge.
					var points = new PointFloat[] { new PointFloat(x1, y2), new PointFloat(x1, y4), new PointFloat(x2, y4), new PointFloat(x1, y2), new PointFloat(x2, y4), new PointFloat(x2, y1), new PointFloat(x2, y4), new PointFloat(x4, y3), new PointFloat(x2, y1), new PointFloat(x2, y4), new PointFloat(x4, y4 - iIconH / 4), new PointFloat(x4, y3) };

					HY.V(HY.UB(points, polySeries.m_fill.m_color, false));

					// The border polyline has seven points and ends at its starting point (x1,
					// y4), so the outline is closed. Its width is capped at 2 like the high-low
					// lines.
					if (polySeries.m_bBorderVisible)
					{
						var eLineMittering = polySeries.m_lineStyle.m_enumJointMitering;
						polySeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
						var fWidth = polySeries.m_lineStyle.m_fWidth;
						if (fWidth > 2)
						{
							polySeries.m_lineStyle.m_fWidth = 2;
						}

						var lineDrawServer = HY.IB(new PointFloat[] { new PointFloat(x1, y4), new PointFloat(x1, y2), new PointFloat(x2, y1), new PointFloat(x4, y3), new PointFloat(x4, y4 - iIconH / 4), new PointFloat(x2, y4), new PointFloat(x1, y4) }, false, polySeries.m_lineStyle, false);

						polySeries.m_lineStyle.m_enumJointMitering = eLineMittering;
						polySeries.m_lineStyle.m_fWidth = fWidth;

						HY.V(lineDrawServer);
					}
					m_viewXY.DFB = limits;
				}
			}
			{
				// Text.
				System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;
				// The HH cell is anchored at (iTextX, iTextY) with Far alignment on both axes.
				// rect starts empty and is passed by reference to the constructor.
				var text = new HH(legendBox, null,
					strText,
					new PointFloat(iTextX, iTextY),
					font,
					colorText,
					Alignment.Far,
					Alignment.Far,
					0,
					ref rect);
				// J is overwritten with the value HY.WB returns for this text and font, replacing
				// whatever the constructor set.
				text.J = (System.Drawing.RectangleF)HY.WB(strText, font);
				cellList.Add(text);

				// The checkbox is a square with side iCellHeight at the cell origin, and it
				// reflects series.m_bVisible. The same square is stored in series.VE.A. Without a
				// visible checkbox, VE.A is not updated.
				if (bCheckBoxVisible)
				{
					// Checkbox.
					HY.VB(iCellX, iCellY, iCellHeight, 2, series.m_bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
					series.VE.A = new System.Drawing.Rectangle(iCellX, iCellY, iCellHeight, iCellHeight);
				}
			}
		}
	}
}
