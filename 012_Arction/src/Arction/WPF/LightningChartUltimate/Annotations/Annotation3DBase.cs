/*
 * Provides the shared behaviour of 3D annotations: a target point in X/Y/Z axis values, a target
 * crosshair, a sizing mode and a mouse-wheel step. Each of these is a WPF dependency property
 * whose change callback copies the value into a matching m_ field and calls NotifyChanged, and
 * rendering and mouse code read those fields rather than the properties. Construct builds the
 * target point and the crosshair line style, and SetSubNodeOwners re-parents them and picks up the
 * owning View3DBase. Size is either measured from the text (Automatic) or read from stored screen
 * coordinates. Hovering a resize nib or resizing by mouse switches sizing to screen coordinates,
 * while dragging or resizing the box switches an Annotation3D or Annotation3DPie location to
 * screen coordinates.
 */
using System;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.View3D;
using A;
using Arction.Wpf.Charting.Views;
using System.ComponentModel;
using System.Windows.Controls;
using SharpDX;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Annotation base class for 3D views.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation base class for 3D views.")]
    [Serializable]
    public partial class Annotation3DBase : AnnotationBase
    {
        /// <summary>
        /// Field copy of TargetAxisValues; assigning null through the property makes the callback
        /// build a new zero point in its place.
        /// </summary>
        internal PointDoubleXYZ m_pnTargetAxisValues;
        internal TargetCrossHair m_eTargetCrosshair;
        /// <summary>
        /// Field copy of TargetCrosshairLineStyle; null is replaced the same way as for the target
        /// point.
        /// </summary>
        internal LineStyle m_lineStyleTargetCrosshair;
        /// <summary>
        /// Field copy of Sizing; ModifyBox and HandleMouseOverResizeNib write it directly and then
        /// push it into the property.
        /// </summary>
        internal Annotation3DSizing m_sizing;
        /// <summary>
        /// Field copy of WheelChangeStep: the distance the target moves per wheel notch in
        /// Annotation3DPie's wheel handling.
        /// </summary>
        internal float m_fWheelChangeStep = 1f;

        [NonSerialized]
        internal float m_fWheelChange;

        [NonSerialized]
        internal PointDoubleXYZ m_pnResizeAxisValues = new PointDoubleXYZ(null, 0, 0, 0);

        [NonSerialized]
        internal PointDoubleXYZ m_pnTargetAxisValues2D = new PointDoubleXYZ(null, 0, 0, 0);

        #region Delegates and Events
        //Delegates and Events
        //+-----------------------------

        /// <summary>
        /// Delegate for event TargetChangedByMouse.
        /// </summary>
        /// <param name="sender">The originating annotation.</param>
        /// <param name="xValue">X axis value of the target.</param>
        /// <param name="yValue">Y axis value of the target.</param>
        /// <param name="zValue">Z axis value of the target.</param>
        /// <param name="cancelRendering">Cancel rendering if true. Set to true if setting the target position manually in event handler or have resized the <see cref="Annotation3DBase"/>.</param>
        [Description("Delegate for event TargetChangedByMouse.")]
        public delegate void TargetChangedByMouseHandler(Annotation3DBase sender, double xValue, double yValue, double zValue, ref bool cancelRendering);
        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not
        /// serialized along with the annotation.
        /// </summary>
        [field: NonSerialized]
        [Description("Target has changed.")]
        public event TargetChangedByMouseHandler TargetChangedByMouse;

        /// <summary>
        /// Delegate for event ResizedByMouse.
        /// </summary>
        [Description("Delegate for event ResizedByMouse.")]
        public delegate void ResizedByMouseHandler(Annotation3DBase sender, SizeFloat oldSize, SizeFloat newSize, double angleValueMin, double angleValueMax,
            double radiusValueMin, double radiusValueMax, ref bool cancelRendering);
        /// <summary>
        /// ModifyBox raises this with the old and new screen size and passes 0 for all four angle
        /// and radius arguments.
        /// </summary>
        [field: NonSerialized]
        [Description("Annotation has been resized by mouse.")]
        public event ResizedByMouseHandler ResizedByMouse;
        //+-----------------------------
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Gets and sets target axis values. Target is the point that the arrow or callout tip points to. This is a dependency property.
        /// </summary>
        [Description("Gets and sets target axis values. Target is the point that the arrow or callout tip points to. This is a dependency property.")]
        public PointDoubleXYZ TargetAxisValues
        {
            get { return (PointDoubleXYZ)GetValue(TargetAxisValuesProperty); }
            set { SetValue(TargetAxisValuesProperty, value); }
        }

        /// <summary>
        /// Gets and sets target location crosshair. This is a dependency property.
        /// </summary>
        [DefaultValue(TargetCrossHair.Auto)]
        [Description("Gets and sets target location crosshair. This is a dependency property.")]
        public TargetCrossHair ShowTargetCrosshair
        {
            get { return (TargetCrossHair)GetValue(ShowTargetCrosshairProperty); }
            set { SetValue(ShowTargetCrosshairProperty, value); }
        }

        /// <summary>
        /// Gets and sets target location crosshair. This is a dependency property.
        /// </summary>
        [Description("Gets and sets target location crosshair. This is a dependency property.")]
        public LineStyle TargetCrosshairLineStyle
        {
            get { return (LineStyle)GetValue(TargetCrosshairLineStyleProperty); }
            set { SetValue(TargetCrosshairLineStyleProperty, value); }
        }

        /// <summary>
        /// Gets and sets annotation sizing type. This is a dependency property.
        /// </summary>
        [Description("Gets and sets annotation sizing type. This is a dependency property."), DefaultValue(Annotation3DSizing.Automatic)]
        public Annotation3DSizing Sizing
        {
            get { return (Annotation3DSizing)GetValue(SizingProperty); }
            set { SetValue(SizingProperty, value); }
        }

        /// <summary>
        /// Gets and sets wheel change step. This is a dependency property.
        /// </summary>
        [Description("Gets and sets wheel change step. This is a dependency property.")]
        public float WheelChangeStep
        {
            get { return (float)GetValue(WheelChangeStepProperty); }
            set { SetValue(WheelChangeStepProperty, value); }
        }

        #region Dependency properties
        /// <summary>
        /// Default is null; Construct replaces it with a zero point owned by this annotation.
        /// </summary>
        public static readonly DependencyProperty TargetAxisValuesProperty =
        DependencyProperty.Register("TargetAxisValues", typeof(PointDoubleXYZ), typeof(Annotation3DBase), new PropertyMetadata(null, new PropertyChangedCallback(TargetAxisValuesChanged)));

        public static readonly DependencyProperty ShowTargetCrosshairProperty =
        DependencyProperty.Register("ShowTargetCrosshair", typeof(TargetCrossHair), typeof(Annotation3DBase), new PropertyMetadata(TargetCrossHair.Auto, new PropertyChangedCallback(ShowTargetCrosshairChanged)));

        /// <summary>
        /// Default is null; Construct replaces it with a line style owned by this annotation.
        /// </summary>
        public static readonly DependencyProperty TargetCrosshairLineStyleProperty =
        DependencyProperty.Register("TargetCrosshairLineStyle", typeof(LineStyle), typeof(Annotation3DBase), new PropertyMetadata(null, new PropertyChangedCallback(TargetCrosshairLineStyleChanged)));

        public static readonly DependencyProperty SizingProperty =
        DependencyProperty.Register("Sizing", typeof(Annotation3DSizing), typeof(Annotation3DBase), new PropertyMetadata(Annotation3DSizing.Automatic, new PropertyChangedCallback(SizingChanged)));

        public static readonly DependencyProperty WheelChangeStepProperty =
        DependencyProperty.Register("WheelChangeStep", typeof(float), typeof(Annotation3DBase), new PropertyMetadata((float)0.0, new PropertyChangedCallback(WheelChangeStepChanged)));
        #endregion

        #region Dependency property changed
        /// <summary>
        /// Each callback below uses the same pattern: it returns early when the field already holds
        /// the new value, which happens when code set the field before calling SetCurrentValue.
        /// Otherwise it updates the field and calls NotifyChanged. Here the update also re-parents
        /// the point or replaces null.
        /// </summary>
        internal static void TargetAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DBase annotation = (Annotation3DBase)d;
            PointDoubleXYZ val = (PointDoubleXYZ)e.NewValue;
            if (annotation.m_pnTargetAxisValues == val)
                return;
            annotation.B3D_TargetAxisValuesChanged(val);
            annotation.NotifyChanged(eChildNodeProperties.None);
        }

        internal static void ShowTargetCrosshairChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DBase annotation = (Annotation3DBase)d;
            TargetCrossHair val = (TargetCrossHair)e.NewValue;
            if (annotation.m_eTargetCrosshair == val)
                return;
            annotation.m_eTargetCrosshair = val;
            annotation.NotifyChanged(eChildNodeProperties.None);
        }

        /// <summary>
        /// Follows the same steps as the target callback, but for the crosshair line style.
        /// </summary>
        internal static void TargetCrosshairLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DBase annotation = (Annotation3DBase)d;
            LineStyle val = (LineStyle)e.NewValue;
            if (annotation.m_lineStyleTargetCrosshair == val)
                return;
            annotation.B3D_TargetCrosshairLineStyleChanged(val);
            annotation.NotifyChanged(eChildNodeProperties.None);
        }

        internal static void SizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DBase annotation = (Annotation3DBase)d;
            Annotation3DSizing val = (Annotation3DSizing)e.NewValue;
            if (annotation.m_sizing == val)
                return;
            annotation.m_sizing = val;
            annotation.NotifyChanged(eChildNodeProperties.None);
        }

        internal static void WheelChangeStepChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DBase annotation = (Annotation3DBase)d;
            float val = (float)e.NewValue;
            if (annotation.m_fWheelChangeStep == val)
                return;
            annotation.m_fWheelChangeStep = val;
            annotation.NotifyChanged(eChildNodeProperties.None);
        }
        #endregion
        #endregion

        /// <summary>
        /// Both constructors call the virtual Construct, so an override such as Annotation3DPie's
        /// runs before the subclass constructor body.
        /// </summary>
        internal Annotation3DBase()
        {
            Construct();
        }

        internal Annotation3DBase(View3DBase owner) : base(owner)
        {
            Construct();
        }

        #region Construction
        #region Construct
        /// <summary>
        /// Order matters: base.Construct runs first, and the target point and crosshair style exist
        /// only after the two calls below. A subclass override must call this before it touches
        /// m_lineStyleTargetCrosshair.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            // m_abAnimated may not exist yet; when it does, its first element is set.
            if (m_abAnimated != null)
                m_abAnimated[0] = true;
            this.B3D_ConstructTargetAxisValues();
            this.B3D_ConstructTargetCrosshairLineStyle();
        }
        #endregion
        #region Construct3DTargetAxisValues
        private void B3D_ConstructTargetAxisValues()
        {
            // The field is assigned before SetCurrentValue so that the change callback finds the
            // same value and returns at once. SetCurrentValue leaves any binding on the property
            // in place.
            m_pnTargetAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
            this.SetCurrentValue(TargetAxisValuesProperty, m_pnTargetAxisValues);
        }
        #endregion
        #region Construct3DTargetCrosshairLineStyle
        private void B3D_ConstructTargetCrosshairLineStyle()
        {
            m_lineStyleTargetCrosshair = new LineStyle(this);

            this.SetCurrentValue(TargetCrosshairLineStyleProperty, m_lineStyleTargetCrosshair);
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Adjusts selected annotation Z value by specified change. Normally used when dragging annotation on mouse wheel scrolled.
        /// </summary>
        /// <param name="change">Z change value in renderer unit.</param>
        public void AdjustSelectedAnnotationTargetZ(int change)
        {
            // Reaches only the wheel-scrolled branch of HandleMouseWheelStateChanged;
            // Annotation3DPie's override uses just the sign of change and moves by
            // WheelChangeStep.
            this.HandleMouseWheelStateChanged(change, MouseEventType.WheelScrolled);
        }

        #region Set methods
        #region B3D_TargetAxisValuesChanged
        /// <summary>
        /// Accepts null by building a fresh zero point, which goes back into the property through
        /// SetCurrentValue.
        /// </summary>
        private void B3D_TargetAxisValuesChanged(PointDoubleXYZ pnTargetAxisValues)
        {
            m_pnTargetAxisValues = pnTargetAxisValues;
            if (m_pnTargetAxisValues != null)
                m_pnTargetAxisValues.SetSubNodeOwners(this);
            else
                this.B3D_ConstructTargetAxisValues();
        }
        #endregion

        #region B3D_TargetCrosshairLineStyleChanged
        /// <summary>
        /// Accepts null by building a fresh line style, in the same way as the target point.
        /// </summary>
        private void B3D_TargetCrosshairLineStyleChanged(LineStyle ls)
        {
            m_lineStyleTargetCrosshair = ls;
            if (m_lineStyleTargetCrosshair != null)
                m_lineStyleTargetCrosshair.SetSubNodeOwners(this);
            else
                this.B3D_ConstructTargetCrosshairLineStyle();
        }
        #endregion
        #endregion

        /// <summary>
        /// This Method adjusts annotation target value so that it isn't subject to actual data.
        /// </summary>
        protected virtual void ApplyWheelChangeOnTarget()
        {
        }

        #region Misc
        #region B3D_CalculateTargetCrosshairScreenCoords
        /// <summary>
        /// Returns at once without a view. Crosshair coordinates are always computed, but the
        /// crosshair is added to the renderer only when it is not Off and the target is given in
        /// axis values.
        /// </summary>
        internal void B3D_CalculateTargetCrosshairScreenCoords()
        {
            if (m_view == null)
                return;

            //Calculate crosshair, start, mid, end coordinates.
            this.B3D_CalculateCrosshairCoords(-1, -1, 0);
            if (m_eTargetCrosshair != TargetCrossHair.Off && m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
                this.B3D_AddCrosshairToViewRenderer();
        }
        #endregion
        #endregion

        /// <summary>
        /// Adds crosshair to renderer.
        /// </summary>
        internal virtual void B3D_AddCrosshairToViewRenderer()
        {
            // The base adds nothing; Annotation3DPie overrides this to project and render the
            // crosshair lines.
            return;
        }
        #endregion

        #region Inheritance
        internal override PointFloat CalcLocation(double xVal, double yVal)
        {
            // Annotation3D and Annotation3DPie override this with their projections.
            return new PointFloat();
        }

        internal override PointFloat CalcTargetLocation(double xVal, double yVal)
        {
            // Annotation3D and Annotation3DPie override this with their projections.
            return new PointFloat();
        }
        #endregion
        #region Virtual Methods for working with mouse events

        /// <summary>
        /// Returns 0x0 when there is no chart, and also for any sizing mode other than
        /// ScreenCoordinates and Automatic.
        /// </summary>
        internal override SizeFloat CalcSize(double xValueMin, double xValueMax)
        {
            SizeFloat autoSize = new SizeFloat();
            autoSize.Width = 0.0F;
            autoSize.Height = 0.0F;

            if (m_chart == null)
                return autoSize;
            if (m_sizing == Annotation3DSizing.ScreenCoordinates)
            {
                autoSize.Width = m_sizeScreenCoords.m_fWidth;
                autoSize.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == Annotation3DSizing.Automatic)
            {
                //Calculate need text bounds if not found.
                if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && m_chart.m_rd != null)
                {
                    // Text is measured only while m_rectTextMeasured is empty, and only when the
                    // text is visible and a renderer exists; the result is cached in that field.
                    // The font's WinForms object is built first if it is missing.
                    if (m_textStyle.m_font.m_fontWinforms == null)
                        m_textStyle.m_font.Make();
                    m_rectTextMeasured = m_chart.m_rd.MeasureString(m_strText, m_textStyle.m_font.m_fontWinforms);
                }
                // Example: 80x20 measured text, padding 4 and a drop shadow offset of (3,3) give
                // 80+8+3 = 91 by 20+8+3 = 31. A HighContrast shadow instead adds 2 to each side,
                // giving 90x30.
                autoSize.Width = m_rectTextMeasured.Width + 2*m_iAutoSizePadding;
                autoSize.Height = m_rectTextMeasured.Height + 2*m_iAutoSizePadding;

                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    autoSize.Width = autoSize.Width + m_textStyle.m_shadow.m_offset.m_iX;
                    autoSize.Height = autoSize.Height + m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    autoSize.Width = autoSize.Width + 2;
                    autoSize.Height = autoSize.Height + 2;
                }
            }
            return autoSize;
        }

        /// <summary>
        /// Performs the same computation as the overload above, with three differences. It expects
        /// m_chart to be set. It measures the text even when the text is hidden. It measures with
        /// the chart's text measurer, although it still requires m_rd to exist.
        /// </summary>
        internal override SizeFloat CalcSize()
        {
            SizeFloat autoSize = new SizeFloat();
            autoSize.Width = 0.0F;
            autoSize.Height = 0.0F;

            if (m_sizing == Annotation3DSizing.ScreenCoordinates)
            {
                autoSize.Width = m_sizeScreenCoords.m_fWidth;
                autoSize.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == Annotation3DSizing.Automatic)
            {
                //Calculate need text bounds if not found.
                if (m_rectTextMeasured.IsEmpty && m_chart.m_rd != null)
                {
                    if (m_textStyle.m_font.m_fontWinforms == null)
                        m_textStyle.m_font.Make();
                    m_rectTextMeasured = m_chart.m_textMeasurer.MeasureString(this.m_strText, this.m_textStyle.m_font.m_fontWinforms);
                }
                autoSize.Width = m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
                autoSize.Height = m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    autoSize.Width = autoSize.Width + m_textStyle.m_shadow.m_offset.m_iX;
                    autoSize.Height = autoSize.Height + m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    autoSize.Width = autoSize.Width + 2;
                    autoSize.Height = autoSize.Height + 2;
                }
            }
            return autoSize;
        }

        /// <summary>
        /// The handler gets the current target values and may set cancelRendering, which the caller
        /// reads back through the ref parameter.
        /// </summary>
        internal override void InvokeTargetChangedByMouse(ref bool param_cancelRendering)
        {
            //Check that event has a subscriber.
            if (TargetChangedByMouse != null)
                TargetChangedByMouse(this,
                    this.m_pnTargetAxisValues.m_dX, this.m_pnTargetAxisValues.m_dY, this.m_pnTargetAxisValues.m_dZ, ref param_cancelRendering);
        }

        internal override void InvokeLocationAxisValuesChangedByMouse(ref bool param_cancelRendering)
        {
            //Do nothing.
        }

        /// <summary>
        /// Applies a mouse resize. The four sensitivity-area arguments are per-edge growth added to
        /// oldRect, so dragging the right edge by +10 adds 10 to the width. Sizing and location
        /// both switch to screen coordinates, and the location is recomputed from
        /// renderAnchorPoint. ResizedByMouse is raised before the change is propagated.
        /// </summary>
        internal override void ModifyBox(PointFloat newSize, PointFloat[] ptBorderCoords, SizeFloat oldRect,
            PointFloat relativeArrowTipPointCoord, PointFloat renderAnchorPoint,
            float sensitivityAreaTop, float sensitivityAreaRight, float sensitivityAreaBottom, float sensitivityAreaLeft)
        {
            double angleValueMin = 0;
            double angleValueMax = 0;
            double radiusValueMin = 0;
            double radiusValueMax = 0;

            float newWidth = oldRect.Width + sensitivityAreaRight + sensitivityAreaLeft;
            float newHeight = oldRect.Height + sensitivityAreaTop + sensitivityAreaBottom;
            // A negative result, e.g. width 50 with edge changes of -40 and -30 giving -20,
            // becomes 10; a result of exactly zero is kept.
            if (newWidth < 0)
            {
                newWidth = 10.0F;
            }
            if (newHeight < 0)
            {
                newHeight = 10.0F;
            }
            // Setting the field before SetCurrentValue makes the SizingChanged callback return
            // early, so no NotifyChanged happens at this point.
            m_sizing = Annotation3DSizing.ScreenCoordinates;

            this.SetCurrentValue(Annotation3DBase.SizingProperty, m_sizing);

            if (m_sizing == Annotation3DSizing.ScreenCoordinates)
            {
                m_sizeScreenCoords.m_fWidth = newWidth;
                m_sizeScreenCoords.m_fHeight = newHeight;
                m_sizeScreenCoords.OnPanelSizeChanged();

                // Get new position coordinates
                SharpDX.Vector2 anchorPointDistanceFromCenter = Vector2.Zero;
                // The location shifts by anchor-weighted edge changes. With anchor X 0.5 and the
                // right edge grown by 10, X shifts by 5; with anchor X 1 it shifts by 10. Growth
                // on the left edge shifts it the other way.
                anchorPointDistanceFromCenter.X = ((m_pnAnchor.m_fX * sensitivityAreaRight) - ((1 - m_pnAnchor.m_fX) * sensitivityAreaLeft));
                anchorPointDistanceFromCenter.Y = (m_pnAnchor.m_fY * sensitivityAreaBottom - (1 - m_pnAnchor.m_fY) * sensitivityAreaTop);

                // The shift is rotated by minus the annotation angle, converted from degrees to
                // radians, before it is added to the anchor point.
                SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ((float)(-3.14159265358979323846 * m_dAngle / 180));
                anchorPointDistanceFromCenter = SharpDX.Vector2.TransformCoordinate(anchorPointDistanceFromCenter, rotation);

                if (this is Annotation3D)
                    ((Annotation3D)this).m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                else if (this is Annotation3DPie)
                    ((Annotation3DPie)this).m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;

                m_pnLocationScreenCoords.m_fX = renderAnchorPoint.X + anchorPointDistanceFromCenter.X;
                m_pnLocationScreenCoords.m_fY = renderAnchorPoint.Y + anchorPointDistanceFromCenter.Y;
                m_pnLocationScreenCoords.OnPanelSizeChanged();
            }

            uint propName = eChildNodeProperties.None;
            bool cancelRendering = false;

            if (ResizedByMouse != null)
                ResizedByMouse(this, oldRect, new SizeFloat(newWidth, newHeight), angleValueMin, angleValueMax, radiusValueMin, radiusValueMax, ref cancelRendering);

            // When a handler sets cancelRendering, the 32768 bit is added to the mask passed to
            // ChildPropertyChanged; otherwise the mask stays None.
            if (cancelRendering)
                propName |= 32768u;

            //Trigger PropertyChanged event for view UI to update.
            this.ChildPropertyChanged(this, this, propName, string.Empty);
        }

        /// <summary>
        /// Recreates m_pnResizeAxisValues when it is missing. For Automatic sizing it then copies
        /// the computed size into m_sizeScreenCoords, so that a resize starts from the same box.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();

            if (m_pnResizeAxisValues == null)
                m_pnResizeAxisValues = new PointDoubleXYZ(this, 0, 0, 0);

            if (m_sizing == Annotation3DSizing.Automatic)
            {
                //Set sizing type to be screen coordinates so we dont have to recalculate text bounds every time.
                SizeFloat autoSize = CalcSize(-1, -1);
                m_sizeScreenCoords.m_fWidth = autoSize.Width;
                m_sizeScreenCoords.m_fHeight = autoSize.Height;
                m_sizing = Annotation3DSizing.ScreenCoordinates;
                m_sizeScreenCoords.OnPanelSizeChanged();
                this.SetCurrentValue(Annotation3D.SizingProperty, m_sizing);
            }
        }

        /// <summary>
        /// Copies the target's three values into m_pnTargetAxisValues2D as the mouse reaches the
        /// target nib, before any drag changes the target.
        /// </summary>
        protected override void HandleMouseOverTargetNib()
        {
            base.HandleMouseOverTargetNib();

            if (m_pnTargetAxisValues2D == null)
                m_pnTargetAxisValues2D = new PointDoubleXYZ(this, 0, 0, 0);

            m_pnTargetAxisValues2D.m_dX = m_pnTargetAxisValues.m_dX;
            m_pnTargetAxisValues2D.m_dY = m_pnTargetAxisValues.m_dY;
            m_pnTargetAxisValues2D.m_dZ = m_pnTargetAxisValues.m_dZ;
        }

        /// <summary>
        /// Dragging the body switches the location of an Annotation3D or Annotation3DPie to screen
        /// coordinates. The new location is the location at mouse-down plus the mouse movement
        /// measured from vMouseDownFromLocationCoords. Because zoomScaleFactor is 1, the delta is
        /// not scaled.
        /// </summary>
        protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
            if (this is Annotation3D)
                ((Annotation3D)this).m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
            else if (this is Annotation3DPie)
                ((Annotation3DPie)this).m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;

            double zoomScaleFactor = 1f;
            float deltaX = (float)(((float)fMouseX - vMouseDownFromLocationCoords.X) / zoomScaleFactor);
            float deltaY = (float)(((float)fMouseY - vMouseDownFromLocationCoords.Y) / zoomScaleFactor);

            m_pnLocationScreenCoords.m_fX = pnRenderLocationCoordOnMouseDown.X + deltaX;
            m_pnLocationScreenCoords.m_fY = pnRenderLocationCoordOnMouseDown.Y + deltaY;
            m_pnLocationScreenCoords.OnPanelSizeChanged();
        }

        #region SetSubNodeOwners
        /// <summary>
        /// Re-parents the target point, crosshair style and screen location, ORing together their
        /// change results. The first call made while m_view is null stores ownerNode as the view;
        /// if ownerNode is not a View3DBase, m_view stays null and every later call reports a
        /// change. On a change, the first m_abAnimated flag is set, or a two-element array is
        /// allocated if none exists.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);
            if (m_pnTargetAxisValues != null)
                bChanged |= m_pnTargetAxisValues.SetSubNodeOwners(this);
            if (m_lineStyleTargetCrosshair != null)
                bChanged |= m_lineStyleTargetCrosshair.SetSubNodeOwners(this);
            if (m_pnLocationScreenCoords != null)
                bChanged |= m_pnLocationScreenCoords.SetSubNodeOwners(this);

            if (m_view == null)
            {
                m_view = ownerNode as View3DBase;
                bChanged = true;
            }
            if (bChanged)
            {
                if (m_abAnimated != null)
                    m_abAnimated[0] = true;
                else
                    m_abAnimated = new bool[2];
            }
            return bChanged;
        }
        #endregion
        #endregion
    }
}
