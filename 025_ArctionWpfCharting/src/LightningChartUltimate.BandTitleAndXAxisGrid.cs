/*
 * Turns a band's title into batched text draw items and starts drawing an X axis major grid.
 * RenderBandTitle picks the band rectangle to place the title in. It builds an anchor point from
 * the title's alignment, the band border width and the title offset, and measures the text with a
 * font at 90 percent of the title's size. It then queues shadow items ahead of the text item under
 * a temporary drawing region restriction set through QAB, and restores the previous restriction
 * afterwards. RenderXAxisMajorGrid returns early unless a visible major grid exists, then passes
 * its arguments to DrawXAxisGrid along with the graph's top margin and height.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Shapes;
using Rectangle = System.Drawing.Rectangle;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable
	{
        private void RenderBandTitle(Band A, Rectangle C)
        {
            int nTitleLocationX = 0;
            int nTitleLocationY = 0;

            Alignment alignmentHoriz;
            Alignment alignmentVert;
            Arction.RenderingDefinitions.PointFloat posXY;
            RectangleF rectBand = GDIRectFEmpty;

            //Find biggest band
            if (A.m_enumBinding == AxisBinding.YAxis)
            {
                // Only the width is compared, and the test is strict, so among equal widths the
                // first rectangle is kept; with no rectangles rectBand stays GDIRectFEmpty.
                foreach (RectangleF rectTemp in A.m_rectangles)
                {
                    //findBiggestRect
                    if (rectBand.Width < rectTemp.Width)
                    {
                        rectBand = rectTemp;
                    }
                }
            }
            else 
            {
                rectBand = A.m_timeRectangle;
            }

            //Find title position
            if (A.m_title.m_enumHorizAlign == AlignmentHorizontal.Left)
            {
                // Left alignment anchors just inside the border: with X=10 and a border width of
                // 2, RoundToInt(12)+1 gives 13.
                nTitleLocationX = MathRoutines.RoundToInt(rectBand.X + A.m_fBorderWidth) + 1; 
                alignmentHoriz = Alignment.Far;
            }
            else if (A.m_title.m_enumHorizAlign == AlignmentHorizontal.Center)
            {
                // The centre anchor ignores the border: with X=10 and Width=100 it gives 60.
                nTitleLocationX = MathRoutines.RoundToInt(rectBand.X + rectBand.Width / 2);
                alignmentHoriz = Alignment.Center;
            }
            else //right
            {
                // Right alignment mirrors the left case: with X=10, Width=100 and a border width
                // of 2, RoundToInt(108)-1 gives 107.
                nTitleLocationX = MathRoutines.RoundToInt(rectBand.X + rectBand.Width - A.m_fBorderWidth) - 1; 
                alignmentHoriz = Alignment.Near;
            }

            if (A.m_title.m_enumVertAlign == AlignmentVertical.Top)
            {
                // Vertical anchors follow the same pattern as the horizontal ones, with Y and
                // Height in place of X and Width.
                nTitleLocationY = MathRoutines.RoundToInt(rectBand.Y + A.m_fBorderWidth)+1;
                alignmentVert = Alignment.Far;
            }
            else if (A.m_title.m_enumVertAlign == AlignmentVertical.Center)
            {
                nTitleLocationY = MathRoutines.RoundToInt(rectBand.Y + rectBand.Height / 2);
                alignmentVert = Alignment.Center;
            }
            else //bottom
            {
                nTitleLocationY = MathRoutines.RoundToInt(rectBand.Y + rectBand.Height - A.m_fBorderWidth)-1;
                alignmentVert = Alignment.Near;
            }            

            // The offset is added after alignment, so it shifts the anchor in every alignment
            // case.
            nTitleLocationX += A.m_title.m_offset.m_iX;
            nTitleLocationY += A.m_title.m_offset.m_iY; 
            posXY = new Arction.RenderingDefinitions.PointFloat(nTitleLocationX, nTitleLocationY);

            if (A.m_title.ObjectOutsideGraphs)
            {
                // This replaces both the aligned position and the offset, and may also change the
                // two alignments through the ref arguments.
                posXY = GetPositionCoordinatesForTitle(A.m_title, ref alignmentVert, ref alignmentHoriz);
            }

            {
                // Family and style are kept and only the size is scaled; a 20 pt title font gives
                // 18 pt here.
                Font newFont = new Font(A.m_title.m_font.m_fontWinforms.FontFamily, A.m_title.m_font.m_fontWinforms.Size * 0.9f, A.m_title.m_font.m_fontWinforms.Style);
                {                    
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> newDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

                    RectangleF oldTextMeasuredRect = A.m_title.m_rectFTitleMeasuredSize;
                    A.m_title.m_rectFTitleMeasuredSize = TV(A.m_title.m_strTitleText, newFont);

                    //draw title shadow, if enabled
                    Arction.RenderingDefinitions.BatchTextDrawItem newTextItem = new Arction.RenderingDefinitions.BatchTextDrawItem(A.m_title, A.m_title, A.m_title.m_strTitleText, posXY, newFont, A.m_title.m_color, alignmentHoriz, alignmentVert, A.m_title.m_dAngle, ref A.m_title.m_rectFTitleMeasuredSize);

                    //measure title text
                    newTextItem.m_rectFTextMeasured = TV(A.m_title.m_strTitleText, newFont);

                    // Shadow items go into the list before the text item they are derived from.
                    newDrawItems.AddRange(A.m_title.m_shadow.CreateShadowFromDrawItem(newTextItem));
                    newDrawItems.Add(newTextItem);   

                    //calculate corner positions for text
                    PointFloat pointTest = GetTextBatchDrawItemCornerPoints(newTextItem, TV);

                    //make rect for rotated title
                    RectangleF r = new RectangleF(pointTest.X - A.m_title.m_rectFTitleMeasuredSize.Width / 2, pointTest.Y - A.m_title.m_rectFTitleMeasuredSize.Height / 2, A.m_title.m_rectFTitleMeasuredSize.Width, A.m_title.m_rectFTitleMeasuredSize.Height);

                    //limit title
                    LimitXYDataBatch(r, new PointFloat(0.5f, 0.5f), A.m_title.m_fill, A.m_title.m_bLimitInsideGraphMargins, m_viewXY.m_rectGraphMarginsF, A.m_title.m_dAngle, A.m_title.m_border.m_style, A.m_title.m_border.m_fWidth, A.m_title.m_border.m_color1, A.m_title.m_border.m_color2);

                    //store old clipping region
                    RectangleF oldClippingRegion = QAB.GetDrawingRegionRestriction();

                    //limit rendering region 
                    if (A.m_title.m_bLimitInsideGraphMargins)
                    {
                        //only limit inside graph margins
                        Rectangle graphMarginsNow = m_viewXY.m_rectGraphMargins;

                        // A Y axis band is clipped to the whole graph margin area. Otherwise the
                        // horizontal extent comes from C and the vertical extent from the graph
                        // margins.
                        if (A.m_enumBinding == AxisBinding.YAxis)
                        {
                            QAB.SetDrawingRegionRestriction(graphMarginsNow);
                        }
                        else
                        {
                            //time axis; limit only horizontally
                            QAB.SetDrawingRegionRestriction(new Rectangle(C.X, graphMarginsNow.Y, C.Width, graphMarginsNow.Height));
                        }
                    }
                    else
                    {
                        //limit inside axis scale
                        if (A.m_enumBinding == AxisBinding.YAxis)
                        {
                            //for Y axis only X direction matters
                            QAB.SetDrawingRegionRestriction(new Rectangle(C.X, 0, C.Width, JS));
                        }
                        else
                        {
                            QAB.SetDrawingRegionRestriction(GDIRectFEmpty);
                        }

                    }

                    // The field is restored before the items are queued, so the title keeps its
                    // earlier measured size.
                    A.m_title.m_rectFTitleMeasuredSize = oldTextMeasuredRect;

                    // The items are added while the restriction chosen above is active, and the
                    // previous restriction is set again right after.
                    QAB.AddDrawItems(newDrawItems);
                    
                    //restore clipping region
                    QAB.SetDrawingRegionRestriction(oldClippingRegion);
                }
            }
        }
        private void RenderXAxisMajorGrid(AxisX A, int C, int F, double H, double I, int J, global::A.VH K)
        {
            //no grid to show
            if (A.m_majorGrid == null || !A.m_majorGrid.m_bVisible)
            {
                return;
            }

            // These three lists are passed by ref to DrawXAxisGrid and are not read again in this
            // method.
            List<RenderingDefinitions.BatchTextDrawItem> shadowItem = new List<RenderingDefinitions.BatchTextDrawItem>();
            List<RenderingDefinitions.BatchTextDrawItem> borderItem = new List<RenderingDefinitions.BatchTextDrawItem>();
            List<RenderingDefinitions.BatchTextDrawItem> fillItem = new List<RenderingDefinitions.BatchTextDrawItem>();

            //draw axis grid
            DrawXAxisGrid(A, C, F, m_viewXY.m_iMarginTop, m_viewXY.m_rectGraphMargins.Height, 0, H, I, false, false, false, true, false, ref shadowItem, ref borderItem, ref fillItem,K);
        }
    }
}
