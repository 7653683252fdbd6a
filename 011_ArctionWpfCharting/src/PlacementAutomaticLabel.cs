using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Automatically positioned label item.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Automatically positioned label item.")]
    internal partial class PlacementAutomaticLabel
    {
        /// <summary>
        /// Needed so we can update Text.
        /// </summary>
        [NonSerialized]
        internal RenderingDefinitions.BatchTextDrawItem m_textItem;
        /// <summary>
        /// Indicates that this label should be added/updated in the next render.
        /// </summary>
        internal int m_shouldAddNextRender;
        /// <summary>
        /// Locations of marks that we should draw circles around. Null means no marks.
        /// </summary>
        internal PointDouble2D[] m_markLocations;
        /// <summary>
        /// Locations of marks that we should draw circles around. Null means no marks.
        /// Screen coordinates updated every render.
        /// </summary>
        [NonSerialized]
        internal RenderingDefinitions.PointFloat[] m_markScreenLocations;

        /// <summary>
        /// Whether this label is currently in automatic mode.
        /// </summary>
        internal int m_placementAutomaticIsOn;

        /// <summary>
        /// X axis which is used to draw this label.
        /// </summary>
        internal Arction.Wpf.Charting.Axes.AxisX m_axisX;
        /// <summary>
        /// Y axis which is used to draw this label.
        /// </summary>
        internal Arction.Wpf.Charting.Axes.AxisY m_axisY;

        /// <summary>
        /// View of the label's X axis, set only when the related object is an XY series whose X
        /// axis is not null. It keeps its earlier value when neither holds.
        /// </summary>
        private Views.ViewXY.ViewXY m_chart;

        /// <summary>
        /// Location of this label in axis values.
        /// </summary>
        internal PointDouble2D m_locationValue = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>
        /// Previous location of this label in axis values.
        /// </summary>
        internal PointDouble2D m_lastLocationValue = new PointDouble2D(double.NaN, double.NaN);

        /// <summary>
        /// Create an automatically positioned label.
        /// </summary>
        /// <param name="series"></param>
        public PlacementAutomaticLabel(RenderingDefinitions.BatchTextDrawItem series)
        {
            // The constructor argument is the text item, not a series. The series is taken from
            // its related object, so m_textItem must be assigned before InternalOnParentSet reads
            // it.
            m_textItem = series;

            // Picks up the axes right away so pixel conversions can run before any later parent
            // change.
            this.InternalOnParentSet();
        }
    }
}
