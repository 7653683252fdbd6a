/*
 * Represents one map item that carries a name, a layer type, an id, a string key-value table and
 * X/Y bounds. The constructors fill the setter-less Type property with SetCurrentValue. Its change
 * callback caches the value in m_layerType and asks the owning chart to redraw through
 * NotifyChange. A Name change is only mirrored into m_strName. Each constructor calls Construct
 * first, so the key-value table exists before GetInfo or cloning reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Annotations;

namespace Arction.WPF.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map item.
	/// </summary>
	[Serializable]
	[Description("Map item.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class MapItem : ChartNode
	{
		/// <exclude/>
		internal string m_strName;
		/// <exclude/>
		[NonSerialized]
		internal int m_iId;
		/// <exclude/>
		[NonSerialized]
		internal bool m_bMarked;
		/// <exclude/>
		internal Dictionary<string, string> m_dictValues;
		/// <exclude/>
		[NonSerialized]
		internal double m_dMinX = double.MaxValue;
		/// <exclude/>
		[NonSerialized]
		internal double m_dMaxX = double.MinValue;
		/// <exclude/>
		[NonSerialized]
		internal double m_dMinY = double.MaxValue;
		/// <exclude/>
		[NonSerialized]
		internal double m_dMaxY = double.MinValue;
		/// <exclude/>
		[NonSerialized]
		internal bool m_bEnabled = true;
		/// <exclude/>
		[NonSerialized]
		internal MapLayer.LayerType m_layerType = MapLayer.LayerType.Other;

		#region Dependency properties
		/// <summary>Gets layer type. This is a dependency property.</summary>
		[Description("Gets layer type. This is a dependency property.")]
		public MapLayer.LayerType Type
		{
			get { return (MapLayer.LayerType)GetValue(TypeProperty); }
		}
		public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
			"Type", typeof(MapLayer.LayerType), typeof(MapItem),
			new PropertyMetadata(MapLayer.LayerType.Land,
				new PropertyChangedCallback(TypeChanged)));
		internal static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapItem depObj = (MapItem)d;
			MapLayer.LayerType value = (MapLayer.LayerType)e.NewValue;
			// Comparing against the cached field matters for the constructors: they assign
			// m_layerType before setting the property, so no redraw notification is sent.
			if (depObj.m_layerType == value) 
				return; // No change.
			depObj.m_layerType = value;
			depObj.NotifyChange(0u);
		}

		/// <summary>Gets or sets name. This is a dependency property.</summary>
		[Description("Gets or sets name. This is a dependency property.")]
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}
		public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
			"Name", typeof(string), typeof(MapItem),
			new PropertyMetadata(null,
				new PropertyChangedCallback(NameChanged)));
		internal static void NameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapItem depObj = (MapItem)d;
			// Only the cached name is updated; unlike Type, a rename does not call NotifyChange.
			depObj.m_strName = (string) e.NewValue;
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public MapItem() : base()
		{
			Construct();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">Layer type.</param>
		public MapItem(MapLayer owner, MapLayer.LayerType type) : base(owner)
		{
			Construct();
			m_layerType = type;
			// This runs after Construct and after the field assignment, so TypeChanged finds an
			// equal value and returns early.
			this.SetCurrentValue(TypeProperty, m_layerType);
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">Layer type.</param>
		public MapItem(MapLayer owner, MapLayer.LayerType type, int id) : base(owner)
		{
			Construct();
			m_layerType = type;
			m_iId = id;
			this.SetCurrentValue(TypeProperty, m_layerType);
		}

		/// <summary>
		/// Raises the owning chart's update depth while ChildPropertyChanged passes flag A up, then
		/// invalidates the chart only once the depth is back at zero. Nested notifications
		/// therefore end in a single redraw. Without an owner chart, nothing happens.
		/// </summary>
		internal void NotifyChange(uint A)
		{
			LightningChartUltimate ownerChart = GetOwnerChart(this);
			if (ownerChart != null)
			{
				lock (ownerChart.m_updateLock)
				{
					ownerChart.m_iUpdateDepth++;
				}
				ChildPropertyChanged(this, this, A);
				lock (ownerChart.m_updateLock)
				{
					ownerChart.m_iUpdateDepth--;
				}
				// This is read outside the lock, after the decrement. A nested call leaves the
				// depth above zero and leaves the redraw to the outermost caller.
				if (ownerChart.m_iUpdateDepth == 0)
					ownerChart.InvalidateVisual();
			}
		}

		/// exclude
		protected override Freezable CreateInstanceCore()
		{
			return new MapItem();
		}
		/// exclude
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			MapItem mapItem = (sourceFreezable as MapItem);
			// The table reference is copied, so the clone and the source share one dictionary.
			// Name, marking, enabled flag and layer field are not copied here.
			m_dictValues = mapItem.m_dictValues;
			m_dMaxY = mapItem.m_dMaxY;
			m_dMaxX = mapItem.m_dMaxX;
			m_dMinY = mapItem.m_dMinY;
			m_dMinX = mapItem.m_dMinX;
			m_iId = mapItem.m_iId;
		}
		/// <summary>
		/// Gets information.
		/// </summary>
		/// <returns>Pairs of key and value.</returns>
		public Dictionary<string, string> GetInfo()
		{
			// Returns the live table, not a copy. Changes made by the caller alter this item and
			// any clone that shares the table.
			return m_dictValues;
		}

		/// <exclude/>
		protected virtual void Construct()
		{
			m_dictValues = new Dictionary<string, string>();
		}
	}
}
