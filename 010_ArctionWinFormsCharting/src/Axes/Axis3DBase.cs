using System.Runtime.Serialization;
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// 3D axis base class.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("3D axis base class.")]
	public partial class Axis3DBase : AxisBase
	{
		[NonSerialized]
		internal object m_drawData1;
		[NonSerialized]
		internal object m_drawData2;
		[NonSerialized]
		internal object m_drawData3;
		[NonSerialized]
		internal object m_drawData4;
		[NonSerialized]
		internal object m_drawData5;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_textDrawItems;

		internal AxisDimension3D m_dimension;
		[NonSerialized]
		internal double[] m_tickValues;
		[NonSerialized]
		internal BatchTextDrawItem m_textDrawItem1;
		[NonSerialized]
		internal BatchTextDrawItem m_textDrawItem2;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_textDrawItems1;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_textDrawItems2;
		[NonSerialized]
		internal bool m_bLabelFlag = false;
		[NonSerialized]
		internal double m_dMaxLabelPixels = 0;

		internal const float DefaultGap = 0.5f;

		[NonSerialized]
		internal bool m_bRenderDataDirty = true;

		[NonSerialized]
		internal bool m_bGpuDepthBuffering = true;

		/// <summary>
		/// Axis alignment in the corner of the chart 3D space.
		/// Axis can be alignment to the outside or inside (or both) of the chart 3D space.
		/// </summary>
		internal AxisAlignment3D m_alignment;

		/// <summary>
		/// Title for the axis.
		/// </summary>
		internal AxisTitle3D m_title;

		/// <summary>
		/// Axis units.
		/// </summary>
		internal AxisTitle3D m_units;

		/// <summary>
		/// Determines can we scale current axis drag with mouse.
		/// </summary>
		internal bool m_bAllowMouseScaling = true;

		/// <summary>
		/// Determines can we scroll current axis drag with mouse.
		/// </summary>
		internal bool m_bAllowMouseScrolling = true;

		/// <summary>
		/// Sets whether the axis is reversed. If the axis is reversed, the minimum
		/// value is displayed at the higher end of the axis and the maximum value
		/// is displayed at the lower end of the axis.
		/// </summary>
		internal bool m_bReversed = false;

		/// <summary>
		/// Material for axis.
		/// </summary>
		internal Material3D m_material;

		/// <summary>
		/// Axis drag nip appearance.
		/// </summary>
		internal AxisDragNib3D m_axisDragNib;

		/// <summary>
		/// To snap/not to snap the axis min or max value to nearest divison interval while moving mouse.
		/// </summary>
		internal bool m_bMouseDragSnapToDiv = false;


		[NonSerialized]
		private Ray m_cursorRay;
		[NonSerialized]
		internal BoundingBox m_bodyBounds;
		/// <summary>
		/// Bounding box affecting upper 1/3 of the axis graph
		/// </summary>
		[NonSerialized]
		internal BoundingBox m_outerNibBounds;
		/// <summary>
		/// Bounding box affecting lower 1/3 of the axis
		/// </summary>
		[NonSerialized]
		internal BoundingBox m_innerNibBounds;
		/// <summary>
		/// Bounding box of the full axis
		/// </summary>
		[NonSerialized]
		internal BoundingBox m_fullAxisBounds;

		/// <summary>The axis's whole bounding box, under the name the 3D view's camera fit reads its corners by.</summary>
		internal BoundingBox ZBB
		{
			get { return m_fullAxisBounds; }
		}

		[NonSerialized]
		private int m_iDragStartX;
		[NonSerialized]
		private int m_iDragStartY;
		[NonSerialized]
		private double m_dDragStartMinimum;
		[NonSerialized]
		private double m_dDragStartMaximum;
		[NonSerialized]
		private double m_dDragStartLogMinimum;
		[NonSerialized]
		private double m_dDragStartLogMaximum;

		// Plane where axis drag items lies on
		[NonSerialized]
		internal Plane m_dragPlane;
		[NonSerialized]
		internal float m_fHitDistance;
		[NonSerialized]
		internal AxisPart3D m_mouseOverPart = AxisPart3D.None;
		[NonSerialized]
		internal AxisDragState3D m_dragState = AxisDragState3D.None;

		/// <summary>
		/// Construction for derived usage.
		/// </summary>
		/// <param name="view3D">View 3D where axis is associated.</param>
		/// <param name="gpuDepthBuffering">Is 3D mode using gpu depth buffering.</param>
		/// <param name="dimension">Axis dimension</param>
		internal Axis3DBase(View3DBase view3D, bool gpuDepthBuffering, AxisDimension3D dimension)
			: base(view3D)
		{
			// Set before Construct so the derived defaults see the chosen depth mode and
			// dimension.
			m_bGpuDepthBuffering = gpuDepthBuffering;
			m_dimension = dimension;

			// All axes are by default on number scale!
			m_valueType = AxisValueType.Number;

			Construct();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_title != null)
					m_title.Dispose();
				if (m_units != null)
					m_units.Dispose();
				if (m_axisDragNib != null)
					m_axisDragNib.Dispose();
				if (m_textDrawItem1 != null)
					m_textDrawItem1.Dispose();
				if (m_textDrawItem2 != null)
					m_textDrawItem2.Dispose();
				if (m_textDrawItems != null)
					ExtensionsClass.FB(m_textDrawItems);
				if (m_textDrawItems1 != null)
					ExtensionsClass.FB(m_textDrawItems1);
				if (m_textDrawItems2 != null)
					ExtensionsClass.FB(m_textDrawItems2);
				if (m_material != null)
					m_material.Dispose();
				
				// Render engine objects are released only on explicit dispose; the references are
				// cleared on both paths so a finalizer path never touches them again.
				ExtensionsClass.TB(m_drawData3 as DrawData);
				ExtensionsClass.TB(m_drawData1 as DrawData);
				ExtensionsClass.TB(m_drawData2 as DrawData);
				ExtensionsClass.TB(m_drawData4 as DrawData);
				ExtensionsClass.TB(m_drawData5 as DrawData);
			}
			m_drawData3 = null;
			m_drawData1 = null;
			m_drawData2 = null;
			m_drawData4 = null;
			m_drawData5 = null;
			m_tickValues = null;
			m_axisDragNib = null;
			m_textDrawItem1 = null;
			m_textDrawItem2 = null;
			m_textDrawItems = null;
			m_textDrawItems1 = null;
			m_textDrawItems2 = null;
			m_material = null;
			m_title = null;
			m_units = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and configures material for the current axis.
		/// </summary>
		private void CreateMaterial()
		{
			m_material = new Material3D(this);
		}

		/// <summary>
		/// Creates title for the axis.
		/// </summary>
		private void CreateTitle()
		{
			m_title = new AxisTitle3D(this, A.DB.T);
			m_title.m_strTitleText = A.HM.C(69780);
			m_title.m_dAngle = 0;				
			m_title.m_color = DefaultColors.AxisTitle;
			m_title.m_shadow.m_color = ExtensionsClass.CalculateGradient(m_title.m_color, Color.FromArgb(200, 0, 0, 0), 50);
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
			m_title.m_bVisible = true;
			m_title.m_alignment = AxisTitleAlignment3D.OutsideCenter;
		}

		/// <summary>
		/// Creates units for the axis.
		/// </summary>
		private void CreateUnits()
		{
			m_units = new AxisTitle3D(this, A.DB.U);
			m_units.m_bVisible = false;
			m_units.m_dAngle = 0;
			m_units.m_dDistanceToAxis = 8;
			m_units.m_strTitleText = A.HM.C(36377);
			m_units.m_alignment = AxisTitleAlignment3D.OutsideEnd;
			m_units.m_color = DefaultColors.AxisUnits;
			m_units.m_shadow.m_style = TextShadowStyle.Off;
		}

		protected override void CreateMajorGridStyle()
		{
			base.CreateMajorGridStyle();
			m_majorTickStyle.m_color = Color.Black;
			m_majorTickStyle.m_iLineLength = 2;
			m_majorTickStyle.m_enumAlignment = Alignment.Far;
		}

		protected override void CreateMinorTickStyle()
		{
			base.CreateMinorTickStyle();
			m_minorTickStyle.m_color = Color.DarkGray;
			m_minorTickStyle.m_iLineLength = 1;
			m_minorTickStyle.m_enumAlignment = Alignment.Far;
		}

		protected override void CreateMajorGrid()
		{
			base.CreateMajorGrid();
			m_majorGrid.m_bVisible = true;
			m_majorGrid.m_enumPattern = LinePattern.Solid;
			m_majorGrid.m_color = Color.FromArgb(DefaultColors.AxisMajorDivTick3D.A / 4,
												DefaultColors.AxisMajorDivTick3D.R,
												DefaultColors.AxisMajorDivTick3D.G,
												DefaultColors.AxisMajorDivTick3D.B);
		}

		protected override void CreateMinorGrid()
		{
			base.CreateMinorGrid();
			m_minorGrid.m_bVisible = true;
			m_minorGrid.m_color = Color.FromArgb(DefaultColors.AxisMajorDivTick3D.A / 8,
												 DefaultColors.AxisMajorDivTick3D.R,
												 DefaultColors.AxisMajorDivTick3D.G,
												 DefaultColors.AxisMajorDivTick3D.B);
			m_minorGrid.m_enumPattern = LinePattern.Solid;
		}

		/// <summary>
		/// Sets default values/instance for drag nib.
		/// </summary>
		protected void CreateDragNib()
		{
			m_axisDragNib = new AxisDragNib3D(this);
		}

		/// <summary>
		/// Invalidates render data object for axis.
		/// </summary>
		internal override void QEC()
		{
			// Invoke base class method
			base.QEC();

			// Destroy internal render engine objects
			ExtensionsClass.TB(m_drawData3 as DrawData);
			ExtensionsClass.TB(m_drawData1 as DrawData);
			ExtensionsClass.TB(m_drawData2 as DrawData);
			// m_drawData4 and m_drawData5 are disposed and nulled in one call; the other three are
			// released and then nulled below. Text items are disposed and then nulled below.
			DrawData.DisposeAndNull(ref m_drawData5);
			DrawData.DisposeAndNull(ref m_drawData4);

			// Null the handles
			m_drawData3 = null;
			m_drawData1 = null;
			m_drawData2 = null;
			ExtensionsClass.TB(m_textDrawItem1);
			ExtensionsClass.FB(m_textDrawItems1);
			ExtensionsClass.TB(m_textDrawItem2);
			ExtensionsClass.FB(m_textDrawItems2);
			m_textDrawItem1 = null;
			m_textDrawItems1 = null;
			m_textDrawItem2 = null;
			m_textDrawItems2 = null;

			// Forces the next draw to rebuild geometry.
			m_bRenderDataDirty = true;
		}

		/// <summary>
		/// Perform initialization after deserialization.
		/// </summary>
		/// <param name="context">Streaming context.</param>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			// Drag and hover state are not serialized, so they are reset here; GPU depth buffering
			// is turned back on whatever the constructor was given.
			m_dragPlane = new Plane();
			m_mouseOverPart = AxisPart3D.None;
			m_dragState = AxisDragState3D.None;
			m_bRenderDataDirty = true;
			m_bGpuDepthBuffering = true;
		}

		/// <summary>
		/// Handle de serialization of members.
		/// </summary>
		protected override void HandleDeserialization()
		{
			// Invoke base class method.
			base.HandleDeserialization();

			// Mark render data flag
			m_bRenderDataDirty = true;
		}

		/// <summary>
		/// Sets title for the axis.
		/// </summary>
		/// <param name="value">Title for the axis.</param>
		private void SetTitle(AxisTitle3D value)
		{
			m_title = value;
			if (m_title != null)
			{
				m_title.YEC(this);
			}
		}

		/// <summary>
		/// Sets axis units.
		/// </summary>
		/// <param name="value">Axis units.</param>
		private void SetUnits(AxisTitle3D value)
		{
			m_units = value;
			if (m_units != null)
			{
				m_units.YEC(this);
			}
		}

		/// <summary>
		/// Sets material for the axis.
		/// </summary>
		/// <param name="value"></param>
		private void SetMaterial(Material3D value)
		{
			// Setting null is replaced by a fresh default material, so m_material is not left
			// null.
			m_material = value;
			if (m_material != null)
			{
				m_material.YEC(this);
			}
			else
			{
				// Detach,destroy,recreate
				CreateMaterial();
			}
		}

		/// <summary>
		/// Sets axis drag nib appearance.
		/// </summary>
		/// <param name="value"></param>
		private void SetScaleNibs(AxisDragNib3D value)
		{
			// Setting null recreates a default drag nib, so m_axisDragNib is not left null.
			m_axisDragNib = value;
			if (m_axisDragNib != null)
			{
				m_axisDragNib.YEC(this);
			}
			else
			{
				// Detach,destroy,recreate
				CreateDragNib();
			}
		}

		/// <summary>
		/// Convert cursor position to axis world position.
		/// Use in MouseScaling and MouseScrolling.
		/// </summary>
		/// <param name="worldCoord">3D world coordinate along the axis.</param>
		/// <param name="worldScale">World scale [m_dimensions.m_fX].</param>
		/// <returns>Axis world position in terms of View3D world units.</returns>
		internal double WorldCoordToValue(double worldCoord, double worldScale)
		{
			double valuePerUnit = 0;
			if (m_scaleType == ScaleType.Linear)
			{
				// Axis px -> axis world (to 3d world space coordinates)
				double range = m_dMaximum - m_dMinimum;
				if (worldScale != 0)
					valuePerUnit = range / worldScale;

				// Linear map from a centred world coordinate in [-scale/2, scale/2] to a value.
				// Example: range 0..100, scale 10, coordinate 0 gives 50; coordinate -5 gives 0,
				// or 100 when reversed. A zero scale leaves the slope at 0, so every coordinate
				// maps to the minimum.
				if (m_bReversed)
					return m_dMinimum + ((worldScale / 2) - worldCoord) * valuePerUnit;
				else
					return m_dMinimum + ((worldScale / 2) + worldCoord) * valuePerUnit;
			}
			else
				return LogWorldCoordToValue(worldCoord, worldScale);
		}

		/// <summary>
		///  Converts 3D world coordinates along current axis to axis value. 
		///  Please note that 3D coordinates are locked space between: -horDim/2 to +horDim/2, -verdDim/2 to +verdDim/2, -deptDim/2 to +deptDim/2. 
		/// </summary>
		/// <param name="coord">3D world coordinates along current axis.</param>
		/// <returns>Axis value corresponding to 3D world coordinates along current axis. </returns>
		public double World3DCoordToValue(float coord)
		{
			// Returns NaN when the owner is not a View3D or its dimensions are missing.
			if (M == null || !(M is Views.View3D.View3D))
				return double.NaN;

			Views.View3D.View3D view = (M as Views.View3D.View3D);

			if (view.m_dimensions == null)
				return double.NaN;

			// Value
			if (m_dimension == AxisDimension3D.X)
				return WorldCoordToValue(coord, view.m_dimensions.m_fX);
			else if (m_dimension == AxisDimension3D.Y)
				return WorldCoordToValue(coord, view.m_dimensions.m_fY);
			else if (m_dimension == AxisDimension3D.Z)
				return WorldCoordToValue(coord, view.m_dimensions.m_fZ);

			return double.NaN;
		}

		/// <summary>
		///  Converts value in nearest side axis to 3D world coordinates. 
		///  Please note that 3D coordinates are locked space between: -horDim/2 to +horDim/2, -verdDim/2 to +verdDim/2, -deptDim/2 to +deptDim/2. 
		/// </summary>
		/// <param name="value">Axis value.</param>
		/// <returns>3D world coordinates along nearest side axis corresponding to axis value.</returns>
		public float ValueTo3DWorldCoord(double value)
		{
			if (M == null || !(M is Views.View3D.View3D))
				return float.NaN;

			Views.View3D.View3D view = (M as Views.View3D.View3D);

			if (view.m_dimensions == null)
				return float.NaN;

			// Value
			if (m_dimension == AxisDimension3D.X)
				return ValueToWorldCoord(value, view.m_dimensions.m_fX);
			else if (m_dimension == AxisDimension3D.Y)
				return ValueToWorldCoord(value, view.m_dimensions.m_fY);
			else if (m_dimension == AxisDimension3D.Z)
				return ValueToWorldCoord(value, view.m_dimensions.m_fZ);

			return float.NaN;
		}

		/// <summary>
		/// Converts 3D world coordinate to axis value on logarithmic scale.
		/// </summary>
		/// <param name="worldCoord">3D world coordinate along the axis.</param>
		/// <param name="worldScale">World scale.</param>
		/// <returns>Axis value.</returns>
		private double LogWorldCoordToValue(double worldCoord, double worldScale)
		{
			// Project graph minimum.
			double logMinimum = SIE(m_dMinimum);

			// Relative value
			double logRange = QVB - RVB;
			double exponent;
			if (m_bReversed)
			{
				// The exponent is interpolated between the log of the minimum and the log range,
				// then raised back with the log base. Example with base 10, range 1..1000, scale
				// 10: coordinate 0 gives exponent 1.5, about 31.6.
				exponent = logMinimum + ((logRange) * (worldScale / 2 - worldCoord) / worldScale);
				return Math.Pow(m_dLogBase, exponent);
			}
			else
			{
				double forwardExponent = logMinimum + ((logRange) * (worldScale / 2 + worldCoord) / worldScale);
				return Math.Pow(m_dLogBase, forwardExponent);
			}
		}

		/// <summary>
		/// Convert axis value to 3D world.
		/// </summary>
		/// <param name="value">Axis world position.</param>
		/// <param name="worldScale">World scale.</param>
		/// <returns>3D world graph coordinate, between -horDim/2 to horDim/2, -verdDim/2 to verdDim/2, -deptDim/2 to deptDim/2.</returns>
		internal float ValueToWorldCoord(double value, double worldScale)
		{
			double unitsPerValue = 0;
			if (m_scaleType == ScaleType.Linear)
			{
				// An empty range leaves the slope at 0, so every value maps to the lower end
				// (-scale/2), or the upper end when reversed.
				if ((m_dMaximum - m_dMinimum) != 0)
					unitsPerValue = worldScale / (m_dMaximum - m_dMinimum);

				if (m_bReversed)
					return (float)((worldScale / 2) - (value - m_dMinimum) * unitsPerValue);
				else
					return (float)(-worldScale / 2 + (value - m_dMinimum) * unitsPerValue);
			}
			else
				return LogValueToWorldCoord(value, (float)worldScale);
		}

		/// <summary>
		/// Converts axis value on logarithmic scale to 3D world coordinate.
		/// </summary>
		/// <param name="value">Axis value.</param>
		/// <param name="worldScale">World scale.</param>
		/// <returns>3D world coordinate along the axis.</returns>
		internal float LogValueToWorldCoord(double value, float worldScale)
		{
			float coord = 0;
			// Negative values are raised to 0 before taking the log.
			if (value < 0)
				value = 0;

			if (m_bReversed)
			{
				coord = (worldScale / 2) - ((float)((SIE(value) - RVB) * (worldScale) / (QVB - RVB)));
			}
			else
			{
				coord = -(worldScale / 2) + ((float)((SIE(value) - RVB) * (worldScale) / (QVB - RVB)));
			}
			return coord;
		}

		/// <summary>
		/// Formats axis maximum value as label text.
		/// </summary>
		/// <returns>Label text of the axis maximum.</returns>
		internal string FormatMaximumLabel()
		{
			string label = m_dMaximum.ToString(A.HM.C(69801));

			// Number scale
			if (m_valueType == AxisValueType.Number)
				label = m_dMaximum.ToString(A.HM.C(69801));

			// Time scale
			else if (m_valueType == AxisValueType.Time)
			{
				string format = WIE(m_dMaximum - m_dMinimum);
				if (m_dMaximum >= 0)
				{
					// DateTime.MaxValue stays as the label when the seconds value overflows
					// TimeSpan or DateTime; the exception is swallowed.
					DateTime dateTime = DateTime.MaxValue;
					try
					{
						TimeSpan span = TimeSpan.FromSeconds(m_dMaximum);
						dateTime = new DateTime(span.Ticks);
					}
					catch
					{
					}
					label = dateTime.ToString(format);
				}
				else
				{
					DateTime dateTime = DateTime.MaxValue;
					try
					{
						// Negative values format their magnitude with a prefix string, because
						// DateTime cannot hold negative ticks.
						TimeSpan span = TimeSpan.FromSeconds(-m_dMaximum);
						dateTime = new DateTime(span.Ticks);
					}
					catch
					{
					}
					label = A.HM.C(35625) + dateTime.ToString(format);
				}
			}

			// DateTime scale
			else if (m_valueType == AxisValueType.DateTime)
			{
				string format = WIE(m_dMaximum - m_dMinimum);
				if (m_dMaximum >= 0)
				{
					DateTime dateTime = DateTime.MaxValue;
					try
					{
						TimeSpan span = TimeSpan.FromSeconds(m_dMaximum);
						dateTime = new DateTime(span.Ticks);
						// Origin fields are 1-based, so the offsets added are one less than each
						// field; an origin of year 1, month 1, day 1 adds nothing.
						if (m_iDateOriginYears - 1 != 0)
							dateTime = dateTime.AddYears(m_iDateOriginYears - 1);
						if (m_iDateOriginMonths - 1 != 0)
							dateTime = dateTime.AddMonths(m_iDateOriginMonths - 1);
						if (m_iDateOriginDay - 1 != 0)
							dateTime = dateTime.AddDays(m_iDateOriginDay - 1);
					}
					catch { }
					label = dateTime.ToString(format);
				}
				else
				{
					DateTime dateTime = DateTime.MaxValue;
					try
					{
						TimeSpan span = TimeSpan.FromSeconds(-m_dMaximum);
						dateTime = new DateTime(span.Ticks);
						if (m_iDateOriginYears - 1 != 0)
							dateTime = dateTime.AddYears(m_iDateOriginYears - 1);
						if (m_iDateOriginMonths - 1 != 0)
							dateTime = dateTime.AddMonths(m_iDateOriginMonths - 1);
						if (m_iDateOriginDay - 1 != 0)
							dateTime = dateTime.AddDays(m_iDateOriginDay - 1);
					}
					catch
					{ }
					label = A.HM.C(35625) + dateTime.ToString(format);
				}
			}

			else if (m_dimension == AxisDimension3D.X)
				label = FormatAxisValue(m_dMaximum, "", A.HM.C(5796));
			else if (m_dimension == AxisDimension3D.Y)
				label = m_dMaximum.ToString(A.HM.C(69801));
			else if (m_dimension == AxisDimension3D.Z)
				label = FormatAxisValue(m_dMaximum, "", A.HM.C(5796));

			return label;
		}

		/// <summary>
		/// Returns Actual major division, adjusted to get nice noumbers. This is required for custom numeric divisions.
		/// Original division method ensures great division values ( 23.4 Mhz min 51 Mhz max gives from 25 Mhz to 50Mhz),
		/// if user sets custom major interval (example 5.05) then we must find nice number (okay in totally other method) and return that.
		/// </summary>
		/// <param name="min">Axis 3D world start XYZ position.</param>
		/// <param name="max">Axis 3D world end XYZ position.</param>
		/// <param name="format">Label format.</param>
		/// <returns></returns>
		internal double[] CalculateDivisions(Vector2 min, Vector2 max, out string format)
		{
			int divCount = 1;

			// Initial label to determine label font size
			string label = FormatMaximumLabel();
			Rectangle labelSize = O.BG(label, m_labelsFont);

			// Get division count that coresponds to the current font size
			double interval = EstimateDivisionInterval(min, max, out divCount, labelSize);

			// No division?
			if (double.IsNaN(interval))
			{
				// A NaN interval means no divisions; null is returned and the caller must handle
				// it.
				format = A.HM.C(12287);
				return null;
			}

			return TIE(interval, m_dMinimum, m_dMaximum, out format);
		}


		/// <summary>
		/// Estimates a good number of labels based on screen size of the axis and label size
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="divCount"></param>
		/// <param name="labelSize"></param>
		/// <returns></returns>
		internal double EstimateDivisionInterval(Vector2 min, Vector2 max, out int divCount, Rectangle labelSize)
		{
			// Get axis width in pixels
			int count;
			double interval;

			// Being here, world is presentable
			float axisLength = (min - max).Length();
			// The on-screen length is capped by both O.at and O.au.
			if (O.at < axisLength)
				axisLength = O.at;
			if (O.au < axisLength)
				axisLength = O.au;

			// The label length along the axis is at least the label's width and at least its
			// height, so rotated labels never get less room than their larger side.
			float labelLength = A.LE.H(labelSize, m_dLabelsAngle, min - max);
			if (labelLength < labelSize.Width)
				labelLength = labelSize.Width;
			if (labelLength < labelSize.Height)
				labelLength = labelSize.Height;

			// Count is how many labels fit along the axis, each label length widened by the auto
			// division space percent. Example: axis 400 px, label 40 px, 25 percent gives 400 / 50
			// = 8 divisions.
			count = (int)((axisLength) / ((labelLength) * ((100 + m_dAutoDivSpacePercent) / 100)));

			// With one division or fewer, the whole range becomes a single interval.
			if (count <= 1)
				interval = m_dMaximum - m_dMinimum;
			else
				interval = (m_dMaximum - m_dMinimum) / count;

			// Division interval can not be less than 1E-10
			// Will be changed on demand
			interval = Math.Max(Math.Abs(interval), cdMinRange);

			divCount = count;
			// A maximum falling on (or just past) a division boundary adds one more division for
			// the end label.
			if (m_dMaximum % interval < m_cdDIT)
				divCount = divCount + 1;

			return interval;
		}

		/// <summary>
		/// Gets list of grid walls affected by this axis grid.
		/// </summary>
		/// <returns>List of grid walls affected by this axis grid.</returns>
		public List<Arction.WinForms.Charting.Views.View3D.WallBase> GetGridWalls()
		{
			// Validate
			if (M == null)
				return null;

			// Find grids involved, we can return multiple ones
			List<Arction.WinForms.Charting.Views.View3D.WallBase> list = new List<Views.View3D.WallBase>();
			foreach (Arction.WinForms.Charting.Views.View3D.WallBase wall in (M as Views.View3D.View3D).WZ)
			{
				// An axis appears once per wall even if both wall axis slots refer to it, because
				// the second check is an else branch.
				if (wall.JWD() == this)
					list.Add(wall);
				else if (wall.KWD() == this)
					list.Add(wall);
			}
			return list;
		}

		/// <summary>
		/// Handles mouse event for the axis.
		/// </summary>
		/// <param name="mouseEventArgs"></param>
		/// <param name="mouseEventType"></param>
		/// <param name="cursorRay"></param>
		/// <param name="fontHandle"></param>
		/// <returns></returns>
		internal bool ProcessMouseEvent(MouseEventArgs mouseEventArgs, MouseEventType mouseEventType, Ray cursorRay, MB fontHandle)
		{
			// Store cursor ray
			m_cursorRay = cursorRay;

			// Remember mouse over and mouse states
			AxisPart3D previousPart = m_mouseOverPart;
			AxisDragState3D previousDragState = m_dragState;
			ObjectMouseState previousMouseState = LO;

			// Invoke base class method
			base.EFC(mouseEventArgs, mouseEventType, MB.F, true, false, false);

			// Validate
			if (O.RB == null)
				return false;
			View3DBase view = O.RB;

			// Decode parameters.
			bool leftButton = mouseEventArgs.Button == MouseButtons.Left;
			bool rightButton = mouseEventArgs.Button == MouseButtons.Right;

			// Determine current drag state
			if (m_mouseOverPart == AxisPart3D.Outer && m_bAllowMouseScaling)
			{
				if (mouseEventType == MouseEventType.Down && leftButton)
				{
					m_dragState = AxisDragState3D.OuterClicked;
					m_iDragStartX = m_iMouseX;
					m_iDragStartY = m_iMouseY;
					m_dDragStartMinimum = m_dMinimum;
					m_dDragStartMaximum = m_dMaximum;
					m_dDragStartLogMinimum = RVB;
					m_dDragStartLogMaximum = QVB;
					return true;
				}
			}
			else if (m_mouseOverPart == AxisPart3D.Inner && m_bAllowMouseScaling)
			{
				if (mouseEventType == MouseEventType.Down && leftButton)
				{
					m_dragState = AxisDragState3D.InnerClicked;
					m_iDragStartX = m_iMouseX;
					m_iDragStartY = m_iMouseY;
					m_dDragStartMinimum = m_dMinimum;
					m_dDragStartMaximum = m_dMaximum;
					m_dDragStartLogMinimum = RVB;
					m_dDragStartLogMaximum = QVB;
					return true;
				}
			}

			// Move outer
			if (m_dragState == AxisDragState3D.OuterClicked)
			{
				LO = ObjectMouseState.Drag;

				// Linear axis
				if (m_scaleType == ScaleType.Linear)
				{
					double startValue, currentValue;
					if (ProjectDragValues(ref cursorRay, view, out startValue, out currentValue))
					{
						// If axis is reversed, no change
						// Example:
						// X0 X1
						// Nib is clicked in X0 and moved to X1
						// X0 bring-close to X1 means bring-closer
						// Forward the change.

						// But if axis is still normal, for example
						// X1 X0
						// Nib is clicked in X0 and moved to X1
						// X0 bring-close to X1 means extend
						// Therefor reverse the change.

						// When scale is reversed reverse math
						double delta = 0;
						// The nib's own Reversed flag, not the axis Reversed flag, decides the
						// sign here, per the worked example above.
						if (m_axisDragNib.m_bReversed)
							delta = startValue - currentValue;
						else
							delta = currentValue - startValue;

						// Snap to division if desired
						if (m_bMouseDragSnapToDiv)
						{
							// Snapping rounds the new minimum to the nearest multiple of the major
							// division magnitude, measured from the drag-start minimum plus the
							// delta.
							double snapped = ChartTools.RoundToNearestInterval((m_dDragStartMinimum + delta), m_dMajorDivMagnitude);

							// min max must be non-equal at any time
							if (snapped != m_dMinimum && snapped < m_dMaximum)
								SetMinimum(snapped);
						}
						else
						{
							double newMinimum = (m_dDragStartMinimum + delta);

							// min max must be non-equal at any time
							if (newMinimum != m_dMinimum && newMinimum < m_dMaximum)
								SetMinimum(newMinimum);
						}
					}
				}
				else
				{
					// Log axis
					double dragValue = GetLogDragValue(view, cursorRay, m_dDragStartMinimum);
					double newMinimum = dragValue;

					// Snap to divison (division is in logarithmic space)
					if (m_bMouseDragSnapToDiv)
						newMinimum = ChartTools.H(dragValue, m_dLogBase);

					// Clamp.
					bool clamped = false;
					// Values below the zero-log clamp are pinned to it. If the minimum is already
					// there the move is skipped entirely, avoiding repeated sets at the same
					// value.
					if (newMinimum < m_dZeroLogClamp)
					{
						newMinimum = m_dZeroLogClamp;
						if (m_dMinimum <= m_dZeroLogClamp)
							clamped = true;
					}

					if (clamped == false)
					{
						if (newMinimum != m_dMinimum && newMinimum < m_dMaximum)
							SetMinimum(newMinimum);
					}
				}
			}
			// Move inner
			else if (m_dragState == AxisDragState3D.InnerClicked)
			{
				LO = ObjectMouseState.Drag;

				// Linear axis
				if (m_scaleType == ScaleType.Linear)
				{
					double startValue, currentValue;
					if (ProjectDragValues(ref cursorRay, view, out startValue, out currentValue))
					{
						// When scale is reversed reverse math
						double delta = 0;
						if (m_axisDragNib.m_bReversed)
							delta = startValue - currentValue;
						else
							delta = currentValue - startValue;

						// Snap to division if desired
						if (m_bMouseDragSnapToDiv)
						{
							// Mirror of the outer nib: the inner nib moves only the maximum, which
							// must stay strictly above the minimum.
							double snapped = ChartTools.RoundToNearestInterval((m_dDragStartMaximum + delta), m_dMajorDivMagnitude);

							// min max must be non-equal at any time
							if (snapped != m_dMaximum && m_dMinimum < snapped)
								SetMaximum(snapped);
						}
						else
						{
							double newMaximum = (m_dDragStartMaximum + delta);
							if (newMaximum != m_dMaximum && m_dMinimum < newMaximum)
								SetMaximum(newMaximum);
						}
					}
				}
				else 
				{
					// Log
					double newMaximum = GetLogDragValue(view, cursorRay, m_dDragStartMaximum);
					// Snap to division if desired
					if (m_bMouseDragSnapToDiv)
						newMaximum = ChartTools.H(newMaximum, m_dLogBase);

					// min max must be non-equal at any time
					if (newMaximum != m_dMaximum && m_dMinimum < newMaximum)
						SetMaximum(newMaximum);
				}

			}

			// Determine is object touched
			bool nibTouched = m_dragState == AxisDragState3D.InnerClicked || m_dragState == AxisDragState3D.OuterClicked
				   || m_mouseOverPart == AxisPart3D.Outer || m_mouseOverPart == AxisPart3D.Inner;

			// Track mouse over
			if (nibTouched && LO != ObjectMouseState.Drag)
			{
				LO = ObjectMouseState.IdleMouseOver;
			}

			// If mouse is not over scaling and dragging, check for body hit
			if (m_mouseOverPart == AxisPart3D.Body && nibTouched == false && m_bAllowMouseScrolling)
			{
				if (mouseEventType == MouseEventType.Down && leftButton)
				{
					m_dragState = AxisDragState3D.BodyClicked;
					m_iDragStartX = m_iMouseX;
					m_iDragStartY = m_iMouseY;
					m_dDragStartMinimum = m_dMinimum;
					m_dDragStartMaximum = m_dMaximum;
					m_dDragStartLogMinimum = RVB;
					m_dDragStartLogMaximum = QVB;
					return true;
				}
			}
			if (m_dragState == AxisDragState3D.BodyClicked && mouseEventType == MouseEventType.Moved)
			{
				LO = ObjectMouseState.Drag;
				double startValue, currentValue;
				double oldMinimum = m_dMinimum;
				double oldMaximum = m_dMaximum;
				double newMinimum = oldMinimum;
				double newMaximum = oldMaximum;
				bool clamped = false;

				// Linear
				if (m_scaleType == ScaleType.Linear)
				{
					if (ProjectDragValues(ref cursorRay, view, out startValue, out currentValue))
					{
						// Linear scroll uses start minus current, so the range moves against the
						// cursor. Both values are projected against the range captured at mouse
						// down, which keeps the delta stable as the range changes during the drag.
						double delta = (startValue - currentValue);
						// Delta equal to exactly 1 is skipped, leaving the range unchanged for
						// that move.
						if (delta != 1)
						{
							double range = (m_dMaximum - m_dMinimum);

							// Axis mouse drag, no snapping. Feels natural.
							newMinimum = m_dDragStartMinimum + delta;
							// The range is taken from the current minimum and maximum, so a scroll
							// never changes the span, only the position.
							newMaximum = newMinimum + range;
						}
					}
				}
				else
				{
					// Do the projection based on axis type
					Ray startRay = view.VVD(new Vector2(m_iDragStartX, m_iDragStartY));
					Vector3 startPoint;
					m_dragPlane.Intersects(ref startRay, out startPoint);

					// Move value in logarithmic space by pixels in normal space
					Vector3 currentPoint;
					m_dragPlane.Intersects(ref cursorRay, out currentPoint);

					// Get offset in world space.
					float worldScale = 0;
					float offset = 0;
					// Offset is start minus current, so dragging the body toward larger world
					// coordinates lowers both ends: the range moves opposite to the cursor, like
					// pulling the content along.
					if (this is AxisX3D) // m_dimension is already known according to this derived check
					{
						// Translation State
						worldScale = view.m_dimensions.m_fX;
						offset = startPoint.X - currentPoint.X;
					}
					else if (this is AxisY3D) // m_dimension is already known according to this derived check
					{
						// Translation State
						worldScale = view.m_dimensions.m_fY;
						offset = startPoint.Y - currentPoint.Y;
					}
					else if (this is AxisZ3D) // m_dimension is already known according to this derived check
					{
						// Translation State
						worldScale = view.m_dimensions.m_fZ;
						offset = startPoint.Z - currentPoint.Z;
					}

					// Apply translation in 3d world.
					newMinimum = WorldCoordToValue(ValueToWorldCoord(m_dDragStartMinimum, worldScale) + offset, worldScale);
					newMaximum = WorldCoordToValue(ValueToWorldCoord(m_dDragStartMaximum, worldScale) + offset, worldScale);

					// Is value too low
					if (newMinimum < m_dZeroLogClamp)
					{
						newMinimum = m_dZeroLogClamp;
						if (m_dMinimum <= m_dZeroLogClamp)
							clamped = true;
					}
				}

				if (clamped == false)
				{
					// min max must be non-equal at any time
					if (newMinimum != m_dMinimum || newMaximum != m_dMaximum)
					{
						// Set axis internval
						SetRange(newMinimum, newMaximum);
					}
				}

				// Called with the range from before this move, whether or not the range was
				// changed.
				AJE(oldMinimum, oldMaximum);
			}


			// Any event with neither left nor right button ends the drag, which covers moves after
			// the button was released outside the chart.
			if (!leftButton && !rightButton)
			{
				if (m_dragState != AxisDragState3D.None)
					SetChartCursor(MouseCursors.Default);

				m_dragState = AxisDragState3D.None;

				if (m_mouseOverPart != AxisPart3D.None)
					LO = ObjectMouseState.IdleMouseOver;
				else
					LO = ObjectMouseState.Idle;
			}

			if (mouseEventType == MouseEventType.Up)
			{
				m_dragState = AxisDragState3D.None;
				if (LO != ObjectMouseState.Idle)
				{
					LO = ObjectMouseState.Release;
					m_bRenderDataDirty = true;
				}
			}
			else if (mouseEventType == MouseEventType.Clicked)
			{
				// Track mouse soon to be released or to be clicked 
				if (m_mouseOverPart != AxisPart3D.None)
				{
					LO = ObjectMouseState.Selected;
				}
			}
			else if (mouseEventType == MouseEventType.DoubleClicked)
			{
				// Track mouse soon to be released or to be clicked 
				if (m_mouseOverPart != AxisPart3D.None)
				{
					LO = ObjectMouseState.Open;
				}
			}

			// Determine is need for update
			NO = (previousPart != m_mouseOverPart) || (previousDragState != m_dragState) || (previousMouseState != LO);

			// Axis update needed?
			m_bRenderDataDirty = NO;

			// For up and down state it doesn't change Over state which causes gray color
			return NO || LO != MO;
		}

		/// <summary>
		/// Returns mouse position in log axis value.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="ray"></param>
		/// <param name="originalValue"></param>
		/// <returns></returns>
		private double GetLogDragValue(View3DBase view, Ray ray, double originalValue)
		{
			// Do the projection based on axis type
			Ray startRay = view.VVD(new Vector2(m_iDragStartX, m_iDragStartY));
			Vector3 startPoint;
			m_dragPlane.Intersects(ref startRay, out startPoint);

			// Move value in logarithmic space by pixels in normal space
			Vector3 currentPoint;
			m_dragPlane.Intersects(ref ray, out currentPoint);

			// Get offset in world space.
			double worldCoord = 0;
			double worldScale = 0;
			double savedMinimum = m_dMinimum;
			double savedMaximum = m_dMaximum;
			double savedLogMaximum = QVB;
			double savedLogMinimum = RVB;

			// Get value at this location
			m_dMinimum = m_dDragStartMinimum;
			m_dMaximum = m_dDragStartMaximum;
			RVB = m_dDragStartLogMinimum;
			QVB = m_dDragStartLogMaximum;
			if (this is AxisX3D) // m_dimension is already known according to this derived check
			{
				// Translation State
				float axisCoord = ValueToWorldCoord(originalValue, view.m_dimensions.m_fX);
				float offset;
				if (m_axisDragNib.m_bReversed)
					offset = startPoint.X - currentPoint.X;
				else
					offset = currentPoint.X - startPoint.X;
				worldCoord = axisCoord + offset;
				worldScale = view.m_dimensions.m_fX;
			}
			else if (this is AxisY3D) // m_dimension is already known according to this derived check
			{
				// Translation State
				float axisCoord = ValueToWorldCoord(originalValue, view.m_dimensions.m_fY);
				float offset;
				if (m_axisDragNib.m_bReversed)
					offset = startPoint.Y - currentPoint.Y;
				else
					offset = currentPoint.Y - startPoint.Y;
				worldCoord = axisCoord + offset;
				worldScale = view.m_dimensions.m_fY;
			}
			else if (this is AxisZ3D) // m_dimension is already known according to this derived check
			{
				// Translation State
				float axisCoord = ValueToWorldCoord(originalValue, view.m_dimensions.m_fZ);
				float offset;
				if (m_axisDragNib.m_bReversed)
					offset = startPoint.Z - currentPoint.Z;
				else
					offset = currentPoint.Z - startPoint.Z;
				worldCoord = axisCoord + offset;
				worldScale = view.m_dimensions.m_fZ;
			}

			// Done
			double result = WorldCoordToValue(worldCoord, worldScale);

			// Restore
			m_dMinimum = savedMinimum;
			m_dMaximum = savedMaximum;
			RVB = savedLogMinimum;
			QVB = savedLogMaximum;

			return result;
		}

		/// <summary>
		/// Determines projection of two points along the axis plane.
		/// </summary>
		/// <param name="ray"></param>
		/// <param name="view"></param>
		/// <param name="startValue"></param>
		/// <param name="currentValue"></param>
		/// <returns></returns>
		private bool ProjectDragValues(ref Ray ray, View3DBase view, out double startValue, out double currentValue)
		{
			startValue = 0;
			currentValue = 0;

			Ray downRay = view.VVD(new Vector2(NE, OE));
			Vector3 downPoint = new Vector3();
			Vector3 currentPoint = new Vector3();
			m_dragPlane.Intersects(ref downRay, out downPoint);
			m_dragPlane.Intersects(ref ray, out currentPoint);

			// Delta
			// This checks for hit on x,y or z
			double downCoord = 0;
			double currentCoord = 0;
			float worldScale;
			if (this is AxisX3D) // m_dimension is already known according to this derived check
			{
				downCoord = downPoint.X;
				currentCoord = currentPoint.X;
				worldScale = O.m_view3D.m_dimensions.m_fX;
			}
			else if (this is AxisY3D) // m_dimension is already known according to this derived check
			{
				downCoord = downPoint.Y;
				currentCoord = currentPoint.Y;
				worldScale = O.m_view3D.m_dimensions.m_fY;
			}
			else if (this is AxisZ3D) // m_dimension is already known according to this derived check
			{
				downCoord = downPoint.Z;
				currentCoord = currentPoint.Z;
				worldScale = O.m_view3D.m_dimensions.m_fZ;
			}
			else
				return false;

			// Cursor down (value)
			double savedMinimum = m_dMinimum;
			double savedMaximum = m_dMaximum;
			// Same swap as the log path: both positions are read against the range at mouse down,
			// then the live range is put back. Without this, each move would compound on the
			// previous move's result.
			m_dMinimum = m_dDragStartMinimum;
			m_dMaximum = m_dDragStartMaximum;
			startValue = WorldCoordToValue(downCoord, worldScale);
			currentValue = WorldCoordToValue(currentCoord, worldScale);

			// Restore
			m_dMinimum = savedMinimum;
			m_dMaximum = savedMaximum;
			return true;
		}

		/// <summary>
		/// Projects mouse location into 3D world, then translates value along the axis with mouse.
		/// </summary>
		/// <param name="mouseX"></param>
		/// <param name="mouseY"></param>
		/// <param name="originalMin"></param>
		/// <param name="originalMax"></param>
		/// <param name="startValue"></param>
		/// <param name="currentValue"></param>
		internal void ProjectMouseDrag(int mouseX, int mouseY, double originalMin, double originalMax, out double startValue, out double currentValue)
		{
			// The mouse-down coordinates used by ProjectDragValues are borrowed from the view,
			// then restored so a drag in progress on this axis keeps its own start point. The
			// mouse position and drag-start range are not restored and stay overwritten.
			int savedX = NE;
			int savedY = OE;

			// Store projection coordinates.
			NE = O.RB.m_pnMouseDownCoord.X;
			OE = O.RB.m_pnMouseDownCoord.Y;
			m_iMouseX = mouseX;
			m_iMouseY = mouseY;
			m_dDragStartMinimum = originalMin;
			m_dDragStartMaximum = originalMax;

			Ray ray = O.RB.VVD(new Vector2(mouseX, mouseY));
			ProjectDragValues(ref ray, O.RB, out startValue, out currentValue);

			// Restore
			NE = savedX;
			OE = savedY;
		}

		public override void SetProperCursor()
		{
			// Set nice mouse cursor
			if (LO == ObjectMouseState.Selecting)
			{
				// Scroll cursor
				if (m_bAllowMouseScaling)
				{
					// Every branch except the one where neither scaling nor scrolling is allowed
					// shows the same 3D scroll cursor.
					if (m_dragState == AxisDragState3D.InnerClicked || m_dragState == AxisDragState3D.OuterClicked)
						SetChartCursor(MouseCursors.Scroll3D);
					else if (m_bAllowMouseScrolling)
						SetChartCursor(MouseCursors.Scroll3D);
					else
						SetChartCursor(MouseCursors.Default);
				}
				else if (m_bAllowMouseScrolling)
					SetChartCursor(MouseCursors.Scroll3D);
				else
					SetChartCursor(MouseCursors.Default);
			}
			else if (LO == ObjectMouseState.IdleMouseOver)
			{
				// Scroll cursor
				if (m_bAllowMouseScaling)
				{
					if (m_mouseOverPart == AxisPart3D.Outer || m_mouseOverPart == AxisPart3D.Inner)
						SetChartCursor(MouseCursors.Scroll3D);
					else if (m_bAllowMouseScrolling)
						SetChartCursor(MouseCursors.Scroll3D);
					else
						SetChartCursor(MouseCursors.Default);
				}
				else if (m_bAllowMouseScrolling)
					SetChartCursor(MouseCursors.Scroll3D);
				else
					SetChartCursor(MouseCursors.Default);
			}
			else if (LO == ObjectMouseState.Release || LO == ObjectMouseState.Drag || LO == ObjectMouseState.Selected)
				SetChartCursor(MouseCursors.Scroll3D);
			else
				SetChartCursor(MouseCursors.Default);
		}

		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="useDIP"></param>
		/// <returns></returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if (O == null || O.m_rd == null)
				return false;

			float distance = 0;
			if (useDIP)
			{
				// Convert mouse coordinates from DIP values to chart's coordinates space
				MouseItemBase.SDD(ref x, ref y);
			}

			// The hit test uses the ray stored by the last mouse event; x and y themselves are not
			// used for intersection.
			return HitTest(x, y, m_cursorRay, out distance, out m_mouseOverPart);
		}

		/// <summary>
		/// Activates those axes that are visible from current camera angle
		/// </summary>
		/// <param name="mouseX"></param>
		/// <param name="mouseY"></param>
		/// <param name="cursorRay"></param>
		/// <param name="nearestDistance"></param>
		/// <param name="hitPart"></param>
		/// <returns></returns>
		internal bool HitTest(int mouseX, int mouseY, Ray cursorRay, out float nearestDistance, out AxisPart3D hitPart)
		{
			// Set default values
			nearestDistance = float.MaxValue;
			hitPart = AxisPart3D.None;
			m_cursorRay = cursorRay;

			if (!m_bMouseInteraction)
				return false;

			// Is axis valid?
			if ((m_bodyBounds.Maximum - m_bodyBounds.Minimum).LengthSquared() == 0)
				return false;

			// Has hit
			Vector3 hitVector = new Vector3();

			// Drag nips
			if (cursorRay.Intersects(ref m_outerNibBounds, out hitVector))
			{
				nearestDistance = Vector3.Distance(cursorRay.Position, hitVector);
				hitPart = AxisPart3D.Outer;
				m_bRenderDataDirty = true;
				m_fHitDistance = nearestDistance;
				return true;
			}
			if (cursorRay.Intersects(ref m_innerNibBounds, out hitVector))
			{
				nearestDistance = Vector3.Distance(cursorRay.Position, hitVector);
				hitPart = AxisPart3D.Inner;
				m_bRenderDataDirty = true;
				m_fHitDistance = nearestDistance;
				return true;
			}

			// Check for hit at scrollbar graph and full graph
			bool hit = cursorRay.Intersects(ref m_bodyBounds, out hitVector);
			if (!hit)
				hit = cursorRay.Intersects(ref m_fullAxisBounds, out hitVector);

			if (hit)
			{
				nearestDistance = Vector3.Distance(cursorRay.Position, hitVector);
				hitPart = AxisPart3D.Body;
				m_bRenderDataDirty = true;
				m_fHitDistance = nearestDistance;
				return hit;
			}
			return false;
		}

		/// <summary>
		/// Checks if passed ray hits full axis.
		/// </summary>
		/// <param name="ray"></param>
		/// <param name="nearestDistance"></param>
		/// <returns></returns>
		internal bool HitTestFullAxis(Ray ray, out float nearestDistance)
		{
			nearestDistance = float.MaxValue;
			m_cursorRay = ray;

			// Has hit
			Vector3 hitVector = new Vector3();

			bool hit = ray.Intersects(ref m_fullAxisBounds, out hitVector);
			if (hit)
			{
				nearestDistance = Vector3.Distance(ray.Position, hitVector);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Create and return array of current major ticks.
		/// </summary>
		public double[] GetMajorTicks()
		{
			// Custom ?
			if (SVB != null)
			{
				return SVB;
			}
			if (m_scaleType == ScaleType.Linear)
			{
				// Create with no divider check, beware!
				double[] ticks = new double[m_iGridDivCount + 1];

				// Create major divs
				double step = (m_dMaximum - m_dMinimum) / m_iGridDivCount;

				// First and last elements
				ticks[0] = m_dMinimum;
				// Intermediate
				for (int i = 1; i < m_iGridDivCount; i++)
					ticks[i] = m_dMinimum + i * step;
				// End
				ticks[m_iGridDivCount] = m_dMaximum;

				return ticks;
			}
			else
				return QIE();
			
		}

		/// <summary>
		/// Projects and converts cursor ray to axis value.
		/// </summary>
		/// <param name="ray"></param>
		/// <returns></returns>
		internal double RayToValue(Ray ray)
		{
			Vector3 encoutered3D;
			if (ray.Intersects(ref m_fullAxisBounds, out encoutered3D))
			{
				// Convert cursor position to world position.
				if (m_dimension == AxisDimension3D.X)
					return WorldCoordToValue(encoutered3D.X, O.RB.m_dimensions.m_fX);

				else if (m_dimension == AxisDimension3D.Y)
					return WorldCoordToValue(encoutered3D.Y, O.RB.m_dimensions.m_fY);

				else if (m_dimension == AxisDimension3D.Z)
					return WorldCoordToValue(encoutered3D.Z, O.RB.m_dimensions.m_fZ);
			}

			return double.NaN;
		}

		/// <summary>
		/// Projects and converts cursor ray to axis 3D world coordinate.
		/// </summary>
		/// <param name="ray"></param>
		/// <returns></returns>
		internal float RayToWorldCoord(Ray ray)
		{
			Vector3 encoutered3D;
			if (ray.Intersects(ref m_fullAxisBounds, out encoutered3D))
			{
				if (m_dimension == AxisDimension3D.X)
					return encoutered3D.X;

				else if (m_dimension == AxisDimension3D.Y)
					return encoutered3D.Y;

				else if (m_dimension == AxisDimension3D.Z)
					return encoutered3D.Z;
			}

			// Not hit
			return float.NaN;
		}

		/// <summary>
		/// Finds custom axis tick.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal int FindCustomTickIndex(double value)
		{
			// Find custom
			if (m_listCustomAxisTicks != null && 0 < m_listCustomAxisTicks.Count)
			{
				for (int index = 0; index < m_listCustomAxisTicks.Count; index++)
				{
					// Matching uses exact floating point equality, so a value computed by
					// arithmetic may not find its tick.
					if (m_listCustomAxisTicks[index].m_dValue == value)
						return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Ensures that the visual object is prepared for rendering - atleast managed data.
		/// </summary>
		/// <param name="renderEngine">Rendering engine.</param>
		internal override bool YEC(JE renderEngine)
		{
			// Invoke base class method.
			bool changed = base.YEC(renderEngine);

			if (m_textDrawItems == null)
				m_textDrawItems = new List<BatchTextDrawItem>();

			// Prepare material
			if (m_material != null)
				changed |= m_material.YEC(this);

			// Prepare title
			if (m_title != null)
				changed |= m_title.YEC(this);

			// Prepare units
			if (m_units != null)
				changed |= m_units.YEC(this);

			// Prepare axis drag nibs
			if (m_axisDragNib != null)
				changed |= m_axisDragNib.YEC(this);

			return changed;
		}

		/// <param name="sender"></param>
		/// <param name="owner"></param>
		/// <param name="flags"></param>
		/// <param name="reason"></param>
		internal override void WEC(object sender, object owner, uint flags, string reason)
		{
			// Invalidate render data
			QEC();

			// Inform parent
			base.WEC(this, owner, flags, reason);
		}

		#region Public Properties

		/// <summary>
		/// Gets view.
		/// </summary>
		[Browsable(false)]
		[Description("Owner view.")]
		public View3DBase OwnerView
		{
			get
			{
				return M as Views.View3D.View3DBase;
			}
		}

		/// <summary>
		/// Axis alignment in the corner of the chart 3D space.
		/// Axis can be alignment to the outside or inside (or both) of the chart 3D space.
		/// </summary>
		[DefaultValue(AxisAlignment3D.Outside)]
		[Description("Alignment in the corner of 3D chart space.")]
		public AxisAlignment3D CornerAlignment
		{
			get { return m_alignment; }
			set
			{
				m_alignment = value;

				// Invalidate
				QEC();

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Title for the axis.
		/// </summary>
		[Description("Axis title.")]
		public AxisTitle3D Title
		{
			get { return m_title; }
			set
			{
				SetTitle(value);

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Axis units.
		/// </summary>
		[Description("Axis units.")]
		public AxisTitle3D Units
		{
			get { return m_units; }
			set
			{
				SetUnits(value);

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Sets whether the axis is reversed. If the axis is reversed, the minimum
		/// value is displayed at the higher end of the axis and the maximum value
		/// is displayed at the lower end of the axis.
		/// </summary>
		[Description("Set true if you want to have low values higher and the high values lower on the graph.")]
		[DefaultValue(false)]
		public bool Reversed
		{
			get { return m_bReversed; }
			set
			{
				m_bReversed = value;

				// Inform parent
				WEC(this, this, 2048U, "");
			}
		}

		/// <summary>
		/// Material for axis.
		/// </summary>
		[Description("Axis material.")]
		public Material3D Material
		{
			get { return m_material; }
			set
			{
				SetMaterial(value);

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Axis drag nip appearance.
		/// </summary>
		[Description("Scale nib appearance.")]
		public AxisDragNib3D ScaleNibs
		{
			get { return m_axisDragNib; }
			set
			{
				SetScaleNibs(value);

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Determines can we scale current axis drag with mouse.
		/// </summary>
		[Description("Enable axis min and max values adjustment by mouse.")]
		[DefaultValue(true)]
		public bool MouseScaling
		{
			get { return m_bAllowMouseScaling; }
			set
			{
				m_bAllowMouseScaling = value;

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Determines can we scroll current axis drag with mouse.
		/// </summary>
		[Description("Enable axis scrolling with mouse by mouse.")]
		[DefaultValue(true)]
		public bool MouseScrolling
		{
			get { return m_bAllowMouseScrolling; }
			set
			{
				m_bAllowMouseScrolling = value;

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		/// <summary>
		/// Gets or sets the label's sensitivity to the axis tick marks.
		/// Higher the value, further away from the ticks the label will stick to. 
		/// </summary>
		[DefaultValue(DefaultGap)]
		[Description("Gap between labels and ticks. Value is in world coordinate values.")]
		public float LabelTicksGap
		{
			get { return m_fLabelTickGap; }
			set
			{
				// Negative gaps are clamped to 0.
				if (value >= 0)
				{
					m_fLabelTickGap = value;
				}
				else
				{
					m_fLabelTickGap = 0;
				}
				WEC(this, this, 2U, "");
			}
		}

		/// <summary>
		/// When dragging axis with mouse it will snap to major divisions (axisMajorTicks).
		/// </summary>
		[DefaultValue(false)]
		[Description("Enable axis scrolling or scaling with mouse snaps to divisions.")]
		public bool MouseDragSnapToDiv
		{
			get { return m_bMouseDragSnapToDiv; }
			set
			{
				m_bMouseDragSnapToDiv = value;

				// Major marks must be adjusted with major marks, disables store major mark count
				if (m_bMouseDragSnapToDiv)
					KeepDivCountOnRangeChange = false;

				// Inform parent
				WEC(this, this, 0U, "");
			}
		}

		#endregion

		/// <summary>
		/// Sets default values for the axis.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			m_axisColor = DefaultColors.YAxis;
			m_dAxisThickness = 0.5;
			m_alignment = AxisAlignment3D.Outside;
			m_dMinimum = 0;
			m_dMaximum = 100;
			m_fLabelTickGap = DefaultGap;
			CreateMaterial();
			CreateTitle();
			CreateUnits();
			CreateDragNib();
			m_textDrawItems = new List<BatchTextDrawItem>();
		}

		/// <summary>
		/// Part of the axis under the mouse.
		/// </summary>
		internal enum AxisPart3D
		{
			None = 0,
			Body = 1,
			Outer = 2,
			Inner = 3,
		}

		/// <summary>
		/// Mouse drag state of the axis.
		/// </summary>
		internal enum AxisDragState3D
		{
			None = 0,
			BodyClicked = 1,
			OuterClicked = 2,
			InnerClicked = 3,
		}

		#region Conversions and ticks under the names the 3D view's files use
		/// <summary>A mouse event with the mouse's world ray (ProcessMouseEvent with a hit test).</summary>
		internal override bool HandleMouseEvent(MouseEventArgs e, MouseEventType type, Ray ray, MouseCoordinateSpace space)
		{
			return ProcessMouseEvent(e, type, ray, MB.F);
		}

		/// <summary>The value's logarithm in the axis's base (calculateAxisLogarithmicValue).</summary>
		internal double SIE(double value)
		{
			return calculateAxisLogarithmicValue(value);
		}

		/// <summary>The major ticks of the log scale (createLogAxisDiv).</summary>
		internal double[] QIE()
		{
			return createLogAxisDiv();
		}

		/// <summary>
		/// Tick values at the multiples of the interval within the range; format gets the labels' format (the time
		/// format for time and date axes, the number format otherwise).
		/// </summary>
		internal double[] TIE(double interval, double min, double max, out string format)
		{
			List<double> ticks = new List<double>();
			if (interval > 0)
			{
				double first = Math.Ceiling(min / interval) * interval;
				for (int i = 0; first + i * interval <= max + m_cdDIT && i < 10000; i++)
					ticks.Add(first + i * interval);
			}
			format = (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime) ? GetDateTimeFormat(interval) : m_strLabelsNumberFormat;
			return ticks.ToArray();
		}

		/// <summary>Major tick values set from outside in place of the computed ones (null: computed).</summary>
		[NonSerialized]
		internal double[] SVB;

		// Written for this build from their callers: files of several builds name the value <-> world coordinate
		// mapping (ValueToWorldCoord / WorldCoordToValue, between -scale/2 and scale/2 along the axis) differently.

		/// <summary>Value to world coordinate (the view's walls, models and annotations call it so).</summary>
		internal float VauleToDisplayCoord3d(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float transformCoordFromAxisToWorldPos(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float GetLogicalToPhysicalCoordinate(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float UHE(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float GetDimensionValueLog(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float MapValueY(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal float ValueToCoordinate(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal double ValueToCoordRelative(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		internal double CoordToValueRelative(double worldCoord, double worldScale)
		{
			return WorldCoordToValue(worldCoord, worldScale);
		}

		/// <summary>Value (graph coordinate) to world (physical) coordinate.</summary>
		internal double ConvertGraphRangeCoordinateToPhysicalCoordinate(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		/// <summary>World (physical) coordinate to value (graph coordinate).</summary>
		internal double ConvertPhysicalRangeCoordinateToGraphCoordinate(double worldCoord, double worldScale)
		{
			return WorldCoordToValue(worldCoord, worldScale);
		}

		/// <summary>Value to the scene coordinate in which the annotations are dragged.</summary>
		internal float CoordToZeroTo1Range(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		/// <summary>Scene coordinate in which the annotations are dragged back to a value.</summary>
		internal double ZeroTo1RangeToCoord(double worldCoord, double worldScale)
		{
			return WorldCoordToValue(worldCoord, worldScale);
		}

		/// <summary>A value in data space to the world coordinate (the bar series' name for it).</summary>
		internal double UnscaleDistanceToWorldCoordinate(double value, double worldScale)
		{
			return ValueToWorldCoord(value, worldScale);
		}

		/// <summary>The range was written to the fields directly: the axis' draw data (ticks, labels) follows it on the next frame.</summary>
		internal void ResetScalingInversingRelatedValues()
		{
			AxisNeedsUpdate = true;
			m_bRenderDataDirty = true;
		}

		/// <summary>The minimum on the axis's own scale (its logarithm on a logarithmic axis).</summary>
		internal double m_dAxisMinValueInternal
		{
			get { return m_scaleType == ScaleType.Linear ? m_dMinimum : calculateAxisLogarithmicValue(m_dMinimum); }
		}

		/// <summary>The maximum on the axis's own scale (its logarithm on a logarithmic axis).</summary>
		internal double m_dAxisMaxValueInternal
		{
			get { return m_scaleType == ScaleType.Linear ? m_dMaximum : calculateAxisLogarithmicValue(m_dMaximum); }
		}

		/// <summary>Values of the minor ticks, kept beside the major ones (m_tickValues).</summary>
		[NonSerialized]
		internal double[] m_minorTickValues;

		/// <summary>The custom ticks, under the name the walls search them by.</summary>
		internal List<CustomAxisTick> m_customTickValues
		{
			get { return m_listCustomAxisTicks; }
		}

		/// <summary>The major tick values, under the names the walls read them by.</summary>
		internal double[] m_majorTickValues
		{
			get { return m_tickValues; }
			set { m_tickValues = value; }
		}

		internal double[] VerticesMajor
		{
			get { return m_tickValues; }
		}

		internal double[] m_ticksMajorRenderingArray
		{
			get { return m_tickValues; }
		}

		/// <summary>
		/// The mouse state of the axis's two end handles and whether the mouse is outside the axis (the view resets
		/// them when the mouse leaves the axis; written for this build from that caller).
		/// </summary>
		internal enum Side1HandleState
		{
			Normal
		}

		internal enum Side2HandleState
		{
			Normal
		}

		[NonSerialized]
		internal Side1HandleState m_side1HandleState;
		[NonSerialized]
		internal Side2HandleState m_side2HandleState;
		[NonSerialized]
		internal bool mouse_outside = true;

		/// <summary>
		/// The walls' grid strip parity along the axis: whether the first strip starts on the axis's tick step (from
		/// the walls' last measurement), and that step (T).
		/// </summary>
		[NonSerialized]
		internal bool IsTsAlignedToVisibleAxis;
		[NonSerialized]
		internal double T;

		internal double[] VerticesMinor
		{
			get { return m_minorTickValues; }
		}

		/// <summary>The custom ticks, under the name the walls read them by.</summary>
		internal List<CustomAxisTick> m_ticksCustom
		{
			get { return m_listCustomAxisTicks; }
		}
		#endregion
		#region What the chart draws for the axis, written for this build from the chart's drawing code
		/// <summary>Parts of the axis that are highlighted.</summary>
		internal enum HighlightPart
		{
			None = 0,
			Body = 1,
			Nib1 = 2,
			Nib2 = 3,
		}

		/// <summary>Parts of the axis's drag nibs under the mouse.</summary>
		internal enum NibHighlightPart
		{
			None = 0,
			Body = 1,
			Nib1 = 2,
			Nib2 = 3,
		}

		[NonSerialized]
		internal HighlightPart m_Highlight = HighlightPart.None;
		[NonSerialized]
		internal NibHighlightPart m_NibHighlight = NibHighlightPart.None;

		/// <summary>The axis's body and nib geometry must be built again.</summary>
		[NonSerialized]
		internal bool AxisNeedsUpdate = true;

		/// <summary>Draw data of the axis body, its two nibs and its major and minor ticks.</summary>
		[NonSerialized]
		internal DrawData m_axisBodyDrawData;
		[NonSerialized]
		internal DrawData m_axisNibDrawData1;
		[NonSerialized]
		internal DrawData m_axisNibDrawData2;
		[NonSerialized]
		internal DrawData m_axisMajorTicksDrawData;
		[NonSerialized]
		internal DrawData m_axisMinorTicksDrawData;

		/// <summary>Text items of the title and units (and their shadows), and of the labels.</summary>
		[NonSerialized]
		internal BatchTextDrawItem m_axisTitle1DrawItem;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_title1ShadowDrawItem;
		[NonSerialized]
		internal BatchTextDrawItem m_units1DrawItem;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_units1ShadowDrawItem;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_labelDrawItems = new List<BatchTextDrawItem>();

		/// <summary>Values of the major and minor divisions as last drawn.</summary>
		[NonSerialized]
		internal double[] m_divTickPositions;
		[NonSerialized]
		internal double[] m_subDivTickPositions;

		/// <summary>Boxes of the nibs for the mouse, under the names the frame places them by: the minimum end's nib
		/// (HitTest's Outer) and the maximum end's (Inner).</summary>
		internal BoundingBox m_bboxBoundingBoxMouseNib
		{
			get { return m_outerNibBounds; }
			set { m_outerNibBounds = value; }
		}
		internal BoundingBox m_bboxMouseNibEnd1BoundingBox
		{
			get { return m_innerNibBounds; }
			set { m_innerNibBounds = value; }
		}

		/// <summary>The custom ticks, under the name the chart draws them by.</summary>
		internal List<CustomAxisTick> m_customTicks
		{
			get { return m_listCustomAxisTicks; }
		}

		/// <summary>The axis's location or orientation changed: its body, nibs and labels are placed again.</summary>
		internal void UpdateAxisPlacement()
		{
			AxisNeedsUpdate = true;
			m_bRenderDataDirty = true;
		}

		/// <summary>A property of the axis changed: its rendering data is built again before the change is reported.</summary>
		internal void SendPropChangedEvent()
		{
			AxisNeedsUpdate = true;
			m_bRenderDataDirty = true;
		}

		/// <summary>A tick value to its distance along the axis of the given length.</summary>
		internal float ConvertUTickToScreenCoordinate(double value, double axisLength)
		{
			return ValueToWorldCoord(value, axisLength);
		}
		#endregion
	}
}
