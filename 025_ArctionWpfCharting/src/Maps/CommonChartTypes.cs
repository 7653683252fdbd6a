using System;
using System.Windows;
using System.Net;

namespace Arction.Wpf.Charting.Maps
{
    ///----------------------------------------------------------------------------
    #region MapItemMouseActionEventArgs : ChartEventArgs
    /// <summary>
    /// Passes information about MapItem mouse event.
    /// </summary>
    public class MapItemMouseActionEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Map item on mouse position or null if none found.
        /// </summary>
        public MapItem MapItem;
        /// <summary>
        /// Layer index.
        /// </summary>
        public int Layer = -1;
    }
    #endregion   

    ///----------------------------------------------------------------------------
    #region MapChangedEventArgs : ChartEventArgs
    /// <summary>
    /// Passes information about Map data file change.
    /// </summary>
    public class MapChangedEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Map data file name.
        /// </summary>
        public string OldMapName = "";

        /// <summary>
        /// Map data file name.
        /// </summary>
        public string NewMapName = "";

        public MapChangedEventArgs()
        {
        }

        // Written from its callers (012's Map).
        public MapChangedEventArgs(string oldMapName, string newMapName)
        {
            OldMapName = oldMapName;
            NewMapName = newMapName;
        }
    }
    #endregion

   
    ///----------------------------------------------------------------------------
    #region LoadErrorEventArgs : ChartEventArgs
    /// <summary>
    /// Contains information about error on Map load.
    /// </summary>
    public class LoadErrorEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Short error.
        /// </summary>
        public string ShortError = "";

        /// <summary>
        /// Longer description of error event.
        /// </summary>
        public string Description = "";

        /// <summary>
        ///  Map name.
        /// </summary>
        public string MapName = "";

        public LoadErrorEventArgs()
        {
        }

        // Written from its callers (012's Map).
        public LoadErrorEventArgs(string shortError, string description, string mapName)
        {
            ShortError = shortError;
            Description = description;
            MapName = mapName;
        }
    }
    #endregion
   

    ///----------------------------------------------------------------------------
    #region ConversionStateChangedEventArgs : ChartEventArgs
    /// <summary>
    /// Contains information about conversion state change.
    /// </summary>
    public class ConversionStateChangedEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Number of completed shape conversions.
        /// </summary>
        public int ConversionCounter;

        /// <summary>
        /// Current conversion progress (MapConverter.ConversionProgress) enum.
        /// </summary>
        public MapConverter.ConversionProgress Progress = MapConverter.ConversionProgress.Done;

    }
    #endregion
    
   

    ///----------------------------------------------------------------------------
    #region TileFetchProgressEventArgs : ChartEventArgs
    /// <summary>
    /// Fetched map states.
    /// </summary>
    public class TileFetchProgressEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Percentage of completed map fetching.
        /// </summary>
        public double Percentage;

        /// <summary>
        /// Set to true to end or reset map fetching.
        /// </summary>
        public bool Cancel;

    }
    #endregion
   

    ///----------------------------------------------------------------------------
    #region TileFetchFailedEventArgs : ChartEventArgs
    /// <summary>
    /// Failed map fetch event.
    /// </summary>
    public class TileFetchFailedEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Failed map fetch event http state status.
        /// </summary>
        public HttpStatusCode httpStatusCode = HttpStatusCode.NotFound;
    }
    #endregion
  

    ///----------------------------------------------------------------------------
    #region TileFormatValueEventArgs : ChartEventArgs
    /// <summary>
    /// Formatting value of fetched map tile event.
    /// </summary>
    public class TileFormatValueEventArgs : ChartEventArgs 
    {
        /// <summary>
        /// Performed map layer.
        /// </summary>
        public TileLayer Layer;

        /// <summary>
        /// Value to be formatted.
        /// </summary>
        public double Value = double.NaN;

        /// <summary>
        /// Formatted value.
        /// </summary>
        public string ValueAsString = string.Empty;

    }
    #endregion    
}
