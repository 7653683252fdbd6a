/*
 * Defines the label style for bar series as a WPF Freezable with five dependency properties:
 * vertical and horizontal alignment, outside placement, offset and distance. Each property has a
 * static change callback that copies the new value into an internal m_ field and then calls
 * FQB(0u). The callback returns early when nothing changed. Construct sets white text at a
 * 90-degree angle and a zero offset, and pushes these into the inherited dependency properties
 * with SetCurrentValue. The offset is a sub-node owned by this style, and it is re-owned whenever
 * it is replaced or SetSubNodeOwners runs.
 */
using A;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Shapes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Arction.WPF.LightningChartUltimate.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DependencyObject = System.Windows.DependencyObject;

namespace Arction.WPF.LightningChartUltimate.Titles
{
    /// <summary>
    /// Bar series bars title style.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Bar series bars title style.")]
    public class BarLabelsStyle : BorderedFilledTitle
    {
        public BarLabelsStyle()
        {
        }

        /// <summary>
        /// The owner is passed to the base constructor only; this class adds no work of its own
        /// here.
        /// </summary>
        public BarLabelsStyle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Gets or sets vertical alignment. This is a dependency property.
        /// </summary>
        [DefaultValue(BarsTitleVerticalAlign.BarCenter)]
        [Description("Gets or sets vertical alignment. This is a dependency property.")]
        public BarsTitleVerticalAlign VerticalAlign
        {
            // The getter reads the dependency property store. m_enumVertAlign holds the same value
            // once VerticalAlignChanged has run.
            get { return (BarsTitleVerticalAlign)GetValue(VerticalAlignProperty); }
            set { SetValue(VerticalAlignProperty, value); }
        }

        /// <summary>
        /// Vertical alignment dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty VerticalAlignProperty =
            System.Windows.DependencyProperty.Register(DK.B(1133), typeof(BarsTitleVerticalAlign), typeof(BarLabelsStyle),
            new System.Windows.PropertyMetadata(BarsTitleVerticalAlign.BarCenter, VerticalAlignChanged));

        /// <summary>
        /// Gets or sets horizontal alignment. This is a dependency property.
        /// </summary>
        [Description("Gets or sets horizontal alignment. This is a dependency property.")]
        [DefaultValue(BarsTitleHorizontalAlign.BarCenter)]
        public BarsTitleHorizontalAlign HorizAlign
        {
            get { return (BarsTitleHorizontalAlign)GetValue(HorizAlignProperty); }
            set { SetValue(HorizAlignProperty, value); }
        }

        /// <summary>
        /// Horizontal alignment dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty HorizAlignProperty =
            System.Windows.DependencyProperty.Register(DK.B(12885), typeof(BarsTitleHorizontalAlign), typeof(BarLabelsStyle),
            new System.Windows.PropertyMetadata(BarsTitleHorizontalAlign.BarCenter, HorizAlignChanged));


        /// <summary>
        /// Gets or sets if you want to draw text outside the bar / graph segment. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if you want to draw text outside the bar / graph segment. This is a dependency property.")]
        [DefaultValue(false)]
        public bool Outside
        {
            get { return (bool)GetValue(OutsideProperty); }
            // Outside defaults to false in both the metadata and m_bOutside.
            set { SetValue(OutsideProperty, value); }
        }

        /// <summary>
        /// Outside drawing dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OutsideProperty =
            System.Windows.DependencyProperty.Register(DK.B(12906), typeof(bool), typeof(BarLabelsStyle),
            new System.Windows.PropertyMetadata(false, OutsideChanged));


        /// <summary>
        /// Gets or sets label shift from it's align origin. This is a dependency property.
        /// </summary>
        [Description("Gets or sets label shift from it's align origin. This is a dependency property.")]
        public PointIntXY Offset
        {
            // Offset starts as null in the metadata. Construct replaces it with a (0, 0) point
            // through UpdateStyle.
            get { return (PointIntXY)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// label offset dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OffsetProperty =
            System.Windows.DependencyProperty.Register(DK.B(131), typeof(PointIntXY), typeof(BarLabelsStyle),
            new System.Windows.PropertyMetadata(null, OffsetChanged));


        /// <summary>
        /// Gets or sets label distance from bar edge. This is a dependency property.
        /// </summary>
        [Description("Gets or sets label distance from bar edge. This is a dependency property.")]
        [DefaultValue(2)]
        public int Distance
        {
            // Any int, negative values included, is stored as given. The default of 2 matches
            // m_iDistance.
            get { return (int)GetValue(DistanceProperty); }
            set { SetValue(DistanceProperty, value); }
        }

        /// <summary>
        /// label distance dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DistanceProperty =
            System.Windows.DependencyProperty.Register(DK.B(12326), typeof(int), typeof(BarLabelsStyle),
            new System.Windows.PropertyMetadata(2, DistanceChanged));

        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            // The base defaults are applied first and then overridden: color becomes white and
            // angle 90.0. Both values are copied into the inherited Color and Angle dependency
            // properties.
            base.Construct();
            this.m_color = System.Drawing.Color.White;
            this.m_dAngle = 90.0;
            UpdateStyle();
            this.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(this.m_color));
            this.SetCurrentValue(TitleBase.AngleProperty, this.m_dAngle);
        }

        void UpdateStyle()
        {
            // m_offset must be set before SetCurrentValue. SetCurrentValue fires OffsetChanged,
            // whose ReferenceEquals test then sees the same instance and returns without calling
            // FQB.
            this.m_offset = new PointIntXY(this, 0, 0);
            this.SetCurrentValue(OffsetProperty, m_offset);
        }

        /// <summary>
        /// Create default font object.
        /// </summary>
        protected override void CreateFont()
        {
            // The default font is an 8-point regular generic sans-serif font. It is made a
            // sub-node of this style and copied into FontProperty.
            m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
            m_font.SetSubNodeOwners(this);
            this.SetCurrentValue(TitleBase.FontProperty, m_font);
        }

        /// <summary>
        /// Create default shadow object.
        /// </summary>
        protected override void CreateShadow()
        {
            base.CreateShadow();
            // The base shadow is kept but switched to a drop shadow, in both the field and the
            // dependency property.
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.SetCurrentValue(TextShadow.StyleProperty, this.m_shadow.m_style);
        }

        private void SetOffset(PointIntXY offset)
        {
            // A null offset is not kept. UpdateStyle replaces it with a fresh (0, 0) point, and
            // the nested OffsetChanged call returns at its ReferenceEquals test. So assigning null
            // leaves Offset at (0, 0).
            this.m_offset = offset;
            if (m_offset == null)
            {
                UpdateStyle();
                return;
            }
            m_offset.SetSubNodeOwners(this);
        }

        /// <summary>
        /// Title text.
        /// </summary>
        [Description("Title text.")]
        [Browsable(false)]
        public string Text
        {
            get
            {
                // Read-only and not a dependency property; it exposes the inherited title text
                // field directly.
                return this.m_strTitleText;
            }
        }

        /// <summary>
        /// Update the the owner of any subnode objects.
        /// </summary>
        /// <param name="ownerNode">Owner node for subnode objects.</param>
        /// <returns>Has any new subnode owners been set.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            // The offset always gets this style as its owner, not ownerNode. The |= makes the
            // result true if either the base or the offset reported a change.
            if (m_offset != null)
            {
                bChanged |= m_offset.SetSubNodeOwners(this);
            }

            return bChanged;
        }

        #region Dependency property related events

        /// <summary>
        /// Every change callback follows the same pattern. It casts the sender and returns early
        /// when the field already holds the new value, so FQB(0u) runs only on real changes.
        /// Otherwise it stores the value and calls FQB(0u).
        /// </summary>
        internal static void VerticalAlignChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarLabelsStyle p = (BarLabelsStyle)d;
            BarsTitleVerticalAlign v = (BarsTitleVerticalAlign)e.NewValue;
            if (p.m_enumVertAlign == v) return;
            p.m_enumVertAlign = v;
            p.FQB(0u);
        }

        internal static void HorizAlignChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarLabelsStyle p = (BarLabelsStyle)d;
            BarsTitleHorizontalAlign v = (BarsTitleHorizontalAlign)e.NewValue;
            if (p.m_enumHorizAlign == v) return;
            p.m_enumHorizAlign = v;
            p.FQB(0u);
        }

        internal static void OutsideChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarLabelsStyle p = (BarLabelsStyle)d;
            bool v = (bool)e.NewValue;
            if (p.m_bOutside == v) return;
            p.m_bOutside = v;
            p.FQB(0u);
        }

        internal static void OffsetChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarLabelsStyle p = (BarLabelsStyle)d;
            PointIntXY v = (PointIntXY)e.NewValue;
            // Offset compares by reference, so a new PointIntXY with the same coordinates still
            // counts as a change and runs SetOffset and FQB.
            if (ReferenceEquals(p.m_offset, v)) return;
            p.SetOffset(v);
            p.FQB(0u);
        }

        internal static void DistanceChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarLabelsStyle p = (BarLabelsStyle)d;
            int v = (int)e.NewValue;
            if (p.m_iDistance == v) return;
            p.m_iDistance = v;
            p.FQB(0u);
        }

        #endregion

        #region Dependency and plain properties related members

        /// <summary>
        /// The field initializers match the registered defaults (BarCenter, BarCenter, false, 2),
        /// because no change callback runs for a default value. m_offset stays null until
        /// UpdateStyle sets it.
        /// </summary>
        internal BarsTitleVerticalAlign m_enumVertAlign = BarsTitleVerticalAlign.BarCenter;
        internal BarsTitleHorizontalAlign m_enumHorizAlign = BarsTitleHorizontalAlign.BarCenter;
        internal bool m_bOutside;
        internal PointIntXY m_offset;
        internal int m_iDistance = 2;

        #endregion

        //
        // Creates a new instance of BarLabelsStyle.
        // -------------------------------------------------------
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning starts from the instance returned here, so clones are
            // BarLabelsStyle rather than a base type.
            return new BarLabelsStyle();
        }
    }
}
