namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Chart title. Shows title text for the chart.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Chart title. Shows title text for the chart.")]
	public class ChartTitle : BorderedFilledTitle
	{		/// <summary>The measured title rectangle, the bounds it was last drawn in and its text height then
		/// (the chart measures and places its title with them; written from those callers).</summary>
		[NonSerialized]
		internal System.Drawing.RectangleF m_rectfTitleRect;
		[NonSerialized]
		internal System.Drawing.RectangleF m_rectLastBounds;
		[NonSerialized]
		internal float m_fLastTextHeight = -1f;


		#region Fields

		internal PointIntXY m_offset;
		internal ChartTitleAlignment m_enumAlign = ChartTitleAlignment.TopCenter;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public ChartTitle(IChartNode owner) : base(owner)
		{
		}

		/// <summary>Constructor.</summary>
		public ChartTitle()
		{
		}

		/// <summary>Constructs the object.</summary>
		protected override void Construct()
		{
			base.Construct();

			// The colour and angle are set after base.Construct, so they override the base
			// defaults.
			m_color = DefaultColors.Title;

			m_dAngle = 0;

			CreateOffset();

		}

		/// <summary>Destroys the object.</summary>
		/// <param name="disposing">Denotes as to whether this function was called from
		/// IDisposable.Dispose(void) [true].</param>
		/// <remarks>Do NOT call this directly. Instead, call IDisposable.Dispose(void).</remarks>
		protected override void Dispose(bool disposing)
		{
			// IMPORTANT: Free only those resources that are first allocated in Construct() function and are used
			// only by this class! 

			// Note that the finalizer only calls Dispose(); no need to scatter the cleanup work
			// everywhere. Just add below code as nodes get added to this control.
			if(disposing)
			{
				// Only the offset is freed here; the fill, border and font are freed by the base
				// classes.
				if(m_offset != null) m_offset.Dispose();
			}

			// Remove (null) references to members - they should be disposed on their own.
			m_offset = null;

			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			// Any earlier offset is disposed before it is replaced, so calling Construct again
			// does not leak it.
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>Creates title font.</summary>
		protected override void CreateFont()
		{
			if(m_font != null) m_font.Dispose();
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontGraphTitle);
		}

		/// <summary>Creates title shadow.</summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();

			// Drop shadow with a 1 pixel offset in both X and Y.
			m_shadow.m_color = DefaultColors.TitleShadow;
			m_shadow.m_style = TextShadowStyle.DropShadow;

			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;
		}
		#endregion

		#region Properties

		/// <summary>Vertical alignment.</summary>
		[DefaultValue(ChartTitleAlignment.TopCenter)]
		[Description("Vertical alignment.")]
		public ChartTitleAlignment Align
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

		/// <summary>Title shift from it's align origin.</summary>
		[Description("Title shift from it's align origin.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				// An offset that is assigned again to itself stays alive.
				if(m_offset != null && !ReferenceEquals(m_offset, value))
					m_offset.Dispose();

				m_offset = value;

				// Null becomes a new zero offset, so the getter never returns null.
				if(m_offset != null) m_offset.OnReferencedNodePropertyChanged(this);
				else CreateOffset();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

        #region Special

        public override string ToString()
        {
            // The string is empty, so a property grid shows no text for the collapsed node.
            return "";
        }

        internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			if(m_offset != null)
				bChanged |= m_offset.OnReferencedNodePropertyChanged(this);

			return bChanged;
		}
		#endregion
	}
}
