/*
 * Lets an XY chart axis be dragged with the mouse to change its range, and lets two-finger touches
 * zoom it. IsMouseOver records which part of the axis is under the pointer in FM. LOB reads FM to
 * start one of three drags, tracked in PE: moving the minimum end, moving the maximum end, or
 * scrolling the whole range. Each drag measures pixels from the pointer position and range saved
 * when the drag began, not from the previous move, so small steps do not add up rounding error.
 * Dependency-property change callbacks copy each setting into an m_ field, and the mouse code
 * reads those fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Arction.Wpf.Charting.Axes
{
	/// <summary>
	/// Axis base class for XY view.
	/// </summary>
	[Serializable]
	[Description("Axis base class for XY view.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class AxisXYBase : AxisBase
	{
		/// <summary>
		/// Which part of the axis the pointer is over, kept in FM. IsMouseOver sets C inside HM and
		/// F inside IM, and LOB treats these as the minimum and maximum nib. It sets B on the axis
		/// line area GM or on a PPB hit, and A when none of these is hit.
		/// </summary>
		internal enum NB
		{
			A = 0,
			B = 1,
			C = 2,
			F = 3,
		}

		/// <summary>
		/// Result of the last IsMouseOver call; LOB compares it before and after to notice a change
		/// of the hovered part.
		/// </summary>
		[NonSerialized]
		internal NB FM;

		/// <summary>
		/// The drag in progress, kept in PE. LOB sets C or F when a left press lands on the
		/// matching nib part, B when a press on the axis line starts a scroll, and A once the
		/// buttons are released or a click arrives.
		/// </summary>
		internal enum OB
		{
			A = 0,
			B = 1,
			C = 2,
			F = 3,
		}

		[NonSerialized]
		internal OB PE;


		/// <summary>
		/// Pointer position when the nib drag began; each later move is measured from here, not
		/// from the previous move.
		/// </summary>
		[NonSerialized]
		private int m_iNibDragStartX;


		[NonSerialized]
		private int m_iNibDragStartY;


		/// <summary>
		/// Last pixel offset of a logarithmic scroll that mapped to finite values. When the current
		/// offset maps to infinity, that offset is used again so the range stays finite.
		/// </summary>
		[NonSerialized]
		internal int TM = 2147483647;


		/// <summary>
		/// Minimum saved by PCC; kept while WM is true.
		/// </summary>
		[NonSerialized]
		internal double UM;


		/// <summary>
		/// Maximum saved by PCC together with UM.
		/// </summary>
		[NonSerialized]
		internal double VM;


		[NonSerialized]
		internal double SM = double.NaN;


		/// <summary>
		/// True while PCC's saved range is held; QCC clears it so the next PCC takes a fresh one.
		/// </summary>
		[NonSerialized]
		internal bool WM;


		[NonSerialized]
		internal bool XM;


		/// <summary>
		/// Pointer position and range when an axis-line scroll began; every move sets the range
		/// from these start values plus the total offset.
		/// </summary>
		[NonSerialized]
		private int m_iScrollStartX;


		[NonSerialized]
		private int m_iScrollStartY;


		/// <summary>
		/// Value change for one pixel, saved when the nib drag begins and multiplied by the pixel
		/// delta on a linear scale.
		/// </summary>
		[NonSerialized]
		private double m_dNibValuePerPixel;


		[NonSerialized]
		private double m_dScrollValuePerPixel;


		/// <summary>
		/// Axis range when the nib drag began; the dragged end becomes this start value plus the
		/// delta.
		/// </summary>
		[NonSerialized]
		private double m_dNibDragStartMinimum;


		[NonSerialized]
		private double m_dNibDragStartMaximum;


		[NonSerialized]
		private double m_dScrollStartMinimum;


		[NonSerialized]
		private double m_dScrollStartMaximum;


		/// <summary>
		/// UC and TC saved when the nib drag began. A logarithmic Y drag puts them back for a
		/// moment so HAD maps pixels the way the axis was laid out when the drag began.
		/// </summary>
		[NonSerialized]
		private double m_dNibDragStartScaleValue1;


		[NonSerialized]
		private double m_dNibDragStartScaleValue2;


		/// <summary>
		/// Pixel positions of the minimum and maximum when the nib drag began; logarithmic drags
		/// add the pointer delta to these and map back to a value.
		/// </summary>
		[NonSerialized]
		private float m_fNibDragStartMinimumCoord;


		[NonSerialized]
		private float m_fNibDragStartMaximumCoord;


		/// <summary>
		/// Hit area of the axis line; LCC tests it with one pixel of slack on each side.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF GM = default(System.Drawing.RectangleF);


		/// <summary>
		/// Hit area that IsMouseOver reports as part C, the minimum nib.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF HM = default(System.Drawing.RectangleF);


		/// <summary>
		/// Hit area that IsMouseOver reports as part F, the maximum nib.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF IM = default(System.Drawing.RectangleF);


		/// <summary>
		/// Area that GetActiveAxisArea returns, cut to whole pixels.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF JM = default(System.Drawing.RectangleF);

		/// <summary>
		/// The m_ fields below hold copies of the dependency properties. The change callbacks keep
		/// them in step, and the mouse code reads them directly.
		/// </summary>
		internal bool m_bMouseDragSnapToDiv;

		internal AxisDragNib m_scaleNib;

		internal double m_dRangeRevertMinimum;

		internal bool m_bReversed;

		/// <summary>
		/// Copy of GridStripColor as a System.Drawing colour; GridStripColorChanged overwrites it
		/// whenever the colour differs.
		/// </summary>
		internal System.Drawing.Color m_colorGrid = System.Drawing.Color.FromArgb(15, Arction.Wpf.Charting.DefaultColors.YB);

		internal double m_dZoomOrigin;

		/// <summary>
		/// Cursors SetProperCursor shows over or while dragging a nib, and over or while scrolling
		/// the axis line.
		/// </summary>
		protected Cursor m_cursorNibScaleDrag = Cursors.SizeNS;

		protected Cursor m_cursorAxisScroll = Cursors.Hand;


		internal bool m_bAllowMouseScaling = true;


		internal bool m_bAllowMouseScrolling = true;


		internal bool m_bAllowSeriesDragDrop = true;


		internal bool m_bRevertEnabled = true;


		/// <summary>
		/// Matches the RangeRevertMaximum property default of 100, so the copy agrees before any
		/// change callback runs.
		/// </summary>
		internal double m_dRangeRevertMaximum = 100d;


		internal bool m_bZoomingEnabled = true;


		internal bool m_bPanningEnabled = true;


		[NonSerialized]
		internal bool SD = true;


		/// <summary>
		/// Gets owner view.
		/// </summary>
		[Description("Gets owner view.")]
		[Browsable(false)]
		public Arction.Wpf.Charting.Views.ViewXY.ViewXY OwnerView
		{
			get
			{
				// A is cast with as, so this is null when the owner is not a ViewXY.
				return this.A as Arction.Wpf.Charting.Views.ViewXY.ViewXY;
			}
		}


		/// <summary>
		/// Gets or sets if axis min and max values can be adjusted by mouse.
		///             Draws scale nibs in the ends of the axis.
		///             This is a dependency property.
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
				SetValue(MouseScalingProperty, value);
			}
		}

		/// <summary>
		/// Each property below is registered with a callback that compares the new value to the m_
		/// copy. The callback writes the copy only when it differs, and several then call FQB.
		/// </summary>
		public static readonly DependencyProperty MouseScalingProperty = DependencyProperty.Register(global::A.DK.B(3229), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, MouseScalingChanged));


		/// <summary>
		/// Gets or sets if axis scrolling is allowed by mouse. Drag from axis line.
		///             This is a dependency property.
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
				SetValue(MouseScrollingProperty, value);
			}
		}

		public static readonly DependencyProperty MouseScrollingProperty = DependencyProperty.Register(global::A.DK.B(3254), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, MouseScrollingChanged));


		/// <summary>
		/// Gets or sets if axis scrolling or scaling with mouse snaps to divisions.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets if axis scrolling or scaling with mouse snaps to divisions. This is a dependency property.")]
		[DefaultValue(false)]
		public bool MouseDragSnapToDiv
		{
			get
			{
				return (bool)GetValue(MouseDragSnapToDivProperty);
			}
			set
			{
				SetValue(MouseDragSnapToDivProperty, value);
			}
		}

		public static readonly DependencyProperty MouseDragSnapToDivProperty = DependencyProperty.Register(global::A.DK.B(14550), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(false, MouseDragSnapToDivChanged));


		/// <summary>
		/// Allow series to be moved to this axis.
		///             This is a dependency property.
		/// </summary>
		[Description("Allow series to be moved to this axis. This is a dependency property.")]
		[DefaultValue(true)]
		public bool AllowSeriesDragDrop
		{
			get
			{
				return (bool)GetValue(AllowSeriesDragDropProperty);
			}
			set
			{
				SetValue(AllowSeriesDragDropProperty, value);
			}
		}

		public static readonly DependencyProperty AllowSeriesDragDropProperty = DependencyProperty.Register(global::A.DK.B(14603), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, AllowSeriesDragDropChanged));


		/// <summary>
		/// Gets or sets scale nib appearance.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets scale nib appearance. This is a dependency property.")]
		public AxisDragNib ScaleNibs
		{
			get
			{
				return (AxisDragNib)GetValue(ScaleNibsProperty);
			}
			set
			{
				SetValue(ScaleNibsProperty, value);
			}
		}

		/// <summary>
		/// Defaults to null. The nib is built by CreateScaleNib, and setting the property back to
		/// null makes ScaleNibsChanged build a new one.
		/// </summary>
		public static readonly DependencyProperty ScaleNibsProperty = DependencyProperty.Register(global::A.DK.B(3210), typeof(AxisDragNib), typeof(AxisXYBase), new PropertyMetadata(null, ScaleNibsChanged));


		/// <summary>
		/// Gets or sets range revert state. Disable this if you don't want the RangeRevert
		///             operation to effect this axis.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets range revert state. Disable this if you don't want the RangeRevert operation to effect this axis. This is a dependency property.")]
		[DefaultValue(true)]
		public bool RangeRevertEnabled
		{
			get
			{
				return (bool)GetValue(RangeRevertEnabledProperty);
			}
			set
			{
				SetValue(RangeRevertEnabledProperty, value);
			}
		}

		public static readonly DependencyProperty RangeRevertEnabledProperty = DependencyProperty.Register(global::A.DK.B(14642), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, RangeRevertEnabledChanged));


		/// <summary>
		/// Gets or sets range revert minimum. Sets axis Minimum to this value when
		///             Range revert operation is applied with mouse, or called by code.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets range revert minimum. Sets axis Minimum to this value when Range revert operation is applied with mouse, or called by code. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RangeRevertMinimum
		{
			get
			{
				return (double)GetValue(RangeRevertMinimumProperty);
			}
			set
			{
				SetValue(RangeRevertMinimumProperty, value);
			}
		}

		/// <summary>
		/// The revert range is kept as two plain properties here; StoreRangeRevertValues sets both
		/// in order.
		/// </summary>
		public static readonly DependencyProperty RangeRevertMinimumProperty = DependencyProperty.Register(global::A.DK.B(14679), typeof(double), typeof(AxisXYBase), new PropertyMetadata(0.0, RangeRevertMinimumChanged));


		/// <summary>
		/// Gets or sets range revert maximum. Sets axis Maximum to this value when
		///             Range revert operation is applied with mouse, or called by code.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets range revert maximum. Sets axis Maximum to this value when Range revert operation is applied with mouse, or called by code. This is a dependency property.")]
		[DefaultValue(typeof(double), "100")]
		public double RangeRevertMaximum
		{
			get
			{
				return (double)GetValue(RangeRevertMaximumProperty);
			}
			set
			{
				SetValue(RangeRevertMaximumProperty, value);
			}
		}

		public static readonly DependencyProperty RangeRevertMaximumProperty = DependencyProperty.Register(global::A.DK.B(14716), typeof(double), typeof(AxisXYBase), new PropertyMetadata(100.0, RangeRevertMaximumChanged));


		/// <summary>
		/// Gets or sets axis reversed. Set true if you want to have low values
		///             higher and the high values lower on the graph.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets axis reversed. Set true if you want to have low values higher and the high values lower on the graph. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Reversed
		{
			get
			{
				return (bool)GetValue(ReversedProperty);
			}
			set
			{
				SetValue(ReversedProperty, value);
			}
		}

		public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register(global::A.DK.B(3176), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(false, ReversedChanged));


		/// <summary>
		/// Gets or sets grid strip color.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets grid strip color. This is a dependency property.")]
		public Color GridStripColor
		{
			get
			{
				return (Color)GetValue(GridStripColorProperty);
			}
			set
			{
				SetValue(GridStripColorProperty, value);
			}
		}

		public static readonly DependencyProperty GridStripColorProperty = DependencyProperty.Register(global::A.DK.B(14753), typeof(Color), typeof(AxisXYBase), new PropertyMetadata(Colors.DarkOrange, GridStripColorChanged));


		/// <summary>
		/// Gets or sets if zooming is enabled.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets if zooming is enabled. This is a dependency property.")]
		[DefaultValue(true)]
		public bool ZoomingEnabled
		{
			get
			{
				return (bool)GetValue(ZoomingEnabledProperty);
			}
			set
			{
				SetValue(ZoomingEnabledProperty, value);
			}
		}

		public static readonly DependencyProperty ZoomingEnabledProperty = DependencyProperty.Register(global::A.DK.B(14782), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, ZoomingEnabledChanged));


		/// <summary>
		/// Gets or sets if panning is enabled.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets if panning is enabled. This is a dependency property.")]
		[DefaultValue(true)]
		public bool PanningEnabled
		{
			get
			{
				return (bool)GetValue(PanningEnabledProperty);
			}
			set
			{
				SetValue(PanningEnabledProperty, value);
			}
		}

		public static readonly DependencyProperty PanningEnabledProperty = DependencyProperty.Register(global::A.DK.B(14811), typeof(bool), typeof(AxisXYBase), new PropertyMetadata(true, PanningEnabledChanged));


		/// <summary>
		/// Gets or sets zoom origin.
		///             This is a dependency property.
		/// </summary>
		[Description("Gets or sets zoom origin. This is a dependency property.")]
		[DefaultValue(0d)]
		public double ZoomOrigin
		{
			get
			{
				return (double)GetValue(ZoomOriginProperty);
			}
			set
			{
				SetValue(ZoomOriginProperty, value);
			}
		}

		public static readonly DependencyProperty ZoomOriginProperty = DependencyProperty.Register(global::A.DK.B(14840), typeof(double), typeof(AxisXYBase), new PropertyMetadata(0.0, ZoomOriginChanged));



		internal AxisXYBase()
		{
		}


		internal AxisXYBase(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner)
				: base(owner)
		{
			// The value type is set on the field and pushed to the property, so both start out as
			// Number.
			m_valueType = AxisValueType.Number;
			SetCurrentValue(ValueTypeProperty, m_valueType);
		}


		internal AxisXYBase(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, bool createSubNodes)
				: base(owner)
		{
			// Sets XM, then Construct builds the base sub-nodes and the scale nib.
			XM = true;
			Construct();
		}


		/// <summary>
		/// Assigns the field before SetCurrentValue. When ScaleNibsChanged then runs, it finds the
		/// field already equal to the new value and does nothing, which avoids building a second
		/// nib.
		/// </summary>
		protected virtual void CreateScaleNib()
		{
			m_scaleNib = new AxisDragNib(this);
			SetCurrentValue(ScaleNibsProperty, m_scaleNib);
		}


		/// <summary>
		/// Inclusive test against GM grown by one pixel on each side. Example: with GM at X 10 and
		/// width 5, x from 9 to 16 hits.
		/// </summary>
		internal bool LCC(int x, int y)
		{
			if (x >= GM.X - 1f && x <= GM.Right + 1f && y >= GM.Y - 1f && y <= GM.Bottom + 1f)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Whole-pixel copy of JM, with the fractions cut off by the int casts. IsEmpty is set only
		/// when both width and height are 0, so a zero-width area with some height is not empty.
		/// </summary>
		public RectangleXY GetActiveAxisArea()
		{
			RectangleXY result = default(RectangleXY);
			result.X = (int)JM.X;
			result.Y = (int)JM.Y;
			result.Width = (int)JM.Width;
			result.Height = (int)JM.Height;
			result.IsEmpty = (result.Width == 0 && result.Height == 0);
			return result;
		}


		/// <summary>
		/// Checks if mouse is over axis.
		///             </summary>
		public override bool IsMouseOver(int x, int y)
		{
			// Reset first, so a miss leaves FM at A and the method returns false.
			FM = AxisXYBase.NB.A;
			if (x >= HM.X && x <= HM.Right && y >= HM.Y && y <= HM.Bottom)
			{
				FM = AxisXYBase.NB.C;
			}
			else if (x >= IM.X && x <= IM.Right && y >= IM.Y && y <= IM.Bottom)
			{
				FM = AxisXYBase.NB.F;
			}
			else if (LCC(x, y))
			{
				FM = AxisXYBase.NB.B;
			}
			else if (PPB(x, y))
			{
				FM = AxisXYBase.NB.B;
			}
			return FM != AxisXYBase.NB.A;
		}


		/// <summary>
		/// No extra hit area in this class; a subclass can override it to widen what counts as the
		/// axis line for scrolling.
		/// </summary>
		internal virtual bool PPB(int x, int y)
		{
			return false;
		}


		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			base.OnDeserialized(context);
			// ZC is not serialized with the axis, so a new empty list of CustomAxisTick is put in
			// its place after deserialization.
			ZC = new System.Collections.Generic.List<CustomAxisTick>();
		}


		/// <summary>
		/// Orders the two values before storing. Example: (50, 10) stores a maximum of 50 and a
		/// minimum of 10. Both fields are set before the properties, so the change callbacks find
		/// them already matching.
		/// </summary>
		public void StoreRangeRevertValues(double minimum, double maximum)
		{
			m_dRangeRevertMaximum = Math.Max(minimum, maximum);
			m_dRangeRevertMinimum = Math.Min(minimum, maximum);
			SetCurrentValue(RangeRevertMaximumProperty, m_dRangeRevertMaximum);
			SetCurrentValue(RangeRevertMinimumProperty, m_dRangeRevertMinimum);
		}


		internal static void MouseScalingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			bool newValue = (bool)e.NewValue;
			if (axisXYBase.m_bAllowMouseScaling != newValue)
			{
				axisXYBase.m_bAllowMouseScaling = newValue;
				axisXYBase.FQB(0u);
			}
		}


		internal static void MouseScrollingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			bool newValue = (bool)e.NewValue;
			if (axisXYBase.m_bAllowMouseScrolling != newValue)
			{
				axisXYBase.m_bAllowMouseScrolling = newValue;
				axisXYBase.FQB(0u);
			}
		}


		/// <summary>
		/// Turning snapping on also turns off KeepDivCountOnRangeChange, in both the field and the
		/// property. Turning it off leaves that setting alone.
		/// </summary>
		internal static void MouseDragSnapToDivChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			bool newValue = (bool)e.NewValue;
			if (axisXYBase.m_bMouseDragSnapToDiv != newValue)
			{
				axisXYBase.m_bMouseDragSnapToDiv = newValue;
				if (axisXYBase.m_bMouseDragSnapToDiv)
				{
					axisXYBase.m_bKeepDivCount = false;
					axisXYBase.SetCurrentValue(KeepDivCountOnRangeChangeProperty, false);
				}
				axisXYBase.FQB(0u);
			}
		}


		internal static void AllowSeriesDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_bAllowSeriesDragDrop = (bool)e.NewValue;
		}


		/// <summary>
		/// The null case is handled in SetScaleNib: it replaces a null nib with a new one.
		/// </summary>
		internal static void ScaleNibsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			AxisDragNib axisDragNib = (AxisDragNib)e.NewValue;
			if (axisXYBase.m_scaleNib != axisDragNib)
			{
				axisXYBase.SetScaleNib(axisDragNib);
				axisXYBase.FQB(0u);
			}
		}


		/// <summary>
		/// A non-null nib is made to belong to this axis through SetSubNodeOwners; a null one is
		/// replaced by CreateScaleNib.
		/// </summary>
		private void SetScaleNib(AxisDragNib scaleNib)
		{
			m_scaleNib = scaleNib;
			if (m_scaleNib != null)
			{
				m_scaleNib.SetSubNodeOwners(this);
			}
			else
			{
				CreateScaleNib();
			}
		}


		internal static void RangeRevertEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_bRevertEnabled = (bool)e.NewValue;
		}


		internal static void RangeRevertMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_dRangeRevertMinimum = (double)e.NewValue;
		}


		internal static void RangeRevertMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_dRangeRevertMaximum = (double)e.NewValue;
		}


		internal static void ReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			bool newValue = (bool)e.NewValue;
			if (axisXYBase.m_bReversed != newValue)
			{
				axisXYBase.m_bReversed = newValue;
				// Same pattern as the other setters, but with its own argument to FQB.
				axisXYBase.FQB(131200u);
			}
		}


		internal static void GridStripColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			// Converts the WPF colour to a System.Drawing colour first, so the comparison with
			// m_colorGrid is done on the same type.
			System.Drawing.Color color = ConversionRoutines.B((Color)e.NewValue);
			if (axisXYBase.m_colorGrid != color)
			{
				axisXYBase.m_colorGrid = color;
				axisXYBase.FQB(0u);
			}
		}


		internal static void ZoomingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_bZoomingEnabled = (bool)e.NewValue;
		}


		internal static void PanningEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_bPanningEnabled = (bool)e.NewValue;
		}


		internal static void ZoomOriginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisXYBase axisXYBase = (AxisXYBase)(object)d;
			axisXYBase.m_dZoomOrigin = (double)e.NewValue;
		}


		/// <summary>
		/// Handles one mouse event for the axis: starting, continuing and ending nib drags and
		/// axis-line scrolls, then updating K and the cursor. It returns true when the range or the
		/// hovered part changed (M), or when K differs from L.
		/// </summary>
		internal override bool LOB(MouseEventArgs mouseArgs, MouseEventType eventType, global::A.HI hitInfo, bool skipCursorUpdate, bool option)
		{
			// A hidden axis, one with mouse interaction off, or one not placed in an XY chart
			// handles nothing.
			if (!m_bVisible || !m_bMouseInteraction || (this.B == null) || (this.B.m_viewXY == null))
			{
				return false;
			}
			// Saved before base.LOB so the end of the method can tell whether the hovered part
			// changed.
			AxisXYBase.NB previousMouseOverPart = FM;
			base.LOB(mouseArgs, eventType, hitInfo, skipCursorUpdate, option);
			Arction.Wpf.Charting.Views.ViewXY.ViewXY viewXY = this.B.m_viewXY;
			bool leftPressed = mouseArgs.LeftButton == MouseButtonState.Pressed;
			bool rightPressed = mouseArgs.RightButton == MouseButtonState.Pressed;
			bool scalingAllowed = MCC(viewXY);
			// Every left press records the drag start values while scaling is allowed. Only a
			// press on part C or F starts a nib drag, and it returns at once.
			if (eventType == MouseEventType.Down && leftPressed && scalingAllowed)
			{
				BeginNibDrag(viewXY);
				if (FM == AxisXYBase.NB.C)
				{
					PE = AxisXYBase.OB.C;
					return true;
				}
				if (FM == AxisXYBase.NB.F)
				{
					PE = AxisXYBase.OB.F;
					return true;
				}
			}
			// A click or double click ends any drag and returns before the state handling below.
			if (eventType == MouseEventType.Clicked || eventType == MouseEventType.DoubleClicked)
			{
				PE = AxisXYBase.OB.A;
				return true;
			}
			// Nib drag in progress: the dragged end is the start value plus the pixel distance
			// from the start point turned into a value.
			if (PE == AxisXYBase.OB.C || PE == AxisXYBase.OB.F)
			{
				K = MouseItemBase.ObjectMouseState.Drag;
				int deltaX;
				int deltaY;
				// When the nib is reversed, both deltas change sign. Otherwise, moving up on Y or
				// right on X gives a positive delta.
				if (m_scaleNib.m_bReversed)
				{
					deltaX = m_iNibDragStartX - m_iMouseX;
					deltaY = m_iMouseY - m_iNibDragStartY;
				}
				else
				{
					deltaX = m_iMouseX - m_iNibDragStartX;
					deltaY = m_iNibDragStartY - m_iMouseY;
				}
				double valueDelta = 0.0;
				// Example for a linear Y axis: start range 0 to 100, 0.5 per pixel, pointer moved
				// up 20 pixels. deltaY is 20 and valueDelta is 10, so the minimum nib gives 10.
				// That is accepted only if it stays below the maximum.
				if (m_scaleType == Arction.Wpf.Charting.ScaleType.Linear)
				{
					if (this is AxisY)
					{
						valueDelta = m_dNibValuePerPixel * deltaY;
					}
					else if (this is AxisX)
					{
						valueDelta = m_dNibValuePerPixel * deltaX;
					}
					// With snapping on, the new end goes through RoundToNearestInterval with the
					// major division size. It is set only when it differs from the current value
					// and keeps minimum below maximum.
					if (m_bMouseDragSnapToDiv)
					{
						if (PE == AxisXYBase.OB.C)
						{
							double newMinimum = ChartTools.RoundToNearestInterval(m_dNibDragStartMinimum + valueDelta, m_dMajorDivMagnitude);
							if (newMinimum != m_dMinimum && newMinimum < m_dMaximum)
							{
								Minimum = newMinimum;
								M = true;
							}
						}
						else if (PE == AxisXYBase.OB.F)
						{
							double newMaximum = ChartTools.RoundToNearestInterval(m_dNibDragStartMaximum + valueDelta, m_dMajorDivMagnitude);
							if (newMaximum != m_dMaximum && newMaximum > m_dMinimum)
							{
								Maximum = newMaximum;
								M = true;
							}
						}
					}
					else if (PE == AxisXYBase.OB.C)
					{
						double newMinimum = m_dNibDragStartMinimum + valueDelta;
						if (m_dMinimum != newMinimum && newMinimum < m_dMaximum)
						{
							Minimum = newMinimum;
							M = true;
						}
					}
					else if (PE == AxisXYBase.OB.F)
					{
						double newMaximum = m_dNibDragStartMaximum + valueDelta;
						if (m_dMaximum != newMaximum && newMaximum > m_dMinimum)
						{
							Maximum = newMaximum;
							M = true;
						}
					}
				}
				else if (this is AxisY)
				{
					AxisY axisY = this as AxisY;
					float top = 0f;
					float height = 0f;
					float pixels = deltaY;
					axisY.GetGraphSegmentTopAndHeight(out top, out height);
					if (PE == AxisXYBase.OB.C)
					{
						// UC and TC are put back to their drag-start values only for the HAD call
						// and restored right after. Any change to the order of these steps would
						// map against the current scale instead.
						double savedScaleValue1 = UC;
						double savedScaleValue2 = TC;
						UC = m_dNibDragStartScaleValue1;
						TC = m_dNibDragStartScaleValue2;
						double newMinimum = axisY.HAD(m_fNibDragStartMinimumCoord - pixels, top, height);
						if (m_bMouseDragSnapToDiv)
						{
							newMinimum = ChartTools.F(newMinimum, m_dLogBase);
						}
						UC = savedScaleValue1;
						TC = savedScaleValue2;
						bool clamped = false;
						// Values below m_dZeroLogClamp are raised to it. If the minimum already
						// sits at or below the clamp, nothing is changed.
						if (newMinimum < m_dZeroLogClamp)
						{
							newMinimum = m_dZeroLogClamp;
							if (axisY.m_dMinimum <= m_dZeroLogClamp)
							{
								clamped = true;
							}
						}
						if (!clamped && newMinimum != m_dMinimum && newMinimum < m_dMaximum)
						{
							Minimum = newMinimum;
							M = true;
						}
					}
					else if (PE == AxisXYBase.OB.F)
					{
						double savedScaleValue1 = UC;
						double savedScaleValue2 = TC;
						UC = m_dNibDragStartScaleValue1;
						TC = m_dNibDragStartScaleValue2;
						double newMaximum = axisY.HAD(m_fNibDragStartMaximumCoord - pixels, top, height);
						if (m_bMouseDragSnapToDiv)
						{
							newMaximum = ChartTools.F(newMaximum, m_dLogBase);
						}
						UC = savedScaleValue1;
						TC = savedScaleValue2;
						if (newMaximum != m_dMaximum && newMaximum > m_dMinimum)
						{
							Maximum = newMaximum;
							M = true;
						}
					}
				}
				else if (this is AxisX)
				{
					AxisX axisX = this as AxisX;
					float pixels = deltaX;
					if (PE == AxisXYBase.OB.C)
					{
						// CoordToValue here maps against m_dMinimum and m_dMaximum, so the
						// drag-start range is put in place for the call and then restored.
						double savedMinimum = m_dMinimum;
						double savedMaximum = m_dMaximum;
						m_dMinimum = m_dNibDragStartMinimum;
						m_dMaximum = m_dNibDragStartMaximum;
						double newMinimum = 0.0;
						axisX.CoordToValue((int)(m_fNibDragStartMinimumCoord + pixels), out newMinimum, false);
						if (m_bMouseDragSnapToDiv)
						{
							newMinimum = ChartTools.F(newMinimum, m_dLogBase);
						}
						m_dMinimum = savedMinimum;
						m_dMaximum = savedMaximum;
						bool clamped = false;
						if (newMinimum < m_dZeroLogClamp)
						{
							newMinimum = m_dZeroLogClamp;
							if (axisX.m_dMinimum <= m_dZeroLogClamp)
							{
								clamped = true;
							}
						}
						if (!clamped && m_dMinimum != newMinimum && newMinimum < m_dMaximum)
						{
							// Pushes the current maximum field into its property before Minimum is
							// assigned, so both ends of the property pair hold current values.
							SetCurrentValue(MaximumProperty, m_dMaximum);
							Minimum = newMinimum;
							M = true;
						}
					}
					else if (PE == AxisXYBase.OB.F)
					{
						double savedMinimum = m_dMinimum;
						double savedMaximum = m_dMaximum;
						m_dMinimum = m_dNibDragStartMinimum;
						m_dMaximum = m_dNibDragStartMaximum;
						double newMaximum = 0.0;
						axisX.CoordToValue((int)(m_fNibDragStartMaximumCoord + pixels), out newMaximum, false);
						if (m_bMouseDragSnapToDiv)
						{
							newMaximum = ChartTools.F(newMaximum, m_dLogBase);
						}
						m_dMinimum = savedMinimum;
						m_dMaximum = savedMaximum;
						if (newMaximum != m_dMaximum && newMaximum > m_dMinimum)
						{
							SetCurrentValue(MinimumProperty, m_dMinimum);
							Maximum = newMaximum;
							M = true;
						}
					}
				}
			}
			// While a nib is hovered or dragged and no drag is running, the state is
			// IdleMouseOver.
			bool nibActive = PE == AxisXYBase.OB.C || PE == AxisXYBase.OB.F || FM == AxisXYBase.NB.C || FM == AxisXYBase.NB.F;
			if (nibActive && K != MouseItemBase.ObjectMouseState.Drag)
			{
				K = MouseItemBase.ObjectMouseState.IdleMouseOver;
			}
			// A left press on the axis line starts a scroll, unless a nib is active or scrolling
			// is turned off. The start point, range and value per pixel are saved for later moves.
			if (FM == AxisXYBase.NB.B && !nibActive && m_bAllowMouseScrolling)
			{
				if (eventType == MouseEventType.Down)
				{
					if (leftPressed)
					{
						PE = AxisXYBase.OB.B;
						m_iScrollStartX = m_iMouseX;
						m_iScrollStartY = m_iMouseY;
						m_dScrollValuePerPixel = viewXY.DED(this, 100, 100) / 100.0;
						m_dScrollStartMinimum = m_dMinimum;
						m_dScrollStartMaximum = m_dMaximum;
						return true;
					}
				}
			}
			if (PE == AxisXYBase.OB.B)
			{
				K = MouseItemBase.ObjectMouseState.Drag;
				// Offsets run from the current pointer back to the start point, so moving down or
				// right gives a negative count.
				int scrollDeltaX = m_iScrollStartX - m_iMouseX;
				int scrollDeltaY = m_iScrollStartY - m_iMouseY;
				double oldMinimum = m_dMinimum;
				double oldMaximum = m_dMaximum;
				double newMinimum = oldMinimum;
				double newMaximum = oldMaximum;
				// The range kept during a linear scroll is the current span, so the window moves
				// without changing size.
				double range = m_dMaximum - m_dMinimum;
				bool clamped = false;
				// Example for a linear Y axis at 0.5 per pixel: moving the pointer 10 pixels down
				// gives scrollDeltaY -10 and valueDelta +5, so the whole range moves up by 5. On
				// X, moving 10 pixels right moves the range down by 5.
				if (m_scaleType == Arction.Wpf.Charting.ScaleType.Linear)
				{
					double valueDelta = 0.0;
					if (this is AxisY)
					{
						valueDelta = (0.0 - m_dScrollValuePerPixel) * scrollDeltaY;
					}
					else if (this is AxisX)
					{
						valueDelta = m_dScrollValuePerPixel * scrollDeltaX;
					}
					newMinimum = m_dScrollStartMinimum + valueDelta;
					newMaximum = newMinimum + range;
				}
				else if (this is AxisY)
				{
					AxisY axisY = this as AxisY;
					float top = 0f;
					float height = 0f;
					axisY.GetGraphSegmentTopAndHeight(out top, out height);
					float minimumCoord = axisY.YFC(m_dScrollStartMinimum, top, height);
					float maximumCoord = axisY.YFC(m_dScrollStartMaximum, top, height);
					int pixels = scrollDeltaY;
					newMinimum = axisY.HAD((int)minimumCoord + (float)pixels, top, height);
					newMaximum = axisY.HAD((int)maximumCoord + (float)pixels, top, height);
					// If either end maps to infinity, the mapping is redone with the last offset
					// that gave finite values. Otherwise this offset is stored for later use.
					if (double.IsInfinity(newMaximum) || double.IsInfinity(newMinimum))
					{
						newMinimum = axisY.HAD((int)minimumCoord + (float)TM, top, height);
						newMaximum = axisY.HAD((int)maximumCoord + (float)TM, top, height);
					}
					else
					{
						TM = pixels;
					}
					// A minimum below m_dZeroLogClamp is raised to it and the maximum is mapped
					// again from its own moved pixel. No change is made if the minimum was already
					// at or below the clamp.
					if (newMinimum < m_dZeroLogClamp)
					{
						newMinimum = m_dZeroLogClamp;
						bool savedJD = axisY.JD;
						axisY.JD = false;
						float clampOffset = axisY.ValueToCoord(newMinimum) - axisY.ValueToCoord(m_dZeroLogClamp);
						axisY.JD = savedJD;
						newMaximum = axisY.HAD((int)maximumCoord + (float)pixels - clampOffset, top, height);
						if (m_dMinimum <= m_dZeroLogClamp)
						{
							clamped = true;
						}
					}
				}
				else if (this is AxisX)
				{
					AxisX axisX = this as AxisX;
					float minimumCoord = axisX.ValueToCoord(m_dScrollStartMinimum);
					float maximumCoord = axisX.ValueToCoord(m_dScrollStartMaximum);
					int pixels = scrollDeltaX;
					newMinimum = 0.0;
					newMaximum = 0.0;
					axisX.CoordToValue((int)minimumCoord + pixels, out newMinimum, false);
					axisX.CoordToValue((int)maximumCoord + pixels, out newMaximum, false);
					if (double.IsInfinity(newMaximum) || double.IsInfinity(newMinimum))
					{
						axisX.CoordToValue((int)minimumCoord + TM, out newMinimum, false);
						axisX.CoordToValue((int)maximumCoord + TM, out newMaximum, false);
					}
					else
					{
						TM = pixels;
					}
					if (newMinimum < m_dZeroLogClamp)
					{
						newMinimum = m_dZeroLogClamp;
						bool savedJD = axisX.JD;
						axisX.JD = false;
						float clampOffset = axisX.ValueToCoord(newMinimum) - axisX.ValueToCoord(m_dZeroLogClamp);
						axisX.JD = savedJD;
						axisX.CoordToValue((int)(maximumCoord + pixels - clampOffset), out newMaximum, false);
						if (m_dMinimum <= m_dZeroLogClamp)
						{
							clamped = true;
						}
					}
				}
				// The range is set only when it really changed, so a still pointer does not mark
				// M.
				if (!clamped && (newMinimum != m_dMinimum || newMaximum != m_dMaximum))
				{
					SetRange(newMinimum, newMaximum);
					M = true;
				}
				// Called on every scroll step with the range as it was before this step.
				LTB(oldMinimum, oldMaximum);
			}
			// With no button held, any drag ends. The cursor is reset only if a drag was running,
			// and the state falls back to hover or idle depending on FM.
			if (!leftPressed && !rightPressed)
			{
				if (PE != AxisXYBase.OB.A)
				{
					SetChartCursor(Arction.Wpf.Charting.MouseCursors.Default);
				}
				PE = AxisXYBase.OB.A;
				if (FM != AxisXYBase.NB.A)
				{
					K = MouseItemBase.ObjectMouseState.IdleMouseOver;
				}
				else
				{
					K = MouseItemBase.ObjectMouseState.Idle;
				}
			}
			// A button-up always ends the drag and reports Release, unless the axis was idle.
			if (eventType == MouseEventType.Up)
			{
				PE = AxisXYBase.OB.A;
				if (K != MouseItemBase.ObjectMouseState.Idle)
				{
					K = MouseItemBase.ObjectMouseState.Release;
				}
			}
			else if (eventType == MouseEventType.Clicked)
			{
				if (FM != AxisXYBase.NB.A)
				{
					K = MouseItemBase.ObjectMouseState.Selected;
				}
			}
			else if (eventType == MouseEventType.DoubleClicked && FM != AxisXYBase.NB.A)
			{
				K = MouseItemBase.ObjectMouseState.Open;
			}
			if (!skipCursorUpdate)
			{
				SetProperCursor();
			}
			// A change of the hovered part also counts as a change, so the caller hears about it.
			M |= (previousMouseOverPart != FM);
			return M || K != L;
		}


		/// <summary>
		/// Nib scaling needs MouseScaling on. When the view's aspect-ratio option is nonzero, the
		/// axis at the aspect ratio's X or Y index is left out. Example: with Y index 0 set, the
		/// first Y axis cannot be scaled by nibs, but other Y axes can.
		/// </summary>
		internal bool MCC(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
		{
			bool notAspectRatioAxis = true;
			if (this is AxisX)
			{
				notAspectRatioAxis = (view.m_listXAxes.IndexOf(this as AxisX) != view.m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex);
			}
			else if (this is AxisY)
			{
				notAspectRatioAxis = (view.m_listYAxes.IndexOf(this as AxisY) != view.m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex);
			}
			if (m_bAllowMouseScaling)
			{
				if (view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != 0)
				{
					return notAspectRatioAxis;
				}
				return true;
			}
			return false;
		}


		private void BeginNibDrag(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
		{
			m_iNibDragStartX = m_iMouseX;
			m_iNibDragStartY = m_iMouseY;
			// Value per pixel is the DED result for 100 by 100 divided by 100; on a linear scale
			// it is multiplied by the pixel delta.
			m_dNibValuePerPixel = view.DED(this, 100, 100) / 100.0;
			m_dNibDragStartMinimum = m_dMinimum;
			m_dNibDragStartMaximum = m_dMaximum;
			m_dNibDragStartScaleValue1 = UC;
			m_dNibDragStartScaleValue2 = TC;
			// Anything that is not an AxisY is cast to AxisX here; this relies on those being the
			// only two kinds.
			if (this is AxisY)
			{
				AxisY axisY = this as AxisY;
				float top = 0f;
				float height = 0f;
				axisY.GetGraphSegmentTopAndHeight(out top, out height);
				m_fNibDragStartMinimumCoord = axisY.YFC(m_dNibDragStartMinimum, top, height);
				m_fNibDragStartMaximumCoord = axisY.YFC(m_dNibDragStartMaximum, top, height);
			}
			else
			{
				AxisX axisX = this as AxisX;
				m_fNibDragStartMinimumCoord = axisX.ValueToCoord(m_dNibDragStartMinimum);
				m_fNibDragStartMaximumCoord = axisX.ValueToCoord(m_dNibDragStartMaximum);
			}
		}


		/// <summary>
		/// Collects the major tick values for the current scale type and keeps only those inside
		/// the axis range. It returns them sorted, and returns an empty array when the axis is
		/// neither AxisX nor AxisY or is not placed in a chart.
		/// </summary>
		public double[] GetMajorTicks()
		{
			System.Collections.Generic.List<double> list = new System.Collections.Generic.List<double>();
			string text = "";
			if (this is AxisX)
			{
				AxisX axisX = this as AxisX;
				if (axisX.B != null && axisX.A != null)
				{
					// The usable width is B.SZ minus the view's left and right margins.
					int graphWidth = axisX.B.SZ - axisX.B.m_viewXY.m_iMarginLeft - axisX.B.m_viewXY.m_iMarginRight;
					if (m_bAutoDivSpacing && m_scaleType == Arction.Wpf.Charting.ScaleType.Linear)
					{
						list.AddRange(axisX.AUB(graphWidth, out text, axisX.m_dMinimum, axisX.m_dMaximum));
						list = OCC(list, axisX.m_dMinimum, axisX.m_dMaximum);
						// In sweeping mode, ticks for the next page, range plus one span, are
						// added too. Example: range 0 to 10 also collects ticks from 10 to 20, so
						// a value at 10 can appear twice.
						if (axisX.m_enumScrollMode == Arction.Wpf.Charting.XAxisScrollMode.Sweeping)
						{
							double range = axisX.m_dMaximum - axisX.m_dMinimum;
							System.Collections.Generic.List<double> sweepTicks = new System.Collections.Generic.List<double>();
							sweepTicks.AddRange(axisX.AUB(graphWidth, out text, axisX.m_dMinimum + range, axisX.m_dMaximum + range));
							list.AddRange(OCC(sweepTicks, axisX.m_dMinimum + range, axisX.m_dMaximum + range));
						}
					}
					else if (m_scaleType == Arction.Wpf.Charting.ScaleType.Logarithmic)
					{
						list.AddRange(axisX.CTB());
						list = OCC(list, axisX.m_dMinimum, axisX.m_dMaximum);
					}
					else
					{
						list.AddRange(axisX.BTB(graphWidth, 0.0));
						list = OCC(list, axisX.m_dMinimum, axisX.m_dMaximum);
					}
				}
			}
			else if (this is AxisY)
			{
				AxisY axisY = this as AxisY;
				if (axisY.B != null && axisY.A != null)
				{
					float top = 0f;
					float height = 0f;
					axisY.GetGraphSegmentTopAndHeight(out top, out height);
					float graphHeight = height;
					// Y axes follow the same three cases, using the height of their graph segment.
					if (m_bAutoDivSpacing && m_scaleType == Arction.Wpf.Charting.ScaleType.Linear)
					{
						list.AddRange(axisY.AUB(graphHeight, out text));
						list = OCC(list, axisY.m_dMinimum, axisY.m_dMaximum);
					}
					else if (m_scaleType == Arction.Wpf.Charting.ScaleType.Logarithmic)
					{
						list.AddRange(axisY.CTB());
						list = OCC(list, axisY.m_dMinimum, axisY.m_dMaximum);
					}
					else
					{
						list.AddRange(axisY.BTB(graphHeight, 0.0));
						list = OCC(list, axisY.m_dMinimum, axisY.m_dMaximum);
					}
				}
			}
			list.Sort();
			return list.ToArray();
		}


		/// <summary>
		/// Returns a new list with the values from minimum to maximum, ends included; the input is
		/// left as it is. Null input gives an empty list, and NaN values are dropped because every
		/// comparison with NaN is false.
		/// </summary>
		internal System.Collections.Generic.List<double> OCC(System.Collections.Generic.List<double> values, double minimum, double maximum)
		{
			System.Collections.Generic.List<double> list = new System.Collections.Generic.List<double>();
			if (values == null)
			{
				return list;
			}
			foreach (double item in values)
			{
				double value = (double)item;
				if (value >= minimum && value <= maximum)
				{
					list.Add(value);
				}
			}
			return list;
		}


		/// <summary>
		/// Saves the range only on the first call; later calls keep that first range until QCC
		/// clears WM.
		/// </summary>
		internal void PCC()
		{
			if (!WM)
			{
				WM = true;
				UM = m_dMinimum;
				VM = m_dMaximum;
			}
		}


		internal void QCC()
		{
			WM = false;
		}


		/// <summary>
		/// A running drag decides the cursor by PE. When the axis is not idle, the cursor follows
		/// what is under the pointer: nibs only when MCC allows scaling, and the axis line only
		/// when scrolling is on.
		/// </summary>
		public override void SetProperCursor()
		{
			if (K == MouseItemBase.ObjectMouseState.Drag)
			{
				if (PE == AxisXYBase.OB.C || PE == AxisXYBase.OB.F)
				{
					SetChartCursor(m_cursorNibScaleDrag);
				}
				else if (PE == AxisXYBase.OB.B)
				{
					SetChartCursor(m_cursorAxisScroll);
				}
				else
				{
					SetChartCursor(Arction.Wpf.Charting.MouseCursors.Default);
				}
				return;
			}
			if (K != MouseItemBase.ObjectMouseState.Idle)
			{
				if (B == null || B.m_viewXY == null)
				{
					return;
				}
				bool scalingAllowed = MCC(B.m_viewXY);
				if (scalingAllowed && (FM == AxisXYBase.NB.C || FM == AxisXYBase.NB.F))
				{
					SetChartCursor(m_cursorNibScaleDrag);
					return;
				}
				if (m_bAllowMouseScrolling && (LCC(m_iMouseX, m_iMouseY) || PPB(m_iMouseX, m_iMouseY)))
				{
					SetChartCursor(m_cursorAxisScroll);
					return;
				}
				SetChartCursor(Arction.Wpf.Charting.MouseCursors.Default);
			}
			else
			{
				SetChartCursor(Arction.Wpf.Charting.MouseCursors.Default);
			}
		}


		/// <summary>
		/// An axis without a scale nib, for example one made with the parameterless constructor,
		/// gets it built here and reports true. Otherwise the nib is made to belong to this axis.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool result = base.SetSubNodeOwners(ownerNode);
			if (m_scaleNib == null)
			{
				Construct();
				result = true;
			}
			else
			{
				result |= m_scaleNib.SetSubNodeOwners(this);
			}
			return result;
		}


		/// <summary>
		/// The base sub-nodes are built first, then the scale nib.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			CreateScaleNib();
		}
	
		#region Written from the callers
		// The range a zoom or pan is about to give the axis (025's m_dTempStoredRange_Min/Max and EG/FG,
		// 011's cjlxg/cjlxh).
		internal double m_dTempStoredRange_Min;
		internal double m_dTempStoredRange_Max;

		/// <summary>
		/// EG, GG, m_dZoomMinimum and cjlxg all read and write m_dTempStoredRange_Min, and the
		/// matching maximum properties share m_dTempStoredRange_Max. Writing through any one of
		/// them changes what the others return.
		/// </summary>
		internal double EG
		{
			get { return m_dTempStoredRange_Min; }
			set { m_dTempStoredRange_Min = value; }
		}

		internal double FG
		{
			get { return m_dTempStoredRange_Max; }
			set { m_dTempStoredRange_Max = value; }
		}

		// A pan's range too (GG, HG), and what it started from: the range (UJ, VJ), the pointer position
		// (O, P), the pixels moved so far (ZJ), and whether it hit the log scale's clamp (KG).
		internal double GG
		{
			get { return m_dTempStoredRange_Min; }
			set { m_dTempStoredRange_Min = value; }
		}

		internal double HG
		{
			get { return m_dTempStoredRange_Max; }
			set { m_dTempStoredRange_Max = value; }
		}

		internal double m_dZoomMinimum
		{
			get { return m_dTempStoredRange_Min; }
			set { m_dTempStoredRange_Min = value; }
		}

		internal double m_dZoomMaximum
		{
			get { return m_dTempStoredRange_Max; }
			set { m_dTempStoredRange_Max = value; }
		}

		/// <summary>
		/// Own fields, not shared with the range aliases above.
		/// </summary>
		internal double UJ;
		internal double VJ;
		internal int O;
		internal int P;
		internal int ZJ;
		internal bool KG;

		// What a mouse drag on the axis does (the views' names): drawing mode (ChartBuilding: a series is being
		// dragged onto the axis) and move mode.
		internal enum drawingMode
		{
			None = 0,
			ChartBuilding = 1,
		}

		internal enum moveMode
		{
			None = 0,
		}

		[NonSerialized]
		internal drawingMode m_drawingMode = drawingMode.None;
		[NonSerialized]
		internal moveMode m_mmMoveMode = moveMode.None;

		// Two-finger zoom of the XY view: the axis values under the two touches when the gesture started; as the
		// touches move, the pending range (EG, FG) is set so that those values stay under them, and the view
		// applies it unless a BeforeZooming handler cancels.
		[NonSerialized]
		internal double m_dTouchValue1 = double.NaN;
		[NonSerialized]
		internal double m_dTouchValue2 = double.NaN;

		/// <summary>The touch's pixel along this axis (X for an X axis, Y for a Y axis).</summary>
		private float TouchPixel(PointFloat touch)
		{
			// AxisY is assumed for anything that is not an AxisX.
			return this is AxisX ? touch.X : touch.Y;
		}

		/// <summary>
		/// NaN when the axis is neither AxisX nor AxisY. The X pixel is rounded to a whole pixel
		/// before mapping.
		/// </summary>
		private double TouchValue(PointFloat touch)
		{
			double value = double.NaN;
			if (this is AxisX)
				(this as AxisX).CoordToValue((int)System.Math.Round(touch.X), out value, false);
			else if (this is AxisY)
				(this as AxisY).CoordToValue(touch.Y, out value);
			return value;
		}

		/// <summary>The pixels the axis' minimum and maximum sit on, as CoordToValue maps them; false when the axis is not laid out.</summary>
		private bool TouchEdges(out float edge1, out float edge2)
		{
			// X edges are the plot's left margin and the last pixel before the right margin; Y
			// edges are one pixel below the segment top and the segment bottom. Returns false when
			// the span is empty or inverted.
			edge1 = edge2 = 0;
			LightningChart chart = B;
			if (chart == null || chart.m_viewXY == null)
				return false;
			if (this is AxisX)
			{
				edge1 = chart.m_viewXY.m_iMarginLeft;
				edge2 = chart.m_iWidth - 1 - chart.m_viewXY.m_iMarginRight;
			}
			else
			{
				float top, height;
				(this as AxisY).GetGraphSegmentTopAndHeight(out top, out height);
				edge1 = top + 1;
				edge2 = top + height;
			}
			return edge2 > edge1;
		}

		/// <summary>
		/// Stores the values under both touches once, at the start; the updates keep using these
		/// values while the fingers move.
		/// </summary>
		internal void StartMultiTouchZoom(PointFloat firstTouch, PointFloat secondTouch)
		{
			m_dTouchValue1 = TouchValue(firstTouch);
			m_dTouchValue2 = TouchValue(secondTouch);
		}

		/// <summary>
		/// Does nothing before StartMultiTouchZoom, after EndMultiTouchZoom, with zooming off, with
		/// touches under one pixel apart, or while the axis is not laid out.
		/// </summary>
		internal void UpdateMultiTouchZoom(PointFloat startFirstTouch, PointFloat startSecondTouch, PointFloat firstTouch, PointFloat secondTouch)
		{
			if (double.IsNaN(m_dTouchValue1) || double.IsNaN(m_dTouchValue2) || !m_bZoomingEnabled)
				return;
			float p1 = TouchPixel(firstTouch), p2 = TouchPixel(secondTouch);
			if (System.Math.Abs(p2 - p1) < 1f)
				return;
			float edge1, edge2;
			if (!TouchEdges(out edge1, out edge2))
				return;
			// Example: start values 10 and 20, touches now at pixels 100 and 300, X edges at 50
			// and 549. perPixel is 0.05, so a is 10 + (-50 × 0.05) = 7.5 and b is 10 + 449 × 0.05
			// = 32.45.
			double perPixel = (m_dTouchValue2 - m_dTouchValue1) / (p2 - p1);
			double a = m_dTouchValue1 + (edge1 - p1) * perPixel;
			double b = m_dTouchValue1 + (edge2 - p1) * perPixel;
			// A range that is empty, NaN or infinite is dropped and the previous pending range is
			// kept. Min and Max put the ends in order even when the touches have crossed.
			if (a != b && !double.IsNaN(a) && !double.IsNaN(b) && !double.IsInfinity(a) && !double.IsInfinity(b))
			{
				m_dTempStoredRange_Min = System.Math.Min(a, b);
				m_dTempStoredRange_Max = System.Math.Max(a, b);
			}
		}

		/// <summary>
		/// Resetting to NaN makes later updates do nothing until a new gesture starts.
		/// </summary>
		internal void EndMultiTouchZoom()
		{
			m_dTouchValue1 = double.NaN;
			m_dTouchValue2 = double.NaN;
		}

		// The range before the last change made by the view's zoom and pan (QLC stores it).
		internal double m_dPreviousMinimum;
		internal double m_dPreviousMaximum;

		/// <summary>
		/// Only records the two values; the axis range itself is not touched.
		/// </summary>
		internal void QLC(double previousMinimum, double previousMaximum)
		{
			m_dPreviousMinimum = previousMinimum;
			m_dPreviousMaximum = previousMaximum;
		}

		internal double cjlxg
		{
			get { return m_dTempStoredRange_Min; }
			set { m_dTempStoredRange_Min = value; }
		}

		internal double cjlxh
		{
			get { return m_dTempStoredRange_Max; }
			set { m_dTempStoredRange_Max = value; }
		}

		/// <summary>
		/// Releases the GDI objects the axis drew with; the X and Y axes release their own.
		/// </summary>
		internal virtual void internal_RemoveGdiResources()
		{
			// The base axis holds no GDI objects; the X axis releases its own in its override.
		}

		/// <summary>
		/// Whether the point is on the axis's labels; the X and Y axes test their own areas.
		/// </summary>
		internal virtual bool internal_IsHit(int x, int y)
		{
			// The base axis has no label area of its own to test; the X axis tests its labels in its override.
			return false;
		}

		/// <summary>
		/// Lets the user scroll (pan) the axis range with the mouse; the same setting as MouseScrolling.
		/// </summary>
		[Description("Lets the user scroll (pan) the axis range with the mouse.")]
		public bool AllowScrolling
		{
			get { return MouseScrolling; }
			// Writes through the MouseScrolling dependency property, so MouseScrollingChanged also
			// updates m_bAllowMouseScrolling.
			set { MouseScrolling = value; }
		}
		#endregion
}
}
