/*
 * Holds the look of a scroll bar's buttons as WPF dependency properties and copies each accepted
 * value into an internal PointShapeStyle, which is the shape that gets drawn. Each
 * property-changed callback converts the new value where needed and returns early if the shape
 * already holds it. Otherwise it writes the value and calls ApplyChanges, which notifies the chart
 * node tree and redraws the owning chart. The button height has two sources: with AutoSize on it
 * follows the owner scroll bar's height, and with it off it uses the Height property. That choice
 * is made again on Height changes, on AutoSize changes and whenever owners are relinked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Arction.WPF.LightningChartUltimate
{
    [Serializable()]
    [Description("Scroll bar button options.")]
    [TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class ScrollBoxOptions : ChartNode
    {
        /// <summary>
        /// Excluded from serialization, so after deserialization it stays null until
        /// SetSubNodeOwners derives it again from the owner node.
        /// </summary>
        [NonSerialized()]
        internal ScrollBar m_enumOwnerScrollBar; 
        /// <summary>
        /// Drawable shape holding the effective colors, gradient, border, shape kind and size;
        /// created in Construct and released in Dispose, and every property callback writes into
        /// it.
        /// </summary>
        internal PointShapeStyle m_buttonShape;
        /// <summary>
        /// Mirrors AutoSize for the comparison in AutoSizeChanged; it starts true to match the
        /// property default, so only a real switch passes that check.
        /// </summary>
        internal bool m_bAutoSize = true;
        /// <summary>
        /// Requested height, kept even while AutoSize is on so that switching AutoSize off restores
        /// it; Construct sets it to 10 through the Height property, replacing this initial 20.
        /// </summary>
        internal int m_iHeight = 20;
        /// <summary>
        /// Current button style; SetStyle turns it into the shape kind.
        /// </summary>
        internal ScrollButtonStyle m_style = ScrollButtonStyle.Rectangle;

       
        public ScrollBoxOptions() : base()
        {
            // Construct builds the shape and syncs the dependency properties, so both constructors
            // run it before any property can change.
            Construct();
        }

        public ScrollBoxOptions(ScrollBar owner)
            : base((IChartNode)owner)
        {
            // The owner handed to the base is not cached as m_enumOwnerScrollBar here; that
            // happens in SetSubNodeOwners.
            Construct();
        }

        public static readonly DependencyProperty AutoSizeProperty = DependencyProperty.Register("AutoSize",
                typeof(bool), typeof(ScrollBoxOptions), new PropertyMetadata(true, AutoSizeChanged));

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height",
                typeof(int), typeof(ScrollBoxOptions), new PropertyMetadata(20, HeightChanged,
                    delegate(DependencyObject d, object v)
                    {
                        int value = (int)v;
                        // Coercion clamps zero and negative heights to 1 before HeightChanged sees
                        // them, e.g. -5 is stored as 1.
                        if (value < 1) value = 1;       
                        return value;
                    }));

        /// <summary>
        /// The Red defaults of Color1 and Color2 are replaced in Construct by the shape's own
        /// colors through SetCurrentValue.
        /// </summary>
        public static readonly DependencyProperty Color1Property = DependencyProperty.Register("Color1",
              typeof(Color), typeof(ScrollBoxOptions), new PropertyMetadata(Colors.Red, Color1Changed));

        public static readonly DependencyProperty Color2Property = DependencyProperty.Register("Color2",
             typeof(Color), typeof(ScrollBoxOptions), new PropertyMetadata(Colors.Red, Color2Changed));

        public static readonly DependencyProperty GradientFillProperty = DependencyProperty.Register("GradientFill",
             typeof(GradientFillPoint), typeof(ScrollBoxOptions), new PropertyMetadata(GradientFillPoint.Linear, GradientFillChanged));

        public static readonly DependencyProperty LinearGradientDirectionProperty = DependencyProperty.Register("LinearGradientDirection",
             typeof(Direction), typeof(ScrollBoxOptions), new PropertyMetadata(Direction.Down, LinearGradientDirectionChanged));

        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth",
            typeof(float), typeof(ScrollBoxOptions), new PropertyMetadata(0.0f, BorderWidthChanged,
                    delegate(DependencyObject d, object v)
                    {
                        float value = (float)v;
                        // Negative border widths are coerced to 0, e.g. -2 becomes 0.
                        if (value < 0) value = 0;
                        return value;
                    }));

        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor",
            typeof(Color), typeof(ScrollBoxOptions), new PropertyMetadata(Colors.Red, BorderColorChanged));

        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style",
            typeof(ScrollButtonStyle), typeof(ScrollBoxOptions), new PropertyMetadata(ScrollButtonStyle.Rectangle, StyleChanged));
       
        [Description("Gets or sets if automatically size the scroll buttons. Height is set to match bar height. This is a dependency property.")]
        [DefaultValue(true)]
        public bool AutoSize
        {
            get { return (bool)GetValue(AutoSizeProperty); }
            set { SetValue(AutoSizeProperty, value); }
        }

        [Description("Gets or sets height. This is a dependency property.")]
        [DefaultValue(20)]   
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        [Description("Gets or sets color 1. This is a dependency property.")]
        public Color Color1
        {
            get { return (Color)GetValue(Color1Property); }
            set { SetValue(Color1Property, value); }
        }

        [Description("Gets or sets color 2. This is a dependency property.")]
        public Color Color2
        {
            get { return (Color)GetValue(Color2Property); }
            set { SetValue(Color2Property, value); }
        }

        [Description("Gets or sets gradient fill. This is a dependency property.")]
         public GradientFillPoint GradientFill
        {
            get { return (GradientFillPoint)GetValue(GradientFillProperty); }
            set { SetValue(GradientFillProperty, value); }
        }

        [Description("Gets or sets gradient direction. This is a dependency property.")]
        [DefaultValue(Direction.Down)]
        public Direction LinearGradientDirection
        {
           
            get { return (Direction)GetValue(LinearGradientDirectionProperty); }
            set { SetValue(LinearGradientDirectionProperty, value); }
        }

        [Description("Gets or sets border width. This is a dependency property.")]
        [DefaultValue(typeof(float), "0")]
        public float BorderWidth
        {
            get { return (float)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        [Description("Gets or sets border color. This is a dependency property.")]
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        [DefaultValue(ScrollButtonStyle.Rectangle)]
        [Description("Gets or sets button style. This is a dependency property.")]
        public ScrollButtonStyle Style
        {
            get { return (ScrollButtonStyle)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        internal static void AutoSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            bool v = (bool)e.NewValue;
            // Returns early when the stored flag already matches, so setting the same value
            // requests no redraw.
            if (s.m_bAutoSize == v) return;
            s.SetValues(v);
            s.ApplyChanges(0u);            
        }

        internal static void HeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            int v = (int)e.NewValue;
            if (s.m_iHeight == v) return;
            s.m_iHeight = v;          

            // With AutoSize on, the shape takes the owner scroll bar's height; if no scroll bar is
            // linked yet, the shape height stays as it is and the new value waits in m_iHeight
            // until AutoSize is turned off.
            if (s.m_bAutoSize)
            {
                if (s.m_enumOwnerScrollBar != null)
                {
                    s.m_buttonShape.m_fHeight = s.m_enumOwnerScrollBar.m_size.Height;
                }
            }
            else
            {
                // The requested height becomes the shape height, e.g. Height 25 with AutoSize off
                // gives a shape 25 units high.
                s.m_buttonShape.m_fHeight = s.m_iHeight;
            }
            s.ApplyChanges(0u);            
        }

        internal static void Color1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            // The shape stores System.Drawing colors, so the WPF color is converted first; the
            // comparison is with the shape's value, not the old property value.
            System.Drawing.Color v = ConversionRoutines.ConvertMediaColorToDrawingColor((Color)e.NewValue);
            if (s.m_buttonShape.m_color1 == v) return;
            s.m_buttonShape.m_color1 = v;          
            s.ApplyChanges(0u);            
        }

        internal static void Color2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            System.Drawing.Color v = ConversionRoutines.ConvertMediaColorToDrawingColor((Color)e.NewValue);
            if (s.m_buttonShape.m_color2 == v) return;
            s.m_buttonShape.m_color2 = v;            
            s.ApplyChanges(0u);           
        }

        internal static void GradientFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            GradientFillPoint v = (GradientFillPoint)e.NewValue;
            if (s.m_buttonShape.m_enumGradientFill == v) return;
            s.m_buttonShape.m_enumGradientFill = v;           
            s.ApplyChanges(0u);           
        }

        internal static void LinearGradientDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            Direction v = (Direction)e.NewValue;
            if (s.m_buttonShape.m_enumLinearGradientDirection == v) return;
            s.m_buttonShape.m_enumLinearGradientDirection = v;
            s.ApplyChanges(0u);         
        }

        internal static void BorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            float v = (float)e.NewValue;
            // Exact float comparison; the value has already been coerced above, so it is never
            // negative here.
            if (s.m_buttonShape.m_fBorderWidth == v) return;
            s.m_buttonShape.m_fBorderWidth = v;            
            s.ApplyChanges(0u);           
        }

        internal static void BorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            System.Drawing.Color v = ConversionRoutines.ConvertMediaColorToDrawingColor((Color)e.NewValue);
            if (s.m_buttonShape.m_colorBorder == v) return;
            s.m_buttonShape.m_colorBorder = v;            
            s.ApplyChanges(0u);           
        }

        internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollBoxOptions s = (ScrollBoxOptions)d;
            ScrollButtonStyle v = (ScrollButtonStyle)e.NewValue;
            if (s.m_style == v) return;
            s.SetStyle(v);            
            s.ApplyChanges(0u);            
        }
                
        /// <summary>
        /// Raises the change notification through ChildPropertyChanged while the chart's disable
        /// counter is raised, then redraws only if the counter is back to zero. If such calls nest,
        /// e.g. an outer call takes the counter from 0 to 1 and an inner one from 1 to 2 and back
        /// to 1, only the outer call reaches 0 and InvalidateVisual runs once. When no chart is
        /// found nothing happens.
        /// </summary>
        internal void ApplyChanges(uint eventID)
        {
            LightningChartUltimate chart = (LightningChartUltimate)this.GetBaseChart();
            if (chart != null)
            {
                lock (chart.m_LockObject)
                {
                    // The increment and the decrement each take the chart's lock object.
                    chart.m_iDisableApplyingPropertyChanges++;
                }
                this.ChildPropertyChanged(this, this, eventID, "");
                lock (chart.m_LockObject)
                {
                    chart.m_iDisableApplyingPropertyChanges--;
                }
                if (chart.m_iDisableApplyingPropertyChanges == 0)
                {
                    chart.InvalidateVisual();
                }                
            }
        }
             
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning asks for a fresh instance here; its constructor runs Construct, so
            // ClonePrivates has a shape to write into.
            return new ScrollBoxOptions();
        }

        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);
            ScrollBoxOptions source = sourceFreezable as ScrollBoxOptions;
            // The shape values are copied into this instance's own PointShapeStyle.
            this.m_buttonShape.m_color1 = source.m_buttonShape.m_color1;
            this.m_buttonShape.m_color2 = source.m_buttonShape.m_color2;
            this.m_buttonShape.m_color3 = source.m_buttonShape.m_color3;
            this.m_buttonShape.m_colorBorder = source.m_buttonShape.m_colorBorder;
            this.m_buttonShape.m_enumLinearGradientDirection = source.m_buttonShape.m_enumLinearGradientDirection;
            this.m_buttonShape.m_enumGradientFill = source.m_buttonShape.m_enumGradientFill;
            this.m_buttonShape.m_enumShape = source.m_buttonShape.m_enumShape;
            this.m_buttonShape.m_fHeight = source.m_buttonShape.m_fHeight;
            this.m_buttonShape.m_fWidth = source.m_buttonShape.m_fWidth;
            this.m_buttonShape.m_fBorderWidth = source.m_buttonShape.m_fBorderWidth;
            // The owner scroll bar reference is shared with the source rather than copied, so the
            // clone reads heights from the same scroll bar until SetSubNodeOwners relinks it.
            this.m_enumOwnerScrollBar = source.m_enumOwnerScrollBar;
        }

        /// <summary>
        /// Sets the shape defaults first, then pushes them into the dependency properties with
        /// SetCurrentValue. Because each callback compares against the shape, values already
        /// present return early. For example, Color1 changes from its Red default to (240,240,240),
        /// and Color1Changed finds that color already in m_color1 and returns. Height is the
        /// exception: m_iHeight goes from 20 to 10, so its callback proceeds and calls
        /// ApplyChanges.
        /// </summary>
        protected virtual void Construct()
        {
            this.m_buttonShape = new PointShapeStyle(this);
            this.m_buttonShape.m_color1 = System.Drawing.Color.FromArgb(240, 240, 240);
            this.m_buttonShape.m_color2 = System.Drawing.Color.FromArgb(100, 100, 100);
            this.m_buttonShape.m_color3 = System.Drawing.Color.White;
            this.m_buttonShape.m_enumLinearGradientDirection = Direction.Down;
            this.m_buttonShape.m_enumGradientFill = GradientFillPoint.Linear;
            this.m_buttonShape.m_enumShape = Shape.Rectangle;
            this.m_buttonShape.m_fHeight = 10;
            this.m_buttonShape.m_fWidth = 10;
            this.m_buttonShape.m_fBorderWidth = 1;

            this.SetCurrentValue(Color1Property, ConversionRoutines.ConvertDrawingColorToMediaColor(m_buttonShape.m_color1));
            this.SetCurrentValue(Color2Property, ConversionRoutines.ConvertDrawingColorToMediaColor(m_buttonShape.m_color2));
            this.SetCurrentValue(LinearGradientDirectionProperty, m_buttonShape.m_enumLinearGradientDirection);
            this.SetCurrentValue(GradientFillProperty, m_buttonShape.m_enumGradientFill);
            this.SetCurrentValue(StyleProperty, m_style);
            this.SetCurrentValue(BorderWidthProperty, m_buttonShape.m_fBorderWidth);
            // The float shape height of 10 is truncated to int for the Height property.
            this.SetCurrentValue(HeightProperty, (int)m_buttonShape.m_fHeight);
        }


        ~ScrollBoxOptions()
        {
            // Dispose only releases the shape and clears the reference, so a second call finds
            // null and does nothing.
            Dispose();
        }

        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Relinks owners after deserialization, which restores m_enumOwnerScrollBar and
            // applies the height rule again.
            SetSubNodeOwners(this);
        }


        public void Dispose()
        {
            if (this.m_buttonShape != null)
            {
                this.m_buttonShape.Dispose();
                this.m_buttonShape = null;
            }
        }

        /// <summary>
        /// Stores the AutoSize flag and recomputes the shape height from it, using the same rule as
        /// HeightChanged and SetSubNodeOwners.
        /// </summary>
        private void SetValues(bool autoSize)
        {
           
            m_bAutoSize = autoSize;
            if (m_bAutoSize)
            {
                if (m_enumOwnerScrollBar != null)
                {
                    m_buttonShape.m_fHeight = m_enumOwnerScrollBar.m_size.Height;
                }
            }
            else
            {
                m_buttonShape.m_fHeight = m_iHeight;
            }

        }

        private void SetStyle(ScrollButtonStyle style)
        {
            m_style = style;
            // Only Rectangle gives a rectangle; every other style value becomes a circle.
            if (m_style == ScrollButtonStyle.Rectangle)
            {
                m_buttonShape.m_enumShape = Shape.Rectangle;
            }
            else
            {
                m_buttonShape.m_enumShape = Shape.Circle;
            }
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool isSetAsSubNode = base.SetSubNodeOwners(ownerNode);
            // The as cast leaves the field null when the owner is not a ScrollBar, and then
            // AutoSize leaves the shape height unchanged.
            this.m_enumOwnerScrollBar = this.m_enumOwnerNode as ScrollBar;
            // The result is true if either the base linking or the shape's own linking returned
            // true.
            isSetAsSubNode |= m_buttonShape.SetSubNodeOwners(this);

            // The height is applied again here because the owner, and with it the automatic
            // height, may have just changed.
            if (m_bAutoSize)
            {
                if (m_enumOwnerScrollBar != null)
                {
                    m_buttonShape.m_fHeight = m_enumOwnerScrollBar.m_size.Height;
                }
            }
            else
            {
                m_buttonShape.m_fHeight = m_iHeight;
            }

            return isSetAsSubNode;
        }
    }
}
