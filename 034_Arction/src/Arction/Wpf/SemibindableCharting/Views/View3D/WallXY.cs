/*
 * Describes one wall in the XY plane of a 3D view and turns the grid strip positions of the chosen
 * X and Y axes into line vertex pairs on that wall. Dependency properties select the primary or
 * secondary source axis, the strip mode and the two strip colors. Each change callback copies the
 * new value into an internal field, marks the wall dirty and notifies the chart node. GetData
 * reads those fields, not the properties. It picks the axes from the owning View3D, places the
 * wall at the front or back of the view depth, and returns major and minor vertex arrays plus
 * custom tick data for each dimension.
 */
using System.Windows;
using System;

namespace Arction.Wpf.SemibindableCharting.Views.View3D
{
    /// <summary>
    /// XY plane wall.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("XY plane wall.")]
    public class WallXY : WallBase
    {
        /// <summary>
        /// Create new instance of WallXY.
        /// </summary>
        public WallXY(IChartNode owner, WallType type)
            : base(owner, type)
        {
            // Runs the shared setup after the base constructor has stored the owner and the wall
            // type.
            Construct();
        }

        /// <summary>
        /// Create new instance of WallXY.
        /// </summary>
        public WallXY()
        {
            // Creates a wall with no owner, which is the form CreateInstanceCore uses. GetData
            // needs an owner that is a View3D, because it reads that view's axes and dimensions.
            Construct();
        }

        #region Grid

        /// <summary>
        /// Internal copy of XGridAxis that GetData reads. It starts at Primary, the same as the
        /// property default, so the callback's equality check agrees with the property from the
        /// start.
        /// </summary>
        internal GridAxis m_xGridAxis = GridAxis.Primary;
        /// <summary>
        /// Internal copy of YGridAxis, kept in step with the property by YGridAxisChanged and read
        /// by GetData when it picks the Y axis.
        /// </summary>
        internal GridAxis m_yGridAxis = GridAxis.Primary;

        #endregion


        #region DependencyProperty XGridAxis

        /// <summary>
        /// Identifies the <see cref="XGridAxis"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty XGridAxisProperty = DependencyProperty.Register(
            "XGridAxis",
            typeof(GridAxis),
            typeof(WallXY),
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
        /// Mirrors XGridAxis into m_xGridAxis. The early return on an equal value skips the dirty
        /// flag and the node notification when GetData would produce the same result.
        /// </summary>
        internal static void XGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXY)d;
            GridAxis newValue = (GridAxis)e.NewValue;

            if (view.m_xGridAxis == newValue)
                return;

            view.m_xGridAxis = newValue;
            // Flags the wall dirty and then raises the node change with code 0 and no argument,
            // the same pair of steps every callback in this class ends with.
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion


        #region DependencyProperty YGridAxis

        /// <summary>
        /// Identifies the <see cref="YGridAxis"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty YGridAxisProperty = DependencyProperty.Register(
            "YGridAxis",
            typeof(GridAxis),
            typeof(WallXY),
            new PropertyMetadata(GridAxis.Primary, new PropertyChangedCallback(YGridAxisChanged)));

        /// <summary>
        /// Source axis for Y grid.
        /// </summary>
        [System.ComponentModel.DefaultValue(GridAxis.Primary)]
        [System.ComponentModel.Description("Gets or sets source axis for Y grid. This is a dependency property.")]
        public GridAxis YGridAxis
        {
            get { return (GridAxis)GetValue(YGridAxisProperty); }
            set { SetValue(YGridAxisProperty, value); }
        }

        /// <summary>
        /// Mirrors YGridAxis into m_yGridAxis, with the same equal-value early return and the same
        /// dirty-then-notify steps as the X callback.
        /// </summary>
        internal static void YGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXY)d;
            GridAxis newValue = (GridAxis)e.NewValue;

            if (view.m_yGridAxis == newValue)
                return;

            view.m_yGridAxis = newValue;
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
            typeof(WallGridStripXY),
            typeof(WallXY),
            new PropertyMetadata(WallGridStripXY.Both, new PropertyChangedCallback(GridStripsChanged)));

        /// <summary>
        /// Grid Color strips.
        /// </summary>
        [System.ComponentModel.DefaultValue(WallGridStripXY.Both)]
        [System.ComponentModel.Description("Gets or sets grid color strips. This is a dependency property.")]
        public WallGridStripXY GridStrips
        {
            get { return (WallGridStripXY)GetValue(GridStripsProperty); }
            set { SetValue(GridStripsProperty, value); }
        }

        internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXY)d;
            WallGridStripXY newValue = (WallGridStripXY)e.NewValue;
            // The cast keeps the underlying number, so each WallGridStripXY member must carry the
            // same value as the WallGridStrips member it stands for. The result is stored in the
            // inherited m_wallGridStrips field.
            WallGridStrips enumVal = (WallGridStrips)newValue;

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
            typeof(WallXY),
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
        /// Converts the WPF color to the GDI color type before comparing, so both the equality
        /// check and the stored m_colorWallGridDim1 use the converted value. X strips use dimension
        /// 1.
        /// </summary>
        internal static void GridStripColorXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXY)d;
            var newValue = ConversionRoutines.ConvertColorFromWpfToGdi((System.Windows.Media.Color)e.NewValue);

            if (view.m_colorWallGridDim1 == newValue)
                return;

            view.m_colorWallGridDim1 = newValue;
            view.IsDirty = true;
            view.ChartNode_Changed(0, null);
        }

        #endregion


        #region DependencyProperty GridStripColorY

        /// <summary>
        /// Identifies the <see cref="GridStripColorY"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GridStripColorYProperty = DependencyProperty.Register(
            "GridStripColorY",
            typeof(System.Windows.Media.Color),
            typeof(WallXY),
            new PropertyMetadata(DefaultColors.WallGridStrip2Wpf, new PropertyChangedCallback(GridStripColorYChanged)));

        /// <summary>
        /// Grid strip color for Y dimension.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets grid strip color for Y dimension. This is a dependency property.")]
        public System.Windows.Media.Color GridStripColorY
        {
            get { return (System.Windows.Media.Color)GetValue(GridStripColorYProperty); }
            set { SetValue(GridStripColorYProperty, value); }
        }

        /// <summary>
        /// Same pattern as the X color, but it writes m_colorWallGridDim2, the dimension 2 color
        /// that this wall uses for Y.
        /// </summary>
        internal static void GridStripColorYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (WallXY)d;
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
        /// Every in-range major or minor strip value becomes two points spanning the wall, so the
        /// vertices come in pairs and their count is twice the number of kept values. An output
        /// stays null when its axis is not selected or has no strips. countToVertex and
        /// countToVertexY hold the custom tick entries for the X and Y major strips.
        /// </summary>
        internal override void GetData(
            out int[] countToVertex,
            out int[] countToVertexY,
            out SharpDX.Mathematics.Vector3[] wallGridStripsPrimary_p,
            out SharpDX.Mathematics.Vector3[] wallGridStripsSecondary_p,
            out SharpDX.Mathematics.Vector3[] wallGridStripsPrimary_y,
            out SharpDX.Mathematics.Vector3[] wallGridStripsSecondary_y)
        {
            countToVertex = null;
            countToVertexY = null;
            Axes.AxisX3D xAxis = null;
            Axes.AxisY3D yAxis = null;
            // The owner must be a View3D, because the axes and box dimensions below are read
            // directly from it.
            View3D view = m_chartNode as View3D;

            // A grid axis value other than Primary or Secondary leaves xAxis null. That skips the
            // whole X section, so the X outputs come back null.
            if (m_xGridAxis == GridAxis.Primary)
                xAxis = view.m_XAxisPrimary3D;
            else if (m_xGridAxis == GridAxis.Secondary)
                xAxis = view.m_XAxisSecondary3D;

            if (m_yGridAxis == GridAxis.Primary)
                yAxis = view.m_YAxisPrimary3D;
            else if (m_yGridAxis == GridAxis.Secondary)
                yAxis = view.m_YAxisSecondary3D;

            SharpDX.Mathematics.Vector3[] Pp_xAxis = null;
            SharpDX.Mathematics.Vector3[] Sp_xAxis = null;
            SharpDX.Mathematics.Vector3[] Py_yAxis = null;
            SharpDX.Mathematics.Vector3[] Sy_yAxis = null;
            float fZ = 0;

            // Places the wall on the near or far face of a box centered on the origin. With depth
            // m_fZ = 100, Front gives fZ = -50 and Back gives 50. Any other wall type leaves fZ at
            // 0.
            if (m_wallType == WallType.Front)
                fZ = -view.m_dimensions.m_fZ / 2.0f;
            else if (m_wallType == WallType.Back)
                fZ = view.m_dimensions.m_fZ / 2.0f;

            //Update X axis.
            if (xAxis != null && xAxis.MajorGridStrips != null)
            {
                int nLen = xAxis.MajorGridStrips.Length;

                // The real tick count is computed from the full strip array length, before the
                // out-of-range values are filtered out below.
                RealTicksCountDim1 = CalculateRealTicksCount(xAxis, nLen, WallGridStrips.Dimension1);

                // Sized for the worst case, where every strip is in range and gives two vertices;
                // the array is trimmed after the loop.
                Pp_xAxis = new SharpDX.Mathematics.Vector3[nLen * 2];
                countToVertex = new int[nLen];
                int nPoints = 0;
                float fv = 0;
                float fX = view.m_dimensions.m_fX;
                // X strips are vertical lines running from the top of the box at half height down
                // to the bottom at minus half height.
                float fHeight = view.m_dimensions.m_fY / 2.0f;
                float fHeightM = -fHeight;
                int nCustomTicks = 0;
                                
                for (int i = 0; i < nLen; i++)
                {
                    double d = xAxis.MajorGridStrips[i];
                    // Duplicated min & max ticks to be excluded from wall's grid strips too.
                    if (xAxis.m_dMinimum <= d && d <= xAxis.m_dMaximum)
                    {
                        //Scale value.
                        fv = xAxis.TransformValueToRenderingSpace(d, fX);

                        // The top endpoint comes first and then the bottom one, so vertices 2k and
                        // 2k+1 form one line. For example, 5 strips with 3 in range fill 6 of 10
                        // slots.
                        Pp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fHeight, fZ);
                        Pp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fHeightM, fZ);

                        if (xAxis.m_bCustomTicksEnabled && xAxis.CustomTicks != null)
                        {
                            // Calculate how many custom ticks on this wall.
                            UpdateCustomTick(countToVertex, ref nCustomTicks, d, xAxis.CustomTicks);
                        }
                    }
                }

                // Trims the unused tail so the array holds exactly nPoints vertices. If no strip
                // is in range, the array becomes empty rather than null.
                if (Pp_xAxis.Length >= nPoints)
                    Array.Resize(ref Pp_xAxis, nPoints);

                // Keeps only the entries counted through UpdateCustomTick. With custom ticks
                // disabled, nCustomTicks stays 0 and the array shrinks to length zero.
                if (countToVertex.Length != nCustomTicks)
                    Array.Resize(ref countToVertex, nCustomTicks);

                //Update X axis minor grid.
                if (xAxis.MinorGridStrips != null)
                {
                    // Minor strips are handled only inside the major block. Without major strips
                    // the minor array stays null, even if minor strips exist.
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

                            // Minor lines use the same top-then-bottom pair layout as the major
                            // lines, so a renderer can treat both arrays the same way.
                            Sp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fHeight, fZ);
                            Sp_xAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fv, fHeightM, fZ);
                        }
                    }
                    // Trims to the filled length, the same as the major array; every minor value
                    // outside the axis range is dropped.
                    if (Sp_xAxis.Length >= nPoints)
                        Array.Resize(ref Sp_xAxis, nPoints);
                }
            }

            //Update Y axis.
            if (yAxis != null && yAxis.MajorGridStrips != null)
            {
                int nLen = yAxis.MajorGridStrips.Length;

                // Y uses dimension 2 for its real tick count, which matches the dimension 2 color
                // set through GridStripColorY.
                RealTicksCountDim2 = CalculateRealTicksCount(yAxis, nLen, WallGridStrips.Dimension2);

                Py_yAxis = new SharpDX.Mathematics.Vector3[nLen * 2];
                countToVertexY = new int[nLen];
                int nPoints = 0;
                float fv = 0;
                float fy = view.m_dimensions.m_fY;
                // Y strips are horizontal lines. The end at minus half width comes first, then the
                // end at plus half width.
                float fWidth = -view.m_dimensions.m_fX / 2.0f;
                float fWidthM = -fWidth;
                int nCustomTicks = 0;

                for (int i = 0; i < nLen; i++)
                {
                    double d = yAxis.MajorGridStrips[i];
                    if (yAxis.m_dMinimum <= d && d <= yAxis.m_dMaximum)
                    {
                        //Scale value.
                        fv = yAxis.TransformValueToRenderingSpace(d, fy);

                        // Each kept Y value yields a pair at the same height fv, one at each side
                        // edge of the wall, both at the wall's depth fZ.
                        Py_yAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidth, fv, fZ);
                        Py_yAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidthM, fv, fZ);

                        if (yAxis.m_bCustomTicksEnabled && yAxis.CustomTicks != null)
                        {
                            // Calculate how many custom ticks on this wall.
                            UpdateCustomTick(countToVertexY, ref nCustomTicks, d, yAxis.CustomTicks);
                        }
                    }
                }

                if (Py_yAxis.Length >= nPoints)
                    Array.Resize(ref Py_yAxis, nPoints);

                // Shrinks countToVertexY to the entries actually counted, as is done for X.
                if (countToVertexY.Length != nCustomTicks)
                    Array.Resize(ref countToVertexY, nCustomTicks);

                //Update Y axis minor grid.
                if (yAxis.MinorGridStrips != null)
                {
                    // Y minor strips run only when Y major strips exist, and use the same
                    // left-then-right pair layout as the Y major lines.
                    int nLen2 = yAxis.MinorGridStrips.Length;
                    Sy_yAxis = new SharpDX.Mathematics.Vector3[nLen2 * 2];
                    nPoints = 0;
                    for (int i = 0; i < nLen2; i++)
                    {
                        // yAxis.MinorGridStrips[i] is sorted from axis minimum to maximum.
                        double d = yAxis.MinorGridStrips[i];
                        if (yAxis.m_dMinimum <= d && d <= yAxis.m_dMaximum)
                        {
                            //Scale value.
                            fv = yAxis.TransformValueToRenderingSpace(d, fy);

                            Sy_yAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidth, fv, fZ);
                            Sy_yAxis[nPoints++] = new SharpDX.Mathematics.Vector3(fWidthM, fv, fZ);
                        }
                    }
                    // Trims the Y minor vertices to the number filled; it can be zero.
                    if (Sy_yAxis.Length >= nPoints)
                        Array.Resize(ref Sy_yAxis, nPoints);
                }
            }

            // Outputs that were never processed keep the null they were given above, so a caller
            // can receive either null or an empty array.
            wallGridStripsPrimary_p = Pp_xAxis;
            wallGridStripsSecondary_p = Sp_xAxis;
            wallGridStripsPrimary_y = Py_yAxis;
            wallGridStripsSecondary_y = Sy_yAxis;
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
            // Freezable cloning asks for a fresh instance through this override. The instance is
            // built with the parameterless constructor, so it starts without an owner.
            return new WallXY();
        }
        #endregion
    }
}
