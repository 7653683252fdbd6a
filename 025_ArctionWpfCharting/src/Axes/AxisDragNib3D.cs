/*
 * Holds the size, reversed flag and color of the drag nib at the ends of a 3D axis. The size
 * starts at 2 by 1. The Size setter adopts the given object, clamps negative dimensions to zero
 * and runs TDC on it with the nib, or falls back to a fresh 2 by 1 size when given null. Each
 * setter then calls SDC with the nib as both sender and argument.
 */
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Axis drag nib.
    /// </summary>
    [Serializable]
    [Description("Axis drag nib represents a dragging area on the both ends of axis.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class AxisDragNib3D : ChartNode
    {
        #region Private variables.


        /// <summary>
        /// May be the same instance a caller passed to Size, so the clamping done by the setter is
        /// also seen through that caller's reference.
        /// </summary>
        internal SizeFloatXY m_size;
        internal bool m_bReversed = false;
        internal System.Drawing.Color m_color = DefaultColors.Q;

        #endregion


        #region Constructor and destructor.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AxisDragNib3D()
        {
            this.Construct();
        }

        /// <summary>
        /// Constructor with owner.
        /// </summary>
        /// <param name="owner"></param>
        public AxisDragNib3D(Axis3DBase owner)
            : base(owner)
        {
            this.Construct();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the size only when disposing is true; the reference is cleared either way.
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

        /// <summary>
        /// Changes the passed object in place and keeps fractional values. For example, height -1
        /// and width 3.5 end as height 0 and width 3.5, and the result is then given to TDC with
        /// this nib.
        /// </summary>
        void ApplySize(SizeFloatXY size)
        {
            this.m_size = size;

            if (this.m_size != null)
            {
                if (this.m_size.m_fHeight < 0)
                {
                    this.m_size.m_fHeight = 0;
                }
                if (this.m_size.m_fWidth < 0)
                {
                    this.m_size.m_fWidth = 0;
                }

                this.m_size.TDC(this);
            }
            else
            {
                // A null size is replaced with a new default, so this setter never leaves the size
                // null.
                this.CreateDefaultSize();
            }
        }
        void CreateDefaultSize()
        {
            this.m_size = new SizeFloatXY(this, 2, 1);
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
            // Runs the TDC the nib inherits once deserialization completes, with the nib itself as
            // argument; unlike ApplySize, it does not pass the size to TDC directly.
            this.TDC(this);
        }

        #endregion


        #region System overrides

        /// <summary>
        /// Default string conversion.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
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
                this.ApplySize(value);
                // SDC runs after ApplySize, so the change is reported only once the size has been
                // clamped or replaced.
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
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.Color), "Sienna")]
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

        /// <summary>
        /// Creates the default nib size.
        /// </summary>
        protected void Construct()
        {
            // Builds the same 2 by 1 default as CreateDefaultSize. Both constructors call it, and
            // because it is protected, derived types can call it too.
            this.m_size = new SizeFloatXY(this, 2, 1);
        }
    }
}
