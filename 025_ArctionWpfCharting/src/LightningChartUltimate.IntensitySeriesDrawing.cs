/*
 * Draws every intensity series attached to one X axis in one of two views (index 0 or 1), in
 * several stages per series. RenderIntensitySeries first scans the series list to see whether any
 * is visible, to build missing contour intervals and to load one shared palette effect. It then
 * runs per-series passes, each with these steps in this order: set the clip rect, load the
 * stencil, rebuild render data if needed, draw the surface pass or passes with optional highlight,
 * then wireframe, contour lines and labels, then overlay. LoadAdditiveStencil and
 * LoadSubtractiveStencil write the stencil areas, and the result of the additive call changes how
 * the subtractive one behaves. RenderSeries picks the vertex, index or draw data that matches the
 * view and pass. Cull mode and stencil are changed for each series and reset after it or at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode
	{
        /// <summary>
        /// Views 0 and 1 keep separate cached render data on each series, and iViewIndex selects
        /// which one is read and rebuilt. dMin and dMax are passed on to the render-data and
        /// stencil-geometry builders. bForceRebuild makes every series matched in this call rebuild
        /// its data for the chosen view.
        /// </summary>
        private void RenderIntensitySeries(Axes.AxisX axisX, double dMin, double dMax, int iViewIndex, double dValue, int iMode, bool bForceRebuild)
        {
            // Returns before any renderer state changes when this _featureNumbers entry is zero,
            // so nothing needs restoring.
            if (_featureNumbers[8] == 0)
                return;

            if (m_rd == null || m_viewXY == null)
                return;
            // Only 0 and 1 are valid, because m_bArrayRebuildRenderData is indexed by this value
            // and every later branch chooses either the View0 fields or the View1 fields.
            if (iViewIndex < 0 || iViewIndex > 1)
                return;
            // The list comes from the view by X axis, but the draw loop still compares axisX with
            // each series' resolved m_axisXReference before drawing it.
            IList<SeriesXY.IntensitySeriesBase> listSeries = m_viewXY.GetIntensitySeriesOfAxisX(axisX);

            if (listSeries.Count < 1)
                return;

            // Stops at the first visible series, so the loading work below is done only when at
            // least one series will be drawn.
            bool bAnySeriesIsVisible = false;
            foreach (SeriesXY.IntensitySeriesBase series in listSeries)
            {
                if (series.m_bVisible)
                {
                    bAnySeriesIsVisible = true;
                    break;
                }
            }

            if (!bAnySeriesIsVisible)
                return;

            // Keeps the largest step count among visible series with a non-empty palette. For
            // example, palettes with 5 and 12 steps give 12, so a single palette effect fits every
            // series.
            int iPaletteSize = 0;
            bool bPaletteEffectUsed = false;
            foreach (SeriesXY.IntensitySeriesBase series in listSeries)
            {
                if (series.m_bVisible)
                {
                    if (series.m_palette != null && series.m_palette.m_listSteps != null)
                    {
                        int iSize = series.m_palette.m_listSteps.Count;

                        if (iSize >= 1)
                        {
                            if (iSize > iPaletteSize)
                                iPaletteSize = iSize;

                            //Create transfrom contour intervals only if needed, as it is costly
                            if (series.listTransformedContourIntervals == null ||
                                series.dictTransformedContourIntervalToColorMapping == null)
                            {
                                // Contour intervals are computed only when either cached
                                // collection is null and are reused on later frames. Hidden series
                                // and series with an empty palette never trigger this step.
                                series.CalculateSourceAndTransformedContourIntervals(m_viewXY);
                            }

                            // One visible series that uses the palette effect is enough to load
                            // the effect once for the whole list.
                            if (series.UsesPaletteEffect())
                                bPaletteEffectUsed = true;
                        }
                    }
                }
            }

            // The effect object stays null when no visible series needs it. Series that use it
            // check CurrentEffectLoaded after setting it.
            object objectPaletteEffectCorrect = null;
            if (bPaletteEffectUsed)
                objectPaletteEffectCorrect = m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.PaletteCorrect, new int[] { iPaletteSize });

            // This flag is shared by all series and passed by ref to CheckBuffersCleared. The loop
            // never resets it, so after it becomes true every later series is skipped unless that
            // method clears it again.
            bool bClearVBOandIBO = false;

            // Each series starts from this original rectangle, so narrowing the clip rect for one
            // stacked series does not carry over to the next.
            RectangleF rectfClipRectOrg = m_rd.GetClipRect();
            // The layout falls back to Layered when the view has no axis layout object, and then
            // the clip rect is never narrowed.
            YAxesLayout iLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                iLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (SeriesXY.IntensitySeriesBase series in listSeries)
            {
                if (series.m_intensityGridIsTooBig == true)
                {
                    continue;
                }
                // An out-of-range Y index is written back as 0 on the series itself. For example,
                // with 2 Y axes an index of 3 becomes 0. With no Y axes the index also becomes 0,
                // and the check further down then skips the series because 0 >= 0.
                int iYAxesCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
                if (iYAxesCount <= series.m_iAssignYAxisIndex)
                    series.m_iAssignYAxisIndex = 0;

                if (series.m_iAssignYAxisIndex < 0)
                    continue;
                if (series.m_iAssignXAxisIndex < 0)
                    continue;

                // This runs before the visibility test, so hidden series also have their buffers
                // checked.
                series.CheckBuffersCleared(ref bClearVBOandIBO);

                if (!series.m_bVisible)
                    continue;

                if (bClearVBOandIBO == true)
                    continue;

                // Decided per series. Series in the same list can mix shader-based and plain
                // drawing.
                bool bUsePaletteEffect = series.UsesPaletteEffect();


                if (bUsePaletteEffect == true)
                {
                    m_rd.CurrentEffectSet(objectPaletteEffectCorrect);
                    //Get current effect
                    // Neither engine here loads this palette shader (IntensityEffect2D: LoadEffect gives null), so this frame skips a paletted fill.
                    if (m_rd.CurrentEffectLoaded() == false)
                        continue;
                }
                else
                {
                    // A null effect is set so that the palette effect from an earlier series is
                    // not applied to a plain series.
                    m_rd.CurrentEffectSet(null);
                }

                // The Y axis reference is resolved from the assigned index only once and then
                // cached on the series. It stays null, and the series is skipped, while the index
                // is not a valid position in m_listYAxes.
                if (series.m_axisYReference == null)
                {
                    if (series.m_iAssignYAxisIndex < 0)
                        continue;
                    if (series.m_iAssignYAxisIndex >= iYAxesCount)
                        continue;

                    series.m_axisYReference = m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
                }

                // The X axis reference is cached the same way. An index past the number of X axes
                // skips the series without changing its assignment.
                if (series.m_axisXReference == null)
                {
                    if (series.m_iAssignXAxisIndex < 0)
                        continue;

                    int iXAxesCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
                    if (iXAxesCount <= series.m_iAssignXAxisIndex)
                        continue;
                    series.m_axisXReference = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
                }

                // Only series whose resolved X axis is the requested axis are drawn in this call.
                if (axisX != series.m_axisXReference)
                    continue;

                float fClipRectYPixelTT, fClipRectHeight;
                // The segment top and height are used twice: to narrow the clip rect and to build
                // the custom stencil geometry.
                series.m_axisYReference.GetGraphSegmentTopAndHeight(out fClipRectYPixelTT, out fClipRectHeight);

                RectangleF rectfClipRect = rectfClipRectOrg;

                // if specified so, make clip rect follow the stacking
                if(series.m_bLimitYToStackSegment)
                {
                    // Only Stacked and Segmented layouts limit the series to its own segment.
                    // Intersect keeps the result inside the original rect. For example, an
                    // original rect spanning y 50..450 and a segment spanning 250..550 give
                    // 250..450, with height 200.
                    if (iLayout == YAxesLayout.Stacked || iLayout == YAxesLayout.Segmented)
                    {
                        // fit clip rect height to stacking/segments
                        rectfClipRect = new RectangleF(rectfClipRectOrg.Left, fClipRectYPixelTT,
                                                            rectfClipRectOrg.Width, fClipRectHeight);
                        rectfClipRect.Intersect(rectfClipRectOrg);
                    }
                }
                // The clip rect is set for each series and is not restored to rectfClipRectOrg
                // after the loop.
                m_rd.SetClipRect(rectfClipRect);

				// The stencil is cleared for each series, so one series' areas never mask another
				// series.
				m_rd.ClearStencil(SU, 0);
                // Culling is off so that triangles of either winding are drawn. It is set back to
                // Counterclockwise after the loop.
                m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);

				// A pending rebuild also invalidates the series' stencil, so the stencil matches
				// the new render data.
				if(series.m_bArrayRebuildRenderData[iViewIndex])
					series.InvalidateStencil();

				//Additive stencil first
				bool bAdditiveStencilsUsed = false;
				// The additive areas must be loaded first, because LoadSubtractiveStencil draws or
				// clears rings differently depending on whether this returned true.
				if(series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listAdditiveStencilData.Count) 
					//Full additive areas batch
					bAdditiveStencilsUsed = LoadAdditiveStencil(series);
				
				//Subtractive stencil's second
				if(series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count) 
					//Full subtractive areas batch
					LoadSubtractiveStencil(series, bAdditiveStencilsUsed);

				//Custom geommetry
				if(series.m_intensityStencil != null)
				{
					// The custom stencil geometry is built for the value range and Y segment. If
					// no additive areas were loaded, FZ is drawn into the stencil first. The
					// geometry is then cleared out of the stencil and disposed immediately.
					Arction.RenderingEngine.DrawData stencilData = CreateStencilDrawData(series, dMin, dMax, fClipRectYPixelTT, fClipRectHeight);
					if(!bAdditiveStencilsUsed)
						m_rd.DrawDataAsStencil(FZ);
					m_rd.ClearDataFromStencil(stencilData);
					Arction.RenderingEngine.DrawData.Dispose(stencilData);
				}

				bool bSurfaceRenderingSkipped = false;

				// Only sets the flag for this view. Clearing it is left to the code that rebuilds
				// the render data.
				if(bForceRebuild)
				{
					series.m_bArrayRebuildRenderData[iViewIndex] = true;
				}

				// Rebuilds when the series is flagged or when the view has no cached surface data
				// at all. View 0 checks the vertex data and the draw-data list, and view 1 checks
				// the vertex data and the single surface draw data.
				if(series.m_bArrayRebuildRenderData[iViewIndex] == true || 
                    (iViewIndex == 0 && series.m_vertexDataView0 == null && series.m_listSurfaceDrawDataView0 == null) ||
                    (iViewIndex == 1 && series.m_vertexDataView1 == null && series.m_surfaceDrawDataView1 == null) )
				{
					float fGraphSegmentTopYPixel = 0;
					float fGraphSegmentHeightYPixel = 0;
					// Reads the segment from m_listYAxes by the assigned index, which was already
					// checked above.
					m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex].GetGraphSegmentTopAndHeight(out fGraphSegmentTopYPixel, out fGraphSegmentHeightYPixel);

					series.CreateRenderData(dMin, dMax, iViewIndex, fGraphSegmentTopYPixel, fGraphSegmentHeightYPixel);
				}

				// Pixel rendering applies only to grid series. Every other series type is drawn
				// from vertex or mesh data.
				bool bFromGridData_RenderAsQuads = false;
				SeriesXY.IntensityGridSeries igs = null;
				if(series is SeriesXY.IntensityGridSeries) 
				{
					igs = (SeriesXY.IntensityGridSeries)series;
					bFromGridData_RenderAsQuads = igs.m_bPixelRendering;
				}

				// These effect values are constant for the series, so they are set once before the
				// pass loop. The contour zone range is halved before it is sent.
				if (bUsePaletteEffect == true)
				{
					m_rd.CurrentEffectSetTechnique("BasicShader");
					m_rd.CurrentEffectSetValue("g_FocusColor", ExtensionsClass.ColorToVector(series.m_toneColor));
					m_rd.CurrentEffectSetValue("g_SelectedContourColor", ExtensionsClass.ColorToVector(series.m_contourLineStyle.m_color));
					m_rd.CurrentEffectSetValue("g_fContourZoneRange", (float)(series.m_dFastContourZoneRange/2.0));
				}

				// Pass count: 1 by default, 2 with cross triangulating (pass 1 draws the cross
				// index data), and forced back to 1 for pixel-rendered grids. For example, a
				// cross-triangulated mesh gets passes 0 and 1.
				int iVertexBufferMax = 1;

                if (series.m_bUseCrossTriangulating == true)
                    iVertexBufferMax++;

                if (series is SeriesXY.IntensityGridSeries)
                {
                    bFromGridData_RenderAsQuads = igs.m_bPixelRendering;

                    if (bFromGridData_RenderAsQuads == true)
                        iVertexBufferMax = 1;
                }

                // This flag is not reset between passes, so once one pass sets it, later passes
                // also skip BeginPass(0) and EndPass.
                bool bBitmapRenderingUsed = false;
				for(int iPasses = 0; iPasses < iVertexBufferMax; iPasses++)
				{
					if (bUsePaletteEffect == true)
					{
						// The second argument is true only on pass 1, the cross-triangulation
						// pass.
						SetPaletteEffect(series.m_palette, (iPasses == 1) );
					}

					//Get surface type AS CONTOUR MODE
                    SurfaceType _enumSurfaceType = SurfaceType.None;
                    // In pixel rendering, Toned and FromSurfacePoints switch to bitmap rendering
                    // and Flat skips the surface. bFlat stays true only for Paletted or any
                    // unlisted fill style, and only then are the grid offset and scale sent.
                    if (bFromGridData_RenderAsQuads == true)
                    {
                        bool bFlat = true;

                        if (series.m_fillStyle == IntensityFillStyle.Toned)
                        {
                            bBitmapRenderingUsed = true; //Need a trick to make smooth with context antialiasing
                            bFlat = false;
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.Flat)
                        {
                            bSurfaceRenderingSkipped = true;
                            bFlat = false;
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
                        {
                            bBitmapRenderingUsed = true; //Need a trick to make smooth with context antialiasing
                            bFlat = false;
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.Paletted)
                        {
                            // A Discrete palette gets flat-shaded cells. Any other palette type
                            // gets smooth paletted contours.
                            if (series.m_palette.m_type == PaletteType.Discrete)
                                _enumSurfaceType = SurfaceType.FlatShadedFromPaletted_IntensityGrid;
                            else
                                _enumSurfaceType = SurfaceType.SmoothContourPaletted_IntensityGrid;
                        }
                        if (bUsePaletteEffect == true)
                        {
                            if (bFlat == true)
                            {
                                m_rd.CurrentEffectSetValue("g_vGridOffset", igs.m_vGridOffset);
                                m_rd.CurrentEffectSetValue("g_vGridScale", igs.m_vGridDirectionScaleXZ);
                            }
                        }
                    }
					else
					{
						// For mesh or grid vertex data, the fill style selects the base surface
						// type. A FastColorZones or FastPalettedZones contour type then replaces
						// it with the matching fast variant.
						if (series.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
						{
							
                            // FromSurfacePoints has separate surface types for pass 0 and pass 1,
                            // so each vertex buffer of the cross-triangulated mesh gets its own
                            // type.
                            if (iPasses == 0)
                            {
                                _enumSurfaceType = SurfaceType.ContourFromMesh_Vertexbuffer00;
                                if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourColorBetween_Vertexbuffer00;
                                }
                                else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourPalettedBetween_Vertexbuffer00;
                                }
                            }
                            else
                            {
                                _enumSurfaceType = SurfaceType.ContourFromMesh_Vertexbuffer01;
                                if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourColorBetween_Vertexbuffer01;
                                }
                                else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourPalettedBetween_Vertexbuffer01;
                                }
                            }
                            
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.Paletted)
                        {
                            // A Gradient palette selects the gradient variants. Every other
                            // palette type falls to the stepped variants.
                            if (series.m_palette.m_type == PaletteType.Gradient)
                            {
                                _enumSurfaceType = SurfaceType.ContourFromGrid_PalettedGradients;
                                if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourColorBetween_ContourFromGrid_PalettedGradients;
                                }
                                else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourPalettedBetween_ContourFromGrid_PalettedGradients;
                                }
                            }
                            else
                            {
                                _enumSurfaceType = SurfaceType.ContourFromGrid_PalettedSteps;
                                if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourColorBetween_ContourFromGrid_PalettedSteps;
                                }
                                else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                                {
                                    _enumSurfaceType = SurfaceType.FastContourPalettedBetween_ContourFromGrid_PalettedSteps;
                                }
                            }
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.Toned)
                        {
                            _enumSurfaceType = SurfaceType.ContourFromGrid_tone;
                            if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                            {
                                _enumSurfaceType = SurfaceType.FastContourColorBetween_ContourFromGrid_tone;
                            }
                            else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                            {
                                _enumSurfaceType = SurfaceType.FastContourPalettedBetween_ContourFromGrid_tone;
                            }
                        }
                        else if (series.m_fillStyle == IntensityFillStyle.Flat)
                        {
                            // A Flat fill alone draws no surface. The two fast-zone contour types
                            // turn drawing back on because they color the zones between contours.
                            _enumSurfaceType = SurfaceType.ContourFromGrid_flatshaded;
                            bSurfaceRenderingSkipped = true;

                            if (series.m_contourLineType == ContourLineTypeXY.FastColorZones)
                            {
                                _enumSurfaceType = SurfaceType.FastContourColorBetween_ContourFromGrid_flatshaded;
                                bSurfaceRenderingSkipped = false;
                            }
                            else if (series.m_contourLineType == ContourLineTypeXY.FastPalettedZones)
                            {
                                _enumSurfaceType = SurfaceType.FastContourPalettedBetween_ContourFromGrid_flatshaded;
                                bSurfaceRenderingSkipped = false;
                            }
                        }
                    }

					// The surface type changes per pass, so it is sent and committed inside the
					// loop.
					if (bUsePaletteEffect == true)
					{
						m_rd.CurrentEffectSetValue("g_SurfaceType", (int)_enumSurfaceType);
						m_rd.CurrentEffectCommitChanges();
					}

					if (bSurfaceRenderingSkipped == false)
					{
                        // The highlight state is stored on the series on every drawn pass.
                        bool bIsHighlighted = series.IsHighlighted();
                        series.m_bHighlighted = bIsHighlighted;

						// Antialiasing is enabled only for mesh series and is switched off again
						// after every pass.
						if(series is SeriesXY.IntensityMeshSeries) 
        						m_rd.EnableAntiAlias(true);

                        // A highlighted pixel-rendered grid forces bitmap rendering. This
                        // suppresses BeginPass(0) and EndPass from here on, but the highlight
                        // passes below still begin and end their own pass.
                        if (bIsHighlighted == true)
						{
							//for intensity grid series pixel rendering, blink does not work so we use extra passes ->
							if (bFromGridData_RenderAsQuads == true)
							{
								bBitmapRenderingUsed = true; //Need a trick to make smooth with context antialiasing
							}

                            //but now continue on irrespective of that
						}

						if (bUsePaletteEffect == true)
						{
							// Begin is always paired with the End further down. BeginPass(0) and
							// EndPass use the same bBitmapRenderingUsed condition so that they
							// stay matched.
							m_rd.CurrentEffectBegin();
							//no need to start a pass if we're already serving it by bitmaps
							if (bBitmapRenderingUsed == false)
							{
								m_rd.CurrentEffectBeginPass(0);
							}
						}
                        
						RenderSeries(series, iViewIndex, iPasses, bFromGridData_RenderAsQuads);

						if (bUsePaletteEffect == true)
						{
							//no need to end a pass if we're not serving it
							if (bBitmapRenderingUsed == false)
							{
								m_rd.CurrentEffectEndPass();
							}
						}

						if (bIsHighlighted == true)
						{
                            // The highlight shader pass is 1 by default. Pixel-rendered grids use
                            // pass 2 for Gradient palettes and pass 3 for any other palette type.
                            int iHighlightPass = 1;

                            if (bFromGridData_RenderAsQuads == true)
                            {
                                if (series.m_palette.m_type == PaletteType.Gradient)
                                    iHighlightPass = 2;
                                else
                                    iHighlightPass = 3;
                            }

							// Both highlight modes redraw the same geometry over the normal draw
							// with a highlight color and a 0.5 intensity reduction. Blink takes
							// its color from UR, and Simple uses the default simple highlight
							// color.
							if (series.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								IS++;
	
								if (bUsePaletteEffect == true)
								{
									m_rd.CurrentEffectSetValue("g_Highlight", (SharpDX.Color4)ExtensionsClass.ToRawColor4(UR));
									m_rd.CurrentEffectSetValue("g_ColorIntensityReduction", 0.5f);
									m_rd.CurrentEffectCommitChanges();
									m_rd.CurrentEffectBeginPass(iHighlightPass);
								}
		
								// The same geometry is drawn a second time, this time with the
								// highlight pass active.
								RenderSeries(series, iViewIndex, iPasses, bFromGridData_RenderAsQuads);

								if (bUsePaletteEffect == true)
								{
									m_rd.CurrentEffectEndPass();
								}
							}
							else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								if (bUsePaletteEffect == true)
								{
									m_rd.CurrentEffectSetValue("g_Highlight", new SharpDX.Color4(DefaultColors.SimpleHighlightColor));
									m_rd.CurrentEffectSetValue("g_ColorIntensityReduction", 0.5f);
									m_rd.CurrentEffectCommitChanges();
									m_rd.CurrentEffectBeginPass(iHighlightPass);
								}

								RenderSeries(series, iViewIndex, iPasses, bFromGridData_RenderAsQuads);
								if (bUsePaletteEffect == true)
								{
									m_rd.CurrentEffectEndPass();
								}
							}
						}

						if (bUsePaletteEffect == true)
						{
							m_rd.CurrentEffectEnd();
						}
					

						m_rd.EnableAntiAlias(false);
					}
				}
					
				// Only view 0 keeps per-buffer lists. View 1 uses single draw-data objects, so the
				// index stays 0 there.
				int vertexBufferIndex = 0;
                if (iViewIndex == 0)
					vertexBufferIndex = series.GetCurrentBufferIndex();

                // Plain and source-point-colored wireframes and dots draw the same stored data.
                // View 0 draws only the first item of the current buffer's list, and only when
                // that list and item exist.
                if (series.m_wireframeType == SurfaceWireframeType.Wireframe || 
                    series.m_wireframeType == SurfaceWireframeType.Dots)
                {
                    if (iViewIndex == 0 && series.m_listWireframeDrawDataView0 != null && 0 < series.m_listWireframeDrawDataView0.Count && 0 < series.m_listWireframeDrawDataView0[vertexBufferIndex].Items.Count)
						m_rd.DrawWithDrawData(series.m_listWireframeDrawDataView0[vertexBufferIndex].Items[0]);
				
					if (iViewIndex == 1 && series.m_wireframeDrawDataView1 != null)
						m_rd.DrawWithDrawData(series.m_wireframeDrawDataView1);
				}
				else if (series.m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored ||
                         series.m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
				{
					if (iViewIndex == 0 && series.m_listWireframeDrawDataView0 != null && 0 < series.m_listWireframeDrawDataView0.Count && 0 < series.m_listWireframeDrawDataView0[vertexBufferIndex].Items.Count)
						m_rd.DrawWithDrawData(series.m_listWireframeDrawDataView0[vertexBufferIndex].Items[0]);
				
					if (iViewIndex == 1 && series.m_wireframeDrawDataView1 != null)
						m_rd.DrawWithDrawData(series.m_wireframeDrawDataView1);
				}
				else if (series.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue || 
                         series.m_wireframeType == SurfaceWireframeType.DotsPaletted)
				{
					// The effect tested here is the one set for this series at the top of the
					// loop. When it is loaded, the wireframe is drawn with the palette shader, and
					// otherwise it is drawn as stored.
					if (m_rd.CurrentEffectLoaded() == true)
					{
						m_rd.CurrentEffectSetTechnique("BasicShader");
						// The same Discrete-versus-other split as the surface decides between flat
						// and smooth palette coloring of the wireframe.
						if (series.m_palette.m_type == PaletteType.Discrete)
							m_rd.CurrentEffectSetValue("g_SurfaceType", (int)SurfaceType.FlatShadedFromPaletted_IntensityGrid);
						else
							m_rd.CurrentEffectSetValue("g_SurfaceType", (int)SurfaceType.SmoothContourPaletted_IntensityGrid);
						// The palette values for the wireframe are set after the technique and
						// surface type and before Begin, so the pass uses them.
						SetWireframePaletteEffect(series);
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);

						if (iViewIndex == 0 && series.m_listWireframeDrawDataView0 != null && 0 < series.m_listWireframeDrawDataView0.Count && 0 < series.m_listWireframeDrawDataView0[vertexBufferIndex].Items.Count)
							m_rd.DrawWithDrawData(series.m_listWireframeDrawDataView0[vertexBufferIndex].Items[0]);
				
						if (iViewIndex == 1 && series.m_wireframeDrawDataView1 != null)
							m_rd.DrawWithDrawData(series.m_wireframeDrawDataView1);

						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}
					else
					{
						// Fallback draw without palette shading. It applies the same view and
						// buffer guards as the shaded branch.
						if (iViewIndex == 0 && series.m_listWireframeDrawDataView0 != null && 0 < series.m_listWireframeDrawDataView0.Count && 0 < series.m_listWireframeDrawDataView0[vertexBufferIndex].Items.Count)
							m_rd.DrawWithDrawData(series.m_listWireframeDrawDataView0[vertexBufferIndex].Items[0]);
				
						if (iViewIndex == 1 && series.m_wireframeDrawDataView1 != null)
							m_rd.DrawWithDrawData(series.m_wireframeDrawDataView1);
					}
				}

				if (iViewIndex == 0)
				{
					// The buffer index is read again because the contours are always drawn from
					// the current view-0 buffer.
					vertexBufferIndex = series.GetCurrentBufferIndex();

					// Render contours
					if (0 < series.m_listContourDrawDataView0.Count)
					{
						// Contour lines follow the line style's antialiasing setting, and it is
						// switched off after the labels.
						m_rd.EnableAntiAlias(series.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);

						//Contour labels
						Arction.RenderingEngine.DrawData objCorrectTextStencil = null;
						int iLength = 0;
						// When visible labels exist and the series has no additive or subtractive
						// areas, FZ is drawn into the stencil. Label rectangles are then cleared
						// from it so that contour lines leave gaps under the labels.
						if (series.m_contourLabelsOptions.m_bVisible == true && series.m_listContourLabelsDraw != null)
						{
							iLength = series.m_listContourLabelsDraw.Count;

							//Clear not required background
							if(series.m_intensitySeriesStencil == null || series.m_intensitySeriesStencil.m_listAdditiveStencilData == null || 0 >= series.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
							{
								if(series.m_intensitySeriesStencil == null || series.m_intensitySeriesStencil.m_listSubtractiveStencilData == null || 0 >= series.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
								{
									//Set stencil as this series DrawDataPrimary
									m_rd.DrawDataAsStencil(FZ);
								}
							}
						}
		
						// Each label's rotated rectangle is cleared from the stencil, and the
						// temporary draw data is disposed right away.
						for(int i = 0; i < iLength; i++)
						{
							RectangleF rectf = series.m_listContourLabelsDraw[i].m_rectFTextMeasured;
							objCorrectTextStencil = m_rd.MakeRectangleRotatedDrawData(rectf, series.m_listContourLabelsDraw[i].m_dAngle, Color.White);
							m_rd.ClearDataFromStencil(objCorrectTextStencil);
							Arction.RenderingEngine.DrawData.DisposeAndNull(ref objCorrectTextStencil);
						}

						// Every contour item of the current buffer is drawn, not just the first.
						foreach(Arction.RenderingEngine.DrawData drawData in series.m_listContourDrawDataView0[vertexBufferIndex].Items)
						{
							m_rd.DrawWithDrawData(drawData);
						}
					
						// The stencil is turned off before the labels so the label gaps do not
						// hide the labels themselves.
						m_rd.DisableStencil();

						//Contour labels
						if (series.m_contourLabelsOptions.m_bVisible == true && series.m_listContourLabelsDraw != null)
						{
							// The stencil areas are loaded again for the text only when they
							// exist. The true or false flag passed to the batch call tells it
							// whether such a stencil was loaded.
							bool bSet = false;
							if(series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listAdditiveStencilData.Count) 
							{
								bAdditiveStencilsUsed = LoadAdditiveStencil(series);
								bSet = true;
							}
						
							if(series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count) 
							{
								LoadSubtractiveStencil(series, bAdditiveStencilsUsed);
								bSet = true;
							}
							if(bSet == true)
								m_rd.DrawRotatedContourStringBatch(series.m_listContourLabelsDraw, true);
							else
								m_rd.DrawRotatedContourStringBatch(series.m_listContourLabelsDraw, false);
						}
						m_rd.EnableAntiAlias(false);
					}
				}
				else
				{
					// View 1 follows the same contour and label steps using the second label list
					// and a single list of contour draw data.
					if (series.m_listContourDrawDataView1 != null)
					{
						m_rd.EnableAntiAlias(series.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);
						//Contour labels
						Arction.RenderingEngine.DrawData objCorrectTextStencil = null;
						int iLength = 0;
						if (series.m_contourLabelsOptions.m_bVisible == true && series.m_listContourLabelsDraw2 != null)
						{
							iLength = series.m_listContourLabelsDraw2.Count;

							//Clear not required background
							if(series.m_intensitySeriesStencil == null || series.m_intensitySeriesStencil.m_listAdditiveStencilData == null || 0 >= series.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
							{
								if(series.m_intensitySeriesStencil == null || series.m_intensitySeriesStencil.m_listSubtractiveStencilData == null || 0 >= series.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
								{
									//Set stencil as this series DrawDataPrimary
									m_rd.DrawDataAsStencil(FZ);
								}
							}
						}
		
						for(int i = 0; i < iLength; i++)
						{
							// Only the middle half of each label is cut out. For example, Y 100
							// with height 20 becomes Y 105 with height 10.
							RectangleF rectf = series.m_listContourLabelsDraw2[i].m_rectFTextMeasured;
							rectf.Y += (rectf.Height / 4);
							rectf.Height = rectf.Height / 2;
							objCorrectTextStencil = m_rd.MakeRectangleRotatedDrawData(rectf, series.m_listContourLabelsDraw2[i].m_dAngle, Color.White);
							m_rd.ClearDataFromStencil(objCorrectTextStencil);
							Arction.RenderingEngine.DrawData.DisposeAndNull(ref objCorrectTextStencil);
						}
						Arction.RenderingEngine.DrawData.DisposeAndNull(ref objCorrectTextStencil);

						foreach(Arction.RenderingEngine.DrawData drawData in series.m_listContourDrawDataView1)
						{
							m_rd.DrawWithDrawData(drawData);
						}
					
						m_rd.DisableStencil();

						//Contour labels
						if (series.m_contourLabelsOptions.m_bVisible == true && series.m_listContourLabelsDraw2 != null)
						{
							bool bSet = false;
							if (series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
							{
								bAdditiveStencilsUsed = LoadAdditiveStencil(series);
								bSet = true;
							}
						
							if (series.m_intensitySeriesStencil != null && series.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < series.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
							{
								LoadSubtractiveStencil(series, bAdditiveStencilsUsed);
								bSet = true;
							}
							if (bSet == true)
								m_rd.DrawRotatedContourStringBatch(series.m_listContourLabelsDraw2, true);
							else
								m_rd.DrawRotatedContourStringBatch(series.m_listContourLabelsDraw2, false);
						}
						
						m_rd.EnableAntiAlias(false);
					}
				}

                // The overlay draws only the first item of the current buffer's list, with
                // antialiasing on for that draw only.
                if (iViewIndex == 0)
                {
                    if (0 < series.m_listOverlayDrawDataView0[vertexBufferIndex].Items.Count)
                    {
                        m_rd.EnableAntiAlias(true);
                        m_rd.DrawWithDrawData(series.m_listOverlayDrawDataView0[vertexBufferIndex].Items[0]);
                        m_rd.EnableAntiAlias(false);
                    }
                }
                else
                {
                    // In view 1 the overlay is a single object, drawn only when it exists.
                    if (series.m_overlayDrawDataView1 != null)
                    {
                        m_rd.EnableAntiAlias(true);
                        m_rd.DrawWithDrawData(series.m_overlayDrawDataView1);
                        m_rd.EnableAntiAlias(false);
                    }
                }
					
				// The stencil is disabled at the end of every series, so the next series starts
				// without a mask.
				m_rd.DisableStencil();
			}
			// Restores the cull mode disabled per series. Early returns before the loop never
			// changed it.
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
		}

		/// <summary>
		/// Writes every ring of every additive stencil area and returns true once any ring array is
		/// non-empty, even if those rings only cleared stencil. With m_bIgnoreHoles every ring is
		/// added. Otherwise each ring is cleared when its sign is true and added when false, in
		/// list order, so later rings override earlier ones where they overlap.
		/// </summary>
		private bool LoadAdditiveStencil(SeriesXY.IntensitySeriesBase sibase)
		{
			bool bLoaded = false;
			IList<Maps.StencilArea> listData = sibase.m_intensitySeriesStencil.m_listAdditiveStencilData;
			int iSizeST = listData.Count;
			for(int iST = 0; iST < iSizeST; iST++)
			{
				if(listData[iST].m_listRingDrawData != null)
				{
					int iSizeHoles = listData[iST].m_listRingDrawData.Count;
					bool bIgnoreHoles = listData[iST].m_bIgnoreHoles;
					for(int iHL = 0; iHL < iSizeHoles; iHL++)
					{
						Arction.RenderingEngine.DrawData[] arrayDo = listData[iST].m_listRingDrawData[iHL];
						if(arrayDo != null && 0 < arrayDo.Length)
						{
							bLoaded = true;
							// The sign array runs parallel to the ring array and uses the same
							// index for each ring.
							bool[] bArraySign = listData[iST].m_listRingSigns[iHL];

							int iSizeRings = arrayDo.Length;
							if(bIgnoreHoles)
							{
								for(int iRG = 0; iRG < iSizeRings; iRG++)
								{
									//Additive
									m_rd.DrawDataAsStencil(arrayDo[iRG]);
								}
							}
							else
							{
								//Before each ring clear the area
								for(int iRG = 0; iRG < iSizeRings; iRG++)
								{
									if(bArraySign[iRG] == true)
									{
										//Substractive
										m_rd.ClearDataFromStencil(arrayDo[iRG]);
									}
									else
									{
										//Additive
										m_rd.DrawDataAsStencil(arrayDo[iRG]);
									}
								}
							}
						}
					}
				}
			}
			return bLoaded;
		}
		/// <summary>
		/// Writes the subtractive areas, with behavior that depends on whether additive areas were
		/// loaded. With m_bIgnoreHoles, rings are touched only when additive areas exist, and only
		/// rings with sign false are cleared. Without it, rings with sign true are added and rings
		/// with sign false are cleared when additive areas exist. When none exist, only rings with
		/// sign true are added.
		/// </summary>
		private void LoadSubtractiveStencil(SeriesXY.IntensitySeriesBase sibase, bool bAdditiveStencilUsed)
        {
			IList<Maps.StencilArea> listData = sibase.m_intensitySeriesStencil.m_listSubtractiveStencilData;
			int iSizeST = listData.Count;

			for(int iST = 0; iST < iSizeST; iST++)
			{
				if(listData[iST].m_listRingDrawData != null)
				{
					int iSizeHoles = listData[iST].m_listRingDrawData.Count;
					bool bIgnoreHoles = listData[iST].m_bIgnoreHoles;

					for(int iHL = 0; iHL < iSizeHoles; iHL++)
					{
						Arction.RenderingEngine.DrawData[] arrayDo = listData[iST].m_listRingDrawData[iHL];
						if(arrayDo != null && 0 < arrayDo.Length)
						{
							bool[] bArraySign = listData[iST].m_listRingSigns[iHL];

							int iSizeRings = arrayDo.Length;
							if(bIgnoreHoles)
							{
								if(bAdditiveStencilUsed == true)
								{
									for(int iRG = 0; iRG < iSizeRings; iRG++)
									{
										//For bIgnoreHoles=true if there are additives we only need to clear and never to draw
										if(bArraySign[iRG] == false)
										{
											//Substractive
											m_rd.ClearDataFromStencil(arrayDo[iRG]);
										}
									}
								}
							}
							else
							{
								//Before each ring clear the area
								if(bAdditiveStencilUsed == true)
								{
									for(int iRG = 0; iRG < iSizeRings; iRG++)
									{
										if(bArraySign[iRG] == true)
										{
											//Additive
											m_rd.DrawDataAsStencil(arrayDo[iRG]);
										}
										else
										{
											//Substractive
											m_rd.ClearDataFromStencil(arrayDo[iRG]);
										}
									}
								}
								else
								{
									for(int iRG = 0; iRG < iSizeRings; iRG++)
									{
										if(bArraySign[iRG] == true)
										{
											//Additive
											m_rd.DrawDataAsStencil(arrayDo[iRG]);
										}
									}
								}
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Draws one surface pass for one view. Pass 0 draws the main data (pixel texture, static
        /// buffers or draw data), and any later pass draws the cross-triangulation indices over the
        /// same vertex data.
        /// </summary>
        private void RenderSeries(SeriesXY.IntensitySeriesBase series, int iViewIndex, int iPasses, bool bFromGridData_RenderAsQuads)
        {
            if (iViewIndex == 0)
            {
                if (iPasses == 0)
                {
                    if (bFromGridData_RenderAsQuads == true)
                    {
                        if (series is SeriesXY.IntensityGridSeries)
                        {
                            SeriesXY.IntensityGridSeries igs = (SeriesXY.IntensityGridSeries)series;


                            // These Wrap and 0 defaults are what gets restored after the draw when
                            // the renderer cannot report its current sampler state.
                            Arction.RenderingDefinitions.TextureAddress addrOldU = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            Arction.RenderingDefinitions.TextureAddress addrOldV = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            int iOldBorderColor = 0;
                            if (m_rd.SupportGettingSamplerState() == true)
                            {
                                addrOldU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                                addrOldV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);
                                iOldBorderColor = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor);
                            }

                            //Set required as BorderColor does not take affect
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Border); //D3DTSS_ADDRESSU - D3DTADDRESS_BORDER            
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Border); //D3DTSS_ADDRESSV - D3DTADDRESS_BORDER
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, 0);

                            // Only this pixel-texture draw runs with border addressing and border
                            // color 0. The previous sampler values are written back immediately
                            // after it.
                            m_rd.DrawWithDrawData(igs.m_pixelDrawDataView0);

                            // Restore
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, addrOldU);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, addrOldV);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, iOldBorderColor);
                        }
                    }
                    else
                    {
                        // Static vertex and index buffers are used when present. Otherwise the
                        // first item of the current buffer's draw-data list is drawn, if that list
                        // has one.
                        if (series.m_vertexDataView0 != null)
                        {
                            m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexDataView0, series.m_indexDataView0, series.m_staticSurfaceDrawDataType, series.m_staticSurfaceVertexFormat);
                        }
                        else
                        {
                            int iv = series.GetCurrentBufferIndex();
                            if (0 < series.m_listSurfaceDrawDataView0[iv].Items.Count)
                                m_rd.DrawWithDrawData(series.m_listSurfaceDrawDataView0[iv].Items[0]);
                        }
                    }
                }
                else
                {
                    // The cross pass reuses m_vertexDataView0 with the cross index buffer, so both
                    // passes share vertices.
                    if (series.m_indexDataCrossView0 != null)
                        m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexDataView0, series.m_indexDataCrossView0, series.m_staticSurfaceDrawDataType, series.m_staticSurfaceVertexFormat);
                    else
                    {
                        int iv = series.GetCurrentBufferIndex();
                        if (0 < series.m_listSurfaceDrawDataCrossView0[iv].Items.Count)
                            m_rd.DrawWithDrawData(series.m_listSurfaceDrawDataCrossView0[iv].Items[0]);
                    }
                }
            }
            else if (iViewIndex == 1)
            {
                // View 1 follows the same choices with single draw-data objects instead of
                // per-buffer lists.
                if (iPasses == 0)
                {
                    if (bFromGridData_RenderAsQuads == true)
                    {
                        if (series is SeriesXY.IntensityGridSeries)
                        {
                            SeriesXY.IntensityGridSeries igs = (SeriesXY.IntensityGridSeries)series;


                            Arction.RenderingDefinitions.TextureAddress addrOldU = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            Arction.RenderingDefinitions.TextureAddress addrOldV = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            int iOldBorderColor = 0;
                            if (m_rd.SupportGettingSamplerState() == true)
                            {
                                addrOldU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                                addrOldV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);
                                iOldBorderColor = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor);
                            }

                            //Set required as BorderColor does not take affect
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Border); //D3DTSS_ADDRESSU - D3DTADDRESS_BORDER
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Border); //D3DTSS_ADDRESSV - D3DTADDRESS_BORDER
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, 0);

                            m_rd.DrawWithDrawData(igs.m_pixelDrawDataView1);

                            // Restore
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, addrOldU);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, addrOldV);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, iOldBorderColor);
                        }
                    }
                    else
                    {
                        if (series.m_vertexDataView1 != null)
                            m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexDataView1, series.m_indexDataView1, series.m_staticSurfaceDrawDataType, series.m_staticSurfaceVertexFormat);
                        else
                            m_rd.DrawWithDrawData(series.m_surfaceDrawDataView1);
                    }
                }
                else
                {
                    // The view 1 cross pass likewise shares m_vertexDataView1 and swaps in the
                    // cross index buffer, falling back to the cross draw data.
                    if (series.m_indexDataCrossView1 != null)
                        m_rd.DrawWithVertexAndIndexBufferData(series.m_vertexDataView1, series.m_indexDataCrossView1, series.m_staticSurfaceDrawDataType, series.m_staticSurfaceVertexFormat);
                    else
                        m_rd.DrawWithDrawData(series.m_surfaceDrawDataCrossView1);
                }
            }
        }
    }
}
