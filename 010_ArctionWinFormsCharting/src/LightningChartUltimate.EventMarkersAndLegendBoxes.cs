/*
 * Draws the XY view's event markers and legend boxes. DrawChartEventMarkers handles markers held
 * by the view, and DrawSeriesEventMarkers handles markers attached to a series. Both work out a
 * screen position for each marker, pick a clip rectangle from the marker's clip flags and pass the
 * marker to DrawEventMarker. DrawEventMarker draws the symbol from draw data cached on the marker,
 * stores the symbol rectangle for the page and queues label text into the caller's batch. The
 * callers draw those batches only after all symbols, each under its own clip rectangle. In both
 * marker-list methods, every temporary clip change is followed by setting the clip back to the
 * rectangle read on entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.Security;
using Arction.Licensing;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views;
using System.Linq;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Annotations;
using System.Windows.Forms.VisualStyles;
using Arction.WinForms.Charting.EventMarkers;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using A;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, global::A.JE
    {
        #region EVENT MARKER DRAWING (XAxis bound and SeriesEventMarkers)

        /// <summary>
        /// Draws the chart event markers bound to the given X axis.
        /// </summary>
        private void DrawChartEventMarkers(AxisX axisX, double xMin, double xMax, int page, global::A.FE clipArea = null)
        {
            float iXPos, iYPos;

            // A null or empty marker list returns at once, before any clip state is read or
            // changed.
            if (m_viewXY.m_listChartEventMarkers == null)
                return;
            if (m_viewXY.m_listChartEventMarkers.Count < 1)
                return;

            // One label batch per clip mode: atxtbeforeDraw is drawn unclipped, atxtafterDraw is
            // clipped to the graph rectangle, and atxtclipLegend is clipped to the clip rectangle
            // active on entry. Labels are only collected in the loop and are drawn after every
            // symbol.
            List<BatchTextDrawItem> atxtbeforeDraw = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> atxtafterDraw = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> atxtclipLegend = new List<BatchTextDrawItem>(9);

            // rectClipRect is the clip on entry and is restored after each temporary change.
            // rectGraph is the part of AU inside it; if the two don't overlap,
            // RectangleF.Intersect yields RectangleF.Empty.
            RectangleF rectClipRect = m_rd.GetClipRect();
            RectangleF rectGraph = RectangleF.Intersect(m_viewXY.AU, rectClipRect);

            if (m_viewXY.m_listChartEventMarkers != null)
            {
                #region CALCULATE COORDINATES
                foreach( var m in m_viewXY.m_listChartEventMarkers ?? new List<ChartEventMarker>() )
                {
                    // YEC runs before the visibility test, so axis-bound markers without DP get it
                    // even when hidden.
                    if (m.DP == null && m.m_bBindToXAxis)
                    {
                        m.YEC(m_viewXY);
                    }
                    if (m.m_bVisible == false)
                        continue;

                    if (m.m_bBindToXAxis)
                    {
                        // If the marker belongs to another X axis, continue
                        // to next event marker.
                        if (m.DP != axisX)
                            continue;

                        // Check if line is within X axis range (using event
                        // marker global XValue (using the original XMin and
                        // XMax values).
                        if (AxisX.KME(axisX, 0, m.m_dXValue, m.m_bClipInsideXRange)
                            == false)
                            continue;

                        // Pixel X comes from the marker's X value, mapped through the xMin and
                        // xMax passed to this call. Markers not bound to an axis start at X 0.
                        iXPos = axisX.XMD(m.m_dXValue, xMin, xMax);
                    }
                    else
                        iXPos = 0;

                    // Worked case with at = 400, top margin 30 and bottom margin 50: Top gives 0,
                    // GraphTop 30, GraphBottom 350, Bottom 400. GraphCenter and any unlisted value
                    // give (400 - 50 + 30) / 2 = 190, the midpoint between 30 and 350.
                    switch (m.m_enumVertPosition)
                    {
                        case ChartEventMarkerVerticalPosition.Top:
                            iYPos = 0;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphTop:
                            iYPos = m_viewXY.m_iMarginTop;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphCenter:
                            iYPos = (at - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphBottom:
                            iYPos = at - m_viewXY.m_iMarginBottom;
                            break;
                        case ChartEventMarkerVerticalPosition.Bottom:
                            iYPos = at;
                            break;
                        default:
                            iYPos = (at - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                            break;
                    }

                    // When CP is set, the position from the axis value and vertical setting is
                    // discarded. X comes from BP.X through the axis for bound markers, or from QO
                    // + SO + FCB otherwise, and Y comes from RO + TO + GCB. When CP is not set,
                    // the pixel position is converted back into axis values and stored in BP.
                    if (m.CP)
                    {
                        if (m.m_bBindToXAxis)
                        {
                            iXPos = axisX.XMD(m.BP.X, false) - m.m_offset.m_iX;
                        }
                        else
                        {
                            iXPos = m.QO + m.SO - m.m_offset.m_iX + m.FCB;
                        }
                        iYPos = m.RO + m.TO - m.m_offset.m_iY + m.GCB;
                    }
                    else
                    {
                        // If no X or Y axis is available, the first axis of the view is used for
                        // the pixel-to-value conversion. The X conversion uses iXPos + FCB and
                        // passes m_bClipInsideGraph.
                        double dMouseXPosToClickValue_Start, dMouseYPosToClickValue_Start;
                        AxisX xaxis = axisX;
                        if (xaxis == null)
                            xaxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
                        AxisY yaxis = m.EP;
                        if (yaxis == null)
                            yaxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null;
                        xaxis.MLE((int)(iXPos + m.FCB), out dMouseXPosToClickValue_Start, m.m_bClipInsideGraph);
                        yaxis.MLE(iYPos, out dMouseYPosToClickValue_Start);
                        m.BP = new PointDouble2D(dMouseXPosToClickValue_Start, dMouseYPosToClickValue_Start);
                    }

                    // Adding m_offset here cancels the subtraction made in the CP branch. For
                    // example, with offset X 5 the result is XMD(BP.X) - 5 + 5, so BP alone sets
                    // the position. In the other branch, the offset shifts the marker from its
                    // computed spot.
                    iXPos = iXPos + m.m_offset.m_iX;
                    iYPos = iYPos + m.m_offset.m_iY;

                    //Clip inside Graph
                    if (m.m_bClipInsideGraph)
                    {
                        // m_bClipInsideGraph takes precedence: the symbol is clipped to rectGraph
                        // and its label goes to atxtafterDraw. With neither flag set, nothing is
                        // clipped and the label goes to atxtbeforeDraw. With only
                        // m_bClipInsideXRange set, the entry clip applies and the label goes to
                        // atxtclipLegend.
                        m_rd.SetClipRect(rectGraph);
                        DrawEventMarker(iXPos, iYPos, m, page, ref atxtafterDraw, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, clipArea);
                        m_rd.SetClipRect(rectClipRect);
                    }
                    else
                    {
                        // No clipping
                        if( !m.m_bClipInsideXRange )
                        {
                            m_rd.SetClipRect( Rectangle.Empty );
                            DrawEventMarker( iXPos, iYPos, m, page, ref atxtbeforeDraw, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, clipArea );
                            m_rd.SetClipRect( rectClipRect );
                        }

                        // Clip to current clip area
                        else
                        {
                            m_rd.SetClipRect( rectClipRect );
                            DrawEventMarker( iXPos, iYPos, m, page, ref atxtclipLegend, m.m_bClipInsideXRange || m.m_bClipInsideGraph, false, clipArea );
                        }
                    }

                    // WTB and XTB take the truncated top-left corner of the symbol rectangle for
                    // this page. On page 0 with a clip area, that rectangle can still be the one
                    // from an earlier draw.
                    if (page == 0)
                    {
                        m.WTB = (int)m.m_rectSymbolPage0.X;
                        m.XTB = (int)m.m_rectSymbolPage0.Y;
                    }
                    else
                    {
                        m.WTB = (int)m.m_rectSymbolPage1.X;
                        m.XTB = (int)m.m_rectSymbolPage1.Y;
                    }
                }
                #endregion
            }

            #region DRAW CLIPPED LABELS
            // Batches are drawn in a fixed order: unclipped labels, then labels under the entry
            // clip, then graph-clipped labels, so each later batch is painted over the earlier
            // ones.
            if (atxtbeforeDraw.Count > 0)
            {
                m_rd.SetClipRect(Rectangle.Empty);
                m_rd.DrawRotatedStringBatch( atxtbeforeDraw, false);
                m_rd.SetClipRect(rectClipRect);
            }
            if (atxtclipLegend.Count > 0)
            {
                m_rd.SetClipRect(rectClipRect);
                m_rd.DrawRotatedStringBatch(atxtclipLegend, false);
            }
            #endregion

            #region DRAW GRAPH LABELS
            // The graph batch is drawn last. The clip is set back afterwards because rectGraph may
            // be smaller than the entry clip.
            if (atxtafterDraw.Count > 0)
            {
                m_rd.SetClipRect(rectGraph);
                m_rd.DrawRotatedStringBatch( atxtafterDraw, false);
                m_rd.SetClipRect(rectClipRect);
            }
            #endregion
        }

        /// <summary>
        /// Draws the event markers of a series.
        /// </summary>
        private void DrawSeriesEventMarkers(double xMin, double xMax, SeriesBaseXY series, int page, int index)
        {
            // YEC(m_viewXY) runs only when PAE reports false for this view.
            if (!series.PAE(m_viewXY))
                series.YEC(m_viewXY);

            // The conditions check only RND and SND for the series. The exception text is fixed
            // and is the same whatever plotting style the series uses.
            if (!m_viewXY.RND(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Invalid X Axis index used with SeriesPlottingStyles.SweepConnected, SeriesPlottingStyles.SweepLine or SeriesPlottingStyles.SweepPoint function.", false);
            if (!m_viewXY.SND(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Invalid Y Axis index used with SeriesPlottingStyles.SweepConnected, SeriesPlottingStyles.SweepLine or SeriesPlottingStyles.SweepPoint function.", false);

            // A series missing either EP or DP draws no markers and raises no messages.
            if (series.EP == null || series.DP == null)
                return;

            float graphSegmentTop;
            float graphSegmentHeight;
            // The segment top and height of the series' Y axis are passed on to KHE for each
            // marker.
            series.EP.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);

            // KHE sets these flags through ref for every marker. Each is reported at most once per
            // call, after all drawing.
            bool bYValueInsufficientDataClipped = false;
            bool bEventMarkerNotTrackableClipped = false;
            List<BatchTextDrawItem> atxtbeforeDraw = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> atxtafterDraw = new List<BatchTextDrawItem>();

            // The empty default lets series that are neither PointLineSeriesBase nor StockSeries
            // fail the Count check below and draw nothing.
            IList<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker> seriesEventMarkers = new List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker>();
            // valueAreaCalcXY stays null for PointLineSeriesBase types other than
            // HighLowSeriesBase and ProgressiveSingleLineSeriesBase, and KHE then receives null.
            OC valueAreaCalcXY = null;
            bool isXYSeries = false;
            if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
            {
                var seriesXY = series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase;

                if (seriesXY.m_listSeriesEventMarkers != null)
                {
                    seriesEventMarkers = seriesXY.m_listSeriesEventMarkers;
                }

                if (series is HighLowSeriesBase)
                    valueAreaCalcXY = new OC((series as HighLowSeriesBase).GYD);
                else if (series is Arction.WinForms.Charting.SeriesXY.ProgressiveSingleLineSeriesBase)
                    valueAreaCalcXY = new OC((series as ProgressiveSingleLineSeriesBase).GYD);

                // isXYSeries comes from VIB only for PointLineSeriesBase. It stays false for
                // StockSeries.
                isXYSeries = seriesXY.VIB;
            }
            else if (series is StockSeries)
            {
                // StockSeries is checked only after the PointLineSeriesBase test fails.
                Arction.WinForms.Charting.SeriesXY.StockSeries ss = series as StockSeries;

                if (ss.m_listSeriesEventMarkers != null)
                {
                    seriesEventMarkers = ss.m_listSeriesEventMarkers;
                }

                valueAreaCalcXY = new OC(ss.GYD);
            }            

            if (seriesEventMarkers.Count > 0)
            {
                #region CALCULATE SERIES EVENT MARKER COORDINATES
                // Default vertical extent from au, GM and IM. With au 400, GM 30 and IM 50, the
                // length is 320, the top 30 and the bottom 350. ZQC may replace these through ref.
                RectangleF rectClipRect = m_rd.GetClipRect();
                int yGraphLength = au - GM - IM;
                float yGraphTop = GM;
                float yGraphBottom = au - IM;
                AxisX dataAxisX = null;
                double dataAxisXMin = 0;
                double dataAxisXMax = 0;
                double yGraphLength_dbl = 0;
                // dataAxisX is still null here, and the method already returned on a null DP, so
                // ZQC runs every time. It supplies dataAxisX, that axis's range and
                // yGraphLength_dbl.
                if (series.DP != dataAxisX)
                {
                    ZQC(series, xMin, xMax, page, ref yGraphLength, ref yGraphTop, ref yGraphBottom, out dataAxisX, ref dataAxisXMin, ref dataAxisXMax, out yGraphLength_dbl);
                }

                foreach( var em in seriesEventMarkers)
                {
                    if (em != null)
                    {
                        bool bNoValues_ManyToOne = false;

                        // YEC(series) runs for every marker on every draw. KHE then returns
                        // whether the marker is drawn, plus its X and its open and close Y. When
                        // KHE returns false, the marker's WTB and XTB are left unchanged.
                        em.YEC(series);
                        if ( em.KHE(valueAreaCalcXY, m_viewXY, series, dataAxisX, xMin, xMax, page, index, yGraphLength, yGraphTop, yGraphBottom, graphSegmentTop, graphSegmentHeight, yGraphLength_dbl, dataAxisXMin, dataAxisXMax, isXYSeries, ref bYValueInsufficientDataClipped, ref bEventMarkerNotTrackableClipped, out bNoValues_ManyToOne, out float iXPos, out float iOpenYPos, out float iCloseYPos) )
                        {
                            #region Clip inside graph
                            // Only two modes here. Unclipped markers draw with no clip and queue
                            // into atxtbeforeDraw. Clipped markers draw under the entry clip
                            // rectangle, not a graph-only rectangle, and queue into atxtafterDraw.
                            if ( !em.m_bClipInsideGraph )
                            {
                                m_rd.SetClipRect(Rectangle.Empty);
                                DrawEventMarker( iXPos, iOpenYPos, em, page, ref atxtbeforeDraw, em.m_bClipInsideGraph, false );

                                // When bNoValues_ManyToOne is set, the same marker is drawn a
                                // second time at iCloseYPos with the same X, so its symbol and
                                // label appear twice.
                                if ( bNoValues_ManyToOne )
                                    DrawEventMarker( iXPos, iCloseYPos, em, page, ref atxtbeforeDraw, em.m_bClipInsideGraph, false );
                            }

                            // Clip inside graph
                            else
                            {
                                m_rd.SetClipRect(rectClipRect);
                                DrawEventMarker( iXPos, iOpenYPos, em, page, ref atxtafterDraw, em.m_bClipInsideGraph, false );

                                if ( bNoValues_ManyToOne )
                                    DrawEventMarker( iXPos, iCloseYPos, em, page, ref atxtafterDraw, em.m_bClipInsideGraph, false );
                            }
                            #endregion

                            // The stored symbol corner follows the page that was just drawn, as in
                            // the axis-bound method.
                            if (page == 0)
                            {
                                em.WTB = (int)em.m_rectSymbolPage0.X;
                                em.XTB = (int)em.m_rectSymbolPage0.Y;
                            }
                            else
                            {
                                em.WTB = (int)em.m_rectSymbolPage1.X;
                                em.XTB = (int)em.m_rectSymbolPage1.Y;
                            }
                        }
                    }
                }
                #endregion

                #region DRAW CLIPPED LABELS
                // After drawing, each batch item is disposed here. The axis-bound method does not
                // do this.
                if (atxtbeforeDraw.Count > 0)
                {
                    m_rd.SetClipRect(Rectangle.Empty);
                    m_rd.DrawRotatedStringBatch(atxtbeforeDraw, false);
                    foreach (var txt in atxtbeforeDraw)
                        txt.Dispose();
                }
                #endregion

                #region DRAW GRAPH LABELS
                if (atxtafterDraw.Count > 0)
                {
                    m_rd.SetClipRect(rectClipRect);
                    m_rd.DrawRotatedStringBatch(atxtafterDraw, false);
                    foreach (var txt in atxtafterDraw)
                        txt.Dispose();
                }
                #endregion

                #region RESTORE CLIP
                // Both drawing paths may have changed the clip, so the entry rectangle is set
                // again before returning.
                m_rd.SetClipRect(rectClipRect);
                #endregion

                #region ERROR MESSAGES
                // Both conditions are reported through GJC with Information severity.
                if (bYValueInsufficientDataClipped)
                    GJC(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, "", "", false, null);
                if( bEventMarkerNotTrackableClipped)
                    GJC( MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, "", "", false, null );
                #endregion
            }
        }
        #endregion

        #region EventMarker drawing
        /// <summary>
        /// Shared by axis-bound and series markers. The symbol is drawn at once; the label and its
        /// shadows are only appended to textItems, and the caller draws them later.
        /// </summary>
        private void DrawEventMarker<T>(float x, float y, EventMarkerCommonBase<T> marker, int page, ref List<BatchTextDrawItem> textItems, bool clipToGraph, bool drawOption, global::A.FE clipArea = null) where T : ChartNode
        {
            // If ChartTools.IB is true for either coordinate, the method returns before drawing.
            // The stored symbol rectangles and label rectangle then keep their values from the
            // previous draw.
            if (ChartTools.IB(x) || ChartTools.IB(y))
                return;

            global::A.IE dd = marker.SymbolData;

            float lineWidth = dd.BB;

            // Anti-aliasing follows dd.AB, and this method does not reset it afterwards.
            m_rd.EnableAntiAlias(dd.AB);

            // With clipping on, the body is drawn only if x ± halfWidth reaches into the span from
            // m_iMarginLeft to au - m_iMarginRight. For example, with halfWidth 4 and a left
            // margin of 50, x = 47 is drawn and x = 45 is skipped. The label below is handled
            // either way.
            float halfWidth = dd.A / 2; 

            Shape shape = dd.P;

            RectangleF r;

            // Draw the "body" of the symbol 
            if (!clipToGraph || x + halfWidth >= m_viewXY.m_iMarginLeft && x - halfWidth <= au - m_viewXY.m_iMarginRight)
            {
                // The bitmap texture is created only when the stored ID is negative or disposed
                // and dd.Q is non-null. Its ID is kept on the marker for reuse.
                if (shape == Shape.Bitmap)
                {
                    if (marker.SymbolTextureID < 0 || m_rd.IsTextureDisposed(marker.SymbolTextureID))
                    {
                        if (dd.Q != null)
                            marker.SymbolTextureID = m_rd.CreateTexture(dd.Q, dd.T, false);
                    }
                }

                // YTB and ZTB remember the rounded pixel position that marker.VS was last built
                // for.
                int iX = MathRoutines.RoundToInt(x);
                int iY = MathRoutines.RoundToInt(y);
                // When highlighted, each color on dd is blended 50 toward cBlink, and VS is
                // rebuilt and drawn. The originals are then written back and VS is rebuilt with
                // them, so the cached data is correct on the first normal draw.
                if (marker.IsHighlighted())
                {
                    Color cOriginal1 = dd.F,
                       cOriginal2 = dd.H,
                       cOriginal3 = dd.I,
                       cBorderOriginal = dd.O,
                       cBitmapTintOriginal = dd.U;
                    Color cBlink = DefaultColors.SimpleHighlightGradient;
                    // Blink mode blends toward ad instead of
                    // DefaultColors.SimpleHighlightGradient.
                    if (marker.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        ar = ar + 1;
                        cBlink = ad;
                    }

                    dd.F = cOriginal1.CalculateGradient(cBlink, 50);
                    dd.H = cOriginal2.CalculateGradient(cBlink, 50);
                    dd.I = cOriginal3.CalculateGradient(cBlink, 50);
                    dd.O = cBorderOriginal.CalculateGradient(cBlink, 50);
                    dd.U = cBitmapTintOriginal.CalculateGradient(cBlink, 50);

                    // psd is built after the colors were changed, so it carries the highlighted
                    // colors.
                    PointShapeData psd = dd.XC(shape, marker.SymbolTextureID);
                    m_rd.UpdatePointShapeDrawData(ref marker.VS, iX, iY, psd);

                    marker.YTB = iX;
                    marker.ZTB = iY;

                    // The series line is drawn before the symbol, so the symbol is painted over
                    // it.
                    if (marker is SeriesEventMarker)
                    {
                        DrawSeriesEventMarkerToGraph(marker as SeriesEventMarker, dd, marker.EP, iX);
                    }

                    if (marker.VS != null)
                    {
                        // Bitmap symbols use linear min and mag filtering with no mip filtering.
                        // Texture stage 0 is unbound after the draw.
                        if (shape == Shape.Bitmap)
                        {
                            m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
                        }

                        m_rd.DrawWithDrawData(marker.VS);

                        if (shape == Shape.Bitmap)
                            m_rd.SetTexture(0, -1);
                    }

                    // dd is shared symbol data, so the original colors must be put back before
                    // returning. Otherwise each highlighted frame would blend the colors further.
                    dd.F = cOriginal1;
                    dd.H = cOriginal2;
                    dd.I = cOriginal3;
                    dd.O = cBorderOriginal;
                    dd.U = cBitmapTintOriginal;

                    psd.color1 = cOriginal1.ToArgb();
                    psd.color2 = cOriginal2.ToArgb();
                    psd.color3 = cOriginal3.ToArgb();
                    psd.colorBorder = cBorderOriginal.ToArgb();
                    psd.colorBitmapTint = cBitmapTintOriginal.ToArgb();
                    m_rd.UpdatePointShapeDrawData(ref marker.VS, iX, iY, psd);
                }
                else
                {
                    // Draw data is rebuilt only when it is missing, marked dirty, or the rounded
                    // position moved. Otherwise the cached VS is drawn as is.
                    if (marker.VS == null || marker.VS.VertexDataDirty || marker.YTB != iX || marker.ZTB != iY)
                    {
                        PointShapeData psd = dd.XC(shape, marker.SymbolTextureID);
                        m_rd.UpdatePointShapeDrawData(ref marker.VS, iX, iY, psd);

                        marker.YTB = iX;
                        marker.ZTB = iY;
                    }

                    if (marker is SeriesEventMarker)
                    {
                        DrawSeriesEventMarkerToGraph(marker as SeriesEventMarker, dd, marker.EP, iX);
                    }

                    if (marker.VS != null)
                    {
                        if (shape == Shape.Bitmap)
                        {
                            m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                            m_rd.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);
                        }

                        m_rd.DrawWithDrawData(marker.VS);

                        if (shape == Shape.Bitmap)
                            m_rd.SetTexture(0, -1);
                    }
                }
            }

            // Draw the text label
            int iLabelPos_Y = -(int)(dd.C / 2.0f);
            // The flag offset is half of dd.A plus half the line width to the right, and half of
            // dd.C upward, truncated. For example, dd.A 20, dd.C 10 and lineWidth 2 give X 11 and
            // Y -5.
            int iLabelPos_X = (int)(dd.A / 2.0f + lineWidth / 2.0f);
            float flagOffSetValue = dd.M;

            // The symbol rectangle is dd.A + 2·dd.M wide and dd.C + 2·dd.M high. Take x 100, y 50,
            // dd.A 20, dd.C 10, dd.M 1 and line width 2. A non-flag shape gives (89, 44, 22, 12).
            // A flag is shifted by the offset above and gives (100, 39, 22, 12).
            if (shape == Shape.Flag || shape == Shape.FlagLightning)
            {
                r = new RectangleF(x + iLabelPos_X - dd.A / 2.0f - flagOffSetValue,
                y + iLabelPos_Y - dd.C / 2.0f - flagOffSetValue,
                dd.A + 2.0f * flagOffSetValue,
                dd.C + 2.0f * flagOffSetValue);
            }
            else
            {
                r = new RectangleF(x - dd.A / 2.0f - flagOffSetValue,
                y - dd.C / 2.0f - flagOffSetValue,
                dd.A + 2.0f * flagOffSetValue,
                dd.C + 2.0f * flagOffSetValue);
            }

            // Page 1 always stores the rectangle. With a clip area (global::A.FE.O(clipArea, null)), page 0
            // keeps its previous rectangle unless the new one intersects clipArea.J.
            if (page == 1)
                marker.m_rectSymbolPage1 = r;
            else if (global::A.FE.O(clipArea, null))
            {
                if (r.IntersectsWith(clipArea.J))
                    marker.m_rectSymbolPage0 = r;
            }
            else
                marker.m_rectSymbolPage0 = r;

            // Alignment defaults to vertical center and horizontal near at the symbol point.
            // Bottom or Top moves the anchor by half of dd.C plus the label distance. Left or
            // Right moves it by half of dd.A plus the distance. Moved values are truncated to
            // whole pixels.
            if (marker.m_label != null && marker.m_label.m_bVisible)
            {
                Alignment iAlign_Vert = Alignment.Center, iAlign_Horiz = Alignment.Near;
                float x2 = x,
                    y2 = y,
                    distance = marker.m_label.m_iDistance;

                if (marker.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    iAlign_Vert = Alignment.Far;
                    y2 = (int)(y + dd.C / (float)2.0 + distance);
                }
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Center)
                    iAlign_Vert = Alignment.Center;
                else if (marker.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    iAlign_Vert = Alignment.Near;
                    y2 = (int)(y - dd.C / (float)2.0 - distance);
                }

                if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    iAlign_Horiz = Alignment.Near;
                    x2 = (int)(x - dd.A / 2.0f - distance);
                }
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                    iAlign_Horiz = Alignment.Center;
                else if (marker.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    iAlign_Horiz = Alignment.Far;
                    x2 = (int)(x + dd.A / 2.0f + distance);
                }

                // Additional care for bitmap if it uses "flag" shape.
                if (shape == Shape.Flag || shape == Shape.FlagLightning)
                {
                    // Flag labels get the same offset as the flag rectangle, for example +11 in X
                    // and -5 in Y in the case traced above.
                    iLabelPos_Y = -(int)(dd.C / 2.0f);
                    iLabelPos_X = (int)(dd.A / 2.0f + lineWidth / 2.0f);

                    y2 = y2 + iLabelPos_Y;
                    x2 = x2 + iLabelPos_X;
                }

                BatchTextDrawItem btl = new BatchTextDrawItem(marker, null, marker.m_label.m_strTitleText,
                    new PointFloat(x2, y2), marker.m_label.m_font, marker.m_label.m_color, iAlign_Horiz, iAlign_Vert, marker.m_label.m_dAngle, ref marker.m_label.ICB);

                // Shadow items are added before the label itself, so the batch paints them
                // underneath it.
                if (marker.m_label.m_shadow != null)
                    textItems.AddRange(marker.m_label.m_shadow.HFD(btl));

                textItems.Add(btl);

                // The text size is measured with BG only while ICB is empty. After that, the
                // stored ICB is reused without measuring again.
                if (marker.m_label.ICB == RectangleF.Empty)
                    marker.m_label.ICB = (RectangleF)BG(marker.m_label.m_strTitleText, marker.m_label.m_font);
                btl.m_rectFTextMeasured = marker.m_label.ICB;

                // LQC returns the label's center, and the background is centered on it at the
                // measured size. For example, a center at (200, 100) with ICB 60×20 gives (170,
                // 90, 60, 20).
                var p = LQC(btl, BG);

                RectangleF rfBackground = new RectangleF(
                    p.X - marker.m_label.ICB.Width / 2.0f,
                    p.Y - marker.m_label.ICB.Height / 2.0f,
                    marker.m_label.ICB.Width,
                    marker.m_label.ICB.Height);

                // The background is drawn now, while the label text is only queued. The caller's
                // later batch draw therefore paints the text over it.
                FWC(rfBackground, new PointFloat(0.5f, 0.5f), marker.m_label.m_fill, false, RectangleF.Empty,
                    marker.m_label.m_dAngle, marker.m_label.m_border.m_style, marker.m_label.m_border.m_fWidth,
                    marker.m_label.m_border.m_color1, marker.m_label.m_border.m_color2, drawOption);

                // m_rectDraw keeps the truncated background rectangle before any rotation by
                // m_dAngle.
                marker.m_label.m_rectDraw.X = (int)rfBackground.X;
                marker.m_label.m_rectDraw.Y = (int)rfBackground.Y;
                marker.m_label.m_rectDraw.Width = (int)rfBackground.Width;
                marker.m_label.m_rectDraw.Height = (int)rfBackground.Height;
            }
        }

        private void DrawSeriesEventMarkerToGraph(SeriesEventMarker marker, global::A.IE symbolData, AxisY axisY, int x)
        {
            // -1000 is written first, so it remains whenever the method returns early.
            // m_iHollowLineX takes x only when the line is actually drawn.
            marker.m_iHollowLineX = -1000;
            if (axisY == null)
                return;
            if (!marker.GHE())
                return;

            marker.m_iHollowLineX = x;

            float R0, R1;
            int[] segmentationLines;
            var lineEnds = YQC( symbolData, axisY, x, out R0, out R1, out segmentationLines);

            // A single segmentation value goes to the overload that takes one value. A null array
            // or one with several entries goes to the array overload.
            if (segmentationLines != null && segmentationLines.Length == 1)
                m_rd.MakeLineDrawData(ref marker.DUB, lineEnds, true, 1, LinePattern.NoAaNoRestart,
                    1, LineAntialias.No, segmentationLines[0], LineJointMitering.HalfLineWidth, false, false);
            else
                m_rd.MakeLineDrawData(lineEnds, true, 1, LinePattern.NoAaNoRestart,
                    1, LineAntialias.No, 0, LineJointMitering.HalfLineWidth, false, false, segmentationLines, ref marker.DUB);

            RectangleF rectClipRect_Old = m_rd.GetClipRect();
            // The clip runs one pixel inside GM and au - IM horizontally, with R0 and R1 as its Y
            // and height. With au 400, GM 30 and IM 50, it spans X 31 with width 318.
            var rectRestrict = new RectangleF(GM + 1, R0, au - GM - IM - 2, R1);
            // If the marker's DP has a VYB for which FE.O is true, VYB.J's left and width replace
            // the horizontal span.
            if (marker.DP != null && global::A.FE.O(marker.DP.VYB, null))
            {
                rectRestrict.X = marker.DP.VYB.J.Left;
                rectRestrict.Width = marker.DP.VYB.J.Width;
            }

            m_rd.SetClipRect(rectRestrict);
            m_rd.DrawWithDrawData(marker.DUB);
            m_rd.SetClipRect(rectClipRect_Old);
        }
        #endregion

        #region Legend Boxes

        /// <summary>
        /// Draw Legend boxes to LC control
        /// </summary>
        internal void DrawLegendBoxes()
        {
            // Returns when the list is null, empty or contains no visible box, so nothing below
            // runs and the clip is left as it was.
            if (m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1)
                return;

            #region Return if no visible legend boxes
            bool areLegendBoxesVisible = false;
            if( m_viewXY.m_listLegendBoxes != null )
            {
                foreach( LegendBoxXY l in m_viewXY.m_listLegendBoxes ?? new List<LegendBoxXY>() )
                {
                   if (l.m_bVisible == true)
                   {
                       areLegendBoxesVisible = true;
                       break;
                   }
                }
            }

            if( !areLegendBoxesVisible )
                return;
            #endregion

            // AU is saved before any box is drawn. If BZC changes it, the saved value is written
            // back and VL is rebuilt with MakeRectangle.
            var _chartRect = m_viewXY.AU;
            // Anti-aliasing is turned off and KMC is called once, before the boxes are drawn in
            // list order.
            m_rd.EnableAntiAlias(false);
            KMC();
            for (int i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
                BZC(i);

            if( _chartRect != m_viewXY.AU )
            {
                m_viewXY.AU = _chartRect;
                m_rd.MakeRectangle(m_viewXY.AU, 0, Color.White, Color.White, ref VL );
            }

            // This method ends with the clip empty rather than restoring a saved rectangle.
            m_rd.SetClipRect(Rectangle.Empty);
        }
        #endregion
    }
}
