/*
 * Holds title settings for a polygon series: alignment relative to the polygon (center of gravity
 * by default), an offset, an option to keep the text inside the graph margins, automatic
 * placement, and a lock for the automatically chosen position. Construct hides the title and gives
 * it the default text "Title", angle 0, a red color and a zero offset. CreateFont and CreateShadow
 * set a size 12 sans serif font and a semi-transparent black drop shadow offset by 1 on each axis.
 * Locking the position writes the current draw-rectangle center into several fields and into the
 * drag position, while unlocking clears a flag and resets a point to NaN. Setters notify through
 * ChildPropertyChanged; AutoPlacement uses the NewData code, and the others use
 * NonMarginAffecting.
 */
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate.Titles
{
	/// <summary>
	/// Polygon series title class.
	/// </summary>
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[Description("Polygon series title class.")]
	[System.Serializable]
    public class PolygonSeriesTitle : BorderedFilledTitle
	{
		/// <summary>
		/// Polygon series title constructor.
		/// </summary>
		public PolygonSeriesTitle() : base()
		{
		}
		/// <summary>
		/// Polygon series title constructor with needed parameters.
		/// </summary>
		/// <param name="owner"></param>		
		public PolygonSeriesTitle(IChartNode owner) : base(owner)
		{
		}

        protected override void Construct()
        {
            // Base defaults are applied first, so the hidden state, text, angle and color below
            // override them.
            base.Construct();

            //Hide title.
            m_bVisible = false;

            //Set default text.
            m_strTitleText = "Title";

            m_dAngle = 0;

            m_color = System.Drawing.Color.Red;

            InitOffset();
        }

        void InitOffset()
        {
            // The new zero offset is owned by this title.
            m_offset = new PointIntXY(this, 0, 0);
        }

        protected override void CreateFont()
        {
            // Default font is generic sans serif at size 12.
            m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12);
        }
        protected override void CreateShadow()
        {
            base.CreateShadow();
            // Alpha 200 out of 255 gives a partly transparent black shadow.
            m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.m_offset.m_iX = 1;
            m_shadow.m_offset.m_iY = 1;
        }


        //Properties that are serialized.
		internal PolygonTitleAlignmentVertical m_enumVertAlign = PolygonTitleAlignmentVertical.CenterOfGravity;//The vertical alignment of the title.
		internal PolygonTitleAlignmentHorizontal m_enumHorizAlign = PolygonTitleAlignmentHorizontal.CenterOfGravity;//The horizontal alignment of the title.
		/// <summary>
		/// Has no initializer; Construct and a null assignment to Offset fill it.
		/// </summary>
		internal PointIntXY m_offset;//Offset of title in cartesian coordinate system.
        /// <summary>
        /// These three flags default to false, matching the DefaultValue attributes on their
        /// properties.
        /// </summary>
        internal bool m_bLimitInsideGraphMargins = false;
        internal bool m_bAutoPlacement = false;
        internal bool m_bLockAutoPosition = false;

        /// <summary>
        /// Marked NonSerialized, so this font is left out of serialization and comes back as null
        /// after deserialization.
        /// </summary>
        [System.NonSerialized]
        internal System.Drawing.Font m_renderFont;

		/// <summary>
		/// Vertical alignment within Y axis.
		/// </summary>
		[Description("Vertical alignment within Y axis.")]
		[DefaultValue(PolygonTitleAlignmentVertical.CenterOfGravity)]
		public PolygonTitleAlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				// Stored, then reported with the NonMarginAffecting code.
				m_enumVertAlign = value;                

                ChildPropertyChanged( this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
			}
		}

		/// <summary>
		/// Horizontal alignment within X axis.
		/// </summary>
		[Description("Horizontal alignment within X axis.")]
		[DefaultValue(PolygonTitleAlignmentHorizontal.CenterOfGravity)]
		public PolygonTitleAlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{
				m_enumHorizAlign = value;

                ChildPropertyChanged( this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
			}
		}

		/// <summary>
		/// Title offset of its aligned position.
		/// </summary>
		[Description("Title offset of its aligned position.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
                // The passed point is stored by reference and re-parented to this title.
                m_offset = value;
                if (m_offset != null)
                {
                    m_offset.SetSubNodeOwners(this);
                }
                else
                {
                    // Assigning null creates a fresh (0,0) offset.
                    InitOffset();
                }

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
			}
		}

        /// <summary>
        /// If set, limits text inside graph margins area.
        /// </summary>
        [Description("If set, limits text inside graph margins area.")]
        [DefaultValue(false)]
        public bool LimitInsideGraphMargins
        {
            get
            {
                return m_bLimitInsideGraphMargins;
            }
            set
            {
                // Stored, then reported with the NonMarginAffecting code.
                m_bLimitInsideGraphMargins = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Place title automatically on chart near the series data.
        /// </summary>
        [Description("Place title automatically on chart near the series data.")]
        [DefaultValue(false)]
        public bool AutoPlacement
        {
            get
            {
                return m_bAutoPlacement;
            }
            set
            {
                m_bAutoPlacement = value;

                // Uses the NewData code rather than NonMarginAffecting, so switching automatic
                // placement is reported as a new-data change.
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NewData, "");
            }
        }

        private void SetLockAutoPosition(bool lockPosition)
        {
            // The flag is stored first; the true branch returns early, so the reset at the end
            // runs only when unlocking.
            m_bLockAutoPosition = lockPosition;
            if (m_bLockAutoPosition) {
                // Zeroes AK, BK, M and O before the center values are written.
                AK = 0;
                BK = 0;
                M = 0;
                O = 0;
                // Center of the current draw rectangle; for example, X 100, Width 40, Y 50 and
                // Height 20 give I = 120 and J = 60, which are then copied into K and L.
                I = m_rectDraw.X + m_rectDraw.Width / 2;
                J = m_rectDraw.Y + m_rectDraw.Height / 2;
                K = I;
                L = J;
                // The same center is passed as ints, truncating any fraction; the example above
                // gives (120, 60).
                SetItemDragPosition((int)(m_rectDraw.X + m_rectDraw.Width / 2f), (int)(m_rectDraw.Y + m_rectDraw.Height / 2f));
                return;
            }
            // On unlock, BB is cleared and AB becomes a NaN pair.
            this.BB = false;
            this.AB = new PointDouble2D(double.NaN, double.NaN);
        }

        /// <summary>
        /// Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.
        /// </summary>
        [Description("Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.")]
        [DefaultValue(false)]
        public bool LockAutoPosition {
            get {
                return this.m_bLockAutoPosition;
            }
            set {
                // The lock state changes before the notification, so listeners see the new value.
                SetLockAutoPosition(value);
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bNeedToRedraw;
            // Any exception from the base or the offset is caught and reported as false, meaning
            // no redraw is requested.
            try
            {
                bNeedToRedraw = base.SetSubNodeOwners(ownerNode);

                // Guards the case where the offset has not been created yet.
                if (m_offset != null)
                {
                    bNeedToRedraw |= m_offset.SetSubNodeOwners(this);
                }

                return bNeedToRedraw;
            }
            catch
            {
                return false;
            }
        }
    }
}
