using System;

namespace Arction.WinForms.Charting.Maps
{
	#region Event args and delegates


	/// <summary>
	/// MapItemMouseActionEventArgs.
	/// </summary>
	public class MapItemMouseActionEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Map item
		/// </summary>
		public MapItem MapItem = null;

		/// <summary>
		/// Map layer index.
		/// </summary>
		public int Layer = -1;

	}

	/// <summary>
	/// Map Changed events argument class.
	/// </summary>
	public class MapChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Old map name.
		/// </summary>
		public string OldMapName = "";

		/// <summary>
		/// New map name.
		/// </summary>
		public string NewMapName = "";
	}


	/// <summary>
	/// Load error event args.
	/// </summary>
	public class LoadErrorEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Short error.
		/// </summary>
		public string ShortError = "";

		/// <summary>
		/// Error description.
		/// </summary>
		public string Description = "";

		/// <summary>
		/// Map file name.
		/// </summary>
		public string MapName = "";
	}



	/// <summary>
	/// MapConverter operation status events args, when using Map COnverter.
	/// </summary>
	public class ConversionStateChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Counter that indicates amount of shape objects processed so far.
		/// </summary>
		public int ConversionCounter = 0;

		/// <summary>
		/// Code of the action currently performed.
		/// </summary>
		public MapConverter.ConversionProgress Progress = MapConverter.ConversionProgress.Done;
	}

	/// <summary>
	/// Event args that indicate progress when downloading
	/// map area.
	/// </summary>
	public class TileFetchProgressEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Percentage of download progress. (0...100)
		/// </summary>
		public double Percentage = 0;
		/// <summary>
		/// If eventargs are returned with this value true,
		/// download is canceled.
		/// </summary>
		public bool Cancel = false;
	}


	/// <summary>
	/// TileFetchFailedEventArgs.
	/// </summary>
	public class TileFetchFailedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// TileFetchFailedEventArgs.
		/// </summary>
		public System.Net.HttpStatusCode httpStatusCode = System.Net.HttpStatusCode.NotFound;


	}

	/// <summary>
	/// TileFormatValueEventArgs.
	/// </summary>
	public class TileFormatValueEventArgs : ChartEventArgs
	{
		/// <summary>
		/// TileLayer.
		/// </summary>
		public TileLayer Layer = null;

		/// <summary>
		/// Indicator or zoom level value.
		/// </summary>
		public double Value = double.NaN;

		/// <summary>
		/// String representation of Value.
		/// Set this value if you want to customize value text.
		/// </summary>
		public string ValueAsString = String.Empty;
	}


	#endregion


}
