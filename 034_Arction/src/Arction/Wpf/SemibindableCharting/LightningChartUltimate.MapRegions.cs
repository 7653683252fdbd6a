/*
 * Turns map layers into screen-space draw data and draws them, together with series and mouse-over
 * highlighting. QGD handles one region at a time. It queues its title, builds border line data and
 * fill polygons culled against the view, and caches the results on the region. On a later call
 * that needs no rebuild, it only pans the cached data by the map offsets. VGD and WGD check the
 * view, renderer, axes and map, then set culling and clipping. Layers are drawn either through a
 * cached render-target texture (YGD) or directly (XGD). Both entry points leave the cull state at
 * Counterclockwise.
 */
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.Views.View2D;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate
	{
		#region General map methods
		/// <summary>
		/// Processes one region of layer layerIndex and adds it to regions if anything was
		/// produced. Titles go into the five parallel lists WY, YY, ZY, AZ and BZ, one entry per
		/// title at the same index. The caller's measureTitle only ever turns on here, so once one
		/// region needs measuring, every later region in the same pass is measured too.
		/// </summary>
		private void QGD(int layerIndex, Arction.Wpf.SemibindableCharting.Maps.Map map, Arction.Wpf.SemibindableCharting.Axes.AxisY axisY, float minX, float minY, double viewMinX, double viewMaxX, double viewMinY, double viewMaxY, List<Region> regions, ref bool measureTitle, Region region) {
			List<object> lineDrawData = new List<object>(200);
			// Bounds start at the opposite extremes, so the first point compared sets both minimum
			// and maximum.
			float boundsMinX = float.MaxValue;
			float boundsMinY = float.MaxValue;
			float boundsMaxX = float.MinValue;
			float boundsMaxY = float.MinValue;
			MapLayer layer = map.NCB[layerIndex];
			Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = map.CF;
			ViewAspectRatio aspectRatio = ViewAspectRatio.Off;
			// The aspect ratio is read only when both map.F and the zoom/pan options exist;
			// otherwise it stays Off.
			if(map.F != null && map.QB.m_zoomPanOptions != null) {
				aspectRatio = map.QB.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio;
			}
			// Cached geometry is rebuilt when the view is panning, zooming or resizing, or GDI
			// rendering is on or triggered. It is also rebuilt when a polygon was skipped last
			// time (RBB), no line data is cached, the aspect ratio is AutoLatitude, or map.SCB is
			// set.
			bool rebuild = m_viewXY.ZoomPanState == ZoomPanState.Pan || m_viewXY.ZoomPanState == ZoomPanState.Zoom || m_viewXY.m_bResizing || m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering || m_bTriggerGDIRender
				|| region.RBB || region.CEB == null || aspectRatio == ViewAspectRatio.AutoLatitude
				|| map.SCB;
			bool added = false;
			// The old draw data is disposed before the references are cleared. HEB holds only
			// bounding rectangles, so it is simply dropped.
			if(rebuild) {
				Arction.RenderingEngine.DrawData.Dispose((object)region.DEB);
				Arction.RenderingEngine.DrawData.Dispose(region.FEB);
				Arction.RenderingEngine.DrawData.Dispose((object)region.CEB);
				region.DEB = null;
				region.FEB = null;
				region.CEB = null;
				region.HEB = null;
			}
			System.Drawing.Font font = null;
			System.Drawing.Color textColor = System.Drawing.Color.Black;
			double angle = 0;
			MapItemTitle title = null;
			bool showTitle = true;
			// Only lake, land and region-type Other layers get a title style; rivers, roads and
			// line-type Other layers never show a title.
			if(layer.m_layerType == MapLayer.LayerType.Lake) {
				title = map.m_lakeOptions.m_itemNameTextStyle;
				showTitle = title.m_bVisible;
				// LSE is called whenever the WinForms font has not been set yet, before the font
				// is read.
				if(title.m_font.m_fontWinforms == null) {
					title.m_font.LSE();
				}
				font = title.m_font.m_fontWinforms;
				textColor = title.m_color;
				angle = title.m_dAngle;
			} else if(layer.m_layerType == MapLayer.LayerType.Land) {
				title = map.m_landOptions.m_itemNameTextStyle;
				showTitle = title.m_bVisible;
				if(title.m_font.m_fontWinforms == null) {
					title.m_font.LSE();
				}
				font = title.m_font.m_fontWinforms;
				textColor = title.m_color;
				angle = title.m_dAngle;
			} else if(layer.m_layerType == MapLayer.LayerType.Other && layer is RegionLayer) {
				title = map.m_otherOptions.m_itemNameTextStyle;
				showTitle = title.m_bVisible;
				if(title.m_font.m_fontWinforms == null) {
					title.m_font.LSE();
				}
				font = title.m_font.m_fontWinforms;
				textColor = title.m_color;
				angle = title.m_dAngle;
			} else {
				showTitle = false;
			}
			if(showTitle) {
				// The title anchor IEB goes through the same GRC conversion as the geometry,
				// wrapped in a one-element array.
				PointFloat[] titlePoints = new PointFloat[1] { region.IEB };
				Arction.RenderingDefinitions.PointFloat titlePosition = m_viewXY.GRC(titlePoints, minX, minY, viewMinX, viewMaxX, map.CF, axisY)[0];
				Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(region, null, region.m_strName, titlePosition, font, textColor, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, angle, ref region.TBB);
				// The text is measured again only when requested by the caller or flagged on the
				// region by UBB. Otherwise the earlier size in TBB is reused.
				measureTitle = measureTitle || region.UBB;
				if(measureTitle) {
					region.UBB = false;
					region.TBB = (System.Drawing.RectangleF)TV.Invoke(textItem.m_strText, textItem.m_font);
					textItem.m_rectFTextMeasured = region.TBB;
				}
				// The rectangle is moved to the origin and then offset so it is centred on the
				// anchor. For example, size 40×10 at (100,50) ends at location (80,45).
				region.TBB.Location = new System.Drawing.PointF(0f, 0f);
				region.TBB.Offset(titlePosition.X - region.TBB.Width / 2f, (titlePosition.Y - region.TBB.Height / 2f));
				// These five Add calls must stay together so that index i in each list describes
				// the same title.
				WY.Add(textItem);
				YY.Add(region.TBB);
				ZY.Add(angle);
				AZ.Add(title.m_shadow);
				BZ.Add(layerIndex);
				added = true;
			}
			bool showLine = false;
			LineStyle lineStyle = null;
			// SGD fills showLine and lineStyle. lineStyle stays null unless the layer's draw style
			// is Options or Individual.
			SGD(map, region, layer, ref showLine, ref lineStyle);
			RegionLayer regionLayer = layer as Arction.Wpf.SemibindableCharting.Maps.RegionLayer;
			// GEB collects the screen-space outlines produced on this call.
			region.GEB.Clear();
			if(rebuild) {
				// Line data is built only during a rebuild; otherwise lineDrawData stays empty and
				// the cached CEB is panned below.
				if(showLine && lineStyle != null) {
					int borderCount = region.BEB.Length;
					PointFloat[] border = null;
					// These bounds are reset once, before the loop, so they grow across all
					// borders of the region rather than per border.
					boundsMinX = float.MaxValue;
					boundsMinY = float.MaxValue;
					boundsMaxX = float.MinValue;
					boundsMaxY = float.MinValue;
					for(int borderIndex = 0; borderIndex < borderCount; borderIndex++) {
						border = region.BEB[borderIndex];
						if(border != null && border.Length >= 2) {
							float xMin = (float)viewMinX;
							float yMax = (float)viewMaxY;
							float xMax = (float)viewMaxX;
							float yMin = (float)viewMinY;
							PointFloat firstPoint = border[0];
							// A border is kept if its first point lies inside the view range in
							// axis units, or if TGD finds a segment entering that range.
							if(xMin <= firstPoint.X && firstPoint.X <= xMax && yMin <= firstPoint.Y && firstPoint.Y <= yMax || TGD(border, firstPoint, xMin, yMax, xMax, yMin)) {
								PointFloat[] screenPoints = null;
								if(region.CEB == null) {
									screenPoints = m_viewXY.GRC(border, minX, minY, viewMinX, viewMaxX, map.CF, axisY);
									// Consecutive duplicate points are removed after conversion,
									// so the bounds and line data use the reduced point list.
									screenPoints = m_rd.RemoveSubsequentDuplicatePoints(screenPoints);
									for(int count = screenPoints.Length, i = 0; i < count; i++) {
										if(screenPoints[i].X < boundsMinX) {
											boundsMinX = screenPoints[i].X;
										}
										if(screenPoints[i].X > boundsMaxX) {
											boundsMaxX = screenPoints[i].X;
										}
										if(screenPoints[i].Y < boundsMinY) {
											boundsMinY = screenPoints[i].Y;
										}
										if(screenPoints[i].Y > boundsMaxY) {
											boundsMaxY = screenPoints[i].Y;
										}
									}
								}
								// Line data is created only when the screen bounds overlap the
								// graph rectangle BDC.
								if(!(boundsMaxX < m_viewXY.BDC.Left) && !(m_viewXY.BDC.Right < boundsMinX) && !(boundsMaxY < m_viewXY.BDC.Top) && !(m_viewXY.BDC.Bottom < boundsMinY)) {
									if(screenPoints != null) {
										lineDrawData.Add(m_rd.MakeLineDrawData(screenPoints, false, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, lineStyle.m_color.ToArgb(), lineStyle.KBB, true, false));
										region.GEB.Add(screenPoints);
									}
									added = true;
								}
							}
						}
					}
				}
			}
			// lineDrawData is never null, so this branch runs whenever there is no cache or a
			// rebuild happened. The else branch therefore always has a non-null CEB to pan.
			if((region.CEB == null && lineDrawData != null) || (rebuild && lineDrawData != null)) {
				Arction.RenderingEngine.DrawData.Dispose((object)region.CEB);
				region.CEB = lineDrawData.ToArray();
			} else {
				// FDB and GDB are the map's current pan offsets, applied to every cached line draw
				// item.
				float panX = map.FDB;
				float panY = map.GDB;
				for(int count = region.CEB.Length, i = 0;i < count;i++) {
					RGD(region.CEB[i], panX, panY);
				}
			}
			// A missing fill cache also forces the fill to be rebuilt, even when the line data was
			// reused.
			rebuild |= region.DEB == null || region.FEB == null || region.HEB == null;
			// Fill polygons are processed only for region layers whose draw style is not Off.
			if(regionLayer != null && regionLayer.m_drawStyleRegion != RegionLayer.DrawStyle.Off && rebuild) {
				int polygonCount = region.AEB.Length;
				PointFloat[][] polygons = region.AEB;
				region.GEB.Clear();
				// Draw bounds start at the int extremes and shrink around every polygon that is
				// kept.
				region.DrawMinX = int.MaxValue;
				region.DrawMinY = int.MaxValue;
				region.DrawMaxX = int.MinValue;
				region.DrawMaxY = int.MinValue;
				List<object> fillDrawData = new List<object>(polygonCount);
				List<bool> holeFlags = new List<bool>(polygonCount);
				List<System.Drawing.RectangleF> polygonBounds = new List<System.Drawing.RectangleF>(polygonCount);
				bool partlyOutside = false;
				for(int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++) {
					PointFloat[] polygon = polygons[polygonIndex];
					// Polygons with fewer than three points are skipped without marking the region
					// as partly outside.
					if(polygon.Length >= 3) {
						float xMin = (float)viewMinX;
						float yMax = (float)viewMaxY;
						float xMax = (float)viewMaxX;
						float yMin = (float)viewMinY;
						PointFloat firstPoint = polygon[0];
						// A polygon is skipped when its first point is outside the view range and
						// no edge enters it. partlyOutside then forces a rebuild on the next call.
						if(!(xMin <= firstPoint.X && firstPoint.X <= xMax && yMin <= firstPoint.Y && firstPoint.Y <= yMax) && !TGD(polygon, firstPoint, xMin, yMax, xMax, yMin)) {
							partlyOutside = true;
							continue;
						}
						// Unlike the border loop, the bounds are reset for each polygon.
						boundsMinX = float.MaxValue;
						boundsMinY = float.MaxValue;
						boundsMaxX = float.MinValue;
						boundsMaxY = float.MinValue;
						PointFloat[] screenPolygon = m_viewXY.GRC(polygon, minX, minY, viewMinX, viewMaxX, axisX, axisY);
						for(int count = screenPolygon.Length, i = 0; i < count; i++) {
							float x = screenPolygon[i].X;
							float y = screenPolygon[i].Y;
							if(x < boundsMinX) {
								boundsMinX = x;
							}
							if(x > boundsMaxX) {
								boundsMaxX = x;
							}
							if(y < boundsMinY) {
								boundsMinY = y;
							}
							if(y > boundsMaxY) {
								boundsMaxY = y;
							}
						}
						// A polygon whose screen bounds miss BDC entirely is dropped and also
						// marks the region as partly outside.
						if(boundsMaxX < m_viewXY.BDC.Left || m_viewXY.BDC.Right < boundsMinX || boundsMaxY < m_viewXY.BDC.Top || m_viewXY.BDC.Bottom < boundsMinY) {
							partlyOutside = true;
						} else {
							// A linear scan of m_aHoleIndexes; the flag is stored in EEB at the
							// same index as the polygon's fill data.
							bool isHole = false;
							if(region.m_aHoleIndexes != null) {
								for(int holeIndex = 0; holeIndex < region.m_aHoleIndexes.Length; holeIndex++) {
									if(region.m_aHoleIndexes[holeIndex] == polygonIndex) {
										isHole = true;
									}
								}
							}
							// polygonBounds, fillDrawData, holeFlags and GEB are filled in
							// lockstep, one entry per kept polygon.
							polygonBounds.Add(new System.Drawing.RectangleF(boundsMinX, boundsMinY, boundsMaxX - boundsMinX, boundsMaxY - boundsMinY));
							// Casting to int truncates toward zero; for example, a maximum of 12.7
							// is stored as 12.
							if(region.DrawMaxX < boundsMaxX) {
								region.DrawMaxX = (int)boundsMaxX;
							}
							if(region.DrawMaxY < boundsMaxY) {
								region.DrawMaxY = (int)boundsMaxY;
							}
							if(boundsMinX < region.DrawMinX) {
								region.DrawMinX = (int)boundsMinX;
							}
							if(boundsMinY < region.DrawMinY) {
								region.DrawMinY = (int)boundsMinY;
							}
							// The triangulation orientation flag is true when exactly one of the
							// two axes is reversed.
							fillDrawData.Add(m_rd.MakeTriangleDrawData(screenPolygon, System.Drawing.Color.Beige, axisX.m_bReversed ^ axisY.m_bReversed));
							holeFlags.Add(isHole);
							// This assumes BEB has an entry at every polygon index of AEB.
							PointFloat[] screenBorder = m_viewXY.GRC(region.BEB[polygonIndex], minX, minY, viewMinX, viewMaxX, axisX, axisY);
							region.GEB.Add(screenBorder);
						}
					}
				}
				// Saved so the next call rebuilds (see the rebuild condition) instead of panning
				// data that lacks the skipped polygons.
				region.RBB = partlyOutside;
				// The caches are replaced only when at least one polygon was kept. Otherwise DEB,
				// FEB and HEB stay null, which forces a rebuild next time.
				if(fillDrawData.Count > 0) {
					added = true;
					region.DEB = fillDrawData.ToArray();
					region.EEB = holeFlags.ToArray();
					// The previous combined data is passed to ExtensionsClass.UB before FEB is
					// replaced by the new combination.
					if(region.FEB != null) {
						ExtensionsClass.UB(region.FEB as Arction.RenderingEngine.DrawData);
					}
					region.FEB = m_rd.CombineDrawData(fillDrawData, false, false);
					region.HEB = polygonBounds.ToArray();
				}
				// The region is added only if a title, a line or a fill was produced on this call.
				if(added) {
					regions.Add(region);
				}
			} else {
				// Panning path: the per-polygon fill data is shifted by the map offsets and then
				// recombined into FEB. The bounds rectangles and draw extents are shifted by the
				// same amounts. The region is always added here.
				RGD(region.DEB, map.FDB, map.GDB);
				if(region.DEB != null) {
					List<object> combined = new List<object>(region.DEB);
					if(region.FEB != null) {
						ExtensionsClass.UB(region.FEB as Arction.RenderingEngine.DrawData);
					}
					region.FEB = m_rd.CombineDrawData(combined, false, false);
					// The temporary list is cleared once CombineDrawData has used it.
					combined.Clear();
				}
				if(region.HEB != null) {
					for(int count = region.HEB.Length, i = 0;i < count;i++) {
						region.HEB[i].Offset(map.FDB, map.GDB);
					}
				}
				region.DrawMaxX = region.DrawMaxX + map.FDB;
				region.DrawMaxY = region.DrawMaxY + map.GDB;
				region.DrawMinX = region.DrawMinX + map.FDB;
				region.DrawMinY = region.DrawMinY + map.GDB;
				regions.Add(region);
			}
		}

		/// <summary>
		/// Pans each element through the single-item overload; a null array does nothing.
		/// </summary>
		private void RGD(object[] drawDataArray, float fX, float fY) {
			if(drawDataArray == null) {
				return;
			}
			for(int count = drawDataArray.Length, i = 0;i < count;i++) {
				RGD(drawDataArray[i], fX, fY);
			}
		}

		/// <summary>
		/// Null draw data, or no renderer, means nothing is panned; otherwise the item is shifted
		/// by (fX, fY).
		/// </summary>
		private void RGD(object drawData, float fX, float fY) {
			if(drawData == null || m_rd == null) {
				return;
			}
			m_rd.PanDrawData(drawData, fX, fY);
		}

		/// <summary>
		/// For lake, land and Other layers, visibility comes from the map options' ShowLine flag.
		/// For rivers and roads it comes from the layer's draw style being anything but Off. The
		/// style comes from the options when the draw style is Options. It is replaced by the
		/// region's own border style when the style is Individual; otherwise lineStyle is left as
		/// passed in.
		/// </summary>
		private static void SGD(Arction.Wpf.SemibindableCharting.Maps.Map map0, Arction.Wpf.SemibindableCharting.Maps.Region region, Arction.Wpf.SemibindableCharting.Maps.MapLayer layer, ref bool showLine, ref LineStyle lineStyle) {
			if(layer != null) {
				switch(layer.m_layerType) {
									case MapLayer.LayerType.Lake:
					showLine = map0.m_lakeOptions.m_bShowLine;
					if((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_lakeOptions.m_lineStyle;
					}
					break;
					case MapLayer.LayerType.Land:
					showLine = map0.m_landOptions.m_bShowLine;
					if((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_landOptions.m_lineStyle;
					}
					break;
					case MapLayer.LayerType.River:
					// River and road visibility depends only on the layer's draw style, not on an
					// options flag.
					showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
					if((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_riverOptions.m_lineStyle;
					}
					break;
					case MapLayer.LayerType.Road:
					showLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
					if((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_roadOptions.m_lineStyle;
					}
					break;
					case MapLayer.LayerType.Other:
					showLine = map0.m_otherOptions.m_bShowLine;
					if(layer is LineLayer && (layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_otherOptions.m_lineStyle;
					}
					else if(layer is RegionLayer && (layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options) {
						lineStyle = map0.m_otherOptions.m_lineStyle;
					}
					break;
				}
			}
			// The Individual override runs after the switch, so it wins over any options style
			// chosen above.
			LineLayer lineLayer = layer as LineLayer;
			RegionLayer regionLayer = layer as RegionLayer;
			if(lineLayer != null && lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual) {
				lineStyle = region.m_lineStyleBorder;
			}
			else if(regionLayer != null && regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual) {
				lineStyle = region.m_lineStyleBorder;
			}
		}

		/// <summary>
		/// Checks whether the polyline enters the given rectangle.
		/// </summary>
		private static bool TGD(PointFloat[] points, PointFloat firstPoint, float xMin, float yMax, float xMax, float yMin) {
			// firstPoint is the start of the current segment and is moved forward as the loop
			// goes, starting at index 1. Callers pass points[0] and test that point themselves,
			// since the loop never tests it for being inside.
			bool result = false;
			// Upper left
			Arction.RenderingDefinitions.PointFloat ul = new PointFloat(xMin, yMax);
			// Upper right
			Arction.RenderingDefinitions.PointFloat ur = new PointFloat(xMax, yMax);
			// Lower left
			Arction.RenderingDefinitions.PointFloat ll = new PointFloat(xMin, yMin);
			// Lower right
			Arction.RenderingDefinitions.PointFloat lr = new PointFloat(xMax, yMin);
			Arction.RenderingDefinitions.PointFloat intersection = new Arction.RenderingDefinitions.PointFloat();
			for(int i = 1; i < points.Length && !result; i++) {
				Arction.RenderingDefinitions.PointFloat point = points[i];
				// Point within rectangle -> true
				if((xMin <= point.X && point.X <= xMax && yMin <= point.Y && point.Y <= yMax)) {
					return true;
				}
				// Skip segment if both points are on the same outer side of the rectangle
				if((firstPoint.X <= xMin && point.X <= xMin) || (xMax <= firstPoint.X && xMax <= point.X) || (firstPoint.Y <= yMin && point.Y <= yMin) || (yMax <= firstPoint.Y && yMax <= point.Y)) {
					firstPoint = point;
					continue;
				}
				// Check top side of rectangle
				result = MathRoutines.CalcTwoLinesIntersection(firstPoint, point, ul, ur, out intersection);
				if(result) {
					break;
				}
				// Check right side of rectangle
				result = MathRoutines.CalcTwoLinesIntersection(firstPoint, point, ur, lr, out intersection);
				if(result) {
					break;
				}
				// Check bottom side of rectangle
				result = MathRoutines.CalcTwoLinesIntersection(firstPoint, point, ll, lr, out intersection);
				if(result) {
					break;
				}
				// Check left side of rectangle
				result = MathRoutines.CalcTwoLinesIntersection(firstPoint, point, ul, ll, out intersection);
				if(result) {
					break;
				}
				firstPoint = point;
			}
			return result;
		}

		#endregion

		#region WPF specific
		/// <summary>
		/// Builds a new LineStyle with no parent node and copies six style fields from source into
		/// it.
		/// </summary>
		private LineStyle UGD(LineStyle source) {
			LineStyle copy = new LineStyle((IChartNode)null);
			copy.m_color = source.m_color;
			copy.m_enumAntiAliasing = source.m_enumAntiAliasing;
			copy.KBB = source.KBB;
			copy.m_enumPattern = source.m_enumPattern;
			copy.m_fWidth = source.m_fWidth;
			copy.m_iPatternScale = source.m_iPatternScale;
			return copy;
		}
		#endregion

		#region Methods to draw the "case"

		/// <summary>
		/// Draws the Map-object onto "MapLayer"-layer.
		/// </summary>
		private void VGD() {
			// Each missing prerequisite sets VY and returns. A disabled map returns without
			// setting VY.
			if(m_viewXY == null) {
				VY = true;
				return;
			}
			if(m_rd == null || !m_rd.IsValidDevice()) {
				VY = true;
				return;
			}
			if(m_viewXY.m_listXAxes == null) {
				VY = true;
				return;
			}
			if(m_viewXY.m_listYAxes == null) {
				VY = true;
				return;
			}
			Arction.Wpf.SemibindableCharting.Maps.Map map0 = m_viewXY.m_map;
			if(map0 == null) {
				VY = true;
				return;
			}
			if(map0.m_mapType == Arction.Wpf.SemibindableCharting.Maps.Map.MapType.Disabled) {
				return;
			}
			// OGD is given one chance to create the layers; if NCB is still null afterwards,
			// drawing stops.
			if(map0.NCB == null) {
				VY = true;
				OGD();
			}
			if(map0.NCB == null) {
				VY = true;
				return;
			}
			if(map0.CF == null) {
				VY = true;
				return;
			}
			if(map0.DF == null) {
				VY = true;
				return;
			}
			// Culling is turned off when the Y axis DF is reversed, since triangle winding flips
			// then.
			if(map0.DF.m_bReversed) {
				m_rd.SetRenderState<Cull>((RenderState)WO, Cull.None);
			} else {
				m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
			}
			// With CombinedLayers, every layer goes through the cached texture in YGD, clipped to
			// ADC. Otherwise the layers are drawn directly, clipped to BDC.
			if(map0.m_drawOptimization == Arction.Wpf.SemibindableCharting.Maps.Map.RenderingOptimization.CombinedLayers) {
				m_rd.SetClipRect(m_viewXY.ADC);
				YGD(map0, 0, map0.NCB.Length - 1);
			} else {
				m_rd.SetClipRect(m_viewXY.BDC);
				XGD(map0);
			}
			// Counterclockwise culling is restored for whatever is drawn next.
			m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
		}

		/// <summary>
		/// Draws layers below index m_iRenderIntensitySeriesBeforeLayerIndex first, then each X
		/// axis's content through JID, then the remaining layers and the highlight. The
		/// prerequisite checks match VGD.
		/// </summary>
		private void WGD(bool flag) {
			if(m_viewXY == null) {
				VY = true;
				return;
			}
			if(m_rd == null || !m_rd.IsValidDevice()) {
				VY = true;
				return;
			}
			if(m_viewXY.m_listXAxes == null) {
				VY = true;
				return;
			}
			if(m_viewXY.m_listYAxes == null) {
				VY = true;
				return;
			}
			Arction.Wpf.SemibindableCharting.Maps.Map map0 = m_viewXY.m_map;
			if(map0 == null) {
				VY = true;
				return;
			}
			if(map0.m_mapType == Arction.Wpf.SemibindableCharting.Maps.Map.MapType.Disabled) {
				return;
			}
			if(map0.NCB == null) {
				VY = true;
				OGD();
			}
			if(map0.NCB == null) {
				VY = true;
				return;
			}
			if(map0.CF == null) {
				VY = true;
				return;
			}
			if(map0.DF == null) {
				VY = true;
				return;
			}
			// For example, a split index of 3 with 5 layers draws layers 0–2 before the series and
			// 3–4 after.
			int splitLayerIndex = map0.m_iRenderIntensitySeriesBeforeLayerIndex;
			bool drawMap = map0.m_mapType != Arction.Wpf.SemibindableCharting.Maps.Map.MapType.Disabled && map0.NCB != null;
			if(drawMap) {
				m_rd.SetClipRect(m_viewXY.BDC);
				// Culling is off when exactly one of the two map axes is reversed.
				if(map0.DF.m_bReversed ^ map0.CF.m_bReversed) {
					m_rd.SetRenderState<Cull>((RenderState)WO, Cull.None);
				} else {
					m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
				}
				YGD(map0, 0, splitLayerIndex - 1);
				m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
			}
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> axesX = m_viewXY.m_listXAxes;
			if(axesX == null) {
				axesX = global::A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			}
			foreach(Arction.Wpf.SemibindableCharting.Axes.AxisX axis in axesX) {
				bool isSweeping = false;
				// In sweeping mode, part 2 applies once the scroll position has entered the gap.
				// For example, with min 0, max 100 and a 10% gap, gapWidth is 10, so a scroll
				// position of 95 (>90) selects part 2.
				isSweeping = axis.m_enumScrollMode == XAxisScrollMode.Sweeping;
				if(isSweeping) {
					int part = 1;
					double diffMaxMinusMin = axis.m_dMaximum - axis.m_dMinimum;
					double gapWidth = axis.m_dSweepingGapPercents * diffMaxMinusMin / 100;
					if(axis.m_dScrollPos > axis.m_dMaximum - gapWidth) {
						part = 2;
					}
					if(part == 1) {
						axis.UK = m_viewXY.BDC;
						m_rd.SetClipRect(axis.UK);
						JID(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, part, flag);
						m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
					} else {
						// From the example above, sweepStart = 95 − 100 + 10 = 5. The UK clip runs
						// from the pixel for 5 to the right margin, and JID draws the current
						// sweep there with index 0.
						double sweepStart = axis.m_dScrollPos - diffMaxMinusMin + gapWidth;
						axis.UK.X = MathRoutines.RoundToInt(axis.DRC(sweepStart, false));
						axis.UK.Y = m_viewXY.BDC.Y;
						axis.UK.Height = m_viewXY.BDC.Height;
						axis.UK.Width = KS - m_viewXY.m_iMarginRight - axis.UK.X;
						if(axis.UK.Width > 0) {
							m_rd.SetClipRect(axis.UK);
							JID(axis, axis.m_dMinimum, axis.m_dMaximum, 0, sweepStart, part, flag);
							// After drawing, UK is widened to the full height JS and out to the
							// right edge KS.
							axis.UK.Y = 0;
							axis.UK.Height = JS;
							axis.UK.Width = KS - axis.UK.X;
							m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
						}
						// VK covers the left part of the graph, up to the pixel of scrollPos minus
						// the range. It is drawn with the range shifted up by one full width and
						// index 1.
						System.Drawing.Rectangle graphArea = m_viewXY.BDC;
						axis.VK.X = graphArea.X;
						axis.VK.Y = graphArea.Y;
						axis.VK.Height = graphArea.Height;
						int sweepPosition = MathRoutines.RoundToInt(axis.DRC(axis.m_dScrollPos - diffMaxMinusMin, false));
						// The gap in pixels is the plot width times the gap percent. For example,
						// with KS 800, margins of 50 each and a 10% gap, this gives 70.
						int gapPixels = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100);
						// If the gap would pass the right margin, VK's left edge moves right by
						// the overflow. For example, a sweep position of 720 with a 70 px gap
						// overflows 750 by 40.
						if(sweepPosition + gapPixels > KS - m_viewXY.m_iMarginRight) {
							axis.VK.X = axis.VK.X + sweepPosition + gapPixels - (KS - m_viewXY.m_iMarginRight);
						}
						axis.VK.Width = sweepPosition - axis.VK.X;
						if(axis.VK.Width > 0) {
							m_rd.SetClipRect(axis.VK);
							JID(axis, axis.m_dMinimum + diffMaxMinusMin, axis.m_dMaximum + diffMaxMinusMin, 1, axis.m_dMinimum + diffMaxMinusMin, part, flag);
							axis.VK.Height = JS;
							m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
						}
					}
				} else {
					axis.UK = m_viewXY.BDC;
					m_rd.SetClipRect(axis.UK);
					JID(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1, flag);
					m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
				}
			}
			// The layers from the split index onward are drawn directly over the series, followed
			// by the highlight.
			if(drawMap) {
				m_rd.SetClipRect(m_viewXY.BDC);
				if(map0.DF.m_bReversed ^ map0.CF.m_bReversed) {
					m_rd.SetRenderState<Cull>((RenderState)WO, Cull.None);
				} else {
					m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
				}
				AHD(map0, splitLayerIndex, map0.NCB.Length - 1);
				ZGD(map0);
			}
		}

		/// <summary>
		/// This function draws maps to screen without any optimization.
		/// </summary>
		private void XGD(Arction.Wpf.SemibindableCharting.Maps.Map map) {
			// Draws without a texture cache: BHD first, then all layers through AHD, then the
			// mouse-over highlight.
			if(m_viewXY == null || m_rd == null || !m_rd.IsValidDevice() || map == null) {
				return;
			}
			BHD(map);
			AHD(map, 0, map.NCB.Length - 1);
			ZGD(map);
		}

		/// <summary>
		/// This function draws maps to screen with optimization. First, draws them to texture and then this texture to screen.
		/// </summary>
		private void YGD(Arction.Wpf.SemibindableCharting.Maps.Map map, int firstLayer, int lastLayer) {
			if(map == null) {
				return;
			}
			// A zero-sized chart produces no render target and draws nothing.
			if(KS == 0 || JS == 0) {
				return;
			}
			System.Drawing.Rectangle clip = new System.Drawing.Rectangle(m_viewXY.BDC.Location, m_viewXY.BDC.Size);
			// While LCB holds a render target index (≥ 0), the stored texture is drawn instead of
			// redrawing the layers. If that draw fails, LCB is passed to ExtensionsClass.CC and
			// nothing more is drawn on this call.
			if(0 <= map.LCB) {
				if(m_rd.DrawMapTexture(map.LCB, 0, 0, KS, JS, ref clip)) {
					ZGD(map);
				} else {
					ExtensionsClass.CC(this, ref map.LCB);
				}
				return;
			}
			// The texture matches the chart size, and that size is recorded in US and TS.
			map.LCB = m_rd.CreateNewRenderTarget(KS, JS);
			US = KS;
			TS = JS;
			// The current target is saved so it can be restored once the layers are drawn into the
			// texture.
			int previousTarget = m_rd.GetRenderTarget();
			m_rd.SetRenderTarget(0, ref map.LCB, false);
			m_rd.Clear(System.Drawing.Color.Transparent, 0, 0);
			System.Drawing.Rectangle savedArea = new System.Drawing.Rectangle(m_viewXY.ADC.Location, m_viewXY.ADC.Size);
			// ADC is shifted one pixel up and left only while FHD runs. It is restored right
			// after, so the clip below uses the unshifted area.
			m_viewXY.ADC = new System.Drawing.Rectangle(m_viewXY.ADC.X - 1, m_viewXY.ADC.Y - 1, m_viewXY.ADC.Width, m_viewXY.ADC.Height);
			FHD();
			m_viewXY.ADC = savedArea;
			BHD(map);
			m_rd.SetClipRect(m_viewXY.ADC);

			AHD(map, firstLayer, lastLayer);
			// EHD is drawn into the texture only for combined layers with no series split (index
			// −1).
			if(map.m_drawOptimization == Arction.Wpf.SemibindableCharting.Maps.Map.RenderingOptimization.CombinedLayers && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1) {
				EHD(map);
			}

			m_rd.EnableAntiAlias(false);
			// Anti-aliasing is switched off and the screen target restored before the new texture
			// is drawn with the same clip as the cached path.
			m_rd.SetRenderTarget(0, ref previousTarget, true);
			previousTarget = -1;
			if(m_rd.DrawMapTexture(map.LCB, 0, 0, KS, JS, ref clip)) {
				ZGD(map);
				return;
			}
			ExtensionsClass.CC(this, ref map.LCB);
		}

		/// <summary>
		/// Draws possible mouse over highlighting.
		/// </summary>
		private void ZGD(Arction.Wpf.SemibindableCharting.Maps.Map map) {
			// XCB holds the hovered item; nothing is drawn when it is null.
			if(map.XCB != null) {
				m_rd.SetClipRect(m_viewXY.BDC);
				if(map.XCB is Arction.Wpf.SemibindableCharting.Maps.Region) {

					// Blink uses WR as the highlight colour and advances the IS counter; Simple
					// uses the map's highlight colour. CHD then draws the hovered region.
					if(map.m_mouseOverHighLight == MouseOverHighlight.Blink) {
						ES.m_color = WR;
						IS++;
					}
					else if(map.m_mouseOverHighLight == MouseOverHighlight.Simple) {
						ES.m_color = map.m_colorSimpleHighlight;
					}
					CHD(map, map.YCB, false, map.ADB, true, map.XCB as Arction.Wpf.SemibindableCharting.Maps.Region);
				} else if(map.XCB is Arction.Wpf.SemibindableCharting.Maps.Line) {

					// For a hovered line, Simple mode leaves ES's colour as it is, so the line is
					// drawn in whatever colour ES already holds.
					if(map.m_mouseOverHighLight == MouseOverHighlight.Blink) {
						IS++;
					}
					Arction.Wpf.SemibindableCharting.Maps.Line line = map.XCB as Arction.Wpf.SemibindableCharting.Maps.Line;

					int highlightColor = ES.m_color.ToArgb();
					for(int count = line.YBB.Length, i = 0; i < count; i++) {
						// ChangeVerticeColors2D returns the previous colour, which is written back
						// after drawing so the cached line data keeps its normal colour.
						int oldColor = m_rd.ChangeVerticeColors2D(line.YBB[i], highlightColor);
						m_rd.DrawWithDrawData(line.YBB[i]);
						m_rd.ChangeVerticeColors2D(line.YBB[i], oldColor);
					}
				}
			}
		}
		#endregion
	}
}
