/*
 * Holds a non-negative 3D size as three floats kept in two places: plain fields for internal use,
 * and Width, Height and Depth dependency properties for WPF. A write through a property is clamped
 * to zero by its coerce callback, copied into the field by its changed callback, and reported to
 * the parent chart through NotifyChange. A write from code goes the other way: constructors and
 * SetValues fill the fields first and then push them into the properties with
 * UpdateDependencyProperties, so the changed callbacks find equal values and stay silent.
 */
using System;
using System.Xml.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;
using System.Windows;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// 3D size
    /// </summary>
    [Serializable]
    [Description("3D size")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class SizeFloatXYZ : ChartNode
    {
        /// <summary>
        /// Gets or sets Width value. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width",
            typeof(float), typeof(SizeFloatXYZ),
            new PropertyMetadata(0f, new PropertyChangedCallback(SizeFloatXYZ.WidthChanged),
                new CoerceValueCallback(CoerceWidth)));
        [DefaultValue(0)]
        [Description("Gets or sets Width value. This is a dependency property.")]
        public float Width { get { return (float)base.GetValue(SizeFloatXYZ.WidthProperty); } set { base.SetValue(SizeFloatXYZ.WidthProperty, value); } }
        /// <summary>
        /// Runs for every write to Width. A negative value such as -2.5 becomes 0, and 0 or any
        /// positive value passes unchanged; Height and Depth use the same clamp below.
        /// </summary>
        internal static object CoerceWidth(DependencyObject d, object baseValue)
        {
            float newVal = (float)baseValue;
            if (newVal < 0)
                newVal = 0;
            return newVal;
        }

        /// <summary>
        /// Gets or sets Height value. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height",
            typeof(float), typeof(SizeFloatXYZ),
            new PropertyMetadata(0f, new PropertyChangedCallback(SizeFloatXYZ.HeightChanged),
                new CoerceValueCallback(CoerceHeight)));
        [DefaultValue(0)]
        [Description("Gets or sets Height value. This is a dependency property.")]
        public float Height { get { return (float)base.GetValue(SizeFloatXYZ.HeightProperty); } set { base.SetValue(SizeFloatXYZ.HeightProperty, value); } }
        internal static object CoerceHeight(DependencyObject d, object baseValue)
        {
            float newVal = (float)baseValue;
            if (newVal < 0)
                newVal = 0;
            return newVal;
        }

        /// <summary>
        /// Gets or sets depth value. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DepthProperty = DependencyProperty.Register("Depth",
            typeof(float), typeof(SizeFloatXYZ),
            new PropertyMetadata(0f, new PropertyChangedCallback(SizeFloatXYZ.DepthChanged),
                new CoerceValueCallback(CoerceDepth)));
        [DefaultValue(0)]
        [Description("Gets or sets depth value. This is a dependency property.")]
        public float Depth { get { return (float)base.GetValue(SizeFloatXYZ.DepthProperty); } set { base.SetValue(SizeFloatXYZ.DepthProperty, value); } }
        internal static object CoerceDepth(DependencyObject d, object baseValue)
        {
            float newVal = (float)baseValue;
            if (newVal < 0)
                newVal = 0;
            return newVal;
        }

        /// <summary>
        /// Plain copies of the three dimensions. The changed callbacks compare against them to drop
        /// writes that change nothing, and code that sets them directly must follow with
        /// UpdateDependencyProperties to keep the properties in step.
        /// </summary>
        internal float m_fWidth;
        internal float m_fHeight;
        internal float m_fDepth;

        /// <summary>
        /// Stores the arguments as given and then mirrors them into the properties; unlike the
        /// other value constructor, it does not clamp negatives itself.
        /// </summary>
        public SizeFloatXYZ(IChartNode owner, float width, float height, float depth) : base(owner) 
        {
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;
            UpdateDependencyProperties();
        }
        /// <summary>
        /// Each negative argument is clamped to zero before storing, so (-1, 4, 2) is kept as (0,
        /// 4, 2).
        /// </summary>
        public SizeFloatXYZ(float width, float height, float depth)
        {
            if (width < 0)
                width = 0;
            if (height < 0)
                height = 0;
            if (depth < 0)
                depth = 0;
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;
            UpdateDependencyProperties();
        }

        /// <summary>
        /// No property update is needed here because the registered default of 0 already equals the
        /// zeroed fields.
        /// </summary>
        public SizeFloatXYZ()
        {
            m_fWidth = 0;
            m_fHeight = 0;
            m_fDepth = 0;
        }

        /// <summary>
        /// Clamps like the constructor above, then fills the fields before
        /// UpdateDependencyProperties, so the changed callbacks see equal values and skip
        /// NotifyChange.
        /// </summary>
        public void SetValues(float width, float height, float depth)
        {
            if (width < 0)
                width = 0;
            if (height < 0)
                height = 0;
            if (depth < 0)
                depth = 0;
            m_fWidth = width;
            m_fHeight = height;
            m_fDepth = depth;
            UpdateDependencyProperties();

            // This single call reports all three values together, with flags 0 and no property
            // name.
            ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// After deserialization, this node is passed as owner so the owner links of its child
        /// nodes are set again.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            SetSubNodeOwners(this);
        }
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Returns early when the field already holds the new value, which is what happens when
        /// UpdateDependencyProperties mirrors the fields. Otherwise it stores the value and reports
        /// the change under the name Width; the Height and Depth callbacks follow the same pattern.
        /// </summary>
        internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SizeFloatXYZ sizeFloatXYZ = (SizeFloatXYZ)d;
            float newVal = (float)e.NewValue;
            if (sizeFloatXYZ.m_fWidth == newVal)
                return;

            sizeFloatXYZ.m_fWidth = (float)e.NewValue;
            sizeFloatXYZ.NotifyChange(0, "Width");
        }
        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SizeFloatXYZ sizeFloatXYZ = (SizeFloatXYZ)d;
            float newVal = (float)e.NewValue;
            if (sizeFloatXYZ.m_fHeight == newVal)
                return;

            sizeFloatXYZ.m_fHeight = newVal;
            sizeFloatXYZ.NotifyChange(0, "Height");
        }
        internal static void DepthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SizeFloatXYZ sizeFloatXYZ = (SizeFloatXYZ)d;
            float newVal = (float)e.NewValue;
            if (sizeFloatXYZ.m_fDepth == newVal)
                return;

            sizeFloatXYZ.m_fDepth = newVal;
            sizeFloatXYZ.NotifyChange(0, "Depth");
        }

        /// <summary>
        /// Raises the chart's refresh suspend count under its lock while ChildPropertyChanged runs.
        /// The chart is invalidated only when the count has returned to zero, so nested suspensions
        /// delay the repaint. Without a parent chart, nothing is reported.
        /// </summary>
        internal void NotifyChange(uint flags, string propName)
        {
            LightningChart chart = ChartNode.GetParentChart(this);
            if (chart != null)
            {
                lock (chart.RefreshLock) { chart.RefreshSuspendCount++; }
                ChildPropertyChanged(this, this, flags, propName);
                lock (chart.RefreshLock) { chart.RefreshSuspendCount--; }
                if (chart.RefreshSuspendCount == 0)
                    chart.InvalidateVisual();
            }
        }
        /// <summary>
        /// SetCurrentValue changes the values without replacing bindings or local values on the
        /// properties, and each value still passes through its coerce callback.
        /// </summary>
        internal void UpdateDependencyProperties()
        {
            this.SetCurrentValue(SizeFloatXYZ.WidthProperty, m_fWidth);
            this.SetCurrentValue(SizeFloatXYZ.HeightProperty, m_fHeight);
            this.SetCurrentValue(SizeFloatXYZ.DepthProperty, m_fDepth);
        }
        /// <summary>
        /// Freezable cloning needs a fresh instance, and the parameterless constructor supplies one
        /// with every dimension at zero.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SizeFloatXYZ();
        }
    }
}
