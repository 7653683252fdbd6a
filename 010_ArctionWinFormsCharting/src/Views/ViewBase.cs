using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewXY;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Padding = System.Windows.Forms.Padding;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// View base class
    /// </summary>
    [Serializable]
    [Description("View base class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public abstract partial class ViewBase : ChartNode, IViewAndAxisBase
    {
        #region Static variables
        /// <summary>
        /// Default margins in device pixels: left 80, top 30, right 30, bottom 60. Each new view
        /// copies them into its own margin fields.
        /// </summary>
        protected static Padding cMargins = new Padding(80, 30, 30, 60);
        /// <summary>
        /// Static counter shared by all views. Each constructor takes the current value as its view
        /// ID and then increments it, so IDs come in creation order starting from 0.
        /// </summary>
        private static int ViewIDCounter;
        #endregion

        #region - Margins -

        #region Variables

        /// <summary>
        /// Pixel margins kept as a Padding. The Margins setter and X_SetMargins rebuild it from the
        /// four int fields, and CalcMarginEffects reads it, not the int fields.
        /// </summary>
        internal Padding m_margins = cMargins;

        internal int m_iMarginLeft = cMargins.Left;
        internal int m_iMarginRight = cMargins.Right;
        internal int m_iMarginTop = cMargins.Top;
        internal int m_iMarginBottom = cMargins.Bottom;

        /// <summary>
        /// Last margins reported through MarginsChanged. RaiseMarginsChangedEvent compares against
        /// these, so an event fires only when at least one side really differs.
        /// </summary>
        internal int m_iOldMarginLeft = cMargins.Left;
        internal int m_iOldMarginRight = cMargins.Right;
        internal int m_iOldMarginTop = cMargins.Top;
        internal int m_iOldMarginBottom = cMargins.Bottom;

        [NonSerialized] private MarginsChangedEventHandler m_marginsChangedEventHandler;

        internal bool m_bAutoSizeMargins;
        internal ThinBorder m_tbMarginBorder;
        /// <summary>
        /// Graph rectangle inside the margins, in pixels. CalcMarginEffects rebuilds it. It is not
        /// serialized, and OnDeserialized resets it.
        /// </summary>
        [NonSerialized] internal RectangleF BS;

        [NonSerialized] internal RectangleF CS;
        /// <summary>
        /// Centre of BS. It is recomputed together with BS, so the two must always be updated as a
        /// pair.
        /// </summary>
        [NonSerialized] protected PointFloat m_pfMarginCenter;
        [NonSerialized] internal SetDirtyFlagType m_dirtyFlags;
        #endregion

        #region Properties

        /// <summary>
        /// Margins between control's edges and for example graph area borders in DIPs. 
        /// <para>If using ViewXY AxisLayout.AutoAdjustMargins must be disabled this to apply.</para>
        /// </summary>
        [Category("Chart")]
        [Description("Margins between control's edges and for example graph area borders in DIPs. If using ViewXY AxisLayout.AutoAdjustMargins must be disabled this to apply.")]
        public Padding Margins
        {
            // Returns the margins in DIPs by dividing the stored pixel values by the DPI factor.
            // The cast truncates. With a factor of 1.5 and 80 stored pixels the result is 53, not
            // 53.3.
            get
            {
                float scaleX = DpiHelper.DpiXFactor;
                float scaleY = DpiHelper.DpiYFactor;

                return new Padding((int)(m_iMarginLeft / scaleX), (int)(m_iMarginTop / scaleY), (int)(m_iMarginRight / scaleX), (int)(m_iMarginBottom / scaleY));
            }
            // The incoming DIPs are scaled to pixels and truncated. With a factor of 1.5, a left
            // margin of 55 DIP becomes 82 pixels, which reads back as 54 DIP. A set followed by a
            // get can therefore drift down by one.
            set
            {
                float scaleX = DpiHelper.DpiXFactor;
                float scaleY = DpiHelper.DpiYFactor;

                m_iMarginLeft = (int)(value.Left * scaleX);
                m_iMarginRight = (int)(value.Right * scaleX);
                m_iMarginTop = (int)(value.Top * scaleY);
                m_iMarginBottom = (int)(value.Bottom * scaleY);

                // Negative input is clamped to 0 per side after scaling. A negative margin would
                // make BS extend outside the control.
                if (m_iMarginLeft < 0)
                {
                    m_iMarginLeft = 0;
                }
                if (m_iMarginRight < 0)
                {
                    m_iMarginRight = 0;
                }
                if (m_iMarginTop < 0)
                {
                    m_iMarginTop = 0;
                }
                if (m_iMarginBottom < 0)
                {
                    m_iMarginBottom = 0;
                }
                // The Padding must be refreshed before HandleMarginsChanged, because
                // CalcMarginEffects builds BS from m_margins.
                m_margins = new Padding(m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom);
                // Chart-level work is skipped while the owner is not alive, for example during
                // construction or disposal. The view's own layout is still updated below.
                if (m_owner.IsAlive(false))
                {
                    m_owner.ForceToRecalculateAreas();
                    // The control cannot shrink below the combined pixel margins. With the
                    // defaults that is 110 x 90.
                    m_owner.MinimumSize = new Size(m_iMarginLeft + m_iMarginRight, m_iMarginTop + m_iMarginBottom);
                }
                HandleMarginsChanged();

                // Notification code 512 is sent after the margins are applied. Subscribers see the
                // new layout.
                ViewBaseNotification(this, this, 512, "");
            }
        }

        [Obsolete("Use Views Border.Color property instead")]
        [Description("Graph border color")]
        [Category("Chart")]
        [Browsable(false)]
        public System.Drawing.Color GraphBorderColor
        {
            // Obsolete passthrough. It reads and writes the colour on the chart-wide border
            // object, not on this view's m_tbMarginBorder.
            get
            {
                return m_owner.m_chartBorder.m_tbMarginBorder.m_Color.ToCurrentPlat();
            }
            set
            {
                m_owner.m_chartBorder.m_tbMarginBorder.m_Color = value.ToWinFormsColor();
                ViewBaseNotification(this, this, 0, "");
            }
        }
        #endregion

        #region Events

        [Category("Chart")]
        [Description("Margins changed.")]
        public event MarginsChangedEventHandler MarginsChanged
        {
            add { m_marginsChangedEventHandler += value; }
            remove { m_marginsChangedEventHandler -= value; }
        }

        /// <summary>
        /// The delegate to use for handlers that receive the Margins changed event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Margins changed event.")]
        public delegate void MarginsChangedEventHandler(object sender, MarginsChangedEventArgs e);
        #endregion

        #region Methods

        /// <summary>
        /// Fires MarginsChanged at most once per actual change. The stored old values are refreshed
        /// even when nobody is subscribed, so a later subscriber does not receive a stale diff.
        /// </summary>
        internal void RaiseMarginsChangedEvent()
        {
            if (m_iOldMarginLeft != m_iMarginLeft || m_iOldMarginTop != m_iMarginTop || m_iOldMarginRight != m_iMarginRight || m_iOldMarginBottom != m_iMarginBottom)
            {
                if (m_marginsChangedEventHandler != null)
                {
                    var parameter = new MarginsChangedEventArgs
                    {
                        NewMarginLeft = m_iMarginLeft,
                        OldMarginLeft = m_iOldMarginLeft,
                        NewMarginTop = m_iMarginTop,
                        OldMarginTop = m_iOldMarginTop,
                        NewMarginBottom = m_iMarginBottom,
                        OldMarginBottom = m_iOldMarginBottom,
                        NewMarginRight = m_iMarginRight,
                        OldMarginRight = m_iOldMarginRight,
                    };
                    // Handlers run before the old values are updated. Inside a handler, the Old*
                    // and New* fields still differ, and reading the view's old fields gives the
                    // previous margins.
                    m_marginsChangedEventHandler(this, parameter);
                }
                m_iOldMarginLeft = m_iMarginLeft;
                m_iOldMarginTop = m_iMarginTop;
                m_iOldMarginRight = m_iMarginRight;
                m_iOldMarginBottom = m_iMarginBottom;
            }
        }

        /// <summary>
        /// Calculates margin effects mouse coordinates
        /// </summary>
        internal void Internal_CalcMarginEffects()
        {
            CalcMarginEffects();
        }

        /// <summary>
        /// Order matters. Margins are verified, then layout is recomputed, and only then are BS and
        /// its centre rebuilt from the verified values.
        /// </summary>
        protected virtual void HandleMarginsChanged()
        {
            VerifyMargins(false);
            DoPropertySavingLayoutCalcCalls();
            CalcMarginEffects();
        }

        /// <summary>The item that has the mouse focus in the view (written for this build from its uses).</summary>
        [NonSerialized]
        internal MouseItemHandle FS = new MouseItemHandle();

        /// <summary>
        /// The steps of the view's frame and mouse cycle that the views override (written for this build from the
        /// overrides): QEC frees the rendering data, RFC the axes' perishable data, SFC the series' (all of it with
        /// force), ZFC handles the wheel, OFC the end of an interaction, EGC checks the content and tells whether it
        /// changed. The base does nothing.
        /// </summary>
        internal virtual void QEC()
        {
            // The base view holds no draw data (ViewBase has no drawn parts); each view frees its own in its override.
        }

        internal virtual void RFC()
        {
            // The base view holds no axes; each view with axes frees their data in its override (the 3D view in View3D.MainControl.cs).
        }

        internal virtual void SFC(bool force = false)
        {
            // ViewBase holds no series; the views free their series' draw data in their overrides (the 3D views in View3DBase.View3D.cs).
        }

        internal virtual bool ZFC(MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            // A view without wheel zoom or pan of its own (the Smith view has no wheel options) leaves the wheel unhandled.
            return false;
        }

        internal virtual void OFC()
        {
            // The base view keeps no zoom or pan state to end; View2D and the pie view keep theirs in their overrides.
        }

        internal virtual bool EGC()
        {
            // The base view has no content of its own to check; the polar view checks its axis count before calling it.
            return false;
        }

        protected abstract Padding GetZoomPadding();

        internal abstract void DoPropertySavingLayoutCalcCalls();

        internal abstract void VerifyMargins(bool bUpdate = false);

        #endregion

        #endregion

        [NonSerialized]
        private Arction.RenderingDefinitions.PointFloat m_pfViewSize = new PointFloat(0f, 0f);

        internal int m_iViewID = -1;

        #region -- Mouse message generation --

        #region Keyboard modifiers
        internal PointInt m_pnMouseDownCoord;
        internal PointInt m_pnMouseClickedCoord;
        #endregion

        internal int m_iCountOfOnMouseMoveCoordOnSameLocation;
        #endregion

        #region -- Mouse item sub elements --

        [NonSerialized]
        internal MouseObject m_mouseObject = new MouseObject();
        [NonSerialized]
        internal object m_ObjectUnderMouse;

        [NonSerialized]
        internal MouseItemBase m_mouseDownItem = null;
        [NonSerialized]
        internal MouseItemBase m_mouseClickedItem = null;
        protected bool m_bMouseIsOverGraph = false;

        #endregion

        #region -- Private drawing temp storage --
        [NonSerialized]
        internal List<BatchTextDrawItem> m_batchTextDrawItems = new List<BatchTextDrawItem>(50);

        #endregion

        /// <summary>
        /// 
        /// </summary>
        protected ViewBase()
        {
            // Both constructors take an ID and initialise mouse and text storage the same way.
            m_iViewID = ViewIDCounter++;
            InitViewBase();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ViewBase(LightningChartUltimate owner) : base(owner)
        {
            m_iViewID = ViewIDCounter++;
            InitViewBase();
        }

        /// <summary>
        /// Dispose's this object
        /// </summary>
        /// <param name="disposing">is disposing?</param>
        protected override void Dispose(bool disposing)
        {
            // Owned disposable members are disposed only on an explicit Dispose. References are
            // dropped in both cases so that a finalizer run does not touch other managed objects.
            if (disposing)
            {
                // free other state (managed objects)

                if (m_mouseObject != null)
                {
                    m_mouseObject.Dispose();
                }

                if (m_batchTextDrawItems != null)
                {
                    m_batchTextDrawItems.Clear_WithDispose();
                }

                if (m_tbMarginBorder != null)
                {
                    m_tbMarginBorder.Dispose();
                }
            }
            // set large fields to null
            // call base class

            m_tbMarginBorder = null;

            m_batchTextDrawItems = null;

            m_mouseDownItem = null;
            m_mouseClickedItem = null;

            m_mouseObject = null;
            m_ObjectUnderMouse = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws a one-pixel rectangle along the inner edges of the margins as four line segments.
        /// The right and bottom edges sit at width minus margin minus 1, so the line stays inside
        /// the graph area. With an 800 pixel wide control and a right margin of 30, the right edge
        /// is at x = 769.
        /// </summary>
        internal void DrawViewMarginBorder()
        {
            //Draw frame border
            if (m_tbMarginBorder.RenderInternal())
            {
                // Because of geometry to pixel mapping problems in multisampling anti aliasing, we disable that temporarily
                m_owner.m_rd.EnableAntiAlias(false);

                // Anti-aliasing is switched off around this draw and switched back on afterwards.
                // If an exception occurs between the two calls, anti-aliasing is left off.
                DrawData drawData = m_owner.m_rd.MakeLineDrawData(new PointFloat[]{
new PointFloat(m_iMarginLeft,m_iMarginTop),new PointFloat(m_owner.m_iControlWidth-m_iMarginRight-1,m_iMarginTop),
new PointFloat(m_owner.m_iControlWidth-m_iMarginRight-1,m_iMarginTop),new PointFloat(m_owner.m_iControlWidth-m_iMarginRight-1,m_owner.m_iControlHeight-m_iMarginBottom-1),
new PointFloat(m_owner.m_iControlWidth-m_iMarginRight-1,m_owner.m_iControlHeight-m_iMarginBottom-1),new PointFloat(m_iMarginLeft,m_owner.m_iControlHeight-m_iMarginBottom-1),
new PointFloat(m_iMarginLeft,m_owner.m_iControlHeight-m_iMarginBottom-1),new PointFloat(m_iMarginLeft,m_iMarginTop)}, true,
   1.0f, LinePattern.Solid, 1, default(LineAntialias), m_tbMarginBorder.m_Color.ToArgb(), LineJointMitering.Miter, false, false);

                m_owner.m_rd.DrawWithDrawData(drawData);
                // The draw data is disposed right after use because it is created again on every
                // border draw.
                drawData.Dispose();
                m_owner.m_rd.EnableAntiAlias(true);
            }
        }

        /// <summary>
        /// This method is called on deserialization
        /// </summary>
        /// <param name="context">serialization context</param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Non-serialized members come back as null or default after deserialization and are
            // rebuilt here. BS and CS stay empty until the next CalcMarginEffects.
            m_mouseObject = new MouseObject();
            m_batchTextDrawItems = new List<BatchTextDrawItem>(50);
            m_pfViewSize = new Arction.RenderingDefinitions.PointFloat(0f, 0f);
            BS = new RectangleF();
            CS = new RectangleF();
            m_pfMarginCenter = new PointFloat();
        }

        /// <summary>
        /// This method is called before deserialization
        /// </summary>
        /// <param name="context">serialization context</param>
        [OnDeserializing()]
        internal void OnDeserializing(StreamingContext context)
        {
            // Runs before the fields are filled. InitViewBase creates fresh mouse and text-batch
            // holders at this point.
            InitViewBase();
        }

        /// <summary>
        /// marks view dirty
        /// </summary>
        void IViewAndAxisBase.OnAxisDirty()
        {
            OnAxisDirty();
        }
        internal virtual void OnAxisDirty()
        {
            GenericDirtyHandler();
        }

        internal virtual void GenericDirtyHandler()
        {
            // Only sets the flag. Redrawing happens later, driven by whoever inspects
            // m_dirtyFlags.
            m_dirtyFlags |= SetDirtyFlagType.View;
        }

        internal virtual void InteractionCleared()
        {
        }

        /// <summary>
        /// Called on deserialization
        /// </summary>
        protected virtual void HandleDeserialization()
        {
            InitViewBase();
        }

        /// <summary>
        /// Inits our variables
        /// </summary>
        /// <see cref="ViewBase"/>
        internal virtual void InitViewBase()
        {

            // The previous MouseObject and the cached text items are disposed before they are
            // replaced, so calling this again does not leak them.
            if (m_mouseObject != null)
            {
                m_mouseObject.Dispose();
            }
            m_mouseObject = new MouseObject();

            if (m_batchTextDrawItems != null)
            {
                m_batchTextDrawItems.Clear_WithDispose();
            }
            m_batchTextDrawItems = new List<BatchTextDrawItem>();

        }
        /// <summary>
        /// Called when control size is set
        /// </summary>
        internal virtual void SetControlSize(int ControlWidth, int ControlHeight)
        {
            if (m_owner != null)
            {
                // Without an owner the size is set to -1, -1. BS then gets a negative width and
                // height, which mouse hit tests should treat as an empty area.
                m_pfViewSize = new Arction.RenderingDefinitions.PointFloat(ControlWidth, ControlHeight);
            }
            else
            {
                m_pfViewSize = new PointFloat(-1f, -1f);
            }
            CalcMarginEffects();
        }

        /// <summary>
        /// Gets control size
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat ViewSize
        {
            [DebuggerStepThrough()]
            get { return m_pfViewSize; }
        }


        /// <summary>
        /// Checks mouse coordinates inside graph area
        /// </summary>
        /// <param name="x">Mouse cursor X</param>
        /// <param name="y">Mouse cursor Y</param>
        /// <returns>TRUE if mouse coordinates are inside graph area</returns>
        protected virtual bool MouseOverGraph(int x, int y)
        {
            return false;
        }


        internal string m_DebugString = "";// more debuggering help

        #region Properties

        /// <summary>
        /// Gets chart which owns this object
        /// </summary>
        [Browsable(false)]
        public LightningChartUltimate OwnerChart
        {
            get { return m_owner; }
        }


        #endregion

        /// <summary>
        /// Calcultes margin effects for example mouse.
        /// </summary>
        protected virtual void CalcMarginEffects()
        {
            // Width and height are the view size minus the opposite margins. On an 800 x 600 view
            // with the default margins, BS is (80, 30, 690, 510) and its centre is (425, 285).
            // When the margins are larger than the view, the width or height goes negative.
            BS = new RectangleF(m_margins.Left, m_margins.Top, (ViewSize.X - m_margins.Right - m_margins.Left), (ViewSize.Y - m_margins.Bottom - m_margins.Top));
            m_pfMarginCenter = new PointFloat(BS.Width / 2f + BS.X, BS.Height / 2f + BS.Y);
        }


        /// <summary>
        /// These start at -1, -1 so that the first real move never matches and MoveOnSameCoordinate
        /// does not count it as a repeat.
        /// </summary>
        internal PointInt m_pnLastMouseMove = new PointInt(-1, -1);
        internal PointInt m_pnPrevMouseMove = new PointInt(-1, -1);

        #region Mouse events generation
        /// <summary>
        /// Process mouse events
        /// </summary>
        /// <param name="eventArguments">Mouse event arguments</param>
        /// <param name="eventType">Mouse event type (moved, down, up, clicked, double clicked, wheel scrolled)</param>
        /// <param name="chart">Chart that received the mouse event</param>
        /// <returns>
        /// TRUE if one or more primitives processed message
        /// </returns>
        /// <remarks>
        /// Views that are mouse interactable should overriden (e.g.  ViewXY.ViewXY) and callback this base 
        /// using objects that are to be processed.
        /// </remarks>
        internal virtual bool MouseEventHandler(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Mouse input is ignored while a live chart is not in the Ready state, for example
            // during an update.
            if (m_owner.IsAlive(false) && m_owner.m_chartState != LightningChartUltimate.ChartState.Ready)
            {
                return false;
            }

            bool bHandled = false;

            if (OwnerNode == null) { return bHandled; }

            // Snapshot of the item the mouse was over before this event. Later steps compare the
            // new item against it to decide on idle transitions and repaints.
            bool bRePaint = HasToRepaint();
            m_ObjectUnderMouse = m_mouseObject.Item;
            // The nesting depth is shared with other threads that take m_vLock. It must be
            // decremented on every path that got past this point. An early return or an exception
            // between the increment and the decrement leaves it raised, and that suppresses
            // repaints.
            lock (m_owner.m_vLock)
            {
                m_owner.m_iMouseEventDepth++;
            }


            // On a move, the held item is let go unless it is in an active gesture such as drag,
            // resize, rotate or selecting. Without this, a plain hover would stay latched after
            // the pointer leaves.
            if (m_mouseObject.Item != null)
            {
                if (eventType == MouseEventType.Moved)
                {
                    var previousMibActioned = m_mouseObject.Item as MouseItemBase;

                    if (previousMibActioned != null)
                    {
                        var objectState = previousMibActioned.m_mouseState;
                        if (objectState != MouseItemBase.ObjectMouseState.Drag &&
                            objectState != MouseItemBase.ObjectMouseState.Resize &&
                            objectState != MouseItemBase.ObjectMouseState.Rotate &&
                            objectState != MouseItemBase.ObjectMouseState.Selecting &&
                            objectState != MouseItemBase.ObjectMouseState.ContextMenuSelecting &&
                            objectState != MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting)
                        {
                            m_mouseObject.Item = null;
                        }
                    }
                    else
                    {
                        m_mouseObject.Item = null;
                    }
                }
            }

            m_bMouseIsOverGraph = MouseOverGraph(chart.m_iMouseX, chart.m_iMouseY);

            var previousObjectInMouse = m_ObjectUnderMouse as MouseItemBase;
            MouseItemBase currentMouseItem = null;
            bool bMouseMeEventCausedActions = true;

            #region - Mouse Move -
            if (eventType == MouseEventType.Moved)
            {
                if (MouseMoved(eventArguments, eventType, chart))
                {
                    bHandled = true;
                    // A handled move over an idle item clears the object under the mouse, so the
                    // idle and hover logic below treats it as a new entry.
                    if (m_mouseObject.Item is MouseItemBase)
                    {
                        MouseItemBase mib = (MouseItemBase)m_mouseObject.Item;
                        if (mib.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_ObjectUnderMouse = null;
                        }
                        mib.SetProperCursor();

                        if (mib.bMouseStateChangedWithAction)
                        {
                            bRePaint = true;
                        }
                    }
                }
                // While zoom or pan follows a pressed button, a repaint is needed whenever the XY
                // view turned dirty, even if no item handled the move.
                if (m_owner.m_chartType == ActiveView.ViewXY)
                {
                    if (m_owner.m_viewXY.ZoomPanState == View2D.ViewStates.ZoomPanningOnMouseDown)
                    {
                        bRePaint |= m_owner.m_viewXY.Dirty;
                    }
                }
            }
            #endregion
            #region - MouseDown -
            else if (eventType == MouseEventType.Down)
            {
                // The item under the mouse is cleared before dispatch. The item that was pressed
                // last becomes the clicked item, because a click arrives after its own down and
                // up.
                m_mouseObject.Item = null;
                m_mouseClickedItem = m_mouseDownItem;

                if (MouseDown(eventArguments, eventType, chart))
                {
                    bHandled = true;
                    // The event was handled but no item claimed it, for example by starting zoom
                    // or pan. The previously pressed item is released and its closest-node
                    // selection is cleared.
                    if (m_mouseObject.Item == null)
                    {
                        SetMousedItemToIdle(m_mouseDownItem);
                        if (m_mouseDownItem is AnnotationBase)
                        {
                            ((AnnotationBase)m_mouseDownItem).IsClosestNodeSelected = false;
                        }
                        m_mouseDownItem = null;

                        if (m_owner.m_chartType == ActiveView.ViewXY)
                        {
                            bRePaint |= (m_owner.m_viewXY.ZoomPanState == View2D.ViewStates.ZoomPanningOnMouseMove && m_owner.m_viewXY.Dirty);
                        }
                    }
                }
                else
                {
                    m_mouseDownItem = null;
                }
            }
            #endregion
            #region - MouseUp -
            else if (eventType == MouseEventType.Up)
            {
                m_mouseObject.Item = null;

                if (MouseUp(eventArguments, eventType, chart))
                {
                    bHandled = true;
                }
                else
                {
                    m_mouseDownItem = null;
                }

                // Any zoom or pan ends on button release. If the pan was only pending, a repaint
                // happens only if the view actually changed.
                if (m_owner.m_chartType == ActiveView.ViewXY)
                {
                    //Force mouse view movement to stop after mouse up
                    ViewXY.ViewXY view = m_owner.m_viewXY;
                    if (view.ZoomPanState == View2D.ViewStates.PendingZoomPanning)
                    {
                        bRePaint = view.Dirty;
                        bMouseMeEventCausedActions = bRePaint;
                    }

                    view.ZoomPanState = View2D.ViewStates.Idle;
                }

                // MouseUpEvent is a hook for derived views. It runs after the zoom state is reset
                // and before the idle items are marked dirty.
                MouseUpEvent();

                if (m_mouseObject.Item is MouseItemBase)
                {
                    if (((MouseItemBase)m_mouseObject.Item).m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        MarkAnnotationDirtyIfNeeded(((MouseItemBase)m_mouseObject.Item));
                    }
                }

                if (m_ObjectUnderMouse != m_mouseObject.Item)
                {
                    if (m_ObjectUnderMouse is MouseItemBase)
                    {
                        var mibPrevious = (MouseItemBase)m_ObjectUnderMouse;
                        if (mibPrevious.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                        {
                            MarkAnnotationDirtyIfNeeded((mibPrevious));
                        }
                    }
                }
            }
            #endregion
            #region - MouseClick -
            else if (eventType == MouseEventType.Clicked)
            {
                m_mouseObject.Item = null;
                m_mouseClickedItem = m_mouseDownItem;

                if (MouseClicked(eventArguments, eventType, chart))
                {
                    // After a click, the pressed item follows whatever item claimed the click, and
                    // that item keeps the click arguments.
                    if (m_mouseDownItem != m_mouseObject.Item)
                    {
                        m_mouseDownItem = m_mouseObject.Item as MouseItemBase;
                    }

                    if (m_mouseDownItem != null)
                    {
                        m_mouseDownItem.m_mouseClickEvent = eventArguments;
                    }

                    bHandled = true;
                }
                else
                {
                    m_mouseDownItem = null;
                }

                // A click also counts as a release, so derived views get their release hook here
                // as well.
                MouseUpEvent(); //MouseUpEvent may be following a mouse click as each click generate a down and up message as well.

            }
            #endregion
            #region - MouseDoubleClick -
            else if (eventType == MouseEventType.DoubleClicked)
            {
                m_mouseObject.Item = null;
                m_mouseClickedItem = m_mouseDownItem;

                if (MouseDoubleClicked(eventArguments, eventType, chart))
                {
                    m_mouseDownItem = m_mouseObject.Item as MouseItemBase;

                    if (m_mouseDownItem != null)
                    {
                        m_mouseDownItem.m_mouseClickEvent = eventArguments;
                    }

                    bHandled = true;
                }
                else
                {
                    m_mouseDownItem = null;
                }
            }
            #endregion
            #region - Wheel -
            else if (eventType == MouseEventType.WheelScrolled)
            {
                m_mouseObject.Item = null;
                if (ZFC(eventArguments, chart))
                {
                    bHandled = true;
                    bRePaint = true;
                }
            }
            #endregion


            // Depth is decremented before the state handling below. Nested events see their own
            // level, and a repaint is deferred until the outermost event finishes.
            lock (m_owner.m_vLock)
            {
                m_owner.m_iMouseEventDepth--;
            }



            #region - Mouse item state changes determination -
            if (bHandled)
            {
                // Legend box scrollers consume the event completely. This path repaints at once
                // and skips the cursor and idle handling below.
                if (HandleElementInMouseObject(m_mouseObject.Item, eventType))
                {
                    // Plain moves repaint only when something changed. Any other event type always
                    // repaints.
                    if (bRePaint || eventType != MouseEventType.Moved)
                    {
                        ViewBaseNotification(this, this, 0, "");
                    }

                    return true;
                }
                else
                {
                    currentMouseItem = m_mouseObject.Item as MouseItemBase;

                    if (currentMouseItem != null)
                    {
                        // When the pointer moved from one item to another, the old one is set to
                        // idle but remembered as having been hovered. Its scroll bar and dirty
                        // state are refreshed so that it redraws without hover.
                        if (previousObjectInMouse != null && previousObjectInMouse != currentMouseItem)
                        {
                            bRePaint |= previousObjectInMouse.bMouseStateChangedWithAction;
                            if (previousObjectInMouse.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                            {
                                SetMousedItemToIdle(previousObjectInMouse);
                                previousObjectInMouse.m_mouseStatePrevious = MouseItemBase.ObjectMouseState.IdleMouseOver;
                            }
                            previousObjectInMouse.CheckLegendBoxScrollBarStateChange();

                            MarkAnnotationDirtyIfNeeded(previousObjectInMouse);
                        }

                        if (!currentMouseItem.CheckLegendBoxScrollBarStateChange())
                        {
                            if (currentMouseItem is Annotations.AnnotationBase)
                            {
                                Annotations.AnnotationBase mib = currentMouseItem as Annotations.AnnotationBase;
                                if ((mib.m_mouseState == MouseItemBase.ObjectMouseState.Resize) ||
                                    (mib.m_mouseState == MouseItemBase.ObjectMouseState.Rotate))
                                {
                                    // Annotation drag begins on the press, but only when that
                                    // press started a resize or rotate.
                                    if (eventType == MouseEventType.Down)
                                    {
                                        mib.OnDragBegin();
                                    }
                                }
                            }
                        }
                        currentMouseItem.SetProperCursor();

                        bRePaint |= currentMouseItem.bMouseStateChangedWithAction;
                        if (bRePaint)
                        {
                            MarkAnnotationDirtyIfNeeded(currentMouseItem);
                        }
                    }
                    else if (m_mouseObject.Item is MapItem)
                    {
                        // Map items repaint only when the hovered map item changes.
                        if (m_mouseObject.Item != m_ObjectUnderMouse)
                        {
                            bRePaint = true;
                        }
                        else
                        {
                            bRePaint = false;
                        }

                    }
                    else
                    {
                        HandleCursorState(bHandled, currentMouseItem);
                        bRePaint = bMouseMeEventCausedActions;
                    }
                }
            }
            else
            {
                // The event was not handled, but an item was hovered before. The item is released,
                // except that annotations, line series cursors and constant lines keep their state
                // on plain moves, so that hover or selection survives jitter.
                if (previousObjectInMouse != null)
                {
                    if (HandleElementInMouseObject(previousObjectInMouse, eventType))
                    {
                        SetMousedItemToIdle(previousObjectInMouse);
                        previousObjectInMouse.SetProperCursor();
                        ViewBaseNotification(this, this, 0, "");
                        return true;
                    }

                    bRePaint = true;

                    if (!(previousObjectInMouse is Annotations.AnnotationBase) && !(previousObjectInMouse is LineSeriesCursor) && !(previousObjectInMouse is ConstantLine) && eventType == MouseEventType.Moved)
                    {
                        SetMousedItemToIdle(previousObjectInMouse);
                    }
                    else if (!(previousObjectInMouse is Annotations.AnnotationBase) && eventType != MouseEventType.Moved)
                    {
                        SetMousedItemToIdle(previousObjectInMouse);
                    }

                    if (previousObjectInMouse.bMouseStateChangedWithAction)
                    {
                        // repaint if bStateChangedWithAction is set
                        MarkAnnotationDirtyIfNeeded(previousObjectInMouse);
                    }

                    previousObjectInMouse.CheckLegendBoxScrollBarStateChange();
                    previousObjectInMouse.SetProperCursor();
                }
                else
                {
                    HandleCursorState(bHandled, currentMouseItem);
                }
            }
            #endregion

            // The item that took the event, and the one the mouse left, raise their mouse events (MouseDown, MouseUp,
            // MouseClick, MouseDoubleClick, MouseOverOn/Off) for the states this event left them in.
            m_mouseObject.FFC();
            if (previousObjectInMouse != null && previousObjectInMouse != m_mouseObject.Item && previousObjectInMouse.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                previousObjectInMouse.DoMouseLoop();

            // Repaints are postponed while events are nested, unless all chart errors are
            // reported, in which case every repaint goes through.
            if (bRePaint && m_owner.IsAlive(false))
            {
                bRePaint = ((m_owner.ChrErrorReportingOption == ChartErrorReporting.All) || (m_owner.m_iMouseEventDepth <= 0));
            }

            if (bRePaint || (m_owner.IsAlive(false) && m_owner.CheckChrErrorAfterMouseEvent))
            {
                ViewBaseNotification(this, this, 0, "");
            }

            return bHandled;
        }
        #endregion

        /// <summary>
        /// Returns true only for legend boxes that have a checkbox scroller or an item scroller.
        /// The checkbox scroller is checked first.
        /// </summary>
        private bool HandleElementInMouseObject(object objectBeingActioned, MouseEventType eventType)
        {
            if (objectBeingActioned is LegendBoxBase)
            {
                LegendBoxBase itemList = objectBeingActioned as LegendBoxBase;
                if (itemList.m_CheckBoxScroller != null)
                {
                    itemList.HandleMouseOveredItemInCheckBoxScrollerClick(eventType);
                    return true;
                }
                else if (itemList.m_itemScroller != null)
                {
                    itemList.HandleMouseOveredItemInScroller();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the cursor. It follows this priority: a series dragged over an axis, then the
        /// pressed item, then the zoom and pan keys in XY, then the defaults for each view type.
        /// </summary>
        private void HandleCursorState(bool handled, MouseItemBase currentMouseItem)
        {
            if (currentMouseItem != null && handled)
            {
                if (m_mouseDownItem is SeriesBaseXY)
                {
                    SeriesBaseXY sbase = m_mouseDownItem as SeriesBaseXY;
                    if (currentMouseItem is AxisY)
                    {
                        AxisY axisY = currentMouseItem as AxisY;
                        // The drag-drop cursor is shown only when the target axis differs from the
                        // series' own axis, the axis accepts drops and is marked as a drop target,
                        // and the series allows dragging. During a drag that is not allowed, a No
                        // cursor is shown.
                        if (axisY != sbase.m_axisY && axisY.m_bAllowSeriesDragDrop && axisY.MouseState == AxisXYBase.MouseObjectState.DropTarget && !sbase.m_bDisableDragging)
                        {
                            HandleCustomState(MouseCursors.DragDrop);
                        }
                        else if (m_mouseDownItem.m_mouseState == MouseItemBase.ObjectMouseState.Drag || m_mouseDownItem.m_mouseState == MouseItemBase.ObjectMouseState.Selecting)
                        {
                            HandleCustomState(Cursors.No);
                        }
                        else
                        {
                            HandleCustomState(MouseCursors.Default);
                        }
                    }
                    else if (currentMouseItem is AxisX)
                    {
                        AxisX axisX = currentMouseItem as AxisX;
                        if (axisX != sbase.m_axisX && axisX.m_bAllowSeriesDragDrop && axisX.MouseState == AxisXYBase.MouseObjectState.DropTarget && !sbase.m_bDisableDragging)
                        {
                            HandleCustomState(MouseCursors.DragDrop);
                        }
                        else if (m_mouseDownItem.m_mouseState == MouseItemBase.ObjectMouseState.Drag || m_mouseDownItem.m_mouseState == MouseItemBase.ObjectMouseState.Selecting)
                        {
                            HandleCustomState(Cursors.No);
                        }
                        else
                        {
                            HandleCustomState(MouseCursors.Default);
                        }
                    }
                    else
                    {
                        currentMouseItem.SetProperCursor();
                    }
                }
                else
                {
                    currentMouseItem.SetProperCursor();
                }
            }
            else if (m_mouseDownItem != null)
            {
                if (m_mouseDownItem.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    HandleCustomState(MouseCursors.Default);
                }
                else
                {
                    m_mouseDownItem.SetProperCursor();
                }
            }
            else if (this is ViewXY.ViewXY)
            {
                ViewXY.ViewXY obj = this as ViewXY.ViewXY;
                bool canZoom = obj.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom ||
                               obj.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom;
                bool hotKeyOccured = false;

                var modifiers = m_owner.GetModifierKeys();
                // The zoom cursor is tried during zoom-pan with the button down, or when zoom is
                // mapped to a button and nothing is hovered. The pan cursor is tried only if the
                // zoom hot key did not apply.
                if (((obj.ZoomPanState == View2D.ViewStates.ZoomPanningOnMouseDown ||
                      (canZoom && currentMouseItem == null)) &&
                    obj.HandleZoomCursor(modifiers)))
                {
                    hotKeyOccured = true;
                }

                if (!hotKeyOccured && (obj.ZoomPanState == View2D.ViewStates.Panning) && obj.m_bMouseIsInControlMouseRect)
                {
                    hotKeyOccured = obj.HandlePanCursor(modifiers);
                }

                if (!hotKeyOccured && currentMouseItem == null)
                {
                    HandleCustomState(MouseCursors.Default);
                }
            }
            else
            {
                if (this is ViewRoundBase)
                {
                    (this as ViewRoundBase).HandleCursorState(currentMouseItem);
                    return;
                }
                else if (this is View3D.View3D)
                {
                    View3D.View3D v3d = this as View3D.View3D;
                    if (v3d.m_MovedRotated)
                    {
                        HandleCustomState(MouseCursors.Rotate);
                    }
                    else if (v3d.m_ZoomMode != MouseButtonAction3D.None)
                    {
                        if (v3d.m_ZoomMode == MouseButtonAction3D.Pan || v3d.m_ZoomMode == MouseButtonAction3D.PanPrimaryXY || v3d.m_ZoomMode == MouseButtonAction3D.PanPrimaryXZ || v3d.m_ZoomMode == MouseButtonAction3D.PanPrimaryYZ)
                        {
                            HandleCustomState(MouseCursors.Pan);
                        }
                        else if (v3d.m_iZoomBoxState != 0)
                        {
                            HandleCustomState(MouseCursors.Cross);
                        }
                    }
                    else
                    {
                        HandleCustomState(MouseCursors.Default);
                    }
                }
                else if (this is ViewPie3D.ViewPie3D)
                {
                    ViewPie3D.ViewPie3D vPie = this as ViewPie3D.ViewPie3D;
                    if (vPie.m_MovedRotated)
                    {
                        HandleCustomState(MouseCursors.Rotate);
                    }
                    else if (vPie.m_ZoomMode != MouseButtonAction3D.None)
                    {
                        HandleCustomState(MouseCursors.Pan);
                    }
                    else
                    {
                        HandleCustomState(MouseCursors.Default);
                    }
                }
                else
                {
                    HandleCustomState(MouseCursors.Default);
                }
            }
        }

        internal virtual void HandleCustomState(Cursor newStateOfCursor)
        {
            // The cursor is only changed when it differs from the current one and the chart
            // options allow internal cursor changes. This avoids needless updates and respects a
            // cursor set by the user.
            if (this.m_owner.IsAlive(false) && this.m_owner.Cursor != newStateOfCursor && this.m_owner.m_chartOptions.m_bAllowInternalMouseCursorChange)
            {
                this.m_owner.Cursor = newStateOfCursor;
            }
        }

        internal virtual bool HasToRepaint()
        {
            return false;
        }

        internal virtual void MouseUpEvent() { }

        /// <summary>
        /// Only series and axes have a dirty flag to set here. Other item types are left alone.
        /// </summary>
        private static void MarkAnnotationDirtyIfNeeded(MouseItemBase mib)
        {
            if (mib is SeriesBaseXY)
            {
                ((SeriesBaseXY)mib).SetDirty(false);
            }
            else if (mib is SeriesBaseRound)
            {
                ((SeriesBaseRound)mib).SetDirty(false);
            }
            else if (mib is AxisBase)
            {
                ((AxisBase)mib).OnAxisDirty();
            }

        }

        #region Mouse state virtual functions
        /// <summary>
        /// When mouse position is changed
        /// </summary>
        /// <param name="eventArguments">Event arguments</param>
        /// <param name="eventType">Mouse event type (clicked, moved, up, down, etc.)</param>
        /// <param name="chart"></param>
        protected virtual bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            return false;
        }

        /// <summary>
        /// Counts consecutive moves reported at the same pixel. From the second repeat on, the move
        /// is reported as redundant and the owner's original cursor is applied again.
        /// </summary>
        protected bool MoveOnSameCoordinate(int iMouseX, int iMouseY)
        {
            bool bMoveOnSameCoordinate = false;

            if (iMouseX == m_pnLastMouseMove.X && iMouseY == m_pnLastMouseMove.Y)
            {
                m_iCountOfOnMouseMoveCoordOnSameLocation++;

                if (m_iCountOfOnMouseMoveCoordOnSameLocation >= 2)
                {
                    if (m_owner.OriginalCursor != null)
                    {
                        // In some instances, this allows for the mouse cursor to get set correctly, even without the mouse moving.
                        HandleCustomState(m_owner.OriginalCursor);
                    }

                    bMoveOnSameCoordinate = true;
                }
            }
            else
            {
                m_iCountOfOnMouseMoveCoordOnSameLocation = 0;
            }

            m_pnLastMouseMove.X = iMouseX;
            m_pnLastMouseMove.Y = iMouseY;

            return bMoveOnSameCoordinate;
        }

        protected bool HandleMouseMoveOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, bool bIsOutsideGraphArea)
        {
            // The actioned scroll bar is recorded only when the bar's orientation is Horizontal,
            // even when it is taken from the vertical slot.
            if (legendBox.m_horizontalScrollBar != null)
            {
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, legendBox.m_horizontalScrollBar))
                {
                    if (legendBox.m_horizontalScrollBar.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                    {
                        m_owner.m_actionedScrollBar = legendBox.m_horizontalScrollBar;
                    }

                    return true;
                }
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, legendBox.m_verticalScrollBar))
                {
                    if (legendBox.m_verticalScrollBar.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                    {
                        m_owner.m_actionedScrollBar = legendBox.m_verticalScrollBar;
                    }

                    return true;
                }
            }
            return false;
        }
        protected virtual bool HandleHorizontalScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listHorizontalScrollBars != null)
                {
                    int numItems = m_owner.m_listHorizontalScrollBars.Count;
                    var listScrollBars = m_owner.m_listHorizontalScrollBars;
                    // Iterates from the end of the list, so the bar added last, which is likely
                    // drawn on top, gets the move first. The item already handled by the caller is
                    // skipped, so one move is not dispatched to it twice.
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        HorizontalScrollBar item = listScrollBars[i];
                        if (mibHandled != item && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                        {
                            if (item.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                            {
                                m_owner.m_actionedScrollBar = item;
                            }

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected virtual bool HandleVerticalScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listVerticalScrollBars != null)
                {
                    int numItems = m_owner.m_listVerticalScrollBars.Count;
                    var listScrollBars = m_owner.m_listVerticalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        VerticalScrollBar item = listScrollBars[i];
                        if (mibHandled != item && HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                        {
                            if (item.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                            {
                                m_owner.m_actionedScrollBar = item;
                            }

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected virtual bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return false;
            }

            bool actionHandled = false;

            // An annotation that may leave the graph area keeps receiving events while the pointer
            // is over the margins.
            if (item is AnnotationXY && !((AnnotationXY)item).m_bLimitInsideGraphMargins)
            {
                // If annotation is not limited to graph area, it can act as mouse mouveded event even if it's outside
                bIsOutsideGraphArea = false;
            }

            item.ProcessMouseEvent(eventArguments, MouseEventType.Moved, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);

            // Any hover or active gesture state counts as handled. Only the first item that reacts
            // becomes the mouse object, and later items do not replace it.
            if (item.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || item.m_mouseState == MouseItemBase.ObjectMouseState.Drag || item.m_mouseState == MouseItemBase.ObjectMouseState.Resize || item.m_mouseState == MouseItemBase.ObjectMouseState.Rotate || item.m_mouseState == MouseItemBase.ObjectMouseState.Selecting || item.m_mouseState == MouseItemBase.ObjectMouseState.ContextMenuSelecting || item.m_mouseState == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting || item.m_mouseState == MouseItemBase.ObjectMouseState.Selected)
            {
                actionHandled = true;
                if (m_mouseObject.Item == null)
                {
                    m_mouseObject.Item = item;
                }
            }
            else if (item.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || item.m_mouseState == MouseItemBase.ObjectMouseState.Release)
            {
                if (m_mouseObject.Item == null)
                {
                    m_mouseObject.Item = item;
                }
                actionHandled = true;
            }
            else if (item.m_mouseState == MouseItemBase.ObjectMouseState.Idle && m_mouseObject.Item == item)
            {

                if (item is AnnotationBase)
                {
                    if (!((AnnotationBase)item).IsClosestNodeSelected)
                    {
                        m_mouseObject.Item = null;
                    }
                }
                else
                {
                    m_mouseObject.Item = null;
                }
            }

            return actionHandled;
        }

        protected virtual bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return false;
            }
            if (item is AnnotationXY && !((AnnotationXY)item).m_bLimitInsideGraphMargins)
            {
                // If annotation is not limited to graph area, it can act as mouse mouveded event even if it's outside
                bIsOutsideGraphArea = false;
            }
            item.ProcessMouseEvent(eventArguments, MouseEventType.Down, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
            if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
            {
                // Normally the first item to react takes the press. A band whose drag point is
                // hovered takes it over anyway, so its handle wins over items listed before it.
                // The item pressed before is set to idle.
                if (m_mouseObject.Item == null || (item is Band && ((Band)item).m_bDragPointOver))
                {
                    m_mouseObject.Item = item;
                    if (m_mouseDownItem != item)
                    {
                        SetMousedItemToIdle(m_mouseDownItem);
                    }
                    m_mouseDownItem = item;
                    return true;
                }
            }
            return false;
        }

        protected bool HandleMouseDownOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (legendBox.m_horizontalScrollBar != null)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, legendBox.m_horizontalScrollBar))
                {
                    if (legendBox.m_horizontalScrollBar.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                    {
                        m_owner.m_actionedScrollBar = legendBox.m_horizontalScrollBar;
                    }

                    return true;
                }
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, legendBox.m_verticalScrollBar))
                {
                    if (legendBox.m_verticalScrollBar.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                    {
                        m_owner.m_actionedScrollBar = legendBox.m_verticalScrollBar;
                    }

                    return true;
                }
            }
            return false;
        }

        protected bool HandleHorizontalScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listHorizontalScrollBars != null)
                {
                    int numItems = m_owner.m_listHorizontalScrollBars.Count;
                    var listScrollBars = m_owner.m_listHorizontalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        HorizontalScrollBar item = listScrollBars[i];
                        if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item))
                        {
                            if (item.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                            {
                                m_owner.m_actionedScrollBar = item;
                            }

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected bool HandleVerticalScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listVerticalScrollBars != null)
                {
                    int numItems = m_owner.m_listVerticalScrollBars.Count;
                    var listScrollBars = m_owner.m_listVerticalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        VerticalScrollBar item = listScrollBars[i];
                        if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item))
                        {
                            if (item.m_orientation == ScrollBarBase.EOrientation.Horizontal)
                            {
                                m_owner.m_actionedScrollBar = item;
                            }

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected virtual void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return;
            }

            // Exit is requested as soon as the held mouse object has been processed, even if it
            // does not consume the release.
            bExit |= m_mouseObject.Item == item;

            if (item.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, false, bIsOutsideGraphArea, false))
            {
                // A consuming item is set to idle only if another item already handled this
                // release. The first consumer keeps its state.
                if (!bMousedObjectFirst)
                {
                    SetMousedItemToIdle(item);
                }
                bMousedObjectFirst = false;
                bExit = true;
                if (m_mouseObject.Item == null)
                {
                    m_mouseObject.Item = item;
                }
            }
        }

        protected virtual bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // The press position is recorded and the hovered item is cleared. Derived views
            // dispatch the press after calling this base.
            m_pnMouseDownCoord = new PointInt(chart.m_iMouseX, chart.m_iMouseY);
            m_mouseObject.Item = null;
            return false;
        }
        protected virtual bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            return false;
        }
        protected void HandleHorizontalScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listHorizontalScrollBars != null)
                {
                    int numItems = m_owner.m_listHorizontalScrollBars.Count;
                    var listScrollBars = m_owner.m_listHorizontalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, listScrollBars[i]);
                    }

                    // The actioned bar is cleared after every release, whether or not a bar
                    // consumed it.
                    m_owner.m_actionedScrollBar = null;
                }
            }
        }

        protected void HandleMouseUpOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (legendBox.m_horizontalScrollBar != null)
            {
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, legendBox.m_horizontalScrollBar);
                m_owner.m_actionedScrollBar = null;
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, legendBox.m_verticalScrollBar);
                m_owner.m_actionedScrollBar = null;
            }
        }

        protected void HandleVerticalScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listVerticalScrollBars != null)
                {
                    int numItems = m_owner.m_listVerticalScrollBars.Count;
                    var listScrollBars = m_owner.m_listVerticalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, listScrollBars[i]);
                    }

                    m_owner.m_actionedScrollBar = null;
                }
            }
        }
        protected virtual bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            m_pnMouseClickedCoord = new PointInt(chart.m_iMouseX, chart.m_iMouseY);
            return false;
        }

        protected bool HandleHorizontalScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listHorizontalScrollBars != null)
                {
                    int numItems = m_owner.m_listHorizontalScrollBars.Count;
                    var listScrollBars = m_owner.m_listHorizontalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        HorizontalScrollBar item = listScrollBars[i];

                        if (item.m_bMouseInteraction)
                        {
                            item.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
                            if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                            {
                                m_mouseObject.Item = item;

                                return true;
                            }
                        }
                    }
                    // The actioned bar is cleared only when no bar claimed the click. If one did,
                    // the method returns early and keeps it.
                    m_owner.m_actionedScrollBar = null;
                }
            }
            return false;
        }

        protected bool HandleMouseClickedOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            bool mouseItemSetOnScrollBar = false;

            // The horizontal bar takes precedence. The vertical bar is tried only if the
            // horizontal one stays idle.
            if (legendBox.m_horizontalScrollBar != null)
            {
                if (legendBox.m_horizontalScrollBar.m_bMouseInteraction)
                {
                    legendBox.m_horizontalScrollBar.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
                    if (legendBox.m_horizontalScrollBar.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        m_mouseObject.Item = legendBox.m_horizontalScrollBar;

                        mouseItemSetOnScrollBar = true;
                    }
                    else
                    {
                        m_owner.m_actionedScrollBar = null;
                    }
                }
            }

            if (mouseItemSetOnScrollBar)
            {
                return true;
            }

            if (legendBox.m_verticalScrollBar != null)
            {
                if (legendBox.m_verticalScrollBar.m_bMouseInteraction)
                {
                    legendBox.m_verticalScrollBar.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
                    if (legendBox.m_verticalScrollBar.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        m_mouseObject.Item = legendBox.m_verticalScrollBar;

                        mouseItemSetOnScrollBar = true;
                    }
                }
                else
                {
                    m_owner.m_actionedScrollBar = null;
                }
            }

            if (mouseItemSetOnScrollBar)
            {
                return true;
            }

            return false;
        }

        protected bool HandleVerticalScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (OwnerNode != null)
            {
                if (m_owner.m_listVerticalScrollBars != null)
                {
                    int numItems = m_owner.m_listVerticalScrollBars.Count;
                    var listScrollBars = m_owner.m_listVerticalScrollBars;
                    for (int i = numItems - 1; i >= 0; i--)
                    {
                        VerticalScrollBar item = listScrollBars[i];

                        if (item.m_bMouseInteraction)
                        {
                            item.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, bIsOutsideGraphArea, false);
                            if (item.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                            {
                                m_mouseObject.Item = item;

                                return true;
                            }
                        }
                    }
                    m_owner.m_actionedScrollBar = null;
                }
            }
            return false;
        }
        protected virtual bool MouseDoubleClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // By default a double click is handled exactly like a single click.
            return MouseClicked(eventArguments, eventType, chart);
        }
        internal virtual bool MouseScrolled(MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            // Not called: the wheel goes to ZFC, the step the views override.
            return false;
        }

        #endregion

        #region --- Utilities ---

        /// <summary>
        /// Set object element to idle mouse state
        /// </summary>
        /// <param name="mib">LightningChart mouse interactive object</param>
        protected static void SetMousedItemToIdle(MouseItemBase mib)
        {
            if (mib != null)
            {
                // The previous state is kept only when there is a real transition, so an item that
                // is already idle does not overwrite its remembered prior state.
                if (mib.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    mib.m_mouseStatePrevious = mib.m_mouseState;
                    mib.m_mouseState = MouseItemBase.ObjectMouseState.Idle;
                }

                // The changed flag is always set so that the next pass repaints the item without
                // hover styling.
                mib.bMouseStateChangedWithAction = true;

                if (mib is Axes.AxisXYBase)
                {
                    ((Axes.AxisXYBase)mib).ScrollBarState = Axes.AxisXYBase.ScrollBarBtnState.Normal;
                    ((Axes.AxisXYBase)mib).MouseState = Axes.AxisXYBase.MouseObjectState.Idle;
                }
                else if (mib is Axes.Axis3DBase)
                {
                    ((Axes.Axis3DBase)mib).m_side1HandleState = Axes.Axis3DBase.Side1HandleState.Normal;
                    ((Axes.Axis3DBase)mib).m_side2HandleState = Axes.Axis3DBase.Side2HandleState.Normal;
                    ((Axes.Axis3DBase)mib).mouse_outside = true;
                }
                else if (mib is AnnotationBase)
                {
                    ((AnnotationBase)mib).bMouseStateChangedWithAction = true;
                }
                else if (mib is Band)
                {
                    ((Band)mib).m_bDragPointOver = false;
                }
                else if (mib is SeriesBaseXY)
                {
                    ((SeriesBaseXY)mib).SetDirty(false);
                }
            }
        }

        /// <summary>
        /// Forced release of every mouse reference. The last move is set to Int32.MinValue so that
        /// the next real move never counts as a repeat.
        /// </summary>
        internal virtual void IdleMouseReleaseTimerTick()
        {
            if (m_mouseObject != null)
            {
                if (m_mouseObject.Item is MouseItemBase)
                {
                    var mib = (MouseItemBase)m_mouseObject.Item;
                    SetMousedItemToIdle(mib);
                    mib.CheckLegendBoxScrollBarStateChange();
                    m_mouseObject.Item = null;
                }
            }

            m_pnLastMouseMove = new PointInt(Int32.MinValue, Int32.MinValue);

            SetMousedItemToIdle(m_ObjectUnderMouse as MouseItemBase);
            SetMousedItemToIdle(m_mouseClickedItem);
            SetMousedItemToIdle(m_mouseDownItem);

            m_ObjectUnderMouse = null;
            m_mouseClickedItem = null;
            m_mouseDownItem = null;
        }
        #endregion

        /// <summary>
        /// Reorders the annotation list of the given view. The list order defines the stacking,
        /// with the end of the list drawn in front. Views of other types, and children that are not
        /// in the list, are left unchanged.
        /// </summary>
        internal void ChangeChildOrder(AnnotationBase mibChild, string Action, ViewBase mv)
        {
            List<AnnotationBase> collAnnotations = null;
            int Index;

            if (mv is ViewXY.ViewXY)
            {
                ViewXY.ViewXY viewXY = mv as ViewXY.ViewXY;
                // In XY and Pie3D a null list is treated as empty. The polar and 3D branches
                // assume their list exists.
                int count = viewXY.m_listAnnotations != null ? viewXY.m_listAnnotations.Count : 0;
                collAnnotations = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    collAnnotations.Add(viewXY.m_listAnnotations[i]);
                }
            }
            else if (mv is ViewPolarBase)
            {
                ViewPolarBase viewPolar = mv as ViewPolarBase;
                int count = viewPolar.m_listAnnotations.Count;
                collAnnotations = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    collAnnotations.Add(viewPolar.m_listAnnotations[i]);
                }
            }
            else if (mv is View3D.View3D)
            {
                View3D.View3D view3D = mv as View3D.View3D;
                var count = view3D.m_listAnnotations.Count;
                collAnnotations = new List<AnnotationBase>(count);

                for (int i = 0; i < count; i++)
                {
                    collAnnotations.Add(view3D.m_listAnnotations[i]);
                }
            }
            else if (mv is ViewPie3D.ViewPie3D)
            {
                ViewPie3D.ViewPie3D viewPie3D = mv as ViewPie3D.ViewPie3D;
                var count = viewPie3D.m_listAnnotations != null ? viewPie3D.m_listAnnotations.Count : 0;
                collAnnotations = new List<AnnotationBase>(count);

                for (int i = 0; i < count; i++)
                {
                    collAnnotations.Add(viewPie3D.m_listAnnotations[i]);
                }
            }

            if (collAnnotations == null)
            {
                return;
            }

            Index = collAnnotations.IndexOf(mibChild);

            if (Index < 0)
            {
                return;
            }

            // Actions are compared by their enum names. BringToFront moves the child to the end,
            // and MoveFront and MoveBack swap it with a neighbour. SendToBack moves it to index 0.
            // At either end of the list, the matching action leaves the order unchanged.
            if (Action == OrderChangeAction.BringToFront.ToString())
            {
                collAnnotations.RemoveAt(Index);
                collAnnotations.Add(mibChild);
            }
            else if (Action == OrderChangeAction.MoveBack.ToString())
            {
                if (Index > 0)
                {
                    collAnnotations.RemoveAt(Index);
                    collAnnotations.Insert(Index - 1, mibChild);
                }
            }
            else if (Action == OrderChangeAction.MoveFront.ToString())
            {
                if (Index < collAnnotations.Count - 1)
                {
                    collAnnotations.RemoveAt(Index);
                    collAnnotations.Insert(Index + 1, mibChild);
                }
            }
            else if (Action == OrderChangeAction.SendToBack.ToString() && Index > 0)
            {
                collAnnotations.RemoveAt(Index);
                collAnnotations.Insert(0, mibChild);
            }

            // The view's list is cleared and filled again in the new order. The items are cast
            // back to the view's own annotation type. An item of another type is added as null.
            if (mv is ViewXY.ViewXY)
            {
                ViewXY.ViewXY viewXY = mv as ViewXY.ViewXY;
                if (viewXY.m_listAnnotations != null)
                {
                    viewXY.m_listAnnotations.Clear();
                }

                int count = collAnnotations.Count;
                for (int i = 0; i < count; i++)
                {
                    viewXY.m_listAnnotations.Add(collAnnotations[i] as AnnotationXY);
                }
            }
            else if (mv is ViewPolarBase)
            {
                ViewPolarBase viewPolar = mv as ViewPolarBase;
                viewPolar.m_listAnnotations.Clear();
                int count = collAnnotations.Count;
                for (int i = 0; i < count; i++)
                {
                    viewPolar.m_listAnnotations.Add(collAnnotations[i] as AnnotationPolar);
                }
            }
            else if (mv is View3D.View3D)
            {
                View3D.View3D view3D = mv as View3D.View3D;
                view3D.m_listAnnotations.Clear();
                int count = collAnnotations.Count;
                for (int i = 0; i < count; i++)
                {
                    view3D.m_listAnnotations.Add(collAnnotations[i] as Annotations.Annotation3D);
                }
            }
            else if (mv is ViewPie3D.ViewPie3D)
            {
                ViewPie3D.ViewPie3D viewPie3D = mv as ViewPie3D.ViewPie3D;

                if (viewPie3D.m_listAnnotations != null)
                {
                    viewPie3D.m_listAnnotations.Clear();
                }

                var count = collAnnotations.Count;
                for (int i = 0; i < count; i++)
                {
                    viewPie3D.m_listAnnotations.Add(collAnnotations[i] as Annotations.Annotation3DPie);
                }
            }
        }

        #region - Notification handling -
        /// <summary>
        /// Called when child object changes
        /// </summary>
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            ViewBaseNotification(this, sender, 0, "");
        }
        #endregion

        #region - LegendBox handling -
#if LEGEND_ORGANIZER // the other build's legend entry measuring, on its entry record LegendEntryLayout; nothing calls it in this build (its legend layouts measure entries in A.LegendBoxLayoutXY and the views)

        /// <summary>
        /// The entry is widened to fit: 4 of padding, an optional checkbox with its margins plus 4,
        /// an optional icon plus 4, then the text plus 4. For example, a 50 pixel caption with a 10
        /// pixel checkbox, a margin of 2 and no icon needs 4 + 18 + 54 = 76. The width only ever
        /// grows. The measured text size is returned.
        /// </summary>
        internal static Rectangle MakeLegendBoxContentWidth(LightningChartUltimate.MeasureTextHandler measuretext, LegendBoxBase legend, LegendEntryLayout srcEntry, string capStr)
        {
            Rectangle sz = measuretext(capStr, srcEntry.m_titleFont);
            int nMinReqWidth = 4; //4 from begin and end

            if (legend.m_bShowCheckboxes)
            {
                nMinReqWidth += legend.RadioButtonSize + legend.CheckBoxMargin * 2 + 4; //because 4 between checkbox and icon
            }

            if (legend.m_bShowIcons)
            {
                nMinReqWidth += legend.IconWidth + 4;
            }

            nMinReqWidth += sz.Width + 4;

            if (srcEntry.m_iWidth < nMinReqWidth)
            {
                srcEntry.m_iWidth = nMinReqWidth;
            }
            return sz;
        }

        /// <summary>
        /// Increments the auto-adjust counter. The value width grows to fit the measured text and
        /// never shrinks. The flag is always set, even when nothing grew.
        /// </summary>
        internal static void MakeLegendBoxContentHeight(LightningChartUltimate.MeasureTextHandler measuretext, string capStr, LegendEntryLayout srcEntry, ref bool bEntryAutoAdjustedAndReqMoreHeight, ref int totalEntriesAutoAdjusted)
        {
            totalEntriesAutoAdjusted++;
            Rectangle sz = measuretext(capStr, srcEntry.m_valueFont);
            if (sz.Width > srcEntry.m_iValueWidth)
            {
                srcEntry.m_iValueWidth = sz.Width;
            }

            bEntryAutoAdjustedAndReqMoreHeight = true;
        }
#endif
        #endregion

        #region Private methods

        /// <summary>
        /// Sets sum of left, right, top and botom margins.
        /// </summary>
        /// <param name="AutoAdjustLeftRight"></param>
        /// <param name="AutoAdjustTopBottom"></param>
        internal void X_SetMargins(int AutoAdjustLeftRight, int AutoAdjustTopBottom, LegendBoxBase legend)
        {
            // Invisible legends leave the margins untouched. Otherwise all four margins are reset
            // first, and only the sides facing the legend position get the given amounts.
            if (!legend.m_bVisible)
            {
                return;
            }

            m_iMarginLeft = 0;
            m_iMarginTop = 0;
            m_iMarginRight = 0;
            m_iMarginBottom = 0;

            switch (legend.m_position)
            {
                case LegendBoxPosition.TopLeft:
                    m_iMarginLeft = AutoAdjustLeftRight;
                    m_iMarginTop = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.TopCenter:
                    m_iMarginTop = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.TopRight:
                    m_iMarginRight = AutoAdjustLeftRight;
                    m_iMarginTop = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.BottomLeft:
                    m_iMarginLeft = AutoAdjustLeftRight;
                    m_iMarginBottom = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.BottomCenter:
                    m_iMarginBottom = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.BottomRight:
                    m_iMarginRight = AutoAdjustLeftRight;
                    m_iMarginBottom = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.LeftCenter:
                    m_iMarginLeft = AutoAdjustLeftRight;
                    break;
                case LegendBoxPosition.RightCenter:
                    m_iMarginRight = AutoAdjustLeftRight;
                    break;
                case LegendBoxPosition.GraphTopLeft:
                case LegendBoxPosition.GraphTopCenter:
                case LegendBoxPosition.GraphTopRight:
                    m_iMarginTop = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.GraphBottomLeft:
                case LegendBoxPosition.GraphBottomCenter:
                case LegendBoxPosition.GraphBottomRight:
                    m_iMarginBottom = AutoAdjustTopBottom;
                    break;
                case LegendBoxPosition.GraphLeftMarginCenter:
                    m_iMarginLeft = AutoAdjustLeftRight;
                    break;
                case LegendBoxPosition.GraphRightMarginCenter:
                    m_iMarginRight = AutoAdjustLeftRight;
                    break;

            }

            // Rebuilt before HandleMarginsChanged, because BS is derived from this Padding. The
            // margins are given directly in pixels, with no DPI scaling, no clamping and no change
            // notification.
            m_margins = new Padding(m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom);
            HandleMarginsChanged();
        }

        #endregion
    }
}
