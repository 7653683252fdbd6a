/*
 * Holds the shadow settings of a chart text and turns one text draw item into its shadow copies.
 * The colour, style and offset setters store the value and then call WEC with the same arguments.
 * HFD reads the style at draw time. DropShadow yields one copy moved by DropOffset in DropColor.
 * HighContrast yields eight copies one unit away in ContrastColor. Any other style yields none.
 * The node owns its PointIntXY offset: it creates one at (1,1), disposes it when it is replaced or
 * when the node is disposed, and re-attaches it through YEC.
 */
using System;
using System.Drawing;
using A;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Axes;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// TextShadow class shows a shadow behind it's master text.
	/// </summary>
	[Serializable]
	[Description("TextShadow class shows a shadow behind it's master text.")]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class TextShadow : ChartNode
	{
		/// <summary>
		/// Both constructors create the default (1,1) offset, so m_offset is set before HFD reads
		/// m_iX and m_iY.
		/// </summary>
		public TextShadow() { InitializeOffset(); }
		public TextShadow(IChartNode owner) : base(owner) { InitializeOffset(); }

		#region Drop shadow color
		/// <summary>
		/// The default is black with alpha 160 of 255, so the drop shadow is partly transparent.
		/// </summary>
		internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(160, System.Drawing.Color.Black);
		/// <summary>
		/// Drop shadow color.
		/// </summary>
		[Description("Drop shadow color.")]
		public Color DropColor
		{
			get { return m_color; }
			set
			{
				m_color = value;

				WEC(this, this, 0, "");
			}
		}
		#endregion
		#region High-contrast shadow color
		/// <summary>
		/// The default is white with alpha 100 of 255, which is fainter than the drop colour.
		/// </summary>
		internal System.Drawing.Color m_contrastColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.White);
		/// <summary>
		/// High-contrast shadow color.
		/// </summary>
		[Description("High-contrast shadow color.")]
		public Color ContrastColor
		{
			get { return m_contrastColor; }
			set
			{
				m_contrastColor = value;

				WEC(this, this, 0, "");
			}
		}
		#endregion
		
		#region Style
		internal TextShadowStyle m_style = TextShadowStyle.DropShadow;
		/// <summary>
		/// Text shadow style
		/// </summary>
		[Description("Text shadow style")]
		[DefaultValue(TextShadowStyle.DropShadow)]
		public TextShadowStyle Style
		{
			get { return m_style; }
			set
			{
				m_style = value;

				WEC(this, this, 0, "");
			}
		}
		#endregion
		#region Drop-shadow offset

		/// <summary>
		/// Releases resources allocated by object.
		/// </summary>
		/// <param name="disposing">True if the method was called manually, false if by GC</param>
		protected override void Dispose(bool disposing)
		{
			// The offset is disposed only on an explicit dispose, but the reference is cleared in
			// both paths.
			if (disposing && m_offset != null)
			{
				m_offset.Dispose();
			}
			
			m_offset = null;
			
			base.Dispose(disposing);
		}
		/// <summary>
		/// Any earlier offset is disposed before a new (1,1) one is made with this node as its
		/// owner.
		/// </summary>
		private void InitializeOffset()
		{
			if (m_offset != null)
			{
				m_offset.Dispose();
			}
			m_offset = new PointIntXY(this, 1, 1);
		}

		internal PointIntXY m_offset;
		/// <summary>
		/// Drop-shadow offset from the object.
		/// </summary>
		[Description("Drop-shadow offset from the object.")]
		public PointIntXY DropOffset
		{
			get { return m_offset; }
			set
			{
				SetOffset(value);

				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// The old offset is disposed unless it is the same instance, because re-assigning the
		/// current value would otherwise dispose the object being kept. A new value is attached to
		/// this node through YEC. Null falls back to a fresh (1,1) offset, so DropOffset is never
		/// left null.
		/// </summary>
		private void SetOffset(PointIntXY offset)
		{
			if (m_offset != null && !ReferenceEquals(m_offset, offset))
			{
				m_offset.Dispose();
			}
			
			m_offset = offset;

			if (m_offset != null)
			{
				m_offset.YEC(this);
			}
			else
			{
				InitializeOffset();
			}
		}
		#endregion


		/// <summary>
		/// Every copy reuses the source's text, title, font, alignments and angle, and passes the
		/// source's measured rectangle by ref. Only the location and colour change.
		/// </summary>
		internal Arction.RenderingDefinitions.BatchTextDrawItem[] HFD(Arction.RenderingDefinitions.BatchTextDrawItem source)
		{
			Arction.RenderingDefinitions.BatchTextDrawItem[] aResult;
			// For example, a source at (10,20) with offset (1,1) gives one copy at (11,21) in
			// DropColor.
			if (m_style == TextShadowStyle.DropShadow)
			{
				aResult = new BatchTextDrawItem[1];
				aResult[0] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X + m_offset.m_iX, source.m_pnLocation.Y + m_offset.m_iY),
					source.m_font,
					m_color,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
			}
			else if (m_style == TextShadowStyle.HighContrast)
			{
				// The eight copies cover all neighbours one unit away: the four diagonals, then
				// left and right, then up and down. They form an outline in ContrastColor, and
				// DropOffset is not used.
				aResult = new BatchTextDrawItem[8];
				aResult[0] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X + 1, source.m_pnLocation.Y + 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[1] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X - 1, source.m_pnLocation.Y + 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[2] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X + 1, source.m_pnLocation.Y - 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[3] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X - 1, source.m_pnLocation.Y - 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[4] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X + 1, source.m_pnLocation.Y),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[5] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X - 1, source.m_pnLocation.Y),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[6] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X, source.m_pnLocation.Y + 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
				aResult[7] = new BatchTextDrawItem(
					source,
					source.m_titleRelated as TitleBase,
					source.m_strText,
					new PointFloat(source.m_pnLocation.X, source.m_pnLocation.Y - 1),
					source.m_font,
					m_contrastColor,
					source.m_enumHorizontalAlign,
					source.m_enumVerticalAlign,
					source.m_dAngle,
					ref source.m_rectFTextMeasured);
			}
			else
			{
				// Other styles return an empty array rather than null, so callers can loop over
				// the result without a check.
				aResult = new BatchTextDrawItem[0]; //No batch items
			}
			return aResult;
		}

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
		}

		/// <summary>
		/// The base result is kept, and the offset is re-attached to this node. The method returns
		/// true if either call reports a modification.
		/// </summary>
		internal override bool YEC(A.JE owner)
		{
			bool modified = base.YEC(owner);
			if (m_offset != null)
			{
				modified |= m_offset.YEC(this);
			}

			return modified;
		}

		/// <summary>
		/// Returns an empty string whatever the settings are.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
