using System;
using System.Windows;
using System.Drawing;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.OverlayElements
{
    /// <summary>
    /// Base class for all overlay elements.
    /// </summary>
    [Serializable]
    [Description("Overlay element base class")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class OverlayElement : IChartNode, IDisposable
    {
        #region Internal members

        internal bool m_bVisible = true;
        /// <summary>
        /// The owner is not serialized. OnDeserialized passes this object itself, which never sets
        /// the owner, so it stays null until a parent calls SetSubNodeOwners. Until then, changes
        /// are not reported.
        /// </summary>
        [NonSerialized]
        internal IChartNode A;
        internal double m_dAngle;
        internal PointFloatXY m_pnAnchor;
        internal PointFloatXY m_pnLocation;
        internal SizeFloatXY m_size;
        internal bool m_bLimitInsideGraphMargins;
        internal Shadow m_shadow;
        internal Border m_border;
        internal Fill m_fill;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public OverlayElement(IChartNode owner)
        {
            A = owner;
            InitMembers();
        }

        /// <summary>
        /// Default contstructor
        /// </summary>
        public OverlayElement()
        {
            InitMembers();
        }

        /// <summary>
        /// Shared by both constructors so every sub-object exists and is owned by this element. The
        /// shadow has alpha 100 and offset 2,2, and the fill is white with alpha 150. The border
        /// has style None, so its colours and width of 2 have no effect until the style changes.
        /// </summary>
        private void InitMembers()
        {
            m_shadow = new Shadow(this)
            {
                m_color = Color.FromArgb(100, Color.Black),
                m_offset = { m_iX = 2, m_iY = 2 },
                m_bVisible = true
            };
            m_fill = new Fill(this)
            {
                m_enumStyle = RectFillStyle.ColorOnly,
                m_color = Color.FromArgb(150, Color.White),
                m_colorGradient = Color.FromArgb(150, Color.Orange),
                m_dGradientDirection = 270.0
            };
            m_border = new Border(this)
            {
                m_color1 = Color.FromArgb(150, Color.Gray),
                m_color2 = Color.FromArgb(150, Color.Black),
                m_fWidth = 2f,
                m_style = BorderType.None
            };
            // Defaults are Location 10,10, Size 40 by 20 and Anchor 0.5,0.5. The anchor is the
            // middle of the element when its values are read as fractions from 0 to 1.
            m_pnLocation = new PointFloatXY(this, 10f, 10f);
            m_size = new SizeFloatXY(this, 40f, 20f);
            m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~OverlayElement()
        {
            // Calls Dispose. If Dispose already ran, m_fill is null and nothing happens.
            Dispose();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Only the fill is released; shadow, border and the geometry objects are kept.
            // Afterwards the Fill property returns null.
            if (m_fill != null)
            {
                m_fill.Dispose();
                m_fill = null;
            }
        }

        #endregion
        #region Appearance

        /// <summary>
        /// Element rotation angle, in degrees.
        /// </summary>
        [Description("Element rotation angle, in degrees.")]
        [DefaultValue(typeof(double), "0")]
        public double RotateAngle
        {
            get { return m_dAngle; }
            // Every setter notifies the owner even when the new value equals the old one.
            set
            {
                m_dAngle = value;
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// Location of the anchor point where you better define the anchor points to be 0.0 - 1.0 (x, y) values.
        /// </summary>
        [Description("Location where the anchor point is placed.")]
        public PointFloatXY Anchor
        {
            get { return m_pnAnchor; }
            set
            {
                m_pnAnchor = value;
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// Location of the anchor point.
        /// </summary>
        [Description("Location where the anchor point is placed.")]
        public PointFloatXY Location
        {
            get { return m_pnLocation; }
            set
            {
                m_pnLocation = value;
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// Element size.
        /// </summary>
        [Description("Size.")]
        public SizeFloatXY Size
        {
            get { return m_size; }
            set
            {
                m_size = value;
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// If set, element is limited inside the current graph range.
        /// </summary>
        [Description("If set, limits the element graph margins area.")]
        [DefaultValue(false)]
        public bool LimitInsideGraphMargins
        {
            get
            {
                return m_bLimitInsideGraphMargins;
            }
            set
            {
                m_bLimitInsideGraphMargins = value;
                ChildPropertyChanged(this, this, uint.MinValue, "");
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
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// Shadow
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
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }

        /// <summary>
        /// Border.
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
                ChildPropertyChanged(this, this, uint.MinValue, "");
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
                ChildPropertyChanged(this, this, uint.MinValue, "");
            }
        }
        #endregion

        #region Public Methods

        #region OnDeserialized
        [System.Runtime.Serialization.OnDeserializedAttribute()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Passing this relinks only the sub-objects. The owner check in SetSubNodeOwners
            // leaves A untouched.
            SetSubNodeOwners(this);
        }
        #endregion
        /// <summary>
        /// Called when a child ChartNode has some property changed.
        /// This method bubbles the event up to LightningChart object.
        /// Another possibility would have been to subscribe to PropertyChanged,
        /// but that becomes troublesome with all the Dispose methods.
        /// </summary>
        /// <param name="relayer">ChartNode object that called this method.</param>
        /// <param name="source"></param>
        /// <param name="flags">Flags.</param>
        /// <param name="param"></param>
        public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Without an owner the change is dropped. The relayer reported upward is always this
            // element, while source keeps the original sender.
            if (A != null)
                A.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Sets this object's owner to given ChartNode and also makes the call
        /// for all subobjects. If owner is already set, it will continue to
        /// set the sub objects.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>If the owner node of the object changed.</returns>
        public virtual bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bOwnerChanged = false;
            // A node never becomes its own owner, and an existing owner is never replaced. Only a
            // null owner is filled.
            if (ownerNode != this)
            {
                if (A == null)
                {
                    A = ownerNode;
                    bOwnerChanged = true;
                }
            }

            // Sub-objects always get this element as owner. The result is true if this element or
            // any sub-object got a new owner.
            if (m_shadow != null)
                bOwnerChanged |= m_shadow.SetSubNodeOwners(this);
            if (m_fill != null)
                bOwnerChanged |= m_fill.SetSubNodeOwners(this);
            if (m_border != null)
                bOwnerChanged |= m_border.SetSubNodeOwners(this);

            if (m_pnLocation != null)
                bOwnerChanged |= m_pnLocation.SetSubNodeOwners(this);
            if (m_size != null)
                bOwnerChanged |= m_size.SetSubNodeOwners(this);
            if (m_pnAnchor != null)
                bOwnerChanged |= m_pnAnchor.SetSubNodeOwners(this);

            return bOwnerChanged;
        }

        #region Generic interface implementations

        public override string ToString()
        {
            return "";
        }

        #endregion

        #endregion Public Methods
    }
}
