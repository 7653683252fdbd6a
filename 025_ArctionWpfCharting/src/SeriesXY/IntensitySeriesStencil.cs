namespace Arction.Wpf.Charting.SeriesXY
{
	#region using
	using A;
	using System;
	using System.Collections.Generic;
	using Arction.RenderingDefinitions;
	using System.ComponentModel;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting;
	using System.Runtime.Serialization;
	using Arction.Wpf.Charting.Maps;
	#endregion

	#region IntensitySeriesStencil

	/// <summary>
	/// IntensitySeries stencil. Use to mask drawable regions in/out.
	/// </summary>
	[Serializable]
	[Description("IntensitySeries stencil. Use to mask drawable regions in/out.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class IntensitySeriesStencil : ChartNode
	{
		#region Constructors (2) 

		/// <summary>
		/// Constructs new IntensitySeriesStencil.
		/// </summary>
		public IntensitySeriesStencil()
		{
			Construct();
		}

		/// <summary>
		/// Constructs new IntensitySeriesStencil.
		/// </summary>
		/// <param name="owner"></param>
		public IntensitySeriesStencil(IntensitySeriesBase owner)
			: base(owner)
		{
			// The owner is kept as a typed reference, along with the base owner, so it can be
			// reached without casting.
			m_intensitySeriesBase = owner;
			Construct();
		}

		#endregion 


		#region Public Properties (2) 

		/// <summary>
		/// Additive stencil areas. Used like positive mask.
		/// </summary>
		[Description("Additive stencil areas. Used like positive mask.")]
		public List<StencilArea> AdditiveAreas
		{
			get
			{
				return m_listAdditiveStencilData;
			}
			set
			{
				// A new list is adopted as is, not copied. Each area is pointed back at this
				// stencil so changes reach the right owner. Null is accepted and leaves the
				// stencil with no additive areas.
				this.m_listAdditiveStencilData = value;
				if (this.m_listAdditiveStencilData != null)
				{
					foreach (StencilArea area in this.m_listAdditiveStencilData)
					{
						// Store back reference.
						area.SetBackReferencesAfterDeserialization(this);
					}
				}

				this.TriggerAppearanceEvent(this, this, AppearanceChangeKind.None, "");
			}
		}// AdditiveAreas 

		/// <summary>
		/// Subtractive stencil areas. Used like negative mask.
		/// </summary>
		[Description("Subtractive stencil areas. Used like negative mask.")]
		public List<StencilArea> SubtractiveAreas
		{
			get
			{
				return m_listSubtractiveStencilData;
			}
			set
			{
				// Same contract as AdditiveAreas: the list is adopted, back references are set,
				// and null is allowed.
				this.m_listSubtractiveStencilData = value;
				if (this.m_listSubtractiveStencilData != null)
				{
					foreach (StencilArea area in this.m_listSubtractiveStencilData)
					{
						// Store back reference.
						area.SetBackReferencesAfterDeserialization(this);
					}
				}
				this.TriggerAppearanceEvent(this, this, AppearanceChangeKind.None, "");
			}
		}// SubtractiveAreas 
		#endregion 

		#region Protected Methods (3) 

		/// <summary>
		/// Call by Dispose.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_listAdditiveStencilData != null)
				{
					m_listAdditiveStencilData.ClearAndDisposeContentIfIDispose();
				}

				if (m_listSubtractiveStencilData != null)
				{
					m_listSubtractiveStencilData.ClearAndDisposeContentIfIDispose();
				}
			}

			// The owner link is dropped on both dispose paths so a disposed stencil does not hold
			// its series.
			m_intensitySeriesBase = null;
			base.Dispose(disposing);
		}// Dispose() 

		/// <summary>
		/// Perform after deserialization.
		/// </summary>
		/// <param name="context"></param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			SetBackReferencesAfterDeserialization(this);
		}// OnDeserialized() 

		/// <summary>
		/// Called by the Construct method of derived classes.
		/// </summary>
		protected void Construct()
		{
			this.m_listAdditiveStencilData = new List<StencilArea>();
			this.m_listSubtractiveStencilData = new List<StencilArea>();
		}// Construct() 
		#endregion 

		#region Internal Methods (2) 

		internal void UnallocateDrawYasBufferData()
		{
			if (m_listAdditiveStencilData != null)
			{
				// The count is read once at the start; areas must not be added or removed during
				// the loop.
				for (int index = m_listAdditiveStencilData.Count, index1 = 0; index1 < index; index1++)
				{
					m_listAdditiveStencilData[index1].UnallocateDrawYasBufferData();
				}
			}

			if (m_listSubtractiveStencilData != null)
			{
				for (int index = m_listSubtractiveStencilData.Count, index1 = 0; index1 < index; index1++)
				{
					m_listSubtractiveStencilData[index1].UnallocateDrawYasBufferData();
				}
			}
		}// UnallocateDrawYasBufferData() 

		/// <summary>
		/// Set back references after copy/clone/load.
		/// </summary>
		/// <param name="parent"></param>
		internal override bool SetBackReferencesAfterDeserialization(IParentNode parent)
		{
			bool bAllocate = base.SetBackReferencesAfterDeserialization(parent);

			// This is refreshed from the base owner, so after copy or load it is null when the
			// parent is not an intensity series.
			m_intensitySeriesBase = m_owner as IntensitySeriesBase;

			if (m_listAdditiveStencilData != null)
			{
				for (int index = m_listAdditiveStencilData.Count, index1 = 0; index1 < index; index1++)
				{
					// A non-short-circuit OR makes every area update its references, even after
					// one has already asked for allocation.
					bAllocate = bAllocate | m_listAdditiveStencilData[index1].SetBackReferencesAfterDeserialization(this);
				}
			}

			if (m_listSubtractiveStencilData != null)
			{
				for (int index = m_listSubtractiveStencilData.Count, index1 = 0; index1 < index; index1++)
				{
					bAllocate = bAllocate | m_listSubtractiveStencilData[index1].SetBackReferencesAfterDeserialization(this);
				}
			}
			return bAllocate;
		}// SetBackReferencesAfterDeserialization() 
		#endregion 

		#region Public Overrides (1) 

		/// <summary>
		/// Default to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The empty text gives the node a blank label wherever ToString is shown.
			return "";
		}// ToString() 
		#endregion 

		#region Private Methods (1) 

		/// <summary>
		/// Called by item in some List changes it state
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		// A change of the stencil's areas: a change notice with the kind as its flags.
		internal void TriggerAppearanceEvent(object sender, object source, AppearanceChangeKind kind, string param)
		{
			SDC(sender, source, (uint)kind, param);
		}

		protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			this.TriggerAppearanceEvent(this, sender, AppearanceChangeKind.None, "");
		}// ItemListChanged() 
		#endregion 

		#region Internal Fields (3) 

		/// <summary>
		/// Owner series.
		/// </summary>
		[NonSerialized]
		internal IntensitySeriesBase m_intensitySeriesBase;

		/// <summary>
		/// The owner series under the names 012's stencil area reads it by (RDB for the chart, A for the series' axes).
		/// </summary>
		internal IntensitySeriesBase RDB
		{
			get { return m_intensitySeriesBase; }
		}

		internal IntensitySeriesBase A
		{
			get { return m_intensitySeriesBase; }
		}

		/// <summary>
		/// Additive stencil areas.
		/// </summary>
		internal List<StencilArea> m_listAdditiveStencilData;

		/// <summary>
		/// Subtractive stencil areas.
		/// </summary>
		internal List<StencilArea> m_listSubtractiveStencilData;
		#endregion 
	}// IntensitySeriesStencil 
	#endregion
}
