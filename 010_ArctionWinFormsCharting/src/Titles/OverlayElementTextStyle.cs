namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Overlay elements title style.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Overlay elements title style.")]
	public class OverlayElementTextStyle : TitleBase
	{
		/// <summary>The rectangle the text was drawn in, under the name the overlay label clears it by.</summary>
		internal System.Drawing.Rectangle m_rectangle
		{
			get { return m_rectDraw; }
			set { m_rectDraw = value; }
		}


		#region Fields
        internal PointIntXY m_offset;

        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;

        internal int m_iDistance = 2;

        internal bool m_bCutOnEdges = true;
		#endregion

		#region Construction and disposing

		/// <summary>Default constructor.</summary>
		public OverlayElementTextStyle()
		{
			// Only the parameterless constructor calls Construct; the owner constructor relies on
			// the base.
			Construct();
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public OverlayElementTextStyle(IChartNode owner) : base(owner)
		{
		}
		#endregion


		#region Definitions
		
		/// <summary>Constructs the title.</summary>
		protected override void Construct()
		{
			base.Construct();

            // White text at angle 0 is the default for overlay elements.
            m_color = Color.White;

			m_dAngle = 0;

			CreateOffset();
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			// The offset starts at (0,0) with this title as its owner.
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>Disposes the object.
		/// <para></para>This function is called from Dispose(void) method in our Component using IDisposable.</summary>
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
                // The offset is created by this class, so it is disposed here; the font and shadow
                // are left to the base.
                if(m_offset != null) m_offset.Dispose();
            }

            // Remove (null) references to members - they should be disposed on their own.
            m_offset = null;

			base.Dispose(disposing);
		}

		/// <summary>Create title font.</summary>
		protected override void CreateFont()
		{
			if(m_font != null) m_font.Dispose();
			// The font comes from the chart's font settings for overlay element titles.
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontOverlayElementTitle);
		}

		/// <summary>Creates title shadow.</summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();

			// Overlay text has a drop shadow by default, so it stays readable on any background.
			m_shadow.m_style = TextShadowStyle.DropShadow;
		}
		#endregion


		#region Properties

		/// <summary>Vertical alignment.</summary>
		[DefaultValue(AlignmentVertical.Center)]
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
		public AlignmentHorizontal HorizAlign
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

		/// <summary>Text shift from it's align origin.</summary>
		[Description("Text shift from it's align origin.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				// An offset that is assigned again to itself is not disposed.
				if(m_offset != null && !ReferenceEquals(m_offset, value))
					m_offset.Dispose();
				
				m_offset = value;

				// Null is replaced by a new zero offset, so Offset never returns null.
				if(m_offset != null) m_offset.OnReferencedNodePropertyChanged(this);
				else CreateOffset();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Text distance from element edge, if aligned to edge.</summary>
		[Description("Text distance from element edge, if aligned to edge.")]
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

		/// <summary>Is the text clipped on element edges.</summary>
		[DefaultValue(true)]
		[Description("Is the text clipped on element edges.")]
		public bool CutOnEdges
		{
			get
			{
				// True by default: text is clipped at the element edges.
				return m_bCutOnEdges;
			}
			set
			{
				m_bCutOnEdges = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

		#region Special
		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			// The offset is refreshed with this title as owner, and its change result is OR-ed
			// into the base result.
			if(m_offset != null)
				bChanged |= m_offset.OnReferencedNodePropertyChanged(this);

			return bChanged;
		}
		#endregion
	}
}
