using System;
using System.ComponentModel;
using System.Drawing;
using Arction.LightningChartUltimate.TypeConverters;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// Axis drag nib represents a dragging area on the end of X or Y axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Axis drag nib represents a dragging area on the end of X or Y axis.")]
    public class AxisDragNib : ChartNode
    {
		internal SizeFloatXY m_size;
		internal bool m_bReversed;
		internal System.Drawing.Color m_color = DefaultColors.AxisNibs2D;
		#region Constructors

		/// <summary>
		/// Constructs a AxisDragNib.
		/// </summary>
		public AxisDragNib()
        {
            Construct();
        }

		/// <summary>
		/// Constructs a AxisDragNib.
		/// </summary>
		public AxisDragNib(IChartNode owner)
			: base(owner)
        {
            Construct();
        }

        void Construct()
        {
			// Default 4 x 4 size, owned by this nib; SetSubNodeOwners re-attaches it
			// after deserialization.
			m_size = new SizeFloatXY(this, 4, 4);
         
        }

        #endregion
        
        #region Serialization callbacks
		/// <summary>
		/// Notifies object that object is successfully loaded.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Serialized nodes come back without owner links, so they are re-attached here before
			// any property change can be reported.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Sets owner node.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = base.SetSubNodeOwners(ownerNode);
			// Both results are OR'ed, so the return is true if this node or its size changed
			// owner.
			if (m_size != null) changed |= m_size.SetSubNodeOwners(this);

			return changed;
		}

        #endregion
        
        #region public ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion

		#region public Properties
		//Property grid editor start
		///<summary>Nib size.</summary>
		[Description("Nib size.")]
		public SizeFloatXY Size
		{
			get
			{
				return m_size;
			}
			set
			{
				// Fractional parts are dropped by the int cast and negatives clamp to 0, so a set
				// of 3.7 x -2 stores 3 x 0. The value is never kept: a new size owned by this nib
				// is stored instead.
				int iH = (int)value.m_fHeight;
				if (iH < 0) iH = 0;
				int iW = (int)value.m_fWidth;
				if (iW < 0) iW = 0;
				m_size = new SizeFloatXY(this, iW, iH);
				// Every setter reports the change to the owner chain so the chart redraws; the
				// empty name and 0 are passed the same way by all three properties.
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		///<summary>Nib move reversed.</summary>
		[Description("Nib move reversed.")]
		public bool Reversed
		{
			get
			{
				return m_bReversed;
			}
			set
			{
				m_bReversed = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		///<summary>Nib color.</summary>
		[DefaultValue(typeof(Color), "DarkOrange")]
		[Description("Nib color.")]
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		//Property grid editor end
		#endregion
    }
}
