using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Input;

using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting
{
    [Serializable()]
    /// <summary>
    /// Mouse action base class, handles basic mouse manouvers.
    /// </summary>
    [Description("Mouse action base class, handles basic mouse manouvers.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class MouseItemBase : MouseObject 
    {
        /// <summary>
        /// Item mouse states.
        /// </summary>
        [Description("Mouse state.")]
        public enum ObjectMouseState
        {
            /// <summary>
            /// No action
            /// </summary>
            [Description("No action")]
            Idle,
            /// <summary>
            /// No action, mouse is over
            /// </summary>
            [Description("No action, mouse is over")]
            IdleMouseOver,
            /// <summary>
            /// Left button down
            /// </summary>
            [Description("Left button down")]
            Selecting,
            /// <summary>
            /// Clicked once with left
            /// </summary>
            [Description("Clicked once with left")]
            Selected,
            /// <summary>
            /// Clicked twice with left
            /// </summary>
            [Description("Clicked twice with left")]
            Open,
            /// <summary>
            /// Selecting (left button down) and then moving enough
            /// </summary>
            [Description("Selecting (left button down) and then moving enough")]
            Drag,
            /// <summary>
            /// Right mouse button down
            /// </summary>
            [Description("Right mouse button down")]
            ContextMenuSelecting,
            /// <summary>
            /// Right mouse button clicked
            /// </summary>
            [Description("Right mouse button clicked")]
            ContextMenuSelected,
            /// <summary>
            /// Right mouse button double clicked
            /// </summary>
            [Description("Right mouse button double clicked")]
            ContextMenuOpen,
            /// <summary>
            /// Right mouse button up
            /// </summary>
            [Description("Right mouse button up")]
            ContextMenuRelease,
            /// <summary>
            /// Clicked on border or like
            /// </summary>
            [Description("Clicked on border or like")]
            Resize,
            /// <summary>
            /// Released left button
            /// </summary>
            [Description("Released left button")]
            Release,
            /// <summary>
            /// Rotate item
            /// </summary>
            [Description("Rotate item")]
            Rotate,
            /// <summary>
            /// Other mouse button down
            /// </summary>
            [Description("Other mouse button down")]
            OtherMouseButtonSelecting,
            /// <summary>
            /// Other mouse button clicked
            /// </summary>
            [Description("Other mouse button clicked")]
            OtherMouseButtonSelected,
            /// <summary>
            /// Other mouse button double clicked
            /// </summary>
            [Description("Other mouse button double clicked")]
            OtherMouseButtonOpen,
            /// <summary>
            /// Other mouse button up
            /// </summary>
            [Description("Other mouse button up")]
            OtherMouseButtonRelease,
            /// <summary>
            /// Clicked (the series' state after a click)
            /// </summary>
            [Description("Clicked")]
            Clicked,
            /// <summary>
            /// Double clicked
            /// </summary>
            [Description("Double clicked")]
            DoubleClicked,
            /// <summary>
            /// No action (025's pie view's name of Idle)
            /// </summary>
            Undefined = Idle,
            /// <summary>
            /// No action: the item takes no mouse input (025's 3D view's name of Idle)
            /// </summary>
            Disabled = Idle
        }

        /// <summary>
        /// The state from the previous HandleMouse pass. DoItemEvents compares it with m_mouseState
        /// so each event fires only on a transition, not on every repeated pass in the same state.
        /// </summary>
        [NonSerialized()]
        internal ObjectMouseState m_OldMouseState = ObjectMouseState.Idle; //Mouse state, before actions

        [NonSerialized()]
        internal ObjectMouseState m_mouseState = ObjectMouseState.Idle; //Mouse state, after actions, before actions taken care of

        [NonSerialized()]
        internal bool m_internalChanged = false;  // Set to true when the state has changed

        /// <summary>
        /// Reads a number of a CSV file (the series' readers call it TVB, ParseDouble and StrToDouble):
        /// invariant culture, then the current culture; NaN when neither reads it.
        /// </summary>
        internal static double TVB(string text)
        {
            double value;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                return value;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out value))
                return value;
            return double.NaN;
        }

        // The press point, the previous state and the changed flag under the names the band gives them.
        internal int PreviousSelectX
        {
            get { return m_mouseDownX; }
            set { m_mouseDownX = value; }
        }

        internal int PreviousSelectY
        {
            get { return m_mouseDownY; }
            set { m_mouseDownY = value; }
        }

        internal ObjectMouseState m_enumStatePrevious
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        internal bool m_bStateChanged
        {
            get { return m_internalChanged; }
            set { m_internalChanged = value; }
        }

        // What the view's mouse handling keeps on each item: the state before the last pass, whether a mouse
        // move needs the graphics drawn again, and the arguments of the last click.
        internal ObjectMouseState m_oosPreviousState
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        internal bool m_bOnMouseMoveRequireRefreshGraphics;
        internal MouseEventArgs m_eventArgsMouseClicked;

        /// <summary>
        /// Takes a mouse event from the view and hands it to the item's own mouse step (LOB, as 012's view
        /// calls it): the item tests the position itself, and is told whether the mouse is outside the graph
        /// area. True when its mouse state changed.
        /// </summary>
        internal bool HandleMouseEvents(MouseEventArgs eventArguments, MouseEventType eventType, MouseEventSource source, bool bTestMouseOver, bool bIsOutsideGraphArea, bool bControlDown)
        {
            return HandleMouseEvent(eventArguments, eventType, source, bTestMouseOver, bIsOutsideGraphArea, bControlDown);
        }

        // The same under the name the event markers override.
        internal virtual bool HandleMouseEvent(MouseEventArgs eventArguments, MouseEventType eventType, MouseEventSource source, bool bTestMouseOver, bool bIsOutsideGraphArea, bool bControlDown)
        {
            return LOB(eventArguments, eventType, global::A.HI.C, bTestMouseOver, bIsOutsideGraphArea);
        }

        /// <summary>
        /// Whether the point is over the item; useDIP as in the axes' conversions (device-independent
        /// pixels are the chart's pixels here).
        /// </summary>
        public virtual bool IsMouseOver(int x, int y, bool useDIP)
        {
            return IsMouseOver(x, y);
        }

        // The press point under the names the markers give it.
        internal int MouseDownX
        {
            get { return m_mouseDownX; }
            set { m_mouseDownX = value; }
        }

        internal int MouseDownY
        {
            get { return m_mouseDownY; }
            set { m_mouseDownY = value; }
        }

        /// <summary>
        /// Ends a resize or rotate at mouse up; true when the item had one going. The items that resize or
        /// rotate override it.
        /// </summary>
        internal virtual bool CheckOnMouseUpProcess()
        {
            // A plain mouse item neither resizes nor rotates.
            return false;
        }

        // The chart under the name the mouse handling gives it.
        internal LightningChart LightningChart
        {
            get { return B; }
            set { CHART = value; }
        }

        internal static double ParseDouble(string text)
        {
            return TVB(text);
        }

        internal static double DoubleParseHelper(string text)
        {
            return TVB(text);
        }

        internal static double StrToDouble(string text)
        {
            return TVB(text);
        }

        // The mouse state after and before the actions, and the changed flag, under the names the axes,
        // series and annotations give them (K, L, M; the view and band call the state m_omsObjectMouseState and m_enumState).
        internal ObjectMouseState K
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState L
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        internal ObjectMouseState MouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState m_omsObjectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState m_enumState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal bool M
        {
            get { return m_internalChanged; }
            set { m_internalChanged = value; }
        }
        /// <summary>
        /// Stays true after a click, double-click or release over the item. It is cleared only when
        /// a button event happens away from the item, and it makes MouseOverOff fire on that leave.
        /// </summary>
        [NonSerialized()]
        internal bool m_bMouseSelectable = false;  // Set when a button has been clicked or released over the item
        
        [NonSerialized()]
        protected MouseEventArgs m_mouseEventArguments = null;
        [NonSerialized()]
        protected MouseEventType m_mouseEventType;
        [NonSerialized()]
        protected int m_iMouseX = 0; //Mouse x-coordinate, local
        [NonSerialized()]
        protected int m_iMouseY = 0; //Mouse Y-coordinate, local
        [NonSerialized()]
        protected int m_iLastMouseX = 0; //Mouse x-coordinate, local
        [NonSerialized()]
        protected int m_iLastMouseY = 0; //Mouse Y-coordinate, local

        /// <summary>
        /// Press position, recorded only on a Down event over the item. It is the anchor for drag
        /// offsets.
        /// </summary>
        [NonSerialized()]
        internal int m_mouseDownX = 0; //Mouse app windows x-coordinate, Where the mouse button was pressed
        [NonSerialized()]
        internal int m_mouseDownY = 0; //Mouse app windows y-coordinate, Where the mouse button was pressed

        [NonSerialized()]
        internal int m_itemDragStartX = 0; //Mouse x-coordinate, where the item was when mouse was pressed
        [NonSerialized()]
        internal int m_itemDragStartY = 0; //Mouse y-coordinate, where the item was when mouse was pressed
        [NonSerialized()]
        internal int m_itemDragOffsetX = 0; //Mouse x-coordinate, offset from mosue intitial drag
        [NonSerialized()]
        internal int m_itemDragOffsetY = 0; //Mouse y-coordinate, offset from mosue intitial drag

        [NonSerialized()]
        internal bool m_bContextMenuSelected = false; //If Item is Context menu selected
        [NonSerialized()]
        internal bool m_MouseInteractionEvenIfItemIsHiddenEnabled = false;

        [NonSerialized()]
        internal bool m_mouseDragAllowedInChild = false;

        internal bool m_bMouseOver = false;

        private MouseEventHandler m_MouseOverOn; //Mouse is over a shape
        private MouseEventHandler m_MouseOverOff; //Mouse is no over the shape
        private MouseEventHandler m_MouseDown; //Mouse button down
        private MouseEventHandler m_MouseUp; //Mouse button up
        private MouseEventHandler m_MouseClick; //Mouse button clicked
        private MouseEventHandler m_MouseDoubleClick; //Mouse button double clicked

        // Dependency: MouseInteraction
        internal bool m_bMouseInteraction = true; //Enable / disable mouse interactions

        public static readonly DependencyProperty MouseInteractionProperty = DependencyProperty.Register("MouseInteraction", typeof(bool), typeof(MouseItemBase), new PropertyMetadata(true, new PropertyChangedCallback(MouseInteractionChanged)));

        // Dependency: MouseHighlight
        internal MouseOverHighlight m_mouseHighlight = MouseOverHighlight.Simple; // Mouse over highlighting style

        public static readonly DependencyProperty MouseHighlightProperty = DependencyProperty.Register("MouseHighlight", typeof(MouseOverHighlight), typeof(MouseItemBase), new PropertyMetadata(MouseOverHighlight.Simple, new PropertyChangedCallback(MouseHighlightChanged)));


        /// <summary>
        /// NaN until a press records a world coordinate, so callers can tell that no press has been
        /// recorded yet.
        /// </summary>
        [NonSerialized()]
        internal float m_mouseDownWorldX = float.NaN;
        [NonSerialized()]
        internal float m_mouseDownWorldY = float.NaN;


        #region Event Props

        [Description("Mouse has been moved over object.")]
        public virtual event MouseEventHandler MouseOverOn
        {
            add { m_MouseOverOn += value; }
            remove { m_MouseOverOn -= value; }
        }

        [Description("Mouse has been moved outside of object.")]
        public virtual event MouseEventHandler MouseOverOff
        {
            add { m_MouseOverOff += value; }
            remove { m_MouseOverOff -= value; }
        }

        [Description("Mouse button has been pressed down.")]
        public virtual event MouseEventHandler MouseDown
        {
            add { m_MouseDown += value; }
            remove { m_MouseDown -= value; }
        }

        [Description("Mouse button has been released.")]
        public virtual event MouseEventHandler MouseUp
        {
            add { m_MouseUp += value; }
            remove { m_MouseUp -= value; }
        }

        [Description("Mouse button has been clicked.")]
        public virtual event MouseEventHandler MouseClick
        {
            add { m_MouseClick += value; }
            remove { m_MouseClick -= value; }
        }

        [Description("Mouse button has been doubleclicked.")]
        public virtual event MouseEventHandler MouseDoubleClick
        {
            add { m_MouseDoubleClick += value; }
            remove { m_MouseDoubleClick -= value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public MouseItemBase()
        {
        }

        public MouseItemBase(IChartNode owner)
            : base(owner)
        {
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose fuction
        /// </summary>
        public virtual void Dispose()
        {
            // Break all references to the chart.
            this.m_chart = null;
            // Clearing both references lets the chart be collected. HandleMouse returns false
            // whenever either reference is null.
            this.LightningChart = null;
        }

        #endregion

        #region Public

        /// <summary>
        /// Tell does mouse over the item at the given coordinates in application windows.
        /// </summary>
        /// <param name="x">X-coordinate in application windows</param>
        /// <param name="y">Y-coordinate in application windows</param>
        /// <returns>Is mouse over object</returns>
        public virtual bool IsMouseOver(int x, int y)
        {
            // The base item never reports a hit. Derived shapes override this, and the caller can
            // force the result with OverState.
            return false;
        }

        /// <summary>
        /// Gets mouse over status and updates the mouse state.
        /// </summary>
        /// <param name="mouseEventArguments">Mouse event arguments</param>
        /// <param name="mouseEventType">Type of mouse event</param>
        /// <param name="OverState">Over state is explicity set</param>
        /// <param name="StopMouseInteract"></param>
        /// <param name="ControlDown"></param>
        /// <returns>Return true if state has changed or the item is being dragged, resized or rotated, otherwise false</returns>
        internal virtual bool HandleMouse(MouseEventArgs mouseEventArguments, MouseEventType mouseEventType, OverState OverState, bool StopMouseInteract, bool ControlDown)
        {
            // Without an attached chart and its renderer there are no coordinates to read, so the
            // item reports no change.
            if ((this.m_chart == null) || (this.LightningChart == null) || (this.LightningChart.m_rd == null))
            {
                return false;
            }

            //Store for later use
            m_mouseEventArguments = mouseEventArguments;
            m_mouseEventType = mouseEventType;

            //Mouse cordinates
            int ix = LightningChart.m_iMouseX;
            int iy = LightningChart.m_iMouseY;
            m_internalChanged = false;

            // Store last position
            if (mouseEventType == MouseEventType.Down)
            {
                m_iLastMouseX = ix;
                m_iLastMouseY = iy;
            }
            else
            {
                m_iLastMouseX = m_iMouseX;
                m_iLastMouseY = m_iMouseY;
            }

            m_iMouseX = ix;
            m_iMouseY = iy;

            //Store old mouse state
            m_OldMouseState = m_mouseState;

            // When interaction is disabled the item is forced idle but m_OldMouseState keeps the
            // earlier state. DoItemEvents can then see a transition to Idle and raise
            // MouseOverOff.
            if (m_bMouseInteraction == false)
            {
                m_mouseState = ObjectMouseState.Idle;
                return false;
            }

            //Check if mouse is over the item in this loop

            if (OverState == OverState.MouseOver)
            {
                m_bMouseOver = true;
            }
            else if (OverState == OverState.Off)
            {
                m_bMouseOver = false;
            }
            else
            {
                m_bMouseOver = IsMouseOver(m_iMouseX, m_iMouseY);
            }

            if (m_bMouseOver == true)
            {
                HandleMouseOver();
            }
            else
            {
                HandleMouseNotOver();
            }

            // Drag, Resize and Rotate count as changed on every pass even when the state is
            // unchanged, so continuous manipulation keeps reporting work to the caller.
            m_internalChanged = (m_mouseState != m_OldMouseState) || (m_mouseState == ObjectMouseState.Drag)
                || (m_mouseState == ObjectMouseState.Resize) || (m_mouseState == ObjectMouseState.Rotate);

            return m_internalChanged;
        }

        /// <summary>
        /// Update the mouse state when the mouse is over the item.
        /// </summary>
        protected virtual void HandleMouseOver()
        {
            bool bLeftButton = false;
            bool bRightButton = false;
            bool bOtherButton = false;
            // Only button events carry ChangedButton. Plain moves leave all three flags false and
            // fall through to the hover handling below.
            MouseButtonEventArgs args = m_mouseEventArguments as MouseButtonEventArgs;
            if (args != null)
            {
                bLeftButton = (args.ChangedButton == MouseButton.Left);
                bRightButton = (args.ChangedButton == MouseButton.Right);
                // The middle and extended buttons share the "other" state family.
                bOtherButton = (args.ChangedButton != MouseButton.Left) && (args.ChangedButton != MouseButton.Right);
            }

            if (bLeftButton == true)
            {
                #region YA mouse button 1
                // Down, Clicked, DoubleClicked and Up each map to their own state. A Moved event
                // leaves the current state unchanged, so Selecting survives moves while the button
                // is held.
                if (m_mouseEventType == MouseEventType.Down)
                {
                    //Mouse button down over the shape.
                    m_mouseDownX = m_iMouseX;
                    m_mouseDownY = m_iMouseY;
                    m_mouseState = ObjectMouseState.Selecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    //Mouse clicked (pressed and released) over the object.
                    m_mouseState = ObjectMouseState.Selected;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    //Mouse button double clicked over the object.
                    m_mouseState = ObjectMouseState.Open;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    //Mouse button up over the shape.
                    m_mouseState = ObjectMouseState.Release;
                    m_bMouseSelectable = true;
                }
                #endregion
            }
            else if (bRightButton == true)
            {
                #region YA mouse button 2
                if (m_mouseEventType == MouseEventType.Down)
                {
                    //Mouse button down over the shape.
                    m_mouseDownX = m_iMouseX;
                    m_mouseDownY = m_iMouseY;
                    m_mouseState = ObjectMouseState.ContextMenuSelecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    //Mouse clicked (pressed and released) over the object.
                    m_mouseState = ObjectMouseState.ContextMenuSelected;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    //Mouse button double clicked over the object.
                    m_mouseState = ObjectMouseState.ContextMenuOpen;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    //Mouse button up over the shape.
                    m_mouseState = ObjectMouseState.ContextMenuRelease;
                    m_bMouseSelectable = true;
                }
                #endregion
            }
            else if (bOtherButton == true)
            {
                #region YA mouse button 3
                if (m_mouseEventType == MouseEventType.Down)
                {
                    //Mouse button down over the shape.
                    m_mouseDownX = m_iMouseX;
                    m_mouseDownY = m_iMouseY;
                    m_mouseState = ObjectMouseState.OtherMouseButtonSelecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    //Mouse clicked (pressed and released) over the object.
                    m_mouseState = ObjectMouseState.OtherMouseButtonSelected;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    //Mouse button double clicked over the object.
                    m_mouseState = ObjectMouseState.OtherMouseButtonOpen;
                    m_bMouseSelectable = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    //Mouse button up over the shape.
                    m_mouseState = ObjectMouseState.OtherMouseButtonRelease;
                    m_bMouseSelectable = true;
                }
                #endregion
            }


            // A hover with no button activity from the idle state becomes IdleMouseOver. Any
            // button state already reached is kept.
            if (m_mouseState == ObjectMouseState.Idle)
            {
                m_mouseState = ObjectMouseState.IdleMouseOver;
            }

            // Mouse passed over, but not button down, not need to maintain information of that the current button is selected
            if (m_mouseEventType == MouseEventType.Moved && m_mouseState == ObjectMouseState.Release)
            {
                m_mouseState = ObjectMouseState.IdleMouseOver;
            }
        }

        /// <summary>
        /// Update the mouse state when the mouse is not over the item.
        /// </summary>
        protected virtual void HandleMouseNotOver()
        {
            #region Mouse is not over the shape
            // While a press, drag, resize or rotate is active, moving off the item keeps that
            // state. Only a button Up or Down outside ends it, so a fast drag that overshoots the
            // shape does not drop the item.
            if (m_mouseState == ObjectMouseState.Selecting || m_mouseState == ObjectMouseState.ContextMenuSelecting || m_mouseState == ObjectMouseState.OtherMouseButtonSelecting ||
                m_mouseState == ObjectMouseState.Drag || m_mouseState == ObjectMouseState.Resize || m_mouseState == ObjectMouseState.Rotate)
            {
                if (m_mouseEventType == MouseEventType.Up || m_mouseEventType == MouseEventType.Down)
                {

                }
                else
                {
                    return;
                }
            }

            //Mouse moved outside the shape.
            m_mouseState = ObjectMouseState.Idle;
            // Only a button event away from the item clears the selectable flag. A plain move out
            // leaves it set.
            if (m_mouseEventType == MouseEventType.Clicked || m_mouseEventType == MouseEventType.DoubleClicked
                || m_mouseEventType == MouseEventType.Down || m_mouseEventType == MouseEventType.Up)
            {
                m_bMouseSelectable = false;
            }
            #endregion
        }

        /// <summary>
        /// Calculate the item initial position
        /// </summary>
        protected virtual void SetItemDragStartPosition()
        {
            // Mouse is down, set the drag offset
            m_itemDragOffsetX = m_mouseDownX - m_iMouseX;
            m_itemDragOffsetY = m_mouseDownY - m_iMouseY;

            // Set the item starting position after mouse has clicked button
            m_itemDragStartX = m_mouseDownX;
            m_itemDragStartY = m_mouseDownY;
        }

        /// <summary>
        /// Mouse over look and feel. Generic case.
        /// </summary>
        public virtual void SetProperCursor()
        {

            // Only Selecting, IdleMouseOver and Release change the cursor here. The other states
            // keep whatever cursor is already set.
            if (m_mouseState == ObjectMouseState.Selecting)
            {
                SetChartCursor(Cursors.Hand);
            }
            else if (m_mouseState == ObjectMouseState.IdleMouseOver)
            {
                SetChartCursor(MouseCursors.Default);
            }
            else if (m_mouseState == ObjectMouseState.Release)
            {
                SetChartCursor(MouseCursors.Default);
            }
        }

        /// <summary>
        /// Set mouse cursor, depending on related chats mouse cursor setting
        /// </summary>
        /// <param name="cursor">New cursor to use</param>
        protected virtual void SetChartCursor(Cursor cursor)
        {
            if (this.LightningChart != null)
            {
                // The cursor is assigned only when it differs and the chart allows internal
                // changes. This avoids repeated cursor assignments and respects a cursor the
                // application has chosen.
                if (this.LightningChart.Cursor != cursor && this.LightningChart.m_bAllowInternalMouseCursorChange)
                {
                    this.LightningChart.Cursor = cursor;
                }
            }
        }

        //Handle the events
        internal override bool DoItemEvents()
        {
            bool bRetVal = false;

            #region Mouse Action State Event

            switch (m_mouseState)
            {
                case ObjectMouseState.IdleMouseOver:
                    {
                        // MouseOverOn fires only on entry from Idle. Returning to hover from
                        // Release or a selection does not raise it again.
                        if (m_OldMouseState == ObjectMouseState.Idle)
                        {
                            bRetVal = InvokeMouseOverOnEvent();
                        }
                    }
                    break;

                case ObjectMouseState.Selecting:
                case ObjectMouseState.ContextMenuSelecting:
                case ObjectMouseState.OtherMouseButtonSelecting:
                    {
                        if (m_mouseEventType == MouseEventType.Down)
                        {
                            // The old state is checked against all three button families, so a
                            // press with another button during an existing press raises no second
                            // MouseDown.
                            if (!((m_OldMouseState == ObjectMouseState.Selecting) || (m_OldMouseState == ObjectMouseState.ContextMenuSelecting) || (m_OldMouseState == ObjectMouseState.OtherMouseButtonSelecting)))
                                bRetVal = InvokeMouseDownEvent();
                        }
                    }
                    break;


                case ObjectMouseState.ContextMenuRelease:
                case ObjectMouseState.Release:
                case ObjectMouseState.OtherMouseButtonRelease:
                    {
                        if (m_mouseEventType == MouseEventType.Up)
                        {
                            if (!((m_OldMouseState == ObjectMouseState.Release) || (m_OldMouseState == ObjectMouseState.ContextMenuRelease) || (m_OldMouseState == ObjectMouseState.OtherMouseButtonRelease)))
                                bRetVal = InvokeMouseUpEvent();
                        }
                    }
                    break;

                case ObjectMouseState.Selected:
                case ObjectMouseState.ContextMenuSelected:
                case ObjectMouseState.OtherMouseButtonSelected:
                    {
                        if (m_mouseEventType == MouseEventType.Clicked)
                        {
                            if (!((m_OldMouseState == ObjectMouseState.Selected) || (m_OldMouseState == ObjectMouseState.ContextMenuSelected) || (m_OldMouseState == ObjectMouseState.OtherMouseButtonSelected)))
                                bRetVal = InvokeMouseClickEvent();
                        }
                    }
                    break;

                case ObjectMouseState.Open:
                case ObjectMouseState.ContextMenuOpen:
                case ObjectMouseState.OtherMouseButtonOpen:
                    {
                        // Double-click has no old-state check, so every DoubleClicked event over
                        // the item raises it.
                        if (m_mouseEventType == MouseEventType.DoubleClicked)
                        {
                            bRetVal = InvokeMouseDoubleClickEvent();
                        }
                    }
                    break;
            }
            #endregion
            #region Mouse over off event
            // MouseOverOff is considered only when no other event fired in this pass. At most one
            // event is raised per pass.
            if (!bRetVal)
            {
                if (m_mouseState == ObjectMouseState.Idle)
                {
                    // Off fires on leaving any non-idle state. The selectable clause also fires it
                    // when an item that was clicked or released loses that state.
                    if ((m_OldMouseState != ObjectMouseState.Idle) || (m_bMouseSelectable && (m_OldMouseState != m_mouseState)))
                    {
                        bRetVal = InvokeMouseOverOffEvent();
                    }
                }
            }
            #endregion
            return bRetVal;
        }

        /// <summary>
        /// Invoke MouseOverOn event.
        /// </summary>
        protected virtual bool InvokeMouseOverOnEvent()
        {

            if (this.LightningChart != null)
            {
                // RaiseEvent receives the handler field, which may be null when nothing has
                // subscribed. Its return value is passed back to the caller as the "event handled"
                // result.
                return this.LightningChart.RaiseEvent(m_MouseOverOn, this, m_mouseEventArguments);
            }
            return false;
        }

        /// <summary>
        /// Invoke MouseOverOff event.
        /// </summary>
        protected virtual bool InvokeMouseOverOffEvent()
        {

            if (this.LightningChart != null)
            {
                return this.LightningChart.RaiseEvent(m_MouseOverOff, this, m_mouseEventArguments);
            }
            return false;
        }

        /// <summary>
        /// Invoke MouseDown event.
        /// </summary>
        protected virtual bool InvokeMouseDownEvent()
        {

            if (this.LightningChart != null)
            {
                return this.LightningChart.RaiseEvent(m_MouseDown, this, m_mouseEventArguments);
            }
            return false;
        }
        /// <summary>
        /// Invoke MouseClick event.
        /// </summary>
        protected virtual bool InvokeMouseClickEvent()
        {

            if (this.LightningChart != null)
            {
                return this.LightningChart.RaiseEvent(m_MouseClick, this, m_mouseEventArguments);
            }
            return false;
        }

        /// <summary>
        /// Invoke MouseUp event.
        /// </summary>
        protected virtual bool InvokeMouseUpEvent()
        {

            if (this.LightningChart != null)
            {
                return this.LightningChart.RaiseEvent(m_MouseUp, this, m_mouseEventArguments);
            }
            return false;
        }

        /// <summary>
        /// Invoke MouseDoubleClick event.
        /// </summary>
        protected virtual bool InvokeMouseDoubleClickEvent()
        {

            if (this.LightningChart != null)
            {
                return this.LightningChart.RaiseEvent(m_MouseDoubleClick, this, m_mouseEventArguments);
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        /// <returns>Empty string</returns>
        public override string ToString()
        {
            // The empty string keeps property grids and debugger views from showing the type name.
            return "";
        }

        #endregion

        #region Statics


        /// <summary>
        /// This mirrors HeightChanged. Only an actual change updates the cached flag that
        /// HandleMouse reads, and only then is the chart notified.
        /// </summary>
        internal static void MouseInteractionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MouseItemBase obj = (MouseItemBase)d;
            bool newValue = (bool)e.NewValue;
            if (obj.m_bMouseInteraction != newValue)
            {
                obj.m_bMouseInteraction = newValue;
                obj.ApplyChanges(0);
            }
        }

        /// <summary>
        /// The cached highlight style is updated only on a real change, and only then is the chart
        /// asked to redraw.
        /// </summary>
        internal static void MouseHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MouseItemBase obj = (MouseItemBase)d;
            MouseOverHighlight newValue = (MouseOverHighlight)e.NewValue;
            if (obj.m_mouseHighlight != newValue)
            {
                obj.m_mouseHighlight = newValue;
                obj.ApplyChanges(0);
            }
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Enable mouse interaction. 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if mouse interaction is enabled. This is a dependency property.")]
        [DefaultValue(true)]
        public bool MouseInteraction
        {
            get
            {
                return ((bool)GetValue(MouseInteractionProperty));
            }
            set
            {
                SetValue(MouseInteractionProperty, value);
            }
        }

        /// <summary>
        /// Mouse over highlight style. This is a dependency property.
        /// </summary>
        [DefaultValue(MouseOverHighlight.Simple)]
        [Description("Gets or sets mouse highlight style. This is a dependency property.")]
        public MouseOverHighlight MouseHighlight
        {
            get
            {
                return ((MouseOverHighlight)GetValue(MouseHighlightProperty));
            }
            set
            {
                SetValue(MouseHighlightProperty, value);
            }
        }

        #endregion

        #region Helpers

        internal static void ReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {


        }

        /// <summary>
        /// Same counted-notification pattern as the axis segment. Only the outermost change, once
        /// the counter is back at zero, invalidates the chart.
        /// </summary>
        internal void ApplyChanges(uint veto)
        {
            LightningChart chart = GetChart(this);
            if (chart != null)
            {
                BeginChildPropertyChanged(chart);

                ChildPropertyChanged(this, this, veto,"");

                EndChildPropertyChanged(chart);

                if (chart.m_inChildPropertyChanged == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Every Begin must be matched by an End. If ChildPropertyChanged throws in between, the
        /// counter stays raised and later changes stop invalidating the chart.
        /// </summary>
        internal void BeginChildPropertyChanged(LightningChart chart)
        {
            lock (chart.m_chartThreadLocker)
            {
                chart.m_inChildPropertyChanged++;
            }
        }

        internal void EndChildPropertyChanged(LightningChart chart)
        {
            lock (chart.m_chartThreadLocker)
            {
                chart.m_inChildPropertyChanged--;
            }
        }
        #endregion
    }
}
