namespace Arction.WPF.LightningChartUltimate
{
	#region MapCoordinate
	/// <summary>
	/// Point, double format.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.Description("Point, double format.")]
	public struct MapCoordinate
	{
		#region Initialization

		/// <summary>
		/// Construct point with coordinate values
		/// </summary>
		/// <param name="latitude">Latitude</param>
		/// <param name="longitude">Longitude</param>
        public MapCoordinate(double latitude, double longitude)
        {
			// Values are stored as given, with no range check on latitude or longitude.
			this.Longitude = longitude;
			this.Latitude = latitude;
		}

		/// <summary>
		/// Construct point with coordinate values
		/// </summary>
		/// <param name="latitudeDeg">Latitude degrees</param>
		/// <param name="latitudeMin">Latitude minutes</param>
		/// <param name="latitudeSec">Latitude seconds</param>
		/// <param name="latitudePostfix">Latitude postfix</param>
		/// <param name="longitudeDeg">Longitude degrees</param>
		/// <param name="longitudeMin">Longitude minutes</param>
		/// <param name="longitudeSec">Longitude seconds</param>
		/// <param name="longitudePostfix">Longitude postfix</param>
        public MapCoordinate(uint latitudeDeg, uint latitudeMin, double latitudeSec, LatitudePostfix latitudePostfix, uint longitudeDeg, uint longitudeMin, double longitudeSec, LongitudePostfix longitudePostfix)
        {
			// Any latitude postfix other than N is converted as S, and any longitude postfix other
			// than E as W. The hemisphere therefore comes only from the postfix, while degrees and
			// minutes are unsigned.
			if(latitudePostfix == LatitudePostfix.N)
				this.Latitude = ChartTools.ConvertMapCoordDMSToDegrees(latitudeDeg,latitudeMin,latitudeSec,CoordPostfix.N);
			else
				this.Latitude = ChartTools.ConvertMapCoordDMSToDegrees(latitudeDeg,latitudeMin,latitudeSec,CoordPostfix.S);

			if(longitudePostfix == LongitudePostfix.E)
				this.Longitude = ChartTools.ConvertMapCoordDMSToDegrees(longitudeDeg,longitudeMin,longitudeSec,CoordPostfix.E);
			else
				this.Longitude = ChartTools.ConvertMapCoordDMSToDegrees(longitudeDeg,longitudeMin,longitudeSec,CoordPostfix.W);
		}
		#endregion

		#region Public variables

		/// <summary>
		/// Longitude
		/// </summary>
		[System.ComponentModel.Description("Longitude")]
		public double Longitude;

		/// <summary>
		/// Latitude
		/// </summary>
		[System.ComponentModel.Description("Latitude")]
		public double Latitude;
		#endregion

        #region ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
	#endregion MapCoordinate
}
