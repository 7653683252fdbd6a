using System;
using System.Drawing;
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Scroll button options.
    /// </summary>
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Scroll button options.")]
    public class ScrollButtonOptions : ScrollThumbOptions
    {
        #region --- Private fields ---

        /// <summary>
        /// Arrow icon drawn inside the button; created in DefaultOptions and replaced only through
        /// SetPropIcon or Dispose.
        /// </summary>
        internal PointShapeStyle m_symbol;
        /// <summary>
        /// Fixed width used when AutoSize is off; the icon width also starts from this value, so it
        /// must be assigned before DefaultOptions runs.
        /// </summary>
        internal int m_iWidth = 10;

        #endregion

        #region --- constructor, dispose ---

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollButtonOptions"/> class.
        /// </summary>
        public ScrollButtonOptions()
        {
            //Constructor block
            
            Constructor();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollButtonOptions"/> class.
		/// </summary>
		public ScrollButtonOptions(ScrollBarBase owner) : base(owner)
		{
			// The base constructor has already built the button shape; this call only adds the
			// icon on top of it.
			Constructor();
		}

        private void Constructor()
        {
            DefaultOptions();
        }

        /// <summary>
        /// Builds a new icon with fixed defaults. It also runs from SetPropIcon when the icon is
        /// set to null, so Icon is not left null after that setter.
        /// </summary>
        private void DefaultOptions()
        {
            //create default symbol
            m_symbol = new PointShapeStyle(this);
            m_symbol.m_color1 = Color.Orange;
            m_symbol.m_color2 = Color.Black;
            m_symbol.m_color3 = Color.White;
            m_symbol.m_enumLinearGradientDirection = Direction.Right;
            m_symbol.m_enumGradientFill = GradientFillPoint.Edge;
            m_symbol.m_enumShape = Shape.Triangle;
            m_symbol.m_fAngle = 30;
            m_symbol.m_fHeight = 10.0f;
            // Taken from m_iWidth at creation time; later changes to Width do not resize the icon.
            m_symbol.m_fWidth = m_iWidth;
        }

        internal override bool InternalObjectHasData(BinaryStorage stor)
        {
            bool bRet = base.InternalObjectHasData(stor);
            // Null check because Dispose clears m_symbol; the icon is passed this object rather
            // than the storage.
            if (m_symbol != null) bRet |= m_symbol.InternalObjectHasData(this);

            return bRet;
        }

        /// <summary>
        /// Release all resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //stop circular referencing
            if (disposing)
            {
                if (m_symbol != null) m_symbol.Dispose();
                if (m_buttonShape != null) m_buttonShape.Dispose();
            }
            // Cleared even when not disposing, so the owner chain and shapes are released on both
            // paths.
            m_buttonShape = null;
            Owner = null;
            m_symbol = null;

            //call base
            base.Dispose(disposing);
        }


        /// <summary>
        /// The old icon is disposed before it is replaced. Passing the current icon again keeps
        /// it without disposing it.
        /// </summary>
        private void SetPropIcon(PointShapeStyle temp)
        {
            if (m_symbol != null && m_symbol != temp) m_symbol.Dispose();
            m_symbol = temp;
            // With a non-null icon, the new icon is bound to this options object. With null, a
            // fresh default icon is created instead.
            if (m_symbol != null) m_symbol.InternalObjectHasData(this);
            else DefaultOptions();
        }


        #endregion

        #region --- Public properties ---

        /// <summary>
        /// Automatically size the scroll buttons. Width and height are set to match bar height.
        /// </summary>
        [Description("Automatically size the scroll buttons. Width and height are set to match bar height.")]
        [DefaultValue(true)]
        public bool AutoSize
        {
            get
            {
                return m_bAutoSize;
            }
            set
            {
                m_bAutoSize = value;
                // Auto-size makes the button square from the owner's bar height. Owner must be
                // set, which happens in the base InternalObjectHasData, or this line throws.
                if (value) 
                    m_buttonShape.m_fWidth = m_buttonShape.m_fHeight = Owner.m_size.Height;
                else
                {
                    m_buttonShape.m_fWidth = m_iWidth;
                    m_buttonShape.m_fHeight = m_iHeight;
                }

                // Sent after the shape is updated so that listeners see the final size.
                base.InternalSetModified(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Width.
        /// </summary>
        [DefaultValue(10)]
        [Description("Width.")]
        public int Width
        {
            get
            {
                return m_iWidth;
            }
            set
            {
                // Values below 1 are clamped to 1, so 0 or a negative value gives a 1-pixel
                // button.
                if (value < 1) value = 1;
                m_iWidth = value;
                // With auto-size on, the stored width is kept but the drawn width follows the
                // owner's bar height until auto-size is turned off.
                if (m_bAutoSize) m_buttonShape.m_fWidth = Owner.m_size.Height;
                else m_buttonShape.m_fWidth = m_iWidth;
                base.InternalSetModified(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Arrow icons inside button.
        /// </summary>
        [Description("Arrow icons inside button.")]
        public PointShapeStyle Icon
        {
            get
            {
                return m_symbol;
            }
            set
            {
                SetPropIcon(value);
                base.InternalSetModified(this, this, 0u, "");
            }
        }

        #endregion
    }
}
