/*
 * Container for map items as a jagged array, one inner array per layer, exposed read-only through
 * Layers.
 */
using System;
using System.ComponentModel;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map items container.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Map items container.")]
	[Serializable]
	public class MapItems
	{
		internal MapItem[][] m_aLayers;

		public MapItems()
		{
		}

		[Description("Map layers (areas, lines, points).")]
		public MapItem[][] Layers
		{
			get
			{
				return m_aLayers;
			}
		}
	}
}
