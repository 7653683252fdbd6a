/*
 * Holds a label's text string and an owned text style for an overlay element, and reports each
 * change through OnPropertyChanged. Construct replaces any existing style with a new one whose
 * shadow is off and resets the text to "Text". The style is disposed when TextStyle swaps it for
 * another instance or when the label is disposed. Setting Text also resets the style's stored
 * element rectangle to empty. TDC combines the base result with the style's ownership handling.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;

using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.OverlayElements
{
	/// <summary>
	/// Overlay label shows text with background and border.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Overlay label shows text with background and border.")]
	public class OverlayLabel : OverlayElement
	{
		#region Properties and constructors

		internal OverlayElementTextStyle m_textStyle = null;

		// Text
		internal string m_strText = "Text";

		#region Constructors

		public OverlayLabel(IChartNode owner) : base(owner) { }
		public OverlayLabel() { }

		/// <inheritdoc/>
		protected override void Construct()
		{
			base.Construct();

			// Construct can run on an object that already holds a style, so the previous style is
			// disposed before it is replaced.
			if (m_textStyle != null) m_textStyle.Dispose();
			m_textStyle = new OverlayElementTextStyle(this);
			m_strText = "Text";
			// New labels start with the text shadow switched off.
			m_textStyle.m_shadow.m_style = TextShadowStyle.Off;

		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			// Dispose all inner objects 
			if (disposing && m_textStyle != null) m_textStyle.Dispose();
			// The field is cleared even when disposing is false, so the label no longer refers to
			// the style afterwards.
			m_textStyle = null;
			base.Dispose(disposing);
		}

		#endregion

		#region Text style and Text

		/// <summary>
		/// Text style.
		/// </summary>
		[Description("Text style.")]
		public OverlayElementTextStyle TextStyle
		{
			get { return m_textStyle; }
			set
			{
				// The old style is disposed only when a different instance is assigned, so setting
				// the same style again keeps it alive.
				if (m_textStyle != null && m_textStyle != value) m_textStyle.Dispose();
				m_textStyle = value;

				OnPropertyChanged(this, this, 0, "");

			}
		}


		/// <summary>
		/// Text.
		/// </summary>
		[Description("Text.")]
		[DefaultValue("Text")]
		public string Text
		{
			get { return m_strText; }
			set
			{
				m_strText = value;
				// The Text setter dereferences m_textStyle, so a style must be present before the
				// text is changed.
				m_textStyle.m_rectOverlayElement = Rectangle.Empty;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion



		#endregion
		#region Designtime functionality

		/// <inheritdoc/>
		internal override bool TDC(IChartNodeInternal node)
		{
			bool changeState = false;
			// The operator |= evaluates both sides, so the style's ownership handling still runs
			// when the base call already reported a change.
			changeState |= base.TDC(node);
			if (m_textStyle != null) changeState |= m_textStyle.HandleOwnershipArray(this);
			return changeState;
		}

		#endregion

	}
}
