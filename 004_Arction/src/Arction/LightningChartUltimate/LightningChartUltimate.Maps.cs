/*
 * Draws the map content of an XY view: background images placed by their longitude and latitude
 * bounds, map layers in priority order, filled and outlined regions, city points, labels with
 * optional overlap culling, automatically placed series titles and the chart title. KKC drives a
 * pass: it checks the view, the renderer and the map, calls PFC, draws the layer positions below
 * m_iRenderIntensitySeriesBeforeLayerIndex through GKC, renders each X axis through BNC, then
 * draws the remaining positions. GKC passes region items to HKC, and IKC reaches JKC only for the
 * map's own X axis. KKC sets JP to true before each PFC call, and JKC rebuilds map.ET and map.FT
 * only while JP is true.
 */
using global::System.Windows.Forms;
using global::System.Collections.Generic;
using global::System;
using global::System.Drawing;
using global::Arction.LightningChartUltimate.Axes;
using global::Arction.LightningChartUltimate.Maps;
using global::Arction.LightningChartUltimate.Views;

namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Draws each visible background image of the map, stretched over the screen rectangle
		/// spanned by its longitude and latitude limits.
		/// </summary>
		private void FKC(Map map)
		{
			AxisX axisX = map.LE;

			for(int count = map.m_listBackground.Count, index = 0; index < count; index++)
			{
				MapBackground background = map.m_listBackground[index];
				if(background != null)
				{
					if(background.m_bVisible)
					{
						// Copied from map.ME.m_bReversed on every pass, so a change of axis
						// direction is picked up at the next draw.
						background.TT = map.ME.m_bReversed;
						float left = axisX.ValueToCoord(background.m_dLongitudeMin), right = axisX.ValueToCoord(background.m_dLongitudeMax), bottom = map.ME.ValueToCoord(background.m_dLatitudeMin), top = map.ME.ValueToCoord(background.m_dLatitudeMax);
						// Screen Y grows downward, so bottom must hold the larger coordinate. With
						// latitude 10 at 400 px and 20 at 300 px no swap occurs, while a reversed
						// axis gives 300 and 400 and the two are swapped, keeping the height below
						// positive.
						if(bottom < top)
						{
							float temp = bottom;
							bottom = top;
							top = temp;
						}
						// An origin of (0.5, 0.5) places the image by its center, so center and
						// size together reproduce the rectangle from left to right and from top to
						// bottom.
						PointFloat origin = new PointFloat(0.5f, 0.5f);
						PointFloat center = new PointFloat((left + right) / 2, (bottom + top) / 2);
						SizeFloat size = new SizeFloat(right - left, bottom - top);
						BitmapFill bitmapFill = new BitmapFill(null);
						bitmapFill.m_image = background.m_image;
						// Stretch layout makes the image fill the whole rectangle instead of
						// keeping its own pixel size.
						bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						bitmapFill.m_imageTintColor = Color.White;

						ER.NB(m_viewXY.ZOB);
						ER.AC(origin, center, size, bitmapFill, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Draws layer positions firstIndex to lastIndex inclusive. These positions index the
		/// priority order built below, not map.OS directly. An empty range, or a missing m_viewXY
		/// or m_viewXY.HPB, draws nothing.
		/// </summary>
		private void GKC(Map map, int firstIndex, int lastIndex)
		{
			if(lastIndex < firstIndex || m_viewXY == null)
			{
				return;
			}
			if(m_viewXY.HPB == null)
			{
				return;
			}
			ER.NB(m_viewXY.ZOB);
			int layerCount = map.OS.Length;
			List<int> priorities = new List<int>(layerCount);
			int index;
			// Collects the priority of every non-null layer, keeping duplicates.
			for(index = 0; index < layerCount; index++)
			{
				if(map.OS[index] != null)
				{
					priorities.Add(map.OS[index].m_iPriority);
				}
			}
			// The order array is filled from its end: each round takes the smallest remaining
			// priority and writes the indexes of all layers with that priority into the next lower
			// slots. For priorities 5, 1, 3 on layers 0, 1, 2 the result is {0, 2, 1}, so
			// ascending positions draw priority 5 first and priority 1 last. Layers sharing a
			// priority land in reverse index order.
			int slot = layerCount - 1;
			int[] order = new int[layerCount];
			while(0 < priorities.Count)
			{
				int minPriority = int.MaxValue;
				for(int p = 0; p < priorities.Count; p++)
				{
					if(priorities[p] < minPriority)
					{
						minPriority = priorities[p];
					}
				}
				// The list is rebuilt with only the priorities above the current minimum. Each
				// round therefore strictly raises the minimum, and the loop ends once every
				// non-null layer has a slot.
				priorities.Clear();
				for(int layerIndex = 0; layerIndex < map.OS.Length; layerIndex++)
				{
					if(map.OS[layerIndex] != null)
					{
						int priority = map.OS[layerIndex].m_iPriority;
						if(priority == minPriority)
						{
							order[slot--] = layerIndex;
						}
						else if(minPriority < priority)
						{
							priorities.Add(priority);
						}
					}
				}
			}
			for(int position = firstIndex; position <= lastIndex; position++)
			{
				int current = order[position];
				if(map.OS[current] != null)
				{
					if(map.OS[current].m_bVisible)
					{
						MapLayer layer = map.OS[current];
						bool fillVisible = false;
						bool showLine = false;
						LineStyle lineStyle = null;
						// The layer type picks the matching map options. River and road layers
						// never fill, and they show a line unless their draw style is Off.
						switch(layer.m_layerType)
						{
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
								showLine = ((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
								lineStyle = map.m_riverOptions.m_lineStyle;
								break;
							case MapLayer.LayerType.Road:
								showLine = ((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
								lineStyle = map.m_roadOptions.m_lineStyle;
								break;
							case MapLayer.LayerType.Other:
								fillVisible = map.m_otherOptions.m_bFillVisible;
								showLine = map.m_otherOptions.m_bShowLine;
								lineStyle = map.m_otherOptions.m_lineStyle;
								break;
						}
						// Individual draw style overrides the options: the line is always shown,
						// and its style is taken later from each line item.
						if(layer is RegionLayer)
						{
							RegionLayer regionLayer = layer as RegionLayer;
							if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
							{
								lineStyle = null;
								showLine = true;
							}
						}
						else
						if(layer is LineLayer)
						{
							LineLayer lineLayer = layer as LineLayer;
							if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
							{
								lineStyle = null;
								showLine = true;
							}
						}
						MapItem[] items = m_viewXY.HPB[current];
						// Only the first item is tested. If it is a region, the whole array goes
						// to HKC item by item; otherwise the layer is drawn from m_viewXY.IPB as
						// lines, and only when showLine is set.
						if(items != null && 0 < items.Length && items[0] is Maps.Region)
						{
							for(int itemCount = items.Length, itemIndex = 0; itemIndex < itemCount; itemIndex++)
							{
								HKC(map, layer, fillVisible, showLine, false, items[itemIndex] as Maps.Region);
							}
						}
						else
						if(showLine && m_viewXY.IPB != null && m_viewXY.IPB[current] != null)
						{
							Maps.Line[] lines = m_viewXY.IPB[current];
							LineLayer layerOfLines = layer as LineLayer;
							if(lines != null)
							{
								for(int lineCount = lines.Length, lineIndex = 0; lineIndex < lineCount; lineIndex++)
								{
									Maps.Line line = lines[lineIndex];
									if(layerOfLines.m_lineDrawStyle == Map.DrawStyle.Individual)
									{
										lineStyle = line.m_lineStyle;
									}
									float widthCoeff = layerOfLines.m_fLineWidthCoeff;
									double yMax, yMin, range;
									// With auto width, the coefficient is 18 divided by the larger
									// of the map.LE and map.ME spans, clamped to 0.5..10. A span
									// of 360 gives 0.05, raised to 0.5; a span of 3.6 gives 5; a
									// span of 1 gives 18, cut to 10.
									if(layerOfLines.m_bAutoAdjustLineWidth)
									{
										yMax = map.ME.m_dMaximum;
										yMin = map.ME.m_dMinimum;
										range = map.LE.m_dMaximum - map.LE.m_dMinimum;
										if(range < yMax - yMin)
										{
											range = yMax - yMin;
										}
										widthCoeff = 18 / (float)range;
										if(widthCoeff < 0.5f)
										{
											widthCoeff = 0.5f;
										}
										else
										if(10 < widthCoeff)
										{
											widthCoeff = 10;
										}
									}
									// The style width is replaced only while this line's parts are
									// drawn and is restored afterwards. lineStyle is the shared
									// options style or the line's own style, so without the
									// restore the stored width would change on every redraw.
									float oldWidth = lineStyle.m_fWidth;
									// A zero source width falls back to the coefficient itself,
									// and the result is capped at 10: width 2 with coefficient 8
									// gives 16, then 10.
									float newWidth = line.m_lineStyle.m_fWidth * widthCoeff;
									if(newWidth == 0)
									{
										newWidth = widthCoeff;
									}
									if(10 < newWidth)
									{
										newWidth = 10;
									}
									lineStyle.m_fWidth = newWidth;
									float segmentTop = 0;
									float segmentHeight = 0;
									map.ME.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
									// Each part in line.WR is converted by m_viewXY.UWB, using the
									// graph segment of map.ME and the current map.LE range, and is
									// drawn separately.
									for(int partCount = line.WR.Length, partIndex = 0; partIndex < partCount; partIndex++)
									{
										PointFloat[] points = m_viewXY.UWB(line.WR[partIndex], segmentTop, segmentHeight, map.LE.m_dMinimum, map.LE.m_dMaximum, map.LE, map.ME);
										ER.V(ER.IB(points, false, lineStyle, true));
									}
									lineStyle.m_fWidth = oldWidth;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills and outlines one region. Regions with no polygons in FU are skipped. Filling
		/// depends on fillVisible, and outlining depends on what TFC returns.
		/// </summary>
		private void HKC(Map map, MapLayer layer, bool fillVisible, bool showLine, bool option, Maps.Region region)
		{
			if(region.FU == null)
			{
				return;
			}
			if(region.FU.Count == 0)
			{
				return;
			}

			ER.NB(m_viewXY.ZOB);
			
			float segmentTop = 0;
			float segmentHeight = 0;
			map.ME.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
			if(fillVisible)
			{
				// The options fill is used only for lake, land and other layers whose region draw
				// style is Options. Otherwise, or when that options fill is null, the region's own
				// m_fillArea applies.
				Fill fill = null;
				switch(layer.m_layerType)
				{
					case MapLayer.LayerType.Lake:
						if((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
						{
							fill = map.m_lakeOptions.m_fill;
						}
						break;
					case MapLayer.LayerType.Land:
						if((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
						{
							fill = map.m_landOptions.m_fill;
						}
						break;
					case MapLayer.LayerType.Other:
						if((layer as RegionLayer).m_drawStyleRegion == Map.DrawStyle.Options)
						{
							fill = map.m_otherOptions.m_fill;
						}
						break;
				}
				if(fill == null)
				{
					fill = region.m_fillArea;
				}

				// Four strips are built, one each above, below, left and right of the margins.
				// When BN is set, they take their extent from BN's paper size, with width and
				// height swapped for landscape. Otherwise they use QM and PM, starting at the left
				// and top margins.
				ER.BB();
				float left = -GN.Left;
				float top = -GN.Top;
				float width = QM;
				float height = PM;
				if(BN != null)
				{
					width = BN.PaperSize.Width;
					height = BN.PaperSize.Height;
					if(BN.Landscape)
					{
						float temp = width;
						width = height;
						height = temp;
					}
				}
				else
				{
					left = m_viewXY.m_iMarginLeft;
					top = m_viewXY.m_iMarginTop;
				}
				// Each strip extends one pixel past its margin line on the graph side.
				RectangleF topRect = new RectangleF(left, top, width, -top + m_viewXY.m_iMarginTop + 1);
				RectangleF bottomRect = new RectangleF(left, (float)(PM - m_viewXY.m_iMarginBottom - 1), width, height + top - m_viewXY.m_iMarginBottom + 1);
				RectangleF leftRect = new RectangleF(left, top, -left + m_viewXY.m_iMarginLeft + 1, height);
				RectangleF rightRect = new RectangleF((float)(QM - m_viewXY.m_iMarginRight - 1), top, width + left - m_viewXY.m_iMarginRight + 1, height);
				List<A.OC> clipItems = new List<A.OC>();
				clipItems.Add(ER.KB(topRect, 0, Color.White, Color.White, 0));
				clipItems.Add(ER.KB(bottomRect, 0, Color.White, Color.White, 0));
				clipItems.Add(ER.KB(leftRect, 0, Color.White, Color.White, 0));
				clipItems.Add(ER.KB(rightRect, 0, Color.White, Color.White, 0));
				Fill whiteFill = new Fill(null);
				whiteFill.m_color = Color.White;
				whiteFill.m_enumStyle = RectFillStyle.ColorOnly;
				int polygonCount = region.FU.Count;
				A.OC item = null;
				List<A.OC> fillItems = new List<A.OC>(polygonCount);
				// Every polygon is built by PLC with a plain white fill. Polygons flagged true in
				// region.DU join clipItems with the four strips, and the others go to ER.AB.
				for(int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
				{
					PointFloat[] points = region.FU[polygonIndex];
					bool isClip = region.DU[polygonIndex];
					item = PLC(points, whiteFill);
					// When DR.A equals A.LC.H, the polygons are also kept in fillItems so they can
					// be painted directly below.
					if(DR.A == global::A.LC.H)
					{
						fillItems.Add(item);
					}
					if(!isClip)
					{
						ER.AB(item);
					}
					else
					{
						clipItems.Add(item);
					}
				}
				
				System.Drawing.Brush brush;
				// Here each polygon is painted with a solid brush in region.m_fillArea's color, so
				// the options fill chosen above is not used on this path. item is the last polygon
				// and is not null, because FU holds at least one polygon.
				if(DR.A == global::A.LC.H)
				{
					brush = item.G = new SolidBrush(region.m_fillArea.m_color);
					foreach(A.OC fillItem in fillItems)
					{
						fillItem.G = brush;
						ER.V(fillItem);
					}
				}
				else
				{
					// ER.CB is called, every clip item is passed to ER.DB, and then DMC fills the
					// region's draw bounds with the chosen fill. Bounds with zero or negative
					// width or height are skipped.
					ER.CB();
					for(int clipCount = clipItems.Count, clipIndex = 0; clipIndex < clipCount; clipIndex++)
					{
						A.OC clipItem = clipItems[clipIndex];
						ER.DB(clipItem);
					}
					Rectangle bounds = new Rectangle(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);
					if(0 < bounds.Width)
					{
						if(0 < bounds.Height)
						{
							DMC(bounds, fill, false);
							ER.BB();
						}
					}
				}
				ER.NB(m_viewXY.ZOB);
			}
			bool drawLine = false;
			LineStyle lineStyle = null;
			// TFC sets, through its ref arguments, whether an outline is drawn and with which
			// style. Only region layers get an outline, with each polygon of FU drawn separately.
			TFC(map, region, layer, ref drawLine, ref lineStyle);
			if(drawLine)
			{
				RegionLayer regionLayer = layer as RegionLayer;
				if(regionLayer == null)
				{
					return;
				}
				for(int polygonCount = region.FU.Count, polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
				{
					PointFloat[] points = region.FU[polygonIndex];
					ER.V(ER.IB(points, false, lineStyle, true));
				}
			}
		}

		/// <summary>
		/// Reaches JKC only for the axis that is map.LE. Returns early when the map is Blank or
		/// draw optimization is not Enabled, provided m_iRenderIntensitySeriesBeforeLayerIndex is
		/// -1.
		/// </summary>
		private void IKC(AxisX axisX)
		{
			Map map = m_viewXY.m_map;
			if((map.m_mapType == Map.Type.Blank) || (map.m_drawOptimization != Map.DrawOptimization.Enabled))
			{
				if(map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
				{
					return;
				}
			}
			if(map.LE == axisX)
			{
				JKC(map);
			}
		}

		private void JKC(Map map)
		{
			ER.NB(m_viewXY.ZOB);
			// A null VS skips the city loop. Otherwise one item is built per population category
			// from the VS entry at the same index and drawn with that category's point style.
			int categoryCount = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories.Count;
			if(m_viewXY.m_map.VS == null)
			{
				categoryCount = 0;
			}
			int categoryIndex;
			A.OC cityItem;
			for(categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				cityItem = ER.QB(m_viewXY.m_map.VS[categoryIndex].ToArray(), m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[categoryIndex].m_pointStyle);
				ER.V(cityItem);
			}

			int labelCount = KP.Count;
			// When overlap is not allowed, accepted labels and their shadows are cached in map.ET
			// and map.FT. They are rebuilt only when JP is true; otherwise the earlier lists are
			// reused, and nothing is drawn if none was built yet.
			if(!map.m_bOverlapLabels)
			{
				if(JP)
				{
					map.ET = new List<A.GH>(labelCount);
					// Eight shadow entries per label is only a capacity hint; AddRange grows the
					// list as needed.
					map.FT = new List<A.GH>(labelCount * 8);
					List<RectangleF> acceptedRects = new List<RectangleF>(labelCount);
					List<double> acceptedAngles = new List<double>(labelCount);
					int acceptedCount = 0;
					// Greedy culling in KP order: a label is kept only if ChartTools.GB returns
					// false for every label kept before it, comparing rectangles from LP with
					// angles from MP. Earlier labels therefore win, and of three mutually
					// overlapping labels only the first survives.
					for(int labelIndex = 0; labelIndex < labelCount; labelIndex++)
					{
						A.GH label = KP[labelIndex];
						RectangleF rect = LP[labelIndex];
						double angle = MP[labelIndex];
						bool overlaps = false;
						for(int acceptedIndex = 0; acceptedIndex < acceptedCount; acceptedIndex++)
						{
							RectangleF acceptedRect = acceptedRects[acceptedIndex];
							double acceptedAngle = acceptedAngles[acceptedIndex];
							if(ChartTools.GB(acceptedRect, acceptedAngle, rect, angle))
							{
								overlaps = true;
								break;
							}
						}
						if(!overlaps)
						{
							map.ET.Add(label);
							acceptedRects.Add(rect);
							acceptedAngles.Add(angle);
							TextShadow shadow = NP[labelIndex];
							map.FT.AddRange(shadow.JYC(label));
							acceptedCount++;
						}
					}
				}
				// Shadows are passed to ER.LB before the labels, so the labels are drawn after
				// them.
				if(map.FT != null)
				{
					if(map.FT.Count > 0)
					{
						ER.LB(map.FT);
					}
					ER.LB(map.ET);
					return;
				}
			}
			else
			{
				// When overlap is allowed, every label in KP is drawn with its shadows, which are
				// built fresh each time and not cached.
				List<A.GH> shadowLabels = new List<A.GH>(labelCount * 8);
				for(int labelIndex = 0; labelIndex < labelCount; labelIndex++)
				{
					A.GH label = KP[labelIndex];
					TextShadow shadow = NP[labelIndex];
					shadowLabels.AddRange(shadow.JYC(label));
				}
				if(0 < shadowLabels.Count)
				{
					ER.LB(shadowLabels);
				}
				ER.LB(KP);
			}
		}

		private void KKC()
		{
			// Each missing prerequisite sets JP before returning. A Blank map returns without
			// setting it.
			if(m_viewXY == null)
			{
				JP = true;
				return;
			}
			if(ER == null)
			{
				JP = true;
				return;
			}
			if(ER.B == null)
			{
				JP = true;
				return;
			}
			if(m_viewXY.m_listXAxes == null)
			{
				JP = true;
				return;
			}
			if(m_viewXY.m_listYAxes == null)
			{
				JP = true;
				return;
			}
			Map map = m_viewXY.m_map;
			if(map == null)
			{
				JP = true;
				return;
			}
			if(map.m_mapType == Map.Type.Blank)
			{
				return;
			}
			// PFC runs once before the first layers are drawn: at the null check when map.OS is
			// missing, otherwise at the !layersPrepared check. JP is set before the call either
			// way.
			bool layersPrepared = false;
			if(map.OS == null)
			{
				JP = true;
				layersPrepared = true;
				PFC();
			}
			if(map.OS == null)
			{
				JP = true;
				return;
			}
			if(map.LE == null)
			{
				JP = true;
				return;
			}
			if(map.ME == null)
			{
				JP = true;
				return;
			}
			if(!layersPrepared)
			{
				JP = true;
				PFC();
			}
			// Layer positions below this index are drawn before the X axes are rendered, and the
			// rest after them. The positions are those of GKC's priority order.
			int beforeLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
			bool drawLayers = (map.m_mapType != Map.Type.Blank) && (map.OS != null);
			int savedWidth, savedHeight;
			if(drawLayers)
			{
				ER.NB(m_viewXY.ZOB);
				GKC(map, 0, beforeLayerIndex - 1);
				ER.NB(m_viewXY.ZOB);
				// QM and PM are swapped for UM and TM only for the PFC call. Margins and graph
				// segment info are recomputed around it, so later drawing uses the restored size.
				savedWidth = QM;
				savedHeight = PM;
				QM = UM;
				PM = TM;
				m_viewXY.YOB = m_viewXY.GetMarginsRect();
				m_viewXY.XOB = m_viewXY.GetGraphSegmentInfo();
				JP = true;
				PFC();
				QM = savedWidth;
				PM = savedHeight;
				m_viewXY.YOB = m_viewXY.GetMarginsRect();
				m_viewXY.XOB = m_viewXY.GetGraphSegmentInfo();
			}
			bool sweeping;
			foreach(AxisX axis in m_viewXY.m_listXAxes)
			{
				sweeping = false;
				// A sweeping axis draws in two parts once the scroll position is within the gap of
				// the maximum. Any other mode draws once with axis.RI set to the graph rectangle.
				sweeping = axis.m_enumScrollMode == XAxisScrollMode.Sweeping;
				if(sweeping)
				{
					int pass = 1;
					double range = axis.m_dMaximum - axis.m_dMinimum;
					// The gap is a percentage of the axis range. With minimum 0, maximum 100 and
					// 10 percent, the gap is 10, and pass 2 starts when m_dScrollPos exceeds 90.
					double gap = axis.m_dSweepingGapPercents * range / 100;
					if(axis.m_dScrollPos > axis.m_dMaximum - gap)
					{
						pass = 2;
					}
					if(pass == 1)
					{
						axis.RI = m_viewXY.ZOB;
						ER.NB((RectangleF)axis.RI);
						BNC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, pass);
						ER.NB(GDIRectFEmpty);
					}
					else
					{
						// With scroll position 105, start = 105 - 100 + 10 = 15, and axis.RI spans
						// from the coordinate of 15 to the right margin. Nothing is drawn there if
						// that width is not positive.
						double start;
						start = axis.m_dScrollPos - range + gap;
						axis.RI.X = MathRoutines.RoundToInt(axis.ValueToCoord(start));
						axis.RI.Y = m_viewXY.ZOB.Y;
						axis.RI.Height = m_viewXY.ZOB.Height;
						axis.RI.Width = QM - m_viewXY.m_iMarginRight - axis.RI.X - 1;
						if(axis.RI.Width > 0)
						{
							ER.NB((RectangleF)axis.RI);
							BNC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, start, pass);
							// After drawing, axis.RI is widened to full height and out to QM, and
							// it stays stored on the axis.
							axis.RI.Y = 0;
							axis.RI.Height = PM;
							axis.RI.Width = QM - axis.RI.X;
							ER.NB(GDIRectFEmpty);
						}
						
						// axis.SI runs from the graph's left edge to the coordinate of scrollPos -
						// range, which is 5 in the example, and BNC gets minimum and maximum both
						// raised by range. If that edge plus the gap width in pixels passes the
						// right margin, SI's left edge moves right by the overflow.
						Rectangle graphRect = m_viewXY.ZOB;
						axis.SI.X = graphRect.X;
						axis.SI.Y = graphRect.Y;
						axis.SI.Height = graphRect.Height;
						int gapEnd = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - range));
						int gapWidth = MathRoutines.RoundToInt((QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100);
						if(gapEnd + gapWidth > QM - m_viewXY.m_iMarginRight)
						{
							axis.SI.X += (gapEnd + gapWidth - (QM - m_viewXY.m_iMarginRight));
						}
						axis.SI.Width = gapEnd - axis.SI.X;
						if(axis.SI.Width > 0)
						{
							ER.NB((RectangleF)axis.SI);
							BNC(axis, axis.m_dMinimum + range, axis.m_dMaximum + range, 1, axis.m_dMinimum + range, pass);
							axis.SI.Height = PM;
							ER.NB(GDIRectFEmpty);
						}
					}
				}
				else
				{
					axis.RI = m_viewXY.ZOB;
					ER.NB((RectangleF)axis.RI);
					BNC(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
					ER.NB(GDIRectFEmpty);
				}
			}
			// PFC runs again with JP set, and then the remaining layer positions are drawn.
			if(drawLayers)
			{
				ER.NB(m_viewXY.ZOB);
				JP = true;
				PFC();
				GKC(map, beforeLayerIndex, map.OS.Length - 1);
			}
		}

		/// <summary>
		/// Runs only when series title auto placement is enabled and YMB has entries. Locations are
		/// computed and ZFD is called after ER.NB receives the graph rectangle; the value from
		/// ER.MB is passed back to ER.NB afterwards.
		/// </summary>
		private void LKC()
		{
			if(m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
			{
				if(0 < m_viewXY.m_autoLabelLocator.YMB.Count)
				{
					m_viewXY.m_autoLabelLocator.CalculateLocations();
					RectangleF previousClip = ER.MB();
					ER.NB(m_viewXY.ZOB);
					m_viewXY.m_autoLabelLocator.ZFD();
					ER.NB(previousClip);
				}
			}
		}

		/// <summary>
		/// Draws the chart title when it is visible. ON and m_title.XT are replaced during the call
		/// and restored at the end, so their earlier values survive. If ON is null, QGC creates it
		/// first so there is a layout to save.
		/// </summary>
		private void MKC(ViewBase view)
		{
			if(m_title.m_bVisible)
			{
				A.LH savedLayout = new A.LH();
				if(ON == null)
				{
					ON = QGC(view);
				}
				// The position is copied into a new PointFloat, so the saved layout does not share
				// it with the one built by CNC.
				savedLayout.C = new PointFloat(ON.C.X, ON.C.Y);
				savedLayout.B = ON.B;
				savedLayout.A = ON.A;
				ON = CNC(view);
				List<A.GH> labels = new List<A.GH>();
				// The title is drawn at 90 percent of the configured font size, so a 20 pt font
				// draws at 18 pt.
				Font font = new Font(m_title.m_font.FontFamily, m_title.m_font.Size * 0.9f, m_title.m_font.Style);
				RectangleF savedRect = m_title.XT;
				m_title.XT = ER.WB(m_title.m_strTitleText, font);
				A.GH label = new A.GH(m_title, m_title, m_title.m_strTitleText, ON.C, font, m_title.m_color, ON.B, ON.A, m_title.m_dAngle, ref m_title.XT);
				label.J = ER.WB(m_title.m_strTitleText, font);
				// KCC returns the label's center, using ER.WB for measuring. The background box is
				// centered on that point at the measured text size and drawn by XLC with the
				// title's fill, border and angle, before the text.
				PointFloat position = KCC(label, new ZE(ER.WB));
				RectangleF rect = new RectangleF(position.X - m_title.XT.Width / 2, position.Y - m_title.XT.Height / 2, m_title.XT.Width, m_title.XT.Height);
				XLC(rect, new PointFloat(0.5f, 0.5f), m_title.m_fill, false, RectangleF.Empty, m_title.m_dAngle, m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2);
				// Shadow labels are listed before the label itself, so ER.LB receives them ahead
				// of it.
				labels.AddRange(m_title.m_shadow.JYC(label));
				labels.Add(label);

				ER.LB(labels);
				m_title.XT = savedRect;
				ON = savedLayout;
			}
		}
	}
}
