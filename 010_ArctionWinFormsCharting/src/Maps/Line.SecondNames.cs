using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The line's record reader, parts and draw data under the names the map, the XY view and the chart's map
    /// painting use (written for this build from those callers).
    /// </summary>
    public partial class Line
    {
        /// <summary>The line's draw data, one per part.</summary>
        internal DrawData[] SNB;

        /// <summary>Caches of the line's screen points that the map drops when it releases the item.</summary>
        internal PointFloat[][] PNB;
        internal PointFloat[][] QNB;
        internal PointFloat[][] RNB;

        /// <summary>The line's parts in map coordinates.</summary>
        internal PointFloat[][] m_pfaPointsKm
        {
            get { return Points; }
        }

        internal override void StreamRead(BinaryReader reader)
        {
            ReadBinary(reader);
        }
    }
}
