/*
 * Holds the mouse, wheel, touch, zoom and auto-fit settings of a 3D view as WPF dependency
 * properties on a Freezable. Each property is registered with a default and a changed callback
 * that copies the new value into a matching internal field. Pan sensitivity, rotation sensitivity
 * and zoom factor also pass through coerce callbacks that clamp them. AutoFit is the one property
 * whose change calls Modify, which raises the owner chart's update counter, notifies through
 * ChildPropertyChanged and then invalidates the chart when the counter is back to zero.
 * GetAutoFitRange merges the data extremes of every series of the owner view, plus bar base
 * levels, into one XYZ box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Series3D;
using System.Xaml;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Zoom, pan and rotation options for View3D
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Zoom, pan and rotation options for View3D")]
    [Serializable]
	public partial class ZoomPanOptions3D : ZoomPanOptions3DBase
	{
        /// <summary>
        /// Owner view used by GetAutoFitRange to reach the series list. It is excluded from
        /// serialization and is not a dependency property, so a deserialized or
        /// parameterless-constructed instance has it null until ClonePrivates copies it from a
        /// source.
        /// </summary>
        [NonSerialized]
        internal Views.View3D.View3DBase m_viewBase; 

        /// <summary>
        /// Leaves m_viewBase null, so GetAutoFitRange on such an instance returns false with
        /// inverted extremes. CreateInstanceCore uses this constructor.
        /// </summary>
        public ZoomPanOptions3D()
        {
        }

        [Description("Constructor.")]
        public ZoomPanOptions3D(Views.View3D.View3DBase owner)
            : base(owner)
        {    
            // The base constructor also receives the owner, but this typed copy is what
            // GetAutoFitRange uses to fetch the series.
            this.m_viewBase = owner;
        }


		#region Dependency Properties

        /// <summary>
        /// Left mouse button action. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty LeftMouseButtonActionProperty = DependencyProperty.Register("LeftMouseButtonAction", typeof(MouseButtonAction3D), typeof(ZoomPanOptions3D), new PropertyMetadata(MouseButtonAction3D.Rotate, new PropertyChangedCallback(ZoomPanOptions3D.LeftMouseButtonActionChanged)));
        /// <summary>
        /// Field copy of LeftMouseButtonAction, kept up to date by LeftMouseButtonActionChanged.
        /// WPF does not raise the changed callback for the registered default, so this initializer
        /// must equal the metadata default (Rotate), or the field and the property disagree until
        /// the first set.
        /// </summary>
        internal MouseButtonAction3D m_mouseButtonActionLeft = MouseButtonAction3D.Rotate;
        /// <summary>
        /// Gets or sets left mouse button action. This is a dependency property.
        /// </summary>
        [Description("Gets or sets left mouse button action. This is a dependency property.")]
        [DefaultValue(MouseButtonAction3D.Rotate)]
        public MouseButtonAction3D LeftMouseButtonAction
        {
            get
            {
                return (MouseButtonAction3D)(GetValue(ZoomPanOptions3D.LeftMouseButtonActionProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.LeftMouseButtonActionProperty, value); 
            }
        }
        internal static void LeftMouseButtonActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            // e.NewValue is the effective value after any coercion, so the field always matches
            // what the getter returns.
            p.m_mouseButtonActionLeft = (MouseButtonAction3D)e.NewValue;

        }

        /// <summary>
        /// Right mouse button action. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RightMouseButtonActionProperty = DependencyProperty.Register("RightMouseButtonAction", typeof(MouseButtonAction3D), typeof(ZoomPanOptions3D), new PropertyMetadata(MouseButtonAction3D.Pan, new PropertyChangedCallback(ZoomPanOptions3D.RightMouseButtonActionChanged)));
        /// <summary>
        /// Must stay equal to the metadata default Pan for the same reason as the left-button
        /// field: the callback is not raised for the default.
        /// </summary>
        internal MouseButtonAction3D m_mouseButtonActionRight = MouseButtonAction3D.Pan;
        /// <summary>
        /// Gets or sets right mouse button action. This is a dependency property.
        /// </summary>
        [Description("Gets or sets right mouse button action. This is a dependency property.")]
        [DefaultValue(MouseButtonAction3D.Pan)]
        public MouseButtonAction3D RightMouseButtonAction
        {
            get
            {
                return (MouseButtonAction3D)(GetValue(ZoomPanOptions3D.RightMouseButtonActionProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.RightMouseButtonActionProperty, value);
            }
        }
        internal static void RightMouseButtonActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_mouseButtonActionRight = (MouseButtonAction3D)e.NewValue;

        }

        /// <summary>
        /// Pan sensitivity. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PanSensitivityProperty = DependencyProperty.Register("PanSensitivity", typeof(double), typeof(ZoomPanOptions3D), new PropertyMetadata(1.0, new PropertyChangedCallback(ZoomPanOptions3D.PanSensitivityChanged), new CoerceValueCallback(ZoomPanOptions3D.CoercePanSensitivity)));
        /// <summary>
        /// Mirror of PanSensitivity; its initializer 1.0 matches the registered default. Because
        /// coercion runs before the changed callback, this field never holds a negative value.
        /// </summary>
        internal double m_dPanSensitivity = 1.0;
        /// <summary>
        /// Gets or sets pan sensitivity. 1 = normal sensitivity. This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan sensitivity. 1 = normal sensitivity. This is a dependency property.")]
        [DefaultValue(typeof(double), "1")]
        public double PanSensitivity
        {
            get
            {
                return (double)(GetValue(ZoomPanOptions3D.PanSensitivityProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.PanSensitivityProperty, value); 
            }
        }
        internal static void PanSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_dPanSensitivity = (double)e.NewValue;
        }
        /// <summary>
        /// Coercion runs on every SetValue, before PanSensitivityChanged. For example, setting -2
        /// stores 0, so the getter, e.NewValue and m_dPanSensitivity all read 0. Zero itself is
        /// accepted.
        /// </summary>
        internal static object CoercePanSensitivity(DependencyObject Object, object value)
        {
            // Pan sensitivity can't be negative.
            double pan = (double)value;
            if (pan < 0) pan = 0;
            return pan;        
        }

        /// <summary>
        /// Rotation sensitivity. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RotationSensitivityProperty = DependencyProperty.Register("RotationSensitivity", typeof(double), typeof(ZoomPanOptions3D), new PropertyMetadata(1.0, new PropertyChangedCallback(ZoomPanOptions3D.RotationSensitivityChanged), new CoerceValueCallback(ZoomPanOptions3D.CoerceRotationSensitivity)));
        /// <summary>
        /// Mirror of RotationSensitivity; its initializer matches the 1.0 default. The coerce
        /// callback keeps it at zero or above.
        /// </summary>
        internal double m_dRotationSensitivity = 1.0;
        /// <summary>
        /// Gets or sets rotation sensitivity. 1 = normal sensitivity. This is a dependency property.
        /// </summary>
        [Description("Gets or sets rotation sensitivity. 1 = normal sensitivity. This is a dependency property.")]
        [DefaultValue(typeof(double), "1")]
        public double RotationSensitivity
        {
            get
            {
                return (double)(GetValue(ZoomPanOptions3D.RotationSensitivityProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.RotationSensitivityProperty, value); 
            }
        }
        internal static void RotationSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_dRotationSensitivity = (double)e.NewValue;

        }
        /// <summary>
        /// Same clamp as pan sensitivity: -0.5 becomes 0, and 2.5 passes unchanged. There is no
        /// upper limit.
        /// </summary>
        internal static object CoerceRotationSensitivity(DependencyObject Object, object value)
        {
            // Rotation sensitivity can't be negative.
            double rotation = (double)value;
            if (rotation < 0) rotation = 0;
            return rotation;
        }

        /// <summary>
        /// Zoom factor. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ZoomFactorProperty = DependencyProperty.Register("ZoomFactor", typeof(double), typeof(ZoomPanOptions3D), new PropertyMetadata(1.1, new PropertyChangedCallback(ZoomPanOptions3D.ZoomFactorChanged), new CoerceValueCallback(ZoomPanOptions3D.CoerceZoomFactor)));
        /// <summary>
        /// Mirror of ZoomFactor. The default 1.1 must match the metadata so the field is correct
        /// before any set.
        /// </summary>
        internal double m_dZoomFactor = 1.1;
        /// <summary>
        /// Gets or sets zoom factor. This is a dependency property.
        /// </summary>
        [Description("Gets or sets zoom factor. This is a dependency property.")]
        [DefaultValue(typeof(double), "1.1")]
        public double ZoomFactor
        {
            get
            {
                return (double)(GetValue(ZoomPanOptions3D.ZoomFactorProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.ZoomFactorProperty, value); 
            }
        }
        internal static void ZoomFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_dZoomFactor = (double)e.NewValue;
        }
        /// <summary>
        /// Lower bound only. For example, 0.0005 and -3 both become 0.001, while 1.1 and 50 pass
        /// unchanged. This keeps the stored factor positive.
        /// </summary>
        internal static object CoerceZoomFactor(DependencyObject Object, object value)
        {
            // Zoom factor must be at least 0.001.
            double zoom = (double)value;
            if (zoom < 1.0 / 1000) zoom = 1.0 / 1000;
            return zoom;
        }

        /// <summary>
        /// Allow zoom. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AllowZoomProperty = DependencyProperty.Register("AllowZoom", typeof(bool), typeof(ZoomPanOptions3D), new PropertyMetadata(true, new PropertyChangedCallback(ZoomPanOptions3D.AllowZoomChanged)));
        /// <summary>
        /// Mirror of AllowZoom, initialized to the same true default as the metadata.
        /// </summary>
        internal bool m_bAllowZoom = true;
        /// <summary>
        /// Gets or sets if allow zoom in / out with mouse wheel. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if allow zoom in / out with mouse wheel. This is a dependency property.")]
        [DefaultValue(true)]
        public bool AllowZoom
        {
            get
            {
                return (bool)(GetValue(ZoomPanOptions3D.AllowZoomProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.AllowZoomProperty, value); 
            }
        }
        internal static void AllowZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_bAllowZoom = (bool)e.NewValue;

        }

        /// <summary>
        /// Auto fit. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AutoFitProperty = DependencyProperty.Register("AutoFit", typeof(bool), typeof(ZoomPanOptions3D), new PropertyMetadata(false, new PropertyChangedCallback(ZoomPanOptions3D.AutoFitChanged)));
        /// <summary>
        /// Mirror of AutoFit. AutoFitChanged also compares against it to decide whether Modify
        /// runs.
        /// </summary>
        internal bool m_bAutoFit = false;
        /// <summary>
        /// Gets or sets if auto fit axis ranges to added series data values. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if auto fit axis ranges to added series data values. This is a dependency property.")]
        [DefaultValue(false)]
        public bool AutoFit
        {
            get
            {
                return (bool)(GetValue(ZoomPanOptions3D.AutoFitProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.AutoFitProperty, value);
            }
        }
        internal static void AutoFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            bool newValue = (bool)e.NewValue;
            // Skips the notification when the field already holds the new value, so Modify(1) runs
            // only on a real change of the mirrored state.
            if (p.m_bAutoFit == newValue) return;

            p.m_bAutoFit = newValue;
            // Unlike the other properties, an AutoFit change is pushed to the owner chart through
            // Modify, which may trigger a redraw.
            p.Modify(1);            
        }

        /// <summary>
        /// Axis mouse wheel action. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AxisMouseWheelActionProperty = DependencyProperty.Register("AxisMouseWheelAction", typeof(AxisMouseWheelAction), typeof(ZoomPanOptions3D), new PropertyMetadata(AxisMouseWheelAction.Pan, new PropertyChangedCallback(ZoomPanOptions3D.AxisMouseWheelActionChanged)));
        /// <summary>
        /// Mirror of AxisMouseWheelAction; its initializer matches the Pan default in the metadata.
        /// </summary>
        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;
        /// <summary>
        /// Gets or sets mouse wheel action on axis. This is a dependency property.
        /// </summary>
        [Description("Gets or sets mouse wheel action on axis. This is a dependency property.")]
        [DefaultValue(AxisMouseWheelAction.Pan)]
        public AxisMouseWheelAction AxisMouseWheelAction
        {
            get
            {
                return (AxisMouseWheelAction)(GetValue(ZoomPanOptions3D.AxisMouseWheelActionProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.AxisMouseWheelActionProperty, value); 
            }
        }
        internal static void AxisMouseWheelActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_mouseWheelAction = (AxisMouseWheelAction)e.NewValue;
        }

        /// <summary>
        /// Mouse wheel reactive area thickness. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty WheelAreaThicknessProperty = DependencyProperty.Register("WheelAreaThickness", typeof(float), typeof(ZoomPanOptions3D), new PropertyMetadata((float)2, new PropertyChangedCallback(ZoomPanOptions3D.WheelAreaThicknessChanged)));
        /// <summary>
        /// The metadata default is written as (float)2 because a dependency property's default must
        /// match its registered type; a plain double literal would be rejected at registration.
        /// This field mirrors it with the same value.
        /// </summary>
        internal float m_fWheelAreaThickness = 2;
        /// <summary>
        /// Gets or sets mouse wheel reactive area thickness. This is a dependency property.
        /// </summary>
        [Description("Gets or sets mouse wheel reactive axis thickness. This is a dependency property.")]
        [DefaultValue(typeof(float), "2")]
        public float WheelAreaThickness
        {
            get
            {
                return (float)(GetValue(ZoomPanOptions3D.WheelAreaThicknessProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.WheelAreaThicknessProperty, value);
            }
        }
        internal static void WheelAreaThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_fWheelAreaThickness = (float)e.NewValue;
        }

        /// <summary>
        /// Multitouch zoom enabled. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MultiTouchZoomEnabledProperty = DependencyProperty.Register("MultiTouchZoomEnabled", typeof(bool), typeof(ZoomPanOptions3D), new PropertyMetadata(true, new PropertyChangedCallback(ZoomPanOptions3D.MultiTouchZoomEnabledChanged)));
        /// <summary>
        /// Mirror of MultiTouchZoomEnabled; true in both the field initializer and the metadata.
        /// </summary>
        internal bool m_bMultiTouchZoomEnabled = true;
        /// <summary>
        /// Gets or sets if enable multitouch zooming. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if enable multitouch zooming. This is a dependency property.")]
        [DefaultValue(true)]
        public bool MultiTouchZoomEnabled
        {
            get
            {
                return (bool)(GetValue(ZoomPanOptions3D.MultiTouchZoomEnabledProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.MultiTouchZoomEnabledProperty, value);
            }
        }
        internal static void MultiTouchZoomEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_bMultiTouchZoomEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// Multitouch axis pan enabled. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MultiTouchPanEnabledProperty = DependencyProperty.Register("MultiTouchPanEnabled", typeof(bool), typeof(ZoomPanOptions3D), new PropertyMetadata(true, new PropertyChangedCallback(ZoomPanOptions3D.MultiTouchPanEnabledChanged)));
        /// <summary>
        /// Mirror of MultiTouchPanEnabled; true in both the field initializer and the metadata.
        /// </summary>
        internal bool m_bMultiTouchPanEnabled = true;
        /// <summary>
        /// Gets or sets if enable multitouch panning. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if enable multitouch panning. This is a dependency property.")]
        [DefaultValue(true)]
        public bool MultiTouchPanEnabled
        {
            get
            {
                return (bool)(GetValue(ZoomPanOptions3D.MultiTouchPanEnabledProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.MultiTouchPanEnabledProperty, value);
            }
        }
        internal static void MultiTouchPanEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_bMultiTouchPanEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// Touch sensitivity. This is a dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MultiTouchSensitivityProperty = DependencyProperty.Register("MultiTouchSensitivity", typeof(double), typeof(ZoomPanOptions3D), new PropertyMetadata(1.1, new PropertyChangedCallback(ZoomPanOptions3D.MultiTouchSensitivityChanged)));
        /// <summary>
        /// Mirror of MultiTouchSensitivity. It has no coerce callback, so, unlike the other
        /// sensitivities, negative or zero values are stored as given.
        /// </summary>
        internal double m_dMultiTouchSensitivity = 1.1;
        /// <summary>
        /// Gets or sets touch sensitivity. This is a dependency property.
        /// </summary>
        [Description("Gets or sets touch sensitivity. This is a dependency property.")]
        [DefaultValue(typeof(double), "1.1")]
        public double MultiTouchSensitivity
        {
            get
            {
                return (double)(GetValue(ZoomPanOptions3D.MultiTouchSensitivityProperty)); 
            }
            set
            {
                SetValue(ZoomPanOptions3D.MultiTouchSensitivityProperty, value);
            }
        }
        internal static void MultiTouchSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomPanOptions3D p = (ZoomPanOptions3D)d;
            p.m_dMultiTouchSensitivity = (double)e.NewValue;
        }

		#endregion

		~ZoomPanOptions3D()
		{
			this.Dispose(); 
		}

        public void Dispose()
        {
        }

        /// <summary>
        /// Notify the owner chart of a property change and redraw it when no update is pending.
        /// </summary>
        /// <param name="flags">change flags</param>
        internal void Modify(uint flags)
        {
            // When the options are not attached to a chart, nothing is notified or redrawn.
            LightningChart chart = ChartNode.GetOwnerChart(this);
            if (chart != null)
            {
                // The counter is raised around ChildPropertyChanged so that anything running
                // during the notification sees an update in progress. Increment and decrement are
                // done under the chart's update lock.
                lock (chart.m_updateLock)
                {
                    chart.m_iUpdateCounter++;
                }

                // Passes this object as both sender and changed child, with the caller's flags and
                // an empty property name.
                ChildPropertyChanged(this, this, flags, "");

                lock (chart.m_updateLock)
                {
                    chart.m_iUpdateCounter--;
                }

                // The chart is invalidated only when no other update is pending. For example, if
                // an outer update already had the counter at 1, it is 2 during the notification
                // and 1 afterwards, so no redraw happens here and the outer update is left to
                // invalidate.
                if (chart.m_iUpdateCounter == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Calculate auto fit range of the owner view.
        /// </summary>
        /// <param name="minimum">min XYZ values</param>
        /// <param name="maximum">max XYZ values</param>
        /// <returns>true if succesful</returns>
        public bool GetAutoFitRange(out PointDouble3D minimum, out PointDouble3D maximum)
        {
            // Without an owner view there are no series to scan. The outputs are set to inverted
            // extremes (minimum at MaxValue, maximum at MinValue) so that any later min/max merge
            // with them is unaffected.
            if (m_viewBase == null)
            {
                minimum = new PointDouble3D(double.MaxValue, double.MaxValue, double.MaxValue);
                maximum = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
                return false;
            }
            
            // Out parameters must be assigned before use. With an empty series list these
            // default-constructed points are what the caller receives, together with false.
            minimum = new PointDouble3D(); 
            maximum = new PointDouble3D(); 

            // Running extremes start inverted, so the first series with data replaces them
            // outright.
            List<SeriesBase3D> seriesList = m_viewBase.GetSeriesList(); 
            if (0 < seriesList.Count)
            {
                double dMinX = double.MaxValue, dMinY = double.MaxValue, dMinZ = double.MaxValue;
                double dMaxX = double.MinValue, dMaxY = double.MinValue, dMaxZ = double.MinValue;
                int len = seriesList.Count;
                bool dataFound = false; 
                for (int i = 0; i < len; i++)
                {
                    SeriesBase3D serie = seriesList[i];

                    // minimum and maximum serve as scratch outputs for each series; their final
                    // contents are overwritten after the loop. Series that report no data (false)
                    // do not change the running extremes or dataFound.
                    if (serie.GetMinMaxValues(out minimum, out maximum))
                    {
                        // Update.
                        if (minimum.X < dMinX) { dMinX = minimum.X; }
                        if (minimum.Y < dMinY) { dMinY = minimum.Y; }
                        if (minimum.Z < dMinZ) { dMinZ = minimum.Z; }
                        if (dMaxX < maximum.X) { dMaxX = maximum.X; }
                        if (dMaxY < maximum.Y) { dMaxY = maximum.Y; }
                        if (dMaxZ < maximum.Z) { dMaxZ = maximum.Z; }
                        dataFound = true; 
                    }

                    // Check if BarSeries -> add base level.
                    if (serie is BarSeries3D)
                    {
                        // Bars rise from their base level, so it is folded into the Y range. For
                        // example, data Y from 5 to 20 with base level 0 gives min Y 0; base level
                        // 30 gives max Y 30. Because of the else-if, a base level below the
                        // current minimum only moves the minimum.
                        double dBaseLevel = ((BarSeries3D)serie).m_dBaseLevel;
                        if (dBaseLevel < dMinY) { dMinY = dBaseLevel; }
                        else if (dMaxY < dBaseLevel) { dMaxY = dBaseLevel; }
                    }
                }

                // Update minimum.
                minimum.X = dMinX;
                // The merged values are always written back, even when no series had data. In that
                // case the outputs still hold the inverted extremes, except that Y may carry a bar
                // base level.
                minimum.Y = dMinY;
                minimum.Z = dMinZ;

                // Update maximum.
                maximum.X = dMaxX;
                maximum.Y = dMaxY;
                maximum.Z = dMaxZ;

                // The result is true only if at least one series reported min/max values; bar base
                // levels alone do not make it true.
                return dataFound;
            }

            // Reached only for an empty series list.
            return false;
        }

		/// <summary>
		/// Returns an empty string whatever the property values are.
		/// </summary>
		public override string ToString()
		{
			return "";
		}


        /// <summary>
        /// Dependency property values are handled by the Freezable base. The owner reference is a
        /// plain field, so it is copied here to keep GetAutoFitRange working on the copy. The copy
        /// shares the same owner view rather than a new one.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);

            ZoomPanOptions3D source = sourceFreezable as ZoomPanOptions3D;
            this.m_viewBase = source.m_viewBase;
        }

        /// <summary>
        /// Freezable cloning needs a fresh instance of the concrete type. The parameterless
        /// constructor leaves m_viewBase null; ClonePrivates fills it from the source.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ZoomPanOptions3D();
        }
    }
}
