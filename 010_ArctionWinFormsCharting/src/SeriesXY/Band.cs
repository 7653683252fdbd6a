/*
 * Models a filled, bordered rectangle that spans a value range, ValueBegin to ValueEnd, on either
 * the X or the Y axis, and lets the user drag or resize it with the mouse. Value changes from
 * SetValues, the value and limit properties or a mouse gesture are clamped by LimitsCheck when
 * UseLimits is on, then pass through OnValuesChanged, which raises ValuesChanged and invalidates
 * only on a real change. ProcessMouseEvent advances a mouse state machine, turns pixel movement
 * into new values according to the axis scale, and ends in UpdateMouseState, which raises
 * MovedByMouse and ResizedByMouse. Hit tests read cached band rectangles.
 */
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Band series is X or Y axis bound vertical or horizontal rectangular area.
    /// </summary>
    [Serializable]
    [Description("Band series is X or Y axis bound vertical or horizontal rectangular area.")]
    public partial class Band : SeriesBaseXY
    {      
       
        #region Fields
       
        /// <summary>
        /// Owned title, replaced or disposed through Title_Set, InitTitle and Dispose; its text and
        /// color also feed the legend box entry.
        /// </summary>
        internal SeriesTitle m_title;

        /// <summary>
        /// Chooses the axis the values are measured on. X binding makes hit tests use the outer and
        /// inner rectangle lists, Y binding uses m_bandRectangleAreaOuterMinBounds, and the cursor
        /// shapes differ between the two.
        /// </summary>
        internal AxisBinding m_enumBinding = AxisBinding.XAxis;

        /// <summary>
        /// When true, every path that changes the values clamps them into m_dMinLimit..m_dMaxLimit;
        /// when false the limits are stored but not applied.
        /// </summary>
        internal bool m_bUseLimits = false;

        //Minimum limit value for ValueBegin and ValueEnd
        internal double m_dMinLimit = double.MinValue;

        //Maximum limit value for ValueBegin and ValueEnd
        internal double m_dMaxLimit = double.MaxValue;

        /// <summary>
        /// Owned fill; Fill_Set and SetOwner replace a null fill with the default from InitFill.
        /// </summary>
        internal Fill m_fill;

        //Border width
        internal float m_fBorderWidth = 1f;

        //Border color
        internal Color m_colorBorder = Color.FromArgb(128, Color.Black);

        //Begin value for band
        internal double m_dValueBegin = 0;

        //End value for band
        internal double m_dValueEnd = 1;

        //True if band can be moved with the mouse.
        internal bool m_bMouseMove = true;

        //True if band can be resized with the mouse.
        internal bool m_bMouseResize = true;

        //Boolean indicating whether the band is behind the series or on front of it.
        internal bool m_bIsBehind = false;      

        //Resize border width.
        internal int m_iResizeBorderWidth = 6;

        //Fill for legend icon.
        internal Fill m_fillLegendIcon;
        
        //Rectangle area for the band.
        [NonSerialized]
        internal List<RectangleF> m_bandRectangleAreaOuter = new List<RectangleF>();

        //Inner part of the band.
        [NonSerialized]
        internal List<RectangleF> m_bandRectangleAreaInner = new List<RectangleF>();
        /// <summary>
        /// Bounding rectangle used for hit testing and border detection when the band is bound to
        /// the Y axis; reset to empty on deserialization.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_bandRectangleAreaOuterMinBounds = RectangleF.Empty;

        //True if band area list needs to be rebuilded.
        [NonSerialized]
        internal bool m_bChanged = true;

        //Mouse drag distance tolerance.
        protected const int m_iMouseDragDistanceTolerance = 5;

        /// <summary>
        /// Drawing data for the border highlight, released by OnDispose and dropped by Dispose.
        /// </summary>
        [NonSerialized]
        internal object m_drawDataMouseOverBorder;

        //Is mouse over border.
        [NonSerialized]
        internal bool m_bMouseOverBorder = false;

        /// <summary>
        /// Reset to -1 on deserialization together with the other cached drawing state.
        /// </summary>
        [NonSerialized]
        internal float m_fLastWidth = -1;

        //Value begin when mouse down.
        [NonSerialized]
        private double m_dMouseDownValueBegin = 0;

        //Value end when mouse down.
        [NonSerialized]
        private double m_dMouseDownValueEnd = 0;

        /// <summary>
        /// Which edge a resize moves: set from the press position when a resize starts, read by the
        /// Resize branch of ProcessMouseEvent to choose between ValueBegin and ValueEnd, and
        /// cleared on release or when interaction is off.
        /// </summary>
        [NonSerialized]
        private bool m_bMouseOverBorderLeft = false;

        /// <summary>
        /// Counterpart of m_bMouseOverBorderLeft for the end edge; the border test sets at most one
        /// of the two.
        /// </summary>
        [NonSerialized]
        private bool m_bMouseOverBorderRight = false;
       
        /// <summary>
        /// Last begin value reported through ResizedByMouse. NaN means nothing reported yet, and
        /// because NaN never equals a number the first resize always counts as a change.
        /// </summary>
        [NonSerialized]
        private double m_prevValueBegin = double.NaN;

        /// <summary>
        /// Last end value reported through ResizedByMouse, starting at NaN like m_prevValueBegin.
        /// </summary>
        [NonSerialized]
        private double m_prevValueEnd = double.NaN;

        #endregion
       
        #region Constructors
       
        /// <exclude/>
        public Band()
        {
            // The parameterless form leaves axes and owner unset; Construct creates the default
            // fill and title.
            Construct();
        }

        /// <remarks>
        /// Initializes a new instance of the <see cref="T:Band"/> class.
        /// </remarks>
        public Band(Views.ViewXY.ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY)
            : base(owner)
        {
            m_axisX = axisX;
            m_axisY = axisY;
            // SetOwner creates a title and fill when they are null; Construct then replaces both
            // with fresh defaults, disposing the ones SetOwner made.
            SetOwner(owner);
            Construct();
        }
      
        /// <exclude/>
        protected override void Construct()
        {
            // Base construction runs first; the fill and title are then rebuilt with their
            // defaults, each init disposing any existing instance.
            base.Construct();
          
            InitFill();
           
            InitTitle();
        }
       
        #endregion
       
        #region Initialize properties

        /// <summary>
        /// Disposes the current fill before creating the default: a silver to gray gradient with
        /// both colors at alpha 150 of 255, so the band is semi-transparent.
        /// </summary>
        void InitFill()
        {
            if (m_fill != null)
                m_fill.Dispose();
            m_fill = new Fill(this);
            m_fill.m_color = Color.FromArgb(150, Color.Silver);
            m_fill.m_colorGradient = Color.FromArgb(150, Color.Gray);
        }

        /// <summary>
        /// The previous title is disposed first. The default title reads Band, sits at the top
        /// right, has no shadow and cannot be moved by the mouse.
        /// </summary>
        void InitTitle()
        {
            if (m_title != null)
                m_title.Dispose();

            m_title = new SeriesTitle(this);
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_strTitleText = "Band";
            m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
            m_title.m_enumVertAlign = AlignmentVertical.Top;
            m_title.m_color = Color.Black;
            m_title.m_bMoveByMouse = false;
        }
        
        /// <exclude/>
        internal override bool GetLegendBoxEntrySettings(out string message)
        {
            // Legend text comes from the title; without a title the band never appears in the
            // legend box, whatever m_bShowInLegendBox holds.
            if (m_title != null)
            {
                message = m_title.m_strTitleText;
                return m_bShowInLegendBox;
            }
            else
            {
                message = null;
                return false;
            }
        }

        /// <exclude/>
        internal override Color GetLegendBoxEntryTextColor()
        {
            // Without a title the returned color is the default, empty Color value.
            if (m_title != null)
            {
                return m_title.m_color;
            }
            else
            {
                return new Color();
            }
        }
       
        #endregion
       
        #region Dispose
      
        /// <exclude/>
        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only on explicit disposal; the references are dropped in
            // both cases before the base class runs.
            if (disposing)
            {
                if (m_fill != null)
                    m_fill.Dispose();
                if (m_fillLegendIcon != null)
                    m_fillLegendIcon.Dispose();
                if (m_title != null)
                    m_title.Dispose();
            }
            m_fill = null;
            m_fillLegendIcon = null;
            m_legendBoxIconData = null;
            m_drawDataMouseOverBorder = null;
            m_title = null;
            base.Dispose(disposing);
        }
        
        #endregion
        
        #region m_title

        private void Title_Set(SeriesTitle value)
        {
            // The band owns its title, so the previous one is disposed before the new one is
            // attached. Assigning the current title again must not dispose it.
            if (m_title == value)
                return;
            if (m_title != null)
                m_title.Dispose();

            m_title = value;

            if (m_title != null)
            {
                m_title.SetOwner(this);
            }
        }
        
        #endregion
        
        #region Fill

        private void Fill_Set(Fill value)
        {
            // Reassigning the current fill does nothing, so the fill in use is not disposed while
            // it is still attached.
            if (m_fill == value)
                return;
            if (m_fill != null)
                m_fill.Dispose();

            m_fill = value;

            // A new fill is re-parented to this band; setting null instead installs a fresh
            // default fill, so the property never reads as null afterward.
            if (m_fill != null)
            {
                m_fill.SetOwner(this);
            }
            else
                InitFill();
        }        

        #endregion
        
        #region LimitsCheck

        /// <exclude/>
        void LimitsCheck()
        {
            // Each value is clamped on its own and begin and end are never reordered. Min is
            // applied before max, so if MinLimit exceeds MaxLimit the max wins: with MinLimit 5
            // and MaxLimit 3, a begin of 0 becomes 5 and then 3.
            if (m_dValueBegin < m_dMinLimit)
                m_dValueBegin = m_dMinLimit;
            if (m_dValueEnd < m_dMinLimit)
                m_dValueEnd = m_dMinLimit;

            if (m_dValueEnd > m_dMaxLimit)
                m_dValueEnd = m_dMaxLimit;
            if (m_dValueBegin > m_dMaxLimit)
                m_dValueBegin = m_dMaxLimit;
        }
        
        #endregion
        
        /// <exclude/>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The band rectangles and cached drawing state are NonSerialized and come back as
            // default values, so they are rebuilt here; m_bChanged requests a fresh rectangle
            // build and the NaN resize history makes the next resize report.
            m_bandRectangleAreaOuter = new List<RectangleF>();
            m_bandRectangleAreaInner = new List<RectangleF>();
            m_bandRectangleAreaOuterMinBounds = RectangleF.Empty;
            m_prevValueBegin = double.NaN;
            m_prevValueEnd = double.NaN;
            m_bChanged = true;
            m_fLastWidth = -1;
            // SetOwner restores the title and fill links, creating defaults if either is absent.
            SetOwner(this);
        }
     
        /// <exclude/>
        internal override bool SetOwner(IChartNode owner)
        {
            // The change flag is OR-ed across the base, the title and the fill, so a change in any
            // of them makes the result true; a missing title or fill is created instead of
            // re-parented.
            bool bChanged = base.SetOwner(owner);
            if (m_title == null)
                InitTitle();
            else
                bChanged |= m_title.SetOwner(this);

            if (m_fill == null)
                InitFill();
            else
                bChanged |= m_fill.SetOwner(this);

            return bChanged;
        }
       
        /// <exclude/>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        public override void Clear()
        {
        }
        
        #region SetValues

        /// <summary>
        /// Sets the begin and the end value for the band.
        /// </summary>
        public void SetValues(double begin, double end)
        {                        
            // Both previous values are captured first so a single OnValuesChanged call covers
            // both, raising ValuesChanged at most once.
            double prevValueBegin = m_dValueBegin;
            double prevValueEnd = m_dValueEnd;

            m_dValueBegin = begin;
            m_dValueEnd = end;

            // Clamping happens before the comparison, so a request that clamps back to the current
            // values raises nothing.
            if (m_bUseLimits)
                LimitsCheck();

            OnValuesChanged(prevValueBegin, prevValueEnd);
        }

        private void OnValuesChanged(double prevValueBegin, double prevValueEnd)
        {
            // Exact comparison: nothing happens when both values are unchanged, while a NaN value
            // always compares as changed.
            if (prevValueBegin != m_dValueBegin || prevValueEnd != m_dValueEnd)
            {
                uint changeFlags = (uint)ChangeFlagKind.ViewGraphics;

                // A ValuesChanged handler may set CancelRendering, which adds
                // ChangeFlag.CancelRendering to the flags passed to Invalidate.
                bool m_bCancelRendering = false;
                if (ValuesChanged != null)
                {
                    var valuesChangedEventArgs = new ValuesChangedEventArgs();
                    valuesChangedEventArgs.CancelRendering = m_bCancelRendering;
                    valuesChangedEventArgs.NewBeginValue = m_dValueBegin;
                    valuesChangedEventArgs.NewEndValue = m_dValueEnd;
                    valuesChangedEventArgs.Band = this;
                    ValuesChanged(this, valuesChangedEventArgs);
                    m_bCancelRendering = valuesChangedEventArgs.CancelRendering;
                }
                if (m_bCancelRendering)
                    changeFlags |= (uint)ChangeFlag.CancelRendering;

                // Invalidation happens whether or not ValuesChanged has subscribers.
                Invalidate(this, this, changeFlags);
            }
        }
        #endregion
     
        #region OnChange

        /// <exclude/>
        internal override void OnChange(bool forced = false)
        {
            // After the base, the title and fill are notified and m_bChanged requests a rebuild of
            // the band rectangle lists.
            base.OnChange(forced);

            if (m_title != null)
                m_title.OnChange();

            if (m_fill != null)
                m_fill.OnChange();

            m_bChanged = true;
        }
        #endregion
      
        #region OnDispose

        /// <exclude/>
        internal override void OnDispose()
        {
            // Releases drawing resources only; unlike Dispose, the title and fill stay alive.
            base.OnDispose();
            DrawData.DisposeAndNull(ref m_drawDataMouseOverBorder);

            if (m_fillLegendIcon != null)
            {
                m_fillLegendIcon.Dispose();
                m_fillLegendIcon = null;
            }
        }
        #endregion
        
        #region SetProperCursor

        /// <exclude/>
        public override void SetProperCursor()
        {
            // With mouse interaction off, or with neither moving nor resizing allowed, the chart
            // cursor is left as it is.
            if (!m_bMouseInteraction || (!m_bMouseResize && !m_bMouseMove))
                return;

            // Cursor shapes follow the binding: moving uses SizeWE on X and SizeNS on Y, resizing
            // uses VSplit on X and HSplit on Y. An active drag or resize takes precedence over
            // selection and hover.
            if (m_bMouseMove && m_mouseState == MouseItemBase.ObjectMouseState.Drag)
            {
                if (m_enumBinding == AxisBinding.XAxis)
                {
                    this.SetChartCursor(MouseCursors.SizeWE);
                }
                else
                {
                    this.SetChartCursor(MouseCursors.SizeNS);
                }
                return;
            }

            else if (m_bMouseResize && m_mouseState == MouseItemBase.ObjectMouseState.Resize)
            {
                if (m_enumBinding == AxisBinding.XAxis)
                {
                    this.SetChartCursor(MouseCursors.VSplit);
                }
                else
                {
                    this.SetChartCursor(MouseCursors.HSplit);
                }
                return;
            }

            else if (m_mouseState == MouseItemBase.ObjectMouseState.Selecting || m_mouseState == MouseItemBase.ObjectMouseState.Selected)
            {
                // While selecting or selected, m_bMouseOverBorder from the last border test
                // decides between the resize and move cursors.
                if (m_bMouseResize && m_bMouseOverBorder)
                {
                    if (m_enumBinding == AxisBinding.XAxis)
                    {
                        this.SetChartCursor(MouseCursors.VSplit);
                    }
                    else
                    {
                        this.SetChartCursor(MouseCursors.HSplit);
                    }
                    return;
                }
                else if (m_bMouseMove)
                {
                    if (m_enumBinding == AxisBinding.XAxis)
                    {
                        this.SetChartCursor(MouseCursors.SizeWE);
                    }
                    else
                    {
                        this.SetChartCursor(MouseCursors.SizeNS);
                    }
                    return;
                }
                else
                {
                    SetChartCursor(MouseCursors.Default);
                }
            }
            else if (m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
            {
                // Hover re-runs the border test at the live position; when there is no cursor
                // position a fixed point is tested instead. The locals start false because
                // OverBandBorder does not clear them on every path.
                bool bOverBorderLeft = false;
                bool bOverBorderRight = false;

                if (m_cursorPosition != null)
                {
                    OverBandBorder(m_iMouseX, m_iMouseY, ref bOverBorderLeft, ref bOverBorderRight);
                }
                else
                {
                    OverBandBorder(-10, -10, ref bOverBorderLeft, ref bOverBorderRight);
                }

                if (m_bMouseResize && (bOverBorderLeft | bOverBorderRight))
                {
                    if (m_enumBinding == AxisBinding.XAxis)
                    {
                        this.SetChartCursor(MouseCursors.VSplit);
                    }
                    else
                    {
                        this.SetChartCursor(MouseCursors.HSplit);
                    }
                    return;
                }
                else if (m_bMouseMove)
                {
                    if (m_enumBinding == AxisBinding.XAxis)
                    {
                        this.SetChartCursor(MouseCursors.SizeWE);
                    }
                    else
                    {
                        this.SetChartCursor(MouseCursors.SizeNS);
                    }
                    return;
                }
                else
                {
                    SetChartCursor(MouseCursors.Default);
                }
            }
        }
        #endregion
       
        #region IsMouseOver

        /// <exclude/>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // A hidden band never reports a hit.
            if (!m_bVisible)
                return false;

            // Set coordinates to be DIP independent
            if (useDIP) MouseItemBase.MakeCoordinatesDIPIndependent(ref x, ref y);

            // Border zones are tested first; IsMouseOverBorder goes through OverBandBorder, which
            // may also update m_bMouseOverBorder.
            if (IsMouseOverBorder(x, y) != MouseOverBorderStatus.None)
                return true;

            // X-bound bands test every cached outer and inner rectangle with inclusive edges;
            // empty lists mean no hit.
            if (m_enumBinding == AxisBinding.XAxis)
            {
                foreach (RectangleF rect in m_bandRectangleAreaOuter)
                {
                    if (x >= rect.X && x <= rect.Right && y >= rect.Y && y <= rect.Bottom)
                        return true;
                }
                foreach (RectangleF rect in m_bandRectangleAreaInner)
                {
                    if (x >= rect.X && x <= rect.Right && y >= rect.Y && y <= rect.Bottom)
                        return true;
                }
                return false;
            }
            else
            {
                // Y-bound bands test only the bounding rectangle, with inclusive edges.
                if ((m_bandRectangleAreaOuterMinBounds.X <= x && x <= m_bandRectangleAreaOuterMinBounds.Right) &&
                    (m_bandRectangleAreaOuterMinBounds.Top <= y && y <= m_bandRectangleAreaOuterMinBounds.Bottom))
                    return true;
            }
            return false;
        }
        
        /// <exclude/>
        public virtual MouseOverBorderStatus IsMouseOverBorder(int x, int y)
        {
            // Maps the two flags from OverBandBorder onto the enum; left is checked first, and
            // only None, Left or Right are returned.
            if (!m_bVisible)
                return MouseOverBorderStatus.None;

            bool bOverBorderLeft = false, bOverBorderRight = false;
            OverBandBorder(x, y, ref bOverBorderLeft, ref bOverBorderRight);
            if (bOverBorderLeft)
                return MouseOverBorderStatus.Left;
            if (bOverBorderRight)
                return MouseOverBorderStatus.Right;
            return MouseOverBorderStatus.None;
        }
        #endregion
        
        #region ProcessMouseEvent

        /// <exclude/>
        internal override bool ProcessMouseEvent(MouseEventArgs e, MouseEventType mouseEventType, MouseActionSorce mouseEventData, bool suppressHighlight, bool bFirstMouseDown, bool bNeedsMouseCursorUpdate)
        {
            // With the band hidden or mouse interaction off, all mouse and border state is reset
            // and the event is not consumed.
            if (!m_bVisible || !m_bMouseInteraction)
            {
                m_mouseState = ObjectMouseState.Idle;
                m_bSelected = false;

                m_bMouseOverBorder = false;
                m_bMouseOverBorderLeft = false;
                m_bMouseOverBorderRight = false;

                return false;
            }

            //Base
            bool bInvalidate = base.ProcessMouseEvent(e, mouseEventType, mouseEventData, suppressHighlight, bFirstMouseDown, bNeedsMouseCursorUpdate);
            // When the base handling requested invalidation and left the band with no mouse state,
            // the band logic is skipped and the event is not consumed.
            if (bInvalidate && m_mouseState == MouseItemBase.ObjectMouseState.None)
                return false;

            bool bOverBorderLeft = false;
            bool bOverBorderRight = false;


            #region Private state logic

            // A press turns into a drag once the Manhattan distance from the press point exceeds
            // m_iMouseDragDistanceTolerance: pressing at (100, 100) and moving to (103, 103) gives
            // 3 + 3 = 6 > 5, so dragging starts, while (102, 103) gives 5 and does not. Only a
            // Moved event can start it.
            if (m_bMouseMove && m_mouseState == ObjectMouseState.Selecting && mouseEventType == MouseEventType.Moved && m_iMouseDragDistanceTolerance < Math.Abs(m_mouseLeftDownX - m_iMouseX) + Math.Abs(m_mouseLeftDownY - m_iMouseY))
            {
                m_mouseState = MouseItemBase.ObjectMouseState.Drag;
                SetItemDragStartPosition();
            }

            // A press on a border becomes a resize under the same distance rule, but only while
            // still Selecting, so when the move check above has already switched to Drag this
            // check is skipped for the same event.
            if (m_bMouseResize && (IsMouseOverBorder(m_mouseLeftDownX, m_mouseLeftDownY) != MouseOverBorderStatus.None) && m_mouseState == ObjectMouseState.Selecting && m_iMouseDragDistanceTolerance < Math.Abs(m_mouseLeftDownX - m_iMouseX) + Math.Abs(m_mouseLeftDownY - m_iMouseY))
            {
                SetItemDragStartPosition();
                m_mouseState = MouseItemBase.ObjectMouseState.Resize;
            }

            // During a resize the border side comes from the press position, not the current one,
            // so the grabbed edge stays the same as the mouse moves away from it.
            if (m_mouseState == MouseItemBase.ObjectMouseState.Resize)
            {

                OverBandBorder(m_mouseLeftDownX, m_mouseLeftDownY, ref bOverBorderLeft, ref bOverBorderRight);
                m_bMouseOverBorder = bOverBorderLeft | bOverBorderRight;
                if (m_bMouseOverBorder)
                {
                    m_bMouseOverBorderLeft = bOverBorderLeft;
                    m_bMouseOverBorderRight = bOverBorderRight;
                }
            }

            //Determine if mouse is over border.
            if (m_mouseState != MouseItemBase.ObjectMouseState.None && m_mouseState != MouseItemBase.ObjectMouseState.Selecting && m_mouseState != MouseItemBase.ObjectMouseState.Drag
                && m_mouseState != MouseItemBase.ObjectMouseState.Resize)
            {
                // In the remaining states, such as hover or selected, the border flags come from
                // the current mouse position.
                OverBandBorder(m_iMouseX, m_iMouseY, ref bOverBorderLeft, ref bOverBorderRight);
            }

            //Evaluate again whether mouse is over border.
            if (m_mouseState == MouseItemBase.ObjectMouseState.Resize || m_mouseState == MouseItemBase.ObjectMouseState.Drag)
            {
                // On the first event of a drag or resize, the values at that moment are recorded;
                // each later event recomputes from these and the total mouse offset since the
                // press. A border grab with resizing allowed ends up as Resize, otherwise as Drag
                // when moving is allowed.
                if (m_mouseStateOld != m_mouseState)
                {
                    bInvalidate = true;

                    m_dMouseDownValueBegin = m_dValueBegin;
                    m_dMouseDownValueEnd = m_dValueEnd;

                    if (m_bMouseOverBorder && m_bMouseResize)
                    {
                        m_bMouseOverBorderLeft = bOverBorderLeft;
                        m_bMouseOverBorderRight = bOverBorderRight;
                        m_mouseState = MouseItemBase.ObjectMouseState.Resize;
                    }
                    else if (m_bMouseMove)
                        m_mouseState = MouseItemBase.ObjectMouseState.Drag;
                }
            }
            #endregion

            #region Release, Drag, Resize

            // Release restores the default cursor unless highlighting is suppressed, and forgets
            // the grabbed edge.
            if (m_mouseState == MouseItemBase.ObjectMouseState.Release)
            {
                bInvalidate = true;
                if (!suppressHighlight)
                    SetChartCursor(MouseCursors.Default);

                m_bMouseOverBorderLeft = false;
                m_bMouseOverBorderRight = false;
            }

            // Drag shifts both values; the new values start as NaN so a branch that cannot compute
            // them leaves the band unchanged.
            if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
            {
                bInvalidate = true;
                double newValueBegin = double.NaN;
                double newValueEnd = double.NaN;
                if (m_enumBinding == AxisBinding.YAxis)
                {
                    if (m_axisY != null)
                    {
                        // Linear Y: the total pixel offset since the press is converted to a value
                        // offset and subtracted from both recorded values, whereas the X branch
                        // adds its offset.
                        if (m_axisY.m_scaleType == AxisScaleType.Linear)
                        {
                            //Determine change of value
                            double deltaValue = m_owner.m_viewXY.GetLinearScaleCoordDiff(m_axisY, 0, m_iMouseY - m_mouseLeftDownY, -1, -1);
                            double diff = m_dValueEnd - m_dValueBegin;
                            // With limits, the span diff (end minus begin) is kept and the value
                            // that would cross a limit is pinned there, the other following at
                            // diff. When begin is below end, begin is checked against MinLimit and
                            // end against MaxLimit; the roles swap when begin is above end.
                            if (m_bUseLimits)
                            {
                                if (m_dValueBegin < m_dValueEnd)
                                {
                                    if (m_dMouseDownValueBegin - deltaValue < m_dMinLimit)
                                        newValueBegin = m_dMinLimit;
                                    else if (m_dMouseDownValueEnd - deltaValue > m_dMaxLimit)
                                        newValueBegin = m_dMaxLimit - diff;
                                    else
                                        newValueBegin = m_dMouseDownValueBegin - deltaValue;
                                    newValueEnd = newValueBegin + diff;
                                }
                                else
                                {
                                    if (m_dMouseDownValueBegin - deltaValue > m_dMaxLimit)
                                        newValueBegin = m_dMaxLimit;
                                    else if (m_dMouseDownValueEnd - deltaValue < m_dMinLimit)
                                        newValueBegin = m_dMinLimit - diff;
                                    else
                                        newValueBegin = m_dMouseDownValueBegin - deltaValue;
                                    newValueEnd = newValueBegin + diff;
                                }
                            }
                            else
                            {
                                newValueBegin = m_dMouseDownValueBegin - deltaValue;
                                newValueEnd = m_dMouseDownValueEnd - deltaValue;
                            }
                        }
                        else
                        {
                            // Non-linear Y: the recorded values are converted to pixel positions,
                            // shifted by the pixel offset and converted back, so the band keeps
                            // its size on screen rather than its value span.
                            float TopInPixels, HeightInPixels;
                            m_axisY.GetGraphSegmentTopAndHeight(out TopInPixels, out HeightInPixels);

                            PointF exactPointForMouseDownValueBegin =
                                m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMouseDownValueBegin, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);
                            PointF exactPointForMouseDownValueEnd =
                                m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMouseDownValueEnd, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);

                            int deltaYPixels = m_iMouseY - m_mouseLeftDownY;

                            if (m_bUseLimits)
                            {
                                // diff here is a pixel distance; a value that would cross a limit
                                // is pinned to it and the other end is placed diff pixels away,
                                // then converted back to a value.
                                float diff = exactPointForMouseDownValueEnd.Y - exactPointForMouseDownValueBegin.Y;

                                double valueForY_ValueBegin = m_axisY.PixelToValue(exactPointForMouseDownValueBegin.Y + deltaYPixels, TopInPixels, HeightInPixels);
                                double valueForY_ValueEnd = m_axisY.PixelToValue(exactPointForMouseDownValueEnd.Y + deltaYPixels, TopInPixels, HeightInPixels);
                                if (m_dValueBegin < m_dValueEnd)
                                {
                                    if (valueForY_ValueBegin < m_dMinLimit)
                                    {
                                        newValueBegin = m_dMinLimit;
                                        PointF pointY = m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMinLimit, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);
                                        pointY.Y += diff;
                                        newValueEnd = m_axisY.PixelToValue(pointY.Y, TopInPixels, HeightInPixels);
                                    }
                                    else if (valueForY_ValueEnd > m_dMaxLimit)
                                    {
                                        newValueEnd = m_dMaxLimit;
                                        PointF pointY = m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMaxLimit, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);
                                        pointY.Y -= diff;
                                        newValueBegin = m_axisY.PixelToValue(pointY.Y, TopInPixels, HeightInPixels);
                                    }
                                    else
                                    {
                                        newValueBegin = valueForY_ValueBegin;
                                        newValueEnd = valueForY_ValueEnd;
                                    }

                                }
                                else
                                {
                                    if (valueForY_ValueBegin > m_dMaxLimit)
                                    {
                                        newValueBegin = m_dMaxLimit;
                                        PointF pointY = m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMaxLimit, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);
                                        pointY.Y += diff;
                                        newValueEnd = m_axisY.PixelToValue(pointY.Y, TopInPixels, HeightInPixels);
                                    }
                                    else if (valueForY_ValueEnd < m_dMinLimit)
                                    {
                                        newValueEnd = m_dMinLimit;
                                        PointF pointY = m_owner.m_viewXY.CartesianYToPixelCoordinates(0, m_dMinLimit, TopInPixels, HeightInPixels, 0, 1, m_axisX, m_axisY);
                                        pointY.Y -= diff;
                                        newValueBegin = m_axisY.PixelToValue(pointY.Y, TopInPixels, HeightInPixels);

                                    }
                                    else
                                    {
                                        newValueBegin = valueForY_ValueBegin;
                                        newValueEnd = valueForY_ValueEnd;
                                    }

                                }

                            }
                            else
                            {
                                // Without limits both shifted pixel positions are converted
                                // straight back to values.
                                newValueBegin = m_axisY.PixelToValue(exactPointForMouseDownValueBegin.Y + deltaYPixels, TopInPixels, HeightInPixels);
                                newValueEnd = m_axisY.PixelToValue(exactPointForMouseDownValueEnd.Y + deltaYPixels, TopInPixels, HeightInPixels);
                            }
                        }
                    }
                }
                else
                {
                    if (m_axisX != null)
                    {
                        if (m_axisX.m_scaleType == AxisScaleType.Linear)
                        {
                            //Determine change of value.
                            double deltaValue = 0;
                            // When the X axis has band category values, the offset is the
                            // difference between the values under the current pixel and the press
                            // pixel; otherwise the linear pixel-difference conversion is used.
                            if (m_axisX.m_bandCategoryValues != null && 0 < m_axisX.m_bandCategoryValues.Count)
                            {
                                double currentValue = m_axisX.PixelToValueLinear(m_iMouseX);
                                double valueAtDown = m_axisX.PixelToValueLinear(m_mouseLeftDownX);
                                deltaValue = currentValue - valueAtDown;
                            }
                            else
                            {
                                deltaValue = m_owner.m_viewXY.GetLinearScaleCoordDiff(m_axisX, m_iMouseX - m_mouseLeftDownX, 0, -1, -1);
                            }

                            double diff = m_dValueEnd - m_dValueBegin;

                            // Worked example with MinLimit 0, MaxLimit 10 and recorded values 2
                            // and 5 (diff 3): an offset of -3 would put begin at -1, so begin
                            // becomes 0 and end 3; an offset of +6 would put end at 11, so begin
                            // becomes 7 and end 10.
                            if (m_bUseLimits)
                            {
                                if (m_dValueBegin < m_dValueEnd)
                                {
                                    if (m_dMouseDownValueBegin + deltaValue < m_dMinLimit)
                                        newValueBegin = m_dMinLimit;
                                    else if (m_dMouseDownValueEnd + deltaValue > m_dMaxLimit)
                                        newValueBegin = m_dMaxLimit - diff;
                                    else
                                        newValueBegin = m_dMouseDownValueBegin + deltaValue;
                                    newValueEnd = newValueBegin + diff;
                                }
                                else
                                {
                                    // When begin is above end, diff is negative and begin is the
                                    // value that meets MaxLimit: begin 5, end 2, MaxLimit 10 and
                                    // offset +6 give begin 10 and end 7.
                                    if (m_dMouseDownValueBegin + deltaValue > m_dMaxLimit)
                                        newValueBegin = m_dMaxLimit;
                                    else if (m_dMouseDownValueEnd + deltaValue < m_dMinLimit)
                                        newValueBegin = m_dMinLimit - diff;
                                    else
                                        newValueBegin = m_dMouseDownValueBegin + deltaValue;
                                    newValueEnd = newValueBegin + diff;
                                }
                            }
                            else
                            {
                                newValueBegin = m_dMouseDownValueBegin + deltaValue;
                                newValueEnd = m_dMouseDownValueEnd + deltaValue;
                            }
                        }
                        else
                        {
                            // Non-linear X: the recorded values go to pixel positions, are shifted
                            // by the pixel offset and converted back; the float positions are
                            // truncated to int before conversion.
                            int deltaXPixels = m_iMouseX - m_mouseLeftDownX;

                            float pixelPositionForValueBegin = m_axisX.ValueToCoord(m_dMouseDownValueBegin, false);
                            float pixelPositionForValueEnd = m_axisX.ValueToCoord(m_dMouseDownValueEnd, false);

                            double calcValueBegin = 0;
                            double calcValueEnd = 0;

                            // Both conversions must succeed, otherwise the else branch keeps the
                            // current values.
                            if (m_axisX.CoordToValue((int)pixelPositionForValueBegin + deltaXPixels, out calcValueBegin, false, false) 
                                && m_axisX.CoordToValue((int)pixelPositionForValueEnd + deltaXPixels, out calcValueEnd, false, false))
                            {
                                if (m_bUseLimits)
                                {
                                    // diff is the pixel distance between the ends; a value that
                                    // would cross a limit is pinned to it and the other end is
                                    // placed diff pixels away. If that last conversion fails, its
                                    // value stays NaN and the drag step is skipped.
                                    float diff = pixelPositionForValueEnd - pixelPositionForValueBegin;

                                    if (m_dValueBegin < m_dValueEnd)
                                    {
                                        if (calcValueBegin < m_dMinLimit)
                                        {
                                            newValueBegin = m_dMinLimit;
                                            float pixelPosition = m_axisX.ValueToCoord(m_dMinLimit, false) + diff;
                                            double temp = 0;
                                            if (m_axisX.CoordToValue((int)pixelPosition, out temp, false, false))
                                                newValueEnd = temp;
                                        }
                                        else if (calcValueEnd > m_dMaxLimit)
                                        {
                                            newValueEnd = m_dMaxLimit;
                                            float pixelPosition = m_axisX.ValueToCoord(m_dMaxLimit, false) - diff;
                                            double temp = 0;
                                            if (m_axisX.CoordToValue((int)pixelPosition, out temp, false, false))
                                                newValueBegin = temp;
                                        }
                                        else
                                        {
                                            newValueBegin = calcValueBegin;
                                            newValueEnd = calcValueEnd;
                                        }

                                    }
                                    else
                                    {
                                        if (calcValueBegin > m_dMaxLimit)
                                        {
                                            newValueBegin = m_dMaxLimit;
                                            float pixelPosition = m_axisX.ValueToCoord(m_dMaxLimit, false) + diff;
                                            double temp = 0;
                                            if (m_axisX.CoordToValue((int)pixelPosition, out temp, false, false))
                                                newValueEnd = temp;
                                        }
                                        else if (calcValueEnd < m_dMinLimit)
                                        {
                                            newValueEnd = m_dMinLimit;
                                            float pixelPosition = m_axisX.ValueToCoord(m_dMinLimit, false) - diff;
                                            double temp = 0;
                                            if (m_axisX.CoordToValue((int)pixelPosition, out temp, false, false))
                                                newValueBegin = temp;
                                        }
                                        else
                                        {
                                            newValueBegin = calcValueBegin;
                                            newValueEnd = calcValueEnd;
                                        }

                                    }

                                }
                                else
                                {
                                    newValueBegin = calcValueBegin;
                                    newValueEnd = calcValueEnd;
                                }
                            }
                            else
                            {
                                // A failed conversion keeps the band where it is.
                                newValueBegin = m_dValueBegin;
                                newValueEnd = m_dValueEnd;
                            }

                        }
                    }
                }
                // This goes through SetValues, so limits apply again and ValuesChanged is raised
                // once for both values. A value left unset (no bound axis, a failed conversion)
                // keeps the band where it is.
                if (!double.IsNaN(newValueBegin) && !double.IsNaN(newValueEnd))
                    SetValues(newValueBegin, newValueEnd);
            }
            else if (m_mouseState == MouseItemBase.ObjectMouseState.Resize)
            {
                // Resize moves only the grabbed edge through the ValueBegin or ValueEnd setter, so
                // limits apply per edge and each call can raise ValuesChanged. Begin may pass end;
                // OverBandBorder then swaps the edge flags on later border tests.
                bInvalidate = true;

                if (m_enumBinding == AxisBinding.YAxis)
                {
                    if (m_axisY != null)
                    {

                        if (m_axisY.m_scaleType == AxisScaleType.Linear)
                        {
                            // Linear Y: the edge moves by the value offset of the total pixel
                            // movement, subtracted from the value recorded at the press.
                            double deltaValue = m_owner.m_viewXY.GetLinearScaleCoordDiff(m_axisY, 0, m_iMouseY - m_mouseLeftDownY, -1, -1);
                            if (m_bMouseOverBorderLeft)
                            {
                                ValueBegin = m_dMouseDownValueBegin - deltaValue;
                            }
                            else if (m_bMouseOverBorderRight)
                            {
                                ValueEnd = m_dMouseDownValueEnd - deltaValue;
                            }
                        }
                        else
                        {
                            // Non-linear Y: the edge goes to the value under the current mouse Y
                            // rather than moving by an offset.
                            double calcValue = 0;
                            m_axisY.CoordToValue(m_iMouseY, out calcValue, false);
                            if (m_bMouseOverBorderLeft)
                            {
                                ValueBegin = calcValue;
                            }
                            else if (m_bMouseOverBorderRight)
                            {
                                ValueEnd = calcValue;
                            }

                        }
                    }
                }
                else
                {
                    if (m_axisX != null)
                    {

                        if (m_axisX.m_scaleType == AxisScaleType.Linear)
                        {
                            // With band category values on X, the edge goes to the value under the
                            // mouse, and a NaN result leaves it unchanged.
                            if (m_axisX.m_bandCategoryValues != null && 0 < m_axisX.m_bandCategoryValues.Count)
                            {
                                double calcValue = 0;
                                calcValue = m_axisX.PixelToValueLinear(m_iMouseX);
                                if (!double.IsNaN(calcValue))
                                {
                                    if (m_bMouseOverBorderLeft)
                                    {
                                        ValueBegin = calcValue;
                                    }
                                    else if (m_bMouseOverBorderRight)
                                    {
                                        ValueEnd = calcValue;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the pixel offset is passed as press minus current, the
                                // reverse of the drag branch, and the result is subtracted from
                                // the recorded edge value.
                                double deltaValue = m_owner.m_viewXY.GetLinearScaleCoordDiff(m_axisX, m_mouseLeftDownX - m_iMouseX, 0, -1, -1);
                                if (m_bMouseOverBorderLeft)
                                {
                                    ValueBegin = m_dMouseDownValueBegin - deltaValue;
                                }
                                else if (m_bMouseOverBorderRight)
                                {
                                    ValueEnd = m_dMouseDownValueEnd - deltaValue;
                                }
                            }
                        }
                        else
                        {
                            // Non-linear X: the edge goes to the value under the mouse, and a NaN
                            // result leaves it in place.
                            double calcValue = 0;
                            m_axisX.CoordToValue(m_iMouseX, out calcValue, false, false);
                            if (!double.IsNaN(calcValue))
                            {
                                if (m_bMouseOverBorderLeft)
                                {
                                    ValueBegin = calcValue;
                                }
                                else if (m_bMouseOverBorderRight)
                                {
                                    ValueEnd = calcValue;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // The cursor is refreshed after all state changes above, so it reflects the state this
            // event ends in.
            if (!suppressHighlight)
                SetProperCursor();

            // Records in m_bMouseStateWasChanged that the state changed during this event.
            if (m_mouseStateOld != m_mouseState)
                m_bMouseStateWasChanged = true;

            // The band's events for the state this event left it in (MovedByMouse while dragged, ResizedByMouse).
            bInvalidate |= UpdateMouseState();
            return bInvalidate;
        }

        /// <exclude/>
        void OverBandBorder(int x, int y, ref bool overBorderLeft, ref bool overBorderRight)
        {
            // With both axes set, a point outside the base class hit area is never on a border,
            // and both flags are cleared.
            if ((m_axisX != null && m_axisY != null && !base.IsMouseOver(x, y, false)))
            {
                overBorderLeft = false;
                overBorderRight = false;
                return;
            }

            // With resizing disabled, the flags and m_bMouseOverBorder are left as they are.
            if (m_bMouseResize)
            {
                float iResizeBorderWidth = m_iResizeBorderWidth;
                bool bReversed = false;

                if (m_enumBinding == AxisBinding.XAxis)
                {
                    if (m_axisX != null)
                        bReversed = m_axisX.m_bReversed;

                    // All outer and inner rectangles are combined; the one with the smallest X
                    // gives the left edge and the one with the largest Right gives the right edge,
                    // so a band drawn in several pieces is grabbed at its outermost ends.
                    List<RectangleF> rects = new List<RectangleF>();
                    rects.AddRange(m_bandRectangleAreaOuter);
                    rects.AddRange(m_bandRectangleAreaInner);

                    if (0 < rects.Count)
                    {
                        RectangleF rectMinX = rects[0];
                        RectangleF rectMaxR = rects[0];
                        for (int i = 1; i < rects.Count; ++i)
                        {
                            RectangleF rect = rects[i];
                            if (rect.X < rectMinX.X)
                                rectMinX = rect;
                            if (rectMaxR.Right < rect.Right)
                                rectMaxR = rect;
                        }

                        // Each grab zone lies ResizeBorderWidth pixels inside its edge, and
                        // zero-width rectangles are ignored. With X 100, width 50 and a 6-pixel
                        // border, x from 100 to 106 is the left zone and 144 to 150 the right.
                        // Left is tested first, so on a band narrower than two zones the overlap
                        // counts as left.
                        if (0 < rectMinX.Width && rectMinX.X <= x && x <= rectMinX.X + iResizeBorderWidth)
                        {
                            overBorderLeft = true;
                        }
                        else if (0 < rectMaxR.Width && rectMaxR.Right - iResizeBorderWidth <= x && x <= rectMaxR.Right)
                        {
                            overBorderRight = true;
                        }
                    }
                }
                else
                {

                    // Y binding: within the horizontal span of the bounds, the top zone sets the
                    // right (end) flag and the bottom zone sets the left (begin) flag.
                    if ((m_bandRectangleAreaOuterMinBounds.Left <= x && x <= m_bandRectangleAreaOuterMinBounds.Right))
                    {

                        if (m_bandRectangleAreaOuterMinBounds.Top <= y && y <= m_bandRectangleAreaOuterMinBounds.Top + iResizeBorderWidth)
                        {
                            overBorderRight = true;
                        }
                        else if (m_bandRectangleAreaOuterMinBounds.Bottom - iResizeBorderWidth <= y && y <= m_bandRectangleAreaOuterMinBounds.Bottom)
                        {
                            overBorderLeft = true;
                        }

                        // Y-axis reversal is read only when the point lies within the horizontal
                        // span of the bounds.
                        if (m_axisY != null)
                            bReversed = m_axisY.m_bReversed;
                    }
                }

                if (overBorderLeft | overBorderRight)
                {
                    m_bMouseOverBorder = true;

                    // The flags name value ends, not screen sides: when begin is above end the
                    // sides swap, and axis reversal swaps them again. Because at most one flag is
                    // set, negating both moves it to the other side.
                    if (overBorderLeft && m_dValueBegin > m_dValueEnd)
                    {
                        overBorderLeft = false;
                        overBorderRight = true;
                    }
                    else if (overBorderRight && m_dValueBegin > m_dValueEnd)
                    {
                        overBorderRight = false;
                        overBorderLeft = true;
                    }

                    if (bReversed)
                    {
                        overBorderLeft = !overBorderLeft;
                        overBorderRight = !overBorderRight;
                        return;
                    }
                }
                else
                {
                    m_bMouseOverBorder = false;
                }
            }
        }
        #endregion
       
        #region UpdateMouseState

        /// <exclude/>
        internal override bool UpdateMouseState()
        {
            // Band events are raised only when the base update (which raises none) did not
            // already request an invalidation.
            bool bInvalidate = base.UpdateMouseState();

            if (!bInvalidate)
            {
                // MovedByMouse is attempted on every pass through this method while the state
                // stays Drag.
                if (m_mouseState == ObjectMouseState.Drag)
                {
                    bInvalidate = InvokeMovedByMouseEvent();
                }
                else if (m_mouseState == ObjectMouseState.Selecting)
                {
                    // MouseDown is raised only for the press itself, recognised by a LeftDown
                    // event arriving from hover.
                    if (m_mouseStateOld == ObjectMouseState.IdleMouseOver && m_mouseEventType == MouseEventType.LeftDown)
                        bInvalidate = InvokeMouseDownEvent();
                }
                else
                {
                    if (m_mouseState == ObjectMouseState.Resize)
                    {
                        // A press that goes straight from hover into Resize counts as mouse down;
                        // later passes in Resize report ResizedByMouse.
                        if (m_mouseStateOld == ObjectMouseState.IdleMouseOver && m_mouseEventType == MouseEventType.LeftDown)
                        {
                            bInvalidate = InvokeMouseDownEvent();
                        }
                        else
                        {
                            bInvalidate = InvokeResizedByMouseEvent();
                        }
                    }
                }

            }

            return bInvalidate;
        }
        #endregion

        #region InvokeMovedByMouse & ResizedByMouse

        /// <exclude/>
        protected virtual bool InvokeMovedByMouseEvent()
        {
            // The event is raised only when the owner reports that graphics need updating. It goes
            // through the owner's InvokeSafely with the cursor position as the second argument,
            // and its result becomes the invalidation request.
            if (ExtensionsClass.CalcNeedUpdateGraphics(m_owner, false))
                return m_owner.InvokeSafely(MovedByMouse, new object[] { this, m_cursorPosition });
            return false;
        }

        /// <exclude/>
        protected virtual bool InvokeResizedByMouseEvent()
        {
            // ResizedByMouse fires only for values that differ from the last reported pair, and
            // that pair is updated only when the event is actually raised; with no change the
            // method returns true.
            if (m_prevValueBegin != m_dValueBegin || m_prevValueEnd != m_dValueEnd)
            {
                if (ExtensionsClass.CalcNeedUpdateGraphics(m_owner, false))
                {
                    m_prevValueBegin = m_dValueBegin;
                    m_prevValueEnd = m_dValueEnd; 
                    var args = new BandResizedByMouseEventArgs();
                    args.Band = this;
                    args.ValueBegin = m_dValueBegin;
                    args.ValueEnd = m_dValueEnd;
                    args.CancelRendering = false;
                    return m_owner.InvokeSafely(ResizedByMouse, new object[] { this, args });
                }
                return false;
            }
            return true;
        }
        #endregion

        #region ToString
        /// <exclude/>
        public override string ToString()
        {
            return "";
        }
        #endregion
       
        #region Events

        /// <summary>
        /// Moved by mouse.
        /// </summary>
        [Description("Moved by mouse.")]
        [field: NonSerialized]
        public virtual event MouseEventHandler MovedByMouse;

        /// <summary>
        /// The delegate to use for handlers that receive the ResizedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the ResizedByMouse event.")]
        public delegate void ResizedByMouseEventHandler(object sender, BandResizedByMouseEventArgs e);
        /// <summary>
        /// Band has been resized by mouse.
        /// </summary>
        [Description("Band has been resized by mouse.")]
        [field: NonSerialized]
        public virtual event ResizedByMouseEventHandler ResizedByMouse;


        /// <summary>
        /// The delegate to use for handlers that receive the ValuesChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the ValuesChanged event.")]
        public delegate void ValuesChangedEventHandler(object sender, ValuesChangedEventArgs e);
        ///<summary>
        /// Band begin and/or end value have been changed.
        /// </summary>
        [Description("Band begin and/or end value have been changed.")]
        [field: NonSerialized]
        public event ValuesChangedEventHandler ValuesChanged;

        #endregion
       
        #region Properties
       
        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public SeriesTitle Title
        {
            get
            {
                return m_title;
            }
            set
            {
                // Title_Set disposes the old title and adopts the new one before the view is
                // invalidated.
                this.Title_Set(value);
                Invalidate(this, this, ChangeFlagKind.ViewGraphics);
            }
        }

        /// <summary>
        /// Is the band bound to X or Y axis.
        /// </summary>
        [Description("Is the band bound to X or Y axis.")]
        [System.ComponentModel.DefaultValue(AxisBinding.XAxis)]
        public AxisBinding Binding
        {
            get
            {
                return m_enumBinding;
            }
            set
            {
                // Switching the binding changes which cached rectangles the hit tests read and
                // which cursor shapes are shown.
                m_enumBinding = value;
                Invalidate(this, this, ChangeFlagKind.ViewGraphics);
            }
        }

        /// <summary>
        /// Maximum value for ValueBegin or ValueEnd.
        /// </summary>
        [Description("Maximum value for ValueBegin or ValueEnd.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool UseLimits
        {
            get
            {
                return m_bUseLimits;
            }
            set
            {
                // Turning limits on clamps the current values at once and notifies; turning them
                // off leaves the values as they are.
                m_bUseLimits = value;
                if (m_bUseLimits)
                {
                    double prevValueBegin = m_dValueBegin;
                    double prevValueEnd = m_dValueEnd;
                    LimitsCheck();
                    OnValuesChanged(prevValueBegin, prevValueEnd);
                }
            }
        }

        /// <summary>
        /// Minimum value for ValueBegin or ValueEnd.
        /// </summary>
        [Description("Minimum value for ValueBegin or ValueEnd.")]
        [System.ComponentModel.DefaultValue(double.MinValue)]
        public double MinLimit
        {
            get
            {
                return m_dMinLimit;
            }
            set
            {
                // The previous values are captured before the new limit is stored; with limits off
                // the bound is only remembered and takes effect when limits are enabled.
                double prevValueBegin = m_dValueBegin;
                double prevValueEnd = m_dValueEnd;
                m_dMinLimit = value;
                if (m_bUseLimits)
                {
                    LimitsCheck();
                    OnValuesChanged(prevValueBegin, prevValueEnd);
                }
            }
        }

        /// <summary>
        /// Maximum value for ValueBegin or ValueEnd.
        /// </summary>
        [Description("Maximum value for ValueBegin or ValueEnd.")]
        [System.ComponentModel.DefaultValue(double.MaxValue)]
        public double MaxLimit
        {
            get
            {
                return m_dMaxLimit;
            }
            set
            {
                double prevValueBegin = m_dValueBegin;
                double prevValueEnd = m_dValueEnd;
                m_dMaxLimit = value;
                if (m_bUseLimits)
                {
                    LimitsCheck();
                    OnValuesChanged(prevValueBegin, prevValueEnd);
                }
                // The view is invalidated with no change flags, whether or not any value was
                // clamped.
                Invalidate(this, this, 0);
            }
        }

        /// <summary>
        /// Fill.
        /// </summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                // Fill_Set handles disposal of the old fill; the area and graphics are then
                // invalidated.
                Fill_Set(value);
                Invalidate(this, this, ChangeFlagKind.ViewAreaAndGraphics);
            }
        }
       
        /// <summary>
        /// Border width.
        /// </summary>
        [Description("Border width.")]
        [System.ComponentModel.DefaultValue(typeof(float), "1")]
        public float BorderWidth
        {
            get
            {
                return m_fBorderWidth;
            }
            set
            {
                // Negative widths are raised to zero.
                if (value < 0)
                    value = 0;
                m_fBorderWidth = value;
                Invalidate(this, this, ChangeFlagKind.ViewAreaAndGraphics);
            }
        }

        /// <summary>
        /// Border color.
        /// </summary>
        [Description("Border color.")]
        public Color BorderColor
        {
            get
            {
                return m_colorBorder;
            }
            set
            {
                m_colorBorder = value;
                Invalidate(this, this, ChangeFlagKind.ViewAreaAndGraphics);
            }
        }

        /// <summary>
        /// Band begin value.
        /// </summary>
        [Description("Band begin value.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double ValueBegin
        {
            get
            {
                return m_dValueBegin;
            }
            set
            {
                // Only the begin value is captured; the current end is passed as its own previous
                // value, so the change test depends on the begin value.
                double prevValueBegin = m_dValueBegin;
                m_dValueBegin = value;
                if (m_bUseLimits)
                    LimitsCheck();
                OnValuesChanged(prevValueBegin, m_dValueEnd);
            }
        }

        /// <summary>
        /// Band end value.
        /// </summary>
        [Description("Band end value.")]
        [System.ComponentModel.DefaultValue(typeof(double), "1")]
        public double ValueEnd
        {
            get
            {
                return m_dValueEnd;
            }
            set
            {
                // Mirror of ValueBegin for the end value: the change test depends on the end
                // value.
                double prevValueEnd = m_dValueEnd;
                m_dValueEnd = value;
                if (m_bUseLimits)
                    LimitsCheck();
                OnValuesChanged(m_dValueBegin, prevValueEnd);
            }
        }

        

        /// <summary>
        /// Allows moving the band with mouse.
        /// </summary>
        [Description("Allows moving the band with mouse.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool MoveByMouse
        {
            get
            {
                return m_bMouseMove;
            }
            set
            {
                // Read by the mouse handling and cursor logic on later events; no redraw is
                // requested.
                m_bMouseMove = value;
            }
        }

        /// <summary>
        /// Allows resizing the band with mouse.
        /// </summary>
        [Description("Allows resizing the band with mouse.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool MouseResize
        {
            get
            {
                return m_bMouseResize;
            }
            set
            {
                // With resizing off, OverBandBorder leaves the border flags untouched and no
                // resize can start.
                m_bMouseResize = value;
            }
        }

        /// <summary>
        /// Is the band behind line series or on front of it.
        /// </summary>     
        [Description("Is the band behind line series or on front of it.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Behind
        {
            get
            {
                return m_bIsBehind;
            }
            set
            {
                // Changes the drawing order relative to the series, so a graphics redraw is
                // requested.
                m_bIsBehind = value;
                Invalidate(this, this, ChangeFlagKind.ViewGraphics);
            }
        }

        ///<summary>
        ///Band resize border width.
        ///</summary>     
        [Description("Band resize border width.")]
        [System.ComponentModel.DefaultValue(6)]
        public int ResizeBorderWidth
        {
            get
            {
                return m_iResizeBorderWidth;
            }
            set
            {
                // Pixel width of each grab zone in OverBandBorder; it takes effect on the next
                // border test.
                m_iResizeBorderWidth = value;
                Invalidate(this, this, 0);
            }
        }

        #endregion
       
        #region Declarations

        /// <summary>
        /// Mouse over border status.
        /// </summary>
        [Description("Mouse over border status.")]
        public enum MouseOverBorderStatus
        {
            /// <summary>
            /// None.
            /// </summary>
            [Description("None.")]
            None,
            /// <summary>
            /// Right.
            /// </summary>
            [Description("Right.")]
            Right,
            /// <summary>
            /// Top.
            /// </summary>
            [Description("Top.")]
            Top,
            /// <summary>
            /// Left.
            /// </summary>
            [Description("Left.")]
            Left,
            /// <summary>
            /// Bottom.
            /// </summary>
            [Description("Bottom.")]
            Bottom
        }
       
        #endregion
    }
}
