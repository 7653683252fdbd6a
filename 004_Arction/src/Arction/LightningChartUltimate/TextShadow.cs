/*
 * Builds extra glyphs that are drawn behind a text glyph to give it a shadow, in one of two
 * styles. The node holds a drop color, a contrast color, a style and a pixel offset that it owns
 * as a sub-node. Each property setter reports the change through ChildPropertyChanged.
 * CreateShadowGlyphs copies the incoming glyph's settings into new glyphs that differ only in
 * position and color. It makes one glyph shifted by the offset for a drop shadow, or eight glyphs
 * surrounding the text for the high-contrast style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using _b = A;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate
{

	/// <summary>
	/// TextShadow class shows a shadow behind it's master text
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("TextShadow class shows a shadow behind it's master text")]
	public class TextShadow : ChartNode
	{

		/// <summary>
		/// Pixel offset of the drop shadow. Construct creates it as (1, 1), owned by this node.
		/// </summary>
		internal PointIntXY m_offset;
		/// <summary>
		/// Black at alpha 160 out of 255.
		/// </summary>
		internal Color m_color = Color.FromArgb(160, Color.Black);
		/// <summary>
		/// White at alpha 100 out of 255, used for all eight glyphs of the high-contrast style.
		/// </summary>
		internal Color m_contrastColor = Color.FromArgb(100, Color.White);
		internal TextShadowStyle m_style = TextShadowStyle.DropShadow;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextShadow()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public TextShadow(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Always builds a new offset, so calling it again replaces any existing offset with (1,
		/// 1).
		/// </summary>
		private void Construct()
		{
			m_offset = new PointIntXY(this, 1, 1);
		}

		/// <summary>
		/// Drop shadow color.
		/// </summary>
		[Description("Drop shadow color.")]
		public Color DropColor
		{
			get
			{
				return m_color;
			}
			set
			{

				m_color = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// High-contrast shadow color.
		/// </summary>
		[Description("High-contrast shadow color.")]
		public Color ContrastColor
		{
			get
			{
				return m_contrastColor;
			}
			set
			{

				m_contrastColor = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Text shadow style
		/// </summary>
		[DefaultValue(TextShadowStyle.DropShadow)]
		[Description("Text shadow style")]
		public TextShadowStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{

				m_style = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Drop-shadow offset from the object.
		/// </summary>
		[Description("Drop-shadow offset from the object.")]
		public PointIntXY DropOffset
		{
			get
			{
				return m_offset;
			}
			// A null value is never kept, because Construct puts back a default (1, 1) offset. A
			// non-null offset is re-owned by this node before the change is reported.
			set
			{
				m_offset = value;
				if(m_offset != null)
					m_offset.SetSubNodeOwners(this);
				else
				{
					Construct();
				}
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// The shadow position is drawArgs.B shifted by a fixed amount. For example, with B at (10,
		/// 20) and the default offset, the drop glyph lands at (11, 21). The high-contrast style
		/// places glyphs at all eight neighbours one pixel away, from (9, 19) to (11, 21). Any
		/// other style returns an empty array rather than null.
		/// </summary>
		internal _b.GH[] CreateShadowGlyphs(_b.GH drawArgs)
		{

			_b.GH[] glyphs;
			if(m_style == TextShadowStyle.DropShadow)
			{
				glyphs = new _b.GH[1];
				// Passes every other drawArgs value unchanged and hands over its J by reference.
				glyphs[0] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X + m_offset.m_iX, drawArgs.B.Y + m_offset.m_iY),
					drawArgs.C, m_color, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);

			}
			else if(m_style == TextShadowStyle.HighContrast)
			{
				glyphs = new _b.GH[8];
				glyphs[0]= new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X + 1,drawArgs.B.Y + 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[1] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X - 1,drawArgs.B.Y + 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[2] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X + 1,drawArgs.B.Y - 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[3] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X - 1,drawArgs.B.Y - 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[4] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X + 1,drawArgs.B.Y),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[5] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X - 1,drawArgs.B.Y),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[6] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X,drawArgs.B.Y + 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);
				glyphs[7] = new _b.GH(drawArgs, drawArgs.L, drawArgs.A, new PointFloat(drawArgs.B.X,drawArgs.B.Y - 1),
					drawArgs.C, m_contrastColor, drawArgs.G, drawArgs.H, drawArgs.I, ref drawArgs.J);

			}
			else
				glyphs = new _b.GH[0];

			return glyphs;

		}

		/// <summary>
		/// Set sub-node owners
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns></returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{

			// Owner changes from the base and from the offset are combined, so the result is true
			// if either changed. m_offset is not null here, because both constructors and the
			// DropOffset setter always leave one in place.
			bool changed = base.SetSubNodeOwners(ownerNode);
			changed |= m_offset.SetSubNodeOwners(this);
			return changed;

		}

		/// <summary>
		/// Method called when deserialization is completed
		/// </summary>
		/// <param name="context">Streaming context</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{

			// Once deserialization completes, re-links the offset to this node, passing this node
			// as the owner argument.
			SetSubNodeOwners(this);

		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{

			return "";
		}




	}
}
