using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Annotations
{
	/// <summary>
	/// Annotation text style.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Annotation text style")]
	public class AnnotationTextStyle : ChartNode, IDisposable
	{
		internal bool m_bVisible = true;
		internal Font m_font;
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
		internal Color m_color;
		internal TextShadow m_shadow;
		internal AlignmentHorizontal m_textAlignmentMultiLine;

		/// <summary>
		/// Constructor that does not accept any parameters.
		/// </summary>
		public AnnotationTextStyle()
			: base()
		{
			_Construct();
		}

		/// <summary>
		/// Constructor that accepts owner annotation.
		/// </summary>
		/// <param name="owner"></param>
		public AnnotationTextStyle(AnnotationBase owner)
			: base((IChartNode)owner)
		{
			_Construct();
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~AnnotationTextStyle()
		{
			// The finalizer calls Dispose, so any override must tolerate running on the finalizer
			// thread.
			Dispose();
		}

		/// <summary>
		/// Dispose resources.
		/// </summary>
		public virtual void Dispose()
		{
		}

		private void _Construct_font()
		{
			m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, 12);
		}

		private void _Construct_shadow()
		{
			m_shadow = new TextShadow(this);
		}
		/// <summary>
		/// Set new value
		/// </summary>
		/// <param name="fn"></param>
		private void SetFont(Font fn)
		{
			m_font = fn;
			// A null font falls back to a new 12 point generic sans-serif font, so the font is
			// never left null.
			if (m_font == null)
				_Construct_font();
		}
		/// <summary>
		/// Set new value
		/// </summary>
		/// <param name="sh"></param>
		private void SetShadow(TextShadow sh)
		{
			m_shadow = sh;
			// A null shadow is replaced by a new shadow owned by this style; a shadow that is
			// passed in is reparented to this style.
			if (m_shadow != null)
				m_shadow.SetSubNodeOwners(this);
			else
				_Construct_shadow();
		}
		#region Serialization

		/// <summary>
		/// Implementation of serialization event.
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			// After deserialization, the owner links are rebuilt, because the shadow's
			// back-reference to this style has to be set again.
			this.SetSubNodeOwners(this);
		}
		/// <summary>
		/// Implementation of ConfigClone functionality.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns>true if configuration has been changed.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bRet = base.SetSubNodeOwners(ownerNode);
			// shadow
			bRet |= m_shadow.SetSubNodeOwners(this);
			return bRet;
		}

		/// <summary>
		/// Implementation of serialization ToString event.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// An empty string keeps the property grid from showing a summary text for this node.
			return "";
		}

		#endregion

		#region Properties

		/// <summary>
		/// Is text visible or not.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[DefaultValue(true), Description("Is text visible or not.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// Title font.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[Description("Title font.")]
		public System.Drawing.Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				SetFont(value);
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// Vertical alignment.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[DefaultValue(AlignmentVertical.Center), Description("Vertical alignment.")]
		public AlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				m_enumVertAlign = value;
				ChildPropertyChanged(this, this);
			}
		}


		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[DefaultValue(AlignmentHorizontal.Center), Description("Horizontal alignment.")]
		public AlignmentHorizontal HorizAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{
				m_enumHorizAlign = value;
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// Color.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[DefaultValue(typeof(Color), "Black"), Description("Color.")]
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				ChildPropertyChanged(this, this);
			}
		}


		/// <summary>
		/// Shadow below the text.
		/// 
		/// Force shadow updates.
		/// </summary>
		/// <!-- MemberIDEventTypeInfo_EN2 -->
		[Description("Shadow below the text.")]
		public TextShadow Shadow
		{
			get
			{
				return m_shadow;
			}
			set
			{
				SetShadow(value);
				ChildPropertyChanged(this, this);
			}
		}

		/// <summary>
		/// Multiline text horizontal alignment
		/// </summary>
		[DefaultValue(AlignmentHorizontal.Left), Description("Multiline text horizontal alignment.")]
		public AlignmentHorizontal MultiLineTextHorizontalAlign
		{
			get
			{
				return m_textAlignmentMultiLine;
			}
			set
			{
				m_textAlignmentMultiLine = value;
				ChildPropertyChanged(this, this);
			}
		}

		#endregion Properties

		/// <summary>
		/// The font and shadow are created before any property can be read, and the color defaults
		/// to black to match the DefaultValue attribute.
		/// </summary>
		void _Construct()
		{
			_Construct_font();
			_Construct_shadow();
			this.m_color = Color.Black;
		}
	}
}
