/*
 * Keeps an intensity series stencil as two collections of StencilArea objects, one additive and
 * one subtractive. Construct creates both collections and pushes them into the dependency
 * properties. After that, each property change callback copies the collection into an internal
 * field, makes this node the owner of the collection and its areas, and raises a child
 * notification that can redraw the parent chart. SetSubNodeOwners and OnDeserialized rebuild those
 * owner links. ComputeInverseMatrixes asks every area in both lists to recompute its inverse
 * matrix.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.TypeConverters;

#pragma warning disable 618, 629, 1591
namespace Arction.WPF.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// Definitions of IntensitySeries stencil.
	/// </summary>
	[Serializable()]
	[Description("IntensitySeries stencil. Use to mask drawable regions in/out.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class IntensitySeriesStencil : ChartNode
	{
		/// <summary>
		/// This field is not serialized. SetSubNodeOwners restores it from the owner node, and
		/// ClonePrivates copies it from the source.
		/// </summary>
		[NonSerialized()]
		internal IntensitySeriesBase m_oCacheIntensitySeries;

		/// <summary>
		/// These are the backing fields for the two area properties. Construct and the change
		/// callbacks keep them non-null.
		/// </summary>
		internal StencilAreaObservableCollection m_listAdditiveStencilData;
		internal StencilAreaObservableCollection m_listSubtractiveStencilData;

		public IntensitySeriesStencil()
		{
			Construct();
		}
		public IntensitySeriesStencil(IntensitySeriesBase owner)
			: base(owner)
		{
			m_oCacheIntensitySeries = owner;
			Construct();
		}

		#region Dependency Properties
		public static readonly DependencyProperty AdditiveAreasProperty =
			DependencyProperty.Register("AdditiveAreas",
			typeof(StencilAreaObservableCollection),
			typeof(IntensitySeriesStencil),
			new PropertyMetadata(null, AdditiveAreasChanged));
		[Description("Additive stencil areas. Used like positive mask.")]
		public StencilAreaObservableCollection AdditiveAreas
		{
			get
			{
				return (StencilAreaObservableCollection)GetValue(AdditiveAreasProperty);
			}
			set
			{
				SetValue(AdditiveAreasProperty, value);
			}
		}
		internal static void AdditiveAreasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensitySeriesStencil _this = (IntensitySeriesStencil)d;
			StencilAreaObservableCollection _newValue = (StencilAreaObservableCollection)e.NewValue;

			// During Construct the field is assigned before SetCurrentValue, so the callback lands
			// here. The same non-null collection only gets its owner refreshed, and no
			// notification or redraw is raised.
			if ((_this.m_listAdditiveStencilData == _newValue) && _newValue != null)
			{
				_newValue.SetSubNodeOwners(_this);
				return;
			}
			_this.m_listAdditiveStencilData = _newValue;
			if (_this.m_listAdditiveStencilData != null)
			{
				_this.m_listAdditiveStencilData.SetSubNodeOwners(_this);
				foreach (StencilArea sa in _this.m_listAdditiveStencilData)
				{
					sa.SetSubNodeOwners(_this);
				}
			}
			else
			{	//ensure we always have something to work with
				// Only the field gets the empty collection; the property value itself stays null.
				_this.m_listAdditiveStencilData = new StencilAreaObservableCollection(_this);
			}
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty SubtractiveAreasProperty =
			DependencyProperty.Register("SubtractiveAreas",
			typeof(StencilAreaObservableCollection),
			typeof(IntensitySeriesStencil),
			new PropertyMetadata(null, SubtractiveAreasChanged));
		[Description("Subtractive stencil areas. Used like negative mask.")]
		public StencilAreaObservableCollection SubtractiveAreas
		{
			get
			{
				return (StencilAreaObservableCollection)GetValue(SubtractiveAreasProperty);
			}
			set
			{
				SetValue(SubtractiveAreasProperty, value);
			}
		}
		internal static void SubtractiveAreasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntensitySeriesStencil _this = (IntensitySeriesStencil)d;
			StencilAreaObservableCollection _newValue = (StencilAreaObservableCollection)e.NewValue;

			// The same steps as AdditiveAreasChanged, applied to the subtractive list.
			if ((_this.m_listSubtractiveStencilData == _newValue) && _newValue != null)
			{
				_newValue.SetSubNodeOwners(_this);
				return;
			}
			_this.m_listSubtractiveStencilData = _newValue;
			if (_this.m_listSubtractiveStencilData != null)
			{
				_this.m_listSubtractiveStencilData.SetSubNodeOwners(_this);
				foreach (StencilArea sa in _this.m_listSubtractiveStencilData)
				{
					sa.SetSubNodeOwners(_this);
				}
			}
			else
			{	//ensure we always have something to work with
				_this.m_listSubtractiveStencilData = new StencilAreaObservableCollection(_this);
			}
			_this.RaiseChildPropertyChanged(0);
		}
		/// <summary>
		/// The notification is wrapped in an increment and a decrement of the chart's m_iLockCount,
		/// so among nested notifications only the outermost calls InvalidateVisual. For example, if
		/// handling ChildPropertyChanged leads to another call, the count goes 1, then 2, then back
		/// to 1 in the inner call, which skips the redraw. The outer call then reaches 0 and
		/// redraws once. If there is no parent chart, no notification is raised at all.
		/// </summary>
		internal void RaiseChildPropertyChanged(uint flags)
		{
			LightningChartUltimate lc = this.ParentLightningChart;
			if (lc != null)
			{
				lock(lc.m_oLockAccess)
				{
					lc.m_iLockCount++;
				}
				ChildPropertyChanged(this, this, flags, "");
				lock(lc.m_oLockAccess)
				{
					lc.m_iLockCount--;
				}
				if (lc.m_iLockCount == 0)
				{
					lc.InvalidateVisual();
				}
			}

		}
		#endregion

		/// <summary>
		/// Rebuilds the owner links of both area lists after deserialization. The same call
		/// restores the non-serialized series cache.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Additive areas are processed first, then subtractive ones, and a null list is skipped.
		/// </summary>
		internal void ComputeInverseMatrixes()
		{
			if (m_listAdditiveStencilData != null)
			{
				int iCount = m_listAdditiveStencilData.Count;
				for (int i = 0; i < iCount; i++)
				{
					m_listAdditiveStencilData[i].ComputeInverseMatrix();
				}
			}
			if (m_listSubtractiveStencilData != null)
			{
				int iCount = m_listSubtractiveStencilData.Count;
				for (int i = 0; i < iCount; i++)
				{
					m_listSubtractiveStencilData[i].ComputeInverseMatrix();
				}
			}
		}
		/// <summary>
		/// Forwards a list change with the changed list as sender. Unlike
		/// RaiseChildPropertyChanged, it neither touches the chart lock count nor invalidates the
		/// chart.
		/// </summary>
		protected virtual void ItemListChanged(Object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			this.ChildPropertyChanged(this, sender, 0, "");
		}
		/// <summary>
		/// The result is OR-ed over the base call and every area, so it is true if any of them
		/// returns true. The series cache becomes null when the owner node is not an
		/// IntensitySeriesBase.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bResult = base.SetSubNodeOwners(ownerNode);
			this.m_oCacheIntensitySeries = m_ownerNode as IntensitySeriesBase;

			if (m_listAdditiveStencilData != null)
			{
				int iCount = m_listAdditiveStencilData.Count;
				for (int i = 0; i < iCount; i++)
				{
					bResult |= m_listAdditiveStencilData[i].SetSubNodeOwners(this);
				}
			}
			if (m_listSubtractiveStencilData != null)
			{
				int iCount = m_listSubtractiveStencilData.Count;
				for (int i = 0; i < iCount; i++)
				{
					bResult |= m_listSubtractiveStencilData[i].SetSubNodeOwners(this);
				}
			}
			return bResult;
		}
		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// SetCurrentValue changes the effective value without changing its value source. Because
		/// the fields are assigned first, the callbacks only refresh owners and raise nothing.
		/// </summary>
		protected void Construct()
		{
			this.m_listAdditiveStencilData = new StencilAreaObservableCollection(this);
			this.m_listSubtractiveStencilData = new StencilAreaObservableCollection(this);
			//make sure these properties are set	
			this.SetCurrentValue(IntensitySeriesStencil.AdditiveAreasProperty, m_listAdditiveStencilData);
			this.SetCurrentValue(IntensitySeriesStencil.SubtractiveAreasProperty, m_listSubtractiveStencilData);
		}
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new IntensitySeriesStencil();
		}
		/// <summary>
		/// The clone comes from the parameterless constructor, which sets no series, so the
		/// reference is copied here and both instances point to the same series object.
		/// </summary>
		protected override void ClonePrivates(System.Windows.Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			this.m_oCacheIntensitySeries = ((IntensitySeriesStencil)sourceFreezable).m_oCacheIntensitySeries;
		}
	}
}
