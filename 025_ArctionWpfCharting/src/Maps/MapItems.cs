/*
 * Exposes map items as a jagged array with one inner array per layer. The getter returns the
 * stored array, so callers can modify its elements.
 */
using System;

namespace Arction.Wpf.Charting.Maps
{
	[Serializable]
	[System.ComponentModel.Description("Map items container.")]
	[System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public class MapItems
	{
		internal MapItem[][] m_aLayers;

		public MapItems()
		{
		}

		[System.ComponentModel.Description("Map layers (areas, lines, points).")]
		public MapItem[][] Layers
		{
			get
			{
				return m_aLayers;
			}
		}
	}
}
