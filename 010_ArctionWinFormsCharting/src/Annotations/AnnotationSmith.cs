/*
 * Places a rounded annotation on a ViewSmith chart, where its location and target can be given as
 * axis-value points (a real and an imaginary part) or as screen coordinates. Two PointSmith
 * objects owned by the annotation hold the axis-value location and target. They are created with
 * defaults on construction, replaced through the property setters, refreshed in OnChartUpdate and
 * disposed with the annotation. The Locate overrides turn these points into screen pixels with the
 * axis's ValueToCoord. The mouse-driven overrides go the other way with CoordToValue and write the
 * result back into the points. The ChangedByMouse hooks raise public events whose handlers may
 * cancel rendering.
 */
namespace Arction.WinForms.Charting.Annotations
{
    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;
    using Arction.WinForms.Charting.Axes;    
    using Arction.WinForms.Charting.Views.ViewSmith;
    using System;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using Arction.WinForms.Charting.TypeConverters;
    using System.Xml.Serialization;

    /// <summary>
    /// Annotation for ViewSmith.
    /// </summary>
    [Description("Annotation for ViewSmith.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    public class AnnotationSmith : AnnotationRound
    {
        /// <summary>
        /// Owned by this annotation: the setter disposes the point it replaces. After construction
        /// or any setter call it is never null, because setting null installs a default point. It
        /// becomes null only in Dispose.
        /// </summary>
        internal PointSmith m_locationAxisValues = null;
        internal PointSmith m_pnTargetAxisValues = null;

        #region Events

        /// <summary>
        /// The delegate to use for handlers that receive the TargetChangedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the TargetChangedByMouse event.")]
        public delegate void TargetChangedByMouseEventHandler(object sender, TargetChangedByMouseSmithEventArgs e);
        /// <summary>
        /// Target has changed.
        /// </summary>
        [Description("Target has changed.")]
        [field: NonSerializedAttribute()]
        public event TargetChangedByMouseEventHandler TargetChangedByMouse;

        /// <summary>
        /// The delegate to use for handlers that receive the LocationAxisValuesChangedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the LocationAxisValuesChangedByMouse event.")]
        public delegate void LocationAxisValuesChangedByMouseEventHandler(object sender, LocationAxisValuesChangedByMouseSmithEventArgs e);
        /// <summary>
        /// Location screen coordinates have changed.
        /// </summary>
        [Description("Location screen coordinates have changed.")]
        [field: NonSerializedAttribute()]
        public event LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouse;

        #endregion

        #region Constructor

        /// <summary>
        /// Annotation for ViewSmith.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="axis"></param>
        public AnnotationSmith(ViewSmith owner, AxisSmith axis) : base(owner)
        {
            // This axis does every value-to-screen conversion. If it is null, OnChartUpdate later
            // takes the owner view's axis.
            base.m_axis = axis;
            Construct();
        }
        /// <summary>
        /// Annotation for ViewSmith.
        /// </summary>
        public AnnotationSmith()
        {
            Construct();
        }

        /// <summary>
        /// Both constructors call this, so both points exist before any update or property access.
        /// OnChartUpdate and the Locate methods use them without null checks.
        /// </summary>
        void Construct()
        {            
            CreateLocationAxisValues();
            CreateTargetAxisValues();
        }

        /// <summary>
        /// The child points are disposed only when disposing is true, but both references are
        /// cleared in either case before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_locationAxisValues != null)
                    m_locationAxisValues.Dispose();
                if (m_pnTargetAxisValues != null)
                    m_pnTargetAxisValues.Dispose();
            }
            m_locationAxisValues = null;
            m_pnTargetAxisValues = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Location as axis values.
        /// </summary>
        [Description("Location as axis values.")]
        public PointSmith LocationAxisValues
        {
            get { return m_locationAxisValues; }
            set
            {
                // Setting the same instance keeps it undisposed. Setting null brings back the
                // default point (0.2, 0.3).
                SetLocationAxisValues(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Target as axis values.
        /// </summary>
        [Description("Target as axis values.")]
        public PointSmith TargetAxisValues
        {
            get { return m_pnTargetAxisValues; }
            set
            {
                SetTargetAxisValues(value);
                Invalidate();
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns false once disposed. Otherwise it ORs the base result with both child results,
        /// so it reports true if any of them updated.
        /// </summary>
        internal override bool OnChartUpdate(DirtyData dirty)
        {
            if (IsDisposed)
                return false;
            bool bUpdated = base.OnChartUpdate(dirty);

            // With no axis yet, the annotation takes the axis of the owner's view, subject to the
            // ExtensionsClass.ThisOrObject check on the owner.
            if (m_axis == null && ExtensionsClass.ThisOrObject(m_owner, false))
            {
                m_axis = m_owner.m_viewSmith.Axis;
            }

            // Update children
            bUpdated |= m_locationAxisValues.OnChartUpdate(this);
            bUpdated |= m_pnTargetAxisValues.OnChartUpdate(this);

            return bUpdated;
        }

        /// <summary>
        /// In AxisValues mode the target point is mapped through the axis. With no axis, a fresh
        /// PointFloat is returned unchanged. In any other mode the stored screen coordinate is
        /// returned as is.
        /// </summary>
        internal override PointFloat LocateTargetScreenCoords(double fRangeX, double fRangeY)
        {
            PointFloat pnScreenCoords = new PointFloat();
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_axis != null)
                {
                    m_axis.ValueToCoord(m_pnTargetAxisValues.RealValue, m_pnTargetAxisValues.ImgValue,
                        out pnScreenCoords.X, out pnScreenCoords.Y, false);
                }
            }
            else
            {
                pnScreenCoords.X = m_targetScreenCoord.m_fX;
                pnScreenCoords.Y = m_targetScreenCoord.m_fY;
            }
            return pnScreenCoords;
        }
        /// <summary>
        /// In RelativeCoordinatesToTarget mode the result is the target's screen point plus the
        /// offset: a target at (100, 50) with offset (20, -10) gives (120, 40). In AxisValues mode
        /// with no axis, none of the branches run and a fresh PointFloat is returned. The result is
        /// always a new PointFloat copy.
        /// </summary>
        internal override PointFloat LocateLocationScreenCoords(double fRangeX, double fRangeY)
        {
            PointFloat pnScreenCoords = new PointFloat();
            if (m_locationCoordSystem == CoordinateSystem.AxisValues && m_axis != null)
            {
                m_axis.ValueToCoord(m_locationAxisValues.RealValue, m_locationAxisValues.ImgValue,
                        out pnScreenCoords.X, out pnScreenCoords.Y, false);
            }
            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                pnScreenCoords.X = m_pnLocationScreenCoords.m_fX;
                pnScreenCoords.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                PointFloat pnTargetCoords = LocateTargetScreenCoords(-1, -1);
                pnScreenCoords.X = pnTargetCoords.X;
                pnScreenCoords.Y = pnTargetCoords.Y;
                pnScreenCoords.X += m_pnLocationRelativeOffset.X;
                pnScreenCoords.Y += m_pnLocationRelativeOffset.Y;
            }
            return new PointFloat(pnScreenCoords.X, pnScreenCoords.Y);
        }



        /// <summary>
        /// Disposes the previous point unless it is the same instance. A non-null point gets
        /// OnChartUpdate with this annotation, as OnChartUpdate does for children. Null falls back
        /// to a new default point.
        /// </summary>
        void SetLocationAxisValues(PointSmith pnLocation)
        {
            if (m_locationAxisValues != null && m_locationAxisValues != pnLocation)
                m_locationAxisValues.Dispose();
            m_locationAxisValues = pnLocation;
            if (m_locationAxisValues != null)
                m_locationAxisValues.OnChartUpdate(this);
            else
                CreateLocationAxisValues();
        }
        void SetTargetAxisValues(PointSmith pnTarget)
        {
            if (m_pnTargetAxisValues != null && m_pnTargetAxisValues != pnTarget)
                m_pnTargetAxisValues.Dispose();
            m_pnTargetAxisValues = pnTarget;
            if (m_pnTargetAxisValues != null)
                m_pnTargetAxisValues.OnChartUpdate(this);
            else
                CreateTargetAxisValues();
        }
        #endregion

        #region Protected

        /// <summary>
        /// Converts the given screen coordinates back into axis values and stores them in the
        /// location point.
        /// </summary>
        protected override void SetLocationFromAxisValues(PointFloat Coords)
        {
            double x = 0;
            double y = 0;
            m_axis.CoordToValue(Coords.X, Coords.Y, out x, out y, false);
            m_locationAxisValues.SetValues(x, y);
        }

        /// <summary>
        /// The new screen position is the rendered location at mouse-down plus how far the mouse
        /// has moved since the drag began. For example, location (200, 100), mouse-down at (210,
        /// 105) and mouse now at (230, 95) give (220, 90), which is then converted to axis values.
        /// Nothing happens without an axis.
        /// </summary>
        protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
            if (m_axis != null)
            {
                double x = 0;
                double y = 0;
                m_axis.CoordToValue(pnRenderLocationCoordOnMouseDown.X + (fMouseX - m_pnDragMouseDownCoord.X),
                    pnRenderLocationCoordOnMouseDown.Y + (fMouseY - m_pnDragMouseDownCoord.Y),
                    out x, out y, false);
                m_locationAxisValues.SetValues(x, y);
            }
        }
        /// <summary>
        /// Adds the distance recorded at mouse-down, truncated to whole pixels, to the current
        /// mouse position, then stores the converted axis values as the location.
        /// </summary>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            PointFloat pnDist = new PointFloat();
            pnDist = m_pnLocationAdjustDistOfMouseDown;

            if (m_axis != null)
            {
                double x = 0;
                double y = 0;
                m_axis.CoordToValue(m_iMouseMoveX + (int)pnDist.X, m_iMouseMoveY + (int)pnDist.Y, out x, out y, false);
                m_locationAxisValues.SetValues(x, y);
            }
        }
        /// <summary>
        /// In axis-value mode the offset between the mouse-down point and the target's render
        /// centre is subtracted, so the target keeps its place relative to the cursor. In screen
        /// mode the raw mouse position is stored without that offset.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_axis != null)
                {
                    double x = 0;
                    double y = 0;
                    m_axis.CoordToValue(fMouseX - vMouseDownFromTargetRenderCenter.X, fMouseY - vMouseDownFromTargetRenderCenter.Y, out x, out y, false);
                    this.TargetAxisValues.SetValues(x, y);
                }
            }
            else
            {
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Assigns over the field without disposing any existing point. Callers invoke it only when
        /// the field is null, either from Construct or from the setters after a null assignment.
        /// </summary>
        void CreateLocationAxisValues()
        {
            // As axis values
            m_locationAxisValues = new PointSmith(0.2, 0.3, this);
        }
        void CreateTargetAxisValues()
        {
            m_pnTargetAxisValues = new PointSmith(0.2, 0.3, this);
        }

        #endregion

        #region Render


        /// <summary>
        /// Runs only when there are subscribers; otherwise the flag is left untouched. The event
        /// args carry the current target values and the incoming cancel flag. The handler's
        /// CancelRendering is copied back through the ref parameter, so a handler can set or clear
        /// it.
        /// </summary>
        internal override void OnTargetChangedByMouse(ref bool doCancelRendering)
        {
            if (TargetChangedByMouse != null)
            {
                TargetChangedByMouseSmithEventArgs eventArgs = new TargetChangedByMouseSmithEventArgs();
                eventArgs.Annotation = this;
                eventArgs.RealValue = this.m_pnTargetAxisValues.RealValue;
                eventArgs.CancelRendering = doCancelRendering;
                eventArgs.ImgValue = this.m_pnTargetAxisValues.ImgValue;
                TargetChangedByMouse(this, eventArgs);
                doCancelRendering = eventArgs.CancelRendering;
            }
        }
        /// <summary>
        /// Same pattern as the target event, but with the location point's values.
        /// </summary>
        internal override void OnLocationAxisValuesChangedByMouse(ref bool doCancelRendering)
        {
            if (LocationAxisValuesChangedByMouse != null)
            {
                LocationAxisValuesChangedByMouseSmithEventArgs eventArgs = new LocationAxisValuesChangedByMouseSmithEventArgs();
                eventArgs.Annotation = this;
                eventArgs.RealValue = m_locationAxisValues.RealValue;
                eventArgs.CancelRendering = doCancelRendering;
                eventArgs.ImgValue = m_locationAxisValues.ImgValue;
                LocationAxisValuesChangedByMouse(this, eventArgs);
                doCancelRendering = eventArgs.CancelRendering;
            }
        }

        /// <summary>
        /// True only while sizing is Automatic.
        /// </summary>
        internal override bool CanUseScreenCoordinates()
        {
            return m_sizing == AnnotationRoundSizing.Automatic;
        }
        /// <summary>
        /// After the base handling, automatic sizing is fixed at the current pixel size and
        /// switched to ScreenCoordinates, so a resize starts from the size on screen. From then on
        /// CanUseScreenCoordinates returns false.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();
            if (m_sizing == AnnotationRoundSizing.Automatic)
            {
                SizeFloat szDefSize = GetScreenPixelSize(-1, -1);
                m_sizeScreenCoords.m_fWidth = szDefSize.Width;
                m_sizeScreenCoords.m_fHeight = szDefSize.Height;
                m_sizing = AnnotationRoundSizing.ScreenCoordinates;
            }
        }

        #endregion
    }
}
