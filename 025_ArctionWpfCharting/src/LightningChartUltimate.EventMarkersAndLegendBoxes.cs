/*
 * Draws the event markers and legend boxes of the XY view through the renderer m_rd. Chart markers
 * are placed by DrawEventMarkersX from an X-axis value and a vertical position mode. Series
 * markers are placed by DrawEventMarkersY through each marker's ProcessEventMarker. Both paths
 * hand every marker to DrawSymbol, which draws the shape, stores a hit-test rectangle for the
 * current page and adds the label text to a batch list chosen by the caller. The callers then draw
 * those lists after their loops, each under the clip rectangle that matches how its markers were
 * clipped, and put the caller's clip rectangle back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    /// <summary>LightningChartUltimate</summary>
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Draws the visible chart event markers that are bound to axis AX, plus those bound to no
        /// X axis. dLeftEnd and dRightEnd go to GetPixelsFromValue to map marker values to pixels.
        /// When view is given, it only limits when the page-0 hit rectangle is updated.
        /// </summary>
        private void DrawEventMarkersX(Arction.Wpf.Charting.Axes.AxisX AX, double dLeftEnd, double dRightEnd, int iPage, Views.ViewBase view = null)
        {
            // Returns before the clip rectangle is read, so a null or empty marker list leaves
            // renderer state untouched.
            if (m_viewXY.m_listChartEventMarkers == null ||
               m_viewXY.m_listChartEventMarkers.Count < 1)
                return;

            float fX;
            float fY;

            // Label text is not drawn inside the loop. Each marker's label goes into one of three
            // lists chosen by its clip flags, and each list is drawn after the loop under the same
            // clip rectangle its symbols used.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listRotatedStringDataWithClipping = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listRotatedStringDataWithoutClipping = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTextShadow = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);

            // Saved so every branch below can put back the caller's clip rectangle after changing
            // it.
            System.Drawing.RectangleF oldClippingRectangle = m_rd.GetClipRect();

            // Clip area for markers clipped to the graph: the overlap of the XY bounds and the
            // current clip. RectangleF.Intersect yields an empty rectangle when the two do not
            // overlap.
            System.Drawing.RectangleF m_dummyR = System.Drawing.RectangleF.Intersect(m_viewXY.m_rectBoundsForXY, oldClippingRectangle);

            foreach (Arction.Wpf.Charting.EventMarkers.ChartEventMarker m in m_viewXY.m_listChartEventMarkers)
            {
                // A marker bound to the X axis but holding no axis reference resolves it against
                // the view before its axis is compared with AX.
                if (m.m_axisx == null && m.m_bBindToXAxis)
                    m.SetReferences(m_viewXY);

                if (m.m_bVisible == false)
                    continue;

                if (m.m_bBindToXAxis)
                {
                    // Markers of another X axis, and markers whose value fails the interval check,
                    // are skipped. The check takes m_bClipInsideXRange into account.
                    if (m.m_axisx != AX ||
                        Arction.Wpf.Charting.Axes.AxisX.IsValueWithinInterrval(AX, 0, m.m_dXValue, m.m_bClipInsideXRange) == false)
                        continue;

                    fX = AX.GetPixelsFromValue(m.m_dXValue, dLeftEnd, dRightEnd);
                }
                else
                    fX = 0;
     
                // Vertical anchor in pixels. GraphCenter, and any unlisted value, is the midpoint
                // between the top margin and JS minus the bottom margin. With top 20, bottom 30
                // and JS 400 that is (400 - 30 + 20) / 2 = 195, the midpoint of 20 and 370.
                switch (m.m_enumVertPosition)
                {
                    case ChartEventMarkerVerticalPosition.Top: fY = 0; break;
                    case ChartEventMarkerVerticalPosition.GraphTop: fY = m_viewXY.m_iMarginTop; break;
                    case ChartEventMarkerVerticalPosition.GraphCenter: fY = ((JS) - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f; break;
                    case ChartEventMarkerVerticalPosition.GraphBottom: fY = ((JS) - m_viewXY.m_iMarginBottom); break;
                    case ChartEventMarkerVerticalPosition.Bottom: fY = (JS); break;

                    default: fY = ((JS) - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f; break;
                }

                // The position is rebuilt from the stored clip origin instead of the axis value
                // and anchor. The offset is subtracted here because it is added back below, so the
                // net X is the pixel of the stored origin.
                if (m.m_bSimulateClipping)
			    {
                        if (m.m_bBindToXAxis)
                            fX = AX.GetPixelsFromValue(m.m_pntdblClipOriginInAxisValues.X, false) - m.m_offset.m_iX;
                        else
                            fX = m.m_iStaticOriginX + m.m_iWidth - m.m_offset.m_iX + m.m_iMutableOriginOffsetX;
                        fY = m.m_iStaticOriginY + m.m_iHeight - m.m_offset.m_iY + m.m_iMutableOriginOffsetY;
			    }
                else
                {
                    // Otherwise the current pixel position is converted back into axis values and
                    // stored, so a later pass with simulated clipping can rebuild the same spot. A
                    // missing X axis or marker Y axis falls back to the first axis of the view's
                    // list.
                    Arction.Wpf.Charting.Axes.AxisX dummy_axisx = AX;
                    Arction.Wpf.Charting.Axes.AxisY dummy_axisy = m.m_axisY;

                    if (dummy_axisx == null)
                        dummy_axisx = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes[0] : null;

                    if (dummy_axisy == null)
                        dummy_axisy = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes[0] : null;

                    double dX, dY;
                    // The mutable X origin offset is included in the stored origin. The Y value is
                    // converted from fY as it stands.
                    dummy_axisx.GetValueAtPoint((int)fX + m.m_iMutableOriginOffsetX, out dX, m.m_bClipInsideGraph);
                    dummy_axisy.GetValueAtPoint(fY, out dY);
                    m.m_pntdblClipOriginInAxisValues = new PointDouble2D(dX, dY);
                }

                // The marker offset is applied only after the origin was stored, so the stored
                // origin never contains it.
                fX += m.m_offset.m_iX;
                fY += m.m_offset.m_iY;

                // Three clip modes. Markers clipped to the graph use m_dummyR and the first text
                // list. Markers not clipped to the X range use an empty clip rectangle and the
                // second list. The rest keep the caller's clip and the third list. DrawSymbol's
                // clipping test runs in the first and third modes.
                if (m.m_bClipInsideGraph)
			    {
				    m_rd.SetClipRect(m_dummyR);
                        DrawSymbol(fX, fY, m, iPage, ref listRotatedStringDataWithClipping, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, view);
				    m_rd.SetClipRect(oldClippingRectangle);
			    }

                else if (m.m_bClipInsideXRange == false)
                {
                    m_rd.SetClipRect(new System.Drawing.Rectangle());
                    DrawSymbol(fX, fY, m, iPage, ref listRotatedStringDataWithoutClipping, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, view);
                    m_rd.SetClipRect(oldClippingRectangle);
                }
                else
                {
                    m_rd.SetClipRect(oldClippingRectangle);
                    DrawSymbol(fX, fY, m, iPage, ref batchTextShadow, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, view);
                }
            
                // The draw start is taken from the hit-test rectangle DrawSymbol just stored for
                // this page. If DrawSymbol kept an older page-0 rectangle, that older value is
                // used.
                if (iPage == 0)
			    {
                    m.m_iDrawStartX = (int)m.m_rectSymbolPage0.X;
                    m.m_iDrawStartY = (int)m.m_rectSymbolPage0.Y;
			    }
			    else
			    {
                    m.m_iDrawStartX = (int)m.m_rectSymbolPage1.X;
                    m.m_iDrawStartY = (int)m.m_rectSymbolPage1.Y;
			    }
			
		    }

            // Text batches are drawn after all symbols, so labels lie on top. The order is:
            // unclipped text, text under the caller's clip, then graph-clipped text. Each batch is
            // drawn under the clip rectangle its markers used.
            if (listRotatedStringDataWithoutClipping.Count > 0)
            {
			    m_rd.SetClipRect(new System.Drawing.Rectangle());
                m_rd.DrawRotatedStringBatch(listRotatedStringDataWithoutClipping, false);
			    m_rd.SetClipRect(oldClippingRectangle);
            }

            if (batchTextShadow.Count > 0)
            {
                m_rd.SetClipRect(oldClippingRectangle);
                m_rd.DrawRotatedStringBatch(batchTextShadow, false);
            }
            
            if (listRotatedStringDataWithClipping.Count > 0)
            {
			    m_rd.SetClipRect(m_dummyR);
                m_rd.DrawRotatedStringBatch(listRotatedStringDataWithClipping, false);
			    m_rd.SetClipRect(oldClippingRectangle);
            }
        }

        /// <summary>
        /// Draws the event markers of one series. References are filled in if missing. A
        /// ChartException is thrown when the series' X or Y axis is not assigned to the view. The
        /// method returns quietly when either axis is still null.
        /// </summary>
        private void DrawEventMarkersY(double dBottomEnd, double dTopEnd, Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, int iPage, int iOrdinal)
        {
		    if (series.IsPopulated(m_viewXY) == false)
			    series.SetReferences(m_viewXY);
            if (!m_viewXY.IsSeriesXAxisAssignedToView(series))
                throw new ChartException( this, MessageType.InvalidAxisIndexForSeries, Properties.Resources.STR_ExceptionMessage_AxisInvalidIndex , false);
            if (!m_viewXY.IsSeriesYAxisAssignedToView(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Properties.Resources.STR_ExceptionMessage_AxisInvalidIndex, false);
		    if (series.m_axisy == null || series.m_axisx == null)
			    return;

            float fSegmentTop, fSegmentHeight;
			// The segment top and height of the series' Y axis are passed to every marker's
			// ProcessEventMarker.
			series.m_axisy.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
            // These flags are collected over all markers and reported once, as chart messages,
            // after the loop.
            bool bLabelInvalid = false;
            bool bSeriesMarkersNotSupported = false;

		    List<Arction.RenderingDefinitions.BatchTextDrawItem> listRotatedStringDataWithoutClipping = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
		    List<Arction.RenderingDefinitions.BatchTextDrawItem> listRotatedStringDataWithClipping = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // Starts as an empty list, so series that are neither point-line nor stock series draw
            // no markers.
            IList<Arction.Wpf.Charting.EventMarkers.SeriesEventMarker> dummmyListSeriesEventMarkers = new List<Arction.Wpf.Charting.EventMarkers.SeriesEventMarker>();

            ObjectTracker dummyTracker = null;
            bool dummyOnlyShowWhenNotFull = false;

            // Point-line series supply their markers, a tracker built from the series tracker and
            // the only-show-when-not-full flag. Stock series supply markers and tracker, and the
            // flag stays false. Other series pass a null tracker.
            if (series is PointLineSeriesBase)
            {
                PointLineSeriesBase pointSeries = series as PointLineSeriesBase;
                dummmyListSeriesEventMarkers = pointSeries.m_listSeriesEventMarkers;

                dummyTracker = new ObjectTracker(pointSeries.m_objectTracker);
                dummyOnlyShowWhenNotFull = pointSeries.m_bOnlyShowMarkersWhenNotFull;

            }
            else if (series is StockSeries)
            {
                StockSeries pointSeries = series as StockSeries;
                dummmyListSeriesEventMarkers = pointSeries.m_listSeriesEventMarkers;

                dummyTracker = new ObjectTracker(pointSeries.m_objectTracker);
            }
			
			if(dummmyListSeriesEventMarkers != null)
			{
				if(dummmyListSeriesEventMarkers.Count > 0)
				{
                    System.Drawing.RectangleF oldClippingRectangle = m_rd.GetClipRect();

                    // Default horizontal span taken from KS, QZ and SZ; the length equals end
                    // minus start. The call below may overwrite all three values.
                    int m_iAxisXLength = KS - QZ - SZ;
                    float m_fAxisXStart = QZ;
                    float m_fAxisXEnd = KS - SZ;

                    Arction.Wpf.Charting.Axes.AxisX axisXDummy = null;
                    double dDummyLeftEnd = 0;
                    double dDummyRightEnd = 0;
                    double dSeriesLength = 0;

                    // axisXDummy starts null and the series X axis was checked non-null above, so
                    // this call runs every time it is reached. It sets the X axis and the end
                    // values that ProcessEventMarker uses.
                    if (!ReferenceEquals(series.m_axisx, axisXDummy))
                    {
                        CalculateReferencesForStockSeriesEventMarkers(series,
                                    dBottomEnd,
                                    dTopEnd,
                                    iPage,
                                    ref m_iAxisXLength,
                                    ref m_fAxisXStart,
                                    ref m_fAxisXEnd,
                                    out axisXDummy,
                                    ref dDummyLeftEnd,
                                    ref dDummyRightEnd,
                                    out dSeriesLength);
                    }
                    
                    float fX;
                    float fY;
                    float fY2;

					// ProcessEventMarker decides whether a marker is drawn and returns its pixel
					// position. When bWithY2 is set, it also returns a second Y for a second
					// symbol at the same X.
					foreach (Arction.Wpf.Charting.EventMarkers.SeriesEventMarker m in dummmyListSeriesEventMarkers)
					{
                        bool bWithY2 = false;

                        if (m.m_owner == null || m.m_ownerSeries == null)
                            m.SetReferences(series);

                        if (m.ProcessEventMarker(dummyTracker, m_viewXY, series, axisXDummy, dBottomEnd, dTopEnd, iPage,
                            iOrdinal, m_iAxisXLength, m_fAxisXStart, m_fAxisXEnd, fSegmentTop, fSegmentHeight,
                            dSeriesLength, dDummyLeftEnd, dDummyRightEnd, dummyOnlyShowWhenNotFull,
                            ref bLabelInvalid, ref bSeriesMarkersNotSupported,
                            out bWithY2, out fX, out fY, out fY2))
						{
							// Markers not clipped to the graph draw under an empty clip rectangle,
							// and their text goes to the list that is later drawn under an empty
							// rectangle. Clipped markers draw under the caller's clip. Each list
							// must stay paired with its rectangle.
							if(m.m_bClipInsideGraph == false)
							{
                                m_rd.SetClipRect(new System.Drawing.Rectangle());
								DrawSymbol(fX, fY, m, iPage, ref listRotatedStringDataWithClipping, m.m_bClipInsideGraph, false);
                                
								if(bWithY2 == true)
								    DrawSymbol(fX, fY2, m, iPage, ref listRotatedStringDataWithClipping, m.m_bClipInsideGraph, false);
							}
							else
							{
                                m_rd.SetClipRect(oldClippingRectangle);

                                DrawSymbol(fX, fY, m, iPage, ref listRotatedStringDataWithoutClipping, m.m_bClipInsideGraph, false);
								
								if(bWithY2 == true)
								    DrawSymbol(fX, fY2, m, iPage, ref listRotatedStringDataWithoutClipping, m.m_bClipInsideGraph, false);
							}
					
							// Draw start follows the hit-test rectangle DrawSymbol stored for this
							// page, as in DrawEventMarkersX.
							if(iPage == 0)
							{
                                m.m_iDrawStartX = (int)m.m_rectSymbolPage0.X;
                                m.m_iDrawStartY = (int)m.m_rectSymbolPage0.Y;
							}
							else
							{
                                m.m_iDrawStartX = (int)m.m_rectSymbolPage1.X;
                                m.m_iDrawStartY = (int)m.m_rectSymbolPage1.Y;
							}
                        }
					}
					
					// Each batch is drawn under its matching clip rectangle. Its items are
					// disposed right after drawing, so they must not be kept or reused.
					if(listRotatedStringDataWithClipping.Count > 0)
					{
						m_rd.SetClipRect(new System.Drawing.Rectangle());
                        m_rd.DrawRotatedStringBatch(listRotatedStringDataWithClipping, false);
                        foreach (BatchTextDrawItem item in listRotatedStringDataWithClipping)
                            item.Dispose();
					}

                    if (listRotatedStringDataWithoutClipping.Count > 0)
                    {
                        m_rd.SetClipRect(oldClippingRectangle);
                        m_rd.DrawRotatedStringBatch(listRotatedStringDataWithoutClipping, false);
                        foreach (BatchTextDrawItem item in listRotatedStringDataWithoutClipping)
                            item.Dispose();
                    }

                    // Puts back the caller's clip rectangle, since the first batch may have left
                    // an empty one active.
                    m_rd.SetClipRect(oldClippingRectangle);

                    if (bLabelInvalid == true)
                        SafeAddChartMessage(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, Properties.Resources.STR_ExceptionMessage_SeriesIsNotUntrackable, "", false, null);

                    if (bSeriesMarkersNotSupported == true)
                        SafeAddChartMessage(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, Properties.Resources.STR_ExceptionMessage_SeriesIsNotTrackableH, "", false, null);
                }
			}
		}

	    /// <summary>
	    /// Draws one marker symbol at (x, y) and stores its page hit-test rectangle. If the label
	    /// is visible, it adds the label text, and any shadow items, to listBatchTextDrawItems and
	    /// draws the label box at once. A non-finite x or y returns before anything is drawn or
	    /// stored.
	    /// </summary>
	    private void DrawSymbol(float x, float y , Arction.Wpf.Charting.EventMarkers.EventMarkerCommonBase eventMarker, int iPage, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchTextDrawItems, bool bClipInsideGraph, bool bUpdateDataAtPlot, Arction.Wpf.Charting.Views.ViewBase view = null)
	    {
            if (ChartTools.FloatIsInfOrNan(x) || ChartTools.FloatIsInfOrNan(y))
                return;

            global::A.YH symbolData = eventMarker.SymbolData;
            // The outline width is used below to push flag-shaped symbols sideways by half of it.
            float fBorderWidthBruttoHalf = symbolData.m_fOutlineWidth;
		    m_rd.EnableAntiAlias(symbolData.m_bAntiAlias);
           
            Arction.RenderingDefinitions.Shape shape = symbolData.m_shape;

            {
                // With clipping requested, the symbol is drawn only when its horizontal span
                // overlaps the band from the left margin to KS minus the right margin. For width
                // 10 and left margin 50, x = 46 gives 51 ≥ 50 and is drawn, while x = 44 gives 49
                // and is not. The hit rectangle and label are produced either way.
                if (!bClipInsideGraph || (x + symbolData.m_iWidth / 2f >= m_viewXY.m_iMarginLeft && x - symbolData.m_iWidth / 2f <= KS - m_viewXY.m_iMarginRight))
                {
                    if (shape == Shape.Bitmap)
                    {
                        // The bitmap texture is created on demand when the marker has no texture
                        // ID or its texture was disposed. With no bitmap, the ID stays as it was.
                        if (eventMarker.SymbolTextureID < 0 || m_rd.IsTextureDisposed(eventMarker.SymbolTextureID))
                        {
                            if (symbolData.m_bitmap != null)
                            {
                                eventMarker.SymbolTextureID = m_rd.CreateTexture(symbolData.m_bitmap, symbolData.m_TextureFormat, false);
							}
                        }
                    }

                    // Rounded pixel positions are cached in m_iX and m_iY so unchanged markers can
                    // reuse their draw data.
                    int iX = MathRoutines.RoundToInt(x);
                    int iY = MathRoutines.RoundToInt(y);

                    // For a highlighted marker, the colors are blended 50 toward the highlight
                    // color and the draw data is rebuilt and drawn. Then the colors are restored
                    // and the draw data rebuilt with the originals, so the cache check in the
                    // normal branch finds unblended data later.
                    if (eventMarker.IsHighlighted())
                    {
                        System.Drawing.Color dummyC1 = symbolData.m_color1;
                        System.Drawing.Color dummyC2 = symbolData.m_color2;
                        System.Drawing.Color dummyC3 = symbolData.m_color3;
                        System.Drawing.Color dummyBorder = symbolData.m_colorOutline;
                        System.Drawing.Color dummyBitmapTint = symbolData.m_colorBitmapTint;

						System.Drawing.Color colorHighlightMarker = DefaultColors.LightGray;

                        // In Blink mode, IS is incremented and UR becomes the highlight color in
                        // place of light gray.
                        if(eventMarker.m_mouseHighlight == Arction.Wpf.Charting.MouseOverHighlight.Blink)
                        {
                            IS++;
                            colorHighlightMarker = UR;
                        }
        
                        symbolData.m_color1 = ExtensionsClass.CalculateGradient(symbolData.m_color1, colorHighlightMarker, 50);

                        symbolData.m_color2 = ExtensionsClass.CalculateGradient(symbolData.m_color2, colorHighlightMarker, 50);
                        symbolData.m_color3 = ExtensionsClass.CalculateGradient(symbolData.m_color3, colorHighlightMarker, 50);
                        symbolData.m_colorOutline = ExtensionsClass.CalculateGradient(symbolData.m_colorOutline, colorHighlightMarker, 50);
                        symbolData.m_colorBitmapTint = ExtensionsClass.CalculateGradient(symbolData.m_colorBitmapTint, colorHighlightMarker, 50);


                        PointShapeData dd = ExtensionsClass.ConstructPointShapeData(symbolData, shape, eventMarker.SymbolTextureID);
                        m_rd.UpdatePointShapeDrawData(ref eventMarker.m_dd, iX, iY, dd);

                        eventMarker.m_iX = iX;
                        eventMarker.m_iY = iY;

                        // For series markers, the attach line is drawn before the symbol, so the
                        // symbol lies over it.
                        if (eventMarker is Arction.Wpf.Charting.EventMarkers.SeriesEventMarker)
                        {
                            MakeSeriesEventMarkerLineWorker(eventMarker as Arction.Wpf.Charting.EventMarkers.SeriesEventMarker, symbolData, eventMarker.m_axisY, iX);
                        }

                        if (eventMarker.m_dd != null)
                        {
                            // Bitmap symbols use linear min and mag filtering with no mip
                            // filtering. Texture stage 0 is unbound after the draw.
                            if (shape == Shape.Bitmap)
                            {
                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);
                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);

                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MIPFILTER, Arction.RenderingDefinitions.TextureFilter.NONE);
                            }

                            m_rd.DrawWithDrawData(eventMarker.m_dd);

                            if (shape == Shape.Bitmap)
                            {
                                m_rd.SetTexture(0, -1);
                            }
                        }

                        //revert back
                        symbolData.m_color1 = dummyC1;
                        symbolData.m_color2 = dummyC2;
                        symbolData.m_color3 = dummyC3;
                        symbolData.m_colorOutline = dummyBorder;
                        symbolData.m_colorBitmapTint = dummyBitmapTint;

                        // draw-data is different
                        dd.color1 = dummyC1.ToArgb();
                        dd.color2 = dummyC2.ToArgb();
                        dd.color3 = dummyC3.ToArgb();
                        dd.colorBorder = dummyBorder.ToArgb();
                        dd.colorBitmapTint = dummyBitmapTint.ToArgb();

                        m_rd.UpdatePointShapeDrawData(ref eventMarker.m_dd, iX, iY, dd);
                    }
                    else
                    {
                        // Draw data is rebuilt only when missing, marked vertex-dirty, or when the
                        // rounded position moved.
                        if (eventMarker.m_dd == null ||
			                    eventMarker.m_dd.VertexDataDirty ||
			                    eventMarker.m_iX != iX ||
				                eventMarker.m_iY != iY)
                        {
                            PointShapeData dd = ExtensionsClass.ConstructPointShapeData(symbolData, shape, eventMarker.SymbolTextureID);
                            m_rd.UpdatePointShapeDrawData(ref eventMarker.m_dd, iX, iY, dd);
                        
                            eventMarker.m_iX = iX;
                            eventMarker.m_iY = iY;
                        }

                        if (eventMarker is Arction.Wpf.Charting.EventMarkers.SeriesEventMarker)
                        {
                            MakeSeriesEventMarkerLineWorker(eventMarker as Arction.Wpf.Charting.EventMarkers.SeriesEventMarker, symbolData, eventMarker.m_axisY, iX);
                        }
					

                        if (eventMarker.m_dd != null)
                        {
                            if (shape == Shape.Bitmap)
                            {
                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MINFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);
                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MAGFILTER, Arction.RenderingDefinitions.TextureFilter.LINEAR);

                                m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MIPFILTER, Arction.RenderingDefinitions.TextureFilter.NONE);
                            }

                            m_rd.DrawWithDrawData(eventMarker.m_dd);
        
                            if (shape == Shape.Bitmap)
                            {
                                m_rd.SetTexture(0, -1);
                            }
                        }
                        
                    }
                    
                }
            }

            // The flag tip lies half the height up and half the width plus half the outline width
            // to the right. For width 20, height 16 and outline 2, that gives X offset (int)(10 +
            // 1) = 11 and Y offset -8.
            int iFlagTipOffsetY = -(int)(symbolData.m_iHeight / 2f);
            int iFlagTipOffsetX = (int)(symbolData.m_iWidth / 2f + fBorderWidthBruttoHalf / 2f);

		    // The hit rectangle is padded on every side by the outline brush width.
		    float fVSpace = symbolData.m_fOutlineBrushWidth;

            //
            // Following is needed when detecting if mouse is inside certain shapes.
            //
            System.Drawing.RectangleF rect;

            // Rectangle for flags are shifted for hit testing.
            if (shape == Shape.Flag ||
                shape == Shape.FlagLightning)
            {
                // Flag rectangles are centered on the tip. With the numbers above at x 100, y 200
                // and padding 1, this gives X = 100 + 11 - 10 - 1 = 100, Y = 200 - 8 - 8 - 1 =
                // 183, and size 22 by 18.
                rect = new System.Drawing.RectangleF(x + iFlagTipOffsetX - symbolData.m_iWidth / 2f - fVSpace,
                                               y + iFlagTipOffsetY - symbolData.m_iHeight / 2f - fVSpace,
                                               symbolData.m_iWidth + 2 * fVSpace,
                                               symbolData.m_iHeight + 2 * fVSpace);
            }
            else
            {
                rect = new System.Drawing.RectangleF(x - symbolData.m_iWidth / 2f - fVSpace,
                                               y - symbolData.m_iHeight / 2f - fVSpace,
                                               symbolData.m_iWidth + 2 * fVSpace,
                                               symbolData.m_iHeight + 2 * fVSpace);
            }
            // The page-1 rectangle is always replaced. The page-0 rectangle is replaced only when
            // no view is given or the rectangle intersects that view's m_rectBoundsClipMax;
            // otherwise the previous one stays.
            if (iPage == 1)
            {
                eventMarker.m_rectSymbolPage1 = rect;
            }
            else
            {
				{
					if(!ReferenceEquals( view,null))
					{
						if(rect.IntersectsWith(view.m_rectBoundsClipMax))
							eventMarker.m_rectSymbolPage0 = rect;
					}
					else
					{
						eventMarker.m_rectSymbolPage0 = rect;
					}
				}
            }

            // The label anchor starts at the symbol center. Bottom and Top move it by half the
            // symbol height plus m_iDistance, and Left and Right by half the width plus
            // m_iDistance. Center leaves that coordinate alone. Moved coordinates are truncated to
            // whole pixels.
            if (eventMarker.m_label != null &&
                eventMarker.m_label.m_bVisible == true)
            {
                Alignment alignV = Alignment.Center;
                Alignment alignH = Alignment.Near;

                float fXX = x;
                float fYY = y;

                float fDistance = eventMarker.m_label.m_iDistance;
                if (eventMarker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    alignV = Alignment.Far;
                    fYY = (int)(y + symbolData.m_iHeight / 2f + fDistance);
                }
                else if (eventMarker.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    alignV = Alignment.Center;
                }
                else if (eventMarker.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    alignV = Alignment.Near;
                    fYY = (int)(y - symbolData.m_iHeight / 2f - fDistance);
                }

                if (eventMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    alignH = Alignment.Near;
                    fXX = (int)(x - symbolData.m_iWidth / 2f - fDistance);
                }
                else if (eventMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    alignH = Alignment.Center;
                }
                else if (eventMarker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    alignH = Alignment.Far;
                    fXX = (int)(x + symbolData.m_iWidth / 2f + fDistance);
                }

                // For flag shapes, set text offset from the flagpole
                if (shape == Shape.Flag ||
                    shape == Shape.FlagLightning)
                {
                    iFlagTipOffsetY = -(int)(symbolData.m_iHeight / 2f);
			        iFlagTipOffsetX = (int)(symbolData.m_iWidth / 2f + fBorderWidthBruttoHalf / 2f);
                    fYY += iFlagTipOffsetY;
                    fXX += iFlagTipOffsetX;
                }

                // Font data is filled in when missing, before the text item that uses it is built.
                if (eventMarker.m_label.m_font.m_fontWinforms == null)
                    eventMarker.m_label.m_font.FillFormsData();

                // The item receives the cached label rectangle by reference, together with text,
                // anchor, font, color, alignment and angle.
                Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(eventMarker, null, eventMarker.m_label.m_strTitleText,
                   new Arction.RenderingDefinitions.PointFloat(fXX, fYY), eventMarker.m_label.m_font.m_fontWinforms, eventMarker.m_label.m_color, 
                   alignH, alignV, 
                   eventMarker.m_label.m_dAngle, ref eventMarker.m_label.m_xdbDummyLabel);

                // Shadow items are added ahead of the text item in the same list.
                if (eventMarker.m_label.m_shadow != null)
                {
                    listBatchTextDrawItems.AddRange(eventMarker.m_label.m_shadow.GetBatchTextShadow(item));
                }

                listBatchTextDrawItems.Add(item);

                if (eventMarker.m_label.m_font.m_fontWinforms == null)
                    eventMarker.m_label.m_font.FillFormsData();

                // The label size is measured through TV only while the cached rectangle is empty.
                // After that the cached size is reused until it is cleared again.
                if (eventMarker.m_label.m_xdbDummyLabel == System.Drawing.Rectangle.Empty)
                    eventMarker.m_label.m_xdbDummyLabel = (System.Drawing.RectangleF)TV(eventMarker.m_label.m_strTitleText,eventMarker.m_label.m_font.m_fontWinforms);

                // The box is centered on the point GetDoubleMoveSlowly returns for the item, using
                // the cached label size.
                Arction.RenderingDefinitions.PointFloat dblMoveFast = GetDoubleMoveSlowly(item, TV);
                
                System.Drawing.RectangleF rectDum = new System.Drawing.RectangleF(
                                              dblMoveFast.X - eventMarker.m_label.m_xdbDummyLabel.Width / 2,
                                              dblMoveFast.Y - eventMarker.m_label.m_xdbDummyLabel.Height / 2,
                                              eventMarker.m_label.m_xdbDummyLabel.Width,
                                              eventMarker.m_label.m_xdbDummyLabel.Height);

                // Draws the label's fill and border at the label angle, using the box computed
                // above.
                DrawBox(rectDum,
                // Move fill and text symmetrically
                // around label borders.
                    new PointFloat(0.5f, 0.5f),
                    eventMarker.m_label.m_fill,
                    false,
                    System.Drawing.RectangleF.Empty,
                    eventMarker.m_label.m_dAngle,
                    eventMarker.m_label.m_border.m_style,
                    eventMarker.m_label.m_border.m_fWidth,
                    eventMarker.m_label.m_border.m_color1,
                    eventMarker.m_label.m_border.m_color2, bUpdateDataAtPlot);

                // Stores the label box truncated to whole pixels.
                eventMarker.m_label.m_rectDraw.X = (int)rectDum.X;
                eventMarker.m_label.m_rectDraw.Y = (int)rectDum.Y;
                eventMarker.m_label.m_rectDraw.Width = (int)rectDum.Width;
                eventMarker.m_label.m_rectDraw.Height = (int)rectDum.Height;
            }
	    }

        /// <summary>
        /// Draws the attach line of a series marker. m_iTransparentX is reset to -1000 on every
        /// call and set to iX only when the marker has a Y axis and is trackable. In that case the
        /// line points come from GetDataForAttachLine2 and the line is drawn under a temporary clip
        /// rectangle.
        /// </summary>
        private void MakeSeriesEventMarkerLineWorker(Arction.Wpf.Charting.EventMarkers.SeriesEventMarker seriesEventMarker, global::A.YH symbolData, Arction.Wpf.Charting.Axes.AxisY axisY, int iX)
        {
            seriesEventMarker.m_iTransparentX = -1000;
            if (axisY != null &&
                    (seriesEventMarker.IsTrackable()))
            {
                seriesEventMarker.m_iTransparentX = iX;

                float fSegmentTop, fSegmentHeight;
                int[] dummyColors;
                Arction.RenderingDefinitions.PointFloat[] pointfs =
                    GetDataForAttachLine2(symbolData, axisY, iX, out fSegmentTop, out fSegmentHeight, out dummyColors);

                // A single color uses the one-color overload. Otherwise the color array, possibly
                // null, goes to the per-vertex overload.
                if (dummyColors != null && dummyColors.Length == 1)
                {
                    m_rd.MakeLineDrawData(
                    ref seriesEventMarker.m_dd2,
                    pointfs,
                    true,
                    1,
                    (Arction.RenderingDefinitions.LinePattern)(-1),
                    1,
                    0,
                    dummyColors[0],
                    Arction.RenderingDefinitions.LineJointMitering.MITER,
                    false,
                    false);
                }
                else
                {
                    m_rd.MakeLineDrawData(pointfs,
                    true,
                    1,
                    (Arction.RenderingDefinitions.LinePattern)(-1),
                    1,
                    0,
                    0,
                    Arction.RenderingDefinitions.LineJointMitering.MITER,
                        false,
                        false,
                        dummyColors,
                        ref seriesEventMarker.m_dd2);
                }


                System.Drawing.RectangleF oldClippingRectangle = m_rd.GetClipRect();
                // The clip spans from QZ + 1 with width KS - QZ - SZ - 2, over the Y axis segment.
                // When the marker's X axis has an owner view, that view's m_rectBoundsClipMax sets
                // the horizontal extent instead.
                System.Drawing.RectangleF rectDum = new System.Drawing.RectangleF(
                            QZ + 1,
                            fSegmentTop, KS - QZ - SZ - 2,
                            fSegmentHeight);

                if(seriesEventMarker.m_axisx != null && seriesEventMarker.m_axisx.m_ownerView != null)
			    {
					  rectDum.X = seriesEventMarker.m_axisx.m_ownerView.m_rectBoundsClipMax.Left;
					  rectDum.Width = seriesEventMarker.m_axisx.m_ownerView.m_rectBoundsClipMax.Width;
			    }

                m_rd.SetClipRect(rectDum);

                m_rd.DrawWithDrawData(seriesEventMarker.m_dd2);
                m_rd.SetClipRect(oldClippingRectangle);
            }
        }

        /// <summary>
        /// Draws every legend box of the XY view, but returns early when there is no box or none is
        /// visible. Anti-aliasing is turned off and the right margin is made ready for legend boxes
        /// before any box is drawn. The clip rectangle is left empty at the end.
        /// </summary>
        internal void DrawLegendBox()
        {
            
            if (m_viewXY.m_listLegendBoxes == null ||
               m_viewXY.m_listLegendBoxes.Count < 1 || !m_viewXY.m_listLegendBoxes.Any(box => box.m_bVisible))
                return;

            {
                // The XY bounds are saved because drawing the boxes may change them.
                System.Drawing.Rectangle oldCC = m_viewXY.m_rectBoundsForXY;

                m_rd.EnableAntiAlias(false);

                RealizeAxisXMarginRightForLegendBox();

                // DrawLegendBox(i) is called for every index, including boxes that are not
                // visible.
                for (int i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++) { DrawLegendBox(i); }

                // If drawing changed the XY bounds, they are set back and FZ is rebuilt as a white
                // rectangle over the restored bounds.
                if (oldCC != m_viewXY.m_rectBoundsForXY)
                {
                    m_viewXY.m_rectBoundsForXY = oldCC;
                    m_rd.MakeRectangle(m_viewXY.m_rectBoundsForXY, 0,
                    System.Drawing.Color.White, System.Drawing.Color.White,
                        ref FZ);
                }

                m_rd.SetClipRect(new System.Drawing.Rectangle());
            }
        }
    }
}
