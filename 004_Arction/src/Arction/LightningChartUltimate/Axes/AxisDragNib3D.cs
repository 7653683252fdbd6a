using System;
using System.ComponentModel;
using System.Drawing;
using Arction.LightningChartUltimate.TypeConverters;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// Axis drag nib represents a dragging area on the both ends of axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Axis drag nib represents a dragging area on the both ends of axis.")]
    public class AxisDragNib3D : ChartNode
    {
		internal SizeFloatXY m_size;
		internal bool m_bReversed;
		internal System.Drawing.Color m_color = DefaultColors.AxisNibs3D;
		#region Constructors

		/// <summary>
		/// Constructs a AxisDragNib3D.
		/// </summary>
		public AxisDragNib3D()
        {
            Construct();
        }

		/// <summary>
		/// Constructs a AxisDragNib3D.
		/// </summary>
		public AxisDragNib3D(Axis3DBase owner)
			: base(owner)
        {
            Construct();
        }

		private void ConstructFromCopy(SizeFloatXY szTmp)
		{
			m_size = szTmp;
			if (m_size != null)
			{
				// Negatives become 0, so -1.5 x 3 is stored as 0 x 3 on the caller's object.
				if (m_size.m_fHeight < 0) m_size.m_fHeight = 0;
				if (m_size.m_fWidth < 0) m_size.m_fWidth = 0;
				// The kept object is re-owned so its own edits reach this nib.
				m_size.SetSubNodeOwners(this);
			}
			else Construct();
		}

		/// <summary>
		/// Sets the default nib size.
		/// </summary>
		protected void Construct()
		{
			// Default 2 x 1 size, owned by this nib from the start.
			m_size = new SizeFloatXY(this, 2, 1);
		}
		
        #endregion
         
        #region Serialization callbacks
   
		/// <summary>
		/// Notifies object that object is successfully loaded.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{        
			// Owner links are rebuilt after load so later changes reach the chart.
			SetSubNodeOwners( this );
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
				// Unlike the 2D nib, the given object itself is kept and its negative width or
				// height is clamped in place, with fractions kept. A null value restores the
				// default size.
				ConstructFromCopy(value);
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
		[DefaultValue(typeof(Color), "Sienna")]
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
