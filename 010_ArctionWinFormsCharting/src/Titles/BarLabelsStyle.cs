namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>
	/// Class for bar series bars label styles.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Bar series bars title style.")]
	public class BarLabelsStyle : BorderedFilledTitle
	{
		#region Fields

		internal bool m_bOutside;

		internal PointIntXY m_offset;

		internal BarsTitleVerticalAlign m_enumVertAlign = BarsTitleVerticalAlign.BarCenter;
		internal BarsTitleHorizontalAlign m_enumHorizAlign = BarsTitleHorizontalAlign.BarCenter;

		internal int m_iDistance = 2;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public BarLabelsStyle()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public BarLabelsStyle(IChartNode owner) : base(owner)
		{
		}

		/// <summary>Constructs the title.</summary>
		protected override void Construct()
		{
			// The base creates the font, shadow, fill and border first; the values set below
			// override its defaults.
			base.Construct();

			m_color = Color.White;

			// Labels are drawn rotated by 90 degrees unless changed.
			m_dAngle = 90;

			CreateOffset();
		}

		/// <summary>Disposes used resources.</summary>
		/// <param name="disposing">Indicates that the object is being explicitly disposed and that not only
		/// used unmanaged resources but also used managed resources must be also disposed prior to
		/// being removed from memory.</param>
		protected override void Dispose(bool disposing)
		{
			// IMPORTANT: Free only those resources that are first allocated in Construct() function and are used
			// only by this class! 

			if(disposing)
			{
				// The offset is created only by this class, so only this class disposes it.
				if(m_offset != null) m_offset.Dispose();
			}

			m_offset = null;

			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			// Construct can run again, so any earlier offset is disposed before a new one replaces
			// it.
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		protected override void CreateFont()
		{
			if(m_font != null) m_font.Dispose();
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontBarTitle);
		}

		protected override void CreateShadow()
		{
			base.CreateShadow();

			m_shadow.m_style = TextShadowStyle.DropShadow;
		}

        #endregion

		#region Definitions

		#region Properties

		[Description("Title text.")]
		[Browsable(false)]
		public string Text
		{
			get
			{
				return m_strTitleText;
			}
		}

		#endregion



		#region Special

		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			// The offset is refreshed against this title as its owner; the results are OR-ed so a
			// change in any part is reported.
			if(m_offset != null)
				bChanged |= m_offset.OnReferencedNodePropertyChanged(this);

			return bChanged;
		}
		#endregion

        #region Properties


        /// <summary>Vertical alignment.</summary>
		[Description("Vertical alignment.")]
		[DefaultValue(BarsTitleVerticalAlign.BarCenter)]
		public BarsTitleVerticalAlign VerticalAlign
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
		[DefaultValue(BarsTitleHorizontalAlign.BarCenter)]
		[Description("Horizontal alignment.")]
		public BarsTitleHorizontalAlign HorizAlign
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

		/// <summary>Set true if you want to draw text outside the bar / graph segment.</summary>
		[Description("Set true if you want to draw text outside the bar / graph segment.")]
		[DefaultValue(typeof(bool), "false")]
		public bool Outside
		{
			get
			{
				return m_bOutside;
			}
			set
			{
				m_bOutside = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Label shift from it's align origin.</summary>
		[Description("Label shift from it's align origin.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				// An offset that is assigned again to itself is not disposed, because it is still
				// in use.
				if(m_offset != null && !ReferenceEquals(m_offset, value))
					m_offset.Dispose();

				m_offset = value;

				// Null is never stored; it is replaced by a fresh zero offset.
				if(m_offset != null) m_offset.OnReferencedNodePropertyChanged(this);
				else CreateOffset();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Label distance from bar edge.</summary>
		[Description("Label distance from bar edge.")]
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

        #endregion

	}
}
