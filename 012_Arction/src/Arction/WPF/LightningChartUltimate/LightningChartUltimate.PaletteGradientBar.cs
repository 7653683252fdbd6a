/*
 * Draws the palette scale of a legend box for 3D surface, waterfall and intensity series. The
 * scale is a horizontal bar with one band per palette step, value labels centred under the band
 * boundaries, optional contour markers between bands, a wireframe overlay and a border. USC is the
 * entry point. For a paletted intensity series with a gradient palette, USC hands the bar and its
 * labels to VSC, which paints one continuous GDI+ gradient; otherwise USC fills each band itself.
 * Both paths gather contour rectangles and fills in shared lists and return label rectangles and
 * text items through the caller's lists. WSC picks an XSC overload by series type, which routes to
 * ZSC (grid lines tinted by step colors), YSC (lines colored from the UY table), or BTC and ATC
 * for dots.
 */
namespace Arction.WPF.LightningChartUltimate {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.WPF.LightningChartUltimate.Series3D;
    using Arction.WPF.LightningChartUltimate.SeriesXY;
    using Arction.WPF.LightningChartUltimate.Views;

    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode {
        /// <summary>
        /// Lays the bar out left to right from (left+offset.X, top+offset.Y). offsetX is the
        /// running pen position, so left+offsetX is the x of the next band. Label rectangles are
        /// appended to labelRects so later labels can be checked against earlier ones, and labels
        /// are appended to textItems. Neither list is cleared here, so both may already hold
        /// entries from the caller.
        /// </summary>
        private void USC(
            int left,
            int top,
            int labelOffset,
            object series,
            double contourLineWidth,
            Color baseColor,
            SurfaceFillStyle fillStyle,
            string valueFormat,
            ValueRangePalette palette,
            LegendBoxBase legendBox,
            PointInt offset,
            List<A.FH> labelRects,
            List<A.HH> textItems) {
            LegendBoxSurfaces surfaces=YWC(legendBox);
            
            float contourWidth=(float)contourLineWidth;
            float borderWidth=surfaces.m_iScaleBorderWidth;
            float scaleLength=surfaces.m_iScaleSizeDim1;
            float scaleThickness=surfaces.m_iScaleSizeDim2;
            float offsetX=offset.X;
            float offsetY=offset.Y;
            Color valueColor=legendBox.m_colorSeriesValue;
            Font valueFont=legendBox.m_fontValueText.m_fontWinforms;
            Size gridSize=surfaces.m_sizeGrid;
            
            float scaleLeft=left+offsetX;
            float scaleTop=top+offsetY;
            
            // A contour line style or type whose enum value is 0 sets contourWidth to 0. In that
            // case no contour markers are laid out and, on the gradient path, bands are not spaced
            // apart.
            if(series is WaterfallSeries3D) {
                contourWidth=(float)((int)(series as WaterfallSeries3D).m_contourLineStyle==0?0:contourLineWidth);
            } else if(series is SurfaceGridSeries3D) {
                contourWidth=(float)((int)(series as SurfaceGridSeries3D).m_contourLineType==0?0:contourLineWidth);
            } else if(series is SurfaceMeshSeries3D) {
                contourWidth=(float)((int)(series as SurfaceMeshSeries3D).m_contourLineType==0?0:contourLineWidth);
            } else if(series is IntensitySeriesBase) {
                contourWidth=(float)((int)(series as IntensitySeriesBase).m_contourLineType==0?0:contourLineWidth);
            }
            
            // Whenever the counts of BJB and m_listSteps disagree, SHD is called before the steps
            // are read from CJB.
            if(palette.BJB.Count!=palette.m_listSteps.Count) {
                palette.SHD();
            }
            
            List<PaletteStep> steps=palette.CJB;
            int stepCount=steps.Count;
            // A palette without steps draws nothing, which also keeps steps[stepCount-1] below in
            // range.
            if(stepCount<1) {
                return;
            }
            
            // valueRange spans from the palette minimum to the top of the last step, and each
            // band's width is its share of this span times the scale length. Example: min 0 with
            // step maxima 1, 2, 3, 4 gives valueRange 4.
            double valueRange=steps[stepCount-1].m_dMaxValue-palette.m_dMinValue;
            double pixelLength=surfaces.m_iScaleSizeDim1;
            
            String labelText="";
            
            Rectangle labelRect=Rectangle.Empty;
            
            // A zero or negative scale length returns with nothing drawn.
            if(pixelLength<=0) {
                return;
            }
            
            List<RectangleF> contourRects=new List<RectangleF>(5);
            List<Fill> contourFills=new List<Fill>(5);
            
            int contourCount=0;
            // The first band is measured from the palette minimum. Math.Abs keeps its width
            // non-negative even if the first maximum lies below the minimum.
            double stepRange=Math.Abs(steps[0].m_dMaxValue-palette.m_dMinValue);
            
            // Band 0's width is truncated to whole pixels, and the dropped fraction stays in
            // remainder for later bands. With a 10 px scale and the example above, 10*1/4 = 2.5
            // gives width 2 and remainder 0.5.
            double remainder=pixelLength*stepRange/valueRange;
            Single stepWidth=(int)remainder;
            
            // add remaining pixel to next
            remainder-=stepWidth;
            
            // first common part of legend box
            RectangleF stepRect=new RectangleF(scaleLeft,scaleTop,stepWidth,scaleThickness);
            LineStyle borderLine=new LineStyle(null);
            Fill stepFill=null;
            
            float gridWidth=gridSize.Width;
            float gridHeight=gridSize.Height;
            
            // Only a paletted intensity series whose own palette is of gradient type takes this
            // path, which draws one smooth gradient and returns. Every other combination falls
            // through to the stepped bands below.
            if(series is IntensitySeriesBase && fillStyle==SurfaceFillStyle.Paletted && (series as IntensitySeriesBase).m_palette.m_type==PaletteType.Gradient) {
                RectangleF gradientRect=new RectangleF(scaleLeft,scaleTop,scaleLength,scaleThickness);
                
                // VSC paints the gradient and places the min, boundary and max labels. It also
                // appends its contour rectangles and fills to contourRects and contourFills, which
                // are drawn further down.
                VSC(left,top,labelOffset,series,legendBox,contourLineWidth,valueFormat,gradientRect,palette,steps,offset,labelRects,textItems,contourRects,contourFills);
                
                IntensitySeriesBase intensitySeries=(series as IntensitySeriesBase);
                
                // A plain wireframe is covered by one WSC call spanning the whole bar with step 0.
                // Any other wireframe type is drawn band by band so each band can use its own
                // step.
                if(intensitySeries.m_wireframeType==SurfaceWireframeType.Wireframe) {
                    WSC(series,scaleLeft,scaleTop,gridWidth,gridHeight,scaleLength,scaleThickness,steps,0);
                } else {
                    // Band widths are snapped to whole pixels with the same carried remainder as
                    // the stepped path. The pen advances by each band's width plus contourWidth.
                    for(int gradientStep=0;gradientStep<stepCount;gradientStep++) {
                        if(gradientStep==0) {
                            stepRange=steps[gradientStep].m_dMaxValue-palette.m_dMinValue;
                        } else {
                            stepRange=steps[gradientStep].m_dMaxValue-steps[gradientStep-1].m_dMaxValue;
                        }
                        
                        double gradientStepWidth=stepRange*pixelLength/valueRange;
                        stepWidth=(int)gradientStepWidth;
                        gradientStepWidth-=stepWidth;
                        remainder+=gradientStepWidth;
                        if(1d<=remainder) {
                            stepWidth++;
                            remainder--;
                        }
                        // On the last band, the width is limited to the distance from the band
                        // start to the right edge of the gradient bar.
                        if((gradientStep==stepCount-1)&&(gradientRect.Right<(left+offsetX+stepWidth))) {
                            stepWidth=gradientRect.Right-left-offsetX;
                        }
                        
                        // A band that rounds to zero pixels gets no wireframe, but the pen still
                        // advances by contourWidth.
                        if(0<stepWidth) {
                            WSC(series,left+offsetX,top+offsetY,gridWidth,gridHeight,stepWidth,scaleThickness,steps,gradientStep);
                        }
                        
                        offsetX+=(stepWidth+contourWidth);
                    }
                }
                
                // Contour markers go to HSC only after the gradient and wireframe have been
                // issued.
                contourCount=contourRects.Count;
                for(int gradientContour=0;gradientContour<contourCount;gradientContour++) {
                    HSC(contourRects[gradientContour],contourFills[gradientContour],false);
                }
                
                // The border corners lie half a border width outside gradientRect on every side,
                // so the stroke surrounds the gradient rather than sitting on its edge pixels.
                borderLine=new LineStyle(null);
                borderLine.m_color=surfaces.m_scaleBorderColor;
                borderLine.m_fWidth=borderWidth;
                borderLine.m_enumPattern=LinePattern.Solid;
                borderLine.m_enumAntiAliasing=LineAntialias.None;
                borderLine.m_enumJointMitering=LineJointMitering.Mitered;
                HY.V(HY.IB(new PointFloat[]{
                            new PointFloat(gradientRect.Left-borderWidth/2f,gradientRect.Top-borderWidth/2f),
                            new PointFloat(gradientRect.Right+borderWidth/2f,gradientRect.Top-borderWidth/2f),
                            new PointFloat(gradientRect.Right+borderWidth/2f,gradientRect.Top-borderWidth/2f),
                            new PointFloat(gradientRect.Right+borderWidth/2f,gradientRect.Bottom+borderWidth/2f),
                            new PointFloat(gradientRect.Left-borderWidth/2f,gradientRect.Bottom+borderWidth/2f),
                            new PointFloat(gradientRect.Right+borderWidth/2f,gradientRect.Bottom+borderWidth/2f),
                            new PointFloat(gradientRect.Left-borderWidth/2f,gradientRect.Bottom+borderWidth/2f),
                            new PointFloat(gradientRect.Left-borderWidth/2f,gradientRect.Top-borderWidth/2f)
                },
                            true,
                            borderLine,
                            false));
                // The gradient path ends here, so none of the stepped band or label code below
                // runs for it.
                return;
            } else {
                // Stepped path: band 0 is filled with the fill GUC returns for step 0 and drawn
                // through CTC. The WSC call that follows spans the full scale length using step 0.
                stepFill=GUC(fillStyle,palette,steps,baseColor,0,true,false);
                CTC(fillStyle,stepRect,stepFill,stepRect);
                
                WSC(series,scaleLeft,scaleTop,gridWidth,gridHeight,(float)pixelLength,scaleThickness,steps,0);
            }
            
            // Labels sit below the bar by labelOffset plus twice the scale border width.
            int labelMargin=surfaces.m_iScaleBorderWidth*2;
            // scale labeling
            labelText=XWC(series,palette.m_dMinValue);
            
            // Only the width of the rectangle from HY.WB is used to centre the label on the bar's
            // left edge. Its location is then replaced by the computed label position.
            labelRect=(HY.WB(labelText,valueFont));
            
            Single labelY=scaleTop+labelOffset+scaleThickness+labelMargin;
            Single labelX=scaleLeft-labelRect.Width/2f;
            
            labelRect.Location=new Point((int)(labelX),(int)(labelY));
            
            // The minimum label is added with no DXC check and is gated only by
            // m_bShowMinValueLegendLabel.
            if(palette.m_bShowMinValueLegendLabel) {
                labelRects.Add(new A.FH(labelText,labelRect));
                A.HH minLabel=new A.HH(surfaces,null,labelText,new PointFloat(labelX,labelY),valueFont,valueColor,Alignment.Far,
                    Alignment.Far,0d,ref labelRects[labelRects.Count-1].B);
                minLabel.J=(HY.WB(labelText,valueFont));
                textItems.Add(minLabel);
            }
            
            // Moves the pen to the end of band 0 using the truncated width computed before the
            // branch.
            offsetX+=stepWidth;
            
            Single stepX=left+offsetX;
            
            // layers, first layer is after min label
            if(0<contourWidth) {
                // Contour markers sit inside a band's right edge. This rectangle is contourWidth
                // wide and ends exactly at stepX, the end of band 0, and its color comes from OXC
                // for step 0.
                RectangleF firstContourRect=new RectangleF(stepX-contourWidth,scaleTop,contourWidth,scaleThickness);
                
                contourRects.Add(firstContourRect);
                Fill firstContourFill=new Fill(null);
                firstContourFill.m_color=OXC(series,steps,0);
                firstContourFill.m_enumStyle=RectFillStyle.ColorOnly;
                firstContourFill.m_enumGradientFillType=GradientFill.Solid;
                contourFills.Add(firstContourFill);
                
            }
            
            // Worked example, 10 px over 0..4 with one unit per step: band 1 is 2.5, giving 2 with
            // remainder reaching 1.0, so it becomes 3 and remainder drops to 0. Band 2 is 2 with
            // remainder 0.5, and band 3 is 3. The widths 2+3+2+3 total the 10 px scale length.
            for(int stepIndex=1;stepIndex<stepCount;stepIndex++) {
                stepRange=steps[stepIndex].m_dMaxValue-steps[stepIndex-1].m_dMaxValue;
                
                double exactWidth=stepRange*pixelLength/valueRange;
                stepWidth=(int)exactWidth;
                exactWidth-=stepWidth;
                remainder+=exactWidth;
                if(1d<=remainder) {
                    stepWidth++;
                    remainder--;
                }
                
                stepX=left+offsetX;
                
                stepRect=(new RectangleF(stepX,scaleTop,stepWidth,scaleThickness));
                
                // Each band gets its own fill from GUC for its step index and a wireframe limited
                // to that band's x and width.
                stepFill=GUC(fillStyle,palette,steps,baseColor,stepIndex,true,false);
                CTC(fillStyle,stepRect,stepFill,stepRect);
                
                WSC(series,stepX,scaleTop,gridWidth,gridHeight,stepWidth,scaleThickness,steps,stepIndex);
                
                // layer
                if(0<contourWidth&&stepIndex<stepCount-1) {
                    RectangleF contourRect=new RectangleF(stepX+stepWidth-contourWidth,scaleTop,contourWidth,scaleThickness);
                    
                    contourRects.Add(contourRect);
                    Fill contourFill=new Fill(null);
                    contourFill.m_color=OXC(series,steps,stepIndex);
                    contourFill.m_enumStyle=RectFillStyle.ColorOnly;
                    contourFill.m_enumGradientFillType=GradientFill.Solid;
                    contourFills.Add(contourFill);
                    
                }
                
                // A band's left edge is labelled with the maximum of the previous step, the value
                // where the previous band ends.
                labelText=XWC(series,steps[stepIndex-1].m_dMaxValue);
                
                labelRect=(HY.WB(labelText,valueFont));
                
                labelX=stepX-labelRect.Width/2f;
                labelRect.Location=new Point((int)(labelX),(int)(labelY));
                
                // Boundary labels before the last band are kept only when DXC returns false for
                // the new rectangle against those already collected, and only if the previous
                // step's m_bShowLegendLabel is set.
                if((stepIndex<stepCount-1)&&(!DXC(labelRects,labelRect))) {
                    
                    if(steps[stepIndex-1].m_bShowLegendLabel) {
                        labelRects.Add(new A.FH(labelText,labelRect));
                        A.HH stepLabel=new A.HH(surfaces,null,labelText,new PointFloat(labelX,labelY),valueFont,valueColor,Alignment.Far,
                            Alignment.Far,0d,ref labelRects[labelRects.Count-1].B);
                        stepLabel.J=(HY.WB(labelText,valueFont));
                        textItems.Add(stepLabel);
                    }
                    
                } else if(stepIndex==stepCount-1) {
                    // The last band's left-edge label needs the last step's flag and a false DXC
                    // against all collected labels. It also needs a false DXC, through a one-item
                    // list, between itself and maxRect, the max label's box placed at labelX plus
                    // the last band's width.
                    string maxText = XWC(series, steps[stepCount - 1].m_dMaxValue);
                    Rectangle maxRect = HY.WB(maxText,valueFont);
                    maxRect.Location = new Point((int)(labelX + stepWidth), (int)labelY);
                    if(steps[stepCount - 1].m_bShowLegendLabel && ! DXC(labelRects, labelRect)) {
                        List<A.FH> lastLabel = new List<A.FH>();
                        lastLabel.Add(new A.FH(labelText, labelRect));
                        if(! DXC(lastLabel, maxRect)) {
                            labelRects.Add(new A.FH(labelText, labelRect));
                            A.HH lastStepLabel = new A.HH(surfaces, null, labelText, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far,
                                         Alignment.Far, 0d, ref labelRects[labelRects.Count - 1].B);
                            lastStepLabel.J = (HY.WB(labelText, valueFont));
                            textItems.Add(lastStepLabel);
                        }
                    }
                }
                
                offsetX+=stepWidth;
                
                
            } // end for each value inside steps
            
            // stepX is now the bar's right end: left+offset.X plus the sum of all band widths.
            stepX=left+offsetX;
            
            // max
            if(steps[stepCount-1].m_bShowLegendLabel) {
                labelText=XWC(series,steps[stepCount-1].m_dMaxValue);
                
                labelRect=(HY.WB(labelText,valueFont));
                
                labelRects.Add(new A.FH(labelText,Rectangle.Empty));
                A.HH maxLabel=new A.HH(surfaces,null,labelText,new PointFloat(stepX-labelRect.Width/2,top+offset.Y+labelOffset+scaleThickness+labelMargin),valueFont,valueColor,Alignment.Far,
                    Alignment.Far,0d,ref labelRects[labelRects.Count-1].B);
                maxLabel.J=(HY.WB(labelText,valueFont));
                textItems.Add(maxLabel);
            }
            
            // Contour markers from before and inside the loop are handed to HSC after every band
            // fill has been issued.
            contourCount=contourRects.Count;
            
            for(int contourIndex=0;contourIndex<contourCount;contourIndex++) {
                HSC(contourRects[contourIndex],contourFills[contourIndex],false);
            }
            
            // legend box border
            // with respect to scale border width
            Single x0=scaleLeft-borderWidth/2f;
            Single y0=scaleTop-borderWidth/2f;
            Single x1=stepX+borderWidth/2f;
            Single y1=scaleTop+scaleThickness+borderWidth/2f;
            
            borderLine.m_color=surfaces.m_scaleBorderColor;
            borderLine.m_fWidth=borderWidth;
            borderLine.m_enumPattern=LinePattern.Solid;
            borderLine.m_enumAntiAliasing=LineAntialias.None;
            borderLine.m_enumJointMitering=LineJointMitering.Mitered;
            // Points are listed in pairs: top, right, bottom and left edges. The top and bottom
            // pairs reach a further half border width beyond x0 and x1 so the corners are covered.
            HY.V(HY.IB(new PointFloat[]{
                        new PointFloat(x0-borderWidth/2f,y0),new PointFloat(x1+borderWidth/2f,y0),
                        new PointFloat(x1,y0),
                        new PointFloat(x1,y1),              // right line
                        new PointFloat(x0-borderWidth/2f,y1),new PointFloat(x1+borderWidth/2f,y1),
                        new PointFloat(x0,y1),
                        new PointFloat(x0,y0)             // left line
            },
                        true,
                        borderLine,
                        false));
        }
        
        /// <summary>
        /// Paints the gradient form of the bar as one LinearGradientBrush over gradientRect and
        /// places its labels and contour markers. Band widths stay fractional because no band is
        /// filled on its own. offsetX and contourWidth are local, so USC's pen position is not
        /// moved.
        /// </summary>
        private void VSC(
            int left,
            int top,
            int labelOffset,
            object series,
            LegendBoxBase legendBox,
            double contourLineWidth,
            string valueFormat,
            RectangleF gradientRect,
            ValueRangePalette palette,
            List<PaletteStep> steps,
            PointInt offset,
            List<A.FH> labelRects,
            List<A.HH> textItems,
            List<System.Drawing.RectangleF> contourRects,
            List<Fill> contourFills)
        {
            LegendBoxSurfaces surfaces=YWC(legendBox);
            
            float contourWidth=(float)contourLineWidth;
            float scaleThickness=surfaces.m_iScaleSizeDim2;
            Color valueColor=legendBox.m_colorSeriesValue;
            Font valueFont=legendBox.m_fontValueText.m_fontWinforms;
            
            int labelMargin=surfaces.m_iScaleBorderWidth*2;
            
            // For intensity series, contourLineWidth is not used here. A wireframe with a non-zero
            // contour type gives a fixed 2 px marker; otherwise the marker is 1 px, or 0 when the
            // contour type is 0.
            if(series is WaterfallSeries3D) {
                WaterfallSeries3D waterfall=series as WaterfallSeries3D;
                contourWidth=(float)((int)waterfall.m_contourLineStyle==0?0:contourLineWidth);
            } else if(series is SurfaceGridSeries3D) {
                SurfaceGridSeries3D grid=series as SurfaceGridSeries3D;
                contourWidth=(float)((int)grid.m_contourLineType==0?0:contourLineWidth);
            } else if(series is SurfaceMeshSeries3D) {
                SurfaceMeshSeries3D mesh=series as SurfaceMeshSeries3D;
                contourWidth=(float)((int)mesh.m_contourLineType==0?0:contourLineWidth);
            } else if(series is IntensitySeriesBase) {
                IntensitySeriesBase intensity=series as IntensitySeriesBase;
                if(intensity.m_wireframeType==SurfaceWireframeType.Wireframe && (int)intensity.m_contourLineType!=0) {
                    contourWidth=2f;
                } else {
                    contourWidth=(float)((int)intensity.m_contourLineType==0?0:1);
                }
                IntensityMeshSeries.GetSurfaceMeshFillStyle(intensity);
            }
            
            // The shape receives the two corners of gradientRect. The brush is assigned and the
            // shape passed to HY.V only after the loop has filled the blend.
            A.XG gradientShape=new A.XG(A.XG.WG.H);
            PointFloat[] corners=new PointFloat[2];
            
            corners[0]=(new PointFloat(gradientRect.Location.X,gradientRect.Location.Y));
            corners[1]=(new PointFloat((gradientRect.Right),(gradientRect.Bottom)));
            gradientShape.M(corners);
            
            int stepCount=steps.Count;
            
            // Angle 0 makes the gradient run left to right. The start and end colors are
            // superseded by InterpolationColors set at the end, and TileFlipX mirrors the pattern
            // beyond the rectangle.
            System.Drawing.Drawing2D.LinearGradientBrush brush=new System.Drawing.Drawing2D.LinearGradientBrush(
                gradientRect,
                steps[0].m_color,
                steps[stepCount-1].m_color,
                0.0f);
            brush.WrapMode=System.Drawing.Drawing2D.WrapMode.TileFlipX;
            // The blend has one entry per step. GDI+ requires InterpolationColors positions to
            // start at 0 and end at 1; the loop forces entry 0 to 0, and the last entry is
            // (lastMax - min)/range, which is exactly 1.
            System.Drawing.Drawing2D.ColorBlend blend=new System.Drawing.Drawing2D.ColorBlend(stepCount);
            
            Single offsetX=offset.X;
            Single offsetY=offset.Y;
            
            Single scaleLeft=left+offsetX;
            Single scaleTop=top+offsetY;
            
            double valueRange=steps[stepCount-1].m_dMaxValue-palette.m_dMinValue;
            double pixelLength=gradientRect.Width;
            double stepRange=Math.Abs(steps[0].m_dMaxValue-palette.m_dMinValue);
            
            // Band 0's width, kept fractional, places the first contour marker at that band's
            // right end.
            double exactWidth=pixelLength*stepRange/valueRange;
            Single stepWidth=(float)exactWidth;
            
            if(0f<contourWidth) {
                RectangleF contourRect=new RectangleF(scaleLeft+stepWidth,scaleTop,contourWidth,scaleThickness);
                Fill contourFill=new Fill(null);
                contourFill.m_color=OXC(series,steps,0);
                contourFill.m_enumGradientFillType=GradientFill.Solid;
                contourFill.m_enumStyle=RectFillStyle.ColorOnly;
                contourRects.Add(contourRect);
                contourFills.Add(contourFill);
                
            }
            
            double blendRange=steps[stepCount-1].m_dMaxValue-palette.m_dMinValue;
            double minValue=palette.m_dMinValue;
            
            string labelText=null;
            
            // Example: min 0 with step maxima 1, 2, 3, 4 gives positions 0 (forced), 0.5, 0.75 and
            // 1.0, so each step's color is reached at the top of its step.
            for(int stepIndex=0;stepIndex<stepCount;stepIndex++) {
                blend.Colors[stepIndex]=steps[stepIndex].m_color;
                blend.Positions[stepIndex]=(float)((steps[stepIndex].m_dMaxValue-minValue)/blendRange);
                
                // Index 0 labels the palette minimum by formatting it with valueFormat. Later
                // indexes use XWC on the previous step's maximum, which is the value at that
                // band's left edge.
                labelText=palette.m_dMinValue.ToString(valueFormat);
                
                if(0<stepIndex) {
                    labelText=XWC(series,steps[stepIndex-1].m_dMaxValue);
                    
                    stepRange=steps[stepIndex].m_dMaxValue-steps[stepIndex-1].m_dMaxValue;
                    double width=stepRange*pixelLength/valueRange;
                    stepWidth=(float)width;
                } else {
                    blend.Positions[0]=0f;
                }
                
                // Markers follow each band except the last, at left+offsetX+stepWidth just right
                // of the band. The pen later steps over the marker as well.
                if(0f<contourWidth&&stepIndex<stepCount-1) {
                    RectangleF stepContourRect=new RectangleF(left+offsetX+stepWidth,scaleTop,contourWidth,scaleThickness);
                    Fill stepContourFill=new Fill(null);
                    stepContourFill.m_color=OXC(series,steps,stepIndex);
                    stepContourFill.m_enumGradientFillType=GradientFill.Solid;
                    stepContourFill.m_enumStyle=RectFillStyle.ColorOnly;
                    contourRects.Add(stepContourRect);
                    contourFills.Add(stepContourFill);
                    
                }
                
                Rectangle labelRect=(HY.WB(labelText,valueFont));
                
                // Labels are centred on the band's left edge using the width of the HY.WB
                // rectangle.
                Single labelX=left+offsetX-labelRect.Width/2f;
                Single labelY=top+offset.Y+labelOffset+scaleThickness+labelMargin;
                labelRect.Location=new Point((int)(labelX),(int)(labelY));
                
                 
                // Labels before the last index need DXC to return false. Index 0 is gated by
                // m_bShowMinValueLegendLabel, and later indexes by the current step's
                // m_bShowLegendLabel.
                if((stepIndex<stepCount-1)&&(!DXC(labelRects,labelRect))) {
                    bool showLabel=false;
                    if(stepIndex==0)
                        showLabel=palette.m_bShowMinValueLegendLabel;
                    else
                        showLabel=steps[stepIndex].m_bShowLegendLabel;
                    
                    if(showLabel) {
                        labelRects.Add(new A.FH(labelText, labelRect));
                        A.HH stepLabel=new A.HH(surfaces,null,labelText,new PointFloat(labelX,labelY),valueFont,valueColor,Alignment.Far,
                            Alignment.Far,0d,ref labelRects[labelRects.Count-1].B);
                        stepLabel.J=(HY.WB(labelText,valueFont));
                        textItems.Add(stepLabel);
                    }
                } else if(stepIndex==stepCount-1) {
                   String maxText = XWC(series, steps[stepCount - 1].m_dMaxValue);
                    Rectangle maxRect = HY.WB(maxText,valueFont);
                    // At the last index, the label is also tested against the max label's expected
                    // box at labelX plus the band and marker width, and is dropped if DXC flags
                    // it.
                    maxRect.Location = new Point((int)(labelX + stepWidth + contourWidth), (int)labelY);
                    if(steps[stepCount - 1].m_bShowLegendLabel && ! DXC(labelRects, labelRect)) {
                        List<A.FH> lastLabel = new List<A.FH>();
                        lastLabel.Add(new A.FH(labelText, labelRect));
                        if(! DXC(lastLabel, maxRect)) {
                            labelRects.Add(new A.FH(labelText, labelRect));
                            A.HH lastStepLabel = new A.HH(surfaces, null, labelText, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far,
                                         Alignment.Far, 0d, ref labelRects[labelRects.Count - 1].B);
                            lastStepLabel.J = (HY.WB(labelText, valueFont));
                            textItems.Add(lastStepLabel);
                        }
                    }
                }
                
                // Stepping over band plus marker keeps the labels aligned with the marker gaps.
                // After the loop, left+offsetX is where the max label is centred.
                offsetX+=stepWidth + contourWidth;
                
                
            }
            
            // max
            if(steps[stepCount-1].m_bShowLegendLabel) {
                labelText=XWC(series,steps[stepCount-1].m_dMaxValue);
                
                Rectangle maxLabelRect=(HY.WB(labelText,valueFont));
                
                labelRects.Add(new A.FH(labelText,Rectangle.Empty));
                A.HH maxLabel=new A.HH(surfaces,null,labelText,new PointFloat(
                            left+offsetX-maxLabelRect.Width/2,
                            top+offset.Y+labelOffset+scaleThickness+labelMargin),
                        valueFont,valueColor,Alignment.Far,Alignment.Far,0d,
                        ref labelRects[labelRects.Count-1].B);
                maxLabel.J=(HY.WB(labelText,valueFont));
                textItems.Add(maxLabel);
            }
            
            brush.InterpolationColors=(blend);
            gradientShape.G=brush;
            HY.V(gradientShape);
        }
        
        /// <summary>
        /// Draws a wireframe over one band or over the whole bar for surface grid, surface mesh,
        /// waterfall and intensity series. Each type's wireframe enum and line style select the XSC
        /// overload. A type of None, or any other series type, draws nothing; otherwise each
        /// returned shape is passed to HY.V in order.
        /// </summary>
        private void WSC(object series,float x,float y,float gridWidth,float gridHeight,float width,float height,List<PaletteStep> steps,int stepIndex) {
            List<A.XG> shapes=null;
            if(series is SurfaceGridSeries3D) {
                SurfaceGridSeries3D grid=series as SurfaceGridSeries3D;
                if(grid.m_wireframeType!=SurfaceWireframeType.None)
                    shapes=XSC(x,y,width,height,gridWidth,gridHeight,grid.m_lineStyleWireframe,grid.m_wireframeType,steps,stepIndex,grid.m_palette.m_type==PaletteType.Gradient);
            } else if(series is SurfaceMeshSeries3D) {
                SurfaceMeshSeries3D mesh=series as SurfaceMeshSeries3D;
                if(mesh.m_wireframeType!=SurfaceWireframeType.None)
                    shapes=XSC(x,y,width,height,gridWidth,gridHeight,mesh.m_lineStyleWireframe,mesh.m_wireframeType,steps,stepIndex,mesh.m_palette.m_type==PaletteType.Gradient);
            } else if(series is WaterfallSeries3D) {
                WaterfallSeries3D waterfall=series as WaterfallSeries3D;
                if(waterfall.m_wireframeStyle!=WaterfallWireframeType.None)
                    shapes=XSC(x,y,width,height,gridWidth,gridHeight,waterfall.m_lineStyleWireframe,waterfall.m_wireframeStyle,steps,stepIndex,waterfall.m_palette.m_type==PaletteType.Gradient);
            }else if(series is IntensitySeriesBase) {
                IntensitySeriesBase intensity=series as IntensitySeriesBase;
                if(intensity.m_wireframeType!=SurfaceWireframeType.None)
                    shapes=XSC(x,y,width,height,gridWidth,gridHeight,intensity.m_lineStyleWireframe,intensity.m_wireframeType,steps,stepIndex,intensity.m_palette.m_type==PaletteType.Gradient);
            }
            
            if(shapes!=null) {
                int shapeCount=shapes.Count;
                for(int shapeIndex=0;shapeIndex<shapeCount;shapeIndex++) {
                    HY.V(shapes[shapeIndex]);
                }
            }
        }
        
        /// <summary>
        /// Waterfall overload. It copies color, pattern and width into a fresh LineStyle, so
        /// changing the color for the paletted type leaves the series' own style untouched.
        /// Waterfall types are mapped onto the surface wireframe enum for ZSC or YSC, and any other
        /// type returns null, which WSC treats as nothing to draw.
        /// </summary>
        private List<A.XG> XSC(float x,float y,float width,float height,float gridWidth,float gridHeight, LineStyle wireframeStyle, WaterfallWireframeType wireframeType,
                                List<PaletteStep> steps, int stepIndex, bool gradient) {
            LineStyle lineStyle=new LineStyle(null);
            lineStyle.m_color=wireframeStyle.m_color;
            lineStyle.m_enumPattern=wireframeStyle.m_enumPattern;
            lineStyle.m_fWidth=wireframeStyle.m_fWidth;
            
            if(wireframeType==WaterfallWireframeType.WireframePaletted) {
                lineStyle.m_color=steps[stepIndex].m_color;
            }
            
            switch(wireframeType) {
            case WaterfallWireframeType.Wireframe:
                return ZSC(x,y,width,height,gridWidth,gridHeight,SurfaceWireframeType.Wireframe,steps,stepIndex,lineStyle,gradient);
            case WaterfallWireframeType.WireframePaletted:
                return ZSC(x,y,width,height,gridWidth,gridHeight,SurfaceWireframeType.WireframePaletted,steps,stepIndex,lineStyle,gradient);
            case WaterfallWireframeType.WireframeSourcePointColored:
                return YSC(x,y,width,height,gridWidth,gridHeight,SurfaceWireframeType.WireframeSourcePointColored,lineStyle);
            default:
                return null;
            }
        }
        
        /// <summary>
        /// Surface overload: routes a mitered copy of the series line style by type. Dot types go
        /// to BTC with the height reduced by half a grid cell, and only DotsPaletted passes the
        /// gradient flag through. Source-colored dots go to ATC, source-colored lines go to YSC,
        /// and plain or paletted wireframes go to ZSC.
        /// </summary>
        private List<A.XG> XSC(float x,float y,float width,float height,float gridWidth,float gridHeight, LineStyle wireframeStyle,SurfaceWireframeType wireframeType,
                                List<PaletteStep> steps,int stepIndex, bool gradient)
        {
            LineStyle lineStyle=new LineStyle(null);
            lineStyle.m_color=wireframeStyle.m_color;
            lineStyle.m_enumPattern=wireframeStyle.m_enumPattern;
            lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
            lineStyle.m_fWidth=wireframeStyle.m_fWidth;
            
            switch(wireframeType) {
            case SurfaceWireframeType.Dots:
                return BTC(true,x,y,gridWidth,gridHeight,width,height-gridHeight/2f,wireframeType,lineStyle.m_color,steps,stepIndex,false,false);
            case SurfaceWireframeType.DotsPaletted:
                return BTC(true,x,y,gridWidth,gridHeight,width,height-gridHeight/2f,wireframeType,lineStyle.m_color,steps,stepIndex,gradient,false);
            case SurfaceWireframeType.DotsSourcePointColored:
                return ATC(true,x,y,width,height,gridWidth,gridHeight);
            case SurfaceWireframeType.Wireframe:
            case SurfaceWireframeType.WireframePaletted:
                return ZSC(x,y,width,height,gridWidth,gridHeight,wireframeType,steps,stepIndex,lineStyle,gradient);
            case SurfaceWireframeType.WireframeSourcePointColored:
                return YSC(x,y,width,height,gridWidth,gridHeight,wireframeType,lineStyle);
            default:
                return null;
            }
        }
        
        /// <summary>
        /// Colors grid lines by vertical position from the UY table. The height is split into
        /// UY.Length-1 equal bands, and a line's color is interpolated between UY[band] and
        /// UY[band+1] by its percent through that band, on a 0 to 100 scale. Vertical lines are cut
        /// into gridHeight segments so each segment gets its own color.
        /// </summary>
        private List<A.XG> YSC(float x,float y,float width,float height,float gridWidth,float gridHeight,SurfaceWireframeType wireframeType,
                                 LineStyle lineStyle)
        {
            List<A.XG> shapes=new List<A.XG>();
            
            Color startColor=Color.Red;
            Color endColor=Color.Violet;
            
            PointFloat[] points=new PointFloat[2];
            
            int colorCount=UY.Length;
            
            float bandHeight=height/(colorCount-1);
            
            float bandStart=y;
            int band=0;
            for(Single lineY=y;lineY<(y+height);lineY+=gridHeight) {
                // band advances at most once per line, when the line passes the end of the current
                // band. Example: height 20 with five colors gives bandHeight 5, and a line at y+7
                // moves to band 1 at bandStart y+5 with percent (7-5)/5*100 = 40.
                if((bandStart+bandHeight)<lineY) {
                    bandStart+=bandHeight;
                    band++;
                }
                Double percent=((lineY-bandStart)/bandHeight*100);
                startColor=UY[band];
                endColor=UY[band+1];
                
                points[0]=(new PointFloat(x,lineY));
                points[1]=(new PointFloat((x+width),lineY));
                
                LineStyle horizontalStyle=new LineStyle(null);
                horizontalStyle.m_color=ChartTools.CalcGradient(startColor,endColor,percent);
                horizontalStyle.m_enumAntiAliasing=lineStyle.m_enumAntiAliasing;
                horizontalStyle.m_enumJointMitering=lineStyle.m_enumJointMitering;
                horizontalStyle.m_enumPattern=lineStyle.m_enumPattern;
                horizontalStyle.m_fWidth=lineStyle.m_fWidth;
                horizontalStyle.m_iPatternScale=lineStyle.m_iPatternScale;
                shapes.Add(HY.IB(points,true,horizontalStyle,false));
            }
            
            for(Single lineX=x;lineX<(x+width);lineX+=gridWidth) {
                bandStart=y;
                band=0;
                for(Single segmentY=y;segmentY<(y+height);segmentY+=gridHeight) {
                    // The last segment of a column is pulled back so it ends exactly at y+height.
                    // The next increment then reaches y+height and ends the loop.
                    if(y+height<segmentY+gridHeight){
                        segmentY=(y+height)-gridHeight;
                    }
                    if((bandStart+bandHeight)<segmentY) {
                        bandStart+=bandHeight;
                        band++;
                    }
                    
                    Double segmentPercent=((segmentY-bandStart)/bandHeight*100);
                    
                    
                    startColor=UY[band];
                    endColor=UY[band+1];
                    
                    points[0]=(new PointFloat(lineX,segmentY));
                    points[1]=(new PointFloat(lineX,segmentY+gridHeight));
                    
                    LineStyle verticalStyle=new LineStyle(null);
                    verticalStyle.m_color=ChartTools.CalcGradient(startColor,endColor,segmentPercent);
                    verticalStyle.m_enumAntiAliasing=lineStyle.m_enumAntiAliasing;
                    verticalStyle.m_enumJointMitering=lineStyle.m_enumJointMitering;
                    verticalStyle.m_enumPattern=lineStyle.m_enumPattern;
                    verticalStyle.m_fWidth=lineStyle.m_fWidth;
                    verticalStyle.m_iPatternScale=lineStyle.m_iPatternScale;
                    shapes.Add(HY.IB(points,true,verticalStyle,false));
                }
            }
            
            return shapes;
            
        }
        
        /// <summary>
        /// Draws a grid of gridWidth by gridHeight cells inside the band. With gradient set, colors
        /// run from the previous step's color to this step's color across the band, and step 0 uses
        /// its own color at both ends. A plain wireframe turns the gradient off and draws every
        /// line with lineStyle.
        /// </summary>
        private List<A.XG> ZSC(float x,float y,float width,float height,float gridWidth,float gridHeight,SurfaceWireframeType wireframeType,
                                 List<PaletteStep> steps,int stepIndex,LineStyle lineStyle, bool gradient)
        {
            List<A.XG> shapes=new List<A.XG>();
            
            Color endColor=steps[stepIndex].m_color;
            Color startColor=(1<=stepIndex?steps[stepIndex-1].m_color:endColor);
            if(wireframeType==SurfaceWireframeType.Wireframe) {
                gradient=false;
                endColor=lineStyle.m_color;
            } else if(wireframeType==SurfaceWireframeType.WireframePaletted) {
                // lineStyle is the copy built in XSC, so setting it to the step color leaves the
                // series' wireframe style unchanged.
                lineStyle.m_color=endColor;
            }
            
            PointFloat[] points=new PointFloat[2];
            
            double segment=0.0;
            // segmentCount may be fractional. A segment's color percent is
            // 100*segment/segmentCount.
            double segmentCount=width/gridWidth;
            
            for(Single lineY=y;lineY<(y+height);lineY+=gridHeight) {
                if(gradient) {
                    segment=0.0;
                    // Example: width 40 and gridWidth 10 give segmentCount 4. Segments start at x,
                    // x+10, x+20 and, after clamping, x+29, with percents 0, 25, 50 and 75. The
                    // clamp makes the last segment end one pixel short of x+width.
                    for(Single segmentX=x;segmentX<(x+width-1f);segmentX+=gridWidth) {
                        if((x+width-1f)<segmentX+gridWidth) {
                            segmentX=(x+width-gridWidth-1f);
                        }
                        Double percent=100*segment/segmentCount;
                        
                        points[0]=(new PointFloat(segmentX,lineY));
                        points[1]=(new PointFloat(segmentX+gridWidth,lineY));
                        LineStyle segmentStyle = new LineStyle(null);
                        segmentStyle.m_color=ChartTools.CalcGradient(startColor,endColor,percent);
                        segmentStyle.m_enumAntiAliasing=lineStyle.m_enumAntiAliasing;
                        segmentStyle.m_enumJointMitering=lineStyle.m_enumJointMitering;
                        segmentStyle.m_enumPattern=lineStyle.m_enumPattern;
                        segmentStyle.m_fWidth=lineStyle.m_fWidth;
                        segmentStyle.m_iPatternScale=lineStyle.m_iPatternScale;
                        shapes.Add(HY.IB(points,true,segmentStyle,false));
                        segment+=1;
                    }
                } else {
                    points[0]=(new PointFloat(x,lineY));
                    points[1]=(new PointFloat(x+width,lineY));
                    shapes.Add(HY.IB(points,true,lineStyle,false));
                }
            }
            
            segment=0.0;
            segmentCount=width/gridWidth;
            
            // Vertical lines span the full band height, one every gridWidth from x. In gradient
            // mode the n-th line gets percent 100*n/segmentCount, like the horizontal segments
            // that start at the same x.
            for(Single lineX=x;lineX<(x+width);lineX+=gridWidth) {
                points[0]=(new PointFloat(lineX,y));
                points[1]=(new PointFloat(lineX,y+height));
                if(gradient) {
                    LineStyle verticalStyle=new LineStyle(null);
                    verticalStyle.m_enumAntiAliasing=lineStyle.m_enumAntiAliasing;
                    verticalStyle.m_enumJointMitering=lineStyle.m_enumJointMitering;
                    verticalStyle.m_enumPattern=lineStyle.m_enumPattern;
                    verticalStyle.m_fWidth=lineStyle.m_fWidth;
                    verticalStyle.m_iPatternScale=lineStyle.m_iPatternScale;
                    Double verticalPercent=100*segment/segmentCount;
                    verticalStyle.m_color=ChartTools.CalcGradient(startColor,endColor,verticalPercent);
                    shapes.Add(HY.IB(points,true,verticalStyle,false));
                    segment+=1;
                } else {
                    shapes.Add(HY.IB(points,true,lineStyle,false));
                }
            }
            
            return shapes;
        }
    }
}
