/*
 * Represents the draggable nib at the end of an X or Y axis as a chart node that holds a size
 * object, a reversed flag and a color, and reports each property change to its parent node. Both
 * constructors run Init, which gives the nib a fresh 4 by 4 size. Dispose and
 * HandleOwnerBackReferences keep that size tied to the nib, and change reports arriving through
 * WEC are sent on with the nib as the sender.
 */
using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    [Serializable]
    [System.ComponentModel.Description("Axis drag nib represents a dragging area on the end of X or Y axis.")]
    [System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class AxisDragNib : ChartNode
    {
        /// <summary>
        /// Size object owned by the nib. Init, Dispose and HandleOwnerBackReferences all act on it,
        /// and it is null after Dispose.
        /// </summary>
        internal SizeFloatXY m_size;
        internal bool m_bReversed;
        internal Color m_color = DefaultColors.AxisNibs2D;


        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        public AxisDragNib()
        {
            Construct();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AxisDragNib(IChartNode owner)
            : base(owner)
        {
            Construct();
        }
        private void Construct()
        {
            Init();
        }
        protected override void Dispose(bool disposing)
        {
            // The size is disposed only on an explicit dispose, but the reference is cleared on
            // both paths, so the nib no longer holds it either way.
            if (disposing && m_size != null)
            {
                m_size.Dispose();
            }

            m_size = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Initializes the internal parameters. Also should be called
        /// after deserialization.
        /// </summary>
        private void Init()
        {

            // Disposes any size already present before replacing it, so running Init again does
            // not leave the earlier size undisposed.
            if (m_size != null)
            {
                m_size.Dispose();
            }

            m_size = new SizeFloatXY(this, 4, 4);
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // NOTE: no use to use this method to check validity of deserialized state because
            // deserialization order is not guaranteed. Back references may be released.
        }
        internal override bool HandleOwnerBackReferences(IChartNode newOwner)
        {
            // Returns true if either the base node or the size object reports a change, and
            // re-points the size at this nib as its owner.
            bool b = base.HandleOwnerBackReferences(newOwner);

            if (m_size != null)
            { b |= m_size.HandleOwnerBackReferences(this); }

            return b;
        }
        public override string ToString()
        {
            return "";
        }

        /// <summary>A part's change report (its ChartNode.WEC) goes through NodePropertyChanged, which passes it on as
        /// coming from the nib.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            NodePropertyChanged(sender, item, flags, name);
        }

        internal override void NodePropertyChanged(object sender, object info, uint operationFlags, string changedProperty)
        {
            // Replaces the incoming sender with this nib, so nodes above see the nib rather than
            // the part that changed.
            base.NodePropertyChanged(this, info, operationFlags, changedProperty);
        }

        #region Public Properties
        [System.ComponentModel.Description("Nib size.")]
        public SizeFloatXY Size
        {
            get { return m_size; }
            set
            {
                // Both dimensions are truncated to whole numbers and negatives are clamped to zero
                // before a new size owned by this nib is built. For example, width 3.7 and height
                // -2 become width 3 and height 0. The passed object itself is not kept.
                int h = (int)value.m_fHeight;
                if (h < 0)
                {
                    h = 0;
                }
                int w = (int)value.m_fWidth;
                if (w < 0)
                {
                    w = 0;
                }

                m_size = new SizeFloatXY(this, w, h);

                // Each setter reports with this nib as both sender and item, zero flags and an
                // empty property name.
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
        [System.ComponentModel.DefaultValue(typeof(Color), "DarkOrange")]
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
        #endregion
    }
}
