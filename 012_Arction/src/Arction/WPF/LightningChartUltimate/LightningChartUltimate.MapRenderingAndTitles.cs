/*
 * Draws map content and the chart title for the XY view: map background images, map layers in
 * priority order, city markers with their labels, auto-placed series titles and the title box.
 * RenderAxesDelayedScrolling is the driver. It checks that the view, HY, the axis lists and the
 * map exist, draws the layers that belong below the intensity series, and reruns ULC with SZ and
 * RZ swapped for WZ and VZ. It then draws every X axis according to its scroll mode and finally
 * draws the remaining layers. RenderMapLayers sends region items to RenderMapRegion and draws line
 * items itself, reading both from per-layer arrays on the view (LFB, MFB). Most drawing steps
 * first pass a rectangle to HY.NB and afterwards pass GDIRectFEmpty, and BW is set to true before
 * each ULC call.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Arction.WPF.LightningChartUltimate
{
	#region LightningChartUltimate

	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region Methods

		#region RenderMaps in 3D mode

		/// <summary>
		/// Each non-null, visible background has its longitude range converted through map.AJ and
		/// its latitude range through map.ZI into pixel coordinates. Its image is then drawn
		/// stretched over that rectangle with a white tint; null or hidden entries are skipped.
		/// </summary>
		private void RenderMapBackgrounds( Arction.WPF.LightningChartUltimate.Maps.Map map )
		{
			Axes.AxisX axisX = map.AJ;
			int count = map.m_listBackground.Count;
			for( int index = 0; index < count; index++ )
			{
				Maps.MapBackground background = map.m_listBackground[index];
				if( background != null )
				{
					if( background.m_bVisible )
					{
						// Refreshed from the latitude axis on every draw rather than set once, so
						// the background follows the axis's current reversed state.
						background.YGB = map.ZI.m_bReversed;
						float left = axisX.ValueToCoord( background.m_dLongitudeMin );
						float right = axisX.ValueToCoord( background.m_dLongitudeMax );
						float bottom = map.ZI.ValueToCoord( background.m_dLatitudeMin );
						float top = map.ZI.ValueToCoord( background.m_dLatitudeMax );

						float swap;

						// Orders the pair so that bottom is the larger coordinate, which keeps the
						// height below non-negative. For example, bottom 100 and top 300 become
						// 300 and 100, giving height 200 and centre Y 200.
						if( bottom < top )
						{
							swap = bottom;
							bottom = top;
							top = swap;
						}

						PointFloat origin = new PointFloat( 0.5f, 0.5f );
						PointFloat center = new PointFloat( ( left + right ) / 2, ( bottom + top ) / 2 );
						SizeFloat size = new SizeFloat( right - left, bottom - top );
						BitmapFill bitmapFill = new BitmapFill( null );
						bitmapFill.m_image = background.m_image;
						bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
						bitmapFill.m_imageTintColor = Color.White;

						HY.NB( m_viewXY.DFB );
						HY.AC( origin, center, size, bitmapFill, 0.0, 0 );
					}
				}
			}
		}

		/// <summary>
		/// Draws the layers whose positions in a priority order fall between firstIndex and
		/// lastIndex inclusive. layerOrder is filled from its last slot backwards, lowest priority
		/// first, so position 0 holds the highest priority. For example, priorities 5, 1, 3 for
		/// layers 0, 1, 2 give layerOrder [0, 2, 1]. Among equal priorities the scan writes lower
		/// indices first, so the later layer gets the lower position.
		/// </summary>
		private void RenderMapLayers( Arction.WPF.LightningChartUltimate.Maps.Map map, int firstIndex, int lastIndex )
		{
			// An empty range draws nothing; a split index of 0 in the caller arrives here as
			// 0..-1.
			if( lastIndex < firstIndex )
			{
				return;
			}
			if( m_viewXY == null )
			{
				return;
			}
			else if( m_viewXY.LFB == null )
			{
				return;
			}
			HY.NB( m_viewXY.DFB );
			int layerCount = map.BI.Length;
			// Holds the priorities still waiting to be placed. Each pass finds their minimum,
			// places every layer with that priority, and refills the list only with larger
			// priorities, so the loop ends once every distinct value has been consumed.
			List<int> priorities = new List<int>( layerCount );
			int layerIndex;
			for( layerIndex = 0; layerIndex < layerCount; layerIndex++ )
			{
				if( map.BI[layerIndex] != null )
				{
					priorities.Add( map.BI[layerIndex].m_iPriority );
				}
			}
			int orderIndex = layerCount - 1;
			int[] layerOrder = new int[layerCount];

			if( 0 < priorities.Count )
			{
				int minPriority;
				int scan;
				while( 0 < priorities.Count )
				{
					minPriority = int.MaxValue;
					for( scan = 0; scan < priorities.Count; scan++ )
					{
						if( priorities[scan] < minPriority )
						{
							minPriority = priorities[scan];
						}
					}
					priorities.Clear();
					for( scan = 0; scan < map.BI.Length; scan++ )
					{
						if( map.BI[scan] != null )
						{
							int priority = map.BI[scan].m_iPriority;
							if( priority == minPriority )
							{
								layerOrder[orderIndex--] = scan;
							}
							else if( minPriority < priority )
							{
								priorities.Add( priority );
							}
						}
					}
				}
			}

			for( int position = firstIndex; position <= lastIndex; position++ )
			{
				int mapLayerIndex = layerOrder[position];
				if( map.BI[mapLayerIndex] != null )
				{
					if( map.BI[mapLayerIndex].m_bVisible )
					{
						Maps.MapLayer layer = map.BI[mapLayerIndex];

						bool fillVisible = false;
						bool showLine = false;
						LineStyle lineStyle = null;

						// Fill and line settings come from the map-wide options for the layer
						// type. River and Road layers never fill and show a line unless their own
						// draw style is Off.
						switch( layer.m_layerType )
						{
							case Maps.MapLayer.LayerType.Lake:
								fillVisible = map.m_lakeOptions.m_bFillVisible;
								showLine = map.m_lakeOptions.m_bShowLine;
								lineStyle = map.m_lakeOptions.m_lineStyle;
								break;
							case Maps.MapLayer.LayerType.Land:
								fillVisible = map.m_landOptions.m_bFillVisible;
								showLine = map.m_landOptions.m_bShowLine;
								lineStyle = map.m_landOptions.m_lineStyle;
								break;
							case Maps.MapLayer.LayerType.River:
								showLine = ( ( layer as Maps.LineLayer ).m_lineDrawStyle == Maps.Map.DrawStyle.Off ) ?
									false : true;
								lineStyle = map.m_riverOptions.m_lineStyle;
								break;
							case Maps.MapLayer.LayerType.Road:
								showLine = ( ( layer as Maps.LineLayer ).m_lineDrawStyle == Maps.Map.DrawStyle.Off ) ?
									false : true;
								lineStyle = map.m_roadOptions.m_lineStyle;
								break;
							case Maps.MapLayer.LayerType.Other:
								fillVisible = map.m_otherOptions.m_bFillVisible;
								showLine = map.m_otherOptions.m_bShowLine;
								lineStyle = map.m_otherOptions.m_lineStyle;
								break;
						}

						// With the Individual draw style, the shared option style is dropped and
						// lines are forced on, so each item's own style is used later, as in the
						// line branch below.
						if( layer is Maps.RegionLayer )
						{
							Maps.RegionLayer regionLayer = layer as Maps.RegionLayer;
							if( regionLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual )
							{
								lineStyle = null;
								showLine = true;
							}
						}
						else if( layer is Maps.LineLayer )
						{
							Maps.LineLayer lineLayer = layer as Maps.LineLayer;
							if( lineLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual )
							{
								lineStyle = null;
								showLine = true;
							}
						}

						// The item array is indexed by the same layer index as map.BI. The type of
						// the first item decides the path: regions are drawn one by one through
						// RenderMapRegion, and otherwise the matching line array in MFB is drawn
						// here.
						Maps.MapItem[] items = m_viewXY.LFB[mapLayerIndex];

						if( items != null && 0 < items.Length && ( items[0] is Maps.Region ) )
						{
							int itemCount, itemIndex;
							for( itemCount = items.Length, itemIndex = 0; itemIndex < itemCount; itemIndex++ )
							{
								RenderMapRegion( map, layer, fillVisible, showLine, false, items[itemIndex] as Maps.Region );
							}
						}
						else
						{
							if( showLine &&
								( m_viewXY.MFB != null ) &&
								( m_viewXY.MFB[mapLayerIndex] != null ) )
							{
								Maps.Line[] lines = m_viewXY.MFB[mapLayerIndex];
								Maps.LineLayer linesLayer = ( layer as Maps.LineLayer );
								if( lines != null )
								{
									int lineCount = lines.Length;
									for( int lineIndex = 0; lineIndex < lineCount; lineIndex++ )
									{
										Maps.Line line = lines[lineIndex];
										if( linesLayer.m_lineDrawStyle == Maps.Map.DrawStyle.Individual )
										{
											lineStyle = line.m_lineStyle;
										}

										float widthCoeff = linesLayer.m_fLineWidthCoeff;

										// Auto width uses 18 divided by the larger of the
										// longitude span and the latitude span, clamped to
										// 0.5..10. Spans of 360 and 180 give 0.05, raised to 0.5;
										// spans of 4 and 2 give 4.5; a span of 1 gives 18, lowered
										// to 10.
										if( linesLayer.m_bAutoAdjustLineWidth )
										{
											double latitudeMax = map.ZI.m_dMaximum;
											double latitudeMin = map.ZI.m_dMinimum;
											double range = map.AJ.m_dMaximum - map.AJ.m_dMinimum;
											if( range < (
												latitudeMax - latitudeMin ) )
											{
												range = latitudeMax - latitudeMin;
											}
											widthCoeff = 18 / (float)range;
											if( widthCoeff < 0.5f )
											{
												widthCoeff = 0.5f;
											}
											else if( 10 < widthCoeff )
											{
												widthCoeff = 10;
											}
										}

										// The style object's width is overwritten only for this
										// line and restored afterwards, so the option style keeps
										// its configured width. The drawn width is the line's own
										// width times the coefficient, with 0 falling back to the
										// coefficient and a cap of 10. With coefficient 4.5,
										// widths 2, 3 and 0 become 9, 10 and 4.5.
										float originalWidth = lineStyle.m_fWidth;
										float width = line.m_lineStyle.m_fWidth * widthCoeff;
										if( width == 0 )
										{
											width = widthCoeff;
										}
										if( 10 < width )
										{
											width = 10;
										}
										lineStyle.m_fWidth = width;

										float segmentTop = 0;
										float segmentHeight = 0;
										map.ZI.GetGraphSegmentTopAndHeight( out segmentTop, out segmentHeight );

										// Each part of the line is converted to screen points by
										// ZFC using the graph segment and the X axis range, and is
										// drawn as a separate polyline.
										int partCount = line.RKB.Length;
										for( int partIndex = 0; partIndex < partCount; partIndex++ )
										{
											PointFloat[] points = m_viewXY.ZFC( line.RKB[partIndex],
												segmentTop, segmentHeight, map.AJ.m_dMinimum,
												map.AJ.m_dMaximum, map.AJ, map.ZI );
											HY.V( HY.IB( points, false, lineStyle, true ) );
										}

										lineStyle.m_fWidth = originalWidth;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing for a region without polygons. When filling, region polygons are pushed
		/// with HY.AB, while polygons flagged in ILB and four strips around the margin rectangle
		/// are collected as masks. The filled bounding rectangle is then drawn after HY.CB and
		/// HY.DB on each mask. Outlines are drawn afterwards when YLC sets drawLines.
		/// </summary>
		private void RenderMapRegion( Arction.WPF.LightningChartUltimate.Maps.Map map, Arction.WPF.LightningChartUltimate.Maps.MapLayer layer, bool fillVisible, bool showLine, bool flag, Arction.WPF.LightningChartUltimate.Maps.Region region )
		{
			if( ( region.KLB == null ) ||
				( region.KLB.Count == 0 ) )
			{
				return;
			}
			HY.NB( m_viewXY.DFB );
			float segmentTop = 0;
			float segmentHeight = 0;
			map.ZI.GetGraphSegmentTopAndHeight( out segmentTop, out segmentHeight );

			if( fillVisible )
			{   // Fill
				// Layer options give the fill only when the region layer's region draw style is
				// Options; in every other case the region's own fill is used.
				Fill fill = null;
				switch( layer.m_layerType )
				{
					case Arction.WPF.LightningChartUltimate.Maps.MapLayer.LayerType.Lake:
						if( ( layer as Arction.WPF.LightningChartUltimate.Maps.RegionLayer ).m_drawStyleRegion
							== Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options )
						{
							fill = map.m_lakeOptions.m_fill;
						}
						break;
					case Arction.WPF.LightningChartUltimate.Maps.MapLayer.LayerType.Land:
						if( ( layer as Arction.WPF.LightningChartUltimate.Maps.RegionLayer ).m_drawStyleRegion
							== Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options )
						{
							fill = map.m_landOptions.m_fill;
						}
						break;
					case Arction.WPF.LightningChartUltimate.Maps.MapLayer.LayerType.Other:
						if( ( layer as Arction.WPF.LightningChartUltimate.Maps.RegionLayer ).m_drawStyleRegion
							== Arction.WPF.LightningChartUltimate.Maps.Map.DrawStyle.Options )
						{
							fill = map.m_otherOptions.m_fill;
						}
						break;
				}
				if( fill == null )
				{
					fill = region.m_fillArea;
				}
				HY.BB();

				// With FAB set, the strips span its paper size, with width and height exchanged
				// for landscape. Otherwise they start at the left and top margins and use SZ and
				// RZ.
				float left = -KAB.Left;
				float top = -KAB.Top;
				float width = SZ;
				float height = RZ;
				if( FAB != null )
				{
					width = FAB.PaperSize.Width;
					height = FAB.PaperSize.Height;
					if( FAB.Landscape )
					{
						float swap = width;
						width = height;
						height = swap;
					}
				}
				else
				{
					left = (float)m_viewXY.m_iMarginLeft;
					top = (float)m_viewXY.m_iMarginTop;
				}

				// The four strips cover the area outside the margin rectangle and overlap its
				// edges by one pixel. The top strip ends at marginTop + 1, the bottom starts at RZ
				// - marginBottom - 1, the left ends at marginLeft + 1, and the right starts at SZ
				// - marginRight - 1.
				RectangleF topMask = new RectangleF( left, top, width,
					-top + m_viewXY.m_iMarginTop + 1.0f );
				RectangleF bottomMask = new RectangleF( left,
					RZ - m_viewXY.m_iMarginBottom - 1, width,
					height + top - m_viewXY.m_iMarginBottom + 1.0f );
				RectangleF leftMask = new RectangleF( left, top,
					-left + m_viewXY.m_iMarginLeft + 1.0f, height );
				RectangleF rightMask = new RectangleF( SZ - m_viewXY.m_iMarginRight - 1, top,
					width + left - m_viewXY.m_iMarginRight + 1.0f, height );

				List<A.XG> maskPolygons = new List<A.XG>();
				maskPolygons.Add( HY.KB( topMask, 0, Color.White, Color.White, 0.0 ) );
				maskPolygons.Add( HY.KB( bottomMask, 0, Color.White, Color.White, 0.0 ) );
				maskPolygons.Add( HY.KB( leftMask, 0, Color.White, Color.White, 0.0 ) );
				maskPolygons.Add( HY.KB( rightMask, 0, Color.White, Color.White, 0.0 ) );

				Fill whiteFill = new Fill( null );
				whiteFill.m_color = Color.White;
				whiteFill.m_enumStyle = RectFillStyle.ColorOnly;
				int polygonCount = region.KLB.Count;
				A.XG polygon = null;
				List<A.XG> polygons = new List<A.XG>( polygonCount );
				int polygonIndex;
				for( polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++ )
				{
					polygon = TRC( region.KLB[polygonIndex], whiteFill );
					if( GY.A == global::A.CG.H )
					{
						polygons.Add( polygon );
					}

					if( !region.ILB[polygonIndex] )
					{ // Stack polygon onto non-overlapping stack
						HY.AB( polygon );
					}
					else
					{ // Phantom holes to be substracted out later
						maskPolygons.Add( polygon );
					}
				}

				// When GY.A equals A.CG.H, the mask steps are bypassed. Every converted polygon is
				// drawn directly with one solid brush in the region's own fill colour, whatever
				// fill was chosen above.
				if( GY.A == global::A.CG.H )
				{
					System.Drawing.Brush brush = polygon.G = new SolidBrush( region.m_fillArea.m_color );
					foreach( A.XG item in polygons )
					{
						item.G = brush;
						HY.V( item );
					}
				}
				else
				{
					HY.CB();
					int maskCount;
					for( maskCount = maskPolygons.Count, polygonIndex = 0; polygonIndex < maskCount; polygonIndex++ )
					{ // Extrude polygons in non-overlapping stack
						HY.DB( maskPolygons[polygonIndex] );
					}

					// The fill is skipped when the region's draw bounds have zero width or height,
					// for example a region that collapses to a single pixel column.
					Rectangle bounds = new Rectangle( region.DrawMinX, region.DrawMinY,
						region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY );
					if( ( 0 < bounds.Width ) &&
						( 0 < bounds.Height ) )
					{
						HSC( bounds, fill, false );
						HY.BB();
					}
				}

				HY.NB( m_viewXY.DFB );
			}

			{ // Draw lines

				bool drawLines = false;
				{
					LineStyle lineStyle = null;
					// YLC decides both whether outlines are drawn and which style they use. Only
					// RegionLayer layers draw them, one polyline per polygon in KLB.
					YLC( map, region, layer, ref drawLines, ref lineStyle );
					{
						if( drawLines )
						{
							Arction.WPF.LightningChartUltimate.Maps.RegionLayer regionLayer = ( layer as Arction.WPF.LightningChartUltimate.Maps.RegionLayer );
							if( regionLayer == null )
							{
								return;
							}
							int lineCount, lineIndex;
							for( lineCount = region.KLB.Count, lineIndex = 0; lineIndex < lineCount; lineIndex++ )
							{
								HY.V( HY.IB( region.KLB[lineIndex], false, lineStyle, true ) );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns without drawing when the map is of Polygon type, or uses a draw optimization,
		/// and its split index is -1. Otherwise cities are drawn only for the X axis that the map
		/// uses (map.AJ).
		/// </summary>
		private void RenderMapCitiesForAxis( Arction.WPF.LightningChartUltimate.Axes.AxisX axisX )
		{
			Arction.WPF.LightningChartUltimate.Maps.Map map = m_viewXY.m_map;

			if( map.m_mapType == Arction.WPF.LightningChartUltimate.Maps.Map.MapType.Polygon ||
				map.m_drawOptimization != Arction.WPF.LightningChartUltimate.Maps.Map.DrawOptimization.Off )
			{
				if( map.m_iRenderIntensitySeriesBeforeLayerIndex == -1 )
				{
					return;
				}
			}

			if( map.AJ != axisX )
			{
				return;
			}

			RenderMapCities( map );
		}

		/// <summary>
		/// Markers are drawn once per population category, using that category's point style; a
		/// null KI skips them. Labels come from the parallel lists CW, DW, EW and FW, which share
		/// each index as text, rectangle, angle and shadow source. Shadow labels are passed to
		/// HY.LB before their labels.
		/// </summary>
		private void RenderMapCities( Arction.WPF.LightningChartUltimate.Maps.Map map )
		{
			HY.NB( m_viewXY.DFB );
			int categoryCount = m_viewXY.m_map.m_cityOptions.m_listPopulationCategories.Count;
			if( m_viewXY.m_map.KI == null )
			{
				categoryCount = 0;
			}
			int category;
			A.XG points;
			for( category = 0; category < categoryCount; category++ )
			{
				points = HY.QB( m_viewXY.m_map.KI[category].ToArray(),
					m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[category].m_pointStyle );
				HY.V( points );
			}

			int labelCount = CW.Count;
			if( !map.m_bOverlapLabels )
			{
				// Placement is recomputed only while BW is true; otherwise the accepted labels and
				// shadows cached in map.TI and map.UI are drawn again.
				if( BW )
				{
					map.TI = new List<A.HH>( labelCount );
					map.UI = new List<A.HH>( labelCount * 8 );

					List<RectangleF> placedRects = new List<RectangleF>( labelCount );
					List<double> placedAngles = new List<double>( labelCount );

					int placedCount = 0;
					for( int labelIndex = 0; labelIndex < labelCount; labelIndex++ )
					{
						A.HH label = CW[labelIndex];
						RectangleF rect = DW[labelIndex];
						double angle = EW[labelIndex];

						bool overlaps = false;
						// Placement is greedy in list order, and each label is kept only if its
						// rotated rectangle does not collide with any label already kept. For
						// example, if B hits A and C hits only B, then A and C are kept, because B
						// was never placed.
						for( int placedIndex = 0; placedIndex < placedCount; placedIndex++ )
						{
							RectangleF placedRect = placedRects[placedIndex];
							double placedAngle = placedAngles[placedIndex];
							if( ChartTools.GB( placedRect, placedAngle, rect, angle ) )
							{
								overlaps = true;
								break;
							}
						}
						if( !overlaps )
						{
							map.TI.Add( label );
							placedRects.Add( rect );
							placedAngles.Add( angle );
							map.UI.AddRange( FW[labelIndex].VRB( label ) );
							placedCount++;
						}
					}
				}

				if( map.UI != null )
				{
					if( 0 < map.UI.Count )
					{
						HY.LB( map.UI );
					}
					HY.LB( map.TI );
				}
			}
			else
			{
				// In overlap mode, every label and all of its shadows are drawn with no collision
				// test.
				List<A.HH> shadowLabels = new List<A.HH>( labelCount * 8 );
				for( int labelIndex = 0; labelIndex < labelCount; labelIndex++ )
				{
					A.HH label = CW[labelIndex];

					shadowLabels.AddRange( FW[labelIndex].VRB( label ) );
				}
				if( 0 < shadowLabels.Count )
				{
					HY.LB( shadowLabels );
				}
				HY.LB( CW );
			}
		}

		#endregion RenderMaps in 3D mode

		private void RenderAxesDelayedScrolling() // Redender all axes for delayed scrolling mode
		{
			if( m_viewXY == null )
			{
				BW = true;
				return;
			}
			else if( HY == null )
			{
				BW = true;
				return;
			}
			else if( HY.B == null )
			{
				BW = true;
				return;
			}
			else if( m_viewXY.m_listXAxes == null )
			{
				BW = true;
				return;
			}
			else if( m_viewXY.m_listYAxes == null )
			{
				BW = true;
				return;
			}

			Arction.WPF.LightningChartUltimate.Maps.Map map = m_viewXY.m_map;

			if( map == null )
			{
				BW = true;
				return;
			}

			if( map.m_mapType == Arction.WPF.LightningChartUltimate.Maps.Map.MapType.Polygon )
			{
				return;
			}

			bool layersUpdated = false;

			// Gives ULC a chance to fill map.BI before it is checked again. layersUpdated stops
			// the call further down from running ULC a second time.
			if( map.BI == null )
			{
				BW = true;
				layersUpdated = true;
				ULC();
			}

			if( map.BI == null )
			{
				BW = true;
				return;
			}
			if( map.AJ == null )
			{
				BW = true;
				return;
			}
			if( map.ZI == null )
			{
				BW = true;
				return;
			}

			if( !layersUpdated )
			{
				BW = true;
				ULC();
			}

			// Layers at order positions below this index are drawn before the axes and the rest
			// after them. For example, with 6 layers and index 2, positions 0–1 go first and 2–5
			// go last.
			int splitLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
			// -1 draws the intensity series after all map layers, so every layer goes below them.
			if( splitLayerIndex < 0 && map.BI != null )
			{
				splitLayerIndex = map.BI.Length;
			}

			bool renderLayers = !( ( map.m_mapType == Arction.WPF.LightningChartUltimate.Maps.Map.MapType.Polygon ) ||
				( map.BI == null ) );

			if( renderLayers )
			{
				HY.NB( m_viewXY.DFB );
				RenderMapLayers( map, 0, splitLayerIndex - 1 );
				HY.NB( m_viewXY.DFB );

				// SZ and RZ are swapped for WZ and VZ, and CFB and BFB are recomputed before ULC
				// runs. Both are then restored and recomputed again, so later drawing uses
				// rectangles based on the original SZ and RZ.
				int width = SZ;
				int height = RZ;
				SZ = WZ;
				RZ = VZ;
				m_viewXY.CFB = m_viewXY.GetMarginsRect();
				m_viewXY.BFB = m_viewXY.GetGraphSegmentInfo();
				BW = true;
				ULC();
				SZ = width;
				RZ = height;
				m_viewXY.CFB = m_viewXY.GetMarginsRect();
				m_viewXY.BFB = m_viewXY.GetGraphSegmentInfo();
			}

			foreach( Axes.AxisX axisX in m_viewXY.m_listXAxes )
			{
				bool sweeping = false;

				sweeping = ( axisX.m_enumScrollMode == XAxisScrollMode.Sweeping );

				if( sweeping )
				{
					// A sweeping axis uses phase 2 once the scroll position passes maximum minus
					// the gap, where the gap is a percentage of the range. With range 0..100 and a
					// 10% gap, scroll position 85 is phase 1 and 95 is phase 2.
					int phase = 1;
					double range = axisX.m_dMaximum - axisX.m_dMinimum;
					double gap = axisX.m_dSweepingGapPercents * range / 100;

					if( axisX.m_dScrollPos > ( axisX.m_dMaximum - gap ) )
					{
						phase = 2;
					}

					if( phase == 1 )
					{
						axisX.CS = m_viewXY.DFB;
						HY.NB( axisX.CS );
						FTC( axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0,
							axisX.m_dMinimum, phase );
						HY.NB( GDIRectFEmpty );
					}
					else
					{
						// In phase 2, the old sweep starts at scroll position minus range plus
						// gap, for example 95 - 100 + 10 = 5. CS runs from that coordinate to one
						// pixel before the right margin and is drawn only when its width is
						// positive. CS is then widened to the full height RZ and to the width SZ.
						double gapStart = axisX.m_dScrollPos - range + gap;
						axisX.CS.X = MathRoutines.RoundToInt( axisX.ValueToCoord( gapStart ) );
						axisX.CS.Y = m_viewXY.DFB.Y;
						axisX.CS.Height = m_viewXY.DFB.Height;
						axisX.CS.Width = SZ - m_viewXY.m_iMarginRight - axisX.CS.X - 1;

						if( 0 < axisX.CS.Width )
						{
							HY.NB( axisX.CS );
							FTC( axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, gapStart, phase );
							axisX.CS.Y = 0;
							axisX.CS.Height = RZ;
							axisX.CS.Width = SZ - axisX.CS.X;
							HY.NB( GDIRectFEmpty );
						}

						// DS starts at the graph's left edge and ends at the coordinate of scroll
						// position minus range. If that end plus the gap width in pixels would
						// pass the right margin, DS.X moves right by the excess. DS is drawn over
						// the range shifted up by one full range.
						Rectangle graphRect = m_viewXY.DFB;
						axisX.DS.X = graphRect.X;
						axisX.DS.Y = graphRect.Y;
						axisX.DS.Height = graphRect.Height;

						int scrollCoord = MathRoutines.RoundToInt( axisX.ValueToCoord( axisX.m_dScrollPos - range ) );
						int gapWidth = MathRoutines.RoundToInt( ( SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight ) *
							axisX.m_dSweepingGapPercents / 100 );
						if( scrollCoord + gapWidth > SZ - m_viewXY.m_iMarginRight )
						{
							axisX.DS.X += scrollCoord + gapWidth - ( SZ - m_viewXY.m_iMarginRight );
						}
						axisX.DS.Width = scrollCoord - axisX.DS.X;

						if( 0 < axisX.DS.Width )
						{
							HY.NB( axisX.DS );
							FTC( axisX, axisX.m_dMinimum + range, axisX.m_dMaximum + range, 1,
								axisX.m_dMinimum + range, phase );
							axisX.DS.Height = RZ;
							HY.NB( GDIRectFEmpty );
						}
					}
				}
				else
				{
					axisX.CS = m_viewXY.DFB;
					HY.NB( axisX.CS );
					FTC( axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, axisX.m_dMinimum, 1 );
					HY.NB( GDIRectFEmpty );
				}
			}

			// The layers from the split position to the last one are drawn after every axis,
			// following another ULC run with BW set.
			if( renderLayers )
			{
				HY.NB( m_viewXY.DFB );
				BW = true;
				ULC();
				RenderMapLayers( map, splitLayerIndex, map.BI.Length - 1 );

			}
		}

		private void RenderAutoPlacedSeriesTitles()
		{
			// An exception from CalculateLocations is caught and ignored, so the titles are still
			// drawn. The current HY.w() rectangle is saved before JJC runs on the graph rectangle,
			// and it is restored afterwards.
			if( m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement )
			{
				if( 0 < m_viewXY.m_autoLabelLocator.PU.Count )
				{
					try
					{
						m_viewXY.m_autoLabelLocator.CalculateLocations();
					}
					catch( Exception )
					{
					}

					RectangleF clipRect = HY.w();
					HY.NB( m_viewXY.DFB );
					m_viewXY.m_autoLabelLocator.JJC();
					HY.NB( clipRect );
				}
			}
		}

		/// <summary>
		/// TAB is built lazily through VMC, and its C, B and A values are saved, with C copied into
		/// a new point. TAB is replaced by GTC(view) for this draw and restored at the end.
		/// m_title.GC is likewise set to the measured text rectangle and restored afterwards.
		/// </summary>
		private void RenderTitle( Views.ViewBase view )
		{
			if( m_title.m_bVisible )
			{
				A.MH savedLayout = new A.MH();
				if( TAB == null )
				{
					TAB = VMC( view );
				}
				savedLayout.C = new PointFloat( TAB.C.X, TAB.C.Y );
				savedLayout.B = TAB.B;
				savedLayout.A = TAB.A;
				TAB = GTC( view );

				List<A.HH> labels = new List<A.HH>();
				// The label font is 90% of the title font size; for example, 20 becomes 18.
				Font font = new Font( m_title.m_font.m_fontWinforms.FontFamily,
					(float)( m_title.m_font.Size * 0.9f ), m_title.m_font.m_fontWinforms.Style );
				RectangleF savedRect = m_title.GC;
				m_title.GC = HY.WB( m_title.m_strTitleText, font );
				A.HH titleLabel = new A.HH( m_title, m_title, m_title.m_strTitleText,
					TAB.C, font, m_title.m_color, TAB.B, TAB.A,
					m_title.m_dAngle, ref m_title.GC );
				titleLabel.J = HY.WB( m_title.m_strTitleText, font );

				PointFloat center = HZC( titleLabel, new YC( HY.WB ) );
				RectangleF titleRect = new RectangleF( center.X - m_title.GC.Width / 2.0f,
					center.Y - m_title.GC.Height / 2.0f,
					m_title.GC.Width, m_title.GC.Height );

				// The title box is centred on the point from HZC, sized by the measured text and
				// rotated by the title angle. It is drawn before the labels so the text lies on
				// top of it.
				BSC( titleRect, new PointFloat( 0.5f, 0.5f ), m_title.m_fill, false,
					RectangleF.Empty, m_title.m_dAngle,
					m_title.m_border.m_style,
					m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2 );

				// Shadow labels come first in the list so the title text is drawn over them in the
				// same HY.LB call.
				labels.AddRange( m_title.m_shadow.VRB( titleLabel ) );
				labels.Add( titleLabel );

				HY.LB( labels );
				m_title.GC = savedRect;

				TAB = savedLayout;
			}
		}
		#endregion Methods
	}

	#endregion LightningChartUltimate
}
