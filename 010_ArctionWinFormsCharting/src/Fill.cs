using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using A;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
	#region class Fill: ChartNode.
	/// <summary>
	/// Fill class that can be applied to a rectangle.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Fill class that can be applied to a rectangle.")]
	public partial class Fill : ChartNode
	{
		#region Fields. ---------------------------------------------------
		/// <summary>
		/// The style decides which of the color, gradient and bitmap settings below are used when
		/// the rectangle is painted.
		/// </summary>
		internal RectFillStyle  m_enumStyle = RectFillStyle.ColorOnly;             // Fill style.
		internal System.Drawing.Color   m_color = System.Drawing.Color.White;              // Fill color.
		internal System.Drawing.Color   m_colorGradient = System.Drawing.Color.FromArgb(255, 140, 140, 140);      // Gradient color.
		internal double         m_dGradientDirection = 270;   // Gradient direction in degrees.
		internal GradientFill   m_enumGradientFillType = GradientFill.Linear;     // Gradient fill type.
		internal BitmapFill     m_bitmapFill;                               // Bitmap fill options.   
		/// <summary>
		/// Theme-derived results are cached per instance and are not serialized, so a deserialized
		/// fill starts with no cache and builds it again.
		/// </summary>
		[NonSerialized]
		internal object			m_themeCachedResult;
		[NonSerialized]
		internal object			m_autoColouredBackground;

		internal BitmapSmoothing m_bitmapSmoothingFilter = BitmapSmoothing.Linear;
		#endregion
		
		#region Constructors. --------------------------------------------------
		/// <summary> Constructor.
		/// </summary>
		public Fill(IChartNode owner): base(owner)
		{
			// Both constructors go through Initialize, so a new fill always holds a BitmapFill,
			// even before any bitmap is assigned.
			Initialize();
		}
        /// <summary> Constructor.
        /// </summary>
		public Fill()
		{
			Initialize();
		}
		private void Initialize()
		{
			CreateBitmapFill();
		}
		/// <summary> Disposes unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Owned objects are disposed only on the explicit path. The references are cleared
			// either way, so nothing is reached through them afterwards.
			if(disposing)
			{
				DisposeThemeCachedResult();

				if(m_bitmapFill != null) m_bitmapFill.Dispose();
			}
			m_bitmapFill = null;
			m_themeCachedResult = null;
			m_autoColouredBackground = null;

			base.Dispose(disposing);
		}
		/// <summary>
		/// Both cached objects may or may not be IDisposable. Each is disposed when it is, then
		/// always dropped so the next theme pass rebuilds it.
		/// </summary>
		internal void DisposeThemeCachedResult()
		{
			if(m_themeCachedResult is IDisposable)
				(m_themeCachedResult as IDisposable).Dispose();
			m_themeCachedResult = null;

			if(m_autoColouredBackground is IDisposable)
				(m_autoColouredBackground as IDisposable).Dispose();
			m_autoColouredBackground = null;
		}
		/// <summary>
		/// Disposes any previous bitmap fill before replacing it, so the field never leaks an old
		/// instance.
		/// </summary>
		private void CreateBitmapFill()
		{
			if(m_bitmapFill != null) m_bitmapFill.Dispose();
			m_bitmapFill = new BitmapFill(this);
		}
		#endregion

		/// <summary>
		/// Create copy of object without using reflection.
		/// </summary>
		/// <param name="source">Source object.</param>
		/// <param name="ignoreTheme">Ignore theme or not.</param>
		/// <returns>Returns created copy.</returns>
		internal static Fill Copy(Fill source, bool ignoreTheme)
		{
			// A null source gives a null copy rather than a default fill.
			if(source == null) return null;

			// The new fill already creates its own BitmapFill in the constructor, so that one is
			// disposed below before the source's copy takes its place.
			Fill ret = new Fill(source.M as IChartNode);

			if(source.m_bitmapFill != null)
			{
				ret.m_bitmapFill.Dispose();
				ret.m_bitmapFill = BitmapFill.Copy(source.m_bitmapFill, ignoreTheme);
			}
			
			ret.m_color = source.m_color;
			ret.m_colorGradient = source.m_colorGradient;
			ret.m_dGradientDirection = source.m_dGradientDirection;
			ret.m_enumGradientFillType = source.m_enumGradientFillType;
			ret.m_enumStyle = source.m_enumStyle;
			ret.m_bitmapSmoothingFilter = source.m_bitmapSmoothingFilter;

			return ret;
		}
		/// <summary>
		/// Takes ownership of the given fill and disposes the old one unless it is the same object.
		/// Passing null falls back to a fresh empty BitmapFill, so Bitmap is never left null by this
		/// setter.
		/// </summary>
		private void SetBitmap(BitmapFill fill)
		{
			if(m_bitmapFill != null && m_bitmapFill != fill) m_bitmapFill.Dispose();

			m_bitmapFill = fill;

			if(m_bitmapFill != null) m_bitmapFill.OnThemeChanged(this);
			else CreateBitmapFill();
		}
		
		/// <summary>
		/// Recreates a missing bitmap fill instead of failing. The result is true if the base or
		/// the bitmap fill reported a change.
		/// </summary>
		internal override bool OnThemeChanged(PropertyTheme theme)
		{
			bool changed = base.OnThemeChanged(theme);

			if(m_bitmapFill == null) m_bitmapFill = new BitmapFill(this);
			else changed |= m_bitmapFill.OnThemeChanged(this);
			
			return changed;
		}
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
		}
		/// <summary>
		/// Return 'this' as string.
		/// </summary>
		/// <returns>Always returns empty string.</returns>
		public override string ToString()
		{
			// An empty string keeps this node's text blank wherever ToString is shown.
			return "";
		}

		#region properties -------------------------------------------------------


		/// <summary>
		/// Fill style.
		/// </summary>
		[Description("Fill style.")]
		[DefaultValue(RectFillStyle.ColorOnly)]
		public RectFillStyle Style
		{
			get { return m_enumStyle; }
			set
			{
				m_enumStyle = value;
				// Every setter reports the change up the node tree, so the owner can repaint.
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}


		/// <summary>
		/// Fill color.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "White")]
		[Description("Fill color.")]
		public System.Drawing.Color Color
		{
			get { return m_color; }
			set
			{
                m_color = value;
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gradient color.
		/// </summary>
		[Description("Gradient color.")]
		public System.Drawing.Color GradientColor
		{
			get { return m_colorGradient; }
			set
			{
				m_colorGradient = value;
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}


		/// <summary>
		/// Gradient direction in degrees, angle increases counterclockwise.
		/// </summary>
		[Description("Gradient direction in degrees, angle increases counterclockwise.")]
		[DefaultValue(typeof(double), "270")]
		public double GradientDirection
		{
			get { return m_dGradientDirection; }
			set
			{
				m_dGradientDirection = value;
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}


		/// <summary>
		/// Gradient fill type.
		/// </summary>
		[Description("Gradient fill type.")]
		[DefaultValue(GradientFill.Linear)]
		public GradientFill GradientFill
		{
			get { return m_enumGradientFillType; }
			set
			{
				m_enumGradientFillType = value;
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}


		/// <summary>
		/// Bitmap fill options.
		/// </summary>
		[Description("Bitmap fill options.")]
		[DefaultValue(null)]
		public BitmapFill Bitmap
		{
			get { return m_bitmapFill; }
			set
			{
				SetBitmap(value);
				OnPropertyTreeChange(this, this, 0u, "");
			}
		}

		public BitmapSmoothing BitmapSmoothing
		{
			get { return m_bitmapSmoothingFilter; }
			set { m_bitmapSmoothingFilter = value; OnPropertyTreeChange(this, this, 0u, ""); }
		}

		#endregion
	}
	#endregion
}
