/*
 * Renders every bar series of the XY view, once for each Y axis, in three passes per axis. First
 * it collects the visible series bound to the given X axis and to that Y axis, empties their XIB
 * and YIB lists, and hands them to KPC, JPC and IPC. The resulting positions are stored on both
 * axes. The later passes read the rectangles held in each series' XIB. The shadow pass draws
 * offset copies of those rectangles, the bar pass draws them with per-bar fills from ZIB, and
 * titles follow each series unless stacking defers them to a final pass for the axis.
 */
using System;

namespace Arction.WPF.LightningChartUltimate{
public sealed partial class LightningChartUltimate:System.Windows.Controls.ContentControl,IChartNode{
private void RenderBarSeries(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX,System.Drawing.Rectangle graphArea){
float segmentTop=(float)m_viewXY.m_margins.Left;
// Layered is used when the view has no axis layout object; only Stacked and Segmented change the
// clipping below.
YAxesLayout yAxesLayout=YAxesLayout.Layered;
if(m_viewXY.m_axisLayout!=null){
yAxesLayout=m_viewXY.m_axisLayout.m_YAxesLayout;
}
HY.KB(new System.Drawing.RectangleF(0,0,SZ,RZ),0,System.Drawing.Color.White,System.Drawing.Color.White,0);
int yAxisCount=m_viewXY.m_listYAxes.Count;
for(int yAxisIndex=0;yAxisIndex<yAxisCount;yAxisIndex++){
Arction.WPF.LightningChartUltimate.Axes.AxisY axisY=m_viewXY.m_listYAxes[yAxisIndex];
System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>seriesOfAxis=new System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>();
float segmentHeight;
axisY.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
int maxValueCount=0;
int positionCount=0;
// Screen coordinate of X value 0, later passed to IPC; it depends only on the X axis but is
// recomputed for each Y axis.
float zeroCoord=axisX.ValueToCoord(0);
bool hidden=false;
int allSeriesCount=m_viewXY.m_listBarSeries.Count;
for(int allSeriesIndex=0;allSeriesIndex<allSeriesCount;allSeriesIndex++){
Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series=m_viewXY.m_listBarSeries[allSeriesIndex];
if(series.A==null||series.B==null){
series.SetSubNodeOwners(m_viewXY);
}
// hidden is passed by ref and is not reset between series, so whatever SVB leaves in it carries
// over to the next series of this Y axis.
series.SVB(ref hidden);
if(series.m_bVisible&&series.IB==axisX&&series.JB==axisY&&!hidden){
// Emptied before KPC runs; the shadow, bar and title passes below read XIB as the list of bar
// rectangles.
series.XIB.Clear();series.YIB.Clear();
seriesOfAxis.Add(series);
// Ends as the longest m_aValues among the kept series, e.g. lengths 3, 7 and 5 give 7; with no
// kept series it stays 0.
if(series.m_aValues.Length>maxValueCount){
maxValueCount=series.m_aValues.Length;
}}}
System.Collections.Generic.List<A.KH>positions=new System.Collections.Generic.List<A.KH>();
int seriesCount=seriesOfAxis.Count;
// positionCount is re-read from the list itself afterwards, so JPC and IPC see the list's actual
// count.
positionCount=KPC(seriesOfAxis,maxValueCount,positionCount,positions,seriesCount);
axisY.PCB=positions;
positionCount=positions.Count;
int bottomEdge=RZ-m_viewXY.m_iMarginBottom;
int boundaryIndex=-1;
// boundaryIndex starts at -1 and takes whatever JPC returns; bottomEdge is RZ less the bottom
// margin.
boundaryIndex=JPC(axisY,positionCount,positions,bottomEdge,boundaryIndex);
positionCount=IPC(axisX,axisY,positionCount,zeroCoord,positions,boundaryIndex);
// The horizontal axis extremes are cleared here and then set to the first and last position, so after
// the loop they hold those of the last vertical axis; with an empty list they stay null.
axisX.AS=null;
axisX.BS=null;
if(positions.Count>0){
axisX.AS=positions[0];
axisX.BS=positions[positions.Count-1];
}
// Shadow bars are culled against these four edges of graphArea.
float clipLeft=graphArea.Left;
float clipRight=graphArea.Right;
float clipTop=graphArea.Top;
float clipBottom=graphArea.Bottom;
int shadowSeriesIndex;
Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries shadowSeries;
int barCount;
A.XG boundingPath;
System.Drawing.RectangleF oldClip;
System.Drawing.RectangleF[]shadowRects;
System.Drawing.RectangleF barRect;
int barIndex;
bool outside;
A.XG shadowPath;
System.Drawing.RectangleF segmentClip;
for(shadowSeriesIndex=0;
shadowSeriesIndex<seriesCount;
shadowSeriesIndex++){
shadowSeries=seriesOfAxis[shadowSeriesIndex];
if(shadowSeries.IB!=null&&shadowSeries.JB!=null){
barCount=shadowSeries.XIB.Count;
// Each series reads the segment of its own Y axis, which equals axisY here because only series
// bound to it were kept.
shadowSeries.JB.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
//Get the bounding path
boundingPath=null;
// QRC builds a path only when UE is set; that path is passed to HY.DB after HY.CB, just before the
// shadow is drawn.
if(shadowSeries.UE!=null){
boundingPath=QRC(shadowSeries,axisX.m_dMinimum,axisX.m_dMaximum,segmentTop,segmentHeight);
}//Draw shadow
if(shadowSeries.m_shadow.m_bVisible){
// The rectangle returned by HY.w is kept and handed back to HY.NB after drawing, so the state is
// left as found.
oldClip=HY.w();
HY.NB(graphArea);
shadowRects=new System.Drawing.RectangleF[barCount];
for(barIndex=0;
barIndex<barCount;
barIndex++){
barRect=shadowSeries.XIB[barIndex];
// A bar is outside only when the span covering both the bar and its offset copy misses the box on
// some side. E.g. with Right 95, X offset 10 and clipLeft 100, the span reaches 105, so the bar is
// kept.
outside=Math.Max(barRect.Right+shadowSeries.m_shadow.m_offset.m_iX,barRect.Right)<clipLeft||clipRight<Math.Min(barRect.Left,barRect.Left+shadowSeries.m_shadow.m_offset.m_iX)||Math.Max(barRect.Bottom,barRect.Bottom+shadowSeries.m_shadow.m_offset.m_iY)<clipTop||clipBottom<Math.Min(barRect.Top,barRect.Top+shadowSeries.m_shadow.m_offset.m_iY);
//check if outside visible area
if(!outside){
shadowRects[barIndex].X=barRect.X+shadowSeries.m_shadow.m_offset.m_iX;
shadowRects[barIndex].Y=barRect.Y+shadowSeries.m_shadow.m_offset.m_iY;
shadowRects[barIndex].Width=barRect.Width;
shadowRects[barIndex].Height=barRect.Height;
}else{
// Culled bars keep zero width at position 0,0 instead of being removed, so shadowRects stays
// index-aligned with XIB.
shadowRects[barIndex].Width=0;
}}//Draw
shadowPath=HY.RB(shadowRects,shadowSeries.m_shadow.m_color,shadowSeries.m_shadow.m_color,Direction.None,0,shadowSeries.m_shadow.m_color);
//Graph clipping
if(shadowSeries.m_bLimitYToStackSegment&&yAxesLayout==YAxesLayout.Stacked){
segmentClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
segmentClip.Intersect(graphArea);
HY.NB(segmentClip);
}else{
HY.NB(graphArea);
}if(boundingPath!=null){
HY.CB();
HY.DB(boundingPath);
}HY.V(shadowPath);
HY.NB(oldClip);
}else{
//destroy path data
shadowSeries.WIB=null;
}}}//Draw bars
System.Collections.Generic.List<System.Collections.Generic.List<A.HH>>deferredTexts=new System.Collections.Generic.List<System.Collections.Generic.List<A.HH>>();
System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>deferredSeries=new System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>();
System.Collections.Generic.List<System.Drawing.RectangleF>deferredRects=new System.Collections.Generic.List<System.Drawing.RectangleF>();
System.Collections.Generic.List<System.Drawing.RectangleF>deferredClips=new System.Collections.Generic.List<System.Drawing.RectangleF>();
// These lists are filled only for titles that are both deferred and not culled, always in the same
// branch, so one index addresses the same title in each.
System.Collections.Generic.List<bool>deferredSegmentFlags=new System.Collections.Generic.List<bool>();
for(int seriesIndex=0;
seriesIndex<seriesCount;
seriesIndex++){
Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries barSeries=seriesOfAxis[seriesIndex];
System.Drawing.RectangleF savedClip=HY.w();
// A series counts as highlighted when SE is set, or when K is non-zero and a mouse highlight mode
// other than None is chosen.
bool highlighted=barSeries.SE||(barSeries.K!=0&&barSeries.m_mouseHighlight!=MouseOverHighlight.None);
int seriesBarCount=barSeries.XIB.Count;
barSeries.JB.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
//Get the bounding path
A.XG barsPath=null;
if(barSeries.UE!=null){
barsPath=QRC(barSeries,axisX.m_dMinimum,axisX.m_dMaximum,segmentTop,segmentHeight);
}if(0<seriesBarCount){
//! Create as many gradient objects for reserved bars
//! as is the number of total bars.
while(barSeries.ZIB.Count<seriesBarCount){
barSeries.ZIB.Add(Fill.CCD(barSeries.m_fill,true));
}//Remove extra gradient objects from dynamically extended list
// this happens when points are removed from beginning of fifo queue.
if(barSeries.ZIB.Count>barSeries.XIB.Count){
for(int extraIndex=barSeries.XIB.Count;
extraIndex<barSeries.ZIB.Count;
extraIndex++){
barSeries.JHD(barSeries.XIB.Count,barSeries.ZIB.Count-barSeries.XIB.Count);
}}int fillCount=barSeries.ZIB.Count;
// The base colours and gradient type are saved from m_fill before any highlight so they can be
// written back after drawing.
Fill myFillSource_=barSeries.m_fill;
System.Drawing.Color fillColor=myFillSource_.m_color;
System.Drawing.Color gradientColor=myFillSource_.m_colorGradient;
System.Drawing.Color tintColor=myFillSource_.m_bitmapFill.m_imageTintColor;
GradientFill gradientType=myFillSource_.m_enumGradientFillType;
if(highlighted){
//Highlight bars
if(barSeries.m_mouseHighlight==MouseOverHighlight.Blink){
// QZ counts blink renders. Each fill's colour, gradient colour and tint come from CalcGradient of
// the saved base colour with BZ and 50.
QZ++;
for(int fillIndex=0;
fillIndex<fillCount;
fillIndex++){
barSeries.ZIB[fillIndex].m_color=ChartTools.CalcGradient(fillColor,BZ,50);
barSeries.ZIB[fillIndex].m_colorGradient=ChartTools.CalcGradient(gradientColor,BZ,50);
barSeries.ZIB[fillIndex].m_bitmapFill.m_imageTintColor=ChartTools.CalcGradient(tintColor,BZ,50);
barSeries.ZIB[fillIndex].m_enumGradientFillType=gradientType;
}}else if(barSeries.m_mouseHighlight==MouseOverHighlight.Simple){
for(int fillIndex=0;
fillIndex<fillCount;
fillIndex++){
barSeries.ZIB[fillIndex].m_color=ChartTools.CalcGradient(fillColor,DefaultColors.I,50);
barSeries.ZIB[fillIndex].m_colorGradient=ChartTools.CalcGradient(gradientColor,DefaultColors.I,50);
barSeries.ZIB[fillIndex].m_bitmapFill.m_imageTintColor=ChartTools.CalcGradient(tintColor,DefaultColors.I,50);
barSeries.ZIB[fillIndex].m_enumGradientFillType=gradientType;
}}}//Graph clipping
HY.NB(graphArea);
// The segment band is used only when the series is limited to it and the layout is Stacked or
// Segmented; otherwise the whole graphArea applies.
if(barSeries.m_bLimitYToStackSegment){
if(yAxesLayout==YAxesLayout.Stacked||yAxesLayout==YAxesLayout.Segmented){
System.Drawing.RectangleF barsClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
barsClip.Intersect(graphArea);
HY.NB(barsClip);
}else{
HY.NB(graphArea);
}}else{
HY.NB(graphArea);
}if(barsPath!=null){
HY.CB();
HY.DB(barsPath);
}GRC(barSeries.XIB,barSeries.ZIB,0,barSeries.m_fBorderWidth,barSeries.m_colorBorder,false);
if(highlighted){
// Restoring writes the saved m_fill colours into every ZIB entry, so a per-bar colour that
// differed from m_fill before a highlight is replaced. The gradient type needs no restore, because
// the highlight set it to m_fill's own.
barSeries.m_fill.m_color=fillColor;
barSeries.m_fill.m_colorGradient=gradientColor;
for(int fillIndex=0;
fillIndex<fillCount;
fillIndex++){
barSeries.ZIB[fillIndex].m_color=fillColor;
barSeries.ZIB[fillIndex].m_colorGradient=gradientColor;
barSeries.ZIB[fillIndex].m_bitmapFill.m_imageTintColor=tintColor;
}}}//draw bar titles
for(int labelIndex=0;
labelIndex<seriesBarCount;
labelIndex++){
System.Drawing.RectangleF labelBar=barSeries.XIB[labelIndex];
// Titles need a visible label style and non-empty text; labelIndex runs over XIB, and m_aValues is
// read at the same index.
if(barSeries.m_labelStyle.m_bVisible&&barSeries.m_aValues[labelIndex].Text!=null&&barSeries.m_aValues[labelIndex].Text.Length>0){
double value=barSeries.m_aValues[labelIndex].Value;
Alignment horizAlign=Alignment.Center;
Alignment vertAlign=Alignment.Center;
int labelX=0;
float labelY=0;
bool segmentAligned=false;
// Each vertical mode picks an anchor y and an alignment. Outside titles move away from the anchor
// by m_iDistance and inside ones move inward, plus the border width when the border is Outer. E.g.
// BarTop outside with bar Y 120, distance 4 and an Outer border of 2 gives y 114 with Near.
if(barSeries.m_labelStyle.m_enumVertAlign==BarsTitleVerticalAlign.BarTop){
labelY=MathRoutines.RoundToInt(labelBar.Y);
if(barSeries.m_labelStyle.m_bOutside){
vertAlign=Alignment.Near;
labelY-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY-=barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
vertAlign=Alignment.Far;
labelY+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY+=barSeries.m_labelStyle.m_border.m_fWidth;
}}}else if(barSeries.m_labelStyle.m_enumVertAlign==BarsTitleVerticalAlign.BarCenter){
labelY=MathRoutines.RoundToInt(labelBar.Y+labelBar.Height/2);
vertAlign=Alignment.Center;
}else if(barSeries.m_labelStyle.m_enumVertAlign==BarsTitleVerticalAlign.BarBottom){
labelY=MathRoutines.RoundToInt(labelBar.Y+labelBar.Height);
if(barSeries.m_labelStyle.m_bOutside){
vertAlign=Alignment.Far;
labelY+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY+=barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
vertAlign=Alignment.Near;
labelY-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY-=barSeries.m_labelStyle.m_border.m_fWidth;
}}}else if(barSeries.m_labelStyle.m_enumVertAlign==BarsTitleVerticalAlign.StackSegmentTop){
// Segment-aligned titles anchor to the Y axis segment instead of the bar and are handled
// differently for clipping below.
segmentAligned=true;
labelY=segmentTop;
if(barSeries.m_labelStyle.m_bOutside){
vertAlign=Alignment.Near;
labelY-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY-=barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
vertAlign=Alignment.Far;
labelY+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY+=barSeries.m_labelStyle.m_border.m_fWidth;
}}}else if(barSeries.m_labelStyle.m_enumVertAlign==BarsTitleVerticalAlign.StackSegmentBottom){
segmentAligned=true;
labelY=segmentTop+segmentHeight;
if(barSeries.m_labelStyle.m_bOutside){
vertAlign=Alignment.Far;
labelY+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY+=barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
vertAlign=Alignment.Near;
labelY-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelY-=barSeries.m_labelStyle.m_border.m_fWidth;
}}}//Check HorizAlign
// Only titles that are not centred horizontally are deferred, and only under a stacking mode.
bool deferred=false;
if(barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarCenter){
labelX=MathRoutines.RoundToInt(labelBar.X+labelBar.Width/2);
horizAlign=Alignment.Center;
}else{
bool atLeftEdge=false;
if(m_viewXY.m_barViewOptions.m_enumStacking==StackingMode.None){
// Without stacking, the side follows the value's sign and the axis direction. BarLeft means the
// left edge for a non-negative value on a normal axis, and the side flips for a negative value or
// a reversed axis; e.g. BarLeft with value -3 on a normal axis anchors at X + Width.
atLeftEdge=barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarLeft&&!barSeries.IB.m_bReversed&&0<=value||barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarLeft&&barSeries.IB.m_bReversed&&value<0||barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarRight&&barSeries.IB.m_bReversed&&0<=value||barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarRight&&!barSeries.IB.m_bReversed&&value<0;
}else{
// Under stacking the sign is ignored and only the axis direction flips the side.
atLeftEdge=barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarLeft&&!barSeries.IB.m_bReversed||barSeries.m_labelStyle.m_enumHorizAlign==BarsTitleHorizontalAlign.BarRight&&barSeries.IB.m_bReversed;
deferred=true;
}if(atLeftEdge){
labelX=MathRoutines.RoundToInt(labelBar.X);
if(barSeries.m_labelStyle.m_bOutside){
horizAlign=Alignment.Near;
labelX-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
// On X the border width is truncated to int, while on Y it is added as a float.
labelX-=(int)barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
horizAlign=Alignment.Far;
labelX+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelX+=(int)barSeries.m_labelStyle.m_border.m_fWidth;
}}}else{
labelX=MathRoutines.RoundToInt(labelBar.X+labelBar.Width);
if(barSeries.m_labelStyle.m_bOutside){
horizAlign=Alignment.Far;
labelX+=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelX+=(int)barSeries.m_labelStyle.m_border.m_fWidth;
}}else{
horizAlign=Alignment.Near;
labelX-=barSeries.m_labelStyle.m_iDistance;
if(barSeries.m_labelStyle.m_border.m_style==BorderType.Outer){
labelX-=(int)barSeries.m_labelStyle.m_border.m_fWidth;
}}}}labelX+=barSeries.m_labelStyle.m_offset.m_iX;
labelY+=barSeries.m_labelStyle.m_offset.m_iY;
//Graph clipping
System.Drawing.RectangleF labelOldClip=GDIRectFEmpty;
// For segment-aligned titles, the current rectangle is saved and GDIRectFEmpty is passed to HY.NB.
// The saved rectangle is handed back at the end of this title, and again after a deferred title is
// drawn.
if(segmentAligned){
labelOldClip=HY.w();
HY.NB(GDIRectFEmpty);
}else{
HY.NB(graphArea);
}System.Collections.Generic.List<A.HH>labelTexts=new System.Collections.Generic.List<A.HH>();
if(barSeries.m_labelStyle.m_font.m_fontWinforms==null){
barSeries.m_labelStyle.m_font.VLD();
}System.Drawing.Font labelFont=new System.Drawing.Font(barSeries.m_labelStyle.m_font.m_fontWinforms.FontFamily,barSeries.m_labelStyle.m_font.m_fontWinforms.Size*0.9f,barSeries.m_labelStyle.m_font.m_fontWinforms.Style);
// GC is replaced by this text's measured size while the HH is built, since the HH takes GC by ref.
// It is set back to oldTextRect at the end of the visible-title branch.
System.Drawing.RectangleF oldTextRect=barSeries.m_labelStyle.GC;
barSeries.m_labelStyle.GC=HY.WB(barSeries.m_aValues[labelIndex].Text,labelFont);
A.HH labelText=new A.HH(barSeries,null,barSeries.m_aValues[labelIndex].Text,new PointFloat(labelX,labelY),labelFont,barSeries.m_labelStyle.m_color,horizAlign,vertAlign,barSeries.m_labelStyle.m_dAngle,ref barSeries.m_labelStyle.GC);
labelText.J=HY.WB(barSeries.m_aValues[labelIndex].Text,labelFont);
PointFloat labelCenter=HZC(labelText,new LightningChartUltimate.YC(HY.WB));
// labelRect is centred on the point HZC returns and sized by GC. It serves as the culling box, the
// background rectangle and the clip.
System.Drawing.RectangleF labelRect=new System.Drawing.RectangleF(labelCenter.X-barSeries.m_labelStyle.GC.Width/2,labelCenter.Y-barSeries.m_labelStyle.GC.Height/2,barSeries.m_labelStyle.GC.Width,barSeries.m_labelStyle.GC.Height);
// Horizontally the title is tested against 0 to SZ, vertically against graphArea's top and bottom.
// A title that is outside is neither drawn nor deferred.
bool labelOutside=labelRect.Right<0||SZ<labelRect.Left||labelRect.Bottom<clipTop||clipBottom<labelRect.Top;
if(!labelOutside){
if(deferred){
deferredSeries.Add(barSeries);
deferredRects.Add(labelRect);
deferredClips.Add(labelOldClip);
deferredSegmentFlags.Add(segmentAligned);
}else{
if(barSeries.m_bLimitYToStackSegment){
if(yAxesLayout==YAxesLayout.Stacked||yAxesLayout==YAxesLayout.Segmented){
System.Drawing.RectangleF labelClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
labelClip.Intersect(labelRect);
HY.NB(labelClip);
}else{
HY.NB(labelRect);
}}else{
HY.NB(labelRect);
}BSC(labelRect,new PointFloat(0.5f,0.5f),barSeries.m_labelStyle.m_fill,!barSeries.m_labelStyle.m_bOutside,m_viewXY.DFB,barSeries.m_labelStyle.m_dAngle,barSeries.m_labelStyle.m_border.m_style,barSeries.m_labelStyle.m_border.m_fWidth,barSeries.m_labelStyle.m_border.m_color1,barSeries.m_labelStyle.m_border.m_color2);
}if(barSeries.m_labelStyle.m_shadow!=null){
// Shadow texts from VRB go first in the list, so the title text itself comes last.
labelTexts.AddRange(barSeries.m_labelStyle.m_shadow.VRB(labelText));
}labelTexts.Add(labelText);
if(deferred){
deferredTexts.Add(labelTexts);
}else{
// The text is clipped to the band overlapping graphArea, or to the whole graphArea, while the
// background above used the title box.
if(barSeries.m_bLimitYToStackSegment){
if(yAxesLayout==YAxesLayout.Stacked||yAxesLayout==YAxesLayout.Segmented){
System.Drawing.RectangleF textClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
textClip.Intersect(graphArea);
HY.NB(textClip);
}else{
HY.NB(graphArea);
}}else{
HY.NB(graphArea);
}HY.LB(labelTexts);
}barSeries.m_labelStyle.GC=oldTextRect;
}//Restore original clipping
if(segmentAligned){
HY.NB(labelOldClip);
}}}//Restore original clipping
// savedClip was taken before this series' bars and is handed back so the next series starts from
// it.
HY.NB(savedClip);
barSeries.XOB();
}//Draw deferred titles separately to get on top of others
// Deferred titles are drawn after the bars of every series on this Y axis, so bars of later series
// cannot cover them. The next Y axis collects its own list.
if(0<deferredSeries.Count){
int deferredCount=deferredSeries.Count;
for(int deferredIndex=0;
deferredIndex<deferredCount;
deferredIndex++){
Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries titleSeries=deferredSeries[deferredIndex];
// If JB is still null after SetSubNodeOwners, segmentTop and segmentHeight keep the values from
// the last series drawn above.
if(titleSeries.JB==null){
titleSeries.SetSubNodeOwners(m_viewXY);
}
if(titleSeries.JB!=null){
titleSeries.JB.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
}System.Drawing.RectangleF titleRect=deferredRects[deferredIndex];
System.Collections.Generic.List<A.HH>titleTexts=deferredTexts[deferredIndex];
bool titleSegmentAligned=deferredSegmentFlags[deferredIndex];
System.Drawing.RectangleF titleOldClip=deferredClips[deferredIndex];
//Graph clipping
if(titleSeries.m_bLimitYToStackSegment){
if(yAxesLayout==YAxesLayout.Stacked||yAxesLayout==YAxesLayout.Segmented){
System.Drawing.RectangleF titleClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
titleClip.Intersect(titleRect);
HY.NB(titleClip);
}else{
HY.NB(titleRect);
}}else{
HY.NB(titleRect);
}BSC(titleRect,new PointFloat(0.5f,0.5f),titleSeries.m_labelStyle.m_fill,!titleSeries.m_labelStyle.m_bOutside,m_viewXY.DFB,titleSeries.m_labelStyle.m_dAngle,titleSeries.m_labelStyle.m_border.m_style,titleSeries.m_labelStyle.m_border.m_fWidth,titleSeries.m_labelStyle.m_border.m_color1,titleSeries.m_labelStyle.m_border.m_color2);
if(titleSeries.m_bLimitYToStackSegment){
if(yAxesLayout==YAxesLayout.Stacked||yAxesLayout==YAxesLayout.Segmented){
System.Drawing.RectangleF textClip=new System.Drawing.RectangleF(graphArea.Left,segmentTop,graphArea.Width,segmentHeight);
textClip.Intersect(graphArea);
HY.NB(textClip);
}else{
HY.NB(graphArea);
}}else{
HY.NB(graphArea);
}HY.LB(titleTexts);
//Restore original clipping
if(titleSegmentAligned){
HY.NB(titleOldClip);
}}}}}
}
}
