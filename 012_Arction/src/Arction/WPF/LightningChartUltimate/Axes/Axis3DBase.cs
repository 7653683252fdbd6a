/*
 * Serves as the shared base of the 3D chart axes. It keeps the axis range and its conversions
 * between axis values and wall coordinates, which are centred on zero and may be linear or
 * logarithmic. It owns per-axis render and picking buffers, and it creates default title, units,
 * material and drag-nib sub-objects. Mouse handling is split in two: IsMouseOver and
 * DetectMouse3DInteraction cast the current ray against pick boxes and record the hit part in
 * _mouseDown3DObj. RefreshMouseValues then uses that part and _dragState to start or continue nib
 * scaling and range scrolling, measuring each move from a snapshot taken at press.
 * Dependency-property callbacks copy new values into the m_ fields and call NotifyChange.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.Axes
{
	using A;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System.Windows;
	using System.Windows.Input;
	using SharpDX;
	using Arction.Wpf.Charting.Titles;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting.Views.View3D;

	/// <summary>
	/// 3D axis base class.
	/// </summary>
	[Serializable]
	[Description("3D axis base class.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class Axis3DBase : AxisBase
	{
		/// <summary>
		/// Line geometry for the outline, grids and ticks, marked NonSerialized so it is not stored
		/// and has to be rebuilt after loading.
		/// </summary>
		[NonSerialized]
		internal LineVertexBuffer m_vertexOutline;
		[NonSerialized]
		internal LineVertexBuffer m_vertexGridMajor;
		[NonSerialized]
		internal LineVertexBuffer m_vertexGridMinor;
		[NonSerialized]
		internal LineVertexBuffer m_vertexMajorTickLines;
		[NonSerialized]
		internal LineVertexBuffer m_vertexMinorTickLines;
		/// <summary>
		/// Mesh buffers for the axis; Construct creates the list, and SetSubNodeOwners recreates it
		/// when it is null, as it is after deserialization since the field is not serialized.
		/// </summary>
		[NonSerialized]
		internal List<MeshVertexBuffer> m_listMeshes;

		/// <summary>
		/// Selects which world component (X, Y or Z) GetAxisValueAtRay, GetWallCoordinateAtRay and
		/// FormatMaximum read for this axis.
		/// </summary>
		internal AxisDimension3D m_dimension;
		[NonSerialized]
		internal double[] m_dAxisLabelValues;

		/// <summary>
		/// For picking
		/// </summary>
		[NonSerialized]
		internal MeshVertexBuffer m_vertexIntersectsScaleMinus;
		/// <summary>
		/// Picking meshes that ResetPickingMeshes nulls whenever alignment or a child property
		/// changes, so they are rebuilt on the next render.
		/// </summary>
		[NonSerialized]
		internal MeshVertexBuffer m_vertexIntersectsScalePlus;
		[NonSerialized]
		internal List<MeshVertexBuffer> m_vertexMajorTickWall;
		[NonSerialized]
		internal List<MeshVertexBuffer> m_vertexMinorTickWall;
		[NonSerialized]
		internal bool m_bCalcTicks;
		[NonSerialized]
		internal double tmpStoreAxisValue;

		/// <summary>
		/// These fields mirror the dependency properties and are kept in sync by the change
		/// callbacks below; interaction and rendering code read the fields, not GetValue.
		/// </summary>
		internal AxisAlignment3D m_alignment;
		internal AxisTitle3D m_title;
		internal AxisTitle3D m_units;
		internal bool m_bReversed;
		internal Material3D m_material;
		internal AxisDragNib3D m_axisDragNib;
		internal bool m_bMouseDragSnapToDiv;

		/// <summary>
		/// For picking
		/// </summary>
		[NonSerialized]
		private SharpDX.Ray m_rayX;

		/// <summary>
		/// For picking. Content axis size in the same coordinate system as the walls. Lines and ticks area.
		/// </summary>
		[NonSerialized]
		internal SharpDX.BoundingBox bbPick;
		/// <summary>
		/// For picking
		/// </summary>
		[NonSerialized]
		internal SharpDX.BoundingBox bbPickScaleMinus;
		/// <summary>
		/// For picking
		/// </summary>
		[NonSerialized]
		internal SharpDX.BoundingBox bbPickScalePlus;
		/// <summary>
		/// For picking
		/// </summary>
		[NonSerialized]
		internal SharpDX.BoundingBox bbPickWall;

		/// <summary>
		/// For interaction, mouse X position when the mouse button was pressed
		/// </summary>
		[NonSerialized]
		private int m_iMouseDownXMin3D;
		/// <summary>
		/// For interaction, mouse Y position when the mouse button was pressed
		/// </summary>
		[NonSerialized]
		private int m_iMouseDownYMin3D;
		/// <summary>
		/// For interaction, axis min value when the mouse button was pressed.
		/// </summary>
		[NonSerialized]
		private double m_dMouseDownAxisMin3D;
		/// <summary>
		/// For interaction, axis max value when the mouse button was pressed.
		/// </summary>
		[NonSerialized]
		private double m_dMouseDownAxisMax3D;
		/// <summary>
		/// For interaction, axis scroll min value
		/// </summary>
		[NonSerialized]
		private double m_dMouseDownScrollMin3D;
		/// <summary>
		/// For interaction, axis scroll max value
		/// </summary>
		[NonSerialized]
		private double m_dMouseDownScrollMax3D;

		/// <summary>
		/// Distance from the ray origin to the point hit by the most recent successful
		/// DetectMouse3DInteraction.
		/// </summary>
		[NonSerialized]
		internal float m_fPickDistance;
		/// <summary>
		/// Axis part found by the last hit test; IsMouseOver writes it through an out parameter and
		/// RefreshMouseValues branches on it.
		/// </summary>
		[NonSerialized]
		internal AxisMouseDown3DObject _mouseDown3DObj;
		/// <summary>
		/// Drag state machine: moves from Idle to Drag, DragScaleMinus or DragScalePlus on a left
		/// press, and returns to Idle on button up or when no button is held.
		/// </summary>
		[NonSerialized]
		internal AxisDrag3DState _dragState;

		#region Axis dependency properties
		/// <summary>
		/// Identifies the Corner Alignment dependency property.
		/// </summary>
		public static readonly DependencyProperty CornerAlignmentProperty = DependencyProperty.Register("CornerAlignment", typeof(AxisAlignment3D), typeof(Axis3DBase), new System.Windows.PropertyMetadata(AxisAlignment3D.Outside, new PropertyChangedCallback(CornerAlignmentChanged)));
		/// <summary>
		/// Identifies the Title dependency property.
		/// </summary>
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(AxisTitle3D), typeof(Axis3DBase), new System.Windows.PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));
		/// <summary>
		/// Identifies the Units dependency property.
		/// </summary>
		public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(AxisTitle3D), typeof(Axis3DBase), new System.Windows.PropertyMetadata(null, new PropertyChangedCallback(UnitsChanged)));
		/// <summary>
		/// Identifies the Reversed dependency property.
		/// </summary>
		public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register("Reversed", typeof(bool), typeof(Axis3DBase), new System.Windows.PropertyMetadata(false, new PropertyChangedCallback(ReversedChanged)));
		/// <summary>
		/// Identifies the Material dependency property.
		/// </summary>
		public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register("Material", typeof(Material3D), typeof(Axis3DBase), new System.Windows.PropertyMetadata(null, new PropertyChangedCallback(MaterialChanged)));
		/// <summary>
		/// Identifies the ScaleNibs dependency property.
		/// </summary>
		public static readonly DependencyProperty ScaleNibsProperty = DependencyProperty.Register("ScaleNibs", typeof(AxisDragNib3D), typeof(Axis3DBase), new System.Windows.PropertyMetadata(null, new PropertyChangedCallback(ScaleNibsChanged)));
		/// <summary>
		/// Identifies the MouseScaling dependency property.
		/// </summary>
		public static readonly DependencyProperty MouseScalingProperty = DependencyProperty.Register("MouseScaling", typeof(bool), typeof(Axis3DBase), new System.Windows.PropertyMetadata(true, new PropertyChangedCallback(MouseScalingChanged)));
		/// <summary>
		/// Identifies the MouseScrolling dependency property.
		/// </summary>
		public static readonly DependencyProperty MouseScrollingProperty = DependencyProperty.Register("MouseScrolling", typeof(bool), typeof(Axis3DBase), new System.Windows.PropertyMetadata(true, new PropertyChangedCallback(MouseScrollingChanged)));
		/// <summary>
		/// Identifies the MouseDragSnapToDiv dependency property.
		/// </summary>
		public static readonly DependencyProperty MouseDragSnapToDivProperty = DependencyProperty.Register("MouseDragSnapToDiv", typeof(bool), typeof(Axis3DBase), new System.Windows.PropertyMetadata(false, new PropertyChangedCallback(MouseDragSnapToDivChanged)));
		#endregion

		/// <summary>
		/// Shows that the object has been changed.
		/// </summary>
		[NonSerialized]
		internal bool UpdateRender = true;
		[NonSerialized]
		internal bool m_bSetDefaultStyles = true;
		/// <summary>
		/// Initial true matches the default of MouseScaling and MouseScrolling, so the fields agree
		/// with the properties before any callback runs.
		/// </summary>
		internal bool m_bAllowMouseScaling = true;
		internal bool m_bAllowMouseScrolling = true;
		/// <summary>
		/// Plane that mouse rays are intersected with to get world positions during drags; the
		/// pixel positions at press and now are both projected onto it.
		/// </summary>
		[NonSerialized]
		internal SharpDX.Plane m_plane3D = default(SharpDX.Plane);

		#region Constructor
		/// <summary>
		/// Passes the view to the base, then stores the style flag and dimension before Construct
		/// runs, because Construct and the overrides it triggers may read them.
		/// </summary>
		internal Axis3DBase(View3DBase view, bool bSetDefaultStyles, AxisDimension3D dimension)
			: base(view)
		{
			m_bSetDefaultStyles = bSetDefaultStyles;
			m_dimension = dimension;

			// Sets both the field and the property's current value so the two agree from the
			// start.
			m_valueType = AxisValueType.Number;
			this.SetCurrentValue(AxisBase.ValueTypeProperty, m_valueType);

			// Construct fills defaults and creates the sub-objects; it must run after m_dimension
			// is set.
			Construct();
		}
		#endregion

		#region static Axis3DBase()
		static Axis3DBase()
		{
			// Axis 3D classes use 3D mesh maximum property value as default.
			// The base class's change and coerce callbacks are kept (the override gives only the
			// defaults).
			MaximumProperty.OverrideMetadata(typeof(Axis3DBase), new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender));
			// These defaults match the values Construct writes, 0.5 thickness and a label-tick gap
			// of 3.
			AxisThicknessProperty.OverrideMetadata(typeof(Axis3DBase), new PropertyMetadata(0.5));
			LabelTicksGapProperty.OverrideMetadata(typeof(Axis3DBase), new PropertyMetadata(3));
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Destructor
		/// </summary>
		~Axis3DBase()
		{
			// The finalizer runs the same cleanup as an explicit Dispose.
			Dispose();
		}

		/// <summary>
		/// Called during the process of disposing all resources held by the LightningChartUltimate instance.
		/// </summary>
		public override void Dispose()
		{
			// Base resources go first; then title and units are disposed and set to null, so a
			// second Dispose call skips them.
			base.Dispose();

			if (m_title != null)
			{
				m_title.Dispose();
				m_title = null;
			}
			if (m_units != null)
			{
				m_units.Dispose();
				m_units = null;
			}
		}
		#endregion

		#region RenewMaterial()
		/// <summary>
		/// Creates a material owned by this axis. Because the field is assigned before
		/// SetCurrentValue, MaterialChanged finds the field already equal to the new value and
		/// returns without re-entering RenewMaterial.
		/// </summary>
		private void RenewMaterial()
		{
			m_material = new Material3D(this);
			this.SetCurrentValue(MaterialProperty, m_material);
		}
		#endregion
	
		#region RenewTitle()
		/// <summary>
		/// Creates a new title for this axis
		/// </summary>
		private void RenewTitle()
		{
			// Builds the default title in its fields first, then copies each value into the
			// matching dependency property so the properties show the same defaults.
			m_title = new Titles.AxisTitle3D(this);
			m_title.m_strTitleText = "Axis";
			m_title.m_dAngle = 0;
			m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
			m_title.m_color = DefaultColors.DefaultUITitleColor;
			// The shadow colour is derived from the title colour by CalcGradient, although the
			// shadow style starts Off.
			m_title.m_shadow.m_color = ChartTools.CalcGradient(m_title.m_color, System.Drawing.Color.FromArgb(200, 0, 0, 0), 50);
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
			m_title.m_bVisible = true;
			m_title.m_alignment = AxisTitleAlignment3D.OutsideCenter;

			// Registers the title as owner of its new font.
			m_title.m_font.SetSubNodeOwners(m_title);

			//Transfer to current values
            m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
            m_title.SetCurrentValue(TitleBase.AngleProperty, m_title.m_dAngle);
            m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
            m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_title.m_color));
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_title.m_shadow.m_offset.m_iX);
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_title.m_shadow.m_offset.m_iY);
            m_title.SetCurrentValue(TitleBase.VisibleProperty, m_title.m_bVisible);
			// m_title already holds the new object, so TitleChanged returns early here instead of
			// calling RenewTitle(AxisTitle3D) again.
			this.SetCurrentValue(TitleProperty, m_title);
		}
		#endregion

		#region RenewUnits()
		/// <summary>
		/// Creates a new units legend for this axis
		/// </summary>
		private void RenewUnits()
		{
			// The units label starts hidden, sits 8 from the axis and is aligned at the outer end,
			// unlike the title's outer centre.
			m_units = new AxisTitle3D(this);
			m_units.m_bVisible = false;
			m_units.m_dAngle = 0;
			m_units.m_dDistanceToAxis = 8;
			m_units.m_strTitleText = "Units";
			m_units.m_alignment = AxisTitleAlignment3D.OutsideEnd;
			m_units.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Regular);
			m_units.m_color = DefaultColors.DefaultUITextColor;
			m_units.m_shadow.m_style = TextShadowStyle.Off;

			m_units.m_font.SetSubNodeOwners(m_units);

			//Transfer to current values
            m_units.SetCurrentValue(AxisTitle3D.VisibleProperty, m_units.m_bVisible);
            m_units.SetCurrentValue(AxisTitle3D.AngleProperty, m_units.m_dAngle);
            m_units.SetCurrentValue(AxisTitle3D.TextProperty, m_units.m_strTitleText);
            m_units.SetCurrentValue(AxisTitle3D.FontProperty, m_units.m_font);
            m_units.SetCurrentValue(AxisTitle3D.ColorProperty, ConversionRoutines.A(m_units.m_color));
			// Done after the field assignment so UnitsChanged sees the same object and returns
			// early.
			SetCurrentValue(UnitsProperty, m_units);
		}
		#endregion

		#region FillStyleGeneral()
		#region CreateMajorGridStyle()
		/// <summary>
		/// Despite the method name, this override sets the major tick style after the base creates
		/// it: black, length 2, far alignment.
		/// </summary>
		protected override void CreateMajorGridStyle()
		{
			base.CreateMajorGridStyle();
			m_majorTickStyle.m_color = System.Drawing.Color.Black;
			m_majorTickStyle.m_iLineLength = 2;
			m_majorTickStyle.m_enumAlignment = Alignment.Far;
		}
		#endregion

		#region CreateMinorTickStyle()
		/// <summary>
		/// Minor ticks are shorter (length 1) and dark gray, and also use far alignment.
		/// </summary>
		protected override void CreateMinorTickStyle()
		{
			base.CreateMinorTickStyle();
			m_minorTickStyle.m_color = System.Drawing.Color.DarkGray;
			m_minorTickStyle.m_iLineLength = 1;
			m_minorTickStyle.m_enumAlignment = Alignment.Far;
		}
		#endregion

		#region CreateMajorGrid()
		/// <summary>
		/// The major grid is made visible and solid by default for 3D axes.
		/// </summary>
		protected override void CreateMajorGrid()
		{
			base.CreateMajorGrid();
			m_majorGrid.m_bVisible = true;
			m_majorGrid.m_enumPattern = LinePattern.Solid;
			m_majorGrid.m_color = System.Drawing.Color.FromArgb(40, 40, 40);
		}
		#endregion

		#region CreateMinorGrid()
		/// <summary>
		/// The minor grid is visible with a half-transparent gray colour built from alpha 50.
		/// </summary>
		protected override void CreateMinorGrid()
		{
			base.CreateMinorGrid();
			m_minorGrid.m_bVisible = true;
			m_minorGrid.m_color = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Gray);
			m_minorGrid.m_enumPattern = LinePattern.Solid;
		}
		#endregion
		#endregion
	
		#region CreateDragNib()
		/// <summary>
		/// Creates a fresh drag nib owned by this axis; the field is set first so ScaleNibsChanged
		/// returns early.
		/// </summary>
		protected void CreateDragNib()
		{
			m_axisDragNib = new AxisDragNib3D(this);
			this.SetCurrentValue(ScaleNibsProperty, m_axisDragNib);
		}
		#endregion

		/// <summary>
		/// Marks the axis for redraw and drops the title's cached data and size, so the title is
		/// measured again on the next render.
		/// </summary>
		internal virtual void ClearRender()
		{
            UpdateRender = true;
            if (m_title != null)
            {
                m_title.m_dataCacheInvalidated = true;
                m_title.m_dataCacheSize = RectangleRD.Empty;
            }
		}

		#region OnDeserialized()
		/// <summary>
		/// Handles the OnDeserialized event of the Axis3DBase control.
		/// </summary>
		/// <param name="context">The <see cref="StreamingContext"/> instance containing the event data.</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			base.OnDeserialized(context);
		}
		#endregion

		#region HandleDeserialization()
		/// <summary>
		/// Non-serialized buffers come back empty after loading, so a render is requested here.
		/// </summary>
		protected override void HandleDeserialization()
		{
			base.HandleDeserialization();
			UpdateRender = true;
		}

		/// <summary>
		/// Adopts a given title and takes ownership of it. A null title is kept as null; unlike
		/// material and nibs, no default is created.
		/// </summary>
		private void RenewTitle(AxisTitle3D oTitle)
		{
			m_title = oTitle;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
		}

		private void RenewUnits(AxisTitle3D oTitle)
		{
			m_units = oTitle;
			if (m_units != null)
			{
				m_units.SetSubNodeOwners(this);
			}
		}

		/// <summary>
		/// A null material is replaced by a new default one. That call sets the property again, but
		/// MaterialChanged then finds the field equal and stops.
		/// </summary>
		private void RenewMaterial(Material3D oMaterial)
		{
			m_material = oMaterial;
			if (m_material != null)
			{
				m_material.SetSubNodeOwners(this);
			}
			else
			{
				RenewMaterial();
			}
		}

		/// <summary>
		/// As with the material, a null nib is replaced by a default from CreateDragNib, so
		/// m_axisDragNib is not null after this runs.
		/// </summary>
		private void RenewScaleNibs(AxisDragNib3D oScaleNibs)
		{
			m_axisDragNib = oScaleNibs;
			if (m_axisDragNib != null)
			{
				m_axisDragNib.SetSubNodeOwners(this);
			}
			else
			{
				CreateDragNib();
			}
		}
		#endregion

		/// <summary>
		/// Drops the picking meshes and requests a render so they are built again with current
		/// geometry.
		/// </summary>
		internal void ResetPickingMeshes()
		{

			m_vertexIntersectsScaleMinus = null;
			m_vertexMajorTickWall = null;
			m_vertexIntersectsScalePlus = null;
			m_vertexMinorTickWall = null;
			UpdateRender = true;
		}

		/// <summary>
		/// Despite the name, converts a wall coordinate in -len/2..len/2 into an axis value.
		/// Example: min 0, max 100, length 200, dValue 50 gives unit 0.5 and 0+(100+50)*0.5=75;
		/// when reversed, (100-50)*0.5=25. A zero length leaves unit 0, so the result is the
		/// minimum.
		/// </summary>
		internal double ScreenPositionFromCoordinates(double dValue, double dAxisLength)
		{
			double dRet = 0;

			if (m_scaleType == AxisScaleType.Linear)
			{
				double dLength = m_dMaximum - m_dMinimum;
				double dUnit = 0;
				if (dAxisLength != 0)
				{
					dUnit = dLength / dAxisLength;
				}

				if (m_bReversed)
					dRet = m_dMinimum + ((dAxisLength / 2) - dValue) * dUnit;//Pix -> Value
				else
				    dRet = m_dMinimum + ((dAxisLength / 2) + dValue) * dUnit;//Pix -> Value
			}
			else
			{
				// The log path converts the position using exponents rather than linear units.
				return PositionLogScaleToCoord3D(dValue, dAxisLength);
			}
			return dRet;
		}

		/// <summary>
		/// Maps a wall coordinate to a log-scale value. The position's fraction along the axis,
		/// (len/2 + v)/len, scales the exponent span m_dLogMaximum - m_dLogMinimum, is added to the
		/// minimum's exponent and is raised to m_dLogBase. Example: base 10, minimum exponent 0,
		/// span 2, len 200, v 0 gives a fraction of 0.5 and 10^1 = 10.
		/// </summary>
		private double PositionLogScaleToCoord3D(double dValue, double dAxisLength)
		{
			double dRet;
			double dRelativityWrtAxis;
			double dPixelLength = dAxisLength;

			double dMinimumExponent = ToLogExponent(m_dMinimum);

			double dPixelLengthExponent = m_dLogMaximum - m_dLogMinimum;

			// Reversed axes measure the fraction from the opposite end, (len/2 - v)/len.
			if (m_bReversed)
			{
				double dPositionInPixels = dMinimumExponent + dPixelLengthExponent * (dPixelLength / 2 - dValue) / dPixelLength;
				dRelativityWrtAxis = System.Math.Pow(m_dLogBase, dPositionInPixels);
			}
			else
			{
				double dPositionInPixels = dMinimumExponent + (dPixelLengthExponent) * (dPixelLength / 2 + dValue) / dPixelLength;
				dRelativityWrtAxis = System.Math.Pow(m_dLogBase, dPositionInPixels);
			}
			dRet = (dRelativityWrtAxis);
			return dRet;
		}

        // Interpret Axis value as screen position
        internal float CalcPixelPositionFromAxisValue(double dValue, double dAxisLength)
		{
			double dRet = 0;

			if (m_scaleType == AxisScaleType.Linear)
			{
				if ((m_dMaximum - m_dMinimum) != 0)
				{
					dRet = (dValue - m_dMinimum) * (dAxisLength / (m_dMaximum - m_dMinimum));
				}

				if (m_bReversed)
					dRet = dAxisLength / 2 - dRet;
				else
					dRet = -dAxisLength / 2 + dRet;
			}
			else
			{
				return PositionCoordToLogScale3D(dValue, (float)dAxisLength);
			}
			return (float)dRet;
		}

		/// <summary>
		/// Log-scale counterpart: the value's exponent is placed within the exponent span and
		/// offset so the span covers -len/2..len/2. Negative inputs are raised to 0 before the
		/// exponent is taken.
		/// </summary>
		internal float PositionCoordToLogScale3D(double dValue, float dAxisLength)
		{
			float result = 0;

			if (dValue < 0)
				dValue = 0;

			if (m_bReversed)
			{
                result = dAxisLength / 2 - (float)(((ToLogExponent(dValue)) - m_dLogMinimum) * dAxisLength / (m_dLogMaximum - m_dLogMinimum));
			}
			else
			{
                result = -dAxisLength / 2 + (float)(((ToLogExponent(dValue)) - m_dLogMinimum) * dAxisLength / (m_dLogMaximum - m_dLogMinimum));
			}

			return result;
		}

		/// <summary>
		/// Produces the text of the maximum label; GetMajorMinMax measures it to decide how many
		/// divisions fit.
		/// </summary>
		internal string FormatMaximum()
		{
			string sValue = m_dMaximum.ToString("F2");
			if (m_valueType == AxisValueType.Number)
			{
				sValue = m_dMaximum.ToString("F2");
			}
			else if (m_valueType == AxisValueType.Time)
			{
				// The format comes from HTB applied to the range width. Seconds become a DateTime
				// through TimeSpan ticks; a failed conversion is swallowed and leaves
				// DateTime.MaxValue to be formatted.
				string sFormat = AxisBase.HTB(m_dMaximum - m_dMinimum);
				if (m_dMaximum >= 0)
				{
					DateTime date = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(m_dMaximum);
						date = new DateTime(ts.Ticks);
					}
					catch
					{ }
					sValue = date.ToString(sFormat);
				}
				else
				{
					// Negative times are formatted as their magnitude with a leading minus sign.
					DateTime date = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(-m_dMaximum);
						date = new DateTime(ts.Ticks);
					}
					catch
					{ }
					sValue = "-" + date.ToString(sFormat);
				}
			}
			else if (m_valueType == AxisValueType.DateTime)
			{
				string sFormat = AxisBase.HTB(m_dMaximum - m_dMinimum);
				if (m_dMaximum >= 0)
				{
					DateTime date = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(m_dMaximum);
						date = new DateTime(ts.Ticks);

						// The date origin fields shift the date by (field - 1), so an origin of
						// year 1, month 1, day 1 leaves it unchanged; each shift is skipped when
						// it is zero.
						if (m_iDateOriginYears - 1 != 0)
							date = date.AddYears(m_iDateOriginYears - 1);
						if (m_iDateOriginMonths - 1 != 0)
							date = date.AddMonths(m_iDateOriginMonths - 1);
						if (m_iDateOriginDay - 1 != 0)
							date = date.AddDays(m_iDateOriginDay - 1);
					}
					catch
					{ }
					sValue = date.ToString(sFormat);
				}
				else
				{
					DateTime date = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(-m_dMaximum);
						date = new DateTime(ts.Ticks);

						if (m_iDateOriginYears - 1 != 0)
							date = date.AddYears(m_iDateOriginYears - 1);
						if (m_iDateOriginMonths - 1 != 0)
							date = date.AddMonths(m_iDateOriginMonths - 1);
						if (m_iDateOriginDay - 1 != 0)
							date = date.AddDays(m_iDateOriginDay - 1);
					}
					catch
					{ }
					sValue = "-" + date.ToString(sFormat);
				}
			}
			else if (m_dimension == AxisDimension3D.X)
			{
				// Value types other than Number, Time and DateTime fall through to these
				// per-dimension branches.
				sValue = FormatAxisValue(m_dMaximum, "", Localization.GetString(StringKeys.MessageAxisX));
			}
			else if (m_dimension == AxisDimension3D.Y)
			{
				sValue = m_dMaximum.ToString("F2");
			}
			else if (m_dimension == AxisDimension3D.Z)
			{
				sValue = FormatAxisValue(m_dMaximum, "", Localization.GetString(StringKeys.MessageAxisX));
			}
			return sValue;
		}

		/// <summary>
		/// Measures the formatted maximum with the label font, creating the WinForms font on first
		/// use. It derives a division interval from the screen span between p1 and p2, then asks
		/// for the log-axis division locations. A NaN interval yields null, with the reason written
		/// into label.
		/// </summary>
		internal double[] GetMajorMinMax(Vector2 p1, Vector2 p2, out string label)
		{
			int iMajorDivCountReturn = 1;
			string sLabelTmp = FormatMaximum();
			if (m_labelsFont.m_fontWinforms == null)
				m_labelsFont.ConstructFontWinforms();
			System.Drawing.Rectangle rcLabel = System.Drawing.Rectangle.Ceiling(Chart.m_textMeasurer.MeasureString(sLabelTmp, m_labelsFont.m_fontWinforms));

			double dInterval = CalcScreenAlignedMajorAxisMinMax(p1, p2, out iMajorDivCountReturn, rcLabel);
			if (double.IsNaN(dInterval))
			{
				label = "Axis label values are too close to each other and cannot be displayed!";
				return null;
			}
			else
				return GetDivLocationsInLogAxis(dInterval, m_dMinimum, m_dMaximum, out label);
		}

		/// <summary>
		/// Interval of major divs in coordinates of wall, based on the space the label values require.
		/// </summary>
		internal double CalcScreenAlignedMajorAxisMinMax(Vector2 p1, Vector2 p2, out int iDivCountReturn, System.Drawing.Rectangle rcLabel)
		{
			// Example: a 400 px span, labels needing 40 px and a spacing percent of 25 give
			// 40*1.25=50 px per label, so 8 divisions; a range of 0..100 then gives an interval of
			// 12.5.
			int iMaxDivCount;
			double dIntervalMinDivs;
			float fPixelLength = (p1 - p2).Length();
			// Pixel distance that axis label values require.
			float fLabelValuePixels = GraphicsTools.RotatedTextSize(rcLabel, m_dLabelsAngle, (p1 - p2));
			// The label footprint is at least the label's own width and height, whatever the
			// rotated estimate returned.
			if (fLabelValuePixels < rcLabel.Width)
				fLabelValuePixels = rcLabel.Width;
			if (fLabelValuePixels < rcLabel.Height)
				fLabelValuePixels = rcLabel.Height;
			iMaxDivCount = (int)(fPixelLength / (fLabelValuePixels * (100.0 + m_dAutoDivSpacePercent) / 100.0));

			double dInterval;

			// With room for one label or fewer, a single interval covers the whole range.
			if (iMaxDivCount <= 1)
			{
				dInterval = m_dMaximum - m_dMinimum;
			}
			else
			{
				dInterval = (m_dMaximum - m_dMinimum) / iMaxDivCount;
			}

			// A negative range is made positive by Abs, and the interval never falls below
			// cdMinRange.
			dInterval = System.Math.Max(System.Math.Abs(dInterval), cdMinRange);

			iDivCountReturn = iMaxDivCount;
			dIntervalMinDivs = dInterval;

			// When the maximum lies within m_cdDIT of a multiple of the interval, the count grows
			// by one to include the end label. Example: 100 % 12.5 = 0, so the count becomes 9.
			if (m_dMaximum % dInterval < m_cdDIT)
				iDivCountReturn = iDivCountReturn + 1;
			return dIntervalMinDivs;
		}

		/// <summary>
		/// Returns the <see cref="WallBase"/>(s) that are placed in given <see cref="Axis3DBase"/>
		/// </summary>
		/// <returns></returns>
		public List<Arction.Wpf.Charting.Views.View3D.WallBase> GetGridWalls()
		{
			// Returns null when the axis has no owner view; otherwise returns a list, possibly
			// empty.
			if (Owner == null)
				return null;

			List<WallBase> axes = new List<WallBase>();
			foreach (WallBase wall in Owner.m_listWalls)
			{
				// The else-if adds each wall at most once, even when both its axes are this one.
				if (wall.GetFirstAxis() == this)
					axes.Add(wall);
				else if (wall.GetSecondAxis() == this)
					axes.Add(wall);
			}

			return axes;
		}

		#region RefreshMouseValues()
		internal bool RefreshMouseValues(MouseEventArgs e, MouseEventType type, SharpDX.Ray ray, MouseInteractionArea area)
		{
			// Keeps the ray so that IsMouseOver, called by HandleMouse, hit-tests with the current
			// pointer position.
			m_rayX = ray;

			// Snapshots taken before handling; they are compared at the end to report whether
			// anything changed.
			AxisMouseDown3DObject oPreviousMouseDown3DObject = _mouseDown3DObj;
			AxisDrag3DState oPreviousDrag3DState = _dragState;
			MouseItemBase.ObjectMouseState oPreviousMouseState = m_oObjectMouseState;

			// The item's mouse state follows the mouse; IsMouseOver picks with m_rayX.
			HandleMouse(e, type, (OverState)(int)global::A.HI.C, false, false);

			View3DBase view = Chart.ActiveView3D;

			bool bLeftButtonDown = (e.LeftButton == MouseButtonState.Pressed);
			bool bRightButtonDown = (e.RightButton == MouseButtonState.Pressed);

			//Start scale nib dragging
			if (this._mouseDown3DObj == AxisMouseDown3DObject.AxisScaleMinus)
			{
				// A left press on the minus nib starts a minimum drag and stores the range at
				// press. Returning at once keeps this same event from also being treated as a drag
				// move.
				if (m_bAllowMouseScaling && type == MouseEventType.Down)
				{
					if (bLeftButtonDown)
					{
						_dragState = AxisDrag3DState.DragScaleMinus;
						StoreMouseDownValues();
						return true;
					}
				}
			}
			else if (this._mouseDown3DObj == AxisMouseDown3DObject.AxisScalePlus && m_bAllowMouseScaling && type == MouseEventType.Down)
			{
				// Same handling for the plus nib, which moves the maximum.
				if (bLeftButtonDown)
				{
					_dragState = AxisDrag3DState.DragScalePlus;
					StoreMouseDownValues();
					return true;
				}
			}

			//Handle scale nibs dragging
			if (this._dragState == AxisDrag3DState.DragScaleMinus)
			{
				// Runs for every event while the minimum nib drag lasts, including the press-free
				// moves that follow.
				this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Drag;

				if (m_scaleType == AxisScaleType.Linear)
				{
					double dMouseDownValue, dCurrentValue;
					// Both values are computed against the range at press. Example: press at value
					// 20, pointer now at 30, range at press 0..100 gives a difference of 10, so
					// the minimum becomes 10; a reversed nib makes it -10.
					if (DetermineCurrentMousePosition(ref ray, view, out dMouseDownValue, out dCurrentValue))
					{
						double dDifference = 0;
						if (m_axisDragNib.m_bReversed)
							dDifference = dMouseDownValue - dCurrentValue;
						else
							dDifference = dCurrentValue - dMouseDownValue;

						//Snap to nearest division value
						if (this.m_bMouseDragSnapToDiv)
						{
							// Snapping rounds to the major division size. The new minimum must
							// stay below the maximum and differ from the current one, or nothing
							// is set.
							double dNewAxisMin = ChartTools.RoundToNearestInterval(m_dMouseDownAxisMin3D + dDifference, this.m_dMajorDivMagnitude);
							if (dNewAxisMin != m_dMinimum && dNewAxisMin < m_dMaximum)
							{
								Minimum = dNewAxisMin;
							}
						}
						else
						{
							double dNewStartValue = m_dMouseDownAxisMin3D + dDifference;
							if (dNewStartValue != m_dMinimum && dNewStartValue < m_dMaximum)
							{
								Minimum = dNewStartValue;
							}
						}
					}
				}
				else
				{
					// For log axes, the value is found by moving the minimum's wall position at
					// press by the pointer's movement along this axis.
					double dCalculatedValue = CalculateAxisValueFromXYZ(view, ray, this.m_dMouseDownAxisMin3D);
					double axisValueTmp = dCalculatedValue;

					//Snap to nearest division value
					if (this.m_bMouseDragSnapToDiv)
					{
						axisValueTmp = ChartTools.RoundToNearestClosestLogScale(dCalculatedValue, this.m_dLogBase);
					}

					bool bClampped = false;
					// Values below m_dZeroLogClamp are raised to it. If the minimum already sits
					// at or below the clamp, the update is skipped entirely.
					if (axisValueTmp < m_dZeroLogClamp)
					{
						axisValueTmp = m_dZeroLogClamp;

						if (m_dMinimum <= m_dZeroLogClamp)
						{
							bClampped = true;
						}
					}

					if (!bClampped && axisValueTmp != m_dMinimum && axisValueTmp < m_dMaximum)
					{
						Minimum = axisValueTmp;
					}
				}
			}
			else if (this._dragState == AxisDrag3DState.DragScalePlus)
			{
				this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Drag;

				if (m_scaleType == AxisScaleType.Linear)
				{
					double dMouseDownValue, dCurrentValue;
					if (DetermineCurrentMousePosition(ref ray, view, out dMouseDownValue, out dCurrentValue))
					{
						double dDifference = 0;
						if (m_axisDragNib.m_bReversed)
							dDifference = dMouseDownValue - dCurrentValue;
						else
							dDifference = dCurrentValue - dMouseDownValue;

						//Snap to nearest division value
						if (this.m_bMouseDragSnapToDiv)
						{
							// Same snapping for the maximum; the new maximum must stay above the
							// current minimum.
							double dNewAxisMax = ChartTools.RoundToNearestInterval(m_dMouseDownAxisMax3D + dDifference, this.m_dMajorDivMagnitude);
							if (dNewAxisMax != m_dMaximum && m_dMinimum < dNewAxisMax)
							{
								Maximum = dNewAxisMax;
							}
						}
						else
						{
							double dNewAxisMax = m_dMouseDownAxisMax3D + dDifference;
							if (dNewAxisMax != m_dMaximum && m_dMinimum < dNewAxisMax)
							{
								Maximum = dNewAxisMax;
							}
						}
					}
				}
				else
				{
					// The log maximum drag has no zero clamp, only the requirement that it stays
					// above the minimum.
					double axisValueTmp = CalculateAxisValueFromXYZ(view, ray, this.m_dMouseDownAxisMax3D);

					//Snap to nearest division value
					if (this.m_bMouseDragSnapToDiv)
					{
						axisValueTmp = ChartTools.RoundToNearestClosestLogScale(axisValueTmp, this.m_dLogBase);
					}

					if (axisValueTmp != this.m_dMaximum && m_dMinimum < axisValueTmp)
					{
						Maximum = axisValueTmp;
					}
				}
			}

			// Hovering or pressing a nib shows the hover state unless a drag has already set Drag
			// above.
			bool bScalingInUse = this._dragState == AxisDrag3DState.DragScaleMinus || this._dragState == AxisDrag3DState.DragScalePlus || this._mouseDown3DObj == AxisMouseDown3DObject.AxisScaleMinus || this._mouseDown3DObj == AxisMouseDown3DObject.AxisScalePlus;
			if (bScalingInUse && this.m_oObjectMouseState != MouseItemBase.ObjectMouseState.Drag)
			{
				//Mouse is over object
				this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
			}

			//Mouse is pressed on axis, start scrolling
			if (this._mouseDown3DObj == AxisMouseDown3DObject.Axis && !bScalingInUse && this.m_bAllowMouseScrolling && type == MouseEventType.Down)
			{
				// Scrolling starts only on a left press on the axis body, with no nib involved and
				// scrolling allowed; the range at press is stored first.
				if (bLeftButtonDown)
				{
					_dragState = AxisDrag3DState.Drag;
					StoreMouseDownValues();
					return true;
				}
			}

			//Mouse is down in axis and is moved
			if (_dragState == AxisDrag3DState.Drag && type == MouseEventType.Moved)
			{
				// While dragging the body, each move recomputes the range from the snapshot taken
				// at press.
				this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Drag;

				#region Scroll with mouse hold
				double dNewAxisMin, dNewAxisMax;
				double dPreviousMin = this.m_dMinimum;
				double dPreviousMax = this.m_dMaximum;
				double dNewMin = dPreviousMin;
				double dNewMax = dPreviousMax;
				bool bClampToZero = false;
				if (m_scaleType == AxisScaleType.Linear)
				{
                    // The difference (value at press − value now) shifts the range at press while
                    // keeping its current width. Example: range at press 0..100, press at 40,
                    // pointer now at 50 gives -10, so the range becomes -10..90 and the content
                    // follows the pointer.
                    if (DetermineCurrentMousePosition(ref ray, view, out dNewAxisMin, out dNewAxisMax))
                    {
                        //Calculate difference
                        double dAxisMinDifference = dNewAxisMin - dNewAxisMax;

						if (dAxisMinDifference != 1)
						{
							double dAxisRange = m_dMaximum - m_dMinimum;
							//Calculate new axis minimum value by using the difference
							dNewMin = m_dMouseDownAxisMin3D + dAxisMinDifference;
							//Calculate new axis maximum value using the axis range
							dNewMax = dNewMin + dAxisRange;
						}
                    }
				}
				else
				{
					// On a log axis, the movement is applied in wall coordinates: both ends at
					// press are converted to wall positions, moved by the same amount and
					// converted back.
					SharpDX.Ray rayMouseDown = Chart.Determine3DInteractionLocation(new Vector2(m_iMouseDownXMin3D, m_iMouseDownYMin3D));
					Vector3 vecMouseDown;
					m_plane3D.Intersects(ref rayMouseDown, out vecMouseDown);

					Vector3 vecCurrent;
					m_plane3D.Intersects(ref ray, out vecCurrent);
					float fAxisLength = 0.0f;
					float fMove = 0.0f;
					if (this is AxisX3D)
					{
						fAxisLength = view.m_dimensions.m_fX;
						fMove = vecMouseDown.X - vecCurrent.X;
					}
					else if (this is AxisY3D)
					{
						fAxisLength = view.m_dimensions.m_fY;
						fMove = vecMouseDown.Y - vecCurrent.Y;
					}
					else if (this is AxisZ3D)
					{
						fAxisLength = view.m_dimensions.m_fZ;
						fMove = vecMouseDown.Z - vecCurrent.Z;
					}

					dNewMin = ScreenPositionFromCoordinates(CalcPixelPositionFromAxisValue(m_dMouseDownAxisMin3D, fAxisLength) + fMove, fAxisLength);
					dNewMax = ScreenPositionFromCoordinates(CalcPixelPositionFromAxisValue(m_dMouseDownAxisMax3D, fAxisLength) + fMove, fAxisLength);

					// A new minimum below the log clamp is raised to it; if the axis is already at
					// or below the clamp, the scroll is dropped.
					if (dNewMin < m_dZeroLogClamp)
					{
						dNewMin = m_dZeroLogClamp;

						if (m_dMinimum <= m_dZeroLogClamp)
						{
							bClampToZero = true;
						}
					}
				}
				// SetRange runs only when the range actually changes, but OnRangeScrolled is
				// raised on each move event in this block.
				if (bClampToZero == false)
				{
					if (dNewMin != this.m_dMinimum || dNewMax != this.m_dMaximum)
						SetRange(dNewMin, dNewMax);
				}

				OnRangeScrolled(dPreviousMin, dPreviousMax);
				#endregion
			}
			
			//Reset drag
			if (!bLeftButtonDown && !bRightButtonDown)
			{
				if (this._dragState != AxisDrag3DState.Idle)
					SetChartCursor(MouseCursors.Default);
				_dragState = AxisDrag3DState.Idle;

				if (this._mouseDown3DObj != AxisMouseDown3DObject.None)
				{
					this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.IdleMouseOver;
				}
				else
				{
					this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Idle;
				}
			}

			//Mouse button up
			if (type == MouseEventType.Up)
			{
				_dragState = AxisDrag3DState.Idle;
				if (this.m_oObjectMouseState != MouseItemBase.ObjectMouseState.Idle)
				{
					this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Release;
					UpdateRender = true;
				}
			}
			//Mouse click
			else if (type == MouseEventType.Clicked)
			{
				// A click sets Selected only when the last hit test found some axis part.
				if (this._mouseDown3DObj != AxisMouseDown3DObject.None)
				{
					this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Selected;
				}
			}
			//Mouse double click
			else if (type == MouseEventType.DoubleClicked && this._mouseDown3DObj != AxisMouseDown3DObject.None)
			{
				this.m_oObjectMouseState = MouseItemBase.ObjectMouseState.Open;
			}
			// Changes to the hit part, the drag state or the mouse state all count as changes.
			m_bMouseRelatedStateChanged = oPreviousMouseDown3DObject != _mouseDown3DObj
				|| oPreviousDrag3DState != _dragState
				|| !(oPreviousMouseState == m_oObjectMouseState);
			
			// This assignment replaces any UpdateRender value set earlier in this call, including
			// the one set by the hit test.
			UpdateRender = m_bMouseRelatedStateChanged;

			//Return status
			return m_bMouseRelatedStateChanged || !(m_oObjectMouseState == m_oObjectMouseStateLast);
		}

		/// <summary>
		/// Records the pointer pixel position and both the linear and log range at press. Later
		/// drag events compute from this snapshot, so each one sets the range from the total
		/// movement since press rather than from the previous event.
		/// </summary>
		private void StoreMouseDownValues()
		{
			m_iMouseDownXMin3D = m_iMouseX;
			m_iMouseDownYMin3D = m_iMouseY;
			m_dMouseDownAxisMin3D = m_dMinimum;
			m_dMouseDownAxisMax3D = m_dMaximum;
			m_dMouseDownScrollMin3D = m_dLogMinimum;
			m_dMouseDownScrollMax3D = m_dLogMaximum;
		}
		#endregion

        /// <summary>
        /// Converts the pointer's movement since press into an axis value, starting from
        /// dMouseDownAxisValue. The range at press is swapped into the live fields for the
        /// conversions and restored before returning.
        /// </summary>
        private double CalculateAxisValueFromXYZ(View3DBase ownerView3D, SharpDX.Ray rayWorldSpace, double dMouseDownAxisValue)
		{
			// Rebuilds the ray at press from the stored pixel position and projects both rays onto
			// m_plane3D.
			SharpDX.Ray rayMouseDown = Chart.Determine3DInteractionLocation(new Vector2(m_iMouseDownXMin3D, m_iMouseDownYMin3D));

			Vector3 vec3DMouseDownCoord3D;
			m_plane3D.Intersects(ref rayMouseDown, out vec3DMouseDownCoord3D);
			Vector3 vec3DMouseDownCoord3DTmp;
			m_plane3D.Intersects(ref rayWorldSpace, out vec3DMouseDownCoord3DTmp);

			double dPosition = 0.0;
			double dDimensionOfPosition = 0.0;

			double dTmpStoreMin = m_dMinimum;
			double dTmpStoreMax = m_dMaximum;
			double dTmpLogMax = m_dLogMaximum;
			double dTmpLogMin = m_dLogMinimum;

			// Using the range at press keeps the start position and the value conversion
			// consistent with where the drag began.
			m_dMinimum = m_dMouseDownAxisMin3D;
			m_dMaximum = m_dMouseDownAxisMax3D;
			m_dLogMinimum = m_dMouseDownScrollMin3D;
			m_dLogMaximum = m_dMouseDownScrollMax3D;

			//Handle specific axis
			if (this is AxisX3D)
			{
				float fStart = CalcPixelPositionFromAxisValue(dMouseDownAxisValue, ownerView3D.m_dimensions.m_fX);
				float fMove;
				// A reversed nib flips the sign of the movement, as in RefreshMouseValues.
				if (m_axisDragNib.m_bReversed)
					fMove = vec3DMouseDownCoord3D.X - vec3DMouseDownCoord3DTmp.X;
				else
					fMove = vec3DMouseDownCoord3DTmp.X - vec3DMouseDownCoord3D.X;
				dPosition = fStart + fMove;
				dDimensionOfPosition = ownerView3D.m_dimensions.m_fX;
			}
			else if (this is AxisY3D)
			{
				float fStart = CalcPixelPositionFromAxisValue(dMouseDownAxisValue, ownerView3D.m_dimensions.m_fY);
				float fMove;
				if (m_axisDragNib.m_bReversed)
					fMove = vec3DMouseDownCoord3D.Y - vec3DMouseDownCoord3DTmp.Y;
				else
					fMove = vec3DMouseDownCoord3DTmp.Y - vec3DMouseDownCoord3D.Y;
				dPosition = fStart + fMove;
				dDimensionOfPosition = ownerView3D.m_dimensions.m_fY;
			}
			else if (this is AxisZ3D)
			{
				float fStart = CalcPixelPositionFromAxisValue(dMouseDownAxisValue, ownerView3D.m_dimensions.m_fZ);
				float fMove;
				if (m_axisDragNib.m_bReversed)
					fMove = vec3DMouseDownCoord3D.Z - vec3DMouseDownCoord3DTmp.Z;
				else
					fMove = vec3DMouseDownCoord3DTmp.Z - vec3DMouseDownCoord3D.Z;
				dPosition = fStart + fMove;
				dDimensionOfPosition = ownerView3D.m_dimensions.m_fZ;
			}

			double dRetVal = ScreenPositionFromCoordinates(dPosition, dDimensionOfPosition);

			// Restores all four live range fields so the caller's range is unchanged.
			m_dMinimum = dTmpStoreMin;
			m_dMaximum = dTmpStoreMax;
			m_dLogMinimum = dTmpLogMin;
			m_dLogMaximum = dTmpLogMax;
			return dRetVal;
		}

        /// <returns> True if the position could be determined </returns>
        private bool DetermineCurrentMousePosition(ref SharpDX.Ray ray, View3DBase ownerView3D, out double dStartRangeValueOrCoord, out double dEndRangeValueOrCoord)
		{
            //Default values
            dStartRangeValueOrCoord = 0;
            // If the axis is not an X, Y or Z 3D axis, false is returned with both outputs left at
            // 0.
            dEndRangeValueOrCoord = 0;

            //3D mouse coords
            SharpDX.Ray rayStart = Chart.Determine3DInteractionLocation(new Vector2(m_iMouseDownX, m_iMouseDownY));

            Vector3 vec3DMouseDownCoord3D = default(Vector3);
            Vector3 vec3DMouseDownCoord3DTmp = default(Vector3);
            m_plane3D.Intersects(ref rayStart, out vec3DMouseDownCoord3D);
            m_plane3D.Intersects(ref ray, out vec3DMouseDownCoord3DTmp);

            //Set position according to axis
            double dMouseDownPos = 0;
            double dCurrentPos = 0;

            float axisDimension;
            // The component read and the axis length come from the runtime axis type and the
            // chart's 3D view dimensions.
            if (this is AxisX3D)
            {
                dMouseDownPos = vec3DMouseDownCoord3D.X;
                dCurrentPos = vec3DMouseDownCoord3DTmp.X;

                // View dimension
                axisDimension = Chart.m_view3D.m_dimensions.m_fX;
            }
            else if (this is AxisY3D)
            {
                dMouseDownPos = vec3DMouseDownCoord3D.Y;
                dCurrentPos = vec3DMouseDownCoord3DTmp.Y;

                // View dimension
                axisDimension = Chart.m_view3D.m_dimensions.m_fY;
            }
            else if (this is AxisZ3D)
            {
                dMouseDownPos = vec3DMouseDownCoord3D.Z;
                dCurrentPos = vec3DMouseDownCoord3DTmp.Z;

                // View dimension
                axisDimension = Chart.m_view3D.m_dimensions.m_fZ;
            }
            else
            {
                return false;
            }

            //Calculate new start and end values
            double dStart = m_dMinimum;
            double dEnd = m_dMaximum;

            // Only the minimum and maximum are swapped to the range at press for the two
            // conversions, then restored.
            m_dMinimum = m_dMouseDownAxisMin3D;
            m_dMaximum = m_dMouseDownAxisMax3D;

            dStartRangeValueOrCoord = ScreenPositionFromCoordinates(dMouseDownPos, axisDimension);
			dEndRangeValueOrCoord = ScreenPositionFromCoordinates(dCurrentPos, axisDimension);

			m_dMinimum = dStart;
			m_dMaximum = dEnd;

            return true;
		}

        /// <summary>
        /// Computes axis values at the view's stored press point and at a new pointer position,
        /// using the given range at press. The fields it overwrites for the mouse position and the
        /// range at press are left changed; only the press pixel fields are restored.
        /// </summary>
        internal void TranslateAxisValueDifferenceToPixelPosition(int iMouseXNew, int iMouseYNew, double dMouseDownAxisStart, double dMouseDownAxisEnd, out double dMouseDownAxisStart3D, out double dMouseDownAxisEnd3D)
		{
			int iMouseXOrig = m_iMouseDownX;
			int iMouseYOrig = m_iMouseDownY;

			//Mouse down positions
			m_iMouseDownX = Chart.m_view3D.m_pnMouseDownCoord.X;
			m_iMouseDownY = Chart.m_view3D.m_pnMouseDownCoord.Y;

			m_iMouseX = iMouseXNew;
			m_iMouseY = iMouseYNew;
			m_dMouseDownAxisMin3D = dMouseDownAxisStart;
			m_dMouseDownAxisMax3D = dMouseDownAxisEnd;

			//Mouse rays
			SharpDX.Ray rayStart = Chart.Determine3DInteractionLocation(new Vector2(iMouseXNew, iMouseYNew));
			DetermineCurrentMousePosition(ref rayStart, Chart.m_view3D, out dMouseDownAxisStart3D, out dMouseDownAxisEnd3D);

			m_iMouseDownX = iMouseXOrig;
			m_iMouseDownY = iMouseYOrig;
		}

		public override void SetProperCursor()
		{
			// While selecting, a nib drag shows the scroll cursor if scaling is allowed; otherwise
			// the cursor depends only on whether scrolling is allowed.
			if (m_oObjectMouseState == MouseItemBase.ObjectMouseState.Selecting)
			{
				if (m_bAllowMouseScaling)
				{
					if (_dragState == AxisDrag3DState.DragScaleMinus || _dragState == AxisDrag3DState.DragScalePlus)
					{
						SetChartCursor(MouseCursors.Scroll3D);
						return;
					}
				}
				if (m_bAllowMouseScrolling)
				{
					SetChartCursor(MouseCursors.Scroll3D);
					return;
				}
				SetChartCursor(MouseCursors.Default);
				return;
			}
			// On hover, a nib under the pointer gets the scroll cursor when scaling is allowed;
			// the body gets it when scrolling is allowed.
			if (m_oObjectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
			{
				if (m_bAllowMouseScaling)
				{
					if (_mouseDown3DObj == AxisMouseDown3DObject.AxisScaleMinus || _mouseDown3DObj == AxisMouseDown3DObject.AxisScalePlus)
					{
						SetChartCursor(MouseCursors.Scroll3D);
						return;
					}
				}
				if (m_bAllowMouseScrolling)
				{
					SetChartCursor(MouseCursors.Scroll3D);
					return;
				}
				SetChartCursor(MouseCursors.Default);
				return;
			}
			// Release, Drag and Selected show the scroll cursor whatever the flags are.
			if (m_oObjectMouseState == MouseItemBase.ObjectMouseState.Release
				|| m_oObjectMouseState == MouseItemBase.ObjectMouseState.Drag
				|| m_oObjectMouseState == MouseItemBase.ObjectMouseState.Selected)
			{
				SetChartCursor(MouseCursors.Scroll3D);
				return;
			}
			SetChartCursor(MouseCursors.Default);
		}

		/// <summary>
		/// Hit-tests with the ray stored by RefreshMouseValues and writes the hit part straight
		/// into _mouseDown3DObj. It returns false when the chart or its text measurer is missing.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			if (Chart == null || Chart.m_textMeasurer == null)
			{
				return false;
			}
			float fDistance = 0f;
			return DetectMouse3DInteraction(x, y, m_rayX, out fDistance, out _mouseDown3DObj);
		}

        internal bool DetectMouse3DInteraction(int x, int y, SharpDX.Ray ray, out float fDistance, out AxisMouseDown3DObject mouseObject)
        {
            //Reset values
            fDistance = float.MaxValue;
            mouseObject = AxisMouseDown3DObject.None;
            m_rayX = ray;

            // With mouse interaction off, nothing is hit and the outputs stay at None and
            // float.MaxValue.
            if (m_bMouseInteraction == false)
            {
                return false;
            }

            //Check that axis is visible right now
            if ((bbPick.Maximum - bbPick.Minimum).LengthSquared() == 0)
            {
                return false;
            }

            Vector3 vec3DIntersectPoint = default(Vector3);

            // Order is important.

            //Test scale minus nib
            if (ray.Intersects(ref bbPickScaleMinus, out vec3DIntersectPoint))
            {
                fDistance = Vector3.Distance(ray.Position, vec3DIntersectPoint);
                mouseObject = AxisMouseDown3DObject.AxisScaleMinus;
                UpdateRender = true;
                m_fPickDistance = fDistance;

                return true;
            }
            //Test scale plus nib
            if (ray.Intersects(ref bbPickScalePlus, out vec3DIntersectPoint))
            {
                fDistance = Vector3.Distance(ray.Position, vec3DIntersectPoint);
                mouseObject = AxisMouseDown3DObject.AxisScalePlus;
                UpdateRender = true;
                m_fPickDistance = fDistance;

                return true;
            }

			// Text or ticks double check
			bool bTextOrTicks = ray.Intersects(ref bbPick, out vec3DIntersectPoint);
			if (!bTextOrTicks)
			{
				bTextOrTicks = ray.Intersects(ref bbPickWall, out vec3DIntersectPoint);
			}

			//Test 3D body
			if (bTextOrTicks)
            {
                fDistance = Vector3.Distance(ray.Position, vec3DIntersectPoint);
                mouseObject = AxisMouseDown3DObject.Axis;
                UpdateRender = true;
                m_fPickDistance = fDistance;

                return bTextOrTicks;
            }

            return false;
        }

        /// <summary>
        /// Tests only the wall box and does not change _mouseDown3DObj.
        /// </summary>
        internal bool DetectMouse3DInteractionWall(SharpDX.Ray ray, out float fDistance)
        {
            fDistance = float.MaxValue;
            m_rayX = ray;

            Vector3 vec3DPoint;
            if (ray.Intersects(ref bbPickWall, out vec3DPoint))
            {
                fDistance = Vector3.Distance(ray.Position, vec3DPoint);
                return true;
            }
            return false;
        }

        public double[] GetMajorTicks()
        {
            // Explicitly set tick mark values take precedence over computed ones.
            if (m_dAxisTickMarks != null)
                return m_dAxisTickMarks;

            if (m_scaleType == AxisScaleType.Linear)
            {
                // The ends are assigned exactly so rounding in i*interval cannot move them.
                // Example: 0..100 with 4 divisions gives 0, 25, 50, 75, 100.
                double[] dAxisMajorsTmp = new double[m_iMajorDivCount + 1];
                double dInterval = (m_dMaximum - m_dMinimum) / m_iMajorDivCount;

                dAxisMajorsTmp[0] = m_dMinimum;
                for (int i = 1; i < m_iMajorDivCount; i++)
                {
                    dAxisMajorsTmp[i] = m_dMinimum + i * dInterval;
                }
                dAxisMajorsTmp[m_iMajorDivCount] = m_dMaximum;

                return dAxisMajorsTmp;
            }
            // Log axes use the base class's division locations.
            return GetMajorDivLocations();
        }

		/// <summary>
		/// Returns the axis value where the ray meets the wall box along this axis's dimension, or
		/// NaN if it misses or the dimension is not X, Y or Z.
		/// </summary>
		internal double GetAxisValueAtRay(SharpDX.Ray ray)
		{
			Vector3 vecIntersect;
			if (ray.Intersects(ref bbPickWall, out vecIntersect))
			{
				if (m_dimension == AxisDimension3D.X)
				{
					return ScreenPositionFromCoordinates(vecIntersect.X, Chart.ActiveView3D.m_dimensions.m_fX);
				}
				if (m_dimension == AxisDimension3D.Y)
				{
					return ScreenPositionFromCoordinates(vecIntersect.Y, Chart.ActiveView3D.m_dimensions.m_fY);
				}
				if (m_dimension == AxisDimension3D.Z)
				{
					return ScreenPositionFromCoordinates(vecIntersect.Z, Chart.ActiveView3D.m_dimensions.m_fZ);
				}
			}
			return double.NaN;
		}

		/// <summary>
		/// Same test as GetAxisValueAtRay but returns the raw wall coordinate, with NaN on a miss.
		/// </summary>
		internal float GetWallCoordinateAtRay(SharpDX.Ray ray)
		{
			Vector3 vecIntersect;
			if (ray.Intersects(ref bbPickWall, out vecIntersect))
			{
				if (m_dimension == AxisDimension3D.X)
				{
					return vecIntersect.X;
				}
				if (m_dimension == AxisDimension3D.Y)
				{
					return vecIntersect.Y;
				}
				if (m_dimension == AxisDimension3D.Z)
				{
					return vecIntersect.Z;
				}
			}
			return float.NaN;
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The result is true if the base or any sub-object reports an ownership change; null
			// sub-objects are skipped.
			bool bChanged = base.SetSubNodeOwners(ownerNode);
			if (m_listMeshes == null)
			{
				m_listMeshes = new List<MeshVertexBuffer>();
			}
			if (m_material != null)
			{
				bChanged |= m_material.SetSubNodeOwners(this);
			}
			if (m_title != null)
			{
				bChanged |= m_title.SetSubNodeOwners(this);
			}
			if (m_units != null)
			{
				bChanged |= m_units.SetSubNodeOwners(this);
			}
			if (m_axisDragNib != null)
			{
				bChanged |= m_axisDragNib.SetSubNodeOwners(this);
			}
			return bChanged;
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Any child change may alter geometry, so the picking meshes are dropped before the
			// change is passed up with this axis as relayer.
			ResetPickingMeshes();
			base.ChildPropertyChanged(this, source, flags, param);
		}

		#region Dependency property changed handlers
		internal static void CornerAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			AxisAlignment3D newValue = (AxisAlignment3D)e.NewValue;
			// Equal values return early, so setting the same alignment twice does not notify. A
			// real change also drops the picking meshes.
			if (axis.m_alignment == newValue)
				return;
			axis.m_alignment = newValue;
			axis.ResetPickingMeshes();
			axis.NotifyChange(0u);
		}

		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			AxisTitle3D newValue = (AxisTitle3D)e.NewValue;
			// The same title returns early only when it is not null, so setting a null title
			// always goes through RenewTitle and notifies.
			if (axis.m_title == newValue && newValue != null)
				return;
			axis.RenewTitle(newValue);
			axis.NotifyChange(0u);
		}

		internal static void UnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			AxisTitle3D newValue = (AxisTitle3D)e.NewValue;
			if (axis.m_units == newValue && newValue != null)
				return;
			axis.RenewUnits(newValue);
			axis.NotifyChange(0u);
		}

		internal static void ReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (axis.m_bReversed == newValue)
				return;
			axis.m_bReversed = newValue;
			// Unlike the other callbacks here, reversing notifies with a non-zero flag.
			axis.NotifyChange(2048u);
		}

		internal static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			Material3D newValue = (Material3D)e.NewValue;
			// A null material passes this check if the field holds one, and RenewMaterial then
			// creates a default.
			if (axis.m_material == newValue)
				return;
			axis.RenewMaterial(newValue);
			axis.NotifyChange(0u);
		}

		internal static void ScaleNibsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			AxisDragNib3D newValue = (AxisDragNib3D)e.NewValue;
			if (axis.m_axisDragNib == newValue)
				return;
			axis.RenewScaleNibs(newValue);
			axis.NotifyChange(0u);
		}

		internal static void MouseScalingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (axis.m_bAllowMouseScaling == newValue)
				return;
			axis.m_bAllowMouseScaling = newValue;
			axis.NotifyChange(0u);
		}

		internal static void MouseScrollingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (axis.m_bAllowMouseScrolling == newValue)
				return;
			axis.m_bAllowMouseScrolling = newValue;
			axis.NotifyChange(0u);
		}

		internal static void MouseDragSnapToDivChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Axis3DBase axis = (Axis3DBase)d;
			bool newValue = (bool)e.NewValue;
			if (axis.m_bMouseDragSnapToDiv == newValue)
				return;
			axis.m_bMouseDragSnapToDiv = newValue;
			// Turning snapping on also turns off keeping the division count on range change, in
			// both the field and its property.
			if (axis.m_bMouseDragSnapToDiv)
			{
				axis.m_bKeepDivCount = false;
				axis.SetCurrentValue(AxisBase.KeepDivCountOnRangeChangeProperty, false);
			}
			axis.NotifyChange(0u);
		}
		#endregion

		/// <summary>
		/// Writes the 3D defaults into the fields, creates the material, optional title and units,
		/// and the drag nib, then pushes the field values to the dependency properties.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			m_axisColor = DefaultColors.DefaultAxisColor;
			m_dAxisThickness = 0.5;
			m_alignment = AxisAlignment3D.Outside;
			m_dMinimum = 0;
			m_dMaximum = 100;
			m_iLabelTickGap = 3;
			RenewMaterial();
			// Title and units are created when no chart is attached yet or the chart asks for
			// default titles; otherwise both stay null.
			if (Chart == null || (Chart != null && Chart.m_bCreateDefaultTitles))
			{
				RenewTitle();
				RenewUnits();
			}
			CreateDragNib();
			this.SetCurrentValue(AxisBase.AxisColorProperty, ConversionRoutines.A(m_axisColor));
			this.SetCurrentValue(AxisBase.AxisThicknessProperty, m_dAxisThickness);
			this.SetCurrentValue(AxisBase.MinimumProperty, m_dMinimum);
			this.SetCurrentValue(AxisBase.MaximumProperty, m_dMaximum);
			this.SetCurrentValue(AxisBase.LabelTicksGapProperty, m_iLabelTickGap);
			m_listMeshes = new List<MeshVertexBuffer>();
		}

		/// <summary>
		/// Gets owner view.
		/// </summary>
		[Browsable(false)]
		[Description("Gets owner view.")]
		public View3DBase OwnerView
		{
			get
			{
				// The owner view is the same object the base class keeps as Owner.
				return Owner;
			}
		}

		/// <summary>
		/// Gets or sets alignment in the corner of 3D chart space. This is a dependency property.
		/// </summary>
		[Description("Gets or sets alignment in the corner of 3D chart space. This is a dependency property.")]
		[DefaultValue(AxisAlignment3D.Outside)]
		public AxisAlignment3D CornerAlignment
		{
			get
			{
				return (AxisAlignment3D)GetValue(CornerAlignmentProperty);
			}
			set
			{
				// SetValue raises CornerAlignmentChanged, which updates m_alignment and drops the
				// picking meshes.
				this.SetValue(CornerAlignmentProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets axis title. This is a dependency property.
		/// </summary>
		[Description("Gets or sets axis title. This is a dependency property.")]
		public AxisTitle3D Title
		{
			get
			{
				return (AxisTitle3D)GetValue(TitleProperty);
			}
			set
			{
				// Setting null leaves the axis without a title, since RenewTitle(AxisTitle3D)
				// creates no default.
				this.SetValue(TitleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets axis units. This is a dependency property.
		/// </summary>
		[Description("Gets or sets axis units. This is a dependency property.")]
		public AxisTitle3D Units
		{
			get
			{
				return (AxisTitle3D)GetValue(UnitsProperty);
			}
			set
			{
				this.SetValue(UnitsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets axis reversed. Set true if you want to have low values higher and the high values lower on the graph. This is a dependency property.
		/// </summary>
		[DefaultValue(false)]
		[Description("Gets or sets axis reversed. Set true if you want to have low values higher and the high values lower on the graph. This is a dependency property.")]
		public bool Reversed
		{
			get
			{
				return (bool)GetValue(ReversedProperty);
			}
			set
			{
				this.SetValue(ReversedProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets axis material. This is a dependency property.
		/// </summary>
		[Description("Gets or sets axis material. This is a dependency property.")]
		public Material3D Material
		{
			get
			{
				return (Material3D)GetValue(MaterialProperty);
			}
			set
			{
				// Setting null makes MaterialChanged create a fresh default material.
				this.SetValue(MaterialProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets scale nib appearance. This is a dependency property.
		/// </summary>
		[Description("Gets or sets scale nib appearance. This is a dependency property.")]
		public AxisDragNib3D ScaleNibs
		{
			get
			{
				return (AxisDragNib3D)GetValue(ScaleNibsProperty);
			}
			set
			{
				// Setting null makes ScaleNibsChanged create a fresh default nib.
				this.SetValue(ScaleNibsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if axis min and max values can be adjusted by mouse. Draws scale nibs in the ends of the axis. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if axis min and max values can be adjusted by mouse. Draws scale nibs in the ends of the axis. This is a dependency property.")]
		[DefaultValue(true)]
		public bool MouseScaling
		{
			get
			{
				return (bool)GetValue(MouseScalingProperty);
			}
			set
			{
				this.SetValue(MouseScalingProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if axis scrolling is allowed by mouse. Drag from axis line. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if axis scrolling is allowed by mouse. Drag from axis line. This is a dependency property.")]
		[DefaultValue(true)]
		public bool MouseScrolling
		{
			get
			{
				return (bool)GetValue(MouseScrollingProperty);
			}
			set
			{
				this.SetValue(MouseScrollingProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if axis scrolling or scaling with mouse snaps to divisions. This is a dependency property.
		/// </summary>
		[DefaultValue(false)]
		[Description("Gets or sets if axis scrolling or scaling with mouse snaps to divisions. This is a dependency property.")]
		public bool MouseDragSnapToDiv
		{
			get
			{
				return (bool)GetValue(MouseDragSnapToDivProperty);
			}
			set
			{
				// Setting true also sets KeepDivCountOnRangeChange to false through the change
				// callback.
				this.SetValue(MouseDragSnapToDivProperty, value);
			}
		}

		/// <summary>
		/// Which part of the axis the pick ray hit; a nib takes priority over the body.
		/// </summary>
		internal enum AxisMouseDown3DObject
		{
			None,
			Axis,
			AxisScaleMinus,
			AxisScalePlus,
		}

		/// <summary>
		/// Current mouse drag mode; every mode other than Idle is entered on a left press in
		/// RefreshMouseValues.
		/// </summary>
		internal enum AxisDrag3DState
		{
			Idle,
			Drag,
			DragScaleMinus,
			DragScalePlus,
		}
    }
}
