namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Arction.WPF.LightningChartUltimate.Annotations;
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.Series3D;
    using Arction.WPF.LightningChartUltimate.Titles;
    using Arction.WPF.LightningChartUltimate.TypeConverters;

    /// <summary>
    /// 3D view class.
    /// </summary>
    [Serializable]
    [Description("3D view class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class View3D : View3DBase
    {
        #region private fields

        /// <summary>Axis X</summary>
        internal AxisX3D m_XAxisPrimary3D;

        /// <summary>Axis X</summary>
        internal AxisX3D m_XAxisSecondary3D;

        /// <summary>Axis Y</summary>
        internal AxisY3D m_YAxisPrimary3D;

        /// <summary>Axis Y</summary>
        internal AxisY3D m_YAxisSecondary3D;

        /// <summary>Axis Z</summary>
        internal AxisZ3D m_ZAxisPrimary3D;

        /// <summary>Axis Z</summary>
        internal AxisZ3D m_ZAxisSecondary3D;

        /// <summary>Wall on the left</summary>
        internal WallYZ m_wallLeft;

        /// <summary>Wall on the right</summary>
        internal WallYZ m_wallRight;

        /// <summary>Wall in the back</summary>
        internal WallXY m_wallBack;

        /// <summary>Wall in the front</summary>
        internal WallXY m_wallFront;

        /// <summary>Wall on the top</summary>
        internal WallXZ m_wallTop;

        /// <summary>Wall on the bottom</summary>
        internal WallXZ m_wallBottom;

        /// <summary>List of surface mesh series</summary>
        internal SurfaceMeshSeries3DObservableCollection m_listSurfaceMeshSeries3D = new SurfaceMeshSeries3DObservableCollection();

        /// <summary>List of surface grid series</summary>
        internal SurfaceGridSeries3DObservableCollection m_listSurfaceGridSeries3D = new SurfaceGridSeries3DObservableCollection();

        /// <summary>List of waterfall series</summary>
        internal WaterfallSeries3DObservableCollection m_listWaterfallSeries3D = new WaterfallSeries3DObservableCollection();

        /// <summary>List of point-line series</summary>
        internal PointLineSeries3DObservableCollection m_listPointLineSeries3D = new PointLineSeries3DObservableCollection();

        /// <summary>List of bar series</summary>
        internal BarSeries3DObservableCollection m_listBarSeries3D = new BarSeries3DObservableCollection();

        /// <summary>List of mesh models</summary>
        internal MeshModelObservableCollection m_listMeshModels = new MeshModelObservableCollection();

        /// <summary>List of rectangles</summary>
        internal Rectangle3DObservableCollection m_listRectangles = new Rectangle3DObservableCollection();

        /// <summary>List of annotations </summary>
        internal Annotation3DObservableCollection m_listAnnotations = new Annotation3DObservableCollection();
        
        /// <summary>List of polygons.</summary>
        internal Polygon3DObservableCollection m_listPolygons = new Polygon3DObservableCollection();

        /// <summary>List of all walls</summary>
        [NonSerialized]
        internal List<WallBase> m_listWalls = new List<WallBase>();

        /// <summary>List of all visible walls</summary>
        [NonSerialized]
        internal List<WallBase> m_listVisibleWalls = new List<WallBase>();
       
        /// <summary>Smallest distance of series bounding boxes to viewpoint.</summary>
        internal float m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;

        /// <summary>
        /// Snapshot counts for spotting additions or removals: areExtraSeriesAdded compares each
        /// one with its live collection count and stores the new count, so a given change is
        /// reported only once. Because these are not serialized, they restart at zero after
        /// deserialization, and the first comparison then reports every non-empty collection as
        /// changed.
        /// </summary>
        [NonSerialized] 
        private int m_previousSurfaceMeshSeriesCount;

        [NonSerialized] 
        private int m_previousSurfaceGridSeriesCount;

        /// <summary>
        /// Holds the total number of entries GetAll3DSeries returned at the last SetSubNodeOwners
        /// call. A different total triggers a legend rebuild when the legend is visible, and it
        /// also triggers ForceBarSeriesSort, which frees the draw data of every series and
        /// annotation.
        /// </summary>
        private int m_listPreviousSeriesCount;

        [NonSerialized] 
        private int m_previousWaterfallSeriesCount;

        [NonSerialized] 
        private int m_previousPointLineSeriesCount;

        [NonSerialized] 
        private int m_previousBarSeriesCount;

        /// <summary>
        /// Both SetSubNodeOwners and areExtraSeriesAdded update this field. Whichever of the two
        /// sees a new mesh model count first stores it, so the other one does not report the same
        /// change again.
        /// </summary>
        [NonSerialized] 
        private int m_previousMeshModelCount;

        /// <summary>
        /// Shared in the same way as the mesh model count: SetSubNodeOwners and areExtraSeriesAdded
        /// both compare against this field and both overwrite it.
        /// </summary>
        [NonSerialized] 
        private int m_previousRectangleCount;

        [NonSerialized] 
        private int m_previousAnnotationCount;

        /// <summary>
        /// Compared in areExtraSeriesAdded with m_listLights, a collection that is not declared in
        /// this class.
        /// </summary>
        [NonSerialized] 
        private int m_previousLightCount;

        /// <summary>Bar view options</summary>
        internal BarViewOptions3D m_barViewOptions;

        /// <summary>Legend box</summary>
        internal LegendBox3D m_legendBox3D;

        /// <summary>Items hit by the mouse ray, nearest first.</summary>
        private List<MouseItemInfo> m_listNearestMousedObjects;

        /// <summary>First axis minimum when panning started.</summary>
        internal double m_rangePanningStartAMin;

        /// <summary>First axis maximum when panning started.</summary>
        internal double m_rangePanningStartAMax;

        /// <summary>Second axis minimum when panning started.</summary>
        internal double m_rangePanningStartBMin;

        /// <summary>Second axis maximum when panning started.</summary>
        internal double m_rangePanningStartBMax;

        #endregion

        #region public fields

        /// <summary>
        /// Delegate for CameraViewChanged event
        /// </summary>
        /// <param name="newCameraViewPoint">New camera view point.</param>
        /// <param name="view">3D view.</param>
        /// <param name="chart">LightningChart.</param>
        [Description("Delegate for CameraViewChanged event")]
        public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, View3D view, LightningChartUltimate chart);

        /// <summary>
        /// Delegate for DimensionsChanged event
        /// </summary>
        /// <param name="newWidth">New width.</param>
        /// <param name="newHeight">New height.</param>
        /// <param name="newDepth">New depth.</param>
        /// <param name="view">3D view.</param>
        /// <param name="chart">LightningChart.</param>
        [Description("Delegate for DimensionsChanged event")]
        public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, View3D view, LightningChartUltimate chart);

        #endregion

        #region Events

        /// <summary>
        /// Camera viewpoint has changed
        /// </summary>
        [field: NonSerialized]
        [Description("Camera viewpoint has changed")]
        public event CameraViewChangedHandler CameraViewChanged;

        /// <summary>
        /// Dimensions have changed
        /// </summary>
        [field: NonSerialized]
        [Description("Dimensions have changed")]
        public event DimensionsChangedHandler DimensionsChanged;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Gets or sets primary X axis for 3D view. This is a dependency property.
        /// </summary>
        [Category("Axes 3D")]
        [Description("Gets or sets primary X axis for 3D view. This is a dependency property.")]
        public virtual AxisX3D XAxisPrimary3D
        {
            // Returns the dependency property value, not m_XAxisPrimary3D. The change callback
            // keeps the two pointing to the same axis, and so does CreateXAxisPrimary3D, which
            // writes the field first and then the property.
            get { return (AxisX3D)GetValue(XAxisPrimary3DProperty); }
            set { SetValue(XAxisPrimary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the XAxisPrimary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty XAxisPrimary3DProperty = DependencyProperty.Register("Axis3DXPrimary", typeof(AxisX3D), typeof(View3D), new PropertyMetadata(null, XAxisPrimary3DChanged));

        /// <summary>
        /// Change callback for XAxisPrimary3D. It returns early when the field already holds the
        /// new axis, which is exactly what happens when CreateXAxisPrimary3D pushes its freshly
        /// built axis back through SetCurrentValue. Assigning null goes through SetXAxisPrimary3D,
        /// which builds a default axis, so after this callback the view always has a non-null
        /// primary X axis.
        /// </summary>
        internal static void XAxisPrimary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisX3D newXAxis = (AxisX3D)e.NewValue;
            // This is a reference comparison. The re-entrant call made by SetCurrentValue inside
            // CreateXAxisPrimary3D stops here because the field was assigned before the property.
            if (view.m_XAxisPrimary3D == newXAxis)
            {
                return;
            }

            // Stores the axis (or a new default axis for null) and frees the cached drawing of all
            // six axes through ResetAxes.
            view.SetXAxisPrimary3D(newXAxis);

            // The whole view is invalidated only after the field is updated, so the redraw reads
            // the new axis.
            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets secondary X axis for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets secondary X axis for 3D view. This is a dependency property.")]
        [Category("Axes 3D")]
        public virtual AxisX3D XAxisSecondary3D
        {
            get { return (AxisX3D)GetValue(XAxisSecondary3DProperty); }
            set { SetValue(XAxisSecondary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the XAxisSecondary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty XAxisSecondary3DProperty = DependencyProperty.Register("Axis3DXSecondary", typeof(AxisX3D), typeof(View3D), new PropertyMetadata(null, XAxisSecondary3DChanged));

        /// <summary>
        /// Follows the same pattern as the primary X callback. An equal reference returns early,
        /// and null is replaced by a hidden default secondary X axis located at BottomBack, built
        /// by CreateXAxisSecondary3D.
        /// </summary>
        internal static void XAxisSecondary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisX3D newXAxis = (AxisX3D)e.NewValue;
            if (view.m_XAxisSecondary3D == newXAxis)
            {
                return;
            }

            // SetXAxisSecondary3D re-parents a non-null axis to this view. In every case it ends
            // by freeing the draw data of all six axes.
            view.SetXAxisSecondary3D(newXAxis);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets primary Y axis for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets primary Y axis for 3D view. This is a dependency property.")]
        [Category("Axes 3D")]
        public virtual AxisY3D YAxisPrimary3D
        {
            get { return (AxisY3D)GetValue(YAxisPrimary3DProperty); }
            set { SetValue(YAxisPrimary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the YAxisPrimary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxisPrimary3DProperty = DependencyProperty.Register("Axis3DYPrimary", typeof(AxisY3D), typeof(View3D), new PropertyMetadata(null, YAxisPrimary3DChanged));

        /// <summary>
        /// Change callback for the primary Y axis. Its steps match the X callbacks: an identical
        /// reference returns early, null leads to a visible default axis at FrontLeft, and any
        /// other value is adopted and re-parented.
        /// </summary>
        internal static void YAxisPrimary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisY3D newYAxis = (AxisY3D)e.NewValue;
            if (view.m_YAxisPrimary3D == newYAxis)
            {
                return;
            }

            // The helper and the re-entrant SetCurrentValue inside CreateYAxisPrimary3D cannot
            // loop, because the second call finds m_YAxisPrimary3D already equal to the new value.
            view.SetYAxisPrimary3D(newYAxis);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets secondary Y axis for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets secondary Y axis for 3D view. This is a dependency property.")]
        [Category("Axes 3D")]
        public virtual AxisY3D YAxisSecondary3D
        {
            get { return (AxisY3D)GetValue(YAxisSecondary3DProperty); }
            set { SetValue(YAxisSecondary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the YAxisSecondary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxisSecondary3DProperty = DependencyProperty.Register("Axis3DYSecondary", typeof(AxisY3D), typeof(View3D), new PropertyMetadata(null, YAxisSecondary3DChanged));

        /// <summary>
        /// Secondary Y axis callback. Clearing it to null yields a hidden axis at BackRight, never
        /// a missing one, which keeps GetAxes and ResetAxes free of null entries.
        /// </summary>
        internal static void YAxisSecondary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisY3D newYAxis = (AxisY3D)e.NewValue;
            if (view.m_YAxisSecondary3D == newYAxis)
            {
                return;
            }

            view.SetYAxisSecondary3D(newYAxis);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets primary Z axis for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets primary Z axis for 3D view. This is a dependency property.")]
        [Category("Axes 3D")]
        public virtual AxisZ3D ZAxisPrimary3D
        {
            get { return (AxisZ3D)GetValue(ZAxisPrimary3DProperty); }
            set { SetValue(ZAxisPrimary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the ZAxisPrimary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty ZAxisPrimary3DProperty = DependencyProperty.Register("Axis3DZPrimary", typeof(AxisZ3D), typeof(View3D), new PropertyMetadata(null, ZAxisPrimary3DChanged));

        /// <summary>
        /// Primary Z axis callback. A null value is replaced with a visible default axis at
        /// BottomRight that lies in the XZ plane and is aligned outside.
        /// </summary>
        internal static void ZAxisPrimary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisZ3D newZAxis = (AxisZ3D)e.NewValue;
            if (view.m_ZAxisPrimary3D == newZAxis)
            {
                return;
            }

            view.SetZAxisPrimary3D(newZAxis);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets secondary Z axis for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets secondary Z axis for 3D view. This is a dependency property.")]
        [Category("Axes 3D")]
        public virtual AxisZ3D ZAxisSecondary3D
        {
            get { return (AxisZ3D)GetValue(ZAxisSecondary3DProperty); }
            set { SetValue(ZAxisSecondary3DProperty, value); }
        }

        /// <summary>
        /// Identifies the ZAxisSecondary3D dependency property.
        /// </summary>
        public static readonly DependencyProperty ZAxisSecondary3DProperty = DependencyProperty.Register("Axis3DZSecondary", typeof(AxisZ3D), typeof(View3D), new PropertyMetadata(null, ZAxisSecondary3DChanged));

        /// <summary>
        /// Secondary Z axis callback. A null value is replaced with a hidden default axis at
        /// BottomLeft, and the same reference returns without invalidating.
        /// </summary>
        internal static void ZAxisSecondary3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            AxisZ3D newZAxis = (AxisZ3D)e.NewValue;
            if (view.m_ZAxisSecondary3D == newZAxis)
            {
                return;
            }

            view.SetZAxisSecondary3D(newZAxis);

            // Invalidation comes after SetZAxisSecondary3D has freed all axis caches, so the next
            // draw rebuilds them.
            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets left wall. This is a dependency property.
        /// </summary>
        [Description("Gets or sets left wall. This is a dependency property.")]
        [Category("Walls")]
        public WallYZ WallOnLeft
        {
            get { return (WallYZ)GetValue(WallOnLeftProperty); }
            set { SetValue(WallOnLeftProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnLeft dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnLeftProperty = DependencyProperty.Register("WallOnLeft", typeof(WallYZ), typeof(View3D), new PropertyMetadata(null, WallOnLeftChanged));

        /// <summary>
        /// Unlike the axis callbacks, the early return here requires a non-null wall. Assigning
        /// null still runs SetLeftWall, which leaves m_wallLeft null, and no default wall is
        /// created; ResetWalls, GetWalls and SetSubNodeOwners each skip a null wall. Example:
        /// assigning the same WallYZ twice returns at the check the second time, while assigning
        /// null twice runs SetLeftWall both times.
        /// </summary>
        internal static void WallOnLeftChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            WallYZ newLeftWall = (WallYZ)e.NewValue;

            if (view.m_wallLeft == newLeftWall && newLeftWall != null)
            {
                return;
            }

            // SetLeftWall forces the wall type to Left and the outward normal to (-1, 0, 0),
            // re-parents the wall, and marks depth sorting dirty.
            view.SetLeftWall(newLeftWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets right wall. This is a dependency property.
        /// </summary>
        [Description("Gets or sets right wall. This is a dependency property.")]
        [Category("Walls")]
        public WallYZ WallOnRight
        {
            get { return (WallYZ)GetValue(WallOnRightProperty); }
            set { SetValue(WallOnRightProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnRight dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnRightProperty = DependencyProperty.Register("WallOnRight", typeof(WallYZ), typeof(View3D), new PropertyMetadata(null, WallOnRightChanged));

        /// <summary>
        /// The right wall callback follows the left wall pattern. A WallYZ assigned here is turned
        /// into a Right wall with normal (1, 0, 0), whatever type it had before.
        /// </summary>
        internal static void WallOnRightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            WallYZ newRightWall = (WallYZ)e.NewValue;

            if (view.m_wallRight == newRightWall && newRightWall != null)
            {
                return;
            }

            // Depth sorting is marked dirty even when the wall is set to null, so the remaining
            // walls get re-ordered.
            view.SetRightWall(newRightWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets back wall. This is a dependency property.
        /// </summary>
        [Description("Gets or sets back wall. This is a dependency property.")]
        [Category("Walls")]
        public WallXY WallOnBack
        {
            get { return (WallXY)GetValue(WallOnBackProperty); }
            set { SetValue(WallOnBackProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnBack dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnBackProperty = DependencyProperty.Register("WallOnBack", typeof(WallXY), typeof(View3D), new PropertyMetadata(null, WallOnBackChanged));

        /// <summary>
        /// Back wall callback. The new WallXY is forced to type Back with normal (0, 0, 1); null
        /// empties the slot without building a replacement.
        /// </summary>
        internal static void WallOnBackChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            WallXY newBackWall = (WallXY)e.NewValue;
            if (view.m_wallBack == newBackWall && newBackWall != null)
            {
                return;
            }

            view.SetBackWall(newBackWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets front wall. This is a dependency property.
        /// </summary>
        [Description("Gets or sets front wall. This is a dependency property.")]
        [Category("Walls")]
        public WallXY WallOnFront
        {
            get { return (WallXY)GetValue(WallOnFrontProperty); }
            set { SetValue(WallOnFrontProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnFront dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnFrontProperty = DependencyProperty.Register("WallOnFront", typeof(WallXY), typeof(View3D), new PropertyMetadata(null, WallOnFrontChanged));

        /// <summary>
        /// Front wall callback. The new WallXY becomes type Front with normal (0, 0, -1). Back and
        /// front share the WallXY type, so the same instance could be moved between the two slots,
        /// and each assignment rewrites its type and normal.
        /// </summary>
        internal static void WallOnFrontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            WallXY newFrontWall = (WallXY)e.NewValue;
            if (view.m_wallFront == newFrontWall && newFrontWall != null)
            {
                return;
            }

            view.SetFrontWall(newFrontWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets top wall (ceiling). This is a dependency property.
        /// </summary>
        [Description("Gets or sets top wall (ceiling). This is a dependency property.")]
        [Category("Walls")]
        public WallXZ WallOnTop
        {
            get { return (WallXZ)GetValue(WallOnTopProperty); }
            set { SetValue(WallOnTopProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnTop dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnTopProperty = DependencyProperty.Register("WallOnTop", typeof(WallXZ), typeof(View3D), new PropertyMetadata(null, WallOnTopChanged));

        /// <summary>
        /// Top wall callback. The new WallXZ becomes type Top with normal (0, 1, 0).
        /// </summary>
        internal static void WallOnTopChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            WallXZ newTopWall = (WallXZ)e.NewValue;
            if (view.m_wallTop == newTopWall && newTopWall != null)
            {
                return;
            }

            view.SetTopWall(newTopWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets bottom wall (floor). This is a dependency property.
        /// </summary>
        [Description("Gets or sets bottom wall (floor). This is a dependency property.")]
        [Category("Walls")]
        public WallXZ WallOnBottom
        {
            get { return (WallXZ)GetValue(WallOnBottomProperty); }
            set { SetValue(WallOnBottomProperty, value); }
        }

        /// <summary>
        /// Identifies the WallOnBottom dependency property.
        /// </summary>
        public static readonly DependencyProperty WallOnBottomProperty = DependencyProperty.Register("WallOnBottom", typeof(WallXZ), typeof(View3D), new PropertyMetadata(null, WallOnBottomChanged));

        /// <summary>
        /// Mirror of UsePerPixelLighting. Its change callback keeps this field in step, so the
        /// setting can be read as a plain field without calling GetValue.
        /// </summary>
        internal bool m_bUsePerPixelLighting = false;

        /// <summary>
        /// Mirror of UseFlatShading, maintained by UseFlatShadingChanged.
        /// </summary>
        internal bool m_bUseFlatShading = false;

        /// <summary>
        /// Mirror of ClipContents, maintained by ClipContentsChanged. It starts at false to match
        /// the registered default.
        /// </summary>
        internal bool m_bClipDrawingOnAxesRange = false;

        /// <summary>
        /// Bottom wall callback. The new WallXZ becomes type Bottom with normal (0, -1, 0). Top and
        /// bottom share the WallXZ type, just as left/right and back/front share theirs.
        /// </summary>
        internal static void WallOnBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            WallXZ newBottomWall = (WallXZ)e.NewValue;
            if (view.m_wallBottom == newBottomWall && newBottomWall != null)
            {
                return;
            }

            view.SetBottomWall(newBottomWall);

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets if use per-pixel lighting mode (Phong shading).
        /// Applies to surface series. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if use per-pixel lighting mode (Phong shading). Applies to surface series. This is a dependency property.")]
        [DefaultValue(false)]
        public bool UsePerPixelLighting
        {
            get { return (bool)GetValue(UsePerPixelLightingProperty); }
            set { SetValue(UsePerPixelLightingProperty, value); }
        }

        /// <summary>
        /// Identifies the UsePerPixelLighting dependency property.
        /// </summary>
        public static readonly DependencyProperty UsePerPixelLightingProperty =
            DependencyProperty.Register("UsePerPixelLighting", typeof(bool), typeof(View3D), new PropertyMetadata(false, UsePerPixelLightingChanged));

        /// <summary>
        /// The field is compared first, so setting the value it already holds causes no redraw. Any
        /// real change invalidates the whole view.
        /// </summary>
        internal static void UsePerPixelLightingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            bool bNew = (bool)e.NewValue;
            if (view.m_bUsePerPixelLighting == bNew)
            {
                return;
            }
            view.m_bUsePerPixelLighting = bNew;

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets if use per-pixel lighting mode.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if use per-pixel lighting mode. This is a dependency property.")]
        [DefaultValue(false)]
        public bool UseFlatShading
        {
            get { return (bool)GetValue(UseFlatShadingProperty); }
            set { SetValue(UseFlatShadingProperty, value); }
        }

        /// <summary>
        /// Identifies the UseFlatShading dependency property.
        /// </summary>
        public static readonly DependencyProperty UseFlatShadingProperty =
            DependencyProperty.Register("UseFlatShading", typeof(bool), typeof(View3D), new PropertyMetadata(false, UseFlatShadingChanged));

        /// <summary>
        /// Same early-out rule as per-pixel lighting: the field is updated and the view invalidated
        /// only when the boolean actually changes.
        /// </summary>
        internal static void UseFlatShadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            bool bNew = (bool)e.NewValue;
            if (view.m_bUseFlatShading == bNew)
            {
                return;
            }
            view.m_bUseFlatShading = bNew;

            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets if clip series and Meshmodel inside space limited axis ranges. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if clip series and Meshmodel inside space limited axis ranges. This is a dependency property.")]
        [DefaultValue(false)]
        public bool ClipContents
        {
            get { return (bool)GetValue(ClipContentsProperty); }
            set { SetValue(ClipContentsProperty, value); }
        }

        /// <summary>
        /// Identifies the ClipContents dependency property.
        /// </summary>
        public static readonly DependencyProperty ClipContentsProperty =
            DependencyProperty.Register("ClipContents", typeof(bool), typeof(View3D), new PropertyMetadata(false, ClipContentsChanged));

        /// <summary>
        /// Toggling clipping also frees the draw data of every point-line series through
        /// OnClipContentChanged, so they are rebuilt with the new clipping. The other series kinds
        /// keep their cached data and rely on InvalidateTotal alone.
        /// </summary>
        internal static void ClipContentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            bool bNew = (bool)e.NewValue;
            if (view.m_bClipDrawingOnAxesRange == bNew)
            {
                return;
            }
            view.m_bClipDrawingOnAxesRange = bNew;

            view.OnClipContentChanged();
            view.InvalidateTotal(0);
        }

        /// <summary>
        /// Gets or sets SurfaceMeshSeries list.
        /// This is a dependency property.
        /// </summary>
        [Category("ChartSeries3D")]
        [Description("Gets or sets SurfaceMeshSeries list. This is a dependency property.")]
        public SurfaceMeshSeries3DObservableCollection SurfaceMeshSeries3D
        {
            get { return (SurfaceMeshSeries3DObservableCollection)GetValue(SurfaceMeshSeries3DProperty); }
            set { SetValue(SurfaceMeshSeries3DProperty, value); }
        }

        /// <summary>
        /// Identifies the SurfaceMeshSeries3D dependency property.
        /// </summary>
        public static readonly DependencyProperty SurfaceMeshSeries3DProperty =
            DependencyProperty.Register("SurfaceMeshSeries3D", typeof(SurfaceMeshSeries3DObservableCollection), typeof(View3D), new PropertyMetadata(null, SurfaceMeshSeries3DChanged));

        /// <summary>
        /// When the same non-null collection is assigned again, only the collection is re-parented
        /// and the view is not invalidated. Construct takes this path: it pushes
        /// m_listSurfaceMeshSeries3D into a property whose registered default is null, the callback
        /// finds the field already equal, and it returns.
        /// </summary>
        internal static void SurfaceMeshSeries3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            SurfaceMeshSeries3DObservableCollection newValue = (SurfaceMeshSeries3DObservableCollection)e.NewValue;
            if (view.m_listSurfaceMeshSeries3D == newValue && newValue != null)
            {
                view.m_listSurfaceMeshSeries3D.SetSubNodeOwners(view);
                return;
            }
            // A different collection replaces the field before re-parenting, so the collection and
            // each series inside it get this view as their owner.
            view.m_listSurfaceMeshSeries3D = newValue;
            if (view.m_listSurfaceMeshSeries3D != null)
            {
                view.m_listSurfaceMeshSeries3D.SetSubNodeOwners(view);
                foreach (SurfaceMeshSeries3D series in view.m_listSurfaceMeshSeries3D)
                {
                    series.SetSubNodeOwners(view);
                }
            }
            else
            {
                // For null, the field gets a fresh empty collection owned by this view, but the
                // dependency property itself stays null. The loops in this class iterate the
                // field, so they see an empty list instead of null.
                view.m_listSurfaceMeshSeries3D = new SurfaceMeshSeries3DObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets SurfaceGridSeries list.
        /// This is a dependency property.
        /// </summary>
        [Category("ChartSeries3D")]
        [Description("Gets or sets SurfaceGridSeries list. This is a dependency property.")]
        public SurfaceGridSeries3DObservableCollection SurfaceGridSeries3D
        {
            get { return (SurfaceGridSeries3DObservableCollection)GetValue(SurfaceGridSeries3DProperty); }
            set { SetValue(SurfaceGridSeries3DProperty, value); }
        }

        /// <summary>
        /// Identifies the SurfaceGridSeries3D dependency property.
        /// </summary>
        public static readonly DependencyProperty SurfaceGridSeries3DProperty =
            DependencyProperty.Register("SurfaceGridSeries3D", typeof(SurfaceGridSeries3DObservableCollection), typeof(View3D), new PropertyMetadata(null, SurfaceGridSeries3DChanged));

        /// <summary>
        /// The surface grid series collection uses the same three cases as the surface mesh
        /// callback: the same instance is re-parented only, a new instance is adopted with all its
        /// series, and null gives an empty owned collection in the field.
        /// </summary>
        internal static void SurfaceGridSeries3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            SurfaceGridSeries3DObservableCollection newValue = (SurfaceGridSeries3DObservableCollection)e.NewValue;
            if (view.m_listSurfaceGridSeries3D == newValue && newValue != null)
            {
                view.m_listSurfaceGridSeries3D.SetSubNodeOwners(view);
                return;
            }
            view.m_listSurfaceGridSeries3D = newValue;
            if (view.m_listSurfaceGridSeries3D != null)
            {
                view.m_listSurfaceGridSeries3D.SetSubNodeOwners(view);
                // Each series is re-parented individually as well as the collection, so series
                // added before the assignment also get this view as their owner.
                foreach (SurfaceGridSeries3D series in view.m_listSurfaceGridSeries3D)
                {
                    series.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listSurfaceGridSeries3D = new SurfaceGridSeries3DObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets WaterfallSeries list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets WaterfallSeries list. This is a dependency property.")]
        [Category("ChartSeries3D")]
        public WaterfallSeries3DObservableCollection WaterfallSeries3D
        {
            get { return (WaterfallSeries3DObservableCollection)GetValue(WaterfallSeries3DProperty); }
            set { SetValue(WaterfallSeries3DProperty, value); }
        }

        /// <summary>
        /// Identifies the WaterfallSeries3D dependency property.
        /// </summary>
        public static readonly DependencyProperty WaterfallSeries3DProperty =
            DependencyProperty.Register("WaterfallSeries3D", typeof(WaterfallSeries3DObservableCollection), typeof(View3D), new PropertyMetadata(null, WaterfallSeries3DChanged));

        /// <summary>
        /// Waterfall series collection callback, with the same same-instance, new-instance and null
        /// cases as the other series collections.
        /// </summary>
        internal static void WaterfallSeries3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            WaterfallSeries3DObservableCollection newValue = (WaterfallSeries3DObservableCollection)e.NewValue;
            if (view.m_listWaterfallSeries3D == newValue && newValue != null)
            {
                view.m_listWaterfallSeries3D.SetSubNodeOwners(view);
                return;
            }
            view.m_listWaterfallSeries3D = newValue;
            if (view.m_listWaterfallSeries3D != null)
            {
                view.m_listWaterfallSeries3D.SetSubNodeOwners(view);
                foreach (WaterfallSeries3D series in view.m_listWaterfallSeries3D)
                {
                    series.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listWaterfallSeries3D = new WaterfallSeries3DObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets PointLineSeries list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets PointLineSeries list. This is a dependency property.")]
        [Category("ChartSeries3D")]
        public PointLineSeries3DObservableCollection PointLineSeries3D
        {
            get { return (PointLineSeries3DObservableCollection)GetValue(PointLineSeries3DProperty); }
            set { SetValue(PointLineSeries3DProperty, value); }
        }

        /// <summary>
        /// Identifies the PointLineSeries3D dependency property.
        /// </summary>
        public static readonly DependencyProperty PointLineSeries3DProperty =
            DependencyProperty.Register("PointLineSeries3D", typeof(PointLineSeries3DObservableCollection), typeof(View3D), new PropertyMetadata(null, PointLineSeries3DChanged));

        /// <summary>
        /// Point-line series collection callback. After a non-null assignment,
        /// m_listPointLineSeries3D is the exact instance the caller set, so later additions to that
        /// collection are seen by this view.
        /// </summary>
        internal static void PointLineSeries3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            PointLineSeries3DObservableCollection newValue = (PointLineSeries3DObservableCollection)e.NewValue;
            if (view.m_listPointLineSeries3D == newValue && newValue != null)
            {
                view.m_listPointLineSeries3D.SetSubNodeOwners(view);
                return;
            }
            view.m_listPointLineSeries3D = newValue;
            if (view.m_listPointLineSeries3D != null)
            {
                view.m_listPointLineSeries3D.SetSubNodeOwners(view);
                foreach (PointLineSeries3D series in view.m_listPointLineSeries3D)
                {
                    series.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listPointLineSeries3D = new PointLineSeries3DObservableCollection(view);
            }
            
            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets BarSeries list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets BarSeries list. This is a dependency property.")]
        [Category("ChartSeries3D")]
        public BarSeries3DObservableCollection BarSeries3D
        {
            get { return (BarSeries3DObservableCollection)GetValue(BarSeries3DProperty); }
            set { SetValue(BarSeries3DProperty, value); }
        }

        /// <summary>
        /// Identifies the BarSeries3D dependency property.
        /// </summary>
        public static readonly DependencyProperty BarSeries3DProperty =
            DependencyProperty.Register("BarSeries3D", typeof(BarSeries3DObservableCollection), typeof(View3D), new PropertyMetadata(null, BarSeries3DChanged));

        /// <summary>
        /// Bar series collection callback. It does not call ForceBarSeriesSort itself; a changed
        /// bar count is picked up later by SetSubNodeOwners or areExtraSeriesAdded.
        /// </summary>
        internal static void BarSeries3DChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            BarSeries3DObservableCollection newValue = (BarSeries3DObservableCollection)e.NewValue;
            if (view.m_listBarSeries3D == newValue && newValue != null)
            {
                view.m_listBarSeries3D.SetSubNodeOwners(view);
                return;
            }
            view.m_listBarSeries3D = newValue;
            if (view.m_listBarSeries3D != null)
            {
                view.m_listBarSeries3D.SetSubNodeOwners(view);
                foreach (BarSeries3D series in view.m_listBarSeries3D)
                {
                    series.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listBarSeries3D = new BarSeries3DObservableCollection(view);
            }
            
            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets MeshModel list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets MeshModel list. This is a dependency property.")]
        [Category("ChartSeries3D")]
        public MeshModelObservableCollection MeshModels
        {
            get { return (MeshModelObservableCollection)GetValue(MeshModelsProperty); }
            set { SetValue(MeshModelsProperty, value); }
        }

        /// <summary>
        /// Identifies the MeshModels dependency property.
        /// </summary>
        public static readonly DependencyProperty MeshModelsProperty =
            DependencyProperty.Register("MeshModels", typeof(MeshModelObservableCollection), typeof(View3D), new PropertyMetadata(null, MeshModelsChanged));

        /// <summary>
        /// Mesh model collection callback. Mesh models are not series, so they appear in the
        /// picking and disposal loops that iterate m_listMeshModels directly, not in
        /// GetAll3DSeries.
        /// </summary>
        internal static void MeshModelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            MeshModelObservableCollection newValue =(MeshModelObservableCollection) e.NewValue;
            if (view.m_listMeshModels == newValue && newValue != null)
            {
                view.m_listMeshModels.SetSubNodeOwners(view);
                return;
            }
            view.m_listMeshModels = newValue;
            if (view.m_listMeshModels != null)
            {
                view.m_listMeshModels.SetSubNodeOwners(view);
                foreach (MeshModel meshModel in view.m_listMeshModels)
                {
                    meshModel.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listMeshModels = new MeshModelObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets Rectangle3D list.
        /// This is a dependency property.
        /// </summary>
        [Category("ChartSeries3D")]
        [Description("Gets or sets Rectangle3D list. This is a dependency property.")]
        public Rectangle3DObservableCollection Rectangles
        {
            get { return (Rectangle3DObservableCollection)GetValue(RectanglesProperty); }
            set { SetValue(RectanglesProperty, value); }
        }

        /// <summary>
        /// Identifies the Rectangles dependency property.
        /// </summary>
        public static readonly DependencyProperty RectanglesProperty =
            DependencyProperty.Register("Rectangles", typeof(Rectangle3DObservableCollection), typeof(View3D), new PropertyMetadata(null, RectanglesChanged));

        /// <summary>
        /// Rectangle collection callback. A null assignment leaves an empty field, so
        /// GetNearestMouseClickedItem and MouseMoved can iterate m_listRectangles without a null
        /// check.
        /// </summary>
        internal static void RectanglesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            Rectangle3DObservableCollection newValue =  (Rectangle3DObservableCollection) e.NewValue;
            if (view.m_listRectangles == newValue && newValue != null)
            {
                view.m_listRectangles.SetSubNodeOwners(view);
                return;
            }
            view.m_listRectangles = newValue;
            if (view.m_listRectangles != null)
            {
                view.m_listRectangles.SetSubNodeOwners(view);
                foreach (Rectangle3D rect in view.m_listRectangles)
                {
                    rect.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listRectangles = new Rectangle3DObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets list of annotations.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets list of annotations. This is a dependency property.")]
        public Annotation3DObservableCollection Annotations
        {
            get { return (Annotation3DObservableCollection)GetValue(AnnotationsProperty); }
            set { SetValue(AnnotationsProperty, value); }
        }

        /// <summary>
        /// Identifies the Annotations dependency property.
        /// </summary>
        public static readonly DependencyProperty AnnotationsProperty =
            DependencyProperty.Register("Annotations", typeof(Annotation3DObservableCollection), typeof(View3D), new PropertyMetadata(null, AnnotationsChanged));

        /// <summary>
        /// Annotation collection callback. The mouse handlers index m_listAnnotations by position
        /// and rely on it being non-null, which the null branch keeps true once the callback has
        /// run.
        /// </summary>
        internal static void AnnotationsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            Annotation3DObservableCollection newValue = (Annotation3DObservableCollection)e.NewValue;
            if (view.m_listAnnotations == newValue && newValue != null)
            {
                view.m_listAnnotations.SetSubNodeOwners(view);
                return;
            }
            view.m_listAnnotations = newValue;
            if (view.m_listAnnotations != null)
            {
                view.m_listAnnotations.SetSubNodeOwners(view);
                foreach (Arction.WPF.LightningChartUltimate.Annotations.Annotation3D annotation in view.m_listAnnotations)
                {
                    annotation.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listAnnotations = new Annotation3DObservableCollection(view);
            }

            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets list of polygons.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets list of polygons. This is a dependency property.")]
        public Polygon3DObservableCollection Polygons
        {
            get { return (Polygon3DObservableCollection)GetValue(PolygonsProperty); }
            set { SetValue(PolygonsProperty, value); }
        }
        
        /// <summary>
        /// Identifies the Polygons dependency property.
        /// </summary>
        public static readonly DependencyProperty PolygonsProperty =
            DependencyProperty.Register("Polygons", typeof(Polygon3DObservableCollection), typeof(View3D), new PropertyMetadata(null, PolygonsChanged));

        /// <summary>
        /// Polygon collection callback, following the same pattern. Polygons also get their draw
        /// data freed by ForceAnnotationsRegeneratesCache and ForcePolygonCacheRebuild.
        /// </summary>
        internal static void PolygonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            Polygon3DObservableCollection newValue = (Polygon3DObservableCollection)e.NewValue;
            if (view.m_listPolygons == newValue && newValue != null)
            {
                view.m_listPolygons.SetSubNodeOwners(view);
                return;
            }
            view.m_listPolygons = newValue;
            if (view.m_listPolygons != null)
            {
                view.m_listPolygons.SetSubNodeOwners(view);
                foreach (Polygon3D polygon in view.m_listPolygons)
                {
                    polygon.SetSubNodeOwners(view);
                }
            }
            else
            {
                view.m_listPolygons = new Polygon3DObservableCollection(view);
            }

            view.InvalidateTotal(0);
        }
        
        /// <summary>
        /// Gets or sets bar view options.
        /// This is a dependency property.
        /// </summary>
        [Category("ChartSeries3D")]
        [Description("Gets or sets bar view options. This is a dependency property.")]
        public BarViewOptions3D BarViewOptions
        {
            get { return (BarViewOptions3D)GetValue(BarViewOptionsProperty); }
            set { SetValue(BarViewOptionsProperty, value); }
        }

        /// <summary>
        /// Identifies the BarViewOptions dependency property.
        /// </summary>
        public static readonly DependencyProperty BarViewOptionsProperty =
            DependencyProperty.Register("BarViewOptions", typeof(BarViewOptions3D), typeof(View3D), new PropertyMetadata(null, BarViewOptionsChanged));

        /// <summary>
        /// The early return has no non-null condition, so null is accepted here. SetBarViewOptions
        /// then builds a default, whose SetCurrentValue re-enters this callback and stops at the
        /// equality test. The outer call goes on to free every series' draw data through
        /// ForceBarSeriesSort and redraw.
        /// </summary>
        internal static void BarViewOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;

            BarViewOptions3D newBarViewOptions = (BarViewOptions3D)e.NewValue;
            if (view.m_barViewOptions == newBarViewOptions)
            {
                return;
            }

            view.SetBarViewOptions(newBarViewOptions);

            // Bar options affect how series are drawn, so cached draw data for every series from
            // GetAll3DSeries and for every annotation is released before the redraw.
            view.ForceBarSeriesSort();
            view.InvalidateTotal( 0);
        }

        /// <summary>
        /// Gets or sets legend box for 3D view. This is a dependency property.
        /// </summary>
        [Description("Gets or sets legend box for 3D view. This is a dependency property.")]
        [Category("LegendBox3D")]
        public LegendBox3D LegendBox
        {
            get { return (LegendBox3D)GetValue(LegendBoxProperty); }
            set { SetValue(LegendBoxProperty, value); }
        }

        /// <summary>
        /// Identifies the LegendBox dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendBoxProperty =
            DependencyProperty.Register("LegendBox", typeof(LegendBox3D), typeof(View3D), new PropertyMetadata(null, LegendBoxChanged));

        /// <summary>
        /// Legend box callback. A null legend is stored as is and not replaced, and every use of
        /// m_legendBox3D elsewhere in this class checks for null.
        /// </summary>
        internal static void LegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            View3D view = (View3D)d;
            LegendBox3D newLegend3D = (LegendBox3D)e.NewValue;

            if (view.m_legendBox3D == newLegend3D && newLegend3D != null)
            {
                return;
            }

            view.SetLegendBox3D(newLegend3D);

            view.InvalidateTotal(0);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="View3D"/> class.
        /// </summary>
        /// <param name="owner">View3D owner.</param>
        public View3D(LightningChartUltimate owner)
            : base(owner)
        {
            // Both constructors run Construct after the base constructor, so every instance starts
            // with six axes, six walls, bar options, a legend box and empty collections.
            this.Construct();
        }

        /// <summary>
        /// Initializes new instance.
        /// </summary>
        public View3D()
        {
            // Parameterless form. CreateInstanceCore uses it, so a cloned freezable starts from
            // the same defaults before the property values are copied onto it.
            this.Construct();
        }

        /// <summary>Copiable object override.</summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls CreateInstanceCore to get a blank instance of the derived
            // type. Returning View3D here keeps clones of this view from becoming base-type
            // objects.
            return new View3D();
        }

        /// <summary>Contructs the object.</summary>
        protected override void Construct()
        {
            // The base part is built first. Then come the axes, the bar options, the walls and the
            // legend box, and last the field collections, which are published through their
            // dependency properties. The back wall must be created before the front wall, because
            // CreateWallFront reads m_wallBack.
            base.Construct();

            // Axes
            CreateXAxisPrimary3D();
            CreateXAxisSecondary3D();
            CreateYAxisPrimary3D();
            CreateYAxisSecondary3D();
            CreateZAxisPrimary3D();
            CreateZAxisSecondary3D();

            // View components
            CreateBarViewOptions();

            // Walls
            CreateWallBottom();
            CreateWallTop();
            CreateWallLeft();
            CreateWallRight();
            CreateWallBack();
            CreateWallFront();

            // Legend box
            CreateLegendBox3D();

            // Default series collections
            SetCurrentValue(AnnotationsProperty, m_listAnnotations);
            // SetCurrentValue changes the effective value without replacing a local value or
            // binding. Each call here runs the matching change callback, which finds the field
            // already equal and only re-parents the collection.
            SetCurrentValue(BarSeries3DProperty, m_listBarSeries3D);
            SetCurrentValue(MeshModelsProperty, m_listMeshModels);
            SetCurrentValue(PointLineSeries3DProperty, m_listPointLineSeries3D);
            SetCurrentValue(PolygonsProperty, m_listPolygons);
            SetCurrentValue(RectanglesProperty, m_listRectangles);
            SetCurrentValue(SurfaceGridSeries3DProperty, m_listSurfaceGridSeries3D);
            SetCurrentValue(SurfaceMeshSeries3DProperty, m_listSurfaceMeshSeries3D);
            SetCurrentValue(WaterfallSeries3DProperty, m_listWaterfallSeries3D);
        }

        /// <summary>
        /// Builds the default primary X axis. The axis fields are set first and then copied into
        /// the axis's own dependency properties with SetCurrentValue, so GetValue and the internal
        /// fields agree. The final SetCurrentValue on this view re-enters XAxisPrimary3DChanged,
        /// which returns early because m_XAxisPrimary3D was assigned on the first line.
        /// </summary>
        private void CreateXAxisPrimary3D()
        {
            m_XAxisPrimary3D = new AxisX3D(this, true);
            // The axis title may be null, so each access to it is guarded.
            if (m_XAxisPrimary3D.m_title != null)
            {
                m_XAxisPrimary3D.m_title.m_strTitleText = "X Axis Top";
            }
                             
            m_XAxisPrimary3D.m_location = AxisXLocation3D.BottomFront;
            m_XAxisPrimary3D.m_orientationPlane = PlaneXAxis3D.XY;
            m_XAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_XAxisPrimary3D.m_bVisible = true;
            if (m_XAxisPrimary3D.m_title != null)
            {
                m_XAxisPrimary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_XAxisPrimary3D.m_title.m_strTitleText);
            }

            // Copies the field values into the axis properties. Without this step the properties
            // would report their registered defaults while the fields hold the values set above.
            m_XAxisPrimary3D.SetCurrentValue(AxisX3D.LocationProperty, m_XAxisPrimary3D.m_location);
            m_XAxisPrimary3D.SetCurrentValue(AxisX3D.OrientationProperty, m_XAxisPrimary3D.m_orientationPlane);
            m_XAxisPrimary3D.SetCurrentValue(AxisX3D.CornerAlignmentProperty, m_XAxisPrimary3D.m_alignment);
            m_XAxisPrimary3D.SetCurrentValue(AxisX3D.VisibleProperty, m_XAxisPrimary3D.m_bVisible);
            SetCurrentValue(XAxisPrimary3DProperty, m_XAxisPrimary3D);
        }

        /// <summary>
        /// Builds the secondary X axis at BottomBack, hidden by default. Only location and
        /// visibility are pushed to properties; orientation and alignment keep whatever the AxisX3D
        /// constructor set.
        /// </summary>
        private void CreateXAxisSecondary3D()
        {
            m_XAxisSecondary3D = new AxisX3D(this, false);
            if (m_XAxisSecondary3D.m_title != null)
            {
                m_XAxisSecondary3D.m_title.m_strTitleText = "X Axis Bottom";
            }
            m_XAxisSecondary3D.m_location = AxisXLocation3D.BottomBack;
            m_XAxisSecondary3D.m_bVisible = false;
            if (m_XAxisSecondary3D.m_title != null)
            {
                m_XAxisSecondary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_XAxisSecondary3D.m_title.m_strTitleText);
            }
            m_XAxisSecondary3D.SetCurrentValue(AxisX3D.LocationProperty, m_XAxisSecondary3D.m_location);
            m_XAxisSecondary3D.SetCurrentValue(AxisX3D.VisibleProperty, m_XAxisSecondary3D.m_bVisible);
            SetCurrentValue(XAxisSecondary3DProperty, m_XAxisSecondary3D);
        }

        /// <summary>
        /// Builds the visible primary Y axis at FrontLeft, using the same field-then-property
        /// sequence as the X axes.
        /// </summary>
        private void CreateYAxisPrimary3D()
        {
            m_YAxisPrimary3D = new AxisY3D(this, true);
            if (m_YAxisPrimary3D.m_title != null)
            {
                m_YAxisPrimary3D.m_title.m_strTitleText = "Y Axis Left";
            }
            m_YAxisPrimary3D.m_location = AxisYLocation3D.FrontLeft;
            m_YAxisPrimary3D.m_bVisible = true;
            if (m_YAxisPrimary3D.m_title != null)
            {
                m_YAxisPrimary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_YAxisPrimary3D.m_title.m_strTitleText);
            }

            m_YAxisPrimary3D.SetCurrentValue(AxisY3D.LocationProperty, m_YAxisPrimary3D.m_location);
            m_YAxisPrimary3D.SetCurrentValue(AxisY3D.VisibleProperty, m_YAxisPrimary3D.m_bVisible);
            this.SetCurrentValue(YAxisPrimary3DProperty, m_YAxisPrimary3D);
        }

        /// <summary>
        /// Builds the secondary Y axis at BackRight, hidden by default.
        /// </summary>
        private void CreateYAxisSecondary3D()
        {
            m_YAxisSecondary3D = new AxisY3D(this, false);
            if (m_YAxisSecondary3D.m_title != null)
            {
                m_YAxisSecondary3D.m_title.m_strTitleText = "Y Axis Right";
            }
            m_YAxisSecondary3D.m_location = AxisYLocation3D.BackRight;
            m_YAxisSecondary3D.m_bVisible = false;
            if (m_YAxisSecondary3D.m_title != null)
            {
                m_YAxisSecondary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_YAxisSecondary3D.m_title.m_strTitleText);
            }

            m_YAxisSecondary3D.SetCurrentValue(AxisY3D.LocationProperty, m_YAxisSecondary3D.m_location);
            m_YAxisSecondary3D.SetCurrentValue(AxisY3D.VisibleProperty, m_YAxisSecondary3D.m_bVisible);
            this.SetCurrentValue(YAxisSecondary3DProperty, m_YAxisSecondary3D);
        }

        /// <summary>
        /// Builds the visible primary Z axis at BottomRight, oriented in the XZ plane and aligned
        /// outside. These four settings are mirrored into the axis properties below.
        /// </summary>
        private void CreateZAxisPrimary3D()
        {
            m_ZAxisPrimary3D = new AxisZ3D(this, true);
            if (m_ZAxisPrimary3D.m_title != null)
            {
                m_ZAxisPrimary3D.m_title.m_strTitleText = "Z Axis";
            }
            m_ZAxisPrimary3D.m_location = AxisZLocation3D.BottomRight;
            m_ZAxisPrimary3D.m_orientationPlane = PlaneZAxis3D.XZ;
            m_ZAxisPrimary3D.m_alignment = AxisAlignment3D.Outside;
            m_ZAxisPrimary3D.m_bVisible = true;
            if (m_ZAxisPrimary3D.m_title != null)
            {
                m_ZAxisPrimary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_ZAxisPrimary3D.m_title.m_strTitleText);
            }
            m_ZAxisPrimary3D.SetCurrentValue(AxisZ3D.LocationProperty, m_ZAxisPrimary3D.m_location);
            m_ZAxisPrimary3D.SetCurrentValue(AxisZ3D.OrientationProperty, m_ZAxisPrimary3D.m_orientationPlane);
            m_ZAxisPrimary3D.SetCurrentValue(AxisZ3D.CornerAlignmentProperty, m_ZAxisPrimary3D.m_alignment);
            m_ZAxisPrimary3D.SetCurrentValue(AxisZ3D.VisibleProperty, m_ZAxisPrimary3D.m_bVisible);
            SetCurrentValue(ZAxisPrimary3DProperty, m_ZAxisPrimary3D);
        }

        /// <summary>
        /// Builds the secondary Z axis at BottomLeft, hidden by default.
        /// </summary>
        private void CreateZAxisSecondary3D()
        {
            m_ZAxisSecondary3D = new AxisZ3D(this, false);
            if (m_ZAxisSecondary3D.m_title != null)
            {
                m_ZAxisSecondary3D.m_title.m_strTitleText = "Z Axis";
            }
            m_ZAxisSecondary3D.m_location = AxisZLocation3D.BottomLeft;
            m_ZAxisSecondary3D.m_bVisible = false;
            if (m_ZAxisSecondary3D.m_title != null)
            {
                m_ZAxisSecondary3D.m_title.SetCurrentValue(TitleBase.TextProperty, m_ZAxisSecondary3D.m_title.m_strTitleText);
            }
            m_ZAxisSecondary3D.SetCurrentValue(AxisZ3D.LocationProperty, m_ZAxisSecondary3D.m_location);
            // m_orientationPlane is not assigned in this method, so the value copied to the
            // property is whatever the AxisZ3D constructor left in the field.
            m_ZAxisSecondary3D.SetCurrentValue(AxisZ3D.OrientationProperty, m_ZAxisSecondary3D.m_orientationPlane);
            m_ZAxisSecondary3D.SetCurrentValue(AxisZ3D.VisibleProperty, m_ZAxisSecondary3D.m_bVisible);
            SetCurrentValue(ZAxisSecondary3DProperty, m_ZAxisSecondary3D);
        }

        /// <summary>
        /// Creates default bar options owned by this view. SetCurrentValue re-enters
        /// BarViewOptionsChanged, which returns at its equality check, so no series draw data is
        /// freed from here.
        /// </summary>
        private void CreateBarViewOptions()
        {
            m_barViewOptions = new BarViewOptions3D(this);
            SetCurrentValue(BarViewOptionsProperty, m_barViewOptions);
        }

        /// <summary>
        /// Disposes any previous bottom wall before replacing it, and then appends the new wall to
        /// m_listWalls. The bottom wall is visible by default, with grid strips on both axes.
        /// </summary>
        private void CreateWallBottom()
        {
            if (m_wallBottom != null)
            {
                m_wallBottom.Dispose();
            }
            // The WallType passed here matches the slot, so SetBottomWall's normal assignment is
            // not involved in construction.
            m_wallBottom = new WallXZ(this, WallType.Bottom);
            m_wallBottom.m_bVisible = true;
            m_wallBottom.m_wallGridStrips = WallGridStripsAllowed3D.Both;
            m_wallBottom.SetCurrentValue(WallBase.VisibleProperty, m_wallBottom.m_bVisible);
            m_wallBottom.SetCurrentValue(WallXZ.GridStripsProperty, WallGridStripXZ.Both);
            SetCurrentValue(WallOnBottomProperty, m_wallBottom);
            m_listWalls.Add(m_wallBottom);
        }

        /// <summary>
        /// The top wall is created hidden, with grid strips on both axes, and is still registered
        /// in m_listWalls.
        /// </summary>
        private void CreateWallTop()
        {
            if (m_wallTop != null)
            {
                m_wallTop.Dispose();
            }
            m_wallTop = new WallXZ(this, WallType.Top);
            m_wallTop.m_bVisible = false;
            m_wallTop.m_wallGridStrips = WallGridStripsAllowed3D.Both;
            m_wallTop.SetCurrentValue(WallBase.VisibleProperty, m_wallTop.m_bVisible);
            m_wallTop.SetCurrentValue(WallXZ.GridStripsProperty, WallGridStripXZ.Both);
            SetCurrentValue(WallOnTopProperty, m_wallTop);
            m_listWalls.Add(m_wallTop);
        }

        /// <summary>
        /// The left wall is visible by default, and its GridStrips property is set to the Y value
        /// of WallGridStripYZ.
        /// </summary>
        private void CreateWallLeft()
        {
            if (m_wallLeft != null)
            {
                m_wallLeft.Dispose();
            }
            m_wallLeft = new WallYZ(this, WallType.Left);
            m_wallLeft.m_bVisible = true;
            m_wallLeft.m_wallGridStrips = WallGridStripsAllowed3D.X;
            m_wallLeft.SetCurrentValue(WallBase.VisibleProperty, m_wallLeft.m_bVisible);
            m_wallLeft.SetCurrentValue(WallYZ.GridStripsProperty, WallGridStripYZ.Y);
            SetCurrentValue(WallOnLeftProperty, m_wallLeft);
            m_listWalls.Add(m_wallLeft);
        }

        /// <summary>
        /// The right wall gets the same defaults as the left wall, but with type Right.
        /// </summary>
        private void CreateWallRight()
        {
            if (m_wallRight != null)
            {
                m_wallRight.Dispose();
            }
            m_wallRight = new WallYZ(this, WallType.Right);
            m_wallRight.m_bVisible = true;
            m_wallRight.m_wallGridStrips = WallGridStripsAllowed3D.X;
            m_wallRight.SetCurrentValue(WallBase.VisibleProperty, m_wallRight.m_bVisible);
            m_wallRight.SetCurrentValue(WallYZ.GridStripsProperty, WallGridStripYZ.Y);
            SetCurrentValue(WallOnRightProperty, m_wallRight);
            m_listWalls.Add(m_wallRight);
        }

        /// <summary>
        /// Builds the visible back wall. Its two grid strip colours are swapped, and only Y strips
        /// are enabled.
        /// </summary>
        private void CreateWallBack()
        {
            // Default to X Y
            if (m_wallBack != null)
            {
                m_wallBack.Dispose();
            }
            m_wallBack = new WallXY(this, WallType.Back);
            m_wallBack.m_bVisible = true;

            // Change grid strip colors
            System.Drawing.Color color = m_wallBack.m_colorWallGridDim1;
            // Swaps the two colours. Example: if the constructor set dim1 = A and dim2 = B, the
            // fields become dim1 = B and dim2 = A. The lines below then set the X strip property
            // to A (the new dim2) and the Y strip property to B (the new dim1).
            m_wallBack.m_colorWallGridDim1 = m_wallBack.m_colorWallGridDim2;
            m_wallBack.m_colorWallGridDim2 = color;
            m_wallBack.m_wallGridStrips = WallGridStripsAllowed3D.Y;
            m_wallBack.SetCurrentValue(WallBase.VisibleProperty, m_wallBack.m_bVisible);
            m_wallBack.SetCurrentValue(WallXY.GridStripColorXProperty, ConversionRoutines.ConvertToMediaColor(m_wallBack.m_colorWallGridDim2));
            m_wallBack.SetCurrentValue(WallXY.GridStripColorYProperty, ConversionRoutines.ConvertToMediaColor(m_wallBack.m_colorWallGridDim1));
            m_wallBack.SetCurrentValue(WallXY.GridStripsProperty, WallGridStripXY.Y);
            SetCurrentValue(WallOnBackProperty, m_wallBack);
            m_listWalls.Add(m_wallBack);
        }

        /// <summary>
        /// The first line reads m_wallBack, so the back wall must already exist. The value read is
        /// replaced a few lines later by the front wall's own colour, before the same swap as on
        /// the back wall.
        /// </summary>
        private void CreateWallFront()
        {
            // Default to X Y
            System.Drawing.Color color = m_wallBack.m_colorWallGridDim1;
            if (m_wallFront != null)
            {
                m_wallFront.Dispose();
            }
            m_wallFront = new WallXY(this, WallType.Front);
            m_wallFront.m_bVisible = true;

            // Change grid strip colors
            color = m_wallFront.m_colorWallGridDim1;
            m_wallFront.m_colorWallGridDim1 = m_wallFront.m_colorWallGridDim2;
            m_wallFront.m_colorWallGridDim2 = color;
            m_wallFront.m_wallGridStrips = WallGridStripsAllowed3D.Y;
            m_wallFront.SetCurrentValue(WallBase.VisibleProperty, m_wallFront.m_bVisible);
            m_wallFront.SetCurrentValue(WallXY.GridStripColorXProperty, ConversionRoutines.ConvertToMediaColor(m_wallFront.m_colorWallGridDim2));
            m_wallFront.SetCurrentValue(WallXY.GridStripColorYProperty, ConversionRoutines.ConvertToMediaColor(m_wallFront.m_colorWallGridDim1));
            m_wallFront.SetCurrentValue(WallXY.GridStripsProperty, WallGridStripXY.Y);
            SetCurrentValue(WallOnFrontProperty, m_wallFront);
            m_listWalls.Add(m_wallFront);
        }

        /// <summary>
        /// Disposes any earlier legend box and builds a visible one anchored at BottomRight, with a
        /// vertical column-span layout and an offset of -5 in both X and Y.
        /// </summary>
        private void CreateLegendBox3D()
        {
            if (m_legendBox3D != null)
            {
                m_legendBox3D.Dispose();
            }
            m_legendBox3D = new LegendBox3D(this);
            m_legendBox3D.m_position = LegendBoxPosition.BottomRight;
            m_legendBox3D.m_layout = LegendBoxLayout.VerticalColumnSpan;
            // The offset is written to the offset object's fields and then mirrored into its X and
            // Y properties, just as the axes are mirrored.
            m_legendBox3D.m_offset.m_iX = -5;
            m_legendBox3D.m_offset.m_iY = -5;
            m_legendBox3D.m_bVisible = true;

            m_legendBox3D.SetCurrentValue(LegendBoxBase.PositionProperty, m_legendBox3D.m_position);
            m_legendBox3D.SetCurrentValue(LegendBoxBase.LayoutProperty, m_legendBox3D.m_layout);
            m_legendBox3D.m_offset.SetCurrentValue(PointIntXY.XProperty, m_legendBox3D.m_offset.m_iX);
            m_legendBox3D.m_offset.SetCurrentValue(PointIntXY.YProperty, m_legendBox3D.m_offset.m_iY);
            m_legendBox3D.SetCurrentValue(LegendBoxBase.VisibleProperty, m_legendBox3D.m_bVisible);
            SetCurrentValue(LegendBoxProperty, m_legendBox3D);
        }

        #endregion

        #region IDisposable Members

        /// <summary>Free resources.</summary>
        public override void Dispose()
        {
            // The base view is disposed first, then each series listed by GetAll3DSeries, then the
            // mesh models, the six axes and the legend box.
            base.Dispose();

            List<SeriesBase3D> allSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in allSeries)
            {
                series.Dispose();
            }

            // Free meshmodels
            if (m_listMeshModels != null)
            {
                // Each mesh model releases its draw data before being disposed. The collection is
                // then cleared, so later loops over m_listMeshModels see no disposed models.
                foreach (var model in m_listMeshModels)
                {
                    model.FreeDrawData();
                    model.Dispose();
                }
                m_listMeshModels.Clear();
            }

            // The axis fields are null-checked here, even though the setters normally keep them
            // non-null.
            if (m_XAxisPrimary3D != null)
            {
                m_XAxisPrimary3D.Dispose();
            }

            if (m_XAxisSecondary3D != null)
            {
                m_XAxisSecondary3D.Dispose();
            }

            if (m_YAxisPrimary3D != null)
            {
                m_YAxisPrimary3D.Dispose();
            }

            if (m_YAxisSecondary3D != null)
            {
                m_YAxisSecondary3D.Dispose();
            }

            if (m_ZAxisPrimary3D != null)
            {
                m_ZAxisPrimary3D.Dispose();
            }

            if (m_ZAxisSecondary3D != null)
            {
                m_ZAxisSecondary3D.Dispose();
            }

            if (m_legendBox3D != null)
            {
                m_legendBox3D.Dispose();
            }
        }

        #endregion
        
        #region XAxisPrimary3D

        /// <summary>
        /// Sets new primary X axis for 3D view.
        /// </summary>
        /// <param name="axis">New X axis.</param>
        internal void SetXAxisPrimary3D(AxisX3D axis)
        {
            // Null is replaced through CreateXAxisPrimary3D, which assigns the field itself.
            // ResetAxes then calls FreeDrawData on all six axis fields without null checks, so
            // every axis slot must hold an axis; this replacement keeps that true for this slot.
            m_XAxisPrimary3D = axis;
            if (m_XAxisPrimary3D != null)
            {
                m_XAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                CreateXAxisPrimary3D();
            }

            ResetAxes();
        }

        #endregion

        #region XAxisSecondary3D

        /// <summary>
        /// Sets new secondary X axis for 3D view.
        /// </summary>
        /// <param name="axis">New secondary X axis</param>
        internal void SetXAxisSecondary3D(AxisX3D axis)
        {
            // Adopts the axis or builds a hidden default, and then frees the cached drawing of all
            // six axes.
            m_XAxisSecondary3D = axis;
            if (m_XAxisSecondary3D != null)
            {
                m_XAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                CreateXAxisSecondary3D();
            }

            ResetAxes();
        }

        #endregion

        #region YAxisPrimary3D

        /// <summary>
        /// Sets new primary Y axis for 3D view.
        /// </summary>
        /// <param name="axis">New Y axis.</param>
        internal void SetYAxisPrimary3D(AxisY3D axis)
        {
            // A non-null axis is re-parented so that its owner is this view. A null axis is
            // swapped for a fresh default primary Y axis.
            m_YAxisPrimary3D = axis;
            if (m_YAxisPrimary3D != null)
            {
                m_YAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateYAxisPrimary3D();
            }

            ResetAxes();
        }

        #endregion

        #region YAxisSecondary3D

        /// <summary>
        /// Sets new secondary Y axis for 3D view.
        /// </summary>
        /// <param name="axis">New secondary Y axis.</param>
        internal void SetYAxisSecondary3D(AxisY3D axis)
        {
            // Same flow for the secondary Y axis. ResetAxes runs in both branches.
            m_YAxisSecondary3D = axis;
            if (m_YAxisSecondary3D != null)
            {
                m_YAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                CreateYAxisSecondary3D();
            }

            ResetAxes();
        }

        #endregion

        #region ZAxisPrimary3D

        /// <summary>
        /// Sets new primary Z axis for 3D view.
        /// </summary>
        /// <param name="axis">New Z axis.</param>
        internal void SetZAxisPrimary3D(AxisZ3D axis)
        {
            // Same flow for the primary Z axis. When the axis is created by the helper, the
            // helper's own SetCurrentValue has already synchronised the dependency property.
            m_ZAxisPrimary3D = axis;
            if (m_ZAxisPrimary3D != null)
            {
                m_ZAxisPrimary3D.SetSubNodeOwners(this);
            }
            else
            {
                CreateZAxisPrimary3D();
            }

            ResetAxes();
        }

        #endregion

        #region ZAxisSecondary3D

        /// <summary>
        /// Sets new secondary Z axis for 3D view.
        /// </summary>
        /// <param name="axis">New secondary Z axis.</param>
        internal void SetZAxisSecondary3D(AxisZ3D axis)
        {
            // Same flow for the secondary Z axis.
            m_ZAxisSecondary3D = axis;
            if (m_ZAxisSecondary3D != null)
            {
                m_ZAxisSecondary3D.SetSubNodeOwners(this);
            }
            else
            {
                CreateZAxisSecondary3D();
            }

            ResetAxes();
        }

        #endregion

        #region LeftWall

        /// <summary>
        /// Sets left wall for 3D view.
        /// </summary>
        /// <param name="wall">New left wall.</param>
        internal void SetLeftWall(WallYZ wall)
        {
            // Assigns the wall and, if it is non-null, forces its type and outward normal so that
            // a WallYZ supplied from elsewhere always behaves as the left wall. The normal points
            // along negative X.
            m_wallLeft = wall;
            if (m_wallLeft != null)
            {
                m_wallLeft.m_wallType = WallType.Left;
                m_wallLeft.m_normal.X = -1;
                m_wallLeft.m_normal.Y = 0;
                m_wallLeft.m_normal.Z = 0;
                m_wallLeft.SetSubNodeOwners(this);
            }

            // Depth sorting is marked dirty in every case, including when the wall is cleared.
            m_bSortingDirty = true;
        }

        #endregion

        #region RightWall

        /// <summary>
        /// Sets right wall for 3D view.
        /// </summary>
        /// <param name="wall">New right wall</param>
        internal void SetRightWall(WallYZ wall)
        {
            // A right wall faces positive X. The normal is written component by component into the
            // wall's m_normal.
            m_wallRight = wall;
            if (m_wallRight != null)
            {
                m_wallRight.m_wallType = WallType.Right;
                m_wallRight.m_normal.X = 1;
                m_wallRight.m_normal.Y = 0;
                m_wallRight.m_normal.Z = 0;
                m_wallRight.SetSubNodeOwners(this);
            }

            m_bSortingDirty = true;
        }

        #endregion

        #region BackWall

        /// <summary>
        /// Sets back wall for 3D view.
        /// </summary>
        /// <param name="wall">New back wall.</param>
        internal void SetBackWall(WallXY wall)
        {
            // The back wall gets normal (0, 0, 1) and the front wall gets (0, 0, -1), so the two
            // XY walls face away from each other along Z.
            m_wallBack = wall;
            if (m_wallBack != null)
            {
                m_wallBack.m_wallType = WallType.Back;
                m_wallBack.m_normal.X = 0;
                m_wallBack.m_normal.Y = 0;
                m_wallBack.m_normal.Z = 1;
                m_wallBack.SetSubNodeOwners(this);
            }

            m_bSortingDirty = true;
        }

        #endregion

        #region FrontWall

        /// <summary>
        /// Sets front wall for 3D view.
        /// </summary>
        /// <param name="wall">New front wall.</param>
        internal void SetFrontWall(WallXY wall)
        {
            // Forces the type to Front and the normal to negative Z, then re-parents the wall.
            m_wallFront = wall;
            if (m_wallFront != null)
            {
                m_wallFront.m_wallType = WallType.Front;
                m_wallFront.m_normal.X = 0;
                m_wallFront.m_normal.Y = 0;
                m_wallFront.m_normal.Z = -1;
                m_wallFront.SetSubNodeOwners(this);
            }

            m_bSortingDirty = true;
        }

        #endregion

        #region TopWall

        /// <summary>
        /// Sets top wall for 3D view.
        /// </summary>
        /// <param name="wall">New top wall.</param>
        internal void SetTopWall(WallXZ wall)
        {
            // The top wall faces positive Y.
            m_wallTop = wall;
            if (m_wallTop != null)
            {
                m_wallTop.m_wallType = WallType.Top;
                m_wallTop.m_normal.X = 0;
                m_wallTop.m_normal.Y = 1;
                m_wallTop.m_normal.Z = 0;
                m_wallTop.SetSubNodeOwners(this);
            }

            m_bSortingDirty = true;
        }

        #endregion

        #region BottomWall

        /// <summary>
        /// Sets bottom wall for 3D view.
        /// </summary>
        /// <param name="wall">New bottom wall</param>
        internal void SetBottomWall(WallXZ wall)
        {
            // The bottom wall faces negative Y. With the other five setters, each wall slot has a
            // fixed normal whatever instance is assigned.
            m_wallBottom = wall;
            if (m_wallBottom != null)
            {
                m_wallBottom.m_wallType = WallType.Bottom;
                m_wallBottom.m_normal.X = 0;
                m_wallBottom.m_normal.Y = -1;
                m_wallBottom.m_normal.Z = 0;
                m_wallBottom.SetSubNodeOwners(this);
            }

            m_bSortingDirty = true;
        }

        #endregion

        #region Bar view options
        /// <summary>
        /// Sets bar view options.
        /// </summary>
        /// <param name="newBarViewOptions">New bar view options</param>
        internal void SetBarViewOptions(BarViewOptions3D newBarViewOptions)
        {
            // A null value is replaced with a new default through CreateBarViewOptions, so
            // m_barViewOptions is non-null after this method.
            m_barViewOptions = newBarViewOptions;

            if (m_barViewOptions != null)
            {
                m_barViewOptions.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateBarViewOptions();
            }
        }

        #endregion

        #region LegendBox
        /// <summary>
        /// Sets legend box for 3D view.
        /// </summary>
        /// <param name="legendBox">New legend box.</param>
        internal void SetLegendBox3D(LegendBox3D legendBox)
        {
            // Unlike the axes and bar options, a null legend box is kept as null.
            m_legendBox3D = legendBox;
            if (m_legendBox3D != null)
            {
                m_legendBox3D.SetSubNodeOwners(this);
            }
        }

        #endregion

        #region Axis dependent search functions

        /// <summary>Gets 3D axes.</summary>
        public List<Axis3DBase> GetAxes()
        {
            // Returns six entries in this fixed order: X primary, X secondary, Y primary, Y
            // secondary, Z primary, Z secondary. GetNearestMouseClickedItem hit-tests the axes in
            // this order, and the setters keep every entry non-null.
            List<Axis3DBase> listAxes = new List<Axis3DBase>();

            listAxes.Add(m_XAxisPrimary3D);
            listAxes.Add(m_XAxisSecondary3D);
            listAxes.Add(m_YAxisPrimary3D);
            listAxes.Add(m_YAxisSecondary3D);
            listAxes.Add(m_ZAxisPrimary3D);
            listAxes.Add(m_ZAxisSecondary3D);

            return listAxes;
        }

        /// <summary>Gets all 3D series in all 3D charts in specified Arction.WPF.LightningChartUltimate.</summary>
        /// <remarks>Function searches for series only in first render pass.</remarks>
        public List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> GetAll3DSeries()
        {
            // Builds the list in rendering order: grid and mesh series set to BeforeWater, then
            // all waterfall series, then all point-line series, then grid and mesh series set to
            // AfterPointLineSeries, and finally all bar series. Example: a BeforeWater grid, a
            // point-line, an AfterPointLineSeries mesh and a bar give [grid, point-line, mesh,
            // bar]. Only these two rendering order values are collected for surface series.
            List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> chartSeries = new List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D>();

            // Find all series that are rendered before everything else
            // Surface grid series
            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                {
                    // First pass over the grid series: only BeforeWater series are taken here;
                    // AfterPointLineSeries series are picked up in the second pass further down.
                    if (series.m_renderingOrder == SurfaceRenderingOrder.BeforeWater)
                    {
                        chartSeries.Add(series);
                    }
                }
            }

            // Surface mesh series
            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                {
                    if (series.m_renderingOrder == SurfaceRenderingOrder.BeforeWater)
                    {
                        chartSeries.Add(series);
                    }
                }
            }

            // WaterfallSeries3D are rendered after other surface series but before all other series.
            if (m_listWaterfallSeries3D != null)
            {
                // Waterfall series are added unconditionally and come after the BeforeWater
                // surface series.
                foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
                {
                    chartSeries.Add(series);
                }
            }

            // All visuals are rendered before drawing any Point line series
            if (m_listPointLineSeries3D != null)
            {
                foreach (PointLineSeries3D series in m_listPointLineSeries3D)
                {
                     chartSeries.Add(series);
                }
            }

            // Surface series rendered after point line series
            // Surface grid series
            if (m_listSurfaceGridSeries3D != null)
            {
                foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
                {
                    // Second pass over the grid series. Scanning the same collection twice keeps
                    // each series in exactly one of the two positions.
                    if (series.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries)
                    {
                        chartSeries.Add(series);
                    }
                }
            }

            // Surface mesh series
            if (m_listSurfaceMeshSeries3D != null)
            {
                foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
                {
                    if (series.m_renderingOrder == SurfaceRenderingOrder.AfterPointLineSeries)
                    {
                        chartSeries.Add(series);
                    }
                }
            }

            // Bar series
            if (m_listBarSeries3D != null)
            {
                // Bar series come last. The legend box mouse handlers walk this same list, so the
                // list order is also the order in which legend entries are hit-tested.
                foreach (BarSeries3D series in m_listBarSeries3D)
                {
                    chartSeries.Add(series);
                }
            }

            return chartSeries;
        }

        /// <summary>Gets all 3D series but Surface series in all 3D charts in specified Arction.WPF.LightningChartUltimate.</summary>
        /// <remarks>Function searches for series only in first render pass.</remarks>
        public List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> GetAllBut3DSurfaceSeries()
        {
            // Returns the point-line series followed by the bar series. Unlike GetAll3DSeries,
            // this method has no null checks, so it relies on the collection callbacks having kept
            // these fields non-null.
            List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> chartSeries = new List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D>();

            // All visuals are rendered before drawing any Point line series
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                chartSeries.Add(series);
            }
            
            // Bar series
            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                chartSeries.Add(series);
            }
            return chartSeries;
        }

        /// <summary>Gets all 3D surface series from all 3D charts in specified Arction.WPF.LightningChartUltimate.</summary>
        /// <remarks>Function searches for series only in first render pass.</remarks>
        public List<SurfaceSeries3DBase> GetAll3DSurfaceSeries()
        {
            // Returns waterfall, then grid, then mesh series, without filtering on rendering
            // order, so it includes surface series that GetAll3DSeries would leave out.
            List<SurfaceSeries3DBase> chartSeries = new List<SurfaceSeries3DBase>();

            foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
            {
                chartSeries.Add(series);
            }

            foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
            {
                 chartSeries.Add(series);
            }

            foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
            {
                chartSeries.Add(series);
            }
            return chartSeries;
        }

        /// <summary>Gets all 3D bar series of the view.</summary>
        internal List<BarSeries3D> GetAllBarSeries3DInChart()
        {
            // Copies the bar series into a new list, so callers can change the list without
            // touching the observable collection.
            List<BarSeries3D> chartSeries = new List<BarSeries3D>();

            foreach (BarSeries3D series in this.m_listBarSeries3D)
            {
                chartSeries.Add(series);
            }
            return chartSeries;
        }

        /// <summary>Gets all mesh models of the view.</summary>
        internal List<MeshModel> GetAllMeshModelsInChart()
        {
            // Copies the mesh models into a new list, with the same reason as the bar series copy.
            List<MeshModel> models = new List<MeshModel>();

            foreach (MeshModel model in m_listMeshModels)
            {
                 models.Add(model);
            }
            return models;
        }

        #endregion

        /// <summary>
        /// Frees draw data of all series and annotations.
        /// </summary>
        internal void ForceBarSeriesSort()
        {
            // Frees the draw data of every series in GetAll3DSeries and of every annotation. Bar
            // options changes, dimension changes and series count changes in SetSubNodeOwners all
            // call this method.
            List<SeriesBase3D> allSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in allSeries)
            {
                series.FreeDrawData();
            }

            FreeAnnotationsDrawData();
        }
         

        /// <summary>
        /// Frees draw data of bar series.
        /// </summary>
        internal void ForceBarSort()
        {
            // Frees the draw data of bar series only, so the other series kinds keep their cached
            // data.
            List<BarSeries3D> allSeries = GetAllBarSeries3DInChart();
            foreach (BarSeries3D series in allSeries)
            {
                series.FreeDrawData();
            }
        }

        /// <summary>
        /// Frees draw data of mesh models.
        /// </summary>
        internal void ForceMeshModelSort()
        {
            // Frees the cached draw data of each mesh model, so it is rebuilt on the next render.
            // Dimension changes in ChildPropertyChanged call this method.
            foreach (MeshModel model in m_listMeshModels)
            {
                model.FreeDrawData();
            }
        }

        /// <summary>
        /// Forces mesh models to rebuild their models.
        /// </summary>
        internal void ForceMeshModelsToRebuild()
        {
            // Asks each mesh model to rebuild its model, which goes further than freeing draw
            // data.
            foreach (MeshModel model in m_listMeshModels)
            {
                model.RebuildModel();
            }
        }

        /// <summary>
        /// Forces series to free their legend data.
        /// </summary>
        internal void ForceSeriesRegeneratesCache()
        {
            // Frees the legend data of every series from GetAll3DSeries. ChildPropertyChanged
            // calls this when a legend box or series title changes and the legend is visible.
            List<SeriesBase3D> allSeries = GetAll3DSeries();

            foreach (SeriesBase3D series in allSeries)
            {
                series.FreeLegendData();
            }
        }

        /// <summary>
        /// Forces polygons to rebuild draw data
        /// </summary>
        internal void ForceAnnotationsRegeneratesCache()
        {
            // Despite the annotation wording, only polygon draw data is freed here.
            foreach (Polygon3D polygon in this.m_listPolygons)
            {
                polygon.FreeDrawData();
            }
        }


        /// <summary>
        /// Collects the series whose m_bIncludeInAutoFit is set, in the order point-line, bar,
        /// grid, mesh, waterfall. The base view uses this list when it fits the view to its data.
        /// </summary>
        internal override List<SeriesBase3D> GetAllSeriesWhichAffectOnDimensions()
        {
            // The capacity of 10 is only a starting size; the list grows as needed.
            List<SeriesBase3D> series = new List<SeriesBase3D>(10);
            foreach (PointLineSeries3D chart in m_listPointLineSeries3D)
            {
                if (chart.m_bIncludeInAutoFit)
                {
                    series.Add(chart);
                }
            }

            foreach (BarSeries3D chart in m_listBarSeries3D)
            {
                if (chart.m_bIncludeInAutoFit)
                {
                    series.Add(chart);
                }
            }

            foreach (SurfaceGridSeries3D chart in m_listSurfaceGridSeries3D)
            {
                if (chart.m_bIncludeInAutoFit)
                {
                    series.Add(chart);
                }
            }

            foreach (SurfaceMeshSeries3D chart in m_listSurfaceMeshSeries3D)
            {
                if (chart.m_bIncludeInAutoFit)
                {
                    series.Add(chart);
                }
            }

            foreach (WaterfallSeries3D chart in m_listWaterfallSeries3D)
            {
                if (chart.m_bIncludeInAutoFit)
                {
                    series.Add(chart);
                }
            }

            return series;
        }



        /// <summary>
        /// Returns at once when there is no annotation collection. Otherwise it frees each
        /// annotation's draw data so positions are recomputed on the next render.
        /// </summary>
        protected override void FreeAnnotationsDrawData()
        {
            if (m_listAnnotations == null)
            {
                return;
            }
            foreach (Arction.WPF.LightningChartUltimate.Annotations.Annotation3D annotation in m_listAnnotations)
            {
                annotation.FreeDrawData();
            }
        }


        /// <summary>
        /// Frees draw data of point line series when clipping changes.
        /// </summary>
        internal void OnClipContentChanged()
        {
            // Only point-line series are refreshed when clipping toggles.
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                series.FreeDrawData();
            }
        }

        /// <summary>Returns list of series of the axis.</summary>
        public List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> Get3DSeriesOfAxis(Axis3DBase axis)
        {
            // Collects the series that use the given axis as their X, Y or Z axis, comparing by
            // reference. A series that has no owner yet is attached to this view first, so its
            // axes can be resolved before the comparison.
            List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D> chartSeries = new List<Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D>();

            foreach (SurfaceGridSeries3D series in m_listSurfaceGridSeries3D)
            {
                if (series.m_owner == null)
                {
                    series.SetSubNodeOwners(this);
                }
                // For grid series only, missing axes are also resolved through CheckAxes before
                // the comparison.
                if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
                {
                    series.CheckAxes();
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    chartSeries.Add(series);
                }
            }

            // Surface mesh series
            foreach (SurfaceMeshSeries3D series in m_listSurfaceMeshSeries3D)
            {
                if (series.m_owner == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    chartSeries.Add(series);
                }
            }

            // WaterfallSeries3D
            foreach (WaterfallSeries3D series in m_listWaterfallSeries3D)
            {
                if (series.m_owner == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    chartSeries.Add(series);
                }
            }

            // Point line series
            foreach (PointLineSeries3D series in m_listPointLineSeries3D)
            {
                if (series.m_owner == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    chartSeries.Add(series);
                }
            }

            // Bar series
            foreach (BarSeries3D series in m_listBarSeries3D)
            {
                if (series.m_owner == null)
                {
                    series.SetSubNodeOwners(this);
                }
                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis)
                {
                    chartSeries.Add(series);
                }
            }
            return chartSeries;
        }

        /// <summary>
        /// Forces axis and its child objects caches to be rebuild.
        /// </summary>
        /// <param name="axis">3D axis to rebuild.</param>
        private void ForceAxisCacheRebuild(Axis3DBase axis)
        {
            // Frees cached drawing for everything bound to the changed axis: each of its series,
            // surface visuals when the axis is a Y axis, and any annotation that references the
            // axis.
            List<SeriesBase3D> seriesList = Get3DSeriesOfAxis(axis);

            foreach (SeriesBase3D series in seriesList)
            {
                // A series with an unresolved axis is re-parented, which lets it pick its axes
                // before the comparison below.
                if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
                {
                    series.SetSubNodeOwners(this);
                }

                if (series.m_axisX3D == axis || series.m_axisY3D == axis || series.m_axisZ3D == axis) 
                    series.FreeDrawData();

                // For a Y axis change, surface series also drop their cached visual on top of
                // their draw data.
                if (series is SurfaceSeries3DBase && axis.m_dimension == AxisDimension3D.Y)
                {
                    ((SurfaceSeries3DBase)series).ResetCachedVisual();
                }
            }

            // Annotations are not returned by Get3DSeriesOfAxis, so they are scanned here with the
            // same re-parent-then-compare steps.
            foreach (Arction.WPF.LightningChartUltimate.Annotations.Annotation3D annotation in m_listAnnotations)
            {
                if (annotation.m_axisX3D == null || annotation.m_axisY3D == null || annotation.m_axisZ3D == null)
                {
                    annotation.SetSubNodeOwners(this);
                }

                if (annotation.m_axisX3D == axis || annotation.m_axisY3D == axis || annotation.m_axisZ3D == axis) 
                    annotation.FreeDrawData();
            }
        }

        /// <summary>
        /// Forces the grid walls of the axis to be rebuild.
        /// </summary>
        /// <param name="axis">3D axis to rebuild.</param>
        private void ForceAxisCacheRebuildForGridStrips(Axis3DBase axis)
        {
            // The axis reports which walls draw its grid strips, and only those walls free their
            // cached drawing.
            List<WallBase> wallList = axis.GetGridWalls();

            foreach (WallBase wall in wallList)
            {
                wall.FreeDrawData();
            }
        }

        /// <summary>
        /// Transforms from axis X, Y, Z to transformed 3D space.
        /// </summary>
        /// <param name="x">X coord</param>
        /// <param name="y">Y coord</param>
        /// <param name="z">Z coord</param>
        /// <param name="series">Series that the coord belongs to.</param>
        /// <returns>3D world space scene coordinates.</returns>
        internal SharpDX.Vector3 TransformSeriesPointTo3D(double x, double y, double z, SeriesBase3D series)
        {
            // Returns the origin (0, 0, 0) when any of the series' axes is unresolved, instead of
            // transforming with a missing axis.
            if (series.m_axisX3D == null || series.m_axisY3D == null || series.m_axisZ3D == null)
            {
                return new SharpDX.Vector3(0, 0, 0);
            }

            // Point3DToCoordW is not declared in this class. It receives the three axes of the
            // series, so each value is scaled by its own axis.
            return Point3DToCoordW(x, y, z, series.m_axisX3D, series.m_axisY3D, series.m_axisZ3D);
        }

        /// <summary>
        /// Transprofms series value (x, y ,z) to 3D world coordinates with transformed dimensions used.
        /// </summary>
        /// <param name="series">Series which value is transformed.</param>
        /// <param name="x">X value of the series.</param>
        /// <param name="y">Y value of the series.</param>
        /// <param name="z">Z value of the series.</param>
        /// <returns>PointDouble3D struct.</returns>
        public PointDouble3D ConvertSeriesValueTo3DWorldCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Maps each series value to world space through the series' axis on that dimension,
            // using the matching view dimension as the axis length. All three axes of the series
            // must be set, because there is no null fallback here.
            return new PointDouble3D(series.m_axisX3D.TransformValueToCoord(x, m_dimensions.m_fX),
                series.m_axisY3D.TransformValueToCoord(y, m_dimensions.m_fY),
                series.m_axisZ3D.TransformValueToCoord(z, m_dimensions.m_fZ));
        }


        /// <summary>
        /// Transprofms 3D world coordinates with transformed dimensions to series value (x, y ,z).
        /// </summary>
        /// <param name="series">Series which value is transformed.</param>
        /// <param name="x">X coordinate of the transformed dimensions view.</param>
        /// <param name="y">y coordinate of the transformed dimensions view.</param>
        /// <param name="z">z coordinate of the transformed dimensions view.</param>
        /// <returns>PointDouble3D struct.</returns>
        public PointDouble3D Convert3DWorldCoordToSeriesValue(SeriesBase3D series, double x, double y, double z)
        {
            // Inverse of ConvertSeriesValueTo3DWorldCoord: world coordinates are mapped back
            // through the same three axes and view dimensions.
            return new PointDouble3D(series.m_axisX3D.TransformCoordToValue(x, m_dimensions.m_fX),
                series.m_axisY3D.TransformCoordToValue(y, m_dimensions.m_fY),
                series.m_axisZ3D.TransformCoordToValue(z, m_dimensions.m_fZ));
        }

        /// <summary>
        /// Transprofms series value ranges to 3D world coordinate ranges with transformed dimensions used.
        /// </summary>
        /// <param name="series">Series which value is transformed.</param>
        /// <param name="xValueRange">X value range of the series.</param>
        /// <param name="yValueRange">Y value range of the series.</param>
        /// <param name="zValueRange">Z value range of the series.</param>
        /// <returns>PointDouble3D struct.</returns>
        public PointDouble3D ConvertSeriesValueRangesTo3DWorldRanges(SeriesBase3D series, double xValueRange, double yValueRange, double zValueRange)
        {
            // Logarithmic axes are rejected because the world length of a value span depends on
            // where the span sits on a log axis, and this method measures spans centred at zero.
            if (series.m_axisX3D.m_scaleType == ScaleType.Logarithmic || series.m_axisY3D.m_scaleType == ScaleType.Logarithmic || series.m_axisZ3D.m_scaleType == ScaleType.Logarithmic)
            {
                throw new Exception("This function can not be used with logarithmic axes.");
            }

            // Converts a span centred on value zero and takes the absolute coordinate difference.
            // Example with the linear mapping used in ArrayTransformDataProcess: an axis of 0 to
            // 10 drawn 100 wide and an X span of 5 give coordinates -75 and -25, so the world
            // width is 50.
            PointDouble3D coordMin = ConvertSeriesValueTo3DWorldCoord(series, -xValueRange / 2.0, -yValueRange / 2.0, -zValueRange / 2.0);
            PointDouble3D coordMax = ConvertSeriesValueTo3DWorldCoord(series, +xValueRange / 2.0, +yValueRange / 2.0, +zValueRange / 2.0);

            return new PointDouble3D(Math.Abs(coordMin.X - coordMax.X), Math.Abs(coordMin.Y - coordMax.Y), Math.Abs(coordMin.Z - coordMax.Z));
        }


        /// <summary>
        /// Transforms series Value (x, y, z) to screen coordinates with transformed dimensions used.
        /// </summary>
        /// <param name="series">Series which value is transformed.</param>
        /// <param name="x">X value of the series.</param>
        /// <param name="y">Y value of the series.</param>
        /// <param name="z">z value of the series.</param>
        /// <returns>Point3D.</returns>
        public PointInt ConvertSeriesValueToScreenCoord(SeriesBase3D series, double x, double y, double z)
        {
            // Builds the world point from the series axes and projects it with the camera's
            // view-projection matrix, which gives normalised device coordinates in the range -1 to
            // 1.
            SharpDX.Vector3 vCoordW = new SharpDX.Vector3(series.m_axisX3D.TransformValueToCoord(x, m_dimensions.m_fX), series.m_axisY3D.TransformValueToCoord(y, m_dimensions.m_fY), series.m_axisZ3D.TransformValueToCoord(z, m_dimensions.m_fZ));
            SharpDX.Vector3 vTransfPr = SharpDX.Vector3.TransformCoordinate(vCoordW, 
                m_camera.ViewProjectionMatrix);
            // Maps device coordinates to pixels, with Y flipped because screen Y grows downwards.
            // Example with an 800 by 600 render area: device (0.5, 0.5) gives (400 * 0.5 + 400,
            // 300 - 0.5 * 300) = (600, 150), and device (-1, 1) gives the top-left pixel (0, 0).
            return new PointInt(MathRoutines.RoundToInt(m_owner.RenderAreaWidth / 2f * vTransfPr.X + (m_owner.RenderAreaWidth / 2f)), MathRoutines.RoundToInt((m_owner.RenderAreaHeight / 2f) - (vTransfPr.Y * m_owner.RenderAreaHeight / 2f)));
        }




        /// <summary>
        /// Runs on its own MTA thread because WaitHandle.WaitAll with more than one handle is not
        /// supported on an STA thread. The UI thread can then wait for the thread pool work by
        /// joining this thread.
        /// </summary>
        private void ArrayThreadPoolProcessEndWait(Object args)
        {
            System.Threading.ManualResetEvent[] events = args as System.Threading.ManualResetEvent[];
            System.Threading.WaitHandle.WaitAll(events);
        }

        #region 3DPatch

        /// <summary>Converts surfacepoints array into Vector3 array, </summary>   
        internal SharpDX.Vector3[][] ArrayTransformPoint(SurfacePoint[,] arrMesh, SeriesBase3D series)
        {
            // Without an owner chart there is no thread count, so nothing is converted and null is
            // returned.
            if (m_owner == null)
            {
                return null;
            }

            Axis3DBase axisX = series.m_axisX3D;
            Axis3DBase axisY = series.m_axisY3D;
            Axis3DBase axisZ = series.m_axisZ3D;

            double axisMulX = 0.0f;
            double axisMulY = 0.0f;
            double axisMulZ = 0.0f;

            // The value-to-coordinate multiplier is the axis length divided by the value span. A
            // zero span leaves the multiplier at 0, so every point collapses onto one end of the
            // axis instead of dividing by zero.
            if ((axisX.m_dMaximum - axisX.m_dMinimum) != 0.0)
            {
                axisMulX = m_dimensions.m_fX / (axisX.m_dMaximum - axisX.m_dMinimum);
            }
            if ((axisY.m_dMaximum - axisY.m_dMinimum) != 0.0)
            {
                axisMulY = m_dimensions.m_fY / (axisY.m_dMaximum - axisY.m_dMinimum);
            }
            if ((axisZ.m_dMaximum - axisZ.m_dMinimum) != 0.0)
            {
                axisMulZ = m_dimensions.m_fZ / (axisZ.m_dMaximum - axisZ.m_dMinimum);
            }

            // The first array dimension is split among threads; each task converts whole rows of
            // leng2 points.
            int leng1 = arrMesh.GetLength(0);
            int leng2 = arrMesh.GetLength(1);

            // taking advantage of multiple core architecture by dividing the calculation to threads
            int numThreads = this.m_owner.GetNumberOfThreads();
            // Splits the rows into contiguous blocks, one per thread. The number of blocks
            // returned, not the requested thread count, decides how many workers are started.
            ArrayProcessThreadInfo[] array = ChartTools.DivideArrayForThreads(leng1, numThreads);
            int threadCount = array.Length;

            ArrayTransformDataForThread[] threadParams = new ArrayTransformDataForThread[threadCount];
            System.Threading.Thread[] threadArray = new System.Threading.Thread[threadCount];

            // Each worker writes only its own rows of this array, rows startInd up to startInd +
            // count - 1, so no locking is needed when the rows are filled.
            SharpDX.Vector3[][] tempArr = new SharpDX.Vector3[leng1][];
            bool bUseThreadPool = m_owner.m_renderOptions.m_bUseThreadPool;

            System.Threading.ManualResetEvent[] threadPoolEvents = null;
            System.Threading.Thread endWaitThread = null;
            // In thread pool mode, each work item gets a ManualResetEvent that it sets when
            // finished, and one extra thread waits on all the events.
            if (bUseThreadPool)
            {
                threadPoolEvents = new System.Threading.ManualResetEvent[threadCount];
                for (int i = 0; i < threadCount; i++)
                {
                    threadPoolEvents[i] = new System.Threading.ManualResetEvent(false);
                }

                endWaitThread = new System.Threading.Thread(ArrayThreadPoolProcessEndWait);
                endWaitThread.Name = "LightningChart .NET 3D ArrayThreadPoolProcessEndWaitThread";
                // Sets the MTA state required by WaitHandle.WaitAll, which
                // ArrayThreadPoolProcessEndWait calls.
                endWaitThread.SetApartmentState(System.Threading.ApartmentState.MTA);
                endWaitThread.Start(threadPoolEvents);
            }

            // Divide array for threads
            for (int i = 0; i < threadCount; i++)
            {
                // Every worker gets its own parameter struct. The struct is boxed when it is
                // passed as object, but the mesh, axes and output array inside it are references
                // shared by all workers.
                ArrayTransformDataForThread dat = new ArrayTransformDataForThread();
                dat.mesh = arrMesh;
                dat.axisX3D = axisX;
                dat.axisY3D = axisY;
                dat.axisZ3D = axisZ;
                dat.divX = axisMulX;
                dat.divY = axisMulY;
                dat.divZ = axisMulZ;
                dat.axisWidth = m_dimensions.m_fX;
                dat.axisHeight = m_dimensions.m_fY;
                dat.axisDepth = m_dimensions.m_fZ;
                dat.startInd = array[i].StartIndex;
                dat.count = array[i].Count;
                dat.leng2 = leng2;
                dat.arrPatch = tempArr;

                threadParams[i] = dat;

                // In thread pool mode the worker signals its event. In dedicated thread mode the
                // event is null and the caller joins the thread instead.
                if (bUseThreadPool)
                {
                    dat.finished = threadPoolEvents[i];
                    System.Threading.ThreadPool.QueueUserWorkItem(ArrayTransformDataProcess, dat);
                }
                else
                {
                    dat.finished = null;

                    System.Threading.ParameterizedThreadStart ts = new System.Threading.ParameterizedThreadStart(ArrayTransformDataProcess);
                    System.Threading.Thread th = new System.Threading.Thread(ts);
                    th.Name = "LightningChart .NET 3D SurfacePointTransform Thread";
                    threadArray[i] = th;
                    th.Start(dat);
                }
            }

            // Both branches block until all rows are written, so tempArr is complete when it is
            // returned.
            if (bUseThreadPool)
            {
                endWaitThread.Join();
            }
            else
            {
                // Wait threads to finish
                for (int i = 0; i < threadCount; i++)
                {
                    threadArray[i].Join();
                }
            }

            return tempArr;  
        }

        /// <summary>Thread process for transforming surfacepoint array into Vector3 array.</summary>
        private void ArrayTransformDataProcess(Object args)
        {
            // Converts rows startInd to startInd + count - 1 of the surface point grid into world
            // coordinates. Axis limits, reversal and scale type are copied into locals once,
            // before the loops, so they are not read again for each point.
            ArrayTransformDataForThread dat = (ArrayTransformDataForThread)args;

            SurfacePoint[,] arrMesh = dat.mesh;
            Axis3DBase axisX3D = dat.axisX3D;
            Axis3DBase axisY3D = dat.axisY3D;
            Axis3DBase axisZ3D = dat.axisZ3D;
            double divX = dat.divX;
            double divY = dat.divY;
            double divZ = dat.divZ;
            double axisWidth = dat.axisWidth;
            double axisHeight = dat.axisHeight;
            double axisDepth = dat.axisDepth;
            int intStartInd = dat.startInd;
            int intCount = dat.count;
            int intLeng2 = dat.leng2;

            double minA1 = axisX3D.m_dMinimum;
            double minA2 = axisY3D.m_dMinimum;
            double minA3 = axisZ3D.m_dMinimum;

            bool boolRevA1 = axisX3D.m_bReversed;
            bool boolRevA2 = axisY3D.m_bReversed;
            bool boolRevA3 = axisZ3D.m_bReversed;
            // Linear axes use an inline formula; any other scale type falls back to the axis's own
            // TransformValueToCoordRaw.
            bool boolLinA1 = axisX3D.m_scaleType == ScaleType.Linear;
            bool boolLinA2 = axisY3D.m_scaleType == ScaleType.Linear;
            bool boolLinA3 = axisZ3D.m_scaleType == ScaleType.Linear;

            for (int i = intStartInd, max = intStartInd + intCount; i < max; i++)
            {
                // Array of vectors for the row
                SharpDX.Vector3[] arr = new SharpDX.Vector3[intLeng2];

                for (int j = 0; j < intLeng2; j++)
                {
                    SurfacePoint p = arrMesh[i, j];
                    SharpDX.Vector3 coord;

                    // x
                    if (boolLinA1)
                    {
                        if (boolRevA1)
                        {
                            // For a reversed axis, the coordinate runs from +width/2 downwards.
                            // Example: width 100 on an axis from 0 to 10 (multiplier 10) with X =
                            // 2.5 gives 50 - 25 = 25; the non-reversed branch gives -50 + 25 =
                            // -25.
                            coord.X = (float)((axisWidth / 2) - ((p.X - minA1) * divX));
                        }
                        else
                        {
                            coord.X = (float)(-(axisWidth / 2) + ((p.X - minA1) * divX));
                        }
                    }
                    else
                    {
                        // A non-linear axis transforms each value itself, so the multiplier
                        // computed in ArrayTransformPoint is not used for it.
                        coord.X = axisX3D.TransformValueToCoordRaw(p.X, (float)axisWidth);
                    }

                    // y
                    if (boolLinA2)
                    {
                        if (boolRevA2)
                        {
                            // The Y formula matches the X formula, using the view height. Example:
                            // height 50 on an axis from 0 to 100 (multiplier 0.5) with Y = 20
                            // gives 25 - 10 = 15 when reversed and -15 otherwise.
                            coord.Y = (float)((axisHeight / 2) - ((p.Y - minA2) * divY));
                        }
                        else
                        {
                            coord.Y = (float)(-(axisHeight / 2) + ((p.Y - minA2) * divY));
                        }
                    }
                    else
                    {
                        coord.Y = axisY3D.TransformValueToCoordRaw(p.Y, (float)axisHeight);
                    }

                    // z
                    if (boolLinA3)
                    {
                        if (boolRevA3)
                        {
                            // Z follows the same pattern with the view depth, so all three
                            // dimensions are centred on the origin.
                            coord.Z = (float)((axisDepth / 2) - ((p.Z - minA3) * divZ));
                        }
                        else
                        {
                            coord.Z = (float)(-(axisDepth / 2) + ((p.Z - minA3) * divZ));
                        }
                    }
                    else
                    {
                        coord.Z = axisZ3D.TransformValueToCoordRaw(p.Z, (float)axisDepth);
                    }

                    arr[j] = coord;
                }
                // The finished row is stored directly in the shared jagged array; no other worker
                // writes this row index.
                dat.arrPatch[i] = arr;
            }

            // Only thread pool workers carry an event. Setting it lets the WaitAll in
            // ArrayThreadPoolProcessEndWait return once every row block is done.
            if (dat.finished != null)
            {
                dat.finished.Set();
            }
        }
        #endregion

        /// <summary>
        /// Handles internal changes (to render when changed and re-calculate things that are changed)
        /// </summary>
        /// <param name="relayer">Component that passed the change</param>
        /// <param name="source">Component that is affected</param>
        /// <param name="flags">Flags</param>
        /// <param name="param">Parameter</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Reacts to a change reported by a child object. The relayer is the child that passed
            // the change on and the source is the child that changed; each test below frees a
            // different set of cached data. The base handler runs after these steps, and the
            // camera and dimension events are raised last.
            if (relayer is Axis3DBase)
            {
                // When flag bit 2048 or 128 is set, the series, annotations, polygons and mesh
                // models that use this axis free their draw data.
                if ((flags & 2048u) == 2048u
                  || (flags & 128u) == 128u)
                {
                    ForceAxisCacheRebuild((Axis3DBase)relayer);
                    ForcePolygonCacheRebuild((Axis3DBase)relayer);
                    ForceMeshModelCacheRebuild((Axis3DBase)relayer);
                }
                
                // Any change relayed by an axis frees the walls that draw its grid strips,
                // whatever flags are set.
                ForceAxisCacheRebuildForGridStrips((Axis3DBase)relayer);
            }

            // A series that relays a change with flag bit 32 set drops its own draw data.
            if (relayer is SeriesBase3D &&
                (flags & 32u) == 32u)
            {
                ((SeriesBase3D)relayer).FreeDrawData();
            }

            // A change that starts at a wall frees all wall caches and re-sorts walls by depth.
            if (source is WallBase)
            {
                ResetWalls();
                m_bSortingDirty = true;
            }

            // A change to the legend box or a series title regenerates series legend data, but
            // only while the legend is visible.
            if (source is LegendBox3D ||
                source is Arction.WPF.LightningChartUltimate.Titles.SeriesTitle3D)
            {
                if (m_legendBox3D != null && m_legendBox3D.m_bVisible)
                {
                    ForceSeriesRegeneratesCache();
                }
            }

            // A camera move changes where axis labels, annotations and walls appear on screen, so
            // their caches are freed.
            if (relayer is Camera3D)
            {
                ResetAxes();
                FreeAnnotationsDrawData();
                ResetWalls();
            }

            // Changes to bar options free the draw data of every series and annotation.
            if (source is BarViewOptions3D)
            {
                ForceBarSeriesSort();
            }

            // A change to the view dimensions is detected by reference comparison with
            // m_dimensions. It resets axes, walls, series, mesh models, annotations and polygons,
            // because every world coordinate scales with the dimensions.
            if (source == m_dimensions)
            {
                ResetAxes();
                ResetWalls();
                ForceBarSeriesSort();
                ForceMeshModelSort();
                FreeAnnotationsDrawData();

                // Frees polygon draw data; the annotation draw data was already freed just above.
                ForceAnnotationsRegeneratesCache();

                List<SeriesBase3D> allSeries = GetAll3DSeries();
                foreach (SeriesBase3D series in allSeries)
                {
                    // Surface series also drop their cached visuals, because their geometry was
                    // built for the old dimensions.
                    if (series is SurfaceSeries3DBase)
                    {
                        ((SurfaceSeries3DBase)series).ResetCachedVisual();
                    }
                }
            }

            // An annotation with flag bit 8192 set is treated as a position change; any other
            // change frees its draw data.
            if (relayer is Arction.WPF.LightningChartUltimate.Annotations.Annotation3D)
            {
                var ann = (Arction.WPF.LightningChartUltimate.Annotations.Annotation3D)relayer;
                if ((flags & 8192u) == 8192u)
                {
                    OnAnnotationPositionChanged(ann, param, this);
                }
                else
                {
                    ann.FreeDrawData();
                }
            }

            // areExtraSeriesAdded stores the new counts as it compares them. Because it sits after
            // the short-circuited legend checks, those counts are only updated while a visible
            // legend box exists.
            if (m_legendBox3D != null && m_legendBox3D.m_bVisible && areExtraSeriesAdded())
            {
                ForceLegendBoxToRebuild();
            }

            // Inform base
            base.ChildPropertyChanged(this, source, flags, param);

            // Raise any events
            if (relayer is Camera3D)
            {
                // The cached quaternion is cleared and sorting marked dirty after the base handler
                // has run, and then CameraViewChanged is raised with the current camera.
                cachedQuaternion = null;
                m_bSortingDirty = true;

                if (CameraViewChanged != null)
                {
                    m_owner.RaiseEvent(CameraViewChanged, m_camera, this, this.m_owner);
                }
            }

            // The dimension handling is completed after the base handler: the cached quaternion is
            // cleared, sorting marked dirty and annotation draw data freed again, and
            // DimensionsChanged is raised with the new width, height and depth.
            if (source == m_dimensions)
            {
            	// Force recalc
                cachedQuaternion = null;
                m_bSortingDirty = true;
                FreeAnnotationsDrawData();

                if (DimensionsChanged != null)
                {
                    m_owner.RaiseEvent(DimensionsChanged, m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, this.m_owner);
                }
            }
        }

        /// <summary>
        /// Frees the draw data of each mesh model that uses the given axis. A model with any
        /// unresolved axis is re-parented first so that it can pick up its axes. Null entries in
        /// the collection are skipped.
        /// </summary>
        private void ForceMeshModelCacheRebuild(Axis3DBase axis)
        {
            if (this.m_listMeshModels != null)
            {
                foreach (MeshModel model in this.m_listMeshModels)
                {
                    if (model != null)
                    {
                        if ((model.m_axisX3D == null) || (model.m_axisY3D == null) || (model.m_axisZ3D == null))
                        {
                            model.SetSubNodeOwners(this);
                        }
                        if (((model.m_axisX3D == axis) || (model.m_axisY3D == axis)) || (model.m_axisZ3D == axis))
                        {
                            model.FreeDrawData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps for polygons: null entries are skipped, unresolved axes are re-parented, and
        /// polygons bound to the axis free their draw data.
        /// </summary>
        private void ForcePolygonCacheRebuild(Axis3DBase axis)
        {
            if (this.m_listPolygons != null)
            {
                foreach (Polygon3D model in this.m_listPolygons)
                {
                    if (model != null)
                    {
                        if ((model.m_axisX3D == null) || (model.m_axisY3D == null) || (model.m_axisZ3D == null))
                        {
                            model.SetSubNodeOwners(this);
                        }
                        if (((model.m_axisX3D == axis) || (model.m_axisY3D == axis)) || (model.m_axisZ3D == axis))
                        {
                            model.FreeDrawData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets 3D axis caches
        /// </summary>
        internal void ResetAxes()
        {
            // Calls each of the six axis fields without null checks. This relies on the setters
            // and change callbacks always replacing a null axis with a default.
            m_XAxisPrimary3D.FreeDrawData();
            m_XAxisSecondary3D.FreeDrawData();
            m_YAxisPrimary3D.FreeDrawData();
            m_YAxisSecondary3D.FreeDrawData();
            m_ZAxisPrimary3D.FreeDrawData();
            m_ZAxisSecondary3D.FreeDrawData();
        }

        /// <summary>
        /// Resets wall caches
        /// </summary>
        internal void ResetWalls()
        {
            // Casting to object compares the reference with null directly, bypassing any
            // overloaded equality operator. Each missing wall is skipped.
            if ((object)m_wallBack != null)
                m_wallBack.FreeDrawData();
            if ((object)m_wallFront != null)
                m_wallFront.FreeDrawData();
            if ((object)m_wallLeft != null)
                m_wallLeft.FreeDrawData();
            if ((object)m_wallRight != null)
                m_wallRight.FreeDrawData();
            if ((object)m_wallTop != null)
                m_wallTop.FreeDrawData();
            if ((object)m_wallBottom != null)
                m_wallBottom.FreeDrawData();
        }

        /// <summary>
        /// Forces legend box to repaint.
        /// E.g. when 3D axis range changes
        /// </summary>
        internal override void ForceLegendBoxToRebuild()
        {
            // Frees the legend data of every series from GetAll3DSeries, so the legend box
            // rebuilds its entries.
            List<SeriesBase3D> allSeries = GetAll3DSeries();
            foreach (SeriesBase3D series in allSeries)
            {
                series.FreeLegendData();
            }
        }

        /// <summary>
        /// Gets walls that are in this chart.
        /// </summary>
        /// <returns>List of walls.</returns>
        public List<WallBase> GetWalls()
        {
            // Lists the walls that exist, in the order back, front, bottom, top, left, right. Both
            // picking and mouse-move dispatch walk the walls in this order.
            List<WallBase> wallList = new List<WallBase>();

            if ((object)m_wallBack != null)
                wallList.Add(m_wallBack);
            if ((object)m_wallFront != null)
                wallList.Add(m_wallFront);
            if ((object)m_wallBottom != null)
                wallList.Add(m_wallBottom);
            if ((object)m_wallTop != null)
                wallList.Add(m_wallTop);
            if ((object)m_wallLeft != null)
                wallList.Add(m_wallLeft);
            if ((object)m_wallRight != null)
                wallList.Add(m_wallRight);

            return wallList;
        }

        /// <summary>
        /// Handles mouse click.
        /// </summary>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Offers the click to targets in priority order: chart title, scroll bars, legend box
            // entries, the legend box itself, annotations in reverse list order, and finally the
            // nearest item hit by the mouse ray. The first target that becomes non-idle is
            // captured, and the method returns true.
            base.MouseClicked(eventArguments, eventType, chart);
            // m_bMouseIsOverGraph is read after the base handler has run, and the result is passed
            // to each target so it can tell whether the pointer was inside the graph area.
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            
            // Get event mouse coords
            int nMouseX = chart.MouseX;
            int nMouseY = chart.MouseY;

            // Is mouse over chart title?
            if (m_owner.m_title.m_bVisible &&
                m_owner.m_title.m_bMouseInteraction)
            {
                // The title is tested before anything else, so it wins over chart content that
                // overlaps it.
                m_owner.m_title.ProcessMouseAction(eventArguments, eventType, MouseSearchMode.Default, true, bIsOutsideGraphArea);
                if (m_owner.m_title.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_mouseCapture.Item = m_owner.m_title;

                    // Mouse event has been handled - stop processing
                    return true;
                }
            }

            // Is mouse over any scroll bars?
            if (HandleScrollBarsClicked(eventArguments, eventType, bIsOutsideGraphArea))
            {
                return true;
            }

            // Is mouse over legend box.
            if (m_legendBox3D != null && 
               m_legendBox3D.m_bVisible &&
               m_legendBox3D.m_bMouseInteraction)
            {
                // The bounds check is inclusive on all four edges. Example: a border rectangle at
                // X 10 with width 100 accepts mouse X values from 10 to 110.
                if (nMouseX >= m_legendBox3D.m_borderRect.X && nMouseX <= m_legendBox3D.m_borderRect.Right &&
                    nMouseY >= m_legendBox3D.m_borderRect.Y && nMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    // Is mouse over any series
                    List<SeriesBase3D> allSeries = GetAll3DSeries();
                    // Clears the previously clicked legend entry before the series re-test the
                    // click.
                    m_legendBox3D.m_pBoxClicked = null;
                    m_legendBox3D.m_pCheckBoxClicked = null;

                    // With checkboxes shown, a click is tested against the checkbox of each
                    // series; otherwise it is tested against each series' icon.
                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        // The foreach casts each series to LegendBoxMouseObject, so every series
                        // type returned by GetAll3DSeries must implement that type.
                        foreach (LegendBoxMouseObject series in allSeries)
                        {
                            if (series.DoCheckBoxMouseDown(nMouseX, nMouseY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (LegendBoxMouseObject series in allSeries)
                        {
                            if (series.DoIconMouseDown(nMouseX, nMouseY, this.m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Is mouse over legend box? Applys to all mouse button actions
                m_legendBox3D.ProcessMouseAction(eventArguments, eventType, MouseSearchMode.Default, false, bIsOutsideGraphArea);
                if (m_legendBox3D.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_mouseCapture.Item = m_legendBox3D;

                    // Mouse event has been handled - stop processing
                    return true;
                }
            }

            // Is mouse over chart annotation?
            int nCount = m_listAnnotations.Count;
            // Annotations are walked from last to first, so the one that comes last in the list
            // takes the click.
            for (int i = nCount - 1; i >= 0; i-- )
            {
                Annotation3D annotation = m_listAnnotations[i];
                annotation.ProcessMouseAction(eventArguments, eventType, MouseSearchMode.Default, false, bIsOutsideGraphArea);
                if (annotation.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_mouseCapture.Item = annotation;

                    // When a selected annotation takes the click, any other selected annotation is
                    // deselected and its draw data freed, so at most one stays selected.
                    if (annotation.m_bSelected)
                    {
                        // Verify that this is the only annotation that is currently highlighted.
                        bool bChanged = false;
                        foreach (Annotation3D ann in m_listAnnotations)
                        {
                            if (ann != annotation && ann.m_bSelected == true)
                            {
                                ann.m_bSelected = false;
                                ann.FreeDrawData();
                                bChanged = true;
                            }
                        }

                        if (bChanged)
                        {
                            // If any selection was removed, this view reports a change to itself,
                            // which also runs the base handler.
                            ChildPropertyChanged(this, this, 0, "");
                        }
                    }

                    // Mouse event has been handled - stop processing
                    return true;
                }
            }

            // Get mouse / user clicked item(s) - any non rendered items.
            m_rayMouse = m_owner.GetWorldRayFromScreenPos(new SharpDX.Vector2(nMouseX, nMouseY));

            // Get mouse clicked items from sub-hierarchy.
            var idleItem = GetNearestMouseClickedItem(eventArguments, m_rayMouse) as MouseItemBase;

            // If a item was clicked, process the mouse action.
            if (null != idleItem)
            {
                // The hit item is dispatched by its runtime type in Delegate mode.
                // GetNearestMouseClickedItem only adds axes, walls, series, mesh models,
                // rectangles and polygons, so these six branches cover every item it can return.
                if (idleItem is Axis3DBase)
                {
                    ((idleItem as Axis3DBase)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is WallBase)
                {
                    ((idleItem as WallBase)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is SeriesBase3D)
                {
                    ((idleItem as SeriesBase3D)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is MeshModel)
                {
                    ((idleItem as MeshModel)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is Rectangle3D)
                {
                    ((idleItem as Rectangle3D)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is Polygon3D)
                {
                    ((idleItem as Polygon3D)).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }

                // Mouse event has been handled - stop processing
                if (idleItem.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle)
                {
                    // The item is captured only when its own mouse action leaves it non-idle; a
                    // hit item that stays idle lets the click fall through.
                    m_mouseCapture.Item = idleItem;

                    return true;
                }
            }
            
            // Mouse event still not handled
            return false;
        }

        /// <summary>
        /// Mouse button up message handler for 3D views.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Without an owner there is no mouse position or world ray, so nothing is handled.
            if (m_owner == null)
            {
                return false;
            }
            
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
            // s starts true and is passed by reference through HandleMouseUpAction. The ray-picked
            // branch below checks it, and when it is already false the picked item is set back to
            // idle before being marked as handled.
            bool s = true;                    // To idle state
            bool bSuccess = false;      // Successfully delegated mouse event

            // Get coordinates of the point where the mouse's left button was released.
            int nMouseX = chart.MouseX;
            int nMouseY = chart.MouseY;

            // Special case to make the chart title come before anything in the chart that overlaps with it.
            if (m_owner.m_title.m_bVisible &&
                m_owner.m_title.m_bMouseInteraction)
            {
                // The title receives the mouse up first but does not end processing. Every later
                // target still gets the event, and the shared flags collect the outcome.
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref s, ref bSuccess, m_owner.m_title);
            }

            // Is mouse released over chart scrollbars.
            HandleScrollBarsMouseUp( eventArguments, eventType, bIsOutsideGraphArea, ref s, ref bSuccess);

            // First process possible legend box and annotation events.            
            // Is mouse over legend box.
            if (m_legendBox3D != null &&
               m_legendBox3D.m_bVisible &&
               m_legendBox3D.m_bMouseInteraction)
            {
                // Only a release inside the legend border rectangle is tested against the legend
                // entries.
                if (nMouseX >= m_legendBox3D.m_borderRect.X && nMouseX <= m_legendBox3D.m_borderRect.Right &&
                    nMouseY >= m_legendBox3D.m_borderRect.Y && nMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    // Is mouse over any series
                    m_legendBox3D.m_pCheckBoxClicked = null;
                    m_legendBox3D.m_pBoxClicked = null;

                    List<SeriesBase3D> allSeries = GetAll3DSeries();

                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (SeriesBase3D series in allSeries)
                        {
                            if (((LegendBoxMouseObject)series).DoCheckBoxMouseUp(nMouseX, nMouseY, m_legendBox3D, this))
                            {
                                // A checkbox release toggles the series' visibility only when a
                                // checkbox was actually clicked. The new value is written both to
                                // the field and, through SetCurrentValue, to the Visible property.
                                if (m_legendBox3D.m_pCheckBoxClicked != null)
                                {
                                    series.m_bVisible = !series.m_bVisible;
                                    series.SetCurrentValue(Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D.VisibleProperty, series.m_bVisible);                                       
                                }

                                // Any release handled by a legend entry ends the mouse-up
                                // processing, whether or not visibility changed.
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (LegendBoxMouseObject series in allSeries)
                        {
                            if (series.DoIconMouseUp(nMouseX, nMouseY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Is mouse up over legend box.
                HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref s, ref bSuccess, m_legendBox3D);
            }

            // Is mouse up over any chart annotation.
            int nCount = m_listAnnotations.Count;
            if (nCount > 0)
            {
                // Every annotation gets the mouse up, from last to first, without stopping early,
                // so each one can leave its pressed state.
                for (int i = nCount - 1; 0 <= i; --i)
                {
                    // Store currently mouse overed objects to list
                    HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref s, ref bSuccess, m_listAnnotations[i]);
                }
            }

            // Get mouse / user clicked item(s) - any non rendered items.
            m_rayMouse = m_owner.GetWorldRayFromScreenPos(new SharpDX.Vector2(nMouseX, nMouseY));

            // Get mouse clicked items from sub-hierarchy.
            var idleItem = GetNearestMouseClickedItem(eventArguments, m_rayMouse) as MouseItemBase;
            // bFirst records whether the nearest ray-hit item handled the release in Delegate
            // mode.
            bool bFirst = false;

            if (null != idleItem)
            {
                if (idleItem is Axis3DBase)
                {
                    bFirst = ((Axis3DBase)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is WallBase)
                {
                    bFirst = ((WallBase)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is SeriesBase3D)
                {
                    bFirst = ((SeriesBase3D)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is MeshModel)
                {
                    bFirst = ((MeshModel)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is Rectangle3D)
                {
                    bFirst = ((Rectangle3D)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }
                else if (idleItem is Polygon3D)
                {
                    bFirst = ((Polygon3D)idleItem).DoMouseAction(eventArguments, eventType, m_rayMouse, MouseSearchMode.Delegate);
                }

                // Mouse event has been handled - stop processing
                if (bFirst)
                {
                    // If an earlier handler already cleared s, the picked item is set back to
                    // idle, but it is still marked as handled below.
                    if (!s)
                    {
                        ViewBase.SetMousedItemToIdle(idleItem);
                    }

                    // A capture set by an earlier handler is kept; the picked item only takes the
                    // capture if it is free.
                    if (m_mouseCapture.Item == null)
                    {
                        m_mouseCapture.Item = idleItem;
                    }

                    s = false;
                    bSuccess = true;
                }
            }

            // Set all other hit items to idle.
            int count = m_listNearestMousedObjects.Count;
            // Index 0 is the item handled above. The list was refilled by the
            // GetNearestMouseClickedItem call in this method, so every other item along the ray is
            // set back to idle.
            if (1 < count)
            {
                // Start from 1 since 0 was handled above.
                for (int i = 1; i < count; i++)
                {
                    MouseItemBase mouseItem = m_listNearestMousedObjects[i].Source as MouseItemBase;

                    // Set to idle.
                    ViewBase.SetMousedItemToIdle(mouseItem);
                }
            }

            // Reports true when any handler successfully took the release.
            return bSuccess;
        }

        #region Camera events 

        /// <summary>
        /// Raises event of camera view change.
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            // Raises CameraViewChanged through the owner chart with the current camera, this view
            // and the chart, only when there is a subscriber.
            if (CameraViewChanged != null)
            {
                m_owner.RaiseEvent(CameraViewChanged, m_camera, this, this.m_owner);
            }
        }

        /// <summary>
        /// Raises event of dimensions change.
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            // Raises DimensionsChanged with the current width, height and depth from m_dimensions.
            if (DimensionsChanged != null)
            {
                m_owner.RaiseEvent(DimensionsChanged, m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, this.m_owner);
            }
        }
        #endregion

        /// <summary>
        /// Handles mouse down.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // A mouse press is offered to the title, scroll bars, legend box, annotations and the
            // nearest ray hit, in that order. If none of them takes it, the mouse button's
            // configured action starts rotation or one of the pan modes.
            if (m_owner == null)
            {
                return false;
            }

            base.MouseDown(eventArguments, eventType, chart);
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            // Get coordinates of the currently mouse pressed.
            int nMouseX = chart.MouseX;
            int nMouseY = chart.MouseY;

            // Special case to make the chart title come before anything in the chart that overlaps with it.
            if (m_owner.m_title.m_bVisible &&
                m_owner.m_title.m_bMouseInteraction)
            {
                // HandleMouseDownAction returns true when the item took the press, which ends
                // processing here.
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_owner.m_title))
                {
                    return true;
                }
            }

            // Is mouse down over any chart scrollbars.
            if (HandleScrollBarsMouseDown(eventArguments, eventType, bIsOutsideGraphArea))
            {
                return true;
            }

            // Is mouse pos over legend box.
            if (m_legendBox3D != null &&
               m_legendBox3D.m_bVisible &&
               m_legendBox3D.m_bMouseInteraction)
            {
                // Inside the legend border the press goes to series checkboxes or icons first; the
                // legend box itself is tried after that.
                if (nMouseX >= m_legendBox3D.m_borderRect.X && nMouseX <= m_legendBox3D.m_borderRect.Right &&
                    nMouseY >= m_legendBox3D.m_borderRect.Y && nMouseY <= m_legendBox3D.m_borderRect.Bottom)
                {
                    m_legendBox3D.m_pBoxClicked = null;
                    m_legendBox3D.m_pCheckBoxClicked = null;

                    // Is mouse over any series
                    List<SeriesBase3D> allSeries = GetAll3DSeries();

                    if (m_legendBox3D.m_bShowCheckboxes)
                    {
                        foreach (LegendBoxMouseObject series in allSeries)
                        {
                            if (series.DoCheckBoxMouseDown(nMouseX, nMouseY, m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        foreach (LegendBoxMouseObject series in allSeries)
                        {
                            if (series.DoIconMouseDown(nMouseX, nMouseY, this.m_legendBox3D, this))
                            {
                                return true;
                            }
                        }
                    }
                }
                // Outside the border this still runs, so the legend box can handle presses near
                // its own hit area.
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_legendBox3D))
                {
                    return true;
                }
            }

            // Is mouse down over any chart annotation.
            int nCount = m_listAnnotations.Count;
            if (nCount > 0)
            {
                // Annotations are walked from last to first, and the first one that takes the
                // press stops the search.
                for (int i = nCount - 1; 0 <= i; --i)
                {
                    Annotation3D annotation = m_listAnnotations[i];

                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, annotation))
                    {
                        return true;
                    }
                }
            }

            // Get mouse / user clicked item(s) - any non rendered items.
            m_rayMouse = m_owner.GetWorldRayFromScreenPos(new SharpDX.Vector2(nMouseX, nMouseY));

            // Get mouse clicked items from sub-hierarchy.
            var idleItem = GetNearestMouseClickedItem(eventArguments, m_rayMouse) as MouseItemBase;
            // The picked item goes through HandleMouseDownAction, which captures axes, rectangles
            // and polygons here and passes the other kinds to the base.
            if (null != idleItem && HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, idleItem))
            {
                return true;
            }

            // Both buttons are read. A press with both buttons held checks left-button actions
            // first, in the order Rotate, Pan, PanPrimaryXZ, PanPrimaryXY, PanPrimaryYZ.
            var leftClick = eventArguments.LeftButton == MouseButtonState.Pressed;
            var rightClick = eventArguments.RightButton == MouseButtonState.Pressed;
            if ((leftClick && this.m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Rotate)
                || (rightClick && this.m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Rotate))
            {
                // Rotation records the start mouse point together with the camera's target,
                // location, view and projection matrices and rotation angles, so later moves can
                // be measured from this starting state.
                m_bRotating = true;
                m_pointPanStart = new PointInt(nMouseX, nMouseY);
                m_vPanStartCamTarget = new SharpDX.Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                m_vPanStartCamLocation = m_camera.LocationVector;
                m_panStartCamViewMtx = m_camera.ViewMatrix;
                m_panStartCamProjMtx = m_camera.ProjectionMatrix;
                m_dCamRotationXOnStart = m_camera.m_dRotationX;
                m_dCamRotationYOnStart = m_camera.m_dRotationY;
                m_dCamRotationZOnStart = m_camera.m_dRotationZ;
                return true;
            }
            else if ((leftClick && this.m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Pan)
                || (rightClick && this.m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Pan))
            {
                // PreparePanning stores the start state for the chosen pan mode, including the
                // starting axis ranges for the axis-pan modes.
                PreparePanning(nMouseX, nMouseY, MouseButtonAction3D.Pan);
                return true;
            }
            else if ((leftClick && this.m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.PanPrimaryXZ)
                || (rightClick && this.m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.PanPrimaryXZ))
            {
                PreparePanning(nMouseX, nMouseY, MouseButtonAction3D.PanPrimaryXZ);
                return true;
            }
            else if ((leftClick && this.m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.PanPrimaryXY)
                || (rightClick && this.m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.PanPrimaryXY))
            {
                PreparePanning(nMouseX, nMouseY, MouseButtonAction3D.PanPrimaryXY);
                return true;
            }
            else if ((leftClick && this.m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.PanPrimaryYZ)
                || (rightClick && this.m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.PanPrimaryYZ))
            {
                PreparePanning(nMouseX, nMouseY, MouseButtonAction3D.PanPrimaryYZ);
                return true;
            }

            // Mouse event still not handled
            return false;
        }

        /// <summary>
        /// Handles mouse down action.
        /// </summary>
        /// <param name="eventArguments">WPF event arguments.</param>
        /// <param name="bIsOutsideGraphArea">True if the mouse event is outside chart plotting area.</param>
        /// <param name="item">Item on which the event occurred.</param>
        /// <returns>True if needs no further MD processing.</returns>
        protected override bool HandleMouseDownAction(MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase item)
        {
            // 3D Axis
            if (item is Axis3DBase)
            {
                ((item as Axis3DBase)).DoMouseAction(eventArguments, MouseEventType.Down, m_rayMouse, MouseSearchMode.Default);
                // An item is captured only if its mouse action left it non-idle and nothing else
                // holds the capture. The previously pressed item is reset to idle first, so only
                // one item stays in a pressed state.
                if (item.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle && m_mouseCapture.Item == null)
                {
                    m_mouseCapture.Item = item;

                    // Make sure to reset previously executed object is not in mouse-over-state
                    if (m_itemMouseDowned != item)
                    {
                        // If the same item is pressed again, it is not reset, which keeps its
                        // current state intact.
                        ViewBase.SetMousedItemToIdle(m_itemMouseDowned);
                    }
                    m_itemMouseDowned = item;

                    return true;
                }
            }
            // Rectangle
            else if (item is Rectangle3D)
            {
                ((item as Rectangle3D)).DoMouseAction(eventArguments, MouseEventType.Down, m_rayMouse, MouseSearchMode.Default);
                if (item.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle && m_mouseCapture.Item == null)
                {
                    m_mouseCapture.Item = item;

                    // Make sure to reset previously executed object is not in mouse-over-state
                    if (m_itemMouseDowned != item)
                    {
                        ViewBase.SetMousedItemToIdle(m_itemMouseDowned);
                    }
                    m_itemMouseDowned = item;

                    return true;
                }                
            }
            // Polygon
            else if (item is Polygon3D)
            {
                ((item as Polygon3D)).DoMouseAction(eventArguments, MouseEventType.Down, m_rayMouse, MouseSearchMode.Default);
                if (item.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle && m_mouseCapture.Item == null)
                {
                    m_mouseCapture.Item = item;

                    // Make sure to reset previously executed object is not in mouse-over-state
                    if (m_itemMouseDowned != item)
                    {
                        ViewBase.SetMousedItemToIdle(m_itemMouseDowned);
                    }
                    m_itemMouseDowned = item;

                    return true;
                }                
            }
            // Other
            else
            {
                // Items other than axes, rectangles and polygons, such as the title, legend box,
                // annotations, walls, series and mesh models, are handled by the base view.
                return base.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, item);
            }
            // Reached when one of the three handled kinds did not take the press.
            return false;
        }

        /// <summary>
        /// Tests the mouse ray against visible mesh models, series, walls, axes, rectangles and
        /// polygons, and records each hit with its depth along the ray. It sorts the hits nearest
        /// first and returns the nearest hit's source, or null when nothing is hit. The sorted list
        /// stays in m_listNearestMousedObjects, where MouseUp uses it.
        /// </summary>
        private object GetNearestMouseClickedItem(MouseEventArgs eventArguments, SharpDX.Ray mouseRay)
        {
            object mouseClickedItem = null;

            // Determine ranges.
            List<SeriesBase3D> allSeries = GetAll3DSeries();

            // The list is created on first use and cleared on later calls, so it only ever holds
            // the hits from the latest ray.
            if (m_listNearestMousedObjects == null)
            {
                m_listNearestMousedObjects = new List<MouseItemInfo>(10);
            }
            else
            {
                m_listNearestMousedObjects.Clear();
            }

            // Get mouse pos.
            int nMouseX = m_owner.MouseX;
            int nMouseY = m_owner.MouseY;

            // Each MouseClick call overwrites this through its out parameter, so each recorded
            // depth belongs to the item just tested.
            float nearestPointLocation = 0.0f;

            // Meshmodels
            foreach (MeshModel model in m_listMeshModels)
            {
                if (model.m_bVisible)
                {
                    // A hit records the item, its depth and, for button events, which button
                    // changed. Other event types, such as moves and wheel events, record that no
                    // button value is present.
                    if (model.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation))
                    {
                        MouseItemInfo mouseItem = new MouseItemInfo();

                        mouseItem.Source = model;

                        // set depth
                        mouseItem.fDepth = nearestPointLocation;

                        MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                        if (mouseButtonEvents != null)
                        {
                            mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                            mouseItem.bHasMouseChangedButtonValue = true;
                        }
                        else
                        {
                            mouseItem.bHasMouseChangedButtonValue = false;
                        }

                        m_listNearestMousedObjects.Add(mouseItem);
                    }
                }
            }

            // Series
            foreach (SeriesBase3D series in allSeries)
            {
                // Each series gets its intersection flag set to true before its own test, whether
                // or not it is visible.
                series.m_resultTestIntersection = true;
                if (series.m_bVisible)
                {
                    if (series.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation))
                    {
                        MouseItemInfo mouseItem = new MouseItemInfo();

                        mouseItem.Source = series;

                        // set depth
                        mouseItem.fDepth = nearestPointLocation;

                        MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                        if (mouseButtonEvents != null)
                        {
                            mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                            mouseItem.bHasMouseChangedButtonValue = true;
                        }
                        else
                        {
                            mouseItem.bHasMouseChangedButtonValue = false;
                        }

                        m_listNearestMousedObjects.Add(mouseItem);
                    }
                }
            }

            // Walls
            List<WallBase> walls = GetWalls();
            // A wall counts as hit only if it is visible, the ray crosses it, and the wall does
            // not face the same direction as the camera position; a wall between the camera and
            // the data is not picked.
            foreach (WallBase wall in walls)
            {
                //if wall is visible and intersection and wall is on the other side of walls
                //translation ray from camera to wall plane will hit intersection
                if (wall.m_bVisible && wall.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation) && !wall.IsDirectionCoincidingWithViewpoint(m_camera.LocationVector))
                {
                    MouseItemInfo mouseItem = new MouseItemInfo();

                    mouseItem.Source = wall;

                    // set depth
                    mouseItem.fDepth = nearestPointLocation;

                    MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                    if (mouseButtonEvents != null)
                    {
                        mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                        mouseItem.bHasMouseChangedButtonValue = true;
                    }
                    else
                    {
                        mouseItem.bHasMouseChangedButtonValue = false;
                    }

                    m_listNearestMousedObjects.Add(mouseItem);
                }
            }

            // Axes
            List<Axis3DBase> axes = GetAxes();
            foreach (Axis3DBase a in axes)
            {
                Axis3DBase.PartOfAxis part = Axis3DBase.PartOfAxis.Line;

                if (a.m_bVisible)
                {
                    // An axis counts as hit if its own click test succeeds or a plain ray test
                    // succeeds, so clicks near the axis line are also caught.
                    if (a.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation, out part) || a.RayHitTest(mouseRay, out nearestPointLocation))
                    {
                        MouseItemInfo mouseItem = new MouseItemInfo();

                        mouseItem.Source = a;

                        // set depth
                        mouseItem.fDepth = nearestPointLocation;

                        MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                        if (mouseButtonEvents != null)
                        {
                            mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                            mouseItem.bHasMouseChangedButtonValue = true;
                        }
                        else
                        {
                            mouseItem.bHasMouseChangedButtonValue = false;
                        }

                        m_listNearestMousedObjects.Add(mouseItem);
                    }
                }
            }

            foreach (Rectangle3D rect in m_listRectangles)
            {
                if (rect.m_bVisible)
                {
                    if (rect.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation))
                    {
                        MouseItemInfo mouseItem = new MouseItemInfo();
                                                
                        mouseItem.Source = rect;

                        // set depth
                        mouseItem.fDepth = nearestPointLocation;

                        MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                        if (mouseButtonEvents != null)
                        {
                            mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                            mouseItem.bHasMouseChangedButtonValue = true;
                        }
                        else
                        {
                            mouseItem.bHasMouseChangedButtonValue = false;
                        }
                        
                        m_listNearestMousedObjects.Add(mouseItem);
                    }
                }
            }

            foreach (Polygon3D poly in m_listPolygons)
            {
                if (poly.m_bVisible)
                {
                    if (poly.MouseClick(nMouseX, nMouseY, mouseRay, out nearestPointLocation))
                    {
                        MouseItemInfo mouseItem = new MouseItemInfo();
                       
                        mouseItem.Source = poly;

                        // set depth
                        mouseItem.fDepth = nearestPointLocation;

                        MouseButtonEventArgs mouseButtonEvents = eventArguments as MouseButtonEventArgs;
                        if (mouseButtonEvents != null)
                        {
                            mouseItem.MouseChangedButton = mouseButtonEvents.ChangedButton;
                            mouseItem.bHasMouseChangedButtonValue = true;
                        }
                        else
                        {
                            mouseItem.bHasMouseChangedButtonValue = false;
                        }
                        
                        m_listNearestMousedObjects.Add(mouseItem);
                    }
                }
            }

            // Try to get a mouse clicked item
            Comparison<MouseItemInfo> raySort = new Comparison<MouseItemInfo>(FartherAway);
            // Sorts by ascending depth. List.Sort is not stable, so hits at exactly equal depth
            // may come out in either order.
            m_listNearestMousedObjects.Sort(raySort);
            if (m_listNearestMousedObjects.Count > 0)
            {
                // The nearest hit is returned; the remaining hits stay in the list.
                mouseClickedItem = m_listNearestMousedObjects[0].Source;
            }
            else
            {
                mouseClickedItem = null;
            }
            
            return mouseClickedItem;
        }

        /// <summary>
        /// Ascending comparison on depth. Example: depths 3.5 and 1.2 give 1, so the item at 1.2 is
        /// sorted first.
        /// </summary>
        internal static int FartherAway(MouseItemInfo a, MouseItemInfo b)
        {
            if (a.fDepth < b.fDepth)
            {
                return -1;
            }
            else if (a.fDepth == b.fDepth)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
 
        /// <summary>
        /// Handles mouse move.
        /// </summary>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Mouse moves are ignored until the owner and its m_rd object exist.
            if (m_owner == null || m_owner.m_rd == null)
            {
                return false;
            }

            // First call base.
            if (base.MouseMoved(eventArguments, eventType, chart))
            {
                // When the base view handles the move, this method stops here and returns false.
                return false;
            }

            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            // Get coordinates of the current mouse position.
            int nMouseX = chart.MouseX;
            int nMouseY = chart.MouseY;

            // Item which is currently processing mouse actions.
            MouseItemBase mouseOverItem = null;

            // Get mouse / user clicked item(s) - any non rendered items.
            m_rayMouse = m_owner.GetWorldRayFromScreenPos(new SharpDX.Vector2(nMouseX, nMouseY));

            // A captured item in an active state (not idle, not idle mouse-over and not released)
            // gets the move first, for example to keep dragging. If it no longer handles moves,
            // the capture is released.
            if (m_mouseCapture.Item is MouseItemBase)
            {
                MouseItemBase mouseOvereditem = m_mouseCapture.Item as MouseItemBase;

                // Reset previous mouse over item 
                if (mouseOvereditem.m_mouseStatus != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                    mouseOvereditem.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle &&
                    mouseOvereditem.m_mouseStatus != MouseItemBase.ObjectMouseState.Release)
                {
                    // Store this for later processing
                    mouseOverItem = mouseOvereditem;

                    // Axes, walls, series and mesh models go through OnMouseKeyEventsInAxis; any
                    // other captured item goes through the generic move handler.
                    bool ss = false;

                    // Try to create new gui event - 1) Axes
                    if (mouseOvereditem is Axis3DBase)
                    {
                        ss = OnMouseKeyEventsInAxis(eventArguments, eventType, mouseOvereditem, MouseSearchMode.Default);
                    }
                    // 2) Walls
                    else if (mouseOvereditem is WallBase)
                    {
                        ss = OnMouseKeyEventsInAxis(eventArguments, eventType, mouseOvereditem, MouseSearchMode.Default);
                    }
                    // 3.1) Series
                    else if (mouseOvereditem is SeriesBase3D)
                    {
                        ss = OnMouseKeyEventsInAxis(eventArguments, eventType, mouseOvereditem, MouseSearchMode.Default);
                    }
                    // 3.2) Meshmodels
                    else if (mouseOvereditem is MeshModel)
                    {
                        ss = OnMouseKeyEventsInAxis(eventArguments, eventType, mouseOvereditem, MouseSearchMode.Default);
                    }
                    else
                    {
                        ss = HandleMouseMoveAction(eventArguments, false, mouseOvereditem);
                    }

                    // A handled move ends processing, so nothing else is hit-tested while a drag
                    // is in progress.
                    if (ss)
                    {
                        return true;
                    }

                    // Otherwise the object is released from processing
                    m_mouseCapture.Item = null;
                }

                else if (mouseOvereditem.m_mouseStatus == MouseItemBase.ObjectMouseState.Idle)
                {
                    // An idle captured item simply loses the capture, and hit testing continues
                    // below.
                    m_mouseCapture.Item = null;
                }

            }

            // Is mouse over chart title?
            if (m_owner.m_title.m_bVisible &&
               m_owner.m_title.m_bMouseInteraction)
            {
                // The title is skipped if it is the captured item already handled above.
                if (m_owner.m_title != mouseOverItem)
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_owner.m_title))
                    {
                        return true;
                    }
            }
            
            // Is mouse over any scrollbars?
            if (HandleScrollBarsMouseMove(eventArguments, bIsOutsideGraphArea, mouseOverItem))
            {
                return true;
            }

            // Is mouse over series
            List<SeriesBase3D> allSeries = GetAll3DSeries();

            // Is mouse over legend box.
            if (m_legendBox3D != null)
            {
                // Set series to none highlight state
                m_legendBox3D.m_pCheckBoxClicked = null;
                // Clears the legend's clicked markers on every move, before highlighting is
                // decided.
                m_legendBox3D.m_pBoxClicked = null;
                if (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction)
                {
                    // The legend box is skipped if it is the captured item, so it is not processed
                    // twice in one move.
                    if (m_legendBox3D != mouseOverItem) // This will be used as mouse-over
                    {
                        // boolent2 records whether any series' highlight changed during this move;
                        // a change alone is enough to report the move as handled.
                        bool boolent2 = false;
                        // If highlight series
                        if (m_legendBox3D.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox3D.m_mouseStatus == MouseItemBase.ObjectMouseState.IdleMouseOver)
                        {
                            // temp makes sure only the first series under the mouse is
                            // highlighted; every later series has its highlight removed.
                            bool temp = false;
                            foreach (LegendBoxMouseObject series in allSeries)
                            {
                                bool temp1 = false;
                                bool temp2 = false;
                                SeriesBase3D chartSeries = series.Source as SeriesBase3D;

                                // And if is chart series
                                if (chartSeries != null)
                                {
                                    // Highlight state before this move, compared below with the
                                    // state after it, to notify the legend of changes.
                                    temp1 = chartSeries.m_bHighlighted;

                                    // Set only one highlighted in series box
                                    if (!temp && series.DoMouseMove(nMouseX, nMouseY, m_legendBox3D, this))
                                    {
                                        // Highlights the series under the mouse and marks the move
                                        // as handled.
                                        chartSeries.SetHighlight();                                       
                                        boolent2 = true;
                                        temp = true;
                                    }
                                    else
                                    {
                                        // Every other series has its highlight removed, and if
                                        // that changed its state, the move is also treated as
                                        // handled.
                                        chartSeries.RemoveHighlight();

                                        // If highlight is changed in series
                                        if (temp1 != chartSeries.m_bHighlighted)
                                        {
                                            boolent2 = true;
                                        }
                                    }

                                    // Highlight state after this move. Example: a series
                                    // highlighted before but not under the mouse now ends with
                                    // temp1 true and temp2 false, so the legend is told it was
                                    // unhighlighted.
                                    temp2 = chartSeries.m_bHighlighted;
                                }

                                // If highlight is changed in series
                                if (temp1 != temp2)
                                {
                                    // Passes the new highlight state to the legend box, which
                                    // updates the entry for that series.
                                    OnSeriesHighlightChanged(temp2, chartSeries);
                                }
                            }

                            // If highlight series
                            if (temp)
                            {
                                // Store the mouse state of the legend box
                                m_legendBox3D.m_previousMouseStatus = m_legendBox3D.m_mouseStatus;

                                // Set mouse over
                                if (m_mouseCapture.Item == null)
                                {
                                    // While a series is highlighted from the legend, the legend
                                    // box takes the capture if it is free, and the move ends here.
                                    m_mouseCapture.Item = m_legendBox3D;
                                }

                                return true;
                            }
                        }

                        // When highlighting changed and the legend box also handled the move, the
                        // legend box is flagged to process the move.
                        if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_legendBox3D))
                        {
                            if (boolent2)
                            {
                                m_legendBox3D.ForcedToProcessMouseMove = true;
                            }

                            // Mouse event has been handled - stop processing
                            return true;
                        }

                        // A highlight change alone is enough to end processing, even if the legend
                        // box itself did not handle the move.
                        if (boolent2)
                        {
                            return true;
                        }
                    }
                }           
            }
            
            // Is mouse over any chart annotation.
            int nCount = m_listAnnotations.Count;
            // Visible annotations are tried from last to first, skipping the captured one.
            for (int i = nCount - 1; 0 <= i; --i)
            {
                Annotation3D annotation = m_listAnnotations[i];
                if (annotation.m_bVisible && annotation != mouseOverItem)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, annotation))
                    {
                        return true;
                    }
                }
            }

            // Get mouse clicked items from sub-hierarchy.
            var mouseClickedItem = GetNearestMouseClickedItem(eventArguments, m_rayMouse) as MouseItemBase;
            // The nearest ray hit is offered the move in Delegate mode first. When it handles it,
            // any other item left in mouse-over state is set back to idle.
            if (null != mouseClickedItem)
            {
                if (OnMouseKeyEventsInAxis(eventArguments, eventType, mouseClickedItem, MouseSearchMode.Delegate))
                {
                    if (m_itemMouseOvered != null && m_itemMouseOvered != mouseClickedItem)
                    {
                        ViewBase.SetMousedItemToIdle(m_itemMouseOvered as MouseItemBase);
                    }

                    // Mouse event has been handled - stop processing
                    return true;
                }
                
            }
            
            // Create events to series
            foreach (SeriesBase3D series in allSeries)
            {
                // Each visible series is then searched in MouseSearch mode, except the one the ray
                // picked, which gets Delegate mode. Series are processed in the order returned by
                // GetAll3DSeries.
                MouseSearchMode th = MouseSearchMode.MouseSearch;
                if ((object)mouseClickedItem == (object)series)
                {
                    th = MouseSearchMode.Delegate;
                }
                if (series.m_bVisible && series != mouseOverItem)
                {
                    if (OnMouseKeyEventsInAxis(eventArguments, eventType, series, th))
                    {
                        // Mouse event has been handled - stop processing
                        return true;
                    }                         
                }
            }

            // Create events to Meshmodels
            foreach (MeshModel model in m_listMeshModels)
            {
                // Mesh models follow the same rule: Delegate for the picked model, MouseSearch for
                // the others, and the captured item is skipped.
                MouseSearchMode th = MouseSearchMode.MouseSearch;
                if ((object)mouseClickedItem == (object)model)
                {
                    th = MouseSearchMode.Delegate;
                }
                if (model.m_bVisible && model != mouseOverItem)
                {
                    if (OnMouseKeyEventsInAxis(eventArguments, eventType, model, th))
                    {
                        // Mouse event has been handled - stop processing
                        return true;
                    }
                }
            }
            
            // Create events to walls
            List<WallBase> walls = GetWalls();
            foreach (WallBase wall in walls)
            {
                // Walls are visited in GetWalls order, using the same per-item mode choice.
                MouseSearchMode th = MouseSearchMode.MouseSearch;
                if ((object)mouseClickedItem == (object)wall)
                {
                    th = MouseSearchMode.Delegate;
                }
                if (wall.m_bVisible && wall != mouseOverItem)
                {
                    if (OnMouseKeyEventsInAxis(eventArguments, eventType, wall, th))
                    {
                        return true;
                    }
                }
            }

            foreach (Rectangle3D rect in m_listRectangles)
            {
                // Rectangles are the last kind tested; a move that none of them handles is
                // reported as unhandled.
                MouseSearchMode th = MouseSearchMode.MouseSearch;
                if ((object)mouseClickedItem == (object)rect)
                {
                    th = MouseSearchMode.Delegate;
                }
                if (rect.m_bVisible && rect != mouseOverItem)
                {
                    if (OnMouseKeyEventsInAxis(eventArguments, eventType, rect, th))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Update hightlight value to legendbox and series legendbox highlight states
        /// </summary>
        /// <param name="bIsLighted">Highlight value</param>
        /// <param name="series">The target series</param>
        private void OnSeriesHighlightChanged(bool bIsLighted, SeriesBase3D series)
        {
            // Update series highlight state to legendbox states
            if (series != null)
            {
                // Passes the series' new highlight state to the legend box; a null series is
                // ignored.
                m_legendBox3D.LB2DSheighlightStateChange(bIsLighted, series);
            }
        }


        /// <summary>
        /// Handles mouse wheel scrolled message.
        /// </summary>
        /// <param name="eventArguments">Wheel event arguments.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if wheel scrolled action is handled and needs no further processing.</returns>
        public override bool MouseWheelScrolled(MouseWheelEventArgs eventArguments, LightningChartUltimate chart)
        {
            // With a wheel action configured and an axis under the mouse ray, the wheel pans or
            // zooms that axis, or both axes of its dimension for the All variants. Otherwise the
            // base view gets the wheel when no item is pressed, and then the pressed item gets it
            // if it is active.
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            // Allowed mouse button action
            if (m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.None)
            {
                // Default methods to pan and zoom axis
                int nMouseX = chart.MouseX;
                int nMouseY = chart.MouseY;

                m_rayMouse = m_owner.GetWorldRayFromScreenPos(new SharpDX.Vector2(nMouseX, nMouseY));

                var clicked = GetNearestMouseClickedItem(eventArguments, m_rayMouse) as MouseItemBase;
                // Only axes react to the configured wheel action; any other picked item falls
                // through to the base and the pressed item.
                if (clicked != null && clicked is Axis3DBase)
                {
                    Axis3DBase axis = (Axis3DBase)clicked;

                    // Determine if this is a positive or negative delta, that is mouse wheel up or
                    // down.
                    bool bWheelUp = eventArguments.Delta > 0;

                    float mousedistance = 0.0f;
                    // A second ray test on the picked axis confirms the hit before any range
                    // changes.
                    if (axis.RayHitTest(m_rayMouse, out mousedistance))
                    {
                        if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan)
                        {
                            // Pans only the axis under the mouse and captures it.
                            this.PanAxisWithMouseWheel(bWheelUp, axis);
                            //Set the mouse over object be axis
                            m_mouseCapture.Item = axis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll)
                        {
                            // Pans both the primary and the secondary axis of the picked axis's
                            // dimension, so they stay in step.
                            if (axis is AxisX3D)
                            {
                                PanAxisWithMouseWheel(bWheelUp, m_XAxisPrimary3D);
                                PanAxisWithMouseWheel(bWheelUp, m_XAxisSecondary3D);
                            }
                            else if (axis is AxisY3D)
                            {
                                PanAxisWithMouseWheel(bWheelUp, m_YAxisPrimary3D);
                                PanAxisWithMouseWheel(bWheelUp, m_YAxisSecondary3D);
                            }
                            else if (axis is AxisZ3D)
                            {
                                PanAxisWithMouseWheel(bWheelUp, m_ZAxisPrimary3D);
                                PanAxisWithMouseWheel(bWheelUp, m_ZAxisSecondary3D);
                            }
                            //Set the mouse over object be axis
                            m_mouseCapture.Item = axis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom)
                        {
                            // Zooms around the axis coordinate under the mouse, so the value at
                            // the pointer stays put.
                            ZoomAxisWithMouseWheel(bWheelUp, axis, axis.GetPlanarAxisCoordAtMouseLocation(m_rayMouse));
                            //Set the mouse over object be axis
                            m_mouseCapture.Item = axis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll)
                        {
                            // The pointer coordinate is read from the picked axis and applied to
                            // both axes of that dimension.
                            float coord = axis.GetPlanarAxisCoordAtMouseLocation(m_rayMouse);
                            if (axis is AxisX3D)
                            {
                                ZoomAxisWithMouseWheel(bWheelUp, m_XAxisPrimary3D, coord);
                                ZoomAxisWithMouseWheel(bWheelUp, m_XAxisSecondary3D, coord);
                            }
                            else if (axis is AxisY3D)
                            {
                                ZoomAxisWithMouseWheel(bWheelUp, m_YAxisPrimary3D, coord);
                                ZoomAxisWithMouseWheel(bWheelUp, m_YAxisSecondary3D, coord);
                            }
                            else if (axis is AxisZ3D)
                            {
                                ZoomAxisWithMouseWheel(bWheelUp, m_ZAxisPrimary3D, coord);
                                ZoomAxisWithMouseWheel(bWheelUp, m_ZAxisSecondary3D, coord);
                            }
                            //Set the mouse over object be axis
                            m_mouseCapture.Item = axis;
                            return true;
                        }
                    }
                }
            }
            
            // Did not zoom/pan axis, give base a chance to handle it
            if (m_itemMouseDowned == null)
            {
                // The base view only sees the wheel when no item is currently pressed.
                if (base.MouseWheelScrolled(eventArguments, chart))
                {
                    return true;
                }
            }
           
            // Mouse event still not handled, give it to item
            if (!m_bRotating && null != m_itemMouseDowned)
            {
                // The pressed item gets the wheel only while the view is not rotating.
                MouseItemBase item = m_itemMouseDowned;

                // An active pressed item, one that is neither idle nor idle mouse-over, receives
                // the wheel.
                bool needsToFreezeEvent = (item.m_mouseStatus != MouseItemBase.ObjectMouseState.IdleMouseOver && 
                    item.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle);

                // In annotations the handling of mouse wheel is also done when annotation is selected 
                if(item is Annotation3D)
                {
                    // A selected annotation also receives the wheel, even when it is idle.
                    needsToFreezeEvent |= (item as Annotation3D).m_bSelected;
                }

                if (needsToFreezeEvent)
                {
                    // When the item stays non-idle after the wheel, it takes the capture if the
                    // capture is free, and the wheel is reported as handled.
                    item.ProcessMouseAction(eventArguments, MouseEventType.WheelScrolled, MouseSearchMode.Default, false, bIsOutsideGraphArea);

                    if (item.m_mouseStatus != MouseItemBase.ObjectMouseState.Idle)
                    {
                        if (m_mouseCapture.Item == null)
                        {
                            m_mouseCapture.Item = item;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Pans the axis range by one percent with the mouse wheel.
        /// </summary>
        private void PanAxisWithMouseWheel(bool wheelup, Axis3DBase axis)
        {
            // Nothing happens unless the axis allows both mouse interaction and mouse scrolling.
            if (!axis.m_bMouseInteraction || !axis.m_bAllowMouseScrolling) return;

            // Wheel up moves the range towards lower values, wheel down towards higher values.
            int neg = wheelup ? -1 : 1;

                double vt1 = axis.m_dMinimum;
                double vt2 = axis.m_dMaximum;
                double diff = axis.m_dMaximum - axis.m_dMinimum;
                // Shifts the range by one hundredth of its width while keeping the width. Example:
                // a range of 0 to 200 with wheel up gives 0 - 200 / 100 = -2, so the new range is
                // -2 to 198.
                double temp = axis.m_dMinimum + neg * diff / 100.0;           

                bool m_Lock = false;
                try
                {
                    // The render-disabled counter is raised under the render target lock, so no
                    // frame is drawn while the range is only half updated. It is lowered again
                    // after the change notification.
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref m_Lock);
                    m_owner.m_renderDisabled++;
                }
                finally
                {
                    if (m_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }

                // The range is set before the notification, which receives the old limits vt1 and
                // vt2.
                axis.SetRange(temp, temp + diff);
               
                axis.NotifyRangeChanged(vt1, vt2);

                bool k_Lock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref k_Lock);
                    // Lowered under the same lock; each increment above is paired with exactly one
                    // decrement.
                    m_owner.m_renderDisabled--;
                }
                finally
                {
                    if (k_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }
        }

        /// <summary>
        /// Zooms the axis range around the given coordinate with the mouse wheel.
        /// </summary>
        private void ZoomAxisWithMouseWheel(bool wheelup, Axis3DBase axis, double coord)
        {
            // Nothing happens unless the axis allows both mouse interaction and mouse scaling.
            if (!axis.m_bMouseInteraction || !axis.m_bAllowMouseScaling)
            {
                return;
            }

            // Wheel up divides the range by this factor, wheel down multiplies it.
            double factor = m_zoomPanOptions.m_dZoomFactor;

            double dimMax = 0;

            // The axis length in world units comes from the view dimension that matches the axis:
            // width for X, height for Y, depth for Z.
            if (axis.m_dimension == AxisDimension3D.X)
            {
                dimMax = m_dimensions.m_fX;
            }
            else if (axis.m_dimension == AxisDimension3D.Y)
            {
                dimMax = m_dimensions.m_fY;
            }
            else
            {
                dimMax = m_dimensions.m_fZ;
            }

            // half is the axis's positive end in world coordinates, because axes run from -half to
            // +half.
            double half = dimMax / 2;

            double vt1 = 0.0;
            double vt2 = 0.0;
            double minVal = axis.m_dMinimum;
            double maxVal = axis.m_dMaximum;

            if (axis.m_scaleType == ScaleType.Linear)
            {
                // Calculate the logical position ratio in current range.
                double halfpnt_diff = half - coord;
                // nPosRatio is the share of the axis lying above the pointer. Example: on an axis
                // 100 long, a pointer at coordinate -25 gives (50 - (-25)) / 100 = 0.75.
                double nPosRatio = halfpnt_diff / dimMax;

                // Look the parameter - wheelup
                double rangeOld = maxVal - minVal;
                // Example: a range of 100 with factor 2 becomes 50 on wheel up and 200 on wheel
                // down.
                double newrange = wheelup ? rangeOld / factor : rangeOld * factor;

                // Calculate screen pnt position in logical
                double pt = axis.TransformCoordToValue(coord, dimMax);

                // Apply the logical position ratio that this
                // position had in prior range to new range.
                if (axis.m_bReversed)
                {
                    // On a reversed axis, higher values lie towards the negative end, so the
                    // offsets are mirrored to keep the value at the pointer fixed.
                    vt1 = pt + newrange * (1 - nPosRatio);
                    vt2 = pt - newrange * (nPosRatio);
                }
                else
                {
                    // Splits the new range around the pointer value. Example: range 0 to 100, axis
                    // 100 long, pointer at coordinate 0 (value 50 with the linear mapping), wheel
                    // up with factor 2: nPosRatio 0.5 and new range 50 give 25 to 75.
                    vt1 = pt - newrange * (1 - nPosRatio);
                    vt2 = pt + newrange * (nPosRatio);
                }

                bool m_Lock = false;
                try
                {
                    // The counter is raised under the render target lock, so no frame is drawn
                    // while the range is changing.
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref m_Lock);
                    m_owner.m_renderDisabled++;
                }
                finally
                {
                    if (m_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }

                // No change notification is sent here, unlike in wheel panning.
                axis.SetRange(vt1, vt2);

                bool k_Lock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref k_Lock);
                    m_owner.m_renderDisabled--;
                }
                finally
                {
                    if (k_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }
            }
            else
            {
                // Calculate the logical position ratio in current range.
                double halfpnt_diff = half - coord;
                // For a non-linear axis the zoom is worked out in coordinate space and converted
                // back to values at the end.
                double nPosRatio = halfpnt_diff / dimMax;

                // Look at the provided parameter.
                double div = wheelup ? 1.0 / factor : factor;

                // Calculate actual length to the value range.
                double logarithmicSpace = dimMax * div;

                // Calculate the positions in log view space.
                double vmin = coord - (1 - nPosRatio) * logarithmicSpace;
                // Example: an axis 100 long, pointer at 0, factor 2, wheel up: the span is 50,
                // nPosRatio is 0.5, vmin = 0 - 0.5 * 50 = -25 and vmax = 25. These coordinates are
                // then turned back into values.
                double vmax = vmin + logarithmicSpace;

                // Convert the ranges back to values
                vt1 = axis.TransformCoordToValue(vmin, dimMax);
                vt2 = axis.TransformCoordToValue(vmax, dimMax);

                bool m_Lock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref m_Lock);
                    m_owner.m_renderDisabled++;
                }
                finally
                {
                    if (m_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }

                // A reversed axis has its converted limits swapped, so the lower value is passed
                // first to SetRange.
                if (!axis.m_bReversed)
                {
                    axis.SetRange(vt1, vt2);
                }
                else
                {
                    axis.SetRange(vt2, vt1);
                }

                bool k_Lock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_owner.m_renderTargetLock, ref k_Lock);
                    m_owner.m_renderDisabled--;
                }
                finally
                {
                    if (k_Lock) System.Threading.Monitor.Exit(m_owner.m_renderTargetLock);
                }
            }
        }

        #region Deserialization

        /// <summary>Called when View3D is deserialized. Resets subnodeowners.</summary>
        protected override void HandleDeserialization()
        {
            // Deserialization can leave these collections null, so each one is recreated empty
            // with this view as owner before the base handler runs.
            if (m_listWaterfallSeries3D == null)
            {
                m_listWaterfallSeries3D = new WaterfallSeries3DObservableCollection(this);
            }

            if (m_listBarSeries3D == null)
            {
                m_listBarSeries3D = new BarSeries3DObservableCollection(this);
            }

            if (m_listSurfaceGridSeries3D == null)
            {
                m_listSurfaceGridSeries3D = new SurfaceGridSeries3DObservableCollection(this);
            }

            if (m_listSurfaceMeshSeries3D == null)
            {
                m_listSurfaceMeshSeries3D = new SurfaceMeshSeries3DObservableCollection(this);
            }

            if (m_listMeshModels == null)
            {
                m_listMeshModels = new MeshModelObservableCollection(this);
            }

            // The wall lists are not serialized and are restored empty. They are not refilled with
            // the wall fields here.
            if (m_listWalls == null)
            {
                m_listWalls = new List<WallBase>();
            }

            if (m_listVisibleWalls == null)
            {
                m_listVisibleWalls = new List<WallBase>();
            }

            // Owners are reassigned only after the base has deserialized and the collections above
            // exist, so every child gets this view as its parent.
            base.HandleDeserialization();
            SetSubNodeOwners(this);
        }
        #endregion

        /// <summary>
        /// Initialize each automatically.
        /// This function is called from base class.
        /// </summary>
        /// <param name="ownerNode">3D view.</param>
        /// <returns>True if initialization was successful.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Re-parents every child to this view and returns true if any child reported a change.
            // Changes to the mesh model and rectangle counts also count as changes. When the total
            // series count has changed, the legend is rebuilt and all series draw data is freed.
            bool bSombody = base.SetSubNodeOwners(ownerNode);

            // The axes are called without null checks, relying on the setters to have replaced any
            // null axis with a default.
            bSombody |= this.m_XAxisPrimary3D.SetSubNodeOwners(this);
            bSombody |= this.m_XAxisSecondary3D.SetSubNodeOwners(this);
            bSombody |= this.m_YAxisPrimary3D.SetSubNodeOwners(this);
            bSombody |= this.m_YAxisSecondary3D.SetSubNodeOwners(this);
            bSombody |= this.m_ZAxisPrimary3D.SetSubNodeOwners(this);
            bSombody |= this.m_ZAxisSecondary3D.SetSubNodeOwners(this);

            // Walls can be null, because their change callbacks accept null, so each one is
            // checked.
            if (null != m_wallBottom) bSombody |= this.m_wallBottom.SetSubNodeOwners(this);
            if (null != m_wallTop) bSombody |= this.m_wallTop.SetSubNodeOwners(this);
            if (null != m_wallLeft) bSombody |= this.m_wallLeft.SetSubNodeOwners(this);
            if (null != m_wallRight) bSombody |= this.m_wallRight.SetSubNodeOwners(this);
            if (null != m_wallFront) bSombody |= this.m_wallFront.SetSubNodeOwners(this);
            if (null != m_wallBack) bSombody |= this.m_wallBack.SetSubNodeOwners(this);


            // Only series returned by GetAll3DSeries are re-parented here, and the count of that
            // list is compared with the stored count below.
            List<SeriesBase3D> allseries = GetAll3DSeries();
            foreach (SeriesBase3D chart in allseries)
            {
                bSombody |= chart.SetSubNodeOwners(this);
            }

            // Set meshmodel's owner
            if (m_previousMeshModelCount != m_listMeshModels.Count)
            {
                // A changed mesh model count forces a true result even if no model reported a
                // change. The stored count is updated, so the same change is not reported again by
                // areExtraSeriesAdded.
                bSombody = true;
                m_previousMeshModelCount = m_listMeshModels.Count;
            }
            foreach (MeshModel meshModel in m_listMeshModels)
            {
                bSombody |= meshModel.SetSubNodeOwners(this);
            }

            // Set rectangle3D's owner
            if (m_previousRectangleCount != m_listRectangles.Count)
            {
                // The rectangle count is handled the same way and shares its stored count with
                // areExtraSeriesAdded.
                bSombody = true;
                m_previousRectangleCount = m_listRectangles.Count;
            }
            foreach (Rectangle3D rect in m_listRectangles)
            {
                bSombody |= rect.SetSubNodeOwners(this);
            }

            // Set annotations' owner
            foreach (Arction.WPF.LightningChartUltimate.Annotations.Annotation3D annotation in m_listAnnotations)
            {
                bSombody |= annotation.SetSubNodeOwners(this);
            }

            // Set polygons' owner
            foreach (Polygon3D polygon in m_listPolygons)
            {
                bSombody |= polygon.SetSubNodeOwners(this);
            }

            // Set 3D legend box's owner
            if (m_legendBox3D != null)
            {
                bSombody |= m_legendBox3D.SetSubNodeOwners(this);
            }
     
            // Update controls
            int arrayCurrentCount = allseries.Count;
            // Example: going from three series to four rebuilds a visible legend, frees every
            // series' draw data, and stores 4.
            if (arrayCurrentCount != m_listPreviousSeriesCount)
            {
                if (m_legendBox3D != null && m_legendBox3D.m_bVisible)
                {
                    ForceLegendBoxToRebuild();
                }
                // Runs whether or not the legend is visible, so series draw data is refreshed
                // whenever the series count changes.
                ForceBarSeriesSort();

                // Update the previous series count to be able to identify
                // whether series have been added to the chart.
                m_listPreviousSeriesCount = arrayCurrentCount;
            }

            // The result covers the base, the axes, the walls, every child collection and the
            // legend box.
            return bSombody;
        }

        /// <summary>
        /// Checks if series, bar and extra series count has changed.
        /// </summary>
        /// <returns>True if any count has changed.</returns>
        internal bool areExtraSeriesAdded()
        {
            // Compares each collection's count with its stored snapshot, and overwrites every
            // snapshot that differs. A second call with no changes in between returns false.
            bool bResult = false;
            // Check if bars have been added or changed
            if (m_previousBarSeriesCount != m_listBarSeries3D.Count)
            {
                bResult = true;
                // Updated in place, so the next call compares against the current bar count.
                m_previousBarSeriesCount = m_listBarSeries3D.Count;
            }

            // Check if point line series have been added or changed
            if (m_previousPointLineSeriesCount != m_listPointLineSeries3D.Count)
            {
                bResult = true;
                m_previousPointLineSeriesCount = m_listPointLineSeries3D.Count;
            }

            // Check if surface grid series have been added or changed
            if (m_previousSurfaceGridSeriesCount != m_listSurfaceGridSeries3D.Count)
            {
                bResult = true;
                m_previousSurfaceGridSeriesCount = m_listSurfaceGridSeries3D.Count;
            }

            // Check if surface mesh series have been added or changed
            if (m_previousSurfaceMeshSeriesCount != m_listSurfaceMeshSeries3D.Count)
            {
                bResult = true;
                m_previousSurfaceMeshSeriesCount = m_listSurfaceMeshSeries3D.Count;
            }

            // Check if waterfall series have been added or changed
            if (m_previousWaterfallSeriesCount != m_listWaterfallSeries3D.Count)
            {
                bResult = true;
                m_previousWaterfallSeriesCount = m_listWaterfallSeries3D.Count;
            }

            // Check if annotations have been added or changed
            if (m_previousAnnotationCount != m_listAnnotations.Count)
            {
                bResult = true;
                m_previousAnnotationCount = m_listAnnotations.Count;
            }

            // Check if meshmodels have been added or changed
            if (m_previousMeshModelCount != m_listMeshModels.Count)
            {
                bResult = true;
                m_previousMeshModelCount = m_listMeshModels.Count;
            }

            // Check if rectangles have been added or changed
            if (m_previousRectangleCount != m_listRectangles.Count)
            {
                bResult = true;
                m_previousRectangleCount = m_listRectangles.Count;
            }

            // Check if lights have been added or changed
            if (m_previousLightCount != m_listLights.Count)
            {
                // m_listLights must be non-null whenever this runs, because it is read without a
                // check.
                bResult = true;
                m_previousLightCount = m_listLights.Count;
            }

            // True if at least one of the nine counts differed from its snapshot.
            return bResult;
        }

        /// <summary>
        /// Prepares the panning.
        /// </summary>
        internal override void PreparePanning(int nMouseX, int nMouseY, MouseButtonAction3D button)
        {
            // The base call runs first and sets the pan mode read below. This override then
            // records the starting ranges of the two primary axes that the mode will move.
            base.PreparePanning(nMouseX, nMouseY, button);

            // Pan and PanPrimaryXZ both store the X and Z primary ranges. Plain Pan moves the
            // camera target instead of axis ranges, so those stored ranges are not used by it.
            switch (m_bPanning)
            {
                case MouseButtonAction3D.Pan:
                case MouseButtonAction3D.PanPrimaryXZ:
                    // Store initial axes ranges.
                    m_rangePanningStartAMin = m_XAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_XAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                    break;

                case MouseButtonAction3D.PanPrimaryXY:
                    m_rangePanningStartAMin = m_XAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_XAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_YAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_YAxisPrimary3D.m_dMaximum;
                    break;

                case MouseButtonAction3D.PanPrimaryYZ:
                    m_rangePanningStartAMin = m_YAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartAMax = m_YAxisPrimary3D.m_dMaximum;
                    m_rangePanningStartBMin = m_ZAxisPrimary3D.m_dMinimum;
                    m_rangePanningStartBMax = m_ZAxisPrimary3D.m_dMaximum;
                    break;

                case MouseButtonAction3D.Rotate:
                    break;
            }
        }

        /// <summary>
        /// Applies a pan step measured from the state saved when panning began. Plain Pan moves the
        /// camera target; the PanPrimary modes shift the two primary axis ranges of their plane
        /// from their saved start ranges.
        /// </summary>
        internal override void ProcessPanning(SharpDX.Vector3 coordDiff, int nMouseX, int nMouseY)
        {
            switch (m_bPanning)
            {
                case MouseButtonAction3D.Pan:
                    // The offset is added to the target saved at mouse down, not to the current
                    // target, so repeated moves do not accumulate.
                    var target = m_vPanStartCamTarget + coordDiff;
                    // Apply the translation to the camera target.
                    m_camera.m_target.m_fX = target.X;
                    m_camera.m_target.m_fY = target.Y;
                    m_camera.m_target.Z = target.Z;
                    break;
                case MouseButtonAction3D.PanPrimaryXZ:
                    {
                        // Get primary axes new values.
                        double valueAtZero, valueCurrent;
                        // Example: a start range of 0 to 100, with value 40 where the pan started
                        // and 50 under the mouse now, gives a difference of -10, so the range
                        // becomes -10 to 90 and the grabbed value follows the pointer.
                        m_XAxisPrimary3D.GetValueAtMouseWithStap(nMouseX, nMouseY, m_rangePanningStartAMin, m_rangePanningStartAMax, out valueAtZero, out valueCurrent);
                        double differenceX = valueAtZero - valueCurrent;
                        m_XAxisPrimary3D.SetRange(m_rangePanningStartAMin + differenceX, m_rangePanningStartAMax + differenceX);

                        // The Z axis is shifted the same way, using its own start range and
                        // values.
                        m_ZAxisPrimary3D.GetValueAtMouseWithStap(nMouseX, nMouseY, m_rangePanningStartBMin, m_rangePanningStartBMax, out valueAtZero, out valueCurrent);
                        differenceX = valueAtZero - valueCurrent;
                        m_ZAxisPrimary3D.SetRange(m_rangePanningStartBMin + differenceX, m_rangePanningStartBMax + differenceX);
                    }
                    break;

                // PanPrimaryXY adds the X and Y components of coordDiff directly to the saved X
                // and Y ranges; no value conversion is done in this method.
                case MouseButtonAction3D.PanPrimaryXY:
                    // Pan in XY plane.
                    m_XAxisPrimary3D.SetRange(m_rangePanningStartAMin + coordDiff.X, m_rangePanningStartAMax + coordDiff.X);
                    m_YAxisPrimary3D.SetRange(m_rangePanningStartBMin + coordDiff.Y, m_rangePanningStartBMax + coordDiff.Y);
                    break;

                // PanPrimaryYZ adds the Y and Z components of coordDiff to the saved Y and Z
                // ranges.
                case MouseButtonAction3D.PanPrimaryYZ:
                    // Pan in YZ plane.
                    m_YAxisPrimary3D.SetRange(m_rangePanningStartAMin + coordDiff.Y, m_rangePanningStartAMax + coordDiff.Y);
                    m_ZAxisPrimary3D.SetRange(m_rangePanningStartBMin + coordDiff.Z, m_rangePanningStartBMax + coordDiff.Z);
                    break;

                case MouseButtonAction3D.None:
                    break;
                case MouseButtonAction3D.Rotate:
                    break;
            }
        }

        /// <summary>
        /// String
        /// </summary>
        public override string ToString()
        {
            // Fixed display text for this view.
            return "View 3D";
        }

        #region ThreadProcessingItem

        /// <summary>
        /// Per-worker parameters for ArrayTransformDataProcess. The struct is boxed when queued or
        /// started, but its array, axis and event fields are references shared with the caller.
        /// </summary>
        internal struct ArrayTransformDataForThread
        {
            /// <summary>
            /// The surface point grid; workers only read it.
            /// </summary>
            internal SurfacePoint[,] mesh;
            internal Axis3DBase axisX3D;
            internal Axis3DBase axisY3D;
            internal Axis3DBase axisZ3D;

            /// <summary>
            /// Value-to-coordinate multipliers for linear axes, each the axis length divided by the
            /// value span, or 0 when the span is zero.
            /// </summary>
            internal double divX;
            internal double divY;
            internal double divZ;

            /// <summary>
            /// The view dimensions used as axis lengths; coordinates run from minus half to plus
            /// half of each length.
            /// </summary>
            internal double axisWidth;
            internal double axisHeight;
            internal double axisDepth;

            /// <summary>
            /// The first row index and the number of rows this worker converts; leng2 is the row
            /// length.
            /// </summary>
            internal int startInd;
            internal int count;
            internal int leng2;
            /// <summary>
            /// The shared output array; each worker fills only its own rows.
            /// </summary>
            internal SharpDX.Vector3[][] arrPatch;
            /// <summary>
            /// Set when the worker finishes in thread pool mode; null when a dedicated thread is
            /// used and joined instead.
            /// </summary>
            internal System.Threading.ManualResetEvent finished;
        }
        #endregion
    }
}
