#pragma warning disable 1634
using System;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections;
using System.Collections.Generic;


using Microsoft.Win32;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;

namespace Arction.Wpf.Charting
{
	public sealed  partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, A.A, IDisposable{ 

#if !HIDE_MAPS
		void RenderMapItem(int layerIndex, Arction.Wpf.Charting.Maps.Map map, Arction.Wpf.Charting.Axes.AxisY axisY, float offsetX, float offsetY, double minX, double maxX, double minY, double maxY, List<Arction.Wpf.Charting.Maps.Region> ListMR4Rendering, ref bool gdiRenderingRequiredByTextBounds, Arction.Wpf.Charting.Maps.Region mr)
		{ 
			var listDrawing = new System.Collections.Generic.List<object>(200);

			float minMapPartX = float.MaxValue;
			float minMapPartY = float.MaxValue;
			float maxMapPartX = float.MinValue;
			float maxMapPartY = float.MinValue;
			Arction.Wpf.Charting.Maps.MapLayer dataLayer = map.NCB[layerIndex];

			Arction.Wpf.Charting.Axes.AxisX axisX = map.CF;

			Arction.Wpf.Charting.ViewAspectRatio aspectRatio = Arction.Wpf.Charting.ViewAspectRatio.Off;
			if ((map.F != null) && (map.QB.m_zoomPanOptions != null))
			{
	            aspectRatio = map.QB.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio;
			}

			bool shapeRenderingNeeded = (m_viewXY.ZoomPanState == Arction.Wpf.Charting.Views.View2D.IK.F)
				|| (m_viewXY.ZoomPanState == Arction.Wpf.Charting.Views.View2D.IK.H)
				|| (m_viewXY.m_bResizing) 
				|| (m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering == true) 
				|| (m_bTriggerGDIRender == true) 
				|| (mr.RBB == true) 
				|| (mr.BEB == null) 
				|| (aspectRatio == Arction.Wpf.Charting.ViewAspectRatio.AutoLatitude) 
				|| (map.SCB == true);


			bool b_lineItemRendered = false;

			if (shapeRenderingNeeded)
			{
				DrawData.Dispose(mr.CEB);
				DrawData.Dispose(mr.EEB);
				DrawData.Dispose(mr.BEB);
				mr.CEB = null;
				mr.EEB = null;
				mr.BEB = null;
				mr.GEB = null;
			}

#region (0) Item Name Rendering
			{
				System.Drawing.Font fontName = null;
				System.Drawing.Color nameTextColor = System.Drawing.Color.Black;
				double angleTextItemName = 0;
				Arction.Wpf.Charting.Maps.MapItemTitle itemNameTextOptions = null;
				bool b_isEnabledItemText = true;
				if (dataLayer.m_layerType == Arction.Wpf.Charting.Maps.MapLayer.LayerType.Lake)
				{
					itemNameTextOptions = map.m_lakeOptions.m_itemNameTextStyle;
					b_isEnabledItemText = itemNameTextOptions.m_bVisible;
					if (itemNameTextOptions.m_font.m_fontWinforms == null)
					{
						itemNameTextOptions.m_font.PNE();
					}
					fontName = itemNameTextOptions.m_font.m_fontWinforms;
					nameTextColor = itemNameTextOptions.m_color;
					angleTextItemName = itemNameTextOptions.m_dAngle;
				}
				else if (dataLayer.m_layerType == Arction.Wpf.Charting.Maps.MapLayer.LayerType.Land)
				{
					itemNameTextOptions = map.m_landOptions.m_itemNameTextStyle;
					b_isEnabledItemText = itemNameTextOptions.m_bVisible;
					if (itemNameTextOptions.m_font.m_fontWinforms == null)
					{
						itemNameTextOptions.m_font.PNE();
					}
					fontName = itemNameTextOptions.m_font.m_fontWinforms;
					nameTextColor = itemNameTextOptions.m_color;
					angleTextItemName = itemNameTextOptions.m_dAngle;
				}
				else if ((dataLayer.m_layerType == Arction.Wpf.Charting.Maps.MapLayer.LayerType.Other) && (dataLayer as Arction.Wpf.Charting.Maps.RegionLayer != null))
				{
					itemNameTextOptions = map.m_otherOptions.m_itemNameTextStyle;
					b_isEnabledItemText = itemNameTextOptions.m_bVisible;
					if (itemNameTextOptions.m_font.m_fontWinforms == null)
					{
						itemNameTextOptions.m_font.PNE();
					}
					fontName = itemNameTextOptions.m_font.m_fontWinforms;
					nameTextColor = itemNameTextOptions.m_color;
					angleTextItemName = itemNameTextOptions.m_dAngle;
				}
				else
				{
					b_isEnabledItemText = false;
				}

				if (b_isEnabledItemText)
				{
					Arction.RenderingDefinitions.PointFloat[] f = new Arction.RenderingDefinitions.PointFloat[1]{mr.HEB};
					Arction.RenderingDefinitions.PointFloat itemCenterPos = m_viewXY.LPC(f, offsetX, offsetY, minX, maxX, map.CF, axisY)[0];
					var batchItem = new Arction.RenderingDefinitions.BatchTextDrawItem(mr, null, mr.m_strName, itemCenterPos, fontName, nameTextColor, Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, angleTextItemName, ref mr.TBB);
					gdiRenderingRequiredByTextBounds = gdiRenderingRequiredByTextBounds | mr.UBB;
					if (gdiRenderingRequiredByTextBounds)
					{
						mr.UBB = false;
						mr.TBB = TV(batchItem.m_strText, batchItem.m_font.qiqwy());
						batchItem.m_rectFTextMeasured = mr.TBB;
					}
					mr.TBB.Location = new System.Drawing.PointF(0, 0);
					mr.TBB.Offset(itemCenterPos.X - (mr.TBB.Width / 2), itemCenterPos.Y - (mr.TBB.Height / 2));
					WY.Add(batchItem);
					YY.Add(mr.TBB);
					ZY.Add(angleTextItemName);
					AZ.Add(itemNameTextOptions.m_shadow);
					BZ.Add(layerIndex);
					b_lineItemRendered = true;
				}
			}
#endregion

			/////////////// Render lines (Only for Maps whose DataLayers are of type: RiverDataLayer, RoadDataLayer, OtherDataLayer (LineLayer)) [START] ///////////////
			// Check Line Draw Options
			bool showLine = false;
			LineStyle line = null;
			CheckLineDrawOptions(map, mr, dataLayer, ref showLine, ref line);

			Arction.Wpf.Charting.Maps.RegionLayer regionLayer = dataLayer as Arction.Wpf.Charting.Maps.RegionLayer;
			// Remove old render data
			mr.FEB.Clear();

#region Draw lines
			if (shapeRenderingNeeded)
			{
				if (showLine && line != null)
				{
					int neededLinesCount = mr.AEB.Length;
					Arction.RenderingDefinitions.PointFloat[] singleLine = null;

					// Initialize, clear bounds
					minMapPartX = float.MaxValue;
					minMapPartY = float.MaxValue;
					maxMapPartX = float.MinValue;
					maxMapPartY = float.MinValue;

					// Go through each line
					for (int i = 0; i < neededLinesCount; i++)
					{
						singleLine = mr.AEB[i].ToRenderingEng();
						// If line is valid
						if ((singleLine != null) && (singleLine.Length >= 2))
						{
							// Check the area where the line is
							float minX1 = (float)minX;
							float maxY1 = (float)maxY;
							float maxX1 = (float)maxX;
							float minY1 = (float)minY;
							PointFloat linePoint = singleLine[0];
							if (((minX1 <= linePoint.X) && (linePoint.X <= maxX1))
								&& ((minY1 <= linePoint.Y) && (linePoint.Y <= maxY1))
								|| LineIntersectsRect(singleLine, linePoint, minX1, maxY1, maxX1, minY1))
							{
								Arction.RenderingDefinitions.PointFloat[] LineToRender = null;
								int numberOfDrawnLines = 0;
								if (mr.BEB == null)
								{
									// Make lines of all points
									LineToRender = m_viewXY.LPC(singleLine, offsetX, offsetY, minX, maxX, map.CF, axisY);
									LineToRender = m_rd.RemoveSubsequentDuplicatePoints(LineToRender);
									numberOfDrawnLines = LineToRender.Length;

									// Calc minmapPart and maxmapPart
									for (int j = 0; j < numberOfDrawnLines; j++)
									{
										if (LineToRender[j].X < minMapPartX)
										{
											minMapPartX = LineToRender[j].X;
										}
										if (LineToRender[j].X > maxMapPartX)
										{
											maxMapPartX = LineToRender[j].X;
										}
										if (LineToRender[j].Y < minMapPartY)
										{
											minMapPartY = LineToRender[j].Y;
										}
										if (LineToRender[j].Y > maxMapPartY)
										{
											maxMapPartY = LineToRender[j].Y;
										}
									}
								}
								if (!(maxMapPartX < m_viewXY.XCC.Left) 
									&& !(m_viewXY.XCC.Right < minMapPartX) 
									&& !(maxMapPartY < m_viewXY.XCC.Top) 
									&& !(m_viewXY.XCC.Bottom < minMapPartY))
								{	
									if (LineToRender != null)
									{
										// Make draw data
										listDrawing.Add(m_rd.MakeLineDrawData(LineToRender, false, line.m_fWidth, line.m_enumPattern, line.m_iPatternScale,
												line.m_enumAntiAliasing, line.m_color.ToArgb(), line.KBB, true, false));
										mr.FEB.Add(LineToRender.ToWpf());
									}
									b_lineItemRendered = true;
								}
							}
						}
					} // for
				}
			}
#endregion Draw lines

			if (((mr.BEB == null) || shapeRenderingNeeded) && (listDrawing != null))
			{
				DrawData.Dispose(mr.BEB);
				mr.BEB = listDrawing.ConvertAll(drawing => (DrawData)drawing).ToArray();
			}
			else
			{
				// Draw old
				float offsetInvX = map.FDB;
				float offsetInvY = map.GDB;

				for (int i = mr.BEB.Length; 0 < i--; )
				{
					PanDrawData(mr.BEB[i], offsetInvX, offsetInvY);
				}
			}
/////////////// Render lines (Only for Maps whose DataLayers are of type: RoadDataLayer, OtherDataLayer (LineLayer)) [END] ///////////////

			shapeRenderingNeeded |= (mr.CEB == null) || (mr.EEB == null) || (mr.GEB == null);

			bool renderedNeedsForMuti = regionLayer == null || regionLayer.m_drawStyleRegion == Arction.Wpf.Charting.Maps.Map.DrawStyle.Off || shapeRenderingNeeded == false;

#region Render Area [Start]
			if (!renderedNeedsForMuti)
			{	
				int counterPolygonCoordinates = mr.ZDB.Length;
				PointFloat[][] polygonCoordinates = mr.ZDB;
				mr.FEB.Clear();
				mr.DrawMinX = int.MaxValue;
				mr.DrawMinY = int.MaxValue;
				mr.DrawMaxX = int.MinValue;
				mr.DrawMaxY = int.MinValue;
				var listDraws = new System.Collections.Generic.List<Arction.RenderingEngine.DrawData>(counterPolygonCoordinates);
				var listFilledHolesAreas = new System.Collections.Generic.List<bool>(counterPolygonCoordinates);
				var listBoundsRectangleF = new System.Collections.Generic.List<System.Drawing.RectangleF>(counterPolygonCoordinates);
				bool containsViewNotIntersectedRegion = false;

				// Go through each polygon coordinate
				for (int i = 0; i < counterPolygonCoordinates; i++)
				{
					Arction.RenderingDefinitions.PointFloat[] singleShape = polygonCoordinates[i].ToRenderingEng();
					if (singleShape.Length >= 3)
					{
						// Check the area where the item is
						float minX1 = (float)minX;
						float maxY1 = (float)maxY;
						float maxX1 = (float)maxX;
						float minY1 = (float)minY;
						PointFloat linePoint = singleShape[0];
						if (!(((minX1 <= linePoint.X) && (linePoint.X <= maxX1)) && ((minY1 <= linePoint.Y) && (linePoint.Y <= maxY1)))
							&& !LineIntersectsRect(singleShape, linePoint, minX1, maxY1, maxX1, minY1))
						{
							containsViewNotIntersectedRegion = true;
							continue;
						}

						// Initialize
						minMapPartX = float.MaxValue;
						minMapPartY = float.MaxValue;
						maxMapPartX = float.MinValue;
						maxMapPartY = float.MinValue;

						// Make lines of all points
						PointFloat[] lineToRender = m_viewXY.LPC(singleShape, offsetX, offsetY, minX, maxX, axisX, axisY).ToWpf();
						int numberOfVertices = lineToRender.Length;
						// Go through each line point
						for (int j = 0; j < numberOfVertices; j++)
						{
							float x = lineToRender[j].X;
							float y = lineToRender[j].Y;

							if (x < minMapPartX)
							{
								minMapPartX = x;
							}
							if (x > maxMapPartX)
							{
								maxMapPartX = x;
							}
							if (y < minMapPartY)
							{
								minMapPartY = y;
							}
							if (y > maxMapPartY)
							{
								maxMapPartY = y;
							}
						}

						if (maxMapPartX < m_viewXY.XCC.Left || m_viewXY.XCC.Right < minMapPartX || maxMapPartY < m_viewXY.XCC.Top || m_viewXY.XCC.Bottom < minMapPartY)
						{
							containsViewNotIntersectedRegion = true;
							continue;
						}

						bool isHoleArea = false;
						if (mr.m_aHoleIndexes != null)
						{
							for (int k = 0; k < mr.m_aHoleIndexes.Length; k++)
							{
								if (mr.m_aHoleIndexes[k] == i) isHoleArea = true;
							}
						}

						listBoundsRectangleF.Add(new System.Drawing.RectangleF(minMapPartX, minMapPartY, maxMapPartX - minMapPartX, maxMapPartY - minMapPartY));
						if (mr.DrawMaxX < maxMapPartX)
						{
							mr.DrawMaxX = (int)maxMapPartX;
						}
						if (mr.DrawMaxY < maxMapPartY)
						{
							mr.DrawMaxY = (int)maxMapPartY;
						}
						if (minMapPartX < mr.DrawMinX)
						{
							mr.DrawMinX = (int)minMapPartX;
						}
						if (minMapPartY < mr.DrawMinY)
						{
							mr.DrawMinY = (int)minMapPartY;
						}

						listDraws.Add(m_rd.MakeTriangleDrawData(lineToRender, System.Drawing.Color.Beige, axisX.m_bReversed ^ axisY.m_bReversed));
						listFilledHolesAreas.Add(isHoleArea);
						var tmpLine = m_viewXY.LPC(mr.AEB[i], offsetX, offsetY, minX, maxX, axisX, axisY);
						mr.FEB.Add(tmpLine);
					}
				}

				mr.RBB = containsViewNotIntersectedRegion;
				if (listDraws.Count > 0)
				{
					b_lineItemRendered = true;
					mr.CEB = listDraws.ToArray();
					mr.DEB = listFilledHolesAreas.ToArray();

					if (mr.EEB != null)
					{
						ExtensionsClass.UB(mr.EEB);
					}
					mr.EEB = m_rd.CombineDrawData(listDraws, false, false);
					mr.GEB = listBoundsRectangleF.ToArray();
				}

				if (b_lineItemRendered == true)
				{
					ListMR4Rendering.Add(mr);
				}
			}
			else
			{
				PanDrawData(mr.CEB, map.FDB, map.GDB);

				if (mr.CEB != null)
				{
					var listCombined = new System.Collections.Generic.List<Arction.RenderingEngine.DrawData>(mr.CEB);
					if (mr.EEB != null)
					{
						ExtensionsClass.UB(mr.EEB);
					}
					mr.EEB = m_rd.CombineDrawData(listCombined, false, false);
					listCombined.Clear();
				}

				if (mr.GEB != null)
				{
					for (int i = 0; i < mr.GEB.Length; i++)
					{
						mr.GEB[i].Offset(map.FDB, map.GDB);
					}
				}

				mr.DrawMaxX += map.FDB;
				mr.DrawMaxY += map.GDB;
				mr.DrawMinX += map.FDB;
				mr.DrawMinY += map.GDB;

				ListMR4Rendering.Add(mr);
			}
#endregion Render Area [End]
		}

		void PanDrawData(object[] verticesArray, float offsetX, float offsetY)
		{
			if (verticesArray == null)
			{
				return;
			}

			for (int i = verticesArray.Length, j = 0; j < i; j++)
			{
				PanDrawData(verticesArray[j], offsetX, offsetY);
			}
		}

		void PanDrawData(DrawData vertices, float offsetX, float offsetY)
		{
			if (vertices == null || m_rd == null)
			{
				return;
			}

			m_rd.PanDrawData(vertices, offsetX, offsetY);
		}

		static void CheckLineDrawOptions(Arction.Wpf.Charting.Maps.Map owner, Arction.Wpf.Charting.Maps.Region polygonStyle, Arction.Wpf.Charting.Maps.MapLayer dataLayer, ref bool showLine, ref LineStyle line)
		{
			if (dataLayer != null)
			{
				switch (dataLayer.m_layerType)
				{
					case Arction.Wpf.Charting.Maps.MapLayer.LayerType.Lake:	
						showLine = owner.m_lakeOptions.m_bShowLine;
						if ((dataLayer as Arction.Wpf.Charting.Maps.RegionLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options) line = owner.m_lakeOptions.m_lineStyle;
						break;
					case Arction.Wpf.Charting.Maps.MapLayer.LayerType.Land:
						showLine = owner.m_landOptions.m_bShowLine;
						if ((dataLayer as Arction.Wpf.Charting.Maps.RegionLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options) line = owner.m_landOptions.m_lineStyle;
						break;
					case Arction.Wpf.Charting.Maps.MapLayer.LayerType.River:
						showLine = (dataLayer as Arction.Wpf.Charting.Maps.LineLayer).m_lineDrawStyle != Arction.Wpf.Charting.Maps.Map.DrawStyle.Off; //Rivers draw lines automatically
						if ((dataLayer as Arction.Wpf.Charting.Maps.LineLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options) line = owner.m_riverOptions.m_lineStyle;
						break;
					case Arction.Wpf.Charting.Maps.MapLayer.LayerType.Road:
						showLine = (dataLayer as Arction.Wpf.Charting.Maps.LineLayer).m_lineDrawStyle != Arction.Wpf.Charting.Maps.Map.DrawStyle.Off;  // Roads draw lines automatically
						if ((dataLayer as Arction.Wpf.Charting.Maps.LineLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options) line = owner.m_roadOptions.m_lineStyle;
						break;
					case Arction.Wpf.Charting.Maps.MapLayer.LayerType.Other:
						showLine = owner.m_otherOptions.m_bShowLine;
						if (dataLayer is Arction.Wpf.Charting.Maps.LineLayer && (dataLayer as Arction.Wpf.Charting.Maps.LineLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options)
						{
							line = owner.m_otherOptions.m_lineStyle;
						}
						else if (dataLayer is Arction.Wpf.Charting.Maps.RegionLayer && (dataLayer as Arction.Wpf.Charting.Maps.RegionLayer).m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Options)
						{
							line = owner.m_otherOptions.m_lineStyle;
						}
						break;
				}
			}


			Arction.Wpf.Charting.Maps.LineLayer asLineLayer = dataLayer as Arction.Wpf.Charting.Maps.LineLayer;
			Arction.Wpf.Charting.Maps.RegionLayer asRegionLayer = dataLayer as Arction.Wpf.Charting.Maps.RegionLayer;
			if (asLineLayer != null && asLineLayer.m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Individual)
			{
				line = polygonStyle.m_lineStyleBorder;
				return;
			}
			if (asRegionLayer != null && asRegionLayer.m_lineDrawStyle == Arction.Wpf.Charting.Maps.Map.DrawStyle.Individual)
			{
				line = polygonStyle.m_lineStyleBorder;
			}
		}

		static bool LineIntersectsRect(Arction.RenderingDefinitions.PointFloat[] ccoordinates, Arction.RenderingDefinitions.PointFloat firstCoordinate, float minX, float maxY, float maxX, float minY)
		{
			bool shouldDraw = false;
			var aX0Y0 = new Arction.RenderingDefinitions.PointFloat(minX, maxY);
			var aX1Y0 = new Arction.RenderingDefinitions.PointFloat(maxX, maxY);
			var aX0Y1 = new Arction.RenderingDefinitions.PointFloat(minX, minY);
			var aX1Y1 = new Arction.RenderingDefinitions.PointFloat(maxX, minY);
			Arction.RenderingDefinitions.PointFloat dummy;

			for (int i = 1; i < ccoordinates.Length && !shouldDraw; i++)
			{
				Arction.RenderingDefinitions.PointFloat coordinate = ccoordinates[i];
				if (((minX <= coordinate.X) && (coordinate.X <= maxX)) && ((minY <= coordinate.Y) && (coordinate.Y <= maxY)))
				{
					return true;
				}

				if ((firstCoordinate.X <= minX && coordinate.X <= minX)
					|| (maxX <= firstCoordinate.X && maxX <= coordinate.X)
					|| (firstCoordinate.Y <= minY && coordinate.Y <= minY)
					|| (maxY <= firstCoordinate.Y && maxY <= coordinate.Y))
				{
					firstCoordinate = coordinate;
					continue;
				}

				// Test all 4 edges of view rect for intersection
				// Test left segment for intersection
				shouldDraw = MathRoutines.CalcTwoLinesIntersection(firstCoordinate, coordinate, aX0Y0, aX0Y1, out dummy);
				if (shouldDraw)
				{
					break;
				}

				// Test top segment for intersection
				shouldDraw = MathRoutines.CalcTwoLinesIntersection(firstCoordinate, coordinate, aX0Y1, aX1Y1, out dummy);
				if (shouldDraw)
				{
					break;
				}

				// Test right segment for intersection
				shouldDraw = MathRoutines.CalcTwoLinesIntersection(firstCoordinate, coordinate, aX1Y1, aX1Y0, out dummy);
				if (shouldDraw)
				{
					break;
				}

				// Test bottom segment for intersection
				shouldDraw = MathRoutines.CalcTwoLinesIntersection(firstCoordinate, coordinate, aX0Y0, aX1Y0, out dummy);
				if (shouldDraw)
				{
					break;
				}

				firstCoordinate = coordinate; // Skip
			} // for
			return shouldDraw;
		}

		LineStyle CopyLineStyle(LineStyle lineSample)
		{
			LineStyle lineOutput = new LineStyle(null);
			lineOutput.m_color = lineSample.m_color;
			lineOutput.m_enumAntiAliasing = lineSample.m_enumAntiAliasing;
			lineOutput.KBB = lineSample.KBB;
			lineOutput.m_enumPattern = lineSample.m_enumPattern;
			lineOutput.m_fWidth = lineSample.m_fWidth;
			lineOutput.m_iPatternScale = lineSample.m_iPatternScale;
			return lineOutput;
		}

		void RenderAllMapLayers()
		{	
			/////////////// Global conditional checks [START] ///////////////
			if (m_viewXY == null)
			{
				VY = true;
				return;
			}
			if ((m_rd == null) || (!m_rd.IsValidDevice()))
			{
				VY = true;
				return;
			}
			if (m_viewXY.m_listXAxes == null)
			{
				VY = true;
				return;
			}
			if (m_viewXY.m_listYAxes == null)
			{
				VY = true;
				return;
			}
			Arction.Wpf.Charting.Maps.Map owner = m_viewXY.m_map;
			if (owner == null)
			{
				VY = true;
				return;
			}
			if (owner.m_mapType == Arction.Wpf.Charting.Maps.Map.MapType.Off)
			{
				return;
			}
			if (owner.NCB == null)
			{
				VY = true;
				HED();
			}
			if (owner.NCB == null)
			{
				VY = true;
				return;
			}
			if (owner.CF == null)
			{
				VY = true;
				return;
			}
			if (owner.DF == null)
			{
				VY = true;
				return;
			}
			/////////////// Global conditional checks [END] ///////////////

			if (owner.DF.m_bReversed ^ owner.CF.m_bReversed)
			{
				m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.None);
			}
			else
			{
				m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.CounterClockwise);
			}

			if (owner.m_drawOptimization == Arction.Wpf.Charting.Maps.Map.RenderingOptimization.CombinedLayers)
			{
				// Draw & create pre-rendered optimized maps
				m_rd.SetClipRect(this.m_viewXY.WCC);
				RenderMapOptimised(owner, 0, owner.NCB.Length - 1);
			}
			else
			{
				// Draw non-optimised maps
				m_rd.SetClipRect(this.m_viewXY.XCC);
				RenderMapNonOptimised(owner);
			}
            m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.CounterClockwise);
		}

		void RenderMapLayers(bool bPre)
		{	
			/////////////// Global conditional checks [START] ///////////////
			if (m_viewXY == null)
			{
				VY = true;
				return;
			}
			if ((m_rd == null) || (!m_rd.IsValidDevice()))
			{
				VY = true;
				return;
			}
			if (m_viewXY.m_listXAxes == null)
			{
				VY = true;
				return;
			}
			if (m_viewXY.m_listYAxes == null)
			{
				VY = true;
				return;
			}

			Arction.Wpf.Charting.Maps.Map owner = m_viewXY.m_map;
			if (owner == null)
			{
				VY = true;
				return;
			}
			/////////////// Global conditional checks [END] ///////////////

			if (owner.m_mapType == Arction.Wpf.Charting.Maps.Map.MapType.Off)
			{
				return;
			}
			if (owner.NCB == null)
			{
				VY = true;
				HED();
			}
			if (owner.NCB == null)
			{
				VY = true;
				return;
			}
			if (owner.CF == null)
			{
				VY = true;
				return;
			}
			if (owner.DF == null)
			{
				VY = true;
				return;
			}
			int end = owner.m_iRenderIntensitySeriesBeforeLayerIndex;
			bool canDrawPre = (owner.m_mapType != Arction.Wpf.Charting.Maps.Map.MapType.Off) && (owner.NCB != null);

			/////////////// Draw maps that were before render intensity series [START] ///////////////
			if (canDrawPre)
			{
				m_rd.SetClipRect(this.m_viewXY.XCC);
				if ((owner.DF.m_bReversed) ^ (owner.CF.m_bReversed))
				{
					m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.None);
				}
				else
				{
					m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.CounterClockwise);
				}
				RenderMapOptimised(owner, 0, end - 1);
				m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.CounterClockwise);
			}
			/////////////// Draw maps that were before render intensity series [END] ///////////////
			
			System.Collections.Generic.IList<Arction.Wpf.Charting.Axes.AxisX> list = m_viewXY.m_listXAxes;
			if (list == null)
			{
				list = global::A.VB<Arction.Wpf.Charting.Axes.AxisX>.A;
			}
			bool enableSweep = false;
			foreach(Arction.Wpf.Charting.Axes.AxisX axisX in list)
			{
				enableSweep = false;
				enableSweep = (axisX.m_enumScrollMode == Arction.Wpf.Charting.XAxisScrollMode.Sweeping);
				if (enableSweep)
				{
					int axisState = 1;
					double valuesOnAxis = axisX.m_dMaximum - axisX.m_dMinimum;
					double sweetAreaOnAxis = axisX.m_dSweepingGapPercents * valuesOnAxis / 100;

					if (axisX.m_dScrollPos > axisX.m_dMaximum - sweetAreaOnAxis)
					{
						axisState = 2;
					}

					if (axisState == 1)
					{
						
						axisX.RK = this.m_viewXY.XCC;
						m_rd.SetClipRect(axisX.RK);
						CGD(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, axisX.m_dMinimum, axisState, bPre);
						m_rd.SetClipRect( System.Drawing.Rectangle.Empty);
					}
					else if (axisState == 2)
					{
						// Draw area 1
						double dAxisMinPos1 = axisX.m_dScrollPos - valuesOnAxis + sweetAreaOnAxis;
						axisX.RK.X = MathRoutines.RoundToInt(axisX.IPC(dAxisMinPos1, false));
						axisX.RK.Y = this.m_viewXY.XCC.Y;
						axisX.RK.Height = this.m_viewXY.XCC.Height;
						axisX.RK.Width = KS - m_viewXY.m_iMarginRight - axisX.RK.X;
						if (axisX.RK.Width > 0)
						{
							m_rd.SetClipRect(axisX.RK);
							CGD(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, dAxisMinPos1, axisState, bPre);
							axisX.RK.Y = 0;
							axisX.RK.Height = JS;
							axisX.RK.Width = KS - axisX.RK.X;
							m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
						}

						// Draw area 2
						System.Drawing.Rectangle viewPort2 = this.m_viewXY.XCC;
						axisX.SK.X = viewPort2.X;
						axisX.SK.Y = viewPort2.Y;
						axisX.SK.Height = viewPort2.Height;
						int xStartView2 = MathRoutines.RoundToInt(axisX.IPC(axisX.m_dScrollPos - valuesOnAxis, false));
						int axisSweetAsXInView2 = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents / 100);
						if ((xStartView2 + axisSweetAsXInView2) > (KS - m_viewXY.m_iMarginRight))
						{
							axisX.SK.X += xStartView2 + axisSweetAsXInView2 - (KS - m_viewXY.m_iMarginRight);
						}
						axisX.SK.Width = xStartView2 - axisX.SK.X;

						if (axisX.SK.Width > 0)
						{
							m_rd.SetClipRect(axisX.SK);
							CGD(axisX, axisX.m_dMinimum + valuesOnAxis, axisX.m_dMaximum + valuesOnAxis, 1, axisX.m_dMinimum + valuesOnAxis, axisState, bPre);
							axisX.SK.Height = JS;
							m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
						}
					}
				}
				else
				{
					axisX.RK = this.m_viewXY.XCC;
					m_rd.SetClipRect(axisX.RK);
					CGD(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, axisX.m_dMinimum, 1, bPre);
					m_rd.SetClipRect( System.Drawing.Rectangle.Empty);
				}
			}


			/////////////// Draw maps that are after render intensity series [START] ///////////////
			if (canDrawPre)
			{
				m_rd.SetClipRect(this.m_viewXY.XCC);
				if (owner.DF.m_bReversed ^ owner.CF.m_bReversed)
				{
					m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.None);
				}
				else
				{
					m_rd.SetRenderState<Arction.RenderingDefinitions.Cull>(TO, Arction.RenderingDefinitions.Cull.CounterClockwise);
				}
				TED(owner, end, owner.NCB.Length - 1);
				RenderMapHighlight(owner);
			}
			/////////////// Draw maps that are after render intensity series [END] ///////////////
		}

		void RenderMapNonOptimised(Arction.Wpf.Charting.Maps.Map owner)
		{	
			if ((m_viewXY == null) || (m_rd == null) || (!m_rd.IsValidDevice()) || (owner == null))
			{
				return;
			}

			UED(owner);
			TED(owner, 0, owner.NCB.Length - 1);
			RenderMapHighlight(owner);
		}

		void RenderMapOptimised(Arction.Wpf.Charting.Maps.Map map, int upper, int lower)
		{	
			/////////////// Check link [START] ///////////////
			if (map == null)
			{
				return;
			}
			/////////////// Check link [END] ///////////////

			/////////////// Region size check [START] ///////////////
			if ((this.KS == 0) || (this.JS == 0))
			{
				return;
			}
			/////////////// Region size check [END] ///////////////

			Arction.RenderingDefinitions.RectangleRD viewPort = new System.Drawing.Rectangle(this.m_viewXY.XCC.Location, this.m_viewXY.XCC.Size);
			if (0 <= map.LCB)
			{
				if (m_rd.DrawMapTexture(map.LCB, 0, 0, KS, JS, ref viewPort))
				{
					RenderMapHighlight(map);
					return;
				}

				ExtensionsClass.CC(this, ref map.LCB);
				return;
			}

			map.LCB = m_rd.CreateNewRenderTarget(KS, JS);
			US = KS;
			TS = JS;

			int iPrevRenderTargetId = m_rd.GetRenderTarget();
			m_rd.SetRenderTarget(0, ref map.LCB, false);

			m_rd.Clear(System.Drawing.Color.Transparent, 0, 0);
			System.Drawing.Rectangle previousWCC = new System.Drawing.Rectangle(this.m_viewXY.WCC.Location, this.m_viewXY.WCC.Size);				
			this.m_viewXY.WCC = new System.Drawing.Rectangle(this.m_viewXY.WCC.X - 1, this.m_viewXY.WCC.Y - 1, this.m_viewXY.WCC.Width, this.m_viewXY.WCC.Height);
			YED();
			this.m_viewXY.WCC = previousWCC;

            UED(map);

            m_rd.SetClipRect(this.m_viewXY.WCC);
			TED(map, upper, lower);
			if (map.m_drawOptimization == Arction.Wpf.Charting.Maps.Map.RenderingOptimization.CombinedLayers && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
			{
				XED(map);
			}
			m_rd.EnableAntiAlias(false);

			// Draw optimised map
			m_rd.SetRenderTarget(0, ref iPrevRenderTargetId, true);
			if (!m_rd.DrawMapTexture(map.LCB, 0, 0, KS, JS, ref viewPort))
			{
				ExtensionsClass.CC(this, ref map.LCB);
				return;
			}

			RenderMapHighlight(map);
		}

		private void RenderMapHighlight(Arction.Wpf.Charting.Maps.Map map)
		{
			if (map.XCB != null)
			{
				m_rd.SetClipRect(this.m_viewXY.XCC);
				if (map.XCB as Arction.Wpf.Charting.Maps.Region != null)
				{
					if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
					{
						ES.m_color = WR;
						IS++;
					}
					else if (map.m_mouseOverHighLight == MouseOverHighlight.Simple)
					{
						ES.m_color = map.m_colorSimpleHighlight;
					}
					VED(map, map.YCB, false, map.ADB, true, map.XCB as Arction.Wpf.Charting.Maps.Region);
				}
				else if (map.XCB as Arction.Wpf.Charting.Maps.Line != null)
				{
					if (map.m_mouseOverHighLight == MouseOverHighlight.Blink)
					{
						IS++;
					}

					Arction.Wpf.Charting.Maps.Line line = map.XCB as Arction.Wpf.Charting.Maps.Line;
					int whiteColor = ES.m_color.ToArgb();
					for (int i = 0, j = line.YBB.Length; i < j; i++)
					{
						int prevColor = m_rd.ChangeVerticeColors2D(line.YBB[i], whiteColor);
						m_rd.DrawWithDrawData(line.YBB[i]);
						m_rd.ChangeVerticeColors2D(line.YBB[i], prevColor);
					}
				}
			}
		}
#endif
	}
}
