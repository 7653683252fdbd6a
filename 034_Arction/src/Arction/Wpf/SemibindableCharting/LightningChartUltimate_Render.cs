/*
 * Draws the fills behind XY-chart markers and the titles of XY series through the chart's
 * rendering engine. PerformSpecialFill draws one rotated rectangle with an optional gradient fill
 * and border, then overlays a bitmap texture when the fill style asks for one, saving and
 * restoring the engine's clip rectangle around each pass. RenderSeriesTitles walks each Y axis and
 * the series bound to it, decides how each title is placed (manual alignment, show-on-top, locked
 * or free auto placement), measures it, draws its background at once and queues its text into one
 * of three batches. The batches are drawn after the walk with different clipping, and auto-placed
 * or fixed titles are registered with the view's auto label locator.
 */
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;

namespace Arction.Wpf.SemibindableCharting
{
	partial class LightningChartUltimate
    {
        /// <summary>
        /// Draws a rotated, optionally bordered rectangle for a marker fill, and then a textured
        /// rectangle on top when the style is Bitmap. With clipToSeriesArea each pass clips to the
        /// series clip area and restores the previous clip afterwards. It does nothing when no
        /// renderer is attached or when there is neither a fill nor a visible border.
        /// </summary>
        private void PerformSpecialFill(PointInt pointPanelLocation, PointFloat absoluteRotationPoint, SizeInt panelSize, 
            Arction.Wpf.SemibindableCharting.EventMarkers.EventMarkerFill markerFill, bool clipToSeriesArea, double angle, BorderType highlightBorderStyle, float highlightBorderWidth, global::System.Drawing.Color highlightBorderColor1, global::System.Drawing.Color highlightBorderColor2)
        {
            // Without a renderer there is nothing to draw into, so the call is a silent no-op.
            if(m_rd == null)
                return;

            // Early exit only when both are absent: style None and a border that is None or has
            // zero or negative width. A style None with a positive-width border still goes on to
            // draw the border alone.
            if(markerFill.m_enumStyle == RectFillStyle.None)
                if(highlightBorderStyle == BorderType.None || highlightBorderWidth <= 0.0f)
                    return;
            
            // The empty rectangle is only a placeholder; it is read back only when
            // clipToSeriesArea is true, in which case it is overwritten with the engine's current
            // clip first.
            RectangleF oldClip = new Rectangle();
			if (clipToSeriesArea)
			{
				// The current clip is saved before narrowing it, so drawing later in the frame is
				// not left clipped to the series area.
				oldClip = ((RenderingEngine.IRenderingEngine)m_rd).GetClipRect();
				((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(m_viewXY.SeriesClipArea);
			}
            
            // Local copies of the fill settings, so the border-only case below can override them
            // without changing the marker fill object itself.
            global::System.Drawing.Color colorStart = markerFill.m_color;
            global::System.Drawing.Color colorGrad = markerFill.m_colorGradient;
            Direction gradDir = markerFill.m_enumGradientDirection;
            
            // Ensure fill is hidden when only border is in use.
            if(markerFill.m_enumStyle == RectFillStyle.None)
            {
                // A transparent start colour with no gradient direction leaves the rectangle's
                // interior invisible, so the draw call below shows only the border.
                colorStart = global::System.Drawing.Color.Transparent;
                gradDir = Direction.None;
            }

            // The rendering engine call takes these RenderingDefinitions types, so the location,
            // size and rotation point are rebuilt from the arguments here.
            Arction.RenderingDefinitions.PointInt point = new Arction.RenderingDefinitions.PointInt(pointPanelLocation.X, pointPanelLocation.Y);
            Arction.RenderingDefinitions.SizeInt size = new Arction.RenderingDefinitions.SizeInt(panelSize.Width, panelSize.Height);
            Arction.RenderingDefinitions.PointFloat pointRot = new Arction.RenderingDefinitions.PointFloat(absoluteRotationPoint.X, absoluteRotationPoint.Y);


			((RenderingEngine.IRenderingEngine)m_rd).DrawRotatedRectBordered(
                pointRot, point, size, colorStart, colorGrad, gradDir,
                angle,
                // Optional: Border parameters:
                highlightBorderStyle,
                highlightBorderWidth,
                highlightBorderColor1,
                highlightBorderColor2
                );

			// The clip is restored right after the base rectangle, and the bitmap pass below sets
			// it again on its own, so each pass leaves the clip as it found it.
			if (clipToSeriesArea)
			{
				((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(oldClip);
			}

			#region RectFillStyle.Bitmap
            // The texture is drawn after the base rectangle and border, so it lies on top of them.
            if(markerFill.m_enumStyle == RectFillStyle.Bitmap)
            {
                // Same save-and-restore pattern as the first pass, kept separate because the first
                // clip was already restored.
                RectangleF oldClip2 = new Rectangle();
				if (clipToSeriesArea)
				{
					oldClip2 = ((RenderingEngine.IRenderingEngine)m_rd).GetClipRect();
					((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(m_viewXY.SeriesClipArea);
				}

				#region Load texture if necessary
                // The texture index is cached on the bitmap fill; a new texture is created only
                // when no index exists yet (negative) or when the engine reports the cached one as
                // disposed, so normal frames reuse it.
                if (markerFill.m_bitmapFill.TextureIndex < 0 || ((IRenderingEngine)m_rd).IsTextureDisposed(markerFill.m_bitmapFill.TextureIndex))
                    markerFill.m_bitmapFill.TextureIndex = ((IRenderingEngine)m_rd).CreateTexture(markerFill.m_bitmapFill.m_image, markerFill.m_bitmapFill.m_btImageAlpha, false);
				
				#endregion

				// Only an Inner border gets an inset equal to its width, so the texture is kept
				// inside the inner border; for example a 3-pixel inner border gives an inset of 3,
				// every other border style gives 0.
				float innerInSetCoord = 0;
				if(highlightBorderStyle == BorderType.Inner)
					innerInSetCoord = highlightBorderWidth;

				JU = m_rd.DrawRotatedTexturedRect(
					pointRot,
					new Arction.RenderingDefinitions.PointFloat(point.X, point.Y),
					new Arction.RenderingDefinitions.SizeFloat(size.Width, size.Height),
					markerFill.m_bitmapFill.TextureIndex,
					markerFill.m_bitmapFill.m_enumLayout,
					(float)markerFill.m_bitmapFill.ScaleX,
					(float)markerFill.m_bitmapFill.ScaleY,
					markerFill.m_bitmapFill.m_imageTintColor,
					angle,
					innerInSetCoord);

				if (clipToSeriesArea)
				{
					((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(oldClip2);
				}
            }
			#endregion
        }

		/// <summary>
		/// Builds and draws every series title of the XY view. It clears the view's stored title
		/// list first, so that list holds only titles handled in this pass. For each series a title
		/// is resolved by type, its placement method is chosen, manual positions are computed,
		/// bounds are measured and cached, the background is drawn at once and the text is queued;
		/// auto-placed titles go to the auto label locator. Queued texts are drawn at the end,
		/// after all backgrounds, in three groups with different clipping.
		/// </summary>
		private void RenderSeriesTitles()
		{
			// The alignments are declared outside the loops and are reassigned only in the manual,
			// show-on-top and locked branches; in other cases a title is queued with the values
			// left by an earlier series.
			Alignment eAlignVertical = Alignment.Center;
			Alignment eAlignHorizontal = Alignment.Center;
            PointFloat posit = new PointFloat();
            // drawnPosit is reassigned only for Manual, ShowOnTop and AutoLockedPosition titles;
            // for AutoPosition it keeps whatever an earlier title left in it.
            PointFloat drawnPosit = new PointFloat();
            // Unrestricted texts are drawn with the current clip unchanged.
            List<BatchTextDrawItem> titleBatchItems = new List<BatchTextDrawItem>();
            // Texts of titles limited inside the graph margins are drawn with the clip set to
            // GraphArea.
            List<BatchTextDrawItem> titleBatchItemsRestricted = new List<BatchTextDrawItem>();
            // Texts of series limited to their stack segment are drawn one by one, each clipped to
            // its own segment.
            List<BatchTextDrawItem> titleBatchItemsRestrictedToSegment = new List<BatchTextDrawItem>();
            // usedBatch is reassigned only in the branches whose titles can be queued (the
            // line-type group and ConstantLine); Polygon and Band titles never reach the Add
            // calls, so their stale value is never used.
            List<BatchTextDrawItem> usedBatch = titleBatchItems;

			// Clear the list. This is recreated after list has been for example changed by user.
			m_viewXY.list_BatchTextDrawItem_seriesTitleTexts.Clear();

			// A missing axis list is treated as empty, so no titles are processed and the final
			// batches stay empty.
			IList<AxisY> listAxesY = m_viewXY.m_listYAxes;
            if(listAxesY == null)
                listAxesY = new AxisY[0];

			foreach(AxisY axisY in listAxesY)
			{
                // Get Graph Stack Segment's top and height values
                IList<SeriesBaseXY> listSeriesOfAxis = m_viewXY.GetSeriesOfAxisY(axisY);

                // Each series is positioned against its own Y axis's segment of the graph stack,
                // taken once per axis and shared by all its series.
                float fGraphSegmentTop;
                float fGraphSegmentHeight;
                axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

				// Loop series of this y-axis and render titles
				foreach(SeriesBaseXY seriesXY in listSeriesOfAxis)
				{
                    BorderedFilledTitle titleGeneral = null;
					bool bLimitToGraphMargins = true;

					// Ensure that series is visible and that it has visible title.
					if(seriesXY.m_bVisible == true)
					{
                        // Data ranges are recomputed only when the series reports them invalid,
                        // and this happens before the axis checks and the positioning that depend
                        // on them.
                        if (!seriesXY.AreDataRangesValid(m_viewXY))
                        {
                            seriesXY.SpecifyDataRangesImplement(m_viewXY);
                        }
 						// A series pointing at a Y or X axis index the view does not have stops
 						// rendering with a ChartException; each axis gets its own code so the two
 						// cases can be told apart.
 						if(!m_viewXY.IsAxisYIndexValid(seriesXY))
						{
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "#3555", false);
						}
 						if(!m_viewXY.IsAxisXIndexValid(seriesXY))
						{
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "#3680", false);
                        }

						// Set for Polygon and Band titles: their measured bounds are not cached
						// into m_rectDraw, their backgrounds are not drawn here and their text is
						// not queued or registered in this method.
						bool bTitleWithUnrelatedGraphMargins = false;
                        // Placeholder until a type branch decides; every branch that sets
                        // titleGeneral also sets a concrete method.
                        SeriesTitleDrawLocationType titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_Null;
                        
                        // Get right title + general behaviour.
						if(seriesXY is PointLineSeriesBase || seriesXY is BarSeries || seriesXY is StockSeries || seriesXY is IntensitySeriesBase || seriesXY is LineCollection)
						{
                            SeriesTitle title = null;
							if(seriesXY is PointLineSeriesBase)
                                title = ((PointLineSeriesBase)seriesXY).m_title as SeriesTitle;
							else if(seriesXY is BarSeries)
                                title = ((BarSeries)seriesXY).m_title as SeriesTitle;
							else if(seriesXY is StockSeries)
								title = ((StockSeries)seriesXY).m_title as SeriesTitle;
							else if(seriesXY is IntensitySeriesBase)
								title = ((IntensitySeriesBase)seriesXY).m_title as SeriesTitle;
							else if(seriesXY is LineCollection)
								title = ((LineCollection)seriesXY).m_title as SeriesTitle;
                            
                            // Batch choice has a fixed precedence: the series' stack-segment limit
                            // wins over the title's graph-margin limit, and only when neither is
                            // set does the text go to the unrestricted batch.
                            if(seriesXY.m_bLimitYToStackSegment)
                                usedBatch = titleBatchItemsRestrictedToSegment;
                            else if(title.m_bLimitInsideGraphMargins)
                                usedBatch = titleBatchItemsRestricted;
                            else
                                usedBatch = titleBatchItems;

							// Exclude title of invisible title
							if(title.m_bVisible == false)
							{
								// Ensure that auto label locator's item gets cleaned up from list when
								// series title auto placement is on.
								if(!m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
									continue;

								// When auto placement is enabled, hidden titles of point-line
								// series and line collections are removed from the locator's
								// series container so they no longer take part in placement; other
								// types are just skipped.
								if(seriesXY is PointLineSeriesBase)
								{
									m_viewXY.m_autoLabelLocator.RemoveFromSeriesContainer(seriesXY as PointLineSeriesBase);
									continue;
								}
								else if(seriesXY is LineCollection)
								{
									m_viewXY.m_autoLabelLocator.RemoveFromSeriesContainer(seriesXY as LineCollection);
									continue;
								}
								continue;
							}

                            // The placement decision below has a fixed precedence: ShowOnTop wins;
                            // otherwise auto placement needs both the chart-level switch and the
                            // title's own switch, and a locked title uses its stored position;
                            // everything else is Manual.
                            titleGeneral = title;
							bLimitToGraphMargins = title.m_bLimitInsideGraphMargins;
							// Get general settings.
							if(title.m_bShowOnTop)
                                titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_ShowOnTop;
							else if(m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
							{
								if(title.m_bAutoPlacement)
								{
									if(title.m_bLockAutoPosition)
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition;
									else
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoPosition;
								}
								else
                                    titleLocationMethod = SeriesTitleDrawLocationType.Manual;
							}
							else
								titleLocationMethod = SeriesTitleDrawLocationType.Manual;

							// Optimized: Caching user defined location and effect
                            if (titleLocationMethod == SeriesTitleDrawLocationType.Manual)
							{
								// An Outer border is pushed inward by its width so it does not
								// cross the margin; other border styles keep the plain anchor.
								bool bBorderIsOuter = title.m_border.m_style == BorderType.Outer;
								float fBorderSize = title.m_border.m_fWidth;
								bLimitToGraphMargins = title.m_bLimitInsideGraphMargins;

								posit.X = 0;
								posit.Y = 0;

								if(title.m_enumHorizAlign == AlignmentHorizontal.Left)
								{
									// Example: left margin 40 and a 2-pixel outer border give X =
									// 40 + 1 + 2 = 43.
									posit.X = (float)(m_viewXY.m_iMarginLeft + 1); // Margin + extra pixel.
									if(bBorderIsOuter) posit.X += fBorderSize;
									eAlignHorizontal = Alignment.Far;
								}
								else if(title.m_enumHorizAlign == AlignmentHorizontal.Center)
								{
                                    // Midpoint between the left margin and KS minus the right
                                    // margin; with left margin 40, KS 800 and right margin 20 this
                                    // is (40 + 800 - 20) / 2 = 410.
                                    posit.X = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                    
									eAlignHorizontal = Alignment.Center;
								}
								else
								{
									// Mirror of the left case: one pixel inside the right limit,
									// minus the outer border width.
									posit.X = (float)(KS - m_viewXY.m_iMarginRight - 1); // Margin + extra pixel.
									if(bBorderIsOuter) posit.X -= fBorderSize;
									eAlignHorizontal = Alignment.Near;
								}

								if(title.m_enumVertAlign == AlignmentVertical.Top)
								{
									// A top title anchors at the segment top, so stacked segments
									// each get their own title row.
									posit.Y = fGraphSegmentTop;
									if(bBorderIsOuter) posit.Y += fBorderSize;
									eAlignVertical = Alignment.Far;
								}
								else if(title.m_enumVertAlign == AlignmentVertical.Center)
								{
									// Don't make bar plot exception to Y center.
									if(!(seriesXY is PolygonSeries && title.m_enumHorizAlign == AlignmentHorizontal.Center))
                                        posit.Y = (fGraphSegmentTop + fGraphSegmentTop + fGraphSegmentHeight) / 2.0f; // Center position on middle of graph.
									eAlignVertical = Alignment.Center;
								}
								else
								{
									// Bottom edge of the segment, moved up by an outer border
									// width.
									posit.Y = fGraphSegmentTop + fGraphSegmentHeight;
									if(bBorderIsOuter) posit.Y -= fBorderSize;
									eAlignVertical = Alignment.Near;
								}
								
								// Apply offset.
								posit.X += title.m_offset.m_iX;
								posit.Y += title.m_offset.m_iY;

                                drawnPosit = new PointFloat(posit.X, posit.Y);

							}
						}
						else if(seriesXY is PolygonSeries)
						{
                            // Polygon titles only resolve their placement method here; no manual
                            // position is computed for them.
                            bTitleWithUnrelatedGraphMargins = true;

                            PolygonSeriesTitle title = (seriesXY as PolygonSeries).m_title as PolygonSeriesTitle;
                            titleGeneral = title;

							if(title.m_bVisible == false)
								continue;

							// Get general settings.
							if(title.m_bShowOnTop)
                                titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_ShowOnTop;
							else if(m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
							{
								if(title.m_bAutoPlacement)
								{
									if(title.m_bLockAutoPosition)
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition;
									else
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoPosition;
								}
								else
									titleLocationMethod = SeriesTitleDrawLocationType.Manual;
							}
							else
								titleLocationMethod = SeriesTitleDrawLocationType.Manual;
						}
						else if(seriesXY is ConstantLine)
						{
                            // A constant line's title is anchored at the line's value on its Y
                            // axis rather than at the segment's edges.
                            ConstantLine csSeries = seriesXY as ConstantLine;

                            SeriesTitle title = (seriesXY as ConstantLine).m_title as SeriesTitle;
                            if(title.m_bVisible == false)
                                continue;

                            // Same batch precedence as the line-type branch: stack-segment limit
                            // first, then graph-margin limit.
                            if (seriesXY.m_bLimitYToStackSegment)
                                usedBatch = titleBatchItemsRestrictedToSegment;
                            else if (title.m_bLimitInsideGraphMargins)
                                usedBatch = titleBatchItemsRestricted;
                            else
                                usedBatch = titleBatchItems;

                            titleGeneral = title;
                            bLimitToGraphMargins = title.m_bLimitInsideGraphMargins;
                            // Get general settings.
                            if (title.m_bShowOnTop)
                                titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_ShowOnTop;
                            else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                if (title.m_bAutoPlacement)
                                {
                                    if (title.m_bLockAutoPosition)
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition;
                                    else
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoPosition;
                                }
                                else
                                    titleLocationMethod = SeriesTitleDrawLocationType.Manual;
                            }
                            else
                                titleLocationMethod = SeriesTitleDrawLocationType.Manual;

                            float x;
                            float y;

                            if (titleLocationMethod == SeriesTitleDrawLocationType.Manual)
                            {
                                // Horizontal anchors use the same formulas as the line-type
                                // branch, including the one-pixel inset and outer-border shift.
                                if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    x = m_viewXY.m_iMarginLeft + 1;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        x += title.m_border.m_fWidth;
                                    eAlignHorizontal = Alignment.Far;
                                }
                                else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2;
                                    eAlignHorizontal = Alignment.Center;
                                }
                                else
                                {
                                    x = (KS - m_viewXY.m_iMarginRight - 1);
                                    if (title.m_border.m_style == BorderType.Outer)
                                        x -= title.m_border.m_fWidth;
                                    eAlignHorizontal = Alignment.Near;
                                }

                                // The Y anchor is the pixel coordinate of the line's value inside
                                // this axis's segment, rounded to a whole pixel before the
                                // alignment tweaks.
                                y = MathRoutines.RoundToInt(csSeries.m_axisY.CoordFromValue(csSeries.m_dValue, fGraphSegmentTop, fGraphSegmentHeight));

                                // Vertical alignment is paired the other way round from the
                                // segment-based branch: Top uses Near and Bottom uses Far, and the
                                // outer border moves y down for Top and up for Bottom. Example:
                                // line at y 120 with a 2-pixel outer border and Top gives y 122.
                                if (title.m_enumVertAlign == AlignmentVertical.Top)
                                {
                                    eAlignVertical = Alignment.Near;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        y += title.m_border.m_fWidth;
                                }
                                else if (title.m_enumVertAlign == AlignmentVertical.Center)
                                    eAlignVertical = Alignment.Center;
                                else
                                {
                                    eAlignVertical = Alignment.Far;
                                    if (title.m_border.m_style == BorderType.Outer)
                                        y -= title.m_border.m_fWidth;
                                }

                                // Limit inside segment height.
                                if (csSeries.m_bLimitYToStackSegment)
                                {
                                    // The Winforms font is created lazily and cached on the
                                    // title's font object, so later frames skip the rebuild.
                                    if (title.m_font.m_fontWinforms == null)
                                        title.m_font.WinformsFont_Update();
                                    Font titleFont = (Font)title.m_font.m_fontWinforms;

                                    // Measure title size.
                                    if (title.m_recfBounds == (RectangleF)Rectangle.Empty)
                                        title.m_recfBounds = (RectangleF)TV(title.m_strTitleText, titleFont);
                                    float halfSizeHeight = title.m_recfBounds.Height / 2.0f;

                                    // If title is not visible inside segment, then don't show it.
                                    if (y < fGraphSegmentTop - halfSizeHeight || fGraphSegmentTop + fGraphSegmentHeight + halfSizeHeight < y)
                                        continue;
                                }

                                // Optimized: Caching user defined location and effect
                                x += (int)title.m_offset.m_iX;
                                y += (int)title.m_offset.m_iY;

                                drawnPosit = new PointFloat(x, y);
                            }
						}
                        else if(seriesXY is Band)
                        {
                            // Band titles, like polygon titles, get a placement method but no
                            // manual position here.
                            bTitleWithUnrelatedGraphMargins = true;
    
                            SeriesTitle title = (seriesXY as Band).m_title as SeriesTitle;
                            titleGeneral = title;

                            if(title.m_bVisible == false)
                                continue;

						    // Get general settings.
						    if(title.m_bShowOnTop)
                                titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_ShowOnTop;
						    else if(m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
						    {
							    if(title.m_bAutoPlacement)
							    {
								    if(title.m_bLockAutoPosition)
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition;
								    else
                                        titleLocationMethod = SeriesTitleDrawLocationType.CustomOpen_AutoPosition;
							    }
							    else
    								titleLocationMethod = SeriesTitleDrawLocationType.Manual;
						    }
						    else
							    titleLocationMethod = SeriesTitleDrawLocationType.Manual;
                        }
                        
                        #region Only when series title requires to be drawn, or tries to 
						// Common handling for every title that was resolved and visible; series
						// types matched by no branch leave titleGeneral null and are skipped.
						if(titleGeneral != null)
						{
						    // A show-on-top title is taken out of the auto label locator so its
						    // placement is recomputed without it.
						    if(titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_ShowOnTop && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
						    {
							    m_viewXY.m_autoLabelLocator.RemoveTitleFromSeriesContainer(titleGeneral);
							    // Force AutoLabelLocator to do recalculation excluding this series from title check.
							    if(seriesXY is PointLineSeriesBase)
								    m_viewXY.m_autoLabelLocator.RemoveFromSeriesContainer(seriesXY as PointLineSeriesBase);
							    else if(seriesXY is LineCollection)
								    m_viewXY.m_autoLabelLocator.RemoveFromSeriesContainer(seriesXY as LineCollection);
						    }

                            // Font pointer caching.
                            if (titleGeneral.m_font.m_fontWinforms == null)
                                titleGeneral.m_font.WinformsFont_Update();
                            Font renderFont = (Font)titleGeneral.m_font.m_fontWinforms;

                            // Bounds are measured only while still empty, so the text is measured
                            // once per title until the cached rectangle is reset.
                            if (titleGeneral.m_recfBounds == (RectangleF)Rectangle.Empty)
                                titleGeneral.m_recfBounds = (RectangleF)TV(titleGeneral.m_strTitleText, renderFont);

  						    // Custom text size
						    if(titleGeneral.m_rectDrawCached != Rectangle.Empty)
                                titleGeneral.m_rectDraw = titleGeneral.m_rectDrawCached;

						    if(titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_ShowOnTop)
						    {
                                // Show-on-top titles take both their position and their alignments
                                // from GetTitleDrawPosition through the ref parameters.
                                drawnPosit = GetTitleDrawPosition(titleGeneral, ref eAlignVertical, ref eAlignHorizontal);
						    }
						    else if(titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition)
						    {
                                // A locked auto-placed title is redrawn at its stored data
                                // position converted to pixels and truncated to int, centred both
                                // ways, so it follows zooming and panning of the axes.
                                drawnPosit.X = (int)seriesXY.m_axisX.CoordFromValue(titleGeneral.m_lockedPosition.m_dX, false);
                                drawnPosit.Y = (int)seriesXY.m_axisY.CoordFromValue(titleGeneral.m_lockedPosition.m_dY, fGraphSegmentTop, fGraphSegmentHeight);

                                eAlignHorizontal = Alignment.Center;
                                eAlignVertical = Alignment.Center;
						    }

                            // Posit becomes center of title. 
                            BatchTextDrawItem item = new BatchTextDrawItem(
                                seriesXY,
                                titleGeneral,
                                titleGeneral.m_strTitleText,
                                new Arction.RenderingDefinitions.PointFloat(drawnPosit.X, drawnPosit.Y),
                                renderFont,
                                titleGeneral.m_color,
                                (Arction.RenderingDefinitions.Alignment)eAlignHorizontal,
                                (Arction.RenderingDefinitions.Alignment)eAlignVertical,
                                titleGeneral.m_dAngle,
                                ref titleGeneral.m_recfBounds
                            );
                            // The returned point is used as the centre of the title's bounds, so
                            // the bounding rectangle is built around it.
                            PointFloat drawRotatedPositWithShadow = TestDrawRotatedString_batch(item, TV);

                            // Store rectangle
                            RectangleF boundRec =
                                new RectangleF(
                                    drawRotatedPositWithShadow.X - titleGeneral.m_recfBounds.Width / 2.0f,
                                    drawRotatedPositWithShadow.Y - titleGeneral.m_recfBounds.Height / 2.0f,
                                    titleGeneral.m_recfBounds.Width,
                                    titleGeneral.m_recfBounds.Height
                                );

                            // The pixel draw rectangle is truncated to ints and cached both as
                            // m_rectDraw and m_rectDrawCached, so the next pass can restore it at
                            // the top of this block.
                            if (!bTitleWithUnrelatedGraphMargins)
                            {
                                titleGeneral.m_rectDraw = new Rectangle((int)boundRec.Left, (int)boundRec.Top, (int)boundRec.Width, (int)boundRec.Height);
                                titleGeneral.CacheTextBounds();
                                titleGeneral.m_rectDrawCached = titleGeneral.m_rectDraw;
                            }

                            #region Create at series panel area, fill, and shadow.
							// Restricted render if series title doesn't need to fall between margins.
                            // Auto positioned titles are drawn by the auto label locator.
                            if (!bTitleWithUnrelatedGraphMargins && titleLocationMethod != SeriesTitleDrawLocationType.CustomOpen_AutoPosition)
                            {
                                RectangleF absoluteGraphBounds = ((RenderingEngine.IRenderingEngine)m_rd).GetClipRect();
                                RectangleF segmentBounds = new RectangleF((float)m_viewXY.GraphArea.X, fGraphSegmentTop, (float)m_viewXY.GraphArea.Width, fGraphSegmentHeight);

                                // Draw background and/or frame around title
								// Use middle position pixel to fill title background from left and top bottom point.
                                if (seriesXY.m_bLimitYToStackSegment)
                                    TestDrawBorderAndBackgroundRectangle(boundRec, new PointFloat(0.5f, 0.5f), titleGeneral.m_fill, true, segmentBounds, titleGeneral.m_dAngle, titleGeneral.m_border.m_style, titleGeneral.m_border.m_fWidth, titleGeneral.m_border.m_color1, titleGeneral.m_border.m_color2, false);
                                else
                                    TestDrawBorderAndBackgroundRectangle(boundRec, new PointFloat(0.5f, 0.5f), titleGeneral.m_fill, bLimitToGraphMargins, (RectangleF)m_viewXY.GraphArea, titleGeneral.m_dAngle, titleGeneral.m_border.m_style, titleGeneral.m_border.m_fWidth, titleGeneral.m_border.m_color1, titleGeneral.m_border.m_color2, false);

                                // Highlights
                                if (m_viewXY.HighlightedObject.Item == (object)titleGeneral && titleGeneral.m_mouseHighlight != MouseHighlight.None)
                                {
                                    // Get custom or alpha highlighted color.
                                    item.m_color = GetTitleHighlightColor(titleGeneral);
                                }

                                // Add shadow if in use.
                                usedBatch.AddRange(titleGeneral.m_shadow.GetShadowItems(item));

                                // Add the text to batch of texts to be drawn.
                                usedBatch.Add(item);
                            }
                            else
                                item = null;
                            #endregion

                            #region Auto placement.
                            TextBox autoLabelTextBox = null;
                            // The auto label text box starts from the title's current draw
                            // rectangle.
                            RectangleF drawBounds = new RectangleF(titleGeneral.m_rectDraw.Location, titleGeneral.m_rectDraw.Size);

                            // Only these series types supply a title for the locator; Polygon and
                            // Band give null here and skip the text box logic.
                            SeriesTitle autoTitle = null;
                            if(seriesXY is PointLineSeriesBase)
                                autoTitle = ((PointLineSeriesBase)seriesXY).m_title as SeriesTitle;
                            else if(seriesXY is BarSeries)
                                autoTitle = ((BarSeries)seriesXY).m_title as SeriesTitle;
                            else if(seriesXY is StockSeries)
                                autoTitle = ((StockSeries)seriesXY).m_title as SeriesTitle;
                            else if(seriesXY is IntensitySeriesBase)
                                autoTitle = ((IntensitySeriesBase)seriesXY).m_title as SeriesTitle;
                            else if(seriesXY is LineCollection)
                                autoTitle = ((LineCollection)seriesXY).m_title as SeriesTitle;
                            else if(seriesXY is ConstantLine)
                                autoTitle = ((ConstantLine)seriesXY).m_title as SeriesTitle;

                            if (autoTitle != null &&
                                (titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_AutoPosition || titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_AutoLockedPosition))
                            {
                                // The text box is created once and cached on the title; later
                                // frames update its text, font, colour, angle and owner in place
                                // instead of allocating a new one.
                                if (autoTitle.m_cachedTextBoxForAutoLabelLocator == null)
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator = new TextBox(
                                        new BatchTextDrawItem(
                                        seriesXY,
                                        autoTitle,
                                        autoTitle.m_strTitleText,
                                        new Arction.RenderingDefinitions.PointFloat(),
                                        renderFont,
                                        autoTitle.m_color,
                                        Arction.RenderingDefinitions.Alignment.Center,
                                        Arction.RenderingDefinitions.Alignment.Center,
                                        autoTitle.m_dAngle,
                                        ref drawBounds));
                                else
                                {
                                    // Reuse allocated object.
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_color = autoTitle.m_color;
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_dAngle = autoTitle.m_dAngle;
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_font = renderFont;
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_objectRelated = seriesXY;
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_strText = autoTitle.m_strTitleText;
                                    autoTitle.m_cachedTextBoxForAutoLabelLocator.m_strokeText.m_titleRelated = autoTitle;

                                    if (!autoTitle.m_bLockAutoPosition)
                                    {
                                        // For a title that is not locked, the stored display-space
                                        // point and markings are cleared (NaN point, null
                                        // markings); a locked title keeps them.
                                        autoTitle.m_cachedTextBoxForAutoLabelLocator.DisplaySpaceToBeMarked = new PointDouble2D(double.NaN, double.NaN);
                                        autoTitle.m_cachedTextBoxForAutoLabelLocator.DisplaySpaceMarkings = null;
                                    }
                                }
                                autoLabelTextBox = autoTitle.m_cachedTextBoxForAutoLabelLocator;
                            }

                            // Free auto-placed titles go to the locator as movable text boxes;
                            // other drawn titles are registered as fixed text so placement can
                            // avoid them, and are kept in the view's title list.
                            if (titleLocationMethod == SeriesTitleDrawLocationType.CustomOpen_AutoPosition)
                            {
                                if (autoLabelTextBox != null)
                                    m_viewXY.m_autoLabelLocator.AddTextBox(autoLabelTextBox);
                            }
                            else if (item != null)
                            {
                                m_viewXY.m_autoLabelLocator.AddFixedText(item);
                                m_viewXY.list_BatchTextDrawItem_seriesTitleTexts.Add(item);
                            }
                            #endregion Auto placement.
						}
                        #endregion Only when series title requires to be drawn, or tries to 

						// Continue to next.
						continue;
					}
					else
					{
						#region Maintain invisible titles on autolabel locator.
						// Titles of hidden series are removed from the locator so they do not stay
						// in placement; series types not listed here are left alone.
						BorderedFilledTitle title = null;
						if(seriesXY is PointLineSeriesBase)
							title = ((PointLineSeriesBase)seriesXY).m_title;
						else if(seriesXY is BarSeries)
							title = ((BarSeries)seriesXY).m_title;
						else if(seriesXY is StockSeries)
							title = ((StockSeries)seriesXY).m_title;
                        else if (seriesXY is IntensitySeriesBase)
							title = ((IntensitySeriesBase)seriesXY).m_title;
						else if(seriesXY is ConstantLine)
							title = ((ConstantLine)seriesXY).m_title;
						else if(seriesXY is Band)
							title = ((Band)seriesXY).m_title;
						else if(seriesXY is PolygonSeries)
							title = ((PolygonSeries)seriesXY).m_title;
						else if(seriesXY is LineCollection)
							title = ((LineCollection)seriesXY).m_title;

						if(title != null)
							m_viewXY.m_autoLabelLocator.RemoveTitleFromSeriesContainer(title);
						#endregion Maintain invisible titles on autolabel locator.
					}
				}
			}
            
            // Draw fixed size bound title texts.
            if(titleBatchItems.Count > 0)
            {
                // The unrestricted batch is drawn with the clip left as it is, and is then
                // cleared.
                m_rd.DrawRotatedStringBatch(titleBatchItems, false);
                ExtensionsClass.ClearList(titleBatchItems);
            }

            // Draw title texts restricted to their graph segment.
            if(titleBatchItemsRestrictedToSegment.Count > 0)
            {
                // Save clip related properties.
                RectangleF oldClip = ((RenderingEngine.IRenderingEngine)m_rd).GetClipRect();

                // Segment-limited texts are drawn one at a time because each needs a clip for its
                // own segment; a batch would share a single clip.
                foreach(BatchTextDrawItem item in titleBatchItemsRestrictedToSegment)
                {
                    // The owning series is read back from the title so its Y axis segment can be
                    // found.
                    SeriesTitle seriesTitle = item.m_titleRelated as SeriesTitle;
                    SeriesBaseXY seriesXY = seriesTitle.m_object as SeriesBaseXY;
                    if(seriesXY != null)
                    {
                        // Custom top and height if these are possible to retrieve.
                        float fGraphSegmentTop = m_viewXY.m_iMarginTop;
                        float fGraphSegmentHeight = JS - fGraphSegmentTop - m_viewXY.m_iMarginBottom;
                        if(seriesXY.m_axisY != null)
                            seriesXY.m_axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

                        // Apply graph segment limits and call
                        ((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(new RectangleF(m_viewXY.GraphArea.X, fGraphSegmentTop, m_viewXY.GraphArea.Width, fGraphSegmentHeight));
                        m_rd.DrawRotatedString(item);
                    }
                }

                // Restore clip related properties
                ((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(oldClip);
                // The original clip is restored once, after all segment texts, and the list is
                // cleared.
                ExtensionsClass.ClearList(titleBatchItemsRestrictedToSegment);
            }

            // Draw restricted size title texts inside graph area.
            if(titleBatchItemsRestricted.Count > 0)
            {
                // Save clip related properties
                RectangleF oldClip = ((RenderingEngine.IRenderingEngine)m_rd).GetClipRect();
                
                // Set graph's clip
                ((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(m_viewXY.GraphArea);
                
                // All margin-limited texts share the GraphArea clip, so they are drawn as one
                // batch.
                m_rd.DrawRotatedStringBatch(titleBatchItemsRestricted, false);
                
                // Restore clip related properties
                ((RenderingEngine.IRenderingEngine)m_rd).SetClipRect(oldClip);
                // The clip is restored before clearing, so later drawing in the frame is not
                // limited to GraphArea.
                ExtensionsClass.ClearList(titleBatchItemsRestricted);
            }
		}
	}
}
