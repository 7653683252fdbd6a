/*
 * Holds the settings of a drag nib at one end of an X or Y axis: its size, a reversed flag and a
 * color. Each property setter stores the new value and then calls SDC with the nib as both sender
 * and argument. The size starts at 4 by 4 and is rebuilt as a whole-number copy by the Size
 * setter. After deserialization the nib runs TDC, which also passes the size through TDC with the
 * nib.
 */
using System;
using System.ComponentModel;


namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Axis drag nib.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Axis drag nib represents a dragging area on the end of X or Y axis.")]
    public partial class AxisDragNib : ChartNode
    {
        #region Private variables.


        /// <summary>
        /// Size object owned by the nib; created by Initialize, replaced by the Size setter and
        /// disposed with the nib.
        /// </summary>
        internal SizeFloatXY m_size;
        internal bool m_bReversed = false;


        /// <summary>
        /// Kept as a System.Drawing.Color; the Color property converts to and from the WPF color
        /// type on every access.
        /// </summary>
        internal System.Drawing.Color m_color = DefaultColors.P;

        #endregion


        #region Constructor and destructor.


        /// <summary>
        /// Default constructor.
        /// </summary>
        public AxisDragNib()
        {
            this.Initialize();
        }

        /// <summary>
        /// Constructor with owner.
        /// </summary>
        /// <param name="owner"></param>
        public AxisDragNib(IChartNode owner)
            : base(owner)
        {
            this.Initialize();
        }

        /// <summary>
        /// Shared by both constructors so that each one starts with the default 4 by 4 size.
        /// </summary>
        void Initialize()
        {
            this.CreateDefaultSize();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The size object is disposed only on an explicit dispose, but the reference is
            // cleared on both paths before the base class cleans up.
            if (disposing)
            {
                if (this.m_size != null)
                {
                    this.m_size.Dispose();
                }
            }
            this.m_size = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods.

        void CreateDefaultSize()
        {
            // Disposes any earlier size before replacing it.
            if(this.m_size != null)
            {
                this.m_size.Dispose();
            }

            this.m_size = new SizeFloatXY(this, 4, 4);
        }
        #endregion

        #region System events.

        /// <summary>
        /// Object deserialized event.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs TDC once deserialization completes, so the restored size is passed through TDC
            // with this nib as its argument.
            this.TDC(this);
        }

        #endregion

        #region System overrides

        internal override bool TDC(global::A.A a)
        {
            // Joins the base result and the size result with OR, so true is returned if either
            // step reported a change.
            bool bChanged = base.TDC(a);

            if (this.m_size != null)
            {
                bChanged |= this.m_size.TDC(this);
            }

            return bChanged;
        }

        /// <summary>
        /// Default string conversion.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Forwards to the base with the nib itself as sender, whatever sender was passed in.
        /// </summary>
        internal override void SDC(object sender, object e, uint r, string t)
        {
            base.SDC(this, e, r, t);
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// Nib size.
        /// </summary>
        [Description("Nib size.")]
        public SizeFloatXY Size
        {
            get
            {
                return this.m_size;
            }
            set
            {
                // Truncates each dimension to a whole number and clamps negatives to zero before
                // building a new size owned by this nib. For example, width 3.7 and height -2
                // become 3 by 0.
                int nHeight = (int)value.m_fHeight;
                if (nHeight < 0) { nHeight = 0; }
                int nWidth = (int)value.m_fWidth;
                if (nWidth < 0) { nWidth = 0; }
                this.m_size = new SizeFloatXY(this, nWidth, nHeight);

                this.SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Nib move reversed.
        /// </summary>
        [Description("Nib move reversed.")]
        public bool Reversed
        {
            get
            {
                return this.m_bReversed;
            }
            set
            {
                this.m_bReversed = value;
                this.SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Nib color.
        /// </summary>
        [Description("Nib color.")]
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "DarkOrange")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return Arction.Wpf.Charting.ConversionRoutines.A(this.m_color);
            }
            set
            {
                this.m_color = Arction.Wpf.Charting.ConversionRoutines.C(value);
                this.SDC(this, this, 0, "");
            }
        }

        #endregion
    }
}
