/*
 * Renders the high-low series attached to one X axis, the event markers of a series, and routes
 * bar series rendering by bar orientation. RenderAreaRangeSeriesPrivate gathers area, line and
 * point draw items from each series' scale chunks. It picks one clipping rectangle from the
 * segment, the Y axes layout and the scale cycle, and submits the items to QAB in this order:
 * areas, extension gradient, lines, points. It then calls
 * RenderSeriesEventMarkersToRenderContextPrivate for the same series, and
 * DrawHighlightForHighLowSeries is called between QAB.KB and QAB.LB in the area path. The methods
 * share QAB, m_viewXY and the KS and JS fields.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Arction.RenderingDefinitions;

using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.SeriesXY;
using Arction.Wpf.BindableCharting.Views;
using Arction.Wpf.BindableCharting.Views.ViewXY;

namespace Arction.Wpf.BindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener
	{
		/// <summary>
		/// Renders event markers of the series into current render context. 
		/// </summary>
		/// <param name="surfaceScale">Surface scale</param>
		/// <param name="segmentScale">Segment scale</param>
		/// <param name="series">Series to use.</param>
		/// <param name="targetSurface">Index of the rendering target surface.</param>
		/// <remarks>
		/// Call this method to render event markers of one series to existing render context.
		/// </remarks>
		void RenderSeriesEventMarkersToRenderContextPrivate(double surfaceScale, double segmentScale, SeriesBaseXY series, int targetSurface)
		{
			// When GWD returns false for the view, YDC is called with the view, as the inner
			// comment says, before the axis checks below use the series.
			if(!series.GWD(m_viewXY))
			{
				//Use viewXY default axis
				series.YDC(m_viewXY);
			}
			// The Y axis check runs before the X axis check. A series that fails either check
			// throws ChartException, so nothing of it is drawn.
			if(!m_viewXY.RRE(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Chart doesn't have specified Y axis, index: ", false);
			}
			if(!m_viewXY.SRE(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Chart doesn't have specified X axis, index: ", false);
			}

			// Returns without drawing when either NB or MB is null. Segment geometry is read from
			// NB just below, and MB is compared with prevAxisX further down.
			if(series.NB == null || series.MB == null)
			{
				return;
			}
			float segmentTop;
			float segmentHeight;
			// segmentTop and segmentHeight come from NB once and are passed unchanged to every
			// marker's IUC call.
			series.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

			// Both flags are passed by reference into every IUC call and only read after the loop,
			// so each problem is reported at most once per call, however many markers hit it.
			bool hasInvalidResolverData = false;
			bool hasInvalidResolverSeries = false;
			
			// Text items are not drawn per marker: ULD appends them to one of these two lists, and
			// each list is submitted as one batch after the loop.
			List<BatchTextDrawItem> textItemsToDrawWithoutClipping = new List<BatchTextDrawItem>();
			List<BatchTextDrawItem> textItemsToDrawWithClipping = new List<BatchTextDrawItem>();
			
            // Only PointLineSeriesBase and StockSeries supply markers; any other series keeps this
            // empty list and the method ends with nothing drawn. A null marker list is replaced by
            // an empty array so Count is safe. isCyclicX is taken from point line series only and
            // stays false for stock series.
            IList<SeriesEventMarker> listEventMarkers = new List<SeriesEventMarker>();
			QD seriesIterator = null;
			bool isCyclicX = false; 
            if (series is PointLineSeriesBase) 
			{
                PointLineSeriesBase plSeries = series as PointLineSeriesBase;
				listEventMarkers = plSeries.m_listSeriesEventMarkers ?? new SeriesEventMarker[] { };
                seriesIterator = new QD(plSeries.UGC);
				isCyclicX = plSeries.MMB;
	        }
	        else if (series is StockSeries) 
			{
                StockSeries stockSeries = series as StockSeries;
                listEventMarkers = stockSeries.m_listSeriesEventMarkers ?? new SeriesEventMarker[]{};
				seriesIterator = new QD(stockSeries.UGC);
			}

            if (listEventMarkers.Count > 0) 
			{
				// The clipping rectangle is read once from QAB.XB, before any marker passes a
				// rectangle to QAB.YB, and is reused for every clipped marker and the clipped text
				// batch.
				RectangleF segmentClippingRect = QAB.XB();
				// For example KS 800, QZ 60 and SZ 20 give widthGraph 720, segmentLeft 60 and
				// segmentRight 780; ICD may change all three through ref.
				int widthGraph = KS - QZ - SZ;

				float segmentLeft = QZ;
				float segmentRight = KS - SZ;

				AxisX prevAxisX = null;
				double AxisXToPixelX_coefA = 0;
				double AxisXToPixelX_coefB = 0;
				double XToPixelX_coefB_ratio = 0;

				// prevAxisX is still null here and MB was checked non-null above, so this branch
				// is taken on every call. ICD sets prevAxisX, the X conversion coefficients and
				// XToPixelX_coefB_ratio that each IUC call receives.
				if (series.MB != prevAxisX)
				{
                    ICD(series, surfaceScale, segmentScale, targetSurface, ref widthGraph, ref segmentLeft, ref segmentRight, out prevAxisX, ref AxisXToPixelX_coefA, ref AxisXToPixelX_coefB, out XToPixelX_coefB_ratio);
				}

				foreach (SeriesEventMarker eventMarker in listEventMarkers)
				{
					bool hasY2;
					float xPixel;
					float y1Pixel;
					float y2Pixel;
					// YDC is called with the series whenever F or H of the marker is null, before
					// IUC uses the marker.
					if (eventMarker.F == null || eventMarker.H == null)
					{
						eventMarker.YDC(series);
					}
					// When IUC returns false the marker is skipped. When it returns true it has
					// given an x pixel and one or two y pixels, and hasY2 decides whether a second
					// shape is drawn at y2Pixel on the same x.
					if (eventMarker.IUC(seriesIterator, m_viewXY, series, prevAxisX, surfaceScale, segmentScale, targetSurface, 1, 
                        widthGraph, segmentLeft, segmentRight,
                        segmentTop, segmentHeight, XToPixelX_coefB_ratio, AxisXToPixelX_coefA, AxisXToPixelX_coefB,
                        isCyclicX, ref hasInvalidResolverData, ref hasInvalidResolverSeries, out hasY2, out xPixel, out y1Pixel, out y2Pixel))
					{
						// When m_bClipInsideGraph is false, QAB.YB gets Rectangle.Empty and text
						// goes to the unclipped list. Otherwise it gets the segment rectangle and
						// text goes to the clipped list. The rectangle is passed per marker
						// because ULD draws with whatever rectangle was passed last.
						if (eventMarker.m_bClipInsideGraph == false)
						{
							QAB.YB(Rectangle.Empty);
							this.ULD<SeriesMarkerPointShapeStyle>(xPixel, y1Pixel, eventMarker, targetSurface, ref textItemsToDrawWithoutClipping, false);
							if (hasY2)
							{
								this.ULD<SeriesMarkerPointShapeStyle>(xPixel, y2Pixel, eventMarker, targetSurface, ref textItemsToDrawWithoutClipping, false);
							}
						}
						else
						{
							QAB.YB(segmentClippingRect);
							this.ULD<SeriesMarkerPointShapeStyle>(xPixel, y1Pixel, eventMarker, targetSurface, ref textItemsToDrawWithClipping, false);
							if (hasY2)
							{
								this.ULD<SeriesMarkerPointShapeStyle>(xPixel, y2Pixel, eventMarker, targetSurface, ref textItemsToDrawWithClipping, false);
							}
						}
					}
				}
				// The unclipped batch goes first, then the clipped batch. Each one passes its own
				// rectangle to QAB.YB again, because the last marker in the loop may have left the
				// other one set.
				if (0 < textItemsToDrawWithoutClipping.Count)
				{
					QAB.YB(Rectangle.Empty);
					QAB.WB(textItemsToDrawWithoutClipping);
				}
				if (textItemsToDrawWithClipping.Count > 0)
				{
					QAB.YB(segmentClippingRect);
					QAB.WB(textItemsToDrawWithClipping);
				}

				// Both problems are sent through KIC as Information messages rather than thrown,
				// so the markers that did resolve stay drawn.
				if(hasInvalidResolverData)
				{
					KIC(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, "Invalid series resolver data for one of series' event markers.", "", false, null);
				}
				if(hasInvalidResolverSeries)
				{
					KIC(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, "Series is not trackable, therefore, cannot provide event markers for it.", "", false, null);
				}
			}
        }
              
        /// <summary>
        /// Renders the area range series assigned to one X axis.
        /// </summary>
        /// <param name="prevAxisX">X axis whose series are rendered.</param>
        /// <param name="surfaceScale">Surface scale</param>
        /// <param name="segmentScale">Segment scale</param>
        /// <param name="targetSurface">Index of the rendering target surface.</param>
        /// <param name="drawScale">Scale used for the draw items.</param>
        /// <param name="cycleIndex">Cycle index.</param>
        /// <param name="bForceRenderHidden">Render also series that are not visible.</param>
        void RenderAreaRangeSeriesPrivate(AxisX prevAxisX, double surfaceScale, double segmentScale, int targetSurface, double drawScale, int cycleIndex, bool bForceRenderHidden)
        {
			// With no QAB, or with no high-low series on this X axis, the method returns before
			// the final QAB.NB and full-chart rectangle at its end.
			if(QAB == null)
			{
				return;
			}

            IList<HighLowSeriesBase> listSeries = m_viewXY.GetHighLowSeriesOfAxisX(prevAxisX);
            if(listSeries.Count < 1)
            {
                return;
            }

			RectangleF segmentRect;

	        // Target surface 0 takes UK as the segment rectangle and any other index takes VK.
	        if(targetSurface == 0)
	        {
				segmentRect = prevAxisX.UK;
	        }
	        else
	        {
				segmentRect = prevAxisX.VK;
	        }

	        // Layered is assumed when the view has no axis layout object.
	        YAxesLayout yAxesLayoutTemp = YAxesLayout.Layered;
	        if(m_viewXY.m_axisLayout != null)
            {
                yAxesLayoutTemp = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            int iSegmentIndex;
            bool intoLayered;
            foreach (HighLowSeriesBase seriesXY in listSeries)
            {
                // When F or H is null, YDC is called with the view, for visible and hidden series
                // alike, before the visibility test.
                if(seriesXY.F == null || seriesXY.H == null)
                {
                    seriesXY.YDC(m_viewXY);
                }
                // A hidden series is rendered only when bForceRenderHidden is set.
                if(seriesXY.m_bVisible || bForceRenderHidden)
                {
                    // A series with null NB, or with ZLB set, is skipped entirely, event markers
                    // included.
                    if(seriesXY.NB != null && !seriesXY.ZLB)
                    {
	                    if(!seriesXY.GWD(m_viewXY))
	                    {
		                    seriesXY.YDC(m_viewXY);
	                    }

                        if(!m_viewXY.RRE(seriesXY))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Chart doesn't have specified Y axis, index: ", false);
                        }
						if(!m_viewXY.SRE(seriesXY))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Chart doesn't have specified X axis, index: ", false);
						}
                        // The segment index is NB's position in m_listYAxes, or -1 when the list
                        // is null or lacks NB. Layered forces 0, so only Stacked and Segmented
                        // layouts can skip a series whose Y axis is not listed.
                        iSegmentIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(seriesXY.NB) : -1;
                        intoLayered = (yAxesLayoutTemp == YAxesLayout.Layered);
                        if(intoLayered)
                           iSegmentIndex = 0;

                        if(0 <= iSegmentIndex)
                        {
							//Series is visible.

	                        bool isReversed = seriesXY.MB.m_bReversed;
                            // The six lists collect items across all scale chunks, so each kind is
                            // submitted once per series, after every chunk has been processed.
                            List<global::A.SC> listDrawItemsAreaHigh = new List<global::A.SC>();
                            List<global::A.SC> listDrawItemsAreaLow = new List<global::A.SC>();

                            List<global::A.SC> listDrawItensLineHigh = new List<global::A.SC>();
                            List<global::A.SC> listDrawItensLineLow = new List<global::A.SC>();
                            
                            List<global::A.SC> listDrawPointsLow = new List<global::A.SC>();
                            List<global::A.SC> listDrawPointsHigh = new List<global::A.SC>();

	                        double cycleOriginDelta = 0;
							List<HighLowSeriesBase.UG> listScaleChunks;
	                        // cycleOriginDelta stays 0 and is passed to both YWD and TGC.
	                        listScaleChunks = seriesXY.YWD(surfaceScale, segmentScale, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, drawScale, 1, cycleOriginDelta);
                            for(int ii= 0; ii<listScaleChunks.Count; ii++)
                            {
                                // A chunk whose A is null adds no areas or lines, but the point
                                // step below still runs for it.
                                DrawColumnForArea[] areaDrawItems = listScaleChunks[ii].A;
                                if(areaDrawItems != null)
                                {
                                    List<global::A.SC> areasTemp = null;

									// FC returns the high area items and gives the low area items
									// through areasTemp. Its flag argument is true when either WNB
									// or XNB is set.
									List<global::A.SC> aTemp = QAB.FC(
										areaDrawItems, 
                                        seriesXY.SNB, 
                                        seriesXY.RNB, 
                                        isReversed, 
                                        seriesXY.WNB || seriesXY.XNB,
                                        seriesXY.m_fill.m_color,
                                        seriesXY.m_fillReverse.m_color,
                                        out areasTemp);
									
									// Add to other list of area drawing items
									listDrawItemsAreaHigh.AddRange(aTemp);
                                    listDrawItemsAreaLow.AddRange(areasTemp);
                  	
                            		// SB returns two entries, index 0 for the low line and index 1
                            		// for the high line, and either may be null as the checks
                            		// below show.
                            		if (seriesXY.m_bLineVisible || seriesXY.m_bLineVisibleLow )
                            		{
                                        bool bLine3DVisibleHigh = seriesXY.m_bLineVisible;
				                        bool bLine3DVisibleLow = seriesXY.m_bLineVisibleLow;
                                        // Get line drawing items
                                        List<global::A.SC> listDrawItemsLines =
                                            QAB.SB(areaDrawItems,
                                            bLine3DVisibleLow, bLine3DVisibleHigh,
                                            seriesXY.m_lineStyleLow,
                                            seriesXY.m_lineStyle);

                                        // Low line drawing item may be null
                                        if(listDrawItemsLines[0] != null)
                                        {
                                            listDrawItensLineLow.Add(listDrawItemsLines[0]);
                                        }
                                        
                                        // High line drawing item may be null
                                        if(listDrawItemsLines[1] != null)
                                        {
                                            listDrawItensLineHigh.Add(listDrawItemsLines[1]);
                                        }   
                                    }
                                }

								//Add points rendering.
								if(seriesXY.m_bPointsVisibleHigh == true || seriesXY.m_bPointsVisibleLow == true)
								{
                                    // Points are built only when at least one side is marked
                                    // visible and at least one point style exists.
                                    if(seriesXY.m_pointStyleHigh != null || seriesXY.m_pointStyleLow != null)
                                    {
										PointFloat[] points = null;
										int[] iEnumPointState = null;
										// TGC returns the high points and gives the low points and
										// per-point states through out parameters. A null return
										// adds no points for this chunk.
										PointFloat[] pointsHigh = seriesXY.TGC(surfaceScale, segmentScale, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, drawScale, 1, out points, cycleOriginDelta, out iEnumPointState);
										if(pointsHigh != null)
										{
											PointShapeStyle pointStyleLowToDraw;
											if(seriesXY.m_bPointsVisibleLow == true)
											{
												// An AreaSeries never draws low points, even with
												// m_bPointsVisibleLow set, because its low style is
												// forced to null.
												pointStyleLowToDraw = seriesXY is AreaSeries ? null : seriesXY.m_pointStyleLow;
											}
											else
											{
												//Point style low not visible.
												pointStyleLowToDraw = null;
											}

											PointShapeStyle pointStyleHighToDraw;

											if(seriesXY.m_bPointsVisibleHigh == true)
											{
												pointStyleHighToDraw = seriesXY.m_pointStyleHigh;
											}
											else
											{
												//High point not visible.
												pointStyleHighToDraw = null;
											}

											// The cast to global::A.TG throws InvalidCastException
											// for a series that is not of that type.
											PointColoringTarget coloring = ((global::A.TG)seriesXY).ZGC;

											if(pointStyleLowToDraw != null)
											{
												listDrawPointsLow.Add(QAB.BC(points, ExtensionsClass.TC(pointStyleLowToDraw), coloring, iEnumPointState));
											}
											if(pointStyleHighToDraw != null)
											{
												listDrawPointsHigh.Add(QAB.BC(pointsHigh, ExtensionsClass.TC(pointStyleHighToDraw), coloring, iEnumPointState));
											}
										}
                                    }
								}
							}

                            float segmentTop;
                            float segmentHeight;
                            seriesXY.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);


							// The clip starts as the whole segment and may be narrowed twice. When
							// the scale cycle step applies, its result replaces any stack
							// narrowing, because it intersects with segmentRect, not with the
							// stacked rectangle.
							RectangleF clippingRect = segmentRect;

							if(seriesXY.m_bLimitYToStackSegment == true)
							{
								// For example segmentRect (50, 20, 700, 500) with segmentTop 200
								// and segmentHeight 150 gives a clip of (50, 200, 700, 150) after
								// the intersection.
								if( yAxesLayoutTemp == YAxesLayout.Stacked
                                || yAxesLayoutTemp == YAxesLayout.Segmented )
								{
									//Clip to bounds of segment.
									RectangleF clipByOuterRectangleStacked = new RectangleF(segmentRect.Left, segmentTop, segmentRect.Width, segmentHeight);

									clipByOuterRectangleStacked.Intersect(segmentRect);

									clippingRect = clipByOuterRectangleStacked;
								}
							}

							// The cycle clip applies only on surface 0, when DRC returns true and
							// WK is a valid index into ZK.A.
							if(targetSurface == 0 && prevAxisX.DRC(targetSurface) && 0 <= prevAxisX.WK && prevAxisX.WK < prevAxisX.ZK.A.Count)
							{
								//Clip to scale cycle region.
								global::A.ZH cyclingSection = prevAxisX.ZK.A[prevAxisX.WK];
								RectangleF scaledCyclingRegion = cyclingSection.J;

								// For example a region at X 100, width 200, with gap 10 becomes
								// width 210. On a reversed axis X moves to 90, so the widening
								// goes left instead of right.
								if(seriesXY.m_bContinuousOverScaleBreak && 0 <= cyclingSection.I)
								{
									float gap = prevAxisX.LL[cyclingSection.I].m_fGap;
									scaledCyclingRegion.Width += gap;
									if(prevAxisX.m_bReversed == true)
									{
										scaledCyclingRegion.X -= gap;
									}
								}

								//Clipping rect may pass outside segment.
								scaledCyclingRegion.Intersect(segmentRect);

								clippingRect = scaledCyclingRegion;
							}

							// The high areas below are drawn with this clipping rectangle.
							QAB.YB(clippingRect);

							global::A.SC baseRectangleGradient = null;
							
							// The extension gradient item exists only when CLB is non-null.
							if(seriesXY.CLB != null)
							{
		                        baseRectangleGradient = RMD(seriesXY, surfaceScale, segmentScale, segmentTop, segmentHeight);
							}

                            // isAreaSeries is false for plain area range series, which take the
                            // direct QAB.HB path below.
                            bool isAreaSeries = seriesXY.XNB || seriesXY.WNB;

							// Area series take one of two paths. Unless PAB.A equals
							// global::A.PC.J with a gradient present, shapes, gradient and
							// highlight are drawn between QAB.KB and QAB.LB. Otherwise each item
							// gets a solid brush and the gradient waits for the full-chart
							// rectangle step below.
							if(0 < listDrawItemsAreaHigh.Count)
							{
								if(isAreaSeries == false)
								{
									//Area Range Series - No need to calculate intersections, use easiest way.
									QAB.HB(listDrawItemsAreaHigh);
								}
								else if(PAB.A != global::A.PC.J || baseRectangleGradient == null)
								{
									QAB.KB();
										
									//Render area
									DrawShapeStructures(listDrawItemsAreaHigh);

									//Apply extension gradient to area
									if(baseRectangleGradient != null)
									{
										QAB.MB(baseRectangleGradient);
									}

									QAB.LB();
									DrawHighlightForHighLowSeries(seriesXY, false);
								}
								else
								{
									//Separate areas per color absolutely
									foreach(global::A.SC areaItem in listDrawItemsAreaHigh)
									{
										// Each high area item gets a new SolidBrush of m_fill,
										// replacing its brush; the low areas below use
										// m_fillReverse.
										areaItem.J = new SolidBrush(seriesXY.m_fill.m_color);
									}
									QAB.HB(listDrawItemsAreaHigh);
								}
							}
							

							if(0 < listDrawItemsAreaLow.Count)
							{
								// clippingRect is passed again so the low areas get the same
								// rectangle as the high areas, whatever the high path left set.
								QAB.YB(clippingRect);

								if(isAreaSeries == false)
								{
									QAB.HB(listDrawItemsAreaLow);
								}
								else if(PAB.A != global::A.PC.J || baseRectangleGradient == null)
								{
									QAB.KB();
										
									//Render area
									DrawShapeStructures(listDrawItemsAreaLow);

									//Apply extension gradient to area
									if(baseRectangleGradient != null)
									{
										QAB.MB(baseRectangleGradient);
									}

									QAB.LB();
									DrawHighlightForHighLowSeries(seriesXY, true);
								}
								else
								{
									//Separate areas per color absolutely
									foreach(global::A.SC areaItem in listDrawItemsAreaLow)
									{
										areaItem.J = new SolidBrush(seriesXY.m_fillReverse.m_color);
									}
									QAB.HB(listDrawItemsAreaLow);
								}
							}

							// QAB.NB follows area series output here and is called again once
							// after all series.
							if(isAreaSeries)
							{
								QAB.NB();
							}

							QAB.YB(clippingRect);

							// This step also supplies the gradient for the solid-brush path, which
							// skipped QAB.MB above.
							if(baseRectangleGradient != null)
							{
								//We draw full extending rectangle on top and set it to intersect so that it is clipped with area shapes.
								global::A.SC fullRect = QAB.VB(new RectangleF(0, 0, KS, JS), 0d, Color.White, Color.White, 0d);
								QAB.KB();
								QAB.IB(fullRect);
								QAB.MB(baseRectangleGradient);
								QAB.LB();
							}

                            // Low lines come before high lines and low points before high points,
                            // so high items are submitted after low ones.
                            if(0 < listDrawItensLineLow.Count)
                            {
                                QAB.HB(listDrawItensLineLow);
                            }

                            if(0 < listDrawItensLineHigh.Count)
                            {
                                QAB.HB(listDrawItensLineHigh);
                            }

                            if(seriesXY.m_bPointsVisibleLow == true || seriesXY.m_bPointsVisibleHigh == true)
                            {
	                            if(0 < listDrawPointsLow.Count)
	                            {
		                            QAB.HB(listDrawPointsLow);
	                            }

	                            if(0 < listDrawPointsHigh.Count)
	                            {
		                            QAB.HB(listDrawPointsHigh);
	                            }
                            }

                            // render event markers
                            RenderSeriesEventMarkersToRenderContextPrivate(surfaceScale, segmentScale, seriesXY, targetSurface);
                        }
                    }
                }
            }

            // Runs once after the loop, even when every series was skipped, so later drawing
            // starts from the full KS by JS rectangle.
            QAB.NB();

            // Make sure there are no objects outside the graph region
  			QAB.YB(new RectangleF(0, 0, KS, JS));
        }
        
        
        /// <summary>
        /// Draws the fill, limit and highlight rectangles of a high-low series area.
        /// </summary>
        /// <param name="seriesBaseXY">Series to draw.</param>
        /// <param name="isLowArea">True when drawing for the low area.</param>
        void DrawHighlightForHighLowSeries(HighLowSeriesBase seriesBaseXY, bool isLowArea)
        {
			// The two pixel values stay float here; the band rectangle below truncates them to
			// int, while the exceed and deceed rectangles keep them as float.
			float pixelFiniteLow = seriesBaseXY.SNB;
			float pixelFiniteHigh = seriesBaseXY.RNB;

			// All rectangles in this method are built from the bounds of BDC.
			int xMin = m_viewXY.BDC.Left;
			int yMin = m_viewXY.BDC.Top;
			int xMax = m_viewXY.BDC.Right;
			int yMax = m_viewXY.BDC.Bottom;

			Color fillColor = seriesBaseXY.m_colorSimpleHighlight;

			bool bHighlight = seriesBaseXY.IsHighlighted();

			// In Blink mode each call increments IS and fills with VR; other modes use
			// m_colorSimpleHighlight, the same as the default. fillColor is only used when
			// highlighted and limits are on.
			if(bHighlight)
			{
				if(seriesBaseXY.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					IS++;
					fillColor = VR;
				}
				else
				{
					fillColor = seriesBaseXY.m_colorSimpleHighlight;
				}
			}
                             
            //Draw exceedance and deceedance
            Fill fillExcDec = null;
            if(seriesBaseXY.m_bUseLimits)
            {
                Rectangle segmentcoords = new Rectangle();
                segmentcoords.X = xMin;
                
                // The band spans the full width between the two limit pixels, whichever is smaller
                // on top. For example low 300 and high 120 give Y 120 and Height 180.
                if(pixelFiniteLow < pixelFiniteHigh)
                {
                    segmentcoords.Y = (int)pixelFiniteLow;
                }
                else
                {
                    segmentcoords.Y = (int)pixelFiniteHigh;
                }
                segmentcoords.Width = xMax - xMin;
                segmentcoords.Height = (int)System.Math.Abs(pixelFiniteLow - pixelFiniteHigh);

			    // The XOR picks m_fillReverse for the low area on a normal axis or the high area
			    // on a reversed axis. For example isLowArea true and m_bReversed false give
			    // m_fillReverse.
			    if(seriesBaseXY.NB.m_bReversed ^ isLowArea)
			    {
                    HND(segmentcoords, seriesBaseXY.m_fillReverse, false);
			    }
			    else
			    {
                    HND(segmentcoords, seriesBaseXY.m_fill, false);
			    }                  

				// The highlight fill covers all of BDC, not just the band, and is disposed right
				// after HND.
				if(bHighlight)
				{
					fillExcDec = new Fill(null);
					fillExcDec.m_color = fillColor;
					fillExcDec.m_enumStyle = RectFillStyle.ColorOnly;
                    fillExcDec.m_enumGradientFillType = GradientFill.Solid;

                    HND(m_viewXY.BDC, fillExcDec, false);
					fillExcDec.Dispose();
				}


				// On a reversed axis exceed runs from the high limit down to yMax and deceed from
				// yMin to the low limit; the normal case swaps these. For example with yMin 20,
				// yMax 420 and high 120, the normal exceed rectangle is Y 20, height 100.5.
				if(seriesBaseXY.NB.m_bReversed)
				{
                    // Note: 0.5 offset is needed because otherwise there is some ugly yellow left over
                    // as the rectangles are drawin a bit outside of graph. Drawing rectangles with
                    // 0.5 offset solves this.

                    QAB.ZB(new RectangleF(xMin, pixelFiniteHigh-0.5F, xMax-xMin, yMax-pixelFiniteHigh+1), seriesBaseXY.m_colorExceed);

                    QAB.ZB(new RectangleF(xMin, yMin, xMax-xMin, pixelFiniteLow -yMin+0.5F), seriesBaseXY.m_colorDeceed);
			    }
			    else
			    {
					// Note: 0.5 offset is needed because otherwise there is some ugly yellow left over
					// as the rectangles are drawin a bit outside of graph. Drawing rectangles with
					// 0.5 offset solves this.

					QAB.ZB(new RectangleF(xMin, yMin, xMax-xMin, pixelFiniteHigh -yMin+0.5F), seriesBaseXY.m_colorExceed);

					// For example low 300 with yMax 420 gives Y 299.5 and height 121, overlapping
					// the limit by half a pixel on each side.
					QAB.ZB(new RectangleF(xMin, pixelFiniteLow-0.5F, (xMax-xMin), yMax-pixelFiniteLow+1), seriesBaseXY.m_colorDeceed);
			    }
            }
            else    // Draw Simple rectangle
            {
                // Without limits the whole BDC area gets one fill chosen by the same XOR rule, and
                // no highlight fill is drawn in this branch.
                Rectangle segmentCoords = new Rectangle(xMin, yMin, xMax-xMin, yMax-yMin);

                if(seriesBaseXY.NB.m_bReversed ^ isLowArea)
                {
                    HND(segmentCoords, seriesBaseXY.m_fillReverse, false);
                }
                else
                {
                    HND(segmentCoords, seriesBaseXY.m_fill, false);
                }
            }
        }

		/// <summary>
		/// Each overload passes its argument straight to QAB.IB; only the list overload is called
		/// in this code.
		/// </summary>
		void DrawShapeStructures(Rectangle rect)
		{
			QAB.IB(rect);
		}

		void DrawShapeStructures(List<global::A.SC> items)
		{
			QAB.IB(items);
		}

		void DrawShapeStructures(global::A.SC item)
		{
			QAB.IB(item);
		}

		/// <summary>
		/// Renders bar series of the X axis according to the bar orientation.
		/// </summary>
		void RenderBarSeriesPrivate(AxisX axisX, Rectangle segmentRect, global::A.ZH cyclingSection = null)
		{
			// Returns early when the view has no bar series. Horizontal goes to EMD and Vertical
			// to FMD, and any other orientation value draws nothing.
			if(m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
			{
				return;
			}

			if(m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
			{
				EMD(axisX, segmentRect, cyclingSection);
				return;
			}

			if(m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
			{
				FMD(axisX, segmentRect, cyclingSection);
			}
		}
	}
}
