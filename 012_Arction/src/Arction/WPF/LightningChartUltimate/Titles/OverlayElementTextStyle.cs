namespace Arction.WPF.LightningChartUltimate.Titles
{
	[System.Serializable]
	[System.ComponentModel.TypeConverter(typeof(Arction.WPF.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[System.ComponentModel.Description("Overlay elements title style.")]
	public class OverlayElementTextStyle : TitleBase
	{
		/// <summary>
		/// Never left null: the setter rebuilds a zero offset when given null, and SetSubNodeOwners
		/// relies on that.
		/// </summary>
		internal PointIntXY m_offset = null;	//Text shift from it's align origin.
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;	// Vertical alignment.
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;	// Horizontal alignment.
		internal int m_iDistance = 2;	// Text distance from element edge, if aligned to edge.
		internal bool m_bCutOnEdges = true;	// Is the text clipped on element edges.

		//Default constructor
		public OverlayElementTextStyle()
		{
			// Construct is virtual, so this runs the override below, which sets the overlay
			// defaults on top of the base ones.
			Construct();
		}
		//Construct Annotation title style. Owner node is required for proper property tree linking.
		public OverlayElementTextStyle( IChartNode owner ) : base( owner )
		{
			Construct();
		}
		protected override void Construct()
		{			
			base.Construct();

			m_color = System.Drawing.Color.White;
			m_dAngle = 0;

			// Sub-nodes are created after base construction so the offset node gets this object as
			// its owner.
			ConstructSubNodes();
		}

		private void ConstructSubNodes() 
		{
			m_offset = new PointIntXY( (IChartNode)this, 0, 0 );
		}

		protected override void CreateFont()
		{
			// Overrides the base font factory so overlay text defaults to 10 pt bold sans serif.
			m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
		}
		protected override void CreateShadow()
		{
			base.CreateShadow();
			// Overlay text uses a drop shadow by default, over whatever style the base shadow had.
			m_shadow.m_style = TextShadowStyle.DropShadow;
		}

		/// <summary>Vertical alignment.</summary>
		[System.ComponentModel.DefaultValue(AlignmentVertical.Center)]
		[System.ComponentModel.Description("Vertical alignment.")]
		public AlignmentVertical VerticalAlign
		{
			set
			{
				m_enumVertAlign = value;
				ChildPropertyChanged(this,this,0u,"");
			}
			get
			{
				return m_enumVertAlign;
			}
		}

		/// <summary>Horizontal alignment.</summary>
		[System.ComponentModel.DefaultValue(AlignmentHorizontal.Center)]
		[System.ComponentModel.Description("Horizontal alignment.")]
		public AlignmentHorizontal HorizAlign
		{
			set
			{
				m_enumHorizAlign = value;
				ChildPropertyChanged(this,this,0u,"");
			}
			get
			{
				return m_enumHorizAlign;
			}
		}
		/// <summary>Text shift from it's align origin.</summary>
		[System.ComponentModel.Description("Text shift from it's align origin.")]
		public PointIntXY Offset
		{
			set
			{
				m_offset = value;

				// Assigning null does not store null; a fresh zero offset owned by this node takes
				// its place.
				if(m_offset != null)
					m_offset.SetSubNodeOwners(this);
				else
					ConstructSubNodes();

				// Change notification is sent after the owner is linked so listeners see a
				// complete offset.
				ChildPropertyChanged(this,this,0u,"");								
			}
			get
			{
				return m_offset;
			}
		}
		/// <summary>Text distance from element edge, if aligned to edge.</summary>
		[System.ComponentModel.DefaultValue(2)]
		[System.ComponentModel.Description("Text distance from element edge, if aligned to edge.")]
		public int Distance
		{
			set
			{
				m_iDistance = value;
				ChildPropertyChanged(this,this,0u,"");
			}
			get
			{
				return m_iDistance;
			}
		}
		/// <summary>Is the text clipped on element edges.</summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Is the text clipped on element edges.")]
		public bool CutOnEdges
		{
			set
			{
				m_bCutOnEdges = value;
				ChildPropertyChanged(this,this,0u,"");
			}
			get
			{
				return m_bCutOnEdges;
			}
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bModified = base.SetSubNodeOwners(ownerNode);		
			// m_offset is dereferenced without a check; the Offset setter and Construct keep it
			// non-null.
			bModified |= m_offset.SetSubNodeOwners(this);
			return bModified;
		}
	}
}
