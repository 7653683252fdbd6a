/*
 * Represents the drag area at both ends of a 3D axis as a chart node holding a size, a reversed
 * flag and a color. The size starts as 2 by 1 from Construct. Assigning Size goes through SetSize,
 * which keeps the given object, clamps its negative dimensions to zero in place and re-points its
 * owner to this nib. A null assignment falls back to a new 2 by 1 size. Each property setter then
 * reports the change with the nib as the sender.
 */
using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Axis drag nib represents a dragging area on the both ends of axis.")]
    public class AxisDragNib3D : ChartNode
    {
        /// <summary>
        /// Size object owned by the nib; it is disposed on an explicit dispose and cleared on both
        /// Dispose paths.
        /// </summary>
        internal SizeFloatXY m_size;
        internal bool m_bReversed;
        internal Color m_color = DefaultColors.AxisNibs3D;
        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        public AxisDragNib3D()
        {
            Construct();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AxisDragNib3D(Axis3DBase owner)
            : base(owner)
        {
            Construct();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_size != null)
            {
                m_size.Dispose();
            }

            m_size = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// The passed object becomes the nib's size itself, so the clamping below writes into the
        /// caller's instance. For example, a size of width -3 and height 5 is left as width 0 and
        /// height 5.
        /// </summary>
        private void SetSize(SizeFloatXY value)
        {
            m_size = value;

            if (m_size != null)
            {
                if (m_size.m_fHeight < 0)
                {
                    m_size.m_fHeight = 0;
                }
                if (m_size.m_fWidth < 0)
                {
                    m_size.m_fWidth = 0;
                }

                // Re-points the size's owner to this nib, so that the size's change reports reach
                // this node.
                m_size.HandleOwnerBackReferences(this);
            }
            else
            {
                // A null assignment does not leave the nib without a size: it gets a new 2 by 1
                // size instead.
                Init();
            }
        }
        /// <summary>
        /// Initializes the internal parameters. Also should be called
        /// after deserialization.
        /// </summary>
        private void Init()
        {
            m_size = new SizeFloatXY(this, 2, 1);
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // NOTE: no use to use this method to check validity of deserialized state because
            // deserialization order is not guaranteed. Back references may be released.
        }
        public override string ToString()
        {
            return "";
        }
        #region Public Properties
        [System.ComponentModel.Description("Nib size.")]
        public SizeFloatXY Size
        {
            get { return m_size; }
            set
            {
                SetSize(value);

                // The change is reported after SetSize has run, so listeners see the already
                // clamped size.
                NodePropertyChanged(this, this, 0, "");
            }
        }
        [System.ComponentModel.Description("Nib move reversed.")]
        public bool Reversed
        {
            get
            {
                return m_bReversed;
            }
            set
            {
                m_bReversed = value;

                NodePropertyChanged(this, this, 0, "");
            }
        }
        [System.ComponentModel.Description("Nib color.")]
        [System.ComponentModel.DefaultValue(typeof(Color), "Sienna")]
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;

                NodePropertyChanged(this, this, 0, "");
            }
        }
        #region Private impl
        /// <summary>
        /// Called by both constructors, so the deserialization constructor also starts with a 2 by
        /// 1 size.
        /// </summary>
        protected void Construct()
        {


            m_size = new SizeFloatXY(this, 2, 1);
        }
        #endregion
        #endregion

    }
}
