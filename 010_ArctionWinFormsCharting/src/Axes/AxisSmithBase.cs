/*
 * Abstract base for Smith chart axes: it holds a reference value (m_dRefValue) that turns absolute
 * real and imaginary values into normalized ones, and maps those to unit-circle and screen
 * coordinates through the owning ViewSmithBase. Property setters call private Set helpers that
 * report whether anything changed, and only then send WEC, mostly with flags 1024u; changes that
 * affect the grid also set YWB, which IsGridDrawDataDirty reads. EFC hit-tests the scale nib, the
 * real axis line and the circle, and during a drag rescales ReferenceValue from the value saved at
 * the drag start. FWB is set around that update, so RangeChanged is raised only while FWB is true.
 * The tick style and grid options are created in Construct, re-parented in YEC and disposed with
 * the axis, and m_viewSmith must be set before any coordinate conversion.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewRound;
using System.ComponentModel.Design;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using A;
namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Base class for smith axes.
    /// </summary>
    [Serializable]
    [Description("Base class for smith axes.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public abstract class AxisSmithBase : AxisRoundBase
    {
        /// <summary>
        /// The delegate to use for handlers that receive the RangeChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the RangeChanged event.")]
        public delegate void RangeChangedEventHandler(object sender, RangeChangedSmithEventArgs e);
        /// <summary>
        /// The delegate to use for handlers that receive the SupplyCustomImgString event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SupplyCustomImgString event.")]
        public delegate void SupplyCustomImgStringEventHandler(object sender, SupplyCustomImgStringEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the SupplyCustomRealString event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the SupplyCustomRealString event.")]
        public delegate void SupplyCustomRealStringEventHandler(object sender, SupplyCustomRealStringEventArgs e);


        /// <summary>
        /// Range has changed.
        /// </summary>
        [Description("Range has changed.")]
        [field: NonSerialized]
        public event RangeChangedEventHandler RangeChanged;

        /// <summary>
        /// Event to format Real as a custom string.
        /// </summary>
        [Description("Event to format Real as a custom string.")]
        public event SupplyCustomRealStringEventHandler SupplyCustomRealString;

        /// <summary>
        /// Event to format imaginary value as a custom string.
        /// </summary>
        [Description("Event to format imaginary value as a custom string.")]
        public event SupplyCustomImgStringEventHandler SupplyCustomImgString;


        /// <summary>
        /// Owner of this axis instance.
        /// </summary>
        [NonSerialized]
        internal ViewSmithBase m_viewSmith;

        internal static readonly double MinRangeValue = 0.0;
        internal static readonly double MaxRangeValue = double.MaxValue;

        /// <summary>
        /// Must contain the value that presents the middle position of the view - the reference point.
        /// </summary>
        protected internal double m_dRefValue = DefaultReferenceValue;

        /// <summary>
        /// Reference value at the start of a mouse drag.
        /// </summary>
        [NonSerialized]
        double m_dDragStartRefValue = DefaultReferenceValue;

        /// <summary>
        /// Tick style for the angular ticks, owned by this axis: created in Construct, re-parented
        /// in YEC and disposed with the axis; EIC and FIC fall back to fixed values when it is
        /// null.
        /// </summary>
        internal AxisTickStyleRound m_AngularTickStyle;
        /// <summary>
        /// Used by the Distance grid type; SetGridDivSpacing sets YWB for a change only while
        /// GridType is Distance.
        /// </summary>
        double m_dGridSpacing = DefaultGridDivSpacing;
        /// <summary>
        /// Starting reference value, and also the value the drag start is reset to after
        /// deserialization.
        /// </summary>
        internal const double DefaultReferenceValue = 50;
        /// <summary>
        /// Writing it through ShowAbsoluteValues always sets YWB, even when the value is unchanged.
        /// </summary>
        protected bool m_bShowAbsValues = true;
        /// <summary>
        /// False by default, so ClipGridInsideGraph, which returns its negation, starts as true.
        /// </summary>
        protected bool m_bDrawGridOutside;

        /// <summary>
        /// Options for the real-part and imaginary-part grids, owned by this axis: SetGridReal and
        /// SetGridImg dispose the ones they replace, and Dispose releases the current ones.
        /// </summary>
        internal GridOptionsSmith m_GridOptionsReal;
        internal GridOptionsSmith m_GridOptionsImg;

        /// <summary>
        /// Cached grid draw data and draw items for both grid parts; they are not serialized, and
        /// QEC releases and nulls all four so they are built again.
        /// </summary>
        [NonSerialized]
        internal DrawData m_gridDrawDataReal;
        [NonSerialized]
        internal DrawData m_gridDrawDataImg;
        [NonSerialized]
        internal List<object> m_gridDrawItemsReal;
        [NonSerialized]
        internal List<object> m_gridDrawItemsImg;

        /// <summary>
        /// Label draw items for both parts, handed to ExtensionsClass.FB when the axis is disposed
        /// and then nulled.
        /// </summary>
        [NonSerialized]
        internal List<BatchTextDrawItem> m_labelItemsReal = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> m_labelItemsImg = new List<BatchTextDrawItem>();


        /// <summary>
        /// Axes constructor from owner.
        /// </summary>
        protected AxisSmithBase(ViewSmithBase owner)
          : base(owner)
        {
            // Keeps the owner typed as ViewSmithBase; the coordinate conversions below throw while
            // this is null.
            this.m_viewSmith = owner;
        }

        /// <summary>
        /// Leaves m_viewSmith null until YEC receives a ViewSmithBase parent.
        /// </summary>
        protected AxisSmithBase() : base() { }

        [NonSerialized]
        private const GridTypeSmith DefaultGridType = GridTypeSmith.Distance;
        /// <summary>
        /// Compared in SetGridType and SetGridDivSpacing; with GridTypeSmith.Distance, spacing
        /// changes also mark the grid for rebuilding.
        /// </summary>
        GridTypeSmith m_GridType;


        /// <summary>
        /// Defines how the grid is defined. 
        /// </summary>
        [Description(" Defines how the grid is defined. .")]
        [System.ComponentModel.DefaultValue(GridTypeSmith.Distance)]
        public GridTypeSmith GridType
        {
            get
            {
                return m_GridType;
            }
            set
            {
                // Only an actual change notifies, with flags 1024u; setting the same type does
                // nothing.
                if (SetGridType(value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }


        /// <summary>
        /// Number of gridlines in the view.
        /// </summary>
        [Description("Number of gridlines in the view.")]
        [System.ComponentModel.DefaultValue(5)]
        public int GridDivCount
        {
            get
            {
                return m_iGridDivCount;
            }
            set
            {
                // Zero or negative counts are ignored without notice and the previous count is
                // kept; m_iGridDivCount is inherited from the base class.
                if (value > 0)
                {
                    m_iGridDivCount = value;
                    WEC(this, this, 1024u, "");
                }
            }
        }

        private const double DefaultGridDivSpacing = 80;
        /// <summary>
        /// Approximate distance between gridlines.
        /// </summary>
        [Description("Approximate distance between gridlines.")]
        [System.ComponentModel.DefaultValue(DefaultGridDivSpacing)]
        public double GridDivSpacing
        {
            get
            {
                return m_dGridSpacing;
            }
            set
            {
                // The spacing has no range check, so any different value, zero or negative
                // included, is stored and reported.
                if (SetGridDivSpacing(value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }

        private const bool DefaultShowAbsoluteValues = true;
        /// <summary>
        /// Determines if the axis shows absolute or normalized values.
        /// </summary>
        [Description("Determines if the axis shows absolute or normalized values.")]
        [System.ComponentModel.DefaultValue(DefaultShowAbsoluteValues)]
        public bool ShowAbsoluteValues
        {
            get
            {
                return m_bShowAbsValues;
            }
            set
            {
                // Unlike the other setters, this one notifies even when the value is unchanged,
                // with flags 0 and a null info string.
                SetShowAbsoluteValues(value);
                WEC(this, this, 0, null);
            }
        }

        /// <summary>
        /// Axis reference value.
        /// </summary>
        [System.ComponentModel.DefaultValue(DefaultReferenceValue)]
        [Description("Axis reference value.")]
        public double ReferenceValue
        {
            get
            {
                return m_dRefValue;
            }
            set
            {
                // Values below 1e-8, zero and negatives included, are raised to 1e-8 so the
                // divisions in NormReal and NormImg stay finite; for example, -5 becomes
                // 0.00000001.
                SetReferenceValue(Math.Max(value, 0.00000001));
            }
        }

        /// <summary>
        /// Gridline options for the real-part grid.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [Description("Gridline options for the real-part grid.")]
        public GridOptionsSmith GridReal
        {
            get
            {
                return m_GridOptionsReal;
            }
            set
            {
                // A null value makes SetGridReal build fresh default options instead of storing
                // null, so the getter still returns options after such a set.
                if (SetGridReal(value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }

        /// <summary>
        /// Gridline options for the img-part grid.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [Description("Gridline options for the img-part grid.")]
        public GridOptionsSmith GridImg
        {
            get
            {
                return m_GridOptionsImg;
            }
            set
            {
                // Same rule as GridReal: null is replaced by default options, and the previous
                // options are disposed.
                if (SetGridImg(value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }



        /// <summary>
        /// Angular ticks style.
        /// </summary>
        [Description("Angular ticks style.")]
        public AxisTickStyleRound AngularTickStyle
        {
            get
            {
                return m_AngularTickStyle;
            }
            set
            {
                // A change re-parents the new style through YEC before the notification below.
                if (SetAngularTickStyle(value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }

        /// <summary>
        /// Defines if the gridline is visible outside the chart circle.
        /// </summary>
        [Description("Defines if the gridline is visible outside the chart circle.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ClipGridInsideGraph
        {
            get
            {
                return !m_bDrawGridOutside;
            }
            set
            {
                // The value is inverted before it is stored, because the field records drawing
                // outside the circle while the property states clipping.
                if (SetDrawGridOutside(!value))
                {
                    WEC(this, this, 1024u, "");
                }
            }
        }

        /// <summary>
        /// Show Real axis.
        /// </summary>
        [Description("Show Real axis.")]
        [System.ComponentModel.DefaultValue(true)]
        new public bool RealAxisLineVisible
        {
            get
            {
                // Shares the base class's m_bDiamAxisLineVisible, which EFC also reads when it
                // hit-tests the line.
                return m_bDiamAxisLineVisible;
            }
            set
            {
                m_bDiamAxisLineVisible = value;
                // Notifies with flags 0 on every assignment, whether or not the value changed.
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// CreateGridOptionsImg copies its color from the real-part options, so the real grid must
        /// be created first; all three children exist before base.Construct runs.
        /// </summary>
        protected override void Construct()
        {
            CreateAngularTickStyle();
            CreateGridOptionsReal();
            CreateGridOptionsImg();
            base.Construct();
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The field is not serialized, so its initializer does not run on deserialization; it
            // is set back to the default reference value here.
            m_dDragStartRefValue = DefaultReferenceValue;
        }

        protected override void Dispose(bool disposing)
        {
            // Owned children are disposed only on explicit disposal, but the references are
            // cleared in both cases before the base class finishes.
            if (disposing)
            {
                if (m_labelItemsReal != null) ExtensionsClass.FB(m_labelItemsReal);
                if (m_labelItemsImg != null) ExtensionsClass.FB(m_labelItemsImg);
                if (m_AngularTickStyle != null) m_AngularTickStyle.Dispose();
                if (m_GridOptionsReal != null) m_GridOptionsReal.Dispose();
                if (m_GridOptionsImg != null) m_GridOptionsImg.Dispose();
            }

            m_labelItemsReal = null;
            m_labelItemsImg = null;
            m_labelItemsReal = null;
            m_labelItemsImg = null;
            m_GridOptionsReal = null;
            m_GridOptionsImg = null;
            m_cursorAxisDrag = null;
            m_AngularTickStyle = null;
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// The radius of the real circle of the normalized value, as a part of the chart circle's radius (the
        /// reference value is the chart's normalizing value): 1 for 0, towards 0 for large values.
        /// </summary>
        internal static double TransformValue(double value, double referenceValue)
        {
            // Example: value 50 with reference 50 gives 0.5, value 150 gives 0.25, and value 0
            // gives 1.
            return referenceValue / (value + referenceValue);
        }

        /// <summary>The normalized value of the real circle of the given part of the chart circle's radius.</summary>
        internal static double InvTransformValue(double transformed, double referenceValue)
        {
            // Inverse of TransformValue: transformed 0.5 with reference 50 gives 50*0.5/0.5 = 50,
            // and transformed 1 gives 0.
            return referenceValue * (1 - transformed) / transformed;
        }

        /// <summary>The signed radius of the imaginary arc of the normalized value, as a part of the chart circle's radius.</summary>
        internal static double TransformImgValue(double value, double referenceValue)
        {
            // Example: value 25 with reference 50 gives 2; the sign of the value carries over, so
            // negative values give negative radii.
            return referenceValue / value;
        }

        protected override void CreateLabelsFont()
        {
            if (m_labelsFont != null) m_labelsFont.Dispose();
            // Any previous font is disposed before the new one is created, so only one is held at
            // a time.
            m_labelsFont = A.EB.C(A.DB.CB);
        }

        private void CreateAngularTickStyle()
        {
            // The previous style is disposed first, so a repeated call releases the old instance;
            // the line length of 8 set here overrides AxisTickStyle's default of 5.
            if (m_AngularTickStyle != null) m_AngularTickStyle.Dispose();
            m_AngularTickStyle = new AxisTickStyleRound(this);
            m_AngularTickStyle.m_iLineLength = 8;
            m_AngularTickStyle.m_color = DefaultColors.AxisMajorDivTick;
            m_AngularTickStyle.m_enumAlignment = Alignment.Near;
        }

        private bool SetGridType(GridTypeSmith value)
        {
            if (m_GridType != value)
            {
                m_GridType = value;
                // Setting YWB makes IsGridDrawDataDirty report true, so the grid is built again.
                YWB = true;
                return true;
            }
            return false;
        }

        private bool SetGridDivSpacing(double value)
        {
            if (m_dGridSpacing != value)
            {
                m_dGridSpacing = value;
                // Spacing only matters for the Distance grid type, so the grid is marked only
                // then, but the change is reported either way.
                if (m_GridType == GridTypeSmith.Distance) YWB = true;
                return true;
            }
            return false;
        }

        private void SetReferenceValue(double value)
        {
            // Equal values return early, so neither the event nor the 128u notification is sent.
            if (m_dRefValue != value)
            {
                m_dRefValue = value;
                bool verticalAxisLockAbsorbed = false;
                RaiseRangeChanged(ref verticalAxisLockAbsorbed);
                // Notifies with flags 128u unless the ref flag comes back true from
                // RaiseRangeChanged.
                if (!verticalAxisLockAbsorbed) WEC(this, this, 128u, "");
            }
        }

        internal void RaiseRangeChanged(ref bool handled)
        {
            // FWB gates the event: RangeChanged is raised only while FWB is set, as EFC does
            // around its drag update, and the event args carry the new reference value.
            if (FWB && RangeChanged != null)
            {
                RangeChanged(this, new RangeChangedSmithEventArgs(this, m_dRefValue));
            }
        }

        private void SetShowAbsoluteValues(bool value)
        {
            // There is no equality check here, so YWB is set on every assignment.
            m_bShowAbsValues = value;
            YWB = true;
        }

        private bool SetDrawGridOutside(bool value)
        {
            // A change is reported only when the stored flag actually flips, and only then is the
            // grid marked for rebuilding.
            if (value != m_bDrawGridOutside)
            {

                m_bDrawGridOutside = value;
                YWB = true;
                return true;
            }
            return false;
        }

        internal override void QEC()
        {
            // Sets XWB and YWB, then releases and nulls every cached grid draw object, including
            // those reached through AXB and DXB, so all of them are rebuilt before the base class
            // does its part.
            XWB = true;
            YWB = true;
            ExtensionsClass.TB(m_gridDrawDataReal);
            m_gridDrawDataReal = null;
            ExtensionsClass.TB(m_gridDrawDataImg);
            m_gridDrawDataImg = null;

            DrawData.Dispose(m_gridDrawItemsReal);
            DrawData.Dispose(m_gridDrawItemsImg);
            m_gridDrawItemsReal = null;
            m_gridDrawItemsImg = null;
            DrawData.DisposeAndNull(ref AXB);
            DrawData.DisposeAndNull(ref DXB);
            base.QEC();
        }

        internal override void WEC(object sender, object source, uint flags, string info)
        {
            // A change from the tick style drops the cached tick line data in BXB, which
            // IsGridDrawDataDirty then reports while the ticks are visible.
            if (source == m_AngularTickStyle)
            {
                XWB = true;
                ExtensionsClass.TB(BXB);
                BXB = null;
            }
            // Changes from the scale nib only set XWB; every event is then forwarded with this
            // axis as the sender.
            if (sender == m_scaleNib)
            {
                XWB = true;
            }
            base.WEC(this, source, flags, info);
        }

        internal override bool YEC(A.JE parent)
        {
            // The base re-parenting runs first, and its result is combined with each child's own
            // YEC result.
            bool changed = base.YEC(parent);
            ViewSmithBase view = parent as ViewSmithBase;
            // If not ViewSmith
            if (view == null && parent != null) throw new ArgumentException(A.HM.C(71264));
            // A null parent is accepted and clears the owner, after which the coordinate
            // conversions throw.
            m_viewSmith = view;
            bool gridChanged = false;
            if (m_AngularTickStyle != null) changed |= m_AngularTickStyle.YEC(this);
            if (m_title != null) changed |= m_title.YEC(this);
            if (m_units != null) changed |= m_units.YEC(this);
            // Grid option changes are tracked apart from the rest so that they alone set YWB.
            if (m_GridOptionsReal != null) gridChanged |= m_GridOptionsReal.YEC(this);
            if (m_GridOptionsImg != null) gridChanged |= m_GridOptionsImg.YEC(this);
            changed |= gridChanged;
            if (gridChanged) YWB = true;
            if (m_scaleNib != null) changed |= m_scaleNib.YEC(this);
            return changed;
        }

        internal override bool EFC(MouseEventArgs e, MouseEventType eventType, A.MB mouseInfo, bool hitTest, bool mouseCaptured, bool propagate)
        {
            // A hidden axis neither handles nor consumes mouse events.
            if (!m_bVisible)
            {
                return false;
            }
            // The base always receives hitTest as true, whatever the caller passed.
            base.EFC(e, eventType, mouseInfo, true, mouseCaptured, propagate);

            // The previous hover state is kept in VWB so that a change can be detected below and
            // NO set.
            VWB = m_mouseOverState;
            m_mouseOverState = AxisRoundBase.JL.A;
            // When the mouse is not captured, the hit tests run in priority order: the scale nib
            // rectangle, then the real axis line, then the circle. The first hit wins, and each
            // test is skipped when its feature is disabled or hidden.
            if (!mouseCaptured)
            {
                if (m_bAllowMouseScaling && CKE(m_rectScaleNibMax, e))
                {
                    m_mouseOverState = AxisRoundBase.JL.I;
                }
                else if (m_bDiamAxisLineVisible && DKE(m_iMouseX, m_iMouseY))
                {
                    m_mouseOverState = AxisRoundBase.JL.C;
                }
                else if (m_bAngularAxisCircleVisible && EKE(m_iMouseX, m_iMouseY))
                {
                    m_mouseOverState = AxisRoundBase.JL.F;
                }
            }

            if (m_mouseOverState != AxisRoundBase.JL.A) HandleMouseOver();
            else HandleMouseNotOver();

            // Hovering promotes an Idle state to IdleMouseOver.
            if (m_mouseOverState != AxisRoundBase.JL.A && LO == MouseItemBase.ObjectMouseState.Idle)
            {
                LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
            }
            if (VWB != m_mouseOverState) NO = true;

            // In Selecting, a button press saves the reference value and picks the drag mode from
            // what is under the mouse; over anything but the line or the nib, the mode is cleared
            // and the state goes back to IdleMouseOver.
            if (LO == MouseItemBase.ObjectMouseState.Selecting)
            {
                if (eventType == MouseEventType.Down)
                {
                    // Each drag step scales from this saved value, not from the current one, so
                    // the result depends only on the total distance dragged.
                    m_dDragStartRefValue = m_dRefValue;
                    if (m_mouseOverState == AxisRoundBase.JL.C)
                    {
                        if (m_bAllowMouseScaling) UWB = AxisRoundBase.IL.C;
                    }
                    else if (m_mouseOverState == AxisRoundBase.JL.I)
                    {
                        if (m_bAllowMouseScaling) UWB = AxisRoundBase.IL.I;
                    }
                    else
                    {
                        UWB = AxisRoundBase.IL.A;
                        LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
                    }
                    NO = true;
                    return true;
                }
                // The first move after a press turns the selection into a drag.
                if (eventType == MouseEventType.Moved)
                {
                    LO = MouseItemBase.ObjectMouseState.Drag;
                }
            }

            if (LO == MouseItemBase.ObjectMouseState.Drag)
            {
                // delta is NE minus the current mouse X.
                double delta = NE - m_iMouseX;
                if (UWB == AxisRoundBase.IL.C || UWB == AxisRoundBase.IL.I)
                {
                    // In the nib mode the sign is flipped unless the scale nib is Reversed; the
                    // line mode keeps the sign as it is.
                    if (UWB != AxisRoundBase.IL.C && !m_scaleNib.Reversed)
                    {
                        delta *= -1.0;
                    }
                    if (m_bAllowMouseScaling)
                    {
                        // The drag's change of the reference value is the user's input, so it raises RangeChanged.
                        FWB = true;
                        // factor is the drag distance as a share of m_viewSmith.YU. Example: start
                        // 50, delta -20 and YU 200 give factor 0.1 and a new reference of 45; a
                        // factor of 1 or more would give zero or less, which the ReferenceValue
                        // setter raises to 1e-8.
                        double factor = Math.Abs(delta / m_viewSmith.YU);
                        if (delta < 0.0)
                        {
                            ReferenceValue = m_dDragStartRefValue * (1.0 - factor);
                        }
                        else
                        {
                            // Growth is linear. Example: start 50 and factor 0.1 gives 55.
                            ReferenceValue = m_dDragStartRefValue * (1.0 + factor);
                        }
                        // Cleared right after the update, so later programmatic assignments to
                        // ReferenceValue do not raise RangeChanged.
                        FWB = false;
                    }
                }
                // Every drag event is consumed and sets NO, even when mouse scaling is not
                // allowed.
                NO = true;
                return true;
            }

            // Any state other than Release ends the drag mode.
            if (LO != MouseItemBase.ObjectMouseState.Release)
            {
                UWB = AxisRoundBase.IL.A;
            }
            if (m_mouseOverState == AxisRoundBase.JL.A)
            {
                LO = MouseItemBase.ObjectMouseState.Idle;
            }
            return LO != MO;
        }

        /// <summary>
        /// Converts a value to screen coordinates.
        /// </summary>
        public override PointFloat ValueToCoord(IPointRound value, bool useDIP = true)
        {
            // A PointSmith is used directly, any other IPointSmith is copied into a new
            // PointSmith, and any other point type gives NaNPoint.
            PointSmith smithPoint = value as PointSmith;
            if (smithPoint != null)
            {
                return ValueToCoord(smithPoint, useDIP);
            }
            IPointSmith point = value as IPointSmith;
            if (point != null)
            {
                return ValueToCoord(new PointSmith(point.RealValue, point.ImgValue, null), useDIP);
            }
            return PointFloat.NaNPoint;
        }

        /// <summary>
        /// Converts a smith point to screen coordinates.
        /// </summary>
        public PointFloat ValueToCoord(PointSmith value, bool useDIP = true)
        {
            // An owning view is required. The point goes through DED with the reference value,
            // then to the unit circle, then to view coordinates, and the using block disposes the
            // intermediate point.
            if (m_viewSmith == null) throw new ArgumentException(A.HM.C(71343));
            PointFloat coord;
            using (PointSmith converted = value.DED(m_dRefValue))
            {
                coord = SmithToUC(converted);
                m_viewSmith.UCValueToCoord(ref coord, useDIP);
            }
            return coord;
        }

        /// <summary>
        /// Converts real and imaginary values to screen coordinates.
        /// </summary>
        public void ValueToCoord(double real, double imaginary, out float x, out float y, bool useDIP = true)
        {
            // The temporary point is disposed once its coordinate has been read.
            using (PointSmith point = new PointSmith(real, imaginary, null))
            {
                PointFloat coord = ValueToCoord(point, useDIP);
                x = coord.X;
                y = coord.Y;
            }
        }

        /// <summary>
        /// Converts screen coordinates to a smith point.
        /// </summary>
        public PointSmith CoordToValue(PointFloat coord, bool useDIP = true)
        {
            if (m_viewSmith == null) throw new ArgumentException(A.HM.C(71410));
            // The steps run in the reverse order of ValueToCoord: view coordinates to the unit
            // circle, the unit circle to a normalized point, then EED with the reference value on
            // that point.
            m_viewSmith.CoordsToUCValue(ref coord, useDIP);
            PointSmith point = UCToSmith(coord);
            point.EED(m_dRefValue);
            return point;
        }

        /// <summary>
        /// Converts screen coordinates to real and imaginary values.
        /// </summary>
        public void CoordToValue(float x, float y, out double real, out double imaginary, bool useDIP = true)
        {
            PointSmith point = CoordToValue(new PointFloat(x, y), useDIP);
            real = point.m_Real;
            imaginary = point.m_Img;
        }

        /// <summary>
        /// With the reference at 50, NormImg(100) is 2 and AbsImg(2) is 100; the ReferenceValue
        /// setter keeps the divisor at 1e-8 or more.
        /// </summary>
        protected internal double NormImg(double Img)
        {
            return Img / m_dRefValue;
        }

        protected internal double NormReal(double Real)
        {
            return Real / m_dRefValue;
        }

        protected double AbsImg(double Img)
        {
            return Img * m_dRefValue;
        }

        protected internal double AbsReal(double Real)
        {
            return Real * m_dRefValue;
        }

        /// <summary>
        /// Converts a normalized value to an absolute value.
        /// </summary>
        public double NormToAbs(double value)
        {
            // The real and imaginary parts are scaled by the same reference, so the real-part
            // helpers serve both.
            return AbsReal(value);
        }

        /// <summary>
        /// Converts an absolute value to a normalized value.
        /// </summary>
        public double AbsToNorm(double value)
        {
            return NormReal(value);
        }

        /// <summary>
        /// Example: img 2 gives radius 0.5; img 0 gives an infinite radius, which SmithToUC places
        /// on the horizontal axis.
        /// </summary>
        internal static double ImgCircleRadius(double img, double scale = 1.0)
        {
            return 1.0 / img * scale;
        }

        internal static double RealCircleRadius(double real, double scale = 1.0)
        {
            // Example: real 0 gives 1, the full chart circle, and real 1 gives 0.5.
            return 1.0 / (1.0 + real) * scale;
        }

        /// <summary>
        /// The inverse helpers match the forward examples: ImgFromCircleRadius(0.5) is 2 and
        /// RealFromCircleRadius(0.5) is 1.
        /// </summary>
        internal static double ImgFromCircleRadius(double radius, double scale = 1.0)
        {
            return scale / radius;
        }

        internal static double RealFromCircleRadius(double radius, double scale = 1.0)
        {
            return scale / radius - 1.0;
        }

        /// <summary>
        /// Converts a smith point to unit circle coordinates.
        /// </summary>
        public PointFloat ValueToUCValue(IPointSmith point)
        {
            PointSmith smithPoint = point as PointSmith;
            if (smithPoint != null)
            {
                // A PointSmith flagged m_bNormalized goes through DED with the reference value;
                // any other PointSmith is used as given.
                if (smithPoint.m_bNormalized)
                {
                    smithPoint = smithPoint.DED(m_dRefValue);
                }
            }
            else
            {
                // Any other IPointSmith is copied and then passed through CED with the reference
                // value before it is mapped.
                smithPoint = new PointSmith(point);
                smithPoint.CED(m_dRefValue);
            }
            return SmithToUC(smithPoint);
        }

        internal PointFloat SmithToUC(PointSmith point)
        {
            // Treats m_Real and m_Img as normalized values: the real circle has radius realRadius
            // and passes through (1, 0). Example: real 1 and img 1 give radii 0.5 and 1 and an
            // angle of 2*atan2(1, 0.5), with cosine -0.6 and sine 0.8, so x is -0.3, y is 0.4 and
            // the result is (0.2, 0.4). Real 1 with img 0 gives the centre (0, 0), and real 0 with
            // img 0 gives (-1, 0).
            double realRadius = RealCircleRadius(point.m_Real);
            double imgRadius = ImgCircleRadius(point.m_Img);
            double angle = 2.0 * Math.Atan2(imgRadius, realRadius);
            double x = Math.Cos(angle) * realRadius;
            double y = Math.Sin(angle) * realRadius;
            return new PointFloat((float)(1.0 - realRadius + x), (float)y);
        }

        internal PointSmith UCToSmith(PointFloat coord)
        {
            // Inverse of SmithToUC, measured from (1, 0). Example (0.2, 0.4): dx -0.8, dy 0.4 and
            // distance about 0.894; realAngle has cosine about 0.894, giving realRadius 0.5, and
            // imgAngle has cosine about 0.447, giving imgRadius 1. That yields real 1 and img 1,
            // and the result is flagged as normalized.
            double dx = coord.X - 1.0;
            double dy = coord.Y;
            double distance = Math.Sqrt(Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0));
            double realAngle = Math.Atan2(dy, -dx);
            double realRadius = distance / 2.0 / Math.Cos(realAngle);
            double imgAngle = Math.PI / 2.0 - realAngle;
            double imgRadius = distance / 2.0 / Math.Cos(imgAngle);
            return new PointSmith(RealFromCircleRadius(realRadius), ImgFromCircleRadius(imgRadius), null) { m_bNormalized = true };
        }

        public override string ToString()
        {
            return "";
        }

        private bool SetGridReal(GridOptionsSmith value)
        {
            if (m_GridOptionsReal != value)
            {
                // Null is not stored: CreateGridOptionsReal disposes the old options and builds
                // default ones. Any other reference change disposes the old options and re-parents
                // the new ones to this axis.
                if (value == null)
                {
                    CreateGridOptionsReal();
                }
                else
                {
                    if (m_GridOptionsReal != null) m_GridOptionsReal.Dispose();
                    m_GridOptionsReal = value;
                    if (m_GridOptionsReal != null) m_GridOptionsReal.YEC(this);
                }
                return true;
            }
            return false;
        }

        private bool SetGridImg(GridOptionsSmith value)
        {
            if (m_GridOptionsImg != value)
            {
                // Same handling as SetGridReal, using the imaginary-part defaults.
                if (value == null)
                {
                    CreateGridOptionsImg();
                }
                else
                {
                    if (m_GridOptionsImg != null) m_GridOptionsImg.Dispose();
                    m_GridOptionsImg = value;
                    if (m_GridOptionsImg != null) m_GridOptionsImg.YEC(this);
                }
                return true;
            }
            return false;
        }


        private bool SetAngularTickStyle(AxisTickStyleRound value)
        {
            // Returns false for the same instance and also for null, although null is still
            // stored.
            if (m_AngularTickStyle == value)
            {
                return false;
            }
            m_AngularTickStyle = value;
            if (m_AngularTickStyle != null)
            {
                m_AngularTickStyle.YEC(this);
                return true;
            }
            return false;
        }

        protected virtual void CreateGridOptionsReal()
        {
            if (m_GridOptionsReal != null) m_GridOptionsReal.Dispose();
            m_GridOptionsReal = new GridOptionsSmith(this);
            // Keeps the major-tick RGB with a third of its alpha; integer division turns 255 into
            // 85.
            Color C = Color.FromArgb(DefaultColors.AxisMajorDivTick.A / 3, DefaultColors.AxisMajorDivTick.R, DefaultColors.AxisMajorDivTick.G, DefaultColors.AxisMajorDivTick.B);
            m_GridOptionsReal.m_color = C;
        }

        protected virtual void CreateGridOptionsImg()
        {
            if (m_GridOptionsImg != null) m_GridOptionsImg.Dispose();
            m_GridOptionsImg = new GridOptionsSmith(this);
            // Needs the real-part options to exist already, which Construct ensures, and starts
            // with the same color.
            m_GridOptionsImg.m_color = m_GridOptionsReal.m_color;
        }

        internal bool IsGridDrawDataDirty
        {
            get
            {
                // Any of these conditions means the cached grid must be rebuilt: YWB, dirty
                // gridline settings in either part, or missing cached data for ticks or an angle
                // grid that is visible.
                if (YWB) return true;
                if (m_GridOptionsReal != null && m_GridOptionsReal.m_bIsGridlineSettingsDirty) return true;
                if (m_GridOptionsImg != null && m_GridOptionsImg.m_bIsGridlineSettingsDirty) return true;
                // Tick or angle grid draw data missing while the ticks or the angle grid are visible
                // also forces a rebuild.
                if (m_AngularTickStyle != null && m_AngularTickStyle.Visible == true && BXB == null) return true;
                if (m_gridOptionsAngular != null && m_gridOptionsAngular.m_bVisible && AXB == null) return true;

                return false;
            }
        }

        protected override void CreateGridOptionsAngular()
        {
            // The base options are built first, then given a quarter of their alpha (255 becomes
            // 63) and hidden, so the angular grid is off by default on Smith axes.
            base.CreateGridOptionsAngular();
            m_gridOptionsAngular.m_color = Color.FromArgb(m_gridOptionsAngular.m_color.A / 4, m_gridOptionsAngular.m_color);
            m_gridOptionsAngular.Visible = false;
        }

        /// <summary>
        /// The incoming sender is ignored, so subscribers always see this axis as the sender.
        /// </summary>
        protected void AxisEventToString(object o, SupplyCustomImgStringEventArgs args)
        {
            if (SupplyCustomImgString != null) SupplyCustomImgString(this, args);
        }

        protected void AxisEventToString(object o, SupplyCustomRealStringEventArgs args)
        {
            if (SupplyCustomRealString != null) SupplyCustomRealString(this, args);
        }

        internal override PointFloat DIC(Arction.WinForms.Charting.Titles.BorderedFilledTitle A)
        {
            // The title's BP coordinates are taken as real and imaginary values and converted
            // without DIP scaling.
            return ExtensionsClass.EB(ValueToCoord(new PointSmith(A.BP.X, A.BP.Y, null), false));
        }

        internal override AxisRoundBase.KL EIC()
        {
            // Without a tick style the fallbacks are: not visible, width 1, color 0, length 5 and
            // Near alignment; the remaining two entries are always 0 and false.
            return new AxisRoundBase.KL
            {
                A = (m_AngularTickStyle != null) && m_AngularTickStyle.m_bVisible,
                C = (m_AngularTickStyle != null) ? m_AngularTickStyle.TickMarkWidth : 1,
                F = (m_AngularTickStyle != null) ? m_AngularTickStyle.m_color.ToArgb() : 0,
                H = (m_AngularTickStyle != null) ? m_AngularTickStyle.m_iLineLength : 5,
                I = 0,
                J = false,
                K = (m_AngularTickStyle != null) ? m_AngularTickStyle.m_enumAlignment : Alignment.Near,
            };
        }

        internal override int FIC()
        {
            if (m_AngularTickStyle == null) return 0;
            return m_AngularTickStyle.m_iLineLength;
        }

        #region Fields the Smith axis uses, written for this build from their uses
        /// <summary>Where the mouse is over the axis (nothing, scale nib, circle, line).</summary>
        [NonSerialized]
        internal new AxisRoundBase.JL m_mouseOverState = AxisRoundBase.JL.A;

        /// <summary>Where the mouse was over the axis before the event.</summary>
        [NonSerialized]
        internal AxisRoundBase.JL VWB = AxisRoundBase.JL.A;

        /// <summary>A unit-circle point to a (normalized) Smith point.</summary>
        internal PointSmith BLE(PointFloat unitCirclePoint)
        {
            // Same as UCToSmith, so the result is flagged as normalized.
            return UCToSmith(unitCirclePoint);
        }

        /// <summary>A normalized Smith point to its unit-circle point.</summary>
        internal PointFloat ALE(PointSmith normalizedPoint)
        {
            // Same as SmithToUC.
            return SmithToUC(normalizedPoint);
        }

        /// <summary>What the current drag does.</summary>
        [NonSerialized]
        internal AxisRoundBase.IL UWB = AxisRoundBase.IL.A;

        /// <summary>The range-changed event is raised (the change came from the user).</summary>
        [NonSerialized]
        internal bool FWB;

        /// <summary>The angle grid's and the angle ticks' draw data (RebuildAngularGrid's GridAxisLineDrawItem, drawDataLine).</summary>
        internal ref object AXB { get { return ref GridAxisLineDrawItem; } }
        /// <summary>
        /// Both are ref-returning properties, so assignments and DisposeAndNull(ref AXB) in QEC
        /// write straight through to GridAxisLineDrawItem and drawDataLine.
        /// </summary>
        internal ref DrawData BXB { get { return ref drawDataLine; } }
        /// <summary>
        /// QEC disposes and nulls DXB along with the other cached draw data.
        /// </summary>
        [NonSerialized]
        internal DrawData DXB;
        #endregion
    }
}
