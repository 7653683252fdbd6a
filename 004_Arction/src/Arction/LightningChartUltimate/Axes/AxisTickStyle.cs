/*
 * Holds the settings of one kind of axis tick mark (length, visibility, alignment and colour),
 * which axis layout code reads through the internal fields. Each public setter stores the value
 * and then reports the change through ChildPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Arction.LightningChartUltimate.Axes
{
	/// <summary>
	/// Axis tick style class.
	/// </summary>
	[Serializable, Description("Axis tick style class."), TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	public class AxisTickStyle : ChartNode
	{
		#region Members	

		/// <summary>
		/// Not serialized; after deserialization OnDeserialized calls SetSubNodeOwners to re-link
		/// owners.
		/// </summary>
		[NonSerialized]		
		internal AxisBase m_owner;

		internal int m_iLineLength=5;
		internal bool m_bVisible = true;
		internal Alignment m_enumAlignment = Alignment.Near;
		internal Color m_color = Color.Red;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisTickStyle()
		{
			Construct();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner"></param>
		public AxisTickStyle(IChartNode owner) 
			: base(owner)
		{
			Construct();
		}
		/// <summary>
		/// Resets the same defaults as the field initializers. m_bVisible keeps its initializer
		/// value of true.
		/// </summary>
		protected virtual void Construct()
		{
			m_iLineLength = 5;
			m_enumAlignment = Alignment.Near;
			m_color = Color.Red;
		}

        [OnDeserialized]        
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);            
        }


        public override string ToString()
        {
            // Returns an empty string instead of the type name.
            return "";
        }

		#region Public Properties

		/// <summary>
		/// Line length.
		/// </summary>
		[Description("Line length."), DefaultValue(5)]
		public int LineLength
		{
			get
			{
				return m_iLineLength;
			}
			set
			{
				// Clamps to 0..20, so −3 stores 0 and 25 stores 20.
				if (value < 0)
					m_iLineLength = 0;
				else if (value > 20)
					m_iLineLength = 20;
				else 
					m_iLineLength = value;

				// Notifies on every assignment, even when the value is unchanged.
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Are division ticks visible or not.
		/// </summary>
		[Description("Are division ticks visible or not."), DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Tick alignment.
		/// </summary>
		[Description("Tick alignment."), DefaultValue(Alignment.Near)]
		public Alignment Alignment
		{
			get
			{
				return m_enumAlignment;
			}
			set
			{
				m_enumAlignment = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		/// <summary>
		/// Line color.
		/// </summary>	
		[RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Color), "Red")]
		[Description("Line color.")]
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

		#endregion
	}
}
