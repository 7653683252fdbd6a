using System.Collections.Generic;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The map converter's members under the names the map, the stencil areas and the polygon series call them by
    /// (written for this build from those callers): forwarders to the converter taken from the older build (004).
    /// </summary>
    public partial class MapConverter
    {
        /// <summary>LayerSubtype under the name the map reads a layer's shape kind by, member for member.</summary>
        internal enum WJ
        {
            A = LayerSubtype.Point,
            C = LayerSubtype.Line,
            F = LayerSubtype.Area,
        }

        /// <summary>The configuration file the last conversion wrote.</summary>
        internal string H
        {
            get { return MapDirectory; }
        }

        /// <summary>True when that configuration file is a temporary one, to be deleted after the import.</summary>
        internal bool I
        {
            get { return map_directory_temp; }
        }

        internal ConversionResult C
        {
            get { return map_conversion_result; }
        }

        internal ConversionResult O(string shpFile, int coordinateSystem)
        {
            return MapConvert(shpFile, coordinateSystem);
        }

        internal void P(string shpFile, string configFile)
        {
            MapConvert(shpFile, configFile);
        }

        /// <summary>
        /// Triangulates a polygon into shapeTriangles (three points a triangle); reversed tells whether the
        /// points ran clockwise. The ear clipping takes a simple polygon either way; intersectionsAllowed is not
        /// looked at.
        /// </summary>
        internal bool NB(PointDouble2D[] points, List<PointDouble2D> shapeTriangles, out bool reversed, bool intersectionsAllowed = true)
        {
            return PolygonTriangulator_CY(points, shapeTriangles, out reversed);
        }
    }
}
