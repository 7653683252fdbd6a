/*
 * Draws a horizontal value-range legend bar for paletted series, plus the wireframe and dot
 * overlays used on that bar and on surface grid cells. _RenderValueLegendElement_WithValues walks
 * the palette steps from left to right. It sizes each coloured segment by its value interval,
 * places separators and boundary labels between segments, hands each segment to the contour
 * dispatcher, and finally outlines the bar. The dispatchers choose a line or dot routine from the
 * series' wireframe type and render the returned sprites through m_rd. Labels share DrawnPolygons,
 * which later labels test for overlap, and GDISeriesLegendRenderers, which collects the text to
 * draw; a separate routine draws the visibility checkbox and stores its bounds on the series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.Views;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        #region Legend Rendering

        #region Value Legend

        #region Value Legend New
        /// <summary>
        /// Renders one series' legend bar at (iPosX, iPosY) offset by boundingSize and appends its
        /// labels to DrawnPolygons and GDISeriesLegendRenderers. The incoming strText is
        /// overwritten before it is read. The bar length is lbScale.m_iScaleSizeDim1 minus one
        /// separator per step. That length is shared among the steps in proportion to their value
        /// ranges, and the fractional pixels lost to truncation are carried forward instead of
        /// being dropped at every step.
        /// </summary>
        private void _RenderValueLegendElement_WithValues(int iPosX, int iPosY, int iLabelOffsetY, object oSeries, double dContourLineThickness, Color colorSeries, SurfaceFillStyle enumSurfaceFillStyle, string strText, ValueRangePalette palette, LegendBoxBase legend,
                                               PointInt boundingSize, List<A.FH> DrawnPolygons, List<A.HH> GDISeriesLegendRenderers)
        {
            // Border width, bar height (m_iScaleSizeDim2), bar length (m_iScaleSizeDim1) and the
            // overlay cell size (m_sizeGrid) all come from the legend's surface settings.
            LegendBoxSurfaces lbScale = _GetLegendBoxSurfaces(legend);

            float iContourLineThickness = (float)dContourLineThickness;
            float iBorderWidth = lbScale.m_iScaleBorderWidth;
            float iSizeDim2 = lbScale.m_iScaleSizeDim2;

            // px and py are offsets from (iPosX, iPosY) that skip the border; px then serves as
            // the running left edge of the next segment.
            float px = boundingSize.X + iBorderWidth;
            float py = boundingSize.Y + iBorderWidth;

            Color colorTextScaleSeriesValue = legend.m_colorSeriesValue;
            System.Drawing.Font fontText = legend.m_fontValueText.m_fontWinforms;
            // Text measuring and label entries below need the WinForms font; when it is not set
            // yet, GetD3DFont is called and the field is read again.
            if (fontText == null)
            {
                legend.m_fontValueText.GetD3DFont();
                fontText = legend.m_fontValueText.m_fontWinforms;
            }

            Size szValueLegendArea = lbScale.m_sizeGrid;

            float x = iPosX + px;
            float y = iPosY + py;

            // A series whose contour lines are switched off gets zero separator thickness. This
            // removes the separators and also leaves the whole length to the segments. Series of
            // any other type keep dContourLineThickness as passed.
            if (oSeries is WaterfallSeries3D)
            {
                iContourLineThickness = (float)((((oSeries as WaterfallSeries3D).m_contourLineStyle == ContourLineStyle.None) ? 0 : dContourLineThickness));
            }
            else if (oSeries is SurfaceGridSeries3D)
            {
                iContourLineThickness = (float)((((oSeries as SurfaceGridSeries3D).m_contourLineType == SurfaceContourLineType.None)) ? 0 : dContourLineThickness);
            }
            else if (oSeries is SurfaceMeshSeries3D)
            {
                iContourLineThickness = (float)((((oSeries as SurfaceMeshSeries3D).m_contourLineType == SurfaceContourLineType.None)) ? 0 : dContourLineThickness);
            }
            else if (oSeries is IntensitySeriesBase)
            {
                iContourLineThickness = (float)((((oSeries as IntensitySeriesBase).m_contourLineType == SurfaceContourLineType.None) ? 0 : dContourLineThickness)); 
            }

            // The cached step lists are rebuilt when either is missing or its count no longer
            // matches m_listSteps, so Steps below follows the current palette.
            if (palette.mtx_listCachedSteps == null || palette.mtx_listCachedSteps.Count != palette.m_listSteps.Count
                || palette.mtx_listCachedOriginalSteps == null || palette.mtx_listCachedOriginalSteps.Count != palette.m_listSteps.Count)
            {
                palette.SetupIntervals();
            }
            
            // Widths and labels come from the cached original steps, while the emptiness test
            // below looks at m_listSteps.
            List<PaletteStep> Steps = palette.mtx_listCachedOriginalSteps;
            int nSteps = Steps.Count;
            // These are the defaults for an empty m_listSteps: fAll and fCurrPart of 1 make the
            // first segment span the whole length nSz.
            double fAll = 1;
            double nSz = lbScale.m_iScaleSizeDim1;
            double fCurrPart = 1;

            // Example: m_dMinValue 0, step maxima 1, 2 and 4, length 16 and thickness 2 give fAll
            // = 4, nSz = 16 - 3*2 = 10 and fCurrPart = 1. The first segment is then 10*1/4 = 2.5,
            // drawn 2 wide with 0.5 carried.
            if (0 < palette.m_listSteps.Count)
            {
                fAll = Steps[nSteps - 1].m_dMaxValue - palette.m_dMinValue;
                nSz = nSz - nSteps * iContourLineThickness;
                fCurrPart = Math.Abs(Steps[0].m_dMaxValue - palette.m_dMinValue);
            }

            string strTextMin = "";

            Rectangle boundsMin = System.Drawing.Rectangle.Empty;

            // When the separators use up the whole length, nothing is drawn at all, neither the
            // border nor any labels.
            if (nSz <= 0)
                return;


            // fW keeps only the fractional pixel that integer truncation drops; the loop adds each
            // later remainder to it.
            double fW = nSz*fCurrPart/fAll;
            float iW = (int)fW;
            fW -= iW;


            RectangleF rec = new System.Drawing.RectangleF(x, y, iW, iSizeDim2);

            // Fill for step 0. The same fillStyle object is then recoloured for the separator,
            // which is why the loop recalculates it for every segment.
            Fill fillStyle = _CalculateFillWithValues_ForScale(enumSurfaceFillStyle, palette, Steps, colorSeries, 0,true,false);

            _RenderValueLegendElement_With_Values_Fill(enumSurfaceFillStyle, rec, fillStyle, rec);

            float wGrid = szValueLegendArea.Width;
            float hGrid = szValueLegendArea.Height;

            //Contour for series
            _RenderValueLegendElement_With_Values_Contour(oSeries,x, y, wGrid, hGrid, iW, iSizeDim2, Steps,0);

            // With no steps there are no labels, separators or border; the method stops after the
            // single segment it has drawn.
            if( nSteps < 1)
                return;

            //Left part contour
            if (0 < iContourLineThickness)
            {
                // This is the separator right after the first segment, coloured by
                // _GetLegendMinColor for step 0, with its position truncated to whole pixels.
                rec = new RectangleF((float)(int)(x + iW), (float)(int)y, iContourLineThickness, iSizeDim2);
                fillStyle.m_color = _GetLegendMinColor(oSeries,Steps,0);
                fillStyle.m_enumGradientFillType = GradientFill.Solid;
                fillStyle.m_enumStyle = RectFillStyle.ColorOnly;
                _RenderFilledRectangle(rec, fillStyle, false, rec);
            }

            //Min value
            int iFontMargin = lbScale.m_iScaleBorderWidth * 2;
            // The minimum label is centred on the bar's left edge and placed below the bar by
            // iLabelOffsetY plus twice the border width; its bounds are measured even when the
            // label is hidden.
            strTextMin = _GetLegendLabelText(oSeries,palette.m_dMinValue);
            // Only the measured size is used; the returned location is replaced on the next lines.
            boundsMin = m_rd.GetStringSize(strTextMin, fontText);
            float xStart = iPosX + px - boundsMin.Width / 2;
            float yStart = iPosY + boundingSize.Y + iLabelOffsetY + iSizeDim2 + iFontMargin;
            boundsMin.Location = new Point((int)xStart, (int)yStart);
            // Only a shown label is added. Its DrawnPolygons entry then blocks any overlapping
            // boundary label, and the renderer entry receives that entry's bounds by reference.
            if (palette.m_bShowMinValueLegendLabel)
            {
                DrawnPolygons.Add(new A.FH(strTextMin, boundsMin));
                GDISeriesLegendRenderers.Add(new A.HH(lbScale, null, strTextMin, new PointFloat(xStart, yStart), fontText,
                    colorTextScaleSeriesValue, Alignment.Far, Alignment.Far, 0, ref DrawnPolygons[DrawnPolygons.Count - 1].mtx_bounds));
            }

            // Move the cursor past segment 0 and its separator.
            px += iW + iContourLineThickness;

            // Separator width used inside the loop; it is only read when iContourLineThickness is
            // positive, and in that case the two values are equal.
            float iW2 = (float)dContourLineThickness;

            for (int loopSteps = 1; loopSteps < nSteps; loopSteps++)
            {
                // Each later segment covers the interval between the previous and current step
                // maxima. Continuing the example, 2 - 1 = 1 gives 10*1/4 = 2.5, so iW = 2 and the
                // 0.5 remainder joins the carried 0.5.
                fCurrPart = Steps[loopSteps].m_dMaxValue - Steps[loopSteps - 1].m_dMaxValue;
                double fNW = fCurrPart * nSz / fAll;

                iW = (int)fNW;
                fNW -= iW;

                // This segment's lost fraction is added to the carry kept since segment 0.
                fW += fNW;

                //check for one pixel rounding
                if (1 <= fW)
                {
                    // Once the carry reaches a whole pixel, that pixel goes to this segment. In
                    // the example the carry reaches 1.0, so the second segment is drawn 3 wide,
                    // the third gets 10*2/4 = 5, and 2 + 3 + 5 = 10 fills nSz.
                    iW += 1;
                    fW -= 1;
                }

                // Segment rectangle at the running cursor; its fill and overlay both use this
                // step's index.
                rec = new System.Drawing.RectangleF(iPosX + px, iPosY + py, (float)iW, iSizeDim2);
                fillStyle = _CalculateFillWithValues_ForScale(enumSurfaceFillStyle, palette, Steps, colorSeries, loopSteps, true,false);
                _RenderValueLegendElement_With_Values_Fill(enumSurfaceFillStyle, rec, fillStyle, rec);

                //Contour for series
                _RenderValueLegendElement_With_Values_Contour(oSeries,iPosX + px, iPosY + py, wGrid, hGrid, iW, iSizeDim2, Steps,loopSteps);

                // The label at each segment's left edge shows the previous step's maximum, which
                // is the boundary value between the two segments, and is centred on that edge.
                strText = _GetLegendLabelText(oSeries,Steps[loopSteps - 1].m_dMaxValue);
                Rectangle boundsText = m_rd.GetStringSize(strText, fontText);
                xStart = iPosX + px - boundsText.Width / 2;
                yStart = iPosY + boundingSize.Y + iLabelOffsetY + iSizeDim2 + iFontMargin;
                boundsText.Location = new Point((int)xStart, (int)yStart);
                //See if contour label areas intersect
                if (loopSteps < nSteps - 1 && !_CheckIfRectanglesIntersect(DrawnPolygons, boundsText))
                {
                    // A middle boundary label is drawn only if it misses every label already
                    // placed and the previous step allows a label; otherwise it is skipped with no
                    // other placement tried.
                    if (Steps[loopSteps - 1].m_bShowLegendLabel)
                    {
                        DrawnPolygons.Add(new A.FH(strText, boundsText));
                        GDISeriesLegendRenderers.Add(new A.HH(lbScale, null, strText, new PointFloat(xStart, yStart), fontText,
                            colorTextScaleSeriesValue, Alignment.Far, Alignment.Far, 0, ref DrawnPolygons[DrawnPolygons.Count - 1].mtx_bounds));
                    }
                }
                else if (loopSteps == nSteps - 1)//For the last step, the label is left out if it would overlap the right-most value label
                {
                    // For the last boundary, a test rectangle for the final maximum label is
                    // placed iW plus one separator to the right of this label's left edge. This
                    // label is kept only if it clears both the placed labels and that test
                    // rectangle.
                    String strTextLast = _GetLegendLabelText(oSeries,Steps[nSteps - 1].m_dMaxValue);
                    Rectangle boundsTextLast = m_rd.GetStringSize(strTextLast, fontText);
                    boundsTextLast.Location = new Point((int)(xStart + iW + iContourLineThickness), (int)yStart);
                    if (Steps[loopSteps - 1].m_bShowLegendLabel && !_CheckIfRectanglesIntersect(DrawnPolygons, boundsText))
                    {
                        // A one-entry list lets _CheckIfRectanglesIntersect compare this label
                        // against the test rectangle alone.
                        List<A.FH> polyTest = new List<A.FH>();
                        polyTest.Add(new A.FH(strText, boundsText));
                        if (!_CheckIfRectanglesIntersect(polyTest, boundsTextLast))
                        {
                            DrawnPolygons.Add(new A.FH(strText, boundsText));
                            GDISeriesLegendRenderers.Add(new A.HH(lbScale, null, strText, new PointFloat(xStart, yStart), fontText,
                                colorTextScaleSeriesValue, Alignment.Far, Alignment.Far, 0, ref DrawnPolygons[DrawnPolygons.Count - 1].mtx_bounds));
                        }
                    }
                }
                //Contour render
                if (0 < iContourLineThickness && loopSteps < nSteps - 1)
                {
                    // Separators go only between segments; none is drawn after the last one.
                    rec = new RectangleF((float)(int)(iPosX + px + iW), (float)(int)(iPosY + py), iW2, iSizeDim2);

                    fillStyle.m_color = _GetLegendMinColor(oSeries,Steps,loopSteps);
                    fillStyle.m_enumStyle = RectFillStyle.ColorOnly;
                    fillStyle.m_enumGradientFillType = GradientFill.Solid;
                    _RenderFilledRectangle(rec, fillStyle, false, rec);
                }

                // After the last step, px lies one separator beyond the bar's right end; the
                // border code subtracts it back.
                px += (float)iW + iContourLineThickness;
            }

            // The final maximum is centred on iPosX + px, one separator width past the bar's end
            // (or on the end itself when the thickness is zero). It gets no overlap test, and its
            // DrawnPolygons entry starts with empty bounds.
            if (Steps[nSteps - 1].m_bShowLegendLabel)
            {
                strText = _GetLegendLabelText(oSeries,Steps[nSteps - 1].m_dMaxValue);
                boundsMin = m_rd.GetStringSize(strText, fontText);

                DrawnPolygons.Add(new A.FH(strText, System.Drawing.Rectangle.Empty));
                GDISeriesLegendRenderers.Add(new A.HH(lbScale, null, strText, new PointFloat(iPosX + px - boundsMin.Width / 2, iPosY + boundingSize.Y + iLabelOffsetY + iSizeDim2 + iFontMargin), fontText,
                    colorTextScaleSeriesValue, Alignment.Far, Alignment.Far, 0,ref DrawnPolygons[DrawnPolygons.Count-1].mtx_bounds));
            }

            LineStyle style3 = new LineStyle(null);

            // Corner coordinates lie half a border width outside the filled bar on every side; x2
            // uses px minus the trailing separator to find the bar's right end.
            float x1 = x - iBorderWidth / 2;
            float y1 = y - iBorderWidth / 2;
            float x2 = iPosX + px - iContourLineThickness + iBorderWidth / 2;
            float y2 = y + iSizeDim2 + iBorderWidth / 2;

            style3.m_color = lbScale.m_scaleBorderColor;
            style3.m_fWidth = iBorderWidth;
            style3.m_enumPattern = LinePattern.Solid;
            style3.m_enumAntiAliasing = LineAntialias.None;
            style3.m_enumJointMitering = LineJointMitering.Mitered;
            // The top and bottom runs reach half a border width past the vertical sides, so the
            // horizontal strokes extend over the corners; the last two points close the left side.
            m_rd.RenderSprite(m_rd.RenderPolylineOutline(new PointFloat[] { new PointFloat(x1 -iBorderWidth/2, y1), new PointFloat(x2 + iBorderWidth / 2, y1),
                new PointFloat(x2, y1), 
                new PointFloat(x2, y2), new PointFloat(x1 - iBorderWidth / 2, y2), 
                new PointFloat(x2 + iBorderWidth / 2, y2),
                new PointFloat(x1, y2), new PointFloat(x1, y1) }, 
                true, style3, true, false));
        }
        #endregion //Value Legend New

        #region Check rectangle intersections
        /// <summary>
        /// Linear scan of the bounds stored in Rectangles. It returns true at the first overlap
        /// with rec and false when the list is empty or nothing overlaps.
        /// </summary>
        bool _CheckIfRectanglesIntersect(List<A.FH> Rectangles, Rectangle rec)
        {
            foreach (A.FH p in Rectangles)
            {
                if (p.mtx_bounds.IntersectsWith(rec))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Value legend contours

        /// <summary>
        /// Draws the wireframe or dot overlay on one legend segment when the series has one set.
        /// The segment's width and height are passed as the field size and the grid size as the
        /// cell size, so the pattern covers the segment with m_sizeGrid spacing. Any other series
        /// type, or a wireframe type of None, draws nothing.
        /// </summary>
        void _RenderValueLegendElement_With_Values_Contour(object oSeries,float x, float y, float wGrid, float hGrid, float iW, float iSizeDim2, List<PaletteStep> Steps, int iIndex)
        {
            List<A.XI> renderedSeries = null;

            if ((oSeries is WaterfallSeries3D))
            {
                WaterfallSeries3D sceni = oSeries as WaterfallSeries3D;
                if (sceni.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    renderedSeries = _RenderValueLegendElement_With_Values_Contour(x, y, iW, iSizeDim2, wGrid, hGrid, sceni.m_lineStyleWireframe, sceni.m_wireframeStyle, Steps, iIndex, sceni.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if ((oSeries is SurfaceGridSeries3D))
            {
                SurfaceGridSeries3D sceni = oSeries as SurfaceGridSeries3D;
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderValueLegendElement_With_Values_Contour(x, y, iW, iSizeDim2, wGrid, hGrid, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, sceni.m_palette.m_type == PaletteType.Gradient); 
                }
            }
            else if ((oSeries is SurfaceMeshSeries3D))
            {
                SurfaceMeshSeries3D sceni = oSeries as SurfaceMeshSeries3D;
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderValueLegendElement_With_Values_Contour(x, y, iW, iSizeDim2, wGrid, hGrid, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, sceni.m_palette.m_type == PaletteType.Gradient); 
                }
            }
            else if ((oSeries is IntensitySeriesBase))
            {
                IntensitySeriesBase sceni = (oSeries as IntensitySeriesBase);
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderValueLegendElement_With_Values_Contour(x, y, iW, iSizeDim2, wGrid, hGrid, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, sceni.m_palette.m_type == PaletteType.Gradient); 
                }
            }

            // The returned sprites are rendered immediately, in list order.
            if (renderedSeries != null)
            {
                foreach (A.XI sprite in renderedSeries)
                {
                    m_rd.RenderSprite(sprite);
                }
            }
        }


        /// <summary>
        /// Builds overlay sprites for surface and intensity series without drawing them. Plain dots
        /// keep the configured line colour, paletted dots take step colours, and the
        /// source-point-coloured types blend UY entries. All dot variants use legend mode with the
        /// field height shortened by half a cell.
        /// </summary>
        List<A.XI> _RenderValueLegendElement_With_Values_Contour(float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight, LineStyle Style, SurfaceWireframeType enumType,
            List<PaletteStep> Steps, int nCurrentIndex, bool bGradient)
        {
            LineStyle ls = new LineStyle(null);
            ls.m_color = Style.m_color;
            ls.m_enumPattern = Style.m_enumPattern;
            ls.m_enumJointMitering = LineJointMitering.Mitered;
            ls.m_fWidth = Style.m_fWidth;

            switch (enumType)
            {
                case SurfaceWireframeType.Dots:
                    return _RenderGridDotMatrix(true, x, y, dCellWidth, dCellHeight, dFieldWidth, dFieldHeight - dCellHeight / 2, enumType, ls.m_color, Steps, nCurrentIndex, false, false);
                case SurfaceWireframeType.DotsPaletted:
                    return _RenderGridDotMatrix(true, x, y, dCellWidth, dCellHeight, dFieldWidth, dFieldHeight - dCellHeight / 2, enumType, ls.m_color, Steps, nCurrentIndex, bGradient, false);
                case SurfaceWireframeType.DotsSourcePointColored:
                    return _RenderGridDotMatrixColored(true, x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight);
                case SurfaceWireframeType.Wireframe:
                case SurfaceWireframeType.WireframePaletted:
                    return _RenderValueLegendElement_With_Values_Contour_WithWireframes_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, enumType, Steps, nCurrentIndex, ls, bGradient);
                case SurfaceWireframeType.WireframeSourcePointColored:
                    return _RenderValueLegendElement_With_Values_Contour_WithWireframes_WireframeColored(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, enumType, ls);
                case SurfaceWireframeType.None:
                    return null;
            }
            return null;
        }


        /// <summary>
        /// Waterfall overload: each waterfall wireframe type is mapped to the matching surface
        /// routine, and any value not listed here returns null.
        /// </summary>
        List<A.XI> _RenderValueLegendElement_With_Values_Contour(float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight, LineStyle Style, WaterfallWireframeType enumType,
            List<PaletteStep> Steps, int nCurrentIndex, bool bGradient)
        {
            LineStyle ls = new LineStyle(null);
            ls.m_color = Style.m_color;
            ls.m_enumPattern = Style.m_enumPattern;
            ls.m_fWidth = Style.m_fWidth;

            // A paletted waterfall wireframe takes the colour of the current step instead of the
            // configured line colour. When nCurrentIndex is out of range, the configured colour stays.
            if (enumType == WaterfallWireframeType.WireframePaletted && nCurrentIndex < Steps.Count)
            {
                ls.m_color = Steps[nCurrentIndex].m_color;
            }

            switch (enumType)
            {
                case WaterfallWireframeType.Wireframe:
                    return _RenderValueLegendElement_With_Values_Contour_WithWireframes_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.Wireframe, Steps, nCurrentIndex, ls, bGradient);
                case WaterfallWireframeType.WireframePaletted:
                    return _RenderValueLegendElement_With_Values_Contour_WithWireframes_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.WireframePaletted, Steps, nCurrentIndex, ls, bGradient);
                case WaterfallWireframeType.WireframeSourcePointColored:
                    return _RenderValueLegendElement_With_Values_Contour_WithWireframes_WireframeColored(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.WireframeSourcePointColored, ls);
                case WaterfallWireframeType.None:
                    return null;
            }
            return null;
        }

        #region _RenderValueLegendElement_With_Values_Contour_WithColoredWireframes
        /// <summary>
        /// Source-point-coloured wireframe for a legend segment. Full-width horizontal lines each
        /// take one colour from their vertical position. Each column is then drawn as one short
        /// vertical piece per cell, coloured the same way. The field height is split into UY.Length
        /// - 1 bands, and the two UY entries around a band are blended by the position within it.
        /// </summary>
        List<A.XI> _RenderValueLegendElement_With_Values_Contour_WithWireframes_WireframeColored(float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight, SurfaceWireframeType enumType, LineStyle Style)
        {
            List<A.XI> renderedSeries = new List<A.XI>();
            // pc and mm are reassigned from UY before every line.
            Color pc = Color.Red;
            Color mm = Color.Violet;

            // Two-point buffer reused for every line.
            PointFloat[] colors = new PointFloat[2];

            //Get the top/bottom gradient from location
            int hhh = UY.Length;
            // Example: field height 30 with cells 5 high and four UY entries gives bands 10 high.
            // The line at y + 10 is still band 0 at 100 percent, and the line at y + 15 is band 1
            // at 50 percent, halfway from UY[1] to UY[2].
            float dGradDiff = dFieldHeight / (float)(hhh - 1);
            float dGradPosU = y;
            int nGradPosUPercIndex = 0;

            for (float b = y; b < y + dFieldHeight; b += dCellHeight)
            {
                // The band index only moves forward, by at most one band per row. Reading
                // UY[nGradPosUPercIndex + 1] relies on that index staying below UY.Length - 1.
                if (dGradPosU + dGradDiff < b)
                {
                    dGradPosU += dGradDiff;
                    nGradPosUPercIndex++;
                }
                double dPercentageU = (b - dGradPosU) / dGradDiff * 100.0f;
                pc = UY[nGradPosUPercIndex];
                mm = UY[nGradPosUPercIndex + 1];
                colors[0] = new PointFloat(x, b);
                colors[1] = new PointFloat(x + dFieldWidth, b);

                LineStyle ss = new LineStyle(null);
                // CalcGradient receives the fraction through the current band as a percentage from
                // 0 to 100.
                ss.m_color = ChartTools.CalcGradient(pc, mm, dPercentageU);
                ss.m_enumAntiAliasing = Style.m_enumAntiAliasing;
                ss.m_enumJointMitering = Style.m_enumJointMitering;
                ss.m_enumPattern = Style.m_enumPattern;
                ss.m_fWidth = Style.m_fWidth;
                ss.m_iPatternScale = Style.m_iPatternScale;
                renderedSeries.Add(m_rd.RenderPolylineOutline(colors, true, ss, true, false));
            }

            // Vertical lines are split per cell so that each piece takes the colour of its own
            // row; band tracking restarts for every column.
            for (float a = x; a < x + dFieldWidth; a += dCellWidth)
            {
                dGradPosU = y;
                nGradPosUPercIndex = 0;

                for (float b = y; b < y + dFieldHeight; b += dCellHeight)
                {
                    if (y + dFieldHeight < b + dCellHeight)
                        b = y + dFieldHeight - dCellHeight;
                    // A last piece that would overrun is first pulled up so it ends exactly at the
                    // field's bottom edge.
                    if (dGradPosU + dGradDiff < b)
                    {
                        dGradPosU += dGradDiff;
                        nGradPosUPercIndex++;
                    }
                    double dPercentageU = (b - dGradPosU) / dGradDiff * 100.0f;
                    pc = UY[nGradPosUPercIndex];
                    mm = UY[nGradPosUPercIndex + 1];
                    colors[0] = new PointFloat(a, b);
                    colors[1] = new PointFloat(a, b + dCellHeight);

                    LineStyle ss = new LineStyle(null);
                    ss.m_color = ChartTools.CalcGradient(pc, mm, dPercentageU);
                    ss.m_enumAntiAliasing = Style.m_enumAntiAliasing;
                    ss.m_enumJointMitering = Style.m_enumJointMitering;
                    ss.m_enumPattern = Style.m_enumPattern;
                    ss.m_fWidth = Style.m_fWidth;
                    ss.m_iPatternScale = Style.m_iPatternScale;
                    renderedSeries.Add(m_rd.RenderPolylineOutline(colors, true, ss, true, false));
                }
            }

            return renderedSeries;
        }

        #endregion //_RenderValueLegendElement_With_Values_Contour_WithColoredWireframes

        #endregion //Value legend contours

        #region Render check box

        /// <summary>
        /// Draws the entry's visibility checkbox, a square of side YV at (iPosX, iPosY), only when
        /// the legend shows checkboxes. For 3D and XY series, the check state is the series'
        /// visibility and the square is stored in mtx_visibleSwitch.mtx_bounds. Any other object
        /// gets an unchecked box and no stored bounds.
        /// </summary>
        private void _RenderValueLegendElement_WithLegend(object oSeries, int iPosX, int iPosY, int iElementIndex, LegendBoxBase legend)
        {
            if (legend.m_bShowCheckboxes)
            {
                bool bSwitchVisible = false;
                int iSwitchX = iPosX;
                int iSwitchY = iPosY;

                if (oSeries is SeriesBase3D)
                {
                    bSwitchVisible = (oSeries as SeriesBase3D).m_bVisible;
                    (oSeries as SeriesBase3D).mtx_visibleSwitch.mtx_bounds = new Rectangle(iSwitchX, iSwitchY, YV, YV);
                }
                else if (oSeries is SeriesBaseXY)
                {
                    bSwitchVisible = (oSeries as SeriesBaseXY).m_bVisible;
                    (oSeries as SeriesBaseXY).mtx_visibleSwitch.mtx_bounds = new Rectangle(iSwitchX, iSwitchY, YV, YV);
                }
                m_rd.RenderCheckBox(iSwitchX, iSwitchY, YV, 2, bSwitchVisible, legend.m_colorCheckBox, legend.m_colorCheckMark);
            }
        }

        #endregion //Render check box
        #endregion //Value Legend
        #endregion //Legend Rendering

        #region Surface contour renders

        /// <summary>
        /// Dispatcher for overlays on surface grid cells. It mirrors the legend dispatcher but
        /// forwards bForceStartBlack and passes the field and cell sizes in their own positions.
        /// The type checks run in the order shown, and only the first match is used.
        /// </summary>
        void _RenderGridContour(object oSeries, float x, float y, float dCellWidth, float dCellHeight, float dFieldWidth, float dFieldHeight, List<PaletteStep> Steps, int iIndex, bool bForceStartBlack)
        {
            List<A.XI> renderedSeries = null;

            if (oSeries is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D sceni = oSeries as SurfaceGridSeries3D;
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderGridWireframe(x, y, dFieldWidth, dFieldHeight, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, dCellWidth, dCellHeight, sceni.m_palette.m_type == PaletteType.Gradient, bForceStartBlack);
                }
            }
            else if (oSeries is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D sceni = oSeries as SurfaceMeshSeries3D;
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderGridWireframe(x, y, dFieldWidth, dFieldHeight, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, dCellWidth, dCellHeight, sceni.m_palette.m_type == PaletteType.Gradient, bForceStartBlack);
                }
            }
            else if (oSeries is WaterfallSeries3D)
            {
                WaterfallSeries3D sceni = oSeries as WaterfallSeries3D;
                if (sceni.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    // Waterfall series go through the overload that takes the cell size twice,
                    // once as the cell and once in the trailing size slots.
                    renderedSeries = _RenderGridWireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, sceni.m_lineStyleWireframe, sceni.m_wireframeStyle, Steps, iIndex, dCellWidth, dCellHeight, sceni.m_palette.m_type == PaletteType.Gradient, bForceStartBlack);
                }
            }
            else if (oSeries is IntensitySeriesBase)
            {
                IntensitySeriesBase sceni = oSeries as IntensitySeriesBase;
                if (sceni.m_wireframeType != SurfaceWireframeType.None)
                {
                    renderedSeries = _RenderGridWireframe(x, y, dFieldWidth, dFieldHeight, sceni.m_lineStyleWireframe, sceni.m_wireframeType, Steps, iIndex, dCellWidth, dCellHeight, sceni.m_palette.m_type == PaletteType.Gradient, bForceStartBlack);
                }
            }

            if (renderedSeries != null)
            {
                foreach (A.XI sprite in renderedSeries)
                {
                    m_rd.RenderSprite(sprite);
                }
            }
        }

        #region RenderGridWireframe
        /// <summary>
        /// Builds grid overlay sprites. Here y is the bottom edge and the field extends toward y -
        /// dFieldHeight. The dot variants pass y - dFieldHeight as their origin, use grid mode, and
        /// shorten the width by half a cell.
        /// </summary>
        List<A.XI> _RenderGridWireframe(float x, float y, float dFieldWidth, float dFieldHeight, LineStyle Style, SurfaceWireframeType enumType, List<PaletteStep> Steps, int nCurrentIndex,
            float dCellWidth, float dCellHeight, bool bGradient, bool bForceStartBlack)
        {
            LineStyle ls = new LineStyle(null);
            ls.m_color = Style.m_color;
            ls.m_enumPattern = Style.m_enumPattern;
            ls.m_enumJointMitering = LineJointMitering.Mitered;
            ls.m_fWidth = Style.m_fWidth;
            // Paletted lines take the current step's colour; an out-of-range index keeps the
            // configured colour.
            if (enumType == SurfaceWireframeType.WireframePaletted)
            {
                if (nCurrentIndex < Steps.Count)
                    ls.m_color = Steps[nCurrentIndex].m_color;
            }

            switch (enumType)
            {
                case SurfaceWireframeType.None:
                    return null;
                case SurfaceWireframeType.Wireframe:
                case SurfaceWireframeType.WireframePaletted:
                    return _RenderGridWireframe_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, enumType, Steps, nCurrentIndex, ls, bGradient, bForceStartBlack);
                case SurfaceWireframeType.WireframeSourcePointColored:
                    return _RenderGridWireframeColored(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, enumType, ls);
                case SurfaceWireframeType.Dots:
                    return _RenderGridDotMatrix(false, x, y - dFieldHeight, dCellWidth, dCellHeight, dFieldWidth - dCellWidth / 2, dFieldHeight, enumType, ls.m_color, Steps, nCurrentIndex, false, bForceStartBlack);
                case SurfaceWireframeType.DotsPaletted:
                    return _RenderGridDotMatrix(false, x, y - dFieldHeight, dCellWidth, dCellHeight, dFieldWidth - dCellWidth / 2, dFieldHeight, enumType, ls.m_color, Steps, nCurrentIndex, bGradient, bForceStartBlack);
                case SurfaceWireframeType.DotsSourcePointColored:
                    return _RenderGridDotMatrixColored(false, x, y - dFieldHeight, dFieldWidth - dCellWidth / 2, dFieldHeight, dCellWidth, dCellHeight);
            }
            return null;
        }


        /// <summary>
        /// Waterfall overload of the grid overlay. The paletted colour rule matches the surface
        /// version, and any type not listed, including None, returns null.
        /// </summary>
        List<A.XI> _RenderGridWireframe(float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight, LineStyle Style,
            WaterfallWireframeType enumType, List<PaletteStep> Steps, int nCurrentIndex, float dFieldWidth2, float dFieldHeight2, bool bGradient, bool bForceStartBlack)
        {
            LineStyle ls = new LineStyle(null);
            ls.m_color = Style.m_color;
            ls.m_enumPattern = Style.m_enumPattern;
            ls.m_enumJointMitering = LineJointMitering.Mitered;
            ls.m_fWidth = Style.m_fWidth;
            if (enumType == WaterfallWireframeType.WireframePaletted && nCurrentIndex < Steps.Count)
            {
                ls.m_color = Steps[nCurrentIndex].m_color;
            }

            switch (enumType)
            {
                case WaterfallWireframeType.Wireframe:
                    return _RenderGridWireframe_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.Wireframe, Steps, nCurrentIndex, ls, bGradient, bForceStartBlack);
                case WaterfallWireframeType.WireframePaletted:
                    return _RenderGridWireframe_Wireframe(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.WireframePaletted, Steps, nCurrentIndex, ls, bGradient, bForceStartBlack);
                case WaterfallWireframeType.WireframeSourcePointColored:
                    return _RenderGridWireframeColored(x, y, dFieldWidth, dFieldHeight, dCellWidth, dCellHeight, SurfaceWireframeType.WireframeSourcePointColored, ls);
            }
            return null;
        }
        #endregion //RenderGridWireframe

        #region RenderGridWireframeColored

        /// <summary>
        /// Source-point-coloured wireframe for grid cells, with the gradient running along x.
        /// Full-height vertical lines are coloured by their x position. Each row is then drawn as
        /// per-cell horizontal pieces, each coloured by the x of its left end. The field width is
        /// split into UY.Length - 1 bands, blended as in the legend version.
        /// </summary>
        List<A.XI> _RenderGridWireframeColored(float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight,
            SurfaceWireframeType enumType, LineStyle Style)
        {
            List<A.XI> renderedSeries = new List<A.XI>();

            Color pc = Color.Red;
            Color mm = Color.Violet;
                
            PointFloat[] colors = new PointFloat[2];

            float dlength = dCellWidth;
            // The whole pattern is shifted one pixel; lines run from this y to y - dFieldHeight.
            y -= 1; // 1 pixel

            int hhh = UY.Length;
            float dGradDiff = dFieldWidth / (float)(hhh-1);
            float dGradPosU = x;
            int nGradPosUPercIndex = 0;

            // Example: width 40, cells 5 wide and five UY entries give bands 10 wide. The line at
            // x + 20 is band 1 at 100 percent, and the line at x + 25 is band 2 at 50 percent,
            // halfway between UY[2] and UY[3].
            for (float a = x; a < x + dFieldWidth; a += dlength)
            {
                if (dGradPosU + dGradDiff < a)
                {
                    dGradPosU += dGradDiff;
                    nGradPosUPercIndex++;
                }
                double dPercentageU = (a - dGradPosU) / dGradDiff * 100.0f;
                // As in the legend version, reading UY[nGradPosUPercIndex + 1] relies on the band
                // index staying below UY.Length - 1.
                pc = UY[nGradPosUPercIndex];
                mm = UY[nGradPosUPercIndex+1];
                colors[0] = new PointFloat(a, y);
                colors[1] = new PointFloat(a, y - dFieldHeight);

                LineStyle ss = new LineStyle(null);
                ss.m_color = ChartTools.CalcGradient(pc, mm, dPercentageU);
                ss.m_enumAntiAliasing = Style.m_enumAntiAliasing;
                ss.m_enumJointMitering = Style.m_enumJointMitering;
                ss.m_enumPattern = Style.m_enumPattern;
                ss.m_fWidth = Style.m_fWidth;
                ss.m_iPatternScale = Style.m_iPatternScale;

                renderedSeries.Add(m_rd.RenderPolylineOutline(colors, true, ss, true, false));
            }

            // Rows start at the shifted y and step toward y - dFieldHeight while still inside the
            // field; band tracking restarts for every row.
            for (float b = y; y - dFieldHeight < b; b -= dCellHeight)
            {
                dGradPosU = x;
                nGradPosUPercIndex = 0;

                for (float a = x; a < x + dFieldWidth; a += dlength)
                {
                    if (x + dFieldWidth < a+dlength)
                        a = x + dFieldWidth - dlength;
                    // A last piece that would pass the right edge is first pulled left so it ends
                    // exactly at x + dFieldWidth.
                    if (dGradPosU + dGradDiff < a)
                    {
                        dGradPosU += dGradDiff;
                        nGradPosUPercIndex++;
                    }
                    double dPercentageU = (a - dGradPosU) / dGradDiff * 100.0f;
                    pc = UY[nGradPosUPercIndex];
                    mm = UY[nGradPosUPercIndex+1];
                    colors[0] = new PointFloat(a, b);
                    colors[1] = new PointFloat(a+dlength, b);

                    LineStyle ss = new LineStyle(null);
                    ss.m_color = ChartTools.CalcGradient(pc, mm, dPercentageU);
                    ss.m_enumAntiAliasing = Style.m_enumAntiAliasing;
                    ss.m_enumJointMitering = Style.m_enumJointMitering;
                    ss.m_enumPattern = Style.m_enumPattern;
                    ss.m_fWidth = Style.m_fWidth;
                    ss.m_iPatternScale = Style.m_iPatternScale;
                    renderedSeries.Add(m_rd.RenderPolylineOutline(colors, true, ss, true, false));
                }
            }

            return renderedSeries;
        }

        #endregion //RenderGridWireframeColored

        #region RenderGridDots
        /// <summary>
        /// Builds one point sprite with a dot at the centre of each visited cell. The buffers are
        /// sized floor(field/cell + 1) per axis, at least one each. Dots uses LineColor.
        /// DotsPaletted uses the current step colour or, with bGradient, a blend from the previous
        /// step's colour toward it that changes once per column or row.
        /// </summary>
        List<A.XI> _RenderGridDotMatrix(bool bInvertForBottom, float x, float y, float dCellWidth, float dCellHeight, float dFieldWidth, float dFieldHeight, SurfaceWireframeType enumType, Color LineColor, List<PaletteStep> Steps, int nCurrentIndex, bool bGradient, bool bForceStartBlack)
        {
            List<A.XI> renderedSeries = new List<A.XI>();

            // An index past the last step falls back to red. Step 0 has no previous colour, so its
            // gradient stays flat.
            Color pc = nCurrentIndex < Steps.Count ? Steps[nCurrentIndex].m_color : Color.Red;
            Color mm = 1 <= nCurrentIndex ? Steps[nCurrentIndex - 1].m_color : pc;

            float iGridSizeX = (int)(dFieldWidth / dCellWidth + 1.0f);
            float iGridSizeY = (int)(dFieldHeight / dCellHeight + 1.0f);

            // Example: a field 20 by 10 with cells 5 by 5 gives iGridSizeX 5 and iGridSizeY 3,
            // room for 15 points.
            int iNumberOfPoints = (int)(Math.Max(1.0f, iGridSizeX) * Math.Max(1.0f, iGridSizeY));
            // Only DotsPaletted can blend; every other type ignores bGradient.
            if (enumType != SurfaceWireframeType.DotsPaletted)
                bGradient = false;

            PointFloat[] buffy = new PointFloat[iNumberOfPoints];
            Color[] colors = new Color[iNumberOfPoints];

            // Without blending, DotsPaletted keeps the current step colour.
            Color pppp = pc;
            if (enumType == SurfaceWireframeType.Dots)
                pppp = LineColor;
            double n = 0;

            int nIndex = 0;
                   
            // Legend mode changes the blend per column. With bForceStartBlack, columns run right
            // to left, including one at a = dFieldWidth, so the blend starts from the right.
            if (bInvertForBottom)
            {
                if (bForceStartBlack)
                {
                    for (float a = dFieldWidth; 0f <= a; a -= dCellWidth)
                    {
                        if (bGradient)
                        {
                            // Column n blends n/iGridSizeX of the way. With iGridSizeX 5 the
                            // percents run 0, 20, 40 and onward, below 100 for every column
                            // visited.
                            double dcapture = (100.0 * n) / iGridSizeX;
                            pppp = ChartTools.CalcGradient(mm, pc, dcapture);
                            n += 1;
                        }

                        for (float b = 0; b < dFieldHeight; b += dCellHeight)
                        {
                            colors[nIndex] = pppp;
                            buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b + dCellHeight / 2);
                        }
                    }
                }
                else
                {
                    // Without bForceStartBlack, columns run left to right and each column's rows
                    // stop half a cell short of the field height.
                    for (float a = 0; a < dFieldWidth; a += dCellWidth)
                    {
                        if (bGradient)
                        {
                            double dcapture = (100.0 * n) / iGridSizeX;
                            pppp = ChartTools.CalcGradient(mm, pc, dcapture);
                            n += 1;
                        }

                        for (float b = 0; b < dFieldHeight - dCellHeight / 2; b += dCellHeight)
                        {
                            colors[nIndex] = pppp;
                            buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b + dCellHeight / 2);
                        }
                    }
                }
            }
            else
            {
                //Start drawing from top
                if (bForceStartBlack)
                {
                    // Grid mode with bForceStartBlack: rows run in increasing b from 0, dots sit
                    // at y + b - dCellHeight/2, and the blend changes per row over iGridSizeY.
                    for (float b = 0; b < dFieldHeight; b += dCellHeight)
                    {
                        if (bGradient)
                        {
                            double dcapture = (100.0 * n) / iGridSizeY;
                            pppp = ChartTools.CalcGradient(mm, pc, dcapture);
                            n += 1;
                        }

                        for (float a = 0; a < dFieldWidth; a += dCellWidth)
                        {
                            colors[nIndex] = pppp;
                            buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b - dCellHeight / 2);
                        }
                    }
                }
                else
                {
                    // Default grid mode: rows start at b = dFieldHeight and step back while the
                    // dot centre stays beyond y. The blend therefore begins at the row next to y +
                    // dFieldHeight, which callers pass as their bottom edge.
                    for (float b = dFieldHeight; 0 < b - dCellHeight / 2; b -= dCellHeight)
                    {
                        if (bGradient)
                        {
                            double dcapture = (100.0 * n) / iGridSizeY;
                            pppp = ChartTools.CalcGradient(mm, pc, dcapture);
                            n += 1;
                        }

                        for (float a = 0; a < dFieldWidth; a += dCellWidth)
                        {
                            colors[nIndex] = pppp;
                            buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b - dCellHeight / 2);
                        }
                    }
                }
            }

            // All dots go into one RenderPoints call, with the positions and colours in parallel
            // arrays.
            renderedSeries.Add(m_rd.RenderPoints(buffy, colors));

            return renderedSeries;
        }

        /// <summary>
        /// Dot variant of the source-point colouring, where each dot gets a UY blend instead of a
        /// step colour. In legend mode the blend follows b within each column, with bands over the
        /// field height. In grid mode it follows a within each row, with bands over the width. Band
        /// tracking restarts for every column or row.
        /// </summary>
        List<A.XI> _RenderGridDotMatrixColored(bool bInvertForBottom, float x, float y, float dFieldWidth, float dFieldHeight, float dCellWidth, float dCellHeight)
        {
            List<A.XI> renderedSeries = new List<A.XI>();
            Color pc = Color.Red;
            Color mm = Color.Violet;

            // Buffer size is worked out as in _RenderGridDotMatrix.
            float iGridSizeX = (int)(dFieldWidth / dCellWidth + 1);
            float iGridSizeY = (int)(dFieldHeight / dCellHeight + 1);

            int iNumberOfPoints = (int)(Math.Max(1.0f, iGridSizeX) * Math.Max(1.0f, iGridSizeY));

            PointFloat[] buffy = new PointFloat[iNumberOfPoints];
            Color[] colors = new Color[iNumberOfPoints];
                
            int nIndex = 0;

            int hhh = UY.Length;
            if (bInvertForBottom)
            {
                float dGradDiff = dFieldHeight / (float)(hhh-1);

                for (float a = 0; a < dFieldWidth; a += dCellWidth)
                {
                    float dGradPosU = 0;
                    int nGradPosUPercIndex = 0;

                    for (float b = 0; b < dFieldHeight - dCellHeight / 2; b += dCellHeight)
                    {
                        if (dGradPosU + dGradDiff < b)
                        {
                            dGradPosU += dGradDiff;
                            nGradPosUPercIndex++;
                        }
                        double dPercentageU = (b - dGradPosU) / dGradDiff * 100.0f;
                        pc = UY[nGradPosUPercIndex];
                        mm = UY[nGradPosUPercIndex + 1];
                        colors[nIndex] = ChartTools.CalcGradient(pc, mm, dPercentageU);
                        buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b + dCellHeight / 2);
                    }
                }
            }
            else
            {
                // Grid mode uses width-based bands, and its rows run from dFieldHeight back toward
                // 0 as in the default grid mode of _RenderGridDotMatrix.
                float dGradDiff = dFieldWidth / (float)(hhh-1);
                //Start drawing from top
                for (float b = dFieldHeight; 0 < b - dCellHeight / 2; b -= dCellHeight)
                {
                    float dGradPosU = 0;
                    int nGradPosUPercIndex = 0;

                    for (float a = 0; a < dFieldWidth; a += dCellWidth)
                    {
                        if (dGradPosU + dGradDiff < a)
                        {
                            dGradPosU += dGradDiff;
                            nGradPosUPercIndex++;
                        }
                        double dPercentageU = (a - dGradPosU) / dGradDiff * 100.0f;
                        pc = UY[nGradPosUPercIndex];
                        mm = UY[nGradPosUPercIndex + 1];
                        colors[nIndex] = ChartTools.CalcGradient(pc, mm, dPercentageU);
                        buffy[nIndex++] = new PointFloat(x + a + dCellWidth / 2, y + b - dCellHeight / 2);
                    }
                }
            }

            // All coloured dots go into a single RenderPoints call.
            renderedSeries.Add(m_rd.RenderPoints(buffy, colors));

            return renderedSeries;
        }
        #endregion //RenderGridDots

        #endregion //Surface contour renders
    }
}
