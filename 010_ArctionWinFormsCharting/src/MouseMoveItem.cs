/*
 * Adds drag-to-move on top of the base mouse state machine. After the base OnMouse, a Selecting
 * item becomes Drag once the pointer moves beyond a small distance from the press point. Each drag
 * step converts the pointer into data coordinates of the active view's axes and stores them in
 * dLocation. Leaving Drag computes the position once more and resets the cursor, and DoMouseLoop
 * raises MovedByMouse while the drag lasts. hasBeenMoved marks a location set by the user;
 * ResetLocation and disabling MoveByMouse clear it.
 */
using Arction.Common.Utils;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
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
    public partial class MouseMoveItem : HighlightingItemBase
    {
        #region Designer readable properties

        #region public bool MoveByMouse
        internal bool m_bMoveByMouse = true;
        /// <summary>
        /// Allow moving by mouse.
        /// </summary>
        [DefaultValue(true)]
        [Description("Allow moving by mouse.")]
        public bool MoveByMouse
        {
            // Invalidates only when SetMoveByMouse reports an actual change, so assigning the same
            // value does nothing.
            set
            {
                // Try to change it ...
                if (SetMoveByMouse(value) == true)
                {
                    this.Invalidate(this, this, 0u, "");
                }
            }
            get
            {
                return this.m_bMoveByMouse;
            }
        }
        #endregion
        #endregion

        #region Events

        #region public event MouseEventHandler MovedByMouse
        /// <summary>
        /// Moved by mouse.
        /// </summary>
        [Description("Moved by mouse.")]
        public virtual event MouseEventHandler MovedByMouse;
        #endregion

        #endregion

        /// <summary>
        /// Measured as |dx| + |dy| from the press point. Example: press at (100,50) and now
        /// (103,53) gives 6 &gt; 5, so a drag starts; (102,53) gives 5, so the item stays
        /// Selecting.
        /// </summary>
        [NonSerialized]
        protected int m_iMouseDragDistanceTolerance = 5;
        #region Private variables
        /// <summary>
        /// Stays NaN until the first call to SetItemDragPosition.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D dLocation = new PointDouble2D(Double.NaN, Double.NaN);

        [NonSerialized]
        internal bool hasBeenMoved;

        [NonSerialized]
        protected bool m_bIsDraggable = true;

        /// <summary>
        /// Fallback axes, used when the item's Series is neither an XY series nor an axis, or
        /// neither a polar series, sector nor polar axis.
        /// </summary>
        [NonSerialized]
        internal Arction.WinForms.Charting.Axes.AxisX axisX;
        [NonSerialized]
        internal Arction.WinForms.Charting.Axes.AxisY axisY;
        [NonSerialized]
        internal Arction.WinForms.Charting.Axes.AxisPolar axisPolar;
        [NonSerialized]
        internal Arction.WinForms.Charting.Axes.AxisSmith axisSmith;
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Default constructor. Mouse action has no owner.
        /// </summary>
        public MouseMoveItem() { }

        /// <summary>
        /// Constructor for creating a mouse action that belongs to a specific chart instance.
        /// </summary>
        /// <param name="owner"></param>
        public MouseMoveItem(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Drops the handlers and the axis references before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.MovedByMouse = null;
            this.axisPolar = null;
            this.axisX = null;
            this.axisY = null;
            this.axisSmith = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Deserialization runs no field initializers, so the tolerance, the NaN location and the
        /// draggable flag are set again here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.m_iMouseDragDistanceTolerance = 5;
            this.dLocation = new PointDouble2D(Double.NaN, Double.NaN);
            this.m_bIsDraggable = true;
        }

        #endregion

        #region internal override bool OnMouse(MouseEventArgs mouseEventArgs, ActiveMouseEvent activeMouseEvent, ActiveMouseButtons eventButton, bool notViewSpecific, bool isActiveMouseButtonLeft, bool isDragActiveForMoveOrResize)
        internal override bool OnMouse(MouseEventArgs mouseEventArgs, MouseEventType activeMouseEvent, ActiveMouseButtons eventButton, bool notViewSpecific, bool isActiveMouseButtonLeft, bool isDragActiveForMoveOrResize)
        {
            bool bObjectChanged = base.OnMouse(mouseEventArgs, activeMouseEvent, eventButton, notViewSpecific, isActiveMouseButtonLeft, isDragActiveForMoveOrResize);

            // Configure object state machine
            if (this.stateObject == ObjectMouseState.Selecting)
            {
                // Check if we're moving
                if (activeMouseEvent == MouseEventType.Moved)
                {
                    // Only a Moved event in Selecting can start a drag. When
                    // isDragActiveForMoveOrResize is true, the drag test fails and the next check
                    // sets Resize instead.
                    if (this.m_bMoveByMouse &&
                        isDragActiveForMoveOrResize == false &&
                        this.m_iMouseDragDistanceTolerance < Math.Abs(this.MouseDownX - this.m_iMouseX) + Math.Abs(this.MouseDownY - this.m_iMouseY))
                    {
                        this.stateObject = ObjectMouseState.Drag;
                        this.hasBeenMoved = true;
                        this.SetItemDragStartPosition();
                    }

                    // Check if mouse button down on ear
                    if (isDragActiveForMoveOrResize == true)
                    {
                        this.stateObject = ObjectMouseState.Resize;
                    }
                }
            }

            // Runs once when Drag ends, whether by Release or by Idle after an Up outside the
            // item. It computes the final data position, and it resets the cursor only when
            // notViewSpecific is false.
            if (this.stateLastObject == ObjectMouseState.Drag && this.stateObject != ObjectMouseState.Drag)
            {
                if (notViewSpecific == false)
                    SetChartCursor(Arction.WinForms.Charting.MouseCursors.Default);
                SetItemDragPosition(this.m_iMouseX, this.m_iMouseY, true);
                bObjectChanged = true;
            }

            if (this.stateObject == ObjectMouseState.Drag)
            {
                // The offset is current minus press point, the reverse of
                // SetItemDragStartPosition. Example: press (100,50), pointer (107,50) gives grab
                // (7,0).
                this.grabCoordsX = this.m_iMouseX - this.MouseDownX;
                this.grabCoordsY = this.m_iMouseY - this.MouseDownY;
                SetItemDragPosition(this.m_iMouseX, this.m_iMouseY, false);
                bObjectChanged = true;
            }

            // Any Up after a non-Idle state ends as Release unless the base set Open or Selected.
            // A drag cancelled to Idle by an Up outside the item therefore also ends as Release.
            if (this.stateLastObject != ObjectMouseState.Idle && activeMouseEvent == MouseEventType.Up)
            {
                if (this.stateObject != ObjectMouseState.Open && this.stateObject != ObjectMouseState.Selected)
                    this.stateObject = ObjectMouseState.Release;

                bObjectChanged = true;
            }

            // m_bObjectChanged is recomputed for the adjusted state, while the return value stays
            // the accumulated bObjectChanged.
            this.m_bObjectChanged = HandleAppearanceChange();
            return bObjectChanged;
        }
        #endregion

        #region protected virtual void SetItemDragPosition(int x, int y, bool FinalPosition)
        protected virtual void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            // When the owner is invalid or no conversion applies, dLocation receives the raw
            // pointer values.
            double tmpX = x;
            double tmpY = y;
            this.hasBeenMoved = true;

            if (Owner.IsValid(false))
            {
                if (this.Owner.m_chartType == ActiveView.ViewXY)
                {
                    var parentViewXY = this.Owner.m_viewXY;

                    AxisX axisX = null;
                    AxisY axisY = null;

                    // XY series use their own axes. A Band uses its X axis only with the Specified
                    // binding and otherwise falls back. Axis items use themselves, and other items
                    // use the axisX/axisY fields. Any axis still missing is taken as the view's
                    // first X or Y axis.
                    if (this.Series is SeriesBaseXY)
                    {
                        var seriesBaseXY = this.Series as SeriesBaseXY;
                        if (seriesBaseXY is Band)
                        {
                            if ((seriesBaseXY as Band).m_enumBinding == Band.BindingOverrideMode.Specified)
                                axisX = seriesBaseXY.axisX;
                            axisY = seriesBaseXY.axisY;
                        }
                        else
                        {
                            axisX = seriesBaseXY.axisX;
                            axisY = seriesBaseXY.axisY;
                        }
                    }
                    else if (this.Series is AxisX)
                        axisX = this.Series as AxisX;
                    else if (this.Series is AxisY)
                        axisY = this.Series as AxisY;
                    else
                    {
                        axisX = this.axisX;
                        axisY = this.axisY;
                    }

                    if (axisX == null)
                        axisX = (parentViewXY.m_listXAxes != null && parentViewXY.m_listXAxes.Count > 0) ? parentViewXY.m_listXAxes[0] : null;
                    if (axisY == null)
                        axisY = (parentViewXY.m_listYAxes != null && parentViewXY.m_listYAxes.Count > 0) ? parentViewXY.m_listYAxes[0] : null;

                    // Event markers clip the X conversion according to their own clip flags; the Y
                    // conversion is never clipped here.
                    if (axisX != null && axisY != null)
                    {
                        if (this is ChartEventMarker)
                        {
                            ChartEventMarker _this = this as ChartEventMarker;
                            axisX.CoordToValue(x, out tmpX, _this.m_bClipInsideGraph || _this.m_bClipInsideXRange, false);
                        }
                        else if (this is SeriesEventMarker)
                        {
                            SeriesEventMarker _this = this as SeriesEventMarker;
                            axisX.CoordToValue(x, out tmpX, _this.m_bClipInsideGraph, false);
                        }
                        else
                            axisX.CoordToValue(x, out tmpX, false, false);
                        axisY.CoordToValue(y, out tmpY, false);
                    }
                }
                else if (Owner.m_chartType == ActiveView.ViewPolar)
                {
                    var axisPolar = this.axisPolar;
                    if (this.Series is AxisPolar)
                        axisPolar = this.Series as AxisPolar;
                    else if (this.Series is SeriesBasePolar)
                        axisPolar = (this.Series as SeriesBasePolar).axisPolar;
                    else if (this.Series is Sector)
                        axisPolar = (this.Series as Sector).axisPolar;

                    if (axisPolar != null)
                    {
                        double dRadius = axisPolar.cachedDiameter / 2.0;

                        // A polar sector title's point offset is removed before conversion, so the
                        // pointer maps to the title's base position.
                        if (this is PolarSectorTitle)
                        {
                            var title = this as PolarSectorTitle;
                            x -= title.m_pointOffset.m_iX;
                            y -= title.m_pointOffset.m_iY;
                        }

                        axisPolar.CoordToValue(x, y, dRadius, out tmpX, out tmpY, false);

                        // For sectors the first value is made relative to m_dBeginAngle. Example:
                        // 75 with a begin angle of 30 stores 45.
                        if (this.Series is Sector)
                            tmpX -= (this.Series as Sector).m_dBeginAngle;
                    }
                }
                else if (Owner.m_chartType == ActiveView.ViewSmith)
                {
                    // Unlike the XY and polar views, a missing Smith axis throws instead of
                    // leaving pixel values.
                    var axisSmith = Owner.m_viewSmith.Axis;

                    if (axisSmith == null)
                        throw new ArgumentException(ResourceStrings.Get(30712));

                    axisSmith.CoordToValue(
                        x, y,
                        out tmpX, out tmpY, false);
                }
            }

            // Set in Data coordinates
            this.dLocation = new PointDouble2D(tmpX, tmpY);
        }
        #endregion

        #region public override void SetProperCursor()
        public override void SetProperCursor()
        {
            // The base runs first and this method then overrides it. The net result is Hand for
            // Drag and Default for every state except Resize, including Selecting, where the base
            // set Hand. Resize keeps whatever cursor is current.
            base.SetProperCursor();
            if (this.stateObject == ObjectMouseState.Drag)
            {
                SetChartCursor(Cursors.Hand);
            }
            else if (this.stateObject == ObjectMouseState.Resize)
            {
                // Subclass
            }
            else
            {
                SetChartCursor(Arction.WinForms.Charting.MouseCursors.Default);
            }
        }
        #endregion

        #region internal override bool DoMouseLoop()
        internal override bool DoMouseLoop()
        {
            // MovedByMouse is raised on every loop while in Drag, unless the base events already
            // returned true.
            bool bNoRefresh = base.DoMouseLoop();
            if (bNoRefresh == false && (this.stateObject == ObjectMouseState.Drag))
            {
                return InvokeMovedByMouseEvent();
            }
            return bNoRefresh;
        }
        #endregion

        #region public void ResetLocation()
        /// <summary>
        /// Resets location to default by detaching user location from the chart.
        /// </summary>
        public void ResetLocation()
        {
            // Only the moved flag is cleared; dLocation keeps its last value.
            this.hasBeenMoved = false;
            this.Invalidate(this, this, 0u, "");
        }
        #endregion

        #region protected virtual bool InvokeMovedByMouseEvent()
        protected virtual bool InvokeMovedByMouseEvent()
        {
            return this.Owner.IsValid(false) && this.Owner.RaiseEvent(this.MovedByMouse, this, this.mouseEventArgs);
        }
        #endregion

        /// <summary>
        /// Returns true only on an actual change. Disabling also forgets a location the user
        /// dragged.
        /// </summary>
        protected virtual bool SetMoveByMouse(bool value)
        {
            if (this.m_bMoveByMouse != value)
            {
                this.m_bMoveByMouse = value;
                if (!this.m_bMoveByMouse)
                    this.hasBeenMoved = false;

                return true;
            }

            return false;
        }
    }
}
