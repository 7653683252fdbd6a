/*
 * Handles the legend box's mouse behaviour and draws its two scroll bars. ManageObjectMouse works
 * as a small state machine. While the box is idle, hovered or selected, it tests the mouse against
 * the border bands and stores the result in m_resizeSide. While the state is Resize, it applies
 * each mouse delta to m_iPositionX/Y and m_iWidth/m_iHeight, and SetProperCursor maps m_resizeSide
 * to a sizing cursor. A drag records a start position and converts the box location to axis values
 * in m_pointDragValueOffset. The two DrawFill_scrollBar methods lay out each bar inside
 * m_borderRect, build cached draw data, draw it and write the bar length back into m_size, which
 * hoveringScrollBar reads.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views
{
    public partial class LegendBoxBase : MouseMoveItem
    {
        /// <summary>
        /// This class picks the cursor only when a resize band is recorded in m_resizeSide;
        /// otherwise the base chooses it. Diagonal bands get the matching diagonal cursor: TopLeft
        /// and BottomRight share SizeNWSE, while TopRight and BottomLeft share SizeNESW. If a band
        /// is recorded in a state not listed below, the default cursor is set instead of a sizing
        /// one.
        /// </summary>
        public override void SetProperCursor()
        {
            if (m_resizeSide != ResizeSide.None)
            {
                // These are the states in which ManageObjectMouse either detects bands or applies
                // a resize, so the sizing cursor stays in place from hover through press, move and
                // release.
                if (m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver ||
                    m_mouseState == MouseItemBase.ObjectMouseState.Resize ||
                    m_mouseState == MouseItemBase.ObjectMouseState.Selecting ||
                    m_mouseState == MouseItemBase.ObjectMouseState.Release ||
                    m_mouseState == MouseItemBase.ObjectMouseState.Selected)
                    switch (m_resizeSide)
                    {
                        case ResizeSide.Bottom: SetChartCursor(Cursors.SizeNS); break;
                        case ResizeSide.BottomLeft: SetChartCursor(Cursors.SizeNESW); break;
                        case ResizeSide.BottomRight: SetChartCursor(Cursors.SizeNWSE); break;
                        case ResizeSide.Left: SetChartCursor(Cursors.SizeWE); break;
                        case ResizeSide.Right: SetChartCursor(Cursors.SizeWE); break;
                        case ResizeSide.Top: SetChartCursor(Cursors.SizeNS); break;
                        case ResizeSide.TopLeft: SetChartCursor(Cursors.SizeNWSE); break;
                        case ResizeSide.TopRight: SetChartCursor(Cursors.SizeNESW); break;
                    }
                else
                    SetChartCursor(MouseCursors.Default);
            }
            else
                base.SetProperCursor();
        }


        /// <summary>
        /// Builds the CheckBoxStateChanged payload from m_relatedSeriesForVisibility. IsChecked is
        /// read from that object's own field at the moment of the call. An object of none of the
        /// listed types, or null, reports unchecked. The method returns whatever
        /// Conv.FireEventReturnBool returns for the subscribed handlers.
        /// </summary>
        internal bool onCheckBoxStateChanged()
        {
            bool bChecked = false;

            // The type tests run in order and the first match wins. Each branch casts the same
            // object again with as, which cannot give null once the is test has matched.
            if (m_relatedSeriesForVisibility is SeriesXY.SeriesBaseXY)
            {
                bChecked = (m_relatedSeriesForVisibility as SeriesXY.SeriesBaseXY).m_bVisible;
            }
            else if (m_relatedSeriesForVisibility is Series3D.SeriesBase3D)
            {
                bChecked = (m_relatedSeriesForVisibility as Series3D.SeriesBase3D).m_bVisible;
            }
            else if (m_relatedSeriesForVisibility is SeriesPolar.SeriesBasePolar)
            {
                bChecked = (m_relatedSeriesForVisibility as SeriesPolar.SeriesBasePolar).m_bVisible;
            }
            else if (m_relatedSeriesForVisibility is SeriesPolar.Sector)
            {
                bChecked = (m_relatedSeriesForVisibility as SeriesPolar.Sector).m_bVisible;
            }
            else if (m_relatedSeriesForVisibility is Views.ViewPie3D.PieSlice)
            {
                // A pie slice reports its explode flag as the checked state, not a visibility
                // flag.
                bChecked = (m_relatedSeriesForVisibility as Views.ViewPie3D.PieSlice).m_bExplode;
            }

            //Event results.
            CheckBoxStateChangedEventArgs eArgs = new CheckBoxStateChangedEventArgs();
            eArgs.IsChecked = bChecked;
            // Series is null when the related object does not derive from MouseItemBase, for
            // example when nothing is related.
            eArgs.Series = m_relatedSeriesForVisibility as MouseItemBase;
            return Conv.FireEventReturnBool(this.checkBoxStateChanged, this, eArgs);
        }

        /// <summary>
        /// Raises one of the four series title events for m_relatedSeriesForTitleAction, choosing
        /// it by eventType, and passes along the MouseEventArgs property. For example, Clicked
        /// raises SeriesTitleMouseClick and returns that call's result.
        /// </summary>
        internal bool seriesTitleMouseAction(MouseEventType eventType)
        {
            SeriesTitleMouseActionEventArgs eArgs = new SeriesTitleMouseActionEventArgs();
            eArgs.MouseEventArguments = MouseEventArgs;
            eArgs.Series = m_relatedSeriesForTitleAction as MouseItemBase;
            if (eventType == MouseEventType.Down)
            {
                return Conv.FireEventReturnBool(this.seriesTitleMouseDown, this, eArgs);
            }
            else if (eventType == MouseEventType.Clicked)
            {
                return Conv.FireEventReturnBool(this.seriesTitleMouseClick, this, eArgs);
            }
            else if (eventType == MouseEventType.Up)
            {
                return Conv.FireEventReturnBool(this.seriesTitleMouseUp, this, eArgs);
            }
            else if (eventType == MouseEventType.DoubleClicked)
            {
                return Conv.FireEventReturnBool(this.seriesTitleMouseDoubleClick, this, eArgs);
            }
            // Any other event type raises nothing and reports false.
            return false;
        }

        /// <summary>
        /// Is mouse over component.
        /// </summary>
        /// <param name="x">X-coordinate</param>
        /// <param name="y">Y-coordinate</param>
        /// <returns>Returns true if mouse is over this item</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // With useDIP, DipToPixels converts the point in place before it is compared with
            // m_borderRect.
            if (useDIP) MouseItemBase.DipToPixels(ref x, ref y);

            // The hit area is the border rectangle grown by ResizeMarginX on the left and right
            // and by ResizeMarginY on the top and bottom. This lets the outer resize bands that
            // ManageObjectMouse detects count as over the box. For example, with X = 100, Width =
            // 200 and a margin of 4, any x from 96 to 304 passes, both ends included.
            return
                x >= m_borderRect.X - ResizeMarginX &&
                x <= m_borderRect.Right + ResizeMarginX &&
                y >= m_borderRect.Y - ResizeMarginY &&
                y <= m_borderRect.Bottom + ResizeMarginY;
        }

        /// <summary>
        /// Called when item dragging starts.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            // The start is the box's top-left corner rather than the mouse point. The running
            // offsets restart at zero for each new drag.
            m_iDraggingStartPositionX = m_borderRect.Location.X;
            m_iDraggingStartPositionY = m_borderRect.Location.Y;
            m_iOffsetPositionX = 0;
            m_iOffsetPositionY = 0;
        }

        /// <summary>
        /// Called when item dragging is in progress and position has changed.
        /// </summary>
        /// <param name="x">X-coordinate</param>
        /// <param name="y">Y-coordinate</param>
        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            // Without a chart view, the raw pixel coordinates are stored as the drag point
            // unchanged.
            double newValueX = x;
            double newValueY = y;

            // Marks that the box was moved by dragging. While this flag is set,
            // MouseItemPropertyChanged copies m_offset into m_iPositionX/Y on each notification.
            m_bOffsetPositionChanged = true;

            if (m_chart.IsSomeView(false))
            {
                // Axes assigned to the box are used first. In an XY view, a missing axis falls
                // back to the view's first axis, or stays null when the axis list itself is null.
                Axes.AxisX axisX = m_axisX;
                Axes.AxisY axisY = m_axisY;

                if (m_chart.m_chartType == ActiveView.ViewXY)
                {
                    Views.ViewXY.ViewXY viewXY = m_chart.m_viewXY;

                    if (axisX == null)
                    {
                        axisX = viewXY.m_listXAxes != null ? viewXY.m_listXAxes[0] : null;
                    }

                    if (axisY == null)
                    {
                        axisY = viewXY.m_listYAxes != null ? viewXY.m_listYAxes[0] : null;
                    }
                }
                else if (m_chart.m_chartType == ActiveView.ViewPolar)
                {
                    // In a polar view, the mouse point is converted to values on the box's polar
                    // axis, or the view's first polar axis, at half the amplitude range.
                    Axes.AxisPolar axisPolar = m_axisPolar;
                    if (axisPolar == null)
                    {
                        axisPolar = m_chart.m_viewPolar.m_listAxisPolars[0];
                    }

                    axisPolar.CoordToValue(x, y, axisPolar.m_dAmplitudeRange / 2d, out newValueX, out newValueY, false);

                }

                // When both an X and a Y axis are known, the stored point becomes the box's
                // top-left corner in axis values. This replaces any value computed above,
                // including the polar one. In a polar view it happens only if m_axisX and m_axisY
                // were set on the box, because the fallback above runs only for XY views.
                if (axisX != null && axisY != null)
                {
                    axisX.CoordToValue(m_borderRect.X, out newValueX, false, true);
                    axisY.CoordToValue(m_borderRect.Y, out newValueY, true);
                }
            }

            // The stored point is in axis value units when an axis pair or polar axis was found,
            // and in pixels otherwise. The pixel position is taken from the current border
            // rectangle, not from x and y.
            m_pointDragValueOffset = new PointDouble2D(newValueX, newValueY);
            m_iPositionX = m_borderRect.X;
            m_iPositionY = m_borderRect.Y;
        }

        /// <summary>
        /// Records the rectangle in m_rectRendered, which GetRenderedRect returns; m_borderRect is
        /// not touched. IsEmpty is set only when both sizes are zero, so a 0 by 15 rectangle is not
        /// empty.
        /// </summary>
        internal void setBorderRect(int iX, int iY, int iWidth, int iHeight)
        {
            m_rectRendered.X = iX;
            m_rectRendered.Y = iY;
            m_rectRendered.Width = iWidth;
            m_rectRendered.Height = iHeight;
            m_rectRendered.IsEmpty = iWidth == 0 && iHeight == 0;
        }

        /// <summary>
        /// Restores the non-serialized defaults after deserialization.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // These fields are marked NonSerialized, and field initializers do not run on an
            // object built by the serialization formatter, so after loading they would read zero.
            // The same defaults as in the field declarations are set again here.
            m_iHeightBottomRight = 15;
            m_iBorderWidthBottomRight = 3;
            m_iHeightTopLeft = 15;
            m_iWidthLeft = 20;
            m_iWidthRight = 20;
        }

        /// <summary>A part's change report (its ChartNode.WEC) goes through MouseItemPropertyChanged, which passes it on as
        /// coming from the box.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            MouseItemPropertyChanged(sender, item, flags, name);
        }

        /// <summary>
        /// For public use. For refresh, use method with same name in TBase.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        /// <param name="flags"></param>
        /// <param name="propertyName"></param>
        internal override void MouseItemPropertyChanged(object sender, object item, uint flags, string propertyName)
        {
            // Owner-dependent updates run only once the box has an owner. The base call at the end
            // runs in every case and always names this box as the sender.
            if (m_owner != null)
            {
                if (!m_bAutoSize)
                {
                    // Scroll bars exist only while auto sizing is off. The horizontal bar's symbol
                    // color and border color are compared with the fill gradient and the box
                    // border color. If either differs, UpdateScrollBarSettings recolors both bars,
                    // so a BorderColor or fill change reaches the bars on the next notification.
                    if ((m_fill.m_colorGradient != m_horizontalScrollBar.m_buttonOptions.m_symbol.m_color1 ||
                        m_colorBorder != m_horizontalScrollBar.m_border.m_color1))
                    {
                        UpdateScrollBarSettings();
                    }
                }

                // After a drag, the pixel position follows the public Offset value on each
                // notification while the flag stays set.
                if (m_bOffsetPositionChanged)
                {
                    m_iPositionX = m_offset.X;
                    m_iPositionY = m_offset.Y;
                }
            }

            base.MouseItemPropertyChanged(this, item, flags, propertyName);
        }

        /// <summary>
        /// Assigns the owner to this item and its sub items.
        /// </summary>
        /// <param name="owner"></param>
        internal override bool AssignOwnerItem(IChartNode owner)
        {
            // Returns true when related views must be invalidated. The base result and each owned
            // part's result are combined with OR, so a single part reporting true is enough.
            bool bInvalidateAllRelatedViews = base.AssignOwnerItem(owner);

            // A null fill marks a box whose fields were never built. All defaults are created,
            // including fonts, shadow, offset and, when auto sizing is off, the scroll bars, and
            // invalidation is forced.
            if (m_fill == null)
            {
                InitializeFields();
                bInvalidateAllRelatedViews = true;
            }
            else
            {
                bInvalidateAllRelatedViews |= m_fill.AssignOwnerItem(this);
            }
            // Each remaining part is re-owned only when present; a null part is skipped, not
            // created.
            if (m_shadow != null)
            {

                bInvalidateAllRelatedViews |= m_shadow.AssignOwnerItem(this);
            }
            if (m_offset != null)
            {

                bInvalidateAllRelatedViews |= m_offset.AssignOwnerItem(this);
            }

            if (m_horizontalScrollBar != null)
            {
                bInvalidateAllRelatedViews |= m_horizontalScrollBar.AssignOwnerItem(this);
            }

            if (m_verticalScrollBar != null)
            {
                bInvalidateAllRelatedViews |= m_verticalScrollBar.AssignOwnerItem(this);
            }
            return bInvalidateAllRelatedViews;
        }

        public override string ToString()
        {
            return "";
        }

        #region Mouse behaviour

        /// <summary>
        /// Tests the horizontal scroll bar strip along the inside of the bottom border, using the
        /// size that DrawFill_scrollBarHorizontal last stored in m_size. For example, with the box
        /// at X = 10, Y = 20, height 100, border 1, bar width 186 and bar height 8, x from 11 to
        /// 197 with y from 111 to 119 counts as hovering.
        /// </summary>
        internal bool hoveringScrollBar(int x, int y)
        {
            //Check mouse direct hover with horizontal scroll bar.
            if (m_horizontalScrollBar != null)
            {
                if (x >= m_borderRect.X + m_iBorderWidth &&
                    x <= (m_borderRect.X + m_iBorderWidth) + m_horizontalScrollBar.m_size.Width &&
                    y >= (m_borderRect.Y + m_borderRect.Height) - m_iBorderWidth - m_horizontalScrollBar.m_size.Height &&
                    y <= (m_borderRect.Y + m_borderRect.Height) - m_iBorderWidth)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles resizing before passing the event to the base. In hover-like states it decides
        /// which band is under the mouse; in the Resize state it applies each move to position and
        /// size. In other states it clears the band. bRefreshImage asks both scroll bars to update
        /// after a resize step or during a drag.
        /// </summary>
        internal override bool ManageObjectMouse(System.Windows.Forms.MouseEventArgs e,
                                                 MouseEventType eventType,
                                                 MouseKeys mouseKeys,
                                                 bool bHandled,
                                                 bool bSendMessages,
                                                 bool bClipMouseInputToChart)
        {
            bool bRefreshImage = false;

            if (m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver ||
                m_mouseState == MouseItemBase.ObjectMouseState.Selecting ||
                m_mouseState == MouseItemBase.ObjectMouseState.Release ||
                m_mouseState == MouseItemBase.ObjectMouseState.Selected)
            {
                ResizeSide resizeSideNew = ResizeSide.None;
                // Bands are detected only when mouse resizing is allowed and the border is at
                // least one pixel wide; otherwise the side ends up None. The mouse position comes
                // from the chart's last mouse move, or 0,0 when the box has no chart.
                if (m_bAllowMouseResize && m_iBorderWidth > 0)
                {
                    int iMouseX = 0;
                    int iMouseY = 0;
                    if (m_chart != null)
                    {
                        iMouseX = m_chart.m_iMouseMoveX;
                        iMouseY = m_chart.m_iMouseMoveY;
                    }

                    // The bottom-right corner zone widens by the scroll bar sizes last rendered,
                    // so the square where the two bars meet acts as a corner grip. A bar that was
                    // not drawn has an empty rectangle and adds nothing.
                    int iHeight = m_horizontalScrollBar != null ? m_horizontalScrollBar.m_rectRendered.Height : 0;
                    int iWidth = m_verticalScrollBar != null ? m_verticalScrollBar.m_rectRendered.Width : 0;

                    // Tests run in a fixed order: the bottom-right corner first, then the left
                    // band, then the right band. For a box at X = 100, Width = 200, border 2 and
                    // no scroll bars, x = 101 gives Left and x = 299 gives Right. When the box is
                    // narrower than two borders, the left band wins because it is tested first.
                    if (m_borderRect.Right - iWidth - m_iBorderWidth <= iMouseX &&
                         iMouseX <= m_borderRect.Right + ResizeMarginX &&
                         m_borderRect.Bottom - iHeight - m_iBorderWidth <= iMouseY &&
                         iMouseY <= m_borderRect.Bottom + ResizeMarginY)
                    {
                        resizeSideNew = ResizeSide.BottomRight;
                    }
                    else if (m_borderRect.X - ResizeMarginX <= iMouseX &&
                              iMouseX <= m_borderRect.X + m_iBorderWidth)
                    {
                        resizeSideNew = ResizeSide.Left;
                    }
                    else if (m_borderRect.Right - m_iBorderWidth <= iMouseX &&
                              iMouseX <= m_borderRect.Right + ResizeMarginX)
                    {
                        resizeSideNew = ResizeSide.Right;
                    }

                    // A side found above is combined with the top or bottom band, and the top band
                    // is tested first. Left with top gives TopLeft, Right with bottom gives
                    // BottomRight, and with no side the plain Top or Bottom is used.
                    if (resizeSideNew != ResizeSide.BottomRight)
                    {
                        if (m_borderRect.Y - ResizeMarginY <= iMouseY &&
                             iMouseY <= m_borderRect.Y + m_iBorderWidth)
                        {
                            if (resizeSideNew == ResizeSide.Left)
                            {
                                resizeSideNew = ResizeSide.TopLeft;
                            }
                            else if (resizeSideNew == ResizeSide.Right)
                            {
                                resizeSideNew = ResizeSide.TopRight;
                            }
                            else
                            {
                                resizeSideNew = ResizeSide.Top;
                            }
                        }
                        else if (m_borderRect.Bottom - m_iBorderWidth <= iMouseY &&
                                  iMouseY <= m_borderRect.Bottom + ResizeMarginY)
                        {
                            if (resizeSideNew == ResizeSide.Left)
                            {
                                resizeSideNew = ResizeSide.BottomLeft;
                            }
                            else if (resizeSideNew == ResizeSide.Right)
                            {
                                resizeSideNew = ResizeSide.BottomRight;
                            }
                            else
                            {
                                resizeSideNew = ResizeSide.Bottom;
                            }
                        }
                    }

                    // The mouse position becomes the anchor for the first resize step only when a
                    // band was hit, so a later Resize state measures from the point where the band
                    // was entered.
                    if (resizeSideNew != ResizeSide.None)
                    {
                        m_iMouseX = iMouseX;
                        m_iMouseY = iMouseY;
                    }
                }

                // Hovering outside every band clears any side left from an earlier move.
                m_resizeSide = resizeSideNew;
            }
            else if (m_mouseState == MouseItemBase.ObjectMouseState.Resize)
            {
                // Each step applies only the movement since the previous step, and the anchor then
                // moves to the current point. For example, with the anchor at x = 200 and the
                // mouse at 210 on the Left band, m_iPositionX grows by 10 and m_iWidth shrinks by
                // 10, so the right edge stays where it was.
                int iMouseX = m_chart.m_iMouseMoveX;
                int iMouseY = m_chart.m_iMouseMoveY;

                int iChangeX = iMouseX - m_iMouseX;
                int iChangeY = iMouseY - m_iMouseY;

                // Left and top edges shift the position and shrink the size by the same amount;
                // right and bottom edges change only the size. Corners combine the two rules for
                // their axes.
                if (m_resizeSide == ResizeSide.Left)
                {
                    m_iPositionX += iChangeX;
                    m_iWidth -= iChangeX;
                }
                else if (m_resizeSide == ResizeSide.Right)
                {
                    m_iWidth += iChangeX;
                }
                else if (m_resizeSide == ResizeSide.Top)
                {
                    m_iHeight -= iChangeY;
                    m_iPositionY += iChangeY;
                }
                else if (m_resizeSide == ResizeSide.Bottom)
                {
                    m_iHeight += iChangeY;
                }
                else if (m_resizeSide == ResizeSide.TopLeft)
                {
                    m_iHeight -= iChangeY;
                    m_iPositionX += iChangeX;
                    m_iPositionY += iChangeY;
                    m_iWidth -= iChangeX;
                }
                else if (m_resizeSide == ResizeSide.TopRight)
                {
                    m_iHeight -= iChangeY;
                    m_iPositionY += iChangeY;
                    m_iWidth += iChangeX;
                }
                else if (m_resizeSide == ResizeSide.BottomLeft)
                {
                    m_iHeight += iChangeY;
                    m_iPositionX += iChangeX;
                    m_iWidth -= iChangeX;
                }
                else if (m_resizeSide == ResizeSide.BottomRight)
                {
                    m_iHeight += iChangeY;
                    m_iWidth += iChangeX;
                }

                m_iMouseX = iMouseX;
                m_iMouseY = iMouseY;

                // A resize changes the layout, so the owning view's layout is marked dirty and the
                // scroll bars are notified below.
                bRefreshImage = true;

                SetViewDirty();
            }
            else
            {
                // In any other state no band is kept, so the cursor falls back to the base choice.
                // A drag still refreshes the scroll bars because the whole box moves.
                if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                {
                    bRefreshImage = true;
                }

                m_resizeSide = ResizeSide.None;
            }

            if (m_horizontalScrollBar != null)
            {
                if (bRefreshImage) m_horizontalScrollBar.MouseItemPropertyChanged();
            }

            if (m_verticalScrollBar != null)
            {
                if (bRefreshImage) m_verticalScrollBar.MouseItemPropertyChanged();
            }

            // The base receives whether a resize side is active as its last argument, in place of
            // the value passed in.
            return base.ManageObjectMouse(e, eventType, mouseKeys, bHandled, bSendMessages, m_resizeSide != ResizeSide.None);
        }

        #endregion Mouse behavior

        /// <summary>
        /// The edge or corner of the box under the mouse for resizing; None means the mouse is on
        /// no resize band.
        /// </summary>
        internal enum ResizeSide
        {
            None,
            Left,
            Top,
            Right,
            Bottom,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// Lays out and draws the horizontal scroll bar along the inside of the bottom border.
        /// Geometry is computed first. Draw data is then built for any shape whose cached data is
        /// null. The background, buttons, symbols and thumb are drawn in that order, and the bar
        /// width is stored in m_size.Width last.
        /// </summary>
        internal void DrawFill_scrollBarHorizontal(Arction.RenderingEngine.IRenderingEngine renderEngine)
        {
            if (m_horizontalScrollBar == null)
            {
                return;
            }

            // The bar is notified before the visibility check, so this happens even when the bar
            // is hidden.
            m_horizontalScrollBar.MouseItemPropertyChanged();

            // A bar not drawn keeps no track either, so it takes no press where it was drawn before.
            switch (m_scrollBarVisibility)
            {
                case LegendBoxScrollBarVisibility.None:
                case LegendBoxScrollBarVisibility.Vertical: m_horizontalScrollBar.m_rectRendered = Rectangle.Empty; return;
            }

            HorizontalScrollBar hScrollBar = m_horizontalScrollBar;

            // The bar sits inside the box border and its own border. For example, with
            // m_borderRect at X = 10, Y = 20, 200 by 100, box border 1, bar height 8 and bar
            // border 1: iX = 10 + 1 + 1 = 12 and iY = (20 + 100 - 1) - 8 - 1 = 110.
            int iX = m_borderRect.X + m_iBorderWidth + (int)m_horizontalScrollBar.m_border.m_fWidth,
                iWidth, iHeight = m_horizontalScrollBar.m_size.Height,
                iY = (m_borderRect.Y + m_borderRect.Height - m_iBorderWidth) - iHeight - (int)m_horizontalScrollBar.m_border.m_fWidth,
                iLeftPartSymbolX, iLeftPartSymbolY;

            // Shown alone, the bar spans the inner width: 200 - 2 - 2 = 196 in that example. With
            // both bars, it is shortened by the vertical bar's thickness, taken here from this
            // bar's height, and by two more border widths: 200 - 2 - 8 - 4 = 186.
            if (m_scrollBarVisibility == LegendBoxScrollBarVisibility.Horizontal)
            {
                iWidth = m_borderRect.Width - m_iBorderWidth * 2 - (int)m_horizontalScrollBar.m_border.m_fWidth * 2;
            }
            else
            {
                iWidth = m_borderRect.Width - m_iBorderWidth * 2 - m_horizontalScrollBar.m_size.Height - (int)m_horizontalScrollBar.m_border.m_fWidth * 4;
            }

            int iRightPartSymbolX, iRightPartSymbolY;
            bool bScrollerEnabled = true;
            int iScrollerX = 0, iScrollerY = 0;
            int iScrollerMinimumSize = 0, iScrollerSizeX = 0, iScrollerSizeY = 0;
            int iCoordinatesSizeX;

            iCoordinatesSizeX = hScrollBar.m_buttonOptions.m_iWidth;
            int iCoordinatesSizeY = hScrollBar.m_buttonOptions.m_iHeight;

            // End buttons are centered vertically in the bar. With button auto sizing, they become
            // squares as tall as the bar and align with its top.
            int iCoordinatesY = iY + (iHeight - iCoordinatesSizeY) / 2;

            if (hScrollBar.m_buttonOptions.m_bAutoSize)
            {
                iCoordinatesSizeX = iHeight;
                iCoordinatesSizeY = iCoordinatesSizeX;
                iCoordinatesY = iY;
            }

            //Performance speed up. Repeating values are precalculated.
            int iCoordinatesSizeReducedX = iCoordinatesSizeX - (int)(2 * hScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
            int iCoordinatesSizeReducedY = iCoordinatesSizeY - (int)(2 * hScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);

            // The drawn button size is the button size minus its border on both sides. It is
            // written into the one shape definition that both end buttons share.
            hScrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iCoordinatesSizeReducedX;
            hScrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iCoordinatesSizeReducedY;


            // The track between the two end buttons is where the thumb moves: with width 186 and
            // 8-pixel buttons it is 186 - 16 = 170.
            int iButtonQuota = iWidth - iCoordinatesSizeX * 2;

            //If large change is bigger than the value range, there must not be a scroller.

            if (hScrollBar.m_ulLargeChange > hScrollBar.m_ulMaximum - hScrollBar.m_ulMinimum || hScrollBar.m_ulMaximum == hScrollBar.m_ulMinimum)
            {
                //Scroller is not visible because the changing value is bigger than the value range.
                bScrollerEnabled = false;
            }
            else
            {
                //Calculate scroller visibility size.
                iScrollerSizeX = (int)((double)(ulong)(iButtonQuota * (long)hScrollBar.m_ulLargeChange) / (hScrollBar.m_ulMaximum - hScrollBar.m_ulMinimum) + 0.5);

                // The thumb length is the track times LargeChange over the value range, rounded. A
                // 170-pixel track with LargeChange 20 over a range of 200 gives 170 * 20 / 200 =
                // 17. The length is raised to at least 1, and the size used for drawing and for
                // clamping is raised to at least 10.
                if (iScrollerSizeX < 1)
                {
                    iScrollerSizeX = 1;
                }

                if ((iScrollerMinimumSize = iScrollerSizeX) < 10)
                {
                    iScrollerMinimumSize = 10;
                }

                int iScrollerBorderWidth = (int)hScrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;

                //Scroller position.
                int iScrollerOffsetX = (int)((ulong)((long)(hScrollBar.m_ulValue - hScrollBar.m_ulMinimum) * iButtonQuota) / (hScrollBar.m_ulMaximum - hScrollBar.m_ulMinimum));

                // The offset is (Value - Minimum) times the track over the range, clamped so the
                // thumb ends inside the track. With Value - Minimum = 195, 195 * 170 / 200 = 165,
                // which exceeds 170 - 17 = 153 and becomes 153.
                if (iScrollerOffsetX > iButtonQuota - iScrollerMinimumSize)
                {
                    iScrollerOffsetX = iButtonQuota - iScrollerMinimumSize;
                }

                // The thumb starts after the left button.
                iScrollerX = iX + iCoordinatesSizeX + iScrollerOffsetX;

                // The thumb thickness comes from the thumb options, or equals the bar height when
                // auto sized. The thumb is then centered vertically.
                iScrollerSizeY = hScrollBar.m_scrollThumbOptions.m_iHeight;
                if (hScrollBar.m_scrollThumbOptions.m_bAutoSize)
                {
                    iScrollerSizeY = iHeight;
                }
                // The drawn thumb shape uses the clamped length and thickness, each minus the
                // thumb border on both sides.
                hScrollBar.m_scrollThumbOptions.m_buttonShape.m_fWidth = iScrollerMinimumSize - (2 * iScrollerBorderWidth);
                hScrollBar.m_scrollThumbOptions.m_buttonShape.m_fHeight = iScrollerSizeY - (2 * iScrollerBorderWidth);

                //Y-position
                iScrollerY = iY + ((iHeight - iScrollerSizeY) / 2);
            }

            // The rendered rectangle is refreshed on each visible draw, whether or not a thumb is
            // shown.
            hScrollBar.m_rectRendered = new Rectangle(iX, iY, iWidth, iHeight);

            // Button draw data is built only while a cached handle is null. Once built, the cached
            // shapes are drawn as they are, and geometry computed on later calls does not reach
            // them.
            if (hScrollBar.shapeListDrawData_ButtonCoordinatesLeft == null ||
                hScrollBar.shapeListDrawData_ButtonCoordinatesRight == null)
            {
                // Both end buttons share one shape definition. Its two gradient colors are swapped
                // only for the button that matches the state pair, ED.C with DD.C for the left and
                // ED.F with DD.F for the right. The colors are restored after each build, so the
                // stored options keep their original colors.
                Color savedColorButtonGradientFigure1 = hScrollBar.m_buttonOptions.m_buttonShape.m_color1,
                      savedColorButtonGradientFigure2 = hScrollBar.m_buttonOptions.m_buttonShape.m_color2;

                if (hScrollBar.m_eScrollButtonState == ScrollBarBase.ED.C &&
                    hScrollBar.m_eScrollMouseState == ScrollBarBase.DD.C)
                {
                    hScrollBar.m_buttonOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure2;
                    hScrollBar.m_buttonOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref hScrollBar.shapeListDrawData_ButtonCoordinatesLeft,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2f, iCoordinatesY + iCoordinatesSizeY / 2f) },
                    ExtensionsClass.ToShapeDefinition(hScrollBar.m_buttonOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                hScrollBar.m_buttonOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure1;
                hScrollBar.m_buttonOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure2;

                if (hScrollBar.m_eScrollButtonState == ScrollBarBase.ED.F &&
                    hScrollBar.m_eScrollMouseState == ScrollBarBase.DD.F)
                {
                    hScrollBar.m_buttonOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure2;
                    hScrollBar.m_buttonOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref hScrollBar.shapeListDrawData_ButtonCoordinatesRight,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat((float)iX + iWidth - iCoordinatesSizeX / 2f, iCoordinatesY + iCoordinatesSizeY / 2f) },
                    ExtensionsClass.ToShapeDefinition(hScrollBar.m_buttonOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                hScrollBar.m_buttonOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure1;
                hScrollBar.m_buttonOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure2;
            }

            if (hScrollBar.shapeListDrawData_SymbolLeft == null ||
                hScrollBar.shapeListDrawData_SymbolRight == null)
            {
                // Both arrows use one symbol definition. The left one is built with the angle
                // turned by 180 degrees so it points the other way, and the angle is restored
                // right after.
                float fAngleTemp = hScrollBar.m_buttonOptions.m_symbol.m_fAngle;

                hScrollBar.m_buttonOptions.m_symbol.m_fAngle += 180;

                iLeftPartSymbolX = 0;
                iLeftPartSymbolY = 0;
                // In state ED.C the left symbol is shifted one pixel right and down. ED.F does the
                // same for the right symbol below.
                if (hScrollBar.m_eScrollButtonState == ScrollBarBase.ED.C)
                {
                    iLeftPartSymbolX = 1;
                    iLeftPartSymbolY = 1;
                }

                // Create a texture that corresponds to the bitmapImage inside scrollbar button options
                if (hScrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap)
                {
                    // A bitmap symbol needs a texture in the rendering engine. One is created when
                    // the stored handle is negative or the engine reports it disposed, and the
                    // handle is kept in the symbol options for reuse.
                    if (hScrollBar.m_buttonOptions.m_symbol.m_textureHandle < 0 ||
                        renderEngine.IsTextureDisposed(hScrollBar.m_buttonOptions.m_symbol.m_textureHandle))
                    {
                        hScrollBar.m_buttonOptions.m_symbol.m_textureHandle = renderEngine.CreateTexture(hScrollBar.m_buttonOptions.m_symbol.m_bitmapImage, hScrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false);
                    }
                }


                renderEngine.MakeShapeListDrawData(ref hScrollBar.shapeListDrawData_SymbolLeft,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2f + iLeftPartSymbolX,
                                       iCoordinatesY + iCoordinatesSizeY / 2f + iLeftPartSymbolY) },
                    ExtensionsClass.ToShapeDefinition(hScrollBar.m_buttonOptions.m_symbol), false, false, null, default(PointColoringTarget));

                hScrollBar.m_buttonOptions.m_symbol.m_fAngle = fAngleTemp;

                iRightPartSymbolX = 0;
                iRightPartSymbolY = 0;
                if (hScrollBar.m_eScrollButtonState == ScrollBarBase.ED.F)
                {
                    iRightPartSymbolX = 1;
                    iRightPartSymbolY = 1;
                }

                renderEngine.MakeShapeListDrawData(ref hScrollBar.shapeListDrawData_SymbolRight,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat((float)iX + iWidth - iCoordinatesSizeX / 2f + iRightPartSymbolX,
                                       iCoordinatesY + iCoordinatesSizeY / 2f + iRightPartSymbolY) },
                    ExtensionsClass.ToShapeDefinition(hScrollBar.m_buttonOptions.m_symbol), false, false, null, default(PointColoringTarget));
            }

            // The thumb shape is centered on the thumb rectangle. Its colors are swapped while the
            // bar is in ED.H, or while it is Selecting with mouse state DD.H, and restored after
            // the build. When the thumb is hidden, the shape is still built at the zero position
            // but is not drawn below.
            if (hScrollBar.shapeListDrawData_ScrollerDragButton == null)
            {
                Color savedColorButtonGradientFigure1 = hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1,
                      savedColorButtonGradientFigure2 = hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2;

                bool bSwitchColor = (hScrollBar.m_eScrollButtonState == ScrollBarBase.ED.H ||
                    (hScrollBar.m_mouseState == MouseItemBase.ObjectMouseState.Selecting && hScrollBar.m_eScrollMouseState == ScrollBarBase.DD.H));

                if (bSwitchColor)
                {
                    hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure2;
                    hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref hScrollBar.shapeListDrawData_ScrollerDragButton,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iScrollerX + iScrollerMinimumSize / 2, iScrollerY + iScrollerSizeY / 2) },
                    ExtensionsClass.ToShapeDefinition(hScrollBar.m_scrollThumbOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                if (bSwitchColor)
                {
                    hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = savedColorButtonGradientFigure1;
                    hScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = savedColorButtonGradientFigure2;
                }
            }

            PointFloat gradientFillGradientType = new PointFloat(0.5f, 0.5f);//gradient center
            RectangleF myRectangleF = new RectangleF(iX, iY, iWidth, iHeight);

            // The background and border are drawn first, so buttons, symbols and thumb appear on
            // top of them.
            m_chart.RendererDrawRectangle(myRectangleF, gradientFillGradientType,
                                             hScrollBar.m_backgroundFill, false,
                                             RectangleF.Empty, 0, hScrollBar.m_border.m_style,
                                             hScrollBar.m_border.m_fWidth,
                                             hScrollBar.m_border.m_color1, hScrollBar.m_border.m_color2, false);

            // Anti-aliasing is turned on before the buttons only for the Oval style. It is on for
            // the symbols in every case and switched off after them, so it is off again when the
            // thumb is reached.
            bool bAntiAliasingMarksRequired = false;

            if (hScrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval)
            {
                renderEngine.EnableAntiAlias(true);
                bAntiAliasingMarksRequired = true;
            }

            renderEngine.DrawWithDrawData(hScrollBar.shapeListDrawData_ButtonCoordinatesLeft);
            renderEngine.DrawWithDrawData(hScrollBar.shapeListDrawData_ButtonCoordinatesRight);

            if (!bAntiAliasingMarksRequired)
            {
                renderEngine.EnableAntiAlias(true);
                bAntiAliasingMarksRequired = true;
            }

            renderEngine.DrawWithDrawData(hScrollBar.shapeListDrawData_SymbolLeft);
            renderEngine.DrawWithDrawData(hScrollBar.shapeListDrawData_SymbolRight);

            if (bAntiAliasingMarksRequired)
            {
                renderEngine.EnableAntiAlias(false);
            }

            // The thumb is drawn only when the value range exceeds LargeChange, with anti-aliasing
            // just around it for the Oval style.
            if (bScrollerEnabled)
            {
                if (hScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
                {
                    renderEngine.EnableAntiAlias(true);
                }

                renderEngine.DrawWithDrawData(hScrollBar.shapeListDrawData_ScrollerDragButton);

                if (hScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
                {
                    renderEngine.EnableAntiAlias(false);
                }
            }

            // The width is stored in m_size.Width, which hoveringScrollBar reads for its hit test.
            m_horizontalScrollBar.m_size.Width = iWidth;
        }

        /// <summary>
        /// Lays out and draws the vertical scroll bar along the inside of the right border. It
        /// follows the same order as the horizontal bar: geometry, cached draw data, background,
        /// buttons, symbols, thumb, then the height in m_size.Height. It can also draw a rectangle
        /// of coordinate lines around the bar.
        /// </summary>
        internal void DrawFill_scrollBarVertical(Arction.RenderingEngine.IRenderingEngine renderEngine)
        {
            if (m_verticalScrollBar == null)
            {
                return;
            }

            // As with the horizontal bar, the notification comes first. The bar then gets an empty
            // rendered rectangle and stops whenever vertical bars are not shown.
            m_verticalScrollBar.MouseItemPropertyChanged();

            switch (m_scrollBarVisibility)
            {
                case LegendBoxScrollBarVisibility.None:
                case LegendBoxScrollBarVisibility.Horizontal: m_verticalScrollBar.m_rectRendered = Rectangle.Empty; return;
            }

            // For a box at X = 10, Y = 20, 200 by 100, with border 1, bar width 8 and bar border
            // 1: iX = 10 + 200 - 1 - 8 - 1 = 200 and iY = 20 + 1 + 1 = 22.
            int iX = m_borderRect.X + m_borderRect.Width - m_iBorderWidth - m_verticalScrollBar.m_size.Width - (int)m_verticalScrollBar.m_border.m_fWidth,
                iY = m_borderRect.Y + m_iBorderWidth + (int)m_verticalScrollBar.m_border.m_fWidth,
                iWidth = m_verticalScrollBar.m_size.Width,
                iHeight;

            // Shown alone, the bar is 100 - 2 - 2 = 96 tall. With both bars, it leaves room for
            // the horizontal one, using its own width as that bar's thickness: 100 - 2 - 8 - 4 =
            // 86.
            if (m_scrollBarVisibility == LegendBoxScrollBarVisibility.Vertical)
            {
                iHeight = m_borderRect.Height - m_iBorderWidth * 2 - (int)m_verticalScrollBar.m_border.m_fWidth * 2;
            }
            else
            {
                iHeight = m_borderRect.Height - m_iBorderWidth * 2 - m_verticalScrollBar.m_size.Width - (int)m_verticalScrollBar.m_border.m_fWidth * 4;
            }

            bool bScrollerEnabled = true;
            int iScrollerX = 0, iScrollerY = 0;
            int iScrollerMinimumSize = 0, iScrollerSizeX = 0, iScrollerSizeY = 0;
            int iCoordinatesSizeY;

            iCoordinatesSizeY = m_verticalScrollBar.m_buttonOptions.m_iHeight; //Button coordinate height in pixels
            int iCoordinatesSizeX = m_verticalScrollBar.m_buttonOptions.m_iWidth; //Button coordinate width in pixels
            int iYCoordinatesBottom = iY + iHeight - iCoordinatesSizeY;//bottom scroll button Y-coordinate
            // Auto-sized buttons are squares as wide as the bar, so the bottom button position is
            // computed again for the new size.
            if (m_verticalScrollBar.m_buttonOptions.m_bAutoSize)
            {
                iCoordinatesSizeX = iWidth;
                iCoordinatesSizeY = iCoordinatesSizeX;
                iYCoordinatesBottom = iY + iHeight - iCoordinatesSizeY;
            }

            // The button shape size excludes its border on both sides. The shape options are
            // shared by the top and bottom buttons.
            m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iCoordinatesSizeX - (int)(2 * m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
            m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iCoordinatesSizeY - (int)(2 * m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);

            if (m_verticalScrollBar.m_ulLargeChange > m_verticalScrollBar.m_ulMaximum - m_verticalScrollBar.m_ulMinimum || m_verticalScrollBar.m_ulMaximum == m_verticalScrollBar.m_ulMinimum)
            {
                //Scroller is not visible because the changing value is bigger than the value range.
                bScrollerEnabled = false;
            }
            else
            {
                //Performance speed up. Repeating values are precalculated.
                int iButtonQuota = (iYCoordinatesBottom) - (iY + iCoordinatesSizeY);

                //Calculate scroller visibility size.
                iScrollerSizeY = (int)((ulong)(iButtonQuota * (long)m_verticalScrollBar.m_ulLargeChange) / (m_verticalScrollBar.m_ulMaximum - m_verticalScrollBar.m_ulMinimum) + 0.5);

                // The track runs between the two buttons: with height 86 and 8-pixel buttons it is
                // 86 - 16 = 70. The thumb length is the track times LargeChange over the range,
                // using integer division before the rounding term: 70 * 10 / 100 = 7. It is raised
                // to 1 if smaller, and a length under 10 is drawn as 10.
                if (iScrollerSizeY < 1)
                {
                    iScrollerSizeY = 1;
                }

                if (iScrollerSizeY < 10)
                {
                    iScrollerMinimumSize = 10;
                }
                else
                {
                    iScrollerMinimumSize = iScrollerSizeY;
                }

                //Scroller position.
                int iScrollerOffsetY = (int)((ulong)(((long)(m_verticalScrollBar.m_ulValue - m_verticalScrollBar.m_ulMinimum) * iButtonQuota) / (long)(m_verticalScrollBar.m_ulMaximum - m_verticalScrollBar.m_ulMinimum)));

                // The offset is (Value - Minimum) times the track over the range, clamped so the
                // thumb ends inside the track. For example, 98 * 70 / 100 = 68, which is above 70
                // - 10 = 60 and becomes 60.
                if (iScrollerOffsetY > iButtonQuota - iScrollerMinimumSize)
                {
                    iScrollerOffsetY = iButtonQuota - iScrollerMinimumSize;
                }

                // The thumb starts below the top button.
                iScrollerY = iY + iScrollerOffsetY + iCoordinatesSizeY;

                // The thumb thickness is the bar width when auto sized. Otherwise it is the thumb
                // options' m_iHeight, which on this bar gives the horizontal size.
                if (m_verticalScrollBar.m_scrollThumbOptions.m_bAutoSize)
                {
                    iScrollerSizeX = iWidth;
                }
                else
                {
                    iScrollerSizeX = m_verticalScrollBar.m_scrollThumbOptions.m_iHeight;
                }

                int iScrollerBorderWitdth = (int)m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;
                // The drawn thumb uses the thickness and the clamped length, each minus the thumb
                // border on both sides.
                m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fWidth = iScrollerSizeX - (2 * iScrollerBorderWitdth);
                m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fHeight = iScrollerMinimumSize - (2 * iScrollerBorderWitdth);

                iScrollerX = iX;
            }
            // The rendered rectangle is refreshed on each visible draw, whether or not a thumb is
            // shown.
            m_verticalScrollBar.m_rectRendered = new Rectangle(iX, iY, iWidth, iHeight);

            // The coordinate line rectangle is built once, while its draw data is null, and
            // outlines the bar with half the line width outside it; an outer border adds its width
            // as well. For example, line width 2 with an outer border of 1 gives an inset of 2, a
            // start at iX - 2, iY - 2, and a width of 8 + 2 + 2 = 12.
            if (m_verticalScrollBar.m_bDrawLinesCoordinates && m_verticalScrollBar.lineListDrawData_DrawLinesCoordinates == null)
            {
                float fLineHalfSizeX = m_verticalScrollBar.m_lineStyle.m_fWidth / 2.0f;
                float fScrollBarBorderWidth = 0;
                if (m_verticalScrollBar.m_border.m_style == BorderType.Outer)
                {
                    fLineHalfSizeX += m_verticalScrollBar.m_border.m_fWidth;
                    fScrollBarBorderWidth = m_verticalScrollBar.m_border.m_fWidth;
                }

                RenderingEngine.DrawData.Dispose(m_verticalScrollBar.lineListDrawData_DrawLinesCoordinates);
                m_verticalScrollBar.lineListDrawData_DrawLinesCoordinates = renderEngine.MakeBorderRectDrawData(new RectangleF(iX - fLineHalfSizeX, iY - fLineHalfSizeX,
                    iWidth + 2.0f * fScrollBarBorderWidth + m_verticalScrollBar.m_lineStyle.m_fWidth,
                    iHeight + 2.0f * fScrollBarBorderWidth + m_verticalScrollBar.m_lineStyle.m_fWidth),
                    true, m_verticalScrollBar.m_lineStyle.m_fWidth, m_verticalScrollBar.m_lineStyle.m_enumPattern,
                    m_verticalScrollBar.m_lineStyle.m_iPatternScale, m_verticalScrollBar.m_lineStyle.m_enumAntiAliasing, m_verticalScrollBar.m_lineStyle.m_color.ToArgb(),
                    m_verticalScrollBar.m_lineStyle.m_iLineRenderingSpace);
            }

            // The top and bottom buttons are built like the horizontal ones: one shared shape,
            // colors swapped only for the button matching ED.C with DD.C (top) or ED.F with DD.F
            // (bottom), and colors restored after each build. The centers here use integer
            // division.
            if (m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesLeft == null ||
                m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesRight == null)
            {
                Color colorSavedButtonGradientFigure1 = m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1,
                      colorSavedButtonGradientFigure2 = m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2;
                if (m_verticalScrollBar.m_eScrollButtonState == ScrollBarBase.ED.C &&
                    m_verticalScrollBar.m_eScrollMouseState == ScrollBarBase.DD.C)
                {
                    m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure2;
                    m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesLeft,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2, iY + iCoordinatesSizeY / 2) },
                    ExtensionsClass.ToShapeDefinition(m_verticalScrollBar.m_buttonOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure1;
                m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure2;

                if (m_verticalScrollBar.m_eScrollButtonState == ScrollBarBase.ED.F &&
                    m_verticalScrollBar.m_eScrollMouseState == ScrollBarBase.DD.F)
                {
                    m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure2;
                    m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesRight,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2, iYCoordinatesBottom + iCoordinatesSizeY / 2) },
                    ExtensionsClass.ToShapeDefinition(m_verticalScrollBar.m_buttonOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure1;
                m_verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure2;
            }

            if (m_verticalScrollBar.shapeListDrawData_SymbolLeft == null ||
                m_verticalScrollBar.shapeListDrawData_SymbolRight == null)
            {
                // The top arrow is the symbol turned by 180 degrees, and the angle is restored
                // before the bottom arrow is built.
                float fAngleTemp = m_verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle;
                m_verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle += 180;

                int iTopPartSymbolX = 0, iTopPartSymbolY = 0;
                // ED.C shifts the top arrow one pixel right and down; ED.F shifts the bottom arrow
                // the same way.
                if (m_verticalScrollBar.m_eScrollButtonState == ScrollBarBase.ED.C)
                {
                    iTopPartSymbolX = 1;
                    iTopPartSymbolY = 1;
                }

                // Create a texture that corresponds to the bitmapImage inside scrollbar button options
                if (m_verticalScrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap)
                {
                    // A bitmap symbol gets a new texture when its handle is negative or the engine
                    // reports it disposed.
                    if (m_verticalScrollBar.m_buttonOptions.m_symbol.m_textureHandle < 0 ||
                        renderEngine.IsTextureDisposed(m_verticalScrollBar.m_buttonOptions.m_symbol.m_textureHandle))
                    {
                        m_verticalScrollBar.m_buttonOptions.m_symbol.m_textureHandle = renderEngine.CreateTexture(m_verticalScrollBar.m_buttonOptions.m_symbol.m_bitmapImage, m_verticalScrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false);
                    }
                }

                renderEngine.MakeShapeListDrawData(ref m_verticalScrollBar.shapeListDrawData_SymbolLeft,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2 + iTopPartSymbolX,
                                               iY + iCoordinatesSizeY / 2 + iTopPartSymbolY) },
                    ExtensionsClass.ToShapeDefinition(m_verticalScrollBar.m_buttonOptions.m_symbol), false, false, null, default(PointColoringTarget));

                m_verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle = fAngleTemp;
                iTopPartSymbolX = 0;
                iTopPartSymbolY = 0;

                if (m_verticalScrollBar.m_eScrollButtonState == ScrollBarBase.ED.F)
                {
                    iTopPartSymbolX = 1;
                    iTopPartSymbolY = 1;
                }

                renderEngine.MakeShapeListDrawData(ref m_verticalScrollBar.shapeListDrawData_SymbolRight,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iX + iCoordinatesSizeX / 2 + iTopPartSymbolX,
                                                 iYCoordinatesBottom + iCoordinatesSizeY / 2 + iTopPartSymbolY) },
                    ExtensionsClass.ToShapeDefinition(m_verticalScrollBar.m_buttonOptions.m_symbol), false, false, null, default(PointColoringTarget));
            }

            if (m_verticalScrollBar.shapeListDrawData_ScrollerDragButton == null)
            {
                Color colorSavedButtonGradientFigure1 = m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1,
                      colorSavedButtonGradientFigure2 = m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2;

                // The thumb colors follow the same rule as the horizontal thumb: swapped in ED.H,
                // or while Selecting with DD.H, and restored after the build.
                bool bSwitchColor = (m_verticalScrollBar.m_eScrollButtonState == ScrollBarBase.ED.H || (m_verticalScrollBar.m_mouseState == MouseItemBase.ObjectMouseState.Selecting && m_verticalScrollBar.m_eScrollMouseState == ScrollBarBase.DD.H));

                if (bSwitchColor)
                {
                    m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure2;
                    m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure1;
                }

                renderEngine.MakeShapeListDrawData(ref m_verticalScrollBar.shapeListDrawData_ScrollerDragButton,
                    new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iScrollerX + iScrollerSizeX / 2, iScrollerY + iScrollerSizeY / 2) },
                    ExtensionsClass.ToShapeDefinition(m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape), false, false, null, default(PointColoringTarget));

                if (bSwitchColor)
                {
                    m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = colorSavedButtonGradientFigure1;
                    m_verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = colorSavedButtonGradientFigure2;
                }
            }

            // The coordinate lines are drawn first, beneath the background and border of the bar.
            if (m_verticalScrollBar.m_bDrawLinesCoordinates)
            {
                renderEngine.DrawWithDrawData(m_verticalScrollBar.lineListDrawData_DrawLinesCoordinates);
            }

            PointFloat gradientFillGradientType = new PointFloat(0.5f, 0.5f);//gradient center

            m_chart.RendererDrawRectangle(new RectangleF(iX, iY, iWidth, iHeight), gradientFillGradientType,
                                              m_verticalScrollBar.m_backgroundFill, false,
                                             RectangleF.Empty, 0, m_verticalScrollBar.m_border.m_style,
                                             m_verticalScrollBar.m_border.m_fWidth,
                                             m_verticalScrollBar.m_border.m_color1, m_verticalScrollBar.m_border.m_color2, false);

            // Anti-aliasing follows the horizontal bar: on for Oval buttons, on for the symbols in
            // every case, and off after them.
            bool bAntiAliasingMarksRequired = false;

            if (m_verticalScrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval)
            {
                renderEngine.EnableAntiAlias(true);
                bAntiAliasingMarksRequired = true;
            }

            renderEngine.DrawWithDrawData(m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesLeft);
            renderEngine.DrawWithDrawData(m_verticalScrollBar.shapeListDrawData_ButtonCoordinatesRight);

            if (!bAntiAliasingMarksRequired)
            {
                renderEngine.EnableAntiAlias(true);
                bAntiAliasingMarksRequired = true;
            }

            renderEngine.DrawWithDrawData(m_verticalScrollBar.shapeListDrawData_SymbolLeft);
            renderEngine.DrawWithDrawData(m_verticalScrollBar.shapeListDrawData_SymbolRight);

            if (bAntiAliasingMarksRequired)
            {
                renderEngine.EnableAntiAlias(false);
            }

            // The thumb is drawn only when the value range exceeds LargeChange.
            if (bScrollerEnabled)
            {
                if (m_verticalScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
                {
                    renderEngine.EnableAntiAlias(true);
                }
                renderEngine.DrawWithDrawData(m_verticalScrollBar.shapeListDrawData_ScrollerDragButton);

                if (m_verticalScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
                {
                    renderEngine.EnableAntiAlias(false);
                }
            }

            // The height is stored in m_size.Height after each visible draw.
            m_verticalScrollBar.m_size.Height = iHeight;
        }

        internal virtual void SetPosition(LegendBoxPosition position)
        {
            // This implementation stores the value without sending a change notification.
            m_position = position;
        }

    }
}
