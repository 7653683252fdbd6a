/*
 * Holds a map position as longitude and latitude in double degrees. It is built either from
 * degrees directly or from degree, minute and second parts with a hemisphere postfix, which
 * ChartTools.ConvertMapCoordDMSToDegrees turns into degrees.
 */
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Map coordinate.
    /// </summary>
    [Serializable]
    [Description("Point, double format.")]
    public struct MapCoordinate
    {
        /// <summary>
        /// Longitude
        /// </summary>
        [Description("Longitude")]
        public double Longitude;
        /// <summary>
        /// Latitude
        /// </summary>
        [Description("Latitude")]
        public double Latitude;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="longitude">Longitude in degrees.</param>
        public MapCoordinate(double latitude, double longitude)
        {
            // Parameters come latitude first although the fields list longitude first; for
            // example, MapCoordinate(60, 25) gives Latitude 60 and Longitude 25.
            Longitude = longitude;
            Latitude = latitude;
        }

        /// <summary>
        /// Constructor from degrees, minutes and seconds.
        /// </summary>
        public MapCoordinate(uint latitudeDeg, uint latitudeMin, double latitudeSec, LatitudePostfix latitudePostfix, uint longitudeDeg, uint longitudeMin, double longitudeSec, LongitudePostfix longitudePostfix)
        {
            // Any latitude postfix other than N is converted as S.
            if (latitudePostfix == LatitudePostfix.N)
                Latitude = ChartTools.ConvertMapCoordDMSToDegrees(latitudeDeg, latitudeMin, latitudeSec, CoordPostfix.N);
            else
                Latitude = ChartTools.ConvertMapCoordDMSToDegrees(latitudeDeg, latitudeMin, latitudeSec, CoordPostfix.S);

            // Any longitude postfix other than E is converted as W.
            if (longitudePostfix == LongitudePostfix.E)
                Longitude = ChartTools.ConvertMapCoordDMSToDegrees(longitudeDeg, longitudeMin, longitudeSec, CoordPostfix.E);
            else
                Longitude = ChartTools.ConvertMapCoordDMSToDegrees(longitudeDeg, longitudeMin, longitudeSec, CoordPostfix.W);
        }

        public override string ToString()
        {
            return "";
        }
    }
}
