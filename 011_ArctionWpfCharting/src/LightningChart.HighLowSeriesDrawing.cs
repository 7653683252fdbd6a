/*
 * Renders a list of high-low series into one X axis segment through the render device m_rd: band
 * fills, optional low and high lines, and low and high points. It first brings each palette's
 * colour list up to date and, if any series paints by palette, loads one palette effect sized to
 * the largest palette. For each series that is drawn it checks the axis references, builds a clip
 * rectangle from the segment, the Y axis band and any active scale break, and then draws the parts
 * in a fixed order. Fills go through the stencil when high or low masking is on, and low-value
 * modifier regions are cleared from the stencil so the later fills, lines and points are masked
 * there. Segment type 0 caches draw data back into per-index segment lists, while other types
 * combine the series' combined lists; anti-aliasing and the segment clip are restored at the end.
 */
namespace Arction.Wpf.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;

	using Arction.RenderingDefinitions;
	using Arction.RenderingEngine;

	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : 
		ContentControl, IChartNodeInt, IWeakEventListener
	{
		#region ..............................................INTERNAL MANAGEMENT (fields, methods, event handlers)

		/// <summary>
		/// itype 0 draws into the axis' rcSegment using per-index segment lists; any other value
		/// draws into rcSegment2 using the combined lists. forFiltering also draws hidden series
		/// and can move stencil work to an auxiliary depth-stencil surface. nSeriesCount only
		/// decides whether vertex buffers may be used for lines in sweeping mode.
		/// </summary>
		void doDrawVariousSeries3DAntialias(IList<HighLowSeriesBase> list, int itype, AxisX a, double xFrom, double xto, 
			bool forFiltering, int nSeriesCount)
		{
			// Saved so it can be put back after the loop, because each series sets anti-aliasing
			// for its fills, lines and points.
			bool antialias = m_rd.AntiAliasActive();

			RectangleRD rcSg;
			if (itype == 0)
			{
				rcSg = a.rcSegment;
			}
			else
			{
				rcSg = a.rcSegment2;
			}

			// Largest colour count over all palettes, so one loaded effect can serve every series;
			// palettes with 3 and 5 colours give 5.
			int nMaxPalNumSteps = 0;
			bool useEff = false;
			foreach (HighLowSeriesBase s in list)
			{
				int nSteps = s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0;

				// Colours are regenerated when missing or out of step with the step list, for
				// example 4 steps but 3 colours.
				if (s.m_palette.colorList == null || nSteps != s.m_palette.colorList.Count)
				{
					s.m_palette.onUpdatePaletteColors();
				}

				if (nMaxPalNumSteps < s.m_palette.colorList.Count)
				{
					nMaxPalNumSteps = s.m_palette.colorList.Count;
				}

				// The effect is needed if at least one series uses a palette that has one or more
				// steps.
				useEff |= s.m_bUsePalette && s.m_palette != null && nSteps > 0;
			}

			if (useEff)
			{
				m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.FxPalettePainted, nMaxPalNumSteps));

				// If the effect cannot be loaded nothing is drawn, and the method returns before
				// touching the clip or anti-alias state.
				if (!m_rd.CurrentEffectLoaded())
				{
					return;
				}

				m_rd.CurrentEffectSetTechnique("HighLowByValuePainted");
			}

			// Layered is used when the view has no axis layout object.
			YAxesLayout enumYAxesLayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
			{
				enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (HighLowSeriesBase s in list)
			{
				if (s != null)
				{
					s.FitAxisReferencesIfneed(m_viewXY);
				}

				// Hidden series are still processed when drawing for filtering.
				if (s.m_bVisible || forFiltering)
				{
					// Series without a Y axis, or shown only on the scroll axis, are skipped here.
					if (s.m_axisY != null && !s.m_bVisibleOnScrollAxisOnly)
					{
						if (!s.IsAxisYOk(m_viewXY))
						{
							s.FitAxisReferencesIfneed(m_viewXY);
						}

						// A series whose axis index does not match the view stops the whole draw
						// with a ChartException.
						if (!m_viewXY.CheckSeriesAxisXIndex(s))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Series sharing " + "LightningChart" + ":n AxisX index is incorrect.", false);
						}

						if (!m_viewXY.CheckSeriesAxisYIndex(s))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Series sharing " + "LightningChart" + ":n AxisY index is incorrect.", false);
						}

						// IndexOf gives -1 when the axis is not in the view's list or there is no
						// list; in Layered layout it is forced to 0, so the series draws even
						// then.
						int iAxisY = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(s.m_axisY) : -1;

						if (enumYAxesLayout == YAxesLayout.Layered)
						{
							iAxisY = 0;
						}

						if (iAxisY >= 0)
						{
							bool bDefaultAntialias = s.m_bAntialias;
							bool lineStyleAntias = s.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
							bool bLowLineAntialias = false;

							if (s.m_lineStyleLow != null)
							{
								bLowLineAntialias = s.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
							}


							// Resets the change flag for this segment type only; the other type
							// keeps its own flag.
							s.m_aHasPointsChangedSinceLastDrawdataUpdate[itype] = false;

							bool bShiftDataX = s.m_bShiftDataX;

							float fYTop, fYHeight;

							s.m_axisY.GetGraphSegmentTopAndHeight(out fYTop, out fYHeight);

							RectangleRD r = rcSg;

							// In Stacked or Segmented layout the clip is narrowed to the Y axis
							// band: a segment spanning 0..400 and a band with top 100, height 150
							// gives a clip spanning 100..250.
							if (s.m_bLimitYToStackSegment)
							{
								if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
								{
									RectangleRD rcYRange = new RectangleRD(rcSg.Left, fYTop, rcSg.Width, fYHeight);
									rcYRange.Intersect(rcSg);
									r = rcYRange;
								}
							}

							// Only the primary segment honours an active scale break, and only
							// when its index is inside the break list; the clip then becomes that
							// break's graph segment.
							if (itype == 0 && a.useScaleBreaks(itype) && 0 <= a.iActiveScaleBreakOnPrimaryAxis && a.iActiveScaleBreakOnPrimaryAxis < a.scaleBreaks_.breaks_.Count)
							{
								ScaleBreakInfo info = a.scaleBreaks_.breaks_[a.iActiveScaleBreakOnPrimaryAxis];

								RectangleRD r2 = info.graphSegment;

								// A series continuous over the break has its clip widened by the
								// gap of the break it ends at, so width 200 with gap 10 becomes
								// 210; on a reversed axis X also moves left by 10, so the extra
								// width lies on the left.
								if (s.m_bContinuousOverScaleBreak && 0 <= info.iEnd)
								{
									float fHalfGap = (float)a.scaleBreaksSettings[info.iEnd].m_dGap;
									r2.Width += fHalfGap;

									if (a.m_bReversed)
									{
										r2.X -= fHalfGap;
									}
								}
								else if (a.m_bReversed)
								{
									r2.Width -= 0.5f; // Epsilon overlap to remove white over clearing between inner and outer parts
								}

								r2.Intersect(rcSg);

								// A break area under one pixel wide after intersection ends the
								// method at once.
								if (r2.Width < 1.0f)
								{
									return;
								}

								r = r2;
							}

							m_rd.SetClipRect(r);
							
							// applyPaletteToHighLowSeries prepares the palette for this series' Y
							// axis before the effect pass begins; the matching end comes after
							// both fills.
							if (s.m_bUsePalette && s.m_palette != null)
							{
								if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
								{
									applyPaletteToHighLowSeries(s.m_axisY, s.m_palette);

									m_rd.CurrentEffectBegin();
									m_rd.CurrentEffectBeginPass(0);
								}
							}

							if (itype == 0)
							{
								DrawData drawdata = null;
								// This index selects which entry of every per-index list (fills,
								// lines, points) belongs to this draw.
								int index = s.getSegmentListIndex();

								// In scrolling mode the X data offset is applied, either by
								// shifting the existing data or by combining the list again with
								// the offset.
								if (a.m_enumScrollMode == XAxisScrollMode.Scrolling)
								{
									if (bShiftDataX)
									{
										drawdata = m_rd.ShiftDataX(s.m_segmentLists[index].segmentList, s.m_dataOffset_X);
									}
									else
									{
										drawdata = m_rd.CombineDrawData(s.m_segmentLists[index].segmentList, s.m_dataOffset_X, true);
									}
								}
								else if (s.m_segmentLists[index].segmentList.Count > 0)
								{
									// Outside scrolling, data is combined without offset and only
									// when the list has entries.
									drawdata = m_rd.CombineDrawData(s.m_segmentLists[index].segmentList, false, true);
								}

								DrawData drawdataLow = null;

								// Low-value modifiers produce draw data between xFrom and xto
								// inside the Y band; it is later cut out of the stencil and
								// disposed at the end of this series. Without modifiers the
								// series' stored modifier data is cleared.
								if (s.m_lowValueModificators != null)
								{
									drawdataLow = shiftDrawDataBetweenAxes(s, xFrom, xto, fYTop, fYHeight);
								}
								else
								{
									s.m_drawdataLowValueModifiers = null;
								}

								// Masking either line turns the fills into stencil draws painted
								// by drawSliceValues instead of plain draws.
								bool bUseStencil = s.m_bMaskLowLine || s.m_bMaskHighLine;

								if (drawdata != null)
								{
									// The combined draw data is stored back into the segment list
									// entry for this index.
									s.m_segmentLists[index].setDrawData(drawdata);

									m_rd.EnableAntiAlias(bDefaultAntialias);
									object outerStencilDepthSurface = null;

									if (!bUseStencil)
									{
										m_rd.DrawWithDrawData(drawdata);
									}
									else
									{
										// When filtering needs its own depth-stencil surface, the
										// current one is saved, an auxiliary one enabled, and
										// afterwards the saved one is set back and disposed.
										if (forFiltering && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											outerStencilDepthSurface = m_rd.GetDepthStencilSurface();
											m_rd.EnableAuxDepthStencilSurface();
										}

										// Stencil order matters: clear, write the fill, remove
										// low-modifier regions, then paint the slices through what
										// remains; false selects the first part, true the second.
										m_rd.ClearStencil(wteif, 0);

										m_rd.DrawDataAsStencil(drawdata);

										if (drawdataLow != null)
										{
											m_rd.ClearDataFromStencil(drawdataLow);
										}

										drawSliceValues(s, false);

										if (forFiltering && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											m_rd.SetDepthStencilSurface(outerStencilDepthSurface);
										}

										if (outerStencilDepthSurface != null)
										{
											m_rd.DisposeSurface(outerStencilDepthSurface);
										}
									}

									drawdata = null;
								}

								// The stencil is turned off before the second fill list is
								// prepared.
								if (bUseStencil)
								{
									m_rd.DisableStencil();
								}

								// The second fill list is drawn like the first, with the offset in
								// scrolling mode, but always combined and never shifted.
								if (a.m_enumScrollMode == XAxisScrollMode.Scrolling && 0 < s.m_segmentLists2.Count)
								{
									drawdata = m_rd.CombineDrawData(s.m_segmentLists2[index].segmentList, s.m_dataOffset_X, true);
								}
								else if (s.m_segmentLists2.Count > 0)
								{
									drawdata = m_rd.CombineDrawData(s.m_segmentLists2[index].segmentList, false, true);
								}

								if (drawdata != null)
								{
									s.m_segmentLists2[index].setDrawData(drawdata);

									m_rd.EnableAntiAlias(bDefaultAntialias);
									object innerStencilDepthSurface = null;

									if (!bUseStencil)
									{
										m_rd.DrawWithDrawData(drawdata);
									}
									else
									{
										if (forFiltering && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											innerStencilDepthSurface = m_rd.GetDepthStencilSurface();
											m_rd.EnableAuxDepthStencilSurface();
										}

										m_rd.ClearStencil(wteif, 0);

										m_rd.DrawDataAsStencil(drawdata);

										if (drawdataLow != null)
										{
											m_rd.ClearDataFromStencil(drawdataLow);
										}

										drawSliceValues(s, true);

										if (forFiltering && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface())
										{
											m_rd.SetDepthStencilSurface(innerStencilDepthSurface);
										}

										if (innerStencilDepthSurface != null)
										{
											m_rd.DisposeSurface(innerStencilDepthSurface);
										}
									}

									drawdata = null;
								}

								// The palette pass and effect end after both fills, so lines and
								// points draw without the palette effect.
								if (s.m_bUsePalette && s.m_palette != null)
								{
									if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
									{
										m_rd.CurrentEffectEndPass();
										m_rd.CurrentEffectEnd();
									}
								}

								if (bUseStencil)
								{
									m_rd.DisableStencil();
								}

								// Lines are drawn only if a visible line kind has a non-empty
								// segment list at this index.
								if (((s.m_bLineVisible && 0 < s.m_linesConventional.Count && 0 < s.m_linesConventional[index].segmentList.Count)
									|| (s.m_bLineVisibleLow && 0 < s.m_linesLow.Count && 0 < s.m_linesLow[index].segmentList.Count)))
								{
									if (a.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										/*
										 * Line low
										 */
										if (0 < s.m_linesLow.Count)
										{
											if (bShiftDataX)
											{
												drawdata = m_rd.ShiftDataX(s.m_linesLow[index].segmentList, s.m_dataOffset_X);
											}
											else
											{
												drawdata = m_rd.CombineDrawData(s.m_linesLow[index].segmentList, s.m_dataOffset_X, true);
											}

											// This operation must be done AFTER line has been created / shifted in any way.
											if (drawdataLow != null)
											{
												// The stencil is rebuilt from wtemm with
												// low-modifier regions removed, so both lines are
												// hidden there until the stencil is disabled below.
												m_rd.ClearStencil(wteif, 0);
												m_rd.DrawDataAsStencil(wtemm);
												m_rd.ClearDataFromStencil(drawdataLow);
											}

											if (drawdata != null)
											{
												s.m_linesLow[index].setDrawData(drawdata);
												m_rd.EnableAntiAlias(bLowLineAntialias);
												m_rd.DrawWithDrawData(drawdata);
												drawdata = null;
											}
										}

										/*
										 * Line
										 */
										if (0 < s.m_linesConventional.Count)
										{
											if (bShiftDataX)
											{
												drawdata = m_rd.ShiftDataX(s.m_linesConventional[index].segmentList, s.m_dataOffset_X);
											}
											else
											{
												drawdata = m_rd.CombineDrawData(s.m_linesConventional[index].segmentList, s.m_dataOffset_X, true);
											}

											if (drawdata != null)
											{
												s.m_linesConventional[index].setDrawData(drawdata);
												m_rd.EnableAntiAlias(lineStyleAntias);
												m_rd.DrawWithDrawData(drawdata);
											}
										}

										if (drawdataLow != null)
										{
											m_rd.DisableStencil();
										}
									}
									else //Not scrolling
									{
										// Vertex buffers for lines are only tried for solid lines
										// in sweeping mode with more than one series.
										bool bShiftInterleavingVertices = s.m_lineStyle.m_enumPattern == LinePattern.Solid && (a.m_enumScrollMode == XAxisScrollMode.Sweeping && nSeriesCount > 1);

										DrawData drawDataLowHL = null;

										if (s.m_linesLow != null && 0 < s.m_linesLow.Count && 0 < s.m_linesLow[index].segmentList.Count)
										{
											drawdata = m_rd.CombineDrawData(s.m_linesLow[index].segmentList, false, true);

											if (drawdata != null)
											{
												s.m_linesLow[index].setDrawData(drawdata);
											}

											// The first entry of the low line segment list is the
											// draw data that gets drawn.
											drawDataLowHL = s.m_linesLow[index].segmentList[0];
										}

										if (bShiftInterleavingVertices && drawDataLowHL != null)
										{
											// Data too large for a vertex buffer disposes any
											// cached low buffer, but the store call below runs
											// anyway and its result alone decides whether the
											// buffer path is used.
											if (m_rd.IsDrawDataTooBigForVertexBuffer(drawDataLowHL))
											{
												bShiftInterleavingVertices = false;

												if (s.m_vertexBufferDataLow != null)
												{
													m_rd.DisposeVertexBuffer(ref s.m_vertexBufferDataLow);
													s.m_vertexBufferDataLow = null;
												}
											}

											if (0 < s.m_linesLow[index].segmentList.Count)
											{
												// s.m_baseVertex is shared with the high line, so
												// the low line must be drawn with it before the high
												// buffer is stored and overwrites it.
												s.m_vertexBufferDataLow = m_rd.StoreVertexBufferDataFromVertices(s.m_vertexBufferDataLow, drawDataLowHL, true, out s.m_baseVertex);
												bShiftInterleavingVertices = s.m_vertexBufferDataLow != null;
											}
										}

										// This operation must be done AFTER all the line part drawdata has been created AND vertex buffer data has been stored (if the buffer was created)
										if (drawdataLow != null)
										{
											m_rd.ClearStencil(wteif, 0);
											m_rd.DrawDataAsStencil(wtemm);
											m_rd.ClearDataFromStencil(drawdataLow);
										}

										if (drawDataLowHL != null)
										{
											m_rd.EnableAntiAlias(bLowLineAntialias);

											if (bShiftInterleavingVertices)
											{
												m_rd.DrawWithVertexBufferData(s.m_vertexBufferDataLow, drawDataLowHL, s.m_baseVertex);
											}
											else
											{
												m_rd.DrawWithDrawData(drawDataLowHL);
											}
										}

										drawdata = null;
										drawDataLowHL = null;

										DrawData drawdataHigh = null;

										// The high line follows the same steps, but uses its
										// vertex buffer whenever storing succeeds, without the
										// solid-pattern and sweeping check.
										if (index < s.m_linesConventional.Count && 0 < s.m_linesConventional[index].segmentList.Count)
										{
											drawdata = m_rd.CombineDrawData(s.m_linesConventional[index].segmentList, false, true);

											if (drawdata != null)
											{
												s.m_linesConventional[index].setDrawData(drawdata);
											}
										}

										if (index < s.m_linesConventional.Count && 0 < s.m_linesConventional[index].segmentList.Count)
										{
											drawdataHigh = s.m_linesConventional[index].segmentList[0];
										}

										bool buildNewBuffer = true;

										if (m_rd.IsDrawDataTooBigForVertexBuffer(drawdataHigh))
										{
											buildNewBuffer = false;

											if (s.m_vertexBufferDataHigh != null)
											{
												m_rd.DisposeVertexBuffer(ref s.m_vertexBufferDataHigh);
												s.m_vertexBufferDataHigh = null;
											}
										}

										if (index < s.m_linesConventional.Count && 0 < s.m_linesConventional[index].segmentList.Count)
										{
											s.m_vertexBufferDataHigh = m_rd.StoreVertexBufferDataFromVertices(s.m_vertexBufferDataHigh, drawdataHigh, true, out s.m_baseVertex);
											buildNewBuffer = s.m_vertexBufferDataHigh != null;
										}

										if (drawdataHigh != null)
										{
											m_rd.EnableAntiAlias(lineStyleAntias);

											if (buildNewBuffer)
											{
												m_rd.DrawWithVertexBufferData(s.m_vertexBufferDataHigh, drawdataHigh, s.m_baseVertex);
											}
											else
											{
												m_rd.DrawWithDrawData(drawdataHigh);
											}
										}

										if (drawdataLow != null)
										{
											m_rd.DisableStencil();
										}
									}
								}// if line is visible

								// Points are drawn low first, then high; the high points take
								// anti-aliasing from their own style, or else from the general
								// point style.
								if (s.m_bPointsVisibleLow || s.m_bPointsVisibleHigh)
								{
									DrawData pointsLow = null;
									DrawData pointsHigh = null;

									if (a.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if (bShiftDataX)
										{
											if (s.m_bPointsVisibleLow && 0 < s.m_pointListsLow.Count)
											{
												pointsLow = m_rd.ShiftDataX(s.m_pointListsLow[index].segmentList, s.m_dataOffset_X);
											}

											if (s.m_bPointsVisibleHigh && 0 < s.m_pointListsHigh.Count)
											{
												pointsHigh = m_rd.ShiftDataX(s.m_pointListsHigh[index].segmentList, s.m_dataOffset_X);
											}
										}
										else
										{
											if (s.m_bPointsVisibleLow && 0 < s.m_pointListsLow.Count)
											{
												pointsLow = m_rd.CombineDrawData(s.m_pointListsLow[index].segmentList, s.m_dataOffset_X, true);
											}

											if (s.m_bPointsVisibleHigh && 0 < s.m_pointListsHigh.Count)
											{
												pointsHigh = m_rd.CombineDrawData(s.m_pointListsHigh[index].segmentList, s.m_dataOffset_X, true);
											}
										}
									}
									else
									{
										if (s.m_bPointsVisibleLow && 0 < s.m_pointListsLow.Count)
										{
											pointsLow = m_rd.CombineDrawData(s.m_pointListsLow[index].segmentList, false, true);
										}

										if (s.m_bPointsVisibleHigh && 0 < s.m_pointListsHigh.Count)
										{
											pointsHigh = m_rd.CombineDrawData(s.m_pointListsHigh[index].segmentList, false, true);
										}
									}

									if (s.m_pointStyleLow != null)
									{
										m_rd.EnableAntiAlias(s.m_pointStyleLow.m_bAntialiasing);
									}

									// Low-modifier regions are cut from a fresh stencil so neither
									// point set is drawn there.
									if (drawdataLow != null)
									{
										m_rd.ClearStencil(wteif, 0);
										m_rd.DrawDataAsStencil(wtemm);
										m_rd.ClearDataFromStencil(drawdataLow);
									}

									if (pointsLow != null)
									{
										s.m_pointListsLow[index].setDrawData(pointsLow);
										m_rd.DrawWithDrawData(pointsLow);
									}

									if (s.m_pointStyleHigh != null)
									{
										m_rd.EnableAntiAlias(s.m_pointStyleHigh.m_bAntialiasing);
									}
									else if (s.m_pointStyle != null)
									{
										m_rd.EnableAntiAlias(s.m_pointStyle.m_bAntialiasing);
									}

									if (pointsHigh != null)
									{
										s.m_pointListsHigh[index].setDrawData(pointsHigh);
										m_rd.DrawWithDrawData(pointsHigh);
									}

									if (drawdataLow != null)
									{
										m_rd.DisableStencil();
									}
								}// if points are visible

								// The modifier draw data is used only for this series and is
								// disposed once its fills, lines and points are done.
								if (drawdataLow != null)
								{
									DrawData.Dispose(drawdataLow);
								}
							}
							else // itype != 0
							{
								// Non-primary segments follow the same order but combine whole
								// combined lists, and always draw fills through the stencil.
								DrawData drawdataLow = null;

								if (s.m_lowValueModificators != null)
								{
									drawdataLow = shiftDrawDataBetweenAxes(s, xFrom, xto, fYTop, fYHeight);
								}
								else
								{
									s.m_drawdataLowValueModifiers = null;
								}

								DrawData drawdataCombined = null;
								drawdataCombined = m_rd.CombineDrawData(s.m_segmentListsHigh, false, true);

								if (drawdataCombined != null)
								{
									// The combined result is appended to the same list it was
									// built from.
									s.m_segmentListsHigh.Add(drawdataCombined);

									m_rd.EnableAntiAlias(bDefaultAntialias);
									m_rd.ClearStencil(wteif, 0);
									m_rd.DrawDataAsStencil(drawdataCombined);

									if (drawdataLow != null)
									{
										m_rd.ClearDataFromStencil(drawdataLow);
									}

									drawSliceValues(s, false);
								}

								drawdataCombined = m_rd.CombineDrawData(s.m_segmentListsLow, false, true);

								if (drawdataCombined != null)
								{
									s.m_segmentListsLow.Add(drawdataCombined);

									m_rd.EnableAntiAlias(bDefaultAntialias);
									m_rd.ClearStencil(wteif, 0);
									m_rd.DrawDataAsStencil(drawdataCombined);

									if (drawdataLow != null)
									{
										m_rd.ClearDataFromStencil(drawdataLow);
									}

									drawSliceValues(s, true);
								}

								// The palette effect ends after the fills, as in the primary path,
								// and the stencil is turned off before the lines.
								if (s.m_bUsePalette && s.m_palette != null)
								{
									if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
									{
										m_rd.CurrentEffectEndPass();
										m_rd.CurrentEffectEnd();
									}
								}

								m_rd.DisableStencil();

								// Low line first, then high line; modifier regions are masked out
								// of both through the stencil.
								if (((s.m_bLineVisible && 0 < s.m_linesConventionalCombined.Count) || (s.m_bLineVisibleLow && 0 < s.m_linesLowCombined.Count)))
								{
									drawdataCombined = m_rd.CombineDrawData(s.m_linesLowCombined, false, true);
									if (drawdataLow != null)
									{
										m_rd.ClearStencil(wteif, 0);
										m_rd.DrawDataAsStencil(wtemm);
										m_rd.ClearDataFromStencil(drawdataLow);
									}

									if (drawdataCombined != null)
									{
										s.m_linesLowCombined.Add(drawdataCombined);
										m_rd.EnableAntiAlias(bLowLineAntialias);
										m_rd.DrawWithDrawData(drawdataCombined);
									}

									drawdataCombined = m_rd.CombineDrawData(s.m_linesConventionalCombined, false, true);

									if (drawdataCombined != null)
									{
										s.m_linesConventionalCombined.Add(drawdataCombined);
										m_rd.EnableAntiAlias(lineStyleAntias);
										m_rd.DrawWithDrawData(drawdataCombined);
									}

									if (drawdataLow != null)
									{
										m_rd.DisableStencil();
									}
								}// if line is visible

								// The stencil is rebuilt before the points so both point sets skip
								// low-modifier regions.
								if (s.m_bPointsVisibleLow || s.m_bPointsVisibleHigh)
								{
									if (drawdataLow != null)
									{
										m_rd.ClearStencil(wteif, 0);
										m_rd.DrawDataAsStencil(wtemm);
										m_rd.ClearDataFromStencil(drawdataLow);
									}

									drawdataCombined = m_rd.CombineDrawData(s.m_pointListsLowCombined, false, true);

									if (drawdataCombined != null)
									{
										s.m_pointListsLowCombined.Add(drawdataCombined);
										if (s.m_pointStyleLow != null)
										{
											m_rd.EnableAntiAlias(s.m_pointStyleLow.m_bAntialiasing);
										}
										m_rd.DrawWithDrawData(drawdataCombined);
									}

									DrawData drawdataHigh = m_rd.CombineDrawData(s.m_pointListsHighCombined, false, true);

									if (drawdataHigh != null)
									{
										s.m_pointListsHighCombined.Add(drawdataHigh);
										if (s.m_pointStyleHigh != null)
										{
											m_rd.EnableAntiAlias(s.m_pointStyleHigh.m_bAntialiasing);
										}
										else if (s.m_pointStyle != null)
										{
											m_rd.EnableAntiAlias(s.m_pointStyle.m_bAntialiasing);
										}
										m_rd.DrawWithDrawData(drawdataHigh);
									}

									if (drawdataLow != null)
									{
										m_rd.DisableStencil();
									}
								}

								if (drawdataLow != null)
								{
									DrawData.Dispose(drawdataLow);
								}
							}

							// Special images are drawn for every series that reaches this point,
							// for both segment types.
							drawSpecialImages(xFrom, xto, s, itype, nSeriesCount);
						}
					}
				}
			}

			// Has to be restored since it is temp.
			m_rd.EnableAntiAlias(antialias);

			// Each series set its own clip, so the full segment rectangle is set back for later
			// drawing.
			m_rd.SetClipRect(rcSg);
		}
		#endregion
	}
}
