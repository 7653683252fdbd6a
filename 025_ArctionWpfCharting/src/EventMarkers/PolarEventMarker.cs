/*
 * Defines event markers for round chart views. RoundEventMarkerBase supplies the marker symbol (a
 * 10 by 10 red rectangle by default), a snap mode, a weakly held snap series and NotifyPosition.
 * NotifyPosition sends a property-change notification and adds a flag to it when
 * EmitPositionChanged returns true. PolarEventMarker stores its position as an angle in degrees
 * (m_dAngleUI) with a radian copy (m_dAngleX), plus an amplitude. The position is bound to a polar
 * axis that is kept both as a reference and as an index into the view's polar axis list. Setters,
 * dragging and deserialization keep the degree and radian values in step. Dragging converts screen
 * coordinates, optionally snapped to a series point, back to polar values through the assigned
 * axis.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using A;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesRound;
using Arction.Wpf.Charting.Annotations;
using Extensions = Arction.Wpf.Charting.Extensions.Extensions;
using LocalizedStrings = A.DM;
using MathRoutines = Arction.Wpf.Charting.MathRoutines;
using Arction.RenderingDefinitions;
using Shape = Arction.RenderingDefinitions.Shape;
using PointInt = Arction.RenderingDefinitions.PointInt;

namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Base class for round event marker.
    /// </summary>
    [Description("Polar event marker base class."), Serializable]
    public abstract partial class RoundEventMarkerBase : EventMarkerCommonBase
    {
        internal const float UnitFactor = 1f;

        /// <summary>
        /// With None, dragging uses the cursor position as is.
        /// </summary>
        private MarkerSnapToType m_snapMode = MarkerSnapToType.None;

        /// <summary>
        /// Weak reference to series.
        /// </summary>
        private WeakReference m_snapeSeries = new WeakReference(null);

        /// <summary>
        /// Snapping mode type.
        /// </summary> 
        public enum MarkerSnapToType
        {
            /// <summary>Snap to none</summary>
            None,

            /// <summary>Snap to selected series "SnapSeries"</summary>
            Selected,

            /// <summary>Snap to any series in the view.</summary>
            All
        }

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="owner"></param>
        public RoundEventMarkerBase(Views.ViewRound.ViewRoundBase owner)
            : base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Falls back to Rectangle when no symbol exists.
        /// </summary>
        internal override Shape GetShape()
        {
            if (m_symbol != null)
                return m_symbol.m_enumShape;
            return Shape.Rectangle; // should not happen
        }

        /// <summary>
        /// Creates the holder in m_YHandle on first read. On every read it passes the holder by
        /// reference to ExtensionsClass.CopyData together with the symbol, then returns whatever
        /// m_YHandle holds after that call.
        /// </summary>
        internal override global::A.YH SymbolData
        {
            get
            {
                if (m_YHandle == null) m_YHandle = new global::A.YH();
                ExtensionsClass.CopyData(m_symbol, ref m_YHandle);
                return m_YHandle;
            }
        }


        /// <summary>
        /// Without a symbol, reads return -1 and writes are ignored.
        /// </summary>
        internal override int SymbolTextureID
        {
            get
            {
                if (m_symbol != null)
                    return m_symbol.TextureID;
                return -1;
            }

            set
            {
                if (m_symbol != null)
                    m_symbol.TextureID = value;
            }
        }

        #region private methods

        private void Construct()
        {
        }

        /// <summary>
        /// Calls the base first, then disposes any existing symbol and builds a new one. The
        /// defaults are colours red, black and yellow, a gradient towards the right, and a 10 by 10
        /// rectangle shape.
        /// </summary>
        protected override void CreateSymbol()
        {
            base.CreateSymbol();

            if (m_symbol != null)
            {
                m_symbol.Dispose();
            }

            m_symbol = new PointShapeStyle(this);

            m_symbol.m_color1 = System.Drawing.Color.Red;
            m_symbol.m_color2 = System.Drawing.Color.Black;
            m_symbol.m_color3 = System.Drawing.Color.Yellow;
            m_symbol.m_enumLinearGradientDirection = Direction.Right;
            m_symbol.m_enumShape = Shape.Rectangle;
            m_symbol.m_fHeight = 10.0f;
            m_symbol.m_fWidth = 10.0f;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Requires m_symbol to be set. Returns true for both Flag and FlagLightning shapes.
        /// </summary>
        internal override bool IsFlagType()
        {
            return m_symbol.m_enumShape == Shape.Flag || m_symbol.m_enumShape == Shape.FlagLightning;
        }

        /// <summary>
        /// Reads the symbol size directly, 10 unless the symbol was changed, and requires m_symbol
        /// to be set.
        /// </summary>
        internal override float GetWidth()
        {
            return m_symbol.m_fWidth;
        }

        internal override float GetHeight()
        {
            return m_symbol.m_fHeight;
        }

        internal override bool Init(Arction.RenderingDefinitions.CRenderingInterface renderer)
        {
            return base.Init(renderer);
        }


        #endregion

        #region public methods and properties

        /// <summary>
        /// Snap mode used when dragging markers.
        /// </summary>
        public MarkerSnapToType SnapToClosestPoint
        {
            get
            {
                return m_snapMode;
            }
            set
            {
                SetSnapMode(value);
            }
        }


        /// <summary>
        /// Stores the mode without a property-change notification. It only takes effect on the next
        /// drag handled in SetItemDragPosition.
        /// </summary>
        private void SetSnapMode(MarkerSnapToType value)
        {
            m_snapMode = value;
        }

        /// <summary>
        /// Set series that marker snaps to.
        /// </summary>
        /// <param name="snapSeries"></param>
        public void SetSnapSeries(Arction.Wpf.Charting.SeriesRound.SeriesBaseRound snapSeries)
        {
            // Sets the target unconditionally, and null is accepted. The protected SnapSeries
            // setter, by contrast, accepts only series whose OwnerView is this marker's parent.
            m_snapeSeries.Target = snapSeries;
        }

        /// <summary>
        /// Gets the series which is used for snapping.
        /// </summary>
        /// <returns></returns>
        public Arction.Wpf.Charting.SeriesRound.SeriesBaseRound GetSnapSeries()
        {
            return this.SnapSeries;
        }

        /// <summary>
        /// Gets or sets the series which is used for snapping.
        /// </summary>
        protected SeriesBaseRound SnapSeries
        {
            get
            {
                // If the series has been collected, this returns null and Selected snapping is
                // skipped during dragging.
                if (m_snapeSeries.IsAlive == true)
                {
                    return m_snapeSeries.Target as SeriesBaseRound;
                }
                return null;
            }

            set
            {
                // Series from another view are ignored without any error.
                if (value.OwnerView == this.ParentNode)
                {
                    m_snapeSeries.Target = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Calls position changed event.
        /// </summary>
        /// <returns>True if further notification is cancelled, false otherwise.</returns>
        protected virtual bool EmitPositionChanged()
        {
            // The base never asks for cancellation, so NotifyPosition adds no extra flag for
            // markers that don't override this.
            return false;
        }

        /// <summary>
        /// Sends a notification about position change and a notification about the changed data.
        /// </summary>
        /// <param name="EmitPositionChanged"></param>
        internal void NotifyPosition(bool EmitPositionChanged = true)
        {
            // The extra flag is OR-ed in only when the marker has an owner chart, emitting was
            // requested, and EmitPositionChanged returns true. In PolarEventMarker that means a
            // PositionChanged handler set CancelRendering. Without an owner chart no event is
            // raised at all.
            uint base_flags = 32u;

            if (this.OwnerChart != null)
            {
                if (EmitPositionChanged)
                    if (this.EmitPositionChanged() == true)
                        base_flags |= 32768u;  // Raise the PositionChanged event.
            }
            this.NotifyPropertyChanged(base_flags);
        }

        /// <summary>
        /// Handles mouse events that are common to all series types.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        /// <returns>True if the event was handled by the series.</returns>
        internal override bool MouseEventHandlerCommon(System.Windows.Input.MouseEventArgs e, MouseEventType emType, CMouse m_msLast, bool bLeftButtonDown, bool bShiftDown, bool bCtrlDown)
        {
            // No round-specific handling is added; the base result is returned unchanged.
            bool fRet = base.MouseEventHandlerCommon(e, emType, m_msLast, bLeftButtonDown, bShiftDown, bCtrlDown);




            return fRet;
        }

        public override string ToString()
        {
            return "";
        }

    }

    /// <summary>
    /// Event marker.
    /// </summary>
    [Description("Polar axis event marker class."), Serializable]
    public partial class PolarEventMarker : RoundEventMarkerBase
    {
        /// <summary>
        /// X position in radians.
        /// </summary>
        [NonSerialized]
        internal double m_dAngleX;

        [Description("Delegate for event OnPositionChanged.")]
        public delegate void PositionChangedEventHandler(object sender, PolarPositionChangedEventArgs e);

        /// <summary>
        /// Temp values needed to access bound PolarSeries. 
        /// </summary>
        internal int m_iAssignPolarAxisIndex = 0;

        /// <summary>
        /// Angle in degrees, as exposed by AngleValue. It is serialized, while the radian copy
        /// m_dAngleX is not and is rebuilt from this value in OnDeserialized.
        /// </summary>
        double m_dAngleUI = 0.0;




        /// <summary>
        /// Amplitude.
        /// </summary>
        internal double m_dAmplitude = 0.0;


        #region public methods and properties




        /// <summary>
        /// Event fired when X-axis location of event marker is being changed
        /// </summary>
        [field: NonSerialized]
        [Description("Occurs when the X-axis position of the event marker has changed.")]
        public event PositionChangedEventHandler PositionChanged;



        /// <summary>
        /// Index of polar axis assigned to this series.
        /// </summary>
        [DefaultValue(0), Description("Index of polar axis assigned to this series.")]
        public int AssignPolarAxisIndex
        {
            // Requires the parent to be a ViewPolar, because the explicit cast throws otherwise.
            // With an assigned axis, the index is looked up live in the view's list, which gives
            // -1 if that axis is no longer there. Otherwise the stored index is returned.
            get
            {
                if (ParentNode != null)
                {
                    Arction.Wpf.Charting.Views.ViewPolar.ViewPolar polarView = (Arction.Wpf.Charting.Views.ViewPolar.ViewPolar)this.ParentNode;
                    if (m_axisAssigned != null && polarView != null)
                    {
                        return polarView.m_listAxesPolar.IndexOf(m_axisAssigned);
                    }
                }
                return m_iAssignPolarAxisIndex;
            }
            set
            {
                Arction.Wpf.Charting.Views.ViewPolar.ViewPolar polarView = (Arction.Wpf.Charting.Views.ViewPolar.ViewPolar)this.ParentNode;
                if (polarView != null)
                {
                    Arction.Wpf.Charting.Axes.AxisPolar polarAxisPrevious = m_axisAssigned;
                    // -1 unassigns the axis, and 0 to Count-1 selects an axis. With two axes, 1
                    // selects the second and 2 throws, leaving the stored index unchanged. The
                    // notification is sent only when the assigned axis actually changes.
                    if (value == -1)
                    {
                        m_axisAssigned = null;
                    }
                    else if (value >= 0 && value < polarView.m_listAxesPolar.Count)
                    {
                        m_axisAssigned = polarView.m_listAxesPolar[value];
                    }
                    else
                    {
                        throw new Exception(LocalizedStrings.GetString(8177));
                    }
                    if (m_axisAssigned != polarAxisPrevious)
                    {
                        this.NotifyPropertyChanged(96u);
                    }
                }
                // Without a parent view only this index is stored, even if it is out of range.
                // Init resolves or resets it later.
                m_iAssignPolarAxisIndex = value;
            }
        }


        /// <summary>
        /// Angle value of event.
        /// </summary>
        [DefaultValue(typeof(double), "0"), Description("Angle value of event.")]
        public double AngleValue
        {
            get
            {
                return m_dAngleUI;
            }
            set
            {
                // Equal values are skipped, so no notification is sent. For example, 90 stores 90
                // here and π/2 (about 1.5708) radians in m_dAngleX.
                if (m_dAngleUI != value)
                {
                    m_dAngleUI = value;
                    m_dAngleX = MathRoutines.DegreesAsRadians(value);
                    NotifyPosition();
                }
            }
        }

        /// <summary>
        /// Amplitude of event.
        /// </summary>
        [DefaultValue(typeof(double), "0"), Description("Amplitude of event.")]
        public double Amplitude
        {
            get
            {
                return m_dAmplitude;
            }
            set
            {
                // Equal values are skipped, so setting the same amplitude sends no notification.
                if (m_dAmplitude != value)
                {
                    m_dAmplitude = value;
                    NotifyPosition();
                }
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// The index comes from IndexOf, so it is -1 when the axis is not in the owner's list. The
        /// angle is stored both in degrees and in radians, and the offset is copied component by
        /// component. No position notification is sent during construction.
        /// </summary>
        public PolarEventMarker(ViewPolar owner, Arction.Wpf.Charting.Axes.AxisPolar axis, PointShapeStyle symbol, double angleValue, double amplitude, EventMarkerTitle label, PointInt offset)
            :
            base(owner)
        {
            m_axisAssigned = axis;
            if (axis != null && owner != null)
            {
                m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axis);
            }
            Construct();
            m_dAngleUI = angleValue;
            m_dAngleX = MathRoutines.DegreesAsRadians(angleValue);
            m_dAmplitude = amplitude;
            SetLabel(label);
            SetSymbol(symbol);
            this.m_offset.m_iX = offset.X;
            this.m_offset.m_iY = offset.Y;
        }


        /// <summary>
        /// Has no owner and no axis, with angle and amplitude at 0. The axis gets assigned through
        /// AssignPolarAxisIndex or Init.
        /// </summary>
        public PolarEventMarker()
            : base(null)
        {
            Construct();
        }

        #endregion

        #region private methods

        private void Construct()
        {
            this.m_bVisible = true;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Acts only when the chart is initialized and has at least one polar axis. An index at or
        /// beyond Count is reset to 0, so index 2 with two axes selects the first axis. A negative
        /// index leaves m_axisAssigned as it is. The axis list is read from OwnerChart rather than
        /// from ParentNode.
        /// </summary>
        internal override bool Init(Arction.RenderingDefinitions.CRenderingInterface renderer)
        {
            bool bRet = base.Init(renderer);

            if (ExtensionsClass.CheckIsInitialized(this.OwnerChart, false) && this.OwnerChart.m_viewPolar.m_listAxesPolar.Count > 0)
            {
                // OnDeserialized may be called before View has been deserialized as well. Must make wise checks.
                if (this.OwnerChart.m_viewPolar.m_listAxesPolar.Count <= m_iAssignPolarAxisIndex)
                {
                    m_iAssignPolarAxisIndex = 0;
                }
                if (m_iAssignPolarAxisIndex >= 0)
                    m_axisAssigned = this.OwnerChart.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
            }
            return bRet;
        }



        #endregion

        #region event handler

        /// <summary>
        /// Restore values
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Only the radian value needs rebuilding, because the degree value and the amplitude
            // are serialized.
            this.m_dAngleX = MathRoutines.DegreesAsRadians(this.m_dAngleUI);
        }

        /// <summary>
        /// Does nothing without an assigned axis. If snapping or conversion throws, the catch
        /// leaves the position unchanged and sends no notification.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
        {
            if (m_axisAssigned == null) return;

            double distance;
            try
            {
                // The drag offset is added to the cursor, so cursor (100, 50) with offset (3, -2)
                // gives (103, 48). The snap lookups below use the raw cursor position, not this
                // point.
                Arction.RenderingDefinitions.PointFloat PF = new Arction.RenderingDefinitions.PointFloat(x + base.m_xMouseDragOffset, y + base.m_yMouseDragOffset);

                // Snap coordinates to closest point on SnapSeries.
                if (this.SnapToClosestPoint != MarkerSnapToType.None)
                {
                    // With which series should we snap?
                    if (this.SnapToClosestPoint == MarkerSnapToType.All)
                        this.m_axisAssigned.m_ViewBase.GetClosestPoint(new Arction.RenderingDefinitions.PointFloat(x, y), ref PF);
                    else
                    {
                        // Selected snapping applies only when the weakly held series is still
                        // alive and allows marker snapping. Otherwise the offset point is kept;
                        // the returned distance is not used.
                        SeriesBaseRound SnapSeries = this.SnapSeries;
                        if (SnapSeries != null && SnapSeries.AllowMarkerSnapping == true)
                            PF = m_axisAssigned.m_ViewBase.GetClosestPoint(new Arction.RenderingDefinitions.PointFloat(x, y), SnapSeries, out distance);
                    }
                }

                double angle, ampl;

                // Math.Round rounds halves to even, so 102.5 becomes 102 and 103.5 becomes 104
                // before the point is converted through the assigned axis.
                this.m_axisAssigned.ConvertPointToPolar((int)Math.Round(PF.X), (int)Math.Round(PF.Y), (m_axisAssigned.AmplitudeInternal / 2d), out angle, out ampl, false);

                // Check are values changed.
                if (this.m_dAngleX != angle || this.m_dAmplitude != ampl)
                {
                    m_dAngleX = angle;
                    // Degrees are recomputed from the new radians, so AngleValue reflects the
                    // dragged position.
                    this.m_dAngleUI = Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(this.m_dAngleX);
                    m_dAmplitude = ampl;
                    this.NotifyPosition();
                }
            }
            catch
            {
            }
        }
        #endregion  

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Calls position changed event.
        /// </summary>
        /// <returns>True if further notification is cancelled, false otherwise.</returns>
        protected override bool EmitPositionChanged()
        {
            // With no subscribers this returns false and nothing is cancelled. The event arguments
            // carry the position in degrees and the amplitude.
            if (this.PositionChanged != null)
            {
                PolarPositionChangedEventArgs args = new PolarPositionChangedEventArgs()
                {
                    CancelRendering = false,
                    Marker = this,
                    NewPosition = new PointPolar(this.m_dAngleUI, this.m_dAmplitude, null)
                };
                this.PositionChanged(this, args);
                // All handlers share one args object, so the last handler that writes
                // CancelRendering decides the result.
                return args.CancelRendering;
            }


            return false;
        }


    }




}
