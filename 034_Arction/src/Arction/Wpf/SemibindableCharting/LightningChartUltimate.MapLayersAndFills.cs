/*
 * Draws the map portion of an XY view together with the plot-area fill, the margin border and
 * general rectangle fills, all through the renderer held in m_rd. RenderMapLayers orders the map
 * layers by priority, hands region items to DrawMapRegion and draws line items itself.
 * DrawMapRegion marks each region's outline in the stencil, removes its enabled holes, then calls
 * DrawFill and draws its border lines. DrawMapLabels and DrawMapTextLabels draw label geometry and
 * text, and can drop labels that overlap earlier ones. DrawFill and DrawFillDynamic save and
 * restore the clip rectangle, and reset sampler filters around bitmap drawing when anti-aliasing
 * is on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;

namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		/// <summary>
		/// firstIndex and lastIndex are inclusive positions in the priority order built below, not
		/// layer indices. Nothing is drawn when the range is empty or the view or its FDC item
		/// table is null.
		/// </summary>
		private void RenderMapLayers(Maps.Map map, int firstIndex, int lastIndex)
		{
			if (lastIndex < firstIndex || m_viewXY == null) {
				return;
			}

			if (m_viewXY.FDC == null) {
				return;
			}

			// Collects the priority of every non-null layer so the passes below can pick the
			// smallest remaining priority.
			int layerCount = map.NCB.Length;
			List<int> priorities = new List<int>(layerCount);
			int index;
			for (index = 0; index < layerCount; index++) {
				if (map.NCB[index] != null) {
					priorities.Add(map.NCB[index].m_iPriority);
				}
			}

			// Each pass takes the smallest remaining priority, writes every layer with that
			// priority into order from the end backwards, and keeps only larger priorities for the
			// next pass, so position 0 ends up with the highest priority. Example: layers 0, 1 and
			// 2 with priorities 5, 1 and 3 give order = [0, 2, 1].
			int slot = layerCount - 1;
			int[] order = new int[layerCount];
			while (0 < priorities.Count) {
				int minPriority = int.MaxValue;
				for (int i = 0; i < priorities.Count; i++) {
					if (priorities[i] < minPriority) {
						minPriority = priorities[i];
					}
				}

				priorities.Clear();
				for (int layerIndex = 0; layerIndex < map.NCB.Length; layerIndex++) {
					if (map.NCB[layerIndex] != null) {
						int priority = map.NCB[layerIndex].m_iPriority;
						if (priority == minPriority) {
							order[slot--] = layerIndex;
						}
						else if (minPriority < priority) {
							priorities.Add(priority);
						}
					}
				}
			}

			// Walks the requested positions. Null layers and hidden layers are skipped.
			for (int position = firstIndex; position <= lastIndex; position++) {
				int layerIndex = order[position];
				if (map.NCB[layerIndex] == null || !map.NCB[layerIndex].m_bVisible) {
					continue;
				}

				MapLayer layer = map.NCB[layerIndex];
				bool fillVisible = false;
				bool showLine = false;
				LineStyle lineStyle = null;
				// Fill visibility, line visibility and the shared line style come from the map's
				// options for this layer type. River and Road layers never fill, and they show
				// lines unless their draw style is Off.
				switch (layer.m_layerType) {
					case MapLayer.LayerType.Lake:
						fillVisible = map.m_lakeOptions.m_bFillVisible;
						showLine = map.m_lakeOptions.m_bShowLine;
						lineStyle = map.m_lakeOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Land:
						fillVisible = map.m_landOptions.m_bFillVisible;
						showLine = map.m_landOptions.m_bShowLine;
						lineStyle = map.m_landOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.River:
						showLine = !((layer as LineLayer).m_lineDrawStyle == Maps.Map.DrawStyle.Off);
						lineStyle = map.m_riverOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Road:
						showLine = !((layer as LineLayer).m_lineDrawStyle == Maps.Map.DrawStyle.Off);
						lineStyle = map.m_roadOptions.m_lineStyle;
						break;
					case MapLayer.LayerType.Other:
						fillVisible = map.m_otherOptions.m_bFillVisible;
						showLine = map.m_otherOptions.m_bShowLine;
						lineStyle = map.m_otherOptions.m_lineStyle;
						break;
				}

				RegionLayer regionLayer;
				LineLayer lineLayer;
				// With the Individual line style, lines are always shown and the shared style is
				// cleared, so each line item's own style is used further down.
				if (layer is RegionLayer) {
					regionLayer = (layer as RegionLayer);
					if (regionLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual) {
						lineStyle = null;
						showLine = true;
					}
				}
				else if (layer is LineLayer) {
					lineLayer = (layer as LineLayer);
					if (lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual) {
						lineStyle = null;
						showLine = true;
					}
				}

				// FDC and GDC are indexed by layer index. If the first item is a Region, every
				// item is drawn as a region with the highlight overlay off; otherwise the layer's
				// line data is drawn, but only when lines are shown.
				MapItem[] items = m_viewXY.FDC[layerIndex];
				if (items != null && 0 < items.Length && items[0] is Maps.Region) {
					for (int itemCount = items.Length, itemIndex = 0; itemIndex < itemCount; itemIndex++) {
						DrawMapRegion(map, layer, fillVisible, showLine, false, (items[itemIndex] as Maps.Region));
					}
				}
				else if (showLine && m_viewXY.GDC != null && m_viewXY.GDC[layerIndex] != null) {
					Maps.Line[] lines = m_viewXY.GDC[layerIndex];
					LineLayer linesLayer = (layer as LineLayer);
					if (lines != null) {
						// The anti-alias state is saved and restored around the layer. A shared
						// style sets it once; the Individual style sets it again for each line
						// from that line's own style.
						bool wasAntiAliased = m_rd.AntiAliasActive();
						if (lineStyle != null) {
							m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
						}

						int lineCount = lines.Length;
						for (int lineIndex = 0; lineIndex < lineCount; lineIndex++) {
							Maps.Line line = lines[lineIndex];
							if (line.YBB != null) {
								if (linesLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual) {
									lineStyle = line.m_lineStyle;
									m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								}

								// Each part of a line is drawn separately.
								for (int partCount = line.YBB.Length, partIndex = 0; partIndex < partCount; partIndex++) {
									m_rd.DrawWithDrawData(line.YBB[partIndex]);
								}
							}
						}

						m_rd.EnableAntiAlias(wasAntiAliased);
					}
				}
			}
		}

		/// <summary>
		/// Draws each visible background image as a texture stretched over the pixel rectangle of
		/// its longitude range on CF and its latitude range on DF. Nothing is drawn without both
		/// axes or at least one background.
		/// </summary>
		private void RenderMapBackgrounds(Maps.Map map)
		{
			if (map == null || map.CF == null || map.DF == null || map.m_listBackground == null || map.m_listBackground.Count < 1) {
				return;
			}

			Axes.AxisX xAxis = map.CF;
			for (int count = map.m_listBackground.Count, index = 0; index < count; index++) {
				MapBackground background = map.m_listBackground[index];
				if (background != null && background.m_bVisible) {
					// SDB and TDB hold the DF and CF reversal flags in effect at the last texture
					// creation. When either differs, or VY is set, the cached handle RM is passed
					// by reference to ExtensionsClass.CC before the validity check below.
					if (map.DF.m_bReversed != background.SDB || map.CF.m_bReversed != background.TDB || VY) {
						ExtensionsClass.CC(this, ref background.RM);
					}

					if (background.RM < 0 || m_rd.IsTextureDisposed(background.RM)) {
						// Each reversal combination picks its own image: the original when neither
						// axis is reversed, otherwise PDB, QDB or RDB, which are built on first
						// use by PQD, QQD or RQD.
						if (!map.DF.m_bReversed && !map.CF.m_bReversed) {
							background.RM = m_rd.CreateTexture(background.m_image, background.m_btImageAlpha, false);
						}
						else if (map.DF.m_bReversed && !map.CF.m_bReversed) {
							if (background.PDB == null) {
								background.PQD();
							}

							background.RM = m_rd.CreateTexture(background.PDB, background.m_btImageAlpha, false);
						}
						else if (!map.DF.m_bReversed && map.CF.m_bReversed) {
							if (background.QDB == null) {
								background.QQD();
							}

							background.RM = m_rd.CreateTexture(background.QDB, background.m_btImageAlpha, false);
						}
						else if (map.DF.m_bReversed && map.CF.m_bReversed) {
							if (background.RDB == null) {
								background.RQD();
							}

							background.RM = m_rd.CreateTexture(background.RDB, background.m_btImageAlpha, false);
						}
					}

					// Records the current reversal flags for the comparison on the next call.
					background.SDB = map.DF.m_bReversed;
					background.TDB = map.CF.m_bReversed;
					RectangleF bounds = new RectangleF();
					// Corners are converted to pixels and then swapped so that left <= right and
					// top <= bottom whichever axis is reversed. Example: with x reversed, left 300
					// and right 100 become left 100 with width 200.
					float left = xAxis.DRC(background.m_dLongitudeMin, false);
					float right = xAxis.DRC(background.m_dLongitudeMax, false);
					float bottom = map.DF.DRC(background.m_dLatitudeMin);
					float top = map.DF.DRC(background.m_dLatitudeMax);
					if (right < left) {
						float swapX = left;
						left = right;
						right = swapX;
					}

					if (bottom < top) {
						float swapY = bottom;
						bottom = top;
						top = swapY;
					}

					bounds.Size = new SizeF(right - left, bottom - top);
					bounds.Location = new PointF(left, top);
					// The pixel rectangle is truncated to integers before drawing.
					Rectangle rect = new Rectangle((int)bounds.Location.X, (int)bounds.Location.Y, (int)bounds.Width, (int)bounds.Height);
					// Linear filtering is set only when anti-aliasing is active, and it is not
					// reset here.
					if (m_renderOptions.m_uiAntiAliasLevel != 0) {
						m_rd.SetSamplerState(0, SamplerState.MIN, TextureFilter.LINEAR);
						m_rd.SetSamplerState(0, SamplerState.MAG, TextureFilter.LINEAR);
					}

					JU = !m_rd.IsTextureDisposed(background.RM);
					m_rd.DrawTexture(background.RM, rect.Left, rect.Top, rect.Width, rect.Height);
				}
			}
		}

		/// <summary>
		/// Fills the region through the stencil and then draws its border lines. The fill path runs
		/// when fills are visible or when the region is map.XCB, so the highlight overlay can be
		/// drawn even while fills are hidden.
		/// </summary>
		private void DrawMapRegion(Maps.Map map, MapLayer layer, bool fillVisible, bool showLine, bool highlightFill, Maps.Region region)
		{
			bool drawFill = (fillVisible || (map.XCB != null && region == map.XCB));
			if (drawFill && region.FEB != null) {
				Fill optionsFill = null;
				bool antialiasFill = false;
				// River and Road have no fill options, so optionsFill stays null and antialiasFill
				// stays false for them.
				switch (layer.m_layerType) {
					case MapLayer.LayerType.Lake:
						optionsFill = map.m_lakeOptions.m_fill;
						antialiasFill = map.m_lakeOptions.m_bAntialiasFill;
						break;
					case MapLayer.LayerType.Land:
						optionsFill = map.m_landOptions.m_fill;
						antialiasFill = map.m_landOptions.m_bAntialiasFill;
						break;
					case MapLayer.LayerType.Other:
						optionsFill = map.m_otherOptions.m_fill;
						antialiasFill = map.m_otherOptions.m_bAntialiasFill;
						break;
				}

				m_rd.EnableAntiAlias(antialiasFill);
				// The stencil is cleared and set from the outline FEB, then each hole in DEB whose
				// EEB flag is set is removed. The rectangle fills drawn below therefore cover only
				// the outline minus the enabled holes.
				m_rd.ClearStencil(SU, 0);
				(region.FEB as DrawData).MarkVertexDataDirty();
				m_rd.DrawDataAsStencil(region.FEB);
				if (region.EEB != null && 0 < region.EEB.Length) {
					int holeIndex;
					for (holeIndex = 0; holeIndex < region.EEB.Length; holeIndex++) {
						if (region.EEB[holeIndex]) {
							m_rd.ClearDataFromStencil(region.DEB[holeIndex]);
						}
					}
				}

				RegionLayer regionLayer = (layer as RegionLayer);
				RectangleF bounds = new RectangleF((float)region.DrawMinX, (float)region.DrawMinY, (float)(region.DrawMaxX - region.DrawMinX), (float)(region.DrawMaxY - region.DrawMinY));
				m_rd.EnableAntiAlias(antialiasFill);
				// The color and gradient of ES are saved because both are changed below, and the
				// gradient is forced to Solid.
				Color savedColor = ES.m_color;
				var savedGradient = ES.m_enumGradientFillType;
				ES.m_enumGradientFillType = GradientFill.Solid;
				if (fillVisible) {
					// The Individual style fills with the region's own fill, and the Options style
					// fills with the layer type's shared fill. The cached vertex data of the fill
					// are marked dirty first, since one fill object is drawn over many regions
					// with different bounds.
					if (regionLayer.m_drawStyleRegion == Maps.Map.DrawStyle.Individual) {
						if (region.m_fillArea.NN is DrawData) {
							(region.m_fillArea.NN as DrawData).MarkVertexDataDirty();
						}

						if (region.m_fillArea.ON is DrawData) {
							(region.m_fillArea.ON as DrawData).MarkVertexDataDirty();
						}

						DrawFill(bounds, region.m_fillArea, false, RectangleF.Empty);
					}
					else if (regionLayer.m_drawStyleRegion == Maps.Map.DrawStyle.Options) {
						if (optionsFill.NN is DrawData) {
							(optionsFill.NN as DrawData).MarkVertexDataDirty();
						}

						if (optionsFill.ON is DrawData) {
							(optionsFill.ON as DrawData).MarkVertexDataDirty();
						}

						DrawFill(bounds, optionsFill, false, RectangleF.Empty);
					}
				}
				else {
					// With fills hidden, only the highlight can show, so its alpha is set to 128.
					// Example: opaque red becomes half-transparent red.
					ES.m_color = Color.FromArgb(128, ES.m_color);
					ES.m_enumGradientFillType = GradientFill.Solid;
				}

				if (ES.NN is DrawData) {
					(ES.NN as DrawData).MarkVertexDataDirty();
				}

				if (ES.ON is DrawData) {
					(ES.ON as DrawData).MarkVertexDataDirty();
				}

				// The highlight overlay is drawn only when highlightFill is true; RenderMapLayers
				// always passes false.
				if (map.XCB == region && map.m_mouseOverHighLight != MouseOverHighlight.None && highlightFill) {
					DrawFill(bounds, ES, false, RectangleF.Empty);
				}

				// The half-alpha color is restored only in the branch where it was changed for the
				// highlight; the gradient, forced to solid on every path, is always restored.
				if (!fillVisible) {
					ES.m_color = savedColor;
				}
				ES.m_enumGradientFillType = savedGradient;

				// The stencil is turned off so later drawing is not masked by this region.
				m_rd.DisableStencil();
			}

			// Borders are drawn only for region layers. Anti-aliasing comes from the type's shared
			// line style under Options, or from the region's own border style under Individual.
			if (showLine && 0 < region.CEB.Length) {
				m_rd.DisableStencil();
				RegionLayer borderLayer = (layer as RegionLayer);
				if (borderLayer == null) {
					return;
				}

				bool antialiasLine = false;
				if (layer is RegionLayer) {
					RegionLayer styleLayer = (layer as RegionLayer);
					if (styleLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Options) {
						switch (layer.m_layerType) {
							case MapLayer.LayerType.Lake:
								antialiasLine = (map.m_lakeOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
							case MapLayer.LayerType.Land:
								antialiasLine = (map.m_landOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
							case MapLayer.LayerType.Other:
								antialiasLine = (map.m_otherOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
								break;
						}
					}
					else if (styleLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual) {
						antialiasLine = (region.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
					}
				}

				int lineCount = region.CEB.Length;
				m_rd.EnableAntiAlias(antialiasLine);
				// A highlighted region's border lines are temporarily recolored. The color comes
				// from the type's line style, falling back to the ES color, and each line's
				// previous vertex color is put back after drawing when it differs.
				if (map.XCB == region && map.m_mouseOverHighLight != MouseOverHighlight.None) {
					int highlightColor = ES.m_color.ToArgb();
					if (layer.m_layerType == MapLayer.LayerType.Lake) {
						highlightColor = map.m_lakeOptions.m_lineStyle.m_color.ToArgb();
					}
					else if (layer.m_layerType == MapLayer.LayerType.Land) {
						highlightColor = map.m_landOptions.m_lineStyle.m_color.ToArgb();
					}
					else if (layer.m_layerType == MapLayer.LayerType.Other) {
						highlightColor = map.m_otherOptions.m_lineStyle.m_color.ToArgb();
					}

					for (int lineIndex = 0; lineIndex < lineCount; lineIndex++) {
						int previousColor = m_rd.ChangeVerticeColors2D(region.CEB[lineIndex], highlightColor);
						m_rd.DrawWithDrawData(region.CEB[lineIndex]);
						if (previousColor != highlightColor) {
							m_rd.ChangeVerticeColors2D(region.CEB[lineIndex], previousColor);
						}
					}
				}
				else {
					for (int lineIndex = 0; lineIndex < lineCount; lineIndex++) {
						m_rd.DrawWithDrawData(region.CEB[lineIndex]);
					}
				}
			}
		}

		/// <summary>
		/// Returns when there is no map, or when the map is off or draw optimization is not
		/// Disabled, unless m_iRenderIntensitySeriesBeforeLayerIndex is other than -1. Labels are
		/// drawn only for the map's own X axis, so a chart with several X axes draws them once.
		/// </summary>
		private void DrawMapLabels(AxisX xAxis)
		{
			Maps.Map map = m_viewXY.m_map;
			if (map == null || ((map.m_mapType == Maps.Map.MapType.Off || map.m_drawOptimization != Maps.Map.DrawOptimization.Disabled) && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)) {
				return;
			}

			if (map.CF == xAxis) {
				DrawMapTextLabels(map);
			}
		}

		/// <summary>
		/// The CZ draw data are drawn without anti-aliasing. The previous anti-alias state is
		/// restored only if it was on.
		/// </summary>
		private void DrawMapTextLabels(Maps.Map map)
		{
			bool wasAntiAliased = m_rd.AntiAliasActive();
			m_rd.EnableAntiAlias(false);
			int drawDataCount = CZ.Count;
			int index;
			for (index = 0; index < drawDataCount; index++) {
				m_rd.DrawWithDrawData(CZ[index]);
			}

			if (wasAntiAliased) {
				m_rd.EnableAntiAlias(true);
			}

			int labelCount = WY.Count;
			// When overlapping labels are not allowed and VY is set, BDB and CDB are rebuilt;
			// otherwise the lists kept from an earlier call are redrawn.
			if (!map.m_bOverlapLabels) {
				if (VY) {
					map.BDB = new List<BatchTextDrawItem>(labelCount);
					map.CDB = new List<BatchTextDrawItem>(labelCount * 8);
					List<RectangleF> placedRects = new List<RectangleF>(labelCount);
					List<double> placedAngles = new List<double>(labelCount);
					int placedCount = 0;
					// A greedy pass checks each label's rectangle from YY and angle from ZY with
					// MathRoutines.HB against the labels kept so far only. Example: if B overlaps
					// A and C overlaps only B, then A and C are kept and B is dropped.
					for (int labelIndex = 0; labelIndex < labelCount; labelIndex++) {
						BatchTextDrawItem item = WY[labelIndex];
						RectangleF rect = YY[labelIndex];
						double angle = ZY[labelIndex];
						bool overlaps = false;
						for (int placedIndex = 0; placedIndex < placedCount; placedIndex++) {
							RectangleF placedRect = placedRects[placedIndex];
							double placedAngle = placedAngles[placedIndex];
							if (MathRoutines.HB(placedRect, placedAngle, rect, angle)) {
								overlaps = true;
								break;
							}
						}

						if (overlaps) {
							continue;
						}

						map.BDB.Add(item);
						placedRects.Add(rect);
						placedAngles.Add(angle);
						// The items from RAE for each kept label go to CDB, and the list is given
						// room for up to 8 per label.
						map.CDB.AddRange(AZ[labelIndex].RAE(item));
						placedCount++;
					}
				}

				// CDB is drawn before BDB so the label text lies on top of it.
				if (map.CDB != null) {
					if (map.CDB.Count > 0) {
						m_rd.DrawRotatedStringBatch(map.CDB, false);
					}

					m_rd.DrawRotatedStringBatch(map.BDB, false);
				}
			}
			else {
				// When overlap is allowed, every label and its RAE items are drawn without any
				// filtering.
				List<BatchTextDrawItem> shadowItems = new List<BatchTextDrawItem>(labelCount * 8);
				for (int labelIndex = 0; labelIndex < labelCount; labelIndex++) {
					BatchTextDrawItem item = WY[labelIndex];
					shadowItems.AddRange(AZ[labelIndex].RAE(item));
				}

				if (0 < shadowItems.Count) {
					m_rd.DrawRotatedStringBatch(shadowItems, false);
				}

				m_rd.DrawRotatedStringBatch(WY, false);
			}
			// IS is incremented on each call while the Blink highlight is active and map.XCB is
			// set.
			if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink && m_viewXY.m_map.XCB != null) {
				IS++;
			}

			// Anti-aliasing is left off on exit, whatever its state on entry.
			m_rd.EnableAntiAlias(false);
		}

		/// <summary>
		/// Fills the plot area ADC with m_fillGraph, clipped to BDC. Nothing is drawn when the fill
		/// is missing or its style is None.
		/// </summary>
		private void DrawGraphFillBackground()
		{
			if (m_viewXY != null) {
				if (m_viewXY.m_fillGraph != null && m_viewXY.m_fillGraph.m_enumStyle != RectFillStyle.None) {
					DrawFill(new RectangleF(m_viewXY.ADC.X, m_viewXY.ADC.Y, m_viewXY.ADC.Width, m_viewXY.ADC.Height), m_viewXY.m_fillGraph, true, m_viewXY.BDC);
				}
			}
		}

		private void DrawMarginBorder()
		{
			if (m_viewXY.m_tbMarginBorder == null || !m_viewXY.m_tbMarginBorder.DHC()) {
				return;
			}

			PointFloat[] points;
			object drawData;
			// The eight points form four separate segments (top, bottom, left, right). The right
			// and bottom edges are pulled in by one pixel so the 1-pixel line stays inside ADC.
			// The draw data are built and disposed on every call.
			float inset = 1f;
			PointFloat[] pointFloats = new PointFloat[8];
			pointFloats[0] = new PointFloat(m_viewXY.ADC.Left, m_viewXY.ADC.Top);
			pointFloats[1] = new PointFloat(m_viewXY.ADC.Right - inset, m_viewXY.ADC.Top);
			pointFloats[2] = new PointFloat(m_viewXY.ADC.Left, m_viewXY.ADC.Bottom - inset);
			pointFloats[3] = new PointFloat(m_viewXY.ADC.Right, m_viewXY.ADC.Bottom - inset);
			pointFloats[4] = new PointFloat(m_viewXY.ADC.Left, m_viewXY.ADC.Top);
			pointFloats[5] = new PointFloat(m_viewXY.ADC.Left, m_viewXY.ADC.Bottom - inset);
			pointFloats[6] = new PointFloat(m_viewXY.ADC.Right - inset, m_viewXY.ADC.Top);
			pointFloats[7] = new PointFloat(m_viewXY.ADC.Right - inset, m_viewXY.ADC.Bottom - inset);
			points = pointFloats;
			m_rd.EnableAntiAlias(false);
			drawData = m_rd.MakeLineDrawData(points, true, 1f, LinePattern.Solid, 1, LineAntialias.None, m_viewXY.m_tbMarginBorder.m_Color.ToArgb(), LineJointMitering.Square, true, false);
			m_rd.DrawWithDrawData(drawData);
			DrawData.Dispose(drawData);
		}

		/// <summary>
		/// Internal drawing function.
		/// </summary>
		/// <param name="fill">Fill to draw.</param>
		private void DrawFill(RectangleF rect, Fill fill, bool clip, RectangleF clipRect)
		{
			if (m_rd == null || fill == null) {
				return;
			}

			if (fill.m_enumStyle == RectFillStyle.None) {
				return;
			}

			RectangleF previousClip = RectangleF.Empty;
			if (clip) {
				previousClip = m_rd.GetClipRect();
				m_rd.SetClipRect(clipRect);
			}

			WXC(rect, 0.0, fill, true, clip);
			if (clip) {
				m_rd.SetClipRect(previousClip);
			}

			if (fill.m_enumStyle == RectFillStyle.Bitmap) {
				RectangleF bitmapClip = Rectangle.Empty;
				if (clip) {
					bitmapClip = m_rd.GetClipRect();
					m_rd.SetClipRect(clipRect);
				}

				if (fill.m_bitmapFill.RM < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.RM)) {
					fill.m_bitmapFill.RM = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
				}

				Rectangle target = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
				if (m_renderOptions.m_uiAntiAliasLevel != 0) {
					m_rd.SetSamplerState(0, SamplerState.MIN, fill.m_bitmapSmoothingFilter);
					m_rd.SetSamplerState(0, SamplerState.MAG, fill.m_bitmapSmoothingFilter);
				}

				JU = m_rd.DrawRotatedTexturedRect(target, rect, fill.m_bitmapFill.RM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.OM, fill.m_bitmapFill.PM, fill.m_bitmapFill.m_imageTintColor, 0.0, 0.0f);
				if (m_renderOptions.m_uiAntiAliasLevel != 0) {
					m_rd.SetSamplerState(0, SamplerState.MIN, TextureFilter.NONE);
					m_rd.SetSamplerState(0, SamplerState.MAG, TextureFilter.NONE);
				}

				if (clip) {
					m_rd.SetClipRect(bitmapClip);
				}
			}
		}

		/// <summary>
		/// Rotated variant of DrawFill: origin and angle position the fill, an optional border is
		/// added, and flag is passed inverted to WXC. Returns early only when there is neither a
		/// fill nor a border with positive width.
		/// </summary>
		internal void DrawFillDynamic(RectangleF rect, PointFloat origin, Fill fill, bool clip, RectangleF clipRect, double angle, BorderType borderType, float borderWidth, Color borderColor1, Color borderColor2, bool flag)
		{
			if (m_rd == null) {
				return;
			}

			if (fill.m_enumStyle == RectFillStyle.None && (borderType == BorderType.None || borderWidth <= 0f)) {
				return;
			}

			RectangleF previousClip = Rectangle.Empty;
			if (clip) {
				previousClip = m_rd.GetClipRect();
				m_rd.SetClipRect(clipRect);
			}

			if (fill.m_enumStyle != RectFillStyle.None) {
				WXC(rect, origin, angle, fill, true, !flag);
			}

			SizeFloat size = new SizeFloat(rect.Width, rect.Height);
			// For an Inner border, the bitmap size is raised to at least 1 pixel in each
			// dimension. Example: a 0.5 by 20 rect is drawn as 1 by 20.
			if (borderType != BorderType.None && 0f < borderWidth && borderType == BorderType.Inner) {
				if (rect.Width < 1f && rect.Height < 1f) {
					size = new SizeFloat(1f, 1f);
				}
				else if (rect.Width < 1f) {
					size = new SizeFloat(1f, rect.Height);
				}
				else if (rect.Height < 1f) {
					size = new SizeFloat(rect.Width, 1f);
				}
			}

			if (clip) {
				m_rd.SetClipRect(previousClip);
			}

			if (fill.m_enumStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null) {
				RectangleF bitmapClip = Rectangle.Empty;
				if (clip) {
					bitmapClip = m_rd.GetClipRect();
					m_rd.SetClipRect(clipRect);
				}

				if (fill.m_bitmapFill.RM < 0 || m_rd.IsTextureDisposed(fill.m_bitmapFill.RM)) {
					fill.m_bitmapFill.RM = m_rd.CreateTexture(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
				}

				if (fill.m_bitmapSmoothingFilter != TextureFilter.NONE && m_renderOptions.m_uiAntiAliasLevel != 0) {
					m_rd.SetSamplerState(0, SamplerState.MIN, fill.m_bitmapSmoothingFilter);
					m_rd.SetSamplerState(0, SamplerState.MAG, fill.m_bitmapSmoothingFilter);
				}

				float inset = 0f;
				if (borderType == BorderType.Inner) {
					inset = borderWidth;
				}

				// StretchCentered shifts the center by the origin's offset from the middle,
				// rotated by angle and truncated, then pivots at (0.5, 0.5). Example: a 100x50
				// rect with origin (0, 0) at angle 0 gives offset (50, -25), which moves the
				// center by +50 in x and +25 in y. Other layouts pass the origin itself as the
				// pivot.
				if (fill.m_bitmapFill.m_enumLayout == BitmapLayout.StretchCentered) {
					PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
					PointFloat offset = new PointFloat((0.5f - origin.X) * rect.Width, (origin.Y - 0.5f) * rect.Height);
					PointFloat rotated = MathRoutines.Rotate(new PointFloat(offset.X, offset.Y), MathRoutines.DegreesAsRadians(angle));
					center.X += (int)rotated.X;
					center.Y -= (int)rotated.Y;
					JU = m_rd.DrawRotatedTexturedRect(new PointFloat(0.5f, 0.5f), center, size, fill.m_bitmapFill.RM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.OM, fill.m_bitmapFill.PM, fill.m_bitmapFill.m_imageTintColor, angle, inset);
				}
				else {
					PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
					JU = m_rd.DrawRotatedTexturedRect(new PointFloat(origin.X, origin.Y), center, size, fill.m_bitmapFill.RM, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.OM, fill.m_bitmapFill.PM, fill.m_bitmapFill.m_imageTintColor, angle, inset);
				}

				if (fill.m_bitmapSmoothingFilter != TextureFilter.NONE && m_renderOptions.m_uiAntiAliasLevel != 0) {
					m_rd.SetSamplerState(0, SamplerState.MIN, TextureFilter.NONE);
					m_rd.SetSamplerState(0, SamplerState.MAG, TextureFilter.NONE);
				}

				if (clip) {
					m_rd.SetClipRect(bitmapClip);
				}
			}

			// The border is drawn after the clip has been restored, so it is not limited by
			// clipRect.
			if (borderType != BorderType.None && 0f < borderWidth) {
				m_rd.DrawRotatedBorder(rect, new PointFloat(origin.X, origin.Y), angle, borderType, borderWidth, borderColor1, borderColor2);
			}
		}
	}
}
