/*
 * Describes a text title attached to an XY series, with settings for alignment, offset, limiting
 * to the graph margins, automatic placement, and a lock that pins the title to data values. Each
 * setting lives both in a dependency property and in a plain field. A changed callback ignores a
 * value equal to its field; otherwise it stores the value and calls NotifyChange. Construct and
 * the Create overrides lay the title's own defaults over the base class and mirror them into the
 * properties. Switching LockAutoPosition on takes the centre of the last drawn rectangle, converts
 * it to X and Y axis values through SetItemDragPosition, and keeps them in LockedValuePosition.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Series title class. It's a base class for most of series titles.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Series title class. It's a base class for most of series titles.")]
    public partial class SeriesTitle : BorderedFilledTitle
    {
        // Written from the callers: dragging state (position, grab offset and movement) and whether the position is locked.
        internal int DragPositionX;
        internal int DragPositionY;
        internal int DragOffsetX;
        internal int DragOffsetY;
        internal int DragMoveX;
        internal int DragMoveY;
        internal bool PositionLocked;

        /// <summary>
        /// Gets or sets vertical alignment within Y axis. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalAlignProperty = DependencyProperty.Register("VerticalAlign",
            typeof(AlignmentVertical), typeof(SeriesTitle),
            new PropertyMetadata(AlignmentVertical.Center, new PropertyChangedCallback(SeriesTitle.VerticalAlignChanged)));
        [Description("Gets or sets vertical alignment within Y axis. This is a dependency property.")]
        [DefaultValue(AlignmentVertical.Center)]
        public AlignmentVertical VerticalAlign { get { return (AlignmentVertical)base.GetValue(SeriesTitle.VerticalAlignProperty); } set { base.SetValue(SeriesTitle.VerticalAlignProperty, value); } }

        /// <summary>
        /// Gets or sets horizontal alignment within X axis. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignProperty = DependencyProperty.Register("HorizontalAlign",
            typeof(AlignmentHorizontal), typeof(SeriesTitle),
            new PropertyMetadata(AlignmentHorizontal.Left, new PropertyChangedCallback(SeriesTitle.HorizontalAlignChanged)));
        [Description("Gets or sets horizontal alignment within X axis. This is a dependency property.")]
        [DefaultValue(AlignmentHorizontal.Left)]
        public AlignmentHorizontal HorizontalAlign { get { return (AlignmentHorizontal)base.GetValue(SeriesTitle.HorizontalAlignProperty); } set { base.SetValue(SeriesTitle.HorizontalAlignProperty, value); } }

        /// <summary>
        /// Gets or sets offset of its aligned position. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset",
            typeof(PointIntXY), typeof(SeriesTitle),
            new PropertyMetadata(null, new PropertyChangedCallback(SeriesTitle.OffsetChanged)));
        [Description("Gets or sets offset of its aligned position. This is a dependency property.")]
        public PointIntXY Offset { get { return (PointIntXY)base.GetValue(SeriesTitle.OffsetProperty); } set { base.SetValue(SeriesTitle.OffsetProperty, value); } }

        /// <summary>
        /// Gets or sets if limits text inside graph margins area. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty LimitInsideGraphMarginsProperty = DependencyProperty.Register("LimitInsideGraphMargins",
            typeof(bool), typeof(SeriesTitle),
            new PropertyMetadata(true, new PropertyChangedCallback(SeriesTitle.LimitInsideGraphMarginsChanged)));
        [DefaultValue(true)]
        [Description("Gets or sets if limits text inside graph margins area. This is a dependency property.")]
        public bool LimitInsideGraphMargins { get { return (bool)base.GetValue(SeriesTitle.LimitInsideGraphMarginsProperty); } set { base.SetValue(SeriesTitle.LimitInsideGraphMarginsProperty, value); } }

        /// <summary>
        /// Gets or sets if place title automatically on chart near the series data. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoPlacementProperty = DependencyProperty.Register("AutoPlacement",
            typeof(bool), typeof(SeriesTitle),
            new PropertyMetadata(true, new PropertyChangedCallback(SeriesTitle.AutoPlacementChanged)));
        [DefaultValue(true)]
        [Description("Gets or sets if place title automatically on chart near the series data. This is a dependency property.")]
        public bool AutoPlacement { get { return (bool)base.GetValue(SeriesTitle.AutoPlacementProperty); } set { base.SetValue(SeriesTitle.AutoPlacementProperty, value); } }

        /// <summary>
        /// Gets or sets if lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty LockAutoPositionProperty = DependencyProperty.Register("LockAutoPosition",
            typeof(bool), typeof(SeriesTitle),
            new PropertyMetadata(false, new PropertyChangedCallback(SeriesTitle.LockAutoPositionChanged)));
        [Description("Gets or sets if lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title. This is a dependency property.")]
        [DefaultValue(false)]
        public bool LockAutoPosition { get { return (bool)base.GetValue(SeriesTitle.LockAutoPositionProperty); } set { base.SetValue(SeriesTitle.LockAutoPositionProperty, value); } }

        /// <summary>
        /// Plain copies of the properties. Their initial values match the registered defaults, and
        /// the changed callbacks compare against them to ignore writes that change nothing.
        /// </summary>
        internal AlignmentHorizontal m_enumHorizAlign;
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal PointIntXY m_offset;
        internal bool m_bLimitInsideGraphMargins = true;
        internal bool m_bAutoPlacement = true;
        internal bool m_bLockAutoPosition = false;

        public SeriesTitle() : base() { }
        public SeriesTitle(IChartNode owner) : base(owner) { }
        /// <summary>
        /// Runs after the base setup and overrides its defaults: hidden, text Series Title, angle
        /// 0, red, left and centre aligned, and a zero offset. Fields are assigned before the
        /// SetCurrentValue calls, so the alignment callbacks of this class find equal values and do
        /// not notify.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            m_bVisible = false;
            m_strTitleText = "Series Title";
            m_dAngle = 0.0;
            m_color = System.Drawing.Color.Red;
            m_enumHorizAlign = AlignmentHorizontal.Left;
            m_enumVertAlign = AlignmentVertical.Center;
            CreateOffset();

            this.SetCurrentValue(TitleBase.VisibleProperty, m_bVisible);
            this.SetCurrentValue(TitleBase.TextProperty, m_strTitleText);
            this.SetCurrentValue(TitleBase.AngleProperty, m_dAngle);
            this.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_color));
            this.SetCurrentValue(SeriesTitle.HorizontalAlignProperty, m_enumHorizAlign);
            this.SetCurrentValue(SeriesTitle.VerticalAlignProperty, m_enumVertAlign);
            return;
        }
        /// <summary>
        /// Creates a (0, 0) offset owned by this title. m_offset is assigned before the property is
        /// set, so OffsetChanged sees the same object and returns at once.
        /// </summary>
        void CreateOffset()
        {
            m_offset = new PointIntXY(this, 0, 0);
            this.SetCurrentValue(SeriesTitle.OffsetProperty, m_offset);
            return;
        }
        /// <summary>
        /// Replaces the base shadow's look with a drop shadow in black at alpha 200, offset by 1 on
        /// X and Y. It then writes that offset into the offset's own properties so they agree with
        /// the fields.
        /// </summary>
        protected override void CreateShadow()
        {
            base.CreateShadow();

            m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.m_offset.m_iX = 1;
            m_shadow.m_offset.m_iY = 1;

            m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_shadow.m_offset.m_iX);
            m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_shadow.m_offset.m_iY);
        }
        /// <summary>
        /// Uses a regular generic sans-serif font of size 12. Its owner is set before the font is
        /// stored in the Font property.
        /// </summary>
        protected override void CreateFont()
        {
            m_font = new WpfFont(FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
            m_font.SetSubNodeOwners(this);
            this.SetCurrentValue(TitleBase.FontProperty, m_font);
        }
        /// <summary>
        /// A null offset is never kept: it is replaced by a new zero offset, and CreateOffset also
        /// writes that object back into the Offset property. So assigning null to Offset ends with
        /// Offset at (0, 0).
        /// </summary>
        void SetOffset(PointIntXY offset)
        {
            m_offset = offset;
            if (m_offset != null)
                m_offset.SetSubNodeOwners(this);
            else
                CreateOffset();
        }
        /// <summary>
        /// Switching on pins the title at the centre of m_rectDraw, the rectangle from the last
        /// draw. For X 100, Y 50, width 40 and height 20, the drag position becomes (120, 60). Drag
        /// offsets and movement are reset first, so the drag state starts from that point.
        /// </summary>
        void SetLockAutoPosition(bool bLockAutoPosition)
        {
            m_bLockAutoPosition = bLockAutoPosition;

            if (m_bLockAutoPosition)
            {
                Rectangle rect = this.m_rectDraw;
                DragOffsetX = 0;
                DragOffsetY = 0;
                DragMoveX = 0;
                DragMoveY = 0;
                DragPositionX = rect.X + rect.Width / 2;
                DragPositionY = rect.Y + rect.Height / 2;
                PreviousDragPositionX = DragPositionX;
                PreviousDragPositionY = DragPositionY;
                SetItemDragPosition((int)(rect.X + rect.Width / 2f), (int)(rect.Y + rect.Height / 2f));
                return;
            }
            else
            {
                // Switching off clears the lock; NaN in both coordinates stands for no locked data
                // position.
                PositionLocked = false;
                LockedValuePosition = new PointDouble2D(double.NaN, double.NaN);
                return;
            }
        }
        /// <summary>
        /// Maps pixel coordinates to data values using the series' own axes, falling back to the
        /// first X or Y axis of the XY view. A coordinate with no axis to convert it stays 0. The
        /// result goes to LockedValuePosition, and the lock field is set directly without writing
        /// the LockAutoPosition property. An owner that is not an XY series makes this throw.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y)
        {
            base.SetItemDragPosition(x, y);
            PositionLocked = true;
            if (this.OwnerNode is SeriesBaseXY)
            {
                SeriesBaseXY series = (SeriesBaseXY)(this.OwnerNode);
                double newXVal = 0;
                double newYVal = 0;
                if (series.AssignedXAxis != null)
                {
                    series.AssignedXAxis.CoordToValue(x, out newXVal, false);
                }
                else if (OwnerChart != null && OwnerChart.m_viewXY != null && 0 < OwnerChart.m_viewXY.m_listXAxes.Count)
                {
                    OwnerChart.m_viewXY.m_listXAxes[0].CoordToValue(x, out newXVal, false);
                }
                if (series.AssignedYAxis != null)
                {
                    series.AssignedYAxis.CoordToValue(y, out newYVal);
                }
                else if (OwnerChart != null && OwnerChart.m_viewXY != null && 0 < OwnerChart.m_viewXY.m_listYAxes.Count)
                {
                    OwnerChart.m_viewXY.m_listYAxes[0].CoordToValue(y, out newYVal);
                }
                LockedValuePosition = new PointDouble2D(newXVal, newYVal);
                m_bLockAutoPosition = true;
                return;
            }
            else
            {
                throw new Exception("Unknown series type: " + this.OwnerNode.ToString());
            }
        }

        /// <summary>
        /// Combines the base result with those of the offset and the font, so it returns true when
        /// any of them reports a change.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            if (m_offset != null)
                bChanged |= m_offset.SetSubNodeOwners(this);
            if (m_font != null)
                bChanged |= m_font.SetSubNodeOwners(this);
            return bChanged;
        }
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Ignores a value equal to the field, stores a new one and notifies with flags 0; the
        /// other callbacks below follow the same pattern.
        /// </summary>
        internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            AlignmentVertical newVal = (AlignmentVertical)e.NewValue;
            if (title.m_enumVertAlign == newVal)
                return;

            title.m_enumVertAlign = newVal;
            title.NotifyChange(0);
        }
        internal static void HorizontalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            AlignmentHorizontal newVal = (AlignmentHorizontal)e.NewValue;
            if (title.m_enumHorizAlign == newVal)
                return;

            title.m_enumHorizAlign = newVal;
            title.NotifyChange(0);
        }
        internal static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            PointIntXY newVal = (PointIntXY)e.NewValue;
            if (title.m_offset == newVal)
                return;

            // SetOffset runs before the notification, so a null value has already been replaced by
            // a zero offset when the chart hears of it.
            title.SetOffset(newVal);
            title.NotifyChange(0);
        }
        internal static void LimitInsideGraphMarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            bool newVal = (bool)e.NewValue;
            if (title.m_bLimitInsideGraphMargins == newVal)
                return;

            title.m_bLimitInsideGraphMargins = newVal;
            title.NotifyChange(0);
        }
        internal static void AutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            bool newVal = (bool)e.NewValue;
            if (title.m_bAutoPlacement == newVal)
                return;

            title.m_bAutoPlacement = newVal;
            // Passes flags 1 to NotifyChange, where every other callback of this class passes 0.
            title.NotifyChange(1);
        }
        internal static void LockAutoPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle title = (SeriesTitle)d;
            bool newVal = (bool)e.NewValue;
            if (title.m_bLockAutoPosition == newVal)
                return;

            // SetLockAutoPosition runs before NotifyChange, so the locked data position is already
            // computed or cleared when the change is reported.
            title.SetLockAutoPosition(newVal);
            title.NotifyChange(0);
        }

        /// <summary>
        /// Freezable cloning needs a fresh instance; this one is built by the parameterless
        /// constructor.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SeriesTitle();
        }
    }
}
