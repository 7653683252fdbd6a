namespace Arction.WPF.LightningChartUltimate.Axes
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Arction.WPF.LightningChartUltimate.TypeConverters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents custom axis tick instance located inside <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisX">Arction.WPF.LightningChartUltimate.Axes.AxisX</see>
    /// /// <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisX3D">Arction.WPF.LightningChartUltimate.Axes.AxisX3D</see>
    /// /// <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisX3DRotatable">Arction.WPF.LightningChartUltimate.Axes.AxisX3DRotatable</see>
    /// /// <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisXBarChart">Arction.WPF.LightningChartUltimate.Axes.AxisXBarChart</see> collection.
    /// </summary>
    [Serializable]
    [Description("Custom axis tick")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class CustomAxisTick : ChartNode
    {
        /// <summary>
        /// The fields mirror the dependency properties so the change callbacks can skip unchanged
        /// values.
        /// </summary>
        internal double m_dValue;
        /// <summary>
        /// This must match the LabelTextProperty default, or the field and the property disagree on
        /// a new tick.
        /// </summary>
        internal string m_strText = "- - -";


        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see> class.
        /// </summary>
        public CustomAxisTick()
        {
            return;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see> class.
        /// </summary>
        /// <param name="owner">Ownder <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisBase">Arction.WPF.LightningChartUltimate.Axes.AxisBase</see> object.</param>
        public CustomAxisTick(AxisBase owner)
            : base(owner)
        {
            return;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see> class.
        /// </summary>
        /// <param name="owner">Ownder <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisBase">Arction.WPF.LightningChartUltimate.Axes.AxisBase</see> object.</param>
        /// <param name="axisValue">Value at axis to display.</param>
        /// <param name="labelText">Text for the tick.</param>
        public CustomAxisTick(AxisBase owner, double axisValue, string labelText)
            : base(owner)
        {
            // Both fields are set before the SetCurrentValue calls below. The change callbacks
            // then find equal values and return early, so building a tick never calls
            // NotifyChange.
            this.m_strText = labelText;
            this.m_dValue = axisValue;

            // Owner is dereferenced here, so this constructor needs a non-null owner.
            owner.ITB();

            // SetCurrentValue changes the value without replacing an existing binding or value
            // source.
            this.SetCurrentValue(LabelTextProperty, this.m_strText);
            this.SetCurrentValue(AxisValueProperty, this.m_dValue);

            return;
        }
        /// <summary>
        /// Dependency property for value at axis. Default value is "0".
        /// </summary>
        public static readonly DependencyProperty AxisValueProperty = DependencyProperty.Register("AxisValue", typeof(double), typeof(CustomAxisTick),
        new PropertyMetadata((double)0.0, AxisValueChanged));

        /// <summary>
        /// Dependency property for label text. Default value is "- - -".
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(String), typeof(CustomAxisTick),
            new PropertyMetadata("- - -", LabelTextChanged));

        /// <summary>
        /// Releases resources occupied by this <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see> instance.
        /// </summary>
        ~CustomAxisTick()
        {
            // Dispose has an empty body, so finalization releases nothing here.
            this.Dispose();
        }
        /// <summary>
        /// Disposes <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see> and releases resources occupied by it.
        /// </summary>
        public void Dispose()
        {
        }
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }
        /// <summary>
        /// Text representation of this <see cref="Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick">Arction.WPF.LightningChartUltimate.Axes.CustomAxisTick</see>.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        internal static void AxisValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomAxisTick node = (CustomAxisTick)d;
            double newValue = (double)e.NewValue;

            // NaN never equals NaN, so assigning NaN always notifies, even when the value was
            // already NaN.
            if (node.m_dValue == newValue) return;

            node.m_dValue = newValue;
            node.NotifyChange(0u);
        }

        internal static void LabelTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomAxisTick node = (CustomAxisTick)d;
            String newValue = (String)e.NewValue;

            // String == compares by content, so assigning equal text does not redraw. Null is
            // compared without throwing.
            if (node.m_strText == newValue) return;

            node.m_strText = newValue;
            node.NotifyChange(0u);
        }



        internal void NotifyChange(uint changeFlags)
        {
            // If no chart is found for this node, a change has no visible effect.
            LightningChartUltimate chart = ChartNode.EQB(this);
            if (chart != null)
            {
                // With flags of 0, ChildPropertyChanged is skipped and only the redraw check below
                // runs.
                if (changeFlags != 0)
                {
                    // ACB is raised under the CBB lock while ChildPropertyChanged runs and lowered
                    // afterwards.
                    lock (chart.CBB)
                    {
                        chart.ACB++;
                    }
                    ChildPropertyChanged(this, this, changeFlags, "");
                    lock (chart.CBB)
                    {
                        chart.ACB--;
                    }
                }
                // The redraw happens only when ACB is zero. A nested notification made inside
                // ChildPropertyChanged therefore does not redraw by itself.
                if (chart.ACB == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// Gets or sets value at axis. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Gets or sets value at axis. This is a dependency property.")]
        public double AxisValue
        {
            get
            {
                return (double)base.GetValue(AxisValueProperty);
            }
            set
            {
                base.SetValue(AxisValueProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets label text. This is a dependency property.
        /// </summary>
        [DefaultValue("- - -")]
        [Description("Gets or sets label text. This is a dependency property.")]
        public String LabelText
        {
            get
            {
                return (String)base.GetValue(LabelTextProperty);
            }
            set
            {
                base.SetValue(LabelTextProperty, value);
            }
        }
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this, so it must return a new instance of this exact type.
            return new CustomAxisTick();
        }
    }
}
