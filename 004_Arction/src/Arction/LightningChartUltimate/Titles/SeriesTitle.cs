/*
 * Holds the settings of a 2D series title: alignment, pixel offset, clipping to graph margins and
 * automatic placement. Construct and the create hooks set the defaults. Every property setter
 * stores its field and then reports the change through ChildPropertyChanged. Locking the auto
 * position pins the title at the centre of its current draw rectangle and converts that pixel
 * point to data values stored in AB. Unlocking clears BB and resets AB to NaN.
 */
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.TypeConverters;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate.Titles
{
    [Description("Series title class. It's a base class for most of series titles.")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class SeriesTitle : BorderedFilledTitle
    {
        [Description("Vertical alignment within Y axis.")]
        [DefaultValue(AlignmentVertical.Center)]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return this.m_enumVertAlign;
            }
            set
            {
                this.m_enumVertAlign = value;
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        [DefaultValue(AlignmentHorizontal.Left)]
        [Description("Horizontal alignment within X axis.")]
        public AlignmentHorizontal HorizontalAlign
        {
            get
            {
                return this.m_enumHorizAlign;
            }
            set
            {
                this.m_enumHorizAlign = value;
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        [Description("Title offset of its aligned position.")]
        public PointIntXY Offset
        {
            get
            {
                return this.m_offset;
            }
            set
            {
                // SetOffset replaces a null value with a new zero offset, so Offset does not read
                // back as null after this setter.
                this.SetOffset(value);
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        [Description("If set, limits text inside graph margins area.")]
        [DefaultValue(true)]
        public bool LimitInsideGraphMargins
        {
            get
            {
                return this.m_bLimitInsideGraphMargins;
            }
            set
            {
                this.m_bLimitInsideGraphMargins = value;
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        [Description("Place title automatically on chart near the series data.")]
        [DefaultValue(true)]
        public bool AutoPlacement
        {
            get
            {
                return this.m_bAutoPlacement;
            }
            set
            {
                this.m_bAutoPlacement = value;
                // Unlike the other setters, this one passes 1 rather than 0 as the change code to
                // ChildPropertyChanged.
                this.ChildPropertyChanged(this, this, 1U, "");
            }
        }
        [DefaultValue(false)]
        [Description("Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.")]
        public bool LockAutoPosition
        {
            get
            {
                return this.m_bLockAutoPosition;
            }
            set
            {
                // Locking captures the current draw position straight away, while unlocking
                // discards the stored data point.
                this.SetLockAutoPosition(value);
                this.ChildPropertyChanged(this, this, 0U, "");
            }
        }
        internal AlignmentHorizontal m_enumHorizAlign;
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal PointIntXY m_offset;
        internal bool m_bLockAutoPosition;
        /// <summary>
        /// These two defaults exist only here and match their DefaultValue attributes, because
        /// Construct does not set them.
        /// </summary>
        internal bool m_bLimitInsideGraphMargins = true;
        internal bool m_bAutoPlacement = true;
        public SeriesTitle()
        {
        }
        public SeriesTitle(IChartNode owner) : base(owner)
        {
        }
        /// <summary>
        /// base.Construct runs first, so these values replace its defaults: hidden, unrotated, red,
        /// left and centre aligned, with a fresh zero offset.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            m_bVisible = false;
            m_strTitleText = global::A.TI.B(41463);
            m_dAngle = 0;
            m_color = Color.Red;
            m_enumHorizAlign = AlignmentHorizontal.Left;
            m_enumVertAlign = AlignmentVertical.Center;
            this.CreateOffset();
        }
        private void CreateOffset()
        {
            this.m_offset = new PointIntXY(this, 0, 0);
        }
        protected override void CreateShadow()
        {
            base.CreateShadow();
            // Alpha 200 of 255 gives a partly transparent black drop shadow, shifted by one unit
            // on each axis.
            m_shadow.m_color = Color.FromArgb(200, Color.Black);
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.m_offset.m_iX = 1;
            m_shadow.m_offset.m_iY = 1;
        }
        protected override void CreateFont()
        {
            // The float-size Font constructor measures in points, so this is a 12 pt regular
            // sans-serif face.
            this.m_font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
        }
        /// <summary>
        /// A non-null offset is re-parented to this title, while null becomes a new (0, 0) offset.
        /// </summary>
        private void SetOffset(PointIntXY offset)
        {
            this.m_offset = offset;
            if (this.m_offset != null)
                this.m_offset.SetSubNodeOwners(this);
            else
                this.CreateOffset();
        }
        private void SetLockAutoPosition(bool locked)
        {
            this.m_bLockAutoPosition = locked;
            if (this.m_bLockAutoPosition)
            {
                // Locking zeroes AK, BK, M and O and sets I, K and J, L to the centre of
                // m_rectDraw. For X 100, width 50, Y 40 and height 20, that gives I = K = 125 and
                // J = L = 50, and (125, 50) also goes to SetItemDragPosition.
                this.AK = 0;
                this.BK = 0;
                this.M = 0;
                this.O = 0;
                this.I = (this.m_rectDraw.X + this.m_rectDraw.Width / 2);
                this.J = (this.m_rectDraw.Y + this.m_rectDraw.Height / 2);
                this.K = this.I;
                this.L = this.J;
                this.SetItemDragPosition((int)(this.m_rectDraw.X + this.m_rectDraw.Width / 2f), (int)(this.m_rectDraw.Y + this.m_rectDraw.Height / 2f));
            }
            else
            {
                // Unlocking clears BB and sets AB to (NaN, NaN), so no data point is kept.
                this.BB = false;
                this.AB = new PointDouble2D(double.NaN, double.NaN);
            }
        }
        protected override void SetItemDragPosition(int x, int y)
        {
            base.SetItemDragPosition(x, y);
            this.BB = true;
            // Only XY series are accepted; any other owner in A raises an exception whose message
            // ends with A.ToString().
            if (!(this.A is SeriesBaseXY))
                throw new Exception(global::A.TI.B(41488) + this.A.ToString());
            SeriesBaseXY series = this.A as SeriesBaseXY;
            double num1 = 0.0;
            double num2 = 0.0;
            // The series' own CB axis comes first, then the first X axis of B's XY view, and num1
            // stays 0.0 if neither exists. The Y value below follows the same order with DB.
            if (series.CB != null)
                series.CB.CoordToValue(x, out num1, false);
            else if (this.B != null && (this.B.m_viewXY != null && 0 < this.B.m_viewXY.m_listXAxes.Count))
                this.B.m_viewXY.m_listXAxes[0].CoordToValue(x, out num1, false);
            if (series.DB != null)
                series.DB.CoordToValue(y, out num2);
            else if (this.B != null && (this.B.m_viewXY != null && 0 < this.B.m_viewXY.m_listYAxes.Count))
                this.B.m_viewXY.m_listYAxes[0].CoordToValue(y, out num2);
            this.AB = new PointDouble2D(num1, num2);
            // The field is set directly rather than through LockAutoPosition, because
            // SetLockAutoPosition(true) calls this method and would recurse.
            this.m_bLockAutoPosition = true;
        }
        /// <summary>
        /// Returns true when the base or the offset reports a change. A null offset is left null
        /// here.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool flag = base.SetSubNodeOwners(ownerNode);
            if (this.m_offset != null)
                flag |= this.m_offset.SetSubNodeOwners(this);
            return flag;
        }
        public override string ToString()
        {
            return "";
        }
    }
}
