using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Runtime.Serialization;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.SeriesPolar;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
using Arction.WPF.LightningChartUltimate.Annotations.Compass;
using Arction.WPF.LightningChartUltimate.Annotations.Tooltips;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Windows.Threading;

namespace Arction.WPF.LightningChartUltimate.Views
{
    /// <summary>
    /// View base class.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("View base class.")]
    public abstract class ViewBase : ChartNode, IDisposable
    {

        #region Disposal
        /// <summary>
        /// Destructor.
        /// </summary>
        ~ViewBase() { Dispose(); }

        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        /// <remarks>
        /// Note that last reference to view (such as in chart's chart node collection could be removed, 
        /// but it may be referred from other objects, and then this may not be called.
        /// </remarks>
        public virtual void Dispose()
        {
            // The finalizer also calls this, so it only drops references and can run more than
            // once.
            m_Chart = null;
            m_Owner = null;
        }

        #endregion

        #region Data members

        /// <summary>
        /// Used for checking if mouse move occured on same screen location several times.
        /// If yes, it causes setting cursor forcefully. 
        /// </summary>
        internal int m_iCountOfOnMouseMoveCoordOnSameLocation;

        /// <summary>
        /// Mouse tracking state is transient and excluded from serialization.
        /// </summary>
        [NonSerialized()]
        internal MouseObject m_mouseObject;

        [NonSerialized()]
        internal object m_oLastMousedItem;

        [NonSerialized()]
        internal MouseItemBase m_mibMousedItem;

        [NonSerialized()]
        internal MouseItemBase m_mibPrevMousedItem;

        protected bool m_bMouseIsOverGraph;

        /// <summary>
        /// Starts at (-1,-1) so the first real move never counts as a repeat.
        /// </summary>
        internal PointInt m_pnLastMouseMove = new PointInt(-1, -1);
        internal PointInt m_pnPrevMouseMove = new PointInt(-1, -1);
        internal PointInt m_pnMouseDownCoord = new PointInt();
        internal PointInt m_pnMouseClickedCoord = new PointInt();

        /// <summary>
        /// Rasters are not serialized; the capacity of 50 only sizes the list up front.
        /// </summary>
        [NonSerialized()]
        internal System.Collections.Generic.List<A.HH> m_lstRasters = new System.Collections.Generic.List<A.HH>(50);

        #endregion

        #region Constructors, destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner (LightningChart) object.</param>
        public ViewBase(LightningChartUltimate owner)
            : base(owner)
        {
            m_mouseObject = new MouseObject(null);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ViewBase()
        {
            m_mouseObject = new MouseObject();
        }
        #endregion

        #region Property related methods

        internal static void ReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// ACB nests property changes: only the outermost change, when the counter is back at zero,
        /// invalidates the chart. Inner changes only propagate.
        /// </summary>
        internal void OnViewPropertyChanged(uint uiChangedPropertyID)
        {
            LightningChartUltimate chart = EQB(this);
            if (chart != null)
            {
                lock (chart.CBB)
                    chart.ACB++;

                this.ChildPropertyChanged(this, this, uiChangedPropertyID);

                lock (chart.CBB)
                    chart.ACB--;
 
                if (chart.ACB == 0)
                    chart.InvalidateVisual();
            }
        }

        #endregion

        #region overridden, cloning and property changed methods

        /// <summary>
        /// Virtual method for creating instance of charting node. In actual view classes 
        /// additional code is provided for deep copying support of all properties and components.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning is not supported for views; copies go through node cloning.
            throw new System.Exception("This method is not supported. Use object node cloning.");
        }

        /// <summary>
        /// Prepares this view after deserialization process, so it may be reattached to form etc.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Sub-node owners are restored first, because the non-serialized mouse state is
            // rebuilt afterwards in HandleDeserialization.
            SetSubNodeOwners(this);
            HandleDeserialization();
        }

        internal virtual void OnViewUpdate()
        {
        }

        #endregion

        #region methods for mouse interactions

        /// <summary>
        /// Virtual method that is called after deserialization, so that derived classes can
        /// do additional work like initialization etc.
        /// </summary>
        protected virtual void HandleDeserialization()
        {
            // m_mouseObject is not serialized, so it has to be created again after loading.
            m_mouseObject = new MouseObject();
        }

        /// <summary>
        /// Checks if the given mouse coordinate is under some of the chart's itmes (for example, is mouse
        /// over series and not just somewhere on the chart).
        /// </summary>
        /// <param name="x">Mouse X coordinate in screen pixels (0 = left corner).</param>
        /// <param name="y">Mouse Y coordinates in screen pixels (0 = upper corner).</param>
        /// <returns>True if any item is underneath this point.</returns>
        protected virtual bool MouseOverGraph(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Handles event when mouse moves, is pressed down etc.
        /// </summary>
        /// <param name="eventArguments">Event arguments which are specific to the event type (move, down, etc.)</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        internal virtual bool HandleMouseEvent(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            bool bReturn = false;

            if (m_Owner == null)
                return bReturn;

            bool bRedrawChart = IsMouseOutsideGraphArea();

            // Capture the item under the mouse before the per-event handlers overwrite
            // m_mouseObject.Item. The post-processing compares old against new to decide which
            // item goes idle and what needs a redraw.
            m_oLastMousedItem = m_mouseObject.Item;

            // ACB is raised for the whole dispatch and lowered at the decrement below, before any
            // return. The early returns in the legend branches come after that decrement, so the
            // counter stays balanced on every path.
            lock (m_Chart.CBB)
                m_Chart.ACB++;

            // On a move, an item in an ongoing gesture (drag, resize, rotate or any selecting
            // state) keeps ownership so the gesture continues even if the pointer leaves it. Any
            // other item, or one that is not a MouseItemBase, is cleared so hit testing picks the
            // item under the pointer again.
            if (m_mouseObject.Item != null && eventType == MouseEventType.Moved)
            {
                MouseItemBase mib = m_mouseObject.Item as MouseItemBase;
                if (mib != null)
                {
                    if (mib.K != MouseItemBase.ObjectMouseState.Drag && mib.K != MouseItemBase.ObjectMouseState.Resize
                        && mib.K != MouseItemBase.ObjectMouseState.Rotate && mib.K != MouseItemBase.ObjectMouseState.Selecting
                        && mib.K != MouseItemBase.ObjectMouseState.ContextMenuSelecting && mib.K != MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
                       )
                        m_mouseObject.Item = null;
                }
                else
                    m_mouseObject.Item = null;
            }

            // VAB and WAB are passed as the x and y pixel coordinates, the same pair MouseDown and
            // MouseClicked store.
            m_bMouseIsOverGraph = MouseOverGraph(chart.VAB, chart.WAB);

            MouseItemBase mibOldMousedItem = m_oLastMousedItem as MouseItemBase;
            MouseItemBase mibNewMousedItem = null;
            bool bNoXYZooming = true;

            if (eventType == MouseEventType.Moved)
            {
                // Handle the on move
                if (MouseMoved(eventArguments, eventType, chart))
                {
                    bReturn = true;

                    if (m_mouseObject.Item is MouseItemBase)
                    {
                        MouseItemBase mib = m_mouseObject.Item as MouseItemBase;
                        if (mib.K == MouseItemBase.ObjectMouseState.Idle)
                        {
                            // An idle item has no ongoing interaction, so it is not treated as the
                            // previous item. This keeps the old-item cleanup below from running
                            // for it.
                            m_oLastMousedItem = null;
                        }
                        mib.SetProperCursor();

                        if (mib.m_bNeedsRedraw)
                            bRedrawChart = true;
                    }
                }


                if (m_Chart.m_chartType == ChartType.ViewXY)
                {
                    ViewXY.ViewXY view = m_Chart.m_viewXY;
                    if (view.m_eZoomingState == ViewXY.ViewXY.ZD.C)
                    {
                        // In zooming state ZD.C a redraw is forced only when auto scroll bars are
                        // on, so they follow the view.
                        bRedrawChart |= m_Chart.m_viewXY.m_bAutoScrollBars;
                    }
                }
            }
            else if (eventType == MouseEventType.Down)
            {
                // Each press starts with no owner, so only the item that accepts it in MouseDown
                // becomes the current item.
                m_mouseObject.Item = null;
                // Remember the item that was active before this press. ResetMousedItems sets it
                // back to idle later.
                m_mibPrevMousedItem = m_mibMousedItem;

                if (MouseDown(eventArguments, eventType, chart))
                {
                    bReturn = true;

                    if (m_mouseObject.Item == null)
                    {
                        // The press was handled by the view but no item claimed it, so the
                        // previously active item loses its state and stops tracking moves.
                        SetMousedItemToIdle(m_mibMousedItem);
                        if (m_mibMousedItem is AnnotationBase)
                            (m_mibMousedItem as AnnotationBase).m_bStillMonitorMouseMove = false;
                        m_mibMousedItem = null;

                        if (m_Chart.m_chartType == ChartType.ViewXY)
                        {
                            bRedrawChart |= m_Chart.m_viewXY.m_eZoomingState == ViewXY.ViewXY.ZD.F && m_Chart.m_viewXY.m_bAutoScrollBars;
                        }
                    }
                }
                else
                    m_mibMousedItem = null;
            }
            else if (eventType == MouseEventType.Up)
            {
                m_mouseObject.Item = null;

                if (MouseUp(eventArguments, eventType, chart))
                    bReturn = true;
                else
                    m_mibMousedItem = null;

                if (m_Chart.m_chartType == ChartType.ViewXY)
                {
                    ViewXY.ViewXY view = m_Chart.m_viewXY;
                    if (view.m_eZoomingState == ViewXY.ViewXY.ZD.G)
                    {
                        // This sets both flags. With auto scroll bars off, the redraw is not
                        // forced and the branch without a moused item later also gets false.
                        bRedrawChart = bNoXYZooming = view.m_bAutoScrollBars;
                    }

                    // Releasing the button always ends any zooming state of the XY view.
                    view.m_eZoomingState = ViewXY.ViewXY.ZD.A;
                }

                ResetXYView();

                if (m_mouseObject.Item is MouseItemBase)
                {
                    MouseItemBase mib = m_mouseObject.Item as MouseItemBase;
                    if (mib.K == MouseItemBase.ObjectMouseState.Idle)
                        UpdateViewBecauseObjectProperties(mib);
                }

                // The item that had the mouse before the release but no longer owns it gets its
                // axes or scale refreshed once it has gone idle.
                if (m_oLastMousedItem != m_mouseObject.Item)
                {
                    if (m_oLastMousedItem is MouseItemBase)
                    {
                        MouseItemBase mib = m_oLastMousedItem as MouseItemBase;

                        if (mib.K == MouseItemBase.ObjectMouseState.Idle)
                            UpdateViewBecauseObjectProperties(mib);
                    }
                }
            }
            else if (eventType == MouseEventType.Clicked)
            {
                m_mouseObject.Item = null;
                m_mibPrevMousedItem = m_mibMousedItem;

                if (MouseClicked(eventArguments, eventType, chart))
                {
                    // After a click, the item that claimed the click becomes the active item; a
                    // non-MouseItemBase owner gives null.
                    if (m_mibMousedItem != m_mouseObject.Item)
                        m_mibMousedItem = m_mouseObject.Item as MouseItemBase;
                    bReturn = true;
                }
                else
                    m_mibMousedItem = null;

                ResetXYView();
            }
            else if (eventType == MouseEventType.DoubleClicked)
            {
                m_mouseObject.Item = null;
                m_mibPrevMousedItem = m_mibMousedItem;

                if (MouseDoubleClicked(eventArguments, eventType, chart))
                {
                    m_mibMousedItem = m_mouseObject.Item as MouseItemBase;
                    bReturn = true;
                }
                else
                    m_mibMousedItem = null;
            }
            else if (eventType == MouseEventType.WheelScrolled)
            {
                // The wheel is not routed to items here; MouseWheelScrolled handles it separately.
                m_mouseObject.Item = null;
            }

            // This must run before the legend early returns further down, or ACB would stay raised
            // and later redraws would be suppressed.
            lock (m_Chart.CBB)
                m_Chart.ACB--;

            if (bReturn)    // Mouse event was handled by some of the chart items
            {
                // Was the returned item a legend
                if (LegendBoxEventFired(m_mouseObject.Item, eventType))
                {
                    if (bRedrawChart || eventType != MouseEventType.Moved)
                        ChildPropertyChanged(this, this, 0);

                    return true;
                }

                // Store the mouse item reference
                mibNewMousedItem = m_mouseObject.Item as MouseItemBase;

                // Check if the old mouse item ref is valid and different from the new one
                if (mibOldMousedItem != null && mibOldMousedItem != mibNewMousedItem)
                {
                    bRedrawChart |= mibOldMousedItem.m_bNeedsRedraw;
                    if (mibOldMousedItem.K != MouseItemBase.ObjectMouseState.Idle)
                    {
                        SetMousedItemToIdle(mibOldMousedItem);
                        mibOldMousedItem.L = MouseItemBase.ObjectMouseState.IdleMouseOver;
                    }

                    mibOldMousedItem.SpecificOnChildPropertyChangedActions();

                    UpdateViewBecauseObjectProperties(mibOldMousedItem);
                }

                // if the ref to the new mousedItem is valid
                if (mibNewMousedItem != null)
                {
                    // Set a specific state for the MouseOver
                    if (!mibNewMousedItem.SpecificOnChildPropertyChangedActions()
                        && mibNewMousedItem is AnnotationBase)
                    {
                        AnnotationBase anno = mibNewMousedItem as AnnotationBase;
                        if (anno.K == MouseItemBase.ObjectMouseState.Resize || anno.K == MouseItemBase.ObjectMouseState.Rotate)
                        {
                            if (eventType == MouseEventType.Down)
                                anno.SetPrevSelfAndOuterRect();
                        }
                    }

                    mibNewMousedItem.SetProperCursor();
                    bRedrawChart |= mibNewMousedItem.m_bNeedsRedraw;

                    if (bRedrawChart)
                        UpdateViewBecauseObjectProperties(mibNewMousedItem);
                }
                else if (m_mouseObject.Item is MapItem)
                {
                    // A map item only needs a redraw when a different object is under the mouse
                    // than before.
                    bRedrawChart = m_mouseObject.Item != m_oLastMousedItem;
                }
                else
                {
                    OnMouseItemSet(bReturn, mibNewMousedItem);

                    // No MouseItemBase claimed a handled event, so the redraw depends on whether
                    // an XY zoom ended on this release.
                    bRedrawChart = bNoXYZooming;
                }
            }
            else if (mibOldMousedItem != null)
            {
                if (LegendBoxEventFired(mibOldMousedItem, eventType))
                {
                    SetMousedItemToIdle(mibOldMousedItem);
                    mibOldMousedItem.SetProperCursor();

                    ChildPropertyChanged(this, this, 0);

                    return true;
                }

                bRedrawChart = true;

                // On a move, annotations, line series cursors and constant lines keep their state
                // so a hover or drag on them is not cut off. On any other event only annotations
                // keep theirs.
                if (!(mibOldMousedItem is AnnotationBase) && !(mibOldMousedItem is LineSeriesCursor) && !(mibOldMousedItem is ConstantLine) && eventType == MouseEventType.Moved)
                    SetMousedItemToIdle(mibOldMousedItem);
                else if (!(mibOldMousedItem is AnnotationBase) && eventType != MouseEventType.Moved)
                    SetMousedItemToIdle(mibOldMousedItem);

                if (mibOldMousedItem.m_bNeedsRedraw)
                    UpdateViewBecauseObjectProperties(mibOldMousedItem);

                mibOldMousedItem.SpecificOnChildPropertyChangedActions();
                mibOldMousedItem.SetProperCursor();
            }
            else
            {
                OnMouseItemSet(bReturn, mibNewMousedItem);
            }

            // A pending redraw is dropped while ACB is above zero, unless m_iChartApplyCounter is
            // zero. This lets nested updates collect changes and invalidate once at the end.
            if (bRedrawChart && m_Chart != null)
                bRedrawChart = m_Chart.m_iChartApplyCounter == 0 || !(m_Chart.ACB > 0);

            if (bRedrawChart)
                ChildPropertyChanged(this, this, 0);

            return bReturn;
        }

        /// <summary>
        /// Clears the leftover interaction state of the concrete view after a release or click:
        /// zoom state ZD.I returns to ZD.A, and 3D panning and rotation stop.
        /// </summary>
        internal void ResetXYView()
        {
            if (this is ViewXY.ViewXY)
            {
                if (m_Chart.m_viewXY.m_eZoomingState == ViewXY.ViewXY.ZD.I)
                    m_Chart.m_viewXY.m_eZoomingState = ViewXY.ViewXY.ZD.A;
            }
            else if (this is Arction.WPF.LightningChartUltimate.Views.View3D.View3D)
            {
                m_Chart.m_view3D.m_bPanning = MouseButtonAction3D.None;
                m_Chart.m_view3D.m_bMouseRotating = false;
            }
            else if (this is Arction.WPF.LightningChartUltimate.Views.ViewPie3D.ViewPie3D)
            {
                m_Chart.m_viewPie3D.m_bPanning = MouseButtonAction3D.None;
                m_Chart.m_viewPie3D.m_bMouseRotating = false;
            }
        }

        /// <summary>
        /// Returns true only for a legend box owned by a series or an axis; such a legend handles
        /// the event itself. A legend without an owner, or any other object, returns false.
        /// </summary>
        private bool LegendBoxEventFired(object oMousedItem, MouseEventType eventType)
        {
            if (oMousedItem is LegendBoxBase)
            {
                Arction.WPF.LightningChartUltimate.Annotations.LegendBoxBase lb = oMousedItem as LegendBoxBase;
                if (lb.m_ownerSeries != null)
                {
                    lb.OnMouseEventFired(eventType);
                    return true;
                }
                else if (lb.m_ownerAxis != null)
                {
                    lb.OnInvertLegendBoxItemsEventFired();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the chart cursor after an event. If the event was handled while a series is
        /// held, hovering an X or Y axis other than the series' own shows the drag-and-drop cursor.
        /// This needs the axis to allow series drag-and-drop, axis type NB.B, and dragging not
        /// disabled on the series. Otherwise a held drag or selection shows the No cursor.
        /// </summary>
        private void OnMouseItemSet(bool bHandled, MouseItemBase mibNewMousedItem)
        {
            if (mibNewMousedItem != null && bHandled)
            {
                if (m_mibMousedItem is SeriesXY.SeriesBaseXY)
                {
                    SeriesXY.SeriesBaseXY sxy = m_mibMousedItem as SeriesXY.SeriesBaseXY;

                    if (mibNewMousedItem is Axes.AxisY)
                    {
                        Axes.AxisY ay = mibNewMousedItem as Axes.AxisY;
                        if (ay != sxy.m_axisYref && ay.m_bAllowSeriesDragDrop
                            && ay.m_eXYAxisType == Axes.AxisXYBase.NB.B && !sxy.m_bDisableDragging)
                        {
                            SetViewCursor(MouseCursors.DragDrop);
                        }
                        else
                        {
                            if (m_mibMousedItem.K == MouseItemBase.ObjectMouseState.Drag
                                 || m_mibMousedItem.K == MouseItemBase.ObjectMouseState.Selecting)
                                SetViewCursor(System.Windows.Input.Cursors.No);
                            else
                                SetViewCursor(MouseCursors.Default);
                        }
                    }
                    else if (mibNewMousedItem is Axes.AxisX)
                    {
                        Axes.AxisX ax = mibNewMousedItem as Axes.AxisX;
                        if (ax != sxy.m_axisXref && ax.m_bAllowSeriesDragDrop
                            && ax.m_eXYAxisType == Axes.AxisXYBase.NB.B && !sxy.m_bDisableDragging)
                        {
                            SetViewCursor(MouseCursors.DragDrop);
                        }
                        else
                        {
                            if (m_mibMousedItem.K == MouseItemBase.ObjectMouseState.Drag 
                                || m_mibMousedItem.K == MouseItemBase.ObjectMouseState.Selecting)
                                SetViewCursor(System.Windows.Input.Cursors.No);
                            else
                                SetViewCursor(MouseCursors.Default);
                        }
                    }
                    else
                    {
                        mibNewMousedItem.SetProperCursor();
                    }
                }
                else
                {
                    mibNewMousedItem.SetProperCursor();
                }
                return;
            }

            // An active item that is still engaged supplies its own cursor; an idle one falls back
            // to the default.
            if (m_mibMousedItem != null)
            {
                if (m_mibMousedItem.K == MouseItemBase.ObjectMouseState.Idle)
                    SetViewCursor(MouseCursors.Default);
                else
                    m_mibMousedItem.SetProperCursor();
                return;
            }

            if (this is Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY)
            {
                Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY vxy = this as Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY;

                // Panning is checked only in zooming state ZD.C or when a zoom button is set and
                // no item is hovered. The step-zoom check is a fallback for state ZD.I with the
                // zoom-to-extents mark shown. The default cursor is set only when neither applies,
                // so the cursor chosen by those checks is kept.
                bool bZoomingIsPossible = vxy.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom
                    || vxy.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom;

                bool bPanning = false;
                ModifierKeys keys  = m_Chart.GetModifierKeys();
                if (vxy.m_eZoomingState == ViewXY.ViewXY.ZD.C
                    || (bZoomingIsPossible && mibNewMousedItem == null))
                {
                    bPanning = vxy.CanPan(keys);
                }
                if (!bPanning)
                {
                    if (vxy.m_eZoomingState == ViewXY.ViewXY.ZD.I && vxy.m_bShowZoomToExtentsMark)
                    {
                        bPanning = vxy.CanStepZoom(keys);
                    }
                }

                if (!bPanning && mibNewMousedItem == null)
                {
                    SetViewCursor(MouseCursors.Default);
                }
            }
            else if (this is Arction.WPF.LightningChartUltimate.Views.View3D.View3D)
            {
                Arction.WPF.LightningChartUltimate.Views.View3D.View3D v3d = this as Arction.WPF.LightningChartUltimate.Views.View3D.View3D;
                if (v3d.m_bMouseRotating)
                    SetViewCursor(MouseCursors.Rotate);
                else if (v3d.m_bPanning != MouseButtonAction3D.None)
                    SetViewCursor(MouseCursors.Pan);
                else
                    SetViewCursor(MouseCursors.Default);
            }
            else if (this is Arction.WPF.LightningChartUltimate.Views.ViewPie3D.ViewPie3D)
            {
                Arction.WPF.LightningChartUltimate.Views.ViewPie3D.ViewPie3D v3d = this as Arction.WPF.LightningChartUltimate.Views.ViewPie3D.ViewPie3D;
                if (v3d.m_bMouseRotating)
                    SetViewCursor(MouseCursors.Rotate);
                else if (v3d.m_bPanning != MouseButtonAction3D.None)
                    SetViewCursor(MouseCursors.Pan);
                else
                    SetViewCursor(MouseCursors.Default);
            }
            else
                SetViewCursor(MouseCursors.Default);
        }

        /// <summary>
        /// Sets cursor.
        /// </summary>
        /// <param name="cur">Cursor.</param>
        internal virtual void SetViewCursor(System.Windows.Input.Cursor cur)
        {
            // The cursor is assigned only when it differs and the chart allows internal cursor
            // changes. An application that turns m_bAllowInternalMouseCursorChange off keeps its
            // own cursor.
            if (m_Chart != null)
            {
                if (m_Chart.Cursor != cur
                    && m_Chart.m_bAllowInternalMouseCursorChange)
                {
                    m_Chart.Cursor = cur;
                }
            }
        }

        /// <summary>
        /// Returns true if the mouse cursor is located such a place that is outside the graph area. 
        /// </summary>
        /// <returns>True if outside the graph area.</returns>
        internal virtual bool IsMouseOutsideGraphArea()
        {
            return false;
        }

        /// <summary>
        /// Refreshes whatever depends on the item: XY and polar series recheck their axes, and axes
        /// rebuild their scale components. Other item types need nothing here.
        /// </summary>
        private static void UpdateViewBecauseObjectProperties(MouseItemBase mib)
        {
            if (mib is SeriesXY.SeriesBaseXY)
                (mib as SeriesXY.SeriesBaseXY).CheckAxesBeforeRendering();
            else if (mib is SeriesPolar.SeriesBasePolar)
                (mib as SeriesPolar.SeriesBasePolar).CheckAxesBeforeRendering();
            else if (mib is Axes.AxisBase)
                (mib as Axes.AxisBase).UpdateScaleComponents();
        }

        /// <summary>
        /// Handles event when mouse moves.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        protected virtual bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType,
            LightningChartUltimate chart)
        {
            return false;
        }

        /// <summary>
        /// Checks if the mouse move occured on the same location many times, and then it needs to set
        /// the control's cursor manually, because normally the same cursor can't be set again.
        /// </summary>
        /// <param name="iMouseX">Mouse X coordinate in screen pixels (0 = left corner).</param>
        /// <param name="iMouseY">Mouse Y coordinates in screen pixels (0 = upper corner).</param>
        /// <returns>true if mouse did not moved during several sequential calls.</returns>
        protected bool MoveOnSameCoordinate(int iMouseX, int iMouseY)
        {
            // Forces the cursor when the pointer reports moves on the same spot. Setting the same
            // cursor again has no effect, so the stored zoom cursor is re-applied instead.
            // Example: moves at (10,5), (10,5), (10,5) give counts 1 and 2, and the third call
            // returns true. Any other coordinate resets the count to 0.
            bool bMouseIsMoveingOnSameCoordinates = false;

            if (iMouseX == m_pnLastMouseMove.X && iMouseY == m_pnLastMouseMove.Y)
            {
                m_iCountOfOnMouseMoveCoordOnSameLocation++;

                if (m_iCountOfOnMouseMoveCoordOnSameLocation >= 2)
                {
                    if (m_Chart.m_cZoomingLastMoveMouseCursor != null)
                        SetViewCursor(m_Chart.m_cZoomingLastMoveMouseCursor);

                    bMouseIsMoveingOnSameCoordinates = true;
                }
            }
            else
                m_iCountOfOnMouseMoveCoordOnSameLocation = 0;

            // The last position is stored on every call, so the repeat check always compares
            // against the immediately preceding move.
            m_pnLastMouseMove.X = iMouseX;
            m_pnLastMouseMove.Y = iMouseY;

            return bMouseIsMoveingOnSameCoordinates;
        }

        /// <summary>
        /// Handles event when mouse moves.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="bIsOutsideGraphArea">True if mouse event happened outside the graph area.</param>
        /// <param name="mibHandled">Mouse item that has already handled the event.</param>
        /// <returns>True is the event is handled by some of the Scrollbars, otherwise false.</returns>
        protected virtual bool HandleScrollBarsMouseMove(MouseEventArgs eventArguments, bool bIsOutsideGraphArea,
            MouseItemBase mibHandled)
        {
            // Scroll bars are tried from last to first, so the last one in the list wins where
            // they overlap. The loop stops at the first one that handles the move. The item that
            // already handled the event is skipped to avoid feeding it the move twice.
            if (m_Owner != null)
            {
                int iScrollCount = m_Chart.m_listScrollBars.Count;
                IList<ScrollBar> lstScrollBars = m_Chart.m_listScrollBars;
                for (int i = iScrollCount - 1; i >= 0; i--)
                {
                    ScrollBar sc = lstScrollBars[i];
                    if (mibHandled != sc)
                    {
                        if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, sc))
                        {
                            // A scroll bar of kind RF.F is remembered in m_oDisposalList while it
                            // is engaged. The up and click handlers clear it.
                            if (sc.IsOuterScrollBar == ScrollBar.RF.F)
                                m_Chart.m_oDisposalList = sc;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles event when mouse is pressed down.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        protected virtual bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // The press position is kept for later drag and click comparisons, and the item is
            // cleared so derived handlers assign the owner.
            m_pnMouseDownCoord = new PointInt(chart.VAB, chart.WAB);
            m_mouseObject.Item = null;

            return false;
        }

        /// <summary>
        /// Handles event when mouse is released.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        protected virtual bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            return false;
        }


        /// <summary>
        /// Handles event when mouse button is released.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="bIsOutsideGraphArea">Boolean variable to determine if the mouse is within the board graph area.</param>
        /// <param name="mousedObjectFirst">Boolean variable to determine which object gets the mouse event first.</param>
        /// <param name="exit">Boolean variable to check if the mouse event is exited</param>
        protected void HandleScrollBarsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType,
            bool bIsOutsideGraphArea, ref bool mousedObjectFirst, ref bool exit)
        {
            // Every scroll bar sees the release, unlike move and down, so any held bar can let go.
            // The remembered scroll bar is cleared afterwards.
            if (m_Owner != null)
            {
                int iScrollCount = m_Chart.m_listScrollBars.Count;
                IList<ScrollBar> lstScrollBars = m_Chart.m_listScrollBars;
                for (int i = iScrollCount - 1; i >= 0; i--)
                {
                    ScrollBar sc = lstScrollBars[i];
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref mousedObjectFirst,
                        ref exit, sc);
                }

                m_Chart.m_oDisposalList = null;
            }
        }

        /// <summary>
        /// Handles event when mouse button is pressed down and released 
        /// without any mouse movement.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type - Moved, Up, Down, Clicked, Double, etc.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        protected virtual bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            m_pnMouseClickedCoord = new PointInt(chart.VAB, chart.WAB);
            return false;
        }


        /// <summary>
        /// Handles event when mouse is clicked on the ScrollBarsin the board.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="bIsOutsideGraphArea">True if mouse event happened outside the graph area.</param>
        /// <returns>True is the event is handled by some of the Scrollbars, otherwise false.</returns>
        protected bool HandleScrollBarsClicked(MouseEventArgs eventArguments, MouseEventType eventType,
            bool bIsOutsideGraphArea)
        {
            // The first scroll bar that leaves its idle state after the click owns it and stops
            // the loop. The remembered scroll bar is cleared only when no bar took the click.
            if (m_Owner != null)
            {
                int iScrollCount = m_Chart.m_listScrollBars.Count;
                IList<ScrollBar> lstScrollBars = m_Chart.m_listScrollBars;
                for (int i = iScrollCount - 1; i >= 0; i--)
                {
                    ScrollBar sc = lstScrollBars[i];
                    if (sc.m_bMouseInteraction)
                    {
                        sc.LOB(eventArguments, eventType, global::A.HI.C, true, bIsOutsideGraphArea);
                        if (sc.K != MouseItemBase.ObjectMouseState.Idle)
                        {
                            m_mouseObject.Item = sc;
                            return true;
                        }
                    }
                }

                m_Chart.m_oDisposalList = null;
            }
            return false;
        }


        /// <summary>
        /// Handles event when mouse is double-clicked.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        protected virtual bool MouseDoubleClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // A double click gets the same handling as a single click unless a derived view
            // overrides it.
            return MouseClicked(eventArguments, eventType, chart);
        }

        /// <summary>
        /// Handles event when mouse wheel is used (zooms or pans in case of charts).
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>False if mouse event is not handled by this view, true otherwise.</returns>
        public virtual bool MouseWheelScrolled(MouseWheelEventArgs eventArguments, LightningChartUltimate chart)
        {
            return false;
        }

        #endregion

        #region utility methods

        /// <summary>
        /// Handles a move action.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="bIsOutsideGraphArea">True if mouse event happened outside the graph area.</param>
        /// <param name="item">Mouse item on which the event is handled.</param>
        /// <returns>True if the mouse is on the object and the interaction is allowed.</returns>
        protected virtual bool HandleMouseMoveAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // An item with mouse interaction off is never asked and never becomes the owner.
            if (!item.m_bMouseInteraction)
                return false;
            bool bHandled = false;
            item.LOB(eventArguments, MouseEventType.Moved, global::A.HI.C, true, bIsOutsideGraphArea);

            // These states mean the item is hovered or engaged; only the first such item in the
            // scan becomes m_mouseObject.Item. IdleMouseOver is already matched here, so the next
            // branch acts on Release.
            if (item.K == MouseItemBase.ObjectMouseState.IdleMouseOver
                || item.K == MouseItemBase.ObjectMouseState.Drag
                || item.K == MouseItemBase.ObjectMouseState.Resize
                || item.K == MouseItemBase.ObjectMouseState.Rotate
                || item.K == MouseItemBase.ObjectMouseState.Selecting
                || item.K == MouseItemBase.ObjectMouseState.ContextMenuSelecting
                || item.K == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
                || item.K == MouseItemBase.ObjectMouseState.Selected
                )
            {
                bHandled = true;
                if (m_mouseObject.Item == null)
                    m_mouseObject.Item = item;
            }
            else if (item.K == MouseItemBase.ObjectMouseState.IdleMouseOver
                || item.K == MouseItemBase.ObjectMouseState.Release)
            {
                if (m_mouseObject.Item == null)
                    m_mouseObject.Item = item;

                bHandled = true;
            }
            else if (item.K == MouseItemBase.ObjectMouseState.Idle)
            {
                // An item that fell back to idle gives up ownership. An annotation still
                // monitoring moves keeps it, so its drag can continue.
                if (m_mouseObject.Item == item)
                {
                    if (item is AnnotationBase) // Don't set to null, for annotation drag ok
                    {
                        AnnotationBase anno = item as AnnotationBase;
                        if (!anno.m_bStillMonitorMouseMove)
                            m_mouseObject.Item = null;
                    }
                    else
                        m_mouseObject.Item = null;
                }
            }
            return bHandled;
        }

        /// <summary>
        /// Handles a down action.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="bIsOutsideGraphArea">True if mouse event happened outside the graph area.</param>
        /// <param name="item">Mouse item on which the event is handled.</param>
        /// <returns>True if the interaction is allowed and the event is handled, false otherwise.</returns>
        protected virtual bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea,
            MouseItemBase item)
        {
            // A pressed item takes ownership only if none exists yet. A band whose drag is on may
            // replace the current owner. The previously active item is set idle first so only one
            // item is engaged at a time.
            if (!item.m_bMouseInteraction)
                return false;

            item.LOB(eventArguments, MouseEventType.Down, global::A.HI.C, true, bIsOutsideGraphArea);
            if (item.K != MouseItemBase.ObjectMouseState.Idle)
            {
                if (m_mouseObject.Item == null || (item is Band && (item as Band).m_bMouseDragOn))
                {
                    m_mouseObject.Item = item;

                    if (m_mibMousedItem != item)
                        SetMousedItemToIdle(m_mibMousedItem);
                    m_mibMousedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a down action.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="bIsOutsideGraphArea">True if mouse event happened outside the graph area.</param>
        /// <returns>True if the event is handled, false otherwise.</returns>
        protected bool HandleScrollBarsMouseDown(MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea)
        {
            // The first scroll bar, from the end of the list, that accepts the press wins; a bar
            // of kind RF.F is remembered for the release.
            if (m_Owner != null)
            {
                int iScrollCount = m_Chart.m_listScrollBars.Count;
                IList<ScrollBar> lstScrollBars = m_Chart.m_listScrollBars;
                for (int i = iScrollCount - 1; i >= 0; i--)
                {
                    ScrollBar sc = lstScrollBars[i];
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, sc))
                    {
                        if (sc.IsOuterScrollBar == ScrollBar.RF.F)
                            m_Chart.m_oDisposalList = sc;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles event when mouse button is released.
        /// </summary>
        /// <param name="eventArguments">Event arguments which contain specific mouse information.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="bIsOutsideGraphArea">Boolean variable to determine if the mouse is within the board graph area.</param>
        /// <param name="bMousedObjectFirst">Boolean variable to determine which object gets the mouse event first.</param>
        /// <param name="bExit">Boolean variable to check if the mouse event is exited</param>
        /// <param name="item">Mouse item on which the event is handled.</param>
        protected virtual void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType,
            bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
        {
            if (!item.m_bMouseInteraction) return;

            // bExit is set when the current owner sees the release, even if it does not accept it.
            bExit |= (m_mouseObject.Item == item);
            if (item.LOB(eventArguments, eventType, global::A.HI.C, false, bIsOutsideGraphArea))
            {
                // With bMousedObjectFirst true on entry, the first item that accepts the release
                // keeps its state and the flag is cleared. Every later accepting item is then set
                // to idle.
                if (!bMousedObjectFirst)
                    SetMousedItemToIdle(item);
                
                bMousedObjectFirst = false;
                bExit = true;

                if (m_mouseObject.Item == null)
                    m_mouseObject.Item = item;
            }
        }

        #endregion

        internal delegate object CoerceValueHandler(DependencyObject d, object e);

        /// <summary>
        /// Moves an item to Idle and keeps its former state in L; an item already idle leaves L as
        /// it was. It always marks the item for redraw and clears the drag or resize state specific
        /// to axes and bands. A null item is ignored.
        /// </summary>
        protected static void SetMousedItemToIdle(MouseItemBase mib)
        {
            if (mib == null)
                return;

            if (mib.K != MouseItemBase.ObjectMouseState.Idle)
            {
                mib.L = mib.K;
                mib.K = MouseItemBase.ObjectMouseState.Idle;
            }

            mib.m_bNeedsRedraw = true;

            if (mib is Axes.AxisXYBase)
            {
                Axes.AxisXYBase axisXYBase = mib as Axes.AxisXYBase;
                axisXYBase.m_eReleasedState_ResizingOrScaling = Axes.AxisXYBase.OB.A;
                axisXYBase.m_eXYAxisType = Axes.AxisXYBase.NB.A;
            }
            else if (mib is Axes.Axis3DBase)
            {
                Axes.Axis3DBase axisY = mib as Axes.Axis3DBase;
                axisY.ReleasedState_ResizingOrScaling = Axes.Axis3DBase.F.A;
                axisY.m_sef_3D_Axis_Type = Axes.Axis3DBase.C.A;
                axisY.m_bUpdatingView = true;
            }
            else if (mib is AnnotationBase)
            {
                AnnotationBase anno = mib as AnnotationBase;
                anno.m_bNeedsRedraw = true;
            }
            else if (mib is Band)
            {
                Band band = mib as Band;
                band.m_bMouseDragOn = false;
            }
            else if (mib is SeriesBaseXY)
            {
                (mib as SeriesBaseXY).CheckAxesBeforeRendering();
            }
        }

        /// <summary>
        /// Releases every item this view still refers to and drops the references. Order does not
        /// matter because setting an already idle item to idle again only marks it for redraw.
        /// </summary>
        internal virtual void ResetMousedItems()
        {
            if (m_mouseObject != null && m_mouseObject.Item is MouseItemBase)
            {
                MouseItemBase mib = m_mouseObject.Item as MouseItemBase;
                SetMousedItemToIdle(mib);
                m_mouseObject.Item = null;
            }

            SetMousedItemToIdle(m_oLastMousedItem as MouseItemBase);
            SetMousedItemToIdle(m_mibPrevMousedItem);
            SetMousedItemToIdle(m_mibMousedItem);

            m_oLastMousedItem = null;
            m_mibPrevMousedItem = null;
            m_mibMousedItem = null;
        }

        /// <summary>
        /// Changing the z-order of the annotation.
        /// </summary>
        /// <param name="anno">AnnotationBase to use</param>
        /// <param name="strAction">OrderChageAction string value</param>
        /// <param name="view">View for update list of annotations</param>
        internal void ChangeAnnotationOrder(AnnotationBase anno, string strAction, ViewBase view)
        {
            // The view's annotation list is copied, reordered and written back in full. A view
            // type not listed here, or an annotation not in the list, leaves everything unchanged.
            List<AnnotationBase> lstAnno = null;

            // Get the Annotations list of the view
            if (view is ViewXY.ViewXY)
            {
                ViewXY.ViewXY viewXY = view as ViewXY.ViewXY;
                int iCount = viewXY.m_listAnnotations.Count;
                lstAnno = new List<AnnotationBase>(iCount);
                for (int i = 0; i < iCount; i++)
                    lstAnno.Add(viewXY.m_listAnnotations[i] as AnnotationBase);
            }
            else if (view is Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar)
            {
                Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar viewPolar = view as Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar;
                int iCount = viewPolar.m_listAnnotations.Count;
                lstAnno = new List<AnnotationBase>(iCount);
                for (int i = 0; i < iCount; i++)
                    lstAnno.Add(viewPolar.m_listAnnotations[i] as AnnotationBase);
            }
            else if (view is View3D.View3D)
            {
                View3D.View3D view3D = view as View3D.View3D;
                int iCount = view3D.m_listAnnotations.Count;
                lstAnno = new List<AnnotationBase>(iCount);
                for (int i = 0; i < iCount; i++)
                    lstAnno.Add(view3D.m_listAnnotations[i] as AnnotationBase);
            }
            else if (view is ViewPie3D.ViewPie3D)
            {
                ViewPie3D.ViewPie3D viewPie3D = view as ViewPie3D.ViewPie3D;
                int iCount = viewPie3D.m_listAnnotations.Count;
                lstAnno = new List<AnnotationBase>(iCount);
                for (int i = 0; i < iCount; i++)
                    lstAnno.Add(viewPie3D.m_listAnnotations[i] as AnnotationBase);
            }
            if (lstAnno == null)
                return;

            // Get the index of the Annotation.
            int iIndex = lstAnno.IndexOf(anno);
            if (iIndex < 0)
                return;

            // Order Change
            if (strAction == OrderChangeAction.BringToFront.ToString())
            {
                lstAnno.RemoveAt(iIndex);
                lstAnno.Add(anno);
            }
            else if (strAction == OrderChangeAction.MoveBack.ToString())
            {
                if (iIndex > 0)
                {
                    lstAnno.RemoveAt(iIndex);
                    lstAnno.Insert(iIndex - 1, anno);
                }
            }
            else if (strAction == OrderChangeAction.MoveFront.ToString())
            {
                if (iIndex < lstAnno.Count - 1)
                {
                    lstAnno.RemoveAt(iIndex);
                    lstAnno.Insert(iIndex + 1, anno);
                }
            }
            else if (strAction == OrderChangeAction.SendToBack.ToString())
            {
                if (iIndex > 0)
                {
                    lstAnno.RemoveAt(iIndex);
                    lstAnno.Insert(0, anno);
                }
            }

            // Update the Annotation list of the view
            if (view is ViewXY.ViewXY)
            {
                ViewXY.ViewXY viewXY = view as ViewXY.ViewXY;
                viewXY.m_listAnnotations.Clear();
                for (int i = 0, iCount = lstAnno.Count; i < iCount; i++)
                    viewXY.m_listAnnotations.Add(lstAnno[i] as Annotations.AnnotationXY);
            }
            else if (view is Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar)
            {
                Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar viewPolar = view as Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar;
                viewPolar.m_listAnnotations.Clear();
                for (int i = 0, iCount = lstAnno.Count; i < iCount; i++)
                    viewPolar.m_listAnnotations.Add(lstAnno[i] as Annotations.AnnotationPolar);
            }
            else if (view is View3D.View3D)
            {
                View3D.View3D view3D = view as View3D.View3D;
                view3D.m_listAnnotations.Clear();
                for (int i = 0, iCount = lstAnno.Count; i < iCount; i++)
                    view3D.m_listAnnotations.Add(lstAnno[i] as Annotations.Annotation3D);
            }
            else if (view is ViewPie3D.ViewPie3D)
            {
                ViewPie3D.ViewPie3D viewPie3D = view as ViewPie3D.ViewPie3D;
                viewPie3D.m_listAnnotations.Clear();
                for (int i = 0, iCount = lstAnno.Count; i < iCount; i++)
                    viewPie3D.m_listAnnotations.Add(lstAnno[i] as Annotations.Annotation3DPie);
            }
        }
        
        /// <summary>
        /// Changed view must be invalidated with the remove/add list objects
        /// </summary>
        /// <param name="sender">List object</param>
        /// <param name="e">List Change Event Info</param>
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            // Adding or removing X axes makes every axis with triggering set re-run FID, so
            // triggering follows the new axis set.
            if (this is Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY)
            {
                Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY view = this as Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY;
                if (sender == view.m_listXAxes)
                {
                    foreach (Arction.WPF.LightningChartUltimate.Axes.AxisX triggerXaxis in view.m_listXAxes)
                        if (triggerXaxis.m_triggering != null)
                            triggerXaxis.m_triggering.FID();
                }
            }

            // Any list change is reported as a property change of this view so the chart redraws.
            ChildPropertyChanged(this, sender, 0);
        }
    }
}
