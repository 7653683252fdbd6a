/*
 * Models a vertical chart axis: it maps data values to pixel rows in its graph segment and back,
 * fits its range to the series and bars attached to it, and measures how much horizontal room its
 * labels, ticks, title and units need. Property setters store the new value and then call WEC,
 * which clears the cached label formats through DNE before passing the change to the base class.
 * Every coordinate conversion first asks GetGraphSegmentTopAndHeight for the segment bounds, which
 * are cached in RAC, QAC and PAC until QEC clears them. Fitting runs from Fit through YME into
 * XME, which gathers per-series extents in parallel, merges them with bar extents, and then sets
 * the range. Tick values and formats built by CNE are cached in SAC, TAC, UAC and VAC, and WME,
 * ANE and MeasureLabelsWidth reuse them to size the labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// Y-axis class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Y-axis class.")]
	public partial class AxisY :
		AxisXYBase
	{
        /// <summary>
        /// Allow automatic Y fitting.
        /// </summary>
        [Description("Allow automatic Y fitting.")]
        [DefaultValue(true)]
        public bool AllowAutoYFit
        {
            get { return this.m_bAllowAutoYFit; }
            set {
                // Unlike the other setters in this class, this one only stores the flag and does
                // not call WEC, so changing it neither resets cached label formats nor reports a
                // layout change.
                this.m_bAllowAutoYFit = value;
            }
        }
        internal bool m_bAllowAutoYFit = true;

        /// <summary>
        /// Y Axis placement as percents of the graph width.
        /// </summary>
		[Description("Y Axis placement as percents of the graph width.")]
		[DefaultValue(typeof(double), "0")]
		public double Position
		{
			get { return this.m_dPositionInPercents; }
			set 
			{
				// The value is stored as given, with no clamping to a 0..100 range; WEC then
				// clears cached formats and reports a layout-only change.
				this.m_dPositionInPercents = value;
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.Position");
			}
		}
		/// <summary>
		/// Starts at 0, which matches the DefaultValue attribute on Position.
		/// </summary>
		internal double m_dPositionInPercents;


		/// <summary>
		/// Position offset shifts the axis by pixel count set.
		/// </summary>
		[Description("Position offset shifts the axis by pixel count set.")]
		[DefaultValue(0)]
		public int PositionOffset
		{
			get { return this.m_iPositionOffset; }
			set 
			{
				// No range check is made, so negative pixel shifts are stored too; the shift is
				// reported with the same layout flag as Position.
				this.m_iPositionOffset = value;
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.PositionOffset");
			}
		}
		internal int m_iPositionOffset;

        /// <summary>
        /// Axis alignment from its calculated position.
        /// </summary>
		[DefaultValue(AlignmentHorizontal.Left)]
		[Description("Axis alignment from its calculated position.")]
		public AlignmentHorizontal Alignment
		{
			get { return this.m_enumAlignment; }
			set 
			{
				// Only the field is written here; ANE later reads it through ExtensionsClass.FC to
				// split the axis thickness and nib width between the left and right sides.
				this.m_enumAlignment = value;
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.Alignment" );
				
			}
		}
		/// <summary>
		/// The initializer matches the DefaultValue attribute, so designer serialization omits the
		/// property when it is still Left.
		/// </summary>
		internal AlignmentHorizontal m_enumAlignment = AlignmentHorizontal.Left;

        /// <summary>
        /// Miniature scale symbol.
        /// </summary>
		[Description("Miniature scale symbol.")]
		public MiniScale MiniScale
		{
			get { return this.m_miniScale; }
			set {
				// SetMiniScale disposes the previous mini scale only when a different instance is
				// given and re-parents the new one through YEC before WEC reports the change.
				this.SetMiniScale( value);
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.MiniScale" );
			}
		}
		internal MiniScale m_miniScale;

        /// <summary>
        /// Palette is retrieved from this series for Y value range.
        /// </summary>
		[Description("Palette is retrieved from this series for Y value range.")]
		public PointLineSeriesBase PaletteSeries
		{
			// The series is kept in YZB, which is marked NonSerialized, so after deserialization
			// this property is null until it is assigned again.
			get { return this.YZB; }
			set {
				this.YZB = value;
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.PaletteSeries");
			}
		}
		[NonSerialized]
		internal PointLineSeriesBase YZB;


        /// <summary>
        /// Use palette from referenced series for Y-axis coloring.
        /// </summary>
		[Description("Use palette from referenced series for Y-axis coloring.")]
		public bool UsePalette
		{
			get { return this.m_bUsePalette; }
			set {
				// The flag defaults to true through the field initializer below; setting it
				// reports a layout change but does not touch YZB.
				this.m_bUsePalette = value;
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.UsePalette");
			}
		}
		internal bool m_bUsePalette = true;


        /// <summary>
        /// Axis title.
        /// </summary>
		[Description("Axis title.")]
		public AxisYTitle Title
		{
			get { return this.m_title; }
			set { 
				// SetTitle disposes the old title only when it is a different object, so assigning
				// the current title again keeps it alive and just re-parents it.
				SetTitle(value);
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.Title" );
			}
		}
		internal AxisYTitle m_title;

        /// <summary>
        /// Axis units.
        /// </summary>
		[Description("Axis units.")]
		public AxisYTitle Units
		{
			get { return this.m_units; }
			set { 
				// Units are also an AxisYTitle, created hidden with its own defaults in
				// CreateUnits; replacing them follows the same dispose-and-reparent rule as Title.
				SetUnits( value);
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.Units" );
			}
		}
		internal AxisYTitle m_units;


        /// <summary>
        /// Axis segment index.
        /// </summary>
        [DefaultValue(0)]
		[Description("Axis segment index.")]
		public int SegmentIndex
		{
			get { return this.m_iSegmentIndex; }
			set { 
				// SetSegmentIndex stores the index even when it is out of range; only AAC depends
				// on the range check, while GetGraphSegmentTopAndHeight clamps a bad index to the
				// last segment on its own.
				this.SetSegmentIndex( value);
				this.WEC(this, this, (uint)ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y, "AxisY.SegmentIndex" );
			}
		}
		internal int m_iSegmentIndex = 0;


		/// <summary>
        /// Axis automatic location, when YAxisAutoPlacement is Explicit.
        /// </summary>
		[DefaultValue(YAxisExplicitAutoPlacementSide.Left)]
		[Description("Axis automatic location, when YAxisAutoPlacement is Explicit.")]
		public YAxisExplicitAutoPlacementSide ExplicitAutoPlacementSide
		{
			get { return this.m_eExplicitAutoPlacementSide; }
			set { 
				// This is the only setter here that ignores an assignment of the same value, so
				// repeated assignments trigger no notification at all.
				if ( value != this.m_eExplicitAutoPlacementSide )
				{
					this.m_eExplicitAutoPlacementSide = value;
					// Two change flags are combined here, the layout flag and
					// AddOrRemove_YAxisParams_ToConstraints, and an empty name is passed instead
					// of a property name.
					this.WEC(this, this, (uint)(ChangeAffects_Code_XY.ApplyValueToLayout_AxisX_Y | ChangeAffects_Code_XY.AddOrRemove_YAxisParams_ToConstraints), "" );
				}
			}
		}
		internal YAxisExplicitAutoPlacementSide m_eExplicitAutoPlacementSide;


		/// <summary>
		/// Owner view, set by the constructors and by YEC. When it is null, conversions return
		/// false or zero, fitting finds nothing, and segment lookups fail.
		/// </summary>
		[NonSerialized]
		internal ViewXY ZZB = null;

		/// <summary>
		/// Written only by SetSegmentIndex: it holds the layout segment for a valid index and is
		/// set to null for an out-of-range one.
		/// </summary>
		[NonSerialized]
		internal YAxisSegment AAC = null;

		/// <summary>
		/// These four drawing buffers are released through ExtensionsClass.TB and then set to null
		/// in QEC; none of them is serialized.
		/// </summary>
		[NonSerialized]
		internal DrawData JQ;
		
		[NonSerialized]
		internal DrawData KQ;
		
		[NonSerialized]
		internal DrawData NWB;
		
		[NonSerialized]
		internal DrawData BAC;

		[NonSerialized]
		internal float DAC = -1;

		[NonSerialized]
		internal A.OD KYB = null;

		[NonSerialized]
		internal A.OD LYB = null;

		/// <summary>
		/// Read by GetBarsMinMaxOfThisYAxis in Stack mode with ByLocation grouping, where the
		/// values in each entry's C list are summed into positive and negative stack totals.
		/// </summary>
		[NonSerialized]
		internal List<A.OD> CAC = null;

		/// <summary>
		/// Gate for GNE: a snapshot is taken only while this is true, so nested GNE calls keep the
		/// first snapshot until HNE restores it and reopens the gate.
		/// </summary>
		[NonSerialized]
		private bool m_bCanStoreAlignments = true;

		[NonSerialized]
		private A.WL m_storedAlignments;

		/// <summary>
		/// This field and the five cache keys below make up WME's width cache; the -1, DateTime and
		/// double.MaxValue starting values are sentinels that OnDeserialized restores, because
		/// field initializers do not run for deserialized objects.
		/// </summary>
		[NonSerialized]
		private int m_iCachedLabelsWidth = -1;
		
		[NonSerialized]
		private System.Drawing.FontFamily m_cachedLabelsFontFamily = null;

		[NonSerialized]
		private float m_fCachedLabelsFontSize = -1;

		[NonSerialized]
		private int m_iCachedLabelsFontHeight = -1;

		[NonSerialized]
		private System.Drawing.FontStyle m_cachedLabelsFontStyle;

		[NonSerialized]
		private AxisValueType m_cachedValueType = AxisValueType.DateTime;

		[NonSerialized]
		private double m_dCachedLabelsAngle = double.MaxValue;

		/// <summary>
		/// NAC and OAC receive the measured widths of the title and units in ANE and are 0 when
		/// those elements are hidden or missing.
		/// </summary>
		[NonSerialized]
		internal float NAC;

		[NonSerialized]
		internal float OAC;

		[NonSerialized]
		internal float AZB;
		
		/// <summary>
		/// PAC marks RAC (segment top) and QAC (segment height) as a valid cache; QEC clears it,
		/// and the cache is also skipped while QAC is zero.
		/// </summary>
		[NonSerialized]
		internal bool PAC = false;
		
		[NonSerialized]
		internal float QAC;
		
		[NonSerialized]
		internal float RAC;

		/// <summary>
		/// SAC holds the tick values, TAC the auto format, UAC the number format and VAC the time
		/// format, all cached by CNE. DNE nulls only the three strings, and because CNE needs TAC
		/// to be non-null, that is enough to force a rebuild.
		/// </summary>
		[NonSerialized]
		internal double[] SAC = null;

		[NonSerialized]
		internal string TAC = null;

		[NonSerialized]
		internal string UAC = null;

		[NonSerialized]
		internal string VAC = null;

		[NonSerialized]
		internal Arction.RenderingDefinitions.PointFloat[] WAC = null;


		#region construction & destruction...............................................................................
		/// <summary>
		/// Constructor.
		/// </summary>
        /// <example>
        /// AxisY created as a child object and added to the ViewXY object:
        /// <code>
        /// AxisY axisY = new AxisY(chartXY.ViewXY);
        /// axisY.Location = ...;
        /// axisY.Title.Text = "I-V plot";
        /// chartXY.ViewXY.YAxes.Add(axisY);
        /// chartXY.ViewXY.PointLineSeriesCollection.ItemAt(0).AxisY = axisY;
        /// chartXY.ViewXY.PointLineSeriesCollection.ItemAt(1).AxisY = axisY;
        /// chartXY.ViewXY.PointLineSeriesCollection.ItemAt(2).AxisY = axisY;
        /// </code>
        /// </example>
		public AxisY( )
		{
			// No owner is given, so ZZB stays null and conversions fail until YEC attaches the
			// axis to a view.
			this.Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisY( ViewXY owner)
			: base( owner)
		{
			// The owner goes both to the base constructor and into ZZB, the reference this class
			// uses for layout, segments and series lookup.
			this.ZZB = owner;
			Construct();			
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisY( ViewXY owner, bool attachToView)
			: base( owner)
		{
			this.ZZB = owner;
			Construct();

			// With attachToView the axis is added straight to the owner's internal m_listYAxes,
			// without a WEC notification; a non-null owner is required here, since ZZB is
			// dereferenced.
			if ( attachToView )
			{
                this.ZZB.m_listYAxes.Add(this);
			}
		} // constructor


		/// <summary>
		/// Initializes the axis defaults.
		/// </summary>
		protected override void Construct()
		{
			// InitializeDefaults runs after base.Construct, so the Y-specific color, value type
			// and child objects it sets take precedence over whatever the base set up.
			base.Construct();
			InitializeDefaults();
		}


		/// <summary>
		/// Disposes the axis and its child objects.
		/// </summary>
		protected override void Dispose( bool disposing)
		{
			if ( disposing )
			{
                // QEC runs first, so the drawing buffers and caches are released while the title
                // and units, which QEC also visits, are still alive.
                QEC();

                if (this.m_miniScale != null)
                    this.m_miniScale.Dispose();
                if (this.m_title != null)
                    this.m_title.Dispose();
                if (this.m_units != null)
                    this.m_units.Dispose();
			}

			// The references below are cleared even when disposing is false; in that path the
			// children are dropped without being disposed.
			this.YZB = null;

			this.m_title = null;
			this.m_units = null;

			this.ZZB = null;

            this.m_miniScale = null;
            this.m_cachedLabelsFontFamily = null;

			base.Dispose( disposing);
		} // Dispose()
		#endregion construction & destruction


		#region embedding................................................................................................
		/// <summary>
		/// Copies core properties and appends children to this object.
		/// </summary>
		internal override bool YEC(global::A.JE owner) {
			// The base runs first, then ZZB is retargeted; an owner that is not a ViewXY leaves
			// ZZB null. Each child's YEC result is ORed in, so any one change makes the whole call
			// return true.
			bool changed = base.YEC(owner);

			// new parent
			this.ZZB = owner as ViewXY;

            if (this.m_title != null)
            {
                changed |= this.m_title.YEC(this);
            }

			if ( this.m_units != null )
			{
				changed |= this.m_units.YEC( this);
			}

			if ( this.m_miniScale != null )
			{
				changed |= this.m_miniScale.YEC( this);
			}

			return changed;
		}

		/// <summary>
		/// Overrides the parent to reset the cached label formats.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="affectedProperty"></param>
		/// <param name="affectionCode"></param>
		/// <param name="executionMethodName"></param>
		internal override void WEC( object sender, object affectedProperty, uint affectionCode, String executionMethodName )
		{
			// Clearing the cached formats before the base handles the change means the next CNE
			// call rebuilds tick values and formats for the new settings.
			DNE();

			base.WEC( sender, affectedProperty, affectionCode, executionMethodName );
		}
		#endregion embedding

		#region private members..........................................................................................


		/// <summary>
		/// Disposes any earlier mini scale before replacing it; the new one starts hidden through
		/// its m_bVisible field.
		/// </summary>
		private void CreateMiniScale()
		{
    		if ( m_miniScale != null )
    			m_miniScale.Dispose();

    		m_miniScale = new MiniScale(this) {
    			// init
    			m_bVisible = false
    		};
    	} // CreateMiniScale()


		/// <summary>
		/// Virtual so derived axes can supply their own title; WWD is called on the new title right
		/// after construction, and any title already present is disposed first.
		/// </summary>
		protected virtual void CreateTitle() {
            if (m_title != null) {
                m_title.Dispose();
            }

			m_title = new AxisYTitle(this);
			m_title.WWD();
		}


        /// <summary>
        /// Creates the units label hidden, unrotated, aligned left and top, without shadow, using
        /// R.AxisYUnitText as its text; any earlier units object is disposed first.
        /// </summary>
        protected virtual void CreateUnits() {
            if (m_units != null) {
                m_units.Dispose();
            }

            m_units = new AxisYTitle(this, global::A.DB.GB) {
                // init
                m_bVisible = false,
                m_dAngle = 0.0,
                m_color = DefaultColors.AxisUnits,
                m_shadow = {
                    m_style = TextShadowStyle.Off
                },
                m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left,
                m_enumVertAlign = YAxisTitleAlignmentVertical.Top,
                m_strTitleText = R.AxisYUnitText
            };
        }


		/// <summary>
		/// Overrides the base nib size after the base creates it: 8 high and 3 wide. ANE reads this
		/// width when sizing the axis.
		/// </summary>
		protected override void CreateScaleNib()
		{
			base.CreateScaleNib();
			m_scaleNib.m_size.m_fHeight = 8;
			m_scaleNib.m_size.m_fWidth = 3;
		}

		#endregion private members


        #region serialization............................................................................................

        /// <summary>
        /// Called after serialization. Initializes all members that did not get initialized.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Field initializers do not run when an object is deserialized, so the runtime caches
            // are reset here to the same sentinels the field declarations use; the font family
            // cache is left at its default null.
            this.DAC = -1;
            this.m_bCanStoreAlignments = true;
            this.m_iCachedLabelsWidth = -1;
            this.m_fCachedLabelsFontSize = -1;
            this.m_iCachedLabelsFontHeight = -1;
            this.m_cachedLabelsFontStyle = System.Drawing.FontStyle.Regular;
            this.m_cachedValueType = AxisValueType.DateTime;
            this.m_dCachedLabelsAngle = double.MaxValue;
        }

        #endregion serialization

		#region public api...............................................................................................
        /// <summary>
        /// Converts coordinate in pixels to value.
        /// </summary>
        /// <param name="coordY">Coordinate</param>
        /// <param name="value">Value</param>
        /// <param name="useDIP">Flag indicating whether the input coordinate is in device independent pixels (DIPs).
        /// If true,  it is assumed that the coordinate is in DIPs and it will be automatically scaled to device pixels using <see cref="DpiHelper.DpiXFactor"/></param>
        /// <returns>True if succeed, else false</returns>
        public bool CoordToValue(float coordY, out double value, bool useDIP = true)
        {
            // When useDIP is true, the coordinate goes through Extensions.Extensions.DipToPx
            // before MLE maps it; otherwise it is taken as device pixels as given.
            return this.MLE(useDIP ? Extensions.Extensions.DipToPx(coordY, false) : coordY, out value);
        }

        /// <summary>
        /// Converts pixel coordinates to values.
        /// </summary>
        /// <param name="coordY">Pixel coordinate Y within the axis</param>
        /// <param name="value">Value</param>
        /// <returns>True if succeed, else false</returns>
        internal bool MLE(float coordY, out double value) {
            // Both the owner view and O must exist; otherwise value is 0 and false is returned.
            // The segment bounds are fetched each time, though they are usually served from the
            // RAC/QAC cache.
            if (ZZB != null && O != null)
            {
                float segmentTop, segmentHeight;
                GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                value = this.QJE(coordY, segmentTop, segmentHeight);
                return true;
            }
            value = 0d;
            return false;
        }


        /// <summary>
        /// Converts the array of coordinates to the values.
        /// </summary>
        /// <param name="coordsY">Coordinates</param>
        /// <param name="values">Output values</param>
        /// <param name="useDIP">Flag indicating whether the input coordinates are in device independent pixels (DIPs).
        /// If true,  it is assumed that the coordinate is in DIPs and it will be automatically scaled to device pixels using <see cref="DpiHelper.DpiYFactor"/></param>
        /// <returns>True is succeed, else false</returns>
        public bool CoordsToValues(float[] coordsY, out double[] values, bool useDIP = true)
        {
            // Same precondition as MLE; on failure values is null rather than an empty array.
            if (ZZB == null || this.O == null)
            {
                values = null;
                return false; // can't proceed
            }
            float segmentTop, segmentHeight;
            GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            // ZME handles the useDIP scaling itself, multiplying each coordinate by O.GF before
            // mapping it.
            values = this.ZME(coordsY, segmentTop, segmentHeight, useDIP);
            return true;
        }


        /// <summary>
        /// Converts pixel coordinates to values.
        /// </summary>
        /// <param name="coordY">Pixel coordinate Y within the axis</param>
        /// <param name="segmentTop">Segment top</param>
        /// <param name="segmentHeight">Segment height</param>
        /// <returns>Value</returns>
        internal double MLE(float coordY, float segmentTop, float segmentHeight) {
            // Overload for callers that already hold the segment bounds, avoiding another
            // GetGraphSegmentTopAndHeight call.
            return this.QJE(coordY, segmentTop, segmentHeight);
        }

        /// <summary>
        /// Converts value to coordinate.
        /// </summary>
        /// <param name="value">Value</param> 
        /// <param name="useDIP">Flag indicating whether the coordinate should be in device independent pixels (DIP).
        /// If true, pixel coordinate will be calculated and then scaled to DIP</param> 
        /// <returns>Coordinate</returns>
        public float ValueToCoord(double value, bool useDIP = true)
        {
            // XMD returns 0 when the view or its WT segment info is missing; that 0 is still
            // passed through PxToDip when useDIP is true.
            float coord = this.XMD(value);
            return useDIP ? Extensions.Extensions.PxToDip(coord, true) : coord;
        }


        /// <summary>
        /// Converts value to coordinate.
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Coordinate in pixels</returns>
        internal float XMD(double value) {
            // This guard checks ZZB.WT rather than O, unlike the coordinate-to-value paths, so the
            // preconditions of the two directions differ.
            if (ZZB == null || ZZB.WT == null) {
                return 0f;
            }

            float segmentTop, segmentHeight;
            this.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            return this.PJE(value, segmentTop, segmentHeight);
        }



        /// <summary>
        /// Converts the array of values to the coordinates.
        /// </summary>
        /// <param name="values">Output values</param>
        /// <param name="useDIP">Flag indicating whether the coordinates should be in device independent pixels (DIPs).
        /// If true, coordinate will be calculated in device pixels and then scaled to DIP</param>
        /// <returns>Coordinates</returns>
        public float[] ValuesToCoords(double[] values, bool useDIP = true)
        {
            // Returns null when the view or O is missing; otherwise AND does the conversion and,
            // for DIP output, divides by DpiHelper.DpiXFactor.
            if (ZZB == null || this.O == null)
            {
                return null; // can't proceed
            }

            float segmentTop, segmentHeight;
            GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
            return this.AND(values, segmentTop, segmentHeight, useDIP);
        }




		/// <summary>
		/// Converts a pixel coordinate to value within the given segment.
		/// </summary>
		internal double QJE( float coordY, float segmentTop, float segmentHeight) {
			// Linear example: min 0, max 100, segmentTop 10, segmentHeight 101 gives 1 value per
			// pixel. coordY 10, the top row, gives 0 + 100·1 = 100, and coordY 110, the bottom
			// row, gives 0. When reversed, the same rows give 0 and 100.
			double valuePerPixel;
			// Linear
			if ( ScaleType.Linear == this.m_scaleType ) {
				valuePerPixel = 0;
				// With a height of 1 the divisor is zero, so valuePerPixel stays 0 and every
				// coordinate maps to the minimum, or to the maximum when reversed.
				if ( segmentHeight - 1 != 0 )
					valuePerPixel = ( m_dMaximum - m_dMinimum ) / ( segmentHeight - 1 );
				if ( !this.m_bReversed )
					return this.m_dMinimum + ( segmentTop + segmentHeight - 1 - coordY)  * valuePerPixel;
				else
					return this.m_dMaximum +  ( segmentTop + segmentHeight - 1 - coordY) * -valuePerPixel;
			}
			// Logarithmic
			else {

				double exponent;
				double max2, min2;

				// The exponent runs from RVB at the bottom row to QVB at the top row. Example:
				// base 10, RVB 0, QVB 3, top 0, height 301: row 300 gives exponent 0 (value 1),
				// row 0 gives 3 (1000), and row 200 gives 1 (10).
				max2 = RVB;
				min2 = QVB;
				exponent = 1;

				if ( !m_bReversed ) {
					exponent = max2 + (min2 - max2) * ( segmentTop + segmentHeight - 1 - coordY) / ( segmentHeight - 1 );
				} else {
					// When reversed, the mapping is measured from the top instead: the top row
					// gives RVB and the bottom row gives QVB.
					exponent = ((coordY - segmentTop) * (min2 - max2)) / (segmentHeight - 1d) + max2;
				}

				return Math.Pow( this.m_dLogBase, exponent);

			}
		}

        
        /// <summary>
		/// Takes an array of pixels and converts them at once.
		/// </summary>
		internal double[] ZME(float[] coords, float segmentTop, float segmentHeight, bool useDIP = false) {

			// A null array gives null and an empty array gives an empty result; the formulas are
			// the same as in QJE, applied in bulk so the scale type and direction are checked
			// once.
			if ( coords == null )
				return null;

			int count = coords.Length;
			double[] d_values = new double[count];

			// The DIP factor multiplies each input coordinate before it is mapped; with useDIP
			// false the factor is 1.
			float scale = useDIP ? O.GF : 1;

			double valuePerPixel;
			// Linear
			if ( ScaleType.Linear == this.m_scaleType ) {
				
				valuePerPixel = 0;
				// Same zero-height guard as QJE: a one-pixel segment maps every coordinate to the
				// minimum, or to the maximum when reversed.
				if ( segmentHeight - 1 != 0 )
					valuePerPixel = ( m_dMaximum - m_dMinimum ) / ( segmentHeight - 1 );

				if ( !this.m_bReversed ) {
					for ( int i = 0; i < count; i++ )
						d_values[i] = this.m_dMinimum + ( segmentTop + segmentHeight - 1 - coords[i] * scale )  * valuePerPixel;
				} else {
					for ( int i = 0; i < count; i++ )
						d_values[i] = this.m_dMaximum +  ( segmentTop + segmentHeight - 1 - coords[i] * scale ) * -valuePerPixel;
				}

			}
				// Logarithmic
			else {

				double max2, min2;
				double exponent;

				max2 = RVB;
				min2 = QVB;
				exponent = 1;

				// The log loops repeat QJE's exponent formulas per element, so results match
				// single conversions for the same bounds.
				if ( !this.m_bReversed ) {
					for ( int i = 0; i < count; i++ ) {
						exponent = max2 + (min2 - max2) * ( segmentTop + segmentHeight - 1 - coords[i] * scale ) / ( segmentHeight - 1 );
						d_values[i] = Math.Pow( this.m_dLogBase, exponent);
					}
				} else {
					for ( int i = 0; i < count; i++ ) {
						exponent = ((coords[i] * scale - segmentTop) * (min2 - max2)) / (segmentHeight - 1d) + max2;
						d_values[i] = Math.Pow( this.m_dLogBase, exponent);
					}
				}

			}

			return d_values;
		}


		/// <summary>
		/// Converts value to coordinate in pixels.
		/// 
		/// Scalechange is checked externally.
		/// </summary>
		internal float PJE( double value, float segmentTop, float segmentHeight) {
			// Linear example: min 0, max 100, top 10, height 101 gives 1 pixel per value; value 25
			// lands on row 10 + 100 − 25 = 85, or on row 35 when reversed. A zero range leaves the
			// factor at 0, so every value lands on the bottom row (top row when reversed).
			double pixelsPerValue;
			// Linear
			if ( ScaleType.Linear == this.m_scaleType ) {

				pixelsPerValue = 0.0;
				if ( m_dMaximum - m_dMinimum != 0 )
					pixelsPerValue = (segmentHeight - 1) / ( m_dMaximum - m_dMinimum );
				if ( this.m_bReversed )
					return segmentTop - (float)( (value - m_dMinimum) * -pixelsPerValue);
				else
					return segmentTop + segmentHeight - 1 - (float)( (value - m_dMinimum) * pixelsPerValue);
			}
				// Logarithmic
			else {

				// SIE turns the value into an exponent, and this is the inverse of QJE's log
				// mapping: an exponent of RVB lands on the bottom row (the top row when reversed)
				// and QVB lands at the other end.
				if ( this.m_bReversed )
					return segmentTop + (float)( (SIE(value) - RVB) * (segmentHeight - 1) / (QVB - RVB));
				else
					return segmentTop + segmentHeight - 1 - (float)( ( SIE(value) - RVB) * (segmentHeight - 1) / (QVB - RVB));
			}
		}

		/// <summary>
		/// Converts values to coordinates in pixels.
		/// 
		/// Scalechange is checked externally.
		/// </summary>
		internal float[] AND( double[] values, float segmentTop, float segmentHeight, bool useDIP = false) {
            
			// Null input gives null. The formulas match PJE, but each result is divided by
			// DpiHelper.DpiXFactor when DIP output is requested.
			if ( values == null)
				return null;

			int count = values.Length;
			float[] coords = new float[ count];

			double d = 0.0;
			float scale = useDIP ? DpiHelper.DpiXFactor : 1;

			// Linear
			if ( ScaleType.Linear == this.m_scaleType ) {

				// With a zero range, d stays 0 and every value maps to the bottom row, or to
				// segmentTop when reversed.
				if ( m_dMaximum - m_dMinimum != 0 )
					d = (segmentHeight - 1) / ( m_dMaximum - m_dMinimum );

				if ( this.m_bReversed )
					for ( int i = 0; i < count; i++ )  {
						coords[i] = (segmentTop - (float)( (values[i] - m_dMinimum) * -d)) / scale;
				    }
				else
					for ( int i = 0; i < count; i++ )  {
						coords[i] = (segmentTop + segmentHeight - 1 - (float)( (values[i] - m_dMinimum) * d)) / scale;
				    }
			}
				// Logarithmic
			else {

				if ( this.m_bReversed )
					for ( int i = 0; i < count; i++ )  {
						coords[i] = (segmentTop + (float)( (SIE(values[i]) - RVB) * (segmentHeight - 1) / (QVB - RVB))) / scale;
				    }
				else
					for ( int i = 0; i < count; i++ )  {
					    coords[i] = (segmentTop + segmentHeight - 1 - (float)( ( SIE(values[i]) - RVB) * (segmentHeight - 1) / (QVB - RVB))) / scale;
                    }
			}
			return coords;
		}

        /// <summary>
        /// Gets the segment height and top
        /// </summary>
        /// <param name="segmentTop">Segment top</param>
        /// <param name="segmentHeight">Segment height</param>
        /// <returns></returns>
        public bool GetGraphSegmentTopAndHeight(out float segmentTop, out float segmentHeight)
        {
            // Return cached values when available.
            if (PAC == true) {
                // The cache is used only while PAC is set and the cached height is nonzero, so a
                // zero height is recomputed on every call instead of being reused.
                if (QAC != 0f) {
                    segmentTop = RAC;
                    segmentHeight = QAC;
                    return true;
                }
            }

            // These zeros are what callers receive whenever the method returns false.
            segmentTop = 0;
            segmentHeight = 0;

            if (ZZB != null) {
                // based on segments from axislayout
                int iSegments = (ZZB.m_axisLayout != null ? ZZB.m_axisLayout.m_listYAxisSegments.Count : 0);

                // Segmented layout: the bounds come from the layout's Y-axis segment list,
                // provided at least one segment exists.
                if (ZZB.m_axisLayout != null && ZZB.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented && 0 < iSegments) {
                    int iIndex = this.m_iSegmentIndex;
                    // An out-of-range index is clamped to the last segment; with 3 segments, index
                    // 5 or −1 uses segment 2.
                    if (iIndex < 0 || iSegments <= iIndex ) {
                        iIndex = iSegments - 1;
                    }
                    segmentTop = RAC = ZZB.m_axisLayout.m_listYAxisSegments[iIndex].XQ;
                    segmentHeight = QAC = ZZB.m_axisLayout.m_listYAxisSegments[iIndex].WU;
                    // The cache is marked valid only when no clamping took place, so a clamped
                    // lookup is repeated on each call and picks up segments added later.
                    PAC = (iIndex == this.m_iSegmentIndex);
                    return true;
                } else {
                    // based on segments from graphics!
                    GraphSegmentInfo segment = ZZB.WT;
                    if (segment == null) {
                        return false;
                    }

                    // Only the stacked layout ties an axis to a segment by its position in
                    // m_listYAxes; every other layout uses order 0. An axis missing from that list
                    // gets −1 and the call fails.
                    int iAxisOrder = 0;
                    if (ZZB.m_axisLayout != null && ZZB.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked) {
                        iAxisOrder = (ZZB.m_listYAxes != null ? ZZB.m_listYAxes.IndexOf(this) : -1);
                    }

                    if (iAxisOrder >= 0) {
                        segmentTop = segment.FirstSegmentTop;
                        segmentHeight = segment.GraphHeight;

                        // With several graph segments and an order inside their count, that
                        // segment is used; otherwise the whole graph height is used. Example:
                        // SegmentTops {0, 200}, SegmentBottoms {190, 400}, order 1 gives top 200
                        // and height 200.
                        if (segment.SegmentCount > 1 && iAxisOrder < segment.SegmentCount) {
                            segmentTop = segment.SegmentTops[iAxisOrder];
                            segmentHeight = segment.SegmentBottoms[iAxisOrder] - segmentTop;
                        }
                        RAC = segmentTop;
                        QAC = segmentHeight;
                        PAC = true;
                        return true;
                    }
                    else // not assigned or assignment changed.
                    {
                        return false;
                    }
                }
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Fits to the range of the series connected to this axis.
        /// </summary>
        /// <param name="marginPercents">Axis minimum and maximum padding in percents</param>
        /// <param name="scaleChanged">True if the scale changed, if true double buffer is reset</param>
        /// <param name="thorough">True to process all series data</param>
        /// <param name="ignoreLogZeros">If true the logarithmic series will fit so that zero values are ignored and smallest positive value is doubled
        /// If false then zero values will be taken into account</param>
        public void Fit( double marginPercents, out bool scaleChanged, bool thorough, bool ignoreLogZeros)
        {
            // MLC and NLC bracket the fitting, each called only when ExtensionsClass.SB(O, false)
            // holds; YME itself runs either way.
            scaleChanged = false;
            if (ExtensionsClass.SB(this.O, false))
            {
                this.O.MLC();
            }
            // Percentage-margin fit without limits: byPixels is false, and the pixel margin and
            // limit values are ignored.
            YME(false, marginPercents, 0, out scaleChanged, thorough, ignoreLogZeros, false, 0, 0);
            if (ExtensionsClass.SB(this.O, false))
            {
                O.NLC();
            }
        }



        /// <summary>
        /// Fits to the range of the series connected to this axis.
        /// </summary>
        /// <param name="marginPercents">Axis minimum and maximum padding in percents</param>
        /// <param name="scaleChanged">True if the scale changed, if true double buffer is reset</param>
        /// <param name="thorough">True to process all series data</param>
        /// <param name="ignoreLogZeros">If true the logarithmic series will fit so that zero values are ignored and smallest positive value is doubled
        /// If false then zero values will be taken into account</param>
        /// <param name="limitMinimum">Minimum limit for fitting</param>
        /// <param name="limitMaximum">Maximum limit for fitting</param>
        public void Fit(double marginPercents, out bool scaleChanged, bool thorough, bool ignoreLogZeros, double limitMinimum, double limitMaximum)
        {
            scaleChanged = false;
            if (ExtensionsClass.SB(this.O, false))
            {
                this.O.MLC();
            }
            // Same as the percentage overload, but limitFit is true, so YME clips the padded range
            // to limitMinimum and limitMaximum.
            YME(false, marginPercents, 0, out scaleChanged, thorough, ignoreLogZeros, true, limitMinimum, limitMaximum );
            if (ExtensionsClass.SB(this.O, false))
            {
                O.NLC();
            }
        }


        /// <summary>
        /// Fits to the range of the series connected to this axis.
        /// </summary>
        /// <param name="marginPixels">Axis minimum and maximum padding in pixels</param>
        /// <param name="scaleChanged">True if scale changed, if true double buffer is reset</param>
        /// <param name="thorough">True to process all series data</param>
        /// <param name="ignoreLogZeros">If true the logarithmic series will fit so that zero values are ignored and smallest positive value is doubled
        /// If false then zero values will be taken into account</param>
        public void Fit(int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros)
        {
            scaleChanged = false;
            // The pixel-margin overloads do nothing when O is null, and then scaleChanged stays
            // false.
            if (this.O != null)
            {
                this.O.MLC();
                YME(true, 0, marginPixels, out scaleChanged, thorough, ignoreLogZeros, false, 0, 0);
                this.O.NLC();
            }
        }

        /// <summary>
        /// Fits to the range of the series connected to this axis.
        /// </summary>
        /// <param name="marginPixels">Axis minimum and maximum padding in pixels</param>
        /// <param name="scaleChanged">True if scale changed, if true double buffer is reset</param>
        /// <param name="thorough">True to process all series data</param>
        /// <param name="ignoreLogZeros">If true the logarithmic series will fit so that zero values are ignored and smallest positive value is doubled
        /// If false then zero values will be taken into account</param>
        /// <param name="limitMinimum">Minimum limit for fitting</param>
        /// <param name="limitMaximum">Maximum limit for fitting</param>
        public void Fit(int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros, double limitMinimum, double limitMaximum)
        {
            scaleChanged = false;
            if (this.O != null)
            {
                this.O.MLC();
                // Pixel margin with limits: the data range is clipped to the limits first, and the
                // margin is then applied by zooming in YME.
                YME(true, 0, marginPixels, out scaleChanged, thorough, ignoreLogZeros, true, limitMinimum, limitMaximum );
                this.O.NLC();
            }
        }
        #endregion public api

		#region helper functions.........................................................................................

        /// <summary>
        /// Returns the min and max values of the series attached to this axis Y.
        /// Min and max are the minimum and maximum values of the series data.
        /// </summary>
        /// <param name="minimum">Minimum of the series data</param>
        /// <param name="maximum">Maximum of the series data</param>
        /// <returns>Return true on success and false on failure</returns>
        public bool GetSeriesMinMax(out double minimum, out double maximum)
        {
            // Does a thorough scan of every attached series, including hidden ones and those
            // excluded from auto fit, because autoFitOnly is false; log zeros are not ignored.
            return XME(out minimum, out maximum, true, false, false, 0, 0, false);
        }

       


        /// <summary>
        /// One result slot per series, filled by the parallel loop in XME; a slot whose Found is
        /// false is left out of the merge.
        /// </summary>
        internal struct SeriesRange {
            internal double Minimum;
            internal double Maximum;
            internal bool Found;
        }

        /// <summary>
        /// Calculates the general min and max of all series attached to it.
        /// Mainly used for fitting.
        /// </summary>
        /// <param name="minimum">Minimum</param>
        /// <param name="maximum">Maximum</param>
        /// <param name="thorough">If true, series data is scanned instead of using statistics</param>
        /// <param name="ignoreLogZeros">Ignore the zero values on logarithmic scale</param>
        /// <param name="limitFit">Use fitting limits</param>
        /// <param name="limitMinimum">Minimum limit for fitting</param>
        /// <param name="limitMaximum">Maximum limit for fitting</param>
        /// <param name="autoFitOnly">If true, only visible series included in auto fit are used</param>
        /// <returns>Returns the value that tells if succeeded or not</returns>
        internal bool XME(out double minimum, out double maximum, bool thorough, bool ignoreLogZeros, bool limitFit, double limitMinimum, double limitMaximum, bool autoFitOnly) {

            int seriesCount;

            // Temporary locations for retrieval
            SeriesRangeData arrPrivMinMax = new SeriesRangeData() {
                AutoFitOnly = autoFitOnly,
                Thorough = thorough
            };

            minimum = 0.0;
            maximum = 0.0;

            arrPrivMinMax.IgnoreZeros = false;
            // Ignoring zeros on a log scale also forces a thorough scan, so cached series
            // statistics are bypassed for every series type that has them.
            if (m_scaleType == ScaleType.Logarithmic && ignoreLogZeros) {
                arrPrivMinMax.IgnoreZeros = true;
                arrPrivMinMax.Thorough = true;
            }

            // Without an owner view nothing can be looked up; minimum and maximum stay 0 and false
            // is returned.
            if (ZZB == null) {
                return false;
            }

            arrPrivMinMax.Series = ZZB.GetSeriesOfAxisY(this);
            seriesCount = arrPrivMinMax.Series.Count;
            // Each parallel iteration writes only its own index of Results, so the loop needs no
            // locking; the merge afterwards runs on one thread.
            arrPrivMinMax.Results = new SeriesRange[seriesCount];

            // Parallel.For runs with the ParallelOptions in global::A.NE.I. Every type branch
            // below either scans the series over its X axis range (DP) or reuses the cached
            // visible Y range from the series statistics.
            System.Threading.Tasks.Parallel.For( 0, seriesCount, global::A.NE.I, (index) => {
                SeriesBaseXY series = arrPrivMinMax.Series[index];
                // When fitting automatically, only visible series included in auto fit count;
                // every series also needs non-null DP and EP, and any that fail leave their slot
                // unfound.
                if ( (!arrPrivMinMax.AutoFitOnly || series.m_bVisible) && (!arrPrivMinMax.AutoFitOnly || series.m_bIncludeInAutoFit) && series.DP != null && series.EP != null ) {

                    
                    if ( series is HighLowSeriesBase ) {

                        HighLowSeriesBase hlSeries = series as HighLowSeriesBase;

                        if (arrPrivMinMax.Thorough == true || hlSeries.m_stat.StatDataValid == false) {
                            double seriesMin, seriesMax;
                            double maximum_In = hlSeries.DP.m_dMaximum;
                            if (hlSeries.GetMinMaxFromXRange( out seriesMin, out seriesMax, hlSeries.DP.m_dMinimum, maximum_In, arrPrivMinMax.IgnoreZeros)) {
                                arrPrivMinMax.Results[index].Maximum = seriesMax;
                                arrPrivMinMax.Results[index].Minimum = seriesMin;
                                arrPrivMinMax.Results[index].Found = true;
                            }

                            // For area series the minimum is replaced by the base value, so the
                            // fill baseline stays inside the range; this applies only when the
                            // scan found data, since Found is not set here.
                            if ( series is AreaSeries ) {
                                arrPrivMinMax.Results[index].Minimum = ((series as AreaSeries).m_dBaseValue);
                            }
                        } else {
                            arrPrivMinMax.Results[index].Maximum = hlSeries.m_stat.VisibleYMax;
                            arrPrivMinMax.Results[index].Minimum = hlSeries.m_stat.VisibleYMin;
                            
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    }
                    else if ( series is PointLineSeriesBase ) {
                        PointLineSeriesBase ptSeries = series as PointLineSeriesBase;

                        if (arrPrivMinMax.Thorough == true || ptSeries.m_stat.StatDataValid == false) {
                            double seriesMin, seriesMax, maximum_In;
                            maximum_In = ptSeries.DP.m_dMaximum;
                            // In sweeping mode the scan covers two X ranges; X from 0 to 10 is
                            // scanned from 0 to 20.
                            if (ptSeries.DP.m_enumScrollMode == XAxisScrollMode.Sweeping) {
                                maximum_In = ptSeries.DP.m_dMaximum + (ptSeries.DP.m_dMaximum - ptSeries.DP.m_dMinimum);
                            }

                            // With data breaking on, points equal to the break value are skipped;
                            // this path does not pass IgnoreZeros on.
                            if (ptSeries.DataBreaking.Enabled == true) {
                                if (ptSeries.GetMinMaxFromXRangeIgnoreValue( out seriesMin, out seriesMax, ptSeries.DP.m_dMinimum, maximum_In, ptSeries.DataBreaking.m_dValue)) {
                                    arrPrivMinMax.Results[index].Maximum = seriesMax;
                                    arrPrivMinMax.Results[index].Minimum = seriesMin;
                                    
                                    arrPrivMinMax.Results[index].Found = true;
                                }
                            } else {
                                if (ptSeries.GetMinMaxFromXRange( out seriesMin, out seriesMax, ptSeries.DP.m_dMinimum, maximum_In, arrPrivMinMax.IgnoreZeros)) {
                                    arrPrivMinMax.Results[index].Maximum = seriesMax;
                                    arrPrivMinMax.Results[index].Minimum = seriesMin;
                                    
                                    arrPrivMinMax.Results[index].Found = true;
                                }
                            }    
                        } else {
                            arrPrivMinMax.Results[index].Maximum = ptSeries.m_stat.VisibleYMax;
                            arrPrivMinMax.Results[index].Minimum = ptSeries.m_stat.VisibleYMin;
                            
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // PointLineSeriesBase
                    else if ( series is IntensityGridSeries ) {
                        IntensityGridSeries gridSeries = series as IntensityGridSeries;

                        // With IgnoreZeros, a zero bound is not copied and the slot keeps its
                        // default. Found is set for grid series whatever their data.
                        if ( !arrPrivMinMax.IgnoreZeros || gridSeries.m_dYMax != 0 )
                            arrPrivMinMax.Results[index].Maximum = gridSeries.m_dYMax;
                        if ( !arrPrivMinMax.IgnoreZeros || gridSeries.m_dYMin != 0 )
                            arrPrivMinMax.Results[index].Minimum = gridSeries.m_dYMin;

                        
                        arrPrivMinMax.Results[index].Found = true;
                    } // IntensityGridSeries
                    else if ( series is IntensityMeshSeries ) {
                        IntensityMeshSeries meshSeries = series as IntensityMeshSeries;

                        double ignore, ignore2, seriesMin, seriesMax, ignore3, ignore4;
                        // Only the third and fourth outputs of GetMinimumsAndMaximums are used
                        // here; the other four are ignored.
                        if (meshSeries.GetMinimumsAndMaximums( out ignore, out ignore2, out seriesMin, out seriesMax, out ignore3, out ignore4)) {

                            if ( !arrPrivMinMax.IgnoreZeros || seriesMin != 0 )
                                    arrPrivMinMax.Results[index].Minimum = seriesMin;
                            if ( !arrPrivMinMax.IgnoreZeros || seriesMax != 0 )
                                    arrPrivMinMax.Results[index].Maximum = seriesMax;

                            
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // IntensityMeshSeries
                    else if ( series is StockSeries ) {
                        StockSeries stockSeries = series as StockSeries;
                        // Get min-max
                        if (arrPrivMinMax.Thorough == true || stockSeries.m_stat.StatDataValid == false) {
                            double seriesMin, seriesMax;
                            if (stockSeries.GetMinMaxFromXRange( out seriesMin, out seriesMax, stockSeries.DP.m_dMinimum, stockSeries.DP.m_dMaximum, arrPrivMinMax.IgnoreZeros)) {
                                arrPrivMinMax.Results[index].Maximum = seriesMax;
                                arrPrivMinMax.Results[index].Minimum = seriesMin;
                                
                                arrPrivMinMax.Results[index].Found = true;
                            }
                        } else {
                            arrPrivMinMax.Results[index].Maximum = stockSeries.m_stat.VisibleYMax;
                            arrPrivMinMax.Results[index].Minimum = stockSeries.m_stat.VisibleYMin;
                            
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // StockSeries
                    else if ( series is PolygonSeries ) {
                        PolygonSeries polygonSeries = series as PolygonSeries;
                        if (arrPrivMinMax.Thorough == true || polygonSeries.IJB.StatDataValid == false) {
                            double seriesMin, seriesMax;
                            if (polygonSeries.PZD( out seriesMin, out seriesMax, polygonSeries.DP.m_dMinimum, polygonSeries.DP.m_dMaximum, arrPrivMinMax.IgnoreZeros)) {
                                arrPrivMinMax.Results[index].Maximum = seriesMax;
                                arrPrivMinMax.Results[index].Minimum = seriesMin;
                                
                                arrPrivMinMax.Results[index].Found = true;
                            }
                        } else {
                            arrPrivMinMax.Results[index].Maximum = polygonSeries.IJB.VisibleYMax;
                            arrPrivMinMax.Results[index].Minimum = polygonSeries.IJB.VisibleYMin;
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // PolygonSeries
                    else if ( series is LineCollection ) {
                        LineCollection lineCollection = series as LineCollection;

                        if (arrPrivMinMax.Thorough == true || lineCollection.m_stat.StatDataValid == false) {
                            double seriesMin, seriesMax;
                            if (lineCollection.PZD( out seriesMin, out seriesMax, lineCollection.DP.m_dMinimum, lineCollection.DP.m_dMaximum, arrPrivMinMax.IgnoreZeros)) {
                                arrPrivMinMax.Results[index].Maximum = seriesMax;
                                arrPrivMinMax.Results[index].Minimum = seriesMin;
                                
                                arrPrivMinMax.Results[index].Found = true;
                            }
                        } else if (lineCollection.m_stat.StatDataValid) {
                            arrPrivMinMax.Results[index].Maximum = lineCollection.m_stat.VisibleYMax;
                            arrPrivMinMax.Results[index].Minimum = lineCollection.m_stat.VisibleYMin;
                            
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // lineCollection
                    else if ( series is ConstantLine ) {
                        ConstantLine lValue = series as ConstantLine;

                        // A constant line counts as a single value for both bounds; it is skipped
                        // only when zeros are ignored and its value is 0.
                        if ( !arrPrivMinMax.IgnoreZeros || lValue.m_dValue != 0 ) {
                            arrPrivMinMax.Results[index].Maximum = lValue.m_dValue;
                            arrPrivMinMax.Results[index].Minimum = lValue.m_dValue;
                            arrPrivMinMax.Results[index].Found = true;
                        }
                    } // ConstantLine
                }
            });

            double minF, maxF;
            
			// The sentinels make the first found result replace both bounds. Example: series
			// results [2, 8] and [−1, 5] merge to [−1, 8].
			minF = double.MaxValue;
			maxF = double.MinValue;

            bool seriesFound = false;
            for ( int i = 0; i < seriesCount; i++ ) {
                if (arrPrivMinMax.Results[i].Found == true) {
                    if (arrPrivMinMax.Results[i].Maximum > maxF) {
                        maxF = arrPrivMinMax.Results[i].Maximum;
                    }
                    if (arrPrivMinMax.Results[i].Minimum < minF) {
                        minF = arrPrivMinMax.Results[i].Minimum;
                    }

                    seriesFound = true;
                }
            }

            #region Bar series
            bool barsFound = false;
            double barsMaximum = double.MinValue;
            double barsMinimum = double.MaxValue;

            if ( ZZB.m_listBarSeries != null && ZZB.m_listBarSeries.Count > 0 ) {

                // Vertical bars use this axis's bar range; a maximum below 0 is raised to 0, so
                // all-negative bars still reach the zero line.
                if ( ZZB.m_barViewOptions.m_orientation == BarsOrientation.Vertical) {
                    if (GetBarsMinMaxOfThisYAxis( out barsMinimum, out barsMaximum, arrPrivMinMax.IgnoreZeros)) {
                        barsFound = true;
                        if ( barsMaximum < 0 )
                            barsMaximum = 0;
                    }
                } else { // horiz
                    // Horizontal bars sit on Y by their Location, so the extent is the smallest
                    // and largest Location of visible values across every bar series in the view,
                    // not just those on this axis.
                    barsFound = true;

                    // Find max&min y-value for horizontal bar alignment.
                    if (O.m_viewXY.m_listBarSeries != null) {
                        foreach (BarSeries barSeries in O.m_viewXY.m_listBarSeries ?? global::A.FB<BarSeries>.A) {
                            if (barSeries.m_bVisible) {
                                foreach (BarSeriesValue value in barSeries.Values) {
                                    if (value.Location < barsMinimum) {
                                        barsMinimum = value.Location;
                                    }
                                    if (barsMaximum < value.Location) {
                                        barsMaximum = value.Location;
                                    }
                                }
                            }
                        }
                    }
                    // Pixel padding for each side, taken as the largest bar width found over the X
                    // axes that carry visible bar series.
                    int leftPxCountToAdd = 0;
                    int rightPxCountToAdd = 0;

                    BarViewOptions _barViewOptions = O.m_viewXY.m_barViewOptions;

                    if (O.m_viewXY.m_listXAxes != null) {
                        foreach (AxisX axisX in O.m_viewXY.m_listXAxes ?? global::A.FB<AxisX>.A) {

                            bool hzBarsFound = false;
                            foreach (SeriesBaseXY series3 in O.m_viewXY.GetSeriesOfAxisX(axisX)) {
                                if (series3 is BarSeries && series3.m_bVisible) {
                                    hzBarsFound = true;
                                    break;
                                }
                            }
                            if (!hzBarsFound) {
                                continue;
                            }


                            // Bar series found in this X axis.
                            if (axisX.KYB != null) {
                                int barsWidthPx = 0;
                                // Without stacking, the width is J plus one bar spacing between
                                // each pair of C items; J 30, 3 items and spacing 2 give 34. With
                                // stacking, J alone is used.
                                if (_barViewOptions.m_enumStacking == BarsStacking.None) {
                                    barsWidthPx = axisX.KYB.J + ((axisX.KYB.C.Count - 1) * _barViewOptions.m_iBarSpacing);
                                }
                                else {
                                    barsWidthPx = axisX.KYB.J;
                                }
                                if (barsWidthPx > leftPxCountToAdd) {
                                    leftPxCountToAdd = barsWidthPx;
                                }
                            }

                            if (axisX.LYB != null) {
                                int barsWidthPx = 0;
                                if (_barViewOptions.m_enumStacking == BarsStacking.None) {
                                    barsWidthPx = axisX.LYB.J + ((axisX.LYB.C.Count - 1) * _barViewOptions.m_iBarSpacing);
                                }
                                else {
                                    barsWidthPx = axisX.LYB.J;
                                }
                                if (barsWidthPx > rightPxCountToAdd) {
                                    rightPxCountToAdd = barsWidthPx;
                                }
                            }


                            // A temporary axis with the current bar range is attached to the view
                            // so that CND can be called with it and the pixel counts; the returned
                            // amounts widen the bar range, and the temporary axis is disposed
                            // afterwards.
                            AxisY axY = new AxisY(null);
                            axY.YEC(ZZB);
                            axY.m_dMinimum = barsMinimum;
                            axY.m_dMaximum = barsMaximum;

                            barsMinimum -= O.m_viewXY.CND(axY, 0, leftPxCountToAdd, -1, -1);
                            barsMaximum += O.m_viewXY.CND(axY, 0, rightPxCountToAdd, -1, -1);

                            axY.Dispose();
                        }
                    }
                }
            }

            // Bar extents join the series extents only if bars were found; the horizontal branch
            // always counts as found.
            if ( barsFound ) {
                if (barsMaximum > maxF)
                    maxF = barsMaximum;
                if (barsMinimum < minF)
                    minF = barsMinimum;
            }
            #endregion

            if ( seriesFound || barsFound ) {
                // A zero-width range is widened: on a linear scale 5..5 becomes 4..6; on a log
                // scale with base 10, 100..100 becomes 10..1000, and values below m_cdDIT are
                // replaced by m_cdDIT divided and multiplied by the base.
                if ( minF == maxF ) {
                    if ( ScaleType.Linear == m_scaleType ) {						
						minF--;
						maxF++;
                    } else {
						if ( minF < m_cdDIT ) {
							minF = m_cdDIT / m_dLogBase;
							maxF = m_cdDIT * m_dLogBase;
						} else {
							minF /= m_dLogBase;
							maxF *= m_dLogBase;
						}
                    }
                }
                minimum = minF;
                maximum = maxF;
                
                return true;
            }
            
            // Nothing was found, so minimum and maximum stay 0 and callers leave the range
            // unchanged.
            return false;
        } // XME()


        /// <summary>
        /// Y axis fitting function.
        /// </summary>
        /// <param name="byPixels">If byPixels is true than marginPixels is taken into account else marginPercents are used</param>
        /// <param name="marginPercents">Margin in percents</param>
        /// <param name="marginPixels">Margin in pixels</param>
        /// <param name="scaleChanged">Is scale changed?</param>
        /// <param name="thorough">If true all data is going to be processed</param>
        /// <param name="ignoreLogZeros">If true the logarithmic series will fit so that zero values are ignored and smallest positive value is doubled
        /// If false then zero values will be taken into account</param>
        /// <param name="limitFit">Limit for fitting</param>
        /// <param name="limitMinimum">Value to limit minimum fitting</param>
        /// <param name="limitMaximum">Value to limit maximum fitting</param>
        internal void YME( bool byPixels, double marginPercents, int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros, bool limitFit, double limitMinimum, double limitMaximum) {

            scaleChanged = false;
            // The old bounds are kept so the scaleChanged test at the end can compare against
            // them.
            double oldMaximum = this.m_dMaximum;
            double oldMinimum = this.m_dMinimum;

            double seriesMin, seriesMax;

            seriesMin = 0.0;
            seriesMax = 0.0;

            // autoFitOnly is true here, so hidden series and those excluded from auto fit do not
            // affect fitting.
            if ( XME(out seriesMin, out seriesMax, thorough, ignoreLogZeros, limitFit, limitMinimum, limitMaximum, true)) {

                // The pixel path first sets the range to the clipped data extent and then zooms
                // out around the segment centre to leave the requested pixel margins.
                if ( byPixels ) {

                    double max3 = seriesMax;
                    double min3 = seriesMin;

                    if ( limitFit ) {
                        if ( max3 > limitMaximum )
                            max3 = limitMaximum;
                        if ( min3 < limitMinimum )
                           min3 = limitMinimum;
                    }
                    // These guards restore the current bound if a merge sentinel survived, so
                    // SetRange never receives double.MaxValue or double.MinValue from this path.
                    if ( double.MaxValue == min3 )
                        min3 = this.m_dMinimum;
                    if ( double.MinValue == max3 )
                        max3 = this.m_dMaximum;

                    // Forget about logarithmic scales !!

                    SetRange( min3, max3);

                    
                    float segmentTop, segmentHeight;
                    GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                    // The margin applies only when it is nonzero and the two margins fit inside
                    // the segment; height 400 and margin 20 give a ratio of 360/400 = 0.9.
                    if ( marginPixels != 0 && marginPixels * 2 < segmentHeight ) {
                        // The zoom centre is the horizontal middle of the view's ZT rectangle and
                        // the vertical middle of this axis's segment; WMD receives it with the
                        // ratio, and AGC runs afterwards.
                        PointInt intP = new PointInt( (ZZB.ZT.Left + ZZB.ZT.Left + ZZB.ZT.Width) / 2, MathRoutines.RoundToInt(segmentTop + segmentHeight / 2f));
                        double d_ratio = ( segmentHeight - 2 * marginPixels ) / segmentHeight;
                        this.ZZB.WMD( intP, d_ratio, false, true, true, false);

                        this.ZZB.AGC();
                    }
                } else {

                    // Forget about logarithmic scales !!

                    double marginDelta = marginPercents * (seriesMax - seriesMin) / 100.0;

                    double max = seriesMax + marginDelta;
                    double min = seriesMin - marginDelta;

                    // Use fitting limits, if needed.
                    if ( limitFit ) {
                        if ( max > limitMaximum )
                            max = limitMaximum;
                        if ( min < limitMinimum )
                           min = limitMinimum;
                    }
                    if ( double.MaxValue == min )
                        min = this.m_dMinimum;
                    if ( double.MaxValue == max )
                        max = this.m_dMaximum;

                                    

                    SetRange( min, max);
                    

                }

                // A change counts only when a bound moved by more than m_cdDIT, so tiny
                // differences do not report a scale change.
                if ( m_cdDIT < Math.Abs( oldMaximum - this.m_dMaximum ) || m_cdDIT < Math.Abs( oldMinimum - this.m_dMinimum ) ) {
                    scaleChanged = true;
                }
            } // if series found
        } // YME()



		/// <summary>
		/// Returns maximum and minimum of the bar series of this axis.
		/// 
		/// Parameters:
		/// totalMin: Minimum casted to DOUBLE
		/// totalMax: Maximum casted to DOUBLE
		/// 
		/// ignoreZeros: Zero values are ignored
		/// </summary>
		public bool GetBarsMinMaxOfThisYAxis( out double totalMin, out double totalMax, bool ignoreZeros) {
            
			// The sentinels are the values returned when no view or no visible bar series exists.
			totalMax = double.MinValue;
			totalMin = double.MaxValue;

            if (ZZB == null)
            {
                return false;
            }

			IList<SeriesBaseXY> seriesOfAxisY = ZZB.GetSeriesOfAxisY(this);

			bool seriesFound = false;
			int maxCount = 0;

            // Only visible BarSeries on this axis count; maxCount starts as the longest value
            // array among them.
            foreach (SeriesBaseXY seria in seriesOfAxisY)
            {
                if (seria is BarSeries && seria.m_bVisible)
                {
                    seriesFound = true;
                    int valueCount = ((BarSeries)seria).m_aValues.Length;
                    if (valueCount > maxCount) maxCount = valueCount;
                }
            }

            if (!seriesFound)
            {
                return false;
            }

			// Stretched stacking fixes the range at 0..m_dStackSum whatever the bar values are.
			if (ZZB.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)		{
                totalMin = 0;
                totalMax = ZZB.m_barViewOptions.m_dStackSum;
			}
			else if (ZZB.m_barViewOptions.m_enumStacking == BarsStacking.None)	{
                // Without stacking, each bar top is base level plus value, and the base level also
                // pulls the minimum down. Base 5 and value 2 give top 7 and minimum 5; base 0 and
                // values 3 and −2 give 3 and −2.
                foreach (SeriesBaseXY seria in seriesOfAxisY) {
                    if (seria is BarSeries && seria.m_bVisible) {
                        // Find values.
                        BarSeries barSeria = seria as BarSeries;
                        
                        for (int iValueCount = barSeria.m_aValues.Length, i = 0; i < iValueCount; i++) {
                            if (!ignoreZeros || barSeria.m_aValues[i].Value != 0) {
                                double barTop = barSeria.m_dBaseLevel + barSeria.m_aValues[i].Value;
                                if (barTop > totalMax)
                                    totalMax = barTop;
                                if (barTop < totalMin)
                                    totalMin = barTop;
                                if (barSeria.m_dBaseLevel < totalMin)
                                    totalMin = barSeria.m_dBaseLevel;
                            }
                        }
                    }
                } // foreach

            } // BarsMode.Overlap
			else if (ZZB.m_barViewOptions.m_enumStacking == BarsStacking.Stack) {

                double[] totalMaxArray = null;
                double[] totalMinArray = null;

                // With location grouping and CAC present, each group sums its positive values into
                // one stack and its negative values into another; values 4, −1, 3 give 7 and −1.
                if (CAC != null && ZZB.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation) {
                    int barCount = CAC.Count;
                    maxCount = barCount;

                    totalMaxArray = new double[barCount];
                    totalMinArray = new double[barCount];

                        if (ZZB.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation) {
                            for (int groupIndex = 0; groupIndex < barCount; groupIndex++) {
                                A.OD aValue = CAC[groupIndex];
                                int groupCount = aValue.C.Count;
                                double barTotalMax = 0.0; // maximum of the group
                                double barTotalMin = 0;

                                for (int valueIndex = 0; valueIndex < groupCount; valueIndex++) {

                                    double val = aValue.C[valueIndex].Value;

                                    if (0.0 <= val) {
                                        barTotalMax += val;
                                    } else {
                                        barTotalMin += val;
                                    }
                                }

                                totalMaxArray[groupIndex] = barTotalMax;
                                totalMinArray[groupIndex] = barTotalMin;
                            }
                        }
                }
                else {
                    // Otherwise the bars are stacked by value index across series, relative to
                    // each series' base level. Series A (base 0, values 2, 3) and B (base 1,
                    // values 4, 0) give positive stacks [5, 3] and negative stacks [0, −1].
                    List<double> maxYOrder = new List<double>();
                    List<double> minYOrder = new List<double>();
                
                    // Find max and min.
                    foreach ( SeriesBaseXY seria in seriesOfAxisY ) {
                        if ( seria is BarSeries && seria.m_bVisible ) {
                            BarSeries barSeria = seria as BarSeries;

                            int valCount = barSeria.m_aValues.Length;

                            // Resize order stack to proper size.
                            while ( maxYOrder.Count < valCount ) {
                                maxYOrder.Add( 0);
                                minYOrder.Add( 0);
                            }

                            for ( int valueIndex = 0; valueIndex < valCount; valueIndex++ ) {
                                double val = barSeria.m_aValues[valueIndex].Value - barSeria.m_dBaseLevel;
                                if ( 0 < val )
                                    maxYOrder[valueIndex] += val;
                                else
                                    minYOrder[valueIndex] += val;
                            }
                        }
                    }

                    maxCount = maxYOrder.Count;
                    totalMaxArray = maxYOrder.ToArray();
                    totalMinArray = minYOrder.ToArray();
                }

                // Find totals max and min.
                for (int index = 0; index < maxCount; index++) {
                    if (totalMaxArray[index] > totalMax) {
                        totalMax = totalMaxArray[index];
                    }
                    if (totalMinArray[index] < totalMin) {
                        totalMin = totalMinArray[index];
                    }
                }
            } // BarsMode.Stack
			return seriesFound;
		}


        /// <summary>
        /// Clears the format cache and the segment cache and sets AWB to −1, which forces WME and
        /// ANE to measure the labels again; then the drawing buffers are released and the title and
        /// units clear their own state.
        /// </summary>
        internal override void QEC() {
            this.DNE();
            this.PAC = false;
            this.AWB = -1;
            base.QEC();

            ExtensionsClass.TB( this.BAC);
            ExtensionsClass.TB( this.KQ);
            ExtensionsClass.TB( this.NWB);
            ExtensionsClass.TB( this.JQ);

            if ( this.m_title != null )
                this.m_title.QEC();
            if ( this.m_units != null )
                this.m_units.QEC();

            this.BAC = null;
            this.KQ = null;
            this.NWB = null;
            this.JQ = null;
        }

		#endregion helper functions

    
		#region special help functions....................................................................................

        /// <summary>
        /// Returns the maximum width of the axis labels in pixels. The value is cached until the labels font, value type or angle changes.
        /// </summary>
        /// <param name="ignoreDevice">If true, the width is measured even when no rendering device is present</param>
        /// <returns>Labels width</returns>
        internal int WME(bool ignoreDevice) {
            // The cached width is reused only while the font, value type and label angle match and
            // AWB is positive; the axis range is not part of this key, so a range change alone
            // keeps the cached width until QEC resets AWB.
            if (m_cachedLabelsFontFamily == m_labelsFont.FontFamily
                && m_iCachedLabelsFontHeight == m_labelsFont.Height
                && m_fCachedLabelsFontSize == m_labelsFont.Size
                && m_cachedLabelsFontStyle == m_labelsFont.Style
                && m_cachedValueType == m_valueType
                && m_dCachedLabelsAngle == m_dLabelsAngle
                && 0f < AWB) {
                return m_iCachedLabelsWidth;
            }

            // Without O or its m_rd, or without O.GN unless ignoreDevice is set, a fixed width of
            // 20 is returned and the cache keys are left unchanged.
            if (O == null || O.m_rd == null) {
                return 20;
            }
            if (!ignoreDevice && O.GN == null) {
                return 20;
            }

            string maxLabel = "";
            string minLabel = "";

            float segmentTop, segmentHeight;
            GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

            string numberFormat = m_strLabelsNumberFormat;
            string timeFormat = m_strLabelsTimeFormat;
            string autoFormat = R.AxisBase_YAxis_Labels_NumberFormat;

            // MeasureLabelsWidth fills AWB only when it is negative, meaning it was reset by QEC
            // or never measured.
            if (AWB < 0f) {
                MeasureLabelsWidth(ref AWB, segmentHeight, O.BG);
            }

            // The tick values come from CNE, which may return its cached array and formats instead
            // of rebuilding them.
            double[] tickValues = CNE(segmentHeight, ref numberFormat, ref timeFormat, ref autoFormat, O.BG);
            if (tickValues != null && tickValues.Length != 0) {
                double firstValue = tickValues[0];
                double lastValue = tickValues[tickValues.Length - 1];
                string valueFormat = m_bAutoFormatLabels ? autoFormat : numberFormat;

                // Time and DateTime axes format the first and last ticks as times; other types use
                // the auto format when m_bAutoFormatLabels is on, and the number format otherwise.
                if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime) {
                    maxLabel = FormatTimeLabel(lastValue, timeFormat);
                    minLabel = FormatTimeLabel(firstValue, timeFormat);
                } else {
                    maxLabel = FormatAxisValue(lastValue, timeFormat, valueFormat);
                    minLabel = FormatAxisValue(firstValue, timeFormat, valueFormat);
                }
            }

            // Only the first and last tick labels are compared, and the one with more characters
            // is the one measured; the rotated width from global::A.LE.H is rounded up.
            if (!string.IsNullOrEmpty(maxLabel)) {
                string longest = maxLabel;
                if (minLabel.Length > longest.Length) {
                    longest = minLabel;
                }
                float width = global::A.LE.H(O.BG.Invoke(longest, m_labelsFont), m_dLabelsAngle, new SharpDX.Vector2(0f, 1f));
                m_iCachedLabelsWidth = (int)Math.Ceiling(width);
            } else {
                m_iCachedLabelsWidth = 0;
            }

            // The cache keys are stored only after a successful measurement, so a later call with
            // the same font and angle returns m_iCachedLabelsWidth directly.
            m_cachedLabelsFontFamily = m_labelsFont.FontFamily;
            m_cachedLabelsFontStyle = m_labelsFont.Style;
            m_fCachedLabelsFontSize = m_labelsFont.Size;
            m_iCachedLabelsFontHeight = m_labelsFont.Height;
            m_cachedValueType = m_valueType;
            m_dCachedLabelsAngle = m_dLabelsAngle;

            return m_iCachedLabelsWidth;
        } // WME()


        /// <summary>
        /// Formats a value in seconds as time text. Negative values get a sign prefix.
        /// </summary>
        private static string FormatTimeLabel(double seconds, string timeFormat) {
            // Written as !(seconds >= 0) so that NaN also takes the negative path; the absolute
            // value is what gets formatted.
            bool negative = !(seconds >= 0d);
            // If building the TimeSpan or DateTime throws, for example on values far too large,
            // DateTime.MaxValue is formatted instead. Example: 3725 seconds with "HH:mm:ss" gives
            // "01:02:05".
            DateTime time = DateTime.MaxValue;
            try {
                time = new DateTime(TimeSpan.FromSeconds(negative ? -seconds : seconds).Ticks);
            } catch {
            }
            string text = time.ToString(timeFormat);
            // Negative values get the prefix from global::A.HM.C(35625) in front of the formatted
            // time.
            return negative ? global::A.HM.C(35625) + text : text;
        }


        /// <summary>
        /// Calculates the tick count and the tick spacing for the segment height.
        /// </summary>
        /// <param name="segmentHeight">Segment height</param>
        /// <param name="tickCount">Output tick count</param>
        /// <param name="measurer">Text measurer</param>
        /// <returns>Tick spacing</returns>
        internal double YHE(float segmentHeight, out int tickCount, LightningChartUltimate.CC measurer) {
            int divisionCount;
            double spacing;

            // NVB, the measured label height, is computed only while it is not positive; it comes
            // from the taller of the minimum and maximum labels after rotation by the label angle.
            if (NVB <= 0) {
                string format = "";
                double divisionSize = 0;
                UIE((m_dMaximum - m_dMinimum) / m_iGridDivCount, ref format, ref divisionSize);

                System.Drawing.Rectangle maxRect = measurer.Invoke(m_dMaximum.ToString(m_strLabelsNumberFormat), m_labelsFont);
                System.Drawing.Rectangle minRect = measurer.Invoke(m_dMinimum.ToString(m_strLabelsNumberFormat), m_labelsFont);

                float labelHeight;
                if (minRect.Height < maxRect.Height) {
                    labelHeight = global::A.LE.H(maxRect, m_dLabelsAngle, new SharpDX.Vector2(0f, 1f));
                } else {
                    labelHeight = global::A.LE.H(minRect, m_dLabelsAngle, new SharpDX.Vector2(0f, 1f));
                }
                NVB = (int)Math.Ceiling(labelHeight);
            }

            // Example: segment height 300, NVB 15 and 100% extra spacing give 300 / 30 = 10
            // divisions; a range of 0..100 then gives a spacing of 10.
            divisionCount = (int)(segmentHeight / (NVB * (100.0 + m_dAutoDivSpacePercent) / 100.0));
            if (divisionCount <= 1) {
                spacing = m_dMaximum - m_dMinimum;
            } else {
                spacing = (m_dMaximum - m_dMinimum) / divisionCount;
            }
            // The spacing is made positive and never falls below m_cdDIT, so an empty or reversed
            // range cannot produce a zero or negative step.
            spacing = Math.Max(Math.Abs(spacing), m_cdDIT);

            tickCount = divisionCount;
            // When the maximum is a whole multiple of the spacing, one more tick is counted: 100 %
            // 10 = 0 gives 11 ticks.
            if (m_dMaximum % spacing <= m_cdDIT) {
                tickCount++;
            }
            return spacing;
        } // YHE()


        /// <summary>
        /// Measures the width of a text rotated by the given angle.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="angle">Angle in degrees</param>
        /// <param name="measurer">Text measurer</param>
        /// <returns>Width in pixels</returns>
        internal static float RLE(string text, System.Drawing.Font font, double angle, LightningChartUltimate.CC measurer) {
            // A null measurer leaves the rectangle empty, so the measured width is 0.
            System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
            if (measurer != null) {
                rect = measurer.Invoke(text, font);
            }

            float height = rect.Height;
            float width = rect.Width;

            // The angle is brought into 0..360 first; −30 becomes 330.
            double normalizedAngle = angle % 360.0;
            if (normalizedAngle < 0) {
                normalizedAngle += 360.0;
            }

            // Angles above 90 are folded into 0..90, swapping width and height for the second and
            // fourth quadrants, so the single cos/sin formula below covers every angle.
            if (normalizedAngle > 90.0) {
                if (normalizedAngle <= 180.0) {
                    float swap = height;
                    height = width;
                    width = swap;
                    normalizedAngle -= 90.0;
                } else if (normalizedAngle <= 270.0) {
                    normalizedAngle -= 180.0;
                } else {
                    float swap = height;
                    height = width;
                    width = swap;
                    normalizedAngle -= 270.0;
                }
            }

            double radians = MathRoutines.DegreesAsRadians(normalizedAngle);
            // Example: a 40×10 label at 30° gives 40·0.866 + 10·0.5 ≈ 39.6, rounded up to 40; at
            // 120° the sides swap and 30° remains, giving 10·0.866 + 40·0.5 ≈ 28.7, rounded up to
            // 29.
            return (float)Math.Ceiling(width * Math.Cos(radians) + height * Math.Sin(radians));
        } // RLE()


        /// <summary>
        /// Returns the total width of the axis and the share of it on the left side.
        /// </summary>
        /// <returns></returns>
        internal float ANE(Arction.WinForms.Charting.Views.ViewXY.AxisLayout layout, LightningChartUltimate.CC measurer, out double leftRatio) {
            // Every alignment defaults to Far, and that default is what applies when a title,
            // units or tick style is missing or hidden.
            Alignment titleHoriz = Arction.RenderingDefinitions.Alignment.Far;
            Alignment units = Arction.RenderingDefinitions.Alignment.Far;
            Alignment majorTickAlignment = Arction.RenderingDefinitions.Alignment.Far;
            Alignment minorTickAlignment = Arction.RenderingDefinitions.Alignment.Far;


            double titleDist, unitsDist;
            titleDist = unitsDist = 0;

            float tempFloat1, segmentHeight;
            this.GetGraphSegmentTopAndHeight(out tempFloat1, out segmentHeight);

            // Without a segment there is nothing to size, so the width is 0 and the width is split
            // evenly.
            if (segmentHeight <= 0)
            {
                leftRatio = 0.5;
                return 0;
            }

            // Axis labels width in DIP.
            int labelWidth = 0;

            // Calculate tick's count and spacing.
            this.YHE( segmentHeight, out labelWidth, measurer);

            float tickLabelsWidth = 0;
			// Hidden labels take no width; visible labels use AWB, which is measured only when it
			// is not positive.
			if ( this.m_bLabelsVisible ) {
				if ( this.AWB <= 0 )
					this.MeasureLabelsWidth( ref this.AWB, segmentHeight, measurer);
				tickLabelsWidth = this.AWB;
			}

            float majorLen = 0;
            float minorLen = 0;
            if ( this.m_majorTickStyle != null ) {
                majorTickAlignment = this.m_majorTickStyle.m_enumAlignment;
                if ( m_majorTickStyle.m_bVisible )
                    majorLen = this.m_majorTickStyle.m_iLineLength;
            }
            // When custom ticks are shown with labels, their length comes from DJE and minor ticks
            // add nothing.
            if ( 0 < tickLabelsWidth && this.m_bCustomTicksEnabled ) {
                majorLen = this.DJE();
                minorLen = 0;
            } else if ( this.m_minorTickStyle != null ) {
                minorTickAlignment = this.m_minorTickStyle.m_enumAlignment;
                if ( m_minorTickStyle.m_bVisible )
                    minorLen = this.m_minorTickStyle.m_iLineLength;
            }

            float axisNibWidth = 0;
            if ( this.m_scaleNib != null )
                axisNibWidth = this.m_scaleNib.m_size.m_fWidth;

            // Measure title.
            NAC = 0;
            if ( this.m_title != null  &&  this.m_title.m_bVisible ) {
                // The title's rotated width is measured once and kept in OCB while it is
                // non-negative; NAC then holds that width for later use.
                if ( m_title.OCB < 0 )
                    m_title.OCB = RLE( m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, measurer);
                titleDist = m_title.m_iDistanceFromAxis;
                NAC = m_title.OCB;
                titleHoriz = ExtensionsClass.GC( m_title.m_enumHorizAlign);
            }

            // Measure units.
            OAC = 0;
            if ( this.m_units != null  &&  this.m_units.m_bVisible ) {
				if ( m_units.OCB < 0 )
					m_units.OCB = RLE( m_units.m_strTitleText, m_units.m_font, m_units.m_dAngle, measurer);
                unitsDist = m_units.m_iDistanceFromAxis;
                OAC = m_units.OCB;
                units = ExtensionsClass.GC( m_units.m_enumHorizAlign);
            }


            bool titleAutoPlacement = false;

            if (layout != null) {
                titleAutoPlacement = layout.m_bYAxisTitleAutoplacement;
            }

            // Each of these values is used as a weight w: w of the element goes to the left side
            // and 1 − w to the right, and 0.5 is treated separately for the title and units.
            double titlePosition = ExtensionsClass.FC(titleHoriz);
            double unitsPosition = ExtensionsClass.FC(units);
            double tickAlign = ExtensionsClass.FC(majorTickAlignment);
            double labelTickAlign = ExtensionsClass.FC(minorTickAlignment);
            double axisPosition = ExtensionsClass.FC(this.m_enumAlignment);
            
            // Decouple axis position & thickness.
            double axisFarThickness = this.m_dAxisThickness * axisPosition;
            double axisNearThickness = this.m_dAxisThickness * (1 - axisPosition);


            // Temp values - maximum lengths of major and minor ticks
            double maxTickSize = Math.Max(majorLen, minorLen);

            // Left edge - placement is extended by threshold for tick, label, padding and title and units
            double maxSizeLeft;
            double maxSizeRight;

			// For non-centred major ticks, each side gets its tick share plus the label gap and
			// label width; tickAlign 1, major tick 6, gap 2 and labels 30 give 38 on the left and
			// 0 on the right.
			if ( majorTickAlignment != Arction.RenderingDefinitions.Alignment.Center ) {
	            // Set left and right edge placement
	            maxSizeLeft = Math.Max(majorLen * tickAlign, minorLen * labelTickAlign) + (m_fLabelTickGap + tickLabelsWidth) * tickAlign;
				maxSizeRight = Math.Max(majorLen * (1 - tickAlign), minorLen * (1 - labelTickAlign)) + (m_fLabelTickGap + tickLabelsWidth) * (1 - tickAlign);

                if (titleAutoPlacement == true) {
                    // With automatic title placement, the title and units distance becomes the
                    // tick and label size on the side they sit, so they clear the labels.
                    titleDist = unitsDist = titlePosition * maxSizeLeft + (1 - titlePosition) * maxSizeRight;
                }
	        } else {
	            // Don't include tick overlap in calculations if centered
                maxSizeLeft = maxSizeRight = Math.Max(maxTickSize, tickLabelsWidth) + m_fLabelTickGap;

                if (titleAutoPlacement == true) {
                    titleDist = unitsDist = 0.0;
                }
            }

	        double titleTickLabelsLeft;
	        double titleTickLabelsRight;
            // Off-centre units extend their side(s) by their width plus distance, on top of the
            // axis thickness share; centred units add half their width to each side.
            if (unitsPosition != 0.5) {
                titleTickLabelsLeft = axisFarThickness + (OAC + unitsDist) * unitsPosition;
                titleTickLabelsRight = axisNearThickness + (OAC + unitsDist) * (1 - unitsPosition);
            }
            else {
                titleTickLabelsLeft = titleTickLabelsRight = OAC * unitsPosition;
            }

            double tickLabelsLeft;
            double tickLabelsRight;
            if (titlePosition != 0.5) {
                tickLabelsLeft = axisFarThickness + (NAC + titleDist) * titlePosition;
                tickLabelsRight = axisNearThickness + (NAC + titleDist) * (1 - titlePosition);
            }
            else {
                tickLabelsLeft = tickLabelsRight = NAC * titlePosition;
            }

            
            double axisNibWidthLeft = axisNibWidth * axisPosition;
            double axisNibWidthRight = axisNibWidth * (1 - axisPosition);

            // Each side takes the widest of its candidates rather than their sum, since the
            // elements are measured from the same axis line and overlap.
            double maximalLeftValue = Math.Max(Math.Max(Math.Max(Math.Max(axisFarThickness, maxSizeLeft), titleTickLabelsLeft), tickLabelsLeft), axisNibWidthLeft);
            double maximalRightValue = Math.Max(Math.Max(Math.Max(Math.Max(axisNearThickness, maxSizeRight), titleTickLabelsRight), tickLabelsRight), axisNibWidthRight);

            double totalMaxSize = maximalLeftValue + maximalRightValue;

            // Example: 38 on the left and 10 on the right give a total width of 48 and a left
            // ratio of about 0.79.
            leftRatio = maximalLeftValue / totalMaxSize;
            return (float) totalMaxSize;
        } // ANE()


        /// <summary>
        /// Method for measuring the width of axisY labels
        /// </summary>
        private void MeasureLabelsWidth( ref float width, float segmentHeight, LightningChartUltimate.CC measurer) {

			// width is passed by ref and only grows, so the caller's starting value acts as a
			// floor; AWB starting at −1 is replaced by the first label's width.
			System.Drawing.Font font = m_labelsFont;
			String numberFormat = this.m_strLabelsNumberFormat;
			String timeFormat = this.m_strLabelsTimeFormat;
			String autoFormat = R.AxisBase_YAxis_Labels_NumberFormat;
			double[] tickValues = this.CNE(segmentHeight, ref numberFormat, ref timeFormat, ref autoFormat, measurer);
			if (tickValues != null && tickValues.Length != 0) {
				for ( int count = tickValues.Length, index = 0; index < count; index++ ) {
					double value = tickValues[index];
					// A custom label from BJE takes priority; an empty one falls back to
					// FormatAxisValue with the plain number format, not the auto format.
					String label = this.BJE(value);
					if (label == null || label.Length == 0) label = FormatAxisValue(value, timeFormat, numberFormat);
					width = Math.Max(width, RLE(label, font, m_dLabelsAngle, measurer));
				}
			} else {
				// With no ticks, the width is set to 0 and the caller's previous value is dropped.
				width = 0;
            }
		} // MeasureLabelsWidth()



		/// <summary>
		/// Axis labels number & time format data.
		/// </summary>
		internal double[] CNE(float segmentHeight, ref String numberFormat, ref String timeFormat, ref String autoFormat, LightningChartUltimate.CC measurer) {

			// The cache is used only when both the ticks and the auto format are present; DNE
			// nulls TAC, which is enough to force a rebuild here.
			if ( this.SAC != null && this.TAC != null ) {
				numberFormat = this.UAC;
				timeFormat = this.VAC;
				autoFormat = this.TAC;
				return this.SAC;
			} else {
				double[] ticks = null;
				bool isLogarithmic = this.m_scaleType == ScaleType.Logarithmic;
				// Automatic spacing applies only to linear axes without custom ticks; on those
				// axes XHE also supplies the auto format.
				if ( this.m_bAutoDivSpacing && !isLogarithmic && !this.m_bCustomTicksEnabled ) {
					ticks = this.XHE( segmentHeight, out autoFormat, measurer);
					if ( this.m_bAutoFormatLabels ) {
						if ( this.m_valueType == AxisValueType.Time || this.m_valueType == AxisValueType.DateTime )
							timeFormat = autoFormat;
						else
							numberFormat = autoFormat;
					}
				} else if ( this.m_bCustomTicksEnabled ) {
					// Custom ticks outside the current range are dropped and the rest are
					// compacted; ticks 5, 50 and 150 on 0..100 give [5, 50].
					int count = this.WVB.Count;
					ticks = new double[count];
					double value;
					int visibleCount = 0;
					for ( int i = 0; i < count; i++ ) {
						value = this.WVB[i].m_dValue;
						if ( this.m_dMinimum <= value  &&  value <= this.m_dMaximum )
							ticks[visibleCount++] = value;
					}
					if ( visibleCount != count )
						Array.Resize<double>( ref ticks, visibleCount);
				} else if ( this.m_majorGrid != null && this.m_majorTickStyle != null ) {
					if ( isLogarithmic ) {
						ticks = this.QIE();
						if ( this.m_bAutoFormatLabels ) {
							autoFormat = this.VIE();
							if ( this.m_valueType == AxisValueType.Time || this.m_valueType == AxisValueType.DateTime )
								timeFormat = autoFormat;
							else
								numberFormat = autoFormat;
						}
					} else {
						// For linear axes with a fixed grid, the auto format is based on the step
						// between the returned ticks, using at least 2; 0..100 with 11 ticks gives
						// a step of 10.
						ticks = this.PIE( this.m_dMinimum, this.m_dMaximum, segmentHeight);
						if ( this.m_bAutoFormatLabels ) {
							int count = 2;
							if ( ticks != null )
								count = ticks.Length;
							if ( count < 2 )
								count = 2;
							double divisionSize = 0;
							this.UIE( (this.m_dMaximum - this.m_dMinimum) / (count - 1), ref autoFormat, ref divisionSize);
							if ( this.m_valueType == AxisValueType.Time || this.m_valueType == AxisValueType.DateTime )
								timeFormat = autoFormat;
							else
								numberFormat = autoFormat;
						}
					}
				}
				// The results are cached even when ticks is null, but a null SAC never satisfies
				// the cache test, so that case is rebuilt on the next call.
				this.SAC = ticks;
				this.UAC = numberFormat;
				this.VAC = timeFormat;
				this.TAC = autoFormat;
				return ticks;
			}
		} // CNE()

		/// <summary>
		/// For zooming.
		/// </summary>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		internal void TLE( PointFloat startPoint, PointFloat endPoint) {
			if ( !this.m_bZoomingEnabled )
				return;

			// TME runs before the coordinate of SZB is taken, so VZB, WZB and XZB are computed
			// against whatever state TME leaves.
			this.TME();

			float minimumCoord = XMD(this.SZB);
			// VZB is true when the end point lies nearer than the start point to the pixel of SZB;
			// NMD later uses it to choose whether XZB or WZB is kept in place.
			this.VZB = Math.Abs( minimumCoord - endPoint.Y) < Math.Abs( minimumCoord - startPoint.Y);
			this.MLE( startPoint.Y, out this.WZB);
			this.MLE( endPoint.Y, out this.XZB);
		}

		/// <summary>
		/// For zooming with two point pairs.
		/// </summary>
		/// <param name="startPoint"></param>
		/// <param name="startPointRight"></param>
		/// <param name="endPoint"></param>
		/// <param name="endPointRight"></param>
		internal void NMD( PointFloat startPoint, PointFloat startPointRight, PointFloat endPoint, PointFloat endPointRight) {
			if ( !this.m_bZoomingEnabled )
				return;

			// On log axes, the span is measured in exponent units using m_dLogBase.
			double range;
			if ( ScaleType.Linear == this.m_scaleType )
				range = this.TZB - this.SZB;
			else
				range = Math.Log( this.TZB, this.m_dLogBase) - Math.Log( this.SZB, this.m_dLogBase);
			double yDistLeft = Math.Abs(startPoint.Y - startPointRight.Y); 
			double yDistRight = Math.Abs(endPoint.Y - endPointRight.Y); 
			// Each distance is at least one pixel, which avoids dividing by zero. Range 100 with
			// distances 50 and 100 gives a new range of 50.
			if ( yDistLeft < 1 ) yDistLeft = 1; 
			if ( yDistRight < 1 ) yDistRight = 1;
			double newRange = range * ( yDistLeft / yDistRight );
			// The height comes from HZB; when that is zero, the segment height is used, and the
			// segment top is also kept for the edge fallback.
			double height = this.HZB.Height;

			float segmentTop = 0;

			if ( height == 0 ) {
				float segmentHeight;
				this.GetGraphSegmentTopAndHeight( out segmentTop, out segmentHeight);
				height = segmentHeight;
			}

			if ( ScaleType.Linear == this.m_scaleType ) {
				double pixelsPerValue = height / newRange;
				if ( this.m_bReversed ) {
					double edge = this.HZB.Top;
					if ( edge == 0 )
						edge = segmentTop;
					// BWB is solved so the kept value (XZB if VZB, otherwise WZB) stays under its
					// end point. Example: height 200, new range 50 (4 px per value), bottom edge
					// 200, end Y 100 and value 30 give BWB = 30 − 25 = 5 and CWB = 55.
					if ( this.VZB )
						this.BWB = ( edge + pixelsPerValue * this.XZB - endPointRight.Y) / pixelsPerValue;
					else
						this.BWB = ( edge + pixelsPerValue * this.WZB - endPoint.Y) / pixelsPerValue;
				} else {
					double edge = this.HZB.Bottom;
					if ( edge == 0 )
						edge = segmentTop + height;
					if ( this.VZB )
						this.BWB = ( endPointRight.Y - edge + pixelsPerValue * this.XZB) / pixelsPerValue;
					else
						this.BWB = ( endPoint.Y - edge + pixelsPerValue * this.WZB) / pixelsPerValue;
				}
				this.CWB = this.BWB + newRange;
			} else {
				double exponent;
				if ( this.m_bReversed ) {
					double edge = this.HZB.Top;
					if ( edge == 0 )
						edge = segmentTop;
					if ( this.VZB )
						exponent = newRange * ( endPointRight.Y - edge - height * Math.Log( this.XZB, this.m_dLogBase) / newRange) / -height;
					else
						exponent = newRange * ( endPoint.Y - edge - height * Math.Log( this.WZB, this.m_dLogBase) / newRange) / -height;
				} else {
					double edge = this.HZB.Bottom;
					if ( edge == 0 )
						edge = segmentTop + height;
					if ( this.VZB )
						exponent = newRange * ( endPointRight.Y - edge + height * Math.Log( this.XZB, this.m_dLogBase) / newRange) / height;
					else
						exponent = newRange * ( endPoint.Y - edge + height * Math.Log( this.WZB, this.m_dLogBase) / newRange) / height;
				}
				// On log axes the same solve is done on exponents, and the bounds are the base
				// raised to the exponent and to the exponent plus the new range.
				this.BWB = Math.Pow( this.m_dLogBase, exponent);
				this.CWB = Math.Pow( this.m_dLogBase, exponent + newRange);
			}
			// The new maximum must exceed the minimum; if it does not, it is moved cdMinRange
			// above it, and GIE handles the case where precision still leaves the two equal.
			if ( this.CWB <= this.BWB )
				this.CWB = this.BWB + cdMinRange;
			if ( this.CWB == this.BWB )
				AxisBase.GIE( ref this.BWB, ref this.CWB, true);
		} // NMD()






		/// <summary>
		/// Resets the cached number and time formats, so that each tick will be recalculated 
		/// and formatted with automatically determined tickDivisionSize.
		/// </summary>
		internal void DNE()
		{
			// Only the format strings are cleared; SAC keeps its array, but CNE ignores it while
			// TAC is null.
			TAC = VAC = UAC = null;
		}

        /// <summary>
        /// Returns the same fixed text for every instance, with no range or title in it.
        /// </summary>
        public override string ToString() {
            return "[AxisY]";
        }


		/// <summary>
		/// Returns an array of custom ticks for drawing to canvas.
		/// </summary>
		/// <param name="visibility">Passes out an array mirroring CustomTicks array. Each item tells, whether a custom tick is visible or not.</param>
		/// <param name="lengths">Output lengths of the custom ticks.</param>
		/// <param name="colors">Output array of tick colors.</param>
		/// <param name="forMinorGrid">Not used.</param>
		/// <param name="forTicks">If true, returns the ticks drawn as ticks (styles Normal and Tick) with their lengths. Otherwise returns the ticks with grid colors (styles Normal and Grid).</param>
		/// <param name="maxTickLength">out un-scaled maximum tick length of those that are actually returned</param>
		/// <returns>Values of the custom ticks.</returns>
		internal double[] ULE( ref bool[] visibility, ref double[] lengths, ref int[] colors, bool forMinorGrid, bool forTicks, ref double maxTickLength) {

			double[] newArray = null;

			// With custom ticks disabled, null is returned and the ref arrays are left untouched.
			if ( this.m_bCustomTicksEnabled ) {

				int count = WVB.Count;

				double[] ticks = new double[ count];
				lengths = new double[ count];
				int i = 0;

				visibility = new bool[ count];
				int i3 = 0;

				// Tick mode keeps visible Tick and TickAndGrid entries inside the range, with two
				// identical ARGB colors per kept tick. maxTickLength grows with every visible
				// tick-style length, including ticks that are then dropped for being outside the
				// range.
				if ( forTicks ) {
					colors = new int[ count * 2];
					double tickValue;

					for ( int i2 = 0; i2 < count; i2++ ) {
						visibility[i2] = WVB[i2].m_bVisible;
						if ( visibility[i2] ) {
							if ( WVB[i2].m_style == CustomTickStyle.TickAndGrid || WVB[i2].m_style == CustomTickStyle.Tick )  {
								lengths[i] = WVB[i2].m_iLength;
								maxTickLength = Math.Max( lengths[i], maxTickLength);

								tickValue = WVB[i2].m_dValue;
								if ( this.m_dMinimum <= tickValue && tickValue <= this.m_dMaximum  )  {
									ticks[i++] = tickValue;
									colors[i3] = WVB[i2].m_color.ToArgb();
									colors[i3 + 1] = colors[i3];
									i3 += 2;
								}
							}
						}
					} // for

					// The arrays are trimmed to the kept count; visibility keeps one entry per
					// custom tick, indexed like WVB rather than like the returned ticks.
					if ( i != count ) {
						Array.Resize<double>( ref ticks, i);
						Array.Resize<double>( ref lengths, i);
						Array.Resize<int>( ref colors, i * 2);
					}

					newArray = ticks;

				} else {
					colors = new int[ count];
					double tickValue;

					// Grid mode keeps every in-range tick value; a color is written only for
					// visible Grid or TickAndGrid ticks, so the others keep 0 in their color slot.
					for ( int i2 = 0; i2 < count; i2++ ) {
						visibility[i2] = WVB[i2].m_bVisible;
						tickValue = WVB[i2].m_dValue;
						if ( this.m_dMinimum <= tickValue && tickValue <= this.m_dMaximum )  {

							if ( visibility[i2] ) {
								if ( WVB[i2].m_style == CustomTickStyle.TickAndGrid || WVB[i2].m_style == CustomTickStyle.Grid ) {
									colors[i] = WVB[i2].m_color.ToArgb();
								}
							}

							ticks[i++] = WVB[i2].m_dValue;
						} // if limits
					} // for

					if ( i != count ) {
						Array.Resize<double>( ref ticks, i);
						Array.Resize<int>( ref colors, i);
					}

					newArray = ticks;

				}
			} // if custom ticks

            return newArray;
        } // ULE()





		internal int[] ENE( Arction.RenderingDefinitions.PointFloat[] points, int[] colors, bool[] visibility, ViewXY view, int height, int width, GridOptions gridOptions) {
			
			int[] lineColors = null;

			// Returns null unless there are half as many colors as points and the width and height
			// are positive.
			if ( points == null || colors == null || width <= 0 || height <= 0 || points.Length / 2 != colors.Length )
				return lineColors;

			int _iLineCount = points.Length;
			int iPtr = 0, count;
			float leftPx = 0;
			float rightPx = 0;

			// The pattern span runs between the view's left and right margins.
			leftPx = view.m_iMarginLeft;
			rightPx = ( width ) - view.m_iMarginRight;



			int defPatternElementCount = 1;
			int _iPatternSize = 5;
			int iTotalPatternCount = 1;
			// Dash and DashDot repeat every 5·scale pixels, Dot every 4·scale and SmallDot every
			// 2·scale; DashDot has two elements per repeat. Example: a 500-pixel span with Dash
			// and scale 2 gives 50 repeats.
			if ( gridOptions.m_enumPattern == LinePattern.Dash ) {
				defPatternElementCount = 1;

				_iPatternSize *= gridOptions.m_iPatternScale;
				iTotalPatternCount = (int) Math.Ceiling( ( rightPx - ( leftPx ) ) / ( _iPatternSize ) );

			} else if ( gridOptions.m_enumPattern == LinePattern.Dot ) {
				defPatternElementCount = 1;
				_iPatternSize = 4;
				_iPatternSize *= gridOptions.m_iPatternScale;
				iTotalPatternCount = (int) Math.Ceiling( ( rightPx - ( leftPx ) ) / ( _iPatternSize ) );

			} else if ( gridOptions.m_enumPattern == LinePattern.DashDot ) {
				defPatternElementCount = 2;

				_iPatternSize *= gridOptions.m_iPatternScale;
				iTotalPatternCount = (int) Math.Ceiling( ( rightPx - ( leftPx ) ) / ( _iPatternSize ) );

			} else if ( gridOptions.m_enumPattern == LinePattern.SmallDot ) {
				defPatternElementCount = 1;
				_iPatternSize = 2;
				_iPatternSize *= gridOptions.m_iPatternScale;
				iTotalPatternCount = (int) Math.Ceiling( ( rightPx - ( leftPx ) ) / ( _iPatternSize ) );

			} else {
				defPatternElementCount = 1;
				iTotalPatternCount = 1;
			}




			// Each line gets repeats × elements × 2 entries, all set to that line's color; 50 dash
			// repeats give 100 entries per line.
			int lineIntArraySize = iTotalPatternCount * defPatternElementCount;
			count = _iLineCount / 2;

			// This check skips allocation when there are no lines or the computed size is not
			// positive.
			if ( count != 0 && count * lineIntArraySize * 2 > 0 ) {

				lineColors = new int[ count * lineIntArraySize * 2];

				int value;
				for ( int lineIndex = 0; lineIndex < count; lineIndex++ ) {


					// Same value for all.
					value = colors[lineIndex];

					for ( int elementIndex = 0; elementIndex < lineIntArraySize * 2; elementIndex++ ) {
						lineColors[iPtr++] = value;
					}
				}
			}


			return lineColors;
		} // ENE()


		#endregion special help functions


		/// <summary>
		/// Missing title or units are recorded as Center; both tick styles are read without a null
		/// check, so they must exist when a snapshot is taken.
		/// </summary>
		private A.WL CreateAlignmentSnapshot() {
            return new A.WL() { 
                A = (this.m_title != null ? this.m_title.m_enumHorizAlign : YAxisTitleAlignmentHorizontal.Center), 
                C = (this.m_units != null ? this.m_units.m_enumHorizAlign : YAxisTitleAlignmentHorizontal.Center), 
                F = this.m_enumAlignment, 
                H = this.m_majorTickStyle.m_enumAlignment, 
                I = this.m_minorTickStyle.m_enumAlignment, 
                J = this.m_dPositionInPercents
            };
		} // CreateAlignmentSnapshot()

		/// <summary>
		/// Takes a snapshot only while the gate is open and then closes it, so only the first of
		/// several GNE calls before HNE is stored.
		/// </summary>
		internal void GNE()		{
			if ( this.m_bCanStoreAlignments )
				this.m_storedAlignments = this.CreateAlignmentSnapshot();
			this.m_bCanStoreAlignments = false;
		}

		/// <summary>
		/// Restores the stored snapshot and reopens the gate for the next GNE.
		/// </summary>
		internal void HNE() {
			this.ApplyAlignmentSnapshot( this.m_storedAlignments);
			this.m_bCanStoreAlignments = true;
		} // HNE()

		/// <summary>
		/// The fields are written directly, with no WEC call, so restoring alignments neither
		/// clears the format cache nor reports a layout change.
		/// </summary>
		private void ApplyAlignmentSnapshot( A.WL alignments) {
			if ( this.m_title != null )
				this.m_title.m_enumHorizAlign = alignments.A;
			if ( this.m_units != null )
				this.m_units.m_enumHorizAlign = alignments.C;

			if ( this.m_majorTickStyle != null )
				this.m_majorTickStyle.m_enumAlignment = alignments.H;
			if ( this.m_minorTickStyle != null )
				this.m_minorTickStyle.m_enumAlignment = alignments.I;

			this.m_dPositionInPercents = alignments.J;
			this.m_enumAlignment = alignments.F;
		} // ApplyAlignmentSnapshot()


		/// <summary>
		/// Sets the Y axis color and a numeric value type, then creates the mini scale, the title
		/// and the units in that order.
		/// </summary>
		private void InitializeDefaults() {
			this.m_axisColor = DefaultColors.YAxis;
			this.m_valueType = AxisValueType.Number;
			this.CreateMiniScale();
            this.CreateTitle();
			this.CreateUnits();
		}

		/// <summary>
		/// Passing null removes the title; the same instance is not disposed but is re-parented
		/// through YEC again.
		/// </summary>
		private void SetTitle( AxisYTitle title) {
			if ( this.m_title != null && this.m_title != title )
				this.m_title.Dispose();
			this.m_title = title;
			if ( this.m_title != null )
				this.m_title.YEC( this);
		}


		/// <summary>
		/// Same rule as SetTitle: a different old object is disposed and the new one, if any, is
		/// re-parented to this axis.
		/// </summary>
		private void SetUnits( AxisYTitle units) {
				if ( this.m_units != null && this.m_units != units )
					this.m_units.Dispose();
				this.m_units = units;
				if ( this.m_units != null )
					this.m_units.YEC( this);
		}
		/// <summary>
		/// Same dispose-and-reparent rule for the mini scale; null leaves the axis without one.
		/// </summary>
		private void SetMiniScale( MiniScale miniScale) {
			if ( this.m_miniScale != null && this.m_miniScale != miniScale )
				this.m_miniScale.Dispose();
			this.m_miniScale = miniScale;
			if ( this.m_miniScale != null )
				this.m_miniScale.YEC( this);
		} // SetMiniScale()

		/// <summary>
		/// AAC is updated only when the view, its layout and the segment list all exist; otherwise
		/// it keeps its earlier value while the index changes.
		/// </summary>
		private void SetSegmentIndex( int segmentIndex ) {
			this.m_iSegmentIndex = segmentIndex;
            if (this.ZZB != null && this.ZZB.m_axisLayout != null && ZZB.m_axisLayout.m_listYAxisSegments != null)
            {
                if (0 <= this.m_iSegmentIndex && this.m_iSegmentIndex < this.ZZB.m_axisLayout.m_listYAxisSegments.Count)
                {
                    this.AAC = this.ZZB.m_axisLayout.m_listYAxisSegments[this.m_iSegmentIndex];
                }
                else
                {
                    this.AAC = null;
                }
            }
        } // SetSegmentIndex()



        //  called from CNE()
        internal double[] XHE( float segmentHeight, out String format, LightningChartUltimate.CC measurer) {

			// Should not get called if tick type is custom.

			int tickCount = 1;
			
            // YHE supplies the spacing from the segment height and label size; TIE then builds the
            // ticks over the current range and sets the format. The tick count from YHE is not
            // passed on.
            double d = YHE( segmentHeight, out tickCount, measurer);

			return this.TIE( d, this.m_dMinimum, this.m_dMaximum, out format);
		} // XHE


        /// <summary>
        /// Shared state for the parallel loop in XME: Series and the flags are only read inside the
        /// loop, and each iteration writes a single Results slot.
        /// </summary>
        private sealed class SeriesRangeData {
            public IList<SeriesBaseXY> Series = null;
            public bool AutoFitOnly;
            public bool Thorough;
            public bool IgnoreZeros;
            public SeriesRange[] Results;

            public SeriesRangeData() { }
        }
    }
}
