/*
 * Base class for an overlay shape that owns its visual sub-objects (shadow, fill, border) and its
 * geometry (location, size, anchor), plus a rotation, a visibility flag and a margin-limit flag.
 * It sits in the chart's node tree: every public setter stores the value and then calls
 * ChildPropertyChanged, which forwards the change to m_owner if one is set. The owner link is not
 * serialized, so after loading OnDeserialized runs SetSubNodeOwners to point each sub-object back
 * at this element. Dispose releases only the fill.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;

namespace Arction.LightningChartUltimate.OverlayElements
{
    /// <summary>
    /// Overlay element base class
    /// </summary>
    [Description("Overlay element base class")]
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class OverlayElement : IChartNode, IDisposable
    {
        #region Constructor - destructor

        /// <summary>
        /// With an owner, changes are reported upward from the start; the parameterless form leaves
        /// m_owner null until SetSubNodeOwners assigns one.
        /// </summary>
        public OverlayElement(IChartNode owner)
        {
            m_owner = owner;
            InitializeElement();
        }

        public OverlayElement()
        {
            InitializeElement();
        }

        /// <summary>
        /// Creates every sub-object with this element as its owner and writes their fields
        /// directly, so none of these defaults triggers a change notification.
        /// </summary>
        private void InitializeElement()
        {
            m_shadow = new Shadow(this);
            // Alpha 100 of 255 makes the shadow semi-transparent black, and it is offset by 2 in
            // both X and Y.
            m_shadow.m_color = Color.FromArgb(100, Color.Black);
            m_shadow.m_offset.m_iX = 2;
            m_shadow.m_offset.m_iY = 2;
            m_shadow.m_bVisible = true;

            m_fill = new Fill(this);
            m_fill.m_enumStyle = RectFillStyle.ColorOnly;
            m_fill.m_color = Color.FromArgb(150, Color.White);
            m_fill.m_colorGradient = Color.FromArgb(150, Color.Orange);
            m_fill.m_dGradientDirection = 270.0;

            m_border = new Border(this);
            m_border.m_color1 = Color.FromArgb(150, Color.Gray);
            m_border.m_color2 = Color.FromArgb(150, Color.Black);
            m_border.m_fWidth = 2;
            // The border gets colours and a width of 2 but starts with style None.
            m_border.m_style = BorderType.None;

            m_pnLocation = new PointFloatXY(this, 10.0f, 10.0f);
            m_size       = new SizeFloatXY(this,  40.0f, 20.0f);
            m_pnAnchor   = new PointFloatXY(this, 0.5f, 0.5f);
        }

        /// <summary>
        /// The finalizer reuses Dispose, so the fill is disposed even if user code never disposes
        /// the element.
        /// </summary>
        ~OverlayElement()
        {
            Dispose();
        }

        /// <summary>
        /// Only the fill is disposed. Nulling it makes a second call a no-op, and afterwards the
        /// Fill property returns null.
        /// </summary>
        public void Dispose()
        {
            if (m_fill != null)
            {
                m_fill.Dispose();
                m_fill = null;
            }
        }
        #endregion

        /// <summary>
        /// Excluded from serialization, so after loading it stays null until a parent node passes
        /// itself to SetSubNodeOwners.
        /// </summary>
        [NonSerialized]
        internal IChartNode m_owner = null;
        internal bool m_bVisible = true;

        /// <summary>
        /// Rotation in degrees, as exposed by RotateAngle; it defaults to 0.
        /// </summary>
        internal double m_dAngle;

        internal PointFloatXY m_pnAnchor;

        internal PointFloatXY m_pnLocation;

        internal SizeFloatXY m_size;

        internal bool m_bLimitInsideGraphMargins = false;

        /// <summary>
        /// If set, limits the drawing text area inside the graph margins.
        /// </summary>
        [Description("If set, limits the element graph margins area.")]
        [DefaultValue(false)]
        public bool LimitInsideGraphMargins
        {
            get { return m_bLimitInsideGraphMargins; }
            set
            {
                m_bLimitInsideGraphMargins = value;
                // Flags 0 and an empty parameter are passed, as in every setter of this class.
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        internal Shadow m_shadow;

        internal Border m_border;

        internal Fill m_fill;

        /// <summary>
        /// Element rotation angle, in degrees.
        /// </summary>
        [Description("Element rotation angle, in degrees.")]
        [DefaultValue(typeof(double), "0")]
        public double RotateAngle
        {
            get
            {
                return m_dAngle;
            }
            set
            {
                m_dAngle = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Location where the anchor point is placed.
        /// </summary>
        [Description("Location where the anchor point is placed.")]
        public PointFloatXY Anchor
        {
            get
            {
                return m_pnAnchor;
            }
            set
            {
                // The object is replaced outright, and this setter does not change the owner of
                // the new point.
                m_pnAnchor = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Location where the anchor point is placed.
        /// </summary>
        [Description("Location where the anchor point is placed.")]
        public PointFloatXY Location
        {
            get
            {
                return m_pnLocation;
            }
            set
            {
                m_pnLocation = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Size.
        /// </summary>
        [Description("Size.")]
        public SizeFloatXY Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Is element visible.
        /// </summary>
        [Description("Is element visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Shadow beneath the object.
        /// </summary>
        [Description("Shadow beneath the object.")]
        public Shadow Shadow
        {
            get
            {
                return m_shadow;
            }
            set
            {
                m_shadow = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Border around the object.
        /// </summary>
        [Description("Border around the object.")]
        public Border Border
        {
            get
            {
                return m_border;
            }
            set
            {
                m_border = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Fill.
        /// </summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                m_fill = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        #region Serialization

        /// <summary>
        /// Called after deserialization.
        /// Sets appropriate owner references.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Passing this element as the owner leaves m_owner untouched and only points the
            // sub-objects back at this element.
            SetSubNodeOwners(this);
        }
        #endregion // Serialization

        #region IChartNode Members

        /// <summary>
        /// Relays the change upward with this element as the relayer while keeping the original
        /// source; without an owner the change goes nowhere.
        /// </summary>
        public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (m_owner != null)
            {
                m_owner.ChildPropertyChanged(this, source, flags, param);
            }
        }

        /// <summary>
        /// Returns true if any owner link changed. An existing m_owner is never replaced, and an
        /// ownerNode equal to this element is ignored for m_owner.
        /// </summary>
        public virtual bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = false;
            
            if ((object)ownerNode != this)
            {
                if (m_owner == null)
                {
                    m_owner = ownerNode;
                    bChanged = true;
                }
            }

            // The compound assignment still calls each child after bChanged is already true, so
            // every non-null sub-object is visited.
            if (m_shadow != null)
            {
                bChanged |= m_shadow.SetSubNodeOwners(this);
            }
            
            if (m_fill != null)
            {
                bChanged |= m_fill.SetSubNodeOwners(this);
            }

            if (m_border != null)
            {
                bChanged |= m_border.SetSubNodeOwners(this);
            }

            if (m_pnLocation != null)
            {
                bChanged |= m_pnLocation.SetSubNodeOwners(this);
            }
            
            if (m_size != null)
            {
                bChanged |= m_size.SetSubNodeOwners(this);
            }

            if (m_pnAnchor != null)
            {
                bChanged |= m_pnAnchor.SetSubNodeOwners(this);
            }

            return bChanged;
        }

        #endregion

        public override string ToString()
        {
            // Returns an empty string rather than the default type name.
            return ""; 
        }
    }
}
