/*
 * Routes a mouse move over the XY view to whichever chart object or gesture should react to it,
 * and returns true once something takes the move. When no zoom or pan is in progress, the item
 * already held in VB.Item first continues its interaction. The other interactive objects are then
 * hit-tested in a fixed priority order, stopping at the first one HandleMouseMoveAction accepts. A
 * rectangle zoom rebuilds its preview shapes from the stored start point, and a pan shifts the
 * axes once the move passes a threshold. Remaining moves fall to series, to cursors and
 * annotations behind series, and to map item hover.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.SeriesBase;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Titles;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	public partial class ViewXY : ViewBase
	{
		#region Mouse Handling (Event handlers)

		/// <summary>
		/// Returns false early when B or its m_rd is null, or when the pointer reports the same
		/// coordinate. Otherwise it returns true as soon as an object, zoom or pan consumes the
		/// move, and at the end it returns whatever IDD reports.
		/// </summary>
		protected override bool MouseMoved(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (B == null || B.m_rd == null)
			{
				return false;
			}

			// The base handler runs before the same-coordinate check, so it sees every move,
			// including repeated coordinates.
			base.MouseMoved(eventArguments, eventType, chart);

			// Negation of m_bMouseIsOverGraph, passed unchanged to every HandleMouseMoveAction
			// call below.
			bool bOutSide = !m_bMouseIsOverGraph;

			//Get mouse position relative to chart
			int iChartMouseX = chart.VAB;
			int iChartMouseY = chart.WAB;

			// When MoveOnSameCoordinate returns true for these coordinates, the method returns
			// false without hit-testing or updating any zoom or pan.
			if (MoveOnSameCoordinate(iChartMouseX, iChartMouseY))
			{
				return false;
			}

			// Holds the item that is mid-interaction, if any. Every later hit-test loop skips it
			// so it is not handled twice in one move, and the series pass may also set it.
			MouseItemBase oMousedItemButNotDragged = null;

			//Count objects
			int iCount2 = B.JW.Count;

			// Objects are only hit-tested while no gesture is active. During a rectangle zoom or
			// pan, the move goes to the gesture blocks below instead.
			if (LEB == ZoomInProgressType.None)
			{
				if (VB.Item is MouseItemBase)
				{
					MouseItemBase oMousedItem = VB.Item as MouseItemBase;

					// Any state other than IdleMouseOver, Idle or Release counts as an ongoing
					// interaction, so the held item gets the move first. If HandleMouseMoveAction
					// declines it, VB.Item is cleared and normal hit-testing continues.
					if (oMousedItem.K != MouseItemBase.ObjectMouseState.IdleMouseOver &&
						oMousedItem.K != MouseItemBase.ObjectMouseState.Idle &&
						oMousedItem.K != MouseItemBase.ObjectMouseState.Release)
					{
						oMousedItemButNotDragged = oMousedItem;

						if (HandleMouseMoveAction(eventArguments, bOutSide, oMousedItem))
						{
							if (VB.Item is SeriesBaseXY)
							{
								SeriesBaseXY latestMouseSeries = VB.Item as SeriesBaseXY;
								// OFB keeps the series only while it is in the Drag state. Only
								// then is the chart manager told of the move, and the method
								// returns without the XY drag and non-drag event calls.
								if (latestMouseSeries.K == MouseItemBase.ObjectMouseState.Drag)
								{
									OFB = latestMouseSeries;
								}
								else
								{
									OFB = null;
								}

								if (B.m_chartManager != null && OFB != null)
								{
									B.m_chartManager.LogMouseMove(B, this, latestMouseSeries, new PointInt(iChartMouseX, iChartMouseY));
									return true;
								}
								else
								{
									// EventsXYNonDragMode runs only when EventsXYDragMode returns
									// false.
									if (!EventsXYDragMode(eventArguments, eventType, bOutSide))
									{
										EventsXYNonDragMode(eventArguments, eventType, bOutSide);
									}
								}
							}
							else if (VB.Item is Axes.AxisX)
							{
								Axes.AxisX latestMouseAxisX = VB.Item as Axes.AxisX;
								// For an X axis in the OB.B state, ID is false on a linear scale
								// and otherwise true only when m_dMinimum is zero or more. Both
								// this branch and the OB.C/OB.F branch set m_map.II when a map
								// exists.
								if (latestMouseAxisX.PE == Axes.AxisXYBase.OB.B)
								{
									if (m_map != null)
									{
										m_map.II = true;
									}

									if (latestMouseAxisX.m_scaleType == AxisScaleType.Linear)
									{
										latestMouseAxisX.ID = false;
									}
									else
									{
										latestMouseAxisX.ID = (0.0 <= latestMouseAxisX.m_dMinimum);
									}
								}
								else if (latestMouseAxisX.PE == Axes.AxisXYBase.OB.C || latestMouseAxisX.PE == Axes.AxisXYBase.OB.F)
								{
									if (m_map != null)
									{
										m_map.II = true;
									}

									m_autoLabelLocator.BIC();
								}
							}
							else if (VB.Item is Axes.AxisY)
							{
								Axes.AxisY latestMouseAxisY = VB.Item as Axes.AxisY;
								if (latestMouseAxisY.PE == Axes.AxisXYBase.OB.B)
								{
									if (m_map != null)
									{
										m_map.II = true;
									}

									if (latestMouseAxisY.m_scaleType == AxisScaleType.Linear)
									{
										latestMouseAxisY.ID = false;
									}
									else
									{
										// A non-linear Y axis compares m_dMinimum with
										// m_dZeroLogClamp rather than with zero. For example, a
										// minimum of 0.001 with a clamp of 0.01 gives true.
										latestMouseAxisY.ID = (latestMouseAxisY.m_dMinimum <= latestMouseAxisY.m_dZeroLogClamp);
									}
								}
								else if (latestMouseAxisY.PE == Axes.AxisXYBase.OB.F || latestMouseAxisY.PE == Axes.AxisXYBase.OB.C)
								{
									if (m_map != null)
									{
										m_map.II = true;
									}

									m_autoLabelLocator.BIC();
								}
							}

							// Any accepted move of the held item ends the method here, whatever
							// the item's type.
							return true;
						}
						else
						{
							VB.Item = null;
						}
					}
					else if (oMousedItem.K == MouseItemBase.ObjectMouseState.Idle)
					{
						VB.Item = null;
					}
				}

				// From here the checks run in priority order, and the first object whose
				// HandleMouseMoveAction returns true ends the method. An object tested earlier
				// therefore wins over one tested later at the same point.
				if (B.m_title != null)
				{
					if (B.m_title.m_bVisible &&
						B.m_title.m_bMouseInteraction)
					{
						if (oMousedItemButNotDragged != B.m_title)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, B.m_title))
							{
								return true;
							}
						}
					}
				}

				// The scroll bar check receives the held item as well, and a true result ends the
				// method like the other checks.
				if (HandleScrollBarsMouseMove(eventArguments, bOutSide, oMousedItemButNotDragged))
				{
					return true;
				}

				if (m_legendBox != null)
				{
					// QB and RB are cleared on every move while a legend box exists, before its
					// visibility check, so they never carry values from an earlier move.
					m_legendBox.QB = null;
					m_legendBox.RB = null;

					if (m_legendBox.m_bVisible &&
						m_legendBox.m_bMouseInteraction)
					{
						if (oMousedItemButNotDragged != m_legendBox)
						{
							//Check if series marker should be highlighted
							bool bHighLightChanged = false;
							// Legend-text highlighting is evaluated only when highlighting is
							// enabled and the legend box itself is in the IdleMouseOver state.
							if (m_legendBox.m_bHighlightSeriesWhenMouseOverTitle &&
								m_legendBox.K == MouseItemBase.ObjectMouseState.IdleMouseOver)
							{
								IList<SeriesBaseXY> vecSeries = GetAll2DSeries();

								bool bLegendMouseOverText = false;
								// B.ACB is saved, held at -1 for the whole highlight loop, and
								// restored after it, so any code called inside the loop sees -1.
								int iBoundTo = B.ACB;
								B.ACB = -1;
								foreach (SeriesBaseXY oSeries2D in vecSeries)
								{
									// The explicit cast requires every series from GetAll2DSeries
									// to convert to LegendBoxMouseObject; otherwise it throws
									// InvalidCastException.
									LegendBoxMouseObject oTitle2D = (LegendBoxMouseObject)oSeries2D;
									bool bWasSeriesHighlighted = false;
									bool bIsSeriesHighlighted = false;
									SeriesBaseXY oSeries = oTitle2D.C as SeriesBaseXY;
									if (oSeries != null)
									{
										//Was series higlighted?
										bWasSeriesHighlighted = oSeries.TE;
										//Set series highlight during legend text mouse-over or remove highlight.
										if (oTitle2D.F(iChartMouseX, iChartMouseY, m_legendBox, this))
										{
											// One matching series is enough to mark the legend
											// text as hovered, but the loop still visits every
											// series so the rest lose their highlight.
											oSeries.SetHighlight();
											bHighLightChanged = true;
											bLegendMouseOverText = true;
										}
										else
										{
											oSeries.RemoveHighlight();
											// Removing a highlight counts as a change only if TE
											// actually flipped, so repeated moves over legend area
											// without text report no change.
											if (bWasSeriesHighlighted != oSeries.TE)
											{
												bHighLightChanged = true;
											}
										}

										//Is series highlighted?
										bIsSeriesHighlighted = oSeries.TE;
									}

									// HighLightSeriesInChart is called only when TE changes. When
									// oSeries is null both flags stay false, so nothing is called
									// for it.
									if (bWasSeriesHighlighted != bIsSeriesHighlighted)
									{
										HighLightSeriesInChart(bIsSeriesHighlighted, oSeries);
									}
								}
								B.ACB = iBoundTo;

								// Hovering any legend text ends the method before the legend box's
								// own HandleMouseMoveAction. The legend only becomes VB.Item when
								// no item is held.
								if (bLegendMouseOverText)
								{
									//Update legend mouse item state
									m_legendBox.L = m_legendBox.K;
									if (VB.Item == null)
									{
										VB.Item = m_legendBox;
									}

									return true;
								}
							}

							// Even when the legend box declines the move, a highlight change alone
							// returns true, so the objects after it are not tested on this move.
							if (HandleMouseMoveAction(eventArguments, bOutSide, m_legendBox))
							{
								if (bHighLightChanged)
								{
									m_legendBox.M = true;
								}

								return true;
							}
							else if (bHighLightChanged)
							{
								return true;
							}
						}
					}
				}

				// Tile layers are scanned from last to first, so a later layer's legend wins where
				// legends overlap. Hidden layers and layers of type Null or Satellite are skipped.
				if (m_map != null && m_map.m_listTileLayers != null && 0 < m_map.m_listTileLayers.Count)
				{
					for (int i = m_map.m_listTileLayers.Count - 1; 0 <= i; i--)
					{
						TileLayer tileLayer = m_map.m_listTileLayers[i];
						if (tileLayer.m_bVisible && tileLayer.m_layerType != TileLayer.LayerType.Null && tileLayer.m_layerType != TileLayer.LayerType.Satellite)
						{
							Maps.FenteToLegendBox legendBox = tileLayer.m_fenteToConfig.m_fenteToLegendBox;
							if (legendBox.m_bVisible && legendBox.m_bMouseInteraction)
							{
								if (HandleMouseMoveAction(eventArguments, bOutSide, legendBox))
								{
									return true;
								}
							}
						}
					}
				}

				if (B.ZX != null)
				{
					Annotations.AnnotationXY annotationXY = B.ZX;
					// The ZX and EY annotations have m_bMouseInteraction enabled only for the
					// length of their check, and O cleared afterwards either way. When they
					// decline the move, their state is also forced to Idle.
					annotationXY.m_bMouseInteraction = true;
					if (HandleMouseMoveAction(eventArguments, bOutSide, annotationXY))
					{
						annotationXY.m_bMouseInteraction = false;
						annotationXY.O = false;
						return true;
					}
					annotationXY.m_bMouseInteraction = false;
					annotationXY.O = false;
					annotationXY.K = MouseItemBase.ObjectMouseState.Idle;
				}

				if (B.EY != null)
				{
					Annotations.AnnotationXY annotationXY = B.EY;
					annotationXY.m_bMouseInteraction = true;
					if (HandleMouseMoveAction(eventArguments, bOutSide, annotationXY))
					{
						annotationXY.m_bMouseInteraction = false;
						annotationXY.O = false;
						return true;
					}
					annotationXY.m_bMouseInteraction = false;
					annotationXY.O = false;
					annotationXY.K = MouseItemBase.ObjectMouseState.Idle;
				}

				// All Y axes are tested before any X axis, so a Y axis wins where the two overlap.
				// An accepted axis in any state other than OB.A sets m_map.II when a map exists.
				if (m_listYAxes != null)
				{
					foreach (Axes.AxisY latestMouseAxisY in m_listYAxes)
					{
						if (latestMouseAxisY.m_bVisible &&
							latestMouseAxisY != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, latestMouseAxisY))
							{
								if (latestMouseAxisY.PE != Axes.AxisXYBase.OB.A && m_map != null)
								{
									m_map.II = true;
								}

								return true;
							}
						}
					}
				}
				if (m_listXAxes != null)
				{
					foreach (Axes.AxisX latestMouseAxisX in m_listXAxes)
					{
						if (latestMouseAxisX.m_bVisible &&
							latestMouseAxisX != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, latestMouseAxisX))
							{
								if (latestMouseAxisX.PE != Axes.AxisXYBase.OB.A && m_map != null)
								{
									m_map.II = true;
								}

								return true;
							}
						}
					}
				}

				//Check top titles
				int iCount = ZB.Count;
				// Title lists are scanned from last to first in the order top, left, right, bottom
				// and floating, and entries whose L is null are skipped.
				for (int i_title = iCount - 1; 0 <= i_title; i_title--)
				{
					//When dragging, do not check dragged object
					if (ZB[i_title].L != null)
					{
						Titles.TitleBase oTitle = ZB[i_title].L;
						if (oTitle.m_bVisible &&
							oTitle != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oTitle))
							{
								return true;
							}
						}
					}
				}

				//Check left titles
				int iCount4 = OEB.Count;
				for (int i_title = iCount4 - 1; 0 <= i_title; i_title--)
				{
					//When dragging, do not check dragged object
					if (OEB[i_title].L != null)
					{
						Titles.TitleBase oTitle = OEB[i_title].L;
						if (oTitle.m_bVisible &&
							oTitle != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oTitle))
							{
								return true;
							}
						}
					}
				}

				//Check right titles
				int iCount7 = REB.Count;
				for (int i_title = iCount7 - 1; 0 <= i_title; i_title--)
				{
					//When dragging, do not check dragged object
					if (REB[i_title].L != null)
					{
						Titles.TitleBase oTitle = REB[i_title].L;
						if (oTitle.m_bVisible &&
							oTitle != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oTitle))
							{
								return true;
							}
						}
					}
				}

				//Check bottom titles
				int iCount5 = PEB.Count;
				for (int i_title = iCount5 - 1; 0 <= i_title; i_title--)
				{
					//When dragging, do not check dragged object
					if (PEB[i_title].L != null)
					{
						Titles.TitleBase oTitle = PEB[i_title].L;
						if (oTitle.m_bVisible &&
							oTitle != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oTitle))
							{
								return true;
							}
						}
					}
				}

				//Check floating titles
				int iCount6 = QEB.Count;
				for (int i_title = iCount6 - 1; 0 <= i_title; i_title--)
				{
					//When dragging, do not check dragged object
					if (QEB[i_title].L != null)
					{
						Titles.TitleBase oTitle = QEB[i_title].L;
						if (oTitle.m_bVisible &&
							oTitle != oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oTitle))
							{
								return true;
							}
						}
					}
				}

				//Check front annotations
				//Count objects
				iCount2 = B.JW.Count;
				// Only annotations with m_bBehind false are tested here, from last to first. Those
				// with m_bBehind true wait until after the series pass.
				for (int i = iCount2 - 1; 0 <= i; i--)
				{
					Annotations.AnnotationXY oPointer = B.JW[i];

					if (oPointer.m_bVisible &&
						!oPointer.m_bBehind &&
						oPointer != oMousedItemButNotDragged)
					{
						if (HandleMouseMoveAction(eventArguments, bOutSide, oPointer))
						{
							return true;
						}
					}
				}

				// When a cursor is held in VB.Item, only that cursor is tested. Otherwise every
				// cursor is tested, and this list runs first to last, unlike most lists here.
				if (VB.Item is LineSeriesCursor)
				{
					LineSeriesCursor cursor = VB.Item as LineSeriesCursor;
					if (cursor.m_bVisible &&
						(cursor != oMousedItemButNotDragged) &&
						!cursor.m_bBehind &&
						HandleMouseMoveAction(eventArguments, bOutSide, cursor))
					{
						return true;
					}
				}
				else
				{
					int count1 = m_listCursors.Count;
					for (int i = 0; i < count1; i++)
					{
						LineSeriesCursor oCursor = m_listCursors[i];

						//Check that item is visible because can be dragged
						if (oCursor.m_bVisible &&
							(oCursor != oMousedItemButNotDragged) &&
							!oCursor.m_bBehind)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, oCursor))
							{
								return true;
							}
						}
					}
				}

				//Chart event markers
				iCount = m_listChartEventMarkers.Count;
				// Chart-level event markers come before series event markers. The object casts
				// make these comparisons by reference rather than through any overloaded operator.
				for (int i = iCount - 1; 0 <= i; i--)
				{
					if (m_listChartEventMarkers[i].m_bVisible)
					{
						if ((System.Object)m_listChartEventMarkers[i] != (System.Object)oMousedItemButNotDragged)
						{
							if (HandleMouseMoveAction(eventArguments, bOutSide, m_listChartEventMarkers[i]))
							{
								return true;
							}
						}
					}
				}

				//Loop all line-like series
				IList<PointLineSeriesBase> allLineSeries = GetAllLineSeries();
				// Series event markers are tested for line series, then stock series, then
				// high-low series, with each marker list scanned from last to first.
				foreach (PointLineSeriesBase oLineSeries in allLineSeries)
				{
					iCount = oLineSeries.m_listSeriesEventMarkers.Count;
					for (int i = iCount - 1; 0 <= i; i--)
					{
						if (oLineSeries.m_listSeriesEventMarkers[i].m_bVisible)
						{
							if ((System.Object)oLineSeries.m_listSeriesEventMarkers[i] != (System.Object)oMousedItemButNotDragged)
							{
								if (HandleMouseMoveAction(eventArguments, bOutSide, oLineSeries.m_listSeriesEventMarkers[i]))
								{
									return true;
								}
							}
						}
					}
				}

				foreach (StockSeries stockSeries in m_listStockStickSeries)
				{
					iCount = stockSeries.m_listSeriesEventMarkers.Count;
					for (int i = iCount - 1; 0 <= i; i--)
					{
						if (stockSeries.m_listSeriesEventMarkers[i].m_bVisible)
						{
							if ((System.Object)stockSeries.m_listSeriesEventMarkers[i] != (System.Object)oMousedItemButNotDragged)
							{
								if (HandleMouseMoveAction(eventArguments, bOutSide, stockSeries.m_listSeriesEventMarkers[i]))
								{
									return true;
								}
							}
						}
					}
				}

				IList<HighLowSeriesBase> allHighLowSeries = GetAllHighLowSeries();
				foreach (HighLowSeriesBase oHighlowSeries in allHighLowSeries)
				{
					iCount = oHighlowSeries.m_listSeriesEventMarkers.Count;
					for (int i = iCount - 1; 0 <= i; i--)
					{
						if (oHighlowSeries.m_listSeriesEventMarkers[i].m_bVisible)
						{
							if ((System.Object)oHighlowSeries.m_listSeriesEventMarkers[i] != (System.Object)oMousedItemButNotDragged)
							{
								if (HandleMouseMoveAction(eventArguments, bOutSide, oHighlowSeries.m_listSeriesEventMarkers[i]))
								{
									return true;
								}
							}
						}
					}
				}
			}
			// During a rectangle zoom, each move stores the current point and rebuilds the preview
			// shapes, and every path through this block returns true.
			if (LEB == ZoomInProgressType.BoundsZoomInProgress)
			{
				#region Rectangle Zoom
				bool bLeftBoundOutsideOfGraph = false;
				bool bTopBoundOutsideOfGraph = false;
				bool bRightBoundOutsideOfGraph = false;
				bool bBottomBoundOutsideOfGraph = false;

				// With m_bRectangleZoomLimitInsideGraph, LimitRectangleZoomInsideGraph may adjust
				// the pointer coordinates by reference before they are stored.
				if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
				{
					LimitRectangleZoomInsideGraph(ref iChartMouseX, ref iChartMouseY,
						out bLeftBoundOutsideOfGraph,
						out bTopBoundOutsideOfGraph,
						out bRightBoundOutsideOfGraph,
						out bBottomBoundOutsideOfGraph);
				}

				m_pointMouseZoomCurrent = new PointInt(iChartMouseX, iChartMouseY);

				// Both shapes are cleared first, so a path that builds neither leaves no earlier
				// preview in place.
				EFB = null;
				FFB = null;

				// Dragging left of the start point takes the zoom-out path unless the
				// right-to-left action is RectangleZoomIn. A drag with equal X counts as left to
				// right.
				var leftToRightZoom = (m_pointMouseZoomStart.X <= m_pointMouseZoomCurrent.X);
				if (m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomAction.RectangleZoomIn &&
					leftToRightZoom == false)
				{
					//The user has dragged the mouse to the left on the chart, which indicates zooming out

					PointFloat[] points1;
					PointFloat[] points2;
					// With m_bRectangleZoomAboutOrigin, the rectangle is mirrored about the axes'
					// zoom origin pixel, so the pointer sets one edge and the opposite edge lies
					// the same distance past the origin.
					if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
					{
						//Find the y-axis that contains the start position y of the zoomed rectangle mouse pointer point
						Axes.AxisY r_oAxisYFromMassMoveStart = null;
						// Uses the first zoom-enabled Y axis whose graph segment contains the
						// start Y, with the top inclusive and the bottom exclusive. If none
						// matches, the aspect-ratio Y axis index picks one.
						foreach (Axes.AxisY oAxisY in m_listYAxes)
						{
							if (oAxisY.m_bZoomingEnabled)
							{
								float top;
								float height;
								oAxisY.GetGraphSegmentTopAndHeight(out top, out height);

								if (top <= (float)m_pointMouseZoomStart.Y && (float)m_pointMouseZoomStart.Y < top + height)
								{
									r_oAxisYFromMassMoveStart = oAxisY;
									break;
								}
							}
						}

						if (r_oAxisYFromMassMoveStart == null)
						{
							r_oAxisYFromMassMoveStart = m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex];
						}

						var axisX = m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
						var y0PxCoord = r_oAxisYFromMassMoveStart.ValueToCoord(r_oAxisYFromMassMoveStart.m_dZoomOrigin);
						var x0PxCoord = axisX.ValueToCoord(axisX.m_dZoomOrigin);

						var r_dLeftTemp = 0;
						var r_dRightTemp = 0;
						var r_dTopTemp = 0;
						var r_dBottomTemp = 0;
						if (m_zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.Both)
						{
							// Example: an origin x0 of 300 with the pointer at 250 gives an offset
							// of 50, so left is 250 and right is 350. Vertically, top is y0 plus
							// the offset and bottom lies twice the offset below it.
							var dPixelsXOffset = (int)System.Math.Abs(x0PxCoord - iChartMouseX);
							var dPixelsYOffset = (int)System.Math.Abs(y0PxCoord - iChartMouseY);

							if (iChartMouseX < x0PxCoord)
							{
								r_dLeftTemp = iChartMouseX;
								r_dRightTemp = r_dLeftTemp + 2 * dPixelsXOffset;
							}
							else
							{
								r_dRightTemp = iChartMouseX;
								r_dLeftTemp = r_dRightTemp - 2 * dPixelsXOffset;
							}

							r_dTopTemp = (int)(y0PxCoord + dPixelsYOffset);
							r_dBottomTemp = r_dTopTemp - 2 * dPixelsYOffset;
						}
						else if (m_zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.Horizontal)
						{
							var dPixelsXOffset = (int)System.Math.Abs(x0PxCoord - iChartMouseX);

							if (iChartMouseX < x0PxCoord)
							{
								r_dLeftTemp = iChartMouseX;
								r_dRightTemp = r_dLeftTemp + 2 * dPixelsXOffset;
							}
							else
							{
								r_dRightTemp = iChartMouseX;
								r_dLeftTemp = r_dRightTemp - 2 * dPixelsXOffset;
							}

							// A horizontal-only zoom spans the plot height between the margins.
							// With m_iMarginTop 20, m_iMarginBottom 30 and RZ 400, bottom is 20
							// and top is 20 + 400 - 20 - 30 - 1 = 369.
							r_dBottomTemp = m_iMarginTop;
							r_dTopTemp = m_iMarginTop + B.RZ - m_iMarginTop - m_iMarginBottom - 1;
						}
						else
						{
							// A vertical-only zoom mirrors the Y edges the same way and spans the
							// width between the left and right margins, using SZ.
							var dPixelsYOffset = (int)System.Math.Abs(y0PxCoord - iChartMouseY);
							r_dTopTemp = (int)(y0PxCoord + dPixelsYOffset);
							r_dBottomTemp = r_dTopTemp - 2 * dPixelsYOffset;
							r_dLeftTemp = m_iMarginLeft;
							r_dRightTemp = m_iMarginLeft + B.SZ - m_iMarginLeft - m_iMarginRight - 1;
						}

						// points1 lists both diagonals as corner pairs. points2 walks the outline
						// and repeats the first corner at the end to close it.
						points1 = new PointFloat[4] {
							  new PointFloat(r_dLeftTemp, r_dBottomTemp)
							, new PointFloat(r_dRightTemp, r_dTopTemp)
							, new PointFloat(r_dLeftTemp, r_dTopTemp)
							, new PointFloat(r_dRightTemp, r_dBottomTemp) };

						points2 = new PointFloat[5] {
							  new PointFloat(r_dLeftTemp, r_dBottomTemp)
							, new PointFloat(r_dRightTemp, r_dBottomTemp)
							, new PointFloat(r_dRightTemp, r_dTopTemp)
							, new PointFloat(r_dLeftTemp, r_dTopTemp)
							, new PointFloat(r_dLeftTemp, r_dBottomTemp) };
					}
					else
					{
						// Without the origin option, the rectangle runs between the zoom start
						// point and the pointer, using the same diagonal and outline layout.
						points1 = new PointFloat[4] {
							  new PointFloat(iChartMouseX, iChartMouseY)
							, new PointFloat(m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y)
							, new PointFloat(iChartMouseX, m_pointMouseZoomStart.Y)
							, new PointFloat(m_pointMouseZoomStart.X, iChartMouseY) };

						points2 = new PointFloat[5] {
							  new PointFloat(iChartMouseX, iChartMouseY)
							, new PointFloat(m_pointMouseZoomStart.X, iChartMouseY)
							, new PointFloat(m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y)
							, new PointFloat(iChartMouseX, m_pointMouseZoomStart.Y)
							, new PointFloat(iChartMouseX, iChartMouseY) };
					}

					// On zoom-out GFB is emptied. HFB starts at the first outline X, takes the
					// smaller Y of the first diagonal as its top, and uses that diagonal's X span
					// as its width.
					FFB = B.m_rd.ZG(points1, true, m_zoomPanOptions.m_zoomOutRectLine, true, false);
					EFB = B.m_rd.ZG(points2, false, m_zoomPanOptions.m_zoomOutRectLine, true, false);
					GFB = System.Drawing.RectangleF.Empty;
					HFB = new RectangleF(points2[0].X, System.Math.Min(points1[0].Y, points1[1].Y), points1[1].X - points1[0].X, System.Math.Abs(points1[1].Y - points1[0].Y));
				}
				else
				{
					#region RectangleZoomIn

					//Zooming in with the dragged rectangle.
					int left, right, top, bottom;
					// GetRectangleZoomBounds derives the four edges from the start and current
					// points and returns the inverted flag used by the aspect-ratio path.
					var r_bGraphIsInverted = GetRectangleZoomBounds(m_pointMouseZoomStart.X, m_pointMouseZoomCurrent.X, m_pointMouseZoomStart.Y, m_pointMouseZoomCurrent.Y,
						out left,
						out right,
						out top,
						out bottom);

					// A zero-height rectangle empties both preview rectangles and returns, unless
					// the Y axes are layered. EFB and FFB are already null at this point.
					if (top == bottom && m_axisLayout.m_YAxesLayout != YAxesLayout.Layered)
					{
						GFB = RectangleF.Empty;
						HFB = RectangleF.Empty;
						return true;
					}

					// With the Ignore setting, GFB is the pixel rectangle between the edges. For
					// example, left 100, right 180, top 40 and bottom 90 give a width of 80 and a
					// height of 50.
					if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == RectangleAspectRatio.Ignore)
					{
						//Absolute zooming
						GFB = new RectangleF(left, top, right - left, bottom - top);
						HFB = RectangleF.Empty;
						EFB = B.m_rd.IH(GFB, m_zoomPanOptions.m_zoomRectLine);
					}
					else
					{
						// The aspect-ratio path needs both configured axis indexes in range. If
						// either is out of range, GFB and HFB keep their values and only EFB,
						// already cleared, differs.
						if (m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex < m_listXAxes.Count && 0 <= m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex &&
							m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex < m_listYAxes.Count && 0 <= m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex)
						{
							//Maintain axis aspect ratio
							AxisX oXAxis = null;
							AxisY oYAxis = null;
							double dYValue1, dYValue2;
							double dXValue1, dXValue2;
							GetAxisAspectPixelSizes(left, top, right, bottom, out dYValue1, out dYValue2, out dXValue1, out dXValue2, r_bGraphIsInverted, out oXAxis, out oYAxis);

							float r_top2, r_height2;
							oYAxis.GetGraphSegmentTopAndHeight(out r_top2, out r_height2);
							// The first corner uses the larger Y pixel and the second the smaller,
							// and the two resulting points give GFB's origin and size.
							var boundValue1 = GetValueFromPixel(dXValue1, Math.Max(dYValue1, dYValue2), r_top2, r_height2, oXAxis.m_dMinimum, oXAxis.m_dMaximum, oXAxis, oYAxis);
							var boundValue2 = GetValueFromPixel(dXValue2, Math.Min(dYValue1, dYValue2), r_top2, r_height2, oXAxis.m_dMinimum, oXAxis.m_dMaximum, oXAxis, oYAxis);

							GFB = new RectangleF(new System.Drawing.PointF(boundValue1.X, boundValue1.Y), new System.Drawing.SizeF(boundValue2.X - boundValue1.X, boundValue2.Y - boundValue1.Y));
							// GFB is kept at least 3 by 3: a width of 2 or less becomes 3, a
							// negative height is flipped with Y moved up by it, and a height under
							// 3 becomes 3. For example, Y 100 with height -20 becomes Y 80 with
							// height 20.
							if (GFB.Width <= 2.0f)
							{
								GFB.Width = 3.0f;
							}
							if (GFB.Height < 0)
							{
								GFB.Height = -GFB.Height;
								GFB.Y -= GFB.Height;
							}
							if (GFB.Height < 3.0f)
							{
								GFB.Height = 3.0f;
							}

							EFB = B.m_rd.IH(GFB, m_zoomPanOptions.m_zoomRectLine);
							HFB = RectangleF.Empty;
						}
					}
					#endregion
				}

				//Notify the changes from the bounds.
				B.ChildPropertyChanged(this, this, 0, "");

				return true;
				#endregion
			}
			// Panning measures from the stored start point, with deltaX as start minus pointer and
			// deltaY as pointer minus start. For example, start (100, 100) and pointer (95, 104)
			// give deltaX 5 and deltaY 4.
			if (LEB == ZoomInProgressType.PanningInProgress)
			{
				#region Drag/Pan
				//Calculate deltas
				var deltaX = m_pointPanStart.X - iChartMouseX;
				var deltaY = iChartMouseY - m_pointPanStart.Y;

				int deltaAbsX = deltaX;
				if (deltaX < 0)
				{
					deltaAbsX = -deltaX;
				}

				int deltaAbsY = deltaY;
				if (deltaY < 0)
				{
					deltaAbsY = -deltaY;
				}

				// Panning starts once either absolute delta reaches m_iMousePanThreshold; a
				// threshold of 5 starts it in the example above. After that, IFB keeps it running
				// for smaller deltas. Below the threshold, or without axis lists, the move falls
				// through to series hit-testing.
				if (IFB == true ||
					deltaAbsX >= m_zoomPanOptions.m_iMousePanThreshold ||
					deltaAbsY >= m_zoomPanOptions.m_iMousePanThreshold)
				{
					//Panning starts
					if (m_listXAxes != null && m_listYAxes != null)
					{
						IFB = true;
						// PanAxisXY receives new lists holding the same axes, so any change it
						// makes to the lists themselves leaves m_listXAxes and m_listYAxes
						// untouched.
						List<AxisX> listXAxes = new List<AxisX>(m_listXAxes);
						List<AxisY> listYAxes = new List<AxisY>(m_listYAxes);

						PanAxisXY(deltaX, deltaY, listXAxes, listYAxes);

						// The map receives the raw pointer coordinates, not the deltas, plus
						// direction flags taken from m_panDirection.
						var bPanHorizontally = m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Horizontal;
						var bPanVertically = m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Vertical;
						if (m_map != null)
						{
							m_map.IYB(iChartMouseX, bPanHorizontally, iChartMouseY, bPanVertically);
						}

						// Axis segment rectangles are recomputed after every pan step, but the
						// graph left sides and widths only when UEB is false.
						ComputeAxisSegmentsRectangles();

						if (!UEB)
						{
							ComputeGraphLeftSidesForAxes();
							ComputeGraphWidthForAxes();
						}

						if (m_map != null)
						{
							m_map.PI = null;
						}

						return true;
					}
				}
				#endregion
			}

			// Every visible series is tested, and unlike the earlier checks this loop does not
			// stop at the first hit. The held item counts as a hit without its
			// HandleMouseMoveAction being called.
			IList<SeriesBaseXY> vecAllSeries = B.BQC();

			var r_bHandled = false;
			var r_oListAffected = new List<SeriesBaseXY>(vecAllSeries.Count);

			Band r_pointBandToBeSet = null;
			SeriesBaseXY r_pointSeriesToBeSet = null;

			for (int i = 0; i < vecAllSeries.Count; i++)
			{
				SeriesBaseXY oSeries = vecAllSeries[i];

				if (oSeries.m_bVisible)
				{
					if ((System.Object)oSeries == (System.Object)oMousedItemButNotDragged ||
						HandleMouseMoveAction(eventArguments, bOutSide, oSeries))
					{
						r_bHandled = true;

						// The first series hit becomes the one to set and, when nothing is held,
						// the held item too. The first hit Band with ZU set is tracked separately.
						if (r_pointSeriesToBeSet == null)
						{
							r_pointSeriesToBeSet = oSeries;

							if (oMousedItemButNotDragged == null)
							{
								oMousedItemButNotDragged = oSeries;
							}
						}

						if (r_pointBandToBeSet == null &&
							oSeries is Band &&
							(oSeries as Band).ZU)
						{
							r_pointBandToBeSet = (oSeries as Band);

							if (oMousedItemButNotDragged == null)
							{
								oMousedItemButNotDragged = oSeries;
							}
						}

						// Other hit series that are not Idle are collected so their states can be
						// reset below.
						if (oSeries != r_pointSeriesToBeSet &&
							oSeries != r_pointBandToBeSet &&
							oSeries.K != MouseItemBase.ObjectMouseState.Idle)
						{
							r_oListAffected.Add(oSeries);
						}
					}
				}
			}

			// A hit Band takes precedence, passing the collected series, the band and the first
			// hit series with IdleMouseOver to SetNonDragModeMouseStatuses.
			if (r_pointBandToBeSet != null)
			{
				SetNonDragModeMouseStatuses(r_oListAffected, r_pointBandToBeSet, r_pointSeriesToBeSet, MouseItemBase.ObjectMouseState.IdleMouseOver);
				return true;
			}

			// Otherwise the first hit series becomes VB.Item when none is held, and every
			// collected series except WB is set idle.
			if (r_pointSeriesToBeSet != null)
			{
				if (VB.Item == null)
				{
					VB.Item = r_pointSeriesToBeSet;
				}

				foreach (SeriesBaseXY single in r_oListAffected)
				{
					if (single != WB)
					{
						ViewBase.SetMousedItemToIdle(single);
					}
				}

				// If VB.Item is held by a different item, the first hit series is set back to
				// Idle.
				if (r_pointSeriesToBeSet != VB.Item)
				{
					r_pointSeriesToBeSet.K = MouseItemBase.ObjectMouseState.Idle;
				}

				return true;
			}

			//Handled - but does nothing
			if (r_bHandled == true)
			{
				return true;
			}

			#region Check cursors behind series
			// Cursors with m_bBehind set are tested only after the series, so a series over them
			// wins. The held-cursor and all-cursors cases mirror the front cursor check.
			if (VB.Item is LineSeriesCursor)
			{
				LineSeriesCursor cursor = VB.Item as LineSeriesCursor;
				if (cursor.m_bVisible &&
					(cursor != oMousedItemButNotDragged) &&
					cursor.m_bBehind &&
					HandleMouseMoveAction(eventArguments, bOutSide, cursor))
				{
					return true;
				}
			}
			else
			{
				int count1 = m_listCursors.Count;
				for (int i = 0; i < count1; i++)
				{
					LineSeriesCursor oCursor = m_listCursors[i];
					//Check that item is visible because can be dragged
					if (oCursor.m_bVisible &&
						(oCursor != oMousedItemButNotDragged) &&
						oCursor.m_bBehind)
					{
						if (HandleMouseMoveAction(eventArguments, bOutSide, oCursor))
						{
							return true;
						}
					}
				}
			}
			#endregion

			#region Check annotations behind series
			// Uses iCount2, which holds the None branch recount or, during a zoom or pan, the
			// count taken at the start of the method.
			for (int i = iCount2 - 1; 0 <= i; i--)
			{
				Annotations.AnnotationXY oPointer = B.JW[i];

				if (oPointer.m_bVisible &&
					oPointer.m_bBehind &&
					(oPointer != oMousedItemButNotDragged))
				{
					if (HandleMouseMoveAction(eventArguments, bOutSide, oPointer))
					{
						return true;
					}
				}
			}
			#endregion

			// The map item under the mouse is read before the hover check, so the old and new map
			// items can be compared afterwards. Without a map there is no previous map item.
			var r_mouseOverMapItem = m_map != null ? m_map.PI : null;
			var r_bMouseOverItems = IDD(eventArguments);

			// If the map item changed from one item to another, RXB gets the old item and QXB the
			// new one. Going from none to an item calls only QXB, and from an item to none only
			// RXB.
			if (m_map != null)
			{
				if (m_map.PI != null)
				{
					if (r_mouseOverMapItem != null && r_mouseOverMapItem != m_map.PI)
					{
						m_map.RXB(r_mouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
						m_map.QXB(m_map.PI, m_map.m_iMouseOverMapItemLayer);
					}
					else if (r_mouseOverMapItem == null)
					{
						m_map.QXB(m_map.PI, m_map.m_iMouseOverMapItemLayer);
					}
				}
				else
				{
					if (r_mouseOverMapItem != null)
					{
						m_map.RXB(r_mouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
					}
				}
			}

			// The map handling above does not affect the result, which comes only from IDD.
			return r_bMouseOverItems;
		}

		#endregion
	}
}
