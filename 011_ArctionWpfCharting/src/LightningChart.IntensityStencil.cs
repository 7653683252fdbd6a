/*
 * Draws the intensity series bound to one X axis through a stencil mask, one series at a time.
 * PIDrawIntensityStencil resolves each series' axes and clip rectangle, then rebuilds the stencil
 * from the series' additive and subtractive areas and its clear data. It then picks a render pass
 * from fill style, palette type and contour line type, and draws the fill, highlight overlay,
 * wireframe, contour lines with labels and fill lines. PIDrawAdditiveStencilAreas and
 * PIClearSubtractiveStencilAreas write and clear stencil parts, and the first reports whether
 * anything additive was written, which steers the second. Culling is switched off while series are
 * drawn and set to counterclockwise once all have been drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesXY;
using Rectangle = Arction.RenderingDefinitions.RectangleRD;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		/// <summary>
		/// iSegment picks which set of series data is drawn: 0 uses the per-mesh triangle path
		/// lists and the top contour data, 1 uses the single drawData fields and the bottom contour
		/// data. bUpdateXY forces positions to be recalculated.
		/// </summary>
		private void PIDrawIntensityStencil(
			AxisX axisX, double xStart, double xEnd,
			int iSegment, double bottom, int gridOffset,
			bool bUpdateXY)
		{
			if (_featureNumbers[8] == 0)
			{
				return;
			}

			// m_rd and m_viewXY are dereferenced throughout, so the method leaves before any
			// render state is changed.
			if (m_rd == null || m_viewXY == null)
			{
				return;
			}

			// Any value other than 0 or 1 draws nothing, because every later branch and the
			// m_isStencilUpdateNeeded lookup assume one of these two segments.
			if (iSegment < 0 || iSegment > 1)
			{
				return;
			}

			var listSeries = m_viewXY.GetIntensitySeriesOfAxisX(axisX);
			if (listSeries.Count < 1)
			{
				return;
			}

			// One visible series is enough to go on; an all-hidden list returns before any effect
			// is loaded or preparation runs.
			var bShow = false;
			foreach (var serie in listSeries)
			{
				if (serie.m_bVisible)
				{
					bShow = true;
					break;
				}
			}

			if (!bShow)
			{
				return;
			}

			//Determine maximum palette steps.
			var maxcolors = 0;
			var bFastContour = false;
			foreach (var serie in listSeries)
			{
				if (serie.m_bVisible)
				{
					if (serie.m_palette != null && serie.m_palette.m_listSteps != null)
					{
						var cc = serie.m_palette.m_listSteps.Count;
						if (cc >= 1)
						{
							if (cc > maxcolors)
							{
								maxcolors = cc;
							}

							if (serie != null)
							{
								serie.PrepareRendering(m_viewXY);
							}

							if (serie.IsFastContour())
							{
								bFastContour = true;
							}
						}
					}
				}
			}

			// The IntensityScale effect, sized by maxcolors, is loaded only when some series uses
			// fast contour; otherwise the shared effect stays null.
			var effectIntensityScale = !bFastContour ? null : m_rd.LoadEffect(EffectFlags.IntensityScale, new int[] { maxcolors });
			// bNeedsTex is passed by ref to every CheckNeedsTexture call and is not reset here
			// between series, so its value after each call decides whether that series is skipped.
			var bNeedsTex = false;

			//get clip rect
			var rectClip = m_rd.GetClipRect();

			//Y axis layout
			var yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			// wtemm, a rectangle over the outer graph area, is built once and reused as a
			// full-area stencil fill whenever no additive areas were written.
			if (wtemm == null)
			{
				m_rd.MakeRectangle(m_viewXY.m_rectGraphOuter, 0, ColorRD.White, ColorRD.White, ref wtemm);
			}

			foreach (var serie in listSeries)
			{
				if (serie.m_intensityGridIsTooBig)
				{
					continue;
				}

				// A Y axis index past the end is reset to 0 on the series itself; for example,
				// with 2 Y axes an index of 5 becomes 0.
				var yAxesCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
				if (yAxesCount <= serie.m_iAssignYAxisIndex)
				{
					serie.m_iAssignYAxisIndex = 0;
				}

				if (serie.m_iAssignYAxisIndex < 0 || serie.m_iAssignXAxisIndex < 0)
				{
					continue;
				}

				serie.CheckNeedsTexture(ref bNeedsTex);
				if (!serie.m_bVisible || bNeedsTex)
				{
					continue;
				}

				// bFastContour is reassigned per series, so from here on it describes the current
				// series only. A fast-contour series is skipped if the shared effect failed to
				// load.
				if (serie.IsFastContour())
				{
					//Fast Contour
					bFastContour = true;
					m_rd.CurrentEffectSet(effectIntensityScale);
					if (!m_rd.CurrentEffectLoaded())
					{
						continue;
					}
				}
				else
				{
					bFastContour = false;
					m_rd.CurrentEffectSet(null);
				}

				// Axes are resolved from the assigned indices once and cached on the series; a
				// series whose resolved X axis differs from axisX is skipped.
				if (serie.m_axisY == null)
				{
					if (serie.m_iAssignYAxisIndex < 0 || yAxesCount <= serie.m_iAssignYAxisIndex)
					{
						continue;
					}

					serie.m_axisY = m_viewXY.m_listYAxes[serie.m_iAssignYAxisIndex];
				}

				if (serie.m_axisX == null)
				{
					if (serie.m_iAssignXAxisIndex < 0)
					{
						continue;
					}

					var xAxesCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
					if (xAxesCount <= serie.m_iAssignXAxisIndex)
					{
						continue;
					}

					serie.m_axisX = m_viewXY.m_listXAxes[serie.m_iAssignXAxisIndex];
				}

				if (axisX != serie.m_axisX)
				{
					continue;
				}

				serie.m_axisY.GetGraphSegmentTopAndHeight(out var segmentTop, out var segmentHeight);

				var rectClip2 = rectClip;
				// Limiting to the stack segment applies only to Stacked and Segmented layouts; the
				// band from segmentTop with height segmentHeight is intersected with the full clip
				// rectangle.
				if (serie.m_bLimitYToStackSegment)
				{
					if (yAxesLayout == YAxesLayout.Stacked ||
					    yAxesLayout == YAxesLayout.Segmented)
					{
						var rect2 = new Rectangle(rectClip.Left, segmentTop, rectClip.Width, segmentHeight);
						rect2.Intersect(rectClip);
						rectClip2 = rect2;
					}
				}

				m_rd.SetClipRect(rectClip2);

				// The stencil is cleared to 0 for every series so one series' mask never affects
				// the next, and culling is turned off so polygons of either winding are drawn.
				m_rd.ClearStencil(wteif, 0);
				m_rd.SetRenderState(RenderState.CullMode, Cull.None);

				if (serie.m_isStencilUpdateNeeded[iSegment] || bUpdateXY)
				{
					//positions or area may have changed. Invalidate stencil.
					serie.InvalidateStencil();
				}

				// Records whether any additive path was written; this decides whether wtemm must
				// fill the stencil before clearing and how subtractive areas are applied.
				var bStencilHasAdditive = false;

				// Additive areas are written before subtractive ones, because the subtractive pass
				// cuts holes from, or adds to, what the additive pass left.
				if (serie.m_intensitySeriesStencil != null)
				{
					if (serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null &&
					    0 < serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
					{
						//Draw additive stencil areas
						bStencilHasAdditive = PIDrawAdditiveStencilAreas(serie);
					}

					if (serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null &&
					    0 < serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
					{
						//Clear subtractive stencil areas
						PIClearSubtractiveStencilAreas(serie, bStencilHasAdditive);
					}
				}

				// With no additive areas, the stencil is first filled with wtemm so the clear data
				// has something to cut away. The clear data is made from the X range and segment
				// band and is disposed right after use.
				if (serie.m_clearAreaData != null)
				{
					var ddFillClear = PIMakeClearData(serie, xStart, xEnd, segmentTop, segmentHeight);
					if (!bStencilHasAdditive)
					{
						m_rd.DrawDataAsStencil(wtemm);
					}

					m_rd.ClearDataFromStencil(ddFillClear);
					DrawData.Dispose(ddFillClear);
				}
				else
				{
					serie.m_drawdataClear = null;
				}

				// Raising the per-segment flag makes the next condition recalculate positions
				// whenever an XY update was requested.
				if (bUpdateXY)
				{
					serie.m_isStencilUpdateNeeded[iSegment] = true;
				}

				// Positions are also recalculated when the segment's fill data is absent: segment
				// 0 needs m_drawData_Fill or m_fillPaths, and segment 1 needs one of the two
				// FillLowToZero fields.
				if (serie.m_isStencilUpdateNeeded[iSegment] ||
				    (iSegment == 0 &&
				     serie.m_drawData_Fill == null && serie.m_fillPaths == null ||
				     iSegment == 1 &&
				     serie.m_drawData_FillLowToZero == null &&
				     serie.m_drawData_FillLowToZeroMore == null))
				{
					//Calculate the new positions
					var yAxis = m_viewXY.m_listYAxes[serie.m_iAssignYAxisIndex];
					yAxis.GetGraphSegmentTopAndHeight(out var segTop, out var segHeight);


					serie.PICalculateDataPointsXY(xStart, xEnd, iSegment, segTop, segHeight);
				}

				// bIgnoreStencil lives outside the cycle loop and is not reset per cycle, so a
				// value set in one cycle is still in effect in the next.
				var bUsesTexture = false;
				var bIgnoreStencil = false;
				var gridSerie = serie as IntensityGridSeries;
				if (gridSerie != null)
				{
					bUsesTexture = gridSerie.m_bPixelRendering;
				}

				// Per-series shader constants; g_AAWidth is half the fast contour zone range, so a
				// range of 4 gives 2.
				if (bFastContour)
				{
					m_rd.CurrentEffectSetTechnique("IntensityMaterial");
					m_rd.CurrentEffectSetValue("g_vecCameraPosition", ExtensionsClass.ToRawColor4(serie.m_cameraInternal));
					m_rd.CurrentEffectSetValue("g_lineColor", ExtensionsClass.ToRawColor4(serie.m_contourLineStyle.m_color));
					m_rd.CurrentEffectSetValue("g_AAWidth", (float)(serie.m_dFastContourZoneRange / 2));
				}

				// One draw cycle by default, two with cross triangulation, and always one for a
				// pixel-rendered grid series. Cycle 1 uses the alternate palette values and, for
				// FromSurfacePoints without texture, the toned pass.
				var overallNumberOfCycles = 1;
				if (serie.m_bUseCrossTriangulating)
				{
					overallNumberOfCycles += 1; //custom amount of cycles
				}

				if (serie is IntensityGridSeries)
				{
					bUsesTexture = gridSerie.m_bPixelRendering;
					if (bUsesTexture)
					{
						overallNumberOfCycles = 1;
					}
				}

				var bHighlightChecked = false;
				for (var iInternalCycle = 0; iInternalCycle < overallNumberOfCycles; iInternalCycle++)
				{
					if (bFastContour)
					{
						//Fast Contour
						PISetPaletteIntensityValues(serie.m_palette, (iInternalCycle == 1));
					}

					// The fill style picks the base pass, and contour line type FastColorZones or
					// FastPalettedZones replaces it with its variant; for example, Paletted with a
					// Gradient palette and FastColorZones gives
					// IntensityGridPalettedMainGradationZones.
					var passID = Pass.IntensityGrid;

					if (bUsesTexture)
					{
						// Only Paletted and any fill style not listed keep bOpacity true, so only
						// they send the interpolated opacity values to the effect.
						var bOpacity = true;
						if (serie.m_fillStyle == IntensityFillStyle.Toned)
						{
							bHighlightChecked = true;
							bOpacity = false;
						}
						else if (serie.m_fillStyle == IntensityFillStyle.Solid)
						{
							bIgnoreStencil = true;
							bOpacity = false;
						}
						else if (serie.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
						{
							bHighlightChecked = true;
							bOpacity = false;
						}
						else if (serie.m_fillStyle == IntensityFillStyle.Paletted)
						{
							if (serie.m_palette.m_type == PaletteType.Steps)
							{
								passID = Pass.IntensityGridPalettedMain_Steps;
							}
							else
							{
								passID = Pass.IntensityGridPalettedMain_Gradation;
							}
						}

						if (bFastContour)
						{
							if (bOpacity)
							{
								m_rd.CurrentEffectSetValue("g_opacity", gridSerie.m_interpolatedOpacity);
								m_rd.CurrentEffectSetValue("g_opacityAtMin", gridSerie.m_interpolatedFillOpacity);
							}
						}
					}
					else
					{
						// FromSurfacePoints draws the quads-texture pass in cycle 0 and the toned
						// main pass in cycle 1.
						if (serie.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
						{
							if (iInternalCycle == 0)
							{
								passID = Pass.Solid_QuadsTexture;
								if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
								{
									passID = Pass.Solid_QuadsTextureZones;
								}
								else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
								{
									passID = Pass.Solid_QuadsTexturePaletted;
								}
							}
							else
							{
								passID = Pass.IntensityGridTonedMain;
								if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
								{
									passID = Pass.IntensityGridTonedMainZones;
								}
								else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
								{
									passID = Pass.IntensityGridTonedMainPaletted;
								}
							}
						}
						else if (serie.m_fillStyle == IntensityFillStyle.Paletted)
						{
							if (serie.m_palette.m_type == PaletteType.Gradient)
							{
								//Gradation palette
								passID = Pass.IntensityGridPalettedMainGradation;
								if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
								{
									passID = Pass.IntensityGridPalettedMainGradationZones;
								}
								else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
								{
									passID = Pass.IntensityGridPalettedMainGradationPaletted;
								}
							}
							else
							{
								//Steps palette
								passID = Pass.IntensityGridPalettedMainSteps;
								if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
								{
									passID = Pass.IntensityGridPalettedMainStepsZones;
								}
								else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
								{
									passID = Pass.IntensityGridPalettedMainStepsPaletted;
								}
							}
						}
						else if (serie.m_fillStyle == IntensityFillStyle.Toned)
						{
							passID = Pass.IntensityGridToned;
							if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
							{
								passID = Pass.IntensityGridTonedZones;
							}
							else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
							{
								passID = Pass.IntensityGridTonedPaletted;
							}
						}
						else if (serie.m_fillStyle == IntensityFillStyle.Solid)
						{
							// Solid fill skips the stencil unless a zone line type is used, in
							// which case the stencil is honoured again.
							passID = Pass.Solid;
							bIgnoreStencil = true;
							if (serie.m_contourLineType == ContourLineTypeXY.FastColorZones)
							{
								passID = Pass.SolidZones;
								bIgnoreStencil = false;
							}
							else if (serie.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
							{
								passID = Pass.SolidPaletted;
								bIgnoreStencil = false;
							}
						}
					}

					// The chosen pass reaches the effect as the integer techID and must be
					// committed before the effect begins.
					if (bFastContour)
					{
						m_rd.CurrentEffectSetValue("techID", (int)passID);
						m_rd.CurrentEffectCommitChanges();
					}

					// With bIgnoreStencil set, neither the fill nor its highlight is drawn in this
					// cycle.
					if (!bIgnoreStencil)
					{
						var highlightEnabled = serie.IsHighlighted();
						serie.m_bHighlightActive = highlightEnabled;
						// Mesh series are drawn antialiased; antialiasing is switched off again
						// after the highlight overlay.
						if (serie is IntensityMeshSeries)
						{
							m_rd.EnableAntiAlias(true);
						}

						if (highlightEnabled && bUsesTexture)
						{
							bHighlightChecked = true;
						}

						// With bHighlightChecked set, pass 0 is not begun, and its matching
						// EndPass below is skipped for the same reason.
						if (bFastContour)
						{
							m_rd.CurrentEffectBegin();
							if (!bHighlightChecked)
							{
								m_rd.CurrentEffectBeginPass(0);
							}
						}

						PIDrawIntensityPolygons(serie, iSegment, iInternalCycle, bUsesTexture);
						if (bFastContour && !bHighlightChecked)
						{
							m_rd.CurrentEffectEndPass();
						}

						// The highlight redraws the same polygons with a 0.5 blend on overlay pass
						// 1, or with textures on pass 2 for a Gradient palette and pass 3
						// otherwise. Blink blends with wteew and increments wtefo on each draw;
						// Simple blends with yellow.
						if (highlightEnabled)
						{
							var overlayTechID = 1;
							if (bUsesTexture)
							{
								if (serie.m_palette.m_type == PaletteType.Gradient)
								{
									overlayTechID = 2;
								}
								else
								{
									overlayTechID = 3;
								}
							}

							if (serie.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								wtefo++;
								if (bFastContour)
								{
									//Medium Blend effect
									m_rd.CurrentEffectSetValue("g_vecBlendColor", ExtensionsClass.ToRawColor4(wteew));
									m_rd.CurrentEffectSetValue("g_blendFactor", 0.5f);
									m_rd.CurrentEffectCommitChanges();
									m_rd.CurrentEffectBeginPass(overlayTechID);
								}

								PIDrawIntensityPolygons(serie, iSegment, iInternalCycle, bUsesTexture);
								if (bFastContour)
								{
									m_rd.CurrentEffectEndPass();
								}
							}
							else if (serie.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								if (bFastContour)
								{
									//Medium blend effect
									m_rd.CurrentEffectSetValue("g_vecBlendColor",
										ExtensionsClass.ToRawColor4(ExtensionsClass.ToColorRD(DefaultColors.Yellow)));
									m_rd.CurrentEffectSetValue("g_blendFactor", 0.5f);
									m_rd.CurrentEffectCommitChanges();
									m_rd.CurrentEffectBeginPass(overlayTechID);
								}

								PIDrawIntensityPolygons(serie, iSegment, iInternalCycle, bUsesTexture);
								if (bFastContour)
								{
									m_rd.CurrentEffectEndPass();
								}
							}
						}


						if (bFastContour)
						{
							m_rd.CurrentEffectEnd();
						}

						m_rd.EnableAntiAlias(false);
					}
				}

				// meshIndex, also used as stencilID, is read from the series only for segment 0;
				// segment 1 leaves it at 0.
				var meshIndex = 0;
				if (iSegment == 0)
				{
					meshIndex = serie.GetMeshIndex();
				}

				var stencilID = meshIndex;

				// Segment 0 draws only the first draw data of the mesh's triangle fill path, which
				// holds the whole grid, while segment 1 draws m_drawDataFill.
				if (serie.m_wireframeType == SurfaceWireframeType.Wireframe ||
				    serie.m_wireframeType == SurfaceWireframeType.Dots)
				{
					//Wireframe based on data points.
					if (iSegment == 0)
					{
						if (serie.m_trianglePathsFill != null)
						{
							if (0 < serie.m_trianglePathsFill.Count)
							{
								if (0 < serie.m_trianglePathsFill[stencilID].m_lstDrawData.Count)
								{
									//use only the first one, it contain whole grid.
									m_rd.DrawWithDrawData(serie.m_trianglePathsFill[stencilID].m_lstDrawData[0]);
								}
							}
						}
					}

					if (iSegment == 1)
					{
						if (serie.m_drawDataFill != null)
						{
							m_rd.DrawWithDrawData(serie.m_drawDataFill);
						}
					}
				}
				else if (serie.m_wireframeType ==
				         SurfaceWireframeType.WireframeSourcePointColored ||
				         serie.m_wireframeType ==
				         SurfaceWireframeType.DotsSourcePointColored)
				{
					//Wireframe based on data points Source IDs.
					if (iSegment == 0)
					{
						if (serie.m_trianglePathsFill != null && serie.m_trianglePathsFill != null)
						{
							if (0 < serie.m_trianglePathsFill.Count)
							{
								if (0 < serie.m_trianglePathsFill[stencilID].m_lstDrawData.Count)
								{
									//use only the first one, it contain whole grid.
									m_rd.DrawWithDrawData(serie.m_trianglePathsFill[stencilID].m_lstDrawData[0]);
								}
							}
						}
					}

					if (iSegment == 1)
					{
						if (serie.m_drawDataFill != null)
						{
							m_rd.DrawWithDrawData(serie.m_drawDataFill);
						}
					}
				}
				else if (serie.m_wireframeType ==
				         SurfaceWireframeType.WireframePalettedByValue ||
				         serie.m_wireframeType == SurfaceWireframeType.DotsPaletted)
				{
					//Wireframe with color taken from palette by using value for index.
					if (m_rd.CurrentEffectLoaded())
					{
						m_rd.CurrentEffectSetTechnique("IntensityMaterial");
						// The technique ID written to the effect is chosen by palette type, and
						// the palette values are set before the effect begins.
						if (serie.m_palette.m_type == PaletteType.Steps)
						{
							m_rd.CurrentEffectSetValue("techID", 13);
						}
						else
						{
							m_rd.CurrentEffectSetValue("techID", 16);
						}

						this.PISetPaletteIntensityValues(serie);

						//Draw based on data position
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);

						if (iSegment == 0)
						{
							if (serie.m_trianglePathsFill != null)
							{
								if (0 < serie.m_trianglePathsFill.Count)
								{
									if (0 < serie.m_trianglePathsFill[stencilID].m_lstDrawData.Count)
									{
										//use only the first one, it contain whole grid.
										m_rd.DrawWithDrawData(serie.m_trianglePathsFill[stencilID]
											.m_lstDrawData[0]);
									}
								}
							}
						}

						if (iSegment == 1)
						{
							if (serie.m_drawDataFill != null)
							{
								m_rd.DrawWithDrawData(serie.m_drawDataFill);
							}
						}

						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}
					else
					{
						//Draw based on data position
						if (iSegment == 0)
						{
							if (serie.m_trianglePathsFill != null)
							{
								if (0 < serie.m_trianglePathsFill.Count)
								{
									if (0 < serie.m_trianglePathsFill[stencilID].m_lstDrawData.Count)
									{
										//use only the first one, it contain whole grid.
										m_rd.DrawWithDrawData(serie.m_trianglePathsFill[stencilID]
											.m_lstDrawData[0]);
									}
								}
							}
						}

						if (iSegment == 1)
						{
							if (serie.m_drawDataFill != null)
							{
								m_rd.DrawWithDrawData(serie.m_drawDataFill);
							}
						}
					}
				}

				//Contour lines and strings /////////////////////////
				if (iSegment == 0)
				{
					meshIndex = serie.GetMeshIndex();
					if (0 < serie.m_trianglePathsContour.Count)
					{
						m_rd.EnableAntiAlias(serie.m_contourLineStyle.m_enumAntiAliasing ==
						                     LineAntialias.Normal);
						DrawData dataClear = null;
						var countLabels = 0;

						// If the series has no stencil areas, wtemm fills the stencil first; each
						// label's rotated rectangle is then cleared out so contour lines are not
						// drawn under the labels.
						if (serie.m_contourLabelsOptions.m_bVisible && serie.m_contourStringInfo != null)
						{
							countLabels = serie.m_contourStringInfo.Count;
							if (serie.m_intensitySeriesStencil == null ||
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData == null ||
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count <= 0)
							{
								if (serie.m_intensitySeriesStencil == null ||
								    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData == null ||
								    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count <= 0)
								{
									//write the stencil.
									m_rd.DrawDataAsStencil(wtemm);
								}
							}
						}

						for (var iString = 0; iString < countLabels; iString++)
						{
							var rectMeasure = serie.m_contourStringInfo[iString].m_rectFTextMeasured;

							dataClear = m_rd.MakeRectangleRotatedDrawData(rectMeasure,
								serie.m_contourStringInfo[iString].m_dAngle, ColorRD.White);

							m_rd.ClearDataFromStencil(dataClear);
							DrawData.DisposeAndNull(ref dataClear);
						}

						foreach (var drawData in serie.m_trianglePathsContour[meshIndex].m_lstDrawData)
						{
							m_rd.DrawWithDrawData(drawData);
						}

						// The stencil is disabled before labels are drawn. If the series has
						// stencil areas, they are written again and the batch is drawn with its
						// stencil flag set.
						m_rd.DisableStencil();

						if (serie.m_contourLabelsOptions.m_bVisible && serie.m_contourStringInfo != null)
						{
							var bWriteStencil = false;
							if (serie.m_intensitySeriesStencil != null &&
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null &&
							    0 < serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
							{
								bStencilHasAdditive = PIDrawAdditiveStencilAreas(serie);
								bWriteStencil = true;
							}

							if (serie.m_intensitySeriesStencil != null &&
							    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null &&
							    0 < serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
							{
								PIClearSubtractiveStencilAreas(serie, bStencilHasAdditive);
								bWriteStencil = true;
							}

							if (bWriteStencil)
							{
								m_rd.DrawRotatedContourStringBatch(serie.m_contourStringInfo, true);
							}
							else
							{
								m_rd.DrawRotatedContourStringBatch(serie.m_contourStringInfo, false);
							}
						}

						m_rd.EnableAntiAlias(false);
					}
				}
				else
				{
					if (serie.m_trianglePathsContourBottom != null)
					{
						m_rd.EnableAntiAlias(serie.m_contourLineStyle.m_enumAntiAliasing ==
						                     LineAntialias.Normal);
						DrawData dataClear = null;
						var countLabels = 0;

						if (serie.m_contourLabelsOptions.m_bVisible && serie.m_contourStringInfoBottom != null)
						{
							countLabels = serie.m_contourStringInfoBottom.Count;
							if (serie.m_intensitySeriesStencil == null ||
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData == null ||
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count <= 0)
							{
								if (serie.m_intensitySeriesStencil == null ||
								    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData == null ||
								    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count <= 0)
								{
									//write the stencil.
									m_rd.DrawDataAsStencil(wtemm);
								}
							}
						}

						for (var iString = 0; iString < countLabels; iString++)
						{
							var rectMeasure = serie.m_contourStringInfoBottom[iString].m_rectFTextMeasured;

							// Bottom labels clear only the middle half of their measured height;
							// for example, Y 100 and Height 20 become Y 105 and Height 10.
							rectMeasure.Y += rectMeasure.Height / 4;
							rectMeasure.Height = rectMeasure.Height / 2;

							dataClear = m_rd.MakeRectangleRotatedDrawData(rectMeasure,
								serie.m_contourStringInfoBottom[iString].m_dAngle, ColorRD.White);

							m_rd.ClearDataFromStencil(dataClear);
							DrawData.Dispose(dataClear);
						}

						DrawData.DisposeAndNull(ref dataClear);
						{
							var data = serie.m_trianglePathsContourBottom;

							foreach (var drawData in data)
							{
								m_rd.DrawWithDrawData(drawData);
							}
						}
						m_rd.DisableStencil();

						if (serie.m_contourLabelsOptions.m_bVisible && serie.m_contourStringInfoBottom != null)
						{
							var bWriteStencil = false;

							if (serie.m_intensitySeriesStencil != null &&
							    serie.m_intensitySeriesStencil.m_listAdditiveStencilData != null &&
							    0 < serie.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
							{
								bStencilHasAdditive = PIDrawAdditiveStencilAreas(serie);
								bWriteStencil = true;
							}

							if (serie.m_intensitySeriesStencil != null &&
							    serie.m_intensitySeriesStencil.m_listSubtractiveStencilData != null &&
							    0 < serie.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
							{
								PIClearSubtractiveStencilAreas(serie, bStencilHasAdditive);
								bWriteStencil = true;
							}

							if (bWriteStencil)
							{
								m_rd.DrawRotatedContourStringBatch(
									serie.m_contourStringInfoBottom, true);
							}
							else
							{
								m_rd.DrawRotatedContourStringBatch(
									serie.m_contourStringInfoBottom, false);
							}
						}

						m_rd.EnableAntiAlias(false);
					}
				}

				// Fill lines are drawn antialiased, from the mesh's first draw data for segment 0
				// or from m_drawDataFLina otherwise.
				if (iSegment == 0)
				{
					if (0 < serie.m_trianglePathsFLine[meshIndex].m_lstDrawData.Count)
					{
						m_rd.EnableAntiAlias(true);
						m_rd.DrawWithDrawData(serie.m_trianglePathsFLine[meshIndex].m_lstDrawData[0]);
						m_rd.EnableAntiAlias(false);
					}
				}
				else
				{
					if (serie.m_drawDataFLina != null)
					{
						m_rd.EnableAntiAlias(true);
						m_rd.DrawWithDrawData(serie.m_drawDataFLina);
						m_rd.EnableAntiAlias(false);
					}
				}

				// The stencil is disabled at the end of each series, and culling is restored only
				// after all series are drawn.
				m_rd.DisableStencil();
			}

			m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
		}

		/// <summary>
		/// Expects m_intensitySeriesStencil and its additive list to exist, which the callers check
		/// first. With m_bIgnoreHoles set, every part is written to the stencil; otherwise parts
		/// flagged in m_listDrawIgnore are cleared, as holes, and the rest are written. Returns
		/// true once any non-empty path is processed, even if all its parts were cleared.
		/// </summary>
		private bool PIDrawAdditiveStencilAreas(IntensitySeriesBase series)
		{
			var bDrawn = false;

			IList<StencilArea> listArea = series.m_intensitySeriesStencil.m_listAdditiveStencilData;
			var countAreas = listArea.Count;
			for (var iArea = 0; iArea < countAreas; iArea++)
			{
				if (listArea[iArea].m_listDrawData == null)
				{
					continue;
				}

				var countPath = listArea[iArea].m_listDrawData.Count;
				var bIgnoreHoles = listArea[iArea].m_bIgnoreHoles;
				//draw all drawdata to stencil.
				for (var iPath = 0; iPath < countPath; iPath++)
				{
					var ddata = listArea[iArea].m_listDrawData[iPath];
					if (ddata == null || ddata.Length == 0)
					{
						continue;
					}

					bDrawn = true;

					// m_listDrawIgnore must hold one flag list per path, with one flag for each
					// draw data part of that path.
					var listIgnore = listArea[iArea].m_listDrawIgnore[iPath];

					var count = ddata.Length;
					if (bIgnoreHoles)
					{
						//Draw every drawdata to stencil.
						for (var i = 0; i < count; i++)
						{
							m_rd.DrawDataAsStencil(ddata[i]);
						}
					}
					else
					{
						//Use ignore list
						for (var i = 0; i < count; i++)
						{
							if (listIgnore[i])
							{
								m_rd.ClearDataFromStencil(ddata[i]);
							}
							else
							{
								m_rd.DrawDataAsStencil(ddata[i]);
							}
						}
					}
				}
			}

			return bDrawn;
		}

		/// <summary>
		/// Expects m_intensitySeriesStencil and its subtractive list to exist, which the callers
		/// check first. With holes ignored, non-flagged parts are cleared only when additive data
		/// exists. Otherwise, flagged parts are written back, and non-flagged parts are cleared
		/// only when additive data exists. For example, with no additive stencil and holes
		/// honoured, only flagged parts touch the stencil.
		/// </summary>
		private void PIClearSubtractiveStencilAreas(IntensitySeriesBase series,
			bool bStencilHasAdditive)
		{
			IList<StencilArea> listArea =
				series.m_intensitySeriesStencil.m_listSubtractiveStencilData;
			var countAreas = listArea.Count;
			for (var iArea = 0; iArea < countAreas; iArea++)
			{
				if (listArea[iArea].m_listDrawData == null)
				{
					continue;
				}

				var countPath = listArea[iArea].m_listDrawData.Count;
				var bIgnoreHoles = listArea[iArea].m_bIgnoreHoles;
				//draw all drawdata to stencil.
				for (var iPath = 0; iPath < countPath; iPath++)
				{
					var ddata = listArea[iArea].m_listDrawData[iPath];
					if (ddata == null || ddata.Length == 0)
					{
						continue;
					}

					var listIgnore = listArea[iArea].m_listDrawIgnore[iPath];


					var count = ddata.Length;
					if (bIgnoreHoles)
					{
						// Without additive data the stencil holds nothing to subtract from, so
						// with holes ignored this area changes nothing.
						if (bStencilHasAdditive)
						{
							for (var i = 0; i < count; i++)
							{
								if (!listIgnore[i])
								{
									m_rd.ClearDataFromStencil(ddata[i]);
								}
							}
						}
					}
					else
					{
						if (bStencilHasAdditive)
						{
							for (var i = 0; i < count; i++)
							{
								if (listIgnore[i])
								{
									m_rd.DrawDataAsStencil(ddata[i]);
								}
								else
								{
									m_rd.ClearDataFromStencil(ddata[i]);
								}
							}
						}
						else
						{
							for (var i = 0; i < count; i++)
							{
								if (listIgnore[i])
								{
									m_rd.DrawDataAsStencil(ddata[i]);
								}
							}
						}
					}
				}
			}
		}
	}
}
