/*
 * Tracks one chart item's mouse state and turns changes of that state into events. For each mouse
 * event, OnMouse records the position and decides whether the item counts as under the mouse.
 * HandleMouseOver or HandleMouseNotOver then sets stateObject, and HandleAppearanceChange reports
 * whether the item needs redrawing. DoMouseLoop compares stateObject with stateLastObject, as left
 * by the latest OnMouse, and raises MouseDown, MouseUp, MouseClick, MouseDoubleClick, MouseOverOn
 * or MouseOverOff once per transition. The per-event fields are not serialized, and
 * deserialization puts the state back to Idle.
 */
using Arction.Common.Utils;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Mouse action base class, handles basic mouse maneuvers.
    /// </summary>
    [Serializable]
    [Description("Mouse action base class, handles basic mouse maneuvers.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class MouseItemBase : MouseObject
    {
        #region public enum ObjectMouseState
        /// <summary>
        /// Mouse state.
        /// </summary>
        [Description("Mouse state.")]
        public enum ObjectMouseState
        {
            /// <summary>
            /// No action.
            /// </summary>
            [Description("No action.")]
            Idle = 0,
            /// <summary>
            /// No action, mouse is over.
            /// </summary>
            [Description("No action, mouse is over.")]
            IdleMouseOver = 1,
            /// <summary>
            /// Left button down.
            /// </summary>
            [Description("Left button down.")]
            Selecting = 2,
            /// <summary>
            /// Clicked once with left.
            /// </summary>
            [Description("Clicked once with left.")]
            Selected = 3,
            /// <summary>
            /// Clicked twice with left.
            /// </summary>
            [Description("Clicked twice with left.")]
            Open = 4,
            /// <summary>
            /// Selecting (left button down) and then moving enough.
            /// </summary>
            [Description("Selecting (left button down) and then moving enough.")]
            Drag = 5,
            /// <summary>
            /// Right mouse button down.
            /// </summary>
            [Description("Right mouse button down.")]
            ContextMenuSelecting = 6,
            /// <summary>
            /// Right mouse button clicked.
            /// </summary>
            [Description("Right mouse button clicked.")]
            ContextMenuSelected = 7,
            /// <summary>
            /// Right mouse button double clicked.
            /// </summary>
            [Description("Right mouse button double clicked.")]
            ContextMenuOpen = 8,
            /// <summary>
            /// Right mouse button up.
            /// </summary>
            [Description("Right mouse button up.")]
            ContextMenuRelease = 9,
            /// <summary>
            /// Clicked on border or like.
            /// </summary>
            [Description("Clicked on border or like.")]
            Resize = 10,
            /// <summary>
            /// Released left button.
            /// </summary>
            [Description("Released left button.")]
            Release = 11,
            /// <summary>
            /// Rotate item.
            /// </summary>
            [Description("Rotate item.")]
            Rotate = 12,
            /// <summary>
            /// Other mouse button down.
            /// </summary>
            [Description("Other mouse button down.")]
            OtherMouseButtonSelecting = 13,
            /// <summary>
            /// Other mouse button clicked.
            /// </summary>
            [Description("Other mouse button clicked.")]
            OtherMouseButtonSelected = 14,
            /// <summary>
            /// Other mouse button double clicked.
            /// </summary>
            [Description("Other mouse button double clicked.")]
            OtherMouseButtonOpen = 15,
            /// <summary>
            /// Other mouse button up.
            /// </summary>
            [Description("Other mouse button up.")]
            OtherMouseButtonRelease = 16,
            /// <summary>The right and other button states under the names the scroll bars use.</summary>
            RightMouseButtonHover = ContextMenuSelecting,
            /// <summary>
            /// Each alias has the same value as the state it names, so comparisons treat both names
            /// as one state, and one switch cannot list both as case labels.
            /// </summary>
            RightMouseButtonClick = ContextMenuSelected,
            RightMouseButtonDoubleClick = ContextMenuOpen,
            RightMouseButtonUp = ContextMenuRelease,
            OtherMouseButtonHover = OtherMouseButtonSelecting,
            OtherMouseButtonClick = OtherMouseButtonSelected,
            OtherMouseButtonDoubleClick = OtherMouseButtonOpen,
            OtherMouseButtonUp = OtherMouseButtonRelease,
            /// <summary>No action, under the names the XY view uses.</summary>
            None = Idle,
            NoAction = Idle,
            /// <summary>Clicked once and twice with left, under the names the XY series use.</summary>
            Clicked = Selected,
            DoubleClicked = Open,
            /// <summary>An axis a dragged series can be dropped on (the views' series drag and drop).</summary>
            DropTarget = 17,
        };
        #endregion

        #region Designer readable properties

        #region public bool MouseInteraction
        /// <summary>
        /// When false, OnMouse forces the state to Idle and reports no change, so no mouse events
        /// are raised for this item.
        /// </summary>
        internal bool m_bMouseInteraction = true;
        /// <summary>
        /// Mouse interaction.
        /// </summary>
        [Description("Mouse interaction.")]
        [DefaultValue(true)]
        public bool MouseInteraction
        {
            set
            {
                this.m_bMouseInteraction = value;

                this.Invalidate(this, this, 0u, "");
            }
            get
            {
                return this.m_bMouseInteraction;
            }
        }
        #endregion

        #region public bool Visible
        internal bool m_bVisible = true;
        #endregion
        #endregion

        #region Events

        #region public event MouseEventHandler MouseOverOn
        /// <summary>
        /// Mouse has been moved over object.
        /// </summary>
        [Description("Mouse has been moved over object.")]
        public virtual event MouseEventHandler MouseOverOn;
        #endregion

        #region public event MouseEventHandler MouseOverOff
        /// <summary>
        /// Mouse has been moved outside of object.
        /// </summary>
        [Description("Mouse has been moved outside of object.")]
        public virtual event MouseEventHandler MouseOverOff;

        #endregion

        #region public event MouseEventHandler MouseDown
        /// <summary>
        /// Mouse button has been pressed down.
        /// </summary>
        [Description("Mouse button has been pressed down.")]
        public virtual event MouseEventHandler MouseDown;
        #endregion

        #region public event MouseEventHandler MouseUp
        /// <summary>
        /// Mouse button has been released.
        /// </summary>
        [Description("Mouse button has been released.")]
        public virtual event MouseEventHandler MouseUp;
        #endregion

        #region public event MouseEventHandler MouseClick
        /// <summary>
        /// Mouse button has been clicked.
        /// </summary>
        [Description("Mouse button has been clicked.")]
        public virtual event MouseEventHandler MouseClick;
        #endregion

        #region public event MouseEventHandler MouseDoubleClick
        /// <summary>
        /// Mouse button has been doubleclicked.
        /// </summary>
        [Description("Mouse button has been doubleclicked.")]
        public virtual event MouseEventHandler MouseDoubleClick;
        #endregion

        #endregion

        #region Private variables
        /// <summary>
        /// stateObject is the state after the latest OnMouse, and stateLastObject the state before
        /// it; DoMouseLoop raises events from the difference.
        /// </summary>
        [NonSerialized]
        internal ObjectMouseState stateObject;
        [NonSerialized]
        internal ObjectMouseState stateLastObject;
        [NonSerialized]
        internal bool m_bObjectChanged;
        /// <summary>
        /// Set when a click, double click or button release lands over the item; HandleMouseNotOver
        /// clears it on button events outside the item.
        /// </summary>
        [NonSerialized]
        internal bool isClick;
        /// <summary>
        /// The latest event arguments, passed unchanged to every event this class raises.
        /// </summary>
        [NonSerialized]
        internal MouseEventArgs mouseEventArgs;

        [NonSerialized]
        protected MouseEventType m_mouseEventType;

        /// <summary>
        /// Current pointer position from the owner. The last position is the previous event's,
        /// except on Down, where both are the same.
        /// </summary>
        [NonSerialized]
        protected int m_iMouseX;
        [NonSerialized]
        protected int m_iMouseY;
        [NonSerialized]
        protected int m_iLastMouseX;
        [NonSerialized]
        protected int m_iLastMouseY;
        /// <summary>
        /// Where a button went down over the item; MouseMoveItem measures its drag tolerance and
        /// grab offset from here.
        /// </summary>
        [NonSerialized]
        internal int MouseDownX;
        [NonSerialized]
        internal int MouseDownY;
        [NonSerialized]
        internal int dragCoordsX;
        [NonSerialized]
        internal int dragCoordsY;
        [NonSerialized]
        internal int grabCoordsX;
        [NonSerialized]
        internal int grabCoordsY;
        [NonSerialized]
        internal bool OneAxisLocked;
        [NonSerialized]
        internal bool isMouseOver;
        [NonSerialized]
        internal bool isMouseOverLastFrame;
        [NonSerialized]
        internal bool m_bMouseIsOver;
        [NonSerialized]
        internal bool isDoubleClick;
        /// <summary>
        /// NaN at start and again after deserialization.
        /// </summary>
        [NonSerialized]
        internal float dLockedXvalue = float.NaN;
        [NonSerialized]
        internal float dLockedYvalue = float.NaN;
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Default constructor. Mouse action has no owner.
        /// </summary>
        public MouseItemBase() { }

        /// <summary>
        /// Constructor for creating a mouse action that belongs to a specific chart instance.
        /// </summary>
        /// <param name="owner"></param>
        public MouseItemBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Clearing the event fields drops the references to every subscribed handler before the
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.MouseClick = null;
            this.MouseDoubleClick = null;
            this.MouseDown = null;
            this.MouseOverOff = null;
            this.MouseOverOn = null;
            this.MouseUp = null;
            this.mouseEventArgs = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Deserialization runs no field initializers, so without this the locked values would come
        /// back as 0 instead of NaN.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.stateObject = MouseItemBase.ObjectMouseState.Idle;
            this.stateLastObject = MouseItemBase.ObjectMouseState.Idle;
            this.dLockedXvalue = float.NaN;
            this.dLockedYvalue = float.NaN;
        }

        #endregion

        #region public virtual bool IsMouserOver(int x, int y, bool useDIP = false)
        /// <summary>
        /// Gets if specified coordinate is inside an object.
        /// </summary>
        /// <param name="x">X ccordinate relative to the Owner chart management.</param>
        /// <param name="y">Y ccordinate relative to the Owner chart management.</param>
        /// <param name="useDIP">
        /// X and Y coordinates are device indepent pixels. The library will transform those 
        /// into device pixels by considering the current DPI setting.
        /// </param>
        /// <returns></returns>
        public virtual bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // The base hit test never reports a hit, so for button events OnMouse counts the mouse
            // as over the item only when an override says so.
            return false;
        }
        #endregion

        #region internal static void DpiTransform(ref int iX, ref int iY)
        static internal void DpiTransform(ref int iX, ref int iY)
        {
            // Converts both coordinates in place from device-independent pixels to device pixels.
            iX = (int)DpiHelper.DipToPx(iX, true);
            iY = (int)DpiHelper.DipToPx(iY, false);
        }
        #endregion

        #region internal virtual bool OnMouse(MouseEventArgs mouseEventArgs, ActiveMouseEvent activeMouseEvent, ActiveMouseButtons eventButton, bool notViewSpecific, bool isActiveMouseButtonLeft, bool isDragActiveForMoveOrResize)
        internal virtual bool OnMouse(MouseEventArgs mouseEventArgs, MouseEventType activeMouseEvent, ActiveMouseButtons eventButton, bool notViewSpecific, bool isActiveMouseButtonLeft, bool isDragActiveForMoveOrResize)
        {
            // Without a series, an owner or the owner's m_rd, nothing is tracked and the previous
            // state stays as it is.
            if ((this.Series == null) || (this.Owner == null) || (this.Owner.m_rd == null))
                return false;

            this.mouseEventArgs = mouseEventArgs;

            // Set event type
            m_mouseEventType = activeMouseEvent;

            // Convert to relative coords
            int x = this.Owner.m_mouseX;
            // The position is taken from the owner, not from the coordinates in the event
            // arguments.
            int y = this.Owner.m_mouseY;

            // Configure object state machine
            this.m_bObjectChanged = false;
            // A press starts with the last and current positions equal; other events keep the
            // previous position. Example: a move to (10,5) after (8,5) gives last (8,5) and
            // current (10,5).
            if (activeMouseEvent == MouseEventType.Down)
            {
                this.m_iLastMouseX = x;
                this.m_iLastMouseY = y;
            }
            else
            {
                this.m_iLastMouseX = this.m_iMouseX;
                this.m_iLastMouseY = this.m_iMouseY;
            }
            this.m_iMouseX = x;
            this.m_iMouseY = y;

            // Taken before the handlers change stateObject, so HandleAppearanceChange and
            // DoMouseLoop can see the transition.
            this.stateLastObject = this.stateObject;

            if (this.m_bMouseInteraction == false)
            {
                this.stateObject = ObjectMouseState.Idle;
                return false;
            }

            // With ActiveMouseButtons.None the item counts as under the mouse without a hit test,
            // and with Left it counts as not under it. Any other value runs IsMouseOver at the
            // current position.
            bool bMouseOver = false;
            if (eventButton == ActiveMouseButtons.None)
                bMouseOver = true;
            else if (eventButton == ActiveMouseButtons.Left)
                bMouseOver = false;
            else
                bMouseOver = this.IsMouseOver(m_iMouseX, m_iMouseY, false);

            this.m_bMouseIsOver = bMouseOver;

            if (bMouseOver == true)
                HandleMouseOver();
            else
                HandleMouseNotOver();

            this.m_bObjectChanged = HandleAppearanceChange();

            return this.m_bObjectChanged;
        }
        #endregion

        #region internal bool HandleAppearanceChange()
        /// <summary>
        /// A change of state means a redraw, except on a HighlightingItemBase with NoHighlight,
        /// which returns false even when the new state is Drag. An unchanged state redraws only
        /// during Drag, Resize or Rotate. Example: Drag then Drag gives true on every move, and
        /// Idle then IdleMouseOver on a NoHighlight item gives false.
        /// </summary>
        internal bool HandleAppearanceChange()
        {
            // Did state change ?
            if (this.stateLastObject != this.stateObject)
            {
                if (this is HighlightingItemBase)
                {
                    if ((this as HighlightingItemBase).MouseHighlight != MouseOverHighlight.NoHighlight)
                        return true;
                    return false;
                }
                else
                    return true;
            }

            // During resize or dragging we need to repaint
            bool bForceRepaintDuringOperation =
                (this.stateObject == ObjectMouseState.Drag) ||
                (this.stateObject == ObjectMouseState.Resize) ||
                (this.stateObject == ObjectMouseState.Rotate);

            return bForceRepaintDuringOperation;
        }
        #endregion

        #region protected virtual void HandleMouseOver()
        /// <summary>
        /// Maps the button in the event arguments and the event type to a state. Down stores the
        /// press point; Clicked, DoubleClicked and Up also set isClick. Any other event type, such
        /// as Moved, leaves a pressed or dragging state untouched, which lets MouseMoveItem turn
        /// Selecting into Drag.
        /// </summary>
        protected virtual void HandleMouseOver()
        {
            bool bLeftMouseButtonClicked = false;
            bool bRightMouseButtonClicked = false;
            bool bOtherMouseButtonClicked = false;

            bLeftMouseButtonClicked = (this.mouseEventArgs.Button == MouseButtons.Left);
            bRightMouseButtonClicked = (this.mouseEventArgs.Button == MouseButtons.Right);
            // Any other non-None button counts here, including combinations: Left together with
            // Right equals neither single value.
            bOtherMouseButtonClicked = (this.mouseEventArgs.Button != MouseButtons.None && this.mouseEventArgs.Button != MouseButtons.Left && this.mouseEventArgs.Button != MouseButtons.Right);

            if (bLeftMouseButtonClicked)
            {
                if (m_mouseEventType == MouseEventType.Down)
                {
                    MouseDownX = m_iMouseX;
                    MouseDownY = m_iMouseY;
                    stateObject = ObjectMouseState.Selecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    stateObject = ObjectMouseState.Selected;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    stateObject = ObjectMouseState.Open;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    stateObject = ObjectMouseState.Release;
                    isClick = true;
                }
            }
            else if (bRightMouseButtonClicked)
            {
                if (m_mouseEventType == MouseEventType.Down)
                {
                    MouseDownX = m_iMouseX;
                    MouseDownY = m_iMouseY;
                    stateObject = ObjectMouseState.ContextMenuSelecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    stateObject = ObjectMouseState.ContextMenuSelected;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    stateObject = ObjectMouseState.ContextMenuOpen;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    stateObject = ObjectMouseState.ContextMenuRelease;
                    isClick = true;
                }
            }
            else if (bOtherMouseButtonClicked)
            {
                if (m_mouseEventType == MouseEventType.Down)
                {
                    MouseDownX = m_iMouseX;
                    MouseDownY = m_iMouseY;
                    stateObject = ObjectMouseState.OtherMouseButtonSelecting;
                }
                else if (m_mouseEventType == MouseEventType.Clicked)
                {
                    stateObject = ObjectMouseState.OtherMouseButtonSelected;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.DoubleClicked)
                {
                    stateObject = ObjectMouseState.OtherMouseButtonOpen;
                    isClick = true;
                }
                else if (m_mouseEventType == MouseEventType.Up)
                {
                    stateObject = ObjectMouseState.OtherMouseButtonRelease;
                    isClick = true;
                }
            }

            // Hovering with nothing pressed shows as IdleMouseOver. A plain move after a release
            // returns the item to IdleMouseOver, so Release lasts one event.
            if (stateObject == ObjectMouseState.Idle)
                stateObject = ObjectMouseState.IdleMouseOver;

            if ((m_mouseEventType == MouseEventType.Moved) && (this.stateObject == ObjectMouseState.Release))
            {
                stateObject = ObjectMouseState.IdleMouseOver;
            }
        }
        #endregion

        #region protected virtual void HandleMouseNotOver()
        /// <summary>
        /// Press, drag, resize and rotate states survive while the mouse is outside the item; only
        /// an Up or Down cancels them to Idle. Every other state becomes Idle at once. isClick is
        /// cleared on button events but kept on plain moves. Example: Drag with Moved outside stays
        /// Drag, and Up outside gives Idle.
        /// </summary>
        protected virtual void HandleMouseNotOver()
        {
            if (stateObject == ObjectMouseState.Selecting ||
                stateObject == ObjectMouseState.ContextMenuSelecting ||
                stateObject == ObjectMouseState.OtherMouseButtonSelecting ||
                stateObject == ObjectMouseState.Drag ||
                stateObject == ObjectMouseState.Resize ||
                stateObject == ObjectMouseState.Rotate)
            {
                // Cancel drag in such case
                if (m_mouseEventType == MouseEventType.Up || m_mouseEventType == MouseEventType.Down)
                {
                    stateObject = ObjectMouseState.Idle;
                    isClick = false;
                }
            }
            else
            {
                stateObject = ObjectMouseState.Idle;
                if (m_mouseEventType == MouseEventType.Clicked ||
                    m_mouseEventType == MouseEventType.DoubleClicked ||
                    m_mouseEventType == MouseEventType.Down ||
                    m_mouseEventType == MouseEventType.Up)
                {
                    isClick = false;
                }
            }
        }
        #endregion

        #region protected virtual void SetItemDragStartPosition()
        /// <summary>
        /// The grab offset is the press point minus the current point. Example: press at (100,50),
        /// now at (107,50), gives grab (-7,0) and drag (100,50). MouseMoveItem later writes the
        /// offset with the opposite sign while dragging.
        /// </summary>
        protected virtual void SetItemDragStartPosition()
        {
            grabCoordsX = MouseDownX - m_iMouseX;
            grabCoordsY = MouseDownY - m_iMouseY;
            dragCoordsX = MouseDownX;
            dragCoordsY = MouseDownY;
        }
        #endregion

        #region public virtual void SetProperCursor()
        /// <summary>
        /// Sets cursor in Chart Control based on the mouse over action state.
        /// </summary>
        public virtual void SetProperCursor()
        {
            // Only these three states set a cursor here; every other state leaves the current
            // cursor as it is.
            if (stateObject == ObjectMouseState.Selecting)
                SetChartCursor(Cursors.Hand);
            else if (stateObject == ObjectMouseState.IdleMouseOver)
                SetChartCursor(Arction.WinForms.Charting.MouseCursors.Default);
            else if (stateObject == ObjectMouseState.Release)
                SetChartCursor(Arction.WinForms.Charting.MouseCursors.Default);
        }
        #endregion

        #region protected virtual void SetChartCursor(Cursor cursor)
        /// <summary>
        /// Changes Chart Control current Cursor.
        /// </summary>
        /// <param name="cursor">New cursor.</param>
        protected virtual void SetChartCursor(Cursor cursor)
        {
            // Changes the cursor only for a valid owner whose options allow internal cursor
            // changes, and skips the assignment when the cursor is already set.
            if (Owner.IsValid(false))
            {
                if ((this.Owner.m_chartOptions.m_bAllowInternalMouseCursorChange == true) &&
                    (this.Owner.Cursor != cursor))
                {
                    this.Owner.Cursor = cursor;
                }
            }
        }
        #endregion

        #region internal override bool DoMouseLoop()
        /// <summary>
        /// Raises each event on entering a state, not while staying in it. For example, a second
        /// Down in any Selecting state raises no further MouseDown. Double click is the exception:
        /// it fires on every DoubleClicked event. The RaiseEvent result is returned, and a true
        /// result from an earlier branch suppresses MouseOverOff.
        /// </summary>
        internal override bool DoMouseLoop()
        {
            // Trigger events
            bool bNoRefresh = false;
            switch (this.stateObject)
            {
                case ObjectMouseState.IdleMouseOver:
                    if (this.stateLastObject == ObjectMouseState.Idle)
                        bNoRefresh = InvokeMouseOverOnEvent();
                    break;

                case ObjectMouseState.Selecting:
                case ObjectMouseState.ContextMenuSelecting:
                case ObjectMouseState.OtherMouseButtonSelecting:
                    if (m_mouseEventType == MouseEventType.Down)
                    {
                        if (this.stateLastObject != ObjectMouseState.Selecting &&
                            this.stateLastObject != ObjectMouseState.ContextMenuSelecting &&
                            this.stateLastObject != ObjectMouseState.OtherMouseButtonSelecting)
                            bNoRefresh = InvokeMouseDownEvent();
                    }
                    break;

                case ObjectMouseState.ContextMenuRelease:
                case ObjectMouseState.Release:
                case ObjectMouseState.OtherMouseButtonRelease:
                    if (m_mouseEventType == MouseEventType.Up)
                    {
                        if (this.stateLastObject != ObjectMouseState.Release &&
                            this.stateLastObject != ObjectMouseState.ContextMenuRelease && this.stateLastObject != ObjectMouseState.OtherMouseButtonRelease)
                            bNoRefresh = InvokeMouseUpEvent();
                    }
                    break;

                case ObjectMouseState.Selected:
                case ObjectMouseState.ContextMenuSelected:
                case ObjectMouseState.OtherMouseButtonSelected:
                    if (m_mouseEventType == MouseEventType.Clicked)
                    {
                        if (this.stateLastObject != ObjectMouseState.Selected &&
                            this.stateLastObject != ObjectMouseState.ContextMenuSelected &&
                            this.stateLastObject != ObjectMouseState.OtherMouseButtonSelected)
                            bNoRefresh = InvokeMouseClickEvent();
                    }
                    break;

                case ObjectMouseState.Open:
                case ObjectMouseState.ContextMenuOpen:
                case ObjectMouseState.OtherMouseButtonOpen:
                    if (m_mouseEventType == MouseEventType.DoubleClicked)
                    {
                        bNoRefresh = InvokeMouseDoubleClickEvent();
                    }
                    break;
            }

            if (bNoRefresh == false)
            {
                if (this.stateObject == ObjectMouseState.Idle)
                {
                    // Fires when the item has just turned Idle, for example going from Selected to
                    // Idle once the mouse leaves.
                    if (this.stateLastObject != ObjectMouseState.Idle || (this.isClick && this.stateLastObject != this.stateObject))
                        bNoRefresh = InvokeMouseOverOffEvent();
                }
            }

            return bNoRefresh;
        }
        #endregion

        /// <summary>
        /// MouseInteractions items also report a highlight change with MouseHover as the source, on
        /// both entering and leaving.
        /// </summary>
        protected virtual bool InvokeMouseOverOnEvent()
        {
            if (this.Owner.IsValid(false))
            {
                if (this is MouseInteractions)
                    (this as MouseInteractions).InvokeHighlightedStateChangedEvent(HighlightStateSource.MouseHover);

                return this.Owner.RaiseEvent(this.MouseOverOn, this, this.mouseEventArgs);
            }
            return false;
        }

        protected virtual bool InvokeMouseOverOffEvent()
        {
            if (this.Owner.IsValid(false))
            {
                if (this is MouseInteractions)
                    (this as MouseInteractions).InvokeHighlightedStateChangedEvent(HighlightStateSource.MouseHover);

                return this.Owner.RaiseEvent(this.MouseOverOff, this, this.mouseEventArgs);
            }
            return false;
        }

        /// <summary>
        /// An invalid owner short-circuits to false, and the event is not raised.
        /// </summary>
        protected virtual bool InvokeMouseDownEvent()
        {
            return this.Owner.IsValid(false) && this.Owner.RaiseEvent(this.MouseDown, this, this.mouseEventArgs);
        }

        protected virtual bool InvokeMouseClickEvent()
        {
            return this.Owner.IsValid(false) && this.Owner.RaiseEvent(this.MouseClick, this, this.mouseEventArgs);
        }

        protected virtual bool InvokeMouseUpEvent()
        {
            return this.Owner.IsValid(false) && this.Owner.RaiseEvent(this.MouseUp, this, this.mouseEventArgs);
        }

        protected virtual bool InvokeMouseDoubleClickEvent()
        {
            return this.Owner.IsValid(false) && this.Owner.RaiseEvent(this.MouseDoubleClick, this, this.mouseEventArgs);
        }

        /// <summary>The mouse state under the names the 3D, polar and Smith items read it by (LO, MO and NO are in
        /// MouseItemBase.SecondNames.cs): ZO whether the mouse is over, PO the last mouse event.</summary>
        internal bool ZO
        {
            get { return isMouseOver; }
            set { isMouseOver = value; }
        }

        internal MouseEventArgs PO
        {
            get { return mouseEventArgs; }
            set { mouseEventArgs = value; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
