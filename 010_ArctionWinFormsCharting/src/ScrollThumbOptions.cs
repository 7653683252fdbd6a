/*
 * Holds the look of a scroll bar thumb and keeps it in one PointShapeStyle, which the color,
 * gradient, border and style properties read and write directly. Sizing follows a flag: with auto
 * size on, the shape's cross-axis size copies the owning scroll bar (width for a vertical bar,
 * height otherwise), and with it off the shape height takes the stored Height. The owning bar is
 * looked up from Parent in InternalObjectHasData, and later AutoSize or Height sets reuse it. Each
 * public setter updates the shape first and then reports the change through InternalSetModified.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using A = Arction.WinForms.Charting;



namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Represents a scroll bar thumb.
    /// </summary>
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Represents a scroll bar thumb.")]
    public class ScrollThumbOptions : ChartNode
    {
        #region --- Private fields ---

        internal bool m_bAutoSize;
        /// <summary>
        /// Holds every visual setting the public properties expose; created in DefaultOptions and
        /// set to null by Dispose.
        /// </summary>
        internal PointShapeStyle m_buttonShape;
        /// <summary>
        /// Fixed shape height used when auto size is off; the Height setter keeps it at 1 or more.
        /// </summary>
        internal int m_iHeight;
        internal ScrollButtonStyle m_style;

        /// <summary>
        /// Not serialized, so after deserialization it is null until InternalObjectHasData assigns
        /// it again.
        /// </summary>
        [NonSerialized]
        internal ScrollBarBase Owner;

        #endregion

        #region --- constructor, dispose ---

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollThumbOptions"/> class.
		/// </summary>
		public ScrollThumbOptions()
		{
			Constructor();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollThumbOptions"/> class.
		/// </summary>
		public ScrollThumbOptions(ScrollBarBase owner) : base(owner)
		{
			Constructor();
		}

		private void Constructor()
		{	
			m_bAutoSize = true;
			m_buttonShape = null;
			m_iHeight = 20;
			// Owner stays null even when a bar is passed to the base constructor;
			// InternalObjectHasData fills it from Parent.
			Owner = null;
			DefaultOptions();
		}

		/// <summary>
		/// Builds a new 10 by 10 rectangle with a light-to-dark downward gradient; Style, AutoSize
		/// and Height reshape or resize it later.
		/// </summary>
		private void DefaultOptions()
		{
			m_buttonShape = new PointShapeStyle(this);
            m_buttonShape.m_color1 = Color.FromArgb(240, 240, 240);
            m_buttonShape.m_color2 = Color.FromArgb(100, 100, 100);
            m_buttonShape.m_color3 = Color.White;
			m_buttonShape.m_enumLinearGradientDirection = Direction.Down;
			m_buttonShape.m_enumGradientFill = GradientFillPoint.Linear;
			m_buttonShape.m_enumShape = Shape.Rectangle;
			m_buttonShape.m_fHeight = 10.0f;
			m_buttonShape.m_fWidth = 10.0f;
            m_buttonShape.m_fBorderWidth = 1.0f;
		}

        /// <summary>
        /// Release all resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //stop circular referencing
			if (disposing && m_buttonShape != null) m_buttonShape.Dispose();
			// References are cleared even when disposing is false, so after any dispose this node
			// no longer points to the shape or the bar.
			m_buttonShape = null;
            Owner = null;

            //call base
            base.Dispose(disposing);
        }


        /// <summary>
        /// Called after deserialization.
        /// </summary>
        /// <param name="context">The context.</param>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
        }

        #endregion

		#region --- Private methods ---


		private void SetPropStyle(ScrollButtonStyle temp)
		{
			m_style = temp;
			// Only Rectangle maps to a rectangle; every other ScrollButtonStyle value draws a
			// circle, while m_style keeps the requested value for the getter.
			switch (m_style)
			{
				case ScrollButtonStyle.Rectangle: m_buttonShape.m_enumShape = Shape.Rectangle;
					break;

				default: m_buttonShape.m_enumShape = Shape.Circle;
					break;
			}
		}
		
		/// <summary>
		/// Only the cross-axis size follows the bar, as in InternalObjectHasData. Unlike
		/// ScrollButtonOptions.AutoSize, it does not set both.
		/// </summary>
		private void SetPropAutoSize(bool temp)
		{
			m_bAutoSize = temp;
			// Owner is set through InternalObjectHasData; until then the auto size is applied there.
			if (!m_bAutoSize) m_buttonShape.m_fHeight = m_iHeight;
			else if (Owner is VerticalScrollBar) m_buttonShape.m_fWidth = Owner.m_size.Width;
			else if (Owner != null) m_buttonShape.m_fHeight = Owner.m_size.Height;
		}

        internal override bool InternalObjectHasData(BinaryStorage stor)
        {
            bool bRet = base.InternalObjectHasData(stor);
            
            // Refreshed on each call from the current parent, which also restores the link lost in
            // serialization.
            Owner = Parent as ScrollBarBase;

            //inner properties
            bool bVertical = false;
            if (Parent is VerticalScrollBar) bVertical = true;

            // The result is true when either the base call or the shape call returned true.
            bRet |= m_buttonShape.InternalObjectHasData(this);

            // Example: a horizontal bar with m_size.Height 17 and auto size on gives the shape
            // height 17, while its width keeps its earlier value, such as 10 from DefaultOptions.
            if (m_bAutoSize)
            {
                if (bVertical)
                {
                    m_buttonShape.m_fWidth = Owner.m_size.Width;
                }
                else
                {
                    m_buttonShape.m_fHeight = Owner.m_size.Height;
                }
            }
            else m_buttonShape.m_fHeight = m_iHeight;

            return bRet;
        }

        #endregion

        #region --- Public properties ---

        /// <summary>
        /// Automatically size the scroll buttons. Height is set to match bar height.
        /// </summary>
        [Description("Automatically size the scroll buttons. Height is set to match bar height.")]
        [DefaultValue(true)]
        public bool AutoSize
        {
            get
            {
                return m_bAutoSize;
            }
            set
            {
                SetPropAutoSize(value);

                base.InternalSetModified(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        [Description("Height in pixels.")]
        [DefaultValue(20)]
        public int Height
        {
            get
            {
                return m_iHeight;
            }
            set
            {
                // Values below 1 are clamped, so -5 stores 1; the following call shows the new
                // height at once only when auto size is off, because with it on the shape follows
                // the bar.
                if (value < 1) value = 1;
                m_iHeight = value;
                SetPropAutoSize(m_bAutoSize);
                base.InternalSetModified(this, this, 0u, "");
            }
		}

		/// <summary>
		/// Colo1 1.
		/// </summary>
		[Description("Colo1 1.")]
		public Color Color1
		{
			get
			{
				return m_buttonShape.m_color1;
			}
			set
			{
				// The color lives only in the shape, not in this node; the modified notice is sent
				// after the write.
				m_buttonShape.m_color1 = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Color 2. 
		/// </summary>
		[Description("Color 2.")]
		public Color Color2
		{
			get
			{
				return m_buttonShape.m_color2;
			}
			set
			{
				m_buttonShape.m_color2 = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}
		

		/// <summary>
		/// Gradient fill.
		/// </summary>
		[Description("Gradient fill.")]
		public GradientFillPoint GradientFill
		{
			get
			{
				return m_buttonShape.m_enumGradientFill;
			}
			set
			{
				m_buttonShape.m_enumGradientFill = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gradient direction.
		/// </summary>
		[Description("Gradient direction.")]
		[DefaultValue(Direction.Down)]
		public Direction LinearGradientDirection
		{
			get
			{
				return m_buttonShape.m_enumLinearGradientDirection;
			}
			set
			{
				m_buttonShape.m_enumLinearGradientDirection = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Border width in pixels.
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("Border width.")]
		public float BorderWidth
		{
			get
			{
				return m_buttonShape.m_fBorderWidth;
			}
			set
			{
                // Negative widths are clamped to 0 before being stored in the shape.
                if (value < 0) value = 0;
				m_buttonShape.m_fBorderWidth = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Border color.
		/// </summary>
		[Description("Border color.")]
		public Color BorderColor
		{
			get
			{
				return m_buttonShape.m_colorBorder;
			}
			set
			{
				m_buttonShape.m_colorBorder = value;
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Button style.
		/// </summary>
		[DefaultValue(ScrollButtonStyle.Rectangle)]
		[Description("Button style.")]
		public ScrollButtonStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{
				// Sets m_style and the shape's form together, so the getter returns the chosen
				// style even though the shape only tells rectangle from circle.
				SetPropStyle(value);
                base.InternalSetModified(this, this, 0u, "");
			}
		}

		#endregion
    }
}
