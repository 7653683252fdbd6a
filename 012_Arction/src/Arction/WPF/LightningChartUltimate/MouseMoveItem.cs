using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SeriesXBindingType = Arction.Wpf.Charting.AxisBinding;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Mouse action base class, handles basic mouse manouvers.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Mouse action base class, handles basic mouse manouvers.")]
    public class MouseMoveItem : MouseItemBase
    {
        #region Attributes

        /// <summary>
        /// Gets or sets if allow moving by mouse. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty MoveByMouseProperty = DependencyProperty.Register("MoveByMouse", typeof(bool), typeof(MouseMoveItem), new PropertyMetadata(true, new PropertyChangedCallback(MoveByMouseChanged)));
        /// <summary>
        /// Setting MoveByMouse to false also clears m_bMovedByMouse, so the element goes back to
        /// its own position instead of keeping a dragged one.
        /// </summary>
        internal static void MoveByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MouseMoveItem mouseMoveItem = (MouseMoveItem)d;
            bool moveByMouse = (bool)e.NewValue;

            // Assigning the same value again returns early, so no change notification is raised.
            if (mouseMoveItem.m_bMoveByMouse == moveByMouse)
                return;

            mouseMoveItem.m_bMoveByMouse = moveByMouse;

            if (!mouseMoveItem.m_bMoveByMouse)
                mouseMoveItem.m_bMovedByMouse = false;

            mouseMoveItem.NotifyChildPropertyChanged(0u);
        }
        internal bool m_bMoveByMouse = true;
        /// <summary>
        /// Gets or sets if allow moving by mouse. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets if allow moving by mouse. This is a dependency property.")]
        public bool MoveByMouse
        {
            get
            {
                return (bool)GetValue(MoveByMouseProperty);
            }
            set
            {
                SetValue(MoveByMouseProperty, value);
            }
        }

        [NonSerialized]
        protected int m_iMouseDragDistanceTolerance = 5;
        #endregion

        #region Events
        /// <summary>
        /// Moved by mouse.
        /// </summary>
        [Description("Moved by mouse.")]
        public virtual event MouseEventHandler MovedByMouse;
        #endregion
        #region Methods

        #region Constructors

        public MouseMoveItem()
        {
        }

        public MouseMoveItem(IChartNode owner)
            : base(owner)
        {
        }
        #endregion

        ~MouseMoveItem()
        {
            this.m_axisPolar = null;
            this.m_axisX = null;
            this.m_axisY = null;
        }

        [NonSerialized]
        internal bool m_bMovedByMouse = false;


        [NonSerialized]
        internal PointDouble2D m_pointMovedTo = new PointDouble2D(Double.NaN, Double.NaN);

        [NonSerialized]
        internal Arction.Wpf.Charting.Axes.AxisX m_axisX = null;
        [NonSerialized]
        internal Arction.Wpf.Charting.Axes.AxisY m_axisY = null;

        [NonSerialized]
        internal Arction.Wpf.Charting.Axes.AxisPolar m_axisPolar = null;


        internal override bool HandleMouseActionItem(MouseEventArgs e, MouseEventType mouseEventType, MouseHitInfo hitInfo, bool isGraphPointerInside, bool bIsPartOfDragablePoints)
        {
            bool isMouseOver = base.HandleMouseActionItem(e, mouseEventType, hitInfo, isGraphPointerInside, bIsPartOfDragablePoints);

            if (m_bMoveByMouse)
            {
                // A press only becomes a drag once the pointer has moved more than
                // m_iMouseDragDistanceTolerance pixels in Manhattan distance from the press
                // position. With the default of 5, a move of 3 pixels in X and 2 in Y (sum 5)
                // keeps the item Selecting, while 3 and 3 (sum 6) starts the drag.
                if (objectMouseState == ObjectMouseState.Selecting && mouseEventType == MouseEventType.Moved && this.m_iMouseDragDistanceTolerance < Math.Abs(m_iMouseXPrevious - m_iMouseX) + Math.Abs(m_iMouseYPrevious - m_iMouseY))
                {
                    objectMouseState = ObjectMouseState.Drag;
                    m_bMovedByMouse = true;

                    // The start position is captured once, at the moment the state flips to Drag,
                    // so that later moves can be measured against it.
                    SetItemDragStartPosition();
                }
            }

            if (objectMouseState == ObjectMouseState.Drag)
            {
                m_iMouseXChange = m_iMouseX - m_iMouseXPrevious;
                m_iMouseYChange = m_iMouseY - m_iMouseYPrevious;

                SetItemDragPosition(m_iMouseX, m_iMouseY, false);

                isMouseOver = true;
            }

            // Releasing the button ends the drag, but the item stays IdleMouseOver rather than
            // Idle because the pointer is still over it.
            if (objectMouseState == ObjectMouseState.Drag && mouseEventType == MouseEventType.Up)
            {
                if (isGraphPointerInside == false)
                    SetChartCursor(MouseCursors.Default);

                objectMouseState = ObjectMouseState.IdleMouseOver;

                // The release position is converted again so that m_pointMovedTo holds the final
                // drop point and not the last move event.
                SetItemDragPosition(m_iMouseX, m_iMouseY, true);

                isMouseOver = true;
            }
            else
            {
                // A release that did not end a drag moves the item to Release, except when it is
                // Open or Selected, since those states must survive the button coming up.
                if (objectMouseStatePrevious != ObjectMouseState.Idle && mouseEventType == MouseEventType.Up)
                {
                    if (objectMouseState != ObjectMouseState.Open && objectMouseState != ObjectMouseState.Selected)
                        objectMouseState = ObjectMouseState.Release;

                    isMouseOver = true;
                }
            }


            // The control is redrawn on every state change and on every event while dragging,
            // resizing or rotating, because the item's position or shape changes with each move
            // even when the state does not.
            isChangedToInvalidateControl = objectMouseStatePrevious != objectMouseState || objectMouseState == ObjectMouseState.Drag || objectMouseState == ObjectMouseState.Resize || objectMouseState == ObjectMouseState.Rotate;


            return isMouseOver;
        }

        /// <summary>
        /// Converts a pixel position into axis values and stores the result in m_pointMovedTo. When
        /// no axis can be resolved, the raw pixel coordinates are stored unchanged.
        /// </summary>
        /// <summary>
        /// Moves the item to a drag position; FinalPosition is set for the position the button was released
        /// at. The items that offset the position (025's markers) override this form; the base takes the
        /// position as it is.
        /// </summary>
        protected virtual void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            SetItemDragPosition(x, y);
        }

        protected virtual void SetItemDragPosition(int x, int y)
        {
            double updateValueX = x;
            double updateValueY = y;

            this.m_bMovedByMouse = true;

            if (m_ownerViewXY != null)
            {
                if (m_ownerViewXY.m_chartType == ActiveView.ViewXY)
                {
                    Arction.Wpf.Charting.Views.ViewXY.ViewXY viewXY = m_ownerViewXY.m_viewXY;

                    Arction.Wpf.Charting.Axes.AxisX axisX = null;
                    Arction.Wpf.Charting.Axes.AxisY axisY = null;

                    // A Band bound to X1 uses its own X axis. With any other binding it leaves
                    // axisX null, so the first X axis of the view is used instead.
                    if (this.m_owner is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
                    {
                        Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series = (this.m_owner as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY);
                        if (series is Arction.Wpf.Charting.SeriesXY.Band)
                        {
                            if ((series as Arction.Wpf.Charting.SeriesXY.Band).m_enumBinding == SeriesXBindingType.X1)
                                axisX = series.m_axisX;

                            axisY = series.m_axisY;
                        }
                        else
                        {
                            axisX = series.m_axisX;
                            axisY = series.m_axisY;
                        }
                    }
                    else if (this.m_owner is Arction.Wpf.Charting.Axes.AxisX)
                        axisX = (this.m_owner as Arction.Wpf.Charting.Axes.AxisX);
                    else if (this.m_owner is Arction.Wpf.Charting.Axes.AxisY)
                        axisY = (this.m_owner as Arction.Wpf.Charting.Axes.AxisY);
                    else
                    {
                        axisX = m_axisX;
                        axisY = m_axisY;
                    }

                    // When there is no axis of its own, the first axis in the view's list is used.
                    // The X and Y lists are indexed without a count check, unlike the polar list
                    // below.
                    if (axisX == null && viewXY.m_listXAxes != null)
                        axisX = viewXY.m_listXAxes[0];

                    if (axisY == null && viewXY.m_listYAxes != null)
                        axisY = viewXY.m_listYAxes[0];


                    if (axisX != null && axisY != null)
                    {
                        // Event markers pass their clipping flags into the conversion so that a
                        // dragged marker can be held inside the graph or the X range. Any other
                        // item is converted without clipping.
                        if (this is EventMarkers.ChartEventMarker)
                        {
                            EventMarkers.ChartEventMarker eventMarker = this as EventMarkers.ChartEventMarker;
                            axisX.CoordToValue((int)Math.Round(x + 0.0), out updateValueX, eventMarker.m_bClipInsideGraph || eventMarker.m_bClipInsideXRange);
                        }
                        else if (this is EventMarkers.SeriesEventMarker)
                        {
                            EventMarkers.SeriesEventMarker eventMarker = this as EventMarkers.SeriesEventMarker;
                            axisX.CoordToValue((int)Math.Round(x + 0.0), out updateValueX, eventMarker.m_bClipInsideGraph);
                        }
                        else
                            axisX.CoordToValue((int)Math.Round(x + 0.0), out updateValueX, false);

                        axisY.CoordToValue((int)Math.Round(y + 0.0), out updateValueY);

                    }
                }
                else if (m_ownerViewXY.m_chartType == ActiveView.ViewPolar)
                {
                    Arction.Wpf.Charting.Axes.AxisPolar axisPolar = this.m_axisPolar;

                    if (this.m_owner is Arction.Wpf.Charting.Axes.AxisPolar)
                        axisPolar = this.m_owner as Arction.Wpf.Charting.Axes.AxisPolar;
                    else if (this.m_owner is Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar)
                        axisPolar = (this.m_owner as Arction.Wpf.Charting.SeriesPolar.SeriesBasePolar).axisPolar;
                    else if (this.m_owner is Arction.Wpf.Charting.SeriesPolar.Sector)
                        axisPolar = (this.m_owner as Arction.Wpf.Charting.SeriesPolar.Sector).axisPolar;
                    else if (this is Arction.Wpf.Charting.Axes.AxisPolar)
                        axisPolar = (this as Arction.Wpf.Charting.Axes.AxisPolar);

                    if (axisPolar == null && m_ownerViewXY.m_viewPolar.m_listAxesPolar != null && m_ownerViewXY.m_viewPolar.m_listAxesPolar.Count > 0)
                        axisPolar = m_ownerViewXY.m_viewPolar.m_listAxesPolar[0];

                    if (axisPolar != null)
                    {
                        // Half of m_internalRadiusPixelsF is passed on as the radius, so a value
                        // of 400 gives 200.
                        double radius = axisPolar.m_internalRadiusPixelsF / 2.0;

                        if (this is Arction.Wpf.Charting.Titles.PolarSectorTitle)
                        {
                            Arction.Wpf.Charting.Titles.PolarSectorTitle sectorTitle = this as Arction.Wpf.Charting.Titles.PolarSectorTitle;

                            // A sector title is drawn offset from its anchor, so the offset is
                            // subtracted first and the anchor, not the title text, follows the
                            // pointer.
                            x -= sectorTitle.m_pointOffset.m_iX;
                            y -= sectorTitle.m_pointOffset.m_iY;
                        }

                        axisPolar.ConvertPixelsToAngleDegree(x, y, radius, out updateValueX, out updateValueY);


                        // For a sector owner the angle is stored relative to the sector's begin
                        // angle. A pointer at 120 degrees on a sector starting at 90 gives 30.
                        if (this.m_owner is Arction.Wpf.Charting.SeriesPolar.Sector)
                            updateValueX -= (this.m_owner as Arction.Wpf.Charting.SeriesPolar.Sector).m_dBeginAngle;
                    }
                }
            }

            m_pointMovedTo = new PointDouble2D(updateValueX, updateValueY);
        }

        /// <summary>
        /// Shows a hand cursor while dragging. The cursor is left alone while resizing, and in
        /// every other state it returns to the default.
        /// </summary>
        public override void SetProperCursor()
        {
            base.SetProperCursor();

            if (objectMouseState == ObjectMouseState.Drag)
                SetChartCursor(Cursors.Hand);
            else
            {
                if (objectMouseState != ObjectMouseState.Resize)
                    SetChartCursor(MouseCursors.Default);
            }
        }

        internal override bool SHandleMouseAction()
        {
            bool bOk = base.SHandleMouseAction();

            // The MovedByMouse event is raised only while dragging and only when the base handler
            // did not already handle the action.
            if (!bOk && objectMouseState == ObjectMouseState.Drag)
                return InvokeMovedByMouseEvent();

            return bOk;            
        }

        /// <summary>
        /// Clears the moved flag and notifies the owner, so the element is laid out from its own
        /// position again.
        /// </summary>
        public void ResetLocation()
        {
            this.m_bMovedByMouse = false;
            this.ChildPropertyChanged(this, this, 0u, "");
        }

        protected virtual bool InvokeMovedByMouseEvent()
        {
            if (m_ownerViewXY != null)
                return m_ownerViewXY.InvokeMouseEvent(MovedByMouse, this, m_mouseEventArguments);

            return false;
        }

        #endregion
    
        // The mouse state now and before, the press position and the drag's movement from it, and the changed
        // flag, under the names the move handling gives them.
        internal ObjectMouseState objectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState objectMouseStatePrevious
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        internal int m_iMouseXPrevious
        {
            get { return m_mouseDownX; }
            set { m_mouseDownX = value; }
        }

        internal int m_iMouseYPrevious
        {
            get { return m_mouseDownY; }
            set { m_mouseDownY = value; }
        }

        internal int m_iMouseXChange;
        internal int m_iMouseYChange;

        internal bool isChangedToInvalidateControl
        {
            get { return m_internalChanged; }
            set { m_internalChanged = value; }
        }

        // The chart, under the name the move handling gives it.
        internal LightningChart m_ownerViewXY
        {
            get { return B; }
        }

        /// <summary>
        /// Takes a mouse event: the item's move step (the item tests whether the mouse is over it). True when
        /// the state changed or the item is dragged, or always with bForceRender.
        /// </summary>
        internal virtual bool ProcessMouse(MouseEventArgs e, MouseEventType type, KeyboardModifiers modifKeys, bool bForceMouse, bool bForceRender)
        {
            bool changed = HandleMouseActionItem(e, type, null, true, false);
            return changed || bForceRender;
        }

        // The owner node under the name the mouse code gives it.
        internal object m_owner
        {
            get { return owner; }
        }

        /// <summary>
        /// The mouse item's step (MouseItemBase.LOB) for an item moved by the mouse: its move step, where the item
        /// tests the mouse itself, in the graph area or outside it (the annotations override this and call it first).
        /// </summary>
        internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, global::A.HI hitInfo, bool bSkipCursorChange, bool bOutsideGraphMargins)
        {
            return HandleMouseActionItem(e, eventType, null, !bOutsideGraphMargins, false);
        }

        /// <summary>
        /// Mouse move over the item with the drag hit of the mouse handling (012's sector's handler); the
        /// items that handle it override it.
        /// </summary>
        internal virtual bool OnMouseMoveItem(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, HitTestMouseDrag hitOnSeriesCursor, bool bOtherObjectInAction, bool bOverlapped)
        {
            // A plain mouse item is not dragged (the sectors override this).
            return false;
        }
    }
}
