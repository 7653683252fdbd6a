namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	#region public class

	/// <summary>Y-axis title.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Y-axis title.")]
	public class AxisYTitle : AxisTitle
	{
		#region Fields

		internal YAxisTitleAlignmentVertical m_enumVertAlign = YAxisTitleAlignmentVertical.Center;
		internal YAxisTitleAlignmentHorizontal m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Center;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public AxisYTitle() :base()
        {
			Construct();
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public AxisYTitle(IChartNode owner) : base(owner)
		{
			Construct();
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="titleType">Title type.</param>
		internal AxisYTitle(IChartNode owner, ChartNodeType titleType) : base(owner, titleType)
		{
			Construct();
		}

		/// <summary>A title with the given defaults (the axis's units title).</summary>
		internal AxisYTitle(IChartNode owner, global::A.DB defaults) : base(owner, defaults)
		{
			Construct();
		}

		/// <summary>Readies a new axis title: its size is measured on the next frame.</summary>
		internal void WWD()
		{
			QEC();
		}

		/// <summary>Constructs the title.</summary>
		internal void Construct()
		{
			// Construct runs after the base constructor, so these values overwrite whatever the
			// base set up for text, angle, font, colour and shadow.
			m_strTitleText = ChartLocalization.Get("DefaultText_AxisYTitle");
			// 90 degrees turns the text so it runs along the vertical axis.
			m_dAngle = 90;

			// Any font created earlier is disposed before it is replaced, so the old GDI font
			// handle is not leaked.
			if(m_font != null) m_font.Dispose();
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontAxisTitleY);

			m_color = DefaultColors.AxisTitle;

			// The shadow colour is a gradient blend from the title colour toward a
			// semi-transparent black, so it follows the title colour.
			m_shadow.m_color = ExtensionsClass.CalculateGradient(m_color, Color.FromArgb(200, 0,0,0), 90);
			m_shadow.m_style = TextShadowStyle.DropShadow;

			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;

			// Distance of the title from the Y axis, in pixels.
			m_iDistanceFromAxis = 40;

			// Left is applied here, which differs from the Center given in the field initialiser
			// and matches DefaultValue.
			m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
			m_enumVertAlign = YAxisTitleAlignmentVertical.Center;
		}
		#endregion

		#region Properties

		/// <summary>Vertical alignment.</summary>
		[DefaultValue(YAxisTitleAlignmentVertical.Center)]
		[Description("Vertical alignment.")]
		public YAxisTitleAlignmentVertical VerticalAlign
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

		/// <summary>Horizontal alignment.
		/// Value is ignored, if YAxisTitleAutoPlacement is enabled.</summary>
		[DefaultValue(YAxisTitleAlignmentHorizontal.Left)]
		[Description("Horizontal alignment. Value is ignored, if YAxisTitleAutoPlacement is enabled.")]
		public YAxisTitleAlignmentHorizontal HorizontalAlign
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
        #endregion

	}
	#endregion
}
