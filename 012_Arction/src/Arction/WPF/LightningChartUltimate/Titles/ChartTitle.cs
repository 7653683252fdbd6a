/*
 * Provides the chart's main title, adding an alignment and a pixel offset to the bordered, filled
 * title base. Construct sets title defaults (color, angle 0 and a zero offset) and writes them to
 * the dependency properties with SetCurrentValue. CreateFont and CreateShadow override the base to
 * give a bold size 13 sans serif font and a one-pixel drop shadow. Static callbacks mirror Align
 * and Offset changes into m_enumAlign and m_offset and then call Changed(0). The offset is a child
 * node: it is re-owned whenever it is replaced or SetSubNodeOwners runs, and a null offset is
 * replaced by a fresh zero offset.
 */
#region

using System;
using System.Drawing;
using System.Windows;
using System.ComponentModel;

#endregion


namespace Arction.WPF.LightningChartUltimate.Titles
{
    #region ChartTitle
    /// <summary>
    /// Chart title shows title text for the chart.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]    
    [Description("Chart title shows title text for the chart.")]
    public class ChartTitle : BorderedFilledTitle
    {
        #region Dependency properties

        #region Align

        /// <summary>
        /// Struct for indicating the Align dependency property.
        /// </summary>
        public static readonly DependencyProperty AlignProperty =
            DependencyProperty.Register(
            "Align",
            typeof(ChartTitleAlignment),
            typeof(ChartTitle),
            new PropertyMetadata(
            ChartTitleAlignment.TopCenter,
            AlignChanged));

        /// <summary>
        /// Gets or sets vertical alignment. This is a dependency property.
        /// </summary>
        [Description("Gets or sets vertical alignment. This is a dependency property.")]
        [DefaultValue(ChartTitleAlignment.TopCenter)]
        public ChartTitleAlignment Align
        {
            get
            {
                return (ChartTitleAlignment)GetValue(AlignProperty);
            }

            set
            {
                SetValue(AlignProperty, value);
            }
        }

        #endregion

        #region Offset

        /// <summary>
        /// Struct for indicating the Offset dependency property.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register(
            "Offset",
            typeof(PointIntXY),
            typeof(ChartTitle),
            new PropertyMetadata(
            null,
            OffsetChanged));

        /// <summary>
        /// Gets or sets title shift from it's align origin. This is a dependency property.
        /// </summary>
        [Description("Gets or sets title shift from it's align origin. This is a dependency property.")]
        public PointIntXY Offset
        {
            get
            {
                return (PointIntXY)GetValue(OffsetProperty);
            }

            set
            {
                SetValue(OffsetProperty, value);
            }
        }

        #endregion

        #endregion Dependency properties

        #region Internal variables
        /// <summary>
        /// Cached Offset object. OffsetSetter and CreateOffset keep it pointing at a node owned by
        /// this title.
        /// </summary>
        internal PointIntXY m_offset;
        /// <summary>
        /// Starts at TopCenter, the same value as the Align metadata default, so the cache matches
        /// the property before any callback runs.
        /// </summary>
        internal ChartTitleAlignment m_enumAlign = ChartTitleAlignment.TopCenter;
        #endregion

        #region Constructors
        /// <summary>
        /// ChartTitle
        /// </summary>
        /// <param name="owner">ChartTitle owner chart</param>
        public ChartTitle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// ChartTitle
        /// </summary>
        public ChartTitle()
        {
        }
        #endregion Constructors

        #region Methods

        #region Construct()

        /// <summary>
        /// Runs base construction first, then overrides the color and angle fields with title
        /// defaults. Each field is assigned before it is pushed with SetCurrentValue, so the
        /// properties report the same values.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            m_color = DefaultColors.DefaultChartTitleColor;
            m_dAngle = 0.0;
            CreateOffset();

            SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.ConvertToColor(m_color));
            SetCurrentValue(TitleBase.AngleProperty, m_dAngle);
        }

        /// <summary>
        /// Internal method for creating Offset.
        /// </summary>
        private void CreateOffset()
        {
            // m_offset is set before SetCurrentValue. The OffsetChanged callback this raises then
            // finds the field equal to the new value and returns early, without re-entering
            // OffsetSetter or calling Changed.
            m_offset = new PointIntXY(this, 0, 0);
            SetCurrentValue(OffsetProperty, m_offset);
        }


        #endregion

        #region CreateFont()
        /// <summary>
        /// Internal method for creating Title font.
        /// </summary>
        protected override void CreateFont()
        {
            // Replaces the base font with a bold, size 13 generic sans serif font owned by this
            // title and publishes it through FontProperty.
            m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 13, System.Drawing.FontStyle.Bold);
            m_font.SetSubNodeOwners(this);
            SetCurrentValue(TitleBase.FontProperty, m_font);
        }
        #endregion

        #region CreateShadow()
        /// <summary>
        /// User can set here any things which needed to be set after construction but before
        /// handle creation.
        /// </summary>
        protected override void CreateShadow()
        {
            // Starts from the base shadow, then sets the color, the drop style and a (1, 1) offset
            // directly on its fields.
            base.CreateShadow();
            m_shadow.m_color = DefaultColors.DefaultTitleShadowColor;
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.m_offset.m_iX = 1;
            m_shadow.m_offset.m_iY = 1;

            // Mirrors those field values into the dependency properties of the shadow and its
            // offset, so reading them back gives the same settings.
            m_shadow.SetCurrentValue(TextShadow.DropColorProperty, ConversionRoutines.ConvertToColor( m_shadow.m_color));
            m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_shadow.m_style);
            m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_shadow.m_offset.m_iX);
            m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_shadow.m_offset.m_iY);

        }
        #endregion

        #region Property change forwarders

        internal static void AlignChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ChartTitle This = (ChartTitle)d;

            var value = (ChartTitleAlignment)e.NewValue;
            // Compared with the cached field, so assigning the current alignment raises no change
            // notification.
            if (This.m_enumAlign == value)
            {
                return;
            }

            This.m_enumAlign = value;
            This.Changed(0);
            return;
        }

        internal static void OffsetChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ChartTitle This = (ChartTitle)d;

            var value = (PointIntXY)e.NewValue;
            // A null Offset passes this check unless the field is also null. OffsetSetter then
            // replaces it, so setting Offset to null leaves it holding a new (0, 0) point.
            if (This.m_offset == value)
            {
                return;
            }

            This.OffsetSetter(value);
            This.Changed(0);
            return;
        }
        #endregion Property change forwarders

        #region NewMethods
        #region OffsetSetter()
        /// <summary>
        /// Adopts the assigned offset as a child of this title. For null, CreateOffset makes a (0,
        /// 0) offset and writes it back to OffsetProperty; the nested callback that raises stops at
        /// its equality check.
        /// </summary>
        private void OffsetSetter(PointIntXY value)
        {
            this.m_offset = value;
            if (m_offset != null)
                m_offset.SetSubNodeOwners(this);
            else CreateOffset();
        }
        #endregion
        #endregion


        #region ToString()
        /// <summary>
        /// Returns string 'ChartTitle'
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region SetSubNodeOwners()
        /// <summary>
        /// SetSubNodeOwners
        /// </summary>
        /// <param name="ownerNode">Owner node</param>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The results are combined with |=, so the method returns true if either the base or
            // the offset reported a change.
            bool modificationDone = base.SetSubNodeOwners(ownerNode);
            modificationDone |= m_offset.SetSubNodeOwners(this);

            return modificationDone;
        }
        #endregion


        #region Clone methods

        #region CreateInstanceCore()
        /// <summary>
        /// Freezable factory for WPF cloning. The copy starts from the parameterless constructor.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new ChartTitle();
        }

        #endregion

        #endregion

        #endregion Methods
    }
    #endregion ChartTitle
}
