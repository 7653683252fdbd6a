// Written from its callers (SeriesEventMarker, the chart's series marker drawing): the symbol style of a series
// event marker.
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Series event marker shape style.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Series event marker shape style.")]
    public class SeriesMarkerPointShapeStyle : PointShapeStyleBase<SeriesMarkerPointShape>
    {
        /// <summary>Line thickness of the hollow figures across and along the symbol, pixels.</summary>
        internal float WidthTickness = 1;
        internal float HeightTickness = 1;

        public SeriesMarkerPointShapeStyle()
            : this(null)
        {
        }

        public SeriesMarkerPointShapeStyle(IChartNode owner)
            : base(owner)
        {
            m_enumShape = SeriesMarkerPointShape.Rectangle;
        }

        /// <summary>Links the style to the marker that shows it.</summary>
        internal bool LinkAttachedEventMarker(global::A.A marker)
        {
            return RelinkOwner(marker);
        }
    }
}
