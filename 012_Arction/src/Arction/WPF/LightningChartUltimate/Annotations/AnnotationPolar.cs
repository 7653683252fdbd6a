/*
 * Places a text annotation in a polar view, storing its location and target either as polar axis
 * values (angle, amplitude) or as screen coordinates, and converting them to pixel positions
 * through the assigned polar axis for rendering. Dependency properties are mirrored into m_ fields
 * by change callbacks, which then call FireInvalidateEvent to redraw. Dragging and resizing run
 * the other way: pixel positions are converted back into axis values with CurveGetAxisValues, and
 * events are raised with a ref flag the application can set. Construct must run before the
 * rendering and mouse methods, because it creates the two point objects that they dereference;
 * SetSubNodeOwners links the axis from m_iAssignPolarAxisIndex or refreshes that index from the
 * axis.
 */
namespace Arction.Wpf.Charting.Annotations
{
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Views.ViewPolar;
    using SharpDX;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation for ViewPolar.")]
    public partial class AnnotationPolar : AnnotationRound
    {
        //////////////////////////////////////////////////////////////////////////////////////////
        // AnnotationPolar

        // MEMBERS.
        // DECLARATIONS.

        // This is used by outside applications to trap when the annotation has been resized/rotated.
        [Description("Delegate for event ResizedByMouse.")]
        public delegate void ResizedByMouseHandler(
            AnnotationPolar sender, 
            SizeFloat oldSize, 
            SizeFloat newSize,
            double angleValueMin,            
            double angleValueMax,
            double radiusValueMin,
            double radiusValueMax,
            ref bool cancelRendering);
        /// <summary>
        /// NonSerialized on the field keeps event subscribers out of serialized data; the two
        /// events below do the same.
        /// </summary>
        [field: NonSerialized]
        [Description("Annotation has been resized by mouse.")]
        public event ResizedByMouseHandler ResizedByMouse;

        /// <summary>
        /// Delegate for trapping when the annotation has been moved by mouse.
        /// </summary>
        [Description("Delegate for event LocationAxisValuesChangedByMouse.")]
        public delegate void LocationAxisValuesChangedByMouseHandler(
            AnnotationPolar sender, 
            double angle, 
            double radius, 
            ref bool cancelRendering);
        [field: NonSerialized]
        [Description("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse;

        /// <summary>
        /// Delegate for trapping when the target has been moved by mouse.
        /// </summary>
        [Description("Delegate for event TargetChangedByMouse.")]
        public delegate void TargetChangedByMouseHandler(
            AnnotationPolar sender, 
            double angle, 
            double radius, 
            ref bool cancelRendering);
        [field: NonSerialized]
        [Description("Target has changed.")]
        public event TargetChangedByMouseHandler TargetChangedByMouse;

        // FIELDS.
        internal PointDoublePolar m_locationAxisValues;
        /// <summary>
        /// Polar axis values of the target point, mirrored from TargetAxisValuesProperty.
        /// </summary>
        internal PointDoublePolar m_pnTargetAxisValues;
        /// <summary>
        /// Mirror of SizingProperty; decides in RetrieveAbsSize whether the size is fixed in pixels
        /// or derived from the measured text.
        /// </summary>
        internal AnnotationPolarSizing m_sizing;
        /// <summary>
        /// Position of m_axis in the view's polar axis list; -1 means no axis is assigned.
        /// </summary>
        internal int m_iAssignPolarAxisIndex;

        // Constructors.
        public AnnotationPolar(ViewPolar owner, AxisPolar axis) : base(owner)
        {
            this.m_axis = axis;
            if (owner != null)
            {
                // IndexOf gives -1 when the axis is not in the owner's list, which leaves the
                // annotation marked as having no axis.
                m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axis);
                // The change callback this may raise reassigns the axis only when a parent chart
                // is known; otherwise it returns false and the axis passed in stays.
                SetCurrentValue(AssignPolarAxisIndexProperty, m_iAssignPolarAxisIndex);
            }
        }

        /// <summary>
        /// Leaves m_axis unset, so SetSubNodeOwners later links the axis at the default index 0.
        /// </summary>
        public AnnotationPolar()
        {

        }

        // PROPERTIES.
        // DEPENDENCY PROPERTIES.
        // REGISTERINGS AND RELATED.

        // Dependency properties.        
        public static readonly DependencyProperty LocationAxisValuesProperty =
            DependencyProperty.Register("LocationAxisValues", typeof(PointDoublePolar),
            typeof(AnnotationPolar), new PropertyMetadata(null, new PropertyChangedCallback(LocationAxisValuesChanged)));


        public static readonly DependencyProperty TargetAxisValuesProperty =
            DependencyProperty.Register("TargetAxisValues", typeof(PointDoublePolar),
            typeof(AnnotationPolar), new PropertyMetadata(null, new PropertyChangedCallback(TargetAxisValuesChanged)));


        public static readonly DependencyProperty SizingProperty =
            DependencyProperty.Register("Sizing", typeof(AnnotationPolarSizing),
            typeof(AnnotationPolar), new PropertyMetadata(
                AnnotationPolarSizing.Automatic, new PropertyChangedCallback(SizingChanged)));


        /// <summary>
        /// Default 0 selects the first polar axis of the view.
        /// </summary>
        public static readonly DependencyProperty AssignPolarAxisIndexProperty =
            DependencyProperty.Register("AssignPolarAxisIndex", typeof(int),
            typeof(AnnotationPolar), new PropertyMetadata(
                0, new PropertyChangedCallback(AssignPolarAxisIndexChanged)));



        // Property callbacks.
        internal static void LocationAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationPolar annotation = (AnnotationPolar)d;
            PointDoublePolar newPoint = (PointDoublePolar)e.NewValue;

            // Returns early when the field already holds this point, as after
            // CreateLocationAxisValues assigns the field before calling SetCurrentValue with the
            // same object.
            if (annotation.m_locationAxisValues == newPoint)
            {
                return;
            }

            // A null value is replaced by a fresh default point rather than stored.
            annotation.SetLocationAxisValues(newPoint);
            annotation.FireInvalidateEvent(0);
        }

        internal static void TargetAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationPolar annotation = (AnnotationPolar)d;
            PointDoublePolar newPoint = (PointDoublePolar)e.NewValue;

            if (annotation.m_pnTargetAxisValues == newPoint)
            {
                return;
            }

            annotation.SetTargetAxisValues(newPoint);
            annotation.FireInvalidateEvent(0);
        }

        internal static void SizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationPolar annotation = (AnnotationPolar)d;
            AnnotationPolarSizing newValue = (AnnotationPolarSizing)e.NewValue;

            if (annotation.m_sizing == newValue)
            {
                return;
            }

            annotation.m_sizing = newValue;
            annotation.FireInvalidateEvent(0);
        }

        internal static void AssignPolarAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationPolar ap = (AnnotationPolar)d;
            int index = (int)e.NewValue;

            // Redraws only when the assigned axis actually changed; an index outside the list
            // throws from inside this callback.
            if (ap.AssignAxisPolarFromIndex(index))
            {
                ap.FireInvalidateEvent(0);
            }
        }

        // Property accessors.

        /// <summary>
        /// Gets or sets location axis values.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets location axis values. This is a dependency property.")]
        public PointDoublePolar LocationAxisValues
        {
            get
            {
                return (PointDoublePolar)GetValue(LocationAxisValuesProperty);
            }

            set
            {
                SetValue(LocationAxisValuesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets target axis values.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets target axis values. This is a dependency property.")]
        public PointDoublePolar TargetAxisValues
        {
            get
            {
                return (PointDoublePolar)GetValue(TargetAxisValuesProperty);
            }

            set
            {
                SetValue(TargetAxisValuesProperty, value);
            }
        }

        
        /// <summary>
        /// Gets or sets annotation sizing.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets annotation sizing. This is a dependency property.")]
        [DefaultValue(AnnotationPolarSizing.Automatic)]
        public AnnotationPolarSizing Sizing
        {
            get
            {
                return (AnnotationPolarSizing)GetValue(SizingProperty);
            }

            set
            {
                SetValue(SizingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets index of Polar axis assigned to this Annotation. Give -1 when you don't want to 
        /// assign it yet to any Polar axis.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets index of Polar axis assigned to this Annotation. Give -1 when you don't want to assign it yet to any Polar axis. This is a dependency property.")]
        [DefaultValue(0)]
        public int AssignPolarAxisIndex
        {
            get
            {
                return (int)GetValue(AssignPolarAxisIndexProperty);
            }
            set
            {
                SetValue(AssignPolarAxisIndexProperty, value);
            }
        }

        // METHODS.

        // MANDATORY METHODS BY ChartNode

        /// <summary>
        /// Called after chart node has been created.
        /// </summary>
        protected override void Construct()
        {
            // The base part is constructed first; the two points are then created so later
            // rendering and mouse code can dereference them.
            base.Construct();

            // Allow creation of dependency properties for this instance.
            if (m_dpIsBound != null)
            {
                m_dpIsBound[0] = true;
            }

            CreateLocationAxisValues();
            CreateTargetAxisValues();
        }

        // Called when location axis values need to be created.
        private void CreateLocationAxisValues()
        {
            // New point owned by this annotation with the values 0 and 10; SetCurrentValue
            // publishes it without replacing any binding.
            m_locationAxisValues = new PointDoublePolar(this, 0, 10);
            SetCurrentValue(LocationAxisValuesProperty, m_locationAxisValues);
        }

        // Called when target axis values need to be created.
        private void CreateTargetAxisValues()
        {
            m_pnTargetAxisValues = new PointDoublePolar(this, 0, 10);
            SetCurrentValue(TargetAxisValuesProperty, m_pnTargetAxisValues);
        }

        /// <summary>
        /// Sets location axis values.
        /// </summary>
        private void SetLocationAxisValues(PointDoublePolar a)
        {
            m_locationAxisValues = a;
            // A null value is replaced by a fresh default point; the nested callback that
            // replacement raises sees an equal field and returns.
            if (m_locationAxisValues != null)
            {
                // Registers this annotation as the owner of the incoming point.
                m_locationAxisValues.SetSubNodeOwners(this);
            }
            else 
            {
                CreateLocationAxisValues();
            }
        }

        /// <summary>
        /// Sets target axis values.
        /// </summary>
        private void SetTargetAxisValues(PointDoublePolar a)
        {
            m_pnTargetAxisValues = a;
            if (m_pnTargetAxisValues != null)
            {
                m_pnTargetAxisValues.SetSubNodeOwners(this);
            }
            else
            {
                CreateTargetAxisValues();
            }
        }

        /// <summary>
        /// Assigns given Polar index to this Annotation.
        /// </summary>
        private bool AssignAxisPolarFromIndex(int iIndex)
        {
            // Returns true only when the axis reference changed; with no parent chart nothing is
            // changed, the index is not stored and the result is false.
            bool bReturn = false;

            if (m_parentLightningChart != null)
            {
                AxisPolar axisImplPolarOld = m_axis;

                // -1 detaches the annotation from every axis.
                if (iIndex == -1)
                {
                    m_axis = null;
                }
                else if (iIndex >= 0 && iIndex < m_parentLightningChart.m_viewPolar.m_listAxesPolar.Count)
                {
                    m_axis = m_parentLightningChart.m_viewPolar.m_listAxesPolar[iIndex];
                }
                else
                {
                    // Any other value, e.g. 3 in a view with two polar axes, is rejected.
                    throw new Exception("Index not found in ViewPolar axis list.");
                }

                // The index is stored even when it resolves to the same axis as before.
                m_iAssignPolarAxisIndex = iIndex;

                if (m_axis != axisImplPolarOld)
                {
                    bReturn = true;
                }
            }

            return bReturn;        
        }

        /// <summary>
        /// Retrieve target location in absolute coordinate values.
        /// This is required for rendering.
        /// </summary>
        internal override PointFloat RetrieveAbsoluteTargetLocation(
            double dViewWidthPixels, double dViewHeightPixels)
        {
            PointFloat pnRetrieved;

            // Only axes based value supported.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // With no axis assigned the target resolves to (0, 0).
                if (m_axis == null)
                {
                    pnRetrieved.X = 0;
                    pnRetrieved.Y = 0;
                    return pnRetrieved;
                }

                // Note target straight in captureScreenCoords, and not inside captureScreen!
                pnRetrieved = m_axis.CalcCaptureScreenCoordinates(m_pnTargetAxisValues.m_dAngle, m_pnTargetAxisValues.m_dAmplitude);
            }
            else
            {
                // Any target coordinate system other than axis values uses the stored screen
                // position directly.
                pnRetrieved.X = m_targetScreenCoord.m_fX;
                pnRetrieved.Y = m_targetScreenCoord.m_fY;
            }

            return pnRetrieved;
        }

        /// <summary>
        /// Retrieve location in absolute coordinate values.
        /// This is required for rendering.
        /// </summary>
        internal override PointFloat RetrieveAbsoluteLocation1(
            double dViewWidthPixels, double dViewHeightPixels)
        {
            PointFloat pnRetrieved;
            // Starting from (0, 0) means AxisValues with no axis, or any other coordinate system,
            // yields the origin.
            pnRetrieved.X = 0;
            pnRetrieved.Y = 0;
            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                if (m_axis != null)
                {
                    // Note - straight to capture screen coordinates, and not to inside capture screen. That is relative to outer edges at this point.
                    pnRetrieved = m_axis.CalcCaptureScreenCoordinates(m_locationAxisValues.m_dAngle, m_locationAxisValues.m_dAmplitude);
                }
            }
            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                pnRetrieved.X = m_pnLocationScreenCoords.m_fX;
                pnRetrieved.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // Example: a target at (100, 50) with a relative offset of (20, -30) places the
                // annotation at (120, 20).
                pnRetrieved = RetrieveAbsoluteTargetLocation(-1, -1);
                pnRetrieved.X += m_pnLocationRelativeOffset.X;
                pnRetrieved.Y += m_pnLocationRelativeOffset.Y;
            }

            return pnRetrieved;
        }

        /// <summary>
        /// Gives the annotation size in pixels: fixed screen sizing returns the stored size,
        /// Automatic derives it from the text, and any other sizing gives 0 by 0.
        /// </summary>
        internal override SizeFloat RetrieveAbsSize(double x, double y)
        {
            SizeFloat szReturn;
            szReturn.Width = 0;
            szReturn.Height = 0;

            if (m_sizing == AnnotationPolarSizing.ScreenCoordinates)
            {
                szReturn.Width = m_sizeScreenCoords.m_fWidth;
                szReturn.Height = m_sizeScreenCoords.m_fHeight;
            }
            // Otherwise auto-size
            else if (m_sizing == AnnotationPolarSizing.Automatic)
            {
                // Measure if not yet.
                // NOTE: Render engine is not yet active, when this function called during ApplyChartSpecs =>
                // Text measure will always fail at that point!
                if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && m_parentLightningChart.m_rd != null)
                {
                    // The System.Drawing font is created on demand, since text measurement needs
                    // it.
                    if (m_textStyle.m_font.m_fontWinforms == null)
                    {
                        m_textStyle.m_font.UpdateUsedFonts();
                    }

                    // Measured only once, when visible and not yet cached; later calls reuse
                    // m_rectTextMeasured while it is nonempty, and stay at zero text size while
                    // the render device is null.
                    m_rectTextMeasured = (System.Drawing.RectangleF)m_parentLightningChart.m_rd.MeasureString(m_strText, m_textStyle.m_font.m_fontWinforms);
                }

                // Now take text sizes in count.
                szReturn.Width = (float)m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
                // Example: text measured at 80 by 20 with padding 5 gives 90 by 30; a drop shadow
                // offset of (3, 3) then makes it 93 by 33, while high-contrast shadow makes it 92
                // by 32.
                szReturn.Height = (float)m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

                // Add shadow if nessesary.
                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    szReturn.Width += m_textStyle.m_shadow.m_offset.m_iX;
                    szReturn.Height += m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    szReturn.Width += 2;
                    szReturn.Height += 2;
                }
            }

            return szReturn;
        }

        /// <summary>
        /// Same sizing rules as the overload above, except that text is measured through
        /// m_renderEngineUtils and even when the text style is not visible.
        /// </summary>
        internal override SizeFloat RetrieveAbsSize()
        {
            SizeFloat szReturn;
            szReturn.Width = 0;
            szReturn.Height = 0;

            if (m_sizing == AnnotationPolarSizing.ScreenCoordinates)
            {
                szReturn.Width = m_sizeScreenCoords.m_fWidth;
                szReturn.Height = m_sizeScreenCoords.m_fHeight;
            }
            // Otherwise auto-size
            else if (m_sizing == AnnotationPolarSizing.Automatic)
            {
                // Measure if not yet.
                // NOTE: Render engine is not yet active, when this function called during ApplyChartSpecs =>
                // Text measure will always fail at that point!
                if (m_rectTextMeasured.IsEmpty && m_parentLightningChart.m_rd != null)
                {
                    if (m_textStyle.m_font.m_fontWinforms == null)
                    {
                        m_textStyle.m_font.UpdateUsedFonts();
                    }

                    m_rectTextMeasured = m_parentLightningChart.m_renderEngineUtils.MeasureString(m_strText, m_textStyle.m_font.m_fontWinforms);
                }

                // Now take text sizes in count.
                szReturn.Width = (float)m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
                szReturn.Height = (float)m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

                // Add shadow if nessesary.
                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    szReturn.Width += m_textStyle.m_shadow.m_offset.m_iX;
                    szReturn.Height += m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    szReturn.Width += 2;
                    szReturn.Height += 2;
                }
            }

            return szReturn;
        }

        /// <summary>
        /// Send event.
        /// </summary>
        internal override void OnMoveValueLocationByMouse(ref bool bCancel)
        {
            // Raised only when there are subscribers; a handler may set bCancel, which the caller
            // reads back.
            if (LocationAxisValuesChangedByMouse != null)
            {
                LocationAxisValuesChangedByMouse(
                    this,
                    m_locationAxisValues.m_dAngle,
                    m_locationAxisValues.m_dAmplitude,
                    ref bCancel);
            }
        }

        /// <summary>
        /// Send event.
        /// </summary>
        internal override void OnMoveTargetLocationByMouse(ref bool bCancel)
        {
            if (TargetChangedByMouse != null)
            {
                TargetChangedByMouse(
                    this,
                    m_pnTargetAxisValues.m_dAngle,
                    m_pnTargetAxisValues.m_dAmplitude,
                    ref bCancel);
            }
        }

        /// <summary>
        /// Before a resize drag begins, automatic sizing is turned into a fixed screen size equal
        /// to the current computed size, so the drag has a concrete width and height to change.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();

            // Note - set sizing in UI mode before starting the resize!
            if (m_sizing == AnnotationPolarSizing.Automatic)
            {
                SizeFloat szAbs = RetrieveAbsSize(-1, -1);
                m_sizeScreenCoords.m_fWidth = szAbs.Width;
                m_sizeScreenCoords.m_fHeight = szAbs.Height;
                m_sizing = AnnotationPolarSizing.ScreenCoordinates;

                m_sizeScreenCoords.UpdateHandlersForAllOwners();
                // SizingChanged then finds m_sizing already equal and returns without a redraw.
                SetCurrentValue(SizingProperty, m_sizing);
            }
        }

        /// <summary>
        /// Moves value location by mouse.
        /// </summary>
        protected override void MoveValueLocationByMouse(
            float fMouseX, 
            float fMouseY,
            PointFloat pnRenderLocationCoordOnMouseDown)
        {
            if (m_axis != null)
            {
                double dRadius = m_axis.RadiusPixels / 2;
                double amplitudeValue;

                // The new pixel position is the location at mouse down plus the mouse
                // displacement, e.g. a location of (200, 150), mouse down at (210, 160) and mouse
                // now at (230, 150) give (220, 140).
                m_axis.CurveGetAxisValues(
                    (int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - m_ptMouseDownCoords.X)),
                    (int)(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - m_ptMouseDownCoords.Y)),
                    dRadius, out m_locationAxisValues.m_dAngle, out amplitudeValue);
                m_locationAxisValues.m_dAmplitude = amplitudeValue;
                // m_dAngle is in radians; m_dAngleUI keeps the same angle in degrees.
                m_locationAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_locationAxisValues.m_dAngle);
                m_locationAxisValues.UpdateHandlersForAllOwners();
            }
        }

        protected override void AdjustLocationAxisValueByMouseMove(
            int iMouseOverSweepPageIndex)
        {
            PointFloat vMouseMoveFromOver = new PointFloat();
            vMouseMoveFromOver.X = 0;
            vMouseMoveFromOver.Y = 0;

            // The zero values above are overwritten by the offset the mouse has moved from the
            // resize nib.
            vMouseMoveFromOver = m_vMouseMoveFromResizeOverNib;

            if (m_axis != null)
            {
                double dRadius = m_axis.RadiusPixels / 2;
                // The new location is the rounded mouse-down position plus that offset, converted
                // back into angle and amplitude.
                m_axis.CurveGetAxisValues(
                    m_iMouseDownCoordXRnd + (int)vMouseMoveFromOver.X,
                    m_iMouseDownCoordYRnd + (int)vMouseMoveFromOver.Y,
                    dRadius, out m_locationAxisValues.m_dAngle, out m_locationAxisValues.m_dAmplitude);
                m_locationAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_locationAxisValues.m_dAngle);
                m_locationAxisValues.UpdateHandlersForAllOwners();
            }
        }

        protected override void MoveTargetLocationByMouse(
            float fMouseX, 
            float fMouseY, 
            PointFloat vMouseDownFromTargetRenderCenter)
        {
            // In axis mode the grab offset from the target center is subtracted, so the target
            // keeps its position relative to the pointer during the drag.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_axis != null)
                {
                    double dRadius = m_axis.RadiusPixels / 2;
                    double amplitudeValue;

                    m_axis.CurveGetAxisValues(
                        (int)(fMouseX - vMouseDownFromTargetRenderCenter.X), (int)(fMouseY - vMouseDownFromTargetRenderCenter.Y),
                        dRadius, out m_pnTargetAxisValues.m_dAngle, out amplitudeValue);
                    m_pnTargetAxisValues.m_dAmplitude = amplitudeValue;
                    m_pnTargetAxisValues.m_dAngleUI = MathRoutines.RadiansAsDegrees(m_pnTargetAxisValues.m_dAngle);
                    m_pnTargetAxisValues.UpdateHandlersForAllOwners();
                }
            }
            else
            {
                // Screen coordinate.
                m_targetScreenCoord.m_fX = fMouseX;
                // In screen mode the mouse position itself becomes the target, without subtracting
                // the grab offset.
                m_targetScreenCoord.m_fY = fMouseY;
                m_targetScreenCoord.UpdateHandlersForAllOwners();
            }
        }

        /// <summary>
        /// Resizing annotation if using right-top nib.
        /// </summary>
        internal override void HandleResizeMouseMove(
            PointFloat pnRenderCenterMouse,
            PointFloat[] pnPolyCoords,
            SizeFloat szFixedSizeOnMouseDown,
            PointFloat pnRenderAbsoluteLocationOnMouseDown,
            PointFloat pnRenderAbsoluteTargetLocationOnMouseDown,
            float fRenderTargetPadding,
            float fRenderAbsoluteHeightOnMouseDown,
            float fMouseMovementVertDir,
            float fMouseMovementHorDir)
        {
            // These four bounds are not changed below, so ResizedByMouse receives 0 for each angle
            // and radius bound.
            double leftBorderValueX = 0;
            double topBorderValueY = 0;
            double rightBorderValueX = 0;
            double bottomBorderValueY = 0;

            // Ensure valid size >= 0.
            float newAbsHeight = szFixedSizeOnMouseDown.Height + fRenderTargetPadding + fMouseMovementVertDir;
            float newAbsWidth = szFixedSizeOnMouseDown.Width + fMouseMovementHorDir + fRenderAbsoluteHeightOnMouseDown;

            // Only negative results are replaced with 10; a computed 0 stays 0. Example: height
            // 30, padding 0 and vertical movement -50 give -20, which becomes 10.
            if (newAbsHeight < 0)
            {
                newAbsHeight = 10;
            }
            if (newAbsWidth < 0)
            {
                newAbsWidth = 10;
            }

            // Recalculate anchor correspondence coords.
            SharpDX.Vector2 vAnchorOffset = new SharpDX.Vector2();
            // The anchor fractions weight how far the location moves: anchor X 0 gives an X offset
            // of -fMouseMovementHorDir, anchor X 1 gives fRenderAbsoluteHeightOnMouseDown.
            vAnchorOffset.X = (m_pnAnchor.m_fX * fRenderAbsoluteHeightOnMouseDown) - ((1 - m_pnAnchor.m_fX) * fMouseMovementHorDir);
            vAnchorOffset.Y = (m_pnAnchor.m_fY * fMouseMovementVertDir) - ((1 - m_pnAnchor.m_fY) * fRenderTargetPadding);

            // Rotate.
            SharpDX.Matrix mtxRotate = SharpDX.Matrix.RotationZ(-(float)(Math.PI * m_dAngle / 180.0));
            // The offset is rotated by the negated annotation angle, converted from degrees, e.g.
            // m_dAngle 90 rotates by -π/2, so it follows the rotated box.
            vAnchorOffset = SharpDX.Vector2.TransformCoordinate(vAnchorOffset, mtxRotate);

            // Sys.
            if (m_sizing == AnnotationPolarSizing.ScreenCoordinates)
            {
                // Size and location are written only under ScreenCoordinates sizing; in Automatic
                // sizing nothing is stored, yet the event and change notification below still run.
                m_sizeScreenCoords.m_fWidth = newAbsWidth;
                m_sizeScreenCoords.m_fHeight = newAbsHeight;
                m_sizeScreenCoords.UpdateHandlersForAllOwners();

                if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                {
                    // The new location is the target position at mouse down shifted by the rotated
                    // anchor offset.
                    m_pnLocationScreenCoords.m_fX = pnRenderAbsoluteTargetLocationOnMouseDown.X + vAnchorOffset.X;
                    m_pnLocationScreenCoords.m_fY = pnRenderAbsoluteTargetLocationOnMouseDown.Y + vAnchorOffset.Y;
                    m_pnLocationScreenCoords.UpdateHandlersForAllOwners();
                }
                else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
                {
                    double ayVal;

                    float ax = pnRenderCenterMouse.X + vAnchorOffset.X;
                    float ay = pnRenderCenterMouse.Y + vAnchorOffset.Y;

                    double dRadius = m_axis.RadiusPixels / 2;
                    // The shifted mouse position is converted back into angle and amplitude on the
                    // assigned axis.
                    m_axis.CurveGetAxisValues((int)ax, (int)ay, dRadius, out m_locationAxisValues.m_dAngle, out ayVal);
                    m_locationAxisValues.m_dAmplitude = ayVal;
                    m_locationAxisValues.UpdateHandlersForAllOwners();
                }
                else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    // The relative offset is rebuilt from the offset saved at mouse down, not from
                    // the current value.
                    m_pnLocationRelativeOffset.m_fX = m_pnRelativeOffsetOnMouseDown.X + vAnchorOffset.X;
                    m_pnLocationRelativeOffset.m_fY = m_pnRelativeOffsetOnMouseDown.Y + vAnchorOffset.Y;
                    m_pnLocationRelativeOffset.UpdateHandlersForAllOwners();
                }
            }

            // Fire event for outside app - let it handle the re-positioning (if it wants).
            uint uiEventType = 0;
            bool bAltered = false;

            if (ResizedByMouse != null)
            {
                ResizedByMouse(
                    this, szFixedSizeOnMouseDown, new SizeFloat(newAbsWidth, newAbsHeight), 
                    leftBorderValueX, topBorderValueY, rightBorderValueX, bottomBorderValueY, ref bAltered);
            }

            // Also hard code needed changes via dependency properties
            // in order to force application's positioning to coincite with us.
            if (bAltered)
            {
                // A handler that sets the flag passes it on to ChildPropertyChanged as bit 32768
                // of the event type.
                uiEventType |= 32768u;
            }

            // Rise alert about changed item (forces refresh).
            ChildPropertyChanged(this, this, uiEventType, "");
        }

        /// <summary>
        /// Initializes sub-nodes.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Base owners are set first so m_parentLightningChart is available for the axis lookup
            // below.
            bool bNodesChanged = base.SetSubNodeOwners(ownerNode);

            // Link axis.
            if (m_axis == null)
            {
                if (m_parentLightningChart != null)
                {
                    if (m_iAssignPolarAxisIndex >= 0)
                    {
                        // An annotation without an axis is linked to the axis at the stored index;
                        // -1 leaves it unlinked.
                        m_axis = m_parentLightningChart.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
                    }
                }
            }

            // Update axis index accordingly.
            if (m_axis != null)
            {
                if (m_parentLightningChart != null)
                {
                    // The index is refreshed from the actual axis and becomes -1 when that axis is
                    // not in the view's list.
                    m_iAssignPolarAxisIndex = m_parentLightningChart.m_viewPolar.m_listAxesPolar.IndexOf(m_axis);
                }
            }

            // Identify nodes as their owner first.
            bNodesChanged |= m_locationAxisValues.SetSubNodeOwners(this);
            // Both points must exist, which Construct ensures; results are OR-ed so a change in
            // any node is reported.
            bNodesChanged |= m_pnTargetAxisValues.SetSubNodeOwners(this);

            return bNodesChanged;
        }
    }
}
