/*
 * Places a text annotation in an XY chart view by mapping axis values and screen coordinates to
 * render coordinates, and keeps it attached to one X axis and one Y axis chosen by index. WPF
 * dependency properties are the public surface, and each change callback copies the new value into
 * a plain field and calls OnNodeChanged. Rendering and mouse code read only those fields. Mouse
 * drags write back into the same fields and raise the resize, location and target events.
 * SetSubNodeOwners, which also runs after deserialization, re-links the sub-objects and
 * re-resolves the axes from their stored indexes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.TypeConverters;
using SharpDX;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Annotation for ViewXY.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation for ViewXY.")]
    public partial class AnnotationXY : AnnotationBase
    {
        #region fields

        /// <summary>
        /// Snapshot of the location axis values, taken when the mouse enters the resize nib while
        /// location is in axis values.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D m_locationAxisValuesStore;
        /// <summary>
        /// Snapshot of the target axis values, taken when the mouse enters the target nib.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D m_targetAxisValuesStore;
        /// <summary>
        /// Event delegate fields are marked NonSerialized, so subscribers are not written out with
        /// the annotation; the custom add and remove accessors below route through them.
        /// </summary>
        [NonSerialized]
        private ResizedByMouseHandler m_onResizedByMouse;
        [NonSerialized]
        private LocationAxisValuesChangedByMouseHandler m_onLocationAxisValuesChangedByMouse;
        [NonSerialized]
        private TargetChangedByMouseHandler m_onTargetChangedByMouse;
        /// <summary>
        /// Stored Y axis index; -1 means no Y axis. SetSubNodeOwners uses it to resolve the axis
        /// object again when that object is null.
        /// </summary>
        internal int m_iAssignYAxisIndex;
        internal int m_iAssignXAxisIndex;
        /// <summary>
        /// Backing field for LocationAxisValues. The setters recreate a default object when given
        /// null, so rendering code can read it without a null check.
        /// </summary>
        internal PointDoubleXY m_locationAxisValues;
        /// <summary>
        /// Box bounds in axis values, used only when Sizing is AxisValuesBoundaries.
        /// </summary>
        internal BoundsDoubleXY m_boundsAxisValues;
        internal PointDoubleXY m_pnTargetAxisValues;
        /// <summary>
        /// Mirrors the Sizing property. HandleMouseOverResizeNib can also change it directly and
        /// then push the value back with SetCurrentValue.
        /// </summary>
        internal AnnotationXYSizing m_sizing;
        internal bool m_bBehind;
        internal bool m_bKeepVisible;
        /// <summary>
        /// Backs ClipInsideGraph. The initializer matches the dependency property default of true
        /// so the field and the property agree before any change callback runs.
        /// </summary>
        internal bool m_bLimitInsideGraphMargins = true;
        /// <summary>
        /// Backs ClipWhenSweeping. Its initial true matches the registered default.
        /// </summary>
        internal bool m_bClipWhenXAxisSweeping = true;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Both index properties share ValidateAxisIndex, so values below -1 are rejected before
        /// coercion. Coercion then clamps high indexes to the last existing axis.
        /// </summary>
        public static readonly DependencyProperty YAxisIndexProperty = DependencyProperty.Register("AssignYAxisIndex", typeof(int), typeof(AnnotationXY),
            new PropertyMetadata(0, new PropertyChangedCallback(YAxisIndexChanged), new CoerceValueCallback(CoerceYAxisIndex)),
            new ValidateValueCallback(ValidateAxisIndex));

        public static readonly DependencyProperty XAxisIndexProperty = DependencyProperty.Register("AssignXAxisIndex", typeof(int), typeof(AnnotationXY),
                new PropertyMetadata(0, new PropertyChangedCallback(XAxisIndexChanged), new CoerceValueCallback(CoerceXAxisIndex)),
                new ValidateValueCallback(ValidateAxisIndex));

        /// <summary>
        /// Defaults to null in metadata. Construct replaces that with a real point through
        /// SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty LocationAxisValuesProperty = DependencyProperty.Register("LocationAxisValues", typeof(PointDoubleXY), typeof(AnnotationXY),
            new PropertyMetadata(null, new PropertyChangedCallback(LocationAxisValuesChanged)));

        public static readonly DependencyProperty AxisValuesBoundariesProperty = DependencyProperty.Register("AxisValuesBoundaries", typeof(BoundsDoubleXY), typeof(AnnotationXY),
            new PropertyMetadata(null, new PropertyChangedCallback(AxisValuesBoundariesChanged)));

        public static readonly DependencyProperty TargetAxisValuesProperty = DependencyProperty.Register("TargetAxisValues", typeof(PointDoubleXY), typeof(AnnotationXY),
            new PropertyMetadata(null, new PropertyChangedCallback(TargetAxisValuesChanged)));

        public static readonly DependencyProperty SizingProperty = DependencyProperty.Register("Sizing", typeof(AnnotationXYSizing), typeof(AnnotationXY),
            new PropertyMetadata(AnnotationXYSizing.Automatic, new PropertyChangedCallback(SizingChanged)));

        public static readonly DependencyProperty ClipInsideGraphProperty = DependencyProperty.Register("ClipInsideGraph", typeof(bool), typeof(AnnotationXY),
            new PropertyMetadata(true, new PropertyChangedCallback(ClipInsideGraphChanged)));

        public static readonly DependencyProperty ClipWhenSweepingProperty = DependencyProperty.Register("ClipWhenSweeping", typeof(bool), typeof(AnnotationXY),
            new PropertyMetadata(true, new PropertyChangedCallback(ClipWhenSweepingChanged)));

        public static readonly DependencyProperty BehindProperty = DependencyProperty.Register("Behind", typeof(bool), typeof(AnnotationXY),
            new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));

        public static readonly DependencyProperty KeepVisibleProperty = DependencyProperty.Register("KeepVisible", typeof(bool), typeof(AnnotationXY),
            new PropertyMetadata(false, new PropertyChangedCallback(KeepVisibleChanged)));


        /// <summary>
        /// Runs after validation and coercion. OnNodeChanged is raised only when AssignYAxis
        /// reports that a different axis object is now assigned, so changing just the index to an
        /// equivalent axis does not cause a refresh.
        /// </summary>
        internal static void YAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;

            if (obj.AssignYAxis((int)e.NewValue))
                obj.OnNodeChanged(0);
        }

        internal static void XAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;

            if (obj.AssignXAxis((int)e.NewValue))
                obj.OnNodeChanged(0);
        }

        /// <summary>
        /// Every value-typed change callback below follows the same pattern: it returns early when
        /// the field already holds the new value, then stores it and notifies. The early return is
        /// what stops the SetCurrentValue calls in Construct and the Create methods from
        /// re-entering this path.
        /// </summary>
        internal static void LocationAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            PointDoubleXY val = (PointDoubleXY)e.NewValue;

            // This is a reference comparison. Assigning the same PointDoubleXY instance again is
            // ignored, while a different instance with equal coordinates is still applied.
            if (obj.m_locationAxisValues == val)
                return;

            // A null value is replaced by a default point inside SetLocationAxisValues, so after
            // this call the field is never null.
            obj.SetLocationAxisValues(val);
            obj.OnNodeChanged(0);
        }

        internal static void AxisValuesBoundariesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            BoundsDoubleXY val = (BoundsDoubleXY)e.NewValue;

            if (obj.m_boundsAxisValues == val)
                return;

            obj.SetAxisValuesBoundaries(val);
            obj.OnNodeChanged(0);
        }

        internal static void TargetAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            PointDoubleXY val = (PointDoubleXY)e.NewValue;

            if (obj.m_pnTargetAxisValues == val)
                return;

            obj.SetTargetAxisValues(val);
            obj.OnNodeChanged(0);
        }

        /// <summary>
        /// Rotation settings depend on the sizing mode, so after the mode changes both RotateAngle
        /// and RotateByMouse are coerced again before the node-changed notification goes out.
        /// </summary>
        internal static void SizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            AnnotationXYSizing val = (AnnotationXYSizing)e.NewValue;

            if (obj.m_sizing == val)
                return;

            obj.m_sizing = val;
            obj.CoerceValue(RotateAngleProperty);
            obj.CoerceValue(RotateByMouseProperty);
            obj.OnNodeChanged(0);
        }

        internal static void ClipInsideGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            bool val = (bool)e.NewValue;

            if (obj.m_bLimitInsideGraphMargins == val)
                return;

            obj.m_bLimitInsideGraphMargins = val;
            obj.OnNodeChanged(0);
        }

        internal static void ClipWhenSweepingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            bool val = (bool)e.NewValue;

            if (obj.m_bClipWhenXAxisSweeping == val)
                return;

            obj.m_bClipWhenXAxisSweeping = val;
            obj.OnNodeChanged(0);
        }

        internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            bool val = (bool)e.NewValue;

            if (obj.m_bBehind == val)
                return;

            obj.m_bBehind = val;
            obj.OnNodeChanged(0);
        }

        internal static void KeepVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationXY obj = (AnnotationXY)d;
            bool val = (bool)e.NewValue;

            if (obj.m_bKeepVisible == val)
                return;

            obj.m_bKeepVisible = val;
            obj.OnNodeChanged(0);
        }

        /// <summary>
        /// Accepts -1, meaning unassigned, and any non-negative index. For example, -2 fails
        /// validation and WPF throws on the set, while 99 passes here and is left to coercion.
        /// </summary>
        internal static bool ValidateAxisIndex(object value)
        {
            int annotationYAxisIndex = (int)value;
            return annotationYAxisIndex >= -1;
        }

        /// <summary>
        /// Clamps a too-large index only when the chart and its XY view exist. With three Y axes, a
        /// request for 5 becomes 2, while 1 and -1 pass unchanged. With no chart attached, the raw
        /// index is kept and resolved later in SetSubNodeOwners.
        /// </summary>
        internal static object CoerceYAxisIndex(DependencyObject d, object value)
        {
            AnnotationXY obj = (AnnotationXY)d;
            int requestedIndex = (int)value;

            if (obj.m_chart != null && obj.m_chart.m_viewXY != null && requestedIndex >= 0)
            {
                // If the view has no Y axes, this is -1, so any non-negative request is coerced to
                // -1, which means unassigned.
                int lastValidIndex = obj.m_chart.m_viewXY.m_listYAxes.Count - 1;

                if (requestedIndex > lastValidIndex)
                    return lastValidIndex;
            }

            return requestedIndex;
        }

        /// <summary>
        /// Same clamping as CoerceYAxisIndex, but applied to the X axis list.
        /// </summary>
        internal static object CoerceXAxisIndex(DependencyObject d, object value)
        {
            AnnotationXY obj = (AnnotationXY)d;
            int requestedIndex = (int)value;

            if (obj.m_chart != null && obj.m_chart.m_viewXY != null && requestedIndex >= 0)
            {
                int lastValidIndex = obj.m_chart.m_viewXY.m_listXAxes.Count - 1;

                if (requestedIndex > lastValidIndex)
                    return lastValidIndex;
            }

            return requestedIndex;
        }

        #endregion

        #region constructors

        /// <summary>
        /// Construct a new AnnotationXY.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        /// <param name="axisX">Horizontal axis to attach annotation to.</param>
        /// <param name="axisY">Vertical axis to attach annotation to.</param>
        public AnnotationXY(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner)
        {
            // The axis object is stored before the index is set. The change callback's AssignYAxis
            // then compares the resolved axis with this one and, when they match, skips the
            // node-changed notification.
            m_axisYAssigned = axisY;

            // IndexOf returns -1 when the axis is not in the owner's list, and -1 is a valid
            // unassigned index, so such an axis leaves the annotation without a Y axis once the
            // chart is present.
            if (owner != null)
                SetValue(YAxisIndexProperty, owner.m_listYAxes.IndexOf(axisY));

            m_axisXAssigned = axisX;

            if (owner != null)
                SetValue(XAxisIndexProperty, owner.m_listXAxes.IndexOf(axisX));
        }

        /// <summary>
        /// Parameterless constructor, used by CreateInstanceCore for Freezable cloning.
        /// </summary>
        public AnnotationXY()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets and sets index of Y axis assigned to this series. Give -1 when you don't want to assign it yet to any Y axis. This is a dependency property.
        /// </summary>
        [DefaultValue(0)]
        [Description("Gets and sets index of Y axis assigned to this series. Give -1 when you don't want to assign it yet to any Y axis. This is a dependency property.")]
        public int AssignYAxisIndex
        {
            get { return (int)GetValue(YAxisIndexProperty); }
            set { SetValue(YAxisIndexProperty, value); }
        }

        /// <summary>
        /// Gets and sets index of X axis assigned to this series. Give -1 when you don't want to assign it yet to any X axis. This is a dependency property.
        /// </summary>
        [Description("Gets and sets index of X axis assigned to this series. Give -1 when you don't want to assign it yet to any X axis. This is a dependency property.")]
        [DefaultValue(0)]
        public int AssignXAxisIndex
        {
            get { return (int)GetValue(XAxisIndexProperty); }
            set { SetValue(XAxisIndexProperty, value); }
        }

        /// <summary>
        /// Gets and sets location as axis values. This is a dependency property.
        /// </summary>
        [Description("Gets and sets location as axis values. This is a dependency property.")]
        public PointDoubleXY LocationAxisValues
        {
            get { return (PointDoubleXY)GetValue(LocationAxisValuesProperty); }
            set { SetValue(LocationAxisValuesProperty, value); }
        }

        /// <summary>
        /// Gets and sets main box boundaries in axis values. This is a dependency property.
        /// </summary>
        [Description("Gets and sets main box boundaries in axis values. This is a dependency property.")]
        public BoundsDoubleXY AxisValuesBoundaries
        {
            get { return (BoundsDoubleXY)GetValue(AxisValuesBoundariesProperty); }
            set { SetValue(AxisValuesBoundariesProperty, value); }
        }

        /// <summary>
        /// Gets and sets target axis values. Target is the point that the arrow or callout tip points to. This is a dependency property.
        /// </summary>
        [Description("Gets and sets target axis values. Target is the point that the arrow or callout tip points to. This is a dependency property.")]
        public PointDoubleXY TargetAxisValues
        {
            get { return (PointDoubleXY)GetValue(TargetAxisValuesProperty); }
            set { SetValue(TargetAxisValuesProperty, value); }
        }

        /// <summary>
        /// Gets and sets annotation sizing type. This is a dependency property.
        /// </summary>
        [DefaultValue(AnnotationXYSizing.Automatic)]
        [Description("Gets and sets annotation sizing type. This is a dependency property.")]
        public AnnotationXYSizing Sizing
        {
            get { return (AnnotationXYSizing)GetValue(SizingProperty); }
            set { SetValue(SizingProperty, value); }
        }

        /// <summary>
        /// Gets and sets if annotation is clipped inside graph. If set, limits the annotation in graph area. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets and sets if annotation is clipped inside graph. If set, limits the annotation in graph area. This is a dependency property.")]
        public bool ClipInsideGraph
        {
            get { return (bool)GetValue(ClipInsideGraphProperty); }
            set { SetValue(ClipInsideGraphProperty, value); }
        }

        /// <summary>
        /// Gets and sets if annotation doesn't show up in the sweeping gap area. Applies only when X axis ScrollMode is Sweeping. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets and sets if annotation doesn't show up in the sweeping gap area. Applies only when X axis ScrollMode is Sweeping. This is a dependency property.")]
        public bool ClipWhenSweeping
        {
            get { return (bool)GetValue(ClipWhenSweepingProperty); }
            set { SetValue(ClipWhenSweepingProperty, value); }
        }

        /// <summary>
        /// Gets and sets if annotation is drawn behind series or marker. This is a dependency property.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets and sets if annotation is drawn behind series or marker. This is a dependency property.")]
        public bool Behind
        {
            get { return (bool)GetValue(BehindProperty); }
            set { SetValue(BehindProperty, value); }
        }

        /// <summary>
        /// Gets and sets if keep annotation always visible. This is a dependency property.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets and sets if keep annotation always visible. This is a dependency property.")]
        public bool KeepVisible
        {
            get { return (bool)GetValue(KeepVisibleProperty); }
            set { SetValue(KeepVisibleProperty, value); }
        }

        #endregion

        #region Freezable defaults

        /// <summary>
        /// Create a new instance of the AnnotationXY class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this to get a blank instance, which WPF then fills by
            // copying property values.
            return new AnnotationXY();
        }

        /// <summary>
        /// Creates the three axis-value sub-objects with their defaults: location (5, 5),
        /// boundaries X 0..10 and Y 0..10, and target (6, 0). Without this, rendering would read
        /// null objects.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            CreateLocationAxisValues();
            CreateAxisValuesBoundaries();

            CreateTargetAxisValues();
        }

        private void CreateLocationAxisValues()
        {
            // The field is assigned before SetCurrentValue. The change callback then sees an
            // identical reference and returns at once. SetCurrentValue is used rather than
            // SetValue so that it does not count as a local value.
            m_locationAxisValues = new PointDoubleXY(this, 5, 5);
            SetCurrentValue(LocationAxisValuesProperty, m_locationAxisValues);
        }

        private void CreateAxisValuesBoundaries()
        {
            m_boundsAxisValues = new BoundsDoubleXY(this, 0, 10, 0, 10);
            SetCurrentValue(AxisValuesBoundariesProperty, m_boundsAxisValues);
        }

        private void CreateTargetAxisValues()
        {
            m_pnTargetAxisValues = new PointDoubleXY(this, 6, 0);
            SetCurrentValue(TargetAxisValuesProperty, m_pnTargetAxisValues);
        }

        #endregion

        #region events

        /// <summary>
        /// Delegate for event ResizedByMouse.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="oldSize">Old width and height in pixels.</param>
        /// <param name="newSize">New width and height in pixels.</param>
        /// <param name="axisValueMinX">Left boundary in axis values.</param>
        /// <param name="axisValueMaxX">Right boundary in axis values.</param>
        /// <param name="axisValueMinY">Bottom boundary in axis values.</param>
        /// <param name="axisValueMaxY">Top boundary in axis values.</param>
        /// <param name="cancelRendering">Cancel the rendering of current frame. Can be used to change properties according to the event data but in that case the targer property will not be changed.</param>
        [Description("Delegate for event ResizedByMouse.")]
        public delegate void ResizedByMouseHandler(AnnotationXY sender, SizeFloat oldSize, SizeFloat newSize, double axisValueMinX, double axisValueMaxX, double axisValueMinY, double axisValueMaxY, ref bool cancelRendering);

        /// <summary>
        /// Annotation has been resized by mouse.
        /// </summary>
        [Description("Annotation has been resized by mouse.")]
        public event ResizedByMouseHandler ResizedByMouse
        {
            // Custom accessors attach the handler to the non-serialized field, so
            // ApplyResizeByMouse can call the delegate directly.
            add { m_onResizedByMouse += value; }
            remove { m_onResizedByMouse -= value; }
        }

        /// <summary>
        /// Delegate for event LocationAxisValuesChangedByMouse.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        /// <param name="cancelRendering">Cancel the rendering of current frame. Can be used to change properties according to the event data but in that case the targer property will not be changed.</param>
        [Description("Delegate for event LocationAxisValuesChangedByMouse.")]
        public delegate void LocationAxisValuesChangedByMouseHandler(AnnotationXY sender, double xValue, double yValue, ref bool cancelRendering);

        /// <summary>
        /// Location screen coordinates have changed.
        /// </summary>
        [Description("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse
        {
            add { m_onLocationAxisValuesChangedByMouse += value; }
            remove { m_onLocationAxisValuesChangedByMouse -= value; }
        }

        /// <summary>
        /// Delegate for event TargetChangedByMouse.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        /// <param name="cancelRendering">Cancel the rendering of current frame. Can be used to change properties according to the event data but in that case the targer property will not be changed.</param>
        [Description("Delegate for event TargetChangedByMouse.")]
        public delegate void TargetChangedByMouseHandler(AnnotationXY sender, double xValue, double yValue, ref bool cancelRendering);

        /// <summary>
        /// Target has changed.
        /// </summary>
        [Description("Target has changed.")]
        public event TargetChangedByMouseHandler TargetChangedByMouse
        {
            add { m_onTargetChangedByMouse += value; }
            remove { m_onTargetChangedByMouse -= value; }
        }

        #endregion

        #region axis operations

        /// <summary>
        /// Assigns annotation to a suitable vertical axis.
        /// </summary>
        /// <param name="axisY">Axis Y, assign -1 for no specific Y axis.</param>
        private bool AssignYAxis(int axisY)
        {
            // With no chart, only the index is recorded and the method reports no change.
            // SetSubNodeOwners resolves the axis object later, once a chart is attached.
            if (m_chart != null)
            {
                AxisY axisYPrev = m_axisYAssigned;

                // An index of -1 detaches the annotation from any Y axis. Any other index outside
                // 0..Count-1 throws an exception, even though coercion would normally have clamped
                // it already.
                if (axisY == -1)
                    m_axisYAssigned = null;
                else if (axisY >= 0 && axisY < m_chart.m_viewXY.m_listYAxes.Count)
                    m_axisYAssigned = m_chart.m_viewXY.m_listYAxes[axisY];
                else
                    throw new Exception(global::A.DK.B(4766));

                m_iAssignYAxisIndex = axisY;

                // Compares axis object references, so moving to a different index that resolves to
                // the same axis, or staying unassigned, returns false.
                if (m_axisYAssigned != axisYPrev)
                    return true;
                else
                    return false;
            }

            m_iAssignYAxisIndex = axisY;
            return false;
        }

        /// <summary>
        /// Assigns annotation to a suitable horizontal axis.
        /// </summary>
        /// <param name="axisX">Axis X, assign -1 for no specific X axis.</param>
        internal bool AssignXAxis(int axisX)
        {
            // Works like AssignYAxis for the X axis list: it returns true only when a chart is
            // present and the resolved axis object differs from the previous one.
            if (m_chart != null)
            {
                AxisX axisXPrev = m_axisXAssigned;

                // An index of -1 clears the X axis. Out-of-range values throw an exception.
                if (axisX == -1)
                    m_axisXAssigned = null;
                else if (axisX >= 0 && axisX < m_chart.m_viewXY.m_listXAxes.Count)
                    m_axisXAssigned = m_chart.m_viewXY.m_listXAxes[axisX];
                else
                    throw new Exception(global::A.DK.B(4807));

                m_iAssignXAxisIndex = axisX;

                if (m_axisXAssigned != axisXPrev)
                    return true;
            }
            else
                m_iAssignXAxisIndex = axisX;

            return false;
        }

        #endregion

        #region property value check methods

        /// <summary>
        /// Takes ownership of a new location point by making this annotation the owner of its
        /// change notifications. Null is never kept: a fresh default point at (5, 5) is created
        /// instead.
        /// </summary>
        private void SetLocationAxisValues(PointDoubleXY value)
        {
            m_locationAxisValues = value;

            if (m_locationAxisValues != null)
                m_locationAxisValues.SetSubNodeOwners(this);
            else
                CreateLocationAxisValues();
        }

        /// <summary>
        /// Same ownership handling for the boundaries object. Null falls back to the default 0..10
        /// box on both axes.
        /// </summary>
        private void SetAxisValuesBoundaries(BoundsDoubleXY value)
        {
            m_boundsAxisValues = value;

            if (m_boundsAxisValues != null)
                m_boundsAxisValues.SetSubNodeOwners(this);
            else
                CreateAxisValuesBoundaries();
        }

        /// <summary>
        /// Same ownership handling for the target point. Null falls back to the default target (6,
        /// 0).
        /// </summary>
        private void SetTargetAxisValues(PointDoubleXY value)
        {
            m_pnTargetAxisValues = value;

            if (m_pnTargetAxisValues != null)
                m_pnTargetAxisValues.SetSubNodeOwners(this);
            else
                CreateTargetAxisValues();
        }

        #endregion

        #region methods dictated by parent class

        /// <summary>
        /// Applies a finished resize drag. The size arrives as the current box plus per-side margin
        /// deltas in pixels. What gets written back depends on Sizing: in ScreenCoordinates the
        /// pixel size changes and the location moves to compensate for the anchor. In
        /// AxisValuesBoundaries the dragged corners are converted to axis values. Other sizing
        /// modes change nothing and only raise the event.
        /// </summary>
        internal override void ApplyResizeByMouse(PointFloat pnLocationCoord, PointFloat[] pnsTargetCoord, SizeFloat size, PointFloat pnOffset, PointFloat pnCenter, float fMarginTop, float fMarginRight, float fMarginBottom, float fMarginLeft)
        {
            double annotationMinAxisX = 0, annotationMaxAxisX = 0, annotationMinAxisY = 0, annotationMaxAxisY = 0;

            // For example, a 100 px wide box dragged 20 px wider on the right and 5 px narrower on
            // the left has margins 20 and -5, giving a total width of 115.
            float totalWidth = size.Width + fMarginLeft + fMarginRight;
            float totalHeight = size.Height + fMarginTop + fMarginBottom;

            // A negative total, from dragging one edge past the other, falls back to 10 px instead
            // of a negative size.
            if (totalWidth < 0)
                totalWidth = 10;

            if (totalHeight < 0)
                totalHeight = 10;

            if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                m_sizeScreenCoords.m_fWidth = totalWidth;
                m_sizeScreenCoords.m_fHeight = totalHeight;

                m_sizeScreenCoords.RaiseValueChanged();

                // The anchor decides how far the location moves when edges grow. With anchor X
                // 0.5, marginRight 20 and marginLeft 0, the shift is 0.5*20 - 0.5*0 = 10 px, which
                // keeps a centered anchor centered. With anchor X 0, the shift is simply
                // -marginLeft.
                Vector2 pnShift = new Vector2((m_pnAnchor.m_fX * fMarginRight) - ((1.0f - m_pnAnchor.m_fX) * fMarginLeft), (m_pnAnchor.m_fY * fMarginBottom) - ((1.0f - m_pnAnchor.m_fY) * fMarginTop));
                // Transform pnShift from user space to screen space.
                Matrix matRotate = Matrix.RotationZ((float)(-Math.PI * m_dAngle / 180.0));
                // The margins were measured in the box's own rotated frame. Rotating the shift by
                // minus the annotation angle turns it into a screen-space offset before it is
                // added to the location.
                pnShift = Vector2.TransformCoordinate(pnShift, matRotate);

                if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                {
                    m_pnLocationScreenCoords.m_fX = pnCenter.X + pnShift.X;
                    m_pnLocationScreenCoords.m_fY = pnCenter.Y + pnShift.Y;
                    m_pnLocationScreenCoords.RaiseValueChanged();
                }
                else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
                {
                    // The new location is first found in screen pixels, then converted back to
                    // axis values. X is rounded to an integer pixel before conversion. The
                    // assigned axes must be set here, because neither is null-checked.
                    float fOriginalLocationCoordX = pnLocationCoord.X + pnShift.X;
                    float fOriginalLocationCoordY = pnLocationCoord.Y + pnShift.Y;
                    m_axisXAssigned.CoordToValue(MathRoutines.RoundToInt(fOriginalLocationCoordX), out m_locationAxisValues.m_dX, false);
                    m_axisYAssigned.CoordToValue(fOriginalLocationCoordY, out m_locationAxisValues.m_dY);
                    m_locationAxisValues.RaiseValueChanged();
                }
                else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    // For target-relative locations, the shift is added to the offset captured at
                    // mouse down, not to the current offset, so repeated move events during one
                    // drag do not accumulate.
                    m_pnLocationRelativeOffset.m_fX = m_pnRelativeOffsetOnMouseDown.X + pnShift.X;
                    m_pnLocationRelativeOffset.m_fY = m_pnRelativeOffsetOnMouseDown.Y + pnShift.Y;
                    m_pnLocationRelativeOffset.RaiseValueChanged();
                }
            }
            else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                // Uses the resized box corners from the caller. Index 0 is taken as the left and
                // top edge, index 1 as the right edge and index 3 as the bottom edge, and each is
                // pushed out by its margin.
                float newMinAxisX = pnsTargetCoord[0].X - fMarginLeft;
                float newMaxAxisX = pnsTargetCoord[1].X + fMarginRight;

                float newMinAxisY = pnsTargetCoord[0].Y - fMarginTop;
                float newMaxAxisY = pnsTargetCoord[3].Y + fMarginBottom;

                // On a reversed Y axis, screen top maps to the smaller value, so the two screen
                // edges are swapped before conversion.
                if (m_axisYAssigned.m_bReversed)
                {
                    newMinAxisY = pnsTargetCoord[3].Y + fMarginBottom;
                    newMaxAxisY = pnsTargetCoord[0].Y - fMarginTop;
                }

                // set new axis values
                if (m_axisXAssigned.CoordToValue((int)newMinAxisX, out annotationMinAxisX, false) && m_axisXAssigned.CoordToValue((int)newMaxAxisX, out annotationMaxAxisX, false))
                {
                    m_boundsAxisValues.m_dXMin = annotationMinAxisX;
                    m_boundsAxisValues.m_dXMax = annotationMaxAxisX;
                }

                if (m_axisYAssigned.CoordToValue(newMinAxisY, out annotationMinAxisY) && m_axisYAssigned.CoordToValue(newMaxAxisY, out annotationMaxAxisY))
                {
                    m_boundsAxisValues.m_dYMin = annotationMaxAxisY;
                    m_boundsAxisValues.m_dYMax = annotationMinAxisY;
                }

                m_boundsAxisValues.RaiseValueChanged();
            }

            // invoke event
            uint uiChangedProperties = 0;
            bool cancel = false;
            if (m_onResizedByMouse != null)
                m_onResizedByMouse(this, size, new SizeFloat(totalWidth, totalHeight), annotationMinAxisX, annotationMaxAxisX, annotationMinAxisY, annotationMaxAxisY, ref cancel);

            // When a handler sets cancel, a flag bit is added to the change mask passed to
            // ChildPropertyChanged. The handler's own property changes are then honored instead of
            // a normal re-render.
            if (cancel)
                uiChangedProperties |= 32768u;

            ChildPropertyChanged(this, this, uiChangedProperties, "");
        }

        /// <summary>
        /// Returns the target tip position in pixels. In AxisValues mode the X coordinate is mapped
        /// within the given X range, which sweeping pages use. If either axis is missing, the
        /// result is (0, 0) rather than an exception.
        /// </summary>
        internal override PointFloat GetTargetCoord(double fAxisValueMinX, double fAxisValueMaxX)
        {
            PointFloat pnPosition;

            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_axisXAssigned == null || m_axisYAssigned == null)
                {
                    pnPosition.X = 0;
                    pnPosition.Y = 0;
                    return pnPosition;
                }

                pnPosition.X = m_axisXAssigned.ValueToCoordInRange(m_pnTargetAxisValues.m_dX, fAxisValueMinX, fAxisValueMaxX);
                pnPosition.Y = m_axisYAssigned.ValueToCoord(m_pnTargetAxisValues.m_dY);
            }
            else
            {
                pnPosition.X = m_targetScreenCoord.m_fX;
                pnPosition.Y = m_targetScreenCoord.m_fY;
            }

            return pnPosition;
        }

        /// <summary>
        /// Computes the annotation's anchor point in pixels from the active placement mode.
        /// AxisValuesBoundaries sizing takes priority over the location coordinate system. Then, if
        /// KeepVisible is set, it pushes the box back inside the graph margins.
        /// </summary>
        internal override PointFloat GetLocationCoord(double fAxisValueMinX, double fAxisValueMaxX)
        {
            PointFloat offset;
            offset.X = 0;
            offset.Y = 0;

            // Holds the unadjusted target position, so that in target-relative mode the clamped
            // result can be stored back as a new relative offset.
            PointFloat pnOffsetStore = offset;

            if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                if (m_axisXAssigned != null && m_axisYAssigned != null)
                {
                    float fMinX = m_axisXAssigned.ValueToCoordInRange(m_boundsAxisValues.m_dXMin, fAxisValueMinX, fAxisValueMaxX);
                    float fMaxX = m_axisXAssigned.ValueToCoordInRange(m_boundsAxisValues.m_dXMax, fAxisValueMinX, fAxisValueMaxX);
                    float fMaxY = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMax);
                    float fMinY = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMin);

                    if (m_axisYAssigned.m_bReversed)
                    {
                        fMaxY = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMin);
                        fMinY = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMax);
                    }

                    // The anchor is placed proportionally inside the box. For a box spanning X
                    // 100..300 px with anchor X 0.5, the location X is 100 + 200*0.5 = 200. Y uses
                    // (1 - anchor Y) because screen Y grows downward while the box is given
                    // bottom-to-top.
                    offset.X = fMinX + (fMaxX - fMinX) * m_pnAnchor.m_fX;
                    offset.Y = fMinY + (fMaxY - fMinY) * (1.0f - m_pnAnchor.m_fY);
                }
            }
            else if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                if (m_axisXAssigned != null && m_axisYAssigned != null)
                {
                    offset.X = m_axisXAssigned.ValueToCoordInRange(m_locationAxisValues.m_dX, fAxisValueMinX, fAxisValueMaxX);
                    offset.Y = m_axisYAssigned.ValueToCoord(m_locationAxisValues.m_dY);
                }
            }
            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                offset.X = m_pnLocationScreenCoords.m_fX;
                offset.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // Target-relative location is the target position plus the stored pixel offset.
                // For a target at (400, 300) and offset (-50, -80), the location is (350, 220).
                offset = GetTargetCoord(fAxisValueMinX, fAxisValueMaxX);
                pnOffsetStore = offset;

                offset.X = offset.X + m_pnLocationRelativeOffset.X;
                offset.Y = offset.Y + m_pnLocationRelativeOffset.Y;

            }

            // Limit inside ViewXY.
            // Keep visible.
            if (m_bKeepVisible && this.m_chart != null && this.m_chart.m_viewXY != null)
            {
                // The size comes from GetRenderSize with the same X range, so sweep-page rendering
                // and clamping agree on the box size.
                SizeFloat annotationSize = GetRenderSize(fAxisValueMinX, fAxisValueMaxX);

                // Calculate original box position.
                float X1 = -annotationSize.Width / 2.0f;
                float Y1 = -annotationSize.Height / 2.0f;
                float X2 = X1 + annotationSize.Width;
                float Y2 = Y1 + annotationSize.Height;
                float width = annotationSize.Width;
                float height = annotationSize.Height;

                // Calculate move offsets based on anchor.
                float movePosX = (m_pnAnchor.m_fX - 0.5f) * width;
                float movePosY = (m_pnAnchor.m_fY - 0.5f) * height;

                // Update annotation bounding box.
                X1 = X1 - movePosX;
                X2 = X2 - movePosX;
                Y1 = Y1 - movePosY;
                Y2 = Y2 - movePosY;

                // Rotate annotation bounding box.
                double angleRad = MathRoutines.DegreesAsRadians(m_dAngle);
                // The four corners are rotated around the location point before translation, so
                // the extremes found below give the axis-aligned bounds of the rotated box.
                PointFloat point1 = ChartTools.Rotate(new PointFloat(X1, Y1), angleRad);
                PointFloat point2 = ChartTools.Rotate(new PointFloat(X2, Y1), angleRad);
                PointFloat point3 = ChartTools.Rotate(new PointFloat(X2, Y2), angleRad);
                PointFloat point4 = ChartTools.Rotate(new PointFloat(X1, Y2), angleRad);

                // Get top left corner.
                point1.X += offset.X;
                point1.Y += offset.Y;

                point2.X += offset.X;
                point2.Y += offset.Y;

                point3.X += offset.X;
                point3.Y += offset.Y;

                point4.X += offset.X;
                point4.Y += offset.Y;

                PointFloat[] p = new PointFloat[4];
                p[0] = point1;
                p[1] = point2;
                p[2] = point3;
                p[3] = point4;

                float left = p[0].X;
                float top = p[0].Y;
                float right = p[0].X;
                float bottom = p[0].Y;

                width = right - left;
                height = bottom - top;

                // Get extremes.
                for (int i = 1; i < 4; i++)
                {
                    left = Math.Min(left, p[i].X);
                    right = Math.Max(right, p[i].X);
                    top = Math.Min(top, p[i].Y);
                    bottom = Math.Max(bottom, p[i].Y);
                }

                // For rounded shapes, the rotated corner points lie outside the drawn outline. The
                // extremes are pulled inward by r*(|sin| + |cos| - 1): with radius 10 at 45
                // degrees that is about 4.14 px per side, and at 0 degrees it is 0.
                if (m_style == AnnotationStyle.RoundedCallout || m_style == AnnotationStyle.RoundedRectangle || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.Ellipse || m_style == AnnotationStyle.EllipseArrow)
                {
                    // Compensate the rotation around the rounded corners.
                    float compX = (float)(m_iCornerRoundRadius * (Math.Abs(Math.Sin(angleRad)) + Math.Abs(Math.Cos(angleRad)) - 1.0));
                    float compY = (float)(m_iCornerRoundRadius * (Math.Abs(Math.Cos(angleRad)) + Math.Abs(Math.Sin(angleRad)) - 1.0));

                    left += compX;
                    right -= compX;
                    top += compY;
                    bottom -= compY;
                }

                // Fix the width and height.
                width = right - left;
                height = bottom - top;

                // Calculate new bounding box.
                right = left + width;
                bottom = top + height;

                // The location is rebuilt from the margin rather than shifted. With marginLeft 40,
                // an unrotated width of 100 and movePosX -50, offset X becomes 40 + 50 + 1 - 50 =
                // 41, which puts the left edge one pixel inside the margin.
                if (left < this.m_chart.m_viewXY.m_iMarginLeft)
                    offset.X = this.m_chart.m_viewXY.m_iMarginLeft + (width / 2.0f) + 1.0f + movePosX;

                if (this.m_chart.RenderWidth - this.m_chart.m_viewXY.m_iMarginRight < right)
                    offset.X = this.m_chart.RenderWidth - this.m_chart.m_viewXY.m_iMarginRight - (width / 2.0f) - 1.0f + movePosX;

                if (top < this.m_chart.m_viewXY.m_iMarginTop)
                    offset.Y = this.m_chart.m_viewXY.m_iMarginTop + (height / 2.0f) + 1.0f + movePosY;

                if (this.m_chart.RenderHeight - this.m_chart.m_viewXY.m_iMarginBottom < bottom)
                    offset.Y = this.m_chart.RenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - (height / 2.0f) - 1.0f + movePosY;

                // In target-relative mode, the clamped position is written back as the relative
                // offset and announced. The annotation then stays where it was pushed instead of
                // jumping back on the next frame.
                if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    m_pnLocationRelativeOffset.m_fX = offset.X - pnOffsetStore.X;
                    m_pnLocationRelativeOffset.m_fY = offset.Y - pnOffsetStore.Y;
                    m_pnLocationRelativeOffset.RaiseValueChanged();
                }
            }

            return offset;
        }

        /// <summary>
        /// Returns the pixel size used for drawing. Axis-value sizing maps the bounds within the
        /// supplied X range, and the absolute value covers reversed axes. Automatic sizing measures
        /// the text when it is visible and not yet measured.
        /// </summary>
        internal override SizeFloat GetRenderSize(double fAxisValueMinX, double fAxisValueMaxX)
        {
            SizeFloat size;
            size.Width = 0;
            size.Height = 0;

            if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                size.Width = m_sizeScreenCoords.m_fWidth;
                size.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                size.Width = m_axisXAssigned.ValueToCoordInRange(m_boundsAxisValues.m_dXMax, fAxisValueMinX, fAxisValueMaxX) - m_axisXAssigned.ValueToCoordInRange(m_boundsAxisValues.m_dXMin, fAxisValueMinX, fAxisValueMaxX);

                if (size.Width < 0)
                    size.Width = -size.Width;

                size.Height = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMax) - m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMin);

                if (size.Height < 0)
                    size.Height = -size.Height;
            }
            else if (m_sizing == AnnotationXYSizing.Automatic)
            {
                if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && this.m_chart.m_rd != null)
                    ReMeasureText(false);

                // For a measured text of 80x20 px with padding 5, the size is 90x30. A drop shadow
                // with offset (3, 3) makes it 93x33, and a high-contrast shadow adds 2 px to each
                // dimension instead.
                size.Width = m_rectTextMeasured.Width + (2 * m_iAutoSizePadding);
                size.Height = m_rectTextMeasured.Height + (2 * m_iAutoSizePadding);

                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    size.Width = size.Width + (m_textStyle.m_shadow.m_offset.m_iX);
                    size.Height = size.Height + (m_textStyle.m_shadow.m_offset.m_iY);
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    size.Width = size.Width + 2;
                    size.Height = size.Height + 2;
                }
            }

            return size;
        }

        /// <summary>
        /// Like GetRenderSize but without a sweeping X range: it maps the X bounds with plain
        /// ValueToCoord. In Automatic mode it re-measures text whenever a render context exists,
        /// regardless of text visibility, and passes true instead of false to ReMeasureText.
        /// </summary>
        internal override SizeFloat GetSize()
        {
            SizeFloat size;
            size.Width = 0;
            size.Height = 0;

            if (m_sizing == AnnotationXYSizing.ScreenCoordinates)
            {
                size.Width = m_sizeScreenCoords.m_fWidth;
                size.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
            {
                size.Width = m_axisXAssigned.ValueToCoord(m_boundsAxisValues.m_dXMax) - m_axisXAssigned.ValueToCoord(m_boundsAxisValues.m_dXMin);

                if (size.Width < 0)
                    size.Width = -size.Width;

                size.Height = m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMax) - m_axisYAssigned.ValueToCoord(m_boundsAxisValues.m_dYMin);

                if (size.Height < 0)
                    size.Height = -size.Height;
            }
            else if (m_sizing == AnnotationXYSizing.Automatic)
            {
                if (m_rectTextMeasured.IsEmpty && m_chart.RenderContext != null)
                   ReMeasureText(true);

                size.Width = m_rectTextMeasured.Width + (2 * m_iAutoSizePadding);
                size.Height = m_rectTextMeasured.Height + (2 * m_iAutoSizePadding);

                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    size.Width = size.Width + (m_textStyle.m_shadow.m_offset.m_iX);
                    size.Height = size.Height + (m_textStyle.m_shadow.m_offset.m_iY);
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    size.Width = size.Width + 2;
                    size.Height = size.Height + 2;
                }
            }

            return size;
        }

        /// <summary>
        /// When the mouse reaches the resize nib of an automatically sized annotation, the
        /// annotation is converted to fixed pixel sizing with its current rendered size. A resize
        /// drag then starts from what is on screen instead of resetting the size. The X axis must
        /// be assigned here, because its range is read without a null check.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();

            // Switch from automatic sizing to screen coordinate sizing.
            if (m_sizing == AnnotationXYSizing.Automatic)
            {
                // Ensure the text is measured.
                SizeFloat size = GetRenderSize(m_axisXAssigned.m_dMinimum, m_axisXAssigned.m_dMaximum);

                m_sizeScreenCoords.m_fWidth = size.Width;
                m_sizeScreenCoords.m_fHeight = size.Height;
                m_sizing = AnnotationXYSizing.ScreenCoordinates;

                m_sizeScreenCoords.RaiseValueChanged();

                // The field is already updated, so the Sizing change callback returns early. This
                // call only makes the public property report the new mode.
                SetCurrentValue(SizingProperty, m_sizing);
            }

            // Set position axis values.
            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                // The location at the start of the gesture is stored in axis values, so it remains
                // available while ApplyResizeByMouse rewrites m_locationAxisValues.
                m_locationAxisValuesStore.X = m_locationAxisValues.m_dX;
                m_locationAxisValuesStore.Y = m_locationAxisValues.m_dY;
            }
        }

        protected override void HandleMouseOverTargetNib()
        {
            base.HandleMouseOverTargetNib();

            // Set target point axis values to local variable.
            m_targetAxisValuesStore.X = m_pnTargetAxisValues.m_dX;
            m_targetAxisValuesStore.Y = m_pnTargetAxisValues.m_dY;
        }

        /// <summary>
        /// Moves the location by the mouse delta since mouse down, added to the rendered location
        /// at mouse down, then converts the result to axis values. Each axis updates only if it is
        /// assigned, and X is truncated to whole pixels.
        /// </summary>
        protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
            if (m_axisXAssigned != null)
                m_axisXAssigned.CoordToValue((int)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - m_ptMouseDown.X)), out m_locationAxisValues.m_dX, false);

            if (m_axisYAssigned != null)
                m_axisYAssigned.CoordToValue(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - m_ptMouseDown.Y), out m_locationAxisValues.m_dY);

            m_locationAxisValues.RaiseValueChanged();
        }

        /// <summary>
        /// Subtracting the mouse-down offset from the target center keeps the tip from jumping
        /// under the cursor when the drag starts. In screen-coordinate mode the raw mouse position
        /// is used without that correction.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_axisXAssigned != null)
                    m_axisXAssigned.CoordToValue((int)(fMouseX - vMouseDownFromTargetRenderCenter.X), out m_pnTargetAxisValues.m_dX, false);

                if (m_axisYAssigned != null)
                    m_axisYAssigned.CoordToValue(fMouseY - vMouseDownFromTargetRenderCenter.Y, out m_pnTargetAxisValues.m_dY);

                m_pnTargetAxisValues.RaiseValueChanged();
            }
            else
            {
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
                m_targetScreenCoord.RaiseValueChanged();
            }
        }

        /// <summary>
        /// Rebuilds the location axis values from the sweep location plus the mouse-down distance
        /// recorded for the sweep page under the mouse. Page indexes other than 0 or 1 use a zero
        /// distance. Each coordinate is stored only when its conversion succeeds, and both axes
        /// must be assigned.
        /// </summary>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            double axisValueX, axisValueY;
            PointFloat mdSweepDistanceBetweenPages;
            mdSweepDistanceBetweenPages.X = 0;
            mdSweepDistanceBetweenPages.Y = 0;

            if (iMouseOverSweepPageIndex == 0)
                mdSweepDistanceBetweenPages = m_ptSweepDistMouseDownPage0;
            else if (iMouseOverSweepPageIndex == 1)
                mdSweepDistanceBetweenPages = m_ptSweepDistMouseDownPage1;

            if (m_axisXAssigned.CoordToValue(this.m_nSweepLocationX + (int)mdSweepDistanceBetweenPages.X, out axisValueX, false))
                m_locationAxisValues.m_dX = axisValueX;

            if (m_axisYAssigned.CoordToValue(this.m_sweepLocationY + mdSweepDistanceBetweenPages.Y, out axisValueY))
                m_locationAxisValues.m_dY = axisValueY;

            m_locationAxisValues.RaiseValueChanged();
        }

        /// <summary>
        /// Returns the X axis sweep page under the mouse, or -1 when the mouse is outside every
        /// page. If clipping inside the graph is off, or no X axis is assigned, page 0 is used, so
        /// dragging still works outside the pages.
        /// </summary>
        protected override int DetectMouseOverSweepPageIndex(int mouseX)
        {
            int iMouseOverSweepPageIndex = -1;

            if (m_axisXAssigned != null)
            {
                iMouseOverSweepPageIndex = m_axisXAssigned.GetSweepPageIndex(mouseX);

                if (iMouseOverSweepPageIndex == -1 && !m_bLimitInsideGraphMargins)
                    iMouseOverSweepPageIndex = 0;
            }
            else
            {
                iMouseOverSweepPageIndex = 0;
            }

            return iMouseOverSweepPageIndex;
        }

        internal override void UpdateNode()
        {
            base.UpdateNode();
        }

        /// <summary>
        /// Re-links the sub-objects, then resolves both axes again from the stored indexes. It
        /// returns whether any sub-node reported changed properties.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRetPropsChanged = base.SetSubNodeOwners(ownerNode);

            // Location.
            if (m_locationAxisValues != null)
                bRetPropsChanged |= m_locationAxisValues.SetSubNodeOwners(this);

            // Axis values boundaries.
            if (m_boundsAxisValues != null)
                bRetPropsChanged |= m_boundsAxisValues.SetSubNodeOwners(this);

            // Target.
            if (m_pnTargetAxisValues != null)
                bRetPropsChanged |= m_pnTargetAxisValues.SetSubNodeOwners(this);

            // Text.
            if (m_textStyle.Owner == null)
            {
                // The text style is claimed only if it has no owner yet, so a style already owned
                // elsewhere is left with its current owner.
                m_textStyle.SetSubNodeOwners(this);
            }

            // Y axis.
            if (m_axisYAssigned == null)
            {
                // Setting the property runs coercion and, when the value changes, AssignYAxis. If
                // the value equals the current property value, WPF raises no change callback, so
                // the check below looks the axis up directly from the index.
                AssignYAxisIndex = m_iAssignYAxisIndex;

                if (m_axisYAssigned == null && m_chart != null && m_chart.m_viewXY != null && m_chart.m_viewXY.m_listYAxes != null
                    && m_iAssignYAxisIndex >= 0 && m_iAssignYAxisIndex < m_chart.m_viewXY.m_listYAxes.Count)
                    m_axisYAssigned = m_chart.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
            }
            else if (m_chart != null && m_chart.m_viewXY != null && m_chart.m_viewXY.m_listYAxes != null && m_chart.m_viewXY.m_listYAxes.IndexOf(m_axisYAssigned) < 0)
            {
                AssignYAxisIndex = -1;
            }

            // X axis.
            if (m_axisXAssigned == null)
            {
                // Same re-resolution for the X axis, with the same direct lookup fallback when
                // setting the property triggers no callback.
                AssignXAxisIndex = m_iAssignXAxisIndex;

                if (m_axisXAssigned == null && m_chart != null && m_chart.m_viewXY != null && m_chart.m_viewXY.m_listXAxes != null
                    && m_iAssignXAxisIndex >= 0 && m_iAssignXAxisIndex < m_chart.m_viewXY.m_listXAxes.Count)
                    m_axisXAssigned = m_chart.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
            }
            else if (m_chart != null && m_chart.m_viewXY != null && m_chart.m_viewXY.m_listYAxes != null && m_chart.m_viewXY.m_listXAxes.IndexOf(m_axisXAssigned) < 0)
            {
                AssignXAxisIndex = -1;
            }

            return bRetPropsChanged;
        }

        /// <summary>
        /// Passes the current location axis values to subscribers. A handler may set
        /// cancelRendering, and the caller sees that because the flag is passed by reference.
        /// </summary>
        internal override void RaiseLocationChangedByMouse(ref bool cancelRendering)
        {
            if (m_onLocationAxisValuesChangedByMouse != null)
                m_onLocationAxisValuesChangedByMouse(this, m_locationAxisValues.m_dX, m_locationAxisValues.m_dY, ref cancelRendering);
        }

        /// <summary>
        /// Passes the current target axis values to subscribers, with the same by-reference cancel
        /// flag.
        /// </summary>
        internal override void RaiseTargetChangedByMouse(ref bool cancelRendering)
        {
            if (m_onTargetChangedByMouse != null)
                m_onTargetChangedByMouse(this, m_pnTargetAxisValues.m_dX, m_pnTargetAxisValues.m_dY, ref cancelRendering);
        }

        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Resolve property conditions that are not automatically resolved.
            base.OnDeserialized(context);
            // Ownership links and axis objects are not restored by deserialization. Running
            // SetSubNodeOwners rebuilds them from the deserialized indexes and sub-objects.
            SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        #endregion
    }
}
