/*
 * Draws the XY view's chart event markers, series event markers and legend boxes for one rendering
 * pass. PaintEventMarkers and PaintSeriesEventMarkers work out a pixel position for each marker
 * and pick a clip region for it. They pass the marker to PaintEventMarkerSymbol, which draws the
 * symbol and any series drop line (through PaintDropLine) and records the symbol's bounding
 * rectangle for the page. It also queues the label text into a batch list owned by the caller and
 * draws the label background at once. The callers draw each batch after all symbols, under the
 * clip region that matches it. Each clip change is restored to the clip saved on entry, except
 * that PaintLegendBox leaves the clip cleared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace Arction.Wpf.SemibindableCharting {

    public sealed partial class LightningChartUltimate
    {
#region Event Markers

        /// <summary>
        /// Paints only the chart event markers whose bottom axis is axX, so every X axis needs its
        /// own call. Label text is collected into three lists, one per clipping mode, and drawn at
        /// the end, so each clip region is set once per batch instead of once per marker.
        /// </summary>
        private void PaintEventMarkers(AxisX axX, double minVisibleX, double maxVisibleX, int pageIndex, RedrawHelper rHelper = null)
        {
            // With no markers it returns before reading or changing the clip rectangle.
            if(m_viewXY.m_listChartEventMarkers == null || m_viewXY.m_listChartEventMarkers.Count < 1) return;

            float fMarkerX;
            float fMarkerY;

            // Label batches: the first is drawn with the clip cleared, the second under bdcFull,
            // and the third under the clip that was active on entry.
            var batchTextsRotNotClipped = new List<BatchTextDrawItem> { };
            var batchTextsRotNotClippedOutsideGraph = new List<BatchTextDrawItem> { };
            var batchTextsRotClippedOutsideGraph = new List<BatchTextDrawItem>(9);

            // The entry clip is kept so every branch can restore it. bdcFull is the part of the
            // graph background inside that clip: a background of (50,20,400,300) and a clip of
            // (0,0,300,500) give (50,20,250,300).
            RectangleF prevClipRect = m_rd.GetClipRect();
            RectangleF bdcFull = RectangleF.Intersect(m_viewXY.m_rectBackgroundRectangle, prevClipRect);

            IList<ChartEventMarker> markers = m_viewXY.m_listChartEventMarkers ?? new List<ChartEventMarker> { };
            foreach(var marker in markers)
            {
                // The bottom axis is resolved only when the marker is bound to the X axis and has
                // none yet; the comparison with axX below depends on it.
                if(marker.MarginBottomAxis == null && marker.m_bBindToXAxis) marker.GetMarginBottomAxis(m_viewXY);
              
                // Invisible markers are skipped completely, so their CurrentPixelPosition values
                // keep whatever the last painted pass set.
                if(marker.m_bVisible)
                {
                    //Get Position in Pixels
                    if(marker.m_bBindToXAxis)
                    {
                        //Marker belongs to another X-axis or is out of X-range
                        if(marker.MarginBottomAxis != axX || !AxisX.InAxisXRange(axX, 0, marker.m_dXValue, marker.m_bClipInsideXRange) )  continue;

                        // Maps the X value into the pixel span of the visible range
                        // minVisibleX..maxVisibleX. A marker that is not bound to X starts at 0
                        // and gets its X from the stored position below.
                        fMarkerX = axX.GetPixelPosition1D(marker.m_dXValue, minVisibleX, maxVisibleX);
                    }
                    else
                    {
                        fMarkerX = 0;
                    }                    
                    
                    // Picks the vertical anchor. GraphCenter and any unlisted value give the same
                    // midpoint: with JS 400, m_iMarginBottom 50 and m_iMarginTop 30 it is (400 -
                    // 50 + 30) / 2 = 190, halfway between 30 and 350.
                    switch(marker.m_enumVertPosition)
                    {
						case ChartEventMarkerVerticalPosition.Top:
                            fMarkerY = 0;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphTop:
                            fMarkerY = m_viewXY.m_iMarginTop;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphCenter:
                            fMarkerY = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2.0f;
                            break;
                        case ChartEventMarkerVerticalPosition.GraphBottom:
                            fMarkerY = JS - m_viewXY.m_iMarginBottom;
                            break;
                        case ChartEventMarkerVerticalPosition.Bottom:
                            fMarkerY = JS;
                            break;
                        default: //center
                            fMarkerY = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2.0f;
                            break;
                    }

                    // A stored value coordinate overrides the anchor above. The offset subtracted
                    // here is added back after the if/else, so it cancels out. For example,
                    // PositionY 100, DragOffsetY 3, PixelOffset_Y 0 and m_offset.m_iY 5 give 98
                    // here and 103 afterwards.
                    if(marker.HasValueCoord)
                    {
                        if(marker.m_bBindToXAxis)
                        {
                            // Bound markers convert the stored X value with the overload that
                            // takes a bool rather than the visible range used above.
                            fMarkerX = axX.GetPixelPosition1D(marker.ValueCoord.X, false) - marker.m_offset.m_iX;
                        }
                        else
                        {
                            fMarkerX = marker.PositionX + marker.DragOffsetX - marker.m_offset.m_iX + marker.PixelOffset_X;
                        }

                        fMarkerY = marker.PositionY + marker.DragOffsetY - marker.m_offset.m_iY + marker.PixelOffset_Y;
                    }
                    else
                    {                    
                        // With no stored coordinate, the anchor pixel is converted back to axis
                        // values and saved in ValueCoord. The X axis is axX, or the first X axis
                        // when axX is null. The Y axis is the marker's left axis, or else the
                        // first Y axis.
                        double valueX, valueY;

                        var _xAxis = axX != null ? axX : m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
                        var _yAxis = marker.MarginLeftAxis != null ? marker.MarginLeftAxis : m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null;

                        // The float X is truncated to int before PixelOffset_X is added. The
                        // marker's clip-inside-graph flag is passed to the X lookup.
                        _xAxis.GetValueAtPosition((int)fMarkerX + marker.PixelOffset_X, out valueX, marker.m_bClipInsideGraph);
                        _yAxis.GetValueAtPosition(fMarkerY, out valueY);

                        marker.ValueCoord = new PointDouble2D(valueX, valueY);
                    }                        
                    
                    // The marker's offset is applied after both branches; in the stored-coordinate
                    // branch it only undoes the earlier subtraction.
                    fMarkerX += marker.m_offset.m_iX;
                    fMarkerY += marker.m_offset.m_iY;

                    // Three clip modes. Clip-inside-graph draws under bdcFull and queues labels
                    // for bdcFull. Markers clipped neither to the graph nor to the X range draw
                    // with the clip cleared. The rest draw under the entry clip. The first and
                    // third modes pass true as bClipInsideGraph, so PaintEventMarkerSymbol also
                    // applies its horizontal margin test.
                    if(marker.m_bClipInsideGraph)
                    {
                        m_rd.SetClipRect(bdcFull);
                        PaintEventMarkerSymbol<PointShapeStyle>(fMarkerX, fMarkerY, marker, pageIndex, ref batchTextsRotNotClippedOutsideGraph, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, rHelper);
                        m_rd.SetClipRect(prevClipRect);
                    }
                    else if(!marker.m_bClipInsideXRange)
                    {
                        m_rd.SetClipRect(Rectangle.Empty);
                        // Reached only when both clip flags are false, so the wrapper passes false
                        // and the horizontal margin test is skipped.
                        EmpPaintChartEventMarkerSymbolNotClipped(fMarkerX, fMarkerY, marker, pageIndex, ref batchTextsRotNotClipped, rHelper);
                        m_rd.SetClipRect(prevClipRect);
                    }                    
                    else
                    {                        
                        m_rd.SetClipRect(prevClipRect);
                        PaintEventMarkerSymbol<PointShapeStyle>(fMarkerX, fMarkerY, marker, pageIndex, ref batchTextsRotClippedOutsideGraph, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, rHelper);
                    }

                    // Publishes the top-left of the symbol rectangle that PaintEventMarkerSymbol
                    // just recorded. Any pageIndex other than 0 reads the page 1 rectangle.
                    if(pageIndex == 0)
                    {
                        marker.CurrentPixelPositionX = (int)marker.m_rectSymbolPage0.X;    
                        marker.CurrentPixelPositionY = (int)marker.m_rectSymbolPage0.Y;
                    }
                    else
                    {
                        marker.CurrentPixelPositionX = (int)marker.m_rectSymbolPage1.X;
                        marker.CurrentPixelPositionY = (int)marker.m_rectSymbolPage1.Y;
                    }
                }
            }

            //No clipping
            if (0 < batchTextsRotNotClipped.Count)
            {
                m_rd.SetClipRect(Rectangle.Empty);
                m_rd.DrawRotatedStringBatch(batchTextsRotNotClipped, false);
                m_rd.SetClipRect(prevClipRect);
            }
         
            //Clipped by previous clip rectangle
            if (0 < batchTextsRotClippedOutsideGraph.Count)
            {
                m_rd.SetClipRect(prevClipRect);
                m_rd.DrawRotatedStringBatch(batchTextsRotClippedOutsideGraph, false);
            }
            
            //Clipped by graph background
            if(0 < batchTextsRotNotClippedOutsideGraph.Count)
            {               
                m_rd.SetClipRect(bdcFull);
                m_rd.DrawRotatedStringBatch(batchTextsRotNotClippedOutsideGraph, false);
                m_rd.SetClipRect(prevClipRect);
            }
        }

        /// <summary>
        /// Forwards to PaintEventMarkerSymbol with the bClipInsideGraph value derived from the
        /// marker's own flags, and with vertex shaders off.
        /// </summary>
        private void EmpPaintChartEventMarkerSymbolNotClipped(float x, float y, ChartEventMarker marker, int pageIndex, ref List<BatchTextDrawItem> batchTexts, RedrawHelper rHelper)
        {
            PaintEventMarkerSymbol<PointShapeStyle>(x, y, marker, pageIndex, ref batchTexts, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph, false, rHelper);
        }

        /// <summary>Paint symbol and its label.</summary>
        private void PaintEventMarkerSymbol<TStyle>(float x, float y, EventMarkerCommonBase<TStyle> mark, int pageIndex, ref List<BatchTextDrawItem> batchTexts, bool bClipInsideGraph, bool useVertexShaders, RedrawHelper rHelper = null) where TStyle : ChartNode
        {
            // NaN coordinates return at once, before the bounding rectangle or the label is
            // touched, so the marker keeps its rectangles from the previous pass.
            if(ChartTools.IsNaNF(x) || ChartTools.IsNaNF(y)) return;

            // symData belongs to the marker. The highlight path below changes its colors only for
            // the time of the draw and then puts them back.
            SymbolBase symData = mark.SymbolData;

            float fBellGirth = symData.BellGirth;
            m_rd.EnableAntiAlias(symData.AntiAlias);
                        
            Shape enumSymbolShape = symData.Shape;
            int x_int, y_int;            

            //if clipped inside graph, then get out if out of graph
            if(!bClipInsideGraph || ((x + symData.Width / 2.0f) >= m_viewXY.m_iMarginLeft && (x - symData.Width / 2.0f) <= (KS - m_viewXY.m_iMarginRight)))
            {
                // This block runs only when clipping is off or the symbol's half-width span
                // reaches into m_iMarginLeft..KS - m_iMarginRight. For example, Width 10 at x = 55
                // with m_iMarginLeft 60 passes, because 55 + 5 >= 60.
                if(enumSymbolShape == Shape.Bitmap)
                {
                    // The bitmap texture is created lazily when the id is negative or disposed,
                    // and only if pixel data exists; otherwise the old id stays in place.
                    if(mark.SymbolTextureID < 0 || m_rd.IsTextureDisposed(mark.SymbolTextureID))
                    {
                        if(symData._rgbaBitmapPixelData != null)
                        {
                            mark.SymbolTextureID = m_rd.CreateTexture(symData._rgbaBitmapPixelData, symData._rgbaBitmapSize, false);
                        }
                    }
                }

                // The rounded pixel coordinates are used both for the draw data and for the
                // position cache check in the non-highlight path.
                x_int = MathRoutines.RoundToInt(x);
                y_int = MathRoutines.RoundToInt(y);                
                               
                // Highlight path: the colors are blended toward colorTarget with CalculateGradient
                // and a factor of 50. The draw data is always rebuilt from these colors, drawn,
                // and then rebuilt with the original colors.
                if(mark.IsHighlighted())
                {                    
                    Color colorOriginal1 = symData.FillColor1;
                    Color colorOriginal2 = symData.FillColor2;
                    Color colorOriginal3 = symData.FillColor3;
                    Color colorOriginalBorder = symData.m_borderColor;
                    Color colorOriginalBitmapTint = symData.BitmapTintColor;

                    Color colorTarget = DefaultColors.HighlightColorTarget;

                    // For Blink, colorTarget is taken from UR instead of
                    // DefaultColors.HighlightColorTarget.
                    if (mark.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        IS++;
                        colorTarget = UR;
                    }

                    symData.FillColor1 = ExtensionsClass.CalculateGradient(symData.FillColor1, colorTarget, 50);
                    symData.FillColor2 = ExtensionsClass.CalculateGradient(symData.FillColor2, colorTarget, 50);
                    symData.FillColor3 = ExtensionsClass.CalculateGradient(symData.FillColor3, colorTarget, 50);
                    symData.m_borderColor = ExtensionsClass.CalculateGradient(symData.m_borderColor, colorTarget, 50);
                    symData.BitmapTintColor = ExtensionsClass.CalculateGradient(symData.BitmapTintColor, colorTarget, 50);

                    PointShapeData gpsd = symData.GetPointShapeData(enumSymbolShape, mark.SymbolTextureID);
                    
					// The coordinates are stored so that the non-highlight path's cache check sees
					// the position used for this draw.
					m_rd.UpdatePointShapeDrawData(ref mark.m_symbolDrawData, x_int, y_int, gpsd);
                    mark.m_iMarkerCoordX = x_int;
                    mark.m_iMarkerCoordY = y_int;

                    // The drop line is drawn before the symbol, so the symbol is painted over it.
                    if (mark is SeriesEventMarker)
                        PaintDropLine(mark as SeriesEventMarker, symData, mark.MarginLeftAxis, x_int);

					if (mark.m_symbolDrawData != null)
					{
                        if (enumSymbolShape == Shape.Bitmap)
                        {
                            // Bitmap symbols are sampled on stage 0 with linear minification and
                            // magnification and no mip filtering.
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, Arction.RenderingDefinitions.TextureFilter.None);
                        }
                        m_rd.DrawWithDrawData(mark.m_symbolDrawData);
					}

                    //Restore colors for next draw
                    symData.FillColor1 = colorOriginal1;
                    symData.FillColor2 = colorOriginal2;
                    symData.FillColor3 = colorOriginal3;
                    symData.m_borderColor = colorOriginalBorder;
                    symData.BitmapTintColor = colorOriginalBitmapTint;

                    // gpsd still holds the blended colors. Writing the original ARGB values into
                    // it and rebuilding leaves m_symbolDrawData unhighlighted for a later pass
                    // that reuses it.
                    gpsd.color1 = colorOriginal1.ToArgb();
                    gpsd.color2 = colorOriginal2.ToArgb();
                    gpsd.color3 = colorOriginal3.ToArgb();
                    gpsd.colorBorder = colorOriginalBorder.ToArgb();
                    gpsd.colorBitmapTint = colorOriginalBitmapTint.ToArgb();                    
                    m_rd.UpdatePointShapeDrawData(ref mark.m_symbolDrawData, x_int, y_int, gpsd);
                }
                else
                {
                    // The draw data is rebuilt only when it is missing, marked dirty, or the
                    // rounded position has moved; otherwise the existing draw data is drawn again.
                    if(mark.m_symbolDrawData == null || ((Arction.RenderingEngine.DrawData)mark.m_symbolDrawData).VertexDataDirty || mark.m_iMarkerCoordX != x_int || mark.m_iMarkerCoordY != y_int)
                    {
                        PointShapeData gpsd = symData.GetPointShapeData(enumSymbolShape, mark.SymbolTextureID);
                        m_rd.UpdatePointShapeDrawData(ref mark.m_symbolDrawData, x_int, y_int, gpsd);
                        mark.m_iMarkerCoordX = x_int;
                        mark.m_iMarkerCoordY = y_int;
                    }

                    if (mark is SeriesEventMarker)
                        PaintDropLine(mark as SeriesEventMarker, symData, mark.MarginLeftAxis, x_int);

                    if (mark.m_symbolDrawData != null)
					{
                        if (enumSymbolShape == Shape.Bitmap)
                        {
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MinFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MagFilter, Arction.RenderingDefinitions.TextureFilter.Linear);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.MipFilter, Arction.RenderingDefinitions.TextureFilter.None);
                        }
                        m_rd.DrawWithDrawData(mark.m_symbolDrawData);
						// Stage 0 is unbound after a bitmap draw so that later drawing is not
						// textured by this symbol.
						if(enumSymbolShape == Shape.Bitmap) m_rd.SetTexture(0, -1);
					}
                }
            }


			//store the bounding rectangle for this symbol
			int cutH = -(int)(symData.Height / 2.0f);
			// The bounding rectangle is computed even when the horizontal test skipped drawing.
			// Flags are shifted by cutW and cutH. With Width 20, Height 30, BellGirth 4, expand 2
			// and (x, y) = (100, 200), cutW is 12 and cutH is -15. A flag gets (100,168,24,34);
			// any other shape gets (88,183,24,34).
			int cutW = (int)(symData.Width / 2.0f + fBellGirth / 2.0f);
			float fMarginRectExpand = symData.m_fBoundingRectangleMarginExpand;

            RectangleF symbolRect;
			
            if(enumSymbolShape == Shape.Flag || enumSymbolShape == Shape.FlagLightning)
            {
                symbolRect = new RectangleF(x + cutW - symData.Width / 2.0f - fMarginRectExpand, y + cutH - symData.Height / 2.0f - fMarginRectExpand, symData.Width + 2.0f * fMarginRectExpand, symData.Height + 2.0f * fMarginRectExpand);
            }
            else
            {
                symbolRect = new RectangleF(x - symData.Width / 2.0f - fMarginRectExpand, y - symData.Height / 2.0f - fMarginRectExpand, symData.Width + 2.0f * fMarginRectExpand, symData.Height + 2.0f * fMarginRectExpand);
            }

			// Page 1 always takes the new rectangle. On page 0 with a RedrawHelper, the rectangle
			// is kept only if it meets VisibleRect; otherwise the old one stays.
			if(pageIndex == 1)
			{
				mark.m_rectSymbolPage1 = symbolRect;
			}
            else if (rHelper != null)
            {
                // Update symbol rectangle only if the marker is visible
                if (symbolRect.IntersectsWith(rHelper.VisibleRect))
                {
                    mark.m_rectSymbolPage0 = symbolRect;
                }
            }
			else
            {
                mark.m_rectSymbolPage0 = symbolRect;
			}

            //Paint text
            if(mark.m_label != null && mark.m_label.m_bVisible)
            {
                // Defaults: centred vertically and Near horizontally at the symbol centre. Bottom
                // and Top move the label half the symbol height plus m_iDistance away, truncated
                // to int: y 200, Height 30 and distance 5 give 220 for Bottom. Left and Right do
                // the same with the width.
                var enumAlignmentLabelVertical    = Alignment.Center;
                var enumAlignmentLabelHorizontal  = Alignment.Near;
                float fLabelRelativeToSymbolX   = x;
                float fLabelRelativeToSymbolY   = y;
				float MarginLenght = mark.m_label.m_iDistance;


                if(mark.m_label.m_enumVertAlign == AlignmentVertical.Bottom)
                {
                    enumAlignmentLabelVertical    = Alignment.Far;
                    fLabelRelativeToSymbolY         = (int)(y + symData.Height / 2.0f + MarginLenght);
                }
                else if(mark.m_label.m_enumVertAlign == AlignmentVertical.Center)
                {
                    enumAlignmentLabelVertical    = Alignment.Center;
                }
                else if(mark.m_label.m_enumVertAlign == AlignmentVertical.Top)
                {
                    enumAlignmentLabelVertical    = Alignment.Near;
                    fLabelRelativeToSymbolY         = (int)(y - symData.Height / 2.0f - MarginLenght);
                }

                if(mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Left)
                {
                    enumAlignmentLabelHorizontal  = Alignment.Near;
                    fLabelRelativeToSymbolX         = (int)(x - symData.Width / 2.0f - MarginLenght);
                }
                else if(mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Center)
                {
                    enumAlignmentLabelHorizontal  = Alignment.Center;
                }
                else if(mark.m_label.m_enumHorizAlign == AlignmentHorizontal.Right)
                {
                    enumAlignmentLabelHorizontal  = Alignment.Far;
                    fLabelRelativeToSymbolX         = (int)(x + symData.Width / 2.0f + MarginLenght);
                }


                //padding none
                if(enumSymbolShape == Shape.Flag || enumSymbolShape == Shape.FlagLightning)
                {
                    cutH = -(int)(symData.Height / 2.0f);
                    cutW = (int)(symData.Width / 2.0f + fBellGirth / 2.0f);

                    fLabelRelativeToSymbolY += cutH;
                    fLabelRelativeToSymbolX += cutW;
                }

                // The WinForms font is created on demand before it is passed to the batch item.
                if(mark.m_label.m_font.m_fontWinforms == null)
                    mark.m_label.m_font.MakeFontd();

				// DistanceText is passed by ref to the batch item, which holds the cached text
				// size used for the background below.
				var batText = new BatchTextDrawItem(mark, null, mark.m_label.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(fLabelRelativeToSymbolX, fLabelRelativeToSymbolY), mark.m_label.m_font.m_fontWinforms, mark.m_label.m_color, enumAlignmentLabelHorizontal, enumAlignmentLabelVertical, mark.m_label.m_dAngle, ref mark.m_label.DistanceText); 

                // Shadow items are added to the batch ahead of the text item itself.
                if (mark.m_label.m_shadow != null)
                    batchTexts.AddRange(mark.m_label.m_shadow.GetShadowStyleBatch(batText));

                batchTexts.Add(batText);


                if (mark.m_label.m_font.m_fontWinforms == null)
                    mark.m_label.m_font.MakeFontd();

                // The text is measured by invoking TV only while DistanceText is empty, so a
                // cached size stays in use until DistanceText is reset.
                if (mark.m_label.DistanceText == Rectangle.Empty)//empty rectangle - recalculating is needed
                {
                    mark.m_label.DistanceText = (RectangleF)TV.Invoke(mark.m_label.m_strTitleText, mark.m_label.m_font.m_fontWinforms);
                }

                // The background rectangle is centred on the anchor point using the cached text
                // size. An anchor (120,50) and size 40x12 give (100,44,40,12).
                PointFloat anchorPoint = GetRelativePoint(batText, TV);

                RectangleF rectDraw = new RectangleF(anchorPoint.X - mark.m_label.DistanceText.Width / 2.0f,
                                                     anchorPoint.Y - mark.m_label.DistanceText.Height / 2.0f,
                                                     mark.m_label.DistanceText.Width,
                                                     mark.m_label.DistanceText.Height);

                // The background is drawn now, rotated by the label angle about its centre (0.5,
                // 0.5), while the text is drawn later from the batch.
                DrawRectangle(rectDraw, 
                                new PointFloat(0.5f,0.5f), 
                                mark.m_label.m_fill, 
                                false, 
                                RectangleF.Empty, 
                                mark.m_label.m_dAngle, 
                                mark.m_label.m_border.m_style, 
                                mark.m_label.m_border.m_fWidth,
                                mark.m_label.m_border.m_color1, 
                                mark.m_label.m_border.m_color2,
								useVertexShaders);
                // The rectangle is stored truncated to int before CalculateMarkerBoundingRectangle
                // runs.
                mark.m_label.m_rectDraw.X = (int)rectDraw.X;
                mark.m_label.m_rectDraw.Y = (int)rectDraw.Y;
                mark.m_label.m_rectDraw.Width = (int)rectDraw.Width;
                mark.m_label.m_rectDraw.Height = (int)rectDraw.Height;

                mark.m_label.CalculateMarkerBoundingRectangle();
			}
		}

        /// <summary>
        /// Draws a series marker's drop line at pixelX. m_iDropLinePixelX is set to -1000 before
        /// any check, so that value is left whenever the line is not drawn: no Y axis, or
        /// IsDropLinePaintable returns false.
        /// </summary>
        private void PaintDropLine(SeriesEventMarker mark, SymbolBase symbolData, AxisY axisY, int pixelX)
        {
            mark.m_iDropLinePixelX = -1000;//Key that it is not used
            if (axisY == null || !mark.IsDropLinePaintable())
                return;

            mark.m_iDropLinePixelX = pixelX;
            float pixelY_graphStart;
            float _height;
            int[] _array_PixelY_ToY_Drop;

            // DropLineFillPoints returns the line points and, through out parameters, the clip's
            // top edge, its height and an int array.
            Arction.RenderingDefinitions.PointFloat[] points = DropLineFillPoints(symbolData, axisY, pixelX, out pixelY_graphStart, out _height, out _array_PixelY_ToY_Drop);

            // A one-entry array goes, as that single value, into the slot where the other overload
            // gets 0. Any other array, null included, is passed whole to the overload that takes
            // an array.
            if(_array_PixelY_ToY_Drop != null && _array_PixelY_ToY_Drop.Length == 1)
            {
                m_rd.MakeLineDrawData(ref mark.m_DD_Dropline, points, true, 1.0f, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, _array_PixelY_ToY_Drop[0], Arction.RenderingDefinitions.LineJointMitering.Bevel, false, false);
            }
            else
            {
                m_rd.MakeLineDrawData(points, true, 1.0f, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, 0, Arction.RenderingDefinitions.LineJointMitering.Bevel, false, false, _array_PixelY_ToY_Drop, ref mark.m_DD_Dropline);                          
            }

            //Set individual clip region for series droplines - it might drop below visible graph area
            RectangleF prevClipRect = m_rd.GetClipRect();
            // The default clip runs from QZ + 1 with width KS - QZ - SZ - 2, e.g. QZ 50, KS 600
            // and SZ 20 give X 51 and width 528. Its vertical extent comes from
            // DropLineFillPoints.
            RectangleF dropGraphBounds = new RectangleF(QZ + 1, pixelY_graphStart, 
                                           KS - QZ - SZ - 2, _height); 
            
            //Apply clipping to X axis area
            if (mark.MarginBottomAxis != null && mark.MarginBottomAxis.DrawHelper != null)
            {
                // If the bottom axis has a draw helper, its visible rectangle replaces the default
                // horizontal extent.
                dropGraphBounds.X = mark.MarginBottomAxis.DrawHelper.VisibleRect.Left;
                dropGraphBounds.Width = mark.MarginBottomAxis.DrawHelper.VisibleRect.Width;
            }
            m_rd.SetClipRect(dropGraphBounds);

            m_rd.DrawWithDrawData(mark.m_DD_Dropline);

            //reset clipping back to previous
            m_rd.SetClipRect(prevClipRect);
        }

        /// <summary>
        /// Returns when there are no legend boxes or none is visible. Otherwise it positions them,
        /// calls LegendBoxPaint for every index, and ends with the clip cleared rather than
        /// restored.
        /// </summary>
        internal void PaintLegendBox()
        {
            if(m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1)
                return;

            bool atLeastOneVisible = false; 

			IList<LegendBoxXY>lbs = m_viewXY.m_listLegendBoxes;
			if(lbs == null) lbs = new LegendBoxXY[] {};
            foreach (var lb in lbs) 
            {
                if (lb.m_bVisible)
                {
                    atLeastOneVisible = true;
                    break;
                }
            }

            if(!atLeastOneVisible)
                return;

            // The background rectangle is saved because positioning or painting may change it.
            Rectangle tempRect = m_viewXY.m_rectBackgroundRectangle;            

            // Anti-aliasing is turned off before positioning and painting the boxes.
            m_rd.EnableAntiAlias(false);
            LegendBoxDrawPositionXY();

            for(int i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
            {
                LegendBoxPaint(i);
            }
            // If the background rectangle changed, it is put back and its draw data FZ is rebuilt
            // in white.
            if(tempRect != m_viewXY.m_rectBackgroundRectangle)
            {
                m_viewXY.m_rectBackgroundRectangle = tempRect;
                m_rd.MakeRectangle(m_viewXY.m_rectBackgroundRectangle, 0d, Color.White, Color.White, ref FZ);
            }

            m_rd.SetClipRect(Rectangle.Empty);
        }
#endregion Event Markers


#region Series Event Markers
        /// <summary>
        /// Paints the event markers of one series. Only PointLineSeriesBase and StockSeries supply
        /// markers and a resolver, so other series types draw nothing. Series data is rendered
        /// first if needed. A ChartException is thrown if the series' axes are not in this view,
        /// and the method returns if either margin axis is null.
        /// </summary>
        private void PaintSeriesEventMarkers(double minVisibleX, double maxVisibleX, SeriesBaseXY seriesXY, int pageIndex, int ignoreFirst)
		{
            if(!seriesXY.IsRendered(m_viewXY))
                seriesXY.RenderData(m_viewXY);

            if(!m_viewXY.IsSeriesXAxisInView(seriesXY)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The specified X axis does not belong to the same ViewXY as the series.", false);
            if(!m_viewXY.IsSeriesYAxisInView(seriesXY)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The specified Y axis does not belong to the same ViewXY as the series.", false);

            if(seriesXY.MarginLeftAxis == null || seriesXY.MarginBottomAxis == null)
                return;

            float fAxisGraphSegmentTop, fAxisGraphSegmentHeight;
            // The Y axis segment top and height are passed to GetSymbolPosition for the vertical
            // placement.
            seriesXY.MarginLeftAxis.GetGraphSegmentTopAndHeight(out fAxisGraphSegmentTop, out fAxisGraphSegmentHeight);
            // These flags are raised by GetSymbolPosition for any marker and reported only once,
            // after all markers are drawn.
            bool invalidResolverData = false;
            bool notTrackable = false;
			var batchTextsRotNotClippedOutsideGraph = new List<BatchTextDrawItem> { };
            var batchTextsRotClippedOutsideGraph = new List<BatchTextDrawItem> { };

            IList<SeriesEventMarker> markers = new List<SeriesEventMarker> { };

			SeriesDataResolver dataResolver = null;
            bool indexBasedPositioning = false;
            if(seriesXY is PointLineSeriesBase)
            {
                PointLineSeriesBase _pl = seriesXY as PointLineSeriesBase;
                IList<SeriesEventMarker> mm = _pl.m_listSeriesEventMarkers;
                if(mm == null) mm = new SeriesEventMarker[] {};
                markers = mm;
				// The resolver wraps the series' own ResolveDataPoint. Only point-line series can
				// turn on index-based positioning.
				dataResolver = new SeriesDataResolver(_pl.ResolveDataPoint);
                indexBasedPositioning = _pl.IndexBasedPositioning;
            }
            else if (seriesXY is StockSeries)
            {
                StockSeries _st = seriesXY as StockSeries;
                IList<SeriesEventMarker> mm = _st.m_listSeriesEventMarkers;
                if (mm == null) mm = new SeriesEventMarker[] { };
                markers = mm;
				dataResolver = new SeriesDataResolver(_st.ResolveDataPoint);
            }
            
            if (markers.Count > 0)
            {
                //Same for all
                RectangleF prevClipRect = m_rd.GetClipRect();
                // Default graph span. SetAxisAndVisibleRange may overwrite it, the range and the
                // index step through its ref and out parameters.
                int graphWidth = KS - QZ - SZ;
                float graphLeft = QZ;
                float graphRight = KS - SZ;

                AxisX selectedXaxis = null;
                double rangeMin = 0; 
                double rangeMax = 0;
                double index_step = 0;

                // selectedXaxis is still null and MarginBottomAxis was checked for null above, so
                // this call runs on every pass.
                if(seriesXY.MarginBottomAxis != selectedXaxis)
                {
                    SetAxisAndVisibleRange(seriesXY, minVisibleX, maxVisibleX, pageIndex,
                                            ref graphWidth, ref graphLeft, ref graphRight, 
                                            out selectedXaxis, ref rangeMin, ref rangeMax, out index_step);
                }

                bool drawSecondSymbol;
                float symbolX, symbolY, secondSymbolY;
                foreach (SeriesEventMarker mark in markers)
                {
                    drawSecondSymbol = false;

                    // The display position is resolved lazily when either data position is
                    // missing.
                    if(mark.m_axisDataPosition == null || mark.m_valueDataPosition == null)
                    {
                        mark.GetLinesDisplayPosition(seriesXY);
                    }

                    // Markers for which GetSymbolPosition returns false are not drawn and keep
                    // their previous pixel positions. When drawSecondSymbol is set, a second
                    // symbol is drawn at the same X and at secondSymbolY.
                    if(mark.GetSymbolPosition(dataResolver, m_viewXY, seriesXY, selectedXaxis, 
                                               minVisibleX, maxVisibleX, pageIndex, ignoreFirst,
                                               graphWidth, graphLeft, graphRight,
                                               fAxisGraphSegmentTop, fAxisGraphSegmentHeight,
                                               index_step, rangeMin, rangeMax, indexBasedPositioning,
                                               ref invalidResolverData, ref notTrackable,
                                               out drawSecondSymbol, out symbolX, out symbolY, out secondSymbolY))
                    {
                        // Two modes only. Unclipped markers draw with the clip cleared, and
                        // clipped ones under the entry clip. rHelper is null, so page 0 always
                        // stores the new rectangle.
                        if(!mark.m_bClipInsideGraph)
                        {
                            m_rd.SetClipRect(Rectangle.Empty);
                            PaintEventMarkerSymbol<SeriesMarkerPointShapeStyle>(symbolX, symbolY, mark, pageIndex, ref batchTextsRotNotClippedOutsideGraph, mark.m_bClipInsideGraph, false, null);
                            if(drawSecondSymbol) PaintEventMarkerSymbol<SeriesMarkerPointShapeStyle>(symbolX, secondSymbolY, mark, pageIndex, ref batchTextsRotNotClippedOutsideGraph, mark.m_bClipInsideGraph, false, null);
                        }
                        else
                        {
                            //Clipping graph
                            m_rd.SetClipRect(prevClipRect);
                            PaintEventMarkerSymbol<SeriesMarkerPointShapeStyle>(symbolX, symbolY, mark, pageIndex, ref batchTextsRotClippedOutsideGraph, mark.m_bClipInsideGraph, false, null);
                            if(drawSecondSymbol) PaintEventMarkerSymbol<SeriesMarkerPointShapeStyle>(symbolX, secondSymbolY, mark, pageIndex, ref batchTextsRotClippedOutsideGraph, mark.m_bClipInsideGraph, false, null);
                        }

                        // The second symbol is drawn last, so for a marker with two symbols the
                        // recorded position is the second one's.
                        if(pageIndex == 0)
                        {
                            mark.CurrentPixelPositionX = (int)mark.m_rectSymbolPage0.X;
                            mark.CurrentPixelPositionY = (int)mark.m_rectSymbolPage0.Y;
                        }
                        else
                        {
                            mark.CurrentPixelPositionX = (int)mark.m_rectSymbolPage1.X;
                            mark.CurrentPixelPositionY = (int)mark.m_rectSymbolPage1.Y;
                        }
                    }                        
                }
                // These batch lists are local, so their items are disposed right after drawing.
                if(0 < batchTextsRotNotClippedOutsideGraph.Count)
                {                        
                    m_rd.SetClipRect(Rectangle.Empty);
                    m_rd.DrawRotatedStringBatch(batchTextsRotNotClippedOutsideGraph, false);
                    foreach (var bdi in batchTextsRotNotClippedOutsideGraph)
                    {
                        bdi.Dispose();
                    }
                }                  

                if(0 < batchTextsRotClippedOutsideGraph.Count)
                {
                    m_rd.SetClipRect(prevClipRect);
                    m_rd.DrawRotatedStringBatch(batchTextsRotClippedOutsideGraph, false);

                    foreach (var bdi in batchTextsRotClippedOutsideGraph)//Dispose all batches
                    {
                        bdi.Dispose();
                    }
                }
                                   
                // The entry clip is restored whether or not any batch was drawn.
                m_rd.SetClipRect(prevClipRect);

                // Problems found while positioning are posted as informational messages rather
                // than thrown.
                if (invalidResolverData)
                {
                    PostMessage(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, "See SeriesXY.BeforeDataStoring event. series label or series event marker item may have inside XY position", "", false, null);
                }

                if(notTrackable)
                {
                    PostMessage(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, "Time series (DateTime AxisValueType is YV) looks along index. If 'Inside index' value is much larger than count of data items then invalid index exception will throw. Automatic scrolling may show series outside of visible area if the series vary its index distance. If the series data includes DateTime ticks in X range -10.000 - 10.000 then series event marker remains visible but is outside index selection and vice versa.", "", false, null);
                }
            }            
        }
#endregion Series Event Markers

    }
}
