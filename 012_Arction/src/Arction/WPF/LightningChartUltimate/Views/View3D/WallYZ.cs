/*
 * Describes the wall lying in the Y-Z plane of a 3D view and builds its grid line geometry. Each
 * dependency property's changed callback copies the new value into a field, sets SD and calls FQB,
 * skipping all three when the value is unchanged. CalculateGridData later reads those fields
 * rather than the properties. It picks the primary or secondary Y and Z axis and places the wall
 * at X = -width/2 or +width/2 for the left or right wall. It then turns each axis grid value
 * inside the axis range into the two end points of one line segment.
 */
using A;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	/// YZ plane wall.
	/// </summary>
    [Description("YZ plane wall.")]
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class WallYZ: WallBase
	{
        /// <summary>
        /// These fields mirror YGridAxis and ZGridAxis; CalculateGridData reads them, not the dependency
        /// properties. Their initial Primary must match the PropertyMetadata default, since the
        /// changed callback only runs when the value changes.
        /// </summary>
        internal GridAxis m_yGridAxis = GridAxis.Primary;
        internal GridAxis m_zGridAxis = GridAxis.Primary;    // Grid line displacement of the axes is possible, these tell which axis origins to use.

        #region Constructors

        /// <summary>
        /// Both constructors end in Construct; this one first hands the owner and wall type to
        /// WallBase.
        /// </summary>
        public WallYZ(IChartNode owner, WallType type):
            base(owner, type)
        {
            this.Construct();
        }

        public WallYZ()
        {
            Construct();
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Gets or sets source axis for Y grid. This is a dependency property.
        /// </summary>
        [Description("Gets or sets source axis for Y grid. This is a dependency property.")]
        [DefaultValue(GridAxis.Primary)]
        public GridAxis YGridAxis
        {
            get { return (GridAxis)this.GetValue(YGridAxisProperty); }
            set { this.SetValue(YGridAxisProperty, value); }
        }
        public static readonly DependencyProperty YGridAxisProperty =
            DependencyProperty.Register(
                global::A.DK.B(15860), 
            typeof(GridAxis), 
            typeof(WallYZ), 
            new PropertyMetadata(GridAxis.Primary, YGridAxisChanged));
        /// <summary>
        /// Compares against m_yGridAxis, not the old property value, so a field already in sync
        /// causes no update. The field is written before FQB, so anything reached through that call
        /// sees the new axis choice.
        /// </summary>
        internal static void YGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallYZ txt = (WallYZ)d;
            GridAxis axis_i = (GridAxis)e.NewValue;
            if (txt.m_yGridAxis == axis_i)
            {
                return;
            }

            txt.m_yGridAxis = axis_i;
            txt.SD = true;
            txt.FQB(0);
        }  

        
        /// <summary>
        /// Gets or sets source axis for Z grid. This is a dependency property.
        /// </summary>
        [Description("Gets or sets source axis for Z grid. This is a dependency property.")]
        [DefaultValue(GridAxis.Primary)]
        public GridAxis ZGridAxis
        {
            get { return (GridAxis)this.GetValue(ZGridAxisProperty); }
            set { this.SetValue(ZGridAxisProperty, value); }
        }
        public static readonly DependencyProperty ZGridAxisProperty =
            DependencyProperty.Register(
                global::A.DK.B(30050), 
            typeof(GridAxis), 
            typeof(WallYZ), 
            new PropertyMetadata(GridAxis.Primary, ZGridAxisChanged));
        /// <summary>
        /// Same pattern as YGridAxisChanged, for the Z grid source stored in m_zGridAxis.
        /// </summary>
        internal static void ZGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallYZ txt = (WallYZ)d;
            GridAxis axis_i = (GridAxis)e.NewValue;
            if (txt.m_zGridAxis == axis_i)
            {
                return;
            }

            txt.m_zGridAxis = axis_i;
            txt.SD = true;
            txt.FQB(0);
        }

        
        /// <summary>
        /// Gets or sets grid color strips. This is a dependency property.
        /// </summary>
        [Description("Gets or sets grid color strips. This is a dependency property.")]
        [DefaultValue(WallGridStripYZ.Both)]
        public WallGridStripYZ GridStrips
        {
            get { return (WallGridStripYZ)this.GetValue(GridStripsProperty); }
            set { this.SetValue(GridStripsProperty, value); }
        }
        public static readonly DependencyProperty GridStripsProperty =
            DependencyProperty.Register(
                global::A.DK.B(15879), 
            typeof(WallGridStripYZ), 
            typeof(WallYZ), 
            new PropertyMetadata(WallGridStripYZ.Both, GridStripsChanged));
        internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallYZ txt = (WallYZ)d;
            WallGridStripYZ value_i = (WallGridStripYZ)e.NewValue;
            // WallGridStripYZ becomes the shared GridStrips type by a plain numeric cast, so each
            // of its members must have the same underlying value as the intended GridStrips
            // member.
            Arction.Wpf.Charting.GridStrips gridStrips_i = (Arction.Wpf.Charting.GridStrips)value_i;
            if (txt.m_wallGridStrips == gridStrips_i)
            {
                return;
            }

            txt.m_wallGridStrips = gridStrips_i;
            txt.SD = true;
            txt.FQB(0);
        }       

        /// <summary>
        /// Gets or sets grid strip color for Y dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets grid strip color for Y dimension. This is a dependency property.")]
        public System.Windows.Media.Color GridStripColorY
        {
            get { return (System.Windows.Media.Color)this.GetValue(GridStripColorYProperty); }
            set { this.SetValue(GridStripColorYProperty, value); }
        }
        public static readonly DependencyProperty GridStripColorYProperty = 
            DependencyProperty.Register(
                global::A.DK.B(15931), 
            typeof(System.Windows.Media.Color), 
            typeof(WallYZ),
            new PropertyMetadata(DefaultColors.WallGridStrip1WPF, GridStripColorYChanged));
        internal static void GridStripColorYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallYZ txt = (WallYZ)d;
            // The new WPF color goes through ConversionRoutines.B, and the System.Drawing.Color it
            // returns is what is compared and stored in m_colorWallGridDim1, the Y strip color;
            // the Z callback below uses m_colorWallGridDim2.
            System.Drawing.Color color_i = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (txt.m_colorWallGridDim1 == color_i)
            {
                return;
            }

            txt.m_colorWallGridDim1 = color_i;
            txt.SD = true;
            txt.FQB(0);
        }

        
        /// <summary>
        /// Gets or sets grid strip color for Z dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets grid strip color for Z dimension. This is a dependency property.")]
        public System.Windows.Media.Color GridStripColorZ
        {
            get { return (System.Windows.Media.Color)this.GetValue(GridStripColorZProperty); }
            set { this.SetValue(GridStripColorZProperty, value); }
        }
        public static readonly DependencyProperty GridStripColorZProperty = 
            DependencyProperty.Register(
                global::A.DK.B(30069), 
            typeof(System.Windows.Media.Color), 
            typeof(WallYZ),
            new PropertyMetadata(DefaultColors.WallGridStrip2WPF, GridStripColorZChanged));
        internal static void GridStripColorZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallYZ txt = (WallYZ)d;
            System.Drawing.Color color_i = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (txt.m_colorWallGridDim2 == color_i)
            {
                return;
            }

            txt.m_colorWallGridDim2 = color_i;
            txt.SD = true;
            txt.FQB(0);
        }       


        /// <summary>
        /// Freezable calls this when it needs a new empty instance of this type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new WallYZ();
        }

        #endregion

        #region Destructor

        ~WallYZ()
        {
            Dispose();
        }

        #endregion

        #region Methods

        /// <summary>
		/// Calculate wall grids.
		/// </summary>
		[Description("Calculate wall grids.")]
		internal override void CalculateGridData(
			out SharpDX.Vector3[] majorGridLinesY, 
			out SharpDX.Vector3[] minorGridLinesY, 
			out SharpDX.Vector3[] majorGridLinesZ, 
			out SharpDX.Vector3[] minorGridLinesZ)
		{
			// Axes start null. A grid axis setting other than Primary or Secondary leaves them
			// null, and the matching output arrays are then returned as null.
			AxisY3D yAxis_i = null;
			AxisZ3D zAxis_i = null;

			View3D view3D_i = A;

			if (m_yGridAxis == GridAxis.Primary)
			{
				yAxis_i = view3D_i.m_YAxisPrimary3D;
			}
			else if (m_yGridAxis == GridAxis.Secondary)
			{
				yAxis_i = view3D_i.m_YAxisSecondary3D;
			}

			if (m_zGridAxis == GridAxis.Primary)
			{
				zAxis_i = view3D_i.m_ZAxisPrimary3D;
			}
			else if (m_zGridAxis == GridAxis.Secondary)
			{
				zAxis_i = view3D_i.m_ZAxisSecondary3D;
			}

			SharpDX.Vector3[] arr_j_maj = null;
			SharpDX.Vector3[] arr_j_min = null;
			SharpDX.Vector3[] arr_k_maj = null;
			SharpDX.Vector3[] arr_k_min = null;

			// X position of the wall plane. With a view width m_fX of 200, the left wall sits at
			// -100 and the right at 100; any other wall type stays at 0.
			float fX = 0.0f;
			if (this.m_wallType == WallType.Left)
			{
				fX = -view3D_i.m_dimensions.m_fX / 2.0f;
			}
			else if (this.m_wallType == WallType.Right)
			{
				fX = view3D_i.m_dimensions.m_fX / 2.0f;
			}

			// No Y grid is built unless the axis exists and its VC is not null; otherwise both Y
			// outputs stay null.
			if (yAxis_i != null && yAxis_i.VC != null)
			{
				int i_majorGridValues_Length = yAxis_i.VC.Length;
				// OQ receives YEC's result for Dimension1, computed before any line is built; it
				// is not one of the out parameters.
				OQ = YEC(yAxis_i, i_majorGridValues_Length, Arction.Wpf.Charting.GridStrips.Dimension1);
				// Two vertices per grid value, sized for the case where every value is in range
				// and trimmed after the loop.
				arr_j_maj = new SharpDX.Vector3[i_majorGridValues_Length * 2];

				int z_j = 0;
				float fGridDisplacement_j = 0;
				float fHeight_j = view3D_i.m_dimensions.m_fY;
				// Each Y grid line runs across the full depth, from Z = -m_fZ/2 to +m_fZ/2, at the
				// height XTB returns for the value with m_fY as the span.
				float fWidthHalf_j = -view3D_i.m_dimensions.m_fZ / 2.0f;
				float fWidthHalfNeg_j = -fWidthHalf_j;

				for (int y = 0; y < i_majorGridValues_Length; y++)
				{
					double dGridValue_j = yAxis_i.VC[y];    // Check without grid displacement which grid to include - > min and max grid values

					// Values outside m_dMinimum..m_dMaximum are skipped, with both ends included.
					// Example: VC {0, 10, 20, 30} with range 5..25 keeps 10 and 20, giving 4
					// vertices in an 8-slot array, which the resize below cuts to 4.
					if (yAxis_i.m_dMinimum <= dGridValue_j && dGridValue_j <= yAxis_i.m_dMaximum)
					{
						fGridDisplacement_j = yAxis_i.XTB(dGridValue_j, fHeight_j);

						arr_j_maj[z_j++] = new SharpDX.Vector3(fX, fGridDisplacement_j, fWidthHalf_j);
						arr_j_maj[z_j++] = new SharpDX.Vector3(fX, fGridDisplacement_j, fWidthHalfNeg_j);
					}
				}

				// Trimming leaves only filled slots, always a whole number of pairs, one pair per
				// line.
				if (arr_j_maj.Length >= z_j)
				{
					Array.Resize(ref arr_j_maj, z_j);
				}

				// Minor lines use the same filter and layout. When UD is null, the minor Y output
				// stays null even though major lines exist.
				if (yAxis_i.UD != null)
				{
					int i_minorGridValues_Length = yAxis_i.UD.Length;
					arr_j_min = new SharpDX.Vector3[i_minorGridValues_Length * 2];

					// The counter is reset so minor vertices start at index 0 of their own array.
					z_j = 0;

					for (int i_minorGridIndex = 0; i_minorGridIndex < i_minorGridValues_Length; i_minorGridIndex++)
					{
						double dMinorGridValue = yAxis_i.UD[i_minorGridIndex];

						if (yAxis_i.m_dMinimum <= dMinorGridValue && dMinorGridValue <= yAxis_i.m_dMaximum)
						{
							fGridDisplacement_j = yAxis_i.XTB(dMinorGridValue, fHeight_j);

							arr_j_min[z_j++] = new SharpDX.Vector3(fX, fGridDisplacement_j, fWidthHalf_j);
							arr_j_min[z_j++] = new SharpDX.Vector3(fX, fGridDisplacement_j, fWidthHalfNeg_j);
						}
					}

					if (arr_j_min.Length >= z_j)
					{
						Array.Resize(ref arr_j_min, z_j);
					}
				}
			}

			// Z grid lines mirror the Y ones with the roles swapped. Each is vertical, from Y =
			// m_fY/2 down to -m_fY/2, at the depth XTB gives for the value with m_fZ as the span.
			if (zAxis_i != null && zAxis_i.VC != null)
			{
				int i_majorGridValues_Length = zAxis_i.VC.Length;
				// PQ receives YEC's result for Dimension2, in parallel with OQ for the Y axis.
				PQ = YEC(zAxis_i, i_majorGridValues_Length, Arction.Wpf.Charting.GridStrips.Dimension2);
				arr_k_maj = new SharpDX.Vector3[i_majorGridValues_Length * 2];

				int z_k = 0;
				float fGridDisplacement_k = 0;
				float fWidth_k = view3D_i.m_dimensions.m_fZ;
				float fHeightHalf_k = view3D_i.m_dimensions.m_fY / 2.0f;
				float fHeightHalfNeg_k = -fHeightHalf_k;

				for (int z = 0; z < i_majorGridValues_Length; z++)
				{
					double dGridValue_k = zAxis_i.VC[z];    // Check without grid displacement which grid to include - > min and max grid values

					// Same inclusive range filter as the Y loop, against the Z axis minimum and
					// maximum.
					if (zAxis_i.m_dMinimum <= dGridValue_k && dGridValue_k <= zAxis_i.m_dMaximum)
					{
						fGridDisplacement_k = zAxis_i.XTB(dGridValue_k, fWidth_k);

						arr_k_maj[z_k++] = new SharpDX.Vector3(fX, fHeightHalf_k, fGridDisplacement_k);
						arr_k_maj[z_k++] = new SharpDX.Vector3(fX, fHeightHalfNeg_k, fGridDisplacement_k);
					}
				}

				if (arr_k_maj.Length >= z_k)
				{
					Array.Resize(ref arr_k_maj, z_k);
				}

				// Minor Z lines are built only when UD is set; otherwise the minor Z output stays
				// null.
				if (zAxis_i.UD != null)
				{
					int i_minorGridValues_Length = zAxis_i.UD.Length;
					arr_k_min = new SharpDX.Vector3[i_minorGridValues_Length * 2];

					z_k = 0;

					for (int i_minorGridIndex = 0; i_minorGridIndex < i_minorGridValues_Length; i_minorGridIndex++)
					{
						double dMinorGridValue_k = zAxis_i.UD[i_minorGridIndex];

						if (zAxis_i.m_dMinimum <= dMinorGridValue_k && dMinorGridValue_k <= zAxis_i.m_dMaximum)
						{
							fGridDisplacement_k = zAxis_i.XTB(dMinorGridValue_k, fWidth_k);

							arr_k_min[z_k++] = new SharpDX.Vector3(fX, fHeightHalf_k, fGridDisplacement_k);
							arr_k_min[z_k++] = new SharpDX.Vector3(fX, fHeightHalfNeg_k, fGridDisplacement_k);
						}
					}

					if (arr_k_min.Length >= z_k)
					{
						Array.Resize(ref arr_k_min, z_k);
					}
				}
			}

			// Outputs are assigned once at the end, so every array that was never built leaves its
			// out parameter null; callers must handle null for each of the four.
			majorGridLinesY = arr_j_maj;
			minorGridLinesY = arr_j_min;
			majorGridLinesZ = arr_k_maj;
			minorGridLinesZ = arr_k_min;
		}

		/// <summary>
		/// Always returns an empty string, so the wall has no text form.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

        #endregion
    }
}
