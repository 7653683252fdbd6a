/*
 * Places an event marker on a polar view by an angle and an amplitude measured against one polar
 * axis. The angle is kept twice: in degrees for the public AngleValue and the event, and in
 * radians in AUB, which is not serialized and is rebuilt from the degrees in OnDeserialized. The
 * axis reference FP is not serialized either, so the stored axis index lets YEC bind FP again from
 * the owner view's axis list. Dragging turns a screen point into angle and amplitude through the
 * axis, optionally snapping to a series first. Position changes from the setters or from dragging
 * call FHE, which raises PositionChanged.
 */
using System;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Titles;
using System.ComponentModel;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Extensions;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.EventMarkers
{
    /// <summary>
    /// Polar axis event marker class.
    /// </summary>
    [Serializable()]
    [Description("Polar axis event marker class.")]
    public class PolarEventMarker : RoundEventMarkerBase
    {
        #region Constructor/Finalizer
        /// <summary>
        /// Constructor
        /// </summary>
        public PolarEventMarker(ViewPolar owner, AxisPolar axis, PointShapeStyle symbol, double angleValue, double amplitude, EventMarkerTitle label, PointInt offset)
            :
            base(owner)
        {
            // The axis is stored first; if either the axis or the owner is null, the index keeps
            // the int default of 0.
            FP = axis;
            if (axis != null && owner != null)
            {
                m_iAssignPolarAxisIndex = owner.TV.IndexOf(axis);
            }

            // Initialize only makes the marker visible, so the position fields set after it are
            // not overwritten.
            Initialize();

            m_dAngleUI = angleValue;
            // AUB holds the same angle in radians, e.g. 90 degrees becomes about 1.5708.
            AUB = MathRoutines.DegreesAsRadians(angleValue);
            m_dAmplitude = amplitude;
            this.CHE(label);
            this.DHE(symbol);

            this.m_offset.m_iX = offset.X;
            this.m_offset.m_iY = offset.Y;

        }
        /// <summary>
        /// Constructor for deserialization file.
        /// </summary>
        public PolarEventMarker()
            :
            base(null)
        {
            // The parameterless constructor passes a null owner and leaves FP null until YEC or
            // the AssignPolarAxisIndex setter binds it.
            Initialize();
        }
        /// <summary>
        /// Common routines here for constructors.
        /// </summary>
        void Initialize()
        {

            m_bVisible = true;
        }
        #endregion

        #region Private methods
        #endregion

        #region Public Methods
        internal override bool YEC(A.JE data)
        {
            bool getContent = base.YEC(data);
            // After base processing, FP is bound again from the stored index. An index past the
            // end of the list falls back to axis 0. An empty axis list, or index -1, leaves FP unchanged.
            if(ExtensionsClass.SB(O, false)&&0<O.m_viewPolar.TV.Count)
            {
                // Example: with 2 axes and a stored index of 5, the index is reset to 0 and FP
                // becomes the first axis.
                if (O.m_viewPolar.TV.Count <= m_iAssignPolarAxisIndex)
                {
                    m_iAssignPolarAxisIndex = 0;
                }
                if (m_iAssignPolarAxisIndex >= 0)
                    FP = O.m_viewPolar.TV[m_iAssignPolarAxisIndex];
            }
            return getContent;
        }
        /// <summary>
        /// Needed because AUB is not serialized: after loading, the radian angle is rebuilt from
        /// the stored degrees, e.g. 180 gives about 3.1416.
        /// </summary>
        [OnDeserializedAttribute()]
        protected void OnDeserialized(StreamingContext context)
        {
            AUB = MathRoutines.DegreesAsRadians(m_dAngleUI);
        }


        #endregion

        #region internal methods
        /// <summary>
        /// Radian form of m_dAngleUI; the constructor, the AngleValue setter, the drag code and
        /// OnDeserialized all keep the two in step.
        /// </summary>
        [NonSerialized]
        internal double AUB;
        /// <summary>
        /// A value of -1 goes with FP set to null by the AssignPolarAxisIndex setter.
        /// </summary>
        internal int m_iAssignPolarAxisIndex;
        double m_dAngleUI;
        internal double m_dAmplitude;
        /// <summary>
        /// Without an axis this does nothing, and any exception during snapping or conversion is
        /// swallowed, so a failed drag step keeps the previous position.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            if (FP == null)
            {
                return;
            }
            try
            {
                // This offset-adjusted point is used unless snapping replaces it; in Selected mode
                // p is overwritten with the snap result.
                PointFloat p = new PointFloat((float)(x + FCB), (float)(y + GCB));

                double angle;
                double amplitude;

                if (this.SnapToClosestPoint != MarkerSnapToType.None)
                {
                    if (SnapToClosestPoint == MarkerSnapToType.All)
                    {
                        // In All mode the search runs twice: the first call leaves the found
                        // series in seriesFound, the marker takes over that series' axis and
                        // index, and the second call repeats the search against the new axis.
                        this.FP.m_ViewBase.FGC(new PointFloat(x, y), ref p);
                        this.m_iAssignPolarAxisIndex = FP.m_ViewBase.seriesFound.m_iAssignPolarAxisIndex;
                        this.FP = FP.m_ViewBase.seriesFound.FP;
                        this.FP.m_ViewBase.FGC(new PointFloat(x, y), ref p);
                    }
                    else
                    {
                        // Selected mode snaps only to the series set through SetSnapSeries, and
                        // only while it is still alive and allows marker snapping; otherwise p
                        // keeps the unsnapped point.
                        var snapSeries = SnapSeries;
                        if (snapSeries != null)
                        {
                            if (snapSeries.AllowMarkerSnapping)
                            {
                                this.m_iAssignPolarAxisIndex = snapSeries.m_iAssignPolarAxisIndex;
                                this.FP = snapSeries.m_axisPolar;
                                double distSq;
                                p = this.FP.m_ViewBase.FGC(new PointFloat(x, y), snapSeries, out distSq);
                            }
                        }
                    }
                }
                // The axis returns the angle in radians, which is why it is compared with AUB
                // rather than with the degree value.
                FP.QJE(p.X, p.Y, this.FP.EXB / 2.0, out angle, out amplitude, false);
                // Nothing is raised when the drag lands on the same angle and amplitude.
                if (AUB != angle || m_dAmplitude != amplitude)
                {
                    AUB = angle;
                    // The degree value is derived from the new radian angle so both forms stay
                    // consistent.
                    m_dAngleUI = AUB.RadToDeg();
                    m_dAmplitude = amplitude;
                    FHE();
                }
            }
            catch
            {
            }
        }
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region public properties
        /// <summary>
        /// Index of polar axis assigned to this series.
        /// </summary>
        [DefaultValue(0)]
        [Description("Index of polar axis assigned to this series.")]
        public int AssignPolarAxisIndex
        {
            get
            {
                // When attached to a view with an axis, the index is looked up live in the axis
                // list, so it follows reordering; otherwise the stored field is returned.
                if (this.M != null)
                {
                    ViewPolar vp = (ViewPolar)this.M;
                    if (this.FP != null)
                        if (vp != null)
                            return vp.TV.IndexOf(this.FP);
                }


                return m_iAssignPolarAxisIndex;
            }

            set
            {
                // Without an owner view only the stored index changes and YEC binds the axis
                // later; with a view, -1 unassigns the axis, an in-range index binds it, and any
                // other value throws before the stored index is changed.
                ViewPolar vp = (ViewPolar)this.M;
                if (vp != null)
                {
                    AxisPolar axOld = this.FP;
                    if (value == -1)
                    {
                        this.FP = null;
                    }
                    else if (value >= 0 && value < vp.TV.Count)
                    {
                        this.FP = vp.TV[value];
                    }
                    else
                    {
                        throw new Exception(A.HM.C(55509));
                    }
                    // The update with code 96 is sent only when the axis reference actually
                    // changed.
                    if (this.FP != axOld)
                    {
                        this.WEC(this, this, 96u, "");
                    }
                }
                m_iAssignPolarAxisIndex = value;
            }
        }



        /// <summary>
        /// Angle value of event.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Angle value of event.")]
        public double AngleValue
        {
            get
            {
                return m_dAngleUI;
            }

            set
            {
                // Assigning the current angle again is ignored, so no event is raised.
                if (m_dAngleUI != value)
                {
                    m_dAngleUI = value;
                    AUB = MathRoutines.DegreesAsRadians(value);
                    FHE();
                }
            }
        }
        /// <summary>
        /// Amplitude of event.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Amplitude of event.")]
        public double Amplitude
        {
            get
            {
                return m_dAmplitude;
            }
            set
            {
                // An unchanged amplitude is ignored; a new one calls FHE, which raises
                // PositionChanged.
                if (m_dAmplitude != value)
                {
                    m_dAmplitude = value;
                    FHE();

                }
            }
        }
        /// <summary>
        /// Defines how the marker should be clipped at the center of the graph.
        /// </summary>
        [DefaultValue(Arction.WinForms.Charting.CenterClipping.Center)]
        [Description("Defines how the marker should be clipped at the center of the graph.")]
        public CenterClipping CenterClipping
        {
            get
            {
                return this.m_CenterClipping;
            }
            set
            {
                // TBE returns true only when the clipping value differs, so a repeated value sends
                // no update.
                if (TBE(value))
                {

                    this.WEC(this, this, 0u, "");
                }

            }
        }


        #endregion

        #region Events

        /// <summary>
        /// Occurs when the X-axis position of the event marker has changed.
        /// </summary>
        [Description("Occurs when the X-axis position of the event marker has changed.")]
        [field: NonSerialized]
        public event PositionChangedEventHandler PositionChanged;

        /// <summary>
        /// Delegate for event OnPositionChanged.
        /// </summary>
        [Description("Delegate for event OnPositionChanged.")]
        public delegate void PositionChangedEventHandler(object sender, PolarPositionChangedEventArgs e);
        /// <summary>
        /// Event raiser for PositionChanged event.
        /// </summary>
        protected override bool EmitPositionChanged()
        {
            // With no subscribers no event arguments are built and rendering is not cancelled.
            if (PositionChanged != null)
            {
                PolarPositionChangedEventArgs e = new PolarPositionChangedEventArgs();
                e.CancelRendering = false;
                e.Marker = this;
                // The event reports the angle in degrees, not the radian value in AUB.
                e.NewPosition = new PointPolar(m_dAngleUI, m_dAmplitude);

                PositionChanged(this, e);
                // A handler can set CancelRendering; FHE uses this result to add an extra flag to
                // its update level.
                return e.CancelRendering;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Stores the clipping mode and reports whether it changed, leaving notification to the
        /// caller.
        /// </summary>
        internal bool TBE(CenterClipping clipping)
        {
            if (m_CenterClipping != clipping)
            {
                this.m_CenterClipping = clipping;
                return true;
            }
            return false;
        }
        /// <summary>The polar axis the marker is placed against (written for this build from its uses).</summary>
        [NonSerialized]
        internal AxisPolar FP;
    }
}
