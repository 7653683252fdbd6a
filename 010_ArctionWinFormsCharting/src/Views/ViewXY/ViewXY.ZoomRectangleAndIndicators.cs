/*
 * Works out the pixel rectangle shown while the user drags a zoom rectangle in the XY view, and
 * updates axis mouse-over indicators and cursors. SetRectangleZoomingViewRect picks the zoomable X
 * and Y axes and caches them on OT. It then sets a drag direction, sorts the corners, and reshapes
 * them by rectangle zoom mode, aspect-ratio option and limit-inside-graph flag, writing the result
 * back to OT's min/max coordinates. Helpers convert pixels to axis values and back to mirror a
 * drag about an axis zoom origin or clip it to a Y-axis segment or the graph margins. The axis
 * indicator methods pass mouse events to the axes, make the last hovered axis the active mouse
 * item and choose a cursor while a series is dragged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Linq;
using System.Xml.XPath;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	#region class ViewXY
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : View2D
	{
		/// <summary>
		/// Takes the drag start point and the current mouse point and leaves the rectangle in
		/// OT.m_xMinCoord, m_xMaxCoord, m_yMinCoord and m_yMaxCoord, with OT.m_leftRight holding
		/// the drag direction. On any early exit FinishSelectArea runs and OT keeps the plain
		/// sorted start/stop corners.
		/// </summary>
		private void	        SetRectangleZoomingViewRect(int startX, int startY, int stopX, int stopY)
		{
			// Defaults used when m_zoomPanOptions is null: zoom both directions, no aspect ratio,
			// no clipping to the graph.
			RectangleZoomMode zoomMode = RectangleZoomMode.HorizontalAndVertical;
			ViewAspectRatio aspectRatio = ViewAspectRatio.Off;
			bool bLimitInsideGraph = false;
			if(m_zoomPanOptions != null)
			{
				zoomMode = m_zoomPanOptions.m_rectangleZoomMode;
				if(m_zoomPanOptions.m_aspectRatio != null)
					aspectRatio = m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
				bLimitInsideGraph = m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph;
			}

			int minX;
			int maxX;
			int minY;
			int maxY;

			if(m_listXAxes != null && m_listYAxes != null)
			{				
				// Axis selection runs only while OT's cached flag is false; setting the flag makes
				// later calls in the same drag reuse the same axes. OT.End() runs before the cache
				// is filled, and OT.Begin() runs on every call below.
				if(OT.m_bSelectAreaOriginAxesCached == false)
				{
					OT.End();

					OT.m_bSelectAreaOriginAxesCached = true;
					Arction.WinForms.Charting.Axes.AxisY selectedYAxis = null;
					// Picks the first zoom-enabled Y axis. In Layered layout it is taken at once;
					// otherwise it is kept only if its segment contains stopY. Example: segments
					// 0–100 and 100–200 with stopY 150 pick the second axis, while stopY 100 picks
					// the first because both bounds are inclusive.
					foreach(Arction.WinForms.Charting.Axes.AxisY axis in m_listYAxes)
					{
						if(axis.m_bZoomingEnabled)
						{
							selectedYAxis = axis;

							//'Layered' axes layout
							if(m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
							{
								//There are no separate areas so just pick the first y-axis from list
								break;
							}

							float graphAreaSegmentTop;
							float graphAreaSegmentHeight;
							selectedYAxis.GetGraphSegmentTopAndHeight(out graphAreaSegmentTop, out graphAreaSegmentHeight);
							if(graphAreaSegmentTop <= stopY && stopY <= graphAreaSegmentTop + graphAreaSegmentHeight)
								break;	//this is the target Y-axis that defines mouse Y-movement
							else
								selectedYAxis = null;
						}
					}
					
					// The X axis is the first visible zoomable one, or the first zoomable hidden
					// one if none is visible.
					Arction.WinForms.Charting.Axes.AxisX selectedXAxis = GetFirstVisibleAndZoomableXAxis();
					

					OT.m_startPt.X = startX;
					OT.m_startPt.Y = startY;
					OT.m_selectedXAxis = selectedXAxis;
					OT.m_selectedYAxis = selectedYAxis;
				}
			}

			OT.Begin();

			// Forward when the previous stop point lies on the same side of the X zoom-origin
			// pixel as the start, Backward when the drag crosses it. OT.m_stopPt still holds the
			// earlier call's point here, because the new stop point is stored only further down.
			if(zoomMode == RectangleZoomMode.AboutXYZoomOrigin && OT.m_selectedXAxis != null)	//AboutXYZoomOrigin
			{
				if(startX == stopX && startY == stopY)
				{
					//Mouse not moved. Resulting a line. Do not end up to displaying a empty line
					OT.m_leftRight = SelectDirection.Undefined;
				}
				else
				{
					Arction.WinForms.Charting.Axes.AxisX pSelectedXAxis = OT.m_selectedXAxis;
					float dZoomOriginX = pSelectedXAxis.ValueToCoordinate(pSelectedXAxis.m_dZoomOrigin, false);
					bool bStartLeftFromZoomOrigin = (OT.m_startPt.X < dZoomOriginX);
					bool bStopLeftFromZoomOrigin = (OT.m_stopPt.X < dZoomOriginX);
					if(bStartLeftFromZoomOrigin == bStopLeftFromZoomOrigin)
						OT.m_leftRight = SelectDirection.Forward;
					else
						OT.m_leftRight = SelectDirection.Backward;
				}
			}
			else if(zoomMode == RectangleZoomMode.Vertical)	//Vertical
			{
				// Pixel Y grows downward, so Forward means dragging down and Backward means
				// dragging up.
				if(startY < stopY)
				{
					OT.m_leftRight = SelectDirection.Forward;
				}
				else if(stopY < startY)
				{
					OT.m_leftRight = SelectDirection.Backward;
				}
				else
				{
					//Mouse not moved. Resulting a line. Do not end up to displaying a empty line
					OT.m_leftRight = SelectDirection.Undefined;
				}
			}
			else if(zoomMode == RectangleZoomMode.AboutYAxisZoomOrigin)	//AboutYAxisZoomOrigin
			{
				if(startX == stopX && startY == stopY)
				{
					//Mouse not moved. Resulting a line. Do not end up to displaying a empty line
					OT.m_leftRight = SelectDirection.Undefined;
				}
				else
				{
					// Falls back to startY when no Y axis is cached. Backward is chosen only when
					// the drag goes left and ends below the Y zoom-origin pixel. Example: start
					// (200,100), stop (150,300), origin pixel 180 gives 150 < 200 and 180 < 300,
					// so Backward.
					int zoomOriginMarkerYCoordinate = startY;
					Arction.WinForms.Charting.Axes.AxisY pSelectedYAxis = OT.m_selectedYAxis;
					if(pSelectedYAxis != null)
					{
						zoomOriginMarkerYCoordinate = (int)pSelectedYAxis.ValueToCoordinate((pSelectedYAxis.m_dZoomOrigin));
					}
					OT.m_leftRight = (stopX < startX && zoomOriginMarkerYCoordinate < stopY) ? (SelectDirection.Backward) : (SelectDirection.Forward);
				}
			}
			else //'Undefined direction'. Only determine direction for the other axis.
			{
				// The remaining modes take direction from horizontal movement alone; equal X gives
				// Undefined.
				if(stopX > startX) OT.m_leftRight = SelectDirection.Forward;
				if(stopX < startX) OT.m_leftRight = SelectDirection.Backward;
				if(stopX == startX) OT.m_leftRight = SelectDirection.Undefined;
			}


			// Sorted corners are written into OT before the checks below, so an early exit still
			// leaves a normalized rectangle.
			ChartTools.SortTwoValues<int>(startX, stopX, out OT.m_xMinCoord, out OT.m_xMaxCoord);
			ChartTools.SortTwoValues<int>(startY, stopY, out OT.m_yMinCoord, out OT.m_yMaxCoord);


			minX = OT.m_xMinCoord;
			maxX = OT.m_xMaxCoord;
			minY = OT.m_yMinCoord;
			maxY = OT.m_yMaxCoord;

			// The stop point is saved after the direction logic, so the AboutXYZoomOrigin check on
			// the next call reads this value.
			OT.m_stopPt.X = stopX;
			OT.m_stopPt.Y = stopY;

			// Each early exit calls FinishSelectArea through returnIt and then returns without
			// reshaping the rectangle.
			Action returnIt = new Action(FinishSelectArea);
			// Checks that the axes each mode needs were found; an unlisted mode finishes
			// immediately.
			switch(zoomMode)
			{
				case RectangleZoomMode.HorizontalAndVertical:
				case RectangleZoomMode.AboutXAxisZoomOrigin:
				case RectangleZoomMode.AboutYAxisZoomOrigin:
				case RectangleZoomMode.AboutXYZoomOrigin:
					//Do nothing if no X- or Y-axis can be zoomed
					if(OT.m_selectedXAxis == null || OT.m_selectedYAxis == null)
					{
						returnIt();
						return;
					}
					break;
				case RectangleZoomMode.Horizontal:
					//Do nothing if no X-axis can be zoomed
					if(OT.m_selectedXAxis == null)
					{
						returnIt();
						return;
					}
					break;
				case RectangleZoomMode.Vertical:
					//Do nothing if no Y-axis can be zoomed
					if(OT.m_selectedYAxis == null)
					{
						returnIt();
						return;
					}
					break;
				default:
					returnIt();
					return;
			}


			// Without an aspect ratio, each mode replaces or clips the sorted rectangle; the limit
			// helpers take the stop point, not the start.
			if(aspectRatio == ViewAspectRatio.Off)
			{
				switch(zoomMode)
				{
					case RectangleZoomMode.AboutXYZoomOrigin:
					{
						// Both extents are mirrored about their axis zoom origins. If either
						// helper returns false, for example because the zoom origin lies outside
						// its axis range with clipping on, the selection finishes.
						if(LimitXMinMaxCoordinates(stopX, bLimitInsideGraph, out minX, out maxX) == false)
						{
							returnIt();
							return;
						}
						if(LimitYMinMaxCoordinates(stopY, bLimitInsideGraph, out minY, out maxY) == false)
						{
							returnIt();
							return;
						}
						break;
					}
					case RectangleZoomMode.AboutXAxisZoomOrigin:
					{
						if(LimitXMinMaxCoordinates(stopX, bLimitInsideGraph, out minX, out maxX) == false)
						{
							returnIt();
							return;
						}
						// Only X is mirrored; Y keeps the dragged range clipped to the selected
						// axis segment.
						LimitYMinMaxCoordinatesToCurrentYAxis(bLimitInsideGraph, ref minY, ref maxY);
						break;
					}
					case RectangleZoomMode.AboutYAxisZoomOrigin:
					{
						if(LimitYMinMaxCoordinates(stopY, bLimitInsideGraph, out minY, out maxY) == false)
						{
							returnIt();
							return;
						}
						if(bLimitInsideGraph)
							ChartTools.LimitTwoValues<int>(m_iMarginLeft - 1, m_graph.GraphAreaRight - m_iMarginRight - 1, ref minX, ref maxX);
						break;
					}
					case RectangleZoomMode.Horizontal:
					{
						// Horizontal zoom spans the whole plot height inside the margins, so only
						// the dragged X range matters.
						minY = m_iMarginTop + 1;
						maxY = m_graph.GraphAreaBottom - m_iMarginBottom - 1;

						if(bLimitInsideGraph)
							ChartTools.LimitTwoValues<int>(m_iMarginLeft - 1, m_graph.GraphAreaRight - m_iMarginRight - 1, ref minX, ref maxX);
						break;
					}
					case RectangleZoomMode.Vertical:
					{
						// Vertical zoom spans the whole plot width, so only the dragged Y range
						// matters.
						minX = m_iMarginLeft - 1;
						maxX = m_graph.GraphAreaRight - m_iMarginRight - 1;

						LimitYMinMaxCoordinatesToCurrentYAxis(bLimitInsideGraph, ref minY, ref maxY);
						break;
					}
					case RectangleZoomMode.HorizontalAndVertical:
					{
						if(bLimitInsideGraph)
						{
							//Preserve vertical alignment
							if(stopY < startY)
							{
								// At this point minY and maxY are still the sorted values, so with
								// stopY 300 and startY 500 the diff is 200, maxY becomes 500 and
								// minY becomes 300.
								int diff = (maxY - minY);
								maxY = startY;
								minY = maxY - diff;
							}

							ChartTools.LimitTwoValues<int>(m_iMarginLeft - 1, m_graph.GraphAreaRight - m_iMarginRight - 1, ref minX, ref maxX);
						}
						// Runs with or without clipping. In a non-Layered layout the Y range is
						// clamped to the selected axis segment either way.
						LimitYMinMaxCoordinatesToCurrentYAxis(bLimitInsideGraph, ref minY, ref maxY);
						break;
					}
					default:
						returnIt();
						return;
				}
			}
			else
			{
				// The aspect-ratio branch runs only when both configured axis indices are inside
				// their lists; otherwise the sorted rectangle is kept unchanged.
				if(m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex < (m_listXAxes != null ? m_listXAxes.Count : 0) && m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex >= 0)
				{
					if(m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex < (m_listYAxes != null ? m_listYAxes.Count : 0) && m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex >= 0)
					{
						//Convert pixel coordinates to units
						double dMinValueX;
						double dMinValueY;
						double dMaxValueX;
						double dMaxValueY;
						Arction.WinForms.Charting.Axes.AxisX pSelectedXAxis = null;
						Arction.WinForms.Charting.Axes.AxisY pSelectedYAxis = null;
						// Pixel corners are turned into axis values, then mapped back to pixels
						// with MousePositionXYToCoordinates using the returned axes.
						GetMinMaxValuesOfSelectedAreaCoordinates(minX, minY, maxX, maxY, out dMinValueY, out dMaxValueY, out dMinValueX, out dMaxValueX, false, out pSelectedXAxis, out pSelectedYAxis);

						// The default vertical mapping area is the plot height inside the margins,
						// shrunk by one pixel at each end; a returned Y axis replaces it with that
						// axis's own segment.
						float yValuesTop = m_iMarginTop + 1;
						float yValuesHeight = m_graph.GraphAreaHeight - m_iMarginBottom - m_iMarginTop - 2;
						if(pSelectedYAxis != null)
						{
							pSelectedYAxis.GetGraphSegmentTopAndHeight(out yValuesTop, out yValuesHeight);
						}

						Arction.RenderingDefinitions.PointFloat ptMin = MousePositionXYToCoordinates(dMinValueX, dMinValueY, yValuesTop, yValuesHeight, pSelectedXAxis.m_dMinimum, pSelectedXAxis.m_dMaximum, pSelectedXAxis, pSelectedYAxis);
						Arction.RenderingDefinitions.PointFloat ptMax = MousePositionXYToCoordinates(dMaxValueX, dMaxValueY, yValuesTop, yValuesHeight, pSelectedXAxis.m_dMinimum, pSelectedXAxis.m_dMaximum, pSelectedXAxis, pSelectedYAxis);

						minX = (int)ptMin.X;
						minY = (int)ptMin.Y;
						maxX = (int)ptMax.X;
						maxY = (int)ptMax.Y;
					}
				}
			}

			//Exit point
			OT.m_xMinCoord = minX;
			OT.m_yMinCoord = minY;
			OT.m_xMaxCoord = maxX;
			OT.m_yMaxCoord = maxY;
		}

		/// <summary>
		/// Layered layouts share one plot area, so Y is clamped to it only when clipping is on.
		/// Other layouts clamp Y to the cached Y axis segment whatever the flag is, so
		/// OT.m_selectedYAxis must not be null; callers check this before calling.
		/// </summary>
		private void             LimitYMinMaxCoordinatesToCurrentYAxis(bool bLimitInsideGraph, ref int minY, ref int maxY)
		{
			if(m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
			{
				if(bLimitInsideGraph)
				{
					ChartTools.LimitTwoValues<int>(
						m_iMarginTop + 1, 
						m_graph.GraphAreaBottom - m_iMarginBottom - 1, 
						ref minY, 
						ref maxY);
				}
			}
			else
			{
				float graphAreaSegmentMinY;
				float graphAreaSegmentHeight;
				OT.m_selectedYAxis.GetGraphSegmentTopAndHeight(out graphAreaSegmentMinY, out graphAreaSegmentHeight);

				ChartTools.LimitTwoValues<int>(
					(int)graphAreaSegmentMinY, 
					(int)(graphAreaSegmentMinY + graphAreaSegmentHeight), 
					ref minY, 
					ref maxY);
			}
		}


		/// <summary>
		/// Despite the parameter name, callers pass the current stop X. The mouse's axis value is
		/// mirrored about the X zoom origin. Example: origin 50, mouse value 80 gives range 30 and
		/// values 20..80. Returns false with both outputs 0 when no X axis is cached.
		/// </summary>
		private bool            LimitXMinMaxCoordinates(int startX, bool bLimitInsideGraph, out int minX, out int maxX)
		{
			Arction.WinForms.Charting.Axes.AxisX pSelectedXAxis = OT.m_selectedXAxis;
			if(pSelectedXAxis == null)
			{
				minX = maxX = 0;
				return false;
			}

			//Calculate range about Zoom Origin
			double value;
			pSelectedXAxis.CoordinateToValue(startX, out value, false);

			//Axis value of mouse X coordinate
			double rangeValue = Math.Abs(value - pSelectedXAxis.m_dZoomOrigin);
			// With clipping, an origin outside the axis min/max cancels the zoom. Otherwise the
			// range is shrunk to fit the nearer bound. Example: axis 0..100, origin 50, mouse
			// value 130 gives range 80, which is cut to 50 by the minimum, giving 0..100.
			if(bLimitInsideGraph)
			{
				//Mouse is completely outside axis range. Don't zoom.
				if(pSelectedXAxis.m_dZoomOrigin < pSelectedXAxis.m_dMinimum || pSelectedXAxis.m_dMaximum < pSelectedXAxis.m_dZoomOrigin)
				{
					minX = maxX = 0;
					return false;
				}

				//Calculate maximum allowed range
				if(pSelectedXAxis.m_dZoomOrigin - rangeValue < pSelectedXAxis.m_dMinimum)
				{
					rangeValue = pSelectedXAxis.m_dZoomOrigin - pSelectedXAxis.m_dMinimum;
				}
				if(pSelectedXAxis.m_dMaximum < pSelectedXAxis.m_dZoomOrigin + rangeValue)
				{
					rangeValue = (pSelectedXAxis.m_dMaximum - pSelectedXAxis.m_dZoomOrigin);
				}
			}

			//Convert range to pixel coordinates
			minX = (int)pSelectedXAxis.ValueToCoordinate(pSelectedXAxis.m_dZoomOrigin - rangeValue, false);
			maxX = (int)pSelectedXAxis.ValueToCoordinate(pSelectedXAxis.m_dZoomOrigin + rangeValue, false);

			// Sorting is needed because pixel order of the two values depends on the axis
			// direction.
			ChartTools.SortTwoValues<int>(minX, maxX, out minX, out maxX);

			return true;
		}
		
		
		/// <summary>
		/// Mirrors the stop Y value about the Y zoom origin. There is no null check on the cached Y
		/// axis; the calling modes have already required one.
		/// </summary>
		private bool            LimitYMinMaxCoordinates(int startY, bool bLimitInsideGraph, out int minY, out int maxY)
		{
			Arction.WinForms.Charting.Axes.AxisY pSelectedYAxis = OT.m_selectedYAxis;

			//Calculate range about Zoom Origin
			double value;
			pSelectedYAxis.CoordinateToValue(startY, out value);

			//Axis value of mouse Y coordinate
			double rangeValue;
			rangeValue = (value - pSelectedYAxis.m_dZoomOrigin);
			if(rangeValue < 0) rangeValue = -rangeValue;
			double maximum;
			double minimum;
			minimum = pSelectedYAxis.m_dMinimum;
			maximum = pSelectedYAxis.m_dMaximum;

			// Clipping applies in Layered layout with the limit flag and in any non-Layered
			// layout. When m_axisLayout is null, the else branch leaves the range unclipped.
			if(
				 (m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Layered && bLimitInsideGraph)
				 || 
				 (m_axisLayout != null && m_axisLayout.m_YAxesLayout != YAxesLayout.Layered)
				)
			{
				//Mouse is completely outside axis range. Don't zoom.
				if(pSelectedYAxis.m_dZoomOrigin < pSelectedYAxis.m_dMinimum || pSelectedYAxis.m_dMaximum < pSelectedYAxis.m_dZoomOrigin)
				{
					minY = maxY = 0;
					return false;
				}

				rangeValue = pSelectedYAxis.m_dZoomOrigin - value;
				if(rangeValue < 0) rangeValue = -rangeValue;

				//Calculate maximum allowed range
				if(pSelectedYAxis.m_dZoomOrigin - rangeValue < pSelectedYAxis.m_dMinimum)
				{
					minimum = pSelectedYAxis.m_dMinimum;
					maximum = pSelectedYAxis.m_dZoomOrigin + (pSelectedYAxis.m_dZoomOrigin - pSelectedYAxis.m_dMinimum);
				}
				else
				{
					minimum = pSelectedYAxis.m_dZoomOrigin - rangeValue;
					maximum = pSelectedYAxis.m_dZoomOrigin + rangeValue;
				}

				//Preserve equal range height like before value clipping
				if(pSelectedYAxis.m_dMaximum < maximum)
				{
					rangeValue = maximum - pSelectedYAxis.m_dMaximum;
					maximum = pSelectedYAxis.m_dMaximum;
					minimum = pSelectedYAxis.m_dZoomOrigin - (maximum - pSelectedYAxis.m_dZoomOrigin);
				}
			}
			else
			{
				//Allow zooming outside Y-axis range
				minimum = pSelectedYAxis.m_dZoomOrigin - rangeValue;
				maximum = pSelectedYAxis.m_dZoomOrigin + rangeValue;
			}

			//Convert range to pixel coordinates
			minY = (int)pSelectedYAxis.ValueToCoordinate(minimum);
			maxY = (int)pSelectedYAxis.ValueToCoordinate(maximum);

			ChartTools.SortTwoValues<int>(minY, maxY, out minY, out maxY);

			return true;
		}
		
		/// <summary>
		/// Does nothing unless an aspect ratio is enabled. Otherwise it rebuilds the rectangle from
		/// start and stop so its width/height equals the plot area's inner width/height, writing
		/// through the ref corners.
		/// </summary>
		private void            GetStartStopCoordinatesWithAspectRatio(int startX, int startY, int stopX, int stopY, ref int minX, ref int maxX, ref int minY, ref int maxY)
		{
			if(m_zoomPanOptions == null || m_zoomPanOptions.m_aspectRatio == null || m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off)
				return;
			
			//Calculate rectangle width and height
			double graphAreaWidth = m_graph.GraphAreaRight - m_iMarginLeft - m_iMarginRight - 2;
			double graphAreaHeight = m_graph.GraphAreaBottom - m_iMarginTop - m_iMarginBottom - 2;
			Arction.WinForms.Charting.Axes.AxisX pSelectedXAxis = m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
			Arction.WinForms.Charting.Axes.AxisY pSelectedYAxis = m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex];
			double graphRatio = graphAreaWidth / graphAreaHeight;
			double rectangleWidth = maxX - minX;
			double rectangleHeight = maxY - minY;
			// The shorter side grows to match the ratio. Example: plot 800x400 gives ratio 2; a
			// 100x100 drag becomes 200x100, and a 300x100 drag becomes 300x150.
			if(rectangleWidth < rectangleHeight * graphRatio)
			{
				rectangleWidth = rectangleHeight * graphRatio;
			}
			else
			{
				rectangleHeight = rectangleWidth / graphRatio;
			}

			//Limit rectangle height and width inside graph area
			if(m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
			{
				if(graphAreaWidth < rectangleWidth)
				{
					double ratio = graphAreaWidth / rectangleWidth;
					rectangleWidth = graphAreaWidth;
					rectangleHeight = rectangleHeight * ratio;
				}
				if(graphAreaHeight < rectangleHeight)
				{
					double ratio = graphAreaHeight / rectangleHeight;
					rectangleHeight = graphAreaHeight;
					rectangleWidth = rectangleWidth * ratio;
				}
			}

			// About-origin mode centers the rectangle on the start point; ordinary mode extends it
			// from the start point toward the stop point on each axis.
			if(m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
			{
				minX = startX - (int)(rectangleWidth / 2);
				maxX = minX + (int)rectangleWidth;
				minY = startY - (int)(rectangleHeight / 2);
				maxY = minY + (int)rectangleHeight;
			}
			else //Ordinary
			{
				if(startX < stopX)
				{
					minX = startX;
					maxX = minX + (int)rectangleWidth;
				}
				else
				{
					minX = startX - (int)rectangleWidth;
					maxX = startX;
				}
				if(startY < stopY)
				{
					minY = startY;
					maxY = minY + (int)rectangleHeight;
				}
				else
				{
					maxY = startY;
					minY = maxY - (int)rectangleHeight;
				}
			}

			//Limit min and max coordinates inside graph area
			if(m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
			{
				//Zoom about origin
				if(this.ZoomPanOptions.m_bRectangleZoomAboutOrigin)
				{
					// Hitting the left edge fixes the half-width as startX minus the edge, mirrors
					// it to the right, and derives a symmetric half-height by dividing by the
					// ratio.
					if(minX < m_iMarginLeft - 1)
					{
						minX = m_iMarginLeft - 1;
						
						//Zoom about origin
						double diff = startX - minX;
						maxX = startX + (int)diff;
						int ratio = (int)(diff / graphRatio);
						minY = startY - ratio;
						maxY = startY + ratio;
					}
					if(m_graph.GraphAreaRight - m_iMarginRight - 1 < maxX)
					{
						maxX = m_graph.GraphAreaRight - m_iMarginRight - 1;

						//Zoom about origin
						double diff = maxX - startX;
						minX = startX - (int)diff;
						int ratio = (int)(diff / graphRatio);
						minY = startY - ratio;
						maxY = startY + ratio;
					}
					// For the top and bottom edges the half-height is fixed instead, and the
					// half-width is that value times the ratio.
					if(minY < m_iMarginTop + 1)
					{
						minY = m_iMarginTop + 1;

						//Zoom about origin
						double diff = startY - minY;
						maxY = startY + (int)diff;
						int ratio = (int)(diff * graphRatio);
						minX = startX - ratio;
						maxX = startX + ratio;
					}
					if(m_graph.GraphAreaBottom - m_iMarginBottom - 1 < maxY)
					{
						maxY = m_graph.GraphAreaBottom - m_iMarginBottom - 1;

						//Zoom about origin
						double diff = maxY - startY;
						minY = startY - (int)diff;
						int ratio = (int)(diff * graphRatio);
						minX = startX - ratio;
						maxX = startX + ratio;	
					}
				}
				else //Ordinary
				{
					// Ordinary left overflow pins minX to the margin and maxX to startX, then
					// rebuilds the height from the new width, anchored at startY in the drag's
					// vertical direction.
					if(minX < m_iMarginLeft - 1)
					{
						minX = (m_iMarginLeft - 1);
						maxX = startX;
						//Calculate proper height
						rectangleWidth = maxX - minX;
						if(stopY < startY)
						{
							maxY = startY;
							minY = maxY - (int)(rectangleWidth / graphRatio);
							rectangleHeight = maxY - minY;
						}
						else
						{
							minY = startY;
							maxY = minY + (int)(rectangleWidth / graphRatio);
							rectangleHeight = maxY - minY;
						}
					}
					// Top overflow pins minY and ends the height at startY or stopY, then rebuilds
					// the width from it, anchored at startX.
					if(minY < m_iMarginTop + 1)
					{
						minY = m_iMarginTop + 1;
						//Calculate proper width
						if(stopY < startY)
						{
							maxY = startY;
						}
						else
						{
							maxY = stopY;
						}
						rectangleHeight = maxY - minY;
						if(stopX < startX)
						{
							maxX = startX;
							minX = maxX - (int)(rectangleHeight * graphRatio);
							rectangleWidth = maxX - minX;
						}
						else
						{
							minX = startX;
							maxX = minX + (int)(rectangleHeight * graphRatio);
							rectangleWidth = maxX - minX;
						}
					}
					// Right overflow pins maxX and starts the width at startX; bottom overflow
					// pins maxY and starts the height at startY or stopY.
					if(m_graph.GraphAreaRight - m_iMarginRight - 1 < maxX)
					{
						maxX = (m_graph.GraphAreaRight - m_iMarginRight - 1);
						minX = startX;
						//Calculate proper height
						rectangleWidth = maxX - minX;
						if(stopY < startY)
						{
							maxY = startY;
							minY = (int)(maxY - (rectangleWidth / graphRatio));
						}
						else
						{
							minY = startY;
							maxY = (int)(minY + (rectangleWidth / graphRatio));
						}
						rectangleHeight = maxY - minY;
					}
					if(m_graph.GraphAreaBottom - m_iMarginBottom - 1 < maxY)
					{
						maxY = (m_graph.GraphAreaBottom - m_iMarginBottom - 1);
						//Calculate proper width
						if(startY < stopY)
						{
							minY = startY;
						}
						else
						{
							minY = stopY;
						}
						rectangleHeight = maxY - minY;
						if(startX < stopX)
						{
							minX = startX;
							maxX = (int)(minX + (rectangleHeight * graphRatio));
						}
						else
						{
							maxX = startX;
							minX = (int)(maxX - (rectangleHeight * graphRatio));
						}
					}
				}
			}
		}

		/// <summary>
		/// Override default calculation results.
		/// </summary>
		/// <returns>Returns 'true' if start/stop X coordinates were reversed.</returns>
		protected bool      CalculateMinMaxCoordinatesFromMouseLocation(int startX, int stopX, int startY, int stopY, out int minX, out int maxX, out int minY, out int maxY)
		{
			// Returns true only in HorizontalAndVertical and Horizontal modes when stopX <=
			// startX; every other mode returns false. Unlike SetRectangleZoomingViewRect, the Y
			// axis here is looked up from startY.
			bool bStartAndStopReversed = false;

			// Inner plot bounds used by the final clamp when clipping is on; the X minimum uses
			// the left margin plus one pixel.
			int graphAreaMinY = m_iMarginTop + 1;
			int graphAreaMaxY = m_graph.GraphAreaBottom - m_iMarginBottom - 1;
			int graphAreaMinX = m_iMarginLeft + 1;
			int graphAreaMaxX = m_graph.GraphAreaRight - m_iMarginRight - 1;

			Arction.WinForms.Charting.Axes.AxisY axis = null;

			//Basic axis layout
			if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.HorizontalAndVertical)
			{
				ChartTools.SortTwoValues<int>(startX, stopX, out minX, out maxX);
				bStartAndStopReversed = (stopX <= startX);

				ChartTools.SortTwoValues<int>(startY, stopY, out minY, out maxY);
				axis = FindYAxisBasedOnYCoordinate(startY);
			}
			else if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.Horizontal)	//Horizontal
			{
				ChartTools.SortTwoValues<int>(startX, stopX, out minX, out maxX);
				bStartAndStopReversed = (stopX <= startX);

				minY = m_iMarginTop;
				maxY = m_graph.GraphAreaBottom - m_iMarginBottom - 1;
			}
			else if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.Vertical)	//Vertical
			{
				ChartTools.SortTwoValues<int>(startY, stopY, out minY, out maxY);
				axis = FindYAxisBasedOnYCoordinate(startY);
				// When no zoomable Y axis lies under startY, the height collapses to zero so
				// vertical zoom has no extent.
				if(axis == null)
					maxY = minY;

				minX = m_iMarginLeft;
				maxX = m_graph.GraphAreaRight - m_iMarginRight - 1;
			}
			else if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.AboutXYZoomOrigin)	//AboutXYZoomOrigin
			{
				GetMinMaxValuesAboutXYZoomOrigin(startX, stopX, out minX, out maxX);

				GetMinMaxValuesAboutXYZoomOrigin(startY, stopY, out minY, out maxY, out axis);
			}
			else if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.AboutXAxisZoomOrigin)	//AboutXAxisZoomOrigin
			{
				GetMinMaxValuesAboutXYZoomOrigin(startX, stopX, out minX, out maxX);

				ChartTools.SortTwoValues<int>(startY, stopY, out minY, out maxY);
			}
			else if(m_zoomPanOptions.m_rectangleZoomMode == RectangleZoomMode.AboutYAxisZoomOrigin)	//AboutYAxisZoomOrigin
			{
				GetMinMaxValuesAboutXYZoomOrigin(startY, stopY, out minY, out maxY, out axis);

				ChartTools.SortTwoValues<int>(startX, stopX, out minX, out maxX);
			}
			else
			{
				ChartTools.SortTwoValues<int>(startX, stopX, out minX, out maxX);
				ChartTools.SortTwoValues<int>(startY, stopY, out minY, out maxY);
			}


			//Limit zooming area inside Y-axis range
			//But not if layout is 'Layered'
			if(m_axisLayout.m_YAxesLayout != YAxesLayout.Layered && axis != null)
			{
				float graphAreaSegmentMinY;
				float graphAreaSegmentHeight;
				axis.GetGraphSegmentTopAndHeight(out graphAreaSegmentMinY, out graphAreaSegmentHeight);

				if(minY < graphAreaSegmentMinY)
					minY = (int)(graphAreaSegmentMinY);
				if(graphAreaSegmentMinY + graphAreaSegmentHeight < maxY)
					maxY = (int)(graphAreaSegmentMinY + graphAreaSegmentHeight);
			}

			//Limit min and max coordinates inside graph area
			if(m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
			{
				if(minX < graphAreaMinX)
					minX = graphAreaMinX;
				if(graphAreaMaxX < maxX)
					maxX = graphAreaMaxX;

				if(minY < graphAreaMinY)
					minY = graphAreaMinY;
				if(graphAreaMaxY < maxY)
					maxY = graphAreaMaxY;
			}

			return bStartAndStopReversed;
		}

		/// <summary>
		/// Determine min and max zooming coordinates about XY zoom origin.
		/// </summary>
		private void            GetMinMaxValuesAboutXYZoomOrigin(int startX, int stopX, out int minX, out int maxX)
		{
			Arction.WinForms.Charting.Axes.AxisX pSelectedXAxis = GetFirstVisibleAndZoomableXAxis();
			if(pSelectedXAxis != null)
			{
				//X-axis exist, zoom about X Origin
				int xZoomOriginMarkerCoord = (int)pSelectedXAxis.ValueToCoord(pSelectedXAxis.m_dZoomOrigin, true);

				minX = stopX;
				int diff = (xZoomOriginMarkerCoord - minX);
				maxX = xZoomOriginMarkerCoord + diff;

				if(maxX < minX)
				{
					//Swap
					int temp = maxX;
					maxX = minX;
					minX = temp;
				}
			}
			else
			{
				//No X-axis, no X-zooming
				ChartTools.SortTwoValues<int>(startX, stopX, out minX, out maxX);
			}
		}


		

		/// <summary>
		/// Y counterpart: the axis is found from startY, stopY is mirrored about that axis's
		/// zoom-origin pixel, and the axis is returned so the caller can clip to its segment.
		/// </summary>
		private void            GetMinMaxValuesAboutXYZoomOrigin(int startY, int stopY, out int minY, out int maxY, out Arction.WinForms.Charting.Axes.AxisY pSelectedYAxis)
		{
			pSelectedYAxis = FindYAxisBasedOnYCoordinate(startY);
			
			if(pSelectedYAxis != null)
			{
				//Y-axis exist, zoom about Y Origin
				int yZoomOriginMarkerCoord = (int)pSelectedYAxis.ValueToCoordinate(pSelectedYAxis.m_dZoomOrigin);

				minY = stopY;
				int diff = (yZoomOriginMarkerCoord - minY);
				maxY = yZoomOriginMarkerCoord + diff;

				if(maxY < minY)
				{
					//Swap
					int temp = maxY;
					maxY = minY;
					minY = temp;
				}
			}
			else
			{
				//No Y-axis, no Y-zooming
				ChartTools.SortTwoValues<int>(startY, stopY, out minY, out maxY);
			}
		}



		/// <summary>
		/// Returns the first zoomable visible X axis, or the first zoomable hidden one if none is
		/// visible. Returns null when no axis allows zooming or the list is null.
		/// </summary>
		private Arction.WinForms.Charting.Axes.AxisX GetFirstVisibleAndZoomableXAxis()
		{
			Arction.WinForms.Charting.Axes.AxisX selectedXAxis = null;
			IList<Arction.WinForms.Charting.Axes.AxisX> axes = m_listXAxes;
			foreach(Arction.WinForms.Charting.Axes.AxisX axis in axes ?? new Arction.WinForms.Charting.Axes.AxisX[] { })
			{
				if(axis.m_bZoomingEnabled)
				{
					if(axis.m_bVisible)
					{
						selectedXAxis = axis;
						break;
					}
					else if(selectedXAxis == null)
					{
						selectedXAxis = axis;
					}
				}
			}
			return selectedXAxis;
		}


		/// <summary>
		/// Layered layouts ignore the coordinate and use the same visible-first rule as the X
		/// lookup. Other layouts return the first zoomable axis whose segment contains the
		/// coordinate, both ends inclusive, or null.
		/// </summary>
		private Arction.WinForms.Charting.Axes.AxisY		FindYAxisBasedOnYCoordinate(int yCoordinate)
		{
			Arction.WinForms.Charting.Axes.AxisY selectedAxis = null;

			float graphAreaSegmentTop;
			float graphAreaSegmentHeight;
			IList<Arction.WinForms.Charting.Axes.AxisY> axes = m_listYAxes;
			foreach(Arction.WinForms.Charting.Axes.AxisY axis in axes ?? new Arction.WinForms.Charting.Axes.AxisY[] { })
			{
				if(axis.m_bZoomingEnabled)
				{
					//'Layered' axes layout
					if(m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
					{
						if(axis.m_bVisible)
						{
							selectedAxis = axis;
							break;
						}
						else if(selectedAxis == null)
						{
							selectedAxis = axis;
						}
					}
					else //Each Y-axis has its own area
					{
						axis.GetGraphSegmentTopAndHeight(out graphAreaSegmentTop, out graphAreaSegmentHeight);
						if(graphAreaSegmentTop <= yCoordinate && yCoordinate <= graphAreaSegmentTop + graphAreaSegmentHeight)
						{
							selectedAxis = axis;
							break;	//this is the target Y-axis that defines mouse Y-movement
						}
					}
				}
			}
			return selectedAxis;
		}

		/// <summary>
		/// Show or hide all legend boxes series bullets from all series Legend boxes.
		/// </summary>
		private void                 CheckBulletLegendStates(bool bShow, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY indexToCheck)
		{
			// The bullet collection is found through the series' m_iLegendBoxIndex; nothing
			// happens when the series is null or there are no legend boxes.
			if(indexToCheck != null && m_listLegendBoxes != null && 0 < m_listLegendBoxes.Count)
			{
				//Show or hide bullets on collection that belongs to SeriesXY
				m_listLegendBoxes[indexToCheck.m_iLegendBoxIndex].ShowHideBulletsOnCollection(bShow, indexToCheck);
			}
		}

		/// <summary>
		/// Limits mouse coordinates inside visible graph area.
		/// </summary>
		private void        LimitMouseCoordinatesInVisibleView(ref int gLeft, ref int gTop, out bool bLeft, out bool bRight, out bool bTop, out bool bBottom)
		{
			// Clamps the point to the inner plot area, from margin plus one to the far edge minus
			// margin minus one, and reports which edges clamped. Example: left margin 40 and gLeft
			// 10 give gLeft 41 with bLeft set.
			bLeft = bRight = bTop = bBottom = false;
			//Limit mouse coordinates inside visible graph area.
			if(gLeft < m_iMarginLeft + 1)
			{
				gLeft = m_iMarginLeft + 1;
				bLeft = true;
			}

			if(gTop < m_iMarginTop + 1)
			{
				gTop = m_iMarginTop + 1;
				bTop = true;
			}

			int graphAreaMaxX = m_graph.GraphAreaRight - m_iMarginRight;
			int graphAreaMaxY = m_graph.GraphAreaBottom - m_iMarginBottom;
			if(graphAreaMaxX - 1 < gLeft)
			{
				gLeft = graphAreaMaxX - 1;
				bRight = true;
			}
			if(graphAreaMaxY - 1 < gTop)
			{
				gTop = graphAreaMaxY - 1;
				bBottom = true;
			}
		}

		private void     EnableOnlyOwnParentMouseIndicator(List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> listSeries, Arction.WinForms.Charting.SeriesXY.Band band, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY seriesXY, MouseItemBase.ObjectMouseState selectedParentObjectState)
		{
			//Show and enable indicator of found mouse-queried object.
			//Only one object's indicator is allowed to show and enable state
			if(m_activeMouseItem.Item == null || band.MouseState == MouseItemBase.ObjectMouseState.Resize || band.m_bIndicateParentItemOverBand)
			{
				//Hide only for parent series. Band that is also series
				if(m_activeMouseItem.Item != band && m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY && !listSeries.Contains(m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY))
				{
					listSeries.Add(m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY);
				}
				m_activeMouseItem.Item = band;
			}

			//Hide
			//Only show indicator of specific item
			foreach(Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series in listSeries)
			{
				// Every listed series other than the active item goes idle, and bands among them
				// have their indicate-parent flag cleared.
				if(series != ActiveMouseItem)
				{
					SetMousedItemToIdle(series);
					//Clear flag
					if(series is Arction.WinForms.Charting.SeriesXY.Band)
						(series as Arction.WinForms.Charting.SeriesXY.Band).m_bIndicateParentItemOverBand = false;
				}
			}
			//Hide indicator if mouse is not over seriesXYLine
			if(seriesXY != band && seriesXY != ActiveMouseItem)
			{
				SetMousedItemToIdle(seriesXY);
				//Update member variable
				if(seriesXY.ParentMouseState != MouseItemBase.ObjectMouseState.None)
				{
					seriesXY.ParentMouseState = selectedParentObjectState;
				}
			}
		}

		/// <summary>
		/// Set Y-axis mouse indicator state.
		/// </summary>
		private bool                 SetYAxisMouseIndicatorState(MouseEventArgs mouseArgs, MouseEventType mouseEvent, bool bUpdateSeriesState)
		{
			// Returns false without a graph. Otherwise it returns true when an axis is in a
			// non-None mouse state or a series drop target was found.
			if(m_graph == null)
				return false;

			bool bReturnValue = false;
			bool bShowDirectionCursor = false;
			bool bShowMoveCursor = false;

			//Only one object's indicator is allowed to show and enable state
			IList<Arction.WinForms.Charting.Axes.AxisY> axes = m_listYAxes;
			foreach(Arction.WinForms.Charting.Axes.AxisY axis in axes ?? new Arction.WinForms.Charting.Axes.AxisY[] { })
			{
				// The active axis is skipped while its mouse state is None; every other axis gets
				// this mouse event.
				if(ActiveMouseItem == axis && axis.MouseState == MouseItemBase.ObjectMouseState.None)
					continue;

				axis.MoveMouse(mouseArgs, mouseEvent, MouseChartingTools.mousePosition, true, bUpdateSeriesState, false);

				// While the active series is being dragged, an axis that accepts drops, is a drop
				// target and is not the series' own Y axis requests the Hand cursor; any other
				// axis requests the move-cursor handling.
				if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
				{
					Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series = m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
					//Drag should be visible always
					if(series.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						//Allow also series dragging for these...
						if(axis.m_bAllowSeriesDragDrop && axis.SeriesDropState == Arction.WinForms.Charting.Axes.AxisXYBase.SeriesDropStates.Target && axis != series.AssignedYAxis)
						{
							bShowDirectionCursor = true;
						}
						else
						{
							bShowMoveCursor = true;
						}
					}
				}

				// Axes are visited in list order, so the last one in a non-None state ends up as
				// the active item. The map is flagged changed when that axis was already active
				// before or is being dragged.
				if(axis.MouseState != MouseItemBase.ObjectMouseState.None)
				{
					m_activeMouseItem.Item = axis;
					bReturnValue = true;	//items can be a part of shape or series shape
					if(axis.PreviousMouseState != MouseItemBase.ObjectMouseState.None || axis.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						if(m_map != null)
							m_map.m_bMapChanged = true;
					}
				}
			}

			// Hand takes priority when both cursor requests were raised by different axes.
			if(bShowDirectionCursor)
			{
				SetControlCursor(MouseCursors.Hand);
				bReturnValue = true;
			}
			else if(bShowMoveCursor)
			{
				//Special handling if mouse is inside visible graph area
				int x = m_graph.axisPixelX;
				int y = m_graph.axisPixelY;
				if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.ConstantLine)
				{
					if(m_graph.IsMouseOver(x, y))
					{
						//Show HSplit, i.e. vertical moving
						SetControlCursor(MouseCursors.HSplit);
					}
				}
				else if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.Band)
				{
					if(m_graph.IsMouseOver(x, y))
					{
						//Show band specific cursor
						(m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.Band).SetProperCursor();
					}
				}
				else
				{
					MouseItemBase pItem = m_activeMouseItem.Item as MouseItemBase;
					if(pItem != null && pItem.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						if(m_graph.Cursor != MouseCursors.No)
						{
							if(pItem is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
							{
								if((pItem as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).m_bDisableDragging)
									SetControlCursor(MouseCursors.No);
							}
							else
								SetControlCursor(MouseCursors.No);
						}
					}
				}
			}
			return bReturnValue;
		}

		/// <summary>
		/// Same flow as the Y-axis version, except that drop targets are compared with the series'
		/// assigned X axis and the No cursor is set without first checking the current cursor.
		/// </summary>
		private bool                 SetXAxisMouseIndicatorState(MouseEventArgs mouseArgs, MouseEventType mouseEvent, bool bUpdateSeriesState)
		{
			if(m_graph == null)
				return false;

			bool bReturnValue = false;
			bool bShowDirectionCursor = false;
			bool bShowMoveCursor = false;

			//Only one object's indicator is allowed to show and enable state
			IList<Arction.WinForms.Charting.Axes.AxisX> axes = m_listXAxes;
			foreach(Arction.WinForms.Charting.Axes.AxisX axis in axes ?? new Arction.WinForms.Charting.Axes.AxisX[] { })
			{
				if(ActiveMouseItem == axis && axis.MouseState == MouseItemBase.ObjectMouseState.None)
					continue;

				axis.MoveMouse(mouseArgs, mouseEvent, MouseChartingTools.mousePosition, true, bUpdateSeriesState, false);

				if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
				{
					Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series = m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
					//Drag should be visible always
					if(series.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						if(axis.m_bAllowSeriesDragDrop && axis.SeriesDropState == Arction.WinForms.Charting.Axes.AxisXYBase.SeriesDropStates.Target && axis != series.AssignedXAxis)
						{
							bShowDirectionCursor = true;
						}
						else
						{
							bShowMoveCursor = true;
						}
					}
				}

				if(axis.MouseState != MouseItemBase.ObjectMouseState.None)
				{
					m_activeMouseItem.Item = axis;
					bReturnValue = true;	//items can be a part of shape or series shape
					if(axis.PreviousMouseState != MouseItemBase.ObjectMouseState.None || axis.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						if(m_map != null)
							m_map.m_bMapChanged = true;
					}
				}
			}

			if(bShowDirectionCursor)
			{
				SetControlCursor(MouseCursors.Hand);
				bReturnValue = true;
			}
			else if(bShowMoveCursor)
			{
				//Special handling if mouse is inside visible graph area
				int x = m_graph.axisPixelX;
				int y = m_graph.axisPixelY;
				if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.ConstantLine)
				{
					if(m_graph.IsMouseOver(x, y))
					{
						//Show HSplit
						SetControlCursor(MouseCursors.HSplit);
					}
				}
				else if(m_activeMouseItem.Item is Arction.WinForms.Charting.SeriesXY.Band)
				{
					if(m_graph.IsMouseOver(x, y))
					{
						//Show band specific cursor
						(m_activeMouseItem.Item as Arction.WinForms.Charting.SeriesXY.Band).SetProperCursor();
					}
				}
				else
				{
					MouseItemBase pItem = m_activeMouseItem.Item as MouseItemBase;
					if(pItem != null && pItem.MouseState == MouseItemBase.ObjectMouseState.Drag)
					{
						if(pItem is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
						{
							if((pItem as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).m_bDisableDragging)
								SetControlCursor(System.Windows.Forms.Cursors.No);
						}
						else
							SetControlCursor(System.Windows.Forms.Cursors.No);
					}
				}
			}
			return bReturnValue;
		}
	}
	#endregion
}
