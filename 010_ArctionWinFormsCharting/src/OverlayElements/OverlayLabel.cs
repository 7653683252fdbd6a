using Arction.WinForms.Charting.Titles;
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using A;

namespace Arction.WinForms.Charting.OverlayElements {
	/// <summary>
	/// Class specifies an additional drawing element that can be 
	/// placed onto the graph surface.
	/// </summary>
	[Serializable]
	[Description("Overlay label shows text with background and border.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
    public class OverlayLabel : OverlayElement {
		/// <summary>
		/// Created in Construct and replaced or disposed by the TextStyle setter and Dispose.
		/// </summary>
		internal OverlayElementTextStyle m_textStyle;
		internal string m_strText = StringTable.Get(53367);
		#region construct

		/// <summary>
		///		Initializes a new instance of the <see cref="OverlayLabel"/> class.
		/// </summary>
		/// <param name="owner">Owner node.</param>
		public OverlayLabel(IChartNode owner) : base(owner) {
		}
		/// <summary>
		///		Initializes a new instance of the <see cref="OverlayLabel"/> class.
		/// </summary>
		public OverlayLabel() {
		}
		/// <summary>
		/// Initializes default values.
		/// </summary>
		protected override void Construct() {
			base.Construct();
			if (m_textStyle != null) {
				m_textStyle.Dispose();
			}
			m_textStyle = new OverlayElementTextStyle(this);
			// Construct runs from the base constructor, so this assignment replaces the field
			// initializer value.
			m_strText = StringTable.Get(58910);
			m_textStyle.m_shadow.m_style = TextShadowStyle.Off;
		}
		/// <summary>
		/// Releases occupied resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (m_textStyle != null) {
					m_textStyle.Dispose();
				}
			}
			m_textStyle = null;
			base.Dispose(disposing);
		}

		#endregion construct

		#region properties

		/// <summary>
		/// Text style.
		/// </summary>
		[Description("Text style.")]
		public OverlayElementTextStyle TextStyle {
			get {
				return m_textStyle;
			}
			set {
				// The old style is disposed unless the same instance is assigned again; the new
				// one is not re-owned here.
				if (m_textStyle != null && m_textStyle != value) {
					m_textStyle.Dispose();
				}
				m_textStyle = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Text.
		/// </summary>
		[Description("Text.")]
		[System.ComponentModel.DefaultValue("Text")]
		public string Text {
			get {
				return m_strText;
			}
			set {
				m_strText = value;
				// An empty rectangle makes the text area get measured again for the new text.
				m_textStyle.m_rectangle = Rectangle.Empty;
				NotifyChanged(this, this, 0u, "");
			}
		}

		#endregion properties

		#region methods
		internal override bool SetOwner(IChartOwner owner) {
            bool result = false;
			// Both calls always run; the result is true if either the base or the text style
			// reports a change.
			result |= base.SetOwner(owner);
			if (m_textStyle != null) {
				result |= m_textStyle.SetOwner(this);
			}
			return result;
		}
		#endregion methods
	}
}
