namespace Arction.LightningChartUltimate.Views.View3D {
  using Arction.LightningChartUltimate;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using Arction.LightningChartUltimate.Series3D;
	
	/// <summary>
	/// Zoom, pan and rotation options for View3D.
	/// </summary>
	[Serializable]
	[ComVisible(true)]
	[Description("Zoom, pan and rotation options for View3D")]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public class ZoomPanOptions : IChartNode { 
		
		#region Private data
		/// <summary>
		/// Not serialized, so a deserialized instance has no owner. GetAutoFitRange then returns
		/// false, and change notifications go nowhere.
		/// </summary>
		[NonSerialized]
		internal View3DBase m_owner = null;

		internal bool m_bAutoFit = false;
		internal MouseButtonAction3D m_mouseButtonActionLeft = MouseButtonAction3D.Rotate;
		internal MouseButtonAction3D m_mouseButtonActionRight = MouseButtonAction3D.Pan;
		internal double m_dPanSensitivity = 1d;
		internal double m_dRotationSensitivity = 1d;
		internal double m_dZoomFactor = 1.1d;
		internal bool m_bAllowZoom = true;
		#endregion

		#region Constructor & Destructor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ZoomPanOptions() 
		{
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner"></param>
		[Description("Constructor.")]
		public ZoomPanOptions(View3DBase owner)
		{
			m_owner = owner;
		}

		~ZoomPanOptions()
		{
			Dispose();
		}
		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Left mouse button action.
		/// </summary>
		[Description("Left mouse button action.")]
		[DefaultValue(MouseButtonAction3D.Rotate)]
		public MouseButtonAction3D LeftMouseButtonAction {
			get {
				return m_mouseButtonActionLeft;
			}
			set {
				m_mouseButtonActionLeft = value;
			}
		}

		/// <summary>
		/// Right mouse button action.
		/// </summary>
		[Description("Right mouse button action.")]
		[DefaultValue(MouseButtonAction3D.Pan)]
		public MouseButtonAction3D RightMouseButtonAction {
			get {
				return m_mouseButtonActionRight;
			}
			set {
				m_mouseButtonActionRight = value;
			}
		}

		/// <summary>
		/// Pan sensitivity
		/// </summary>
		[Description("Pan sensitivity")]
		[DefaultValue(typeof(double), "1")]
		public double PanSensitivity {
			get {
				return m_dPanSensitivity;
			}
			set {
				// Negative values become 0, and 0 is allowed.
				if(value < 0d) value = 0d;
				m_dPanSensitivity = value;
			}
		}

		/// <summary>
		/// Rotation sensitivity
		/// </summary>
		[Description("Rotation sensitivity")]
		[DefaultValue(typeof(double), "1")]
		public double RotationSensitivity {
			get {
				return m_dRotationSensitivity;
			}
			set {
				if(value < 0d) value = 0d;
				m_dRotationSensitivity = value;
			}
		}

		/// <summary>
		/// Zoom factor for zoom in / out
		/// </summary>
		[Description("Zoom factor for zoom in / out")]
		[DefaultValue(typeof(double), "1.1")]
		public double ZoomFactor {
			get {
				return m_dZoomFactor;
			}
			set {
				// Clamped to at least 0.001 so the factor never reaches zero or goes negative.
				// Values below 1 are accepted.
				if(value < 0.001d) value = 0.001d;
				m_dZoomFactor = value;
			}
		}

		/// <summary>
		/// Allow Zoom
		/// </summary>
		[Description("Allow zoom operations")]
		[DefaultValue(true)]
		public bool AllowZoom {
			get {
				return m_bAllowZoom;
			}
			set {
				m_bAllowZoom = value;
			}
		}

		/// <summary>
		/// Indicating whether or not to automatically set the axis range minimum and maximum such that all the data points are visible.
		/// </summary>
		[Description("Auto fit axis ranges to set series.")]
		[DefaultValue(false)]
		public bool AutoFit {
			get {
				return m_bAutoFit;
			}
			set {
				bool bOld = m_bAutoFit;
				m_bAutoFit = value;
				// The owner is notified on every set. Flags are 1 only when the value actually
				// changed, otherwise 0.
				ChildPropertyChanged(this, this, (bOld == m_bAutoFit) ? 0u : 1u, ""); 
			}
		}
		/// <summary>
		/// Returns minimum and maximum values of all axis and series.
		/// </summary>
		/// <param name="minimum">Minimum.</param>
		/// <param name="maximum">Maximum.</param>
		public bool GetAutoFitRange(out PointDouble3D minimum, out PointDouble3D maximum)
		{
			// Without an owner there are no series, so the output is an inverted range (minimum at
			// MaxValue, maximum at MinValue) and false is returned. Any later min/max comparison
			// replaces these values at once.
			if(m_owner == null)
			{
				minimum = new PointDouble3D(double.MaxValue, double.MaxValue, double.MaxValue);
				maximum = new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
				return false;
			}

				// With an empty series list both outputs stay default points and false is
				// returned.
				minimum = new PointDouble3D();
				maximum = new PointDouble3D();
				List<SeriesBase3D> list = m_owner.IY();
				if(0 < list.Count)
				{
					// Initialize.
					double dXMin = double.MaxValue, dYMin = double.MaxValue, dZMin = double.MaxValue;
					double dXMax = double.MinValue, dYMax = double.MinValue, dZMax = double.MinValue;

					// Calculate auto fit range.
					int iSeriesCount = list.Count;
					// Stays false unless at least one series reports its values. If none does,
					// false is returned and the outputs keep the MaxValue/MinValue start values.
					bool bUpdated = false;
					for(int i=0; i<iSeriesCount; i++)
					{
						PointDouble3D minSer;
						PointDouble3D maxSer;
						SeriesBase3D seriesTemp = list[i];
						if(seriesTemp.GetMinMaxValues(out minSer, out maxSer))
						{
							// Update min.
							if(minSer.X < dXMin) dXMin = minSer.X;
							if(minSer.Y < dYMin) dYMin = minSer.Y;
							if(minSer.Z < dZMin) dZMin = minSer.Z;

							// Update max.
							if(dXMax < maxSer.X) dXMax = maxSer.X;
							if(dYMax < maxSer.Y) dYMax = maxSer.Y;
							if(dZMax < maxSer.Z) dZMax = maxSer.Z;

							bUpdated = true;
						}

						// Check base level of single series.
						if(seriesTemp is Arction.LightningChartUltimate.Series3D.BarSeries3D)
						{
							// A bar series' base level widens the Y range, so bars stay anchored
							// to it. Example: bars with Y 5..10 and base level 0 give Y minimum 0.
							// The base level is taken even when the series reports no values, but
							// that alone does not set bUpdated.
							double dBar = (seriesTemp as Arction.LightningChartUltimate.Series3D.BarSeries3D).m_dBaseLevel;
							if(dBar < dYMin) dYMin = dBar;
							else if(dYMax < dBar) dYMax = dBar;
						}
					}

					// Store range.
					minimum.X = dXMin;
					minimum.Y = dYMin;
					minimum.Z = dZMin;
					maximum.X = dXMax;
					maximum.Y = dYMax;
					maximum.Z = dZMax;
					
					return bUpdated;
				}
			
			return false;
		}
		#endregion

		#region Internal stuff
		/// <summary>
		/// Add event when assigned property object have changed.
		/// <param name="relayer">PropertyChanged event invoked by this object.</param>
		/// <param name="source">Event source object.</param>
		/// <param name="flags">Additional information.</param>
		/// <param name="param">String containing property name.</param>
		/// </summary>
		[Description("Child property has changed.")]
		public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if( m_owner != null )
				m_owner.ChildPropertyChanged(this, source, flags, param );
		}

		/// <summary>
		/// Set sub-node owners.
		/// </summary>
		/// <param name="ownerNode">Owner node of this instance.</param>
		/// <returns>True if Setting successful, false otherwise.</returns>
		[Description("Set subnode owners.")]
		public bool SetSubNodeOwners(IChartNode ownerNode) 
		{
			// Always false. The owner can only be set through the constructor.
			return false;
		}

		public override string ToString()
		{
			return "";
		}

		#endregion
	}



}
