/*
 * Defines one step of a value range palette: a color, a maximum value and a legend-label flag.
 * Each is a WPF dependency property mirrored in an internal field. A change runs a static callback
 * that updates the field and, only when the value differs, calls NotifyChanged, which passes the
 * change up the node tree and invalidates the chart. The color-and-value constructors set the
 * fields, call the owner's SHD, then push the values into the dependency properties. After
 * deserialization, SetSubNodeOwners restores the owner link, which is not serialized.
 */
using System; 
using System.Drawing; 
using System.Windows; 
using System.Windows.Media; 
using System.ComponentModel; 
using System.Runtime.Serialization; 
using A;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Characters;
using Arction.WPF.LightningChartUltimate.ChartData;
using Arction.WPF.LightningChartUltimate.ColdClientConnection;
using Arction.WPF.LightningChartUltimate.Common;
using Arction.WPF.LightningChartUltimate.MapType;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Maps.Demo;
using Arction.WPF.LightningChartUltimate.Maps.Enums;
using Arction.WPF.LightningChartUltimate.Models;
using Arction.WPF.LightningChartUltimate.Numerics;
using Arction.WPF.LightningChartUltimate.Statistics;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.XYData; 
namespace Arction.WPF.LightningChartUltimate
{
    
    
    
    /// <summary>
    /// Palette step. 
    /// </summary>
    [Serializable()]
    [Description("Palette step.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class PaletteStep : ChartNode
    {
        
        /// <summary>
        /// Set only by the internal constructor, from its createdByPaletteConstructor argument.
        /// </summary>
        internal bool m_bIsCreatedByPaletteContructor = false;
        
        /// <summary>
        /// Both public constructors that take an owner set this to true; the internal and
        /// parameterless constructors leave it false.
        /// </summary>
        internal bool m_bIsCreatedByUserCode = false;
        
        /// <summary>
        /// Not serialized; OnDeserialized restores it through SetSubNodeOwners.
        /// </summary>
        [NonSerialized()]
        internal ValueRangePalette m_palette;
        
        /// <summary>
        /// Cached System.Drawing form of Color, kept in step by ColorChanged; the LightGray default
        /// matches the dependency property default.
        /// </summary>
        internal System.Drawing.Color m_color = System.Drawing.Color.LightGray;
        
        /// <summary>
        /// Cached MaxValue; starts at 0, matching the dependency property default.
        /// </summary>
        internal double m_dMaxValue = 0;
        
        /// <summary>
        /// Cached ShowLegendLabel; starts true, matching the dependency property default.
        /// </summary>
        internal bool m_bShowLegendLabel = true;
        
        #region Dependency properties
        /// <summary>
        /// Step color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(global::A.DK.B(1062), typeof(System.Windows.Media.Color), typeof(PaletteStep), new PropertyMetadata(System.Windows.Media.Colors.LightGray, ColorChanged));
        
        /// <summary>
        /// Step maximum value. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(global::A.DK.B(17671), typeof(double), typeof(PaletteStep), new PropertyMetadata((double)0, MaxValueChanged));
        
        /// <summary>
        /// Show palette step labels. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowLegendLabelProperty = DependencyProperty.Register(global::A.DK.B(17688), typeof(bool), typeof(PaletteStep), new PropertyMetadata(true, ShowLegendLabelChanged));
        #endregion

        
        /// <summary>
        /// Main constructor
        /// </summary>
        public PaletteStep(ValueRangePalette owner)
            : 
                base(owner)
        {
            m_palette = owner;
            // Unlike the color-and-value constructor, this one leaves color and maximum at their
            // defaults and does not call SHD.
            this.m_bIsCreatedByUserCode = true;
        }

        
        /// <summary>
        /// Main constructor
        /// </summary>
        public PaletteStep(ValueRangePalette owner, System.Windows.Media.Color color, double value)
            : 
                base(owner)
        {
            this.m_bIsCreatedByUserCode = true;
            m_palette = owner;
            m_color = ConversionRoutines.B(color);
            m_dMaxValue = value;
        
            m_palette.SHD();

            // The fields are already set, so the callbacks compare against them; for the maximum,
            // MaxValueChanged finds them equal and returns without calling NotifyChanged.
            // SetCurrentValue changes the value without replacing a binding or local value source.
            this.SetCurrentValue(MaxValueProperty, m_dMaxValue);
            this.SetCurrentValue(ColorProperty, ConversionRoutines.A(m_color));
        }
        
        /// <summary>
        /// Same steps as the public color-and-value constructor, except that it records
        /// createdByPaletteConstructor and does not mark the step as created by user code.
        /// </summary>
        internal PaletteStep(ValueRangePalette owner, System.Windows.Media.Color color, double value, bool createdByPaletteConstructor)
            : 
                base(owner)
        {
            this.m_bIsCreatedByPaletteContructor = createdByPaletteConstructor;
            m_color = ConversionRoutines.B(color);
            m_dMaxValue = value;
            m_palette = owner;
            m_palette.SHD();
            this.SetCurrentValue(MaxValueProperty, m_dMaxValue);
            this.SetCurrentValue(ColorProperty, ConversionRoutines.A(m_color));
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public PaletteStep()
        {
            
        }

        ~PaletteStep()
        { 
            Dispose();   
        }
        
        public void Dispose()
        { 
        }
        
        /// <summary>
        /// Runs the base owner assignment, then sets m_palette by casting this.A with as, so
        /// m_palette is null when that value is not a ValueRangePalette; returns the base result
        /// unchanged.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bBase = base.SetSubNodeOwners(ownerNode);
            m_palette = this.A as ValueRangePalette;
            return bBase;
        }

        
        /// <summary>
        /// Runs after deserialization to rebuild m_palette, passing this step itself as the owner
        /// node argument.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }
        
        public override string ToString()
        {
            // An empty string, so the step shows no text wherever ToString is used.
            return "";
        }
        
        /// <summary>
        /// Get or set step color.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets step color. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }
        
        internal static void MaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Example: setting MaxValue to 10 when the cache already holds 10 returns early and
            // sends no notification.
            PaletteStep maxValuePatched = (PaletteStep)d;
            double maxValue = (double)e.NewValue;
            if (maxValuePatched.m_dMaxValue == maxValue) return;
            maxValuePatched.m_dMaxValue = maxValue;
            maxValuePatched.NotifyChanged(0U);
        }
        
        /// <summary>
        /// Get or set step maximum value.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets step maximum value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double MaxValue
        {
            get
            {
                // Reads the dependency property, not the cached m_dMaxValue field.
                return (double)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }
        
        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaletteStep colorPatched = (PaletteStep)d;
            // The new WPF color is converted before comparing, so only a change in the resulting
            // System.Drawing color triggers a notification.
            System.Drawing.Color color = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (colorPatched.m_color == color) return;
            colorPatched.m_color = color;
            colorPatched.NotifyChanged(0U);
        }
        
        internal static void ShowLegendLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips notification when the cached flag already matches the new value.
            PaletteStep showLegendLabelPatched = (PaletteStep)d;
            System.Boolean showLegendLabel = (System.Boolean)e.NewValue;
            if (showLegendLabelPatched.m_bShowLegendLabel == showLegendLabel) return;
            showLegendLabelPatched.m_bShowLegendLabel = showLegendLabel;
            showLegendLabelPatched.NotifyChanged(0U);
        }
        
        /// <summary>
        /// Show palette step labels.
        /// This is a dependency property.
        /// </summary>
        [Description("Show palette step labels.")]
        [DefaultValue(true)]
        public bool ShowLegendLabel
        {
            get
            {
                return (bool)GetValue(ShowLegendLabelProperty);
            }
            set
            {
                SetValue(ShowLegendLabelProperty, value);
            }
        }
        
        internal void NotifyChanged(uint updateType)
        {
            // With no chart found for this node, the change is dropped.
            LightningChartUltimate chart = ChartNode.EQB(this);
            if (chart == null) return;
            // The chart's ACB counter is raised under the CBB lock for the duration of
            // ChildPropertyChanged; nested notifications see a nonzero counter, so only the
            // outermost call invalidates the chart.
            lock (chart.CBB)
                chart.ACB++;
            this.ChildPropertyChanged(this, this, updateType, "");
            lock (chart.CBB)
                chart.ACB--;
            // InvalidateVisual runs only once the counter is back at zero.
            if (chart.ACB == 0)
                chart.InvalidateVisual();
        } 
        
        /// <summary>
        /// Freezable requires this override to create new instances; it returns a step built by the
        /// parameterless constructor, with no owner.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PaletteStep();
        }
    }
}
