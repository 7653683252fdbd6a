namespace Arction.WinForms.Charting.Titles
{
	using System;



	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Polar sector title.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Polar sector title.")]
	public class PolarSectorTitle : BorderedFilledTitle
	{
		#region Fields

		internal PointIntXY m_pointOffset;

		/// <summary>
		/// Radial position as a percentage from axis begin to axis end. No range check is made, so
		/// values outside 0 to 100 are stored as given.
		/// </summary>
		internal int m_iRadialOffsetPercentage = 50;

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public PolarSectorTitle() : base()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public PolarSectorTitle(IChartNode owner) : base(owner)
        {
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="titleType">Title type.</param>
		internal PolarSectorTitle(IChartNode owner, ChartNodeType titleType) : base(owner, titleType)
        {
        }

		/// <summary>Constructor with the title's defaults (the sector's title; written for this build from that caller).</summary>
		internal PolarSectorTitle(IChartNode owner, global::A.DB defaults) : base(owner, defaults)
		{
		}

		/// <summary>Constructs the object.</summary>
		protected override void Construct()
		{
			base.Construct();

			// The offset is created after the fill and border of base.Construct.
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
				if(m_pointOffset != null) m_pointOffset.Dispose();
			}

			// Remove (null) references to members - they should be disposed on their own.
			m_pointOffset = null;

			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			// Any earlier offset is disposed before a new (0,0) offset replaces it.
			if(m_pointOffset != null) m_pointOffset.Dispose();
			m_pointOffset = new PointIntXY(this, 0, 0);
		}
		#endregion

		#region Properties

		/// <summary>Offset.</summary>
		[Description("Offset.")]
		public PointIntXY Offset
		{
			get
			{
				return m_pointOffset;
			}
			set
			{
				// An offset that is assigned again to itself is kept; any other old offset is
				// disposed.
				if(m_pointOffset != null && !ReferenceEquals(m_pointOffset, value))
					m_pointOffset.Dispose();

				m_pointOffset = value;

				// Null is never stored; a zero offset takes its place.
				if(m_pointOffset != null) m_pointOffset.OnReferencedNodePropertyChanged(this);
				else CreateOffset();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Radial offset of title as percentage. 0 = axis begin, 100 = axis end.</summary>
		[Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[DefaultValue(50)]
		public int RadialOffsetPercentage
		{
			get
			{
				return m_iRadialOffsetPercentage;
			}
			set
			{
				m_iRadialOffsetPercentage = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

		#region Special

		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			// The offset is refreshed and its change flag is OR-ed into the result.
			if(m_pointOffset != null)
				bChanged |= m_pointOffset.OnReferencedNodePropertyChanged(this);

			return bChanged;
		}
		#endregion

	}
}
