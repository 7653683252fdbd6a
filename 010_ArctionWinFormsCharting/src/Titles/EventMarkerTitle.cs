namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Event marker title. Shows text near an event marker.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Event marker title. Shows text near an event marker.")]
	public partial class EventMarkerTitle : BorderedFilledTitle
	{
		#region Fields

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Bottom;
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;

		internal int m_iDistance = 2;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public EventMarkerTitle() :base()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public EventMarkerTitle(IChartNode owner) : base(owner)
        {
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="titleType">Title type.</param>
		internal EventMarkerTitle(IChartNode owner, ChartNodeType titleType) : base(owner, titleType)
		{
		}


		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="text">Event marker text.</param>
		/// <param name="horizAlign">Horizontal alignment.</param>
		/// <param name="vertAlign">Vertical alignment.</param>
		/// <param name="font">Font of the text.</param>
		/// <param name="color">Color of the text.</param>
		/// <param name="angle">Rotation angle.</param>
		/// <param name="distance">Distance from the symbol.</param>
		/// <param name="shadow">Shadow of the text.</param>
		public EventMarkerTitle(IChartNode owner, string text,
			AlignmentHorizontal horizAlign, AlignmentVertical vertAlign,
			Font font, Color color, double angle, int distance, TextShadow shadow) : base(owner)
		{
			// BaseTitle members
			m_strTitleText		= text;
			m_enumVertAlign		= vertAlign;
			m_enumHorizAlign	= horizAlign;

			// The base constructor has already created a default font and shadow. Those are
			// disposed unless they are the very objects passed in, and the caller's objects are
			// then kept without copying.
			if(m_font != null && !ReferenceEquals(m_font, font)) m_font.Dispose();
			m_font				= font;

			m_dAngle			= angle;

			if(m_shadow != null && !ReferenceEquals(m_shadow, shadow)) m_shadow.Dispose();
			// A null shadow argument leaves m_shadow null.
			m_shadow			= shadow;

			// EventMarkerTitle members
			m_iDistance			= distance;

			m_color				= color;

			// The shadow passed in is refreshed against this title, and only when it is not null.
			if(m_shadow != null)
				m_shadow.OnReferencedNodePropertyChanged(this);
		}

		protected override void CreateFont()
		{
			if(m_font != null) m_font.Dispose();
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontEventMarkerTitle);
		}

		protected override void CreateShadow()
		{
			base.CreateShadow();

			// Event marker text has no shadow by default.
			m_shadow.m_style = TextShadowStyle.Off;
		}

		#endregion

		#region Properties

		/// <summary>Vertical alignment.</summary>
		[DefaultValue(AlignmentVertical.Bottom)]
		[Description("Vertical alignment.")]
		public AlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				m_enumVertAlign = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Horizontal alignment.</summary>
		[DefaultValue(AlignmentHorizontal.Center)]
		[Description("Horizontal alignment.")]
		public AlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{
				m_enumHorizAlign = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Text distance from symbol.</summary>
		[Description("Text distance from symbol.")]
		[DefaultValue(2)]
		public int Distance
		{
			get
			{
				return m_iDistance;
			}
			set
			{
				m_iDistance = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

	}
}
