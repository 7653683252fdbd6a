using global::System;
using global::System.Collections.Generic;
using global::System.Drawing;
using global::Arction.Wpf.SemibindableCharting.Axes;
using global::Arction.Wpf.SemibindableCharting.EventMarkers;
using global::Arction.Wpf.SemibindableCharting.SeriesXY;
using global::Arction.Wpf.SemibindableCharting.Views.ViewXY;
using global::Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate : global::System.Windows.Controls.ContentControl, global::System.Windows.IWeakEventListener, IChartNode, global::A.A, global::System.IDisposable
	{
		/**<summary>
			Draw the series event markers of a series.
		</summary>
		<param name="fAxisValueMin">X axis minimum value.</param>
		<param name="fAxisValueMax">X axis maximum value.</param>
		<param name="series">Series that owns the markers.</param>
		<param name="iBarCount">Bar count used in marker positioning.</param>
		*/
		private void XLD(global::System.Double fAxisValueMin, global::System.Double fAxisValueMax, global::Arction.Wpf.SemibindableCharting.SeriesXY.SeriesBaseXY series, global::System.Int32 iBarCount)
		{
			// Broken property objects are rebuilt before the axis checks, so the two checks below
			// only throw for axis links that stay invalid after the rebuild.
			if(!series.FWD(m_viewXY))
			{
				series.XDC(m_viewXY);
			}
			if(!m_viewXY.ZRE(series))
			{
				throw new global::Arction.Wpf.SemibindableCharting.ChartException(this, global::Arction.Wpf.SemibindableCharting.MessageType.InvalidAxisIndexForSeries, global::A.FN.C(39749), false);
			}
			if(!m_viewXY.ASE(series))
			{
				throw new global::Arction.Wpf.SemibindableCharting.ChartException(this, global::Arction.Wpf.SemibindableCharting.MessageType.InvalidAxisIndexForSeries, global::A.FN.C(39901), false);
			}
			//	Return if required property has null value.
			if(series.NB == null || series.MB == null)
			{
				// A missing NB or MB skips the series' markers without any message. This check
				// also makes the series.MB test further down always pass.
				return;
			}
			float fGraphSegmentTop, fGraphSegmentHeight;
			//	Get Y axis's stack/segment settings to determine the Y axis's actual draw area.
			series.NB.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);
			bool bResolverError = false;
			bool bInvalidSampleIndexError = false;
			//	Series markers.
			global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> listMarkerBatchTextAllowedInGraph = new global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem>();
			global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> listMarkerBatchTextVisibleInGraph = new global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem>();
			global::System.Collections.Generic.IList<global::Arction.Wpf.SemibindableCharting.EventMarkers.SeriesEventMarker> eventMarkers = new global::System.Collections.Generic.List<global::Arction.Wpf.SemibindableCharting.EventMarkers.SeriesEventMarker>();
			//	Series track event markers.
			SD elementAccessor = null;
			//	Used by series track only.
			bool bTracksSeries = false;
			if(series is global::Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase)
			{
				global::Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase pointLineSeries = series as global::Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase;
				// A null marker list becomes a shared empty list, so the Count test below needs no
				// null check. Series of other types keep the empty list and a null
				// elementAccessor, so they draw no markers.
				eventMarkers = pointLineSeries.m_listSeriesEventMarkers ?? global::A.ZB<global::Arction.Wpf.SemibindableCharting.EventMarkers.SeriesEventMarker>.A;
				elementAccessor = new SD(pointLineSeries.RGC);
				// Only point-line series can track the series. Stock series always pass false.
				bTracksSeries = pointLineSeries.LMB;
			}
			else if(series is global::Arction.Wpf.SemibindableCharting.SeriesXY.StockSeries)
			{
				global::Arction.Wpf.SemibindableCharting.SeriesXY.StockSeries stockSeries = series as global::Arction.Wpf.SemibindableCharting.SeriesXY.StockSeries;
				eventMarkers = stockSeries.m_listSeriesEventMarkers ?? global::A.ZB<global::Arction.Wpf.SemibindableCharting.EventMarkers.SeriesEventMarker>.A;
				elementAccessor = new SD(stockSeries.RGC);
			}
			if(eventMarkers.Count > 0)
			{
				global::System.Drawing.RectangleF axesApplied2DClipRect = QAB.XB();
				// The default marker span is the control width minus both margins. For example, KS
				// 800, QZ 60 and SZ 20 give a width of 720, with markers from x 60 to x 780. GCD
				// may narrow these values and supplies inlineAxisX and the gap.
				int iDrawAreaWidth = KS - QZ - SZ;
				float fMarkerStart = (float)(QZ);
				float fMarkerEnd = (float)(KS - SZ);
				global::Arction.Wpf.SemibindableCharting.Axes.AxisX inlineAxisX = null;
				global::System.Double fTrackAxisValueMin = 0;
				global::System.Double fTrackAxisValueMax = 0;
				global::System.Double fGap = 0;
				if(series.MB != inlineAxisX)
				{
					GCD(series, fAxisValueMin, fAxisValueMax, iBarCount, ref iDrawAreaWidth, ref fMarkerStart, ref fMarkerEnd, out inlineAxisX, ref fTrackAxisValueMin, ref fTrackAxisValueMax, out fGap);
				}
				foreach(global::Arction.Wpf.SemibindableCharting.EventMarkers.SeriesEventMarker eventMarker in eventMarkers)
				{
					bool dual = false;
					if(eventMarker.F == null || eventMarker.H == null)
					{
						eventMarker.XDC(series);
					}
					float startX, startY, endY;
					// When GUC returns false, the marker is not drawn. Errors from all markers
					// collect in the two flags, so each message goes out at most once per call,
					// after the loop.
					if(eventMarker.GUC(elementAccessor, m_viewXY, series, inlineAxisX, fAxisValueMin, fAxisValueMax, iBarCount, 1, iDrawAreaWidth,
					      fMarkerStart, fMarkerEnd, fGraphSegmentTop, fGraphSegmentHeight, fGap, fTrackAxisValueMin, fTrackAxisValueMax, bTracksSeries,
					      ref bResolverError, ref bInvalidSampleIndexError, out dual, out startX, out startY, out endY))
					{
						// The clip is set for each marker because each marker picks its own
						// clipping. The empty rectangle is used as the no-clip setting, the same
						// way the batch-text step below uses it.
						if(!eventMarker.m_bClipInsideGraph)
						{
							QAB.YB(global::System.Drawing.Rectangle.Empty);
							//	Draw on top of axes and series.
							SLD<SeriesMarkerPointShapeStyle>(startX, startY, eventMarker, iBarCount, ref listMarkerBatchTextAllowedInGraph, false);
							// A dual marker draws a second symbol at endY with the same X.
							if(dual)
							{
								SLD<SeriesMarkerPointShapeStyle>(startX, endY, eventMarker, iBarCount, ref listMarkerBatchTextAllowedInGraph, false);
							}
						}
						else
						{
							QAB.YB(axesApplied2DClipRect);
							//	Draw inside axes.
							SLD<SeriesMarkerPointShapeStyle>(startX, startY, eventMarker, iBarCount, ref listMarkerBatchTextVisibleInGraph, false);
							if(dual)
							{
								SLD<SeriesMarkerPointShapeStyle>(startX, endY, eventMarker, iBarCount, ref listMarkerBatchTextVisibleInGraph, false);
							}
						}
					}
				}
				//	Draw batched text of unclipped markers without clipping.
				if(0 < listMarkerBatchTextAllowedInGraph.Count)
				{
					// Text is drawn only after all marker shapes, so labels sit above every
					// symbol. The clip is set again because the last marker may have left the
					// other one active.
					QAB.YB(global::System.Drawing.Rectangle.Empty);
					QAB.WB(listMarkerBatchTextAllowedInGraph);
				}
				//	Draw batched text of clipped markers inside axes.
				if(listMarkerBatchTextVisibleInGraph.Count > 0)
				{
					QAB.YB(axesApplied2DClipRect);
					QAB.WB(listMarkerBatchTextVisibleInGraph);
				}
				//	Check if error should be sent.
				if(bResolverError)
				{
					// The message is Information severity and is sent once per call, however many
					// markers failed.
					IIC(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, global::A.FN.C(38661), string.Empty, false, null);
				}
				//	Check if error should be sent.
				if(bInvalidSampleIndexError)
				{
					IIC(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, global::A.FN.C(39133), string.Empty, false, null);
				}
			}
		}
		/**<summary>
			Draw High-Low series fills, lines, points and event markers of an X axis.
		</summary>
		<param name="axisX">Axis X.</param>
		<param name="fAxisValueMin">X axis minimum value.</param>
		<param name="fAxisValueMax">X axis maximum value.</param>
		<param name="iClipSelector">0 selects the first clip area of the axis, other values the second one.</param>
		<param name="fDrawParameter">Value passed to the draw area computation of the series.</param>
		<param name="iReserved">Not used.</param>
		<param name="bIgnoreVisibility">Draw also series that are not visible.</param>
		*/
		private void YLD(global::Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, double fAxisValueMin, double fAxisValueMax, int iClipSelector, double fDrawParameter, int iReserved, bool bIgnoreVisibility)
		{
			if(QAB == null)
			{
				//	Return because of missing part of required properties object.
				return;
			}
			//	Collect series owned by this axis.
			global::System.Collections.Generic.IList<global::Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase> listHighLowSeries = m_viewXY.GetHighLowSeriesOfAxisX(axisX);
			// Early returns skip the clip reset at the end of the method, so the clip stays as the
			// caller left it.
			if(listHighLowSeries.Count <= 0)
			{
				return;
			}
			global::System.Drawing.RectangleF axesApplied2DClipRect;
			//	Get the draw area.
			if(iClipSelector == 0)
			{
				axesApplied2DClipRect = axisX.UK;
			}
			else
			{
				axesApplied2DClipRect = axisX.VK;
			}
			// Layered is the default when no layout object exists.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if(m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			//	Draw every series in list.
			foreach(global::Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase series2d in listHighLowSeries)
			{
				if(series2d.F == null || series2d.H == null)
				{
					series2d.XDC(m_viewXY);
				}
				//	Draw only visible series.
				if(!(series2d.m_bVisible || bIgnoreVisibility))
				{
					continue;
				}
				if(series2d.NB == null || series2d.YLB)
				{
					continue;
				}
				//	Make sure series doesn't hold invalid property object(s).
				if(!series2d.FWD(m_viewXY))
				{
					series2d.XDC(m_viewXY);
				}
				//	Make sure series doesn't hold invalid index pointers to axes.
				if(!m_viewXY.ZRE(series2d))
				{
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(40053), false);
				}
				//	Make sure series doesn't hold invalid index pointers to axes.
				if(!m_viewXY.ASE(series2d))
				{
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(40180), false);
				}
				//	Get Y axis index.
				int iYAxisIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series2d.NB) : -1;
				//	Layered layout uses only the first Y axis.
				if(yAxesLayout == YAxesLayout.Layered)
				{
					iYAxisIndex = 0;
				}
				//	Make sure series has valid y axis index.
				if(iYAxisIndex < 0)
				{
					continue;
				}
				//	Get the axis direction.
				bool bAxisReversed = series2d.MB.m_bReversed;
				//	Fill.
				System.Collections.Generic.List<global::A.UC> listFillArea = new System.Collections.Generic.List<global::A.UC>();
				System.Collections.Generic.List<global::A.UC> listFillAreaReverse = new System.Collections.Generic.List<global::A.UC>();
				//	Lines.
				System.Collections.Generic.List<global::A.UC> listLineFigureDecreasingLow = new System.Collections.Generic.List<global::A.UC>();
				System.Collections.Generic.List<global::A.UC> listLineFigureIncreasingHigh = new System.Collections.Generic.List<global::A.UC>();
				//	Points.
				System.Collections.Generic.List<global::A.UC> listPointFigureLow = new System.Collections.Generic.List<global::A.UC>();
				System.Collections.Generic.List<global::A.UC> listPointFigureHigh = new System.Collections.Generic.List<global::A.UC>();
				// Figures from every draw area are collected first, then drawn once per series, in
				// the order fills, background, lines, points, markers.
				System.Collections.Generic.List<HighLowSeriesBase.VG> listGraphSegmentsB = series2d.XWD(fAxisValueMin, fAxisValueMax, KS, m_viewXY.m_iMarginLeft,
				                  m_viewXY.m_iMarginRight, 0, fDrawParameter, 1, 0);
				//	Loop all draw areas with data.
				for(int i = 0; i < listGraphSegmentsB.Count; i++)
				{
					global::Arction.RenderingDefinitions.DrawColumnForArea[] draws = listGraphSegmentsB[i].A;
					//	Create fill figures.
					if(draws != null)
					{
						global::System.Collections.Generic.List<global::A.UC> listFillAreaA;
						// FC splits the fill into figures for the normal color and, through
						// listFillAreaA, figures for the reverse color.
						global::System.Collections.Generic.List<global::A.UC> gFigures = QAB.FC(draws, series2d.RNB, series2d.QNB,
						            bAxisReversed, series2d.VNB || series2d.WNB, series2d.m_fill.m_color,
						            series2d.m_fillReverse.m_color, out listFillAreaA);
						//	Combine all segment figures.
						listFillArea.AddRange(gFigures);
						listFillAreaReverse.AddRange(listFillAreaA);
						//	Create line figures.
						if(series2d.m_bLineVisible || series2d.m_bLineVisibleLow)
						{
							var lineVisible = series2d.m_bLineVisible;
							var lineVisibleLow = series2d.m_bLineVisibleLow;
							global::System.Collections.Generic.List<global::A.UC> list2Figures = QAB.SB(draws, lineVisibleLow, lineVisible,
							            series2d.m_lineStyleLow, series2d.m_lineStyle);
							//	Combine all segment figures.
							if(list2Figures[0] != null)
							{
								listLineFigureDecreasingLow.Add(list2Figures[0]);
							}
							if(list2Figures[1] != null)
							{
								listLineFigureIncreasingHigh.Add(list2Figures[1]);
							}
						}
					}
					//	Create point figures.
					if(series2d.m_bPointsVisibleHigh || series2d.m_bPointsVisibleLow)
					{
						if(series2d.m_pointStyleHigh != null || series2d.m_pointStyleLow != null)
						{
							//	Get point coordinates for low and high points.
							global::Arction.RenderingDefinitions.PointFloat[] point2DCoordsLow = null;
							int[] vertexAreaIndexesHigh = null;
							global::Arction.RenderingDefinitions.PointFloat[] point2DCoordsHigh = series2d.QGC(fAxisValueMin, fAxisValueMax, KS, m_viewXY.m_iMarginLeft,
							      m_viewXY.m_iMarginRight, 0, fAxisValueMin, 1, out point2DCoordsLow, 0, out vertexAreaIndexesHigh);
							//	Load data
							if(point2DCoordsHigh != null)
							{
								PointShapeStyle styleLow = null;
								//	Area series don't use the low point style.
								if(series2d.m_bPointsVisibleLow)
								{
									// Area series never get a low point figure, even when low
									// points are visible.
									styleLow = series2d is global::Arction.Wpf.SemibindableCharting.SeriesXY.AreaSeries ? null : series2d.m_pointStyleLow;
								}
								PointShapeStyle styleHigh = series2d.m_bPointsVisibleHigh ? series2d.m_pointStyleHigh : null;
								global::Arction.RenderingDefinitions.PointColoringTarget pointColoringTarget =
								      series2d != null ? ((global::A.UG)series2d).WGC : default(global::Arction.RenderingDefinitions.PointColoringTarget);
								//	Make figure if style exists.
								if(styleLow != null)
								{
									// The low points reuse the area indexes returned for the high
									// points.
									listPointFigureLow.Add(QAB.BC(point2DCoordsLow, styleLow.TC(), pointColoringTarget, vertexAreaIndexesHigh));
								}
								//	Make figure if style exists.
								if(styleHigh != null)
								{
									listPointFigureHigh.Add(QAB.BC(point2DCoordsHigh, styleHigh.TC(), pointColoringTarget, vertexAreaIndexesHigh));
								}
							}
						}
					}
				}
				//	Set fill clipping region.
				float intervalLimitFirst, intervalLimitSize;
				series2d.NB.GetGraphSegmentTopAndHeight(out intervalLimitFirst, out intervalLimitSize);
				var actualDrawArea = axesApplied2DClipRect;
				//	Adjust the clipping area to the segment size.
				if(series2d.m_bLimitYToStackSegment)
				{
					// The stack segment limit applies only to Stacked and Segmented layouts.
					// Layered layout keeps the full axis clip. The intersection can be empty when
					// the segment lies outside the axis area.
					if(yAxesLayout == YAxesLayout.Stacked ||
					      yAxesLayout == YAxesLayout.Segmented)
					{
						RectangleF rectB = new RectangleF(axesApplied2DClipRect.Left, intervalLimitFirst, axesApplied2DClipRect.Width, intervalLimitSize);
						rectB.Intersect(axesApplied2DClipRect);
						actualDrawArea = rectB;
					}
				}
				//	Limit to the current scale break segment.
				if(iClipSelector == 0)
				{
					// This rectangle replaces the stack-segment rectangle rather than intersecting
					// with it. It only applies to the first clip area.
					if(axisX.BRC(iClipSelector))
					{
						// An out-of-range WK keeps the draw area chosen so far.
						if(0 <= axisX.WK && axisX.WK < axisX.ZK.A.Count)
						{
							global::A.FI segment = axisX.ZK.A[axisX.WK];
							RectangleF oRect = segment.J;
							if(series2d.m_bContinuousOverScaleBreak)
							{
								//	Make RectF overlap the gap.
								if(0 <= segment.I)
								{
									// The break gap is added so the series continues across it. On
									// a reversed axis the gap lies to the left, so X moves as
									// well. For example, X 100 and width 200 with a gap of 10
									// become X 90 and width 210, and the right edge stays at 300.
									var t = axisX.LL[segment.I].m_fGap;
									oRect.Width += t;
									if(axisX.m_bReversed)
									{
										//	Fix location also.
										oRect.X -= t;
									}
								}
							}
							//	Limit to axis drawing area.
							oRect.Intersect(axesApplied2DClipRect);
							actualDrawArea = oRect;
						}
					}
				}
				QAB.YB(actualDrawArea);
				global::A.UC rectBackgroundUnderSeries = null;
				if(series2d.BLB != null)
				{
					//	Make a background for the series.
					rectBackgroundUnderSeries = PMD(series2d, fAxisValueMin, fAxisValueMax, intervalLimitFirst, intervalLimitSize);
				}
				// This is the same condition passed to FC above.
				bool bUseFill = series2d.WNB || series2d.VNB;
				if(0 < listFillArea.Count)
				{
					if(!bUseFill)
					{
						QAB.HB(listFillArea);
					}
					else
					{
						// This condition reduces to "not (PAB.A is RC.J and a background exists)".
						// In that one case, the figures instead get a solid brush of the fill
						// color and are drawn directly.
						if((PAB.A != global::A.RC.J) || (PAB.A == global::A.RC.J && rectBackgroundUnderSeries == null))
						{
							// The fill figures, and the background figure if there is one, are
							// added between KB and LB before ZLD paints the band and zones.
							QAB.KB();
							AMD(listFillArea);
							if(rectBackgroundUnderSeries != null)
							{
								QAB.MB(rectBackgroundUnderSeries);
							}
							QAB.LB();
							//	Fill and highlight.
							ZLD(series2d, false);
						}
						else
						{
							foreach(global::A.UC fillFigure in listFillArea)
							{
								fillFigure.J = new global::System.Drawing.SolidBrush(series2d.m_fill.m_color);
							}
							QAB.HB(listFillArea);
						}
					}
				}
				if(0 < listFillAreaReverse.Count)
				{
					// The clip is set again before the reverse-color pass.
					QAB.YB(actualDrawArea);
					if(!bUseFill)
					{
						QAB.HB(listFillAreaReverse);
					}
					else
					{
						if((PAB.A != global::A.RC.J) || (PAB.A == global::A.RC.J && rectBackgroundUnderSeries == null))
						{
							QAB.KB();
							AMD(listFillAreaReverse);
							if(rectBackgroundUnderSeries != null)
							{
								QAB.MB(rectBackgroundUnderSeries);
							}
							QAB.LB();
							//	Fill and highlight.
							ZLD(series2d, true);
						}
						else
						{
							foreach(global::A.UC fillFigure in listFillAreaReverse)
							{
								fillFigure.J = new global::System.Drawing.SolidBrush(series2d.m_fillReverse.m_color);
							}
							QAB.HB(listFillAreaReverse);
						}
					}
				}
				if(bUseFill)
				{
					// This runs once after both fill passes. It runs again for the whole method at
					// the end.
					QAB.NB();
				}
				QAB.YB(actualDrawArea);
				if(rectBackgroundUnderSeries != null)
				{
					// The background figure is combined with a white figure that covers the whole
					// control.
					global::A.UC backgroundFigure = QAB.VB(new global::System.Drawing.RectangleF(0, 0, KS, JS), 0, global::System.Drawing.Color.White,
					                   global::System.Drawing.Color.White, 0);
					QAB.KB();
					QAB.IB(backgroundFigure);
					QAB.MB(rectBackgroundUnderSeries);
					QAB.LB();
				}
				//	Draw series line figures.
				if(0 < listLineFigureDecreasingLow.Count)
				{
					QAB.HB(listLineFigureDecreasingLow);
				}
				if(0 < listLineFigureIncreasingHigh.Count)
				{
					QAB.HB(listLineFigureIncreasingHigh);
				}
				//	Draw series point figures.
				if(series2d.m_bPointsVisibleLow || series2d.m_bPointsVisibleHigh)
				{
					if(0 < listPointFigureLow.Count)
					{
						QAB.HB(listPointFigureLow);
					}
					if(0 < listPointFigureHigh.Count)
					{
						QAB.HB(listPointFigureHigh);
					}
				}
				//	Draw series event markers.
				XLD(fAxisValueMin, fAxisValueMax, series2d, 0);
			}
			QAB.NB();
			// After all series, the clip is reset to the full KS by JS control area.
			QAB.YB(new global::System.Drawing.RectangleF(0, 0, KS, JS));
		}
		/**<summary>
			Draw the fill band, highlight and limit zones of a High-Low series.
		</summary>
		<param name="series">High-Low series.</param>
		<param name="bOpposite">True for the opposite color.</param>
		*/
		private void ZLD(global::Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase series, global::System.Boolean bOpposite)
		{
			//	Limit positions of the series.
			float fLimitA = series.RNB;
			float fLimitB = series.QNB;
			//	Graph area edges.
			int iLeft = m_viewXY.ADC.Left;
			int iTop = m_viewXY.ADC.Top;
			int iRight = m_viewXY.ADC.Right;
			int iBottom = m_viewXY.ADC.Bottom;
			//	Initialize highlight color.
			System.Drawing.Color highlightColor = series.m_colorSimpleHighlight;
			bool bHighlighted = series.IsHighlighted();
			if(bHighlighted)
			{
				if(series.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					// IS is incremented on every blink-highlight draw, and VR supplies the color.
					IS++;
					highlightColor = VR;
				}
				else
				{
					highlightColor = series.m_colorSimpleHighlight;
				}
			}
			// The band runs from the smaller limit and spans their difference. For example, limits
			// of 120 and 80 give a top of 80 and a height of 40. The int casts below truncate, so
			// 80.7 becomes 80.
			float fBandTop = fLimitA < fLimitB ? fLimitA : fLimitB;
			float fBandHeight = System.Math.Abs(fLimitA - fLimitB);
			if(series.m_bUseLimits)
			{
				//	Draw series band.
				System.Drawing.Rectangle rectBandRegion = new System.Drawing.Rectangle(iLeft, (int)fBandTop, iRight - iLeft,
				                (int)fBandHeight);
				// XOR swaps the fill for a reversed NB or for the opposite pass. When both are
				// true, the normal fill is used.
				if(series.NB.m_bReversed ^ bOpposite)
				{
					FND(rectBandRegion, series.m_fillReverse, false);
				}
				else
				{
					FND(rectBandRegion, series.m_fill, false);
				}
				//	Mouse-over highlight.
				if(bHighlighted)
				{
					Fill highlightFill = new Fill((IChartNode)null);
					highlightFill.m_color = highlightColor;
					highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
					highlightFill.m_enumGradientFillType = GradientFill.Solid;
					// The highlight covers the whole graph area, not just the band. The temporary
					// fill is disposed right after use.
					FND(m_viewXY.ADC, highlightFill, false);
					highlightFill.Dispose();
				}
				if(series.NB.m_bReversed)
				{
					// A reversed NB swaps the sides of the exceed and deceed zones.
					QAB.ZB(new System.Drawing.RectangleF(iLeft, fLimitB - 0.5f,
					                                     iRight - iLeft, iBottom - fLimitB + 1.0f), series.m_colorExceed);
					QAB.ZB(new System.Drawing.RectangleF(iLeft, iTop, iRight - iLeft,
					                                     fLimitA - iTop + 0.5f), series.m_colorDeceed);
				}
				else
				{
					// The exceed zone runs from the top edge to QNB, and the deceed zone runs from
					// RNB to the bottom. The 0.5 overlap makes the zones meet the band edge with
					// no gap. For example, iTop 50 and fLimitB 80 give a height of 30.5, covering
					// 50 to 80.5.
					QAB.ZB(new System.Drawing.RectangleF(iLeft, iTop, iRight - iLeft,
					                                     fLimitB - iTop + 0.5f), series.m_colorExceed);
					QAB.ZB(new System.Drawing.RectangleF(iLeft, fLimitA - 0.5f,
					                                     iRight - iLeft, iBottom - fLimitA + 1.0f), series.m_colorDeceed);
				}
			}
			else
			{
				//	Draw only the background if no limits are set.
				System.Drawing.Rectangle rectDestinationRect = new System.Drawing.Rectangle(iLeft, iTop,
				      iRight - iLeft, iBottom - iTop);
				// With no limits, the whole graph area gets the fill chosen by the same XOR rule.
				if(series.NB.m_bReversed ^ bOpposite)
				{
					FND(rectDestinationRect, series.m_fillReverse, false);
				}
				else
				{
					FND(rectDestinationRect, series.m_fill, false);
				}
			}
		}
		/**<summary>
			Add a rectangle to the current figure set.
		</summary>
		<param name="rect">Rectangle to add.</param>
		*/
		private void AMD(System.Drawing.Rectangle rect)
		{
			QAB.IB(rect);
		}
		/**<summary>
			Add figures to the current figure set.
		</summary>
		<param name="figures">Figures to add.</param>
		*/
		private void AMD(System.Collections.Generic.List<global::A.UC> figures)
		{
			QAB.IB(figures);
		}
		/**<summary>
			Add a figure to the current figure set.
		</summary>
		<param name="figure">Figure to add.</param>
		*/
		private void AMD(global::A.UC figure)
		{
			QAB.IB(figure);
		}
		/**<summary>
			Draw bar series for a given axis and rectangle, by bar orientation.
		</summary>
		<param name="axisX">Axis X owner.</param>
		<param name="rect">Draw area.</param>
		<param name="segment">Scale break segment, if any.</param>
		*/
		private void BMD(global::Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, System.Drawing.Rectangle rect, global::A.FI segment = null)
		{
			// With no bar series, nothing is drawn. An orientation other than Horizontal or
			// Vertical also draws nothing.
			if(m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
			{
				return;
			}
			if(m_viewXY.BarViewOptions.m_orientation == global::Arction.Wpf.SemibindableCharting.BarsOrientation.Horizontal)
			{
				CMD(axisX, rect, segment);
			}
			else if(m_viewXY.BarViewOptions.m_orientation == global::Arction.Wpf.SemibindableCharting.BarsOrientation.Vertical)
			{
				DMD(axisX, rect, segment);
			}
		}
	}
}
