/*
 * Holds a three-coordinate point as a chart node. The values are kept both in plain fields and in
 * three WPF dependency properties. Setting a property runs its change callback, which updates the
 * field and notifies the owning chart. Setting the fields directly (the constructor or SetValues)
 * then copies them into the properties. Because the callbacks return early when the field already
 * matches, that copy raises no per-coordinate notifications. Repaint requests are counted on the
 * chart so that only the outermost change invalidates it.
 */
namespace Arction.WPF.LightningChartUltimate {
    using System.Windows;
    using System.Runtime.Serialization;
    [System.Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(global::Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("XYZ point")]
    public class PointDoubleXYZ : ChartNode {
        internal double m_dX;
        internal double m_dY;
        internal double m_dZ;
        /// <summary>
        /// Fields are assigned before RefreshDependencyPropertyValues. The resulting callbacks find
        /// equal values and return, so construction raises no change notifications.
        /// </summary>
        public PointDoubleXYZ(IChartNode owner, double x, double y, double z) : base(owner) {
            m_dX = x;
            m_dY = y;
            m_dZ = z;
            RefreshDependencyPropertyValues();
        }
        /// <summary>
        /// No property refresh is needed here because the dependency property defaults are also
        /// 0.0.
        /// </summary>
        public PointDoubleXYZ()
            : base() {
            m_dX = 0;
            m_dY = 0;
            m_dZ = 0;
        }
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(global::A.DK.B(1376), typeof(double), typeof(PointDoubleXYZ), new PropertyMetadata(0.0, XChanged));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(global::A.DK.B(1379), typeof(double), typeof(PointDoubleXYZ), new PropertyMetadata(0.0, YChanged));
        public static readonly DependencyProperty ZProperty = DependencyProperty.Register(global::A.DK.B(32624), typeof(double), typeof(PointDoubleXYZ), new PropertyMetadata(0.0, ZChanged));
        /// <summary>
        /// The property refresh raises nothing because the fields already hold the new values. The
        /// one ChildPropertyChanged call that follows reports all three coordinates at once.
        /// </summary>
        public void SetValues(double x, double y, double z) {
            m_dX = x;
            m_dY = y;
            m_dZ = z;
            RefreshDependencyPropertyValues();
            ChildPropertyChanged(this, this, 0, "");
        }
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context) {
            SetSubNodeOwners(this);
        }
        public override string ToString() {
            return "";
        }
        internal static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointDoubleXYZ point = (PointDoubleXYZ)d;
            double value = (double)e.NewValue;
            // The equality guard stops the echo from RefreshDependencyPropertyValues and
            // suppresses notifications for repeated identical values.
            if (point.m_dX == value)
                return;
            point.m_dX = value;
            point.OnPropertyChanged(0);
        }
        internal static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointDoubleXYZ point = (PointDoubleXYZ)d;
            double value = (double)e.NewValue;
            if (point.m_dY == value)
                return;
            point.m_dY = value;
            point.OnPropertyChanged(0);
        }
        internal static void ZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PointDoubleXYZ point = (PointDoubleXYZ)d;
            double value = (double)e.NewValue;
            if (point.m_dZ == value)
                return;
            point.m_dZ = value;
            point.OnPropertyChanged(0);
        }
        /// <summary>
        /// With no chart found, nothing is notified. The counter is incremented under the chart's
        /// lock around the notification, so nested changes raised inside it leave the counter above
        /// zero. Only the outermost call, when the counter returns to zero, calls InvalidateVisual.
        /// </summary>
        internal void OnPropertyChanged(uint unChangeID) {
            LightningChartUltimate chart = ChartNode.EQB(this);
            if (chart != null) {
                lock (chart.CBB) chart.ACB++;
                ChildPropertyChanged(this, this, unChangeID, "");
                lock (chart.CBB) chart.ACB--;
                if (chart.ACB == 0) chart.InvalidateVisual();
            }
        }
        /// <summary>
        /// SetCurrentValue updates the effective values without replacing any binding set on these
        /// properties.
        /// </summary>
        internal void RefreshDependencyPropertyValues() {
            this.SetCurrentValue(XProperty, m_dX);
            this.SetCurrentValue(YProperty, m_dY);
            this.SetCurrentValue(ZProperty, m_dZ);
        }
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.ComponentModel.DescriptionAttribute("Gets or sets X value. This is a dependency property.")]
        public double X { get { return (double)GetValue(XProperty); } set { SetValue(XProperty, value); } }
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.ComponentModel.DescriptionAttribute("Gets or sets Y value. This is a dependency property.")]
        public double Y { get { return (double)GetValue(YProperty); } set { SetValue(YProperty, value); } }
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.ComponentModel.DescriptionAttribute("Gets or sets Z value. This is a dependency property.")]
        public double Z { get { return (double)GetValue(ZProperty); } set { SetValue(ZProperty, value); } }
        /// <summary>
        /// Freezable requires this factory. The new instance starts at 0,0,0 with no owner.
        /// </summary>
        protected override Freezable CreateInstanceCore() {
            return new PointDoubleXYZ();
        }
    }
}
