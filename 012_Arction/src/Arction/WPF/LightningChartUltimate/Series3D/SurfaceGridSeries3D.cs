/*
 * Keeps a 3D surface grid series whose points get evenly spaced X and Z from configurable ranges,
 * while their Y values come from a two-dimensional data array. Each dependency property callback
 * copies the new value into a private field, returns early when nothing changed, and then calls
 * FQB or UpdateRanges. Range changes end in NHD, which rewrites X and Z for every point;
 * m_bDataChanged puts that rewrite off until the next EPB. The two insert methods shift m_data by
 * one column or row, write the new Y values at the back, and then change the Y of the existing
 * entries of surfaceGridInfo.B in place. The override methods answer yes-or-no questions from the
 * cached wireframe, contour and shading fields.
 */
using System;
using System.Windows;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using SharpDX;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
    #pragma warning disable 1591
    
    [Serializable]
    [System.ComponentModel.Description("Surface mesh series.")]
    public partial class SurfaceGridSeries3D : SurfaceSeries3DBase
    {
		#region Private fields

		// Flag which tells if Data property of Surface has been changed                               
		[NonSerialized]
		internal Boolean m_bDataChanged = false;
                
		// Range minimum x.
		internal Double m_dXMin = 0.0;
		// Range minimum z.
		internal Double m_dZMin = 0.0;

		// Contour line type.
		internal ContourLineType3D m_contourLineType = ContourLineType3D.FastColorZones;

		// Range maximum x.
		internal Double m_dXMax = 100.0;
		// Range maximum z.
		internal Double m_dZMax = 100.0;

		// Wireframe type.
		internal SurfaceWireframeType3D m_wireframeType = SurfaceWireframeType3D.Wireframe;

		// Smooth shading.
		internal Boolean m_bSmoothShading = true;
		#endregion
        
        /// <summary>
        /// Creates an instance of SurfaceGridSeries3D.
        /// </summary>
        public SurfaceGridSeries3D()
            : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
			// With no owner view, all three axes are bound to Primary; CreateInstanceCore builds
			// its Freezable copies through this form.
			Construct();
        }


		/// <summary>
		/// Constructor
		/// </summary>		        
        public SurfaceGridSeries3D(Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
			: base(owner, xAxis, yAxis, zAxis)
        {
			// The owner and the three axis bindings go to the base constructor first, so Construct
			// runs on a fully built base.
			Construct();
		}

        #region Properties

        #region LightedSurface

        /// <summary>
        /// Every property in this region works the same way: the change callback writes a field,
        /// and that field is what the rest of the class reads. This one turns the enum into the
        /// Boolean m_bPrimarySurfaceSideLit.
        /// </summary>
        public static readonly DependencyProperty LightedSurfaceProperty =
                    DependencyProperty.Register("LightedSurface", typeof(LightedSurfaceSide), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(LightedSurfaceSide.Top, new PropertyChangedCallback(LightedSurfaceChanged)));
                    
        /// <summary>
        /// Gets or sets surface side which is being lit.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(LightedSurfaceSide.Top)]
        [System.ComponentModel.Description("Gets or sets surface side which is being lit. This is a dependency property.")]
        public LightedSurfaceSide LightedSurface
        {
            get { return (LightedSurfaceSide)GetValue(LightedSurfaceProperty); }
            set { SetValue(LightedSurfaceProperty, value); }
        }

        internal static void LightedSurfaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            // Only Top maps to true, and every other LightedSurfaceSide maps to false. Switching
            // between two non-Top values therefore leaves the field unchanged, and the callback
            // returns early.
            Boolean newValue = (LightedSurfaceSide)e.NewValue == LightedSurfaceSide.Top;

            // Returning on an unchanged field skips FQB. Setting the same value again, or a
            // SetCurrentValue issued after the field was already written, causes no further work.
            if (grid.m_bPrimarySurfaceSideLit == newValue)
                return;

            grid.m_bPrimarySurfaceSideLit = newValue;

            // The argument is passed unchanged. LightedSurface, ContourLineWidth,
            // DrawWireframeThrough and UpdateRanges all use the same value, 32.
            grid.FQB(32);
        }
        #endregion

        #region ContourLineWidth

        public static readonly DependencyProperty ContourLineWidthProperty =
                    DependencyProperty.Register("ContourLineWidth", typeof(Double), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(1.0, new PropertyChangedCallback(ContourLineWidthChanged)));
                    
        /// <summary>
        /// Gets or sets contour line width.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(typeof(Double), "1")]
        [System.ComponentModel.Description("Gets or sets contour line width. This is a dependency property.")]
        public double ContourLineWidth
        {
            get { return (Double)GetValue(ContourLineWidthProperty); }
            set { SetValue(ContourLineWidthProperty, value); }
        }

        internal static void ContourLineWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Double newValue = (Double)e.NewValue;

            // The comparison is an exact Double comparison, so any change, however small, goes on
            // to FQB. NaN never compares equal to itself, so assigning NaN always proceeds.
            if (grid.m_dContourLineWidth == newValue)
                return;

            grid.m_dContourLineWidth = newValue;

            grid.FQB(32);
        }
        #endregion

        #region ContourLineType

        public static readonly DependencyProperty ContourLineTypeProperty =
                    DependencyProperty.Register("ContourLineType", typeof(ContourLineType), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(ContourLineType.FastColorZones, new PropertyChangedCallback(ContourLineTypeChanged)));
                    
        /// <summary>
        /// Gets or sets contour line type.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(ContourLineType.FastColorZones)]
        [System.ComponentModel.Description("Gets or sets contour line type. This is a dependency property.")]
        public ContourLineType ContourLineType
        {
            get { return (ContourLineType)GetValue(ContourLineTypeProperty); }
            set { SetValue(ContourLineTypeProperty, value); }
        }

        internal static void ContourLineTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            ContourLineType newValue = (ContourLineType)e.NewValue;

            // The cast maps ContourLineType onto ContourLineType3D by underlying integer value.
            // Both enums must keep the same numbering for the property and the field to mean the
            // same type.
            if (grid.m_contourLineType == (ContourLineType3D)newValue)
                return;

            // LPB, MPB and NPB read this field. The insert methods refuse to run while it holds
            // ColorLineByY or PalettedLineByY.
            grid.m_contourLineType = (ContourLineType3D)newValue;

            grid.FQB(64);
        }
        #endregion

        #region DrawWireframeThrough

        public static readonly DependencyProperty DrawWireframeThroughProperty =
                    DependencyProperty.Register("DrawWireframeThrough", typeof(Boolean), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(false, new PropertyChangedCallback(DrawWireframeThroughChanged)));
                    
        /// <summary>
        /// Gets or sets if draws wireframe through the 
        /// filled surface.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Gets or sets if draws wireframe through the filled surface. This is a dependency property.")]
        public bool DrawWireframeThrough
        {
            get { return (Boolean)GetValue(DrawWireframeThroughProperty); }
            set { SetValue(DrawWireframeThroughProperty, value); }
        }

        internal static void DrawWireframeThroughChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Boolean newValue = (Boolean)e.NewValue;

            if (grid.m_bDrawWireframeThrough == newValue)
                return;

            grid.m_bDrawWireframeThrough = newValue;

            grid.FQB(32);
        }
        #endregion

        #region Fill

        public static readonly DependencyProperty FillProperty =
                    DependencyProperty.Register("Fill", typeof(SurfaceFillStyle), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(SurfaceFillStyle.Paletted, new PropertyChangedCallback(FillChanged)));
                    
        /// <summary>
        /// Gets or sets surface fill.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(typeof(SurfaceFillStyle), "Paletted")]
        [System.ComponentModel.Description("Gets or sets surface fill. This is a dependency property.")]
        public SurfaceFillStyle Fill
        {
            get { return (SurfaceFillStyle)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            SurfaceFillStyle newValue = (SurfaceFillStyle)e.NewValue;

            // The enum is compared directly with the cached m_fillStyle. FQB receives 0 here, the
            // same value BitmapFillChanged passes.
            if (grid.m_fillStyle == newValue)
                return;

            grid.m_fillStyle = newValue;

            grid.FQB(0);
        }
        #endregion

        #region BitmapFill

        public static readonly DependencyProperty BitmapFillProperty =
                    DependencyProperty.Register("BitmapFill", typeof(BitmapFill3D), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(null, new PropertyChangedCallback(BitmapFillChanged)));
                    
        /// <summary>
        /// Gets or sets surface Bitmap fill style fill.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.Description("Gets or sets surface Bitmap fill style fill. This is a dependency property.")]
        public BitmapFill3D BitmapFill
        {
            get { return (BitmapFill3D)GetValue(BitmapFillProperty); }
            set { SetValue(BitmapFillProperty, value); }
        }

        internal static void BitmapFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            BitmapFill3D newValue = (BitmapFill3D)e.NewValue;

            // This is a reference comparison. Assigning the same BitmapFill3D instance does
            // nothing, while a different instance with equal contents still goes through
            // SetBitmapFill.
            if (grid.m_bitmapFill == newValue)
                return;

            // SetBitmapFill also calls SetSubNodeOwners on the new fill. A plain field assignment
            // would skip that step.
            grid.SetBitmapFill(newValue);

            grid.FQB(0);
        }
        #endregion
        
        #region RangeMaxX

        public static readonly DependencyProperty RangeMaxXProperty =
                    DependencyProperty.Register("RangeMaxX", typeof(Double), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(100.0, new PropertyChangedCallback(RangeMaxXChanged)));
                    
        /// <summary>
        /// Gets or sets maximum X range value.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(typeof(Double), "100")]
        [System.ComponentModel.Description("Gets or sets maximum X range value. This is a dependency property.")]
        public double RangeMaxX
        {
            get { return (Double)GetValue(RangeMaxXProperty); }
            set { SetValue(RangeMaxXProperty, value); }
        }

        internal static void RangeMaxXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Double newValue = (Double)e.NewValue;

            // RangeMaxX may be set below RangeMinX, because these callbacks never swap, unlike
            // SetRangesXZ. NHD then spreads X downward: with min 100, max 0 and three columns, X
            // becomes 100, 50 and 0.
            if (grid.m_dXMax == newValue)
                return;

            grid.m_dXMax = newValue;
            
            // UpdateRanges does nothing while m_data is null. The bound still stays in the field
            // and takes effect once CreateNewDataArray calls NHD.
            grid.UpdateRanges();
        }
        #endregion
        
        #region RangeMinX

        public static readonly DependencyProperty RangeMinXProperty =
                    DependencyProperty.Register("RangeMinX", typeof(Double), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(RangeMinXChanged)));
                    
        /// <summary>
        /// Gets or sets minimum X range value.
        /// This is a dependency property.
        /// </summary> 
        /// 
        [System.ComponentModel.DefaultValue(typeof(Double), "0")]
        [System.ComponentModel.Description("Gets or sets minimum X range value. This is a dependency property.")]
        public double RangeMinX
        {
            get { return (Double)GetValue(RangeMinXProperty); }
            set { SetValue(RangeMinXProperty, value); }
        }

        internal static void RangeMinXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Double newValue = (Double)e.NewValue;

            if (grid.m_dXMin == newValue)
                return;

            grid.m_dXMin = newValue;

            // This follows the same path as RangeMaxX: the field is stored first, then
            // UpdateRanges recomputes X for every column.
            grid.UpdateRanges();
        }
        #endregion
        
        #region RangeMaxZ

        public static readonly DependencyProperty RangeMaxZProperty =
                    DependencyProperty.Register("RangeMaxZ", typeof(Double), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(100.0, new PropertyChangedCallback(RangeMaxZChanged)));
                    
        /// <summary>
        /// Gets or sets maximum Z range value.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(typeof(Double), "100")]
        [System.ComponentModel.Description("Gets or sets maximum Z range value. This is a dependency property.")]
        public double RangeMaxZ
        {
            get { return (Double)GetValue(RangeMaxZProperty); }
            set { SetValue(RangeMaxZProperty, value); }
        }

        internal static void RangeMaxZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Double newValue = (Double)e.NewValue;

            if (grid.m_dZMax == newValue)
                return;

            grid.m_dZMax = newValue;

            // For Z the path is the same as for X. NHD reassigns Z for every row from m_dZMin and
            // m_dZMax.
            grid.UpdateRanges();
        }
        #endregion
        
        #region RangeMinZ

        public static readonly DependencyProperty RangeMinZProperty =
                    DependencyProperty.Register("RangeMinZ", typeof(Double), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(RangeMinZChanged)));
                    
        /// <summary>
        /// Gets or sets minimum Z range value.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(typeof(Double), "0")]
        [System.ComponentModel.Description("Gets or sets minimum Z range value. This is a dependency property.")]
        public double RangeMinZ
        {
            get { return (Double)GetValue(RangeMinZProperty); }
            set { SetValue(RangeMinZProperty, value); }
        }

        internal static void RangeMinZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Double newValue = (Double)e.NewValue;

            if (grid.m_dZMin == newValue)
                return;

            grid.m_dZMin = newValue;

            grid.UpdateRanges();
        }
        #endregion
        
        #region WireframeType

        public static readonly DependencyProperty WireframeTypeProperty =
                    DependencyProperty.Register("WireframeType", typeof(SurfaceWireframeType), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(SurfaceWireframeType.Wireframe, new PropertyChangedCallback(WireframeTypeChanged)));
                    
        /// <summary>
        /// Gets or sets wireframe type.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(SurfaceWireframeType.Wireframe)]
        [System.ComponentModel.Description("Gets or sets wireframe type. This is a dependency property.")]
        public SurfaceWireframeType WireframeType
        {
            get { return (SurfaceWireframeType)GetValue(WireframeTypeProperty); }
            set { SetValue(WireframeTypeProperty, value); }
        }

        internal static void WireframeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            // The property type is SurfaceWireframeType and the field type is
            // SurfaceWireframeType3D. ExtensionsClass.EC converts the value before the comparison,
            // so equality is checked on the converted value.
            SurfaceWireframeType3D newValue = ExtensionsClass.EC((SurfaceWireframeType)e.NewValue);

            if (grid.m_wireframeType == newValue)
                return;

            // Any value other than None makes both insert methods return WireframeInUse. IPB, JPB
            // and KPB also read this field.
            grid.m_wireframeType = newValue;

            grid.FQB(64);
        }
        #endregion
        
        #region SmoothShading

        public static readonly DependencyProperty SmoothShadingProperty =
                    DependencyProperty.Register("SmoothShading", typeof(Boolean), typeof(SurfaceGridSeries3D),
                    new PropertyMetadata(true, new PropertyChangedCallback(SmoothShadingChanged)));
                    
        /// <summary>
        /// Gets or sets smooth shading.
        /// If not smooth, the surface is drawn with sharp triangles.
        /// This is a dependency property.
        /// </summary>
        /// 
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Gets or sets smooth shading. If not smooth, the surface is drawn with sharp triangles. This is a dependency property.")]
        public bool SmoothShading
        {
            get { return (Boolean)GetValue(SmoothShadingProperty); }
            set { SetValue(SmoothShadingProperty, value); }
        }

        internal static void SmoothShadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SurfaceGridSeries3D grid = (SurfaceGridSeries3D)d;
            Boolean newValue = (Boolean)e.NewValue;

            if (grid.m_bSmoothShading == newValue)
                return;

            // OPB returns this field, and AIB in the insert methods starts from OPB. Turning
            // smooth shading off therefore keeps those methods out of their BIB block.
            grid.m_bSmoothShading = newValue;

            grid.FQB(96);
        }
        #endregion

		#endregion

        #region Methods

		/// <summary>
		/// Creates new instance.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore() 
		{ 
			// Freezable cloning gets its empty instance from the parameterless constructor, so the
			// copy starts with no owner and with Primary axis bindings.
			return new SurfaceGridSeries3D();
		}

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SurfaceGridSeries3D()
        {
            Dispose();
        }

		/// <summary>
		/// Constructor.
		/// </summary>		
		protected override void Construct() 
		{
			// base.Construct must run first, because the lines below use m_title and m_bitmapFill,
			// and this method creates neither.
			base.Construct();

			// The title field and the title's TextProperty both receive the same text, which keeps
			// the stored field and the dependency property in step.
			m_title.m_strTitleText = "Mesh Title 3D";
			
			// This pushes the fill already held in m_bitmapFill into BitmapFillProperty.
			// BitmapFillChanged then sees the same reference and returns, so SetSubNodeOwners is
			// not called on this path.
			SetCurrentValue(BitmapFillProperty, m_bitmapFill);

			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
		}

		/// <summary>
		/// Recalculate X and Z values for the series.
		/// </summary>
		private void UpdateRanges() 
		{
			// With no data array there are no points to reposition, so nothing happens and the
			// ranges simply wait in their fields.
			if (m_data != null)
			{
                // NHD rewrites X and Z for every point from the current ranges. SD and FQB follow
                // only after the points are updated.
                NHD();
                SD = true;
                
                FQB(32);
            }
		}

        private void SetBitmapFill(BitmapFill3D bitmapFill)
        {
            // The field is replaced even when the new fill is null. Owners are set only on a
            // non-null fill.
            m_bitmapFill = bitmapFill;

            if (m_bitmapFill != null)
            {
                m_bitmapFill.SetSubNodeOwners(this);
            }
        }
		#endregion


        #region Public Methods
        /// <summary>
        /// Sets the surface grid series XZ-ranges.
        /// </summary>
        /// <param name="minX">Minimum X bound.</param>
        /// <param name="maxX">Maximum X bound.</param>
        /// <param name="minZ">Minimum Z bound.</param>
        /// <param name="maxZ">Maximum Z bound.</param>
        public void SetRangesXZ(Double minX, Double maxX, Double minZ, Double maxZ)
        {
            // The bounds may arrive in either order. For example, minX 10 and maxX 2 are swapped
            // to 2 and 10, and Z is handled the same way below.
            if (minX > maxX)
            {
                Double swap = maxX;
                maxX = minX;
                minX = swap;
            }

            // Assign minimum and maximum X values.
            m_dXMin = minX;
            m_dXMax = maxX;
                                    
			if (minZ > maxZ)
			{
				Double swap = maxZ; 
				maxZ = minZ;
				minZ = swap;
			}			

			// Assign minimum and maximum Z values.
			m_dZMin = minZ;
			m_dZMax = maxZ; 
			
			// The fields already hold the new values, so each range callback that these calls
			// trigger finds its field equal and returns. UpdateRanges does not run four times; NHD
			// runs once, below.
			SetCurrentValue(RangeMinXProperty, m_dXMin);
			SetCurrentValue(RangeMaxXProperty, m_dXMax);
			SetCurrentValue(RangeMinZProperty, m_dZMin);
			SetCurrentValue(RangeMaxZProperty, m_dZMax);

            // NHD runs even when m_data is null. Its loops then run zero times, and only the flag
            // reset and the Data property update take effect.
            NHD();

            SD = true;
            // Unlike UpdateRanges, this path sets SD and calls ChildPropertyChanged even when
            // m_data is null.
            ChildPropertyChanged(this, this, 32, "");
        }
        
        /// <summary>
        /// Inserts the new column to the back and scrolls the surface.
        /// </summary>
        /// <param name="columnValuesY">Y-values for the new column.</param>
        /// <param name="newSeriesXMin">New X minimum value for the series.</param>
        /// <param name="newSeriesXMax">New X maximum value for the series.</param>
        /// <param name="newXAxisMin">New X-axis minimum value.</param>
        /// <param name="newXAxisMax">New X-axis maximum value.</param>        
        public SurfaceGridInsertResult InsertColumnBackAndScroll(double[] columnValuesY, 
                                                                 double newSeriesXMin, double newSeriesXMax,
                                                                 double newXAxisMin, double newXAxisMax)
        {
            // When SD is set, EPB runs first, so a pending NHD has placed X and Z before the
            // shift. These calls, and AIB below, run before the refusal checks, so they take
            // effect even when the insert is refused.
            if (SD)
                EPB();

            // AIB requires smooth shading (OPB) and a size that CheckSurfaceSizeForGPU accepts.
            // BIB copies AIB and later decides whether QL and RL are rebuilt.
            Boolean AIB = OPB() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
            
            Boolean BIB = AIB;
            
            // CIB is true only when AIB holds, SL and RL both exist, and TL and UL equal the
            // current m_iSizeX and m_iSizeZ. When CIB is true, the RL rebuild further down is
            // skipped.
            Boolean CIB = (SL != null && TL == m_iSizeX && UL == m_iSizeZ && RL != null) ? 
                           AIB : false;
            
            // The checks run in this order, so a series without data reports NoData even if its
            // wireframe or contour type would also refuse.
            if (m_data == null)
                return SurfaceGridInsertResult.NoData;

            // Every wireframe type except None refuses here, including the dot types for which IPB
            // returns false.
            if (m_wireframeType != SurfaceWireframeType3D.None)
                return SurfaceGridInsertResult.WireframeInUse;

            // Only the two line-by-Y contour types refuse, which are the ones MPB reports. The
            // fast zone types proceed.
            if (m_contourLineType == ContourLineType3D.ColorLineByY ||
                m_contourLineType == ContourLineType3D.PalettedLineByY)
                return SurfaceGridInsertResult.ContourLinesInUse;
                        
            // X axis.            
            AJ.m_dMinimum = newXAxisMin;
            AJ.m_dMaximum = newXAxisMax;
            // Series.
            m_dXMin = newSeriesXMin;
            m_dXMax = newSeriesXMax;

            // The AJ limits and the series fields are written first, so RangeMinXChanged and
            // RangeMaxXChanged return early. The new X spacing reaches the points only when a
            // later EPB sees m_bDataChanged and calls NHD.
            SetCurrentValue(RangeMinXProperty, m_dXMin);
            SetCurrentValue(RangeMaxXProperty, m_dXMax);

            AJ.SetCurrentValue(AxisBase.MinimumProperty, AJ.m_dMinimum);
            AJ.SetCurrentValue(AxisBase.MaximumProperty, AJ.m_dMaximum);

            AJ.XOB();

            int dataSizeX = m_iSizeX;
            int dataSizeZ = m_iSizeZ;
            
            // A null columnValuesY throws a NullReferenceException here, after the axis and series
            // X ranges have already been changed.
            int columnSizeY = columnValuesY.Length;
            // A longer input is cut to the Z size. With dataSizeZ 5, seven values use only the
            // first five; three values fill Z 0 to 2, while Z 3 and 4 keep the old last column's
            // Y.
            if (dataSizeZ < columnSizeY) columnSizeY = dataSizeZ;
            
            // Move values in the back.
            if (m_data != null)
            {
              // Each element at X+1 is copied into X for every Z, moving upward, so column 0 is
              // dropped. Columns A B C D become B C D D, and the last column is then overwritten
              // below.
              for(int XSizeIndex = 0; XSizeIndex < dataSizeX - 1; XSizeIndex++)
              {
                  for(int ZSizeIndex = 0; ZSizeIndex < dataSizeZ; ZSizeIndex++)
                  {
                    m_data[XSizeIndex, ZSizeIndex] = m_data[XSizeIndex+1, ZSizeIndex];
                  }
              }

              // Assign new column at the back.
              for(int YSizeIndex = 0; YSizeIndex < columnSizeY; YSizeIndex++)
              {
                  // Only Y is written in the last column; that element's X and Z stay as they
                  // were.
                  m_data[dataSizeX-1, YSizeIndex].Y = columnValuesY[YSizeIndex];
              }

              // This flag makes the next EPB call NHD, which reassigns evenly spaced X and Z
              // across the shifted array.
              m_bDataChanged = true;

              // Update data for internal memory.
              SetCurrentValue(SurfaceSeries3DBase.DataProperty, m_data);
            }

            // Update 3D draw places.
            Views.View3D.View3D view = A;

            // NoData is returned here when A or B is null, even though m_data has already been
            // shifted and the ranges updated by this point.
            if (view == null || B == null)
                return SurfaceGridInsertResult.NoData;

            int threadAmount = B.HWC();
            bool useThreadPool = B.m_renderOptions.m_bUseThreadPool;

            A.DJ surfaceGridInfo = null;

            // NL is preferred over SL. If both are null, the patching below is skipped and only
            // B.OWC runs before OK is returned.
            if (NL != null)
                surfaceGridInfo = NL;
            else if (SL != null)
                surfaceGridInfo = SL;

            if (surfaceGridInfo != null)
            {
                // A one-column points array holds only the new Y values; X and Z keep their
                // defaults. Only the converted Y of each entry is read back, as
                // transformedData[0][i].
                SurfacePoint[,] points = new SurfacePoint[1, columnSizeY];
                for (int i = 0; i < columnSizeY; i++)
                {
                    points[0, i].Y = columnValuesY[i];
                }

                Vector3[][] transformedData = view.EAC(points, this);

                // The drawn side is the opposite of the lit flag, and it flips once more when
                // EL.m_bReversed is set. With LightedSurface Top the flag is true, so
                // drawPrimarySide is false, or true when EL is reversed.
                bool drawPrimarySide = !m_bPrimarySurfaceSideLit;

                if (EL.m_bReversed)
                    drawPrimarySide = !drawPrimarySide;

                var vertexIndex = 0;

                if (surfaceGridInfo.B != null)
                {                
                    // When G or H exists, this branch indexes B with one entry per grid point, at
                    // Z*dataSizeX + X. Otherwise the branch below uses six entries per cell.
                    if (surfaceGridInfo.G != null || surfaceGridInfo.H != null)
                    {
					    for(int ZSizeIndex = 0; ZSizeIndex < dataSizeZ; ZSizeIndex++)
					    {
						    // Within each Z row, entry X-1 takes the Y of entry X, moving upward,
						    // so each value is read before it is overwritten. With dataSizeX 4 and
						    // Z 2, indices 9, 10 and 11 are copied into 8, 9 and 10, leaving 11
						    // for the new value.
						    for(int XSizeIndex = 1; XSizeIndex < dataSizeX; XSizeIndex++)
						    {
							    vertexIndex = ZSizeIndex*dataSizeX+XSizeIndex;

							    surfaceGridInfo.B[vertexIndex-1].C.Y = surfaceGridInfo.B[vertexIndex].C.Y;
						    }
					    }

					    for(int YSizeIndex = 0; YSizeIndex < columnSizeY; YSizeIndex++)
					    {
						    // The last entry of row YSizeIndex, at YSizeIndex*dataSizeX +
						    // dataSizeX - 1, takes the converted new Y. Rows past columnSizeY keep
						    // the Y their last entry already had.
						    vertexIndex = YSizeIndex*dataSizeX + dataSizeX - 1;

						    surfaceGridInfo.B[vertexIndex].C.Y = transformedData[0][YSizeIndex].Y;
					    }

					    uint[] colorPalettedData = surfaceGridInfo.H;

					    // G takes priority over H. When G is present, it is converted through XF.U
					    // and H is not used.
					    if (surfaceGridInfo.G != null)
						    colorPalettedData = global::A.XF.U(surfaceGridInfo.G);

					    // Unless m_bSuppressLighting is set, XF.I is called over the patched
					    // entries with the palette data, drawPrimarySide, threadAmount and
					    // useThreadPool.
					    if (!m_bSuppressLighting)
						    global::A.XF.I(surfaceGridInfo.B, colorPalettedData, drawPrimarySide, threadAmount, useThreadPool);

					    if (NL != null)
						    NL = surfaceGridInfo;
					    else if (SL != null)
                            SL = surfaceGridInfo;

                        // Only when BIB holds is QL rebuilt through PK, and RL through QK unless
                        // CIB holds. NL is then cleared, so the assignment after this branch
                        // stores the info into SL.
                        if (BIB)
                        {
                            QL = B.m_rd.PK(QL, surfaceGridInfo, false);
                            if (!CIB) RL = B.m_rd.QK(RL, surfaceGridInfo, false);

                            // VL gets EI.B when the grid info's A is EI.B, and EI.A for any other
                            // value.
                            if (surfaceGridInfo.A == global::A.EI.B)
                                VL = global::A.EI.B;
                            else
                                VL = global::A.EI.A;
                            NL = null;
                        }
                    }
                    else
                    {
					    // Move values in the back.
					    for(int ZSizeIndex = 0; ZSizeIndex < dataSizeZ - 1; ZSizeIndex++)
					    {
						    // X runs over cells 1 to dataSizeX-2. Cell 0 is overwritten by cell 1,
						    // and the last cell is copied left and then rebuilt by the next loop.
						    for(int XSizeIndex = 1; XSizeIndex < dataSizeX - 1; XSizeIndex++)
						    {
							    // Each cell uses six consecutive entries, and each Z row has
							    // dataSizeX-1 cells, so cell (X, Z) starts at
							    // (Z*(dataSizeX-1)+X)*6. With dataSizeX 4, cell (1, 1) starts at
							    // 24, and its six Y values move to 18 through 23.
							    vertexIndex = (ZSizeIndex*(dataSizeX - 1) + XSizeIndex)*6;

							    for(int QSizeIndex = 0; QSizeIndex < 6; QSizeIndex++)
							    {
								    surfaceGridInfo.B[vertexIndex-6+QSizeIndex].C.Y = surfaceGridInfo.B[vertexIndex+QSizeIndex].C.Y;
							    }
						    }
					    }

					    // Assign data for the back.
					    for(int ZSizeIndex = 0; ZSizeIndex < dataSizeZ - 1; ZSizeIndex++)
					    {
						    // Only the last cell of each Z row is rebuilt; with dataSizeX 4 that
						    // is cell 2, whose right edge lies on the new column.
						    int XSizeIndex = dataSizeX - 2;

						    vertexIndex = (ZSizeIndex*(dataSizeX - 1) + XSizeIndex)*6;

						    // Within a cell, the vertex order is (x,z), (x+1,z), (x,z+1), (x,z+1),
						    // (x+1,z), (x+1,z+1). Vertices 0 and 2 come from m_data, which was
						    // already shifted above. Vertices 1 and 5 come from the new column, or from
						    // m_data's last column past the new column's length.
						    surfaceGridInfo.B[vertexIndex].C.Y = (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[XSizeIndex, ZSizeIndex].Y, 0).Y;
						    surfaceGridInfo.B[vertexIndex+1].C.Y = ZSizeIndex < columnSizeY ? transformedData[0][ZSizeIndex].Y : (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[dataSizeX-1, ZSizeIndex].Y, 0).Y;
						    surfaceGridInfo.B[vertexIndex+2].C.Y = (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[XSizeIndex, ZSizeIndex+1].Y, 0).Y;
						    // Vertices 3 and 4 share positions with vertices 2 and 1, so they copy
						    // those Y values instead of converting again.
						    surfaceGridInfo.B[vertexIndex+3].C.Y = surfaceGridInfo.B[vertexIndex+2].C.Y;
						    surfaceGridInfo.B[vertexIndex+4].C.Y = surfaceGridInfo.B[vertexIndex+1].C.Y;
						    // Vertex 5 is the corner (x+1, z+1), so it uses index ZSizeIndex+1 and
						    // checks that index against columnSizeY, one row later than vertex 1.
						    surfaceGridInfo.B[vertexIndex+5].C.Y = ZSizeIndex+1 < columnSizeY ? transformedData[0][ZSizeIndex+1].Y : (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0, m_data[dataSizeX-1, ZSizeIndex+1].Y, 0).Y;
					    }

					    // In the six-entry layout, XF.O receives only the entries and
					    // drawPrimarySide; no palette data, thread count or thread-pool option is
					    // passed.
					    if (!m_bSuppressLighting)
						    global::A.XF.O(surfaceGridInfo.B, drawPrimarySide);
                    }
                }

                // The patched info goes back into NL if NL is still set, and otherwise into SL,
                // including the case where the BIB block has just cleared NL.
                if (NL != null)
                    NL = surfaceGridInfo;
                else
                    SL = surfaceGridInfo;
            }

            // B.OWC runs whenever the method gets past the view check, even when there was no grid
            // info to patch.
            B.OWC();

            return SurfaceGridInsertResult.OK;
        }

        /// <summary>
        /// Inserts the new row to the back and scrolls the surface.
        /// </summary>
        /// <param name="rowValuesY">Y-values for the new row.</param>
        /// <param name="newSeriesZMin">New Z minimum value for the series.</param>
        /// <param name="newSeriesZMax">New Z maximum value for the series.</param>
        /// <param name="newZAxisMin">New Z-axis minimum value.</param>
        /// <param name="newZAxisMax">New Z-axis maximum value.</param>
        public SurfaceGridInsertResult InsertRowBackAndScroll(double[] rowValuesY, 
                                                              double newSeriesZMin, double newSeriesZMax,
                                                              double newZAxisMin, double newZAxisMax)
        {
            // The preparation and refusal order are the same as in InsertColumnBackAndScroll, but
            // this method works on EL and the Z range instead of AJ and X.
            if (SD)
                EPB();

            Boolean AIB = OPB() && CheckSurfaceSizeForGPU(m_iSizeX, m_iSizeZ);
            
            Boolean BIB = AIB;
            
            Boolean CIB = (SL != null && TL == m_iSizeX && UL == m_iSizeZ && RL != null) ? 
                           AIB : false;

            if (m_data == null)
                return SurfaceGridInsertResult.NoData;            

            if (m_wireframeType != SurfaceWireframeType3D.None)
                return SurfaceGridInsertResult.WireframeInUse;

            if (m_contourLineType == ContourLineType3D.ColorLineByY ||
                m_contourLineType == ContourLineType3D.PalettedLineByY)
                return SurfaceGridInsertResult.ContourLinesInUse;
                        
            // Z axis.            
            EL.m_dMinimum = newZAxisMin;
            EL.m_dMaximum = newZAxisMax;
            // Series.
            m_dZMin = newSeriesZMin;
            m_dZMax = newSeriesZMax;
                        
            EL.SetCurrentValue(AxisBase.MinimumProperty, EL.m_dMinimum);
            EL.SetCurrentValue(AxisBase.MaximumProperty, EL.m_dMaximum);

            // The series fields are already current, so RangeMinZChanged and RangeMaxZChanged
            // return early and do not call UpdateRanges.
            SetCurrentValue(RangeMinZProperty, m_dZMin);
            SetCurrentValue(RangeMaxZProperty, m_dZMax);


            EL.XOB();

            int dataSizeX = m_iSizeX;
            int dataSizeZ = m_iSizeZ;

            int rowSizeY = rowValuesY.Length;
            // The new row is cut to dataSizeX. A shorter row leaves the trailing X entries of the
            // last row with the Y the old last row had.
            if (dataSizeX < rowSizeY) rowSizeY = dataSizeX;

            // Move values forward.
            if (m_data != null)
            {

              // Each row Z takes row Z+1 for every X, so row 0 is dropped. Rows A B C D become B C
              // D D before the last row's Y values are replaced.
              for(int ZSizeIndex = 0; ZSizeIndex < dataSizeZ - 1; ZSizeIndex++)
              {
                  for(int XSizeIndex = 0; XSizeIndex < dataSizeX; XSizeIndex++)
                  {
                    m_data[XSizeIndex, ZSizeIndex] = m_data[XSizeIndex, ZSizeIndex+1];
                  }
              }

              // Assign new row at the back.
              for(int YSizeIndex = 0; YSizeIndex < rowSizeY; YSizeIndex++)
              {
                  m_data[YSizeIndex, dataSizeZ-1].Y = rowValuesY[YSizeIndex];
              }

              m_bDataChanged = true;

              // Unlike the column insert, this path also clears m_bMinMaxCalculated directly.
              m_bMinMaxCalculated = false;

              // Update data for internal memory.              
              SetCurrentValue(SurfaceSeries3DBase.DataProperty, m_data);
          }

            // Update 3D draw places.
            Views.View3D.View3D view = A;

            if (view == null || B == null)
                return SurfaceGridInsertResult.NoData;

            int threadAmount = B.HWC();

            bool useThreadPool = B.m_renderOptions.m_bUseThreadPool;

            A.DJ surfaceGridInfo = null;

            if (NL != null)
                surfaceGridInfo = NL;
            else if (SL != null)
                surfaceGridInfo = SL;

            if (surfaceGridInfo != null)
            {
                // The points are laid out rowSizeY by 1, so entry i is read back as
                // transformedData[i][0], the transpose of the column case.
                SurfacePoint[,] points = new SurfacePoint[rowSizeY, 1];
                for (int i = 0; i < rowSizeY; i++)
                {
                    points[i, 0].Y = rowValuesY[i];
                }

                Vector3[][] transformedData = view.EAC(points, this);

                bool drawPrimarySide = !m_bPrimarySurfaceSideLit;

                if (EL.m_bReversed)
                    drawPrimarySide = !drawPrimarySide;

                var vertexIndex = 0;
                var vertexIndexNew = 0;

                if (surfaceGridInfo.B != null)
                {
                    if (surfaceGridInfo.G != null || surfaceGridInfo.H != null)
                    {
					    for(int ZSizeIndex = 1; ZSizeIndex < dataSizeZ; ZSizeIndex++)
					    {
						    for(int XSizeIndex = 0; XSizeIndex < dataSizeX; XSizeIndex++)
						    {
							    vertexIndex = ZSizeIndex*dataSizeX+XSizeIndex;
							    // Row Z moves to Z-1 by subtracting dataSizeX from the index. With
							    // dataSizeX 4, row 2's indices 8 to 11 land on 4 to 7.
							    vertexIndexNew = (ZSizeIndex-1)*dataSizeX+XSizeIndex;

							    surfaceGridInfo.B[vertexIndexNew].C.Y = surfaceGridInfo.B[vertexIndex].C.Y;
						    }
					    }

					    // Assign data for the back.
					    for(int XSizeIndex = 0; XSizeIndex < rowSizeY; XSizeIndex++)
					    {
						    // The new row fills the indices from (dataSizeZ-1)*dataSizeX onward.
						    // Entries past rowSizeY keep their Y, which the shift above has
						    // already copied into the row before.
						    vertexIndexNew = (dataSizeZ-1)*dataSizeX + XSizeIndex;
						    surfaceGridInfo.B[vertexIndexNew].C.Y = transformedData[XSizeIndex][0].Y;
					    }

					    uint[] colorPalettedData = surfaceGridInfo.H;

					    if (surfaceGridInfo.G != null)
						    colorPalettedData = global::A.XF.U(surfaceGridInfo.G);

					    if (!m_bSuppressLighting)
						    global::A.XF.I(surfaceGridInfo.B, colorPalettedData, drawPrimarySide, threadAmount, useThreadPool);

					    if (NL != null)
						    NL = surfaceGridInfo;
					    else if (SL != null)
                            SL = surfaceGridInfo;

                        if (BIB)
                        {
                            QL = B.m_rd.PK(QL, surfaceGridInfo, false);
                            if (!CIB) RL = B.m_rd.QK(RL, surfaceGridInfo, false);

                            if (surfaceGridInfo.A == global::A.EI.B)
                                VL = global::A.EI.B;
                            else
                                VL = global::A.EI.A;
                            NL = null;                        
                        }
                    }
                    else
                    {
					    // Move values forward.
					    for(int ZSizeIndex = 1; ZSizeIndex < dataSizeZ - 1; ZSizeIndex++)
					    {
						    // Cell rows 1 to dataSizeZ-2 each move down one cell row. Cell row 0
						    // is overwritten, and the last cell row is rebuilt below.
						    for(int XSizeIndex = 0; XSizeIndex < dataSizeX - 1; XSizeIndex++)
						    {
							    // A cell row spans dataSizeX-1 cells of six entries each. With
							    // dataSizeX 4, cell (0, 1) starts at 18 and moves to 0.
							    vertexIndex = (ZSizeIndex*(dataSizeX-1) + XSizeIndex)*6;
							    vertexIndexNew = ((ZSizeIndex-1)*(dataSizeX-1) + XSizeIndex)*6;

							    for(int QSizeIndex = 0; QSizeIndex < 6; QSizeIndex++)
							    {
								    surfaceGridInfo.B[vertexIndexNew+QSizeIndex].C.Y = surfaceGridInfo.B[vertexIndex+QSizeIndex].C.Y;
							    }
						    }
					    }

					    // Assign data for the row at the back.
					    for(int XSizeIndex = 0; XSizeIndex < dataSizeX - 1; XSizeIndex++)
					    {
						    // The last cell row is dataSizeZ-2, one less than the last grid row,
						    // because each cell spans rows z and z+1.
						    int ZSizeIndex = dataSizeZ - 2;

						    vertexIndexNew = (ZSizeIndex*(dataSizeX-1) + XSizeIndex)*6;

						    // This uses the same six-vertex order as the column insert. Vertices
						    // 2, 3 and 5 take the new row, or m_data's last row past its length.
						    surfaceGridInfo.B[vertexIndexNew].C.Y = (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0.0, m_data[XSizeIndex, ZSizeIndex].Y, 0).Y;
						    // Vertices 0 and 1 come from row dataSizeZ-2 of m_data, which the
						    // shift filled with the former last row.
						    surfaceGridInfo.B[vertexIndexNew+1].C.Y = (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0.0, m_data[XSizeIndex+1, ZSizeIndex].Y, 0).Y;
						    surfaceGridInfo.B[vertexIndexNew+2].C.Y = XSizeIndex < rowSizeY ? transformedData[XSizeIndex][0].Y : (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0.0, m_data[XSizeIndex, dataSizeZ-1].Y, 0).Y;
						    surfaceGridInfo.B[vertexIndexNew+3].C.Y = surfaceGridInfo.B[vertexIndexNew+2].C.Y;
						    surfaceGridInfo.B[vertexIndexNew+4].C.Y = surfaceGridInfo.B[vertexIndexNew+1].C.Y;
						    // Vertex 5 checks XSizeIndex+1 against rowSizeY because it sits one
						    // column to the right of vertex 2.
						    surfaceGridInfo.B[vertexIndexNew+5].C.Y = XSizeIndex+1 < rowSizeY ? transformedData[XSizeIndex+1][0].Y : (float)view.ConvertSeriesValueTo3DWorldCoord(this, 0.0, m_data[XSizeIndex+1, dataSizeZ-1].Y, 0).Y;
					    }

					    if (!m_bSuppressLighting)
						    global::A.XF.O(surfaceGridInfo.B, drawPrimarySide);
                    }
                }

                if (NL != null)
                    NL = surfaceGridInfo;
                else
                    SL = surfaceGridInfo;
            }
            
            B.OWC();

            return SurfaceGridInsertResult.OK;
        }

        #endregion

        #region Overrides

        /// <summary>
		/// Tells whether shading is smoothed.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean OPB()
		{
			// AIB in both insert methods starts from this value, so with smooth shading off, BIB
			// is false and QL and RL are left alone.
			return m_bSmoothShading;
		}

		/// <summary>
		/// Tells whether wireframe is drawn.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean IPB()
		{
			// Only the three wireframe line types return true; None and the dot types return
			// false.
			if (m_wireframeType == SurfaceWireframeType3D.Wireframe || 
				m_wireframeType == SurfaceWireframeType3D.WireframePalettedByValue ||
				m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tells whether source point colored wireframe is drawn.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean JPB()
		{
			// The two source-point-colored types, one line type and one dot type, return true, so
			// JPB can be true together with either IPB or KPB.
			if (m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored || 
				m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tells whether dots are drawn.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean KPB()
		{
			// DotsSourcePointColored is reported by both KPB and JPB.
			if (m_wireframeType == SurfaceWireframeType3D.Dots || 
				m_wireframeType == SurfaceWireframeType3D.DotsPalettedByY ||
				m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tells whether contour lines drawing method is of type FastColorZones or FastPalettedZones.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean LPB()
		{
			// FastColorZones is the field's initial value, so a new series returns true here.
			return (m_contourLineType == ContourLineType3D.FastColorZones || 
				    m_contourLineType == ContourLineType3D.FastPalettedZones);
		}
        
		/// <summary>
		/// Tells whether contour lines drawing method is of type ColorLine or PalettedLine.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean MPB()
		{
			// These are exactly the two types that make the insert methods return
			// ContourLinesInUse.
			return (m_contourLineType == ContourLineType3D.ColorLineByY || 
			        m_contourLineType == ContourLineType3D.PalettedLineByY);
		}

		/// <summary>
		/// Tells whether contour line drawing method is based on LUT painting.
		/// </summary>
		/// <returns>Boolean.</returns>
		internal override Boolean NPB()
		{
			// This takes one type from each of LPB and MPB: FastPalettedZones and PalettedLineByY.
			return (m_contourLineType == ContourLineType3D.FastPalettedZones ||
				    m_contourLineType == ContourLineType3D.PalettedLineByY);
		}

		/// <summary>
		/// Fetch series data.
		/// </summary>
		internal override void EPB()
		{
			// NHD runs only when an insert method has set m_bDataChanged. The flag is cleared
			// whether or not NHD ran, and base.EPB then sees the recomputed X and Z.
			if (m_bDataChanged)
				NHD();

			m_bDataChanged = false;

			base.EPB();
		}

		/// <summary>
		/// Updates X and Z values for the series.
		/// </summary>
		internal void NHD()
		{
			Int32 sizeX = 0;
            Int32 sizeZ = 0;

			// A null m_data leaves both sizes at 0, so the loops are skipped and only the flag
			// reset and the Data property update take effect.
			if (m_data != null)
			{
                sizeX = m_data.GetLength(0);
                sizeZ = m_data.GetLength(1);
            }

            m_bMinMaxCalculated = false;

			for(int ZSizeIndex = 0; ZSizeIndex < sizeZ; ZSizeIndex++)
			{
				for(int XSizeIndex = 0; XSizeIndex < sizeX; XSizeIndex++)
				{
					// X is spread evenly from m_dXMin to m_dXMax: with 0, 100 and sizeX 5, the
					// columns get 0, 25, 50, 75 and 100. A single column takes m_dXMin, which also
					// avoids dividing by zero.
					if (sizeX > 1)
						m_data[XSizeIndex, ZSizeIndex].X = m_dXMin + XSizeIndex * (m_dXMax - m_dXMin) / (sizeX - 1);
					else
						m_data[XSizeIndex, ZSizeIndex].X = m_dXMin;

					// Z uses the same formula along the second dimension; with m_dZMin 10, m_dZMax
					// 20 and sizeZ 3, the rows get 10, 15 and 20.
					if (sizeZ > 1)			
						m_data[XSizeIndex, ZSizeIndex].Z = m_dZMin + ZSizeIndex * (m_dZMax - m_dZMin) / (sizeZ - 1);
					else
						m_data[XSizeIndex, ZSizeIndex].Z = m_dZMin;
				}
			}

			// Writing the same array back to DataProperty keeps the dependency property in step
			// with m_data after the in-place changes.
			SetCurrentValue(SurfaceSeries3DBase.DataProperty, m_data);			
		}

		/// <summary>
		/// Reinitializes Data array to use the defined X and Z sizes.
		/// Use this to erase the existing data.
		/// </summary>
		/// <param name="sizeX">X size for the data. Must be greater than zero!</param>
		/// <param name="sizeZ">Z size for the data. Must be greater than zero!</param>
		public override void CreateNewDataArray(int sizeX, int sizeZ)
		{
			// The base call replaces the data array, and NHD then places the new points from the
			// current ranges. Ranges set before any data existed take effect here.
			base.CreateNewDataArray(sizeX, sizeZ);

			NHD();
		}

		/// <summary>
		/// Gets minimum and maximum values of the data (exact values).
		/// </summary>
		/// <param name="pMin">Minimum returned.</param>
		/// <param name="pMax">Maximum returned.</param>
		/// <returns>True if min and max values were obtained.</returns>
		public override Boolean GetMinMaxValues(out PointDouble3D pMin, out PointDouble3D pMax)
		{
            pMin = new PointDouble3D();
            pMax = new PointDouble3D();

			if (m_data != null)
			{
				// The X and Z extremes are the configured ranges, not scanned values; only Y is
				// taken from the data. If the properties set RangeMinX above RangeMaxX, pMin.X
				// holds the larger number.
				pMin.X = m_dXMin;
				pMin.Z = m_dZMin;
				pMax.X = m_dXMax;
				pMax.Z = m_dZMax;

                Double min = Double.MaxValue;
                Double max = Double.MinValue;
                Double val = 0;

				// The loops use m_iSizeX and m_iSizeZ rather than the array lengths. If either
				// size is 0, min stays Double.MaxValue and max stays Double.MinValue, and the
				// method still returns true.
				for(int XSizeIndex = 0; XSizeIndex < m_iSizeX; XSizeIndex++)
				{
					for(int ZSizeIndex = 0; ZSizeIndex < m_iSizeZ; ZSizeIndex++)
					{
                        val = m_data[XSizeIndex, ZSizeIndex].Y;
                        // For example, Y values 3, -2 and 7 give min -2 and max 7.
                        if (val < min) min = val;
                        if (max < val) max = val;
                    }
                }
                pMin.Y = min;
                pMax.Y = max;
                return true;
			}

			// This returns false only when m_data is null; pMin and pMax are then left as freshly
			// constructed values.
			return false;
		}
		#endregion

        /// <summary>
        /// Gets object as text.
        /// In practice, this returns just an empty string.
        /// </summary>
        /// <returns>Text presenting this control and its properties.</returns>
        public override string ToString()
        {
            return "";
        }
        
        /// <summary>
        /// Result status after inserting new points into the surface grid series.
        /// </summary>
        public enum SurfaceGridInsertResult
        {
            /// <summary>
            /// Insertion was made without any problems.
            /// </summary>
            OK = 0,

            /// <summary>
            /// Surface did not contain any data.
            /// </summary>
            NoData,

            /// <summary>
            /// Insertion could not be made because the series is using contour lines.
            /// </summary>
            ContourLinesInUse,

            /// <summary>
            /// Insertion could not be made because the series is using wireframe.
            /// </summary>
            WireframeInUse,
        }
    }
}
