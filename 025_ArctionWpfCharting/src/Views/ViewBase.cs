/*
 * ViewBase is the abstract base of the chart's views. It keeps the view's margins as pixel
 * integers and as a Thickness, derives the outer margin rectangle and its centre from the view
 * size, and raises MarginsChanged when the margin fields differ from the last values it reported.
 * HandleMouseEvents is the main mouse path: it sends each event by type to MouseMoved, MouseDown,
 * MouseUp, MouseClicked or MouseDoubleClicked, which the views override and which record the hit
 * item in m_moMouseObject. It then sets the cursor, returns earlier items to Idle, raises their
 * mouse actions and asks for a repaint. The mouse object and the cached text draw items are
 * rebuilt by MakeTransient on construction and around deserialization, and freed in Dispose.
 */
using Arction.Wpf.Charting.SeriesXY;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesRound;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingEngine;
using System.Windows.Controls.Primitives;
using RD = Arction.RenderingDefinitions;
using RE = Arction.RenderingEngine;

namespace Arction.Wpf.Charting.Views
{
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [DescriptionAttribute("View base class.")]
    public abstract partial class ViewBase : ChartNode, IEngineDependentResources
    {
        /// <summary>
        /// Shared by all views. Each constructor copies the current value into m_iViewID and then
        /// increments it, so views built one after another get ids 0, 1, 2 and so on.
        /// </summary>
        private static int S_ViewBasesCount = 0;
        /// <summary>
        /// Default margins in pixels: left 80, top 30, right 30, bottom 60. Both the current and
        /// the "old" margin fields start from these values, so CheckMarginChanges raises nothing
        /// until something changes a margin.
        /// </summary>
        protected static Thickness cMargins = new Thickness(80, 30, 30, 60);

        /// <summary>
        /// Set only by UIResized: the given width and height when a chart is attached, (-1, -1)
        /// otherwise. It stays (0, 0) until the first resize, and CalcMarginEffects reads it
        /// through ViewSize.
        /// </summary>
        [NonSerialized]
        private PointFloat m_ptfViewSize = new PointFloat(0, 0);
        [NonSerialized]
        internal RectangleF m_rectfInnerMarginArea;
        /// <summary>
        /// The area inside the margins, rebuilt by CalcMarginEffects from m_margins and the view
        /// size. It is not serialized because it is always derived.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_rectfOuterMarginArea;
        /// <summary>
        /// Centre of m_rectfOuterMarginArea, recomputed together with it in CalcMarginEffects.
        /// </summary>
        [NonSerialized]
        protected PointFloat m_pfMarginCenter = new PointFloat();
        /// <summary>
        /// Backing delegate for MarginsChanged. Because it is not serialized, a deserialized view
        /// starts with no handlers attached.
        /// </summary>
        [NonSerialized]
        private MarginsChangedEventHandler m_delegateMarginsChanged;

        /// <summary>
        /// Margins as a Thickness in pixels. CalcMarginEffects reads this and not the integer
        /// fields, so any code that writes the integer margins must rebuild it, as SetMargins and
        /// the Margins setter do.
        /// </summary>
        internal Thickness m_margins = cMargins;
        /// <summary>
        /// Internal variables to spped up code.
        /// </summary>
        internal int m_iMarginLeft = (int)cMargins.Left,
            m_iMarginRight = (int)cMargins.Right,
            m_iMarginTop = (int)cMargins.Top,
            m_iMarginBottom = (int)cMargins.Bottom,

            m_iOldMarginLeft = (int)cMargins.Left,
            m_iOldMarginRight = (int)cMargins.Right,
            m_iOldMarginTop = (int)cMargins.Top,
            m_iOldMarginBottom = (int)cMargins.Bottom;

        // Vars
        internal int m_iViewID = -1;
        internal bool m_bAutoSizeMargins;
        /// <summary>
        /// Border drawn along the margin rectangle by DrawBorder, which reads it without a null
        /// check. It must therefore be assigned before DrawBorder runs, and Dispose frees it.
        /// </summary>
        internal ThinBorder m_tbMarginBorder;
        internal string m_DebugString = "";

        /// <summary>
        /// Last position seen by MoveOnSameCoordinate. SetAllMousedItemsToIdle sets it to
        /// int.MinValue so that the next move never counts as a repeat.
        /// </summary>
        internal PointInt m_pnLastMouseMove = new PointInt(-1, -1);
        internal PointInt m_pnPrevMouseMove = new PointInt(-1, -1);
        /// <summary>
        /// Number of consecutive MoveOnSameCoordinate calls at the same position. A move to another
        /// position resets it to 0.
        /// </summary>
        internal int m_iCountOfOnMouseMoveCoordOnSameLocation;
        /// <summary>
        /// Written by the base MouseDown from the chart's mouse coordinates, so overrides that call
        /// the base get the press position recorded.
        /// </summary>
        internal PointInt m_pnMouseDownCoord = new PointInt();
        /// <summary>
        /// Written by the base MouseClicked from the chart's mouse coordinates.
        /// </summary>
        internal PointInt m_pnMouseClickedCoord = new PointInt();
        [NonSerialized]
        internal object m_moActiveObject;
        [NonSerialized]
        internal MouseItemBase m_mibMouseDownObject;
        [NonSerialized]
        internal MouseItemBase m_mibMouseUpObject;
        [NonSerialized]
        internal MouseObject m_moMouseObject = new MouseObject();
        [NonSerialized]
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listCachedBatchTextDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(50);

        /// <summary>
        /// Result of MouseOverGraph at the start of each HandleMouseEvents call. The base
        /// MouseOverGraph always answers false.
        /// </summary>
        protected bool m_bMouseIsOverGraph = false;

        /// <summary>
        /// The field initializers have already created a mouse object and a text list, so
        /// MakeTransient disposes those and makes fresh ones. The id is taken before that.
        /// </summary>
        protected ViewBase()
        {
            m_iViewID = S_ViewBasesCount++;
            MakeTransient();
        }

        /// <summary>
        /// Same as the parameterless constructor, with the owner chart handed to ChartNode first.
        /// </summary>
        public ViewBase(LightningChart owner)
            : base(owner)
        {
            m_iViewID = S_ViewBasesCount++;
            MakeTransient();
        }

        #region Public properties
        /// <summary>
        /// The add and remove accessors only combine into the backing delegate. The event is raised
        /// from CheckMarginChanges alone.
        /// </summary>
        [Description("Margins changed.")]
        [Category("Chart")]
        public event MarginsChangedEventHandler MarginsChanged
        {
            add { m_delegateMarginsChanged += value; }
            remove { m_delegateMarginsChanged -= value; }
        }
        #endregion


        /// <summary>
        /// Returns zoom padding for specified view
        /// </summary>
        /// <returns></returns>
        protected abstract Thickness GetZoomPadding();

        #region Margin changed

        /// <summary>
        /// Check if margins have been changed manually
        /// </summary>
        internal void CheckMarginChanges()
        {
            // Compares each current margin with the last reported one, and any difference raises a
            // single event carrying all four old/new pairs. Example: left goes from 80 to 100; the
            // handler sees NewMarginLeft 100 and OldMarginLeft 80, the old field becomes 100, and
            // a second call raises nothing.
            if (m_iOldMarginLeft != m_iMarginLeft ||
                m_iOldMarginTop != m_iMarginTop ||
                m_iOldMarginRight != m_iMarginRight ||
                m_iOldMarginBottom != m_iMarginBottom)
            {
                if (m_delegateMarginsChanged != null)
                {
                    MarginsChangedEventArgs args = new MarginsChangedEventArgs
                    {
                        NewMarginLeft = m_iMarginLeft,
                        OldMarginLeft = m_iOldMarginLeft,
                        NewMarginTop = m_iMarginTop,
                        OldMarginTop = m_iOldMarginTop,
                        NewMarginBottom = m_iMarginBottom,
                        OldMarginBottom = m_iOldMarginBottom,
                        NewMarginRight = m_iMarginRight,
                        OldMarginRight = m_iOldMarginRight
                    };

                    // Handlers run synchronously, before the old values are updated. Inside a
                    // handler the old fields therefore still hold the previous margins.
                    m_delegateMarginsChanged(this, args);
                }
                // The old values advance even when nobody is subscribed, so a handler added later
                // only hears of changes made after it subscribed.
                m_iOldMarginLeft = m_iMarginLeft;
                m_iOldMarginTop = m_iMarginTop;
                m_iOldMarginRight = m_iMarginRight;
                m_iOldMarginBottom = m_iMarginBottom;
            }
        }

        /// <summary>
        /// Notify view that view size has changed.
        /// </summary>
        internal void NotifyViewSizeChanged()
        {
            // Only the margin rectangle is recomputed, from whatever ViewSize currently holds.
            // UIResized must already have stored the new size.
            CalcMarginEffects();
        }

        /// <summary>
        /// Order matters: the graph is resized and laid out by the view's overrides first, then the
        /// margin rectangle and centre are recomputed from m_margins.
        /// </summary>
        protected virtual void HandleMarginsChanged()
        {
            ResizeGraph(false);
            UpdateGraphLayout();
            CalcMarginEffects();
        }

        /// <summary>
        /// Owned objects are disposed only on the disposing path. The references are cleared on
        /// both paths, so a second Dispose finds nulls and skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_moMouseObject != null)
                {
                    m_moMouseObject.Dispose();
                }

                if (m_listCachedBatchTextDrawItems != null)
                {
                    m_listCachedBatchTextDrawItems.Dispose();
                }

                if (m_tbMarginBorder != null)
                {
                    m_tbMarginBorder.Dispose();
                }
            }

            m_tbMarginBorder = null;
            m_listCachedBatchTextDrawItems = null;
            m_mibMouseDownObject = null;
            m_mibMouseUpObject = null;
            m_moMouseObject = null; // this is crucial that it is set to null, otherwise Select annotation bug appears sometimes
            m_moActiveObject = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws the margin rectangle as four separate segments, two points per segment, using the
        /// border colour. The right and bottom edges sit one pixel inside: with a chart width of
        /// 800 and a right margin of 30, the right edge is at x = 769.
        /// </summary>
        internal void DrawBorder()
        {
            if (m_tbMarginBorder.HasColor())
            {
                // Takes the chart's pixel size, not ViewSize, so the border follows the whole
                // control.
                int width = m_chart.m_iChartWidth;
                int height = m_chart.m_iChartHeight;

                // Anti-aliasing is turned off for the one-pixel border and always turned back on
                // afterwards, whatever its state was before.
                m_chart.m_rd.EnableAntiAlias(false);
                DrawData dataLine = m_chart.m_rd.MakeLineDrawData(new RD.PointFloat[]
                    {
                        new RD.PointFloat(m_iMarginLeft, m_iMarginTop),
                        new RD.PointFloat(width - m_iMarginRight - 1, m_iMarginTop),

                        new RD.PointFloat(width - m_iMarginRight - 1, m_iMarginTop),
                        new RD.PointFloat(width - m_iMarginRight - 1, height - m_iMarginBottom - 1),

                        new RD.PointFloat(width - m_iMarginRight - 1, height - m_iMarginBottom - 1),
                        new RD.PointFloat(m_iMarginLeft, height - m_iMarginBottom - 1),

                        new RD.PointFloat(m_iMarginLeft, height - m_iMarginBottom - 1),
                        new RD.PointFloat(m_iMarginLeft, m_iMarginTop)
                    },
                    true, 1, LinePattern.Solid, 1, LineAntialias.Default, this.m_tbMarginBorder.m_Color.ToArgb(), LineJointMitering.Default, false, false);
                m_chart.m_rd.DrawWithDrawData(dataLine);
                // The draw data is built for this single call and freed at once after drawing.
                dataLine.Dispose();
                m_chart.m_rd.EnableAntiAlias(true);
            }
        }
        #endregion

        #region Version 2.3.0
        #region Serialization

        /// <summary>
        /// Runs after the fields are filled and calls the virtual HandleDeserialization. Its base
        /// calls MakeTransient again, so the transient objects are fresh after deserialization too.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            HandleDeserialization();
        }
        #endregion

        /// <summary>
        /// Fields marked NonSerialized come back null. Rebuilding the mouse object and text list
        /// before the fields are filled means the view never has them missing; MakeTransient's null
        /// checks allow this.
        /// </summary>
        [OnDeserializing()]
        internal void SetValuesOnDeserializing(StreamingContext context)
        {
            MakeTransient();
        }

        /// <summary>
        /// Explicit interface member that forwards into the virtual chain
        /// RenderingEngineOptionsChanged → HandleRenderingEngineOptionsChanged. The last step does
        /// nothing in the base.
        /// </summary>
        void IEngineDependentResources.RenderingEngineOptionsChanged()
        {
            RenderingEngineOptionsChanged();
        }

        internal virtual void RenderingEngineOptionsChanged()
        {
            HandleRenderingEngineOptionsChanged();
        }

        internal virtual void HandleRenderingEngineOptionsChanged()
        {
            // skip
        }

        #endregion

        #region Initialization
        /// <summary>
        /// The base only rebuilds the transient objects; the views override it to do more after
        /// deserialization.
        /// </summary>
        protected virtual void HandleDeserialization()
        {
            MakeTransient();
        }

        /// <summary>
        /// Disposes any existing mouse object and list before replacing them. This matters because
        /// the method runs from constructors, OnDeserializing and HandleDeserialization, sometimes
        /// more than once on the same view.
        /// </summary>
        internal virtual void MakeTransient()
        {
            if (m_moMouseObject != null)
            {
                m_moMouseObject.Dispose();
            }
            m_moMouseObject = new MouseObject();
            if (m_listCachedBatchTextDrawItems != null)
            {
                m_listCachedBatchTextDrawItems.Dispose();
            }
            m_listCachedBatchTextDrawItems = new List<BatchTextDrawItem>(); // initialize
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets View's owner chart.
        /// </summary>
        [Browsable(false)]
        public LightningChart OwnerChart
        {
            // Returns m_chart held by ChartNode. It can be null when the view has no chart.
            get { return m_chart; }
        }

        /// <summary>
        /// Gets View acutal size.
        /// </summary>
        internal PointFloat ViewSize
        {
            [DebuggerStepThrough()]
            get { return m_ptfViewSize; }
        }

        #endregion


        /// <summary>
        /// Without a chart the size becomes (-1, -1), and the following CalcMarginEffects then
        /// gives the margin rectangle a negative width and height.
        /// </summary>
        internal virtual void UIResized(int iWidth, int iHeight)
        {
            if (m_chart != null)
            {
                m_ptfViewSize = new PointFloat(iWidth, iHeight);
            }
            else
            {
                m_ptfViewSize = new PointFloat(-1, -1);
            }

            CalcMarginEffects();
        }

        /// <summary>
        /// Hit test for the graph area. HandleMouseEvents stores its result in m_bMouseIsOverGraph,
        /// and views with a graph area override it.
        /// </summary>
        protected virtual bool MouseOverGraph(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Called by HandleMarginsChanged after ResizeGraph and before the margin rectangle is
        /// recomputed.
        /// </summary>
        internal abstract void UpdateGraphLayout();

        // The owner node (the chart) under the name the mouse code gives it.
        internal object m_owner
        {
            // Returns ChartNode's owner. Mouse handlers and the scroll-bar helpers return early
            // when it is null.
            get { return owner; }
        }

        // The change notice under the name the mouse code gives it.
        internal void Invalidate(object sender, object source, uint flags, string param)
        {
            // Passes its four arguments on unchanged to SDC.
            SDC(sender, source, flags, param);
        }

        /// <summary>
        /// The item the mouse acts on (025's RUB; the XY view's m_activeMouseItem): m_moMouseObject.
        /// </summary>
        internal MouseObject RUB
        {
            // The same object as m_moMouseObject; it is null after Dispose.
            get { return m_moMouseObject; }
        }

        /// <summary>
        /// Another name for RUB, returning the same object.
        /// </summary>
        internal MouseObject m_activeMouseItem
        {
            get { return RUB; }
        }

        internal MouseObject m_mouseItem
        {
            // Another name for RUB, returning the same object.
            get { return RUB; }
        }

        /// <summary>
        /// Where the mouse is, in the chart's coordinates: the chart's m_iMouseX/m_iMouseY, which the mouse motion
        /// writes on moves and releases (a press writes the down position), as the legend entries' hover test reads it.
        /// </summary>
        internal System.Drawing.Point m_MouseLocationWhenButtonUp
        {
            // A new Point is built on every read from the chart's current mouse fields, so the
            // chart must be attached.
            get { return new System.Drawing.Point(m_chart.m_iMouseX, m_chart.m_iMouseY); }
        }

        // Steps of the chart's frame that each view takes part in, written from the views that override them:
        // the base does nothing, or answers that nothing was done.

        /// <summary>
        /// Drops the series' cached draw data.
        /// </summary>
        internal virtual void AHC()
        {
            // A view with series overrides this; the base has none.
        }

        /// <summary>
        /// Drops the axes' cached draw data.
        /// </summary>
        internal virtual void YGC()
        {
            // A view with axes overrides this; the base has none.
        }

        /// <summary>
        /// Frees the view's draw data (all of it with disposeAll).
        /// </summary>
        internal virtual void ZGC(bool disposeAll = false)
        {
            // The view's own cached texts; the views with series and axes free theirs in their overrides.
            ExtensionsClass.ClearAndDispose(m_listCachedBatchTextDrawItems);
        }

        /// <summary>
        /// The control's size changed.
        /// </summary>
        internal virtual void OnSizeChangedLocal()
        {
            // The texts cached for the old size are dropped; the views lay themselves out again in their overrides.
            ExtensionsClass.ClearAndDispose(m_listCachedBatchTextDrawItems);
        }

        /// <summary>
        /// Disposes the objects the view created.
        /// </summary>
        internal virtual void DisposeViewObjects()
        {
            // The objects every view makes: the mouse object and the cached texts.
            if (m_moMouseObject != null)
            {
                // Unlike Dispose, the mouse object is recreated at once, so m_moMouseObject is
                // never null afterwards. The text list is emptied but kept.
                m_moMouseObject.Dispose();
            }
            m_moMouseObject = new MouseObject();
            ExtensionsClass.ClearAndDispose(m_listCachedBatchTextDrawItems);
        }

        /// <summary>
        /// A property of the view changed.
        /// </summary>
        internal virtual void InvokePropertyChanged()
        {
            // The change is passed to the chart, which draws again.
            Invalidate(this, this, 0u, "");
        }

        /// <summary>
        /// Handles the mouse wheel; true when the view used it.
        /// </summary>
        internal virtual bool OnMouseWheel(MouseWheelEventArgs ev, LightningChart chart)
        {
            // The view's wheel handling (HandleMouseWheel, which the views override under either name).
            return HandleMouseWheel(ev, chart);
        }

        /// <summary>
        /// Prepares the view for painting a viewport of the given size.
        /// </summary>
        internal virtual void ViewPreparePaintBase(int iVPWidth, int iVPHeight)
        {
            // A viewport of another size than the last one painted: the view takes the new size first.
            if (iVPWidth != m_iPreparedViewportWidth || iVPHeight != m_iPreparedViewportHeight)
            {
                // The size is stored before OnSizeChangedLocal runs. Both fields start at -1, so
                // the first call always runs it. Example: 800×600 runs it once, a later 800×600
                // call does nothing, and 800×601 runs it again.
                m_iPreparedViewportWidth = iVPWidth;
                m_iPreparedViewportHeight = iVPHeight;
                OnSizeChangedLocal();
            }
        }

        /// <summary>The viewport size the view was last prepared to paint.</summary>
        private int m_iPreparedViewportWidth = -1;
        /// <summary>
        /// -1 means no viewport has been prepared yet, so any real size differs from it.
        /// </summary>
        private int m_iPreparedViewportHeight = -1;

        /// <summary>
        /// HandleMarginsChanged calls it with false.
        /// </summary>
        internal abstract void ResizeGraph(bool bImmediate = false);

        /// <summary>
        /// Rectangle = left and top margins as the location, and view size minus both opposite
        /// margins as the size; nothing is clamped. Example: an 800×600 view with the default
        /// margins gives (80, 30, 690, 510) and a centre of (425, 285), i.e. half the size plus the
        /// top-left corner.
        /// </summary>
        protected virtual void CalcMarginEffects()
        {
            m_rectfOuterMarginArea = new RectangleF((float)m_margins.Left, (float)m_margins.Top, (float)(ViewSize.X - m_margins.Right - m_margins.Left), (float)(ViewSize.Y - m_margins.Bottom - m_margins.Top));
            m_pfMarginCenter = (m_rectfOuterMarginArea.ToSize() / 2) + m_rectfOuterMarginArea.ToLocation();
        }

        /// <summary>
        /// Processes mouse events originally from UI element, annotation dragging, InstantMouseX/Y objects
        /// Also sets chart cursor.
        /// </summary>
        /// <param name="eventArguments"></param>
        /// <param name="eventType"></param>
        /// <param name="chart"></param>
        /// <returns></returns>
        internal virtual bool HandleMouseEvents(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            // When a chart exists and its m_hwAccelerationCallback is anything but Mouse, the
            // event is refused at once and no state changes. Without a chart this check is passed.
            if (ExtensionsClass.ObjectReferenceExists(m_chart) && m_chart.m_hwAccelerationCallback != LightningChart.HardwareAccelerationCallback.Mouse)
            {
                return false;
            }

            bool mousedObjectFound = false;

            // A view with no owner claims nothing.
            if (this.m_owner == null)
            {
                return mousedObjectFound;
            }

            // existedMovingObjects gathers whether this event needs a repaint. It starts from
            // IsMouseActiveObjectStillOver, which is false in the base.
            bool existedMovingObjects = IsMouseActiveObjectStillOver();
            m_moActiveObject = m_moMouseObject.Item;
            MouseItemBase tempMibActive, mousedItem, phi;
            bool zoomRefresh;
            ViewXY.ViewXY viewXY;
            MouseItemBase mibActive;
            LegendBoxBase lb;
            AnnotationBase annotation;
            LegendBoxBase legendBox = null;
            // The counter goes up here and back down before the repaint decision near the end. So
            // when that decision runs, a nonzero value means another call is still between these
            // two points.
            lock (m_chart.m_runtimeDataLock) // Protect changing of m_mouseMovingObject from other threads (like authors level events (MouseEvent)
            {
                m_chart.m_movingObjectTransitionCount++;
            }

            // During a move, the item from the previous event stays claimed only while it is
            // dragging, resizing, rotating or in one of the selecting states. Otherwise, and for
            // any item that is not a MouseItemBase, the claim is dropped so the hit test starts
            // fresh.
            if (m_moMouseObject.Item != null && eventType == MouseEventType.Moved)
            {
                MouseItemBase mib = m_moMouseObject.Item as MouseItemBase;
                if (mib != null)
                {
                    if (mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Drag
                        && mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Resize
                        && mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Rotate
                        && mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Selecting
                        && mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.ContextMenuSelecting
                        && mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting)
                    {
                        m_moMouseObject.Item = null;
                    }
                }
                else
                {
                    m_moMouseObject.Item = null;
                }
            }

            // Uses the chart's stored mouse position, not the event arguments.
            m_bMouseIsOverGraph = MouseOverGraph(chart.m_iMouseX, chart.m_iMouseY);
            // tempMibActive is the item that held the mouse before this event, and stays null when
            // that item was null or not a MouseItemBase.
            tempMibActive = m_moActiveObject as MouseItemBase;
            mousedItem = null;
            // zoomRefresh stays true except when a mouse-up ends a zoom or pan without a state
            // change.
            zoomRefresh = true;
            if (eventType == MouseEventType.Moved)
            {
                if (MouseMoved(eventArguments, eventType, chart))
                {
                    mousedObjectFound = true;
                    if (m_moMouseObject.Item is MouseItemBase)
                    {
                        mibActive = m_moMouseObject.Item as MouseItemBase;
                        // An item that reports Idle after the move no longer counts as the active
                        // object. tempMibActive already kept the earlier value, so only later
                        // reads of the field in this call see null.
                        if (mibActive.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_moActiveObject = null;
                        }

                        mibActive.SetProperCursor();

                        if (mibActive.m_bOnMouseMoveRequireRefreshGraphics)
                        {
                            existedMovingObjects = true; // annotations etc. object
                        }
                    }
                }

                // While an XY zoom box is being drawn, a changed zoom/pan state also asks for a
                // repaint.
                if (m_chart.m_chartType == ActiveView.ViewXY)
                {
                    viewXY = m_chart.m_viewXY;
                    if (viewXY.ZoomPanState == View2D.AxesZoomPanStatus.ZoomBoxStart)
                    {
                        existedMovingObjects |= m_chart.m_viewXY.ZoomAndPanStateChanged;
                    }
                }
            }
            else if (eventType == MouseEventType.Down)
            {
                // The claim is cleared and the previous press object kept as the up object before
                // MouseDown may replace m_mibMouseDownObject.
                m_moMouseObject.Item = null;
                m_mibMouseUpObject = m_mibMouseDownObject; // This MouseUp object is just a temp.for fixing the MouseEvenFired=Down+Up bug, no longer used as m_mainMouseDownObject group
                if (MouseDown(eventArguments, eventType, chart))
                {
                    mousedObjectFound = true;
                    // MouseDown said it was handled but left no item. The previous press object
                    // goes Idle, an annotation loses its highlighted line sides, and the press
                    // object is forgotten. In XY a finished zoom box with a changed state asks for
                    // a repaint.
                    if (m_moMouseObject.Item == null)
                    {
                        SetMousedItemToIdle(m_mibMouseDownObject);
                        if (m_mibMouseDownObject is AnnotationBase)
                        {
                            (m_mibMouseDownObject as AnnotationBase).m_bDrawMouseHighlightLineSides = false;
                        }
                        m_mibMouseDownObject = null;
                        if (m_chart.m_chartType == ActiveView.ViewXY)
                        {
                            existedMovingObjects |= (m_chart.m_viewXY.ZoomPanState == View2D.AxesZoomPanStatus.ZoomBoxStop) && m_chart.m_viewXY.ZoomAndPanStateChanged;
                        }
                    }
                }
                else
                {
                    m_mibMouseDownObject = null;
                }
            }
            else if (eventType == MouseEventType.Up)
            {
                m_moMouseObject.Item = null;
                if (MouseUp(eventArguments, eventType, chart))
                {
                    mousedObjectFound = true;
                }
                else
                {
                    m_mibMouseDownObject = null;
                }

                // In XY, a release that ends a zoom or pan repaints only when the state changed.
                // ZoomPanState is always reset to None after any release.
                if (m_chart.m_chartType == ActiveView.ViewXY)
                {
                    viewXY = m_chart.m_viewXY;
                    if (viewXY.ZoomPanState == View2D.AxesZoomPanStatus.MouseUp)
                    {
                        existedMovingObjects = viewXY.ZoomAndPanStateChanged;
                        zoomRefresh = existedMovingObjects;
                    }
                    viewXY.ZoomPanState = View2D.AxesZoomPanStatus.None;
                }

                // Hook for the views; the base does nothing.
                UIElementMouseItemCleanUpProcess();
                // After release, an item that is now Idle gets its graphics refreshed. The static
                // Invalidate acts only on series and axes.
                if (m_moMouseObject.Item is MouseItemBase)
                {
                    phi = m_moMouseObject.Item as MouseItemBase;
                    if (phi.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        Invalidate(phi);
                    }
                }

                // The item that held the mouse before the release, if it differs from the new one
                // and is Idle, is refreshed as well.
                if (m_moActiveObject != m_moMouseObject.Item && m_moActiveObject is MouseItemBase)
                {
                    phi = m_moActiveObject as MouseItemBase;
                    if (phi.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        Invalidate(phi);
                    }
                }
            }
            else if (eventType == MouseEventType.Clicked)
            {
                // On a handled click, the claimed item (or null if it is not a MouseItemBase)
                // becomes the press object and keeps the click arguments for its own event.
                m_moMouseObject.Item = null;
                m_mibMouseUpObject = m_mibMouseDownObject;
                if (MouseClicked(eventArguments, eventType, chart))
                {
                    if (m_mibMouseDownObject != m_moMouseObject.Item)
                    {
                        m_mibMouseDownObject = m_moMouseObject.Item as MouseItemBase;
                    }

                    if (m_mibMouseDownObject != null)
                    {
                        m_mibMouseDownObject.m_eventArgsMouseClicked = eventArguments;
                    }

                    mousedObjectFound = true;
                }
                else
                {
                    m_mibMouseDownObject = null;
                }

                UIElementMouseItemCleanUpProcess();
            }
            else if (eventType == MouseEventType.DoubleClicked)
            {
                // Like the click path, except the press object is always replaced by the claimed
                // item. The base MouseDoubleClicked simply runs MouseClicked.
                m_moMouseObject.Item = null;
                m_mibMouseUpObject = m_mibMouseDownObject;
                if (MouseDoubleClicked(eventArguments, eventType, chart))
                {
                    m_mibMouseDownObject = m_moMouseObject.Item as MouseItemBase;
                    if (m_mibMouseDownObject != null)
                    {
                        m_mibMouseDownObject.m_eventArgsMouseClicked = eventArguments;
                    }

                    mousedObjectFound = true;
                }
                else
                {
                    m_mibMouseDownObject = null;
                }
            }
            else if (eventType == MouseEventType.WheelScrolled)
            {
                // The wheel only drops the claim here; the wheel itself is handled through
                // OnMouseWheel.
                m_moMouseObject.Item = null;
            }

            // A legend entry's title took the press, release, click or double click (its test named the title's item): the
            // legend box raises the series title's mouse event of this type once.
            legendBox = m_moMouseObject.Item as LegendBoxBase;
            if (legendBox != null && legendBox.m_titleSeries != null)
            {
                legendBox.RaiseSeriesTitleMouseEvent(eventType);
                legendBox.m_titleSeries = null;
            }

            // Balances the increment above, including for the early returns that follow.
            lock (m_chart.m_runtimeDataLock)
            {
                m_chart.m_movingObjectTransitionCount--;
            }

            if (mousedObjectFound)
            {
                // A legend box with an item-tree or drop-down toggle takes the event whole. It
                // repaints on anything but a plain move unless a repaint was already due, copies
                // its Handled flag to the event, and returns before the cursor, idle and
                // mouse-action steps.
                if (HandleLegendBoxTreeviewAndComboboxExpansionChanged(m_moMouseObject.Item, eventType))
                {
                    if (existedMovingObjects || eventType != MouseEventType.Moved)
                    {
                        Invalidate(this, this, 0x0U, "");
                    }

                    if (m_moMouseObject.Item is LegendBoxBase)
                    {
                        lb = m_moMouseObject.Item as LegendBoxBase;
                        eventArguments.Handled = lb.m_bMouseEventHandled;
                    }

                    return true;
                }

                // When the claimed item differs from the previous one, the previous item goes Idle
                // (its recorded previous state is forced to IdleMouseOver), its mouse-up process
                // is checked, and it is refreshed.
                mousedItem = m_moMouseObject.Item as MouseItemBase;
                if (mousedItem != null)
                {
                    if (tempMibActive != null && tempMibActive != mousedItem)
                    {
                        existedMovingObjects |= tempMibActive.m_bOnMouseMoveRequireRefreshGraphics;
                        if (tempMibActive.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
                        {
                            SetMousedItemToIdle(tempMibActive);
                            tempMibActive.m_oosPreviousState = MouseItemBase.ObjectMouseState.IdleMouseOver;
                        }

                        tempMibActive.CheckOnMouseUpProcess();
                        Invalidate(tempMibActive);
                    }

                    // Check annotation and axis OnMouseUp Process   RESET sizing/rotating flag
                    if (!mousedItem.CheckOnMouseUpProcess() && mousedItem is AnnotationBase)
                    {
                        // An annotation whose mouse-up check returned false and that is resizing
                        // or rotating tries to set its own cursor, but only on a press.
                        annotation = mousedItem as AnnotationBase;
                        if (annotation.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Resize
                            || annotation.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Rotate)
                        {
                            if (eventType == MouseEventType.Down)
                            {
                                annotation.AttemptToSetAnnotationProperCursor();
                            }
                        }
                    }

                    mousedItem.SetProperCursor();
                    // The claimed item is refreshed only if this event or the item itself asked
                    // for graphics to be refreshed.
                    existedMovingObjects |= mousedItem.m_bOnMouseMoveRequireRefreshGraphics;
                    if (existedMovingObjects)
                    {
                        Invalidate(mousedItem);
                    }
                }
                else if (m_moMouseObject.Item is MapItem)
                {
                    // For a map item, a repaint is needed only when the claim moved to a different
                    // item than at the start of the event.
                    existedMovingObjects = !(m_moMouseObject.Item == m_moActiveObject);
                }
                else
                {
                    // The claim is neither a MouseItemBase nor a map item, so mousedItem is null
                    // here. The cursor is chosen by the default rules, and the repaint follows
                    // zoomRefresh.
                    DelegateDefaultMouseProcessing(mousedObjectFound, mousedItem);
                    existedMovingObjects = zoomRefresh;
                }
            }
            else if (tempMibActive != null)
            {
                // Nothing claimed the event, but some item held the mouse before it. That item is
                // treated as the one the mouse just left.
                if (HandleLegendBoxTreeviewAndComboboxExpansionChanged(tempMibActive, eventType))
                {
                    SetMousedItemToIdle(tempMibActive);
                    tempMibActive.SetProperCursor();
                    if (tempMibActive is LegendBoxBase)
                    {
                        legendBox = tempMibActive as LegendBoxBase;
                        eventArguments.Handled = legendBox.m_bMouseEventHandled;
                    }

                    Invalidate(this, this, 0x0U, "");
                    return true;
                }

                // On a move, the previous item goes Idle unless it is an annotation, a line series
                // cursor or a constant line. On other events any non-annotation goes Idle.
                // Annotations are never set Idle here.
                existedMovingObjects = true;
                if (!(tempMibActive is AnnotationBase) && !(m_moActiveObject is LineSeriesCursor) && !(m_moActiveObject is ConstantLine) && eventType == MouseEventType.Moved)
                {
                    SetMousedItemToIdle(tempMibActive);
                }
                else if (!(tempMibActive is AnnotationBase) && eventType != MouseEventType.Moved)
                {
                    SetMousedItemToIdle(tempMibActive);
                }
                if (tempMibActive.m_bOnMouseMoveRequireRefreshGraphics)
                {
                    Invalidate(tempMibActive);
                }

                tempMibActive.CheckOnMouseUpProcess();
                tempMibActive.SetProperCursor();
            }
            else
            {
                // No claim and no previous item: only the default cursor rules run.
                DelegateDefaultMouseProcessing(mousedObjectFound, mousedItem);
            }

            // The item that took the event, and the one the mouse left, raise their mouse events (MouseOverOn/Off,
            // MouseDown, MouseUp, MouseClick, MouseDoubleClick, MovedByMouse) for the states this event left them in.
            phi = m_moMouseObject.Item as MouseItemBase;
            if (phi != null)
                phi.SHandleMouseAction();
            // The previous item raises its events only when it differs from the claimed one and
            // has ended up Idle.
            if (tempMibActive != null && tempMibActive != phi && tempMibActive.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                tempMibActive.SHandleMouseAction();

            // Check if we need extra redraw (like annotation is moving)
            if (existedMovingObjects && ExtensionsClass.ObjectReferenceExists(m_chart))
            {
                // A pending repaint is kept when the chart always repaints on mouse move, or when
                // no other call is between the counter's increment and decrement.
                existedMovingObjects = (m_chart.ForceRepaintOnMouseMove == ForceRepaintOnMouseMoveMode.AlwaysRepaint) || !(m_chart.m_movingObjectTransitionCount > 0);
            }

            // The && binds tighter than ||, so the chart's m_bTriggerOnMouseMoveNecessary alone is
            // enough to ask for a redraw.
            if (existedMovingObjects || ExtensionsClass.ObjectReferenceExists(m_chart) && m_chart.m_bTriggerOnMouseMoveNecessary)
            {
                Invalidate(this, this, 0x0U, "");
            }
            // True when a handler claimed the event. The legend-toggle paths have already returned
            // true.
            return mousedObjectFound;
        }

        /// <summary>
        /// This is called always moused item is moved so that user can define how or to lock
        /// mouse cursor for specific object if neccessary, for example chart highlight.
        /// </summary>
        internal virtual void UIElementMouseItemCleanUpProcess()
        {
            // skip
        }

        /// <summary>
        /// Only a LegendBoxBase with an item-tree toggle parent or a drop-down toggle parent
        /// counts; the tree toggle is checked first. True means the legend box has taken the event.
        /// </summary>
        private bool HandleLegendBoxTreeviewAndComboboxExpansionChanged(object obj, MouseEventType eventType)
        {
            if (obj is LegendBoxBase)
            {
                LegendBoxBase legendBox = obj as LegendBoxBase;
                if (legendBox.ItemTreeParentToggleButtonParent != null)
                {
                    legendBox.CheckForExpandingAndCollapsingTheItemTreeParentInItemLegend(eventType);
                    return true;
                }

                if (legendBox.ItemDropDownToggleButtonParent != null)
                {
                    legendBox.CheckForDropDownItemsInItemLegend();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the cursor when no item's own cursor logic decided it. The parameter is the
        /// claimed item (named for legend boxes), and it is null on the calls made when the claim
        /// is not a MouseItemBase.
        /// </summary>
        private void DelegateDefaultMouseProcessing(bool mousedObjectFound, MouseItemBase mibLegendBox)
        {
            if (mibLegendBox != null && mousedObjectFound)
            {
                // While a series is pressed, pointing at an axis other than its own that allows
                // series drag-drop in ChartBuilding mode shows DragDrop, provided the series
                // allows dragging. Dragging or selecting elsewhere shows No; any other case shows
                // Default.
                if (m_mibMouseDownObject is SeriesXY.SeriesBaseXY)
                {
                    SeriesXY.SeriesBaseXY series = m_mibMouseDownObject as SeriesXY.SeriesBaseXY;
                    if (mibLegendBox is AxisY)
                    {
                        AxisY axisY = mibLegendBox as AxisY;
                        if (axisY != series.AxisY && axisY.m_bAllowSeriesDragDrop && axisY.m_drawingMode == AxisXYBase.drawingMode.ChartBuilding && !series.m_bDisableDragging)
                        {
                            ChangeChartMousePointer(MouseCursors.DragDrop);
                        }
                        else if (m_mibMouseDownObject.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Drag || m_mibMouseDownObject.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Selecting)
                        {
                            ChangeChartMousePointer(System.Windows.Input.Cursors.No);
                        }
                        else
                        {
                            ChangeChartMousePointer(MouseCursors.Default);
                        }
                    }
                    else if (mibLegendBox is AxisX)
                    {
                        AxisX axisX = mibLegendBox as AxisX;
                        if (axisX != series.AxisX && axisX.m_bAllowSeriesDragDrop && axisX.m_drawingMode == AxisXYBase.drawingMode.ChartBuilding && !series.m_bDisableDragging)
                        {
                            ChangeChartMousePointer(MouseCursors.DragDrop);
                        }
                        else if (m_mibMouseDownObject.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Drag || m_mibMouseDownObject.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Selecting)
                        {
                            ChangeChartMousePointer(System.Windows.Input.Cursors.No);
                        }
                        else
                        {
                            ChangeChartMousePointer(MouseCursors.Default);
                        }
                    }
                    else
                    {
                        mibLegendBox.SetProperCursor();
                    }
                }
                else
                {
                    mibLegendBox.SetProperCursor();
                }
            }
            else if (m_mibMouseDownObject != null)
            {
                // A remembered press object sets its own cursor unless it has returned to Idle, in
                // which case the default cursor is shown.
                if (m_mibMouseDownObject.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    ChangeChartMousePointer(MouseCursors.Default);
                }
                else
                {
                    m_mibMouseDownObject.SetProperCursor();
                }
            }
            else if (this is ViewXY.ViewXY viewXY)
            {
                // XY views: the zoom cursor is tried while a zoom box is started, or when either
                // button is bound to zoom and nothing is under the mouse. The pan cursor is tried
                // when panning is starting and allowed. The default is shown only if neither was
                // set and no item is under the mouse.
                bool leftClickIsZoom = viewXY.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom;
                bool rightClickIsZoom = viewXY.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom;

                bool cursorIsSet = false;
                ModifierKeys keysPressed = m_chart.GetKeysPressed();

                if (viewXY.ZoomPanState == View2D.AxesZoomPanStatus.ZoomBoxStart || ((leftClickIsZoom || rightClickIsZoom) && mibLegendBox == null))
                {
                    cursorIsSet = viewXY.SetZoomCursor(keysPressed);
                }
                if (!cursorIsSet && viewXY.ZoomPanState == View2D.AxesZoomPanStatus.PanInit && viewXY.m_bAllowPan)
                {
                    cursorIsSet = viewXY.SetPanCursor(keysPressed);
                }

                if (!cursorIsSet && mibLegendBox == null)
                {
                    ChangeChartMousePointer(MouseCursors.Default);
                }
            }
            else if (this is ViewRoundBase viewRound)
            {
                // Round views pick their cursor in their own method.
                viewRound.DelegateDefaultMouseProcessing(mibLegendBox);
            }
            else if (this is View3D.View3D view3d)
            {
                // 3D: rotating shows Rotate, any pan action shows Pan, box zoom shows Cross.
                // Another action with no box zoom leaves the cursor as it was, and no action shows
                // Default.
                if (view3d.m_bCurrentlyRotatingTheView)
                {
                    ChangeChartMousePointer(MouseCursors.Rotate);
                }
                else if (view3d.m_mouseButtonAction != MouseButtonAction3D.None)
                {
                    if (view3d.m_mouseButtonAction == MouseButtonAction3D.Pan
                        || view3d.m_mouseButtonAction == MouseButtonAction3D.PanPrimaryXY
                        || view3d.m_mouseButtonAction == MouseButtonAction3D.PanPrimaryXZ
                        || view3d.m_mouseButtonAction == MouseButtonAction3D.PanPrimaryYZ)
                    {
                        ChangeChartMousePointer(MouseCursors.Pan);
                    }
                    else if (view3d.m_boxZoom != ZoomBoxStyle.None)
                    {
                        ChangeChartMousePointer(MouseCursors.Cross);
                    }
                }
                else
                {
                    ChangeChartMousePointer(MouseCursors.Default);
                }
            }
            else if (this is ViewPie3D.ViewPie3D viewPie3d)
            {
                // Pie 3D: rotating shows Rotate, any other active action shows Pan, none shows
                // Default.
                if (viewPie3d.m_bCurrentlyRotatingTheView)
                {
                    ChangeChartMousePointer(MouseCursors.Rotate);
                }
                else if (viewPie3d.m_mouseButtonAction != MouseButtonAction3D.None)
                {
                    ChangeChartMousePointer(MouseCursors.Pan);
                }
                else
                {
                    ChangeChartMousePointer(MouseCursors.Default);
                }
            }
            else
            {
                // Any other view type gets the default cursor.
                ChangeChartMousePointer(MouseCursors.Default);
            }
        }

        /// <summary>
        /// The cursor is assigned only when a chart exists, the cursor actually changes, and the
        /// chart options allow internal cursor changes. Otherwise nothing happens.
        /// </summary>
        internal virtual void ChangeChartMousePointer(System.Windows.Input.Cursor cursor)
        {
            if (ExtensionsClass.ObjectReferenceExists(m_chart) && m_chart.Cursor != cursor && m_chart.m_chartOptions.m_bAllowInternalMouseCursorChange)
            {
                m_chart.Cursor = cursor;
            }
        }

        /// <summary>
        /// Seeds the repaint flag in HandleMouseEvents; the views override it.
        /// </summary>
        internal virtual bool IsMouseActiveObjectStillOver()
        {
            return false;
        }

        /// <summary>
        /// Refreshes only series (XY or round) and axes. Other item kinds, such as annotations,
        /// legend boxes or scroll bars, are left alone by this overload.
        /// </summary>
        private static void Invalidate(MouseItemBase item)
        {
            if (item is SeriesBaseXY)
            {
                (item as SeriesBaseXY).RefreshGraphics(false);
            }
            else if (item is SeriesBaseRound)
            {
                (item as SeriesBaseRound).RefreshGraphics(false);
            }
            else if (item is AxisBase)
            {
                (item as AxisBase).NotifyUINeedsToBeRepaint();
            }
        }

        /// <summary>
        /// The views override this to hit-test their items and set m_moMouseObject.Item. Returning
        /// true makes HandleMouseEvents treat the move as claimed.
        /// </summary>
        protected virtual bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            // The base view has no items to move over: the views override this.
            return false;
        }

        /// <summary>
        /// Counts consecutive calls at one position; from the third call there on, it shows the
        /// chart's default cursor (if one is set) and returns true. Example at (10, 10) after
        /// another point: count 0 → false, then 1 → false, then 2 → true. Any other position resets
        /// the count to 0.
        /// </summary>
        protected bool MoveOnSameCoordinate(int iMouseX, int iMouseY)
        {
            bool drawMouseCursorCoords = false;

            if (iMouseX == m_pnLastMouseMove.X && iMouseY == m_pnLastMouseMove.Y)
            {
                m_iCountOfOnMouseMoveCoordOnSameLocation++;
                if (m_iCountOfOnMouseMoveCoordOnSameLocation >= 2)
                {
                    if (m_chart.m_cursorDefault != null)
                    {
                        ChangeChartMousePointer(m_chart.m_cursorDefault);
                    }
                    drawMouseCursorCoords = true;
                }
            }
            else
            {
                m_iCountOfOnMouseMoveCoordOnSameLocation = 0;
            }
            m_pnLastMouseMove.X = iMouseX;
            m_pnLastMouseMove.Y = iMouseY;

            return drawMouseCursorCoords;
        }

        /// <summary>
        /// The legend box's horizontal bar is tried before its vertical one, and the first bar that
        /// keeps the mouse ends the search. MovingScrollBar is set only when that bar's orientation
        /// is Horizontal.
        /// </summary>
        protected bool HandleMouseMoveOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, bool bIsOutsideGraphArea)
        {
            if (legendBox.m_horizontalScrollBar != null)
            {
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, legendBox.m_horizontalScrollBar))
                {
                    if (legendBox.m_horizontalScrollBar.m_orientation == ScrollBarBase.Orientation.Horizontal)
                    {
                        m_chart.MovingScrollBar = legendBox.m_horizontalScrollBar;
                    }
                    return true;
                }
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, legendBox.m_verticalScrollBar))
                {
                    if (legendBox.m_verticalScrollBar.m_orientation ==
                        ScrollBarBase.Orientation.Horizontal)
                    {
                        m_chart.MovingScrollBar = legendBox.m_verticalScrollBar;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the chart's horizontal bars from last to first and skips mibHandled, the bar the
        /// caller already tested. The first bar still under the mouse wins and returns true.
        /// </summary>
        protected virtual bool HandleHorizontalScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled)
        {
            if (m_owner != null && m_chart.m_listHorizontalScrollBars != null)
            {
                int count = m_chart.m_listHorizontalScrollBars.Count;
                IList<HorizontalScrollBar> scrollBarList = m_chart.m_listHorizontalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    HorizontalScrollBar crollBar = scrollBarList[i];
                    if (mibHandled != crollBar)
                    {
                        if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, crollBar))
                        {
                            if (crollBar.m_orientation == ScrollBarBase.Orientation.Horizontal)
                            {
                                m_chart.MovingScrollBar = crollBar;
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk over the chart's vertical bars. MovingScrollBar is assigned only when the
        /// winning bar's orientation is Horizontal.
        /// </summary>
        protected virtual bool HandleVerticalScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled)
        {
            if (m_owner != null && m_chart.m_listVerticalScrollBars != null)
            {
                int count = m_chart.m_listVerticalScrollBars.Count;
                IList<VerticalScrollBar> lsb = m_chart.m_listVerticalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    VerticalScrollBar crollBar = lsb[i];
                    if (mibHandled != crollBar)
                    {
                        if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, crollBar))
                        {
                            if (crollBar.m_orientation == ScrollBarBase.Orientation.Horizontal)
                            {
                                m_chart.MovingScrollBar = crollBar;
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Records the press position and drops any claim. Overrides that call this first start
        /// their hit test with an empty claim.
        /// </summary>
        protected virtual bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            m_pnMouseDownCoord = new PointInt(chart.m_iMouseX, chart.m_iMouseY);
            m_moMouseObject.Item = null;
            return false;
        }

        /// <summary>
        /// The views override this to release their items; returning true counts the release as
        /// claimed.
        /// </summary>
        protected virtual bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            // The base view has no items to release: the views override this.
            return false;
        }

        /// <summary>
        /// Every interactive bar receives the release, with no early exit, so each can leave its
        /// drag state. The ref flags are shared across bars through HandleMouseUpAction, and
        /// MovingScrollBar is cleared afterwards.
        /// </summary>
        protected void HandleHorizontalScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (m_owner != null && m_chart.m_listHorizontalScrollBars != null)
            {
                int count = m_chart.m_listHorizontalScrollBars.Count;
                IList<HorizontalScrollBar> scrolbarList = m_chart.m_listHorizontalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, scrolbarList[i]);
                }
                m_chart.MovingScrollBar = null;
            }
        }

        /// <summary>
        /// Both of the legend box's bars receive the release. MovingScrollBar is cleared after each
        /// one.
        /// </summary>
        protected void HandleMouseUpOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (legendBox.m_horizontalScrollBar != null)
            {
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, legendBox.m_horizontalScrollBar);
                m_chart.MovingScrollBar = null;
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, legendBox.m_verticalScrollBar);
                m_chart.MovingScrollBar = null;
            }
        }

        /// <summary>
        /// Same as the horizontal version, over the chart's vertical bars.
        /// </summary>
        protected void HandleVerticalScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            if (m_owner != null && m_chart.m_listVerticalScrollBars != null)
            {
                int count = m_chart.m_listVerticalScrollBars.Count;
                IList<VerticalScrollBar> listScrols = m_chart.m_listVerticalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst, ref exit, listScrols[i]);
                }
                m_chart.MovingScrollBar = null;
            }
        }

        /// <summary>
        /// Records the click position. The views override this to find the clicked item, and true
        /// counts the click as claimed.
        /// </summary>
        protected virtual bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            m_pnMouseClickedCoord = new PointInt(chart.m_iMouseX, chart.m_iMouseY);
            return false;
        }

        /// <summary>
        /// Walks the bars from last to first. The first interactive bar that leaves Idle after
        /// handling the click is claimed and ends the walk. If none does, MovingScrollBar is
        /// cleared.
        /// </summary>
        protected bool HandleHorizontalScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (m_owner != null && m_chart.m_listHorizontalScrollBars != null)
            {
                int count = m_chart.m_listHorizontalScrollBars.Count;
                IList<HorizontalScrollBar> listScrols = m_chart.m_listHorizontalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    HorizontalScrollBar bar = listScrols[i];
                    if (bar.m_bMouseInteraction)
                    {
                        bar.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, bIsOutsideGraphArea, false);
                        if (bar.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_moMouseObject.Item = bar;
                            return true;
                        }
                    }
                }
                m_chart.MovingScrollBar = null;
            }
            return false;
        }

        /// <summary>
        /// The horizontal bar is tried first and claimed if it leaves Idle after the click;
        /// otherwise MovingScrollBar is cleared. The vertical bar is tried only when the horizontal
        /// one did not win. If it is not interactive, MovingScrollBar is cleared as well.
        /// </summary>
        protected bool HandleMouseClickedOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            bool mousedObjectFound = false;

            if (legendBox.m_horizontalScrollBar != null || legendBox.m_verticalScrollBar != null)
            {
                if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.m_bMouseInteraction)
                {
                    legendBox.m_horizontalScrollBar.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, bIsOutsideGraphArea, false);
                    if (legendBox.m_horizontalScrollBar.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        m_moMouseObject.Item = legendBox.m_horizontalScrollBar;
                        mousedObjectFound = true;
                    }
                    else
                    {
                        m_chart.MovingScrollBar = null;
                    }
                }

                if (mousedObjectFound)
                {
                    return true;
                }

                if (legendBox.m_verticalScrollBar != null)
                {
                    if (legendBox.m_verticalScrollBar.m_bMouseInteraction)
                    {
                        legendBox.m_verticalScrollBar.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, bIsOutsideGraphArea, false);
                        if (legendBox.m_verticalScrollBar.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_moMouseObject.Item = legendBox.m_verticalScrollBar;
                            mousedObjectFound = true;
                        }
                    }
                    else
                    {
                        m_chart.MovingScrollBar = null;
                    }
                }

                if (mousedObjectFound)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as the horizontal version, over the chart's vertical bars.
        /// </summary>
        protected bool HandleVerticalScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (m_owner != null && m_chart.m_listVerticalScrollBars != null)
            {
                int count = m_chart.m_listVerticalScrollBars.Count;
                IList<VerticalScrollBar> listScrols = m_chart.m_listVerticalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    VerticalScrollBar bar = listScrols[i];
                    if (bar.m_bMouseInteraction)
                    {
                        bar.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, bIsOutsideGraphArea, false);
                        if (bar.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_moMouseObject.Item = bar;
                            return true;
                        }
                    }
                }
                m_chart.MovingScrollBar = null;
            }
            return false;
        }

        /// <summary>
        /// The base treats a double click as a click. Views that need different handling override
        /// it.
        /// </summary>
        protected virtual bool MouseDoubleClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            return MouseClicked(eventArguments, eventType, chart);
        }

        /// <summary>
        /// The base does not use the wheel; returning false leaves the event unclaimed.
        /// </summary>
        internal virtual bool HandleMouseWheel(MouseWheelEventArgs eventArguments, LightningChart chart)
        {
            // The base view does not zoom: the views that do override OnMouseWheel.
            return false;
        }

        /// <summary>
        /// After the item handles the move, active states (mouse-over, drag, resize, rotate,
        /// selecting, selected, release) count as still moused, and the item is claimed only when
        /// nothing is claimed yet. An Idle item gives up its claim, except an annotation that is
        /// still drawing highlighted line sides.
        /// </summary>
        protected virtual bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return false;
            }
            bool objectStillMoused = false;

            // An XY annotation allowed outside the graph margins is always told it is inside, so
            // it can be handled anywhere.
            if (item is AnnotationXY)
            {
                AnnotationXY ann = item as AnnotationXY;
                if (!ann.m_bLimitInsideGraphMargins)
                {
                    bIsOutsideGraphArea = false;
                }
            }
            item.HandleMouseEvents(eventArguments, MouseEventType.Moved, MouseEventSource.View, true, bIsOutsideGraphArea, false);
            if (item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Drag
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Resize
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Rotate
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Selecting
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.ContextMenuSelecting
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Selected)
            {
                objectStillMoused = true;
                if (m_moMouseObject.Item == null)
                {
                    m_moMouseObject.Item = item;
                }
            }
            else if (item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver
                || item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Release)
            {
                if (m_moMouseObject.Item == null)
                {
                    m_moMouseObject.Item = item;
                }
                objectStillMoused = true;
            }
            else if (item.m_omsObjectMouseState == MouseItemBase.ObjectMouseState.Idle)
            {
                if (m_moMouseObject.Item == item)
                {
                    if (item is AnnotationBase)
                    {
                        AnnotationBase annotationXY = item as AnnotationBase;
                        if (!annotationXY.m_bDrawMouseHighlightLineSides)
                        {
                            m_moMouseObject.Item = null;
                        }
                    }
                    else
                    {
                        m_moMouseObject.Item = null;
                    }
                }
            }
            return objectStillMoused;
        }

        /// <summary>
        /// A press claims the item when it leaves Idle and nothing is claimed yet. A band being
        /// dragged takes the claim over from an earlier item. A different earlier press object is
        /// first set Idle, then the item becomes the press object.
        /// </summary>
        protected virtual bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return false;
            }

            if (item is AnnotationXY)
            {
                AnnotationXY ann = item as AnnotationXY;
                if (!ann.m_bLimitInsideGraphMargins)
                {
                    bIsOutsideGraphArea = false;
                }
            }

            item.HandleMouseEvents(eventArguments, MouseEventType.Down, MouseEventSource.View, true, bIsOutsideGraphArea, false);
            if (item.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle
                && (m_moMouseObject.Item == null || (item is SeriesXY.Band && ((item as SeriesXY.Band).m_bBandBeingDragged))))
            {
                m_moMouseObject.Item = item;
                if (m_mibMouseDownObject != item)
                {
                    SetMousedItemToIdle(m_mibMouseDownObject);
                }
                m_mibMouseDownObject = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The legend box's horizontal bar is tried before its vertical one. MovingScrollBar is set
        /// only for a bar with Horizontal orientation.
        /// </summary>
        protected bool HandleMouseDownOnLegendBoxScrollBars(LegendBoxBase legendBox, MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (legendBox.m_horizontalScrollBar != null)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, legendBox.m_horizontalScrollBar))
                {
                    if (legendBox.m_horizontalScrollBar.m_orientation ==
                        ScrollBarBase.Orientation.Horizontal)
                    {
                        m_chart.MovingScrollBar = legendBox.m_horizontalScrollBar;
                    }
                    return true;
                }
            }
            if (legendBox.m_verticalScrollBar != null)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, legendBox.m_verticalScrollBar))
                {
                    if (legendBox.m_verticalScrollBar.m_orientation ==
                        ScrollBarBase.Orientation.Horizontal)
                    {
                        m_chart.MovingScrollBar = legendBox.m_verticalScrollBar;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks from the last bar to the first; the first bar that accepts the press wins and ends
        /// the walk.
        /// </summary>
        protected bool HandleHorizontalScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (m_owner != null && m_chart.m_listHorizontalScrollBars != null)
            {
                int count = m_chart.m_listHorizontalScrollBars.Count;
                IList<HorizontalScrollBar> scrolbarlist = m_chart.m_listHorizontalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    HorizontalScrollBar scrolBar = scrolbarlist[i];
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, scrolBar))
                    {
                        if (scrolBar.m_orientation == ScrollBarBase.Orientation.Horizontal)
                        {
                            m_chart.MovingScrollBar = scrolBar;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk as the horizontal version, over the chart's vertical bars.
        /// </summary>
        protected bool HandleVerticalScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            if (m_owner != null && m_chart.m_listVerticalScrollBars != null)
            {
                int count = m_chart.m_listVerticalScrollBars.Count;
                IList<VerticalScrollBar> scrolbarsList = m_chart.m_listVerticalScrollBars;
                for (int i = count - 1; i >= 0; i--)
                {
                    VerticalScrollBar scrolBar = scrolbarsList[i];
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, scrolBar))
                    {
                        if (scrolBar.m_orientation == ScrollBarBase.Orientation.Horizontal)
                        {
                            m_chart.MovingScrollBar = scrolBar;
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// bExit turns true when the item is the current claim or it handled the release. When the
        /// caller passes bMousedObjectFirst as true, the first item that handles the release keeps
        /// its state and later ones are set Idle. The first handler also claims the item if nothing
        /// is claimed.
        /// </summary>
        protected virtual void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction)
            {
                return;
            }

            bExit = bExit | (m_moMouseObject.Item == item);
            if (item.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, false, bIsOutsideGraphArea, false))
            {
                if (bMousedObjectFirst == false)
                {
                    SetMousedItemToIdle(item);
                }

                bMousedObjectFirst = false;
                bExit = true;
                if (m_moMouseObject.Item == null)
                {
                    m_moMouseObject.Item = item;
                }
            }
        }

        /// <summary>
        /// Null is ignored. The previous state is recorded only when the state actually changes, so
        /// repeated calls keep the real earlier state. The refresh flag is always set, and axes, 3D
        /// axes, annotations, bands and XY series then get their own resets.
        /// </summary>
        protected static void SetMousedItemToIdle(MouseItemBase mib)
        {
            if (mib == null)
            {
                return;
            }

            if (mib.m_omsObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
            {
                mib.m_oosPreviousState = mib.m_omsObjectMouseState;
                mib.m_omsObjectMouseState = MouseItemBase.ObjectMouseState.Idle;
            }
            mib.m_bOnMouseMoveRequireRefreshGraphics = true;
            if (mib is AxisXYBase)
            {
                AxisXYBase ax = mib as AxisXYBase;
                ax.m_mmMoveMode = AxisXYBase.moveMode.None;
                ax.m_drawingMode = AxisXYBase.drawingMode.None;
            }
            else if (mib is Axis3DBase)
            {
                Axis3DBase ax = mib as Axis3DBase;
                ax.m_omsMousestate = Axis3DBase.ObjectMouseState.Idle;
                ax.m_dmMouseDragMode = Axis3DBase.DragMode.None;
                ax.m_bRefreshData = true;
            }
            else if (mib is AnnotationBase)
            {
                AnnotationBase ab = mib as AnnotationBase;
                ab.m_bOnMouseMoveRequireRefreshGraphics = true;
            }
            else if (mib is SeriesXY.Band)
            {
                SeriesXY.Band band = mib as SeriesXY.Band;
                band.m_bBandBeingDragged = false;
            }
            else if (mib is SeriesBaseXY)
            {
                (mib as SeriesBaseXY).RefreshGraphics(false);
            }
        }

        /// <summary>
        /// Releases every item the view remembers and clears the references. The last-move position
        /// becomes int.MinValue so the next move cannot match it. Calling SetMousedItemToIdle on an
        /// item that is already Idle only sets its refresh flag again.
        /// </summary>
        internal virtual void SetAllMousedItemsToIdle()
        {
            if ((m_moMouseObject != null) && (m_moMouseObject.Item is MouseItemBase))
            {
                MouseItemBase mi = m_moMouseObject.Item as MouseItemBase;
                SetMousedItemToIdle(mi);
                mi.CheckOnMouseUpProcess();
                m_moMouseObject.Item = null;
            }
            m_pnLastMouseMove = new PointInt(int.MinValue, int.MinValue);
            SetMousedItemToIdle(m_moActiveObject as MouseItemBase);
            SetMousedItemToIdle(m_mibMouseUpObject);
            SetMousedItemToIdle(m_mibMouseDownObject);
            m_moActiveObject = null;
            m_mibMouseUpObject = null;
            m_mibMouseDownObject = null;
        }

        /// <summary>
        /// Copies the given view's annotation list, reorders the copy, then clears the real list
        /// and refills it. Views of other types, and annotations not in the list, return unchanged.
        /// Example with [A, B, C, D] and C: BringToFront gives [A, B, D, C], MoveBack [A, C, B, D],
        /// MoveFront [A, B, D, C], SendToBack [C, A, B, D].
        /// </summary>
        internal void MoveAnnotationOrder(AnnotationBase annotation, string action, ViewBase view)
        {
            List<AnnotationBase> tempAnnotationList = null;
            if (view is ViewXY.ViewXY)
            {
                ViewXY.ViewXY viewXY = view as ViewXY.ViewXY;
                // XY and Pie 3D views treat a null list as empty. In that case the write-back loop
                // adds nothing.
                int count = viewXY.m_listAnnotations != null ? viewXY.m_listAnnotations.Count : 0;
                tempAnnotationList = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    tempAnnotationList.Add(viewXY.m_listAnnotations[i]);
                }
            }
            else if (view is ViewPolarBase)
            {
                var viewPolar = view as ViewPolarBase;
                int count = viewPolar.m_listAnnotations.Count;
                tempAnnotationList = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    tempAnnotationList.Add(viewPolar.m_listAnnotations[i]);
                }
            }
            else if (view is View3D.View3D)
            {
                var view3D = view as View3D.View3D;
                int count = view3D.m_listAnnotations.Count;
                tempAnnotationList = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    tempAnnotationList.Add(view3D.m_listAnnotations[i]);
                }
            }
            else if (view is ViewPie3D.ViewPie3D)
            {
                var viewPie = view as ViewPie3D.ViewPie3D;
                int count = viewPie.m_listAnnotations != null ? viewPie.m_listAnnotations.Count : 0;
                tempAnnotationList = new List<AnnotationBase>(count);
                for (int i = 0; i < count; i++)
                {
                    tempAnnotationList.Add(viewPie.m_listAnnotations[i]);
                }
            }
            if (tempAnnotationList == null)
            {
                return;
            }
            int index = tempAnnotationList.IndexOf(annotation);
            if (index < 0)
            {
                return;
            }

            // The action is matched against enum names as strings. An unmatched string leaves the
            // order as it was, but the list is still rewritten.
            if (action == OrderChangeAction.BringToFront.ToString())
            {
                tempAnnotationList.RemoveAt(index);
                tempAnnotationList.Add(annotation);
            }
            else if (action == OrderChangeAction.MoveBack.ToString())
            {
                if (index > 0)
                {
                    tempAnnotationList.RemoveAt(index);
                    tempAnnotationList.Insert(index - 1, annotation);
                }
            }
            else if (action == OrderChangeAction.MoveFront.ToString())
            {
                // Moving forward at the last index, or back at index 0, leaves the list unchanged.
                if (index < tempAnnotationList.Count - 1)
                {
                    tempAnnotationList.RemoveAt(index);
                    tempAnnotationList.Insert(index + 1, annotation);
                }
            }
            else if (action == OrderChangeAction.SendToBack.ToString())
            {
                if (index > 0)
                {
                    tempAnnotationList.RemoveAt(index);
                    tempAnnotationList.Insert(0, annotation);
                }
            }

            // Update view's annotation collection with changed sorting
            if (view is ViewXY.ViewXY)
            {
                ViewXY.ViewXY nViewXY = view as ViewXY.ViewXY;
                if (nViewXY.m_listAnnotations != null)
                {
                    nViewXY.m_listAnnotations.Clear();
                }
                int count = tempAnnotationList.Count;
                for (int i = 0; i < count; i++)
                {
                    nViewXY.m_listAnnotations.Add(tempAnnotationList[i] as AnnotationXY);
                }
            }
            else if (view is ViewPolarBase)
            {
                var viewPolar = view as ViewPolarBase;
                viewPolar.m_listAnnotations.Clear();
                int count = tempAnnotationList.Count;
                for (int i = 0; i < count; i++)
                {
                    viewPolar.m_listAnnotations.Add(tempAnnotationList[i] as AnnotationPolar);
                }
            }
            else if (view is View3D.View3D)
            {
                var view3D = view as View3D.View3D;
                view3D.m_listAnnotations.Clear();
                int count = tempAnnotationList.Count;
                for (int i = 0; i < count; i++)
                {
                    view3D.m_listAnnotations.Add(tempAnnotationList[i] as Annotation3D);
                }
            }
            else if (view is ViewPie3D.ViewPie3D)
            {
                var viewPie = view as ViewPie3D.ViewPie3D;
                if (viewPie.m_listAnnotations != null)
                {
                    viewPie.m_listAnnotations.Clear();
                }
                int count = tempAnnotationList.Count;
                for (int i = 0; i < count; i++)
                {
                    viewPie.m_listAnnotations.Add(tempAnnotationList[i] as Annotation3DPie);
                }
            }
        }

        /// <summary>
        /// The changed list's sender is passed on as the source of the change notice.
        /// </summary>
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            Invalidate(this, sender, 0x0U, "");
        }

        /// <summary>
        /// Measures the text with the item font and returns only that size. On the side it updates
        /// MaxHorWidth to the widest row so far: 4 + checkbox (size + 2×margin + 4) + icon (width +
        /// 4) + text + 4. Example: checkbox 12, margin 2, icon 16, text 50 gives 4 + 20 + 20 + 54 =
        /// 98.
        /// </summary>
        internal static Rectangle DelegateMeasureItem(LightningChart.DelegateMeasureString delegateMeasureString, LegendBoxBase legendBox, StringSizeData sizeData, string text)
        {
            Rectangle stringSize = delegateMeasureString(text, sizeData.FontIndex);

            // Calculate Max Horizontal Size.
            int width = 4;
            if (legendBox.m_bShowCheckboxes)
            {
                width += legendBox.m_iCheckBoxSize + legendBox.m_iCheckBoxMargin * 2 + 4;
            }

            if (legendBox.m_bShowIcons)
            {
                width += legendBox.m_iIconWidth + 4;
            }
            width += stringSize.Width + 4;
            if (sizeData.MaxHorWidth < width)
            {
                sizeData.MaxHorWidth = width;
            }
            return stringSize;
        }

        internal static void DelegateMeasureItemForHorOrVerScrollBar(LightningChart.DelegateMeasureString delegateMeasureString, string title, StringSizeData sizeData, ref bool existsTitle, ref int countOfVerBarItems)
        {
            // New item for vertical scrol bar
            countOfVerBarItems++;

            // Text size
            Rectangle stringSize = delegateMeasureString(title, sizeData.TitleFontIndex);

            // The title's measured width is what competes for MaxVerHeight, which only grows.
            if (stringSize.Width > sizeData.MaxVerHeight)
            {
                sizeData.MaxVerHeight = stringSize.Width;
            }
            existsTitle = true;
        }

        /// <summary>
        /// An invisible legend box leaves the margins alone. Otherwise all four margins are zeroed,
        /// then iLeft goes to the left or right side and iTop to the top or bottom according to the
        /// position. Example: TopRight with 120 and 40 gives right 120, top 40, left 0, bottom 0.
        /// The old values are untouched, so CheckMarginChanges will report the change.
        /// </summary>
        internal void SetMargins(int iLeft, int iTop, LegendBoxBase legendBox)
        {
            if (legendBox.m_bVisible == false)
            {
                return;
            }

            this.m_iMarginLeft = 0;
            this.m_iMarginTop = 0;
            this.m_iMarginRight = 0;
            this.m_iMarginBottom = 0;

            // Add legendboxMargins
            switch (legendBox.m_position)
            {
                case LegendBoxPosition.TopLeft:
                    m_iMarginLeft = iLeft;
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.TopCenter:
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.TopRight:
                    m_iMarginRight = iLeft;
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.BottomLeft:
                    m_iMarginLeft = iLeft;
                    m_iMarginBottom = iTop;
                    break;
                case LegendBoxPosition.BottomCenter:
                    m_iMarginBottom = iTop;
                    break;
                case LegendBoxPosition.BottomRight:
                    m_iMarginRight = iLeft;
                    m_iMarginBottom = iTop;
                    break;
                case LegendBoxPosition.LeftCenter:
                    m_iMarginLeft = iLeft;
                    break;
                case LegendBoxPosition.RightCenter:
                    m_iMarginRight = iLeft;
                    break;
                // Positions inside the graph set just one margin: top or bottom for corner and
                // centre positions, left or right for the margin-centre ones. A position not
                // listed leaves all four margins at 0.
                case LegendBoxPosition.GraphTopLeft:
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.GraphBottomLeft:
                    m_iMarginBottom = iTop;
                    break;
                case LegendBoxPosition.GraphLeftMarginCenter:
                    m_iMarginLeft = iLeft;
                    break;
                case LegendBoxPosition.GraphTopCenter:
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.GraphBottomCenter:
                    m_iMarginBottom = iTop;
                    break;
                case LegendBoxPosition.GraphRightMarginCenter:
                    m_iMarginRight = iLeft;
                    break;
                case LegendBoxPosition.GraphTopRight:
                    m_iMarginTop = iTop;
                    break;
                case LegendBoxPosition.GraphBottomRight:
                    m_iMarginBottom = iTop;
                    break;
            }
            // m_margins is rebuilt before the layout step, because CalcMarginEffects reads it.
            this.m_margins = new Thickness(m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom);
            HandleMarginsChanged();
        }


        #region Public Properties
        /// <summary>
        /// Gets or sets margins between outer window area and inner graph area
        /// </summary>
        [Description("Margins between control's edges and for example graph area borders in DIPs. If using ViewXY AxisLayout.AutoAdjustMargins must be disabled this to apply.")]
        [Category("Chart")]
        public Thickness Margins
        {
            // Converts the stored pixels to DIPs by dividing by the DPI factors and truncating.
            // Example: a factor of 1.5 and a left margin of 120 pixels reads as 80.
            get
            {
                float dpiXDivisor = DpiHelper.DpiXFactor;
                float dpiYDivisor = DpiHelper.DpiYFactor;

                return new Thickness((int)(m_iMarginLeft / dpiXDivisor), (int)(m_iMarginTop / dpiYDivisor), (int)(m_iMarginRight / dpiXDivisor), (int)(m_iMarginBottom / dpiYDivisor));
            }
            // Converts DIPs to pixels with truncation, clamps negatives to 0 and rebuilds
            // m_margins. It then updates the chart's size limits and minimum size, lays the view
            // out again and sends the change notice with flag 0x200. Example: Left 80 at a factor
            // of 1.25 becomes 100 pixels.
            set
            {
                float dpiXDivisor = DpiHelper.DpiXFactor;
                float dpiYDivisor = DpiHelper.DpiYFactor;

                // Scale margin by DIP
                m_iMarginLeft = (int)(value.Left * dpiXDivisor);
                m_iMarginRight = (int)(value.Right * dpiXDivisor);
                m_iMarginTop = (int)(value.Top * dpiYDivisor);
                m_iMarginBottom = (int)(value.Bottom * dpiYDivisor);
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

                m_margins = new Thickness(m_iMarginLeft, m_iMarginTop, m_iMarginRight, m_iMarginBottom);

                if (ExtensionsClass.ObjectReferenceExists(m_chart))
                {
                    m_chart.SetChartWidthAndHeight_according_to_Limits();
                    m_chart.MinHeight = (m_iMarginTop + m_iMarginBottom) / dpiXDivisor;
                    m_chart.MinWidth = (m_iMarginLeft + m_iMarginRight) / dpiYDivisor;
                }
                HandleMarginsChanged();
                Invalidate(this, this, 0x200U, "");
            }
        }

        /// <summary>
        /// Gets or sets graph border color
        /// </summary>
        [Obsolete("Use Views Border.Color property instead")]
        [Browsable(false)]
        [Description("Graph border color")]
        [Category("Chart")]
        public System.Windows.Media.Color GraphBorderColor
        {
            // Reads and writes the border of the chart's m_objView, converting between the WPF
            // colour and the System.Drawing colour that the border stores.
            get
            {
                return this.m_chart.m_objView.m_tbMarginBorder.m_Color.ToCurrentPlat();
            }
            set
            {
                this.m_chart.m_objView.m_tbMarginBorder.m_Color = value.ToWinFormsColor();
                Invalidate(this, this, 0x0U, "");
            }
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Represents the method that will handle the MarginsChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Margins changed event.")]
        public delegate void MarginsChangedEventHandler(object sender, MarginsChangedEventArgs e);
        #endregion

        /// <summary>
        /// A series kind found in the box when it is categorised by series type: its category title (text) is
        /// counted once (025's legend layout: FZD; 011's: pckfl).
        /// </summary>
        internal static void FZD(LightningChart.BD measureText, string text, OH layout, ref bool kindPresent, ref int itemCount)
        {
            // measureText, text and layout are not used. The call only marks the kind as present
            // and counts one more item.
            kindPresent = true;
            itemCount++;
        }

        /// <summary>
        /// Same as FZD: the delegate, text and layout are ignored; it sets kindPresent and
        /// increments itemCount.
        /// </summary>
        internal static void pckfl(System.Delegate measureText, string text, nhvds layout, ref bool kindPresent, ref int itemCount)
        {
            kindPresent = true;
            itemCount++;
        }
    }
}
