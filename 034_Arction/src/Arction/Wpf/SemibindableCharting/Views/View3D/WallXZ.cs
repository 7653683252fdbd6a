/*
 * Describes one wall in the XZ plane of a 3D view, such as the top or bottom face, and turns the
 * grid strip positions of the chosen X and Z axes into line vertex pairs on that wall. Dependency
 * properties select the primary or secondary source axis, the strip mode and the two strip colors.
 * Each change callback copies the new value into an internal field, marks the wall dirty and
 * notifies the chart node. GetData reads those fields, picks the axes from the owning View3D, sets
 * the wall's height from its type, and returns major and minor vertices plus custom tick data for
 * X and Z.
 */
using System.Windows;
using System;

namespace Arction.Wpf.SemibindableCharting.Views.View3D
{
    /// <summary>
    /// XZ plane wall.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("XZ plane wall.")]
    public class WallXZ : WallBase
    {
        /// <summary>
        /// Create new instance of WallXZ.
        /// </summary>
        public WallXZ(IChartNode owner, WallType type)
            : base(owner, type)
        {
            // Runs the shared setup after the base constructor has stored the owner and the wall
            // type.
            Construct();
        }

        /// <summary>
        /// Create new instance of WallXZ.
        /// </summary>
        public WallXZ()
        {
            // Creates a wall with no owner, which is the form CreateInstanceCore uses. GetData
            // needs an owner that is a View3D before it can read axes and dimensions.
            Construct();
        }

        #region Grid

        /// <summary>
        /// Internal copy of XGridAxis that GetData reads. It starts at Primary, matching the
        /// property default, so the callback's equality check agrees with the property.
        /// </summary>
        internal GridAxis m_xGridAxis = GridAxis.Primary;
        /// <summary>
        /// Internal copy of ZGridAxis, kept in step by ZGridAxisChanged and used by GetData to
        /// choose the Z axis.
        /// </summary>
        internal GridAxis m_zGridAxis = GridAxis.Primary;

        #endregion

        #region DependencyProperty XGridAxis

        /// <summary>
        /// Identifies the <see cref="XGridAxis"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty XGridAxisProperty = DependencyProperty.Register(
            "XGridAxis",
            typeof(GridAxis),
            typeof(WallXZ),
            new PropertyMetadata(GridAxis.Primary, new PropertyChangedCallback(XGridAxisChanged)));

        /// <summary>
        /// Source axis for X grid.
        /// </summary>
        [System.ComponentModel.DefaultValue(GridAxis.Primary)]
        [System.ComponentModel.Description("Gets or sets source axis for X grid. This is a dependency property.")]
        public GridAxis XGridAxis
        {
            get { return (GridAxis)GetValue(XGridAxisProperty); }
            set { SetValue(XGridAxisProperty, value); }
        }

        /// <summary>
        /// Mirrors XGridAxis into m_xGridAxis. An equal value returns early, so the wall is not
        /// marked dirty and the node is not notified.
        /// </summary>
        internal static void XGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXZ)d;
            GridAxis newValue = (GridAxis)e.NewValue;

            if (view.m_xGridAxis == newValue)
                return;

            view.m_xGridAxis = newValue;
            view.IsDirty = true;
            // Each callback in this class ends the same way: it flags the wall dirty, then raises
            // a node change with code 0 and no argument.
            view.ChartNode_Changed(0, null);
        }

        #endregion

        #region DependencyProperty ZGridAxis

        /// <summary>
        /// Identifies the <see cref="ZGridAxis"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ZGridAxisProperty = DependencyProperty.Register(
            "ZGridAxis",
            typeof(GridAxis),
            typeof(WallXZ),
            new PropertyMetadata(GridAxis.Primary, new PropertyChangedCallback(ZGridAxisChanged)));

        /// <summary>
        /// Source axis for Z grid.
        /// </summary>
        [System.ComponentModel.DefaultValue(GridAxis.Primary)]
        [System.ComponentModel.Description("Gets or sets source axis for Z grid. This is a dependency property.")]
        public GridAxis ZGridAxis
        {
            get { return (GridAxis)GetValue(ZGridAxisProperty); }
            set { SetValue(ZGridAxisProperty, value); }
        }

        /// <summary>
        /// Mirrors ZGridAxis into m_zGridAxis, with the same equal-value early return and the same
        /// dirty-then-notify steps.
        /// </summary>
        internal static void ZGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXZ)d;
            GridAxis newValue = (GridAxis)e.NewValue;

            if (view.m_zGridAxis == newValue)
                return;

            view.m_zGridAxis = newValue;
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion


        #region DependencyProperty GridStrips

        /// <summary>
        /// Identifies the <see cref="GridStrips"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GridStripsProperty = DependencyProperty.Register(
            "GridStrips",
            typeof(WallGridStripXZ),
            typeof(WallXZ),
            new PropertyMetadata(WallGridStripXZ.Both, new PropertyChangedCallback(GridStripsChanged)));

        /// <summary>
        /// Grid Color strips.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid color strips. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(WallGridStripXZ.Both)]
        public WallGridStripXZ GridStrips
        {
            get { return (WallGridStripXZ)GetValue(GridStripsProperty); }
            set { SetValue(GridStripsProperty, value); }
        }

        internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXZ)d;
            WallGridStripXZ newValue = (WallGridStripXZ)e.NewValue;
            // The cast keeps the underlying number, so each WallGridStripXZ member must match the
            // numeric value of the WallGridStrips member it stands for. The result goes into the
            // inherited m_wallGridStrips field.
            var enumVal = (WallGridStrips)newValue;

            if (view.m_wallGridStrips == enumVal)
                return;

            view.m_wallGridStrips = enumVal;
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion


        #region DependencyProperty GridStripColorX

        /// <summary>
        /// Identifies the <see cref="GridStripColorX"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GridStripColorXProperty = DependencyProperty.Register(
            "GridStripColorX",
            typeof(System.Windows.Media.Color),
            typeof(WallXZ),
            new PropertyMetadata(DefaultColors.WallGridStrip1Wpf, new PropertyChangedCallback(GridStripColorXChanged)));

        /// <summary>
        /// Grid strip color for X dimension.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid strip color for X dimension. This is a dependency property.")]
        public System.Windows.Media.Color GridStripColorX
        {
            get { return (System.Windows.Media.Color)GetValue(GridStripColorXProperty); }
            set { SetValue(GridStripColorXProperty, value); }
        }

        /// <summary>
        /// Converts the WPF color to the GDI color type before comparing, so both the check and the
        /// stored m_colorWallGridDim1 use the converted value. X strips use dimension 1.
        /// </summary>
        internal static void GridStripColorXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXZ)d;
            var newValue = ConversionRoutines.ConvertColorFromWpfToGdi((System.Windows.Media.Color)e.NewValue);

            if (view.m_colorWallGridDim1 == newValue)
                return;

            view.m_colorWallGridDim1 = newValue;
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion


        #region DependencyProperty GridStripColorZ

        /// <summary>
        /// Identifies the <see cref="GridStripColorZ"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GridStripColorZProperty = DependencyProperty.Register(
            "GridStripColorZ",
            typeof(System.Windows.Media.Color),
            typeof(WallXZ),
            new PropertyMetadata(DefaultColors.WallGridStrip2Wpf, new PropertyChangedCallback(GridStripColorZChanged)));

        /// <summary>
        /// Grid strip color for Z dimension.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid strip color for Z dimension. This is a dependency property.")]
        public System.Windows.Media.Color GridStripColorZ
        {
            get { return (System.Windows.Media.Color)GetValue(GridStripColorZProperty); }
            set { SetValue(GridStripColorZProperty, value); }
        }

        /// <summary>
        /// On this wall, dimension 2 belongs to Z, so the converted color is stored in
        /// m_colorWallGridDim2.
        /// </summary>
        internal static void GridStripColorZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXZ)d;
            var newValue = ConversionRoutines.ConvertColorFromWpfToGdi((System.Windows.Media.Color)e.NewValue);

            if (view.m_colorWallGridDim2 == newValue)
                return;

            view.m_colorWallGridDim2 = newValue;
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>  
        protected override
            void Dispose(bool disposing)
        {

            //Call base method.
            base.Dispose(disposing);
        }

        #region Internals

        /// <summary>
        /// Every in-range major or minor strip value becomes two vertices that span the wall, so
        /// the arrays hold pairs. An output stays null when its axis is not selected or has no
        /// strips. countToVertex and countToVertexZ hold the custom tick entries for the X and Z
        /// major strips.
        /// </summary>
        internal override void GetData(
            out int[] countToVertex,
            out int[] countToVertexZ,
            out SharpDX.Mathematics.Vector3[] wallGridStripsPrimary_p,
            out SharpDX.Mathematics.Vector3[] wallGridStripsSecondary_p,
            out SharpDX.Mathematics.Vector3[] wallGridStripsPrimary_z,
            out SharpDX.Mathematics.Vector3[] wallGridStripsSecondary_z)
        {
            countToVertex = null;
            countToVertexZ = null;
            Axes.AxisX3D xAxis = null;
            Axes.AxisZ3D zAxis = null;
            // The owner must be a View3D, because axes and box dimensions are read straight from
            // its fields.
            View3D view = m_chartNode as View3D;

            // A grid axis value other than Primary or Secondary leaves xAxis null. The X section
            // is then skipped and its outputs stay null.
            if (m_xGridAxis == GridAxis.Primary)
                xAxis = view.m_XAxisPrimary3D;
            else if (m_xGridAxis == GridAxis.Secondary)
                xAxis = view.m_XAxisSecondary3D;

            if (m_zGridAxis == GridAxis.Primary)
                zAxis = view.m_ZAxisPrimary3D;
            else if (m_zGridAxis == GridAxis.Secondary)
                zAxis = view.m_ZAxisSecondary3D;

            SharpDX.Mathematics.Vector3[] Pp_xAxis = null;
            SharpDX.Mathematics.Vector3[] Sp_xAxis = null;
            SharpDX.Mathematics.Vector3[] Pz_zAxis = null;
            SharpDX.Mathematics.Vector3[] Sz_zAxis = null;
            float fY = 0;

            // Sets the wall's height in a box centered on the origin. With m_fY = 80, Top gives fY
            // = 40 and Bottom gives -40. Any other wall type leaves fY at 0.
            if (m_wallType == WallType.Top)
                fY = view.m_dimensions.m_fY / 2.0f;
            else if (m_wallType == WallType.Bottom)
                fY = -view.m_dimensions.m_fY / 2.0f;

            //Update X axis.
            if (xAxis != null && xAxis.MajorGridStrips != null)
            {
                int nLen = xAxis.MajorGridStrips.Length;

                // The real tick count is computed from the full strip array length, before any
                // strips are filtered out by range.
                RealTicksCountDim1 = CalculateRealTicksCount(xAxis, nLen, WallGridStrips.Dimension1);

                // Sized for every strip in range at two vertices each, then trimmed once the
                // actual count is known.
                Pp_xAxis = new SharpDX.Mathematics.Vector3[nLen * 2];
                countToVertex = new int[nLen];
                int nPoints = 0;
                float fv = 0;
                float fX = view.m_dimensions.m_fX;
                // On this wall, X strips are lines running along Z, from minus half depth to plus
                // half depth. Despite the names fHeight and fHeight1, these values are depth
                // coordinates.
                float fHeight = -view.m_dimensions.m_fZ / 2.0f;
                float fHeight1 = -fHeight;
                int nCustomTicks = 0;

                for (int i = 0; i < nLen; i++)
                {
                    double d = xAxis.MajorGridStrips[i];
                    // Duplicated min & max ticks to be excluded from wall's grid strips too.
                    if (xAxis.m_dMinimum <= d && d <= xAxis.m_dMaximum)
                    {
                        //Scale value.
                        fv = xAxis.TransformValueToRenderingSpace(d, fX);

                        // The near end at minus half depth comes first, then the far end, both at
                        // the wall's height fY. For example, 4 strips with 2 in range fill 4 of 8
                        // slots.
                        Pp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fY, fHeight);
                        Pp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fY, fHeight1);

                        if(xAxis.m_bCustomTicksEnabled && xAxis.CustomTicks != null)
                        {
                            // Calculate how many custom ticks on this wall.
                            UpdateCustomTick(countToVertex, ref nCustomTicks, d, xAxis.CustomTicks);
                        }
                    }
                }
                // Trims the array to exactly nPoints vertices. If nothing is in range, the array
                // is empty rather than null.
                if (Pp_xAxis.Length >= nPoints)
                    Array.Resize(ref Pp_xAxis, nPoints);

                // Keeps only the entries counted through UpdateCustomTick. It shrinks to zero
                // length when custom ticks are off.
                if (countToVertex.Length != nCustomTicks)
                    Array.Resize(ref countToVertex, nCustomTicks);

                //Update X axis minor grid.
                if (xAxis.MinorGridStrips != null)
                {
                    // Minor strips are handled only when major strips exist. Otherwise this array
                    // stays null.
                    int nLen2 = xAxis.MinorGridStrips.Length;
                    Sp_xAxis = new SharpDX.Mathematics.Vector3[nLen2 * 2];
                    nPoints = 0;
                    for (int i = 0; i < nLen2; i++)
                    {
                        // xAxis.MinorGridStrips[i] is sorted from axis minimum to maximum.
                        double d = xAxis.MinorGridStrips[i];
                        if (xAxis.m_dMinimum <= d && d <= xAxis.m_dMaximum)
                        {
                            //Scale value.
                            fv = xAxis.TransformValueToRenderingSpace(d, fX);

                            // Minor X lines use the same near-then-far pair layout as the major X
                            // lines.
                            Sp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fY, fHeight);
                            Sp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fY, fHeight1);
                        }
                    }
                    // Trims to the filled length, since every minor value outside the axis range
                    // has been dropped.
                    if (Sp_xAxis.Length >= nPoints)
                        Array.Resize(ref Sp_xAxis, nPoints);
                }
            }

            //Update Z axis.
            if (zAxis != null && zAxis.MajorGridStrips != null)
            {
                int nLen = zAxis.MajorGridStrips.Length;

                // Z uses dimension 2 for its real tick count, which matches the color set through
                // GridStripColorZ.
                RealTicksCountDim2 = CalculateRealTicksCount(zAxis, nLen, WallGridStrips.Dimension2);

                Pz_zAxis = new SharpDX.Mathematics.Vector3[nLen * 2];
                countToVertexZ = new int[nLen];
                int nPoints = 0;
                float fv = 0;
                float fZ = view.m_dimensions.m_fZ;
                // Z strips are lines running along X, from minus half width to plus half width, at
                // a depth given by the scaled Z value.
                float fWidth = -view.m_dimensions.m_fX / 2.0f;
                float fWidthM = -fWidth;
                int nCustomTicks = 0;

                for (int i = 0; i < nLen; i++)
                {
                    double d = zAxis.MajorGridStrips[i];
                    if (zAxis.m_dMinimum <= d && d <= zAxis.m_dMaximum)
                    {
                        //Scale value.
                        fv = zAxis.TransformValueToRenderingSpace(d, fZ);

                        // Each kept Z value gives a pair at depth fv, one at each side edge, both
                        // at the wall's height fY.
                        Pz_zAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidth, fY, fv);
                        Pz_zAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidthM, fY, fv);

                        if (zAxis.m_bCustomTicksEnabled && zAxis.CustomTicks != null)
                        {
                            // Calculate how many custom ticks on this wall.
                            UpdateCustomTick(countToVertexZ, ref nCustomTicks, d, zAxis.CustomTicks);
                        }
                    }
                }
                if (Pz_zAxis.Length >= nPoints)
                    Array.Resize(ref Pz_zAxis, nPoints);

                // Shrinks countToVertexZ to the entries actually counted, as is done for X.
                if (countToVertexZ.Length != nCustomTicks)
                    Array.Resize(ref countToVertexZ, nCustomTicks);

                //Update Z axis minor grid.
                if (zAxis.MinorGridStrips != null)
                {
                    // Z minor strips run only inside the Z major block and use the same
                    // left-then-right layout.
                    int nLen2 = zAxis.MinorGridStrips.Length;
                    Sz_zAxis = new SharpDX.Mathematics.Vector3[nLen2 * 2];
                    nPoints = 0;
                    for (int i = 0; i < nLen2; i++)
                    {
                        // zAxis.MinorGridStrips[i] is sorted from axis minimum to maximum.
                        double d = zAxis.MinorGridStrips[i];
                        if (zAxis.m_dMinimum <= d && d <= zAxis.m_dMaximum)
                        {
                            //Scale value.
                            fv = zAxis.TransformValueToRenderingSpace(d, fZ);

                            Sz_zAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidth, fY, fv);
                            Sz_zAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidthM, fY, fv);
                        }
                    }
                    // Trims the Z minor vertices to the number filled; the count can be zero.
                    if (Sz_zAxis.Length >= nPoints)
                        Array.Resize(ref Sz_zAxis, nPoints);
                }
            }

            // Outputs that were never processed keep their initial null, so a caller can receive
            // either null or an empty array.
            wallGridStripsPrimary_p = Pp_xAxis;
            wallGridStripsSecondary_p = Sp_xAxis;
            wallGridStripsPrimary_z = Pz_zAxis;
            wallGridStripsSecondary_z = Sz_zAxis;
        }
        

        /// <summary>
        /// Returns textual representation of this wall.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string for every wall.
            return "";
        }
        #endregion

        #region Methods

        /// <summary>
        /// Freezable interface.
        /// </summary>
        /// <returns>New instance of this object.</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning asks for a fresh instance through this override. It is built
            // without an owner, using the parameterless constructor.
            return new WallXZ();
        }
        #endregion
    }
}
