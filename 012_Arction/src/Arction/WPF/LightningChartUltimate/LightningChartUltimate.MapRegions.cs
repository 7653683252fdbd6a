/*
 * Turns map layers into draw primitives and renders them for the XY view. WLC projects one
 * region's border polylines and fill polygons to screen, caches the results on the region (GLB,
 * HLB, ILB, JLB, LLB, KLB) and queues its title. On later passes that need no rebuild, the cached
 * vertices are only moved by map.BJ and map.CJ through XLC. YLC picks the border style, and ZLC
 * culls polylines in data units before any projection. BMC and CMC check the view, renderer and
 * map, set BW when a required object is missing, set the cull mode and hand off to EMC (which
 * keeps a full-size surface in map.YH), DMC or GMC, with FMC drawing the mouse-over highlight.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using SharpDX.Direct3D9;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Line = Arction.WPF.LightningChartUltimate.Maps.Line;
using Region = Arction.WPF.LightningChartUltimate.Maps.Region;

namespace Arction.WPF.LightningChartUltimate
{
	#region Control
	/// <summary>
	/// Charting control (WPF control).
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// For API internal use only.
		/// 
		/// Prepares the outline, fill and title of one map region for rendering.
		/// </summary>
		private void WLC(int layerIndex, Map map, AxisY axisY, float offsetX, float offsetY, double minX, double maxX, double minY, double maxY, List<Region> visibleRegions, ref bool remeasureTitles, Region region)
		{
			List<A.XI> borderLines = new List<A.XI>(200);
			float minScreenX = float.MaxValue;
			float minScreenY = float.MaxValue;
			float maxScreenX = float.MinValue;
			float maxScreenY = float.MinValue;
			MapLayer layer = map.BI[layerIndex];
			AxisX axisX = map.AJ;
			Rectangle dataArea = m_viewXY.DFB;

			ViewAspectRatio aspectRatio = ViewAspectRatio.Off;
			if (map.A != null && map.ZH.m_zoomPanOptions != null)
			{
				aspectRatio = map.ZH.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
			}

			// Cached primitives are discarded when LEB is C or F, while resizing, for GDI
			// rendering, when the previous pass set QR, when GLB is not cached yet, under
			// AutoLatitude aspect ratio, or when map.II is set. Otherwise the cached screen
			// vertices are reused and only shifted.
			bool rebuild = m_viewXY.LEB == ViewXY.ZD.C || m_viewXY.LEB == ViewXY.ZD.F || m_viewXY.m_bResizing
				|| m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering || m_bTriggerGDIRender
				|| region.QR || region.GLB == null || aspectRatio == ViewAspectRatio.AutoLatitude || map.II;
			bool visible = false;
			if (rebuild)
			{
				// All four caches are cleared together, so the border loop projects afresh and the
				// fill step below sees missing caches and rebuilds.
				region.HLB = null;
				region.JLB = null;
				region.GLB = null;
				region.LLB = null;
			}

			// Title style by layer type
			MapItemTitle title = null;
			// Only lake layers, land layers and RegionLayers of type Other get a title style; for
			// any other layer no title is queued.
			if (layer.m_layerType == MapLayer.LayerType.Lake)
			{
				title = map.m_lakeOptions.m_itemNameTextStyle;
			}
			else if (layer.m_layerType == MapLayer.LayerType.Land)
			{
				title = map.m_landOptions.m_itemNameTextStyle;
			}
			else if (layer.m_layerType == MapLayer.LayerType.Other && layer is RegionLayer)
			{
				title = map.m_otherOptions.m_itemNameTextStyle;
			}

			bool showTitle = false;
			Font titleFont = null;
			Color titleColor = Color.Black;
			double titleAngle = 0;
			if (title != null)
			{
				showTitle = title.m_bVisible;
				if (title.m_font.m_fontWinforms == null)
				{
					title.m_font.VLD();
				}
				titleFont = title.m_font.m_fontWinforms;
				titleColor = title.m_color;
				titleAngle = title.m_dAngle;
			}

			if (showTitle)
			{
				// The KKB point goes through the same ZFC transform as the outlines, giving the
				// title's screen centre.
				PointFloat[] center = new PointFloat[] { region.KKB };
				PointFloat titlePosition = m_viewXY.ZFC(center, offsetX, offsetY, minX, maxX, map.AJ, axisY)[0];
				A.HH titleItem = new A.HH(region, null, region.m_strName, titlePosition, titleFont, titleColor, Alignment.Center, Alignment.Center, titleAngle, ref region.TIB);
				// remeasureTitles is passed by ref and only ever ORed here, so once one region
				// asks through UIB, every region handled later with the same flag is remeasured
				// too; UIB is cleared once served.
				remeasureTitles |= region.UIB;
				if (remeasureTitles)
				{
					region.UIB = false;
					// The rectangle from m_rd.FJ is kept in TIB, so later passes reuse it without
					// remeasuring.
					region.TIB = (RectangleF)m_rd.FJ(titleItem.A, titleItem.C);
					titleItem.J = region.TIB;
				}
				// TIB is re-anchored at the origin, then moved so its centre sits on the title
				// position; e.g. a 40×12 rectangle at (100, 50) ends at (80, 44).
				region.TIB.Location = new PointF(0f, 0f);
				region.TIB.Offset(titlePosition.X - region.TIB.Width / 2f, titlePosition.Y - region.TIB.Height / 2f);
				// The five lists grow by one entry each per title, so one index in CW, DW, EW, FW
				// and GW refers to the same title.
				CW.Add(titleItem);
				DW.Add(region.TIB);
				EW.Add(titleAngle);
				FW.Add(title.m_shadow);
				GW.Add(layerIndex);
				visible = true;
			}

			bool showLine = false;
			LineStyle lineStyle = null;
			// lineStyle stays null when the draw style is neither Options nor Individual, which
			// skips the border step even if showLine is true.
			YLC(map, region, layer, ref showLine, ref lineStyle);
			RegionLayer regionLayer = layer as RegionLayer;
			region.KLB.Clear();

			// The visible axis range in data units with Y upwards, so top is maxY; ZLC takes it as
			// left, top, right, bottom.
			float left = (float)minX;
			float top = (float)maxY;
			float right = (float)maxX;
			float bottom = (float)minY;

			// Border lines
			if (rebuild && showLine && lineStyle != null)
			{
				// rebuild has already cleared GLB, so inside this loop GLB is always null and
				// every kept polyline is projected.
				for (int i = 0; i < region.FLB.Length; i++)
				{
					PointFloat[] points = region.FLB[i];
					if (points == null || points.Length < 2)
					{
						continue;
					}
					PointFloat first = points[0];
					// A polyline whose first point lies outside the range is kept only if ZLC
					// finds a later vertex inside or a segment crossing an edge.
					bool firstInside = left <= first.X && first.X <= right && bottom <= first.Y && first.Y <= top;
					if (!firstInside && !ZLC(points, first, left, top, right, bottom))
					{
						continue;
					}

					PointFloat[] screenPoints = null;
					if (region.GLB == null)
					{
						screenPoints = m_viewXY.ZFC(points, offsetX, offsetY, minX, maxX, map.AJ, axisY);
						screenPoints = m_rd.BK(screenPoints);
						foreach (PointFloat point in screenPoints)
						{
							// These bounds are not reset between polylines, so the test below uses
							// the union of all polylines projected so far in this region.
							if (point.X < minScreenX) minScreenX = point.X;
							if (point.X > maxScreenX) maxScreenX = point.X;
							if (point.Y < minScreenY) minScreenY = point.Y;
							if (point.Y > maxScreenY) maxScreenY = point.Y;
						}
					}

					// A polyline is kept unless these screen bounds lie wholly left, right, above
					// or below the DFB rectangle.
					if (!(maxScreenX < dataArea.Left || dataArea.Right < minScreenX || maxScreenY < dataArea.Top || dataArea.Bottom < minScreenY))
					{
						if (screenPoints != null)
						{
							borderLines.Add(m_rd.ZG(screenPoints, false, lineStyle, true, false));
							region.KLB.Add(screenPoints);
						}
						visible = true;
					}
				}
			}

			// After a rebuild GLB takes the new primitives, an empty array when the border step
			// was skipped; without one the cached primitives are moved by map.BJ and map.CJ
			// instead of being projected again.
			if (region.GLB == null)
			{
				region.GLB = borderLines.ToArray();
			}
			else
			{
				float shiftX = map.BJ;
				float shiftY = map.CJ;
				XLC(region.GLB, shiftX, shiftY);
			}

			// Fill polygons
			rebuild |= region.HLB == null || region.JLB == null || region.LLB == null;
			// Fill polygons are built only for RegionLayers with a nonzero m_drawStyleRegion;
			// everything else goes to the shift branch at the end.
			if (regionLayer != null && (int)regionLayer.m_drawStyleRegion != 0 && rebuild)
			{
				int polygonCount = region.ELB.Length;
				PointFloat[][] polygons = region.ELB;
				// KLB is cleared again, so it ends up holding the projected outline FLB[p] of each
				// kept polygon instead of the border polylines gathered above.
				region.KLB.Clear();
				region.DrawMinX = int.MaxValue;
				region.DrawMinY = int.MaxValue;
				region.DrawMaxX = int.MinValue;
				region.DrawMaxY = int.MinValue;
				List<A.XI> fills = new List<A.XI>(polygonCount);
				List<bool> holeFlags = new List<bool>(polygonCount);
				List<RectangleF> fillBounds = new List<RectangleF>(polygonCount);
				bool partlyOutside = false;

				for (int p = 0; p < polygonCount; p++)
				{
					PointFloat[] polygon = polygons[p];
					// Polygons with fewer than three vertices are skipped without marking the
					// region as partly outside.
					if (polygon.Length < 3)
					{
						continue;
					}

					// A polygon is a hole when its index appears anywhere in m_aHoleIndexes;
					// duplicate entries change nothing.
					bool isHole = false;
					if (region.m_aHoleIndexes != null)
					{
						for (int h = 0; h < region.m_aHoleIndexes.Length; h++)
						{
							if (region.m_aHoleIndexes[h] == p)
							{
								isHole = true;
							}
						}
					}

					PointFloat first = polygon[0];
					// Same data-range culling as for borders, but a dropped polygon sets
					// partlyOutside.
					bool firstInside = left <= first.X && first.X <= right && bottom <= first.Y && first.Y <= top;
					if (!firstInside && !ZLC(polygon, first, left, top, right, bottom))
					{
						partlyOutside = true;
						continue;
					}

					// Reset per polygon, so each LLB entry is that polygon's own screen rectangle.
					minScreenX = float.MaxValue;
					minScreenY = float.MaxValue;
					maxScreenX = float.MinValue;
					maxScreenY = float.MinValue;
					PointFloat[] screenPolygon = m_viewXY.ZFC(polygon, offsetX, offsetY, minX, maxX, axisX, axisY);
					foreach (PointFloat point in screenPolygon)
					{
						if (point.X < minScreenX) minScreenX = point.X;
						if (point.X > maxScreenX) maxScreenX = point.X;
						if (point.Y < minScreenY) minScreenY = point.Y;
						if (point.Y > maxScreenY) maxScreenY = point.Y;
					}

					if (maxScreenX < dataArea.Left || dataArea.Right < minScreenX || maxScreenY < dataArea.Top || dataArea.Bottom < minScreenY)
					{
						partlyOutside = true;
						continue;
					}

					// Draw bounds are the union over kept polygons, truncated to int; e.g. a
					// maximum of 120.7 is stored as 120.
					fillBounds.Add(new RectangleF(minScreenX, minScreenY, maxScreenX - minScreenX, maxScreenY - minScreenY));
					if (region.DrawMaxX < maxScreenX) region.DrawMaxX = (int)maxScreenX;
					if (region.DrawMaxY < maxScreenY) region.DrawMaxY = (int)maxScreenY;
					if (minScreenX < region.DrawMinX) region.DrawMinX = (int)minScreenX;
					if (minScreenY < region.DrawMinY) region.DrawMinY = (int)minScreenY;

					// The last argument is true when exactly one axis is reversed, the same case
					// in which CMC turns culling off.
					fills.Add(m_rd.EI(screenPolygon, Color.Beige, axisX.m_bReversed ^ axisY.m_bReversed));
					holeFlags.Add(isHole);
					// FLB is read with the polygon index p, so it needs an entry for every polygon
					// of ELB.
					region.KLB.Add(m_viewXY.ZFC(region.FLB[p], offsetX, offsetY, minX, maxX, axisX, axisY));
				}

				// QR feeds the rebuild test above, so a region with a dropped polygon is rebuilt
				// again next pass.
				region.QR = partlyOutside;
				if (fills.Count > 0)
				{
					visible = true;
					region.HLB = fills.ToArray();
					region.ILB = holeFlags.ToArray();
					region.JLB = m_rd.UI(fills);
					region.LLB = fillBounds.ToArray();
				}
				// visible also counts a queued title or a kept border line, so a region can be
				// listed with no fills.
				if (visible)
				{
					visibleRegions.Add(region);
				}
			}
			else
			{
				// Fill vertices, their bounds and the draw bounds get the same BJ, CJ shift as the
				// borders; JLB is rebuilt from the shifted primitives, or null with no fills. This
				// branch lists the region with no visibility test.
				XLC(region.HLB, (float)map.BJ, (float)map.CJ);
				region.JLB = region.HLB != null ? m_rd.UI(new List<A.XI>(region.HLB)) : null;
				if (region.LLB != null)
				{
					for (int i = 0; i < region.LLB.Length; i++)
					{
						region.LLB[i].Offset(map.BJ, map.CJ);
					}
				}
				region.DrawMaxX += map.BJ;
				region.DrawMaxY += map.CJ;
				region.DrawMinX += map.BJ;
				region.DrawMinY += map.CJ;
				visibleRegions.Add(region);
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Shifts the vertices of the given primitives.
		/// </summary>
		private void XLC(A.XI[] primitives, float shiftX, float shiftY)
		{
			if (primitives == null)
			{
				return;
			}
			for (int i = 0; i < primitives.Length; i++)
			{
				XLC(primitives[i], shiftX, shiftY);
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Shifts the vertices of one primitive.
		/// </summary>
		private static void XLC(A.XI primitive, float shiftX, float shiftY)
		{
			if (primitive == null)
			{
				return;
			}
			// When C is set it is shifted and B is left untouched.
			if (primitive.C != null)
			{
				A.YI[] source = primitive.C;
				// The shifted vertices go into a new array that replaces the old one; only B, C
				// and F are carried over, and any other field starts at its default.
				A.YI[] shifted = new A.YI[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					shifted[i].B = source[i].B + shiftX;
					shifted[i].C = source[i].C + shiftY;
					shifted[i].F = source[i].F;
				}
				primitive.C = shifted;
				return;
			}
			if (primitive.B != null)
			{
				A.AJ[] source = primitive.B;
				A.AJ[] shifted = new A.AJ[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					shifted[i].B = source[i].B + shiftX;
					shifted[i].C = source[i].C + shiftY;
					shifted[i].H = source[i].H;
				}
				primitive.B = shifted;
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Resolves whether the border line is shown and which line style it uses.
		/// </summary>
		private static void YLC(Map map, Region region, MapLayer layer, ref bool showLine, ref LineStyle lineStyle)
		{
			if (layer != null)
			{
				switch (layer.m_layerType)
				{
					case MapLayer.LayerType.Lake:
						showLine = map.m_lakeOptions.m_bShowLine;
						// Lake and land layers are cast to RegionLayer and river and road layers
						// to LineLayer without a check, so they must be of those classes.
						if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_lakeOptions.m_lineStyle;
						}
						break;
					case MapLayer.LayerType.Land:
						showLine = map.m_landOptions.m_bShowLine;
						if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_landOptions.m_lineStyle;
						}
						break;
					case MapLayer.LayerType.River:
						// For rivers and roads showLine depends only on the layer's own draw
						// style: anything but Off shows the line.
						showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
						if ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_riverOptions.m_lineStyle;
						}
						break;
					case MapLayer.LayerType.Road:
						showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
						if ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_roadOptions.m_lineStyle;
						}
						break;
					case MapLayer.LayerType.Other:
						showLine = map.m_otherOptions.m_bShowLine;
						if (layer is LineLayer && (layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_otherOptions.m_lineStyle;
						}
						else if (layer is RegionLayer && (layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
						{
							lineStyle = map.m_otherOptions.m_lineStyle;
						}
						break;
				}
			}

			LineLayer lineLayer = layer as LineLayer;
			RegionLayer regionLayer = layer as RegionLayer;
			// Individual is checked after the switch, so the region's own m_lineStyleBorder wins
			// over an Options style.
			if (lineLayer != null && lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
			{
				lineStyle = region.m_lineStyleBorder;
				return;
			}
			if (regionLayer != null && regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
			{
				lineStyle = region.m_lineStyleBorder;
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Tells whether a polyline enters the given rectangle.
		/// </summary>
		private static bool ZLC(PointFloat[] points, PointFloat previous, float minX, float maxY, float maxX, float minY)
		{
			// points[0] arrives as previous, so the segments examined start at index 1.
			bool intersects = false;
			PointFloat topLeft = new PointFloat(minX, maxY);
			PointFloat topRight = new PointFloat(maxX, maxY);
			PointFloat bottomLeft = new PointFloat(minX, minY);
			PointFloat bottomRight = new PointFloat(maxX, minY);
			PointFloat intersection;

			for (int i = 1; i < points.Length && !intersects; i++)
			{
				PointFloat current = points[i];
				if (minX <= current.X && current.X <= maxX && minY <= current.Y && current.Y <= maxY)
				{
					return true;
				}

				// A segment with both ends beyond the same edge can't cross the rectangle, so the
				// intersection tests are skipped for it.
				bool outsideSameSide = (previous.X <= minX && current.X <= minX)
					|| (maxX <= previous.X && maxX <= current.X)
					|| (previous.Y <= minY && current.Y <= minY)
					|| (maxY <= previous.Y && maxY <= current.Y);
				if (!outsideSameSide)
				{
					// E.g. for the range 0..10 by 0..10, the segment (-5, 5) to (15, 5) has no
					// vertex inside and its ends lie on opposite sides, so it reaches these edge
					// tests; (-5, 5) to (-1, 8) is skipped since both ends are left of minX.
					intersects = ChartTools.CalcTwoLinesIntersection(previous, current, topLeft, topRight, out intersection)
						|| ChartTools.CalcTwoLinesIntersection(previous, current, topRight, bottomRight, out intersection)
						|| ChartTools.CalcTwoLinesIntersection(previous, current, bottomLeft, bottomRight, out intersection)
						|| ChartTools.CalcTwoLinesIntersection(previous, current, topLeft, bottomLeft, out intersection);
				}
				previous = current;
			}
			return intersects;
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Copies a line style without owner.
		/// </summary>
		private LineStyle AMC(LineStyle source)
		{
			// The copy has a null owner and takes only colour, anti-aliasing, joint mitering,
			// pattern, width and pattern scale.
			LineStyle copy = new LineStyle((IChartNode)null);
			copy.m_color = source.m_color;
			copy.m_enumAntiAliasing = source.m_enumAntiAliasing;
			copy.m_enumJointMitering = source.m_enumJointMitering;
			copy.m_enumPattern = source.m_enumPattern;
			copy.m_fWidth = source.m_fWidth;
			copy.m_iPatternScale = source.m_iPatternScale;
			return copy;
		}

		/// <summary>
		/// For internal API use only.
		/// 
		/// Prerendering map layers.
		/// </summary>
		private void BMC()
		{
			if (this.m_viewXY == null)
			{
				BW = true;
				return;
			}
			if (this.m_rd == null || m_rd.TD == null)
			{
				BW = true;
				return;
			}
			if (m_viewXY.m_listXAxes == null)
			{
				BW = true;
				return;
			}
			if (m_viewXY.m_listYAxes == null)
			{
				BW = true;
				return;
			}
			else
			{
				Map map = m_viewXY.m_map;

				if (map == null)
				{
					BW = true;
					return;
				}
				// A map whose m_mapType is 0 ends the pass without setting BW.
				if ((int)map.m_mapType == 0) return;
				// ULC is tried once when BI is null, and the pass continues only if BI exists
				// afterwards.
				if (map.BI == null)
				{
					BW = true;
					ULC();
				}
				if (map.BI == null)
				{
					BW = true;
					return;
				}
				if (map.AJ == null)
				{
					BW = true;
					return;
				}
				if (map.ZI == null)
				{
					BW = true;
					return;
				}
				// Culling is off when ZI is reversed, counter-clockwise otherwise;
				// counter-clockwise is restored after drawing.
				if (map.ZI.m_bReversed)
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.None);
				}
				else
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
				}

				// Draw Map
				if (map.m_drawOptimization == Map.RenderingOptimization.CombinedLayers)
				{
					// CombinedLayers sends the full layer range to EMC with CFB passed to m_rd.SG;
					// otherwise DFB is passed and DMC draws.
					m_rd.SG(m_viewXY.CFB);

					EMC(map, 0, map.BI.Length - 1);
				}
				else
				{
					m_rd.SG(m_viewXY.DFB);

					DMC(map);
				}

				m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Prerendering map layers.
		/// </summary>
		private void CMC()
		{
			if (m_viewXY == null)
			{
				BW = true;
				return;
			}
			if (this.m_rd == null || this.m_rd.TD == null)
			{
				BW = true;
				return;
			}
			if (this.m_viewXY.m_listXAxes == null)
			{
				BW = true;
				return;
			}
			if (this.m_viewXY.m_listYAxes == null)
			{
				BW = true;
				return;
			}

			Map map = m_viewXY.m_map;

			if (map == null)
			{
				BW = true;
				return;
			}
			if ((int)map.m_mapType == 0) return;
			if (map.BI == null)
			{
				BW = true;
				ULC();
			}
			if (map.BI == null)
			{
				BW = true;
				return;
			}
			if (map.AJ == null)
			{
				BW = true;
				return;
			}
			if (map.ZI == null)
			{
				BW = true;
				return;
			}
			// Layers below this index are drawn before the per-axis NNC calls, the rest after
			// them.
			int beforeLayer = map.m_iRenderIntensitySeriesBeforeLayerIndex;
			bool drawLayers = (int)map.m_mapType != 0 && map.BI != null;
			if (drawLayers)
			{
				m_rd.SG(m_viewXY.DFB);

				// Culling is off when exactly one of ZI and AJ is reversed, unlike BMC, which
				// looks at ZI alone.
				if (map.ZI.m_bReversed ^ map.AJ.m_bReversed)
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.None);
				}
				else
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
				}
				// EMC reuses map.YH when a surface of the current size exists, whatever layer
				// range is passed.
				EMC(map, 0, beforeLayer - 1);
				m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
			}
			foreach (AxisX axisX in m_viewXY.m_listXAxes)
			{
				var hasSweepingAxis = false;
				hasSweepingAxis = axisX.m_enumScrollMode == XAxisScrollMode.Sweeping;
				if (hasSweepingAxis)
				{
					var docknumber = 1;
					var zoomedMaxValue = axisX.m_dMaximum - axisX.m_dMinimum;
					var effectGapSize = axisX.m_dSweepingGapPercents * zoomedMaxValue / 100;
					// E.g. minimum 0, maximum 100 and m_dSweepingGapPercents 10 give a gap of 10
					// units, so a scroll position of 130 exceeds 90 and selects the second mode.
					if (axisX.m_dScrollPos > axisX.m_dMaximum - effectGapSize)
					{
						docknumber = 2;
					}
					if (docknumber == 1)
					{
						axisX.CS = m_viewXY.DFB;

						this.m_rd.SG(axisX.CS);
						NNC(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, axisX.m_dMinimum, docknumber);
						this.m_rd.SG(Rectangle.Empty);
					}
					else
					{
						// In that example newScrollPos is 130 - 100 + 10 = 40, so CS runs from the
						// coordinate of 40 to the right margin.
						var newScrollPos = axisX.m_dScrollPos - zoomedMaxValue + effectGapSize;
						axisX.CS.X = MathRoutines.RoundToInt(axisX.ValueToCoord(newScrollPos));
						axisX.CS.Y = m_viewXY.DFB.Y;
						axisX.CS.Height = m_viewXY.DFB.Height;
						axisX.CS.Width = SZ - m_viewXY.m_iMarginRight - axisX.CS.X;
						if (axisX.CS.Width > 0)
						{
							m_rd.SG(axisX.CS);
							NNC(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, newScrollPos, docknumber);
							// CS keeps this widened rectangle, full height RZ and out to SZ, after
							// the call.
							axisX.CS.Y = 0;
							axisX.CS.Height = RZ;
							axisX.CS.Width = SZ - axisX.CS.X;
							m_rd.SG(Rectangle.Empty);
						}
						var dataArea = m_viewXY.DFB;
						axisX.DS.X = dataArea.X;
						axisX.DS.Y = dataArea.Y;
						axisX.DS.Height = dataArea.Height;
						var coord = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - zoomedMaxValue));
						// The gap in pixels is the same percentage of the width between margins;
						// e.g. SZ 800 with margins 50 and 50 gives 70.
						var effectSmartGap = MathRoutines.RoundToInt((SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents / 100);
						// If coord plus gap passes the right margin, DS starts later by the
						// overshoot; e.g. coord 760 plus 70 is 830, past 750, so DS.X moves right
						// by 80.
						if (coord + effectSmartGap > SZ - m_viewXY.m_iMarginRight)
						{
							axisX.DS.X += (coord + effectSmartGap) - (SZ - m_viewXY.m_iMarginRight);
						}
						// DS ends at the coordinate of scroll position minus one span (30 in the
						// example) and is drawn with the range raised by one span, 100..200; a
						// non-positive width skips it.
						axisX.DS.Width = coord - axisX.DS.X;
						if (axisX.DS.Width > 0)
						{
							m_rd.SG(axisX.DS);
							NNC(axisX, axisX.m_dMinimum + zoomedMaxValue, axisX.m_dMaximum + zoomedMaxValue, 1, axisX.m_dMinimum + zoomedMaxValue, docknumber);
							axisX.DS.Height = RZ;
							m_rd.SG(Rectangle.Empty);
						}
					}
				}
				else
				{
					axisX.CS = m_viewXY.DFB;
					m_rd.SG(axisX.CS);
					NNC(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, axisX.m_dMinimum, 1);
					m_rd.SG(Rectangle.Empty);
				}
			}
			if (drawLayers)
			{
				m_rd.SG(m_viewXY.DFB);

				if (map.ZI.m_bReversed ^ map.AJ.m_bReversed)
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.None);
				}
				else
				{
					m_rd.TD.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
				}
				// Remaining layers go through GMC, then FMC adds the highlight.
				GMC(map, beforeLayer, map.BI.Length - 1);
				FMC(map);
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Draw Map
		/// </summary>
		/// <param name="map"></param>
		private void DMC(Map map)
		{
			if (this.m_viewXY == null)
			{
				return;
			}
			if (this.m_rd == null || this.m_rd.TD == null)
			{
				return;
			}
			if (map == null)
			{
				return;
			}
			HMC(map);
			GMC(map, 0, map.BI.Length - 1);
			FMC(map);
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Draw Map to surface
		/// </summary>
		/// <param name="map"></param>
		/// <param name="firstLayer"></param>
		/// <param name="lastLayer"></param>
		private void EMC(Map map, int firstLayer, int lastLayer)
		{
			if (map == null)
			{
				return;
			}
			TextureFilter textureFilter = TextureFilter.None;
			// Nothing is drawn when SZ or RZ is zero.
			if (this.SZ == 0 || this.RZ == 0) return;

			SharpDX.Rectangle dataArea = new SharpDX.Rectangle(m_viewXY.DFB);

			Surface backBuffer;
			if (map.YH != null)
			{
				var cachedDescription = map.YH.Description;
				// A cached surface of exactly SZ by RZ is copied over the DFB rectangle and FMC
				// runs; no layer is drawn again, so the image stands for whatever range built it.
				if (cachedDescription.Width == SZ && cachedDescription.Height == RZ)
				{
					backBuffer = this.m_rd.EL();
					this.m_rd.TD.StretchRectangle(map.YH, dataArea, backBuffer, dataArea, textureFilter);
					if (!this.m_rd.LD && !this.m_rd.MD)
					{
						backBuffer.Dispose();
					}
					FMC(map);

					return;
				}
				// A cache of another size is disposed and this pass draws nothing; the next call
				// finds YH null and builds anew.
				map.YH.Dispose();
				map.YH = null;
				return;
			}
			Surface renderSurface = this.m_rd.EL();

			var renderDescription = renderSurface.Description;
			WZ = renderDescription.Width;
			VZ = renderDescription.Height;

			map.YH = Surface.CreateRenderTarget(this.m_rd.TD, SZ, RZ, Format.A8R8G8B8, renderDescription.MultiSampleType, renderDescription.MultiSampleQuality, false);

			this.m_rd.TD.SetRenderTarget(0, map.YH);
			// Cleared to transparent, so parts no layer covers stay transparent in the cache.
			this.m_rd.TD.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, (SharpDX.ColorBGRA)SharpDX.Color.Transparent, 0f, 0);
			var oldRect = new Rectangle(this.m_viewXY.CFB.Location, this.m_viewXY.CFB.Size);
			// CFB is shifted up and left by one pixel only while LMC runs.
			this.m_viewXY.CFB = new Rectangle(this.m_viewXY.CFB.X - 1, this.m_viewXY.CFB.Y - 1, this.m_viewXY.CFB.Width, this.m_viewXY.CFB.Height);
			// Draw background onto the map surface
			this.LMC();
			this.m_viewXY.CFB = oldRect;
			HMC(map);
			this.m_rd.SG(this.m_viewXY.CFB);
			GMC(map, firstLayer, lastLayer);
			if ((map.m_drawOptimization == Map.RenderingOptimization.CombinedLayers) && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1) KMC(map);
			this.m_rd.DG(false);

			this.m_rd.TD.SetRenderTarget(0, renderSurface);
			backBuffer = this.m_rd.TD.GetBackBuffer(0, 0);
			// The cache is copied only if the render surface is SZ by RZ; otherwise it is dropped
			// and rebuilt next call.
			if (renderDescription.Width == SZ && renderDescription.Height == RZ)
			{
				this.m_rd.TD.StretchRectangle(map.YH, dataArea, backBuffer, dataArea, textureFilter);
			}
			else
			{
				map.YH.Dispose();
				map.YH = null;
			}

			// Surfaces are disposed here unless LD or MD is set on the renderer.
			if (!this.m_rd.LD && !this.m_rd.MD)
			{
				backBuffer.Dispose();
				renderSurface.Dispose();
			}
		}

		/// <summary>
		/// For API internal use only.
		/// 
		/// Highlight
		/// </summary>
		/// <param name="map"></param>
		private void FMC(Map map)
		{
			if (map.PI != null)
			{
				this.m_rd.SG(this.m_viewXY.DFB);
				if (map.PI is Region)
				{
					// Blink takes DZ and counts QZ up per call; Simple uses
					// m_colorSimpleHighlight; any other mode keeps LZ.m_color.
					if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
					{
						this.LZ.m_color = this.DZ;
						this.QZ++;
					}
					else if (map.m_mouseOverHighLight == MouseOverHighlight.Simple)
					{
						this.LZ.m_color = map.m_colorSimpleHighlight;
					}
					IMC(map, map.QI, false, map.SI, true, map.PI as Region);
					return;
				}
				if (map.PI is Line)
				{
					if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
					{
						this.QZ++;
					}
					Line line = map.PI as Line;
					int highlightArgb = this.LZ.m_color.ToArgb();
					// Each primitive is recoloured in place, drawn with m_rd.WI and recoloured
					// back, using C if set and B otherwise; the array must hold at least one
					// vertex.
					for (int count = line.UKB.Length, i = 0; i < count; i++)
					{
						if (line.UKB[i].C != null)
						{
							// Only the first vertex's colour is saved, so afterwards every vertex
							// of the primitive carries that colour.
							int originalArgb = line.UKB[i].C[0].F;
							for (int n = 0; n < line.UKB[i].C.Length; n++)
							{
								line.UKB[i].C[n].F = highlightArgb;
							}
							this.m_rd.WI(line.UKB[i]);
							for (int n = 0; n < line.UKB[i].C.Length; n++)
							{
								line.UKB[i].C[n].F = originalArgb;
							}
						}
						else if (line.UKB[i].B != null)
						{
							int originalArgb = line.UKB[i].B[0].H;
							for (int n = 0; n < line.UKB[i].B.Length; n++)
							{
								line.UKB[i].B[n].H = highlightArgb;
							}
							this.m_rd.WI(line.UKB[i]);
							for (int n = 0; n < line.UKB[i].B.Length; n++)
							{
								line.UKB[i].B[n].H = originalArgb;
							}
						}
					}
				}
			}
		}
	}
	#endregion
}
