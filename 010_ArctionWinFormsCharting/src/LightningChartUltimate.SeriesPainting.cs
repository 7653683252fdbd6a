/*
 * Paints the chart's filled and bordered shapes on the renderer held in m_rd: map regions masked
 * through the stencil, map intensity labels, the graph area background, the margin border, and
 * rectangles or bitmaps for fills, event markers and axes. Every drawing method saves the render
 * state it changes, such as the clip rectangle, anti-aliasing, sampler filters or fill color, and
 * sets it back once its draw is done. Bitmap fills share one path: a texture is built lazily from
 * the fill's image and kept in its J field, then drawn as a rotated textured rectangle.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
	{
		/// <summary>
		/// Draws one map region. The fill is clipped to the region's outline through the stencil,
		/// and the outline lines are drawn after it. drawNormal selects the normal fill,
		/// drawMouseOver allows the highlight fill, and drawOutLines allows the border lines.
		/// </summary>
		private void DrawMapLayer(Maps.Map map, Maps.MapLayer layer, bool drawNormal, bool drawOutLines, bool drawMouseOver, Maps.Region region)
		{
			// The fill block also runs when drawNormal is false, but only for the region that
			// equals map.WOB. If WOB is null, a region with drawNormal false gets no fill at all.
			if (drawNormal || (map.WOB != null && region == map.WOB))
			{
				if (region.DQB != null)
				{
					Fill fillArea = null;
					bool antialiasFill = false;
					// Layer types that no case matches leave fillArea null and anti-aliasing off.
					switch (layer.m_layerType)
					{
						case Maps.MapLayer.LayerType.Lake:
							fillArea = map.m_lakeOptions.m_fill;
							antialiasFill = map.m_lakeOptions.m_bAntialiasFill;
							break;
						case Maps.MapLayer.LayerType.Land:
							fillArea = map.m_landOptions.m_fill;
							antialiasFill = map.m_landOptions.m_bAntialiasFill;
							break;
						case Maps.MapLayer.LayerType.Other:
							fillArea = map.m_otherOptions.m_fill;
							antialiasFill = map.m_otherOptions.m_bAntialiasFill;
							break;
					}

					m_rd.EnableAntiAlias(antialiasFill);

					// The stencil is cleared, the region's DQB shape is written into it, and then
					// each BQB entry whose CQB flag is true is removed from it. Every fill that
					// follows is drawn only where the stencil remains set.
					m_rd.ClearStencil(AF, 0);
					region.DQB.MarkVertexDataDirty();
					m_rd.DrawDataAsStencil(region.DQB);

					if (region.CQB != null && region.CQB.Length > 0)
					{
						for (int n = 0; n < region.CQB.Length; n++)
						{
							if (region.CQB[n])
							{
								m_rd.ClearDataFromStencil(region.BQB[n]);
							}
						}
					}

					Maps.RegionLayer rLayer = layer as Maps.RegionLayer;
					// This is the region's bounding box. For example, DrawMinX 10 and DrawMaxX 110
					// give a width of 100. The stencil trims the box to the region's real shape.
					RectangleF drawRect = new RectangleF(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);

					m_rd.EnableAntiAlias(antialiasFill);

					// The color and gradient type of this.an are saved here. The color is written back
					// only in the highlight-only path, the gradient type on every path. The highlight is
					// drawn as a solid color.
					Color fillColor = this.an.m_color;
					GradientFill fillGradient = this.an.m_enumGradientFillType;
					this.an.m_enumGradientFillType = GradientFill.Solid;

					if (drawNormal)
					{
						// With Individual style the region's own m_fillArea is used. With Options
						// style the fill chosen above for the layer type is used.
						if (rLayer.m_drawStyleRegion == Maps.Map.DrawStyle.Individual)
						{
							if (region.m_fillArea.T is Arction.RenderingEngine.DrawData)
							{
								region.m_fillArea.T.MarkVertexDataDirty();
							}
							if (region.m_fillArea.U is Arction.RenderingEngine.DrawData)
							{
								region.m_fillArea.U.MarkVertexDataDirty();
							}
							DrawFill(drawRect, region.m_fillArea, false, RectangleF.Empty);
						}
						else if (rLayer.m_drawStyleRegion == Maps.Map.DrawStyle.Options)
						{
							if (fillArea.T is Arction.RenderingEngine.DrawData)
							{
								fillArea.T.MarkVertexDataDirty();
							}
							if (fillArea.U is Arction.RenderingEngine.DrawData)
							{
								fillArea.U.MarkVertexDataDirty();
							}
							DrawFill(drawRect, fillArea, false, RectangleF.Empty);
						}
					}
					else
					{
						// Highlight-only path: the color of this.an keeps its RGB but takes its
						// alpha from YI.
						this.an.m_color = Color.FromArgb(YI, this.an.m_color);
						this.an.m_enumGradientFillType = GradientFill.Solid;
					}

					if (this.an.T is Arction.RenderingEngine.DrawData)
					{
                        an.T.MarkVertexDataDirty();
					}
					if (this.an.U is Arction.RenderingEngine.DrawData)
					{
                        an.U.MarkVertexDataDirty();
					}

					// The extra fill from this.an is drawn only over the region equal to map.WOB,
					// and only when highlighting is enabled and drawMouseOver is set.
					if ((map.WOB == region) && (map.m_mouseOverHighLight != MouseOverHighlight.None) && drawMouseOver)
					{
						DrawFill(drawRect, this.an, false, RectangleF.Empty);
					}

					// The saved values are restored here so that the edits to this.an do not reach
					// later regions or other users of it.
					if (!drawNormal)
					{
						this.an.m_color = fillColor;
					}
					this.an.m_enumGradientFillType = fillGradient;
					// The stencil is turned off here so that outlines and later drawing are not
					// masked.
					m_rd.DisableStencil();
				}
			}

			// Outlines are drawn only when the region has at least one AQB line, and only for
			// RegionLayer layers.
			if (drawOutLines && region.AQB.Length != 0)
			{
				m_rd.DisableStencil();

				if (!(layer is Maps.RegionLayer))
				{
					return;
				}

				bool antialiasLine = false;

				if (layer is Maps.RegionLayer)
				{
					Maps.RegionLayer rLayer = layer as Maps.RegionLayer;
					// Outline anti-aliasing follows the same Options or Individual choice as the
					// fill. It is on only when the chosen line style is LineAntialias.Normal.
					if (rLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options)
					{
						switch (layer.m_layerType)
						{
							case Maps.MapLayer.LayerType.Lake:
								antialiasLine = (map.m_lakeOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
							case Maps.MapLayer.LayerType.Land:
								antialiasLine = (map.m_landOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
							case Maps.MapLayer.LayerType.Other:
								antialiasLine = (map.m_otherOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
						}
					}
					else if (rLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual)
					{
						antialiasLine = (region.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
					}
				}

				int lineCount = region.AQB.Length;
				m_rd.EnableAntiAlias(antialiasLine);

				// For the highlighted region the lines are temporarily recolored to the line color
				// of the layer type. This happens whatever the value of drawMouseOver. If the
				// layer type matches none of the three, the color of this.an is used.
				if ((map.WOB == region && map.m_mouseOverHighLight != MouseOverHighlight.None))
				{
					int newColor = this.an.m_color.ToArgb();

					if (layer.m_layerType == Maps.MapLayer.LayerType.Lake)
					{
						newColor = map.m_lakeOptions.m_lineStyle.m_color.ToArgb();
					}
					else if (layer.m_layerType == Maps.MapLayer.LayerType.Land)
					{
						newColor = map.m_landOptions.m_lineStyle.m_color.ToArgb();
					}
					else if (layer.m_layerType == Maps.MapLayer.LayerType.Other)
					{
						newColor = map.m_otherOptions.m_lineStyle.m_color.ToArgb();
					}

					for (int i = 0; i < lineCount; i++)
					{
						// The value returned by the recolor is written back after drawing, but
						// only when it differs from newColor, so the line data keeps its earlier
						// color for the next frame.
						int currentColor = m_rd.ChangeVerticeColors2D(region.AQB[i], newColor);
						m_rd.DrawWithDrawData(region.AQB[i]);
						if (currentColor != newColor)
						{
							m_rd.ChangeVerticeColors2D(region.AQB[i], currentColor);
						}
					}
				}
				else
				{
					for (int i = 0; i < lineCount; i++)
					{
						m_rd.DrawWithDrawData(region.AQB[i]);
					}
				}
			}
		}

		/// <summary>
		/// Called before an X axis is drawn. If the map is off, or a draw optimization is set,
		/// labels are still prepared as long as m_iRenderIntensitySeriesBeforeLayerIndex is not -1.
		/// Labels are prepared only when the axis is map.ZY.
		/// </summary>
		private void XAxisOnPreDraw(Axes.AxisX axis)
		{
			Maps.Map map = this.m_viewXY.m_map;
			if (map != null)
			{
				if (map.m_mapType == Maps.Map.MapType.Off || map.m_drawOptimization != Maps.Map.DrawOptimization.None)
				{
					if (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
					{
						return;
					}
				}

				if (map.ZY == axis)
				{
					this.PrepareIntensityLabels(map);
				}
			}
		}

		/// <summary>
		/// First draws every item in SL with anti-aliasing off, then restores anti-aliasing if it
		/// was active. Next it draws the intensity labels: filtered when map.m_bOverlapLabels is
		/// false, all of them otherwise. On return anti-aliasing is left off, even if it was on at
		/// entry.
		/// </summary>
		private void PrepareIntensityLabels(Maps.Map map)
		{
			bool antiAliasControl = m_rd.AntiAliasActive();
			m_rd.EnableAntiAlias(false);

			int textureIndex = 0;
			int textureCount = this.SL.Count;
			for (; textureIndex < textureCount; textureIndex++)
			{
				m_rd.DrawWithDrawData(this.SL[textureIndex]);
			}

			if (antiAliasControl)
			{
				m_rd.EnableAntiAlias(true);
			}

			int labelCount = NL.Count;

			// The filtered lists are rebuilt only when ML is true. Otherwise the APB and BPB lists
			// kept on the map from an earlier call are drawn again unchanged.
			if (!map.m_bOverlapLabels)
			{
				if (ML)
				{
					map.APB = new List<BatchTextDrawItem>(labelCount);
					map.BPB = new List<BatchTextDrawItem>(labelCount * 8);

					List<RectangleF> drawnIntensityRects = new List<RectangleF>(labelCount);
					List<double> drawnIntensityRotations = new List<double>(labelCount);

					int drawnIntensityLabelCount = 0;
					// Filtering is greedy and follows the order of NL, so the first label is
					// always kept. A later label is kept only if MathRoutines.HB returns false
					// against every label already kept. For example, if label 2 tests true against
					// label 0, label 2 is dropped, and label 3 is then checked only against labels
					// 0 and 1.
					for (int i = 0; i < labelCount; i++)
					{
						var label = NL[i];
						var labelRect = OL[i];
						var labelRotation = PL[i];
						var labelLayerIndex = RL[i];

						var labelPointsProvider = map.GOB[labelLayerIndex];

						bool drawIntensity = false;

						for (int j = 0; j < drawnIntensityLabelCount; j++)
						{
							var drawnLabelRect = drawnIntensityRects[j];
							var drawnLabelRotation = drawnIntensityRotations[j];

							if (MathRoutines.HB(drawnLabelRect, drawnLabelRotation, labelRect, labelRotation))
							{
								drawIntensity = true;
								break;
							}
						}

						if (!drawIntensity)
						{
							map.APB.Add(label);
							drawnIntensityRects.Add(labelRect);
							drawnIntensityRotations.Add(labelRotation);

							// The HFD items of each kept label go to BPB. BPB's capacity is eight
							// items per label.
							map.BPB.AddRange(QL[i].HFD(label));

							drawnIntensityLabelCount++;
						}
					}
				}

				// BPB is drawn before APB, so the kept labels appear on top of their HFD items.
				if (map.BPB != null)
				{
					if (map.BPB.Count > 0)
					{
						m_rd.DrawRotatedStringBatch(map.BPB, false);
					}

					m_rd.DrawRotatedStringBatch(map.APB, false);
				}
			}
			else
			{
				// When overlap is allowed no filtering is done. The HFD items of every label are
				// drawn, then the whole NL list.
				var batchItems = new List<BatchTextDrawItem>(labelCount * 8);

				for (int i = 0; i < labelCount; i++)
				{
					var label = NL[i];
					var labelRect = OL[i];
					var labelLayerIndex = RL[i];

					batchItems.AddRange(QL[i].HFD(label));
				}

				if (0 < batchItems.Count)
				{
					m_rd.DrawRotatedStringBatch(batchItems, false);
				}

				m_rd.DrawRotatedStringBatch(NL, false);
			}

			// ar is incremented only while Blink highlighting is active and map.WOB is set.
			if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink && m_viewXY.m_map.WOB != null)
			{
				this.ar++;
			}

			m_rd.EnableAntiAlias(false);
		}

		/// <summary>
		/// Fills the graph area ZT with m_fillGraph, clipped to AU. Nothing is drawn when there is
		/// no fill or its style is Transparent.
		/// </summary>
		private void DrawGraphAreaFill()
		{
			if (m_viewXY != null)
			{
				RectangleF r = m_viewXY.ZT;

				if (m_viewXY.m_fillGraph != null && m_viewXY.m_fillGraph.m_enumStyle != RectFillStyle.Transparent)
				{
					DrawFill(
						new RectangleF(m_viewXY.ZT.X, m_viewXY.ZT.Y, m_viewXY.ZT.Width, m_viewXY.ZT.Height),
						m_viewXY.m_fillGraph,
						true,
						m_viewXY.AU);
				}
			}
		}

		private void DrawMarginBorder()
		{
			if (m_viewXY.m_tbMarginBorder != null)
			{
				// The border is skipped when NFC returns false.
				if (!m_viewXY.m_tbMarginBorder.NFC())
				{
					return;
				}

				float l = 1;

				// The eight points are listed as four pairs, one pair per edge. Right and bottom
				// coordinates are pulled in by one pixel to keep the lines inside ZT.
				Arction.RenderingDefinitions.PointFloat[] points =
				{
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Left, this.m_viewXY.ZT.Top),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Right - l, this.m_viewXY.ZT.Top),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Left, this.m_viewXY.ZT.Bottom - l),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Right, this.m_viewXY.ZT.Bottom - l),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Left, this.m_viewXY.ZT.Top),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Left, this.m_viewXY.ZT.Bottom - l),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Right - l, this.m_viewXY.ZT.Top),
						new Arction.RenderingDefinitions.PointFloat(this.m_viewXY.ZT.Right - l, this.m_viewXY.ZT.Bottom - l),
					};

				m_rd.EnableAntiAlias(false);
				// The line data is built, drawn and disposed on every call, so nothing is cached
				// between frames.
				object
				lineData = m_rd.MakeLineDrawData(points, true, 1.0f, (Arction.RenderingDefinitions.LinePattern)(-1), 1, Arction.RenderingDefinitions.LineAntialias.None, m_viewXY.m_tbMarginBorder.m_Color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.None, true, false);
				m_rd.DrawWithDrawData(lineData);
				Arction.RenderingEngine.DrawData.Dispose(lineData);
			}
		}

		/// <summary>
		/// Fills rect with fill, optionally clipping to clipRect. JMC draws the base fill first;
		/// for the Bitmap style the texture is then drawn over it. Each clip change is undone right
		/// after its draw.
		/// </summary>
		private void DrawFill(RectangleF rect, Fill fill, bool applyClipping, RectangleF clipRect)
		{
			if (m_rd == null || fill == null)
			{
				return;
			}

			if (fill.m_enumStyle == RectFillStyle.Transparent)
			{
				return;
			}

			RectangleF oldClipRect = RectangleF.Empty;
			if (applyClipping)
			{
				oldClipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(clipRect);
			}

			this.JMC(rect, 0.0, fill, true, applyClipping);

			if (applyClipping)
			{
				m_rd.SetClipRect(oldClipRect);
			}

			//bitmap 
			if (fill.m_enumStyle == RectFillStyle.Bitmap)
			{
				RectangleF oldClipRectBitmap = new RectangleF();
				if (applyClipping)
				{
					oldClipRectBitmap = m_rd.GetClipRect();
					m_rd.SetClipRect(clipRect);
				}

				// The texture is created again if J is negative or IsTextureDisposed reports it
				// gone. The new handle is stored back into J, so later draws reuse it.
				if (fill.m_bitmapFill.J < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.J))
				{
					fill.m_bitmapFill.J = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
				}

				// The destination rectangle is truncated to whole pixels. For example, a rect at X
				// 10.7 with width 99.6 gives X 10 and width 99.
				Rectangle recti = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

				// Smoothing filters are applied only when anti-aliasing is enabled. They are reset
				// to None afterwards so that later texture draws are not filtered.
				if (this.m_renderOptions.m_uiAntiAliasLevel != 0)
				{
					m_rd.SetSamplerState(0, SamplerState.MinFilter, fill.m_bitmapSmoothingFilter);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, fill.m_bitmapSmoothingFilter);
				}

				this.PE = m_rd.DrawRotatedTexturedRect(
						recti,
						rect,
						fill.m_bitmapFill.J,
						fill.m_bitmapFill.m_enumLayout,
						fill.m_bitmapFill.F,
						fill.m_bitmapFill.H,
						fill.m_bitmapFill.m_imageTintColor,
						0.0,
						0);

				if (this.m_renderOptions.m_uiAntiAliasLevel != 0)
				{
					m_rd.SetSamplerState(0, SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.None);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.None);
				}

				if (applyClipping)
				{
					m_rd.SetClipRect(oldClipRectBitmap);
				}
			}
		}

		/// <summary>
		/// Rotated fill with an optional border, in this order: base fill through JMC, then the
		/// bitmap, then the border on top. It returns early when the fill is Transparent and there
		/// is no border to draw, meaning the border type is None or its width is zero or less.
		/// </summary>
		internal void DrawFill(RectangleF rect, PointFloat bitmapViewPosition, Fill fill, bool clipToChart, RectangleF imageContainerViewRect, double rotation, BorderType border, float borderWidth, Color borderColor, Color borderColor2, bool drawBitmap)
		{
			if (m_rd == null)
			{
				return;
			}

			if (fill.m_enumStyle == RectFillStyle.Transparent && border == BorderType.None)
			{
				return;
			}

			if ((border == BorderType.None || borderWidth <= 0) && fill.m_enumStyle == RectFillStyle.Transparent)
			{
				return;
			}

			RectangleF oldClipRect = new RectangleF();
			if (clipToChart)
			{
				oldClipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(imageContainerViewRect);
			}

			//draw fill color
			if (fill.m_enumStyle != RectFillStyle.Transparent)
			{
				// The last argument is the inverse of drawBitmap and is passed on to JMC.
				JMC(rect, bitmapViewPosition, rotation, fill, true, !drawBitmap);
			}

			Arction.RenderingDefinitions.SizeFloat size = new Arction.RenderingDefinitions.SizeFloat(rect.Width, rect.Height);

			if (border != BorderType.None && 0 < borderWidth)
			{
				// For Inner borders the bitmap size is raised to at least one pixel on each axis.
				// For example, a 0.4 by 30 rect becomes 1 by 30. The adjusted size is used only by
				// the bitmap draw below.
				if (border == BorderType.Inner)
				{
					//handle 1 pixel wide/tall images
					if (rect.Width < 1 && rect.Height < 1)
					{
						size = new Arction.RenderingDefinitions.SizeFloat(1, 1);
					}
					else if (rect.Width < 1)
					{
						size = new Arction.RenderingDefinitions.SizeFloat(1, rect.Height);
					}
					else if (rect.Height < 1)
					{
						size = new Arction.RenderingDefinitions.SizeFloat(rect.Width, 1);
					}
				}
			}

			if (clipToChart)
			{
				m_rd.SetClipRect(oldClipRect);
			}

			//bitmap 
			if (fill.m_enumStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null)
			{
				RectangleF oldClipRectBitmap = new RectangleF();
				if (clipToChart)
				{
					oldClipRectBitmap = m_rd.GetClipRect();
					m_rd.SetClipRect(imageContainerViewRect);
				}

				if (fill.m_bitmapFill.J < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.J))
				{
					fill.m_bitmapFill.J = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
				}

				bool bitmapSmoothingFilterSet = fill.m_bitmapSmoothingFilter != BitmapSmoothing.None && this.m_renderOptions.m_uiAntiAliasLevel != 0;

				if (bitmapSmoothingFilterSet)
				{
					m_rd.SetSamplerState(0, SamplerState.MinFilter, fill.m_bitmapSmoothingFilter);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, fill.m_bitmapSmoothingFilter);
				}

				// With an Inner border, its width is passed to the bitmap draw so the image and
				// the border fit together inside rect. For other border types zero is passed.
				float borderWidthAsInner = 0; //only needed for border mode inner; to keep border whole inside the image
				if (border == BorderType.Inner)
				{
					borderWidthAsInner = borderWidth;
				}

				// Center layout starts at the rect's center. It then shifts by the rotation
				// anchor's distance from (0.5, 0.5), scaled by rect size. For a 100 by 50 rect
				// with bitmapViewPosition (0, 0), the offset before rotation is (50, -25). That
				// offset is rotated by rotation degrees, truncated to whole pixels, added to X and
				// subtracted from Y. The draw then uses (0.5, 0.5) as its anchor.
				if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center)
				{
					Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

					var rotatedBitmapPos = new PointFloat((0.5f - bitmapViewPosition.X) * rect.Width, (bitmapViewPosition.Y - 0.5f) * rect.Height);

					var rotatedBitmapPosAroundCenter = MathRoutines.Rotate(
						new PointFloat(rotatedBitmapPos.X, rotatedBitmapPos.Y),
						MathRoutines.DegreesAsRadians(rotation));

					location.X += (int)rotatedBitmapPosAroundCenter.X;
					location.Y -= (int)rotatedBitmapPosAroundCenter.Y;

					this.PE = m_rd.DrawRotatedTexturedRect(
						new Arction.RenderingDefinitions.PointFloat(.5f, .5f),
						location,
						size,
						fill.m_bitmapFill.J,
						fill.m_bitmapFill.m_enumLayout,
						fill.m_bitmapFill.F,
						fill.m_bitmapFill.H,
						fill.m_bitmapFill.m_imageTintColor,
						rotation,
						borderWidthAsInner);
				}
				else
				{
					// Every layout other than Center passes bitmapViewPosition straight through as
					// the anchor, at the rect's center.
					Arction.RenderingDefinitions.PointFloat location = new Arction.RenderingDefinitions.PointFloat(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

					this.PE = m_rd.DrawRotatedTexturedRect(
						new Arction.RenderingDefinitions.PointFloat(bitmapViewPosition.X, bitmapViewPosition.Y),
						location,
						size,
						fill.m_bitmapFill.J,
						fill.m_bitmapFill.m_enumLayout,
						fill.m_bitmapFill.F,
						fill.m_bitmapFill.H,
						fill.m_bitmapFill.m_imageTintColor,
						rotation,
						borderWidthAsInner);
				}

				if (bitmapSmoothingFilterSet)
				{
					m_rd.SetSamplerState(0, SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.None);
					m_rd.SetSamplerState(0, SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.None);
				}

				if (clipToChart)
				{
					m_rd.SetClipRect(oldClipRectBitmap);
				}
			}

			//draw borders
			if (border != BorderType.None && 0 < borderWidth)
			{
				// The border is drawn last, around the same anchor and rotation, so it stays
				// visible over the fill and the bitmap.
				m_rd.DrawRotatedBorder(
					rect,
					new Arction.RenderingDefinitions.PointFloat(bitmapViewPosition.X, bitmapViewPosition.Y),
					rotation,
					border,
					borderWidth,
					borderColor,
					borderColor2);
			}
		}

		/// <summary>
		/// Draws an event marker or axis bitmap at integer view coordinates, clipped to ZT when
		/// clipToChart is set. A bordered rectangle is drawn first, and for the Bitmap style the
		/// textured image is drawn over it.
		/// </summary>
		private void DrawEventMarkerOrAxisBitmap(
			PointInt viewPosition,
			PointFloat bitmapViewPosition,
			SizeInt bitmapSize,
			Arction.WinForms.Charting.Fills.EventMarkerFill fill,
			bool clipToChart,
			double rotation,
			BorderType border,
			float borderWidth,
			Color borderColor,
			Color borderColor2)
		{
			if (m_rd == null)
				return;

			if (fill.m_enumStyle == RectFillStyle.Transparent && border == BorderType.None)
			{
				return;
			}

			if ((border == BorderType.None || borderWidth <= 0) && fill.m_enumStyle == RectFillStyle.Transparent)
			{
				return;
			}

			RectangleF oldClipRect = new RectangleF();
			if (clipToChart)
			{
				oldClipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(this.m_viewXY.ZT);
			}

			Color fillColor = fill.m_color;
			Color fillColorGradient = fill.m_colorGradient;
			Direction fillColorDirection = fill.m_enumGradientDirection;
			// For the Transparent style the rectangle gets a transparent color and no gradient
			// direction, so only its border shows.
			if (fill.m_enumStyle == RectFillStyle.Transparent)
			{
				fillColor = Color.Transparent;
				fillColorDirection = Direction.None;
			}

			var viewPos = new Arction.RenderingDefinitions.PointInt(viewPosition.X, viewPosition.Y);
			var viewSize = new Arction.RenderingDefinitions.SizeInt(bitmapSize.Width, bitmapSize.Height);
			var rotationPos = new Arction.RenderingDefinitions.PointFloat(bitmapViewPosition.X, bitmapViewPosition.Y);

			m_rd.DrawRotatedRectBordered(
					rotationPos,
					(Arction.RenderingDefinitions.PointFloat)viewPos,
					(Arction.RenderingDefinitions.SizeFloat)viewSize,
					fillColor,
					fillColorGradient,
					fillColorDirection,
					rotation,
					border,
					borderWidth,
					borderColor,
					borderColor2);

			if (clipToChart)
			{
				m_rd.SetClipRect(oldClipRect);
			}

			//bitmap 
			if (fill.m_enumStyle == RectFillStyle.Bitmap)
			{
				RectangleF oldClipRectBitmap = new RectangleF();
				if (clipToChart)
				{
					oldClipRectBitmap = m_rd.GetClipRect();
					m_rd.SetClipRect(this.m_viewXY.ZT);
				}

				// The texture is created lazily in the same way as in DrawFill. This method sets
				// no smoothing filter, so the bitmap is drawn with whatever sampler state is
				// current.
				if (fill.m_bitmapFill.J < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.J))
				{
					fill.m_bitmapFill.J = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
				}

				float borderWidthAsInner = 0; //only needed for border mode inner; to keep border whole inside the image
				if (border == BorderType.Inner)
				{
					borderWidthAsInner = borderWidth;
				}

				this.PE = m_rd.DrawRotatedTexturedRect(
						rotationPos,
						new Arction.RenderingDefinitions.PointFloat(viewPos.X, viewPos.Y),
						new Arction.RenderingDefinitions.SizeFloat(viewSize.Width, viewSize.Height),
						fill.m_bitmapFill.J,
						fill.m_bitmapFill.m_enumLayout,
						fill.m_bitmapFill.F,
						fill.m_bitmapFill.H,
						fill.m_bitmapFill.m_imageTintColor,
						rotation,
						borderWidthAsInner);

				if (clipToChart)
				{
					m_rd.SetClipRect(oldClipRectBitmap);
				}
			}
		}
	}
}
