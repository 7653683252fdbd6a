/*
 * Draws a legend color band for a value-range palette and small wireframe or dot previews for
 * surface, waterfall and intensity series, as private members of LightningChart.
 * drawPointGridColorBand builds one horizontal gradient whose ColorBlend positions come from each
 * palette step's max value measured from the palette minimum. It also appends thin solid marker
 * rectangles and value labels to lists the caller owns, skipping labels that EWC reports against
 * rectangles already in use. drawWireframe picks drawWireframeSurface or drawWireframeWaterfall by
 * series type. Those copy the series line style into a temporary LineStyle and dispatch to a line
 * or dot builder, whose Graphics2DGL items drawWireframe passes to QAB.HB in list order.
 * fillSurfaceColorRect fills a rectangle once through YKD, or as a stack of bands colored from
 * consecutive LR entries.
 */
namespace Arction.Wpf.Charting
{
    #region using

    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.Charting.Series3D;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Views;
    using FontFamily = System.Windows.Media.FontFamily;

    #endregion

    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode
    {
        #region Methods
        /// <summary>
        /// Lays the palette's steps left to right across rcfComProp, each step getting width in
        /// proportion to its value span. Labels go below the band, offset by iLeft, iTop and
        /// pointofComProp. Nothing is returned: marker rectangles and their fills go to
        /// aRectKnownLineRect and aFillKnownLineColor at matching indexes, label items go to
        /// aBatchTextDrawItem, and their rectangles go to listUsedLabelRectangles. An empty
        /// listPaletteSteps throws at the first indexing. If the last step's max equals
        /// vrPalette.m_dMinValue, the double divisions below give infinity or NaN rather than an
        /// exception.
        /// </summary>
        private void drawPointGridColorBand(int iLeft, int iTop, int iHeight, object oPaletteObj, Arction.Wpf.Charting.Views.LegendBoxBase legendBox, double fLineWidth, string strNumberFormatValueRange, System.Drawing.RectangleF rcfComProp, ValueRangePalette vrPalette, System.Collections.Generic.List<PaletteStep> listPaletteSteps, PointInt pointofComProp, System.Collections.Generic.List<LegendBoxElement.LegendLabelRect> listUsedLabelRectangles, System.Collections.Generic.List<BatchTextDrawItem> aBatchTextDrawItem, System.Collections.Generic.List<System.Drawing.RectangleF> aRectKnownLineRect, System.Collections.Generic.List<Fill> aFillKnownLineColor)
        {
            // legendBoxSurf supplies the band height (m_iScaleSizeDim2) and the border width used
            // for the label margin, and it is passed to every queued label item.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legendBoxSurf = ZVC(legendBox);
            // fLeftOffset is the width of the solid marker drawn at each step boundary, and zero
            // turns markers off. An object that matches none of the type checks below keeps
            // fLineWidth.
            float fLeftOffset = (float)fLineWidth;
            int iColorbarHeight = legendBoxSurf.m_iScaleSizeDim2;
            System.Drawing.Color colorValueTextWinForms = legendBox.m_colorSeriesValue;
            System.Drawing.Font fontValueTextWinForms = legendBox.m_fontValueText.m_fontWinforms;
            // The gap between the band bottom and the label row is twice the scale border width; a
            // border of 2 gives 4 pixels.
            int iPaletteDiffVerticalMargin = legendBoxSurf.m_iScaleBorderWidth * 2;
            if (oPaletteObj is WaterfallSeries3D)
            {
                WaterfallSeries3D ws3d = oPaletteObj as WaterfallSeries3D;
                fLeftOffset = ws3d.m_contourLineStyle == ContourLineType3D.None ? 0 : (float)fLineWidth;
            }
            else if (oPaletteObj is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D sv3d = oPaletteObj as SurfaceGridSeries3D;
                fLeftOffset = sv3d.m_contourLineType == ContourLineType3D.None ? 0 : (float)fLineWidth;
            }
            else if (oPaletteObj is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D sv3d = oPaletteObj as SurfaceMeshSeries3D;
                fLeftOffset = sv3d.m_contourLineType == ContourLineType3D.None ? 0 : (float)fLineWidth;
            }
            else if (oPaletteObj is IntensitySeriesBase)
            {
                IntensitySeriesBase iSeries = oPaletteObj as IntensitySeriesBase;
                // Intensity series ignore fLineWidth. Wireframe plus contour lines gives a 2-pixel
                // marker, contour lines alone give 1, and no contour lines give 0.
                if (iSeries.m_wireframeType == SurfaceWireframeType.Wireframe
                    && iSeries.m_contourLineType != ContourLineTypeXY.None)
                {
                    fLeftOffset = 2;
                }
                else
                {
                    fLeftOffset = iSeries.m_contourLineType == ContourLineTypeXY.None ? 0 : 1;
                }
                IntensityMeshSeries.GetSurfaceMeshFillStyle(iSeries);
            }

            //Rectangle fills
            Graphics2DGL graphics2gl;
            // The helper works in batch-size mode and is fed the top-left and bottom-right corners
            // of rcfComProp as the area the gradient brush fills when it is handed to QAB.HB at
            // the end.
            graphics2gl = new Graphics2DGL(Graphics2DGL.GRPHCS_ENUM.COMPUTE_BATCH_SIZE);

            PointFloat[] aAllPointBuff = new PointFloat[]
            {               
                new PointFloat (rcfComProp.Location.X, rcfComProp.Location.Y),
                new PointFloat(rcfComProp.Right, rcfComProp.Bottom),
            };

            graphics2gl.FillBatch(aAllPointBuff);
            // iStepSize sizes the ColorBlend arrays below, and every loop index is checked against
            // it, so each step yields exactly one color and one position.
            int iStepSize = listPaletteSteps.Count;
            // The two end colors only seed the brush. The InterpolationColors assignment at the
            // end replaces them with the full per-step blend.
            System.Drawing.Drawing2D.LinearGradientBrush lgradBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                            rcfComProp,
                            listPaletteSteps[0].m_color,
                            listPaletteSteps[iStepSize - 1].m_color,
                            System.Drawing.Drawing2D.LinearGradientMode.Horizontal
                            );
            // TileFlipX mirrors the gradient if the area painted with the brush reaches past
            // rcfComProp, instead of repeating it with a hard seam.
            lgradBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            //set interpolation colors from overview palette steps
            System.Drawing.Drawing2D.ColorBlend blendColor1 = new System.Drawing.Drawing2D.ColorBlend(iStepSize);

            // fSelfX is the running left edge of the current step segment, relative to iLeft. It
            // advances by each segment width plus the marker width at the end of every loop pass.
            float fSelfX = pointofComProp.X;
            float fSelfY = pointofComProp.Y;
            float fX = iLeft + fSelfX;
            float fY = iTop + fSelfY;
            // The full value span mapped onto the band width. Example: palette minimum 0 and step
            // maxima 10, 20, 40 give a span of 40.
            double dDiffBetweenFirstandLast = (listPaletteSteps[iStepSize - 1].m_dMaxValue - vrPalette.m_dMinValue);
            double dWidth = rcfComProp.Width;
            double dValueDiff = System.Math.Abs(listPaletteSteps[0].m_dMaxValue - vrPalette.m_dMinValue);
            // The first segment width, the first step's distance from the palette minimum scaled
            // to pixels. With width 200 and the numbers above: 200 * 10 / 40 = 50.
            double dRectFillWidthF = (dWidth * dValueDiff) / dDiffBetweenFirstandLast;
            float fRectFillStartingX = (float)dRectFillWidthF;
            //draw KNOWN line z value rectangle
            if (0 < fLeftOffset)
            {
                // The first marker sits at the right end of the first segment (x + 50 in the
                // example), colored by GetSeriesColor for step 0.
                RectangleF rcF = new RectangleF(fX + fRectFillStartingX, fY, fLeftOffset, iColorbarHeight);
                Fill filRect = new Fill(null);
                filRect.m_color = GetSeriesColor(oPaletteObj, listPaletteSteps, 0);
                //palette colorband with rect. fills only
                filRect.m_enumGradientFillType = GradientFill.Solid;
                filRect.m_enumStyle = RectFillStyle.ColorOnly;

                aRectKnownLineRect.Add(rcF);
                aFillKnownLineColor.Add(filRect);
            }

            //compute color interpolation for palette color band
            {
                // dComputeBaseValue repeats the full span, and dRangeMaxMinusMin holds the palette
                // minimum, so each position is (step max - min) / span. In the example the
                // positions are 0.25, 0.5 and 1.0, and the last is 1 by construction.
                double dComputeBaseValue = listPaletteSteps[iStepSize - 1].m_dMaxValue - vrPalette.m_dMinValue;
                double dRangeMaxMinusMin = vrPalette.m_dMinValue;
                for (int iDrawRectangleIndex = 0; iDrawRectangleIndex < iStepSize; iDrawRectangleIndex++)
                {
                    blendColor1.Colors[iDrawRectangleIndex] = listPaletteSteps[iDrawRectangleIndex].m_color;
                    blendColor1.Positions[iDrawRectangleIndex] = (float)((listPaletteSteps[iDrawRectangleIndex].m_dMaxValue - dRangeMaxMinusMin) / dComputeBaseValue);
                    //value annotation text for palette range
                    string strValue = vrPalette.m_dMinValue.ToString(strNumberFormatValueRange);
                    // For later steps, the label text comes from GetPaletteValueRange for the
                    // previous step, and the segment width is the value gap between this step and
                    // the previous one. In the example: (20 - 10) * 200 / 40 = 50, then (40 - 20)
                    // * 200 / 40 = 100. Step 0 keeps the first-segment width computed above.
                    if (0 < iDrawRectangleIndex)
                    {
                        strValue = HelperClass.GetPaletteValueRange(oPaletteObj, vrPalette, iDrawRectangleIndex - 1);
                        dValueDiff = listPaletteSteps[iDrawRectangleIndex].m_dMaxValue - listPaletteSteps[iDrawRectangleIndex - 1].m_dMaxValue;
                        dRectFillWidthF = (dValueDiff * dWidth) / dDiffBetweenFirstandLast;
                        fRectFillStartingX = (float)dRectFillWidthF;
                    }
                    else
                    {
                        // GDI+ rejects InterpolationColors unless the first position is exactly 0,
                        // so step 0's computed position (0.25 in the example) is overridden here.
                        blendColor1.Positions[0] = 0;
                    }

                    //draw KNOWN line z value rectangle
                    if (0 < fLeftOffset && iDrawRectangleIndex < (iStepSize - 1))//if not last one
                    {
                        //by one side
                        RectangleF rcF = new RectangleF(iLeft + fSelfX + fRectFillStartingX, fY, fLeftOffset, iColorbarHeight);
                        Fill filRect = new Fill(null);
                        filRect.m_color = GetSeriesColor(oPaletteObj, listPaletteSteps, iDrawRectangleIndex);
                        //palette colorband with rect. fills only
                        filRect.m_enumGradientFillType = GradientFill.Solid;
                        filRect.m_enumStyle = RectFillStyle.ColorOnly;

                        aRectKnownLineRect.Add(rcF);
                        aFillKnownLineColor.Add(filRect);
                    }

                    //texts
                    System.Drawing.Rectangle rectValueTextWinForms = TV(strValue, fontValueTextWinForms);
                    // The label is centered horizontally on the current segment's left edge. On
                    // the first pass that is the band start, so the minimum label sits under the
                    // band's left end.
                    float fXLegend = (float)(iLeft + fSelfX - (rectValueTextWinForms.Width / 2.0f));
                    // The label row sits below the band by iHeight plus the border margin.
                    float fYLegend = iTop + pointofComProp.Y + iColorbarHeight + iHeight + iPaletteDiffVerticalMargin;
                    rectValueTextWinForms.Location = new System.Drawing.Point((int)fXLegend, (int)fYLegend);
                    //dont draw last
                    if (iDrawRectangleIndex < iStepSize - 1 && EWC(listUsedLabelRectangles, rectValueTextWinForms) == false)
                    {
                        //render range max value as well if this is not last one
                        bool bRenderRangeValue = iDrawRectangleIndex == 0 ? vrPalette.m_bShowMinValueLegendLabel : listPaletteSteps[iDrawRectangleIndex].m_bShowLegendLabel;
                        if (bRenderRangeValue)
                        {
                            //add also rectangle to list
                            listUsedLabelRectangles.Add(new LegendBoxElement.LegendLabelRect(strValue, rectValueTextWinForms, false));
                            BatchTextDrawItem awt = new BatchTextDrawItem(
                                                                        legendBoxSurf,
                                                                        null,
                                                                        strValue,
                                                                        new PointFloat(fXLegend, fYLegend),
                                                                        fontValueTextWinForms,
                                                                        colorValueTextWinForms,
                                                                        Alignment.NearNear,
                                                                        Alignment.NearNear,
                                                                        0,
                                                                        ref listUsedLabelRectangles[listUsedLabelRectangles.Count - 1].m_rectFRect);
                            awt.m_rectFTextMeasured = TV(strValue, fontValueTextWinForms);
                            aBatchTextDrawItem.Add(awt);
                        }
                    }
                    //draw very last text
                    else if (iDrawRectangleIndex == iStepSize - 1)
                    {
                        string strValueLast = HelperClass.GetPaletteValueRange(oPaletteObj, vrPalette, iStepSize - 1);
                        //re-position
                        System.Drawing.Rectangle rectValueTextWinForms_Extra = TV(strValueLast, fontValueTextWinForms);
                        rectValueTextWinForms_Extra.Location = new System.Drawing.Point((int)(fXLegend + fRectFillStartingX + fLeftOffset), (int)fYLegend);
                        if (listPaletteSteps[iStepSize - 1].m_bShowLegendLabel && EWC(listUsedLabelRectangles, rectValueTextWinForms) == false)
                        {
                            // A one-entry list lets EWC compare just the current label with the
                            // right-end position.
                            System.Collections.Generic.List<LegendBoxElement.LegendLabelRect> ll = new System.Collections.Generic.List<LegendBoxElement.LegendLabelRect>();
                            ll.Add(new LegendBoxElement.LegendLabelRect(strValue, rectValueTextWinForms, false));
                            if (EWC(ll, rectValueTextWinForms_Extra) == false)
                            {
                                //add also rectangle to list
                                listUsedLabelRectangles.Add(new LegendBoxElement.LegendLabelRect(strValue, rectValueTextWinForms, false));
                                BatchTextDrawItem awt = new BatchTextDrawItem(
                                                                            legendBoxSurf,
                                                                            null,
                                                                            strValue,
                                                                            new PointFloat(fXLegend, fYLegend),
                                                                            fontValueTextWinForms,
                                                                            colorValueTextWinForms,
                                                                            Alignment.NearNear,
                                                                            Alignment.NearNear,
                                                                            0, ref listUsedLabelRectangles[listUsedLabelRectangles.Count - 1].m_rectFRect);
                                awt.m_rectFTextMeasured = TV(strValue, fontValueTextWinForms);
                                aBatchTextDrawItem.Add(awt);
                            }
                        }
                    }
                    //re position
                    fSelfX += fRectFillStartingX + fLeftOffset;
                }
            }

            //max value of the palette
            //value annotation text for palette range
            if (listPaletteSteps[iStepSize - 1].m_bShowLegendLabel)
            {
                string strValue = HelperClass.GetPaletteValueRange(oPaletteObj, vrPalette, iStepSize - 1);
                //here draw only last one
                System.Drawing.Rectangle rectValueTextWinForms = TV(strValue, fontValueTextWinForms);
                listUsedLabelRectangles.Add(new LegendBoxElement.LegendLabelRect(strValue, System.Drawing.Rectangle.Empty, false));
                BatchTextDrawItem awt = new BatchTextDrawItem(
                                                            legendBoxSurf,
                                                            null,
                                                            strValue,
                                                            new PointFloat(iLeft + fSelfX - (rectValueTextWinForms.Width / 2), iTop + pointofComProp.Y + iColorbarHeight + iHeight + iPaletteDiffVerticalMargin),
                                                            fontValueTextWinForms,
                                                            colorValueTextWinForms,
                                                            Alignment.NearNear,
                                                            Alignment.NearNear,
                                                            0, ref listUsedLabelRectangles[listUsedLabelRectangles.Count - 1].m_rectFRect);
                awt.m_rectFTextMeasured = TV(strValue, fontValueTextWinForms);
                aBatchTextDrawItem.Add(awt);
            }

            // The blend is attached only after the loop has filled every color and position. The
            // brush then becomes the helper's fill, and the batch is submitted through QAB.HB.
            lgradBrush.InterpolationColors = blendColor1;
            graphics2gl.m_brushColorFill = lgradBrush;
            QAB.HB(graphics2gl, true);
        }

        /// <summary>
        /// Note the argument swap on the calls: _fXWidthStatic and _fHeightStatic become the
        /// callee's area width and depth, while _iWidth and _iHeight become its cell sizes. The
        /// gradient flag is true when the series palette type is Gradient. When the object matches
        /// no branch or its wireframe type is None, the buffer stays null and nothing is drawn.
        /// </summary>
        private void drawWireframe(object obj, float _fXofTickMark, float _fYofTickMark, float _iWidth, float _iHeight, float _fXWidthStatic, float _fHeightStatic, System.Collections.Generic.List<PaletteStep> listPaletteSteps, int iPaletteIndex)
        {
            System.Collections.Generic.List<Graphics2DGL> gShapeBuffer = null;

            if (obj is SurfaceGridSeries3D)
            {
                SurfaceGridSeries3D pObj = obj as SurfaceGridSeries3D;
                if (pObj.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    gShapeBuffer = this.drawWireframeSurface(
                                                _fXofTickMark,
                                                _fYofTickMark,
                                                _fXWidthStatic,
                                                _fHeightStatic,
                                                _iWidth,
                                                _iHeight,
                                                pObj.m_lineStyleWireframe,
                                                pObj.m_wireframeType,
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                pObj.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (obj is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D pObj = obj as SurfaceMeshSeries3D;
                if (pObj.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    gShapeBuffer = this.drawWireframeSurface(
                                                _fXofTickMark,
                                                _fYofTickMark,
                                                _fXWidthStatic,
                                                _fHeightStatic,
                                                _iWidth,
                                                _iHeight,
                                                pObj.m_lineStyleWireframe,
                                                pObj.m_wireframeType,
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                pObj.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (obj is WaterfallSeries3D)
            {
                WaterfallSeries3D pObj = obj as WaterfallSeries3D;
                if (pObj.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    gShapeBuffer = this.drawWireframeWaterfall(
                                                _fXofTickMark,
                                                _fYofTickMark,
                                                _fXWidthStatic,
                                                _fHeightStatic,
                                                _iWidth,
                                                _iHeight,
                                                pObj.m_lineStyleWireframe,
                                                pObj.m_wireframeStyle,
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                pObj.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (obj is IntensitySeriesBase)
            {
                IntensitySeriesBase iSeries = obj as IntensitySeriesBase;
                if (iSeries.m_wireframeType != SurfaceWireframeType.None)
                {
                    // Intensity series keep a 2D wireframe enum. The value ExtensionsClass.EC
                    // returns is passed where a SurfaceWireframeType3D is expected, so the same
                    // surface dispatcher serves them.
                    gShapeBuffer = this.drawWireframeSurface(
                                                _fXofTickMark,
                                                _fYofTickMark,
                                                _fXWidthStatic,
                                                _fHeightStatic,
                                                _iWidth,
                                                _iHeight,
                                                iSeries.m_lineStyleWireframe,
                                                ExtensionsClass.EC(iSeries.m_wireframeType),
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                iSeries.m_palette.m_type == PaletteType.Gradient);
                }
            }

            //if surface grid wireframe exist -> draw it now
            if (gShapeBuffer != null)
            {
                // Each returned item is submitted separately, in the order the builder appended
                // it.
                for (int i = 0; i < gShapeBuffer.Count; i++)
                {
                    QAB.HB(gShapeBuffer[i], true);
                }
            }
        }

        /// <summary>
        /// Returns waterfall wireframe style buffer, 
        /// created from wireframe color, pattern and width.
        /// </summary>
        private System.Collections.Generic.List<Graphics2DGL> drawWireframeWaterfall(
            float fXofTickMark,
            float fYofTickMark,
            float fWidthArea,
            float fDepthArea,
            float fXWidthCellSize,
            float fYWidthCellSize,
            LineStyle wireframeStyle,
            WaterfallWireframeType wireframeType,
            System.Collections.Generic.List<PaletteStep> listPaletteSteps,
            int iPaletteIndex,
            bool isGradientSurface)
        {
            // Works on a fresh LineStyle holding the series' color, pattern and width, so the
            // palette color substituted below does not change the series' own wireframe style. The
            // copy is disposed before returning.
            LineStyle lnStyleWireframe = new LineStyle(null);
            lnStyleWireframe.m_color = wireframeStyle.m_color;
            lnStyleWireframe.m_enumPattern = wireframeStyle.m_enumPattern;
            lnStyleWireframe.m_fWidth = wireframeStyle.m_fWidth;

            // For the Y-paletted style, the line color becomes the palette step at iPaletteIndex.
            if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
            {
                lnStyleWireframe.m_color = listPaletteSteps[iPaletteIndex].m_color;
            }

            System.Collections.Generic.List<Graphics2DGL> gShapeBuffer = null;
            // Waterfall wireframe styles map onto the 3D surface enum, so both builders serve
            // waterfalls. None, or any value not listed, returns null.
            switch (wireframeType)
            {
                case WaterfallWireframeType.Wireframe:
                    gShapeBuffer = this.drawSurfaceWireframeStyle3D(
                                                    fXofTickMark,
                                                    fYofTickMark,
                                                    fWidthArea,
                                                    fDepthArea,
                                                    fXWidthCellSize,
                                                    fYWidthCellSize,
                                                    SurfaceWireframeType3D.Wireframe,
                                                    listPaletteSteps,
                                                    iPaletteIndex,
                                                    lnStyleWireframe,
                                                    isGradientSurface);
                    break;

                case WaterfallWireframeType.WireframePalettedByY:
                    gShapeBuffer = this.drawSurfaceWireframeStyle3D(
                                                    fXofTickMark,
                                                    fYofTickMark,
                                                    fWidthArea,
                                                    fDepthArea,
                                                    fXWidthCellSize,
                                                    fYWidthCellSize,
                                                    SurfaceWireframeType3D.WireframePalettedByY,
                                                    listPaletteSteps,
                                                    iPaletteIndex,
                                                    lnStyleWireframe,
                                                    isGradientSurface);
                    break;

                case WaterfallWireframeType.WireframeSourcePointColored:
                    gShapeBuffer = this.drawSurfaceWireframeCV(
                                                fXofTickMark,
                                                fYofTickMark,
                                                fWidthArea,
                                                fDepthArea,
                                                fXWidthCellSize,
                                                fYWidthCellSize,
                                                SurfaceWireframeType3D.WireframeSourcePointColored,
                                                lnStyleWireframe);
                    break;

                case WaterfallWireframeType.None:
                default:
                    break;
            }

            lnStyleWireframe.Dispose();
            return gShapeBuffer;
        }

        /// <summary>
        /// Returns surface wireframe style buffer, 
        /// created from wireframe color, pattern and width.
        /// </summary>
        private System.Collections.Generic.List<Graphics2DGL> drawWireframeSurface(
            float fXofTickMark,
            float fYofTickMark,
            float fWidthArea,
            float fDepthArea,
            float fXWidthCellSize,
            float fYWidthCellSize,
            LineStyle wireframeStyle,
            SurfaceWireframeType3D wireframeType,
            System.Collections.Generic.List<PaletteStep> listPaletteSteps,
            int iPaletteIndex,
            bool isGradientSurface)
        {
            // Same temporary copy as the waterfall variant, except KBB is set to global::A.ZB.C
            // instead of being copied from the series style.
            LineStyle lnStyleWireframe = new LineStyle(null);
            lnStyleWireframe.m_color = wireframeStyle.m_color;
            lnStyleWireframe.m_enumPattern = wireframeStyle.m_enumPattern;
            lnStyleWireframe.KBB = global::A.ZB.C;
            lnStyleWireframe.m_fWidth = wireframeStyle.m_fWidth;

            System.Collections.Generic.List<Graphics2DGL> gShapeBuffer = null;
            switch (wireframeType)
            {
                case SurfaceWireframeType3D.Dots:
                    // Plain dots use the wireframe color with gradient coloring off. The depth is
                    // shortened by half a cell so rows whose center would fall past the bottom are
                    // dropped. Example: depth 110 with 25-pixel cells gives rows at 0 to 75
                    // (centers 12.5 to 87.5) instead of a fifth row centered at 112.5.
                    gShapeBuffer = this.drawItemDotsInternal(
                                                true,
                                                fXofTickMark,
                                                fYofTickMark,
                                                fXWidthCellSize,
                                                fYWidthCellSize,
                                                fWidthArea,
                                                fDepthArea - (fYWidthCellSize / 2.0f),
                                                wireframeType,
                                                lnStyleWireframe.m_color,
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                false,
                                                false);
                    break;

                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    // Both paletted dot styles pass the gradient flag, but drawItemDotsInternal
                    // clears it for anything other than DotsPalettedByY. DotsPalettedByValue
                    // therefore draws every dot in the single palette step color.
                    gShapeBuffer = this.drawItemDotsInternal(
                                                true,
                                                fXofTickMark,
                                                fYofTickMark,
                                                fXWidthCellSize,
                                                fYWidthCellSize,
                                                fWidthArea,
                                                fDepthArea - (fYWidthCellSize / 2.0f),
                                                wireframeType,
                                                lnStyleWireframe.m_color,
                                                listPaletteSteps,
                                                iPaletteIndex,
                                                isGradientSurface,
                                                false);
                    break;

                case SurfaceWireframeType3D.DotsSourcePointColored:
                    // The full depth is passed here because drawItemDotsCV trims half a cell from
                    // the depth itself in its gradient branch.
                    gShapeBuffer = this.drawItemDotsCV(
                                                true,
                                                fXofTickMark,
                                                fYofTickMark,
                                                fWidthArea,
                                                fDepthArea,
                                                fXWidthCellSize,
                                                fYWidthCellSize);
                    break;

                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.WireframePalettedByValue:
                    // All three line styles share one builder, which decides the coloring from
                    // wireframeType.
                    gShapeBuffer = this.drawSurfaceWireframeStyle3D(
                                                    fXofTickMark,
                                                    fYofTickMark,
                                                    fWidthArea,
                                                    fDepthArea,
                                                    fXWidthCellSize,
                                                    fYWidthCellSize,
                                                    wireframeType,
                                                    listPaletteSteps,
                                                    iPaletteIndex,
                                                    lnStyleWireframe,
                                                    isGradientSurface);
                    break;

                case SurfaceWireframeType3D.WireframeSourcePointColored:
                    gShapeBuffer = this.drawSurfaceWireframeCV(
                                                fXofTickMark,
                                                fYofTickMark,
                                                fWidthArea,
                                                fDepthArea,
                                                fXWidthCellSize,
                                                fYWidthCellSize,
                                                wireframeType,
                                                lnStyleWireframe);
                    break;

                case SurfaceWireframeType3D.None:
                default:
                    break;
            }

            lnStyleWireframe.Dispose();
            return gShapeBuffer;
        }

        // fXofTickMark, //left edge plot
        // fYofTickMark, //top edge plot
        private System.Collections.Generic.List<Graphics2DGL> drawSurfaceWireframeCV(
            float fXofTickMark,
            float fYofTickMark,
            float fWidthArea,
            float fDepthArea,
            float fXWidthCellSize,
            float fYWidthCellSize,
            SurfaceWireframeType3D wireframeType,
            LineStyle wireframeStyle)
        {
            // Lines are colored by depth: the depth is cut into LR.Length - 1 equal bands, and
            // inside a band the color is interpolated between the band's two LR entries by the
            // percent of the way through it. Example: depth 120 and four entries give 40-pixel
            // bands. An offset of 50 moves the base to 40 and cindex to 1, so the color is 25 %
            // from LR[1] toward LR[2]. LR needs at least two entries. The initial Red and Violet
            // are replaced before first use.
            System.Collections.Generic.List<Graphics2DGL> gShapeBuffer = new System.Collections.Generic.List<Graphics2DGL>();
            System.Drawing.Color color1 = System.Drawing.Color.Red;
            System.Drawing.Color color2 = System.Drawing.Color.Violet;
            // One two-point buffer is reused for every line. Each line gets its own LineStyle,
            // disposed right after QAB.SB takes it.
            PointFloat[] pointBuff = new PointFloat[2];

            //custom rainbow coloring to z lines
            int iRainbowIndex = LR.Length;
            float fDepthArea2 = fDepthArea / (iRainbowIndex - 1);
            float fBaseY = fYofTickMark;
            int cindex = 0;

            //compute and render color lines that stand for different Y values
            for (float iiz = fYofTickMark; iiz < fYofTickMark + fDepthArea; iiz += fYWidthCellSize)
            {
                //dimension is different !
                if ((fBaseY + fDepthArea2) < iiz)
                {
                    fBaseY += fDepthArea2;
                    cindex++;
                }

                //calculate gradient between 2 points
                double Lnp = (iiz - fBaseY);
                double Lnm = Lnp / fDepthArea2;
                double dResult = Lnm * 100;
                color1 = LR[cindex];
                color2 = LR[cindex + 1];

                //coordinates respect view
                ref PointFloat point1 = ref pointBuff[0];
                point1 = new PointFloat(fXofTickMark, iiz);
                ref PointFloat point2 = ref pointBuff[1];
                point2 = new PointFloat(fXofTickMark + fWidthArea, iiz);

                LineStyle lnStyle = new LineStyle(null);
                lnStyle.m_color = ExtensionsClass.CalculateGradient(color1, color2, dResult);
                lnStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
                lnStyle.KBB = wireframeStyle.KBB;
                lnStyle.m_enumPattern = wireframeStyle.m_enumPattern;
                lnStyle.m_fWidth = wireframeStyle.m_fWidth;
                lnStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;

                gShapeBuffer.Add(QAB.SB(pointBuff, true, lnStyle, false));

                lnStyle.Dispose();
            }

            //compute and render color lines that stand for different X values
            for (float iix = fXofTickMark; iix < fXofTickMark + fWidthArea; iix += fXWidthCellSize)
            {
                fBaseY = fYofTickMark;
                cindex = 0;
                for (float iiz = fYofTickMark; iiz < fYofTickMark + fDepthArea; iiz += fYWidthCellSize)
                {
                    //check for last tile
                    if (fYofTickMark + fDepthArea < iiz + fYWidthCellSize)
                    {
                        iiz = fYofTickMark + fDepthArea - fYWidthCellSize;
                    }

                    //dimension is different !
                    if ((fBaseY + fDepthArea2) < iiz)
                    {
                        fBaseY += fDepthArea2;
                        cindex++;
                    }

                    //calculate gradient between 2 points
                    double Lnp = (iiz - fBaseY);
                    double Lnm = Lnp / fDepthArea2;
                    double dResult = Lnm * 100;
                    color1 = LR[cindex];
                    color2 = LR[cindex + 1];

                    //coordinates respect view
                    ref PointFloat point1 = ref pointBuff[0];
                    point1 = new PointFloat(iix, iiz);
                    ref PointFloat point2 = ref pointBuff[1];
                    point2 = new PointFloat(iix, iiz + fYWidthCellSize);

                    LineStyle lnStyle = new LineStyle(null);
                    lnStyle.m_color = ExtensionsClass.CalculateGradient(color1, color2, dResult);
                    lnStyle.m_enumAntiAliasing = wireframeStyle.m_enumAntiAliasing;
                    lnStyle.KBB = wireframeStyle.KBB;
                    lnStyle.m_enumPattern = wireframeStyle.m_enumPattern;
                    lnStyle.m_fWidth = wireframeStyle.m_fWidth;
                    lnStyle.m_iPatternScale = wireframeStyle.m_iPatternScale;

                    gShapeBuffer.Add(QAB.SB(pointBuff, true, lnStyle, false));

                    lnStyle.Dispose();
                }
            }
            return gShapeBuffer;
        }

        private System.Collections.Generic.List<Graphics2DGL> drawSurfaceWireframeStyle3D(
            float fXofTickMark,
            float fYofTickMark,
            float fWidthArea,
            float fDepthArea,
            float fXWidthCellSize,
            float fYWidthCellSize,
            SurfaceWireframeType3D wireframeType,
            System.Collections.Generic.List<PaletteStep> listPaletteSteps,
            int iPaletteIndex,
            LineStyle lineStyleWireframe,
            bool isGradientSurface)
        {
            System.Collections.Generic.List<Graphics2DGL> gShapeBuffer = new System.Collections.Generic.List<Graphics2DGL>();

            // color1 is the current palette step and color2 the step before it. At index 0, color2
            // equals color1, so any gradient is flat.
            System.Drawing.Color color1 = listPaletteSteps[iPaletteIndex].m_color;
            System.Drawing.Color color2 = 1 <= iPaletteIndex ? listPaletteSteps[iPaletteIndex - 1].m_color : color1;

            if (wireframeType == SurfaceWireframeType3D.Wireframe)
            {
                // In plain Wireframe mode, gradient coloring is off and every line uses the
                // style's own color through lineStyleWireframe.
                isGradientSurface = false;//if wireframe type, then dont palette by value dimension
                color1 = lineStyleWireframe.m_color;//get color from mesh model wireframe color
            }
            else if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
            {
                // The paletted modes overwrite the color of the passed style. Both callers pass
                // their temporary copy, so the series style is left as it was.
                lineStyleWireframe.m_color = color1;
            }

            PointFloat[] pointBuff = new PointFloat[2];
            double dRectStep = 0;
            // The number of cells across the width, used as the denominator that turns a segment
            // or column index into a 0-100 gradient percent.
            double dPaletteHeightStep = fWidthArea / fXWidthCellSize;
            for (float iiz = fYofTickMark; iiz < fYofTickMark + fDepthArea; iiz += fYWidthCellSize)
            {
                if (isGradientSurface)
                {
                    dRectStep = 0;
                    // With gradient on, each row is broken into one-cell segments colored from
                    // color2 toward color1. The right end stops one pixel short of the area, and
                    // the last segment is shifted to end there. Example: width 100 and cell 25
                    // give a denominator of 4 and segments at 0, 25 and 50, then 75 moved to 74
                    // (74 to 99), with percents 0, 25, 50 and 75.
                    for (float iix = fXofTickMark; iix < fXofTickMark + fWidthArea - 1; iix += fXWidthCellSize)
                    {
                        if (fXofTickMark + fWidthArea - 1 < iix + fXWidthCellSize)
                        {
                            iix = fXofTickMark + fWidthArea - fXWidthCellSize - 1;
                        }

                        double dResult = 100 * dRectStep / dPaletteHeightStep;

                        ref PointFloat point1 = ref pointBuff[0];
                        point1 = new PointFloat(iix, iiz);
                        ref PointFloat point2 = ref pointBuff[1];
                        point2 = new PointFloat(iix + fXWidthCellSize, iiz);

                        LineStyle lnStyle = new LineStyle(null);
                        lnStyle.m_color = ExtensionsClass.CalculateGradient(color2, color1, dResult);
                        lnStyle.m_enumAntiAliasing = lineStyleWireframe.m_enumAntiAliasing;
                        lnStyle.KBB = lineStyleWireframe.KBB;
                        lnStyle.m_enumPattern = lineStyleWireframe.m_enumPattern;
                        lnStyle.m_fWidth = lineStyleWireframe.m_fWidth;
                        lnStyle.m_iPatternScale = lineStyleWireframe.m_iPatternScale;

                        gShapeBuffer.Add(QAB.SB(pointBuff, true, lnStyle, false));

                        lnStyle.Dispose();
                        dRectStep++;
                    }
                }
                else
                {
                    // Without gradient, each row is a single full-width line drawn with the shared
                    // style.
                    ref PointFloat point1 = ref pointBuff[0];
                    point1 = new PointFloat(fXofTickMark, iiz);
                    ref PointFloat point2 = ref pointBuff[1];
                    point2 = new PointFloat(fXofTickMark + fWidthArea, iiz);

                    gShapeBuffer.Add(QAB.SB(pointBuff, true, lineStyleWireframe, false));
                }
            }

            // Vertical lines span the full depth. The gradient percent restarts at 0 and rises per
            // column on the same scale as the row segments.
            dRectStep = 0;
            dPaletteHeightStep = fWidthArea / fXWidthCellSize;
            //compute and render color lines that stand for different X values
            for (float iix = fXofTickMark; iix < fXofTickMark + fWidthArea; iix += fXWidthCellSize)
            {
                ref PointFloat point1 = ref pointBuff[0];
                point1 = new PointFloat(iix, fYofTickMark);
                ref PointFloat point2 = ref pointBuff[1];
                point2 = new PointFloat(iix, fYofTickMark + fDepthArea);

                if (isGradientSurface)
                {
                    //line style override
                    LineStyle lnStyle = new LineStyle(null);
                    lnStyle.m_enumAntiAliasing = lineStyleWireframe.m_enumAntiAliasing;
                    lnStyle.KBB = lineStyleWireframe.KBB;
                    lnStyle.m_enumPattern = lineStyleWireframe.m_enumPattern;
                    lnStyle.m_fWidth = lineStyleWireframe.m_fWidth;
                    lnStyle.m_iPatternScale = lineStyleWireframe.m_iPatternScale;

                    double dResult = 100 * dRectStep / dPaletteHeightStep;
                    lnStyle.m_color = ExtensionsClass.CalculateGradient(color2, color1, dResult);
                    gShapeBuffer.Add(QAB.SB(pointBuff, true, lnStyle, false));

                    lnStyle.Dispose();
                    dRectStep++;
                }
                else
                {
                    gShapeBuffer.Add(QAB.SB(pointBuff, true, lineStyleWireframe, false));
                }
            }
            return gShapeBuffer;
        }

        // fXofTickMark, //left edge plot
        // fYofTickMark, //top edge plot
        private System.Collections.Generic.List<Graphics2DGL> drawItemDotsCV(
            bool gradientSurface,
            float fXofTickMark,
            float fYofTickMark,
            float fWidthArea,
            float fDepthArea,
            float fXWidthCellSize,
            float fYWidthCellSize)
        {
            //return list for batch items
            System.Collections.Generic.List<Graphics2DGL> glBuffer = new System.Collections.Generic.List<Graphics2DGL>();

            // The starting Red and Violet are replaced inside the loops before any use.
            System.Drawing.Color color1 = System.Drawing.Color.Red;
            System.Drawing.Color color2 = System.Drawing.Color.Violet;

            // The arrays are sized to floor(size / cell) + 1 in each direction. Example: width 100
            // with cell 25 gives 5, and depth 60 with cell 20 gives 4, so 20 slots. In that case
            // the gradient branch writes 4 columns by 3 rows, because its rows stop before depth
            // minus half a cell (50).
            int pointCount = (int)(fWidthArea / fXWidthCellSize + 1);
            float fne = (int)(fDepthArea / fYWidthCellSize + 1);
            int iPointersItems = (int)(Math.Max(1, pointCount) * Math.Max(1, fne));
            PointFloat[] pointBuff = new PointFloat[iPointersItems];
            System.Drawing.Color[] colors = new System.Drawing.Color[iPointersItems];

            int iAllC = 0;

            //custom rainbow coloring to z lines
            int iRainbowIndex = LR.Length;

            // With gradientSurface true (as drawWireframeSurface passes it), dots go column by
            // column and are colored by depth through the LR bands. Otherwise they go row by row
            // from the bottom and are colored by horizontal position through bands of width fwket.
            if (gradientSurface == true)
            {
                float fDepthArea2 = fDepthArea / (iRainbowIndex - 1);

                //compute colored dots column by column, coloring by depth
                for (float iix = 0; iix < fWidthArea; iix += fXWidthCellSize)
                {
                    float fBaseY = 0;
                    int cindex = 0;

                    for (float iiz = 0; iiz < fDepthArea - (fYWidthCellSize / 2f); iiz += fYWidthCellSize)
                    {
                        //dimension is different !
                        if ((fBaseY + fDepthArea2) < iiz)
                        {
                            fBaseY += fDepthArea2;
                            cindex++;
                        }

                        //calculate gradient between 2 points
                        double Lnp = (iiz - fBaseY);
                        double Lnm = Lnp / fDepthArea2;
                        double dResult = Lnm * 100; // in percentage
                        color1 = LR[cindex];
                        color2 = LR[cindex + 1];

                        //set color
                        colors[iAllC] = ExtensionsClass.CalculateGradient(color1, color2, dResult);

                        //coordinates respect view
                        ref PointFloat point1 = ref pointBuff[iAllC++];
                        // Each dot sits at its cell center: half a cell right of and below the
                        // cell's corner.
                        point1 = new PointFloat(
                                                fXofTickMark + iix + (fXWidthCellSize / 2f),
                                                fYofTickMark + iiz + (fYWidthCellSize / 2f)
                                                );
                    }
                }
            }
            else
            {
                //compute colored dots row by row from bottom, coloring by width
                float fwket = fWidthArea / (iRainbowIndex - 1);
                for (float iiz = fDepthArea; 0 < iiz - (fYWidthCellSize / 2f); iiz -= fYWidthCellSize)
                {
                    float fBaseX = 0;
                    int cindex = 0;

                    for (float iix = 0; iix < fWidthArea; iix += fXWidthCellSize)
                    {
                        //dimension is different !
                        if ((fBaseX + fwket) < iix)
                        {
                            fBaseX += fwket;
                            cindex++;
                        }

                        //calculate gradient between 2 points
                        double Lnp = (iix - fBaseX);
                        double Lnm = Lnp / fwket;
                        double dResult = Lnm * 100; //in percentage
                        color1 = LR[cindex];
                        color2 = LR[cindex + 1];

                        //coordinates respect view
                        colors[iAllC] = ExtensionsClass.CalculateGradient(color1, color2, dResult);
                        ref PointFloat point1 = ref pointBuff[iAllC++];
                        // Rows run upward from the bottom, so the center is half a cell above iiz
                        // rather than below it.
                        point1 = new PointFloat(
                                            fXofTickMark + iix + (fXWidthCellSize / 2f),
                                            fYofTickMark + iiz - (fYWidthCellSize / 2f)
                                            );
                    }
                }
            }

            // All dots with their per-dot colors go to QAB.OC as one call, and its result is the
            // only item in the returned list.
            glBuffer.Add(QAB.OC(pointBuff, colors));

            return glBuffer;
        }

        // fXofTickMark, //left edge plot
        // fYofTickMark, //top edge plot
        private System.Collections.Generic.List<Graphics2DGL> drawItemDotsInternal(
            bool byColumns,
            float fXofTickMark,
            float fYofTickMark,
            float fXWidthCellSize,
            float fYWidthCellSize,
            float fWidthArea,
            float fDepthArea,
            SurfaceWireframeType3D wireframeType,
            System.Drawing.Color colorWireframe,
            System.Collections.Generic.List<PaletteStep> listPaletteSteps,
            int iPaletteIndex,
            bool isGradientSurface,
            bool fromTop)
        {
            // The same palette pair as the line builder: the current step, and the previous step
            // (or the current one again at index 0).
            System.Drawing.Color color1 = listPaletteSteps[iPaletteIndex].m_color;
            System.Drawing.Color color2 = 1 <= iPaletteIndex ? listPaletteSteps[iPaletteIndex - 1].m_color : color1;

            // The counts are floor(size / cell) + 1, held as whole numbers in floats. Example:
            // width 100, cell 25 gives 5 columns, enough for the right-to-left loop's dots at 87.5,
            // 62.5, 37.5 and 12.5.
            float fColumnCount = (int)(fWidthArea / fXWidthCellSize + 1);
            float fRowCount = (int)(fDepthArea / fYWidthCellSize + 1);
            int iPointersItems = (int)(Math.Max(1, fColumnCount) * Math.Max(1, fRowCount));

            //only dots paletted by Y get gradient coloring
            if (wireframeType != SurfaceWireframeType3D.DotsPalettedByY)
            {
                isGradientSurface = false;
            }

            PointFloat[] pointBuff = new PointFloat[iPointersItems];
            System.Drawing.Color[] colors = new System.Drawing.Color[iPointersItems];

            // Dots default to the palette step color. Plain Dots use the wireframe color passed by
            // the caller.
            System.Drawing.Color colorDot = color1;
            if (wireframeType == SurfaceWireframeType3D.Dots)
            {
                colorDot = colorWireframe;
            }

            double dRectStep = 0;
            int iAllC = 0;

            // Both calls in drawWireframeSurface pass byColumns true and fromTop false, so they
            // reach this branch. Columns run from the right edge leftward while the column center
            // stays right of the left edge, and rows run downward from the top.
            if (byColumns)
            {
                //columns from right to left
                for (float iix = fWidthArea; 0 < iix - (fXWidthCellSize / 2f); iix -= fXWidthCellSize)
                {
                    if (isGradientSurface)
                    {
                        // The percent grows by 100 / fColumnCount per column from the right. With
                        // 5 columns the values are 0, 20, 40, 60, so even the leftmost column
                        // stops short of color1.
                        double dResult = 100 * dRectStep / fColumnCount;
                        colorDot = ExtensionsClass.CalculateGradient(color2, color1, dResult);
                        dRectStep++;
                    }

                    for (float iiz = 0; iiz < fDepthArea; iiz += fYWidthCellSize)
                    {
                        colors[iAllC] = colorDot;
                        ref PointFloat point1 = ref pointBuff[iAllC++];
                        point1 = new PointFloat(
                                                fXofTickMark + iix - (fXWidthCellSize / 2f),
                                                fYofTickMark + iiz + (fYWidthCellSize / 2f)
                                                );
                    }
                }
            }
            else if (fromTop)
            {
                //rows from top to bottom
                for (float iiz = 0; iiz < fDepthArea; iiz += fYWidthCellSize)
                {
                    if (isGradientSurface)
                    {
                        // Same per-line percent as the column case, with the row count as
                        // denominator, for rows laid out top to bottom.
                        double dResult = 100 * dRectStep / fRowCount;
                        colorDot = ExtensionsClass.CalculateGradient(color2, color1, dResult);
                        dRectStep++;
                    }

                    for (float iix = 0; iix < fWidthArea; iix += fXWidthCellSize)
                    {
                        colors[iAllC] = colorDot;
                        ref PointFloat point1 = ref pointBuff[iAllC++];
                        point1 = new PointFloat(
                                                fXofTickMark + iix + (fXWidthCellSize / 2f),
                                                fYofTickMark + iiz + (fYWidthCellSize / 2f)
                                                );
                    }
                }
            }
            else
            {
                //rows from bottom to top
                for (float iiz = fDepthArea; 0 < iiz - (fYWidthCellSize / 2f); iiz -= fYWidthCellSize)
                {
                    if (isGradientSurface)
                    {
                        double dResult = 100 * dRectStep / fRowCount;
                        colorDot = ExtensionsClass.CalculateGradient(color2, color1, dResult);
                        dRectStep++;
                    }

                    for (float iix = 0; iix < fWidthArea; iix += fXWidthCellSize)
                    {
                        colors[iAllC] = colorDot;
                        ref PointFloat point1 = ref pointBuff[iAllC++];
                        point1 = new PointFloat(
                                                fXofTickMark + iix + (fXWidthCellSize / 2f),
                                                fYofTickMark + iiz - (fYWidthCellSize / 2f)
                                                );
                    }
                }
            }

            // Capacity 1, since all dots go out as a single QAB.OC item.
            System.Collections.Generic.List<Graphics2DGL> glBuffer = new System.Collections.Generic.List<Graphics2DGL>(1);
            glBuffer.Add(QAB.OC(pointBuff, colors));
            return glBuffer;
        }

        /// <summary>
        /// Only SurfaceFillStyle.FromSurfacePoints is split into bands. Every other style is filled
        /// once with the given Fill.
        /// </summary>
        private void fillSurfaceColorRect(SurfaceFillStyle fillStyle, System.Drawing.RectangleF rect, Fill fill, System.Drawing.RectangleF rectSeries)
        {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                //rainbow bands, one per color pair
                float fBandHeight = rect.Height / (LR.Length - 1);
                float fBandY = rect.Y;
                for (int i = 0; i < LR.Length - 1; i++)
                {
                    RectangleF rectBand = new RectangleF(rect.X, fBandY, rect.Width, fBandHeight);
                    // The caller's Fill object itself is overwritten on every band, so after the
                    // loop it still holds the last band's color pair.
                    fill.m_color = LR[i + 1];
                    fill.m_colorGradient = LR[i];
                    YKD(rectBand, fill, true);
                    fBandY += fBandHeight;
                }
                return;
            }
            YKD(rect, fill, true);
        }

        #endregion Methods 
    }
}
