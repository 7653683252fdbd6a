using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>FenteTo configuration class.</summary>
	[Serializable]
	[Description("FenteTo configuration class.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class FenteToOptions : ChartNode
	{
		#region fields

		// License key.
		internal string m_strLicenseKey;

		// Whether to refresh data realtime.
		internal bool m_bRealTime = false;

		// Is reset at the start of each application run.
		[NonSerialized]
		internal int MY = 0;

		// Is reset at the start of each application run.
		internal int m_iTotalRequestCount = 0;

		// Whether to render weather data above major waters.
		internal bool m_bDrawOverMajorWater = false;

		// Refresh interval in seconds for dynamic data.
		internal int m_iRefreshInterval = 300;

		// Threshold in percentages after refresh cached tiles are requested when refresh.
		internal float m_fAutoUpdateThreshold = 1;

		// Whether tile download is allowed when FenteTo key is expired.
		[NonSerialized]
		internal bool NY = true;

		// LegendBox.
		internal FenteToLegendBox m_fenteToLegendBox;

		// Tells whether to interpolate low-resolution tiles.
		internal bool m_bInterpolateImages = true;

		/// <summary>
		/// Weather requests in one batch pause for 2 seconds after each run of this many requests,
		/// so the actual rate stays below this limit.
		/// </summary>
		internal int m_iRequestCountPerSecond = 20;

		#endregion

		#region constructor destructor

		/// <summary>Initializes a new instance of the FenteToOptions class.</summary>
		public FenteToOptions()
		{
			Construct();
		}

		/// <summary>Initializes a new instance of the FenteToOptions class.</summary>
		/// <param name="owner">The owner chart node.</param>
		public FenteToOptions(TileLayer owner)
			: base(owner)
		{
			OY = owner;
			Construct();
		}

		#endregion

		#region property related methods

		private void SetLegendBox(FenteToLegendBox legendBox)
		{
			m_fenteToLegendBox = legendBox;
			// Assigning null replaces the legend with a new default one, so LegendBox is never
			// left null by this setter.
			if (m_fenteToLegendBox == null)
				CreateLegendBox();
			else
				m_fenteToLegendBox.SetSubNodeOwners(this);
		}

		#endregion

		/// <summary>Dispose should be called when this node is no longer used. This will release memory reserved by this node.</summary>
		public void Dispose()
		{
			if (m_fenteToLegendBox != null)
				m_fenteToLegendBox.Dispose();
		}

		/// <summary>Perform all initializations to construct this instance of object.</summary>
		protected virtual void Construct()
		{
			CreateLegendBox();
		}

		private void CreateLegendBox()
		{
			m_fenteToLegendBox = new FenteToLegendBox(this);
		}

		/// <summary>Reset request count indicator.</summary>
		public void ResetTotalRequestCount()
		{
			m_iTotalRequestCount = 0;
		}

		[OnDeserialized]
		public void OnDeserialized(StreamingContext context)
		{
			// Owner links are not all serialized, so they are rebuilt from this node down once
			// deserialization finishes.
			SetSubNodeOwners(this);
		}

		/// <summary>Returns a string that contains a description of this object.</summary>
		/// <returns>Object description.</returns>
		public override string ToString()
		{
			return TI.B(11381);// "FenteTo";
		}

		/// <summary>
		///		Updates owner node of this node and all its child nodes.
		///		The structure of the chart is a tree where each node has only one owner but may have many child nodes.
		/// </summary>
		/// <param name="ownerNode">The owner of the this node.</param>
		/// <returns>True if update causes visual change. False otherwise.</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = base.SetSubNodeOwners(ownerNode);
			// The owner is re-read after the base call so OY follows the owner set there, which
			// also restores it after deserialization, since OY is not serialized.
			OY = this.A as TileLayer;
			if (m_fenteToLegendBox != null)
				changed |= m_fenteToLegendBox.SetSubNodeOwners(this);
			return changed;
		}

		// Holds owner reference.
		[NonSerialized]
		internal TileLayer OY;

		#region properties
		/// <summary>FenteTo license key.</summary>
		[Description("FenteTo license key.")]
		public string LicenseKey
		{
			get
			{
				return m_strLicenseKey;
			}

			set
			{
				m_strLicenseKey = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}


		/// <summary>Gets or sets whether weather data is refreshed in given interval.</summary>
		[DefaultValue(false)]
		[Description("Enable weather data refreshing on specified interval.")]
		public bool AutoUpdate
		{
			get
			{
				return m_bRealTime;
			}

			set
			{
				m_bRealTime = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}


		/// <summary>Weather data refresh interval in seconds when enabled.</summary>
		[DefaultValue(300)]
		[Description("Refresh interval in seconds.")]
		public int RefreshIntervalSeconds
		{
			get
			{
				return m_iRefreshInterval;
			}

			set
			{
				m_iRefreshInterval = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}


		/// <summary>Count of server calls made within resetting time interval.</summary>
		[Description("FenteTo server call count.")]
		public int FenteToServerCallCount
		{
			get
			{
				return MY;
			}
		}


		/// <summary>Count of total requests made. Is reset at the start of each application run.</summary>
		[Description("Total request count (per application run). License allows certain count of requests per hour. Use this value to determine whether update interval and/or automatic updates should be enabled.")]
		public int TotalRequestCount
		{
			get
			{
				return m_iTotalRequestCount;
			}
		}


		/// <summary>Threshold value is used when cached images are updated. Default value is 1.</summary>
		[DefaultValue(1.0f)]
		[Description("Autoupdate cache tile refresh threshold.")]
		public float AutoUpdateThreshold
		{
			get
			{
				return m_fAutoUpdateThreshold;
			}

			set
			{
				m_fAutoUpdateThreshold = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>Tells is weather data rendered also above major waters(seas).</summary>
		[DefaultValue(false)]
		[Description("Draw over major water (seas).")]
		public bool RenderOverMajorWaters
		{
			get
			{
				return m_bDrawOverMajorWater;
			}

			set
			{
				m_bDrawOverMajorWater = value;
				// Update tiles.
				if (OY != null)
					OY.YRC(false);
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}


		/// <summary>Tells whether to interpolate low-resolution tiles when high-resolution tiles are not yet available.</summary>
		[DefaultValue(true)]
		[Description("Interpolate images.")]
		public bool InterpolateImages
		{
			get
			{
				return m_bInterpolateImages;
			}

			set
			{
				m_bInterpolateImages = value;

				// Update tiles.
				if (OY != null)
					OY.YRC(false);

				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		/// <summary>Count of requests per second. No more than this count is ever requested. But if due to some reason actual count is less, then also less request count is performed.</summary>
		[DefaultValue(20)]
		[Description("Request count per second. License allows certain count of requests per second. It may also limit count by hour basis.")]
		public int RequestLimitPerSecond
		{
			get
			{
				return m_iRequestCountPerSecond;
			}

			set
			{
				m_iRequestCountPerSecond = value;
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		#endregion

		#region sub node properties

		/// <summary>FenteTo LegendBox.</summary>
		[Description("FenteTo LegendBox.")]
		public FenteToLegendBox LegendBox
		{
			get
			{
				return m_fenteToLegendBox;
			}

			set
			{
				SetLegendBox(value);
				ChildPropertyChanged(this, this, 0, string.Empty);
			}
		}

		#endregion
	}
}
