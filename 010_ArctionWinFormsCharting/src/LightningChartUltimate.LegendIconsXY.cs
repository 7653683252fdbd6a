/*
 * Draws one legend entry for an XY series: an icon whose shape depends on the series type, then
 * the title, then an optional check box. The series is tested against a chain of type checks, and
 * the first match picks the icon branch. Most branches keep their draw data or fill in fields on
 * the series object and rebuild it only when it is missing, when legendBox.CP is set, or when a
 * legend scroll bar is visible; otherwise the cached object is drawn again. Line and point
 * settings are changed only while that data is built and are restored before the branch ends.
 * Every draw that switches the clip rectangle or the anti-alias state on m_rd restores it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Matrix = SharpDX.Matrix;
using Vector2 = SharpDX.Vector2;
using Vector4 = SharpDX.Vector4;
namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
	{
		/// <summary>
		/// Icon geometry comes from iconX, iconCenterY, iconWidth and iconHeight. Item rows use
		/// itemY and itemHeight, and the title is placed at titleX/titleY. The title is only queued
		/// in textItems and is not drawn here. series.XV.C and series.XV.A are overwritten with the
		/// clipped title and check-box rectangles.
		/// </summary>
		private void GZC(LegendBoxBase legendBox, SeriesBaseXY series, string title, System.Drawing.Color titleColor, Font font, int checkBoxX, int itemY, int itemHeight, int iconX, int iconCenterY, int iconWidth, int iconHeight, int titleX, int titleY, bool showCheckBox, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
		{
			// When icons are hidden, the whole icon block is skipped, but the title and check box
			// below are still handled.
			if (legendBox.m_bShowIcons)
			{
				// A visible scroll bar on either axis forces every cached icon that checks this
				// flag to be rebuilt on this call, not reused.
				bool scrollBarsActive = false;
				if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.m_bVisible)
				{
					scrollBarsActive = true;
				}
				if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.m_bVisible)
				{
					scrollBarsActive = true;
				}
				// AreaSeries and HighLowSeries are excluded from this branch even when they are
				// PointLineSeriesBase instances, so they are tested by the later checks.
				if (series is PointLineSeriesBase && !(series is AreaSeries) && !(series is HighLowSeries))
				{
					PointLineSeriesBase pointLineSeriesBase = series as PointLineSeriesBase;
					if (pointLineSeriesBase.m_bLineVisible)
					{
						// MDB is rebuilt only when it is null, when CP is set, or when a scroll
						// bar is visible. Otherwise the object made on an earlier call is drawn as
						// is.
						if (pointLineSeriesBase.MDB == null || legendBox.CP || scrollBarsActive)
						{
							// KO is swapped to JB.C only while the icon data is built, and the
							// saved value is written back right after, so the series keeps its own
							// setting.
							global::A.JB savedJoint = pointLineSeriesBase.m_lineStyle.KO;
							pointLineSeriesBase.m_lineStyle.KO = global::A.JB.C;
							// The old draw data is released before it is replaced, so each rebuild
							// leaves only one live object in MDB.
							DrawData.DisposeAndNull(ref pointLineSeriesBase.MDB);
							// The icon line is a single horizontal segment across the full icon
							// width at iconCenterY, from (iconX, iconCenterY) to (iconX +
							// iconWidth, iconCenterY). It uses the series' own width, pattern,
							// anti-aliasing and colour.
							pointLineSeriesBase.MDB = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[2]
							{
								new Arction.RenderingDefinitions.PointFloat(iconX, iconCenterY),
								new Arction.RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
							}, false, pointLineSeriesBase.m_lineStyle.m_fWidth, pointLineSeriesBase.m_lineStyle.m_enumPattern, pointLineSeriesBase.m_lineStyle.m_enumAntiAliasing, pointLineSeriesBase.m_lineStyle.m_color.ToArgb(), (LineJointMitering)pointLineSeriesBase.m_lineStyle.KO, true, false);
							pointLineSeriesBase.m_lineStyle.KO = savedJoint;
						}
						// The rectangle from FZC becomes the clip for the icon. If it has no width
						// or height, nothing is drawn, although the cached data was still built
						// above.
						RectangleF legendClip = FZC(legendBox, false);
						if (legendClip.Width > 0f && legendClip.Height > 0f)
						{
							// The current clip is saved and restored after the draw, so later
							// drawing is not limited to the legend area.
							RectangleF oldClip = m_rd.GetClipRect();
							m_rd.SetClipRect(legendClip);
							m_rd.DrawWithDrawData(pointLineSeriesBase.MDB);
							m_rd.SetClipRect(oldClip);
						}
					}
					if (pointLineSeriesBase.m_bPointsVisible)
					{
						// A bitmap point shape needs a live texture. MP is (re)filled from
						// CreateTexture when it is negative or when m_rd reports that texture as
						// disposed.
						if (pointLineSeriesBase.m_pointStyle.m_enumShape == Shape.Bitmap && (pointLineSeriesBase.m_pointStyle.MP < 0 || m_rd.IsTextureDisposed(pointLineSeriesBase.m_pointStyle.MP)))
						{
							pointLineSeriesBase.m_pointStyle.MP = m_rd.CreateTexture(pointLineSeriesBase.m_pointStyle.m_bitmapImage, pointLineSeriesBase.m_pointStyle.m_btBitmapAlphaLevel, false);
						}
						if (pointLineSeriesBase.QIB == null || legendBox.CP || scrollBarsActive)
						{
							// The point style's width, height and border width are overwritten
							// only while the shape data is built, and are restored once
							// MakeShapeListDrawData returns.
							float fWidth = pointLineSeriesBase.m_pointStyle.m_fWidth;
							float fHeight = pointLineSeriesBase.m_pointStyle.m_fHeight;
							float fBorderWidth = pointLineSeriesBase.m_pointStyle.m_fBorderWidth;
							// The point is fitted into half the icon while keeping its aspect
							// ratio. For example, with iconWidth 20, iconHeight 10 and a point of
							// 8×16, the ratio is 0.5, giving a 5×5 point. With a point of 12×6,
							// the ratio is 2, giving 10×2.5.
							float aspectRatio = fWidth / fHeight;
							if (aspectRatio < 1f)
							{
								pointLineSeriesBase.m_pointStyle.m_fWidth = 0.5f * iconWidth * aspectRatio;
								pointLineSeriesBase.m_pointStyle.m_fHeight = 0.5f * iconHeight;
							}
							else
							{
								pointLineSeriesBase.m_pointStyle.m_fWidth = 0.5f * iconWidth;
								pointLineSeriesBase.m_pointStyle.m_fHeight = 0.5f * iconHeight / aspectRatio;
							}
							// Any positive border width is drawn as exactly 2 in the icon; a zero
							// border stays zero.
							if (0f < pointLineSeriesBase.m_pointStyle.m_fBorderWidth)
							{
								pointLineSeriesBase.m_pointStyle.m_fBorderWidth = 2f;
							}
							int pointX = iconX;
							int pointY = iconCenterY;
							// Flag shapes are shifted by a quarter of a rotated vector of length
							// iconHeight. At angle 0 the rotation leaves (0, iconHeight)
							// unchanged, so with iconHeight 12 pointX stays the same and pointY
							// moves down by 3.
							if (pointLineSeriesBase.m_pointStyle.m_enumShape == Shape.Flag || pointLineSeriesBase.m_pointStyle.m_enumShape == Shape.FlagLightning)
							{
								float radians = (float)MathRoutines.DegreesAsRadians(pointLineSeriesBase.m_pointStyle.m_fAngle);
								Vector2 offset = new Vector2(0f, iconHeight);
								// SharpDX returns a Vector4 from this transform, so only its X and
								// Y are copied back into offset.
								Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(radians));
								offset.X = rotated.X / 4f;
								offset.Y = rotated.Y / 4f;
								pointX -= (int)offset.X;
								pointY += (int)offset.Y;
							}
							if (pointLineSeriesBase.m_pointStyle.m_enumShape == Shape.Bitmap && pointLineSeriesBase.m_pointStyle.MP < 0)
							{
								pointLineSeriesBase.m_pointStyle.MP = m_rd.CreateTexture(pointLineSeriesBase.m_pointStyle.m_bitmapImage, pointLineSeriesBase.m_pointStyle.m_btBitmapAlphaLevel, false);
							}
							// A single point is placed at the icon's horizontal centre (pointX +
							// iconWidth / 2). The shape data is built in place through the ref
							// field QIB.
							m_rd.MakeShapeListDrawData(ref pointLineSeriesBase.QIB, new Arction.RenderingDefinitions.PointFloat[1]
							{
								new Arction.RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY)
							}, pointLineSeriesBase.m_pointStyle.XC(), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.FillColor);
							pointLineSeriesBase.m_pointStyle.m_fWidth = fWidth;
							pointLineSeriesBase.m_pointStyle.m_fHeight = fHeight;
							pointLineSeriesBase.m_pointStyle.m_fBorderWidth = fBorderWidth;
						}
						RectangleF legendClip = FZC(legendBox, false);
						if (legendClip.Width > 0f && legendClip.Height > 0f)
						{
							RectangleF oldClip = m_rd.GetClipRect();
							// Points are always drawn with anti-aliasing on, and the earlier
							// anti-alias state is put back after the draw.
							bool antiAliasWasActive = m_rd.AntiAliasActive();
							m_rd.EnableAntiAlias(true);
							m_rd.SetClipRect(legendClip);
							m_rd.DrawWithDrawData(pointLineSeriesBase.QIB);
							m_rd.SetClipRect(oldClip);
							m_rd.EnableAntiAlias(antiAliasWasActive);
						}
					}
				}
				else if (series is LineCollection)
				{
					LineCollection lineCollection = series as LineCollection;
					// The LineCollection icon uses the same horizontal segment as the point-line
					// branch but is cached in AHB.
					if (lineCollection.AHB == null || legendBox.CP || scrollBarsActive)
					{
						global::A.JB savedJoint = lineCollection.m_lineStyle.KO;
						lineCollection.m_lineStyle.KO = global::A.JB.C;
						DrawData.Dispose(lineCollection.AHB);
						lineCollection.AHB = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[2]
						{
							new Arction.RenderingDefinitions.PointFloat(iconX, iconCenterY),
							new Arction.RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
						}, false, lineCollection.m_lineStyle.m_fWidth, lineCollection.m_lineStyle.m_enumPattern, lineCollection.m_lineStyle.m_enumAntiAliasing, lineCollection.m_lineStyle.m_color.ToArgb(), (LineJointMitering)lineCollection.m_lineStyle.KO, true, false);
						lineCollection.m_lineStyle.KO = savedJoint;
					}
					RectangleF legendClip = FZC(legendBox, false);
					if (legendClip.Width > 0f && legendClip.Height > 0f)
					{
						RectangleF oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(legendClip);
						m_rd.DrawWithDrawData(lineCollection.AHB);
						m_rd.SetClipRect(oldClip);
					}
				}
				else if (series is ConstantLine)
				{
					ConstantLine constantLine = series as ConstantLine;
					// The ConstantLine icon ignores the series' line width. While the data is
					// built, the width is set to iconHeight / 4 using integer division (for
					// example, iconHeight 14 gives 3). Both the width and KO are restored
					// afterwards.
					if (constantLine.MDB == null || legendBox.CP || scrollBarsActive)
					{
						global::A.JB savedJoint = constantLine.m_lineStyle.KO;
						float savedWidth = constantLine.m_lineStyle.m_fWidth;
						constantLine.m_lineStyle.m_fWidth = iconHeight / 4;
						constantLine.m_lineStyle.KO = global::A.JB.C;
						DrawData.DisposeAndNull(ref constantLine.MDB);
						constantLine.MDB = m_rd.MakeLegendIconLineDrawData(iconWidth, new Arction.RenderingDefinitions.PointFloat[2]
						{
							new Arction.RenderingDefinitions.PointFloat(iconX, iconCenterY),
							new Arction.RenderingDefinitions.PointFloat(iconX + iconWidth, iconCenterY)
						}, false, constantLine.m_lineStyle.m_fWidth, constantLine.m_lineStyle.m_enumPattern, constantLine.m_lineStyle.m_enumAntiAliasing, constantLine.m_lineStyle.m_color.ToArgb(), (LineJointMitering)constantLine.m_lineStyle.KO, true, false);
						constantLine.m_lineStyle.KO = savedJoint;
						constantLine.m_lineStyle.m_fWidth = savedWidth;
					}
					RectangleF legendClip = FZC(legendBox, false);
					if (legendClip.Width > 0f && legendClip.Height > 0f)
					{
						RectangleF oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(legendClip);
						m_rd.DrawWithDrawData(constantLine.MDB);
						m_rd.SetClipRect(oldClip);
					}
				}
				else if (series is BarSeries)
				{
					BarSeries barSeries = series as BarSeries;
					// The bar icon fill is rebuilt only when it is null or when CP is set. Unlike
					// the line branches, a visible scroll bar does not force a rebuild here.
					if (barSeries.m_fillLegendIcon == null || legendBox.CP)
					{
						if (barSeries.m_fillLegendIcon != null)
						{
							barSeries.m_fillLegendIcon.Dispose();
						}
						// A new Fill is created for the icon, and each fill property from the
						// series fill is copied onto it. The bitmap fill is a fresh FJC copy, and
						// any bitmap fill already on the new object is disposed first.
						barSeries.m_fillLegendIcon = new Fill(barSeries);
						if (barSeries.m_fillLegendIcon.m_bitmapFill != null)
						{
							barSeries.m_fillLegendIcon.m_bitmapFill.Dispose();
						}
						barSeries.m_fillLegendIcon.m_bitmapFill = BitmapFill.FJC(barSeries.m_fill.m_bitmapFill, true);
						barSeries.m_fillLegendIcon.m_bitmapSmoothingFilter = barSeries.m_fill.m_bitmapSmoothingFilter;
						barSeries.m_fillLegendIcon.m_color = barSeries.m_fill.m_color;
						barSeries.m_fillLegendIcon.m_colorGradient = barSeries.m_fill.m_colorGradient;
						barSeries.m_fillLegendIcon.m_dGradientDirection = barSeries.m_fill.m_dGradientDirection;
						barSeries.m_fillLegendIcon.m_enumGradientFillType = barSeries.m_fill.m_enumGradientFillType;
						barSeries.m_fillLegendIcon.m_enumStyle = barSeries.m_fill.m_enumStyle;
						// A bitmap fill is switched to the Stretch layout for the icon. Only the
						// copy is changed; barSeries.m_fill keeps its own layout.
						if (barSeries.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
						{
							barSeries.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					// The icon rectangle is centred vertically on iconCenterY. EZC takes it by
					// reference and returns whether anything of it is to be drawn; the whole bar
					// icon is skipped when it returns false.
					RectangleF iconRect = new RectangleF(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
					if (EZC(legendBox, ref iconRect, false))
					{
						// The fill is passed a rectangle inset by 3 pixels on each side
						// horizontally. For example, iconWidth 20 gives a 14-pixel-wide bar
						// spanning the full itemHeight.
						EWC(new Rectangle(iconX + 3, itemY, iconWidth - 6, itemHeight), barSeries.m_fillLegendIcon, true, iconRect);
						// A 2-pixel black base line is drawn under the bar. With vertical bars it
						// runs along the bottom of the item row, at itemY + itemHeight - 2.
						if (m_viewXY.BarViewOptions.Orientation == BarsOrientation.Vertical)
						{
							RectangleF oldClip = m_rd.GetClipRect();
							RectangleF legendClip = FZC(legendBox, false);
							m_rd.SetClipRect(legendClip);
							m_rd.DrawRect(new RectangleF(iconX, itemY + itemHeight - 2, iconWidth, 2f), System.Drawing.Color.Black);
							m_rd.SetClipRect(oldClip);
						}
						else
						{
							RectangleF oldClip = m_rd.GetClipRect();
							RectangleF legendClip = FZC(legendBox, false);
							m_rd.SetClipRect(legendClip);
							// With horizontal bars the base is a 2-pixel-wide upright strip,
							// iconWidth tall, centred on the row. For iconWidth 20 and itemHeight
							// 14 it starts at itemY - 3 and ends at itemY + 17.
							m_rd.DrawRect(new RectangleF(iconX + 1, itemY - (iconWidth - itemHeight) / 2, 2f, iconWidth), System.Drawing.Color.Black);
							m_rd.SetClipRect(oldClip);
						}
					}
				}
				else if (series is Band)
				{
					Band band = series as Band;
					// The band icon fill is made from the series fill only when it is still null.
					// Nothing in this branch rebuilds it later, so changes to band.m_fill are not
					// picked up here once the copy exists.
					if (band.m_fillLegendIcon == null)
					{
						band.m_fillLegendIcon = Fill.FJC(band.m_fill, true);
						if (band.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
						{
							band.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					RectangleF iconRect = new RectangleF(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
					if (EZC(legendBox, ref iconRect, false))
					{
						EWC(new Rectangle(iconX + 3, itemY, iconWidth - 6, itemHeight), band.m_fillLegendIcon, true, iconRect);
					}
				}
				else if (series is StockSeries)
				{
					StockSeries stockSeries = series as StockSeries;
					// Two cached fills are made, one each from the up and down fills, each only
					// when still null, with bitmap fills set to Stretch as in the bar branch.
					if (stockSeries.BKB == null)
					{
						stockSeries.BKB = Fill.FJC(stockSeries.m_fillUp, true);
						if (stockSeries.BKB.m_enumStyle == RectFillStyle.Bitmap)
						{
							stockSeries.BKB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					if (stockSeries.CKB == null)
					{
						stockSeries.CKB = Fill.FJC(stockSeries.m_fillDown, true);
						if (stockSeries.CKB.m_enumStyle == RectFillStyle.Bitmap)
						{
							stockSeries.CKB.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						}
					}
					RectangleF iconRect = new RectangleF(iconX, iconCenterY - iconHeight / 2, iconWidth, iconHeight);
					if (EZC(legendBox, ref iconRect, false))
					{
						// Each candle body gets half the icon width less one pixel. For example,
						// iconWidth 20 gives bodyWidth 9.
						int bodyWidth = (iconWidth - 2) / 2;
						if (stockSeries.m_style == StockStyle.Default || stockSeries.m_style == StockStyle.OptimizedCandleStick)
						{
							// For Default and OptimizedCandleStick, the up stick is centred a
							// quarter of the way across the icon, and the up body starts at iconX.
							// The down stick and down body take the same places in the right half.
							RectangleF stickRect = new RectangleF(iconX + iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1);
							if (EZC(legendBox, ref stickRect, false))
							{
								m_rd.DrawRect(stickRect, stockSeries.m_colorStickUp);
							}
							// The up body is 3/4 of iconHeight tall, starting iconHeight / 3 + 1
							// above the centre line, and is drawn with the up fill, BKB.
							EWC(new Rectangle(iconX, iconCenterY - iconHeight / 3 - 1, bodyWidth, 3 * iconHeight / 4), stockSeries.BKB, true, iconRect);
							stickRect = new RectangleF(iconX + iconWidth - iconWidth / 4 - stockSeries.m_iStickWidth / 2 - 1, itemY - 2, stockSeries.m_iStickWidth, iconHeight - 1);
							if (EZC(legendBox, ref stickRect, false))
							{
								m_rd.DrawRect(stickRect, stockSeries.m_colorStickDown);
							}
							EWC(new Rectangle(iconX + iconWidth / 2, iconCenterY - iconHeight / 3 - 1, bodyWidth, 3 * iconHeight / 4), stockSeries.CKB, true, iconRect);
						}
						else
						{
							// The other stock styles draw, in each half, a 2-pixel stick plus a
							// four-point polyline. Each polyline is built, drawn clipped to
							// iconRect and disposed on every call, so it is never cached.
							int stickX = iconX + iconWidth / 4 - 2;
							RectangleF stickRect = new RectangleF(stickX, itemY - 2, 2f, iconHeight - 1);
							if (EZC(legendBox, ref stickRect, false))
							{
								m_rd.DrawRect(stickRect, stockSeries.m_colorStickUp);
							}
							// The first polyline, in the up colour, runs from (stickX - 3, itemY +
							// iconHeight - 6) to (stickX, itemY + iconHeight - 6), then to (stickX
							// + 1, itemY + 9) and (stickX + 5, itemY + 9).
							object drawData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[4]
							{
								new Arction.RenderingDefinitions.PointFloat(stickX - 3, itemY + iconHeight - 6),
								new Arction.RenderingDefinitions.PointFloat(stickX, itemY + iconHeight - 6),
								new Arction.RenderingDefinitions.PointFloat(stickX + 1, itemY + 9),
								new Arction.RenderingDefinitions.PointFloat(stickX + 5, itemY + 9)
							}, true, 2f, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, stockSeries.m_colorStickUp.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Standard, false, false);
							RectangleF oldClip = m_rd.GetClipRect();
							m_rd.SetClipRect(iconRect);
							m_rd.DrawWithDrawData(drawData);
							DrawData.Dispose(drawData);
							m_rd.SetClipRect(oldClip);
							// The second stick sits a quarter of the width in from the right edge.
							// Its polyline, in the down colour, uses the same x steps with the y
							// values swapped: itemY + 3 at the start, then itemY + iconHeight - 6.
							stickX = iconX + iconWidth - iconWidth / 4 - 2;
							stickRect = new RectangleF(stickX, itemY - 2, 2f, iconHeight - 1);
							if (EZC(legendBox, ref stickRect, false))
							{
								m_rd.DrawRect(stickRect, stockSeries.m_colorStickDown);
							}
							drawData = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[4]
							{
								new Arction.RenderingDefinitions.PointFloat(stickX - 3, itemY + 3),
								new Arction.RenderingDefinitions.PointFloat(stickX, itemY + 3),
								new Arction.RenderingDefinitions.PointFloat(stickX + 1, itemY + iconHeight - 6),
								new Arction.RenderingDefinitions.PointFloat(stickX + 5, itemY + iconHeight - 6)
							}, true, 2f, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, stockSeries.m_colorStickDown.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Standard, false, false);
							oldClip = m_rd.GetClipRect();
							m_rd.SetClipRect(iconRect);
							m_rd.DrawWithDrawData(drawData);
							DrawData.Dispose(drawData);
							m_rd.SetClipRect(oldClip);
						}
					}
				}
				else if (series is HighLowSeriesBase)
				{
					HighLowSeriesBase highLowSeriesBase = series as HighLowSeriesBase;
					// The icon is laid out on a grid of quarter heights. For example, iconCenterY
					// 20 and iconHeight 12 give top 14, upperQuarter 17, middle 20, lowerQuarter
					// 23 and bottom 26.
					int left = iconX;
					int centerX = left + iconWidth / 2;
					int right = left + iconWidth;
					int top = iconCenterY - iconHeight / 2;
					int upperQuarter = top + iconHeight / 4;
					int middle = top + iconHeight / 2;
					int bottom = top + iconHeight;
					int lowerQuarter = bottom - iconHeight / 4;
					// The clip rectangle is 2 pixels larger than the icon in each direction. The
					// same clip holds for the triangles, lines and points below until it is
					// restored at the end of the branch.
					RectangleF iconRect = new RectangleF(left, top, iconWidth + 2, iconHeight + 2);
					if (EZC(legendBox, ref iconRect, false))
					{
						RectangleF oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(iconRect);
						Arction.RenderingDefinitions.PointFloat[] trianglePoints = new Arction.RenderingDefinitions.PointFloat[0];
						// Both shapes use twelve vertices in four triples. For HighLowSeries the
						// lower edge runs bottom, lowerQuarter, lowerQuarter; for other
						// HighLowSeriesBase types the lower edge is flat at bottom.
						if (series is HighLowSeries)
						{
							trianglePoints = new Arction.RenderingDefinitions.PointFloat[12]
							{
								new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
								new Arction.RenderingDefinitions.PointFloat(left, bottom),
								new Arction.RenderingDefinitions.PointFloat(centerX, lowerQuarter),
								new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
								new Arction.RenderingDefinitions.PointFloat(centerX, lowerQuarter),
								new Arction.RenderingDefinitions.PointFloat(centerX, top),
								new Arction.RenderingDefinitions.PointFloat(centerX, lowerQuarter),
								new Arction.RenderingDefinitions.PointFloat(right, middle),
								new Arction.RenderingDefinitions.PointFloat(centerX, top),
								new Arction.RenderingDefinitions.PointFloat(centerX, lowerQuarter),
								new Arction.RenderingDefinitions.PointFloat(right, lowerQuarter),
								new Arction.RenderingDefinitions.PointFloat(right, middle)
							};
						}
						else
						{
							trianglePoints = new Arction.RenderingDefinitions.PointFloat[12]
							{
								new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
								new Arction.RenderingDefinitions.PointFloat(left, bottom),
								new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
								new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
								new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
								new Arction.RenderingDefinitions.PointFloat(centerX, top),
								new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
								new Arction.RenderingDefinitions.PointFloat(right, bottom),
								new Arction.RenderingDefinitions.PointFloat(centerX, top),
								new Arction.RenderingDefinitions.PointFloat(centerX, top),
								new Arction.RenderingDefinitions.PointFloat(right, bottom),
								new Arction.RenderingDefinitions.PointFloat(right, middle)
							};
						}
						int pointCount = trianglePoints.Length;
						System.Drawing.Color[] pointColors = new System.Drawing.Color[pointCount];
						for (int i = 0; i < pointCount; i++)
						{
							// Each vertex gets a percentage of its height above the bottom edge.
							// Using the grid example, bottom gives 0, upperQuarter gives 75 and
							// top gives 100. That percentage is passed to CalculateGradient with
							// the fill's two colours.
							double percentage = 100f * ((float)(bottom - trianglePoints[i].Y) / iconHeight);
							pointColors[i] = ExtensionsClass.CalculateGradient(highLowSeriesBase.m_fill.m_color, highLowSeriesBase.m_fill.m_colorGradient, percentage);
						}
						bool antiAliasWasActive = m_rd.AntiAliasActive();
						m_rd.EnableAntiAlias(true);
						DrawData triangleData = null;
						m_rd.MakeTriangleDrawData(ref triangleData, trianglePoints, pointColors, false);
						m_rd.DrawWithDrawData(triangleData);
						// The triangle data is rebuilt and disposed on every call; only the lines
						// and points of this branch are cached.
						DrawData.Dispose(triangleData);
						// The low line is drawn only for HighLowSeries. It goes from the
						// bottom-left corner through (centerX, lowerQuarter) to the right edge.
						if (highLowSeriesBase.m_bLineVisibleLow && series is HighLowSeries)
						{
							if (highLowSeriesBase.PEB == null || legendBox.CP || scrollBarsActive)
							{
								global::A.JB savedJoint = highLowSeriesBase.m_lineStyleLow.KO;
								highLowSeriesBase.m_lineStyleLow.KO = global::A.JB.C;
								float savedWidth = highLowSeriesBase.m_lineStyleLow.m_fWidth;
								// Line widths above 2 are capped at 2 for the icon, and the real
								// width is restored after the data is built.
								if (savedWidth > 2f)
								{
									highLowSeriesBase.m_lineStyleLow.m_fWidth = 2f;
								}
								DrawData.Dispose(highLowSeriesBase.PEB);
								highLowSeriesBase.PEB = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[3]
								{
									new Arction.RenderingDefinitions.PointFloat(left, bottom),
									new Arction.RenderingDefinitions.PointFloat(centerX, lowerQuarter),
									new Arction.RenderingDefinitions.PointFloat(right, lowerQuarter)
								}, false, highLowSeriesBase.m_lineStyleLow.m_fWidth, highLowSeriesBase.m_lineStyleLow.m_enumPattern, highLowSeriesBase.m_lineStyleLow.m_iPatternScale, highLowSeriesBase.m_lineStyleLow.m_enumAntiAliasing, highLowSeriesBase.m_lineStyleLow.m_color.ToArgb(), (LineJointMitering)highLowSeriesBase.m_lineStyleLow.KO, true, false);
								highLowSeriesBase.m_lineStyleLow.KO = savedJoint;
								highLowSeriesBase.m_lineStyleLow.m_fWidth = savedWidth;
							}
							m_rd.DrawWithDrawData(highLowSeriesBase.PEB);
						}
						// The high line goes from (left, upperQuarter) through (centerX, top) to
						// (right, middle), and is cached in MDB under the same rebuild rule.
						if (highLowSeriesBase.m_bLineVisible)
						{
							if (highLowSeriesBase.MDB == null || legendBox.CP || scrollBarsActive)
							{
								global::A.JB savedJoint = highLowSeriesBase.m_lineStyle.KO;
								float savedWidth = highLowSeriesBase.m_lineStyle.m_fWidth;
								if (2f < savedWidth)
								{
									highLowSeriesBase.m_lineStyle.m_fWidth = 2f;
								}
								highLowSeriesBase.m_lineStyle.KO = global::A.JB.C;
								DrawData.Dispose(highLowSeriesBase.MDB);
								highLowSeriesBase.MDB = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[3]
								{
									new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
									new Arction.RenderingDefinitions.PointFloat(centerX, top),
									new Arction.RenderingDefinitions.PointFloat(right, middle)
								}, false, highLowSeriesBase.m_lineStyle.m_fWidth, highLowSeriesBase.m_lineStyle.m_enumPattern, highLowSeriesBase.m_lineStyle.m_iPatternScale, highLowSeriesBase.m_lineStyle.m_enumAntiAliasing, highLowSeriesBase.m_lineStyle.m_color.ToArgb(), (LineJointMitering)highLowSeriesBase.m_lineStyle.KO, true, false);
								highLowSeriesBase.m_lineStyle.KO = savedJoint;
								highLowSeriesBase.m_lineStyle.m_fWidth = savedWidth;
							}
							m_rd.DrawWithDrawData(highLowSeriesBase.MDB);
						}
						// Low and high points are sized against half the icon width rather than
						// the full width. For example, iconWidth 20 gives a 5×5 box for a square
						// point.
						float halfIconWidth = iconWidth / 2f;
						if (highLowSeriesBase.m_bPointsVisibleLow)
						{
							if (highLowSeriesBase.m_pointStyleLow.m_enumShape == Shape.Bitmap && (highLowSeriesBase.m_pointStyleLow.J < 0 || m_rd.IsTextureDisposed(highLowSeriesBase.m_pointStyleLow.J)))
							{
								highLowSeriesBase.m_pointStyleLow.J = m_rd.CreateTexture(highLowSeriesBase.m_pointStyleLow.m_bitmapImage, highLowSeriesBase.m_pointStyleLow.m_btBitmapAlphaLevel, false);
							}
							if (highLowSeriesBase.QEB == null || legendBox.CP || scrollBarsActive)
							{
								float savedWidth = highLowSeriesBase.m_pointStyleLow.m_fWidth;
								float savedHeight = highLowSeriesBase.m_pointStyleLow.m_fHeight;
								float savedBorderWidth = highLowSeriesBase.m_pointStyle.m_fBorderWidth;
								float aspectRatio = savedWidth / savedHeight;
								if (aspectRatio < 1f)
								{
									highLowSeriesBase.m_pointStyleLow.m_fWidth = 0.5f * halfIconWidth * aspectRatio;
									highLowSeriesBase.m_pointStyleLow.m_fHeight = 0.5f * halfIconWidth;
								}
								else
								{
									highLowSeriesBase.m_pointStyleLow.m_fWidth = 0.5f * halfIconWidth;
									highLowSeriesBase.m_pointStyleLow.m_fHeight = 0.5f * halfIconWidth / aspectRatio;
								}
								if (0f < savedBorderWidth)
								{
									highLowSeriesBase.m_pointStyle.m_fBorderWidth = 2f;
								}
								int pointX = iconX;
								int pointY = iconCenterY;
								if (highLowSeriesBase.m_pointStyleLow.m_enumShape == Shape.Flag || highLowSeriesBase.m_pointStyleLow.m_enumShape == Shape.FlagLightning)
								{
									float radians = (float)MathRoutines.DegreesAsRadians(highLowSeriesBase.m_pointStyleLow.m_fAngle);
									Vector2 offset = new Vector2(0f, iconHeight);
									Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(radians));
									offset.X = rotated.X / 4f;
									offset.Y = rotated.Y / 4f;
									pointX -= (int)offset.X;
									// For flag shapes, the low point gets 4 pixels less vertical
									// offset than the high point gets.
									pointY += (int)offset.Y - 4;
								}
								if (highLowSeriesBase.m_pointStyleLow.m_enumShape == Shape.Bitmap && highLowSeriesBase.m_pointStyleLow.J < 0)
								{
									highLowSeriesBase.m_pointStyleLow.J = m_rd.CreateTexture(highLowSeriesBase.m_pointStyleLow.m_bitmapImage, highLowSeriesBase.m_pointStyleLow.m_btBitmapAlphaLevel, false);
								}
								// The low point is placed at the bottom edge of the icon (pointY +
								// iconHeight / 2) and cached in QEB.
								m_rd.MakeShapeListDrawData(ref highLowSeriesBase.QEB, new Arction.RenderingDefinitions.PointFloat[1]
								{
									new Arction.RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY + iconHeight / 2)
								}, highLowSeriesBase.m_pointStyleLow.XC(), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.FillColor);
								highLowSeriesBase.m_pointStyleLow.m_fWidth = savedWidth;
								highLowSeriesBase.m_pointStyleLow.m_fHeight = savedHeight;
								highLowSeriesBase.m_pointStyle.m_fBorderWidth = savedBorderWidth;
							}
							m_rd.DrawWithDrawData(highLowSeriesBase.QEB);
						}
						if (highLowSeriesBase.m_bPointsVisibleHigh)
						{
							if (highLowSeriesBase.m_pointStyleHigh.m_enumShape == Shape.Bitmap && (highLowSeriesBase.m_pointStyleHigh.J < 0 || m_rd.IsTextureDisposed(highLowSeriesBase.m_pointStyleHigh.J)))
							{
								highLowSeriesBase.m_pointStyleHigh.J = m_rd.CreateTexture(highLowSeriesBase.m_pointStyleHigh.m_bitmapImage, highLowSeriesBase.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
							}
							if (highLowSeriesBase.QIB == null || legendBox.CP || scrollBarsActive)
							{
								float savedWidth = highLowSeriesBase.m_pointStyleHigh.m_fWidth;
								float savedHeight = highLowSeriesBase.m_pointStyleHigh.m_fHeight;
								float savedBorderWidth = highLowSeriesBase.m_pointStyleHigh.m_fBorderWidth;
								float aspectRatio = savedWidth / savedHeight;
								if (aspectRatio < 1f)
								{
									highLowSeriesBase.m_pointStyleHigh.m_fWidth = 0.5f * halfIconWidth * aspectRatio;
									highLowSeriesBase.m_pointStyleHigh.m_fHeight = 0.5f * halfIconWidth;
								}
								else
								{
									highLowSeriesBase.m_pointStyleHigh.m_fWidth = 0.5f * halfIconWidth;
									highLowSeriesBase.m_pointStyleHigh.m_fHeight = 0.5f * halfIconWidth / aspectRatio;
								}
								if (0f < savedBorderWidth)
								{
									highLowSeriesBase.m_pointStyleHigh.m_fBorderWidth = 2f;
								}
								int pointX = iconX;
								int pointY = iconCenterY;
								if (highLowSeriesBase.m_pointStyleHigh.m_enumShape == Shape.Flag || highLowSeriesBase.m_pointStyleHigh.m_enumShape == Shape.FlagLightning)
								{
									float radians = (float)MathRoutines.DegreesAsRadians(highLowSeriesBase.m_pointStyleHigh.m_fAngle);
									Vector2 offset = new Vector2(0f, iconHeight);
									Vector4 rotated = Vector2.Transform(offset, Matrix.RotationZ(radians));
									offset.X = rotated.X / 4f;
									offset.Y = rotated.Y / 4f;
									pointX -= (int)offset.X;
									pointY += (int)offset.Y;
								}
								if (highLowSeriesBase.m_pointStyleHigh.m_enumShape == Shape.Bitmap && highLowSeriesBase.m_pointStyleHigh.J < 0)
								{
									highLowSeriesBase.m_pointStyleHigh.J = m_rd.CreateTexture(highLowSeriesBase.m_pointStyleHigh.m_bitmapImage, highLowSeriesBase.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
								}
								// The high point is placed at the top edge of the icon (pointY -
								// iconHeight / 2) and cached in QIB.
								m_rd.MakeShapeListDrawData(ref highLowSeriesBase.QIB, new Arction.RenderingDefinitions.PointFloat[1]
								{
									new Arction.RenderingDefinitions.PointFloat(pointX + iconWidth / 2, pointY - iconHeight / 2)
								}, highLowSeriesBase.m_pointStyleHigh.XC(), true, false, null, Arction.RenderingDefinitions.PointColoringTarget.FillColor);
								highLowSeriesBase.m_pointStyleHigh.m_fWidth = savedWidth;
								highLowSeriesBase.m_pointStyleHigh.m_fHeight = savedHeight;
								highLowSeriesBase.m_pointStyleHigh.m_fBorderWidth = savedBorderWidth;
							}
							m_rd.DrawWithDrawData(highLowSeriesBase.QIB);
						}
						// Anti-aliasing was switched on before the triangles and stays on for
						// every line and point in this branch. Only here is the earlier state
						// restored, together with the clip.
						m_rd.EnableAntiAlias(antiAliasWasActive);
						m_rd.SetClipRect(oldClip);
					}
				}
				else if (series is PolygonSeries)
				{
					PolygonSeries polygonSeries = series as PolygonSeries;
					int left = iconX;
					int centerX = left + iconWidth / 2;
					int right = left + iconWidth;
					int top = iconCenterY - iconHeight / 2;
					int upperQuarter = top + iconHeight / 4;
					int middle = top + iconHeight / 2;
					int bottom = top + iconHeight;
					int lowerQuarter = bottom - iconHeight / 4;
					// The polygon icon uses the same quarter-height grid and enlarged clip as the
					// high-low branch, with a fixed twelve-vertex shape.
					RectangleF iconRect = new RectangleF(left, top, iconWidth + 2, iconHeight + 2);
					if (EZC(legendBox, ref iconRect, false))
					{
						RectangleF oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(iconRect);
						Arction.RenderingDefinitions.PointFloat[] trianglePoints = new Arction.RenderingDefinitions.PointFloat[12]
						{
							new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
							new Arction.RenderingDefinitions.PointFloat(left, bottom),
							new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
							new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
							new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
							new Arction.RenderingDefinitions.PointFloat(centerX, top),
							new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
							new Arction.RenderingDefinitions.PointFloat(right, middle),
							new Arction.RenderingDefinitions.PointFloat(centerX, top),
							new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
							new Arction.RenderingDefinitions.PointFloat(right, lowerQuarter),
							new Arction.RenderingDefinitions.PointFloat(right, middle)
						};
						int pointCount = trianglePoints.Length;
						System.Drawing.Color[] pointColors = new System.Drawing.Color[pointCount];
						for (int j = 0; j < pointCount; j++)
						{
							double percentage = 100f * ((float)(bottom - trianglePoints[j].Y) / iconHeight);
							pointColors[j] = ExtensionsClass.CalculateGradient(polygonSeries.m_fill.m_color, polygonSeries.m_fill.m_colorGradient, percentage);
						}
						bool antiAliasWasActive = m_rd.AntiAliasActive();
						m_rd.EnableAntiAlias(true);
						DrawData triangleData = null;
						m_rd.MakeTriangleDrawData(ref triangleData, trianglePoints, pointColors, false);
						m_rd.DrawWithDrawData(triangleData);
						DrawData.Dispose(triangleData);
						// The border is a closed seven-point outline that starts and ends at
						// (left, bottom). It is cached in BHB, rebuilt under the same conditions
						// as the other line caches, and its width is capped at 2.
						if (polygonSeries.m_bBorderVisible)
						{
							if (polygonSeries.BHB == null || legendBox.CP || scrollBarsActive)
							{
								DrawData.Dispose(polygonSeries.BHB);
								global::A.JB savedJoint = polygonSeries.m_lineStyle.KO;
								polygonSeries.m_lineStyle.KO = global::A.JB.C;
								float savedWidth = polygonSeries.m_lineStyle.m_fWidth;
								if (savedWidth > 2f)
								{
									polygonSeries.m_lineStyle.m_fWidth = 2f;
								}
								polygonSeries.BHB = m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[7]
								{
									new Arction.RenderingDefinitions.PointFloat(left, bottom),
									new Arction.RenderingDefinitions.PointFloat(left, upperQuarter),
									new Arction.RenderingDefinitions.PointFloat(centerX, top),
									new Arction.RenderingDefinitions.PointFloat(right, middle),
									new Arction.RenderingDefinitions.PointFloat(right, lowerQuarter),
									new Arction.RenderingDefinitions.PointFloat(centerX, bottom),
									new Arction.RenderingDefinitions.PointFloat(left, bottom)
								}, false, polygonSeries.m_lineStyle.m_fWidth, polygonSeries.m_lineStyle.m_enumPattern, polygonSeries.m_lineStyle.m_iPatternScale, polygonSeries.m_lineStyle.m_enumAntiAliasing, polygonSeries.m_lineStyle.m_color.ToArgb(), (LineJointMitering)polygonSeries.m_lineStyle.KO, true, false);
								polygonSeries.m_lineStyle.KO = savedJoint;
								polygonSeries.m_lineStyle.m_fWidth = savedWidth;
							}
							// Anti-aliasing is already on from the fill draw above; the else
							// branch only switches it on again before the border draw. The earlier
							// state is restored after either path.
							if (polygonSeries.m_lineStyle.m_enumAntiAliasing == Arction.RenderingDefinitions.LineAntialias.None)
							{
								m_rd.DrawWithDrawData(polygonSeries.BHB);
							}
							else
							{
								m_rd.EnableAntiAlias(true);
								m_rd.DrawWithDrawData(polygonSeries.BHB);
							}
						}
						m_rd.EnableAntiAlias(antiAliasWasActive);
						m_rd.SetClipRect(oldClip);
					}
				}
			}
			RectangleF textBounds = RectangleF.Empty;
			// The title colour is replaced by the highlight colour in two cases: when the series'
			// mouse state is IdleMouseOver and the legend has title highlighting enabled, or
			// whenever IsHighlighted() is true.
			LegendBoxXY legendBoxXY = legendBox as LegendBoxXY;
			if ((series.LO == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBoxXY.m_bHighlightSeriesWhenMouseOverTitle) || series.IsHighlighted())
			{
				titleColor = legendBoxXY.m_colorHighlightSeriesTitle;
			}
			// The Width and Height of the Rectangle from BG.Invoke set the size of the title
			// rectangle before EZC is applied.
			Rectangle titleSize = BG.Invoke(title, font);
			RectangleF titleRect = new RectangleF(titleX, titleY, titleSize.Width, titleSize.Height);
			if (EZC(legendBox, ref titleRect, false))
			{
				// When EZC has left the rectangle narrower than the measured title, CZC is given
				// the title, font, BG and the rectangle by reference, so both the text and the
				// rectangle may change before they are queued.
				if (titleRect.Width < titleSize.Width)
				{
					CZC(ref title, font, BG, ref titleRect, titleX);
				}
				// The title is appended to textItems rather than drawn now. The title rectangle
				// after EZC is stored in series.XV.C.
				textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, title, new Arction.RenderingDefinitions.PointFloat(titleX, titleY), font, titleColor, Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far, 0.0, ref textBounds));
				series.XV.C = new Rectangle((int)titleRect.X, (int)titleRect.Y, (int)titleRect.Width, (int)titleRect.Height);
			}
			else
			{
				// A title that EZC rejects leaves series.XV.C empty.
				series.XV.C = Rectangle.Empty;
			}
			// When showCheckBox is false, series.XV.A is left as it was.
			if (showCheckBox)
			{
				// The check box is a square whose side equals itemHeight, placed at the start of
				// the item row at (checkBoxX, itemY).
				RectangleF checkBoxRect = new RectangleF(checkBoxX, itemY, itemHeight, itemHeight);
				if (EZC(legendBox, ref checkBoxRect, false))
				{
					RectangleF oldClip = m_rd.GetClipRect();
					m_rd.SetClipRect(checkBoxRect);
					// The check mark state comes from series.m_bVisible. Drawing is clipped to the
					// rectangle left by EZC, and the previous clip is restored.
					m_rd.DrawCheckBox(checkBoxX, itemY, itemHeight, legendBox.QQ, series.m_bVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
					m_rd.SetClipRect(oldClip);
					series.XV.A = new Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
					// The method returns here once the check-box rectangle has been stored; the
					// line after it runs only when EZC rejects the check box.
					return;
				}
				series.XV.A = Rectangle.Empty;
			}
		}
	}
}
