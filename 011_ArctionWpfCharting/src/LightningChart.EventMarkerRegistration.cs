/*
 * Draws the XY view's chart event markers, series event markers and legend boxes through the
 * renderer m_rd. Chart markers get a screen point from their X axis value and a vertical position
 * choice. Series markers get theirs from DoSetPosition on the series data. Both kinds go through
 * RegOneChartEventMarker, which draws the symbol, stores the hit-test rectangle on the marker and
 * queues label text into rotated-text lists. The caller then draws those lists in batches under
 * different clip rectangles. The m_rd clip rect is shared state, so each step sets it and most
 * steps put it back afterwards. Markers also keep cached draw data, last positions and measured
 * bounds between calls, with iMode choosing which bounds field is written.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        // Registers chart event markers to rendered data.
        private void RegChartEventMarkers(AxisX oAxisX, double dValueMin, double dValueMax, int iMode, AnimationMovementProperty optAnimMovements = null)
        {
            // With no markers the method leaves at once and does not touch the renderer's clip
            // rect.
            if (m_viewXY.m_listChartEventMarkers == null || m_viewXY.m_listChartEventMarkers.Count < 1) return;

            float fx, fy;

            // Label texts are split into three lists by clipping choice so that each list can be
            // drawn in one batch under one clip rect. The three passes come after all symbols are
            // drawn.
            List<BatchTextDrawItem> listRotatedTextsBeforeAxis = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listRotatedTextsAfterAxis = new List<BatchTextDrawItem>(9);
            List<BatchTextDrawItem> listRotatedTextsAfterSeries = new List<BatchTextDrawItem>();

            // rectClipArea is the clip in force on entry, and it is what later steps restore.
            // rectClipAreaWithAxis narrows it to the part that also lies inside the main view
            // area.
            RectangleRD rectClipArea = m_rd.GetClipRect();

            RectangleRD rectClipAreaWithAxis = RectangleRD.Intersect(m_viewXY.m_rectMainViewArea, rectClipArea);

            #region Register UI chart event markers...

            if (m_viewXY.m_listChartEventMarkers != null)
            {
                foreach (ChartEventMarker marker in m_viewXY.m_listChartEventMarkers)
                {
                    // An X-bound marker without an axis reference is bound to the default X axis
                    // first, so the AxisXRef comparison below has something to compare.
                    if (marker.AxisXRef == null && marker.m_bBindToXAxis)
                    {
                        marker.BindToDefaultXAxis(m_viewXY);
                    }

                    if (marker.m_bVisible)
                    {
                        #region Find screen position...

                        if (marker.m_bBindToXAxis == true)
                        {
                            // X-bound markers are drawn only in the call for their own axis, and
                            // only while their value passes IsInsideRange. Markers of other axes
                            // are skipped here and handled when this method runs for their axis.
                            if (marker.AxisXRef != oAxisX || !AxisX.IsInsideRange(oAxisX, 0, marker.m_dXValue, marker.m_bClipInsideXRange)) continue;

                            fx = oAxisX.GetCoord(marker.m_dXValue, dValueMin, dValueMax);
                        }
                        else
                        {
                            // A marker not bound to an axis starts at x = 0. Its real x comes from
                            // the user-position branch below, or it stays 0 plus its offset.
                            fx = 0;
                        }

                        switch (marker.m_enumVertPosition)
                        {
                            case ChartEventMarkerVerticalPosition.Top:
                                fy = 0;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphTop:
                                fy = m_viewXY.m_iMarginTop;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphCenter:
                                // This is the midpoint between m_iMarginTop and wtefq -
                                // m_iMarginBottom. For example, with wtefq = 400, bottom margin 40
                                // and top margin 20, it gives (400 - 40 + 20) / 2 = 190, halfway
                                // between 20 and 360.
                                fy = (wtefq - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2.0f;
                                break;
                            case ChartEventMarkerVerticalPosition.GraphBottom:
                                fy = wtefq - m_viewXY.m_iMarginBottom;
                                break;
                            case ChartEventMarkerVerticalPosition.Bottom:
                                fy = wtefq;
                                break;
                            default:
                                // Any vertical position not listed above falls back to the same
                                // centre value as GraphCenter.
                                fy = (wtefq - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2.0f;
                                break;

                        }
                        // Once a user position is set, the screen point comes from stored values
                        // instead of the vertical position choice. For an X-bound marker, the
                        // stored data-space X is turned back into a coordinate, so the marker
                        // follows the axis when it scrolls or zooms.
                        if (marker.m_bUserPositionSet == true)
                        {
                            if (marker.m_bBindToXAxis == true)
                            {
                                // m_offset is subtracted here and added back at the fx/fy step
                                // below, so a user-set point ends exactly on the computed
                                // coordinate. For example, coordinate 100 with offset 5 gives 95,
                                // then 100.
                                fx = oAxisX.GetCoord(marker.UserPositionOffsetValueXAxis.X, false, null) - marker.m_offset.m_iX;
                            }
                            else
                            {
                                fx = marker.MoveOffsetX + marker.m_memberDeltaX - marker.m_offset.m_iX + marker.m_dUserPositionOffset;
                            }
                            fy = marker.MoveOffsetY + marker.m_memberDeltaY - marker.m_offset.m_iY + marker.m_dUserPositionOffset2;
                        }
                        else
                        {
                            // Without a user position, this converts the computed screen point to
                            // axis values and stores it in UserPositionOffsetValueXAxis. The
                            // user-position branch reads that value on later calls. If oAxisX or
                            // the marker's Y axis is null, the first axis in the view's list is
                            // used.
                            double dX, dY;
                            AxisX axisX = oAxisX == null ? (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null) : oAxisX;
                            AxisY axisY = marker.AxisYRef == null ? (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null) : marker.AxisYRef;
                            axisX.GetValue((int)fx + marker.m_dUserPositionOffset, out dX, marker.m_bClipInsideGraph);
                            axisY.GetValue(fy, out dY);
                            marker.UserPositionOffsetValueXAxis = new PointDouble2D(dX, dY);
                        }

                        // The offset is added after the position is chosen. For default positions
                        // this shifts the marker by m_offset; for user positions it cancels the
                        // subtraction made above.
                        fx += marker.m_offset.m_iX;
                        fy += marker.m_offset.m_iY;

                        #endregion

                        #region Register into UI rendered...

                        // The flag passed as the clipping argument is true in this branch and in
                        // the last branch, and false only in the middle one. In the last branch,
                        // m_bClipInsideXRange is set while m_bClipInsideGraph is not.
                        if (marker.m_bClipInsideGraph)// clip inside graph area
                        {
                            m_rd.SetClipRect(rectClipAreaWithAxis);//Clip inside graph only.
                            // Graph-clipped markers draw their symbol under rectClipAreaWithAxis,
                            // and their label goes to the list drawn last under that same clip.
                            // The entry clip is restored right after the symbol.
                            RegOneChartEventMarker(fx, fy, marker, iMode, ref listRotatedTextsAfterSeries, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, optAnimMovements);
                            m_rd.SetClipRect(rectClipArea);
                        }
                        else if (!marker.m_bClipInsideXRange)// clip the popup outside complete graph area
                        {
                            // With both clip flags off, the symbol is drawn with clipping disabled
                            // (Empty), and its label goes to the list drawn with clipping
                            // disabled.
                            m_rd.SetClipRect(RectangleRD.Empty);
                            RegOneChartEventMarker(fx, fy, marker, iMode, ref listRotatedTextsBeforeAxis, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, optAnimMovements);
                            m_rd.SetClipRect(rectClipArea);
                        }
                        else
                        {
                            m_rd.SetClipRect(rectClipArea);
                            RegOneChartEventMarker(fx, fy, marker, iMode, ref listRotatedTextsAfterAxis, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, optAnimMovements);
                        }

                        #endregion

                        #region Memorize measured posiitons for later hittesting...

                        // The bounds that RegOneChartEventMarker just wrote are copied to integer
                        // fields for hit testing. iMode 0 reads m_measuredObjectBounds and any
                        // other mode reads the transformed bounds, matching where that method
                        // stored them.
                        if (iMode == 0)
                        {
                            marker.m_iMeasuredObjectBoundsLeft = (int)marker.m_measuredObjectBounds.X;
                            marker.m_iMeasuredObjectBoundsTop = (int)marker.m_measuredObjectBounds.Y;
                        }
                        else
                        {
                            marker.m_iMeasuredObjectBoundsLeft = (int)marker.m_measuredObjectBoundsTransformed.X;
                            marker.m_iMeasuredObjectBoundsTop = (int)marker.m_measuredObjectBoundsTransformed.Y;
                        }

                        #endregion
                    }
                }
            }

            #endregion

            #region Render all rotated texts for pass 1 with clipping switched off...

            // Pass 1 draws labels of unclipped markers with clipping off, then restores the entry
            // clip.
            if (0 < listRotatedTextsBeforeAxis.Count)
            {
                m_rd.SetClipRect(RectangleRD.Empty);
                m_rd.DrawRotatedStringBatch(listRotatedTextsBeforeAxis, false);
                m_rd.SetClipRect(rectClipArea);
            }

            #endregion

            #region Render all rotated texts pass 2 with clipping complete graph area...

            // Pass 2 draws labels of markers clipped only to the X range, under the entry clip.
            // The clip is already the entry clip afterwards, so no restore is needed.
            if (0 < listRotatedTextsAfterAxis.Count)
            {
                m_rd.SetClipRect(rectClipArea);
                m_rd.DrawRotatedStringBatch(listRotatedTextsAfterAxis, false);
            }

            #endregion

            #region Render all rotated texts pass 3 with clipping inside graph area...

            // Pass 3 draws labels of graph-clipped markers inside rectClipAreaWithAxis, then
            // restores the entry clip so later drawing is not narrowed.
            if (0 < listRotatedTextsAfterSeries.Count)
            {
                m_rd.SetClipRect(rectClipAreaWithAxis);//Clip inside graph only.
                m_rd.DrawRotatedStringBatch(listRotatedTextsAfterSeries, false);
                m_rd.SetClipRect(rectClipArea);
            }

            #endregion
        }

        // Registers series event markers to rendered data.
        private void RegSeriesEventMarkers(double dValueMin, double dValueMax, SeriesBaseXY seriesXY, int iMode, int optAnimationStep)
        {
            // A series without a Y axis index is bound to the default Y axis first. Invalid X or Y
            // indices then throw a ChartException, and missing axis references end the call
            // without drawing.
            if (!seriesXY.IsYAxisIndexSet(m_viewXY)) seriesXY.BindToDefaultYAxis(m_viewXY);

            if (!m_viewXY.XAxisIndexExists(seriesXY)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "X-axis index for series points is invalid!");

            if (!m_viewXY.YAxisIndexExists(seriesXY)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Y-axis index for series points is invalid!");

            if (seriesXY.AxisYRef == null || seriesXY.AxisXRef == null) return;

            float segmentTop, segmentHeight;
            // The Y axis segment's top and height are passed to DoSetPosition, so markers are
            // placed within that axis's segment of the graph.
            seriesXY.AxisYRef.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            // These flags are set by reference inside DoSetPosition across all markers. Each
            // warning is then posted at most once per call, after the loop.
            bool bWarnInvalidDataCountForEventMarkers = false;
            bool bWarnNotTrackable = false;

            List<BatchTextDrawItem> listRotatedTexts = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listRotatedTextsAfterSeries = new List<BatchTextDrawItem>();
	        
            // The list starts empty, so a series type not handled below registers nothing.
            // sampleDataRepetition stays null unless the series type supplies repetition or
            // sliding state.
            IList<SeriesEventMarker> listSeriesEventMarkers = new List<SeriesEventMarker>();
            SampleDataRepetition sampleDataRepetition = null;
            bool bNoRepetition = false;

            // The marker list, the repetition source and bNoRepetition are picked by series type.
            // Point-line series use either the high-low repetition state or the sliding state,
            // depending on subtype.
            if (seriesXY is PointLineSeriesBase)
            {
                PointLineSeriesBase point = seriesXY as PointLineSeriesBase;
                if (point.m_listSeriesEventMarkers != null)
                {
                    listSeriesEventMarkers = point.m_listSeriesEventMarkers;
                }

                //Resolve sampleDataRepetition from various cases.
                if (seriesXY is HighLowSeriesBase)
                {
                    sampleDataRepetition = new SampleDataRepetition((seriesXY as HighLowSeriesBase).m_dataRepetitionState);
                }
                else if (seriesXY is ProgressiveSingleLineSeriesBase)
                {
                    sampleDataRepetition = new SampleDataRepetition((seriesXY as ProgressiveSingleLineSeriesBase).m_dataSliding);
                }

                bNoRepetition = point.m_bNoRepetition;
            }
            else if (seriesXY is BlockSeriesBase)
            {
                // Block series take their markers and bNoRepetition from the block base.
                // SampleDataBlockSeries, LiteLineSeries and LiteFreeformLineSeries all build the
                // repetition from m_dataSliding.
                BlockSeriesBase block = seriesXY as BlockSeriesBase;
                if (block.m_listSeriesEventMarkers != null)
                {
                    listSeriesEventMarkers = block.m_listSeriesEventMarkers;
                }

                //Resolve sampleDataRepetition from various cases.
                if ((seriesXY as BlockSeriesBase) is SampleDataBlockSeries || (seriesXY as BlockSeriesBase) is LiteLineSeries)
                {
                    sampleDataRepetition = new SampleDataRepetition((seriesXY as BlockSeriesBase).m_dataSliding);
                }
                else if ((seriesXY as BlockSeriesBase) is LiteFreeformLineSeries)
                {
                    sampleDataRepetition = new SampleDataRepetition((seriesXY as BlockSeriesBase).m_dataSliding);
                }
                bNoRepetition = block.m_bNoRepetition;
            }
 
            else if (seriesXY is StockSeries)
            {
                // Stock series always wrap m_dataSliding. bNoRepetition keeps its false default
                // here.
                StockSeries stock = seriesXY as StockSeries;
                if (stock.m_listSeriesEventMarkers != null)
                {
                    listSeriesEventMarkers = stock.m_listSeriesEventMarkers;
                }

                //Resolve sampleDataRepetition from various cases.
                sampleDataRepetition = new SampleDataRepetition((seriesXY as StockSeries).m_dataSliding);
            }

            if (listSeriesEventMarkers.Count > 0)
            {
                // The clip in force on entry is kept, so that graph-clipped markers and labels are
                // drawn under it and it is restored at the end.
                var RectClipAreaLast = m_rd.GetClipRect();

                // Default graph geometry from wtefr, wtemx and wtemz. SetupRegSeriesEventMarkers
                // can replace it by reference before any marker is placed.
                int iGraphHeight = (wtefr - wtemx - wtemz);
                float fGraphLeft = wtemx;
                float fGraphBottom = wtefr - wtemz;

                AxisX oAxisX = null;
                double dPreviousSampleXAxisScreenPos = 0;
                double dPreviousSampleXAxisValue = 0;
                double dGapXEndScreenPos = 0;

                // oAxisX starts null and AxisXRef was checked non-null above, so setup runs here.
                // It provides oAxisX, the previous-sample screen position and value, and the gap
                // end position that DoSetPosition needs.
                if (seriesXY.AxisXRef != oAxisX)
                {
                    SetupRegSeriesEventMarkers(seriesXY, dValueMin, dValueMax, iMode, ref iGraphHeight, ref fGraphLeft, ref fGraphBottom, out oAxisX, ref dPreviousSampleXAxisScreenPos, ref dPreviousSampleXAxisValue, out dGapXEndScreenPos);
                }

                foreach (SeriesEventMarker marker in listSeriesEventMarkers)
                {
                    if (marker != null)
                    {
                        bool isPointsTracked = false;
                        // Each marker is bound to this series before positioning. Null entries in
                        // the list are skipped.
                        marker.BindToSeries(seriesXY);

                        float fx, fy, fy2;
                        #region Find screen position...

                        // DoSetPosition returns false when the marker cannot be placed, and then
                        // nothing is drawn or measured for it. When isPointsTracked comes back
                        // true, fy2 holds a second Y at which a duplicate symbol is drawn.
                        if (marker.DoSetPosition(sampleDataRepetition, m_viewXY, seriesXY, oAxisX, dValueMin, dValueMax, iMode, optAnimationStep, iGraphHeight, fGraphLeft, fGraphBottom, segmentTop, segmentHeight, dGapXEndScreenPos, dPreviousSampleXAxisScreenPos, dPreviousSampleXAxisValue, bNoRepetition, ref bWarnInvalidDataCountForEventMarkers, ref bWarnNotTrackable, out isPointsTracked, out fx, out fy, out fy2))
                        {
                            #endregion

                            #region Register into UI rendered...

                            // Markers not clipped to the graph draw their symbol with clipping
                            // disabled, and their labels join the list drawn without clipping.
                            if (!marker.m_bClipInsideGraph) // Don't clip inside graph area
                            {
                                m_rd.SetClipRect(RectangleRD.Empty);// Clip outside complete graph
                                RegOneChartEventMarker(fx, fy, marker, iMode, ref listRotatedTexts, marker.m_bClipInsideGraph, false);

                                // true params is for case when we need to show additional marker when a) the line has been tracked and the point is at the graph edge. The additional marker in this case is shown exactly at the edge of the second y axis
                                if (isPointsTracked)
                                    RegOneChartEventMarker(fx, fy2, marker, iMode, ref listRotatedTexts, marker.m_bClipInsideGraph, false);
                            }
                            else
                            {
                                // Graph-clipped markers draw under the clip that was in force on
                                // entry, and their labels join the list drawn under that clip.
                                m_rd.SetClipRect(RectClipAreaLast);// Clip inside graph
                                RegOneChartEventMarker(fx, fy, marker, iMode, ref listRotatedTextsAfterSeries, marker.m_bClipInsideGraph, false);

                                if (isPointsTracked)
                                    RegOneChartEventMarker(fx, fy2, marker, iMode, ref listRotatedTextsAfterSeries, marker.m_bClipInsideGraph, false);

                            }

                            #endregion

                            #region Memorize measured posiitons for later hittesting...

                            // The measured bounds are copied to integer fields for hit testing. As
                            // for chart markers, iMode 0 reads the plain bounds and other modes
                            // read the transformed bounds.
                            if (iMode == 0)
                            {
                                marker.m_iMeasuredObjectBoundsLeft = (int)marker.m_measuredObjectBounds.X;
                                marker.m_iMeasuredObjectBoundsTop = (int)marker.m_measuredObjectBounds.Y;
                            }
                            else
                            {
                                marker.m_iMeasuredObjectBoundsLeft = (int)marker.m_measuredObjectBoundsTransformed.X;
                                marker.m_iMeasuredObjectBoundsTop = (int)marker.m_measuredObjectBoundsTransformed.Y;
                            }

                            #endregion
                        }
                    }
                }

	            #region Render all rotated texts for pass 1 with clipping switched off...

                if (0 < listRotatedTexts.Count)
                {
                    m_rd.SetClipRect(RectangleRD.Empty);
                    m_rd.DrawRotatedStringBatch(listRotatedTexts, false);

                    // Text items are disposed once their batch is drawn, because the lists are
                    // local to this call.
                    foreach (BatchTextDrawItem item in listRotatedTexts) item.Dispose();
                }

                #endregion

                #region Render all rotated texts pass 2 with clipping inside graph area...

                if (0 < listRotatedTextsAfterSeries.Count)
                {
                    m_rd.SetClipRect(RectClipAreaLast);//Clip inside graph only.
                    m_rd.DrawRotatedStringBatch(listRotatedTextsAfterSeries, false);

                    foreach (BatchTextDrawItem item in listRotatedTextsAfterSeries) item.Dispose();
                }

                #endregion

                // The entry clip is restored before any warnings are posted, so drawing that
                // follows is not left with clipping disabled.
                m_rd.SetClipRect(RectClipAreaLast);//Clip inside graph only.

                // The message text includes LCJ.JJJDA as it stands, and is posted as Information
                // rather than thrown, so rendering continues.
                if (bWarnInvalidDataCountForEventMarkers == true)
                {
                    this.PostMessage(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, "Series event markers don't support XY series with " + LCJ.JJJDA + ",000,000 or more data points and tracking mode set.", "", false, null);
                }

                if (bWarnNotTrackable == true)
                {
                    this.PostMessage(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, "One or more of the series are not trackable. Event markers will not show.", "", false, null);
                }
            }
        }

        // Registers one UI or Pie ChartEventMarker instance to managed rendering with given parameters.
        private void RegOneChartEventMarker(float fx, float fy, EventMarkerCommonBase marker, int iMode, ref List<BatchTextDrawItem> listRotatedTexts, bool bChartPointsClipping, bool bChartPointsClippingX, AnimationMovementProperty optAnimMovements = null)
        {
            // A NaN or otherwise invalid coordinate returns before anything is drawn. The marker's
            // measured bounds and label bounds then keep their previous values.
            if (ChartTools.IsInvalid(fx) || ChartTools.IsInvalid(fy)) return;

            // All visual parameters come from the marker's cached settings. The highlight branch
            // below changes their colors while drawing and then sets them back.
            MemberChartEventMarker settings = marker.cachedSettings;

            float fHeightHalf = settings.m_iHeightHalf;
            m_rd.EnableAntiAlias(settings.m_bAntialias);
            // When bChartPointsClipping is true, the symbol is drawn only if its box overlaps the
            // range m_iMarginLeft to wtefr - m_iMarginRight. For example, with box width 20 and
            // left margin 50, fx = 45 is drawn (45 + 10 >= 50) but fx = 35 is not. Bounds and
            // labels below are handled either way.
            Shape shape = settings.m_shape;

            //Center marker position to y-axis coordinate
            #region Symbol rendering...
            if ((!bChartPointsClipping) || (fx + settings.m_iBoxWidth / 2.0 >= m_viewXY.m_iMarginLeft && fx - settings.m_iBoxWidth / 2.0 <= wtefr - m_viewXY.m_iMarginRight))
            {
                if (shape == Shape.Bitmap)
                {
                    // The bitmap texture is created on demand: when no texture id exists
                    // (negative) or the renderer has disposed it, and an image is set.
                    if (marker.texture < 0 || m_rd.IsTextureDisposed(marker.texture))
                    {
                        if (settings.m_image != null)
                        {
                            marker.texture = m_rd.CreateTexture(settings.m_image, settings.m_eventMarkerImageType);
                        }
                    }
                }

                int fMarkerXCoord = MathRoutines.RoundToInt(fx);
                int fMarkerYCoord = MathRoutines.RoundToInt(fy);

                // For a highlighted marker, the five colors are blended 50% toward the highlight
                // color and the symbol is drawn with them. The original colors are then restored
                // and the draw data is rebuilt with them, so the cached drawData holds normal
                // colors for the next call.
                if (marker.IsHighlighted())
                {
                    ColorRD temp1 = settings.color1, temp2 = settings.color2, temp3 = settings.color3, temp4 = settings.colorBorder,temp5=settings.colorBitmapTint;
                    ColorRD color = DefaultColors.HighlightColor.ToColorRD();

                    if (marker.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        wtefo++;// Abusing this variable. Just need something to trigger redraw in animations.

                        color = wteew;
                    }

                    settings.color1 = settings.color1.CalculateGradient(color, 50);// 50% saturation
                    settings.color2 = settings.color2.CalculateGradient(color, 50);// 50% saturation
                    settings.color3 = settings.color3.CalculateGradient(color, 50);// 50% saturation
                    settings.colorBorder = settings.colorBorder.CalculateGradient(color, 50);// 50% saturation
                    settings.colorBitmapTint = settings.colorBitmapTint.CalculateGradient(color, 50);// 50% saturation

                    // In the highlight path the draw data is rebuilt on every call, without the
                    // position and dirty checks used in the normal path.
                    PointShapeData pointShapeData = settings.MakePointShapeDrawData(shape, marker.texture);

                    m_rd.UpdatePointShapeDrawData(ref marker.drawData, fMarkerXCoord, fMarkerYCoord, pointShapeData);

                    marker.m_cachedLastPosX = fMarkerXCoord;
                    marker.m_cachedLastPosY = fMarkerYCoord;

                    if (marker is SeriesEventMarker)
                    {
                        RegSeriesEventMarkerLine(marker as SeriesEventMarker, settings, marker.AxisYRef, fMarkerXCoord);
                    }

                    if (marker.drawData != null)
                    {
                        if (shape == Shape.Bitmap)
                        {
                            // Make possible to remove white borders from the sprite
                            m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
                        }

                        m_rd.DrawWithDrawData(marker.drawData);

                        if (shape == Shape.Bitmap)
                        {
                            m_rd.SetTexture(0, -1);
                        }
                    }

                    // The saved colors are put back both in settings and in pointShapeData, so the
                    // rebuild that follows stores unhighlighted draw data.
                    settings.color1 = temp1;
                    settings.color2 = temp2;
                    settings.color3 = temp3;
                    settings.colorBorder = temp4;
                    settings.colorBitmapTint = temp5;

                    pointShapeData.color1 = temp1.ToArgb();
                    pointShapeData.color2 = temp2.ToArgb();
                    pointShapeData.color3 = temp3.ToArgb();
                    pointShapeData.colorBorder = temp4.ToArgb();
                    pointShapeData.colorBitmapTint = temp5.ToArgb();

                    m_rd.UpdatePointShapeDrawData(ref marker.drawData, fMarkerXCoord, fMarkerYCoord, pointShapeData);
                }
                else
                {
                    // In the normal path, the draw data is rebuilt only when none exists, its
                    // vertices are marked dirty, or the rounded screen position differs from the
                    // last one drawn. Otherwise the cached drawData is drawn as is.
                    if (marker.drawData == null || marker.drawData.VertexDataDirty || marker.m_cachedLastPosX != fMarkerXCoord || marker.m_cachedLastPosY != fMarkerYCoord)
                    {
                        PointShapeData pointShapeData = settings.MakePointShapeDrawData(shape, marker.texture);

                        // Check if we can re-use the texture of the point as before, so that we don't lose it
                        if (pointShapeData.Equals(marker.pointShapeData) && marker.drawData != null)
                        {
                            // If the shape data matches what was cached last time, only the
                            // position changed. The data is flagged that way and carries the
                            // previous position, while the new position is passed to
                            // UpdatePointShapeDrawData as separate arguments.
                            pointShapeData.OnlyPositionChanged = true;
                            pointShapeData.position2D.X = marker.m_cachedLastPosX;
                            pointShapeData.position2D.Y = marker.m_cachedLastPosY;
                        }
                        else
                        {
                            pointShapeData.position2D.X = fMarkerXCoord;
                            pointShapeData.position2D.Y = fMarkerYCoord;
                        }

                        m_rd.UpdatePointShapeDrawData(ref marker.drawData, fMarkerXCoord, fMarkerYCoord, pointShapeData);

                        // The cached position and shape data are set to the new position. The next
                        // call compares against these to decide whether a rebuild is needed.
                        marker.m_cachedLastPosX = fMarkerXCoord;
                        marker.m_cachedLastPosY = fMarkerYCoord;
                        marker.pointShapeData = pointShapeData;
                        marker.pointShapeData.position2D.X = fMarkerXCoord;
                        marker.pointShapeData.position2D.Y = fMarkerYCoord;

                    }

                    // The series marker's vertical line is registered before the symbol is drawn,
                    // so the symbol is drawn over the line.
                    if (marker is SeriesEventMarker)
                    {
                        RegSeriesEventMarkerLine(marker as SeriesEventMarker, settings, marker.AxisYRef, fMarkerXCoord);
                    }

                    if (marker.drawData != null)
                    {
                        if (shape == Shape.Bitmap)
                        {
                            // Make possible to remove white borders from the sprite
                            m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
                        }
                        m_rd.DrawWithDrawData(marker.drawData);

                        if (shape == Shape.Bitmap)
                        {
                            // Texture stage 0 is set to -1 after the bitmap draw. This is the same
                            // value the texture check above treats as no texture.
                            m_rd.SetTexture(0, -1);
                        }
                    }
                }
            }
            #endregion
            //Calculate marker mouse over start y coordinate
            int iButtonY = -(int)(settings.m_iBoxHeight / 2.0);

            //Calculate marker mouse over start x coordinate
            int iButtonX = (int)(settings.m_iBoxWidth / 2.0 + fHeightHalf / 2.0);

            float fBoundsExtend = settings.m_iBoundsExtend;

            RectangleRD buttonRect;
            #region Set button area
            // Flag shapes offset the hit box right and up from the anchor point. With a 30×20 box,
            // m_iHeightHalf 10 and no extend, iButtonX = 20 and iButtonY = -10. The box then
            // starts at (fx + 5, fy - 20). Other shapes centre the box on (fx, fy), and
            // m_iBoundsExtend grows it on every side.
            if (shape == Shape.Flag || shape == Shape.FlagLightning)
            {
                buttonRect = new RectangleRD((float)(fx + iButtonX - settings.m_iBoxWidth / 2.0 - fBoundsExtend),
                              (float)(fy + iButtonY - settings.m_iBoxHeight / 2.0 - fBoundsExtend),
                              (float)(settings.m_iBoxWidth + 2.0 * fBoundsExtend), (float)(settings.m_iBoxHeight + 2.0 * fBoundsExtend));
            }
            else
            {
                buttonRect = new RectangleRD((float)(fx - settings.m_iBoxWidth / 2.0 - fBoundsExtend),
                             (float)(fy - settings.m_iBoxHeight / 2.0 - fBoundsExtend),
                             (float)(settings.m_iBoxWidth + 2.0 * fBoundsExtend), (float)(settings.m_iBoxHeight + 2.0 * fBoundsExtend));
            }


            // Mode 1 stores the transformed bounds. In other modes with animation movement data,
            // the bounds are updated only if the box intersects the movement rect. Otherwise they
            // are always updated. The callers copy the integer left and top from these fields.
            if (iMode == 1)
            {
                marker.m_measuredObjectBoundsTransformed = buttonRect;
            }
            else if (optAnimMovements != null)
            {
                if (buttonRect.IntersectsWith(optAnimMovements.rect))
                {
                    marker.m_measuredObjectBounds = buttonRect;
                }
            }
            else
            {
                marker.m_measuredObjectBounds = buttonRect;
            }

            #endregion

            #region Measure label to resolve clickable area
            if (marker.m_label != null && marker.m_label.m_bVisible)
            {
                #region Position...
                // The label starts at the marker point with centre vertical and near horizontal
                // alignment. Each alignment option can move it past the symbol box by m_iDistance.
                Alignment textAlignmentVertical = Alignment.Center;
                Alignment textAlignmentHorizontal = Alignment.Near;

                float dLabelX = fx;
                float dLabelY = fy;

                float distance = marker.m_label.m_iDistance;

                if (marker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    textAlignmentVertical = Alignment.Far;
                    // A bottom label sits below the box, truncated to an integer. For example, fy
                    // = 100, box height 20 and distance 5 give 115.
                    dLabelY = (int)(fy + (settings.m_iBoxHeight / 2.0) + +distance);

                }
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    textAlignmentVertical = Alignment.Center;
                }
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    textAlignmentVertical = Alignment.Near;
                    dLabelY = (int)(fy - (settings.m_iBoxHeight / 2.0) - distance);
                }

                if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    textAlignmentHorizontal = Alignment.Near;
                    // A left label ends at the box's left edge minus the distance. A right label,
                    // below, starts at the right edge plus the distance.
                    dLabelX = (int)(fx - (settings.m_iBoxWidth / 2.0) - distance);
                }
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    textAlignmentHorizontal = Alignment.Center;
                }
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    textAlignmentHorizontal = Alignment.Far;
                    dLabelX = (int)(fx + (settings.m_iBoxWidth / 2.0) + distance);
                }

                // For flag shapes, the label moves by the same (iButtonX, iButtonY) offset as the
                // hit box, so it follows the flag rather than the anchor point.
                if (shape == Shape.Flag || shape == Shape.FlagLightning)
                {
                    iButtonY = -(int)(settings.m_iBoxHeight / 2.0);
                    iButtonX = (int)(settings.m_iBoxWidth / 2.0 + fHeightHalf / 2.0);
                    dLabelY = dLabelY + iButtonY;
                    dLabelX = dLabelX + iButtonX;
                }
                #endregion

                // The text item takes the label's m_rectMeasuredText by reference. The item itself
                // is only queued here and is drawn later by the caller in a batch under that
                // list's clip.
                BatchTextDrawItem batchTextDrawOld = new BatchTextDrawItem(marker, null, marker.m_label.m_strTitleText,
                                                        new PointFloat(dLabelX, dLabelY),
                                                        marker.m_label.cachedFont,
                                                        marker.m_label.m_textStyle,
                                                        textAlignmentHorizontal,
                                                        textAlignmentVertical,
                                                        marker.m_label.m_dAngle,
                                                        ref marker.m_label.m_rectMeasuredText
                                                        );

                // Apply EventMarker shadows.
                if (marker.m_label.m_shadow != null)
                {
                    // Shadow items are added before the main text item, so the batch draws them
                    // underneath it.
                    listRotatedTexts.AddRange(marker.m_label.m_shadow.GetBatchTextDrawItems(batchTextDrawOld));
                }

                listRotatedTexts.Add(batchTextDrawOld);

                #region Update previously measured text size cached on the marker.

                // The text size is measured with wtejf only while no cached size exists. The
                // cached rectangle is then reused on later calls.
                if (marker.m_label.m_rectMeasuredText == RectangleRD.Empty)
                {
                    marker.m_label.m_rectMeasuredText = wtejf(marker.m_label.m_strTitleText, marker.m_label.cachedFont);
                }

                batchTextDrawOld.m_rectFTextMeasured = marker.m_label.m_rectMeasuredText;

                #endregion

                // The render position is computed without drawing, and a rect of the measured size
                // is centred on it. That rect is registered as the label's box with its fill and
                // border, and stored as the label's clickable bounds.
                PointFloat rectPosTransformed = GetTextRenderPosition(batchTextDrawOld, wtejf);//Get text render position without rendering, to update marker clickable area.
                RectangleRD rect = new RectangleRD(rectPosTransformed.X - marker.m_label.m_rectMeasuredText.Width / 2.0f, rectPosTransformed.Y - marker.m_label.m_rectMeasuredText.Height / 2.0f, marker.m_label.m_rectMeasuredText.Width, marker.m_label.m_rectMeasuredText.Height);
                RegTextBoxHelper(rect, new PointFloat(0.5f, 0.5f), marker.m_label.m_fill, false, RectangleRD.Empty, marker.m_label.m_dAngle, marker.m_label.m_border.m_style, (float)marker.m_label.m_border.m_dWidth, marker.m_label.m_border.m_strokeColor, marker.m_label.m_border.m_fillColor, bChartPointsClippingX);

                marker.m_label.m_measuredLabelBounds.X = (int)rect.X;
                marker.m_label.m_measuredLabelBounds.Y = (int)rect.Y;
                marker.m_label.m_measuredLabelBounds.Width = (int)rect.Width;
                marker.m_label.m_measuredLabelBounds.Height = (int)rect.Height;
            }
            #endregion
        }

        // Registers the vertical line of a series event marker for managed rendering.
        private void RegSeriesEventMarkerLine(SeriesEventMarker marker, //Event marker.
            MemberChartEventMarker settings,//EventMarker visual style desc
            AxisY axisY,
            int iPointXScreenCoord)
        {
            // xPreviousLine is reset to -1000 on every call. It keeps that value when no line is
            // drawn, and otherwise takes the line's X.
            marker.xPreviousLine = -1000;
            if (axisY != null && marker.IsVerticalLineVisible())
            {
                marker.xPreviousLine = iPointXScreenCoord;

                #region Position...

                float fTop, fHeight;
                int[] breakXs;
                // GetAxisYLinePosition returns the line's points, the vertical span used for
                // clipping, and break positions that choose the line-data overload below.
                Arction.RenderingDefinitions.PointFloat[] arrPoss = GetAxisYLinePosition(settings, axisY, iPointXScreenCoord, out fTop, out fHeight, out breakXs);

                #endregion

                #region Draw...

                // Exactly one break uses the overload that takes a single break value. Any other
                // case, including null, passes the whole breakXs array.
                if (breakXs != null && breakXs.Length == 1)
                {
                    m_rd.MakeLineDrawData(ref marker.drawDataLine, arrPoss, true, 1.0f, LinePattern.Solid, 1, LineAntialias.None, breakXs[0], LineJointMitering.Radial, false, false);
                }
                else
                {
                    m_rd.MakeLineDrawData(arrPoss, true, 1.0f, LinePattern.Solid, 1, LineAntialias.None, 0, LineJointMitering.Radial, false, false, breakXs, ref marker.drawDataLine);
                }

                RectangleRD originalClipRect = m_rd.GetClipRect();

                // The default clip is inset by one pixel on each side of the horizontal range from
                // wtemx to wtefr - wtemz. The marker's X axis viewport, when present, replaces the
                // horizontal part.
                RectangleRD newClipRect = new RectangleRD(wtemx + 1, fTop, wtefr - wtemx - wtemz - 2, fHeight);

                if (marker.AxisXRef != null && marker.AxisXRef.m_viewportArea != null)
                {
                    newClipRect.X = marker.AxisXRef.m_viewportArea.rect.Left;
                    newClipRect.Width = marker.AxisXRef.m_viewportArea.rect.Width;
                }

                // The line is drawn under its own clip, and the previous clip is restored so the
                // symbol drawn next is unaffected.
                m_rd.SetClipRect(newClipRect);
                m_rd.DrawWithDrawData(marker.drawDataLine);
                m_rd.SetClipRect(originalClipRect);

                #endregion
            }
        }

        // Registers visible legend boxes of the XY view to rendered data.
        internal void RegLegendBoxes()
        {
            // Arrangement and drawing happen only when at least one legend box is visible. With an
            // empty list or all boxes hidden, nothing is done.
            if (m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1) return;

            bool bAnyVisible = false;
            RectangleRD rectMainViewAreaBefore;

            foreach (LegendBoxXY legendBox in m_viewXY.m_listLegendBoxes)
            {
                if (legendBox.m_bVisible)
                {
                    bAnyVisible = true;
                    break;
                }
            }

            if (!bAnyVisible) return;

            // ArrangeLegendBoxes can change m_rectMainViewArea. It is saved first so it can be
            // restored after the boxes are drawn.
            rectMainViewAreaBefore = m_viewXY.m_rectMainViewArea;
            m_rd.EnableAntiAlias(false);
            ArrangeLegendBoxes();

            // RegLegendBox is called for every index, including hidden boxes. Any visibility
            // filtering is left to that method.
            for (int iLegendBox = 0; iLegendBox < m_viewXY.m_listLegendBoxes.Count; iLegendBox++)
            {
                RegLegendBox(iLegendBox);
            }

            // If arranging changed the main view area, the saved area is put back and its
            // rectangle is rebuilt into wtemm.
            if (rectMainViewAreaBefore != m_viewXY.m_rectMainViewArea)
            {
                m_viewXY.m_rectMainViewArea = rectMainViewAreaBefore;
                m_rd.MakeRectangle(m_viewXY.m_rectMainViewArea, 0, ColorRD.White, ColorRD.White, ref wtemm);
            }

            // Clipping is disabled on exit, so following drawing starts unclipped.
            m_rd.SetClipRect(RectangleRD.Empty);
        }
    }
}
