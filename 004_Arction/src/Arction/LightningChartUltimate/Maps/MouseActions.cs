using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Maps
{
	#region MouseOverMapItemEventArgs

	/// <summary>
	/// Mouse over on map item event arguments
	/// </summary>
	[Description("Mouse over on map item event arguments")]
	public class MouseOverMapItemEventArgs : EventArgs
	{
		#region Variables

		private MapItem m_mapItem;

		/// <summary>
		/// -1 is used until the constructor assigns the layer index.
		/// </summary>
		private int m_iLayer = -1;

		#endregion Variables

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mapItem">Map item.</param>
		/// <param name="layer">Layer.</param>
		public MouseOverMapItemEventArgs(MapItem mapItem, int layer)
		{
			this.m_mapItem = mapItem;
			this.m_iLayer = layer;
		}

		#region Events

		/// <summary>
		/// Map item.
		/// </summary>
		[Description("Map item.")]
		public MapItem MapItem
		{
			get
			{
				return m_mapItem;
			}
		}

		/// <summary>
		/// Layer.
		/// </summary>
		[Description("Layer.")]
		public int Layer
		{
			get
			{
				return m_iLayer;
			}
		}

		#endregion
	}

	#endregion MouseOverMapItemEventArgs

	#region MouseDownOnMapItemEventArgs

	/// <summary>
	/// Mouse down over map item event arguments
	/// </summary>
	[Description("Mouse down over map item event arguments")]
	public class MouseDownOnMapItemEventArgs : EventArgs
	{
		#region Variables

		private MapItem m_mapItem;

		private int m_iLayer = -1;

		#endregion Variables

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mapItem">Map item.</param>
		/// <param name="layer">Layer.</param>
		public MouseDownOnMapItemEventArgs(MapItem mapItem, int layer)
		{
			this.m_mapItem = mapItem;
			this.m_iLayer = layer;
		}
        
		#region Events

		/// <summary>
		/// Map item.
		/// </summary>
		[Description("Map item.")]
		public MapItem MapItem
		{
			get
			{
				return m_mapItem;
			}
		}

		/// <summary>
		/// Layer.
		/// </summary>
		[Description("Layer.")]
		public int Layer
		{
			get
			{
				return m_iLayer;
			}
		}

		#endregion
	}

	#endregion MouseDownOnMapItemEventArgs

	#region MouseClickOnMapItemEventArgs

	/// <summary>
	/// Mouse click on map item event arguments.
	/// </summary>
	[Description("Load error event arguments.")]
	public class MouseClickOnMapItemEventArgs : EventArgs
	{
		#region Variables

		private MapItem m_mapItem;
		
		private int m_iLayer = -1;

		#endregion Variables

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mapItem">Map item.</param>
		/// <param name="layer">Layer.</param>
		public MouseClickOnMapItemEventArgs(MapItem mapItem, int layer)
		{
			this.m_mapItem = mapItem;
			this.m_iLayer = layer;
		}

		#region Events
        
		/// <summary>
		/// Map item.
		/// </summary>
		[Description("Map item.")]
		public MapItem MapItem
		{
			get
			{
				return m_mapItem;
			}
		}

		/// <summary>
		/// Layer.
		/// </summary>
		[Description("Layer.")]
		public int Layer
		{
			get
			{
				return m_iLayer;
			}
		}

		#endregion
	}

	#endregion MouseClickOnMapItemEventArgs
}
