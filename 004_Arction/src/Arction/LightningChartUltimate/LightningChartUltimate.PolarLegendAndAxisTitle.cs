/*
 * Builds polar-chart legend rows and fixed polar axis titles as render entries. For each legend
 * item, DoPolarLegendAppend draws icons through m_rd and caches them on the item. For series,
 * these are area, line and point icons; for sectors, a fill swatch with a dashed underline. Icons
 * are rebuilt when missing or when the legend box's ResetLegendIcons is set. The method also
 * positions the item's mouse hit boxes, appends the caption entry to the caller's list and can
 * draw a visibility checkbox. DoPolarFixedTitle turns an axis title's alignment, radial offset and
 * angle into a placed, rotated entry, and adds it after its shadow entries.
 */
using System.Collections.Generic;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Represents chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Draws one legend row for a polar series or sector. It adds icon render objects to the
        /// scene directly and appends only the caption entry to legendNormal, so the caller renders
        /// the text later. Items that are neither type get a caption but no icon, hit box or
        /// checkbox state.
        /// </summary>
        private void DoPolarLegendAppend(Views.LegendBoxBase legend, object Item, string strCaption, Color colorTitle, Font fontTitle, int iCheckBoxX, int iIconStartY, int iRowHeight, int iIconStartX, int iIconCenterY, int iIconWidth, int iIconHeight, int currentNotTruncatedX, int currentY, bool bShowCheckbox, ref List<ChartRenderEntry> legendNormal)
        {
            // When icons are hidden, the text x is pulled left by iIconWidth instead, so the
            // caption takes the space the icon would have used.
            if (m_viewPolar.m_legendBox.m_bShowIcons)
            {
                if (Item is SeriesPolar.SeriesBasePolar)
                {
                    SeriesPolar.SeriesBasePolar TmpSeries = (SeriesPolar.SeriesBasePolar)Item;

                    if (Item is SeriesPolar.AreaSeriesPolar)
                    {
                        // The icon object is kept on the series and reused across frames. It is
                        // recreated only on first use or when the legend box asks for all icons to
                        // be reset.
                        if (TmpSeries.m_objLegendIcon == null || this.m_viewPolar.m_legendBox.ResetLegendIcons)
                        {
                            // The area icon is centered in the icon cell, sized to the full icon
                            // width and height and colored with the area fill color.
                            TmpSeries.m_objLegendIcon = m_rd.AddLineFromTo(new PointFloat(0.5f, 0.5f), new PointFloat(iIconStartX + iIconWidth / 2f, (float)iIconCenterY), (float)iIconWidth, (float)iIconHeight, 0f, ((SeriesPolar.AreaSeriesPolar)Item).m_fillColor, ((SeriesPolar.AreaSeriesPolar)Item).m_fillColor);
                        }
                        m_rd.AddRenderObjToScene(TmpSeries.m_objLegendIcon);
                    }

                    if (TmpSeries.m_bLineVisible)
                    {
                        if (TmpSeries.m_objLegendIconLine == null || this.m_viewPolar.m_legendBox.ResetLegendIcons)
                        {
                            // The joint mitering is forced to Mitered only while the icon line is
                            // built and then restored, so the series' own line style keeps its
                            // setting.
                            LineJointMitering enumMitering = TmpSeries.m_lineStyle.m_enumJointMitering;
                            TmpSeries.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            TmpSeries.m_objLegendIconLine = m_rd.AddPolyLinesMulti(
                                new PointFloat[] { 
                    new PointFloat((float)iIconStartX, (float)iIconCenterY), 
                    new PointFloat((float)(iIconStartX + iIconWidth), (float)iIconCenterY) },
                    false, TmpSeries.m_lineStyle, true, false);
                            TmpSeries.m_lineStyle.m_enumJointMitering = enumMitering;
                        }
                        m_rd.AddRenderObjToScene(TmpSeries.m_objLegendIconLine);
                    }

                    if (TmpSeries.m_bPointsVisible)
                    {

                        PointStyle final_pointStyle = TmpSeries.m_pointStyle;

                        // Bitmap-shaped points need a DirectX bitmap. It is created when absent or
                        // when the renderer reports that the bitmap alpha level has changed.
                        if (final_pointStyle.m_enumShape == Shape.Bitmap && (final_pointStyle.DirectXBitmap == null || m_rd.IsRenderBitmapAlphaLevelChanged(final_pointStyle.DirectXBitmap)))
                        {
                            final_pointStyle.DirectXBitmap = m_rd.AddPointBitmap(final_pointStyle.m_bitmapImage, final_pointStyle.m_btBitmapAlphaLevel, false);
                        }

                        if (TmpSeries.m_objLegendIconPoint == null || this.m_viewPolar.m_legendBox.ResetLegendIcons)
                        {
                            // The point size is set to two thirds of the icon cell for the icon
                            // and then put back. For example, a 30 x 15 icon yields a 20 x 10
                            // marker.
                            float width = final_pointStyle.m_fWidth;
                            float height = final_pointStyle.m_fHeight;
                            final_pointStyle.m_fWidth = 2f * iIconWidth / 3f;
                            final_pointStyle.m_fHeight = 2f * iIconHeight / 3f;

                            TmpSeries.m_objLegendIconPoint = m_rd.AddPointsMulti(new PointFloat[] { new PointFloat((float)(iIconStartX + iIconWidth / 2), (float)iIconCenterY) }, final_pointStyle, !TmpSeries.m_bMouseInteraction, false);

                            final_pointStyle.m_fWidth = width;
                            final_pointStyle.m_fHeight = height;

                        }
                        // The spatial-object flag is switched on only around adding the point icon
                        // and switched off right after.
                        m_rd.SetSpatialObject(true);
                        m_rd.AddRenderObjToScene(TmpSeries.m_objLegendIconPoint);
                        m_rd.SetSpatialObject(false);
                    }

                    // The hit box size is measured from the caption text once, while the box is
                    // still empty. Its position is then refreshed on every call, because the row
                    // can move.
                    if (TmpSeries.MouseBoundBox.Box == RectangleF.Empty)
                    {
                        TmpSeries.MouseBoundBox.Box = m_rd.CalculateTextInfo(strCaption, fontTitle);
                    }
                    TmpSeries.MouseBoundBox.Box.X = currentNotTruncatedX;
                    TmpSeries.MouseBoundBox.Box.Y = currentY;

                }
                else if (Item is SeriesPolar.Sector)
                {
                    Sector TmpSector = (Sector)Item;
                    if (TmpSector.m_fillLegendIcon == null || this.m_viewPolar.m_legendBox.ResetLegendIcons)
                    {
                        TmpSector.m_fillLegendIcon = Fill.ConstructMemberCopy(TmpSector.m_fill, true);
                        if (TmpSector.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            TmpSector.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    // The icon bounds are centered vertically on iIconCenterY. The drawn swatch is
                    // inset 3 pixels on each side horizontally and spans the full row height.
                    RectangleF tmpBounds = new Rectangle(iIconStartX, iIconCenterY - iIconHeight / 2, iIconWidth, iIconHeight);
                    DoAxisLegendBoxShowColor(new RectangleF(iIconStartX + 3, iIconStartY, iIconWidth - 6, iRowHeight), TmpSector.m_fillLegendIcon, true, tmpBounds);

                    // A 2-pixel-high dashed line is drawn along the bottom of the row under the
                    // sector icon.
                    m_rd.AddDashedLineFromTo(new RectangleF(iIconStartX, iIconStartY + iRowHeight - 2, iIconWidth, 2), Color.Black);

                    if (TmpSector.MouseBoundBox.Box == RectangleF.Empty)
                    {
                        TmpSector.MouseBoundBox.Box = m_rd.CalculateTextInfo(strCaption, fontTitle);
                    }
                    TmpSector.MouseBoundBox.Box.X = currentNotTruncatedX;
                    TmpSector.MouseBoundBox.Box.Y = currentY;

                }
            }
            else
            {
                currentNotTruncatedX -= iIconWidth;
            }

            RectangleF rectangle = RectangleF.Empty;
            if (Item is SeriesPolar.SeriesBasePolar)
            {
                SeriesPolar.SeriesBasePolar TmpSeries = (SeriesPolar.SeriesBasePolar)Item;
                // The title switches to the highlight color when the item is selected, or when the
                // mouse is over it and the legend has highlighting on hover enabled.
                if ((TmpSeries.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legend.m_bHighlightSeriesWhenMouseOverTitle) || TmpSeries.m_bIsSelected)
                {
                    colorTitle = legend.m_colorHighlightSeriesTitle;
                }
            }
            else if (Item is SeriesPolar.Sector)
            {
                Sector TmpSector = (Sector)Item;
                if ((TmpSector.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legend.m_bHighlightSeriesWhenMouseOverTitle) || TmpSector.m_bIsSelected)
                {
                    colorTitle = legend.m_colorHighlightSeriesTitle;
                }
            }

            // The caption is placed at the running x and y with both alignments set to Far and no
            // rotation.
            legendNormal.Add(new ChartRenderEntry(m_viewPolar.m_legendBox, null, strCaption, new PointFloat((float)currentNotTruncatedX, (float)currentY), fontTitle, colorTitle, Alignment.Far, Alignment.Far, 0, ref rectangle));

            // The checkbox is a square of row height at iCheckBoxX. Its check mark reflects the
            // item's visibility, and the same square is stored as the item's checkbox hit area.
            if (bShowCheckbox)
            {
                bool bVisible = false;
                if (Item is SeriesPolar.SeriesBasePolar)
                {
                    bVisible = (Item as SeriesPolar.SeriesBasePolar).m_bVisible;
                    (Item as SeriesPolar.SeriesBasePolar).MouseBoundBox.CheckBox = new Rectangle(iCheckBoxX, iIconStartY, iRowHeight, iRowHeight);
                }
                else if (Item is SeriesPolar.Sector)
                {
                    bVisible = (Item as SeriesPolar.Sector).m_bVisible;
                    (Item as SeriesPolar.Sector).MouseBoundBox.CheckBox = new Rectangle(iCheckBoxX, iIconStartY, iRowHeight, iRowHeight);
                }
                m_rd.AddDashedRectangle(iCheckBoxX, iIconStartY, iRowHeight, 2, bVisible, m_viewPolar.m_legendBox.m_colorCheckBox, m_viewPolar.m_legendBox.m_colorCheckMark);
            }
        }

        /// <summary>
        /// Places a fixed polar axis title relative to the center pXY along fixedAngle and appends
        /// its shadow entries and the title to fixedTitles. It returns the title entry, whose
        /// bounds are written into title.m_renderBounds.
        /// </summary>
        private ChartRenderEntry DoPolarFixedTitle(Arction.LightningChartUltimate.Axes.AxisPolar axis, PolarAxisTitle title, PointFloat pXY, double radius, double fixedAngle, ref List<ChartRenderEntry> fixedTitles)
        {
            Alignment enumHorzTextAlignment = Alignment.Center;
            Alignment enumVertTextAlignment = Alignment.Center;
            float fStartPointX = pXY.X;
            float fStartPointY = pXY.Y;
            int iDist = 0;
            int iRadialDist = 0;
            // Top moves the start point up and Bottom moves it down by the title's distance from
            // the axis. Other vertical alignments leave it on the axis line. iDist is always zero
            // here.
            switch (title.m_enumVertAlign)
            {
                case AlignmentVertical.Top:
                    fStartPointY -= (iDist + title.m_iDistanceFromAxis);
                    break;
                case AlignmentVertical.Bottom:
                    fStartPointY += (iDist + title.m_iDistanceFromAxis);
                    break;
            }

            //The start of the labels, where the outer limit of the inner circle is.
            int innerCircleRadius = (int)(axis.m_innerCircleRadiusPercentage * radius / 200);
            //The remaining range for the titles to extend.
            int outerLimitSpan = (int)(radius / 2 - innerCircleRadius);
            // The radial offset is a percentage of the span left outside the inner circle,
            // computed with integer division. For example, radius 400 with an inner circle of 20
            // percent gives an inner radius of 40 and a span of 160. An offset of 50 percent then
            // gives 80, so x moves by 120.
            iRadialDist = (title.m_iRadialOffsetPercentage) * outerLimitSpan / 100;
            fStartPointX += innerCircleRadius + iRadialDist;

            double angle = fixedAngle;
            //Apply offset first, then center to that. Otherway its hard to get left align to work.
            PointFloat pos = new PointFloat(fStartPointX, fStartPointY);
            // The offset point and the center are passed with the fixed angle, and pos is updated
            // by reference before the title angle is applied.
            Arction.LightningChartUltimate.Axes.AxisPolar.GetOffsetPos(pXY, ref pos, angle);

            // The title's own angle is subtracted on a reversed axis and added otherwise. The
            // result is then converted to degrees for text rotation.
            if (axis.m_bReversed)
            {
                angle -= MathRoutines.DegreesAsRadians(title.m_dAngle);
            }
            else
            {
                angle += MathRoutines.DegreesAsRadians(title.m_dAngle);
            }

            angle = MathRoutines.RadiansAsDegrees(angle);




            // The position is truncated to whole pixels before the entry is built.
            fStartPointX = (int)(pos.X);
            fStartPointY = (int)(pos.Y);
            PointFloat position = new PointFloat(fStartPointX, fStartPointY);

            // With truncation on, the position comes from the title's current bounds instead of
            // the computed point.
            if (title.IsTruncationOn)
            {
                position = GetTruncatePosition(title, title.TitleBounds.X);
            }

            var tmp = new ChartRenderEntry(title, title, title.m_strTitleText, position,
                    title.m_font, title.m_color, enumVertTextAlignment, enumHorzTextAlignment, angle, ref title.m_renderBounds);

            // An alpha-adjusted color is used only while this title is the view's mouse-highlight
            // item and its highlight mode is not None.
            if (m_viewPolar.MouseHighlightItem.Item == (object)title)
            {
                if (title.m_mouseHighlight != MouseOverHighlight.None)
                {
                    tmp.m_color = AddAlphaLevel(title);
                }
            }

            // Shadow entries are appended before the title entry, so they come earlier in the
            // list.
            fixedTitles.AddRange(title.m_shadow.CreateRenderEntry(tmp));
            fixedTitles.Add(tmp);

            return tmp;
        }

    }//public class LightningChartUltimate -ends
}//namespace Arction.LightningChartUltimate
