/*
 * Base overlay node that owns a fill, border, shadow, location, size and anchor as child nodes,
 * plus an angle, a visibility flag and a graph-margin limit. Construct builds the defaults and is
 * virtual, so derived types can add their own parts. Property setters dispose a replaced child and
 * raise a change notification. SetOwner and the deserialization callback make this element the
 * owner of each child, and Dispose releases the children before calling the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.TypeConverters;
using System.Runtime.Serialization;
using A;

namespace Arction.WinForms.Charting.OverlayElements {
	/// <summary>
	/// Base class for all elements that can be drawn atop the chart surface.
	/// </summary>
    [Serializable]
	[Description("Overlay element base class")]
	[TypeConverter(typeof(GeneralTypeConverter))]
    public class OverlayElement : ChartNode, IResourceOwner, IDisposable, IChartOwner {
		internal Fill m_fill;
		internal double m_dAngle;
		internal PointFloatXY m_pnAnchor;
		internal PointFloatXY m_pnLocation;
		internal SizeFloatXY m_size;
		internal bool m_bLimitInsideGraphMargins;
		internal Shadow m_shadow;
		internal Border m_border;
		internal bool m_bVisible = true;

		#region construct

		/// <summary>
		///		Initializes a new instance of the <see cref="OverlayElement"/> class.
		/// </summary>
		/// <param name="owner">Owner node.</param>
		public OverlayElement(IChartNode owner)
			: base(owner) {
			// Construct is virtual and is called from the base constructor, so a derived override
			// runs before the derived constructor's body.
			Construct();
		}
		/// <summary>
		///		Initializes a new instance of the <see cref="OverlayElement"/> class.
		/// </summary>
		public OverlayElement() {
			Construct();
		}
		/// <summary>
		/// Initializes default values.
		/// </summary>
		protected virtual void Construct() {
			// Each part is disposed before it is replaced, so calling Construct again does not
			// leave the old child nodes undisposed.
			if (m_shadow != null) {
				m_shadow.Dispose();
			}
			m_shadow = new Shadow(this);
			// The default shadow is semi-transparent black, offset by 2 in both X and Y.
			m_shadow.m_color = Color.FromArgb(100, Color.Black);
			m_shadow.m_offset.m_iX = 2;
			m_shadow.m_offset.m_iY = 2;
			m_shadow.m_bVisible = true;

			if (m_fill != null) {
				m_fill.Dispose();
			}
			m_fill = new Fill(this);
			m_fill.m_enumStyle = RectFillStyle.ColorOnly;
			m_fill.m_color = Color.FromArgb(150, Color.White);
			m_fill.m_colorGradient = Color.FromArgb(150, Color.Orange);
			m_fill.m_dGradientDirection = 270;

			if (m_border != null) {
				m_border.Dispose();
			}
			m_border = new Border(this);
			m_border.m_color1 = Color.FromArgb(150, Color.Gray);
			m_border.m_color2 = Color.FromArgb(150, Color.Black);
			m_border.m_fWidth = 2f;
			m_border.m_style = BorderType.None;

			if (m_pnLocation != null) {
				m_pnLocation.Dispose();
			}
			m_pnLocation = new PointFloatXY(this, 10, 10);
			if (m_size != null) {
				m_size.Dispose();
			}
			m_size = new SizeFloatXY(this, 40, 20);
			if (m_pnAnchor != null) {
				m_pnAnchor.Dispose();
			}
			m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
		}
		/// <summary>
		/// Releases occupied resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// Children are disposed only on an explicit dispose; the fields are nulled in both
			// cases before the base class runs.
			if (disposing) {
                if (m_fill != null) {
                    m_fill.Dispose();
                }
                if (m_border != null) {
                    m_border.Dispose();
                }
                if (m_shadow != null) {
                    m_shadow.Dispose();
                }
                if (m_size != null) {
                    m_size.Dispose();
                }
                if (m_pnAnchor != null) {
                    m_pnAnchor.Dispose();
                }
                if (m_pnLocation != null) {
                    m_pnLocation.Dispose();
                }
			}
			m_border = null;
			m_shadow = null;
			m_size = null;
			m_fill = null;
			m_pnAnchor = null;
			m_pnLocation = null;
			base.Dispose(disposing);
		}
		#endregion construct

		#region properties

		/// <summary>
		/// Element rotation angle, in degrees.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Element rotation angle, in degrees.")]
		public double RotateAngle {
			get {
				return m_dAngle;
			}
			set {
				m_dAngle = value;
				// Each setter updates the field first, then raises NotifyChanged with zero flags
				// and an empty name.
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Location where the anchor point is placed.
		/// </summary>
		[Description("Location where the anchor point is placed.")]
		public PointFloatXY Anchor {
			get {
				return m_pnAnchor;
			}
			set {
				// A replaced anchor is disposed unless the same object is assigned again, so an
				// anchor object should not be shared with another element.
				if (m_pnAnchor != null && m_pnAnchor != value) {
					m_pnAnchor.Dispose();
				}
				m_pnAnchor = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Location where the anchor point is placed.
		/// </summary>
		[Description("Location where the anchor point is placed.")]
		public PointFloatXY Location {
			get {
				return m_pnLocation;
			}
			set {
				if (m_pnLocation != null && m_pnLocation != value) {
					m_pnLocation.Dispose();
				}
				m_pnLocation = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Size.
		/// </summary>
		[Description("Size.")]
		public SizeFloatXY Size {
			get {
				return m_size;
			}
			set {
				if (m_size != null && m_size != value) {
					m_size.Dispose();
				}
				m_size = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// If set, limits the element graph margins area.
		/// </summary>
		[DefaultValue(false)]
		[Description("If set, limits the element graph margins area.")]
		public bool LimitInsideGraphMargins {
			get {
				return m_bLimitInsideGraphMargins;
			}
			set {
				m_bLimitInsideGraphMargins = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Is element visible.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is element visible.")]
		public bool Visible {
			get {
				return m_bVisible;
			}
			set {
				m_bVisible = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Shadow beneath the object.
		/// </summary>
		[Description("Shadow beneath the object.")]
		public Shadow Shadow {
			get {
				return m_shadow;
			}
			set {
				if (m_shadow != null && m_shadow != value) {
					m_shadow.Dispose();
				}
				m_shadow = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Border around the object.
		/// </summary>
		[Description("Border around the object.")]
		public Border Border {
			get {
				return m_border;
			}
			set {
				if (m_border != null && m_border != value) {
					m_border.Dispose();
				}
				m_border = value;
				NotifyChanged(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Fill.
		/// </summary>
		[Description("Fill.")]
		public Fill Fill {
			get {
				return m_fill;
			}
			set {
				// Unlike the other part setters, this one also makes the element the owner of the
				// new fill. value must not be null, because SetOwner is called on it. Assigning
				// the same fill only raises the notification.
				if (m_fill != value) {
					if (m_fill != null) {
						m_fill.Dispose();
					}
					m_fill = value;
					m_fill.SetOwner(this);
				}
				NotifyChanged(this, this, 0u, "");
			}
		}
		#endregion properties

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			// After deserialization, the children are re-attached by making this element the owner
			// of each one.
			SetOwner(this);
		}

		internal override void NotifyChanged(object sender, object source, uint flags, string name) {
			base.NotifyChanged(sender, source, flags, name);
		}

		/// <summary>
		/// Sets the owner of this node and of its child nodes.
		/// </summary>
		/// <returns></returns>
		internal override bool SetOwner(IChartOwner owner) {
            // Returns true if the base call or any child's SetOwner returned true. Every non-null
            // child is visited, because |= does not short-circuit.
            bool result = base.SetOwner(owner);
			if (m_shadow != null) {
				result |= m_shadow.SetOwner(this);
			}
			if (m_fill != null) {
				result |= m_fill.SetOwner(this);
			}
			if (m_border != null) {
				result |= m_border.SetOwner(this);
			}
			if (m_pnLocation != null) {
				result |= m_pnLocation.SetOwner(this);
			}
			if (m_size != null) {
				result |= m_size.SetOwner(this);
			}
			if (m_pnAnchor != null) {
				result |= m_pnAnchor.SetOwner(this);
			}
			return result;
		}

		#region methods
		/// <summary>
		/// Only the fill's resources are released; the other parts are left as they are.
		/// </summary>
		void IResourceOwner.ReleaseResources() {
			if (m_fill != null) {
				m_fill.ReleaseResources();
			}
		}
		/// <summary>
		/// Always returns empty string.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return ("");
		}
		#endregion
	}
}
