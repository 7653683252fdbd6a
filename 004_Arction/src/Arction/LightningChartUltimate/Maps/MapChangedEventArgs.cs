using System.ComponentModel;
using System;

namespace Arction.LightningChartUltimate.Maps
{
	/// <summary>
	/// Map changed event arguments.
	/// </summary>
	[Description("Map changed event arguments.")]
	public class MapChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The event data is read-only once created.
		/// </summary>
		private string m_strOldMapName;
		private string m_strNewMapName;

		/// <summary>
		/// Names are stored as given, so either may be null.
		/// </summary>
		public MapChangedEventArgs ( string oldMapName, string newMapName )
		{
			m_strOldMapName = oldMapName;
			m_strNewMapName = newMapName;
		}
		/// <summary>
		/// Old map name.
		/// </summary>
		[Description("Old map name.")]
		public string OldMapName
		{
			get
			{
				return m_strOldMapName;
			}
		}

		/// <summary>
		/// New map name.
		/// </summary>
		[Description("New map name.")]
		public string NewMapName
		{
			get
			{
				return m_strNewMapName;
			}
		}
	}
}
