/*
 * Defines the draggable event marker that holds an X value and raises PositionChanged when that
 * value changes. Mouse events pass through HandleMouseEvent into MouseStateEvaluation. While the
 * marker is dragged, that step either copies the raw mouse pixel into the offset (a chart marker
 * not bound to its X axis) or converts the mouse X, shifted by the drag offset, into an axis
 * value. Setting XValue stores the value, lets PositionChanged handlers request cancelled
 * rendering, and then calls NotifyChanged with a flag when they did.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Event marker base class.
    /// </summary>
    [Serializable]
    [Description("Event marker base class.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public abstract class EventMarkerBase : EventMarkerCommonBase
    {
        // Set while the marker is dragged (its mouse state).
        internal bool IsDragging
        {
            get { return MouseState == Arction.Wpf.Charting.MouseItemBase.ObjectMouseState.Drag; }
        }

        #region Delegates and Events (2)

        /// <summary>
        /// The delegate to use for handlers that receive the PositionChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the PositionChanged event.")]
        public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

        /// <summary>
        /// Handlers are not serialized with the marker, so after deserialization the event has no
        /// subscribers until they are added again.
        /// </summary>
        [NonSerialized]
        private PositionChangedEventHandler m_positionChanged;

        /// <summary>
        /// Event marker position on axis has been changed.
        /// </summary>
        [Description("Event marker position on axis has been changed.")]
        public event PositionChangedEventHandler PositionChanged
        {
            // Adds the handler without a lock. It combines the handler with a snapshot of the
            // delegate and retries whenever CompareExchange finds that another thread replaced the
            // field in the meantime.
            add
            {
                PositionChangedEventHandler d1 = m_positionChanged, d2, d3;
                do
                {
                    d2 = d1;
                    d3 = (PositionChangedEventHandler)System.Delegate.Combine(d2, value);
                }
                while ((d1 = System.Threading.Interlocked.CompareExchange<PositionChangedEventHandler>(ref m_positionChanged, d3, d2)) != d2);
            }
            // Same retry loop as add, with Delegate.Remove. Removing a handler that is not
            // subscribed leaves the list unchanged.
            remove
            {
                PositionChangedEventHandler d1 = m_positionChanged, d2, d3;
                do
                {
                    d2 = d1;
                    d3 = (PositionChangedEventHandler)System.Delegate.Remove(d2, value);
                }
                while ((d1 = System.Threading.Interlocked.CompareExchange<PositionChangedEventHandler>(ref m_positionChanged, d3, d2)) != d2);
            }
        }

        #endregion Delegates and Events

        #region Fields (1)

        /// <summary>
        /// Backing field of XValue. The drag step writes it directly, so that path raises neither
        /// PositionChanged nor NotifyChanged.
        /// </summary>
        internal double m_dXValue = 0;

        #endregion Fields

        #region Constructors (2)

        internal EventMarkerBase()
            : base()
        {

        }

        /// <summary>
        /// Event marker base constructor.
        /// </summary>
        /// <param name="owner">Owner/parent chart node reference.</param>
        public EventMarkerBase(IChartNode owner)
            : base(owner)
        {

        }

        #endregion Constructors

        #region Methods (4)

        /// <summary>
        /// Takes the mouse event and then the marker's mouse-state step (MouseStateEvaluation);
        /// hidden or non-interactive markers ignore mouse input.
        /// </summary>
        internal override bool HandleMouseEvent(
            System.Windows.Input.MouseEventArgs e,
            Arction.Wpf.Charting.MouseEventType eventType,
            MouseEventSource source,
            bool overItem,
            bool buttonDown,
            bool handled
        )
        {
            // Returning here also skips the base handling, so neither the mouse state nor a drag
            // in progress is updated.
            if (!m_bVisible || !m_bMouseInteraction) return false;

            // The caller's source is replaced by MouseEventSource.Default. The base result is
            // OR-ed with the drag result below, so either one reports the event as handled.
            var bRet = base.HandleMouseEvent(e, eventType, MouseEventSource.Default, overItem, buttonDown, handled);

            // The drag takes the new place in the mouse-state step, which the chart event marker wraps to tell of it.
            return MouseStateEvaluation(e, eventType, ChartMouseEvens.None, false, false) | bRet;
        }

        /// <summary>
        /// A mouse event reached the marker (012's chart event marker's name): while dragging, updates either the free
        /// pixel offset or the X value from the mouse; true when its mouse state changed or it is dragged.
        /// </summary>
        internal virtual bool MouseStateEvaluation(System.Windows.Input.MouseEventArgs e, MouseEventType eMouseEventType, ChartMouseEvens eChartEvent, bool bAnnotationGroupHandled, bool bObjectGroupHandled)
        {
            // Starts true only when the mouse state differs from the previous one, for example on
            // entering or leaving Drag.
            bool bRet = m_OldMouseState != m_mouseState;

            // While dragging, the result is always true, even if the value update below fails.
            if (this.MouseState == Arction.Wpf.Charting.MouseItemBase.ObjectMouseState.Drag)
            {
                bRet = true;

                // Any exception during the update is swallowed by the empty catch, leaving the
                // value from the previous step.
                try
                {
                    bool bSetXValueNow = false;
                    if (this is ChartEventMarker)
                    {
                        // A chart marker that is not bound to its X axis just follows the mouse
                        // pixel. Its offset becomes the mouse position and no axis value is
                        // computed.
                        if (!(this as ChartEventMarker).m_bBindToXAxis)
                        {
                            m_offset.m_iX = m_iMouseX;
                            m_offset.m_iY = m_iMouseY;
                            bSetXValueNow = true;
                        }
                    }
                    if (!bSetXValueNow)
                    {
                        // With no assigned axis, d stays 0, so the marker's X value becomes 0.
                        double d = 0;
                        Arction.Wpf.Charting.Axes.AxisX xAxis = null;
                        bool bClipInsideGraph = false;
                        if (this is ChartEventMarker)
                        {
                            ChartEventMarker tot = (this as ChartEventMarker);
                            xAxis = tot.AssignedXAxis;
                            bClipInsideGraph = tot.m_bClipInsideGraph;
                        }
                        else if (this is SeriesEventMarker)
                        {
                            SeriesEventMarker tot = (SeriesEventMarker)(object)this;
                            xAxis = tot.AssignedXAxis;
                            bClipInsideGraph = tot.m_bClipInsideGraph;
                        }

                        // Only chart and series markers supply an axis and a clipping flag here.
                        // Any other subclass leaves xAxis null.
                        if (xAxis != null)
                        {
                            // Adds the offset captured at drag start, so the grabbed point rather
                            // than the cursor tip is converted. Example: mouse X 200 with offset 7
                            // converts pixel 207.
                            if (IsDragging)
                                xAxis.CoordToValue(m_iMouseX + m_iDragOffsetX, out d, bClipInsideGraph);
                            else
                                xAxis.CoordToValue(m_iMouseX, out d, true);
                        }

                        m_dXValue = d;
                    }
                }
                catch { }
            }

            return bRet;
        }

        /// <summary>
        /// Reports the relink as changed whenever the marker has no owning chart yet but sits
        /// directly under an XY series or an XY view. Otherwise the base result stands.
        /// </summary>
        internal override bool TDC(INodeOwner owner)
        {
            var bRet = base.TDC(owner);

            {
                if (owner != this && OwnerChart == null)
                {
                    if (ParentNode is Wpf.Charting.SeriesXY.SeriesBaseXY)
                    {
                        var ser = (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)ParentNode;
                        var view = (Arction.Wpf.Charting.Views.ViewXY.ViewXY)ser.ParentNode;
                        bRet = true;
                    }
                    else if (ParentNode is Wpf.Charting.Views.ViewXY.ViewXY)
                    {
                        var view = (Arction.Wpf.Charting.Views.ViewXY.ViewXY)ParentNode;
                        bRet = true;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Runs the common base's restore step (drag cursor and owner link) and then relinks this
        /// marker's own owner chain.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            base.OnDeserialized(context);

            RelinkOwner(this);
        }

        #endregion Methods

        #region Properties (1)

        [DefaultValue(typeof(double), "0")]
        [Description("X value of event.")]
        public double XValue
        {
            get
            {
                return m_dXValue;
            }

            set
            {
                // Uses exact comparison, so 1.0 followed by 1.0 changes nothing. NaN never equals
                // itself, so assigning NaN always counts as a change.
                bool b = false;
                if (m_dXValue != value)
                    b = true;

                // The new value is stored before handlers run, so reading XValue inside a handler
                // already returns it.
                m_dXValue = value;
                if (b)
                {
                    bool bCancel = false;
                    // The event is raised only when an owning chart exists and allows events.
                    if (OwnerChart != null && OwnerChart.CanRaiseEvents(false) && m_positionChanged != null)
                    {
                        PositionChangedEventArgs args = new PositionChangedEventArgs();
                        // Handlers start with CancelRendering false and may set it to true. The
                        // value is read back after all of them return.
                        args.CancelRendering = bCancel;
                        args.NewValue = m_dXValue;
                        args.Marker = this;
                        m_positionChanged(this, args);
                        bCancel = args.CancelRendering;
                    }

                    uint uiFlags = 0;
                    // A handler's cancel request travels to NotifyChanged only as this flag bit.
                    // NotifyChanged is called whether or not an event was raised.
                    if (bCancel)
                        uiFlags |= 32768;

                    NotifyChanged(this, this, uiFlags, "");
                }
            }
        }

        #endregion Properties
    }
}
