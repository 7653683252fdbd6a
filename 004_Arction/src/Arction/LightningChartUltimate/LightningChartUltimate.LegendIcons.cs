/*
 * Draws one legend entry for an XY series: an icon picked by the series' runtime type, then its
 * title and an optional visibility checkbox. Icon geometry (line strips, point shapes, fill
 * copies) is built once, stored on the series object, and reused until it is null or the caller
 * sets m_bRecreateLegendObjects. While it is being built, line and point styles are changed for a
 * moment and then put back, so the series keeps its own settings. The title is not drawn here but
 * added to objList as a TextItem, and the title and checkbox bounds are written back onto the
 * series.
 */
namespace Arction.LightningChartUltimate {
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using Arction.LightningChartUltimate.Views;
	using Arction.LightningChartUltimate.SeriesXY;
	using Matrix = SharpDX.Matrix;
	using Vector2 = SharpDX.Vector2;

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode {

		/// <summary>
		/// rectIconX is the icon's left edge and rectIconY its vertical middle. Line icons run
		/// along rectIconY, and filled icons span from rectIconY - rectIconHeight/2 to rectIconY +
		/// rectIconHeight/2. checkBoxY is the top of the checkbox, and the bar and stock icons
		/// align to it. The caller has to be a ViewXY.LegendBoxXY, because its highlight fields are
		/// read after an as-cast near the end.
		/// </summary>
		private void DrawLegendIcon(LegendBoxBase _caller, SeriesBaseXY serie, string text, Color fontColor, Font font, int checkBoxX, int checkBoxY, int checkBoxWidth, int rectIconX, int rectIconY,
			int rectIconWidth, int rectIconHeight, int textX, int textY, bool bDrawCheckbox, ref List<TextItem> objList) {

			// With icons off, only the title and checkbox at the end are produced. Otherwise the
			// type branches are tried in order, and only the first match draws.
			if (_caller.m_bShowIcons) {
				// AreaSeries and HighLowSeries are kept out of the point-line branch, so a
				// HighLowSeries can still reach the HighLowSeriesBase branch below.
				if (serie is PointLineSeriesBase && serie is AreaSeries == false && serie is HighLowSeries == false) {
					PointLineSeriesBase pointLineSerie = serie as PointLineSeriesBase;
					if (pointLineSerie.m_bLineVisible) {
						// The cached strip is reused across redraws and rebuilt only when it is
						// missing or the legend asks for a rebuild.
						if (pointLineSerie.m_legendLineStrip == null || _caller.m_bRecreateLegendObjects) {
							// The series' joint mitering is saved and forced to Mitered just for
							// building this strip, then restored, so the plotted series is
							// unchanged.
							LineJointMitering jointMitering = pointLineSerie.m_lineStyle.m_enumJointMitering;
							pointLineSerie.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
							// A two-point horizontal strip across the full icon width at the
							// icon's vertical middle.
							pointLineSerie.m_legendLineStrip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(rectIconX, rectIconY),
								new PointFloat(rectIconX + rectIconWidth, rectIconY)},
								false, pointLineSerie.m_lineStyle, true, false);
							pointLineSerie.m_lineStyle.m_enumJointMitering = jointMitering;
						}

						m_rd.Draw(pointLineSerie.m_legendLineStrip);
					}

					if (pointLineSerie.m_bPointsVisible) {
						if (pointLineSerie.m_pointStyle.m_enumShape == Shape.Bitmap) {
							// Bitmap points need a texture. It is created when there is none or
							// when m_rd reports the current one invalid.
							if (pointLineSerie.m_pointStyle.m_bitmapTexture == null || m_rd.IsTextureInvalid(pointLineSerie.m_pointStyle.m_bitmapTexture)) {
								pointLineSerie.m_pointStyle.m_bitmapTexture = m_rd.CreateTexture(pointLineSerie.m_pointStyle.m_bitmapImage, pointLineSerie.m_pointStyle.m_btBitmapAlphaLevel, false);
							}
						}

						if (pointLineSerie.m_legendPointShape == null || _caller.m_bRecreateLegendObjects) {
							float pointWidth = pointLineSerie.m_pointStyle.m_fWidth;
							float pointHeight = pointLineSerie.m_pointStyle.m_fHeight;
							float borderWidth = pointLineSerie.m_pointStyle.m_fBorderWidth;
							// The point is scaled to half the icon while keeping its aspect.
							// Example: a 10x20 point in a 30x16 icon gives ratio 0.5, width
							// 0.5*30*0.5 = 7.5 and height 8. A 20x10 point gives ratio 2, width 15
							// and height 4.
							float ratio = pointWidth / pointHeight;
							if (ratio < 1) {
								pointLineSerie.m_pointStyle.m_fWidth = 0.5f * (float)rectIconWidth * ratio;
								pointLineSerie.m_pointStyle.m_fHeight = 0.5f * (float)rectIconHeight;
							}
							else {
								pointLineSerie.m_pointStyle.m_fWidth = 0.5f * (float)rectIconWidth;
								pointLineSerie.m_pointStyle.m_fHeight = 0.5f * (float)rectIconHeight / ratio;
							}

							// Any visible border is normalised to 2 for the icon. A zero border
							// stays zero.
							if (0 < pointLineSerie.m_pointStyle.m_fBorderWidth) {
								pointLineSerie.m_pointStyle.m_fBorderWidth = 2;
							}

							int x = rectIconX;
							int y = rectIconY;
							// Flag shapes are shifted by a quarter of the icon height, rotated by
							// the point angle. At angle 0 the rotated vector is (0, h), so with h
							// = 16 the anchor moves down by 4 and x is unchanged.
							if (pointLineSerie.m_pointStyle.m_enumShape == Shape.Flag || pointLineSerie.m_pointStyle.m_enumShape == Shape.FlagLightning) {
								float radAngle = (float)MathRoutines.DegreesAsRadians(pointLineSerie.m_pointStyle.m_fAngle);
								Vector2 temp = new Vector2(0, rectIconHeight);
								SharpDX.Vector4 vec4 = Vector2.Transform(temp, Matrix.RotationZ(radAngle));
								temp.X = vec4.X / 4;
								temp.Y = vec4.Y / 4;
								x -= (int)temp.X;
								y += (int)temp.Y;
							}

							// The shape is anchored at the horizontal centre of the icon.
							pointLineSerie.m_legendPointShape = m_rd.CreateShape(new PointFloat[]{
								new PointFloat(x + rectIconWidth / 2, y)},
								pointLineSerie.m_pointStyle, true, false);

							// The original size and border are restored so the series' own points
							// keep their settings.
							pointLineSerie.m_pointStyle.m_fWidth = pointWidth;
							pointLineSerie.m_pointStyle.m_fHeight = pointHeight;
							pointLineSerie.m_pointStyle.m_fBorderWidth = borderWidth;
						}

						// Lighting is switched on only for this draw and then set back to its
						// previous state, so later drawing is not affected.
						bool bIsLighningEngineActivated = m_rd.m_bIsLighningEnabled;
						m_rd.SetLighningEnabled(true);
						m_rd.Draw(pointLineSerie.m_legendPointShape);
						m_rd.SetLighningEnabled(bIsLighningEngineActivated);
					}
				}
				else if (serie is SeriesXY.LineCollection) {
					SeriesXY.LineCollection lineCollection = serie as SeriesXY.LineCollection;

					// Same caching and temporary mitering as the point-line strip.
					if (lineCollection.m_legendLineStrip == null || _caller.m_bRecreateLegendObjects) {
						LineJointMitering temp = lineCollection.m_lineStyle.m_enumJointMitering;
						lineCollection.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
						lineCollection.m_legendLineStrip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(rectIconX, rectIconY) ,
								new PointFloat(rectIconX + rectIconWidth, rectIconY)},
							false, lineCollection.m_lineStyle, true, false);
						lineCollection.m_lineStyle.m_enumJointMitering = temp;
					}

					m_rd.Draw(lineCollection.m_legendLineStrip);
				}
				else if (serie is ConstantLine) {
					ConstantLine constantLine = serie as ConstantLine;

					if (constantLine.m_legendLineStrip == null || _caller.m_bRecreateLegendObjects) {
						LineJointMitering temp = constantLine.m_lineStyle.m_enumJointMitering;
						float temp2 = constantLine.m_lineStyle.m_fWidth;
						// The legend line width is set from the icon height with integer division.
						// For example, 16/4 gives 4, whatever width the constant line itself uses.
						constantLine.m_lineStyle.m_fWidth = rectIconHeight / 4;

						constantLine.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
						constantLine.m_legendLineStrip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(rectIconX, rectIconY) ,
								new PointFloat(rectIconX + rectIconWidth, rectIconY)},
							false, constantLine.m_lineStyle, true, false);
						constantLine.m_lineStyle.m_enumJointMitering = temp;
						// Both mitering and width are restored after the strip is built.
						constantLine.m_lineStyle.m_fWidth = temp2;
					}

					m_rd.Draw(constantLine.m_legendLineStrip);
				}
				else if (serie is BarSeries) {
					BarSeries barSerie = serie as BarSeries;

					// The fill is copied, so switching the icon to a stretched bitmap does not
					// change the series' own fill.
					if (barSerie.m_fillLegendIcon == null || _caller.m_bRecreateLegendObjects) {
						barSerie.m_fillLegendIcon = Fill.CopyFrom(barSerie.m_fill, true);
						if (barSerie.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap) {
							barSerie.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}

					// rect is the whole icon area. inflatedRect is inset 3 pixels on each side and
					// placed in the checkbox row, checkBoxWidth tall.
					RectangleF rect = new RectangleF(rectIconX, rectIconY - rectIconHeight / 2, rectIconWidth, rectIconHeight);
					Rectangle inflatedRect = new Rectangle(rectIconX + 3,
						checkBoxY, rectIconWidth - 6, checkBoxWidth);

					DrawBar(inflatedRect, barSerie.m_fillLegendIcon, true, rect);

					// A 2-pixel black base line is drawn. Vertical bars get it along the bottom of
					// the checkbox row. Horizontal bars get a vertical line at the left,
					// rectIconWidth long and centred on the checkbox.
					if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical) {
						m_rd.FillRectangle(new RectangleF(rectIconX, checkBoxY + checkBoxWidth - 2, (float)rectIconWidth, 2), Color.Black);
					}
					else {
						m_rd.FillRectangle(new RectangleF(rectIconX + 1, checkBoxY - (rectIconWidth - checkBoxWidth) / 2, 2, (float)rectIconWidth), Color.Black);
					}

				}
				else if (serie is Band) {
					Band barSerie = serie as Band;

					// Bands make their fill copy only once. m_bRecreateLegendObjects is not
					// checked here.
					if (barSerie.m_fillLegendIcon == null) {
						barSerie.m_fillLegendIcon = Fill.CopyFrom(barSerie.m_fill, true);
						if (barSerie.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap) {
							barSerie.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}

					RectangleF rect = new RectangleF(rectIconX, rectIconY - rectIconHeight / 2, rectIconWidth, rectIconHeight);
					Rectangle inflatedRect = new Rectangle(rectIconX + 3,
						checkBoxY, rectIconWidth - 6, checkBoxWidth);

					DrawBar(inflatedRect, barSerie.m_fillLegendIcon, true, rect);
				}
				else if (serie is StockSeries) {
					StockSeries stockSeries = serie as StockSeries;

					// Up and down candles each get their own stretched fill copy, made only when
					// none exists yet.
					if (stockSeries.m_fillLegendIconUp == null) {
						stockSeries.m_fillLegendIconUp = Fill.CopyFrom(stockSeries.m_fillUp, true);
						if (stockSeries.m_fillLegendIconUp.m_enumStyle == RectFillStyle.Bitmap) {
							stockSeries.m_fillLegendIconUp.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}

					if (stockSeries.m_fillLegendIconDown == null) {
						stockSeries.m_fillLegendIconDown = Fill.CopyFrom(stockSeries.m_fillDown, true);
						if (stockSeries.m_fillLegendIconDown.m_enumStyle == RectFillStyle.Bitmap) {
							stockSeries.m_fillLegendIconDown.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}

					RectangleF rect = new RectangleF(rectIconX, rectIconY - rectIconHeight / 2, rectIconWidth, rectIconHeight);
					// Each half of the icon holds one candle. Example: rectIconWidth 30 gives barW
					// (30 - 2)/2 = 14.
					int barW = (rectIconWidth - 2) / 2;
					// Candlestick styles draw a wick at one quarter of the width in the up colour
					// and at three quarters in the down colour. Each wick is centred by
					// subtracting half the stick width plus one.
					if (stockSeries.m_style == StockStyle.CandleStick || stockSeries.m_style == StockStyle.OptimizedCandleStick) {
						m_rd.FillRectangle(new RectangleF(rectIconX + rectIconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1,
							checkBoxY - 2,
							stockSeries.m_iStickWidth,
							rectIconHeight - 1), stockSeries.m_colorStickUp);
						// The up body fills the left half, starting a third of the height above
						// the middle and running three quarters of the height.
						DrawBar(new Rectangle(rectIconX,
							rectIconY - rectIconHeight / 3 - 1,
							barW,
							3 * rectIconHeight / 4),
							stockSeries.m_fillLegendIconUp, true, rect);

						m_rd.FillRectangle(new RectangleF(rectIconX + rectIconWidth - rectIconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1,
							checkBoxY - 2,
							stockSeries.m_iStickWidth,
							rectIconHeight - 1), stockSeries.m_colorStickDown);
						DrawBar(new Rectangle(
							rectIconX + rectIconWidth / 2,
							rectIconY - rectIconHeight / 3 - 1,
							barW,
							3 * rectIconHeight / 4),
							stockSeries.m_fillLegendIconDown, true, rect);
					}
					else {
						// Other stock styles draw bar-style ticks. This line style and both strips
						// are built new on every call and are not cached.
						LineStyle stockLineStyle = new LineStyle(null);
						stockLineStyle.m_color = stockSeries.m_colorStickUp;
						stockLineStyle.m_fWidth = 2;
						int x = rectIconX + rectIconWidth / 4 - 2;

						m_rd.FillRectangle(new RectangleF(x, checkBoxY - 2, 2, rectIconHeight - 1), stockSeries.m_colorStickUp);
						// The up tick has its left arm near the bottom and its right arm near the
						// top: a stub at x-3..x, a rise to checkBoxY + 9, then x+1..x+5.
						LineStrip strip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(x - 3,checkBoxY + rectIconHeight - 6),
								new PointFloat(x, checkBoxY + rectIconHeight - 6) ,
								new PointFloat(x + 1, checkBoxY + 9)  ,
								new PointFloat(x + 5, checkBoxY + 9)
							}, true, stockLineStyle, false, false);
						m_rd.Draw(strip);

						// The down tick mirrors the up tick at three quarters of the width, with
						// its left arm high and its right arm low.
						x = rectIconX + rectIconWidth - rectIconWidth / 4 - 2;
						m_rd.FillRectangle(new RectangleF(x, checkBoxY - 2, 2, rectIconHeight - 1), stockSeries.m_colorStickDown);
						stockLineStyle.m_color = stockSeries.m_colorStickDown;
						strip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(x - 3,checkBoxY + 3),
								new PointFloat(x, checkBoxY + 3) ,
								new PointFloat(x + 1, checkBoxY + rectIconHeight - 6),
								new PointFloat(x + 5, checkBoxY + rectIconHeight - 6) }, true, stockLineStyle, false, false);
						m_rd.Draw(strip);
					}
				}
				else if (serie is HighLowSeriesBase) {
					HighLowSeriesBase highLowSerie = serie as HighLowSeriesBase;

					// The icon rectangle is also stored on m_viewXY, so it outlives this call.
					m_viewXY.m_rectSeriesIcon = new Rectangle(rectIconX, rectIconY - rectIconHeight / 2, rectIconWidth, rectIconHeight);

					// Five levels split the icon height into quarters. Example: rectIconY 20 and
					// height 16 give highY 12, lowY 16, closeY 20, openY 24 and bottomY 28.
					int rectX = rectIconX;
					int centerX = rectX + rectIconWidth / 2;
					int rightX = rectX + rectIconWidth;
					int highY = rectIconY - rectIconHeight / 2;
					int lowY = highY + rectIconHeight / 4;
					int closeY = highY + rectIconHeight / 2;
					int bottomY = highY + rectIconHeight;
					int openY = bottomY - rectIconHeight / 4;

					PointFloat[] points = new PointFloat[0];
					// For HighLowSeries the mesh fills the band between the low polyline (bottom,
					// open, open) and the high polyline (low, high, close). Other
					// HighLowSeriesBase types fill down to bottomY.
					if (serie is HighLowSeries) {
						points = new PointFloat[]{
							new PointFloat (rectX, lowY ),
							new PointFloat(rectX, bottomY ),
							new PointFloat(centerX, openY ),

							new PointFloat(rectX, lowY ),
							new PointFloat(centerX, openY ),
							new PointFloat(centerX, highY ),
							new PointFloat(centerX, openY ),
							new PointFloat(rightX, closeY ),

							new PointFloat(centerX, highY ),
							new PointFloat(centerX, openY ),
							new PointFloat(rightX, openY ),
							new PointFloat(rightX, closeY ),
						};
					}
					else {
						points = new PointFloat[]{
							new PointFloat (rectX, lowY ),
							new PointFloat(rectX, bottomY ),
							new PointFloat(centerX, bottomY ),

							new PointFloat(rectX, lowY ),
							new PointFloat(centerX, bottomY ),
							new PointFloat(centerX, highY ),
							new PointFloat(centerX, bottomY ),
							new PointFloat(rightX, bottomY ),

							new PointFloat(centerX, highY ),
							new PointFloat(centerX, highY ),
							new PointFloat(rightX, bottomY ),
							new PointFloat(rightX, closeY ),
						};
					}
					// Each vertex is coloured by its height in the icon. A vertex at highY gets
					// 100 and one at bottomY gets 0, and that percentage blends the fill colour
					// towards its gradient colour.
					int pointCount = points.Length;
					Color[] gradientColors = new Color[pointCount];
					for (int i = 0; i < pointCount; i++) {
						double startOffsetPercentage = (float)100 * ((bottomY - points[i].Y) / rectIconHeight);
						gradientColors[i] = ChartTools.CalcGradient(highLowSerie.m_fill.m_color, highLowSerie.m_fill.m_colorGradient, startOffsetPercentage);
					}

					bool bIsLighningEngineActivated = m_rd.m_bIsLighningEnabled;
					m_rd.SetLighningEnabled(true);
					m_rd.Draw(m_rd.CreateMesh(points, gradientColors, false));
					// The low line is drawn only for HighLowSeries, following the lower edge of
					// the mesh.
					if (highLowSerie.m_bLineVisibleLow && serie is HighLowSeries) {
						if (highLowSerie.m_legendLowLineStrip == null || _caller.m_bRecreateLegendObjects) {
							LineJointMitering temp = highLowSerie.m_lineStyleLow.m_enumJointMitering;
							highLowSerie.m_lineStyleLow.m_enumJointMitering = LineJointMitering.Mitered;
							float temp2 = highLowSerie.m_lineStyleLow.m_fWidth;
							// Widths above 2 are capped at 2 so the small icon stays readable. The
							// original width is restored after the build.
							if (2 < temp2) {
								highLowSerie.m_lineStyleLow.m_fWidth = 2;
							}
							highLowSerie.m_legendLowLineStrip = m_rd.CreateLineStrip(new PointFloat[]{
									new PointFloat(rectX, bottomY) ,
									new PointFloat(centerX, openY)  ,
									new PointFloat(rightX, openY)}, false, highLowSerie.m_lineStyleLow, true, false);
							highLowSerie.m_lineStyleLow.m_enumJointMitering = temp;
							highLowSerie.m_lineStyleLow.m_fWidth = temp2;
						}

						m_rd.Draw(highLowSerie.m_legendLowLineStrip);
					}
					// The high line follows the upper edge: low, high, close.
					if (highLowSerie.m_bLineVisible) {
						if (highLowSerie.m_legendLineStrip == null || _caller.m_bRecreateLegendObjects) {
							LineJointMitering temp = highLowSerie.m_lineStyle.m_enumJointMitering;
							float temp2 = highLowSerie.m_lineStyle.m_fWidth;
							if (2 < temp2) {
								highLowSerie.m_lineStyle.m_fWidth = 2;
							}
							highLowSerie.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
							highLowSerie.m_legendLineStrip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(rectX, lowY) ,
								new PointFloat(centerX, highY)   ,
								new PointFloat(rightX, closeY)}, false, highLowSerie.m_lineStyle, true, false);
							highLowSerie.m_lineStyle.m_enumJointMitering = temp;
							highLowSerie.m_lineStyle.m_fWidth = temp2;
						}

						m_rd.Draw(highLowSerie.m_legendLineStrip);
					}

					// Markers here are sized from half the icon width instead of the full icon.
					// Example: width 30 gives markWidth 15, so a square point becomes 7.5x7.5.
					float markWidth = (float)rectIconWidth / 2;
					if (highLowSerie.m_bPointsVisibleLow) {
						if (highLowSerie.m_pointStyleLow.m_enumShape == Shape.Bitmap) {
							if (highLowSerie.m_pointStyleLow.m_bitmapTexture == null || m_rd.IsTextureInvalid(highLowSerie.m_pointStyleLow.m_bitmapTexture)) {
								highLowSerie.m_pointStyleLow.m_bitmapTexture = m_rd.CreateTexture(highLowSerie.m_pointStyleLow.m_bitmapImage, highLowSerie.m_pointStyleLow.m_btBitmapAlphaLevel, false);
							}
						}

						if (highLowSerie.m_legendLowPointShape == null || _caller.m_bRecreateLegendObjects) {
							float pointWidth = highLowSerie.m_pointStyleLow.m_fWidth;
							float pointHeight = highLowSerie.m_pointStyleLow.m_fHeight;
							float borderWidth = highLowSerie.m_pointStyleLow.m_fBorderWidth;
							float ratio = pointWidth / pointHeight;
							if (ratio < 1) {
								highLowSerie.m_pointStyleLow.m_fWidth = 0.5f * markWidth * ratio;
								highLowSerie.m_pointStyleLow.m_fHeight = 0.5f * markWidth;
							}
							else {
								highLowSerie.m_pointStyleLow.m_fWidth = 0.5f * markWidth;
								highLowSerie.m_pointStyleLow.m_fHeight = 0.5f * markWidth / ratio;
							}

							if (0 < borderWidth) {
								highLowSerie.m_pointStyleLow.m_fBorderWidth = 2;
							}

							int x = rectIconX;
							int y = rectIconY;
							if (highLowSerie.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSerie.m_pointStyleLow.m_enumShape == Shape.FlagLightning) {
								float radAngle = (float)MathRoutines.DegreesAsRadians(highLowSerie.m_pointStyleLow.m_fAngle);
								Vector2 temp = new Vector2(0, rectIconHeight);
								SharpDX.Vector4 vec4 = Vector2.Transform(temp, Matrix.RotationZ(radAngle));
								temp.X = vec4.X / 4;
								temp.Y = vec4.Y / 4;
								x -= (int)temp.X;
								// Low flags are shifted by an extra 4 pixels upwards, which the
								// high-point branch does not do.
								y += (int)temp.Y - 4;
							}

							// The low marker sits half the icon height below rectIconY, and the
							// high marker sits half the height above it.
							highLowSerie.m_legendLowPointShape = m_rd.CreateShape(new PointFloat[]{
								new PointFloat(x + rectIconWidth / 2, y + rectIconHeight / 2)},
								highLowSerie.m_pointStyleLow, true, false);

							highLowSerie.m_pointStyleLow.m_fWidth = pointWidth;
							highLowSerie.m_pointStyleLow.m_fHeight = pointHeight;
							highLowSerie.m_pointStyleLow.m_fBorderWidth = borderWidth;
						}

						m_rd.Draw(highLowSerie.m_legendLowPointShape);

					}
					if (highLowSerie.m_bPointsVisibleHigh) {
						if (highLowSerie.m_pointStyleHigh.m_enumShape == Shape.Bitmap) {
							if (highLowSerie.m_pointStyleHigh.m_bitmapTexture == null || m_rd.IsTextureInvalid(highLowSerie.m_pointStyleHigh.m_bitmapTexture)) {
								highLowSerie.m_pointStyleHigh.m_bitmapTexture = m_rd.CreateTexture(highLowSerie.m_pointStyleHigh.m_bitmapImage, highLowSerie.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
							}
						}

						if (highLowSerie.m_legendPointShape == null || _caller.m_bRecreateLegendObjects) {
							float pointWidth = highLowSerie.m_pointStyleHigh.m_fWidth;
							float pointHeight = highLowSerie.m_pointStyleHigh.m_fHeight;
							float borderWidth = highLowSerie.m_pointStyleHigh.m_fBorderWidth;
							float ratio = pointWidth / pointHeight;
							if (ratio < 1) {
								highLowSerie.m_pointStyleHigh.m_fWidth = 0.5f * markWidth * ratio;
								highLowSerie.m_pointStyleHigh.m_fHeight = 0.5f * markWidth;
							}
							else {
								highLowSerie.m_pointStyleHigh.m_fWidth = 0.5f * markWidth;
								highLowSerie.m_pointStyleHigh.m_fHeight = 0.5f * markWidth / ratio;
							}

							if (0 < borderWidth) {
								highLowSerie.m_pointStyleHigh.m_fBorderWidth = 2;
							}

							int x = rectIconX;
							int y = rectIconY;
							if (highLowSerie.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSerie.m_pointStyleHigh.m_enumShape == Shape.FlagLightning) {
								float radAngle = (float)MathRoutines.DegreesAsRadians(highLowSerie.m_pointStyleHigh.m_fAngle);
								Vector2 temp = new Vector2(0, rectIconHeight);
								SharpDX.Vector4 vec4 = Vector2.Transform(temp, Matrix.RotationZ(radAngle));
								temp.X = vec4.X / 4;
								temp.Y = vec4.Y / 4;
								x -= (int)temp.X;
								y += (int)temp.Y;
							}

							highLowSerie.m_legendPointShape = m_rd.CreateShape(new PointFloat[]{
								new PointFloat(x + rectIconWidth / 2, y - rectIconHeight / 2)},
								highLowSerie.m_pointStyleHigh, true, false);

							highLowSerie.m_pointStyleHigh.m_fWidth = pointWidth;
							highLowSerie.m_pointStyleHigh.m_fHeight = pointHeight;
							highLowSerie.m_pointStyleHigh.m_fBorderWidth = borderWidth;
						}

						m_rd.Draw(highLowSerie.m_legendPointShape);
					}
					// One restore covers the mesh, the lines and both markers, all drawn with
					// lighting forced on.
					m_rd.SetLighningEnabled(bIsLighningEngineActivated);
				}
				else if (serie is PolygonSeries) {
					PolygonSeries polygonSerie = serie as PolygonSeries;

					int rectX = rectIconX;
					int centerX = rectX + rectIconWidth / 2;
					int rightX = rectX + rectIconWidth;
					int highY = rectIconY - rectIconHeight / 2;
					int lowY = highY + rectIconHeight / 4;
					int closeY = highY + rectIconHeight / 2;
					int bottomY = highY + rectIconHeight;
					int openY = bottomY - rectIconHeight / 4;

					// The polygon icon uses the same five levels. Its fill mesh goes from bottomY
					// up to the high and close points.
					PointFloat[] gradientPoints = new PointFloat[]{
							new PointFloat(rectX, lowY) ,
							new PointFloat(rectX, bottomY),
							new PointFloat(centerX, bottomY)  ,

							new PointFloat(rectX, lowY) ,
							new PointFloat(centerX, bottomY)  ,
							new PointFloat(centerX, highY)  ,
							new PointFloat(centerX, bottomY),
							new PointFloat(rightX, closeY) ,

							new PointFloat(centerX, highY),
							new PointFloat(centerX, bottomY),
							new PointFloat(rightX, openY) ,
							new PointFloat(rightX, closeY) ,
						};
					PointFloat[] points = gradientPoints;
					int pointCount = points.Length;
					Color[] gradientColors = new Color[pointCount];
					for (int i = 0; i < pointCount; i++) {
						double startOffsetPercentage = (float)100 * ((bottomY - points[i].Y) / rectIconHeight);
						gradientColors[i] = ChartTools.CalcGradient(polygonSerie.m_fill.m_color, polygonSerie.m_fill.m_colorGradient, startOffsetPercentage);
					}

					bool bIsLighningEngineActivated = m_rd.m_bIsLighningEnabled;
					m_rd.SetLighningEnabled(true);
					m_rd.Draw(m_rd.CreateMesh(gradientPoints, gradientColors, false));
					if (polygonSerie.m_bBorderVisible) {
						if (polygonSerie.m_legendBorderStrip == null || _caller.m_bRecreateLegendObjects) {
							LineJointMitering temp = polygonSerie.m_lineStyle.m_enumJointMitering;
							polygonSerie.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
							float temp2 = polygonSerie.m_lineStyle.m_fWidth;
							if (2 < temp2) {
								polygonSerie.m_lineStyle.m_fWidth = 2;
							}
							// The outline starts and ends at (rectX, bottomY), so the seven points
							// close the shape.
							polygonSerie.m_legendBorderStrip = m_rd.CreateLineStrip(new PointFloat[]{
								new PointFloat(rectX, bottomY),
								new PointFloat(rectX, lowY) ,
								new PointFloat(centerX, highY),
								new PointFloat(rightX, closeY) ,
								new PointFloat(rightX, openY),
								new PointFloat(centerX, bottomY),
								new PointFloat(rectX, bottomY),
							}, false, polygonSerie.m_lineStyle, true, false);
							polygonSerie.m_lineStyle.m_enumJointMitering = temp;
							polygonSerie.m_lineStyle.m_fWidth = temp2;
						}

						// Both paths draw the same strip. The anti-aliased path sets lighting on
						// again before drawing, and the previous state is restored afterwards in
						// both cases.
						if (polygonSerie.m_lineStyle.m_enumAntiAliasing == LineAA.None) {
							m_rd.Draw(polygonSerie.m_legendBorderStrip);
						}
						else {
							m_rd.SetLighningEnabled(true);
							m_rd.Draw(polygonSerie.m_legendBorderStrip);
						}
					}
					m_rd.SetLighningEnabled(bIsLighningEngineActivated);
				}
			}
			// This part runs whether or not icons are shown.
			RectangleF itemBound = System.Drawing.RectangleF.Empty;
			Views.ViewXY.LegendBoxXY xyLegend = _caller as Views.ViewXY.LegendBoxXY;
			// The title takes the legend's highlight colour when the series is marked highlighted,
			// or when the mouse is over it and the legend enables title highlighting.
			if ((serie.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && xyLegend.m_bHighlightSeriesWhenMouseOverTitle) || serie.m_bHighlighted) {
				fontColor = xyLegend.m_colorHighlightSeriesTitle;
			}
			// The title is queued in objList at (textX, textY) with Far alignment on both axes,
			// and is drawn later by whoever owns the list.
			objList.Add(new TextItem(_caller, null, text, new PointFloat(textX, textY),
				font, fontColor, Alignment.Far, Alignment.Far, 0, ref itemBound));

			// The title size is measured only while the stored bounds are empty, so text or font
			// changes are not re-measured here. The position is refreshed on every call.
			if ((RectangleF)serie.m_legendEntryBounds.Title == RectangleF.Empty) {
				serie.m_legendEntryBounds.Title = m_rd.MeasureString(text, font);
			}

			serie.m_legendEntryBounds.Title.X = textX;
			serie.m_legendEntryBounds.Title.Y = textY;
			// The checkbox shows the series' m_bVisible state and uses the colours of
			// m_viewXY.m_legendBox, not the caller's. Its square bounds are stored on the series.
			if (bDrawCheckbox) {
				// drawing checkbox
				m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxWidth, 2, serie.m_bVisible,
					m_viewXY.m_legendBox.m_colorCheckBox,
					m_viewXY.m_legendBox.m_colorCheckMark);
				serie.m_legendEntryBounds.CheckBox = new System.Drawing.Rectangle(checkBoxX, checkBoxY, checkBoxWidth, checkBoxWidth);
			}
		}
	}
}
