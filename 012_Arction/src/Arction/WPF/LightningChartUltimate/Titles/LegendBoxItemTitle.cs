/*
 * Holds the title text of a legend box item together with its font and color, and forwards them to
 * a private BorderedFilledTitle held in m_titleRenderer. Font, Color and Text are dependency
 * properties. Their static callbacks mirror each new value into a field and into the renderer,
 * then report through Changed with a flag chosen per property. Changed wraps the child
 * notification in the main chart's change counter and invalidates the chart only when that counter
 * returns to zero. Both constructors call Construct, which creates the default font before the
 * renderer, and ClonePrivates builds a separate renderer for each clone.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

#endregion
namespace Arction.WPF.LightningChartUltimate.Titles
{
    #region LegendBoxItemTitle
    /// <summary>
    /// LegendBox item title.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]    
	[Description("LegendBox item title.")]
    public class LegendBoxItemTitle : ChartNode
    {
        #region Dependency properties

        #region FontProperty
        /// <summary>
        /// Struct for indicating the Font dependency property.
        /// </summary>
        public static readonly DependencyProperty FontProperty =
            DependencyProperty.Register(
            "Font",
            typeof(WPFFont),
            typeof(LegendBoxItemTitle),
            new PropertyMetadata(
            null,
            FontChanged));

        /// <summary>
        /// Gets or sets title font. This is a dependency property.
        /// </summary>
        [Description("Gets or sets title font. This is a dependency property.")]
        public WPFFont Font
        {
            get
            {
                return (WPFFont)GetValue(FontProperty);
            }

            set
            {
                SetValue(FontProperty, value);
            }
        }
        #endregion

        #region ColorProperty
        /// <summary>
        /// Struct for indicating the Color dependency property.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(
            "Color",
            typeof(System.Windows.Media.Color),
            typeof(LegendBoxItemTitle),
            new PropertyMetadata(
            System.Windows.Media.Colors.White,
            ColorChanged));

        /// <summary>
        /// Gets or sets color. This is a dependency property..
        /// </summary>
        [Description("Gets or sets color. This is a dependency property..")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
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
        #endregion

        #region TextProperty
        /// <summary>
        /// Struct for indicating the Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(LegendBoxItemTitle),
            new PropertyMetadata(
            "Title",
            TextChanged));

        /// <summary>
        /// Gets or sets title text. This is a dependency property.
        /// </summary>
        [Description("Gets or sets title text. This is a dependency property.")]
        [DefaultValue("Title")]
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value);
            }
        }
        #endregion

        #endregion Dependency properties

        #region Internal variables
        /// <summary>
        /// Not serialized. Construct and ClonePrivates each build a new one and copy in the text,
        /// font and color, so every instance has its own renderer.
        /// </summary>
        [NonSerialized]
        internal BorderedFilledTitle m_titleRenderer;
        internal WPFFont m_font;
        /// <summary>
        /// The initial color and text match the White and "Title" defaults of the dependency
        /// properties, so the renderer starts with the same values the properties report.
        /// </summary>
        internal System.Drawing.Color m_color = System.Drawing.Color.White;
        internal string m_strTitleText = "Title";
        /// <summary>
        /// FontChanged and TextChanged clear this to empty, but ColorChanged does not.
        /// ClonePrivates copies it from the source.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_rectDrawn = System.Drawing.RectangleF.Empty;
        #endregion

        #region Constructors

        #region Short form constructors

        /// <summary>
        /// LegendBoxItemTitle
        /// </summary>
        public LegendBoxItemTitle()
        {
            Construct();
        }
        /// <summary>
        /// LegendBoxItemTitle
        /// </summary>
        /// <param name="owner">LegendBoxItemTitle owner chart</param>
        public LegendBoxItemTitle(IChartNode owner) : base(owner)
        {
            Construct();
        }

        #endregion

        #region Long form constructors
        #endregion Long form constructors

        #endregion Constructors

        #region Methods

        ~LegendBoxItemTitle()
        {
            if (m_font != null)
            {
                m_font = null;
            }
        }

        #region Construct()

        /// <summary>
        /// Internal method for constructing chart with all necessary sub nodes.
        /// </summary>
        protected virtual void Construct()
        {
            // CreateFont must come first because the renderer is given m_font. The renderer then
            // receives the current text, font and color fields.
            CreateFont();
            m_titleRenderer = new BorderedFilledTitle(this);
            m_titleRenderer.m_strTitleText = m_strTitleText;
            m_titleRenderer.m_font = m_font;
            m_titleRenderer.m_color = m_color;
        }
        #endregion

        #region CreateFont()
        /// <summary>
        /// Internal method for creating Title font.
        /// </summary>
        protected virtual void CreateFont()
        {
            m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
            m_font.SetSubNodeOwners(this);
            // m_font is assigned before SetCurrentValue. The FontChanged callback this raises
            // finds an equal, non-null font and returns before touching m_titleRenderer, which
            // does not exist yet during Construct.
            SetCurrentValue(FontProperty, m_font);
        }
        #endregion

        #region SetSubNodeOwners()
        /// <summary>
        /// SetSubNodeOwners
        /// </summary>
        /// <param name="ownerNode">Owner node</param>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool modificationDone = base.SetSubNodeOwners(ownerNode);

            // A null font triggers a full Construct, which makes a new font and a new renderer
            // from the current fields and counts as a modification. The font is then re-owned in
            // either case.
            if (m_font == null) { Construct(); modificationDone = true; }
            if (m_font != null) { modificationDone |= m_font.SetSubNodeOwners(this); }

            return modificationDone;
        }
        #endregion

        #region Property change forwarders

        internal static void FontChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            LegendBoxItemTitle This = (LegendBoxItemTitle)d;

            var value = (WPFFont)e.NewValue;
            // Unlike the other callbacks, the equality check stops only for a non-null font. A
            // null value is still stored, handed to the renderer and reported.
            if (This.m_font == value && value != null)
            {
                return;
            }

            This.m_font = value;
            This.m_titleRenderer.m_font = This.m_font;
            This.m_rectDrawn = (System.Drawing.RectangleF)Rectangle.Empty;
            This.Changed(65536);
            return;
        }

        internal static void ColorChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            LegendBoxItemTitle This = (LegendBoxItemTitle)d;

            // The WPF color is converted to a System.Drawing color first, so the equality check
            // and the renderer both use the converted value.
            var value = ConversionRoutines.ConvertToSDColor((System.Windows.Media.Color)e.NewValue);
            if (This.m_color == value)
            {
                return;
            }

            This.m_color = value;
            This.m_titleRenderer.m_color = This.m_color;
            This.Changed(0);
            return;
        }

        internal static void TextChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            LegendBoxItemTitle This = (LegendBoxItemTitle)d;

            var value = (string)e.NewValue;
            // Uses string equality, so reassigning the same text raises no notification and leaves
            // m_rectDrawn as it is.
            if (This.m_strTitleText == value)
            {
                return;
            }

            This.m_strTitleText = value;
            This.m_titleRenderer.m_strTitleText = This.m_strTitleText;
            This.m_rectDrawn = (System.Drawing.RectangleF)Rectangle.Empty;
            This.Changed(65552);
            return;
        }
        #endregion Property change forwarders

        #region Changed()

        /// <summary>
        /// Does nothing when no main chart owner is found. The counter is raised around
        /// ChildPropertyChanged so that nested changes redraw only once. Starting from 0, if a
        /// handler causes a second Changed, the counter goes 1, 2 and back to 1 with no redraw. The
        /// outer call then brings it to 0 and calls InvalidateVisual.
        /// </summary>
        internal void Changed(uint flag)
        {
            LightningChartUltimate mainOwner = GetMainOwner(this);
            if (mainOwner == null) return;

            lock (mainOwner.AxisChangeLocker)
                mainOwner.m_axisChangeCounter++;

            ChildPropertyChanged(this, this, flag);

            lock (mainOwner.AxisChangeLocker)
                mainOwner.m_axisChangeCounter--;

            if (mainOwner.m_axisChangeCounter == 0)
                mainOwner.InvalidateVisual();
        }
        #endregion

        #region Clone methods


        #region CreateInstanceCore()

        /// <summary>
        /// The parameterless constructor runs Construct, so the blank instance already has a
        /// default font and renderer before ClonePrivates replaces the renderer.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new LegendBoxItemTitle();
        }
        #endregion

        #region ClonePrivates
        /// <summary>
        /// Base state is cloned first. The clone then gets its own renderer, and the drawn
        /// rectangle is taken from the source.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);

            var source = sourceFreezable as LegendBoxItemTitle;
            // Built from this clone's own fields and owned by the clone, so a clone and its source
            // never share a renderer.
            this.m_titleRenderer = new BorderedFilledTitle(this);
            this.m_titleRenderer.m_strTitleText = this.m_strTitleText;
            this.m_titleRenderer.m_font = this.m_font;
            this.m_titleRenderer.m_color = this.m_color;
            this.m_rectDrawn = source.m_rectDrawn;
        }
        #endregion
        #endregion

        #endregion Methods
    }
    #endregion LegendBoxItemTitle
}
