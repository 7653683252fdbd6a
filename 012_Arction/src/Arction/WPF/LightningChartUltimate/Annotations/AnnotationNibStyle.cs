/*
 * Holds the color, alpha and size factor of an annotation nib, keeping each WPF dependency
 * property mirrored in an internal field that other chart code reads. Each change callback
 * compares the new value with its mirror field, returns early when they are equal, stores the
 * value and then calls FireInvalidateEvent to notify the node tree and redraw the parent chart.
 * Color and Alpha are kept in step: changing one writes the other back through SetCurrentValue,
 * and the equality checks stop this from looping.
 */
namespace Arction.Wpf.Charting.Annotations
{
    using Arction.Wpf.Charting.TypeConverters;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Media;

    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation nib style.")]
    public class AnnotationNibStyle : ChartNode
    {
        // Members
        // Fields.
        internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.White);
        /// <summary>
        /// Mirror of AlphaProperty, kept equal to the alpha channel of the nib color.
        /// </summary>
        internal int m_iAlpha = 200;
        internal double m_dSizeFactor = 1.0;

        // Constructors.
        public AnnotationNibStyle()
        {
            // Copies the default color's alpha into Alpha so both properties start out consistent.
            CreateRelatedThingsYouNeedLater();
        }

        /// <summary>
        /// Passes the owning node to ChartNode so this style is attached to an owner from the
        /// start.
        /// </summary>
        public AnnotationNibStyle(IChartNode owner) : base(owner)
        {
            CreateRelatedThingsYouNeedLater();
        }

        // Properties
        // Dependency properties.
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(
            "Color", typeof(System.Windows.Media.Color),
            typeof(AnnotationNibStyle), new PropertyMetadata(
                System.Windows.Media.Color.FromArgb(200, 255, 255, 255), new PropertyChangedCallback(ColorChanged)));


        /// <summary>
        /// Default 200 matches the alpha of the default color.
        /// </summary>
        public static readonly DependencyProperty AlphaProperty =
            DependencyProperty.Register(
            "Alpha", typeof(int), typeof(AnnotationNibStyle),
            new PropertyMetadata(200, new PropertyChangedCallback(AlphaChanged)));


        public static readonly DependencyProperty SizeFactorProperty =
            DependencyProperty.Register(
            "SizeFactor", typeof(double), typeof(AnnotationNibStyle),
            new PropertyMetadata(1.0, new PropertyChangedCallback(SizeFactorChanged)));

        // Dependency properties change callbacks.
        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationNibStyle nibStyle = (AnnotationNibStyle)d;
            // The incoming WPF color is converted because m_color is kept as a System.Drawing
            // color.
            System.Drawing.Color newValue = ConversionRoutines.MediaColorToWinformsColor((System.Windows.Media.Color)e.NewValue);

            // This early return ends the round trip when AlphaChanged writes a color back that is
            // already stored.
            if (nibStyle.m_color == newValue)
            {
                return;
            }

            nibStyle.m_color = newValue;
            // Example: setting Color to ARGB(128, 255, 0, 0) makes Alpha 128; the AlphaChanged
            // callback this may raise finds m_iAlpha already 128 and returns.
            nibStyle.m_iAlpha = newValue.A;
            nibStyle.SetCurrentValue(AlphaProperty, nibStyle.m_iAlpha);
            nibStyle.FireInvalidateEvent(0);
        }

        internal static void AlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationNibStyle nibStyle = (AnnotationNibStyle)d;
            int newValue = (int)e.NewValue;

            // Returns when the field already holds the value, as happens when ColorChanged has
            // just pushed the alpha here.
            if (nibStyle.m_iAlpha == newValue)
            {
                return;
            }

            nibStyle.m_iAlpha = newValue;

            System.Windows.Media.Color newCol = ConversionRoutines.WinformsColorToMediaColor(nibStyle.m_color);
            // Keeps RGB and swaps only the alpha, e.g. alpha 100 on white ARGB(200, 255, 255, 255)
            // gives ARGB(100, 255, 255, 255).
            newCol = System.Windows.Media.Color.FromArgb((byte)nibStyle.m_iAlpha, newCol.R, newCol.G, newCol.B);
            // m_color still holds the old alpha at this point, so the ColorChanged callback this
            // raises stores the new color and finds Alpha already matching.
            nibStyle.SetCurrentValue(ColorProperty, newCol);
            nibStyle.FireInvalidateEvent(0);
        }

        internal static void SizeFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnotationNibStyle nibStyle = (AnnotationNibStyle)d;
            double newValue = (double)e.NewValue;

            // Exact double comparison, so any nonequal value, however close, is stored and
            // redraws.
            if (nibStyle.m_dSizeFactor == newValue)
            {
                return;
            }

            nibStyle.m_dSizeFactor = newValue;
            nibStyle.FireInvalidateEvent(0);
        }

        // Methods
        internal void FireInvalidateEvent(uint uiEventType)
        {
            // When the style is not yet attached to a chart this is null and the change is neither
            // propagated nor redrawn.
            LightningChart lc = ChartNode.GetParentLightningChart(this);

            if (lc != null)
            {
                // Prevent some chart events.
                lock (lc.m_lockObjInvalidateCounter)
                {
                    // The counter stays raised while ChildPropertyChanged runs, so any nested
                    // FireInvalidateEvent sees a nonzero count and skips its own redraw.
                    lc.m_iPauseInvalidateCounter++;
                }

                ChildPropertyChanged(this, this, uiEventType, "");

                // Continue to normal event state.
                lock (lc.m_lockObjInvalidateCounter)
                {
                    lc.m_iPauseInvalidateCounter--;
                }

                // Only the call that brings the counter back to zero calls InvalidateVisual, so
                // the chart redraws once after the outermost change.
                if (lc.m_iPauseInvalidateCounter == 0)
                {
                    lc.InvalidateVisual();
                }
            }

        }

        /// <summary>
        /// Sets related things you need later.
        /// </summary>
        internal virtual void CreateRelatedThingsYouNeedLater()
        {
            // SetCurrentValue sets the effective Alpha value without replacing any binding or
            // local value on the property.
            m_iAlpha = m_color.A;
            SetCurrentValue(AlphaProperty, m_iAlpha);
        }

        /// <summary>
        /// Gets or sets nib color.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets nib color. This is a dependency property.")]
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

        /// <summary>
        /// Gets or sets nib color alpha.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets nib color alpha. This is a dependency property.")]
        [DefaultValue(200)]
        public int Alpha
        {
            get
            {
                return (int)GetValue(AlphaProperty);
            }

            set
            {
                SetValue(AlphaProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets size factor. 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets size factor. This is a dependency property.")]
        [DefaultValue(typeof(double), "1")]
        public double SizeFactor
        {
            get
            {
                return (double)GetValue(SizeFactorProperty);
            }

            set
            {
                SetValue(SizeFactorProperty, value);
            }
        }

        // Overrides.
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this override so clones are created as the same type.
            return new AnnotationNibStyle();
        }

        /// <summary>
        /// User friendly name for this object.
        /// </summary>
        /// <returns>Name.</returns>
        public override string ToString()
        {
            // Returns an empty string for every instance.
            return "";
        }
    }
}
