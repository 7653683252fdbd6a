/*
 * Draws one series entry of an XY legend box: an icon chosen by the series' runtime type, the
 * title and, optionally, a check box. Icon pieces are built through m_rd, cached in fields of the
 * series or its styles, and reused on later calls. Each piece is rebuilt only when its field is
 * null or, for most of them, when the legend box's HB flag is set. To fit the icon, style fields
 * such as joint mitering, line width and point size are overwritten just before a build and put
 * back right after, so the series keeps its own settings. The title is not drawn here; it is
 * appended to the caller's text list, and the title and check-box rectangles are stored on the
 * series.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;
using Vector4 = SharpDX.Vector4;
using Vector2 = SharpDX.Vector2;
using HH = A.HH;

namespace Arction.WPF.LightningChartUltimate{
	#region LightningChartUltimate
	/// <summary>
	/// Represents the chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate:ContentControl,IChartNode{
		#region Legend box series entry
		/// <summary>
		/// The caller supplies the pixel layout. The icon spans iconX to iconX+iconWidth around the
		/// centre line iconCenterY, and the bar and stock icons are also placed relative to
		/// checkBoxY and checkBoxSize. textItems gets exactly one entry per call.
		/// </summary>
		private void DrawLegendSeriesEntry(LegendBoxBase legendBox,SeriesXY.SeriesBaseXY series,string title,Color titleColor,Font titleFont,int checkBoxX,int checkBoxY,int checkBoxSize,int iconX,int iconCenterY,int iconWidth,int iconHeight,int titleX,int titleY,bool showCheckBox,ref List<HH> textItems)
		{
			// With icons turned off, only the title and the check box below are produced.
			if(legendBox.m_bShowIcons)
			{
				// The branches are tested in order and the first match wins, so AreaSeries and
				// HighLowSeries are kept out of this line-and-point icon.
				if(series is SeriesXY.PointLineSeriesBase&&!(series is SeriesXY.AreaSeries)&&!(series is SeriesXY.HighLowSeries))
				{
					SeriesXY.PointLineSeriesBase pointLine=series as SeriesXY.PointLineSeriesBase;
					if(pointLine.m_bLineVisible)
					{
						// The line icon is a horizontal segment across the full icon width at
						// iconCenterY. It is built only when QF is null or legendBox.HB is set;
						// otherwise the cached QF is drawn again.
						if(pointLine.QF==null||legendBox.HB)
						{
							LineJointMitering mitering=pointLine.m_lineStyle.m_enumJointMitering;
							// Mitered joints are forced only for this build, and the series' own
							// mitering is written back on the line after ZG returns.
							pointLine.m_lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
							PointFloat[]points=new PointFloat[]{new PointFloat(iconX,iconCenterY),new PointFloat(iconX+iconWidth,iconCenterY)};
							pointLine.QF=m_rd.ZG(points,false,pointLine.m_lineStyle,true,false);
							pointLine.m_lineStyle.m_enumJointMitering=mitering;
						}
						m_rd.WI(pointLine.QF);
					}
					if(pointLine.m_bPointsVisible)
					{
						if(pointLine.m_pointStyle.m_enumShape==Shape.Bitmap)
						{
							// For bitmap points, TT is built from the bitmap and its alpha level
							// when it is null or when m_rd.QH returns true for it.
							if(pointLine.m_pointStyle.TT==null||m_rd.QH(pointLine.m_pointStyle.TT))
							{
								pointLine.m_pointStyle.TT=m_rd.JH(pointLine.m_pointStyle.m_bitmapImage,pointLine.m_pointStyle.m_btBitmapAlphaLevel,false);
							}
						}
						if(pointLine.UF==null||legendBox.HB)
						{
							// The marker is scaled to half the icon size while keeping its aspect
							// ratio. In a 30x16 icon, a 10x20 marker (aspect 0.5) becomes 7.5x8,
							// and a 20x10 marker (aspect 2) becomes 15x4. A zero height with a
							// positive width gives an infinite aspect, which takes the else path
							// and yields a height of 0.
							float width=pointLine.m_pointStyle.m_fWidth,height=pointLine.m_pointStyle.m_fHeight,borderWidth=pointLine.m_pointStyle.m_fBorderWidth,aspect=width/height;
							if(aspect<1){pointLine.m_pointStyle.m_fWidth=0.5f*iconWidth*aspect;pointLine.m_pointStyle.m_fHeight=0.5f*iconHeight;}
							else{pointLine.m_pointStyle.m_fWidth=0.5f*iconWidth;pointLine.m_pointStyle.m_fHeight=0.5f*iconHeight/aspect;}
							// Any nonzero border is drawn 2 pixels wide in the icon, whatever its
							// real width; a zero border stays zero.
							if(0<pointLine.m_pointStyle.m_fBorderWidth)
							{
								pointLine.m_pointStyle.m_fBorderWidth=2;
							}
							int pointX=iconX;int pointY=iconCenterY;
							// Flag shapes are shifted by a quarter of the icon-height vector
							// rotated by the flag angle. At angle 0 the vector stays (0,
							// iconHeight), so with iconHeight 16 pointY grows by 4 and pointX is
							// unchanged.
							if(pointLine.m_pointStyle.m_enumShape==Shape.Flag||pointLine.m_pointStyle.m_enumShape==Shape.FlagLightning)
							{
								float angle=(float)MathRoutines.DegreesAsRadians(pointLine.m_pointStyle.m_fAngle);
								Vector2 offset=new Vector2(0,iconHeight);
								Vector4 rotated=Vector2.Transform(offset,SharpDX.Matrix.RotationZ(angle));
								offset.X=rotated.X/4.0f;offset.Y=rotated.Y/4.0f;
								pointX-=(int)offset.X;pointY+=(int)offset.Y;
							}
							// The marker sits at the horizontal middle of the icon.
							PointFloat[]points=new PointFloat[]{new PointFloat(pointX+iconWidth/2,pointY)};
							pointLine.UF=m_rd.AI(points,pointLine.m_pointStyle,true,false);
							// Size and border width are written back so the style holds its own
							// values again after the build.
							pointLine.m_pointStyle.m_fWidth=width;pointLine.m_pointStyle.m_fHeight=height;pointLine.m_pointStyle.m_fBorderWidth=borderWidth;
						}
						// FC is read before DG(true) and handed back to DG after drawing, so the
						// setting in force before the marker returns for what follows.
						bool antialiasing=m_rd.FC;m_rd.DG(true);
						m_rd.WI(pointLine.UF);
						m_rd.DG(antialiasing);
					}
				}
				else if(series is SeriesXY.LineCollection)
				{
					SeriesXY.LineCollection lineCollection=series as SeriesXY.LineCollection;
					// This builds the same horizontal segment as the point-line icon, cached in
					// RS.
					if(lineCollection.RS==null||legendBox.HB)
					{
						LineJointMitering mitering=lineCollection.m_lineStyle.m_enumJointMitering;
						lineCollection.m_lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
						PointFloat[]points=new PointFloat[]{new PointFloat(iconX,iconCenterY),new PointFloat(iconX+iconWidth,iconCenterY)};
						lineCollection.RS=m_rd.ZG(points,false,lineCollection.m_lineStyle,true,false);
						lineCollection.m_lineStyle.m_enumJointMitering=mitering;
					}
					m_rd.WI(lineCollection.RS);
				}
				else if(series is SeriesXY.ConstantLine)
				{
					SeriesXY.ConstantLine constantLine=series as SeriesXY.ConstantLine;
					if(constantLine.QF==null||legendBox.HB)
					{
						LineJointMitering mitering=constantLine.m_lineStyle.m_enumJointMitering;
						float lineWidth=constantLine.m_lineStyle.m_fWidth;
						// The constant line is drawn iconHeight/4 thick, with integer division
						// done before the cast: an icon height of 14 gives 3. Its own width is
						// saved first and restored after the build.
						constantLine.m_lineStyle.m_fWidth=(float)(iconHeight/4);
						constantLine.m_lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
						PointFloat[]points=new PointFloat[]{new PointFloat(iconX,iconCenterY),new PointFloat(iconX+iconWidth,iconCenterY)};
						constantLine.QF=m_rd.ZG(points,false,constantLine.m_lineStyle,true,false);
						constantLine.m_lineStyle.m_enumJointMitering=mitering;
						constantLine.m_lineStyle.m_fWidth=lineWidth;
					}
					m_rd.WI(constantLine.QF);
				}
				else if(series is SeriesXY.BarSeries)
				{
					SeriesXY.BarSeries bars=series as SeriesXY.BarSeries;
					// The bar fill is made from m_fill by Fill.CCD and cached. A bitmap fill is
					// switched to the Stretch layout for the icon.
					if(bars.m_fillLegendIcon==null||legendBox.HB)
					{
						bars.m_fillLegendIcon=Fill.CCD(bars.m_fill,true);
						if(bars.m_fillLegendIcon.m_enumStyle==RectFillStyle.Bitmap)
						{
							bars.m_fillLegendIcon.m_bitmapFill.m_enumLayout=BitmapFillLayout.Stretch;
						}
					}
					RectangleF iconBounds=new RectangleF(iconX,iconCenterY-iconHeight/2,iconWidth,iconHeight);
					// The bar rectangle is inset 3 pixels on each side horizontally and takes the
					// check box's row and height; iconBounds is passed separately.
					NMC(new Rectangle(iconX+3,checkBoxY,iconWidth-6,checkBoxSize),bars.m_fillLegendIcon,true,iconBounds);
					// A 2-pixel black strip is drawn with the bars. For vertical bars it runs
					// along the bottom of the check-box row. For horizontal bars it is a vertical
					// strip at the icon's left edge, iconWidth tall and centred on the check box.
					if(m_viewXY.BarViewOptions.Orientation==BarsOrientation.Vertical)
					{
						m_rd.VJ(new RectangleF(iconX,checkBoxY+checkBoxSize-2,iconWidth,2),Color.Black);
					}
					else
					{
						m_rd.VJ(new RectangleF(iconX+1,checkBoxY-(iconWidth-checkBoxSize)/2,2,iconWidth),Color.Black);
					}
				}
				else if(series is SeriesXY.Band)
				{
					SeriesXY.Band band=series as SeriesXY.Band;
					// The band icon fill is built once, when m_fillLegendIcon is null;
					// legendBox.HB is not checked in this branch.
					if(band.m_fillLegendIcon==null)
					{
						band.m_fillLegendIcon=Fill.CCD(band.m_fill,true);
						if(band.m_fillLegendIcon.m_enumStyle==RectFillStyle.Bitmap)
						{
							band.m_fillLegendIcon.m_bitmapFill.m_enumLayout=BitmapFillLayout.Stretch;
						}
					}
					RectangleF iconBounds=new RectangleF(iconX,iconCenterY-iconHeight/2,iconWidth,iconHeight);
					NMC(new Rectangle(iconX+3,checkBoxY,iconWidth-6,checkBoxSize),band.m_fillLegendIcon,true,iconBounds);
				}
				else if(series is SeriesXY.StockSeries)
				{
					SeriesXY.StockSeries stock=series as SeriesXY.StockSeries;
					// Up and down fills are cached separately in XJ and YJ, and each is built only
					// when it is null.
					if(stock.XJ==null)
					{
						stock.XJ=Fill.CCD(stock.m_fillUp,true);
						if(stock.XJ.m_enumStyle==RectFillStyle.Bitmap)
						{
							stock.XJ.m_bitmapFill.m_enumLayout=BitmapFillLayout.Stretch;
						}
					}
					if(stock.YJ==null)
					{
						stock.YJ=Fill.CCD(stock.m_fillDown,true);
						if(stock.YJ.m_enumStyle==RectFillStyle.Bitmap)
						{
							stock.YJ.m_bitmapFill.m_enumLayout=BitmapFillLayout.Stretch;
						}
					}
					RectangleF iconBounds=new RectangleF(iconX,iconCenterY-iconHeight/2,iconWidth,iconHeight);
					// The icon is split into two candle bodies. With iconWidth 20, bodyWidth is 9:
					// the up body starts at iconX and the down body at iconX+10, and each is 3/4
					// of the icon height tall.
					int bodyWidth=(iconWidth-2)/2;
					if(stock.m_style==StockStyle.Default||stock.m_style==StockStyle.OptimizedCandleStick)
					{
						// Each stick is m_iStickWidth wide and placed on a quarter point of the
						// icon, iconX+iconWidth/4 for up and iconX+iconWidth-iconWidth/4 for down,
						// in its own stick colour.
						m_rd.VJ(new RectangleF(iconX+iconWidth/4-stock.m_iStickWidth/2-1,checkBoxY-2,stock.m_iStickWidth,iconHeight-1),stock.m_colorStickUp);
						NMC(new Rectangle(iconX,iconCenterY-iconHeight/3-1,bodyWidth,3*iconHeight/4),stock.XJ,true,iconBounds);
						m_rd.VJ(new RectangleF(iconX+iconWidth-iconWidth/4-stock.m_iStickWidth/2-1,checkBoxY-2,stock.m_iStickWidth,iconHeight-1),stock.m_colorStickDown);
						NMC(new Rectangle(iconX+iconWidth/2,iconCenterY-iconHeight/3-1,bodyWidth,3*iconHeight/4),stock.YJ,true,iconBounds);
					}
					else
					{
						// Other styles get two 2-pixel sticks at the quarter points, each with a
						// short stepped polyline in its stick colour. The up polyline runs from
						// near the bottom to checkBoxY+9, and the down one from checkBoxY+3 to
						// near the bottom. One temporary LineStyle is shared by both, with its
						// colour switched between them, and these pieces are built on every call
						// without caching.
						LineStyle stickStyle=new LineStyle((IChartNode)null);
						stickStyle.m_color=stock.m_colorStickUp;stickStyle.m_fWidth=2;
						int stickX=iconX+iconWidth/4-2;m_rd.VJ(new RectangleF(stickX,checkBoxY-2,2,iconHeight-1),stock.m_colorStickUp);
						m_rd.WI(m_rd.ZG(new PointFloat[]{new PointFloat(stickX-3,checkBoxY+iconHeight-6),new PointFloat(stickX,checkBoxY+iconHeight-6),new PointFloat(stickX+1,checkBoxY+9),new PointFloat(stickX+5,checkBoxY+9)},true,stickStyle,false,false));
						stickX=iconX+iconWidth-iconWidth/4-2;m_rd.VJ(new RectangleF(stickX,checkBoxY-2,2,iconHeight-1),stock.m_colorStickDown);
						stickStyle.m_color=stock.m_colorStickDown;
						m_rd.WI(m_rd.ZG(new PointFloat[]{new PointFloat(stickX-3,checkBoxY+3),new PointFloat(stickX,checkBoxY+3),new PointFloat(stickX+1,checkBoxY+iconHeight-6),new PointFloat(stickX+5,checkBoxY+iconHeight-6)},true,stickStyle,false,false));
					}
				}
				else if(series is SeriesXY.HighLowSeriesBase)
				{
					SeriesXY.HighLowSeriesBase highLow=series as SeriesXY.HighLowSeriesBase;
					// The icon rectangle is stored in m_viewXY.DFB.
					m_viewXY.DFB=new Rectangle(iconX,iconCenterY-iconHeight/2,iconWidth,iconHeight);
					int left,middle,right;int top,upperQuarter,center,bottom,lowerQuarter;
					left=iconX;middle=left+iconWidth/2;right=left+iconWidth;
					// Integer division sets the guide lines. With iconCenterY 20 and iconHeight
					// 16, top is 12, upperQuarter 16, center 20, bottom 28 and lowerQuarter 24.
					// Horizontally, left, middle and right lie at 0, iconWidth/2 and iconWidth
					// from iconX.
					top=iconCenterY-iconHeight/2;upperQuarter=top+iconHeight/4;center=top+iconHeight/2;bottom=top+iconHeight;lowerQuarter=bottom-iconHeight/4;
					PointFloat[]area;
					// For HighLowSeries, the shaded shape's lower edge climbs from (left,bottom)
					// to lowerQuarter, the same path the low line below follows. Otherwise the
					// lower edge stays on bottom. In both shapes the upper edge runs
					// (left,upperQuarter), (middle,top), (right,center), which matches the high
					// line.
					if(series is SeriesXY.HighLowSeries)
					{
						area=new PointFloat[12]{new PointFloat(left,upperQuarter),new PointFloat(left,bottom),new PointFloat(middle,lowerQuarter),new PointFloat(left,upperQuarter),new PointFloat(middle,lowerQuarter),new PointFloat(middle,top),new PointFloat(middle,lowerQuarter),new PointFloat(right,center),new PointFloat(middle,top),new PointFloat(middle,lowerQuarter),new PointFloat(right,lowerQuarter),new PointFloat(right,center)};
					}
					else
					{
						area=new PointFloat[12]{new PointFloat(left,upperQuarter),new PointFloat(left,bottom),new PointFloat(middle,bottom),new PointFloat(left,upperQuarter),new PointFloat(middle,bottom),new PointFloat(middle,top),new PointFloat(middle,bottom),new PointFloat(right,bottom),new PointFloat(middle,top),new PointFloat(middle,top),new PointFloat(right,bottom),new PointFloat(right,center)};
					}
					int vertexCount=area.Length;Color[]colors=new Color[vertexCount];
					// Each vertex gets a percent from its height in the icon, passed to
					// ChartTools.CalcGradient with m_color and m_colorGradient. With iconHeight
					// 16, a vertex at bottom (28) gives 0 and one at top (12) gives 100.
					for(int i=0;i<vertexCount;i++)
					{
						double percent=100f*((bottom-area[i].Y)/iconHeight);
						colors[i]=ChartTools.CalcGradient(highLow.m_fill.m_color,highLow.m_fill.m_colorGradient,percent);
					}
					// FC is saved here and handed back to DG only at the end of the branch, after
					// all lines and points are drawn.
					bool antialiasing=m_rd.FC;
					m_rd.DG(true);
					m_rd.WI(m_rd.EI(area,colors,false));
					// The low line is drawn only for HighLowSeries, along that shape's raised
					// lower edge.
					if(highLow.m_bLineVisibleLow&&series is SeriesXY.HighLowSeries)
					{
						if(highLow.AR==null||legendBox.HB)
						{
							LineJointMitering mitering=highLow.m_lineStyleLow.m_enumJointMitering;
							highLow.m_lineStyleLow.m_enumJointMitering=LineJointMitering.Mitered;
							// Line width is capped at 2 for the icon, so 5 becomes 2 and 1.5
							// stays. The saved width and mitering are restored after the build.
							float lineWidth=highLow.m_lineStyleLow.m_fWidth;if(2<lineWidth){highLow.m_lineStyleLow.m_fWidth=2;}
							highLow.AR=m_rd.ZG(new PointFloat[]{new PointFloat(left,bottom),new PointFloat(middle,lowerQuarter),new PointFloat(right,lowerQuarter)},false,highLow.m_lineStyleLow,true,false);
							highLow.m_lineStyleLow.m_enumJointMitering=mitering;highLow.m_lineStyleLow.m_fWidth=lineWidth;
						}
						m_rd.WI(highLow.AR);
					}
					if(highLow.m_bLineVisible)
					{
						if(highLow.QF==null||legendBox.HB)
						{
							LineJointMitering mitering=highLow.m_lineStyle.m_enumJointMitering;
							float lineWidth=highLow.m_lineStyle.m_fWidth;if(2<lineWidth){highLow.m_lineStyle.m_fWidth=2;}
							highLow.m_lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
							highLow.QF=m_rd.ZG(new PointFloat[]{new PointFloat(left,upperQuarter),new PointFloat(middle,top),new PointFloat(right,center)},false,highLow.m_lineStyle,true,false);
							highLow.m_lineStyle.m_enumJointMitering=mitering;highLow.m_lineStyle.m_fWidth=lineWidth;
						}
						m_rd.WI(highLow.QF);
					}
					// High-low markers are sized from half the icon width rather than the full
					// icon. With iconWidth 30, halfWidth is 15, and a square marker becomes
					// 7.5x7.5.
					float halfWidth=iconWidth/2.0f;
					if(highLow.m_bPointsVisibleLow)
					{
						if(highLow.m_pointStyleLow.m_enumShape==Shape.Bitmap)
						{
							if(highLow.m_pointStyleLow.TT==null||m_rd.QH(highLow.m_pointStyleLow.TT))
							{
								highLow.m_pointStyleLow.TT=m_rd.JH(highLow.m_pointStyleLow.m_bitmapImage,highLow.m_pointStyleLow.m_btBitmapAlphaLevel,false);
							}
						}
						if(highLow.BR==null||legendBox.HB)
						{
							float width=highLow.m_pointStyleLow.m_fWidth,height=highLow.m_pointStyleLow.m_fHeight,borderWidth=highLow.m_pointStyleLow.m_fBorderWidth,aspect=width/height;
							if(aspect<1){highLow.m_pointStyleLow.m_fWidth=0.5f*halfWidth*aspect;highLow.m_pointStyleLow.m_fHeight=0.5f*halfWidth;}
							else{highLow.m_pointStyleLow.m_fWidth=0.5f*halfWidth;highLow.m_pointStyleLow.m_fHeight=0.5f*halfWidth/aspect;}
							if(0<borderWidth)
							{
								highLow.m_pointStyleLow.m_fBorderWidth=2;
							}
							int pointX=iconX;int pointY=iconCenterY;
							if(highLow.m_pointStyleLow.m_enumShape==Shape.Flag||highLow.m_pointStyleLow.m_enumShape==Shape.FlagLightning)
							{
								float angle=(float)MathRoutines.DegreesAsRadians(highLow.m_pointStyleLow.m_fAngle);
								Vector2 offset=new Vector2(0,iconHeight);
								Vector4 rotated=Vector2.Transform(offset,SharpDX.Matrix.RotationZ(angle));
								offset.X=rotated.X/4.0f;offset.Y=rotated.Y/4.0f;
								// The low flag's vertical shift is 4 pixels less than the high
								// flag's, so at angle 0 with iconHeight 16 the shift cancels to 0.
								pointX-=(int)offset.X;pointY+=(int)offset.Y-4;
							}
							// The low marker sits at the icon's bottom centre,
							// pointY+iconHeight/2, and is cached in BR.
							highLow.BR=m_rd.AI(new PointFloat[]{new PointFloat(pointX+iconWidth/2,pointY+iconHeight/2)},highLow.m_pointStyleLow,true,false);
							highLow.m_pointStyleLow.m_fWidth=width;highLow.m_pointStyleLow.m_fHeight=height;highLow.m_pointStyleLow.m_fBorderWidth=borderWidth;
						}
						m_rd.WI(highLow.BR);
					}
					if(highLow.m_bPointsVisibleHigh)
					{
						if(highLow.m_pointStyleHigh.m_enumShape==Shape.Bitmap)
						{
							if(highLow.m_pointStyleHigh.TT==null||m_rd.QH(highLow.m_pointStyleHigh.TT))
							{
								highLow.m_pointStyleHigh.TT=m_rd.JH(highLow.m_pointStyleHigh.m_bitmapImage,highLow.m_pointStyleHigh.m_btBitmapAlphaLevel,false);
							}
						}
						if(highLow.UF==null||legendBox.HB)
						{
							float width=highLow.m_pointStyleHigh.m_fWidth,height=highLow.m_pointStyleHigh.m_fHeight,borderWidth=highLow.m_pointStyleHigh.m_fBorderWidth,aspect=width/height;
							if(aspect<1){highLow.m_pointStyleHigh.m_fWidth=0.5f*halfWidth*aspect;highLow.m_pointStyleHigh.m_fHeight=0.5f*halfWidth;}
							else{highLow.m_pointStyleHigh.m_fWidth=0.5f*halfWidth;highLow.m_pointStyleHigh.m_fHeight=0.5f*halfWidth/aspect;}
							if(0<borderWidth)
							{
								highLow.m_pointStyleHigh.m_fBorderWidth=2;
							}
							int pointX=iconX;int pointY=iconCenterY;
							if(highLow.m_pointStyleHigh.m_enumShape==Shape.Flag||highLow.m_pointStyleHigh.m_enumShape==Shape.FlagLightning)
							{
								float angle=(float)MathRoutines.DegreesAsRadians(highLow.m_pointStyleHigh.m_fAngle);
								Vector2 offset=new Vector2(0,iconHeight);
								Vector4 rotated=Vector2.Transform(offset,SharpDX.Matrix.RotationZ(angle));
								offset.X=rotated.X/4.0f;offset.Y=rotated.Y/4.0f;
								pointX-=(int)offset.X;pointY+=(int)offset.Y;
							}
							// The high marker sits at the top centre, pointY-iconHeight/2, and is
							// cached in UF.
							highLow.UF=m_rd.AI(new PointFloat[]{new PointFloat(pointX+iconWidth/2,pointY-iconHeight/2)},highLow.m_pointStyleHigh,true,false);
							highLow.m_pointStyleHigh.m_fWidth=width;highLow.m_pointStyleHigh.m_fHeight=height;highLow.m_pointStyleHigh.m_fBorderWidth=borderWidth;
						}
						m_rd.WI(highLow.UF);
					}
					m_rd.DG(antialiasing);
				}
				else if(series is SeriesXY.PolygonSeries)
				{
					SeriesXY.PolygonSeries polygon=series as SeriesXY.PolygonSeries;
					int left,middle,right,top,upperQuarter,center,bottom,lowerQuarter;
					left=iconX;middle=left+iconWidth/2;right=left+iconWidth;
					top=iconCenterY-iconHeight/2;upperQuarter=top+iconHeight/4;center=top+iconHeight/2;bottom=top+iconHeight;lowerQuarter=bottom-iconHeight/4;
					// The polygon icon is a fixed twelve-vertex shape, shaded by height the same
					// way as the high-low icon.
					PointFloat[]area=new PointFloat[12]{new PointFloat(left,upperQuarter),new PointFloat(left,bottom),new PointFloat(middle,bottom),new PointFloat(left,upperQuarter),new PointFloat(middle,bottom),new PointFloat(middle,top),new PointFloat(middle,bottom),new PointFloat(right,center),new PointFloat(middle,top),new PointFloat(middle,bottom),new PointFloat(right,lowerQuarter),new PointFloat(right,center)};
					int vertexCount=area.Length;Color[]colors=new Color[vertexCount];
					for(int i=0;i<vertexCount;i++)
					{
						double percent=100f*((bottom-area[i].Y)/iconHeight);
						colors[i]=ChartTools.CalcGradient(polygon.m_fill.m_color,polygon.m_fill.m_colorGradient,percent);
					}
					bool antialiasing=m_rd.FC;m_rd.DG(true);
					m_rd.WI(m_rd.EI(area,colors,false));
					if(polygon.m_bBorderVisible)
					{
						if(polygon.SS==null||legendBox.HB)
						{
							LineJointMitering mitering=polygon.m_lineStyle.m_enumJointMitering;
							polygon.m_lineStyle.m_enumJointMitering=LineJointMitering.Mitered;
							float lineWidth=polygon.m_lineStyle.m_fWidth;if(2<lineWidth){polygon.m_lineStyle.m_fWidth=2;}
							// The border traces the outline through left-bottom, upperQuarter,
							// top, center, lowerQuarter and bottom, then back to the start to
							// close it. Its width is capped at 2 for the build.
							polygon.SS=m_rd.ZG(new PointFloat[]{new PointFloat(left,bottom),new PointFloat(left,upperQuarter),new PointFloat(middle,top),new PointFloat(right,center),new PointFloat(right,lowerQuarter),new PointFloat(middle,bottom),new PointFloat(left,bottom)},false,polygon.m_lineStyle,true,false);
							polygon.m_lineStyle.m_enumJointMitering=mitering;polygon.m_lineStyle.m_fWidth=lineWidth;
						}
						if(polygon.m_lineStyle.m_enumAntiAliasing==LineAntiAliasing.None)
						{
							m_rd.WI(polygon.SS);
						}
						else
						{
							m_rd.DG(true);
							m_rd.WI(polygon.SS);
						}
					}
					// This hands back the FC value read before the shading.
					m_rd.DG(antialiasing);
				}
			}
			RectangleF titleBounds=RectangleF.Empty;
			LegendBoxXY legendBoxXY=legendBox as LegendBoxXY;
			// && binds tighter than ||, so SE alone selects the highlight colour. The mouse-over
			// state also needs m_bHighlightSeriesWhenMouseOverTitle to be set.
			if(series.K==MouseItemBase.ObjectMouseState.IdleMouseOver&&legendBoxXY.m_bHighlightSeriesWhenMouseOverTitle||series.SE){titleColor=legendBoxXY.m_colorHighlightSeriesTitle;}
			// The title is queued as an HH entry at (titleX, titleY) with Far alignment on both
			// axes, and titleBounds is passed by reference.
			textItems.Add(new HH(legendBox,null,title,new PointFloat(titleX,titleY),titleFont,titleColor,Alignment.Far,Alignment.Far,0,ref titleBounds));
			// The title size from m_rd.FJ is cached in VE.B and measured only while VE.B is
			// RectangleF.Empty; its position is refreshed on every call.
			if(series.VE.B==RectangleF.Empty)
			{
				series.VE.B=m_rd.FJ(title,titleFont);
			}
			series.VE.B.X=titleX;series.VE.B.Y=titleY;
			// The check box shows series.m_bVisible using the colours of m_viewXY.m_legendBox, and
			// its square is stored in VE.A. When no check box is shown, VE.A keeps whatever it
			// held before.
			if(showCheckBox)
			{
				m_rd.UJ(checkBoxX,checkBoxY,checkBoxSize,2,series.m_bVisible,m_viewXY.m_legendBox.m_colorCheckBox,m_viewXY.m_legendBox.m_colorCheckMark);
				series.VE.A=new Rectangle(checkBoxX,checkBoxY,checkBoxSize,checkBoxSize);
			}
		}
		#endregion
	}
	#endregion
}
