using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate.Titles
{
	/// <summary>
	/// LegendBox item title.
	/// </summary>
    [Serializable()]
    [Description("LegendBox item title.")]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class LegendBoxItemTitle : ChartNode
    {
        [NonSerialized]
        internal BorderedFilledTitle p_borderedFilledTitle;

        #region Properties.

        internal Font m_font;
        internal Color m_color = Color.White;
        internal String m_strTitleText = "Title";
        [NonSerialized]
        internal RectangleF m_destRect = RectangleF.Empty;
        [NonSerialized]
        private bool m_bOwnsFont;

		#endregion

		#region Construct, destruct.


		/// <summary>
    /// Initializes new instance of LegendBoxItemTitle.
    /// </summary>
		public LegendBoxItemTitle()
		{
			Construct();
		}
		
		/// <summary>
		/// Initializes new instance of LegendBoxItemTitle.
		/// </summary>
		public LegendBoxItemTitle(IChartNode owner) : base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~LegendBoxItemTitle()
		{
			if ( m_font != null && m_bOwnsFont )
			{
				m_font.Dispose();
				m_font = null;
			}
		}

		/// <summary>
		/// Constructor helper.
		/// </summary>
		protected virtual void Construct()
		{
			CreateFont();
			m_bOwnsFont = true;
			p_borderedFilledTitle = new BorderedFilledTitle(this);
			p_borderedFilledTitle.m_strTitleText = m_strTitleText;
			p_borderedFilledTitle.m_font = m_font;
			p_borderedFilledTitle.m_color = m_color;
		}

    /// <summary>
    /// Creates font.
    /// </summary>
    protected virtual void CreateFont()
    {
      m_font = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular );
    }


		#endregion

		#region Methods.

		/// <summary>
		/// Sets this node to same owner as given node.
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns>Returns true, if any changes.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool b = base.SetSubNodeOwners (ownerNode);

			// Construct if necessary.
			if ( m_font == null )
			{
				// A null font is taken to mean the node is not built. Construct replaces the font
				// with a new default one and the bordered title with a new one, and the call
				// reports a change.
				Construct();
				b = true;
			}
			
			return b;
		}

		#endregion
		
		#region Properties.

    /// <summary>
    /// Title font.
    /// </summary>
    [Description("Title font.")]
    public Font Font
    {
      get
      {
        return m_font;
      }
      set
      {
        m_font = value;
        m_bOwnsFont = (value == null);
        // A null font is never kept. It falls back to the 10-point sans serif default, so the
        // getter returns a font after construction.
        if ( m_font == null ) CreateFont();
        p_borderedFilledTitle.m_font = m_font;

        // Calc new size.
        m_destRect = Rectangle.Empty;
        ChildPropertyChanged(this, this, 65536u, "");
      }
    }

    /// <summary>
    /// Color.
    /// </summary>
    [DefaultValue(typeof(Color), "White")]
    [Description("Color.")]
    public Color Color
    {
      get
      {
        return m_color;
      }
      set
      {
        m_color = value;
        p_borderedFilledTitle.m_color = m_color;
        // Color changes leave m_destRect alone, so the cached size stays valid.
        ChildPropertyChanged(this, this, 0u, "");
      }
    }

    /// <summary>
    /// Title text.
    /// </summary>
    [DefaultValue("Title")]
    [Description("Title text.")]
    public String Text
    {
      get
      {
        return m_strTitleText;
      }
      set
      {
        m_strTitleText = value;
        // Text is passed on unchecked, including null.
        p_borderedFilledTitle.m_strTitleText = m_strTitleText;

        // Calc new size.
        m_destRect = Rectangle.Empty;
        ChildPropertyChanged(this, this, 65552u, "");
      }
    }

		#endregion
	}
}
