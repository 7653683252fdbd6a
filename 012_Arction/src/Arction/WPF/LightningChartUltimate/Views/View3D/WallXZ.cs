/*
 * Places grid lines on a horizontal wall in a 3D view, which lies in the XZ plane at the top or
 * the bottom of the view box. CalculateGridData reads the selected X and Z axes and turns each
 * tick value inside the axis range into a pair of vertices. Each pair spans the whole wall, and
 * the results go into separate arrays for the VC and UD tick sets. The dependency properties copy
 * their values into internal fields in their change callbacks, and CalculateGridData reads those
 * fields. Each callback that sees a real change then sets SD and calls FQB(0).
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using SharpDX;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using Color = System.Windows.Media.Color;
namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// XZ plane wall.
    /// </summary>
    [Serializable]
    [Description("XZ plane wall.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))] 
    public class WallXZ : WallBase
    {
        /// <summary>
        /// Copy of XGridAxis that CalculateGridData reads to choose the X axis. Only
        /// XGridAxisChanged updates it, and its default matches the property metadata default.
        /// </summary>
        internal GridAxis                   m_xGridAxis = GridAxis.Primary;
        internal GridAxis                   m_zGridAxis = GridAxis.Primary;

        /// <summary>
        /// Both constructors end in Construct, so either path leaves the wall set up the same way.
        /// </summary>
        public WallXZ(IChartNode owner, WallType type)
            : base(owner, type)
        {
            Construct();
        }
        /// <summary>
        /// Parameterless form, which CreateInstanceCore also uses.
        /// </summary>
        public WallXZ()
        {
            Construct();
        }

        /// <summary>
        /// XGridAxis Dependency Property.
        /// </summary>
        public static readonly DependencyProperty XGridAxisProperty =
            DependencyProperty.Register("XGridAxis", typeof(GridAxis), typeof(WallXZ),
            new PropertyMetadata(GridAxis.Primary, new PropertyChangedCallback(XGridAxisChanged)));

        /// <summary>
        /// ZGridAxis Dependency Property.
        /// </summary>
        public static readonly DependencyProperty ZGridAxisProperty =
            DependencyProperty.Register("ZGridAxis", typeof(GridAxis), typeof(WallXZ),
            new PropertyMetadata(GridAxis.Primary, new PropertyChangedCallback(ZGridAxisChanged)));
        
        /// <summary>
        /// GridStrips Dependency Property.
        /// </summary>
        public static readonly DependencyProperty GridStripsProperty =
            DependencyProperty.Register("GridStrips", typeof(WallGridStripXZ), typeof(WallXZ),
            new PropertyMetadata(WallGridStripXZ.Both, new PropertyChangedCallback(GridStripsChanged)));
       
        /// <summary>
        /// GridStripColorX Dependency Property.
        /// </summary>
        public static readonly DependencyProperty GridStripColorXProperty =
            DependencyProperty.Register("GridStripColorX", typeof(Color), typeof(WallXZ),
            new PropertyMetadata(DefaultColors.WallGridStrip1WPF, new PropertyChangedCallback(GridStripColorXChanged)));

        /// <summary>
        /// GridStripColorZ Dependency Property.
        /// </summary>
        public static readonly DependencyProperty GridStripColorZProperty = 
            DependencyProperty.Register("GridStripColorZ", typeof(Color), typeof(WallXZ),
            new PropertyMetadata(DefaultColors.WallGridStrip2WPF, new PropertyChangedCallback(GridStripColorZChanged)));

        /// <summary>
        /// Destructor.
        /// </summary>
        ~WallXZ()
        {
            Dispose();
        }

        /// <summary>
        /// Collects wall grid lines.
        /// </summary>
        override internal void CalculateGridData(out Vector3[] xLines, out Vector3[] xLinesUD,
                                   out Vector3[] zLines, out Vector3[] zLinesUD)
        {

            // Each output array holds vertex pairs, one pair per in-range tick. An output stays
            // null when its axis is not selected or has no VC values, and a UD output also stays
            // null when that axis has no UD values.
            AxisX3D axisX = null;
            AxisZ3D axisZ = null;
            View3D view3d = A;

            // A GridAxis value other than Primary or Secondary leaves the axis null, so no lines
            // come out for that dimension.
            if (m_xGridAxis == GridAxis.Primary) axisX = view3d.m_XAxisPrimary3D;
            else if (m_xGridAxis == GridAxis.Secondary) axisX = view3d.m_XAxisSecondary3D;
            if (m_zGridAxis == GridAxis.Primary) axisZ = view3d.m_ZAxisPrimary3D;
            else if (m_zGridAxis == GridAxis.Secondary) axisZ = view3d.m_ZAxisSecondary3D;
            
            Vector3[] verticesX = null;
            Vector3[] verticesXUD = null;
            Vector3[] verticesZ = null;
            Vector3[] verticesZUD = null;
            float y = 0;

            // The wall sits at half the view height above or below the centre. For example, m_fY =
            // 100 puts Top at y = 50 and Bottom at y = -50. Any other wall type keeps y = 0.
            switch (m_wallType)
            {
                case WallType.Top: y = view3d.m_dimensions.m_fY / 2; break;
                case WallType.Bottom: y = -view3d.m_dimensions.m_fY / 2; break;
            }

            // When this block is skipped, verticesX and verticesXUD both stay null.
            if (axisX != null && axisX.VC != null)
            {
                int xTicks = axisX.VC.Length;
                // The full tick count goes to YEC, not the count of ticks left after the range
                // filter below.
                OQ = YEC(axisX, xTicks, Arction.Wpf.Charting.GridStrips.Dimension1);
                // Sized for the worst case of two vertices per tick. Ticks outside the range are
                // skipped, and the unused tail is trimmed after the loop.
                verticesX = new Vector3[xTicks * 2];
                
                int vertIndex = 0;
                float x = 0, xSize = 0, zStart = 0, zEnd = 0;

                // XTB takes the full wall width, and each X line runs along Z from -m_fZ/2 to
                // +m_fZ/2. For example, m_fZ = 80 gives a line from z = -40 to z = 40.
                xSize = view3d.m_dimensions.m_fX;
                zStart = -view3d.m_dimensions.m_fZ / 2;
                zEnd = -zStart;

                for (int i = 0; i < xTicks; i++)
                {
                    double dVal = axisX.VC[i];
                    // The range check is inclusive, so a tick equal to the minimum or the maximum
                    // still draws a line.
                    if (axisX.m_dMinimum <= dVal && dVal <= axisX.m_dMaximum)
                    {
                        x = axisX.XTB(dVal, xSize);

                        verticesX[vertIndex++] = new Vector3(x, y, zStart);
                        verticesX[vertIndex++] = new Vector3(x, y, zEnd);
                    }
                }
                // Example: 10 ticks with 3 out of range allocate 20 slots, fill 14, and resize to
                // 14. If no tick is in range, the result is an empty array, not null.
                if (verticesX.Length > vertIndex) Array.Resize(ref verticesX, vertIndex);

                #region UD
                // UD ticks follow the same range filter and trimming, but only when VC is present,
                // and they go to a separate output.
                if (axisX.UD != null)
                {
                    int udTicks = axisX.UD.Length;
                    verticesXUD = new Vector3[udTicks * 2];

                    vertIndex = 0;
                    for (int i = 0; i < udTicks; i++)
                    {
                        double dVal = axisX.UD[i];
                        if (axisX.m_dMinimum <= dVal && dVal <= axisX.m_dMaximum)
                        {
                            x = axisX.XTB(dVal, xSize);

                            verticesXUD[vertIndex++] = new Vector3(x, y, zStart);
                            verticesXUD[vertIndex++] = new Vector3(x, y, zEnd);
                        }
                    }
                    if (verticesXUD.Length > vertIndex) Array.Resize(ref verticesXUD, vertIndex); 
                }  
                #endregion
            }

            if (axisZ != null && axisZ.VC != null)
            {
                int zTicks = axisZ.VC.Length;
                // The Z axis feeds Dimension2, which pairs with m_colorWallGridDim2. The X axis
                // feeds Dimension1.
                PQ = YEC(axisZ, zTicks, Arction.Wpf.Charting.GridStrips.Dimension2);
                verticesZ = new Vector3[zTicks * 2];

                int vertIndex = 0;
                
                // In this block, x holds the Z coordinate that XTB returns from the full Z depth.
                // The line itself runs across the wall width from -m_fX/2 to +m_fX/2.
                float x = 0, zInverted = 0, xStart = 0, xEnd = 0;

                zInverted = view3d.m_dimensions.m_fZ;
                xStart = -view3d.m_dimensions.m_fX / 2;
                xEnd = -xStart;
                
                for (int i = 0; i < zTicks; i++)
                {
                    double dVal = axisZ.VC[i];
                    if (axisZ.m_dMinimum <= dVal && dVal <= axisZ.m_dMaximum)
                    {
                        x = axisZ.XTB(dVal, zInverted);

                        // Both vertices share the same z, so each Z grid line runs parallel to the
                        // X axis.
                        verticesZ[vertIndex++] = new Vector3(xStart, y, x);
                        verticesZ[vertIndex++] = new Vector3(xEnd, y, x);
                    }
                }
                if (verticesZ.Length > vertIndex) Array.Resize(ref verticesZ, vertIndex);

                #region UD
                // Same filtering and trimming as the VC loop above, kept in its own array.
                if (axisZ.UD != null)
                {
                    int udTicks = axisZ.UD.Length;
                    verticesZUD = new Vector3[udTicks * 2];

                    vertIndex = 0;
                    for (int i = 0; i < udTicks; i++)
                    {
                        double dVal = axisZ.UD[i];
                        if (axisZ.m_dMinimum <= dVal && dVal <= axisZ.m_dMaximum)
                        {
                            x = axisZ.XTB(dVal, zInverted);

                            verticesZUD[vertIndex++] = new Vector3(xStart, y, x);
                            verticesZUD[vertIndex++] = new Vector3(xEnd, y, x);
                        }
                    }
                    if (verticesZUD.Length > vertIndex) Array.Resize(ref verticesZUD, vertIndex);
                }
                #endregion
            }

            // Any set that was not built is returned as null, so callers must handle null for each
            // of the four outputs.
            xLines = verticesX;
            xLinesUD = verticesXUD;
            zLines = verticesZ;
            zLinesUD = verticesZUD;
        }


        /// <summary>
        /// String representation.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string whatever the property values are.
            return "";
        }

        #region Private methods

        /// <summary>
        /// XGridAxis Changed event handler.
        /// </summary>
        internal static void XGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback returns early when the field already holds the new value, so SD and
            // FQB(0) run only on a real change.
            WallXZ owner = (WallXZ)d;
            GridAxis val = (GridAxis)e.NewValue;
            if (owner.m_xGridAxis == val) return;
            owner.m_xGridAxis = val;
            owner.SD = true;
            owner.FQB(0);
        }

        /// <summary>
        /// ZGridAxis Changed event handler.
        /// </summary>
        internal static void ZGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same pattern as XGridAxisChanged, but for the Z axis field.
            WallXZ owner = (WallXZ)d;
            GridAxis val = (GridAxis)e.NewValue;
            if (owner.m_zGridAxis == val) return;
            owner.m_zGridAxis = val;
            owner.SD = true;
            owner.FQB(0);
        }
       
        /// <summary>
        /// GridStrips Changed event handler.
        /// </summary>
        internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallXZ owner = (WallXZ)d;
            WallGridStripXZ val = (WallGridStripXZ)e.NewValue;
            // The conversion uses the enum's underlying numeric value. WallGridStripXZ and
            // GridStrips therefore map member to member by number.
            Arction.Wpf.Charting.GridStrips val2 = (Arction.Wpf.Charting.GridStrips)val;
            if (owner.m_wallGridStrips == val2) return;
            owner.m_wallGridStrips = val2;
            owner.SD = true;
            owner.FQB(0);
        }
        
        /// <summary>
        /// GridStripColorX Changed event handler.
        /// </summary>
        internal static void GridStripColorXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallXZ owner = (WallXZ)d;
            // The WPF color is converted to System.Drawing.Color before the comparison, because
            // the stored field has that type. The X color is stored as dimension 1, the same
            // dimension CalculateGridData uses for X.
            System.Drawing.Color val = ConversionRoutines.B((Color)e.NewValue);
            if (owner.m_colorWallGridDim1 == val) return;
            owner.m_colorWallGridDim1 = val;
            owner.SD = true;
            owner.FQB(0);
        }
        /// <summary>
        /// GridStripColorZ Changed event handler.
        /// </summary>
        internal static void GridStripColorZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallXZ owner = (WallXZ)d;
            System.Drawing.Color val = ConversionRoutines.B((Color)e.NewValue);
            // The Z color is stored as dimension 2, matching the Dimension2 used for the Z axis.
            if (owner.m_colorWallGridDim2 == val) return;
            owner.m_colorWallGridDim2 = val;
            owner.SD = true;
            owner.FQB(0);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Source axis for X grid. This is a dependency property.
        /// </summary>
        [DefaultValue(GridAxis.Primary)]
        [Description("Gets or sets source axis for X grid. This is a dependency property.")]
        public GridAxis XGridAxis
        {
            // Setting goes through SetValue so that XGridAxisChanged runs. Writing m_xGridAxis
            // directly would skip SD and FQB(0).
            set { SetValue(XGridAxisProperty, value); }
            get { return (GridAxis)GetValue(XGridAxisProperty); }
        }
        /// <summary>
        /// Source axis for Z grid. This is a dependency property.
        /// </summary>
        [DefaultValue(GridAxis.Primary)]
        [Description("Gets or sets source axis for Z grid. This is a dependency property.")]
        public GridAxis ZGridAxis
        {
            // Same as XGridAxis: the callback keeps m_zGridAxis in step.
            set { SetValue(ZGridAxisProperty, value); }
            get { return (GridAxis)GetValue(ZGridAxisProperty); }
        }

        /// <summary>
        /// Grid color strips. This is a dependency property.
        /// </summary>
        [DefaultValue(WallGridStripXZ.Both)]
        [Description("Gets or sets grid color strips. This is a dependency property.")]
        public WallGridStripXZ GridStrips
        {
            // Stored internally as a GridStrips value by GridStripsChanged.
            set { SetValue(GridStripsProperty, value); }
            get { return (WallGridStripXZ)GetValue(GridStripsProperty); }
        }
        /// <summary>
        /// Grid strip color for X dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets grid strip color for X dimension. This is a dependency property.")]
        public Color GridStripColorX
        {
            // The getter returns the WPF color. The converted copy used elsewhere lives in
            // m_colorWallGridDim1.
            set { SetValue(GridStripColorXProperty, value); }
            get     { return (Color)GetValue(GridStripColorXProperty); }
        }

        /// <summary>
        /// Grid strip color for Z dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets grid strip color for Z dimension. This is a dependency property.")]
        public Color GridStripColorZ
        {
            // The converted copy of this color lives in m_colorWallGridDim2.
            set { SetValue(GridStripColorZProperty, value); }
            get { return (Color)GetValue(GridStripColorZProperty); }
        }

        #endregion
        /// <summary>
        /// Freezable calls this when it needs a new instance, for example when cloning. It builds
        /// the instance through the parameterless constructor, so Construct still runs.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new WallXZ();
        }
    }
}
