/*
 * Holds the settings for a scroll bar's buttons: their width, auto sizing and the arrow icon drawn
 * inside. Width, Icon and the inherited AutoSize are dependency properties. Their change callbacks
 * copy each new value into plain fields and into the button shape's width and height, then call
 * FQB(0u). Construction runs the base setup first and then builds a default triangle icon, whose
 * values are written back into the dependency properties so fields and properties agree. The
 * options object owns its icon: the icon is re-owned as a sub node, disposed when SetSymbol
 * replaces it, and disposed together with the options.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.TypeConverters;


namespace Arction.WPF.LightningChartUltimate
{				
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Scroll button options.")]
    [Serializable()]    
    public class ScrollButtonOptions : ScrollBoxOptions
    {        
        /// <summary>
        /// Backing integer width, starting at 10; CreateDefaultSymbol copies it into the icon width
        /// and into WidthProperty.
        /// </summary>
        internal int m_iWidth = 10;
        internal PointShapeStyle m_symbol;
        #region ScrollBoxOptions - Properties.        
        #region PropertyRegistrations.        
        /// <summary>
        /// Registered as Single with ScrollBoxOptions as the owner type; CoerceWidth raises values
        /// below 1 to 1 before WidthChanged sees them.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
           global::A.DK.B(4744),
           typeof(Single),
           typeof(ScrollBoxOptions),
           new PropertyMetadata(
               (Single)0,
               new PropertyChangedCallback(ScrollButtonOptions.WidthChanged),
               new CoerceValueCallback(ScrollButtonOptions.CoerceWidth)));

        /// <summary>
        /// Defaults to null; IconChanged hands the new value to SetSymbol, which builds the default
        /// icon when the value is null.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            global::A.DK.B(37880),
            typeof(PointShapeStyle),
            typeof(ScrollBoxOptions),
           new PropertyMetadata(
               (object)null,
               new PropertyChangedCallback(ScrollButtonOptions.IconChanged)));
        #endregion        
        #region When PropertyChanges.
        /// <summary>
        /// With auto size on, the button becomes square, with both sides taking GV.m_size.Height.
        /// With it off, the button goes back to the stored m_iWidth and m_iHeight. An unchanged
        /// flag returns before the shape is touched.
        /// </summary>
        internal static void AutoSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollButtonOptions option = (ScrollButtonOptions)d;
            bool autoSize = (bool)e.NewValue;
            if (option.m_bAutoSize == autoSize) return;
            option.m_bAutoSize = autoSize;
            if (option.m_bAutoSize)
            {
                option.m_buttonShape.m_fWidth = option.GV.m_size.Height;
                option.m_buttonShape.m_fHeight = option.m_buttonShape.m_fWidth;
            }
            else
            {
                option.m_buttonShape.m_fWidth = option.m_iWidth;
                option.m_buttonShape.m_fHeight = option.m_iHeight;
            }
            option.FQB(0u);
        }

        internal static void WidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollButtonOptions option = (ScrollButtonOptions)d;
            Single width = (Single)e.NewValue;
            // The fraction is truncated, so 12.9 becomes 12, and a later 12.2 then matches the
            // stored 12 and changes nothing.
            int newWidth = (int)width;
            if (option.m_iWidth == newWidth) return;
            option.m_iWidth = newWidth;
            // While auto sizing, the shape width follows GV.m_size.Width, and the new width is
            // only stored for use once auto size is turned off.
            if (option.m_bAutoSize)
            {
                option.m_buttonShape.m_fWidth = option.GV.m_size.Width;
            }
            else
            {
                option.m_buttonShape.m_fWidth = option.m_iWidth;
            }
            option.FQB(0u);
        }

        internal static void IconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollButtonOptions option = (ScrollButtonOptions)d;
            PointShapeStyle symbol = (PointShapeStyle)e.NewValue;
            // This is a reference comparison, so setting the same instance again is ignored. It
            // also stops the repeat call that CreateDefaultSymbol triggers through
            // SetCurrentValue, because m_symbol already points at the new icon by then.
            if ((object)option.m_symbol == (object)symbol) return;
            option.SetSymbol(symbol);
            option.FQB(0u);
        }
        #endregion
        #region Coerce
        internal static object CoerceWidth(DependencyObject d, object value)
        {                        
            Single width = (Single)value;        
            // For example, 0 or 0.4 becomes 1, so a width set through the dependency property
            // never makes m_iWidth smaller than 1.
            if (width < 1) width = 1;            
            return width;
        }
        #endregion        
        #region Properties.        
        [Description("Width.")]
        [DefaultValue(20)]
        public int Width
        {
            get
            {
                return this.m_iWidth;
            }
            set
            {
            }
        }        
        [Description("Arrow icons inside button.")]
        public PointShapeStyle Icon
        {
            get
            {
                return this.m_symbol;
            }
            set
            {
                this.SetSymbol(value);
                // This setter goes around IconProperty and its IconChanged callback, and reports
                // the change itself.
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }        
        #endregion        
        #endregion            
        #region ScrollButtonOptions - Methods.        
        #region Constructor and Destructor.        
        static ScrollButtonOptions()
        {
            // Gives ScrollButtonOptions an AutoSize default of true and sends changes to this
            // class's AutoSizeChanged in place of the base metadata.
            ScrollBoxOptions.AutoSizeProperty.OverrideMetadata(typeof(ScrollButtonOptions),
                new PropertyMetadata(true,
                    new PropertyChangedCallback(ScrollButtonOptions.AutoSizeChanged)));
        }

        public ScrollButtonOptions() : base()
        {
        }
        public ScrollButtonOptions(ScrollBar owner) : base(owner)
        {
        }
        protected override void Construct()
        {
            // The default icon is built after the base setup, and its values are then written into
            // this object's Width, Height and Icon properties.
            base.Construct();            
            this.CreateDefaultSymbol();
        }
        private void CreateDefaultSymbol()
        {
            // Each field is set directly and then mirrored into its dependency property with
            // SetCurrentValue, which changes the effective value without replacing the value
            // source.
            m_symbol = new PointShapeStyle(this);
            m_symbol.m_color1 = Color.Orange;
            m_symbol.m_color2 = Color.Black;
            m_symbol.m_color3 = Color.White;
            m_symbol.m_enumLinearGradientDirection = Direction.Right;
            m_symbol.m_enumGradientFill = GradientFillPoint.Edge;
            m_symbol.m_enumShape = Shape.Triangle;
            m_symbol.m_fAngle = 30;
            m_symbol.m_fHeight = 10;
            m_symbol.m_fWidth = m_iWidth;            
            m_symbol.SetCurrentValue(PointShapeStyle.Color1Property, ConversionRoutines.A(m_symbol.m_color1));
            m_symbol.SetCurrentValue(PointShapeStyle.Color2Property, ConversionRoutines.A(m_symbol.m_color2));
            m_symbol.SetCurrentValue(PointShapeStyle.Color3Property, ConversionRoutines.A(m_symbol.m_color3));
            m_symbol.SetCurrentValue(PointShapeStyle.LinearGradientDirectionProperty, m_symbol.m_enumLinearGradientDirection);
            m_symbol.SetCurrentValue(PointShapeStyle.GradientFillProperty, m_symbol.m_enumGradientFill);
            m_symbol.SetCurrentValue(PointShapeStyle.ShapeProperty, m_symbol.m_enumShape);
            m_symbol.SetCurrentValue(PointShapeStyle.AngleProperty, m_symbol.m_fAngle);
            m_symbol.SetCurrentValue(PointShapeStyle.HeightProperty, m_symbol.m_fHeight);
            m_symbol.SetCurrentValue(PointShapeStyle.WidthProperty, m_symbol.m_fWidth);
            // Width receives the icon width, which equals m_iWidth, so WidthChanged finds no
            // change and returns. Height receives the icon height of 10 cast to int.
            this.SetCurrentValue(WidthProperty, m_symbol.m_fWidth);
            this.SetCurrentValue(HeightProperty, (int)m_symbol.m_fHeight);
            this.SetCurrentValue(IconProperty, m_symbol);
        }

        ~ScrollButtonOptions()
        {
            this.Dispose();
        }
        #endregion
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);
            // The |= operator evaluates both calls, so the icon is re-owned even when the base
            // already reported a change.
            changed |= m_symbol.SetSubNodeOwners(this);
            return changed;
        }
        #region Dispose        
        /// <summary>
        /// Hides the base Dispose with new. The icon is disposed and the field is cleared, so a
        /// second call skips it.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            if (m_symbol != null)
            {
                m_symbol.Dispose();
                m_symbol = null;
            }
        }
        #endregion
        #region Extra.
        private void SetSymbol(PointShapeStyle symbol)
        {
            // The old icon is disposed only when it is a different instance, so passing the
            // current icon keeps it alive.
            if (m_symbol != null && (object)m_symbol != (object)symbol)
            {
                m_symbol.Dispose();
            }
            m_symbol = symbol;
            // A null icon is replaced by a freshly built default icon rather than left empty.
            if (m_symbol != null)
                m_symbol.SetSubNodeOwners(this);
            else
                CreateDefaultSymbol();
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable calls this factory when cloning; it returns a fresh instance made through
            // the parameterless constructor.
            return new ScrollButtonOptions();
        }
        #endregion        
        #endregion
    }    
}
