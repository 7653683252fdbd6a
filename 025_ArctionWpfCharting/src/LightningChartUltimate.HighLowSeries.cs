/*
 * Draws every high-low series bound to one X axis into one graph segment of the XY view: area
 * fills, high and low lines, and high and low points. A first pass over the list rebuilds any
 * stale palette lookup and finds the largest lookup size. If any series uses a palette, one
 * palette effect is loaded for the whole call. Each drawable series is then checked against the
 * view's axes, clipped to its stack segment or the selected scale break page, and drawn from
 * paged, possibly X-shifted vertex lists when the segment index is 0, or from flat draw-data lists
 * otherwise. Fills may be clipped through the stencil buffer, and an optional low mask is cut out
 * of the stencil before lines and points are drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Interop;
using System.Security;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.Windows.Forms;
using Arction.Wpf.Charting.Axes;
using System.Windows.Automation.Peers;
using System.Runtime.CompilerServices;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.View3D;
using Draw = System.Drawing;
using System.Windows.Media.Effects;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Windows.Automation;
using System.Windows.Media.Media3D;
using System.Windows.Controls.Primitives;
using System.ComponentModel.Design;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart
	{

		#region Methods		

		#region _DrawSeries

		/// <summary>
		/// iIndex picks the graph segment: 0 uses the main viewport and the per-page lists, any
		/// other value uses the low viewport and the flat lists. _fMinPosition and _fMaxPosition
		/// are only passed on to _GetMaskLow and _TempDrawingDone. _bIgnoreSeriesVisibility draws
		/// hidden series too, and it also enables the depth-stencil surface swap around
		/// stencil-clipped fills. _iViewIndex only matters for vertex-buffer use in sweeping mode
		/// and is passed to _TempDrawingDone.
		/// </summary>
		private void _DrawSeries(IList<HighLowSeriesBase> _listSeries, int iIndex, Arction.Wpf.Charting.Axes.AxisX _axisX, double _fMinPosition, double _fMaxPosition, bool _bIgnoreSeriesVisibility, int _iViewIndex)
		{
			//Save for later restore anti alias state
			bool antiAliasState = m_rd.AntiAliasActive();

			RectangleF viewportRect;
			// Segment 0 draws into the axis' main viewport rectangle, and every other index draws
			// into its low viewport rectangle. The same rectangle is set as the clip rectangle
			// again at the end.
			viewportRect = iIndex == 0 ? _axisX.m_rectangleViewport : _axisX.m_rectangleViewportLow;

			//Get minimum 'sorting table index', colorPaletteDivisions divisions
			int minimumTableIndex = 0;
			// Despite its name, minimumTableIndex ends as the largest palette lookup count among
			// the series. For example, lookups of 3 and 8 entries give 8. That value is the table
			// size passed when the shared effect is loaded.
			bool anyPalettedUsed = false;
			foreach (HighLowSeriesBase series in _listSeries)
			{
				int colorStepCount = series.m_palette.NumberOfSteps;
				// A lookup is rebuilt when it is missing or when its entry count no longer matches
				// the palette's step count. So a palette changed from 5 to 7 steps gets a fresh
				// 7-entry lookup before it is measured.
				if (series.m_palette.m_lookup == null || colorStepCount != series.m_palette.m_lookup.Count)
				{
					series.m_palette.RebuildPaletteLookup();
				}

				if (minimumTableIndex < series.m_palette.m_lookup.Count)
				{
					minimumTableIndex = series.m_palette.m_lookup.Count;
				}

				// One series that uses a palette with at least one step is enough to load the
				// effect for the whole list.
				anyPalettedUsed |= series.UsePalette && series.m_palette != null && colorStepCount > 0;
			}

			//Tell renderer to use effect
			if(anyPalettedUsed)
			{
				// The effect is loaded and set once for all series. If it fails to load, the
				// method returns before any series is drawn and before the renderer state is
				// touched.
				m_rd.CurrentEffectSet(m_rd.LoadEffect((EffectFlags)16, new int[] { minimumTableIndex }));
				if (!m_rd.CurrentEffectLoaded())
				{
					return;
				}

				//Tell renderer to use technique
				m_rd.CurrentEffectSetTechnique(Texts.GetString(2227));				
			}

			// Layered is assumed when the view has no axis layout object.
			YAxesLayout m_YAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				m_YAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			//Loop trough all series of this axis

			foreach (HighLowSeriesBase series in _listSeries)
			{
				
				//Check for invalid axis references
				if(series.AxisX == null || series.AxisY == null)
				{
					// Missing axis references are reassigned from the view before the visibility
					// test, so hidden series are repaired as well.
					series._AssertAxis(m_viewXY);
				}

				//Update series if it is visible in view or visibility is ignored
				if (series.m_bVisible || _bIgnoreSeriesVisibility)
				{									
					// Series without a Y axis or without points are skipped entirely, including
					// the _TempDrawingDone call.
					if (series.AxisY != null && series.NoPoints == false)
					{
						//Update map references for this series
						if (series.GetMapFromView(m_viewXY) == false)
						{
							//Series references are not yet created. Series asigment to this view may was changed
							//somehow -> Update maps
							series._AssertAxis(m_viewXY);							
						}			
						
						//Check that Y axis is valid for series
						if (!m_viewXY._ValidateYAxisReference(series))
						{
							// Both axis checks throw rather than skip, so one badly referenced
							// series stops drawing for the rest of the list.
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Texts.GetString(2274), false);
						}

						//Check that X axis is valid for series
						if (!m_viewXY._ValidateXAxisReference(series))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Texts.GetString(2275), false);
						}												

						//Get the index of series Y axis
						int indexOfSeriesYAxisInViewAxes = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series.AxisY) : -1;

						//When using 'Layered' layout (default) any series Y-axis is drawn into graph segment 'Y-axis index' 0
						if(m_YAxesLayout == YAxesLayout.Layered)
						{
							indexOfSeriesYAxisInViewAxes = 0;
						}

						//Continue only if Y axis index is known
						if (indexOfSeriesYAxisInViewAxes >= 0)
						{

							//Get series Anti aliasing state						
							bool seriesAntialiasEnabled = series.m_bAntialias;
							//Get Line Anti aliasing state
							bool seriesLineAntiAliasEnabled = series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
							//Get 'low line' Anti aliasing state
							bool seriesLineLowAntiAliasEnabled = false;
							// The low line style is optional. Without one, the low line is drawn
							// with antialiasing off.
							if (series.m_lineStyleLow != null)
							{
								seriesLineLowAntiAliasEnabled = series.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
							}

							//DrawData of this graph segment is not required to be updated
							series.m_aHasPointsChangedSinceLastDrawdataUpdate[iIndex] = false;

							//Check if any point(s) scrolling range has been changed
							bool needToShiftDrawdataAlongX = series.NeedToShiftDrawdataAlongX;

							//Curve area rectangle
							float segmentTop, segmentHeight;
							// The segment top and height feed both the stack clipping below and
							// the low mask built by _GetMaskLow.
							series.AxisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

							RectangleF clipRect = viewportRect;
							// Stack clipping applies only in Stacked or Segmented layout. For
							// example, a viewport from y=50 with height 400 and a segment at top
							// 250 with height 300 give a clip from y=250 to y=450.
							if (series.m_bLimitYToStackSegment)
							{
								//Limit series Y axis range to stack
								if (m_YAxesLayout == YAxesLayout.Stacked
									|| m_YAxesLayout == YAxesLayout.Segmented)
								{
									//Limit series Y axis range to the 'stack'
									//When axis is divided into segments, assume that also segments are
									//divided for the views viewports
									RectangleF seriesViewRect = new RectangleF(viewportRect.Left, segmentTop, viewportRect.Width, segmentHeight);
									// The intersection keeps the clip rectangle inside the
									// viewport when the segment extends past it.
									seriesViewRect.Intersect(viewportRect);
									clipRect = seriesViewRect;
								}
							}

							
							//Limit drawing to the currently selected scale break page
							if (iIndex == 0 && _axisX.IsScaleBreaksPresent(iIndex))
							{
								int currentSelectedScaleBreakPage = _axisX.m_selectedPage;
								// An out-of-range page index leaves the clip rectangle unchanged,
								// so the series is not limited to any page.
								if (0<=currentSelectedScaleBreakPage && currentSelectedScaleBreakPage < _axisX.ScaleBreaksHigh.m_arrayPages.Count)
								{
									XAxisScrollPage currentSelectedScaleBreakPageObject = _axisX.ScaleBreaksHigh.m_arrayPages[currentSelectedScaleBreakPage];
									RectangleF scaleBreakTotalRect = (RectangleF)currentSelectedScaleBreakPageObject.m_rectangle;
									// A series continuous over the break gets the break gap added
									// to the page width. For example, X=100, width 200 and gap 10
									// give width 210. On a reversed axis X also moves to 90, so
									// the extra width lies on the left.
									if (series.m_bContinuousOverScaleBreak && 0<=currentSelectedScaleBreakPageObject.SegmentIndex)
									{
										float sbWidth = _axisX.m_cachedScaleSegments[currentSelectedScaleBreakPageObject.SegmentIndex].m_fGap;
										scaleBreakTotalRect.Width += sbWidth;
										
										//When axis is Reversed, the extra width is given on the left side of the rect
										if(_axisX.m_bReversed)
										{											
											scaleBreakTotalRect.X -= sbWidth;
										}
									}
									else if (_axisX.m_bReversed)
									{
										// On a reversed axis without continuation, the page
										// rectangle is narrowed by half a pixel.
										scaleBreakTotalRect.Width -= 0.5f;
									}

									scaleBreakTotalRect.Intersect(viewportRect);
									// A page less than one pixel wide inside the viewport ends the
									// whole call, not just this series.
									if(scaleBreakTotalRect.Width < 1)
									{
										//nothing visible
										return;
									}

									clipRect = scaleBreakTotalRect;
								}
							}

							// Every drawing step of this series, including its stencil passes, is
							// limited to this rectangle.
							m_rd.SetClipRect(clipRect);

							//Set current color palette if used
							if (series.UsePalette && series.m_palette != null && series.m_palette.NumberOfSteps > 0)
							{
								// The pass begun here is ended after the area fills in both
								// branches below, so lines and points are drawn outside the
								// palette pass.
								_SetPalette(series.AxisY, series.m_palette);
								m_rd.CurrentEffectBegin();
								m_rd.CurrentEffectBeginPass(0);
							}
							
							
							//[Series Paging 2D]
							if (iIndex == 0)
							{
								DrawData rd_DrawData = null;

								// This index selects the entry of every per-page list that is used
								// below.
								int seriesPageIndex = series._GetSeriesPageEnumerationIndex();

								//Area Color Filling
								if (_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
								{
									if(needToShiftDrawdataAlongX)
									{
										// In scrolling mode the stored vertices are either shifted
										// along X when a scroll change is pending, or combined
										// with the shift amount applied.
										rd_DrawData = m_rd.ShiftDataX(series.m_drawDataHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX); 
									}
									else
									{
										rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX, true);
									}
								}
								else if (series.m_drawDataHXListP[seriesPageIndex].m_listVertices.Count > 0)
								{
									// Outside scrolling mode, data is combined only when the page
									// has vertices. With an empty page, rd_DrawData stays null and
									// no high fill is drawn.
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHXListP[seriesPageIndex].m_listVertices, false, true);
								}

								//Mask Data Low									
								DrawData rd_MaskLow = null;
								if (series.m_vertexesMaskHigh != null)
								{
									// The low mask exists only when the series has high-mask
									// vertices. A null mask skips every stencil cut-out below.
									rd_MaskLow = _GetMaskLow(series, _fMinPosition, _fMaxPosition, segmentTop, segmentHeight);
								}

								//Check if line segments should be used for cutting area color filling segments
								bool shouldClearHighAreaCutSegment = series.m_bHighAreaLimited || series.m_bHighLineLimited;

								//High Area
								if (rd_DrawData != null)
								{	
									//Update data
									series.m_drawDataHXListP[seriesPageIndex].Set(rd_DrawData);

									// The combined result is stored back into the page entry with
									// Set before drawing, so later frames start from it.
									m_rd.EnableAntiAlias(seriesAntialiasEnabled);
									object frameBufferData = null;

									// Without high-area or high-line limits, the fill is drawn
									// directly. Otherwise the fill shape goes into the stencil,
									// the low mask is cleared out of it, and the helper draws the
									// high geometry through that stencil.
									if (!shouldClearHighAreaCutSegment)
									{
										m_rd.DrawWithDrawData(rd_DrawData);
									}
									else
									{
										// The current depth-stencil surface is swapped out only
										// when visibility is ignored and the renderer needs one
										// for stencil tests on a render-target texture. It is
										// restored and disposed after the helper has drawn.
										if(_bIgnoreSeriesVisibility && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())										
										{
											//Save current 'backbuffer' for drawing
											frameBufferData = m_rd.GetDepthStencilSurface();											

											//Set view 0 depth back buffer
											m_rd.EnableAuxDepthStencilSurface();									
										}
										
										//Do actual drawing
										m_rd.ClearStencil(m_colorTransparent, 0);
										m_rd.DrawDataAsStencil(rd_DrawData);
										if(rd_MaskLow != null)
										{
											m_rd.ClearDataFromStencil(rd_MaskLow);
										}

										_DrawSeries_DrawHighAndLowGeometriesLine(series, false);		

										//Restore backbuffer for drawing
										if (_bIgnoreSeriesVisibility && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											m_rd.SetDepthStencilSurface(frameBufferData);
										}									

										if(frameBufferData != null)										
										{
											m_rd.DisposeSurface(frameBufferData);
										}
									}
									
									// The variable is cleared so that the null tests on the second
									// fill only see new data.
									rd_DrawData = null;
								}

								// The stencil used for the limited high fill is released before
								// the second fill sets up its own.
								if (shouldClearHighAreaCutSegment)
								{
									m_rd.DisableStencil();
								}

								//Second area color filling
								if (_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling && 0 < series.m_drawDataHighAreaHXListP.Count)
								{
									// The second fill reads the high-area page list and only
									// combines it with the shift amount; no ShiftDataX step
									// applies here. The list must contain entries for this branch
									// to run.
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighAreaHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX, true);
								}
								else if (series.m_drawDataHighAreaHXListP.Count > 0)
								{
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighAreaHXListP[seriesPageIndex].m_listVertices, false, true);
								}

								if (rd_DrawData != null)										
								{
									series.m_drawDataHighAreaHXListP[seriesPageIndex].Set(rd_DrawData);
									
									m_rd.EnableAntiAlias(seriesAntialiasEnabled);
									object secondFrameBufferData = null;

									if (!shouldClearHighAreaCutSegment)
									{
										m_rd.DrawWithDrawData(rd_DrawData);
									}
									else
									{
										if (_bIgnoreSeriesVisibility && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											//Save current 'backbuffer' for drawing
											secondFrameBufferData = m_rd.GetDepthStencilSurface();
											m_rd.EnableAuxDepthStencilSurface();
										}

										m_rd.ClearStencil(m_colorTransparent, 0);
										m_rd.DrawDataAsStencil(rd_DrawData);
										if (rd_MaskLow != null)
										{
											m_rd.ClearDataFromStencil(rd_MaskLow);
										}

										// Passing true makes the helper draw the second geometry,
										// while the first fill passed false.
										_DrawSeries_DrawHighAndLowGeometriesLine(series, true);

										//Restore backbuffer for drawing
										if (_bIgnoreSeriesVisibility && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											m_rd.SetDepthStencilSurface(secondFrameBufferData);
										}

										if (secondFrameBufferData != null)
										{
											m_rd.DisposeSurface(secondFrameBufferData);
										}
									}

									rd_DrawData = null;										
								}

								//Disable effect in 'paletted' case
								if (series.UsePalette && series.m_palette != null && series.m_palette.NumberOfSteps > 0)
								{									
									// This closes the pass begun for this series' palette right
									// after both fills.
									m_rd.CurrentEffectEndPass();
									m_rd.CurrentEffectEnd();
								}

								if (shouldClearHighAreaCutSegment)
								{
									m_rd.DisableStencil();
								}

								//Draw low and high line
								if ((series.m_bLineVisible && series.m_drawDataHighLineHXListP.Count > 0 && series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices.Count >0 )||
									(series.m_bLineVisibleLow && series.m_drawDataLowLineHXListP.Count > 0 
									&& series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices.Count > 0))
								{
									// In scrolling mode the low line is drawn first and the high
									// line second, both from shifted or combined page data.
									if (_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{

										if (series.m_drawDataLowLineHXListP.Count > 0)
										{
											if (needToShiftDrawdataAlongX)
											{
												rd_DrawData = m_rd.ShiftDataX(series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX);
											}
											else
											{
												rd_DrawData = m_rd.CombineDrawData(series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX, true);
											}											

											// With a low mask, the stencil is refilled from
											// _stencilMaskGeneral and the mask area is cleared
											// from it. The same stencil stays active for the high
											// line and is released after both lines.
											if (rd_MaskLow != null)
											{
												m_rd.ClearStencil(m_colorTransparent, 0);
												m_rd.DrawDataAsStencil(_stencilMaskGeneral);
												m_rd.ClearDataFromStencil(rd_MaskLow);
											}

											if (rd_DrawData != null)
											{
												series.m_drawDataLowLineHXListP[seriesPageIndex].Set(rd_DrawData);
												m_rd.EnableAntiAlias(seriesLineLowAntiAliasEnabled);
												m_rd.DrawWithDrawData(rd_DrawData);
												rd_DrawData = null;
											}
										}

										if (series.m_drawDataHighLineHXListP.Count > 0)
										{
											if (needToShiftDrawdataAlongX)
											{
												rd_DrawData = m_rd.ShiftDataX(series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX);
											}
											else
											{
												rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices, series.m_fShiftAmountX, true);
											}

											if (rd_DrawData != null)
											{
												series.m_drawDataHighLineHXListP[seriesPageIndex].Set(rd_DrawData);
												m_rd.EnableAntiAlias(seriesLineAntiAliasEnabled);
												m_rd.DrawWithDrawData(rd_DrawData);
											}
										}
										if (rd_MaskLow != null)
										{
											m_rd.DisableStencil();
										}
									}
									else
									{
										//Vertex buffers are used only with solid line in sweeping mode
										bool lowLineVisibleBell_3 = series.m_lineStyle.m_enumPattern == LinePattern.Solid &&
											(_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && _iViewIndex > 1);
										// A vertex buffer is used only for a solid line pattern in
										// sweeping mode when _iViewIndex is above 1.
										// vboMaskGeometry_5 holds the draw data that is actually
										// drawn for each line.
										DrawData vboMaskGeometry_5 = null;

										if (series.m_drawDataLowLineHXListP != null && series.m_drawDataLowLineHXListP.Count > 0 && series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices.Count > 0)
										{
											rd_DrawData = m_rd.CombineDrawData(series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices, false, true);

											if (rd_DrawData != null)
											{
												series.m_drawDataLowLineHXListP[seriesPageIndex].Set(rd_DrawData);												
											}											

											// The first draw data of the page's list is what gets
											// drawn or uploaded below, whether or not combining
											// produced new data.
											vboMaskGeometry_5 = series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices[0];
										}

										if (lowLineVisibleBell_3 && vboMaskGeometry_5 != null)
										{
											// Data too large for a vertex buffer falls back to
											// direct drawing, and any cached buffer for this line
											// is disposed and cleared.
											if (m_rd.IsDrawDataTooBigForVertexBuffer(vboMaskGeometry_5))
											{
												lowLineVisibleBell_3 = false;
												if (series.m_vertexBufferLLineGeometryLo_te != null)
												{
													m_rd.DisposeVertexBuffer(ref series.m_vertexBufferLLineGeometryLo_te);
													series.m_vertexBufferLLineGeometryLo_te = null;
												}
											}
											// StoreVertexBufferDataFromVertices receives the
											// existing buffer and returns the one to keep. Its out
											// value is passed later to DrawWithVertexBufferData.
											if (0 < series.m_drawDataLowLineHXListP[seriesPageIndex].m_listVertices.Count)
											{
												//Update VertexBufferData if needed
												series.m_vertexBufferLLineGeometryLo_te = m_rd.StoreVertexBufferDataFromVertices(series.m_vertexBufferLLineGeometryLo_te, vboMaskGeometry_5,
													true, out series.m_vertexBufferLLineGeometryLo_tec);												
											}
										}

										//Clip
										if (rd_MaskLow != null)
										{
											// In this branch the low-mask stencil is set up once
											// and covers both the low and high line.
											m_rd.ClearStencil(m_colorTransparent, 0);
											m_rd.DrawDataAsStencil(_stencilMaskGeneral);
											m_rd.ClearDataFromStencil(rd_MaskLow);
										}
										
										//Draw
										if (vboMaskGeometry_5 != null)
										{
											m_rd.EnableAntiAlias(seriesLineLowAntiAliasEnabled);
											// The buffer is drawn only when it is still allowed.
											// Otherwise the same draw data is drawn directly.
											if (lowLineVisibleBell_3)
											{
												m_rd.DrawWithVertexBufferData(series.m_vertexBufferLLineGeometryLo_te, vboMaskGeometry_5, series.m_vertexBufferLLineGeometryLo_tec);
											}
											else
											{
												m_rd.DrawWithDrawData(vboMaskGeometry_5);
											}
										}
										
										rd_DrawData = null;
										vboMaskGeometry_5 = null;
										// The high line repeats the low-line sequence: combine and
										// store, pick the first draw data, upload or fall back,
										// then draw.
										if (series.m_drawDataHighLineHXListP.Count > 0 && series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices.Count > 0)
										{
											rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices, false, true);

											if (rd_DrawData != null)
											{
												series.m_drawDataHighLineHXListP[seriesPageIndex].Set(rd_DrawData);
											}
										}

										if (series.m_drawDataHighLineHXListP.Count > 0 && series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices.Count > 0)
										{
											vboMaskGeometry_5 = series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices[0];
										}

										if (lowLineVisibleBell_3 && vboMaskGeometry_5 != null)
										{
											// If the low line already fell back,
											// lowLineVisibleBell_3 is false, so the high line
											// skips its buffer too.
											if (m_rd.IsDrawDataTooBigForVertexBuffer(vboMaskGeometry_5))
											{
												lowLineVisibleBell_3 = false;

												if (series.m_vertexBufferHLineGeometryLo_te != null)
												{
													m_rd.DisposeVertexBuffer(ref series.m_vertexBufferHLineGeometryLo_te);
													series.m_vertexBufferHLineGeometryLo_te = null;
												}
											}											
											if (0 < series.m_drawDataHighLineHXListP[seriesPageIndex].m_listVertices.Count)
											{
												//Update VertexBufferData if needed
												series.m_vertexBufferHLineGeometryLo_te = m_rd.StoreVertexBufferDataFromVertices(series.m_vertexBufferHLineGeometryLo_te, vboMaskGeometry_5,
												true, out series.m_vertexBufferLLineGeometryLo_tec);
											}
										}
										
										//Draw
										if (vboMaskGeometry_5 != null)
										{
											m_rd.EnableAntiAlias(seriesLineAntiAliasEnabled);

											if (lowLineVisibleBell_3)
											{
												m_rd.DrawWithVertexBufferData(series.m_vertexBufferHLineGeometryLo_te, vboMaskGeometry_5, series.m_vertexBufferLLineGeometryLo_tec);
											}
											else
											{
												m_rd.DrawWithDrawData(vboMaskGeometry_5);
											}
										}

										if (rd_MaskLow != null)
										{
											m_rd.DisableStencil();
										}
									}
								}

								//Mask visible for hi/low points as well
								if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
								{
									// Points use m_fLocalShiftAmountX instead of the series shift
									// amount used for areas and lines.
									DrawData low_DrawData = null;
									DrawData high_DrawData = null;

									if (_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										//Low points
										if (needToShiftDrawdataAlongX)
										{
											if (series.m_bPointsVisibleLow && series.m_drawDataLowPointHXList.Count > 0)
											{
												low_DrawData = m_rd.ShiftDataX(series.m_drawDataLowPointHXList[seriesPageIndex].m_listVertices, series.m_fLocalShiftAmountX);
											}
											//High points
											if (series.m_bPointsVisibleHigh && series.m_drawDataHighPointHXList.Count > 0)
											{
												high_DrawData = m_rd.ShiftDataX(series.m_drawDataHighPointHXList[seriesPageIndex].m_listVertices, series.m_fLocalShiftAmountX);
											}											
										}
										else
										{
											//Low points
											if (series.m_bPointsVisibleLow && series.m_drawDataLowPointHXList.Count > 0)
											{
												low_DrawData = m_rd.CombineDrawData(series.m_drawDataLowPointHXList[seriesPageIndex].m_listVertices, series.m_fLocalShiftAmountX, true);
											}
											//High points
											if (series.m_bPointsVisibleHigh && series.m_drawDataHighPointHXList.Count > 0)
											{
												high_DrawData = m_rd.CombineDrawData(series.m_drawDataHighPointHXList[seriesPageIndex].m_listVertices, series.m_fLocalShiftAmountX, true);
											}
										}


									}
									else
									{
										//Low Points
										if (series.m_bPointsVisibleLow && series.m_drawDataLowPointHXList.Count > 0)
										{
											low_DrawData = m_rd.CombineDrawData(series.m_drawDataLowPointHXList[seriesPageIndex].m_listVertices, false, true);
										}

										//High Points
										if (series.m_bPointsVisibleHigh && series.m_drawDataHighPointHXList.Count > 0)
										{
											high_DrawData = m_rd.CombineDrawData(series.m_drawDataHighPointHXList[seriesPageIndex].m_listVertices, false, true);
										}
									}

									//Low Points
									if (series.m_pointStyleLow != null)
									{
										// The low point style's antialias setting applies only
										// when that style exists. Otherwise the previous state
										// carries over.
										m_rd.EnableAntiAlias(series.m_pointStyleLow.m_bAntialiasing);
									}

									// The low-mask stencil is set up once for both point sets and
									// released after the high points.
									if(rd_MaskLow != null)
									{										
										m_rd.ClearStencil(m_colorTransparent, 0);
										m_rd.DrawDataAsStencil(_stencilMaskGeneral);
										m_rd.ClearDataFromStencil(rd_MaskLow);
									}

									if (low_DrawData != null)
									{
										series.m_drawDataLowPointHXList[seriesPageIndex].Set(low_DrawData);
										m_rd.DrawWithDrawData(low_DrawData);
									}

									//High Points
									if (series.m_pointStyleHigh != null)
									{
										// High points fall back to the general point style's
										// antialias setting when no high point style is set.
										m_rd.EnableAntiAlias(series.m_pointStyleHigh.m_bAntialiasing);
									}
									else if (series.m_pointStyle != null)
									{
										m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);
									}

									if (high_DrawData != null)
									{
										series.m_drawDataHighPointHXList[seriesPageIndex].Set(high_DrawData);
										m_rd.DrawWithDrawData(high_DrawData);
									}

									if(rd_MaskLow != null)
									{										
										m_rd.DisableStencil();
									}
								}

								// The mask is disposed only after fills, lines and points have all
								// used it.
								DrawData.Dispose(rd_MaskLow);
							}
							else
							{
								/////////////////// iIndex > 0 execute here /////////////////////////

								DrawData rd_MaskLow = null;
								if (series.m_vertexesMaskHigh != null)
								{
									// Segment indexes above 0 use flat draw-data lists without
									// paging or X shifting.
									rd_MaskLow = _GetMaskLow(series, _fMinPosition, _fMaxPosition, segmentTop, segmentHeight);
								}

								//Area Color Filling
								DrawData rd_DrawData = null;
								

								//m_drawDataHighArea MUST have "Combine= true"
								rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighAreaList, false, true);
								// Here combined data is appended to the list with Add instead of
								// replacing a page entry. The stencil path is always used,
								// whatever the limit flags are. The high area is drawn first.
								if (rd_DrawData != null)
								{
									series.m_drawDataHighAreaList.Add(rd_DrawData);									

									//Set high geometry into stencil buffer												
									m_rd.EnableAntiAlias(seriesAntialiasEnabled);

									m_rd.ClearStencil(m_colorTransparent, 0);
									m_rd.DrawDataAsStencil(rd_DrawData);

									if (rd_MaskLow != null)
									{
										m_rd.ClearDataFromStencil(rd_MaskLow);
									}

									_DrawSeries_DrawHighAndLowGeometriesLine(series, false);
								}

								//m_drawDataLowArea MUST have "Combine= true"
								rd_DrawData = m_rd.CombineDrawData(series.m_drawDataLowAreaList, false, true);
								// The low area follows the same stencil sequence, with true passed
								// to the helper.
								if (rd_DrawData != null)
								{
									series.m_drawDataLowAreaList.Add(rd_DrawData);

									//Set low geometry into stencil buffer												
									m_rd.EnableAntiAlias(seriesAntialiasEnabled);

									m_rd.ClearStencil(m_colorTransparent, 0);
									m_rd.DrawDataAsStencil(rd_DrawData);

									if (rd_MaskLow != null)
									{
										m_rd.ClearDataFromStencil(rd_MaskLow);
									}

									_DrawSeries_DrawHighAndLowGeometriesLine(series, true);
								}

								//Disable effect in 'paletted' case
								if (series.UsePalette && series.m_palette != null && series.m_palette.NumberOfSteps > 0)
								{									
									m_rd.CurrentEffectEndPass();
									m_rd.CurrentEffectEnd();
								}

								// One DisableStencil call releases the stencil after both area
								// passes.
								m_rd.DisableStencil();

								//Draw low&high-line
								if ((series.m_bLineVisible && series.m_drawDataHighLineList.Count > 0) || (series.m_bLineVisibleLow && series.m_drawDataLowLineList.Count > 0))
								{
									//low
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataLowLineList, false, true);
									// The low-mask stencil is prepared once before the low and
									// high lines and released after them.
									if (rd_MaskLow != null)
									{
										m_rd.ClearStencil(m_colorTransparent, 0);
										m_rd.DrawDataAsStencil(_stencilMaskGeneral);
										m_rd.ClearDataFromStencil(rd_MaskLow);
									}
									if (rd_DrawData != null)
									{
										series.m_drawDataLowLineList.Add(rd_DrawData);
										m_rd.EnableAntiAlias(seriesLineLowAntiAliasEnabled);
										m_rd.DrawWithDrawData(rd_DrawData);
									}

									//hi
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataHighLineList, false, true);
									if (rd_DrawData != null)
									{											
										series.m_drawDataHighLineList.Add(rd_DrawData);
										m_rd.EnableAntiAlias(seriesLineAntiAliasEnabled);
										m_rd.DrawWithDrawData(rd_DrawData);
									}

									if (rd_MaskLow != null)
									{
										m_rd.DisableStencil();
									}
								}

								//Mask visible for hi/low points as well
								if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
								{

									// The points reuse the same general-mask-minus-low-mask
									// stencil as the lines.
									if (rd_MaskLow != null)
									{										
										m_rd.ClearStencil(m_colorTransparent, 0);
										m_rd.DrawDataAsStencil(_stencilMaskGeneral);
										m_rd.ClearDataFromStencil(rd_MaskLow);
									}

									//Low Points
									rd_DrawData = m_rd.CombineDrawData(series.m_drawDataLowPointList, false, true);
									if (rd_DrawData != null)
									{
										series.m_drawDataLowPointList.Add(rd_DrawData);
										// In this branch the low and high point styles are read
										// without a fallback to the general point style.
										m_rd.EnableAntiAlias(series.m_pointStyleLow.m_bAntialiasing);
										m_rd.DrawWithDrawData(rd_DrawData);
									}

									//High Points
									DrawData drdHi = m_rd.CombineDrawData(series.m_drawDataHighPointList, false, true);
									if (drdHi != null)
									{
										series.m_drawDataHighPointList.Add(drdHi);
										m_rd.EnableAntiAlias(series.m_pointStyleHigh.m_bAntialiasing);
										m_rd.DrawWithDrawData(drdHi);
									}

									if (rd_MaskLow != null)
									{										
										m_rd.DisableStencil();
									}
								}

								DrawData.Dispose(rd_MaskLow);
							}

							// This runs once for every series that reached drawing, with the same
							// position range and indexes.
							_TempDrawingDone(_fMinPosition, _fMaxPosition, series, iIndex, _iViewIndex);
						}
					}
				}
			}			
			// The antialias state saved at entry is restored, and the clip rectangle is set back
			// to the whole segment viewport.
			m_rd.EnableAntiAlias(antiAliasState);
			m_rd.SetClipRect(viewportRect);
		}

		#endregion
		#endregion
	}
}
