/*
 * Holds the mouse, touch and double-click settings for zooming, panning and rotating a 3D view as
 * WPF dependency properties, and copies each one into an internal field through its change
 * callback so the view can read plain fields. Pan and rotation sensitivity are coerced to at least
 * zero, and the wheel zoom factor to at least 0.001, before the callbacks store them. Only a
 * ZoomPadding change calls back into the owner, through NCE when the owner is a View3DBase. QB
 * holds the owning view: it is set in the constructor, replaced in XDC, copied in ClonePrivates
 * and cleared in Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DoubleClickAction3D = Arction.Wpf.SemibindableCharting.Views.View3D.DoubleClickAction3D; using Arction.Wpf.SemibindableCharting.TypeConverters; namespace Arction.Wpf.SemibindableCharting.Views.View3D {
	/// <summary>
	/// Zoom, pan and rotation options for View3D
	/// </summary>
	[Serializable(), Description("Zoom, pan and rotation options for View3D")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class ZoomPanOptions3DBase : ChartNode {
		/// <summary>
		/// Owning view as a View3DBase; null when the owner is missing or of another type.
		/// NonSerialized keeps it out of binary serialization.
		/// </summary>
		[NonSerialized] internal View3DBase QB;
		/// <summary>
		/// Chains with a null owner, so QB starts null here and is only filled later if XDC
		/// receives a View3DBase.
		/// </summary>
		public ZoomPanOptions3DBase() : this(null) { }
		/// <summary>
		/// Each field default matches its PropertyMetadata default, so the fields agree with the
		/// properties before any change callback has run. No dependency property in this class
		/// writes this field.
		/// </summary>
		internal double m_dMultiTouchSensitivity = 1.1;
		internal Thickness m_ppZoomPadding = DefaultZoomPadding;
		internal DoubleClickAction3D m_leftDoubleClickAction = DoubleClickAction3D.ZoomToDataAndLabelsArea;
		internal double m_dPanSensitivity = 1.0;
		internal double m_dRotationSensitivity = 1.0;
		/// <summary>
		/// Backing field of MouseWheelZoomFactor, kept at 0.001 or more by
		/// CoerceMouseWheelZoomFactor.
		/// </summary>
		internal double m_dZoomFactor = 1.1;
		/// <summary>
		/// Backing field of MouseWheelZoomEnabled, despite the different name.
		/// </summary>
		internal bool m_bAllowZoom = true;
		internal bool m_bMultiTouchZoomEnabled = true;
		internal bool m_bMultiTouchPanEnabled = true;
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public ZoomPanOptions3DBase(View3DBase owner) : base(owner) { QB = owner; } 
		#endregion
		#region Static constructors
		/// <summary>
		/// Static initializers run in textual order, so this must stay above ZoomPaddingProperty.
		/// Moved below it, the metadata default would be an all-zero Thickness instead of 30 on
		/// every side.
		/// </summary>
		[NonSerialized] static readonly Thickness DefaultZoomPadding = new Thickness(30);
		#endregion
		#region Dependency Properties
		public static readonly DependencyProperty LeftDoubleClickActionProperty = DependencyProperty.Register("LeftDoubleClickAction"
				, typeof(DoubleClickAction3D), typeof(ZoomPanOptions3DBase)
				, new PropertyMetadata(DoubleClickAction3D.ZoomToDataAndLabelsArea, LeftDoubleClickActionChanged));
		/// <summary>
		/// Coercion runs before the changed callback, so m_dPanSensitivity never holds a negative
		/// value; setting -2 stores 0.
		/// </summary>
		public static readonly DependencyProperty PanSensitivityProperty = DependencyProperty.Register("PanSensitivity"
				, typeof(Double), typeof(ZoomPanOptions3DBase)
				, new PropertyMetadata(1.0, PanSensitivityChanged, CoercePanSensitivity));
		public static readonly DependencyProperty RotationSensitivityProperty = DependencyProperty.Register("RotationSensitivity"
				, typeof(Double), typeof(ZoomPanOptions3DBase)
				, new PropertyMetadata(1.0, RotationSensitivityChanged, CoerceRotationSensitivity));
		/// <summary>
		/// Values under 0.001 are raised to 0.001; setting 0 stores 0.001, so the stored factor is
		/// always positive.
		/// </summary>
		public static readonly DependencyProperty MouseWheelZoomFactorProperty = DependencyProperty.Register("MouseWheelZoomFactor"
				, typeof(Double), typeof(ZoomPanOptions3DBase)
				, new PropertyMetadata(1.1, MouseWheelZoomFactorChanged, CoerceMouseWheelZoomFactor));
		public static readonly DependencyProperty MouseWheelZoomEnabledProperty = DependencyProperty.Register("MouseWheelZoomEnabled"
				, typeof(Boolean), typeof(ZoomPanOptions3DBase)
				, new PropertyMetadata(true, MouseWheelZoomEnabledChanged));
		public static readonly DependencyProperty MultiTouchZoomEnabledProperty = DependencyProperty.Register("MultiTouchZoomEnabled"
				   , typeof(bool), typeof(ZoomPanOptions3DBase)
				   , new PropertyMetadata(true, MultiTouchZoomEnabledChanged));
		public static readonly DependencyProperty MultiTouchPanEnabledProperty = DependencyProperty.Register("MultiTouchPanEnabled"
				   , typeof(bool), typeof(ZoomPanOptions3DBase)
				   , new PropertyMetadata(true, MultiTouchPanEnabledChanged));
		public static readonly DependencyProperty ZoomPaddingProperty = DependencyProperty.Register("ZoomPadding"
			, typeof(Thickness), typeof(ZoomPanOptions3DBase), new PropertyMetadata(DefaultZoomPadding, ZoomPaddingChanged));
		#endregion
		#region Methods overridden
		/// <summary>
		/// Drops the reference to the view before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing) {
			QB = null;
			base.Dispose(disposing);
		}
		/// <summary>
		/// Returns the base result unchanged and only refreshes QB; a source that is not a
		/// View3DBase leaves QB null.
		/// </summary>
		internal override bool XDC(global::A.A source) {
			bool bRetVal = base.XDC(source);
			QB = source as View3DBase;
			return bRetVal;
		}
		//##################################
		// public static readonly DependencyProperty LeftDoubleClickActionProperty
		internal static void LeftDoubleClickActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    // The LeftDoubleClickAction getter reads this field, not GetValue, so this callback is
		    // the only way a set, binding or style value reaches what the getter returns.
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    zoomAndPanOptions3D.m_leftDoubleClickAction = (DoubleClickAction3D)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty PanSensitivityProperty
		internal static void PanSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    // Receives the value already coerced by CoercePanSensitivity.
		    zoomAndPanOptions3D.m_dPanSensitivity = (double)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty RotationSensitivityProperty
		internal static void RotationSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    zoomAndPanOptions3D.m_dRotationSensitivity = (double)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty MouseWheelZoomFactorProperty
		internal static void MouseWheelZoomFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    zoomAndPanOptions3D.m_dZoomFactor = (double)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty MouseWheelZoomEnabledProperty
		internal static void MouseWheelZoomEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    // Writes m_bAllowZoom, the field behind MouseWheelZoomEnabled.
		    zoomAndPanOptions3D.m_bAllowZoom = (bool)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty ZoomPaddingProperty
		private static void ZoomPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ZoomPanOptions3DBase options = (ZoomPanOptions3DBase)d;
			// The ZoomPadding getter returns this field, so it must be written here before the
			// owner is notified.
			options.m_ppZoomPadding = (Thickness)e.NewValue;
			// The owner is found through F, not QB. An owner that is not a View3DBase gets no
			// notification, but the field is still updated.
			if(options.F is View3DBase) (options.F as View3DBase).NCE();
		}
		//##################################
		// Coerce value callbacks
		internal static object CoercePanSensitivity(DependencyObject d, object e) {
			// Only negative values change; 0 stays 0, and 1.5 passes through unchanged.
			double dValue = (double)e;
			if(dValue < 0) dValue = 0;
			return dValue;
		}
		internal static object CoerceRotationSensitivity(DependencyObject d, object e) {
			double dValue = (double)e;
			if(dValue < 0) dValue = 0;
			return dValue;
		}
		internal static object CoerceMouseWheelZoomFactor(DependencyObject d, object e) {
			double dValue = (double)e;
			// The lower bound is 0.001, not zero: 0.0005 becomes 0.001, while 0.002 is kept.
			if(dValue < 0.001) dValue = 0.001;
			return dValue;
		}
		internal static object CoerceAtLeastOne(DependencyObject d, object e) {
			double dValue = (double)e;
			// Raises any value below 1 up to 1: 0.5 returns 1, and 2 returns 2.
			if(dValue < 1) dValue = 1;
			return dValue;
		}
		//##################################
		// public static readonly DependencyProperty MultiTouchZoomEnabledProperty
		internal static void MultiTouchZoomEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    // Stores the flag directly, with no coercion and no owner notification.
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    zoomAndPanOptions3D.m_bMultiTouchZoomEnabled = (bool)e.NewValue;
		}
		//##################################
		// public static readonly DependencyProperty MultiTouchPanEnabledProperty
		internal static void MultiTouchPanEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		    ZoomPanOptions3DBase zoomAndPanOptions3D = (ZoomPanOptions3DBase)d;
		    zoomAndPanOptions3D.m_bMultiTouchPanEnabled = (bool)e.NewValue;
		}
		#endregion
		#region Public properties
		/// <summary>
		/// Left mouse button double click action
		/// </summary>
		[Description("Left mouse button double click action"), DefaultValue(DoubleClickAction3D.ZoomToDataAndLabelsArea)]
		public DoubleClickAction3D LeftDoubleClickAction {
			// The setter goes through SetValue, so the change callback has already updated
			// m_leftDoubleClickAction before the next get.
			get { return m_leftDoubleClickAction; } set { SetValue(LeftDoubleClickActionProperty, value); }
		}
		/// <summary>
		/// Gets or sets pan sensitivity. 1=normal sensitivity. This is a dependency property.
		/// </summary>
		[Description("Gets or sets pan sensitivity. 1 = normal sensitivity. This is a dependency property."), DefaultValue(typeof(Double), "1")]
		public double PanSensitivity {
			// Unlike LeftDoubleClickAction and ZoomPadding, this getter reads the dependency
			// property, which holds the coerced value the callback also copied.
			get { return (double)GetValue(PanSensitivityProperty); }
			set { SetValue(PanSensitivityProperty, value); }
		}
		/// <summary>
		/// Gets or sets rotation sensitivity. 1=normal sensitivity. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation sensitivity. 1 = normal sensitivity. This is a dependency property."), DefaultValue(typeof(Double), "1")]
		public double RotationSensitivity {
			get { return (double)GetValue(RotationSensitivityProperty); }
			set { SetValue(RotationSensitivityProperty, value); }
		}
		/// <summary>
		/// Gets or sets zoom factor. This is a dependency property.
		/// </summary>
		[Description("Gets or sets zoom factor. This is a dependency property."), DefaultValue(typeof(Double), "1.1")]
		public double MouseWheelZoomFactor {
			get { return (double)GetValue(MouseWheelZoomFactorProperty); }
			set { SetValue(MouseWheelZoomFactorProperty, value); }
		}
		/// <summary>
		/// Gets or sets if allow zoom in/out with mouse wheel. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if allow zoom in / out with mouse wheel. This is a dependency property."), DefaultValue(true)]
		public bool MouseWheelZoomEnabled {
			get { return (bool)GetValue(MouseWheelZoomEnabledProperty); }
			set { SetValue(MouseWheelZoomEnabledProperty, value); }
		}
		/// <summary>
		/// Gets or sets if enable multitouch zooming. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if enable multitouch zooming. This is a dependency property."), DefaultValue(true)]
		public bool MultiTouchZoomEnabled {
			get { return (bool)GetValue(MultiTouchZoomEnabledProperty); }
			set { SetValue(MultiTouchZoomEnabledProperty, value); }
		}
		/// <summary>
		/// Gets or sets if enable multitouch panning. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if enable multitouch panning. This is a dependency property."), DefaultValue(true)]
		public bool MultiTouchPanEnabled {
			get { return (bool)GetValue(MultiTouchPanEnabledProperty); }
			set { SetValue(MultiTouchPanEnabledProperty, value); }
		}
		/// <summary>
		/// Padding affecting zooming operations. The space left between the zoom area and the margins.
		/// </summary>
		[Description("Padding affecting zooming operations. The space left between the zoom area and the margins."), DefaultValue(typeof(Thickness), "30")]
		public Thickness ZoomPadding {
			// Returns the mirrored field, which matches the property's value because
			// ZoomPaddingChanged runs on every change.
			get { return m_ppZoomPadding; } set { SetValue(ZoomPaddingProperty, value); }
		}
		#endregion
		#region Freezable override methods
		/// <summary>
		/// Freezable cloning starts from an owner-less instance; ClonePrivates then copies QB.
		/// </summary>
		protected override Freezable CreateInstanceCore() { return new ZoomPanOptions3DBase(); }
		protected override void ClonePrivates(Freezable sourceFreezable) {
			base.ClonePrivates(sourceFreezable);
			// The clone refers to the same view as the source, not to a copy of it.
			QB = (sourceFreezable as ZoomPanOptions3DBase).QB;
		} 
		#endregion
		/// <summary>
		/// Has the same signature as the Coerce methods above.
		/// </summary>
		internal delegate object CoerceCallback(DependencyObject d, object e);
	}
}
