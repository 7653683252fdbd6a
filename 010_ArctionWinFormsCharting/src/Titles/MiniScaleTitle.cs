namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;
	using Arction.RenderingDefinitions;

	/// <summary>Mini scale title. Shows text near mini scale axes.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Mini scale title. Shows text near mini scale axes.")]
	public class MiniScaleTitle : BorderedFilledTitle
	{
		#region Fields

		/// <summary>Alignment.</summary>
		internal Alignment m_enumAlign = Alignment.Far;

		/// <summary>Title distance from mini scale axis, if title aligned at edge..</summary>
		internal int m_iDistance = 10;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public MiniScaleTitle() : base()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public MiniScaleTitle(IChartNode owner) : base(owner, ChartNodeType.MiniScaleTitle)
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="titleType">Title type.</param>
		internal MiniScaleTitle(IChartNode owner, ChartNodeType titleType) : base(owner, titleType)
		{
		}
		/// <summary>Constructs the object.</summary>
		protected override void Construct()
		{
			base.Construct();

			// Center overrides the field initialiser, which is Far.
			m_enumAlign = Alignment.Center;
		}

		/// <summary>Creates title shadow.</summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();

			// Mini scale titles have no shadow by default.
			m_shadow.m_style = TextShadowStyle.Off;
		}

		#endregion

		#region Properties

		/// <summary>Is title visible or not.</summary>
		[Description("Is title visible or not.")]
		[Browsable(false)]
		private bool Visible
		{
			// This property is private, so it is not part of the public API; m_bVisible is reached
			// only through the base.
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Alignment.</summary>
		[DefaultValue(Alignment.Center)]
		[Description("Alignment.")]
		public Alignment Align
		{
			get
			{
				return m_enumAlign;
			}
			set
			{
				m_enumAlign = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Label distance from dimension line.</summary>
		[DefaultValue(10)]
		[Description("Label distance from dimension line.")]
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
