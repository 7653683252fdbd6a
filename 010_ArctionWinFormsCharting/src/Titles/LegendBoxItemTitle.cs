namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>LegendBox item title.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("LegendBox item title.")]
	public class LegendBoxItemTitle : ChartNode
	{
		#region Fields

		#region Serialized

		internal Font m_font;
		internal Color m_color = Color.White;

		/// <summary>
		/// The field initialiser runs before Construct, so the localized default text is already in
		/// place when it is copied to m_title.
		/// </summary>
		internal string m_strTitleText = ChartLocalization.Get("DefaultText_LegendboxItemTitle");

		#endregion


		#region NonSerialized

		/// <summary>
		/// The BorderedFilledTitle holds its own border and fill and borrows this object's font,
		/// colour and text for drawing. It is not serialized, so it is rebuilt in Construct.
		/// </summary>
		[NonSerialized] internal BorderedFilledTitle m_title;

		/// <summary>The title drawn for the item, under the name the legend layout uses (written for this build from its caller).</summary>
		internal BorderedFilledTitle JCB
		{
			get { return m_title; }
			set { m_title = value; }
		}

		/// <summary>The same title under the name the main control's legend drawing uses.</summary>
		internal BorderedFilledTitle SeriesTitle
		{
			get { return m_title; }
		}

		[NonSerialized] internal RectangleF m_rectTextProximity = RectangleF.Empty;

		#endregion

		#endregion



		#region Construction and Disposing

		/// <summary>Constructor.</summary>
		public LegendBoxItemTitle()
		{
			Construct();
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public LegendBoxItemTitle(IChartNode owner) : base(owner)
		{
			Construct();
		}

		/// <summary>Disposes the object.</summary>
		/// <param name="disposing">Indicates that the object is being explicitly disposed and that not only
		/// used unmanaged resources but also used managed resources must be also disposed prior to
		/// being removed from memory.</param>
		protected override void Dispose(bool disposing)
		{
			// IMPORTANT: Free only those resources that are first allocated in Construct() function and are used
			// only by this class! 

			// Note that the finalizer only calls Dispose(); no need to scatter the cleanup work
			// everywhere. Just add below code as nodes get added to this control.
			if(disposing)
			{
				if(m_font != null) m_font.Dispose();
				if(m_title != null) m_title.Dispose();
			}

			// Remove (null) references to members - they should be disposed on their own.
			m_font = null;
			m_title = null;

			base.Dispose(disposing);
		}

		/// <summary>Constructs the object.</summary>
		protected virtual void Construct()
		{
			// Create sub components.
			if(m_font == null) CreateFont();

			// LegendBoxItemTitle only works as a context container class for BorderedFilledTitle.
			// The constructor of the BorderedFilledTitle creates new a border and a fill.

			m_title = new BorderedFilledTitle(this);

			// Copy properties.
			m_title.m_strTitleText = m_strTitleText;
			// The font instance is shared, not copied; m_title and this object point to the same
			// Font.
			m_title.m_font = m_font;
			m_title.m_color = m_color;
		}

		/// <summary>Creates title font.</summary>
		protected virtual void CreateFont()
		{
			// No earlier font is disposed here. The Font setter disposes the old font before it
			// calls this.
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontLegendBoxItemTitle);
		}

		#endregion

		#region Properties

		/// <summary>Title font.</summary>
		[Description("Title font.")]
		public Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				// The previous font is disposed unless the same instance is assigned again.
				// Because m_title shares it, m_title is repointed just below.
				if(m_font != null && !ReferenceEquals(m_font, value))
					m_font.Dispose();
				
				m_font = value;

				// Null is replaced by the default font, so the font is never null.
				if(m_font == null) CreateFont();

				m_title.m_font = m_font;

				// The cached text bounds are cleared because they depend on the font.
				m_rectTextProximity = Rectangle.Empty;

				// A font change raises NoFullLegendBoxReinit, whereas a text change raises a full
				// legend box reinit.
				OnPropertyValueChanged(this, this, EventArgsData.NoFullLegendBoxReinit, "");
			}
		}

		/// <summary>Color.</summary>
		[DefaultValue(typeof(System.Drawing.Color), "White")]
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
				m_title.m_color = m_color;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Title text.</summary>
		[DefaultValue("Title")]
		[Description("Title text.")]
		public string Text
		{
			get
			{
				return m_strTitleText;
			}
			set
			{
				m_strTitleText = value;
				// The text is copied to m_title so the drawing title shows the new text.
				m_title.m_strTitleText = m_strTitleText;

				m_rectTextProximity = Rectangle.Empty;

				OnPropertyValueChanged(this, this, EventArgsData.WidgetCausingFullLegendBoxReinit, "");
			}
		}
        #endregion

		#region Special

		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			// A null font or inner title is taken to mean the object was restored without Construct having run,
			// so the missing font and the inner title are built again. Construct overwrites the text, colour
			// and font of the fresh m_title from this object's fields.
			if(m_font == null || m_title == null)
			{
				Construct();
				bChanged = true;
			}

			return bChanged;
		}
		#endregion
	}
}
